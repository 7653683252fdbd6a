/*
 * Draws the per-series tracking marks of a line-series cursor and the limit-band highlighting of
 * high-low series for the XY view, and builds the order in which XY series are drawn. The first
 * OnSeriesXY_DrawLineCursor takes a solved nearest-point result for one series and can move it
 * onto the data point closest to the cursor's X value. It then calls the second
 * OnSeriesXY_DrawLineCursor overload, which returns the cursor's Y, interpolated between
 * neighbouring points when asked. That Y becomes either a horizontal hair-cross rectangle or a
 * point added to the caller's list. OnSeriesXY_DrawHighLowCursor interpolates the low and high
 * values of a high-low series in the same way, and the highlight helpers collect the series tied
 * to a given AxisX before handing them on to drawing.
 */
using Arction.Wpf.SemibindableCharting.Axes;
using Arction.Wpf.SemibindableCharting.SeriesXY;
using Arction.Wpf.SemibindableCharting.Views.ViewXY;
using System;
using System.Collections.Generic;
using Arction.RenderingEngine;
using System.Drawing;

#pragma warning disable 1591

namespace Arction.Wpf.SemibindableCharting
{
    /// <summary>
    /// Chart control.
    /// </summary>
    public sealed partial class LightningChartUltimate
    {
        #region Axis

