/*
 * Helper routines for drawing the chart's 3D view. They compute minor tick positions for an axis,
 * turn a mouse position into a picking ray, order walls by distance from the camera, and draw
 * volume models, walls and 3D series through the renderer m_rd. Walls and volume models rebuild
 * their draw data only when their data has changed or the buffers are missing, and are drawn
 * afterwards. Render3DSeries sets z-buffer, blend, cull and lighting state around each series,
 * collects their titles, and then draws bar series through a separate effect path.
 */
using System;
using System.Collections.Generic;
using Arction.RenderingEngine;
using Arction.RenderingDefinitions;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.Series3D;
using Arction.Wpf.Charting.Views.View3D;
using SharpDX;

namespace Arction.Wpf.Charting
{
    partial class LightningChart
    {
        #region 3D rendering support functions

        /// <summary>
        /// Builds minor tick values inside each gap between major ticks, plus runs below the first
        /// and above the last major that stay within m_dMinimum/m_dMaximum. Example: majors
        /// {0,10,20}, 5 divisions, visible major ticks (offset 1) gives 2,4,6,8 and 12,14,16,18,
        /// then -2,-4,… while &gt;= minimum, then 22,24,26,28 while &lt;= maximum. Null input or
        /// fewer than two majors yields an empty array.
        /// </summary>
        private double[] GetMinorTickValues(double[] majorTickValues, Axis3DBase axis)
        {
            if (majorTickValues == null)
            {
                return new double[0];
            }

            int count = majorTickValues.Length;
            if (count < 2)
                return new double[0];

            // Capacity is one run per gap plus one run on each outer side. With 3 majors and 5
            // divisions that is 2*5 + 2*5 = 20 slots.
            int maxMinorTickCount = ((count - 1) * axis.m_iMinorDivCount) + (2 * axis.m_iMinorDivCount);
            double[] minorTickValues = new double[maxMinorTickCount];

            int currTickIndex = 0;
            double val;
            double step = 0;
            double major1;
            double major2;
            int j;
            int offset = 0;

            // When major ticks are drawn, offset 1 skips the j = 0 value, which would land exactly
            // on a major tick. The after-last loop skips that value the same way.
            if (axis.m_majorTickStyle != null && axis.m_majorTickStyle.m_bVisible)
            {
                offset = 1;
            }

            // bounded areas
            for (int i = 0; i < count - 1; i++)
            {
                major1 = majorTickValues[i];
                major2 = majorTickValues[i + 1];

                double length = major2 - major1;
                step = length / axis.m_iMinorDivCount;

                for (j = offset; j < axis.m_iMinorDivCount; j++)
                {
                    val = major1 + j * step;
                    minorTickValues[currTickIndex] = val;
                    currTickIndex++;
                }
            }

            // area before first

            if (axis.m_scaleType == ScaleType.Logarithmic)
            {
                // On a logarithmic axis the step below the first major comes from the first major
                // value alone; on other axes it comes from the spacing of the first two majors.
                step = (majorTickValues[0]) / axis.m_iMinorDivCount;
            }
            else
            {
                step = (majorTickValues[1] - majorTickValues[0]) / axis.m_iMinorDivCount;
            }

            for (int i = 0; i < axis.m_iMinorDivCount; i++)
            {
                // Starts one step below the first major so the major itself is not repeated. This
                // loop ignores offset and always tries every division.
                val = majorTickValues[0] - step - i * step;
                if (val >= axis.m_dMinimum)
                {
                    minorTickValues[currTickIndex] = val;
                    currTickIndex++;
                }
            }


            // area after last
            if (axis.m_scaleType == ScaleType.Logarithmic)
            {
                // Above the last major, a logarithmic axis scales the last value by m_dLogBase,
                // while other axes reuse the spacing of the last two majors.
                step = (majorTickValues[count - 1] * axis.m_dLogBase) / axis.m_iMinorDivCount;
            }
            else
            {
                step = (majorTickValues[count - 1] - majorTickValues[count - 2]) / axis.m_iMinorDivCount;
            }

            for (int i = offset; i < axis.m_iMinorDivCount; i++)
            {
                val = majorTickValues[count - 1] + i * step;
                if (val <= axis.m_dMaximum)
                {
                    minorTickValues[currTickIndex] = val;
                    currTickIndex++;
                }
            }

            // Shrinks the array to the values actually written, dropping the slots left unused by
            // ticks that fell outside the axis range.
            if (currTickIndex < (maxMinorTickCount * 2))
            {
                Array.Resize<double>(ref minorTickValues, currTickIndex);
            }

            return minorTickValues;
        }

