/*
 * Builds pixel coordinates for XY grid lines and draws the line-series cursors of the chart
 * control. MakeGridDivCoords turns major tick values into minor-division line endpoints, including
 * partial divisions before the first and after the last major value. MakeGridMajorLineCoords turns
 * values into line endpoints plus the value of each kept line, culled to a pixel range.
 * MakeGridDivLineCoords cuts each line into solid, dash or dot segments along its length.
 * SetupCursor walks the view's cursor list, finds each cursor's X pixel, can track series to
 * collect marker points, and draws the cursor line and markers through m_rd. It changes the
 * renderer's clip rectangle and antialias state while it works.
 */
using System;
using System.ComponentModel; // Description
using System.Windows; // DependencyProperty, PropertyChangedCallback...
using System.Windows.Interop; // HwndSource
using System.Collections.Generic;
using System.ComponentModel.Composition; // Import, Export
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.SeriesXY;
using Arction.Wpf.Charting.Views.ViewXY;
using xp = Arction.Wpf.Charting.LightningChart;
using Arction.Wpf.Charting.Views;
using Arction.RenderingEngine;
using Arction.RenderingEngine11;
using System.Windows.Input;
using System.Drawing; // GraphicsType
using Rd = Arction.RenderingDefinitions;
using System.Diagnostics; // Debug
using System.Windows.Controls;
using Vis = System.Windows.Visibility;
using System.Reflection;
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting
{
    /// <summary>
    /// The chart control.
    /// </summary>
    public sealed partial class LightningChart : ContentControl, IWeakEventListener, IChartNode, IChartNodeInt, IDisposable
    {
        #region Drawing

        /// <summary>
        /// Returns two points per minor grid line, as a flat array of endpoint pairs, or null when
        /// valueArray is empty. If the axis casts to AxisX, each line is vertical at the computed X
        /// pixel and runs from y = ax to y = bx; otherwise it is handled as AxisY and each line is
        /// horizontal at the computed Y pixel from x = ax to x = bx. The major values themselves
        /// get no line here, only the points between and beyond them.
        /// </summary>
        private Rd.PointFloat[] MakeGridDivCoords(double[] valueArray, AxisXYBase axis, double xMargin, double yMargin, double view, double view2,
            float ax, float bx, float ay, float by)
        {
            AxisX axisX = axis as AxisX;
            AxisY axisY = axis as AxisY;
            // lpBontom and lpTopEdge keep the unswapped ay and by, because the clustered X mapping
            // below needs them in their given order even when the axis is reversed.
            bool bboReversed = axis.m_bReversed;
            float lpBontom = ay;
            float lpTopEdge = by;
            // For a reversed axis ay and by trade places, so the culling tests further down can
            // compare against the same names in both directions and only flip the comparison sign.
            if (bboReversed)
            {
                float tmp = ay;
                ay = by;
                by = tmp;
            }

            // m_iMinorDivCount splits each major interval into that many equal steps, which gives
            // divCount - 1 minor lines per interval.
            int divCount = axis.m_iMinorDivCount;
            int arrayCount = valueArray.Length;

            if (arrayCount == 0)
                return null;

            // Upper bound on the number of lines: divCount per interval between major values plus
            // divCount each for the region before the first value and the region after the last.
            // Each part emits at most divCount - 1 lines, so the bound is never reached. Example:
            // 5 major values and divCount 4 give l = 4 * 4 + 8 = 24 lines, which is 48 points.
            int l = (arrayCount - 1) * divCount + 2 * divCount;
            Rd.PointFloat[] retPoints = new Rd.PointFloat[2 * l];

            // mR is the index of the next free point. It advances by 2 for each emitted line, so
            // the filled length is always even.
            int mR = 0;

            int e = 0;
            double startValue = valueArray[e];
            double endValue = startValue + axis.m_dMajorDivMagnitude;

            if (e + 1 < arrayCount)
                endValue = valueArray[e + 1];

            double minorMagnitude = (endValue - startValue) / divCount;

            // Fills the minor lines between each pair of neighbouring major values. The step is
            // recomputed for every interval, so uneven major spacing is followed. Example: major
            // values 10 and 20 with divCount 4 give a step of 2.5 and lines at 12.5, 15 and 17.5.
            for (e = 0; e < arrayCount - 1; e++)
            {
                startValue = valueArray[e];
                endValue = valueArray[e + 1];

                minorMagnitude = (endValue - startValue) / divCount;

                for (int p = 1; p < divCount; p++)
                {
                    double cc = startValue + minorMagnitude * p;

                    if (axisX != null)
                    {
                        // The X pixel comes from the clustered axis mapping with the margin and
                        // view values passed through. It is rounded to a whole pixel so the line
                        // sits on an integer column.
                        float pos = MathRoutines.RoundToInt((float)axisX.GetClusteredAxisValueIxCr(xMargin, 0, 0, cc, view, view2, lpBontom, lpTopEdge));
                        retPoints[mR].X = pos;
                        retPoints[mR].Y = ax;

                        retPoints[mR + 1].X = pos;
                        retPoints[mR + 1].Y = bx;
                    }
                    else // AxisY
                    {
                        // The Y pixel is mapped with the axis' own GetPx and rounded to a whole
                        // pixel row.
                        float pos = MathRoutines.RoundToInt(axisY.GetPx(cc));
                        retPoints[mR].X = ax;
                        retPoints[mR].Y = pos;

                        retPoints[mR + 1].X = bx;
                        retPoints[mR + 1].Y = pos;

                    }


                    mR += 2;
                }
            }

            // The step used to extend past both ends is the width of the first interval. With a
            // single major value it falls back to m_dMajorDivMagnitude. Example: one value 50,
            // magnitude 10 and divCount 5 give a step of 2, so the candidates before the first
            // value are 48, 46, 44 and 42.
            startValue = valueArray[0];
            endValue = startValue + axis.m_dMajorDivMagnitude;

            if (1 < arrayCount)
                endValue = valueArray[1];

            minorMagnitude = (endValue - startValue) / divCount;

            // Draw Divisions before first
            for (int q = 1; q < divCount; q++)
            {
                // Walks downward from the first major value one step at a time. Each candidate is
                // kept only when its pixel lies on the visible side of the bound.
                double cc = startValue - minorMagnitude * q;

                if (axisX != null)
                {
                    var pos = MathRoutines.RoundToInt((float)axisX.GetClusteredAxisValueIxCr(xMargin, 0, 0, cc, view, view2, lpBontom, lpTopEdge));


                    // X culling: a line is kept when pos is at or beyond ay on a normal axis, or
                    // at or before ay on a reversed one, where ay was swapped with by above.
                    if (ay <= pos && !bboReversed || pos <= ay && bboReversed)
                    {
                        retPoints[mR].X = pos;
                        retPoints[mR].Y = ax;

                        retPoints[mR + 1].X = pos;
                        retPoints[mR + 1].Y = bx;

                        mR += 2;
                    }
                }
                else
                {
                    var pos = MathRoutines.RoundToInt(axisY.GetPx(cc));

                    // Y culling: a line is kept when pos is at or above by in pixel terms (pos <=
                    // by) on a normal axis, and the reverse on a reversed axis.
                    if (((pos <= by) && !bboReversed) || ((pos >= by) && bboReversed))
                    {
                        retPoints[mR].X = ax;
                        retPoints[mR].Y = pos;

                        retPoints[mR + 1].X = bx;
                        retPoints[mR + 1].Y = pos;

                        mR += 2;
                    }
                }
            }

            // Draw Divisions After Last
            double endv = valueArray[arrayCount - 1];

            // Walks upward from the last major value. It reuses the step from the first interval,
            // not the width of the last one, so extension lines after the end follow the first
            // interval's spacing.
            for (int r = 1; r < divCount; r++)
            {
                double c = endv + minorMagnitude * r;

                if (axisX != null)
                {
                    float pos = MathRoutines.RoundToInt((float)axisX.GetClusteredAxisValueIxCr(xMargin, 0, 0, c, view, view2, lpBontom, lpTopEdge));

                    // X lines after the last value are kept when pos does not pass by on a normal
                    // axis, or does not fall below by when reversed.
                    if ((pos <= by && !bboReversed) || (by <= pos && bboReversed))
                    {
                        retPoints[mR].X = pos;
                        retPoints[mR].Y = ax;

                        retPoints[mR + 1].X = pos;
                        retPoints[mR + 1].Y = bx;

                        mR += 2;
                    }
                }
                else // AxisY
                {
                    float pos = MathRoutines.RoundToInt(axisY.GetPx(c));

                    // Y lines after the last value are kept when pos is at or below ay in pixel
                    // terms on a normal axis, and the reverse on a reversed axis.
                    if ((pos >= ay && !bboReversed) || (pos <= ay && bboReversed))
                    {
                        retPoints[mR].X = ax;
                        retPoints[mR].Y = pos;

                        retPoints[mR + 1].X = bx;
                        retPoints[mR + 1].Y = pos;

                        mR += 2;
                    }
                }

            }

            // Trims the buffer to the points actually written. This matters when the extension
            // loops culled candidates or when divCount is 1 and no minor lines exist at all.
            if (mR < l * 2)
                Array.Resize(ref retPoints, mR);
            return retPoints;
        }
        /// <summary>
        /// Produces endpoint pairs for the lines at valueArray positions, together with
        /// majorValues, the axis value of each kept line stored at index k / 2. coordPoints is used
        /// only for its count: coordPoints.Length / 2 entries of valueArray are read, so valueArray
        /// must hold at least that many. Every line is culled to [minPX, maxPX]. On a horizontal
        /// axis the lines are vertical from y = a to y = b; otherwise they are horizontal from x =
        /// a to x = b.
        /// </summary>
        private Rd.PointFloat[] MakeGridMajorLineCoords(Rd.PointFloat[] coordPoints, double[] valueArray, bool bbHorizontalAxis, int divCount,
            float a, float b, float minPX, float maxPX,
            bool bbKeepMajorTicks, double divisor, AxisBase axis, out double[] majorValues)
        {
            // Each line pair has 4 vertices

            int coordCount = coordPoints.Length / 2;
            // With no coordinates both outputs are null, so callers must handle a null array and
            // null majorValues together.
            if (coordCount == 0)
            {
                majorValues = null;
                return null;
            }

            // Holds room for divCount lines per interval plus divCount lines at each end.
            // majorValues gets one slot per possible line.
            int l = (coordCount - 1) * divCount + 2 * divCount;
            Rd.PointFloat[] retPoints = new Rd.PointFloat[2 * l];
            majorValues = new double[l];
            // each entry holds value for one line
            int k = 0;

            double magnitude = 0;
            double magnitude2 = 0;
            AxisX bmAxisX = null;
            AxisY bmAxisY = null;

            // The flag decides which cast is made. The other axis reference stays null, so the
            // axis type must match bbHorizontalAxis.
            if (bbHorizontalAxis == true)
            {
                bmAxisX = axis as AxisX;
            }
            else
            {
                // axis must be y if horizontal is not true ?
                bmAxisY = axis as AxisY;
            }


            // Inside each interval divCount lines are emitted. The first one is at the lower value
            // itself, and each next one is spaced by interval / divCount.
            for (int q = 0; q < coordCount - 1; q++)
            {
                magnitude = valueArray[q + 1] - valueArray[q];
                magnitude2 = valueArray[q];

                if (bbHorizontalAxis == true)
                {
                    for (int r = 0; r < divCount; r++)
                    {
                        // X pixel from the axis mapping. Values whose pixel falls outside [minPX,
                        // maxPX] are skipped, but magnitude2 still advances.
                        float xPos = bmAxisX.GetPx(magnitude2, false, null);

                        if (minPX <= xPos && xPos <= maxPX)
                        {
                            retPoints[k].X = xPos;
                            retPoints[k].Y = a;

                            retPoints[k + 1].X = xPos;
                            retPoints[k + 1].Y = b;

                            majorValues[k / 2] = magnitude2;
                            k += 2;

                        }

                        // The step is interval / divCount. Example: values 100 and 200 with
                        // divCount 4 give lines at 100, 125, 150 and 175; the upper value 200 is
                        // emitted as the first line of the next interval.
                        magnitude2 += magnitude / divCount;
                    }


                }
                else
                {
                    for (int s = 0; s < divCount; s++)
                    {
                        // Y pixel mapped with minPX as the origin and maxPX - minPX as the length
                        // of the plot span.
                        var py = bmAxisY.GetPx(magnitude2, minPX, maxPX - minPX);

                        if (minPX <= py && py <= maxPX)
                        {
                            retPoints[k].X = a;
                            retPoints[k].Y = py;

                            retPoints[k + 1].X = b;
                            retPoints[k + 1].Y = py;

                            majorValues[k / 2] = magnitude2;
                            k += 2;
                        }
                        magnitude2 += magnitude / divCount;
                    }
                }
            }

            magnitude2 = valueArray[0];
            // Below the first value the spacing is derived from the divisor rather than from an
            // interval. The step is (v0 - v0 / divisor) / divCount, walking downward and starting
            // with v0 itself. Example: v0 = 100, divisor 10 and divCount 9 give a step of 10, so
            // the lines are 100, 90, …, 20. With this start, v0 is emitted twice when it lies in
            // range.
            magnitude = (valueArray[0] - valueArray[0] / divisor) / divCount;

            // Draw Divisions before first
            for (int q = 0; q < divCount; q++)
            {
                if (bbHorizontalAxis == true)
                {
                    var xPos = bmAxisX.GetPx(magnitude2, false, null);

                    if (minPX <= xPos && xPos <= maxPX)
                    {
                        retPoints[k].X = xPos;
                        retPoints[k].Y = a;

                        retPoints[k + 1].X = xPos;
                        retPoints[k + 1].Y = b;

                        majorValues[k / 2] = magnitude2;
                        k += 2;
                    }
                }
                else
                {
                    var py = bmAxisY.GetPx(magnitude2, minPX, maxPX - minPX);

                    if (minPX <= py && py <= maxPX)
                    {
                        retPoints[k].X = a;
                        retPoints[k].Y = py;

                        retPoints[k + 1].X = b;
                        retPoints[k + 1].Y = py;

                        majorValues[k / 2] = magnitude2;
                        k += 2;
                    }
                }

                // Moves one step further below the first value for the next candidate.
                magnitude2 -= magnitude;
            }

            magnitude2 = valueArray[coordCount - 1];
            // Above the last value the step is (vn * divisor - vn) / divCount, walking upward and
            // starting with vn itself. Example: vn = 1000, divisor 10 and divCount 9 give a step
            // of 1000, so the lines are 1000, 2000, …, 9000.
            magnitude = (valueArray[coordCount - 1] * divisor - valueArray[coordCount - 1]) / divCount;

            for (int r = 0; r < divCount; r++)
            {
                if (bbHorizontalAxis == true)
                {
                    var xPos = bmAxisX.GetPx(magnitude2, false, null);

                    if (minPX <= xPos && xPos <= maxPX)
                    {
                        retPoints[k].X = xPos;
                        retPoints[k].Y = a;

                        retPoints[k + 1].X = xPos;
                        retPoints[k + 1].Y = b;

                        majorValues[k / 2] = magnitude2;
                        k += 2;
                    }
                }
                else
                {
                    var py = bmAxisY.GetPx(magnitude2, minPX, maxPX - minPX);

                    if (minPX <= py && py <= maxPX)
                    {
                        retPoints[k].X = a;
                        retPoints[k].Y = py;

                        retPoints[k + 1].X = b;
                        retPoints[k + 1].Y = py;

                        majorValues[k / 2] = magnitude2;
                        k += 2;
                    }
                }

                magnitude2 += magnitude;
            }

            // When lines were culled, both outputs are trimmed together so majorValues[i] still
            // belongs to points 2i and 2i + 1.
            if (k < l * 2)
            {
                Array.Resize(ref retPoints, k);
                Array.Resize(ref majorValues, k / 2);
            }

            return retPoints;
        }

        /// <summary>
        /// Expands each grid line into drawable segments following the grid pattern. For a
        /// horizontal (X) axis the lines are vertical and the pattern runs along Y between the top
        /// margin and wtefq minus the bottom margin. For a vertical axis it runs along X between
        /// the left margin and wtefr minus the right margin. Only the X (or Y) of the first point
        /// in each pair is read; the other coordinate comes from the pattern.
        /// </summary>
        private Rd.PointFloat[] MakeGridDivLineCoords(Rd.PointFloat[] coordPoints, bool bbHorizontalAxis, GridOptions p_gridOptions)
        {
            // This function calculate pixel positions for gridlines

            if (coordPoints == null || wtefq <= 0 || wtefr <= 0)
            {
                // Returns null when there are no coordinates, or when wtefq or wtefr is zero or
                // negative, which leaves no span to pattern.
                return null;
            }

            int coordCount = coordPoints.Length;

            float minPX = 0;
            float maxPX = 0;

            if (bbHorizontalAxis == true)
            {
                // Horizontal axises (X) must have coordinates in vertical
                minPX = m_viewXY.m_iMarginTop;
                maxPX = wtefq - m_viewXY.m_iMarginBottom;
            }
            else
            {
                // Vertical axises (Y) must have coordinates in horizontal
                minPX = m_viewXY.m_iMarginLeft;

                maxPX = wtefr - m_viewXY.m_iMarginRight;
            }

            // coordStep is the period of the pattern in pixels, lineMult is the number of periods
            // needed to cover the span, paintCount is the number of segments per period, and arr
            // holds the start and end offset of each segment within a period.
            int paintCount = 1;
            int coordStep = 5;
            int lineMult = 1;
            float[] arr;

            // Dash: the period is 5 * m_iPatternScale with one segment covering its first half.
            // Example: a span of 200 px with scale 2 gives a step of 10, lineMult 20, and a dash
            // from 0 to 5 in every period.
            if (p_gridOptions.m_enumPattern == LinePattern.Dash)
            {
                paintCount = 1;
                coordStep *= p_gridOptions.m_iPatternScale;
                lineMult = (int)Math.Ceiling((maxPX - minPX) / coordStep);
                arr = new float[paintCount * 2];
                arr[0] = 0;
                arr[1] = 0.5f * coordStep;
            }
            else if (p_gridOptions.m_enumPattern == LinePattern.Dot)
            {
                // Dot: the period is 4 * m_iPatternScale with one short segment covering the first
                // fifth of it.
                paintCount = 1;
                coordStep = 4;
                coordStep *= p_gridOptions.m_iPatternScale;
                lineMult = (int)Math.Ceiling((maxPX - minPX) / coordStep);
                arr = new float[paintCount * 2];
                arr[0] = 0;
                arr[1] = 0.2f * coordStep;
            }
            else if (p_gridOptions.m_enumPattern == LinePattern.DashDot)
            {
                // DashDot: the period is 5 * m_iPatternScale with two segments, a dash from 0 to
                // 0.4 of the period and a dot from 0.65 to 0.75.
                paintCount = 2;
                coordStep *= p_gridOptions.m_iPatternScale;
                lineMult = (int)Math.Ceiling((maxPX - minPX) / coordStep);
                arr = new float[paintCount * 2];
                arr[0] = 0;
                arr[1] = 0.4f * coordStep;
                arr[2] = 0.65f * coordStep;
                arr[3] = 0.75f * coordStep;
            }
            else if (p_gridOptions.m_enumPattern == LinePattern.SmallDot)
            {
                // SmallDot: the period is 2 * m_iPatternScale with one segment covering its first
                // half.
                paintCount = 1;
                coordStep = 2;
                coordStep *= p_gridOptions.m_iPatternScale;
                lineMult = (int)Math.Ceiling((maxPX - minPX) / coordStep);
                arr = new float[paintCount * 2];
                arr[0] = 0;
                arr[1] = 0.5f * coordStep;
            }
            else
            {
                // Solid
                paintCount = 1;
                // Solid: one segment spans the whole range. lineMult is 1, so coordStep is
                // multiplied only by k = 0 and has no effect.
                lineMult = 1;
                arr = new float[paintCount * 2];
                arr[0] = 0;
                arr[1] = maxPX - minPX;
            }

            // lineCount is the number of segments per grid line. The output holds two points per
            // segment for each of the r = coordCount / 2 lines.
            int lineCount = lineMult * paintCount;

            // Each line pair has 4 vertices
            int r = coordCount / 2;

            Rd.PointFloat[] retPoints = null;
            if (r != 0 && r * lineCount * 2 > 0)
            {
                retPoints = new Rd.PointFloat[r * lineCount * 2];

                // each entry holds value for one line
                int q = 0;
                // j steps over endpoint pairs, so each grid line is read once through its first
                // point.
                for (int j = 0; j < coordCount; j += 2)
                {
                    // Because lineMult is rounded up with Math.Ceiling, the last period can reach
                    // past maxPX by up to one coordStep.
                    for (int k = 0; k < lineMult; k++)
                    {
                        for (int cc = 0; cc < paintCount * 2; cc++)
                        {
                            if (bbHorizontalAxis)
                            {
                                retPoints[q].X = coordPoints[j].X;
                                // Along-line position = minPX + period index * coordStep + segment
                                // offset. The offset is rounded through RoundToNearestInterval
                                // with interval 1 before being added.
                                retPoints[q++].Y = minPX + k * coordStep + (float)ChartTools.RoundToNearestInterval(arr[cc], 1D);
                            }
                            else
                            {
                                retPoints[q].X = minPX + k * coordStep + (float)ChartTools.RoundToNearestInterval(arr[cc], 1D);
                                retPoints[q++].Y = coordPoints[j].Y;
                            }
                        }
                    }
                }
            }

            return retPoints;
        }

        /// <summary>
        /// True when px lies left of the left margin or right of wtefr minus the right margin.
        /// Pixels exactly on either edge count as inside.
        /// </summary>
        bool outsideXBounds(float px)
        {
            return ((px < m_viewXY.m_iMarginLeft) ||
                    (px > (wtefr - m_viewXY.m_iMarginRight)));
        }

        /// <summary>
        /// Draws every cursor whose m_bBehind equals bbBehindSeriesMode, whose X value lies in
        /// [xFirst, xLast] and whose resolved axis is xAxis. The list is walked from the last
        /// cursor to the first. For each drawn cursor it also refreshes m_rectCoords and the marker
        /// rectangles in m_vCoords. width is passed to the scale-break test.
        /// </summary>
        private void SetupCursor(AxisX xAxis, double xFirst, double xLast, bool bbBehindSeriesMode, int width)
        {
            int count = m_viewXY.m_listCursors != null ? m_viewXY.m_listCursors.Count : 0;
            if (count < 1)
                return;

            // Antialiasing is turned off before any cursor is drawn. Only the marker drawing below
            // switches it temporarily, and it restores the value it found.
            m_rd.EnableAntiAlias(false);

            // Loop through each cursor
            for (int e = count - 1; e >= 0; --e)
            {
                LineSeriesCursor bmCursor = m_viewXY.m_listCursors[e];

                // The range test is written as two negated comparisons, so a NaN X value passes
                // both. A cursor assigned to another layer is skipped without touching m_vCoords.
                if (!(bmCursor.m_dXValue < xFirst)
                    && !(xLast < bmCursor.m_dXValue)
                    && bmCursor.m_bBehind == bbBehindSeriesMode)
                {
                    if (bmCursor != null)
                    {
                        bmCursor.MakeCursorXAxisPointer(m_viewXY);
                    }

                    // Resolves the cursor's X axis on first use from m_iAssignXAxisIndex. When
                    // m_listXAxes is null, the ?. comparison is false and m_newXAxis stays null,
                    // the same as for an index out of range, so the cursor then never matches
                    // xAxis.
                    if (bmCursor.m_newXAxis == null && bmCursor.m_iAssignXAxisIndex >= 0)
                    {
                        if (bmCursor.m_iAssignXAxisIndex < m_viewXY.m_listXAxes?.Count)
                        {
                            bmCursor.m_newXAxis = m_viewXY.m_listXAxes[bmCursor.m_iAssignXAxisIndex];
                        }

                    }

                    // pointStyles collects the pixel position of each tracking marker. It is used
                    // both to draw markers and to rebuild m_vCoords at the end, and it stays empty
                    // when no tracking happens.
                    List<Rd.PointInt> pointStyles = new List<Rd.PointInt>();
                    if (bmCursor.Visible && bmCursor.m_newXAxis == xAxis)
                    {
                        float xpx = 0f;
                        float coord = 0f;
                        if (bmCursor.m_bUsedAdaptedAxisScaling)
                        {
                            coord = bmCursor.m_newXAxis.GetPx(bmCursor.m_dXValue, xFirst, xLast);
                        }
                        else
                        {
                            coord = xAxis.GetPx(bmCursor.m_dXValue, xFirst, xLast);
                        }

                        xpx = coord;

                        // A NaN pixel on an axis with breaks means the value falls inside a scale
                        // break. The cursor is then drawn at whichever break edge is nearer.
                        // Example: a break from 10 to 20 with the cursor at 12 is drawn at the
                        // pixel of 10.
                        if (ChartTools.IsNaN(coord) && bmCursor.m_newXAxis.IsSetToBreak(width))
                        {
                            ScaleBreak bmBreak = bmCursor.m_newXAxis.GetScaleBreak(bmCursor.m_dXValue);

                            if (bmBreak != null)
                            {
                                if (Math.Abs(bmBreak.m_dBegin - bmCursor.m_dXValue) < Math.Abs(bmBreak.m_dEnd - bmCursor.m_dXValue))
                                {
                                    coord = bmCursor.m_newXAxis.GetPx(bmBreak.m_dBegin, false, null);
                                }
                                else
                                {
                                    coord = bmCursor.m_newXAxis.GetPx(bmBreak.m_dEnd, false, null);
                                }
                            }
                        }

                        // When no pixel can be found, the rest of this cursor's work is skipped,
                        // including the m_vCoords rebuild, so the previous marker rectangles stay.
                        if (ChartTools.IsNaN(coord))
                            continue;

                        // Series tracking runs for the two tracking styles, or for any style when
                        // snapping to points is on.
                        if ((bmCursor.m_enumStyle == CursorStyle.HairCrossTracking || bmCursor.m_enumStyle == CursorStyle.PointTracking) || bmCursor.m_bSnapToPoints)
                        {
                            var lineSeriesList = m_viewXY.GetAllLineSeries();
                            // The current clip is saved and the view port becomes the clip, so
                            // tracking markers and hair-cross lines are cut at the plot area. The
                            // saved clip is restored only at the end of this block.
                            Rd.RectangleRD clipRect = m_rd.GetClipRect();


                            m_rd.SetClipRect(m_viewXY.m_viewPort);
                            // firstItem, yValue and coordValue2 are filled in through ref by
                            // MakeCursor and MakeCursorForTrackableDataChunk. yValue ends up as
                            // the X value the cursor should snap to, and coordValue keeps the
                            // original cursor value for comparison.
                            bool firstItem = false;
                            double coordValue2 = 0;
                            double coordValue = bmCursor.m_dXValue;
                            double yValue = 0;

                            // Set to true as soon as any tracked position lies inside the
                            // horizontal plot bounds. It is checked later to decide whether a
                            // cursor that is itself out of bounds is still drawn.
                            bool cursorAtWhiteSpace = false;

                            foreach (PointLineSeriesBase series in lineSeriesList)
                            {
                                if ((series.m_bVisible == true) && (series.m_bEnableCursorTracking) &&
                                    (series.m_xAxis == xAxis))
                                {
                                    var passSeries = true;
                                    // An optional TrackLineSeries callback can exclude a series
                                    // from tracking; without it every eligible series is tracked.
                                    if (bmCursor.TrackLineSeries != null)
                                    {
                                        passSeries = bmCursor.TrackLineSeries(series as ITrackable);
                                    }

                                    if (passSeries)
                                    {
                                        float ypx = coord;

                                        var solveResult = new LineSeriesCoordinateSolveResult() { SolveStatus = LineSeriesSolveStatus.NoPointsFound };
                                        // A SolveYValue callback takes priority over the built-in
                                        // solvers; on Success its NearestX becomes the tracking
                                        // pixel. Without a callback, high-low and progressive
                                        // single-line series are solved at the cursor pixel while
                                        // ypx stays at coord. A freeform series without a callback
                                        // keeps the NoPointsFound result.
                                        var solveResultUser = bmCursor.SolveYValue?.Invoke(series as ITrackable);
                                        if (solveResultUser.HasValue)
                                        {
                                            solveResult = solveResultUser.Value;

                                            if (solveResult.SolveStatus == LineSeriesSolveStatus.Success)
                                            {
                                                ypx = solveResult.NearestX;
                                            }
                                        }
                                        else if (!(series is FreeformPointLineSeries))
                                        {
                                            if (series is HighLowSeriesBase)
                                            {
                                                solveResult = ((ISingleLineSeriesSolveResultReturningSeries)(series as HighLowSeriesBase)).SolveYCoordAtXCoord(xpx, false);
                                            }
                                            else if (series is ProgressiveSingleLineSeriesBase)
                                            {
                                                solveResult = ((ISingleLineSeriesSolveResultReturningSeries)(series as ProgressiveSingleLineSeriesBase)).SolveYCoordAtXCoord(xpx, false);
                                            }
                                        }

                                        // ypx holds an X pixel here, so it is tested against the
                                        // horizontal bounds. Series whose solved point falls
                                        // outside are skipped.
                                        if (!outsideXBounds(ypx))
                                        {
                                            cursorAtWhiteSpace = true;

                                            DigitalLineSeriesCoordinateSolveResult solveResult2 = new DigitalLineSeriesCoordinateSolveResult() { SolveStatus = LineSeriesSolveStatus.NoPointsFound };

                                            MakeCursor(xAxis, xFirst, xLast, bmCursor, pointStyles, ref firstItem, ref yValue, coordValue, ref coordValue2, series, series.m_lineStyle.m_lineColor,
                                                ref ypx, ref solveResult, ref solveResult2, true);
                                        }
                                    }
                                }
                            }

                            // Sample data block, lite line and digital line series are enumerated
                            // together as block series. Each one is tracked at the cursor pixel
                            // through the shared ref state.
                            FastMergeEnumeratorEx fastMergeEnumerator = new FastMergeEnumeratorEx(m_viewXY.m_listSampleDataBlockSeries);
                            fastMergeEnumerator.AddRange(m_viewXY.m_listLiteLineSeries);
                            fastMergeEnumerator.AddRange(m_viewXY.m_listDigitalLineSeries);

                            foreach (BlockSeriesBase series in fastMergeEnumerator)
                            {
                                MakeCursorForTrackableDataChunk(xAxis, xFirst, xLast, bmCursor, pointStyles, coord, ref firstItem, ref yValue, coordValue, ref coordValue2, series, true);
                            }

                            // When tracking produced a snapped value different from the cursor's
                            // current X, the cursor is moved there. The dirty mark is taken under
                            // a lock on wtegd, and only when wtegd exists.
                            if (firstItem)
                            {
                                if (yValue != coordValue)
                                {
                                    bmCursor.SetXValue(yValue);

                                    if (wtegd != null)
                                    {
                                        lock (wtegd)
                                        {
                                            bmCursor.SetDirty(wtegd, yValue);
                                        }
                                    }
                                }
                            }

                            // Do Allways point trackings for highlow series
                            var highLowSeriesList = m_viewXY.GetAllHighLowSeries();
                            // High-low series are point-tracked here without the TrackLineSeries
                            // filter, while using the same visibility, tracking and axis checks as
                            // above.
                            foreach (HighLowSeriesBase series in highLowSeriesList)
                            {
                                if ((series.m_bVisible == true) && (series.m_bEnableCursorTracking) &&
                                    (series.m_xAxis == xAxis))
                                {
                                    float pvalueH = coord;
                                    ISingleLineSeriesSolveResultReturningSeries coordTracker = series;

                                    var lineSeriesCoordSolveResult = new LineSeriesCoordinateSolveResult() { SolveStatus = LineSeriesSolveStatus.NoPointsFound };
                                    var solveResultUser = bmCursor.SolveYValue?.Invoke(series);
                                    if (solveResultUser.HasValue)
                                    {
                                        lineSeriesCoordSolveResult = solveResultUser.Value;

                                        if (lineSeriesCoordSolveResult.SolveStatus == LineSeriesSolveStatus.Success)
                                        {
                                            pvalueH = lineSeriesCoordSolveResult.NearestX;
                                        }
                                    }
                                    else
                                    {
                                        // Without a user callback the series' own solver runs at
                                        // the cursor pixel xpx.
                                        lineSeriesCoordSolveResult = coordTracker.SolveYCoordAtXCoord(xpx, false);
                                    }

                                    if (lineSeriesCoordSolveResult.SolveStatus == LineSeriesSolveStatus.Success)
                                    {
                                        bool hasOnePoint = false;

                                        // With snapping the marker moves to the nearest point's X.
                                        // Without snapping, a single-point result is flagged,
                                        // because the top and bottom positions then come from posA
                                        // and posB instead of CoordTop and CoordBottom.
                                        if (bmCursor.m_bSnapToPoints)
                                        {
                                            pvalueH = lineSeriesCoordSolveResult.NearestX;
                                        }
                                        else
                                        {
                                            // Hilow series shows single coordinate differently...
                                            if (lineSeriesCoordSolveResult.PointCount == 1)
                                            {
                                                hasOnePoint = true;
                                            }
                                        }

                                        if (!outsideXBounds(pvalueH))
                                        {
                                            cursorAtWhiteSpace = true;
                                            float posA = 0, posB = 0;
                                            // Fills posA and posB for this series and may adjust
                                            // pvalueH through ref.
                                            series.GetCursorPositionsAspecific(ref pvalueH, lineSeriesCoordSolveResult, hasOnePoint, ref posA, ref posB, xFirst, xLast);


                                            if (bmCursor.m_enumStyle == CursorStyle.HairCrossTracking)
                                            {
                                                // A thin hair cross is 1 px wide with no offset.
                                                // Otherwise the line width is used and the line is
                                                // centred by half of it. Example: width 3 gives an
                                                // offset of 1.5, so a rectangle 3 px tall starts at
                                                // topY - 1.5.
                                                float lineWidth = bmCursor.m_bThinHairCross ? 1f : (float)bmCursor.m_lineStyle.m_dWidth;
                                                float lineOffset = bmCursor.m_bThinHairCross ? 0f : lineWidth / 2f;
                                                // With color mixing, the hair color is the cursor
                                                // color blended 40 toward the series line color.
                                                Rd.ColorRD hairColor = bmCursor.m_bHairCrossColorMixing
                                                    ? bmCursor.m_lineStyle.m_lineColor.CalculateGradient(series.m_lineStyle.m_lineColor, 40d)
                                                    : bmCursor.m_lineStyle.m_lineColor;

                                                // Upper crossing line
                                                float topY = hasOnePoint ? posB : lineSeriesCoordSolveResult.CoordTop;
                                                // The hair line spans the plot width between the
                                                // left and right margins, taking wtefr as the outer
                                                // right edge.
                                                Rd.RectangleRD hairRect = new Rd.RectangleRD(m_viewXY.m_iMarginLeft, topY - lineOffset,
                                                    wtefr - m_viewXY.m_iMarginLeft - m_viewXY.m_iMarginRight, lineWidth);
                                                m_rd.DrawRect(hairRect, hairColor);

                                                // Lower crossing line, not for area series
                                                if (!(series is AreaSeries))
                                                {
                                                    float bottomY = hasOnePoint ? posA : lineSeriesCoordSolveResult.CoordBottom;
                                                    hairRect.Y = bottomY - lineOffset;
                                                    m_rd.DrawRect(hairRect, hairColor);
                                                }
                                            }
                                            else if (bmCursor.m_enumStyle == CursorStyle.PointTracking)
                                            {
                                                // High-low series get a bottom marker (posA for a
                                                // single point, otherwise CoordBottom) and a top
                                                // marker. Other series get only the top marker (posB
                                                // or CoordTop). Pixel values are truncated to int.
                                                float p2 = lineSeriesCoordSolveResult.CoordBottom;

                                                if (series is HighLowSeries)
                                                {
                                                    if (hasOnePoint)
                                                    {
                                                        p2 = posA;
                                                    }
                                                    pointStyles.Add(new Rd.PointInt((int)pvalueH, (int)p2));
                                                }

                                                if (hasOnePoint)
                                                {
                                                    p2 = posB;
                                                }
                                                else
                                                {
                                                    p2 = lineSeriesCoordSolveResult.CoordTop;
                                                }

                                                pointStyles.Add(new Rd.PointInt((int)pvalueH, (int)p2));

                                            }
                                        }
                                    }
                                }
                            }

                            // The cursor is dropped when it lies outside the horizontal bounds and
                            // no tracked series placed a point inside them.
                            if (!cursorAtWhiteSpace && outsideXBounds(coord))
                                continue;
                            m_rd.SetClipRect(clipRect);
                        }

                        // Draw Cursor Line Now...
                        int top = 0; int bottom = wtefq;
                        // A full-height cursor spans from 0 to wtefq. Otherwise it starts at the
                        // top margin, and the view port height is passed as the rectangle height.
                        if (!bmCursor.m_bFullHeight)
                        {
                            top = m_viewXY.m_iMarginTop;
                            bottom = (int)m_viewXY.m_viewPort.Height;
                        }
                        // The left edge centres the line on coord and rounds half up. Example:
                        // coord 100.2 with width 3 gives 100.2 - 1.5 + 0.5 = 99.2, which rounds to
                        // 99.
                        var left = MathRoutines.RoundToInt(coord - bmCursor.m_lineStyle.m_dWidth / 2 + 0.5);
                        bmCursor.m_rectCoords = new Rd.RectangleRD(left, top, (float)bmCursor.m_lineStyle.m_dWidth, bottom);

                        // Create LightningImage texture referene to texture manager
                        if (bmCursor.m_pointStyle.m_enumShape == Shape.Bitmap)
                        {
                            // The marker texture is created once and cached in _bitmapHandle. It
                            // is created again when the handle is negative or the renderer reports
                            // it disposed.
                            if (bmCursor.m_pointStyle._bitmapHandle < 0 || m_rd.IsTextureDisposed(bmCursor.m_pointStyle._bitmapHandle))
                            {
                                bmCursor.m_pointStyle._bitmapHandle = m_rd.CreateTexture(bmCursor.m_pointStyle.m_bitmap, bmCursor.m_pointStyle.m_iBitmapAlphaLevel);
                            }
                        }

                        // A highlighted cursor is drawn in a modified color. Simple blends 50
                        // toward white, keeping the line's alpha. Blink increments wtefo and
                        // blends 50 toward wteew.
                        if (bmCursor.IsHighlighted() == true)
                        {
                            var tmpColor2_2 = bmCursor.m_lineStyle.m_lineColor;

                            if (bmCursor.m_mouseHighlight == MouseOverHighlight.Simple)
                            {
                                tmpColor2_2 = bmCursor.m_lineStyle.m_lineColor.CalculateGradient(Rd.ColorRD.FromArgb(
                                    bmCursor.m_lineStyle.m_lineColor.A, Rd.ColorRD.White), 50d);
                            }
                            else if (bmCursor.m_mouseHighlight == MouseOverHighlight.Blink)
                            {
                                wtefo++;
                                tmpColor2_2 = bmCursor.m_lineStyle.m_lineColor.CalculateGradient(wteew, 50d);
                            }

                            // x is the centre of m_rectCoords, so the drawn line is centred where
                            // the rectangle was placed.
                            float x = (float)(bmCursor.m_rectCoords.Left + bmCursor.m_lineStyle.m_dWidth / 2);
                            m_rd.MakeLineDrawData(ref bmCursor.m_drawData, new Rd.PointFloat[] { 
                                new Rd.PointFloat(x, bmCursor.m_rectCoords.Top), 
                                new Rd.PointFloat(x, bmCursor.m_rectCoords.Bottom) }, true, (float)bmCursor.m_lineStyle.m_dWidth, 
                                bmCursor.m_lineStyle.m_enumPattern, bmCursor.m_lineStyle.m_iPatternScale, bmCursor.m_lineStyle.m_enumAntiAliasing,
                                tmpColor2_2.ToArgb(), bmCursor.m_lineStyle.m_lineSmooth, false, false);
                            m_rd.DrawWithDrawData(bmCursor.m_drawData);

                            if (bmCursor.m_enumStyle== CursorStyle.PointTracking)
                            {
                                var clipRect = m_rd.GetClipRect();
                                m_rd.SetClipRect(m_viewXY.m_viewPort);

                                // The five marker colors are saved, lightened for the highlight,
                                // and restored after drawing. GetShapeData is read after the
                                // change, so the markers use the lightened colors.
                                Rd.ColorRD cl1 = bmCursor.m_pointStyle.m_pointColor;
                                Rd.ColorRD cl2 = bmCursor.m_pointStyle.m_borderColor;
                                Rd.ColorRD cl3 = bmCursor.m_pointStyle._borderColor2;
                                Rd.ColorRD cl4 = bmCursor.m_pointStyle._pointColor2;
                                Rd.ColorRD cl5 = bmCursor.m_pointStyle._colorShade;

                                bmCursor.m_pointStyle.m_pointColor = bmCursor.m_pointStyle.m_pointColor.CalculateGradient(Rd.ColorRD.FromArgb(
                                    bmCursor.m_pointStyle.m_pointColor.A, Rd.ColorRD.White), 50d);
                                bmCursor.m_pointStyle.m_borderColor = bmCursor.m_pointStyle.m_borderColor.CalculateGradient(Rd.ColorRD.FromArgb(
                                    bmCursor.m_pointStyle.m_borderColor.A, Rd.ColorRD.White), 50d);
                                bmCursor.m_pointStyle._borderColor2 = bmCursor.m_pointStyle.m_borderColor.CalculateGradient(Rd.ColorRD.FromArgb(
                                    bmCursor.m_pointStyle._borderColor2.A, Rd.ColorRD.White), 50d);
                                bmCursor.m_pointStyle._pointColor2 = bmCursor.m_pointStyle._pointColor2.CalculateGradient(Rd.ColorRD.FromArgb(
                                    bmCursor.m_pointStyle._pointColor2.A, Rd.ColorRD.White), 50d);
                                bmCursor.m_pointStyle._colorShade = Rd.ColorRD.Gray;

                                // The marker's own antialias setting is applied only while markers
                                // are drawn, then the previous state is set back.
                                bool antiAlias = m_rd.AntiAliasActive();
                                if (antiAlias != bmCursor.m_pointStyle.m_bAntialiasing)
                                    m_rd.EnableAntiAlias(bmCursor.m_pointStyle.m_bAntialiasing);

                                DrawData dataDraw = null;
                                Rd.PointShapeData pointShapeData = bmCursor.m_pointStyle.GetShapeData();

                                foreach (Rd.PointInt point in pointStyles)
                                {
                                    // The first call builds the draw data. After it
                                    // OnlyPositionChanged is set, so later calls only move the
                                    // existing shape to the next point.
                                    m_rd.UpdatePointShapeDrawData(ref dataDraw, point.X, point.Y, pointShapeData);
                                    m_rd.DrawWithDrawData(dataDraw);

                                    pointShapeData.OnlyPositionChanged = true;
                                    pointShapeData.position2D.X = point.X;
                                    pointShapeData.position2D.Y = point.Y;
                                }

                                // The shared draw data is released once after all markers are
                                // drawn.
                                DrawData.Dispose(dataDraw);

                                // Reset antialias and other points                                    
                                if (antiAlias != bmCursor.m_pointStyle.m_bAntialiasing)
                                    m_rd.EnableAntiAlias(antiAlias);

                                bmCursor.m_pointStyle.m_pointColor = cl1;
                                bmCursor.m_pointStyle.m_borderColor = cl2;
                                bmCursor.m_pointStyle._borderColor2 = cl3;
                                bmCursor.m_pointStyle._pointColor2 = cl4;
                                bmCursor.m_pointStyle._colorShade = cl5;
                                m_rd.SetClipRect(clipRect);
                            }
                        }
                        else
                        {
                            // The normal (not highlighted) path draws the same line in the
                            // cursor's own color, then the markers with unchanged colors.
                            float x = (float)(bmCursor.m_rectCoords.Left + bmCursor.m_lineStyle.m_dWidth / 2);
                            m_rd.MakeLineDrawData(ref bmCursor.m_drawData, new Rd.PointFloat[] { 
                                new Rd.PointFloat(x, bmCursor.m_rectCoords.Top), 
                                new Rd.PointFloat(x, bmCursor.m_rectCoords.Bottom) }, true, (float)bmCursor.m_lineStyle.m_dWidth, 
                                bmCursor.m_lineStyle.m_enumPattern, bmCursor.m_lineStyle.m_iPatternScale, bmCursor.m_lineStyle.m_enumAntiAliasing,
                                bmCursor.m_lineStyle.m_lineColor.ToArgb(), bmCursor.m_lineStyle.m_lineSmooth, false, false);
                            m_rd.DrawWithDrawData(bmCursor.m_drawData);

                            if(bmCursor.m_enumStyle== CursorStyle.PointTracking)
                            {
                                var clipRect = m_rd.GetClipRect();
                                m_rd.SetClipRect(m_viewXY.m_viewPort);
                                {
                                    bool antiAlias = m_rd.AntiAliasActive();
                                    if (antiAlias != bmCursor.m_pointStyle.m_bAntialiasing)
                                        m_rd.EnableAntiAlias(bmCursor.m_pointStyle.m_bAntialiasing);

                                    DrawData dataDraw = null;
                                    Rd.PointShapeData pointShapeData = bmCursor.m_pointStyle.GetShapeData();

                                    foreach (Rd.PointInt point in pointStyles)
                                    {
                                        m_rd.UpdatePointShapeDrawData(ref dataDraw, point.X, point.Y, pointShapeData);
                                        m_rd.DrawWithDrawData(dataDraw);

                                        pointShapeData.OnlyPositionChanged = true;
                                        pointShapeData.position2D.X = point.X;
                                        pointShapeData.position2D.Y = point.Y;
                                    }

                                    DrawData.Dispose(dataDraw);

                                    // Reset antialias and other points                                    
                                    if (antiAlias != bmCursor.m_pointStyle.m_bAntialiasing)
                                        m_rd.EnableAntiAlias(antiAlias);
                                }

                                m_rd.SetClipRect(clipRect);
                            }
                        }
                    }

                    // Calc Points for Axis Pointer before drawing...

                    bmCursor.m_vCoords.Clear();

                    // m_vCoords is rebuilt from pointStyles each pass; when no markers were
                    // collected it ends up empty. Each rectangle is the marker size grown by the
                    // border width on every side. Example: width 10, height 8 and border 1 at
                    // point (50, 40) give the rectangle (44, 35, 12, 10).
                    var borderWidth = (float)bmCursor.m_pointStyle.m_dBorderWidth;

                    foreach (Rd.PointInt point in pointStyles)
                    {
                        Rd.RectangleRD rect;
                        if (bmCursor.m_pointStyle.m_enumShape == Shape.Flag ||
                            bmCursor.m_pointStyle.m_enumShape == Shape.FlagLightning)
                        {
                            // Flag shapes are shifted right by half the width plus half the body
                            // thickness and up by half the height, so the rectangle covers the
                            // flag rather than its anchor point.
                            float yOffset = (float)-(bmCursor.m_pointStyle.m_dHeight / 2);
                            float xOffset = (float)(bmCursor.m_pointStyle.m_dWidth / 2 + bmCursor.m_pointStyle.m_dBodyThickness / 2);

                            rect = new Rd.RectangleRD(
                                (float)(point.X - bmCursor.m_pointStyle.m_dWidth / 2 - borderWidth + xOffset),
                                (float)(point.Y - bmCursor.m_pointStyle.m_dHeight / 2 - borderWidth + yOffset),
                                (float)(bmCursor.m_pointStyle.m_dWidth + 2 * borderWidth),
                                (float)(bmCursor.m_pointStyle.m_dHeight + 2 * borderWidth)
                            );
                        }
                        else
                        {
                            rect = new Rd.RectangleRD(
                                (float)(point.X - bmCursor.m_pointStyle.m_dWidth / 2 - borderWidth),
                                (float)(point.Y - bmCursor.m_pointStyle.m_dHeight / 2 - borderWidth),
                                (float)(bmCursor.m_pointStyle.m_dWidth + 2 * borderWidth),
                                (float)(bmCursor.m_pointStyle.m_dHeight + 2 * borderWidth)
                            );
                        }
                        bmCursor.m_vCoords.Add(rect);
                    }

                }
            }
        }
        #endregion
    }
}
