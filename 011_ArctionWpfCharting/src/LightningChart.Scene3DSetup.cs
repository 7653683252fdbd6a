/*
 * Builds parts of the 3D chart scene: minor tick positions for 3D axes, a picking ray from a
 * screen point, walls ordered by depth, and the draw calls for volumes, walls, series and bars.
 * MakeVolumes and MakeSeries read the camera in m_view3D and push lighting, view, projection and
 * world transforms to m_rd before each draw. The surface effect is loaded once, inside MakeSeries,
 * and DebugValues and ApplyPaletted then write palette stages into that current effect.
 * RenderStart and SurfaceSeriesOITSetup set up the order-independent blending that the later draws
 * use, and SurfaceSeriesOITSetup also sets wtefp.
 */
using System;
using System.Windows.Media;
using System.Windows.Threading;
using Microsoft.Win32;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using Arction.Wpf.Charting.Views.View3D;
using systemDrawingBitmap = System.Drawing.Bitmap;
using System.Linq;
using System.Collections.Generic;
using Arction.Wpf.Charting;
using Arction.Wpf.Charting.Views;
using Arction.Wpf.Charting.Views.ViewXY;
using Arction.RenderingEngine;
using Arction.RenderingDefinitions;
using SharpDX;
using Arction.Wpf.Charting.Series3D;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.SeriesXY;
// The 3D elements the mouse can be over are the mouse items; their highlight is the mouse-over highlight.
using VisualElement3D = Arction.Wpf.Charting.MouseItemBase;
using VisualPartMouseHighlight = Arction.Wpf.Charting.MouseOverHighlight;

namespace Arction.Wpf.Charting
{
    /// <summary>
    /// Chart control.
    /// </summary>
    public sealed partial class LightningChart : System.Windows.Controls.ContentControl, System.Windows.IWeakEventListener, IChartNode, IChartNodeInt, IDisposable
    {
        #region prvt v

        #region methods
        /// <summary>
        /// Returns minor tick values: the ones between each pair of major ticks, plus up to one
        /// major interval of extra minors below the first and above the last major that stay within
        /// the axis minimum and maximum. Example, linear, majors {0,10,20}, 5 divisions, visible
        /// major ticks: 2,4,6,8,12,14,16,18, then -2…-10 if not below the minimum, then 22…28 if
        /// not above the maximum.
        /// </summary>
        double[] CreateMinorDivisions(double[] majorticks, Axis3DBase axis)
        {
            // With no major ticks, or only one, there is no interval to divide, so the result is
            // empty.
            if (majorticks == null)
                return new double[0];
            int count = majorticks.Length;
            if (count < 2)
                return new double[0];

            // Room for (count-1) full intervals plus one extra interval below and one above, so
            // the loops can't overrun the array.
            int maxCount = (count - 1) * axis.m_iMinorDivCount + (2 * axis.m_iMinorDivCount);
            double[] _minorDivisions = new double[maxCount];
            int n = 0;
            double minor;
            Double distance = 0.0;
            double major;
            int start = 0;
            // With visible major ticks, j starts at 1 so no minor is written on a major tick's own
            // position; otherwise j = 0 repeats each major value.
            if (axis.m_majorTickStyle != null && axis.m_majorTickStyle.m_bVisible)
            {
                start = 1;
            }
            for (int i = 0; i < (count - 1); i++)
            {
                major = majorticks[i];
                // Even split of this interval; for 0 and 10 with 5 divisions the step is 2.
                distance = ((majorticks[i + 1] - (double)major) / axis.m_iMinorDivCount);
                for (int j = start; j < axis.m_iMinorDivCount; j++)
                {
                    minor = major + j * distance;
                    _minorDivisions[n] = minor;
                    n++;
                }
            }
            // Below the first major, the logarithmic step is the first major divided by the
            // division count; e.g. first major 1 and 10 divisions gives 0.1, so 0.9, 0.8, and so
            // on.
            if (axis.m_scaleType == ScaleType.Logarithmic)
                distance = (majorticks[0] / (axis.m_iMinorDivCount));
            else
                distance = (majorticks[1] - majorticks[0]) / (axis.m_iMinorDivCount);


            for (int i = 0; i < axis.m_iMinorDivCount; i++)
            {

                // Starts one step below the first major, so the major value itself is never
                // repeated here.
                minor = majorticks[0] - distance - i * distance;
                if (minor >= axis.m_dMinimum)
                {
                    _minorDivisions[n] = minor;
                    n++;
                }
            }

            // Above the last major, the logarithmic step is last major times the log base over the
            // division count; last major 100, base 10, 10 divisions gives steps of 100, so
            // 200…900.
            if (axis.m_scaleType == ScaleType.Logarithmic)
                distance = (majorticks[count - 1] * axis.m_dLogBase / axis.m_iMinorDivCount);
            else
                distance = (majorticks[count - 1] - majorticks[count - 2]) / axis.m_iMinorDivCount;

            for (int i = start; i < axis.m_iMinorDivCount; i++)
            {

                minor = (majorticks[count - 1] +
                    i * distance);
                if (minor <= axis.m_dMaximum)
                {
                    _minorDivisions[n] = minor;
                    n++;
                }
            }

            // Trims the array to the n slots actually filled, since out-of-range extension values
            // were skipped.
            if (n < (maxCount * 2))
                Array.Resize(ref _minorDivisions, n);

            return _minorDivisions;
        }

