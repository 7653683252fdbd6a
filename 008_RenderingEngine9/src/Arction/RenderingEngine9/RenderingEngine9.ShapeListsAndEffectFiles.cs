/*
 * Builds and rebuilds the Direct3D 9 device resources of the engine and turns point lists into
 * vertex data for drawing. Create_AllInitialized recreates the vertex declarations, the line and
 * sprite helpers, the font buffers, the texture targets and the effects on the device in swukp,
 * disposing each old object first. The Dispose_ methods release the WPF back buffer and the
 * render-target textures. MakeShapeListDrawData picks a data layout by shape and size, fills a
 * DrawDataInternal with per-vertex positions and colors, and keeps either untransformed or
 * pretransformed vertices depending on swuia. Effects are loaded from resources embedded in the
 * assembly, optionally compiled with macros from GetShaderMacros, and MallocLineTriangles expands
 * a polyline into two triangles per segment.
 */
using System;
using System.ComponentModel.Composition;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Interop;
using SharpDX;
using SharpDX.Direct3D;
using SharpDX.Direct3D9;
using SharpDX.Mathematics.Interop;
using Device = SharpDX.Direct3D9.Device;
using Rectangle = System.Drawing.Rectangle;
using Texture = SharpDX.Direct3D9.Texture;
using System.Drawing;
using Arction.RenderingEngine;
using Arction.RenderingDefinitions;

namespace Arction.RenderingEngine9
{
    /// <summary>
    /// DirectX9 Rendering engine for LightningChart.
    /// </summary>
    public partial class RenderingEngine9 : RenderingEngineBase
    {
        #region initialization/recreation of device and output buffers, internal functions

        /// <summary>
        /// Recreates the device-bound objects on swukp, so swukp must already hold a working
        /// device. The vertex declarations are built before swujn is made current, and the line,
        /// sprite and effects are made on the same device. Effects are only rebuilt when their
        /// source stream field is set.
        /// </summary>
        private void Create_AllInitialized()
        {
            // Each declaration follows the same pattern: dispose the old one, then build a new one
            // from the vertex struct's element list, so a second call does not keep the earlier
            // declarations alive.
            if (swujn != null)
            {
                swujn.Dispose();
                swujn = null;
            }
            swujn = new VertexDeclaration(swukp, VertexPosition.Elements);

            if (swujo != null)
            {
                swujo.Dispose();
                swujo = null;
            }
            swujo = new VertexDeclaration(swukp, VertexPositionColor.Elements);

            if (swujp != null)
            {
                swujp.Dispose();
                swujp = null;
            }
            swujp = new VertexDeclaration(swukp, VertexPositionColorTexture.Elements);

            if (swujq != null)
            {
                swujq.Dispose();
                swujq = null;
            }
            swujq = new VertexDeclaration(swukp, VertexPositionTexture.Elements);

            if (swujr != null)
            {
                swujr.Dispose();
                swujr = null;
            }
            swujr = new VertexDeclaration(swukp, VertexPositionColorTextureRotated.Elements);

            if (swujs != null)
            {
                swujs.Dispose();
                swujs = null;
            }
            swujs = new VertexDeclaration(swukp, VertexPositionColorTextureRotated2.Elements);

            if (swujt != null)
            {
                swujt.Dispose();
                swujt = null;
            }
            swujt = new VertexDeclaration(swukp, VertexMultitexturedRotated.Elements);

            if (swuju != null)
            {
                swuju.Dispose();
                swuju = null;
            }
            // swuju is built from VertexColoredTexture.ElementsMultitexturedRotated, not from
            // VertexColoredTexture.Elements, which swujy uses below.
            swuju = new VertexDeclaration(swukp, VertexColoredTexture.ElementsMultitexturedRotated);

            if (swujv != null)
            {
                swujv.Dispose();
                swujv = null;
            }
            swujv = new VertexDeclaration(swukp, VertexColoredTextureRotated.Elements);

            if (swujw != null)
            {
                swujw.Dispose();
                swujw = null;
            }
            swujw = new VertexDeclaration(swukp, VertexColoredTextureTransformed.Elements);

            if (swujx != null)
            {
                swujx.Dispose();
                swujx = null;
            }
            swujx = new VertexDeclaration(swukp, VertexJointPoint.Elements);

            if (swujy != null)
            {
                swujy.Dispose();
            }
            swujy = new VertexDeclaration(swukp, VertexColoredTexture.Elements);

            // Layout built inline: a Float3 position at byte 0, a Float3 texture coordinate with
            // usage index 1 at byte 12 and a packed color at byte 24, giving a 28-byte vertex in
            // stream 0. VertexDeclarationEnd terminates the list, as Direct3D 9 requires.
            SharpDX.Direct3D9.VertexElement[] cs = new SharpDX.Direct3D9.VertexElement[]
					{
						new SharpDX.Direct3D9.VertexElement(0, 0, SharpDX.Direct3D9.DeclarationType.Float3, SharpDX.Direct3D9.DeclarationMethod.Default, SharpDX.Direct3D9.DeclarationUsage.Position, 0),
						new SharpDX.Direct3D9.VertexElement(0, 12, SharpDX.Direct3D9.DeclarationType.Float3, SharpDX.Direct3D9.DeclarationMethod.Default, SharpDX.Direct3D9.DeclarationUsage.TextureCoordinate, 1),
						new SharpDX.Direct3D9.VertexElement(0, 24, SharpDX.Direct3D9.DeclarationType.Color, SharpDX.Direct3D9.DeclarationMethod.Default, SharpDX.Direct3D9.DeclarationUsage.Color, 0), 
						SharpDX.Direct3D9.VertexElement.VertexDeclarationEnd
					};
            if (swujz != null)
            {
                swujz.Dispose();
            }
            swujz = new VertexDeclaration(swukp, cs);

            if (swuka != null)
            {
                swuka.Dispose();
            }
            swuka = new VertexDeclaration(swukp, VertexColoredTransformedTexture.Elements);

            // swujn, the position-only declaration, is left as the device's current vertex
            // declaration until drawing code sets another.
            swukp.VertexDeclaration = swujn;

            if (swuki != null)
            {
                swuki.Dispose();
            }
            // Line helper set up for plain lines: no antialiasing, a pattern of -1 so every bit of
            // the 32-bit pattern is set, a pattern scale of 1 and a width of 1.
            swuki = new Line(swukp);
            swuki.Antialias = false;
            swuki.Pattern = -1;
            swuki.PatternScale = 1f;
            swuki.Width = 1f;

            // The old font buffers release their items before a new, empty DirectXFontBuffers
            // replaces them.
            if (swuhz != null)
            {
                swuhz.DisposeAndClearItems();
                swuhz.Items.Clear();
            }
            swuhz = new DirectXFontBuffers();
            if (swuig != null)
            {
                swuig.Dispose();
            }
            swuig = new SharpDX.Direct3D9.Sprite(swukp);
            Create_textureTargets();

            // Same flags as CompileAndLoadSharpDXEffectFile uses when it first creates an effect.
            ShaderFlags flags = 0;
            flags |= ShaderFlags.EnableBackwardsCompatibility;

            // Each effect is rebuilt from a retained stream: swuir into swuip, and likewise for
            // the five other pairs. The stream is rewound to 0 first because FromStream reads from
            // the current position and an earlier read may have left it at the end.
            if (swuir != null)
            {
                swuir.Position = 0;
                if (swuip != null) swuip.Dispose();
                swuip = SharpDX.Direct3D9.Effect.FromStream(swukp, swuir, flags);
            }
            if (swuiv != null)
            {
                swuiv.Position = 0;
                if (swuiu != null) swuiu.Dispose();
                swuiu = SharpDX.Direct3D9.Effect.FromStream(swukp, swuiv, flags);
            }
            if (swuit != null)
            {
                swuit.Position = 0;
                if (swuis != null) swuis.Dispose();
                swuis = SharpDX.Direct3D9.Effect.FromStream(swukp, swuit, flags);
            }
            if (swuiy != null)
            {
                swuiy.Position = 0;
                if (swuix != null) swuix.Dispose();
                swuix = SharpDX.Direct3D9.Effect.FromStream(swukp, swuiy, flags);
            }
            if (swujb != null)
            {
                swujb.Position = 0;
                if (swuja != null) swuja.Dispose();
                swuja = SharpDX.Direct3D9.Effect.FromStream(swukp, swujb, flags);
            }
            if (swuje != null)
            {
                swuje.Position = 0;
                if (swujd != null) swujd.Dispose();
                swujd = SharpDX.Direct3D9.Effect.FromStream(swukp, swuje, flags);
            }
        }