        /// <summary>
        /// Turns a mouse position into a ray in model space. It maps X and Y to the range -1..1,
        /// divides by the projection's scale terms to get a view-space direction at z = 1, then
        /// moves the camera origin and that direction through the inverted model-view matrix. A
        /// mouse in the centre of the area maps to (0,0), so the ray runs straight along the view
        /// axis.
        /// </summary>
        internal Ray Picking(Vector2 mouse, Matrix modelView, Matrix projection)
        {
            // Mouse coordinates are normalised against these extents, so the mouse position must
            // be given relative to the same drawing area.
            float screenWidth = KS - QZ - SZ;
            float screenHeight = JS - RZ - TZ;

            float pc11 = projection[0, 0];
            float pc22 = projection[1, 1];

            float mouseXNorm = (((2 * mouse.X) / screenWidth) - 1) / pc11;
            // The Y term is negated because screen Y grows downward while view-space Y grows
            // upward.
            float mouseYNorm = ((-2 * mouse.Y) / screenHeight + 1) / pc22;

            Vector3 origin = new Vector3();
            Vector3 direction = new Vector3();

            Vector3 cameraOrigin = new Vector3(0, 0, 0);
            Vector3 cameraDir = new Vector3(mouseXNorm, mouseYNorm, 1.0f);

            Matrix invMV = Matrix.Invert(modelView);

            // TransformCoordinate applies translation to the origin point, while TransformNormal
            // ignores it for the direction, so only the origin picks up the camera position.
            origin = Vector3.TransformCoordinate(cameraOrigin, invMV);
            direction = Vector3.TransformNormal(cameraDir, invMV);
            direction.Normalize();

            return new Ray(origin, direction);
        }

        /// <summary>
        /// Stores each wall's camera distance in its own Distance field, then drops walls that
        /// contain the camera position. The rest are sorted farthest-first, since WallComparison
        /// reads the Distance values written here.
        /// </summary>
        private System.Collections.Generic.List<Arction.Wpf.Charting.Views.View3D.WallBase> FindSortedWalls(System.Collections.Generic.List<Arction.Wpf.Charting.Views.View3D.WallBase> allWalls, float stageLength)
        {
            Vector3 tempCamera = m_view3D.m_camera.Position;

            foreach (Arction.Wpf.Charting.Views.View3D.WallBase wal in allWalls)
            {
                m_rd.CalculateWallDistance(wal.DrawData, ref tempCamera, ref wal.Distance);
            }

            List<Arction.Wpf.Charting.Views.View3D.WallBase> sortedWalls = new List<Arction.Wpf.Charting.Views.View3D.WallBase>();
            foreach (Arction.Wpf.Charting.Views.View3D.WallBase wal in allWalls)
            {
                if (!wal.ContainsPoint(tempCamera))
                {
                    sortedWalls.Add(wal);
                }
            }

            System.Comparison<Arction.Wpf.Charting.Views.View3D.WallBase> comp = new Comparison<Arction.Wpf.Charting.Views.View3D.WallBase>(WallComparison);
            sortedWalls.Sort(comp);

            return sortedWalls;
        }

        /// <summary>
        /// Orders walls by descending Distance. For distances 5 and 3 it returns -1, so the wall at
        /// 5 is placed first.
        /// </summary>
        private static int WallComparison(Arction.Wpf.Charting.Views.View3D.WallBase wal1, Arction.Wpf.Charting.Views.View3D.WallBase wal2)
        {
            if (wal1.Distance > wal2.Distance)
            {
                return -1;
            }

            if (wal1.Distance == wal2.Distance)
            {
                return 0;
            }

            return 1;
        }

