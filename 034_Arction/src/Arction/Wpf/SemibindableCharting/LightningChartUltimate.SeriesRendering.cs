/*
 * Draws chart series through the renderer held in m_rd: the body and legend of intensity series,
 * and the lines, points, error bars and event markers of XY point-line series. RenderSeries picks
 * the series of one X axis that are visible or have visible event markers. It then either hands
 * each one to the per-series RenderViewXYSeries overload, or passes the list to RenderLineSeries,
 * drawing it either directly or into an offscreen texture that a filter effect copies back to the
 * screen. RenderLineSeries loads one palette effect sized for the largest palette, then fills it
 * for each series through InitAxisYEffects and InitEffect. All methods share renderer state
 * (render target, clip rectangle, sampler states, antialias flags and the current effect), so
 * every change is paired with a restore or reset, and effect Begin/BeginPass/EndPass/End calls are
 * kept balanced.
 */
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.Wpf.SemibindableCharting.Axes;
using Arction.Wpf.SemibindableCharting.SeriesXY;
using Arction.Wpf.SemibindableCharting.Views.ViewXY;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Arction.Wpf.SemibindableCharting
{
    // Render methods for series etc.
    public sealed partial class LightningChartUltimate
    {
        #region Private methods (1)

        /// <summary>
        /// Draw a specific part of an IntensitySeries.
        /// </summary>
        /// <param name="series">The series</param>
        /// <param name="partIndex">0=main body, 1=spectrum legend</param>
        /// <param name="sideIndex">0=outer, 1=inner</param>
        /// <param name="isSurface">True if rendering for surface grid, else for wireframe</param>
        private void RenderIntensitySeriesObject(IntensitySeriesBase series, int partIndex, int sideIndex, bool isSurface)
        {
            // partIndex 0 draws the series body and 1 its legend; any other value draws nothing.
            // Within each part, sideIndex 0 draws filled quads and any other value draws lines.
            // isSurface is read only on the quad side.
            if (partIndex == 0)
            {
                if (sideIndex == 0)
                {
                    if (isSurface)
                    {
                        // On the surface path only an IntensityGridSeries draws anything; any
                        // other series type leaves the method without a draw call.
                        if (series is IntensityGridSeries)
                        {
                            IntensityGridSeries grid = (IntensityGridSeries)series;

                            // Backup
                            Arction.RenderingDefinitions.TextureAddress samplerStateWrapU = Arction.RenderingDefinitions.TextureAddress.Wrap;
                            // These defaults are what gets restored when the renderer cannot
                            // report sampler state, so in that case stage 0 ends up as Wrap, Wrap
                            // and border color 0, whatever it held before.
                            Arction.RenderingDefinitions.TextureAddress samplerStateWrapV = Arction.RenderingDefinitions.TextureAddress.Wrap;
                            int samplerStateBorderColor = 0;
                            if (m_rd.SupportGettingSamplerState())
                            {
                                // Stage 0 state is read before it is changed, so the Border
                                // addressing set below does not leak into later texture draws.
                                samplerStateWrapU = (Arction.RenderingDefinitions.TextureAddress)m_rd.GetSamplerState(0, Arction.RenderingDefinitions.SamplerState.AddressU);
                                samplerStateWrapV = (Arction.RenderingDefinitions.TextureAddress)m_rd.GetSamplerState(0, Arction.RenderingDefinitions.SamplerState.AddressV);
                                samplerStateBorderColor = m_rd.GetSamplerState(0, Arction.RenderingDefinitions.SamplerState.BorderColor);
                            }

                            // Clamp to transparent border
                            m_rd.SetSamplerState(0, Arction.RenderingDefinitions.SamplerState.AddressU, Arction.RenderingDefinitions.TextureAddress.Border);
                            // Both U and V must be clamped. Texture coordinates outside 0..1 then
                            // take the border color instead of repeating the texture across the
                            // grid's edge.
                            m_rd.SetSamplerState(0, Arction.RenderingDefinitions.SamplerState.AddressV, Arction.RenderingDefinitions.TextureAddress.Border);
                            m_rd.SetSamplerState(0, Arction.RenderingDefinitions.SamplerState.BorderColor, 0);

                            // The grid's prebuilt draw data must be drawn between the sampler
                            // change and the restore; moving it after the restore would draw with
                            // wrap addressing.
                            m_rd.DrawWithDrawData(grid.m_DrawData);

                            // Restore
                            m_rd.SetSamplerState(0, Arction.RenderingDefinitions.SamplerState.AddressU, samplerStateWrapU);
                            m_rd.SetSamplerState(0, Arction.RenderingDefinitions.SamplerState.AddressV, samplerStateWrapV);
                            m_rd.SetSamplerState(0, Arction.RenderingDefinitions.SamplerState.BorderColor, samplerStateBorderColor);

                            return;
                        }
                    }
                    else
                    {
                        // Buffers
                        if (series.m_StaticGridQuadBuffer != null)
                        {
                            // Static buffers, when present, take priority over the per-palette
                            // draw data. The quad vertex buffer and quad index buffer are drawn
                            // with the series' static draw data type and stride.
                            m_rd.DrawWithVertexAndIndexBufferData(series.m_StaticGridQuadBuffer, series.m_StaticGridQuadIndexBuffer, series.m_staticSurfaceDrawDataType, series.m_staticGridStride);
                            return;
                        }
                        else
                        {
                            // Follow global palette type
                            int index = series.UpdateQuadsColorPaletteType();
                            // UpdateQuadsColorPaletteType returns the index of the draw-data set
                            // for the current palette type. Only the first entry of that set is
                            // drawn, and an empty set draws nothing.
                            if (0 < series.m_drawData[index].m_drawData.Count)
                            {
                                m_rd.DrawWithDrawData(series.m_drawData[index].m_drawData[0]);
                                return;
                            }
                        }
                    }
                }
                else
                {
                    //Buffers
                    if (series.m_StaticGridLineBuffer != null)
                    {
                        // The line path is chosen by the line index buffer but reuses the quad
                        // vertex buffer, so quads and wireframe lines share one set of vertices
                        // and differ only in their index buffer.
                        m_rd.DrawWithVertexAndIndexBufferData(series.m_StaticGridQuadBuffer, series.m_StaticGridLineBuffer, series.m_staticSurfaceDrawDataType, series.m_staticGridStride);
                        return;
                    }
                    else
                    {
                        // Follow global palette type
                        int index = series.UpdateQuadsColorPaletteType();
                        // The palette index is chosen the same way as on the quad path, but here
                        // it indexes m_LineDrawData; an empty set draws nothing.
                        if (series.m_LineDrawData[index].m_drawData.Count > 0)
                        {
                            m_rd.DrawWithDrawData(series.m_LineDrawData[index].m_drawData[0]);
                            return;
                        }
                    }
                }
            }
            else if (partIndex == 1)
            {
                if (sideIndex == 0)
                {
                    if (isSurface)
                    {
                        if (series is IntensityGridSeries)
                        {
                            // The legend surface path mirrors the body path: the same backup,
                            // clamp and restore sequence wraps the draw, but the grid's legend
                            // draw data is drawn instead.
                            IntensityGridSeries grid = (IntensityGridSeries)series;

                            // Backup
                            Arction.RenderingDefinitions.TextureAddress samplerStateWrapU = Arction.RenderingDefinitions.TextureAddress.Wrap;
                            Arction.RenderingDefinitions.TextureAddress samplerStateWrapV = Arction.RenderingDefinitions.TextureAddress.Wrap;
                            int samplerStateBorderColor = 0;
                            // As on the body path, a renderer that cannot report sampler state
                            // gets Wrap, Wrap and border color 0 restored.
                            if (m_rd.SupportGettingSamplerState())
                            {
                                samplerStateWrapU = (Arction.RenderingDefinitions.TextureAddress)m_rd.GetSamplerState(0, Arction.RenderingDefinitions.SamplerState.AddressU);
                                samplerStateWrapV = (Arction.RenderingDefinitions.TextureAddress)m_rd.GetSamplerState(0, Arction.RenderingDefinitions.SamplerState.AddressV);
                                samplerStateBorderColor = m_rd.GetSamplerState(0, Arction.RenderingDefinitions.SamplerState.BorderColor);
                            }

                            // Clamp to transparent border
                            m_rd.SetSamplerState(0, Arction.RenderingDefinitions.SamplerState.AddressU, Arction.RenderingDefinitions.TextureAddress.Border);
                            m_rd.SetSamplerState(0, Arction.RenderingDefinitions.SamplerState.AddressV, Arction.RenderingDefinitions.TextureAddress.Border);
                            m_rd.SetSamplerState(0, Arction.RenderingDefinitions.SamplerState.BorderColor, 0);

                            // The restore below must follow this draw, or later texture draws keep
                            // border addressing.
                            m_rd.DrawWithDrawData(grid.m_LegendDrawData);

                            // Restore
                            m_rd.SetSamplerState(0, Arction.RenderingDefinitions.SamplerState.AddressU, samplerStateWrapU);
                            m_rd.SetSamplerState(0, Arction.RenderingDefinitions.SamplerState.AddressV, samplerStateWrapV);
                            m_rd.SetSamplerState(0, Arction.RenderingDefinitions.SamplerState.BorderColor, samplerStateBorderColor);

                            return;
                        }
                    }
                    else
                    {
                        // Legend quads use the static legend buffers when they exist. Otherwise
                        // the legend brush data is drawn, with no emptiness check.
                        if (series.m_StaticLegendQuadBuffer != null)
                        {
                            m_rd.DrawWithVertexAndIndexBufferData(series.m_StaticLegendQuadBuffer, series.m_StaticLegendQuadIndexBuffer, series.m_staticSurfaceDrawDataType, series.m_staticGridStride);
                            return;
                        }
                        m_rd.DrawWithDrawData(series.m_legendBrushData);
                        return;
                    }
                }
                else
                {
                    // Legend lines reuse the static legend quad vertex buffer with the legend line
                    // index buffer. Without that line buffer, m_legendDrawData is drawn instead.
                    if (series.m_StaticLegendLineBuffer != null)
                    {
                        m_rd.DrawWithVertexAndIndexBufferData(series.m_StaticLegendQuadBuffer, series.m_StaticLegendLineBuffer, series.m_staticSurfaceDrawDataType, series.m_staticGridStride);
                        return;
                    }
                    m_rd.DrawWithDrawData(series.m_legendDrawData);
                }
            }
        }
        #endregion Private methods
    }

    // Render methods for series etc.
    public sealed partial class LightningChartUltimate
    {
        #region Private methods (9)

        /// <summary>
        /// Returns true as soon as one marker of the series has m_bVisible set. A null marker list
        /// counts as empty and yields false. RenderSeries uses this so that a hidden or
        /// out-of-range series is still passed on when it has a visible marker.
        /// </summary>
        private bool AreEventMarkersVisibleOnSeries(PointLineSeriesBase theSeries)
        {
            int markerCount = theSeries.m_listSeriesEventMarkers != null ? theSeries.m_listSeriesEventMarkers.Count : 0;
            for (int i = 0; i < markerCount; i++)
            {
                if (theSeries.m_listSeriesEventMarkers[i].m_bVisible)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Render series onto XY views.
        /// </summary>
        /// <param name="axisX">XAxis for which series to render</param>
        /// <param name="mouseX">Current mouse X location in pixels relative to the control.</param>
        /// <param name="mouseY">Current mouse Y location in pixels relative to the control.</param>
        /// <param name="side">Internal index for two temporary buffers used for antialias rendering.</param>
        /// <param name="mouseButton">Pressed mouse button, see definition in RenderingDefinitions.MouseButton.</param>
        private void RenderSeries(AxisX axisX, double mouseX, double mouseY, int side, double axisXMouseValue, int mouseButton,
            bool inEditorMode)
        {
            // Nothing can be drawn without a renderer, so this overload returns before touching
            // the view.
            if (m_rd == null)
            {
                return;
            }
            // side selects one of two temporary buffers, so only 0 and 1 are accepted; any other
            // value draws nothing.
            if (side < 0 || side > 1 /* temporary arrays */)
            {
                return;
            }

            IList<PointLineSeriesBase> listLineSeries = m_viewXY.GetLineSeriesOfAxisX(axisX);
            List<PointLineSeriesBase> listLineSeriesToRender = new List<PointLineSeriesBase>();
            //Check which line series are visible in current(active??) XPositions.
            foreach (PointLineSeriesBase theLineSeries in listLineSeries)
            {
                // A series qualifies if it is visible and within the X range, or if any of its
                // event markers is visible. For example, a hidden series with one visible marker
                // is still rendered.
                if ((theLineSeries.m_bVisible && theLineSeries.IsInXRange()) || AreEventMarkersVisibleOnSeries(theLineSeries))
                {
                    listLineSeriesToRender.Add(theLineSeries);
                }
                // This lazy initialization runs for every series of the axis, including those not
                // selected for drawing, so each series has its view and rendering manager set
                // before a later frame draws it.
                if ((theLineSeries.m_viewXY == null) || (theLineSeries.m_renderingManager == null))
                {
                    theLineSeries.InitIfRenderingAndViewAreNull(m_viewXY);
                }
            }
            if (listLineSeriesToRender.Count > 0)
            {
                // This overload does not use the antialias path; it hands each selected series to
                // the per-series RenderViewXYSeries overload.
                RenderViewXYSeries(listLineSeriesToRender, mouseButton, axisXMouseValue, side, mouseX, mouseY, inEditorMode);
            }
        }

        /// <summary>
        /// Uses the same selection rules as the overload above, then draws the selected series
        /// through RenderLineSeries, either directly or through an offscreen antialias pass.
        /// </summary>
        private void RenderSeries(AxisX axisX, double mouseX, double mouseY, int side, double axisXMouseValue, int mouseButton)
        {
            if (m_rd == null)
            {
                return;
            }
            if (side < 0 || side > 1 /* temporary arrays */)
            {
                return;
            }

            IList<PointLineSeriesBase> listLineSeries = m_viewXY.GetLineSeriesOfAxisX(axisX);
            int iLineSeriesCount = listLineSeries.Count;
            // An axis with no line series returns before any list is allocated.
            if (iLineSeriesCount < 1)
            {
                return;
            }

            List<PointLineSeriesBase> listLineSeriesToRender = new List<PointLineSeriesBase>();
            //Check which line series are visible in current(active??) XPositions.
            foreach (PointLineSeriesBase theLineSeries in listLineSeries)
            {
                if ((theLineSeries.m_bVisible && theLineSeries.IsInXRange()) || AreEventMarkersVisibleOnSeries(theLineSeries))
                {
                    listLineSeriesToRender.Add(theLineSeries);
                }
                if ((theLineSeries.m_viewXY == null) || (theLineSeries.m_renderingManager == null))
                {
                    theLineSeries.InitIfRenderingAndViewAreNull(m_viewXY);
                }
            }
            // When no series qualifies, nothing is drawn and the antialias flag is left unchanged.
            if (listLineSeriesToRender.Count < 1)
            {
                return;
            }

            // True when m_enhancedAA holds the enum's default value, or when it is
            // IfNotSupportedByHardware and the renderer reports no hardware antialias support.
            // True sends the series through the offscreen texture and the filter effect; false
            // draws them straight into the current target.
            bool antiAliasEnabled = m_renderOptions.m_renderOptionsViewXY.m_enhancedAA == default(EnhancedAntiAliasing) || (m_renderOptions.m_renderOptionsViewXY.m_enhancedAA == EnhancedAntiAliasing.IfNotSupportedByHardware && !m_rd.IsAntiAliasSupported());
            {
                /// Normal method of rendering if antialias is not on.
                /// 
                if (!antiAliasEnabled)
                {
                    // The direct path draws into whatever render target is current, with no clip
                    // change of its own here.
                    RenderLineSeries(listLineSeriesToRender, side, axisX, mouseX, mouseY, false, mouseButton);
                }
                else
                {
                    /// Draw with antialiasing.
                    ///

                    // Get our frame RT and clear with windows client color.
                    int iWidth = KS;
                    // The offscreen texture is sized from KS and JS; the same width and height
                    // later set the filter's pixel offsets and the drawn size.
                    int iHeight = JS;
                    // The current target is saved so it can be restored both when the effect fails
                    // to load and after the filtered copy.
                    int iOldRenderTarget = m_rd.GetRenderTarget();

                    // Create an offscreen RT texture if not valid texture exist
                    if ((0 <= KT) && !m_rd.TextureSizeMatch(KT, iWidth, iHeight))
                    {
                        // A texture whose size no longer matches is disposed. KT is passed by
                        // reference so the helper can update the handle; the creation step below
                        // runs only when KT is negative.
                        ExtensionsClass.DisposeTextureWith(this, ref KT);
                    }

                    // First time - create a new one
                    if (KT < 0)
                    {
                        // A negative KT means there is no offscreen texture yet, so one of the
                        // current size is created here.
                        KT = m_rd.CreateRenderTargetTexture(iWidth, iHeight);
                    }

                    // Force our RT as current RT
                    // Disable all clippings for own screen buffer because filters etc. may use different resolution than real screen (screen buffer)
                    m_rd.SetRenderTarget(0, ref KT, false);

                    //Clear our viewport
                    // Windows client area is supposed to have same color as view background.
                    if (m_viewXY.m_fillGraph != null)
                    {
                        // The clear keeps the fill color's RGB but sets alpha to 0, so the
                        // offscreen background starts with zero alpha in the view's own color.
                        Color color = Color.FromArgb(0, m_viewXY.m_fillGraph.m_color);
                        m_rd.Clear(color, 0f, 0);
                    }
                    else
                    {
                        // Without a graph fill, the offscreen texture is cleared to opaque white.
                        m_rd.Clear(System.Drawing.Color.White, 0f, 0);
                    }

                    // Render series info into our frame buffer.
                    RenderLineSeries(listLineSeriesToRender, side, axisX, mouseX, mouseY, false, mouseButton);

                    #region Render our frame buffer to real screen buffer with filtering
                    {
                        // Store current clip
                        System.Drawing.RectangleF rectOldClip = m_rd.GetClipRect();

                        // !!! Series must not draw outside the axis' rectangle
                        if (side == 1)
                        {
                            // Side 1 clips to the axis' client rectangle and side 0 to its graph
                            // area, matching the rectangle that RenderLineSeries picks for the
                            // same side.
                            m_rd.SetClipRect(axisX.m_ClientRectangleFX);
                        }
                        else
                        {
                            m_rd.SetClipRect(axisX.m_GraphAreaRectangleFX);
                        }
                        // Load effect
                        {
                            // The adaptive filtering effect is made current. Its failure is
                            // checked below, before any of its parameters are set.
                            m_rd.CurrentEffectSet(m_rd.LoadEffect(Arction.RenderingDefinitions.EffectFlags.NVidiaAdaptiveFiltering, null));

                            if (!m_rd.CurrentEffectLoaded())
                            {
                                // On failure the target, the clip and the antialias flag are put
                                // back and the method returns. The series already drawn into the
                                // offscreen texture are then not copied to the screen this frame.
                                m_rd.SetRenderTarget(0, ref iOldRenderTarget, true);
                                m_rd.SetClipRect(rectOldClip);
                                m_rd.EnableAntiAlias(false);
                                return;
                            }
                        }

                        // FORCE BACK BUFFER AS RENDERING TARGET
                        m_rd.SetRenderTarget(0, ref iOldRenderTarget, true);
                        // After the restore, -1 marks the back buffer; the variable is not read
                        // again in this method.
                        iOldRenderTarget = -1; // Back buffer

                        m_rd.CurrentEffectSetTechnique("Filter");
                        m_rd.CurrentEffectBegin();
                        // Each offset is one texel across a span of size minus one. For example, a
                        // width of 801 gives 1/800 = 0.00125, and a height of 601 gives 1/600.
                        m_rd.CurrentEffectSetValue("fHPixelOffset", 1.0f / (iWidth - 1));
                        m_rd.CurrentEffectSetValue("fVPixelOffset", 1.0f / (iHeight - 1));
                        m_rd.CurrentEffectCommitChanges();
                        m_rd.CurrentEffectBeginPass(0);
                        
                        // When NV equals 9 the texture is drawn one pixel narrower and shorter
                        // than the offscreen size; otherwise it is drawn at full size.
                        if (NV == 9)
                        {
                            m_rd.DrawTexture(KT, 0, 0, iWidth - 1, iHeight - 1);
                        }
                        else
                        {
                            m_rd.DrawTexture(KT, 0, 0, iWidth, iHeight);
                        }
                        // EndPass and End close BeginPass and Begin above, in reverse order, so
                        // the effect is not left open for later draws.
                        m_rd.CurrentEffectEndPass();
                        m_rd.CurrentEffectEnd();

                        // Force rendering engine to use previous clipping for further drawings.
                        m_rd.SetClipRect(rectOldClip);
                    }
                    #endregion Render our frame buffer to real screen buffer with filtering
                }
                // Turn off anti aliasing.
                // Note that some rendering engines (VistaGDIPlus) have two flags for it - state and technique flag.
                // The rendering engine MUST take this into account.
                m_rd.EnableAntiAlias(false);
            }
        }

        /// <summary>
        /// Writes one threshold and one color per palette band into the current effect, then the
        /// band count. The keys are numbered, so the effect must have been loaded with at least as
        /// many bands, which RenderLineSeries makes sure of by loading it with the largest band
        /// count.
        /// </summary>
        private void InitEffect(AxisY axisY, ValueRangePalette palette, bool bUseTransparencyOverride)
        {
            // The bands are rebuilt when their count differs from the step count. A null step list
            // counts as 0 steps, so a palette with no steps but leftover bands is rebuilt.
            if (palette.m_listColorBands.Count !=
                (palette.m_listSteps != null ? palette.m_listSteps.Count : 0))
            {
                palette.InitListColorBands();
            }
            int steps = palette.m_listColorBands.Count;
            for (int i = 0; i < steps; i++)
            {
                // Variables
                String si = i.ToString();
                // The band's maximum value is converted with axisY.GetAxisCoord, so the threshold
                // follows the axis' scale and reversal rather than the raw data value.
                float thrValue = (float)axisY.GetAxisCoord(palette.m_listColorBands[i].m_dMaxValue);
                // The keys are built per index. For example, band 2 writes Threshold2 and
                // ColorArray2.
                String key = "Threshold" + si + "";
                m_rd.CurrentEffectSetValue(key, thrValue);

                // Change semitransparent color's transparency.
                Color newColor = palette.m_listColorBands[i].m_color;
                if (bUseTransparencyOverride)
                {
                    // The alpha is halved with integer division: 255 becomes 127 and 1 becomes 0,
                    // while RGB is kept. InitAxisYEffects passes false, so this branch is not
                    // taken from that caller.
                    newColor = Color.FromArgb(newColor.A / 2, newColor.R, newColor.G, newColor.B);
                }

                SharpDX.Mathematics.Color4 val = new SharpDX.Mathematics.Color4(
                    newColor);
                m_rd.CurrentEffectSetValue("ColorArray" + si + "", val);
            }
            // The count tells the effect how many of the numbered entries are valid, since it may
            // be sized for a larger palette of another series.
            m_rd.CurrentEffectSetValue("ColorArrayCount", steps);
        }

        /// <summary>
        /// Render series onto XY views.
        /// </summary>
        /// <param name="listLineSeries">Which line series are rendered. these series have already got their x -indices calculated and they are visible in current views.</param>
        /// <param name="mouseButton">Pressed mouse button, see definition in RenderingDefinitions.MouseButton.</param>
        /// <param name="mouseX">Current mouse X location in pixels relative to the control.</param>
        /// <param name="mouseY">Current mouse Y location in pixels relative to the control.</param>
        private void RenderViewXYSeries(
            List<PointLineSeriesBase> listLineSeries,
            int mouseButton,
            double axisXMouseValue,
            int side,
            double mouseX,
            double mouseY,
            bool inEditorMode
            )
        {
            // temp variables for speed.
            int lineSeriesCount = listLineSeries.Count;
            // An empty list returns before the loop; each series is otherwise drawn in list order.
            if (lineSeriesCount == 0)
            {
                return;
            }

            // Each series is drawn by the per-series overload; mouseButton moves from second to
            // last place in that call's argument order.
            for (int iSeriesIndex = 0; iSeriesIndex < lineSeriesCount; iSeriesIndex++)
            {
                RenderViewXYSeries(
                    listLineSeries[iSeriesIndex],
                    side,
                    mouseX,
                    mouseY,
                    axisXMouseValue,
                    mouseButton,
                    inEditorMode
                    );
            }
        }

        private void RenderHighLowSeries(
            IList<HighLowSeriesBase> listSeries,
            int mouseButton,
            double axisXMouseValue,
            int side,
            double mouseX,
            double mouseY
            )
        {
            // Draws the high-low series in list order through the per-series overload; an empty
            // list draws nothing.
            int seriesCount = listSeries.Count;
            if (seriesCount == 0)
            {
                return;
            }

            for (int iSeriesIndex = 0; iSeriesIndex < seriesCount; iSeriesIndex++)
            {
                // The per-series overload takes mouseButton last, unlike this list overload.
                RenderHighLowSeries(
                    listSeries[iSeriesIndex],
                    side,
                    mouseX,
                    mouseY,
                    axisXMouseValue,
                    mouseButton
                    );
            }
        }

        private void RenderStockSeries(
            IList<StockSeries> listSeries,
            int mouseButton,
            double axisXMouseValue,
            int side,
            AxisX axisX,
            double mouseX,
            double mouseY
            )
        {
            // Draws the stock series in list order through the per-series overload, which also
            // receives the X axis; an empty list draws nothing.
            int seriesCount = listSeries.Count;
            if (seriesCount == 0)
            {
                return;
            }

            for (int iSeriesIndex = 0; iSeriesIndex < seriesCount; iSeriesIndex++)
            {
                RenderStockSeries(
                    listSeries[iSeriesIndex],
                    side,
                    axisX,
                    mouseX,
                    mouseY,
                    axisXMouseValue,
                    mouseButton
                    );
            }
        }

        /// <summary>
        /// Render line series lines, points, error bars and event markers of an X axis.
        /// </summary>
        /// <param name="listLineSeries">Line series to render</param>
        /// <param name="side">0=graph area, 1=client area</param>
        /// <param name="axisX">XAxis for which series to render</param>
        /// <param name="mouseX">Current mouse X location in pixels relative to the control.</param>
        /// <param name="mouseY">Current mouse Y location in pixels relative to the control.</param>
        /// <param name="renderInvisible">Render also series that are not visible</param>
        /// <param name="mouseButton">Pressed mouse button, see definition in RenderingDefinitions.MouseButton.</param>
        private void RenderLineSeries(
            List<PointLineSeriesBase> listLineSeries,
            int side,
            AxisX axisX,
            double mouseX,
            double mouseY,
            bool renderInvisible,
            int mouseButton,
            int index = -1
            )
        {
            // Side 0 starts from the axis' graph area and any other side from its client
            // rectangle. This is the starting clip for every series and is only narrowed below.
            RectangleF areaBounds;
            if (side == 0)
            {
                areaBounds = axisX.m_GraphAreaRectangleFX;
            }
            else
            {
                areaBounds = axisX.m_ClientRectangleFX;
            }

            // Find the largest palette and whether any series uses palette coloring
            int maxColorBandCount = 0;
            bool usePalette = false;
            // This first pass rebuilds color bands where their count differs from the step count,
            // and finds the largest band count so that one effect serves every series. For
            // example, palettes of 3 and 5 bands load an effect sized for 5.
            foreach (PointLineSeriesBase series in listLineSeries)
            {
                int stepCount = series.m_palette.m_listSteps != null ? series.m_palette.m_listSteps.Count : 0;
                if (series.m_palette.m_listColorBands == null || stepCount != series.m_palette.m_listColorBands.Count)
                {
                    series.m_palette.InitListColorBands();
                }
                if (maxColorBandCount < series.m_palette.m_listColorBands.Count)
                {
                    maxColorBandCount = series.m_palette.m_listColorBands.Count;
                }
                // The effect is needed if any series has m_bUsePalette set and a palette with at
                // least one step.
                usePalette |= series.m_bUsePalette && series.m_palette != null && stepCount > 0;
            }

            // Load effect
            if (usePalette)
            {
                // The largest band count is passed as the effect's size parameter, so every
                // series' numbered thresholds and colors fit.
                m_rd.CurrentEffectSet(m_rd.LoadEffect(Arction.RenderingDefinitions.EffectFlags.ValueRangePalette, new int[] { maxColorBandCount }));
                if (!m_rd.CurrentEffectLoaded())
                {
                    // If the palette effect fails to load, no series in the list is drawn at all.
                    return;
                }
                m_rd.CurrentEffectSetTechnique("Palette");
            }

            // Without an axis layout object the layout is taken as Layered, in which stack-segment
            // limiting has no effect.
            YAxesLayout layout = YAxesLayout.Layered;
            if (m_viewXY.m_axisLayout != null)
            {
                layout = m_viewXY.m_axisLayout.m_YAxesLayout;
            }
            // This sets antialiasing to the opposite of what the renderer reports as active; each
            // series sets its own value again below.
            m_rd.EnableAntiAlias(!m_rd.AntiAliasActive());

            foreach (PointLineSeriesBase series in listLineSeries)
            {
                // Hidden series are skipped unless renderInvisible is set.
                if (!(series.m_bVisible || renderInvisible))
                {
                    continue;
                }
                // Negative axis indices mean the series is not assigned and it is skipped
                // silently, whereas indices the view rejects throw below.
                if (series.m_iAssignXAxisIndex < 0 || series.m_iAssignYAxisIndex < 0)
                {
                    continue;
                }
                if (!series.IsAssignedToView(m_viewXY))
                {
                    series.InitIfRenderingAndViewAreNull(m_viewXY);
                }
                if (!m_viewXY.IsXAxisIndexValid(series))
                {
                    throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, "Invalid X-axis index for series.", false);
                }
                if (!m_viewXY.IsYAxisIndexValid(series))
                {
                    throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, "Invalid Y-axis index for series.", false);
                }

                // The cached Y axis is used when set; otherwise it is looked up by index, and an
                // index beyond the axis count skips the series.
                AxisY axisY = series.m_cachedAxisY;
                if (axisY == null)
                {
                    int axisYCount = m_viewXY.m_listYAxes != null ? m_viewXY.m_listYAxes.Count : 0;
                    if (series.m_iAssignYAxisIndex >= axisYCount)
                    {
                        continue;
                    }
                    axisY = m_viewXY.m_listYAxes[series.m_iAssignYAxisIndex];
                }

                // A series without a cached X axis, or with rendering disabled, is skipped before
                // any effect or clip state is changed.
                if (series.m_cachedAxisX == null || series.m_bRenderingDisabled)
                {
                    continue;
                }

                // The flag is recomputed for each series, so one palette series in the list does
                // not make the others draw through the palette effect.
                usePalette = series.m_bUsePalette && series.m_palette != null && (series.m_palette.m_listSteps != null ? series.m_palette.m_listSteps.Count : 0) > 0;
                if (usePalette)
                {
                    // The thresholds, colors and mode for this Y axis are written before Begin;
                    // the pass itself starts later, just before the error bars.
                    InitAxisYEffects(axisY, series.m_palette);
                    m_rd.CurrentEffectBegin();
                }
                // Antialiasing is turned on only for series whose line style asks for Normal
                // antialiasing.
                m_rd.EnableAntiAlias(series.m_lineStyle.m_enumAntiAliasing == LineAntialias.Normal);

                // Clipping
                RectangleF clipRect = areaBounds;
                float segmentTop;
                float segmentHeight;
                // Segment top and height are used both for stack clipping here and for building
                // the stencil clip data below.
                axisY.GetGraphSegmentTopAndHeight(out segmentTop, out segmentHeight);
                // Limiting to the stack segment applies only to Stacked and Segmented layouts. The
                // segment spans the whole graph area width, or only the X segment (when it is in the
                // list) when the border is drawn behind series. Either way it is kept inside the area bounds.
                if (series.m_bLimitYToStackSegment)
                {
                    // Limiting applies only to Stacked and Segmented layouts; in other layouts
                    // m_bLimitYToStackSegment leaves the clip unchanged.
                    if (layout == YAxesLayout.Stacked || layout == YAxesLayout.Segmented)
                    {
                        RectangleF segmentRect = default(RectangleF);
                        if (!m_viewXY.Border.m_RenderBehindSeries || !(0 <= axisX.m_segmentIndex && axisX.m_segmentIndex < axisX.m_segmentLayout.m_segments.Count))
                        {
                            segmentRect = new RectangleF(m_viewXY.m_graphAreaRectangle.Left, segmentTop, m_viewXY.m_graphAreaRectangle.Width, segmentHeight);
                        }
                        else
                        {
                            var segment = axisX.m_segmentLayout.m_segments[axisX.m_segmentIndex];
                            segmentRect = new RectangleF(segment.m_bounds.X, segmentTop, segment.m_bounds.Width, segmentHeight);
                        }
                        // After the intersection the segment can only shrink the area bounds. A
                        // segment entirely outside them gives zero width, and the series is then
                        // skipped below.
                        segmentRect.Intersect(areaBounds);
                        clipRect = segmentRect;
                    }
                }
                if (side == 0)
                {
                    int segmentCount = axisX.m_segmentLayout.m_segments.Count;
                    if (0 <= axisX.m_segmentIndex && axisX.m_segmentIndex < segmentCount)
                    {
                        var segment = axisX.m_segmentLayout.m_segments[axisX.m_segmentIndex];
                        RectangleF segmentBounds = segment.m_bounds;
                        // Series continuous over a scale break extend their segment by the break's
                        // gap. For example, bounds at X 100 and width 200 with a gap of 10 become
                        // width 210, and on a reversed axis X moves to 90 so that the gap is added
                        // on the left.
                        if (series.m_bContinuousOverScaleBreak && 0 <= segment.m_scaleBreakIndex)
                        {
                            float gap = axisX.m_listScaleBreaks[segment.m_scaleBreakIndex].m_fGap;
                            segmentBounds.Width += gap;
                            if (axisX.m_bReversed)
                            {
                                segmentBounds.X -= gap;
                            }
                        }
                        segmentBounds.Intersect(clipRect);
                        clipRect = segmentBounds;
                    }
                }
                // A series with no width left to draw is skipped. Ending the effect here pairs
                // with the Begin above, so the next series starts with a balanced effect.
                if (clipRect.Width <= 0f)
                {
                    if (usePalette)
                    {
                        m_rd.CurrentEffectEnd();
                    }
                    continue;
                }
                m_rd.SetClipRect(clipRect);

                // Clip areas via stencil
                if (series.m_clipAreaData != null)
                {
                    // The stencil is cleared with SU, FZ is drawn into it, and then the series'
                    // own clip data is cleared from it. The series, its points and its markers
                    // then draw under that stencil until it is disabled at the end of the loop.
                    m_rd.ClearStencil(SU, 0);
                    m_rd.DrawDataAsStencil(FZ);
                    object stencilData = CreateSeriesClipStencilData(series, mouseX, mouseY, segmentTop, segmentHeight);
                    m_rd.ClearDataFromStencil(stencilData);
                    // The stencil data is built for each series on every frame and disposed as
                    // soon as it has been applied.
                    Arction.RenderingEngine.DrawData.DisposeAndNull(ref stencilData);
                }

                bool showErrorBars = false;
                // Only PointLineSeries and FreeformPointLineSeries carry error bar settings, and
                // bars are drawn when X or Y errors are enabled.
                if (series is PointLineSeries)
                {
                    PointLineSeries pointLineSeries = series as PointLineSeries;
                    showErrorBars = pointLineSeries.m_errorBarSettings.m_bShowXError || pointLineSeries.m_errorBarSettings.m_bShowYError;
                }
                else if (series is FreeformPointLineSeries)
                {
                    FreeformPointLineSeries freeformSeries = series as FreeformPointLineSeries;
                    showErrorBars = freeformSeries.m_errorBarSettings.m_bShowXError || freeformSeries.m_errorBarSettings.m_bShowYError;
                }

                if (usePalette)
                {
                    m_rd.CurrentEffectBeginPass(0);
                }
                if (showErrorBars)
                {
                    // Error bars are drawn before the lines and, when a palette is used, inside
                    // the palette pass.
                    RenderErrorBars(series, side, 0f, false);
                }
                // Alpha blending is enabled for the lines and points that follow, and line
                // antialiasing follows the series' line style.
                m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.AlphaBlendEnable, true);
                m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.AntialiasedLineEnable, series.m_lineStyle.m_enumAntiAliasing == LineAntialias.Normal);

                // Lines
                int paletteIndex = series.UpdateLineColorPaletteType();
                // UpdateLineColorPaletteType returns the index of the draw-data set for the
                // current palette type; the same index selects both the line and the point draw
                // data.
                if (series.m_bVisible || renderInvisible)
                {
                    if (series.m_bLineVisible)
                    {
                        if (side == 0)
                        {
                            // In scrolling mode the line draw data is drawn directly. In other
                            // modes a static vertex buffer, when present, is drawn together with
                            // that draw data and the series' static stride.
                            if (axisX.m_enumScrollMode == XAxisScrollMode.Scrolling)
                            {
                                if (series.m_lineDrawData[paletteIndex].m_drawData.Count > 0)
                                {
                                    m_rd.DrawWithDrawData(series.m_lineDrawData[paletteIndex].m_drawData[0]);
                                }
                            }
                            else
                            {
                                object lineData = null;
                                if (series.m_lineDrawData[paletteIndex].m_drawData.Count > 0)
                                {
                                    lineData = series.m_lineDrawData[paletteIndex].m_drawData[0];
                                }
                                if (lineData != null)
                                {
                                    if (series.m_staticLineVertexBuffer != null)
                                    {
                                        m_rd.DrawWithVertexBufferData(series.m_staticLineVertexBuffer, lineData, series.m_staticGridStride);
                                    }
                                    else
                                    {
                                        m_rd.DrawWithDrawData(lineData);
                                    }
                                }
                            }
                        }
                        else if (series.m_lineDrawDataList.Count > 0)
                        {
                            // Side 1 draws the first entry of m_lineDrawDataList instead of the
                            // per-palette sets.
                            m_rd.DrawWithDrawData(series.m_lineDrawDataList[0]);
                        }
                    }
                }
                if (usePalette)
                {
                    // The pass and the effect are closed right after the lines, so points and
                    // markers draw without the palette effect.
                    m_rd.CurrentEffectEndPass();
                    m_rd.CurrentEffectEnd();
                }

                // Points
                if (series.m_bVisible || renderInvisible)
                {
                    if (series.m_bPointsVisible)
                    {
                        // A non-negative points texture id means the points were prerendered into
                        // a texture, which is drawn instead of the point draw data.
                        if (0 <= series.m_pointsTextureId)
                        {
                            Rectangle pointsRect;
                            if (side == 0)
                            {
                                // The points texture covers the intersection of the axis'
                                // rectangle for this side with the view's graph area, and its
                                // top-left corner is stored on the series.
                                pointsRect = Rectangle.Intersect(axisX.m_GraphAreaRectangleFX, m_viewXY.m_graphAreaRectangle);
                            }
                            else
                            {
                                pointsRect = Rectangle.Intersect(axisX.m_ClientRectangleFX, m_viewXY.m_graphAreaRectangle);
                            }
                            series.m_pointsTextureLocation = new PointFloat(pointsRect.X, pointsRect.Y);
                            // JU is set on each draw from whether the points texture is still
                            // alive in the renderer.
                            JU = !m_rd.IsTextureDisposed(series.m_pointsTextureId);
                            // When NV equals 9 the texture is drawn at the intersected size;
                            // otherwise it is drawn one pixel wider and taller.
                            if (NV == 9)
                            {
                                m_rd.DrawTexture(series.m_pointsTextureId, pointsRect.Left, pointsRect.Top, pointsRect.Width, pointsRect.Height);
                            }
                            else
                            {
                                m_rd.DrawTexture(series.m_pointsTextureId, pointsRect.Left, pointsRect.Top, pointsRect.Width + 1, pointsRect.Height + 1);
                            }
                        }
                        else
                        {
                            // Point antialiasing follows the point style and overrides the line
                            // setting made earlier for this series.
                            m_rd.EnableAntiAlias(series.m_pointStyle.m_bAntialiasing);
                            if (side == 0)
                            {
                                if (series.m_pointDrawData[paletteIndex].m_drawData.Count > 0)
                                {
                                    m_rd.DrawWithDrawData(series.m_pointDrawData[paletteIndex].m_drawData[0]);
                                }
                            }
                            else if (series.m_pointDrawDataList.Count > 0)
                            {
                                m_rd.DrawWithDrawData(series.m_pointDrawDataList[0]);
                            }
                        }
                    }
                }

                // Event markers are drawn for each series that got this far, after its points and
                // still under its clip rectangle and stencil.
                RenderSeriesEventMarkers(mouseX, mouseY, series, side, mouseButton);
                if (series.m_clipAreaData != null)
                {
                    // The stencil is disabled only for series that enabled it, so the next series
                    // starts without stencil clipping.
                    m_rd.DisableStencil();
                }
            }
        }

        /// <summary>
        /// Chooses the palette mode from the Y axis' scale type, its reversal and the palette type,
        /// writes the band values through InitEffect, then sets the mode and the value range and
        /// commits them to the current effect.
        /// </summary>
        private void InitAxisYEffects(AxisY axisY, ValueRangePalette palette)
        {
            // Get palette type
            PaletteMode mode = PaletteMode.MIN_TO_MAX;
            // Linear gradient palettes use MIN_TO_MAX or, on a reversed axis, MAX_TO_MIN. Other
            // gradients use the LOG variants. Non-gradient palettes use the KTB variants on every
            // scale type.
            if (axisY.m_scaleType == YAxisScaleType.Linear)
            {
                if (palette.m_type == PaletteType.Gradient)
                {
                    mode = (axisY.m_bReversed) ? PaletteMode.MAX_TO_MIN : PaletteMode.MIN_TO_MAX;
                }
                else
                {
                    mode = (axisY.m_bReversed) ? PaletteMode.MAX_TO_MIN_KTB : PaletteMode.MIN_TO_MAX_KTB;
                }
            }
            else
            {
                if (palette.m_type == PaletteType.Gradient)
                {
                    mode = (axisY.m_bReversed) ? PaletteMode.MAX_TO_MIN_LOG : PaletteMode.MIN_TO_MAX_LOG;
                }
                else
                {
                    mode = (axisY.m_bReversed) ? PaletteMode.MAX_TO_MIN_KTB : PaletteMode.MIN_TO_MAX_KTB;
                }
            }

            // With no bands the method returns before writing any effect value; the caller still
            // calls CurrentEffectBegin afterwards.
            if (palette.m_listColorBands.Count < 1)
            {
                // No steps!
                return;
            }

            // Threshold coords increment top to bottom
            InitEffect(axisY, palette, false);

            // Init palette
            m_rd.CurrentEffectSetValue("paletteType", (int)mode);
            // MinVal comes from the palette's minimum and MaxVal from the last band's maximum,
            // both converted to axis coordinates like the thresholds.
            m_rd.CurrentEffectSetValue("MinVal", axisY.GetAxisCoord(palette.m_dMinValue));
            m_rd.CurrentEffectSetValue("MaxVal", axisY.GetAxisCoord(
                palette.m_listColorBands[palette.m_listColorBands.Count - 1].m_dMaxValue));
            // The changes are committed before the caller's Begin and BeginPass, so the pass uses
            // this series' values.
            m_rd.CurrentEffectCommitChanges();
        }
        #endregion Private methods
    }
}
