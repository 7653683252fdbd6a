/*
 * Builds the pixel geometry for minor grid lines and then draws the line-series cursors of the XY
 * view. KKD and LKD turn an axis's major-division values into pairs of endpoints. KKD spaces minor
 * lines evenly between majors, and LKD steps past the first and last major by a factor given as
 * dValue. MKD takes such endpoint pairs and cuts each line into short pieces to form a dash, dot,
 * dash-dot or small-dot pattern, or leaves one solid piece. NKD walks the cursor list for one X
 * axis and one layer (behind or in front). It places each cursor's vertical line, optionally
 * tracks series values to draw hair-cross bars or tracking points, and rebuilds the cursor's list
 * of track-point rectangles.
 */
namespace Arction.Wpf.SemibindableCharting
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using Arction.RenderingDefinitions;
    using Arction.RenderingEngine;
    using Arction.Wpf.SemibindableCharting.Axes;
    using Arction.Wpf.SemibindableCharting.SeriesXY;
    using Arction.Wpf.SemibindableCharting.Views.ViewXY;

    public sealed partial class LightningChartUltimate
    {
        /// <summary>
        /// Returns minor grid lines as consecutive point pairs: point 2k is one end of line k and
        /// point 2k+1 the other. fMinX/fMaxX give the fixed span across the axis, and fMinY/fMaxY
        /// give the pixel range along it that edge lines must stay inside. Returns null when
        /// d2Values is empty; otherwise the array is trimmed to the lines actually produced.
        /// </summary>
        private PointFloat[] KKD(double[] d2Values, AxisXYBase axis, double dDpiX,
                                    double dViewPortRectAbsoluteWidth,
                                    double dViewPortRectAbsoluteHeight,
                                    double dScale, float fMinX, float fMaxX,
                                    float fMinY, float fMaxY)
        {
            // The AxisX cast is stored in axisY and the AxisY cast in axisX. When axisY is
            // non-null the lines are vertical (pixel in X); otherwise they are horizontal through
            // axisX.
            AxisX axisY = axis as AxisX;
            AxisY axisX = axis as AxisY;

            // Only the bounds used in the edge filters are swapped for a reversed axis; the pixel
            // conversions further down still receive the unswapped fOrigMinY/fOrigMaxY.
            bool bReversed = axis.m_bReversed;
            float fOrigMinY = fMinY;
            float fOrigMaxY = fMaxY;
            float fSwap;
            if (bReversed)
            {
                fSwap = fMinY;
                fMinY = fMaxY;
                fMaxY = fSwap;
            }

            int iDivCount = axis.m_iMinorDivCount;
            int iValueCount = d2Values.Length;
            // No major values means no reference point to divide from, so the caller gets null
            // rather than an empty array.
            if (iValueCount == 0) return null;

            // Upper bound on lines: (n-1) intervals plus two edge ranges, each with up to
            // iDivCount lines. For 3 values and 5 divisions this gives 20 lines (40 points), while
            // at most 4+4+4+4 = 16 are written.
            int iLineCount = (iValueCount - 1) * iDivCount + 2 * iDivCount;

            PointFloat[] rectPoints = new PointFloat[2 * iLineCount];

            int iRectIndex = 0;

            double x2 = d2Values[0];
            double x3 = x2 + axis.m_dMajorDivMagnitude;
            if (1 < iValueCount) x3 = d2Values[1];
            double dMinorDivMag = (x3 - x2) / iDivCount;

            float x;

            //Calculate lines into between major divisions.
            for (int i = 0; i < iValueCount - 1; i++)
            {
                x2 = d2Values[i];
                x3 = d2Values[i + 1];
                dMinorDivMag = (x3 - x2) / iDivCount;
                // j starts at 1 and stops before iDivCount, so the major positions themselves are
                // skipped and each interval gets iDivCount-1 lines. For majors 0 and 10 with 5
                // divisions, lines go at 2, 4, 6 and 8.
                for (int j = 1; j < iDivCount; j++)
                {
                    double value = x2 + dMinorDivMag * j;

                    if (axisY != null)
                    {
                        // The pixel is rounded to a whole number before it is stored, so grid
                        // lines fall on pixel boundaries.
                        x = MathRoutines.RoundToInt((float)axisY.ERC(dDpiX, 0d, 0d, value, dViewPortRectAbsoluteHeight, dScale, fOrigMinY, fOrigMaxY));
                        rectPoints[iRectIndex].X = x;
                        rectPoints[iRectIndex].Y = fMinX;
                        rectPoints[iRectIndex + 1].X = x;
                        rectPoints[iRectIndex + 1].Y = fMaxX;
                    }
                    else
                    {
                        x = MathRoutines.RoundToInt(axisX.DRC(value));
                        rectPoints[iRectIndex].X = fMinX;
                        rectPoints[iRectIndex].Y = x;
                        rectPoints[iRectIndex + 1].X = fMaxX;
                        rectPoints[iRectIndex + 1].Y = x;
                    }
                    iRectIndex = iRectIndex + 2;
                }
            }

            // Edge lines reuse the spacing of the first interval. With a single major value, the
            // axis's major division magnitude stands in for the missing second value.
            x2 = d2Values[0];
            x3 = x2 + axis.m_dMajorDivMagnitude;
            if (1 < iValueCount) x3 = d2Values[1];
            dMinorDivMag = (x3 - x2) / iDivCount;
            //Draw lines to min range edge.
            for (int i2 = 1; i2 < iDivCount; i2++)
            {
                double value = x2 - dMinorDivMag * i2;
                float pixelVal;

                if (axisY != null)
                {
                    pixelVal = MathRoutines.RoundToInt((float)axisY.ERC(dDpiX, 0d, 0d, value, dViewPortRectAbsoluteHeight, dScale, fOrigMinY, fOrigMaxY));
                    // Lines stepping below the first major are kept only while they stay on the
                    // min side of the plot range. With a reversed axis fMinY now holds the
                    // original maximum, so the comparison flips.
                    if ((fMinY <= pixelVal && !bReversed) || (pixelVal <= fMinY && bReversed))
                    {
                        rectPoints[iRectIndex].X = pixelVal;
                        rectPoints[iRectIndex].Y = fMinX;
                        rectPoints[iRectIndex + 1].X = pixelVal;
                        rectPoints[iRectIndex + 1].Y = fMaxX;
                        iRectIndex = iRectIndex + 2;
                    }
                }
                else
                {
                    pixelVal = MathRoutines.RoundToInt(axisX.DRC(value));
                    // For the vertical axis, lower values lie at larger pixel Y, so min-edge lines
                    // must not go past fMaxY (or, when reversed, must be at or beyond it).
                    if ((pixelVal <= fMaxY && !bReversed) || (pixelVal >= fMaxY && bReversed))
                    {
                        rectPoints[iRectIndex].X = fMinX;
                        rectPoints[iRectIndex].Y = pixelVal;
                        rectPoints[iRectIndex + 1].X = fMaxX;
                        rectPoints[iRectIndex + 1].Y = pixelVal;
                        iRectIndex = iRectIndex + 2;
                    }
                }

            }

            //Draw lines to max range edge.
            double max = d2Values[iValueCount - 1];
            for (int i3 = 1; i3 < iDivCount; i3++)
            {
                double value = max + dMinorDivMag * i3;
                float pixelVal;

                if (axisY != null)
                {
                    pixelVal = MathRoutines.RoundToInt((float)axisY.ERC(dDpiX, 0d, 0d, value, dViewPortRectAbsoluteHeight, dScale, fOrigMinY, fOrigMaxY));

                    // The mirror of the min-edge test: lines above the last major are kept only up
                    // to the far end of the pixel range.
                    if ((pixelVal <= fMaxY && !bReversed) || (fMaxY <= pixelVal && bReversed))
                    {
                        rectPoints[iRectIndex].X = pixelVal;
                        rectPoints[iRectIndex].Y = fMinX;
                        rectPoints[iRectIndex + 1].X = pixelVal;
                        rectPoints[iRectIndex + 1].Y = fMaxX;
                        iRectIndex = iRectIndex + 2;
                    }
                }
                else
                {
                    pixelVal = MathRoutines.RoundToInt(axisX.DRC(value));
                    if ((fMinY <= pixelVal && !bReversed) || (pixelVal <= fMinY && bReversed))
                    {
                        rectPoints[iRectIndex].X = fMinX;
                        rectPoints[iRectIndex].Y = pixelVal;
                        rectPoints[iRectIndex + 1].X = fMaxX;
                        rectPoints[iRectIndex + 1].Y = pixelVal;
                        iRectIndex = iRectIndex + 2;
                    }
                }
            }
            // Edge lines rejected by the range tests leave unused slots, so the array is shrunk to
            // exactly iRectIndex points before it is returned.
            Double dEmptyCount = (iLineCount * 2) - iRectIndex;
            if (dEmptyCount > 0) Array.Resize(ref rectPoints, iRectIndex);

            return rectPoints;
        }

        /// <summary>
        /// Produces minor grid lines as point pairs, like KKD, but from explicit major values plus
        /// a ratio dValue for the ranges beyond the first and last major. The number of majors
        /// comes from points.Length / 2, so values must hold at least that many entries. Returns
        /// null when points is empty.
        /// </summary>
        private PointFloat[] LKD(PointFloat[] points,
                                     double[] values,
                                     bool bX,
                                     int iDivCount,
                                     float fMinX,
                                     float fMaxX,
                                     float fMinY,
                                     float fMaxY,
                                     bool bReversed,
                                     double dValue,
                                     AxisBase axis)
        {
            int pointCount = points.Length / 2;
            if (pointCount == 0) return null;

            // Here each interval and each edge range yields up to iDivCount lines (the major
            // itself included), so this count is the exact maximum: (pointCount+1) * iDivCount.
            int lineCount = (pointCount - 1) * iDivCount + 2 * iDivCount;

            PointFloat[] rectPoints = new PointFloat[2 * lineCount];

            int lineCounter = 0;

            float y;
            double valLeft, valueRight;
            AxisX x_axis = null;
            AxisY y_axis = null;

            // bX selects vertical lines converted by an AxisX, or horizontal lines converted by an
            // AxisY; only the matching cast is kept.
            if (bX)
            {
                x_axis = axis as AxisX;
            }
            else
            {
                y_axis = axis as AxisY;
            }

            //Calculate lines between the values.
            for (int i1 = 0; i1 < pointCount - 1; i1++)
            {
                // The step is the interval divided evenly. Because i2 starts at 0, the first line
                // of each interval sits on the major value itself: majors 1 and 10 with 9
                // divisions give lines at 1, 2, …, 9.
                valLeft = (values[i1 + 1] - values[i1]) / iDivCount;
                valueRight = values[i1];

                if (bX)
                {
                    for (int i2 = 0; i2 < iDivCount; i2++)
                    {
                        float pixelCoord = x_axis.DRC(valueRight, false);
                        rectPoints[lineCounter].X = pixelCoord;
                        rectPoints[lineCounter].Y = fMinX;
                        rectPoints[lineCounter + 1].X = pixelCoord;
                        rectPoints[lineCounter + 1].Y = fMaxX;
                        lineCounter += 2;
                        valueRight = valueRight + valLeft;
                    }

                }
                else
                {
                    for (int i2 = 0; i2 < iDivCount; i2++)
                    {
                        // APC receives the pixel start fMinY and the pixel span fMaxY - fMinY.
                        y = y_axis.APC(valueRight, fMinY, fMaxY - fMinY);
                        rectPoints[lineCounter].X = fMinX;
                        rectPoints[lineCounter].Y = y;
                        rectPoints[lineCounter + 1].X = fMaxX;
                        rectPoints[lineCounter + 1].Y = y;
                        lineCounter += 2;
                        valueRight = valueRight + valLeft;
                    }
                }
            }


            //Calculate lines to min range edge.
            valueRight = values[0];
            // The range below the first major runs down to values[0]/dValue. For values[0] = 10
            // and dValue = 10, the step is (10 - 1)/9 = 1 with 9 divisions, giving lines at 10, 9,
            // …, 2.
            valLeft = (values[0] - (values[0] / dValue)) / iDivCount;
            float pixelCoord1;
            float y1;
            for (int i2 = 0; i2 < iDivCount; i2++)
            {
                if (bX)
                {
                    pixelCoord1 = x_axis.DRC(valueRight, false);
                    // Keeps only lines still inside the pixel range on the min side; which bound
                    // applies depends on bReversed, and no swap is done here.
                    if ((pixelCoord1 <= fMaxY && bReversed) || (pixelCoord1 >= fMinY && !bReversed))
                    {
                        rectPoints[lineCounter].X = pixelCoord1;
                        rectPoints[lineCounter].Y = fMinX;
                        rectPoints[lineCounter + 1].X = pixelCoord1;
                        rectPoints[lineCounter + 1].Y = fMaxX;
                        lineCounter += 2;
                    }
                }
                else
                {
                    y1 = y_axis.APC(valueRight, fMinY, fMaxY - fMinY);
                    if ((y1 <= fMaxY && !bReversed) || (y1 >= fMinY && bReversed))
                    {
                        rectPoints[lineCounter].X = fMinX;
                        rectPoints[lineCounter].Y = y1;
                        rectPoints[lineCounter + 1].X = fMaxX;
                        rectPoints[lineCounter + 1].Y = y1;
                        lineCounter = lineCounter + 2;
                    }
                }

                // The value moves downward, away from the first major, on each pass.
                valueRight = valueRight - valLeft;
            }

            //Calculate lines to max range edge.
            valueRight = values[pointCount - 1];
            // The range above the last major runs up to values[last] * dValue. For 100 and dValue
            // = 10 with 9 divisions, the step is (1000 - 100)/9 = 100, giving lines at 100, 200,
            // …, 900.
            valLeft = ((values[pointCount - 1] * dValue) - values[pointCount - 1]) / iDivCount;


            for (int i2 = 0; i2 < iDivCount; i2++)
            {
                if (bX)
                {
                    pixelCoord1 = x_axis.DRC(valueRight, false);
                    if ((pixelCoord1 >= fMinY && bReversed) || (pixelCoord1 <= fMaxY && !bReversed))
                    {
                        rectPoints[lineCounter].X = pixelCoord1;
                        rectPoints[lineCounter].Y = fMinX;
                        rectPoints[lineCounter + 1].X = pixelCoord1;
                        rectPoints[lineCounter + 1].Y = fMaxX;
                        lineCounter = lineCounter + 2;
                    }

                }
                else
                {
                    y1 = y_axis.APC(valueRight, fMinY, fMaxY - fMinY);
                    if ((y1 >= fMinY && !bReversed) || (y1 <= fMaxY && bReversed))
                    {
                        rectPoints[lineCounter].X = fMinX;
                        rectPoints[lineCounter].Y = y1;
                        rectPoints[lineCounter + 1].X = fMaxX;
                        rectPoints[lineCounter + 1].Y = y1;
                        lineCounter = lineCounter + 2;
                    }
                }
                valueRight = valueRight + valLeft;
            }
            // Filtered edge lines leave the tail unused, so the array is cut to lineCounter
            // points.
            Double dEmptyCount = (lineCount * 2) - lineCounter;
            if (dEmptyCount > 0) Array.Resize(ref rectPoints, lineCounter);
            return rectPoints;
        }

        /// <summary>
        /// Converts grid lines into the short pieces of a line pattern and returns them as point
        /// pairs. Only the first point of each input pair is read, for the fixed X (when bX) or
        /// fixed Y of its line. The line then spans between the view margins. Returns null when
        /// points is null, when KS or JS is not positive, or when the result would be empty.
        /// </summary>
        private PointFloat[] MKD(PointFloat[] points, bool bX,
                                     GridOptions gridOptions)
        {
            if (points == null || KS <= 0 || JS <= 0) return null;

            int cnt = points.Length;


            float fMinPoint = 0.0f;
            float fMaxPoint = 0.0f;

            if (bX)
            {
                // With bX the pieces run down the plot from the top margin to JS minus the bottom
                // margin; otherwise across from the left margin to KS minus the right margin.
                fMinPoint = m_viewXY.m_iMarginTop;
                fMaxPoint = JS - m_viewXY.m_iMarginBottom;
            }
            else
            {
                fMinPoint = m_viewXY.m_iMarginLeft;
                fMaxPoint = KS - m_viewXY.m_iMarginRight;
            }


            // Each pattern repeats every segmentSize pixels. pixelOffets holds, for each visible
            // piece in a segment, its start and end offsets from the segment start.
            int iLinesPerSeg = 1;
            int segmentSize = 5;
            int iSegmentCount = 1;
            float[] pixelOffets;

            // Dash: a 5·scale segment with one piece covering its first half. For a 100-pixel span
            // and scale 1, that is 20 segments.
            if (gridOptions.m_enumPattern == LinePattern.Dash)
            {
                iLinesPerSeg = 1;
                segmentSize = segmentSize * gridOptions.m_iPatternScale;
                iSegmentCount = (int)Math.Ceiling((fMaxPoint - fMinPoint) / segmentSize);
                pixelOffets = new float[iLinesPerSeg * 2];
                pixelOffets[0] = 0.0f;
                pixelOffets[1] = 0.5f * segmentSize;
            }
            else if (gridOptions.m_enumPattern == LinePattern.Dot)
            {
                // Dot: a 4·scale segment with one piece covering the first fifth.
                iLinesPerSeg = 1;
                segmentSize = 4;
                segmentSize = segmentSize * gridOptions.m_iPatternScale;
                iSegmentCount = (int)Math.Ceiling((fMaxPoint - fMinPoint) / segmentSize);
                pixelOffets = new float[iLinesPerSeg * 2];
                pixelOffets[0] = 0.0f;
                pixelOffets[1] = 0.2f * segmentSize;
            }
            else if (gridOptions.m_enumPattern == LinePattern.DashDot)
            {
                // Dash-dot: a 5·scale segment with two pieces, 0–0.4 and 0.65–0.75 of the segment.
                iLinesPerSeg = 2;
                segmentSize = segmentSize * gridOptions.m_iPatternScale;
                iSegmentCount = (int)Math.Ceiling((fMaxPoint - fMinPoint) / segmentSize);
                pixelOffets = new float[iLinesPerSeg * 2];
                pixelOffets[0] = 0.0f;
                pixelOffets[1] = 0.4f * segmentSize;
                pixelOffets[2] = 0.65f * segmentSize;
                pixelOffets[3] = 0.75f * segmentSize;

            }
            else if (gridOptions.m_enumPattern == LinePattern.SmallDot)
            {
                // Small dot: a 2·scale segment with one piece covering its first half.
                iLinesPerSeg = 1;
                segmentSize = 2;
                segmentSize = segmentSize * gridOptions.m_iPatternScale;
                iSegmentCount = (int)Math.Ceiling((fMaxPoint - fMinPoint) / segmentSize);
                pixelOffets = new float[iLinesPerSeg * 2];
                pixelOffets[0] = 0.0f;
                pixelOffets[1] = 0.5f * segmentSize;
            }
            else
            {
                // Any other pattern is drawn as a single solid piece over the whole span.
                iLinesPerSeg = 1;
                iSegmentCount = 1;
                pixelOffets = new float[iLinesPerSeg * 2];
                pixelOffets[0] = 0.0f;
                pixelOffets[1] = fMaxPoint - fMinPoint;
            }

            // The segment count is rounded up with Math.Ceiling, so the last segment can reach
            // past fMaxPoint.
            int iLinesPerMainDiv = iSegmentCount * iLinesPerSeg;

            int iMainDivCount = cnt / 2;

            PointFloat[] rectPoints = null;


            //Calculate lines into between the values.
            if (iMainDivCount != 0 && iMainDivCount * iLinesPerMainDiv * 2 > 0)
            {
                // Two points per piece, iLinesPerMainDiv pieces per grid line, one grid line per
                // input pair.
                rectPoints = new PointFloat[iMainDivCount * iLinesPerMainDiv * 2];
                int count = 0;
                // Stepping by 2 visits one point per input pair.
                for (int i1 = 0; i1 < cnt; i1 += 2)
                {
                    for (int i2 = 0; i2 < iSegmentCount; i2++)
                    {
                        for (int i3 = 0; i3 < iLinesPerSeg * 2; i3++)
                        {
                            if (bX)
                            {
                                rectPoints[count].X = points[i1].X;
                                // Position = span start + segment index · segmentSize + rounded
                                // offset. For Dash at scale 1 with fMinPoint 10, segment 3 yields
                                // points at 25 and 25 + 2.5 before rounding.
                                rectPoints[count++].Y = fMinPoint + i2 * segmentSize + (float)ChartTools.RoundToNearestInterval(pixelOffets[i3],1.0d); 
                            }
                            else
                            {
                                rectPoints[count].X = fMinPoint + i2 * segmentSize + (float)ChartTools.RoundToNearestInterval(pixelOffets[i3],1.0d);
                                rectPoints[count++].Y = points[i1].Y;
                            }
                        }
                    }
                }
            }
            return rectPoints;
        }

        /// <summary>
        /// Draws every cursor in m_viewXY.m_listCursors whose m_bBehind equals bBehind and whose
        /// axis is axisX. The cursor's vertical line is drawn, and for tracking styles also
        /// hair-cross bars or track points on the series. Afterwards the cursor's
        /// m_listTrackPointRectangles is rebuilt from the points gathered.
        /// </summary>
        private void NKD(AxisX axisX, double dDpiX, double dScale, bool bBehind,int iCounter)
        {
            int count = m_viewXY.m_listCursors != null ? m_viewXY.m_listCursors.Count : 0;
            if (count < 1) return;

            IRenderingEngine rd = m_rd;
            // Anti-aliasing is switched off for the whole pass. The point-drawing blocks below
            // change it only for the points and then set it back to the value found.
            rd.EnableAntiAlias(false);

            // Cursors are visited from last to first.
            for (int i = count - 1; i >= 0; i--)
            {
                LineSeriesCursor cursor = m_viewXY.m_listCursors[i];

                if (cursor.m_bBehind == bBehind)
                {
                    // XDC is invoked whenever F or H is still null, before anything else is read
                    // from the cursor.
                    if (cursor.F == null || cursor.H == null) cursor.XDC(m_viewXY);
                    // MB is filled from the X-axis list only when it is unset and
                    // m_iAssignXAxisIndex is a valid index into m_listXAxes. An index out of range
                    // leaves MB null, and the cursor is then not drawn.
                    if (cursor.MB == null) if (cursor.m_iAssignXAxisIndex >= 0) if (cursor.m_iAssignXAxisIndex < (m_viewXY.m_listXAxes != null ? m_viewXY.m_listXAxes.Count : 0)) cursor.MB = m_viewXY.m_listXAxes[cursor.m_iAssignXAxisIndex];

                    List<PointInt> list = new List<PointInt>();

                    // Cursors that are hidden or belong to another axis skip drawing, but still
                    // reach the block below that clears their track-point rectangles.
                    if (cursor.Visible && cursor.MB == axisX )
                    {
                        float fCoordX = 0.0f;
                        float p1 = 0.0f;
                        if (cursor.LB)
                        {
                            p1 = cursor.MB.DRC(cursor.m_dXValue, dDpiX, dScale);
                        }
                        else
                        {
                            p1 = axisX.DRC(cursor.m_dXValue, dDpiX, dScale);
                        }
                        fCoordX = p1;

                        // When ChartTools.JB accepts p1 and BRC(iCounter) holds, the position is
                        // checked against a scale break. If ASC returns one, p1 moves to whichever
                        // break edge is closer. For a break 10–20 and cursor value 12, the
                        // distances are 2 and 8, so the begin edge is used.
                        if (ChartTools.JB(p1) && cursor.MB.BRC(iCounter))
                        {
                            ScaleBreak sb = cursor.MB.ASC(cursor.m_dXValue);
                            if (sb != null)
                            {
                                if (Math.Abs(sb.m_dBegin - cursor.m_dXValue) < Math.Abs(sb.m_dEnd - cursor.m_dXValue))
                                    p1 = cursor.MB.DRC(sb.m_dBegin, false);
                                else p1 = cursor.MB.DRC(sb.m_dEnd, false);
                            }
                        }
                        // The continue skips everything after it for this cursor, including the
                        // rectangle clearing, so a cursor outside the left/right margins keeps its
                        // previous track rectangles.
                        if (ChartTools.JB(p1) || p1 < m_viewXY.m_iMarginLeft || p1 > KS - m_viewXY.m_iMarginRight) continue;


                        // Series tracking runs for the hair-cross and point-tracking styles and
                        // for snapping. For other styles, list stays empty.
                        if (cursor.m_enumStyle == CursorStyle.HairCrossTracking || cursor.m_enumStyle == CursorStyle.PointTracking || cursor.m_bSnapToPoints)
                        {
                            IList<PointLineSeriesBase> seriesList = m_viewXY.GetAllLineSeries();
                            RectangleF oldClip = m_rd.GetClipRect();
                            // Hair-cross bars and points are clipped to ADC while tracking. The
                            // previous clip is restored at the end of the block.
                            m_rd.SetClipRect((RectangleF)m_viewXY.ADC);

                            bool bNearestValueFound = false;
                            double dNearestValue = 0.0;
                            double dRef = cursor.m_dXValue;
                            double dMinDist = 0.0;
                            foreach (PointLineSeriesBase series in seriesList)
                            {
                                // Only visible series with cursor tracking enabled that use this
                                // same X axis are considered.
                                if (series.m_bVisible == false || series.m_bEnableCursorTracking == false || series.MB != axisX)
                                    continue;

                                if (series is FreeformPointLineSeries == false)
                                {
                                    // fCoordX keeps the pixel from before any scale-break
                                    // adjustment, while fSourceXPixelCoord starts from the
                                    // adjusted p1. OKD receives both, together with the
                                    // track-point list and the refs used for the nearest-value
                                    // search.
                                    LineSeriesCoordinateSolveResult solveCoordinatesAtXCoord = series.SolveYCoordAtXCoord(fCoordX, false);
                                    float fSourceXPixelCoord = p1;
                                    OKD(axisX, dDpiX, dScale, cursor, list, ref bNearestValueFound, ref dNearestValue, dRef, ref dMinDist, series, ref fSourceXPixelCoord, ref solveCoordinatesAtXCoord, true);

                                }
                            }

                            // After all line series have been searched, the cursor value is
                            // updated only when a nearest value was found and it differs from the
                            // current value.
                            if (bNearestValueFound && dNearestValue != dRef)
                            {
                                cursor.APE(dNearestValue);
                                // XS is used as the lock object for the CPE call, and the call is
                                // skipped when XS is null.
                                if (XS != null)
                                    lock (XS)
                                        cursor.CPE(XS, dNearestValue);
                            }

                            // High-low series are handled here directly instead of through OKD,
                            // and they do not take part in the nearest-value search above.
                            IList<HighLowSeriesBase> highLowSeriesList = m_viewXY.GetAllHighLowSeries();
                            foreach (HighLowSeriesBase series in highLowSeriesList)
                            {
                                if (series.m_bVisible == false || series.m_bEnableCursorTracking == false || series.MB != axisX)
                                    continue;

                                float fSourceXPixelCoord = p1;
                                LineSeriesCoordinateSolveResult solveCoordinatesAtXCoord = series.SolveYCoordAtXCoord(fCoordX, false);

                                // Series for which no coordinate can be solved at this X are
                                // skipped.
                                if (solveCoordinatesAtXCoord.SolveStatus != LineSeriesCoordinate.Ok)
                                    continue;

                                bool bOneValue = false;
                               
                                // With snapping, the track X moves to the nearest data point.
                                // Without it, a solve that covers a single point sets bOneValue,
                                // and the low/high pixels from PKD are used instead of the
                                // interpolated top and bottom.
                                if (cursor.m_bSnapToPoints == true)
                                    fSourceXPixelCoord = (float)solveCoordinatesAtXCoord.NearestX;
                                else
                                {
                                    if (solveCoordinatesAtXCoord.PointCount == 1)
                                        bOneValue = true;
                                }

                                float fSourceHighPoint = 0.0f;
                                float fSourceLowPoint = 0.0f;
                                
                                // PKD fills fSourceLowPoint and fSourceHighPoint and may change
                                // fSourceXPixelCoord through its ref parameter.
                                PKD(series, ref fSourceXPixelCoord, solveCoordinatesAtXCoord, bOneValue, ref fSourceLowPoint, ref fSourceHighPoint, dDpiX, dScale);




                                // Thin hair-crosses are always 1 pixel wide; otherwise the
                                // cursor's line width is used, and the bar is centred on the
                                // coordinate by shifting it up half the width.
                                if (cursor.m_enumStyle == CursorStyle.HairCrossTracking)
                                {
                                    float width = 1.0f;
                                    float fSegCoord = 0.0f;
                                    if (cursor.m_bThinHairCross)
                                    {
                                        width = 1.0f;
                                    }
                                    else
                                    {
                                        width = cursor.m_lineStyle.m_fWidth;
                                    }

                                    Color color;
                                    // With colour mixing, the bar colour is a 40-point gradient
                                    // between the cursor colour and the series line colour.
                                    if (cursor.m_bHairCrossColorMixing == true) color = ExtensionsClass.CalculateGradient(cursor.m_lineStyle.m_color, series.m_lineStyle.m_color, 40.0);
                                    else color = cursor.m_lineStyle.m_color;

                                    // Area series get one horizontal bar at the top coordinate; in
                                    // the single-value case it sits half a pixel above the low
                                    // point.
                                    if (series is AreaSeries == true)
                                    {

                                        if (cursor.m_bThinHairCross)
                                            fSegCoord = solveCoordinatesAtXCoord.CoordTop;
                                        else
                                            fSegCoord = solveCoordinatesAtXCoord.CoordTop - width / 2.0f;
                                        if (bOneValue == true)
                                            fSegCoord = fSourceLowPoint - 0.5f;

                                        RectangleF hairRect = new RectangleF((float)(m_viewXY.m_iMarginLeft), fSegCoord, (float)(KS - m_viewXY.m_iMarginLeft - m_viewXY.m_iMarginRight), width);
                                        m_rd.DrawRect(hairRect, color);
                                    }
                                    else
                                    {

                                        // Other high-low series get two bars, one at the high/top
                                        // and one at the low/bottom, both spanning from the left
                                        // margin to KS minus the right margin.
                                        if (bOneValue == true)
                                        {
                                            if (cursor.m_bThinHairCross)
                                                fSegCoord = fSourceHighPoint;
                                            else
                                                fSegCoord = fSourceHighPoint - width / 2.0f;
                                        }
                                        else if (cursor.m_bThinHairCross)
                                            fSegCoord = solveCoordinatesAtXCoord.CoordTop;
                                        else
                                            fSegCoord = solveCoordinatesAtXCoord.CoordTop - width / 2.0f;

                                        RectangleF hairRect = new RectangleF((float)(m_viewXY.m_iMarginLeft), fSegCoord, (float)(KS - m_viewXY.m_iMarginLeft - m_viewXY.m_iMarginRight), width);
                                        m_rd.DrawRect(hairRect, color);
                                        if (bOneValue == true)
                                        {
                                            if (cursor.m_bThinHairCross)
                                                fSegCoord = fSourceLowPoint;
                                            else
                                                fSegCoord = fSourceLowPoint - width / 2.0f;
                                        }
                                        else if (cursor.m_bThinHairCross)
                                            fSegCoord = solveCoordinatesAtXCoord.CoordBottom;
                                        else
                                            fSegCoord = solveCoordinatesAtXCoord.CoordBottom - width / 2.0f;

                                        // The same rectangle is reused for the second bar with
                                        // only its Y changed.
                                        hairRect.Y = fSegCoord;
                                        m_rd.DrawRect(hairRect, color);
                                    }
                                }
                                else if (cursor.m_enumStyle == CursorStyle.PointTracking)
                                {
                                    // Every series adds a point at the top (or high) coordinate. A
                                    // HighLowSeries also adds one first at the bottom (or low)
                                    // coordinate, so it contributes two points.
                                    float fSegCoord = solveCoordinatesAtXCoord.CoordBottom;
                                    if (series is HighLowSeries == true)
                                    {
                                        if (bOneValue == true)
                                            fSegCoord = fSourceLowPoint;
                                        list.Add(new PointInt((int)fSourceXPixelCoord, (int)fSegCoord));
                                    }

                                    if (bOneValue == true)
                                        fSegCoord = fSourceHighPoint;
                                    else
                                        fSegCoord = solveCoordinatesAtXCoord.CoordTop;

                                    list.Add(new PointInt((int)fSourceXPixelCoord, (int)fSegCoord));
                                }
                            }

                            m_rd.SetClipRect(oldClip);
                        }

                        // A full-height cursor runs from 0 to JS. Otherwise it starts at the top
                        // margin and is as tall as ADC.
                        int chartTopMargin = 0;
                        int chartHeight = JS;
                        if (cursor.m_bFullHeight == false)
                        {
                            chartTopMargin = m_viewXY.m_iMarginTop;
                            chartHeight = m_viewXY.ADC.Height;
                        }

                        //Position
                        float posX = MathRoutines.RoundToInt(p1 - cursor.m_lineStyle.m_fWidth / 2.0f + 0.5f);

                        // The left edge is p1 minus half the width, rounded. For p1 = 100.3 and
                        // width 3, posX = round(99.3) = 99, and the line drawn below is centred at
                        // x = 100.5.
                        cursor.m_rectVerticalLine = new RectangleF(posX, (float)chartTopMargin, cursor.m_lineStyle.m_fWidth, (float)chartHeight);
                        // For bitmap point shapes, a texture is created when none is held (RM < 0)
                        // or the held one has been disposed.
                        if (cursor.m_pointStyle.m_enumShape == Shape.Bitmap)
                        {
                            if (cursor.m_pointStyle.RM < 0 || m_rd.IsTextureDisposed(cursor.m_pointStyle.RM) == true)
                            {
                                cursor.m_pointStyle.RM = m_rd.CreateTexture(cursor.m_pointStyle.m_bitmapImage, cursor.m_pointStyle.m_btBitmapAlphaLevel, false);
                            }
                        }


                        // A highlighted cursor is drawn in an altered colour; the unhighlighted
                        // path in the else branch uses the plain line colour.
                        if (cursor.IsHighlighted() == true)
                        {
                            Color overridedColor = cursor.m_lineStyle.m_color;
                            // Simple highlight blends the line colour halfway toward white with
                            // the same alpha.
                            if (cursor.m_mouseHighlight == MouseOverHighlight.Simple)
                            {
                                overridedColor = ExtensionsClass.CalculateGradient(cursor.m_lineStyle.m_color, Color.FromArgb(cursor.m_lineStyle.m_color.A, Color.White), 50.0);
                            }
                            else if (cursor.m_mouseHighlight == MouseOverHighlight.Blink)
                            {
                                // Blink highlight increments IS and blends the line colour halfway
                                // toward UR.
                                IS = IS + 1;

                                overridedColor = ExtensionsClass.CalculateGradient(cursor.m_lineStyle.m_color, UR, 50.0);

                            }

                            // The line is given as a centre-line segment from the top to the
                            // bottom of m_rectVerticalLine. Its draw data is kept in cursor.AN and
                            // refreshed on each call.
                            float x = cursor.m_rectVerticalLine.Left + cursor.m_lineStyle.m_fWidth / 2.0f;
                            m_rd.MakeLineDrawData(ref cursor.AN, new PointFloat[] { new PointFloat(x, cursor.m_rectVerticalLine.Top), new PointFloat(x, cursor.m_rectVerticalLine.Bottom) },
                                                true, cursor.m_lineStyle.m_fWidth, cursor.m_lineStyle.m_enumPattern, cursor.m_lineStyle.m_iPatternScale, cursor.m_lineStyle.m_enumAntiAliasing, overridedColor.ToArgb(), cursor.m_lineStyle.KBB, false, false);
                            m_rd.DrawWithDrawData(cursor.AN);


                            // Highlighted track points are drawn with brightened copies of the
                            // point-style colours. The originals are saved first because the style
                            // object itself is modified.
                            if (cursor.m_enumStyle == CursorStyle.PointTracking)
                            {
                                RectangleF oldClip = m_rd.GetClipRect();
                                m_rd.SetClipRect((RectangleF)m_viewXY.ADC);
                                Color color1 = cursor.m_pointStyle.m_color1;
                                Color color2 = cursor.m_pointStyle.m_color2;
                                Color color3 = cursor.m_pointStyle.m_color3;
                                Color colorBorder = cursor.m_pointStyle.m_colorBorder;
                                Color colorBitmapImageTint = cursor.m_pointStyle.m_colorBitmapImageTint;

                                // Each colour is blended halfway toward white with its own alpha,
                                // and the bitmap tint is set to gray.
                                cursor.m_pointStyle.m_color1 = ExtensionsClass.CalculateGradient(cursor.m_pointStyle.m_color1, Color.FromArgb(cursor.m_pointStyle.m_color1.A, Color.White), 50.0);
                                cursor.m_pointStyle.m_color2 = ExtensionsClass.CalculateGradient(cursor.m_pointStyle.m_color2, Color.FromArgb(cursor.m_pointStyle.m_color2.A, Color.White), 50.0);
                                cursor.m_pointStyle.m_color3 = ExtensionsClass.CalculateGradient(cursor.m_pointStyle.m_color3, Color.FromArgb(cursor.m_pointStyle.m_color3.A, Color.White), 50.0);
                                cursor.m_pointStyle.m_colorBorder = ExtensionsClass.CalculateGradient(cursor.m_pointStyle.m_colorBorder, Color.FromArgb(cursor.m_pointStyle.m_colorBorder.A, Color.White), 50.0);
                                cursor.m_pointStyle.m_colorBitmapImageTint = Color.Gray;

                                // Points use the point style's anti-aliasing setting, and the
                                // previous setting is restored after the loop.
                                bool bAntiAliasing = m_rd.AntiAliasActive();
                                if (bAntiAliasing != cursor.m_pointStyle.m_bAntialiasing)
                                    m_rd.EnableAntiAlias(cursor.m_pointStyle.m_bAntialiasing);

                                object drawData = null;
                                foreach (PointInt trackPoint in list)
                                {
                                    m_rd.UpdatePointShapeDrawData(ref drawData, trackPoint.X, trackPoint.Y, ExtensionsClass.ZC(cursor.m_pointStyle));
                                    m_rd.DrawWithDrawData(drawData);
                                }
                                // One draw-data object is reused for all points and disposed once
                                // after the loop.
                                DrawData.Dispose(drawData);
                                if (bAntiAliasing != cursor.m_pointStyle.m_bAntialiasing)
                                    m_rd.EnableAntiAlias(bAntiAliasing);


                                // The saved colours are written back, so the highlight does not
                                // stay in the cursor's point style.
                                cursor.m_pointStyle.m_color1 = color1;
                                cursor.m_pointStyle.m_color2 = color2;
                                cursor.m_pointStyle.m_color3 = color3;
                                cursor.m_pointStyle.m_colorBorder = colorBorder;
                                cursor.m_pointStyle.m_colorBitmapImageTint = colorBitmapImageTint;


                                m_rd.SetClipRect(oldClip);
                            }
                        }
                        else
                        {
                            float x = cursor.m_rectVerticalLine.Left + cursor.m_lineStyle.m_fWidth / 2.0f;
                            m_rd.MakeLineDrawData(ref cursor.AN, new PointFloat[] { new PointFloat(x, cursor.m_rectVerticalLine.Top), new PointFloat(x, cursor.m_rectVerticalLine.Bottom) },
                                                true, cursor.m_lineStyle.m_fWidth, cursor.m_lineStyle.m_enumPattern, cursor.m_lineStyle.m_iPatternScale, cursor.m_lineStyle.m_enumAntiAliasing, cursor.m_lineStyle.m_color.ToArgb(), cursor.m_lineStyle.KBB, false, false);
                            m_rd.DrawWithDrawData(cursor.AN);

                            // Unhighlighted point tracking draws the collected points with the
                            // style's own colours, under the same clip and anti-aliasing handling.
                            if (cursor.m_enumStyle == CursorStyle.PointTracking)
                            {
                                RectangleF oldClip = m_rd.GetClipRect();
                                m_rd.SetClipRect((RectangleF)m_viewXY.ADC);


                                bool bAntiAliasing = m_rd.AntiAliasActive();
                                if (bAntiAliasing != cursor.m_pointStyle.m_bAntialiasing)
                                    m_rd.EnableAntiAlias(cursor.m_pointStyle.m_bAntialiasing);

                                object drawData = null;
                                foreach (PointInt trackPoint in list)
                                {
                                    m_rd.UpdatePointShapeDrawData(ref drawData, trackPoint.X, trackPoint.Y, ExtensionsClass.ZC(cursor.m_pointStyle));
                                    m_rd.DrawWithDrawData(drawData);
                                }
                                DrawData.Dispose(drawData);
                                if (bAntiAliasing != cursor.m_pointStyle.m_bAntialiasing)
                                    m_rd.EnableAntiAlias(bAntiAliasing);

                                m_rd.SetClipRect(oldClip);
                            }
                        }
                    }


                    // The rectangles are rebuilt on every pass, so they always match the points
                    // gathered in list this time (none for hidden or other-axis cursors).
                    cursor.m_listTrackPointRectangles.Clear();
                    float borderWidth = cursor.m_pointStyle.m_fBorderWidth;
                    foreach (PointInt trackPoint in list)
                    {
                        RectangleF trackRect;

                        // Flag shapes are shifted by half the width plus half the body thickness
                        // in X, and up by half the height in Y. For width 10, height 10, border 1,
                        // body 2 at (50,50), the rectangle starts at (50,39) and is 12×12.
                        if (cursor.m_pointStyle.m_enumShape == Shape.Flag || cursor.m_pointStyle.m_enumShape == Shape.FlagLightning)
                        {
                            float bodyOffsetX = -(cursor.m_pointStyle.m_fHeight / 2.0f);
                            float bodyOffsetY = (cursor.m_pointStyle.m_fWidth /2.0f + cursor.m_pointStyle.m_fBodyThickness/2.0f);

                            trackRect = new RectangleF(trackPoint.X - cursor.m_pointStyle.m_fWidth / 2.0f - borderWidth + bodyOffsetY
                                , trackPoint.Y - cursor.m_pointStyle.m_fHeight / 2.0f - borderWidth + bodyOffsetX
                                , cursor.m_pointStyle.m_fWidth + (2.0f * borderWidth)
                                , cursor.m_pointStyle.m_fHeight + (2.0f * borderWidth)
                                );
                        }
                        else
                        {
                            // Other shapes get a rectangle centred on the point, grown by the
                            // border width on each side: (44,44) and 12×12 for the same numbers.
                            trackRect = new RectangleF(trackPoint.X - cursor.m_pointStyle.m_fWidth / 2.0f - borderWidth
                                    , trackPoint.Y - cursor.m_pointStyle.m_fHeight / 2.0f - borderWidth
                                    , cursor.m_pointStyle.m_fWidth + (2.0f * borderWidth)
                                    , cursor.m_pointStyle.m_fHeight + (2.0f * borderWidth)
                                    );
                        }
                        cursor.m_listTrackPointRectangles.Add(trackRect);
                    }
                }
            }

        }

    }
}
