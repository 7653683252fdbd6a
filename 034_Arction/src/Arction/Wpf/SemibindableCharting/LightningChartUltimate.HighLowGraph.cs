/*
 * Draws a list of high-low series onto the chart's XY view through the rendering device m_rd, as
 * part of the chart control class. One pass over the series first makes sure each palette's vertex
 * data matches its steps, and loads a single paletted effect sized for the largest palette. A
 * second pass links each series to the view, skips the ones that can't be drawn, and works out a
 * clip rectangle from the Y-axis segment and the current X viewport. It then draws the high area,
 * the fill, the low and high lines and the low and high points, in that order, using a stencil
 * where per-point colours or a mask apply. When sourcesIndex is zero the data comes from
 * per-viewport arrays with scroll shifting; otherwise it comes from the series' live lists. Each
 * series ends with hightLightRangeXY, and the method finally restores the anti-alias flag and the
 * clip rectangle it started with.
 */
namespace Arction.Wpf.SemibindableCharting
{
    #region Using

    #region System
    using System;
    using System.Drawing;
    using System.Windows;
    using System.Windows.Controls;
    using System.Collections;
    using System.Collections.Generic;	
	using System.Windows.Threading;
	using Arction.Wpf.SemibindableCharting.RenderObjects;
	using Arction.Wpf.SemibindableCharting.Views.ViewXY;
	using Arction.Wpf.SemibindableCharting.SeriesXY;
	using Arction.Wpf.SemibindableCharting.Axes;
	using Arction.RenderingEngine;
	using Arction.RenderingDefinitions;
    
    #endregion

    #endregion


    /// <summary>
    /// Chart control.
    /// </summary>
    public sealed partial class LightningChartUltimate : ContentControl, IChartNode, System.Windows.IWeakEventListener, IDisposable
    {
        #region Private helpers
        /// <summary>
        /// sourcesIndex picks both the graph region and the drawing branch, and it indexes each
        /// series' change flags. includeInvisibleSeries lets hidden series through and may swap the
        /// depth-stencil surface. mouseX and mouseY go to the stencil mask and to the range
        /// highlight. viewPortsInChart feeds the vertex-buffer choice and the highlight.
        /// </summary>
        private void DrawSeriesHighLowGraph(System.Collections.Generic.IList<HighLowSeriesBase> sources, int sourcesIndex, Arction.Wpf.SemibindableCharting.Axes.AxisX axisX, double mouseX, double mouseY, bool includeInvisibleSeries, int viewPortsInChart)
        {
            bool bRestoreAntiAliasFlag;

            // The starting anti-alias state is kept because each drawing pass below switches it
            // per series; it is put back after the loop.
            bRestoreAntiAliasFlag = m_rd.AntiAliasActive();

            RectangleF rectGraphCurrent;
            // Index 0 draws into the axis' m_rectGraphRegionXZero and any other index into
            // m_rectGraphRegionX. The same rectangle is also the limit every per-series clip
            // rectangle is intersected with.
            rectGraphCurrent = (sourcesIndex == 0)?(RectangleF)axisX.m_rectGraphRegionXZero:(RectangleF)axisX.m_rectGraphRegionX;

            // Largest palette vertex data count over all series, so one effect instance can serve
            // every series in this call.
            int iMaxNbrOfPalettedSteps = 0;
            bool bNeedPalette=false;
            int iNbrOfPalettedSteps;
            // This pass runs before any drawing and touches every series, visible or not. Example:
            // series with 3 and 5 palette steps leave the maximum at 5, so the effect is loaded
            // for 5 steps.
            for (int iSeries = 0; iSeries < sources.Count; iSeries++)
            {
                HighLowSeriesBase s=sources[iSeries];
                iNbrOfPalettedSteps = (s.m_palette.m_listSteps != null) ? s.m_palette.m_listSteps.Count : 0;
                // Regenerates the palette vertex data when it is missing or its count no longer
                // equals the step count, so the counts compared below are current.
                if (s.m_palette.m_vertexDataSet == null || iNbrOfPalettedSteps != s.m_palette.m_vertexDataSet.Count)
                    s.m_palette.RegeneratePaletteVertexDataSet();
                if (iMaxNbrOfPalettedSteps < s.m_palette.m_vertexDataSet.Count)
                    iMaxNbrOfPalettedSteps = s.m_palette.m_vertexDataSet.Count;
                // The effect is needed only if at least one series uses its palette and that
                // palette has a step; regeneration above happens either way.
                bNeedPalette |= (s.m_bUsePalette && s.m_palette != null && iNbrOfPalettedSteps > 0);
            }

            if (bNeedPalette)
            {
                // The effect is loaded and made current once for the whole call. If it fails to
                // load, nothing is drawn at all, and the clip rectangle and anti-alias flag are
                // still untouched at that point.
                m_rd.CurrentEffectSet(m_rd.LoadEffect(Arction.RenderingDefinitions.EffectFlags.VertexDiffuse, new int[] { iMaxNbrOfPalettedSteps }));
                if (!m_rd.CurrentEffectLoaded())
                    return;
                m_rd.CurrentEffectSetTechnique("VertexDiffusePalettedRender");
            }

            // Without a layout object the Y axes count as layered.
            YAxesLayout axesLayout = YAxesLayout.Layered;
            if (m_viewXY.m_axisLayout != null)
                axesLayout = m_viewXY.m_axisLayout.m_YAxesLayout;

            // Each series is handled on its own from here: clip, palette begin, drawing passes,
            // palette end and highlight.
            for (int iIndex = 0; iIndex < sources.Count; iIndex++)
            {
                HighLowSeriesBase s=sources[iIndex];
                // Linking happens before the visibility check, so hidden series still get their
                // view and graph set.
                if (s.m_viewXY == null || s.m_graphXY == null)
                    s.PerformSerieLink(m_viewXY);
                // A hidden series is drawn only when the caller asks for invisible series too.
                if ((s.m_bVisible || includeInvisibleSeries) == false)
                    continue;
                if (s.m_axisY == null || s.m_bDisposed)
                    continue;

                // This second check catches a series that is linked, but to another view than this
                // one.
                if (!s.IsLinkedTo(m_viewXY))
                    s.PerformSerieLink(m_viewXY);
                // A series whose X axis or viewport index does not exist in this view stops the
                // whole drawing with a ChartException.
                if (!m_viewXY.IsXAxisOfSeriesValid(s))
                    throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, "Does not use existing SerieX in given ViewXY.", false);
                if (!m_viewXY.IsViewPortOfSeriesValid(s))
                    throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, "Does not use existing ViewPort in given ViewXY.", false);

