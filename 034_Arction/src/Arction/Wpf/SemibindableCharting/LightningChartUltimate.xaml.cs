/*
 * Lays out chart text and bar series in pixel space. CalculateTextPosition turns a text item's
 * anchor, alignment and rotation angle into the point where drawing starts, and caches the
 * measured size on the item. For bars, CreateBarGroups gathers the values of all bar series into
 * groups, either by shared Location or by value index. CalculateXGroupPositions or
 * CalculateYGroupPositions then writes each group's centre coordinate into group.I and returns a
 * per-group width. CalculateVerticalBarRectangles or CalculateHorizontalBarRectangles reads
 * group.I and appends one rectangle, value and index per bar to each series' KOB lists. The
 * grouping and stacking enums in m_viewXY.m_barViewOptions choose the branch at every step.
 */
using System;
using System.Collections.Generic;

namespace Arction.Wpf.SemibindableCharting
{
    public sealed partial class LightningChartUltimate : System.Windows.Controls.ContentControl, System.Windows.IWeakEventListener, IChartNode, global::A.A, IDisposable
    {
        /// <summary>
        /// Resulting PointFloat may need to be rounded to integers.
        /// </summary>
        internal PointFloat CalculateTextPosition(Arction.RenderingDefinitions.BatchTextDrawItem item, LightningChartUltimate.GD measureText)
        {
            // The text is measured only while the cached rectangle still equals the empty
            // rectangle. The result is stored back on the item, so later calls for the same item
            // skip measureText. A text whose measured rectangle really is empty is measured again
            // on every call.
            if (item.m_rectFTextMeasured == (System.Drawing.RectangleF)System.Drawing.Rectangle.Empty)
            {
                item.m_rectFTextMeasured = (System.Drawing.RectangleF)measureText(item.m_strText, item.m_font);
            }
            // Unrotated text takes a direct path: the anchor is shifted by half the measured size
            // along each axis, chosen by alignment. Near alignment on an axis leaves the anchor
            // unchanged on that axis.
            if (item.m_dAngle == 0.0)
            {
                PointFloat result = new PointFloat(item.m_pnLocation.X, item.m_pnLocation.Y);
                // Worked example: for a measured width of 40 at X = 100, Center gives X = 80, Far
                // gives X = 120 and Near keeps 100.
                if (item.m_enumHorizontalAlign == Arction.RenderingDefinitions.Alignment.Center)
                {
                    result.X -= item.m_rectFTextMeasured.Width / 2f;
                }
                else if (item.m_enumHorizontalAlign == Arction.RenderingDefinitions.Alignment.Far)
                {
                    result.X += item.m_rectFTextMeasured.Width / 2f;
                }
                // The vertical alignment is handled the same way as the horizontal one, using the
                // measured height.
                if (item.m_enumVerticalAlign == Arction.RenderingDefinitions.Alignment.Center)
                {
                    result.Y -= item.m_rectFTextMeasured.Height / 2f;
                }
                else if (item.m_enumVerticalAlign == Arction.RenderingDefinitions.Alignment.Far)
                {
                    result.Y += item.m_rectFTextMeasured.Height / 2f;
                }
                return result;
            }
            // For rotated text, the measured box is placed with its centre at the origin. Its four
            // corners are rotated, and the extents of the rotated corners decide the alignment
            // offsets. The result therefore follows the bounding box of the rotated text, not the
            // unrotated width and height.
            float width = item.m_rectFTextMeasured.Width;
            float height = item.m_rectFTextMeasured.Height;
            // The angle is converted from degrees to radians and negated. For example, 90 becomes
            // about −1.5708.
            float angle = (float)(-0.017453292519943295 * item.m_dAngle);
            // RotationZ rotates within the X/Y plane, which is the only plane these 2D corners
            // use.
            SharpDX.Mathematics.Matrix translationByPoints = SharpDX.Mathematics.Matrix.RotationZ(angle);
            int cornerCount = 4;
            // The corners are listed as top-left, top-right, bottom-right, bottom-left around the
            // origin. Their order does not matter, because only the min/max extents are read
            // afterwards.
            SharpDX.Mathematics.Vector2[] corners = new SharpDX.Mathematics.Vector2[cornerCount];
            corners[0].X = -width / 2f;
            corners[0].Y = -height / 2f;
            corners[1].X = width / 2f;
            corners[1].Y = -height / 2f;
            corners[2].X = width / 2f;
            corners[2].Y = height / 2f;
            corners[3].X = -width / 2f;
            corners[3].Y = height / 2f;
            // The corners are transformed in place: the same array is passed as both source and
            // destination.
            SharpDX.Mathematics.Vector2.TransformCoordinate(corners, ref translationByPoints, corners);
            // The sentinel start values ensure the first corner replaces all four extents.
            float maxX = float.MinValue;
            float minX = float.MaxValue;
            float maxY = float.MinValue;
            float minY = float.MaxValue;
            // The box is centred on the origin, so after rotation minX equals −maxX and minY
            // equals −maxY. Center and Far therefore shift by equal amounts in opposite
            // directions. At angle 0 this matches the unrotated branch (±width/2, ±height/2).
            for (int i = 0; i < cornerCount; i++)
            {
                if (corners[i].X > maxX)
                {
                    maxX = corners[i].X;
                }
                if (corners[i].X < minX)
                {
                    minX = corners[i].X;
                }
                if (corners[i].Y > maxY)
                {
                    maxY = corners[i].Y;
                }
                if (corners[i].Y < minY)
                {
                    minY = corners[i].Y;
                }
            }
            // Near alignment keeps the zero offset, so the anchor stays put. Worked example: a
            // 40×10 box rotated 90° has maxX ≈ 5 and maxY ≈ 20. Center then shifts by (−5, −20),
            // and Far shifts by (+5, +20).
            float offsetX = 0f;
            float offsetY = 0f;
            if (item.m_enumHorizontalAlign == Arction.RenderingDefinitions.Alignment.Center)
            {
                offsetX = -maxX;
            }
            else if (item.m_enumHorizontalAlign == Arction.RenderingDefinitions.Alignment.Far)
            {
                offsetX = -minX;
            }
            if (item.m_enumVerticalAlign == Arction.RenderingDefinitions.Alignment.Center)
            {
                offsetY = -maxY;
            }
            else if (item.m_enumVerticalAlign == Arction.RenderingDefinitions.Alignment.Far)
            {
                offsetY = -minY;
            }
            // The returned point is left in float, unrounded, as the summary notes.
            return new PointFloat(item.m_pnLocation.X + offsetX, item.m_pnLocation.Y + offsetY);
        }

