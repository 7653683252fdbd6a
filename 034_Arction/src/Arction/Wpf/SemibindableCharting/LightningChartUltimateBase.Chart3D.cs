/*
 * Draws one full frame of the 3D chart onto the render device `m_rd`, reading scene state (camera,
 * lights, walls, series, axes) from `m_view3D`. `CreateSurface` runs in a fixed order: device and
 * effect setup, shader parameters, background, axes and walls, clipped series area, grids, zoom
 * box, orientation arrows, 2D text, overlays and light marks. It saves the outer viewport and
 * restores it once the 3D pass ends. `CreateUnitArrows` and `DrawZoomBox` are helpers it calls
 * mid-frame; each changes transforms, lights or render states and puts most of them back before
 * returning. `DrawLightsourcePositions` builds a one-off line primitive and disposes it once
 * drawn.
 */
using System;
using System.Collections.Generic;
using Arction.RenderingDefinitions;
using FN = Arction.Wpf.SemibindableCharting.Fonts.LCFontsCache;
using SD = System.Drawing;

namespace Arction.Wpf.SemibindableCharting
{
    public sealed partial class LightningChartUltimate
    {
        /// <summary>
        /// Renders the 3D view: camera, lighting, walls, series, palettes and overlays.
        /// </summary>
        private void CreateSurface()
        {
            // The device's XY draw initialization runs whenever a device exists, even if there is
            // no 3D view and the method returns at the next check.
            if (null != m_rd)
            {
                m_rd.InitializeXYDraw();
            }

            if (null == m_rd || null == m_view3D)
            {
                return;
            }
            if (m_view3D.PragmaMark_LCLD == null || null == m_view3D.DepthStencilSwitch)
            {
                m_view3D.ConfirmLoadEffect(this);
            }
            // The Z buffer stays off during setup. It is switched on for the scene block and off
            // again before the 2D pass.
            m_rd.SetRenderState(RenderState.ZBufferType, ZBufferType.DontUseZBuffer);

            // set up render device
            m_rd.SetRenderState(RenderState.ShadeMode, ShadeMode.Gouraud);

            // set output dimensions
            System.Drawing.RectangleF viewPortPreviousTarget = System.Drawing.RectangleF.Empty;
            // The empty rectangle is applied first. The same local later takes the viewport
            // returned by `SetViewPort`, so the outer viewport can be restored after the 3D scene.
            m_rd.SetClipRect(viewPortPreviousTarget);

            // The layout update runs before the camera is updated and before the margins are read
            // from the view for `SetMargins`.
            UpdateView3DLayout();

            // Initialize camera draw and physical positioning.
            var cameraDrawSettings = m_view3D.UpdateCamera(XU, TV);

            // reserve space for labels outside plotting area
            m_rd.SetMargins(m_view3D.m_iMarginLeft, m_view3D.m_iMarginTop, m_view3D.m_iMarginRight, m_view3D.m_iMarginBottom);

            #region 3D scene

            // The whole 3D drawing
            {
                m_rd.SetRenderState(RenderState.ZBufferType, ZBufferType.UseZBuffer);

                // Initialize rendering viewport and clipping rectangle.
                System.Drawing.RectangleF viewportSection = m_view3D.InnerPlotRect;
                // `SetViewPort` returns the viewport that was active before. That value is the one
                // put back once the 3D drawing is done.
                viewPortPreviousTarget = m_rd.SetViewPort(viewportSection);
                m_rd.SetClipRect(viewportSection);

                // Recalculate orientation of the camera.
                m_view3D.RecalculateCameraOrientation();

                // Configure the 3D series to be drawn with 3D.
                m_rd.PrepareFor3D(m_view3D.m_bUseFlatShading);

                // Initialize view and projection transformations.
                m_rd.SetViewAndProjectionMatrix(m_view3D.m_camera.ViewProjectionMatrix);

                // Enable anti-aliasing.
                m_rd.EnableAntiAlias(true);

                // The shared shader is needed when any surface grid, surface mesh or waterfall
                // series exists, or when any point-line series uses `CompactPointsColor`. Null
                // series lists count as empty.
                bool bUseShader = false;
                int surfaceGridSeriesCount = m_view3D.SurfaceGridSeries3D != null ? m_view3D.SurfaceGridSeries3D.Count : 0;
                int surfaceMeshSeriesCount = m_view3D.SurfaceMeshSeries3D != null ? m_view3D.SurfaceMeshSeries3D.Count : 0;
                int waterfallSeriesCount = m_view3D.WaterfallSeries3D != null ? m_view3D.WaterfallSeries3D.Count : 0;
                if (surfaceGridSeriesCount > 0 || surfaceMeshSeriesCount > 0 || waterfallSeriesCount > 0)
                {
                    bUseShader = true;
                }
                if (m_view3D.m_listPointLineSeries3D != null && 0 < m_view3D.m_listPointLineSeries3D.Count)
                {
                    foreach (var ps in m_view3D.m_listPointLineSeries3D)
                    {
                        if (ps.m_pointsType == Wpf.SemibindableCharting.PointsType3D.CompactPointsColor)
                        {
                            bUseShader = true;
                            break;
                        }
                    }
                }

                // `maxSteps` is the largest palette step count plus one across all surface series;
                // a palette with a null step list counts as 1. Example: palettes of 3 and 5 steps
                // give 4 and 6, so `maxSteps` is 6. With no surface series it stays 0.
                int maxSteps = 0;
                {
                    List<Series3D.SurfaceSeries3DBase> surfaceSeries3DList = m_view3D.GetAll3DSurfaceSeries();
                    foreach (Series3D.SurfaceSeries3DBase m_surfaceSeries3D in surfaceSeries3DList)
                    {
                        int steps = m_surfaceSeries3D.m_palette.m_listSteps != null ? m_surfaceSeries3D.m_palette.m_listSteps.Count + 1 : 1;
                        if (steps > maxSteps)
                            maxSteps = steps;
                    }
                }

                // These counts are part of the effect key passed to `LoadEffect`. Disabled lights
                // are skipped entirely, so their effects are not loaded here.
                int dirLights = 0;
                int spotLights = 0;
                int pointLights = 0;

                // Count enabled lights by type.
                IList<Arction.Wpf.SemibindableCharting.Views.View3D.Light3D> lights = m_view3D.m_listLights;
                if (lights == null)
                {
                    lights = new Arction.Wpf.SemibindableCharting.Views.View3D.Light3D[0];
                }
                foreach (Arction.Wpf.SemibindableCharting.Views.View3D.Light3D light in lights)
                {
                    if (light.m_bEnabled)
                    {
                        if (light.PragmaMark_LCLD == null || null == light.DepthStencilSwitch)
                        {
                            light.ConfirmLoadEffect(m_view3D);
                        }
                        if (light.m_type == LightType.Directional)
                        {
                            dirLights++;
                        }
                        else if (light.m_type == LightType.PointOfLight)
                        {
                            pointLights++;
                        }
                    }
                }

                // `MY` takes the view's clip-drawing-on-axes-range flag. It later selects
                // `Shader_UsePolygonOffset3D` and decides whether the six series clip planes are
                // enabled.
                MY = m_view3D.m_bClipDrawingOnAxesRange;

                // Use explicitly defined ranges.
                if (m_view3D.m_zoomPanOptions.m_bAutoFit)
                {
                    PointDouble3D pointMin;
                    PointDouble3D pointMax;
                    // When `GetAutoFitRange` returns false, all three primary axes keep their
                    // current ranges.
                    if (m_view3D.m_zoomPanOptions.GetAutoFitRange(out pointMin, out pointMax))
                    {
                        m_view3D.XAxisPrimary3D.SetRange(pointMin.X, pointMax.X);
                        m_view3D.YAxisPrimary3D.SetRange(pointMin.Y, pointMax.Y);
                        m_view3D.ZAxisPrimary3D.SetRange(pointMin.Z, pointMax.Z);
                    }
                }

                List<Arction.RenderingDefinitions.BatchTextDrawItem> batchTextDrawItemsAxes;
                // If the effect does not report as loaded, no shader values or light sources are
                // set. The material block further down checks the same condition.
                if (bUseShader)
                {
                    // The 3D shader needs to be put in use.
                    m_rd.CurrentEffectSet(m_rd.LoadEffect(Arction.RenderingDefinitions.EffectFlags.UseSolidAndPointsEffect, new int[4] { maxSteps, dirLights, pointLights, spotLights }));
                    if (m_rd.CurrentEffectLoaded())
                    {
                        m_rd.CurrentEffectSetTechnique(FN.Wpf_Chart3D_ProcessTriangleAndPointLine);
                        m_rd.CurrentEffectSetValue(FN.Shader_ViewProjectionMatrix, m_view3D.m_camera.ViewProjectionMatrix);
                        m_rd.CurrentEffectSetValue(FN.Shader_CameraPos, m_view3D.m_camera.PositionVector3D);
                        // The dimension values are negated half sizes of the box. Example: `m_fX`
                        // = 200 gives `Shader_DimX` = -100.
                        m_rd.CurrentEffectSetValue(FN.Shader_DataTransform, 0);
                        m_rd.CurrentEffectSetValue(FN.Shader_DimX, -m_view3D.m_dimensions.m_fX / 2);
                        m_rd.CurrentEffectSetValue(FN.Shader_DimY, -m_view3D.m_dimensions.m_fY / 2);
                        m_rd.CurrentEffectSetValue(FN.Shader_DimZ, -m_view3D.m_dimensions.m_fZ / 2);
                        m_rd.CurrentEffectSetValue(FN.Shader_UsePolygonOffset3D, MY ? 1 : 0);
                        m_rd.CurrentEffectCommitChanges();

                        // Light source values are set after the commit of the camera and dimension
                        // values.
                        SetEffectValuesLightSource(m_view3D);
                    }
                }

                // Entry 17 of `_featureNumbers` gates the asynchronous initialization needed for a
                // full redraw.
                if (_featureNumbers[17] > 0)
                {
                    ProcessListAsyncProcessInitializationForFullRedraw();
                }

                // One/Zero blending makes the background overwrite the target pixels outright.
                // Once the axes are created, SourceAlpha/InverseSourceAlpha blends by source
                // alpha, e.g. alpha 0.25 gives 25 % new colour and 75 % existing colour.
                m_rd.SetRenderState(RenderState.SrcAlphaBlend, (int)Blend.One);
                m_rd.SetRenderState(RenderState.DestAlphaBlend, (int)Blend.Zero);

                DrawBackground3D();

                // Draw AXES AND BOX WALLS.
                {
                    // `CreateAxesDraw3D` fills `batchTextDrawItemsAxes`. Those labels are drawn
                    // only later, as a 2D text batch after the 3D scene.
                    CreateAxesDraw3D(out batchTextDrawItemsAxes);
                    m_rd.SetRenderState(RenderState.SrcAlphaBlend, (int)Blend.SourceAlpha);
                    m_rd.SetRenderState(RenderState.DestAlphaBlend, (int)Blend.InverseSourceAlpha);

                    {
                        // Update sorting of box's axes and walls' positions with respect to the camera.
                        if (m_view3D.m_bSortingDirty)
                        {
                            // Update closest distance from eye to nearest corner in series bounding box.
                            m_view3D.m_fSeriesBoundingBoxClosestDistanceSq = float.MaxValue;

                            // The closest squared distance is the minimum over all bounding box
                            // corners. Example: corners at squared distances 400, 250 and 900
                            // leave 250.
                            float dist = float.MaxValue;
                            SharpDX.Mathematics.Vector3[] bbcorners = GetSeriesBoundingBoxCorners();
                            int bbcornersCount = bbcorners.Length;
                            for (int i = 0; i < bbcornersCount; i++)
                            {
                                dist = (float)SharpDX.Mathematics.Vector3.DistanceSquared(bbcorners[i], m_view3D.m_camera.PositionVector3D);
                                if (dist < m_view3D.m_fSeriesBoundingBoxClosestDistanceSq)
                                {
                                    m_view3D.m_fSeriesBoundingBoxClosestDistanceSq = dist;
                                }
                            }

                            // Walls are gathered in the order back, front, bottom, top, left,
                            // right. Each non-null visible wall first gets its effect ensured and
                            // its margin adjustment refreshed if dirty. Hidden walls are left out
                            // of the sorting.
                            List<Arction.Wpf.SemibindableCharting.Views.View3D.WallBase> listWallsToPrime = new List<Arction.Wpf.SemibindableCharting.Views.View3D.WallBase>();
                            if (m_view3D.m_wallBack != null && m_view3D.m_wallBack.m_bVisible)
                            {
                                if (m_view3D.m_wallBack.PragmaMark_LCLD == null || null == m_view3D.m_wallBack.DepthStencilSwitch)
                                {
                                    m_view3D.m_wallBack.ConfirmLoadEffect(m_view3D);
                                }
                                listWallsToPrime.Add(m_view3D.m_wallBack);
                                if (m_view3D.m_wallBack.IsMarginAdjustDirty)
                                {
                                    m_view3D.m_wallBack.UpdateAndCommitPrimaryAxisMarginAdjustSecondaryAxes();
                                }
                            }
                            if (m_view3D.m_wallFront != null && m_view3D.m_wallFront.m_bVisible)
                            {
                                if (m_view3D.m_wallFront.PragmaMark_LCLD == null || null == m_view3D.m_wallFront.DepthStencilSwitch)
                                {
                                    m_view3D.m_wallFront.ConfirmLoadEffect(m_view3D);
                                }
                                listWallsToPrime.Add(m_view3D.m_wallFront);
                                if (m_view3D.m_wallFront.IsMarginAdjustDirty)
                                {
                                    m_view3D.m_wallFront.UpdateAndCommitPrimaryAxisMarginAdjustSecondaryAxes();
                                }
                            }
                            if (m_view3D.m_wallBottom != null && m_view3D.m_wallBottom.m_bVisible)
                            {
                                if (m_view3D.m_wallBottom.PragmaMark_LCLD == null || null == m_view3D.m_wallBottom.DepthStencilSwitch)
                                {
                                    m_view3D.m_wallBottom.ConfirmLoadEffect(m_view3D);
                                }
                                listWallsToPrime.Add(m_view3D.m_wallBottom);
                                if (m_view3D.m_wallBottom.IsMarginAdjustDirty)
                                {
                                    m_view3D.m_wallBottom.UpdateAndCommitPrimaryAxisMarginAdjustSecondaryAxes();
                                }
                            }
                            if (m_view3D.m_wallTop != null && m_view3D.m_wallTop.m_bVisible)
                            {
                                if (m_view3D.m_wallTop.PragmaMark_LCLD == null || null == m_view3D.m_wallTop.DepthStencilSwitch)
                                {
                                    m_view3D.m_wallTop.ConfirmLoadEffect(m_view3D);
                                }
                                listWallsToPrime.Add(m_view3D.m_wallTop);
                                if (m_view3D.m_wallTop.IsMarginAdjustDirty)
                                {
                                    m_view3D.m_wallTop.UpdateAndCommitPrimaryAxisMarginAdjustSecondaryAxes();
                                }
                            }
                            if (m_view3D.m_wallLeft != null && m_view3D.m_wallLeft.m_bVisible)
                            {
                                if (m_view3D.m_wallLeft.PragmaMark_LCLD == null || null == m_view3D.m_wallLeft.DepthStencilSwitch)
                                {
                                    m_view3D.m_wallLeft.ConfirmLoadEffect(m_view3D);
                                }
                                listWallsToPrime.Add(m_view3D.m_wallLeft);
                                if (m_view3D.m_wallLeft.IsMarginAdjustDirty)
                                {
                                    m_view3D.m_wallLeft.UpdateAndCommitPrimaryAxisMarginAdjustSecondaryAxes();
                                }
                            }
                            if (m_view3D.m_wallRight != null && m_view3D.m_wallRight.m_bVisible)
                            {
                                if (m_view3D.m_wallRight.PragmaMark_LCLD == null || null == m_view3D.m_wallRight.DepthStencilSwitch)
                                {
                                    m_view3D.m_wallRight.ConfirmLoadEffect(m_view3D);
                                }
                                listWallsToPrime.Add(m_view3D.m_wallRight);
                                if (m_view3D.m_wallRight.IsMarginAdjustDirty)
                                {
                                    m_view3D.m_wallRight.UpdateAndCommitPrimaryAxisMarginAdjustSecondaryAxes();
                                }
                            }

                            // The sorting result is stored on the view. Clearing `m_bSortingDirty`
                            // means later frames skip this whole block until the flag is set
                            // again.
                            m_view3D.m_bDirectionalEnxtradDrawDataCentricSorting = ProcessDrawDataSorting(listWallsToPrime, m_view3D.m_fSeriesBoundingBoxClosestDistanceSq);
                            m_view3D.m_bSortingDirty = false;
                        }

                        // Walls are drawn twice: here with `false` before the clip planes are set,
                        // and again with `true` after the grids once clipping is off.
                        m_rd.SetRenderState(RenderState.DoDepthBuffering, true);

                        // Draw BOX WALLS.
                        DrawWallsOnly(false);

                        // Clip 3D series drawing.
                        if (MY)
                        {
                            // The planes come in pairs facing along ±X, ±Z and ±Y, each offset by
                            // half the box size. Example: `m_fX` = 200 bounds x between -100 and
                            // 100.
                            m_rd.SetClipPlane(0, new SharpDX.Mathematics.Vector4(-1, 0, 0, m_view3D.m_dimensions.m_fX / 2));
                            m_rd.SetClipPlane(1, new SharpDX.Mathematics.Vector4(1, 0, 0, m_view3D.m_dimensions.m_fX / 2));
                            m_rd.SetClipPlane(2, new SharpDX.Mathematics.Vector4(0, 0, -1, m_view3D.m_dimensions.m_fZ / 2));
                            m_rd.SetClipPlane(3, new SharpDX.Mathematics.Vector4(0, 0, 1, m_view3D.m_dimensions.m_fZ / 2));
                            m_rd.SetClipPlane(4, new SharpDX.Mathematics.Vector4(0, -1, 0, m_view3D.m_dimensions.m_fY / 2));
                            m_rd.SetClipPlane(5, new SharpDX.Mathematics.Vector4(0, 1, 0, m_view3D.m_dimensions.m_fY / 2));

                            // Enable all six clip planes.
                            int serieslClippingStates = 63;
                            // 63 is binary 111111, one bit for each of the clip plane indices 0 to
                            // 5 set above.
                            m_rd.SetRenderState(RenderState.ClipPlaneEnable, serieslClippingStates);
                        }
                        else
                        {
                            // Zero disables every clip plane, so no plane enabled earlier clips
                            // series in this frame.
                            m_rd.SetRenderState(RenderState.ClipPlaneEnable, 0);
                        }
                        {
                            // The palette text batch stays null unless entry 10 of
                            // `_featureNumbers` is positive. The null check before 2D text drawing
                            // then skips it.
                            List<Arction.RenderingDefinitions.BatchTextDrawItem> batchTextDrawItemsPalettes = null;
                            m_rd.SetRenderState(RenderState.DoDepthBuffering, true);

                            // Entry 10 of `_featureNumbers` gates the view-cube box mode, palette
                            // processing, grids and ticks, the zoom box and the spot light marks.
                            if (_featureNumbers[10] > 0)
                            {
                                this.AxesViewCubeBoxMode();

                                batchTextDrawItemsPalettes = new List<Arction.RenderingDefinitions.BatchTextDrawItem>();
                                // The list created just above is replaced by whatever
                                // `ProcessPalettes` assigns to its out parameter.
                                ProcessPalettes(out batchTextDrawItemsPalettes, maxSteps, dirLights, pointLights);
                            }
                            if (m_rd.CurrentEffectLoaded())
                            {
                                // The material is reset to white ambient, black diffuse and white
                                // specular, all with alpha 1, and committed only when an effect is
                                // loaded.
                                m_rd.CurrentEffectSetValue(FN.Shader_AmbientMaterial, new SharpDX.Mathematics.Vector4(1, 1, 1, 1));
                                m_rd.CurrentEffectSetValue(FN.Shader_DiffuseMaterial, new SharpDX.Mathematics.Vector4(0, 0, 0, 1));
                                m_rd.CurrentEffectSetValue(FN.Shader_SpecularMaterial, new SharpDX.Mathematics.Vector4(1, 1, 1, 1));
                                m_rd.CurrentEffectCommitChanges();
                            }

                            // Set viewport and clipping rectangle.
                            m_rd.SetViewPort(viewportSection);
                            // Viewport and clip rectangle go back to the inner plot area. The
                            // return value of `SetViewPort` is discarded here, so
                            // `viewPortPreviousTarget` still holds the outer viewport.
                            m_rd.SetClipRect(viewportSection);

                            // Recalculate orientation of the camera.
                            m_view3D.RecalculateCameraOrientation();

                            // Update the view and projection matrices according to the camera orientation.
                            m_rd.SetViewAndProjectionMatrix(m_view3D.m_camera.ViewProjectionMatrix);

                            // Draw axes' grids and marks.
                            if (_featureNumbers[10] > 0)
                            {
                                m_rd.SetRenderState(RenderState.DoDepthBuffering, true);
                                DrawAxesGridsBane();
                                DrawAxisMarksTicks();
                            }

                            // Reset clipping state.
                            if (MY)
                            {
                                // Clip planes are switched off before the second wall pass, so
                                // walls are not cut by the series clip box.
                                m_rd.SetRenderState(RenderState.ClipPlaneEnable, 0);
                            }

                            // Draw walls.
                            m_rd.SetRenderState(RenderState.DoDepthBuffering, true);
                            DrawWallsOnly(true);

                            // Draw zoom box.
                            if (_featureNumbers[10] > 0)
                            {
                                DrawZoomBox();
                            }

                            // With depth testing off and the outer viewport restored, everything
                            // after this point is screen-space drawing.
                            m_rd.SetRenderState(RenderState.ZBufferType, ZBufferType.DontUseZBuffer);

                            // Set correct viewport.
                            m_rd.SetViewPort(viewPortPreviousTarget);

                            // Reset clipping region.
                            m_rd.SetClipRect(System.Drawing.RectangleF.Empty);

                            // Orientation arrows.
                            if (m_view3D.m_orientationArrowsOptions.m_bArrowVisible)
                            {
                                // `CreateUnitArrows` temporarily swaps the camera's projection and
                                // view-projection matrices and restores them before returning.
                                CreateUnitArrows();
                            }

                            // 2D axes draw.
                            m_rd.InitializeXYDraw();
                            // 2D drawing is initialized, then the camera orientation is
                            // recalculated. `RecalculateCameraOrientation` is called again between
                            // each later step.
                            m_view3D.InitializeAxesDraw2D();
                            m_view3D.RecalculateCameraOrientation();

                            // Set clipping region to axes.
                            m_rd.SetClipRect(viewportSection);

                            // 2D draw of axes and labels.
                            if (batchTextDrawItemsPalettes != null)
                            {
                                // Palette labels are drawn before axis labels, so with depth
                                // testing off, axis text lands on top wherever the two overlap.
                                m_rd.DrawRotatedStringBatch(batchTextDrawItemsPalettes, false);
                            }

                            m_rd.DrawRotatedStringBatch(batchTextDrawItemsAxes, false);

                            m_view3D.RecalculateCameraOrientation();
                            m_rd.SetClipRect(System.Drawing.RectangleF.Empty);
                            // Overlays get no clip rectangle and receive the outer viewport saved
                            // at the start of the 3D block.
                            DrawOverlays(viewPortPreviousTarget);

                            m_view3D.RecalculateCameraOrientation();
                            if (_featureNumbers[10] > 0)
                            {
                                CreateESpotLightMarks(cameraDrawSettings);
                            }

                            m_view3D.RecalculateCameraOrientation();
                            // The palette text batch is cleared after drawing. `InterDraw` on the
                            // view is the last call of the frame.
                            ExtensionsClass.ClearItems(batchTextDrawItemsPalettes);
                            m_view3D.InterDraw();
                        }
                    }
                }
            }

            #endregion
        }

