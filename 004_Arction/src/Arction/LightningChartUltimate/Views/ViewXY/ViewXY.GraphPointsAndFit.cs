/*
 * Converts chart values to pixel positions, works out the vertical segments of the Y axes, fits
 * axes to their data and finds which series belong to a given axis in this XY view. The two
 * point-mapping routines take a visible X range and the Y axis limits and turn values into pixels
 * inside the margins, with separate paths for linear, logarithmic and reversed axes. The segment
 * layout method turns the Y axes layout setting into segment tops and bottoms: Stacked derives
 * them from the Y axis count, and Segmented copies stored segment rectangles. FitView fits every
 * axis, or one X and Y pair under an aspect ratio, between BeginUpdate and EndUpdate. The
 * setting-change handlers use GetAll2DSeries, GetSeriesOfAxisX and GetSeriesOfAxisY to mark
 * affected series for readjustment, and several of them then request a render and label
 * recalculation.
 */
namespace Arction.LightningChartUltimate.Views.ViewXY
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;

    using Arction.LightningChartUltimate;
    using Arction.LightningChartUltimate.Annotations;
    using Arction.LightningChartUltimate.Axes;
    using Arction.LightningChartUltimate.Maps;
    using Arction.LightningChartUltimate.SeriesXY;

#region ViewXY
    public partial class ViewXY : ViewBase
    {
        #region Miscellaneous graph estimations private methods.
        /// <summary>
        /// Maps a two-dimensional grid of intensity points to pixel positions of the same shape. X
        /// is placed against the visible range dVisXMin..dVisXMax, and Y against the Y axis
        /// Minimum..Maximum inside the vertical band that starts at fGraphTop and is fGraphHeight
        /// pixels tall. Returns null when the data or the chart is missing; axisX and axisY are
        /// dereferenced without a check, so both are required.
        /// </summary>
        internal PointFloat[,] CalculateGraphPointsFromData(IntensityPoint[,] arsrcData, float fGraphTop, float fGraphHeight, double dVisXMin, double dVisXMax, AxisX axisX, AxisY axisY)
        {
            #region Check parameters.

            if (arsrcData == null || Chart == null)
            {
                return null;
            }
            #endregion

            #region Calculate graph points from data.
            // The output grid has the same row and column counts as the input, and each output
            // cell holds the pixel position for the same input cell.
            int iRowCount = arsrcData.GetLength(0);
            int iColCount = arsrcData.GetLength(1);
            PointFloat[,] arGraphPoints = new PointFloat[iRowCount, iColCount];

            #region Calculate multipliers for non-logarithmic axes.
            // Both multipliers stay zero unless both axes are linear. A zero span also leaves a
            // multiplier at zero instead of dividing by zero, which puts every X on the axis start
            // edge or every Y on its start row.
            double dScaleFracX = 0.0;
            double dScaleFracY = 0.0;
            if (axisX.m_scaleType == ScaleType.Linear && axisY.m_scaleType == ScaleType.Linear)
            {
                if (dVisXMax - dVisXMin != 0)
                {
                    // Pixels per X unit over the plotted width, which excludes both margins and
                    // one pixel. Example: GraphWidth 501, margins 50 and 50, and visible range
                    // 0..100 give 400 / 100 = 4 pixels per unit.
                    dScaleFracX = ((double)Chart.GraphWidth - 1 - m_iMarginLeft - m_iMarginRight) / (dVisXMax - dVisXMin);
                }
                if (axisY.m_dMaximum - axisY.m_dMinimum != 0)
                {
                    // Pixels per Y unit over fGraphHeight minus one pixel. Y uses the axis's
                    // stored limits rather than a passed visible range. Example: height 201 and
                    // range 0..50 give 200 / 50 = 4.
                    dScaleFracY = ((double)fGraphHeight - 1) / (axisY.m_dMaximum - axisY.m_dMinimum);
                }
            }
            #endregion

            #region Loop through data points.
            // The all-linear case is split into four reversed and non-reversed combinations, so
            // each inner loop computes X and Y with no branching per point.
            if (axisX.m_scaleType == ScaleType.Linear && axisY.m_scaleType == ScaleType.Linear) // Optimized version for all linear.
            {
                if (axisX.m_bReversed)
                {
                    // A reversed X axis measures from the right edge inward, so the visible
                    // minimum lands at GraphWidth minus the right margin. With the numbers above,
                    // X = 25 maps to 451 - 100 = 351, while the non-reversed path maps it to 50 +
                    // 100 = 150.
                    float fGraphRight = this.Chart.GraphWidth - m_iMarginRight;
                    if (axisY.m_bReversed)
                    {
                        for (int iRow = 0; iRow < iRowCount; iRow++)
                        {
                            for (int iCol = 0; iCol < iColCount; iCol++)
                            {
                                arGraphPoints[iRow, iCol].X = fGraphRight - (float)((arsrcData[iRow, iCol].X - dVisXMin) * dScaleFracX);
                                // Subtracting the negated product is the same as adding it, so on
                                // a reversed Y axis the minimum sits at fGraphTop and values grow
                                // downward. With top 10 and the 4-pixel scale, Y = 50 maps to 10 +
                                // 200 = 210.
                                arGraphPoints[iRow, iCol].Y = fGraphTop - (float)((arsrcData[iRow, iCol].Y - axisY.m_dMinimum) * -dScaleFracY);
                            }
                        }
                    }
                    else
                    {
                        for (int iRow = 0; iRow < iRowCount; iRow++)
                        {
                            for (int iCol = 0; iCol < iColCount; iCol++)
                            {
                                arGraphPoints[iRow, iCol].X = fGraphRight - (float)((arsrcData[iRow, iCol].X - dVisXMin) * dScaleFracX);
                                // Non-reversed Y is measured up from the bottom row, fGraphTop +
                                // fGraphHeight - 1. With top 10, height 201 and scale 4, Y = 0
                                // maps to 210 and Y = 50 maps to 10.
                                arGraphPoints[iRow, iCol].Y = fGraphTop + fGraphHeight - 1 - (float)((arsrcData[iRow, iCol].Y - axisY.m_dMinimum) * dScaleFracY);
                            }
                        }
                    }
                }
                else
                {
                    if (axisY.m_bReversed)
                    {
                        for (int iRow = 0; iRow < iRowCount; iRow++)
                        {
                            for (int iCol = 0; iCol < iColCount; iCol++)
                            {
                                arGraphPoints[iRow, iCol].X = m_iMarginLeft + (float)((arsrcData[iRow, iCol].X - dVisXMin) * dScaleFracX);
                                arGraphPoints[iRow, iCol].Y = fGraphTop - (float)((arsrcData[iRow, iCol].Y - axisY.m_dMinimum) * -dScaleFracY);
                            }
                        }
                    }
                    else
                    {
                        for (int iRow = 0; iRow < iRowCount; iRow++)
                        {
                            for (int iCol = 0; iCol < iColCount; iCol++)
                            {
                                arGraphPoints[iRow, iCol].X = m_iMarginLeft + (float)((arsrcData[iRow, iCol].X - dVisXMin) * dScaleFracX);
                                arGraphPoints[iRow, iCol].Y = fGraphTop + fGraphHeight - 1 - (float)((arsrcData[iRow, iCol].Y - axisY.m_dMinimum) * dScaleFracY);
                            }
                        }
                    }
                }
            }
            else // Has logarithmic axis.
            {
                // Outside the all-linear case, X and Y are filled in separate passes over the
                // grid. This block writes only X, and the Y block further down writes only Y.
                if (axisX.m_scaleType == ScaleType.Logarithmic) // X axis has logarithmic scale.
                {
                    // The visible limits go through the axis's own GetLogarithm. Each pixel offset
                    // is the point's fraction of the log span between those limits, times the
                    // plotted width. A value equal to dVisXMin lands on the start edge, and one
                    // equal to dVisXMax lands one plotted width away.
                    double dXmin_Log = axisX.GetLogarithm(dVisXMin);
                    double dXmax_Log = axisX.GetLogarithm(dVisXMax);
                    double dXscale_Log = dXmax_Log - dXmin_Log;
                    double dXvalue_Log;
                    float fXpixscale = (float)(this.Chart.GraphWidth - 1 - m_iMarginLeft - m_iMarginRight);
                    if (axisX.m_bReversed)
                    {
                        float fGraphRight = this.Chart.GraphWidth - m_iMarginRight;
                        for (int iRow = 0; iRow < iRowCount; iRow++)
                        {
                            for (int iCol = 0; iCol < iColCount; iCol++)
                            {
                                dXvalue_Log = arsrcData[iRow, iCol].X;
                                // Reversed log X measures the same log fraction leftward from
                                // GraphWidth minus the right margin.
                                arGraphPoints[iRow, iCol].X = fGraphRight - (float)((axisX.GetLogarithm(dXvalue_Log) - dXmin_Log) * (float)fXpixscale / dXscale_Log);
                            }
                        }
                    }
                    else
                    {
                        for (int iRow = 0; iRow < iRowCount; iRow++)
                        {
                            for (int iCol = 0; iCol < iColCount; iCol++)
                            {
                                dXvalue_Log = arsrcData[iRow, iCol].X;
                                arGraphPoints[iRow, iCol].X = m_iMarginLeft + (float)((axisX.GetLogarithm(dXvalue_Log) - dXmin_Log) * fXpixscale / dXscale_Log);
                            }
                        }
                    }
                }
                else // X axis doesn't have logarithmic scale.
                {
                    #region Calculate multipliers for non-logarithmic axes.
                    // The multipliers near the top were skipped because the axes are not both
                    // linear, so they are still zero here. The X multiplier is recomputed with the
                    // same formula; dScaleFracY is set here and again in the Y block below.
                    if (dVisXMax - dVisXMin != 0)
                    {
                        dScaleFracX = ((double)Chart.GraphWidth - 1 - m_iMarginLeft - m_iMarginRight) / (dVisXMax - dVisXMin);
                    }
                    if (axisY.m_dMaximum - axisY.m_dMinimum != 0)
                    {
                        dScaleFracY = ((double)fGraphHeight - 1) / (axisY.m_dMaximum - axisY.m_dMinimum);
                    }
                    #endregion

                    if (axisX.m_bReversed)
                    {
                        float fGraphRight = this.Chart.GraphWidth - m_iMarginRight;
                        for (int iRow = 0; iRow < iRowCount; iRow++)
                        {
                            for (int iCol = 0; iCol < iColCount; iCol++)
                            {
                                arGraphPoints[iRow, iCol].X = fGraphRight - (float)((arsrcData[iRow, iCol].X - dVisXMin) * dScaleFracX);
                            }
                        }
                    }
                    else
                    {
                        for (int iRow = 0; iRow < iRowCount; iRow++)
                        {
                            for (int iCol = 0; iCol < iColCount; iCol++)
                            {
                                arGraphPoints[iRow, iCol].X = m_iMarginLeft + (float)((arsrcData[iRow, iCol].X - dVisXMin) * dScaleFracX);
                            }
                        }
                    }
                }

                // Y chooses its own scale type independently of X, so a linear X axis can pair
                // with a logarithmic Y axis and the reverse.
                if (axisY.m_scaleType == ScaleType.Linear) // Y axis has linear scale.
                {
                    if (axisY.m_dMaximum - axisY.m_dMinimum != 0)
                    {
                        dScaleFracY = ((double)fGraphHeight - 1) / (axisY.m_dMaximum - axisY.m_dMinimum);
                    }

                    if (axisY.m_bReversed)
                    {
                        for (int iRow = 0; iRow < iRowCount; iRow++)
                        {
                            for (int iCol = 0; iCol < iColCount; iCol++)
                            {
                                arGraphPoints[iRow, iCol].Y = fGraphTop - (float)((arsrcData[iRow, iCol].Y - axisY.m_dMinimum) * -dScaleFracY);
                            }
                        }
                    }
                    else
                    {
                        for (int iRow = 0; iRow < iRowCount; iRow++)
                        {
                            for (int iCol = 0; iCol < iColCount; iCol++)
                            {
                                arGraphPoints[iRow, iCol].Y = fGraphTop + fGraphHeight - 1 - (float)((arsrcData[iRow, iCol].Y - axisY.m_dMinimum) * dScaleFracY);
                            }
                        }
                    }
                }
                else // Y axis has logarithmic scale.
                {
                    double dValue_Log;
                    if (axisY.m_bReversed)
                    {
                        for (int iRow = 0; iRow < iRowCount; iRow++)
                        {
                            for (int iCol = 0; iCol < iColCount; iCol++)
                            {
                                dValue_Log = arsrcData[iRow, iCol].Y;
                                // A logarithmic Y axis uses the log range bounds stored on the
                                // axis, m_dYRangeZero_Logarithmic and m_dYRangeEnd_Logarithmic. It
                                // does not take the logarithm of Minimum and Maximum here, so the
                                // result depends on those fields matching the current range. The
                                // reversed case puts the range start at fGraphTop.
                                arGraphPoints[iRow, iCol].Y = fGraphTop + (float)((axisY.GetLogarithm(dValue_Log) - axisY.m_dYRangeZero_Logarithmic) * (fGraphHeight - 1) / (axisY.m_dYRangeEnd_Logarithmic - axisY.m_dYRangeZero_Logarithmic));
                            }
                        }
                    }
                    else
                    {
                        for (int iRow = 0; iRow < iRowCount; iRow++)
                        {
                            for (int iCol = 0; iCol < iColCount; iCol++)
                            {
                                dValue_Log = arsrcData[iRow, iCol].Y;
                                // In the non-reversed case, the log range start sits on the bottom
                                // row and its end on fGraphTop. This mirrors the linear formula,
                                // with the log fraction in place of the value fraction.
                                arGraphPoints[iRow, iCol].Y = fGraphTop + fGraphHeight - 1 - (float)((axisY.GetLogarithm(dValue_Log) - axisY.m_dYRangeZero_Logarithmic) * (fGraphHeight - 1) / (axisY.m_dYRangeEnd_Logarithmic - axisY.m_dYRangeZero_Logarithmic));
                            }
                        }
                    }
                }
            }
            #endregion

            #endregion

            return arGraphPoints;
        }

        /// <summary>
        /// One-dimensional counterpart of the grid overload. It returns an array of the same length
        /// as arsrcData, or null when the data or the chart is missing. X and Y are handled in two
        /// independent passes, so each axis picks linear or logarithmic on its own and there is no
        /// combined fast path.
        /// </summary>
        internal PointFloat[] CalculateGraphPointsFromData(PointDouble2D[] arsrcData, float fGraphTop, float fGraphHeight, double dVisXMin, double dVisXMax, AxisX axisX, AxisY axisY)
        {
            #region Check parameters.

            if (arsrcData == null || Chart == null)
            {
                return null;
            }
            #endregion

            #region Calculate graph points.
            int iPointCount = arsrcData.Length;
            PointFloat[] arGraphPoints = new PointFloat[iPointCount];

            double dScaleFracX = 0.0;
            double dScaleFracY = 0.0;
            #region Calculate graph points from data.
            if (axisX.m_scaleType == ScaleType.Linear) // If X axis has linear scale.
            {
                if (dVisXMax - dVisXMin != 0)
                {
                    dScaleFracX = ((double)Chart.GraphWidth - 1 - m_iMarginLeft - m_iMarginRight) / (dVisXMax - dVisXMin);
                }

                if (axisX.m_bReversed)
                {
                    for (int iPoint = 0; iPoint < iPointCount; iPoint++)
                    {
                        // Same reversed mapping as the grid version, starting from GraphWidth
                        // minus the right margin; dScaleFracX stays 0 for a zero-width visible
                        // range, putting every point on that edge.
                        arGraphPoints[iPoint].X = (float)Chart.GraphWidth - m_iMarginRight - (float)((arsrcData[iPoint].X - dVisXMin) * dScaleFracX);
                    }
                }
                else
                {
                    for (int iPoint = 0; iPoint < iPointCount; iPoint++)
                    {
                        arGraphPoints[iPoint].X = m_iMarginLeft + (float)((arsrcData[iPoint].X - dVisXMin) * dScaleFracX);
                    }
                }
            }
            else // X axis has logarithmic scale.
            {
                double dXmin_Log = axisX.GetLogarithm(dVisXMin);
                double dXmax_Log = axisX.GetLogarithm(dVisXMax);
                double dXscale_Log = dXmax_Log - dXmin_Log;
                double dXvalue_Log;

                float fXpixscale = (float)(this.Chart.GraphWidth - 1 - m_iMarginLeft - m_iMarginRight);
                if (axisX.m_bReversed)
                {
                    for (int iPoint = 0; iPoint < iPointCount; iPoint++)
                    {
                        dXvalue_Log = arsrcData[iPoint].X;
                        arGraphPoints[iPoint].X = (float)Chart.GraphWidth - m_iMarginRight - (float)((axisX.GetLogarithm(dXvalue_Log) - dXmin_Log) * (float)fXpixscale / dXscale_Log);
                    }
                }
                else
                {
                    for (int iPoint = 0; iPoint < iPointCount; iPoint++)
                    {
                        dXvalue_Log = arsrcData[iPoint].X;
                        arGraphPoints[iPoint].X = m_iMarginLeft + (float)((axisX.GetLogarithm(dXvalue_Log) - dXmin_Log) * fXpixscale / dXscale_Log);
                    }
                }
            }
            #endregion

            #region Calculate graph points from values.
            // Y is always computed in its own second pass, whatever scale type X had.
            if (axisY.m_scaleType == ScaleType.Linear) // Y axis has linear scale.
            {
                // A Y span of zero leaves the multiplier at zero, so every point falls on the
                // bottom row, or on fGraphTop when reversed.
                if (axisY.m_dMaximum - axisY.m_dMinimum != 0)
                {
                    dScaleFracY = ((double)fGraphHeight - 1) / (axisY.m_dMaximum - axisY.m_dMinimum);
                }

                if (axisY.m_bReversed)
                {
                    for (int iPoint = 0; iPoint < iPointCount; iPoint++)
                    {
                        arGraphPoints[iPoint].Y = fGraphTop - (float)((arsrcData[iPoint].Y - axisY.m_dMinimum) * -dScaleFracY);
                    }
                }
                else
                {
                    for (int iPoint = 0; iPoint < iPointCount; iPoint++)
                    {
                        arGraphPoints[iPoint].Y = fGraphTop + fGraphHeight - 1 - (float)((arsrcData[iPoint].Y - axisY.m_dMinimum) * dScaleFracY);
                    }
                }
            }
            else // Y axis has logarithmic scale.
            {
                double dValue_Log;
                if (axisY.m_bReversed)
                {
                    for (int iPoint = 0; iPoint < iPointCount; iPoint++)
                    {
                        dValue_Log = arsrcData[iPoint].Y;
                        arGraphPoints[iPoint].Y = fGraphTop + (float)((axisY.GetLogarithm(dValue_Log) - axisY.m_dYRangeZero_Logarithmic) * (fGraphHeight - 1) / (axisY.m_dYRangeEnd_Logarithmic - axisY.m_dYRangeZero_Logarithmic));
                    }
                }
                else
                {
                    for (int iPoint = 0; iPoint < iPointCount; iPoint++)
                    {
                        dValue_Log = arsrcData[iPoint].Y;
                        arGraphPoints[iPoint].Y = fGraphTop + fGraphHeight - 1 - (float)((axisY.GetLogarithm(dValue_Log) - axisY.m_dYRangeZero_Logarithmic) * (fGraphHeight - 1) / (axisY.m_dYRangeEnd_Logarithmic - axisY.m_dYRangeZero_Logarithmic));
                    }
                }
            }
            #endregion
            #endregion

            return arGraphPoints;
        }

        /// <summary>
        /// Converts a pixel count into a value distance on the given axis. It divides Maximum minus
        /// Minimum by the axis's drawable length and multiplies by the pixel count for that
        /// direction. The linear range is used whatever the scale type. Returns 0 for an axis that
        /// is neither AxisY nor AxisX.
        /// </summary>
        internal double GetAxisXYUnitsPerPixel(AxisXYBase axisXYBase, int iPixelCountX, int iPixelCountY)
        {
            double dUnitsPerPixel = 0.0;

            #region Axis is Y.
            if (axisXYBase is AxisY)
            {
                double dGraphHeight = 0;

                AxisY axisY = axisXYBase as AxisY;

                #region Calculate dGraphHeight.

                float fSegmentTopGraphPix;
                float fSegmentHeightGraphPix;
                // The Y length comes from the axis's own graph segment, so in a stacked or
                // segmented layout it is that segment's height and not the full graph height.
                // Example: segment height 201 and range 0..100 give 0.5 units per pixel, and
                // iPixelCountY = 4 gives 2.0.
                axisY.GetGraphSegmentTopAndHeight(out fSegmentTopGraphPix, out fSegmentHeightGraphPix);
                dGraphHeight = (double)fSegmentHeightGraphPix - 1;

                #endregion

                double dUnitsPerPixel_nonlog = 0.0;
                // A segment exactly one pixel tall makes dGraphHeight zero, and the result then
                // stays 0 instead of dividing by zero.
                if (dGraphHeight != 0)
                {
                    dUnitsPerPixel_nonlog = (axisXYBase.m_dMaximum - axisXYBase.m_dMinimum) / dGraphHeight;
                }
                dUnitsPerPixel = iPixelCountY * dUnitsPerPixel_nonlog;

                // The sign flips for a reversed axis, so the example above returns -2.0.
                if (axisXYBase.m_bReversed)
                {
                    dUnitsPerPixel = -dUnitsPerPixel;
                }
            }
            #endregion

            #region Axis is X.
            else if (axisXYBase is AxisX)
            {
                // Only the X branch reads Chart, for the width, and it returns 0 when no chart is
                // attached.
                if (this.Chart == null) 
                {
                    return 0.0;
                }
                double dGraphWidth = 0;

                // Same plotted width as the point mapping uses: GraphWidth minus one pixel and
                // both margins.
                dGraphWidth = this.Chart.GraphWidth - 1 - m_iMarginLeft - m_iMarginRight;

                double dUnitsPerPixel_nonlog = 0.0;
                if (dGraphWidth != 0)
                {
                    dUnitsPerPixel_nonlog = (axisXYBase.m_dMaximum - axisXYBase.m_dMinimum) / dGraphWidth;
                }
                dUnitsPerPixel = iPixelCountX * dUnitsPerPixel_nonlog;
                if (axisXYBase.m_bReversed)
                {
                    dUnitsPerPixel = -dUnitsPerPixel;
                }
            }
            #endregion

            return dUnitsPerPixel;
        }

        #endregion
        #region Public methods of axes graph layouts.

        /// <returns>Returns graph segment info containing info about: FirstSegmentTop, GraphHeight, SegmentCount, SegmentTops and SegmentBottoms.</returns>
        [Description("Gets graph segment info.")]
        public GraphSegmentInfo GetGraphSegmentInfo()
        {
            // A new info object is returned on every path. When Chart or the Y axis list is
            // missing, it comes back with none of its fields set by this method.
            GraphSegmentInfo segmentInfo = new GraphSegmentInfo();

            #region Check parameters.
            if (Chart == null || m_listYAxes == null)
            {
                return segmentInfo;
            }
            #endregion

            // Defaults used when no axis layout object is set: a 20-pixel gap, the Layered layout,
            // auto shrink on and no explicit segments.
            int margin = 20;
            YAxesLayout yAxisLayout = YAxesLayout.Layered;
            bool autoShrinkSegmentsGap = true;
            int setSegmentedCount = 0;
            if (m_axisLayout != null)
            {
                margin = m_axisLayout.m_iSegmentsGap;
                yAxisLayout = m_axisLayout.m_YAxesLayout;
                autoShrinkSegmentsGap = m_axisLayout.m_bAutoShrinkSegmentsGap;
                if (m_axisLayout.m_listYAxisSegments != null)
                {
                    setSegmentedCount = m_axisLayout.m_listYAxisSegments.Count;
                }
            }
            // The usable height excludes the top and bottom margins, and every segment position is
            // measured from the top margin.
            segmentInfo.GraphHeight = Chart.GraphHeight - m_iMarginBottom - m_iMarginTop;
            float fMarginBetweenSegments = margin;

            segmentInfo.FirstSegmentTop = m_iMarginTop;
            int iActualYAxisCount = m_listYAxes.Count;
            segmentInfo.SegmentCount = 1;
            float fActualSegmentHeight = 0;
            #region Layered or Segmaneted (but 1 segment).
            // Layered, and Segmented with at most one defined segment, both give a single segment
            // covering the whole usable height.
            if (yAxisLayout == YAxesLayout.Layered || (yAxisLayout == YAxesLayout.Segmented && setSegmentedCount <= 1))
            {
                segmentInfo.SegmentTops = new float[] {segmentInfo.FirstSegmentTop};
                segmentInfo.SegmentBottoms = new float[] { segmentInfo.FirstSegmentTop + segmentInfo.GraphHeight };
            }
            #endregion

            #region Stacked, independent of mathematical setting.
            else if (yAxisLayout == YAxesLayout.Stacked)
            {
                fActualSegmentHeight = segmentInfo.GraphHeight;
                if (iActualYAxisCount > 1)
                {
                    // Stacked gives each Y axis its own segment of equal height, with n - 1 gaps
                    // between n axes. Example: GraphHeight 400, three axes and gap 20 give (400 -
                    // 40) / 3 = 120 pixels each.
                    float fTotalMarginSize = (iActualYAxisCount - 1) * margin;
                    fActualSegmentHeight = (segmentInfo.GraphHeight - fTotalMarginSize) / iActualYAxisCount;

                    if (fActualSegmentHeight <= 1) // The segment height is below 1 pixel. Margin must be reduced.
                    {
                        // Try to find optimum margin between segments. The margin should be smallest possible that gives valid segment height.
                        if (autoShrinkSegmentsGap) // AutoShrinkSegmentsGap is activated.
                        {
                            #region m_bAutoShrinkSegmentsGap.
                            // Tries gaps from one below the configured gap down to zero, and keeps
                            // the first (largest) one whose segment height exceeds one pixel. If
                            // none works, or auto shrink is off, the height computed with the
                            // configured gap is kept even though it is one pixel or less.
                            for (int iTestMargin = margin - 1; iTestMargin >= 0; iTestMargin--)
                            {
                                int iTestTotalMargin = (iActualYAxisCount - 1) * iTestMargin;
                                float fTestSegmentHeight = (segmentInfo.GraphHeight - iTestTotalMargin) / iActualYAxisCount;
                                if (fTestSegmentHeight > 1) // All is well. Still above 1 pixel. Suitable margin found.
                                {
                                    fActualSegmentHeight = fTestSegmentHeight; // Assign found valid segment height.
                                    fMarginBetweenSegments = iTestMargin; // Assign found margin between segments.
                                    break;
                                }
                            }
                            #endregion
                        }
                    }
                }

                // With no Y axes, the height is forced to 0, SegmentCount becomes 0 and both
                // arrays are empty.
                if (iActualYAxisCount == 0)
                {
                    fActualSegmentHeight = 0;
                }

                // Each segment starts one segment height plus one gap below the previous start.
                // With the example above, tops are at the top margin plus 0, 140 and 280, and each
                // bottom is its top plus 120.
                float fTotalSegmentHeight = fActualSegmentHeight + fMarginBetweenSegments;

                // Put info to graph segment info struct.
                segmentInfo.SegmentCount = iActualYAxisCount;
                segmentInfo.SegmentTops = new float[segmentInfo.SegmentCount];
                segmentInfo.SegmentBottoms = new float[segmentInfo.SegmentCount];
                for (int iSet = 0; iSet < segmentInfo.SegmentCount; iSet++)
                {
                    segmentInfo.SegmentTops[iSet] = segmentInfo.FirstSegmentTop + iSet * fTotalSegmentHeight;
                    segmentInfo.SegmentBottoms[iSet] = segmentInfo.SegmentTops[iSet] + fActualSegmentHeight;
                }
            }
            #endregion

            #region Segmented, independent of mathematical setting.
            else if (yAxisLayout == YAxesLayout.Segmented)
            {
                // Segmented with more than one segment copies each stored segment's top and height
                // unchanged, with no gap or usable-height scaling applied here. Reaching this
                // branch means m_axisLayout is set, since without it the segment count stays 0.
                segmentInfo.SegmentCount = setSegmentedCount;
                segmentInfo.SegmentTops = new float[setSegmentedCount];
                segmentInfo.SegmentBottoms = new float[setSegmentedCount];
                for (int iSegmentedSet = 0; iSegmentedSet < setSegmentedCount; iSegmentedSet++)
                {
                    segmentInfo.SegmentTops[iSegmentedSet] = m_axisLayout.m_listYAxisSegments[iSegmentedSet].fTop;
                    segmentInfo.SegmentBottoms[iSegmentedSet] = segmentInfo.SegmentTops[iSegmentedSet] + m_axisLayout.m_listYAxisSegments[iSegmentedSet].fHeight;
                }
            }
            #endregion
            return segmentInfo;
        }

        /// <summary>Fits all axes so that all series data is shown.</summary>
        [Description("Fits all axes so that all series data is shown.")]
        public void FitView()
        {
            #region Check parameters.
            if (Chart == null)
            {
                return;
            }
            #endregion

            // Every path after this point has to reach EndUpdate, including the early return for
            // invalid aspect ratio indexes.
            Chart.BeginUpdate();

            #region Fit for Map.
            if (m_map != null && m_map.m_mapType != MapType.MapTypeNone)
            {
                double dMinLongitude = m_map.m_dMinLongitude;
                double dMaxLongitude = m_map.m_dMaxLongitude;
                double dMinLatitude = m_map.m_dMinLatitude;
                double dMaxLatitude = m_map.m_dMaxLatitude;

                // A map view is fitted to the map's own current longitude and latitude bounds,
                // with the series-data flag set before the call. The axes are not fitted one by
                // one on this path.
                m_map.m_bIsFittingForSeriesData = true;
                m_map.Fit(dMinLongitude, dMinLatitude, dMaxLongitude, dMaxLatitude);
            }
            #endregion
            #region Fit for normal graph.
            else
            {
                // Aspect ratio None fits all axes independently. Any other setting fits one chosen
                // X and Y pair and then widens one of their spans.
                if (m_zoomPanOptions.m_aspectRatio.m_aspectRatio == ViewAspectRatio.None)
                {
                    #region Fit axes without aspect ratio.
                    {
                        #region Fit view X axes.

                        if (m_listXAxes != null)
                        {
                            // Every X axis is fitted first and every Y axis after it; the render
                            // flag returned by each call is discarded.
                            foreach (AxisX axisX in m_listXAxes)
                            {
                                bool bDoRendering;
                                axisX.FitView(out bDoRendering, false);
                            }
                        }

                        #endregion
                    }

                    {
                        #region Fit view Y axes.

                        if (m_listYAxes != null)
                        {
                            foreach (AxisY axisY in m_listYAxes)
                            {
                                bool bDoRendering;
                                // Y fitting passes the pixel margin and the
                                // ignore-zeros-in-log-fit option from the view's zoom and pan
                                // settings.
                                axisY.FitView(true, 0.0, m_zoomPanOptions.m_iViewFitYMarginPixels, out bDoRendering, false, m_zoomPanOptions.m_bIgnoreZerosInLogFit, false, 0.0, 0.0);
                            }
                        }
                        #endregion
                    }
                    #endregion
                }
                else // There is some aspect ratio.
                {
                    #region Fit axes with aspect ratio.
                    // Get aspect ratio options.
                    AspectRatioOptions aspectRatioOptions = m_zoomPanOptions.m_aspectRatio;
                    // The aspect ratio path needs one X axis and one Y axis picked by index. Any
                    // index out of range ends the update and leaves every axis unfitted.
                    if (aspectRatioOptions.m_iXAxisIndex < 0 || m_listXAxes.Count <= aspectRatioOptions.m_iXAxisIndex || aspectRatioOptions.m_iYAxisIndex < 0 || m_listYAxes.Count <= aspectRatioOptions.m_iYAxisIndex)
                    {
                        Chart.EndUpdate();
                        return;
                    }
                    AxisX axisX = m_listXAxes[aspectRatioOptions.m_iXAxisIndex];
                    AxisY axisY = m_listYAxes[aspectRatioOptions.m_iYAxisIndex];

                    #region Fit both X and Y axis in same step.

                    bool bDoRendering;

                    // The chosen pair is fitted first, and the spans this produces are the basis
                    // for the ratio adjustment below.
                    axisX.FitView(out bDoRendering, true);
                    axisY.FitView(true, 0.0, m_zoomPanOptions.m_iViewFitYMarginPixels, out bDoRendering, true, m_zoomPanOptions.m_bIgnoreZerosInLogFit, false, 0.0, 0.0);
                    #endregion

                    #region Y-axis fitting with aspect ratio.

                    // Aspect ratio works like this:
                    // 1. X and Y axis are fit to view.
                    // 2. Range (value to pixel size) is calculated for both X and Y axis after which aspect ratio between X and Y ranges is calculated.
                    // 3. Ratio is calculated by comparing screen (graph top, left, width and height) aspect ratio with dRatioOfWH (axis value range aspect ratio).
                    // 4. If given automatically adjusted axis needs to be shortened (to achieve equal aspect ratio), that axis is scaled to another direction.
                    // - This kind of approach is needed when largest dimension is adjusted to be smaller and it will hit outside of controls limits.

                    double dValueYCenter = (axisY.Maximum + axisY.Minimum) / 2;

                    // Width-to-height ratio of the plot area in pixels, margins excluded. Example:
                    // 800 by 400 gives 2.
                    double dScreenRatio = (double)(this.Chart.GraphWidth - m_iMarginLeft - m_iMarginRight) / (this.Chart.GraphHeight - m_iMarginTop - m_iMarginBottom);

                    ViewAspectRatio eAspectRatio = aspectRatioOptions.m_aspectRatio;
                    if (eAspectRatio == ViewAspectRatio.Manual)
                    {
                        // Manual mode multiplies the pixel ratio by the configured width-to-height
                        // factor. AutoLatitude hands it to the map conversion together with the Y
                        // centre value.
                        dScreenRatio = aspectRatioOptions.m_dManualAspectRatioWH * dScreenRatio;
                    }
                    else if (eAspectRatio == ViewAspectRatio.AutoLatitude)
                    {
                        dScreenRatio = Map.ConvertHourPerPixelToRatio(dScreenRatio, dValueYCenter);
                    }


                    double dXSpan = axisX.Maximum - axisX.Minimum;
                    double dYSpan = axisY.Maximum - axisY.Minimum;
                    double dXMiddle = (axisX.Maximum + axisX.Minimum) / 2;

                    double dXSpanNew = dXSpan;
                    double dYSpanNew = dYSpan;

                    // Apply ratio.
                    if (dScreenRatio < 1) // X value span is larger than Y value span (screen ratio)
                    {
                        // A ratio below 1 grows the Y span to X span / ratio; otherwise the X span
                        // grows to Y span × ratio. Example: ratio 2 and spans 10 and 10 give a new
                        // X span of 20.
                        dYSpanNew = dXSpan / dScreenRatio;
                    }
                    else // X and Y are reversed.
                    {
                        dXSpanNew = dYSpan * dScreenRatio;
                    }

                    // Make sure that original bounds are kept. Shorten the dimension which needs to be shortened.
                    if (dYSpanNew < dYSpan)
                    {
                        // These two checks keep each new span at least as wide as the fitted one,
                        // so the fitted data stays in view. Example: ratio 2, X span 30 and Y span
                        // 10 give an X span of 20, which is below 30, so X stays 30 and Y becomes
                        // 15.
                        dYSpanNew = dYSpan;
                        dXSpanNew = dYSpanNew * dScreenRatio;
                    }

                    if (dXSpanNew < dXSpan)
                    {
                        dXSpanNew = dXSpan;
                        dYSpanNew = dXSpanNew / dScreenRatio;
                    }

                    // Both axes are re-centred on their fitted middles. The minimum is written to
                    // the field and the maximum through the Maximum property, in that order.
                    axisX.m_dMinimum = dXMiddle - dXSpanNew / 2;
                    axisX.Maximum = dXMiddle + dXSpanNew / 2;
                    axisY.m_dMinimum = dValueYCenter - dYSpanNew / 2;
                    axisY.Maximum = dValueYCenter + dYSpanNew / 2;
                    #endregion
                    #endregion
                }
            }
            #endregion

            // The auto label locator, when present, is invalidated only after every axis range has
            // been set.
            if(m_autoLabelLocator != null)
                m_autoLabelLocator.Invalidate();

            Chart.EndUpdate();
        }

        #endregion
        #region GetYAxesInSegment

        /// <summary>
        /// Return list of Y axes in segment.
        /// Depending on the layout type.
        /// Layered: returns all Y axes in the view.
        /// Stacked: returns axis of the given segment.
        /// Segmented: returns all Y axes of assigned layout segment.
        /// </summary>
        /// <param name="segmentIndex">The zero based index of the segment layout.</param>
        public IList<AxisY> GetYAxesInSegment(int segmentIndex)
        {
            #region Check parameters.
            // With no layout object, or no Y axis list, the view's own list is returned as is,
            // which may be null.
            if (m_axisLayout == null || m_listYAxes == null)
            {
                return m_listYAxes;
            }
            #endregion

            if (m_axisLayout.m_YAxesLayout == YAxesLayout.Layered)
            {
                // Layered returns the view's list reference itself, not a copy, so changes made
                // through it affect the view.
                return m_listYAxes;
            }
            else if (m_axisLayout.m_YAxesLayout == YAxesLayout.Stacked)
            {
                List<AxisY> listAxes = new List<AxisY>();
                // Stacked maps segment index to axis index one to one, and an out-of-range index
                // gives an empty list.
                if (segmentIndex >= 0 && segmentIndex < m_listYAxes.Count)
                {
                    listAxes.Add(m_listYAxes[segmentIndex]);
                }
                return listAxes;
            }
            else if (m_axisLayout.m_YAxesLayout == YAxesLayout.Segmented)
            {
                List<AxisY> listAxes = new List<AxisY>();

                foreach (AxisY axisY in m_listYAxes)
                {
                    // Segmented collects every axis whose stored segment index equals the
                    // requested one; a negative index matches none.
                    if (segmentIndex >= 0 && axisY.m_iSegmentIndex == segmentIndex)
                    {
                        listAxes.Add(axisY);
                    }
                }

                return listAxes;
            }
            // A layout value other than the three handled above gives null.
            return null;
        }
        #endregion
        #region Public methods related triggering.
        /// <summary>
        /// Clears both manual trigger callbacks on every X axis that has a triggering object; Y
        /// axes are not touched.
        /// </summary>
        internal void ClearAllAxisTriggerReferences()
        {
            if (m_listXAxes != null)
            {
                foreach (AxisX axisX in m_listXAxes)
                {
                    if (axisX.m_triggering != null)
                    {
                        axisX.m_triggering.m_onManualTriggered = null;
                        axisX.m_triggering.m_onManualUnTriggered = null;
                    }
                }
            }
        }
        #endregion
        #region Public methods related to PersistentSeriesRenderingLayers.
        /// <summary>Returns the list of the PersistentSeriesRenderingLayers.</summary>
        public List<PersistentSeriesRenderingLayerBase> GetPersistentSeriesRenderingLayers()
        {
            // Returns the internal list itself, so additions or removals by the caller change the
            // view's layers.
            return m_listPersistentSeriesRenderingLayers;
        }



        #endregion




        #region Events of settings to be refreshed.
        internal override void RefreshBarPositionsForBarNodeMeshLineChartDataSorter()
        {
            // Each 2D series recomputes its X and Y maximum after a bar position change.
            IList<SeriesBaseXY> arSeriesXY = GetAll2DSeries();
            foreach (SeriesBaseXY series in arSeriesXY)
            {
                series.UpdateXYMaxAfterBarPositionChange();
            }
        }

        internal void NotifyAxisChangeRedrawRequest(AxisBase axisNotNull)
        {
            // Both axis kinds make the same call, and any other AxisBase subtype is ignored.
            if (axisNotNull is AxisY)
            {
                axisNotNull.RedrawAndInvalidateData();
            }
            else if (axisNotNull is AxisX)
            {
                axisNotNull.RedrawAndInvalidateData();
            }
        }

        /// <summary>To be called when axis scale type changes.</summary>
        internal void AxisTypeChanged()
        {
            // Every Y axis and then every X axis redraws and invalidates its data, and a render is
            // requested afterwards if a chart is attached.
            if (m_listYAxes != null)
            {
                foreach (AxisY axisY in m_listYAxes)
                {
                    axisY.RedrawAndInvalidateData();
                }
            }
            if (m_listXAxes != null)
            {
                foreach (AxisX axisX in m_listXAxes)
                {
                    axisX.RedrawAndInvalidateData();
                }
            }
            if (Chart != null) 
            {
                Chart.RenderNow = true;
            }
        }



        internal void SettingChangedForBarChart()
        {
            // Only bar series are marked, and only the label recalculation flag is set; unlike the
            // next handler, this one does not set RenderNow. m_listBarSeries is iterated without a
            // null check.
            foreach (BarSeries barSeries in m_listBarSeries)
            {
                barSeries.MarkRejustmentNeeded();
            }

            if (m_autoLabelLocator != null) 
            {
                m_autoLabelLocator.m_bRecalculate = true;
            }
        }

        internal void SettingChangedForSeriesInSegment()
        {
            // Marks every 2D series for readjustment, not only those in one segment.
            IList<SeriesBaseXY> arSeriesXY = GetAll2DSeries();
            foreach (SeriesBaseXY seriesXY in arSeriesXY) 
            {
                seriesXY.MarkRejustmentNeeded();    
            }

            // Note: Repaint triggered with RenderNow=true;
            // Fixes problem where settings changed from code are not shown instantly. One must move mouse to trigger graph repaint and see effect if real application.
            if (Chart != null) 
            {
                Chart.RenderNow = true;
            }

            if (m_autoLabelLocator != null) { m_autoLabelLocator.m_bRecalculate = true; }
        }

        internal void SettingChangedForAnnotations()
        {
            // Marks each annotation for readjustment without requesting a render.
            foreach (AnnotationXY annotationXY in m_listAnnotations)
            {
                annotationXY.MarkRejustmentNeeded();
            }
        }

        private void SettingChangedForAxisOptions(AxisY axisY)
        {
            // Notify all series of axis Y parameter change.
            IList<SeriesBaseXY> arSeriesXY = GetSeriesOfAxisY(axisY);
            // Only series bound to this Y axis are marked. GetSeriesOfAxisY finds them and may
            // also set sub-node owners on series that had no direct Y axis.
            foreach (SeriesBaseXY series in arSeriesXY)
            {
                series.MarkRejustmentNeeded();
            }

            // Note: Repaint triggered with RenderNow=true;
            // Fixes problem where settings changed from code are not shown instantly. One must move mouse to trigger graph repaint and see effect if real application.
            if (Chart != null)
            {
                Chart.RenderNow = true;
            }

            if (m_autoLabelLocator != null) { m_autoLabelLocator.m_bRecalculate = true; }
        }

        private void SettingChangedForAxisOptions(AxisX axisX, bool bShiftableToNewest)
        {
            // Notify all series of axis X parameter change.
            IList<SeriesBaseXY> arSeriesXY = GetSeriesOfAxisX(axisX);
            foreach (SeriesBaseXY series in arSeriesXY)
            {
                // When bShiftableToNewest is true, series implementing IRealtimeShiftable are left
                // unmarked and all others are marked. When it is false, every series on the axis
                // is marked.
                if (series is IRealtimeShiftable && bShiftableToNewest == true)
                {
                    //Do nothing.
                }
                else
                {
                    series.MarkRejustmentNeeded();
                }
            }

            // Note: Repaint triggered with RenderNow=true;
            // Fixes problem where settings changed from code are not shown instantly. One must move mouse to trigger graph repaint and see effect if real application.
            if (Chart != null)
            {
                Chart.RenderNow = true;
            }

            if (m_autoLabelLocator != null) 
            { 
                m_autoLabelLocator.m_bRecalculate = true; 
            }
        }
        #endregion



        #region Public methods for series list related to axis.
        /// <summary>Get list of series having the given Y axis assigned.</summary>
        [Description("Get list of series having the given Y axis assigned.")]
        public IList<SeriesBaseXY> GetSeriesOfAxisY(AxisY axisY)
        {
            // Walks thirteen series lists in a fixed order, so the result is grouped by series
            // type in that order, and returns a new list on each call. None of these lists is
            // null-checked, so all of them have to exist.
            List<SeriesBaseXY> listSeriesXY = new List<SeriesBaseXY>();

            #region Get list of FreeformPointLineSeries.
            foreach (FreeformPointLineSeries ptlineseries in m_listFreeformPointLineSeries)
            {
                // A series with no direct Y axis first gets SetSubNodeOwners(this), and the
                // comparison then uses whatever the field holds afterwards, so this lookup can
                // change series state. Matching is by reference, and a null axisY matches series
                // whose field is still null. Every list below follows the same pattern.
                if (ptlineseries.m_axisYAssignedDirectly == null)
                {
                    ptlineseries.SetSubNodeOwners(this);
                }
                if (ptlineseries.m_axisYAssignedDirectly == axisY)
                {
                    listSeriesXY.Add(ptlineseries);
                }
            }
            #endregion
            #region Get list of PointLineSeries.
            foreach (PointLineSeries ptlineseries in m_listPointLineSeries)
            {
                if (ptlineseries.m_axisYAssignedDirectly == null) 
                { 
                    ptlineseries.SetSubNodeOwners(this); 
                }
                if (ptlineseries.m_axisYAssignedDirectly == axisY)
                {
                    listSeriesXY.Add(ptlineseries);
                }
            }
            #endregion
            #region Get list of SampleDataSeries.
            foreach (SampleDataSeries sampleseries in m_listSampleDataSeries)
            {
                if (sampleseries.m_axisYAssignedDirectly == null) 
                { 
                    sampleseries.SetSubNodeOwners(this); 
                }
                if (sampleseries.m_axisYAssignedDirectly == axisY)
                {
                    listSeriesXY.Add(sampleseries);
                }
            }
            #endregion
            #region Get list of ConstantLineSeries.
            foreach (ConstantLine constlineseries in m_listConstantLineSeries)
            {
                if (constlineseries.m_axisYAssignedDirectly == null) 
                { 
                    constlineseries.SetSubNodeOwners(this); 
                }
                if (constlineseries.m_axisYAssignedDirectly == axisY)
                {
                    listSeriesXY.Add(constlineseries);
                }
            }
            #endregion
            #region Get list of BarSeries.
            foreach (BarSeries barseries in m_listBarSeries)
            {
                if (barseries.m_axisYAssignedDirectly == null) 
                { 
                    barseries.SetSubNodeOwners(this); 
                }
                if (barseries.m_axisYAssignedDirectly == axisY)
                {
                    listSeriesXY.Add(barseries);
                }
            }
            #endregion
            #region Get list of Bands.
            foreach (Band band in m_listBands)
            {
                if (band.m_axisYAssignedDirectly == null) 
                { 
                    band.SetSubNodeOwners(this); 
                }
                if (band.m_axisYAssignedDirectly == axisY)
                {
                    listSeriesXY.Add(band);
                }
            }
            #endregion
            #region Get list of StockStickSeries.
            foreach (StockSeries stockSeries in m_listStockStickSeries)
            {
                if (stockSeries.m_axisYAssignedDirectly == null)
                {
                    stockSeries.SetSubNodeOwners(this);
                }
                if (stockSeries.m_axisYAssignedDirectly == axisY)
                {
                    listSeriesXY.Add(stockSeries);
                }
            }
            #endregion
            #region Get list of AreaSeries.
            foreach (AreaSeries areaSeries in m_listAreaSeries)
            {
                if (areaSeries.m_axisYAssignedDirectly == null)
                {
                    areaSeries.SetSubNodeOwners(this);
                }
                if (areaSeries.m_axisYAssignedDirectly == axisY)
                {
                    listSeriesXY.Add(areaSeries);
                }
            }
            #endregion
            #region Get list of HighLowSeries.
            foreach (HighLowSeries highLowSeries in m_listHighLowSeries)
            {
                if (highLowSeries.m_axisYAssignedDirectly == null)
                {
                    highLowSeries.SetSubNodeOwners(this);
                }
                if (highLowSeries.m_axisYAssignedDirectly == axisY)
                {
                    listSeriesXY.Add(highLowSeries);
                }
            }
            #endregion
            #region Get list of IntensityGridSeries.
            foreach (IntensityGridSeries intensityGridSeries in m_listIntensityGridSeries)
            {
                if (intensityGridSeries.m_axisYAssignedDirectly == null)
                {
                    intensityGridSeries.SetSubNodeOwners(this);
                }
                if (intensityGridSeries.m_axisYAssignedDirectly == axisY)
                {
                    listSeriesXY.Add(intensityGridSeries);
                }
            }
            #endregion
            #region Get list of IntensityMeshSeries.
            foreach (IntensityMeshSeries intensityMeshSeries in m_listIntensityMeshSeries)
            {
                if (intensityMeshSeries.m_axisYAssignedDirectly == null)
                {
                    intensityMeshSeries.SetSubNodeOwners(this);
                }
                if (intensityMeshSeries.m_axisYAssignedDirectly == axisY)
                {
                    listSeriesXY.Add(intensityMeshSeries);
                }
            }
            #endregion
            #region Get list of PolygonSeries.
            foreach (PolygonSeries polygonSeries in m_listPolygonSeries)
            {
                if (polygonSeries.m_axisYAssignedDirectly == null)
                {
                    polygonSeries.SetSubNodeOwners(this);
                }
                if (polygonSeries.m_axisYAssignedDirectly == axisY)
                {
                    listSeriesXY.Add(polygonSeries);
                }
            }
            #endregion
            #region Get list of LineCollections.
            foreach (LineCollection polygonSeries in m_listLineCollections)
            {
                if (polygonSeries.m_axisYAssignedDirectly == null)
                {
                    polygonSeries.SetSubNodeOwners(this);
                }
                if (polygonSeries.m_axisYAssignedDirectly == axisY)
                {
                    listSeriesXY.Add(polygonSeries);
                }
            }
            #endregion

            return listSeriesXY;
        }

        /// <summary>Get list of series having the given X axis assigned.</summary>
        [Description("Get list of series having the given X axis assigned.")]
        public IList<SeriesBaseXY> GetSeriesOfAxisX(AxisX axisX)
        {
            // Mirrors GetSeriesOfAxisY over the same thirteen lists in the same order, comparing
            // the direct X axis field instead. Series whose X field is null get the same
            // SetSubNodeOwners call first.
            List<SeriesBaseXY> listSeriesXY = new List<SeriesBaseXY>();

            #region Get list of FreeformPointLineSeries.
            foreach (FreeformPointLineSeries ptlineseries in m_listFreeformPointLineSeries)
            {
                if (ptlineseries.m_axisXAssignedDirectly == null)
                {
                    ptlineseries.SetSubNodeOwners(this);
                }
                if (ptlineseries.m_axisXAssignedDirectly == axisX)
                {
                    listSeriesXY.Add(ptlineseries);
                }
            }
            #endregion
            #region Get list of PointLineSeries.
            foreach (PointLineSeries ptlineseries in m_listPointLineSeries)
            {
                if (ptlineseries.m_axisXAssignedDirectly == null) 
                { 
                    ptlineseries.SetSubNodeOwners(this); 
                }
                if (ptlineseries.m_axisXAssignedDirectly == axisX)
                {
                    listSeriesXY.Add(ptlineseries);
                }
            }
            #endregion
            #region Get list of SampleDataSeries.
            foreach (SampleDataSeries sampleseries in m_listSampleDataSeries)
            {
                if (sampleseries.m_axisXAssignedDirectly == null) 
                { 
                    sampleseries.SetSubNodeOwners(this); 
                }
                if (sampleseries.m_axisXAssignedDirectly == axisX)
                {
                    listSeriesXY.Add(sampleseries);
                }
            }
            #endregion
            #region Get list of ConstantLineSeries.
            foreach (ConstantLine constlineseries in m_listConstantLineSeries)
            {
                if (constlineseries.m_axisXAssignedDirectly == null) 
                { 
                    constlineseries.SetSubNodeOwners(this); 
                }
                if (constlineseries.m_axisXAssignedDirectly == axisX)
                {
                    listSeriesXY.Add(constlineseries);
                }
            }
            #endregion
            #region Get list of BarSeries.
            foreach (BarSeries barseries in m_listBarSeries)
            {
                if (barseries.m_axisXAssignedDirectly == null) 
                { 
                    barseries.SetSubNodeOwners(this); 
                }
                if (barseries.m_axisXAssignedDirectly == axisX)
                {
                    listSeriesXY.Add(barseries);
                }
            }
            #endregion
            #region Get list of Bands.
            foreach (Band band in m_listBands)
            {
                if (band.m_axisXAssignedDirectly == null) 
                { 
                    band.SetSubNodeOwners(this); 
                }
                if (band.m_axisXAssignedDirectly == axisX)
                {
                    listSeriesXY.Add(band);
                }
            }
            #endregion
            #region Get list of StockStickSeries.
            foreach (StockSeries stockSeries in m_listStockStickSeries)
            {
                if (stockSeries.m_axisXAssignedDirectly == null)
                {
                    stockSeries.SetSubNodeOwners(this);
                }
                if (stockSeries.m_axisXAssignedDirectly == axisX)
                {
                    listSeriesXY.Add(stockSeries);
                }
            }
            #endregion
            #region Get list of AreaSeries.
            foreach (AreaSeries areaSeries in m_listAreaSeries)
            {
                if (areaSeries.m_axisXAssignedDirectly == null)
                {
                    areaSeries.SetSubNodeOwners(this);
                }
                if (areaSeries.m_axisXAssignedDirectly == axisX)
                {
                    listSeriesXY.Add(areaSeries);
                }
            }
            #endregion
            #region Get list of HighLowSeries.
            foreach (HighLowSeries highLowSeries in m_listHighLowSeries)
            {
                if (highLowSeries.m_axisXAssignedDirectly == null)
                {
                    highLowSeries.SetSubNodeOwners(this);
                }
                if (highLowSeries.m_axisXAssignedDirectly == axisX)
                {
                    listSeriesXY.Add(highLowSeries);
                }
            }
            #endregion
            #region Get list of IntensityGridSeries.
            foreach (IntensityGridSeries intensityGridSeries in m_listIntensityGridSeries)
            {
                if (intensityGridSeries.m_axisXAssignedDirectly == null)
                {
                    intensityGridSeries.SetSubNodeOwners(this);
                }
                if (intensityGridSeries.m_axisXAssignedDirectly == axisX)
                {
                    listSeriesXY.Add(intensityGridSeries);
                }
            }
            #endregion
            #region Get list of IntensityMeshSeries.
            foreach (IntensityMeshSeries intensityMeshSeries in m_listIntensityMeshSeries)
            {
                if (intensityMeshSeries.m_axisXAssignedDirectly == null)
                {
                    intensityMeshSeries.SetSubNodeOwners(this);
                }
                if (intensityMeshSeries.m_axisXAssignedDirectly == axisX)
                {
                    listSeriesXY.Add(intensityMeshSeries);
                }
            }
            #endregion
            #region Get list of PolygonSeries.
            foreach (PolygonSeries polygonSeries in m_listPolygonSeries)
            {
                if (polygonSeries.m_axisXAssignedDirectly == null)
                {
                    polygonSeries.SetSubNodeOwners(this);
                }
                if (polygonSeries.m_axisXAssignedDirectly == axisX)
                {
                    listSeriesXY.Add(polygonSeries);
                }
            }
            #endregion
            #region Get list of LineCollections.
            // Line collections are checked last, so any matches among them end the returned list.
            foreach (LineCollection lineCollection in m_listLineCollections)
            {
                if (lineCollection.m_axisXAssignedDirectly == null)
                {
                    lineCollection.SetSubNodeOwners(this);
                }
                if (lineCollection.m_axisXAssignedDirectly == axisX)
                {
                    listSeriesXY.Add(lineCollection);
                }
            }
            #endregion

            return listSeriesXY;
        }
        #endregion
    }
        #endregion
}