        /// <summary>
        /// Works on one series per call. The caller's lineCursorPosValid, lineCursorPos and
        /// cursorDistance carry over between calls, so across several series the snapped data X
        /// nearest to cursorPos wins. xPos is read and may be rewritten. forceRedraw chooses
        /// between drawing through m_rd at once and handing the rectangle to QAB.ZB. Nothing is
        /// changed or drawn unless the solve status is Ok.
        /// </summary>
        private void OnSeriesXY_DrawLineCursor(AxisX axis, double axisMin, double axisMax, LineSeriesCursor ls, List<PointInt> points, ref bool lineCursorPosValid, ref double lineCursorPos, double cursorPos, ref double cursorDistance, SeriesXY.PointLineSeriesBase slc, ref float xPos, ref LineSeriesCoordinateSolveResult solveResult, bool forceRedraw = true)
        {
            if (solveResult.SolveStatus != LineSeriesCoordinateSolveResult.Status.Ok) return;
          
            if (ls.m_bSnapToPoints)
            {
                // For a point line series the search walks forward from the solved index while the
                // X distance to the cursor's X value keeps shrinking.
                if (slc is Arction.Wpf.SemibindableCharting.SeriesXY.PointLineSeries)
                {
                    PointLineSeries plc = slc as PointLineSeries;
                    int prevMinIndex = solveResult.MinIndex;
                    int indexToSnap = prevMinIndex;

                    // Points come from m_points or m_pointsWithErrors, depending on m_pointsType.
                    // A distance of 0 means the solved point already sits on the cursor value, so
                    // the scan is skipped.
                    double minDist = (plc.m_pointsType == PointsType.BaseType) ? Math.Abs(plc.m_points[prevMinIndex].X - ls.m_dXValue) : Math.Abs(plc.m_pointsWithErrors[prevMinIndex].X - ls.m_dXValue);
                    if (0 < minDist)
                    {
                        // The scan stops at the first point that is not closer, so it relies on X
                        // growing with the index. Example: cursor value 5.2 and points at X 4, 5
                        // and 6, starting at the 4, give distances 1.2, 0.2 and 0.8, so the scan
                        // stops at 6 and snaps to 5.
                        for (int i = solveResult.MinIndex + 1; i < plc.DJB; i++)
                        {
                            double distc = (plc.m_pointsType == PointsType.BaseType) ? Math.Abs(plc.m_points[i].X - ls.m_dXValue) : Math.Abs(plc.m_pointsWithErrors[i].X - ls.m_dXValue);
                            if (distc < minDist)
                            {
                                minDist = distc;
                                indexToSnap = i;
                                // An exact hit cannot be beaten, so the scan ends there.
                                if (distc == 0) break;
                            }
                            else break;
                        }
                    }

                    float coordTop = solveResult.CoordTop;
                    float coordBottom = solveResult.CoordBottom;

                    // The Y coordinate is recomputed from the snapped point alone, which gives a
                    // range of zero height at that point.
                    solveResult.MinIndex = indexToSnap;

                    if (plc.m_pointsType == PointsType.BaseType)
                    {
                        coordTop = coordBottom = plc.NB.DRC(plc.m_points[indexToSnap].Y);
                        solveResult.NearestX = (int)plc.MB.DRC(plc.m_points[indexToSnap].X, false);
                    }
                    else
                    {
                        coordTop = coordBottom = plc.NB.DRC(plc.m_pointsWithErrors[indexToSnap].Y);
                        solveResult.NearestX = (int)plc.MB.DRC(plc.m_pointsWithErrors[indexToSnap].X, false);
                    }

                    // The range and point count are written back only when the snap moved to
                    // another index. An unchanged index keeps its solved top, bottom and count.
                    if (prevMinIndex != solveResult.MinIndex)
                    {
                        solveResult.CoordTop = coordTop;
                        solveResult.CoordBottom = coordBottom;
                        solveResult.PointCount = 1;
                    }
                    // This series' snapped data X replaces the best so far only if nothing was
                    // valid yet or it lies strictly closer to cursorPos, so on a tie the earlier
                    // series keeps it.
                    double cpos = (plc.m_pointsType == PointsType.BaseType) ? plc.m_points[solveResult.MinIndex].X : plc.m_pointsWithErrors[solveResult.MinIndex].X;
                    double distance = Math.Abs(cursorPos - cpos);
                    if (!lineCursorPosValid || distance < cursorDistance)
                    {
                        lineCursorPosValid = true;
                        lineCursorPos = cpos;
                        cursorDistance = distance;
                    }
                }
                else if (slc is Arction.Wpf.SemibindableCharting.SeriesXY.SampleDataSeries)
                {
                    SampleDataSeries plc = slc as SampleDataSeries;

                    // For sample data the index follows from the sampling grid, rounded to the
                    // nearest sample by adding 0.5 before truncating. Example: first timestamp 10,
                    // frequency 100 and cursor 10.123 give 12.3 + 0.5 = 12.8, so index 12. The int
                    // cast truncates toward zero, so a cursor less than half a sample before the
                    // first sample still maps to 0.
                    int idx = (int)((ls.m_dXValue - plc.m_dFirstSampleTimeStamp) * plc.m_dSamplingFrequency + 0.5);
                    // The result changes only when the index differs from the solved one and lies
                    // from 0 up to, but not including, plc.DJB. Otherwise the solve result stays
                    // as it came in.
                    if (solveResult.MinIndex != idx && 0 <= idx && idx < plc.DJB)
                    {
                        // The snapped X is the sample's time, index divided by frequency plus the
                        // first timestamp, put through axis.DRC with the given axis range and then
                        // rounded.
                        solveResult.NearestX = (float)Math.Round(axis.DRC(((double)idx / plc.m_dSamplingFrequency + plc.m_dFirstSampleTimeStamp), axisMin, axisMax));
                        solveResult.MinIndex = idx;

                        if (plc.m_enumSampleFormat == SampleFormat.DoubleFloat)
                            solveResult.CoordTop = solveResult.CoordBottom = plc.NB.ValueToCoord(plc.m_aSamplesDouble[idx], false);
                        else solveResult.CoordTop = solveResult.CoordBottom = plc.NB.ValueToCoord(plc.m_aSamplesSingle[idx], false);

                        solveResult.PointCount = 1;
                    }
                }

                // In this branch snapping is on, so xPos takes NearestX and useSnappedX stays
                // false. The overload then returns the rounded midpoint of CoordTop and
                // CoordBottom.
                bool useSnappedX = false;

                if (ls.m_bSnapToPoints) xPos = solveResult.NearestX;
                else if (solveResult.PointCount == 1) useSnappedX = true;

                int lineCursorYPosI = OnSeriesXY_DrawLineCursor(slc, ref xPos, solveResult, useSnappedX, axisMin, axisMax);

                // The hair-cross is a horizontal bar from the left margin across the width between
                // the margins.
                if (ls.m_enumStyle == CursorStyle.HairCrossTracking)
                {
                    // By default the bar is 1 high and starts at the middle of the solved top and
                    // bottom range.
                    float cursorWidth = 1;
                    float cursorTop = (solveResult.CoordTop + solveResult.CoordBottom) / 2f;
                    if (useSnappedX) cursorTop = lineCursorYPosI;

                    // With Y-range indication the bar spans CoordTop to CoordBottom. Its height is
                    // clamped to at least 1 so that a single point still shows.
                    if (ls.m_bIndicateTrackYRange)
                    {
                        cursorWidth = solveResult.CoordBottom - solveResult.CoordTop;

                        if (useSnappedX) cursorTop = lineCursorYPosI;
                        else cursorTop = solveResult.CoordTop;

                        if (cursorWidth < 1) cursorWidth = 1;
                    }
                    else if (ls.m_bThinHairCross) cursorWidth = 1;
                    else
                    {
                        // Otherwise the bar takes the cursor line's width and is centred on the Y
                        // position by moving up half of it. Example: width 3 at Y 100 gives a top
                        // of 98.5.
                        cursorWidth = ls.m_lineStyle.m_fWidth;
                        if (useSnappedX) cursorTop = lineCursorYPosI - cursorWidth / 2f;
                        else cursorTop = solveResult.CoordTop - cursorWidth / 2f;
                    }

                    // Width is KS minus both margins of the view.
                    RectangleF rectHorLine = new RectangleF(m_viewXY.m_iMarginLeft, cursorTop,
                        KS - m_viewXY.m_iMarginLeft - m_viewXY.m_iMarginRight, cursorWidth);

                    Color col;
                    // With colour mixing the bar colour is ExtensionsClass.CalculateGradient of
                    // the cursor colour and the series line colour with 40. Otherwise it is the
                    // cursor colour.
                    if (ls.m_bHairCrossColorMixing)
                        col = ExtensionsClass.CalculateGradient(ls.m_lineStyle.m_color, slc.m_lineStyle.m_color, 40);
                    else
                        col = ls.m_lineStyle.m_color;

                    if (forceRedraw) m_rd.DrawRect(rectHorLine, col);
                    else QAB.ZB(rectHorLine, col);
                }
                else if (ls.m_enumStyle == CursorStyle.PointTracking)
                {
                    // Point tracking only collects the position. The caller owns the list and uses
                    // it after all series are done.
                    points.Add(new PointInt((int)xPos, lineCursorYPosI));
                }
            }
            else
            {
                // Without snapping the overload is asked to interpolate Y at the current xPos
                // between neighbouring data points.
                int lineCursorYPosI = OnSeriesXY_DrawLineCursor(slc, ref xPos, solveResult, true, axisMin, axisMax);

                if (ls.m_enumStyle == CursorStyle.HairCrossTracking)
                {
                    float cursorWidth = 1;

                    // The default bar starts at the returned Y instead of the range midpoint.
                    float cursorTop = lineCursorYPosI;

                    if (ls.m_bIndicateTrackYRange)
                    {
                        cursorWidth = solveResult.CoordBottom - solveResult.CoordTop;
                        cursorTop = solveResult.CoordTop;                        

                        if (cursorWidth < 1) cursorWidth = 1;
                    }
                    else if (ls.m_bThinHairCross) cursorWidth = 1;
                    else
                    {
                        cursorWidth = ls.m_lineStyle.m_fWidth;
                        // cursorWidth is a float, so halving it keeps fractions. Example: width 2
                        // at Y 50 gives a top of 49.
                        cursorTop = lineCursorYPosI - cursorWidth / 2;
                    }

                    RectangleF rectHorLine = new RectangleF(m_viewXY.m_iMarginLeft, cursorTop,
                                KS - m_viewXY.m_iMarginLeft - m_viewXY.m_iMarginRight, cursorWidth);

                    Color color;
                    if (ls.m_bHairCrossColorMixing)
                        color = ExtensionsClass.CalculateGradient(ls.m_lineStyle.m_color, slc.m_lineStyle.m_color, 40);
                    else
                        color = ls.m_lineStyle.m_color;

                    if (forceRedraw) m_rd.DrawRect(rectHorLine, color);
                    else QAB.ZB(rectHorLine, color);
                }
                else if (ls.m_enumStyle == CursorStyle.PointTracking)
                    points.Add(new PointInt((int)xPos, lineCursorYPosI));
            }
        }