        /// <summary>
        /// Releases the WPF-facing surface. With disposeBackBuffer true, the D3DImage is first
        /// pointed at no surface, between Lock and Unlock as D3DImage requires for changing its
        /// back buffer. Then swulj and the texture targets are disposed and set to null, so later
        /// create code sees empty fields. swukl and swukm are not touched here;
        /// Dispose_textureTargetpics handles them.
        /// </summary>
        private void Dispose_SurfaceWPF(bool disposeBackBuffer)
        {
            if (disposeBackBuffer && base.m_d3dImageWPF != null)
            {
                base.m_d3dImageWPF.Lock();
                base.m_d3dImageWPF.SetBackBuffer(D3DResourceType.IDirect3DSurface9, IntPtr.Zero);
                base.m_d3dImageWPF.Unlock();
            }
            if (swulj != null)
            {
                swulj.Dispose();
                swulj = null;
            }

            Dispose_textureTargets();
        }

        /// <summary>
        /// Disposes swukj and swukk and sets them to null, so a second call does nothing.
        /// </summary>
        private void Dispose_textureTargets()
        {
            if (swukj != null)
            {
                swukj.Dispose();
                swukj = null;
            }
            if (swukk != null)
            {
                swukk.Dispose();
                swukk = null;
            }
        }
        /// <summary>
        /// Disposes swukl and swukm and sets them to null, so a second call does nothing.
        /// </summary>
        private void Dispose_textureTargetpics()
        {
            if (swukl != null)
            {
                swukl.Dispose();
                swukl = null;
            }
            if (swukm != null)
            {
                swukm.Dispose();
                swukm = null;
            }
        }


        /// <summary>
        /// Tells whether multisampleType is supported for both formats on adapter 0; the adapter
        /// list is scanned for the entry whose Adapter number is 0. Both checks pass swuib in the
        /// device-type position and true for windowed mode. The depth-stencil format is checked
        /// first, and only if it passes is the render-target format checked, overwriting
        /// qualityLevels. So on success qualityLevels comes from the render-target check, and after
        /// a failed first check it holds the depth-stencil result.
        /// </summary>
        private bool CheckForMultisampling(Format rendertargetFormat, Format depthStencilFormat, MultisampleType multisampleType, out int qualityLevels, Direct3D d3dref)
        {
            AdapterInformation adapterInformation = null;

            foreach (AdapterInformation adapter in d3dref.Adapters)
            {
                if (adapter.Adapter == 0)
                {
                    adapterInformation = adapter;
                    break;
                }
            }
            Result result;
            bool flag = d3dref.CheckDeviceMultisampleType(adapterInformation.Adapter, swuib, depthStencilFormat, true, multisampleType, out qualityLevels, out result);
            flag = flag && d3dref.CheckDeviceMultisampleType(adapterInformation.Adapter, swuib, rendertargetFormat, true, multisampleType, out qualityLevels, out result);
            if (flag)
            {
                return true;
            }
            return false;
        }
        #endregion
        #region Observe data, assemble / prealloculate data to microbuffers

