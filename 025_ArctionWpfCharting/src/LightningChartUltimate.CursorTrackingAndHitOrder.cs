/*
 * Computes where a line-series cursor meets each tracked series and draws the result: for each
 * point or sample series, TrackCursorOnPointLineSeries optionally snaps to a data point, gets a Y
 * value from SolveCursorY, and then draws a horizontal hair-cross band or records a tracking
 * point. SolveCursorY and SolveHighLowCursorY interpolate linearly between two neighbouring
 * points. They use GetSeriesPoint, GetHighLowPoint and GetSegmentCoords to read points and map
 * them through the series axes. The file also draws the visible high-low and area series of an X
 * axis, paints the limit and highlight fills of a high-low series, and tests whether a point lies
 * inside the control. GetSeriesTopmostFirst builds a series list with items not flagged as behind
 * first and each collection read from last to first.
 */
#pragma warning disable 1591

using Arction.RenderingEngine;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.SeriesXY;
using Arction.Wpf.Charting.Views.ViewXY;

using System;
using System.Collections.Generic;
using System.Windows;
using wd = System.Drawing;
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting
{
    /// <summary>
    /// Chart control.
    /// </summary>
    public sealed partial class LightningChart : System.Windows.Controls.ContentControl, IWeakEventListener, IChartNode
    {
        /// <summary>
        /// Works from a solve result already filled in for this cursor and series. With snapping
        /// on, the nearest data point replaces the solved index and coordinates. Without it, Y is
        /// interpolated at cursorX. nearestFound, nearestValue and nearestDistance carry a running
        /// minimum across calls that share them. drawToRenderer chooses between m_rd.DrawRect and
        /// QAB.ZB for the hair-cross band. Point-tracking cursors instead append (cursorX, Y) to
        /// trackPoints.
        /// </summary>
        void TrackCursorOnPointLineSeries(AxisX axisX, double axisMin, double axisMax, LineSeriesCursor cursor, List<PointInt> trackPoints, ref 
          bool nearestFound, ref double nearestValue, double targetX, ref double nearestDistance, PointLineSeriesBase series, ref 
          float cursorX, ref LineSeriesCoordinateSolveResult solveResult, bool drawToRenderer = true)
        {
            // A solve result in any status other than OK holds no usable index or coordinates, so
            // nothing is drawn or recorded.
            if (solveResult.SolveStatus != LineSeriesSolveStatus.OK)
                return;

            // The snapping branch refines solveResult and cursorX so that the cursor sits exactly
            // on one data point. The other branch leaves the cursor where it is and interpolates.
            if (cursor.m_bSnapToPoints)
            {
                switch (series)
                {
                    case PointLineSeries pointLineSeries:
                        // originalIndex is kept so that the code can tell later whether the search
                        // moved away from the point the solver chose.
                        int originalIndex = solveResult.MinIndex;
                        int nearestIndex = originalIndex;
                        // Plain points and points with error bars live in separate arrays, and
                        // m_pointsType selects which one to read. This same pattern repeats
                        // wherever a point's X or Y is needed in this case.
                        double minDistance = pointLineSeries.m_pointsType == PointsType.Points ? Math.Abs(pointLineSeries.m_points[originalIndex].X - cursor.m_dXValue) : Math.Abs(pointLineSeries.m_pointsWithErrors[originalIndex].X - cursor.m_dXValue);
                        if (0.0 < minDistance)
                        {
                            // Walks forward from the solved index for as long as each point is
                            // strictly closer to the cursor X than the one before. For example,
                            // with X values 1, 2, 3, 4 from MinIndex and a cursor at 2.8, the
                            // distances are 1.8, 0.8, 0.2 and 1.2, so the walk stops on the point
                            // at 3. The loop is skipped when the solved point already sits exactly
                            // on the cursor.
                            for (int i = solveResult.MinIndex + 1; i < pointLineSeries.CJB; i++)
                            {
                                double distance = pointLineSeries.m_pointsType == PointsType.Points ? Math.Abs(pointLineSeries.m_points[i].X - cursor.m_dXValue) : Math.Abs(pointLineSeries.m_pointsWithErrors[i].X - cursor.m_dXValue);
                                // An equal or larger distance ends the search, so on a tie the
                                // earlier point is kept.
                                if (!(distance < minDistance))
                                    break;

                                minDistance = distance;
                                nearestIndex = i;
                                // An exact hit cannot be improved on, so the walk stops without
                                // reading the next point.
                                if (distance == 0.0)
                                    break;
                            }
                        }
                        float coordTop = solveResult.CoordTop;
                        float coordBottom = solveResult.CoordBottom;
                        // From here on, solveResult describes the snapped point. Its Y becomes a
                        // single coordinate, and its X becomes the integer NearestX used as the
                        // new cursor position.
                        solveResult.MinIndex = nearestIndex;

                        // The snapped point's Y fills both coordTop and coordBottom, which makes
                        // the tracked range zero-high at that point.
                        if (pointLineSeries.m_pointsType == PointsType.Points)
                        {
                            coordTop = coordBottom = pointLineSeries.NB.IPC(pointLineSeries.m_points[nearestIndex].Y);
                            solveResult.NearestX = (int)pointLineSeries.MB.IPC(pointLineSeries.m_points[nearestIndex].X, false);
                        }
                        else
                        {
                            coordTop = coordBottom = pointLineSeries.NB.IPC(pointLineSeries.m_pointsWithErrors[nearestIndex].Y);
                            solveResult.NearestX = (int)pointLineSeries.MB.IPC(pointLineSeries.m_pointsWithErrors[nearestIndex].X, false);
                        }

                        // The solver's original Y range is overwritten only when the snap moved to
                        // another point. If the snap stayed on the same index, a range that spans
                        // several points is kept.
                        if (originalIndex != solveResult.MinIndex)
                        {
                            solveResult.CoordTop = coordTop;
                            solveResult.CoordBottom = coordBottom;
                            solveResult.PointCount = 1;
                        }

                        // Only point-line series take part in the nearest-value search. The
                        // candidate is the snapped point's X, measured against targetX.
                        double pointX = pointLineSeries.m_pointsType == PointsType.Points ? pointLineSeries.m_points[solveResult.MinIndex].X : pointLineSeries.m_pointsWithErrors[solveResult.MinIndex].X;
                        double targetDistance = Math.Abs(targetX - pointX);
                        // The first candidate is always taken. After that, a candidate replaces
                        // the stored one only when it is strictly nearer, so on equal distances
                        // the earlier series wins.
                        if (!nearestFound || targetDistance < nearestDistance)
                        {
                            nearestFound = true;
                            nearestValue = pointX;
                            nearestDistance = targetDistance;
                        }

                        break;
                    case SampleDataSeries sampleDataSeries:
                        // The sample index nearest the cursor is found by rounding half up on the
                        // sample grid. For example, with a first timestamp of 0, a frequency of
                        // 100 and a cursor at 0.0237, the result is 2.37 + 0.5 = 2.87, which the
                        // cast turns into 2.
                        int sampleIndex = (int)((cursor.m_dXValue - sampleDataSeries.m_dFirstSampleTimeStamp) * sampleDataSeries.m_dSamplingFrequency + 0.5);
                        // The solve result is rewritten only for an index that differs from the
                        // solved one and lies inside the sample count. Any other index leaves the
                        // solver's result in place.
                        if (solveResult.MinIndex != sampleIndex && 0 <= sampleIndex && sampleIndex < sampleDataSeries.CJB)
                        {
                            // The sample's X is rebuilt from its index as first timestamp + index
                            // / frequency, then mapped through axisX.IPC with the current axis
                            // range and rounded to the nearest integer coordinate.
                            solveResult.NearestX = (int)Math.Round((double)axisX.IPC(sampleIndex / sampleDataSeries.m_dSamplingFrequency + sampleDataSeries.m_dFirstSampleTimeStamp, axisMin, axisMax));
                            solveResult.MinIndex = sampleIndex;

                            // Samples are stored either as doubles or as singles, depending on
                            // m_enumSampleFormat. The selected value gives a single Y coordinate
                            // for both top and bottom.
                            if (sampleDataSeries.m_enumSampleFormat == SampleFormat.DoubleFloat)
                                solveResult.CoordTop = solveResult.CoordBottom = sampleDataSeries.NB.ValueToCoord(sampleDataSeries.m_aSamplesDouble[sampleIndex], false);
                            else
                                solveResult.CoordTop = solveResult.CoordBottom = sampleDataSeries.NB.ValueToCoord(sampleDataSeries.m_aSamplesSingle[sampleIndex], false);

                            // A PointCount of 1 marks the result as a single point rather than a
                            // range of points.
                            solveResult.PointCount = 1;
                        }

                        break;
                }

                bool interpolate = false;
                if (cursor.m_bSnapToPoints)
                {
                    // Snapping moves the cursor's X onto the chosen point, so the vertical cursor
                    // line and the tracking mark line up with the data.
                    cursorX = solveResult.NearestX;
                }
                else if (solveResult.PointCount == 1)
                {
                    interpolate = true;
                }

                // Without interpolation, SolveCursorY returns the rounded midpoint of CoordTop and
                // CoordBottom.
                int trackY = SolveCursorY(series, ref cursorX, solveResult, interpolate, axisMin, axisMax);

                if (cursor.m_enumStyle == CursorStyle.HairCrossTracking)
                {
                    float height = 1.0f;
                    // By default the band is one unit high and centred between CoordTop and
                    // CoordBottom.
                    float top = (solveResult.CoordTop + solveResult.CoordBottom) / 2.0f;

                    if (interpolate)
                        top = trackY;

                    // With track-Y-range indication, the band covers the whole solved Y span from
                    // CoordTop down to CoordBottom instead of marking one line.
                    if (cursor.m_bIndicateTrackYRange)
                    {
                        height = solveResult.CoordBottom - solveResult.CoordTop;

                        if (interpolate)
                            top = trackY;
                        else
                            top = solveResult.CoordTop;

                        // A band at least one unit high stays visible even when top and bottom
                        // coincide. For example, a top of 100 and a bottom of 100.4 give 0.4,
                        // which is raised to 1.
                        if (height < 1.0f)
                            height = 1.0f;
                    }
                    else
                    {
                        // A thin hair cross keeps the one-unit height and midpoint. Otherwise the
                        // band takes the cursor's line width and is centred on the Y value.
                        if (cursor.m_bThinHairCross)
                        {
                            height = 1.0f;
                        }
                        else
                        {
                            // For example, a width of 3 with CoordTop at 120 gives a band from
                            // 118.5 to 121.5.
                            height = cursor.m_lineStyle.m_fWidth;

                            if (interpolate)
                                top = trackY - height / 2;
                            else
                                top = solveResult.CoordTop - height / 2;
                        }
                    }

                    // The band runs horizontally from the left margin, with its width set to KS
                    // minus both the left and right margins.
                    wd.RectangleF rect = new wd.RectangleF(m_viewXY.m_iMarginLeft, top, KS - m_viewXY.m_iMarginLeft - m_viewXY.m_iMarginRight, height);
                    wd.Color color;

                    // With colour mixing on, the band colour comes from CalculateGradient applied
                    // to the cursor colour and the series line colour.
                    if (cursor.m_bHairCrossColorMixing)
                        color = ExtensionsClass.CalculateGradient(cursor.m_lineStyle.m_color, series.m_lineStyle.m_color, 40);
                    else
                        color = cursor.m_lineStyle.m_color;

                    // drawToRenderer chooses the output: m_rd.DrawRect when it is true, and QAB.ZB
                    // with the same rectangle and colour when it is false.
                    if (drawToRenderer)
                        m_rd.DrawRect(rect, color);
                    else
                        QAB.ZB(rect, color);
                }
                else if (cursor.m_enumStyle == CursorStyle.PointTracking)
                {
                    // Point-tracking cursors draw no band here. Each tracked series only adds its
                    // (X, Y) pair to the caller's list.
                    trackPoints.Add(new PointInt((int)cursorX, trackY));
                }
            }
            else
            {
                // Without snapping, the cursor keeps its own X, and Y is always interpolated along
                // the segment that contains it.
                int trackY = SolveCursorY(series, ref cursorX, solveResult, true, axisMin, axisMax);

                if (cursor.m_enumStyle == CursorStyle.HairCrossTracking)
                {
                    float height = 1.0f;
                    float top = trackY;

                    // The band-size rules match the snapping branch, except that the default band
                    // is centred on the interpolated Y.
                    if (cursor.m_bIndicateTrackYRange)
                    {
                        height = solveResult.CoordBottom - solveResult.CoordTop;
                        top = solveResult.CoordTop;

                        if (height < 1.0f)
                            height = 1.0f;
                    }
                    else if (cursor.m_bThinHairCross)
                    {
                        height = 1.0f;
                    }
                    else
                    {
                        // For example, a line width of 2 and an interpolated Y of 50 give a band
                        // from 49 to 51.
                        height = cursor.m_lineStyle.m_fWidth;
                        top = trackY - height / 2;
                    }

                    wd.RectangleF rect = new wd.RectangleF(m_viewXY.m_iMarginLeft, top, KS - m_viewXY.m_iMarginLeft - m_viewXY.m_iMarginRight, height);
                    wd.Color color;

                    if (cursor.m_bHairCrossColorMixing)
                        color = ExtensionsClass.CalculateGradient(cursor.m_lineStyle.m_color, series.m_lineStyle.m_color, 40);
                    else
                        color = cursor.m_lineStyle.m_color;

                    if (drawToRenderer)
                        m_rd.DrawRect(rect, color);
                    else
                        QAB.ZB(rect, color);
                }
                else if (cursor.m_enumStyle == CursorStyle.PointTracking)
                {
                    trackPoints.Add(new PointInt((int)cursorX, trackY));
                }
            }
        }

        /// <summary>
        /// Produces the low and high coordinates at cursorX for a high-low series. It interpolates
        /// both edges linearly over the segment next to the solved point. At either end of the
        /// data, or when interpolate is false, it moves cursorX onto NearestX and returns the
        /// solver's CoordBottom and CoordTop.
        /// </summary>
        internal void SolveHighLowCursorY(HighLowSeriesBase series, ref float cursorX, 
          LineSeriesCoordinateSolveResult solveResult, bool interpolate, ref float lowCoord, ref float highCoord, 
          double axisMin, double axisMax)
        {
            AxisX axisX = series.MB;
            AxisY axisY = series.NB;
            int pointCount = series.CJB;

            if (interpolate)
            {
                // x1 and x2 start at NearestX. They are replaced by the segment's end points
                // whenever an interpolation runs.
                float x1 = solveResult.NearestX;
                float x2 = solveResult.NearestX;
                // A cursor exactly on the nearest point needs no interpolation, so the solved
                // bottom and top are returned unchanged.
                if (cursorX == solveResult.NearestX)
                {
                    lowCoord = solveResult.CoordBottom;
                    highCoord = solveResult.CoordTop;
                }
                else
                {
                    // The cursor lies before the nearest point in data order when it is left of
                    // that point on a normal axis or right of it on a reversed axis. In that case
                    // the segment ending at the nearest point is used.
                    bool searchBackward = solveResult.NearestX < cursorX && axisX.m_bReversed || cursorX < solveResult.NearestX && !axisX.m_bReversed;
                    if (searchBackward)
                    {
                        // The backward segment runs from MinIndex - 1 to MinIndex.
                        int previousIndex = solveResult.MinIndex - 1;
                        // Before the first point there is no segment, so the cursor is pulled back
                        // onto the first point.
                        if (previousIndex < 0)
                        {
                            cursorX = solveResult.NearestX;
                            lowCoord = solveResult.CoordBottom;
                            highCoord = solveResult.CoordTop;
                        }
                        else
                        {
                            if (previousIndex < pointCount - 1)
                            {
                                double x, yLow, yHigh;
                                // Each end point's X is mapped one way when the series is
                                // continuous over a scale break (IPC with false) and with the
                                // current axis range otherwise. Both Y edges go through axisY.IPC.
                                GetHighLowPoint(series, previousIndex, out x, out yLow, out yHigh);

                                if (series.m_bContinuousOverScaleBreak)
                                    x1 = axisX.IPC(x, false);
                                else
                                    x1 = axisX.IPC(x, axisMin, axisMax);

                                float low1 = axisY.IPC(yLow);
                                float high1 = axisY.IPC(yHigh);
                                GetHighLowPoint(series, previousIndex + 1, out x, out yLow, out yHigh);

                                if (series.m_bContinuousOverScaleBreak)
                                    x2 = axisX.IPC(x, false);
                                else
                                    x2 = axisX.IPC(x, axisMin, axisMax);

                                float low2 = axisY.IPC(yLow);
                                float high2 = axisY.IPC(yHigh);
                                float dx = x2 - x1;
                                float dy = low2 - low1;
                                // Each edge is interpolated in proportion to the cursor's position
                                // along the segment. For example, with x1 = 100, x2 = 120, low1 =
                                // 50, low2 = 70 and cursorX = 105, the low edge is 50 + 5 / 20 ×
                                // 20 = 55.
                                lowCoord = low1 + (cursorX - x1) / dx * dy;
                                dy = high2 - high1;
                                highCoord = high1 + (cursorX - x1) / dx * dy;
                            }
                            else
                            {
                                // With no following point to pair with, the cursor falls back onto
                                // the nearest point.
                                cursorX = solveResult.NearestX;
                                lowCoord = solveResult.CoordBottom;
                                highCoord = solveResult.CoordTop;
                            }
                        }
                    }
                    else
                    {
                        // The forward segment runs from MinIndex to MinIndex + 1. It needs
                        // MinIndex to be before the last point.
                        int index = solveResult.MinIndex;
                        if (index < pointCount - 1)
                        {
                            double x, yLow, yHigh;
                            GetHighLowPoint(series, index, out x, out yLow, out yHigh);

                            if (series.m_bContinuousOverScaleBreak)
                                x1 = axisX.IPC(x, false);
                            else
                                x1 = axisX.IPC(x, axisMin, axisMax);

                            float low1 = axisY.IPC(yLow);
                            float high1 = axisY.IPC(yHigh);
                            GetHighLowPoint(series, index + 1, out x, out yLow, out yHigh);

                            if (series.m_bContinuousOverScaleBreak)
                                x2 = axisX.IPC(x, false);
                            else
                                x2 = axisX.IPC(x, axisMin, axisMax);

                            float low2 = axisY.IPC(yLow);
                            float high2 = axisY.IPC(yHigh);
                            float dx = x2 - x1;
                            float dy = low2 - low1;
                            // Low and high are interpolated with the same fraction of dx, so both
                            // edges are evaluated at the same X.
                            lowCoord = low1 + (cursorX - x1) / dx * dy;
                            dy = high2 - high1;
                            highCoord = high1 + (cursorX - x1) / dx * dy;
                        }
                        else
                        {
                            cursorX = solveResult.NearestX;
                            lowCoord = solveResult.CoordBottom;
                            highCoord = solveResult.CoordTop;
                        }
                    }
                }
            }
            else
            {
                // With interpolate off, the cursor always snaps to the nearest point and takes its
                // solved range.
                cursorX = solveResult.NearestX;
                lowCoord = solveResult.CoordBottom;
                highCoord = solveResult.CoordTop;
            }
        }

        /// <summary>
        /// Reads the X, low Y and high Y of one stored high-low point. The index must lie within
        /// m_points.
        /// </summary>
        void GetHighLowPoint(HighLowSeriesBase series, int index, out double x, out double yLow, out double yHigh)
        {
            x = series.m_points[index].X;
            yLow = series.m_points[index].YLow;
            yHigh = series.m_points[index].YHigh;
        }

        /// <summary>
        /// Returns the integer Y where the cursor crosses the series and may move cursorX onto
        /// NearestX. Near a data point, or with interpolate off, Y is the rounded midpoint of
        /// CoordTop and CoordBottom. Otherwise Y is interpolated along the segment before or after
        /// the solved points, chosen as in SolveHighLowCursorY. At the ends of the data, Y is read
        /// directly from the first or last solved point.
        /// </summary>
        internal int SolveCursorY(PointLineSeriesBase series, ref 
          float cursorX, LineSeriesCoordinateSolveResult solveResult, bool interpolate, double axisMin, double axisMax)
        {
            AxisX axisX = series.MB;
            AxisY axisY = series.NB;
            int pointCount = series.CJB;
            int coordY = 0;

            if (interpolate)
            {
                int tolerance = 1;
                // A cursor within one unit of the nearest point counts as on it. For example, a
                // cursorX of 200.6 rounds to 201, which is within 1 of a NearestX of 200, so the
                // cursor snaps there.
                if ((MathRoutines.RoundToInt(cursorX) - tolerance <= solveResult.NearestX) && (MathRoutines.RoundToInt(cursorX) + tolerance >= solveResult.NearestX)) 
                {
                    cursorX = solveResult.NearestX;
                    coordY = MathRoutines.RoundToInt((solveResult.CoordTop + solveResult.CoordBottom) / 2f);
                }
                else
                {
                    // Backward means the cursor lies before the nearest point in data order,
                    // judged from screen X and whether the axis is reversed.
                    bool searchBackward = solveResult.NearestX < cursorX && axisX.m_bReversed || cursorX < solveResult.NearestX && !axisX.m_bReversed;
                    if (searchBackward)
                    {
                        int previousIndex = solveResult.MinIndex - 1;
                        // Freeform series use the segment from MinIndex - 1 to MinIndex. They have
                        // no end-of-data case on the right.
                        if (series is FreeformPointLineSeries)
                        {
                            if (previousIndex < 0)
                            {
                                cursorX = solveResult.NearestX;
                                coordY = MathRoutines.RoundToInt((solveResult.CoordTop + solveResult.CoordBottom) / 2f);
                            }
                            else
                            {
                                // GetSegmentCoords returns the ends ordered by X, so x1 is the
                                // left end and dx is not negative.
                                PointDouble2D point1 = GetSeriesPoint(series, solveResult.MinIndex - 1);
                                PointDouble2D point2 = GetSeriesPoint(series, solveResult.MinIndex);
                                float dx, dy, x1, x2, y1, y2;
                                GetSegmentCoords(series, axisMin, axisMax, point1, point2, out dx, out dy, out x1, out x2, out y1, out y2);

                                // Segments less than one unit wide would divide by a tiny dx, so
                                // the midpoint of the two Y values is used instead.
                                if (-1f < dx && dx < 1f)
                                    coordY = (int)((y1 + y2) / 2);
                                else
                                {
                                    coordY = (int)(y1 + (cursorX - x1) / dx * dy);

                                    // When y1 lies outside the int range, Y is recomputed from the
                                    // other end of the segment, measuring back from x2.
                                    if (y1 < int.MinValue || int.MaxValue < y1)
                                        coordY = (int)(y2 - (x2 - cursorX) / dx * dy);
                                }
                            }
                        }
                        else
                        {
                            // With no point before the first one, the cursor moves onto that
                            // point, and its own Y, mapped through axisY.IPC, is returned.
                            if (previousIndex < 0)
                            {
                                cursorX = solveResult.NearestX;
                                PointDouble2D point = GetSeriesPoint(series, solveResult.MinIndex);
                                coordY = (int)axisY.IPC(point.Y);
                            }
                            else if (previousIndex < pointCount - 1)
                            {
                                // This is the ordinary case: the segment from the previous point
                                // to the solved point. For example, with x1 = 10, x2 = 30, y1 =
                                // 100, y2 = 60 and cursorX = 15, Y is 100 + 5 / 20 × (−40) = 90.
                                PointDouble2D point1 = GetSeriesPoint(series, previousIndex);
                                PointDouble2D point2 = GetSeriesPoint(series, previousIndex + 1);
                                float dx, dy, x1, x2, y1, y2;
                                GetSegmentCoords(series, axisMin, axisMax, point1, point2, out dx, out dy, out x1, out x2, out y1, out y2);

                                if (-1f < dx && dx < 1f)
                                    coordY = (int)((y1 + y2) / 2);
                                else
                                {
                                    coordY = (int)(y1 + (cursorX - x1) / dx * dy);

                                    if (y1 < int.MinValue || int.MaxValue < y1)
                                        coordY = (int)(y2 - (x2 - cursorX) / dx * dy);
                                }
                            }
                            else
                            {
                                cursorX = solveResult.NearestX;
                                // The last solved point is MinIndex + PointCount - 1. The cursor
                                // snaps to it when no segment follows.
                                PointDouble2D point = GetSeriesPoint(series, solveResult.MinIndex + solveResult.PointCount - 1);
                                coordY = (int)axisY.IPC(point.Y);
                            }
                        }
                    }
                    else
                    {
                        // Going forward, the segment starts at the last point of the solved range.
                        // This range can hold several points that share one X.
                        int lastIndex = solveResult.MinIndex + solveResult.PointCount - 1;
                        if (lastIndex < pointCount - 1)
                        {
                            PointDouble2D point1 = GetSeriesPoint(series, lastIndex);
                            PointDouble2D point2 = GetSeriesPoint(series, lastIndex + 1);
                            float dx, dy, x1, x2, y1, y2;
                            GetSegmentCoords(series, axisMin, axisMax, point1, point2, out dx, out dy, out x1, out x2, out y1, out y2);

                            // A nearly vertical segment again yields the average Y rather than a
                            // division by a near-zero width.
                            if (-1f < dx && dx < 1f)
                                coordY = (int)((y1 + y2) / 2);
                            else
                                coordY = (int)(y1 + (cursorX - x1) / dx * dy);
                        }
                        else
                        {
                            cursorX = solveResult.NearestX;
                            PointDouble2D point = GetSeriesPoint(series, solveResult.MinIndex + solveResult.PointCount - 1);
                            coordY = (int)axisY.IPC(point.Y);
                        }
                    }
                }
            }
            else
            {
                // With interpolate off, cursorX is left as it is and Y is the rounded midpoint of
                // the solved range.
                coordY = MathRoutines.RoundToInt((solveResult.CoordTop + solveResult.CoordBottom) / 2f);
            }
            return coordY;
        }

        /// <summary>
        /// Maps two data points through the series' X and Y axes and orders the ends so that x1 is
        /// not greater than x2, swapping the Y values with them. dx is therefore never negative,
        /// and the interpolation in SolveCursorY works the same on reversed axes.
        /// </summary>
        void GetSegmentCoords(PointLineSeriesBase series, double axisMin, double axisMax, 
          PointDouble2D point1, PointDouble2D point2, out float dx, out float dy, out float x1, out float x2, 
          out float y1, out float y2)
        {
            AxisX axisX = series.MB;
            AxisY axisY = series.NB;

            // Series that are continuous over a scale break map X with IPC(value, false). Others
            // map X with the axis range passed in by the caller.
            if (series.m_bContinuousOverScaleBreak)
            {
                x1 = axisX.IPC(point1.X, false);
                x2 = axisX.IPC(point2.X, false);
            }
            else
            {
                x1 = axisX.IPC(point1.X, axisMin, axisMax);
                x2 = axisX.IPC(point2.X, axisMin, axisMax);
            }

            y1 = axisY.IPC(point1.Y);
            y2 = axisY.IPC(point2.Y);

            // For example, mapped X values of 40 and 25 are swapped to 25 and 40, together with
            // their Y values.
            if (x2 < x1)
            {
                Tools.Swap(ref x1, ref x2);
                Tools.Swap(ref y1, ref y2);
            }

            dx = x2 - x1;
            dy = y2 - y1;
        }

        /// <summary>
        /// Reads the data point at index as a double pair, in the way each series type stores it.
        /// High-low series, and types matching no case, return NaN for both X and Y.
        /// </summary>
        PointDouble2D GetSeriesPoint(PointLineSeriesBase series, int index)
        {
            // NaN is the default, so a series type without a case gives coordinates that fail
            // every comparison, not zeros.
            PointDouble2D result = new PointDouble2D() { X = double.NaN, Y = double.NaN };
            switch (series)
            {
                case FreeformPointLineSeries _:
                    FreeformPointLineSeries freeformSeries = series as FreeformPointLineSeries;

                    result.X = freeformSeries.m_aPoints[index].X;
                    result.Y = freeformSeries.m_aPoints[index].Y;
                    break;
                // High-low series keep separate low and high values. They are handled by
                // SolveHighLowCursorY and GetHighLowPoint, not by this method.
                case HighLowSeriesBase _:
                    break;
                case PointLineSeries _:
                    PointLineSeries pointLineSeries = series as PointLineSeries;

                    result.X = pointLineSeries.m_points[index].X;
                    result.Y = pointLineSeries.m_points[index].Y;
                    break;
                case SampleDataSeries _:
                    SampleDataSeries sampleDataSeries = series as SampleDataSeries;

                    // Resetting to default clears the NaN values. Both fields are set right after.
                    result = default(PointDouble2D);
                    // A sample's X is derived from its index. For example, a first timestamp of
                    // 2.0, a frequency of 50 and index 10 give 2.0 + 10 / 50 = 2.2.
                    result.X = sampleDataSeries.m_dFirstSampleTimeStamp + index / sampleDataSeries.m_dSamplingFrequency;
                    if (sampleDataSeries.m_enumSampleFormat == SampleFormat.DoubleFloat)
                        result.Y = sampleDataSeries.m_aSamplesDouble[index];
                    else
                        result.Y = sampleDataSeries.m_aSamplesSingle[index];

                    break;
            }

            return result;
        }

        /// <summary>
        /// Gathers every visible high-low series and visible area series bound to axisX into one
        /// list and hands that list to KGD for the given segment and position. Nothing is drawn
        /// when there is no renderer or when layer is anything other than 0 or 1.
        /// </summary>
        void DrawVisibleHighLowAndAreaSeries(AxisX axisX, double axisMin, double axisMax, int layer, double position, int segment)
        {
            if (this.m_rd == null)
                return;

            // Only layers 0 and 1 are drawn here, and any other value is ignored.
            if (layer < 0 || layer > 1)
                return;

            // High-low series are added before area series, each in its list order. The list
            // handed on keeps that order.
            IList<HighLowSeriesBase> seriesList = new List<HighLowSeriesBase>();
            int highLowCount = m_viewXY.m_listHighLowSeries.Count;
            for (int i = 0; i < highLowCount; i++)
            {
                HighLowSeries highLowSeries = m_viewXY.m_listHighLowSeries[i];
                if (highLowSeries.MB == axisX && highLowSeries.m_bVisible)
                    seriesList.Add(highLowSeries);
            }

            int areaCount = m_viewXY.m_listAreaSeries.Count;
            for (int i = 0; i < areaCount; i++)
            {
                AreaSeries areaSeries = m_viewXY.m_listAreaSeries[i];
                if (areaSeries.MB == axisX && areaSeries.m_bVisible)
                    seriesList.Add(areaSeries);
            }

            // An empty list skips the call entirely.
            if (0 < seriesList.Count)
                KGD(seriesList, segment, position, layer, axisMin, axisMax);
        }

        /// <summary>
        /// Draws all high-low series that GetHighLowSeriesOfAxisX returns for axisX through QGD.
        /// This method does not filter by visibility. It has the same renderer and layer guards as
        /// DrawVisibleHighLowAndAreaSeries.
        /// </summary>
        void DrawHighLowSeriesOfAxis(AxisX axisX, double axisMin, double axisMax, int layer, double position, int segment)
        {
            if (this.m_rd == null)
                return;

            if (layer < 0 || layer > 1)
                return;

            // No call is made when the axis has no high-low series.
            IList<HighLowSeriesBase> seriesList = m_viewXY.GetHighLowSeriesOfAxisX(axisX);
            if (0 < seriesList.Count)
                QGD(seriesList, layer, axisX, axisMin, axisMax, false, segment);
        }

        /// <summary>
        /// Paints the background fills for one high-low series. With limits on, it draws the band
        /// between the low and high limits and the exceed and deceed regions outside it. With
        /// limits off, it fills the whole graph area. A highlighted series also gets a solid
        /// highlight overlay. The reverse argument, combined with whether the Y axis is reversed,
        /// selects the reverse fill.
        /// </summary>
        void DrawHighLowLimitFills(HighLowSeriesBase series, bool reverse)
        {            
            float lowLimitCoord = series.PNB;
            float highLimitCoord = series.ONB;
            int left = m_viewXY.WCC.Left;
            int top = m_viewXY.WCC.Top;
            int right = m_viewXY.WCC.Right;
            int bottom = m_viewXY.WCC.Bottom;
            wd.Color highlightColor = series.m_colorSimpleHighlight;
            // The highlight state is read once and also stored in series.HB.
            bool highlighted = series.IsHighlighted();

            if (highlighted)
            {                
                // In blink mode the overlay colour comes from VR. Otherwise it is the series'
                // simple highlight colour.
                if (series.m_mouseHighlight == MouseOverHighlight.Blink)
                {
                    IS++;
                    highlightColor = VR;
                }
                else
                {
                    highlightColor = series.m_colorSimpleHighlight;
                }
            }

            series.HB = highlighted;
            // The limit band starts at the smaller of the two limit coordinates and is as tall as
            // their distance. For example, limits at 80 and 30 give a top of 30 and a height of
            // 50.
            float limitTop = lowLimitCoord < highLimitCoord ? lowLimitCoord : highLimitCoord;
            float limitHeight = Math.Abs(lowLimitCoord - highLimitCoord);

            if (series.m_bUseLimits)
            {
                wd.RectangleF limitRect = new wd.RectangleF(left, limitTop, right - left, limitHeight);

                // The XOR picks the reverse fill when exactly one of these holds: the Y axis is
                // reversed, or reverse is requested. A reversed axis with reverse set uses the
                // normal fill.
                if (series.NB.m_bReversed ^ reverse)                
                    AFD(limitRect, series.m_fillReverse, false, m_viewXY.XCC);                
                else 
                    AFD(limitRect, series.m_fill, false, m_viewXY.XCC);

                // A temporary solid fill in the highlight colour is laid over the graph area and
                // disposed right after use.
                if (highlighted)
                {
                    Fill highlightFill = new Fill(null);
                    highlightFill.m_color = highlightColor;
                    highlightFill.m_enumStyle = RectFillStyle.ColorOnly;
                    highlightFill.m_enumGradientFillType = GradientFill.Solid;
                    AFD(m_viewXY.WCC, highlightFill, false, wd.RectangleF.Empty);
                    highlightFill.Dispose();
                }

                //Draw regions exceeding and deceeding limits      
                if (series.NB.m_bReversed)
                {
                    // On a reversed Y axis, the exceed region lies below the high-limit coordinate
                    // and the deceed region lies above the low limit.
                    this.m_rd.DrawRect(new wd.RectangleF(left, highLimitCoord, right - left, bottom - highLimitCoord + 1), series.m_colorExceed);
                    this.m_rd.DrawRect(new wd.RectangleF(left, top, right - left, lowLimitCoord - top + 0.5f), series.m_colorDeceed);
                }
                else
                {
                    // On a normal Y axis, the exceed colour fills from the top of the graph down
                    // to the high limit, and the deceed colour fills from the low limit to the
                    // bottom.
                    this.m_rd.DrawRect(new wd.RectangleF(left, top, right - left, highLimitCoord - top), series.m_colorExceed);
                    this.m_rd.DrawRect(new wd.RectangleF(left, lowLimitCoord, right - left, bottom - lowLimitCoord + 1), series.m_colorDeceed);
                }              
            }
            else
            {
                // Without limits, the chosen fill covers the full graph rectangle.
                wd.RectangleF graphRect = new wd.RectangleF(left, top, right - left, bottom - top);

                if (series.NB.m_bReversed ^ reverse)
                    AFD(graphRect, series.m_fillReverse, false, m_viewXY.XCC);
                else
                    AFD(graphRect, series.m_fill, false, m_viewXY.XCC);
            }

            // The overlay is drawn after the fills so that it sits on top of them.
            if (highlighted)
            {                
                Fill highlightFill = new Fill(null);
                highlightFill.m_color = highlightColor;
                highlightFill.m_enumStyle = RectFillStyle.ColorOnly;
                highlightFill.m_enumGradientFillType = GradientFill.Solid;
                AFD(m_viewXY.WCC, highlightFill, false, m_viewXY.XCC);
                highlightFill.Dispose();
            }
        }

        /// <summary>
        /// Checks is (x,y) mouse coordinate is over the chart.
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns>True if over the chart, false otherwise.</returns>
        #region IsMouseOver
        public bool IsMouseOver(int x, int y)
        {
            // Both bounds are inclusive, so x = 0 and x = KS both count as over the chart.
            if ((x < 0) || (x > KS))
                return false;
            if ((y < 0) || (y > JS))
                return false;

            return true;
        }

        #endregion

        #region GetSeriesTopmostFirst
        /// <summary>
        /// Builds one list of the view's XY series. First come polygons, bands, constant lines,
        /// line collections and stock sticks that are not flagged as behind. Next come freeform,
        /// point-line, sample, area and high-low series, then stock sticks behind line series,
        /// intensity meshes, intensity grids and bars. Last come the behind-flagged line
        /// collections, constant lines, bands and polygons. Each collection is read from its last
        /// item to its first.
        /// </summary>
        internal List<SeriesBaseXY> GetSeriesTopmostFirst()
        {
            int count = 0;

            List<SeriesBaseXY> l = new List<SeriesBaseXY>();

            // A null collection counts as empty, so it contributes nothing.
            count = this.m_viewXY.m_listPolygonSeries != null ? this.m_viewXY.m_listPolygonSeries.Count : 0;
            for (int index = count - 1; index >= 0; index--)
            {
                // Items split by a behind flag are visited in two passes with opposite conditions,
                // so each one is added exactly once, in the front group or in the back group.
                if (this.m_viewXY.m_listPolygonSeries[index].m_bBehind == false)
                {
                    l.Add(this.m_viewXY.m_listPolygonSeries[index]);
                }
            }

            count = this.m_viewXY.m_listBands != null ? this.m_viewXY.m_listBands.Count : 0;
            for (int index = count - 1; index >= 0; index--)
            {
                if (this.m_viewXY.m_listBands[index].m_bIsBehind == false)
                {
                    l.Add(this.m_viewXY.m_listBands[index]);
                }
            }

            count = this.m_viewXY.m_listConstantLineSeries.Count;
            for (int index = count - 1; index >= 0; index--)
            {
                if (this.m_viewXY.m_listConstantLineSeries[index].m_bIsBehind == false)
                {
                    l.Add(this.m_viewXY.m_listConstantLineSeries[index]);
                }
            }

            count = this.m_viewXY.m_listLineCollections != null ? this.m_viewXY.m_listLineCollections.Count : 0;
            for (int index = count - 1; index >= 0; index--)
            {
                if (this.m_viewXY.m_listLineCollections[index].m_bBehind == false)
                {
                    l.Add(this.m_viewXY.m_listLineCollections[index]);
                }
            }

            count = this.m_viewXY.m_listStockStickSeries.Count;
            for (int index = count - 1; index >= 0; index--)
            {
                if (this.m_viewXY.m_listStockStickSeries[index].m_bBehindLineSeries == false)
                {
                    l.Add(this.m_viewXY.m_listStockStickSeries[index]);
                }
            }

            count = this.m_viewXY.m_listFreeformPointLineSeries != null ? this.m_viewXY.m_listFreeformPointLineSeries.Count : 0;
            for (int index = count - 1; index >= 0; index--)
            {
                // Freeform, point-line, sample, area, high-low, intensity and bar series are added
                // with no filter on visibility or flags.
                l.Add(this.m_viewXY.m_listFreeformPointLineSeries[index]);
            }

            //Line series:
            count = this.m_viewXY.m_listPointLineSeries.Count;
            for (int index = count - 1; index >= 0; index--)
            {
                l.Add(this.m_viewXY.m_listPointLineSeries[index]);
            }

            //Sample Data Series:
            count = this.m_viewXY.m_listSampleDataSeries != null ? this.m_viewXY.m_listSampleDataSeries.Count : 0;
            for (int index = count - 1; index >= 0; index--)
            {
                l.Add(this.m_viewXY.m_listSampleDataSeries[index]);
            }

            count = this.m_viewXY.m_listAreaSeries.Count;
            for (int index = count - 1; index >= 0; index--)
            {
                l.Add(this.m_viewXY.m_listAreaSeries[index]);
            }

            count = this.m_viewXY.m_listHighLowSeries.Count;
            for (int index = count - 1; index >= 0; index--)
            {
                l.Add(this.m_viewXY.m_listHighLowSeries[index]);
            }

            // Stock sticks drawn behind line series come after all line-type series, so they rank
            // below them in the list.
            count = this.m_viewXY.m_listStockStickSeries.Count;
            for (int index = count - 1; index >= 0; index--)
            {
                if (this.m_viewXY.m_listStockStickSeries[index].m_bBehindLineSeries)
                {
                    l.Add(this.m_viewXY.m_listStockStickSeries[index]);

                }
            }

            // Intensity meshes and grids come after the line-type series and before bars.
            count = this.m_viewXY.m_listIntensityMeshSeries.Count;
            for (int index = count - 1; index >= 0; index--)
            {
                l.Add(this.m_viewXY.m_listIntensityMeshSeries[index]);
            }

            count = this.m_viewXY.m_listIntensityGridSeries != null ? this.m_viewXY.m_listIntensityGridSeries.Count : 0;
            for (int index = count - 1; index >= 0; index--)
            {
                l.Add(this.m_viewXY.m_listIntensityGridSeries[index]);
            }

            count = this.m_viewXY.m_listBarSeries != null ? this.m_viewXY.m_listBarSeries.Count : 0;
            for (int index = count - 1; index >= 0; index--)
            {
                l.Add(this.m_viewXY.m_listBarSeries[index]);

            }

            // The back group mirrors the front group in the opposite order: line collections,
            // constant lines, bands and then polygons. Behind-flagged polygons therefore end up
            // last.
            count = this.m_viewXY.m_listLineCollections != null ? this.m_viewXY.m_listLineCollections.Count : 0;
            for (int index = count - 1; index >= 0; index--)
            {
                if (this.m_viewXY.m_listLineCollections[index].m_bBehind)
                {
                    l.Add(this.m_viewXY.m_listLineCollections[index]);
                }
            }

            count = this.m_viewXY.m_listConstantLineSeries.Count;
            for (int index = count - 1; index >= 0; index--)
            {
                if (this.m_viewXY.m_listConstantLineSeries[index].m_bIsBehind)
                {
                    l.Add(this.m_viewXY.m_listConstantLineSeries[index]);
                }
            }

            count = this.m_viewXY.m_listBands != null ? this.m_viewXY.m_listBands.Count : 0;
            for (int index = count - 1; index >= 0; index--)
            {
                if (this.m_viewXY.m_listBands[index].m_bIsBehind)
                {
                    l.Add(this.m_viewXY.m_listBands[index]);
                }
            }

            // Polygons flagged as behind close the list.
            count = this.m_viewXY.m_listPolygonSeries != null ? this.m_viewXY.m_listPolygonSeries.Count : 0;
            for (int index = count - 1; index >= 0; index--)
            {
                if (this.m_viewXY.m_listPolygonSeries[index].m_bBehind)
                {
                    l.Add(this.m_viewXY.m_listPolygonSeries[index]);
                }
            }

            // Within each collection, the item that comes later appears earlier in the result.
            return l;
        }

        #endregion
    }
}