        /// <summary>
        /// Builds one rectangle per bar of every group for a vertical-bar layout. It relies on
        /// group.I already holding each group's centre X, so a group-position method must have run
        /// first. The loop runs to groupCount, not groups.Count, so groupCount must not exceed the
        /// list length. Each rectangle goes into group.H[j].KOB.C. The matching value goes into
        /// KOB.F and group.F[j] into KOB.I. These three lists therefore grow together, one entry
        /// per bar, and nothing here clears them beforehand.
        /// </summary>
        private void CalculateVerticalBarRectangles(Arction.Wpf.SemibindableCharting.Axes.AxisX axisX, float rangeStart, float rangeEnd, Arction.Wpf.SemibindableCharting.Axes.AxisY axisY, int groupWidth, int groupCount, float baseLevelCoord, List<global::A.OH> groups)
        {
            // rect is reused across bars. Every path assigns it before it is added to a list.
            System.Drawing.RectangleF rect = default(System.Drawing.RectangleF);
            int groupIndex = 0;
            // fitBarWidth is computed once, for the first group only, and every later group reuses
            // it. All groups in fit-width mode therefore get the first group's bar width, whatever
            // their own bar counts are.
            int fitBarWidth = 0;
            float positiveBarHeight;
            float negativeBarHeight;
            float positiveBarY;
            float negativeBarY;
            float barWidth;
            float barX;
            for (int i = 0; i < groupCount; i++)
            {
                global::A.OH group = groups[i];
                int barCount = group.H.Count;
                if (m_viewXY.m_barViewOptions.m_enumGrouping == BarsGrouping.ByIndexFitWidth && groupIndex == 0)
                {
                    // Worked example: groupWidth 100, 3 bars, spacing 5 gives (100 − 2×5) / 3 = 30
                    // per bar, and group.J becomes 90.
                    fitBarWidth = (groupWidth - (barCount - 1) * m_viewXY.m_barViewOptions.m_iBarSpacing) / barCount;
                    group.J = fitBarWidth * barCount;
                }
                // With no stacking, the bars of a group sit side by side, and the run of bars is
                // centred on group.I.
                if (m_viewXY.m_barViewOptions.m_enumStacking == BarsStacking.None)
                {
                    if (m_viewXY.m_barViewOptions.m_enumGrouping == BarsGrouping.ByIndexFitWidth)
                    {
                        if (axisX.m_bReversed)
                        {
                            // Fit-width, reversed X: the start is the left edge of the rightmost
                            // bar, and later bars move left. With I = 200, 3 bars of 30 and
                            // spacing 5, the span is 100, so barX starts at 200 + 50 − 30 = 220,
                            // then moves to 185, then 150.
                            barX = group.I + (barCount * fitBarWidth + (barCount - 1) * m_viewXY.m_barViewOptions.m_iBarSpacing) / 2 - fitBarWidth;
                        }
                        else
                        {
                            // Fit-width, normal X: the start is the left edge of the whole run.
                            // With the same numbers, barX = 200 − 50 = 150, and later bars sit at
                            // 185 and 220. The run ends at 250, so it is centred on 200.
                            barX = group.I - (barCount * fitBarWidth + (barCount - 1) * m_viewXY.m_barViewOptions.m_iBarSpacing) / 2;
                        }
                    }
                    else if (axisX.m_bReversed)
                    {
                        // Reversed, not fit-width: the start is the right edge of the run, and
                        // each bar subtracts its own thickness before use (see the reversed branch
                        // below). With I = 100, two bars of 10 and spacing 4, the right edge is
                        // 112, so the bars sit at 102 and 88.
                        barX = group.I + (group.J + (barCount - 1) * m_viewXY.m_barViewOptions.m_iBarSpacing) / 2;
                    }
                    else
                    {
                        // Normal X, not fit-width: the run starts at its left edge. With the same
                        // numbers, bars sit at 88 and 102, leaving a 4-pixel gap.
                        barX = group.I - (group.J + (barCount - 1) * m_viewXY.m_barViewOptions.m_iBarSpacing) / 2;
                    }
                    // When m_bBaseLevelKeepAxisAtMinimum is set, every bar is measured from the
                    // coordinate of the Y axis minimum. Otherwise each bar overwrites
                    // baseLevelCoord with its own series' m_dBaseLevel coordinate, so the
                    // passed-in value is not used in this mode.
                    float keptBaseLevel = baseLevelCoord;
                    if (m_viewXY.m_barViewOptions.m_bBaseLevelKeepAxisAtMinimum)
                    {
                        keptBaseLevel = axisY.APC(axisY.m_dMinimum, rangeStart, rangeEnd);
                    }
                    for (int j = 0; j < barCount; j++)
                    {
                        if (m_viewXY.m_barViewOptions.m_bBaseLevelKeepAxisAtMinimum)
                        {
                            baseLevelCoord = keptBaseLevel;
                        }
                        else
                        {
                            baseLevelCoord = axisY.APC(group.H[j].m_dBaseLevel, rangeStart, rangeEnd);
                        }
                        // In this unstacked mode the series base level is added to the raw value.
                        // The stacking modes below subtract it instead.
                        double barValue = group.C[j].Value + group.H[j].m_dBaseLevel;
                        float valueCoord = axisY.APC(barValue, rangeStart, rangeEnd);
                        if (m_viewXY.m_barViewOptions.m_enumGrouping == BarsGrouping.ByIndexFitWidth)
                        {
                            barWidth = fitBarWidth;
                        }
                        else
                        {
                            barWidth = group.H[j].m_iBarThickness;
                            if (axisX.m_bReversed)
                            {
                                barX -= barWidth;
                            }
                        }
                        // Both sign branches build the same shape. The rectangle runs from the
                        // smaller to the larger of the value and base coordinates, starts half a
                        // pixel earlier and gains one pixel of height. It gains a further half
                        // pixel when the value coordinate lies above the base. Example: base 300
                        // and value 200 give Y 199.5 and height 101.5; value 350 gives Y 299.5 and
                        // height 51.
                        if (barValue < 0.0)
                        {
                            if (valueCoord > baseLevelCoord)
                            {
                                negativeBarY = baseLevelCoord - 0.5f;
                                negativeBarHeight = valueCoord - baseLevelCoord + 1f;
                            }
                            else
                            {
                                negativeBarY = valueCoord - 0.5f;
                                negativeBarHeight = baseLevelCoord - valueCoord + 1f + 0.5f;
                            }
                            rect = new System.Drawing.RectangleF(barX, negativeBarY, barWidth, negativeBarHeight);
                        }
                        else
                        {
                            if (valueCoord > baseLevelCoord)
                            {
                                positiveBarY = baseLevelCoord - 0.5f;
                                positiveBarHeight = valueCoord - baseLevelCoord + 1f;
                            }
                            else
                            {
                                positiveBarY = valueCoord - 0.5f;
                                positiveBarHeight = baseLevelCoord - valueCoord + 1f + 0.5f;
                            }
                            rect = new System.Drawing.RectangleF(barX, positiveBarY, barWidth, positiveBarHeight);
                        }
                        // Moving to the next bar: on a reversed axis, fit-width bars step left by
                        // spacing plus bar width. Non-fit bars step left only by spacing here,
                        // because their own thickness is subtracted at the start of the next bar.
                        // On a normal axis the step is always spacing plus this bar's width.
                        if (axisX.m_bReversed)
                        {
                            barX -= m_viewXY.m_barViewOptions.m_iBarSpacing;
                            if (m_viewXY.m_barViewOptions.m_enumGrouping == BarsGrouping.ByIndexFitWidth)
                            {
                                barX -= fitBarWidth;
                            }
                        }
                        else
                        {
                            barX += m_viewXY.m_barViewOptions.m_iBarSpacing + barWidth;
                        }
                        // The value stored in F is the value with the base level added, as
                        // computed above.
                        group.H[j].KOB.C.Add(rect);
                        group.H[j].KOB.F.Add(barValue);
                        group.H[j].KOB.I.Add(group.F[j]);
                    }
                }
                else if (m_viewXY.m_barViewOptions.m_enumStacking == BarsStacking.Stack)
                {
                    // Stacked mode keeps two running sums and two stack ends, one for positive and
                    // one for negative values, both starting at the truncated baseLevelCoord. Each
                    // bar's value is its series value minus its base level, and the sum's
                    // coordinate decides where the bar ends.
                    float positiveTop = (int)baseLevelCoord;
                    double positiveSum = 0.0;
                    float negativeTop = (int)baseLevelCoord;
                    double negativeSum = 0.0;
                    for (int j = 0; j < barCount; j++)
                    {
                        if (m_viewXY.m_barViewOptions.m_enumGrouping == BarsGrouping.ByIndexFitWidth)
                        {
                            // In fit-width mode each stacked bar spans the whole group width
                            // centred on group.I. On a reversed X axis the bar moves one pixel
                            // left.
                            barX = group.I - groupWidth / 2f;
                            if (axisX.m_bReversed)
                            {
                                barX--;
                            }
                            barWidth = groupWidth;
                        }
                        else
                        {
                            if (axisX.m_bReversed)
                            {
                                // Without fit width, each bar is centred on group.I using its own
                                // thickness. On a reversed X axis the offset is one pixel smaller:
                                // thickness 10 gives I − 4 instead of I − 5.
                                barX = group.I - (int)(group.H[j].m_iBarThickness / 2f - 1f);
                            }
                            else
                            {
                                barX = group.I - (int)(group.H[j].m_iBarThickness / 2f);
                            }
                            barWidth = group.H[j].m_iBarThickness;
                        }
                        double barValue = group.C[j].Value - group.H[j].m_dBaseLevel;
                        if (barValue < 0.0)
                        {
                            // Negative values stack away from the base. On a normal Y axis, the
                            // rectangle starts at negativeTop and reaches the coordinate of the
                            // running negative sum. Example: negativeTop 300 and a sum coordinate
                            // of 340 give height 41, and the next bar starts at 341.
                            negativeSum += barValue;
                            if (!axisY.m_bReversed)
                            {
                                negativeBarY = negativeTop;
                                negativeBarHeight = (int)(axisY.APC(negativeSum, rangeStart, rangeEnd) - negativeBarY + 1f);
                                negativeTop += negativeBarHeight;
                            }
                            else
                            {
                                // On a reversed Y axis, the negative rectangle starts at the sum's
                                // coordinate and ends at negativeTop. negativeTop then moves back
                                // by the height.
                                negativeBarY = (int)axisY.APC(negativeSum, rangeStart, rangeEnd);
                                negativeBarHeight = (int)(negativeTop - negativeBarY + 1f);
                                negativeTop -= negativeBarHeight;
                            }
                            rect = new System.Drawing.RectangleF(barX, negativeBarY, barWidth, negativeBarHeight);
                        }
                        else
                        {
                            // Positive values, normal Y axis: the top is the sum's coordinate
                            // minus half a pixel, and the height is truncated to whole pixels.
                            // Example: positiveTop 300 and a coordinate of 250 give Y 249.5 and
                            // height 51. positiveTop becomes 249, where the next positive bar
                            // ends.
                            positiveSum += barValue;
                            float valueCoord = axisY.APC(positiveSum, rangeStart, rangeEnd);
                            if (!axisY.m_bReversed)
                            {
                                positiveBarY = valueCoord - 0.5f;
                                positiveBarHeight = (int)(positiveTop - positiveBarY + 1f);
                                positiveTop -= positiveBarHeight;
                            }
                            else
                            {
                                // On a reversed Y axis, the positive rectangle starts at
                                // positiveTop and reaches the sum's coordinate, so the stack grows
                                // in the opposite screen direction.
                                positiveBarY = positiveTop;
                                positiveBarHeight = (int)(axisY.APC(positiveSum, rangeStart, rangeEnd) - positiveBarY + 1f);
                                positiveTop += positiveBarHeight;
                            }
                            rect = new System.Drawing.RectangleF(barX, positiveBarY, barWidth, positiveBarHeight);
                        }
                        group.H[j].KOB.C.Add(rect);
                        group.H[j].KOB.F.Add(barValue);
                        group.H[j].KOB.I.Add(group.F[j]);
                    }
                }
                else if (m_viewXY.m_barViewOptions.m_enumStacking == BarsStacking.StackStretchToSum)
                {
                    // Stretch-to-sum mode stacks absolute values, scaled so that each group's
                    // total reaches m_dStackSum. The stack starts one pixel past the truncated
                    // base coordinate, pulled back by one when the Y axis is reversed.
                    float stackTop = (int)(baseLevelCoord + 1f);
                    if (axisY.m_bReversed)
                    {
                        stackTop -= 1f;
                    }
                    double scaledSum = 0.0;
                    double absoluteSum = 0.0;
                    for (int j = 0; j < barCount; j++)
                    {
                        if (m_viewXY.m_barViewOptions.m_enumGrouping == BarsGrouping.ByIndexFitWidth)
                        {
                            barX = group.I - (int)(groupWidth / 2f);
                            if (axisX.m_bReversed)
                            {
                                barX -= 1f;
                            }
                            barWidth = groupWidth;
                        }
                        else
                        {
                            if (axisX.m_bReversed)
                            {
                                barX = group.I - (int)(group.H[j].m_iBarThickness / 2f - 1f);
                            }
                            else
                            {
                                barX = group.I - (int)(group.H[j].m_iBarThickness / 2f);
                            }
                            barWidth = group.H[j].m_iBarThickness;
                        }
                        double barValue = group.C[j].Value - group.H[j].m_dBaseLevel;
                        if (barValue < 0.0)
                        {
                            // Negative values are flipped to positive, so all bars of the group
                            // stack in one direction. KOB.F then receives the absolute value, not
                            // the signed one.
                            barValue = 0.0 - barValue;
                        }
                        absoluteSum += barValue;
                        // group.K holds the sum of absolute values from CreateBarGroups. A zero
                        // sum scales every bar to 0 instead of dividing by zero, so all of that
                        // group's bars collapse to the coordinate of 0.
                        if (group.K <= double.Epsilon)
                        {
                            scaledSum = 0.0;
                        }
                        else
                        {
                            // Worked example: values 10 and 30 with K = 40 and m_dStackSum 100
                            // give cumulative scaled sums of 25 and 100. The second bar therefore
                            // ends exactly at the stack sum.
                            scaledSum = absoluteSum * m_viewXY.m_barViewOptions.m_dStackSum / group.K;
                        }
                        if (!axisY.m_bReversed)
                        {
                            // Normal Y axis: the sum's coordinate is rounded by adding 0.5 and
                            // truncating. Example: stackTop 301 and a coordinate of 250.3 give Y
                            // 250 and height 52, and stackTop becomes 249 for the next bar.
                            positiveBarY = (int)(axisY.APC(scaledSum, rangeStart, rangeEnd) + 0.5f);
                            positiveBarHeight = (int)(stackTop - positiveBarY + 1f);
                            stackTop -= positiveBarHeight;
                        }
                        else
                        {
                            positiveBarY = stackTop;
                            positiveBarHeight = (int)(axisY.APC(scaledSum, rangeStart, rangeEnd) - positiveBarY + 1.5f);
                            stackTop += positiveBarHeight;
                        }
                        rect = new System.Drawing.RectangleF(barX, positiveBarY, barWidth, positiveBarHeight);
                        group.H[j].KOB.C.Add(rect);
                        group.H[j].KOB.F.Add(barValue);
                        group.H[j].KOB.I.Add(group.F[j]);
                    }
                }
                // groupIndex only serves to limit the fit-width bar calculation to the first
                // group.
                groupIndex++;
            }
        }