        /// <summary>
        /// Fills ref_dd with vertex data for one marker per center point. A null or empty point
        /// list disposes ref_dd and leaves it null. Otherwise an existing DrawDataInternal is
        /// reused, or a new one is stored in ref_dd. m_pointDataType tells drawing code which data
        /// it holds: BitmapPoint, DotPoint, PointPaint or ShapePaint.
        /// </summary>
        public override void MakeShapeListDrawData(ref DrawData ref_dd, PointFloat[] centerPoints, PointShapeData psd, bool allowDotData, bool forceDotData, int[] colorInts = null, PointColoringTarget colorsSelector = PointColoringTarget.None)
        {
            if (centerPoints == null || centerPoints.Length < 1)
            {
                DrawData.DisposeAndNull(ref ref_dd);
                return;
            }

            Shape point_shape = psd.shape;
            int point_texture = psd.textureID;
            bool point_antialiasing = psd.antialiasing;
            float point_width = psd.width;
            float point_height = psd.height;
            float point_angle = psd.angle;
            float point_borderWidth = psd.borderWidth;
            int point_color1 = psd.color1;
            int point_color2 = psd.color2;
            int point_color3 = psd.color3;
            int point_colorBitmapTint = psd.colorBitmapTint;
            int point_colorBorder = psd.colorBorder;
            GradientFillPoint point_gradientFillPoint = psd.gradientFillPoint;
            Direction point_gradientDirection = psd.gradientDirection;
            float point_bodyThickness = psd.bodyThickness;
            bool use_bodyThickness = false;

            // The four color sources start as the single colors of psd. When colorsSelector names
            // a target and colorInts is non-empty, that one source becomes colorInts; any other
            // selector value leaves all four unchanged.
            ArgbColorArray colors1 = point_color1;
            ArgbColorArray colors2 = point_color2;
            ArgbColorArray colors3 = point_color3;
            ArgbColorArray borderColors = point_colorBorder;
            if (colorsSelector != PointColoringTarget.None && colorInts != null && colorInts.Length > 0)
            {
                switch (colorsSelector)
                {
                    case PointColoringTarget.Color:
                        colors1 = colorInts;
                        break;
                    case PointColoringTarget.GradientColor2:
                        colors2 = colorInts;
                        break;
                    case PointColoringTarget.GradientColor3:
                        colors3 = colorInts;
                        break;
                    case PointColoringTarget.BorderColor:
                        borderColors = colorInts;
                        break;
                }
            }

            // A ref_dd that is null or of another DrawData type is replaced by a new
            // DrawDataInternal bound to this engine.
            DrawDataInternal ddi = null;
            if (ref_dd is DrawDataInternal)
            {
                ddi = ref_dd as DrawDataInternal;
            }
            else
            {
                ddi = new DrawDataInternal(this);
                ref_dd = ddi;
            }

            // The as cast gives null when the item is not a c_DXTextureUV. Non-bitmap shapes also
            // receive this value.
            c_DXTextureUV textureItem = m_TextureUVContainer.GetItem(point_texture) as c_DXTextureUV;
            if (point_shape == Shape.Bitmap)
            {
                ddi.m_pointDataType = PointDataType.BitmapPoint;
                ddi.m_allBitmapPointsData = MallocBitmapPoints(centerPoints, point_width, point_height, point_borderWidth, point_angle, point_colorBitmapTint);

                // Texture references are counted in m_TextureUVContainer. When the shape moves to
                // a different texture ID, the old ID is released through DisposeItem and the new
                // one gets one added reference, so repeated calls with the same ID add no more. If
                // the texture or its Direct3D texture is missing, the previous texture fields stay
                // as they were.
                if (textureItem != null && textureItem.d3dTexture != null)
                {
                    if (ddi.m_BmpPointTexture != point_texture)
                    {
                        m_TextureUVContainer.DisposeItem(ddi.m_BmpPointTexture);
                        ddi.m_BmpPointTexture = point_texture;
                        textureItem.ID = point_texture;
                        m_TextureUVContainer.AddRef(point_texture, 1);
                    }
                    ddi.m_BmpPointTV = textureItem;
                }

            }
            else
            {
                int nPoints = centerPoints.Length;
                #region dot data
                // Operator precedence makes this (border <= 0 and width <= 1 and height <= 1 and
                // allowDotData) or forceDotData, so forceDotData alone selects dot data whatever
                // the size. Example: width 1, height 1, border 0 and allowDotData true give one
                // vertex per point instead of a filled shape.
                if (point_borderWidth <= 0 && point_width <= 1 && point_height <= 1 && allowDotData || forceDotData)
                {
                    ddi.m_pointDataType = PointDataType.DotPoint;
                    VertexPositionColor[] dotData = new VertexPositionColor[nPoints];

                    for (int i = 0; i < nPoints; i++)
                    {
                        // Each dot is one vertex at its center point, with its color taken by
                        // point index from colors1.
                        dotData[i].Color = colors1[i];
                        dotData[i].X = centerPoints[i].X;
                        dotData[i].Y = centerPoints[i].Y;
                    }

                    // swuia decides the storage: when set, the untransformed vertices are kept as
                    // they are; otherwise PrealloculateTransformedDotData converts them now and
                    // the result is kept. Shape data below makes the same choice.
                    if (swuia)
                    {
                        ddi.m_allDotPointsDataUntransformed = dotData;
                    }
                    else
                    {
                        ddi.m_allDotPointsData = PrealloculateTransformedDotData(dotData);
                    }



                }
                #endregion
                #region point paint data
                else
                {
                    PointDataType datatype = PointDataType.PointPaint;
                    VertexPositionColor[] untransformedPointData = null;
                    // Outer size of the border shape: the body plus the border width on each side.
                    // Example: width 10, height 6 and border 2 give radiusY 14 and radiusX 10.
                    // radiusX comes from height and radiusY from width, and the calls below pass
                    // radiusY where the width goes.
                    float radiusX = point_height + 2 * point_borderWidth;
                    float radiusY = point_width + 2 * point_borderWidth;

                    // Overwritten at the end of this branch by PointPaint or ShapePaint.
                    ddi.m_pointDataType = datatype;

                    #region Preallocate PointDataInternal with Border
                    if (point_shape == Shape.Square)
                    {
                        // With a border, the border and fill shapes are built once around a single
                        // default point, with placeholder color 0 for the border and 1 and 2 for
                        // the fill. CombineBorderAndFillData then copies them to each center and
                        // swaps the placeholders for real colors. Without a border, the shape is
                        // built for all centers at once with real colors. TriangleTip and Triangle
                        // follow the same pattern.
                        if (point_borderWidth > 0)
                        {
                            PointFloat[] cpf = new PointFloat[1];
                            Vector2[] vas_Borderline;
                            VertexPositionColor[] ddBorder_intern = MallocSquares(cpf, point_shape, textureItem, point_antialiasing, radiusY, radiusX, point_borderWidth, point_angle, out vas_Borderline, (ArgbColorArray)0);
                            // The second array, used as the fill in CombineBorderAndFillData, is
                            // built along vas_Borderline, the outline MallocSquares returned, with
                            // placeholder colors 1 and 2 and the gradient settings of psd.
                            VertexPositionColor[] ddBorder_of_tv = FillArrayWithGradientFillForLines(cpf, (ArgbColorArray)1, (ArgbColorArray)2, point_gradientFillPoint, point_gradientDirection, vas_Borderline);

                            untransformedPointData = CombineBorderAndFillData(centerPoints, colors1, colors2, borderColors, ddBorder_intern, ddBorder_of_tv);
                        }
                        else
                        {
                            untransformedPointData = MallocSquares(centerPoints, point_shape, textureItem, point_antialiasing, point_width, point_height, point_borderWidth, point_angle, colors1, colors2, point_gradientFillPoint, point_gradientDirection);
                        }
                    }
                    #endregion
                    #region Preallocate PointDataInternal with TriangleTip
                    else if (point_shape == Shape.TriangleTip)
                    {
                        if (point_borderWidth > 0)
                        {
                            PointFloat[] cpf = new PointFloat[1];
                            Vector2[] vas_Borderline;
                            // For TriangleTip the border is a pyramid of the enlarged size and the
                            // fill a TriangleTip of the body size; the gradient direction is
                            // passed to neither.
                            VertexPositionColor[] ddBorder_intern = MallocPyramids(cpf, point_width, point_height, radiusY, radiusX, point_angle, (ArgbColorArray)0, out vas_Borderline);
                            VertexPositionColor[] ddBorder_of_tv = MallocTriangleTips(cpf, point_shape, textureItem, point_antialiasing, point_width, point_height, point_borderWidth, point_angle, (ArgbColorArray)1, (ArgbColorArray)2, point_gradientFillPoint);

                            untransformedPointData = CombineBorderAndFillData(centerPoints, colors1, colors2, borderColors, ddBorder_intern, ddBorder_of_tv);
                        }
                        else
                        {
                            untransformedPointData = MallocTriangleTips(centerPoints, point_shape, textureItem, point_antialiasing, point_width, point_height, point_borderWidth, point_angle, colors1, colors2, point_gradientFillPoint);
                        }
                    }
                    #endregion
                    #region Preallocate PointDataInternal with HalfTriangleTip
                    else if (point_shape == Shape.HalfTriangleTip)
                    {
                        // HalfTriangleTip and HalfTriangle take the border colors directly, so
                        // they skip the border-combine step.
                        untransformedPointData = MallocHalfTriangleTips(centerPoints, point_width, point_height, point_borderWidth, point_angle, colors1, colors2, borderColors, point_gradientFillPoint);
                    }
                    #endregion
                    #region Preallocate PointDataInternal with HalfTriangle
                    else if (point_shape == Shape.HalfTriangle)
                    {
                        untransformedPointData = MallocHalfTriangles(centerPoints, point_shape, textureItem, point_antialiasing, point_width, point_height, point_borderWidth, borderColors, point_angle, colors1, colors2, point_gradientFillPoint);
                    }
                    #endregion
                    #region Preallocate PointDataInternal with Triangle
                    else if (point_shape == Shape.Triangle)
                    {
                        if (point_borderWidth > 0)
                        {
                            PointFloat[] cpf = new PointFloat[1];
                            Vector2[] vas_Borderline;
                            // For Triangle, the fill call receives vas_Borderline from the border
                            // call, so the border has to be built first.
                            VertexPositionColor[] ddBorder_intern = MallocTriangles(cpf, point_shape, textureItem, point_antialiasing, radiusY, radiusX, point_borderWidth, point_angle, out vas_Borderline, (ArgbColorArray)0);
                            VertexPositionColor[] ddBorder_of_tv = MallocTriangles(cpf, point_shape, textureItem, point_antialiasing, point_width, point_height, point_borderWidth, point_angle, vas_Borderline, (ArgbColorArray)1, (ArgbColorArray)2, point_gradientFillPoint, point_gradientDirection);
                            untransformedPointData = CombineBorderAndFillData(centerPoints, colors1, colors2, borderColors, ddBorder_intern, ddBorder_of_tv);
                        }
                        else
                        {
                            untransformedPointData = MallocTriangles(centerPoints, point_shape, textureItem, point_antialiasing, point_width, point_height, point_borderWidth, point_angle, colors1, colors2, point_gradientFillPoint, point_gradientDirection);
                        }
                    }
                    #endregion
                    #region Preallocate PointDataInternal with FlagInverted             
                    else if (point_shape == Shape.FlagInverted)
                    {
                        // Flags are triangulated point by point by TriangulateFlagList, which gets
                        // all three fill colors, the border colors and bodyThickness. The colored
                        // points are then copied into position-color vertices. The Flag branch
                        // below differs only in the shape value passed.
                        List<PointFloatColored> data_aslist = new List<PointFloatColored>();
                        for (int i = 0; i < centerPoints.Length; i++)
                        {
                            PointFloatColored[] tmp = RenderingEngineBase.TriangulateFlagList(centerPoints[i], point_shape, point_width, point_height, point_borderWidth, point_angle, colors1, colors2, colors3, borderColors, point_bodyThickness);
                            data_aslist.AddRange(tmp);
                        }
                        PointFloatColored[] data_asarray = data_aslist.ToArray();

                        int array_len = data_asarray.Length;
                        untransformedPointData = new VertexPositionColor[array_len];
                        for (int i = 0; i < array_len; i++)
                        {
                            untransformedPointData[i].X = data_asarray[i].X;
                            untransformedPointData[i].Y = data_asarray[i].Y;
                            untransformedPointData[i].Color = data_asarray[i].Color;
                        }
                    }
                    #endregion
                    #region Preallocate PointDataInternal with Flag                 
                    else if (point_shape == Shape.Flag)
                    {
                        List<PointFloatColored> data_aslist = new List<PointFloatColored>();
                        for (int i = 0; i < centerPoints.Length; i++)
                        {
                            PointFloatColored[] tmp = RenderingEngineBase.TriangulateFlagList(centerPoints[i], point_shape, point_width, point_height, point_borderWidth, point_angle, colors1, colors2, colors3, borderColors, point_bodyThickness);
                            data_aslist.AddRange(tmp);
                        }
                        PointFloatColored[] data_asarray = data_aslist.ToArray();

                        int array_len = data_asarray.Length;
                        untransformedPointData = new VertexPositionColor[array_len];
                        for (int i = 0; i < array_len; i++)
                        {
                            untransformedPointData[i].X = data_asarray[i].X;
                            untransformedPointData[i].Y = data_asarray[i].Y;
                            untransformedPointData[i].Color = data_asarray[i].Color;
                        }
                    }
                    #endregion
                    #region Preallocate PointDataInternal with RectangleWide, without border
                    else if (point_shape == Shape.RectangleWide)
                    {
                        // From here on, each shape is built without a border and from the single
                        // color psd.color1, not from colorInts. use_bodyThickness marks these
                        // shapes so their colors can be reapplied per point below and their data
                        // type set to ShapePaint.
                        untransformedPointData = MallocRectangleOrLine(centerPoints, point_shape, point_width, point_height, point_angle, point_color1);
                        use_bodyThickness = true;
                    }
                    #endregion
                    #region Preallocate PointDataInternal with Ellipse, without border
                    else if (point_shape == Shape.Ellipse)
                    {
                        untransformedPointData = MallocEllipse(centerPoints, point_shape, point_width, point_height, point_angle, point_color1);
                        use_bodyThickness = true;
                    }
                    #endregion
                    #region Preallocate PointDataInternal with Rectangle, without border
                    else if (point_shape == Shape.Rectangle)
                    {
                        untransformedPointData = MallocRectangle(centerPoints, point_shape, point_width, point_height, point_angle, point_color1);
                        use_bodyThickness = true;
                    }
                    #endregion
                    #region Preallocate PointDataInternal with Circle, without border
                    else if (point_shape == Shape.Circle)
                    {
                        untransformedPointData = MallocCircle(centerPoints, point_shape, point_width, point_height, point_angle, point_color1);
                        use_bodyThickness = true;
                    }
                    #endregion
                    #region Preallocate PointDataInternal with Round, without border
                    else if (point_shape == Shape.Round)
                    {
                        untransformedPointData = MallocRounds(centerPoints, point_shape, point_width, point_height, point_angle, point_color1);
                        use_bodyThickness = true;
                    }
                    #endregion
                    #region Preallocate PointDataInternal with Line, without border
                    else if (point_shape == Shape.Line)
                    {
                        untransformedPointData = MallocLine(centerPoints, point_shape, point_width, point_height, point_angle, point_color1);
                        use_bodyThickness = true;
                    }
                    #endregion
                    #region Preallocate PointDataInternal with Cross, without border
                    else if (point_shape == Shape.Cross)
                    {
                        untransformedPointData = MallocCrosses(centerPoints, point_shape, point_width, point_height, point_angle, point_color1);
                        use_bodyThickness = true;
                    }
                    #endregion
                    // Per-point colors are reapplied only when colorInts replaced the main color;
                    // a selector for any other target leaves the single color.
                    if (untransformedPointData != null && use_bodyThickness)
                    {
                        if (colorsSelector == PointColoringTarget.Color && colors1.Length > 0)
                        {
                            point_bodyThickness_recalculate_colors(ref untransformedPointData, nPoints, colors1);
                        }
                    }


                    // A shape not matched above leaves untransformedPointData null, and that null
                    // is stored or passed on as it is.
                    if (swuia)
                    {
                        ddi.m_allDotPointsDataUntransformed = untransformedPointData;
                    }
                    else
                    {
                        ddi.m_allDotPointsData = PrealloculateTransformedDotData(untransformedPointData);
                    }

                    if (use_bodyThickness)
                    {
                        ddi.m_pointDataType = PointDataType.ShapePaint;
                    }
                    else
                    {
                        ddi.m_pointDataType = PointDataType.PointPaint;
                    }
                }
                #endregion
            }
            // ref_dd refers to ddi in both the reuse and new-object cases.
            ref_dd = ddi;
        }

