/*
 * Builds and refreshes the cached render geometry of point-line series for one draw-data target,
 * and runs high-low and stock series processing on worker threads. ProcessPointLineSeries checks
 * the axis assignment and reads the per-series change flags and the current X values. From these
 * it decides whether draw data must be rebuilt or only shifted. It then handles error bars, the
 * line and the points in that order, storing results in pools on the series that are folded back
 * to one combined entry after each update. The X values, offsets and VisibleXMin it writes back
 * become the baseline for the next call. The thread procedures walk a slice of a shared list,
 * process each series, then call EndAdding and signal a done event.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Diagnostics;
using Arction.DirectXComponents;
using SharpDX;
using System.Xml.Serialization;
using System.Drawing;
using S = SharpDX.DirectWrite;
using Arction.LightningChartUltimate.SeriesXY;
using Arction.LightningChartUltimate.SplittersNamespace;
using Arction.LightningChartUltimate.Axes;
using Arction.LightningChartUltimate.Views.ViewXY;
using Arction.LightningChartUltimate.Serialization;
namespace Arction.LightningChartUltimate
{
    /// <summary>
    /// Chart control.
    /// </summary>
    public sealed partial class LightningChartUltimate
        : UserControl
        , IChartNode

    {

        #region Add/Remove Series

        /// <summary>
        /// drawDataIndex 0 works on the XMaxX pools and 1 on the XY or last-segment pools. The
        /// three checkIfValueChanged values are compared with X values stored on the series to find
        /// scrolling, and cycle is read only for the sweeping bitmap rule further down.
        /// </summary>
        void ProcessPointLineSeries(Arction.LightningChartUltimate.SeriesXY.PointLineSeriesBase series, int drawDataIndex, double checkIfValueChanged_XMin, double checkIfValueChanged_X, double checkIfValueChanged_Y,
          int cycle)
        {

            // The flag is reset before SetAxisInterrupt gets it by ref, so a value left from an
            // earlier call cannot skip this one.
            series.DoAxisInterrupt = false;
            series.SetAxisInterrupt(ref series.DoAxisInterrupt);
            if (series.DoAxisInterrupt)
                return;
            if (m_rd == null)
                return;

            // A negative assignment index leaves the series without an axis, so there is nothing
            // to build and no exception is raised.
            if (series.m_iAssignXAxisIndex < 0 || series.m_iAssignYAxisIndex < 0)
                return;

            // The check throws only after both indexes were found non-negative above, so an
            // unassigned series returns quietly instead.
            if (!m_viewXY.CheckAssignedXAxis(series))
                throw new ChartException(ErrorType.InvalidAxisIndexForSeries, TI.A(23006), DateTime.Now);
            Axes.AxisX xAxis = series.AssignXAxis;
            if (xAxis == null)
                return;
            if (series.AssignYAxis == null)
                return;
            if (!m_viewXY.CheckAssignedYAxis(series))
                throw new ChartException(ErrorType.InvalidAxisIndexForSeries, TI.A(23138), DateTime.Now);
            if (series.AssignYAxis == null || series.m_iAssignYAxisIndex < 0)
                return;
            // recalculate asks for a rebuild of target 0, force for a rebuild of target 1, and
            // scrollForce for an offset shift of the pools already built.
            bool recalculate = false;
            bool force = false;
            bool scrollForce = false;
            PointLineSeries pointLineSeries = null;
            FreeformPointLineSeries freeformSeries = null;
            bool errors = false;
            // errors becomes true when either X or Y error bars are shown; other series types keep
            // it false and skip the error-bar block.
            if (series is PointLineSeries)
            {
                pointLineSeries = series as PointLineSeries;
                errors = pointLineSeries.m_errorBarSettings.m_bShowXError || pointLineSeries.m_errorBarSettings.m_bShowYError;

            }
            else if (series is FreeformPointLineSeries)
            {
                freeformSeries = series as FreeformPointLineSeries;
                errors = freeformSeries.m_errorBarSettings.m_bShowXError || freeformSeries.m_errorBarSettings.m_bShowYError;
            }
            // The change flag is consumed per target: it is cleared here, so a later call with no
            // new points takes the shift path instead of rebuilding.
            if (series.m_aHasPointsChangedSinceLastDrawdataUpdate[drawDataIndex])
            {
                if (drawDataIndex == 0)
                    recalculate = true;
                else
                    force = true;
                series.m_aHasPointsChangedSinceLastDrawdataUpdate[drawDataIndex] = false;
            }
            // This snapshot is taken before the empty-pool and scroll rules can raise recalculate,
            // so the check further down can tell a data change from a scroll.
            bool recalculateXY = recalculate;

            // An empty XMaxX pool with the line shown has nothing to shift, so a full rebuild is
            // requested even when no points changed.
            if (series.m_bLineVisible && series.m_aPolylinesDrawDataListXMaxX != null)
            {
                if (series.m_aPolylinesDrawDataListXMaxX.Count == 0)
                    recalculate = true;
            }


            // Scroll handling starts when X moved since the last line build or the last points
            // build. It also starts when the error-bar offset moved while points beyond the last
            // drawn index remain on an axis with m_bTSeriesAssignedToAxis set.
            if ((series.m_bLineVisible && checkIfValueChanged_X != series.m_line_XOld) ||
                (series.m_bPointsVisible && checkIfValueChanged_X != series.m_points_XOld) ||
                (errors && pointLineSeries != null && checkIfValueChanged_X != pointLineSeries.m_dPreviousErrorDrawdataXOffset && series.m_iLastXIndex < series.m_iNumberOfPoints - 1 && xAxis.m_bTSeriesAssignedToAxis))
            {
                if (xAxis.m_enumScrollMode == XAxisScrollMode.Scrolling)
                {
                    // The flag is cleared as it is consumed, so later scrolls go back to the index
                    // test below.
                    if (series.m_bForceFullUpdate)  // force recalculation once
                    {
                        scrollForce = true;
                        recalculate = true;
                        series.m_bForceFullUpdate = false;
                    }
                    else if ((series.m_iLastXIndex < series.m_iNumberOfPoints - 1 && series.m_bLineVisible) ||
                        (series.m_iLastXIndexPoints < series.m_iNumberOfPoints - 1 && series.m_bPointsVisible))
                    {
                        // With 100 points and m_iLastXIndex at 40, 40 < 99 so undrawn points
                        // remain and a scroll rebuild is set up, unless new data has already asked
                        // for one.
                        if (!recalculateXY)
                        {
                            scrollForce = true;
                            recalculate = true;
                        }
                    }
                }
            }

            // IndexOf gives -1 when the assigned Y axis is not in the view's list, and the series
            // is then skipped.
            int yIndex = m_viewXY.m_listYAxes.IndexOf(series.AssignYAxis);
            if (yIndex < 0)
                return;

            YAxesLayout axisLayout = YAxesLayout.Layered;
            if (m_viewXY.m_axisLayout != null)
                axisLayout = m_viewXY.m_axisLayout.m_YAxesLayout;

            // In Layered layout every Y axis shares slot 0, so a series on the third Y axis (index
            // 2) builds into slot 0; other layouts keep 2.
            if (axisLayout == YAxesLayout.Layered)
                yIndex = 0;

            float rightShift = 0.0f;
            double previousVisibleX = 0;
            // The old VisibleXMin is saved here because it is overwritten with
            // checkIfValueChanged_XMin at the end, and the line shift needs the old value.
            double tempMinimum = series.m_stat.VisibleXMin;
            int xErrorDirectionChangedShifter;
            if (errors)
            {
                // The shifter is 1 when the target-0 X error gap pool is empty and 2 when the
                // target-1 XY error gap pool is empty, otherwise 0. It is handed unchanged to
                // BuildPointsAndErrors.
                xErrorDirectionChangedShifter = 0;
                pointLineSeries = series as PointLineSeries;
                freeformSeries = series as FreeformPointLineSeries;
                // This is the same rebuild condition the line and points sections use: target 0
                // rebuilds on recalculate, target 1 on force.
                if ((drawDataIndex == 0 && recalculate != false) || (drawDataIndex == 1 && force != false))
                {
                    if (pointLineSeries != null)
                    {
                        previousVisibleX = pointLineSeries.m_dLastErrorDrawdataXOffset;
                        if (drawDataIndex == 0)
                        {
                            if (pointLineSeries.m_aXErrorGaps.Count == 0)
                                xErrorDirectionChangedShifter = 1;
                        }
                        else
                        {
                            if (pointLineSeries.m_aErrorGapsXY.Count == 0)
                                xErrorDirectionChangedShifter = 2;
                        }
                    }
                    else if (freeformSeries != null)
                    {
                        // A freeform series always uses 0.0 here, so the double.MinValue test
                        // below always lets it through.
                        previousVisibleX = 0.0;
                        if (drawDataIndex == 0)
                        {
                            if (freeformSeries.m_aXErrorGaps.Count == 0)
                                xErrorDirectionChangedShifter = 1;
                        }
                        else
                        {
                            if (freeformSeries.m_aErrorGapsXY.Count == 0)
                                xErrorDirectionChangedShifter = 2;
                        }
                    }
                    // double.MinValue is the value that stops the shift of existing error gaps;
                    // any other stored offset lets them move.
                    if (xAxis.m_bTSeriesAssignedToAxis && previousVisibleX != double.MinValue)
                    {
                        if (pointLineSeries != null)
                        {
                            // Process backlog (error bars)
                            float errorShift = (float)xAxis.ValueToCoord(pointLineSeries.m_dPreviousErrorDrawdataXOffset) - (float)xAxis.ValueToCoord(checkIfValueChanged_X);
                            // errorShift is the pixel distance from the last error offset to the
                            // current X; coordinates 480 and 500 give -20. Each pool is copied
                            // into a new list before it is passed.
                            m_rd.IncreaseXByXOffset(new List<Polyline>(pointLineSeries.m_aXErrorGaps), errorShift);
                            m_rd.IncreaseXByXOffset(new List<Polyline>(pointLineSeries.m_aYErrorGaps), errorShift);
                        }
                        else if (freeformSeries != null)
                        {
                            // Freeform error gaps are passed with a zero offset.
                            float rightShiftY = 0.0f;
                            m_rd.IncreaseXByXOffset(new List<Polyline>(freeformSeries.m_aXErrorGaps), rightShiftY);
                            m_rd.IncreaseXByXOffset(new List<Polyline>(freeformSeries.m_aYErrorGaps), rightShiftY);
                        }
                    }
                    // Existing gaps are shifted before BuildPointsAndErrors runs, so the new error
                    // geometry is built on top of the moved backlog.
                    BuildPointsAndErrors(series, checkIfValueChanged_XMin, checkIfValueChanged_X, drawDataIndex, checkIfValueChanged_Y, yIndex, xErrorDirectionChangedShifter);
                }
                else
                {
                    // Without a rebuild, the shift is measured from the X last used by the line if
                    // it is shown, otherwise from the X last used by the points.
                    float pixelOffset;
                    if (series.m_bLineVisible)
                    {
                        previousVisibleX = series.m_dPreviousDrawDataXOffset;
                        pixelOffset = (float)xAxis.ValueToCoord(series.m_line_XOld) - (float)xAxis.ValueToCoord(checkIfValueChanged_X);
                    }
                    else
                    {
                        previousVisibleX = series.m_dPrevDrawDataXOffsetPoints;
                        pixelOffset = (float)xAxis.ValueToCoord(series.m_points_XOld) - (float)xAxis.ValueToCoord(checkIfValueChanged_X);
                    }

                    if (xAxis.m_bTSeriesAssignedToAxis && previousVisibleX != double.MinValue)
                    {
                        // Process backlog (error bars)
                        if (pointLineSeries != null)
                        {
                            m_rd.IncreaseXByXOffset(new List<Polyline>(pointLineSeries.m_aXErrorGaps), pixelOffset);
                            m_rd.IncreaseXByXOffset(new List<Polyline>(pointLineSeries.m_aYErrorGaps), pixelOffset);
                        }
                        else if (freeformSeries != null)
                        {
                            m_rd.IncreaseXByXOffset(new List<Polyline>(freeformSeries.m_aXErrorGaps), pixelOffset);
                            m_rd.IncreaseXByXOffset(new List<Polyline>(freeformSeries.m_aYErrorGaps), pixelOffset);
                        }
                    }

                }
                // Storing the current X here makes the next errorShift and the error test in the
                // scroll condition measure from this call.
                if (pointLineSeries != null)
                    pointLineSeries.m_dPreviousErrorDrawdataXOffset = checkIfValueChanged_X;
            }


            #region  -Line-
            // This offset is read before the line section can change it. It is passed to both
            // GetDrawdataLine and GetDrawdataPoints and written back during a line scroll.
            float previousPixelOffset = series.m_dPreviousLineDrawDataPixelOffset;
            if (series.m_bLineVisible)
            {
                // Cleared so that when no new polyline is built, nothing stale is appended to the
                // pools below.
                series.m_aLastLineDrawnData = null;

                bool noLongerHidden = false;
                previousVisibleX = series.m_dPreviousDrawDataXOffset;

                float prevDrawDataPixelOffset = series.m_dPreviousDrawDataPixelOffset;
                int prevIndexParam = series.m_iLastXIndex;
                bool drawDataRangeChanged = false;
                bool combineAnchorLastPoint = false;
                // Anchoring to the previous segment is asked for when a previous last index is
                // positive, or when m_iLastXIndex is -2.
                bool combineAnchorPoint = prevIndexParam > 0 || series.m_iLastXIndex == -2;
                if (((drawDataIndex == 0 && recalculate != false) || (drawDataIndex == 1 && force != false)))
                {
                    PointFloat[] drawData;

                    // The shifter is 1 when the XMaxX line pool is empty for target 0 and 2 when
                    // the last-segment pool is empty for target 1, otherwise 0.
                    int xErrorDirectionChangedShifter2 = 0;
                    if (drawDataIndex == 0)
                    {
                        if (series.m_aPolylinesDrawDataListXMaxX.Count == 0)
                            xErrorDirectionChangedShifter2 = 1;
                    }
                    else
                    {
                        if (series.m_aPolylinesPoolLastSegmentsXY.Count == 0)
                            xErrorDirectionChangedShifter2 = 2;
                    }
                    drawData = series.GetDrawdataLine(checkIfValueChanged_XMin, checkIfValueChanged_X, QM, m_viewXY.m_iMarginLeft, m_viewXY.m_iMarginRight, drawDataIndex, checkIfValueChanged_Y, xErrorDirectionChangedShifter2, previousPixelOffset);

                    // GetDrawdataLine can move m_iLastXIndex; if it kept the value read before the
                    // call, no new range was produced and the pools are left as they are.
                    drawDataRangeChanged = !(prevIndexParam == series.m_iLastXIndex);
                    // Freeform series are always treated as changed, so each rebuild adds a new
                    // polyline for them.
                    if (series is FreeformPointLineSeries)
                        drawDataRangeChanged = true;
                    if (drawDataRangeChanged)
                    {

                        // The shift is the pixel coordinate of the previous visible X minus the
                        // stored pixel offset; a coordinate of 300 with an offset of 296 gives 4.
                        if (xAxis.m_bTSeriesAssignedToAxis && previousVisibleX != double.MinValue && xAxis.m_enumScrollMode == XAxisScrollMode.Scrolling)
                        {
                            rightShift = (float)xAxis.ValueToCoord(previousVisibleX) - prevDrawDataPixelOffset;

                            // CalculateScrollModeShift replaces the raw shift only when pixel
                            // rounding is turned on for the series.
                            if (series.m_bScrollModeShiftPixelRounding)
                                rightShift = CalculateScrollModeShift(series, rightShift);
                        }

                        // New drawdata is added to pool, old one no more used!
                        if (drawData != null)
                        {
                            bool forceGapCreate = true;
                            bool calculateMinMax = series.m_lineStyle.m_enumPattern == LinePattern.Solid;
                            // Gaps are always created; min/max is computed only for a solid
                            // pattern. gapIndices may come back null when there are no gaps.
                            int[] gapIndices = series.CreateGaps(ref drawData, forceGapCreate, calculateMinMax);

                            bool proceedWithPolyline = true;
                            // With gaps and a width above 1, the points and indices are cloned and
                            // passed with true in the second argument; otherwise the original
                            // arrays go with false.
                            if (gapIndices != null && series.m_lineStyle.m_fWidth > 1.0f)
                                proceedWithPolyline = false;

                            // A separate style is built when any mouse interaction count is
                            // nonzero or hatch highlighting is on. It copies pattern, scale,
                            // mitering and anti-aliasing from the line style.
                            if (!(series.m_iMouseInteraction == 0) || series.m_bHatchStyleHighlight == true)
                            {
                                LineStyle markStyle = new LineStyle(null);
                                markStyle.m_enumPattern = series.m_lineStyle.m_enumPattern;
                                markStyle.m_iPatternScale = series.m_lineStyle.m_iPatternScale;
                                markStyle.m_enumJointMitering = series.m_lineStyle.m_enumJointMitering;
                                // Blink increments OM on each build and blends the line color
                                // halfway toward ZL. The width grows by 2, so a 1-pixel line draws
                                // 3 wide.
                                if (series.m_mouseHighlight == MouseOverHighlight.Blink)
                                {
                                    series.m_bDrawMouseInteractionWithHatchStyle = true;

                                    OM++;
                                    markStyle.m_color = ChartTools.CalcGradient(series.m_lineStyle.m_color, ZL, 50);
                                    markStyle.m_fWidth = series.m_lineStyle.m_fWidth + 2;

                                }
                                else if (series.m_mouseHighlight == MouseOverHighlight.Simple)
                                {
                                    series.m_bDrawMouseInteractionWithHatchStyle = true;
                                    markStyle.m_color = ChartTools.CalcGradient(series.m_lineStyle.m_color, DefaultColors.SimpleHighlightGradient, 50);
                                    markStyle.m_fWidth = series.m_lineStyle.m_fWidth + 2;
                                }
                                else
                                {
                                    // Any other highlight mode keeps the line's own color and
                                    // width, and the hatch drawing flag is cleared.
                                    series.m_bDrawMouseInteractionWithHatchStyle = false;
                                    markStyle.m_color = series.m_lineStyle.m_color;
                                    markStyle.m_fWidth = series.m_lineStyle.m_fWidth;
                                }
                                markStyle.m_enumAntiAliasing = series.m_lineStyle.m_enumAntiAliasing;

                                if (proceedWithPolyline)
                                {
                                    series.m_aLastLineDrawnData = m_rd.AddPolyline(drawData, false, markStyle, true, combineAnchorPoint, gapIndices);
                                }
                                else
                                {
                                    PointFloat[] temp2Points = TypeHelpers.CloneArray(drawData);
                                    int[] temp2Indices = TypeHelpers.CloneArray(gapIndices);
                                    series.m_aLastLineDrawnData = m_rd.AddPolyline(temp2Points, true, markStyle, true, combineAnchorPoint, temp2Indices);
                                }

                            }
                            else
                            {
                                series.m_bDrawMouseInteractionWithHatchStyle = false;
                                if (proceedWithPolyline)
                                {
                                    series.m_aLastLineDrawnData = m_rd.AddPolyline(drawData, false, series.m_lineStyle, true, combineAnchorPoint, gapIndices);
                                }
                                else
                                {
                                    PointFloat[] temp2Points = TypeHelpers.CloneArray(drawData);
                                    int[] temp2Indices = TypeHelpers.CloneArray(gapIndices);
                                    series.m_aLastLineDrawnData = m_rd.AddPolyline(temp2Points, true, series.m_lineStyle, true, combineAnchorPoint, temp2Indices);
                                }
                            }
                        }
                    } // end if (drawDataRangeChanged)
                    else
                    {
                        // The range did not change, so the stored pixel offset is written back
                        // with the value read at the start of the section.
                        if (xAxis.m_bTSeriesAssignedToAxis)
                        {
                            series.m_dPreviousDrawDataPixelOffset = prevDrawDataPixelOffset;
                        }
                    }
                }// end if((drawDataIndex == 0 && recalculate != false) || (drawDataIndex == 1 && force != false))
                else
                {
                    // No rebuild was asked for: while scrolling, the shift runs from the old
                    // VisibleXMin to the new XMin, so coordinates 120 and 100 give 20.
                    // noLongerHidden makes the pool go through IncreaseXByXOffset rather than
                    // AddPolyline.
                    if (xAxis.m_bTSeriesAssignedToAxis)
                    {
                        if (xAxis.m_enumScrollMode == XAxisScrollMode.Scrolling)
                        {
                            rightShift = (float)xAxis.ValueToCoord(tempMinimum) - (float)xAxis.ValueToCoord(checkIfValueChanged_XMin);
                            if (series.m_bScrollModeShiftPixelRounding)
                                rightShift = CalculateScrollModeShift(series, rightShift);
                            combineAnchorLastPoint = true;
                        }
                        scrollForce = true;
                        noLongerHidden = true;
                    }
                }
                if (scrollForce)
                {
                    // A scroll recomputes the shift from the last line X, replacing any earlier
                    // value. Old and new coordinates of 500 and 480 give 20, which is added to the
                    // stored pixel offset before rounding.
                    if (xAxis.m_bTSeriesAssignedToAxis && xAxis.m_enumScrollMode == XAxisScrollMode.Scrolling && previousVisibleX != double.MinValue)
                    {
                        rightShift = (float)xAxis.ValueToCoord(series.m_line_XOld) - (float)xAxis.ValueToCoord(checkIfValueChanged_X);
                        series.m_dPreviousDrawDataPixelOffset += rightShift;
                        combineAnchorLastPoint = true;
                        if (combineAnchorLastPoint)
                        {
                            // The line pixel offset is written back with the value read at the
                            // start of the line section.
                            series.m_dPreviousLineDrawDataPixelOffset = previousPixelOffset;
                        }
                        if (series.m_bScrollModeShiftPixelRounding)
                            rightShift = CalculateScrollModeShift(series, rightShift);

                    }
                }
                if (drawDataRangeChanged || scrollForce)
                {
                    // Target 0 folds its pool into one polyline. While scrolling the latest
                    // polyline is appended, the whole pool is passed with rightShift, and only the
                    // non-null result is kept.
                    if (drawDataIndex == 0)
                    {
                        Polyline combinedDrawdata = null;
                        if (xAxis.m_enumScrollMode == XAxisScrollMode.Scrolling)
                        {
                            if (series.m_aLastLineDrawnData != null)
                                series.m_aPolylinesDrawDataListXMaxX.Add(series.m_aLastLineDrawnData);
                            if (noLongerHidden)
                                combinedDrawdata = m_rd.IncreaseXByXOffset(series.m_aPolylinesDrawDataListXMaxX, rightShift);
                            else
                                combinedDrawdata = m_rd.AddPolyline(series.m_aPolylinesDrawDataListXMaxX, rightShift);
                            series.m_aPolylinesDrawDataListXMaxX.Clear();
                            if (combinedDrawdata != null)
                                series.m_aPolylinesDrawDataListXMaxX.Add(combinedDrawdata);
                        }
                        else
                        {
                            // Sweeping with a solid pattern after the first cycle keeps the
                            // combined line as a bitmap, so later sweeps can add to it.
                            bool combineAnchorPoint2 = series.m_lineStyle.m_enumPattern == LinePattern.Solid && xAxis.m_enumScrollMode == XAxisScrollMode.Sweeping && cycle > 1;
                            Polyline combinedPolyLine = null;
                            if (series.m_aLastLineDrawnData != null)
                                series.m_aPolylinesDrawDataListXMaxX.Add(series.m_aLastLineDrawnData);
                            // The pool is merged only when it holds more than one entry; a single
                            // entry is kept as is.
                            if (series.m_aPolylinesDrawDataListXMaxX.Count > 1)
                            {
                                combinedDrawdata = m_rd.AddPolyline(series.m_aPolylinesDrawDataListXMaxX);
                                series.m_aPolylinesDrawDataListXMaxX.Clear();
                                if (combinedDrawdata != null)
                                    series.m_aPolylinesDrawDataListXMaxX.Add(combinedDrawdata);
                            }
                            if (series.m_aPolylinesDrawDataListXMaxX.Count > 0)
                                combinedPolyLine = series.m_aPolylinesDrawDataListXMaxX[0];
                            // If the combined polyline is already disposed, the sweep bitmap is
                            // dropped and disposed, so the next Bitmaptize call starts from null.
                            if (combineAnchorPoint2 && m_rd.IsPolylineDisposed(combinedPolyLine))
                            {
                                combineAnchorPoint2 = false;
                                if (series.m_sweepingRenderBitmapForXMaxX != null)
                                {
                                    series.m_sweepingRenderBitmapForXMaxX.Dispose();
                                    series.m_sweepingRenderBitmapForXMaxX = null;
                                }
                            }
                            if (combineAnchorPoint2 && series.m_aPolylinesDrawDataListXMaxX.Count > 0)
                            {
                                // The previous bitmap is passed back in, and the pool image comes
                                // out through m_poolImageForXMaxX.
                                series.m_sweepingRenderBitmapForXMaxX = m_rd.Bitmaptize(series.m_sweepingRenderBitmapForXMaxX, combinedPolyLine, true, out series.m_poolImageForXMaxX);
                            }
                        }
                    }
                    else
                    {
                        // Target 1 always merges its last-segment pool, even a single entry,
                        // applying rightShift only in scrolling mode.
                        Polyline combinedDrawdata = null;
                        if (series.m_aLastLineDrawnData != null)
                            series.m_aPolylinesPoolLastSegmentsXY.Add(series.m_aLastLineDrawnData);
                        if (xAxis.m_enumScrollMode == XAxisScrollMode.Scrolling)
                        {
                            combinedDrawdata = m_rd.AddPolyline(series.m_aPolylinesPoolLastSegmentsXY, rightShift);
                        }
                        else
                        {
                            combinedDrawdata = m_rd.AddPolyline(series.m_aPolylinesPoolLastSegmentsXY);
                        }

                        series.m_aPolylinesPoolLastSegmentsXY.Clear();
                        if (combinedDrawdata != null)
                            series.m_aPolylinesPoolLastSegmentsXY.Add(combinedDrawdata);
                    }
                }
                // Updated last, so the scroll test at the top and the shift in the next call both
                // measure from this X.
                series.m_line_XOld = checkIfValueChanged_X;

            }

            #endregion

            #region -Points-
            if (series.m_bPointsVisible)
            {
                bool isLotPixelsWith1PixelMarkers = false;
                bool isNoLongerHidden = false;
                // Points keep their own last index, X offset and pixel offset, apart from the
                // line's, so each can be shifted on its own.
                int prevIndexParam = series.m_iLastXIndexPoints;
                previousVisibleX = series.m_dPrevDrawDataXOffsetPoints;
                float prevPixelOffset = series.m_dPreviousPointsDrawDataPixelOffset;
                bool drawDataRangeChanged = false;
                bool pointsCombineAnchorLastPoint = false;
                if ((drawDataIndex == 0 && recalculate != false) || (drawDataIndex == 1 && force != false))
                {
                    int xErrorDirectionChangedShifter2 = 0;
                    if (drawDataIndex == 0)
                    {
                        if (series.m_aPolygonsPoolPointsForDrawDataXMaxX.Count == 0)
                            xErrorDirectionChangedShifter2 = 1;
                    }
                    else
                    {
                        // The shifter is 1 when the target-0 points pool is empty and 3 when the
                        // target-1 points pool is empty, otherwise 0.
                        if (series.m_aPolygonsPoolPointsForDrawDataXY.Count == 0)
                            xErrorDirectionChangedShifter2 = 3;
                    }
                    PointFloat[] drawData = series.GetDrawdataPoints(checkIfValueChanged_XMin, checkIfValueChanged_X, QM, m_viewXY.m_iMarginLeft, m_viewXY.m_iMarginRight, drawDataIndex, checkIfValueChanged_Y, xErrorDirectionChangedShifter2, previousPixelOffset);
                    // As with the line, a last index left unchanged by GetDrawdataPoints means no
                    // new range.
                    drawDataRangeChanged = !(series.m_iLastXIndexPoints == prevIndexParam);
                    if (series is FreeformPointLineSeries)
                        drawDataRangeChanged = true;
                    // The single-pixel raster path is chosen only when the axis does not scroll;
                    // in scrolling or sweeping modes LotsOfPixels falls back to polygons with
                    // isPixels.
                    if (xAxis.m_enumScrollMode == XAxisScrollMode.None)
                    {
                        isLotPixelsWith1PixelMarkers = (series.m_pointsOptimization == PointsRenderOptimization.LotsOfPixels);
                    }

                    if (drawDataRangeChanged)
                    {
                        // The shift is computed here only when the line is hidden; with the line
                        // shown, the rightShift from the line section is reused.
                        if (xAxis.m_bTSeriesAssignedToAxis && previousVisibleX != double.MinValue && !series.m_bLineVisible && xAxis.m_enumScrollMode == XAxisScrollMode.Scrolling)
                        {
                            rightShift = (float)xAxis.ValueToCoord(previousVisibleX) - prevPixelOffset;
                            if (series.m_bScrollModeShiftPixelRounding)
                                rightShift = CalculateScrollModeShift(series, rightShift);
                        }
                        if (drawData != null)
                        {
                            // A bitmap point shape needs a live shape bitmap, so it is rebuilt
                            // when it is missing or has been disposed.
                            if (series.m_pointStyle.m_enumShape == Shape.Bitmap)
                            {
                                if (series.m_pointStyle.m_shapeBitmap == null || m_rd.IsBitmapDisposed(series.m_pointStyle.m_shapeBitmap))
                                {
                                    series.m_pointStyle.m_shapeBitmap = m_rd.Bitmaptize(series.m_pointStyle.m_bitmapImage, series.m_pointStyle.m_btBitmapAlphaLevel, false);
                                }
                            }
                            // isPixels holds for Pixels, and for LotsOfPixels whenever the axis
                            // scrolls or sweeps.
                            bool isPixels = series.m_pointsOptimization == PointsRenderOptimization.Pixels || (series.m_pointsOptimization == PointsRenderOptimization.LotsOfPixels && xAxis.m_enumScrollMode != XAxisScrollMode.None);

                            // Unlike the line, this highlight needs a highlight mode other than
                            // None together with interaction, unless hatch highlighting is on.
                            if ((series.m_mouseHighlight != MouseOverHighlight.None && series.m_iMouseInteraction != 0) || series.m_bHatchStyleHighlight == true)
                            {
                                PointShapeStyle pointShape;
                                float sizeInflation = 0f;
                                // With hatch highlighting but no highlight mode, the else branch
                                // builds a plain copy and sizeInflation stays 0.
                                if (series.m_mouseHighlight != MouseOverHighlight.None)
                                {
                                    series.m_bDrawMouseInteractionWithHatchStyle = true;
                                    Color mouseHighlightColor;
                                    if (series.m_mouseHighlight == MouseOverHighlight.Blink)
                                    {
                                        OM++;
                                        mouseHighlightColor = ZL;
                                        sizeInflation = 2f;
                                    }
                                    else
                                    {
                                        mouseHighlightColor = DefaultColors.SimpleHighlightGradient;
                                        sizeInflation = 2f;
                                    }
                                    // All three fill colors are blended halfway toward the
                                    // highlight color and the size grows by 2, so a 5 by 5 marker
                                    // draws 7 by 7. The border color and width stay unchanged.
                                    pointShape = new PointShapeStyle(null,
                                                                        series.m_pointStyle.m_enumShape,
                                                                        ChartTools.CalcGradient(series.m_pointStyle.m_color1, mouseHighlightColor, 50),
                                                                        ChartTools.CalcGradient(series.m_pointStyle.m_color2, mouseHighlightColor, 50),
                                                                        ChartTools.CalcGradient(series.m_pointStyle.m_color3, mouseHighlightColor, 50),
                                                                        series.m_pointStyle.m_colorBorder,
                                                                        series.m_pointStyle.m_fWidth + sizeInflation,
                                                                        series.m_pointStyle.m_fHeight + sizeInflation,
                                                                        series.m_pointStyle.m_fBorderWidth,
                                                                        series.m_pointStyle.m_fAngle,
                                                                        series.m_pointStyle.m_enumGradientFill,
                                                                        series.m_pointStyle.m_enumLinearGradientDirection,
                                                                        null);
                                    pointShape.m_colorBitmapImageTint = ChartTools.CalcGradient(series.m_pointStyle.m_colorBitmapImageTint, mouseHighlightColor, 50);
                                }
                                else
                                {
                                    series.m_bDrawMouseInteractionWithHatchStyle = false;

                                    pointShape = new PointShapeStyle(null,
                                                                        series.m_pointStyle.m_enumShape,
                                                                        series.m_pointStyle.m_color1,
                                                                        series.m_pointStyle.m_color2,
                                                                        series.m_pointStyle.m_color3,
                                                                        series.m_pointStyle.m_colorBorder,
                                                                        series.m_pointStyle.m_fWidth + sizeInflation,
                                                                        series.m_pointStyle.m_fHeight + sizeInflation,
                                                                        series.m_pointStyle.m_fBorderWidth,
                                                                        series.m_pointStyle.m_fAngle,
                                                                        series.m_pointStyle.m_enumGradientFill,
                                                                        series.m_pointStyle.m_enumLinearGradientDirection,
                                                                        null);
                                    pointShape.m_colorBitmapImageTint = series.m_pointStyle.m_colorBitmapImageTint;
                                }
                                // The copy has m_bDispose set to false and gets a clone of the
                                // bitmap image. It shares the same shape bitmap reference as the
                                // series style.
                                pointShape.m_bDispose = false;
                                if (series.m_pointStyle.m_bitmapImage != null)
                                    pointShape.m_bitmapImage = (Image)series.m_pointStyle.m_bitmapImage.Clone();
                                pointShape.m_iBitmapImageAndStripeWidth = series.m_pointStyle.m_iBitmapImageAndStripeWidth;
                                pointShape.m_iBitmapImageAndStripeHeight = series.m_pointStyle.m_iBitmapImageAndStripeHeight;
                                pointShape.m_shapeBitmap = series.m_pointStyle.m_shapeBitmap;
                                // Target 0 adds to the XMaxX polygon pool and target 1 adds to the
                                // XY polygon pool.
                                if (drawDataIndex == 0)
                                {
                                    series.m_aPolygonsPoolPointsForDrawDataXMaxX.Add(m_rd.AddPolygons(drawData, pointShape, !series.m_bMouseInteraction, isPixels));
                                }
                                else
                                {
                                    series.m_aPolygonsPoolPointsForDrawDataXY.Add(m_rd.AddPolygons(drawData, pointShape, !series.m_bMouseInteraction, isPixels));
                                }
                            }
                            else
                            {
                                series.m_bDrawMouseInteractionWithHatchStyle = false;
                                if (isLotPixelsWith1PixelMarkers)
                                {
                                    // The crop area is the chart rectangle for this target
                                    // intersected with the zoom rectangle, then grown by one pixel
                                    // in each direction, so 400 by 300 becomes 401 by 301.
                                    System.Drawing.Rectangle cropRect;
                                    if (drawDataIndex == 0)
                                        cropRect = Rectangle.Intersect(xAxis.m_rectangleChartXMaxX, m_viewXY.m_rectangleTargetZoomRect);
                                    else
                                        cropRect = Rectangle.Intersect(xAxis.m_rectangleChartXY, m_viewXY.m_rectangleTargetZoomRect);

                                    cropRect.Width += 1;
                                    cropRect.Height += 1;

                                    series.m_plXMaxXOrXYDataPixels = m_rd.PointFloat2PointIntImproved(drawData, drawDataIndex, cropRect);

                                    // The previous pixel bitmap is disposed before it is replaced.
                                    // m_iPixelGridConstant records the crop width used to build
                                    // the new one.
                                    if (series.m_bitmapPointsXMaxXOrXY != null)
                                        series.m_bitmapPointsXMaxXOrXY.Dispose();
                                    series.m_bitmapPointsXMaxXOrXY = m_rd.ConvertIntPointsToImage(series.m_plXMaxXOrXYDataPixels, series.m_pointStyle.m_color1, cropRect);

                                    series.m_iPixelGridConstant = cropRect.Width;
                                }
                                else
                                {
                                    // Without highlighting, the series point style itself is
                                    // passed, not a copy.
                                    if (drawDataIndex == 0)
                                    {
                                        series.m_aPolygonsPoolPointsForDrawDataXMaxX.Add(m_rd.AddPolygons(drawData, series.m_pointStyle, !series.m_bMouseInteraction,isPixels));
                                    }
                                    else
                                    {
                                        series.m_aPolygonsPoolPointsForDrawDataXY.Add(m_rd.AddPolygons(drawData, series.m_pointStyle, !series.m_bMouseInteraction, isPixels));
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // The range did not change, so the stored points pixel offset is written
                        // back with its earlier value.
                        if (xAxis.m_bTSeriesAssignedToAxis)
                        {
                            series.m_dPreviousPointsDrawDataPixelOffset = prevPixelOffset;
                        }
                    }
                }
                else
                {
                    // Without a rebuild, the points shift only when the line is hidden and
                    // scrolling; the raw shift is added to the points pixel offset before
                    // rounding. isNoLongerHidden sends the target-0 pool through
                    // IncreaseXByXOffset.
                    if (xAxis.m_bTSeriesAssignedToAxis)
                    {
                        if (!series.m_bLineVisible && xAxis.m_enumScrollMode == XAxisScrollMode.Scrolling)
                        {
                            rightShift = (float)xAxis.ValueToCoord(series.m_stat.VisibleXMin) - (float)xAxis.ValueToCoord(checkIfValueChanged_XMin);
                            series.m_dPreviousPointsDrawDataPixelOffset += rightShift;
                            if (series.m_bScrollModeShiftPixelRounding)
                                rightShift = CalculateScrollModeShift(series, rightShift);
                            pointsCombineAnchorLastPoint = true;
                        }
                        isNoLongerHidden = true;
                        scrollForce = true;
                    }
                }

                if (scrollForce)
                {
                    // A scroll recomputes the shift from the last points X. Here
                    // CalculateScrollModeShift is applied whether or not the rounding flag is set.
                    if (xAxis.m_bTSeriesAssignedToAxis && !series.m_bLineVisible && xAxis.m_enumScrollMode == XAxisScrollMode.Scrolling)
                    {
                        rightShift = (float)xAxis.ValueToCoord(series.m_points_XOld) - (float)xAxis.ValueToCoord(checkIfValueChanged_X);
                        // When the shift came from the no-rebuild branch, the line pixel offset
                        // field is written back with the value read at the start of the line
                        // section.
                        if (pointsCombineAnchorLastPoint)
                            series.m_dPreviousLineDrawDataPixelOffset = previousPixelOffset;
                        rightShift = CalculateScrollModeShift(series, rightShift);
                    }
                }
                if(drawDataRangeChanged || scrollForce)
                {
                    // The polygon pools are folded only when no pixel bitmap exists; once a raster
                    // bitmap is set, these pools are left untouched.
                    if (series.m_bitmapPointsXMaxXOrXY == null)
                    {
                        if (drawDataIndex == 0)
                        {
                            Polyline pc = null;
                            // The target-0 pool is merged into one entry. When scrolling,
                            // rightShift goes to IncreaseXByXOffset after a no-rebuild call,
                            // otherwise to AddPolyline.
                            if (xAxis.m_enumScrollMode == XAxisScrollMode.Scrolling)
                            {
                                if (isNoLongerHidden)
                                    pc = m_rd.IncreaseXByXOffset(series.m_aPolygonsPoolPointsForDrawDataXMaxX, rightShift);
                                else
                                    pc = m_rd.AddPolyline(series.m_aPolygonsPoolPointsForDrawDataXMaxX, rightShift);
                            }
                            else
                            {
                                pc = m_rd.AddPolyline(series.m_aPolygonsPoolPointsForDrawDataXMaxX);
                            }
                            series.m_aPolygonsPoolPointsForDrawDataXMaxX.Clear();
                            if (pc != null)
                                series.m_aPolygonsPoolPointsForDrawDataXMaxX.Add(pc);
                        }
                        else
                        {
                            // The target-1 pool is merged the same way, applying rightShift only
                            // in scrolling mode, and only a non-null result is kept.
                            Polyline pc = null;
                            if (xAxis.m_enumScrollMode == XAxisScrollMode.Scrolling)
                            {
                                pc = m_rd.AddPolyline(series.m_aPolygonsPoolPointsForDrawDataXY, rightShift);
                            }
                            else
                            {
                                pc = m_rd.AddPolyline(series.m_aPolygonsPoolPointsForDrawDataXY);
                            }
                            series.m_aPolygonsPoolPointsForDrawDataXY.Clear();
                            if (pc != null)
                                series.m_aPolygonsPoolPointsForDrawDataXY.Add(pc);
                        }
                    }
                }
                // Updated last, so the next call's scroll test and points shift measure from this
                // X.
                series.m_points_XOld = checkIfValueChanged_X;
            }
            #endregion


            // Written after both sections, so the line's no-rebuild shift could still read the old
            // minimum through tempMinimum.
            series.m_stat.VisibleXMin = checkIfValueChanged_XMin;



        }



        /// <summary>
        /// Runs on a worker: it processes the slice from fromIndex for count entries, so 4 and 3
        /// give entries 4, 5 and 6. EndAdding(false) then runs once, and doneEvent is set so a
        /// waiting thread can continue. The cast throws if param has another type.
        /// </summary>
        void ThreadProcHighLow(object param)
        {
            LightningChartUltimate.ThreadParamsProcessHighLowSeries paramOut = (LightningChartUltimate.ThreadParamsProcessHighLowSeries)param;
            int drawDataIndex = paramOut.drawDataIndex;
            for (int n = paramOut.fromIndex; n < paramOut.fromIndex + paramOut.count; n++)
            {
                HighLowSeriesBase s = paramOut.BaseList[n];

                ProcessHighLowSeries(s, drawDataIndex, paramOut.axXMin, paramOut.checkIfValueChanged_X, paramOut.checkIfValueChanged_Y, paramOut.checkIfValueChanged_XMin);

            }
            if (m_rd != null)
                m_rd.EndAdding(false);
            if (paramOut.doneEvent != null)
                paramOut.doneEvent.Set();

        }
        /// <summary>
        /// Does the same as the high-low procedure for stock series. Before each series is
        /// processed, its sub-node owners are set whenever its axes or member points are still
        /// null.
        /// </summary>
        void ThreadProcStock(object param)
        {
            LightningChartUltimate.ThreadParamsProcessStockSeries paramOut = (LightningChartUltimate.ThreadParamsProcessStockSeries)param;
            int drawDataIndex = paramOut.drawDataIndex;
            for (int n = paramOut.fromIndex; n < paramOut.fromIndex + paramOut.count; n++)
            {
                StockSeries s = paramOut.BaseList[n];


                if (s.m_axes == null || s.m_memberPoints == null)
                    s.SetSubNodeOwners(this.m_viewXY);
                ProcessStockSeries(s, drawDataIndex, paramOut.axXMin, paramOut.checkIfValueChanged_X, paramOut.checkIfValueChanged_Y, paramOut.checkIfValueChanged_XMin, paramOut.doAxisInterrupt);
            }
            // EndAdding runs once per slice, after every series in it has been processed.
            if (m_rd != null)
                m_rd.EndAdding(false);
            if (paramOut.doneEvent != null)
                paramOut.doneEvent.Set();


        }

        /// <summary>
        /// Skips series that are hidden, that are assigned to a different X axis object than
        /// axXMin, or that have no up-down points. It throws on invalid axis assignment, then hands
        /// the series to ProcessStockSeriesAfterOptimization.
        /// </summary>
        void ProcessStockSeries(StockSeries series, int drawDataIndex, AxisX axXMin, double checkIfValueChanged_X, double checkIfValueChanged_Y, double checkIfValueChanged_XMin, int doAxisInterrupt)
        {

            if (!series.m_bVisible || series.AssignXAxis != axXMin)
                return;
            if (series.m_iUpDownPointCount == 0)
                return;

            if (!m_viewXY.CheckAssignedXAxis(series))
                throw new ChartException(ErrorType.InvalidAxisIndexForSeries, TI.A(23270), DateTime.Now);
            if (!m_viewXY.CheckAssignedYAxis(series))
                throw new ChartException(ErrorType.InvalidAxisIndexForSeries, TI.A(23397), DateTime.Now);

            int yIndex = m_viewXY.m_listYAxes.IndexOf(series.AssignYAxis);
            YAxesLayout axisLayout = YAxesLayout.Layered;
            if (m_viewXY.m_axisLayout != null)
                axisLayout = m_viewXY.m_axisLayout.m_YAxesLayout;

            // Layered layout replaces the index with 0 before the negative test below, so that
            // test can stop a series only in other layouts.
            if (axisLayout == YAxesLayout.Layered)
                yIndex = 0;

            if (yIndex < 0)
                return;

            // The interrupt flag is reset before SetAxisInterrupt sets it by ref. Visibility and
            // the Y axis are checked again before the series is processed.
            series.DoAxisInterrupt = false;
            series.SetAxisInterrupt(ref series.DoAxisInterrupt);
            if (!series.m_bVisible || series.AssignYAxis == null || series.DoAxisInterrupt)
                return;

            ProcessStockSeriesAfterOptimization(series, checkIfValueChanged_X, checkIfValueChanged_Y, drawDataIndex, checkIfValueChanged_XMin);

        }

        #endregion
    }
}
