/*
 * Keeps a series' cached draw data in step with its X axis as the axis moves. The point-line
 * method checks the series' axes and first consumes the series' "points changed" flag. It then
 * either rebuilds error-bar edges, line draw data and point shapes from prepared screen points, or
 * shifts the cached data sideways by the pixel distance the axis start moved. Results go into the
 * series' pending collections: the indexed slot for list 0, or the second-list collections for
 * list 1. Series fields such as the first drawn X, line shift and last drawn index carry state
 * from one call to the next. The stock-series overload only resolves and checks axes before
 * handing off to PointLineSeriesRawData.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

using Arction.Wpf.SemibindableCharting.Views.ViewXY;
using Arction.Wpf.SemibindableCharting.Axes;
using Arction.Wpf.SemibindableCharting.SeriesXY;

using Arction.RenderingDefinitions;
using Arction.RenderingEngine;

namespace Arction.Wpf.SemibindableCharting
{
    public sealed partial class LightningChartUltimate : ContentControl, IChartNode, IWeakEventListener, IDisposable
    {
        #region XY
        /// <summary>
        /// Brings one series' line, point and error-bar draw data up to date for list iListIndex (0
        /// or 1), given the axis start dXMin and its previous value dXMinAxisPrev. Returns early
        /// without work when a mip-map reset happens, when m_rd is null, or when an axis is
        /// unassigned or unresolved. It throws ChartException when an assigned axis index is not in
        /// the view's axis lists. The dXMin value reached here becomes the series' recorded first
        /// X, which the next call compares against to decide whether to shift.
        /// </summary>
        private void AutoScrollData(Arction.Wpf.SemibindableCharting.SeriesXY.PointLineSeriesBase series, int iListIndex, double dXMinAxisPrev, double dXMin, double dXCalcCorrection, int iPatternData, bool bNeedUpdate)
        {
            // The flag is cleared before ResetMinMipMapsIfNeeded runs, so only a reset performed
            // by this call makes the method return; in that case nothing below touches the series
            // on this pass.
            series.m_bResetMinMipMaps = false;
            series.ResetMinMipMapsIfNeeded(ref series.m_bResetMinMipMaps);
            if (series.m_bResetMinMipMaps)
            {
                return;
            }

            //Is the rendering engine ready.
            if (m_rd == null) return;

            //Do checks...
            if (series.m_iAssignXAxisIndex < 0 || series.m_iAssignYAxisIndex < 0) return;
            // The X axis value is resolved before the index checks, so a series that only has an
            // assigned index gets its XAxis set here.
            if (!series.HasXAxisValue(m_viewXY)) series.SetXAxisValue(m_viewXY);
            // An assigned index outside the view's X axis list is a hard error, while a null XAxis
            // or a negative index below only ends the call quietly.
            if (!m_viewXY.IsAxisIndexInAxisList(series))
                throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, Messages.S036E, false);
            AxisX context = series.XAxis;
            if (context == null || series.m_iAssignXAxisIndex < 0) return;
            // The same rule holds for the Y axis: an invalid index throws, and a missing axis
            // simply returns.
            if (!m_viewXY.IsYAxisIndexInAxisList(series))
                throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, Messages.S0442, false);
            if (series.YAxis == null || series.m_iAssignYAxisIndex < 0) return;

            // bNeedUpdate1 and bNeedUpdate2 mark a full rebuild for list 0 and list 1. bShiftData
            // marks that cached data only needs moving sideways.
            bool bNeedUpdate1 = false;
            bool bNeedUpdate2 = false;
            bool bShiftData = false;

            Arction.Wpf.SemibindableCharting.SeriesXY.PointLineSeries pointLineSeries = null;
            Arction.Wpf.SemibindableCharting.SeriesXY.FreeformPointLineSeries freeformPointLineSeries = null;
            bool bYErrorTexts = false;
            // Only these two series types have error-bar settings. bYErrorTexts is true when
            // either X or Y error display is on, and it gates the whole error-bar block further
            // down.
            if (series is Arction.Wpf.SemibindableCharting.SeriesXY.PointLineSeries)
            {
                pointLineSeries = series as Arction.Wpf.SemibindableCharting.SeriesXY.PointLineSeries;
                bYErrorTexts = (pointLineSeries.m_errorBarSettings.m_bShowXError || pointLineSeries.m_errorBarSettings.m_bShowYError);
            }
            else if (series is Arction.Wpf.SemibindableCharting.SeriesXY.FreeformPointLineSeries)
            {
                freeformPointLineSeries = series as Arction.Wpf.SemibindableCharting.SeriesXY.FreeformPointLineSeries;
                bYErrorTexts = (freeformPointLineSeries.m_errorBarSettings.m_bShowXError || freeformPointLineSeries.m_errorBarSettings.m_bShowYError);
            }

            // A caller-forced update is applied only to list 0, and only when the axis'
            // m_iKnownRange is zero or more. It works by setting the same per-list flag that new
            // points would set.
            if (bNeedUpdate && iListIndex == 0 && 0 <= context.m_iKnownRange)
            {
                series.m_aHasPointsChangedSinceLastDrawdataUpdate[iListIndex] = true;
            }

            // The per-list change flag is consumed here: it becomes the matching rebuild flag and
            // is then cleared. A later call with no new points therefore shifts the cached data
            // instead of rebuilding it.
            if (series.m_aHasPointsChangedSinceLastDrawdataUpdate[iListIndex])
            {
                if (iListIndex == 0)
                {
                    bNeedUpdate1 = true;
                }
                else
                {
                    bNeedUpdate2 = true;
                }
                series.m_aHasPointsChangedSinceLastDrawdataUpdate[iListIndex] = false;
            }
            // This keeps the rebuild decision from before the checks below can force one. The
            // check at the scrolling branch uses it, so a shift caused by unseen data is not
            // started when a real point change already called for a rebuild.
            bool bNeedUpdate1_original = bNeedUpdate1;
            // While scrolling with a nonzero ScrollPosition, ChangeGeometryShader is called on
            // every pass, before any draw data is built.
            if (context.m_enumScrollMode == XAxisScrollMode.Scrolling && context.ScrollPosition != 0)
            {
                m_rd.ChangeGeometryShader();
            }

            // Selects the slot in m_linedataPending and m_pointsPending that list-0 data goes
            // into. It is read again after point preparation because that step can change it.
            int iDataDrawOffset = series.GetDataListIndex();
            // An empty pending slot for a visible line forces a rebuild, for example on the first
            // call after the cached data was cleared.
            if (series.m_bLineVisible && series.m_linedataPending != null && series.m_linedataPending[iDataDrawOffset].Items.Count == 0)
            {
                bNeedUpdate1 = true;
            }
            // The axis start no longer matches the first X stored for the line, for the points, or
            // for the error bars. For error bars this only counts when data lies beyond the last
            // drawn index and the axis is in use.
            if ((series.m_bLineVisible && dXMin != series.m_dataCurrentFirstXLine)
                || (series.m_bPointsVisible && dXMin != series.m_dataCurrentFirstXPoint)
                || (bYErrorTexts && pointLineSeries != null && dXMin != pointLineSeries.m_dErrorBarsFirstX
                    && series.m_dataCurrentLastXLine < series.m_iPointCount - 1 && context.IsUsed))
            {
                // Shifting and rebuilding for a moved start only happens in Scrolling mode; in
                // other modes a moved start alone changes nothing here.
                if (context.m_enumScrollMode == XAxisScrollMode.Scrolling)
                {
                    // A pending statistics request is honoured once: it forces a shift plus
                    // rebuild and is then cleared.
                    if (series.m_bNeedNewStatisticsForScrolling)
                    {
                        bShiftData = true;
                        bNeedUpdate1 = true;
                        series.m_bNeedNewStatisticsForScrolling = false;
                    }
                    else if ((series.m_dataCurrentLastXLine < series.m_iPointCount - 1 && series.m_bLineVisible)
                        || (series.m_dataCurrentLastXPoint < series.m_iPointCount - 1 && series.m_bPointsVisible))
                    {
                        if (!bNeedUpdate1_original)
                        {
                            bShiftData = true;
                            bNeedUpdate1 = true;
                        }
                    }
                }
            }

            // A Y axis that is not in the view's list ends the call. In Layered layout, any axis
            // that is found maps to index 0, since all series share one layer.
            int iAxisYListIndex = (m_viewXY.m_listYAxes != null) ? m_viewXY.m_listYAxes.IndexOf(series.YAxis) : -1;
            if (iAxisYListIndex < 0) return;


            YAxesLayout enumLayoutType = YAxesLayout.Layered;
            if (m_viewXY.m_axisLayout != null)
            {
                enumLayoutType = m_viewXY.m_axisLayout.m_YAxesLayout;
            }
            if (enumLayoutType == YAxesLayout.Layered)
            {
                iAxisYListIndex = 0;
            }

            // fScrollShift carries the horizontal shift, in the units GetDimensionOffset returns,
            // into the combine and shift calls below. dxMinVisible is the value stored at the end
            // of the previous call.
            float fScrollShift = 0;
            double dxMinVisible = series.m_stat.VisibleXMin;
            if (bYErrorTexts)
            {
                // 0 means a normal update; 1 means list 0 has no X error edges yet; 2 means list 1
                // has no Y error edges yet. The value tells ProcessXyErrorbars to compute initial
                // extremes.
                int iCalculationForInitialXErrorExtremes = 0;
                pointLineSeries = series as Arction.Wpf.SemibindableCharting.SeriesXY.PointLineSeries;
                freeformPointLineSeries = series as Arction.Wpf.SemibindableCharting.SeriesXY.FreeformPointLineSeries;
                if ((iListIndex == 0 && bNeedUpdate1 != false) || (iListIndex == 1 && bNeedUpdate2 != false))
                {
                    // A PointLineSeries takes its previous error-bar X from m_dErrorBarsPreviousX,
                    // and a value of double.MinValue skips the shift below. For a freeform series
                    // the value stays 0, so its edges always go through the re-wrap.
                    double dXFirstOld = 0;
                    if (pointLineSeries != null)
                    {
                        dXFirstOld = pointLineSeries.m_dErrorBarsPreviousX;
                        if (iListIndex == 0)
                        {
                            if (pointLineSeries.m_xErrorEdges.Count == 0)
                            {
                                iCalculationForInitialXErrorExtremes = 1;
                            }
                        }
                        else
                        {
                            if (pointLineSeries.m_yErrorEdges.Count == 0)
                            {
                                iCalculationForInitialXErrorExtremes = 2;
                            }
                        }
                    }
                    else if (freeformPointLineSeries != null)
                    {
                        dXFirstOld = 0;
                        if (iListIndex == 0)
                        {
                            if (freeformPointLineSeries.m_xErrorEdges.Count == 0)
                            {
                                iCalculationForInitialXErrorExtremes = 1;
                            }
                        }
                        else
                        {
                            if (freeformPointLineSeries.m_yErrorEdges.Count == 0)
                            {
                                iCalculationForInitialXErrorExtremes = 2;
                            }
                        }
                    }

                    if (context.IsUsed && dXFirstOld != double.MinValue)
                    {
                        if (pointLineSeries != null)
                        {
                            // This is the shift from the old error-bar start to the new axis
                            // start. For example, offsets 100 and 130 give -30.
                            float fErrorShift = context.GetDimensionOffset(pointLineSeries.m_dErrorBarsFirstX, false) - context.GetDimensionOffset(dXMin, false);

                            // The edge list is copied into a new list before ShiftDataX runs. The
                            // original is then cleared and refilled with the single object that
                            // was returned, so the shifted data replaces all earlier items.
                            var dataxAfterShift = m_rd.ShiftDataX(new System.Collections.Generic.List<object>(pointLineSeries.m_xErrorEdges), fErrorShift);
                            pointLineSeries.m_xErrorEdges.Clear();
                            pointLineSeries.m_xErrorEdges.Add(dataxAfterShift);

                            var dataxlAfterShift = m_rd.ShiftDataX(new System.Collections.Generic.List<object>(pointLineSeries.m_errorEdgeCaps), fErrorShift);
                            pointLineSeries.m_errorEdgeCaps.Clear();
                            pointLineSeries.m_errorEdgeCaps.Add(dataxlAfterShift);
                        }
                        else if (freeformPointLineSeries != null)
                        {
                            // Freeform error bars are passed through ShiftDataX with a zero shift,
                            // so their items are still re-wrapped as one returned object without
                            // moving.
                            float fNoShift = 0;

                            var dataxAfterShift = m_rd.ShiftDataX(new System.Collections.Generic.List<object>(freeformPointLineSeries.m_xErrorEdges), fNoShift);
                            freeformPointLineSeries.m_xErrorEdges.Clear();
                            freeformPointLineSeries.m_xErrorEdges.Add(dataxAfterShift);

                            var dataxlAfterShift = m_rd.ShiftDataX(new System.Collections.Generic.List<object>(freeformPointLineSeries.m_errorEdgeCaps), fNoShift);
                            freeformPointLineSeries.m_errorEdgeCaps.Clear();
                            freeformPointLineSeries.m_errorEdgeCaps.Add(dataxlAfterShift);
                        }
                    }
                    // Runs after the old edges have been shifted, so that ProcessXyErrorbars adds
                    // its data on top of edges already aligned to dXMin.
                    ProcessXyErrorbars(series, dXMinAxisPrev, dXMin, iListIndex, dXCalcCorrection, iAxisYListIndex, iCalculationForInitialXErrorExtremes);
                }
                else
                {
                    // No rebuild is needed here, so the error edges are only moved. The shift is
                    // based on the line's first X when the line is visible, otherwise on the
                    // points' first X.
                    double dXRecalc = 0;
                    float fScrollShift2 = 0;
                    if (series.m_bLineVisible)
                    {
                        dXRecalc = series.m_dataCurrentFirstXLine2;
                        fScrollShift2 = context.GetDimensionOffset(series.m_dataCurrentFirstXLine, false) - context.GetDimensionOffset(dXMin, false);
                    }
                    else
                    {
                        dXRecalc = series.m_dataCurrentFirstXPoint2;
                        fScrollShift2 = context.GetDimensionOffset(series.m_dataCurrentFirstXPoint, false) - context.GetDimensionOffset(dXMin, false);
                    }

                    // The shift is skipped when the stored second first-X is still
                    // double.MinValue, meaning no earlier position has been recorded.
                    if (context.IsUsed && dXRecalc != double.MinValue)
                    {
                        if (pointLineSeries != null)
                        {
                            var dataxAfterShift = m_rd.ShiftDataX(new System.Collections.Generic.List<object>(pointLineSeries.m_xErrorEdges), fScrollShift2);
                            pointLineSeries.m_xErrorEdges.Clear();
                            pointLineSeries.m_xErrorEdges.Add(dataxAfterShift);

                            var dataxlAfterShift = m_rd.ShiftDataX(new System.Collections.Generic.List<object>(pointLineSeries.m_errorEdgeCaps), fScrollShift2);
                            pointLineSeries.m_errorEdgeCaps.Clear();
                            pointLineSeries.m_errorEdgeCaps.Add(dataxlAfterShift);
                        }
                        else if (freeformPointLineSeries != null)
                        {
                            var dataxAfterShift = m_rd.ShiftDataX(new System.Collections.Generic.List<object>(freeformPointLineSeries.m_xErrorEdges), fScrollShift2);
                            freeformPointLineSeries.m_xErrorEdges.Clear();
                            freeformPointLineSeries.m_xErrorEdges.Add(dataxAfterShift);

                            var dataxlAfterShift = m_rd.ShiftDataX(new System.Collections.Generic.List<object>(freeformPointLineSeries.m_errorEdgeCaps), fScrollShift2);
                            freeformPointLineSeries.m_errorEdgeCaps.Clear();
                            freeformPointLineSeries.m_errorEdgeCaps.Add(dataxlAfterShift);
                        }
                    }
                }

                if (pointLineSeries != null)
                {
                    // Recording dXMin here makes the next call's moved-start test and error shift
                    // compare against this pass.
                    pointLineSeries.m_dErrorBarsFirstX = dXMin;
                }
            }

            // The sweep right position is read once and passed as an X offset to both point
            // preparation calls below.
            float fSweepShiftX = series.m_fSweepRightPosition;

            if (series.m_bLineVisible)
            {
                // Any temporary line draw data left from before is released before new data is
                // built into the same field.
                Arction.RenderingEngine.DrawData.DisposeAndNull(ref series.m_drawdataTempLinePoints);

                bool bScrollAfter = false;
                double dXLinePrev = series.m_dataCurrentFirstXLine2;
                float fLineShiftPrev = series.m_fLineShiftX;
                int iLastPointIndex = series.m_dataCurrentLastXLine;
                bool bClippingChanged = false;
                bool bSweepPositionUpdate = false;
                // The last index counts as valid when it is greater than 0 or equal to -2. The
                // flag is passed to every MakeLineDrawData call below.
                bool bValidLastIndex = iLastPointIndex > 0 || series.m_dataCurrentLastXLine == -2;
                bool bLineContinuous = series.IsLineContinuous();
                // Polygon indices are requested only for freeform series whose NeedsLineIndices
                // returns true.
                bool bNeedIndices = series.NeedsLineIndices() && series is Arction.Wpf.SemibindableCharting.SeriesXY.FreeformPointLineSeries;
                List<int[]> polygonIndexData = null;

                if ((iListIndex == 0 && bNeedUpdate1 != false) || (iListIndex == 1 && bNeedUpdate2 != false))
                {
                    // 1 marks an empty list-0 pending slot and 2 marks empty list-1 line data. In
                    // either case PreparePointsForLineAndAreaDrawData computes initial X extremes.
                    int iCalculationForInitialXExtremes = 0;
                    if (iListIndex == 0)
                    {
                        if (series.m_linedataPending[iDataDrawOffset].Items.Count == 0)
                        {
                            iCalculationForInitialXExtremes = 1;
                        }
                    }
                    else
                    {
                        if (series.m_linedataPending2.Count == 0)
                        {
                            iCalculationForInitialXExtremes = 2;
                        }
                    }
                    // Returns one point array for each piece of draw data to build. Indices for
                    // freeform polygons come back through polygonIndexData.
                    List<PointFloat[]> aPoints = series.PreparePointsForLineAndAreaDrawData(dXMinAxisPrev, dXMin, KS, m_viewXY.m_iMarginLeft,
                        m_viewXY.m_iMarginRight, iListIndex, dXCalcCorrection, iCalculationForInitialXExtremes,
                        fSweepShiftX, bNeedIndices, out polygonIndexData, true);

                    // The last line index captured before preparation is compared with the value
                    // after it, so a change means the visible range moved. Freeform series are
                    // always treated as changed.
                    bClippingChanged = iLastPointIndex != series.m_dataCurrentLastXLine || series is Arction.Wpf.SemibindableCharting.SeriesXY.FreeformPointLineSeries;
                    if (bClippingChanged || (bLineContinuous && series.m_bIsXYDataPositionsChanged))
                    {
                        // The shift is taken from the previous first X position minus the line
                        // shift in effect before this update, and may be snapped to whole pixels.
                        if (context.IsUsed && dXLinePrev != double.MinValue && context.m_enumScrollMode == XAxisScrollMode.Scrolling)
                        {
                            fScrollShift = context.GetDimensionOffset(dXLinePrev, false) - fLineShiftPrev;
                            if (series.m_bScrollModeShiftPixelRounding) fScrollShift = ShiftPixelAlignment(series, fScrollShift);
                        }
                    }

                    float fSweepShiftXPrev = series.m_fSweepShiftXPrev;

                    if (aPoints != null && 0 < aPoints.Count)
                    {
                        // Stepping axes also rebuild two-point arrays even when clipping did not
                        // change.
                        bool bStepping = context.IsStepping(iListIndex);
                        bool bIsShiftXForNewlyStartedDrawdataApplied = false;
                        for (int iCounter = 0; iCounter < aPoints.Count; iCounter++)
                        {
                            PointFloat[] ap = aPoints[iCounter];
                            // Arrays that fail this test are not drawn. For an axis in use, the
                            // line shift, last index and first X are restored to the values
                            // captured before preparation.
                            if (bClippingChanged || (bStepping && ap.Length == 2))
                            {
                                if (iListIndex == 0)
                                {
                                    // When the target list already holds data, the temporary draw
                                    // data is released before being rebuilt.
                                    if (series.m_linedataPending != null && series.m_linedataPending.Count > 0 && 0 < series.m_linedataPending[iDataDrawOffset].Items.Count)
                                    {
                                        Arction.RenderingEngine.DrawData.DisposeAndNull(ref series.m_drawdataTempLinePoints);
                                    }
                                }
                                else
                                {
                                    if (series.m_linedataPending2 != null && series.m_linedataPending2.Count > 0)
                                    {
                                        Arction.RenderingEngine.DrawData.DisposeAndNull(ref series.m_drawdataTempLinePoints);
                                    }
                                }
                                if (ap != null && 1 < ap.Length)
                                {
                                    bIsShiftXForNewlyStartedDrawdataApplied = true;

                                    // Only the first point of the first array is adjusted, and
                                    // only when earlier data exists that it must join.
                                    if (iCounter == 0)
                                    {
                                        //Rounding fix for first point in the first drawdata, otherwise vertex could be out of view
                                        if (iListIndex == 0 && series.m_linedataPending != null && series.m_linedataPending.Count > 0 && 0 < series.m_linedataPending[iDataDrawOffset].Items.Count ||
                                            iListIndex == 1 && series.m_linedataPending2 != null && series.m_linedataPending2.Count > 0)
                                        {
                                            float fXRounded = 0;
                                            if (context.IsUsed && context.m_enumScrollMode == XAxisScrollMode.Scrolling && dXLinePrev != double.MinValue)
                                            {
                                                fXRounded = context.GetDimensionOffset(series.m_dataCurrentFirstXLine, false) - context.GetDimensionOffset(dXMin, false);
                                                if (series.m_bScrollModeShiftPixelRounding)
                                                {
                                                    var fXRounded_withOffset = fXRounded + fSweepShiftX;
                                                    // This rounds half away from zero. For example, 12.4
                                                    // + 0.5 = 12.9 becomes 12, and -12.6 - 0.5 = -13.1
                                                    // becomes -13.
                                                    if (fXRounded_withOffset >= 0)
                                                    {
                                                        fXRounded = (int)(fXRounded_withOffset + 0.5f);
                                                    }
                                                    else
                                                    {
                                                        fXRounded = (int)(fXRounded_withOffset - 0.5f);
                                                    }
                                                }
                                            }
                                            // The first X is snapped only for small drift. For
                                            // example, with ap[0].X = 45.3 and an expected 40 + 5
                                            // = 45, the gap is 0.3 < 1, so the point is set to 45.
                                            // The snap is not done when positions changed or an
                                            // update was forced.
                                            if (!series.m_bIsXYDataPositionsChanged && !bNeedUpdate && Math.Abs(ap[0].X - (fSweepShiftXPrev + fXRounded)) < 1)
                                            {
                                                ap[0].X = fSweepShiftXPrev + fXRounded;
                                            }
                                        }
                                    }

                                    // The last X of the last array is stored so that the next call
                                    // can snap its first point to it.
                                    if (iCounter == aPoints.Count - 1)
                                    {
                                        series.m_fSweepShiftXPrev = ap[ap.Length - 1].X;
                                    }

                                    //Assure line is continuous when scrolling, allow no problems caused by floating point imprecision.
                                    bool bContinuous = true;
                                    bool bSimpleLine = series.m_lineStyle.m_enumPattern == LinePattern.Solid;
                                    int[] aiPolygonIndices = null;
                                    if (polygonIndexData != null && polygonIndexData.Count >= (iCounter + 1))
                                    {
                                        aiPolygonIndices = polygonIndexData[iCounter];
                                    }
                                    // The point array and the polygon indices are passed by ref
                                    // and may be replaced. The returned index array, when not
                                    // null, describes how the points connect.
                                    int[] aiPoints = series.RemoveV2AndShiftV1ForConnectedLine(ref ap, iListIndex, bContinuous, bSimpleLine, ref aiPolygonIndices);
                                    bool bCanApplyInplace = true;

                                    // When an index array is returned and the line is wider than
                                    // 1, the points and indices are converted and the converted
                                    // copies are used, with the flag set to true.
                                    if (aiPoints != null)
                                    {
                                        if (series.m_lineStyle.m_fWidth > 1)
                                            bCanApplyInplace = false;
                                    }

                                    // Blink and Simple highlighting blend the line color by 50 and
                                    // draw 2 units wider. Blink also increments IS and blends with
                                    // UR. Any other highlight mode uses the style's BGR color and
                                    // width unchanged.
                                    if (series.IsHighlighted())
                                    {
                                        int iLineColor;
                                        float fLineWidth;
                                        if (series.m_mouseHighlight == MouseOverHighlight.Blink)
                                        {
                                            series.m_bDisplayMouseHighlightBlink = true;
                                            IS++;
                                            iLineColor = ExtensionsClass.CalculateGradient(series.m_lineStyle.m_color, UR, 50).ToArgb();
                                            fLineWidth = series.m_lineStyle.m_fWidth + 2;
                                        }
                                        else if (series.m_mouseHighlight == MouseOverHighlight.Simple)
                                        {
                                            series.m_bDisplayMouseHighlightBlink = true;
                                            iLineColor = ExtensionsClass.CalculateGradient(series.m_lineStyle.m_color, DefaultColors.HighlightBlend, 50).ToArgb();
                                            fLineWidth = series.m_lineStyle.m_fWidth + 2;
                                        }
                                        else
                                        {
                                            series.m_bDisplayMouseHighlightBlink = false;
                                            iLineColor = series.m_lineStyle.m_iColorBGR;
                                            fLineWidth = series.m_lineStyle.m_fWidth;
                                        }

                                        if (bCanApplyInplace)
                                        {
                                            m_rd.MakeLineDrawData(ap, bLineContinuous, fLineWidth, series.m_lineStyle.m_enumPattern, series.m_lineStyle.m_iPatternScale,
                                                series.m_lineStyle.m_enumAntiAliasing, iLineColor, series.m_lineStyle.m_enumLineJoinStyle, false, bValidLastIndex, aiPoints,
                                                ref series.m_drawdataTempLinePoints);
                                        }
                                        else
                                        {
                                            PointFloat[] ap2 = LineArrayUtils.ConvertPoints(ap);
                                            int[] aiPoints2 = LineArrayUtils.ConvertIndices(aiPoints);
                                            m_rd.MakeLineDrawData(ap2, bLineContinuous, fLineWidth, series.m_lineStyle.m_enumPattern, series.m_lineStyle.m_iPatternScale,
                                                series.m_lineStyle.m_enumAntiAliasing, iLineColor, series.m_lineStyle.m_enumLineJoinStyle, true, bValidLastIndex, aiPoints2,
                                                ref series.m_drawdataTempLinePoints);
                                        }
                                    }
                                    else
                                    {
                                        series.m_bDisplayMouseHighlightBlink = false;
                                        if (bCanApplyInplace)
                                        {
                                            m_rd.MakeLineDrawData(ap, bLineContinuous, series.m_lineStyle.m_fWidth, series.m_lineStyle.m_enumPattern,
                                                series.m_lineStyle.m_iPatternScale, series.m_lineStyle.m_enumAntiAliasing, series.m_lineStyle.m_color.ToArgb(), series.m_lineStyle.m_enumLineJoinStyle,
                                                false, bValidLastIndex, aiPoints, ref series.m_drawdataTempLinePoints);
                                        }
                                        else
                                        {
                                            PointFloat[] ap2 = LineArrayUtils.ConvertPoints(ap);
                                            int[] aiPoints2 = LineArrayUtils.ConvertIndices(aiPoints);
                                            m_rd.MakeLineDrawData(ap2, bLineContinuous, series.m_lineStyle.m_fWidth, series.m_lineStyle.m_enumPattern,
                                                series.m_lineStyle.m_iPatternScale, series.m_lineStyle.m_enumAntiAliasing, series.m_lineStyle.m_color.ToArgb(), series.m_lineStyle.m_enumLineJoinStyle,
                                                true, bValidLastIndex, aiPoints2, ref series.m_drawdataTempLinePoints);
                                        }
                                    }

                                    // The built draw data is appended to the pending collection
                                    // for the list. The field is then set to null so the later
                                    // DisposeAndNull on that field cannot dispose an object the
                                    // pending collection now holds.
                                    if (iListIndex == 0)
                                    {
                                        series.m_linedataPending[iDataDrawOffset].Add(series.m_drawdataTempLinePoints);
                                    }
                                    else
                                    {
                                        series.m_linedataPending2.Add(series.m_drawdataTempLinePoints);
                                    }
                                    series.m_drawdataTempLinePoints = null;

                                }
                            }
                            else if (context.IsUsed)
                            {
                                series.m_fLineShiftX = fLineShiftPrev;
                                series.m_dataCurrentLastXLine = iLastPointIndex;
                                series.m_dataCurrentFirstXLine2 = dXLinePrev;
                            }
                        }

                        // When no array was drawn and positions did not change, the values
                        // captured before preparation are restored and the clipping change is
                        // dropped, so no combine is done.
                        if (!bIsShiftXForNewlyStartedDrawdataApplied && !series.m_bIsXYDataPositionsChanged)
                        {
                            series.m_dataCurrentLastXLine = iLastPointIndex;
                            series.m_dataCurrentFirstXLine2 = dXLinePrev;
                            series.m_fLineShiftX = fLineShiftPrev;
                            bClippingChanged = false;
                        }
                    }
                    else if (!series.m_bIsXYDataPositionsChanged)
                    {
                        series.m_dataCurrentLastXLine = iLastPointIndex;
                        series.m_dataCurrentFirstXLine2 = dXLinePrev;
                        series.m_fLineShiftX = fLineShiftPrev;
                        bClippingChanged = false;
                    }
                }
                else if (context.IsUsed)
                {
                    if (context.m_enumScrollMode == XAxisScrollMode.Scrolling)
                    {
                        fScrollShift = context.GetDimensionOffset(dxMinVisible, false) - context.GetDimensionOffset(dXMinAxisPrev, false);
                        if (series.m_bScrollModeShiftPixelRounding) fScrollShift = ShiftPixelAlignment(series, fScrollShift);
                        bSweepPositionUpdate = true;
                    }
                    bShiftData = true;
                    bScrollAfter = true;
                }

                // When a shift is due in Scrolling mode and a previous first X exists, the shift
                // is recomputed from the line's stored first X to dXMin. This replaces any value
                // computed above, and the sweep right position is updated too.
                if (bShiftData && context.IsUsed && context.m_enumScrollMode == XAxisScrollMode.Scrolling && dXLinePrev != double.MinValue)
                {
                    fScrollShift = context.GetDimensionOffset(series.m_dataCurrentFirstXLine, false) - context.GetDimensionOffset(dXMin, false);
                    bSweepPositionUpdate = true;
                    if (bSweepPositionUpdate) series.m_fSweepRightPosition = fSweepShiftX;
                    if (series.m_bScrollModeShiftPixelRounding)
                    {
                        fScrollShift = ShiftPixelAlignment(series, fScrollShift);
                    }
                    series.m_fLineShiftX += fScrollShift;
                    // With only one item pending, the stored last point X is moved by the same
                    // amount, so the next first-point snap still lines up.
                    if (series.m_linedataPending[iDataDrawOffset].Items.Count == 1) series.m_fSweepShiftXPrev += fScrollShift;
                }

                if (bClippingChanged || bShiftData || (bLineContinuous && series.m_bIsXYDataPositionsChanged))
                {
                    if (iListIndex == 0)
                    {
                        object drawData1 = null;

                        // In Scrolling mode a shift-only pass calls ShiftDataX on the pending
                        // items. A round join wider than 1 combines with the third argument set
                        // only when data breaking is off. Every other case combines with true. Any
                        // result is appended to the pending slot.
                        if (context.m_enumScrollMode == XAxisScrollMode.Scrolling)
                        {
                            if (bScrollAfter)
                            {
                                drawData1 = m_rd.ShiftDataX(series.m_linedataPending[iDataDrawOffset].Items, fScrollShift);
                            }
                            else if (series.m_lineStyle.m_enumLineJoinStyle == LineJoin.Round && series.m_lineStyle.Width > 1)
                            {
                                drawData1 = m_rd.CombineDrawData(series.m_linedataPending[iDataDrawOffset].Items, fScrollShift, !series.m_dataBreaking.m_bEnabled);
                            }
                            else
                            {
                                drawData1 = m_rd.CombineDrawData(series.m_linedataPending[iDataDrawOffset].Items, fScrollShift, true);
                            }

                            if (drawData1 != null)
                            {
                                series.m_linedataPending[iDataDrawOffset].Add(drawData1);
                                drawData1 = null;
                            }
                        }
                        else
                        {
                            // Vertex-buffer storage is used only for a solid pattern in Sweeping
                            // mode with iPatternData above 1.
                            bool bStoreInVertexBuffer = series.m_lineStyle.m_enumPattern == LinePattern.Solid && (context.m_enumScrollMode == XAxisScrollMode.Sweeping && iPatternData > 1);
                            object drawData2 = null;
                            //Combine
                            if (series.m_linedataPending[iDataDrawOffset].Items.Count > 1)
                            {
                                // Several pending items are merged into one, and the slot is
                                // refilled with the merged result only if it is not null.
                                drawData1 = m_rd.CombineDrawData(series.m_linedataPending[iDataDrawOffset].Items, false, true);
                                series.m_linedataPending[iDataDrawOffset].Items.Clear();
                                if (drawData1 != null) series.m_linedataPending[iDataDrawOffset].Add(drawData1);
                            }
                            if (series.m_linedataPending[iDataDrawOffset].Items.Count > 0)
                            {
                                drawData2 = series.m_linedataPending[iDataDrawOffset].Items[0];
                            }
                            // Draw data too big for the vertex buffer turns storage off and
                            // releases any buffer already held.
                            if (bStoreInVertexBuffer && m_rd.IsDrawDataTooBigForVertexBuffer(drawData2))
                            {
                                //Too big to store.
                                bStoreInVertexBuffer = false;
                                if (series.m_drawdataVertexBuffer != null)
                                {
                                    //Dispose in case not yet disposed.
                                    m_rd.DisposeVertexBuffer(ref series.m_drawdataVertexBuffer);
                                    series.m_drawdataVertexBuffer = null;
                                }
                            }

                            if (bStoreInVertexBuffer && series.m_linedataPending[iDataDrawOffset].Items.Count > 0)
                            {
                                // The point count written by StoreVertexBufferDataFromVertices
                                // goes into m_iDrawdataVertexBufferPointCount.
                                series.m_drawdataVertexBuffer = m_rd.StoreVertexBufferDataFromVertices(series.m_drawdataVertexBuffer, drawData2, true, out series.m_iDrawdataVertexBufferPointCount);
                            }
                        }
                    }
                    else
                    {
                        // List 1 data is combined the same way, with the shift in Scrolling mode
                        // and without it otherwise. The result is appended to m_linedataPending2.
                        object drawData1 = null;
                        if (context.m_enumScrollMode == XAxisScrollMode.Scrolling)
                        {
                            drawData1 = m_rd.CombineDrawData(series.m_linedataPending2, fScrollShift, true);
                        }
                        else
                        {
                            drawData1 = m_rd.CombineDrawData(series.m_linedataPending2, false, true);
                        }

                        if (drawData1 != null)
                        {
                            series.m_linedataPending2.Add(drawData1);
                        }
                    }
                }
                series.m_drawdataTempLinePoints = null;
                // Recording dXMin as the line's first X means the next call's moved-start test
                // compares against this pass.
                series.m_dataCurrentFirstXLine = dXMin;
            }



            if (series.m_bPointsVisible)
            {
                // The locals capture the point state before preparation so it can be compared or
                // restored afterwards.
                bool bStoreInTexture = false;
                bool bNeedShifting = false;
                int iLastPointIndex = series.m_dataCurrentLastXPoint;
                double dXPointPrev = series.m_dataCurrentFirstXPoint2;
                float fPointShiftPrev = series.m_fPointsShiftX;
                bool bPointsChanged = false;
                bool bSweepPositionUpdate = false;

                if ((iListIndex == 0 && bNeedUpdate1 != false) || (iListIndex == 1 && bNeedUpdate2 != false))
                {
                    // 1 marks an empty list-0 points collection. 3, not 2, marks an empty list-1
                    // points collection; both are passed to point preparation.
                    int iCalculationForInitialXExtremes = 0;
                    if (iListIndex == 0)
                    {
                        if (series.m_pointsPending.Count == 0)
                        {
                            iCalculationForInitialXExtremes = 1;
                        }
                    }
                    else
                    {
                        if (series.m_pointsPending2.Count == 0)
                        {
                            iCalculationForInitialXExtremes = 3;
                        }
                    }

                    // Besides the positions, this returns aPointsExtra, which the highlight
                    // coloring and MakeShapeListDrawData use.
                    PointFloat[] aPoints = series.PreparePointsForPointDrawData(dXMinAxisPrev, dXMin, KS, m_viewXY.m_iMarginLeft, m_viewXY.m_iMarginRight,
                            iListIndex, dXCalcCorrection, iCalculationForInitialXExtremes, fSweepShiftX, out var aPointsExtra);
                    iDataDrawOffset = series.GetDataListIndex(); // The method above can change the data list index.

                    // Points count as changed when the last drawn point index moved. Freeform
                    // series always count as changed.
                    bPointsChanged = !(series.m_dataCurrentLastXPoint == iLastPointIndex);
                    if (series is Arction.Wpf.SemibindableCharting.SeriesXY.FreeformPointLineSeries) bPointsChanged = true;

                    if (context.m_enumScrollMode == XAxisScrollMode.None)
                    {
                        // Texture storage is chosen only for LotsOfPixels with scroll mode None.
                        // The optimized flag below covers Pixels, and LotsOfPixels in any other
                        // scroll mode.
                        bStoreInTexture = series.m_pointsOptimization == PointsRenderOptimization.LotsOfPixels;
                    }

                    if (bPointsChanged)
                    {
                        // The points compute their own shift only when no line is visible, because
                        // the line block already set fScrollShift otherwise.
                        if (context.IsUsed && dXPointPrev != double.MinValue && !series.m_bLineVisible && context.m_enumScrollMode == XAxisScrollMode.Scrolling)
                        {
                            fScrollShift = context.GetDimensionOffset(dXPointPrev, false) - fPointShiftPrev;
                            if (series.m_bScrollModeShiftPixelRounding)
                            {
                                fScrollShift = ShiftPixelAlignment(series, fScrollShift);
                            }
                        }

                        PointColoringTarget coloringTarget = default(PointColoringTarget);
                        if (series is IPointColoringSeries)
                        {
                            coloringTarget = (series as IPointColoringSeries).ColoringTarget;
                        }

                        if (aPoints != null)
                        {
                            // A bitmap shape gets its texture created when its index is negative
                            // or the texture at that index is disposed.
                            if (series.m_pointStyle.m_enumShape == Shape.Bitmap)
                            {
                                if (series.m_pointStyle.m_iBitmapTextureIndex < 0 || m_rd.IsTextureDisposed(series.m_pointStyle.m_iBitmapTextureIndex))
                                {
                                    series.m_pointStyle.m_iBitmapTextureIndex = m_rd.CreateTexture(series.m_pointStyle.m_bitmapImage, series.m_pointStyle.m_btBitmapAlphaLevel, false);
                                }
                            }
                            Arction.RenderingEngine.DrawData.DisposeAndNull(ref series.m_drawdataPointsPointSeries);

                            bool bUseOptimized = (series.m_pointsOptimization == PointsRenderOptimization.Pixels)
                                || (series.m_pointsOptimization == PointsRenderOptimization.LotsOfPixels && !(context.m_enumScrollMode == XAxisScrollMode.None));

                            if (series.IsHighlighted())
                            {
                                series.m_bDisplayMouseHighlightBlink = true;

                                System.Drawing.Color aColorBlend;
                                if (series.m_mouseHighlight == MouseOverHighlight.Blink)
                                {
                                    IS++;
                                    aColorBlend = UR;
                                }
                                else
                                {
                                    aColorBlend = DefaultColors.HighlightBlend;
                                }

                                // With a non-default coloring target, each extra point gets the
                                // highlight color applied in parallel before the shapes are built.
                                if (coloringTarget != default(PointColoringTarget))
                                {
                                    int iHighlightColor = aColorBlend.ToArgb();
                                    System.Threading.Tasks.Parallel.For(0, aPointsExtra.Length, CpuWorkload.TrivialIterations, i => HighlightPointColor(aPointsExtra, i, iHighlightColor));
                                }

                                m_rd.MakeShapeListDrawData(ref series.m_drawdataPointsPointSeries,
                                    aPoints, ExtensionsClass.GetPointStyleSelectedFlags(series.m_pointStyle),
                                    !series.m_bMouseInteraction, bUseOptimized, aPointsExtra,
                                    coloringTarget);
                            }
                            else
                            {
                                series.m_bDisplayMouseHighlightBlink = false;
                                // For texture storage the clipping area is the axis' X clip for
                                // list 0 or its Y clip for list 1, intersected with the view's
                                // column clipping.
                                if (bStoreInTexture)
                                {
                                    System.Drawing.Rectangle rclipping;
                                    if (iListIndex == 0)
                                    {
                                        rclipping = System.Drawing.Rectangle.Intersect(context.m_rectClippingX, m_viewXY.m_rectColumnAxisAndAnnotationsClipping);
                                    }
                                    else
                                    {
                                        rclipping = System.Drawing.Rectangle.Intersect(context.m_rectClippingY, m_viewXY.m_rectColumnAxisAndAnnotationsClipping);
                                    }
                                    // The area is widened by one in each direction, for example
                                    // 800x600 becomes 801x601. The widened width is also the value
                                    // stored as the row width.
                                    rclipping.Width += 1;
                                    rclipping.Height += 1;

                                    // The points are turned into on/off pixels inside that area.
                                    // The old points texture is released before the new one is
                                    // created in point color 1.
                                    series.tempPointData = m_rd.CoordsToOnOffPixels(aPoints, iListIndex, rclipping);
                                    ExtensionsClass.DisposeTexture(this, ref series.m_iPointsTextureIndex);
                                    series.m_iPointsTextureIndex = m_rd.CreateTexture(series.tempPointData, series.m_pointStyle.m_color1, rclipping);
                                    series.m_iWidthForSingleScreenLineOfPoints = rclipping.Width;
                                }
                                else
                                {
                                    //Not highlighted, regular draw method
                                    m_rd.MakeShapeListDrawData(ref series.m_drawdataPointsPointSeries,
                                        aPoints, ExtensionsClass.GetPointStyleSelectedFlags(series.m_pointStyle),
                                        !series.m_bMouseInteraction, bUseOptimized, aPointsExtra, coloringTarget);
                                }
                            }
                        }
                    }
                    else if (context.IsUsed)
                    {
                        // Unchanged points keep the shift they had before preparation.
                        series.m_fPointsShiftX = fPointShiftPrev;
                    }
                }
                else if (context.IsUsed)
                {
                    if (!series.m_bLineVisible && context.m_enumScrollMode == XAxisScrollMode.Scrolling)
                    {
                        fScrollShift = context.GetDimensionOffset(series.m_stat.VisibleXMin, false) - context.GetDimensionOffset(dXMinAxisPrev, false);
                        series.m_fPointsShiftX += fScrollShift;
                        if (series.m_bScrollModeShiftPixelRounding) fScrollShift = ShiftPixelAlignment(series, fScrollShift);
                        bSweepPositionUpdate = true;
                    }
                    bNeedShifting = true;
                    bShiftData = true;
                }

                // In Scrolling mode without a visible line, the shift is recomputed from the
                // points' stored first X to dXMin and always snapped to whole pixels.
                if (bShiftData && context.IsUsed && !series.m_bLineVisible && context.m_enumScrollMode == XAxisScrollMode.Scrolling)
                {
                    fScrollShift = context.GetDimensionOffset(series.m_dataCurrentFirstXPoint, false) - context.GetDimensionOffset(dXMin, false);
                    if (bSweepPositionUpdate)
                    {
                        series.m_fSweepRightPosition = fSweepShiftX;
                    }
                    fScrollShift = ShiftPixelAlignment(series, fScrollShift);
                }

                if (bPointsChanged || bShiftData)
                {
                    // Pending point data is updated only when no points texture is held, that is
                    // while the texture index is negative.
                    if (0 > series.m_iPointsTextureIndex)
                    {
                        if (iListIndex == 0)
                        {
                            object drawData2 = null;
                            if (series.m_drawdataPointsPointSeries != null)
                            {
                                series.m_pointsPending[iDataDrawOffset].Add(series.m_drawdataPointsPointSeries);
                            }

                            // A shift-only pass moves the pending items with ShiftDataX. A rebuild
                            // combines them, with the shift applied in Scrolling mode and without
                            // it otherwise. Any result is appended to the slot.
                            if (context.m_enumScrollMode == XAxisScrollMode.Scrolling)
                            {
                                if (bNeedShifting)
                                {
                                    drawData2 = m_rd.ShiftDataX(series.m_pointsPending[iDataDrawOffset].Items, fScrollShift);
                                }
                                else
                                {
                                    drawData2 = m_rd.CombineDrawData(series.m_pointsPending[iDataDrawOffset].Items, fScrollShift, true);
                                }
                            }
                            else
                            {
                                drawData2 = m_rd.CombineDrawData(series.m_pointsPending[iDataDrawOffset].Items, false, true);
                            }
                            if (drawData2 != null) series.m_pointsPending[iDataDrawOffset].Add(drawData2);
                        }
                        else
                        {
                            if (series.m_drawdataPointsPointSeries != null) series.m_pointsPending2.Add(series.m_drawdataPointsPointSeries);
                            object drawData2 = null;
                            if (context.m_enumScrollMode == XAxisScrollMode.Scrolling)
                            {
                                drawData2 = m_rd.CombineDrawData(series.m_pointsPending2, fScrollShift, true);
                            }
                            else
                            {
                                drawData2 = m_rd.CombineDrawData(series.m_pointsPending2, false, true);
                            }
                            if (drawData2 != null) series.m_pointsPending2.Add(drawData2);
                        }
                        // The built point data now belongs to the pending collection, so the field
                        // is set to null.
                        series.m_drawdataPointsPointSeries = null;
                    }
                }

                series.m_dataCurrentFirstXPoint = dXMin;
            }
            // The previous axis start is recorded as the visible minimum; the next call's
            // shift-only paths measure from it.
            series.m_stat.VisibleXMin = dXMinAxisPrev;
        }
        /// <summary>
        /// Handles a stock series only when it is visible, belongs to the given X axis and has
        /// candles. It first resolves a missing XAxis from the assigned index when that index lies
        /// within the view's X axis list. It throws ChartException for axis indices that are not in
        /// the view's lists. Then it passes dXMin, dXMax and dXFirst to PointLineSeriesRawData.
        /// </summary>
        private void AutoScrollData(Arction.Wpf.SemibindableCharting.SeriesXY.StockSeries series, int iListIndex, AxisX context, double dXMin, double dXMax, double dXFirst, int iPatternData)
        {
            if (!series.HasXAxisValue(m_viewXY)) series.SetXAxisValue(m_viewXY);
            if (series.XAxis == null && series.m_iAssignXAxisIndex >= 0)
            {
                if (series.m_iAssignXAxisIndex < (m_viewXY.m_listXAxes != null ? m_viewXY.m_listXAxes.Count : 0))
                {
                    series.XAxis = m_viewXY.m_listXAxes[series.m_iAssignXAxisIndex];
                }
            }
            if (!series.m_bVisible || series.XAxis != context) return;
            if (series.m_iCandlesCount == 0) return;
            if (!m_viewXY.IsAxisIndexInAxisList(series))
                throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, Messages.S037F, false);
            if (!m_viewXY.IsYAxisIndexInAxisList(series))
                throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, Messages.S0503, false);
            // Here Layered layout sets the Y index to 0 before the negative check, so the method
            // returns on that check only in other layouts.
            int iAxisYListIndex = (m_viewXY.m_listYAxes != null) ? m_viewXY.m_listYAxes.IndexOf(series.YAxis) : -1;
            YAxesLayout enumLayoutType = YAxesLayout.Layered;
            if (m_viewXY.m_axisLayout != null)
            {
                enumLayoutType = m_viewXY.m_axisLayout.m_YAxesLayout;
            }
            if (enumLayoutType == YAxesLayout.Layered)
            {
                iAxisYListIndex = 0;
            }
            if (iAxisYListIndex < 0) return;
            // The flag is cleared before the reset check, so only a reset on this pass skips the
            // series; a reset from an earlier pass does not.
            if (!series.m_bVisible || series.YAxis == null) return;
            series.m_bResetMinMipMaps = false;
            series.ResetMinMipMapsIfNeeded(ref series.m_bResetMinMipMaps);
            if (series.m_bResetMinMipMaps) return;

            //Calculate
            PointLineSeriesRawData(series, dXMin, dXMax, iListIndex, dXFirst);
        }
        #endregion
    }
}
