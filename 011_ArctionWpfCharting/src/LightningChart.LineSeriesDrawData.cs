/*
 * Builds and updates the DrawData lists, vertex buffers and point textures that render XY
 * point-line series and stock series between a start and an end X value. For a point-line series,
 * DoDrawDataCalculationForPointLineSeries first checks the renderer, the axes and ownership. It
 * then uses change flags, empty lists and the last recorded visible X end to decide whether to
 * recalculate the series or only shift its existing geometry sideways. Error bars, then the line,
 * then the points are each either rebuilt through the series' calculation methods and the renderer
 * m_rd, or translated by a pixel offset measured between two axis coordinates. Much state lives on
 * the series, such as last cursor indices, last left-most values and pixels, and the last visible
 * X per part, and the next call compares against it. The stock-series method only resolves and
 * checks axes before handing off to CalculateStockSeriesDrawData.
 */
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.SeriesXY;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace Arction.Wpf.Charting
{
    /// <summary>
    /// Chart control.
    /// </summary>
    public sealed partial class LightningChart : ContentControl, IWeakEventListener, IChartNode, IChartNodeInt, IDisposable
    {
        #region Line/Point optimizations For SeriesPointLineBase

        /// <summary>
        /// Handles one point-line series on one rendering list. renderingListIndex 0 works on the
        /// per-rendering-index entries of m_sampleValuesForLine and m_sampleValuesForPoints; any
        /// other value works on the flat m_sampleDrawDataListLine and m_sampleDrawDataListPoints
        /// lists. startValue and endValue bound the X range to compute. endValue is also stored as
        /// the last visible X at the end of the line and points sections, so the next call can
        /// measure how far the axis has moved. The method returns early, with no draw data touched,
        /// when a full update is pending or an axis is missing.
        /// </summary>
        void DoDrawDataCalculationForPointLineSeries(SeriesXY.PointLineSeriesBase serieBase, int renderingListIndex, double startValue, double endValue, double visibleXMin, int totalPointsAdded, bool updateAllData)
        {
            // The flag is reset before CheckUpdateAllDrawData, so only a request raised during
            // this call stops the method here; when it is set, none of the incremental work below
            // runs.
            serieBase.m_shouldUpdateAllDrawDataInAddFilter = false;
            serieBase.CheckUpdateAllDrawData(ref serieBase.m_shouldUpdateAllDrawDataInAddFilter);
            if (serieBase.m_shouldUpdateAllDrawDataInAddFilter) return;

            // With no renderer nothing can be built or shifted, so the call does nothing.
            if (m_rd == null) return;

            // A negative assignment index means the series is not bound to that axis; such a
            // series is skipped before its owner is changed.
            if (serieBase.m_iAssignXAxisIndex < 0 || serieBase.m_iAssignYAxisIndex < 0)
            {
                return;
            }

            // The series is attached to m_viewXY before its axis indices are checked against that
            // view.
            if (!serieBase.IsOwnedBy(m_viewXY))
            {
                serieBase.SetOwner(m_viewXY);
            }
            // An axis index the view does not accept is treated as an error, not a silent skip, so
            // a ChartException is thrown.
            if (!m_viewXY.IsXAxisIndexValid(serieBase))
            {
                throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, StringResources.GetString(7795), false);
            }
            var xAxis = serieBase.m_axisX;
            // Even when the index passes validation, the resolved axis object can be null; the
            // series is then skipped without an error.
            if (xAxis == null || serieBase.m_iAssignXAxisIndex < 0)
            {
                return;
            }
            if (!m_viewXY.IsYAxisIndexValid(serieBase))
            {
                throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, StringResources.GetString(7733), false);
            }
            var yAxis = serieBase.m_axisY;
            if (yAxis == null || serieBase.m_iAssignYAxisIndex < 0)
            {
                return;
            }

            // shouldUpdateLine requests recalculation on rendering list 0 and shouldUpdatePoint on
            // any other list. Despite its name, shouldUpdateLine also drives point recalculation
            // on list 0. isShiftOld marks that existing geometry must be moved horizontally.
            bool shouldUpdateLine = false;
            bool shouldUpdatePoint = false;
            bool isShiftOld = false;

            PointLineSeries seriePointLine = null;
            FreeformPointLineSeries serieFreeformPointLine = null;
            bool hasErrorBar = false;
            // Only these two concrete types have error bar settings here. hasErrorBar is true when
            // either X or Y error display is on, and it stays false for any other
            // PointLineSeriesBase.
            if (serieBase is PointLineSeries)
            {
                seriePointLine = serieBase as PointLineSeries;
                hasErrorBar = seriePointLine.m_errorBarSettings.m_bShowXError || seriePointLine.m_errorBarSettings.m_bShowYError;
            }
            else if (serieBase is FreeformPointLineSeries)
            {
                serieFreeformPointLine = serieBase as FreeformPointLineSeries;
                hasErrorBar = serieFreeformPointLine.m_errorBarSettings.m_bShowXError || serieFreeformPointLine.m_errorBarSettings.m_bShowYError;
            }

            // A full-data request on list 0, with a recordings count of zero or more, marks the
            // points as changed, and the next block turns that into a line recalculation.
            if (updateAllData && renderingListIndex == 0 && 0 <= xAxis.m_recordingsCount)
            {
                serieBase.m_aHasPointsChangedSinceLastDrawdataUpdate[renderingListIndex] = true;
            }

            // Update entire VisibleValues.
            if (serieBase.m_aHasPointsChangedSinceLastDrawdataUpdate[renderingListIndex])
            {
                // The changed flag is consumed here: list 0 maps to shouldUpdateLine and other
                // lists map to shouldUpdatePoint. The flag is then cleared so the same change is
                // not processed twice.
                if (renderingListIndex == 0)
                {
                    shouldUpdateLine = true;
                }
                else
                {
                    shouldUpdatePoint = true;
                }
                serieBase.m_aHasPointsChangedSinceLastDrawdataUpdate[renderingListIndex] = false;
            }

            // Records whether changed points demanded the update, before the empty-list and scroll
            // checks below can also set shouldUpdateLine. The scroll branch uses it so a shift is
            // not added when a rebuild was already requested this way.
            bool isLineShouldUpdateAllDrawData = shouldUpdateLine;


            // In scrolling mode with a nonzero scroll position, the renderer's geometry shader is
            // changed before any draw data is made.
            if (xAxis.m_enumScrollMode == XAxisScrollMode.Scrolling)
            {
                if (xAxis.ScrollPosition != 0d)
                {
                    m_rd.ChangeGeometryShader();
                }
            }

            // Selects the entry inside m_sampleValuesForLine and m_sampleValuesForPoints. The
            // points section reads it again after CalculatePointData.
            int renderingIndex = serieBase.GetRenderingIndex();

            // Should update ALL data, everything has CHANGED.
            if ((serieBase.m_bLineVisible && serieBase.m_sampleValuesForLine != null && serieBase.m_sampleValuesForLine[renderingIndex].DrawDataList.Count == 0) ||
                (serieBase.m_bPointsVisible && serieBase.m_sampleValuesForPoints != null && serieBase.m_sampleValuesForPoints[renderingIndex].DrawDataList.Count == 0))
            {
                // An empty list for a visible line or point set leaves nothing to shift, so a
                // rebuild is forced. Both cases set shouldUpdateLine, whatever the rendering list.
                shouldUpdateLine = true;
            }

            // Runs when the visible end has moved since the last line update or since the last
            // points update. It also runs for a PointLineSeries with error bars and scroll shift
            // enabled when the end has moved since the last error bar update and the cursor is
            // below the last point. Example: the line is visible, m_lastAxisVisibleXAtUpdate is 10
            // and endValue is 12, so the block runs.
            if (serieBase.m_bLineVisible && endValue != serieBase.m_lastAxisVisibleXAtUpdate ||
                (serieBase.m_bPointsVisible && endValue != serieBase.m_lastAxisVisibleXAtUpdatePoints ||
                hasErrorBar && seriePointLine != null && endValue != seriePointLine.m_lastAxisVisibleXAtErrorBarUpdate && serieBase.m_lastDataCursorIndex < serieBase.m_pointCount - 1 && xAxis.m_bScrollShiftEnabled))
            {
                if (xAxis.m_enumScrollMode == XAxisScrollMode.Scrolling)
                {
                    // A forced recalculation request is used only once: it asks for both a rebuild
                    // and a shift, then clears itself.
                    if (serieBase.m_forceLineDrawdataRecalculation)
                    {
                        isShiftOld = true;
                        shouldUpdateLine = true;
                        serieBase.m_forceLineDrawdataRecalculation = false;
                    }
                    else if ((serieBase.m_lastDataCursorIndex < serieBase.m_pointCount - 1 && serieBase.m_bLineVisible) || (serieBase.m_lastDataCursorIndexPoints < serieBase.m_pointCount - 1 && serieBase.m_bPointsVisible))
                    {
                        // When the line or points cursor index is below the last point index
                        // (m_pointCount - 1), new data is computed and the old part is shifted.
                        // This is skipped when changed points already requested the rebuild.
                        if (!isLineShouldUpdateAllDrawData)
                        {
                            isShiftOld = true;
                            shouldUpdateLine = true;
                        }
                    }
                }
            }

            // Position of the series' Y axis in the view's axis list. A series whose Y axis is not
            // in the list, or a view with no list, gets -1 and is skipped.
            int ySerieIndex = m_viewXY.m_listYAxes != null ? m_viewXY.m_listYAxes.IndexOf(serieBase.m_axisY) : -1;
            if (ySerieIndex < 0)
            {
                return;
            }
            YAxesLayout yLayout = YAxesLayout.Layered;
            if (m_viewXY.m_axisLayout != null)
                yLayout = m_viewXY.m_axisLayout.m_YAxesLayout;
            // The layered layout forces index 0 whatever the axis position. This value is only
            // passed on to CalculateErrorBarDrawData.
            if (yLayout == YAxesLayout.Layered)
            {
                ySerieIndex = 0;
            }

            // Horizontal offset in pixels that the combining and shifting calls apply to stored
            // draw data. When the line is visible, the line section sets it and the points section
            // reuses it.
            float translationPixels = 0;
            double translationValue = 0;

            //Store visible min
            double prevVisibleXMin = serieBase.m_stat.VisibleXMin;

            // Assigned from m_lastXTopYValue just before the line section, then passed into
            // CalculateLineData and CalculatePointData.
            float translationX;
            // Error bars are handled before the line and the points. They are rebuilt by
            // CalculateErrorBarDrawData when this list needs recalculation. Otherwise, with scroll
            // shift enabled, they are only shifted, and each list is collapsed into one DrawData.
            if (hasErrorBar)
            {
                //Update entire errorbars
                int bWasMemoryAllocationSuccessful = 0;
                // Cast again from serieBase; since hasErrorBar came from one of the two concrete
                // types, exactly one of these ends non-null.
                seriePointLine = serieBase as PointLineSeries;
                serieFreeformPointLine = serieBase as FreeformPointLineSeries;
                // Recalculation path for error bars: list 0 follows shouldUpdateLine and any other
                // list follows shouldUpdatePoint.
                if ((renderingListIndex == 0 && shouldUpdateLine) || (renderingListIndex == 1 && shouldUpdatePoint))
                {
                    if (seriePointLine != null)
                    {
                        // A stored value of double.MinValue turns off the shift below, because the
                        // shift condition tests translationValue against it.
                        translationValue = seriePointLine.m_lastTranslationValue;
                        if (renderingListIndex == 0)
                        {
                            if (seriePointLine.m_errorbarLineDrawData.Count == 0)
                            {
                                // bWasMemoryAllocationSuccessful becomes 1 when the line error bar
                                // list is empty on list 0, 2 when the point error bar list is
                                // empty on another list, and stays 0 otherwise. It is only passed
                                // on to CalculateErrorBarDrawData.
                                bWasMemoryAllocationSuccessful = 1;
                            }
                        }
                        else if (seriePointLine.m_errorbarPointDrawData.Count == 0)
                        {
                            bWasMemoryAllocationSuccessful = 2;
                        }
                    }
                    else if (serieFreeformPointLine != null)
                    {
                        // Freeform series use 0 here, which never equals double.MinValue, so their
                        // shift below runs whenever scroll shift is enabled.
                        translationValue = 0;
                        if (renderingListIndex == 0)
                        {
                            if (serieFreeformPointLine.m_errorbarLineDrawData.Count == 0)
                            {
                                bWasMemoryAllocationSuccessful = 1;
                            }
                        }
                        else if (serieFreeformPointLine.m_errorbarPointDrawData.Count == 0)
                        {
                            bWasMemoryAllocationSuccessful = 2;
                        }
                    }

                    if (xAxis.m_bScrollShiftEnabled && translationValue != double.MinValue)
                    {
                        if (seriePointLine != null)
                        {
                            // Pixel distance between the X of the last error bar update and the
                            // current end. Example: the old end maps to 500 px and the new end to
                            // 480 px, so the existing bars move by 20 px.
                            float errorBarShiftPixels = xAxis.ValueToPixelCoord(seriePointLine.m_lastAxisVisibleXAtErrorBarUpdate, false, null) - xAxis.ValueToPixelCoord(endValue, false, null);
                            // ShiftDataX gets a copy of the list and returns one DrawData, which
                            // then replaces the list contents. After this step each error bar list
                            // holds one entry.
                            DrawData serieLineDrawData = m_rd.ShiftDataX(new List<DrawData>(seriePointLine.m_errorbarLineDrawData), errorBarShiftPixels);
                            seriePointLine.m_errorbarLineDrawData.Clear();
                            seriePointLine.m_errorbarLineDrawData.Add(serieLineDrawData);

                            DrawData seriePointDrawData = m_rd.ShiftDataX(new List<DrawData>(seriePointLine.m_errorbarPointCombinedDrawData), errorBarShiftPixels);
                            seriePointLine.m_errorbarPointCombinedDrawData.Clear();
                            seriePointLine.m_errorbarPointCombinedDrawData.Add(seriePointDrawData);
                        }
                        else if (serieFreeformPointLine != null)
                        {
                            // Freeform error bars go through ShiftDataX with a zero offset, and
                            // each list is still replaced by the single DrawData that comes back.
                            float errorBarShiftPixels = 0;
                            DrawData serieLineDrawData = m_rd.ShiftDataX(new List<DrawData>(serieFreeformPointLine.m_errorbarLineDrawData), errorBarShiftPixels);
                            serieFreeformPointLine.m_errorbarLineDrawData.Clear();
                            serieFreeformPointLine.m_errorbarLineDrawData.Add(serieLineDrawData);

                            DrawData seriePointDrawData = m_rd.ShiftDataX(new List<DrawData>(serieFreeformPointLine.m_errorbarPointCombinedDrawData), errorBarShiftPixels);
                            serieFreeformPointLine.m_errorbarPointCombinedDrawData.Clear();
                            serieFreeformPointLine.m_errorbarPointCombinedDrawData.Add(seriePointDrawData);
                        }
                    }


                    // Called after the optional shift, with the Y index and allocation code set
                    // above.
                    CalculateErrorBarDrawData(serieBase, startValue, endValue, renderingListIndex, visibleXMin, ySerieIndex, bWasMemoryAllocationSuccessful);
                }
                else
                {
                    // Path with no recalculation, where error bars are only shifted. When the line
                    // is shown, the offset is measured from the line's last visible X and the
                    // line's left-most value is the marker. Otherwise the points' values are used.
                    float accumulationToXTopYValue;
                    if (serieBase.m_bLineVisible)
                    {
                        translationValue = serieBase.m_lastXLeftMostValue;
                        accumulationToXTopYValue = xAxis.ValueToPixelCoord(serieBase.m_lastAxisVisibleXAtUpdate, false, null) - xAxis.ValueToPixelCoord(endValue, false, null);
                    }
                    else
                    {
                        translationValue = serieBase.m_lastXLeftMostValuePoints;
                        accumulationToXTopYValue = xAxis.ValueToPixelCoord(serieBase.m_lastAxisVisibleXAtUpdatePoints, false, null) - xAxis.ValueToPixelCoord(endValue, false, null);
                    }
                    // The same double.MinValue test as in the recalculation path decides whether
                    // the shift runs.
                    if (xAxis.m_bScrollShiftEnabled && translationValue != double.MinValue)
                    {
                        if (seriePointLine != null)
                        {


                            DrawData serieLineDrawData = m_rd.ShiftDataX(new List<DrawData>(seriePointLine.m_errorbarLineDrawData), accumulationToXTopYValue);
                            seriePointLine.m_errorbarLineDrawData.Clear();
                            seriePointLine.m_errorbarLineDrawData.Add(serieLineDrawData);


                            DrawData seriePointDrawData = m_rd.ShiftDataX(new List<DrawData>(seriePointLine.m_errorbarPointCombinedDrawData), accumulationToXTopYValue);
                            seriePointLine.m_errorbarPointCombinedDrawData.Clear();
                            seriePointLine.m_errorbarPointCombinedDrawData.Add(seriePointDrawData);
                        }
                        else if (serieFreeformPointLine != null)
                        {
                            DrawData serieLineDrawData = m_rd.ShiftDataX(new List<DrawData>(serieFreeformPointLine.m_errorbarLineDrawData), accumulationToXTopYValue);
                            serieFreeformPointLine.m_errorbarLineDrawData.Clear();
                            serieFreeformPointLine.m_errorbarLineDrawData.Add(serieLineDrawData);

                            DrawData seriePointDrawData = m_rd.ShiftDataX(new List<DrawData>(serieFreeformPointLine.m_errorbarPointCombinedDrawData), accumulationToXTopYValue);
                            serieFreeformPointLine.m_errorbarPointCombinedDrawData.Clear();
                            serieFreeformPointLine.m_errorbarPointCombinedDrawData.Add(seriePointDrawData);
                        }

                    }
                }
                // Only PointLineSeries stores this here. The next call uses it for the shift
                // distance and for the entry test at the top.
                if (seriePointLine != null)
                {
                    seriePointLine.m_lastAxisVisibleXAtErrorBarUpdate = endValue;
                }
            }

            // Read after the error bar block and before the line and points sections, either of
            // which may write m_lastXTopYValue.
            translationX = serieBase.m_lastXTopYValue;

            // Line
            if (serieBase.m_bLineVisible)
            {
                // Leftover line draw data from a previous call is disposed before new segments are
                // built into m_lineDrawData.
                DrawData.DisposeAndNull(ref serieBase.m_lineDrawData);
                // hasShiftHappened marks the pure-shift path, where stored draw data is moved with
                // ShiftDataX and not merged with CombineDrawData.
                bool hasShiftHappened = false;
                translationValue = serieBase.m_lastXLeftMostValue;

                // Cursor index and left-most pixel are copied before CalculateLineData, which may
                // update the series fields. Comparing with these copies shows whether new data
                // appeared, and the copies are written back when it did not.
                float lastXLeftMostPixels = serieBase.m_lastXLeftMostPixels;
                int lastDataCursorIndex = serieBase.m_lastDataCursorIndex;
                bool hasPixelScrollingChanged = false;
                // True when the saved cursor index is positive or equals -2. It is passed to every
                // MakeLineDrawData call.
                var isMinDataCursor = lastDataCursorIndex > 0 || serieBase.m_lastDataCursorIndex == -2;
                bool isDashedLine = serieBase.IsDashedLine();
                // The error bar NaN-start option reaches CalculateLineData only for freeform
                // series.
                bool useErrorBarNaN_Start = serieBase.IsErrorBarNaNStartUsed() && serieBase is Arction.Wpf.Charting.SeriesXY.FreeformPointLineSeries;
                List<int[]> pointLineOut = null;
                // Recalculation path for the line, using the same list selection as for error
                // bars.
                if ((renderingListIndex == 0 && shouldUpdateLine) || (renderingListIndex == 1 && shouldUpdatePoint))
                {
                    // 1 for an empty list-0 entry, 2 for an empty list-1 line list, 0 otherwise;
                    // passed unchanged to CalculateLineData.
                    int bWasMemoryAllocationSuccessful = 0;
                    if (renderingListIndex == 0)
                    {
                        if (serieBase.m_sampleValuesForLine[renderingIndex].DrawDataList.Count == 0)
                        {
                            bWasMemoryAllocationSuccessful = 1;
                        }
                    }
                    else if (serieBase.m_sampleDrawDataListLine.Count == 0)
                    {
                        bWasMemoryAllocationSuccessful = 2;
                    }

                    // Returns one point array per line segment in the X range. Through
                    // pointLineOut it returns index arrays that the loop below matches to segments
                    // by position.
                    List<Arction.RenderingDefinitions.PointFloat[]> lineDataList = serieBase.CalculateLineData(startValue, endValue, wtefr, m_viewXY.m_iMarginLeft, m_viewXY.m_iMarginRight, renderingListIndex, visibleXMin, bWasMemoryAllocationSuccessful, translationX, useErrorBarNaN_Start, out pointLineOut, true);
                    // A moved cursor means new line points were produced; freeform series are
                    // always treated as changed.
                    hasPixelScrollingChanged = !(serieBase.m_lastDataCursorIndex == lastDataCursorIndex) || serieBase is Arction.Wpf.Charting.SeriesXY.FreeformPointLineSeries;


                    // The translation is computed only when data changed, or for a dashed line
                    // that always updates its translation.
                    if (hasPixelScrollingChanged || ((isDashedLine) && serieBase.m_alwaysUpdateTranslationX))
                    {
                        if (xAxis.m_bScrollShiftEnabled && translationValue != double.MinValue)
                        {
                            if (xAxis.m_enumScrollMode == XAxisScrollMode.Scrolling)
                            {
                                // The shift is where the last left-most value maps now minus where
                                // it was drawn. Example: drawn at 100 px and now mapping to 90 px
                                // gives -10.
                                translationPixels = xAxis.ValueToPixelCoord(translationValue, false, null) - lastXLeftMostPixels;
                                if (serieBase.m_bScrollModeShiftPixelRounding)
                                {
                                    translationPixels = RoundScrollingPixel(serieBase, translationPixels);
                                }
                            }
                        }
                    }

                    // Read before the loop, so the first segment is aligned to the end of the
                    // previous call's last segment and not to one written in this loop.
                    float lastLineCombinedDataXValue = serieBase.m_lastLineCombinedDataXValue;
                    if (lineDataList != null && 0 < lineDataList.Count)
                    {

                        // On a discontinuous X axis, a two-point segment is still built even when
                        // the cursor did not move.
                        bool isXAxisInDiscontinousPoints = xAxis.IsInDiscontinousPoints(renderingListIndex);

                        // Records whether any segment with at least two points became draw data;
                        // if none did, the cursor state is restored after the loop.
                        bool twoPointsAdded = false;
                        for (int i = 0; i < lineDataList.Count; i++)
                        {
                            Arction.RenderingDefinitions.PointFloat[] pointDatas = lineDataList[i];
                            if (hasPixelScrollingChanged || (isXAxisInDiscontinousPoints && pointDatas.Length == 2))
                            {
                                if (renderingListIndex == 0)
                                {
                                    // When the list already holds data, m_lineDrawData is disposed
                                    // so the next MakeLineDrawData starts from null.
                                    if ((serieBase.m_sampleValuesForLine != null && 0 < serieBase.m_sampleValuesForLine.Count) && 0 < serieBase.m_sampleValuesForLine[renderingIndex].DrawDataList.Count)
                                    {
                                        DrawData.DisposeAndNull(ref serieBase.m_lineDrawData);
                                    }
                                }
                                else if (serieBase.m_sampleDrawDataListLine != null && 0 < serieBase.m_sampleDrawDataListLine.Count)
                                {
                                    DrawData.DisposeAndNull(ref serieBase.m_lineDrawData);
                                }


                                // Null or single-point segments produce no draw data.
                                if (pointDatas != null && 1 < pointDatas.Length)
                                {
                                    twoPointsAdded = true;
                                    //Dashed line update fix below
                                    if (i == 0)
                                    {
                                        // The list-0 test and the list-1 test are alternatives
                                        // joined by ||; either one lets the first segment be
                                        // aligned.
                                        if (renderingListIndex == 0 && ((serieBase.m_sampleValuesForLine != null && 0 < serieBase.m_sampleValuesForLine.Count) && 0 < serieBase.m_sampleValuesForLine[renderingIndex].DrawDataList.Count) ||
                                            (renderingListIndex == 1 && serieBase.m_sampleDrawDataListLine != null && 0 < serieBase.m_sampleDrawDataListLine.Count))
                                        {
                                            float xPixOffset = 0;
                                            if (xAxis.m_bScrollShiftEnabled && xAxis.m_enumScrollMode == XAxisScrollMode.Scrolling && translationValue != double.MinValue)
                                            {
                                                // Offset that the stored line has moved since the
                                                // last update. With pixel rounding it becomes
                                                // translationX plus that offset, rounded half away
                                                // from zero: 3.4 + 1.2 = 4.6 gives 5, and -4.6 gives
                                                // -5.
                                                xPixOffset = (xAxis.ValueToPixelCoord(serieBase.m_lastAxisVisibleXAtUpdate, false, null) - xAxis.ValueToPixelCoord(endValue, false, null));
                                                if (serieBase.m_bScrollModeShiftPixelRounding)
                                                {
                                                    float newPixelX = xPixOffset;
                                                    newPixelX = newPixelX + translationX;
                                                    if (newPixelX >= 0)
                                                        xPixOffset = (int)(newPixelX + 0.5f);
                                                    else
                                                        xPixOffset = (int)(newPixelX - 0.5f);

                                                }
                                            }
                                            // Unless the translation always updates or a full
                                            // update is requested, a first point within one pixel
                                            // of the previous end plus the offset is snapped onto
                                            // that position. Example: previous end 200.0, offset
                                            // -3, first X 196.6 differs by 0.4 and becomes 197.0.
                                            if (!serieBase.m_alwaysUpdateTranslationX && !updateAllData)
                                            {
                                                if (Math.Abs(pointDatas[0].X - (lastLineCombinedDataXValue + xPixOffset)) < 1)
                                                {
                                                    pointDatas[0].X = lastLineCombinedDataXValue + xPixOffset;
                                                }

                                            }

                                        }
                                    }
                                    // The last X of the final segment is kept for the next call's
                                    // snapping.
                                    if (i == lineDataList.Count - 1)
                                    {
                                        serieBase.m_lastLineCombinedDataXValue = pointDatas[pointDatas.Length - 1].X;
                                    }

                                    int[] pointLineOutData = null;
                                    // Index data is used only if pointLineOut has an entry for
                                    // this segment.
                                    if (pointLineOut != null && pointLineOut.Count >= i + 1)
                                    {
                                        pointLineOutData = pointLineOut[i];
                                    }
                                    // ProcessLinePoints may rewrite pointDatas and
                                    // pointLineOutData by reference. A non-null return stores both
                                    // index arrays on the series, and for widths above 1 it
                                    // switches to the MakeLineDrawData call that uses copies.
                                    int[] backupPointlineOutData = serieBase.ProcessLinePoints(ref pointDatas, renderingListIndex, true, true, ref pointLineOutData);
                                    bool doMakeLineDrawData = true;
                                    if (backupPointlineOutData != null)
                                    {
                                        if (serieBase.m_lineStyle.m_dWidth > 1) doMakeLineDrawData = false;
                                        serieBase.backupPointlineOutIndecies = backupPointlineOutData;
                                        serieBase.pointLinesOutIndecies = pointLineOutData;
                                    }

                                    // Add data to LineX and LineY
                                    if (serieBase.IsHighlighted())
                                    {
                                        // Blink and Simple highlights blend the line color with
                                        // weight 50 toward a highlight color and widen the line by
                                        // 2. Any other highlight mode uses the intensity color and
                                        // the plain width.
                                        int lineColorB4Highlight;
                                        float lineWidthAfterHighlight;

                                        if (serieBase.m_mouseHighlight == MouseOverHighlight.Blink)
                                        {
                                            serieBase.m_mouseHovered = true;
                                            wtefo++;
                                            lineColorB4Highlight = serieBase.m_lineStyle.m_color.CalculateGradient(wteew, 50).ToArgb();
                                            lineWidthAfterHighlight = (float)(serieBase.m_lineStyle.m_dWidth + 2);
                                        }
                                        else if (serieBase.m_mouseHighlight == MouseOverHighlight.Simple)
                                        {
                                            serieBase.m_mouseHovered = true;
                                            lineColorB4Highlight = serieBase.m_lineStyle.m_color.CalculateGradient(ExtensionsClass.ToColorRD(DefaultColors.DefaultHighlightColor), 50).ToArgb();
                                            lineWidthAfterHighlight = (float)(serieBase.m_lineStyle.m_dWidth + 2);
                                        }
                                        else
                                        {
                                            serieBase.m_mouseHovered = false;
                                            lineColorB4Highlight = serieBase.m_lineStyle.m_argbIntensity;
                                            lineWidthAfterHighlight = (float)serieBase.m_lineStyle.m_dWidth;
                                        }
                                        // The direct call passes false and the series' own arrays.
                                        // The other call passes true with copies of the points and
                                        // of the returned index array, so the arrays stored on the
                                        // series are not the ones handed to the renderer.
                                        if (doMakeLineDrawData)
                                        {
                                            m_rd.MakeLineDrawData(pointDatas, isDashedLine, lineWidthAfterHighlight,
                                                serieBase.m_lineStyle.m_enumPattern, serieBase.m_lineStyle.m_iPatternScale, serieBase.m_lineStyle.m_enumAntiAliasing, lineColorB4Highlight,
                                                serieBase.m_lineStyle.m_enumThickness, false, isMinDataCursor, backupPointlineOutData, ref serieBase.m_lineDrawData);
                                        }
                                        else
                                        {
                                            Arction.RenderingDefinitions.PointFloat[] pointDatas2 = ArrayHelper.CopyPoints(pointDatas);
                                            int[] pointLineOutData2 = ArrayHelper.CopyIndices(backupPointlineOutData);

                                            m_rd.MakeLineDrawData(pointDatas2, isDashedLine, lineWidthAfterHighlight,
               serieBase.m_lineStyle.m_enumPattern, serieBase.m_lineStyle.m_iPatternScale, serieBase.m_lineStyle.m_enumAntiAliasing, lineColorB4Highlight,
               serieBase.m_lineStyle.m_enumThickness, true, isMinDataCursor, pointLineOutData2, ref serieBase.m_lineDrawData);
                                        }
                                    }
                                    else
                                    {
                                        // Same two calls as the highlighted branch, with the style
                                        // color and width.
                                        serieBase.m_mouseHovered = false;

                                        if (doMakeLineDrawData)
                                        {
                                            m_rd.MakeLineDrawData(pointDatas, isDashedLine, (float)serieBase.m_lineStyle.m_dWidth,
               serieBase.m_lineStyle.m_enumPattern, serieBase.m_lineStyle.m_iPatternScale, serieBase.m_lineStyle.m_enumAntiAliasing, serieBase.m_lineStyle.m_color.ToArgb(),
               serieBase.m_lineStyle.m_enumThickness, false, isMinDataCursor, backupPointlineOutData, ref serieBase.m_lineDrawData);
                                        }
                                        else
                                        {
                                            Arction.RenderingDefinitions.PointFloat[] pointDatas2 = ArrayHelper.CopyPoints(pointDatas);
                                            int[] pointLineOutData2 = ArrayHelper.CopyIndices(backupPointlineOutData);

                                            m_rd.MakeLineDrawData(pointDatas2, isDashedLine, (float)serieBase.m_lineStyle.m_dWidth,
               serieBase.m_lineStyle.m_enumPattern, serieBase.m_lineStyle.m_iPatternScale, serieBase.m_lineStyle.m_enumAntiAliasing, serieBase.m_lineStyle.m_color.ToArgb(),
               serieBase.m_lineStyle.m_enumThickness, true, isMinDataCursor, pointLineOutData2, ref serieBase.m_lineDrawData);
                                        }
                                    }

                                    //Add DrawData to Line Series
                                    if (renderingListIndex == 0)
                                    {
                                        // Each segment becomes its own DrawData entry in the list.
                                        // m_lineDrawData is then nulled so the next segment
                                        // neither reuses nor disposes it.
                                        serieBase.m_sampleValuesForLine[renderingIndex].AddDrawData(serieBase.m_lineDrawData);
                                    }
                                    else
                                    {
                                        serieBase.m_sampleDrawDataListLine.Add(serieBase.m_lineDrawData);
                                    }
                                    serieBase.m_lineDrawData = null;

                                }
                            }
                            else if (xAxis.m_bScrollShiftEnabled)
                            {
                                // No new data for this segment: the saved cursor and left-most
                                // state are written back over what CalculateLineData set.
                                serieBase.m_lastXLeftMostPixels = lastXLeftMostPixels;
                                serieBase.m_lastDataCursorIndex = lastDataCursorIndex;
                                serieBase.m_lastXLeftMostValue = translationValue;
                            }
                        }
                        // If no segment produced draw data, the saved state is restored and the
                        // combine step is no longer triggered by changed data.
                        if (!twoPointsAdded && !serieBase.m_alwaysUpdateTranslationX)
                        {
                            serieBase.m_lastDataCursorIndex = lastDataCursorIndex;
                            serieBase.m_lastXLeftMostValue = translationValue;
                            serieBase.m_lastXLeftMostPixels = lastXLeftMostPixels;
                            hasPixelScrollingChanged = false;
                        }
                    }
                    else if (!serieBase.m_alwaysUpdateTranslationX)
                    {
                        // Empty result from CalculateLineData: the same restore as above, unless
                        // the translation always updates.
                        serieBase.m_lastDataCursorIndex = lastDataCursorIndex;
                        serieBase.m_lastXLeftMostValue = translationValue;
                        serieBase.m_lastXLeftMostPixels = lastXLeftMostPixels;
                        hasPixelScrollingChanged = false;
                    }
                }
                // No need to update anything. Shift old data.
                else if (xAxis.m_bScrollShiftEnabled)
                {
                    // Pure shift: the offset is the pixel distance from the previous visible
                    // minimum to the new start, for example 50 px minus 40 px gives 10. The next
                    // block replaces it when the marker value is valid.
                    if (xAxis.m_enumScrollMode == XAxisScrollMode.Scrolling)
                    {
                        translationPixels = xAxis.ValueToPixelCoord(prevVisibleXMin, false, null) - xAxis.ValueToPixelCoord(startValue, false, null);
                        if (serieBase.m_bScrollModeShiftPixelRounding)
                        {
                            translationPixels = RoundScrollingPixel(serieBase, translationPixels);
                        }
                    }
                    isShiftOld = true;
                    hasShiftHappened = true;
                }


                // Update Old.
                if (isShiftOld && xAxis.m_bScrollShiftEnabled && xAxis.m_enumScrollMode == XAxisScrollMode.Scrolling && translationValue != double.MinValue)
                {
                    // Any earlier offset is replaced by the distance from the last line update's
                    // end to the current end. It is also added to the stored left-most pixels, so
                    // later comparisons use the moved position.
                    translationPixels = xAxis.ValueToPixelCoord(serieBase.m_lastAxisVisibleXAtUpdate, false, null) - xAxis.ValueToPixelCoord(endValue, false, null);
                    serieBase.m_lastXTopYValue = translationX;

                    if (serieBase.m_bScrollModeShiftPixelRounding)
                    {
                        translationPixels = RoundScrollingPixel(serieBase, translationPixels);
                    }
                    serieBase.m_lastXLeftMostPixels += translationPixels;

                    // With exactly one stored DrawData, the remembered last X moves as well, so
                    // the next snap compares against the shifted position.
                    if (serieBase.m_sampleValuesForLine[renderingIndex].DrawDataList.Count == 1)
                    {
                        serieBase.m_lastLineCombinedDataXValue += translationPixels;
                    }


                }


                // Merging runs when new data arrived, when old data must be shifted, or for a
                // dashed line with forced translation.
                if (hasPixelScrollingChanged || isShiftOld || ((isDashedLine) && serieBase.m_alwaysUpdateTranslationX))
                {
                    // Combine draw data and set translation

                    if (renderingListIndex == 0)
                    {
                        DrawData combinedDrawData = null;

                        // In scrolling mode the list is merged into one DrawData moved by
                        // translationPixels: ShiftDataX on the pure-shift path, CombineDrawData
                        // otherwise. ApplyTranslation records the same offset for renderingIndex.
                        if (xAxis.m_enumScrollMode == XAxisScrollMode.Scrolling)
                        {
                            if (hasShiftHappened)
                            {
                                combinedDrawData = m_rd.ShiftDataX(serieBase.m_sampleValuesForLine[renderingIndex].DrawDataList, translationPixels);
                                serieBase.ApplyTranslation(renderingIndex, translationPixels);
                            }
                            else
                            {
                                // For thin lines wider than 1, the last argument is true only when
                                // data breaking is off; every other line style passes true.
                                if (serieBase.m_lineStyle.m_enumThickness == LineThicknessMode.Thin && serieBase.m_lineStyle.m_dWidth > 1)
                                {
                                    combinedDrawData = m_rd.CombineDrawData(serieBase.m_sampleValuesForLine[renderingIndex].DrawDataList, translationPixels, !serieBase.m_dataBreaking.m_bEnabled);
                                }
                                else
                                {
                                    combinedDrawData = m_rd.CombineDrawData(serieBase.m_sampleValuesForLine[renderingIndex].DrawDataList, translationPixels, true);
                                }
                                serieBase.ApplyTranslation(renderingIndex, translationPixels);
                            }
                            // The merged DrawData is added to the list for this rendering index.
                            if (combinedDrawData != null)
                            {
                                serieBase.m_sampleValuesForLine[renderingIndex].AddDrawData(combinedDrawData);
                                combinedDrawData = null;
                            }
                        }
                        else
                        {

                            // Outside scrolling mode, a vertex buffer is kept only for solid lines
                            // in sweeping mode after more than one point has been added.
                            bool makeVertexBufferForLine = (serieBase.m_lineStyle.m_enumPattern == LinePattern.Solid && (xAxis.m_enumScrollMode == XAxisScrollMode.Sweeping ? totalPointsAdded > 1 : false));

                            DrawData srcCombinedDrawData = null;
                            // Several stored entries are merged into one and the list is replaced
                            // by it, so entry 0 then holds the whole line.
                            if (serieBase.m_sampleValuesForLine[renderingIndex].DrawDataList.Count > 1)
                            {
                                combinedDrawData = m_rd.CombineDrawData(serieBase.m_sampleValuesForLine[renderingIndex].DrawDataList, false, true);
                                serieBase.m_sampleValuesForLine[renderingIndex].DrawDataList.Clear();
                                if (combinedDrawData != null)
                                {
                                    serieBase.m_sampleValuesForLine[renderingIndex].AddDrawData(combinedDrawData);
                                }
                            }


                            if (serieBase.m_sampleValuesForLine[renderingIndex].DrawDataList.Count > 0)
                            {
                                srcCombinedDrawData = serieBase.m_sampleValuesForLine[renderingIndex].DrawDataList[0];
                            }



                            // When the merged data is too large for
                            // IsDrawDataTooBigForVertexBuffer, any existing buffer is disposed and
                            // no new one is built.
                            if (makeVertexBufferForLine && m_rd.IsDrawDataTooBigForVertexBuffer(srcCombinedDrawData))
                            {
                                makeVertexBufferForLine = false;
                                if (serieBase.m_lineVertexBuffer != null)
                                {
                                    m_rd.DisposeVertexBuffer(ref serieBase.m_lineVertexBuffer);

                                    serieBase.m_lineVertexBuffer = null;
                                }
                            }

                            // StoreVertexBufferDataFromVertices receives the previous buffer and
                            // returns the one to keep, together with its primitive count.
                            if (makeVertexBufferForLine && serieBase.m_sampleValuesForLine[renderingIndex].DrawDataList.Count > 0)
                            {
                                serieBase.m_lineVertexBuffer =
                                    m_rd.StoreVertexBufferDataFromVertices(serieBase.m_lineVertexBuffer,
                                                                           srcCombinedDrawData,
                                                                           true, out serieBase.m_lineVertexBufferPrimitiveCount);
                            }

                        }
                    }
                    // Storing DrawData but moving the whole as a whole
                    else
                    {
                        // The flat list for other rendering lists is merged without ShiftDataX:
                        // with translationPixels in scrolling mode, with false otherwise, and the
                        // result is appended.
                        DrawData combinedDrawData = null;
                        if (xAxis.m_enumScrollMode == XAxisScrollMode.Scrolling)
                        {
                            combinedDrawData = m_rd.CombineDrawData(serieBase.m_sampleDrawDataListLine, translationPixels, true);
                        }
                        else
                        {
                            combinedDrawData = m_rd.CombineDrawData(serieBase.m_sampleDrawDataListLine, false, true);
                        }
                        if (combinedDrawData != null)
                        {
                            serieBase.m_sampleDrawDataListLine.Add(combinedDrawData);
                        }

                    }

                }
                // The current end is stored; the next call compares it with its own endValue to
                // decide on shifting.
                serieBase.m_lineDrawData = null;
                serieBase.m_lastAxisVisibleXAtUpdate = endValue;

            }

            // Points
            if (serieBase.m_bPointsVisible)
            {
                // Selects the texture path, which is only possible with no scroll mode and the
                // LotsOfPixels optimization.
                bool renderOnlyPointOnce = false;
                bool hasShiftHappened = false;
                // Saved before CalculatePointData for the same change detection and restore as for
                // the line.
                int lastDataCursorIndex = serieBase.m_lastDataCursorIndexPoints;
                translationValue = serieBase.m_lastXLeftMostValuePoints;
                float lastValueXPixelsInAdd = serieBase.m_lastValueXPixelsInAdd;
                bool hasPixelScrollingChanged = false;
                bool hasTranslationValueChanged = false;
                if ((renderingListIndex == 0 && shouldUpdateLine) || (renderingListIndex == 1 && shouldUpdatePoint))
                {
                    int[] pointColors;
                    int highlightColor = 0;
                    Arction.RenderingDefinitions.PointFloat[] pointDatas;

                    // 1 when the points collection is empty on list 0, 3 when the list-1 points
                    // list is empty, 0 otherwise. For list 0 the collection's count is checked,
                    // not an entry's DrawDataList.
                    int bWasMemoryAllocationSuccessful = 0;
                    if (renderingListIndex == 0)
                    {
                        if (serieBase.m_sampleValuesForPoints.Count == 0)
                        {
                            bWasMemoryAllocationSuccessful = 1;
                        }
                    }
                    else if (serieBase.m_sampleDrawDataListPoints.Count == 0)
                    {
                        bWasMemoryAllocationSuccessful = 3;
                    }
                    // Returns point coordinates and, through pointColors, the per-point colors
                    // that the highlight branch may blend in place.
                    pointDatas = serieBase.CalculatePointData(startValue, endValue, wtefr, m_viewXY.m_iMarginLeft, m_viewXY.m_iMarginRight, renderingListIndex, visibleXMin, bWasMemoryAllocationSuccessful, translationX, out pointColors);

                    renderingIndex = serieBase.GetRenderingIndex();

                    // A moved points cursor means new points were produced; freeform series are
                    // always treated as changed.
                    hasPixelScrollingChanged = !(serieBase.m_lastDataCursorIndexPoints == lastDataCursorIndex);
                    if (serieBase is Arction.Wpf.Charting.SeriesXY.FreeformPointLineSeries)
                    {
                        hasPixelScrollingChanged = true;
                    }
                    if (xAxis.m_enumScrollMode == XAxisScrollMode.None)
                    {
                        renderOnlyPointOnce = serieBase.m_pointsOptimization == PointsRenderOptimization.LotsOfPixels;
                    }

                    if (hasPixelScrollingChanged)
                    {
                        // Points compute their own shift only when the line is hidden; with a
                        // visible line they reuse the translationPixels from the line section.
                        if (xAxis.m_bScrollShiftEnabled && translationValue != double.MinValue && !serieBase.m_bLineVisible)
                        {
                            if (xAxis.m_enumScrollMode == XAxisScrollMode.Scrolling)
                            {
                                // Example: stored last-add position 300 px, translation value now
                                // mapping to 295 px, gives -5.
                                translationPixels = xAxis.ValueToPixelCoord(translationValue, false, null) - lastValueXPixelsInAdd;
                                if (serieBase.m_bScrollModeShiftPixelRounding)
                                {
                                    translationPixels = RoundScrollingPixel(serieBase, translationPixels);
                                }
                            }
                        }

                        PointColoringTarget pointColoringTarget = serieBase is IPerPointColoredSeries ? (serieBase as IPerPointColoredSeries).PointColoringTaget : PointColoringTarget.None;
                        if (pointDatas != null)
                        {
                            if (serieBase.m_pointStyle.m_enumShape == Shape.Bitmap)
                            {
                                // A bitmap shape needs a live texture, so one is created when the
                                // id is negative or the texture has been disposed.
                                if (serieBase.m_pointStyle.m_iBitmapTextureId < 0 || m_rd.IsTextureDisposed(serieBase.m_pointStyle.m_iBitmapTextureId))
                                {
                                    serieBase.m_pointStyle.m_iBitmapTextureId = m_rd.CreateTexture(serieBase.m_pointStyle.m_bitmap, serieBase.m_pointStyle.m_iBitmapAlphaLevel);
                                }
                            }

                            DrawData.DisposeAndNull(ref serieBase.m_pointDrawData);
                            // Points are built as vertices for the Pixels optimization, and for
                            // LotsOfPixels only when the axis has a scroll mode.
                            bool pointsAreVertices = serieBase.m_pointsOptimization == PointsRenderOptimization.Pixels ||
                                                         (serieBase.m_pointsOptimization == PointsRenderOptimization.LotsOfPixels && xAxis.m_enumScrollMode != XAxisScrollMode.None);

                            // Calculate colors according to highlight state
                            if (serieBase.IsHighlighted())
                            {
                                // Fill, border and text colors are blended with weight 50 toward
                                // the blink color or the default highlight color, and all
                                // highlighted points take this path even when renderOnlyPointOnce
                                // is set.
                                var finalFillColor = serieBase.m_pointStyle.m_fillColorInner;
                                var finalBorderColor = serieBase.m_pointStyle.m_borderColor;
                                var finalTextColor = serieBase.m_pointStyle.m_textColor;
                                var finalTextBorderColor = serieBase.m_pointStyle.m_textBorderColor;
                                serieBase.m_mouseHovered = true;
                                ColorRD highlightColorBlinkTmp;
                                if (serieBase.m_mouseHighlight == MouseOverHighlight.Blink)
                                {
                                    wtefo++;
                                    highlightColorBlinkTmp = this.wteew;
                                }
                                else
                                {
                                    highlightColorBlinkTmp = ExtensionsClass.ToColorRD(DefaultColors.DefaultHighlightColor);
                                }
                                finalFillColor = serieBase.m_pointStyle.m_fillColorInner.CalculateGradient(highlightColorBlinkTmp, 50);
                                finalBorderColor = serieBase.m_pointStyle.m_borderColor.CalculateGradient(highlightColorBlinkTmp, 50);
                                finalTextColor = serieBase.m_pointStyle.m_textColor.CalculateGradient(highlightColorBlinkTmp, 50);
                                finalTextBorderColor = serieBase.m_pointStyle.m_textBorderColor.CalculateGradient(highlightColorBlinkTmp, 50);

                                if (pointColoringTarget != PointColoringTarget.None)
                                {
                                    highlightColor = highlightColorBlinkTmp.ToArgb();
                                    // Per-point colors are blended in place. Above 100000 colors
                                    // Parallel.For is used, and each iteration writes only its own
                                    // index.
                                    if (100000 < pointColors.Length)
                                    {
                                        Parallel.For(0, pointColors.Length, ParallelSettings.PointColorLoopOptions, i => pointColors[i] = ExtensionsClass.GradientArgb(pointColors[i], highlightColor, 50));
                                    }
                                    else
                                    {
                                        for (int i = 0; i < pointColors.Length; i++) pointColors[i] = ExtensionsClass.GradientArgb(pointColors[i], highlightColor, 50);
                                    }
                                }

                                // Create Draw data
                                var shapeData = ExtensionsClass.ToShapeData(serieBase.m_pointStyle);
                                shapeData.color1 = finalFillColor.ToArgb();
                                shapeData.color2 = finalBorderColor.ToArgb();
                                shapeData.color3 = finalTextColor.ToArgb();

                                // The fourth argument is the negation of m_bUserInteraction.
                                m_rd.MakeShapeListDrawData(ref serieBase.m_pointDrawData, pointDatas, shapeData, !serieBase.m_bUserInteraction, pointsAreVertices, pointColors, pointColoringTarget);
                            }
                            else
                            {
                                serieBase.m_mouseHovered = false;

                                if (renderOnlyPointOnce)
                                {
                                    // Texture path: points become on/off pixels inside the
                                    // intersection of this list's axis area and the view's image
                                    // rectangle, grown by one pixel in width and height.
                                    RectangleRD clippingRect;
                                    if (renderingListIndex == 0)
                                    {
                                        clippingRect = RectangleRD.Intersect(xAxis.m_cart, m_viewXY.m_imageRectangle);
                                    }
                                    else
                                    {
                                        clippingRect = RectangleRD.Intersect(xAxis.m_cart2, m_viewXY.m_imageRectangle);
                                    }
                                    clippingRect.Width += 1;
                                    clippingRect.Height += 1;

                                    serieBase.m_pointTextureData = m_rd.CoordsToOnOffPixels(pointDatas, renderingListIndex, clippingRect);

                                    // The previous point texture is disposed before the new one is
                                    // created, and the clipped width is kept in m_textureWidth.
                                    ExtensionsClass.DisposeTexture(this, ref serieBase.m_pointTextureId);
                                    serieBase.m_pointTextureId = m_rd.CreateTexture(serieBase.m_pointTextureData, serieBase.m_pointStyle.m_fillColorInner, clippingRect);
                                    serieBase.m_textureWidth = (int)clippingRect.Width;
                                }
                                else
                                {
                                    m_rd.MakeShapeListDrawData(ref serieBase.m_pointDrawData, pointDatas, ExtensionsClass.ToShapeData(serieBase.m_pointStyle), !serieBase.m_bUserInteraction, pointsAreVertices, pointColors, pointColoringTarget);
                                }
                            }
                        }
                    }
                    else if (xAxis.m_bScrollShiftEnabled)
                    {
                        // When the cursor did not move, the saved last-add pixel position is
                        // written back.
                        serieBase.m_lastValueXPixelsInAdd = lastValueXPixelsInAdd;
                    }
                }
                // No need to update anything. Shift old data.
                else if (xAxis.m_bScrollShiftEnabled)
                {
                    // Pure shift for points: only with the line hidden is an offset computed, from
                    // the series' stored visible minimum to the new start. It is added to
                    // m_lastValueXPixelsInAdd before rounding.
                    if (!serieBase.m_bLineVisible && xAxis.m_enumScrollMode == XAxisScrollMode.Scrolling)
                    {
                        translationPixels = xAxis.ValueToPixelCoord(serieBase.m_stat.VisibleXMin, false, null) - xAxis.ValueToPixelCoord(startValue, false, null);
                        serieBase.m_lastValueXPixelsInAdd += translationPixels;

                        if (serieBase.m_bScrollModeShiftPixelRounding)
                        {
                            translationPixels = RoundScrollingPixel(serieBase, translationPixels);
                        }
                        hasTranslationValueChanged = true;
                    }
                    hasShiftHappened = true;
                    isShiftOld = true;
                }

                // Update Old.
                if (isShiftOld && xAxis.m_bScrollShiftEnabled && !serieBase.m_bLineVisible && xAxis.m_enumScrollMode == XAxisScrollMode.Scrolling)
                {
                    // As for the line, the offset becomes the distance from the last points
                    // update's end to the current end. m_lastXTopYValue is updated only when the
                    // pure-shift branch above ran.
                    translationPixels = xAxis.ValueToPixelCoord(serieBase.m_lastAxisVisibleXAtUpdatePoints, false, null) - xAxis.ValueToPixelCoord(endValue, false, null);

                    if (hasTranslationValueChanged)
                    {
                        serieBase.m_lastXTopYValue = translationX;
                    }

                    if (serieBase.m_bScrollModeShiftPixelRounding)
                    {
                        translationPixels = RoundScrollingPixel(serieBase, translationPixels);
                    }
                }
                // Draw data is merged only when no point texture exists (negative id), so the
                // texture path adds nothing to the lists.
                if ((hasPixelScrollingChanged || isShiftOld) && 0 > serieBase.m_pointTextureId)
                {
                    // Combine draw data and set translation
                    if (renderingListIndex == 0)
                    {
                        // New point draw data is added before merging so the merged entry includes
                        // it.
                        if (serieBase.m_pointDrawData != null)
                        {
                            serieBase.m_sampleValuesForPoints[renderingIndex].AddDrawData(serieBase.m_pointDrawData);
                        }
                        DrawData combinedDrawData = null;
                        if (xAxis.m_enumScrollMode == XAxisScrollMode.Scrolling)
                        {
                            if (hasShiftHappened)
                            {
                                combinedDrawData = m_rd.ShiftDataX(serieBase.m_sampleValuesForPoints[renderingIndex].DrawDataList, translationPixels);
                            }
                            else
                            {
                                combinedDrawData = m_rd.CombineDrawData(serieBase.m_sampleValuesForPoints[renderingIndex].DrawDataList, translationPixels, true);
                            }
                        }
                        else
                        {
                            combinedDrawData = m_rd.CombineDrawData(serieBase.m_sampleValuesForPoints[renderingIndex].DrawDataList, false, true);
                        }
                        if (combinedDrawData != null)
                        {
                            serieBase.m_sampleValuesForPoints[renderingIndex].AddDrawData(combinedDrawData);
                        }
                    }
                    // Storing DrawData but moving the whole as a whole
                    else
                    {
                        if (serieBase.m_pointDrawData != null)
                        {
                            serieBase.m_sampleDrawDataListPoints.Add(serieBase.m_pointDrawData);
                        }
                        DrawData combinedDrawData = null;
                        if (xAxis.m_enumScrollMode == XAxisScrollMode.Scrolling)
                        {
                            combinedDrawData = m_rd.CombineDrawData(serieBase.m_sampleDrawDataListPoints, translationPixels, true);
                        }
                        else
                        {
                            combinedDrawData = m_rd.CombineDrawData(serieBase.m_sampleDrawDataListPoints, false, true);
                        }
                        if (combinedDrawData != null)
                        {
                            serieBase.m_sampleDrawDataListPoints.Add(combinedDrawData);
                        }
                    }
                    // Cleared after being added to a list, so the next call does not dispose what
                    // the list holds.
                    serieBase.m_pointDrawData = null;
                }
                // This end is the reference for the next call's points shift test.
                serieBase.m_lastAxisVisibleXAtUpdatePoints = endValue;
            }

            // Set visible min
            serieBase.m_stat.VisibleXMin = startValue;
        }

        /// <summary>
        /// Stock series path. It resolves the X axis if it is unset and skips series that are
        /// hidden, on another X axis, or have m_iBlinesStyle 0. It then validates the axis indices
        /// and hands off to CalculateStockSeriesDrawData.
        /// </summary>
        void DoDrawDataCalculationForStockSeries(SeriesXY.StockSeries serieBase, int renderingListIndex, AxisX xAxis, double startValue, double endValue, double visibleXMin, int totalPointsAdded)
        {
            if (!serieBase.IsOwnedBy(m_viewXY))
            {
                serieBase.SetOwner(m_viewXY);
            }
            // The X axis is looked up only for an index inside the view's list; otherwise it stays
            // null and the next check returns.
            if (serieBase.m_axisX == null && serieBase.m_iAssignXAxisIndex >= 0)
            {
                if (serieBase.m_iAssignXAxisIndex < (m_viewXY.m_listXAxes != null ? m_viewXY.m_listXAxes.Count : 0))
                {
                    serieBase.m_axisX = m_viewXY.m_listXAxes[serieBase.m_iAssignXAxisIndex];
                }
            }
            // Only visible series drawn on the given xAxis are processed.
            if (!serieBase.m_bVisible || serieBase.m_axisX != xAxis)
            {
                return;
            }
            if (serieBase.m_iBlinesStyle == 0)
            {
                return;
            }

            if (!m_viewXY.IsXAxisIndexValid(serieBase))
            {
                throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, StringResources.GetString(7926), false);
            }
            if (!m_viewXY.IsYAxisIndexValid(serieBase))
            {
                throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, StringResources.GetString(7860), false);
            }

            // The layered layout resets the index to 0 before the negative check, so in that
            // layout a Y axis missing from the list, or a null list, does not stop the method.
            int ySerieIndex = m_viewXY.m_listYAxes != null ? m_viewXY.m_listYAxes.IndexOf(serieBase.m_axisY) : -1;
            YAxesLayout yLayout = YAxesLayout.Layered;
            if (m_viewXY.m_axisLayout != null)
                yLayout = m_viewXY.m_axisLayout.m_YAxesLayout;
            if (yLayout == YAxesLayout.Layered)
            {
                ySerieIndex = 0;
            }
            if (ySerieIndex < 0)
            {
                return;
            }

            // Hidden series and series with no resolved Y axis stop here.
            if (!serieBase.m_bVisible || serieBase.m_axisY == null)
            {
                return;
            }
            // The flag is cleared before it is checked, so only a value set on this pass ends the
            // method.
            serieBase.m_shouldUpdateAllDrawDataInAddFilter = false;
            serieBase.CheckUpdateAllDrawData(ref serieBase.m_shouldUpdateAllDrawDataInAddFilter);
            if (serieBase.m_shouldUpdateAllDrawDataInAddFilter) return;
            CalculateStockSeriesDrawData(serieBase, startValue, endValue, renderingListIndex, visibleXMin);
        }

        #endregion
    }
}