        /// <summary>
        /// ray intersection inside the view3d from 2d point
        /// </summary>
        /// <param name="point">2d point</param>
        /// <param name="view">View - usually the camera view matrix</param>
        /// <param name="projection">Projection - usually the camera projection matrix</param>
        internal SharpDX.Ray RayInverseUnprojection(SharpDX.Vector2 point, SharpDX.Matrix view, SharpDX.Matrix projection)
        {
            // Builds a world-space picking ray for a 2D point: the point is mapped to clip space,
            // divided by the projection scale terms into a view-space direction at depth 1, then
            // moved into world space with the inverse view matrix.
            SharpDX.Vector3 startingVector;

            // Width and height of the area the point is measured in: wtefr and wtefq reduced by
            // wtemx and wtemz, and by wtemy and wtena.
            float actualWidth = wtefr - wtemx - wtemz;
            float actualHeight = wtefq - wtemy - wtena;

            float px = projection[0, 0];
            float py = projection[1, 1];
            // Compute picking ray in view space.
            float vx = (2.0f * point.X / actualWidth - 1.0f) / px;
            // Y is negated because screen Y grows downward while clip-space Y grows upward; a
            // point at the exact center gives vx = vy = 0, a ray straight along the view axis.
            float vy = (-2.0f * point.Y / actualHeight + 1.0f) / py;
            // The view-space origin is the camera itself, so transforming it by the inverse view
            // gives the camera position in world space.
            Vector3 origin = new Vector3(0, 0, 0);
            Vector3 direction = new Vector3(vx, vy, 1f);
            // Get the inverse view matrix.
            SharpDX.Matrix invView = SharpDX.Matrix.Invert(view);
            Vector3.TransformCoordinate(ref origin, ref invView, out startingVector);
            // TransformNormal ignores translation, so only the camera's rotation turns the
            // direction; it is normalized afterward because the matrix may scale it.
            Vector3 rayDirectionFinal = Vector3.TransformNormal(direction, invView);
            rayDirectionFinal.Normalize();
            return new SharpDX.Ray(startingVector, rayDirectionFinal);
        }

        /// <summary>
        /// Returns a new list of the walls not culled from the camera point, sorted by m_z from
        /// largest to smallest; the input list's order is left as it was.
        /// </summary>
        List<WallBase> ReorderWallDepth(List<WallBase> walls, float InOrOut)
        {
            Vector3 camPoint = m_view3D.m_camera.m_camerapoint;
            foreach (WallBase wallbase in walls)
            {
                // m_z is refreshed for every wall, culled or not, before sorting, so the
                // comparison uses this frame's camera position.
                m_rd.CalculateWallDistance(wallbase.m_worldMatrix, ref camPoint, ref wallbase.m_z);
            }


            var sorted = new List<WallBase>();

            foreach (WallBase wallbase in walls)
            {
                if (wallbase.isCulled(camPoint))
                    continue;
                else
                    sorted.Add(wallbase);
            }

            Comparison<WallBase> compairson = new Comparison<WallBase>(WallBaseComparison);
            sorted.Sort(compairson);
            return sorted;
        }

