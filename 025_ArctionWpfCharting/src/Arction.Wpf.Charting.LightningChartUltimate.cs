/*
 * Builds the pixel rectangles of bar series in the XY view, and also holds a few renderer, touch
 * and window-handle helpers of the chart. Bars are first gathered into BarRenderData groups, keyed
 * either by point index or by distinct point location. A positioning pass then gives each group
 * its XPixelCoordinate center and returns a shared group width. A bounds pass lays each series'
 * bar inside its group according to the stacking mode and appends the rectangle, value and point
 * index to that series' BarGraphicNodeBounds. Each pass reads the grouping, stacking, spacing and
 * margin settings from m_viewXY.m_barViewOptions, and the bounds passes read the centers that
 * positioning writes, so positioning has to run first.
 */
namespace Arction.Wpf.Charting
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Interop;
    using Arction.Wpf.Charting.Axes;
    using Arction.Wpf.Charting.SeriesXY;
    using Arction.Wpf.Charting.Views.ViewXY;

    public sealed partial class LightningChart
    {
        /// <summary>
        /// Calculates bounds of vertical bars.
        /// </summary>
        private void CalculateVerticalBarBounds(AxisX axis, float screenMax, float screenMin, AxisY axis2, int axisRange, int axisCount, float baseLevelScreen, List<BarRenderData> barData)
        {
            RectangleF rectF = new RectangleF();
            // In ByIndexFitWidth mode groupWidth is set only while handling the first group (j ==
            // 0), so every later group reuses the width derived from the first group's series
            // count.
            int groupWidth = 0;
            float position = 0;

            // Only the first axisCount groups are laid out, so barData must hold at least that
            // many entries. Each group's bars are spread across the X direction around
            // brd.XPixelCoordinate.
            for (int j = 0; j < axisCount; j++)
            {
                BarRenderData brd = barData[j];
                int count = brd.SeriesReferences.Count;
                if (m_viewXY.m_barViewOptions.m_enumGrouping == BarsGrouping.ByIndexFitWidth)
                {
                    if (j == 0)
                    {
                        // Splits axisRange evenly after removing the gaps between bars, with
                        // integer division. Example: axisRange 300, three series and spacing 10
                        // give (300 - 20) / 3 = 93, and BarsWidthHeight becomes 279.
                        groupWidth = (axisRange - ((count - 1) * m_viewXY.m_barViewOptions.m_iBarSpacing)) / count;
                        brd.BarsWidthHeight = groupWidth * count;
                    }
                }

                if (m_viewXY.m_barViewOptions.m_enumStacking == BarsStacking.Side2Side)
                {
                    if (m_viewXY.m_barViewOptions.m_enumGrouping == BarsGrouping.ByIndexFitWidth)
                    {
                        if (axis.m_bReversed)
                        {
                            // On a reversed X axis the start is the left edge of the rightmost
                            // bar, and later bars step leftwards. Example: center 500, three bars
                            // of 93 and spacing 10 give 500 + 299 / 2 - 93 = 556.
                            position = brd.XPixelCoordinate + ((count * groupWidth) + ((count - 1) * m_viewXY.m_barViewOptions.m_iBarSpacing)) / 2 - groupWidth;
                        }
                        else
                        {
                            // Left edge of the leftmost bar, so the group is centered on
                            // XPixelCoordinate. Example: center 500, three bars of 93 and spacing
                            // 10 give 500 - 149 = 351, and the bars start at 351, 454 and 557.
                            position = brd.XPixelCoordinate - ((count * groupWidth) + ((count - 1) * m_viewXY.m_barViewOptions.m_iBarSpacing)) / 2;
                        }
                    }
                    else
                    {
                        if (axis.m_bReversed)
                        {
                            // Right edge of the whole group when each series keeps its own
                            // thickness. Each bar then subtracts its own thickness before drawing,
                            // which turns this edge into that bar's left edge.
                            position = brd.XPixelCoordinate + (brd.BarsWidthHeight + ((count - 1) * m_viewXY.m_barViewOptions.m_iBarSpacing)) / 2;
                        }
                        else
                        {
                            // Left edge of the group: half of the summed thicknesses plus the
                            // gaps, taken back from the center.
                            position = brd.XPixelCoordinate - (brd.BarsWidthHeight + ((count - 1) * m_viewXY.m_barViewOptions.m_iBarSpacing)) / 2;
                        }
                    }

                    // With m_bBaseLevelKeepAxisAtMinimum every bar grows from the MNC result of
                    // the Y axis minimum. Otherwise each bar recomputes its own base from its
                    // series' m_dBaseLevel, and the parameter baseLevelScreen is reused to hold
                    // that per-bar value.
                    float baselevel = baseLevelScreen;
                    if (m_viewXY.m_barViewOptions.m_bBaseLevelKeepAxisAtMinimum)
                    {
                        baselevel = axis2.MNC(axis2.m_dMinimum, screenMax, screenMin);
                    }

                    // bars
                    for (int i = 0; i < count; i++)
                    {
                        if (m_viewXY.m_barViewOptions.m_bBaseLevelKeepAxisAtMinimum)
                        {
                            baseLevelScreen = baselevel;
                        }
                        else
                        {
                            baseLevelScreen = axis2.MNC(brd.SeriesReferences[i].m_dBaseLevel, screenMax, screenMin);
                        }

                        // Side-by-side bars pass the point value plus the series base level to
                        // MNC. The same sum is also what gets stored in Xpos.
                        double valueX = (brd.Bars[i].Value + brd.SeriesReferences[i].m_dBaseLevel);
                        float valueScreen = axis2.MNC(valueX, screenMax, screenMin);

                        float barWidth;
                        // Fit-width groups give every bar the shared groupWidth; otherwise each
                        // series keeps its own m_iBarThickness. On a reversed axis the position
                        // steps back by this width first, so that it becomes the bar's left edge.
                        if (m_viewXY.m_barViewOptions.m_enumGrouping == BarsGrouping.ByIndexFitWidth)
                        {
                            barWidth = groupWidth;
                        }
                        else
                        {
                            barWidth = brd.SeriesReferences[i].m_iBarThickness;
                            if (axis.m_bReversed)
                            {
                                position -= barWidth;
                            }
                        }

                        float min;
                        float height;

                        // Negative and non-negative values use the same rule: the rectangle spans
                        // from the smaller screen coordinate to the larger one, starting half a
                        // pixel higher. Example: base 200 and value 150 give min 149.5 and height
                        // 51.5; base 150 and value 200 give min 149.5 and height 51.
                        if (0.0 > valueX)
                        {
                            if (valueScreen > baseLevelScreen)
                            {
                                min = baseLevelScreen - 0.5f;
                                height = valueScreen - baseLevelScreen + 1;
                            }
                            else
                            {
                                min = valueScreen - 0.5f;
                                height = baseLevelScreen - valueScreen + 1 + 0.5f;
                            }
                            rectF = new RectangleF(position, min, barWidth, height);
                        }
                        else
                        {
                            if (valueScreen > baseLevelScreen)
                            {
                                min = baseLevelScreen - 0.5f;
                                height = valueScreen - baseLevelScreen + 1;
                            }
                            else
                            {
                                min = valueScreen - 0.5f;
                                height = baseLevelScreen - valueScreen + 1 + 0.5f;
                            }
                            rectF = new RectangleF(position, min, barWidth, height);
                        }

                        // Moves to the next bar. In reversed mode it moves left by the spacing,
                        // and in fit-width mode also by groupWidth, because that path has no step
                        // before drawing. Otherwise it moves right by spacing plus width.
                        if (axis.m_bReversed)
                        {
                            position -= m_viewXY.m_barViewOptions.m_iBarSpacing;

                            if (m_viewXY.m_barViewOptions.m_enumGrouping == BarsGrouping.ByIndexFitWidth)
                            {
                                position -= groupWidth;
                            }
                        }
                        else
                        {
                            position += m_viewXY.m_barViewOptions.m_iBarSpacing + barWidth;
                        }

                        // Rectangles, Xpos and Ypos get one entry per bar, so the same index in
                        // the three lists always refers to the same bar. Ypos holds the point's
                        // index within its series.
                        brd.SeriesReferences[i].BarGraphicNodeBounds.Rectangles.Add(rectF);
                        brd.SeriesReferences[i].BarGraphicNodeBounds.Xpos.Add(valueX);
                        brd.SeriesReferences[i].BarGraphicNodeBounds.Ypos.Add(brd.ByIndexValues[i]);
                    }
                }
                else if (m_viewXY.m_barViewOptions.m_enumStacking == BarsStacking.Stack)
                {
                    // Positive and negative values stack in separate piles that both start at the
                    // truncated base level. sum and sumNeg hold the running totals of value minus
                    // the series base level, and lastY and lastYNeg track the edge where the next
                    // segment of each pile begins.
                    float lastY = (int)baseLevelScreen;
                    double sum = 0;

                    float lastYNeg = (int)baseLevelScreen;
                    double sumNeg = 0;
                    for (int i = 0; i < count; i++)
                    {
                        float barWidth;
                        if (m_viewXY.m_barViewOptions.m_enumGrouping == BarsGrouping.ByIndexFitWidth)
                        {
                            // In fit-width stacking every segment spans the full axisRange
                            // centered on the group. On a reversed X axis the segment moves one
                            // pixel left.
                            position = brd.XPixelCoordinate - axisRange / 2f;
                            if (axis.m_bReversed)
                            {
                                position--;
                            }
                            barWidth = axisRange;
                        }
                        else
                        {
                            if (axis.m_bReversed)
                            {
                                // Centers the segment on its own thickness. The reversed form
                                // takes one pixel less off the center. Example: thickness 10 at
                                // center 300 starts at 295 normally and at 296 when reversed.
                                position = brd.XPixelCoordinate - (int)(brd.SeriesReferences[i].m_iBarThickness / 2f - 1);
                            }
                            else
                            {
                                position = brd.XPixelCoordinate - (int)(brd.SeriesReferences[i].m_iBarThickness / 2f);
                            }
                            barWidth = brd.SeriesReferences[i].m_iBarThickness;
                        }

                        double valueX = brd.Bars[i].Value - brd.SeriesReferences[i].m_dBaseLevel;
                        float top;
                        float height;
                        if (valueX < 0.0)
                        {
                            // Negative segments run from lastYNeg to the MNC result of the new
                            // negative total, truncated to whole pixels. lastYNeg then moves by
                            // the height, so the next segment starts where this one ends. With a
                            // reversed Y axis the segment is measured from the total back to
                            // lastYNeg.
                            sumNeg += valueX;
                            if (!axis2.m_bReversed)
                            {
                                top = lastYNeg;
                                height = (int)(axis2.MNC(sumNeg, screenMax, screenMin) - top + 1);
                                lastYNeg += height;
                            }
                            else
                            {
                                top = (int)axis2.MNC(sumNeg, screenMax, screenMin);
                                height = (int)(lastYNeg - top + 1);
                                lastYNeg -= height;
                            }

                            rectF = new RectangleF(position, top, barWidth, height);
                        }
                        else
                        {
                            sum += valueX;

                            // Positive segments end at the MNC result of the running total.
                            // Example: lastY 200 and a total that maps to 150 give top 149.5,
                            // height (int)51.5 = 51, and lastY becomes 149, the top of this
                            // segment.
                            float valueScreen = axis2.MNC(sum, screenMax, screenMin);
                            if (!axis2.m_bReversed)
                            {
                                top = valueScreen - 0.5f;
                                height = (int)(lastY - top + 1);
                                lastY -= height;
                            }
                            else
                            {
                                // With a reversed Y axis the positive pile grows from lastY
                                // towards the new total, and lastY moves forward by the height.
                                top = lastY;
                                height = (int)(axis2.MNC(sum, screenMax, screenMin) - top + 1);
                                lastY += height;
                            }

                            rectF = new RectangleF(position, top, barWidth, height);
                        }
                        brd.SeriesReferences[i].BarGraphicNodeBounds.Rectangles.Add(rectF);
                        brd.SeriesReferences[i].BarGraphicNodeBounds.Xpos.Add(valueX);
                        brd.SeriesReferences[i].BarGraphicNodeBounds.Ypos.Add(brd.ByIndexValues[i]);
                    }
                }
                else if (m_viewXY.m_barViewOptions.m_enumStacking == BarsStacking.StackStretchToSum)
                {
                    // The stretched pile starts one pixel past the truncated base level, or
                    // exactly at it when the Y axis is reversed.
                    float lastY = (int)(baseLevelScreen + 1);
                    if (axis2.m_bReversed)
                    {
                        lastY--;
                    }
                    double sumPos = 0;
                    double sum = 0;

                    for (int i = 0; i < count; i++)
                    {
                        float barWidth;
                        if (m_viewXY.m_barViewOptions.m_enumGrouping == BarsGrouping.ByIndexFitWidth)
                        {
                            position = brd.XPixelCoordinate - (int)(axisRange / 2f);
                            if (axis.m_bReversed)
                            {
                                position--;
                            }
                            barWidth = axisRange;
                        }
                        else
                        {
                            if (axis.m_bReversed)
                            {
                                position = brd.XPixelCoordinate - (int)(brd.SeriesReferences[i].m_iBarThickness / 2f - 1);
                            }
                            else
                            {
                                position = brd.XPixelCoordinate - (int)(brd.SeriesReferences[i].m_iBarThickness / 2f);
                            }
                            barWidth = brd.SeriesReferences[i].m_iBarThickness;
                        }

                        // Stretching stacks magnitudes, so a negative value is flipped and adds to
                        // the same pile as positive ones. This matches BarDataSum, which the
                        // collect methods sum from absolute values.
                        double valueX = brd.Bars[i].Value - brd.SeriesReferences[i].m_dBaseLevel;
                        if (valueX < 0)
                        {
                            valueX = -valueX;
                        }
                        sum += valueX;

                        // A group whose values sum to zero (at most Double.Epsilon) maps every
                        // segment to 0 instead of dividing by zero.
                        if (brd.BarDataSum <= Double.Epsilon)
                        {
                            sumPos = 0.0;
                        }
                        else
                        {
                            // Scales the running total so the whole group ends at m_dStackSum.
                            // Example: magnitudes 2, 3 and 5 (BarDataSum 10) with a stack sum of
                            // 100 give cumulative positions 20, 50 and 100.
                            sumPos = (sum * m_viewXY.m_barViewOptions.m_dStackSum) / brd.BarDataSum;
                        }

                        float top;
                        float height;
                        if (!axis2.m_bReversed)
                        {
                            // Adds 0.5 before truncating to round the top edge, then uses lastY to
                            // carry the previous top down as the next bottom. A reversed axis
                            // instead grows from lastY towards the mapped position.
                            top = (int)(axis2.MNC(sumPos, screenMax, screenMin) + 0.5f);
                            height = (int)(lastY - top + 1);
                            lastY -= height;
                        }
                        else
                        {
                            top = lastY;
                            height = (int)(axis2.MNC(sumPos, screenMax, screenMin) - top + 1.5f);
                            lastY += height;
                        }

                        rectF = new RectangleF(position, top, barWidth, height);

                        brd.SeriesReferences[i].BarGraphicNodeBounds.Rectangles.Add(rectF);
                        brd.SeriesReferences[i].BarGraphicNodeBounds.Xpos.Add(valueX);
                        brd.SeriesReferences[i].BarGraphicNodeBounds.Ypos.Add(brd.ByIndexValues[i]);
                    }
                }
            }
        }

        /// <summary>
        /// Collects bars' information grouped by index or by location.
        /// </summary>
        private int CollectDataByIndex(List<BarSeries> barSeries, int maxCountIndex, ref List<BarRenderData> barData)
        {
            // Location grouping makes one group per distinct Location value across all series,
            // sorted ascending. Values are compared with exact double equality, so locations that
            // differ only by rounding make separate groups.
            if (m_viewXY.m_barViewOptions.m_enumGrouping == BarsGrouping.ByLocation)
            {
                List<double> locations = new List<double>();
                foreach (BarSeries series in barSeries)
                {
                    if (series.m_aValues != null)
                    {
                        int surveyLength = series.m_aValues.Length;
                        for (int i1 = 0; i1 < surveyLength; i1++)
                        {
                            double dx = series.m_aValues[i1].Location;
                            if (locations.IndexOf(dx) < 0)
                            {
                                locations.Add(dx);
                            }
                        }
                    }
                }
                locations.Sort();
                int locationOuterCount = locations.Count;

                for (int i = 0; i < locationOuterCount; i++)
                {
                    var brd = new BarRenderData();
                    brd.BarAxisType = locations[i];

                    // Each series adds at most one bar per location: the break stops the scan at
                    // the first point with a matching Location. BarDataSum adds the point's
                    // distance from its series base level as a magnitude, and ByIndexValues
                    // records that point's index j.
                    foreach (BarSeries series in barSeries)
                    {
                        if (series.m_aValues != null)
                        {
                            var surveyLength = series.m_aValues.Length;
                            for (int j = 0; j < surveyLength; j++)
                            {
                                if (series.m_aValues[j].Location == brd.BarAxisType)
                                {
                                    double barValue = series.m_aValues[j].Value - series.m_dBaseLevel;
                                    brd.Bars.Add(series.m_aValues[j]);
                                    brd.ByIndexValues.Add(j);
                                    brd.SeriesReferences.Add(series);
                                    // As in the by-index branch below and CollectDataByLocation,
                                    // the group width is the sum of the member thicknesses.
                                    brd.BarsWidthHeight += series.m_iBarThickness;
                                    if (barValue < 0.0)
                                    {
                                        brd.BarDataSum += -barValue;
                                        break;
                                    }
                                    else
                                    {
                                        brd.BarDataSum += barValue;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    // Groups are appended to the list passed in; the list is not cleared first.
                    barData.Add(brd);
                }
            }
            else
            {
                int seriesCount = barSeries.Count;
                bool isPlaced;

                // Index grouping makes one group per point index below maxCountIndex. Series that
                // have no value at index i are skipped, so a group can hold fewer bars than there
                // are series.
                for (int i = 0; i < maxCountIndex; i++)
                {
                    isPlaced = false;

                    // series
                    for (int j = 0; j < seriesCount; j++)
                    {
                        BarSeries series = barSeries[j];
                        if (i >= series.m_aValues.Length)
                        {
                            continue;
                        }

                        double dx = i;
                        isPlaced = false;
                        int count = barData.Count;
                        double barValue =
                            series.m_aValues[i].Value - series.m_dBaseLevel;

                        // find existing axis with similar type
                        for (int k = 0; k < count; k++)
                        {
                            BarRenderData brd = barData[k];

                            if (brd.BarAxisType == dx)
                            {
                                isPlaced = true;
                                brd.Bars.Add(series.m_aValues[i]);
                                brd.ByIndexValues.Add(i);
                                brd.SeriesReferences.Add(series);
                                brd.BarsWidthHeight += series.m_iBarThickness;
                                // Note: sums values to graph and determines its sign!
                                if (barValue < 0.0)
                                {
                                    brd.BarDataSum += - barValue;
                                    break;
                                }
                                else
                                {
                                    brd.BarDataSum += barValue;
                                    break;
                                }
                            }
                        }

                        // create a new axis
                        if (!isPlaced)
                        {
                            BarRenderData brd = new BarRenderData();
                            brd.BarAxisType = dx;
                            brd.Bars.Add(series.m_aValues[i]);
                            brd.ByIndexValues.Add(i);
                            brd.SeriesReferences.Add(series);
                            brd.BarsWidthHeight += series.m_iBarThickness;
                            // Note: sums values to graph and determines its sign!
                            if (barValue < 0.0)
                            {
                                brd.BarDataSum += (-barValue);
                            }
                            else
                            {
                                brd.BarDataSum += barValue;
                            }
                            barData.Add(brd);
                        }
                    }
                }
            }
            // Returns the size of the whole list, including any entries it held before the call.
            return barData.Count;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public object[] GetAndResetMappingSpeedResults()
        {
            if (m_rd is Arction.RenderingEngine11.RenderingEngine11)
            {
                return ExtensionsClass.OC<object>((m_rd as Arction.RenderingEngine11.RenderingEngine11).GetAndResetMappingMeasData());
            }
            else
            {
                return new object[0];
            }
        }

        /// <summary>
        /// Collect bars' information by location and orders them according to 'ByLocation' values.
        /// </summary>
        private int CollectDataByLocation(List<BarSeries> barSeries, int maxCountIndex,
            ref List<BarRenderData> barData, double startX, double endX)
        {
            List<double> locations;
            int seriesCount;

            if (m_viewXY.m_barViewOptions.m_enumGrouping == BarsGrouping.ByLocation)
            {
                locations = new List<double>();
                foreach (BarSeries series in barSeries)
                {
                    if (series.m_aValues != null)
                    {
                        int surveyLength = series.m_aValues.Length;
                        for (int i1 = 0; i1 < surveyLength; i1++)
                        {
                            double dx = series.m_aValues[i1].Location;

                            // Only locations inside the inclusive range startX to endX become
                            // groups. Example: with startX 0 and endX 10, a point at 10 is kept
                            // and a point at 10.5 is left out.
                            if (startX <= dx && dx <= endX)
                            {
                                if (locations.IndexOf(dx) < 0)
                                {
                                    locations.Add(dx);
                                }
                            }                          
                        }
                    }
                }
                locations.Sort();
                int locationOuterCount = locations.Count;

                for (int i = 0; i < locationOuterCount; i++)
                {
                    var brd = new BarRenderData();
                    brd.BarAxisType = locations[i];

                    // Because groups exist only for in-range locations, points outside the range
                    // are never added. As in CollectDataByIndex, each series adds at most its
                    // first point at a given location.
                    foreach (BarSeries series in barSeries)
                    {
                        if (series.m_aValues != null)
                        {
                            var surveyLength = series.m_aValues.Length;
                            for (int j = 0; j < surveyLength; j++)
                            {
                                if (series.m_aValues[j].Location == brd.BarAxisType)
                                {
                                    brd.Bars.Add(series.m_aValues[j]);
                                    brd.ByIndexValues.Add(j);
                                    brd.SeriesReferences.Add(series);

                                    brd.BarsWidthHeight += series.m_iBarThickness;
                                    double barValue = series.m_aValues[j].Value - series.m_dBaseLevel;
                                    if (barValue < 0.0)
                                    {
                                        brd.BarDataSum += -barValue;
                                        break;
                                    }
                                    else
                                    {
                                        brd.BarDataSum += barValue;
                                        break;
                                    }
                                }
                            }                           
                        }
                    }
                    barData.Add(brd);
                }
            }
            else
            {
                // When not grouping by location, groups are built by point index exactly as in
                // CollectDataByIndex, and startX and endX play no part.
                seriesCount = barSeries.Count;

                for (int i = 0; i < maxCountIndex; i++)
                {
                    bool isPlaced = false;

                    // series
                    for (int j = 0; j < seriesCount; j++)
                    {
                        BarSeries series = barSeries[j];
                        if (i >= series.m_aValues.Length)
                        {
                            continue;
                        }

                        double dx = i;
                        if (m_viewXY.m_barViewOptions.m_enumGrouping == BarsGrouping.ByLocation)
                        {
                            dx = series.m_aValues[i].Location;
                        }

                        int count = barData.Count;
                        double barValue = series.m_aValues[i].Value - series.m_dBaseLevel;

                        // find existing axis with similar type
                        for (int k = 0; k < count; k++)
                        {
                            BarRenderData brd = barData[k];

                            if (brd.BarAxisType == dx)
                            {
                                isPlaced = true;
                                brd.Bars.Add(series.m_aValues[i]);
                                brd.ByIndexValues.Add(i);
                                brd.SeriesReferences.Add(series);

                                brd.BarsWidthHeight += series.m_iBarThickness;
                                if (barValue < 0.0)
                                {
                                    brd.BarDataSum += - barValue;
                                    break;
                                }
                                else
                                {
                                    brd.BarDataSum += barValue;
                                    break;
                                }
                            }
                        }

                        // create a new axis
                        if (!isPlaced)
                        {
                            BarRenderData brd = new BarRenderData();
                            brd.BarAxisType = dx;
                            brd.Bars.Add(series.m_aValues[i]);
                            brd.ByIndexValues.Add(i);
                            brd.SeriesReferences.Add(series);

                            brd.BarsWidthHeight += series.m_iBarThickness;

                            if (barValue < 0.0)
                            {
                                brd.BarDataSum += -barValue;
                            }
                            else
                            {
                                brd.BarDataSum += barValue;
                            }

                            barData.Add(brd);
                        }
                    }
                }
            }

            return barData.Count;
        }
        
        private int PositionBarsX(AxisX axis, int barCount, List<BarRenderData> barData, RectComplex axisRectangle = null)
        {
            // Stays -1 for location grouping, and also when there are no groups, so callers get -1
            // whenever no per-group width was computed.
            int groupWidth = -1;
            int axisRange = KS - m_viewXY.m_iMarginRight;

            // Check if axisRectangle is in use and recalculate axisRange.
            if (axisRectangle != null)
            {
                // When an axis rectangle is given, its right bound replaces the default right
                // limit used by reversed index layouts.
                axisRange = (int)axisRectangle.Bounds.Right;
            }

            if (m_viewXY.m_barViewOptions.m_enumGrouping == BarsGrouping.ByLocation)
            {
                // Location groups are sorted with CompareBarRenderXPosition before the centers are
                // assigned. Each center is the rounded result of JPC (with the axis rectangle's
                // minimum, bounds and scale value) or of IPC on the group's location.
                Comparison<BarRenderData> comparison = CompareBarRenderXPosition;
                barData.Sort(comparison);

                if (axisRectangle != null)
                {
                    var scale = axis.WK.F;
                    double scaleValue = scale.I;

                    for (int i = 0; i < barCount; i++)
                    {
                        barData[i].XPixelCoordinate = MathRoutines.RoundToInt(axis.JPC(
                            axisRectangle.Minimum,
                            axis.ILC(axisRectangle.Minimum),
                            axis.ILC(axisRectangle.Maximum),
                            barData[i].BarAxisType,
                            scaleValue,
                            axisRectangle.Bounds.Width,
                            axisRectangle.Bounds.Left,
                            axisRectangle.Bounds.Right));
                    }
                }
                else
                {
                    for (int i = 0; i < barCount; i++)
                    {
                        barData[i].XPixelCoordinate = MathRoutines.RoundToInt(axis.IPC(barData[i].BarAxisType, false));
                    }
                }
            }
            else if (m_viewXY.m_barViewOptions.m_enumGrouping == BarsGrouping.ByIndex)
            {
                if (barCount > 0)
                {
                    // Index grouping divides the space between the left and right margins evenly.
                    // Example: KS 800 with margins 50 and 50 and seven groups gives 100 per group,
                    // with centers at 100, 200, 300 and so on; reversed centers are counted back
                    // from axisRange.
                    groupWidth = (KS - m_viewXY.m_iMarginLeft - m_viewXY.m_iMarginRight) / barCount;
                    for (int i = 0; i < barCount; i++)
                    {
                        if (axis.m_bReversed)
                        {
                            barData[i].XPixelCoordinate = (axisRange - (i * groupWidth)) - groupWidth / 2;
                        }
                        else
                        {
                            barData[i].XPixelCoordinate = m_viewXY.m_iMarginLeft + (i * groupWidth) + groupWidth / 2;
                        }
                    }
                }
            }
            else if (m_viewXY.m_barViewOptions.m_enumGrouping == BarsGrouping.ByIndexFitWidth)
            {
                if (barCount > 0)
                {
                    // Fit-width removes the inter-group distances and both side margins, divides
                    // the rest, then subtracts one pixel. Example: KS 800, margins 50 and 50,
                    // distance 20, side margins 10 and four groups give (800 - 100 - 60 - 20) / 4
                    // - 1 = 154.
                    groupWidth = (KS - m_viewXY.m_iMarginLeft - m_viewXY.m_iMarginRight
                        - m_viewXY.m_barViewOptions.m_iIndexGroupingFitGroupDistance
                        * (barCount - 1) - m_viewXY.m_barViewOptions.m_iIndexGroupFitSideMargins * 2)
                        / barCount - 1;

                    int pLeft = m_viewXY.m_iMarginLeft + m_viewXY.m_barViewOptions.m_iIndexGroupFitSideMargins;

                    if (axis.m_bReversed)
                    {
                        // Reversed layouts start at the right limit minus the side margin and walk
                        // left.
                        pLeft = axisRange - m_viewXY.m_barViewOptions.m_iIndexGroupFitSideMargins;
                    }

                    for (int i = 0; i < barCount; i++)
                    {
                        if (axis.m_bReversed)
                        {
                            barData[i].XPixelCoordinate = pLeft - (groupWidth / 2);
                            // Each step moves by groupWidth + distance + 1, the extra pixel
                            // matching the one taken off groupWidth. Example: with groupWidth 154
                            // and distance 20, starting at 60 gives centers 137, 312, 487 and so
                            // on.
                            pLeft = pLeft - (groupWidth + m_viewXY.m_barViewOptions.m_iIndexGroupingFitGroupDistance + 1);
                        }
                        else
                        {
                            barData[i].XPixelCoordinate = pLeft + (groupWidth / 2);

                            pLeft = pLeft + groupWidth + m_viewXY.m_barViewOptions.m_iIndexGroupingFitGroupDistance + 1;
                        }
                    }
                }
            }

            return groupWidth;
        }

        /// <summary>
        /// Calculate positions for horizontal bar elements.
        /// </summary>
        private void PositionBarsY(Axes.AxisX axis, Axes.AxisY axis2, int barCount, float baseLevel,
            List<BarRenderData> barData, int axisRange, RectComplex axisRectangle = null)
        {
            float position = 0f;
            int groupWidth = 0;

            // The barCount argument is ignored; every group in barData is laid out.
            barCount = barData.Count;

            for (int j = 0; j < barCount; j++)
            {
                BarRenderData brd = barData[j];
                int count = brd.SeriesReferences.Count;
                // As in CalculateVerticalBarBounds, the fit-width bar size comes from the first
                // group and is then shared by all groups. Here the positions run along the Y
                // direction, and bar lengths are measured along the X axis.
                if (m_viewXY.m_barViewOptions.m_enumGrouping == BarsGrouping.ByIndexFitWidth)
                {
                    if (j == 0)
                    {
                        groupWidth = (axisRange - (count - 1) * m_viewXY.m_barViewOptions.m_iBarSpacing) / count;
                        brd.BarsWidthHeight = groupWidth * count;
                    }
                }

                // The value axis starts at the axis minimum, or at the rectangle's minimum when an
                // axis rectangle is used.
                double minX = axis.m_dMinimum;

                if (axisRectangle != null)
                {
                    minX = axisRectangle.Minimum;
                }

                if (m_viewXY.m_barViewOptions.m_enumStacking == BarsStacking.Side2Side)
                {
                    if (m_viewXY.m_barViewOptions.m_enumGrouping == BarsGrouping.ByIndexFitWidth)
                    {
                        if (axis2.m_bReversed)
                        {
                            position = brd.XPixelCoordinate + ((count * groupWidth) + ((count - 1) * m_viewXY.m_barViewOptions.m_iBarSpacing)) / 2 - groupWidth;
                        }
                        else
                        {
                            position = brd.XPixelCoordinate - ((count * groupWidth) + ((count - 1) * m_viewXY.m_barViewOptions.m_iBarSpacing)) / 2;
                        }
                    }
                    else
                    {
                        if (axis2.m_bReversed)
                        {
                            // Reversed side-by-side groups start at the group's far edge minus the
                            // average bar thickness (BarsWidthHeight divided by the bar count).
                            // Each bar then steps back after drawing.
                            position = brd.XPixelCoordinate + (brd.BarsWidthHeight + ((count - 1) * m_viewXY.m_barViewOptions.m_iBarSpacing)) / 2 - brd.BarsWidthHeight / brd.SeriesReferences.Count;
                        }
                        else
                        {
                            position = brd.XPixelCoordinate - (brd.BarsWidthHeight + ((count - 1) * m_viewXY.m_barViewOptions.m_iBarSpacing)) / 2;
                        }
                    }

                    // With m_bBaseLevelKeepAxisAtMinimum every bar grows from the IPC result of
                    // minX. Otherwise each bar uses the IPC result of its own series base level.
                    if (m_viewXY.m_barViewOptions.m_bBaseLevelKeepAxisAtMinimum)
                    {
                        baseLevel = axis.IPC(minX, false);
                    }

                    float baselevel = baseLevel;

                    // bars
                    for (int i = 0; i < count; i++)
                    {
                        if (m_viewXY.m_barViewOptions.m_bBaseLevelKeepAxisAtMinimum)
                        {
                            baseLevel = baselevel;
                        }
                        else
                        {
                            baseLevel = axis.IPC(brd.SeriesReferences[i].m_dBaseLevel, false);
                        }

                        float barWidth;
                        if (m_viewXY.m_barViewOptions.m_enumGrouping == BarsGrouping.ByIndexFitWidth)
                        {
                            barWidth = groupWidth;
                        }
                        else
                        {
                            barWidth = brd.SeriesReferences[i].m_iBarThickness;
                        }

                        // The bar's far end takes the JPC result (with the rectangle's scaled
                        // range and bounds) when an axis rectangle is present, and the IPC result
                        // otherwise.
                        double valueX = brd.Bars[i].Value + brd.SeriesReferences[i].m_dBaseLevel;
                        float valueScreen = 0f;
                        if (axisRectangle != null)
                        {
                            valueScreen = (float)axis.JPC(
                                    minX,
                                    axisRectangle.ScaledMinimum,
                                    axisRectangle.ScaledMaximum,
                                    valueX,
                                    axis.ZK.I,
                                    axisRectangle.Bounds.Width,
                                    axisRectangle.Bounds.Left,
                                    axisRectangle.Bounds.Right);
                        }
                        else
                        {
                            valueScreen = axis.IPC(valueX, false);
                        }

                        float min;
                        float width;
                        // Both signs use the same rule: the rectangle spans from the smaller X
                        // coordinate to the larger, so its width is never negative. Example: base
                        // 100 and value 250 give a rectangle at 100 that is 150 wide.
                        if (0.0 <= valueX)
                        {
                            if (valueScreen > baseLevel)
                            {
                                min = baseLevel;
                                width = valueScreen - baseLevel;
                            }
                            else
                            {
                                min = valueScreen;
                                width = baseLevel - valueScreen;
                            }
                            brd.SeriesReferences[i].BarGraphicNodeBounds.Rectangles.Add(new RectangleF(min, position,
                                width, barWidth));

                            // A reversed Y axis walks the position back by one bar plus spacing;
                            // otherwise it moves forward by the same amount.
                            if (axis2.m_bReversed)
                            {
                                if (m_viewXY.m_barViewOptions.m_enumGrouping == BarsGrouping.ByIndexFitWidth)
                                {
                                    position -= groupWidth + m_viewXY.m_barViewOptions.m_iBarSpacing;
                                }
                                else
                                {
                                    position -= (barWidth + m_viewXY.m_barViewOptions.m_iBarSpacing);
                                }
                            }
                            else
                            {
                                position += m_viewXY.m_barViewOptions.m_iBarSpacing + barWidth;
                            }
                        }
                        else
                        {
                            if (valueScreen > baseLevel)
                            {
                                min = baseLevel;
                                width = valueScreen - baseLevel;
                            }
                            else
                            {
                                min = valueScreen;
                                width = baseLevel - valueScreen;
                            }

                            brd.SeriesReferences[i].BarGraphicNodeBounds.Rectangles.Add(new RectangleF(min, position, width, barWidth));

                            if (axis2.m_bReversed)
                            {
                                if (m_viewXY.m_barViewOptions.m_enumGrouping == BarsGrouping.ByIndexFitWidth)
                                {
                                    position -= groupWidth + m_viewXY.m_barViewOptions.m_iBarSpacing;
                                }
                                else
                                {
                                    position -= (barWidth + m_viewXY.m_barViewOptions.m_iBarSpacing);
                                }
                            }
                            else
                            {
                                position += (m_viewXY.m_barViewOptions.m_iBarSpacing + barWidth);
                            }
                        }

                        // Xpos keeps the value plus the base level that was mapped, and Ypos the
                        // point index, one entry per rectangle.
                        brd.SeriesReferences[i].BarGraphicNodeBounds.Xpos.Add(valueX);
                        brd.SeriesReferences[i].BarGraphicNodeBounds.Ypos.Add(brd.ByIndexValues[i]);
                    }
                }
                else if (m_viewXY.m_barViewOptions.m_enumStacking == BarsStacking.Stack)
                {
                    double sum = 0;
                    double sumn = 0;
                    float valueScreen = 0f;
                    float valueScreenN = 0f;
                    float barWidth = 0f;

                    // Both piles start at the IPC result of zero. If that is NaN and an axis
                    // rectangle is used, the start moves to whichever rectangle limit is closer to
                    // zero in magnitude.
                    float lastX = axis.IPC(0d, false);
                    float lastXN = lastX;

                    if (axisRectangle != null && float.IsNaN(lastX))
                    {
                        if (Math.Abs(axisRectangle.Minimum) < Math.Abs(axisRectangle.Maximum))
                        {
                            lastXN = lastX = axis.IPC(axisRectangle.Minimum, false);
                        }
                        else
                        {
                            lastXN = lastX = axis.IPC(axisRectangle.Maximum, false);
                        }
                    }

                    // Fit-width stacking gives every segment the full axisRange centered on the
                    // group. Otherwise each segment is centered on its own thickness inside the
                    // loop, without truncating the start.
                    if (m_viewXY.m_barViewOptions.m_enumGrouping == BarsGrouping.ByIndexFitWidth)
                    {
                        position = brd.XPixelCoordinate - axisRange / 2f;
                        barWidth = axisRange;
                    }

                    for (int i = 0; i < count; i++)
                    {
                        if (m_viewXY.m_barViewOptions.m_enumGrouping != BarsGrouping.ByIndexFitWidth)
                        {
                            position = brd.XPixelCoordinate - brd.SeriesReferences[i].m_iBarThickness / 2f;
                            barWidth = brd.SeriesReferences[i].m_iBarThickness;
                        }

                        double valueX = (brd.Bars[i].Value - brd.SeriesReferences[i].m_dBaseLevel);

                        // Positive segments extend from lastX to the IPC result of the running
                        // total, truncated to whole pixels. lastX then advances so the next
                        // segment starts at this one's end. Example: lastX 100 and a total mapping
                        // to 180.6 give a segment 80 wide, and lastX becomes 180.
                        if (0.0 <= valueX)
                        {
                            sum += valueX;
                            if (!axis.m_bReversed)
                            {
                                valueScreen = axis.IPC(sum, false) - lastX;
                                if (axisRectangle != null)
                                {
                                    // With an axis rectangle, a NaN width is resolved by the
                                    // total: a total at or below the rectangle minimum gets zero
                                    // width and lastX is set to the left bound; otherwise the
                                    // segment runs to the right bound.
                                    if (float.IsNaN(valueScreen)) //Use NaN if invalid
                                    {
                                        if (sum <= axisRectangle.Minimum)//Means value is 0 or less.
                                        {
                                            valueScreen = 0;
                                            lastX = (int)axisRectangle.Bounds.Left;
                                        }
                                        else
                                        {
                                            valueScreen = axisRectangle.Bounds.Right - lastX; // The limit here in this case is the right edge of the main rectangle.
                                        }
                                    }
                                }
                                valueScreen = (int)valueScreen;

                                brd.SeriesReferences[i].BarGraphicNodeBounds.Rectangles.Add(new RectangleF(lastX, position, valueScreen, barWidth));
                                lastX += valueScreen;
                            }
                            else
                            {
                                // On a reversed axis positive segments grow leftwards: lastX moves
                                // left by the width first, and the rectangle starts at the new
                                // lastX. A NaN width follows the same rule with the bounds
                                // swapped.
                                valueScreen = lastX - axis.IPC(sum, false);

                                if (axisRectangle != null)
                                {
                                    if (float.IsNaN(valueScreen)) //Use NaN if invalid
                                    {
                                        if (sum <= axisRectangle.Minimum)//Means value is 0 or less.
                                        {
                                            valueScreen = 0;
                                            lastX = axisRectangle.Bounds.Right;
                                        }
                                        else
                                        {
                                            valueScreen = lastX - axisRectangle.Bounds.Left;
                                        }
                                    }
                                }

                                valueScreen = (int)valueScreen;
                                lastX -= valueScreen;
                                brd.SeriesReferences[i].BarGraphicNodeBounds.Rectangles.Add(new RectangleF(lastX, position, valueScreen, barWidth));
                            }
                        }
                        else
                        {
                            // Negative segments use their own total and edge, lastXN. On a normal
                            // axis they grow leftwards from lastXN. A total at or beyond the
                            // rectangle maximum gives zero width.
                            sumn += valueX;
                            if (!axis.m_bReversed)
                            {
                                valueScreenN = lastXN - axis.IPC(sumn, false);
                                if (axisRectangle != null)
                                {
                                    if (float.IsNaN(valueScreenN)) //Use NaN if invalid
                                    {
                                        if (sumn <= axisRectangle.Minimum)//Means value is 0 or less.
                                        {
                                            valueScreenN = 0;
                                            lastXN = axisRectangle.Bounds.Right;
                                        }
                                        else
                                        {
                                            valueScreenN = lastXN - axisRectangle.Bounds.Right;
                                        }
                                    }
                                    else if (axisRectangle.Maximum <= sumn)//Value is larger than the maximum bar.
                                    {
                                        valueScreenN = 0;
                                    }
                                }

                                valueScreenN = (int)valueScreenN;
                                lastXN -= valueScreenN;
                                brd.SeriesReferences[i].BarGraphicNodeBounds.Rectangles.Add(new RectangleF(lastXN, position, valueScreenN, barWidth));
                            }
                            else
                            {
                                // On a reversed axis negative segments grow rightwards. lastXN is
                                // truncated before the rectangle is built and then advanced by the
                                // width.
                                valueScreenN = axis.IPC(sumn, false) - lastXN;

                                if (axisRectangle != null)
                                {
                                    if (float.IsNaN(valueScreenN)) //Use NaN if invalid
                                    {
                                        if (sumn <= axisRectangle.Minimum)//Means value is 0 or less.
                                        {
                                            valueScreenN = 0;
                                            lastXN = (int)axisRectangle.Bounds.Left;
                                        }
                                        else
                                        {
                                            valueScreenN = axisRectangle.Bounds.Right - lastXN;
                                        }
                                    }
                                    else if (axisRectangle.Maximum <= sumn)//Value is larger than the maximum bar.
                                    {
                                        valueScreenN = 0;
                                    }
                                }

                                valueScreenN = (int)valueScreenN;
                                lastXN = (int)lastXN;
                                brd.SeriesReferences[i].BarGraphicNodeBounds.Rectangles.Add(new RectangleF(lastXN, position, valueScreenN, barWidth));

                                lastXN += valueScreenN;
                            }
                        }

                        // Ypos is added before Xpos here, but each still gets exactly one entry
                        // per rectangle, so the lists stay aligned.
                        brd.SeriesReferences[i].BarGraphicNodeBounds.Ypos.Add(brd.ByIndexValues[i]);
                        brd.SeriesReferences[i].BarGraphicNodeBounds.Xpos.Add(valueX);
                    }
                }
                else if (m_viewXY.m_barViewOptions.m_enumStacking == BarsStacking.StackStretchToSum)
                {
                    // The stretched pile starts one pixel past the truncated base level, or at it
                    // on a reversed Y axis. barOffset carries the end of the previous segment.
                    float barOffset = (int)(baseLevel + 1);

                    if (axis2.m_bReversed)
                    {
                        barOffset--;
                    }

                    double sum = 0;
                    double sumPos = 0;
                    float barWidth = 0f;

                    if (m_viewXY.m_barViewOptions.m_enumGrouping == BarsGrouping.ByIndexFitWidth)
                    {
                        position = brd.XPixelCoordinate - axisRange / 2f;
                        barWidth = axisRange;
                    }
                    for (int i = 0; i < count; i++)
                    {
                        if (m_viewXY.m_barViewOptions.m_enumGrouping != BarsGrouping.ByIndexFitWidth)
                        {
                            position = brd.XPixelCoordinate - brd.SeriesReferences[i].m_iBarThickness / 2f;
                            barWidth = brd.SeriesReferences[i].m_iBarThickness;
                        }

                        double valueX = (double)(brd.Bars[i].Value - brd.SeriesReferences[i].m_dBaseLevel);
                        if (valueX < 0)
                        {
                            valueX = -valueX;
                        }
                        sum += valueX;
                        // Scales cumulative magnitudes so the group ends at m_dStackSum; a group
                        // summing to zero maps everything to 0. Example: magnitudes 1 and 3 with
                        // stack sum 100 give positions 25 and 100.
                        if (brd.BarDataSum <= Double.Epsilon)
                        {
                            sumPos = 0.0;
                        }
                        else
                        {
                            sumPos = sum * m_viewXY.m_barViewOptions.m_dStackSum / brd.BarDataSum;
                        }
                        float valueScreen;
                        if (!axis.m_bReversed)
                        {
                            // Width is the IPC result of the scaled total minus barOffset.
                            // barOffset then advances by the width. A NaN width with an axis
                            // rectangle becomes zero at the left bound, or is clamped to the right
                            // bound.
                            valueScreen = axis.IPC(sumPos, false) - barOffset;

                            if (axisRectangle != null && float.IsNaN(valueScreen)) //Use NaN if invalid
                            {
                                if (sumPos < axisRectangle.Minimum)//Means value is 0 or less.
                                {
                                    valueScreen = 0;
                                    barOffset = axisRectangle.Bounds.Left;
                                }
                                else
                                {
                                    valueScreen = (int)(axisRectangle.Bounds.Right - barOffset); // The limit here in this case is the right edge of the main rectangle.
                                }
                            }
                            brd.SeriesReferences[i].BarGraphicNodeBounds.Rectangles.Add(new RectangleF(barOffset, position,
                                valueScreen, barWidth));
                            barOffset += valueScreen;
                        }
                        else
                        {
                            // Reversed stretching moves barOffset to the new mapped position and
                            // takes the width from the previous offset. The rectangle therefore
                            // starts at the new, left-hand edge. NaN positions fall back to the
                            // rectangle bounds.
                            float temp = barOffset;
                            barOffset = axis.IPC(sumPos, false);
                            valueScreen = temp - barOffset;
                            if (axisRectangle != null && float.IsNaN(barOffset)) //Use NaN if invalid
                            {
                                if (sumPos <= axisRectangle.Minimum)//Means value is 0 or less.
                                {
                                    barOffset = axisRectangle.Bounds.Right;
                                    valueScreen = 0;
                                }
                                else
                                {
                                    barOffset = axisRectangle.Bounds.Left;
                                    valueScreen = (int)(temp - barOffset);
                                }
                            }

                            brd.SeriesReferences[i].BarGraphicNodeBounds.Rectangles.Add(new RectangleF(barOffset, position,
                                valueScreen, barWidth));
                        }

                        brd.SeriesReferences[i].BarGraphicNodeBounds.Xpos.Add(valueX);
                        brd.SeriesReferences[i].BarGraphicNodeBounds.Ypos.Add(brd.ByIndexValues[i]);
                    }
                }
            }
        }

        private int PositionBarsYTouch(Axes.AxisY axis, int barCount, List<BarRenderData> barData, int axisRange)
        {
            // Vertical counterpart of PositionBarsX: centers run along the Y direction using JS
            // and the top and bottom margins. It returns -1 when no group width is computed.
            int groupWidth = -1;
            if (m_viewXY.m_barViewOptions.m_enumGrouping == BarsGrouping.ByLocation)
            {
                Comparison<BarRenderData> comparison = CompareBarRenderXPosition;
                barData.Sort(comparison);
                for (int i = 0; i < barCount; i++)
                {
                    barData[i].XPixelCoordinate = MathRoutines.RoundToInt(axis.IPC(barData[i].BarAxisType));
                }
            }
            else if (m_viewXY.m_barViewOptions.m_enumGrouping == BarsGrouping.ByIndex)
            {
                if (barCount > 0)
                {
                    // Example: JS 600 with top and bottom margins 40 and 60 and five groups gives
                    // 100 per group, with centers at 90, 190, 290 and so on, counted from the top
                    // margin in both axis directions.
                    groupWidth = (JS - m_viewXY.m_iMarginTop - m_viewXY.m_iMarginBottom) / barCount;
                    for (int i = 0; i < barCount; i++)
                    {
                        barData[i].XPixelCoordinate = m_viewXY.m_iMarginTop + (i * groupWidth) + groupWidth / 2;
                    }
                }
            }
            else if (m_viewXY.m_barViewOptions.m_enumGrouping == BarsGrouping.ByIndexFitWidth)
            {
                if (barCount > 0)
                {
                    int pTop = m_viewXY.m_iMarginTop + m_viewXY.m_barViewOptions.m_iIndexGroupFitSideMargins;
                    // Same fit-width formula as PositionBarsX, using the vertical extent. Example:
                    // JS 600, margins 40 and 60, distance 10, side margins 5 and four groups give
                    // (600 - 100 - 30 - 10) / 4 - 1 = 114.
                    groupWidth = (JS - m_viewXY.m_iMarginTop - m_viewXY.m_iMarginBottom - m_viewXY.m_barViewOptions.m_iIndexGroupingFitGroupDistance
                        * (barCount - 1) - m_viewXY.m_barViewOptions.m_iIndexGroupFitSideMargins * 2) / barCount - 1;

                    if (axis.m_bReversed)
                    {
                        // A reversed Y axis starts at axisRange minus the side margin and walks
                        // upward by groupWidth + distance + 1 per group.
                        pTop = axisRange - m_viewXY.m_barViewOptions.m_iIndexGroupFitSideMargins;
                    }

                    for (int i = 0; i < barCount; i++)
                    {
                        if (axis.m_bReversed)
                        {
                            barData[i].XPixelCoordinate = pTop - (groupWidth / 2);

                            pTop = pTop - (groupWidth + m_viewXY.m_barViewOptions.m_iIndexGroupingFitGroupDistance + 1);

                        }
                        else
                        {
                            barData[i].XPixelCoordinate = pTop + (groupWidth / 2);

                            pTop = pTop + groupWidth + m_viewXY.m_barViewOptions.m_iIndexGroupingFitGroupDistance + 1;
                        }
                    }
                }
            }

            return groupWidth;
        }

        /// <summary>
        /// Initializes rendering device and resources.
        /// </summary>
        public bool InitializeRenderingDevice(bool force = false)
        {
            // Without render options nothing can be detected, so the call reports no new device.
            if (m_renderOptions == null)
                return false;
            Arction.RenderingEngine.IRenderingEngine oldRd = m_rd;

            // Detection runs when forced, or when ExtensionsClass.PC returns false for the
            // configured device type and OV.
            if (force || !Arction.Wpf.Charting.ExtensionsClass.PC(m_renderOptions.m_deviceType, OV))
            {
                DetectRenderer();
            }
            // Returns true only when a renderer exists afterwards and it is a different object
            // from before the call. Keeping the same renderer, or ending with none, returns false.
            return m_rd != null && !ReferenceEquals(oldRd, m_rd);
        }

        /// <summary>
        /// Reports 0 while no rendering device exists; otherwise it forwards the renderer's own
        /// frame count.
        /// </summary>
        public ulong FrameCount
        {
            get
            {
                if (this.m_rd == null)
                    return 0;
                return this.m_rd.FrameCount;
            }
        }

        public bool IsUsingHardwareRendering()
        {
            // False while no rendering device exists; otherwise the renderer decides.
            return m_rd != null && m_rd.IsUsingHardwareRendering();
        }

        internal void SetHeadlessMode(bool headless)
        {
            // Returns early when the value is unchanged. Otherwise the new value is stored, and
            // also passed to the current renderer if there is one; a renderer created later does
            // not get it from this method.
            if (ZU == headless)
                return;
            ZU = headless;
            if (m_rd != null)
                m_rd.HeadlessMode = headless;
        }

        /// <summary>
        /// Converts a touch point to chart coordinates.
        /// </summary>
        private PointDouble CoordinateTouchPointToLcuCoordinate(TouchPoint p)
        {
            PointDouble temp = new PointDouble();
            // In right-to-left layouts the scaled X is mirrored against KS. Example: with KS 800
            // and a scaled X of 100, the chart X is 700. Y is only scaled.
            if (this.FlowDirection == FlowDirection.RightToLeft)
            {
                temp.X = this.KS - p.Position.X * this.XU;
            }
            else
            {
                temp.X = p.Position.X * this.XU;
            }
            temp.Y = p.Position.Y * this.YU;
            return temp;
        }

        public IntPtr Handle
        {
            get
            {
                // Looks up the hosting Window from the control itself first. WindowInteropHelper
                // returns IntPtr.Zero until that window's native handle has been created.
                Window w = Window.GetWindow(this);
                if (w != null)
                {
                    return new WindowInteropHelper(w).Handle;
                }
                // If no Window is found directly, each ancestor reached through the Parent chain
                // is tried in turn until one yields a Window or the chain ends.
                for (FrameworkElement node = (FrameworkElement)this.Parent; (w == null) && (node != null); node = (FrameworkElement)node.Parent)
                {
                    w = Window.GetWindow(node);
                    if (w != null)
                    {
                        break;
                    }
                }
                if (w != null)
                {
                    return new WindowInteropHelper(w).Handle;
                }
                // No hosting window was found, so no native handle is available.
                return IntPtr.Zero;
            }
        }
    }
}