                // In layered layout the index is forced to 0, so the series is drawn even if its Y
                // axis is not in the view's list. In other layouts a null list or an axis not
                // found (-1) skips the series.
                int iAxisYIndex = (m_viewXY.m_listYAxes == null) ? -1 : m_viewXY.m_listYAxes.IndexOf(s.m_axisY);
                if (axesLayout == YAxesLayout.Layered)
                    iAxisYIndex = 0;
                if (iAxisYIndex < 0)
                    continue;

                // The series' own flag governs the area and fill passes, and the line styles
                // govern the two lines. The low line draws without anti-aliasing when it has no
                // style of its own.
                bool bAntialiasForSeries = s.m_bAntialias;
                bool bAntialiasForLineHigh = s.m_lineStyle.m_enumAntiAliasing == LineAntialias.Normal;
                bool bAntialiasForLineLow = false;
                if (s.m_lineStyleLow != null)
                    bAntialiasForLineLow = s.m_lineStyleLow.m_enumAntiAliasing == LineAntialias.Normal;
                // Clears the change flag for this sourcesIndex, marking the series' draw data as
                // used by this draw.
                s.m_aHasPointsChangedSinceLastDrawdataUpdate[sourcesIndex] = false;
                // When set, scrolling mode shifts existing draw data with ShiftDataX instead of
                // recombining it with CombineDrawData.
                bool scrollModeScrolling = s.m_bSweepingGapAdded;

                float fThisGraphSegmentTop;
                float fThisGraphSegmentHeight;
                // The segment top and height serve both the clip limit below and the stencil mask
                // preparation.
                s.m_axisY.GetGraphSegmentTopAndHeight(out fThisGraphSegmentTop, out fThisGraphSegmentHeight);

                RectangleF rectGraphCurrentSerie = rectGraphCurrent;
                // Limiting to the stack segment works only in stacked or segmented layout. The
                // intersection keeps a segment that reaches outside the graph inside it. Example:
                // graph top 50 and height 400, segment top 300 and height 200, give a clip
                // rectangle with top 300 and height 150.
                if (s.m_bLimitYToStackSegment)
                {
                    if (axesLayout == YAxesLayout.Stacked || axesLayout == YAxesLayout.Segmented)
                    {
                        RectangleF rectGraphCurrentAndThisYAxis = new RectangleF(rectGraphCurrent.Left, fThisGraphSegmentTop, rectGraphCurrent.Width, fThisGraphSegmentHeight);
                        rectGraphCurrentAndThisYAxis.Intersect(rectGraphCurrent);
                        rectGraphCurrentSerie = rectGraphCurrentAndThisYAxis;
                    }
                }