        /// <summary>
        /// Creates orientation arrows
        /// </summary>
        void CreateUnitArrows()
        {
            // The current projection and view-projection matrices are saved here and put back at
            // the end. The arrows are drawn with the camera's rotation-only projection.
            m_rd.SetTransform(TransformState.View, m_view3D.m_camera.ViewMatrix);
            SharpDX.Mathematics.Matrix projectionMatrixOld = m_view3D.m_camera.ProjectionMatrix;
            m_rd.SetTransform(TransformState.Projection, m_view3D.m_camera.RotationProjectionMatrix);
            SharpDX.Mathematics.Matrix viewProjMatrixOld = m_view3D.m_camera.ViewProjectionMatrix;

            // `Unproject` below reads this swapped matrix, so the anchor ray is computed in the
            // rotation-only space.
            m_view3D.m_camera.ViewProjectionMatrix = m_view3D.m_camera.RotationViewProjectionMatrix;

            // Define world position of the arrows based on the camera's eye offset and orientation.
            float lineLength = (float)m_view3D.m_orientationArrowsOptions.m_dArrowLength;
            // `clientAreaMargin` serves twice: as a 10-pixel gap from the plot margins, and as the
            // 10-unit world length of the probe segments used for scaling.
            float clientAreaMargin = 10;
            // The anchor is measured from the bottom-left. Example: `lineLength` 50 and
            // `m_iMarginLeft` 40 give x = 50 + 10 + 40 = 100. The y value is `JS` less the same
            // length, gap and bottom margin.
            SharpDX.Mathematics.Vector2 clientAreaPoint1 = new SharpDX.Mathematics.Vector2(lineLength + clientAreaMargin + m_view3D.m_iMarginLeft, JS - lineLength - clientAreaMargin - m_view3D.m_iMarginBottom);
            SharpDX.Mathematics.Vector3 screenDepthPoint1 = new SharpDX.Mathematics.Vector3(clientAreaPoint1.X, clientAreaPoint1.Y, 0);
            SharpDX.Mathematics.Vector3 screenDepthPoint2 = new SharpDX.Mathematics.Vector3(clientAreaPoint1.X, clientAreaPoint1.Y, 1);
            // Unprojecting one screen point at depths 0 and 1 gives a ray. `worldP` is placed 100
            // units along its normalized direction from the near point.
            SharpDX.Mathematics.Vector3 worldPos = SharpDX.Mathematics.Vector3.Unproject(screenDepthPoint1, 0, 0, KS, JS, 0, 1, m_view3D.m_camera.ViewProjectionMatrix);
            SharpDX.Mathematics.Vector3 worldFormX1 = SharpDX.Mathematics.Vector3.Unproject(screenDepthPoint2, 0, 0, KS, JS, 0, 1, m_view3D.m_camera.ViewProjectionMatrix);
            SharpDX.Mathematics.Vector3 worldDir = worldFormX1 - worldPos;
            worldDir.Normalize();
            SharpDX.Mathematics.Vector3 worldP = worldPos + worldDir * 100;


            // Set lighting and render states.
            List<Arction.RenderingDefinitions.Light3D> lights = this.GetRenderingLights(MR);
            // Lights are taken from `MR` and set for the device, then the lighting effect is
            // disabled and the Z buffer enabled before the arrows are drawn.
            m_rd.SetLighting(lights, MR.m_camera.PositionVector3D);
            this.EnableLightingEffect(false);
            m_rd.SetRenderState(RenderState.ZBufferType, true);

            // Calculate dimensions to correctly position the arrow line lengths.
            SharpDX.Mathematics.Vector2 xStart = MR.ProjectToScreen(new SharpDX.Mathematics.Vector3(worldP.X - clientAreaMargin / 2, worldP.Y, worldP.Z), false);
            // Each probe spans 10 world units centred on `worldP`, along X, Y or Z. Projecting
            // both ends shows how many pixels that axis covers on screen.
            SharpDX.Mathematics.Vector2 xEnd = MR.ProjectToScreen(new SharpDX.Mathematics.Vector3(worldP.X + clientAreaMargin / 2, worldP.Y, worldP.Z), false);
            SharpDX.Mathematics.Vector2 yStart = MR.ProjectToScreen(new SharpDX.Mathematics.Vector3(worldP.X, worldP.Y - clientAreaMargin / 2, worldP.Z), false);
            SharpDX.Mathematics.Vector2 yEnd = MR.ProjectToScreen(new SharpDX.Mathematics.Vector3(worldP.X, worldP.Y + clientAreaMargin / 2, worldP.Z), false);
            SharpDX.Mathematics.Vector2 zStart = MR.ProjectToScreen(new SharpDX.Mathematics.Vector3(worldP.X, worldP.Y, worldP.Z - clientAreaMargin / 2), false);
            SharpDX.Mathematics.Vector2 zEnd = MR.ProjectToScreen(new SharpDX.Mathematics.Vector3(worldP.X, worldP.Y, worldP.Z + clientAreaMargin / 2), false);
            // These are squared screen lengths. The branches pick the largest of the three, and
            // ties still yield the maximum; `max` is its square root in pixels.
            double xLen = (xEnd.X - xStart.X) * (xEnd.X - xStart.X) + (xEnd.Y - xStart.Y) * (xEnd.Y - xStart.Y);
            double yLen = (yEnd.X - yStart.X) * (yEnd.X - yStart.X) + (yEnd.Y - yStart.Y) * (yEnd.Y - yStart.Y);
            double zLen = (zEnd.X - zStart.X) * (zEnd.X - zStart.X) + (zEnd.Y - zStart.Y) * (zEnd.Y - zStart.Y);
            double max;
            if (xLen > yLen) { if (xLen > zLen) max = System.Math.Sqrt(xLen); else max = System.Math.Sqrt(zLen); }
            else if (yLen > zLen) max = System.Math.Sqrt(yLen);
            else max = System.Math.Sqrt(zLen);

            // The longest-looking axis is scaled to span `lineLength` pixels. Example: 10 units
            // covering 20 px gives `max` = 20, so `lineLength` 50 gives `realLen` = 25 units, i.e.
            // 50 px.
            float realLen = lineLength * clientAreaMargin / (float)max;
            float lineW = (float)m_view3D.m_orientationArrowsOptions.m_dArrowWidth;
            // Arrow width is converted from pixels to world units with the same ratio as the
            // length.
            float realLineW = lineW * clientAreaMargin / (float)max;

            // set up a 3D line and cone
            SharpDX.Mathematics.Vector3[] LineLForeVertArray = new SharpDX.Mathematics.Vector3[2];
            // The three shafts all start at `worldP` and run `realLen` along +X, +Y and +Z
            // respectively.
            LineLForeVertArray[0] = worldP;
            LineLForeVertArray[1] = worldP + new SharpDX.Mathematics.Vector3(realLen, 0, 0);

            SharpDX.Mathematics.Vector3[] LineLBackVertArray = new SharpDX.Mathematics.Vector3[2];
            LineLBackVertArray[0] = worldP;
            LineLBackVertArray[1] = worldP + new SharpDX.Mathematics.Vector3(0, realLen, 0);
            SharpDX.Mathematics.Vector3[] LineLBackVertArrayB = new SharpDX.Mathematics.Vector3[2];
            LineLBackVertArrayB[0] = worldP;
            LineLBackVertArrayB[1] = worldP + new SharpDX.Mathematics.Vector3(0, 0, realLen);

            // Create viewport line drawing primitives
            object pLineLDX = m_rd.MakeLineDrawData3D(LineLForeVertArray, true, realLineW, Arction.RenderingDefinitions.LineOptimization.JoinLinePoints, Arction.RenderingDefinitions.LinePattern.Solid, 1, Arction.RenderingDefinitions.LineAntialias.Disabled, m_view3D.m_orientationArrowsOptions.m_colorArrowX, Arction.RenderingDefinitions.LineJointMitering.VectorMid);
            // All three shafts share width, pattern and join settings and differ only in direction
            // and colour.
            object pLineLDY = m_rd.MakeLineDrawData3D(LineLBackVertArray, true, realLineW, Arction.RenderingDefinitions.LineOptimization.JoinLinePoints, Arction.RenderingDefinitions.LinePattern.Solid, 1, Arction.RenderingDefinitions.LineAntialias.Disabled, m_view3D.m_orientationArrowsOptions.m_colorArrowY, Arction.RenderingDefinitions.LineJointMitering.VectorMid);
            object pLineLDZ = m_rd.MakeLineDrawData3D(LineLBackVertArrayB, true, realLineW, Arction.RenderingDefinitions.LineOptimization.JoinLinePoints, Arction.RenderingDefinitions.LinePattern.Solid, 1, Arction.RenderingDefinitions.LineAntialias.Disabled, m_view3D.m_orientationArrowsOptions.m_colorArrowZ, Arction.RenderingDefinitions.LineJointMitering.VectorMid);

            // The Y cone gets only a translation. The X cone is turned −90° about Z and the Z cone
            // +90° about X, which swings that same direction onto +X and +Z, each placed at its
            // shaft's tip.
            SharpDX.Mathematics.Matrix rotationMatrix = SharpDX.Mathematics.Matrix.RotationZ(-(float)(System.Math.PI / 2)) * SharpDX.Mathematics.Matrix.Translation(LineLForeVertArray[1]);
            object pConeDX = m_rd.MakeConeDrawData3D(realLineW * 3, realLen / 5, VO, rotationMatrix, m_view3D.m_orientationArrowsOptions.m_colorArrowX);
            rotationMatrix = SharpDX.Mathematics.Matrix.Translation(LineLBackVertArray[1]);
            object pConeDY = m_rd.MakeConeDrawData3D(realLineW * 3, realLen / 5, VO, rotationMatrix, m_view3D.m_orientationArrowsOptions.m_colorArrowY);
            rotationMatrix = SharpDX.Mathematics.Matrix.RotationX(0.5f * (float)(System.Math.PI)) * SharpDX.Mathematics.Matrix.Translation(LineLBackVertArrayB[1]);
            object pConeDZ = m_rd.MakeConeDrawData3D(realLineW * 3, realLen / 5, VO, rotationMatrix, m_view3D.m_orientationArrowsOptions.m_colorArrowZ);

            // Draw line + cone
            m_rd.DrawWith3DDrawData(pLineLDX);
            // Shafts are drawn before cones, all with the same device state.
            m_rd.DrawWith3DDrawData(pLineLDY);
            m_rd.DrawWith3DDrawData(pLineLDZ);
            m_rd.DrawWith3DDrawData(pConeDX);
            m_rd.DrawWith3DDrawData(pConeDY);
            m_rd.DrawWith3DDrawData(pConeDZ);

            // Free tesselation data
            Arction.RenderingEngine.DrawData.DisposeAndNull(ref pLineLDX);
            // The draw data is built on every call, so it is disposed straight after drawing.
            Arction.RenderingEngine.DrawData.DisposeAndNull(ref pLineLDY);
            Arction.RenderingEngine.DrawData.DisposeAndNull(ref pLineLDZ);
            Arction.RenderingEngine.DrawData.DisposeAndNull(ref pConeDX);
            Arction.RenderingEngine.DrawData.DisposeAndNull(ref pConeDY);
            Arction.RenderingEngine.DrawData.DisposeAndNull(ref pConeDZ);

            // Restore lights and transformations
            m_rd.DisableLights();
            // Projection and the camera's view-projection are restored to the values saved at the
            // start.
            m_rd.SetTransform(TransformState.Projection, projectionMatrixOld);
            m_view3D.m_camera.ViewProjectionMatrix = viewProjMatrixOld;

        }


