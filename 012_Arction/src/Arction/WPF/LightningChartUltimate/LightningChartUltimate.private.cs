/*
 * Builds point arrays for minor grid lines and draws the XY view's line-series cursors, as private
 * helpers of the chart control. The two GetLinePoints helpers turn wall points or axis values into
 * start/end point pairs, one pair per minor line, including extra lines before the first and after
 * the last major position. GetMinorGridLinePoints150 then cuts each such line into segments
 * according to the grid's line pattern. DrawWallGridLines walks the view's cursor list, places
 * each cursor that belongs to the given X axis, and tracks the line, high-low and area series
 * under it. It draws hair-cross bands, the vertical line and tracking markers through m_rd, and
 * records a hit rectangle per tracked point, with the SolveCursorTrackY overloads supplying the
 * tracked Y rows. Shared state read here includes m_viewXY's margins, cursors and axes, SZ, RZ and
 * each cursor's point style, which highlight drawing changes and then restores.
 */
namespace Arction.WPF.LightningChartUltimate
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Controls;
    using A;
    using Arction.WPF.LightningChartUltimate.Axes;
    using Arction.WPF.LightningChartUltimate.SeriesXY;
    using Arction.WPF.LightningChartUltimate.Views.ViewXY;

    public sealed partial class LightningChartUltimate : ContentControl, IChartNode
    {
        /// <summary>
        /// Generate points for grid lines (applies to horizontal grid lines only.)
        /// </summary>
        /// <param name="wallPts">['in'] Wall line segment points.</param>
        /// <param name="bWallEq">['in'] Wall line segment equation. (X = constant or Y = constant)</param>
        /// <param name="iMinorGridLinesPerMajor">['in'] Specifies the number of minor grid lines.</param>
        /// <param name="fX1">['in'] Minor grid lines X start position.</param>
        /// <param name="fX2">['in'] Minor grid lines X end position.</param>
        /// <param name="fRightValue">['in'] Right boundary value.</param>
        /// <param name="fLeftValue">['in'] Left boundary value.</param>
        /// <param name="fInvert">['in'] Specifies projection direction.</param>
        /// <returns>Returns a list of coordinates.</returns>
        private PointFloat[] GetLinePoints_HorizontalGridLines150(PointFloat[] wallPts, bool bWallEq, int iMinorGridLinesPerMajor, float fX1, float fX2, float fRightValue, float fLeftValue, bool fInvert)
        {
            // Holds one boundary value while the two are swapped.
            float temp;

            // When fInvert is set the two boundary values trade places, so every later comparison
            // reads the other argument; those comparisons also test fInvert again to flip their
            // direction.
            if (fInvert)
            {
                temp = fRightValue;
                fRightValue = fLeftValue;
                fLeftValue = temp;
            }

            // Wall points come in pairs and only the first point of each pair (even index) is
            // read; an odd trailing point is ignored, and with fewer than two points pairs is zero
            // and null is returned.
            int pairs = wallPts.Length / 2;
            if (pairs == 0)
            {
                return null;
            }

            // Room for (pairs - 1) * n interior lines plus n leading and n trailing lines, two
            // points each. Example: pairs 3 and n 2 give pointCount 8 and an array of 16 points;
            // the interior lines fill 8 of them and the boundary loops up to 8 more. With n zero
            // every loop is skipped and an empty array comes back.
            int pointCount = (pairs - 1) * iMinorGridLinesPerMajor + 2 * iMinorGridLinesPerMajor;
            PointFloat[] gridPts = new PointFloat[2 * pointCount];
            // j is the next free slot in gridPts and always advances by two, so each line occupies
            // an adjacent start/end pair.
            int j = 0;
            // dWall keeps the spacing of the last interior pair after the loop and is reused as
            // the step of both boundary loops; with a single pair the interior loop never runs,
            // dWall stays 0 and all boundary lines land on the one wall value.
            float dWall = 0;
            float dTmp = 0;
            float dValue = 0;
            float min;
            float max;
            // Each step splits the gap between this pair's first point and the next pair's first
            // point into n equal parts; k starts at 0, so the major position itself is emitted and
            // the next major is left to the next step.
            for (int i = 0; i < pairs - 1; i++)
            {
                // bWallEq true means the wall varies in X, so each line sits at X = min and runs
                // from fX1 to fX2 in Y; false means the wall varies in Y and each line sits at Y =
                // max running from fX1 to fX2 in X.
                if (bWallEq)
                {
                    dValue = wallPts[i * 2].X;
                    dTmp = wallPts[(i + 1) * 2].X - dValue;
                    // Example: X values 10 and 30 with n 4 give dWall 5 and lines at 10, 15, 20
                    // and 25.
                    dWall = dTmp / iMinorGridLinesPerMajor;

                    // calc minor grid lines 
                    for (int k = 0; k < iMinorGridLinesPerMajor; k++)
                    {
                        min = dValue + (k * dWall);
                        gridPts[j].X = min;
                        gridPts[j].Y = fX1;
                        gridPts[j + 1].X = min;
                        gridPts[j + 1].Y = fX2;
                        j += 2;
                    }
                }
                else
                {
                    // Same split applied to the Y values of the two pairs.
                    dValue = wallPts[i * 2].Y;
                    dTmp = wallPts[(i + 1) * 2].Y - dValue;
                    dWall = dTmp / iMinorGridLinesPerMajor;
                    for (int k = 0; k < iMinorGridLinesPerMajor; k++)
                    {
                        max = dValue + (k * dWall);
                        gridPts[j].X = fX1;
                        gridPts[j].Y = max;
                        gridPts[j + 1].X = fX2;
                        gridPts[j + 1].Y = max;
                        j += 2;
                    }
                }
            }

            // add points at each boundary 
            for (int i = 0; i < iMinorGridLinesPerMajor; i++)
            {
                if (bWallEq)
                {
                    // Leading lines step backward from the first wall value: first - dWall, first
                    // - 2 * dWall and so on. Example: first X 10, dWall 5, n 2 give candidates 5
                    // and 0.
                    min = wallPts[0].X - dWall - i * dWall;
                    // A candidate is kept only on the allowed side of fRightValue, the side picked
                    // by fInvert; rejected candidates leave no hole because j does not advance,
                    // and the unused tail is trimmed at the end.
                    if ((fRightValue <= min && fInvert == false) || (min <= fRightValue && fInvert != false))
                    {
                        gridPts[j].X = min;
                        gridPts[j].Y = fX1;
                        gridPts[j + 1].X = min;
                        gridPts[j + 1].Y = fX2;
                        j += 2;
                    }
                }
                else
                {
                    // Y-wall variant of the leading lines, tested against fLeftValue instead.
                    max = wallPts[0].Y - dWall - i * dWall;
                    if ((max <= fLeftValue && fInvert == false) || (max >= fLeftValue && fInvert != false))
                    {
                        gridPts[j].X = fX1;
                        gridPts[j].Y = max;
                        gridPts[j + 1].X = fX2;
                        gridPts[j + 1].Y = max;
                        j += 2;
                    }
                }
            }

            // Trailing lines start at the last pair's first point with offset 0, so this loop also
            // emits the last major position, then step forward by dWall. Example: last X 30, dWall
            // 5, n 2 give 30 and 35.
            for (int i = 0; i < iMinorGridLinesPerMajor; i++)
            {
                if (bWallEq)
                {
                    min = wallPts[(pairs - 1) * 2].X + i * dWall;
                    // X walls are tested against fLeftValue here and Y walls against fRightValue
                    // below, each with the direction chosen by fInvert.
                    if ((min <= fLeftValue && fInvert == false) || (fLeftValue <= min && fInvert != false))
                    {
                        gridPts[j].X = min;
                        gridPts[j].Y = fX1;
                        gridPts[j + 1].X = min;
                        gridPts[j + 1].Y = fX2;
                        j += 2;
                    }
                }
                else
                {
                    max = wallPts[(pairs - 1) * 2].Y + i * dWall;
                    if ((max >= fRightValue && fInvert == false) || (max <= fRightValue && fInvert != false))
                    {
                        gridPts[j].X = fX1;
                        gridPts[j].Y = max;
                        gridPts[j + 1].X = fX2;
                        gridPts[j + 1].Y = max;
                        j += 2;
                    }
                }
            }

            // shrink if required
            if (j < pointCount * 2)
            {
                // Trims to the points actually written, so callers get exactly two points per kept
                // line and can pair them by index.
                Array.Resize(ref gridPts, j);
            }

            return gridPts;
        }

        /// <summary>Generate points for grid lines (applies to vertical grid lines only.)</summary>
        private PointFloat[] GetLinePoints_VerticalGridLines150(PointFloat[] wallPts, double[] dValues, bool bWallEq, int iMinorGridLines, float fX1, float fX2, float fMin, float fMax, bool fInvert, double avgInterval, Axes.AxisBase axis)
        {
            // Same pairing rule as the horizontal helper: wallPts supplies only the pair count
            // here, and null comes back when it holds fewer than two points. dValues holds one
            // axis value per pair and needs at least pairs entries.
            int pairs = wallPts.Length / 2;
            if (pairs == 0)
            {
                return null;
            }

            // Room for (pairs - 1) * n interior lines plus n on each side, two points per line;
            // the unused tail is trimmed at the end.
            int count = (pairs - 1) * iMinorGridLines + 2 * iMinorGridLines;
            PointFloat[] gridPts = new PointFloat[2 * count];
            int j = 0;

            float tmp;

            double step, val;
            AxisX sX = null;
            AxisY sY = null;

            // bWallEq picks which cast is made; the other axis variable stays null and only the
            // matching branch dereferences it, so axis has to be an AxisX when bWallEq is true and
            // an AxisY otherwise.
            if (bWallEq)
            {
                sX = axis as AxisX;
            }
            else
            {
                sY = axis as AxisY;
            }

            // compute minor grid lines
            for (int i = 0; i < pairs - 1; i++)
            {
                // Minor positions are spaced evenly in value space and then mapped to pixels one
                // at a time. Example: values 0 and 10 with n 5 give step 2 and values 0, 2, 4, 6
                // and 8; the next major value comes from the next iteration.
                step = (dValues[i + 1] - dValues[i]) / iMinorGridLines;
                val = dValues[i];
                if (bWallEq)
                {
                    for (int k = 0; k < iMinorGridLines; k++)
                    {
                        // X positions go through the axis' ValueToCoord.
                        tmp = sX.ValueToCoord(val);
                        gridPts[j].X = tmp;
                        gridPts[j].Y = fX1;
                        gridPts[j + 1].X = tmp;
                        gridPts[j + 1].Y = fX2;
                        j += 2;

                        val += step;
                    }
                }
                else
                {
                    float y;
                    for (int k = 0; k < iMinorGridLines; k++)
                    {
                        // Y positions go through YFC with fMin and the span fMax - fMin.
                        y = sY.YFC(val, fMin, fMax - fMin);
                        gridPts[j].X = fX1;
                        gridPts[j].Y = y;
                        gridPts[j + 1].X = fX2;
                        gridPts[j + 1].Y = y;
                        j += 2;

                        val += step;
                    }
                }
            }

            // compute points for each boundary
            val = dValues[0];
            // The leading step shrinks the first value by the ratio avgInterval. Example:
            // dValues[0] 100, avgInterval 2, n 5 give step 10 and values 100, 90, 80, 70 and 60,
            // so the loop also emits the first major value again at i 0.
            step = (dValues[0] - dValues[0] / avgInterval) / iMinorGridLines;

            for (int i = 0; i < iMinorGridLines; i++)
            {
                if (bWallEq)
                {
                    tmp = sX.ValueToCoord(val);
                    // An X candidate is kept when its pixel is on the fMin side for a normal axis
                    // or the fMax side when fInvert is set.
                    if ((tmp <= fMax && fInvert != false) || (tmp >= fMin && fInvert == false))
                    {
                        gridPts[j].X = tmp;
                        gridPts[j].Y = fX1;
                        gridPts[j + 1].X = tmp;
                        gridPts[j + 1].Y = fX2;
                        j += 2;
                    }
                }
                else
                {
                    float y;

                    y = sY.YFC(val, fMin, fMax - fMin);

                    // A Y candidate is kept when its pixel is on the fMax side for a normal axis
                    // or the fMin side when fInvert is set.
                    if ((y <= fMax && fInvert == false) || (y >= fMin && fInvert != false))
                    {
                        gridPts[j].X = fX1;
                        gridPts[j].Y = y;
                        gridPts[j + 1].X = fX2;
                        gridPts[j + 1].Y = y;
                        j += 2;
                    }
                }

                // val moves on by step whether or not the line was kept, so rejected candidates do
                // not shift the later ones.
                val -= step;
            }

            val = dValues[pairs - 1];
            // The trailing step grows the last value by the ratio avgInterval. Example: last value
            // 1000, avgInterval 2, n 5 give step 200 and values 1000, 1200, 1400, 1600 and 1800.
            step = (dValues[pairs - 1] * avgInterval - dValues[pairs - 1]) / iMinorGridLines;
            for (int i = 0; i < iMinorGridLines; i++)
            {
                if (bWallEq)
                {
                    tmp = sX.ValueToCoord(val);
                    // Kept when the pixel is on the fMax side for a normal axis or the fMin side
                    // when fInvert is set.
                    if ((tmp >= fMin && fInvert != false) || (tmp <= fMax && fInvert == false))
                    {
                        gridPts[j].X = tmp;
                        gridPts[j].Y = fX1;
                        gridPts[j + 1].X = tmp;
                        gridPts[j + 1].Y = fX2;
                        j += 2;
                    }
                }
                else
                {
                    float y;
                    y = sY.YFC(val, fMin, fMax - fMin);
                    if ((y >= fMin && fInvert == false) || (y <= fMax && fInvert != false))
                    {
                        gridPts[j].X = fX1;
                        gridPts[j].Y = y;
                        gridPts[j + 1].X = fX2;
                        gridPts[j + 1].Y = y;
                        j += 2;
                    }
                }

                val += step;
            }

            // shrink if required 
            if (j < count * 2)
            {
                // Trims to the points written so that callers see only kept lines.
                Array.Resize(ref gridPts, j);
            }

            return gridPts;
        }

        /// <summary>
        /// Cuts each minor grid line into pattern segments along the plot span. Input entries come
        /// in pairs, and only the first point of each pair is read, and of it only X for vertical
        /// lines or Y for horizontal ones; the other coordinate of every output point comes from
        /// the pattern.
        /// </summary>
        private PointFloat[] GetMinorGridLinePoints150(PointFloat[] listMinorGridLineValues, bool isVertical, GridOptions gOptions)
        {
            // Null is returned for missing input or when SZ or RZ is not positive.
            if (listMinorGridLineValues == null || SZ <= 0 || RZ <= 0)
            {
                return null;
            }

            int len = listMinorGridLineValues.Length;

            float gridStartPos = 0f;
            float gridEndPos = 0f;
            // Vertical lines span from the top margin to RZ minus the bottom margin, horizontal
            // lines from the left margin to SZ minus the right margin.
            if (isVertical)
            {
                gridStartPos = this.m_viewXY.m_iMarginTop;
                gridEndPos = RZ - this.m_viewXY.m_iMarginBottom;
            }
            else
            {
                gridStartPos = this.m_viewXY.m_iMarginLeft;
                gridEndPos = SZ - this.m_viewXY.m_iMarginRight;
            }

            // rowWidth is the length of one pattern period in pixels, rowCount the number of
            // segments per period and colCount the number of periods covering the span;
            // patternOffsets holds a start/end offset pair for each segment of a period.
            int rowCount = 1;
            float rowWidth = 5;

            int colCount = 1;
            float[] patternOffsets;

            if (gOptions.m_enumPattern == LinePattern.Dash)
            {
                rowCount = 1;
                rowWidth = rowWidth * gOptions.m_iPatternScale;
                // Example for Dash: scale 2 gives a 10 pixel period with a dash over its first
                // half; a 95 pixel span gives colCount ceil(9.5) = 10 and dashes at 0 to 5, 10 to
                // 15 and so on. Math.Ceiling rounds up, so the last period may reach past
                // gridEndPos.
                colCount = (int)Math.Ceiling((gridEndPos - gridStartPos) / rowWidth);
                patternOffsets = new float[] { 0f, 0.5f * rowWidth };
            }
            else if (gOptions.m_enumPattern == LinePattern.Dot)
            {
                rowCount = 1;
                // Dot: period 4 * scale with one short segment over 0.2 of it.
                rowWidth = 4f * gOptions.m_iPatternScale;
                colCount = (int)Math.Ceiling((gridEndPos - gridStartPos) / rowWidth);
                patternOffsets = new float[] { 0f, 0.2f * rowWidth };
            }
            else if (gOptions.m_enumPattern == LinePattern.DashDot)
            {
                // DashDot: two segments per period, a dash over the first 0.4 and a short one from
                // 0.65 to 0.75, so patternOffsets holds four values.
                rowCount = 2;
                rowWidth = rowWidth * gOptions.m_iPatternScale;
                colCount = (int)Math.Ceiling((gridEndPos - gridStartPos) / rowWidth);
                patternOffsets = new float[] { 0f, 0.4f * rowWidth, 0.65f * rowWidth, 0.75f * rowWidth };
            }
            else if (gOptions.m_enumPattern == LinePattern.SmallDot)
            {
                rowCount = 1;
                // SmallDot: period 2 * scale with one half-period segment.
                rowWidth = 2f * gOptions.m_iPatternScale;
                colCount = (int)Math.Ceiling((gridEndPos - gridStartPos) / rowWidth);
                patternOffsets = new float[] { 0f, 0.5f * rowWidth };
            }
            else
            {
                // Any other pattern gets one segment over the whole span.
                rowCount = 1;
                colCount = 1;
                patternOffsets = new float[] { 0f, gridEndPos - gridStartPos };
            }

            // Points per input line are colCount * rowCount segments with a start and an end point
            // each.
            int gridRowPointCount = colCount * rowCount;

            // create lines points 
            int p1 = len / 2;
            PointFloat[] linePoints1 = null;
            if (p1 != 0 && p1 * gridRowPointCount * 2 > 0)
            {
                linePoints1 = new PointFloat[p1 * gridRowPointCount * 2];
                int j = 0;
                // i steps by two, skipping the second point of each input pair.
                for (int i = 0; i < len; i += 2)
                {
                    for (int k = 0; k < colCount; k++)
                    {
                        // l walks patternOffsets in order, so even l writes a segment start and
                        // odd l its end, giving the same start/end pair layout as the other
                        // helpers' output.
                        for (int l = 0; l < rowCount * 2; l++)
                        {
                            if (isVertical)
                            {
                                linePoints1[j].X = listMinorGridLineValues[i].X;
                                // Position along the line is the span start, plus whole periods,
                                // plus the segment's offset within the period.
                                linePoints1[j++].Y = gridStartPos + k * rowWidth + patternOffsets[l];
                            }
                            else
                            {
                                linePoints1[j].X = gridStartPos + k * rowWidth + patternOffsets[l];
                                linePoints1[j++].Y = listMinorGridLineValues[i].Y;
                            }
                        }
                    }
                }
            }

            return linePoints1;
        }

        /// <summary>
        /// Draws each cursor whose m_bBehind equals ground and whose X owner is sAxis, with its
        /// hair-cross bands and tracking markers; minV and rangeV are only passed to sAxis.YFC for
        /// cursors that are not value based. It also rebuilds the hit rectangles of every cursor
        /// with a matching m_bBehind.
        /// </summary>
        private void DrawWallGridLines(AxisX sAxis, double minV, double rangeV, bool ground)
        {
            m_rd.DG(false);

            for (int i = this.m_viewXY.m_listCursors.Count - 1; i >= 0; i--)    //Z-Order
            {
                LineSeriesCursor cursor = this.m_viewXY.m_listCursors[i];
                if (cursor.m_bBehind == ground)
                {
                    // A missing X or Y owner is first rebuilt through SetSubNodeOwners; if the X
                    // owner is still null and m_iAssignXAxisIndex lies within XAxes, it is taken
                    // by index. An out-of-range index leaves it null and the cursor then never
                    // matches sAxis.
                    if (cursor.m_ownerAxisX_NotSerializable == null || cursor.m_ownerAxisY_NotSerializable == null)
                    {
                        cursor.SetSubNodeOwners(this.m_viewXY);
                    }
                    if (cursor.m_ownerAxisX_NotSerializable == null && 0 <= cursor.m_iAssignXAxisIndex && cursor.m_iAssignXAxisIndex < this.m_viewXY.XAxes.Count)
                    {
                        cursor.m_ownerAxisX_NotSerializable = this.m_viewXY.XAxes[cursor.m_iAssignXAxisIndex];
                    }

                    bool tooClose = false;

                    // Collects tracking marker positions for this cursor; it feeds the marker
                    // drawing and the hit rectangles at the end, and stays empty when no tracking
                    // runs.
                    List<PointInt> listPointTrackCoordinates = new List<PointInt>();

                    if (cursor.Visible && cursor.m_ownerAxisX_NotSerializable == sAxis)
                    {
                        int xInt = 0;
                        float x = 0f;
                        // Value-based cursors: xInt, from the source value, is the pixel column
                        // used to query the series, while with snapping the drawn x comes from
                        // m_dXValue and can differ from it. Both pass through an int cast, so x
                        // holds a whole pixel here.
                        if (cursor.IsValueBased)
                        {
                            xInt = (int)(cursor.m_ownerAxisX_NotSerializable.ValueToCoord(cursor.m_dXValue_Source));
                            if (cursor.m_bSnapToPoints)
                            {
                                x = (int)(cursor.m_ownerAxisX_NotSerializable.ValueToCoord(cursor.m_dXValue));
                            }
                            else
                            {
                                x = xInt;
                            }
                        }
                        else
                        {
                            // Otherwise x comes from YFC with the caller's minV and rangeV, and
                            // xInt truncates it.
                            x = sAxis.YFC(cursor.m_dXValue, minV, rangeV);
                            xInt = (int)x;
                        }

                        // A cursor outside the horizontal margins skips line-series tracking and
                        // is not drawn at all.
                        if (x < this.m_viewXY.m_iMarginLeft || x > (SZ - this.m_viewXY.m_iMarginRight))
                        {
                            tooClose = true;
                        }

                        // Tracking runs for both tracking styles and for any snapping cursor,
                        // though only HairCrossTracking and PointTracking produce output below.
                        if (cursor.m_enumStyle == CursorStyle.HairCrossTracking || cursor.m_enumStyle == CursorStyle.PointTracking || cursor.m_bSnapToPoints)
                        {
                            // Point-tracking (Smart Cursor) 
                            // - Searches lines that is near mouse X position and track those points by drawing a square on the lines.
                            IList<PointLineSeriesBase> listLineSeries = this.m_viewXY.GetAllLineSeries();
                            // The value returned by m_rd.TG is kept and handed back to m_rd.SG
                            // after both series loops, with InnerArea_3D passed to SG in between.
                            RectangleF rectClip1 = m_rd.TG();
                            m_rd.SG(this.m_viewXY.InnerArea_3D);
                            for (int k = 0; k < listLineSeries.Count; k++)
                            {
                                PointLineSeriesBase series = listLineSeries[k];
                                // Only visible series with cursor tracking enabled and the same X
                                // owner as the cursor are tracked.
                                if (!tooClose && series.m_bVisible && series.m_bEnableCursorTracking && series.m_ownerAxisX_NotSerializable == sAxis)
                                {
                                    float nearestX = x;    // Assume.

                                    // FIND POINT RIGHT AT X COORD. ON LINE. 
                                    // If cursor track point is found (e.g. "intersectStatus" == LineSeriesCoordinateSolveResult.Status.Ok) then draw square on line points.
                                    LineSeriesCoordinateSolveResult intersectStatus = series.SolveYCoordAtXCoord(xInt);
                                    // A series with no solved position at xInt contributes
                                    // nothing.
                                    if (intersectStatus.SolveStatus == LineSeriesCoordinateSolveResult.Status.Ok)
                                    {
                                        // With snapping, nearestX jumps to the series point;
                                        // without it, a result that holds a single point switches
                                        // SolveCursorTrackY to interpolation between neighbouring
                                        // points.
                                        bool handleSinglePoint = false;
                                        if (cursor.m_bSnapToPoints)
                                        {
                                            nearestX = (float)intersectStatus.NearestX;
                                        }
                                        else if (intersectStatus.PointCount == 1)
                                        {
                                            // Special case - there is only one point on that X coordinate in series. 
                                            handleSinglePoint = true;
                                        }

                                        // y is the tracked pixel row; the solver may move nearestX
                                        // in the single-point case.
                                        int y = SolveCursorTrackY(series, ref nearestX, intersectStatus, handleSinglePoint);

                                        switch (cursor.m_enumStyle)
                                        {
                                            case CursorStyle.HairCrossTracking:
                                                {
                                                    float w1 = 1;
                                                    // Default band: one pixel centred on the midpoint of
                                                    // CoordTop and CoordBottom, the -0.5 offset centring
                                                    // it on that row.
                                                    float ss1 = (float)(intersectStatus.CoordTop + intersectStatus.CoordBottom) / 2.0f - 0.5f;
                                                    if (handleSinglePoint)
                                                    {
                                                        ss1 = (float)y - 0.5f;
                                                    }
                                                    // Range mode stretches the band from CoordTop to
                                                    // CoordBottom, at least 1 pixel high. Example: top
                                                    // 100 and bottom 120 give w1 20 and ss1 99.5.
                                                    if (cursor.m_bIndicateTrackYRange)
                                                    {
                                                        w1 = intersectStatus.CoordBottom - (float)intersectStatus.CoordTop;
                                                        if (handleSinglePoint)
                                                        {
                                                            ss1 = (float)y - 0.5f;
                                                        }
                                                        else
                                                        {
                                                            ss1 = (float)intersectStatus.CoordTop - 0.5f;    // -0.5f causes 1 pixel wide line
                                                        }
                                                        if (w1 < 1)
                                                        {
                                                            w1 = 1;
                                                        }
                                                    }
                                                    else if (cursor.m_bThinHairCross)
                                                    {
                                                        w1 = 1;
                                                    }
                                                    else
                                                    {
                                                        // Wide mode uses the cursor line width and centres
                                                        // the band on CoordTop, or on y for a single point.
                                                        // Example: width 3 and top 100 give ss1 98, a band
                                                        // from 98 to 101.
                                                        w1 = cursor.m_lineStyle.m_fWidth;
                                                        if (handleSinglePoint)
                                                        {
                                                            ss1 = (float)y - 0.5f - w1 / 2.0f;
                                                        }
                                                        else
                                                        {
                                                            ss1 = (float)intersectStatus.CoordTop - 0.5f - w1 / 2.0f;
                                                        }
                                                    }
                                                    // Every band runs across the plot from the left
                                                    // margin to SZ minus the right margin.
                                                    RectangleF rectHairCross1 = new RectangleF(this.m_viewXY.m_iMarginLeft, ss1, SZ - this.m_viewXY.m_iMarginLeft - this.m_viewXY.m_iMarginRight, w1);
                                                    Color clrHairCross1;
                                                    // Colour mixing blends the cursor and series colours
                                                    // through ChartTools.CalcGradient with 40; otherwise
                                                    // the cursor colour is used as is.
                                                    if (cursor.m_bHairCrossColorMixing)
                                                    {
                                                        clrHairCross1 = ChartTools.CalcGradient(cursor.m_lineStyle.m_color, series.m_lineStyle.m_color, 40);
                                                    }
                                                    else
                                                    {
                                                        clrHairCross1 = cursor.m_lineStyle.m_color;
                                                    }
                                                    m_rd.VJ(rectHairCross1, clrHairCross1);
                                                }
                                                break;
                                            case CursorStyle.PointTracking:
                                                // Markers are stored as whole pixels and drawn
                                                // later, after the vertical line.
                                                listPointTrackCoordinates.Add(new PointInt((int)nearestX, y));
                                                break;
                                        }
                                    }
                                }
                            }

                            // Support for tracking HighLow and Area series.				

                            IList<HighLowSeriesBase> listHLSeries = this.m_viewXY.GetAllHighLowSeries();
                            // Same pass for high-low and area series, whose solve results carry
                            // both a top and a bottom coordinate.
                            for (int k = 0; k < listHLSeries.Count; k++)
                            {
                                HighLowSeriesBase series = listHLSeries[k];
                                if (series.m_bVisible && series.m_bEnableCursorTracking && series.m_ownerAxisX_NotSerializable == sAxis)
                                {
                                    float nearestX = x;
                                    LineSeriesCoordinateSolveResult intersectStatus = series.SolveYCoordAtXCoord(xInt);
                                    if (intersectStatus.SolveStatus == LineSeriesCoordinateSolveResult.Status.Ok)
                                    {
                                        bool handleSinglePoint = false;
                                        if (cursor.m_bSnapToPoints)
                                        {
                                            nearestX = (float)intersectStatus.NearestX;
                                        }
                                        else if (intersectStatus.PointCount == 1)
                                        {
                                            // Special case - there is only one point on that X coordinate in series. 			
                                            handleSinglePoint = true;
                                        }

                                        float yBottomInt, yTopInt, yBottomWithTop;
                                        yBottomInt = 0;
                                        yTopInt = 0;
                                        // The solver fills the two float variables by reference
                                        // and may move nearestX; a variable it does not write
                                        // stays 0.
                                        SolveCursorTrackY(series, ref nearestX, intersectStatus, handleSinglePoint, ref yTopInt, ref yBottomInt);

                                        switch (cursor.m_enumStyle)
                                        {
                                            // Hair Cross mode supported also for HighLow and Area series. 			

                                            case CursorStyle.HairCrossTracking:
                                                {
                                                    float w1;
                                                    float ss1;
                                                    w1 = 1;
                                                    ss1 = 0;
                                                    if (cursor.m_bThinHairCross)
                                                    {
                                                        w1 = 1;
                                                    }
                                                    else
                                                    {
                                                        w1 = cursor.m_lineStyle.m_fWidth;
                                                    }

                                                    Color clrHairCross1;
                                                    if (cursor.m_bHairCrossColorMixing)
                                                    {
                                                        clrHairCross1 = ChartTools.CalcGradient(cursor.m_lineStyle.m_color, series.m_lineStyle.m_color, 40);
                                                    }
                                                    else
                                                    {
                                                        clrHairCross1 = cursor.m_lineStyle.m_color;
                                                    }

                                                    // Area series get a single band at CoordTop, or at
                                                    // yTopInt for a single point.
                                                    if (series is Arction.WPF.LightningChartUltimate.SeriesXY.AreaSeries)
                                                    {
                                                        if (cursor.m_bThinHairCross)
                                                        {
                                                            ss1 = (float)(intersectStatus.CoordTop - 0.5f);
                                                        }
                                                        else
                                                        {
                                                            ss1 = (float)intersectStatus.CoordTop - 0.5f - w1 / 2.0f;
                                                        }
                                                        if (handleSinglePoint)
                                                        {
                                                            ss1 = yTopInt - 0.5f;
                                                        }

                                                        RectangleF rectHairCross1 = new RectangleF(this.m_viewXY.m_iMarginLeft, ss1, SZ - this.m_viewXY.m_iMarginLeft - this.m_viewXY.m_iMarginRight, w1);
                                                        m_rd.VJ(rectHairCross1, clrHairCross1);
                                                    }
                                                    else
                                                    {
                                                        // Other high-low series get two bands of the same
                                                        // width and colour: the first at CoordTop (or
                                                        // yBottomInt), then the same rectangle moved to
                                                        // CoordBottom (or yTopInt).
                                                        if (handleSinglePoint)
                                                        {
                                                            if (cursor.m_bThinHairCross)
                                                            {
                                                                ss1 = yBottomInt - 0.5f;
                                                            }
                                                            else
                                                            {
                                                                ss1 = yBottomInt - 0.5f - w1 / 2.0f;
                                                            }
                                                        }
                                                        else
                                                        {
                                                            if (cursor.m_bThinHairCross)
                                                            {
                                                                ss1 = (float)intersectStatus.CoordTop - 0.5f;
                                                            }
                                                            else
                                                            {
                                                                ss1 = (float)intersectStatus.CoordTop - 0.5f - w1 / 2.0f;
                                                            }
                                                        }


                                                        RectangleF rectHairCross1 = new RectangleF(this.m_viewXY.m_iMarginLeft, ss1, SZ - this.m_viewXY.m_iMarginLeft - this.m_viewXY.m_iMarginRight, w1);
                                                        m_rd.VJ(rectHairCross1, clrHairCross1);

                                                        if (handleSinglePoint)
                                                        {
                                                            if (cursor.m_bThinHairCross)
                                                            {
                                                                ss1 = yTopInt - 0.5f;
                                                            }
                                                            else
                                                            {
                                                                ss1 = yTopInt - 0.5f - w1 / 2.0f;
                                                            }
                                                        }
                                                        else
                                                        {
                                                            if (cursor.m_bThinHairCross)
                                                            {
                                                                ss1 = (float)intersectStatus.CoordBottom - 0.5f;
                                                            }
                                                            else
                                                            {
                                                                ss1 = (float)intersectStatus.CoordBottom - 0.5f - w1 / 2.0f;
                                                            }
                                                        }
                                                        // Only Y changes, so both bands share X, width and
                                                        // height.
                                                        rectHairCross1.Y = ss1;
                                                        m_rd.VJ(rectHairCross1, clrHairCross1);
                                                    }
                                                }
                                                break;
                                            case CursorStyle.PointTracking:
                                                // HighLowSeries adds a marker at CoordBottom (or
                                                // yTopInt) before the common one, so it shows two
                                                // markers per cursor while other series of this base
                                                // show one.
                                                if (series is HighLowSeries)
                                                {
                                                    yBottomWithTop = intersectStatus.CoordBottom;

                                                    if (handleSinglePoint)
                                                    {
                                                        yBottomWithTop = yTopInt;
                                                    }

                                                    listPointTrackCoordinates.Add(new PointInt((int)nearestX, (int)yBottomWithTop));
                                                }

                                                // Common marker at CoordTop, or at yBottomInt for a
                                                // single point.
                                                if (handleSinglePoint)
                                                {
                                                    yBottomWithTop = yBottomInt;
                                                }
                                                else
                                                {
                                                    yBottomWithTop = intersectStatus.CoordTop;
                                                }
                                                listPointTrackCoordinates.Add(new PointInt((int)nearestX, (int)yBottomWithTop));

                                                break;
                                        }
                                    }
                                }
                            }

                            m_rd.SG(rectClip1);   //Restore cliprect
                        }

                        // continue also skips the rebuild of m_listTrackPointRectangles further
                        // down, so such a cursor keeps the rectangles it already had.
                        if (tooClose)
                        {
                            continue;
                        }

                        // Full-height cursors start at 0 with height RZ; others start at the top
                        // margin with the inner area's height. The rectangle's fourth argument is
                        // a height, so Bottom is z1 + z2.
                        int z1 = 0;
                        int z2 = RZ;
                        if (!cursor.m_bFullHeight)
                        {
                            z1 = this.m_viewXY.m_iMarginTop;
                            z2 = this.m_viewXY.InnerArea_3D.Height; // inner area height
                        }
                        // Centred on x with the line width and stored on the cursor; the drawn
                        // line runs down its middle from Top to Bottom.
                        cursor.m_rectVerticalLine = new RectangleF(x - cursor.m_lineStyle.m_fWidth / 2.0F, z1, cursor.m_lineStyle.m_fWidth, z2);

                        // For bitmap markers the image held in TT is created through m_rd.JH when
                        // TT is null or m_rd.QH returns true for it, and reused otherwise.
                        if (cursor.m_pointStyle.m_enumShape == Shape.Bitmap)
                        {
                            if (cursor.m_pointStyle.TT == null || m_rd.QH(cursor.m_pointStyle.TT))
                            {
                                // create a bitmap
                                cursor.m_pointStyle.TT = m_rd.JH(cursor.m_pointStyle.m_bitmapImage, cursor.m_pointStyle.m_btBitmapAlphaLevel, false);
                            }
                        }

                        bool highlighted = false;
                        // Highlighting applies while the mouse is over or dragging the cursor and
                        // m_mouseHighlight is not None.
                        if (cursor.MouseState == MouseItemBase.ObjectMouseState.IdleMouseOver || cursor.MouseState == MouseItemBase.ObjectMouseState.Drag)
                        {
                            if (cursor.m_mouseHighlight != MouseOverHighlight.None)
                            {
                                Color clrMouseHighlight = cursor.m_lineStyle.m_color;
                                if (cursor.m_mouseHighlight == MouseOverHighlight.Simple)
                                {
                                    // Simple: the colour is blended toward white at the line
                                    // colour's own alpha through CalcGradient with 50.
                                    clrMouseHighlight = ChartTools.CalcGradient(cursor.m_lineStyle.m_color, Color.FromArgb(cursor.m_lineStyle.m_color.A, Color.White), 50);
                                }
                                else if (cursor.m_mouseHighlight == MouseOverHighlight.Blink)
                                {
                                    // Blink: increments QZ and blends the line colour toward BZ.
                                    QZ++;
                                    clrMouseHighlight = ChartTools.CalcGradient(cursor.m_lineStyle.m_color, BZ, 50);
                                }

                                // A separate LineStyle copies every drawing setting except the
                                // colour, so cursor.m_lineStyle itself stays unchanged.
                                LineStyle lsHighlight = new LineStyle(null);
                                lsHighlight.m_color = clrMouseHighlight;
                                lsHighlight.m_enumAntiAliasing = cursor.m_lineStyle.m_enumAntiAliasing;
                                lsHighlight.m_enumJointMitering = cursor.m_lineStyle.m_enumJointMitering;
                                lsHighlight.m_enumPattern = cursor.m_lineStyle.m_enumPattern;
                                lsHighlight.m_fWidth = cursor.m_lineStyle.m_fWidth;
                                lsHighlight.m_iPatternScale = cursor.m_lineStyle.m_iPatternScale;
                                // Same x as the normal line: rectangle left plus half the line
                                // width.
                                float x11 = cursor.m_rectVerticalLine.Left + cursor.m_lineStyle.m_fWidth / 2.0f;
                                XI lineHighlight = m_rd.ZG(new PointFloat[] { new PointFloat(x11, cursor.m_rectVerticalLine.Top), new PointFloat(x11, cursor.m_rectVerticalLine.Bottom) }, true, lsHighlight, false, false);
                                m_rd.WI(lineHighlight);

                                // Paint also track points.
                                // Note that in this case a clip rect is set and it is therefore ok to paint the points also outside the chart 3D innerarea. The clip rect will prevent painting outside innerarea.
                                if (cursor.m_enumStyle == CursorStyle.PointTracking)
                                {
                                    List<PointInt> listPointsHighlight = listPointTrackCoordinates;
                                    RectangleF rectClip1 = m_rd.TG();
                                    m_rd.SG(this.m_viewXY.InnerArea_3D);

                                    // Make point coordinates stand out more by drawing them with special high-light colors.
                                    Color clr1 = cursor.m_pointStyle.m_color1;
                                    Color clr2 = cursor.m_pointStyle.m_color2;
                                    Color clr3 = cursor.m_pointStyle.m_color3;
                                    Color clrBorder = cursor.m_pointStyle.m_colorBorder;
                                    Color clrBmp = cursor.m_pointStyle.m_colorBitmapImageTint;
                                    // The cursor's own point style is changed in place for the
                                    // markers and put back from the saved copies afterwards; no
                                    // early exit may come between the two steps, or the lightened
                                    // colours would stay on the cursor.
                                    cursor.m_pointStyle.m_color1 = ChartTools.CalcGradient(cursor.m_pointStyle.m_color1, Color.FromArgb(cursor.m_pointStyle.m_color1.A, Color.White), 50);
                                    cursor.m_pointStyle.m_color2 = ChartTools.CalcGradient(cursor.m_pointStyle.m_color2, Color.FromArgb(cursor.m_pointStyle.m_color2.A, Color.White), 50);
                                    cursor.m_pointStyle.m_color3 = ChartTools.CalcGradient(cursor.m_pointStyle.m_color3, Color.FromArgb(cursor.m_pointStyle.m_color3.A, Color.White), 50);
                                    cursor.m_pointStyle.m_colorBorder = ChartTools.CalcGradient(cursor.m_pointStyle.m_colorBorder, Color.FromArgb(cursor.m_pointStyle.m_colorBorder.A, Color.White), 50);
                                    cursor.m_pointStyle.m_colorBitmapImageTint = Color.Gray;  // This changes bitmap into more white-ish.

                                    // m_rd.DG is called with the point style's m_bAntialiasing
                                    // only when it differs from m_rd.FC, and with the saved FC
                                    // value once the markers are drawn.
                                    bool fAA = m_rd.FC;
                                    if (fAA != cursor.m_pointStyle.m_bAntialiasing)
                                    {
                                        m_rd.DG(cursor.m_pointStyle.m_bAntialiasing);
                                    }
                                    foreach (PointInt pInt in listPointsHighlight)
                                    {
                                        m_rd.DH(cursor.m_pointStyle, pInt.X, pInt.Y);
                                    }
                                    if (fAA != cursor.m_pointStyle.m_bAntialiasing)
                                    {
                                        m_rd.DG(fAA);
                                    }

                                    cursor.m_pointStyle.m_color1 = clr1;
                                    cursor.m_pointStyle.m_color2 = clr2;
                                    cursor.m_pointStyle.m_color3 = clr3;
                                    cursor.m_pointStyle.m_colorBorder = clrBorder;
                                    cursor.m_pointStyle.m_colorBitmapImageTint = clrBmp;
                                    m_rd.SG(rectClip1);   //Restore cliprect
                                }

                                // The highlighted line replaces the normal line of this cursor.
                                highlighted = true;
                            }
                        }

                        // Draw actual vertical line. 
                        if (!highlighted)
                        {
                            // Normal path: the vertical line with the cursor's own line style,
                            // then the markers with the unmodified point style.
                            float x1 = cursor.m_rectVerticalLine.Left + cursor.m_lineStyle.m_fWidth / 2.0f;
                            XI line = m_rd.ZG(new PointFloat[] { new PointFloat(x1, cursor.m_rectVerticalLine.Top), new PointFloat(x1, cursor.m_rectVerticalLine.Bottom) }, true, cursor.m_lineStyle, false, false);
                            m_rd.WI(line);


                            // Paint point track markers. 
                            if (cursor.m_enumStyle == CursorStyle.PointTracking)
                            {
                                List<PointInt> listPoints = listPointTrackCoordinates;
                                RectangleF rectClip1 = m_rd.TG();
                                m_rd.SG(this.m_viewXY.InnerArea_3D);

                                // Same conditional DG switch and restore as on the highlight path.
                                bool fAA = m_rd.FC;
                                if (fAA != cursor.m_pointStyle.m_bAntialiasing)
                                {
                                    m_rd.DG(cursor.m_pointStyle.m_bAntialiasing);
                                }
                                foreach (PointInt pInt in listPoints)
                                {
                                    m_rd.DH(cursor.m_pointStyle, pInt.X, pInt.Y);
                                }
                                if (fAA != cursor.m_pointStyle.m_bAntialiasing)
                                {
                                    m_rd.DG(fAA);
                                }

                                m_rd.SG(rectClip1);   //Restore cliprect
                            }
                        }
                    }

                    // Draw point track markers (setup for coordinate query of mouse over tracking point.)  
                    {
                        // Rectangles are cleared and rebuilt for every cursor with a matching
                        // m_bBehind that reaches this point; a hidden cursor or one on another X
                        // axis has an empty tracking list and so leaves with no rectangles.
                        cursor.m_listTrackPointRectangles.Clear();

                        // CREATE RECT. FOR EACH POINT. 
                        float wh = cursor.m_pointStyle.m_fBorderWidth;
                        // Each rectangle is the marker size grown by the border width on every
                        // side. Example: width 10, height 8, border 1 at point (50, 40) give a 12
                        // by 10 rectangle at (44, 35).
                        foreach (PointInt trackPt in listPointTrackCoordinates)
                        {
                            RectangleF trackPtRect;
                            if (cursor.m_pointStyle.m_enumShape == Shape.Flag || cursor.m_pointStyle.m_enumShape == Shape.FlagLightning)
                            {
                                // Center the rect. on the middle center of symbol. 

                                float cy2 = -(cursor.m_pointStyle.m_fHeight / 2.0f);
                                // Flag shapes are shifted right by half the width plus 0.5 and up
                                // by half the height; the same example then starts at (49.5, 31).
                                float cx2 = cursor.m_pointStyle.m_fWidth / 2.0f + 0.5f;
                                trackPtRect = new RectangleF(
                                    trackPt.X - cursor.m_pointStyle.m_fWidth / 2.0f - wh + cx2, 
                                    trackPt.Y - cursor.m_pointStyle.m_fHeight / 2.0f - wh + cy2, 
                                    cursor.m_pointStyle.m_fWidth + 2.0f * wh, 
                                    cursor.m_pointStyle.m_fHeight + 2.0f * wh);
                            }
                            else
                            {
                                trackPtRect = new RectangleF(
                                    trackPt.X - cursor.m_pointStyle.m_fWidth / 2.0f - wh, 
                                    trackPt.Y - cursor.m_pointStyle.m_fHeight / 2.0f - wh, 
                                    cursor.m_pointStyle.m_fWidth + 2.0f * wh, 
                                    cursor.m_pointStyle.m_fHeight + 2.0f * wh);
                            }
                            cursor.m_listTrackPointRectangles.Add(trackPtRect);
                        }
                    }
                }
            }
        }

        // Find Y coordinate of cursor track position. 
        private void SolveCursorTrackY(HighLowSeriesBase hlSeries, ref float xCoord, LineSeriesCoordinateSolveResult intersectStatusInput, bool handleSinglePoint, ref float yCoordBottomInt, ref float yCoordTopInt)
        {
            AxisX ownerX = hlSeries.m_ownerAxisX_NotSerializable;
            AxisY ownerY = hlSeries.m_ownerAxisY_NotSerializable;

            if (handleSinglePoint)
            {
                float x1 = (float)intersectStatusInput.NearestX;
                float x2 = (float)intersectStatusInput.NearestX;
                // Exact hit on the single point: its own coordinates are used and xCoord is left
                // as it is.
                if (xCoord == intersectStatusInput.NearestX)
                {
                    // Directly on top, no interpolation.
                    yCoordBottomInt = intersectStatusInput.CoordBottom;
                    yCoordTopInt = (float)intersectStatusInput.CoordTop;
                    return;
                }

                // Check mouse coordinate direction, inside the boundary of the two coordinates? etc. 
                bool directionLeft = (intersectStatusInput.NearestX < xCoord && ownerX.m_bReversed != false) || (xCoord < intersectStatusInput.NearestX && ownerX.m_bReversed == false);
                double xVal, yLow, yHigh;
                float yBottom1, yTop1;
                float yBottom2, yTop2;
                if (directionLeft)
                {
                    int indexNext = intersectStatusInput.MinIndex - 1;  //Expect point at left hand of mouse X

                    // No earlier point exists, so the result falls back to the found point and
                    // xCoord moves onto it.
                    if (indexNext < 0)
                    {
                        xCoord = (float)intersectStatusInput.NearestX;    // setting zero width hitarea
                        yCoordBottomInt = intersectStatusInput.CoordBottom;
                        yCoordTopInt = (float)intersectStatusInput.CoordTop;
                        return;
                    }

                    // The test keeps indexNext + 1 a valid index before both reads.
                    if (indexNext < hlSeries.PointCount - 1)
                    {
                        GetHighLowPointValues(hlSeries, indexNext, out xVal, out yLow, out yHigh);

                        x1 = (float)ownerX.ValueToCoord(xVal);
                        yBottom1 = (float)ownerY.ValueToCoord(yLow);
                        yTop1 = (float)ownerY.ValueToCoord(yHigh);
                        GetHighLowPointValues(hlSeries, indexNext + 1, out xVal, out yLow, out yHigh);

                        x2 = (float)ownerX.ValueToCoord(xVal);
                        yBottom2 = (float)ownerY.ValueToCoord(yLow);
                        yTop2 = (float)ownerY.ValueToCoord(yHigh);    

                        // Bottom
                        float dx1 = x2 - x1;
                        float dy1 = yBottom2 - yBottom1;
                        // Linear interpolation along the segment between the two neighbours.
                        // Example: x1 100, x2 120, bottoms 50 and 70, xCoord 105 give 50 + 5 / 20
                        // * 20 = 55; the top uses the same fraction.
                        yCoordBottomInt = yBottom1 + (xCoord - x1) / dx1 * dy1;

                        // Top
                        dy1 = yTop2 - yTop1;
                        yCoordTopInt = yTop1 + (xCoord - x1) / dx1 * dy1;
                    }
                    else
                    {
                        // No segment starts here, so the found point's own coordinates are used
                        // and xCoord moves onto it.
                        xCoord = (float)intersectStatusInput.NearestX;    // setting zero width hitarea
                        yCoordBottomInt = intersectStatusInput.CoordBottom;
                        yCoordTopInt = (float)intersectStatusInput.CoordTop;
                    }
                }
                else
                {
                    // Otherwise the segment runs from the found point to the next one; if the
                    // found point is the last, nothing is written and the refs keep the values the
                    // caller passed in.
                    int prevIndex = intersectStatusInput.MinIndex;

                    if (prevIndex < hlSeries.PointCount - 1)
                    {
                        GetHighLowPointValues(hlSeries, prevIndex, out xVal, out yLow, out yHigh);

                        x1 = (float)ownerX.ValueToCoord(xVal);
                        yBottom1 = (float)ownerY.ValueToCoord(yLow);
                        yTop1 = (float)ownerY.ValueToCoord(yHigh);
                        GetHighLowPointValues(hlSeries, prevIndex + 1, out xVal, out yLow, out yHigh);

                        x2 = (float)ownerX.ValueToCoord(xVal);
                        yBottom2 = (float)ownerY.ValueToCoord(yLow);
                        yTop2 = (float)ownerY.ValueToCoord(yHigh);

                        // Bottom
                        float dx1 = x2 - x1;
                        float dy1 = yBottom2 - yBottom1;
                        yCoordBottomInt = yBottom1 + (xCoord - x1) / dx1 * dy1;

                        // Top
                        dy1 = yTop2 - yTop1;
                        yCoordTopInt = yTop1 + (xCoord - x1) / dx1 * dy1;
                    }
                }
            }
            else
            {
                // Non-single case: xCoord moves to NearestX, which the line-series overload does
                // not do.
                xCoord = (float)intersectStatusInput.NearestX;
                yCoordBottomInt = intersectStatusInput.CoordBottom;
                yCoordTopInt = (float)intersectStatusInput.CoordTop;
            }
        }

        /// <summary>
        /// Reads one point's X, low and high values directly from m_aPoints; callers keep
        /// pointIndex within range.
        /// </summary>
        private void GetHighLowPointValues(HighLowSeriesBase hlSeries, int pointIndex, out double xValue, out double yLow, out double high)
        {
            xValue = hlSeries.m_aPoints[pointIndex].X;
            yLow = hlSeries.m_aPoints[pointIndex].YLow;
            high = hlSeries.m_aPoints[pointIndex].YHigh;
        }

        // Find Y coordinate of cursor track position. 
        private int SolveCursorTrackY(PointLineSeriesBase series, ref float xCoord, LineSeriesCoordinateSolveResult intersectStatusInput, bool handleSinglePoint)
        {
            AxisX ownerX = series.m_ownerAxisX_NotSerializable;
            AxisY ownerY = series.m_ownerAxisY_NotSerializable;

            int yCoord = 0;
            if (handleSinglePoint)
            {
                float x1 = (float)intersectStatusInput.NearestX;
                float x2 = (float)intersectStatusInput.NearestX;
                if (xCoord == intersectStatusInput.NearestX)
                {
                    // Directly on top, no interpolation.
                    xCoord = (float)intersectStatusInput.NearestX;
                    yCoord = MathRoutines.RoundToInt((intersectStatusInput.CoordTop + intersectStatusInput.CoordBottom) / 2.0f);
                    return yCoord;
                }

                // Check mouse coordinate direction, inside the boundary of the two coordinates? etc. 
                bool directionLeft = (intersectStatusInput.NearestX < xCoord && ownerX.m_bReversed != false) || (xCoord < intersectStatusInput.NearestX && ownerX.m_bReversed == false);
                if (directionLeft)
                {
                    int indexNext = intersectStatusInput.MinIndex - 1;  //Expect point at left hand of mouse X

                    // No earlier point exists, so the row falls back to the found point's midpoint
                    // and xCoord moves onto it.
                    if (indexNext < 0)
                    {
                        xCoord = (float)intersectStatusInput.NearestX;    // setting zero width hitarea
                        yCoord = MathRoutines.RoundToInt((intersectStatusInput.CoordTop + intersectStatusInput.CoordBottom) / 2.0f);
                        return yCoord;
                    }

                    if (indexNext < series.PointCount - 1)
                    {
                        // XPC supplies the two neighbouring data points, which are then mapped
                        // through the owners' ValueToCoord.
                        PointDouble2D pt1 = XPC(series, indexNext);
                        PointDouble2D pt2 = XPC(series, indexNext + 1);

                        x1 = (float)ownerX.ValueToCoord(pt1.X);
                        x2 = (float)ownerX.ValueToCoord(pt2.X);
                        float y1 = (float)ownerY.ValueToCoord(pt1.Y);
                        float y2 = (float)ownerY.ValueToCoord(pt2.Y);
                        float dx1 = x2 - x1;
                        float dy1 = y2 - y1;
                        // Interpolated row, truncated by the int cast rather than rounded.
                        // Example: x1 100, x2 110, y1 200, y2 180, xCoord 104 give 200 + 0.4 * -20
                        // = 192.
                        yCoord = (int)(y1 + (xCoord - x1) / dx1 * dy1);
                    }
                    else
                    {
                        // Fallback to the found point's midpoint when no segment starts at
                        // indexNext.
                        xCoord = (float)intersectStatusInput.NearestX;    // setting zero width hitarea
                        yCoord = MathRoutines.RoundToInt((intersectStatusInput.CoordTop + intersectStatusInput.CoordBottom) / 2.0f);
                    }
                }
                else
                {
                    int prevIndex = intersectStatusInput.MinIndex;

                    // The segment runs from the found point to the next one; if the found point is
                    // the last, yCoord keeps its initial 0.
                    if (prevIndex < series.PointCount - 1)
                    {
                        PointDouble2D pt1 = XPC(series, prevIndex);
                        PointDouble2D pt2 = XPC(series, prevIndex + 1);

                        x1 = (float)ownerX.ValueToCoord(pt1.X);
                        x2 = (float)ownerX.ValueToCoord(pt2.X);
                        float y1 = (float)ownerY.ValueToCoord(pt1.Y);
                        float y2 = (float)ownerY.ValueToCoord(pt2.Y);
                        float dx1 = x2 - x1;
                        float dy1 = y2 - y1;
                        yCoord = (int)(y1 + (xCoord - x1) / dx1 * dy1);
                    }
                }
            }
            else
            {
                // Non-single case leaves xCoord unchanged, so only snapping in the caller moves
                // the marker's X.
                yCoord = MathRoutines.RoundToInt((intersectStatusInput.CoordTop + intersectStatusInput.CoordBottom) / 2.0f);
            }

            return yCoord;
        }
    }
}
