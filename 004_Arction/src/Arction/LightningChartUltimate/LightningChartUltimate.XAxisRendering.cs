/*
 * Renders one X axis of the XY view and builds the text entries for its labels, title and units.
 * BHC works out where the axis sits vertically, computes its ticks, and keeps a label only when it
 * clears the previous label; CHC supplies the label step that label test uses. BHC then builds
 * minor ticks, alternating grid strips, grid lines, tick lines, the axis bar, highlights and scale
 * nibs. Per-axis tick arrays, formats and line objects are cached in one of two slots, picked by
 * whether the requested minimum equals the axis minimum. DHC and EHC place X and Y axis titles,
 * store their value-space position in the title's AB and append shadow entries before the title
 * entry itself.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Arction.LightningChartUltimate
{
	public sealed partial class LightningChartUltimate : System.Windows.Forms.UserControl, IChartNode 
	{
        /// <summary>
        /// Each bool flag gates one stage: drawAxis covers labels, the bar, ticks, highlight and
        /// nibs; drawGrid covers grid lines; drawScaleNibs applies only inside drawAxis; drawTitles
        /// covers title and units. Label entries go to labels, title and units entries to titles,
        /// and each title's shadow entries plus its own entry to titleTexts. Grid strips do not
        /// depend on any flag.
        /// </summary>
        private void BHC(Arction.LightningChartUltimate.Axes.AxisX axis, float graphTop, float graphHeight, int axisIndex, double minimum, double maximum, bool highlight, bool drawScaleNibs, bool drawAxis, bool drawGrid, bool drawTitles, ref System.Collections.Generic.List<A.GH> labels, ref System.Collections.Generic.List<A.GH> titleTexts, ref System.Collections.Generic.List<A.GH> titles)
        {
            // A hidden axis returns before any cache field, layout rectangle or list is touched.
            if (axis.m_bVisible == false)
            {
                return;
            }

            // Slot 0 holds data for the axis's own range and slot 1 for any other minimum. Tick
            // arrays (AF/BF), grid line objects (LI/NI, MI/OI) and tick line lists (HI/JI, II/KI)
            // all follow this choice, so a second range never overwrites the first slot's data.
            int cacheIndex = 1;
            if (minimum == axis.m_dMinimum)
            {
                cacheIndex = 0;
            }

            Arction.LightningChartUltimate.Views.ViewXY.AxisLayout layout = m_viewXY.m_axisLayout;
            XAxisAutoPlacement autoPlacement = XAxisAutoPlacement.Off;
            if (layout != null)
            {
                autoPlacement = layout.m_XAxisAutoPlacement;
            }

            // With auto placement Off the axis sits at a percentage of the graph height, e.g.
            // graphTop 40, height 300, 100 % gives 340; any other mode puts it at graphTop. The
            // result is truncated to whole pixels.
            float axisY = (int)(autoPlacement == XAxisAutoPlacement.Off ? (float)graphTop + (float)(axis.m_dPositionInPercents / 100 * graphHeight) : graphTop);

            int majorTickLength = 0;
            int minorTickLength = 0;
            int tickCoord;
            // lastLabelEdge is the pixel edge of the last accepted label; -1 lets the first
            // forward label pass the overlap test whenever its left edge minus spacing is at least
            // 0.
            int lastLabelEdge = -1;
            int labelWidth = 0;
            string labelText;
            int labelTickGap = axis.m_iLabelTickGap;

            if (axis.m_majorTickStyle != null)
            {
                majorTickLength = axis.m_majorTickStyle.m_iLineLength;
            }

            if (axis.m_minorTickStyle != null)
            {
                minorTickLength = axis.m_minorTickStyle.m_iLineLength;
            }

            // Bottom alignment (and any value other than Top or Center) leaves the offset at 0;
            // Top lifts tick positions by the full bar thickness, Center by half of it.
            int alignmentOffset = 0;
            if (axis.m_enumAlignment == AlignmentVertical.Top)
            {
                alignmentOffset = -(int)(axis.m_dAxisThickness);
            }
            else if (axis.m_enumAlignment == AlignmentVertical.Center)
            {
                alignmentOffset = (int)(-axis.m_dAxisThickness / 2);
            }

            // Reversed axes are tested from the right, so the edge starts at QM and each label
            // must end left of it.
            if (axis.m_bReversed)
            {
                lastLabelEdge = QM;
            }

            // UH spans the axis width and is tall enough for the bar plus label gaps, e.g.
            // thickness 3, gap 4 and HF 12 give 3 + 2*4 + 12 = 23. It is then widened to the
            // longer tick length, since a tick may reach past that height.
            axis.UH.X = ZP;
            axis.UH.Width = (QM - ZP - BQ);
            if (axis.m_bLabelsVisible)
            {
                axis.UH.Height = (int)(axis.m_dAxisThickness + 2 * axis.m_iLabelTickGap + axis.HF);
            }
            else
            {
                axis.UH.Height = (int)(axis.m_dAxisThickness + axis.m_iLabelTickGap);
            }

            axis.UH.Height = System.Math.Max(axis.UH.Height, majorTickLength);
            axis.UH.Height = System.Math.Max(axis.UH.Height, minorTickLength);

            // The default (Far or any other alignment) starts ticks at the bar top. Center centres
            // the tick on the bar: axisY 340, length 10, thickness 4 gives 340 - 5 + 2 = 337, so
            // the tick spans 337..347. Near ends the tick at the bar bottom: 340 - 10 + 4 =
            // 334..344.
            float majorTickTop = axisY + alignmentOffset;
            if (axis.m_majorTickStyle != null)
            {
                if (axis.m_majorTickStyle.m_enumAlignment == Alignment.Center)
                {
                    majorTickTop = axisY - (int)(majorTickLength / 2) + alignmentOffset + (int)(axis.m_dAxisThickness / 2);
                    axis.UH.Y = (int)majorTickTop;
                }
                else if (axis.m_majorTickStyle.m_enumAlignment == Alignment.Near)
                {
                    majorTickTop = axisY - majorTickLength + alignmentOffset + (int)(axis.m_dAxisThickness);
                    // For Near ticks UH is placed so its bottom edge lies on axisY.
                    axis.UH.Y = (int)axisY - axis.UH.Height;
                }
                else
                {
                    axis.UH.Y = (int)(majorTickTop);
                }
            }
            else
            {
                // With no major tick style the length is 0, so majorTickTop ends at axisY +
                // alignmentOffset. UH.Y is set before that line and keeps the same value.
                axis.UH.Y = (int)majorTickTop;
                majorTickTop = axisY - majorTickLength + alignmentOffset;
            }

            float majorTickBottom = majorTickTop + majorTickLength;
            // Near labels sit the gap above the tick top and Far labels the gap below the tick
            // bottom; any other position leaves them on axisY.
            float labelY = axisY;
            if (axis.m_enumLabelsPos == Alignment.Near)
            {
                labelY = majorTickTop - (int)(labelTickGap);
            }
            if (axis.m_enumLabelsPos == Alignment.Far)
            {
                labelY = majorTickBottom + (int)(labelTickGap);
            }

            // Minor ticks use the same Center/Near rules as major ticks but do not change UH.
            float minorTickTop = axisY + alignmentOffset;
            if (axis.m_minorTickStyle != null)
            {
                if (axis.m_minorTickStyle.m_enumAlignment == Alignment.Center)
                {
                    minorTickTop = axisY - (int)(minorTickLength / 2) + alignmentOffset + (int)(axis.m_dAxisThickness / 2);
                }
                else if (axis.m_minorTickStyle.m_enumAlignment == Alignment.Near)
                {
                    minorTickTop = axisY - minorTickLength + alignmentOffset + (int)(axis.m_dAxisThickness);
                }
            }

            float minorTickBottom = minorTickTop + minorTickLength;
            int pointIndex = 0;
            PointFloat[] majorTickPoints;
            string numberFormat = axis.m_strLabelsNumberFormat;
            string timeFormat = axis.m_strLabelsTimeFormat;
            string extraFormat = "";
            axis.VE = axis.SWB(true);
            bool isLogarithmic = axis.m_scaleType == ScaleType.Logarithmic;
            int axisLength = QM - ZP - BQ;
            // DXB may rewrite numberFormat and timeFormat through ref. The tick array goes into
            // the slot chosen by cacheIndex, and the final formats into CF and DF for later use.
            double[] tickValues = axis.DXB(minimum, maximum, cacheIndex, axisLength, ref numberFormat, ref timeFormat, ref extraFormat);

            if (cacheIndex == 0)
            {
                axis.AF = tickValues;
            }
            else
            {
                axis.BF = tickValues;
            }

            axis.CF = timeFormat;
            axis.DF = numberFormat;
            int tickCount = 0;
            // A null tick array is treated as zero ticks. That leaves the point array empty and
            // skips labels, minor ticks and strips.
            if (tickValues != null)
            {
                tickCount = tickValues.Length;
            }

            // Each tick gets two points, top and bottom, so the shift gives 2 * tickCount.
            int pointCount = tickCount << 1;
            majorTickPoints = new PointFloat[pointCount];
            PointFloat labelPos;
            labelPos = new PointFloat();
            System.Drawing.Font labelFont = axis.m_labelsFont;
            System.Drawing.Color labelColor = axis.m_labelsFontColor;
            RectangleF labelRect = RectangleF.Empty;
            majorTickPoints = new PointFloat[pointCount];
            float coord;
            int maxLabelLength = 0;
            int maxLabelWidth = 0;
            // CHC also returns the longest label length in characters and the widest label in
            // pixels. The loop uses these to estimate each label's width without measuring it
            // again.
            int labelStep = CHC(axis, minimum, maximum, numberFormat, timeFormat, tickValues, tickCount, labelFont, m_rd.HI, ref maxLabelLength, ref maxLabelWidth);
            // Only custom ticks without division reduction show every in-range label, whatever the
            // overlap.
            bool showAllLabels = axis.m_bCustomTicksEnabled && !axis.m_bDivisionReduction;
            // Minimum pixel gap required between neighbouring labels.
            int labelSpacing = 4;
            int tickIndex;
            double tickValue;
            int halfWidth;
            bool showLabel;
            // Every tick gets its point pair, whether or not its label survives. Tick i therefore
            // always maps to points 2i and 2i+1, and later strip code relies on that.
            for (tickIndex = 0; tickIndex < tickCount; tickIndex++)
            {
                tickValue = tickValues[tickIndex];
                coord = axis.BWB(tickValue, minimum, maximum);
                tickCoord = MathRoutines.RoundToInt(coord);
                majorTickPoints[pointIndex].X = coord;
                majorTickPoints[pointIndex].Y = majorTickTop;
                majorTickPoints[pointIndex + 1].X = coord;
                majorTickPoints[pointIndex + 1].Y = majorTickBottom;

                // Ticks outside [minimum, maximum] keep their points but get no label.
                if (drawAxis && axis.m_bLabelsVisible && minimum <= tickValue && tickValue <= maximum)
                {
                    // Text from RUB takes priority; only a null or empty result falls back to the
                    // number or time format.
                    labelText = axis.RUB(tickValue);

                    if (string.IsNullOrEmpty(labelText))
                    {
                        labelText = axis.FormatAxisValue(tickValue, timeFormat, numberFormat);
                    }

                    if (string.IsNullOrEmpty(labelText) == false)
                    {
                        // The width is scaled from the widest label by character count, e.g.
                        // widest 60 px at 6 chars makes a 3-char label 30 px. When CHC found no
                        // text, maxLength stays 0, the width is 0 and the label is dropped.
                        if (0 < maxLabelLength)
                        {
                            labelWidth = (int)((float)labelText.Length * maxLabelWidth / maxLabelLength);
                        }
                        else
                        {
                            labelWidth = 0;
                        }

                        if (labelWidth > 0)
                        {
                            halfWidth = labelWidth / 2;
                            showLabel = false;
                            // With custom ticks the first tick always gets its label. Later ticks
                            // must clear the last edge: with the last right edge at 130, a tick at
                            // 160 with halfWidth 20 gives 160 - 20 - 4 = 136 > 130, so it is shown
                            // and the edge moves to 180.
                            if (axis.m_bCustomTicksEnabled)
                            {
                                if (showAllLabels || tickIndex == 0)
                                {
                                    showLabel = true;
                                }
                                else if (axis.m_bReversed)
                                {
                                    // On a reversed axis the right edge plus spacing must lie left
                                    // of the previous label's left edge; the left edge then
                                    // becomes the new limit.
                                    if (tickCoord + halfWidth + labelSpacing < lastLabelEdge)
                                    {
                                        showLabel = true;
                                    }
                                }
                                else if (lastLabelEdge < tickCoord - halfWidth - labelSpacing)
                                {
                                    showLabel = true;
                                }

                                if (showLabel)
                                {
                                    if (axis.m_bReversed)
                                    {
                                        lastLabelEdge = tickCoord - halfWidth;
                                    }
                                    else
                                    {
                                        lastLabelEdge = tickCoord + halfWidth;
                                    }
                                }
                            }
                            else if (showAllLabels || tickIndex % labelStep == 0 || (tickIndex == (tickCount - 1) && labelStep == 1))
                            {
                                if (showAllLabels)
                                {
                                    showLabel = true;
                                    if (axis.m_bReversed)
                                    {
                                        lastLabelEdge = tickCoord - halfWidth;
                                    }
                                    else
                                    {
                                        lastLabelEdge = tickCoord + halfWidth;
                                    }
                                }
                                else if (axis.m_bReversed)
                                {
                                    if (tickCoord + halfWidth + labelSpacing < lastLabelEdge)
                                    {
                                        showLabel = true;
                                        lastLabelEdge = tickCoord - halfWidth;
                                    }
                                }
                                else if (lastLabelEdge < tickCoord - halfWidth - labelSpacing)
                                {
                                    showLabel = true;
                                    lastLabelEdge = tickCoord + halfWidth;
                                }
                            }

                            if (showLabel)
                            {
                                labelPos.X = tickCoord;
                                // The label is centred horizontally on the rounded tick
                                // coordinate. Its Y is rounded to the nearest pixel by adding 0.5
                                // and truncating.
                                labelPos.Y = (int)(labelY + 0.5f);
                                labels.Add(new A.GH(axis.m_majorTickStyle, axis.m_title, labelText, labelPos, labelFont, labelColor, Alignment.Center, axis.m_enumLabelsPos, axis.m_dLabelsAngle, ref labelRect));
                            }
                        }
                    }
                }

                pointIndex += 2;
            }

            PointFloat[] minorTickPoints = null;
            // Minor points are built whenever either the minor grid or the minor ticks are
            // visible, from the major point pairs. Logarithmic scales also pass the tick values
            // and log base to PJC, while linear scales use OJC. Both are bounded by the left
            // margin and QM minus the right margin.
            if ((axis.m_minorGrid != null && axis.m_minorGrid.m_bVisible) || (axis.m_minorTickStyle != null && axis.m_minorTickStyle.m_bVisible))
            {
                if (tickCount > 0)
                {
                    if (isLogarithmic)
                    {
                        minorTickPoints = PJC(majorTickPoints, tickValues, true, axis.m_iMinorDivCount, minorTickTop, minorTickBottom, m_viewXY.m_iMarginLeft, QM - m_viewXY.m_iMarginRight, axis.m_bReversed, axis.m_dLogBase, axis);
                    }
                    else
                    {
                        minorTickPoints = OJC(majorTickPoints, true, axis.m_iMinorDivCount, minorTickTop, minorTickBottom, m_viewXY.m_iMarginLeft, QM - m_viewXY.m_iMarginRight, axis.m_bReversed);
                    }
                }
            }

            int pointTotal = majorTickPoints.Length;
            // Strips are built only for the axis chosen by m_iXGridAxisIndex. They need more than
            // two points, i.e. at least two ticks, so tickValues[1] and point 2 exist.
            if (layout != null && 2 < pointTotal && axisIndex == layout.m_iXGridAxisIndex)
            {
                if (layout.m_axisGridStrips == XYAxisGridStrips.Both || layout.m_axisGridStrips == XYAxisGridStrips.X)
                {
                    int searchIndex = 0;
                    // DI persists across calls as the strip reference value. While it is NaN or
                    // zero, it takes the next tick value in order.
                    while ((double.IsNaN(axis.DI) || axis.DI == 0) && searchIndex < pointTotal)
                    {
                        axis.DI = tickValues[searchIndex++]; 
                    }
                    // One period is two tick intervals, a filled strip and a gap, e.g. ticks 20,
                    // 30 give period 20. With DI = 10 the phases differ by |0 - 10| = 10 > 20/8,
                    // so strips shift by one tick spacing and DI becomes 30. Otherwise DI becomes
                    // the first tick. Either way, filled strips keep the same alternation relative
                    // to the stored reference as the range moves.
                    double stripPeriod = (tickValues[1] - tickValues[0]) * 2; 
                    float stripOffset = 0;
                    if (stripPeriod / 8 < System.Math.Abs(System.Math.Abs(tickValues[0] % stripPeriod) - System.Math.Abs(axis.DI % stripPeriod)))
                    {
                        // The offset is the pixel distance between the first two ticks, i.e. one
                        // interval.
                        stripOffset = System.Math.Abs(majorTickPoints[2].X - majorTickPoints[0].X);
                        if (stripOffset < 0.1)
                        {
                            stripOffset = System.Math.Abs(majorTickPoints[1].X - majorTickPoints[0].X);
                        }
                        axis.DI = tickValues[1];
                    }
                    else
                    {
                        axis.DI = tickValues[0];
                    }

                    // The strip takes its X extent from layout.DNB and its vertical extent from AQ
                    // down to PM - CQ.
                    RectangleF stripRect = layout.DNB;
                    stripRect.Y = AQ;
                    stripRect.Height = PM - CQ - AQ;

                    int stripPointIndex = 0;
                    TP.Clear();
                    // On a reversed axis tick X decreases, so the width is point 0 minus point 2
                    // and the loop walks leftwards until X reaches ZP. Each step skips four
                    // points, i.e. two ticks, so only every other interval is filled. Past the
                    // last tick, X steps back by two widths per strip.
                    if (axis.m_bReversed)
                    {
                        stripRect.Width = majorTickPoints[0].X - majorTickPoints[2].X;
                        stripRect.X = majorTickPoints[0].X + stripOffset;
                        while (ZP < stripRect.X)
                        {
                            if (stripPointIndex < pointTotal)
                            {
                                stripRect.X = majorTickPoints[stripPointIndex].X + stripOffset + stripRect.Width; 
                            }
                            else
                            {
                                stripRect.X -= stripRect.Width * 2; 
                            }
                            TP.Add(stripRect);
                            stripPointIndex += 4;
                        }
                    }
                    else
                    {
                        // Forward axes walk right until X reaches QM - BQ, again two ticks per
                        // strip and two widths per step once ticks run out.
                        stripRect.X = majorTickPoints[0].X - stripOffset;
                        stripRect.Width = majorTickPoints[2].X - majorTickPoints[0].X;

                        float stripRight = QM - BQ;
                        while (stripRect.X < stripRight)
                        {
                            if (stripPointIndex < pointTotal)
                            {
                                stripRect.X = majorTickPoints[stripPointIndex].X - stripOffset;
                            }
                            else
                            {
                                stripRect.X += stripRect.Width * 2;
                            }

                            TP.Add(stripRect);
                            stripPointIndex += 4;
                        }
                    }

                    // The rectangle returned by m_rd.VF is handed back to m_rd.UF afterwards. The
                    // plot-area rectangle set here therefore applies only to the strip call.
                    if (0 < TP.Count)
                    {
                        RectangleF oldClip = m_rd.VF();
                        m_rd.UF(new RectangleF(ZP, AQ, axisLength, PM - AQ - CQ));
                        m_rd.YH(m_rd.BH(TP.ToArray(), axis.m_colorGrid, axis.m_colorGrid, Direction.None, 0f, axis.m_colorGrid));
                        m_rd.UF(oldClip);
                    }
                }
            }

            if (drawGrid)
            {
                // The minor grid is skipped for custom ticks. Its line object is built from the
                // minor points only while the slot field (LI or NI) is null, and is reused on
                // later calls even if the ticks have changed.
                if (axis.m_minorGrid != null && axis.m_minorGrid.m_bVisible && !axis.m_bCustomTicksEnabled)
                {
                    LineStyle minorGridStyle = new LineStyle(null);
                    minorGridStyle.m_enumAntiAliasing = LineAntialias.None;
                    minorGridStyle.m_color = axis.m_minorGrid.m_color;
                    minorGridStyle.m_enumPattern = LinePattern.Solid;
                    minorGridStyle.m_iPatternScale = 1;
                    minorGridStyle.m_fWidth = 1f;

                    if (cacheIndex == 0 && axis.LI == null)
                    {
                        axis.LI = m_rd.BG(QJC(minorTickPoints, true, axis.m_minorGrid), true, minorGridStyle, true, false);
                    }
                    else if (cacheIndex == 1 && axis.NI == null)
                    {
                        axis.NI = m_rd.BG(QJC(minorTickPoints, true, axis.m_minorGrid), true, minorGridStyle, true, false);
                    }

                    if (cacheIndex == 0)
                    {
                        m_rd.YH(axis.LI);
                    }
                    else
                    {
                        m_rd.YH(axis.NI);
                    }
                }
                
                // The major grid follows the same rule with MI and NI's counterpart OI, built from
                // the major point pairs.
                if (axis.m_majorGrid != null && axis.m_majorGrid.m_bVisible)
                {
                    LineStyle majorGridStyle = new LineStyle(null);
                    majorGridStyle.m_enumAntiAliasing = LineAntialias.None;
                    majorGridStyle.m_color = axis.m_majorGrid.m_color;
                    majorGridStyle.m_enumPattern = LinePattern.Solid;
                    majorGridStyle.m_iPatternScale = 1;
                    majorGridStyle.m_fWidth = 1f;

                    if (cacheIndex == 0 && axis.MI == null)
                    {
                        axis.MI = m_rd.BG(QJC(majorTickPoints, true, axis.m_majorGrid), true, majorGridStyle, true, false);
                    }
                    else if (cacheIndex == 1 && axis.OI == null)
                    {
                        axis.OI = m_rd.BG(QJC(majorTickPoints, true, axis.m_majorGrid), true, majorGridStyle, true, false);
                    }

                    if (cacheIndex == 0)
                    {
                        m_rd.YH(axis.MI);
                    }
                    else
                    {
                        m_rd.YH(axis.OI);
                    }
                }
            }

            int axisLeft = m_viewXY.m_iMarginLeft;
            if (drawAxis)
            {
                RectangleF axisRect;
                axisRect = new RectangleF();
                float nibY = 0f;
                // The bar's Y and the nib Y follow the axis alignment: Bottom starts both at
                // axisY, Center centres them on it, and Top ends them at it. Any other alignment
                // leaves both at 0.
                if (axis.m_enumAlignment == AlignmentVertical.Bottom)
                {
                    axisRect.Y = axisY;
                    nibY = axisRect.Y;
                }
                else if (axis.m_enumAlignment == AlignmentVertical.Center)
                {
                    axisRect.Y = axisY - (float)axis.m_dAxisThickness / 2;
                    nibY = axisY - (float)(axis.m_scaleNib.m_size.Height) / 2;
                }
                else if (axis.m_enumAlignment == AlignmentVertical.Top)
                {
                    axisRect.Y = axisY - (float)axis.m_dAxisThickness;
                    nibY = axisY - (float)(axis.m_scaleNib.m_size.Height);
                }

                axisRect.Width = axisLength;
                axisRect.X = axisLeft;
                axisRect.Height = (float)axis.m_dAxisThickness;
                // RH keeps the bar rectangle after drawing.
                axis.RH = axisRect;
                m_rd.XI(axisRect, axis.m_axisColor);

                // The bar highlight needs three things: UG equal to j.B or QH equal to h.B, mouse
                // scrolling allowed, and the highlight argument set. It fills a rectangle inset by
                // one pixel on each side. Simple blends the axis colour 50 toward white; Blink
                // blends it toward ZL and increments OM.
                if (axis.UG == Arction.LightningChartUltimate.Axes.AxisXYBase.j.B || axis.QH == Arction.LightningChartUltimate.Axes.AxisXYBase.h.B)
                {
                    if (axis.m_bAllowMouseScrolling)
                    {
                        if (highlight)
                        {
                            if (axis.m_mouseHighlight == MouseOverHighlight.Simple)
                            {
                                m_rd.XI(new RectangleF(axisRect.Left + 1, axisRect.Top + 1, axisRect.Width - 2, axisRect.Height - 2), ChartTools.CalcGradient(axis.m_axisColor, Color.White, 50));
                            }
                            else if (axis.m_mouseHighlight == MouseOverHighlight.Blink)
                            {
                                OM++;
                                m_rd.XI(new RectangleF(axisRect.Left + 1, axisRect.Top + 1, axisRect.Width - 2, axisRect.Height - 2), ChartTools.CalcGradient(axis.m_axisColor, ZL, 50));
                            }
                        }
                    }
                }

                if (minorTickPoints != null && minorTickPoints.Length > 0)
                {
                    // Minor tick lines are also skipped for custom ticks.
                    if (axis.m_minorTickStyle != null && axis.m_minorTickStyle.m_bVisible && !axis.m_bCustomTicksEnabled)
                    {
                        List<A.U> minorTickCache;

                        // Tick line objects live in per-axis lists indexed by axisIndex, with one
                        // list per cache slot.
                        if (cacheIndex == 0)
                        {
                            minorTickCache = axis.HI;
                        }
                        else
                        {
                            minorTickCache = axis.JI;
                        }

                        // The list is padded with nulls so axisIndex is a valid index, e.g. Count
                        // 1 and axisIndex 2 adds two entries.
                        while (minorTickCache.Count - 1 < axisIndex)
                        {
                            minorTickCache.Add(null);
                        }

                        // The object is built once per slot and index from the points passed
                        // through UGC with bounds ZP and QM - BQ. Later calls reuse it.
                        if (minorTickCache[axisIndex] == null)
                        {
                            LineStyle minorTickLineStyle = new LineStyle(null);
                            minorTickLineStyle.m_enumAntiAliasing = LineAntialias.None;
                            minorTickLineStyle.m_color = axis.m_minorTickStyle.m_color;
                            minorTickLineStyle.m_enumPattern = LinePattern.Solid;
                            minorTickLineStyle.m_iPatternScale = 1;
                            minorTickLineStyle.m_fWidth = 1f;
                            PointFloat[] visibleMinorTicks = UGC(minorTickPoints, ZP, QM - BQ);
                            minorTickCache[axisIndex] = m_rd.BG(visibleMinorTicks, true, minorTickLineStyle, true, false);
                        }

                        m_rd.YH(minorTickCache[axisIndex]);
                    }
                }

                if (majorTickPoints != null && majorTickPoints.Length > 0)
                {
                    // Major tick lines use the II/KI lists with the same padding and build-once
                    // rule.
                    if (axis.m_majorTickStyle != null && axis.m_majorTickStyle.m_bVisible)
                    {
                        List<A.U> majorTickCache;

                        if (cacheIndex == 0)
                        {
                            majorTickCache = axis.II;
                        }
                        else
                        {
                            majorTickCache = axis.KI;
                        }

                        while (majorTickCache.Count - 1 < axisIndex)
                        {
                            majorTickCache.Add(null);
                        }

                        if (majorTickCache[axisIndex] == null)
                        {
                            LineStyle majorTickLineStyle = new LineStyle(null);
                            majorTickLineStyle.m_enumAntiAliasing = LineAntialias.None;
                            majorTickLineStyle.m_color = axis.m_majorTickStyle.m_color;
                            majorTickLineStyle.m_enumPattern = LinePattern.Solid;
                            majorTickLineStyle.m_iPatternScale = 1;
                            majorTickLineStyle.m_fWidth = 1f;
                            PointFloat[] visibleMajorTicks = UGC(majorTickPoints, ZP, QM - BQ);
                            majorTickCache[axisIndex] = m_rd.BG(visibleMajorTicks, true, majorTickLineStyle, true, false);
                        }

                        m_rd.YH(majorTickCache[axisIndex]);
                    }
                }

                if (drawScaleNibs)
                {
                    // One nib sits at each end of the bar. Reversal swaps which end is stored in
                    // TH and which in SH, so TH stays the nib at the maximum end in both
                    // orientations.
                    RectangleF rightNibRect = new RectangleF(axisRect.X + axisRect.Width - axis.m_scaleNib.m_size.Width, nibY, axis.m_scaleNib.m_size.Width, axis.m_scaleNib.m_size.Height);
                    RectangleF leftNibRect = new RectangleF(axisRect.X, nibY, axis.m_scaleNib.m_size.Width, axis.m_scaleNib.m_size.Height);
                    if (axis.m_bReversed)
                    {
                        axis.TH = leftNibRect;
                        axis.SH = rightNibRect;
                    }
                    else
                    {
                        axis.TH = rightNibRect;
                        axis.SH = leftNibRect;
                    }

                    // Each nib is filled with its colour and then an inset rectangle in nibColor.
                    // nibColor defaults to a 50 blend toward black and is lightened on hover: TH
                    // on j.F/h.F, SH on j.C/h.C.
                    m_rd.XI(axis.TH, axis.m_scaleNib.m_color);
                    Color nibColor = ChartTools.CalcGradient(axis.m_scaleNib.m_color, Color.Black, 50);
                    if (axis.UG == Arction.LightningChartUltimate.Axes.AxisXYBase.j.F || axis.QH == Arction.LightningChartUltimate.Axes.AxisXYBase.h.F)
                    {
                        if (axis.m_mouseHighlight == MouseOverHighlight.Simple)
                        {
                            nibColor = ChartTools.CalcGradient(axis.m_scaleNib.m_color, Color.White, 50);
                        }
                        else if (axis.m_mouseHighlight == MouseOverHighlight.Blink)
                        {
                            OM++;
                            nibColor = ChartTools.CalcGradient(axis.m_scaleNib.m_color, ZL, 50);
                        }
                    }

                    m_rd.XI(new RectangleF(axis.TH.Left + 1, axis.TH.Top + 1, axis.TH.Width - 2, axis.TH.Height - 2), nibColor);
                    nibColor = ChartTools.CalcGradient(axis.m_scaleNib.m_color, Color.Black, 50);

                    m_rd.XI(axis.SH, axis.m_scaleNib.m_color);

                    if (axis.UG == Arction.LightningChartUltimate.Axes.AxisXYBase.j.C || axis.QH == Arction.LightningChartUltimate.Axes.AxisXYBase.h.C)
                    {
                        if (axis.m_mouseHighlight == MouseOverHighlight.Simple)
                        {
                            nibColor = ChartTools.CalcGradient(axis.m_scaleNib.m_color, Color.White, 50);
                        }
                        else if (axis.m_mouseHighlight == MouseOverHighlight.Blink)
                        {
                            OM++;
                            nibColor = ChartTools.CalcGradient(axis.m_scaleNib.m_color, ZL, 50);
                        }
                    }

                    m_rd.XI(new RectangleF(axis.SH.Left + 1, axis.SH.Top + 1, axis.SH.Width - 2, axis.SH.Height - 2), nibColor);
                }
            }

            if (drawTitles)
            {
                float titleY = axisY;
                // Auto placement comes from the layout; without a layout it is off.
                bool autoPlaceTitles = false;
                if (layout != null)
                {
                    autoPlaceTitles = layout.m_bXAxisTitleAutoplacement;
                }

                int tickLength = 0;
                if (axis.m_majorTickStyle != null)
                {
                    tickLength = axis.m_majorTickStyle.m_iLineLength;
                }

                if (axis.m_title != null && axis.m_title.m_bVisible)
                {
                    axis.m_title.m_rectDraw = System.Drawing.Rectangle.Empty;
                    // DistanceFromAxis is zeroed for auto placement so DHC uses titleY directly.
                    // The user's value is restored right after DHC returns.
                    int savedDistance = axis.m_title.m_iDistanceFromAxis;

                    int titleOffset;
                    if (autoPlaceTitles)
                    {
                        // The auto offset clears the bar or tick, the gap, UI and, when labels are
                        // shown, HF. For example thickness 3, tick 8, gap 4, UI 2 and HF 12 give 8
                        // + 4 + 2 + 12 = 26. Top titles also subtract WT.
                        titleOffset = System.Math.Max((int)axis.m_dAxisThickness, tickLength) + axis.m_iLabelTickGap + (int)axis.UI;
                        if (axis.m_bLabelsVisible)
                        {
                            titleOffset += (int)axis.HF;
                        }

                        if (axis.m_title.m_enumVertAlign == XAxisTitleAlignmentVertical.Top)
                        {
                            titleY += (titleOffset - axis.m_title.WT);
                        }
                        else if (axis.m_title.m_enumVertAlign == XAxisTitleAlignmentVertical.Bottom)
                        {
                            titleY -= titleOffset; 
                        }

                        axis.m_title.m_iDistanceFromAxis = 0;
                    }

                    A.GH titleText = DHC(axis, axis.m_title, titleY, ref titleTexts);
                    titles.Add(titleText);

                    axis.m_title.m_iDistanceFromAxis = savedDistance;
                    if (m_viewXY.YKB.Item == axis.m_title && axis.m_title.m_mouseHighlight != MouseOverHighlight.None)
                    {
                        titleText.F = NGC(axis.m_title);
                    }

                    // The title box is centred on the point from KCC and sized by XT. XT is
                    // measured only while it is empty. The truncated integer box is kept in
                    // m_rectDraw and passed to JGC with the fill, angle and border.
                    PointFloat titleCenter = KCC(titleText, m_rd.HI);
                    if (axis.m_title.XT == RectangleF.Empty)
                    {
                        axis.m_title.XT = m_rd.HI(axis.m_title.m_strTitleText, axis.m_title.m_font);
                    }

                    System.Drawing.RectangleF titleRect = new System.Drawing.RectangleF(titleCenter.X - axis.m_title.XT.Width / 2, titleCenter.Y - axis.m_title.XT.Height / 2, axis.m_title.XT.Width, axis.m_title.XT.Height);
                    axis.m_title.m_rectDraw = new System.Drawing.Rectangle((int)titleRect.Left, (int)titleRect.Top, (int)titleRect.Width, (int)titleRect.Height);
                    JGC(titleRect, new PointFloat(0.5f, 0.5f), axis.m_title.m_fill, false, RectangleF.Empty, axis.m_title.m_dAngle, axis.m_title.m_border.m_style, axis.m_title.m_border.m_fWidth, axis.m_title.m_border.m_color1, axis.m_title.m_border.m_color2, false);
                }

                if (axis.m_units != null && axis.m_units.m_bVisible)
                {
                    // Units use the same placement as the title, but with VI instead of UI and no
                    // WT correction for Top.
                    axis.m_units.m_rectDraw = System.Drawing.Rectangle.Empty;
                    titleY = axisY;
                    int unitsSavedDistance = axis.m_units.m_iDistanceFromAxis;

                    int unitsOffset;
                    if (autoPlaceTitles)
                    {
                        unitsOffset = System.Math.Max((int)axis.m_dAxisThickness, tickLength) + axis.m_iLabelTickGap + (int)axis.VI;
                        if (axis.m_bLabelsVisible)
                        {
                            unitsOffset += (int)axis.HF;
                        }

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

                    A.GH unitsText = DHC(axis, axis.m_units, titleY, ref titleTexts);
                    titles.Add(unitsText);

                    axis.m_units.m_iDistanceFromAxis = unitsSavedDistance;
                    if (m_viewXY.YKB.Item == axis.m_units && axis.m_units.m_mouseHighlight != MouseOverHighlight.None)
                    {
                        unitsText.F = NGC(axis.m_units);
                    }

                    PointFloat unitsCenter = KCC(unitsText, m_rd.HI);
                    if (axis.m_units.XT == Rectangle.Empty)
                    {
                        axis.m_units.XT = m_rd.HI(axis.m_units.m_strTitleText, axis.m_units.m_font);
                    }

                    RectangleF unitsRect = new RectangleF(unitsCenter.X - axis.m_units.XT.Width / 2, unitsCenter.Y - axis.m_units.XT.Height / 2, axis.m_units.XT.Width, axis.m_units.XT.Height);
                    axis.m_units.m_rectDraw = new Rectangle((int)unitsRect.Left, (int)unitsRect.Top, (int)unitsRect.Width, (int)unitsRect.Height);
                    JGC(unitsRect, new PointFloat(0.5f, 0.5f), axis.m_units.m_fill, false, RectangleF.Empty, axis.m_units.m_dAngle, axis.m_units.m_border.m_style, axis.m_units.m_border.m_fWidth, axis.m_units.m_border.m_color1, axis.m_units.m_border.m_color2, false);
                }
            }
        }

        /// <summary>
        /// Scans the formatted maximum, minimum and every tick for the longest text and the widest
        /// extent. Width is the rounded-up result of A.YH.F for the measured size, label angle and
        /// unit X direction. It returns how many ticks to advance between label candidates, 1 when
        /// labels fit.
        /// </summary>
        private int CHC(Arction.LightningChartUltimate.Axes.AxisX axis, double minimum, double maximum, string numberFormat, string timeFormat, double[] tickValues, int tickCount, Font font, ZE measureText, ref int maxLength, ref int maxWidth)
        {
            int step = 1;
            double value;
            string text;
            bool hasLabels = false;
            SharpDX.Vector2 direction = new SharpDX.Vector2(1f, 0f);
            text = axis.FormatAxisValue(maximum, timeFormat, numberFormat);
            if (string.IsNullOrEmpty(text) == false)
            {
                maxLength = text.Length;
                maxWidth = (int)System.Math.Ceiling(global::A.YH.F(measureText(text, font), axis.m_dLabelsAngle, direction));
                hasLabels = true;
            }

            text = axis.FormatAxisValue(minimum, timeFormat, numberFormat);
            if (string.IsNullOrEmpty(text) == false)
            {
                // The minimum's label can only raise maxWidth and maxLength, never lower the
                // values taken from the maximum.
                int width = System.Math.Max(maxWidth, (int)System.Math.Ceiling(global::A.YH.F(measureText(text, font), axis.m_dLabelsAngle, direction)));
                if (maxWidth < width)
                {
                    maxWidth = width;
                }
                int length = text.Length;
                if (maxLength < length)
                {
                    maxLength = length;
                }

                hasLabels = true;
            }

            for (int index = 0; index < tickCount; index++)
            {
                value = tickValues[index];
                text = axis.FormatAxisValue(value, timeFormat, numberFormat);
                if (string.IsNullOrEmpty(text) == false)
                {
                    if (maxLength < text.Length)
                    {
                        maxLength = text.Length;
                    }

                    int labelWidth = (int)System.Math.Ceiling(global::A.YH.F(measureText(text, font), axis.m_dLabelsAngle, direction));
                    if (maxWidth < labelWidth)
                    {
                        maxWidth = labelWidth;
                    }

                    hasLabels = true;
                }
            }

            // With no non-empty text the step stays 1 and the ref values are left as the caller
            // passed them.
            if (hasLabels != false)
            {
                int axisLength = QM - ZP - BQ;
                // For example a 598 px span and a 50 px widest label give (598 + 2) / 50 = 12
                // labels. With 30 ticks the step is 30 / 12 + 1 = 3. The fit count is floored at 1
                // so the division below stays valid.
                int labelsFit = (axisLength + 2) / maxWidth;
                if (labelsFit < 1)
                {
                    labelsFit = 1;
                }

                if (labelsFit < tickCount)
                {
                    step = tickCount / labelsFit + 1;
                }
            }
            return step;
        }


        /// <summary>
        /// Places an X axis title relative to axisY and the view margins and builds its text entry.
        /// The title's shadow entries are appended to texts before the entry itself, and the entry
        /// is returned to the caller.
        /// </summary>
        private A.GH DHC(Arction.LightningChartUltimate.Axes.AxisX axis, Arction.LightningChartUltimate.Titles.AxisXTitle title, float axisY, ref System.Collections.Generic.List<A.GH> texts)
        {
            float y;
            int x;
            Alignment vertAlign;
            // Bottom moves the title down by its distance and anchors it Far; Center keeps axisY;
            // any other value moves it up and anchors it Near.
            if (title.m_enumVertAlign == XAxisTitleAlignmentVertical.Bottom)
            {
                y = (float)(axisY + title.m_iDistanceFromAxis);
                vertAlign = Alignment.Far;
            }
            else if (title.m_enumVertAlign == XAxisTitleAlignmentVertical.Center)
            {
                y = axisY;
                vertAlign = Alignment.Center;
            }
            else
            {
                y = (float)(axisY - title.m_iDistanceFromAxis);
                vertAlign = Alignment.Near;
            }

            Alignment horizAlign;
            // Left, Center and Right use the margins; any other value aligns the title to
            // m_dAlignToValue on this axis. The title is then centred on that value.
            if (title.m_enumHorizAlign == XAxisTitleAlignmentHorizontal.Left)
            {
                x = m_viewXY.m_iMarginLeft;
                horizAlign = Alignment.Far;

            }
            else if (title.m_enumHorizAlign == XAxisTitleAlignmentHorizontal.Center)
            {
                x = (m_viewXY.m_iMarginLeft + QM - m_viewXY.m_iMarginRight) / 2;
                horizAlign = Alignment.Center;
            }
            else if (title.m_enumHorizAlign == XAxisTitleAlignmentHorizontal.Right)
            {
                x = QM - m_viewXY.m_iMarginRight;
                horizAlign = Alignment.Near;
            }
            else
            {
                x = (int)axis.ValueToCoord(title.m_dAlignToValue);
                horizAlign = Alignment.Center;
            }

            PointFloat position = new PointFloat(x, (int)(y + 0.5f));

            // When BB is set, FHC supplies the position and may change both alignments.
            if (title.BB)
            {
                position = FHC(title, ref vertAlign, ref horizAlign);
            }

            double valueX, valueY;
            Arction.LightningChartUltimate.Axes.AxisX xAxis = title.CB;
            Arction.LightningChartUltimate.Axes.AxisY yAxis = title.DB;

            // Titles without their own axes are converted with the view's first X and Y axes.
            if (xAxis == null)
            {
                xAxis = m_viewXY.m_listXAxes[0];
            }

            if (yAxis == null)
            {
                yAxis = m_viewXY.m_listYAxes[0];
            }

            // AB stores the position in axis values. When called from BHC, m_rectDraw was just set
            // to Empty, so the half-width term is zero.
            xAxis.CoordToValue((int)(position.X + (int)title.m_rectDraw.Width / 2), out valueX, false);
            yAxis.CoordToValue(position.Y, out valueY);
            title.AB = new PointDouble2D(valueX, valueY);

            A.GH text = new A.GH(title, title, title.m_strTitleText, position, title.m_font, title.m_color, horizAlign, vertAlign, title.m_dAngle, ref title.XT);
            // Only the title in YKB.Item with a highlight mode other than None gets NGC's value in
            // F.
            if (title == m_viewXY.YKB.Item && title.m_mouseHighlight != MouseOverHighlight.None)
            {
                text.F = NGC(title);
            }

            // Shadow entries go in before the title entry, so they come first in the list.
            texts.AddRange(title.m_shadow.JYC(text));
            texts.Add(text);
            return text;
        }

        /// <summary>
        /// Places a Y axis title between top and bottom at axisX and converts its position to
        /// values. Unlike DHC, it adds the entry to titles itself, as well as to texts after the
        /// shadow entries.
        /// </summary>
        private A.GH EHC(Arction.LightningChartUltimate.Axes.AxisY axis, Arction.LightningChartUltimate.Titles.AxisYTitle title, int axisX, float top, float bottom, ref System.Collections.Generic.List<A.GH> texts, ref System.Collections.Generic.List<A.GH> titles)
        {
            float y;
            int x;
            Alignment vertAlign;
            // Top anchors Far at top, Center uses the midpoint, Bottom anchors Near at bottom; any
            // other value aligns to m_dAlignToValue on this axis.
            if (title.m_enumVertAlign == YAxisTitleAlignmentVertical.Top)
            {
                y = top;
                vertAlign = Alignment.Far;
            }
            else if (title.m_enumVertAlign == YAxisTitleAlignmentVertical.Center)
            {
                y = (float)((top + bottom) / 2);
                vertAlign = Alignment.Center;
            }
            else if (title.m_enumVertAlign == YAxisTitleAlignmentVertical.Bottom)
            {
                y = (float)bottom;
                vertAlign = Alignment.Near;
            }
            else
            {
                y = axis.ValueToCoord(title.m_dAlignToValue);
                vertAlign = Alignment.Center;
            }

            Alignment horizAlign;
            // Left moves the title left of axisX by its distance and anchors it Near; Center uses
            // axisX; any other value moves it right and anchors it Far.
            if (title.m_enumHorizAlign == YAxisTitleAlignmentHorizontal.Left)
            {
                x = axisX - title.m_iDistanceFromAxis;
                horizAlign = Alignment.Near;
            }
            else if (title.m_enumHorizAlign == YAxisTitleAlignmentHorizontal.Center)
            {
                x = axisX;
                horizAlign = Alignment.Center;
            }
            else
            {
                x = axisX + title.m_iDistanceFromAxis;
                horizAlign = Alignment.Far;
            }

            PointFloat position = new PointFloat(x, (int)(y + 0.5f));
            if (title.BB)
            {
                position = FHC(title, ref vertAlign, ref horizAlign);
            }

            double valueX, valueY;
            Arction.LightningChartUltimate.Axes.AxisX xAxis = title.CB;
            // The Y axis passed in is used for the conversion, with the view's first Y axis as the
            // fallback when it is null.
            Arction.LightningChartUltimate.Axes.AxisY yAxis = axis;
            if (xAxis == null)
            {
                xAxis = m_viewXY.m_listXAxes[0];
            }

            if (yAxis == null)
            {
                yAxis = m_viewXY.m_listYAxes[0];
            }

            xAxis.CoordToValue((int)position.X, out valueX, false);
            yAxis.CoordToValue(position.Y, out valueY);
            title.AB = new PointDouble2D(valueX, valueY);

            A.GH text = new A.GH(axis, title, title.m_strTitleText, position, title.m_font, title.m_color, horizAlign, vertAlign, title.m_dAngle, ref title.XT);
            titles.Add(text);
            texts.AddRange(title.m_shadow.JYC(text));
            texts.Add(text);
            return text;
        }
	}
}