        /// <summary>
        /// Produces the low and high Y for a high-low series at xPos. Without useSnappedX, or when
        /// xPos equals NearestX, minY takes CoordBottom and maxY takes CoordTop. Otherwise both
        /// bounds are linearly interpolated between two neighbouring points. At either end of the
        /// data it falls back to the solved range and moves xPos to NearestX.
        /// </summary>
        internal void OnSeriesXY_DrawHighLowCursor(HighLowSeriesBase hls, ref float xPos, LineSeriesCoordinateSolveResult solveResult, bool useSnappedX, ref float minY, ref float maxY, double axisM, double axisMax)
        {
            var ax = hls.MB;
            var ay = hls.NB;
            int count = hls.DJB;

            if (useSnappedX)
            {
                float xMin = solveResult.NearestX;
                float xMax = solveResult.NearestX;

                if (xPos == solveResult.NearestX)
                {
                    minY = solveResult.CoordBottom;
                    maxY = solveResult.CoordTop;
                    return;
                }

                // Which neighbour is used depends on the side of NearestX that xPos lies on, and
                // ax.m_bReversed flips the test. On a non-reversed axis, an xPos below NearestX
                // picks the previous index.
                bool interpolateRight = (solveResult.NearestX < xPos && ax.m_bReversed) || (xPos < solveResult.NearestX && !ax.m_bReversed);

                float yMin, yMax;

                if (interpolateRight)
                {
                    // There is no previous point before index 0, so the solved point is used as it
                    // stands.
                    int nextI = solveResult.MinIndex - 1;

                    if (nextI < 0)
                    {
                        xPos = solveResult.NearestX;
                        minY = solveResult.CoordBottom;
                        maxY = solveResult.CoordTop;
                        return;
                    }

                    // Interpolates between nextI and nextI + 1. Example: X coordinates 100 and
                    // 120, low Y 50 and 70, and xPos 110 give minY = 50 + (10 / 20) * 20 = 60. The
                    // high bound is done the same way.
                    if (nextI < count - 1)
                    {
                        double xVal; double tempMinY; double tempMaxY;

                        OnSeriesXY_HighLowGetXYHighLowTempValues
                                                       (hls, nextI, out xVal, out tempMinY, out tempMaxY);
                        // With m_bContinuousOverScaleBreak the X goes through the DRC form that
                        // takes false. Otherwise it goes through the form that takes the axis
                        // range passed in.
                        if (hls.m_bContinuousOverScaleBreak) xMin = ax.DRC(xVal, false);
                        else xMin = ax.DRC(xVal, axisM, axisMax);
                        yMin = ay.DRC(tempMinY);
                        yMax = ay.DRC(tempMaxY);


                        OnSeriesXY_HighLowGetXYHighLowTempValues
                                                       (hls, nextI + 1, out xVal, out tempMinY, out tempMaxY);
                        if (hls.m_bContinuousOverScaleBreak) xMax = ax.DRC(xVal, false);
                        else xMax = ax.DRC(xVal, axisM, axisMax);

                        float tempYMin = ay.DRC(tempMinY);
                        float tempYMax = ay.DRC(tempMaxY);

                        float dValX = xMax - xMin;
                        float dY = tempYMin - yMin;
                        minY = yMin + (xPos - xMin) / dValX * dY;


                        dY = tempYMax - yMax;
                        maxY = yMax + (xPos - xMin) / dValX * dY;
                        return;
                    }
                    else
                    {
                        xPos = solveResult.NearestX;
                        minY = solveResult.CoordBottom;
                        maxY = solveResult.CoordTop;
                        return;
                    }
                }
                else
                {
                    // On the other side, interpolation runs from the solved point to the next one.
                    int nextI = solveResult.MinIndex;
                    if (nextI < count - 1)
                    {
                        double xVal; double tempMinY; double tempMaxY;

                        OnSeriesXY_HighLowGetXYHighLowTempValues
                                                       (hls, nextI, out xVal, out tempMinY, out tempMaxY);
                        if (hls.m_bContinuousOverScaleBreak) xMin = ax.DRC(xVal, false);
                        else xMin = ax.DRC(xVal, axisM, axisMax);
                        yMin = ay.DRC(tempMinY);
                        yMax = ay.DRC(tempMaxY);


                        OnSeriesXY_HighLowGetXYHighLowTempValues
                                                       (hls, nextI + 1, out xVal, out tempMinY, out tempMaxY);
                        if (hls.m_bContinuousOverScaleBreak) xMax = ax.DRC(xVal, false);
                        else xMax = ax.DRC(xVal, axisM, axisMax);

                        float tempYMin = ay.DRC(tempMinY);
                        float tempYMax = ay.DRC(tempMaxY);


                        float dValX = xMax - xMin;
                        float dY = tempYMin - yMin;
                        minY = yMin + (xPos - xMin) / dValX * dY;


                        dY = tempYMax - yMax;
                        maxY = yMax + (xPos - xMin) / dValX * dY;
                        return;
                    }
                    else
                    {
                        xPos = solveResult.NearestX;
                        minY = solveResult.CoordBottom;
                        maxY = solveResult.CoordTop;
                        return;
                    }
                }
            }
            else
            {
                // No interpolation was asked for, so the solved point and range are taken as they
                // are.
                xPos = solveResult.NearestX;
                minY = solveResult.CoordBottom;
                maxY = solveResult.CoordTop;
            }
        }

