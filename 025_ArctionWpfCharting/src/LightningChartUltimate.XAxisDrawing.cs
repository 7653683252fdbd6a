/*
 * Draws one X axis for one render pass: it works out where the axis band, major and minor ticks
 * and labels sit vertically, then emits tick geometry, grid lines, alternating grid strips, the
 * axis band and its mouse highlight, the end nibs, scale-break marks and the title and units
 * boxes. Label and title text is not drawn here; items are appended to the caller's lists for
 * later batch drawing. Division values become screen X through JPC into one shared major-point
 * array, which then feeds the labels, strips, grid and minor-division helpers. Grid and tick draw
 * data is cached on the axis in separate slots for pass 0 and pass 1, and a non-null segment
 * narrows the horizontal span and clips drawing with a stencil.
 */
namespace Arction.Wpf.Charting
{
    using global::System;
    using System.Windows;
    using System.Windows.Controls;
    using global::System.Collections.Generic;
    using global::Arction.Wpf.Charting.Axes;
    using global::Arction.RenderingEngine;
    using global::Arction.RenderingDefinitions;
    using System.Drawing;

    public sealed partial class LightningChart : ContentControl, IChartNode, IWeakEventListener, global::A.A, IDisposable
    {
        /// <summary>
        /// Renders the X axis for passIndex 0 or 1 between minimum and maximum; the drawAxis,
        /// drawGrid, drawNibs and drawTitles flags pick which layers run, so a caller can split
        /// grid and axis into separate calls. labelItems, titleLayoutItems and titleItems are
        /// output lists that only grow here. axisIndex picks the per-axis slot in the tick caches
        /// and is compared with the layout's grid axis index to decide whether strips are drawn.
        /// </summary>
        private void UFD(AxisX axis, int passIndex, int reserved, float graphTop, float graphHeight, int axisIndex, double minimum, double maximum, bool highlight, bool drawNibs, bool drawAxis, bool drawGrid, bool drawTitles, ref List<BatchTextDrawItem> labelItems, ref List<BatchTextDrawItem> titleLayoutItems, ref List<BatchTextDrawItem> titleItems, global::A.VH segment = null)
        {
            // An invisible axis emits nothing: no label items, no cached geometry and no change to
            // PJ or MJ.
            if (!axis.m_bVisible)
                return;
            // A missing layout behaves like auto placement Off, which also turns off strips and
            // title auto placement further down.
            Views.ViewXY.AxisLayout axisLayout = this.m_viewXY.m_axisLayout;
            XAxisAutoPlacement autoPlacement = XAxisAutoPlacement.Off;
            if (axisLayout != null)
                autoPlacement = axisLayout.m_XAxisAutoPlacement;

            // With placement Off the axis line sits at a percentage of the graph height; otherwise
            // it sticks to graphTop. For example graphTop 50, graphHeight 400 and 100 percent give
            // 50 + 400 = 450, and the cast truncates any fraction to whole pixels.
            float axisY = (int)(autoPlacement == XAxisAutoPlacement.Off ? graphTop + (float)(axis.m_dPositionInPercents / 100 * graphHeight) : graphTop);

            int majorTickLength = 0, minorTickLength = 0;

            int tickX, labelWidth;
            String labelText;
            int labelTickGap = (int)axis.m_fLabelTickGap;

            double[] divisions = null;
            bool[] majorFlags = null;
            double[] customLengths = null;
            int[] customColors = null;
            double customTicksMaxLength = 0.0;

            // VPC fills majorFlags, customLengths, customColors and customTicksMaxLength through
            // ref; with custom ticks off these stay null or zero and divisions is taken from the
            // axis division tables later on.
            if (axis.m_bCustomTicksEnabled)
                divisions = axis.VPC(minimum, maximum, ref majorFlags, ref customLengths, ref customColors, drawGrid, drawAxis, ref customTicksMaxLength);

            if (axis.m_majorTickStyle != null)
            {
                // With custom ticks the longest custom tick sets the tick length, so PJ's height
                // and the label offset leave room for the tallest tick.
                if (axis.m_bCustomTicksEnabled)
                    majorTickLength = (int)customTicksMaxLength;
                else
                    majorTickLength = axis.m_majorTickStyle.m_iLineLength;

                // A hidden major tick style contributes zero length, so labels then sit right at
                // the axis band.
                if (!axis.m_majorTickStyle.m_bVisible)
                    majorTickLength = 0;
            }

            if (axis.m_minorTickStyle != null && axis.m_minorTickStyle.m_bVisible)
                minorTickLength = axis.m_minorTickStyle.m_iLineLength;

            int alignOffset = 0;

            // alignOffset moves the tick reference up from axisY by the band thickness: with
            // thickness 6, Top gives -6, Center gives -3 and Bottom keeps 0, meaning the band
            // hangs below axisY.
            if (axis.m_enumAlignment == AlignmentVertical.Top)
                alignOffset = -(int)axis.m_dAxisThickness;
            else if (axis.m_enumAlignment == AlignmentVertical.Center)
                alignOffset = -(int)axis.m_dAxisThickness / 2;

            // PJ spans the plot width from QZ to KS - SZ; its height covers the band plus gaps
            // and, when labels are shown, DG, and is then raised to the longer of the two tick
            // lengths.
            axis.PJ.X = QZ;
            axis.PJ.Width = KS - QZ - SZ;
            if (axis.m_bLabelsVisible)
                axis.PJ.Height = (int)(axis.m_dAxisThickness + 2 * axis.m_fLabelTickGap + axis.DG);
            else
                axis.PJ.Height = (int)(axis.m_dAxisThickness + axis.m_fLabelTickGap);

            // Taking the maximum keeps PJ at least as tall as the ticks even when labels are
            // hidden and the band is thin.
            axis.PJ.Height = Math.Max(axis.PJ.Height, majorTickLength);
            axis.PJ.Height = Math.Max(axis.PJ.Height, minorTickLength);

            float majorTickTop = axisY + alignOffset;

            if (axis.m_majorTickStyle != null)
            {
                // Center alignment puts the tick's midpoint on the band's midpoint: axisY 450,
                // tick 10, thickness 6 and Bottom alignment give 450 - 5 + 0 + 3 = 448, so the
                // tick spans 448..458 around the band centre 453.
                if (axis.m_majorTickStyle.m_enumAlignment == Alignment.Center)
                {
                    majorTickTop = axisY - majorTickLength / 2 + alignOffset + (int)(axis.m_dAxisThickness / 2);
                    axis.PJ.Y = (int)majorTickTop;
                }
                else if (axis.m_majorTickStyle.m_enumAlignment == Alignment.Near)
                {
                    // Near alignment ends the tick at the bottom edge of the band: 450 - 10 + 0 +
                    // 6 = 446, so the tick runs 446..456. PJ is then placed entirely above axisY.
                    majorTickTop = axisY - majorTickLength + alignOffset + (int)(axis.m_dAxisThickness);
                    axis.PJ.Y = (int)axisY - axis.PJ.Height;
                }
                else
                    axis.PJ.Y = (int)majorTickTop;
            }
            else
            {
                // PJ.Y is taken before majorTickTop is recomputed; since majorTickLength is still
                // zero here, both give axisY + alignOffset.
                axis.PJ.Y = (int)majorTickTop;
                majorTickTop = axisY - majorTickLength + alignOffset;
            }

            // majorTickBottom is the reference for Far labels and for shortening custom ticks
            // below.
            float majorTickBottom = majorTickTop + majorTickLength;
            float labelY = axisY;

            // Near labels sit labelTickGap pixels above the tick top and Far labels the same gap
            // below the tick bottom; any other position leaves them at axisY.
            if (axis.m_enumLabelsPos == Alignment.Near)
                labelY = majorTickTop - labelTickGap;
            if (axis.m_enumLabelsPos == Alignment.Far)
                labelY = majorTickBottom + labelTickGap;

            // Minor ticks use the same alignment rules as major ticks, but with their own length;
            // a missing minor style leaves them starting at the band's top edge.
            float minorTickTop = axisY + alignOffset;

            if (axis.m_minorTickStyle != null)
            {
                if (axis.m_minorTickStyle.m_enumAlignment == Alignment.Center)
                    minorTickTop = axisY - minorTickLength / 2 + alignOffset + (int)(axis.m_dAxisThickness / 2);
                else if (axis.m_minorTickStyle.m_enumAlignment == Alignment.Near)
                    minorTickTop = axisY - minorTickLength + alignOffset + (int)(axis.m_dAxisThickness);
            }

            float minorTickBottom = minorTickTop + minorTickLength;

            int pointIndex = 0;

            String exponentText, exponentPower;
            Axes.AxisX.UH divisionInfo;
            // Pass 0 reads division info and divisions from WK.F and WK.A[TK]; pass 1 reads WK.H
            // and WK.C[UK]. If WK.C is empty in pass 1 and custom ticks are off, divisions stays
            // null and the division loop runs zero times.
            if (passIndex == 0)
            {
                divisionInfo = axis.WK.F;
                if (!axis.m_bCustomTicksEnabled)
                    divisions = axis.WK.A[axis.TK].L;
            }
            else
            {
                divisionInfo = axis.WK.H;
                if (!axis.m_bCustomTicksEnabled && axis.WK.C.Count > 0)
                    divisions = axis.WK.C[axis.UK].L;
            }

            // These two strings are passed both to WFD for label sizing and to FormatAxisValue, so
            // measured widths match the text that is produced.
            exponentText = divisionInfo.C;
            exponentPower = divisionInfo.F;

            // RF is refreshed before it seeds lastLabelEdge below, so the first label's overlap
            // test uses the current value.
            axis.RF = axis.DPC(true);

            bool logarithmic = axis.m_scaleType == ScaleType.Logarithmic;

            // Without a segment the span is the full plot width; with one, the left edge comes
            // from the segment's rectangle and the right edge is the smaller of the plot's right
            // edge and the segment's right edge plus half a pixel.
            int axisWidth = KS - QZ - SZ;
            float axisLeft = QZ;
            float axisRight = KS - SZ;
            if (global::A.VH.O(segment, null))
            {
                axisLeft = (int)segment.J.Left;
                // Example: plot right 800 and segment right 500 give axisRight = (int)500.5 = 500;
                // with segment right 900 the plot edge 800 is kept.
                axisRight = (int)(axisRight < segment.J.Right ? axisRight : segment.J.Right + 0.5f);
                axisWidth = (int)(axisRight - axisLeft);
            }

            int divisionCount = 0;
            if (divisions != null)
                divisionCount = divisions.Length;
            // Two points per division, the tick's top and bottom, so the array can be drawn as
            // independent line segments, one per division.
            int pointCount = divisionCount * 2;

            Arction.RenderingDefinitions.PointFloat[] majorPoints = new Arction.RenderingDefinitions.PointFloat[pointCount];
            PointFloat labelPosition = new PointFloat();

            // The font is created on demand so that WFD and the label items always receive a
            // non-null font.
            if (axis.m_labelsFont.m_fontWinforms == null)
                axis.m_labelsFont.PNE();

            Font labelFont = axis.m_labelsFont.m_fontWinforms;
            Color labelColor = axis.m_labelsFontColor;
            RectangleF labelBounds = RectangleF.Empty;
            float position;
            int sampleLength = 0, sampleWidth = 0;
            // WFD returns the label step and, through ref, a sample text's character count and
            // pixel width; these give the per-character width estimate used for every label.
            int labelStep = WFD(axis, minimum, maximum, exponentText, exponentPower, divisions, divisionCount, labelFont, TV, ref sampleLength, ref sampleWidth);
            // lastLabelEdge holds the outer edge of the last accepted label. It starts half of RF
            // beyond the start side: left of zero for a normal axis, past the right edge for a
            // reversed one, where labels are placed from right to left.
            int lastLabelEdge = -axis.RF / 2;
            if (axis.m_bReversed)
            {
                if (global::A.VH.O(segment, null))
                    lastLabelEdge = (int)(segment.J.Right + axis.RF / 2);
                else
                    lastLabelEdge = KS + axis.RF / 2;
            }

            // Only custom ticks with division reduction off force every label through; reduction
            // on means the overlap test decides.
            bool showAllLabels = axis.m_bCustomTicksEnabled && !axis.m_bDivisionReduction;
            int labelSpacing = 4; //The offset space in pixels between major divisions where labels are allowed
            double divisionStep = divisionInfo.I;
            for (int divIndex = 0; divIndex < divisionCount; divIndex++)
            {
                // JPC maps the value to a pixel within axisLeft..axisRight using the minimum and
                // the ILC-transformed range ends; the result is rounded so the tick and its label
                // share one integer X.
                double value = divisions[divIndex];
                position = (float)axis.JPC(minimum, axis.ILC(minimum), axis.ILC(maximum), value, divisionStep, axisWidth, axisLeft, axisRight);
                tickX = MathRoutines.RoundToInt(position);

                majorPoints[pointIndex].X = tickX;
                majorPoints[pointIndex].Y = majorTickTop;
                majorPoints[pointIndex + 1].X = tickX;

                // A custom tick shorter than the longest one is cut from the bottom: with longest
                // 10 and own length 6, the bottom is majorTickBottom - 4. This relies on
                // customLengths having one entry per division.
                if (axis.m_bCustomTicksEnabled && customLengths.Length > 0)
                    majorPoints[pointIndex + 1].Y = (float)majorTickBottom - (majorTickLength - (float)customLengths[divIndex]);
                else
                    majorPoints[pointIndex + 1].Y = majorTickBottom;

                if (drawAxis && axis.m_bLabelsVisible)
                {
                    //Check if the value of the label is inside the viewport
                    if (minimum <= value && value <= maximum)
                    {
                        // A label from RLC takes priority; FormatAxisValue is used only when RLC
                        // yields null or empty, and an empty result from both skips the label.
                        labelText = axis.RLC(value);
                        if (string.IsNullOrEmpty(labelText))
                            labelText = axis.FormatAxisValue(value, exponentPower, exponentText);
                        if (!String.IsNullOrEmpty(labelText))
                        {
                            // Width is estimated, not measured: with a sample of 5 characters 40
                            // pixels wide, "12.5" gives 4 * 40 / 5 = 32 pixels, so halfWidth is
                            // 16. A zero sample length makes the width 0 and the label is skipped.
                            if (sampleLength > 0)
                                labelWidth = (int)(labelText.Length * (float)sampleWidth / sampleLength);
                            else
                                labelWidth = 0;

                            if (labelWidth > 0)
                            {
                                int halfWidth = labelWidth / 2;
                                bool drawLabel = false;
                                // For custom ticks the first division is always labelled, then
                                // each later label must clear the previous one by labelSpacing
                                // pixels; the edge is recorded only when a label is accepted.
                                if (axis.m_bCustomTicksEnabled)
                                {
                                    if (showAllLabels || divIndex == 0)
                                        drawLabel = true;
                                    else
                                    if (axis.m_bReversed)
                                    {
                                        // Reversed axes run right to left, so the new label's
                                        // right edge plus spacing must lie left of the recorded
                                        // left edge; the plus one allows touching by one pixel.
                                        if (tickX + halfWidth + labelSpacing < lastLabelEdge + 1)
                                            drawLabel = true;
                                    }
                                    else if (lastLabelEdge - 1 < tickX - halfWidth - labelSpacing)
                                        drawLabel = true;

                                    if (drawLabel)
                                    {
                                        if (axis.m_bReversed)
                                            lastLabelEdge = tickX - halfWidth;
                                        else
                                            lastLabelEdge = tickX + halfWidth;
                                    }
                                }
                                else if (showAllLabels || (divIndex % labelStep == 0 || (divIndex == divisionCount - 1 && labelStep == 1)))
                                {
                                    if (showAllLabels)
                                    {
                                        drawLabel = true;
                                        if (axis.m_bReversed)
                                            lastLabelEdge = tickX - halfWidth;
                                        else
                                            lastLabelEdge = tickX + halfWidth;
                                    }
                                    else if (axis.m_bReversed)
                                    {
                                        // Same overlap rule as for custom ticks but without the
                                        // one-pixel tolerance.
                                        if (tickX + halfWidth + labelSpacing < lastLabelEdge)
                                        {
                                            drawLabel = true;
                                            lastLabelEdge = tickX - halfWidth;
                                        }
                                    }
                                    else if (lastLabelEdge < tickX - halfWidth - labelSpacing)
                                    {
                                        drawLabel = true;
                                        lastLabelEdge = tickX + halfWidth;
                                    }
                                }

                                // The label is added only when its tick lies within one pixel of
                                // the span, which drops labels of ticks falling outside a segment.
                                if (drawLabel && axisLeft <= tickX + 1 && tickX - 1 <= axisRight)
                                {
                                    labelPosition.X = tickX;
                                    labelPosition.Y = MathRoutines.RoundToInt(labelY);
                                    // labelBounds is passed by reference to every
                                    // BatchTextDrawItem, so all label items share one bounds
                                    // variable.
                                    if (axis.m_bLabelsVisible)
                                        labelItems.Add(new BatchTextDrawItem(axis.m_majorTickStyle, axis.m_title, labelText, labelPosition, labelFont, labelColor, global::Arction.RenderingDefinitions.Alignment.Center, axis.m_enumLabelsPos, axis.m_dLabelsAngle, ref labelBounds));
                                }
                            }
                        }
                    }
                }

                // pointIndex always advances by two, even for divisions without a label, keeping
                // tick pairs aligned with divIndex.
                pointIndex += 2;
            }

            Arction.RenderingDefinitions.PointFloat[] minorPoints = null;
            // Minor points are built when either the minor grid or minor ticks are visible, since
            // both layers reuse them; with no major divisions there is nothing to subdivide and
            // minorPoints stays null.
            if ((axis.m_minorGrid != null && axis.m_minorGrid.m_bVisible) ||
                (axis.m_minorTickStyle != null && axis.m_minorTickStyle.m_bVisible))
            {
                if (divisionCount > 0)
                {
                    // Logarithmic axes derive minor positions from the major points and the log
                    // base through EID; linear axes recompute them from the division values
                    // through DID.
                    if (logarithmic)
                        minorPoints = EID(majorPoints, divisions, true, axis.m_iMinorDivCount, minorTickTop, minorTickBottom, axisLeft, axisRight, axis.m_bReversed, axis.m_dLogBase, axis);
                    else
                        minorPoints = DID(divisions, axis, minimum, maximum, divisionStep, axisWidth, minorTickTop, minorTickBottom, axisLeft, axisRight);
                }
            }

            int majorPointCount = majorPoints.Length;
            // Strips are drawn for only one X axis, the one whose index equals the layout's grid
            // axis index, and only when X strips are enabled.
            if (axisLayout != null && axisIndex == axisLayout.m_iXGridAxisIndex)
            {
                if (drawGrid)
                {
                    if (axisLayout.m_axisGridStrips == XYAxisGridStrips.Both || axisLayout.m_axisGridStrips == XYAxisGridStrips.X)
                    {
                        if (axis.m_bCustomTicksEnabled)
                        {
                            //Draw strips
                            int customTickCount = axis.AG.Count;

                            if (customTickCount > 1)
                            {
                                HZ.Clear();
                                for (int tickIndex = 0; tickIndex < customTickCount; tickIndex++)
                                {
                                    Axes.CustomAxisTick firstTick = axis.AG[tickIndex];
                                    float firstPosition = (float)axis.JPC(minimum, axis.ILC(minimum), axis.ILC(maximum), firstTick.m_dValue, divisionStep, axisWidth, axisLeft, axisRight);
                                    float firstX = MathRoutines.RoundToInt(firstPosition);

                                    // This second increment, together with the loop's own
                                    // increment, moves two ticks per iteration.
                                    tickIndex++;
                                    if (tickIndex < customTickCount)
                                    {
                                        Axes.CustomAxisTick secondTick = axis.AG[tickIndex];
                                        float secondPosition = (float)axis.JPC(minimum, axis.ILC(minimum), axis.ILC(maximum), secondTick.m_dValue, divisionStep, axisWidth, axisLeft, axisRight);
                                        float secondX = MathRoutines.RoundToInt(secondPosition);
                                        //Both are majors
                                        float stripStart = 0, stripEnd = 0;
                                        bool addStrip = false;
                                        // If both ticks are among the current divisions the strip
                                        // runs between them; if only one is, the strip runs from
                                        // it to the position of the axis maximum or minimum; if
                                        // neither is, no strip is added.
                                        if (ExtensionsClass.BC(divisions, firstTick.m_dValue) && ExtensionsClass.BC(divisions, secondTick.m_dValue))
                                        {
                                            stripStart = firstX; stripEnd = secondX;
                                            addStrip = true;
                                        }
                                        else if (ExtensionsClass.BC(divisions, firstTick.m_dValue) && !ExtensionsClass.BC(divisions, secondTick.m_dValue))
                                        {
                                            stripStart = firstX;
                                            float maximumPosition = (float)axis.JPC(minimum, axis.ILC(minimum), axis.ILC(maximum), axis.m_dMaximum, divisionStep, axisWidth, axisLeft, axisRight);
                                            stripEnd = MathRoutines.RoundToInt(maximumPosition);
                                            addStrip = true;
                                        }
                                        else if (!ExtensionsClass.BC(divisions, firstTick.m_dValue) && ExtensionsClass.BC(divisions, secondTick.m_dValue))
                                        {
                                            float minimumPosition = (float)axis.JPC(minimum, axis.ILC(minimum), axis.ILC(maximum), axis.m_dMinimum, divisionStep, axisWidth, axisLeft, axisRight);
                                            stripStart = MathRoutines.RoundToInt(minimumPosition);
                                            stripEnd = secondX;
                                            addStrip = true;
                                        }
                                        if (addStrip)
                                        {
                                            RectangleF strip = new RectangleF();
                                            // Strips are full plot height, from RZ down to JS -
                                            // TZ, and width and X are normalized so reversed axes
                                            // still give positive widths.
                                            strip.Y = RZ;
                                            strip.Height = JS - TZ - RZ;
                                            strip.Width = Math.Abs(stripStart - stripEnd);
                                            strip.X = Math.Min(stripStart, stripEnd);

                                            HZ.Add(strip);
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {

                            // Regular strips need more than two points, that is at least two
                            // divisions, because the strip period comes from the first two
                            // divisions.
                            if (2 < majorPointCount)
                            {
                                int searchIndex = 0;
                                int divCount = divisions.Length;

                                // YJ is the phase anchor for the alternation; if JB holds for it
                                // or it is zero, it takes successive division values until that
                                // stops holding or the divisions run out.
                                while ((ChartTools.JB(axis.YJ) || axis.YJ == 0) && searchIndex < divCount)
                                    axis.YJ = divisions[searchIndex++];

                                //Check whether the strip needs to be skiped by 1 two divide by 2	
                                double stripPeriod = (divisions[1] - divisions[0]) * 2;

                                int startIndex = 0;
                                // If the first division's phase in the period differs from YJ's by
                                // more than an eighth of the period, the filled strips start one
                                // division later. Example: divisions 0, 10, 20 give period 20; YJ
                                // 10 gives a difference of 10, above 2.5, so startIndex becomes 2
                                // and YJ becomes 10. This keeps the same intervals filled as the
                                // view scrolls.
                                if (stripPeriod / 8 < Math.Abs(Math.Abs(divisions[0] % stripPeriod) - Math.Abs(axis.YJ % stripPeriod)))
                                {
                                    axis.YJ = divisions[1];
                                    startIndex = 2;
                                }
                                else
                                {
                                    axis.YJ = divisions[0];
                                }

                                // Every strip is full plot height; only X and width change inside
                                // the loop.
                                RectangleF stripRect = new RectangleF();
                                stripRect.Y = RZ;
                                stripRect.Height = JS - TZ - RZ;

                                int stripIndex = startIndex;
                                HZ.Clear();
                                float clipLeft = (int)axisLeft;
                                float clipRight = (int)axisRight;
                                int pointTotal = majorPointCount;
                                // Starting X at the second point with zero width makes the first
                                // loop test pass whenever that point is inside the span.
                                stripRect.X = majorPoints[2].X;
                                // divisionWidth is the pixel gap between the first two ticks and
                                // is used to extrapolate strips beyond the first and last
                                // divisions.
                                float divisionWidth = Math.Abs(majorPoints[0].X - majorPoints[2].X);
                                float direction = axis.m_bReversed ? -1 : 1;
                                // stripIndex steps by four points, two divisions, so every other
                                // interval is filled; the loop ends once the previous strip falls
                                // outside the clip span or the index has passed two beyond the
                                // last point.
                                for (; clipLeft <= stripRect.X + stripRect.Width && clipRight >= stripRect.X && stripIndex <= pointTotal + 2;
                                    stripIndex += 4)
                                {
                                    float stripFrom = 0;
                                    float stripTo = 0;

                                    // Past the last point the strip end is extrapolated from the
                                    // previous strip, moving left on reversed axes through
                                    // direction.
                                    stripTo = stripIndex < pointTotal ? majorPoints[stripIndex].X : stripRect.X + (stripRect.Width + 2 * divisionWidth) * direction;
                                    // Before the first point or past the end, the start is one
                                    // division width back from stripTo; otherwise it is the tick
                                    // two points earlier. With startIndex 0 the first strip
                                    // therefore covers the interval before the first division.
                                    stripFrom = stripIndex < 2 || stripIndex > pointTotal ? stripTo - divisionWidth * direction : majorPoints[stripIndex - 2].X;

                                    stripRect.Width = Math.Abs(stripTo - stripFrom);
                                    stripRect.X = Math.Min(stripFrom, stripTo);
                                    HZ.Add(stripRect);
                                }
                            }
                        }

                        // The clip is narrowed to the segment or the plot area so extrapolated
                        // strips cannot spill outside, then restored right after the single
                        // batched draw.
                        if (0 < HZ.Count)
                        {
                            RectangleF oldClip = m_rd.GetClipRect();
                            if (global::A.VH.O(segment, null))
                                m_rd.SetClipRect(segment.J);
                            else
                                m_rd.SetClipRect(new RectangleF(QZ, RZ, axisWidth, JS - RZ - TZ));

                            Arction.RenderingEngine.DrawData stripData = m_rd.MakeRectListDrawData(HZ.ToArray().ToRectangleRD(), axis.m_colorGrid, axis.m_colorGrid, global::Arction.RenderingDefinitions.Direction.Up, 0, axis.m_colorGrid);
                            m_rd.DrawWithDrawData(stripData);
                            m_rd.SetClipRect(oldClip);
                            DrawData.Dispose(stripData);
                        }
                    }
                }
            }

            if (drawGrid)
            {
                // The minor grid is skipped for custom ticks, which have no minor divisions.
                if (axis.m_minorGrid != null && axis.m_minorGrid.m_bVisible && !axis.m_bCustomTicksEnabled)
                {
                    // NFD receives the minor points together with the span edges; its result is
                    // what the grid draw data is built from.
                    Arction.RenderingDefinitions.PointFloat[] minorGridPoints = NFD(minorPoints, axisLeft, axisRight);

                    if (passIndex == 0)
                    {
                        // In pass 0 the cached minor grid is thrown away whenever GPC reports true
                        // for the pass, then rebuilt; otherwise the cached KK is reused. Pass 1
                        // builds MK once and keeps it.
                        if (axis.GPC(passIndex)) DrawData.DisposeAndNull(ref axis.KK);

                        if (axis.KK == null)
                            axis.KK = m_rd.MakeLineDrawData(FID(minorGridPoints, true, axis.m_minorGrid), true, 1f, (LinePattern)(-1), 1, LineAntialias.None, axis.m_minorGrid.m_color.ToArgb(), LineJointMitering.None, true, false);
                    }
                    else if (passIndex == 1)
                    {
                        if (axis.MK == null)
                            axis.MK = m_rd.MakeLineDrawData(FID(minorGridPoints, true, axis.m_minorGrid), true, 1f, (LinePattern)(-1), 1, LineAntialias.None, axis.m_minorGrid.m_color.ToArgb(), LineJointMitering.None, true, false);
                    }

                    if (passIndex == 0)
                    {
                        // With a segment, a white rectangle of the segment is drawn into the
                        // stencil first so the cached full grid shows only inside that segment.
                        if (global::A.VH.O(segment, null))
                        {
                            //If scalebreaks used then use stencil to clip out breaks
                            Arction.RenderingEngine.DrawData minorStencil = m_rd.MakeRectangleRotatedDrawData(segment.J, 0, Color.White);
                            m_rd.DrawDataAsStencil(minorStencil);
                            DrawData.DisposeAndNull(ref minorStencil);
                        }

                        m_rd.DrawWithDrawData(axis.KK);
                    }
                    else
                    {
                        m_rd.DrawWithDrawData(axis.MK);
                    }

                    if (global::A.VH.O(segment, null))
                        m_rd.DisableStencil();
                }

                if (axis.m_majorGrid != null && axis.m_majorGrid.m_bVisible)
                {
                    // The major grid is trimmed to half a pixel beyond the span so lines exactly
                    // on the edges survive rounding.
                    Arction.RenderingDefinitions.PointFloat[] majorGridPoints = NFD(majorPoints, axisLeft - 0.5f, axisRight + 0.5f);

                    // LK and NK are built only when null, so a change of divisions takes effect
                    // only after something else clears them.
                    if (passIndex == 0 && axis.LK == null)
                    {
                        if (axis.m_bCustomTicksEnabled)
                        {
                            // With custom ticks, WPC yields one color per point, built from
                            // customColors and majorFlags; the draw data is written into LK
                            // through ref.
                            int[] gridColors = null;
                            if (global::A.VH.O(segment, null))
                                gridColors = axis.WPC(majorGridPoints.ToWpf(), customColors, majorFlags, m_viewXY, JS, (int)segment.J.Width, axis.m_majorGrid);
                            else
                                gridColors = axis.WPC(majorGridPoints.ToWpf(), customColors, majorFlags, m_viewXY, JS, KS, axis.m_majorGrid);

                            m_rd.MakeLineDrawData(FID(majorGridPoints, true, axis.m_majorGrid), true, 1, (LinePattern)(-1), 1, LineAntialias.None, 0, LineJointMitering.None, true, false, gridColors, ref axis.LK);
                        }
                        else
                            axis.LK = m_rd.MakeLineDrawData(FID(majorGridPoints, true, axis.m_majorGrid), true, 1, (LinePattern)(-1), 1, LineAntialias.None, axis.m_majorGrid.m_color.ToArgb(), LineJointMitering.None, true, false);
                    }
                    else if (passIndex == 1 && axis.NK == null)
                        axis.NK = m_rd.MakeLineDrawData(FID(majorGridPoints, true, axis.m_majorGrid), true, 1f, (LinePattern)(-1), 1, LineAntialias.None, axis.m_majorGrid.m_color.ToArgb(), LineJointMitering.None, true, false);

                    // Both passes clip to the segment with the stencil and switch the stencil off
                    // after drawing, so later layers are not clipped by it.
                    if (passIndex == 0)
                    {
                        if (global::A.VH.O(segment, null))
                        {
                            //If scalebreaks used then use stencil to clip out breaks
                            Arction.RenderingEngine.DrawData majorStencil = m_rd.MakeRectangleRotatedDrawData(segment.J, 0, Color.White);
                            m_rd.DrawDataAsStencil(majorStencil);
                            DrawData.DisposeAndNull(ref majorStencil);
                        }

                        m_rd.DrawWithDrawData(axis.LK);

                        if (global::A.VH.O(segment, null))
                            m_rd.DisableStencil();
                    }
                    else
                    {
                        if (global::A.VH.O(segment, null))
                        {
                            //If scalebreaks used then use stencil to clip out breaks
                            Arction.RenderingEngine.DrawData secondaryStencil = m_rd.MakeRectangleRotatedDrawData(segment.J, 0, Color.White);
                            m_rd.DrawDataAsStencil(secondaryStencil);
                            DrawData.DisposeAndNull(ref secondaryStencil);
                        }

                        m_rd.DrawWithDrawData(axis.NK);

                        if (global::A.VH.O(segment, null))
                            m_rd.DisableStencil();
                    }
                }
            }

            if (drawAxis)
            {
                RectangleF axisRect = new RectangleF();
                float nibY = 0;

                // Bottom alignment hangs the band below axisY, Center centres it on axisY and Top
                // places it above; the nib gets the same alignment using its own height.
                if (axis.m_enumAlignment == AlignmentVertical.Bottom)
                {
                    axisRect.Y = axisY;
                    nibY = axisRect.Y;
                }
                else if (axis.m_enumAlignment == AlignmentVertical.Center)
                {
                    axisRect.Y = axisY - (float)axis.m_dAxisThickness / 2;
                    nibY = axisY - (float)axis.m_scaleNib.m_size.Height / 2;
                }
                else if (axis.m_enumAlignment == AlignmentVertical.Top)
                {
                    axisRect.Y = axisY - (float)axis.m_dAxisThickness;
                    nibY = axisY - (float)axis.m_scaleNib.m_size.Height;
                }

                axisRect.Width = axisWidth;
                axisRect.Height = (float)axis.m_dAxisThickness;

                RectangleF stencilRect;
                // With a segment the band starts at the segment's left edge and is cut at
                // axisRight; the stencil covers the segment's columns over the full height LS so
                // ticks above or below the band are also clipped.
                if (global::A.VH.O(segment, null))
                {
                    axisRect.X = segment.J.Left;
                    if (axisRight < axisRect.Right)
                        axisRect.Width = axisRight - axisRect.Left;

                    stencilRect = segment.J;
                    stencilRect.Y = 0;
                    stencilRect.Height = LS;

                    //If scalebreaks used then use stencil to clip out breaks
                    Arction.RenderingEngine.DrawData axisStencil = m_rd.MakeRectangleRotatedDrawData(stencilRect, 0, Color.White);
                    m_rd.DrawDataAsStencil(axisStencil);
                    DrawData.DisposeAndNull(ref axisStencil);
                }
                else
                {
                    axisRect.X = QZ;
                }

                // MJ keeps the band rectangle as drawn, including the segment adjustments.
                axis.MJ = axisRect;

                m_rd.DrawRect(axisRect, axis.m_axisColor);

                //Configure mouse states
                if (axis.SH == Axes.AxisXYBase.ab.C || axis.LJ == AxisXYBase.t.C)
                {
                    if (axis.m_bAllowMouseScrolling)
                    {
                        if (highlight)
                        {
                            //Simple highlight
                            if (axis.m_mouseHighlight == MouseOverHighlight.Simple)
                            {
                                // Simple highlight mixes the axis color halfway toward white.
                                m_rd.DrawRect(new RectangleF(axisRect.X + 1, axisRect.Y + 1, axisRect.Width - 2, axisRect.Height - 2), ExtensionsClass.CalculateGradient(axis.m_axisColor, Color.White, 50));
                            }
                            else if (axis.m_mouseHighlight == MouseOverHighlight.Blink)
                            {
                                // Blink mixes halfway toward UR and increments the IS counter each
                                // time it draws.
                                IS++;
                                m_rd.DrawRect(new RectangleF(axisRect.X + 1, axisRect.Y + 1, axisRect.Width - 2, axisRect.Height - 2), ExtensionsClass.CalculateGradient(axis.m_axisColor, UR, 50));
                            }
                        }
                    }
                }

                if (minorPoints != null && minorPoints.Length > 0 &&
                    (axis.m_minorTickStyle != null && axis.m_minorTickStyle.m_bVisible && !axis.m_bCustomTicksEnabled))
                {
                    // Minor tick draw data is cached per axis in a per-pass list indexed by
                    // axisIndex; the list is padded with nulls so the index is always valid.
                    List<Object> minorTickCache = (passIndex == 0 ? axis.GK : axis.IK);
                    while (minorTickCache.Count - 1 < axisIndex)
                        minorTickCache.Add(null);

                    // With a segment the cached entry is rebuilt on every call, since the trimmed
                    // points depend on that segment's span; the old draw data is disposed first.
                    if (minorTickCache[axisIndex] == null || global::A.VH.O(segment, null))
                    {
                        Arction.RenderingDefinitions.PointFloat[] minorTickPoints = NFD(minorPoints, axisLeft, axisRight);
                        if (minorTickCache[axisIndex] != null)
                            DrawData.Dispose(minorTickCache[axisIndex]);

                        minorTickCache[axisIndex] = m_rd.MakeLineDrawData(minorTickPoints, true, 1f, (LinePattern)(-1), 1, LineAntialias.None, axis.m_minorTickStyle.m_color.ToArgb(), LineJointMitering.None, true, false);
                    }

                    m_rd.DrawWithDrawData((Arction.RenderingEngine.DrawData)minorTickCache[axisIndex]);
                }

                if (majorPoints != null && majorPoints.Length > 0 &&
                    (axis.m_majorTickStyle != null && axis.m_majorTickStyle.m_bVisible))
                {
                    // customTickData is filled only when the cache slot is empty and custom ticks
                    // are on, since per-tick colors go through the ref overload; it is drawn once
                    // and passed to UB rather than cached.
                    DrawData customTickData = null;
                    List<Object> majorTickCache = (passIndex == 0 ? axis.HK : axis.JK);
                    while (majorTickCache.Count - 1 < axisIndex)
                        majorTickCache.Add(null);

                    if (majorTickCache[axisIndex] == null)
                    {
                        Arction.RenderingDefinitions.PointFloat[] majorTickPoints = NFD(majorPoints, axisLeft, axisRight);
                        if (axis.m_bCustomTicksEnabled)
                            m_rd.MakeLineDrawData(majorTickPoints, true, 1f, (LinePattern)(-1), 1, LineAntialias.None, 0, LineJointMitering.None, true, false, customColors, ref customTickData);
                        else
                            majorTickCache[axisIndex] = m_rd.MakeLineDrawData(majorTickPoints, true, 1f, (LinePattern)(-1), 1, LineAntialias.None, axis.m_majorTickStyle.m_color.ToArgb(), LineJointMitering.None, true, false);
                    }

                    if (axis.m_bCustomTicksEnabled)
                    {
                        m_rd.DrawWithDrawData(customTickData);
                        ExtensionsClass.UB(customTickData);
                    }
                    else
                    {
                        m_rd.DrawWithDrawData((Arction.RenderingEngine.DrawData)majorTickCache[axisIndex]);
                        DrawData.Dispose(majorTickCache);
                    }
                }
                // The axis stencil set for the segment is switched off before the nibs are drawn,
                // so nibs are not clipped to the segment.
                if (global::A.VH.O(segment, null))
                    m_rd.DisableStencil();

                // Adding the range to the minimum gives the maximum, so atMinimum holds when the
                // drawn minimum equals either end of the axis range, and likewise for atMaximum.
                double range = axis.m_dMaximum - axis.m_dMinimum;
                bool atMinimum = minimum == axis.m_dMinimum || minimum == axis.m_dMinimum + range;
                bool atMaximum = maximum == axis.m_dMaximum || maximum == axis.m_dMaximum + range;
                RectangleF nearNib, farNib;
                Color nibColor;
                if (drawNibs)
                {
                    if (atMinimum || atMaximum)
                    {

                        // Nibs sit at the two ends of the band; a reversed axis puts the maximum
                        // nib on the left, so OJ always holds the maximum nib and NJ the minimum
                        // nib.
                        nearNib = new RectangleF(axisRect.X, nibY, axis.m_scaleNib.m_size.Width, axis.m_scaleNib.m_size.Height);
                        farNib = new RectangleF(axisRect.X + axisRect.Width - axis.m_scaleNib.m_size.Width, nibY, axis.m_scaleNib.m_size.Width, axis.m_scaleNib.m_size.Height);

                        if (axis.m_bReversed)
                        {
                            if (atMaximum) axis.OJ = nearNib;
                            if (atMinimum) axis.NJ = farNib;
                        }
                        else
                        {
                            if (atMaximum) axis.OJ = farNib;
                            if (atMinimum) axis.NJ = nearNib;
                        }

                        //Darker color
                        nibColor = ExtensionsClass.CalculateGradient(axis.m_scaleNib.m_color, Color.Black, 50);

                        //Max side
                        if (atMaximum)
                        {
                            //Draw nib on the max side
                            m_rd.DrawRect(axis.OJ, axis.m_scaleNib.m_color);

                            // A maximum nib in the H state of SH or LJ lightens toward white for
                            // Simple or mixes toward UR for Blink, which also increments IS.
                            if (axis.SH == AxisXYBase.ab.H
                                || axis.LJ == AxisXYBase.t.H)
                            {
                                //Simple highlight
                                if (axis.m_mouseHighlight == MouseOverHighlight.Simple)
                                {
                                    nibColor = ExtensionsClass.CalculateGradient(axis.m_scaleNib.m_color, Color.White, 50);
                                }
                                else if (axis.m_mouseHighlight == MouseOverHighlight.Blink)
                                {
                                    IS++;
                                    nibColor = ExtensionsClass.CalculateGradient(axis.m_scaleNib.m_color, UR, 50);
                                }
                            }

                            m_rd.DrawRect(new RectangleF(axis.OJ.X + 1, axis.OJ.Y + 1, axis.OJ.Width - 2, axis.OJ.Height - 2), nibColor);
                        }

                        //Min side
                        if (atMinimum)
                        {
                            //Draw nib on the min side
                            m_rd.DrawRect(axis.NJ, axis.m_scaleNib.m_color);
                            // The inner color is reset to the darker default here because the
                            // maximum branch may have changed it to a highlight color.
                            nibColor = ExtensionsClass.CalculateGradient(axis.m_scaleNib.m_color, Color.Black, 50);

                            // The minimum nib uses the F states of SH and LJ for its highlight,
                            // with the same Simple and Blink rules.
                            if (axis.SH == AxisXYBase.ab.F
                                || axis.LJ == AxisXYBase.t.F)
                            {
                                //Simple highlight
                                if (axis.m_mouseHighlight == MouseOverHighlight.Simple)
                                {
                                    nibColor = ExtensionsClass.CalculateGradient(axis.m_scaleNib.m_color, Color.White, 50);
                                }
                                else if (axis.m_mouseHighlight == MouseOverHighlight.Blink)
                                {
                                    IS++;
                                    nibColor = ExtensionsClass.CalculateGradient(axis.m_scaleNib.m_color, UR, 50);
                                }
                            }

                            m_rd.DrawRect(new RectangleF(axis.NJ.X + 1, axis.NJ.Y + 1, axis.NJ.Width - 2, axis.NJ.Height - 2), nibColor);
                        }
                    }
                }

                //Draw scale break over axis scale
                bool hasScaleBreaks = axis.GPC(passIndex);
                if (hasScaleBreaks && global::A.VH.O(segment, null))
                {
                    if (0 <= segment.I)
                    {
                        Axes.ScaleBreak scaleBreak = axis.IL[segment.I];
                        if (scaleBreak.m_style != AxisRangeGapStyle.DiagonalLineUp)
                            VFD(axis, segment, scaleBreak);
                    }
                }
            }

            if (drawTitles)
            {
                float titleY = (float)axisY;

                // Auto placement of titles comes only from the layout; without a layout the title
                // keeps its own distance from the axis.
                bool autoPlaceTitle = false;
                if (axisLayout != null)
                    autoPlaceTitle = axisLayout.m_bXAxisTitleAutoplacement;

                int tickLength = 0;
                if (axis.m_majorTickStyle != null && axis.m_majorTickStyle.m_bVisible)
                    tickLength = axis.m_majorTickStyle.m_iLineLength;

                //Title
                if (axis.m_title != null && axis.m_title.m_bVisible)
                {
                    // m_rectDraw is cleared first and set again only after the title is placed, so
                    // it never holds a stale position.
                    axis.m_title.m_rectDraw = Rectangle.Empty;

                    int titleDistance = axis.m_title.m_iDistanceFromAxis;
                    if (autoPlaceTitle)
                    {
                        // The auto offset clears the band or the major tick, whichever is longer,
                        // plus the gap and DL, and DG when labels show. Example: thickness 3, tick
                        // 8, gap 2, DL 5, DG 12 give 8 + 2 + 5 + 12 = 27.
                        int titleOffset = (int)(Math.Max(axis.m_dAxisThickness, tickLength) + axis.m_fLabelTickGap + axis.DL);
                        if (axis.m_bLabelsVisible)
                            titleOffset += (int)axis.DG;

                        // Top adds the offset minus VDB and Bottom subtracts it; any other
                        // alignment leaves titleY at axisY.
                        if (axis.m_title.m_enumVertAlign == XAxisTitleAlignmentVertical.Top)
                            titleY += titleOffset - axis.m_title.VDB;
                        else if (axis.m_title.m_enumVertAlign == XAxisTitleAlignmentVertical.Bottom)
                            titleY -= titleOffset;

                        // The distance is zeroed while XFD places the title so the auto offset is
                        // not added to the user distance, and it is restored right after.
                        axis.m_title.m_iDistanceFromAxis = 0;
                    }

                    // XDB is measured with TV only while it is empty, so later calls reuse the
                    // cached size.
                    if (axis.m_title.XDB == RectangleF.Empty)
                        axis.m_title.XDB = (RectangleF)TV(axis.m_title.m_strTitleText, axis.m_title.m_font.m_fontWinforms);
                    BatchTextDrawItem titleItem = XFD(axis, axis.m_title, titleY, ref titleLayoutItems, false);
                    titleItems.Add(titleItem);
                    axis.m_title.m_iDistanceFromAxis = titleDistance;

                    // When the view's RUB item is this title and highlight isn't None, the item's
                    // color comes from FFD.
                    if (m_viewXY.RUB.Item == axis.m_title && axis.m_title.m_mouseHighlight != MouseOverHighlight.None)
                        titleItem.m_color = FFD(axis.m_title);

                    // JZC gives the centre of the placed item; the fill box is the cached size
                    // centred on that point.
                    PointFloat titleCenter = JZC(titleItem, TV);

                    if (axis.m_title.m_font.m_fontWinforms == null)
                        axis.m_title.m_font.PNE();

                    RectangleF titleRect = new RectangleF(titleCenter.X - axis.m_title.XDB.Width / 2, titleCenter.Y - axis.m_title.XDB.Height / 2, axis.m_title.XDB.Width, axis.m_title.XDB.Height);
                    axis.m_title.m_rectDraw = new Rectangle((int)titleRect.Left, (int)titleRect.Top, (int)titleRect.Width, (int)titleRect.Height);
                    // BFD draws the box's fill and border around the title, using the title's
                    // angle, fill and border style, color and width.
                    BFD(titleRect, new PointFloat(0.5f, 0.5f), axis.m_title.m_fill, false, RectangleF.Empty, axis.m_title.m_dAngle, axis.m_title.m_border.m_style, axis.m_title.m_border.m_fWidth, axis.m_title.m_border.m_color1, axis.m_title.m_border.m_color2, false);
                }

                //Units
                if (axis.m_units != null && axis.m_units.m_bVisible)
                {
                    axis.m_units.m_rectDraw = Rectangle.Empty;
                    // titleY is reset to axisY, since the title block may have moved it.
                    titleY = (float)axisY;

                    int unitsDistance = axis.m_units.m_iDistanceFromAxis;
                    if (autoPlaceTitle)
                    {
                        // Units use EL instead of DL, with thickness truncated to an integer
                        // first, and Top adds no VDB correction.
                        int unitsOffset = (int)(Math.Max((int)axis.m_dAxisThickness, tickLength) + axis.m_fLabelTickGap + axis.EL);
                        if (axis.m_bLabelsVisible)
                            unitsOffset += (int)axis.DG;

                        if (axis.m_units.m_enumVertAlign == XAxisTitleAlignmentVertical.Top)
                            titleY += unitsOffset;
                        else if (axis.m_units.m_enumVertAlign == XAxisTitleAlignmentVertical.Bottom)
                            titleY -= unitsOffset;
                        axis.m_units.m_iDistanceFromAxis = 0;
                    }

                    // Units compare XDB against Rectangle.Empty rather than RectangleF.Empty; both
                    // are all zero, so either way measuring happens only while the size is empty.
                    if (axis.m_units.XDB == Rectangle.Empty)
                        axis.m_units.XDB = (RectangleF)TV(axis.m_units.m_strTitleText, axis.m_units.m_font.m_fontWinforms);

                    // The true argument tells XFD this item is the units text rather than the
                    // title.
                    BatchTextDrawItem unitsItem = XFD(axis, axis.m_units, titleY, ref titleLayoutItems, true);
                    titleItems.Add(unitsItem);
                    axis.m_units.m_iDistanceFromAxis = unitsDistance;

                    // Units highlighting follows the same rule as the title: the RUB item must be
                    // the units and highlight not None.
                    if (m_viewXY.RUB.Item == axis.m_units && axis.m_units.m_mouseHighlight != MouseOverHighlight.None)
                        unitsItem.m_color = FFD(axis.m_units);

                    PointFloat unitsCenter = JZC(unitsItem, TV);

                    if (axis.m_units.m_font.m_fontWinforms == null)
                        axis.m_units.m_font.PNE();

                    // The units box is centred on the placed item and stored in m_rectDraw
                    // truncated to integers, matching the title's handling.
                    RectangleF unitsRect = new RectangleF(unitsCenter.X - axis.m_units.XDB.Width / 2, unitsCenter.Y - axis.m_units.XDB.Height / 2, axis.m_units.XDB.Width, axis.m_units.XDB.Height);
                    axis.m_units.m_rectDraw = new Rectangle((int)unitsRect.Left, (int)unitsRect.Top, (int)unitsRect.Width, (int)unitsRect.Height);
                    BFD(unitsRect, new PointFloat(0.5f, 0.5f), axis.m_units.m_fill, false, RectangleF.Empty, axis.m_units.m_dAngle, axis.m_units.m_border.m_style, axis.m_units.m_border.m_fWidth, axis.m_units.m_border.m_color1, axis.m_units.m_border.m_color2, false);
                }
            }
        }
    }
}