                // For index 0 with a split X axis and a valid current viewport, the viewport's
                // rectangle replaces the series rectangle, including any segment limit set above.
                if (sourcesIndex == 0 && axisX.IsSplitted(sourcesIndex) && 0 <= axisX.m_currViewPort && axisX.m_currViewPort < axisX.m_viewPortSetting.m_listViewPorts.Count)
                {
                    AxisX.FrameOfOneViewPort tSrc = axisX.m_viewPortSetting.m_listViewPorts[axisX.m_currViewPort];
                    RectangleF tTarget=tSrc.m_rectGraphForThisViewPort;
                    // A series drawn continuously over a scale break widens its viewport by the
                    // break gap so the line reaches into the gap. On a reversed axis the extension
                    // goes to the left. Example: X 100, width 200 and gap 10 on a reversed axis
                    // become X 90 and width 210.
                    if (s.m_bContinuousOverScaleBreak && 0 <= tSrc.m_scaleBreakArrayIndex)
                    {
                        float fSegmentSize = axisX.m_scaleBreakSegments[tSrc.m_scaleBreakArrayIndex].m_fGap;
                        tTarget.Width += fSegmentSize;
                        if(axisX.m_bReversed)
                            tTarget.X-=fSegmentSize;
                    }
                    else if (axisX.m_bReversed)
                        tTarget.Width -= 0.5f;

                    // The viewport rectangle is cut to the graph region. If less than one pixel of
                    // width is left, the call ends here and later series in the list are not
                    // drawn.
                    tTarget.Intersect(rectGraphCurrent);
                    if (tTarget.Width < 1)
                        return;
                    rectGraphCurrentSerie = tTarget;
                }

                m_rd.SetClipRect(rectGraphCurrentSerie);

                // The paletted effect is begun per series and ended after the area and fill
                // passes. Lines and points are therefore drawn outside the effect.
                if (s.m_bUsePalette && s.m_palette != null)
                {
                    if ((s.m_palette.m_listSteps != null ? s.m_palette.m_listSteps.Count : 0) > 0)
                    {
                        SetPaletteRect(s.m_axisY, s.m_palette);
                        m_rd.CurrentEffectBegin();
                        m_rd.CurrentEffectBeginPass(0);
                    }
                }