        /// <summary>
        /// Reads X, YLow and YHigh of point index. It does no bounds check, and its callers keep
        /// index within 0 to count - 1.
        /// </summary>
        private void OnSeriesXY_HighLowGetXYHighLowTempValues(HighLowSeriesBase hls, int index, out double xVal, out double yRangeLow, out double yRangeHigh)
        {
            xVal = hls.m_points[index].X;
            yRangeLow = hls.m_points[index].YLow;
            yRangeHigh = hls.m_points[index].YHigh;
        }

        /// <summary>
        /// Returns the cursor Y as an int for a point or line series and may move xPos onto
        /// NearestX. Without useSnappedX it returns the rounded midpoint of CoordTop and
        /// CoordBottom. With it, Y is linearly interpolated on the segment next to the solved
        /// point, on the side xPos lies on. At the ends of the data it returns the end point's Y
        /// and snaps xPos there.
        /// </summary>
        internal int OnSeriesXY_DrawLineCursor(PointLineSeriesBase plc, ref float xPos, LineSeriesCoordinateSolveResult solveResult, 
                                                bool useSnappedX, double axisM, double axisMax)
        {
            var ax = plc.MB;
            var ay = plc.NB;
            int count = plc.DJB;

            int lineCursorYPosI = 0;
            if (useSnappedX)
            {
                float xMin = solveResult.NearestX;
                float xMax = solveResult.NearestX;
                float yMin, yMax, dY, dValX;
                PointDouble2D xyMin; PointDouble2D xyMax;

                int closeDist = 1;

                // An xPos within closeDist of NearestX after rounding snaps onto the point.
                // Example: NearestX 200 and xPos 200.6 round to 201, which is within 1, so xPos
                // becomes 200.
                if (MathRoutines.RoundToInt(xPos) - closeDist <= solveResult.NearestX && MathRoutines.RoundToInt(xPos) + closeDist >= solveResult.NearestX)
                {
                    xPos = solveResult.NearestX;
                    lineCursorYPosI = MathRoutines.RoundToInt((solveResult.CoordTop +
                                                      solveResult.CoordBottom) / 2f);
                    return lineCursorYPosI;
                }

                bool interpolateRight = (solveResult.NearestX < xPos && ax.m_bReversed) || (xPos < solveResult.NearestX && !ax.m_bReversed);

                if (interpolateRight)
                {
                    int nextI = solveResult.MinIndex - 1;

                    // Freeform series always use the segment from MinIndex - 1 to MinIndex, and
                    // the only end check is for a missing previous point.
                    if (plc is FreeformPointLineSeries)
                    {
                        if (nextI < 0)
                        {
                            xPos = solveResult.NearestX;
                            lineCursorYPosI = MathRoutines.RoundToInt((solveResult.CoordTop +
                                                      solveResult.CoordBottom) / 2f);
                            return lineCursorYPosI;
                        }
                        xyMin = OnSeriesXY_PointLineGetXY(plc, solveResult.MinIndex - 1);
                        xyMax = OnSeriesXY_PointLineGetXY(plc, solveResult.MinIndex);
                        float yMin1, yMax1;
                        OnSeriesXY_PointLineGetOffsets(plc, axisM, axisMax, xyMin, xyMax, 
                            out dValX, out dY, out xMin, out xMax, out yMin1, out yMax1);

                        // Segments less than 1 wide in X would give an unstable slope, so the
                        // midpoint of the two end Ys is used instead.
                        if (-1f < dValX && dValX < 1f)
                            lineCursorYPosI = (int)((yMin1 + yMax1) / 2f);
                        else
                        {
                            // Example: a segment from (100, 40) to (110, 60) with xPos 104 gives
                            // 40 + 4 / 10 * 20 = 48.
                            lineCursorYPosI = (int)(yMin1 + (xPos - xMin) / dValX * dY);

                            // If yMin1 lies outside the int range, the value is recomputed from
                            // the yMax1 end of the segment.
                            if (yMin1 < Int32.MinValue || Int32.MaxValue < yMin1)
                                lineCursorYPosI = (int)(yMax1 - (xMax - xPos) / dValX * dY);
                        }
                    }
                    else
                    {
                        // With no previous point, the solved point's own Y goes through ay.DRC and
                        // xPos snaps to it.
                        if (nextI < 0)
                        {
                            xPos = solveResult.NearestX;
                            PointDouble2D yv = OnSeriesXY_PointLineGetXY(plc, solveResult.MinIndex);
                            lineCursorYPosI = (int)ay.DRC(yv.Y);
                            return lineCursorYPosI; ;
                        }
                        if (nextI < count - 1)
                        {
                            xyMin = OnSeriesXY_PointLineGetXY(plc, nextI);
                            xyMax = OnSeriesXY_PointLineGetXY(plc, nextI + 1);
                            float yMin1; float yMax1;
                            OnSeriesXY_PointLineGetOffsets(plc, axisM, axisMax, xyMin, xyMax, 
                                out dValX, out dY, out xMin, out xMax, out yMin1, out yMax1);

                            if (-1f < dValX && dValX < 1f)
                                lineCursorYPosI = (int)((yMin1 + yMax1) / 2f);
                            else
                            {
                                lineCursorYPosI = (int)(yMin1 + (xPos - xMin) / dValX * dY);

                                if (yMin1 < Int32.MinValue || Int32.MaxValue < yMin1)
                                    lineCursorYPosI = (int)(yMax1 - (xMax - xPos) / dValX * dY);
                            }
                            return lineCursorYPosI;
                        }
                        else
                        {
                            // Past the last segment it snaps to the last point of the solved run,
                            // index MinIndex + PointCount - 1.
                            xPos = solveResult.NearestX;
                            PointDouble2D yv = OnSeriesXY_PointLineGetXY(plc, solveResult.MinIndex + solveResult.PointCount - 1);
                            lineCursorYPosI = (int)ay.DRC(yv.Y);
                            return lineCursorYPosI; ;
                        }
                    }
                    
                }
                else
                {
                    // The next segment starts at the last point of the solved run, so a run of
                    // several solved points is passed over as a block.
                    int nextI = solveResult.MinIndex + solveResult.PointCount - 1;
                    if (nextI < count - 1)
                    {
                        xyMin = OnSeriesXY_PointLineGetXY(plc, nextI);
                        xyMax = OnSeriesXY_PointLineGetXY(plc, nextI + 1);
                        float yMin1, yMax1;
                        OnSeriesXY_PointLineGetOffsets(plc, axisM, axisMax, xyMin, xyMax, 
                            out dValX, out dY, out xMin, out xMax, out yMin1, out yMax1);

                        if (-1f < dValX && dValX < 1f)
                            lineCursorYPosI = (int)((yMin1 + yMax1) / 2f);
                        else
                        {
                            lineCursorYPosI = (int)(yMin1 + (xPos - xMin) / dValX * dY);
                        }
                    }
                    else
                    {
                        xPos = solveResult.NearestX;
                        PointDouble2D yv = OnSeriesXY_PointLineGetXY(plc, solveResult.MinIndex + solveResult.PointCount - 1);
                        lineCursorYPosI = (int)ay.DRC(yv.Y);
                        return lineCursorYPosI; ;
                    }
                }
            }
            else
            {
                // No interpolation was asked for, so the rounded midpoint of the solved range is
                // returned.
                lineCursorYPosI = MathRoutines.RoundToInt((solveResult.CoordTop +
                                              solveResult.CoordBottom) / 2f);

            }
            
            return lineCursorYPosI;
        }

