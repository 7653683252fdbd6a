/*
 * Draws the X-axis side of an XY chart into the renderer `m_rd`. Small helpers place Y tick
 * segments, keep points inside a coordinate range and pick a label step that makes labels fit.
 * `DrawMiniScale` places a Y bar and an X bar sized to rounded scale values and queues their
 * labels into a caller-owned text list. The grid methods build line geometry for the triggering
 * grids once, cache it on the axis and redraw it on later calls, optionally stenciled by the axis
 * regions. `DrawXAxes` walks every X axis, splits a sweeping axis into two clipped passes,
 * collects label batches and hands some of them to `m_viewXY.SCC`.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.Wpf.SemibindableCharting.Axes;

namespace Arction.Wpf.SemibindableCharting
{
    public sealed partial class LightningChartUltimate : System.Windows.Controls.ContentControl, System.Windows.IWeakEventListener, IChartNode, global::A.A, IDisposable
    {
        /// <summary>
        /// Writes one horizontal segment into `points[index]` and `points[index + 1]`, so both
        /// slots must exist and `lengthIndex` must be valid for `tickLengths`. With custom ticks
        /// off, the segment spans `tickStartX` to `tickEndX`. With custom ticks on, its length is
        /// `tickLengths[lengthIndex]` and its anchor comes from the major tick style's alignment
        /// whichever length is used. Example: start 10, end 20, length 4. Near gives 16..20, Center
        /// gives 13..17, and any other alignment gives 10..14.
        /// </summary>
        private static void SetYTickLinePoints(int tickStartX, int tickEndX, double[] tickLengths, AxisY axis, float minCoord, float maxCoord, PointFloat[] points, int index, double value, int lengthIndex)
        {
            // Y is computed once from `APC` and rounded, then copied to the second point at the
            // end, which keeps the segment exactly horizontal.
            points[index].Y = MathRoutines.RoundToInt(axis.APC(value, minCoord, maxCoord));
            if (axis.m_bCustomTicksEnabled)
            {
                if (axis.m_majorTickStyle.m_enumAlignment == Alignment.Near)
                {
                    points[index].X = tickEndX - (float)tickLengths[lengthIndex];
                    points[index + 1].X = tickEndX;
                }
                else if (axis.m_majorTickStyle.m_enumAlignment == Alignment.Center)
                {
                    // The midpoint is computed in float, so an odd span such as 10..21 centers at
                    // 15.5 rather than truncating.
                    float center = (tickEndX + tickStartX) / 2f;
                    points[index].X = center - (float)tickLengths[lengthIndex] / 2f;
                    points[index + 1].X = center + (float)tickLengths[lengthIndex] / 2f;
                }
                else
                {
                    points[index].X = tickStartX;
                    points[index + 1].X = tickStartX + (float)tickLengths[lengthIndex];
                }
            }
            else
            {
                points[index].X = tickStartX;
                points[index + 1].X = tickEndX;
            }
            points[index + 1].Y = points[index].Y;
        }

        /// <summary>
        /// Returns a new array holding, in their original order, the points whose Y lies in the
        /// inclusive range. The bounds may be given in either order because they are swapped first.
        /// Example: min 5 and max 1 become 1..5, so Y values 0, 3 and 5 keep only 3 and 5. An empty
        /// input yields an empty array.
        /// </summary>
        private PointFloat[] FilterPointsByY(PointFloat[] points, float min, float max)
        {
            if (min > max)
            {
                float temp = max;
                max = min;
                min = temp;
            }
            // Allocates the full input length up front, then trims it to the kept count with
            // `Array.Resize` at the end, which avoids a second pass.
            PointFloat[] result = new PointFloat[points.Length];
            int pointCount = points.Length;
            int resultCount = 0;
            for (int i = 0; i < pointCount; i++)
            {
                if (min <= points[i].Y && points[i].Y <= max)
                {
                    result[resultCount++] = points[i];
                }
            }
            Array.Resize(ref result, resultCount);
            return result;
        }

        /// <summary>
        /// Same filter as `FilterPointsByY` but tested on X, with the same bound swap, inclusive
        /// ends and order preservation.
        /// </summary>
        private PointFloat[] FilterPointsByX(PointFloat[] points, float min, float max)
        {
            if (min > max)
            {
                float temp = max;
                max = min;
                min = temp;
            }
            PointFloat[] result = new PointFloat[points.Length];
            int pointCount = points.Length;
            int resultCount = 0;
            for (int i = 0; i < pointCount; i++)
            {
                if (min <= points[i].X && points[i].X <= max)
                {
                    result[resultCount++] = points[i];
                }
            }
            Array.Resize(ref result, resultCount);
            return result;
        }

        /// <summary>
        /// Returns how many values to advance between drawn labels so the widest label fits
        /// `availableSize`. It formats the min, the max and the first `valueCount` entries of
        /// `values`. It reports the longest text length and the largest `PK.H` result, rounded up,
        /// through the ref parameters.
        /// </summary>
        private int CalculateLabelStep(AxisBase axis, double maxValue, double minValue, string labelFormat, string valueFormat, double[] values, int valueCount, Font font, GD measureText, float availableSize, ref int maxTextLength, ref int maxLabelSize)
        {
            int step = 1;
            string text = axis.FormatAxisValue(minValue, valueFormat, labelFormat);
            // The fixed (0, 1) vector and the label angle are passed to `PK.H` with every measured
            // text, so all sizes are compared on the same basis.
            global::SharpDX.Mathematics.Vector2 direction = new global::SharpDX.Mathematics.Vector2(0f, 1f);
            if (!string.IsNullOrEmpty(text))
            {
                maxTextLength = text.Length;
                maxLabelSize = (int)Math.Ceiling((double)global::A.PK.H(TV.Invoke(text, font), axis.m_dLabelsAngle, direction));
            }
            text = axis.FormatAxisValue(maxValue, valueFormat, labelFormat);
            if (!string.IsNullOrEmpty(text))
            {
                int size = Math.Max(maxLabelSize, (int)Math.Ceiling((double)global::A.PK.H(TV.Invoke(text, font), axis.m_dLabelsAngle, direction)));
                if (maxLabelSize < size)
                {
                    maxLabelSize = size;
                }
                int length = text.Length;
                if (maxTextLength < length)
                {
                    maxTextLength = length;
                }
            }
            // Axis values are measured with the `measureText` delegate, while the min and max
            // labels above use `TV`. Empty formatted texts are skipped entirely.
            for (int i = 0; i < valueCount; i++)
            {
                double value = values[i];
                text = axis.FormatAxisValue(value, valueFormat, labelFormat);
                if (!string.IsNullOrEmpty(text))
                {
                    if (maxTextLength < text.Length)
                    {
                        maxTextLength = text.Length;
                    }
                    int size = (int)Math.Ceiling((double)global::A.PK.H(measureText.Invoke(text, font), axis.m_dLabelsAngle, direction));
                    if (maxLabelSize < size)
                    {
                        maxLabelSize = size;
                    }
                }
            }
            // The plus 2 allows a slight overfill. Example: 98 pixels and a label size of 20 give
            // (98 + 2) / 20 = 5 labels. The integer division needs `maxLabelSize` above zero,
            // which means at least one non-empty label or a positive incoming value.
            int fitCount = ((int)availableSize + 2) / maxLabelSize;
            // At least one label is always assumed to fit, so the step below never divides by
            // zero.
            if (fitCount < 1)
            {
                fitCount = 1;
            }
            // Example: 12 values with 5 fitting gives a step of 12 / 5 + 1 = 3. Exactly 10 values
            // with 5 fitting still gives 10 / 5 + 1 = 3. When all values fit, the step stays 1.
            if (fitCount < valueCount)
            {
                step = valueCount / fitCount + 1;
            }
            return step;
        }

        /// <summary>
        /// Draws the mini scale of `axisY` against the first X axis: a vertical bar when `m_bShowY`
        /// is set and a horizontal bar when `m_bShowX` is set, each with end caps and an optional
        /// label. The `top` and `bottom` arguments bound vertical placement, and
        /// `offsetX`/`offsetY` shift the result. Label batch items, including shadows, are appended
        /// to `textItems`, and label backgrounds are drawn through `IHD`.
        /// </summary>
        private void DrawMiniScale(AxisY axisY, float top, float bottom, int offsetX, int offsetY, ref List<BatchTextDrawItem> textItems)
        {
            // Without any X axis there is nothing to size the horizontal bar against, so nothing
            // is drawn.
            if (m_viewXY.m_listXAxes == null || m_viewXY.m_listXAxes.Count == 0)
            {
                return;
            }
            AxisX axisX = (m_viewXY.m_listXAxes != null) ? m_viewXY.m_listXAxes[0] : null;
            // `ACC` and `BCC` are the `NRE` results for the preferred width on the X axis and the
            // preferred height on the Y axis. They are the raw values that the rounded values
            // below are compared with.
            axisY.m_miniScale.ACC = m_viewXY.NRE(axisX, axisY.m_miniScale.m_preferredSize.Width, 0, -1, -1d);
            axisY.m_miniScale.BCC = m_viewXY.NRE(axisY, 0, axisY.m_miniScale.m_preferredSize.Height, -1, -1d);
            // `BCC` is negated when it is negative, so the Y label shows a positive magnitude.
            // Width and height get their own sign fix afterwards.
            if (axisY.m_miniScale.BCC < 0d)
            {
                axisY.m_miniScale.BCC = -axisY.m_miniScale.BCC;
            }
            // `CalculateUserFriendlyScaleRange` returns the rounded values into `CCC` and `DCC`,
            // and writes `ECC` and `FCC`. These are later used as format strings when the values
            // are printed in the labels.
            axisY.m_miniScale.CCC = AxisBase.CalculateUserFriendlyScaleRange(axisY.m_miniScale.ACC, out axisY.m_miniScale.ECC, UserFriendlyScaleCalcCondition.Nearest, (ScaleMultipleFlags)3);
            axisY.m_miniScale.DCC = AxisBase.CalculateUserFriendlyScaleRange(axisY.m_miniScale.BCC, out axisY.m_miniScale.FCC, UserFriendlyScaleCalcCondition.Nearest, (ScaleMultipleFlags)3);
            // Each bar is the preferred size scaled by the ratio of the rounded value to the raw
            // value. Example: raw 8, rounded 5 and a preferred width of 80 give a width of round(5
            // / 8 × 80) = 50.
            int width = (int)Math.Round(axisY.m_miniScale.CCC / axisY.m_miniScale.ACC * axisY.m_miniScale.m_preferredSize.Width);
            int height = (int)Math.Round(axisY.m_miniScale.DCC / axisY.m_miniScale.BCC * axisY.m_miniScale.m_preferredSize.Height);
            if (width < 0)
            {
                width = -width;
            }
            if (height < 0)
            {
                height = -height;
            }
            // If an alignment matches none of the listed values, that coordinate stays 0 before
            // the offsets are added.
            int x = 0;
            float y = 0f;
            if (axisY.m_miniScale.m_enumHorizAlign == AlignmentHorizontal.Left)
            {
                x = m_viewXY.m_iMarginLeft + axisY.m_miniScale.m_offset.m_iX;
            }
            else if (axisY.m_miniScale.m_enumHorizAlign == AlignmentHorizontal.Center)
            {
                // Horizontal centering uses the midpoint between the left margin and `KS` minus
                // the right margin, then subtracts half the bar width with integer division.
                x = (m_viewXY.m_iMarginLeft + KS - m_viewXY.m_iMarginRight) / 2 + axisY.m_miniScale.m_offset.m_iX - width / 2;
            }
            else if (axisY.m_miniScale.m_enumHorizAlign == AlignmentHorizontal.Right)
            {
                x = KS - m_viewXY.m_iMarginRight + axisY.m_miniScale.m_offset.m_iX - width;
            }
            if (axisY.m_miniScale.m_enumVertAlign == AlignmentVertical.Top)
            {
                y = top + axisY.m_miniScale.m_offset.m_iY;
            }
            else if (axisY.m_miniScale.m_enumVertAlign == AlignmentVertical.Center)
            {
                // Vertical centering is between the passed `top` and `bottom`. `height / 2` is
                // integer division, so an odd height shifts the scale up by half a pixel.
                y = (top + bottom) / 2f + axisY.m_miniScale.m_offset.m_iY - height / 2;
            }
            else if (axisY.m_miniScale.m_enumVertAlign == AlignmentVertical.Bottom)
            {
                y = bottom + axisY.m_miniScale.m_offset.m_iY - height;
            }
            x += offsetX;
            y += offsetY;
            // The final pixel position, including the offsets, is passed to `FRC` on both axes.
            // Their outputs are stored in `GCC` and `HCC`.
            axisX.FRC(x, out axisY.m_miniScale.GCC, false);
            axisY.FRC(y, out axisY.m_miniScale.HCC);
            // The caps are 1 pixel thick, and the corner pieces are 2 pixels long. A cap spans the
            // bar thickness plus 2 corners on each side: a thickness of 3 gives a cap length of 7.
            int capThickness = 1;
            int cornerWidth = 2;
            int capLength = axisY.m_miniScale.m_iThickness + 2 * cornerWidth;
            if (axisY.m_miniScale.m_bShowY)
            {
                // On a logarithmic Y axis, only an information message is raised through `IIC` and
                // the Y bar is skipped. The X bar below is still handled.
                if (axisY.m_scaleType == ScaleType.Logarithmic)
                {
                    IIC(MessageSeverity.Information, MessageType.InvalidLogAxisOperation, this, global::A.FN.C(35185), "", false, null);
                }
                else
                {
                    // The bar starts one cap below `y` and loses one more cap in Center direction,
                    // where the bottom cap sits inside the height too.
                    int barHeight = height - capThickness;
                    if (axisY.m_miniScale.m_enumDirection == VerticalDirection.Center)
                    {
                        barHeight -= capThickness;
                    }
                    m_rd.DrawRect(new RectangleF(x, y + capThickness, axisY.m_miniScale.m_iThickness, barHeight), axisY.m_miniScale.m_color);
                    // The top cap is centered on the bar using integer halves. With a thickness of
                    // 3 and a cap length of 7, it starts at x - 3 + 1 = x - 2 and covers x - 2 to
                    // x + 5.
                    m_rd.DrawRect(new RectangleF(x - capLength / 2 + axisY.m_miniScale.m_iThickness / 2, y, capLength, capThickness), axisY.m_miniScale.m_color);
                    int bottomCapWidth = cornerWidth;
                    // When the X bar is also shown from a corner, the bottom cap is only a 2-pixel
                    // stub so the bars meet in an L. Otherwise it is a full cap.
                    if (!axisY.m_miniScale.m_bShowX || axisY.m_miniScale.Direction == VerticalDirection.Center)
                    {
                        bottomCapWidth = capLength;
                    }
                    m_rd.DrawRect(new RectangleF(x - capLength / 2 + axisY.m_miniScale.m_iThickness / 2, y + height - capThickness, bottomCapWidth, capThickness), axisY.m_miniScale.m_color);
                    if (axisY.m_miniScale.m_labelY.m_bVisible)
                    {
                        // The label text is the rounded value formatted with `FCC`, then the fixed
                        // separator from `FN.C`, then the Y axis units title.
                        string text = string.Concat(axisY.m_miniScale.DCC.ToString(axisY.m_miniScale.FCC), global::A.FN.C(26303), axisY.m_units.m_strTitleText);
                        Alignment textAlignY = Alignment.Center;
                        Alignment textAlignX = Alignment.Near;
                        // The label sits `m_iDistance` pixels left of the bar. Its anchor point
                        // follows the label alignment, but the text alignment is inverted: Near
                        // anchors at the top with Far text alignment, and Far anchors at the
                        // bottom with Near text alignment.
                        int labelX = x - axisY.m_miniScale.m_labelY.m_iDistance;
                        float labelY = 0f;
                        if (axisY.m_miniScale.m_labelY.m_enumAlign == Alignment.Near)
                        {
                            textAlignY = Alignment.Far;
                            labelY = y;
                        }
                        else if (axisY.m_miniScale.m_labelY.m_enumAlign == Alignment.Center)
                        {
                            textAlignY = Alignment.Center;
                            labelY = y + height / 2;
                        }
                        else if (axisY.m_miniScale.m_labelY.m_enumAlign == Alignment.Far)
                        {
                            textAlignY = Alignment.Near;
                            labelY = y + height;
                        }
                        // `LSE` is called first whenever `m_fontWinforms` is null, so the font
                        // read on the next line comes after that call.
                        if (axisY.m_miniScale.m_labelY.m_font.m_fontWinforms == null)
                        {
                            axisY.m_miniScale.m_labelY.m_font.LSE();
                        }
                        Font winforms = axisY.m_miniScale.m_labelY.m_font.m_fontWinforms;
                        BatchTextDrawItem batchTextDrawItem = new BatchTextDrawItem(axisY.m_miniScale.m_labelY, null, text, new PointFloat(labelX, labelY), winforms, axisY.m_miniScale.m_labelY.m_color, textAlignX, textAlignY, axisY.m_miniScale.m_labelY.m_dAngle, ref axisY.m_miniScale.m_labelY.XDB);
                        // The items returned by the shadow's `RAE` are appended before the label
                        // item itself, so they precede it in `textItems`.
                        textItems.AddRange(axisY.m_miniScale.m_labelY.m_shadow.RAE(batchTextDrawItem));
                        textItems.Add(batchTextDrawItem);
                        // `XDB` is overwritten with the cast `TV` result for the text. The
                        // background rectangle is that size, centered on the point `QBD` returns
                        // for the item.
                        axisY.m_miniScale.m_labelY.XDB = (RectangleF)TV.Invoke(text, winforms);
                        PointFloat center = QBD(batchTextDrawItem, TV);
                        RectangleF bounds = new RectangleF(center.X - axisY.m_miniScale.m_labelY.XDB.Width / 2f, center.Y - axisY.m_miniScale.m_labelY.XDB.Height / 2f, axisY.m_miniScale.m_labelY.XDB.Width, axisY.m_miniScale.m_labelY.XDB.Height);
                        IHD(bounds, new PointFloat(0.5f, 0.5f), axisY.m_miniScale.m_labelY.m_fill, false, RectangleF.Empty, axisY.m_miniScale.m_labelY.m_dAngle, axisY.m_miniScale.m_labelY.m_border.m_style, axisY.m_miniScale.m_labelY.m_border.m_fWidth, axisY.m_miniScale.m_labelY.m_border.m_color1, axisY.m_miniScale.m_labelY.m_border.m_color2, false);
                    }
                }
            }
            if (axisY.m_miniScale.m_bShowX)
            {
                // On a logarithmic X axis, the method raises a message and returns, after any Y
                // part has already been drawn.
                if (axisX.m_scaleType == ScaleType.Logarithmic)
                {
                    IIC(MessageSeverity.Information, MessageType.InvalidLogAxisOperation, this, global::A.FN.C(35312), "", false, null);
                    return;
                }
                // By default the bar lies along the top edge. With Center direction and a Y bar,
                // it runs through the middle and its start cap is dropped, because the Y bar
                // already crosses it there. With Bottom direction, it lies along the bottom edge.
                float barY = y;
                bool drawStartCap = true;
                if (axisY.m_miniScale.m_enumDirection == VerticalDirection.Center && axisY.m_miniScale.m_bShowY)
                {
                    barY = y + height / 2 - axisY.m_miniScale.m_iThickness / 2;
                    drawStartCap = false;
                }
                else if (axisY.m_miniScale.m_enumDirection == VerticalDirection.Bottom)
                {
                    barY = y + height - axisY.m_miniScale.m_iThickness;
                }
                // With a Y bar, the X bar starts right after the Y bar's thickness and stops one
                // cap short of the end. The start cap is a 2-pixel stub at the bottom corner.
                int barWidth = width - axisY.m_miniScale.m_iThickness - capThickness;
                int barX = x + axisY.m_miniScale.m_iThickness;
                float startCapY = y + height;
                int startCapHeight = cornerWidth;
                // Without a Y bar, the bar spans from x + 1 to one cap before the end. The start
                // cap becomes a full-length cap centered on the bar, matching the end cap.
                if (!axisY.m_miniScale.m_bShowY)
                {
                    barX = x + capThickness;
                    barWidth = width - 2 * capThickness;
                    startCapY = barY - capLength / 2 + axisY.m_miniScale.m_iThickness / 2;
                    startCapHeight = capLength;
                }
                m_rd.DrawRect(new RectangleF(barX, barY, barWidth, axisY.m_miniScale.m_iThickness), axisY.m_miniScale.m_color);
                if (drawStartCap)
                {
                    m_rd.DrawRect(new RectangleF(x, startCapY, capThickness, startCapHeight), axisY.m_miniScale.m_color);
                }
                // The end cap always sits in the last pixel column of the scale, centered on the
                // bar's thickness.
                m_rd.DrawRect(new RectangleF(x + width - capThickness, barY - capLength / 2 + axisY.m_miniScale.m_iThickness / 2, capThickness, capLength), axisY.m_miniScale.m_color);
                if (axisY.m_miniScale.m_labelX.m_bVisible)
                {
                    // Same label scheme as the Y label: the rounded value formatted with `ECC`,
                    // the separator and the X axis units title.
                    string text2 = string.Concat(axisY.m_miniScale.CCC.ToString(axisY.m_miniScale.ECC), global::A.FN.C(26303), axisX.m_units.m_strTitleText);
                    // Unlike the Y label, the vertical text alignment copies the label alignment
                    // directly. Near places the label `m_iDistance` above the bar, Center on the
                    // bar's middle, and Far the distance below the bar.
                    Alignment textAlignY2 = axisY.m_miniScale.m_labelX.m_enumAlign;
                    Alignment textAlignX2 = Alignment.Center;
                    int labelX2 = x + width / 2;
                    float labelY2 = 0f;
                    if (axisY.m_miniScale.m_labelX.m_enumAlign == Alignment.Near)
                    {
                        labelY2 = barY - axisY.m_miniScale.m_labelX.m_iDistance;
                    }
                    else if (axisY.m_miniScale.m_labelX.m_enumAlign == Alignment.Center)
                    {
                        labelY2 = barY + axisY.m_miniScale.m_iThickness / 2;
                    }
                    else if (axisY.m_miniScale.m_labelX.m_enumAlign == Alignment.Far)
                    {
                        labelY2 = barY + axisY.m_miniScale.m_iThickness + axisY.m_miniScale.m_labelX.m_iDistance;
                    }
                    if (axisY.m_miniScale.m_labelX.m_font.m_fontWinforms == null)
                    {
                        axisY.m_miniScale.m_labelX.m_font.LSE();
                    }
                    Font winforms2 = axisY.m_miniScale.m_labelX.m_font.m_fontWinforms;
                    BatchTextDrawItem batchTextDrawItem2 = new BatchTextDrawItem(axisY.m_miniScale.m_labelX, null, text2, new PointFloat(labelX2, labelY2), winforms2, axisY.m_miniScale.m_labelX.m_color, textAlignX2, textAlignY2, axisY.m_miniScale.m_labelX.m_dAngle, ref axisY.m_miniScale.m_labelX.XDB);
                    textItems.AddRange(axisY.m_miniScale.m_labelX.m_shadow.RAE(batchTextDrawItem2));
                    textItems.Add(batchTextDrawItem2);
                    axisY.m_miniScale.m_labelX.XDB = (RectangleF)TV.Invoke(text2, winforms2);
                    PointFloat center2 = QBD(batchTextDrawItem2, TV);
                    RectangleF bounds2 = new RectangleF(center2.X - axisY.m_miniScale.m_labelX.XDB.Width / 2f, center2.Y - axisY.m_miniScale.m_labelX.XDB.Height / 2f, axisY.m_miniScale.m_labelX.XDB.Width, axisY.m_miniScale.m_labelX.XDB.Height);
                    IHD(bounds2, new PointFloat(0.5f, 0.5f), axisY.m_miniScale.m_labelX.m_fill, false, RectangleF.Empty, axisY.m_miniScale.m_labelX.m_dAngle, axisY.m_miniScale.m_labelX.m_border.m_style, axisY.m_miniScale.m_labelX.m_border.m_fWidth, axisY.m_miniScale.m_labelX.m_border.m_color1, axisY.m_miniScale.m_labelX.m_border.m_color2, false);
                }
            }
        }

        /// <summary>
        /// Draws only the major grid lines of `axisX` for one part of the range through `BID`, with
        /// ticks and labels off. The label lists are passed as null refs. It does nothing when the
        /// grid is missing or hidden.
        /// </summary>
        private void DrawXAxisMajorGrid(AxisX axisX, int part, int sweepPhase, double minimum, double maximum, int level, global::A.FI region)
        {
            if (axisX.m_majorGrid == null || !axisX.m_majorGrid.m_bVisible)
            {
                return;
            }
            bool drawTicks = false;
            bool drawGrid = true;
            List<BatchTextDrawItem> list = null;
            List<BatchTextDrawItem> list2 = null;
            List<BatchTextDrawItem> list3 = null;
            // Enabling and then disabling anti-aliasing leaves it off for the grid lines.
            m_rd.EnableAntiAlias(true);
            m_rd.EnableAntiAlias(false);
            BID(axisX, part, sweepPhase, m_viewXY.m_iMarginTop, m_viewXY.ADC.Height, level, minimum, maximum, false, false, drawTicks, drawGrid, false, ref list, ref list2, ref list3, region);
            // When `FI.O(region, null)` holds and `region.I` is non-negative, the axis's `PK` and
            // `RK` draw data are disposed and nulled after drawing.
            if (global::A.FI.O(region, null) && 0 <= region.I)
            {
                if (axisX.PK != null)
                {
                    DrawData.DisposeAndNull(ref axisX.PK);
                }
                if (axisX.RK != null)
                {
                    DrawData.DisposeAndNull(ref axisX.RK);
                }
            }
        }

        /// <summary>
        /// Draws the static minor grid of the triggering options as vertical lines evenly spread
        /// between the left margin and `KS` minus the right margin. The geometry is built only
        /// while `MI` is null and reused afterwards. Margin or division changes therefore take
        /// effect only once `MI` is nulled.
        /// </summary>
        private void DrawTriggeringMinorGrid(AxisX axisX)
        {
            if (axisX.m_triggering.MI == null)
            {
                // The line count is major divisions × minor divisions + 1. Example: 4 × 5 gives 21
                // lines and 42 points. Fewer than 2 lines returns without drawing.
                int num = (int)(axisX.m_triggering.m_staticXGridMajorOptions.m_uiDivCount * axisX.m_triggering.m_staticXGridMinorOptions.m_uiDivCount) + 1;
                if (num < 2)
                {
                    return;
                }
                int num2 = num * 2;
                PointFloat[] array = new PointFloat[num2];
                float num3 = m_viewXY.m_iMarginLeft;
                // Spacing is the plot span divided by the number of gaps. Example: a 400-pixel
                // span with 5 lines gives 100.
                float num4 = (float)(KS - m_viewXY.m_iMarginRight - m_viewXY.m_iMarginLeft) / (float)(num - 1);
                for (int i = 0; i < num2; i += 2)
                {
                    // `i` steps by 2, so `i * num4 / 2` is the line index times the spacing.
                    // Example: `i` = 4 gives an offset of 200. Only X is set here, for both points
                    // of each pair, before the array goes through `MKD` with the minor grid
                    // options.
                    float a = num3 + i * num4 / 2f;
                    array[i].X = a;
                    array[i + 1].X = a;
                }
                axisX.m_triggering.MI = m_rd.MakeLineDrawData(MKD(array, true, axisX.m_triggering.m_staticXGridMinorOptions), true, 1f, unchecked((LinePattern)(-1)), 1, (LineAntialias)0, axisX.m_triggering.m_staticXGridMinorOptions.m_color.ToArgb(), (LineJointMitering)0, true, false);
            }
            bool flag = false;
            // When the axis has regions, each region's `J` rectangle is written to the stencil
            // through a temporary draw data that is disposed at once. The stencil is disabled
            // after drawing only if it was used.
            if (axisX.ZK.A != null && 0 < axisX.ZK.A.Count)
            {
                flag = true;
                foreach (global::A.FI region in axisX.ZK.A)
                {
                    DrawData drawData = m_rd.MakeRectangleRotatedDrawData(region.J, 0d, System.Drawing.Color.White);
                    m_rd.DrawDataAsStencil(drawData);
                    DrawData.DisposeAndNull(ref drawData);
                }
            }
            m_rd.DrawWithDrawData(axisX.m_triggering.MI);
            if (flag)
            {
                m_rd.DisableStencil();
            }
        }

        /// <summary>
        /// Major counterpart of the minor grid: major divisions + 1 lines, the same spacing and
        /// point layout, cached in `NI`, with no region stencil.
        /// </summary>
        private void DrawTriggeringMajorGrid(AxisX axisX)
        {
            if (axisX.m_triggering.NI == null)
            {
                // Example: 4 divisions give 5 lines at 0, 25, 50, 75 and 100 percent of the span.
                // Zero divisions give 1 line, so nothing is drawn.
                int num = (int)axisX.m_triggering.m_staticXGridMajorOptions.m_uiDivCount + 1;
                if (num < 2)
                {
                    return;
                }
                int num2 = num * 2;
                PointFloat[] array = new PointFloat[num2];
                float num3 = m_viewXY.m_iMarginLeft;
                float num4 = (float)(KS - m_viewXY.m_iMarginRight - m_viewXY.m_iMarginLeft) / (float)(num - 1);
                for (int i = 0; i < num2; i += 2)
                {
                    float a = num3 + i * num4 / 2f;
                    array[i].X = a;
                    array[i + 1].X = a;
                }
                axisX.m_triggering.NI = m_rd.MakeLineDrawData(MKD(array, true, axisX.m_triggering.m_staticXGridMajorOptions), true, 1f, unchecked((LinePattern)(-1)), 1, (LineAntialias)0, axisX.m_triggering.m_staticXGridMajorOptions.m_color.ToArgb(), (LineJointMitering)0, true, false);
            }
            m_rd.DrawWithDrawData(axisX.m_triggering.NI);
        }

        /// <summary>
        /// Draws ticks and labels for each of the first `EAB` axes in `UZ`, with grid drawing off,
        /// passing `FAB[i]` as the position to `BID`. Per-axis label batches are drawn right away.
        /// `list` gathers items from every axis and is drawn once at the end. Batches returned in
        /// `list2` or `list3` are appended to `m_viewXY.SCC`, which is cleared first.
        /// </summary>
        private void DrawXAxes()
        {
            m_rd.EnableAntiAlias(true);
            m_rd.EnableAntiAlias(false);
            bool drawTicks = true;
            bool drawGrid = false;
            bool drawLabels = true;
            m_viewXY.SCC.Clear();
            List<BatchTextDrawItem> list = new List<BatchTextDrawItem>();
            List<BatchTextDrawItem> list2 = new List<BatchTextDrawItem>();
            List<BatchTextDrawItem> list3 = new List<BatchTextDrawItem>();
            // These running indices advance only for axes that own the matching object, so `ZZ`,
            // `AAB`, `CAB` and `DAB` are consumed in order rather than by axis position.
            int titleIndex = 0;
            int unitsIndex = 0;
            int majorTickIndex = 0;
            int minorTickIndex = 0;
            for (int i = 0; i < EAB; i++)
            {
                AxisX axisX = UZ[i];
                float num = FAB[i];
                // `XDC` is called whenever either `H` or `F` is missing, before anything else uses
                // the axis.
                if (axisX.H == null || axisX.F == null)
                {
                    axisX.XDC(m_viewXY);
                }
                bool flag3 = axisX.PQC(m_viewXY);
                // In sweeping mode, the gap is a percentage of the range. Example: min 0, max 100
                // and 10 percent give a gap of 10. A scroll position above 90, such as 95,
                // switches to the two-part draw (`num2` = 2). Otherwise one unclipped pass covers
                // min to max.
                if (axisX.m_enumScrollMode == XAxisScrollMode.Sweeping)
                {
                    int num2 = 1;
                    double num3 = axisX.m_dMaximum - axisX.m_dMinimum;
                    double num4 = axisX.m_dSweepingGapPercents * num3 / 100d;
                    if (axisX.m_dScrollPos > axisX.m_dMaximum - num4)
                    {
                        num2 = 2;
                    }
                    if (num2 == 1)
                    {
                        m_rd.SetClipRect(Rectangle.Empty);
                        List<BatchTextDrawItem> list4 = new List<BatchTextDrawItem>();
                        BID(axisX, 0, num2, num, m_viewXY.ADC.Height, 0, axisX.m_dMinimum, axisX.m_dMaximum, drawLabels, flag3, drawTicks, drawGrid, true, ref list4, ref list, ref list2, null);
                        if (list4.Count > 0)
                        {
                            m_rd.DrawRotatedStringBatch(list4, false);
                        }
                        if (0 < list2.Count)
                        {
                            m_viewXY.SCC.AddRange(list2);
                        }
                        ExtensionsClass.GB(list4);
                    }
                    else
                    {
                        // Example: scroll 95, range 100 and gap 10 give `num5` = 5, the value
                        // whose pixel position bounds the first clip rectangle `UK`. `width` is
                        // the gap in pixels, taken as the plot span times the gap percentage.
                        double num5 = axisX.m_dScrollPos - num3 + num4;
                        int width = MathRoutines.RoundToInt((KS - m_viewXY.m_iMarginLeft - m_viewXY.m_iMarginRight) * axisX.m_dSweepingGapPercents / 100d);
                        Rectangle aDC = m_viewXY.ADC;
                        // Reversed axes clip from just left of the plot area up to `num5`'s pixel.
                        // Normal axes clip from that pixel to `KS` minus the right margin, plus 1.
                        // A non-positive width skips the first part.
                        if (axisX.m_bReversed)
                        {
                            axisX.UK.X = aDC.X - 1;
                            axisX.UK.Width = MathRoutines.RoundToInt(axisX.DRC(num5, false) - m_viewXY.m_iMarginLeft);
                        }
                        else
                        {
                            axisX.UK.X = MathRoutines.RoundToInt(axisX.DRC(num5, false));
                            axisX.UK.Width = KS - m_viewXY.m_iMarginRight - axisX.UK.X + 1;
                        }
                        if (axisX.UK.Width > 0)
                        {
                            axisX.UK.Y = 0;
                            axisX.UK.Height = JS;
                            List<BatchTextDrawItem> list5 = new List<BatchTextDrawItem>();
                            m_rd.SetClipRect(axisX.UK);
                            BID(axisX, 0, num2, num, m_viewXY.ADC.Height, 0, axisX.m_dMinimum, axisX.m_dMaximum, drawLabels, flag3, drawTicks, drawGrid, true, ref list5, ref list, ref list2, null);
                            // Labels are drawn with the clip temporarily widened: to `KS` on a
                            // normal axis, or from 0 through the left margin on a reversed one.
                            // This keeps labels that overhang the region uncut. `UK` is then
                            // restored to the tick clip.
                            if (list5.Count > 0)
                            {
                                int width2 = axisX.UK.Width;
                                int x = axisX.UK.X;
                                if (axisX.m_bReversed)
                                {
                                    axisX.UK.Width = m_viewXY.m_iMarginLeft + width2;
                                    axisX.UK.X = 0;
                                }
                                else
                                {
                                    axisX.UK.Width = KS - x;
                                }
                                m_rd.SetClipRect(axisX.UK);
                                m_rd.DrawRotatedStringBatch(list5, false);
                                axisX.UK.X = x;
                                axisX.UK.Width = width2;
                            }
                            if (0 < list2.Count)
                            {
                                m_viewXY.SCC.AddRange(list2);
                            }
                            m_rd.SetClipRect(Rectangle.Empty);
                            ExtensionsClass.GB(list5);
                        }
                        // `flag4` is set when the gap would run past the plot edge. In that case
                        // `VK` is sized to the plot width minus the gap, and the label clip is not
                        // widened.
                        bool flag4 = false;
                        if (axisX.m_bReversed)
                        {
                            // The second part's boundary is the scroll position minus one range.
                            // Example: 95 - 100 = -5 maps to its pixel through `DRC`.
                            int num6 = MathRoutines.RoundToInt(axisX.DRC(axisX.m_dScrollPos - num3, false));
                            axisX.VK.X = num6;
                            if (num6 - width < aDC.Left)
                            {
                                axisX.VK.Width = aDC.Right - aDC.Left - width;
                                flag4 = true;
                            }
                            else
                            {
                                axisX.VK.Width = aDC.Right - num6;
                            }
                        }
                        else
                        {
                            int num7 = MathRoutines.RoundToInt(axisX.DRC(axisX.m_dScrollPos - num3, false));
                            if (num7 + width > KS - m_viewXY.m_iMarginRight)
                            {
                                axisX.VK.Width = KS - width - m_viewXY.m_iMarginLeft - m_viewXY.m_iMarginRight;
                                flag4 = true;
                            }
                            else
                            {
                                axisX.VK.X = aDC.X - 1;
                                axisX.VK.Width = num7 - axisX.VK.X;
                            }
                        }
                        if (axisX.VK.Width > 0)
                        {
                            List<BatchTextDrawItem> list6 = new List<BatchTextDrawItem>();
                            axisX.VK.Y = 0;
                            axisX.VK.Height = JS;
                            axisX.XK = 0;
                            m_rd.SetClipRect(axisX.VK);
                            // The second pass is part 1, with min and max shifted up by one range
                            // (0..100 becomes 100..200). Its text returns through `list3` instead
                            // of `list2`. `XK` is zeroed before it runs.
                            BID(axisX, 1, num2, num, m_viewXY.ADC.Height, 0, axisX.m_dMinimum + num3, axisX.m_dMaximum + num3, drawLabels, flag3, drawTicks, drawGrid, true, ref list6, ref list, ref list3, null);
                            if (list6.Count > 0)
                            {
                                int width3 = axisX.VK.Width;
                                int x2 = axisX.VK.X;
                                if (axisX.m_bReversed)
                                {
                                    if (!flag4)
                                    {
                                        axisX.VK.Width = KS - x2;
                                    }
                                }
                                else if (!flag4)
                                {
                                    axisX.VK.X = 0;
                                    axisX.VK.Width = m_viewXY.m_iMarginLeft + width3;
                                }
                                m_rd.SetClipRect(axisX.VK);
                                m_rd.DrawRotatedStringBatch(list6, false);
                                axisX.VK.X = x2;
                                axisX.VK.Width = width3;
                            }
                            if (0 < list3.Count)
                            {
                                m_viewXY.SCC.AddRange(list3);
                            }
                            m_rd.SetClipRect(Rectangle.Empty);
                            ExtensionsClass.GB(list6);
                        }
                    }
                }
                else
                {
                    // For a non-sweeping axis, `UK` is set to `BDC`. When the axis has regions,
                    // each region is drawn over its own `A`..`C` range, with `WK` holding the
                    // region index. After that, `YRC` reports breaks, and `CID` runs for the first
                    // break when its style is nonzero.
                    axisX.UK = m_viewXY.BDC;
                    List<BatchTextDrawItem> list7 = new List<BatchTextDrawItem>();
                    m_rd.SetClipRect(RectangleF.Empty);
                    if (axisX.ZK.A != null && 0 < axisX.ZK.A.Count)
                    {
                        for (int j = 0; j < axisX.ZK.A.Count; j++)
                        {
                            global::A.FI region = axisX.ZK.A[j];
                            axisX.WK = j;
                            BID(axisX, 0, 1, num, m_viewXY.ADC.Height, 0, region.A, region.C, drawLabels, flag3, drawTicks, drawGrid, true, ref list7, ref list, ref list3, region);
                        }
                        float num8 = 0f;
                        float num9 = 0f;
                        ScaleBreak firstBreak = null;
                        ScaleBreak secondBreak = null;
                        axisX.YRC(ref firstBreak, ref secondBreak, ref num8, ref num9);
                        if (firstBreak != null && (int)firstBreak.m_style != 0)
                        {
                            CID(axisX, null, firstBreak);
                        }
                    }
                    else
                    {
                        BID(axisX, 0, 1, num, m_viewXY.ADC.Height, 0, axisX.m_dMinimum, axisX.m_dMaximum, drawLabels, flag3, drawTicks, drawGrid, true, ref list7, ref list, ref list3, null);
                    }
                    if (list7.Count > 0)
                    {
                        m_rd.DrawRotatedStringBatch(list7, false);
                    }
                    if (0 < list3.Count)
                    {
                        m_viewXY.SCC.AddRange(list3);
                    }
                    ExtensionsClass.GB(list7);
                }
                // When `GAB` is set, the title and units vertical alignment, the labels position,
                // the axis alignment and the tick alignments are reassigned from the lists. `WZ`
                // and `BAB` are indexed by axis position; the others use the running indices.
                if (GAB)
                {
                    if (axisX.m_title != null && ZZ.Count != 0)
                    {
                        axisX.m_title.m_enumVertAlign = ZZ[titleIndex++];
                    }
                    if (axisX.m_units != null && AAB.Count != 0)
                    {
                        axisX.m_units.m_enumVertAlign = AAB[unitsIndex++];
                    }
                    axisX.m_enumLabelsPos = WZ[i];
                    axisX.m_enumAlignment = BAB[i];
                    if (axisX.m_majorTickStyle != null && CAB.Count != 0)
                    {
                        axisX.m_majorTickStyle.m_enumAlignment = CAB[majorTickIndex++];
                    }
                    if (axisX.m_minorTickStyle != null && DAB.Count != 0)
                    {
                        axisX.m_minorTickStyle.m_enumAlignment = DAB[minorTickIndex++];
                    }
                }
            }
            // The combined `list` is drawn with clipping cleared and the previous clip restored
            // afterwards. The items of `list` and `list2` are disposed here, while the items in
            // `list3` are not.
            RectangleF clipRect = m_rd.GetClipRect();
            m_rd.SetClipRect(RectangleF.Empty);
            if (list.Count > 0)
            {
                m_rd.DrawRotatedStringBatch(list, false);
            }
            foreach (BatchTextDrawItem item in list)
            {
                item.Dispose();
            }
            foreach (BatchTextDrawItem item2 in list2)
            {
                item2.Dispose();
            }
            m_rd.SetClipRect(clipRect);
        }
    }
}
