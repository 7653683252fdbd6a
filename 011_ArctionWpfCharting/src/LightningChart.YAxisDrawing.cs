/*
 * Draws the Y axes of the XY view. One loop visits each visible axis and places its bar
 * horizontally, works out the major and minor tick positions, and collects tick labels, thinning
 * them so they do not overlap. When drawGrids is set, the loop also draws grid strips and grid
 * lines. When calculateSizes is set, it also draws the bar, the ticks, the scale nibs, the title,
 * the units and the mini scale. Tick values, formats, rectangles and line draw data are written
 * back onto each axis's fields, and some of that draw data is reused on later passes. Text from
 * all axes goes into shared batch lists that are drawn once after the loop and passed to the
 * view's auto label locator; any exception becomes a warning message instead of propagating.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.SeriesXY;
using Arction.Wpf.Charting.Views;
using Arction.Wpf.Charting.Views.ViewXY;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using PointF = Arction.RenderingDefinitions.PointFloat;
using Microsoft.Win32;
using Arction.Wpf.Charting.SeriesPolar;


namespace Arction.Wpf.Charting
{
    public sealed partial class LightningChart :
        System.Windows.Controls.ContentControl, System.Windows.IWeakEventListener, IChartNode,IChartNodeInt,
        IDisposable
    {
        // Draws Y axes, optionally even their grid lines and grid strips
        void DrawYAxes(bool calculateSizes, bool drawGrids)
        {
            // Returns without drawing when the renderer, the XY view or its Y-axis list is
            // missing. The try block checks the list again and also stops on an empty list.
            if (m_rd == null)
            {
                return;
            }
            if (m_viewXY == null)
            {
                return;
            }
            if (m_viewXY.m_listYAxes == null)
            {
                return;
            }

            try
            {
                if (m_viewXY.m_listYAxes == null || m_viewXY.m_listYAxes.Count <= 0)
                {
                    return;
                }

                // Plot height is the panel height minus the top and bottom margins. A negative
                // value stops drawing, for example height 100 with margins 60 and 50 gives -10,
                // while exactly zero continues.
                if (this.chartPanelHeight - m_viewXY.m_iMarginBottom - m_viewXY.m_iMarginTop < 0)
                {
                    return;
                }

                // Strips are cleared only on a grid pass, so a pass with drawGrids false leaves
                // the strips of the last grid pass in yAxisGridStrips.
                if (drawGrids)
                {
                    //clear list of grid strips, it will be filled again on this pass
                    yAxisGridStrips.Clear();
                }

                // These two calls, in this order, leave anti-aliasing disabled for the rectangles
                // and lines drawn below.
                m_rd.EnableAntiAlias(true);
                m_rd.EnableAntiAlias(false);



                #region variables for painting labels & ticks

                string strNumberFormat = "";
                string unitPrefix = "";
                int iTickLength = 0;
                int iMinorTickLength = 0;
                // calculated X coordinate of the label for current tick
                int iTickX2 = 0;
                int iTickStartX = 0;
                int iTickEndX = 0;
                int iMinorTickStartX = 0;
                int iMinorTickEndX = 0;
                string labelsTimeStampFormat = "";
                bool[] customTickFlags = null;
                double[] customScreenTickValues = null;
                int[] customTickColors = null;
                double dExternalTickLength = 0;

                // Tick labels of every axis are gathered here, drawn in one batch after the axis
                // loop, and then handed to the auto label locator.
                var labelsBatchDrawData = new List<BatchTextDrawItem>();

                // DrawTextExternal receives relativeUnitDrawItems and nearAxisLabels for titles
                // and units, and RenderYAxisMiniScale receives externalLabelsBatchDrawData. All
                // three lists are used after the loop.
                List<BatchTextDrawItem> relativeUnitDrawItems = new List<BatchTextDrawItem>();
                List<BatchTextDrawItem> externalLabelsBatchDrawData = new List<BatchTextDrawItem>();
                List<BatchTextDrawItem> nearAxisLabels = new List<BatchTextDrawItem>();


                #endregion



                // max_palette_size is the largest step-data count over all palette axes, so the
                // one effect loaded per axis below has room for any of them. has_palette_defined
                // is set here, but it is recomputed per axis before it is used.
                bool has_palette_defined = false;
                int max_palette_size = 0;
                #region Compile effect for axis palettes
                if (m_viewXY.m_listYAxes != null) //y-axes
                {
                    foreach (var yax in m_viewXY.m_listYAxes)
                    {
                        if (yax.m_bUsePalette && yax.cjmay != null && yax.cjmay.m_palette != null)
                        {
                            //axis palette
                            if ((yax.cjmay.m_palette.m_listSteps == null ? 0 : yax.cjmay.m_palette.m_listSteps.Count) > 0)
                            {
                                var pal = yax.cjmay.m_palette;
                                // When the step list and its resolved data differ in length,
                                // ResolvePaletteDataStructures runs before the data count is read,
                                // so the maximum comes from up-to-date data.
                                if (pal.m_listSteps.Count != pal.listStepsData.Count)
                                {
                                    pal.ResolvePaletteDataStructures();
                                }
                                if (max_palette_size < pal.listStepsData.Count)
                                {
                                    max_palette_size = pal.listStepsData.Count; //We're defining using maximum size of segments for effect, this is because effect data structures do not support variable length arrays
                                }
                                has_palette_defined = true;
                            }
                        }
                    }
                }
                #endregion
                // Without an axis layout these defaults apply: no grid strips, manual placement,
                // layered axes, grid axis index 0 and no title autoplacement.
                AxisLayout axisLayout = m_viewXY.m_axisLayout;
                XYAxisGridStrips XYaxisGridStrips = XYAxisGridStrips.None;
                YAxisAutoPlacement YAxisAutoPlacement = YAxisAutoPlacement.Off;
                YAxesLayout YAxesLayout = YAxesLayout.Layered;
                int YGridAxisIndex = 0;
                bool YAxisTitleAutoplacement = false;
                if (axisLayout != null)
                {
                    XYaxisGridStrips = axisLayout.m_axisGridStrips;
                    YAxisAutoPlacement = axisLayout.m_YAxisAutoPlacement;
                    YAxesLayout = axisLayout.m_YAxesLayout;
                    YGridAxisIndex = axisLayout.m_iYGridAxisIndex;
                    YAxisTitleAutoplacement = axisLayout.m_bYAxisTitleAutoplacement;
                }



                //draw all yaxes
                for (int index = 0; index < yAxesCount; index++)
                {
                    // Null or hidden axes are skipped before anything is read from or written to
                    // them.
                    AxisY axis = YAxes[index];
                    if (axis == null || !axis.m_bVisible)
                    {
                        continue;
                    }
                    // The axis' caches (its segment top and height among them) are cleared at the start and the end of
                    // each axis, so that this frame's layout is read, also by the series drawn after the grid pass; the
                    // line and label rectangles drawn below (cjlym, cjmag) stay for the mouse until the next pass.
                    axis.UOB();
                    // On a grid pass an axis is processed only if its major grid is missing or
                    // visible, or if Y grid strips are on. A hidden major grid with strips set to
                    // None or X skips the whole body, minor grid included. A non-grid pass
                    // processes every visible axis.
                    if (!drawGrids || axis.m_majorGrid == null || axis.m_majorGrid.m_bVisible == true || (XYaxisGridStrips != XYAxisGridStrips.None && XYaxisGridStrips != XYAxisGridStrips.X))
                    {
                        if (axis != null)
                        {
                            axis.updatePrimaryPlacement(m_viewXY);
                        }

                        // isUsed later decides whether the two scale nibs are drawn and whether
                        // cjlyo and cjlyn are assigned.
                        bool isUsed = axis.m_isUsedOnSecondaryViewport(m_viewXY);
                        labelsTimeStampFormat = axis.m_strLabelsTimeFormat;
                        strNumberFormat = axis.m_strLabelsNumberFormat;
                        iTickLength = 0;
                        iMinorTickLength = 0;
                        // Label color, font and value range are read once per axis and shared by
                        // all of its labels.
                        var tickLabelColor = axis.cjlxd;
                        double axisMinimum = axis.m_dMinimum;
                        double axisMaximum = axis.m_dMaximum;
                        var tickLabelFont = axis.cjlxr;


                        PointF tickLocation = default(PointF);

                        // X starts as the axis reference position. After the alignment shift
                        // below, it is the left edge of the axis bar, from which ticks, labels and
                        // the bar are laid out.
                        int X = 0;
                        if (YAxisAutoPlacement == YAxisAutoPlacement.Off)
                        {
                            // Manual placement maps m_dPositionInPercents across the plot width
                            // between the margins and adds m_iPositionOffset. For example, margins
                            // 50 and 30, panel width 1000, 25 % and offset 0 give 50 + round(0.25
                            // × 920) = 280.
                            X = m_viewXY.m_iMarginLeft + MathRoutines.RoundToInt((axis.m_dPositionInPercents / 100.0f) * ((float)chartPanelWidth - m_viewXY.m_iMarginRight - m_viewXY.m_iMarginLeft)) + axis.m_iPositionOffset;
                        }
                        else
                        {
                            // With auto placement, X comes from listYAxesPosX at the same index as
                            // YAxes, so that array must hold at least yAxesCount entries.
                            X = (int)listYAxesPosX[index];
                        }


                        //X-pos adjust for axis align
                        //align is graphically near the axis line 
                        if (axis.m_enumAlignment == AlignmentHorizontal.Left)
                        {
                            // Left alignment puts the bar to the left of the reference point;
                            // thickness 4 moves X from 100 to 96.
                            X -= (int)axis.m_dAxisThickness;
                        }
                        //align is middle of the axis line 
                        else if (axis.m_enumAlignment == AlignmentHorizontal.Center)
                        {
                            // The cast binds before the division, so a thickness of 3.0 shifts X
                            // by 1, not 1.5.
                            X -= (int)axis.m_dAxisThickness / 2;
                        }

                        // Dirty custom ticks are reformatted before GetTickValues reads them.
                        if (axis.m_bCustomTicksEnabled && axis.m_bCustomTicksDirty)
                        {
                            axis.reformatCustomTicks();
                        }


                        // Without custom ticks this stays null until it is computed or taken from
                        // cjmbr below.
                        double[] majorScreenTickValues = null;
                        
                        if (axis.m_bCustomTicksEnabled)
                        {
                            // GetTickValues also fills customTickFlags, customScreenTickValues,
                            // customTickColors and dExternalTickLength by ref. These are declared
                            // before the axis loop, so an axis that does not call it keeps the
                            // previous axis's values.
                            majorScreenTickValues = axis.GetTickValues(ref customTickFlags, ref customScreenTickValues, ref customTickColors, drawGrids, calculateSizes, ref dExternalTickLength);
                        }


                        #region Draw major ticks
                        // In the major tick geometry, iTickStartX to iTickEndX is the tick line
                        // span and iTickX2 is the label anchor X. cjmag gets its left edge here
                        // and its width, top and height further down.
                        if (axis.m_majorTickStyle != null)
                        {
                            if (axis.m_bCustomTicksEnabled)
                            {
                                // With custom ticks, the tick length is the external length
                                // reported by GetTickValues, truncated to int, instead of the
                                // style's line length.
                                iTickLength = (int)dExternalTickLength;
                            }
                            else
                            {
                                iTickLength = axis.m_majorTickStyle.m_iLineLength;
                            }

                            // A hidden major tick style keeps its alignment for label placement
                            // but contributes zero length.
                            if (!axis.m_majorTickStyle.m_bVisible)
                            {
                                iTickLength = 0;
                            }

                            // Near puts the ticks to the left, ending at the bar's right edge. For
                            // example, X 100, length 5, thickness 2 and gap 3 give start 97, end
                            // 102 and label X 94; cjmag.X is 94, minus cjlxf when labels show.
                            if (axis.m_majorTickStyle.m_enumAlignment == Alignment.Near)
                            {
                                iTickStartX = X - iTickLength + (int)axis.m_dAxisThickness;
                                iTickX2 = iTickStartX - (int)axis.m_dLabelTickGap;
                                iTickEndX = iTickStartX + iTickLength;
                                axis.cjmag.X = iTickX2;
                                if (axis.m_bLabelsVisible)
                                {
                                    axis.cjmag.X -= axis.cjlxf;
                                }
                            }
                            else if (axis.m_majorTickStyle.m_enumAlignment == Alignment.Far)
                            {
                                // Far starts the ticks at X and places the label one gap beyond
                                // the tick end; X 100, length 5 and gap 3 give ticks 100–105 and
                                // label X 108.
                                iTickStartX = X;
                                iTickEndX = X + iTickLength;
                                iTickX2 = iTickEndX + (int)axis.m_dLabelTickGap;
                                axis.cjmag.X = iTickStartX;
                            }
                            else
                            {
                                // center major vertical axis tickmarks
                                iTickStartX = X - iTickLength / 2 + (int)(axis.m_dAxisThickness / 2.0f);
                                // Centered ticks straddle the middle of the bar, and the label
                                // anchor stays at X.
                                iTickEndX = iTickStartX + iTickLength;
                                iTickX2 = X;
                                axis.cjmag.X = iTickStartX;
                            }
                        }
                        else // no tick style
                        {
                            // Without a tick style, iTickLength is still 0 from the reset above,
                            // so the tick span is empty and labels sit on X. cjmag reaches left by
                            // the gap plus cjlxf when labels show.
                            iTickStartX = X;
                            iTickEndX = iTickStartX + iTickLength;
                            iTickX2 = X;
                            axis.cjmag.X = iTickStartX;
                            if (axis.m_bLabelsVisible)
                            {
                                axis.cjmag.X -= (float)(axis.m_dLabelTickGap + axis.cjlxf);
                            }
                        }
                        // The cjmag width covers ticks, gap and cjlxf, but is never less than the
                        // bar thickness; for example 5 + 3 + 40 = 48 against thickness 2 gives 48.
                        if (axis.m_bLabelsVisible)
                        {
                            axis.cjmag.Width = (float)Math.Max(iTickLength + axis.m_dLabelTickGap + axis.cjlxf, axis.m_dAxisThickness);
                        }
                        else
                        {
                            axis.cjmag.Width = (float)Math.Max(iTickLength, axis.m_dAxisThickness);
                        }
                        tickLocation.X = iTickX2;

                        #endregion

                        // update minor tick horizontal positions
                        #region Minor tick positions
                        if (axis.m_minorTickStyle != null)
                        {
                            // Minor tick spans use the same three alignments as major ticks, with
                            // the minor style's length even when that style is hidden. With no
                            // minor style, start and end keep the previous axis's values, because
                            // they are declared before the loop.
                            iMinorTickLength = axis.m_minorTickStyle.m_iLineLength;

                            if (axis.m_minorTickStyle.m_enumAlignment == Alignment.Near)
                            {
                                iMinorTickStartX = X - iMinorTickLength + (int)axis.m_dAxisThickness;
                                iMinorTickEndX = iMinorTickStartX + iMinorTickLength;
                            }
                            else if (axis.m_minorTickStyle.m_enumAlignment == Alignment.Far)
                            {
                                iMinorTickStartX = X;
                                iMinorTickEndX = iMinorTickStartX + iMinorTickLength;
                            }
                            else
                            {
                                // center minor vertical axis tickmarks
                                iMinorTickStartX = X - iMinorTickLength / 2 + (int)(axis.m_dAxisThickness / 2.0f);
                                iMinorTickEndX = iMinorTickStartX + iMinorTickLength;
                            }
                        }
                        #endregion


                        bool logarithmic = axis.m_scaleType == ScaleType.Logarithmic;
                        float axisSegTop = 0;
                        float axisSegHeight = 0;
                        // The axis reports the top and height of its graph segment, which set the
                        // vertical extent of the ticks, the bar and cjmag.
                        axis.GetGraphSegmentTopAndHeight(out axisSegTop, out axisSegHeight);


                        // A segment under 1 pixel high ends this axis here, which also skips
                        // InvalidateLayoutCaches at the end of the loop body.
                        if (axisSegHeight < 1F)
                        { //make sure axis is valid before advancing drawing routine
                            continue;
                        }


                        // Negative cjlxf or cjlwo means unset. cjlwo is then computed by
                        // calculateTickElementHeightRelativeLinePosition, and cjlxf, if still
                        // unset, takes the same value.
                        if (axis.cjlxf < 0 || axis.cjlwo < 0)
                        {
                            axis.cjlwo = (int)axis.calculateTickElementHeightRelativeLinePosition(true);
                        }
                        if (axis.cjlxf < 0)
                        {
                            axis.cjlxf = axis.cjlwo;
                        }

                        // With no tick values in cjmbr, they are computed from the segment height,
                        // which also updates the number format, time format and unit prefix by
                        // ref. This result replaces any values from GetTickValues.
                        if (axis.cjmbr == null)
                        {
                            majorScreenTickValues = axis.calculateAxisTickMarksBounds(axisSegHeight, ref strNumberFormat, ref labelsTimeStampFormat, ref unitPrefix, stringSizePredictor);
                        }
                        else if (!axis.m_bCustomTicksEnabled)
                        {
                            //reuse the tick data of the previous pass
                            majorScreenTickValues = axis.cjmbr;
                            labelsTimeStampFormat = axis.cjmbu;
                            strNumberFormat = axis.cjmbt;
                            unitPrefix = axis.cjmbs;
                        }


                        // The tick values and formats of this pass are written to cjlwt, cjlwv and
                        // cjlww. With custom ticks and cjmbr already set, these are the
                        // GetTickValues result with the axis's own formats.
                        axis.cjlwt = majorScreenTickValues;
                        axis.cjlwv = labelsTimeStampFormat;
                        axis.cjlww = strNumberFormat;

                        // A null tick array means zero ticks, so this axis gets no tick lines and
                        // no regular labels.
                        int tickCount = 0;
                        if (majorScreenTickValues != null)
                        {
                            tickCount = majorScreenTickValues.Length;
                        }

                        // The array holds two points per tick, the start and end of its line,
                        // filled in tick order.
                        PointF[] linePoints = new PointF[tickCount * 2];
                        int linePointIndex = 0;




                        // textRectangle is passed by ref to every label item created below and to
                        // the extremum label helpers.
                        RectangleRD textRectangle = RectangleRD.Empty;
                        axis.cjmag.Y = axisSegTop;
                        axis.cjmag.Height = axisSegHeight;
                        double value;
                        // hasCustomTicks is true only for custom ticks without division reduction;
                        // those labels skip the overlap test.
                        bool hasCustomTicks = axis.m_bCustomTicksEnabled && axis.m_bDivisionReduction == false;
                        int labelsWidth = 0;
                        int labelsHeight = 0;
                        int sunMajor = 0;
                        // calculateSparsation returns the label step divisionScale and reports the
                        // label width and height used by the overlap test.
                        int divisionScale = calculateSparsation(axis, axis.m_dMinimum, axis.m_dMaximum, strNumberFormat, labelsTimeStampFormat, majorScreenTickValues, tickCount, tickLabelFont, stringSizePredictor, axisSegHeight, ref labelsWidth, ref labelsHeight);
                        // prev holds the Y of the last drawn custom-tick label. int.MaxValue means
                        // none has been drawn yet, so the first non-empty custom-tick label is
                        // drawn.
                        int prev = int.MaxValue;
                        int maxLabelsWidth = -1;
                        // Every tick gets its line points, but only ticks inside the range can get
                        // labels.
                        for (int i = 0; i < tickCount; i++)// calculate tick line points and labels at tick locations
                        {
                            value = majorScreenTickValues[i];
                            // calculateLinePoints_axis_ticks fills linePoints at linePointIndex
                            // and the slot after it for tick i; it also receives
                            // customScreenTickValues and the segment bounds.
                            calculateLinePoints_axis_ticks(iTickStartX, iTickEndX, customScreenTickValues, axis, axisSegTop, axisSegHeight, linePoints, linePointIndex, value, i);

                            // Labels are built only on a size pass with labels visible, and only
                            // for values within [m_dMinimum, m_dMaximum]. A tick just outside the
                            // range still gets its line points.
                            if ((calculateSizes && axis.m_bLabelsVisible) && (axis.m_dMinimum <= value && (value <= axis.m_dMaximum)))
                            {

                                // sunMajor counts in-range ticks whether or not their labels
                                // survive the thinning below.
                                sunMajor++;


                                // generate labels
                                string tickLabelText = axis.getCustomLabelText(value);
                                // Custom label text takes precedence. An empty or null one falls
                                // back to formatting the value with the current time and number
                                // formats.
                                if (string.IsNullOrEmpty(tickLabelText))
                                {
                                    tickLabelText = axis.FormatAxisValue(value, labelsTimeStampFormat, strNumberFormat, true);
                                }
                                // The label's Y is the rounded Y of the tick's first line point.
                                tickLocation.Y = MathRoutines.RoundToInt(linePoints[linePointIndex].Y);


                                bool draw = false;




                                //label will not be drawn if intersected by previous.
                                if (string.IsNullOrEmpty(tickLabelText) == false)
                                {
                                    if (axis.m_bCustomTicksEnabled)
                                    {
                                        if (hasCustomTicks || prev == int.MaxValue)
                                        {
                                            draw = true;
                                        }
                                        else if (axis.m_bReversed)
                                        {
                                            // On a reversed axis the next label must start lower
                                            // than the previous one by more than the label height.
                                            // For example, with prev 100 and height 14, a label at
                                            // Y 120 is drawn (100 < 106) but one at 110 is not.
                                            if (prev < tickLocation.Y - labelsHeight)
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

                                            // Otherwise the next label must lie higher by more
                                            // than its height: with prev 200 and height 14, a
                                            // label at Y 180 is drawn (194 < 200) but one at 190
                                            // is not.
                                            if (tickLocation.Y + labelsHeight < prev)
                                            {
                                                draw = true;
                                            }
                                            else
                                            {
                                                draw = false;
                                            }
                                        }
                                        // prev moves only when a label is drawn, so spacing is
                                        // measured to the last visible label rather than the last
                                        // tick.
                                        if (draw)
                                        {
                                            prev = (int)tickLocation.Y;
                                        }
                                    }
                                    else if (hasCustomTicks || i % divisionScale == 0 || (i == tickCount - 1 && divisionScale == 1))
                                    {
                                        // Regular ticks are thinned by index: with divisionScale
                                        // 3, ticks 0, 3, 6 and so on get labels; with 1, every
                                        // tick does.
                                        draw = true;
                                    }



                                    if (draw)
                                    {

                                        // Horizontal text alignment follows the major tick
                                        // alignment, or Center without a tick style; vertical
                                        // alignment is Far.
                                        Alignment alignment = Alignment.Center;

                                        if (axis.m_majorTickStyle != null)
                                        {
                                            alignment = axis.m_majorTickStyle.m_enumAlignment;//y tick default
                                        }

                                        // maxLabelsWidth counts the characters of the longest
                                        // label text, not pixels.
                                        if (maxLabelsWidth < tickLabelText.Length)
                                        {
                                            maxLabelsWidth = tickLabelText.Length;
                                        }



                                        labelsBatchDrawData.Add(
                                           new BatchTextDrawItem(
                                           tickLocation,
                                           null
                                           , tickLabelText, tickLocation, tickLabelFont, tickLabelColor, alignment, Alignment.Far
                                           , axis.m_dLabelsAngle, ref textRectangle));
                                    }
                                }


                            }
                            // The point index advances for every tick, labelled or not, so it
                            // stays paired with i.
                            linePointIndex += 2;
                        }

                        // A threshold of -1 puts no limit on end point labels. Otherwise they are
                        // allowed only when fewer in-range ticks than the threshold were found;
                        // threshold 3 with 2 ticks allows them.
                        bool drawExternalLabelForEndPoints = axis.m_iEndPointMajorTickThreshold > -1 ? sunMajor < axis.m_iEndPointMajorTickThreshold : true;
                        if (calculateSizes && axis.m_bLabelsVisible && axis.m_bEndPointLabelsVisible && drawExternalLabelForEndPoints)
                        {
                            // A minimum label is tried when no tick was in range or the axis
                            // minimum lies below the first tick. With no in-range ticks the first
                            // test is already true, so the tick array is not read here, even if it
                            // is null.
                            if (sunMajor == 0 || axisMinimum < majorScreenTickValues[0])
                            {
                                // The first item of the shared label list is passed as the
                                // neighbour (-1 and null when the list is empty), and the
                                // comparison tells the helper on which side the candidate must
                                // lie.
                                int indx = labelsBatchDrawData.Count > 0 ? 0 : -1;
                                var prevItem = indx >= 0 ? labelsBatchDrawData[indx] : null;
                                tryGenerateExtremumLabel(axis, axisMinimum, prevItem, indx, (candidate, neighbour) => { return candidate < neighbour; }, labelsBatchDrawData, labelsTimeStampFormat, strNumberFormat, tickLocation, tickLabelFont, tickLabelColor, labelsHeight, ref textRectangle);
                            }

                            // For the maximum, the last collected label is the neighbour and the
                            // comparison is reversed.
                            if (sunMajor == 0 || axisMaximum > majorScreenTickValues[majorScreenTickValues.Length - 1])
                            {
                                int indx = labelsBatchDrawData.Count - 1;
                                var prevItem = indx >= 0 ? labelsBatchDrawData[indx] : null;
                                tryGenerateExtremumLabel(axis, axisMaximum, prevItem, indx, (candidate, neighbour) => { return candidate > neighbour; }, labelsBatchDrawData, labelsTimeStampFormat, strNumberFormat, tickLocation, tickLabelFont, tickLabelColor, labelsHeight, ref textRectangle);
                            }
                        }



                        // cjmbv is reset so that an axis with custom ticks, or without a visible
                        // minor grid or minor ticks, has no minor points.
                        axis.cjmbv = null;

                        double[] radixScreenValues = null;
                        if ((axis.m_minorGrid != null && axis.m_minorGrid.m_bVisible) || (axis.m_minorTickStyle != null && axis.m_minorTickStyle.m_bVisible))
                        {
                            if (!axis.m_bCustomTicksEnabled)
                            {
                                if (!logarithmic)
                                {
                                    // Linear axes derive minor points from the major tick values,
                                    // the range, the minor tick X span and the segment bounds.
                                    axis.cjmbv = GetMinorTickValues(majorScreenTickValues, axis, axis.m_dMinimum, axis.m_dMaximum, 1, 1, iMinorTickStartX, iMinorTickEndX, axisSegTop, axisSegTop + axisSegHeight);
                                }
                                else
                                {
                                    // Logarithmic axes derive them from the major line points with
                                    // m_iMinorDivCount and m_dLogBase, and also return
                                    // radixScreenValues for the log end labels.
                                    axis.cjmbv = GetMinorTickValues2(linePoints, majorScreenTickValues, false, axis.m_iMinorDivCount, iMinorTickStartX, iMinorTickEndX, axisSegTop, axisSegTop + axisSegHeight, axis.m_bReversed, axis.m_dLogBase, axis, out radixScreenValues);
                                }
                            }
                        }
                        // Log end labels are tried on a size pass when minor points exist and end
                        // point labels are on. The shared label list, which also holds labels of
                        // earlier axes, must have no more items than
                        // m_iEndPointMajorTickThreshold.
                        if (calculateSizes == true && logarithmic == true && axis.cjmbv != null && axis.cjmbv.Length != 0 && labelsBatchDrawData.Count <= axis.m_iEndPointMajorTickThreshold && axis.m_bEndPointLabelsVisible)
                        {

                            Alignment alignment = Alignment.Center;

                            if (axis.m_majorTickStyle != null)
                            {
                                alignment = axis.m_majorTickStyle.m_enumAlignment;//y tick default
                            }

                            // spas 2 picks the middle minor point as the reference Y; with 10
                            // minor points that is index 5.
                            int spas = 2;
                            tickLocation.Y = axis.cjmbv[axis.cjmbv.Length / spas].Y;
                            tryToGenExtremeLogLabels(labelsTimeStampFormat, tickLocation, tickLabelFont, tickLabelColor, textRectangle, spas, linePoints, axis.cjmbv, radixScreenValues, labelsBatchDrawData, axis, axis.m_title, alignment, Alignment.Far);
                        }
                        // cap is twice the tick count. It is tested later for the strips and the
                        // tick lines.
                        int cap = linePoints.Length;
                        float top = 0;
                        // The segment is read again into top, which the strip code and r2 use.
                        axis.GetGraphSegmentTopAndHeight(out top, out axisSegHeight);
                        // r2 spans the plot width between axisSegLeft and axisSegRight over this
                        // axis's segment and is cut to the view's plot rectangle. It clips both
                        // the strips and the grid lines.
                        RectangleRD r2 = new RectangleRD(axisSegLeft, top, (float)(chartPanelWidth - axisSegLeft - axisSegRight), axisSegHeight);
                        r2.Intersect(m_viewXY.axisPlotCornerGraphSegRect);



                        //in layered YAxes layout grid strips are drawn for selected YAxis only
                        if (drawGrids == true && (XYaxisGridStrips == XYAxisGridStrips.Both || XYaxisGridStrips == XYAxisGridStrips.Y)
                            && (YAxesLayout == YAxesLayout.Stacked || YAxesLayout == YAxesLayout.Segmented || index == YGridAxisIndex))
                        {
                            // Custom ticks form strips from consecutive pairs, 0–1, 2–3 and so on,
                            // so with an odd count the last tick opens no strip.
                            if (axis.m_bCustomTicksEnabled) //for custom ticks
                            {
                                var tickList = axis.cjlwy;
                                int tlc = tickList.Count;
                                if (tlc > 1)
                                {
                                    //create grid strips from every pair of ticks in the tick list

                                    for (int j = 0; j < tlc; j++)
                                    {
                                        // Both Y values of a pair are rounded results of tgprl on
                                        // the tick value within this segment.
                                        CustomAxisTick ct1 = tickList[j];
                                        float firstScreenVal = MathRoutines.RoundToInt(axis.tgprl(ct1.m_dValue, top, axisSegHeight));
                                        // j advances here and again in the loop header, stepping
                                        // two ticks per strip.
                                        j++;
                                        if (j < tlc)
                                        {
                                            CustomAxisTick ct2 = tickList[j];
                                            float secondScreenVal = MathRoutines.RoundToInt(axis.tgprl(ct2.m_dValue, top, axisSegHeight));

                                            float y1 = 0;
                                            float y2 = 0;
                                            bool drawIt = false;
                                            // A pair whose two values are both among the major
                                            // tick values spans from one to the other; the match
                                            // uses exact double equality.
                                            if (Array.Exists(majorScreenTickValues, (pos) => { return pos == ct1.m_dValue; }) && Array.Exists(majorScreenTickValues, (pos) => { return pos == ct2.m_dValue; }))
                                            {
                                                y1 = firstScreenVal;
                                                y2 = secondScreenVal;
                                                drawIt = true;
                                            }
                                            else if (Array.Exists(majorScreenTickValues, (pos) => { return pos == ct1.m_dValue; }) && !Array.Exists(majorScreenTickValues, (pos) => { return pos == ct2.m_dValue; }))
                                            {
                                                // When only the first tick is a major value, the
                                                // strip runs from it to the axis maximum.
                                                y1 = firstScreenVal;
                                                y2 = MathRoutines.RoundToInt(axis.tgprl(axis.m_dMaximum, top, axisSegHeight));
                                                drawIt = true;
                                            }
                                            else if (!Array.Exists(majorScreenTickValues, (pos) => { return pos == ct1.m_dValue; }) && Array.Exists(majorScreenTickValues, (pos) => { return pos == ct2.m_dValue; }))
                                            {
                                                // When only the second is, the strip runs from the
                                                // axis minimum; a pair with neither gives no strip.
                                                y1 = MathRoutines.RoundToInt(axis.tgprl(axis.m_dMinimum, top, axisSegHeight));
                                                y2 = secondScreenVal;
                                                drawIt = true;
                                            }
                                            if (drawIt)
                                            {
                                                RectangleRD physWorldVertGridStripRC = new RectangleRD();
                                                physWorldVertGridStripRC.X = axisSegLeft;
                                                physWorldVertGridStripRC.Width = chartPanelWidth - axisSegRight - axisSegLeft;

                                                // Strips cover the full plot width and store the
                                                // smaller Y as their top, so reversed axes also get
                                                // positive heights.
                                                physWorldVertGridStripRC.Height = Math.Abs(y1 - y2);
                                                physWorldVertGridStripRC.Y = Math.Min(y1, y2);

                                                yAxisGridStrips.Add(physWorldVertGridStripRC);
                                            }
                                        }
                                    }
                                }
                            }
                            else if (2 < cap)
                            {
                                //for cases when there are two ticks at least: draw every second strip

                                int searchFirstValidIndex = 0;
                                // cjmap is a strip anchor kept on the axis between passes. While
                                // it is zero or near zero, it takes successive tick values,
                                // bounded by the tick count.
                                int guardLimit = majorScreenTickValues.Length;//this is to avoid getting invalid values

                                while ((ChartTools.CalcIsNearZero(axis.cjmap) || axis.cjmap == 0.0) && searchFirstValidIndex < guardLimit)
                                {
                                    axis.cjmap = majorScreenTickValues[searchFirstValidIndex++];
                                }

                                // gridStepCompare is two tick steps, the period of the strip
                                // pattern; ticks 10 apart give 20.
                                double gridStepCompare = (majorScreenTickValues[1] - majorScreenTickValues[0]) * 2;
                                int offsetIter = 0;
                                // If the first tick's phase within that period differs from the
                                // anchor's by more than a quarter step, strips start at the second
                                // tick, so the choice follows the anchor value rather than
                                // whichever tick is first. With step 10 and anchor 30: first tick
                                // 10 gives |10−10| = 0, so start at tick 0; first tick 20 gives
                                // |0−10| = 10 > 2.5, so start at tick 1.
                                if (gridStepCompare / 8.0 < Math.Abs(Math.Abs(majorScreenTickValues[0] % gridStepCompare) - Math.Abs(axis.cjmap % gridStepCompare)))
                                {
                                    //strips start from the second tick
                                    axis.cjmap = majorScreenTickValues[1];
                                    // offsetIter 2 is the line-point index of the second tick.
                                    offsetIter = 2;
                                }
                                else
                                {
                                    // Either way, the anchor moves to the tick where the pattern
                                    // starts and is compared against on the next pass.
                                    axis.cjmap = majorScreenTickValues[0];
                                }




                                // Strip width matches the custom-tick branch: the plot between
                                // axisSegLeft and axisSegRight.
                                RectangleRD physWorldVertGridStripRC = new RectangleRD();
                                physWorldVertGridStripRC.X = axisSegLeft;
                                physWorldVertGridStripRC.Y = axisSegTopEdge;
                                physWorldVertGridStripRC.Width = chartPanelWidth - axisSegRight - axisSegLeft;

                                int i = offsetIter;


                                // This also drops strips collected earlier in this pass, so only
                                // this axis's strips are drawn below.
                                yAxisGridStrips.Clear(); //otherwise it would keep the strips of the previous frame

                                int lineBufCount = linePoints.Length;


                                // The starting rectangle sits at the second tick, so the loop
                                // condition has something to test. true_strip_height is one tick
                                // spacing, the distance between the start points of the first two
                                // ticks.
                                physWorldVertGridStripRC.Y = linePoints[2].Y;
                                float true_strip_height = Math.Abs(linePoints[0].Y - linePoints[2].Y);

                                // yCl is the screen direction in which values grow: -1 (upward)
                                // normally and +1 on reversed axes. It sets the side on which edge
                                // strips are extended by one spacing.
                                float yCl = axis.m_bReversed == true ? 1.0f : -1.0f;
                                // Strips are added while the last one still touches the segment
                                // between top and top + axisSegHeight and i is at most two points
                                // past the buffer.
                                while (top <= physWorldVertGridStripRC.Y + physWorldVertGridStripRC.Height && (axisSegHeight + top >= physWorldVertGridStripRC.Y && i <= lineBufCount + 2))
                                {
                                    float gridStripTop = 0;
                                    float gridStripBottom = 0;

                                    //last hanging strip
                                    gridStripBottom = i < lineBufCount ? linePoints[i].Y : physWorldVertGridStripRC.Y + (physWorldVertGridStripRC.Height + 2f * true_strip_height) * yCl;
                                    // Inside the buffer a strip runs from tick point i−2 to point
                                    // i; at i ≤ 2 or past the buffer, its other edge is one
                                    // spacing away. For example, on a normal axis with ticks at Y
                                    // 300, 250 and 200 (points 0, 2, 4) and offset 0, i 0 gives
                                    // 300–350 below the first tick and i 4 gives 200–250.
                                    gridStripTop = i <= 2 || i > lineBufCount ? gridStripBottom - (true_strip_height) * yCl : linePoints[i - 2].Y;
                                    physWorldVertGridStripRC.Height = Math.Abs(gridStripTop - gridStripBottom);
                                    physWorldVertGridStripRC.Y = Math.Min(gridStripBottom, gridStripTop);

                                    yAxisGridStrips.Add(physWorldVertGridStripRC);
                                    // i moves by two ticks (four points), so strips and gaps
                                    // alternate.
                                    i = i + 4; //skip every second strip
                                }
                            }

                            // All strips are drawn at once under the r2 clip using axis.cjmar, and
                            // the earlier clip is then restored.
                            if (0 < yAxisGridStrips.Count)
                            {
                                var clipRect = m_rd.GetClipRect();
                                m_rd.SetClipRect(r2);
                                var verticalYAxisGridOceansDD = m_rd.MakeRectListDrawData(yAxisGridStrips.ToArray(), axis.cjmar, axis.cjmar, Direction.Horizontal, 0.0f, axis.cjmar);
                                m_rd.DrawWithDrawData(verticalYAxisGridOceansDD);
                                // This draw data is made and disposed within the pass, unlike the
                                // grid line data, which is cached on the axis.
                                DrawData.Dispose(verticalYAxisGridOceansDD);
                                m_rd.SetClipRect(clipRect);
                            }
                        }


                        // The result of reverseMajorLineCoordinates over the segment, not
                        // linePoints itself, feeds both the major grid lines and the major tick
                        // lines.
                        PointF[] reversed = reverseMajorLineCoordinates(linePoints, axisSegTop, axisSegTop + axisSegHeight);


                        //draw grid lines
                        if (drawGrids)
                        {
                            // Grid lines are clipped to r2, and the caller's clip is restored
                            // afterwards.
                            RectangleRD gridClipRect = m_rd.GetClipRect();
                            m_rd.SetClipRect(r2);
                            if (axis.m_minorGrid != null && axis.m_minorGrid.m_bVisible && !axis.m_bCustomTicksEnabled)
                            {
                                // Minor grid draw data is built only when cjkmz is null and is
                                // then reused on later passes until cjkmz is cleared.
                                if (axis.cjkmz == null)
                                {
                                    m_rd.MakeLineDrawData(ref axis.cjkmz, getGridLinePoints(axis.cjmbv, false, axis.m_minorGrid), true, 1f, LinePattern.Solid
                                        , 1, LineAntialias.Disabled, axis.m_minorGrid.cjkkl.ToArgb(), LineJointMitering.Disabled, true, false);
                                }
                                m_rd.DrawWithDrawData(axis.cjkmz);
                            }
                            if (axis.m_majorGrid != null && axis.m_majorGrid.m_bVisible)
                            {
                                // Major grid draw data is cached in cjkna in the same way.
                                if (axis.cjkna == null)
                                {
                                    if (axis.m_bCustomTicksEnabled)
                                    {
                                        // Custom ticks get one color per grid line from tgpsa, so
                                        // the single color argument is 0 and the color array is
                                        // used instead.
                                        int[] gridColors = axis.tgpsa(reversed, customTickColors, customTickFlags, m_viewXY, chartPanelHeight, chartPanelWidth, axis.m_majorGrid);
                                        m_rd.MakeLineDrawData(getGridLinePoints(reversed, false, axis.m_majorGrid), true, 1f, LinePattern.Solid, 1,
                                            LineAntialias.Disabled, 0, LineJointMitering.Disabled, true, false, gridColors, ref axis.cjkna);
                                    }
                                    else
                                    {
                                        m_rd.MakeLineDrawData(ref axis.cjkna, getGridLinePoints(reversed, false, axis.m_majorGrid), true, 1f, LinePattern.Solid, 1,
                                            LineAntialias.Disabled, axis.m_majorGrid.cjkkl.ToArgb(), LineJointMitering.Disabled, true, false);
                                    }
                                }
                                m_rd.DrawWithDrawData(axis.cjkna);
                            }
                            m_rd.SetClipRect(gridClipRect);
                        }


                        //draw axis stub plus draw axis nib, mouse highlight ect..
                        if (calculateSizes)
                        {
                            // The bar's left edge works out to X for every alignment, because X
                            // was already shifted. fX places the scale nibs: right edges flush
                            // with the bar for Left, centers aligned for Center, left edges flush
                            // for Right.
                            int nibStartX = X;
                            RectangleRD nibLocation = new RectangleRD();
                            float fX = 0;

                            if (axis.m_enumAlignment == AlignmentHorizontal.Left)
                            {
                                // For example, with reference 100, thickness 4 and Left alignment,
                                // X is 96, nibStartX is 100, the bar sits at 96 and a scale nib of
                                // width 10 sits at 90.
                                nibStartX += (int)axis.m_dAxisThickness;
                                nibLocation.X = (nibStartX - (int)axis.m_dAxisThickness);
                                fX = (float)(nibStartX - axis.m_scaleNib.m_size.m_dWidth);
                            }
                            else if (axis.m_enumAlignment == AlignmentHorizontal.Center)
                            {
                                nibStartX += (int)axis.m_dAxisThickness / 2;
                                nibLocation.X = nibStartX - (float)axis.m_dAxisThickness / 2f;
                                fX = nibStartX - (float)(axis.m_scaleNib.m_size.m_dWidth / 2.0f);
                            }
                            else if (axis.m_enumAlignment == AlignmentHorizontal.Right)
                            {
                                nibLocation.X = nibStartX;
                                fX = nibStartX;
                            }

                            nibLocation.Width = (float)axis.m_dAxisThickness;
                            nibLocation.Y = axisSegTop;
                            nibLocation.Height = axisSegHeight;

                            // The bar rectangle is stored on the axis as cjlym.
                            axis.cjlym = nibLocation;
                            int paletteStepCount = 0;
                            if (axis.cjmay != null && axis.cjmay.m_palette != null && axis.cjmay.m_palette.m_listSteps != null)
                            {
                                paletteStepCount = axis.cjmay.m_palette.m_listSteps.Count;
                            }
                            // has_palette_defined is recomputed for this axis, replacing the value
                            // from the pre-scan.
                            has_palette_defined = axis.m_bUsePalette && paletteStepCount > 0;
                            if (has_palette_defined)
                            {
                                // The effect is loaded with max_palette_size from the pre-scan. If
                                // it fails to load, the rest of this axis is skipped: bar, ticks,
                                // nibs, title, units, mini scale and InvalidateLayoutCaches.
                                m_rd.CurrentEffectSet(m_rd.LoadEffect(EffectFlags.EffectFlagVariableLgthFls, new int[] { max_palette_size }));
                                if (!m_rd.CurrentEffectLoaded())
                                {
                                    continue;
                                }

                                // Fills are set and the pass begun before the bar is drawn, so the
                                // bar and its highlight go through the palette effect; the pass
                                // ends right after the highlight.
                                m_rd.CurrentEffectSetTechnique("PaletteFillPrimitive");
                                DrawAllColorFills(axis, axis.cjmay.m_palette);
                                m_rd.CurrentEffectBegin();
                                m_rd.CurrentEffectBeginPass(0);
                            }

                            m_rd.DrawRect(nibLocation, axis.cjlxc);

                            if (axis.IsHighlighted())
                            {
                                if (axis.m_mouseHighlight == MouseOverHighlight.Simple)
                                {
                                    // A highlight draws a rectangle inset by 1 pixel on each side
                                    // over the bar, blended 50 toward white.
                                    m_rd.DrawRect(new RectangleRD(nibLocation.X + 1, nibLocation.Y + 1, nibLocation.Width - 2, nibLocation.Height - 2), axis.cjlxc.CalculateGradient(ColorRD.White, 50));
                                }
                                else if (axis.m_mouseHighlight == MouseOverHighlight.Blink)
                                {
                                    // Blink also counts a highlight request and blends toward
                                    // highlightColor instead.
                                    highlightRequest++;
                                    m_rd.DrawRect(new RectangleRD(nibLocation.X + 1, nibLocation.Y + 1, nibLocation.Width - 2, nibLocation.Height - 2), axis.cjlxc.CalculateGradient(highlightColor, 50));
                                }
                            }

                            if (has_palette_defined)
                            {
                                m_rd.CurrentEffectEndPass();
                                m_rd.CurrentEffectEnd();
                            }

                            // Minor ticks need a visible minor style, minor points and no custom
                            // ticks; their draw data is built once into cjlxt and then reused.
                            if (axis.m_minorTickStyle != null && axis.cjmbv != null && axis.cjmbv.Length != 0 && axis.m_minorTickStyle.m_bVisible && !axis.m_bCustomTicksEnabled)
                            {
                                if (axis.cjlxt == null)
                                {
                                    PointF[] reversedPoint = reverseMajorLineCoordinates(axis.cjmbv, axisSegTop, axisSegTop + axisSegHeight);
                                    m_rd.MakeLineDrawData(ref axis.cjlxt, reversedPoint, true, 1f, LinePattern.Solid
                                        , 1, LineAntialias.Disabled, axis.m_minorTickStyle.cjkkl.ToArgb(), LineJointMitering.Disabled, true, false);
                                }

                                m_rd.DrawWithDrawData(axis.cjlxt);
                            }


                            // Major tick lines are rebuilt into cjmba on each size pass where the
                            // style is visible and points exist: per-tick colors for custom ticks,
                            // one style color otherwise.
                            if (axis.m_majorTickStyle != null)
                            {
                                if (linePoints != null)
                                {
                                    if (cap > 0)
                                    {
                                        if (axis.m_majorTickStyle.m_bVisible)
                                        {


                                            if (axis.m_bCustomTicksEnabled)
                                            {
                                                m_rd.MakeLineDrawData(reversed, true, 1f,
                                                    LinePattern.Solid, 1,
                                                    LineAntialias.Disabled, 0, LineJointMitering.Disabled, true, false, customTickColors, ref axis.cjmba);
                                            }
                                            else
                                            {
                                                m_rd.MakeLineDrawData(ref axis.cjmba, reversed, true,
                                                      1f,
                                                      LinePattern.Solid, 1,
                                                      LineAntialias.Disabled, axis.m_majorTickStyle.cjkkl.ToArgb(), LineJointMitering.Disabled, true, false);
                                            }

                                            m_rd.DrawWithDrawData(axis.cjmba);
                                        }
                                    }
                                }
                            }

                            // draw scale nibs
                            if (isUsed)
                            {
                                // The two scale nibs have the m_scaleNib size and sit at fX, one
                                // at the segment top and one at its bottom.
                                var nibClippingRect = new RectangleRD(fX, axisSegTop, (float)axis.m_scaleNib.m_size.Width, (float)axis.m_scaleNib.m_size.Height);
                                var nibClippingRect2 = new RectangleRD(fX, (float)(axisSegTop + axisSegHeight - axis.m_scaleNib.m_size.Height), (float)axis.m_scaleNib.m_size.Width, (float)axis.m_scaleNib.m_size.Height);
                                // cjlyo takes the top rectangle on a normal axis and the bottom
                                // one on a reversed axis, and cjlyn takes the other, so each field
                                // stays at the same value end of the axis.
                                if (axis.m_bReversed)
                                {
                                    axis.cjlyo = nibClippingRect2;
                                }
                                else
                                {
                                    axis.cjlyo = nibClippingRect;
                                }

                                // Each nib is a filled rectangle plus an inner rectangle inset by
                                // 1 pixel. The inner one is blended 50 toward black, or toward
                                // white or highlightColor when the axis hover state matches that
                                // nib.
                                m_rd.DrawRect((RectangleRD)axis.cjlyo, axis.m_scaleNib.cjkkl);
                                var clrOutAx = axis.m_scaleNib.cjkkl.CalculateGradient(ColorRD.Black, 50);
                                if (axis.cjlwn == AxisXYBase.ipsrr.fhldn || axis.cjmaf == AxisXYBase.ipsrp.mkfhi)
                                {
                                    if (axis.m_mouseHighlight == MouseOverHighlight.Simple)
                                    {
                                        clrOutAx = axis.m_scaleNib.cjkkl.CalculateGradient(ColorRD.White, 50);
                                    }
                                    else if (axis.m_mouseHighlight == MouseOverHighlight.Blink)
                                    {
                                        highlightRequest++;
                                        clrOutAx = axis.m_scaleNib.cjkkl.CalculateGradient(highlightColor, 50);
                                    }
                                }
                                m_rd.DrawRect(new RectangleRD(axis.cjlyo.X + 1, axis.cjlyo.Y + 1, axis.cjlyo.Width - 2, axis.cjlyo.Height - 2), clrOutAx);




                                if (axis.m_bReversed)
                                {
                                    axis.cjlyn = nibClippingRect;
                                }
                                else
                                {
                                    axis.cjlyn = nibClippingRect2;
                                }

                                m_rd.DrawRect((RectangleRD)axis.cjlyn, axis.m_scaleNib.cjkkl);
                                clrOutAx = axis.m_scaleNib.cjkkl.CalculateGradient(ColorRD.Black, 50);

                                if (axis.cjlwn == AxisXYBase.ipsrr.fhldm || axis.cjmaf == AxisXYBase.ipsrp.mkfhh)
                                {

                                    if (axis.m_mouseHighlight == MouseOverHighlight.Simple)
                                    {
                                        clrOutAx = axis.m_scaleNib.cjkkl.CalculateGradient(ColorRD.White, 50);
                                    }
                                    else if (axis.m_mouseHighlight == MouseOverHighlight.Blink)
                                    {
                                        highlightRequest++;
                                        clrOutAx = axis.m_scaleNib.cjkkl.CalculateGradient(highlightColor, 50);
                                    }

                                }
                                m_rd.DrawRect(new RectangleRD(axis.cjlyn.X + 1, axis.cjlyn.Y + 1, axis.cjlyn.Width - 2, axis.cjlyn.Height - 2), clrOutAx);

                            }

                            // The title and units bounding boxes are reset on every size pass, so
                            // a hidden title or hidden units keep an empty box.
                            if (axis.m_title != null)
                            {
                                axis.m_title.m_textBoundingBoxSize = RectangleRD.Empty;
                            }

                            if (axis.m_title != null && axis.m_title.m_bVisible)
                            {

                                int titleX = X;
                                // m_iDistanceFromAxis is saved, set to 0 under autoplacement, and
                                // restored after DrawTextExternal, so autoplacement leaves the
                                // stored setting unchanged.
                                int backUp = axis.m_title.m_iDistanceFromAxis;

                                if (YAxisTitleAutoplacement == true)
                                {
                                    YAxisTitleAlignmentHorizontal certAlignment = axis.m_title.m_enumHorizAlign;

                                    int majorTickLength = 0;

                                    if (axis.m_majorTickStyle != null && axis.m_majorTickStyle.m_bVisible)
                                    {
                                        majorTickLength = axis.m_majorTickStyle.m_iLineLength;
                                    }

                                    int exTicklbgth = 0;

                                    if (axis.m_bCustomTicksEnabled == true)
                                    {
                                        // With custom ticks, the external tick length is used when
                                        // it is longer than the major tick.
                                        exTicklbgth = axis.getAbsoluteExternalTickLength();
                                        if (majorTickLength < exTicklbgth)
                                        {
                                            majorTickLength = exTicklbgth;
                                        }
                                    }


                                    // The title offset is tick length + gap, plus cjlxf when
                                    // labels show; 5 + 3 + 40 = 48 is added for Right alignment
                                    // and subtracted for Left, and other alignments keep X.
                                    int xTickTitleDistance = (int)(majorTickLength + axis.m_dLabelTickGap);
                                    if (axis.m_bLabelsVisible == true)
                                    {
                                        xTickTitleDistance += (int)axis.cjlxf;
                                    }

                                    if (certAlignment == YAxisTitleAlignmentHorizontal.Right)
                                    {
                                        titleX += xTickTitleDistance;
                                    }
                                    else if (certAlignment == YAxisTitleAlignmentHorizontal.Left)
                                    {
                                        titleX -= xTickTitleDistance;
                                    }
                                    axis.m_title.m_iDistanceFromAxis = 0;
                                }

                                // DrawTextExternal places the title between the segment top and
                                // bottom and receives relativeUnitDrawItems and nearAxisLabels by
                                // ref. It returns the item used for the box and the highlight
                                // color.
                                BatchTextDrawItem titleLocation = DrawTextExternal(axis, axis.m_title,
                                    titleX, axisSegTop, axisSegTop + axisSegHeight,
                                    ref relativeUnitDrawItems, ref nearAxisLabels);
                                axis.m_title.m_iDistanceFromAxis = backUp;

                                PointF textPos = getTextPosition(titleLocation, stringSizePredictor);
                                // The text size in cjkzk is measured by stringSizePredictor only
                                // while it is empty and is kept after that.
                                if (axis.m_title.cjkzk == RectangleRD.Empty)
                                {
                                    axis.m_title.cjkzk = stringSizePredictor(axis.m_title.m_strTitleText, axis.m_title.m_font);
                                }

                                // The box is centered on the text position and stored with
                                // truncated integer coordinates.
                                RectangleRD tb = new RectangleRD(textPos.X - axis.m_title.cjkzk.Width / 2, textPos.Y - axis.m_title.cjkzk.Height / 2, axis.m_title.cjkzk.Width, axis.m_title.cjkzk.Height);
                                axis.m_title.m_textBoundingBoxSize = new RectangleRD((int)tb.Location.X, (int)tb.Location.Y, (int)tb.Size.Width, (int)tb.Size.Height);


                                // draw22Quad paints the title's fill and border around that box at
                                // the title angle.
                                draw22Quad(tb,
                                   new PointFloat(0.5f, 0.5f),
                                   axis.m_title.m_fill, false, RectangleRD.Empty, axis.m_title.m_dAngle,
                                   axis.m_title.m_border.m_style, (float)axis.m_title.m_border.m_dWidth, axis.m_title.m_border.cjkkf, axis.m_title.m_border.cjkkg, false);
                                // When the title is the view's cjkoz.axugp and highlighting is
                                // enabled, the returned item's color is replaced before the text
                                // batches are drawn after the loop.
                                if (axis.m_title == m_viewXY.cjkoz.axugp)
                                {
                                    if (axis.m_title.m_mouseHighlight != MouseOverHighlight.None)
                                    {
                                        titleLocation.m_color = getsHighlightColor(axis.m_title);
                                    }
                                }
                            }



                            if (axis.m_units != null)
                            {
                                axis.m_units.m_textBoundingBoxSize = RectangleRD.Empty;
                            }
                            if (axis.m_units != null && axis.m_units.m_bVisible)
                            {

                                int titleX = X;


                                int backUp = axis.m_units.m_iDistanceFromAxis;

                                if (YAxisTitleAutoplacement == true)
                                {
                                    YAxisTitleAlignmentHorizontal certAlignment = axis.m_units.m_enumHorizAlign;

                                    int majorTickLength = 0;

                                    if (axis.m_majorTickStyle != null && axis.m_majorTickStyle.m_bVisible)
                                    {
                                        majorTickLength = axis.m_majorTickStyle.m_iLineLength;
                                    }

                                    // Units autoplacement uses the same offset as the title, but
                                    // without the custom external tick length.
                                    int xTickTitleDistance = (int)(majorTickLength + axis.m_dLabelTickGap);
                                    if (axis.m_bLabelsVisible)
                                    {
                                        xTickTitleDistance += (int)axis.cjlxf;
                                    }
                                    if (certAlignment == YAxisTitleAlignmentHorizontal.Left)
                                    {
                                        titleX -= xTickTitleDistance;
                                    }
                                    else if (certAlignment == YAxisTitleAlignmentHorizontal.Right)
                                    {
                                        titleX += xTickTitleDistance;
                                    }
                                    axis.m_units.m_iDistanceFromAxis = 0;
                                }

                                BatchTextDrawItem titleLocation = DrawTextExternal(axis, axis.m_units,
                                    titleX, axisSegTop, axisSegTop + axisSegHeight,
                                    ref relativeUnitDrawItems, ref nearAxisLabels);
                                axis.m_units.m_iDistanceFromAxis = backUp;



                                if (axis.m_units.cjkzk == RectangleRD.Empty)
                                {
                                    axis.m_units.cjkzk = stringSizePredictor(axis.m_units.m_strTitleText, axis.m_units.m_font);
                                }

                                PointF textPos = getTextPosition(titleLocation, stringSizePredictor);
                                // The units box is built after the size check, from the same
                                // centered-on-text-position rule.
                                RectangleRD tb = new RectangleRD(textPos.X - axis.m_units.cjkzk.Width / 2, textPos.Y - axis.m_units.cjkzk.Height / 2, axis.m_units.cjkzk.Width, axis.m_units.cjkzk.Height);
                                axis.m_units.m_textBoundingBoxSize = new RectangleRD((int)tb.Location.X, (int)tb.Location.Y, (int)tb.Size.Width, (int)tb.Size.Height);



                                draw22Quad(tb,
                                    new PointFloat(0.5f, 0.5f),
                                    axis.m_units.m_fill, false, RectangleRD.Empty, axis.m_units.m_dAngle,
                                    axis.m_units.m_border.m_style, (float)axis.m_units.m_border.m_dWidth, axis.m_units.m_border.cjkkf, axis.m_units.m_border.cjkkg, false);
                                if (axis.m_units == m_viewXY.cjkoz.axugp)
                                {
                                    if (axis.m_units.m_mouseHighlight != MouseOverHighlight.None)
                                    {
                                        titleLocation.m_color = getsHighlightColor(axis.m_units);
                                    }
                                }
                            }
                        }

                        if (axis.m_miniScale != null && calculateSizes && axis.m_miniScale.m_bVisible == true)
                        {

                            RectangleRD clipStack = m_rd.GetClipRect();
                            // The clip is removed so the mini scale can be drawn outside the plot.
                            // It is restored after RenderYAxisMiniScale.
                            m_rd.SetClipRect(RectangleRD.Empty);

                            int countShifted = 0;
                            int indexOfcurrent = 0;
                            // In the layered layout, countShifted counts other axes whose mini
                            // scale has the same horizontal and vertical alignment, and
                            // indexOfcurrent is this axis's index in the view's list. Stacked and
                            // segmented layouts leave both at 0.
                            if (YAxesLayout == YAxesLayout.Layered)
                            {
                                for (int i = 0, cnt = m_viewXY.m_listYAxes == null ? 0 : m_viewXY.m_listYAxes.Count; i < cnt; i++)
                                {
                                    if (m_viewXY.m_listYAxes[i] != axis) // skip current
                                    {
                                        // Every axis in the list is compared here, hidden ones
                                        // included.
                                        if (m_viewXY.m_listYAxes[i].m_miniScale.m_enumHorizAlign == axis.m_miniScale.m_enumHorizAlign && m_viewXY.m_listYAxes[i].m_miniScale.m_enumVertAlign == axis.m_miniScale.m_enumVertAlign)
                                        {
                                            countShifted++;
                                        }
                                    }
                                    else
                                    {
                                        indexOfcurrent = i;
                                    }
                                }
                            }

                            int yMini = 0;
                            int xMini = 0;

                            // Shifts apply only when another axis shares the alignment, and each
                            // slot is twice the preferred width. With width 20, index 1 and 2
                            // others: Left gives 40, Center gives −60 + 40 + 20 = 0, Right gives
                            // 40 − 80 = −40; yMini stays 0.
                            if (countShifted > 0)
                            {
                                if (axis.m_miniScale.m_enumHorizAlign == AlignmentHorizontal.Left)
                                {
                                    xMini = indexOfcurrent * (int)axis.m_miniScale.m_preferredSize.m_dWidth * 2;
                                }
                                else if (axis.m_miniScale.m_enumHorizAlign == AlignmentHorizontal.Center)
                                {
                                    xMini = (int)(-((countShifted + 1) * (int)axis.m_miniScale.m_preferredSize.m_dWidth * 2) / 2.0f + (indexOfcurrent) * (int)axis.m_miniScale.m_preferredSize.m_dWidth * 2 + ((int)axis.m_miniScale.m_preferredSize.m_dWidth));
                                }
                                else if (axis.m_miniScale.m_enumHorizAlign == AlignmentHorizontal.Right)
                                {
                                    xMini = indexOfcurrent * (int)axis.m_miniScale.m_preferredSize.m_dWidth * 2 - (countShifted * (int)axis.m_miniScale.m_preferredSize.m_dWidth * 2);
                                }
                            }

                            // RenderYAxisMiniScale gets the segment bounds, the offsets and
                            // externalLabelsBatchDrawData by ref; that list is drawn after the
                            // loop.
                            RenderYAxisMiniScale(axis, axisSegTop, axisSegTop + axisSegHeight, xMini, yMini, ref externalLabelsBatchDrawData);
                            m_rd.SetClipRect(clipStack);
                        }

                    }
                    // Layout caches are invalidated for each axis that reaches the end of its
                    // body, including axes the grid-pass condition skipped.
                    axis.InvalidateLayoutCaches();



                }

                // Tick labels of all axes are drawn in one batch under the current clip.
                m_rd.DrawRotatedStringBatch(labelsBatchDrawData, false);

                // Tick, mini scale, title and unit items go to the auto label locator;
                // nearAxisLabels do not.
                m_viewXY.m_autoLabelLocator.putLabelsToAutoranger(labelsBatchDrawData);
                m_viewXY.m_autoLabelLocator.putLabelsToAutoranger(externalLabelsBatchDrawData);
                m_viewXY.m_autoLabelLocator.putLabelsToAutoranger(relativeUnitDrawItems);




                // Mini scale labels and title and unit items are drawn with clipping off, so they
                // can lie outside the plot, and the clip is restored afterwards.
                RectangleRD cr = m_rd.GetClipRect();
                m_rd.SetClipRect(RectangleRD.Empty);
                if (externalLabelsBatchDrawData.Count > 0)
                {
                    m_rd.DrawRotatedStringBatch(externalLabelsBatchDrawData, false);
                }
                // axisTitlesStorage is cleared on every pass and refilled with this pass's
                // nearAxisLabels, which are not drawn here.
                if (m_viewXY.axisTitlesStorage != null)
                {
                    m_viewXY.axisTitlesStorage.Clear();
                }
                if (relativeUnitDrawItems.Count > 0)
                {

                    m_rd.DrawRotatedStringBatch(relativeUnitDrawItems, false);



                }


                if (0 < nearAxisLabels.Count)
                {
                    m_viewXY.axisTitlesStorage.AddRange(nearAxisLabels);//caching 
                }

                m_rd.SetClipRect(cr);

                // releaseResurces runs on all four lists after their drawing and storing are done.
                labelsBatchDrawData.releaseResurces();
                relativeUnitDrawItems.releaseResurces();
                externalLabelsBatchDrawData.releaseResurces();
                nearAxisLabels.releaseResurces();

            }
            catch (Exception e)
            {

                object parent = this;
                string strMessage = e.ToString();
                string strStackTrace = e.StackTrace;
                bool internalException = false;
                Exception exception = e;

                // An exception is reported through generateMessage as a Warning with its text and
                // stack trace, and the method returns normally, so the rest of this pass is not
                // drawn.
                generateMessage(MessageSeverity.Warning, MessageType.Unknown, parent, strMessage, strStackTrace, internalException,
                    exception);


            }
        }
    }
}