        /// <summary>
        /// Works in two passes. The first refreshes draw data for visible models that changed or
        /// have none yet. The second sets lighting once and draws every model that has draw data,
        /// each with its own world transform.
        /// </summary>
        private void DrawVolumeModels()
        {
            System.Collections.Generic.List<Arction.Wpf.Charting.Views.View3D.VolumeModel> models = m_view3D.GetAllVolumeModels();
            int volumeCount = 0;

            foreach (Arction.Wpf.Charting.Views.View3D.VolumeModel mod3d in models)
            {
                if (!mod3d.m_bVisible)
                {
                    continue;
                }

                // Highlighting applies only when the hovered item is this model and its highlight
                // mode is not None.
                bool mouseHighlight = (m_view3D.m_mouseHighlight.Item == mod3d && mod3d.m_mouseHighlight != MouseOverHighlight.None);

                PointRGB tempDarkness = mod3d.Darkness;
                if (mouseHighlight)
                {
                    // Each channel is darkened by 0.1 while the data is rebuilt, so the refreshed
                    // draw data carries the highlight. The original value is kept in tempDarkness.
                    mod3d.Darkness = new PointRGB(tempDarkness.R - 0.1f, tempDarkness.G - 0.1f, tempDarkness.B - 0.1f);
                }

                if (mod3d.m_dataPointsChanged || mod3d.m_drawData == null)
                {
                    if (mod3d.m_templete == null || mod3d.m_dimensions == null)
                    {
                        mod3d.PrepareRender(m_view3D);
                    }

                    mod3d.UpdateVolumeData();
                }

                // The temporary darkened value is disposed and the original Darkness is put back,
                // so the highlight does not persist on the model.
                if (mouseHighlight)
                {
                    if (mod3d.Darkness != null)
                    {
                        mod3d.Darkness.Dispose();
                    }
                    mod3d.Darkness = tempDarkness;
                }

                if (mod3d.m_drawData != null)
                {
                    volumeCount++;
                }

            }
            // When no model produced draw data, lighting and transform setup is skipped entirely.
            if (volumeCount > 0)
            {

                bool forceLightning = false;

                m_rd.SetLighting(GetValidLights(m_view3D), m_view3D.m_camera.Position);

                // View and projection transforms are pushed only when the camera matrices differ
                // from the cached m_oldView/m_oldProjection. A change also sets forceLightning for
                // this frame's draws.
                if (m_view3D.m_camera.CameraProjectionMatrix != m_oldView || m_view3D.m_camera.RenderingProjectionMatrix != m_oldProjection)
                {
                    m_rd.SetTransform(TransformState.View, m_view3D.m_camera.CameraProjectionMatrix);
                    m_rd.SetTransform(TransformState.Projection, m_view3D.m_camera.RenderingProjectionMatrix);

                    m_oldView = m_view3D.m_camera.CameraProjectionMatrix;
                    m_oldProjection = m_view3D.m_camera.RenderingProjectionMatrix;

                    forceLightning = true;
                }

                foreach (Arction.Wpf.Charting.Views.View3D.VolumeModel mod3d in models)
                {
                    if (!mod3d.m_bVisible || mod3d.m_drawData == null)
                    {
                        continue;
                    }
                    m_rd.SetTransform(TransformState.World, mod3d.m_worldTransform);
                    m_rd.DrawVolume(mod3d.m_drawData, forceLightning);
                }
                // The world transform is reset to identity so later drawing is not offset by the
                // last model's transform.
                m_rd.SetTransform(TransformState.World, m_mtxIdentity);
            }
        }

        /// <summary>
        /// Draws the wall surface with its material. If its structure changed, it first rebuilds
        /// the wall data, creating the vertex and index buffers when either is missing.
        /// </summary>
        private void DrawAxisWall(Arction.Wpf.Charting.Views.View3D.WallBase wall)
        {
            if (wall.m_bVisible == false)
            {
                return;
            }

            if (wall.m_dataStructureChanged)
            {
                if (wall.m_vertexBuffer == null || wall.m_indexBuffer == null)
                {
                    wall.PrepareRender(m_view3D);
                }

                wall.UpdateWallData();
            }

            m_rd.SetMaterial(wall.m_material.DrawData);
            m_rd.DrawWith3DDrawData(wall.DrawData);
        }