        /// <summary>
        /// Writes each group's centre X into group.I, according to the grouping mode. For ByIndex
        /// and ByIndexFitWidth with at least one group, it returns the per-group width. For
        /// ByLocation, and for zero groups, it returns −1. When FI.O(segment, null) holds, the
        /// segment's bounds replace the plot's right edge and the location mapping.
        /// </summary>
        private int CalculateXGroupPositions(Arction.Wpf.SemibindableCharting.Axes.AxisX axisX, int groupCount, List<global::A.OH> groups, global::A.FI segment = null)
        {
            int result = -1;
            // rightEdge is used only by the reversed index layouts, which place groups from right
            // to left starting there.
            int rightEdge = KS - m_viewXY.m_iMarginRight;
            if (global::A.FI.O(segment, null))
            {
                rightEdge = (int)segment.J.Right;
            }
            if (m_viewXY.m_barViewOptions.m_enumGrouping == BarsGrouping.ByLocation)
            {
                // ByLocation sorts the caller's list in place using UJD. The rectangle methods
                // then walk the groups in this new order, and group.I follows each group's own A
                // value.
                Comparison<global::A.OH> comparison = UJD;
                groups.Sort(comparison);
                if (global::A.FI.O(segment, null))
                {
                    global::A.EI scale = axisX.ZK.F;
                    double scaleValue = scale.I;
                    for (int j = 0; j < groupCount; j++)
                    {
                        // Inside a segment, each group's location is mapped with axisX.ERC, using
                        // the segment's value bounds and pixel rectangle, then rounded to an
                        // integer pixel.
                        groups[j].I = MathRoutines.RoundToInt(axisX.ERC(segment.A, axisX.ZLC(segment.A), axisX.ZLC(segment.C), groups[j].A, scaleValue, segment.J.Width, segment.J.Left, segment.J.Right));
                    }
                }
                else
                {
                    for (int k = 0; k < groupCount; k++)
                    {
                        groups[k].I = MathRoutines.RoundToInt(axisX.DRC(groups[k].A, false));
                    }
                }
            }
            else if (m_viewXY.m_barViewOptions.m_enumGrouping == BarsGrouping.ByIndex)
            {
                if (groupCount > 0)
                {
                    // ByIndex divides the width left after the margins into equal slots and
                    // centres each group in its slot. Example: KS 1000, margins 50 and 50, and 4
                    // groups give slots of 225 and centres at 162, 387, 612 and 837. Reversed,
                    // from rightEdge 950, the centres are 838, 613, and so on.
                    result = (KS - m_viewXY.m_iMarginLeft - m_viewXY.m_iMarginRight) / groupCount;
                    for (int l = 0; l < groupCount; l++)
                    {
                        if (axisX.m_bReversed)
                        {
                            groups[l].I = rightEdge - l * result - result / 2;
                        }
                        else
                        {
                            groups[l].I = m_viewXY.m_iMarginLeft + l * result + result / 2;
                        }
                    }
                }
            }
            else if (m_viewXY.m_barViewOptions.m_enumGrouping == BarsGrouping.ByIndexFitWidth && groupCount > 0)
            {
                // Fit-width first removes the gaps between groups and both side margins, then
                // divides by the count and subtracts one pixel. Example: KS 1000, margins 50 and
                // 50, distance 10, side margins 20, and 4 groups give (900 − 30 − 40) / 4 − 1 =
                // 206.
                result = (KS - m_viewXY.m_iMarginLeft - m_viewXY.m_iMarginRight - m_viewXY.m_barViewOptions.m_iIndexGroupingFitGroupDistance * (groupCount - 1) - m_viewXY.m_barViewOptions.m_iIndexGroupFitSideMargins * 2) / groupCount - 1;
                int position = m_viewXY.m_iMarginLeft + m_viewXY.m_barViewOptions.m_iIndexGroupFitSideMargins;
                if (axisX.m_bReversed)
                {
                    position = rightEdge - m_viewXY.m_barViewOptions.m_iIndexGroupFitSideMargins;
                }
                // Continuing the example: position starts at 70, so the first centre is 70 + 103 =
                // 173. Each step adds 206 + 10 + 1, the extra pixel making up for the one
                // subtracted from the width, so the next centre is 390. Reversed, the walk starts
                // at rightEdge minus the side margin and steps left.
                for (int m = 0; m < groupCount; m++)
                {
                    if (axisX.m_bReversed)
                    {
                        groups[m].I = position - result / 2;
                        position -= result + m_viewXY.m_barViewOptions.m_iIndexGroupingFitGroupDistance + 1;
                    }
                    else
                    {
                        groups[m].I = position + result / 2;
                        position += result + m_viewXY.m_barViewOptions.m_iIndexGroupingFitGroupDistance + 1;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Horizontal counterpart of the vertical method. group.I is a Y centre, bars extend along
        /// X from a base coordinate, and barY steps across the bars of a group. Results go into the
        /// same three KOB lists, one entry per bar. groupCount is overwritten with groups.Count, so
        /// the passed count is ignored.
        /// </summary>
        private void CalculateHorizontalBarRectangles(Arction.Wpf.SemibindableCharting.Axes.AxisX axisX, Arction.Wpf.SemibindableCharting.Axes.AxisY axisY, int groupCount, float baseLevelCoord, List<global::A.OH> groups, int groupWidth, global::A.FI segment = null)
        {
            int groupIndex = 0;
            int fitBarWidth = 0;
            float barThickness = 0f;
            float positiveWidth = 0f;
            float positiveX = 0f;
            float negativeWidth = 0f;
            float negativeX;
            float barY = 0f;
            groupCount = groups.Count;
            for (int i = 0; i < groupCount; i++)
            {
                global::A.OH group = groups[i];
                int barCount = group.H.Count;
                if (m_viewXY.m_barViewOptions.m_enumGrouping == BarsGrouping.ByIndexFitWidth && groupIndex == 0)
                {
                    fitBarWidth = (groupWidth - (barCount - 1) * m_viewXY.m_barViewOptions.m_iBarSpacing) / barCount;
                    group.J = fitBarWidth * barCount;
                }
                // minimum is the X axis minimum, or segment.A inside a segment. It is used for the
                // keep-at-minimum base and as the first bound passed to ERC.
                double minimum = axisX.m_dMinimum;
                if (global::A.FI.O(segment, null))
                {
                    minimum = segment.A;
                }
                if (m_viewXY.m_barViewOptions.m_enumStacking == BarsStacking.None)
                {
                    if (m_viewXY.m_barViewOptions.m_enumGrouping == BarsGrouping.ByIndexFitWidth)
                    {
                        if (axisY.m_bReversed)
                        {
                            barY = group.I + (barCount * fitBarWidth + (barCount - 1) * m_viewXY.m_barViewOptions.m_iBarSpacing) / 2 - fitBarWidth;
                        }
                        else
                        {
                            barY = group.I - (barCount * fitBarWidth + (barCount - 1) * m_viewXY.m_barViewOptions.m_iBarSpacing) / 2;
                        }
                    }
                    else if (axisY.m_bReversed)
                    {
                        // Reversed Y, not fit-width: the start is centre plus half the span, minus
                        // the group's average bar thickness (J divided by the bar count). Each
                        // later bar then steps down by its thickness plus spacing.
                        barY = group.I + (group.J + (barCount - 1) * m_viewXY.m_barViewOptions.m_iBarSpacing) / 2 - group.J / group.H.Count;
                    }
                    else
                    {
                        barY = group.I - (group.J + (barCount - 1) * m_viewXY.m_barViewOptions.m_iBarSpacing) / 2;
                    }
                    // With keep-at-minimum, the base coordinate is computed once per group from
                    // minimum and reused for every bar. Otherwise each bar uses its own series'
                    // base level.
                    if (m_viewXY.m_barViewOptions.m_bBaseLevelKeepAxisAtMinimum)
                    {
                        baseLevelCoord = axisX.DRC(minimum, false);
                    }
                    float keptBaseLevel = baseLevelCoord;
                    for (int j = 0; j < barCount; j++)
                    {
                        if (m_viewXY.m_barViewOptions.m_bBaseLevelKeepAxisAtMinimum)
                        {
                            baseLevelCoord = keptBaseLevel;
                        }
                        else
                        {
                            baseLevelCoord = axisX.DRC(group.H[j].m_dBaseLevel, false);
                        }
                        if (m_viewXY.m_barViewOptions.m_enumGrouping == BarsGrouping.ByIndexFitWidth)
                        {
                            barThickness = fitBarWidth;
                        }
                        else
                        {
                            barThickness = group.H[j].m_iBarThickness;
                        }
                        // As in the vertical unstacked mode, the base level is added to the value
                        // here.
                        double barValue = group.C[j].Value + group.H[j].m_dBaseLevel;
                        float valueCoord = 0f;
                        if (global::A.FI.O(segment, null))
                        {
                            // Inside a segment, the value is mapped with ERC against the segment's
                            // bounds and pixel rectangle, using axisX.CL.I. Outside one, DRC maps
                            // it.
                            valueCoord = (float)axisX.ERC(minimum, segment.F, segment.H, barValue, axisX.CL.I, segment.J.Width, segment.J.Left, segment.J.Right);
                        }
                        else
                        {
                            valueCoord = axisX.DRC(barValue, false);
                        }
                        // Both sign branches span from the smaller to the larger X coordinate.
                        // Unlike the vertical case, no half-pixel or extra-pixel adjustment is
                        // applied. The value's sign only selects which pair of variables is used.
                        if (0.0 <= barValue)
                        {
                            if (valueCoord > baseLevelCoord)
                            {
                                positiveX = baseLevelCoord;
                                positiveWidth = valueCoord - baseLevelCoord;
                            }
                            else
                            {
                                positiveX = valueCoord;
                                positiveWidth = baseLevelCoord - valueCoord;
                            }
                            group.H[j].KOB.C.Add(new System.Drawing.RectangleF(positiveX, barY, positiveWidth, barThickness));
                            // After each rectangle, barY moves by bar thickness plus spacing: down
                            // the list on a reversed Y axis, up otherwise.
                            if (axisY.m_bReversed)
                            {
                                if (m_viewXY.m_barViewOptions.m_enumGrouping == BarsGrouping.ByIndexFitWidth)
                                {
                                    barY -= fitBarWidth + m_viewXY.m_barViewOptions.m_iBarSpacing;
                                }
                                else
                                {
                                    barY -= barThickness + m_viewXY.m_barViewOptions.m_iBarSpacing;
                                }
                            }
                            else
                            {
                                barY += barThickness + m_viewXY.m_barViewOptions.m_iBarSpacing;
                            }
                        }
                        else
                        {
                            if (valueCoord > baseLevelCoord)
                            {
                                negativeX = baseLevelCoord;
                                negativeWidth = valueCoord - baseLevelCoord;
                            }
                            else
                            {
                                negativeX = valueCoord;
                                negativeWidth = baseLevelCoord - valueCoord;
                            }
                            group.H[j].KOB.C.Add(new System.Drawing.RectangleF(negativeX, barY, negativeWidth, barThickness));
                            if (axisY.m_bReversed)
                            {
                                if (m_viewXY.m_barViewOptions.m_enumGrouping == BarsGrouping.ByIndexFitWidth)
                                {
                                    barY -= fitBarWidth + m_viewXY.m_barViewOptions.m_iBarSpacing;
                                }
                                else
                                {
                                    barY -= barThickness + m_viewXY.m_barViewOptions.m_iBarSpacing;
                                }
                            }
                            else
                            {
                                barY += barThickness + m_viewXY.m_barViewOptions.m_iBarSpacing;
                            }
                        }
                        group.H[j].KOB.F.Add(barValue);
                        group.H[j].KOB.I.Add(group.F[j]);
                    }
                }
                else if (m_viewXY.m_barViewOptions.m_enumStacking == BarsStacking.Stack)
                {
                    // Stacked horizontal bars start both stacks at the X coordinate of value 0,
                    // not at baseLevelCoord. If that coordinate is NaN inside a segment, the
                    // segment end with the smaller magnitude (A or C) is used instead.
                    double positiveSum = 0.0;
                    double negativeSum = 0.0;
                    positiveWidth = 0f;
                    negativeWidth = 0f;
                    negativeX = (positiveX = axisX.DRC(0.0, false));
                    if (global::A.FI.O(segment, null) && float.IsNaN(positiveX))
                    {
                        if (Math.Abs(segment.A) < Math.Abs(segment.C))
                        {
                            negativeX = (positiveX = axisX.DRC(segment.A, false));
                        }
                        else
                        {
                            negativeX = (positiveX = axisX.DRC(segment.C, false));
                        }
                    }
                    // In fit-width mode every bar in the group takes the full group width, centred
                    // on group.I. It is set once before the loop.
                    if (m_viewXY.m_barViewOptions.m_enumGrouping == BarsGrouping.ByIndexFitWidth)
                    {
                        barY = group.I - groupWidth / 2f;
                        barThickness = groupWidth;
                    }
                    for (int j = 0; j < barCount; j++)
                    {
                        // Other modes size and centre each bar by its own series thickness.
                        if (m_viewXY.m_barViewOptions.m_enumGrouping != BarsGrouping.ByIndexFitWidth)
                        {
                            barY = group.I - group.H[j].m_iBarThickness / 2f;
                            barThickness = group.H[j].m_iBarThickness;
                        }
                        double barValue = group.C[j].Value - group.H[j].m_dBaseLevel;
                        if (0.0 <= barValue)
                        {
                            positiveSum += barValue;
                            // Positive values, normal X axis: the width is the sum's coordinate
                            // minus the current stack end, truncated. The stack end then moves
                            // right by that width. Example: positiveX 100 and a sum coordinate of
                            // 160.7 give width 60, and the next bar starts at 160.
                            if (!axisX.m_bReversed)
                            {
                                positiveWidth = axisX.DRC(positiveSum, false) - positiveX;
                                if (global::A.FI.O(segment, null))
                                {
                                    // A NaN width inside a segment is replaced as follows. A sum
                                    // at or below segment.A gives a zero-width bar snapped to the
                                    // segment's left edge. Otherwise the bar is extended to the
                                    // segment's right edge.
                                    if (float.IsNaN(positiveWidth))
                                    {
                                        if (positiveSum <= segment.A)
                                        {
                                            positiveWidth = 0f;
                                            positiveX = (int)segment.J.Left;
                                        }
                                        else
                                        {
                                            positiveWidth = segment.J.Right - positiveX;
                                        }
                                    }
                                }
                                positiveWidth = (int)positiveWidth;
                                group.H[j].KOB.C.Add(new System.Drawing.RectangleF(positiveX, barY, positiveWidth, barThickness));
                                positiveX += positiveWidth;
                            }
                            else
                            {
                                // On a reversed X axis, positive bars grow leftward. The stack end
                                // first moves left by the truncated width, and the rectangle is
                                // then placed at the new end.
                                positiveWidth = positiveX - axisX.DRC(positiveSum, false);
                                if (global::A.FI.O(segment, null))
                                {
                                    if (float.IsNaN(positiveWidth))
                                    {
                                        if (positiveSum <= segment.A)
                                        {
                                            positiveWidth = 0f;
                                            positiveX = segment.J.Right;
                                        }
                                        else
                                        {
                                            positiveWidth = positiveX - segment.J.Left;
                                        }
                                    }
                                }
                                positiveWidth = (int)positiveWidth;
                                positiveX -= positiveWidth;
                                group.H[j].KOB.C.Add(new System.Drawing.RectangleF(positiveX, barY, positiveWidth, barThickness));
                            }
                        }
                        else
                        {
                            // Negative values keep their own sum and stack end, mirroring the
                            // positive logic in the opposite direction. Inside a segment, a sum at
                            // or beyond segment.C gives a zero-width bar.
                            negativeSum += barValue;
                            if (!axisX.m_bReversed)
                            {
                                negativeWidth = negativeX - axisX.DRC(negativeSum, false);
                                if (global::A.FI.O(segment, null))
                                {
                                    if (float.IsNaN(negativeWidth))
                                    {
                                        if (negativeSum <= segment.A)
                                        {
                                            negativeWidth = 0f;
                                            negativeX = segment.J.Right;
                                        }
                                        else
                                        {
                                            negativeWidth = negativeX - segment.J.Right;
                                        }
                                    }
                                    else if (segment.C <= negativeSum)
                                    {
                                        negativeWidth = 0f;
                                    }
                                }
                                // The width is truncated before the end moves, so the stack ends
                                // stay on whole-pixel steps.
                                negativeWidth = (int)negativeWidth;
                                negativeX -= negativeWidth;
                                group.H[j].KOB.C.Add(new System.Drawing.RectangleF(negativeX, barY, negativeWidth, barThickness));
                            }
                            else
                            {
                                negativeWidth = axisX.DRC(negativeSum, false) - negativeX;
                                if (global::A.FI.O(segment, null))
                                {
                                    if (float.IsNaN(negativeWidth))
                                    {
                                        if (negativeSum <= segment.A)
                                        {
                                            negativeWidth = 0f;
                                            negativeX = (int)segment.J.Left;
                                        }
                                        else
                                        {
                                            negativeWidth = segment.J.Right - negativeX;
                                        }
                                    }
                                    else if (segment.C <= negativeSum)
                                    {
                                        negativeWidth = 0f;
                                    }
                                }
                                negativeWidth = (int)negativeWidth;
                                // On this reversed path the negative stack end is truncated as
                                // well before the rectangle is stored.
                                negativeX = (int)negativeX;
                                group.H[j].KOB.C.Add(new System.Drawing.RectangleF(negativeX, barY, negativeWidth, barThickness));
                                negativeX += negativeWidth;
                            }
                        }
                        group.H[j].KOB.I.Add(group.F[j]);
                        group.H[j].KOB.F.Add(barValue);
                    }
                }
                else if (m_viewXY.m_barViewOptions.m_enumStacking == BarsStacking.StackStretchToSum)
                {
                    // Stretch-to-sum starts one pixel past the truncated base coordinate, pulled
                    // back by one when axisY.m_bReversed is set. Values are scaled exactly as in
                    // the vertical method.
                    positiveX = (int)(baseLevelCoord + 1f);
                    if (axisY.m_bReversed)
                    {
                        positiveX -= 1f;
                    }
                    double scaledSum = 0.0;
                    double absoluteSum = 0.0;
                    if (m_viewXY.m_barViewOptions.m_enumGrouping == BarsGrouping.ByIndexFitWidth)
                    {
                        barY = group.I - groupWidth / 2f;
                        barThickness = groupWidth;
                    }
                    for (int j = 0; j < barCount; j++)
                    {
                        if (m_viewXY.m_barViewOptions.m_enumGrouping != BarsGrouping.ByIndexFitWidth)
                        {
                            barY = group.I - group.H[j].m_iBarThickness / 2f;
                            barThickness = group.H[j].m_iBarThickness;
                        }
                        double barValue = group.C[j].Value - group.H[j].m_dBaseLevel;
                        if (barValue < 0.0)
                        {
                            barValue = 0.0 - barValue;
                        }
                        absoluteSum += barValue;
                        // A zero (or denormal) absolute sum makes every scaled sum 0, so the
                        // group's bars collapse to the coordinate of 0.
                        if (group.K <= double.Epsilon)
                        {
                            scaledSum = 0.0;
                        }
                        else
                        {
                            scaledSum = absoluteSum * m_viewXY.m_barViewOptions.m_dStackSum / group.K;
                        }
                        if (!axisX.m_bReversed)
                        {
                            // Normal X axis: each bar spans from the current stack end to the
                            // scaled sum's coordinate, untruncated, and the stack end then
                            // advances to that coordinate.
                            positiveWidth = axisX.DRC(scaledSum, false) - positiveX;
                            if (global::A.FI.O(segment, null) && float.IsNaN(positiveWidth))
                            {
                                if (scaledSum < segment.A)
                                {
                                    positiveWidth = 0f;
                                    positiveX = segment.J.Left;
                                }
                                else
                                {
                                    positiveWidth = (int)(segment.J.Right - positiveX);
                                }
                            }
                            group.H[j].KOB.C.Add(new System.Drawing.RectangleF(positiveX, barY, positiveWidth, barThickness));
                            positiveX += positiveWidth;
                        }
                        else
                        {
                            // Reversed X axis: the stack end jumps to the scaled sum's coordinate,
                            // and the width is the distance back to the previous end. The bar
                            // therefore grows leftward.
                            float previousX = positiveX;
                            positiveX = axisX.DRC(scaledSum, false);
                            positiveWidth = previousX - positiveX;
                            if (global::A.FI.O(segment, null) && float.IsNaN(positiveX))
                            {
                                if (scaledSum <= segment.A)
                                {
                                    positiveX = segment.J.Right;
                                    positiveWidth = 0f;
                                }
                                else
                                {
                                    positiveX = segment.J.Left;
                                    positiveWidth = (int)(previousX - positiveX);
                                }
                            }
                            group.H[j].KOB.C.Add(new System.Drawing.RectangleF(positiveX, barY, positiveWidth, barThickness));
                        }
                        group.H[j].KOB.F.Add(barValue);
                        group.H[j].KOB.I.Add(group.F[j]);
                    }
                }
                groupIndex++;
            }
        }

        /// <summary>
        /// Vertical-axis counterpart of CalculateXGroupPositions. It writes centre Y values into
        /// group.I, using JS and the top and bottom margins, and returns the per-group width for
        /// index modes or −1 otherwise. ByLocation maps through axisY.DRC without any segment
        /// handling, and ByIndex ignores axis reversal.
        /// </summary>
        private int CalculateYGroupPositions(Arction.Wpf.SemibindableCharting.Axes.AxisY axisY, int groupCount, List<global::A.OH> groups, int bottomEdge)
        {
            int result = -1;
            if (m_viewXY.m_barViewOptions.m_enumGrouping == BarsGrouping.ByLocation)
            {
                // The caller's list is sorted in place with UJD, as in the X version.
                Comparison<global::A.OH> comparison = UJD;
                groups.Sort(comparison);
                for (int i = 0; i < groupCount; i++)
                {
                    groups[i].I = MathRoutines.RoundToInt(axisY.DRC(groups[i].A));
                }
            }
            else if (m_viewXY.m_barViewOptions.m_enumGrouping == BarsGrouping.ByIndex)
            {
                if (groupCount > 0)
                {
                    // Example: JS 600, margins 20 and 20, and 4 groups give slots of 140, with
                    // centres at 90, 230, 370 and 510.
                    result = (JS - m_viewXY.m_iMarginTop - m_viewXY.m_iMarginBottom) / groupCount;
                    for (int j = 0; j < groupCount; j++)
                    {
                        groups[j].I = m_viewXY.m_iMarginTop + j * result + result / 2;
                    }
                }
            }
            else if (m_viewXY.m_barViewOptions.m_enumGrouping == BarsGrouping.ByIndexFitWidth && groupCount > 0)
            {
                int position = m_viewXY.m_iMarginTop + m_viewXY.m_barViewOptions.m_iIndexGroupFitSideMargins;
                // Same fit-width formula as on X. Example: JS 600, margins 20 and 20, distance 10,
                // side margins 5, and 4 groups give (560 − 30 − 10) / 4 − 1 = 129.
                result = (JS - m_viewXY.m_iMarginTop - m_viewXY.m_iMarginBottom - m_viewXY.m_barViewOptions.m_iIndexGroupingFitGroupDistance * (groupCount - 1) - m_viewXY.m_barViewOptions.m_iIndexGroupFitSideMargins * 2) / groupCount - 1;
                if (axisY.m_bReversed)
                {
                    // On a reversed Y axis, placement starts at bottomEdge minus the side margin
                    // and steps toward smaller coordinates.
                    position = bottomEdge - m_viewXY.m_barViewOptions.m_iIndexGroupFitSideMargins;
                }
                for (int k = 0; k < groupCount; k++)
                {
                    if (axisY.m_bReversed)
                    {
                        groups[k].I = position - result / 2;
                        position -= result + m_viewXY.m_barViewOptions.m_iIndexGroupingFitGroupDistance + 1;
                    }
                    else
                    {
                        groups[k].I = position + result / 2;
                        position += result + m_viewXY.m_barViewOptions.m_iIndexGroupingFitGroupDistance + 1;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Collects bar values from the series into groups added to the passed list, and returns
        /// the list's total count, including any groups already in it. For each group it stores the
        /// values in C, their indexes in F and the series in H. It also fills J (thickness) and K
        /// (sum of absolute value minus base level), which the rectangle methods read.
        /// </summary>
        private int CreateBarGroups(List<Arction.Wpf.SemibindableCharting.SeriesXY.BarSeries> barSeriesList, int valueCount, ref List<global::A.OH> groups)
        {
            if (m_viewXY.m_barViewOptions.m_enumGrouping == BarsGrouping.ByLocation)
            {
                // ByLocation first gathers the distinct Location values of all non-null series,
                // compared by exact double equality, and sorts them ascending. Each distinct
                // location becomes one group.
                List<double> locations = new List<double>();
                foreach (Arction.Wpf.SemibindableCharting.SeriesXY.BarSeries series in barSeriesList)
                {
                    if (series.m_aValues == null)
                    {
                        continue;
                    }
                    int length = series.m_aValues.Length;
                    for (int i = 0; i < length; i++)
                    {
                        double location = series.m_aValues[i].Location;
                        if (locations.IndexOf(location) < 0)
                        {
                            locations.Add(location);
                        }
                    }
                }
                locations.Sort();
                int locationCount = locations.Count;
                for (int j = 0; j < locationCount; j++)
                {
                    global::A.OH group = new global::A.OH();
                    group.A = locations[j];
                    // Each series adds at most one bar per location: the first value whose
                    // Location equals the group's exactly, then break. Series without a value at
                    // that location add nothing, so groups can hold different bar counts.
                    foreach (Arction.Wpf.SemibindableCharting.SeriesXY.BarSeries groupSeries in barSeriesList)
                    {
                        if (groupSeries.m_aValues == null)
                        {
                            continue;
                        }
                        int seriesLength = groupSeries.m_aValues.Length;
                        for (int k = 0; k < seriesLength; k++)
                        {
                            if (groupSeries.m_aValues[k].Location == group.A)
                            {
                                double barValue = groupSeries.m_aValues[k].Value - groupSeries.m_dBaseLevel;
                                group.C.Add(groupSeries.m_aValues[k]);
                                group.F.Add(k);
                                group.H.Add(groupSeries);
                                // In ByLocation, J keeps the largest bar thickness among the
                                // group's series. The index modes below add thicknesses together
                                // instead.
                                group.J = Math.Max(group.J, groupSeries.m_iBarThickness);
                                if (barValue < 0.0)
                                {
                                    // K adds the absolute distance from the series base level.
                                    // Example: value 3 with base level 5 adds 2, the same as value
                                    // 7 would.
                                    group.K += 0.0 - barValue;
                                    break;
                                }
                                group.K += barValue;
                                break;
                            }
                        }
                    }
                    groups.Add(group);
                }
            }
            else
            {
                // Index modes key groups by value index. A series contributes to each index below
                // its value count, and shorter series are skipped at higher indexes.
                int seriesCount = barSeriesList.Count;
                for (int valueIndex = 0; valueIndex < valueCount; valueIndex++)
                {
                    bool found = false;
                    for (int seriesIndex = 0; seriesIndex < seriesCount; seriesIndex++)
                    {
                        Arction.Wpf.SemibindableCharting.SeriesXY.BarSeries barSeries = barSeriesList[seriesIndex];
                        if (valueIndex >= barSeries.m_aValues.Length)
                        {
                            continue;
                        }
                        double groupLocation = valueIndex;
                        // found is reset for each series, so each series either joins the first
                        // group whose A equals the index or starts a new group.
                        found = false;
                        int existingCount = groups.Count;
                        double barValue = barSeries.m_aValues[valueIndex].Value - barSeries.m_dBaseLevel;
                        // The existing groups are searched linearly. If the list held groups
                        // before the call, a matching A among them also receives bars.
                        for (int n = 0; n < existingCount; n++)
                        {
                            global::A.OH existingGroup = groups[n];
                            if (existingGroup.A == groupLocation)
                            {
                                found = true;
                                existingGroup.C.Add(barSeries.m_aValues[valueIndex]);
                                existingGroup.F.Add(valueIndex);
                                existingGroup.H.Add(barSeries);
                                // Here J grows by each added series' thickness, so it ends as the
                                // sum of the group's bar thicknesses.
                                existingGroup.J += barSeries.m_iBarThickness;
                                if (barValue < 0.0)
                                {
                                    existingGroup.K += 0.0 - barValue;
                                    break;
                                }
                                existingGroup.K += barValue;
                                break;
                            }
                        }
                        if (found)
                        {
                            continue;
                        }
                        global::A.OH newGroup = new global::A.OH();
                        newGroup.A = groupLocation;
                        newGroup.C.Add(barSeries.m_aValues[valueIndex]);
                        newGroup.F.Add(valueIndex);
                        newGroup.H.Add(barSeries);
                        newGroup.J += barSeries.m_iBarThickness;
                        if (barValue < 0.0)
                        {
                            newGroup.K += 0.0 - barValue;
                        }
                        else
                        {
                            newGroup.K += barValue;
                        }
                        groups.Add(newGroup);
                    }
                }
            }
            // The count returned covers the whole list, not just the groups created by this call.
            return groups.Count;
        }

        /// <summary>
        /// Returns the mapping speed test results and resets them.
        /// </summary>
        /// <returns></returns>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public object[] GetAndResetMappingSpeedResults()
        {
            // The results are fetched, and per the summary reset, only when m_rd is a
            // RenderingEngine11. Otherwise the method returns an empty array rather than null.
            if (m_rd as Arction.RenderingEngine11.RenderingEngine11 != null)
            {
                return ExtensionsClass.OC<object>((m_rd as Arction.RenderingEngine11.RenderingEngine11).GetAndResetMappingMeasData());
            }
            return new object[0];
        }
    }
}
