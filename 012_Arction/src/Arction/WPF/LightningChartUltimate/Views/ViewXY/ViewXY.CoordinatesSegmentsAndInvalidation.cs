/*
 * Maps chart data to screen pixels and back, works out how the graph area is split into Y-axis
 * segments, fits axis ranges to the data, and marks axes, series and annotations for
 * recalculation. The three ZFC overloads share one scheme: a horizontal pixel span of B.SZ minus
 * one minus the left and right margins, and a vertical span of graphHeight minus one from
 * graphTop. Mirrored formulas handle reversed axes, and ETB-based formulas handle non-linear
 * scales. DED inverts the linear scale for pixel distances. FitView and the invalidation helpers
 * act through the shared B, the margin fields, m_listXAxes, m_listYAxes and m_autoLabelLocator,
 * and several helpers end by setting B.BW and the label locator's m_bRecalculate flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using Arction.WPF.LightningChartUltimate;
using Arction.WPF.LightningChartUltimate.SeriesXY;
using Arction.WPF.LightningChartUltimate.Axes;
using Arction.WPF.LightningChartUltimate.Annotations;
using Arction.WPF.LightningChartUltimate.TypeConverters;
using Arction.WPF.LightningChartUltimate.Maps;


namespace Arction.WPF.LightningChartUltimate.Views.ViewXY
{
	/// <summary>
	/// XY graph view. Allows super-fast data visualization in XY graph.
	/// </summary>
	public partial class ViewXY : ViewBase
	{
		/// <summary>
		/// Converts axis value to view pixel coordinates when chart is performed in combined axes mode.
		/// </summary>
		/// <param name="points">Axis values.</param>
		/// <param name="graphTop">Graph top coordinate.</param>
		/// <param name="graphHeight">Graph height.</param>
		/// <param name="xMin">Axis X value to adjust graph left coordinate.</param>
		/// <param name="xMax">Axis X value to adjust graph right coordinate.</param>
        /// <param name="axisX">Axis X.</param>
		/// <param name="axisY">Axis Y.</param>
		/// <returns>Converts axis values to view pixel coordinates when chart is performed in combined axes mode.</returns>
        internal PointFloat[] ZFC(PointFloat[] points, float graphTop, float graphHeight, double xMin, double xMax, AxisX axisX, AxisY axisY)
		{
			// This overload returns an empty array on null input or a null B, while the other two
			// ZFC overloads return null in the same case, so callers must handle both results.
			if (points == null || B == null)
			{
				return new PointFloat[0];
			}

			int nPointCount = points.Length;
			// The output keeps the input's length and index order; X and Y of each point are
			// filled separately, possibly by different passes below.
			PointFloat[] ptfNewPoints = new PointFloat[nPointCount];

            double dRatioX = 0, dRatioY = 0;

            // When both axes are linear, both coordinates are computed in one loop and the method
            // returns early at the end of this block; the later Y pass is reached only for the
            // mixed or non-linear cases.
            if (axisY.m_scaleType == ScaleType.Linear && axisX.m_scaleType == ScaleType.Linear)
            {
                // Pixels per X unit. Example: B.SZ 500 and margins 50 left and 30 right give 419
                // pixels; with xMin 0 and xMax 100 the ratio is 4.19. A zero span leaves the ratio
                // at 0, so every point lands on the left margin (or on the right edge when
                // reversed).
                if (xMax - xMin != 0)
                    dRatioX = (B.SZ - 1 - m_iMarginLeft - m_iMarginRight) / (xMax - xMin);


                // Pixels per Y unit over the axis's own minimum and maximum. Example: graphHeight
                // 201, minimum 0 and maximum 100 give a ratio of 2. A zero span leaves it at 0,
                // which pins every Y to the segment's bottom row (or to graphTop when reversed).
                if (axisY.m_dMaximum - axisY.m_dMinimum != 0)
                    dRatioY = (graphHeight - 1) / (axisY.m_dMaximum - axisY.m_dMinimum);


                // For a reversed Y axis the double negative makes the expression graphTop plus the
                // offset, so the minimum sits at the top and values grow downward. With graphTop
                // 10 and ratio 2, Y 25 maps to 60.
                if (axisY.m_bReversed)
                {
                    if (axisX.m_bReversed)
                    {
                        for (int i = 0; i < nPointCount; i++)
                        {
                            // A reversed X axis is measured leftward from B.SZ minus the right
                            // margin. With the numbers above, X 50 maps to 470 - 209.5 = 260.5.
                            ptfNewPoints[i].X = B.SZ - m_iMarginRight - (float)((points[i].X - xMin) * dRatioX);
                            ptfNewPoints[i].Y = graphTop - (float)((points[i].Y - axisY.m_dMinimum) * -dRatioY);
                        }
                    }
                    else
                    {
                        for (int i = 0; i < nPointCount; i++)
                        {
                            // A normal X axis is measured rightward from the left margin. X 50
                            // gives 50 + 209.5 = 259.5.
                            ptfNewPoints[i].X = m_iMarginLeft + (float)((points[i].X - xMin) * dRatioX);
                            ptfNewPoints[i].Y = graphTop - (float)((points[i].Y - axisY.m_dMinimum) * -dRatioY);
                        }
                    }
                }
                else
                {
                    if (axisX.m_bReversed)
                    {
                        for (int i = 0; i < nPointCount; i++)
                        {
                            ptfNewPoints[i].X = B.SZ - m_iMarginRight - (float)((points[i].X - xMin) * dRatioX);
                            // A normal Y axis counts up from the bottom pixel row graphTop +
                            // graphHeight - 1. With graphTop 10, height 201 and ratio 2, Y 25 maps
                            // to 210 - 50 = 160.
                            ptfNewPoints[i].Y = graphTop + graphHeight - 1 - (float)((points[i].Y - axisY.m_dMinimum) * dRatioY);
                        }
                    }
                    else
                    {
                        for (int i = 0; i < nPointCount; i++)
                        {
                            ptfNewPoints[i].X = m_iMarginLeft + (float)((points[i].X - xMin) * dRatioX);
                            ptfNewPoints[i].Y = graphTop + graphHeight - 1 - (float)((points[i].Y - axisY.m_dMinimum) * dRatioY);
                        }
                    }
                }

                return ptfNewPoints;
            }
            else if (axisX.m_scaleType == ScaleType.Linear)
            {
                if (xMax - xMin != 0)
                    dRatioX = (B.SZ - 1 - m_iMarginLeft - m_iMarginRight) / (xMax - xMin);

                if (axisX.m_bReversed)
                {
                    for (int i = 0; i < nPointCount; i++)
                    {
                        ptfNewPoints[i].X = B.SZ - m_iMarginRight - (float)((points[i].X - xMin) * dRatioX);
                    }
                }
                else
                {
                    for (int i = 0; i < nPointCount; i++)
                    {
                        ptfNewPoints[i].X = m_iMarginLeft + (float)((points[i].X - xMin) * dRatioX);
                    }
                }
            }
            else
            {
                // For a non-linear X axis, both limits and each value go through axisX.ETB. The
                // position is then linear in ETB space: (ETB(v) - ETB(xMin)) / (ETB(xMax) -
                // ETB(xMin)) of the horizontal pixel span.
                double dMinLg = axisX.ETB(xMin);
                double dMaxLg = axisX.ETB(xMax);
                double dLgDiff = dMaxLg - dMinLg;
                double dVal;

                if (axisX.m_bReversed)
                {
                    for (int i = 0; i < nPointCount; i++)
                    {
                        dVal = points[i].X;
                        ptfNewPoints[i].X = B.SZ - m_iMarginRight - (float)((axisX.ETB(dVal) - dMinLg) * (B.SZ - 1 - m_iMarginLeft - m_iMarginRight) / dLgDiff);
                    }
                }
                else
                {
                    for (int i = 0; i < nPointCount; i++)
                    {
                        dVal = points[i].X;
                        ptfNewPoints[i].X = m_iMarginLeft + (float)((axisX.ETB(dVal) - dMinLg) * (B.SZ - 1 - m_iMarginLeft - m_iMarginRight) / dLgDiff);
                    }
                }

            }

            // This Y pass runs only when at least one axis is not linear. Its linear branch uses
            // the same formulas as the combined loop above.
            if (axisY.m_scaleType == ScaleType.Linear)
            {
                if (axisY.m_dMaximum - axisY.m_dMinimum != 0)
                    dRatioY = (graphHeight - 1) / (axisY.m_dMaximum - axisY.m_dMinimum);


                if (axisY.m_bReversed)
                {
                    for (int i = 0; i < nPointCount; i++)
                    {
                        ptfNewPoints[i].Y = graphTop - (float)((points[i].Y - axisY.m_dMinimum) * -dRatioY);
                    }
                }
                else
                {
                    for (int i = 0; i < nPointCount; i++)
                    {
                        ptfNewPoints[i].Y = graphTop + graphHeight - 1 - (float)((points[i].Y - axisY.m_dMinimum) * dRatioY);
                    }
                }
            }
            else
            {
                double dVal;

                if (axisY.m_bReversed)
                {
                    for (int i = 0; i < nPointCount; i++)
                    {
                        dVal = points[i].Y;
                        // For a non-linear Y axis the span ends are axisY.UC and axisY.TC rather
                        // than the axis minimum and maximum. When reversed, the value is counted
                        // down from graphTop instead of up from the bottom row.
                        ptfNewPoints[i].Y = graphTop + (float)((axisY.ETB(dVal) - axisY.UC) * (graphHeight - 1) / (axisY.TC - axisY.UC));
                    }
                }
                else
                {
                    for (int i = 0; i < nPointCount; i++)
                    {
                        dVal = points[i].Y;
                        ptfNewPoints[i].Y = graphTop + graphHeight - 1 - (float)((axisY.ETB(dVal) - axisY.UC) * (graphHeight - 1) / (axisY.TC - axisY.UC));
                    }
                }

            }

			return ptfNewPoints;
		}

		/// <summary>
		/// Converts axis value to view pixel coordinates when chart is performed in combined axes mode.
		/// </summary>
		/// <param name="points">Axis values.</param>
		/// <param name="graphTop">Graph top coordinate.</param>
		/// <param name="graphHeight">Graph height.</param>
		/// <param name="xMin">Axis X value to adjust graph left coordinate.</param>
		/// <param name="xMax">Axis X value to adjust graph right coordinate.</param>
		/// <param name="axisX">Axis X.</param>
		/// <param name="axisY">Axis Y.</param>
		/// <returns>Converts axis values to view pixel coordinates when chart is performed in combined axes mode.</returns>
        internal PointFloat[,] ZFC(IntensityPoint[,] points, float graphTop, float graphHeight, double xMin, double xMax, AxisX axisX, AxisY axisY)
		{
			// The grid overload returns null, not an empty array, on null input or a null B.
			if (points == null || (object)this.B == null)
			{
				return null;
			}

			// Dimension 0 is walked as width and dimension 1 as height, and the result has the
			// same shape, so [i, j] in the output matches [i, j] in the input.
			int width = points.GetLength(0);
			int height = points.GetLength(1);

			PointFloat[,] ptffTemp = new PointFloat[width, height];

            double dRatioX = 0;
            double dRatioY = 0;

            // This is the same combined fast path as the array overload, applied to every grid
            // cell, with an early return.
            if (axisX.m_scaleType == ScaleType.Linear && axisY.m_scaleType == ScaleType.Linear)
            {
                if (xMax - xMin != 0)
                    dRatioX = (this.B.SZ - 1 - m_iMarginLeft - m_iMarginRight) / (xMax - xMin);

                if (axisY.m_dMaximum - axisY.m_dMinimum != 0)
                    dRatioY = (graphHeight - 1) / (axisY.m_dMaximum - axisY.m_dMinimum);


                if (axisX.m_bReversed)
                {
                    // graphRight is computed once outside the loops; it equals B.SZ minus the
                    // right margin used by the reversed formula.
                    float graphRight = this.B.SZ - m_iMarginRight;

                    if (axisY.m_bReversed)
                    {
                        for (int i = 0; i < width; i++)
                        {
                            for (int j = 0; j < height; j++)
                            {
                                ptffTemp[i, j].X = graphRight - (float)((points[i, j].X - xMin) * dRatioX);
                                ptffTemp[i, j].Y = graphTop - (float)((points[i, j].Y - axisY.m_dMinimum) * -dRatioY);
                            }
                        }
                    }
                    else
                    {
                        for (int i = 0; i < width; i++)
                        {
                            for (int j = 0; j < height; j++)
                            {
                                ptffTemp[i, j].X = graphRight - (float)((points[i, j].X - xMin) * dRatioX);
                                ptffTemp[i, j].Y = graphTop + graphHeight - 1 - (float)((points[i, j].Y - axisY.m_dMinimum) * dRatioY);
                            }
                        }

                    }
                }
                else
                {
                    if (axisY.m_bReversed)
                    {
                        for (int i = 0; i < width; i++)
                        {
                            for (int j = 0; j < height; j++)
                            {
                                ptffTemp[i, j].X = m_iMarginLeft + (float)((points[i, j].X - xMin) * dRatioX);
                                ptffTemp[i, j].Y = graphTop - (float)((points[i, j].Y - axisY.m_dMinimum) * -dRatioY);
                            }
                        }
                    }
                    else
                    {
                        for (int i = 0; i < width; i++)
                        {
                            for (int j = 0; j < height; j++)
                            {
                                ptffTemp[i, j].X = m_iMarginLeft + (float)((points[i, j].X - xMin) * dRatioX);
                                ptffTemp[i, j].Y = graphTop + graphHeight - 1 - (float)((points[i, j].Y - axisY.m_dMinimum) * dRatioY);
                            }
                        }
                    }
                }

                return ptffTemp;
            }
            else if (axisX.m_scaleType == ScaleType.Logarithmic)
            {
                double dMinLg = axisX.ETB(xMin);
                double dMaxLg = axisX.ETB(xMax);
                double dLgDiff = dMaxLg - dMinLg;
                // The horizontal pixel span is stored as a float and divided by the ETB difference
                // of the X limits inside the loops.
                float dGraphWidth = this.B.SZ - 1 - m_iMarginLeft - m_iMarginRight;
                double dVal;

                if (axisX.m_bReversed)
                {
                    float graphRight = this.B.SZ - m_iMarginRight;

                    for (int i = 0; i < width; i++)
                    {
                        for (int j = 0; j < height; j++)
                        {
                            dVal = points[i, j].X;
                            ptffTemp[i, j].X = graphRight - (float)((axisX.ETB(dVal) - dMinLg) * dGraphWidth / dLgDiff);
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < width; i++)
                    {
                        for (int j = 0; j < height; j++)
                        {
                            dVal = points[i, j].X;
                            ptffTemp[i, j].X = m_iMarginLeft + (float)((axisX.ETB(dVal) - dMinLg) * dGraphWidth / dLgDiff);
                        }
                    }
                }
            }
            else
            {
                // This branch is reached when X is linear with a non-linear Y, or when X has a
                // scale type that is neither linear nor logarithmic; X is mapped linearly in both
                // cases.
                if (xMax - xMin != 0)
                    dRatioX = (this.B.SZ - 1 - m_iMarginLeft - m_iMarginRight) / (xMax - xMin);

                // This Y ratio is recomputed in the linear Y pass below, so the value set here is
                // not what that pass relies on.
                if (axisY.m_dMaximum - axisY.m_dMinimum != 0)
                    dRatioY = (graphHeight - 1) / (axisY.m_dMaximum - axisY.m_dMinimum);

                if (axisX.m_bReversed)
                {
                    float graphRight = this.B.SZ - m_iMarginRight;

                    for (int i = 0; i < width; i++)
                    {
                        for (int j = 0; j < height; j++)
                        {
                            ptffTemp[i, j].X = graphRight - (float)((points[i, j].X - xMin) * dRatioX);
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < width; i++)
                    {
                        for (int j = 0; j < height; j++)
                        {
                            ptffTemp[i, j].X = m_iMarginLeft + (float)((points[i, j].X - xMin) * dRatioX);
                        }
                    }
                }
            }

            // Y is filled for every cell in a separate pass. It reuses the linear formula or the
            // UC/TC-based non-linear formula of the array overload.
            if (axisY.m_scaleType == ScaleType.Linear)
            {
                if (axisY.m_dMaximum - axisY.m_dMinimum != 0)
                    dRatioY = (graphHeight - 1) / (axisY.m_dMaximum - axisY.m_dMinimum);


                if (axisY.m_bReversed)
                {
                    for (int i = 0; i < width; i++)
                    {
                        for (int j = 0; j < height; j++)
                        {
                            ptffTemp[i, j].Y = graphTop - (float)((points[i, j].Y - axisY.m_dMinimum) * -dRatioY);
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < width; i++)
                    {
                        for (int j = 0; j < height; j++)
                        {
                            ptffTemp[i, j].Y = graphTop + graphHeight - 1 - (float)((points[i, j].Y - axisY.m_dMinimum) * dRatioY);
                        }
                    }
                }
            }
            else
            {
                double dVal;

                if (axisY.m_bReversed)
                {
                    for (int i = 0; i < width; i++)
                    {
                        for (int j = 0; j < height; j++)
                        {
                            dVal = points[i, j].Y;
                            ptffTemp[i, j].Y = graphTop + (float)((axisY.ETB(dVal) - axisY.UC) * (graphHeight - 1) / (axisY.TC - axisY.UC));
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < width; i++)
                    {
                        for (int j = 0; j < height; j++)
                        {
                            dVal = points[i, j].Y;
                            ptffTemp[i, j].Y = graphTop + graphHeight - 1 - (float)((axisY.ETB(dVal) - axisY.UC) * (graphHeight - 1) / (axisY.TC - axisY.UC));
                        }
                    }
                }
            }

			return ptffTemp;
		}

        /// <summary>
        /// Converts axis value to view pixel coordinates when chart is performed in combined axes mode.
        /// </summary>
        /// <param name="points">Axis values.</param>
        /// <param name="graphTop">Graph top coordinate.</param>
        /// <param name="graphHeight">Graph height.</param>
        /// <param name="xMin">Axis X value to adjust graph left coordinate.</param>
        /// <param name="xMax">Axis X value to adjust graph right coordinate.</param>
        /// <param name="axisX">Axis X.</param>
        /// <param name="axisY">Axis Y.</param>
        /// <returns>Converts axis values to view pixel coordinates.</returns>
        internal PointFloat[] ZFC(PointDouble2D[] points, float graphTop, float graphHeight, double xMin, double xMax, AxisX axisX, AxisY axisY)
        {
            // Returns null on null input or a null B, like the grid overload.
            if (points == null || (object)this.B == null)
			{
				return null;
			}

            int nPointCount = points.Length;
            PointFloat[] ptfNewDataPoints = new PointFloat[nPointCount];

            double dRatioX = 0;
            double dRatioY = 0;

            // This overload has no combined fast path. X and Y are always filled in two separate
            // passes, whatever the scale types.
            if (axisX.m_scaleType == ScaleType.Linear)
            {
                if (xMax - xMin != 0)
                    dRatioX = (this.B.SZ - 1 - m_iMarginLeft - m_iMarginRight) / (xMax - xMin);

                if (axisX.m_bReversed)
                {
                    for (int i = 0; i < nPointCount; i++)
                    {
                        ptfNewDataPoints[i].X = this.B.SZ - m_iMarginRight - (float)((points[i].X - xMin) * dRatioX);
                    }
                }
                else
                {
                    for (int i = 0; i < nPointCount; i++)
                    {
                        ptfNewDataPoints[i].X = m_iMarginLeft + (float)((points[i].X - xMin) * dRatioX);
                    }
                }
            }
            else
            {
                // A non-linear X axis goes through ETB, as in the first overload, with the pixel
                // span held in a float.
                double dMinLg = axisX.ETB(xMin);
                double dMaxLg = axisX.ETB(xMax);
                double dLgDiff = dMaxLg - dMinLg;
                double dVal;
                float dGraphWidth = this.B.SZ - 1 - m_iMarginLeft - m_iMarginRight;

                if (axisX.m_bReversed)
                {
                    for (int i = 0; i < nPointCount; i++)
                    {
                        dVal = points[i].X;
                        ptfNewDataPoints[i].X = this.B.SZ - m_iMarginRight - (float)((axisX.ETB(dVal) - dMinLg) * dGraphWidth / dLgDiff);
                    }
                }
                else
                {
                    for (int i = 0; i < nPointCount; i++)
                    {
                        dVal = points[i].X;
                        ptfNewDataPoints[i].X = m_iMarginLeft + (float)((axisX.ETB(dVal) - dMinLg) * dGraphWidth / dLgDiff);
                    }
                }
            }

            // The Y pass matches the other overloads: linear ratio over the axis's minimum and
            // maximum, or ETB with UC and TC for other scale types.
            if (axisY.m_scaleType == ScaleType.Linear)
            {
                if (axisY.m_dMaximum - axisY.m_dMinimum != 0)
                    dRatioY = (graphHeight - 1) / (axisY.m_dMaximum - axisY.m_dMinimum);


                if (axisY.m_bReversed)
                {
                    for (int i = 0; i < nPointCount; i++)
                    {
                        ptfNewDataPoints[i].Y = graphTop - (float)((points[i].Y - axisY.m_dMinimum) * -dRatioY);
                    }
                }
                else
                {
                    for (int i = 0; i < nPointCount; i++)
                    {
                        ptfNewDataPoints[i].Y = graphTop + graphHeight - 1 - (float)((points[i].Y - axisY.m_dMinimum) * dRatioY);
                    }
                }
            }
            else
            {
                double dVal;

                if (axisY.m_bReversed)
                {
                    for (int i = 0; i < nPointCount; i++)
                    {
                        dVal = points[i].Y;
                        ptfNewDataPoints[i].Y = graphTop + (float)((axisY.ETB(dVal) - axisY.UC) * (graphHeight - 1) / (axisY.TC - axisY.UC));
                    }
                }
                else
                {
                    for (int i = 0; i < nPointCount; i++)
                    {
                        dVal = points[i].Y;
                        ptfNewDataPoints[i].Y = graphTop + graphHeight - 1 - (float)((axisY.ETB(dVal) - axisY.UC) * (graphHeight - 1) / (axisY.TC - axisY.UC));
                    }
                }
            }

			return ptfNewDataPoints;
		}

		/// <summary>
		/// Converts a view pixel distance to axis value distance.
		/// If axis is AxisX then converts X distance.
		/// If axis is AxisY then converts Y distance.
		/// </summary>
		/// <param name="axis">Axis.</param>
		/// <param name="xPixels">Pixel distance when axis is AxisX.</param>
		/// <param name="yPixels">Pixel distance when axis is AxisY.</param>
		/// <returns>Axis value distance</returns>
		internal double DED(AxisXYBase axis, int xPixels, int yPixels)
		{
			// For an axis that is neither AxisY nor AxisX, the method returns 0.
			double dNewValue = 0;

			if (axis is AxisY)
			{
				double dRatio = 0;

				AxisY axisy = axis as AxisY;
				float graphTop, graphHeight;
				// A Y distance is scaled by the height of the axis's own graph segment, so in
				// stacked or segmented layouts one pixel covers more axis units than in a
				// full-height layout.
				axisy.GetGraphSegmentTopAndHeight(out graphTop, out graphHeight);

				double dGraphHeight = graphHeight - 1;
				// Axis units per pixel. With a span of 100 and segment height 201 the ratio is
				// 0.5, so 10 pixels give 5. A height of exactly 1 leaves the ratio at 0. The ratio
				// uses maximum minus minimum directly, with no ETB step, for any scale type.
				if (dGraphHeight != 0)
					dRatio = (axis.m_dMaximum - axis.m_dMinimum) / dGraphHeight;

				dNewValue = yPixels * dRatio;

				// Reversed axes flip the sign, because on them a positive pixel move runs against
				// the value direction.
				if (axis.m_bReversed)
				{
					dNewValue = -dNewValue;
				}
			}
			else if (axis is AxisX)
			{
				// Only the X branch reads B, so the null check is made here; the Y branch gets its
				// height from the axis.
				if (this.B == null)
                    return 0;

				double dRatio = 0;
				// Example: B.SZ 500 with margins 50 and 30 gives 419 pixels; for an axis span of
				// 100, 8 pixels convert to about 1.91 units.
				double dGraphWidth = this.B.SZ - 1 - m_iMarginLeft - m_iMarginRight;
				if (dGraphWidth != 0)
					dRatio = (axis.m_dMaximum - axis.m_dMinimum) / dGraphWidth;

				dNewValue = xPixels * dRatio;
				if (axis.m_bReversed)
				{
					dNewValue = -dNewValue;
				}
			}

			return dNewValue;
		}

		#region Public methods

		/// <summary>
		/// Gets graph segment info.
		/// </summary>
		/// <returns>Graph segment info.</returns>
		[Description("Gets graph segment info.")]
		public GraphSegmentInfo GetGraphSegmentInfo()
		{
			// When B or the Y-axis list is missing, the info is returned with its default field
			// values.
			GraphSegmentInfo info = new GraphSegmentInfo();

			#region Get segment height

			if (B == null || m_listYAxes == null)
			{
				return info;
			}

			// These defaults apply when there is no axis layout object: gap 20, layered layout,
			// automatic gap shrinking on, and no custom segments.
			int nYAxisSegmentsGap = 20;
			YAxesLayout eCurrentYAxisLayout = YAxesLayout.Layered;
			bool bAutoShrinkSegmentsGap = true;
			int nCustomYAxisSegmentCount = 0;
			if (m_axisLayout != null)
			{
				nYAxisSegmentsGap = m_axisLayout.m_iSegmentsGap;
				eCurrentYAxisLayout = m_axisLayout.m_YAxesLayout;
				bAutoShrinkSegmentsGap = m_axisLayout.m_bAutoShrinkSegmentsGap;
				if (m_axisLayout.m_listYAxisSegments != null)
				{
					nCustomYAxisSegmentCount = m_axisLayout.m_listYAxisSegments.Count;
				}
			}

			// GraphHeight is B.RZ minus the top and bottom margins, and the same figure is the
			// total height to divide among stacked segments.
			float dSegmentsTotalHeight = info.GraphHeight = B.RZ - m_iMarginBottom - m_iMarginTop;

			float dSegmentGap = nYAxisSegmentsGap;

			info.FirstSegmentTop = m_iMarginTop;
			int nYAxisCount = m_listYAxes.Count;
			info.SegmentCount = 1;
			float segmentHeight = 0;
			// A layered layout, or a segmented layout with at most one custom segment, yields a
			// single segment from the top margin down to top margin plus GraphHeight.
			if (eCurrentYAxisLayout == YAxesLayout.Layered ||
				(eCurrentYAxisLayout == YAxesLayout.Segmented && nCustomYAxisSegmentCount <= 1))
			{
				info.SegmentTops = new float[1] ;
				info.SegmentTops[0] = info.FirstSegmentTop;
				
				info.SegmentBottoms = new float[1] ;
				info.SegmentBottoms[0] = info.FirstSegmentTop + info.GraphHeight;
			}
			else if (eCurrentYAxisLayout == YAxesLayout.Stacked)
			{
				segmentHeight = (float)dSegmentsTotalHeight;
				if (nYAxisCount > 1)
				{
					// Example: total height 100, three axes and gap 20 leave 100 - 40 = 60 pixels,
					// so each segment is 20 tall.
					float dDebugTotalSegmentGaps = (nYAxisCount - 1) * nYAxisSegmentsGap;
					segmentHeight = (float)((dSegmentsTotalHeight - dDebugTotalSegmentGaps) / nYAxisCount);
					// If segments would be 1 pixel or less, the gap is shrunk one pixel at a time
					// until segments exceed 1 pixel. With height 30, three axes and gap 20, the
					// loop stops at a gap of 13, giving segments of about 1.33. If no gap works,
					// the negative or tiny height stays.
					if (segmentHeight <= 1)
					{
						if (bAutoShrinkSegmentsGap)
						{
							for (int i = nYAxisSegmentsGap - 1; i >= 0; i--)
							{
								int nTempHeight = (nYAxisCount - 1) * i;
								float dTemp = (float)((dSegmentsTotalHeight - nTempHeight) / nYAxisCount);
								if (dTemp > 1)
								{
									segmentHeight = dTemp;
									dSegmentGap = i;
									break;
								}
							}
						}
					}
				}

				// With no Y axes the segment height is zeroed, and the arrays below are created
				// empty because SegmentCount becomes 0.
				if (nYAxisCount == 0)
				{
					segmentHeight = 0;
				}

				// Consecutive segment tops are one segment height plus the possibly shrunk gap
				// apart. With the 20-pixel example they sit at top, top + 40 and top + 80.
				float dGap = segmentHeight + dSegmentGap;

				info.SegmentCount = nYAxisCount;
				info.SegmentTops = new float[info.SegmentCount];
				info.SegmentBottoms = new float[info.SegmentCount];
				for (int i = 0; i < info.SegmentCount; i++)
				{
					info.SegmentTops[i] = info.FirstSegmentTop + i * dGap;
					info.SegmentBottoms[i] = info.SegmentTops[i] + segmentHeight;
				}
			}
			else if (eCurrentYAxisLayout == YAxesLayout.Segmented)
			{
				// With two or more custom segments, tops and bottoms are copied from the C and F
				// values of each segment entry as they are. They are not checked against the
				// margins or GraphHeight, while FirstSegmentTop stays at the top margin.
				info.SegmentCount = nCustomYAxisSegmentCount;
				info.SegmentTops = new float[nCustomYAxisSegmentCount];
				info.SegmentBottoms = new float[nCustomYAxisSegmentCount];

				for (int i = 0; i < nCustomYAxisSegmentCount; i++)
				{
					info.SegmentTops[i] = m_axisLayout.m_listYAxisSegments[i].C;							
					info.SegmentBottoms[i] = info.SegmentTops[i] + m_axisLayout.m_listYAxisSegments[i].F;					
				}
			}
			#endregion

			return info;
		}

		/// <summary>
		/// Fits all axes so that all series data is shown.
		/// </summary>
		[Description("Fits all axes so that all series data is shown.")]
		public void FitView()
		{
			// Without B there is nothing to measure, so the method returns before starting an
			// update.
			if (B == null)
			{
				return;
			}

			// BeginUpdate is matched by an EndUpdate on both exit paths below, including the early
			// return for invalid aspect-ratio indices.
			B.BeginUpdate();

			// Map
			if (m_map != null && m_map.m_mapType != MapType.None)
			{
				// When a map is shown, the fit uses the map's own bounds (GI, m_dMaxLongitude,
				// m_dMinLatitude, HI) and the axis fitting below is skipped.
				double dLeft = m_map.GI;
				double dRight = m_map.m_dMaxLongitude;
				double dTop = m_map.m_dMinLatitude;
				double dBottom = m_map.HI;

				m_map.JI = true;
				m_map.Fit(dLeft, dTop, dRight, dBottom);
			}
			else
			{
				// With an unrestricted aspect ratio, every X axis is fitted with AGC and every Y
				// axis with GAD, each independently, using the configured Y fit margin in pixels
				// and the ignore-zeros-in-log-fit option.
				if (m_zoomPanOptions.m_aspectRatio.m_aspectRatio == ViewAspectRatio.Unrestricted)
				{
					if (m_listXAxes != null)
					{
						foreach (AxisX xAxis in m_listXAxes)
						{
							bool bAxisLayoutChanged;
							xAxis.AGC(out bAxisLayoutChanged, false);
						}
					}

					if (m_listYAxes != null)
					{
						foreach (AxisY yAxis in m_listYAxes)
						{
							bool bAxisLayoutChanged;
							bool bIgnoreZerosInLogFit = m_zoomPanOptions.m_bIgnoreZerosInLogFit;
							yAxis.GAD(true, 0.0, m_zoomPanOptions.m_iViewFitYMarginPixels, out bAxisLayoutChanged, false, bIgnoreZerosInLogFit, false, 0, 0);
						}
					}
				}
				else
				{
					AspectRatioOptions ryAspectRatio = m_zoomPanOptions.m_aspectRatio;
					// Out-of-range aspect-ratio axis indices abort the fit; EndUpdate is still
					// called so the update started above is closed.
					if (ryAspectRatio.m_iXAxisIndex < 0 || m_listXAxes.Count <= ryAspectRatio.m_iXAxisIndex ||
						ryAspectRatio.m_iYAxisIndex < 0 || m_listYAxes.Count <= ryAspectRatio.m_iYAxisIndex)
					{
						B.EndUpdate();
						return;
					}

					AxisX axisX = m_listXAxes[ryAspectRatio.m_iXAxisIndex];
					AxisY axisY = m_listYAxes[ryAspectRatio.m_iYAxisIndex];

					// Adjust X and Y separately.

					bool bIgnoreZerosInLogFit = m_zoomPanOptions.m_bIgnoreZerosInLogFit;

					bool bAxisXLayoutChanged;
					// The chosen X and Y axes are first fitted to their data independently, and
					// then one span is widened to match the view's shape.
					axisX.AGC(out bAxisXLayoutChanged, true);

					bool bAxisYLayoutChanged;
					axisY.GAD(true, 0.0, m_zoomPanOptions.m_iViewFitYMarginPixels, out bAxisYLayoutChanged, true, bIgnoreZerosInLogFit, false, 0, 0);

					// Now, YAxis is fit. Middle of YAxis
					double dYMiddle = (axisY.m_dMaximum + axisY.m_dMinimum) / 2.0;

					// Calculate min and max for X axis.
					double dViewAspectRatio = (this.B.SZ - m_iMarginLeft - m_iMarginRight) / (double)(this.B.RZ - m_iMarginTop - m_iMarginBottom);
					ViewAspectRatio aspectRatio = ryAspectRatio.m_aspectRatio;
					if (aspectRatio == ViewAspectRatio.Manual)
					{
						dViewAspectRatio = ryAspectRatio.m_dManualAspectRatioWH * dViewAspectRatio;
					}
                    else if (aspectRatio == ViewAspectRatio.AutoLatitude)
					{
                        dViewAspectRatio = Map.TXB(dViewAspectRatio, dYMiddle);
					}					

					double xDiff = axisX.m_dMaximum - axisX.m_dMinimum;
					double yDiff = axisY.m_dMaximum - axisY.m_dMinimum;
					double xMiddle = (axisX.m_dMaximum + axisX.m_dMinimum) / 2.0;

					double dXDiff = xDiff;
					double dYDiff = yDiff;
					// The span on the shorter side is derived from the other. Example: a ratio of
					// 2 with X and Y spans of 10 gives an X span of 20, while Y stays 10.
					if (dViewAspectRatio < 1.0)
					{
						dYDiff = xDiff / dViewAspectRatio;
					}
					else
					{
						dXDiff = yDiff * dViewAspectRatio;
					}

					// These two checks keep both derived spans at least as wide as the fitted data
					// spans. Example: a ratio of 2 with an X span of 30 and a Y span of 10 first
					// gives an X span of 20; that is below 30, so X becomes 30 and Y becomes 15.
					if (dYDiff < yDiff)
					{
						dYDiff = yDiff;
						dXDiff = dYDiff * dViewAspectRatio;
					}

					if (dXDiff < xDiff)
					{
						dXDiff = xDiff;
						dYDiff = dXDiff / dViewAspectRatio;
					}

					// Adjust axis minimums and maximums.
					axisX.m_dMinimum = xMiddle - dXDiff/2.0;
					// Each field is written first and then mirrored into its dependency property
					// with SetCurrentValue, so the property values match the new centred spans.
					axisX.SetCurrentValue(AxisBase.MinimumProperty, axisX.m_dMinimum);
					axisX.m_dMaximum = xMiddle + dXDiff/2.0;
					axisX.SetCurrentValue(AxisBase.MaximumProperty, axisX.m_dMaximum);
					axisY.m_dMinimum = dYMiddle - dYDiff/2.0;
					// Both the minimums and the maximums are set, since both spans have changed.
					axisY.SetCurrentValue(AxisBase.MinimumProperty, axisY.m_dMinimum);
					axisY.m_dMaximum = dYMiddle + dYDiff/2.0;
					axisY.SetCurrentValue(AxisBase.MaximumProperty, axisY.m_dMaximum);
				}
						

			}

			if (m_autoLabelLocator != null)
			{
			    // Labels placed by the auto label locator are recalculated once the axis ranges
			    // have changed.
			    m_autoLabelLocator.BIC();
			}

			B.EndUpdate();
		}

		/// <summary>
		/// Gets a list of Y axes in specific graph segment.
		/// </summary>
		/// <param name="segmentIndex">Index of graph segment.</param>
		/// <returns>List of Y-axes in the segment.</returns>
		public IList<AxisY> GetYAxesInSegment(int segmentIndex)
		{
			if (m_axisLayout == null || m_listYAxes == null)
			{
				// Without a layout object, and in the layered layout, the view's own Y-axis list
				// is returned, not a copy, so changing it changes the view's axes.
				return m_listYAxes;
			}

			if (m_axisLayout.m_YAxesLayout == YAxesLayout.Layered)
			{
				return m_listYAxes;
			}

			if (m_axisLayout.m_YAxesLayout == YAxesLayout.Stacked)
			{
				// In a stacked layout the segment index doubles as a Y-axis index. An out-of-range
				// index yields an empty list.
				List<AxisY> list = new List<AxisY>();
				if (segmentIndex >= 0 && segmentIndex < m_listYAxes.Count)
				{
					list.Add(m_listYAxes[segmentIndex]);
				}
				return list;
			}

			if (m_axisLayout.m_YAxesLayout == YAxesLayout.Segmented)
			{
				// In a segmented layout, axes are picked by their m_iSegmentIndex; a negative
				// index matches none.
				List<AxisY> list = new List<AxisY>();
				foreach (AxisY axisY in m_listYAxes)
				{
					if (segmentIndex >= 0 && axisY.m_iSegmentIndex == segmentIndex)
					{
						list.Add(axisY);
					}
				}
				return list;
			}

			// A layout value other than the three handled above yields null.
			return null;
		}
        #endregion

        /// <summary>
        /// Set axis trigger onCounterpartSeriesEnd and onCounterpartSeriesStart callbacks to null.
        /// </summary>
        internal void EED()
        {
            // BU and AU are cleared on the triggering object of every X axis that has one; Y axes
            // are not touched.
            if (m_listXAxes != null)
            {
                foreach (AxisX axis in m_listXAxes)
                {
                    if (axis.m_triggering != null)
                    {
                        axis.m_triggering.BU = null;
                        axis.m_triggering.AU = null;
                    }
                }
            }
        }

		#region Public

		/// <summary>
		/// Gets persistent series rendering layers in this view.
		/// </summary>
		/// <returns>Persistent series rendering layers.</returns>
		public List<PersistentSeriesRenderingLayerBase> GetPersistentSeriesRenderingLayers()
		{
			// Returns the AFB list itself, so callers see and can change the view's own
			// collection.
			return AFB;
		}

		#endregion

		/// <summary>
		/// Sets acceptableVariation to infinity for series X coordinates.
		/// </summary>
		internal override void MOB()
		{
			// Calls YOB on every 2D series returned by GetAll2DSeries; no other state is changed.
			IList<SeriesBaseXY> list = GetAll2DSeries();

			foreach (SeriesBaseXY series in list)
			{
				series.YOB();
			}

			return;
		}

        /// <summary>
        /// Invalidates the axis if it is an X or Y axis.
        /// </summary>
        /// <param name="axis">Axis to invalidate</param>
        internal void UOB(AxisBase axis)
        {

            // Both branches do the same thing; an axis that is neither AxisY nor AxisX is left as
            // it is.
            if (axis is AxisY)
            {
                axis.UOB();
                return;
            }
            else if (axis is AxisX)
            {
                axis.UOB();
                return;
            }
            return;
        }

        /// <summary>
        /// Invalidate axes.
        /// </summary>
        internal void IAC()
        {
            // Every Y axis and then every X axis is invalidated through UOB, and B.BW is set only
            // when B exists.
            if (m_listYAxes != null)
            {
                foreach (AxisY yAxis in m_listYAxes)
                {
                    yAxis.UOB();
                }
            }
            if (m_listXAxes != null)
            {
                foreach (AxisX xAxis in m_listXAxes)
                {
                    xAxis.UOB();
                }
            }

            if (B != null)
            {
                B.BW = true;
            }
        }

        /// <summary>
        /// Invalidate renderer refs and datafrequency of all barseries.
        /// </summary>
        internal void FED()
        {
            // Only bar series are invalidated here, and the label locator is flagged to
            // recalculate; B.BW is not set.
            foreach (Arction.WPF.LightningChartUltimate.SeriesXY.BarSeries series in m_listBarSeries)
            {
                series.XOB();
            }

            if (m_autoLabelLocator != null)
            {
                m_autoLabelLocator.m_bRecalculate = true;
            }
        }
        
        /// <summary>
        /// Invalidates all series.
        /// </summary>
        internal void UZB()
        {
            // Calls XOB on every 2D series, then sets B.BW and flags the label locator, the same
            // steps HED and IED take for a subset of series.
            IList<SeriesBaseXY> list = GetAll2DSeries();

            foreach (SeriesBaseXY series in list)
            {
                series.XOB();
            }

            if (B != null)
            {
                B.BW = true;
            }

            if (m_autoLabelLocator != null)
            {
                m_autoLabelLocator.m_bRecalculate = true;
            }
        }

        /// <summary>
        /// Invalidate annotations.
        /// </summary>
        internal void GED()
        {
            // Calls XOB on every annotation in the view; series, axes and B are not touched.
            foreach (AnnotationXY annotation in m_listAnnotations)
            {
                annotation.XOB();
            }
        }

        /// <summary>
        /// Invalidate series and GraphArea.
        /// </summary>
        /// <param name="axisY">Axis</param>
        private void HED(AxisY axisY)
        {
            // Only the series returned for this Y axis are invalidated before B.BW and the label
            // locator flag are set.
            IList<SeriesBaseXY> list = GetSeriesOfAxisY(axisY);

            foreach (SeriesBaseXY series in list)
            {
                series.XOB();
            }

            if (B != null)
            {
                B.BW = true;
            }

            if (m_autoLabelLocator != null)
            {
                m_autoLabelLocator.m_bRecalculate = true;
            }

            return;
        }

        /// <summary>
        /// Invalidate series belonging to axis.
        /// </summary>
        /// <param name="axisX">Axis.</param>
        /// <param name="keepShiftableSeries">Defines if realtime shiftable series graphics are not invalidated.</param>
        private void IED(AxisX axisX, bool keepShiftableSeries)
        {
            IList<SeriesBaseXY> list = GetSeriesOfAxisX(axisX);

            foreach (SeriesBaseXY series in list)
            {
                // When keepShiftableSeries is true, series implementing IRealtimeShiftable keep
                // their graphics and the other series of the axis are invalidated; when false, all
                // of them are.
                if (series is IRealtimeShiftable && keepShiftableSeries == true)
                {
                    // Do nothing.
                }
                else
                {
                    series.XOB();
                }
            }

            // B.BW and the label locator flag are set even when every series of the axis was
            // skipped above.
            if (this.B != null)
            {
                this.B.BW = true;
            }

            if (m_autoLabelLocator != null)
            {
                m_autoLabelLocator.m_bRecalculate = true;
            }

            return;
        }
	}
}