        /// <summary>
        /// Draws the wall's title, major grid, major labels and ticks in that order, skipping any
        /// that have no draw data. It applies the same rebuild check as DrawAxisWall before
        /// drawing.
        /// </summary>
        private void DrawWallAxis(Arction.Wpf.Charting.Views.View3D.WallBase wall)
        {
            if (!wall.m_bVisible)
            {
                return;
            }

            if (wall.m_dataStructureChanged)
            {

                if (wall.m_vertexBuffer == null || wall.m_indexBuffer == null)
                {
                    wall.PrepareRender(m_view3D);
                }

                wall.UpdateWallData();
            }


            if (wall.m_titleDrawData != null)
            {
                m_rd.DrawWith3DDrawData(wall.m_titleDrawData);
            }

            if (wall.m_majorGridDrawData != null)
            {
                m_rd.DrawWith3DDrawData(wall.m_majorGridDrawData);
            }

            if (wall.m_majorLablDrawData != null)
            {
                m_rd.DrawWith3DDrawData(wall.m_majorLablDrawData);
            }

            if (wall.m_tickDrawData != null)
            {
                m_rd.DrawWith3DDrawData(wall.m_tickDrawData);
            }
        }

        /// <summary>
        /// Writes the palette to indexed effect parameters and commits them. If the generated step
        /// count differs from the configured list (a null list counts as 0), the steps are
        /// regenerated first. With 3 steps it sets m_colorIntensity0..2 to each step's maximum
        /// value, m_palette0..2 to the step colours, and stepCount to 3.
        /// </summary>
        private void SetPaletteShaderVariables(ValueRangePalette val)
        {
            if (val == null)
            {
                return;
            }

            int steps = 0;

            if (val.m_vrpSteps.Count != (val.m_listSteps != null ? val.m_listSteps.Count : 0))
            {
                val.GenerateValueRangeSteps();
            }

            int stepsCount = val.m_vrpSteps.Count;
            for (int i = 0; i < stepsCount; i++)
            {
                m_rd.CurrentEffectSetValue("m_colorIntensity" + i.ToString() + "[0]", (float)val.m_vrpSteps[i].m_dMaxValue);
                m_rd.CurrentEffectSetValue("m_palette" + i.ToString() + "[0]", ExtensionsClass.ColorToVector(val.m_vrpSteps[i].m_color).ToVector4());

                steps++;
            }

            m_rd.CurrentEffectSetValue("stepCount[0]", steps);

            m_rd.CurrentEffectCommitChanges();
        }

        /// <summary>
        /// Writes palette parameters only for waterfall wireframes and for grid or mesh
        /// dots/wireframes that are paletted by Y or by value. Unlike SetPaletteShaderVariables it
        /// neither regenerates steps nor calls CurrentEffectCommitChanges.
        /// </summary>
        private void SetShaderVariablesPalettedByY(Arction.Wpf.Charting.Series3D.SurfaceSeries3DBase surface)
        {
            int steps = 0;
            bool paletteByEffect3D = false;

            if (surface is WaterfallSeries3D)
            {
                WaterfallWireframeType type = ((WaterfallSeries3D)surface).m_wireframeStyle;
                if (type == WaterfallWireframeType.WireframePalettedByY || type == WaterfallWireframeType.WireframePalettedByValue)
                    paletteByEffect3D = true;
            }
            else if (surface is SurfaceGridSeries3D)
            {
                SurfaceWireframeType3D type = ((SurfaceGridSeries3D)surface).m_wireframeType;
                if (type == SurfaceWireframeType3D.DotsPalettedByY || type == SurfaceWireframeType3D.WireframePalettedByY || type == SurfaceWireframeType3D.DotsPalettedByValue || type == SurfaceWireframeType3D.WireframePalettedByValue)
                    paletteByEffect3D = true;
            }
            else if (surface is SurfaceMeshSeries3D)
            {
                SurfaceWireframeType3D type = ((SurfaceMeshSeries3D)surface).m_wireframeType;
                if (type == SurfaceWireframeType3D.DotsPalettedByY || type == SurfaceWireframeType3D.WireframePalettedByY || type == SurfaceWireframeType3D.DotsPalettedByValue || type == SurfaceWireframeType3D.WireframePalettedByValue)
                    paletteByEffect3D = true;
            }

            if (paletteByEffect3D)
            {
                for (int i = 0; i < surface.m_palette.m_vrpSteps.Count; i++)
                {
                    m_rd.CurrentEffectSetValue("m_colorIntensity" + i.ToString() + "[0]", (float)surface.m_palette.m_vrpSteps[i].m_dMaxValue);
                    m_rd.CurrentEffectSetValue("m_palette" + i.ToString() + "[0]", ExtensionsClass.ColorToVector(surface.m_palette.m_vrpSteps[i].m_color).ToVector4());

                    steps++;
                }

                m_rd.CurrentEffectSetValue("stepCount[0]", steps);
            }
        }