        /// <summary>
        /// Converts two data points to coordinates and returns them ordered by X, so xMin is the
        /// left end. dValX and dY are then the run and rise the interpolation callers divide and
        /// scale by.
        /// </summary>
        private void OnSeriesXY_PointLineGetOffsets(PointLineSeriesBase plc, double axisM, double axisMax, 
            PointDouble2D xyMin, PointDouble2D xyMax, out float dValX, out float dY, out float xMin, out float xMax, 
            out float yMin, out float yMax)
        {
            var ax = plc.MB;
            var ay = plc.NB;

            if (plc.m_bContinuousOverScaleBreak)
            {
                xMin = ax.DRC(xyMin.X, false);
                xMax = ax.DRC(xyMax.X, false);
            }
            else
            {
                xMin = ax.DRC(xyMin.X, axisM, axisMax);
                xMax = ax.DRC(xyMax.X, axisM, axisMax);
            }

            yMin = ay.DRC(xyMin.Y);
            yMax = ay.DRC(xyMax.Y);

            // A reversed axis or descending data can give xMax below xMin. Both pairs are swapped
            // together so that each Y stays with its own X.
            if (xMax < xMin)
            {
                Tools.Swap(ref xMin, ref xMax);
                Tools.Swap(ref yMin, ref yMax);
            }

            dValX = xMax - xMin;
            dY = yMax - yMin;
        }

