/*
 * Draws the intensity series attached to one X axis, including grid and mesh series, into the
 * chart's render device for one of two render phases. DrawIntensitySeriesForAxisX first filters
 * the series and loads one coloring effect sized to the largest visible palette. Then, for each
 * series it can draw, it sets a clip, builds a stencil with DrawAdditiveStencil followed by
 * DrawSubtractiveStencil, and rebuilds cached geometry when needed. After that it draws fill
 * passes, the mouse-over highlight, the wireframe, contour lines with label cut-outs and a contour
 * box. All steps share the state of m_rd: current effect, clip rectangle, stencil, anti-aliasing
 * and culling. The two stencil helpers must run in that order, because the subtractive one acts on
 * what the additive one produced.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Controls;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.Wpf.SemibindableCharting.Maps;
using Arction.Wpf.SemibindableCharting.SeriesXY;

namespace Arction.Wpf.SemibindableCharting
{
    public sealed partial class LightningChartUltimate : ContentControl, System.Windows.IWeakEventListener, IChartNode, A.A, IDisposable
    {
        #region private fields

        #region WINFORMS 2

        /// <summary>
        /// Draws every intensity series whose resolved X axis is axisX, for render phase 0 or 1.
        /// Each phase uses its own cached draw data on the series: phase 0 reads indexed lists such
        /// as KPB, MPB and OPB, and phase 1 reads single objects such as LPB, NPB and PPB.
        /// bForceUpdate marks the phase's cache for rebuilding before drawing. On every path that
        /// gets past the early returns, culling ends at Counterclockwise.
        /// </summary>
        private void DrawIntensitySeriesForAxisX(Arction.Wpf.SemibindableCharting.Axes.AxisX axisX, double dViewWidth, double dViewHeight, int iRenderPhase, double dValue, int iValue, bool bForceUpdate)
        {
            // A zero in entry 8 of _featureNumbers turns this whole drawing path off before any
            // renderer state is touched.
            if (_featureNumbers[8] == 0) { return; }
            if (m_rd == null || m_viewXY == null) { return; }
            // Any phase other than 0 or 1 is ignored, because FPB is indexed by phase and the
            // cache checks below know only these two phases.
            if (iRenderPhase < 0 || iRenderPhase > 1) { return; }
            IList<IntensitySeriesBase> listIntensitySeries = m_viewXY.GetIntensitySeriesOfAxisX(axisX);
            if (listIntensitySeries.Count < 1) { return; }
            // The visibility scan runs first, so no effect is loaded and no renderer state changes
            // when every series on this axis is hidden.
            bool bVisibleFound = false;
            foreach (IntensitySeriesBase intensitySeries in listIntensitySeries)
            {
                if (intensitySeries.m_bVisible)
                {
                    bVisibleFound = true;
                    break;
                }
            }
            if (!bVisibleFound) { return; }
            float fAxisSegmentTop, fAxisSegmentHeight;


            //[ COLOR MESH ] Prepare special RenderingEngine effect
            #region Try to load render engine special Effect

            int iPaletteSteps = 0;
            // One coloring effect is shared by all series on this axis, so it is sized for the
            // largest palette. If visible series have 4 and 12 palette steps, iPaletteSteps ends
            // at 12 and the effect is loaded once with 12. Series with no palette, or with an
            // empty step list, add nothing to the count and never ask for the effect.
            bool bSpecialEffectNeeded = false;
            foreach (IntensitySeriesBase intensitySeries in listIntensitySeries)
            {
                if (intensitySeries.m_bVisible)
                {
                    if (intensitySeries.m_palette != null)
                    {
                        if (intensitySeries.m_palette.m_listSteps != null)
                        {
                            int iTmp = intensitySeries.m_palette.m_listSteps.Count;
                            if (iTmp >= 1)
                            {
                                if (iTmp > iPaletteSteps) { iPaletteSteps = iTmp; }

                                // XDC runs with the view only when F or H is null, and it runs
                                // before ZYD is asked, so the effect decision below sees a series
                                // that has been through that call.
                                if (intensitySeries.F == null || intensitySeries.H == null) { intensitySeries.XDC(m_viewXY); }

                                // bSpecialEffectNeeded becomes true if any counted series answers
                                // true from ZYD. Otherwise specialEffect stays null and LoadEffect
                                // is never called.
                                if (intensitySeries.ZYD())
                                {
                                    bSpecialEffectNeeded = true;
                                }
                            }
                        }
                    }
                }
            }
            object specialEffect = null;
            if (bSpecialEffectNeeded)
            {
                // The palette step count is the only size value given to LoadEffect, so every
                // series that uses the effect has at most iPaletteSteps steps.
                specialEffect = m_rd.LoadEffect(EffectFlags.Coloring, new int[1] { iPaletteSteps });
            }

            #endregion


            // bTmp is passed by reference to HWD for each series, and a true value after that call
            // makes the series skip drawing.
            bool bTmp = false;
            RectangleF tmpRectF;
            // The chart's clip rectangle is read once and used as the base for each series' clip,
            // so narrowing the clip for one series does not carry into the next.
            RectangleF clipRect = m_rd.GetClipRect();
            // Without an axis layout object the Y axes are treated as Layered, and that layout
            // never limits a series to its stack segment.
            YAxesLayout yAxesLayout = YAxesLayout.Layered;
            if (m_viewXY.m_axisLayout != null) { yAxesLayout = m_viewXY.m_axisLayout.m_YAxesLayout; }
            foreach (IntensitySeriesBase intensitySeries in listIntensitySeries)
            {
                // Series flagged with m_intensityGridIsTooBig are left out completely, including
                // their stencil and contour drawing.
                if (!intensitySeries.m_intensityGridIsTooBig)
                {
                    int iCountYAxes = (m_viewXY.m_listYAxes != null ? m_viewXY.m_listYAxes.Count : 0);
                    // An assigned Y axis index past the end of the list is reset to 0 on the
                    // series itself, so the change persists. With an empty Y axis list the index
                    // becomes 0, and if NB is still unset, the lookup below skips the series.
                    if (iCountYAxes <= intensitySeries.m_iAssignYAxisIndex) { intensitySeries.m_iAssignYAxisIndex = 0; }
                    if (intensitySeries.m_iAssignYAxisIndex >= 0 && intensitySeries.m_iAssignXAxisIndex >= 0)
                    {
                        intensitySeries.HWD(ref bTmp);
                        if (intensitySeries.m_bVisible && !bTmp)
                        {
                            //[ COLOR MESH ] PART1/2 "alternative" render effect if necessary
                            #region Set render engine effect

                            bool bUseSpecialEffect;
                            // A series that ZYD marks uses the shared coloring effect, and it is
                            // skipped if that effect did not load rather than drawn without it.
                            // Every other series sets the current effect to null, so an earlier
                            // series' effect is not left active.
                            if (intensitySeries.ZYD())
                            {
                                bUseSpecialEffect = true;
                                m_rd.CurrentEffectSet(specialEffect);
                                if (!m_rd.CurrentEffectLoaded())
                                {
                                    continue;
                                }
                            }
                            else
                            {
                                bUseSpecialEffect = false;
                                m_rd.CurrentEffectSet(null);
                            }

                            #endregion

                            // NB and MB are filled lazily from the view's Y and X axis lists using
                            // the assigned indexes. An index that is negative or past its list
                            // skips the series for this call and leaves the field null, so the
                            // lookup is tried again on the next call.
                            if (intensitySeries.NB == null)
                            {
                                if (intensitySeries.m_iAssignYAxisIndex < 0 || iCountYAxes <= intensitySeries.m_iAssignYAxisIndex) { continue; }
                                else { intensitySeries.NB = m_viewXY.m_listYAxes[intensitySeries.m_iAssignYAxisIndex]; }
                            }
                            if (intensitySeries.MB == null)
                            {
                                if (intensitySeries.m_iAssignXAxisIndex < 0) { continue; }
                                if ((m_viewXY.m_listXAxes != null ? m_viewXY.m_listXAxes.Count : 0) <= intensitySeries.m_iAssignXAxisIndex) { continue; }
                                else { intensitySeries.MB = m_viewXY.m_listXAxes[intensitySeries.m_iAssignXAxisIndex]; }
                            }
                            // Series whose resolved X axis is a different object from axisX are
                            // not drawn in this call, even though their axis fields were resolved
                            // above.
                            if (axisX == intensitySeries.MB)
                            {
                                #region set clipping

                                // The Y axis segment bounds are needed both for the stack-segment
                                // clip and for CGD below, so they are read even when the clip is
                                // not narrowed.
                                intensitySeries.NB.GetGraphSegmentTopAndHeight(out fAxisSegmentTop, out fAxisSegmentHeight);

                                tmpRectF = clipRect;
                                // In Stacked or Segmented layouts, a series limited to its stack
                                // segment is clipped to the horizontal band of its Y axis segment.
                                // With a clip of (0, 0, 800, 600) and a segment with top 200 and
                                // height 150, the band is (0, 200, 800, 150). The Intersect keeps
                                // the band inside the chart clip when the segment reaches past it.
                                if (intensitySeries.m_bLimitYToStackSegment)
                                {
                                    if ((yAxesLayout == YAxesLayout.Stacked) || (yAxesLayout == YAxesLayout.Segmented))
                                    {
                                        tmpRectF = new System.Drawing.RectangleF(clipRect.Left, fAxisSegmentTop, clipRect.Width, fAxisSegmentHeight);
                                        tmpRectF.Intersect(clipRect);
                                    }
                                }

                                #endregion

                                //[XYZ 2D] Render surfaces in 2D
                                {
                                    // Each series starts with its own clip, a cleared stencil and
                                    // no face culling, so facets are drawn whatever their winding.
                                    // Culling goes back to Counterclockwise only after the last
                                    // series.
                                    m_rd.SetClipRect(tmpRectF);
                                    m_rd.ClearStencil(SU, 0);
                                    m_rd.SetRenderState<Cull>((RenderState)WO, Cull.None);
                                    // A pending rebuild for this phase also calls
                                    // InvalidateStencil on the series, before the stencil areas
                                    // are drawn from its stencil data.
                                    if (intensitySeries.FPB[iRenderPhase]) { intensitySeries.InvalidateStencil(); }

                                    // Additive areas are stamped first and subtractive areas are
                                    // applied on top. DrawSubtractiveStencil chooses whether to
                                    // clear or draw each shape based on whether any additive shape
                                    // was drawn.
                                    bool bAdditiveStencilRender = false;
                                    if (intensitySeries.m_intensitySeriesStencil != null && intensitySeries.m_intensitySeriesStencil.m_listAdditiveStencilData != null && 0 < intensitySeries.m_intensitySeriesStencil.m_listAdditiveStencilData.Count)
                                    {
                                        bAdditiveStencilRender = DrawAdditiveStencil(intensitySeries);
                                    }
                                    if (intensitySeries.m_intensitySeriesStencil != null && intensitySeries.m_intensitySeriesStencil.m_listSubtractiveStencilData != null && 0 < intensitySeries.m_intensitySeriesStencil.m_listSubtractiveStencilData.Count)
                                    {
                                        DrawSubtractiveStencil(intensitySeries, bAdditiveStencilRender);
                                    }

                                    // When BLB is set, CGD builds draw data from the view size and
                                    // the segment bounds. If no additive stencil was drawn, FZ is
                                    // first stamped into the stencil as the base area. The CGD
                                    // shape is then cleared from the stencil, and its draw data is
                                    // disposed at once instead of being kept on the series.
                                    if (intensitySeries.BLB != null)
                                    {
                                        object drawDataForStencil = CGD(intensitySeries, dViewWidth, dViewHeight, fAxisSegmentTop, fAxisSegmentHeight);

                                        if (!bAdditiveStencilRender)
                                        {
                                            m_rd.DrawDataAsStencil(FZ);
                                        }
                                        m_rd.ClearDataFromStencil(drawDataForStencil);
                                        DrawData.Dispose(drawDataForStencil);
                                    }

                                    bool bForceVertices = false;
                                    // bForceUpdate only raises the phase's flag. The cached
                                    // geometry is then rebuilt through IGC, which also happens
                                    // when both cached objects for the phase are null: QPB and GPB
                                    // for phase 0, RPB and HPB for phase 1.
                                    if (bForceUpdate) { intensitySeries.FPB[iRenderPhase] = true; }
                                    if (intensitySeries.FPB[iRenderPhase] || (iRenderPhase == 0 && intensitySeries.QPB == null && intensitySeries.GPB == null) || (iRenderPhase == 1 && intensitySeries.RPB == null && intensitySeries.HPB == null))
                                    {
                                        float fAxisTop = 0f;
                                        float fAxisHeight = 0f;
                                        // The segment bounds passed to IGC are read from the Y
                                        // axis list by the assigned index, not from NB.
                                        m_viewXY.m_listYAxes[intensitySeries.m_iAssignYAxisIndex].GetGraphSegmentTopAndHeight(out fAxisTop, out fAxisHeight);
                                        intensitySeries.IGC(dViewWidth, dViewHeight, iRenderPhase, fAxisTop, fAxisHeight);
                                    }


                                    //[ COLOR MESH ] Render mesh facets with alternative color algorithm if necessary
                                    #region Render mesh facets with special algorithm
                                    {
                                        // Pixel rendering exists only for an IntensityGridSeries.
                                        // For any other series, bMeshGrid stays false and
                                        // intensityGridSeries stays null, and the grid-only
                                        // branches below rely on that.
                                        bool bMeshGrid = false; IntensityGridSeries intensityGridSeries = null;
                                        if (intensitySeries is IntensityGridSeries)
                                        {
                                            intensityGridSeries = (IntensityGridSeries)intensitySeries;
                                            bMeshGrid = (intensityGridSeries.m_bPixelRendering);
                                        }
                                        // Values shared by all passes are set once per series:
                                        // tone color, contour line color and half of the fast
                                        // contour zone range. A range of 10 becomes 5.
                                        if (bUseSpecialEffect)
                                        {
                                            m_rd.CurrentEffectSetTechnique("PalettedRender");
                                            m_rd.CurrentEffectSetValue("toneColor", new SharpDX.Mathematics.Color4(intensitySeries.m_toneColor));
                                            m_rd.CurrentEffectSetValue("contourLineColor", new SharpDX.Mathematics.Color4(intensitySeries.m_contourLineStyle.m_color));
                                            m_rd.CurrentEffectSetValue("contourZoneRange", (float)(intensitySeries.m_dFastContourZoneRange / 2));
                                        }
                                        // One fill pass is drawn, or two when cross triangulating
                                        // is on, and the second pass gets its own palette setup
                                        // and fill choices. Pixel-rendered grids always use a
                                        // single pass.
                                        int iPassCount = 1;
                                        if (intensitySeries.m_bUseCrossTriangulating) { iPassCount++; }
                                        if ((intensitySeries) is IntensityGridSeries)
                                        {
                                            bMeshGrid = (intensityGridSeries.m_bPixelRendering);
                                            if (bMeshGrid) { iPassCount = 1; }
                                        }
                                        // m_bToning is a local variable despite its name. Once a
                                        // pass sets it, it stays true for the later passes of this
                                        // series, and the fill then draws without beginning effect
                                        // pass 0.
                                        bool m_bToning = false;

                                        for (int iPass = 0; iPass < iPassCount; iPass++)
                                        {
                                            if (bUseSpecialEffect)
                                            {
                                                // HID is given the palette and whether this is the
                                                // second pass, before this pass's fill value is
                                                // chosen and committed.
                                                HID(intensitySeries.m_palette, (iPass == 1));
                                            }

                                            // The value stays PD.A for pixel grids with Toned,
                                            // Solid or FromSurfacePoints fill, and for any fill
                                            // style the branches below do not list.
                                            PD meshFillEffect = PD.A;

                                            // For pixel grids, Toned and FromSurfacePoints turn
                                            // toning on, and Solid sets bForceVertices so the fill
                                            // draw below is skipped. Paletted picks PD.EB for
                                            // continuous coloring and PD.FB for any other palette
                                            // type. Only styles that keep bResult true send the
                                            // grid's MQB and NQB as fminFactor and fmaxFactor.
                                            if (bMeshGrid)
                                            {
                                                bool bResult = true;
                                                if (intensitySeries.m_fillStyle == IntensityFillStyle.Toned)
                                                {
                                                    m_bToning = true;
                                                    bResult = false;
                                                }
                                                else if (IntensityFillStyle.Solid == intensitySeries.m_fillStyle)
                                                {
                                                    bForceVertices = true;
                                                    bResult = false;
                                                }
                                                else if (intensitySeries.m_fillStyle == IntensityFillStyle.FromSurfacePoints)
                                                {
                                                    m_bToning = true;
                                                    bResult = false;
                                                }
                                                else if (intensitySeries.m_fillStyle == IntensityFillStyle.Paletted)
                                                {
                                                    if (intensitySeries.m_palette.m_type == PaletteType.ContinuousColoring) { meshFillEffect = PD.EB; }
                                                    else { meshFillEffect = PD.FB; }
                                                }

                                                if (bUseSpecialEffect)
                                                {
                                                    if (bResult)
                                                    {
                                                        m_rd.CurrentEffectSetValue("fminFactor", intensityGridSeries.MQB);
                                                        m_rd.CurrentEffectSetValue("fmaxFactor", intensityGridSeries.NQB);
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                // For other series the fill value depends on fill
                                                // style, pass and contour line type. Each style has
                                                // a base value, which FastColorZones or
                                                // FastPalettedZones replaces. For example,
                                                // FromSurfacePoints with FastPalettedZones gives
                                                // PD.K on pass 0 and PD.O on pass 1.
                                                if (intensitySeries.m_fillStyle == IntensityFillStyle.FromSurfacePoints)
                                                {
                                                    if (iPass == 0)
                                                    {
                                                        meshFillEffect = PD.I;
                                                        if (intensitySeries.m_contourLineType == ContourLineTypeXY.FastColorZones) { meshFillEffect = PD.J; }
                                                        else if (intensitySeries.m_contourLineType == ContourLineTypeXY.FastPalettedZones) { meshFillEffect = PD.K; }
                                                    }
                                                    else
                                                    {
                                                        meshFillEffect = PD.L;
                                                        if (intensitySeries.m_contourLineType == ContourLineTypeXY.FastColorZones) { meshFillEffect = PD.M; }
                                                        else if (intensitySeries.m_contourLineType == ContourLineTypeXY.FastPalettedZones) { meshFillEffect = PD.O; }
                                                    }
                                                }
                                                else if (intensitySeries.m_fillStyle == IntensityFillStyle.Paletted)
                                                {
                                                    // Paletted fills use the BB group for Gradient
                                                    // palettes and the U group for any other palette
                                                    // type, and each group has its own fast-zone values.
                                                    if (intensitySeries.m_palette.m_type == PaletteType.Gradient)
                                                    {
                                                        meshFillEffect = PD.BB;
                                                        if (intensitySeries.m_contourLineType == ContourLineTypeXY.FastColorZones) { meshFillEffect = PD.CB; }
                                                        else if (intensitySeries.m_contourLineType == ContourLineTypeXY.FastPalettedZones) { meshFillEffect = PD.DB; }
                                                    }
                                                    else
                                                    {
                                                        meshFillEffect = PD.U;
                                                        if (intensitySeries.m_contourLineType == ContourLineTypeXY.FastColorZones) { meshFillEffect = PD.V; }
                                                        else if (intensitySeries.m_contourLineType == ContourLineTypeXY.FastPalettedZones) { meshFillEffect = PD.AB; }
                                                    }
                                                }
                                                else if (intensitySeries.m_fillStyle == IntensityFillStyle.Toned)
                                                {
                                                    meshFillEffect = PD.P;
                                                    if (intensitySeries.m_contourLineType == ContourLineTypeXY.FastColorZones) { meshFillEffect = PD.Q; }
                                                    else if (intensitySeries.m_contourLineType == ContourLineTypeXY.FastPalettedZones) { meshFillEffect = PD.T; }
                                                }
                                                else if (IntensityFillStyle.Solid == intensitySeries.m_fillStyle)
                                                {
                                                    // A Solid fill skips the fill draw unless a
                                                    // fast-zone contour type is set. In that case PD.F
                                                    // or PD.H is drawn instead and bForceVertices is
                                                    // cleared.
                                                    meshFillEffect = PD.C;
                                                    bForceVertices = true;
                                                    if (intensitySeries.m_contourLineType == ContourLineTypeXY.FastColorZones) { meshFillEffect = PD.F; bForceVertices = false; }
                                                    else if (intensitySeries.m_contourLineType == ContourLineTypeXY.FastPalettedZones) { meshFillEffect = PD.H; bForceVertices = false; }
                                                }
                                            }

                                            // The chosen fill value is sent to the effect as an
                                            // integer and committed before any pass begins, so the
                                            // draw sees this pass's choice.
                                            if (bUseSpecialEffect)
                                            {
                                                m_rd.CurrentEffectSetValue("meshFillEffect", (int)meshFillEffect);
                                                m_rd.CurrentEffectCommitChanges();
                                            }


                                            // While bForceVertices is true, this pass skips the
                                            // fill draw, the highlight draws and the effect begin
                                            // and end.
                                            if (!bForceVertices)
                                            {
                                                // The highlight state is read once per pass and
                                                // stored on the series in HB. IntensityMeshSeries
                                                // fills are drawn with anti-aliasing on.
                                                bool bMouseOver = intensitySeries.IsHighlighted();
                                                intensitySeries.HB = bMouseOver;
                                                if (intensitySeries is IntensityMeshSeries)
                                                {
                                                    m_rd.EnableAntiAlias(true);
                                                }
                                                // A highlighted pixel grid is drawn with toning on,
                                                // so effect pass 0 is not begun for its base draw.
                                                if (bMouseOver)
                                                {
                                                    if (bMeshGrid) { m_bToning = true; }
                                                }

                                                // With the effect active, one Begin and End wraps
                                                // the base draw and the highlight draw. The base
                                                // draw runs inside pass 0 only when toning is off,
                                                // and each highlight draw opens its own pass.
                                                if (bUseSpecialEffect)
                                                {
                                                    m_rd.CurrentEffectBegin();
                                                    if (!m_bToning)
                                                    {
                                                        m_rd.CurrentEffectBeginPass(0);
                                                    }
                                                }
                                                // MID is given the series, phase, pass and
                                                // pixel-grid flag. The same call is repeated below
                                                // for the highlight, inside a different effect pass.
                                                MID(intensitySeries, iRenderPhase, iPass, bMeshGrid);
                                                if (bUseSpecialEffect && !m_bToning)
                                                {
                                                    m_rd.CurrentEffectEndPass();
                                                }

                                                //[ Mouse Over Highlight ]
                                                if (bMouseOver)
                                                {
                                                    // The highlight pass index is 1. For pixel grids it
                                                    // is 2 with a Gradient palette and 3 with any other
                                                    // palette type.
                                                    int iTechnique = 1;
                                                    if (bMeshGrid) { if (intensitySeries.m_palette.m_type == PaletteType.Gradient) { iTechnique = 2; } else { iTechnique = 3; } }

                                                    // Blink increments the IS counter on every
                                                    // highlighted draw and uses UR as maxColor, while
                                                    // Simple uses DefaultColors.K. Both set time to 0.5
                                                    // and repeat the MID call inside the highlight pass.
                                                    // Without the effect, the second MID call still
                                                    // runs, with no pass around it.
                                                    if (intensitySeries.m_mouseHighlight == MouseOverHighlight.Blink)
                                                    {
                                                        IS++;
                                                        if (bUseSpecialEffect)
                                                        {
                                                            m_rd.CurrentEffectSetValue("maxColor", new SharpDX.Mathematics.Color4(UR));
                                                            m_rd.CurrentEffectSetValue("time", (float)0.5);
                                                            m_rd.CurrentEffectCommitChanges();
                                                            m_rd.CurrentEffectBeginPass(iTechnique);
                                                        }
                                                        MID(intensitySeries, iRenderPhase, iPass, bMeshGrid);
                                                        if (bUseSpecialEffect)
                                                        {
                                                            m_rd.CurrentEffectEndPass();
                                                        }
                                                    }
                                                    else if (intensitySeries.m_mouseHighlight == MouseOverHighlight.Simple)
                                                    {
                                                        //[area highlight]
                                                        if (bUseSpecialEffect)
                                                        {
                                                            m_rd.CurrentEffectSetValue("maxColor", new SharpDX.Mathematics.Color4(DefaultColors.K));
                                                            m_rd.CurrentEffectSetValue("time", (float)0.5);
                                                            m_rd.CurrentEffectCommitChanges();
                                                            m_rd.CurrentEffectBeginPass(iTechnique);
                                                        }
                                                        MID(intensitySeries, iRenderPhase, iPass, bMeshGrid);
                                                        if (bUseSpecialEffect)
                                                        {
                                                            m_rd.CurrentEffectEndPass();
                                                        }
                                                    }
                                                }

                                                if (bUseSpecialEffect)
                                                {
                                                    m_rd.CurrentEffectEnd();
                                                }

                                                // Anti-aliasing is switched off after every drawn
                                                // pass, which undoes the setting made above for mesh
                                                // series.
                                                m_rd.EnableAntiAlias(false);
                                            }
                                        }
                                    }
                                    #endregion

                                    // The triangulation index picks which entry of the phase-0
                                    // lists KPB, MPB and OPB is drawn. Phase 1 uses single objects
                                    // and leaves the index at 0.
                                    int iTriangulationIndex = 0;
                                    if (iRenderPhase == 0)
                                    {
                                        iTriangulationIndex = intensitySeries.RYD();
                                    }
                                    // Plain and source-point-colored wireframes and dots draw
                                    // cached data with whatever effect state is current. Phase 0
                                    // needs a non-empty KPB whose selected entry holds at least
                                    // one item, and then draws that item. Phase 1 needs LPB.
                                    if (intensitySeries.m_wireframeType == SurfaceWireframeType.Wireframe || intensitySeries.m_wireframeType == SurfaceWireframeType.Dots)
                                    {
                                        if (iRenderPhase == 0 && intensitySeries.KPB != null && 0 < intensitySeries.KPB.Count && 0 < intensitySeries.KPB[iTriangulationIndex].L.Count)
                                        {
                                            m_rd.DrawWithDrawData(intensitySeries.KPB[iTriangulationIndex].L[0]);
                                        }
                                        if (iRenderPhase == 1 && intensitySeries.LPB != null)
                                        {
                                            m_rd.DrawWithDrawData(intensitySeries.LPB);
                                        }
                                    }
                                    else if (intensitySeries.m_wireframeType == SurfaceWireframeType.WireframeSourcePointColored || intensitySeries.m_wireframeType == SurfaceWireframeType.DotsSourcePointColored)
                                    {
                                        if (iRenderPhase == 0 && intensitySeries.KPB != null && intensitySeries.KPB != null && 0 < intensitySeries.KPB.Count && 0 < intensitySeries.KPB[iTriangulationIndex].L.Count)
                                        {
                                            m_rd.DrawWithDrawData(intensitySeries.KPB[iTriangulationIndex].L[0]);
                                        }
                                        if (iRenderPhase == 1 && intensitySeries.LPB != null)
                                        {
                                            m_rd.DrawWithDrawData(intensitySeries.LPB);
                                        }
                                    }
                                    else if (intensitySeries.m_wireframeType == SurfaceWireframeType.WireframePalettedByValue || intensitySeries.m_wireframeType == SurfaceWireframeType.DotsPaletted)
                                    {
                                        // Paletted wireframes use the current effect, set for this
                                        // series above, only when it is loaded. They then apply
                                        // the PalettedRender technique, with meshFillEffect 13 for
                                        // continuous coloring and 16 otherwise, call IID with the
                                        // series, and wrap the draw in one pass. When no effect is
                                        // loaded, the same data is drawn without it.
                                        if (m_rd.CurrentEffectLoaded())
                                        {
                                            m_rd.CurrentEffectSetTechnique("PalettedRender");
                                            if (intensitySeries.m_palette.m_type == PaletteType.ContinuousColoring)
                                            {
                                                m_rd.CurrentEffectSetValue("meshFillEffect", 13);
                                            }
                                            else
                                            {
                                                m_rd.CurrentEffectSetValue("meshFillEffect", 16);
                                            }
                                            IID(intensitySeries);
                                            m_rd.CurrentEffectBegin();
                                            m_rd.CurrentEffectBeginPass(0);
                                            if (iRenderPhase == 0 && intensitySeries.KPB != null && intensitySeries.KPB != null && 0 < intensitySeries.KPB.Count && 0 < intensitySeries.KPB[iTriangulationIndex].L.Count)
                                            {
                                                m_rd.DrawWithDrawData(intensitySeries.KPB[iTriangulationIndex].L[0]);
                                            }
                                            if (iRenderPhase == 1 && intensitySeries.LPB != null)
                                            {
                                                m_rd.DrawWithDrawData(intensitySeries.LPB);
                                            }
                                            m_rd.CurrentEffectEndPass();
                                            m_rd.CurrentEffectEnd();
                                        }
                                        else
                                        {
                                            if (iRenderPhase == 0 && intensitySeries.KPB != null && intensitySeries.KPB != null && 0 < intensitySeries.KPB.Count && 0 < intensitySeries.KPB[iTriangulationIndex].L.Count)
                                            {
                                                m_rd.DrawWithDrawData(intensitySeries.KPB[iTriangulationIndex].L[0]);
                                            }
                                            if (iRenderPhase == 1 && intensitySeries.LPB != null)
                                            {
                                                m_rd.DrawWithDrawData(intensitySeries.LPB);
                                            }
                                        }
                                    }
                                    // The triangulation index is read again from RYD before the
                                    // phase-0 contours and contour box are drawn.
                                    if (iRenderPhase == 0)
                                    {
                                        iTriangulationIndex = intensitySeries.RYD();

                                        #region contours
                                        // Contour lines are anti-aliased only when their line
                                        // style asks for Normal anti-aliasing.
                                        if (0 < intensitySeries.MPB.Count)
                                        {
                                            m_rd.EnableAntiAlias(intensitySeries.m_contourLineStyle.m_enumAntiAliasing == LineAntialias.Normal ? true : false);

                                            object drawData = null;
                                            int iCLabelStringsCount = 0;
                                            // Visible labels cut holes in the stencil so contour
                                            // lines are not drawn through them. When the series
                                            // has no stencil areas, FZ is first stamped as the
                                            // stencil base; otherwise the series stencil built
                                            // above is the base. Each label's measured rectangle,
                                            // rotated by its angle, is then cleared from the
                                            // stencil.
                                            if (intensitySeries.m_contourLabelsOptions.m_bVisible && intensitySeries.EQB != null)
                                            {
                                                iCLabelStringsCount = intensitySeries.EQB.Count;
                                                if ((intensitySeries.m_intensitySeriesStencil == null || intensitySeries.m_intensitySeriesStencil.m_listAdditiveStencilData == null || 0 >= intensitySeries.m_intensitySeriesStencil.m_listAdditiveStencilData.Count) && (intensitySeries.m_intensitySeriesStencil == null || intensitySeries.m_intensitySeriesStencil.m_listSubtractiveStencilData == null || 0 >= intensitySeries.m_intensitySeriesStencil.m_listSubtractiveStencilData.Count))
                                                {
                                                    m_rd.DrawDataAsStencil(FZ);
                                                }
                                                for (int i = 0; i < iCLabelStringsCount; i++)
                                                {
                                                    tmpRectF = intensitySeries.EQB[i].m_rectFTextMeasured;
                                                    drawData = m_rd.MakeRectangleRotatedDrawData(tmpRectF, intensitySeries.EQB[i].m_dAngle, Color.White);
                                                    m_rd.ClearDataFromStencil(drawData);
                                                    DrawData.DisposeAndNull(ref drawData);
                                                }
                                            }

                                            // Each phase-0 contour entry is expected to be an
                                            // array of draw data. Entries of any other type are
                                            // skipped.
                                            foreach (object objContour in intensitySeries.MPB[iTriangulationIndex].L)
                                            {
                                                if (objContour is object[])
                                                {
                                                    foreach (object objTmp in ((object[])objContour))
                                                    {
                                                        m_rd.DrawWithDrawData(objTmp);
                                                    }
                                                }
                                            }
                                            // Disabling the stencil here ends the label cut-outs,
                                            // so they affect only the contour lines drawn just
                                            // above.
                                            m_rd.DisableStencil();
                                            // For the labels, the series stencil areas are drawn
                                            // again. The batch is told to use the stencil only
                                            // when at least one of the area lists is non-empty.
                                            if (intensitySeries.m_contourLabelsOptions.m_bVisible && intensitySeries.EQB != null)
                                            {
                                                bool bIntensityStencil = false;
                                                if (intensitySeries.m_intensitySeriesStencil != null && intensitySeries.m_intensitySeriesStencil.m_listAdditiveStencilData != null && 0 < intensitySeries.m_intensitySeriesStencil.m_listAdditiveStencilData.Count)
                                                {
                                                    bAdditiveStencilRender = DrawAdditiveStencil(intensitySeries);
                                                    bIntensityStencil = true;
                                                }
                                                if (intensitySeries.m_intensitySeriesStencil != null && intensitySeries.m_intensitySeriesStencil.m_listSubtractiveStencilData != null && 0 < intensitySeries.m_intensitySeriesStencil.m_listSubtractiveStencilData.Count)
                                                {
                                                    DrawSubtractiveStencil(intensitySeries, bAdditiveStencilRender);
                                                    bIntensityStencil = true;
                                                }

                                                if (bIntensityStencil)
                                                {
                                                    m_rd.DrawRotatedContourStringBatch(intensitySeries.EQB, true);
                                                }
                                                else
                                                {
                                                    m_rd.DrawRotatedContourStringBatch(intensitySeries.EQB, false);
                                                }
                                            }

                                            m_rd.EnableAntiAlias(false);
                                        }
                                        #endregion


                                        #region countour box
                                        // The contour box is the first item of the selected OPB
                                        // entry, drawn anti-aliased when that entry has any items.
                                        if (0 < intensitySeries.OPB[iTriangulationIndex].L.Count)
                                        {
                                            m_rd.EnableAntiAlias(true);
                                            m_rd.DrawWithDrawData(intensitySeries.OPB[iTriangulationIndex].L[0]);
                                            m_rd.EnableAntiAlias(false);
                                        }
                                        #endregion
                                    }
                                    else
                                    {
                                        #region contours
                                        // Phase 1 follows the phase-0 steps, with the single
                                        // objects NPB, FQB and PPB in place of the indexed lists.
                                        if (intensitySeries.NPB != null)
                                        {
                                            m_rd.EnableAntiAlias(intensitySeries.m_contourLineStyle.m_enumAntiAliasing == LineAntialias.Normal ? true : false);

                                            object drawData = null;
                                            int iCLabelStringsCount = 0;
                                            if (intensitySeries.m_contourLabelsOptions.m_bVisible && intensitySeries.FQB != null)
                                            {
                                                iCLabelStringsCount = intensitySeries.FQB.Count;
                                                if ((intensitySeries.m_intensitySeriesStencil == null || intensitySeries.m_intensitySeriesStencil.m_listAdditiveStencilData == null || 0 >= intensitySeries.m_intensitySeriesStencil.m_listAdditiveStencilData.Count) && (intensitySeries.m_intensitySeriesStencil == null || intensitySeries.m_intensitySeriesStencil.m_listSubtractiveStencilData == null || 0 >= intensitySeries.m_intensitySeriesStencil.m_listSubtractiveStencilData.Count))
                                                {
                                                    m_rd.DrawDataAsStencil(FZ);
                                                }
                                                for (int i = 0; i < iCLabelStringsCount; i++)
                                                {
                                                    tmpRectF = intensitySeries.FQB[i].m_rectFTextMeasured;
                                                    // Phase-1 label cut-outs keep only the middle half
                                                    // of each measured rectangle's height. A rectangle
                                                    // at Y 100 with height 20 is cleared as Y 105 with
                                                    // height 10.
                                                    tmpRectF.Y += tmpRectF.Height / 4f;
                                                    tmpRectF.Height = tmpRectF.Height / 2f;

                                                    drawData = m_rd.MakeRectangleRotatedDrawData(tmpRectF, intensitySeries.FQB[i].m_dAngle, Color.White);

                                                    m_rd.ClearDataFromStencil(drawData);
                                                    DrawData.DisposeAndNull(ref drawData);
                                                }
                                            }
                                            // Every NPB item is drawn directly, without the array
                                            // check used in phase 0.
                                            foreach (object objContour in intensitySeries.NPB)
                                            {
                                                m_rd.DrawWithDrawData(objContour);
                                            }
                                            m_rd.DisableStencil();
                                            if (intensitySeries.m_contourLabelsOptions.m_bVisible && intensitySeries.FQB != null)
                                            {
                                                bool bIntensityStencil = false;
                                                if (intensitySeries.m_intensitySeriesStencil != null && intensitySeries.m_intensitySeriesStencil.m_listAdditiveStencilData != null && 0 < intensitySeries.m_intensitySeriesStencil.m_listAdditiveStencilData.Count)
                                                {
                                                    bAdditiveStencilRender = DrawAdditiveStencil(intensitySeries);
                                                    bIntensityStencil = true;
                                                }
                                                if (intensitySeries.m_intensitySeriesStencil != null && intensitySeries.m_intensitySeriesStencil.m_listSubtractiveStencilData != null && 0 < intensitySeries.m_intensitySeriesStencil.m_listSubtractiveStencilData.Count)
                                                {
                                                    DrawSubtractiveStencil(intensitySeries, bAdditiveStencilRender);
                                                    bIntensityStencil = true;
                                                }

                                                if (bIntensityStencil)
                                                {
                                                    m_rd.DrawRotatedContourStringBatch(intensitySeries.FQB, true);
                                                }
                                                else
                                                {
                                                    m_rd.DrawRotatedContourStringBatch(intensitySeries.FQB, false);
                                                }
                                            }
                                            m_rd.EnableAntiAlias(false);
                                        }

                                        if (intensitySeries.PPB != null)
                                        {
                                            m_rd.EnableAntiAlias(true);
                                            m_rd.DrawWithDrawData(intensitySeries.PPB);
                                            m_rd.EnableAntiAlias(false);
                                        }
                                        #endregion
                                    }

                                    // The stencil is disabled before the next series, which starts
                                    // by clearing it again.
                                    m_rd.DisableStencil();
                                }
                            }
                        }
                    }
                }
            }
            // Culling is restored to Counterclockwise once, after the loop, not after each series.
            m_rd.SetRenderState<Cull>((RenderState)WO, Cull.Counterclockwise);
        }

        /// <summary>
        /// Stamps a series' additive stencil areas and reports whether any shape array was
        /// processed. In each StencilArea, JEB holds a list of draw-data arrays and KEB a matching
        /// list of bool arrays that mark holes. Each bool array must be at least as long as its
        /// draw-data array. Null JEB lists and null or empty arrays are skipped, so areas with only
        /// empty arrays give false. Where BLB is set, the caller then stamps FZ as the base
        /// instead.
        /// </summary>
        private bool DrawAdditiveStencil(IntensitySeriesBase intensitySeries)
        {
            bool bStencilRenderExecuted = false;

            IList<StencilArea> tmpData = intensitySeries.m_intensitySeriesStencil.m_listAdditiveStencilData;
            int i_L = tmpData.Count;
            for (int i = 0; i < i_L; i++)
            {
                if (tmpData[i].JEB != null)
                {
                    int j_L = tmpData[i].JEB.Count;
                    bool bIgnoreHoles = tmpData[i].m_bIgnoreHoles;
                    for (int j = 0; j < j_L; j++)
                    {
                        object[] odrwd = tmpData[i].JEB[j];
                        if (odrwd != null && 0 < odrwd.Length)
                        {
                            // The result turns true as soon as one non-empty array is reached,
                            // even if every shape in it is a hole that only clears.
                            bStencilRenderExecuted = true;
                            bool[] orholes = tmpData[i].KEB[j];
                            int j_LL = odrwd.Length;
                            // With m_bIgnoreHoles, every shape is drawn into the stencil and KEB
                            // is not read. Otherwise holes are cleared and outlines drawn in array
                            // order, so a hole listed before its outline is drawn over again.
                            if (bIgnoreHoles)
                            {
                                for (int k = 0; k < j_LL; k++)
                                {
                                    m_rd.DrawDataAsStencil(odrwd[k]);
                                }
                            }
                            else
                            {
                                for (int k = 0; k < j_LL; k++)
                                {
                                    if (orholes[k])
                                    {
                                        m_rd.ClearDataFromStencil(odrwd[k]);
                                    }
                                    else
                                    {
                                        m_rd.DrawDataAsStencil(odrwd[k]);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return bStencilRenderExecuted;
        }

        /// <summary>
        /// Applies a series' subtractive areas on top of the additive ones, using the same JEB and
        /// KEB layout. The outcome depends on m_bIgnoreHoles and on whether an additive shape was
        /// drawn. With holes ignored and no additive draw, nothing changes. With holes ignored
        /// after an additive draw, non-hole shapes are cleared. When holes count, hole shapes are
        /// drawn, and outlines are cleared only after an additive draw.
        /// </summary>
        private void DrawSubtractiveStencil(IntensitySeriesBase intensitySeries, bool bAdditiveStencilRendered)
        {
            IList<StencilArea> tmpData = intensitySeries.m_intensitySeriesStencil.m_listSubtractiveStencilData;
            int i_L = tmpData.Count;
            for (int i = 0; i < i_L; i++)
            {
                if (tmpData[i].JEB != null)
                {
                    int j_L = tmpData[i].JEB.Count;
                    bool bIgnoreHoles = tmpData[i].m_bIgnoreHoles;
                    for (int j = 0; j < j_L; j++)
                    {
                        object[] odrwd = tmpData[i].JEB[j];
                        if (odrwd != null && 0 < odrwd.Length)
                        {
                            bool[] orholes = tmpData[i].KEB[j];
                            int j_LL = odrwd.Length;
                            // Hole shapes are skipped here, so a hole lying inside a cleared
                            // outline is cleared along with it.
                            if (bIgnoreHoles)
                            {
                                if (bAdditiveStencilRendered)
                                {
                                    for (int k = 0; k < j_LL; k++)
                                    {
                                        if (!orholes[k])
                                        {
                                            m_rd.ClearDataFromStencil(odrwd[k]);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // When holes count and an additive draw happened, holes are drawn
                                // back and outlines cleared, in array order.
                                if (bAdditiveStencilRendered)
                                {
                                    for (int k = 0; k < j_LL; k++)
                                    {
                                        if (orholes[k])
                                        {
                                            m_rd.DrawDataAsStencil(odrwd[k]);
                                        }
                                        else
                                        {
                                            m_rd.ClearDataFromStencil(odrwd[k]);
                                        }
                                    }
                                }
                                else
                                {
                                    // Without an additive draw, only the holes are drawn, so each
                                    // hole becomes a stencil area of its own.
                                    for (int k = 0; k < j_LL; k++)
                                    {
                                        if (orholes[k])
                                        {
                                            m_rd.DrawDataAsStencil(odrwd[k]);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        #endregion

        #endregion
    }
}