        /// <summary>
        /// Combines border and fill data for each center point, offset by the point position.
        /// Border vertices get the border color; fill vertices with color 1 or 2 get colors1 or colors2.
        /// </summary>
        private VertexPositionColor[] CombineBorderAndFillData(PointFloat[] centerPoints, ArgbColorArray colors1, ArgbColorArray colors2, ArgbColorArray borderColors, VertexPositionColor[] borderData, VertexPositionColor[] fillData)
        {
            // Output length is points × (border + fill vertices). Example: 2 points with a
            // 6-vertex border and a 12-vertex fill give 36 vertices; point 1's border fills 18..23
            // and its fill 24..35, each offset by that point's center.
            VertexPositionColor[] res = new VertexPositionColor[centerPoints.Length * (borderData.Length + fillData.Length)];
            int index = 0;
            for (int n = 0; n < centerPoints.Length; n++)
            {
                borderData.CopyTo(res, index);
                for (int i = index; i < index + borderData.Length; i++)
                {
                    res[i].X += centerPoints[n].X;
                    res[i].Y += centerPoints[n].Y;
                    res[i].Color = borderColors[n];
                }
                index += borderData.Length;

                fillData.CopyTo(res, index);
                for (int i = index; i < index + fillData.Length; i++)
                {
                    res[i].X += centerPoints[n].X;
                    res[i].Y += centerPoints[n].Y;
                    // Fill vertices whose color is neither 1 nor 2 keep their template color,
                    // while every border vertex takes the point's border color.
                    if (res[i].Color == 1)
                        res[i].Color = colors1[n];
                    else if (res[i].Color == 2)
                        res[i].Color = colors2[n];
                }
                index += fillData.Length;
            }
            return res;
        }

