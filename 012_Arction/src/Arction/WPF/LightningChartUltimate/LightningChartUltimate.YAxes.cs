/*
 * Renders the vertical (Y) axes of an XY chart in one or two passes, chosen by the drawAxes and
 * drawGrid flags. WRC first scans the axis list for value-range palettes. It then walks each
 * visible axis and works out its horizontal position, its tick geometry and its tick values, then
 * draws grid strips, grid lines, the axis bar, ticks, title and units. Tick labels and title items
 * are only collected inside the loop and are drawn together after every axis has been processed,
 * so they sit on top of all axis graphics. Each axis keeps state between calls: CD, QC, SM, GM and
 * the cached tick fields are read and written here.
 */
namespace Arction.WPF.LightningChartUltimate
{
    public sealed partial class LightningChartUltimate : System.Windows.Controls.ContentControl, IChartNode
    {
        /// <summary>
        /// Draws grid strips and grid lines when drawGrid is true, and draws axis bars, ticks,
        /// labels, titles and units when drawAxes is true; the two flags can be set together. It
        /// returns early when there is no axis list, no axis, or no room for a plot area, i.e. RZ
        /// minus the top and bottom margins is below zero.
        /// </summary>
        private void WRC(bool drawAxes, bool drawGrid)
        {
            if (HY == null || m_viewXY.m_listYAxes == null) return;
            string labelText;
            int yAxisCount = m_viewXY.m_listYAxes.Count;
            if (yAxisCount <= 0) return;
            int graphHeight = RZ - m_viewXY.m_iMarginBottom - m_viewXY.m_iMarginTop;
            if (graphHeight < 0) return;
            string numberFormat, timeFormat;
            // Default custom label format; LAD can replace it through a ref parameter, and an axis
            // with cached ticks overwrites it with CDB.
            string customFormat = LightningChartUltimate.XATA.p.i(3294);
            int majorTickLength = 0;
            int minorTickLength = 0;
            int majorTickStart = 0, majorTickEnd = 0, minorTickStart = 0, minorTickEnd = 0, axisX, labelX = 0;
            System.Drawing.Color labelColor;
            System.Collections.Generic.List<A.HH> labelItems = new System.Collections.Generic.List<A.HH>();
            System.Collections.Generic.List<A.HH> titleItems = new System.Collections.Generic.List<A.HH>();
            System.Collections.Generic.List<A.HH> extraItems = new System.Collections.Generic.List<A.HH>();
            int maxPaletteColorCount = 0;
            bool usesPalette = false;
            ValueRangePalette palette;
            Arction.WPF.LightningChartUltimate.Axes.AxisY paletteAxis;
            // Palette scan over m_listYAxes: for each axis with a non-empty palette, SHD is called
            // whenever the step list and BJB differ in count, and the largest BJB count seen is
            // recorded.
            System.Collections.Generic.IEnumerator<Arction.WPF.LightningChartUltimate.Axes.AxisY> axisEnumerator = m_viewXY.m_listYAxes.GetEnumerator();
            while (axisEnumerator.MoveNext())
            {
                paletteAxis = axisEnumerator.Current;
                if (paletteAxis.m_bUsePalette && paletteAxis.MCB != null && paletteAxis.MCB.m_palette != null && 0 < paletteAxis.MCB.m_palette.m_listSteps.Count && paletteAxis.MCB != null)
                {
                    palette = paletteAxis.MCB.m_palette;
                    if (palette.m_listSteps.Count != palette.BJB.Count) palette.SHD();
                    if (maxPaletteColorCount < palette.BJB.Count) maxPaletteColorCount = palette.BJB.Count;
                    usesPalette = true;
                }
            }
            // Layout defaults are used when the view has no axis layout: no strips, manual
            // placement, layered axes, grid index 0 and no title auto-placement.
            Arction.WPF.LightningChartUltimate.Views.ViewXY.AxisLayout axisLayout = m_viewXY.m_axisLayout;
            XYAxisGridStrips gridStrips = XYAxisGridStrips.None;
            YAxisAutoPlacement autoPlacement = YAxisAutoPlacement.Off;
            YAxesLayout axesLayout = YAxesLayout.Layered;
            int gridAxisIndex = 0;
            bool titleAutoPlacement = false;
            if (axisLayout != null)
            {
                gridStrips = axisLayout.m_axisGridStrips;
                autoPlacement = axisLayout.m_YAxisAutoPlacement;
                axesLayout = axisLayout.m_YAxesLayout;
                gridAxisIndex = axisLayout.m_iYGridAxisIndex;
                titleAutoPlacement = axisLayout.m_bYAxisTitleAutoplacement;
            }
            int axisIndex;
            // The drawing loop is driven by VX and reads each axis from MX, with WX giving its
            // auto-placed X; hidden and null entries are skipped.
            for (axisIndex = 0; axisIndex < VX; axisIndex++)
            {
                Arction.WPF.LightningChartUltimate.Axes.AxisY yAxis = MX[axisIndex];
                if (yAxis == null || !yAxis.m_bVisible)
                {
                    continue;
                }
                yAxis.UOB();
                // While drawing the grid, an axis whose major grid is hidden is skipped when the
                // strip mode cannot paint Y strips (None or X only).
                if (drawGrid && yAxis.m_majorGrid != null && !yAxis.m_majorGrid.m_bVisible && (gridStrips == XYAxisGridStrips.None || gridStrips == XYAxisGridStrips.X))
                {
                    continue;
                }
                System.Drawing.Font labelFont;
                PointFloat labelPosition = new PointFloat();
                timeFormat = yAxis.m_strLabelsTimeFormat;
                numberFormat = yAxis.m_strLabelsNumberFormat;
                majorTickLength = 0;
                minorTickLength = 0;
                labelColor = yAxis.m_labelsFontColor;
                labelFont = yAxis.m_labelsFont.m_fontWinforms;
                // Manual placement puts the axis at a percentage of the width between the margins.
                // Example: left margin 50, right margin 0, SZ 850 gives a width of 800; 25%
                // becomes 200, so axisX is 250 plus m_iPositionOffset.
                if (autoPlacement == YAxisAutoPlacement.Off)
                {
                    axisX = m_viewXY.m_iMarginLeft + MathRoutines.RoundToInt(yAxis.m_dPositionInPercents / 100 * (SZ - m_viewXY.m_iMarginRight - m_viewXY.m_iMarginLeft)) + yAxis.m_iPositionOffset;
                }
                else
                {
                    axisX = (int)WX[axisIndex] + 1;
                }
                // axisX is moved so it becomes the left edge of the axis bar: Left alignment
                // shifts it by the full thickness, Center by half, and Right leaves it unchanged.
                // With thickness 4 and Left alignment, 250 becomes 246.
                if (yAxis.m_enumAlignment == AlignmentHorizontal.Left)
                    axisX -= (int)yAxis.m_dAxisThickness;
                else if (yAxis.m_enumAlignment == AlignmentHorizontal.Center)
                    axisX -= (int)yAxis.m_dAxisThickness / 2;
                if (yAxis.m_majorTickStyle != null)
                {
                    majorTickLength = yAxis.m_majorTickStyle.m_iLineLength;
                    // Near ticks end at the bar's right edge and point left, with labels further
                    // left by the tick gap. Example: axisX 246, thickness 4, length 6 gives a tick
                    // from 244 to 250, and labelX is 244 minus the gap.
                    if (yAxis.m_majorTickStyle.m_enumAlignment == Alignment.Near)
                    {
                        majorTickStart = axisX - majorTickLength + (int)yAxis.m_dAxisThickness;
                        labelX = majorTickStart - yAxis.m_iLabelTickGap;
                        majorTickEnd = majorTickStart + majorTickLength;
                    }
                    else if (yAxis.m_majorTickStyle.m_enumAlignment == Alignment.Far)
                    {
                        majorTickStart = axisX;
                        majorTickEnd = axisX + majorTickLength;
                        labelX = majorTickEnd + yAxis.m_iLabelTickGap;
                    }
                    else
                    {
                        majorTickStart = axisX - majorTickLength / 2 + (int)(yAxis.m_dAxisThickness / 2);
                        majorTickEnd = majorTickStart + majorTickLength;
                        labelX = axisX;
                    }
                }
                else
                {
                    // With no major tick style the tick has zero length, and the label gap plus CD
                    // is taken from JM.X when labels are shown.
                    majorTickStart = axisX;
                    majorTickEnd = majorTickStart + majorTickLength;
                    labelX = axisX;
                    if (yAxis.m_bLabelsVisible)
                        yAxis.JM.X -= yAxis.m_iLabelTickGap + yAxis.CD;
                }
                labelPosition.X = labelX;
                // Minor ticks use the same Near/Far/Center geometry as major ticks, but they have
                // no label position.
                if (yAxis.m_minorTickStyle != null)
                {
                    minorTickLength = yAxis.m_minorTickStyle.m_iLineLength;
                    if (yAxis.m_minorTickStyle.m_enumAlignment == Alignment.Near)
                    {
                        minorTickStart = axisX - minorTickLength + (int)yAxis.m_dAxisThickness;
                        minorTickEnd = minorTickStart + minorTickLength;
                    }
                    else if (yAxis.m_minorTickStyle.m_enumAlignment == Alignment.Far)
                    {
                        minorTickStart = axisX;
                        minorTickEnd = minorTickStart + minorTickLength;
                    }
                    else
                    {
                        minorTickStart = axisX - minorTickLength / 2 + (int)(yAxis.m_dAxisThickness / 2);
                        minorTickEnd = minorTickStart + minorTickLength;
                    }
                }
                double[] tickValues = null;
                bool isLogarithmic = yAxis.m_scaleType == ScaleType.Logarithmic;
                float segmentTop = 0, segmentHeight = 0;
                yAxis.GetGraphSegmentTopAndHeight(out segmentTop, out segmentHeight);
                // QC is recomputed each call. CD is filled from it only while CD is negative, so a
                // non-negative CD already stored on the axis is kept.
                yAxis.QC = yAxis.FAD(false);
                if (yAxis.CD < 0)
                    yAxis.CD = yAxis.QC;
                // When BDB holds precomputed ticks, they are used together with their stored
                // formats. Otherwise LAD computes ticks for the segment height and may rewrite the
                // three format strings through ref.
                if (yAxis.BDB == null)
                {
                    tickValues = yAxis.LAD(segmentHeight, ref numberFormat, ref timeFormat, ref customFormat);
                }
                else
                {
                    tickValues = yAxis.BDB;
                    timeFormat = yAxis.EDB;
                    numberFormat = yAxis.DDB;
                    customFormat = yAxis.CDB;
                }
                int tickCount = 0;
                if (tickValues != null)
                    tickCount = tickValues.Length;
                // Each tick becomes two points with the same Y, the tick start and the tick end,
                // so tick i occupies indices 2i and 2i+1.
                int tickPointCount = tickCount * 2;
                PointFloat[] majorTickPoints = new PointFloat[tickPointCount];
                int pointIndex = 0;
                System.Drawing.RectangleF labelBounds = System.Drawing.RectangleF.Empty;
                // Custom ticks with division reduction off show every label. ANC returns the label
                // step and the largest label width and height, and these drive the thinning below.
                bool showAllLabels = yAxis.m_bCustomTicksEnabled && !yAxis.m_bDivisionReduction;
                int maxLabelWidth = 0, maxLabelHeight = 0, labelStep = ANC(yAxis, yAxis.m_dMinimum, yAxis.m_dMaximum, numberFormat, timeFormat, tickValues, tickCount, labelFont, new LightningChartUltimate.YC(HY.WB), segmentHeight, ref maxLabelWidth, ref maxLabelHeight);
                int lastLabelY = int.MaxValue;
                int tickIndex;
                for (tickIndex = 0; tickIndex < tickCount; tickIndex++)
                {
                    double tickValue = tickValues[tickIndex];
                    majorTickPoints[pointIndex].Y = yAxis.YFC(tickValue, segmentTop, segmentHeight);
                    majorTickPoints[pointIndex].X = majorTickStart;
                    majorTickPoints[pointIndex + 1].X = majorTickEnd;
                    majorTickPoints[pointIndex + 1].Y = majorTickPoints[pointIndex].Y;
                    // Labels are made only for ticks inside the axis range [m_dMinimum,
                    // m_dMaximum], inclusive at both ends, and only when drawing axes.
                    if (drawAxes && yAxis.m_bLabelsVisible && yAxis.m_dMinimum <= tickValue && tickValue <= yAxis.m_dMaximum)
                    {
                        // Text from MTB is preferred; an empty or null result falls back to
                        // FormatAxisValue with the current time and number formats.
                        labelText = yAxis.MTB(tickValue);
                        if (string.IsNullOrEmpty(labelText))
                            labelText = yAxis.FormatAxisValue(tickValue, timeFormat, numberFormat);
                        labelPosition.Y = MathRoutines.RoundToInt(majorTickPoints[pointIndex].Y);
                        bool showLabel = false;
                        // Custom-tick thinning keeps a label only if it clears the last kept label
                        // by the largest label height. For example, with lastLabelY 300 and a
                        // height of 14, Y 290 gives 304, which is not below 300, so it is hidden;
                        // Y 280 gives 294, so it is kept. The first label always passes because
                        // lastLabelY starts at int.MaxValue.
                        if (yAxis.m_bCustomTicksEnabled)
                        {
                            if (showAllLabels || lastLabelY == int.MaxValue)
                                showLabel = true;
                            else if (yAxis.m_bReversed)
                            {
                                if (lastLabelY < labelPosition.Y - maxLabelHeight)
                                    showLabel = true;
                                else
                                    showLabel = false;
                            }
                            else if (labelPosition.Y + maxLabelHeight < lastLabelY)
                                showLabel = true;
                            else
                                showLabel = false;

                            if (showLabel)
                                lastLabelY = (int)labelPosition.Y;
                        }
                        else if (!string.IsNullOrEmpty(labelText))
                            if (showAllLabels || tickIndex % labelStep == 0 || (tickIndex == tickCount - 1 && labelStep == 1))
                                showLabel = true;
                        if (showLabel)
                        {
                            // Label alignment follows the major tick alignment and defaults to
                            // Near when there is no tick style, so the text sits on the same side
                            // as the ticks.
                            Alignment labelAlignment = Alignment.Near;
                            if (yAxis.m_majorTickStyle != null)
                                labelAlignment = yAxis.m_majorTickStyle.m_enumAlignment;
                            A.HH labelItem = new A.HH(yAxis.m_majorTickStyle, null, labelText, labelPosition, labelFont, labelColor, labelAlignment, Alignment.Center, yAxis.m_dLabelsAngle, ref labelBounds);
                            labelItem.J = HY.WB(labelText, labelFont);
                            labelItems.Add(labelItem);
                        }
                    }
                    pointIndex += 2;
                }
                PointFloat[] minorTickPoints = null;
                // Minor tick positions are derived from the major tick points only for non-custom
                // ticks. TPC is used for linear scales and UPC, which also gets the tick values
                // and log base, for logarithmic ones; otherwise minorTickPoints stays null.
                if (yAxis.m_minorGrid != null && yAxis.m_minorGrid.m_bVisible || yAxis.m_minorTickStyle != null && yAxis.m_minorTickStyle.m_bVisible)
                {
                    if (!yAxis.m_bCustomTicksEnabled)
                    {
                        if (!isLogarithmic)
                            minorTickPoints = TPC(majorTickPoints, false, yAxis.m_iMinorDivCount, minorTickStart, minorTickEnd, segmentTop, segmentTop + segmentHeight, yAxis.m_bReversed);
                        else
                            minorTickPoints = UPC(majorTickPoints, tickValues, false, yAxis.m_iMinorDivCount, minorTickStart, minorTickEnd, segmentTop, segmentTop + segmentHeight, yAxis.m_bReversed, yAxis.m_dLogBase, yAxis);
                    }
                }
                int majorPointCount = majorTickPoints.Length;
                if (drawGrid)
                {
                    // At least two ticks (more than two points) are needed, because the strip code
                    // reads tickValues[1] and majorTickPoints[2].
                    if (majorPointCount > 2)
                    {
                        if (gridStrips == XYAxisGridStrips.Both || gridStrips == XYAxisGridStrips.Y)
                        {
                            // Stacked and segmented layouts give every axis its own strips; other
                            // layouts draw strips only for the axis at m_iYGridAxisIndex.
                            if (axesLayout == YAxesLayout.Stacked || axesLayout == YAxesLayout.Segmented || axisIndex == gridAxisIndex)
                            {
                                // SM is the value the strip pattern is anchored to and is kept on
                                // the axis between calls. When it is NaN or zero it is seeded from
                                // the tick values.
                                int valueIndex = 0;
                                while ((double.IsNaN(yAxis.SM) || yAxis.SM == 0) && valueIndex < majorPointCount)
                                {
                                    yAxis.SM = tickValues[valueIndex++];
                                }
                                // The pattern repeats every two tick intervals. Example: ticks 0,
                                // 10, 20 give a period of 20. If SM is 10, the phases 0 and 10
                                // differ by 10, which is more than 20/8 = 2.5. The strips are then
                                // shifted by one tick spacing in pixels and SM becomes
                                // tickValues[1]; otherwise SM becomes tickValues[0].
                                double stripPeriod = (tickValues[1] - tickValues[0]) * 2;
                                float stripOffset = 0;
                                if (stripPeriod / 8 < System.Math.Abs(System.Math.Abs(tickValues[0] % stripPeriod) - System.Math.Abs(yAxis.SM % stripPeriod)))
                                {
                                    stripOffset = System.Math.Abs(majorTickPoints[2].Y - majorTickPoints[0].Y);
                                    if (stripOffset < 0.1)
                                        stripOffset = System.Math.Abs(majorTickPoints[1].Y - majorTickPoints[0].Y);
                                    yAxis.SM = tickValues[1];
                                }
                                else
                                    yAxis.SM = tickValues[0];

                                System.Drawing.RectangleF stripRect = new System.Drawing.RectangleF();
                                if (axisLayout != null)
                                    stripRect = axisLayout.DJB;
                                // Horizontally each strip spans from RW to SZ minus TW; only Y and
                                // Height are set by the loops below.
                                stripRect.X = RW;
                                stripRect.Y = SW;
                                stripRect.Width = SZ - TW - RW;
                                int stripPointIndex = 0;
                                float stripSegmentTop = 0;
                                // The segment top and height are read again for the clip
                                // rectangle, which limits the strips to this axis's segment across
                                // the full plot width.
                                yAxis.GetGraphSegmentTopAndHeight(out stripSegmentTop, out segmentHeight);
                                System.Drawing.RectangleF stripClipRect = new System.Drawing.RectangleF(RW, stripSegmentTop, SZ - RW - TW, segmentHeight);
                                MW.Clear();
                                // On a reversed axis the tick Y values increase, so strips are
                                // laid at every second tick (point index step 4) and continue
                                // downward in steps of two strip heights past the last tick until
                                // the segment bottom is passed.
                                if (yAxis.m_bReversed)
                                {
                                    stripRect.Height = majorTickPoints[2].Y - majorTickPoints[0].Y;
                                    stripRect.Y = majorTickPoints[0].Y - stripOffset;
                                    var stripSegmentBottom = stripSegmentTop + segmentHeight;
                                    while (stripRect.Y < stripSegmentBottom)
                                    {
                                        if (stripPointIndex < majorPointCount)
                                            stripRect.Y = majorTickPoints[stripPointIndex].Y - stripOffset - stripRect.Height;
                                        else
                                            stripRect.Y = stripRect.Y + stripRect.Height * 2;
                                        MW.Add(stripRect);
                                        stripPointIndex = stripPointIndex + 4;
                                    }
                                }
                                else
                                {
                                    // Otherwise the strips are one tick interval tall, placed at
                                    // every second tick and continued upward in steps of two
                                    // heights until Y reaches the segment top. Example: ticks at Y
                                    // 400 and 350 give a height of 50 and strips starting at 400,
                                    // 300 and 200.
                                    stripRect.Y = majorTickPoints[0].Y - stripOffset;
                                    stripRect.Height = majorTickPoints[0].Y - majorTickPoints[2].Y;
                                    while (stripSegmentTop < stripRect.Y)
                                    {
                                        if (stripPointIndex < majorPointCount)
                                            stripRect.Y = majorTickPoints[stripPointIndex].Y - stripOffset;
                                        else
                                            stripRect.Y = stripRect.Y - stripRect.Height * 2;
                                        MW.Add(stripRect);
                                        stripPointIndex = stripPointIndex + 4;
                                    }
                                }
                                // The value from HY.w is kept and handed back to HY.NB after the
                                // fill, so stripClipRect is only in place while the strips are
                                // drawn, using the grid colour.
                                if (0 < MW.Count)
                                {
                                    System.Drawing.RectangleF previousClip = HY.w();
                                    HY.NB(stripClipRect);
                                    HY.V(HY.RB(MW.ToArray(), yAxis.m_colorGrid, yAxis.m_colorGrid, Direction.None, 0, yAxis.m_colorGrid));
                                    HY.NB(previousClip);
                                }
                            }
                        }
                    }
                }

                if (drawGrid)
                {
                    // Minor grid lines are drawn for non-custom ticks only, 1 pixel wide without
                    // anti-aliasing, in the minor grid's colour and pattern, from the minor tick
                    // points passed through ZRC.
                    if (yAxis.m_minorGrid != null && yAxis.m_minorGrid.m_bVisible && !yAxis.m_bCustomTicksEnabled)
                    {
                        LineStyle minorGridStyle = new LineStyle(null);
                        minorGridStyle.m_enumAntiAliasing = LineAntialias.None;
                        minorGridStyle.m_color = yAxis.m_minorGrid.m_color;
                        minorGridStyle.m_enumPattern = yAxis.m_minorGrid.m_enumPattern;
                        minorGridStyle.m_iPatternScale = yAxis.m_minorGrid.m_iPatternScale;
                        minorGridStyle.m_fWidth = 1;
                        A.XG minorGridLines = HY.IB(ZRC(minorTickPoints, false), true, minorGridStyle, false);
                        HY.V(minorGridLines);
                    }
                    // Major grid lines use the major tick points and the major grid's colour and
                    // pattern, again 1 pixel wide and not anti-aliased.
                    if (yAxis.m_majorGrid != null && yAxis.m_majorGrid.m_bVisible)
                    {
                        LineStyle majorGridStyle = new LineStyle(null);
                        majorGridStyle.m_enumAntiAliasing = LineAntialias.None;
                        majorGridStyle.m_color = yAxis.m_majorGrid.m_color;
                        majorGridStyle.m_enumPattern = yAxis.m_majorGrid.m_enumPattern;
                        majorGridStyle.m_iPatternScale = yAxis.m_majorGrid.m_iPatternScale;
                        majorGridStyle.m_fWidth = 1;
                        A.XG majorGridLines = HY.IB(ZRC(majorTickPoints, false), true, majorGridStyle, false);
                        HY.V(majorGridLines);
                    }
                }
                if (drawAxes)
                {
                    // The bar rectangle always starts at the bar's left edge computed earlier. For
                    // Left alignment, axisX 246 with thickness 4 gives a bar from 246 to 250. Its
                    // top is raised by half a pixel, and its rectangle is stored in GM.
                    int axisLineX = axisX;
                    System.Drawing.RectangleF axisRect = new System.Drawing.RectangleF();
                    if (yAxis.m_enumAlignment == AlignmentHorizontal.Left)
                    {
                        axisLineX = axisLineX + (int)yAxis.m_dAxisThickness;
                        axisRect.X = axisLineX - (int)yAxis.m_dAxisThickness;
                    }
                    else if (yAxis.m_enumAlignment == AlignmentHorizontal.Center)
                    {
                        axisLineX = axisLineX + (int)yAxis.m_dAxisThickness / 2;
                        axisRect.X = axisLineX - (float)yAxis.m_dAxisThickness / 2;
                    }
                    else if (yAxis.m_enumAlignment == AlignmentHorizontal.Right)
                    {
                        axisRect.X = axisLineX;
                    }
                    axisRect.Width = (float)yAxis.m_dAxisThickness;
                    axisRect.Y = segmentTop - 0.5f;
                    axisRect.Height = segmentHeight;
                    yAxis.GM = axisRect;
                    // The palette flag is recomputed for this axis alone. In both branches the bar
                    // is filled with m_axisColor only when it has a positive width and height.
                    usesPalette = yAxis.m_bUsePalette && yAxis.MCB != null && yAxis.MCB.m_palette != null && 0 < yAxis.MCB.m_palette.m_listSteps.Count && yAxis.MCB != null;
                    if (usesPalette)
                    {
                        if (0 < axisRect.Width && 0 < axisRect.Height)
                            HY.OB(axisRect, yAxis.m_axisColor);
                    }
                    else
                    {
                        if (0 < axisRect.Width && 0 < axisRect.Height)
                            HY.OB(axisRect, yAxis.m_axisColor);
                    }
                    // Minor ticks are drawn only when points were generated and ticks are not
                    // custom. YMC receives the segment bounds together with the points.
                    if (yAxis.m_minorTickStyle != null && minorTickPoints != null && minorTickPoints.Length > 0 && yAxis.m_minorTickStyle.m_bVisible && !yAxis.m_bCustomTicksEnabled)
                    {
                        LineStyle minorTickLineStyle = new LineStyle(null);
                        minorTickLineStyle.m_enumAntiAliasing = LineAntialias.None;
                        minorTickLineStyle.m_color = yAxis.m_minorTickStyle.m_color;
                        minorTickLineStyle.m_enumPattern = LinePattern.Solid;
                        minorTickLineStyle.m_iPatternScale = 1;
                        minorTickLineStyle.m_fWidth = 1;
                        PointFloat[] minorTickLinePoints = YMC(minorTickPoints, segmentTop, segmentTop + segmentHeight);
                        A.XG minorTickLines = HY.IB(minorTickLinePoints, true, minorTickLineStyle, true);
                        HY.V(minorTickLines);
                    }
                    if (yAxis.m_majorTickStyle != null && majorTickPoints != null && majorPointCount > 0 && yAxis.m_majorTickStyle.m_bVisible)
                    {
                        LineStyle majorTickLineStyle = new LineStyle(null);
                        majorTickLineStyle.m_enumAntiAliasing = LineAntialias.None;
                        majorTickLineStyle.m_color = yAxis.m_majorTickStyle.m_color;
                        majorTickLineStyle.m_enumPattern = LinePattern.Solid;
                        majorTickLineStyle.m_iPatternScale = 1;
                        majorTickLineStyle.m_fWidth = 1;
                        PointFloat[] majorTickLinePoints = YMC(majorTickPoints, segmentTop, segmentTop + segmentHeight);
                        A.XG majorTickLines = HY.IB(majorTickLinePoints, true, majorTickLineStyle, true);
                        HY.V(majorTickLines);
                    }
                    // With auto-placement, the title is moved out by the wider of the bar and the
                    // major tick, plus the gap and WCB, plus another gap and CD when labels show.
                    // Example: 6 + 4 + 10 = 20, and with CD 30 this becomes 54. Left alignment
                    // adds 54; Right alignment subtracts 54 minus the gap, i.e. 50.
                    if (yAxis.m_title != null && yAxis.m_title.m_bVisible)
                    {
                        int titleX = axisX;
                        int titleDistance = yAxis.m_title.m_iDistanceFromAxis;
                        if (titleAutoPlacement)
                        {
                            YAxisTitleAlignmentHorizontal titleAlign = yAxis.m_title.m_enumHorizAlign;
                            int titleTickLength = 0;
                            if (yAxis.m_majorTickStyle != null)
                                titleTickLength = yAxis.m_majorTickStyle.m_iLineLength;
                            int titleOffset = System.Math.Max((int)yAxis.m_dAxisThickness, titleTickLength) +
                                yAxis.m_iLabelTickGap +
                                (int)yAxis.WCB;
                            if (yAxis.m_bLabelsVisible)
                            {
                                titleOffset += yAxis.m_iLabelTickGap + (int)yAxis.CD;
                            }
                            if (titleAlign == YAxisTitleAlignmentHorizontal.Left)
                            {
                                titleX += titleOffset;
                            }
                            else if (titleAlign == YAxisTitleAlignmentHorizontal.Right)
                            {
                                titleX -= titleOffset - yAxis.m_iLabelTickGap;
                            }
                            // The distance from the axis is zeroed only for the XRC call and
                            // restored right after it, so the auto offset replaces the user's
                            // distance without losing the setting.
                            yAxis.m_title.m_iDistanceFromAxis = 0;
                        }
                        A.HH titleItem = XRC(yAxis, yAxis.m_title, titleX, segmentTop, segmentTop + segmentHeight, ref titleItems);
                        yAxis.m_title.m_iDistanceFromAxis = titleDistance;
                        titleItem.J = HY.WB(yAxis.m_title.m_strTitleText, yAxis.m_title.m_font.m_fontWinforms);
                        PointFloat titleCenter = HZC(titleItem, new LightningChartUltimate.YC(HY.WB));
                        // GC is temporarily set to the text size at 90% of the title font for the
                        // BSC background and border call, then put back, so the stored title
                        // bounds are left unchanged.
                        System.Drawing.RectangleF savedTitleBounds = yAxis.m_title.GC;
                        System.Drawing.Font titleFont = new System.Drawing.Font(yAxis.m_title.m_font.m_fontWinforms.FontFamily, yAxis.m_title.m_font.m_fontWinforms.Size * 0.9f, yAxis.m_title.m_font.m_fontWinforms.Style);
                        yAxis.m_title.GC = HY.WB(yAxis.m_title.m_strTitleText, titleFont);
                        System.Drawing.RectangleF titleRect = new System.Drawing.RectangleF(titleCenter.X - yAxis.m_title.GC.Width / 2, titleCenter.Y - yAxis.m_title.GC.Height / 2, yAxis.m_title.GC.Width, yAxis.m_title.GC.Height);
                        BSC(titleRect, new PointFloat(0.5f, 0.5f), yAxis.m_title.m_fill, false, System.Drawing.RectangleF.Empty, yAxis.m_title.m_dAngle, yAxis.m_title.m_border.m_style, yAxis.m_title.m_border.m_fWidth, yAxis.m_title.m_border.m_color1, yAxis.m_title.m_border.m_color2);
                        yAxis.m_title.GC = savedTitleBounds;
                    }
                    // Units follow the same placement and offset rules as the title but use XCB in
                    // the offset; here the unit item itself is also measured with the 90% font.
                    if (yAxis.m_units != null && yAxis.m_units.m_bVisible)
                    {
                        int unitsX = axisX;
                        int unitsDistance = yAxis.m_units.m_iDistanceFromAxis;
                        if (titleAutoPlacement)
                        {
                            YAxisTitleAlignmentHorizontal unitsAlign = yAxis.m_units.m_enumHorizAlign;
                            int unitsTickLength = 0;
                            if (yAxis.m_majorTickStyle != null)
                                unitsTickLength = yAxis.m_majorTickStyle.m_iLineLength;
                            int unitsOffset = System.Math.Max((int)yAxis.m_dAxisThickness, unitsTickLength) +
                                yAxis.m_iLabelTickGap +
                                (int)yAxis.XCB;
                            if (yAxis.m_bLabelsVisible)
                            {
                                unitsOffset += yAxis.m_iLabelTickGap + (int)yAxis.CD;
                            }
                            if (unitsAlign == YAxisTitleAlignmentHorizontal.Left)
                            {
                                unitsX += unitsOffset;
                            }
                            else if (unitsAlign == YAxisTitleAlignmentHorizontal.Right)
                            {
                                unitsX -= unitsOffset - yAxis.m_iLabelTickGap;
                            }
                            yAxis.m_units.m_iDistanceFromAxis = 0;
                        }
                        System.Drawing.Font unitsFont = new System.Drawing.Font(yAxis.m_units.m_font.m_fontWinforms.FontFamily, yAxis.m_units.m_font.m_fontWinforms.Size * 0.9f, yAxis.m_units.m_font.m_fontWinforms.Style);
                        A.HH unitsItem = XRC(yAxis, yAxis.m_units, unitsX, segmentTop, segmentTop + segmentHeight, ref titleItems);
                        yAxis.m_units.m_iDistanceFromAxis = unitsDistance;
                        unitsItem.J = HY.WB(yAxis.m_units.m_strTitleText, unitsFont);
                        PointFloat unitsCenter = HZC(unitsItem, new LightningChartUltimate.YC(HY.WB));
                        System.Drawing.RectangleF savedUnitsBounds = yAxis.m_units.GC;
                        yAxis.m_units.GC = HY.WB(yAxis.m_units.m_strTitleText, unitsFont);
                        System.Drawing.RectangleF unitsRect = new System.Drawing.RectangleF(unitsCenter.X - yAxis.m_units.GC.Width / 2, unitsCenter.Y - yAxis.m_units.GC.Height / 2, yAxis.m_units.GC.Width, yAxis.m_units.GC.Height);
                        BSC(unitsRect, new PointFloat(0.5f, 0.5f), yAxis.m_units.m_fill, false, System.Drawing.RectangleF.Empty, yAxis.m_units.m_dAngle, yAxis.m_units.m_border.m_style, yAxis.m_units.m_border.m_fWidth, yAxis.m_units.m_border.m_color1, yAxis.m_units.m_border.m_color2);
                        yAxis.m_units.GC = savedUnitsBounds;
                    }
                }
                // UOB is called again at the end of each axis, matching the call made before the
                // axis was drawn.
                yAxis.UOB();
            }
            // Labels from all axes are drawn in one batch after the loop, so no later axis bar or
            // grid is drawn over them.
            HY.LB(labelItems);
            // Extra and title items are drawn with GDIRectFEmpty passed to HY.NB, and the value
            // from HY.w is restored afterwards; titles and units are drawn last, after the labels.
            System.Drawing.RectangleF savedClip = HY.w();
            HY.NB(GDIRectFEmpty);
            if (extraItems.Count > 0)
            {
                HY.LB(extraItems);
            }
            if (titleItems.Count > 0)
            {
                HY.LB(titleItems);
            }
            HY.NB(savedClip);
        }
    }
}
