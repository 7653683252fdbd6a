/*
 * Draws every visible Y axis of the XY view: it works out each axis's pixel position, then its
 * tick, label and minor-tick coordinates, and then draws background grid strips, grid lines, the
 * axis line (shaded by a palette if one is set), ticks, scroll arrows, title, units and mini
 * scale. The two flags split the work. When bClear is set it draws the background strips and grid
 * lines, and when bDraw is set it draws the axis line, ticks, labels and titles. Built line draw
 * data is kept on each axis (JQ, KQ, NWB, BAC) and reused until it is set back to null elsewhere.
 * The computed rectangles (HZB, EZB, GZB, FZB, m_rectDraw) are written back onto the axis. All
 * text is queued into four batches that are drawn only after the loop over axes ends, and any
 * exception is reported as a warning instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.ComponentModel.Composition;
using System.Windows.Forms;
using System.Diagnostics;
using Arction.RenderingEngine;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine11;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.Fills;
using Arction.WinForms.Charting.Views;

namespace Arction.WinForms.Charting
{
    public sealed partial class LightningChartUltimate : System.Windows.Forms.UserControl,
                                                         Arction.WinForms.Charting.IChartNode
    {
        #region private void DrawAxesYMulti(bool bDraw, bool bClear)
        /// <summary>
        /// Draws AxesY tick values and grid lines to XY view.
        /// </summary>
        /// <param name="bDraw">Draw graphics flag</param>
        /// <param name="bClear">Clear graphics flag</param>
        private void DrawAxesYMulti(bool bDraw, bool bClear)
        {
            // With no renderer, no XY view or no axis list there is nothing to draw into, so the
            // method returns before touching any cache or render state.
            if (m_rd == null || m_viewXY == null || m_viewXY.m_listYAxes == null)
            {
                return;
            }

            try
            {
                // An empty axis list also returns early, so the strips cache is not cleared and
                // anti-aliasing is not changed when there are no axes.
                if ((m_viewXY.m_listYAxes != null ? m_viewXY.m_listYAxes.Count : 0) <= 0)
                {
                    return;
                }

                // Returns when the margins take up more than the whole Y draw height. For example,
                // a height of 100 with top and bottom margins of 60 and 50 gives -10 and nothing
                // is drawn. A result of exactly 0 still goes on.
                if (m_iYAxisDrawHeight - m_viewXY.m_iMarginBottom - m_viewXY.m_iMarginTop < 0)
                {
                    return;
                }

                //Draw grid line strips on chart background...
                if (bClear)
                {
                    // The strips cache is emptied only on clearing passes. It is refilled below
                    // while the grid strips of each axis are built, so a pass with only bDraw
                    // leaves the cache as it was.
                    m_listYBackgroundStripsCache.Clear();
                }

                // Of the two calls, the second one is the one that stays in force, so
                // anti-aliasing is disabled for every grid line, rectangle and tick drawn by this
                // method.
                m_rd.EnableAntiAlias(true);
                m_rd.EnableAntiAlias(false);

                //Iterate all AxesY...
                string strLabelText,
                       strLabelFormat,
                       strLabelsTimeFormat;

                //Label texts for batch drawing... 
                string strLabelTexts = "";

                //Tick lengths
                int iTickLength = 0;
                int iTickLengthMinor = 0;

                //Axis positions
                int iNewLocationMajor = 0;
                int iNewTickLocation = 0;
                int iNewLocationMinor = 0;
                int iNewTickLocationMinor = 0;
                int iPosition;
                int iTextPosition = 0;

                //Custom ticks
                bool[] abCustomTickFlags = null;
                // These custom-tick arrays are declared once outside the axis loop. ULE refills
                // them through ref parameters only for axes with custom ticks enabled, and the
                // grid-colour and tick-colour steps below read them back.
                double[] adCustomTickValues = null;
                int[] aiCustomTickColors = null;
                double dCustomTickLengthMax = 0;

                // Label, title, mini-scale and axis-title text is gathered across all axes and
                // drawn in batches after the loop. Text therefore goes out after the lines, grids
                // and ticks of every axis.
                var labelDrawItems = new List<BatchTextDrawItem>();
                var titleDrawItems = new List<BatchTextDrawItem>();
                var miniScaleDrawItems = new List<BatchTextDrawItem>();
                var axisTitlesDrawItems = new List<BatchTextDrawItem>();

                // Palettes can affect render states, so we need to check are there any palette bound AxesY.
                bool bUseAxisLinePalette = false;
                // Before any axis is drawn, finds the largest palette step count among axes that
                // use a palette. The palette effect loaded later with this count then serves every
                // axis in the loop.
                int iRequiredNumberOfStepsInAnyPalette = 0;
                if (m_viewXY.m_listYAxes != null)
                {
                    foreach (AxisY axisY in m_viewXY.m_listYAxes ?? new List<AxisY>())
                    {
                        if (axisY.m_bUsePalette && axisY.YZB != null && axisY.YZB.m_palette != null)
                        {
                            ValueRangePalette palette = axisY.YZB.m_palette;
                            if ((palette.m_listSteps != null ? palette.m_listSteps.Count : 0) > 0)
                            {
                                // RFD is called when the palette's step list and NQ differ in
                                // count, and only after that is NQ.Count read for the maximum.
                                if (palette.m_listSteps.Count != palette.NQ.Count) palette.RFD();
                                if (iRequiredNumberOfStepsInAnyPalette < palette.NQ.Count) iRequiredNumberOfStepsInAnyPalette = palette.NQ.Count;
                                bUseAxisLinePalette = true;
                            }
                        }
                    }
                }

                // Copies the layout settings into locals. When there is no layout object, the
                // defaults are no strips, autoplacement off, layered axes, grid axis 0 and no
                // title autoplacement.
                var axisLayout = m_viewXY.m_axisLayout;
                var axisGridStrips = XYAxisGridStrips.None;
                var yAxisAutoPlacement = YAxisAutoPlacement.Off;
                var eYAxesLayout = YAxesLayout.Layered;
                var iYGridAxisIndex = 0;
                var bYAxisTitleAutoplacement = false;

                if (axisLayout != null)
                {
                    //Make local copies of axisLayout props
                    axisGridStrips = axisLayout.m_axisGridStrips;
                    yAxisAutoPlacement = axisLayout.m_YAxisAutoPlacement;
                    eYAxesLayout = axisLayout.m_YAxesLayout;
                    iYGridAxisIndex = axisLayout.m_iYGridAxisIndex;
                    bYAxisTitleAutoplacement = axisLayout.m_bYAxisTitleAutoplacement;
                }

                //Iterate...
                for (int axisIndex = 0; axisIndex < SAxesYMultiCount; axisIndex++)
                {
                    // Walks the SAxesYMultiCount slots of m_aAxesYGstyle. Slots that are null and
                    // axes that are not visible are skipped, and so are their entries in
                    // m_aAxesYPos.
                    AxisY YAxis = m_aAxesYGstyle[axisIndex];
                    if (YAxis != null)
                    {
                        if (YAxis.m_bVisible == true)
                        {
                            // On a clearing pass an axis is processed only when its major grid is
                            // missing or visible, or when strips apply to Y. For example, with
                            // bClear set, a hidden major grid and strips set to X, the axis is
                            // skipped for that whole pass.
                            if (bClear == false || YAxis.m_majorGrid == null || YAxis.m_majorGrid.m_bVisible == true ||
                                (axisGridStrips != XYAxisGridStrips.None && axisGridStrips != XYAxisGridStrips.X))
                            {
                                YAxis?.YEC(m_viewXY); //do graph position and size determination if not done yet

                                // The arrow visibility is read here, before anything is drawn, and
                                // is used only in the arrows step of the bDraw section.
                                bool arrowsVisible = YAxis.QME(m_viewXY);
                            
                                strLabelsTimeFormat = YAxis.m_strLabelsTimeFormat;
                                strLabelFormat = YAxis.m_strLabelsNumberFormat; //get numberformat				

                                // Both tick lengths are reset for each axis so that a length from
                                // the previous axis never shifts this axis's labels.
                                iTickLength = 0;
                                iTickLengthMinor = 0;
                                var lblColor = YAxis.m_labelsFontColor;

                                double dMinimum = YAxis.m_dMinimum;
                                double dMaximum = YAxis.m_dMaximum;
                                var lblFont = YAxis.m_labelsFont;

                                PointFloat p = new PointFloat();
                                // With autoplacement off, the axis X comes from its percent
                                // position across the plot width. For example, a width of 830 with
                                // left and right margins of 50 and 30 gives a span of 750. At 100
                                // percent that yields 50 + 750 = 800, plus m_iPositionOffset. With
                                // autoplacement on, the precomputed m_aAxesYPos entry is used
                                // instead.
                                if (yAxisAutoPlacement == YAxisAutoPlacement.Off)
                                {
                                    iPosition = m_viewXY.m_iMarginLeft + MathRoutines.RoundToInt((YAxis.m_dPositionInPercents / 100.0) * (m_iXAxisDrawWidth - m_viewXY.m_iMarginRight - m_viewXY.m_iMarginLeft)) + YAxis.m_iPositionOffset;
                                }
                                else
                                {
                                    //Autoplacement! 
                                    iPosition = (int)m_aAxesYPos[axisIndex];
                                }

                                //Calculate Y tick positions...
                                if (YAxis.m_enumAlignment == AlignmentHorizontal.Left)
                                {
                                    // Alignment moves the axis line's left edge. With thickness 3,
                                    // Left turns 800 into 797, Center turns it into 799, and Right
                                    // leaves it at 800. The bDraw section later adds the same
                                    // amount back to find the line rectangle.
                                    iPosition -= (int)YAxis.m_dAxisThickness;
                                }
                                else if (YAxis.m_enumAlignment == AlignmentHorizontal.Center)
                                {
                                    iPosition -= (int)(YAxis.m_dAxisThickness / 2);
                                }

                                // Custom-tick axes get their tick values from ULE, which also
                                // fills the shared arrays and the largest custom tick length. The
                                // tick source may still be replaced when SAC is null.
                                double[] customTicks = null;
                                if (YAxis.m_bCustomTicksEnabled == true)
                                {
                                    customTicks = YAxis.ULE(ref abCustomTickFlags, ref adCustomTickValues, ref aiCustomTickColors, bClear, bDraw, ref dCustomTickLengthMax);
                                }

                                if (YAxis.m_majorTickStyle != null)
                                {
                                    // With custom ticks enabled, the major tick length is the
                                    // largest custom tick length rather than the style's line
                                    // length.
                                    if (YAxis.m_bCustomTicksEnabled == true)
                                    {
                                        iTickLength = (int)dCustomTickLengthMax;
                                    }
                                    else
                                    {
                                        iTickLength = YAxis.m_majorTickStyle.m_iLineLength;
                                    }

                                    // A hidden major tick style counts as zero length, so the
                                    // labels and HZB sit directly against the axis line.
                                    if (YAxis.m_majorTickStyle.m_bVisible == false)
                                    {
                                        iTickLength = 0;
                                    }

                                    // For Near alignment, ticks extend left of the line. With
                                    // iPosition 797, tick length 6, thickness 3 and gap 4: the
                                    // tick runs from 794 to 800, the text anchor is 790, and HZB.X
                                    // moves a further AWB left when labels are shown.
                                    if (YAxis.m_majorTickStyle.m_enumAlignment == Alignment.Near)
                                    {
                                        iNewLocationMajor = iPosition - iTickLength + (int)(YAxis.m_dAxisThickness);
                                        iTextPosition = iNewLocationMajor - (int)YAxis.m_fLabelTickGap;
                                        iNewTickLocation = iNewLocationMajor + iTickLength;
                                        YAxis.HZB.X = iTextPosition;
                                        if (YAxis.m_bLabelsVisible)
                                            YAxis.HZB.X -= YAxis.AWB;

                                    }
                                    else if (YAxis.m_majorTickStyle.m_enumAlignment == Alignment.Far)
                                    {
                                        // For Far alignment, ticks extend right. With iPosition
                                        // 797 and tick length 6 the tick runs from 797 to 803, the
                                        // text anchor is 803 + 4 = 807, and HZB starts at the line
                                        // itself.
                                        iNewLocationMajor = iPosition;
                                        iNewTickLocation = iPosition + iTickLength;
                                        iTextPosition = iNewTickLocation + (int)YAxis.m_fLabelTickGap;
                                        YAxis.HZB.X = iNewLocationMajor;
                                    }
                                    else
                                    {
                                        // For Center alignment, the tick straddles the line. With
                                        // iPosition 797, tick length 6 and thickness 3: 797 - 3 +
                                        // 1 = 795 to 801, because (int)1.5 is 1. The text anchor
                                        // stays at 797.
                                        iNewLocationMajor = iPosition - iTickLength / 2 + (int)(YAxis.m_dAxisThickness / 2.0);
                                        iNewTickLocation = iNewLocationMajor + iTickLength;
                                        iTextPosition = iPosition;
                                        YAxis.HZB.X = iNewLocationMajor;
                                    }
                                }
                                else
                                {
                                    // Without a major tick style, the tick length stays 0. HZB
                                    // still moves left by the label gap plus AWB so that its area
                                    // covers the labels.
                                    iNewLocationMajor = iPosition;
                                    iNewTickLocation = iNewLocationMajor + iTickLength;
                                    iTextPosition = iPosition;
                                    YAxis.HZB.X = iNewLocationMajor;
                                    //there are no major ticks, but labels are still drawn with gaps
                                    if (YAxis.m_bLabelsVisible)
                                        YAxis.HZB.X -= YAxis.m_fLabelTickGap + YAxis.AWB;
                                }

                                // HZB width covers ticks, gap and labels, but is never narrower
                                // than the axis line. For example, tick 6, gap 4 and AWB 30 give
                                // max(40, 3) = 40. With labels hidden it is max(6, 3) = 6.
                                if (YAxis.m_bLabelsVisible) YAxis.HZB.Width = (float)(Math.Max(iTickLength + YAxis.m_fLabelTickGap + YAxis.AWB, YAxis.m_dAxisThickness));
                                else YAxis.HZB.Width = (float)(Math.Max(iTickLength, YAxis.m_dAxisThickness));

                                p.X = iTextPosition;
                                // Minor tick positions use the same Near, Far and Center rules as
                                // the major ticks, but a hidden minor style does not zero its
                                // length. Visibility is checked only when the minor ticks are
                                // computed and drawn.
                                if (YAxis.m_minorTickStyle != null)
                                {
                                    iTickLengthMinor = YAxis.m_minorTickStyle.m_iLineLength;

                                    if (YAxis.m_minorTickStyle.m_enumAlignment == Alignment.Near)
                                    {
                                        iNewLocationMinor = iPosition - iTickLengthMinor + (int)(YAxis.m_dAxisThickness);
                                        iNewTickLocationMinor = iNewLocationMinor + iTickLengthMinor;
                                    }
                                    else if (YAxis.m_minorTickStyle.m_enumAlignment == Alignment.Far)
                                    {
                                        iNewLocationMinor = iPosition;
                                        iNewTickLocationMinor = iNewLocationMinor + iTickLengthMinor;
                                    }
                                    else
                                    {
                                        // Center minor ticks: with iPosition 797, length 4 and
                                        // thickness 3, the result is 797 - 2 + 1 = 796 to 800.
                                        iNewLocationMinor = iPosition - iTickLengthMinor / 2 + (int)(YAxis.m_dAxisThickness / 2.0);
                                        iNewTickLocationMinor = iNewLocationMinor + iTickLengthMinor;
                                    }
                                }

                                bool bLogScale = (YAxis.m_scaleType == ScaleType.Logarithmic) ? true : false;

                                // Gets the vertical span that this axis occupies. In stacked or
                                // segmented layouts this is that axis's own segment.
                                float fGraphSegTop = 0;
                                float fGraphSegmentHeight = 0;
                                YAxis.GetGraphSegmentTopAndHeight(out fGraphSegTop, out fGraphSegmentHeight);

                                // A segment under one pixel tall skips the rest of this axis,
                                // including its grid, ticks, arrows, titles and mini scale. Other
                                // axes are still processed.
                                if (fGraphSegmentHeight < 1)
                                {
                                    continue;
                                }

                                // A negative AWB or NVB means the label size has not been measured
                                // yet. WME(true) stores the result in NVB, and AWB falls back to
                                // that value.
                                if (YAxis.AWB < 0 || YAxis.NVB < 0)
                                    YAxis.NVB = YAxis.WME(true); //computes label pixel size at AxesY
                                if (YAxis.AWB < 0) YAxis.AWB = YAxis.NVB;

                                // When SAC is null, CNE computes the tick values and label formats
                                // for this segment height, overriding even the result from ULE.
                                // When SAC is set, the cached values are reused only for axes
                                // without custom ticks. Custom-tick axes keep what ULE returned.
                                if (YAxis.SAC == null)
                                    customTicks = YAxis.CNE(fGraphSegmentHeight, ref strLabelFormat, ref strLabelsTimeFormat, ref strLabelTexts, m_measureTextSize);
                                else
                                {
                                    //use cached 
                                    if (YAxis.m_bCustomTicksEnabled == false)
                                    {
                                        customTicks = YAxis.SAC;
                                        strLabelsTimeFormat = YAxis.VAC;
                                        strLabelFormat = YAxis.UAC;
                                        strLabelTexts = YAxis.TAC;
                                    }
                                }
                                // Stores the tick values and formats chosen for this frame on the
                                // axis, whichever source supplied them.
                                YAxis.SVB = customTicks;
                                YAxis.UVB = strLabelsTimeFormat;
                                YAxis.VVB = strLabelFormat;
                                //Draw labels
                                int iValuesLength = 0;
                                if (customTicks != null) iValuesLength = customTicks.Length;
                                // Each tick takes two consecutive points, its start and its end.
                                // An axis with no tick values gives an empty array, and the label
                                // loop then does nothing.
                                var pointsLabels = new PointFloat[iValuesLength * 2];
                                int iLabelCount = 0;

                                double dCurrentValue;
                                var iAreaNew = RectangleF.Empty;
                                YAxis.HZB.Y = fGraphSegTop;
                                YAxis.HZB.Height = fGraphSegmentHeight;

                                // For custom ticks without division reduction, every label is kept
                                // and overlap detection is skipped.
                                bool bRetainCustomTickForTextBoxesDetectionBase = YAxis.m_bCustomTicksEnabled && !YAxis.m_bDivisionReduction;
                                int gapTextEasing = 0;
                                int tickDistanceEasing = 0;
                                // GetLabelDivider returns the step between drawn labels for
                                // automatic ticks. It also sets tickDistanceEasing, the minimum
                                // vertical spacing used when custom labels are checked for
                                // overlap.
                                int tickDivider = GetLabelDivider(YAxis, dMinimum, dMaximum, strLabelFormat, strLabelsTimeFormat, customTicks, iValuesLength, lblFont, m_measureTextSize, fGraphSegmentHeight, ref gapTextEasing, ref tickDistanceEasing);

                                // int.MaxValue marks that no custom label has been placed yet, so
                                // the first one is always accepted.
                                int iLastTextY = int.MaxValue;
                                for (int ticks = 0; ticks < iValuesLength; ticks++)
                                {
                                    dCurrentValue = customTicks[ticks];

                                    // ComputeYTickPoints receives pointsLabels and the pair index
                                    // for this tick. The first point of the pair is read back
                                    // below as the label's Y.
                                    ComputeYTickPoints(iNewLocationMajor, iNewTickLocation, adCustomTickValues, YAxis, fGraphSegTop, fGraphSegmentHeight, pointsLabels, iLabelCount, dCurrentValue, ticks);

                                    if (bDraw == true)
                                    {
                                        // Labels are made only for values inside the axis minimum
                                        // to maximum range, even though ticks outside it still
                                        // take up their point pair.
                                        if (YAxis.m_bLabelsVisible == true &&
                                            dMinimum <= dCurrentValue &&
                                            dCurrentValue <= dMaximum)
                                        {
                                            strLabelText = YAxis.BJE(dCurrentValue); //from custom labels first..

                                            // An empty custom label falls back to the value
                                            // formatted with the axis time and number formats
                                            // chosen above.
                                            if (String.IsNullOrEmpty(strLabelText))
                                            {
                                                strLabelText = YAxis.FormatAxisValue(dCurrentValue, strLabelsTimeFormat, strLabelFormat); //from axis settings...
                                            }

                                            p.Y = MathRoutines.RoundToInt(pointsLabels[iLabelCount].Y);

                                            bool bDraw2 = false;
                                            if (!string.IsNullOrEmpty(strLabelText))
                                            {
                                                // Custom tick labels are thinned by spacing. A label
                                                // is kept only when it clears the last kept label by
                                                // tickDistanceEasing pixels, in the direction that
                                                // matches whether the axis is reversed.
                                                if (YAxis.m_bCustomTicksEnabled == true)
                                                {
                                                    //Detect overlapping labels
                                                    if (bRetainCustomTickForTextBoxesDetectionBase ||
                                                        iLastTextY == int.MaxValue)
                                                    {
                                                        bDraw2 = true;
                                                    }
                                                    else
                                                    {
                                                        if (YAxis.m_bReversed)
                                                        {
                                                            // Reversed axis: label Y must exceed the last kept Y
                                                            // by more than the easing. For example, with last
                                                            // 180 and easing 12, a Y of 195 is kept and a Y of
                                                            // 190 is dropped.
                                                            if (iLastTextY < p.Y - tickDistanceEasing)
                                                            {
                                                                bDraw2 = true;
                                                            }
                                                            else
                                                            {
                                                                bDraw2 = false;
                                                            }
                                                        }
                                                        else
                                                        {
                                                            // Normal axis: label Y must sit more than the easing
                                                            // above the last kept Y. For example, with last 200
                                                            // and easing 12, a Y of 190 is dropped (202 is not
                                                            // less than 200) and a Y of 180 is kept.
                                                            if (p.Y + tickDistanceEasing < iLastTextY)
                                                            {
                                                                bDraw2 = true;
                                                            }
                                                            else
                                                            {
                                                                bDraw2 = false;
                                                            }
                                                        }
                                                    }

                                                    if (bDraw2)
                                                    {
                                                        // Only kept labels update the reference Y, so a
                                                        // dropped label never blocks the next one.
                                                        iLastTextY = (int)p.Y;
                                                    }
                                                }
                                                else
                                                {
                                                    // Automatic ticks keep every tickDivider-th label.
                                                    // For example, with a divider of 3 and 10 ticks,
                                                    // labels 0, 3, 6 and 9 are drawn. The last tick is
                                                    // forced only when the divider is 1, so with a
                                                    // divider of 2 tick 9 is left out.
                                                    if (bRetainCustomTickForTextBoxesDetectionBase ||
                                                        ticks % tickDivider == 0 ||
                                                        ticks == iValuesLength - 1 && tickDivider == 1)
                                                    {
                                                        bDraw2 = true;
                                                    }
                                                }

                                                if (bDraw2)
                                                {
                                                    // The label's horizontal alignment follows the major
                                                    // tick alignment, with Center when there is no tick
                                                    // style. The vertical alignment is always Far.
                                                    Alignment stringAlign = Alignment.Center;
                                                    if (YAxis.m_majorTickStyle != null) stringAlign = YAxis.m_majorTickStyle.m_enumAlignment; //Associate text dir with tick dir..
                                                    labelDrawItems.Add(new BatchTextDrawItem(p, null, strLabelText, p, lblFont, lblColor, stringAlign, Alignment.Far, YAxis.m_dLabelsAngle, ref iAreaNew));
                                                }
                                            }
                                        }
                                    }
                                    // The pair index advances for every tick, drawn or not, so it
                                    // stays in step with the points that ComputeYTickPoints
                                    // filled.
                                    iLabelCount += 2;
                                }

                                //Minor ticks...
                                YAxis.WAC = null; //skip minor ticks if not needed
                                // WAC is cleared just above and recomputed only when a minor grid
                                // or minor ticks are visible. Custom-tick axes never get minor
                                // ticks, so WAC stays null for them.
                                if ((YAxis.m_minorGrid != null && YAxis.m_minorGrid.m_bVisible) || (YAxis.m_minorTickStyle != null && YAxis.m_minorTickStyle.m_bVisible))
                                { //calculate minor tick positions only if really needed
                                    if (YAxis.m_bCustomTicksEnabled == false)
                                    {
                                        // Linear scales place minor ticks between the major
                                        // values. Logarithmic scales use the label points, the
                                        // minor division count and the log base.
                                        if (bLogScale == false)
                                            YAxis.WAC = ComputeMinorTicksLinear(customTicks, YAxis, YAxis.m_dMinimum, YAxis.m_dMaximum, 1, 1, iNewLocationMinor, iNewTickLocationMinor, fGraphSegTop, fGraphSegTop + fGraphSegmentHeight);
                                        else
                                            YAxis.WAC = ComputeMinorTicksLogarithmic(pointsLabels, customTicks, false, YAxis.m_iMinorDivCount, iNewLocationMinor, iNewTickLocationMinor, fGraphSegTop, fGraphSegTop + fGraphSegmentHeight, YAxis.m_bReversed, YAxis.m_dLogBase, YAxis);
                                    }
                                }

                                // Reads the segment again and builds graphRectF, the clip
                                // rectangle. It spans the drawing area horizontally and the
                                // segment vertically, and is then reduced to its overlap with
                                // m_viewXY.AU.
                                fGraphSegTop = 0;
                                YAxis.GetGraphSegmentTopAndHeight(out fGraphSegTop, out fGraphSegmentHeight);
                                var graphRectF = new RectangleF((float)m_iDrawingAreaLeft, fGraphSegTop, (float)(m_iXAxisDrawWidth - m_iDrawingAreaLeft - m_iDrawingAreaRight), fGraphSegmentHeight);
                                graphRectF.Intersect(m_viewXY.AU);

                                int pointsLabelsLength = pointsLabels.Length;

                                // The clearing pass draws background strips and grid lines before
                                // any foreground item of this axis.
                                if (bClear == true)
                                {
                                    //Grids
                                    if (axisGridStrips == XYAxisGridStrips.Both || axisGridStrips == XYAxisGridStrips.Y)
                                    {
                                        // Stacked and segmented layouts draw strips for every
                                        // axis. The layered layout draws them only for the axis at
                                        // iYGridAxisIndex, so overlapping axes do not stack their
                                        // strips.
                                        if (eYAxesLayout == YAxesLayout.Stacked ||
                                            eYAxesLayout == YAxesLayout.Segmented ||
                                            (eYAxesLayout == YAxesLayout.Layered && axisIndex == iYGridAxisIndex))
                                        {
                                            if (YAxis.m_bCustomTicksEnabled == true)
                                            {
                                                //Draw custom ticked grid strips
                                                int CustomTicksAllCount = YAxis.WVB.Count;
                                                // At least two custom ticks are needed to make one
                                                // strip.
                                                if (CustomTicksAllCount > 1)
                                                {
                                                    for (int iCustomTicks1 = 0; iCustomTicks1 < CustomTicksAllCount; iCustomTicks1++)
                                                    {
                                                        var customTickItem = YAxis.WVB[iCustomTicks1];
                                                        float fPointLabel1 = MathRoutines.RoundToInt(YAxis.PJE(customTickItem.m_dValue, fGraphSegTop, fGraphSegmentHeight));
                                                        // The index advances a second time inside the loop,
                                                        // so items are taken in pairs (0,1), (2,3), (4,5).
                                                        // With 5 items the last one is left without a
                                                        // partner and no strip is made from it.
                                                        iCustomTicks1++;
                                                        if (iCustomTicks1 < CustomTicksAllCount)
                                                        {
                                                            //0~, 0~1, 1~2, 2~3 .. a~b, b~c, c~d, d~e
                                                            var customTickItem2 = YAxis.WVB[iCustomTicks1];
                                                            float fPointLabel2 = MathRoutines.RoundToInt(YAxis.PJE(customTickItem2.m_dValue, fGraphSegTop, fGraphSegmentHeight));

                                                            float fPointLabelStart = 0;
                                                            float fPointLabelEnd = 0;
                                                            bool bContinue = false;
                                                            // Depending on the AC results for the two values,
                                                            // the strip spans both tick positions, or spans from
                                                            // the first tick to the axis maximum, or from the
                                                            // axis minimum to the second tick. When both results
                                                            // are false, no strip is added.
                                                            if (ExtensionsClass.AC<double>(customTicks, customTickItem.m_dValue) == true && ExtensionsClass.AC<double>(customTicks, customTickItem2.m_dValue) == true)
                                                            {
                                                                fPointLabelStart = fPointLabel1;
                                                                fPointLabelEnd = fPointLabel2;
                                                                bContinue = true;
                                                            }
                                                            else if (ExtensionsClass.AC<double>(customTicks, customTickItem.m_dValue) == true && ExtensionsClass.AC<double>(customTicks, customTickItem2.m_dValue) == false)
                                                            {
                                                                fPointLabelStart = fPointLabel1;
                                                                fPointLabelEnd = MathRoutines.RoundToInt(YAxis.PJE(YAxis.m_dMaximum, fGraphSegTop, fGraphSegmentHeight));
                                                                bContinue = true;
                                                            }
                                                            else if (ExtensionsClass.AC<double>(customTicks, customTickItem.m_dValue) == false && ExtensionsClass.AC<double>(customTicks, customTickItem2.m_dValue) == true)
                                                            {
                                                                fPointLabelStart = MathRoutines.RoundToInt(YAxis.PJE(YAxis.m_dMinimum, fGraphSegTop, fGraphSegmentHeight));
                                                                fPointLabelEnd = fPointLabel2;
                                                                bContinue = true;
                                                            }
                                                            // The strip takes the full drawing-area width. Its Y
                                                            // and height come from the two pixel positions in
                                                            // either order.
                                                            if (bContinue == true)
                                                            {
                                                                RectangleF rectF = new RectangleF();
                                                                rectF.X = m_iDrawingAreaLeft;
                                                                rectF.Width = m_iXAxisDrawWidth - m_iDrawingAreaRight - m_iDrawingAreaLeft;
                                                                rectF.Height = Math.Abs(fPointLabelStart - fPointLabelEnd);
                                                                rectF.Y = Math.Min(fPointLabelStart, fPointLabelEnd);
                                                                m_listYBackgroundStripsCache.Add(rectF);
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                            else if (2 < pointsLabelsLength)
                                            {
                                                //adjust strip intervalCounter to right start based on first tick interval. This fixes strip display when range doesn't start from zero
                                                int iDetectStart = 0;
                                                int pointsLength = customTicks.Length;
                                                // Walks customTicks and assigns each value to QZB
                                                // until the IB test and the zero test both fail or
                                                // the ticks run out. QZB is kept on the axis between
                                                // frames.
                                                while ((ChartTools.IB(YAxis.QZB) || YAxis.QZB == 0) && iDetectStart < pointsLength)
                                                    YAxis.QZB = customTicks[iDetectStart++];

                                                //figure out from where to start strips so it can sync with grid labels...
                                                double tickDist = (customTicks[1] - customTicks[0]) * 2;
                                                var intervalCounterStart = 0;
                                                // Chooses the strip phase so that strips stay tied
                                                // to values as the range scrolls. For example, with
                                                // the stored QZB at 10 and ticks starting at 40: |40
                                                // % 20 - 10 % 20| = |0 - 10| = 10, which exceeds 20
                                                // / 8 = 2.5. So QZB becomes 50 and the strips start
                                                // at the second tick. With ticks starting at 30 the
                                                // difference is 0, and QZB becomes 30.
                                                if (tickDist / 8 < Math.Abs((Math.Abs(customTicks[0] % tickDist)) - (Math.Abs(YAxis.QZB % tickDist))))
                                                {
                                                    YAxis.QZB = customTicks[1];
                                                    intervalCounterStart = 2;
                                                }
                                                else
                                                {
                                                    YAxis.QZB = customTicks[0];
                                                }
                                                RectangleF rectF = new RectangleF();
                                                rectF.X = m_iDrawingAreaLeft;
                                                rectF.Y = m_iYAxisHeight;
                                                rectF.Width = m_iXAxisDrawWidth - m_iDrawingAreaRight - m_iDrawingAreaLeft;

                                                var intervalCounter = intervalCounterStart;
                                                // The cache is emptied again here, so the automatic
                                                // branch draws only this axis's strips.
                                                m_listYBackgroundStripsCache.Clear();

                                                int pointsLabelsLength1 = pointsLabels.Length;
                                                // pointsLabels holds two points per tick, so even
                                                // indices are tick starts. Index 2 is the second
                                                // tick and foundDist is the pixel spacing between
                                                // ticks.
                                                rectF.Y = pointsLabels[2].Y;
                                                float foundDist = Math.Abs(pointsLabels[0].Y - pointsLabels[2].Y);
                                                // The sign gives the direction in which higher
                                                // values move on screen. On a normal axis they go
                                                // up, which is -1, so extrapolated edges are pushed
                                                // the correct way.
                                                float increment = YAxis.m_bReversed == true ? 1 : -1; //behave different in reversed chart

                                                // Strips are added while the current rectangle still
                                                // overlaps the segment and the counter has not gone
                                                // more than two past the end of the points. This
                                                // lets one extrapolated strip cover the top or the
                                                // bottom edge.
                                                while (fGraphSegTop <= rectF.Y + rectF.Height && fGraphSegmentHeight + fGraphSegTop >= rectF.Y && intervalCounter <= pointsLabelsLength1 + 2)
                                                {
                                                    float start = 0,
                                                          end = 0;
                                                    // Past the last point, the end edge is extrapolated
                                                    // from the previous rectangle by twice the tick
                                                    // spacing.
                                                    end = intervalCounter < pointsLabelsLength1 ? pointsLabels[intervalCounter].Y : rectF.Y + (rectF.Height + 2f * foundDist) * increment;

                                                    // The first strip, or one whose counter runs past
                                                    // the array, starts one tick spacing away from its
                                                    // end. Otherwise it starts at the preceding tick.
                                                    // With start 0 the strips cover below tick 0, ticks
                                                    // 1 to 2, ticks 3 to 4, and so on.
                                                    start = intervalCounter > 2 && intervalCounter <= pointsLabelsLength1 ?
                                                            pointsLabels[intervalCounter - 2].Y :
                                                            end - foundDist * increment;

                                                    rectF.Height = Math.Abs(start - end);
                                                    rectF.Y = Math.Min(start, end); //Y orientation of coordinates is opposite in Windows
                                                    m_listYBackgroundStripsCache.Add(rectF);
                                                    // Advancing by four points skips one tick interval,
                                                    // which makes the strips alternate with unshaded
                                                    // gaps.
                                                    intervalCounter += 4;
                                                }
                                            }
                                            // Strips are drawn clipped to the graph rectangle, in
                                            // the axis grid colour. The previous clip is restored
                                            // afterwards and the temporary draw data is disposed
                                            // in the same pass.
                                            if (0 < m_listYBackgroundStripsCache.Count)
                                            {
                                                RectangleF rectClip = m_rd.GetClipRect();
                                                m_rd.SetClipRect(graphRectF);
                                                var rects = m_listYBackgroundStripsCache.ToArray();

                                                var drawDataIntervals = m_rd.MakeRectListDrawData(rects, YAxis.m_colorGrid, YAxis.m_colorGrid, default(Direction), 0f, YAxis.m_colorGrid);
                                                m_rd.DrawWithDrawData(drawDataIntervals);
                                                DrawData.Dispose(drawDataIntervals);
                                                m_rd.SetClipRect(rectClip);
                                            }
                                        }
                                    }
                                }

                                // Tick points are clipped to the segment. The clipped set is used
                                // for both major grid lines and major ticks.
                                PointFloat[] pointsToDraw = ClipPointsToRange(pointsLabels, fGraphSegTop, fGraphSegTop + fGraphSegmentHeight);

                                if (bClear == true)
                                {
                                    //Draw axes grid lines
                                    RectangleF rectClip;

                                    // Grid lines are drawn clipped to the graph rectangle, and the
                                    // caller's clip rectangle is restored after both grids.
                                    rectClip = m_rd.GetClipRect();
                                    m_rd.SetClipRect(graphRectF);

                                    if (YAxis.m_minorGrid != null && YAxis.m_minorGrid.m_bVisible == true && YAxis.m_bCustomTicksEnabled == false)
                                    {
                                        // The minor grid draw data in JQ is built from WAC only
                                        // when JQ is null, and is drawn from the stored data on
                                        // later passes.
                                        if (YAxis.JQ == null)
                                        {
                                            m_rd.MakeLineDrawData(ref YAxis.JQ, CreateGridLinePoints(YAxis.WAC, false, YAxis.m_minorGrid), true, 1, LinePattern.Solid, 1, LineAntialias.Disabled, YAxis.m_minorGrid.m_color.ToArgb(), LineJointMitering.Straight, true, false);
                                        }
                                        m_rd.DrawWithDrawData(YAxis.JQ);
                                    }
                                    if (YAxis.m_majorGrid != null && YAxis.m_majorGrid.m_bVisible == true)
                                    {
                                        // The major grid draw data in KQ is built once, in the
                                        // same way. Custom ticks give each line its own colour
                                        // from ENE, based on the tick colours and flags; otherwise
                                        // one grid colour is used.
                                        if (YAxis.KQ == null)
                                        {
                                            if (YAxis.m_bCustomTicksEnabled == true)
                                            {
                                                int[] axisColors = YAxis.ENE(pointsToDraw, aiCustomTickColors, abCustomTickFlags, m_viewXY, m_iYAxisDrawHeight, m_iXAxisDrawWidth, YAxis.m_majorGrid);
                                                m_rd.MakeLineDrawData(CreateGridLinePoints(pointsToDraw, false, YAxis.m_majorGrid), true, 1, LinePattern.Solid, 1, LineAntialias.Disabled, 0, LineJointMitering.Straight, true, false, axisColors, ref YAxis.KQ);
                                            }
                                            else
                                            {
                                                m_rd.MakeLineDrawData(ref YAxis.KQ, CreateGridLinePoints(pointsToDraw, false, YAxis.m_majorGrid), true, 1, LinePattern.Solid, 1, LineAntialias.Disabled, YAxis.m_majorGrid.m_color.ToArgb(), LineJointMitering.Straight, true, false);
                                            }
                                        }
                                        m_rd.DrawWithDrawData(YAxis.KQ);
                                    }

                                    m_rd.SetClipRect(rectClip);
                                }

                                if (bDraw == true)
                                {
                                    //***Draw label***
                                    iTextPosition = iPosition;
                                    // iTextPosition restarts from iPosition. The alignment step
                                    // below adds back what was subtracted earlier, to find the
                                    // axis line rectangle and the left edge of the arrows.
                                    float fArrowLeft = 0f;
                                    RectangleF iAreaAxisLinePalette = new RectangleF();
                                    if (YAxis.m_enumAlignment == AlignmentHorizontal.Left)
                                    {
                                        // For Left alignment, with iPosition 797 and thickness 3,
                                        // iTextPosition becomes 800. The line rectangle then spans
                                        // 797 to 800, and the arrows end at 800.
                                        iTextPosition += (int)(YAxis.m_dAxisThickness);
                                        iAreaAxisLinePalette.X = iTextPosition - (int)YAxis.m_dAxisThickness;
                                        fArrowLeft = iTextPosition - YAxis.m_scaleNib.m_size.m_fWidth;
                                    }
                                    else if (YAxis.m_enumAlignment == AlignmentHorizontal.Center)
                                    {
                                        iTextPosition += (int)(YAxis.m_dAxisThickness / 2);
                                        iAreaAxisLinePalette.X = iTextPosition - ((float)YAxis.m_dAxisThickness / 2);
                                        fArrowLeft = iTextPosition - (YAxis.m_scaleNib.m_size.m_fWidth / 2);
                                    }
                                    else if (YAxis.m_enumAlignment == AlignmentHorizontal.Right)
                                    {
                                        iAreaAxisLinePalette.X = iTextPosition;
                                        fArrowLeft = iTextPosition;
                                    }
                                    iAreaAxisLinePalette.Width = (float)YAxis.m_dAxisThickness;

                                    iAreaAxisLinePalette.Y = fGraphSegTop;
                                    iAreaAxisLinePalette.Height = fGraphSegmentHeight;
                                    // The axis line rectangle is stored on the axis as EZB, with
                                    // the segment as its vertical extent.
                                    YAxis.EZB = iAreaAxisLinePalette;

                                    // The palette is used only when the axis enables it and its
                                    // palette has at least one step.
                                    int iPaletteStepsCount = 0;
                                    if (YAxis.YZB != null && YAxis.YZB.m_palette != null && YAxis.YZB.m_palette.m_listSteps != null)
                                        iPaletteStepsCount = YAxis.YZB.m_palette.m_listSteps.Count;

                                    var bUseGradientPalette = YAxis.m_bUsePalette == true && iPaletteStepsCount > 0;

                                    if (bUseGradientPalette)
                                    {
                                        // The effect is loaded with the largest step count found
                                        // before the loop. If it cannot be loaded, continue skips
                                        // the rest of this axis (ticks, arrows, titles and mini
                                        // scale), and the next axis is processed.
                                        m_rd.CurrentEffectSet(m_rd.LoadEffect(EffectFlags.Palette, iRequiredNumberOfStepsInAnyPalette));
                                        if (!m_rd.CurrentEffectLoaded()) continue;
                                        m_rd.CurrentEffectSetTechnique("UIDLine");
                                        SetPaletteEffectParameters(YAxis, YAxis.YZB.m_palette);
                                        m_rd.CurrentEffectBegin();
                                        m_rd.CurrentEffectBeginPass(0);
                                    }

                                    //Scale axis...
                                    m_rd.DrawRect(iAreaAxisLinePalette, YAxis.m_axisColor);

                                    // A highlighted axis gets an inner rectangle inset by one
                                    // pixel on each side. Its colour is the axis colour blended 50
                                    // toward white, or toward the blink colour, and each blinking
                                    // draw advances m_iBlinkCounter.
                                    if (YAxis.IsHighlighted())
                                    {
                                        if (YAxis.m_mouseHighlight == MouseOverHighlight.Simple)
                                        {
                                            m_rd.DrawRect(new RectangleF(iAreaAxisLinePalette.X + 1, iAreaAxisLinePalette.Y + 1, iAreaAxisLinePalette.Width - 2, iAreaAxisLinePalette.Height - 2), ExtensionsClass.CalculateGradient(YAxis.m_axisColor, Color.White, 50));
                                        }
                                        else if (YAxis.m_mouseHighlight == MouseOverHighlight.Blink)
                                        {
                                            m_iBlinkCounter++;
                                            m_rd.DrawRect(new RectangleF(iAreaAxisLinePalette.X + 1, iAreaAxisLinePalette.Y + 1, iAreaAxisLinePalette.Width - 2, iAreaAxisLinePalette.Height - 2), ExtensionsClass.CalculateGradient(YAxis.m_axisColor, m_blinkColor, 50));
                                        }
                                    }

                                    // The pass and the effect are ended only when they were begun,
                                    // and they are ended before the ticks, so only the axis line
                                    // and its highlight use the palette effect.
                                    if (bUseGradientPalette)
                                    {
                                        m_rd.CurrentEffectEndPass();
                                        m_rd.CurrentEffectEnd();
                                    }

                                    //Minor ticks...
                                    if (YAxis.m_minorTickStyle != null && YAxis.WAC != null && YAxis.WAC.Length > 0)
                                    {
                                        // Minor tick draw data in NWB is built once from WAC
                                        // clipped to the segment, and is reused while NWB stays
                                        // set. Custom-tick axes never draw minor ticks.
                                        if (YAxis.m_minorTickStyle.m_bVisible == true && YAxis.m_bCustomTicksEnabled == false)
                                        {
                                            if (YAxis.NWB == null)
                                            {
                                                PointFloat[] minorTicks = ClipPointsToRange(YAxis.WAC, fGraphSegTop, fGraphSegTop + fGraphSegmentHeight);
                                                YAxis.NWB = m_rd.MakeLineDrawData(minorTicks, true, 1, LinePattern.Solid, 1, LineAntialias.Disabled, YAxis.m_minorTickStyle.m_color.ToArgb(), LineJointMitering.Straight, true, false);
                                            }
                                            m_rd.DrawWithDrawData(YAxis.NWB);
                                        }
                                    }

                                    //Major ticks...
                                    if (YAxis.m_majorTickStyle != null)
                                    {
                                        if (pointsLabels != null && pointsLabelsLength > 0 && YAxis.m_majorTickStyle.m_bVisible == true)
                                        {
                                            // Custom major ticks use the per-tick colours that ULE
                                            // filled, and the draw data is written into BAC by
                                            // ref.
                                            if (YAxis.m_bCustomTicksEnabled == true)
                                            {
                                                m_rd.MakeLineDrawData(pointsToDraw, true, 1, LinePattern.Solid, 1, LineAntialias.Disabled, 0, LineJointMitering.Straight, true, false, aiCustomTickColors, ref YAxis.BAC);
                                            }
                                            else
                                            {
                                                // For automatic ticks, BAC is disposed and rebuilt
                                                // on every draw pass in the single tick colour,
                                                // unlike the grid data, which is kept.
                                                DrawData.DisposeAndNull(ref YAxis.BAC);
                                                YAxis.BAC = m_rd.MakeLineDrawData(pointsToDraw, true, 1, LinePattern.Solid, 1, LineAntialias.Disabled, YAxis.m_majorTickStyle.m_color.ToArgb(), LineJointMitering.Straight, true, false);
                                            }
                                            m_rd.DrawWithDrawData(YAxis.BAC);
                                        }
                                    }

                                    // Two arrow rectangles are placed at the top and bottom of
                                    // HZB, each the size of the scale nib. GZB takes the top one
                                    // and FZB the bottom one, swapped when the axis is reversed.
                                    if (arrowsVisible)
                                    {
                                        //Arrows
                                        RectangleF arrowRect1, arrowRect2 = new RectangleF();
                                        arrowRect1 = new RectangleF(fArrowLeft, YAxis.HZB.Y, YAxis.m_scaleNib.m_size.Width, YAxis.m_scaleNib.m_size.Height);
                                        arrowRect2 = new RectangleF(fArrowLeft, YAxis.HZB.Y + YAxis.HZB.Height - YAxis.m_scaleNib.m_size.Height, YAxis.m_scaleNib.m_size.Width, YAxis.m_scaleNib.m_size.Height);

                                        if (YAxis.m_bReversed == true)
                                            YAxis.GZB = arrowRect2;
                                        else
                                            YAxis.GZB = arrowRect1;
                                        m_rd.DrawRect(YAxis.GZB, YAxis.m_scaleNib.m_color);

                                        // Each arrow is an outer rectangle in the nib colour plus
                                        // an inner rectangle inset by one pixel. The inner one is
                                        // darkened 50 toward black, unless KVB or PP matches that
                                        // arrow's value, in which case the highlight mode lightens
                                        // it or blends it toward the blink colour.
                                        Color rectColor = ExtensionsClass.CalculateGradient(YAxis.m_scaleNib.m_color, Color.Black, 50);
                                        if ((YAxis.KVB == AxisXYBase.TL.H || YAxis.PP == AxisXYBase.RL.H))
                                        {
                                            if (YAxis.m_mouseHighlight == MouseOverHighlight.Simple)
                                            {
                                                rectColor = ExtensionsClass.CalculateGradient(YAxis.m_scaleNib.m_color, Color.White, 50);
                                            }
                                            else if (YAxis.m_mouseHighlight == MouseOverHighlight.Blink)
                                            {
                                                m_iBlinkCounter++;
                                                rectColor = ExtensionsClass.CalculateGradient(YAxis.m_scaleNib.m_color, m_blinkColor, 50);
                                            }
                                        }

                                        m_rd.DrawRect(new RectangleF(YAxis.GZB.X + 1, YAxis.GZB.Y + 1, YAxis.GZB.Width - 2, YAxis.GZB.Height - 2), rectColor);

                                        if (YAxis.m_bReversed == true)
                                            YAxis.FZB = arrowRect1;
                                        else
                                            YAxis.FZB = arrowRect2;
                                        m_rd.DrawRect(YAxis.FZB, YAxis.m_scaleNib.m_color);

                                        // The colour is reset to the darkened default before the
                                        // second arrow is checked, so the first arrow's highlight
                                        // does not carry over.
                                        rectColor = ExtensionsClass.CalculateGradient(YAxis.m_scaleNib.m_color, Color.Black, 50);

                                        if ((YAxis.KVB == AxisXYBase.TL.F || YAxis.PP == AxisXYBase.RL.F))
                                        {
                                            if (YAxis.m_mouseHighlight == MouseOverHighlight.Simple)
                                            {
                                                rectColor = ExtensionsClass.CalculateGradient(YAxis.m_scaleNib.m_color, Color.White, 50);
                                            }
                                            else if (YAxis.m_mouseHighlight == MouseOverHighlight.Blink)
                                            {
                                                m_iBlinkCounter++;
                                                rectColor = ExtensionsClass.CalculateGradient(YAxis.m_scaleNib.m_color, m_blinkColor, 50);
                                            }
                                        }

                                        m_rd.DrawRect(new RectangleF(YAxis.FZB.X + 1, YAxis.FZB.Y + 1, YAxis.FZB.Width - 2, YAxis.FZB.Height - 2), rectColor);

                                    }

                                    // The title rectangle is cleared on every draw, so a hidden
                                    // title leaves no rectangle from an earlier frame.
                                    if (YAxis.m_title != null)
                                    {
                                        YAxis.m_title.m_rectDraw = Rectangle.Empty;
                                    }

                                    if (YAxis.m_title != null && YAxis.m_title.m_bVisible == true)
                                    {
                                        // The configured distance is saved because autoplacement
                                        // sets it to 0 for the duration of CreateAxisTitleItem.
                                        int iNewTitlePosition = iPosition, distFromAxis = YAxis.m_title.m_iDistanceFromAxis;
                                        if (bYAxisTitleAutoplacement == true)
                                        {
                                            YAxisTitleAlignmentHorizontal alignHor = YAxis.m_title.m_enumHorizAlign;
                                            int majorTickLength = 0;
                                            if (YAxis.m_majorTickStyle != null && YAxis.m_majorTickStyle.m_bVisible == true)
                                            {
                                                majorTickLength = YAxis.m_majorTickStyle.m_iLineLength;
                                            }

                                            int customTickAdd = 0;
                                            if (YAxis.m_bCustomTicksEnabled)
                                            {
                                                customTickAdd = YAxis.DJE();
                                                if (majorTickLength < customTickAdd)
                                                    majorTickLength = customTickAdd;
                                            }

                                            // With autoplacement, the title moves past ticks and
                                            // labels. For example, tick 6, gap 4 and AWB 30 give
                                            // 40, so a Left title goes to iPosition - 40 and a
                                            // Right title to iPosition + 40. The custom tick
                                            // length from DJE replaces the tick length when it is
                                            // larger.
                                            int totalSpace = (int)(majorTickLength + YAxis.m_fLabelTickGap);

                                            if (YAxis.m_bLabelsVisible)
                                            {
                                                totalSpace += (int)YAxis.AWB;
                                            }

                                            if (alignHor == YAxisTitleAlignmentHorizontal.Right)
                                            {
                                                iNewTitlePosition += (totalSpace);
                                            }
                                            else if (alignHor == YAxisTitleAlignmentHorizontal.Left)
                                            {
                                                iNewTitlePosition -= (totalSpace);
                                            }
                                            YAxis.m_title.m_iDistanceFromAxis = 0;
                                        }
                                        BatchTextDrawItem ad = CreateAxisTitleItem(YAxis, YAxis.m_title, iNewTitlePosition, fGraphSegTop, fGraphSegTop + fGraphSegmentHeight, ref titleDrawItems, ref axisTitlesDrawItems);
                                        // Restores the configured distance after the item is
                                        // created, so autoplacement never changes the value the
                                        // user set.
                                        YAxis.m_title.m_iDistanceFromAxis = distFromAxis;

                                        PointFloat titleCenter = GetTitleCenter(ad, m_measureTextSize);
                                        // The title text size is measured only while ICB is empty
                                        // and is reused afterwards.
                                        if (YAxis.m_title.ICB == RectangleF.Empty) YAxis.m_title.ICB = m_measureTextSize(YAxis.m_title.m_strTitleText, YAxis.m_title.m_font);
                                        RectangleF iPositionPoint = new RectangleF(titleCenter.X - (YAxis.m_title.ICB.Width / 2), titleCenter.Y - (YAxis.m_title.ICB.Height / 2), YAxis.m_title.ICB.Width, YAxis.m_title.ICB.Height);
                                        // The rectangle centred on the title is stored with its
                                        // coordinates truncated to whole pixels, and the same
                                        // float rectangle receives the fill and border.
                                        YAxis.m_title.m_rectDraw = new Rectangle(new Point((int)iPositionPoint.Location.X, (int)iPositionPoint.Location.Y), new Size((int)iPositionPoint.Size.Width, (int)iPositionPoint.Size.Height));
                                        DrawButtonBackground(iPositionPoint, new PointFloat(0.5f, 0.5f), YAxis.m_title.m_fill, false,
                                            RectangleF.Empty, YAxis.m_title.m_dAngle,
                                            YAxis.m_title.m_border.m_style, YAxis.m_title.m_border.m_fWidth,
                                            YAxis.m_title.m_border.m_color1, YAxis.m_title.m_border.m_color2, false);

                                        // When the title is the object in m_viewXY.FS.Item and its
                                        // highlight is not None, the queued text item takes the
                                        // highlight colour. The item is already in the batch, so
                                        // the change is picked up when the batch is drawn.
                                        if (YAxis.m_title == m_viewXY.FS.Item && YAxis.m_title.m_mouseHighlight != MouseOverHighlight.None)
                                        {
                                            ad.m_color = GetTitleHighlightColor(YAxis.m_title);
                                        }
                                    }

                                    if (YAxis.m_units != null)
                                    {
                                        YAxis.m_units.m_rectDraw = Rectangle.Empty;
                                    }

                                    if (YAxis.m_units != null && YAxis.m_units.m_bVisible == true)
                                    {
                                        // Units follow the same steps as the title, except that
                                        // autoplacement ignores the custom tick length from DJE.
                                        int iNewUnitsPosition = iPosition, distFromAxis = YAxis.m_units.m_iDistanceFromAxis;
                                        if (bYAxisTitleAutoplacement == true)
                                        {
                                            YAxisTitleAlignmentHorizontal alignHor = YAxis.m_units.m_enumHorizAlign;
                                            int majorTickLength = 0;
                                            if (YAxis.m_majorTickStyle != null && YAxis.m_majorTickStyle.m_bVisible == true)
                                                majorTickLength = YAxis.m_majorTickStyle.m_iLineLength;
                                            int totalSpace = (int)(majorTickLength + YAxis.m_fLabelTickGap);
                                            if (YAxis.m_bLabelsVisible)
                                                totalSpace += (int)YAxis.AWB;
                                            if (alignHor == YAxisTitleAlignmentHorizontal.Left)
                                            {
                                                iNewUnitsPosition -= (totalSpace);
                                            }
                                            else if (alignHor == YAxisTitleAlignmentHorizontal.Right)
                                            {
                                                iNewUnitsPosition += (totalSpace);
                                            }
                                            YAxis.m_units.m_iDistanceFromAxis = 0;
                                        }
                                        BatchTextDrawItem ae = CreateAxisTitleItem(YAxis, YAxis.m_units, iNewUnitsPosition, fGraphSegTop, fGraphSegTop + fGraphSegmentHeight, ref titleDrawItems, ref axisTitlesDrawItems);
                                        YAxis.m_units.m_iDistanceFromAxis = distFromAxis;

                                        if (YAxis.m_units.ICB == RectangleF.Empty) YAxis.m_units.ICB = m_measureTextSize(YAxis.m_units.m_strTitleText, YAxis.m_units.m_font);

                                        PointFloat unitsCenter = GetTitleCenter(ae, m_measureTextSize);
                                        RectangleF iPositionPoint = new RectangleF(unitsCenter.X - (YAxis.m_units.ICB.Width / 2), unitsCenter.Y - (YAxis.m_units.ICB.Height / 2), YAxis.m_units.ICB.Width, YAxis.m_units.ICB.Height);
                                        YAxis.m_units.m_rectDraw = new Rectangle(new Point((int)iPositionPoint.Location.X, (int)iPositionPoint.Location.Y), new Size((int)iPositionPoint.Size.Width, (int)iPositionPoint.Size.Height));
                                        DrawButtonBackground(iPositionPoint, new PointFloat(0.5f, 0.5f), YAxis.m_units.m_fill, false,
                                            RectangleF.Empty, YAxis.m_units.m_dAngle,
                                            YAxis.m_units.m_border.m_style, YAxis.m_units.m_border.m_fWidth,
                                            YAxis.m_units.m_border.m_color1, YAxis.m_units.m_border.m_color2, false);

                                        if (YAxis.m_units == m_viewXY.FS.Item && YAxis.m_units.m_mouseHighlight != MouseOverHighlight.None)
                                        {
                                            ae.m_color = GetTitleHighlightColor(YAxis.m_units);
                                        }
                                    }
                                }

                                //Mini Scale..
                                if (YAxis.m_miniScale != null && bDraw && YAxis.m_miniScale.m_bVisible == true)
                                {
                                    // Mini scales are drawn without clipping, and the clip is
                                    // restored after each one.
                                    var rectClip = m_rd.GetClipRect();
                                    m_rd.SetClipRect(Rectangle.Empty); //don't clip mini scales..
                                    var iYAxisDuplicateAlignIndex = 0;
                                    var iYAxisDuplicateAlignNumberOfAllOccurence = 0;
                                    var xGridOffset = 0;
                                    var yGridOffset = 0;

                                    // In the layered layout, counts the other axes whose mini
                                    // scale has the same horizontal and vertical alignment, and
                                    // finds this axis's index in the full axis list so that scales
                                    // sharing a corner can be spread out.
                                    if (eYAxesLayout == YAxesLayout.Layered)
                                    {
                                        for (int iDuplicateAlignDetect = m_viewXY.m_listYAxes != null ? m_viewXY.m_listYAxes.Count : 0, iAxis = 0; iAxis < iDuplicateAlignDetect; iAxis++)
                                        {
                                            if (m_viewXY.m_listYAxes[iAxis] != YAxis)
                                            {
                                                if (
                                                   (m_viewXY.m_listYAxes[iAxis].m_miniScale.m_enumHorizAlign == YAxis.m_miniScale.m_enumHorizAlign) &&
                                                   (m_viewXY.m_listYAxes[iAxis].m_miniScale.m_enumVertAlign == YAxis.m_miniScale.m_enumVertAlign)
                                                   )
                                                {
                                                    iYAxisDuplicateAlignNumberOfAllOccurence++;
                                                }
                                            }
                                            else
                                            {
                                                iYAxisDuplicateAlignIndex = iAxis;
                                            }
                                        }
                                    }
                                    if (iYAxisDuplicateAlignNumberOfAllOccurence > 0)
                                    {
                                        if (YAxis.m_miniScale.m_enumHorizAlign == AlignmentHorizontal.Left)
                                        {
                                            // Left: each scale moves right by its index times
                                            // twice the preferred width. For example, with width
                                            // 20, index 2 gives 80.
                                            xGridOffset = (iYAxisDuplicateAlignIndex) * (YAxis.m_miniScale.m_preferredSize.Width * 2);
                                        }
                                        else if (YAxis.m_miniScale.m_enumHorizAlign == AlignmentHorizontal.Center)
                                        {
                                            // Center, width 20, two other matches (three in all):
                                            // the offsets are -60 + index * 40 + 20. So index 0
                                            // gives -40, index 1 gives 0 and index 2 gives 40,
                                            // centred around the anchor.
                                            xGridOffset = (0 - (iYAxisDuplicateAlignNumberOfAllOccurence + 1) * (YAxis.m_miniScale.m_preferredSize.Width * 2)) / 2 +
                                                           iYAxisDuplicateAlignIndex * (YAxis.m_miniScale.m_preferredSize.Width * 2) +
                                                           YAxis.m_miniScale.m_preferredSize.Width;
                                        }
                                        else if (YAxis.m_miniScale.m_enumHorizAlign == AlignmentHorizontal.Right)
                                        {
                                            // Right, width 20, two matches: index 2 gives 80 - 80
                                            // = 0 and index 0 gives -80, so scales at lower list
                                            // indices extend leftward.
                                            xGridOffset = iYAxisDuplicateAlignIndex * (YAxis.m_miniScale.m_preferredSize.Width * 2) -
                                                           (iYAxisDuplicateAlignNumberOfAllOccurence) * (YAxis.m_miniScale.m_preferredSize.Width * 2);
                                        }
                                    }
                                    // yGridOffset is never changed from 0, so mini scales are
                                    // spread only horizontally.
                                    DrawMiniScale(YAxis, fGraphSegTop, fGraphSegTop + fGraphSegmentHeight, xGridOffset, yGridOffset, ref miniScaleDrawItems);

                                    m_rd.SetClipRect(rectClip);
                                }
                            }
                        }
                    }
                }

                // Tick labels of all axes are drawn in one batch under whatever clip rectangle is
                // current at this point.
                m_rd.DrawRotatedStringBatch(labelDrawItems, false);
                // IID is called with the label, mini-scale and title lists after the labels are
                // drawn and before the mini scales and titles are drawn.
                m_viewXY.m_autoLabelLocator.IID(labelDrawItems);
                m_viewXY.m_autoLabelLocator.IID(miniScaleDrawItems);
                m_viewXY.m_autoLabelLocator.IID(titleDrawItems);
                RectangleF rectTemporary = m_rd.GetClipRect();
                // Mini-scale and title text is drawn with clipping turned off, and the saved clip
                // is restored afterwards.
                m_rd.SetClipRect(RectangleF.Empty);
                if (miniScaleDrawItems.Count > 0) m_rd.DrawRotatedStringBatch(miniScaleDrawItems, false);
                // QT is emptied on every call and then refilled only with the axis title items
                // gathered in this pass.
                if (m_viewXY.QT != null) m_viewXY.QT.Clear();
                if (titleDrawItems.Count > 0)
                {
                    m_rd.DrawRotatedStringBatch(titleDrawItems, false);
                }
                if (0 < axisTitlesDrawItems.Count)
                {
                    m_viewXY.QT.AddRange(axisTitlesDrawItems);
                }
                m_rd.SetClipRect(rectTemporary);
                // FB is called on each of the four text batches once they have been drawn.
                ExtensionsClass.FB<BatchTextDrawItem>(labelDrawItems);
                ExtensionsClass.FB<BatchTextDrawItem>(titleDrawItems);
                ExtensionsClass.FB<BatchTextDrawItem>(miniScaleDrawItems);
                ExtensionsClass.FB<BatchTextDrawItem>(axisTitlesDrawItems);
            }
            catch (Exception x)
            {
                // Any exception ends drawing of the remaining axes and is reported as a warning
                // with its stack trace. Anything already drawn stays on screen, and a palette
                // effect pass begun for the failing axis is not ended here.
                ReportMessage(MessageSeverity.Warning, MessageType.Unknown, this, x.ToString(), x.StackTrace, false, x);
            }

        }
		#endregion
    }
}
