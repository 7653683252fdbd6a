/*
 * Draws one X axis of the XY view for one stage, which selects between two tick sets and two sets
 * of cached draw data. It first works out the axis line's vertical position, the tick geometry and
 * the axis.HZB rectangle. It then maps each major tick value to a pixel x and queues labels,
 * skipping any that would overlap the previous one. Next it builds minor tick points, alternating
 * grid strips in the shared XL list and the minor and major grid lines, then draws the axis bar,
 * tick marks, scale nibs and scale-break marker. Label, title and units text goes into the
 * caller's ref lists for later batch drawing. In branches guarded by FE.O(segment, null), the
 * segment's J rectangle limits drawing through clip or stencil.
 */
namespace Arction.WinForms.Charting
{
    using A;
    using Arction.RenderingDefinitions;
    using Arction.RenderingEngine;
    using Arction.WinForms.Charting;
    using Arction.WinForms.Charting.Annotations;
    using Arction.WinForms.Charting.Axes;
    using Arction.WinForms.Charting.SeriesXY;
    using Arction.WinForms.Charting.Views;
    using Arction.WinForms.Charting.Views.ViewPolar;
    using Arction.WinForms.Charting.Views.ViewXY;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition.Hosting;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.Security.Permissions;
    using System.Windows.Forms;
    using System.Xml.Serialization;