        /// <summary>
        /// Returns point i of a series as a data X and Y pair. The type tests run in order and the
        /// first match returns. High-low series and any unlisted type give NaN for both values.
        /// </summary>
        private PointDouble2D OnSeriesXY_PointLineGetXY(PointLineSeriesBase plc, int i)
        {
            if (plc is FreeformPointLineSeries)
            {
                FreeformPointLineSeries plChart = plc as FreeformPointLineSeries;
                return new PointDouble2D(plChart.m_aPoints[i].X, plChart.m_aPoints[i].Y);
            }
            else if (plc is HighLowSeriesBase)
            {
                return new PointDouble2D(Double.NaN, Double.NaN);
            }
            else if (plc is PointLineSeries)
            {
                PointLineSeries plChart = plc as PointLineSeries;
                return new PointDouble2D(plChart.m_points[i].X, plChart.m_points[i].Y);
            }
            else if (plc is SampleDataSeries)
            {
                SampleDataSeries plChart = plc as SampleDataSeries;
                PointDouble2D pt = new PointDouble2D();
                // Sample X comes from the sampling grid. Example: first timestamp 2, frequency 50
                // and i 25 give X 2.5.
                pt.X = plChart.m_dFirstSampleTimeStamp + i / plChart.m_dSamplingFrequency;
                if (plChart.m_enumSampleFormat == SampleFormat.DoubleFloat)
                    pt.Y = plChart.m_aSamplesDouble[i];
                else pt.Y = plChart.m_aSamplesSingle[i];
                return pt;
            }
            return new PointDouble2D(Double.NaN, Double.NaN);
        }
        #endregion
        
        #region Updated topmost highlight methods
        /// <summary>
        /// Collects the visible high-low and area series whose MB equals ax into one list, then
        /// passes it to RID with xCoord, pY and index. Nothing happens when m_rd is null, when
        /// index is not 0 or 1, or when no series matches.
        /// </summary>
        private void OnSeriesXY_HighlightOneSectionHorizontalHighLowIndication(
                  AxisX ax, double axisM, double axisMax, int index, double pY, int xCoord)
        {
            if (m_rd == null) return;
            if (index < 0 || 1 < index) return;
            IList<HighLowSeriesBase> listHL = new List<HighLowSeriesBase>();
            int iSerieCount = m_viewXY.m_listHighLowSeries.Count;
            for (int i = 0; i < iSerieCount; i++)
            {
                HighLowSeries serie = m_viewXY.m_listHighLowSeries[i];
                if (serie.MB == ax && serie.m_bVisible)
                {
                    listHL.Add(serie);
                }
            }
            int areaCount = m_viewXY.m_listAreaSeries.Count;
            for (int i = 0; i < areaCount; i++)
            {
                AreaSeries serie = m_viewXY.m_listAreaSeries[i];
                if (serie.MB == ax && serie.m_bVisible)
                {
                    listHL.Add(serie);
                }
            }

            if (0 < listHL.Count)
            {
                RID(listHL, xCoord, pY, index, axisM, axisMax);
            }
        }
        /// <summary>
        /// Same guards as the horizontal variant, but the list comes from
        /// m_viewXY.GetHighLowSeriesOfAxisX and goes to XID with false.
        /// </summary>
        private void OnSeriesXY_HighlightOneSectionVerticalHighLowIndication(AxisX ax, double axisM, double axisMax, int index, double yRange, int yRangeCoord)
        {
            if (m_rd == null) return;
            if (index < 0 || 1 < index) return;
            IList<HighLowSeriesBase> listHL = m_viewXY.GetHighLowSeriesOfAxisX(ax);
            if (0 < listHL.Count)
            {
                XID(listHL, index, ax, axisM, axisMax, false, yRangeCoord);
            }
        }