        /// <summary>
        /// Draws the zoom box rectangle
        /// </summary>
        void DrawZoomBox()
        {
            // Nothing is drawn when there is no view or the zoom box style is `None`.
            if (null == m_view3D || m_view3D.ActiveZoomBoxStyle == Arction.RenderingDefinitions.ZoomBoxStyle.None)
            {
                return;
            }

            // Without plane draw data, neither the plane nor the edges are drawn.
            if (null != m_view3D.ZoomBoxPlaneDrawData)
            {
                // Set lighting and render states.
                List<Arction.RenderingDefinitions.Light3D> lights = this.GetRenderingLights(m_view3D);
                m_rd.SetLighting(lights, m_view3D.m_camera.PositionVector3D);

                // The zoom box uses the normal camera view and projection with an identity world
                // transform.
                m_rd.SetTransform(TransformState.View, m_view3D.m_camera.ViewMatrix);
                m_rd.SetTransform(TransformState.Projection, m_view3D.m_camera.ProjectionMatrix);
                m_rd.SetTransform(TransformState.World, SharpDX.Mathematics.Matrix.Identity);

                m_rd.SetRenderState(RenderState.ZVisible, true);
                // Culling is off, so the plane shows from both sides.
                m_rd.SetRenderState(RenderState.CullMode, Cull.None);

                // set material color (alpha defines transparency)
                Arction.RenderingEngine.RenderingEngineBase.Material mat = new Arction.RenderingEngine.RenderingEngineBase.Material();
                mat.Diffuse = m_view3D.m_zoomPanOptions.m_colorZoomBox;
                m_rd.SetMaterial(mat);

                // draw plane
                if (m_view3D.m_zoomPanOptions.m_colorZoomBox.A > 0)
                {
                    // A fully transparent colour skips the plane, but its edges are still drawn.
                    m_rd.DrawWith3DDrawData(m_view3D.ZoomBoxPlaneDrawData);
                }

                // draw edges
                m_rd.DrawWith3DDrawData(m_view3D.ZoomBoxEdgeDrawData);

                // Afterwards `ZVisible`, text colour, material, lights and counter-clockwise
                // culling are set back for the drawing that follows.
                m_rd.SetRenderState(RenderState.ZVisible, false);
                m_rd.SetRenderState(RenderState.TextColor, System.Drawing.Color.Black.ToArgb());
                m_rd.SetMaterial(m_view3D.DefaultMaterial);
                m_rd.DisableLights();
                m_rd.SetRenderState(RenderState.CullMode, Cull.CounterClockwise);
            }

        }

