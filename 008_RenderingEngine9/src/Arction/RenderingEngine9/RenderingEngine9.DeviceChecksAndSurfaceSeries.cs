/*
 * Builds DirectX9 draw data for lines with optional arrow tips, recolours 2D and 3D vertex data
 * for highlighting, chooses the render target surface, checks whether hardware Direct3D rendering
 * is available, disposes draw data of several kinds, and builds surface-series meshes. The surface
 * builder fills one vertex array per fill style from a column-major grid, then builds or reuses an
 * index list of two triangles per cell. It then computes normals, may expand the list to a
 * non-indexed one, and uploads vertex and index buffers whose handles go back to the caller by ref
 * for the next call. PrepareRenderTargetSurfaceForSave and EndRenderingForSave bracket an image
 * save by setting and clearing the flag that GetRenderTarget checks first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Drawing;
using System.Threading.Tasks;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using SharpDX.Direct3D9;
using SharpDX.Mathematics.Interop;
using DeviceType = SharpDX.Direct3D9.DeviceType;

namespace Arction.RenderingEngine9
{
    /// <summary>
    /// DirectX9 Rendering engine for LightningChart.
    /// </summary>
    public partial class RenderingEngine9 : RenderingEngineBase
    {
        /// <summary>
        /// Builds the line's draw data and, for each end, an optional arrow tip. Closed and open
        /// tips are built here from a triangle whose apex is the line endpoint, and when that
        /// succeeds the first point in a copy of coords is moved inward. Filled and ground-filled
        /// tips are point shapes placed at the endpoint by MakeShapeListDrawData and do not move
        /// any point. A tip output is assigned only for a matching style; otherwise the caller's
        /// ref value is left as it was.
        /// </summary>
        public override void MakeLineAndArrowTips(PointFloat[] coords, float width, LinePattern linePattern, int patternScale, LineAntialias aa, LineJointMitering lineJointMitering, int lineColor, ArrowStyle beginArrowTip, ArrowStyle endArrowTip, float endArrowAspectRatio, ref DrawData ddLineDrawData, ref DrawData ddBeginArrowTip, ref DrawData ddEndArrowTip)
        {

            // With fewer than two points there is no segment to orient a tip along, so nothing is
            // built and all three ref outputs keep their incoming values.
            if (coords == null || coords.Length < 2)
                return;

            int numPoints = coords.Length;
            PointFloat coord1 = coords[0];
            PointFloat coord2 = coords[1];

            int color = lineColor;

            // shorten coordinates to make space for arrowTip
            if (beginArrowTip == ArrowStyle.ArrowClosed || beginArrowTip == ArrowStyle.ArrowOpen)
            {
                // The tip triangle has base width x, three times the line width, and height yTip =
                // sqrt(x² − (x/2)²), the height of an equilateral triangle with side x. Example:
                // width 2 gives x = 6 and yTip = sqrt(36 − 9) ≈ 5.196.
                float x = width * 3;
                float yTip = (float)Math.Sqrt(x * x - (x / 2) * (x / 2));

                PointFloat coord1_new;
                // SolvePointBetweenPoints gets the first two points and yTip. Only when it
                // succeeds is a begin tip built and the line's first point replaced by the result;
                // on failure ddBeginArrowTip is left unchanged.
                if (RenderingEngineBase.SolvePointBetweenPoints(coords[0], coords[1], yTip, out coord1_new))
                {
                    coord1 = coord1_new;

                    // triangle
                    var ddTriangles = new NonIndexedTriangleList3D[3];
                    // Vertex 0, the apex, sits exactly on the original first point.
                    ddTriangles[0].X = coords[0].X;
                    ddTriangles[0].Y = coords[0].Y;
                    ddTriangles[0].Color = color;
                    float angleTriangle = CalcAngleOfLineVectorFloat(coords[0].X, coords[0].Y, coords[1].X, coords[1].Y);

                    // With SharpDX row vectors, RotationZ(angle − π/2) maps the local +Y axis onto
                    // the direction at angleTriangle, and the translation moves the origin to the
                    // apex. The local points (±x/2, yTip) therefore become the two base corners,
                    // yTip away from the apex along that direction and x/2 to each side.
                    SharpDX.Matrix matRotTriangle = SharpDX.Matrix.RotationZ(angleTriangle - (float)Math.PI / 2) * SharpDX.Matrix.Translation(ddTriangles[0].X, ddTriangles[0].Y, 0);
                    var pt = new SharpDX.Vector2(x / 2, yTip);

                    pt = SharpDX.Vector2.TransformCoordinate(pt, matRotTriangle);
                    ddTriangles[1].X = pt.X;
                    ddTriangles[1].Y = pt.Y;
                    ddTriangles[1].Color = color;

                    pt = new SharpDX.Vector2(-(x / 2), yTip);
                    pt = SharpDX.Vector2.TransformCoordinate(pt, matRotTriangle);
                    ddTriangles[2].X = pt.X;
                    ddTriangles[2].Y = pt.Y;
                    ddTriangles[2].Color = color;

                    var ddBeginArrowTipLocal = new Direct3DData(this);
                    ddBeginArrowTipLocal.type = DrawDataType2D.TriangleList;
                    // swuia selects the storage: the three vertices are stored in vertices as they
                    // are; otherwise CopyRawVerticesToNonIndexedTriangleList converts them into
                    // verticesNonIndexed.
                    if (swuia)
                    {
                        ddBeginArrowTipLocal.vertices = ddTriangles;
                    }
                    else
                    {
                        ddBeginArrowTipLocal.verticesNonIndexed = CopyRawVerticesToNonIndexedTriangleList(ddTriangles);
                    }

                    // An open tip adds a Triangle point shape at the same point, sized 1 by x and
                    // rotated by the negated angle in degrees, built with the fourth argument
                    // false where the filled styles pass true. CombineDrawData then merges it with
                    // the triangle into one begin-tip draw data.
                    if (beginArrowTip == ArrowStyle.ArrowOpen)
                    {
                        DrawData ddCore = null;
                        var ptrd = new PointShapeData(Shape.Triangle, 1, x, lineColor, lineColor, lineColor, lineColor, 0, (float)RadiansAsDegrees(-angleTriangle), 1);
                        ptrd.gradientFillPoint = GradientFillPoint.None;
                        ptrd.gradientDirection = Direction.Horizontal;
                        MakeShapeListDrawData(ref ddCore, new[] { coords[0] }, ptrd, false, false, null, PointColoringTarget.PointLineZero);

                        ddBeginArrowTip = CombineDrawData(new List<DrawData> { ddBeginArrowTipLocal, ddCore }, 0, false);
                    }
                    else
                    {
                        ddBeginArrowTip = ddBeginArrowTipLocal;
                    }
                }
            }
            // ground arrows
            else if (beginArrowTip == ArrowStyle.ArrowFilledGround)
            {
                // Ground-filled and filled begin tips are a single point shape of size width × 3
                // at the first point, with no rotation and no shortening of the line. They differ
                // only in the shape, ArrowNull versus Triangle.
                var ptrd = new PointShapeData(Shape.ArrowNull, width * 3, width * 3, lineColor, lineColor, lineColor, lineColor, 0, 0, 1);
                ptrd.gradientFillPoint = GradientFillPoint.None;
                ptrd.gradientDirection = Direction.Horizontal;
                MakeShapeListDrawData(ref ddBeginArrowTip, new[] { coords[0] }, ptrd, true, false, null, PointColoringTarget.PointLineZero);
            }
            else if (beginArrowTip == ArrowStyle.ArrowFilled)
            {
                var ptrd = new PointShapeData(Shape.Triangle, width * 3, width * 3, lineColor, lineColor, lineColor, lineColor, 0, 0, 1);
                ptrd.gradientFillPoint = GradientFillPoint.None;
                ptrd.gradientDirection = Direction.Horizontal;
                MakeShapeListDrawData(ref ddBeginArrowTip, new[] { coords[0] }, ptrd, true, false, null, PointColoringTarget.PointLineZero);
            }

            // shorten coordinates to make space for arrowTip
            if (endArrowTip == ArrowStyle.ArrowClosed || endArrowTip == ArrowStyle.ArrowOpen)
            {
                // The end tip repeats the begin-tip construction at the last point, with the
                // aspect ratio applied after the base height is found.
                float x = width * 3;
                // Use Pythagorean theorem to calculate distance from arrow tip to base line.
                float yTip = (float)Math.Sqrt(x * x - (x / 2) * (x / 2));

                // Arrow tip aspect ratio.
                yTip *= endArrowAspectRatio;
                // The aspect ratio raises the height and narrows the base by the same factor.
                // Example: width 2 and ratio 2 give yTip ≈ 5.196 × 2 ≈ 10.392 and x = 6 / 2 = 3; a
                // ratio of 1 keeps the begin-tip proportions.
                x /= endArrowAspectRatio;

                PointFloat coord2_new;
                // Here the last point comes first and the second-to-last point second, so the same
                // routine works from the end inward. When it fails, no end tip is built and
                // ddEndArrowTip is left unchanged.
                if (RenderingEngineBase.SolvePointBetweenPoints(coords[numPoints - 1], coords[numPoints - 2], (float)yTip, out coord2_new))
                {
                    coord2 = coord2_new;

                    // triangle
                    var ddTriangles = new NonIndexedTriangleList3D[3];
                    ddTriangles[0].X = coords[numPoints - 1].X;
                    ddTriangles[0].Y = coords[numPoints - 1].Y;
                    ddTriangles[0].Color = color;

                    // The angle runs from the last point toward the second-to-last, so the same
                    // rotation lays the triangle's base back along the final segment.
                    float angleTriangle = CalcAngleOfLineVectorFloat(coords[numPoints - 1].X, coords[numPoints - 1].Y, coords[numPoints - 2].X, coords[numPoints - 2].Y);

                    SharpDX.Matrix matRotTriangle = SharpDX.Matrix.RotationZ(angleTriangle - (float)Math.PI / 2) * SharpDX.Matrix.Translation(ddTriangles[0].X, ddTriangles[0].Y, 0);
                    var pt = new SharpDX.Vector2(x / 2, (float)yTip);

                    pt = SharpDX.Vector2.TransformCoordinate(pt, matRotTriangle);
                    ddTriangles[1].X = pt.X;
                    ddTriangles[1].Y = pt.Y;
                    ddTriangles[1].Color = color;

                    pt = new SharpDX.Vector2(-(x / 2), (float)yTip);
                    pt = SharpDX.Vector2.TransformCoordinate(pt, matRotTriangle);
                    ddTriangles[2].X = pt.X;
                    ddTriangles[2].Y = pt.Y;
                    ddTriangles[2].Color = color;

                    var ddEndArrowTipTriangle = new Direct3DData(this);
                    ddEndArrowTipTriangle.type = DrawDataType2D.TriangleList;
                    if (swuia)
                    {
                        ddEndArrowTipTriangle.vertices = ddTriangles;
                    }
                    else
                    {
                        ddEndArrowTipTriangle.verticesNonIndexed = CopyRawVerticesToNonIndexedTriangleList(ddTriangles);
                    }

                    if (endArrowTip == ArrowStyle.ArrowOpen)
                    {
                        DrawData ddCore = null;
                        // The angle here runs from the tip into the line, as for the begin tip, so
                        // the same rotation is used.
                        var ptrd = new PointShapeData(Shape.Triangle, 1, (float)x, lineColor, lineColor, lineColor, lineColor, 0, (float)RadiansAsDegrees(-angleTriangle), 1);
                        ptrd.gradientFillPoint = GradientFillPoint.None;
                        ptrd.gradientDirection = Direction.Horizontal;

                        MakeShapeListDrawData(ref ddCore, new[] { coords[numPoints - 1] }, ptrd, false, false, null, PointColoringTarget.PointLineZero);
                        // As for the begin tip, the open style merges the triangle and the point
                        // shape into one draw data.
                        ddEndArrowTip = CombineDrawData(new List<DrawData> { ddEndArrowTipTriangle, ddCore }, 0, false);
                    }
                    else
                    {
                        ddEndArrowTip = ddEndArrowTipTriangle;
                    }
                }
            }
            // ground arrows
            else if (endArrowTip == ArrowStyle.ArrowFilledGround)
            {
                // End filled tips divide their size by endArrowAspectRatio, unlike the begin
                // filled tips. Example: width 2 and ratio 1.5 give 6 / 1.5 = 4.
                float lineWidthLocalTmp = width * 3 / endArrowAspectRatio;
                var ptrd = new PointShapeData(Shape.ArrowNull, lineWidthLocalTmp, lineWidthLocalTmp, lineColor, lineColor, lineColor, lineColor, 0, 0, 1);
                ptrd.gradientFillPoint = GradientFillPoint.None;
                ptrd.gradientDirection = Direction.Horizontal;
                MakeShapeListDrawData(ref ddEndArrowTip, new[] { coords[numPoints - 1] }, ptrd, true, false, null, PointColoringTarget.PointLineZero);
            }
            else if (endArrowTip == ArrowStyle.ArrowFilled)
            {
                float lineWidthLocal = width * 3 / endArrowAspectRatio;
                var ptrd = new PointShapeData(Shape.Triangle, lineWidthLocal, lineWidthLocal, lineColor, lineColor, lineColor, lineColor, 0, 0, 1);
                ptrd.gradientFillPoint = GradientFillPoint.None;
                ptrd.gradientDirection = Direction.Horizontal;
                MakeShapeListDrawData(ref ddEndArrowTip, new[] { coords[numPoints - 1] }, ptrd, true, false, null, PointColoringTarget.PointLineZero);
            }

            // The line is built from a copy, so the caller's coords array keeps its original
            // points while the copy takes the end points chosen above.
            var coordsLocal = new PointFloat[numPoints];
            Array.Copy(coords, 0, coordsLocal, 0, numPoints);
            coordsLocal[0] = coord1;
            coordsLocal[numPoints - 1] = coord2;
            // ddLineDrawData is assigned on every call that passes the two-point check, whatever
            // tip styles were chosen.
            ddLineDrawData = MakeLineDrawData(coordsLocal, false, width, linePattern, patternScale, aa, lineColor, lineJointMitering);
        }

        /// <summary>
        /// Recolours 3D draw data for highlighting and returns the colour the first vertex had
        /// before. A Direct3DData3D is recoloured directly. An EngineMesh is walked through its
        /// Next chain, and a mesh whose DrawData is not yet a Direct3DData3D is first refreshed by
        /// UpdateMeshDrawData. For a chain the result comes from the last mesh that had vertices,
        /// or is 0 if none had; any other object returns -1 and is not touched.
        /// </summary>
        public override int ChangeVerticeColors3D(object drawData3DDirectX, ColorRD colorHighlight)
        {
            if (drawData3DDirectX is Direct3DData3D)
            {
                var drawData = drawData3DDirectX as Direct3DData3D;
                int newColor = 0;
                ChangeDrawDataVerticesColor(ref colorHighlight, drawData, ref newColor);
                return newColor;
            }
            else if (drawData3DDirectX is EngineMesh)
            {
                var drawData = drawData3DDirectX as EngineMesh;
                int newColor = 0;
                while (drawData != null)
                {
                    var engineData = drawData.DrawData as Direct3DData3D;
                    if (engineData == null)
                    {
                        UpdateMeshDrawData(drawData);
                        engineData = drawData.DrawData as Direct3DData3D;
                    }
                    ChangeDrawDataVerticesColor(ref colorHighlight, engineData, ref newColor);
                    drawData = drawData.Next;
                }
                return newColor;
            }

            return -1;
        }

        // 3d series highlight
        private static void ChangeDrawDataVerticesColor(ref ColorRD newColorRd, Direct3DData3D direct3DData, ref int primaryColor)
        {
            // Overwrites every vertex colour with the highlight's ARGB value and sets ColorFill to
            // the same colour. primaryColor receives the first vertex's colour before the
            // overwrite. Only one array is changed, with vertices taking precedence over
            // verticesNonIndexed; with null data or two empty arrays primaryColor keeps its
            // incoming value.
            int newColor = newColorRd.ToArgb();
            if (direct3DData != null)
            {
                direct3DData.ColorFill = Color.FromArgb(newColorRd.ToArgb());
                if (direct3DData.vertices != null && direct3DData.vertices.Length != 0)
                {
                    primaryColor = direct3DData.vertices[0].Color;
                    // Each iteration writes a distinct element with the same value, so the
                    // parallel loop under ParallelSettings.m_po8Threads needs no locking.
                    Parallel.For(0, direct3DData.vertices.Length, ParallelSettings.m_po8Threads, i => direct3DData.vertices[i].Color = newColor);
                }
                else if (direct3DData.verticesNonIndexed != null && direct3DData.verticesNonIndexed.Length != 0)
                {
                    primaryColor = direct3DData.verticesNonIndexed[0].Color;
                    Parallel.For(0, direct3DData.verticesNonIndexed.Length, ParallelSettings.m_po8Threads, i => direct3DData.verticesNonIndexed[i].Color = newColor);
                }
            }
        }

        /// <summary>
        /// The 2D counterpart overwrites every vertex colour with color, preferring vertices over
        /// verticesNonIndexed, and returns the first vertex's previous colour. It runs sequentially
        /// and leaves ColorFill alone; data that is not Direct3DData or has no vertices returns 0.
        /// </summary>
        public override int ChangeVerticeColors2D(DrawData drawData, int color)
        {
            var drawDataD3D = drawData as Direct3DData;
            if (drawDataD3D == null)
                return 0;
            int bgrPaletteD = 0;
            if (drawDataD3D.vertices != null && drawDataD3D.vertices.Length != 0)
            {
                bgrPaletteD = drawDataD3D.vertices[0].Color;
                for (int j = 0; j < drawDataD3D.vertices.Length; j++)
                    drawDataD3D.vertices[j].Color = color;
            }
            else if (drawDataD3D.verticesNonIndexed != null && drawDataD3D.verticesNonIndexed.Length != 0)
            {
                bgrPaletteD = drawDataD3D.verticesNonIndexed[0].Color;
                for (int j = 0; j < drawDataD3D.verticesNonIndexed.Length; j++)
                    drawDataD3D.verticesNonIndexed[j].Color = color;
            }

            return bgrPaletteD;
        }

        /// <summary>
        /// Wraps a surface in D3D9TextureUV, adds it to m_TextureUVContainer and returns the value
        /// AddItem gives. The save-surface flag is checked first and the aux flag second, so swukl
        /// wins when both are set.
        /// </summary>
        public override int GetRenderTarget()
        {
            if (m_bUseSaveSurface)
            {
                return m_TextureUVContainer.AddItem(new D3D9TextureUV(swukl), true);
            }

            if (m_bUseAuxSurface)
            {
                return m_TextureUVContainer.AddItem(new D3D9TextureUV(swukj), true);
            }

            if (m_bIsWPFControl)
            {
                // For a WPF control, swulj is fetched from swukp, kept and returned only when it
                // is missing or disposed.
                if (swulj == null || swulj.IsDisposed)
                {
                    swulj = swukp.GetRenderTarget(0);
                    return m_TextureUVContainer.AddItem(new D3D9TextureUV(swulj), true);
                }
            }

            // In every other case, including WPF with a live swulj, a fresh GetRenderTarget(0)
            // from swukp is wrapped.
            return m_TextureUVContainer.AddItem(new D3D9TextureUV(swukp.GetRenderTarget(0)), true);
        }

        /// <summary>
        /// Change the render target surface for saving images. 
        /// </summary>
        public override void PrepareRenderTargetSurfaceForSave(int width, int height)
        {
            // swuko records whether the requested size differs from the stored back-buffer size
            // before the new size overwrites it; comparing after the assignment would always give
            // false. Example: stored 800×600 and a request for 1024×768 set swuko true.
            swuko = (m_iBackBufferW != width || m_iBackBufferH != height);
            m_iBackBufferW = width;
            m_iBackBufferH = height;

            if (m_bIsWPFControl)
            {
                // Only a WPF control switches to the save surface, which makes GetRenderTarget
                // return swukl until EndRenderingForSave clears the flag.
                m_bUseSaveSurface = true;
            }
        }

        /// <summary>
        /// Interface implementation
        /// </summary>
        public override void EndRenderingForSave(int width, int height)
        {
            // Same comparison as before a save, here against the size the caller restores once
            // saving is done.
            swuko = m_iBackBufferW != width || m_iBackBufferH != height;
            m_iBackBufferW = width;
            m_iBackBufferH = height;
            if (m_bIsWPFControl)
            {
                m_bUseSaveSurface = false;
            }
        }

        /// <summary>
        /// Interface implementation
        /// </summary>
        public override bool IsUsingHardwareRendering()
        {
            // True only when swuib holds DeviceType.Hardware.
            return swuib == DeviceType.Hardware;
        }

        /// <summary>
        /// Interface implementation
        /// </summary>
        public override bool IsFpuPrecisionPreserved()
        {
            return swujg;
        }

        /// <summary>
        /// Interface implementation
        /// </summary>
        public override bool StencilTestOnRenderTargetTextureNeedsDepthStencilSurface()
        {
            return swuic;
        }

        /// <summary>
        /// Public check of the primary adapter. A zero handle skips monitor matching, so adapter 0
        /// is tested, and a temporary Direct3D object is created and disposed for the check.
        /// </summary>
        public static bool IsHardwareRenderingSupported(bool WPF)
        {
            return IsHardwareRenderingSupported(new IntPtr(0), WPF, null);
        }

        /// <summary>
        /// Returns a Direct3DEx for WPF when one can be created, otherwise a plain Direct3D, or
        /// null when neither can. With an engine given, swukq records whether Direct3DEx succeeded
        /// and swukg is cleared on failure; without one, no flags are touched.
        /// </summary>
        private static Direct3D InitializeDirect3D(bool WPF, RenderingEngine9 renderingEngine = null)
        {
            Direct3D direct3d = null;
            if (WPF)
            {
                try
                {
                    direct3d = new Direct3DEx();
                    if (renderingEngine != null) renderingEngine.swukq = true;
                }
                catch (Exception)
                {
                    if (renderingEngine != null)
                    {
                        renderingEngine.swukq = false;
                        renderingEngine.swukg = false;
                    }
                }
            }

            // Reached by non-WPF callers and when Direct3DEx failed; a failure here is swallowed
            // and null is returned.
            if (direct3d == null)
            {
                // DirectX9 must be present.
                try
                {
                    direct3d = new Direct3D();
                }
                catch
                {
                }
            }
            return direct3d;
        }

        /// <summary>
        /// Checks whether a hardware device can run on the adapter chosen for the control, using
        /// that adapter's current display format and an A8R8G8B8 back buffer in windowed mode. A
        /// Direct3D object created here is disposed before returning; one passed in stays with the
        /// caller.
        /// </summary>
        private static bool IsHardwareRenderingSupported(IntPtr WPFControlHandle, bool WPF, Direct3D direct3d = null)
        {
            // Set only when the Direct3D object is created here, so that only such an object is
            // disposed below.
            bool isMadeForWpfDeviceVendorId = false;
            if (direct3d == null)
            {
                direct3d = InitializeDirect3D(WPF);
                isMadeForWpfDeviceVendorId = true;
            }

            if (direct3d == null)
            {
                // Without any Direct3D object there is no hardware rendering.
                return false;
            }

            int displayAdapterIndex = 0;
            try
            {
                // Monitor matching is needed only with a real handle and more than one adapter.
                // The value yegxc returns for the handle is compared with each adapter's Monitor;
                // if none matches or anything throws, adapter 0 is used.
                if (WPFControlHandle.ToInt64() != 0 && direct3d.AdapterCount > 1)
                {
                    IntPtr hMonitor = yegxc(WPFControlHandle, 2);

                    for (int i = 0; i < direct3d.AdapterCount; i++)
                    {
                        if (hMonitor == direct3d.Adapters[i].Monitor)
                        {
                            displayAdapterIndex = i;
                            break;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            DisplayMode displayMode = direct3d.GetAdapterDisplayMode(displayAdapterIndex);
            // The last argument marks the check as windowed, matching a control that renders
            // inside a window.
            bool UseHAL = direct3d.CheckDeviceType(displayAdapterIndex, DeviceType.Hardware, displayMode.Format, Format.A8R8G8B8, true);

            if (isMadeForWpfDeviceVendorId)
            {
                direct3d.Dispose();
            }

            return UseHAL;
        }

        /// <summary>
        /// Clears only swukp's stencil buffer to the given value; with ClearFlags.Stencil alone,
        /// Direct3D9 ignores the colour and the depth value 1. Nothing happens when swukp is null.
        /// </summary>
        public override void ClearStencil(ColorRD color, int stencil = 0)
        {
            if (swukp != null)
            {
                var trColor = new RawColorBGRA();
                trColor.A = color.A;
                trColor.B = color.B;
                trColor.G = color.G;
                trColor.R = color.R;
                swukp.Clear(ClearFlags.Stencil, trColor, 1, stencil);
            }
        }

        public override void SetRemoteDeskTopVendorId(int value)
        {
            m_iRemoteDeskTopVendorId = value;
        }

        public override void InitializeXYDraw()
        {
            // do nothing
        }

        public override void EndDraw()
        {
            // do nothing
        }

        /// <summary>
        /// Disposes Direct3DData, Direct3DData3D and Mesh objects directly. An IList has each
        /// element passed back into DisposeDD, so nested lists are handled recursively. Null and
        /// any other type are ignored, and each object is disposed at most once because every match
        /// returns.
        /// </summary>
        public static void DisposeDD(object data)
        {
            var data2D = data as Direct3DData;
            var data3D = data as Direct3DData3D;
            if (data2D != null)
            {
                data2D.Dispose();
                return;
            }
            if (data3D != null)
            {
                data3D.Dispose();
                return;
            }
            if (data is Mesh)//如果data数据类型是Mesh
            {
                (data as Mesh).Dispose();//通过Mesh的Dispose方法
                return;
            }
            if (data is IList)//如果data数据类型是List
            { foreach (var i in data as IList) DisposeDD(i); }//遍历List中的每个数据并调用DisposeDD方法
        }

        /// <summary>
        /// Builds or refreshes 3D surface draw data in dd from a vertexCols × vertexRows grid.
        /// Vertices are written row by row, so vertex d = j × vertexCols + i holds
        /// aGridCoordsW[i][j], and the index list uses the same numbering. Indices come from
        /// ddSCache, or from dd itself, when the surface size and the static index buffer still
        /// match. Normals, an optional non-indexed expansion and the buffer upload follow.
        /// </summary>
        public override void MakeSurfaceSeriesDrawData3D(ref DrawData dd, ref DrawData ddSCache, SurfaceFillStyle fillStyle, int vertexCount, Arction.RenderingDefinitions.ColorRD baseColor, IBitmapData image, int imageAlpha, bool bitmapFlipH, bool bitmapFlipV, int vertexCols, int vertexRows, ref SharpDX.Vector3[][] aGridCoordsW, ref int[] aSurfacePointColors, SharpDX.Vector2[][] aTextureVectors, int triangleCount, bool useVertexBuffers, ref int cacheSurfaceSizeX, ref int cacheSurfaceSizeZ, ref int sizeX, ref int sizeZ, bool primarySurfaceSideLit, bool zAxisReversed, bool suppressLighting, bool useIndexedTriangleList, bool isSmoothShading, ref object vbStaticSurface, ref object ibStaticSurface, ref DrawDataType3D staticSurfaceDrawDataType, float[,] values)
        {
            // The grid has one cell fewer than vertices in each direction.
            int cellRows = vertexRows - 1;
            int cellCols = vertexCols - 1;
            Direct3DData3D dd2 = null;
            // dd is reused when it already holds 3D data, so its arrays are reallocated only when
            // vertexCount changes; anything else, including null, is replaced by a new
            // TriangleList draw data.
            if (dd is Direct3DData3D)
                dd2 = dd as Direct3DData3D;
            else
            {
                dd2 = new Direct3DData3D(this);
                dd2.type = DrawDataType3D.TriangleList;
                dd = dd2;
            }
            bool isDd3DUpdated = false;

            // reference to index data stored in cached drawdata
            ushort[] indexListIndexData16Bit = null;
            uint[] indexListIndexData32Bit = null;

            // The index cache is ddSCache when it holds 3D data, otherwise dd2 itself, so indices
            // from an earlier build of the same object can be reused.
            Direct3DData3D indexListcache = null;
            if (ddSCache is Direct3DData3D)
            {
                indexListcache = ddSCache as Direct3DData3D;
            }
            else
            {
                indexListcache = dd2;
            }

            if (indexListcache != null)
            {
                indexListIndexData16Bit = indexListcache.indices;
                indexListIndexData32Bit = indexListcache.indices32;
            }

            // Assigned fill stores positions with texture coordinates in assignedPointFloats and
            // marks the data PointFloat3DArray. isDd3DUpdated is set only here, and it later
            // selects the textured vertex path, the assigned-point normal routines and the buffer
            // type.
            if (fillStyle == SurfaceFillStyle.Assigned)
            {
                dd2.vertices = null;
                if (dd2.assignedPointFloats == null || dd2.assignedPointFloats.Length != vertexCount)
                {
                    dd2.assignedPointFloats = new NonIndexedPointFloat[vertexCount];
                }

                dd2.type = DrawDataType3D.PointFloat3DArray;
                isDd3DUpdated = true;
            }
            else if (fillStyle == SurfaceFillStyle.Texture_Coords || fillStyle == SurfaceFillStyle.Bitmap || fillStyle == SurfaceFillStyle.TopValue || fillStyle == SurfaceFillStyle.Uniform)
            {
                dd2.assignedPointFloats = null;
                if (dd2.vertices == null || dd2.vertices.Length != vertexCount)
                {
                    dd2.vertices = new SurfaceVertex[vertexCount];
                }

                var color = baseColor.ToArgb();
                if (!isDd3DUpdated)
                {
                    for (int i = 0; i < vertexCount; i++)
                    {
                        dd2.vertices[i].Color = color;
                    }
                }
            }

            bool photoBitmapCoordsNeeded = (fillStyle == SurfaceFillStyle.Texture_Coords);

            int d = 0;
            if (isDd3DUpdated)
            {
                // Texture coordinates normally span 0 to 1. When swujh is set,
                // TextureCoordinateMaxForNonPow2 derives the largest coordinates from the image
                // size, so image must then be non-null.
                float NPOTMaxX = 1;
                float NPOTMaxZ = 1;

                if (swujh)
                {
                    var imageSize = image.GetSize();
                    TextureCoordinateMaxForNonPow2((int)imageSize.Width, (int)imageSize.Height, out NPOTMaxX, out NPOTMaxZ);
                }

                // The step per vertex makes the last column reach NPOTMaxX and the last row
                // NPOTMaxZ. Example: NPOTMaxX = 1 and vertexCols = 5 give 0.25, so columns get 0,
                // 0.25, 0.5, 0.75, 1, or 1 down to 0 when flipped horizontally.
                float textureVectorStepX = NPOTMaxX / (vertexCols - 1);
                float textureVectorStepZ = NPOTMaxZ / (vertexRows - 1);
                bool flipHorizontal = bitmapFlipH;
                bool flipVertiacal = bitmapFlipV;
                // The four branches differ only in texture coordinates. Given aTextureVectors are
                // used as they are, except that a horizontal flip takes 1 − X (not NPOTMaxX − X)
                // and V becomes 1 − Y unless flipped vertically. Without them, U = i × step and V
                // = NPOTMaxZ − j × step; a horizontal flip makes U = NPOTMaxX − i × step and a
                // vertical flip makes V = j × step.
                if (flipHorizontal && flipVertiacal)
                {
                    for (int j = 0; j < vertexRows; j++)
                    {
                        for (int i = 0; i < vertexCols; i++)
                        {
                            // Grid coordinates are indexed column first, aGridCoordsW[i][j], while
                            // d runs row by row.
                            dd2.assignedPointFloats[d].position = aGridCoordsW[i][j];
                            if (aTextureVectors != null)
                            {
                                dd2.assignedPointFloats[d].textureCoords.X = 1 - aTextureVectors[i][j].X;
                                dd2.assignedPointFloats[d].textureCoords.Y = aTextureVectors[i][j].Y;
                            }
                            else
                            {
                                dd2.assignedPointFloats[d].textureCoords.X = NPOTMaxX - i * textureVectorStepX;
                                dd2.assignedPointFloats[d].textureCoords.Y = j * textureVectorStepZ;
                            }
                            d++;
                        }
                    }
                }
                else if (flipHorizontal & !flipVertiacal)
                {
                    for (int j = 0; j < vertexRows; j++)
                    {
                        for (int i = 0; i < vertexCols; i++)
                        {
                            dd2.assignedPointFloats[d].position = aGridCoordsW[i][j];
                            if (aTextureVectors != null)
                            {
                                dd2.assignedPointFloats[d].textureCoords.X = 1 - aTextureVectors[i][j].X;
                                dd2.assignedPointFloats[d].textureCoords.Y = 1 - aTextureVectors[i][j].Y;
                            }
                            else
                            {
                                dd2.assignedPointFloats[d].textureCoords.X = NPOTMaxX - i * textureVectorStepX;
                                dd2.assignedPointFloats[d].textureCoords.Y = NPOTMaxZ - j * textureVectorStepZ;
                            }
                            d++;
                        }
                    }
                }
                else if (!flipHorizontal && flipVertiacal)
                {
                    for (int j = 0; j < vertexRows; j++)
                    {
                        for (int i = 0; i < vertexCols; i++)
                        {
                            dd2.assignedPointFloats[d].position = aGridCoordsW[i][j];
                            if (aTextureVectors != null)
                            {
                                dd2.assignedPointFloats[d].textureCoords.X = aTextureVectors[i][j].X;
                                dd2.assignedPointFloats[d].textureCoords.Y = aTextureVectors[i][j].Y;
                            }
                            else
                            {
                                dd2.assignedPointFloats[d].textureCoords.X = i * textureVectorStepX;
                                dd2.assignedPointFloats[d].textureCoords.Y = j * textureVectorStepZ;
                            }
                            d++;
                        }
                    }
                }
                else
                {
                    for (int j = 0; j < vertexRows; j++)
                    {
                        for (int i = 0; i < vertexCols; i++)
                        {
                            dd2.assignedPointFloats[d].position = aGridCoordsW[i][j];
                            if (aTextureVectors != null)
                            {
                                dd2.assignedPointFloats[d].textureCoords.X = aTextureVectors[i][j].X;
                                dd2.assignedPointFloats[d].textureCoords.Y = 1 - aTextureVectors[i][j].Y;
                            }
                            else
                            {
                                dd2.assignedPointFloats[d].textureCoords.X = i * textureVectorStepX;
                                dd2.assignedPointFloats[d].textureCoords.Y = NPOTMaxZ - j * textureVectorStepZ;
                            }
                            d++;
                        }
                    }
                }
            }
            else if (fillStyle == SurfaceFillStyle.Photo)
            {
                dd2.assignedPointFloats = null;
                dd2.vertices = null;
                dd2.type = DrawDataType3D.PointFloatArray;
                if (dd2.pointFloatData == null || dd2.pointFloatData.Length != vertexCount)
                {
                    dd2.pointFloatData = new NonIndexedPointFloat1[vertexCount];
                }

                if (!isDd3DUpdated)
                {
                    for (int j = 0; j < vertexRows; j++)
                    {
                        for (int i = 0; i < vertexCols; i++)
                        {
                            dd2.pointFloatData[d].hreference = values[i, j];
                            dd2.pointFloatData[d++].vertex = aGridCoordsW[i][j];
                        }
                    }
                }
            }
            else
            {
                // Every remaining style, including the four uniform-colour styles above, writes
                // only positions here. Colours already in the array are kept unless
                // aSurfacePointColors supplies one per vertex, indexed by the same d, so it needs
                // at least vertexCount entries.
                dd2.assignedPointFloats = null;
                if (dd2.vertices == null || dd2.vertices.Length != vertexCount)
                {
                    dd2.vertices = new SurfaceVertex[vertexCount];
                }
                for (int j = 0; j < vertexRows; j++)
                {
                    for (int i = 0; i < vertexCols; i++)
                    {
                        dd2.vertices[d].Position = aGridCoordsW[i][j];
                        if (aSurfacePointColors != null)
                        {
                            // Per-point colours are applied when they are given.
                            dd2.vertices[d].Color = aSurfacePointColors[d];
                        }
                        d++;
                    }
                }
            }

            var staticIndexBuffer = ibStaticSurface as IndexBuffer;
            // Indices are reused only when a cache exists, the surface size matches the one
            // recorded at the last rebuild, the static index buffer is alive and indexed lists are
            // in use. A cache without either index array forces a rebuild.
            bool useCachedTriangleLists = indexListcache != null
                && cacheSurfaceSizeX == sizeX
                && cacheSurfaceSizeZ == sizeZ
                && staticIndexBuffer != null
                && !staticIndexBuffer.IsDisposed
                && useIndexedTriangleList;
            if (indexListcache != null && indexListcache.indices == null && indexListcache.indices32 == null)
                useCachedTriangleLists = false;

            if (!useCachedTriangleLists)
            {
                // Indices into vertices
                var indices = new uint[triangleCount * 3]; // enough indices for non-indexed triangle list.
                // index added for non-indexed triangle list creation
                var index = 0;
                // Each cell adds two triangles sharing the diagonal between vertex i + 1 of row j
                // and vertex i of row j + 1. Example: vertexCols = 3 and the cell j = 0, i = 1
                // give 1, 2, 4 and 4, 2, 5. Six indices per cell fit the array when triangleCount
                // is twice the cell count.
                for (int j = 0; j < cellRows; j++)
                {
                    for (int i = 0; i < cellCols; i++)
                    {
                        indices[index] = (uint)(j * vertexCols + i);
                        indices[index + 1] = (uint)(j * vertexCols + i + 1);
                        indices[index + 2] = (uint)((j + 1) * vertexCols + i);

                        indices[index + 3] = indices[index + 2];
                        indices[index + 4] = indices[index + 1];
                        indices[index + 5] = (uint)((j + 1) * vertexCols + i + 1);

                        index += 6;
                    }
                }

                // swulm sets the index width: Slimdx keeps 32-bit indices, and any other value
                // converts them with ConvertIndicesToUShort into the 16-bit array.
                if (swulm == RenderType.Slimdx)
                {
                    dd2.indices32 = indices;
                }
                else
                {
                    dd2.indices = ConvertIndicesToUShort(indices);
                }

                // Recording the size here is what lets the next call with the same sizeX and sizeZ
                // reuse these indices.
                cacheSurfaceSizeX = sizeX;
                cacheSurfaceSizeZ = sizeZ;
            }
            else
            {
                // The cached arrays are assigned by reference, so dd2 and the cache share them
                // rather than holding copies.
                dd2.indices = indexListIndexData16Bit;
                dd2.indices32 = indexListIndexData32Bit;
            }

            // The lit side flips once when the primary side is not lit and once more for a
            // reversed Z axis. Example: primarySurfaceSideLit false and zAxisReversed true give
            // bReverseLight false.
            bool bReverseLight = !primarySurfaceSideLit;
            if (zAxisReversed)
                bReverseLight = !bReverseLight;

            // Smooth normals are computed from the shared indexed triangles, before any expansion.
            // For SharpDx the 16-bit indices are widened with GetIndicesUint so each normal
            // routine gets 32-bit indices; otherwise indices32 is used as it is. The routine
            // chosen matches the vertex array the fill style filled.
            if (!suppressLighting && useIndexedTriangleList)
            {
                uint[] baseIndices32 = dd2.indices32;
                if (swulm == RenderType.SharpDx)
                    baseIndices32 = GetIndicesUint(dd2.indices);

                if (isDd3DUpdated)
                {
                    CalculateSurfaceSeriesNormalMap2Dtriangle(dd2.assignedPointFloats, baseIndices32, bReverseLight);
                }
                else if (dd2.vertices != null)
                {
                    GenerateTriangleListNormals(dd2.vertices, baseIndices32, bReverseLight);
                }
                else if (dd2.pointFloatData != null)
                {
                    CalculateSurfaceSeriesNormalMap2DtrianglePositionN(dd2.pointFloatData, baseIndices32, bReverseLight);
                }
            }

            // For non-indexed output the triangles are expanded by
            // ConvertIndexedTriangleListToNonIndexedTriangleList. Normals for this output are
            // computed only here, and only for flat shading with lighting on, on the expanded
            // arrays.
            if (!useIndexedTriangleList)
            {
                dd2 = (Direct3DData3D)ConvertIndexedTriangleListToNonIndexedTriangleList(dd2);
                if (!isSmoothShading && !suppressLighting)
                {
                    if (isDd3DUpdated)
                    {
                        CalculateSurfaceSeriesFlatNormalMap(dd2.assignedPointFloats, bReverseLight);
                    }
                    else if (dd2.vertices != null)
                    {
                        GenerateNonIndexedTriangleListSurfaceSeriesFlatNormal(dd2.vertices, bReverseLight);
                    }
                    else if (dd2.pointFloatData != null)
                    {
                        CalculateSurfaceSeriesFlatNormalMap2(dd2.pointFloatData, bReverseLight);
                    }
                }

            }

            // The index cache is disposed when it is not the final draw data. That is ddSCache
            // after its indices were taken, or the earlier dd2 if the expansion returned a
            // different object.
            if (indexListcache != dd2)
            {
                DrawData.Dispose(indexListcache);
            }

            // dd is reassigned so the caller receives the expanded object when the expansion
            // produced one.
            dd = dd2;
            if (useVertexBuffers)
            {
                // The vertex buffer is refreshed on every call, but the index buffer only when
                // indices were rebuilt or dd2 has none. staticSurfaceDrawDataType records whether
                // the buffers hold assigned-point data or a triangle list. All three values go
                // back by ref for the next call.
                vbStaticSurface = dd2.vb = StoreVertexBufferDataFrom3DVertices(vbStaticSurface, dd2) as Direct3DVertexBufferData;
                if (!useCachedTriangleLists || dd2.ib == null)
                {
                    ibStaticSurface = dd2.ib = StoreIndexBufferDataFromIndices(ibStaticSurface, dd2) as Direct3DIndexBufferData;
                }
                if (dd2.type == DrawDataType3D.PointFloat3DArray)
                {
                    staticSurfaceDrawDataType = DrawDataType3D.PointFloat3DArray;
                }
                else
                {
                    staticSurfaceDrawDataType = DrawDataType3D.TriangleList;
                }
            }
        }
    }
}
