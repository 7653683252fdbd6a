/*
 * Finds where line-series and high-low cursors meet their series and draws the tracking marks; it
 * also fills high-low series backgrounds and orders series for hit testing.
 * RenderPointLineSeriesTracking takes a LineSeriesCoordinateSolveResult filled in by its caller.
 * For PointLineSeries or SampleDataSeries it can snap that result to the nearest data point. It
 * then asks SolveCursorCoordY for a pixel Y and either draws a hair-cross rectangle or appends a
 * track point. SolveCursorCoordY and SolveHighLowCursorCoords interpolate linearly between
 * neighbouring points, reading them through GetPoint, GetHighLowValues and GetSegmentCoords, and
 * snap to the solved point at the ends of the data.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.SeriesXY;
using Arction.WinForms.Charting.Views.ViewXY;
using Arction.RenderingDefinitions;

namespace Arction.WinForms.Charting
{
    public sealed partial class LightningChartUltimate
    {
        /// <summary>
        /// Produces the tracking output for one series against one cursor. When snapping moves to
        /// another point, result is updated in place, and cursorCoordX can be rewritten to the
        /// snapped X. found, nearestX and nearestDistance are passed by ref so that repeated calls
        /// keep the data X closest to targetX. drawDirectly chooses m_rd.DrawRect over GN.ZB for
        /// the hair-cross rectangle.
        /// </summary>
        private void RenderPointLineSeriesTracking(AxisX axisX, double dMinimum, double dMaximum, LineSeriesCursor cursor, List<PointInt> trackPoints, ref bool found, ref double nearestX, double targetX, ref double nearestDistance, PointLineSeriesBase series, ref float cursorCoordX, ref LineSeriesCoordinateSolveResult result, bool drawDirectly = true)
        {
            // A nonzero SolveStatus leaves every output untouched, including trackPoints and the
            // nearest-X values.
            if (result.SolveStatus != 0)
            {
                return;
            }
            if (cursor.m_bSnapToPoints)
            {
                if (series is PointLineSeries)
                {
                    PointLineSeries pointSeries = (PointLineSeries)series;
                    int startIndex = result.MinIndex;
                    int bestIndex = startIndex;
                    // The first guess is the point at MinIndex. X is read from m_points or
                    // m_pointsWithErrors depending on m_pointsType, and every read below makes the
                    // same choice.
                    var bestDistance = pointSeries.m_pointsType == PointsType.Original ?
                    Math.Abs(pointSeries.m_points[startIndex].X - cursor.m_dXValue)
                    : Math.Abs(pointSeries.m_pointsWithErrors[startIndex].X - cursor.m_dXValue);
                    // An exact hit at MinIndex skips the scan.
                    if (0.0 < bestDistance)
                    {
                        // Walks forward while the distance keeps shrinking and stops at the first
                        // point that is no closer, so it relies on X rising with index. Example:
                        // cursor X 5.2 and points from MinIndex at X 4, 5, 6 give distances 1.2,
                        // 0.2 and 0.8; the loop stops at 6, and bestIndex is the point at 5.
                        for (int z = result.MinIndex + 1; z < pointSeries.NZ; z++)
                        {
                            var distance = pointSeries.m_pointsType == PointsType.Original ?
                            Math.Abs(pointSeries.m_points[z].X - cursor.m_dXValue)
                            : Math.Abs(pointSeries.m_pointsWithErrors[z].X - cursor.m_dXValue);

                            if (distance < bestDistance)
                            {
                                bestDistance = distance;
                                bestIndex = z;
                                // A zero distance cannot be beaten, so the scan ends there.
                                if (distance == 0.0)
                                {
                                    break;
                                }
                            }
                            else
                            {
                                break;
                            }
                        }
                    }
                    // Starts from the solved Y range; both ends are then replaced by the mapped Y
                    // of the snapped point.
                    float top = result.CoordTop;
                    float bottom = result.CoordBottom;
                    result.MinIndex = bestIndex;
                    if (pointSeries.m_pointsType == PointsType.Original)
                    {
                        top = bottom = pointSeries.EP.XMD(pointSeries.m_points[bestIndex].Y);
                        // NearestX becomes the snapped point's mapped X, truncated by the int
                        // cast.
                        result.NearestX = (int)pointSeries.DP.XMD(pointSeries.m_points[bestIndex].X, false);
                    }
                    else
                    {
                        top = bottom = pointSeries.EP.XMD(pointSeries.m_pointsWithErrors[bestIndex].Y);
                        result.NearestX = (int)pointSeries.DP.XMD(pointSeries.m_pointsWithErrors[bestIndex].X, false);
                    }
                    // When the scan stayed on MinIndex, the solved Y range and PointCount are
                    // kept. Only a moved point replaces them with the single snapped point.
                    if (startIndex != result.MinIndex)
                    {
                        result.CoordTop = top;
                        result.CoordBottom = bottom;
                        result.PointCount = 1;
                    }
                    var pointX = pointSeries.m_pointsType == PointsType.Original ?
                    pointSeries.m_points[result.MinIndex].X
                    : pointSeries.m_pointsWithErrors[result.MinIndex].X;
                    double distanceToTarget = Math.Abs(targetX - pointX);
                    // The comparison is strict. Example: with targetX 10, a first call snapping to
                    // X 9.5 stores distance 0.5. A later call snapping to 10.2 (0.2) replaces it,
                    // but one snapping to 10.5 (0.5) does not.
                    if (!found || ((0.0 + distanceToTarget) < nearestDistance))
                    {
                        found = true;
                        nearestX = pointX;
                        nearestDistance = distanceToTarget;
                    }
                }
                else if (series is SampleDataSeries)
                {
                    SampleDataSeries sampleSeries = (SampleDataSeries)series;
                    // Rounds the cursor X to a sample index by adding 0.5 before the int cast.
                    // Example: first time stamp 0, sampling frequency 100 and cursor X 0.123 give
                    // 12.3 + 0.5 = 12.8, so the index is 12.
                    int index = (int)((cursor.m_dXValue - sampleSeries.m_dFirstSampleTimeStamp) * sampleSeries.m_dSamplingFrequency + 0.5);
                    // Only an index that differs from MinIndex and lies in 0..NZ-1 replaces the
                    // result; otherwise the solved values stand.
                    if (result.MinIndex != index && 0 <= index && index < sampleSeries.NZ)
                    {
                        // NearestX is the sample's own X, index / frequency + first time stamp,
                        // mapped with dMinimum and dMaximum and then rounded.
                        result.NearestX = (float)Math.Round(axisX.XMD(index / sampleSeries.m_dSamplingFrequency + sampleSeries.m_dFirstSampleTimeStamp, dMinimum, dMaximum));
                        result.MinIndex = index;
                        // The sample is read from m_aSamplesDouble or m_aSamplesSingle according
                        // to m_enumSampleFormat.
                        if (sampleSeries.m_enumSampleFormat == SampleFormat.DoubleFloat)
                        {
                            result.CoordTop = result.CoordBottom = sampleSeries.EP.ValueToCoord(sampleSeries.m_aSamplesDouble[index], false);
                        }
                        else
                        {
                            result.CoordTop = result.CoordBottom = sampleSeries.EP.ValueToCoord(sampleSeries.m_aSamplesSingle[index], false);
                        }
                        result.PointCount = 1;
                    }
                }
                bool interpolate = false;
                if (cursor.m_bSnapToPoints)
                {
                    // In snap mode the cursor is drawn at the snapped point's NearestX.
                    cursorCoordX = result.NearestX;
                }
                else if (result.PointCount == 1)
                {
                    interpolate = true;
                }
                // With interpolate false, SolveCursorCoordY returns the rounded midpoint of
                // CoordTop and CoordBottom.
                int coordY = SolveCursorCoordY(series, ref cursorCoordX, result, interpolate, dMinimum, dMaximum);
                // The hair-cross is a horizontal rectangle. By default it is 1 pixel tall at the
                // midpoint of the Y range; the flags below change its top and height.
                if (cursor.m_enumStyle == CursorStyle.HairCrossTracking)
                {
                    float height = 1;
                    float rectTop = (result.CoordTop + result.CoordBottom) / 2;
                    if (interpolate)
                    {
                        rectTop = coordY;
                    }
                    // Range mode covers the solved Y range from CoordTop to CoordBottom, grown to
                    // 1 pixel when the range is thinner.
                    if (cursor.m_bIndicateTrackYRange)
                    {
                        height = result.CoordBottom - result.CoordTop;
                        if (interpolate)
                        {
                            rectTop = coordY;
                        }
                        else
                        {
                            rectTop = result.CoordTop;
                        }
                        if (height < 1)
                        {
                            height = 1;
                        }
                    }
                    else if (cursor.m_bThinHairCross)
                    {
                        height = 1;
                    }
                    else
                    {
                        // Line-width mode centres the rectangle on the track Y. Example: width 3
                        // at Y 100 gives top 98.5 and height 3.
                        height = cursor.m_lineStyle.m_fWidth;
                        if (interpolate)
                        {
                            rectTop = coordY - height / 2;
                        }
                        else
                        {
                            rectTop = result.CoordTop - height / 2;
                        }
                    }
                    // The rectangle starts at m_iMarginLeft and is as wide as au less both
                    // margins.
                    var rect = new RectangleF(m_viewXY.m_iMarginLeft, rectTop, au - m_viewXY.m_iMarginLeft- m_viewXY.m_iMarginRight, height);
                    Color color;
                    // Colour mixing blends the cursor line colour with the series line colour
                    // through CalculateGradient.
                    if (cursor.m_bHairCrossColorMixing)
                    {
                        color = ExtensionsClass.CalculateGradient(cursor.m_lineStyle.m_color, series.m_lineStyle.m_color, 40);
                    }
                    else
                    {
                        color = cursor.m_lineStyle.m_color;
                    }
                    if (drawDirectly)
                    {
                        m_rd.DrawRect(rect, color);
                    }
                    else
                    {
                        GN.ZB(rect, color);
                    }
                }
                else if (cursor.m_enumStyle == CursorStyle.PointTracking)
                {
                    // PointTracking draws nothing here; it appends the truncated X and the Y to
                    // trackPoints.
                    trackPoints.Add(new PointInt((int)(cursorCoordX), coordY));
                }
            }
            else
            {
                // Without snapping, Y is always interpolated at the cursor's own X, so the default
                // hair-cross sits at coordY rather than at the range midpoint.
                int coordY = SolveCursorCoordY(series, ref cursorCoordX, result, true, dMinimum, dMaximum);
                if (cursor.m_enumStyle == CursorStyle.HairCrossTracking)
                {
                    float height = 1;
                    float rectTop = coordY;
                    if (cursor.m_bIndicateTrackYRange)
                    {
                        height = result.CoordBottom - result.CoordTop;
                        // Range mode ignores coordY and starts at CoordTop.
                        rectTop = result.CoordTop;
                        if (height < 1)
                        {
                            height = 1;
                        }
                    }
                    else if (cursor.m_bThinHairCross)
                    {
                        height = 1;
                    }
                    else
                    {
                        height = cursor.m_lineStyle.m_fWidth;
                        // Line-width mode centres the rectangle on the interpolated coordY.
                        rectTop = coordY - height / 2;
                    }
                    var rect = new RectangleF(m_viewXY.m_iMarginLeft, rectTop, au - m_viewXY.m_iMarginLeft - m_viewXY.m_iMarginRight, height);
                    Color color;
                    if (cursor.m_bHairCrossColorMixing)
                    {
                        color = ExtensionsClass.CalculateGradient(cursor.m_lineStyle.m_color, series.m_lineStyle.m_color, 40);
                    }
                    else
                    {
                        color = cursor.m_lineStyle.m_color;
                    }
                    if (drawDirectly)
                    {
                        m_rd.DrawRect(rect, color);
                    }
                    else
                    {
                        GN.ZB(rect, color);
                    }
                }
                else if (cursor.m_enumStyle == CursorStyle.PointTracking)
                {
                    trackPoints.Add(new PointInt((int)(cursorCoordX), coordY));
                }
            }
        }

        /// <summary>
        /// Gives the pixel Y of the low and high edges of a high-low series at coordX. With
        /// interpolate set, it blends linearly between the data points on either side of the solved
        /// point. Without it, or at either end of the data, coordX snaps to NearestX and the edges
        /// come straight from CoordBottom and CoordTop.
        /// </summary>
        internal void SolveHighLowCursorCoords(HighLowSeriesBase series, ref float coordX, LineSeriesCoordinateSolveResult result, bool interpolate, ref float coordLow, ref float coordHigh, double dMinimum, double dMaximum)
        {
            AxisX axisX = series.DP;
            AxisY axisY = series.EP;
            int pointCount = series.NZ;
            if (interpolate)
            {
                float x1 = result.NearestX;
                float x2 = result.NearestX;
                // An exact match on NearestX needs no neighbour.
                if (coordX == result.NearestX)
                {
                    coordLow = result.CoordBottom;
                    coordHigh = result.CoordTop;
                }
                else if ((result.NearestX < coordX && axisX.m_bReversed) || (coordX < result.NearestX && !axisX.m_bReversed))
                {
                    int index = result.MinIndex - 1;
                    // With no point before MinIndex there is no segment, so the cursor snaps.
                    if (index < 0)
                    {
                        coordX = result.NearestX;
                        coordLow = result.CoordBottom;
                        coordHigh = result.CoordTop;
                    }
                    else if (index < pointCount - 1)
                    {
                        double x;
                        double yLow;
                        double yHigh;
                        GetHighLowValues(series, index, out x, out yLow, out yHigh);
                        // m_bContinuousOverScaleBreak chooses which XMD overload maps X. Every
                        // segment end here and in GetSegmentCoords makes the same choice.
                        if (series.m_bContinuousOverScaleBreak)
                        {
                            x1 = axisX.XMD(x, false);
                        }
                        else
                        {
                            x1 = axisX.XMD(x, dMinimum, dMaximum);
                        }
                        float low1 = axisY.XMD(yLow);
                        float high1 = axisY.XMD(yHigh);
                        GetHighLowValues(series, index + 1, out x, out yLow, out yHigh);
                        if (series.m_bContinuousOverScaleBreak)
                        {
                            x2 = axisX.XMD(x, false);
                        }
                        else
                        {
                            x2 = axisX.XMD(x, dMinimum, dMaximum);
                        }
                        float low2 = axisY.XMD(yLow);
                        float high2 = axisY.XMD(yHigh);
                        float width = x2 - x1;
                        float delta = low2 - low1;
                        // Interpolates each edge linearly. Example: x1 100, x2 120, low1 200, low2
                        // 240 and coordX 110 give 200 + 10 / 20 * 40 = 220.
                        coordLow = low1 + (coordX - x1) / width * delta;
                        delta = high2 - high1;
                        coordHigh = high1 + (coordX - x1) / width * delta;
                    }
                    else
                    {
                        coordX = result.NearestX;
                        coordLow = result.CoordBottom;
                        coordHigh = result.CoordTop;
                    }
                }
                else
                {
                    // On the higher-index side the segment runs from MinIndex to MinIndex + 1.
                    int index = result.MinIndex;
                    // When MinIndex is the last point the cursor snaps to it.
                    if (index < pointCount - 1)
                    {
                        double x;
                        double yLow;
                        double yHigh;
                        GetHighLowValues(series, index, out x, out yLow, out yHigh);
                        if (series.m_bContinuousOverScaleBreak)
                        {
                            x1 = axisX.XMD(x, false);
                        }
                        else
                        {
                            x1 = axisX.XMD(x, dMinimum, dMaximum);
                        }
                        float low1 = axisY.XMD(yLow);
                        float high1 = axisY.XMD(yHigh);
                        GetHighLowValues(series, index + 1, out x, out yLow, out yHigh);
                        if (series.m_bContinuousOverScaleBreak)
                        {
                            x2 = axisX.XMD(x, false);
                        }
                        else
                        {
                            x2 = axisX.XMD(x, dMinimum, dMaximum);
                        }
                        float low2 = axisY.XMD(yLow);
                        float high2 = axisY.XMD(yHigh);
                        float width = x2 - x1;
                        float delta = low2 - low1;
                        coordLow = low1 + (coordX - x1) / width * delta;
                        delta = high2 - high1;
                        coordHigh = high1 + (coordX - x1) / width * delta;
                    }
                    else
                    {
                        coordX = result.NearestX;
                        coordLow = result.CoordBottom;
                        coordHigh = result.CoordTop;
                    }
                }
            }
            else
            {
                coordX = result.NearestX;
                coordLow = result.CoordBottom;
                coordHigh = result.CoordTop;
            }
        }

        /// <summary>
        /// Reads X, YLow and YHigh of one m_points entry with no bounds check, so index must lie
        /// inside the array.
        /// </summary>
        private void GetHighLowValues(HighLowSeriesBase series, int index, out double x, out double yLow, out double yHigh)
        {
            x = series.m_points[index].X;
            yLow = series.m_points[index].YLow;
            yHigh = series.m_points[index].YHigh;
        }

        /// <summary>
        /// Returns the integer pixel Y where the cursor crosses a point-line series at coordX.
        /// Without interpolation it is the rounded midpoint of CoordTop and CoordBottom. With
        /// interpolation it picks the data segment on the cursor's side of the solved point and
        /// reads the ends through GetPoint and GetSegmentCoords. Whenever it falls back to a single
        /// point, it rewrites coordX to NearestX.
        /// </summary>
        internal int SolveCursorCoordY(PointLineSeriesBase series, ref float coordX, LineSeriesCoordinateSolveResult result, bool interpolate, double dMinimum, double dMaximum)
        {
            AxisX axisX = series.DP;
            AxisY axisY = series.EP;
            int pointCount = series.NZ;
            int coordY = 0;
            if (interpolate)
            {
                float x1 = result.NearestX;
                float x2 = result.NearestX;
                int tolerance = 1;
                // Within one pixel of NearestX, after rounding coordX, the cursor snaps. Example:
                // coordX 101.4 rounds to 101, which is within 1 of NearestX 102, so coordX becomes
                // 102.
                if (MathRoutines.RoundToInt(coordX) - tolerance <= result.NearestX && MathRoutines.RoundToInt(coordX) + tolerance >= result.NearestX)
                {
                    coordX = result.NearestX;
                    coordY = MathRoutines.RoundToInt((result.CoordTop + result.CoordBottom) / 2);
                }
                else if ((result.NearestX < coordX && axisX.m_bReversed) || (coordX < result.NearestX && !axisX.m_bReversed))
                {
                    int index = result.MinIndex - 1;
                    // Freeform series only check that MinIndex - 1 is not negative before using
                    // the segment from MinIndex - 1 to MinIndex; there is no upper bound check
                    // here.
                    if (series is FreeformPointLineSeries)
                    {
                        if (index < 0)
                        {
                            coordX = result.NearestX;
                            coordY = MathRoutines.RoundToInt((result.CoordTop + result.CoordBottom) / 2);
                        }
                        else
                        {
                            PointDouble2D point1 = GetPoint(series, result.MinIndex - 1);
                            PointDouble2D point2 = GetPoint(series, result.MinIndex);
                            float width;
                            float height;
                            float y1;
                            float y2;
                            GetSegmentCoords(series, dMinimum, dMaximum, point1, point2, out width, out height, out x1, out x2, out y1, out y2);
                            // A segment under one pixel wide would mean dividing by a near-zero
                            // width, so Y becomes the average of both ends instead.
                            if (-1 < width && width < 1)
                            {
                                coordY = (int)((y1 + y2) / 2);
                            }
                            else
                            {
                                coordY = (int)(y1 + (coordX - x1) / width * height);
                                // When y1 lies outside the int range, Y is recomputed from the
                                // right end of the segment.
                                if (y1 < int.MinValue || int.MaxValue < y1)
                                {
                                    coordY = (int)(y2 - (x2 - coordX) / width * height);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Before the first point, Y is that point's own mapped Y rather than the
                        // solved midpoint.
                        if (index < 0)
                        {
                            coordX = result.NearestX;
                            PointDouble2D point1 = GetPoint(series, result.MinIndex);
                            coordY = (int)(axisY.XMD(point1.Y));
                        }
                        else if (index < pointCount - 1)
                        {
                            PointDouble2D point1 = GetPoint(series, index);
                            PointDouble2D point2 = GetPoint(series, index + 1);
                            float width;
                            float height;
                            float y1;
                            float y2;
                            GetSegmentCoords(series, dMinimum, dMaximum, point1, point2, out width, out height, out x1, out x2, out y1, out y2);
                            if (-1 < width && width < 1)
                            {
                                coordY = (int)((y1 + y2) / 2);
                            }
                            else
                            {
                                coordY = (int)(y1 + (coordX - x1) / width * height);
                                if (y1 < int.MinValue || int.MaxValue < y1)
                                {
                                    coordY = (int)(y2 - (x2 - coordX) / width * height);
                                }
                            }
                        }
                        else
                        {
                            coordX = result.NearestX;
                            // Past the end, Y comes from the last point of the solved run,
                            // MinIndex + PointCount - 1.
                            PointDouble2D point1 = GetPoint(series, result.MinIndex + result.PointCount - 1);
                            coordY = (int)(axisY.XMD(point1.Y));
                        }
                    }
                }
                else
                {
                    // The higher-index segment starts at the last point of the solved run, so the
                    // whole run of PointCount points is stepped over.
                    int lastIndex = result.MinIndex + result.PointCount - 1;
                    if (lastIndex < pointCount - 1)
                    {
                        PointDouble2D point1 = GetPoint(series, lastIndex);
                        PointDouble2D point2 = GetPoint(series, lastIndex + 1);
                        float width;
                        float height;
                        float y1;
                        float y2;
                        GetSegmentCoords(series, dMinimum, dMaximum, point1, point2, out width, out height, out x1, out x2, out y1, out y2);
                        if (-1 < width && width < 1)
                        {
                            coordY = (int)((y1 + y2) / 2);
                        }
                        else
                        {
                            coordY = (int)(y1 + (coordX - x1) / width * height);
                        }
                    }
                    else
                    {
                        coordX = result.NearestX;
                        PointDouble2D point1 = GetPoint(series, result.MinIndex + result.PointCount - 1);
                        coordY = (int)(axisY.XMD(point1.Y));
                    }
                }
            }
            else
            {
                coordY = MathRoutines.RoundToInt((result.CoordTop + result.CoordBottom) / 2);
            }
            return coordY;
        }

        /// <summary>
        /// Maps two data points to pixels and orders them by X, swapping both X and Y when x2 &lt;
        /// x1. This keeps x1 as the left end and makes width zero or positive; height keeps
        /// whatever sign the Y values give.
        /// </summary>
        private void GetSegmentCoords(PointLineSeriesBase series, double dMinimum, double dMaximum, PointDouble2D point1, PointDouble2D point2, out float width, out float height, out float x1, out float x2, out float y1, out float y2)
        {
            AxisX axisX = series.DP;
            AxisY axisY = series.EP;
            if (series.m_bContinuousOverScaleBreak)
            {
                x1 = axisX.XMD(point1.X, false);
                x2 = axisX.XMD(point2.X, false);
            }
            else
            {
                x1 = axisX.XMD(point1.X, dMinimum, dMaximum);
                x2 = axisX.XMD(point2.X, dMinimum, dMaximum);
            }

            y1 = axisY.XMD(point1.Y);
            y2 = axisY.XMD(point2.Y);
            if (x2 < x1)
            {
                Arction.RenderingEngine.Tools.Swap<float>(ref x1, ref x2);
                Arction.RenderingEngine.Tools.Swap<float>(ref y1, ref y2);
            }
            width = x2 - x1;
            height = y2 - y1;
        }

        /// <summary>
        /// Builds a data point from the series' own storage, chosen by type. Freeform and
        /// point-line series read their arrays. A sample series derives X as first time stamp +
        /// index / frequency; for example, stamp 2.0, frequency 50 and index 10 give 2.2. Any
        /// series that reaches the end, including one that matches the HighLowSeriesBase branch,
        /// gets NaN for both X and Y.
        /// </summary>
        private PointDouble2D GetPoint(PointLineSeriesBase series, int index)
        {
            if (series is FreeformPointLineSeries)
            {
                FreeformPointLineSeries freeformSeries = (FreeformPointLineSeries)series;
                return new PointDouble2D { X = freeformSeries.m_aPoints[index].X, Y = freeformSeries.m_aPoints[index].Y };
            }
            else if (series is HighLowSeriesBase)
            {
            }
            else if (series is PointLineSeries)
            {
                PointLineSeries pointSeries = (PointLineSeries)series;
                return new PointDouble2D { X = pointSeries.m_points[index].X, Y = pointSeries.m_points[index].Y };
            }
            else if (series is SampleDataSeries)
            {
                SampleDataSeries sampleSeries = (SampleDataSeries)series;
                PointDouble2D point;
                point = new PointDouble2D();
                point.X = sampleSeries.m_dFirstSampleTimeStamp + index / sampleSeries.m_dSamplingFrequency;
                if (sampleSeries.m_enumSampleFormat == SampleFormat.DoubleFloat)
                {
                    point.Y = sampleSeries.m_aSamplesDouble[index];
                }
                else
                {
                    point.Y = sampleSeries.m_aSamplesSingle[index];
                }
                return point;
            }
            return new PointDouble2D { X = Double.NaN, Y = Double.NaN };
        }

        /// <summary>
        /// Gathers the visible high-low and area series bound to axisX and passes them to OXC with
        /// the value, its type and the cursor index. It does nothing when m_rd is null or iCursor
        /// is outside 0 and 1.
        /// </summary>
        private void SolveHighLowCursorValues(AxisX axisX, double dMinimum, double dMaximum, int iCursor, double objectValue, int valueType)
        {
            if (m_rd == null)
            {
                return;
            }
            if (iCursor < 0 || iCursor > 1)
            {
                return;
            }
            // High-low series are added before area series, and each keeps its list order.
            IList<HighLowSeriesBase> listSeries = new List<HighLowSeriesBase>();
            {
                int count = m_viewXY.m_listHighLowSeries.Count;
                for (int i = 0; i < count; i++)
                {
                    HighLowSeries series = m_viewXY.m_listHighLowSeries[i];
                    if (series.DP == axisX && series.m_bVisible)
                    {
                        listSeries.Add(series);
                    }
                }
            }
            {
                int count = m_viewXY.m_listAreaSeries.Count;
                for (int i = 0; i < count; i++)
                {
                    AreaSeries series = m_viewXY.m_listAreaSeries[i];
                    if (series.DP == axisX && series.m_bVisible)
                    {
                        listSeries.Add(series);
                    }
                }
            }
            if (0 < listSeries.Count)
            {
                OXC(listSeries, valueType, objectValue, iCursor, dMinimum, dMaximum);
            }
        }

        /// <summary>
        /// Uses the same guards as SolveHighLowCursorValues, but takes the series from
        /// GetHighLowSeriesOfAxisX and hands them to UXC.
        /// </summary>
        private void TrackHighLowSeriesOfAxis(AxisX axisX, double dMinimum, double dMaximum, int iCursor, double objectValue, int valueType)
        {
            if (m_rd == null)
            {
                return;
            }
            if (iCursor < 0 || iCursor > 1)
            {
                return;
            }
            IList<HighLowSeriesBase> listSeries = m_viewXY.GetHighLowSeriesOfAxisX(axisX);
            if (0 < listSeries.Count)
            {
                UXC(listSeries, iCursor, axisX, dMinimum, dMaximum, false, valueType);
            }
        }

        /// <summary>
        /// Fills the plot area of a high-low series. Without m_bUseLimits one fill covers the whole
        /// area. With it, the fill covers only the band between the two limit coordinates, and the
        /// exceed and deceed colours fill beyond them. The highlight state is stored on the series
        /// in AB; when it is set, a solid highlight colour is laid over the area.
        /// </summary>
        private void DrawHighLowSeriesFill(HighLowSeriesBase series, bool reverse)
        {
            float lowLimitCoord = series.YEB;
            float highLimitCoord = series.XEB;
            int left = m_viewXY.ZT.Left;
            int top = m_viewXY.ZT.Top;
            int right = m_viewXY.ZT.Right;
            int bottom = m_viewXY.ZT.Bottom;
            Color highlightColor = series.m_colorSimpleHighlight;
            bool highlighted = series.IsHighlighted();
            if (highlighted)
            {
                // A Blink highlight takes ae and increments ar; other modes use
                // m_colorSimpleHighlight.
                if (series.m_mouseHighlight == MouseOverHighlight.Blink)
                {
                    ar++;
                    highlightColor = ae;
                }
                else
                {
                    highlightColor = series.m_colorSimpleHighlight;
                }
            }
            series.AB = highlighted;
            // The band runs between the two limit coordinates, whichever is higher on screen.
            // Example: limits at 80 and 30 give top 30 and height 50.
            float limitTop = lowLimitCoord < highLimitCoord ? lowLimitCoord : highLimitCoord;
            float limitHeight = Math.Abs(lowLimitCoord - highLimitCoord);
            if (series.m_bUseLimits)
            {
                RectangleF rect = new RectangleF(left, limitTop, right - left, limitHeight);
                // The XOR picks m_fillReverse when exactly one of the Y axis reversal and the
                // reverse argument is set, and m_fill when neither or both are.
                if (series.EP.m_bReversed ^ reverse)
                {
                    EWC(rect, series.m_fillReverse, false, m_viewXY.AU);
                }
                else
                {
                    EWC(rect, series.m_fill, false, m_viewXY.AU);
                }
                if (highlighted)
                {
                    // Each temporary Fill is disposed right after EWC has used it.
                    Fill fill = new Fill(null);
                    fill.m_color = highlightColor;
                    fill.m_enumStyle = RectFillStyle.ColorOnly;
                    fill.m_enumGradientFillType = Arction.RenderingDefinitions.GradientFill.Solid;
                    EWC(m_viewXY.ZT, fill, false, RectangleF.Empty);
                    fill.Dispose();
                }
                // On a reversed Y axis, the exceed colour runs from the high limit to the bottom
                // and the deceed colour from the top to the low limit. Otherwise exceed runs from
                // the top to the high limit and deceed from the low limit to the bottom.
                if (series.EP.m_bReversed)
                {
                    m_rd.DrawRect(new RectangleF(left, highLimitCoord, right - left, bottom - highLimitCoord + 1), series.m_colorExceed);
                    m_rd.DrawRect(new RectangleF(left, top, right - left, lowLimitCoord - top + 0.5F), series.m_colorDeceed);
                }
                else
                {
                    m_rd.DrawRect(new RectangleF(left, top, right - left, highLimitCoord - top), series.m_colorExceed);
                    m_rd.DrawRect(new RectangleF(left, lowLimitCoord, right - left, bottom - lowLimitCoord + 1), series.m_colorDeceed);
                }
            }
            else
            {
                RectangleF rect = new RectangleF(left, top, right - left, bottom - top);
                if (series.EP.m_bReversed ^ reverse)
                {
                    EWC(rect, series.m_fillReverse, false, m_viewXY.AU);
                }
                else
                {
                    EWC(rect, series.m_fill, false, m_viewXY.AU);
                }
            }
            if (highlighted)
            {
                Fill fill = new Fill(null);
                fill.m_color = highlightColor;
                fill.m_enumStyle = RectFillStyle.ColorOnly;
                fill.m_enumGradientFillType = Arction.RenderingDefinitions.GradientFill.Solid;
                EWC(m_viewXY.ZT, fill, false, m_viewXY.AU);
                fill.Dispose();
            }
        }

        /// <summary>
        /// Both bounds are inclusive: x from 0 to au and y from 0 to at.
        /// </summary>
        public bool IsMouseOver(int x, int y)
        {
            return x >= 0 && x <= au && y >= 0 && y <= at;
        }

        /// <summary>
        /// Lists XY series front first for hit testing. The layers not set behind come first:
        /// polygons, bands, constant lines, line collections and stock sticks. Then come freeform,
        /// point-line, sample, area and high-low series, stock sticks behind line series, intensity
        /// meshes and grids, and bars. Last come the behind layers in mirror order. Each list is
        /// walked from its last item to its first.
        /// </summary>
        internal List<Arction.WinForms.Charting.SeriesXY.SeriesBaseXY> GetSeriesInHitTestOrder()
        {
            List<Arction.WinForms.Charting.SeriesXY.SeriesBaseXY> seriesList;
            seriesList = new List<Arction.WinForms.Charting.SeriesXY.SeriesBaseXY>();
            // Lists with a null check count as empty when null. m_listConstantLineSeries,
            // m_listStockStickSeries, m_listPointLineSeries, m_listAreaSeries, m_listHighLowSeries
            // and m_listIntensityMeshSeries are read directly, so they must exist.
            int iPLS = m_viewXY.m_listPolygonSeries != null ? m_viewXY.m_listPolygonSeries.Count : 0;
            for (int i = iPLS - 1; i >= 0; i--)
            {
                if (!m_viewXY.m_listPolygonSeries[i].m_bBehind)
                {
                    seriesList.Add(m_viewXY.m_listPolygonSeries[i]);
                }
            }
            int iBands = m_viewXY.m_listBands != null ? m_viewXY.m_listBands.Count : 0;
            for (int i = iBands - 1; i >= 0; i--)
            {
                if (!m_viewXY.m_listBands[i].m_bIsBehind)
                {
                    seriesList.Add(m_viewXY.m_listBands[i]);
                }
            }
            int iCLS = m_viewXY.m_listConstantLineSeries.Count;
            for (int i = iCLS - 1; i >= 0; i--)
            {
                if (!m_viewXY.m_listConstantLineSeries[i].m_bIsBehind)
                {
                    seriesList.Add(m_viewXY.m_listConstantLineSeries[i]);
                }
            }
            int iLC = m_viewXY.m_listLineCollections != null ? m_viewXY.m_listLineCollections.Count : 0;
            for (int i = iLC - 1; i >= 0; i--)
            {
                if (!m_viewXY.m_listLineCollections[i].m_bBehind)
                {
                    seriesList.Add(m_viewXY.m_listLineCollections[i]);
                }
            }
            // Stock sticks split on m_bBehindLineSeries. Those set go after the high-low series,
            // not at the very end.
            int iSSS = m_viewXY.m_listStockStickSeries.Count;
            for (int i = iSSS - 1; i >= 0; i--)
            {
                if (!m_viewXY.m_listStockStickSeries[i].m_bBehindLineSeries)
                {
                    seriesList.Add(m_viewXY.m_listStockStickSeries[i]);
                }
            }
            int iFPLS = m_viewXY.m_listFreeformPointLineSeries != null ?
            m_viewXY.m_listFreeformPointLineSeries.Count : 0;
            for (int i = iFPLS - 1; i >= 0; i--)
            {
                seriesList.Add(m_viewXY.m_listFreeformPointLineSeries[i]);
            }
            for (int i = m_viewXY.m_listPointLineSeries.Count - 1; i >= 0; i--)
            {
                seriesList.Add(m_viewXY.m_listPointLineSeries[i]);
            }
            int iSDS = (m_viewXY.m_listSampleDataSeries != null ?
            m_viewXY.m_listSampleDataSeries.Count : 0);
            for (int i = iSDS - 1; i >= 0; i--)
            {
                seriesList.Add(m_viewXY.m_listSampleDataSeries[i]);
            }
            for (int i = m_viewXY.m_listAreaSeries.Count - 1; 0 <= i; i--)
            {
                seriesList.Add(m_viewXY.m_listAreaSeries[i]);
            }
            for (int i = m_viewXY.m_listHighLowSeries.Count - 1; 0 <= i; i--)
            {
                seriesList.Add(m_viewXY.m_listHighLowSeries[i]);
            }
            // Reuses iSSS, so this second pass visits the same stock stick indices as the first.
            for (int i = iSSS - 1; i >= 0; i--)
            {
                if (m_viewXY.m_listStockStickSeries[i].m_bBehindLineSeries)
                {
                    seriesList.Add(m_viewXY.m_listStockStickSeries[i]);
                }
            }
            for (int i = m_viewXY.m_listIntensityMeshSeries.Count - 1; i >= 0; i--)
            {
                seriesList.Add(m_viewXY.m_listIntensityMeshSeries[i]);
            }
            int iIGS = m_viewXY.m_listIntensityGridSeries != null ?
            m_viewXY.m_listIntensityGridSeries.Count : 0;
            for (int i = iIGS - 1; i >= 0; i--)
            {
                seriesList.Add(m_viewXY.m_listIntensityGridSeries[i]);
            }
            int iBS = m_viewXY.m_listBarSeries != null ? m_viewXY.m_listBarSeries.Count : 0;
            for (int i = iBS - 1; i >= 0; i--)
            {
                seriesList.Add(m_viewXY.m_listBarSeries[i]);
            }

            // These later loops reuse the counts iLC, iCLS, iBands and iPLS taken earlier, so the
            // lists must not change while the method runs.
            for (int i = iLC - 1; i >= 0; i--)
            {
                if (m_viewXY.m_listLineCollections[i].m_bBehind)
                {
                    seriesList.Add(m_viewXY.m_listLineCollections[i]);
                }
            }
            for (int i = iCLS - 1; i >= 0; i--)
            {
                if (m_viewXY.m_listConstantLineSeries[i].m_bIsBehind)
                {
                    seriesList.Add(m_viewXY.m_listConstantLineSeries[i]);
                }
            }
            for (int i = iBands - 1; i >= 0; i--)
            {
                if (m_viewXY.m_listBands[i].m_bIsBehind)
                {
                    seriesList.Add(m_viewXY.m_listBands[i]);
                }
            }
            for (int i = iPLS - 1; i >= 0; i--)
            {
                if (m_viewXY.m_listPolygonSeries[i].m_bBehind)
                {
                    seriesList.Add(m_viewXY.m_listPolygonSeries[i]);
                }
            }
            return seriesList;
        }
    }
}