        /// <summary>
        /// Reapplies per-point colors to shape vertices laid out point by point. The block size is
        /// total vertices divided by colors1.Length, and vertex i takes colors1[i / block].
        /// Example: 3 colors and 36 vertices give blocks of 12, so vertex 25 takes colors1[2].
        /// Vertices whose color equals swulr keep it. If the vertex count is not a multiple of the
        /// color count, block edges shift because integer division rounds down.
        /// </summary>
        private void point_bodyThickness_recalculate_colors(ref VertexPositionColor[] untransformedPointData, int nPoints, ArgbColorArray colors1)
        {
            int n = untransformedPointData.Length;
            int sizeOfOnePointset = n / colors1.Length;
            for (int i = 0; i < n; i++)
            {
                if (untransformedPointData[i].Color != swulr)
                {
                    untransformedPointData[i].Color = colors1[i / sizeOfOnePointset];
                }
            }
        }

        /// <summary>
        /// Loads an effect from a resource embedded in this assembly, named assembly name +
        /// ".Shaders." + file name. In single-pass mode the resource named by SinglePassShaderName
        /// is loaded directly, without defines, and its open stream is returned in program for the
        /// caller to own. Otherwise the source is compiled with defines and the compiled bytes are
        /// returned in program. errors is always empty here; a missing source resource or no
        /// compiled output returns null.
        /// </summary>
        private SharpDX.Direct3D9.Effect CompileAndLoadSharpDXEffectFile(string shaderName, out string errors, Macro[] defines, out Stream program, bool useSinglePassPSSL, string SinglePassShaderName)
        {
            errors = string.Empty;
            program = null;

            ShaderFlags flags = 0;
            flags |= ShaderFlags.EnableBackwardsCompatibility;

            string assemblyname = Assembly.GetExecutingAssembly().GetName().Name;
            string shaderManifestName = assemblyname + ".Shaders." + shaderName;

            if (useSinglePassPSSL)
            {
                string singlePassShaderManifestName = assemblyname + ".Shaders." + SinglePassShaderName;
                Stream program_sp = Assembly.GetExecutingAssembly().GetManifestResourceStream(singlePassShaderManifestName);
                SharpDX.Direct3D9.Effect returnvalue = SharpDX.Direct3D9.Effect.FromStream(swukp, program_sp, null, null, null, flags);
                program = program_sp;
                return returnvalue;
            }
            else
            {
                // The source stream is closed when this block ends; only the compiled program is
                // kept and handed back.
                using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(shaderManifestName))
                {
                    if (stream != null)
                    {
                        using (SharpDX.Direct3D9.EffectCompiler effectCompiler = SharpDX.Direct3D9.EffectCompiler.FromStream(stream, defines, null, flags))
                        {
                            program = effectCompiler.CompileEffect(flags);
                        }
                        if (program != null)
                        {
                            return SharpDX.Direct3D9.Effect.FromStream(swukp, program, null, null, null, flags);
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Returns true only when every element of maxValues is at most the element at the same
        /// index of thisThing; either array being null gives false. Only maxValues.Length elements
        /// are compared, so thisThing must be at least that long. Example: thisThing {4,2,5} with
        /// maxValues {3,2,5} gives true, and maxValues {3,3,5} gives false at index 1. An empty
        /// maxValues gives true.
        /// </summary>
        private bool Array_of_lowerThanOrEqualTo(int[] thisThing, int[] maxValues)
        {
            if (thisThing == null || maxValues == null)
            {
                return false;
            }
            else
            {
                for (int i = maxValues.Length, n = 0; n < i; n++)
                {
                    if (maxValues[n] > thisThing[n])
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Builds 12 shader macros from three counts in maxvalues[0..2], each raised to at least 1,
        /// so maxvalues needs three entries. Count macros take the count itself. The others take a
        /// fixed prefix string plus a running offset that starts at 0x1d (29) and grows by its
        /// group's count after each use, so the ranges follow each other without overlap. Example:
        /// counts {3, 2, 4} give offsets 29 and 32 for the first group, 35, 37 and 39 for the
        /// second, and 41, 45, 49 and 53 for the third.
        /// </summary>
        private Macro[] GetShaderMacros(int[] maxvalues)
        {
            Macro[] returnValue = new Macro[12];
            int def_offset = 0x1d;
            int triangle_x100_vec2_count = maxvalues[0];
            if (triangle_x100_vec2_count < 1)
            {
                triangle_x100_vec2_count = 1;
            }
            // Macro names come from EncodedStrings by index; macro 0 carries the first count.
            returnValue[0].Name = EncodedStrings.Get(4670);
            returnValue[0].Definition = triangle_x100_vec2_count.ToString();
            returnValue[1].Name = EncodedStrings.Get(4690);
            returnValue[1].Definition = EncodedStrings.Get(4729) + def_offset.ToString();
            def_offset += triangle_x100_vec2_count;
            returnValue[2].Name = EncodedStrings.Get(4735);
            returnValue[2].Definition = EncodedStrings.Get(4729) + def_offset.ToString();
            def_offset += triangle_x100_vec2_count;
            int rect_count = maxvalues[1];
            if (rect_count < 1)
            {
                rect_count = 1;
            }
            returnValue[3].Name = EncodedStrings.Get(4769);
            returnValue[3].Definition = rect_count.ToString();
            returnValue[4].Name = EncodedStrings.Get(4797);
            returnValue[4].Definition = EncodedStrings.Get(4729) + def_offset.ToString();
            def_offset += rect_count;
            returnValue[5].Name = EncodedStrings.Get(4839);
            returnValue[5].Definition = EncodedStrings.Get(4729) + def_offset.ToString();
            def_offset += rect_count;
            returnValue[6].Name = EncodedStrings.Get(4878);
            returnValue[6].Definition = EncodedStrings.Get(4729) + def_offset.ToString();
            def_offset += rect_count;
            int pyramid_count = maxvalues[2];
            if (pyramid_count < 1)
            {
                pyramid_count = 1;
            }
            returnValue[7].Name = EncodedStrings.Get(4916);
            returnValue[7].Definition = pyramid_count.ToString();
            returnValue[8].Name = EncodedStrings.Get(4942);
            returnValue[8].Definition = EncodedStrings.Get(4729) + def_offset.ToString();
            def_offset += pyramid_count;
            returnValue[9].Name = EncodedStrings.Get(4975);
            returnValue[9].Definition = EncodedStrings.Get(4729) + def_offset.ToString();
            def_offset += pyramid_count;
            returnValue[10].Name = EncodedStrings.Get(5004);
            returnValue[10].Definition = EncodedStrings.Get(4729) + def_offset.ToString();
            def_offset += pyramid_count;
            returnValue[11].Name = EncodedStrings.Get(5040);
            returnValue[11].Definition = EncodedStrings.Get(4729) + def_offset.ToString();
            def_offset += pyramid_count;
            return returnValue;
        }

        #endregion
   
        /// <summary>
        /// Expands a polyline into a band lineWidth wide. Each drawn segment becomes a quad of two
        /// triangles, six vertices, colored by morphColor or by morphColors[i] when given. Fewer
        /// than two points return null. The buffer is sized for every segment and trimmed at the
        /// end to what was written, so skipped points shorten the result.
        /// </summary>
        private VertexPositionColor[] MallocLineTriangles(PointFloat[] linePoints, float lineWidth, LinePattern linePattern, int lineColor, LineAntialias antialias, LineJointMitering joints, int morphColor, int[] morphColors = null)
        {
            int points = linePoints.Length;

            if (points < 2)
                return null;

            // Worst case is one quad per segment: loops × 2 triangles × 3 vertices, so 5 points
            // give 24 vertices.
            int loops = points - 1;
            VertexPositionColor[] resample = new VertexPositionColor[loops * 2 * 3];

            PointFloat pi0; pi0 = default(PointFloat);
            PointFloat pi2; pi2 = default(PointFloat);
            PointFloat pi4; pi4 = default(PointFloat);
            PointFloat pi1; pi1 = default(PointFloat);
            PointFloat pi3; pi3 = default(PointFloat);
            PointFloat pi5; pi5 = default(PointFloat);
            PointFloat pi0_internal; pi0_internal = default(PointFloat);
            PointFloat pi2_internal; pi2_internal = default(PointFloat);
            PointFloat pi4_internal; pi4_internal = default(PointFloat);
            PointFloat pi1_internal; pi1_internal = default(PointFloat);
            PointFloat pi3_internal; pi3_internal = default(PointFloat);
            PointFloat pi5_internal; pi5_internal = default(PointFloat);
            float angle_i0 = 0;
            float angle_i1 = 0;
            float half = lineWidth / 2;
            float tmpCos, tmpSin;
            int resample_index = 0;
            int nextReady = -1;
            // A point within 1 unit on both axes of the last point kept is skipped, and the next
            // segment starts from the last point kept. This stops very short segments from giving
            // unstable angles.
            float sameReso = 1f;
            PointFloat priv = default(PointFloat);

            // The first segment always starts at linePoints[0] and is never skipped. Later
            // segments are skipped when their end point is close to priv, the end of the last
            // drawn segment, and a skipped end point never becomes a start point.
            for (int i = 0; i < loops; i++)
            {
                if (i == 0)
                {
                    priv = linePoints[0];
                }
                else
                {
                    // Close means inside a 2 by 2 box around priv. Example: with priv at (10,10),
                    // (10.8, 9.5) is skipped but (11.2, 10) is kept.
                    if (linePoints[i + 1].X >= priv.X - sameReso && linePoints[i + 1].X <= priv.X + sameReso &&
                        linePoints[i + 1].Y >= priv.Y - sameReso && linePoints[i + 1].Y <= priv.Y + sameReso)
                        continue;

                }

                bool lastLoop = (i == loops - 1);

                // nextReady equals i only when the previous iteration was drawn and computed this
                // segment ahead. After a skipped point it no longer matches, and the corners are
                // computed fresh from priv.
                if (i != nextReady)
                {
                    pi1 = priv;
                    pi4 = linePoints[i + 1];

                    // For a zero-length segment the angle keeps its previous value
                    // rather than dividing by zero.
                    if (pi1.X != pi4.X || pi1.Y != pi4.Y)
                        angle_i0 = CalcAngleOfLineVectorFloat(pi1.X, pi1.Y, pi4.X, pi4.Y);

                    // The corners lie half a width to each side of the segment, at the angle minus
                    // and plus 90 degrees. Example: with half 1 and angle 0, the segment
                    // (0,0)-(10,0) gives pi0 (0,-1), pi3 (10,-1), pi2 (0,1) and pi5 (10,1).
                    tmpCos = half * (float)Math.Cos(angle_i0 - (float)Math.PI / 2);
                    tmpSin = half * (float)Math.Sin(angle_i0 - (float)Math.PI / 2);

                    pi0.X = pi1.X + tmpCos;
                    pi0.Y = pi1.Y + tmpSin;
                    pi3.X = pi4.X + tmpCos;
                    pi3.Y = pi4.Y + tmpSin;

                    tmpCos = half * (float)Math.Cos(angle_i0 + (float)Math.PI / 2);
                    tmpSin = half * (float)Math.Sin(angle_i0 + (float)Math.PI / 2);

                    pi2.X = pi1.X + tmpCos;
                    pi2.Y = pi1.Y + tmpSin;
                    pi5.X = pi4.X + tmpCos;
                    pi5.Y = pi4.Y + tmpSin;
                }
                else
                {
                    // When the previous iteration worked out this segment's corners one step
                    // ahead in the *_internal values, they are reused, so each angle is computed once.
                    angle_i0 = angle_i1;

                    pi1 = pi1_internal;
                    pi4 = pi4_internal;

                    pi0 = pi0_internal;
                    pi3 = pi3_internal;
                    pi2 = pi2_internal;
                    pi5 = pi5_internal;
                }
                // priv moves to this segment's end, so the next closeness test and any fresh
                // corners start from it.
                priv = pi4;

                // Works out the next segment's corners now, while its start (pi4) is at hand. A
                // zero-length next segment keeps this segment's angle.
                if (!lastLoop)
                {
                    pi1_internal = pi4;
                    // linePoints[i + 2] exists because lastLoop is false here. The look-ahead
                    // starts at this segment's end, so it is reused only if the next point is not
                    // skipped.
                    pi4_internal = linePoints[i + 2];

                    if (pi4_internal.X == pi1_internal.X && pi1_internal.Y == pi4_internal.Y)
                        angle_i1 = angle_i0;
                    else
                        angle_i1 = CalcAngleOfLineVectorFloat(pi1_internal.X, pi1_internal.Y, pi4_internal.X, pi4_internal.Y);
                    tmpCos = half * (float)Math.Cos(angle_i1 - (float)Math.PI / 2);
                    tmpSin = half * (float)Math.Sin(angle_i1 - (float)Math.PI / 2);

                    pi0_internal.X = pi1_internal.X + tmpCos;
                    pi0_internal.Y = pi1_internal.Y + tmpSin;
                    pi3_internal.X = pi4_internal.X + tmpCos;
                    pi3_internal.Y = pi4_internal.Y + tmpSin;

                    tmpCos = half * (float)Math.Cos(angle_i1 + (float)Math.PI / 2);
                    tmpSin = half * (float)Math.Sin(angle_i1 + (float)Math.PI / 2);

                    pi2_internal.X = pi1_internal.X + tmpCos;
                    pi2_internal.Y = pi1_internal.Y + tmpSin;
                    pi5_internal.X = pi4_internal.X + tmpCos;
                    pi5_internal.Y = pi4_internal.Y + tmpSin;
                    nextReady = i + 1;
                }

                // morphColors is indexed by segment number, so it needs at least points - 1
                // entries; skipped segments still use up their index.
                if (morphColors != null) // Different point colors
                    morphColor = morphColors[i];
         
                // The quad pi0-pi3-pi5-pi2 is written as triangles (pi0, pi5, pi2) and (pi0, pi3,
                // pi5), which share the pi0-pi5 diagonal.
                resample[resample_index].X = pi0.X;
                resample[resample_index].Y = pi0.Y;
                resample[resample_index].Color = morphColor;
                resample_index++;
                resample[resample_index].X = pi5.X;
                resample[resample_index].Y = pi5.Y;
                resample[resample_index].Color = morphColor;
                resample_index++;
                resample[resample_index].X = pi2.X;
                resample[resample_index].Y = pi2.Y;
                resample[resample_index].Color = morphColor;
                resample_index++;
                resample[resample_index].X = pi0.X;
                resample[resample_index].Y = pi0.Y;
                resample[resample_index].Color = morphColor;
                resample_index++;
                resample[resample_index].X = pi3.X;
                resample[resample_index].Y = pi3.Y;
                resample[resample_index].Color = morphColor;
                resample_index++;
                resample[resample_index].X = pi5.X;
                resample[resample_index].Y = pi5.Y;
                resample[resample_index].Color = morphColor;
                resample_index++;

            }

            // Trims to the vertices written; with skipped points this is fewer than loops × 6.
            Array.Resize<VertexPositionColor>(ref resample, resample_index);

            return resample;
        }
    }
}