    public sealed partial class LightningChartUltimate : UserControl, IChartNode, JE, IDisposable
    {
        /// <summary>
        /// Nothing is computed or drawn unless the axis is visible; an invisible axis leaves HZB,
        /// EZB, the nibs and the caller's lists untouched. minimum and maximum are the value range
        /// drawn in this call and may differ from axis.m_dMinimum and m_dMaximum, which the nib
        /// test near the end relies on.
        /// </summary>
        private void YWC(AxisX axis, int stage, int reserved, float top, float height, int axisIndex, double minimum, double maximum, bool highlightEnabled, bool drawNibs, bool drawAxis, bool drawGrid, bool drawTitles, ref List<BatchTextDrawItem> labelItems, ref List<BatchTextDrawItem> titleItems, ref List<BatchTextDrawItem> titleDrawItems, FE segment = null)
        {
            int labelWidth;
            int tickX;
            if (axis.m_bVisible)
            {
                Views.ViewXY.AxisLayout axisLayout = this.m_viewXY.m_axisLayout;
                XAxisAutoPlacement placement = XAxisAutoPlacement.Off;
                if (axisLayout != null)
                {
                    placement = axisLayout.m_XAxisAutoPlacement;
                }
                // With auto placement off, the axis sits at m_dPositionInPercents of height below
                // top, e.g. top 50, height 400, 25 % gives 150; otherwise it sits at top. The int
                // cast truncates to a whole pixel.
                float axisY = (int) (placement == XAxisAutoPlacement.Off ? (float) (top + ((float) ((axis.m_dPositionInPercents / 100.0) * height))) : top);
                int majorTickLength = 0;
                int minorTickLength = 0;
                int labelGap = (int) axis.m_fLabelTickGap;
                double[] ticks = null;
                bool[] tickIsBolds = null;
                double[] solidPartOfLineLengths = null;
                int[] colorsForSolidPartOfLine = null;
                double maxSolidPartOfLineLength = 0.0;
                // With custom ticks, ULE supplies the tick values plus a bold flag, a solid line
                // length and a color per tick, and the longest solid length, which stands in for
                // the major tick length below.
                if (axis.m_bCustomTicksEnabled)
                {
                    ticks = axis.ULE(minimum, maximum, out tickIsBolds, out solidPartOfLineLengths, out colorsForSolidPartOfLine, drawGrid, drawAxis, out maxSolidPartOfLineLength);
                }
                // A hidden major tick style forces length 0, so hidden ticks neither enlarge HZB
                // nor shift the labels.
                if (axis.m_majorTickStyle != null)
                {
                    if (axis.m_bCustomTicksEnabled)
                    {
                        majorTickLength = (int) maxSolidPartOfLineLength;
                    }
                    else
                    {
                        majorTickLength = axis.m_majorTickStyle.m_iLineLength;
                    }
                    if (!axis.m_majorTickStyle.m_bVisible)
                    {
                        majorTickLength = 0;
                    }
                }
                if ((axis.m_minorTickStyle != null) && axis.m_minorTickStyle.m_bVisible)
                {
                    minorTickLength = axis.m_minorTickStyle.m_iLineLength;
                }
                // The offset moves the bar's top edge relative to axisY: Top shifts it up by the
                // full thickness, Center by half, Bottom not at all. With thickness 7, Top gives
                // -7 and Center gives -3, because the int cast truncates -3.5.
                int alignmentOffset = 0;
                if (axis.m_enumAlignment == AlignmentVertical.Top)
                {
                    alignmentOffset = (int) -axis.m_dAxisThickness;
                }
                else if (axis.m_enumAlignment == AlignmentVertical.Center)
                {
                    alignmentOffset = (int) (-axis.m_dAxisThickness / 2.0);
                }
                // axis.HZB spans the horizontal pixel extent of the plot. Its height is the bar
                // thickness plus a gap on each side plus AWB when labels show, e.g. 7 + 2·3 + 14 =
                // 27, or thickness plus one gap without labels.
                axis.HZB.X = GM;
                axis.HZB.Width = ((au - GM) - IM);
                if (axis.m_bLabelsVisible)
                {
                    axis.HZB.Height = (int) ((axis.m_dAxisThickness + (2f * axis.m_fLabelTickGap)) + axis.AWB);
                }
                else
                {
                    axis.HZB.Height = (int) (axis.m_dAxisThickness + axis.m_fLabelTickGap);
                }
                // HZB must be at least as tall as the longest major or minor tick, so long ticks
                // stay inside it.
                axis.HZB.Height = Math.Max(axis.HZB.Height, majorTickLength);
                axis.HZB.Height = Math.Max(axis.HZB.Height, minorTickLength);
                // Default start is the bar's top edge (axisY + offset), so ticks hang downward
                // from it; this is also the result for Far alignment.
                float majorTickStart = axisY + alignmentOffset;
                if (axis.m_majorTickStyle != null)
                {
                    // Center alignment centres the tick on the bar's midline: axisY 300, length
                    // 10, offset 0, thickness 7 gives start 300 - 5 + 3 = 298, end 308.
                    if (axis.m_majorTickStyle.m_enumAlignment == Alignment.Center)
                    {
                        majorTickStart = ((axisY - (majorTickLength / 2)) + alignmentOffset) + ((int) (axis.m_dAxisThickness / 2.0));
                        axis.HZB.Y = (int)majorTickStart;
                    }
                    else if (axis.m_majorTickStyle.m_enumAlignment == Alignment.Near)
                    {
                        // Near alignment makes the tick end on the bar's bottom edge and extend
                        // upward: 300 - 10 + 0 + 7 = 297, end 307. HZB is then placed entirely
                        // above axisY.
                        majorTickStart = ((axisY - majorTickLength) + alignmentOffset) + ((int) axis.m_dAxisThickness);
                        axis.HZB.Y = ((int) axisY) - axis.HZB.Height;
                    }
                    else
                    {
                        axis.HZB.Y = (int)majorTickStart;
                    }
                }
                else
                {
                    // HZB.Y is taken before majorTickStart is reassigned. With no major tick style
                    // the length is 0, so the start stays at axisY + offset.
                    axis.HZB.Y = (int)majorTickStart;
                    majorTickStart = (axisY - majorTickLength) + alignmentOffset;
                }
                // majorTickEnd is the far end of every non-custom major tick and the reference for
                // the label anchor.
                float majorTickEnd = majorTickStart + majorTickLength;
                float labelY = axisY;
                // Near labels anchor labelGap pixels before the tick start and Far labels labelGap
                // pixels after the tick end. Any other position keeps the anchor at axisY.
                if (axis.m_enumLabelsPos == Alignment.Near)
                {
                    labelY = majorTickStart - labelGap;
                }
                if (axis.m_enumLabelsPos == Alignment.Far)
                {
                    labelY = majorTickEnd + labelGap;
                }
                // Minor ticks follow the same alignment rule as major ticks, using the minor
                // length. Without a minor style they start at the bar's top edge.
                float minorTickStart = axisY + alignmentOffset;
                if (axis.m_minorTickStyle != null)
                {
                    if (axis.m_minorTickStyle.m_enumAlignment == Alignment.Center)
                    {
                        minorTickStart = ((axisY - (minorTickLength / 2)) + alignmentOffset) + ((int) (axis.m_dAxisThickness / 2.0));
                    }
                    else if (axis.m_minorTickStyle.m_enumAlignment == Alignment.Near)
                    {
                        minorTickStart = ((axisY - minorTickLength) + alignmentOffset) + ((int) axis.m_dAxisThickness);
                    }
                }
                float minorTickEnd = minorTickStart + minorTickLength;
                int pointIndex = 0;
                string format;
                EE manipulation;
                // Stage 0 reads formatting from RYB.F and, for non-custom ticks, the tick values
                // from RYB.A at index OYB. Custom tick values from ULE are kept in either stage.
                if (stage == 0)
                {
                    manipulation = axis.RYB.F;
                    if (!axis.m_bCustomTicksEnabled)
                    {
                        ticks = axis.RYB.A[axis.OYB].L;
                    }
                }
                else
                {
                    manipulation = axis.RYB.H;
                    // Other stages read from RYB.H and RYB.C at index PYB. When RYB.C is empty the
                    // ticks stay null, tickCount becomes 0 and no tick, label or strip is
                    // produced.
                    if (!axis.m_bCustomTicksEnabled && (0 < axis.RYB.C.Count))
                    {
                        ticks = axis.RYB.C[axis.PYB].L;
                    }
                }
                // Both format strings go to FormatAxisValue as the fallback text source, and
                // manipulation.I is passed as the magnitude to every LLE value-to-pixel mapping
                // below.
                string format2 = manipulation.C;
                format = manipulation.F;
                // axis.NVB seeds the starting label edge, half of it to each side of the range.
                axis.NVB = axis.GLE(true);
                bool isLogarithmic = axis.m_scaleType == ScaleType.Logarithmic;
                // Default pixel range runs from GM to au - IM, and plotWidth is its length.
                int plotWidth = ((au - GM) - IM);
                float leftLimit = GM;
                float rightLimit = au - IM;
                // A segment narrows the range to start at J.Left and end at the smaller of the
                // current right limit and J.Right + 0.5, both truncated to int; plotWidth is
                // recomputed from them.
                if (global::A.FE.O(segment, null))
                {
                    leftLimit = (int) segment.J.Left;
                    rightLimit = (int) ((rightLimit < segment.J.Right) ? rightLimit : (segment.J.Right + 0.5f));
                    plotWidth = (int) (rightLimit - leftLimit);
                }
                int tickCount = 0;
                if (ticks != null)
                {
                    tickCount = ticks.Length;
                }
                // Each tick owns two points, start and end, at indices 2i and 2i+1. This pairing
                // is assumed by the grid, strip and tick drawing below.
                PointFloat[] majorTickPoints = new PointFloat[tickCount * 2];
                PointFloat tickPoint = new PointFloat();
                Font font = axis.m_labelsFont;
                Color fontColor = axis.m_labelsFontColor;
                RectangleF labelRect = RectangleF.Empty;
                int maxLabelLength = 0;
                int maxLabelWidth = 0;
                // AXC returns the label step used to thin non-custom labels (every
                // labeledTickCount-th tick is a candidate), along with the longest label's
                // character count and pixel width, which scale the width estimates below.
                int labeledTickCount = this.AXC(axis, minimum, maximum, format2, format, ticks, tickCount, font, BG, out maxLabelLength, out maxLabelWidth);
                // lastLabelEdge tracks the far edge of the last placed label. Starting at -NVB/2
                // lets the first left-to-right label pass the overlap test.
                int lastLabelEdge = -axis.NVB / 2;
                // Reversed axes place labels right to left, so the edge starts past the right end
                // (J.Right or au) plus NVB/2.
                if (axis.m_bReversed)
                {
                    if (global::A.FE.O(segment, null))
                    {
                        lastLabelEdge = (int) (segment.J.Right + (axis.NVB / 2));
                    }
                    else
                    {
                        lastLabelEdge = au + (axis.NVB / 2);
                    }
                }
                // Only custom ticks with division reduction off skip the overlap test and label
                // every tick.
                bool labelAllTicks = axis.m_bCustomTicksEnabled && !axis.m_bDivisionReduction;
                // Minimum pixel gap required between neighbouring labels.
                int labelSpacing = 4;
                double magnitude = manipulation.I;
                for (int i = 0; i < tickCount; i++)
                {
                    double tick = ticks[i];
                    // LLE converts the tick value to a pixel x using the range, its SIE-mapped
                    // ends, the magnitude and the pixel limits. The result is rounded to a whole
                    // pixel.
                    tickX = MathRoutines.RoundToInt((float) axis.LLE(minimum, axis.SIE(minimum), axis.SIE(maximum), tick, magnitude, plotWidth, leftLimit, rightLimit));
                    majorTickPoints[pointIndex].X = tickX;
                    majorTickPoints[pointIndex].Y = majorTickStart;
                    majorTickPoints[pointIndex + 1].X = tickX;
                    // Custom ticks are shortened so their drawn length equals the tick's own solid
                    // length: end - (maxLength - solid) = start + solid, e.g. start 300, max 12,
                    // solid 5 gives end 305.
                    if (axis.m_bCustomTicksEnabled && (solidPartOfLineLengths.Length > 0))
                    {
                        majorTickPoints[pointIndex + 1].Y = majorTickEnd - (majorTickLength - ((float) solidPartOfLineLengths[i]));
                    }
                    else
                    {
                        majorTickPoints[pointIndex + 1].Y = majorTickEnd;
                    }
                    // Only ticks inside [minimum, maximum] get a label, and only when the axis
                    // itself is drawn; ticks outside still keep their points.
                    if (drawAxis && (axis.m_bLabelsVisible && ((minimum <= tick) && (tick <= maximum))))
                    {
                        // Per-tick text from BJE takes priority; the formatted value is used only
                        // when BJE gives null or empty.
                        string divisionText = axis.BJE(tick);
                        if (string.IsNullOrEmpty(divisionText))
                        {
                            divisionText = axis.FormatAxisValue(tick, format, format2);
                        }
                        if (!string.IsNullOrEmpty(divisionText))
                        {
                            // Width is estimated proportionally from character count: with the
                            // widest label 60 px for 6 characters, "12.5" gets 40 px and a half
                            // width of 20. A zero character count yields width 0, so the label is
                            // skipped.
                            if (0 < maxLabelLength)
                            {
                                labelWidth = (int) ((((float) divisionText.Length) * maxLabelWidth) / maxLabelLength);
                            }
                            else
                            {
                                labelWidth = 0;
                            }
                            if (labelWidth > 0)
                            {
                                int halfLabelWidth = labelWidth / 2;
                                bool drawLabel = false;
                                // For custom ticks the first tick is always labeled. Others are
                                // labeled only when, after the 4 px spacing, they clear the
                                // previous label's edge with 1 px slack. Example: edge 120, tickX
                                // 150, half 20 gives 126 > 119, so the label is drawn.
                                if (axis.m_bCustomTicksEnabled)
                                {
                                    if (labelAllTicks || (i == 0))
                                    {
                                        drawLabel = true;
                                    }
                                    else if (axis.m_bReversed)
                                    {
                                        // Reversed: the label's right edge plus spacing must lie
                                        // left of the previous label's left edge.
                                        if (((tickX + halfLabelWidth) + labelSpacing) < (lastLabelEdge + 1))
                                        {
                                            drawLabel = true;
                                        }
                                    }
                                    else if ((lastLabelEdge - 1) < (((tickX - halfLabelWidth) - labelSpacing)))
                                    {
                                        drawLabel = true;
                                    }
                                    // Accepted labels move the edge to their far side: 150 + 20 =
                                    // 170 in the example above.
                                    if (drawLabel)
                                    {
                                        if (axis.m_bReversed)
                                        {
                                            lastLabelEdge = tickX - halfLabelWidth;
                                        }
                                        else
                                        {
                                            lastLabelEdge = tickX + halfLabelWidth;
                                        }
                                    }
                                }
                                else if ((labelAllTicks || ((i % labeledTickCount) == 0)) || (((i == (tickCount - 1)) && (labeledTickCount == 1))))
                                {
                                    // Non-custom candidates must pass the same overlap test
                                    // without the 1 px slack. labelAllTicks accepts a candidate
                                    // outright and only moves the edge.
                                    if (labelAllTicks)
                                    {
                                        drawLabel = true;
                                        if (axis.m_bReversed)
                                        {
                                            lastLabelEdge = tickX - halfLabelWidth;
                                        }
                                        else
                                        {
                                            lastLabelEdge = tickX + halfLabelWidth;
                                        }
                                    }
                                    else if (axis.m_bReversed)
                                    {
                                        // Mirror of the forward test for reversed axes: the new
                                        // label's right side plus spacing must stay left of the
                                        // previous left edge.
                                        if (((tickX + halfLabelWidth) + labelSpacing) < lastLabelEdge)
                                        {
                                            drawLabel = true;
                                            lastLabelEdge = tickX - halfLabelWidth;
                                        }
                                    }
                                    else if (lastLabelEdge < (((tickX - halfLabelWidth) - labelSpacing)))
                                    {
                                        drawLabel = true;
                                        lastLabelEdge = tickX + halfLabelWidth;
                                    }
                                }
                                // A label that passes the spacing test but lies outside the pixel
                                // range (±1 px) is not queued. It has still moved lastLabelEdge,
                                // so it still blocks its neighbours.
                                if (drawLabel && ((leftLimit <= (tickX + 1)) && ((tickX - 1) <= rightLimit)))
                                {
                                    tickPoint.X = tickX;
                                    tickPoint.Y = MathRoutines.RoundToInt(labelY);
                                    if (axis.m_bLabelsVisible)
                                    {
                                        // The label is centred horizontally on the tick. Its
                                        // vertical alignment follows the labels position and it is
                                        // rotated by the labels angle; the item is queued for
                                        // batch drawing, not drawn here.
                                        labelItems.Add(new BatchTextDrawItem(axis.m_majorTickStyle, axis.m_title, divisionText, tickPoint, font, fontColor, Alignment.Center, axis.m_enumLabelsPos, axis.m_dLabelsAngle, ref labelRect));
                                    }
                                }
                            }
                        }
                    }
                    // Advances by two for every tick, labeled or not, keeping tick i at points 2i
                    // and 2i+1.
                    pointIndex += 2;
                }
                PointFloat[] minorTickPoints = null;
                // Minor tick points are built when either the minor grid or the minor ticks are
                // visible and there is at least one major tick; otherwise they stay null.
                if (((axis.m_minorGrid != null) && axis.m_minorGrid.m_bVisible) || ((axis.m_minorTickStyle != null) && axis.m_minorTickStyle.m_bVisible))
                {
                    if (tickCount > 0)
                    {
                        // Logarithmic axes derive minor points from the major points and values
                        // using the log base. Linear axes map values through HZC with the same
                        // range, magnitude and limits as the major ticks.
                        if (isLogarithmic)
                        {
                            minorTickPoints = IZC(majorTickPoints, ticks, true, axis.m_iMinorDivCount, (float) minorTickStart, (float) minorTickEnd, leftLimit, rightLimit, axis.m_bReversed, axis.m_dLogBase, axis);
                        }
                        else
                        {
                            minorTickPoints = HZC(ticks, axis, minimum, maximum, magnitude, plotWidth, (float) minorTickStart, (float) minorTickEnd, leftLimit, rightLimit);
                        }
                    }
                }
                int majorPointCount = majorTickPoints.Length;
                // Strips are drawn only for the X axis whose index equals the layout's
                // m_iXGridAxisIndex, and only while drawing grids.
                if (((axisLayout != null) && (axisIndex == axisLayout.m_iXGridAxisIndex)) & drawGrid)
                {
                    if ((axisLayout.m_axisGridStrips == XYAxisGridStrips.Both) || (axisLayout.m_axisGridStrips == XYAxisGridStrips.X))
                    {
                        if (axis.m_bCustomTicksEnabled)
                        {
                            // Custom ticks form strips from consecutive pairs of WVB entries (0–1,
                            // 2–3, …). With an odd count the last entry has no partner and gives
                            // no strip.
                            int count = axis.WVB.Count;
                            if (count > 1)
                            {
                                this.XL.Clear();
                                for (int j = 0; j < count; j++)
                                {
                                    CustomAxisTick firstTick = axis.WVB[j];
                                    float firstX = MathRoutines.RoundToInt((float) axis.LLE(minimum, axis.SIE(minimum), axis.SIE(maximum), firstTick.m_dValue, magnitude, plotWidth, leftLimit, rightLimit));
                                    // Advancing j here as well as in the loop header consumes two
                                    // entries per iteration.
                                    j++;
                                    if (j < count)
                                    {
                                        CustomAxisTick secondTick = axis.WVB[j];
                                        float secondX = MathRoutines.RoundToInt((float) axis.LLE(minimum, axis.SIE(minimum), axis.SIE(maximum), secondTick.m_dValue, magnitude, plotWidth, leftLimit, rightLimit));
                                        float stripStart = 0f;
                                        float stripEnd = 0f;
                                        bool hasStrip = false;
                                        // If both pair values pass ticks.AC, the strip spans
                                        // between them. If only one does, the strip extends from
                                        // it to the pixel of axis.m_dMaximum or m_dMinimum. If
                                        // neither does, no strip is added.
                                        if (ticks.AC<double>(firstTick.m_dValue) && ticks.AC<double>(secondTick.m_dValue))
                                        {
                                            stripStart = firstX;
                                            stripEnd = secondX;
                                            hasStrip = true;
                                        }
                                        else if (ticks.AC<double>(firstTick.m_dValue) && !ticks.AC<double>(secondTick.m_dValue))
                                        {
                                            stripStart = firstX;
                                            stripEnd = MathRoutines.RoundToInt((float) axis.LLE(minimum, axis.SIE(minimum), axis.SIE(maximum), axis.m_dMaximum, magnitude, plotWidth, leftLimit, rightLimit));
                                            hasStrip = true;
                                        }
                                        else if (!ticks.AC<double>(firstTick.m_dValue) && ticks.AC<double>(secondTick.m_dValue))
                                        {
                                            stripStart = MathRoutines.RoundToInt((float) axis.LLE(minimum, axis.SIE(minimum), axis.SIE(maximum), axis.m_dMinimum, magnitude, plotWidth, leftLimit, rightLimit));
                                            stripEnd = secondX;
                                            hasStrip = true;
                                        }
                                        // Every strip covers the vertical span HM to at - JM;
                                        // horizontally it uses Min and Abs so reversed axes still
                                        // give a positive width.
                                        if (hasStrip)
                                        {
                                            RectangleF strip = new RectangleF {
                                                Y = HM,
                                                Height = ((at - JM) - HM),
                                                Width = Math.Abs((float) (stripStart - stripEnd)),
                                                X = Math.Min(stripStart, stripEnd)
                                            };
                                            this.XL.Add(strip);
                                        }
                                    }
                                }
                            }
                        }
                        else if (2 < majorPointCount)
                        {
                            // Regular strips need at least two ticks (more than two points)
                            // because the strip period comes from the first tick step.
                            int index = 0;
                            int tickArrayLength = ticks.Length;
                            // axis.QZB is the persistent phase anchor. While it passes
                            // ChartTools.IB or is zero, it is seeded from successive tick values.
                            while (((ChartTools.IB(axis.QZB) || (axis.QZB == 0.0)) && (index < tickArrayLength)))
                            {
                                axis.QZB = ticks[index++];
                            }
                            // Strips shade every other tick interval, so their period is twice the
                            // tick step.
                            double stripPeriod = (ticks[1] - ticks[0]) * 2.0;
                            int firstPointIndex = 0;
                            // Comparing the phase of ticks[0] with the anchor keeps shading on the
                            // same intervals while scrolling. With step 10, anchor 0 and ticks 10,
                            // 20, 30, the gap is 10 > 20/8, so shading starts at the second tick;
                            // either way the interval 10–20 is shaded.
                            if ((stripPeriod / 8.0) < Math.Abs((double) (Math.Abs((double) (ticks[0] % stripPeriod)) - Math.Abs((double) (axis.QZB % stripPeriod)))))
                            {
                                axis.QZB = ticks[1];
                                firstPointIndex = 2;
                            }
                            else
                            {
                                axis.QZB = ticks[0];
                            }
                            RectangleF stripRect = new RectangleF {
                                Y = HM,
                                Height = ((at - JM) - HM)
                            };
                            // pointCursor indexes the start point of the tick that ends each
                            // strip; each strip spans from the tick at pointCursor - 2 to the tick
                            // at pointCursor.
                            int pointCursor = firstPointIndex;
                            this.XL.Clear();
                            float leftEdge = (int) leftLimit;
                            float rightEdge = (int) rightLimit;
                            int pointCount = majorTickPoints.Length;
                            // The rectangle starts at the second tick with zero width so the loop
                            // condition holds on entry.
                            stripRect.X = majorTickPoints[2].X;
                            // Pixel distance between the first two ticks, used to extrapolate
                            // strips before the first tick and past the last one.
                            float tickSpacing = Math.Abs((float) (majorTickPoints[0].X - majorTickPoints[2].X));
                            float direction = axis.m_bReversed ? -1f : 1f;
                            // Stops once a strip lies wholly outside the pixel range or the cursor
                            // runs two points past the array end.
                            while ((leftEdge <= (stripRect.X + stripRect.Width)) && ((rightEdge >= stripRect.X) && (pointCursor <= (pointCount + 2))))
                            {
                                float stripLeft = 0f;
                                float stripRight = 0f;
                                // Past the last tick, the right end is extrapolated from the
                                // previous strip by its width plus two tick spacings, with the
                                // direction flipped on reversed axes.
                                stripRight = (pointCursor < pointCount) ? majorTickPoints[pointCursor].X : (stripRect.X + ((stripRect.Width + (2f * tickSpacing)) * direction));
                                // Before the second tick or past the array, the left end is one
                                // tick spacing before the right end; otherwise it is the previous
                                // tick's x.
                                stripLeft = ((pointCursor < 2) || (pointCursor > pointCount)) ? (stripRight - (tickSpacing * direction)) : majorTickPoints[pointCursor - 2].X;
                                stripRect.Width = Math.Abs((float) (stripRight - stripLeft));
                                stripRect.X = Math.Min(stripLeft, stripRight);
                                this.XL.Add(stripRect);
                                // Skipping four points (two ticks) leaves every other interval
                                // unshaded.
                                pointCursor += 4;
                            }
                        }
                        // Strip draw data is built and disposed within this call; it is not cached
                        // on the axis.
                        if (0 < this.XL.Count)
                        {
                            // The current clip is saved and restored after drawing so strip
                            // clipping does not affect later drawing.
                            RectangleF clipRect = this.m_rd.GetClipRect();
                            if (global::A.FE.O(segment, null))
                            {
                                this.m_rd.SetClipRect(segment.J);
                            }
                            else
                            {
                                this.m_rd.SetClipRect(new RectangleF(GM, HM, plotWidth, (at - HM) - JM));
                            }
                            object data = this.m_rd.MakeRectListDrawData(this.XL.ToArray(), axis.m_colorGrid, axis.m_colorGrid, Direction.Vertical, 0f, axis.m_colorGrid);
                            this.m_rd.DrawWithDrawData(data);
                            this.m_rd.SetClipRect(clipRect);
                            Arction.RenderingEngine.DrawData.Dispose(data);
                        }
                    }
                }
                if (drawGrid)
                {
                    // Minor grid lines are drawn only for non-custom ticks and use the minor tick
                    // points computed above.
                    if (((axis.m_minorGrid != null) && axis.m_minorGrid.m_bVisible) && !axis.m_bCustomTicksEnabled)
                    {
                        // RWC clips the points to the pixel range before line data is built.
                        PointFloat[] minorGridPoints = this.RWC(minorTickPoints, leftLimit, rightLimit);
                        if (stage == 0)
                        {
                            // When axis.JLE(stage) is true, the stage 0 minor grid data is
                            // discarded and rebuilt; otherwise the cached GYB is reused.
                            if (axis.JLE(stage))
                            {
                                Arction.RenderingEngine.DrawData.DisposeAndNull(ref axis.GYB);
                            }
                            if (axis.GYB == null)
                            {
                                axis.GYB = this.m_rd.MakeLineDrawData(this.JZC(minorGridPoints, true, axis.m_minorGrid), true, 1f, LinePattern.Custom, 1, LineAntialias.Off, axis.m_minorGrid.m_color.ToArgb(), LineJointMitering.Standard, true, false);
                            }
                        }
                        else if ((stage == 1) && (axis.IYB == null))
                        {
                            // Stage 1 keeps its own cached minor grid data in IYB and builds it
                            // only once while it is null.
                            axis.IYB = this.m_rd.MakeLineDrawData(this.JZC(minorGridPoints, true, axis.m_minorGrid), true, 1f, LinePattern.Custom, 1, LineAntialias.Off, axis.m_minorGrid.m_color.ToArgb(), LineJointMitering.Standard, true, false);
                        }
                        if (stage == 0)
                        {
                            // With a segment, a stencil made from its J rectangle restricts the
                            // grid lines to the segment until DisableStencil.
                            if (global::A.FE.O(segment, null))
                            {
                                object stencilData = this.m_rd.MakeRectangleRotatedDrawData(segment.J, 0.0, Color.White);
                                this.m_rd.DrawDataAsStencil(stencilData);
                                Arction.RenderingEngine.DrawData.DisposeAndNull(ref stencilData);
                            }
                            this.m_rd.DrawWithDrawData(axis.GYB);
                        }
                        else
                        {
                            this.m_rd.DrawWithDrawData(axis.IYB);
                        }
                        if (global::A.FE.O(segment, null))
                        {
                            this.m_rd.DisableStencil();
                        }
                    }
                    if ((axis.m_majorGrid != null) && axis.m_majorGrid.m_bVisible)
                    {
                        // Major grid points are clipped half a pixel wider on both sides so lines
                        // lying exactly on the range edges are kept.
                        PointFloat[] majorGridPoints = this.RWC(majorTickPoints, leftLimit - 0.5f, rightLimit + 0.5f);
                        if ((stage == 0) && (axis.HYB == null))
                        {
                            // Custom ticks get per-line colors from VLE, based on the tick colors
                            // and bold flags. It is given the segment's J width or au as width.
                            if (axis.m_bCustomTicksEnabled)
                            {
                                int[] colorArray = null;
                                if (global::A.FE.O(segment, null))
                                {
                                    colorArray = axis.VLE(majorGridPoints, colorsForSolidPartOfLine, tickIsBolds, this.m_viewXY, at, (int) segment.J.Width, axis.m_majorGrid);
                                }
                                else
                                {
                                    colorArray = axis.VLE(majorGridPoints, colorsForSolidPartOfLine, tickIsBolds, this.m_viewXY, at, au, axis.m_majorGrid);
                                }
                                this.m_rd.MakeLineDrawData(this.JZC(majorGridPoints, true, axis.m_majorGrid), true, 1f, LinePattern.Custom, 1, LineAntialias.Off, 0, LineJointMitering.Standard, true, false, colorArray, ref axis.HYB);
                            }
                            else
                            {
                                axis.HYB = this.m_rd.MakeLineDrawData(this.JZC(majorGridPoints, true, axis.m_majorGrid), true, 1f, LinePattern.Custom, 1, LineAntialias.Off, axis.m_majorGrid.m_color.ToArgb(), LineJointMitering.Standard, true, false);
                            }
                        }
                        else if ((stage == 1) && (axis.JYB == null))
                        {
                            // Stage 1 major grid data in JYB is built only once, with the grid's
                            // single color.
                            axis.JYB = this.m_rd.MakeLineDrawData(this.JZC(majorGridPoints, true, axis.m_majorGrid), true, 1f, LinePattern.Custom, 1, LineAntialias.Off, axis.m_majorGrid.m_color.ToArgb(), LineJointMitering.Standard, true, false);
                        }
                        // Each stage draws its own cached major grid, stencilled to the segment
                        // when one is given.
                        if (stage == 0)
                        {
                            if (global::A.FE.O(segment, null))
                            {
                                object stencilData = this.m_rd.MakeRectangleRotatedDrawData(segment.J, 0.0, Color.White);
                                this.m_rd.DrawDataAsStencil(stencilData);
                                Arction.RenderingEngine.DrawData.DisposeAndNull(ref stencilData);
                            }
                            this.m_rd.DrawWithDrawData(axis.HYB);
                            if (global::A.FE.O(segment, null))
                            {
                                this.m_rd.DisableStencil();
                            }
                        }
                        else
                        {
                            if (global::A.FE.O(segment, null))
                            {
                                object stencilData = this.m_rd.MakeRectangleRotatedDrawData(segment.J, 0.0, Color.White);
                                this.m_rd.DrawDataAsStencil(stencilData);
                                Arction.RenderingEngine.DrawData.DisposeAndNull(ref stencilData);
                            }
                            this.m_rd.DrawWithDrawData(axis.JYB);
                            if (global::A.FE.O(segment, null))
                            {
                                this.m_rd.DisableStencil();
                            }
                        }
                    }
                }
                if (drawAxis)
                {
                    RectangleF axisRect = RectangleF.Empty;
                    float nibY = 0f;
                    // The bar is placed relative to axisY by alignment: Bottom hangs below, Center
                    // straddles by half the thickness, Top sits above. The nib top edge is aligned
                    // the same way using the nib height.
                    if (axis.m_enumAlignment == AlignmentVertical.Bottom)
                    {
                        axisRect.Y = axisY;
                        nibY = axisRect.Y;
                    }
                    else if (axis.m_enumAlignment == AlignmentVertical.Center)
                    {
                        axisRect.Y = axisY - (((float) axis.m_dAxisThickness) / 2f);
                        nibY = axisY - (axis.m_scaleNib.m_size.Height / 2f);
                    }
                    else if (axis.m_enumAlignment == AlignmentVertical.Top)
                    {
                        axisRect.Y = axisY - ((float) axis.m_dAxisThickness);
                        nibY = axisY - axis.m_scaleNib.m_size.Height;
                    }
                    // The bar spans the full plot width from GM unless a segment narrows it.
                    axisRect.Width = plotWidth;
                    axisRect.Height = (float) axis.m_dAxisThickness;
                    // With a segment, the bar starts at J.Left and is trimmed at rightLimit.
                    if (global::A.FE.O(segment, null))
                    {
                        RectangleF stencilRect;
                        axisRect.X = segment.J.Left;
                        if (rightLimit < axisRect.Right)
                        {
                            axisRect.Width = rightLimit - axisRect.Left;
                        }
                        // The stencil covers the segment's horizontal span over the full height 0
                        // to av, so ticks and nibs above or below the bar are limited too; it
                        // stays active until after the major ticks are drawn.
                        stencilRect = segment.J;
                        stencilRect.Y = 0f;
                        stencilRect.Height = av;
                        object stencilData = this.m_rd.MakeRectangleRotatedDrawData(stencilRect, 0.0, Color.White);
                        this.m_rd.DrawDataAsStencil(stencilData);
                        Arction.RenderingEngine.DrawData.DisposeAndNull(ref stencilData);
                    }
                    else
                    {
                        axisRect.X = GM;
                    }
                    // axis.EZB keeps the bar rectangle drawn in this call.
                    axis.EZB = axisRect;
                    this.m_rd.DrawRect(axisRect, axis.m_axisColor);
                    // A highlight is drawn as a rectangle inset by 1 px inside the bar when KVB is
                    // TL.C or PP is RL.C, mouse scrolling is allowed and highlighting is enabled.
                    if ((((axis.KVB == AxisXYBase.TL.C) || (axis.PP == AxisXYBase.RL.C)) && axis.m_bAllowMouseScrolling) & highlightEnabled)
                    {
                        if (axis.m_mouseHighlight == MouseOverHighlight.Simple)
                        {
                            this.m_rd.DrawRect(new RectangleF(axisRect.X + 1f, axisRect.Y + 1f, axisRect.Width - 2f, axisRect.Height - 2f), axis.m_axisColor.CalculateGradient(Color.White, (double) 50.0));
                        }
                        else if (axis.m_mouseHighlight == MouseOverHighlight.Blink)
                        {
                            // Blink mode increments ar and blends the axis color 50 % toward ad;
                            // Simple mode blends 50 % toward white.
                            this.ar++;
                            this.m_rd.DrawRect(new RectangleF(axisRect.X + 1f, axisRect.Y + 1f, axisRect.Width - 2f, axisRect.Height - 2f), axis.m_axisColor.CalculateGradient(this.ad, (double) 50.0));
                        }
                    }
                    // Minor tick marks are drawn only for non-custom ticks, from points built
                    // earlier.
                    if ((((minorTickPoints != null) && (minorTickPoints.Length != 0)) && ((axis.m_minorTickStyle != null) && axis.m_minorTickStyle.m_bVisible)) && !axis.m_bCustomTicksEnabled)
                    {
                        List<object> dataDrawItemMinorTicks;
                        if (stage == 0)
                        {
                            dataDrawItemMinorTicks = axis.CYB;
                        }
                        else
                        {
                            dataDrawItemMinorTicks = axis.EYB;
                        }
                        // The per-axis cache list is padded with nulls so axisIndex is a valid
                        // slot.
                        while (dataDrawItemMinorTicks.Count <= axisIndex)
                        {
                            dataDrawItemMinorTicks.Add(null);
                        }
                        // Cached minor tick data is reused only without a segment. With one it is
                        // rebuilt each call, because the clipped points depend on the segment, and
                        // the old data is disposed first.
                        if ((dataDrawItemMinorTicks[axisIndex] == null) || global::A.FE.O(segment, null))
                        {
                            PointFloat[] clippedMinorTicks = this.RWC(minorTickPoints, leftLimit, rightLimit);
                            if (dataDrawItemMinorTicks[axisIndex] != null)
                            {
                                Arction.RenderingEngine.DrawData.Dispose(dataDrawItemMinorTicks[axisIndex]);
                            }
                            dataDrawItemMinorTicks[axisIndex] = this.m_rd.MakeLineDrawData(clippedMinorTicks, true, 1f, LinePattern.Custom, 1, LineAntialias.Off, axis.m_minorTickStyle.m_color.ToArgb(), LineJointMitering.Standard, true, false);
                        }
                        this.m_rd.DrawWithDrawData(dataDrawItemMinorTicks[axisIndex]);
                    }
                    // Major tick marks use the per-stage lists DYB (stage 0) or FYB (others),
                    // indexed by axisIndex.
                    if (((majorTickPoints != null) && (majorTickPoints.Length != 0)) && ((axis.m_majorTickStyle != null) && axis.m_majorTickStyle.m_bVisible))
                    {
                        List<object> dataDrawItemMajorTicks;
                        DrawData customTickData = null;
                        if (stage == 0)
                        {
                            dataDrawItemMajorTicks = axis.DYB;
                        }
                        else
                        {
                            dataDrawItemMajorTicks = axis.FYB;
                        }
                        while (dataDrawItemMajorTicks.Count <= axisIndex)
                        {
                            dataDrawItemMajorTicks.Add(null);
                        }
                        // Non-custom tick data is built only when its slot is empty.
                        if (dataDrawItemMajorTicks[axisIndex] == null)
                        {
                            PointFloat[] clippedMajorTicks = this.RWC(majorTickPoints, leftLimit, rightLimit);
                            // Custom ticks are built into a local object with one color per tick
                            // instead of being cached.
                            if (axis.m_bCustomTicksEnabled)
                            {
                                this.m_rd.MakeLineDrawData(clippedMajorTicks, true, 1f, LinePattern.Custom, 1, LineAntialias.Off, 0, LineJointMitering.Standard, true, false, colorsForSolidPartOfLine, ref customTickData);
                            }
                            else
                            {
                                dataDrawItemMajorTicks[axisIndex] = this.m_rd.MakeLineDrawData(clippedMajorTicks, true, 1f, LinePattern.Custom, 1, LineAntialias.Off, axis.m_majorTickStyle.m_color.ToArgb(), LineJointMitering.Standard, true, false);
                            }
                        }
                        // Custom tick data is drawn and then released with TB within the same
                        // call.
                        if (axis.m_bCustomTicksEnabled)
                        {
                            this.m_rd.DrawWithDrawData(customTickData);
                            customTickData.TB();
                        }
                        else
                        {
                            this.m_rd.DrawWithDrawData(dataDrawItemMajorTicks[axisIndex]);
                            Arction.RenderingEngine.DrawData.Dispose(dataDrawItemMajorTicks);
                        }
                    }
                    // Ends the stencil that was set for the segment before the bar was drawn.
                    if (global::A.FE.O(segment, null))
                    {
                        this.m_rd.DisableStencil();
                    }
                    // A nib is shown only when the drawn range touches an axis end: minimum equal
                    // to m_dMinimum or m_dMinimum + range, maximum equal to m_dMaximum or
                    // m_dMaximum + range. Drawing 0–50 of an axis 0–100 marks only the minimum
                    // end.
                    double range = axis.m_dMaximum - axis.m_dMinimum;
                    bool atMinimum = (minimum == axis.m_dMinimum) || (minimum == (axis.m_dMinimum + range));
                    bool atMaximum = (maximum == axis.m_dMaximum) || (maximum == (axis.m_dMaximum + range));
                    // GZB holds the maximum nib and FZB the minimum nib; both are set only when
                    // their end qualifies.
                    if (drawNibs && (atMinimum || atMaximum))
                    {
                        // The near nib sits at the bar's left end and the far nib at its right
                        // end, each the nib's configured size.
                        RectangleF nearNib = new RectangleF(axisRect.X, nibY, (float) axis.m_scaleNib.m_size.Width, (float) axis.m_scaleNib.m_size.Height);
                        RectangleF farNib = new RectangleF((axisRect.X + axisRect.Width) - axis.m_scaleNib.m_size.Width, nibY, (float) axis.m_scaleNib.m_size.Width, (float) axis.m_scaleNib.m_size.Height);
                        // On reversed axes the maximum is on the left, so the nib rectangles are
                        // swapped.
                        if (axis.m_bReversed)
                        {
                            if (atMaximum)
                            {
                                axis.GZB = nearNib;
                            }
                            if (atMinimum)
                            {
                                axis.FZB = farNib;
                            }
                        }
                        else
                        {
                            if (atMaximum)
                            {
                                axis.GZB = farNib;
                            }
                            if (atMinimum)
                            {
                                axis.FZB = nearNib;
                            }
                        }
                        // The inner fill defaults to the nib color blended 50 % toward black,
                        // drawn 1 px inside the nib's outline rectangle.
                        Color nibColor = axis.m_scaleNib.m_color.CalculateGradient(Color.Black, (double) 50.0);
                        if (atMaximum)
                        {
                            this.m_rd.DrawRect(axis.GZB, axis.m_scaleNib.m_color);
                            // The maximum nib is highlighted when KVB is TL.H or PP is RL.H:
                            // Simple blends toward white, Blink blends toward ad and increments
                            // ar.
                            if ((axis.KVB == AxisXYBase.TL.H) || (axis.PP == AxisXYBase.RL.H))
                            {
                                if (axis.m_mouseHighlight == MouseOverHighlight.Simple)
                                {
                                    nibColor = axis.m_scaleNib.m_color.CalculateGradient(Color.White, (double) 50.0);
                                }
                                else if (axis.m_mouseHighlight == MouseOverHighlight.Blink)
                                {
                                    this.ar++;
                                    nibColor = axis.m_scaleNib.m_color.CalculateGradient(this.ad, (double) 50.0);
                                }
                            }
                            this.m_rd.DrawRect(new RectangleF((axis.GZB.X + 1f), (axis.GZB.Y + 1f), (axis.GZB.Width - 2f), (axis.GZB.Height - 2f)), nibColor);
                        }
                        if (atMinimum)
                        {
                            this.m_rd.DrawRect(axis.FZB, axis.m_scaleNib.m_color);
                            // nibColor is reset because the maximum nib's highlight may have
                            // changed it.
                            nibColor = axis.m_scaleNib.m_color.CalculateGradient(Color.Black, (double) 50.0);
                            // The minimum nib uses TL.F and RL.F for its highlight test.
                            if ((axis.KVB == AxisXYBase.TL.F) || (axis.PP == AxisXYBase.RL.F))
                            {
                                if (axis.m_mouseHighlight == MouseOverHighlight.Simple)
                                {
                                    nibColor = axis.m_scaleNib.m_color.CalculateGradient(Color.White, 50.0);
                                }
                                else if (axis.m_mouseHighlight == MouseOverHighlight.Blink)
                                {
                                    this.ar++;
                                    nibColor = axis.m_scaleNib.m_color.CalculateGradient(this.ad, 50.0);
                                }
                            }
                            this.m_rd.DrawRect(new RectangleF((axis.FZB.X + 1f), (axis.FZB.Y + 1f), (axis.FZB.Width - 2f), (axis.FZB.Height - 2f)), nibColor);
                        }
                    }
                    if ((axis.JLE(stage) && global::A.FE.O(segment, null)) && (0 <= segment.I))
                    {
                        ScaleBreak scaleBreak = axis.DZB[segment.I];
                        if (scaleBreak.m_style != AxisRangeGapStyle.None)
                        {
                            this.ZWC(axis, segment, scaleBreak);
                        }
                    }
                }
                if (drawTitles)
                {
                    // Title placement starts at axisY; tickLength uses only the visible major tick
                    // style's configured length.
                    float titleY = axisY;
                    bool autoPlacement = false;
                    if (axisLayout != null)
                    {
                        autoPlacement = axisLayout.m_bXAxisTitleAutoplacement;
                    }
                    int tickLength = 0;
                    if ((axis.m_majorTickStyle != null) && axis.m_majorTickStyle.m_bVisible)
                    {
                        tickLength = axis.m_majorTickStyle.m_iLineLength;
                    }
                    if ((axis.m_title != null) && axis.m_title.m_bVisible)
                    {
                        axis.m_title.m_rectDraw = Rectangle.Empty;
                        // The user's distance setting is saved so it can be zeroed for auto
                        // placement and restored after BXC.
                        int savedDistance = axis.m_title.m_iDistanceFromAxis;
                        if (autoPlacement)
                        {
                            // Auto placement moves the title past the bar or tick (whichever is
                            // longer), the gap, YYB and, with labels visible, AWB: thickness 7,
                            // ticks 10, gap 3, YYB 5, AWB 14 give 10 + 3 + 5 + 14 = 32.
                            int titleOffset = (int) (Math.Max(axis.m_dAxisThickness, tickLength) + axis.m_fLabelTickGap + axis.YYB);
                            if (axis.m_bLabelsVisible)
                            {
                                titleOffset += (int) axis.AWB;
                            }
                            // Top alignment adds the offset less the title's PCB; Bottom subtracts
                            // the full offset.
                            if (axis.m_title.m_enumVertAlign == XAxisTitleAlignmentVertical.Top)
                            {
                                titleY += titleOffset - axis.m_title.PCB;
                            }
                            else if (axis.m_title.m_enumVertAlign == XAxisTitleAlignmentVertical.Bottom)
                            {
                                titleY -= titleOffset;
                            }
                            // Zeroing the distance makes BXC rely on the computed titleY alone.
                            axis.m_title.m_iDistanceFromAxis = 0;
                        }
                        // The title's measured size is stored in ICB and measured with BG only
                        // while ICB is empty.
                        if (axis.m_title.ICB == System.Drawing.RectangleF.Empty)
                        {
                            axis.m_title.ICB = BG(axis.m_title.m_strTitleText, axis.m_title.m_font);
                        }
                        // BXC builds the title item, also receiving titleItems by ref, and the
                        // item is added to titleDrawItems for batch drawing.
                        BatchTextDrawItem titleItem = this.BXC(axis, axis.m_title, titleY, ref titleItems, false);
                        titleDrawItems.Add(titleItem);
                        axis.m_title.m_iDistanceFromAxis = savedDistance;
                        // When the view's FS.Item is this title and highlighting is on, JWC
                        // supplies the item's color.
                        if ((this.m_viewXY.FS.Item == axis.m_title) && (axis.m_title.m_mouseHighlight != MouseOverHighlight.None))
                        {
                            titleItem.m_color = this.JWC(axis.m_title);
                        }
                        // The rectangle is centred on the point from LQC using the measured size,
                        // and m_rectDraw keeps it truncated to ints.
                        PointFloat titleCenter = this.LQC(titleItem, BG);
                        RectangleF titleRect = new RectangleF((titleCenter.X - axis.m_title.ICB.Width / 2f), (titleCenter.Y - axis.m_title.ICB.Height / 2f), axis.m_title.ICB.Width, axis.m_title.ICB.Height);
                        axis.m_title.m_rectDraw = new Rectangle((int) titleRect.Left, (int) titleRect.Top, (int) titleRect.Width, (int) titleRect.Height);
                        // FWC draws the title's fill and border around the centre, rotated by the
                        // title angle.
                        FWC(titleRect, new PointFloat(0.5f, 0.5f), axis.m_title.m_fill, false, RectangleF.Empty, axis.m_title.m_dAngle, axis.m_title.m_border.m_style, axis.m_title.m_border.m_fWidth, axis.m_title.m_border.m_color1, axis.m_title.m_border.m_color2, false);
                    }
                    if ((axis.m_units != null) && axis.m_units.m_bVisible)
                    {
                        axis.m_units.m_rectDraw = Rectangle.Empty;
                        // titleY is reset because the title block above may have shifted it.
                        titleY = axisY;
                        int savedUnitsDistance = axis.m_units.m_iDistanceFromAxis;
                        if (autoPlacement)
                        {
                            // Units use the same offset formula as the title with ZYB instead of
                            // YYB, e.g. 7, 10, 3, ZYB 4, AWB 14 give 10 + 3 + 4 + 14 = 31.
                            int unitsOffset = (int) (Math.Max(((int) axis.m_dAxisThickness), tickLength) + axis.m_fLabelTickGap + axis.ZYB);
                            if (axis.m_bLabelsVisible)
                            {
                                unitsOffset += (int) axis.AWB;
                            }
                            // Unlike the title, Top alignment for units adds the offset without a
                            // PCB correction.
                            if (axis.m_units.m_enumVertAlign == XAxisTitleAlignmentVertical.Top)
                            {
                                titleY += unitsOffset;
                            }
                            else if (axis.m_units.m_enumVertAlign == XAxisTitleAlignmentVertical.Bottom)
                            {
                                titleY -= unitsOffset;
                            }
                            axis.m_units.m_iDistanceFromAxis = 0;
                        }
                        // Units size is measured with BG only while ICB is empty and then reused.
                        if (axis.m_units.ICB == Rectangle.Empty)
                        {
                            axis.m_units.ICB = BG(axis.m_units.m_strTitleText, axis.m_units.m_font);
                        }
                        // The final true argument sets the units item apart from the title item
                        // built with false.
                        BatchTextDrawItem unitsItem = this.BXC(axis, axis.m_units, titleY, ref titleItems, true);
                        titleDrawItems.Add(unitsItem);
                        axis.m_units.m_iDistanceFromAxis = savedUnitsDistance;
                        if ((this.m_viewXY.FS.Item == axis.m_units) && (axis.m_units.m_mouseHighlight != MouseOverHighlight.None))
                        {
                            unitsItem.m_color = this.JWC(axis.m_units);
                        }
                        PointFloat unitsCenter = this.LQC(unitsItem, BG);
                        RectangleF unitsRect = new RectangleF((unitsCenter.X - axis.m_units.ICB.Width / 2f), (unitsCenter.Y - axis.m_units.ICB.Height / 2f), axis.m_units.ICB.Width, axis.m_units.ICB.Height);
                        // As for the title, m_rectDraw holds the units rectangle truncated to
                        // ints, centred on the LQC point.
                        axis.m_units.m_rectDraw = new Rectangle((int) unitsRect.Left, (int) unitsRect.Top, (int) unitsRect.Width, (int) unitsRect.Height);
                        FWC(unitsRect, new PointFloat(0.5f, 0.5f), axis.m_units.m_fill, false, RectangleF.Empty, axis.m_units.m_dAngle, axis.m_units.m_border.m_style, axis.m_units.m_border.m_fWidth, axis.m_units.m_border.m_color1, axis.m_units.m_border.m_color2, false);
                    }
                }
            }
        }
    }
}