        /// <summary>
        /// Fills the rectangle m_viewXY.ADC for one series. With m_bUseLimits, the band between RNB
        /// and QNB gets the series fill and the areas beyond the limits get m_colorExceed and
        /// m_colorDeceed. Without limits the whole rectangle gets the fill. m_fillReverse is used
        /// instead when serie.NB.m_bReversed differs from inverseHL.
        /// </summary>
        private void HighlightVerticalGradient(HighLowSeriesBase serie, bool inverseHL)
        {
            float yMin = serie.RNB;
            float yMax = serie.QNB;

            

            int indHLXLeft = m_viewXY.ADC.Left;
            int indHLYTop = m_viewXY.ADC.Top;
            int indHLXRight = m_viewXY.ADC.Right;
            int indHLYBottom = m_viewXY.ADC.Bottom;

            

            Color mouseOverColor = serie.m_colorSimpleHighlight;

            bool isHighlighted = serie.IsHighlighted();

            // In Blink mode each call increments IS and uses VR as the highlight colour. Otherwise
            // the series' simple highlight colour stays.
            if (isHighlighted && serie.m_mouseHighlight == MouseOverHighlight.Blink)
            {
                this.IS++;
                mouseOverColor = this.VR;
            }
            else if (isHighlighted)
            {
                mouseOverColor = serie.m_colorSimpleHighlight;
            }

            serie.HB = isHighlighted;
            
            // yMiN is the smaller limit and yH the gap between the limits, so the band rectangle
            // has a positive height whichever limit is larger.
            float yMiN = yMax < yMin ? yMax : yMin;
            float yH = Math.Abs(yMax - yMin);

            if (serie.m_bUseLimits)
            {
                RectangleF section = new RectangleF(indHLXLeft, yMiN, indHLXRight - indHLXLeft, yH);

                if (serie.NB.m_bReversed ^ inverseHL)
                    HHD(section, serie.m_fillReverse, false, m_viewXY.BDC);
                else
                    HHD(section, serie.m_fill, false, m_viewXY.BDC);


                if (isHighlighted)
                {
                    // The solid overlay Fill is created with no parent node and disposed straight
                    // after drawing. Any change here must keep that pairing.
                    Fill fill = new Fill((IChartNode)null);
                    fill.m_color = mouseOverColor;
                    fill.m_enumStyle = RectFillStyle.ColorOnly;
                    fill.m_enumGradientFillType = GradientFill.Solid;

                    HHD(m_viewXY.ADC, fill, false, RectangleF.Empty);

                    fill.Dispose();
                }

                // The exceed and deceed rectangles run from each limit to the edge of ADC, and
                // which edge depends on the axis reversal. On a normal axis, exceed runs from the
                // top down to yMax and deceed from yMin to the bottom plus 1.
                if (serie.NB.m_bReversed)
                {
                    m_rd.DrawRect(new RectangleF(indHLXLeft, yMax, indHLXRight - indHLXLeft,
                        indHLYBottom - yMax + 1f), serie.m_colorExceed);

                    m_rd.DrawRect(new RectangleF(indHLXLeft, indHLYTop, indHLXRight - indHLXLeft,
                        yMin - indHLYTop + 0.5f), serie.m_colorDeceed);
                }
                else
                {
                    m_rd.DrawRect(new RectangleF(indHLXLeft, indHLYTop, indHLXRight - indHLXLeft,
                        yMax - indHLYTop), serie.m_colorExceed);

                    m_rd.DrawRect(new RectangleF(indHLXLeft, yMin, indHLXRight - indHLXLeft,
                        indHLYBottom - yMin + 1), serie.m_colorDeceed);
                }
            }
            else
            {
                RectangleF section = new RectangleF(indHLXLeft, indHLYTop, indHLXRight - indHLXLeft, indHLYBottom - indHLYTop);

                if (serie.NB.m_bReversed ^ inverseHL)
                    HHD(section, serie.m_fillReverse, false, m_viewXY.BDC);
                else HHD(section, serie.m_fill, false, m_viewXY.BDC);
            }


            if (isHighlighted)
            {
                Fill fill = new Fill((IChartNode)null);
                fill.m_color = mouseOverColor;
                fill.m_enumStyle = RectFillStyle.ColorOnly;
                fill.m_enumGradientFillType = GradientFill.Solid;

                HHD(m_viewXY.ADC, fill, false, m_viewXY.BDC);

                fill.Dispose();
            }
        }

        /// <summary>
        /// Checks whether LightningChart contains given absolute coordinates.
        /// </summary>
        public bool IsMouseOver(int x, int y)
        {
            // Both ranges include their ends: x from 0 to KS and y from 0 to JS.
            if (x < 0 || x > KS) return false;
            if (y < 0 || y > JS) return false;

            return true;
        }

        #endregion