        /// <summary>
        /// Descending order by m_z: a wall with m_z 5 sorts ahead of one with 3. Equal values
        /// return 0, so the order between such walls is not fixed by List.Sort.
        /// </summary>
        static int WallBaseComparison(WallBase x, WallBase y)
        {
            if (x.m_z > y.m_z)
            {
                return -1;
            }
            else if (x.m_z == y.m_z)
            {
                return 0;
            }
            else
                return 1;
        }

        /// <summary>
        /// First updates each visible volume that needs it, then, if at least one has a layered
        /// color model, sets lighting and the camera transforms once and draws every volume with a
        /// model using its own world matrix.
        /// </summary>
        void MakeVolumes()
        {

            var volumes = m_view3D.GetAllVisibleVolumes();
            int drawedVolumes = 0;
            foreach (VolumeModel volume in volumes)
            {
                if (volume.m_bVisible)
                {
                    //set mouse highlight
                    bool isHighlightedVolume = m_view3D.m_viewByMouse.m_mouseOverElement == volume && volume.m_mouseHighlight != VisualPartMouseHighlight.None;
                    // The darkness is lowered by 0.1 per channel only around updateData, so the
                    // highlight is baked into a rebuilt model; e.g. 0.5,0.5,0.5 becomes
                    // 0.4,0.4,0.4. The original is put back afterward and the temporary object is
                    // disposed.
                    PointRGB oldDarkness = volume.Darkness;

                    //mouse highlight
                    if (isHighlightedVolume)
                    {
                        volume.Darkness = new PointRGB(oldDarkness.R - 0.1F, oldDarkness.G - 0.1F, oldDarkness.B - 0.1F);
                    }
                    
                    //check update
                    if (volume.m_bNeedsUpdate || volume.m_layeredColorModel == null)
                    {
                        volume.updateData(m_view3D);
                        volume.UpdateError();
                    }
                    //mouse highlight
                    if (isHighlightedVolume)
                    {
                        if (volume.Darkness != null)
                            volume.Darkness.Dispose();
                        volume.Darkness = oldDarkness;
                    }
                    //count valid
                    if (volume.m_layeredColorModel != null)
                        drawedVolumes++;
                }
            }
            if (drawedVolumes > 0)
            {
                //needToChangeState
                bool NeedToChangeState = false;
                m_rd.SetLighting(CreateLights(m_view3D), m_view3D.m_camera.m_camerapoint);


                // View and projection are sent only when they differ from the copies kept in
                // m_oldView and m_oldProjection, and DrawVolume is told through NeedToChangeState
                // whether they changed.
                if (m_view3D.m_camera.m_mtxView != m_oldView || m_view3D.m_camera.mtxProjection != m_oldProjection)
                {
                    m_rd.SetTransform(TransformState.View, m_view3D.m_camera.m_mtxView);
                    m_rd.SetTransform(TransformState.Projection, m_view3D.m_camera.mtxProjection);
                    m_oldView = m_view3D.m_camera.m_mtxView;
                    m_oldProjection = m_view3D.m_camera.mtxProjection;
                    NeedToChangeState = true;
                }

                

                foreach (VolumeModel volume in volumes)
                {
                    if (volume.m_layeredColorModel == null)
                        continue;

                    m_rd.SetTransform(TransformState.World, volume.m_mtxWorld);
                    m_rd.DrawVolume(volume.m_layeredColorModel, NeedToChangeState);
                }
                // Resets the world transform so draws after the volumes are not shifted by the
                // last volume's matrix.
                m_rd.SetTransform(TransformState.World, m_mtxIdentity);
            }

        }

        