        /// <summary>
        /// For each 3D series it resets lighting and enables alpha blending. Point-line series are
        /// drawn through FillPointLinesDrawData, and surface series through RenderSurfaceSeries
        /// after the effect is loaded or the fixed pipeline is configured. Titles from every series
        /// are gathered into xTitles.
        /// </summary>
        private void Render3DSeries(out System.Collections.Generic.List<BatchTextDrawItem> xTitles, int effectHandle, int effectHandle2, int effectHandle3)
        {
            System.Collections.Generic.List<SeriesBase3D> series3Ds = m_view3D.GetAll3DSeries();

            xTitles = new System.Collections.Generic.List<Arction.RenderingDefinitions.BatchTextDrawItem>();

            System.Collections.Generic.List<Arction.RenderingDefinitions.Light3D> lights = GetValidLights(m_view3D);

            m_rd.SetRenderState<ZBufferType>(RenderState.ZEnable, ZBufferType.UseZBuffer);
            m_rd.SetRenderState<BlendOperation>(RenderState.BlendOperation, BlendOperation.Add);

            foreach (SeriesBase3D series3D in series3Ds)
            {
                m_rd.SetLighting(lights, m_view3D.m_camera.Position);

                m_rd.SetRenderState(RenderState.AlphaBlendEnable, true);

                if (series3D is PointLineSeries3D)
                {
                    // With MY set, culling is turned off for point-line drawing and set back to
                    // Counterclockwise afterwards.
                    if (MY)
                    {
                        m_rd.SetRenderState<Cull>(RenderState.CullMode, Cull.None);
                    }

                    m_rd.SetRenderState<ZBufferType>(RenderState.ZEnable, ZBufferType.UseZBuffer);
                    UpdateSurfaceSeriesRenderState(false);

                    System.Collections.Generic.List<Arction.RenderingDefinitions.BatchTextDrawItem> titles0 = new System.Collections.Generic.List<Arction.RenderingDefinitions.BatchTextDrawItem>();

                    FillPointLinesDrawData(series3D as PointLineSeries3D, out titles0, effectHandle, effectHandle2, effectHandle3);
                    xTitles.AddRange(titles0);

                    if (MY)
                    {
                        m_rd.SetRenderState<Cull>(RenderState.CullMode, Cull.Counterclockwise);
                    }
                }
                else if (series3D is SurfaceSeries3DBase)
                {
                    if (!m_rd.CurrentEffectLoaded())
                    {
                        // Re-load the effect
                        m_rd.CurrentEffectSet(m_rd.LoadEffect(EffectFlags.ColorAndHatchPalettedByY3D, new int[] { effectHandle, effectHandle2, effectHandle3, 0 }));
                        // Loading can fail, so the effect parameters are set only when the effect
                        // is actually present.
                        if (m_rd.CurrentEffectLoaded())
                        {
                            m_rd.CurrentEffectSetTechnique("ColorPalettedByY3D");

                            m_rd.CurrentEffectSetValue("m_mtxProj", m_view3D.m_camera.ProjectionMatrix);

                            m_rd.CurrentEffectSetValue("m_vecCamPos", m_view3D.m_camera.Position);

                            m_rd.CurrentEffectSetValue("m_shadingMode", 0);

                            // The effect receives negative half-extents of the view dimensions;
                            // for example, an m_fX of 100 becomes an m_width of -50.
                            m_rd.CurrentEffectSetValue("m_width", -m_view3D.m_dimensions.m_fX / 2f);
                            m_rd.CurrentEffectSetValue("m_height", -m_view3D.m_dimensions.m_fY / 2f);
                            m_rd.CurrentEffectSetValue("m_depth", -m_view3D.m_dimensions.m_fZ / 2f);
                            m_rd.CurrentEffectSetValue("m_isSliced", MY ? 1 : 0);

                            m_rd.CurrentEffectCommitChanges();

                            // The palette is written after the commit above;
                            // SetPaletteShaderVariables performs its own commit.
                            SetPaletteShaderVariables(((SurfaceSeries3DBase)series3D).m_palette);
                        }
                    }

                    System.Collections.Generic.List<Arction.RenderingDefinitions.BatchTextDrawItem> xTitles0 = new System.Collections.Generic.List<Arction.RenderingDefinitions.BatchTextDrawItem>();

                    m_rd.SetRenderState<Cull>(RenderState.CullMode, Cull.None);


                    // If the effect is still not loaded, a message is logged, and the fixed
                    // pipeline then needs lighting and the view and projection transforms set
                    // directly.
                    if (!m_rd.CurrentEffectLoaded())
                    {
                        // Issue warning in message log about shader model 3 not supported
                        CreateMessage(MessageSeverity.Information, MessageType.ShaderModel3NotSupported, this, "Renderer doesn't support shader model 3. Rendering with software fixed pipeline.", "", false, null);
                        // Fixed pipeline settings here

                        m_rd.SetLighting(lights, m_view3D.m_camera.Position);
                        m_rd.SetTransform(TransformState.View, m_view3D.m_camera.CameraProjectionMatrix);
                        m_rd.SetTransform(TransformState.Projection, m_view3D.m_camera.RenderingProjectionMatrix);
                    }

                    Arction.Wpf.Charting.Series3D.SurfaceSeries3DBase surfaceSeries3D = series3D as Arction.Wpf.Charting.Series3D.SurfaceSeries3DBase;

                    // Each surface series chooses depth testing and lighting suppression from its
                    // own flags.
                    if (surfaceSeries3D.m_bDisableZTest)
                    {
                        m_rd.SetRenderState<ZBufferType>(RenderState.ZEnable, ZBufferType.DontUseZBuffer);
                    }
                    else
                    {
                        m_rd.SetRenderState<ZBufferType>(RenderState.ZEnable, ZBufferType.UseZBuffer);
                    }

                    if (surfaceSeries3D.m_bSuppressLighting)
                    {
                        UpdateSurfaceSeriesRenderState(true);
                    }
                    else
                    {
                        UpdateSurfaceSeriesRenderState(false);
                    }

                    RenderSurfaceSeries(surfaceSeries3D, out xTitles0);

                    m_rd.SetRenderState<Cull>(RenderState.CullMode, Cull.Counterclockwise);
                    xTitles.AddRange(xTitles0);
                }

                // Depth testing and lighting state are restored after every series, so a surface
                // that disabled them does not affect the next one.
                m_rd.SetRenderState<ZBufferType>(RenderState.ZEnable, ZBufferType.UseZBuffer);
                UpdateSurfaceSeriesRenderState(false);
            }

            // Bar series are drawn after all other series, first with RenderByEffect3D and then
            // with an ambient-light pass. With MY set, culling is disabled around both calls.
            System.Collections.Generic.List<BarSeries3D> samples = m_view3D.GetAllByEffect3D();
            if (samples.Count > 0)
            {
                if (MY)
                {
                    m_rd.SetRenderState<Cull>(RenderState.CullMode, Cull.None);
                }

                RenderByEffect3D(samples);
                RenderAmbientLight(samples);

                if (MY)
                {
                    m_rd.SetRenderState<Cull>(RenderState.CullMode, Cull.Counterclockwise);
                }
            }
        }
        #endregion
    }

}