                // Index 0 reads the per-viewport arrays (m_aaHigh, m_aaHighFill, m_aaHighLine,
                // m_aaLowLine, m_aaLow, m_aaHighPoints) at this series' viewport index.
                if (sourcesIndex == 0)
                {
                    //High
                    object combPointsForStencilComponentsVisibleHigh = null;
                    int viewportIndex = s.ViewportIndex();
                    // Scrolling mode always produces data, either shifted or combined with the
                    // shift amount. Other modes combine only when the list has entries and apply
                    // no shift.
                    if (axisX.m_enumScrollMode == XAxisScrollMode.Scrolling)
                    {
                        if (scrollModeScrolling)
                            combPointsForStencilComponentsVisibleHigh = m_rd.ShiftDataX(s.m_aaHigh[viewportIndex].m_listDrawData, s.m_dShiftedXUnitsAmount);
                        else
                            combPointsForStencilComponentsVisibleHigh = m_rd.CombineDrawData(s.m_aaHigh[viewportIndex].m_listDrawData, s.m_dShiftedXUnitsAmount, true);
                    }
                    else
                    {
                        if (s.m_aaHigh[viewportIndex].m_listDrawData.Count > 0)
                            combPointsForStencilComponentsVisibleHigh = m_rd.CombineDrawData(s.m_aaHigh[viewportIndex].m_listDrawData, false, true);
                    }

                    ///////////////////////////////////////////////////////////
                    object stencilData = null;
                    if (s.m_stencilMaskData != null)
                    {
                        stencilData = PrepareStencilMaskData(s, mouseX, mouseY, fThisGraphSegmentTop, fThisGraphSegmentHeight);
                    }
                    // Per-point colours on either the high or the low side send both the area and
                    // the fill through the stencil path.
                    bool stencilPerPointRequired = s.m_bPerPointColorsHigh || s.m_bPerPointColorsLow;
                    ///////////////////////////////////////////////////////////

                    //draw high lines.
                    if (combPointsForStencilComponentsVisibleHigh != null)
                    {
                        // The combined result is stored back on the viewport entry before it is
                        // drawn.
                        s.m_aaHigh[viewportIndex].SetCurrentDrawDataComponentsFromCombined(combPointsForStencilComponentsVisibleHigh);
                        m_rd.EnableAntiAlias(bAntialiasForSeries);
                        object depthStencilSurface=null;
                        if (!stencilPerPointRequired)
                        {
                            m_rd.DrawWithDrawData(combPointsForStencilComponentsVisibleHigh);
                        }
                        else
                        {
                            // An auxiliary depth-stencil surface is used only when invisible
                            // series are included and the device reports it needs one. The
                            // previous surface is set back afterwards and then disposed.
                            bool replaceCurrentDepthAndStencilSurfaces = includeInvisibleSeries && m_rd.StencilTestOnRenderTargetTextureNeedsDepthStencilSurface();
                            if (replaceCurrentDepthAndStencilSurfaces)
                            {
                                depthStencilSurface = m_rd.GetDepthStencilSurface();
                                m_rd.EnableAuxDepthStencilSurface();
                            }

                            //Write to stencil temporarily.
                            m_rd.ClearStencil(SU, 0);
                            // Order matters here. The stencil is cleared, the area's shape is
                            // written into it, and the mask is cut out of it. Only then does
                            // render_HighLow_Per_Point colour the points inside what remains;
                            // false selects the area pass and true the fill pass.
                            m_rd.DrawDataAsStencil(combPointsForStencilComponentsVisibleHigh);
                            if (stencilData != null)
                                m_rd.ClearDataFromStencil(stencilData);

                            render_HighLow_Per_Point(s, false);

                            if (replaceCurrentDepthAndStencilSurfaces)
                                m_rd.SetDepthStencilSurface(depthStencilSurface);
                            // The surface fetched by GetDepthStencilSurface is released once it
                            // has been set back.
                            if (depthStencilSurface!=null)
                                m_rd.DisposeSurface(depthStencilSurface);
                        }

                        combPointsForStencilComponentsVisibleHigh = null;
                    }
                    // The stencil is turned off after the area whenever the per-point path could
                    // have enabled it, even if no area data existed.
                    if (stencilPerPointRequired)
                        m_rd.DisableStencil();

                    object combPointsForStencilComponentsFilledHigh = null;
                    // Fill data is combined with the shift amount in scrolling mode, never with
                    // ShiftDataX. A series with an empty fill array skips the fill.
                    if (axisX.m_enumScrollMode == XAxisScrollMode.Scrolling && 0 < s.m_aaHighFill.Count)
                    {
                        combPointsForStencilComponentsFilledHigh = m_rd.CombineDrawData(s.m_aaHighFill[viewportIndex].m_listDrawData, s.m_dShiftedXUnitsAmount, true);
                    }
                    else
                    {
                        if (s.m_aaHighFill.Count > 0)
                            combPointsForStencilComponentsFilledHigh = m_rd.CombineDrawData(s.m_aaHighFill[viewportIndex].m_listDrawData, false, true);
                    }

                    if (combPointsForStencilComponentsFilledHigh != null)
                    {
                        s.m_aaHighFill[viewportIndex].SetCurrentDrawDataComponentsFromCombined(combPointsForStencilComponentsFilledHigh);
                        m_rd.EnableAntiAlias(bAntialiasForSeries);
                        object depthStencilSurface=null;
                        if (!stencilPerPointRequired)
                        {
                            m_rd.DrawWithDrawData(combPointsForStencilComponentsFilledHigh);
                        }
                        else
                        {
                            bool replaceCurrentDepthAndStencilSurfaces = includeInvisibleSeries && m_rd.StencilTestOnRenderTargetTextureNeedsDepthStencilSurface();
                            if (replaceCurrentDepthAndStencilSurfaces)
                            {
                                depthStencilSurface = m_rd.GetDepthStencilSurface();
                                m_rd.EnableAuxDepthStencilSurface();
                            }

                            //Write to stencil temporarily.
                            m_rd.ClearStencil(SU, 0);
                            m_rd.DrawDataAsStencil(combPointsForStencilComponentsFilledHigh);
                            if (stencilData != null)
                                m_rd.ClearDataFromStencil(stencilData);

                            render_HighLow_Per_Point(s, true);

                            if (replaceCurrentDepthAndStencilSurfaces)
                                m_rd.SetDepthStencilSurface(depthStencilSurface);
                            if (depthStencilSurface!=null)
                                m_rd.DisposeSurface(depthStencilSurface);
                        }

                        combPointsForStencilComponentsFilledHigh = null;
                    }
                    if (s.m_bUsePalette && s.m_palette != null)
                    {
                        if ((s.m_palette.m_listSteps != null ? s.m_palette.m_listSteps.Count : 0) > 0)
                        {
                            m_rd.CurrentEffectEndPass();
                            m_rd.CurrentEffectEnd();
                        }
                    }

                    if (stencilPerPointRequired)
                        m_rd.DisableStencil();
                    ///////////////////////////////////////////////////////////


                    if ((s.m_bLineVisible && 0 < s.m_aaHighLine.Count && 0 < s.m_aaHighLine[viewportIndex].m_listDrawData.Count) || (s.m_bLineVisibleLow && 0 < s.m_aaLowLine.Count && 0 < s.m_aaLowLine[viewportIndex].m_listDrawData.Count))
                    {
                        if (axisX.m_enumScrollMode == XAxisScrollMode.Scrolling)
                        {
                            // The low line is drawn before the high line, so the high line lands
                            // on top. The variable named for the high data carries the low line
                            // here.
                            if (0 < s.m_aaLowLine.Count)
                            {
                                if (scrollModeScrolling)
                                    combPointsForStencilComponentsVisibleHigh = m_rd.ShiftDataX(s.m_aaLowLine[viewportIndex].m_listDrawData, s.m_dShiftedXUnitsAmount);
                                else
                                    combPointsForStencilComponentsVisibleHigh = m_rd.CombineDrawData(s.m_aaLowLine[viewportIndex].m_listDrawData, s.m_dShiftedXUnitsAmount, true);
                                // Before the lines, the stencil is rebuilt with the mask cut out,
                                // so lines are clipped the same way as the area.
                                if (stencilData != null)
                                {
                                    m_rd.ClearStencil(SU, 0);
                                    m_rd.DrawDataAsStencil(FZ);
                                    m_rd.ClearDataFromStencil(stencilData);
                                }
                                if (combPointsForStencilComponentsVisibleHigh != null)
                                {
                                    s.m_aaLowLine[viewportIndex].SetCurrentDrawDataComponentsFromCombined(combPointsForStencilComponentsVisibleHigh);
                                    m_rd.EnableAntiAlias(bAntialiasForLineLow);
                                    m_rd.DrawWithDrawData(combPointsForStencilComponentsVisibleHigh);
                                    combPointsForStencilComponentsVisibleHigh = null;
                                }
                            }
                            if (0 < s.m_aaHighLine.Count)
                            {
                                if (scrollModeScrolling)
                                    combPointsForStencilComponentsVisibleHigh = m_rd.ShiftDataX(s.m_aaHighLine[viewportIndex].m_listDrawData, s.m_dShiftedXUnitsAmount);
                                else
                                    combPointsForStencilComponentsVisibleHigh = m_rd.CombineDrawData(s.m_aaHighLine[viewportIndex].m_listDrawData, s.m_dShiftedXUnitsAmount, true);

                                if (combPointsForStencilComponentsVisibleHigh != null)
                                {
                                    s.m_aaHighLine[viewportIndex].SetCurrentDrawDataComponentsFromCombined(combPointsForStencilComponentsVisibleHigh);
                                    m_rd.EnableAntiAlias(bAntialiasForLineHigh);
                                    m_rd.DrawWithDrawData(combPointsForStencilComponentsVisibleHigh);
                                    combPointsForStencilComponentsVisibleHigh = null;
                                }
                            }
                            // The stencil is only turned off if the mask enabled it for the lines.
                            if (stencilData != null)
                                m_rd.DisableStencil();
                        }
                        else
                        {
                            // Vertex buffers are used only for a solid pattern in sweeping mode
                            // with more than one viewport. The low line follows this choice too,
                            // although the test reads the high line's style.
                            bool useVertexBufferIfAvailable = (s.m_lineStyle.m_enumPattern == LinePattern.Solid && (axisX.m_enumScrollMode == XAxisScrollMode.Sweeping && viewPortsInChart > 1));
                            object lowSingleDrawDataComponent=null;
                            if(s.m_aaLowLine!=null && 0<s.m_aaLowLine.Count && 0<s.m_aaLowLine[viewportIndex].m_listDrawData.Count)
                            {
                                combPointsForStencilComponentsVisibleHigh = m_rd.CombineDrawData(s.m_aaLowLine[viewportIndex].m_listDrawData, false, true);
                                if (combPointsForStencilComponentsVisibleHigh != null)
                                    s.m_aaLowLine[viewportIndex].SetCurrentDrawDataComponentsFromCombined(combPointsForStencilComponentsVisibleHigh);

                                // Only the entry at index 0, read after the combined data has been
                                // set back, is drawn for the low line.
                                lowSingleDrawDataComponent = s.m_aaLowLine[viewportIndex].m_listDrawData[0];
                            }
                            if (useVertexBufferIfAvailable && lowSingleDrawDataComponent!=null)
                            {
                                // Data too big for a vertex buffer falls back to direct drawing
                                // and releases the series' cached low-line buffer.
                                if (m_rd.IsDrawDataTooBigForVertexBuffer(lowSingleDrawDataComponent))
                                {
                                    useVertexBufferIfAvailable = false;
                                    if (s.m_vertexBufferLowLineData != null)
                                    {
                                        m_rd.DisposeVertexBuffer(ref s.m_vertexBufferLowLineData);
                                        s.m_vertexBufferLowLineData = null;
                                    }

                                }
                                if (0 < s.m_aaLowLine[viewportIndex].m_listDrawData.Count)
                                    s.m_vertexBufferLowLineData = m_rd.StoreVertexBufferDataFromVertices(s.m_vertexBufferLowLineData, lowSingleDrawDataComponent, true, out s.m_iNbrOfVertexPresentInVertexBufferLineData);
                            }

                            if (stencilData != null)
                            {
                                m_rd.ClearStencil(SU, 0);
                                m_rd.DrawDataAsStencil(FZ);
                                m_rd.ClearDataFromStencil(stencilData);
                            }
                            if (lowSingleDrawDataComponent != null)
                            {
                                m_rd.EnableAntiAlias(bAntialiasForLineLow);
                                if (useVertexBufferIfAvailable)
                                    m_rd.DrawWithVertexBufferData(s.m_vertexBufferLowLineData, lowSingleDrawDataComponent, s.m_iNbrOfVertexPresentInVertexBufferLineData);
                                else
                                    m_rd.DrawWithDrawData(lowSingleDrawDataComponent);
                            }

                            // Both locals are reset so that low-line data is never drawn as the
                            // high line when the high array is empty.
                            combPointsForStencilComponentsVisibleHigh = null;
                            lowSingleDrawDataComponent = null;
                            if (0 < s.m_aaHighLine.Count && 0 < s.m_aaHighLine[viewportIndex].m_listDrawData.Count)
                            {
                                combPointsForStencilComponentsVisibleHigh = m_rd.CombineDrawData(s.m_aaHighLine[viewportIndex].m_listDrawData, false, true);
                                if (combPointsForStencilComponentsVisibleHigh != null)
                                    s.m_aaHighLine[viewportIndex].SetCurrentDrawDataComponentsFromCombined(combPointsForStencilComponentsVisibleHigh);
                            }
                            if (0 < s.m_aaHighLine.Count && 0 < s.m_aaHighLine[viewportIndex].m_listDrawData.Count)
                                lowSingleDrawDataComponent = s.m_aaHighLine[viewportIndex].m_listDrawData[0];

                            if (useVertexBufferIfAvailable)
                            {
                                // The same size check as for the low line; an oversize high line
                                // releases its cached buffer and is drawn directly.
                                if (m_rd.IsDrawDataTooBigForVertexBuffer(lowSingleDrawDataComponent))
                                {
                                    useVertexBufferIfAvailable = false;
                                    if (s.m_vertexBufferHighLineData != null)
                                    {
                                        m_rd.DisposeVertexBuffer(ref s.m_vertexBufferHighLineData);
                                        s.m_vertexBufferHighLineData = null;
                                    }
                                }
                                if (0 < s.m_aaHighLine[viewportIndex].m_listDrawData.Count)
                                    s.m_vertexBufferHighLineData = m_rd.StoreVertexBufferDataFromVertices(s.m_vertexBufferHighLineData, lowSingleDrawDataComponent, true, out s.m_iNbrOfVertexPresentInVertexBufferLineData);
                            }

                            if (lowSingleDrawDataComponent != null)
                            {
                                m_rd.EnableAntiAlias(bAntialiasForLineHigh);
                                if (useVertexBufferIfAvailable)
                                    m_rd.DrawWithVertexBufferData(s.m_vertexBufferHighLineData, lowSingleDrawDataComponent, s.m_iNbrOfVertexPresentInVertexBufferLineData);
                                else
                                    m_rd.DrawWithDrawData(lowSingleDrawDataComponent);
                            }

                            if (stencilData != null)
                                m_rd.DisableStencil();
                        }
                    }

                    // Points use m_dShiftedXUnitsAmountLow for both the low and the high point
                    // data, not the shift used by the area and lines.
                    if (s.m_bPointsVisibleLow || s.m_bPointsVisibleHigh)
                    {
                        object combPointsForStencilComponentsVisibleLow = null;
                        combPointsForStencilComponentsVisibleHigh = null;

                        if (axisX.m_enumScrollMode == XAxisScrollMode.Scrolling)
                        {
                            if (scrollModeScrolling)
                            {
                                if (s.m_bPointsVisibleLow && 0 < s.m_aaLow.Count)
                                    combPointsForStencilComponentsVisibleLow = m_rd.ShiftDataX(s.m_aaLow[viewportIndex].m_listDrawData, s.m_dShiftedXUnitsAmountLow);
                                if (s.m_bPointsVisibleHigh && 0 < s.m_aaHighPoints.Count)
                                    combPointsForStencilComponentsVisibleHigh = m_rd.ShiftDataX(s.m_aaHighPoints[viewportIndex].m_listDrawData, s.m_dShiftedXUnitsAmountLow);
                            }
                            else
                            {
                                if (s.m_bPointsVisibleLow && 0 < s.m_aaLow.Count)
                                    combPointsForStencilComponentsVisibleLow = m_rd.CombineDrawData(s.m_aaLow[viewportIndex].m_listDrawData, s.m_dShiftedXUnitsAmountLow, true);
                                if (s.m_bPointsVisibleHigh && 0 < s.m_aaHighPoints.Count)
                                    combPointsForStencilComponentsVisibleHigh = m_rd.CombineDrawData(s.m_aaHighPoints[viewportIndex].m_listDrawData, s.m_dShiftedXUnitsAmountLow, true);
                            }
                        }
                        else
                        {
                            if (s.m_bPointsVisibleLow && 0 < s.m_aaLow.Count)
                                combPointsForStencilComponentsVisibleLow = m_rd.CombineDrawData(s.m_aaLow[viewportIndex].m_listDrawData, false, true);
                            if (s.m_bPointsVisibleHigh && 0 < s.m_aaHighPoints.Count)
                                combPointsForStencilComponentsVisibleHigh = m_rd.CombineDrawData(s.m_aaHighPoints[viewportIndex].m_listDrawData, false, true);
                        }

                        // Low points take anti-aliasing from the low point style. High points take
                        // it from the high style, else from the general point style, else keep the
                        // setting already active.
                        if (s.m_pointStyleLow != null)
                            m_rd.EnableAntiAlias(s.m_pointStyleLow.m_bAntialiasing);
                        if (stencilData != null)
                        {
                            m_rd.ClearStencil(SU, 0);
                            m_rd.DrawDataAsStencil(FZ);
                            m_rd.ClearDataFromStencil(stencilData);
                        }

                        //draw low
                        if (combPointsForStencilComponentsVisibleLow != null)
                        {
                            s.m_aaLow[viewportIndex].SetCurrentDrawDataComponentsFromCombined(combPointsForStencilComponentsVisibleLow);
                            m_rd.DrawWithDrawData(combPointsForStencilComponentsVisibleLow);
                        }

                        if (s.m_pointStyleHigh != null)
                            m_rd.EnableAntiAlias(s.m_pointStyleHigh.m_bAntialiasing);
                        else if (s.m_pointStyle != null)
                            m_rd.EnableAntiAlias(s.m_pointStyle.m_bAntialiasing);

                        //draw high
                        if (combPointsForStencilComponentsVisibleHigh != null)
                        {
                            s.m_aaHighPoints[viewportIndex].SetCurrentDrawDataComponentsFromCombined(combPointsForStencilComponentsVisibleHigh);
                            m_rd.DrawWithDrawData(combPointsForStencilComponentsVisibleHigh);
                        }

                        if (stencilData != null)
                            m_rd.DisableStencil();
                    }
                    // The mask built for this series is disposed after all of its passes.
                    Arction.RenderingEngine.DrawData.Dispose(stencilData);
                }
                else
                {
                    ///////////////////////////////////////////////////////////
                    object stencilData = null;
                    if (s.m_stencilMaskData != null)
                    {
                        stencilData = PrepareStencilMaskData(s, mouseX, mouseY, fThisGraphSegmentTop, fThisGraphSegmentHeight);
                    }
                    ///////////////////////////////////////////////////////////

                    object combPointsComponents = null;

                    //High
                    combPointsComponents = null;
                    combPointsComponents = m_rd.CombineDrawData(s.m_dLiveHigh, false, true);
                    if (combPointsComponents != null)
                    {
                        // Each combined result is appended to the list it was built from.
                        s.m_dLiveHigh.Add(combPointsComponents);
                        m_rd.EnableAntiAlias(bAntialiasForSeries);
                        m_rd.ClearStencil(SU, 0);
                        m_rd.DrawDataAsStencil(combPointsComponents);

                        if (stencilData != null)
                            m_rd.ClearDataFromStencil(stencilData);

                        render_HighLow_Per_Point(s, false);
                    }


                    combPointsComponents = m_rd.CombineDrawData(s.m_dLiveHighArea, false, true);
                    if (combPointsComponents != null)
                    {
                        s.m_dLiveHighArea.Add(combPointsComponents);
                        m_rd.EnableAntiAlias(bAntialiasForSeries);
                        m_rd.ClearStencil(SU, 0);
                        m_rd.DrawDataAsStencil(combPointsComponents);

                        if (stencilData != null)
                            m_rd.ClearDataFromStencil(stencilData);
                        render_HighLow_Per_Point(s, true);
                    }
                    if (s.m_bUsePalette && s.m_palette != null)
                    {
                        if ((s.m_palette.m_listSteps != null ? s.m_palette.m_listSteps.Count : 0) > 0)
                        {
                            m_rd.CurrentEffectEndPass();
                            m_rd.CurrentEffectEnd();
                        }
                    }

                    // The stencil is turned off unconditionally after the live area and fill
                    // passes.
                    m_rd.DisableStencil();

                    // As in the other branch, the low line is drawn first and the high line over
                    // it, once either line qualifies.
                    if ((s.m_bLineVisible && 0 < s.m_dLiveHighLine.Count) || (s.m_bLineVisibleLow && 0 < s.m_dLiveLowLine.Count))
                    {
                        combPointsComponents = m_rd.CombineDrawData(s.m_dLiveLowLine, false, true);
                        if (stencilData != null)
                        {
                            m_rd.ClearStencil(SU, 0);
                            m_rd.DrawDataAsStencil(FZ);
                            m_rd.ClearDataFromStencil(stencilData);
                        }

                        if (combPointsComponents != null)
                        {
                            s.m_dLiveLowLine.Add(combPointsComponents);
                            m_rd.EnableAntiAlias(bAntialiasForLineLow);
                            m_rd.DrawWithDrawData(combPointsComponents);
                        }

                        combPointsComponents = m_rd.CombineDrawData(s.m_dLiveHighLine, false, true);
                        if (combPointsComponents != null)
                        {
                            s.m_dLiveHighLine.Add(combPointsComponents);
                            m_rd.EnableAntiAlias(bAntialiasForLineHigh);
                            m_rd.DrawWithDrawData(combPointsComponents);
                        }
                        if (stencilData != null)
                            m_rd.DisableStencil();
                    }

                    // Points come from the two highlighting index lists. Their anti-aliasing is
                    // read directly from the low and high point styles, with no fallback style
                    // here.
                    if (s.m_bPointsVisibleLow || s.m_bPointsVisibleHigh)
                    {
                        if (stencilData != null)
                        {
                            m_rd.ClearStencil(SU, 0);
                            m_rd.DrawDataAsStencil(FZ);
                            m_rd.ClearDataFromStencil(stencilData);
                        }

                        combPointsComponents = m_rd.CombineDrawData(s.m_listHightlightingIndicesLow, false, true);
                        if (combPointsComponents != null)
                        {
                            s.m_listHightlightingIndicesLow.Add(combPointsComponents);
                            m_rd.EnableAntiAlias(s.m_pointStyleLow.m_bAntialiasing);
                            m_rd.DrawWithDrawData(combPointsComponents);
                        }

                        object combPointsComponentsHigh = m_rd.CombineDrawData(s.m_listHightlightingIndicesHigh, false, true);
                        if (combPointsComponentsHigh != null)
                        {
                            s.m_listHightlightingIndicesHigh.Add(combPointsComponentsHigh);

                            m_rd.EnableAntiAlias(s.m_pointStyleHigh.m_bAntialiasing);
                            m_rd.DrawWithDrawData(combPointsComponentsHigh);
                        }

                        if (stencilData != null)
                            m_rd.DisableStencil();
                    }
                    Arction.RenderingEngine.DrawData.Dispose(stencilData);
                }

                // The range highlight runs for every series that reached this point, in both
                // branches.
                hightLightRangeXY(mouseX, mouseY, s, sourcesIndex, viewPortsInChart);
            } //foreach Serie
            // The caller's anti-alias state comes back, and the clip is reset to the whole graph
            // region rather than the last series' rectangle.
            m_rd.EnableAntiAlias(bRestoreAntiAliasFlag);
            m_rd.SetClipRect(rectGraphCurrent);
        }
        #endregion Private helpers

    }

}