        /// <summary>
        /// Builds the wall's data on first use (no model id yet), rebuilds geometry when flagged,
        /// then draws it with its material and world matrix.
        /// </summary>
        void MakeWall(WallBase wall)
        {
            if (wall.m_bVisible)
            {
                if(wall.m_geomModelId == null)
                    wall.updateData(m_view3D);
                if (wall.m_bNeedsUpdate)
                    wall.UpdateModelGeometry();

                m_rd.SetMaterial(wall.m_material.m_material);
                m_rd.DrawWith3DDrawData(wall.m_worldMatrix);
            }
        }
        /// <summary>
        /// Same lazy build as MakeWall, then draws whichever of the wall, dashes, helper and
        /// helping parts exist; no material or world matrix is set here.
        /// </summary>
        void MakeWallSurface(WallBase wall)
        {
            if (!wall.m_bVisible)
                return;
            if (wall.m_geomModelId == null)
                wall.updateData(m_view3D);
            if (wall.m_bNeedsUpdate)
                wall.UpdateModelGeometry();

            if(wall.wall != null)
                m_rd.DrawWith3DDrawData(wall.wall);
            if (wall.dashes != null)
                m_rd.DrawWith3DDrawData(wall.dashes);
            if(wall.helper != null)
                m_rd.DrawWith3DDrawData(wall.helper);

            if (wall.helping != null)
                m_rd.DrawWith3DDrawData(wall.helping);
        }
        /// <summary>
        /// Writes a palette into the current effect as numbered stages: o_endN gets stage N's upper
        /// value and o_fillColorN its color, then o_numberOfStages and a commit. Three stages fill
        /// o_end0 to o_end2 and set the count to 3.
        /// </summary>
        void DebugValues(ValueRangePalette palette)
        {
            if (palette == null)
                return;
            int c = 0;

            //apply palette
            if (palette.valueColor.Count != (palette.m_listSteps != null ? palette.m_listSteps.Count : 0))
            {
                palette.UpdateNoEvent();
            }
            int paletteCount = palette.valueColor.Count;
            for (int i = 0; i < paletteCount; i++)
            {

                m_rd.CurrentEffectSetValue("o_end" + i.ToString(), (float)palette.valueColor[i].m_dMaxValue);
                m_rd.CurrentEffectSetValue<SharpDX.Mathematics.Interop.RawColor4>("o_fillColor" + i.ToString(), palette.valueColor[i].m_color.ToRawColor4());
                c++;
            }
            m_rd.CurrentEffectSetValue("o_numberOfStages", c);
            m_rd.CurrentEffectCommitChanges();
        }
        /// <summary>
        /// Writes the series palette into the current effect in the same numbered stage form as
        /// DebugValues, but only for waterfall, grid and mesh series whose wireframe or dot style
        /// is paletted by Y or by value; no recompute or commit happens here.
        /// </summary>
        private void ApplyPaletted(SurfaceSeries3DBase item)
        {
            int c = 0;
            bool isPalleted = false;
            if (item is WaterfallSeries3D)
            {
                WaterfallWireframeType ws = (item as WaterfallSeries3D).m_wireframeStyle;
                if (ws == WaterfallWireframeType.WireframePalettedByY ||
                    ws == WaterfallWireframeType.WireframePalettedByValue)
                    isPalleted = true;
            }
            else if (item is SurfaceGridSeries3D)
            {
                SurfaceWireframeType3D rs = (item as SurfaceGridSeries3D).m_wireframeType;
                if (rs == SurfaceWireframeType3D.DotsPalettedByY ||
                    rs == SurfaceWireframeType3D.WireframePalettedByY ||
                    rs == SurfaceWireframeType3D.DotsPalettedByValue ||
                    rs == SurfaceWireframeType3D.WireframePalettedByValue)
                    isPalleted = true;
            }
            else if (item is SurfaceMeshSeries3D)
            {
                SurfaceWireframeType3D rs = (item as SurfaceMeshSeries3D).m_wireframeType;
                if (rs == SurfaceWireframeType3D.DotsPalettedByY ||
                    rs == SurfaceWireframeType3D.WireframePalettedByY ||
                    rs == SurfaceWireframeType3D.DotsPalettedByValue ||
                    rs == SurfaceWireframeType3D.WireframePalettedByValue)
                    isPalleted = true;
            }
            if (isPalleted)
            {
                int paletteCount = item.m_palette.valueColor.Count;
                for (int i = 0; i < paletteCount; i++)
                {

                    m_rd.CurrentEffectSetValue("o_end" + i.ToString(), (float)item.m_palette.valueColor[i].m_dMaxValue);
                    m_rd.CurrentEffectSetValue<SharpDX.Mathematics.Interop.RawColor4>("o_fillColor" + i.ToString(), item.m_palette.valueColor[i].m_color.ToRawColor4());

                    c++;
                }
                m_rd.CurrentEffectSetValue("o_numberOfStages", c);
            }

        }
        /// <summary>
        /// Draws all 3D series in list order and then the bars in one batch, collecting every label
        /// each series produces into listTexts for later text drawing.
        /// </summary>
        private void MakeSeries(out List<BatchTextDrawItem> listTexts, int w, int h ,int d)
        {
            var seriesList = m_view3D.GetAll3DSeries();
            listTexts = new List<BatchTextDrawItem>();
            //light:
            List<Arction.RenderingDefinitions.Light3D> lights = CreateLights(m_view3D);

            m_rd.SetRenderState(RenderState.DepthBufferType, ZBufferType.DepthBufferUseWBuffer);
            m_rd.SetRenderState(RenderState.BlendOperation, BlendOperation.Add);
            foreach (SeriesBase3D ser in seriesList)
            {

                // Each series refreshes its own data before any render state for it is set.
                ser.updateData(m_view3D);

                m_rd.SetLighting(lights, m_view3D.m_camera.m_camerapoint);
                m_rd.SetRenderState(RenderState.AlphaBlendEnable, true);
                if (ser is PointLineSeries3D)
                {
                    // When wtelq is set, culling is off while point-line series draw and set back
                    // to counter-clockwise after.
                    if(wtelq)
                        m_rd.SetRenderState(RenderState.CullMode, Cull.None);

                    m_rd.SetRenderState(RenderState.DepthBufferType, ZBufferType.DepthBufferUseWBuffer);
                    ToggleEffectLights(false);
                    var localTextList = new List<BatchTextDrawItem>();
                    MakePointLineSeries(ser as PointLineSeries3D, out localTextList, w, h, d);
                    listTexts.AddRange(localTextList);
                    if (wtelq)
                        m_rd.SetRenderState(RenderState.CullMode, Cull.CounterClockwise);
                }
                else if (ser is SurfaceSeries3DBase)
                {

                    // The surface effect is loaded once, by the first surface series, using w, h
                    // and d; later surface series reuse it with its parameters already set.
                    if (!m_rd.CurrentEffectLoaded())
                    {


                        m_rd.CurrentEffectSet(m_rd.LoadEffect(EffectFlags.Surface, new int[] { w, h, d, 0 }));

                        if (m_rd.CurrentEffectLoaded())
                        {

                            m_rd.CurrentEffectSetTechnique("Surface");


                            m_rd.CurrentEffectSetValue("o_cameraPosition", m_view3D.m_camera.m_camerapointrm);
                            m_rd.CurrentEffectSetValue("o_lightPosition", m_view3D.m_camera.m_camerapoint);

                            m_rd.CurrentEffectSetValue("o_useFading", 0); //transparency enable / disable
                            // The offsets shift by minus half of the view's width, height and
                            // depth, which centers the data box on the origin.
                            m_rd.CurrentEffectSetValue("o_xoffset", (float)(-m_view3D.m_dimensions.m_dWidth / 2));
                            m_rd.CurrentEffectSetValue("o_zoffset", (float)(-m_view3D.m_dimensions.m_dHeight / 2));
                            m_rd.CurrentEffectSetValue("o_yoffset", (float)(-m_view3D.m_dimensions.m_dDepth / 2));
                            m_rd.CurrentEffectSetValue("o_ScaleLines", wtelq ? 1 : 0);
                            m_rd.CurrentEffectCommitChanges();

                            // Palettes are written right after the effect is loaded so the stage
                            // parameters exist before any surface draws.
                            ApplyPalettes(m_view3D);

                        }
                    }
                   
                    //render from inner structures
                    var localTextList = new List<BatchTextDrawItem>();
                    m_rd.SetRenderState(RenderState.CullMode, Cull.None);
                  

                    // If no effect could be loaded, an information message is raised and lighting
                    // and the camera transforms are set directly so the surface can still draw
                    // without the effect.
                    if (!m_rd.CurrentEffectLoaded())
                    {
                        AddErrorCommand(MessageSeverity.Information, MessageType.ShaderModel3NotSupported, this, "Shader model 3 is not supported.", "", false, null);
                        m_rd.SetLighting(lights, m_view3D.m_camera.m_camerapoint);
                        m_rd.SetTransform(TransformState.View, m_view3D.m_camera.m_mtxView);
                        m_rd.SetTransform(TransformState.Projection, m_view3D.m_camera.mtxProjection);
                    }

                    
                    SurfaceSeries3DBase series = ser as SurfaceSeries3DBase;
                    // A series can turn off depth testing for itself; the depth mode is set back
                    // to the W-buffer after every series.
                    if (series.m_bDisableZTest)
                    {
                        m_rd.SetRenderState(RenderState.DepthBufferType, ZBufferType.DepthBufferDisable);
                    }
                    else
                    {
                        m_rd.SetRenderState(RenderState.DepthBufferType, ZBufferType.DepthBufferUseWBuffer);
                    }
                    ToggleEffectLights(series.m_bSuppressLighting);
                    MakeSurfaceSeries(series, out localTextList);

                    m_rd.SetRenderState(RenderState.CullMode, Cull.CounterClockwise);

                    listTexts.AddRange(localTextList);
                }
                // Depth mode and lights are reset after each series so the next one starts from
                // the same state.
                m_rd.SetRenderState(RenderState.DepthBufferType, ZBufferType.DepthBufferUseWBuffer);
                ToggleEffectLights(false);
            }



                // Bars are drawn after all other series, as batched volumes followed by their
                // text, with the same wtelq culling handling as point-line series.
                var barList = m_view3D.GetAllVisibleBarSeries();
            if (barList.Count > 0)
            {
                if (wtelq)
                    m_rd.SetRenderState(RenderState.CullMode, Cull.None);

                RenderBarBatchedVolumes(barList);
                RenderBarBatchedText(barList);

                if (wtelq)
                    m_rd.SetRenderState(RenderState.CullMode, Cull.CounterClockwise);
            }


        }
        /// <summary>
        /// Prepares blending over the full wtefr by wtefq area, then sets premultiplied-alpha
        /// blending for color and alpha: result = source + destination × (1 − source alpha).
        /// </summary>
        private void RenderStart()
        {
            m_rd.PrepareRenderWithBlendOIT(new RectangleRD(0, 0, wtefr, wtefq), false);
            m_rd.SetRenderState(RenderState.SeparateAlphaBlendEnable, false);
            m_rd.SetRenderState(RenderState.AlphaBlendEnable, true);
            m_rd.SetRenderState(RenderState.BlendOperation, BlendOperation.Add);
            m_rd.SetRenderState(RenderState.BlendOperationAlpha, BlendOperation.Add);
            m_rd.SetRenderState(RenderState.SourceBlend, BlendOption.One);
            m_rd.SetRenderState(RenderState.SourceBlendAlpha, BlendOption.One);
            m_rd.SetRenderState(RenderState.DestinationBlendAlpha, BlendOption.InvSourceAlpha);
            m_rd.SetRenderState(RenderState.DestinationBlend, BlendOption.InvSourceAlpha);
        }

        /// <summary>
        /// Prepares blending over the full area, passing true only for a 3D series whose
        /// transparency mode is ShaderApproximation.
        /// </summary>
        private void SurfaceSeriesOITSetup(ChartNode ser)
        {
            RectangleRD rectangleRD = new RectangleRD(0.0f, 0.0f, wtefr, wtefq);
            bool isSurfaceShaderSeries = false;
            if (ser is SeriesBase3D)
            {
                isSurfaceShaderSeries = (ser as SeriesBase3D).m_transparencyRenderMode == TransparencyRenderMode.ShaderApproximation;
            }
            
            m_rd.PrepareRenderWithBlendOIT(rectangleRD, isSurfaceShaderSeries);
            // wtefp is OR-ed, so once any series has needed the shader approximation it stays
            // true; this method never clears it.
            wtefp |= isSurfaceShaderSeries;
        }
        #endregion
        #endregion
    }
}