        /// <summary>
        /// Builds the XY series list in draw order, with each group added in reverse list order.
        /// First come the polygons, bands, constant lines, line collections and stock sticks that
        /// are not flagged as behind. Then come freeform, point-line, sample, area and high-low
        /// series, stock sticks with m_bBehindLineSeries, intensity mesh, intensity grid and bars.
        /// Last come the behind-flagged line collections, constant lines, bands and polygons, in
        /// mirror order. Polygon, band, line-collection, freeform, sample, intensity-grid and bar
        /// lists count as empty when null.
        /// </summary>
        internal List<SeriesBaseXY> GetDrawOrderedSeriesXY()
        {
            List<SeriesBaseXY> listSeriesXY = new List<SeriesBaseXY>();
      
            int countPolyS = (m_viewXY.m_listPolygonSeries != null ? m_viewXY.m_listPolygonSeries.Count : 0);
            for (int i = countPolyS - 1; i >= 0; i--)
            {
                if (!m_viewXY.m_listPolygonSeries[i].m_bBehind) listSeriesXY.Add(m_viewXY.m_listPolygonSeries[i]);
            }

            int countBands = (m_viewXY.m_listBands != null ? m_viewXY.m_listBands.Count : 0);
            for (int i = countBands - 1; i >= 0; i--)
            {
                if (!m_viewXY.m_listBands[i].m_bIsBehind) listSeriesXY.Add(m_viewXY.m_listBands[i]);
            }

            int countConstantSer = m_viewXY.m_listConstantLineSeries.Count;
            for (int i = countConstantSer - 1; i >= 0; i--)
            {
                if (!m_viewXY.m_listConstantLineSeries[i].m_bIsBehind) listSeriesXY.Add(m_viewXY.m_listConstantLineSeries[i]);
            }

            int countSegment = (m_viewXY.m_listLineCollections != null ? m_viewXY.m_listLineCollections.Count : 0);
            for (int i = countSegment - 1; i >= 0; i--)
            {
                if (!m_viewXY.m_listLineCollections[i].m_bBehind) listSeriesXY.Add(m_viewXY.m_listLineCollections[i]);
            }

            int countStockSer = m_viewXY.m_listStockStickSeries.Count;
            for (int i = countStockSer - 1; i >= 0; i--)
            {
                if (!m_viewXY.m_listStockStickSeries[i].m_bBehindLineSeries) listSeriesXY.Add(m_viewXY.m_listStockStickSeries[i]);
            }

            int countFree = (m_viewXY.m_listFreeformPointLineSeries != null ? m_viewXY.m_listFreeformPointLineSeries.Count : 0);
            for (int i = countFree - 1; i >= 0; i--)
            {
                listSeriesXY.Add(m_viewXY.m_listFreeformPointLineSeries[i]);
            }

            int countPointS = m_viewXY.m_listPointLineSeries.Count;
            for (int i = countPointS - 1; i >= 0; i--)
            {
                listSeriesXY.Add(m_viewXY.m_listPointLineSeries[i]);
            }

            int countSample = (m_viewXY.m_listSampleDataSeries != null ? m_viewXY.m_listSampleDataSeries.Count : 0);
            for (int i = countSample - 1; i >= 0; i--)
            {
                listSeriesXY.Add(m_viewXY.m_listSampleDataSeries[i]);
            }

            int countAreaS = m_viewXY.m_listAreaSeries.Count;
            for (int i = countAreaS - 1; 0 <= i; i--)
            {
                listSeriesXY.Add(m_viewXY.m_listAreaSeries[i]);
            }

            int countHighLowS = m_viewXY.m_listHighLowSeries.Count;
            for (int i = countHighLowS - 1; 0 <= i; i--)
            {
                listSeriesXY.Add(m_viewXY.m_listHighLowSeries[i]);
            }

            // The flag tests here and in the first pass are complementary, so each stock stick
            // lands in exactly one of the two passes. The same holds for the later second passes
            // over line collections, constant lines, bands and polygons.
            for (int i = countStockSer - 1; i >= 0; i--)
            {
                if (m_viewXY.m_listStockStickSeries[i].m_bBehindLineSeries)
                    listSeriesXY.Add(m_viewXY.m_listStockStickSeries[i]);
            }
            int countIntensityMeshS = m_viewXY.m_listIntensityMeshSeries.Count;
            for (int i = countIntensityMeshS - 1; i >= 0; i--)
            {
                listSeriesXY.Add(m_viewXY.m_listIntensityMeshSeries[i]);
            }

            int countIntesityGS = (m_viewXY.m_listIntensityGridSeries != null ? m_viewXY.m_listIntensityGridSeries.Count : 0);
            for (int i = countIntesityGS - 1; i >= 0; i--)
            {
                listSeriesXY.Add(m_viewXY.m_listIntensityGridSeries[i]);
            }

            int countBarS = (m_viewXY.m_listBarSeries != null ? m_viewXY.m_listBarSeries.Count : 0);
            for (int i = countBarS - 1; i >= 0; i--)
            {
                listSeriesXY.Add(m_viewXY.m_listBarSeries[i]);
            }

            for (int i = countSegment - 1; i >= 0; i--)
            {
                if (m_viewXY.m_listLineCollections[i].m_bBehind) listSeriesXY.Add(m_viewXY.m_listLineCollections[i]);
            }

            for (int i = countConstantSer - 1; i >= 0; i--)
            {
                if (m_viewXY.m_listConstantLineSeries[i].m_bIsBehind) listSeriesXY.Add(m_viewXY.m_listConstantLineSeries[i]);
            }

            for (int i = countBands - 1; i >= 0; i--)
            {
                if (m_viewXY.m_listBands[i].m_bIsBehind) listSeriesXY.Add(m_viewXY.m_listBands[i]);
            }

            for (int i = countPolyS - 1; i >= 0; i--)
            {
                if (m_viewXY.m_listPolygonSeries[i].m_bBehind) listSeriesXY.Add(m_viewXY.m_listPolygonSeries[i]);
            }

            return listSeriesXY;
        }
    }
}
