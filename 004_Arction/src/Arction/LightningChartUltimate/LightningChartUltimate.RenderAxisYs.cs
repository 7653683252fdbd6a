/*
 * Renders the Y axes of the XY view in one pass. For each visible axis in m_ArYAxes it places
 * major and minor ticks and collects number labels. When B is true it draws grid strips and grid
 * lines. When A is true it draws the axis band, hover highlights, scale nibs, title, units box and
 * mini scale. A first loop over m_listYAxes finds the largest palette color count, so one effect
 * size fits all palette axes. Grid and tick buffers are cached on each axis, and labels from all
 * axes are drawn at the end and handed to the view's auto label locator.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Design;
using System.Resources;
using Arction.LightningChartUltimate;
using Arction.LightningChartUltimate.Serialization;
using Arction.LightningChartUltimate.Views;
using Arction.LightningChartUltimate.Views.Contours;
using Arction.LightningChartUltimate.Views.ViewXY;
using Arction.LightningChartUltimate.Views.ViewGL;
using Arction.LightningChartUltimate.XYData;
using Arction.LightningChartUltimate.XYData.Maps;
using Arction.LightningChartUltimate.Axes;
using Arction.LightningChartUltimate.Styles;
using Arction.LightningChartUltimate.Designer;
using Arction.LightningChartUltimate.UserInterface;
using SharpDX.Direct3D9;

namespace Arction.LightningChartUltimate
{
    public sealed partial class LightningChartUltimate : UserControl, IChartNode
    {
        /// <summary>
        /// A gates everything the axis itself shows: number labels, the axis band, ticks, nibs,
        /// title, units and mini scale. B gates grid strips and grid lines. A call can pass either
        /// flag alone to draw one layer without the other. Both flags also feed the per-axis check
        /// that decides whether an axis is processed at all.
        /// </summary>
        private void RenderAxisYs(bool A, bool B)
        {
            // Nothing can be drawn without m_rd and the axis list, so the method leaves before
            // touching any state.
            if (m_rd == null || m_viewXY.m_listYAxes == null)
            {
                return;
            }

            string latestLabel;
            // An empty axis list returns here, before the grid strip list is cleared or the
            // palettes are reset.
            int axisCount = m_viewXY.m_listYAxes.Count;
            if (axisCount <= 0)
            {
                return;
            }

            // The plot height is the drawing space minus the view's top and bottom margins. It
            // serves only as a guard: a negative value means the margins do not fit, and nothing
            // is drawn.
            int iGraphSegmentHeight = m_iDrawingSpaceHeight - m_viewXY.m_iMarginBottom - m_viewXY.m_iMarginTop;
            if (iGraphSegmentHeight < 0)
            {
                return;
            }

            //clear grid strip 
            if (B == true)
            {
                // The strip rectangles are rebuilt from scratch on every pass that draws grids.
                // When B is false the list keeps whatever the previous pass left in it.
                m_listGridStrip.Clear();
            }

            //clear palettes
            m_rd.ResetPalettes(true);
            // Both palette sets are reset, one call with true and one with false, before any axis
            // sets up its palette effect further down.
            m_rd.ResetPalettes(false);

            string timeFormat;
            string numberFormat;
            // These locals are reused across axes. The formats and division label are passed by
            // ref to CalcDivisions, so each axis starts from its own format strings, assigned at
            // the top of the per-axis block.
            string divisionLabel = "";
            int iLabelsTickLength = 0;
            int iMinorTickLength = 0;
            int iTickStart = 0;
            int iTickEnd = 0;
            int iMinorTickStart = 0;
            int iMinorTickEnd = 0;
            int iLabelsTickX;

            Color labelsFontColor = Color.Black;

            List<XYValueLabel> listLabels = new List<XYValueLabel>();
            List<XYValueLabel> listAutoLocators = new List<XYValueLabel>();
            List<XYValueLabel> listTitlesAndUnits = new List<XYValueLabel>();
            // The four lists collect labels from all axes so they can be drawn in batches after
            // the loop. CreateXYValueLabel fills the title/units list and the statistic list
            // through ref arguments.
            List<XYValueLabel> listStatisticLabels = new List<XYValueLabel>();

            // maxSteps ends as the largest color count among the palettes in use. Example:
            // palettes with 4 and 7 colors give 7, and that value sizes the effect created for
            // every palette axis.
            int maxSteps = 0;
            bool bUsePalette = false;

            for (int i = 0; i < axisCount; i++)
            {
                AxisY axis = m_viewXY.m_listYAxes[i];

                // An axis counts as using a palette only when the flag is set, the provider and
                // palette exist, and the palette has at least one step.
                if (axis.m_bUsePalette && axis.m_paletteProvider != null && axis.m_paletteProvider.m_palette != null && 0 < axis.m_paletteProvider.m_palette.m_listSteps.Count && axis.m_paletteProvider != null)
                {
                    ValueRangePalette valueRangePalette = axis.m_paletteProvider.m_palette;
                    // Colors are regenerated from the steps whenever the two counts differ. This
                    // keeps the color count that is read next in line with the step count.
                    if (valueRangePalette.m_listSteps.Count != valueRangePalette.m_listColors.Count)
                    {
                        valueRangePalette.CalculateColorsFromSteps();
                    }

                    if (maxSteps < valueRangePalette.m_listColors.Count)
                    {
                        maxSteps = valueRangePalette.m_listColors.Count;
                    }

                    bUsePalette = true;
                }
            }


            // Without an axis layout the defaults apply: no grid strips, auto placement off,
            // layered axes, grid axis index 0 and no title auto placement.
            Views.ViewXY.AxisLayout axisLayout = m_viewXY.m_axisLayout;

            XYAxisGridStrips aGridStrips = XYAxisGridStrips.None;
            YAxisAutoPlacement yAxisPlacement = YAxisAutoPlacement.Off;
            YAxesLayout yAxesLayout = YAxesLayout.Layered;
            int iYGridAxisIndex = 0;
            bool bTitleAutoPlacement = false;

            if (axisLayout != null)
            {
                aGridStrips = axisLayout.m_axisGridStrips;
                yAxisPlacement = axisLayout.m_YAxisAutoPlacement;
                yAxesLayout = axisLayout.m_YAxesLayout;
                iYGridAxisIndex = axisLayout.m_iYGridAxisIndex;
                bTitleAutoPlacement = axisLayout.m_bYAxisTitleAutoplacement;
            }

            // This pass walks m_ArYAxes up to m_iYAxisCount, not m_listYAxes. Null and hidden
            // entries are skipped.
            for (int i = 0; i < m_iYAxisCount; i++)
            {
                AxisY axis;
                axis = m_ArYAxes[i];
                if (axis != null && axis.m_bVisible)
                {
                    // When B is true, an axis whose major grid exists but is hidden is skipped
                    // entirely, including its labels, unless grid strips cover Y (any setting
                    // other than None or X). When B is false, every visible axis is processed.
                    if (B == false || axis.m_majorGrid == null || axis.m_majorGrid.m_bVisible || (aGridStrips != XYAxisGridStrips.None && aGridStrips != XYAxisGridStrips.X))
                    {
                        // Missing minor or major palettes trigger SetSubNodeOwners with the view
                        // before any style of the axis is read.
                        if (axis.m_minorPalette == null || axis.m_majorPalette == null)
                        {
                            axis.SetSubNodeOwners(m_viewXY);
                        }

                        bool bScaleNibsVisible = axis.IsScaleNibsVisible(m_viewXY);
                        timeFormat = axis.m_strLabelsTimeFormat;
                        numberFormat = axis.m_strLabelsNumberFormat;
                        iLabelsTickLength = 0;
                        iMinorTickLength = 0;
                        labelsFontColor = axis.m_labelsFontColor;
                        // These per-axis values overwrite the shared locals, so nothing carries
                        // over from the previous axis.
                        Font labelsFont = axis.m_labelsFont;

                        PointFloat lineStart = new PointFloat();

                        #region Tick calc, definition
                        //check if tickstart and tickend present
                        int iLabelsTickStart;
                        if (yAxisPlacement == YAxisAutoPlacement.Off)
                        {
                            // With auto placement off, the axis X comes from a percentage of the
                            // plot width plus a pixel offset. Example: left margin 50, right
                            // margin 30, width 1000, 25 percent and offset 0 give 50 + round(0.25
                            // × 920) = 280.
                            iLabelsTickStart = m_viewXY.m_iMarginLeft + MathRoutines.RoundToInt(axis.m_dPositionInPercents / 100.0 * (m_iDrawingSpaceWidth - m_viewXY.m_iMarginRight - m_viewXY.m_iMarginLeft)) + axis.m_iPositionOffset;
                        }
                        else
                        {
                            // With auto placement on, the position is read from the precomputed
                            // offset for this axis index, plus one pixel.
                            iLabelsTickStart = (int)m_ArAxisDrawOffsets[i] + 1;
                        }

                        // Left alignment puts the whole axis band left of the position, so the
                        // tick origin moves left by the full thickness. Center alignment moves it
                        // by half the thickness (integer division). Right alignment leaves it
                        // unchanged.
                        if (axis.m_enumAlignment == AlignmentHorizontal.Left)
                        {
                            iLabelsTickStart -= (int)axis.m_dAxisThickness;
                        }
                        else if (axis.m_enumAlignment == AlignmentHorizontal.Center)
                        {
                            iLabelsTickStart -= (int)axis.m_dAxisThickness / 2;
                        }


                        if (axis.m_majorTickStyle != null)
                        {
                            iLabelsTickLength = axis.m_majorTickStyle.m_iLineLength;

                            // Near alignment puts the major ticks left of the band, with their
                            // right end on the band's far edge, and the labels further left.
                            // Example: start 100, length 5, thickness 3 and gap 4 give ticks
                            // 98..103 and label X 94.
                            if (axis.m_majorTickStyle.m_enumAlignment == Alignment.Near)
                            {
                                iTickStart = iLabelsTickStart - (int)iLabelsTickLength + (int)axis.m_dAxisThickness;
                                iLabelsTickX = iTickStart - axis.m_iLabelTickGap;
                                iTickEnd = iTickStart + iLabelsTickLength;

                                axis.m_rectLabels.X = iLabelsTickX;

                                if (axis.m_bLabelsVisible == true)
                                {
                                    // With labels on the left, the label rectangle must start at
                                    // the far edge of the widest number label.
                                    axis.m_rectLabels.X -= axis.m_iNumberLabelsWidth;
                                }
                            }
                            else if (axis.m_majorTickStyle.m_enumAlignment == Alignment.Far)
                            {
                                // Far alignment puts ticks to the right, starting at the origin,
                                // and labels after the tick end. Example: start 100, length 5 and
                                // gap 4 give ticks 100..105 and label X 109.
                                iTickStart = iLabelsTickStart;
                                iTickEnd = iLabelsTickStart + iLabelsTickLength;
                                iLabelsTickX = iTickEnd + axis.m_iLabelTickGap;
                                axis.m_rectLabels.X = iTickStart;
                            }
                            else
                            {
                                // Center alignment centers the tick on the band. Example: start
                                // 100, length 5 and thickness 3 give 100 − 2 + 1 = 99..104, with
                                // the label anchored at the origin.
                                iTickStart = iLabelsTickStart - (int)(iLabelsTickLength / 2) + (int)(axis.m_dAxisThickness / 2.0);
                                iTickEnd = iTickStart + iLabelsTickLength;
                                iLabelsTickX = iLabelsTickStart;
                                axis.m_rectLabels.X = iTickStart;
                            }
                        }
                        else
                        {
                            // Without a major tick style the tick length stays 0, and labels sit
                            // left of the origin like Near, offset by the gap plus the label
                            // width.
                            iTickStart = iLabelsTickStart;
                            iTickEnd = iTickStart + iLabelsTickLength;
                            iLabelsTickX = iLabelsTickStart;
                            axis.m_rectLabels.X = iTickStart;

                            if (axis.m_bLabelsVisible == true)
                            {
                                axis.m_rectLabels.X -= axis.m_iLabelTickGap + axis.m_iNumberLabelsWidth;
                            }
                        }


                        //circulate through and define size to the height
                        if (axis.m_bLabelsVisible == true)
                        {
                            // The label area is at least as wide as the axis band. Example: tick
                            // 5, gap 4, labels 30 and thickness 3 give a width of 39. Without
                            // labels the width is max(5, 3) = 5.
                            axis.m_rectLabels.Width = (float)Math.Max(iLabelsTickLength + axis.m_iLabelTickGap + axis.m_iNumberLabelsWidth, axis.m_dAxisThickness);
                        }
                        else
                        {
                            axis.m_rectLabels.Width = (float)Math.Max(iLabelsTickLength, axis.m_dAxisThickness);
                        }

                        // Number labels are anchored at the label X chosen above; their Y is set
                        // per division below.
                        lineStart.X = iLabelsTickX;


                        if (axis.m_minorTickStyle != null)
                        {
                            iMinorTickLength = axis.m_minorTickStyle.m_iLineLength;

                            // Minor ticks follow the same Near, Far and Center rules as the major
                            // ticks, using the minor length. The bounds stay 0 if the axis has no
                            // minor tick style.
                            if (axis.m_minorTickStyle.m_enumAlignment == Alignment.Near)
                            {
                                iMinorTickStart = iLabelsTickStart - (int)iMinorTickLength + (int)axis.m_dAxisThickness;
                                iMinorTickEnd = iMinorTickStart + iMinorTickLength;
                            }
                            else if (axis.m_minorTickStyle.m_enumAlignment == Alignment.Far)
                            {
                                iMinorTickStart = iLabelsTickStart;
                                iMinorTickEnd = iMinorTickStart + iMinorTickLength;
                            }
                            else
                            {
                                iMinorTickStart = iLabelsTickStart - (int)(iMinorTickLength / 2) + (int)(axis.m_dAxisThickness / 2.0);
                                iMinorTickEnd = iMinorTickStart + iMinorTickLength;
                            }
                        }


                        //find the major divisions.
                        double[] arMajorDivisionValues = null;
                        bool bLogarithmic = axis.m_scaleType == ScaleType.Logarithmic;

                        float dAxisGraphMin = 0;
                        float dGraphSegmentHeight = 0;

                        // The top and height of this axis's graph segment come out through out
                        // parameters. Division positions, the label rectangle and the grids are
                        // all mapped into this segment.
                        axis.GetGraphSegmentTopAndHeight(out dAxisGraphMin, out dGraphSegmentHeight);

                        axis.m_iMajorDivTickThickness = axis.GetMajorDivTickThickness(true);
                        // A negative label width is replaced by the major division tick thickness
                        // just computed.
                        if (axis.m_iNumberLabelsWidth < 0)
                        {
                            axis.m_iNumberLabelsWidth = axis.m_iMajorDivTickThickness;
                        }


                        PointFloat[] arMajorDivPoints = null;

                        if (axis.m_arCustomDivisions == null)
                        {
                            // Automatic divisions are computed for the segment height.
                            // CalcDivisions may rewrite the number format, time format and
                            // division label through ref.
                            arMajorDivisionValues = axis.CalcDivisions(dGraphSegmentHeight, ref numberFormat, ref timeFormat, ref divisionLabel);
                        }
                        else
                        {
                            // Custom divisions bypass the calculation and bring their own formats
                            // and division label.
                            arMajorDivisionValues = axis.m_arCustomDivisions;
                            timeFormat = axis.m_strCustomTimeFormat;
                            numberFormat = axis.m_strCustomNumFormat;
                            divisionLabel = axis.m_strCustomDivisionLabel;
                        }

                        // The chosen division values and formats are stored on the axis, so later
                        // code can read what this pass used.
                        axis.m_arMajorDivisionValues = arMajorDivisionValues;
                        axis.m_strDivisionTimeFormat = timeFormat;
                        axis.m_strDivisionNumberFormat = numberFormat;

                        int numMajorDivisions = 0;
                        if (arMajorDivisionValues != null)
                        {
                            numMajorDivisions = arMajorDivisionValues.Length;
                        }
                        // Each division yields two points, tick start and tick end, at the same Y.
                        // Point 2k belongs to division k, so every stride over the point array
                        // steps two entries per division.
                        int iMajorDivPointCount = numMajorDivisions * 2;
                        arMajorDivPoints = new PointFloat[iMajorDivPointCount];
                        int iMajorPointIndex = 0;

                        RectangleF rectNumberLabel = RectangleF.Empty;

                        axis.m_rectLabels.Y = dAxisGraphMin;
                        axis.m_rectLabels.Height = dGraphSegmentHeight;

                        // Custom ticks count as exact only while division reduction is off. In
                        // that case every custom label is drawn without the spacing check.
                        bool bCustomTicks = axis.m_bCustomTicksEnabled && axis.m_bDivisionReduction == false;

                        int iNumberLabelTop = 0;
                        int iNumberLabelSideMargin = 0;
                        // GridStripLineStep returns the label stride divStep and fills in the
                        // label side margin and label height through ref. Labels are measured with
                        // m_rd.MeasureText in the axis label font.
                        int divStep = GridStripLineStep(axis, axis.m_dMinimum, axis.m_dMaximum, numberFormat, timeFormat, arMajorDivisionValues, numMajorDivisions, labelsFont, new MeasureTextDelegate(m_rd.MeasureText), dGraphSegmentHeight, ref iNumberLabelSideMargin, ref iNumberLabelTop);
                        // int.MaxValue marks that no custom-tick label has been placed yet, so the
                        // first one is always accepted.
                        int lastUsedLabelLocation = int.MaxValue;


                        for (int k = 0; k < numMajorDivisions; k++)
                        {
                            double aValue = arMajorDivisionValues[k];

                            arMajorDivPoints[iMajorPointIndex].Y = axis.GetValueYPositionInPixels(aValue, dAxisGraphMin, dGraphSegmentHeight);
                            arMajorDivPoints[iMajorPointIndex].X = iTickStart;

                            arMajorDivPoints[iMajorPointIndex + 1].X = iTickEnd;
                            arMajorDivPoints[iMajorPointIndex + 1].Y = arMajorDivPoints[iMajorPointIndex].Y;


                            // Labels are built only when A is true, labels are visible, and the
                            // value lies inside [minimum, maximum]. Divisions outside the range
                            // still get tick points but no text.
                            if (A == true && axis.m_bLabelsVisible == true && axis.m_dMinimum <= aValue && aValue <= axis.m_dMaximum)
                            {
                                // A manual label set for this value on a custom tick replaces the
                                // formatted number. An empty or null manual label falls back to
                                // FormatAxisValue.
                                string manualLabel = axis.GetCustomTickManualLabelForValue(aValue);

                                if (!string.IsNullOrEmpty(manualLabel))
                                {
                                    latestLabel = manualLabel;
                                }
                                else
                                {
                                    latestLabel = axis.FormatAxisValue(aValue, timeFormat, numberFormat);
                                }

                                lineStart.Y = MathRoutines.RoundToInt(arMajorDivPoints[iMajorPointIndex].Y);

                                bool draw = false;

                                if (axis.m_bCustomTicksEnabled == true)
                                {
                                    // Custom ticks without division reduction and the first label: always allow drawing
                                    if (bCustomTicks == true || lastUsedLabelLocation == int.MaxValue)
                                    {
                                        draw = true;
                                    }
                                    else if (axis.m_bReversed == true) //Reversed
                                    {
                                        if (lastUsedLabelLocation < lineStart.Y - iNumberLabelTop)
                                        {
                                            draw = true;
                                        }
                                        else
                                        {
                                            draw = false;
                                        }
                                    }
                                    else
                                    {
                                        if (lineStart.Y + iNumberLabelTop < lastUsedLabelLocation)
                                        {
                                            draw = true;
                                        }
                                        else
                                        {
                                            draw = false;
                                        }
                                    }

                                    if (draw == true)
                                    {
                                        lastUsedLabelLocation = (int)lineStart.Y;
                                    }
                                }
                                else if (!string.IsNullOrEmpty(latestLabel))
                                {
                                    // Normal divisions draw every divStep-th label, counting from
                                    // the first. Example: 10 divisions with divStep 3 draw k = 0,
                                    // 3, 6 and 9. Empty formatted strings are never drawn here.
                                    if (bCustomTicks == true || k % divStep == 0 || (k == numMajorDivisions - 1 && divStep == 1))
                                    {
                                        draw = true;
                                    }
                                }

                                if (draw == true)
                                {
                                    Alignment labelAlignment = Alignment.Near;


                                    // The label's horizontal alignment follows the major tick
                                    // alignment, so Near puts labels left and Far puts them right,
                                    // matching the tick layout above. Without a tick style the
                                    // alignment is Near.
                                    if (axis.m_majorTickStyle != null)
                                    {
                                        labelAlignment = axis.m_majorTickStyle.m_enumAlignment;
                                    }

                                    listLabels.Add(new XYValueLabel(lineStart, null, latestLabel, lineStart, labelsFont, labelsFontColor, labelAlignment, Alignment.Center, axis.m_dLabelsAngle, ref rectNumberLabel));
                                }
                            }

                            iMajorPointIndex += 2;
                        }
                        #endregion

                        #region Create ticks, minorticks and grids
                        PointFloat[] arMinorDivPoints = null;
                        // Minor points are built only when the minor grid or the minor ticks are
                        // visible and custom ticks are off. Otherwise arMinorDivPoints stays null,
                        // and the minor drawing further down is skipped.
                        if (((axis.m_minorGrid != null && axis.m_minorGrid.m_bVisible == true) || (axis.m_minorTickStyle != null && axis.m_minorTickStyle.m_bVisible == true)) && (axis.m_bCustomTicksEnabled != true))
                        {
                            if (!bLogarithmic)
                            {
                                arMinorDivPoints = GetSimpleMinorTicks(arMajorDivPoints, false, axis.m_iMinorDivCount, iMinorTickStart, iMinorTickEnd, dAxisGraphMin, dAxisGraphMin + dGraphSegmentHeight, axis.m_bReversed);

                            }
                            else
                            {
                                // A logarithmic scale uses the division values and the log base to
                                // space minor ticks. A linear scale spaces them evenly between the
                                // major points. Both clamp to the segment top and bottom and honor
                                // reversal.
                                arMinorDivPoints = GetLogMinorTicks(arMajorDivPoints, arMajorDivisionValues, false, axis.m_iMinorDivCount, iMinorTickStart, iMinorTickEnd, dAxisGraphMin, dAxisGraphMin + dGraphSegmentHeight, axis.m_bReversed, axis.m_dLogBase, axis);

                            }
                        }
                        #endregion
                        #region Draw ticks
                        //create grid...
                        int majorPointCount = arMajorDivPoints.Length;
                        //has to be more than 2 to draw a line
                        if (B == true && 2 < majorPointCount)
                        {
                            //grid strips along Y axis
                            if (aGridStrips == XYAxisGridStrips.Both || aGridStrips == XYAxisGridStrips.Y)
                            {
                                //stacked and segmented axes get own strips, otherwise only the grid axis
                                if (yAxesLayout == YAxesLayout.Stacked || yAxesLayout == YAxesLayout.Segmented || i == iYGridAxisIndex)
                                {
                                    #region Create grid strip
                                    int q = 0;
                                    // While the stored first division is NaN or zero, it is seeded
                                    // from the division values in order, so strip phase has a
                                    // nonzero reference.
                                    while ((double.IsNaN(axis.m_firstMajorDivision) || axis.m_firstMajorDivision == 0) && q < majorPointCount)
                                    {
                                        axis.m_firstMajorDivision = arMajorDivisionValues[q++];
                                    }

                                    // Strip period is two divisions, since strips alternate with
                                    // gaps. Indexes 0 and 1 exist here because more than two
                                    // points means at least two divisions.
                                    double stripDistance = (arMajorDivisionValues[1] - arMajorDivisionValues[0]) * 2;
                                    float stripExtraDistance = 0;

                                    //find the gap between axis and the latest number label.
                                    //use lower value, if strip start value is different 
                                    if (stripDistance / 8 < Math.Abs(Math.Abs(arMajorDivisionValues[0] % stripDistance) - Math.Abs(axis.m_firstMajorDivision % stripDistance)))
                                    {
                                        stripExtraDistance = Math.Abs(arMajorDivPoints[2].Y - arMajorDivPoints[0].Y);
                                        if (stripExtraDistance < 0.1)
                                        {
                                            stripExtraDistance = Math.Abs(arMajorDivPoints[1].Y - arMajorDivPoints[0].Y);
                                        }

                                        axis.m_firstMajorDivision = arMajorDivisionValues[1];
                                    }
                                    else
                                    {
                                        axis.m_firstMajorDivision = arMajorDivisionValues[0];
                                    }

                                    RectangleF stripPositionAndSize = RectangleF.Empty;
                                    if (axisLayout != null)
                                    {
                                        stripPositionAndSize = axisLayout.m_layoutRectSecondary;
                                    }


                                    // Strips span the plot width between the chart margins. Y and
                                    // Height are set below, per strip.
                                    stripPositionAndSize.X = m_iMarginLeft;
                                    stripPositionAndSize.Y = m_iDrawingSpaceYOffset;
                                    stripPositionAndSize.Width = m_iDrawingSpaceWidth - m_iMarginRight - m_iMarginLeft;

                                    int usedCoordinateIndex = 0;
                                    float segStart;

                                    axis.GetGraphSegmentTopAndHeight(out segStart, out dGraphSegmentHeight);

                                    RectangleF segment = new RectangleF(m_iMarginLeft, segStart, m_iDrawingSpaceWidth - m_iMarginLeft - m_iMarginRight, dGraphSegmentHeight);

                                    //clear previously added rectangles
                                    m_listGridStrip.Clear();

                                    if (axis.m_bReversed == true)
                                    {
                                        // In reversed mode the height is the pixel distance from
                                        // division 0 to division 1. Strips are laid downward until
                                        // they pass the segment bottom.
                                        stripPositionAndSize.Height = (arMajorDivPoints[2].Y - arMajorDivPoints[0].Y);
                                        stripPositionAndSize.Y = arMajorDivPoints[0].Y - stripExtraDistance;

                                        while (stripPositionAndSize.Y < segStart + dGraphSegmentHeight)
                                        {
                                            if (usedCoordinateIndex < majorPointCount)
                                            {
                                                // While points remain, each strip is placed from the
                                                // division every second step; the point index
                                                // advances by 4, which is two divisions. Past the
                                                // last point, strips continue at two heights per
                                                // step.
                                                stripPositionAndSize.Y = arMajorDivPoints[usedCoordinateIndex].Y - stripExtraDistance - stripPositionAndSize.Height;
                                            }
                                            else
                                            {
                                                stripPositionAndSize.Y = stripPositionAndSize.Y + stripPositionAndSize.Height * 2;
                                            }
                                            m_listGridStrip.Add(stripPositionAndSize);
                                            usedCoordinateIndex = usedCoordinateIndex + 4;
                                        }
                                    }
                                    else
                                    {
                                        // In normal mode strips start at division 0 and climb
                                        // while their Y is below the segment top. Each strip is
                                        // one division high and every other interval is filled.
                                        stripPositionAndSize.Y = arMajorDivPoints[0].Y - stripExtraDistance;
                                        stripPositionAndSize.Height = (arMajorDivPoints[0].Y - arMajorDivPoints[2].Y);

                                        while (segStart < stripPositionAndSize.Y)
                                        {
                                            if (usedCoordinateIndex < majorPointCount)
                                            {
                                                stripPositionAndSize.Y = arMajorDivPoints[usedCoordinateIndex].Y - stripExtraDistance;
                                            }
                                            else
                                            {
                                                stripPositionAndSize.Y = stripPositionAndSize.Y - stripPositionAndSize.Height * 2;
                                            }
                                            m_listGridStrip.Add(stripPositionAndSize);
                                            usedCoordinateIndex = usedCoordinateIndex + 4;
                                        }
                                    }

                                    if (m_listGridStrip.Count > 0)
                                    {
                                        // Strips are clipped to this axis's segment. The previous
                                        // clip is saved and restored, so later drawing is not
                                        // confined to the segment.
                                        RectangleF prevClip = m_rd.GetClip();
                                        m_rd.SetClip(segment);
                                        m_rd.RenderBuffer(m_rd.CreateRectanglesBuffer(m_listGridStrip.ToArray(), axis.m_colorGrid, axis.m_colorGrid, Direction.None, 0, axis.m_colorGrid));
                                        m_rd.SetClip(prevClip);
                                    }

                                    #endregion
                                }
                            }
                        }
                        #endregion
                        #region Draw grids
                        // The major grid and the major ticks share one point set. If the grid path
                        // computes it here, the tick path reuses it instead of calling
                        // GetTickPoints again.
                        PointFloat[] majorDivisionVerticalLines = null;
                        if (B == true)
                        {
                            //minor grid
                            if (axis.m_minorGrid != null && axis.m_minorGrid.m_bVisible == true && (axis.m_bCustomTicksEnabled == false))
                            {
                                // The minor grid buffer is built only while the cached field is
                                // null and reused afterwards. New divisions or colors show only
                                // after m_minorGridStyle is set back to null.
                                if (axis.m_minorGridStyle == null)
                                {

                                    // Grid lines use a fixed style: solid, 1 pixel wide, no
                                    // antialiasing, in the grid's color.
                                    LineStyle gridStyle = new LineStyle(null);

                                    gridStyle.m_color = axis.m_minorGrid.m_color;
                                    gridStyle.m_enumAntiAliasing = LineAntialias.None;


                                    gridStyle.m_enumPattern = LinePattern.Solid;
                                    gridStyle.m_iPatternScale = 1;
                                    gridStyle.m_fWidth = 1.0f;
                                    axis.m_minorGridStyle = m_rd.CreateLineBuffer(GetSimpleSegmentation(arMinorDivPoints, false, axis.m_minorGrid), true, gridStyle, true, false);
                                }

                                m_rd.RenderBuffer(axis.m_minorGridStyle);
                            }

                            //major grid
                            if (axis.m_majorGrid != null && axis.m_majorGrid.m_bVisible == true)
                            {
                                // The major grid buffer is cached in the same way as the minor
                                // one.
                                if (axis.m_majorGridStyle == null)
                                {
                                    LineStyle gridStyle = new LineStyle(null);

                                    gridStyle.m_color = axis.m_majorGrid.m_color;
                                    gridStyle.m_enumAntiAliasing = LineAntialias.None;


                                    gridStyle.m_enumPattern = LinePattern.Solid;
                                    gridStyle.m_iPatternScale = 1;
                                    gridStyle.m_fWidth = 1.0f;
                                    majorDivisionVerticalLines = GetTickPoints(arMajorDivPoints, dAxisGraphMin, dAxisGraphMin + dGraphSegmentHeight);
                                    axis.m_majorGridStyle = m_rd.CreateLineBuffer(GetSimpleSegmentation(majorDivisionVerticalLines, false, axis.m_majorGrid), true, gridStyle, true, false);
                                }

                                m_rd.RenderBuffer(axis.m_majorGridStyle);
                            }
                        }
                        #endregion
                        #region Draw lines and concat labels
                        if (A == true)
                        {
                            // Adding the thickness back undoes the earlier left shift, so aX
                            // returns to the axis position. The band, with X equal to aX minus the
                            // thickness, then lies left of it, and the nib is right-aligned to aX.
                            // Center alignment uses half widths.
                            int aX = iLabelsTickStart;
                            RectangleF axisPositionAndSize = RectangleF.Empty;
                            float intensityNibValueX = 0;

                            if (axis.m_enumAlignment == AlignmentHorizontal.Left)
                            {
                                aX += (int)axis.m_dAxisThickness;
                                axisPositionAndSize.X = aX - (int)axis.m_dAxisThickness;
                                intensityNibValueX = aX - axis.m_scaleNib.m_size.m_fWidth;
                            }
                            else if (axis.m_enumAlignment == AlignmentHorizontal.Center)
                            {
                                aX += (int)axis.m_dAxisThickness / 2;
                                axisPositionAndSize.X = aX - (float)axis.m_dAxisThickness / 2;
                                intensityNibValueX = aX - (float)axis.m_scaleNib.m_size.m_fWidth / 2;
                            }
                            else if (axis.m_enumAlignment == AlignmentHorizontal.Right)
                            {
                                axisPositionAndSize.X = aX;
                                intensityNibValueX = aX;
                            }
                            axisPositionAndSize.Width = (float)axis.m_dAxisThickness;
                            // The band covers the graph segment shifted up by half a pixel. Its
                            // rectangle is stored as the axis graph boundary.
                            axisPositionAndSize.Y = dAxisGraphMin - 0.5f;
                            axisPositionAndSize.Height = dGraphSegmentHeight;

                            axis.m_rectGraphBoundary = axisPositionAndSize;

                            // The palette decision is recomputed for this axis alone. maxSteps
                            // still reflects all axes from the first loop.
                            bUsePalette = axis.m_bUsePalette && axis.m_paletteProvider != null && axis.m_paletteProvider.m_palette != null && 0 < axis.m_paletteProvider.m_palette.m_listSteps.Count && axis.m_paletteProvider != null;

                            if (bUsePalette)
                            {
                                // The effect is sized with the largest palette color count. If it
                                // cannot be created, the rest of this axis is skipped and the loop
                                // moves to the next axis.
                                m_rd.Effect = m_rd.CreateEffect(EffectType.Opaque, new int[] { maxSteps });

                                if (m_rd.Effect == null)
                                {
                                    continue;
                                }

                                m_rd.Effect.Technique = m_rd.Effect.GetTechnique(11);
                                m_rd.Effect.Begin();
                                RenderXYIntensityMappingPalettes(axis, axis.m_paletteProvider.m_palette);

                                m_rd.Effect.BeginPass(0);
                            }
                            // The axis band fill, and any hover fill below, is drawn between
                            // BeginPass and EndPass, so the palette effect applies to these
                            // rectangles only.
                            m_rd.FillRectangle(axisPositionAndSize, axis.m_axisColor);

                            //mouse highlight rectangle:
                            if (axis.m_hoverType == Arction.LightningChartUltimate.Axes.AxisXYBase.HoverType.MouseoverAxis || axis.m_iHoveringElement == Axes.AxisXYBase.HoveringTypes.AxisLineOnly)
                            {
                                // The hover fill appears only when mouse scrolling is allowed. It
                                // is the band shrunk by one pixel on each side and tinted 50
                                // toward white (Simple) or toward the blink color (Blink), and
                                // Blink also counts up m_iBlinkingAdds.
                                if (axis.m_bAllowMouseScrolling == true)
                                {
                                    if (axis.m_mouseHighlight == MouseOverHighlight.Simple)
                                    {

                                        //define rectangle location with mouse cursor
                                        m_rd.FillRectangle(new RectangleF(axisPositionAndSize.X + 1, axisPositionAndSize.Y + 1, axisPositionAndSize.Width - 2, axisPositionAndSize.Height - 2), ChartTools.CalcGradient(axis.m_axisColor, Color.White, 50));
                                    }
                                    else if (axis.m_mouseHighlight == MouseOverHighlight.Blink)
                                    {
                                        m_iBlinkingAdds++;

                                        m_rd.FillRectangle(new RectangleF(axisPositionAndSize.X + 1, axisPositionAndSize.Y + 1, axisPositionAndSize.Width - 2, axisPositionAndSize.Height - 2), ChartTools.CalcGradient(axis.m_axisColor, m_blinkColor, 50));


                                    }
                                }
                            }

                            if (bUsePalette)
                            {
                                m_rd.Effect.EndPass();
                                m_rd.Effect.End();
                            }

                            if (axis.m_minorTickStyle != null && arMinorDivPoints != null && arMinorDivPoints.Length > 0)
                            {
                                if (axis.m_minorTickStyle.m_bVisible == true && (axis.m_bCustomTicksEnabled == false))
                                {
                                    if (axis.m_minorTickStyle != null)
                                    {
                                        // The minor tick buffer is built once from tick points
                                        // clamped to the segment and reused while the cached field
                                        // is non-null.
                                        if (axis.m_minorTickPoints == null)
                                        {
                                            LineStyle tickStyle = new LineStyle(null);

                                            tickStyle.m_enumAntiAliasing = LineAntialias.None;
                                            tickStyle.m_color = axis.m_minorTickStyle.m_color;
                                            tickStyle.m_enumPattern = LinePattern.Solid;
                                            tickStyle.m_iPatternScale = 1;
                                            tickStyle.m_fWidth = 1.0f;
                                            PointFloat[] minorDivPoints = GetTickPoints(arMinorDivPoints, dAxisGraphMin, dAxisGraphMin + dGraphSegmentHeight);
                                            axis.m_minorTickPoints = m_rd.CreateLineBuffer(minorDivPoints, true, tickStyle, true, false);
                                        }
                                        m_rd.RenderBuffer(axis.m_minorTickPoints);
                                    }
                                }
                            }

                            if (axis.m_majorTickStyle != null && arMajorDivPoints != null && numMajorDivisions > 0)
                            {
                                if (axis.m_majorTickStyle.m_bVisible == true)
                                {
                                    if (axis.m_majorTickStyle != null)
                                    {
                                        // The major tick buffer is cached like the minor one. It
                                        // reuses majorDivisionVerticalLines from the grid step
                                        // when that step ran in this pass.
                                        if (axis.m_majorTickPoints == null)
                                        {
                                            LineStyle tickStyle = new LineStyle(null);

                                            tickStyle.m_enumAntiAliasing = LineAntialias.None;
                                            tickStyle.m_color = axis.m_majorTickStyle.m_color;
                                            tickStyle.m_enumPattern = LinePattern.Solid;
                                            tickStyle.m_iPatternScale = 1;
                                            tickStyle.m_fWidth = 1.0f;
                                            if (majorDivisionVerticalLines == null)
                                            {
                                                majorDivisionVerticalLines = GetTickPoints(arMajorDivPoints, dAxisGraphMin, dAxisGraphMin + dGraphSegmentHeight);
                                            }

                                            axis.m_majorTickPoints = m_rd.CreateLineBuffer(majorDivisionVerticalLines, true, tickStyle, true, false);
                                        }
                                        m_rd.RenderBuffer(axis.m_majorTickPoints);
                                    }
                                }
                            }

                            if (bScaleNibsVisible == true)
                            {
                                //draw nib
                                RectangleF defaultScaleNibPointAndSize = new RectangleF(intensityNibValueX, dAxisGraphMin - 0.5F, axis.m_scaleNib.m_size.Width, axis.m_scaleNib.m_size.Height);
                                // The two nibs are the top and bottom corners of the segment, with
                                // nib size. The bottom one is placed at the segment height minus
                                // the nib height.
                                RectangleF invertedScaleNibPointAndSize = new RectangleF(intensityNibValueX, dAxisGraphMin - 0.5F + (float)dGraphSegmentHeight - axis.m_scaleNib.m_size.Height, axis.m_scaleNib.m_size.Width, axis.m_scaleNib.m_size.Height);
                                // Reversal swaps the two nib rectangles, so the stored top nib
                                // sits at the segment bottom.
                                if (axis.m_bReversed == true)
                                {
                                    axis.m_uRectScaleTop = invertedScaleNibPointAndSize;
                                }
                                else
                                {
                                    axis.m_uRectScaleTop = defaultScaleNibPointAndSize;
                                }
                                m_rd.FillRectangle(axis.m_uRectScaleTop, axis.m_scaleNib.m_color);

                                // The nib's inner overlay is by default the nib color blended 50
                                // toward black. A hover over this nib lightens it toward white or
                                // tints it with the blink color.
                                Color nibOverlayColor = ChartTools.CalcGradient(axis.m_scaleNib.m_color, Color.Black, 50);
                                //mouse highlight rectangle:
                                if (axis.m_hoverType == Axes.AxisXYBase.HoverType.ScaleNibTop || axis.m_iHoveringElement == Axes.AxisXYBase.HoveringTypes.ScaleNibTop)
                                {
                                    if (axis.m_mouseHighlight == MouseOverHighlight.Simple)
                                    {
                                        nibOverlayColor = ChartTools.CalcGradient(axis.m_scaleNib.m_color, Color.White, 50);
                                    }
                                    else if (axis.m_mouseHighlight == MouseOverHighlight.Blink)
                                    {
                                        m_iBlinkingAdds++;
                                        nibOverlayColor = ChartTools.CalcGradient(axis.m_scaleNib.m_color, m_blinkColor, 50);
                                    }
                                }
                                //define rectangle location with mouse cursor
                                m_rd.FillRectangle(new RectangleF(axis.m_uRectScaleTop.X + 1, axis.m_uRectScaleTop.Y + 1, axis.m_uRectScaleTop.Width - 2, axis.m_uRectScaleTop.Height - 2), nibOverlayColor);

                                //define second scalenib position
                                if (axis.m_bReversed == true)
                                {
                                    axis.m_uRectScaleDown = defaultScaleNibPointAndSize;
                                }
                                else
                                {
                                    axis.m_uRectScaleDown = invertedScaleNibPointAndSize;
                                }
                                m_rd.FillRectangle(axis.m_uRectScaleDown, axis.m_scaleNib.m_color);

                                // The overlay color is reset, because the top nib's hover state
                                // must not carry over to the bottom nib.
                                nibOverlayColor = ChartTools.CalcGradient(axis.m_scaleNib.m_color, Color.Black, 50);
                                //mouse highlight rectangle:
                                if (axis.m_hoverType == Axes.AxisXYBase.HoverType.ScaleNibBottom || axis.m_iHoveringElement == Axes.AxisXYBase.HoveringTypes.ScaleNibBottom)
                                {
                                    if (axis.m_mouseHighlight == MouseOverHighlight.Simple)
                                    {
                                        nibOverlayColor = ChartTools.CalcGradient(axis.m_scaleNib.m_color, Color.White, 50);
                                    }
                                    else if (axis.m_mouseHighlight == MouseOverHighlight.Blink)
                                    {
                                        m_iBlinkingAdds++;
                                        nibOverlayColor = ChartTools.CalcGradient(axis.m_scaleNib.m_color, m_blinkColor, 50);
                                    }
                                }
                                //define rectangle location with mouse cursor
                                m_rd.FillRectangle(new RectangleF(axis.m_uRectScaleDown.X + 1, axis.m_uRectScaleDown.Y + 1, axis.m_uRectScaleDown.Width - 2, axis.m_uRectScaleDown.Height - 2), nibOverlayColor);
                            }

                            //define rectangle to defaults - needed when changing workspace
                            if (axis.m_title != null)
                            {
                                axis.m_title.m_rectDraw = Rectangle.Empty;
                            }

                            //draw axis title with background
                            if (axis.m_title != null && axis.m_title.m_bVisible == true)
                            {
                                int titleHorizontalTickStart = iLabelsTickStart;
                                int horizontalDistFromLabels = axis.m_title.m_iDistanceFromAxis;

                                // Auto placement moves the title past the band or ticks, the title
                                // width and, if shown, the number labels. Example: thickness 3,
                                // tick 5, gap 4, title width 12 and labels 30 give 5 + 4 + 12 + 4
                                // + 30 = 55. Left alignment adds 55; Right subtracts 51.
                                if (bTitleAutoPlacement == true)
                                {
                                    YAxisTitleAlignmentHorizontal yTitleAlignment = axis.m_title.m_enumHorizAlign;
                                    int axisMaxLabelLength = 0;
                                    if (axis.m_majorTickStyle != null)
                                    {
                                        axisMaxLabelLength = axis.m_majorTickStyle.m_iLineLength;
                                    }

                                    int gapFromAxis = Math.Max((int)axis.m_dAxisThickness, axisMaxLabelLength) + axis.m_iLabelTickGap + (int)axis.m_iMaxNumberOrTupleTitleWidth;

                                    if (axis.m_bLabelsVisible == true)
                                    {
                                        gapFromAxis += axis.m_iLabelTickGap + (int)axis.m_iNumberLabelsWidth;
                                    }

                                    if (yTitleAlignment == YAxisTitleAlignmentHorizontal.Left)
                                    {
                                        titleHorizontalTickStart += gapFromAxis;
                                    }
                                    else if (yTitleAlignment == YAxisTitleAlignmentHorizontal.Right)
                                    {
                                        titleHorizontalTickStart -= gapFromAxis - axis.m_iLabelTickGap;
                                    }

                                    // The stored distance is zeroed only for the
                                    // CreateXYValueLabel call and restored right after it, so the
                                    // user's setting survives auto placement.
                                    axis.m_title.m_iDistanceFromAxis = 0;
                                }

                                // CreateXYValueLabel builds the title label from the placement
                                // start and the segment span. It adds to the title and statistic
                                // lists through ref.
                                XYValueLabel titleLabel = CreateXYValueLabel(axis, axis.m_title, titleHorizontalTickStart, dAxisGraphMin, dAxisGraphMin + dGraphSegmentHeight, ref listTitlesAndUnits, ref listStatisticLabels);
                                axis.m_title.m_iDistanceFromAxis = horizontalDistFromLabels;

                                PointFloat titleLocation = PixelOffset(titleLabel, new MeasureTextDelegate(m_rd.MeasureText));

                                // The text size is measured only while the cached rectangle is
                                // empty, and is reused on later passes.
                                if (axis.m_title.m_rectTextSize == (RectangleF)Rectangle.Empty)
                                {
                                    axis.m_title.m_rectTextSize = (RectangleF)m_rd.MeasureText(axis.m_title.m_strTitleText, axis.m_title.m_font);
                                }

                                // The title box is centered on the location from PixelOffset. Its
                                // truncated integer copy is stored in m_rectDraw.
                                RectangleF titleRectPosAndSize = new RectangleF(titleLocation.X - axis.m_title.m_rectTextSize.Width / 2, titleLocation.Y - axis.m_title.m_rectTextSize.Height / 2, axis.m_title.m_rectTextSize.Width, axis.m_title.m_rectTextSize.Height);

                                axis.m_title.m_rectDraw = new Rectangle(new Point((int)titleRectPosAndSize.Location.X, (int)titleRectPosAndSize.Location.Y), new Size((int)titleRectPosAndSize.Size.Width, (int)titleRectPosAndSize.Size.Height));

                                DrawBoxAndBorder(titleRectPosAndSize, new PointFloat(0.5f, 0.5f), axis.m_title.m_fill, false, RectangleF.Empty, axis.m_title.m_dAngle, axis.m_title.m_border.m_style, axis.m_title.m_border.m_fWidth, axis.m_title.m_border.m_color1, axis.m_title.m_border.m_color2, false);

                                if (axis.m_title == m_viewXY.m_mouseHighlightInfo.Item && axis.m_title.m_mouseHighlight != MouseOverHighlight.None)
                                {
                                    // The highlight fill is set on the label object after the box
                                    // has been drawn with the normal fill.
                                    titleLabel.m_fill = CreateMouseHighlightFill(axis.m_title);
                                }
                            }


                            //draw axis units with background
                            if (axis.m_units != null)
                            {
                                axis.m_units.m_rectDraw = Rectangle.Empty;
                            }


                            if (axis.m_units != null && axis.m_units.m_bVisible == true)
                            {
                                int unitsHorizontalTickStart = iLabelsTickStart;
                                int horizontalDistFromLabels = axis.m_units.m_iDistanceFromAxis;

                                if (bTitleAutoPlacement == true)
                                {
                                    YAxisTitleAlignmentHorizontal yUnitsAlignment = axis.m_units.m_enumHorizAlign;
                                    int axisMaxLabelLength = 0;
                                    if (axis.m_majorTickStyle != null)
                                    {
                                        axisMaxLabelLength = axis.m_majorTickStyle.m_iLineLength;
                                    }

                                    // Units follow the same placement rules as the title, but use
                                    // the widest number-or-units width instead of the title width.
                                    int gapFromAxis = Math.Max((int)axis.m_dAxisThickness, axisMaxLabelLength) + axis.m_iLabelTickGap + (int)axis.m_iMaxNumberOrUnitsLabelWidth;

                                    if (axis.m_bLabelsVisible == true)
                                    {
                                        gapFromAxis += axis.m_iLabelTickGap + (int)axis.m_iNumberLabelsWidth;
                                    }

                                    if (yUnitsAlignment == YAxisTitleAlignmentHorizontal.Left)
                                    {
                                        unitsHorizontalTickStart += gapFromAxis;
                                    }
                                    else if (yUnitsAlignment == YAxisTitleAlignmentHorizontal.Right)
                                    {
                                        unitsHorizontalTickStart -= gapFromAxis - axis.m_iLabelTickGap;
                                    }

                                    axis.m_units.m_iDistanceFromAxis = 0;
                                }



                                XYValueLabel titleLabel = CreateXYValueLabel(axis, axis.m_units, unitsHorizontalTickStart, dAxisGraphMin, dAxisGraphMin + dGraphSegmentHeight, ref listTitlesAndUnits, ref listStatisticLabels);
                                // The user's units distance is restored after the label is built,
                                // matching the title handling.
                                axis.m_units.m_iDistanceFromAxis = horizontalDistFromLabels;

                                PointFloat titleLocation = PixelOffset(titleLabel, new MeasureTextDelegate(m_rd.MeasureText));

                                if (axis.m_units.m_rectTextSize == (RectangleF)Rectangle.Empty)
                                {
                                    axis.m_units.m_rectTextSize = (RectangleF)m_rd.MeasureText(axis.m_units.m_strTitleText, axis.m_units.m_font);
                                }

                                RectangleF titleRectPosAndSize = new RectangleF(titleLocation.X - axis.m_units.m_rectTextSize.Width / 2, titleLocation.Y - axis.m_units.m_rectTextSize.Height / 2, axis.m_units.m_rectTextSize.Width, axis.m_units.m_rectTextSize.Height);


                                axis.m_units.m_rectDraw = new Rectangle(new Point((int)titleRectPosAndSize.Location.X, (int)titleRectPosAndSize.Location.Y), new Size((int)titleRectPosAndSize.Size.Width, (int)titleRectPosAndSize.Size.Height));
                                DrawBoxAndBorder(titleRectPosAndSize, new PointFloat(0.5f, 0.5f), axis.m_units.m_fill, false, RectangleF.Empty, axis.m_units.m_dAngle, axis.m_units.m_border.m_style, axis.m_units.m_border.m_fWidth, axis.m_units.m_border.m_color1, axis.m_units.m_border.m_color2, false);

                                if (axis.m_units == m_viewXY.m_mouseHighlightInfo.Item && axis.m_units.m_mouseHighlight != MouseOverHighlight.None)
                                {
                                    titleLabel.m_fill = CreateMouseHighlightFill(axis.m_units);
                                }
                            }

                        }

                        #endregion

                        if (axis.m_miniScale != null && A == true && axis.m_miniScale.m_bVisible == true)
                        {
                            #region Render scale

                            RectangleF miniScaleDefaultClip = m_rd.GetClip();
                            // Mini scale drawing uses its own clip. The clip in effect before is
                            // saved and restored once the scale is drawn.
                            m_rd.SetClip((RectangleF)Rectangle.Empty);
                            int verticallyAlignedCount = 0;
                            int vertAlignCurrent = 0;

                            // In layered layout, mini scales sharing both alignments with this
                            // axis are counted so they can be offset side by side.
                            // vertAlignCurrent is this axis's index in m_listYAxes.
                            if (yAxesLayout == YAxesLayout.Layered)
                            {
                                for (int j = 0; j < m_viewXY.m_listYAxes.Count; j++)
                                {
                                    if (m_viewXY.m_listYAxes[j] != axis)
                                    {
                                        if (m_viewXY.m_listYAxes[j].m_miniScale.m_enumHorizAlign == axis.m_miniScale.m_enumHorizAlign && m_viewXY.m_listYAxes[j].m_miniScale.m_enumVertAlign == axis.m_miniScale.m_enumVertAlign)
                                        {
                                            verticallyAlignedCount++;
                                        }
                                    }
                                    else
                                    {
                                        vertAlignCurrent = j;
                                    }
                                }
                            }

                            int miniScaleBottom = 0;
                            int miniScaleRight = 0;
                            // Offsets step by twice the preferred width. Example: width 20, index
                            // 1 and two other matches give Left 40, Center −60 + 40 + 20 = 0 and
                            // Right 40 − 80 = −40. miniScaleRight stays 0.
                            if (verticallyAlignedCount > 0)
                            {
                                if (axis.m_miniScale.m_enumHorizAlign == AlignmentHorizontal.Left)
                                {
                                    miniScaleBottom = vertAlignCurrent * axis.m_miniScale.m_preferredSize.Width * 2;
                                }
                                else if (axis.m_miniScale.m_enumHorizAlign == AlignmentHorizontal.Center)
                                {
                                    miniScaleBottom = -(verticallyAlignedCount + 1) * axis.m_miniScale.m_preferredSize.Width * 2 / 2 + vertAlignCurrent * axis.m_miniScale.m_preferredSize.Width * 2 + axis.m_miniScale.m_preferredSize.Width;
                                }
                                else if (axis.m_miniScale.m_enumHorizAlign == AlignmentHorizontal.Right)
                                {
                                    miniScaleBottom = vertAlignCurrent * axis.m_miniScale.m_preferredSize.Width * 2 - verticallyAlignedCount * axis.m_miniScale.m_preferredSize.Width * 2;
                                }
                            }

                            RenderMiniScaleForAxis(axis, dAxisGraphMin, dAxisGraphMin + dGraphSegmentHeight, miniScaleBottom, miniScaleRight, ref listAutoLocators);
                            m_rd.SetClip(miniScaleDefaultClip);
                            #endregion
                        }
                    }
                }
            }

            // The number labels from all axes are drawn in one call, after all grids and bands, so
            // they appear above them.
            m_rd.DrawLabels(listLabels);


            // The auto label locator receives the number labels, mini scale labels and
            // titles/units. Statistic labels are not passed to it.
            m_viewXY.m_autoLabelLocator.AddLabels(listLabels);
            m_viewXY.m_autoLabelLocator.AddLabels(listAutoLocators);
            m_viewXY.m_autoLabelLocator.AddLabels(listTitlesAndUnits);

            RectangleF defaultClip = m_rd.GetClip();
            // The clip is cleared for the mini scale labels and titles, which may lie outside the
            // graph area, and restored at the end.
            m_rd.SetClip(RectangleF.Empty);
            //mini scale labels 
            if (listAutoLocators.Count > 0)
            {
                m_rd.DrawLabels(listAutoLocators);
            }

            if (m_viewXY.m_listStatisticLabels != null)
            {
                // The view's statistic labels are cleared and refilled with those gathered in this
                // pass, so labels from earlier passes do not pile up.
                m_viewXY.m_listStatisticLabels.Clear();
            }

            if (listTitlesAndUnits.Count > 0)
            {
                m_rd.DrawLabels(listTitlesAndUnits);
            }

            if (listStatisticLabels.Count > 0)
            {
                m_viewXY.m_listStatisticLabels.AddRange(listStatisticLabels);
            }

            m_rd.SetClip(defaultClip);
        }





    }
}