        /// <summary>
        /// Draws lightsource positions for visual appearance
        /// </summary>
        void DrawLightsourcePositions(SD.Color color, SharpDX.Mathematics.Vector3 direction)
        {

            // The line length is half the box's X dimension. Example: `direction` (0,1,0) with
            // `m_fX` 200 ends at (0,100,0).
            float dimX = m_view3D.m_dimensions.m_fX / 2;

            // Six vertices make three identical segments from the origin to the same end point.
            SharpDX.Mathematics.Vector3[] vertArray = new SharpDX.Mathematics.Vector3[6];
            vertArray[0] = new SharpDX.Mathematics.Vector3(0, 0, 0);
            vertArray[1] = direction * dimX;

            vertArray[2] = new SharpDX.Mathematics.Vector3(0, 0, 0);
            vertArray[3] = direction * dimX;

            vertArray[4] = new SharpDX.Mathematics.Vector3(0, 0, 0);
            vertArray[5] = direction * dimX;

            // The lines are `LinesOnly` at width 1, drawn with `DrawWithDrawData` and disposed
            // right after.
            object lineData = m_rd.MakeLineDrawData3D(vertArray, true, 1, Arction.RenderingDefinitions.LineOptimization.LinesOnly, Arction.RenderingDefinitions.LinePattern.Solid, 1, Arction.RenderingDefinitions.LineAntialias.Disabled, color, Arction.RenderingDefinitions.LineJointMitering.VectorMid);
            m_rd.DrawWithDrawData(lineData);
            Arction.RenderingEngine.DrawData.Dispose(lineData);
        }
    }
}
