/*
 * Converts pointer zoom gestures and data values between value space and plot pixels for an XY
 * view. ZoomByFactor first stores the current axis ranges. It then writes pending ranges into each
 * axis's NewMinimum/NewMaximum: X axes around the clicked pixel, and Y axes either all together
 * about their centres or only those in the clicked segment. Finally it hands the pending ranges to
 * ApplyZoomedAxisRanges. While it works, a lock-guarded ignore-rendering counter on the chart
 * holds off redraws. The ValueToInsidePoint family maps single points, point arrays, intensity
 * matrices and point lists to pixel coordinates, each with a linear path using a precomputed
 * pixels-per-value factor, a logarithmic path through ToLogarithmic, and mirrored formulas for
 * reversed axes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Arction.Wpf.BindableCharting.Axes;
using Arction.Wpf.BindableCharting.SeriesXY;

namespace Arction.Wpf.BindableCharting.Views.ViewXY
{
    /// <summary>
    /// Summary description for ViewXY.
    /// </summary>
    public partial class ViewXY
    {
        #region PrivateMethods
        /// <summary>
        /// Zooms the axes by the given factor around the clicked point.
        /// </summary>
        /// <param name="click">The clicked point.</param>
        /// <param name="dFactor">Zoom factor.</param>
        /// <param name="bZoomX">Zoom the X axes.</param>
        /// <param name="bZoomY">Zoom the Y axes.</param>
        /// <param name="zoomSegmentAtPoint">Zoom only the Y axes of the segment under the point.</param>
        /// <param name="applyTransition">Apply the new ranges with a transition.</param>
        internal void ZoomByFactor(PointInt click, double dFactor, bool bZoomX, bool bZoomY, bool zoomSegmentAtPoint, bool applyTransition)
        {
            // Without an owning chart there are no plot dimensions and no lock object, so nothing
            // is stored or zoomed.
            if (LightningChartUltimate == null)
                return;

            // Ranges are stored before the bounds check below, so a click outside the plot still
            // records the current ranges. New list instances are passed rather than the view's own
            // lists.
            StoreAxisRangesBeforeZoom(m_listXAxes != null ? new List<Axes.AxisX>(m_listXAxes) : null,
                m_listYAxes != null ? new List<Axes.AxisY>(m_listYAxes) : null);

            // Only clicks strictly inside the plot margins zoom. With m_iMarginLeft 40, a click at
            // X 40 is ignored and one at X 41 is accepted.
            if (click.X > m_iMarginLeft && click.X < LightningChartUltimate.ChartPlotWidth - m_iMarginRight
                && click.Y > m_iMarginTop && click.Y < LightningChartUltimate.ChartPlotHeight - m_iMarginBottom)
            {
                // A factor above 1 zooms in and one below 1 zooms out, since every new length is
                // the old length divided by the factor. The clamp keeps a zero or negative factor
                // from dividing by zero or flipping ranges; 0.001 widens a range a thousandfold.
                if (dFactor < 0.001)
                    dFactor = 0.001;

                // Raising the counter under the chart's lock keeps rendering from running while
                // axis ranges are half updated; it is paired with the decrement near the end of
                // this block.
                object thisLockVariable = LightningChartUltimate._LockVariable;
                lock (thisLockVariable)
                {
                    LightningChartUltimate._ignoreRenderingCounter++;
                }

                if (bZoomX && m_listXAxes != null)
                {
                    foreach (Axes.AxisX axis in m_listXAxes)
                    {
                        // Axes with zooming disabled are skipped before their pending range is
                        // seeded, so ApplyZoomedAxisRanges sees whatever NewMinimum/NewMaximum
                        // they already held.
                        if (!axis.m_bZoomingEnabled)
                            continue;

                        // Seeding the pending range with the current one means that any later
                        // bail-out for this axis (no area under the click, NaN values) applies its
                        // unchanged range.
                        axis.NewMinimum = axis.m_dMinimum;
                        axis.NewMaximum = axis.m_dMaximum;

                        // A null area means the click lies outside every area of this axis, so the
                        // axis keeps its seeded range.
                        var area = axis.GetAreaAt(click.X, click.Y);
                        if (area == null)
                            continue;

                        if (axis.m_scaleType == ScaleType.Linear)
                        {
                            double dHitValue = 0;
                            // dHitValue is the data value under the click's X pixel; a NaN result
                            // leaves the seeded range in place.
                            axis.CoordToValue(click.X, out dHitValue, false);

                            if (double.IsNaN(dHitValue))
                                continue;

                            // iWidth is the usable chart-area width; iLeft and iRight are the
                            // click's pixel distances to the left and right edges. iRight excludes
                            // the last pixel, so iLeft + iRight = iWidth - 1.
                            int iWidth = LightningChartUltimate.ChartAreaWidth - LightningChartUltimate.ChartAreaMarginLeft - LightningChartUltimate.ChartAreaMarginRight;
                            int iLeft = click.X - LightningChartUltimate.ChartAreaMarginLeft;
                            int iRight = LightningChartUltimate.ChartAreaWidth - LightningChartUltimate.ChartAreaMarginRight - click.X - 1;

                            if (axis.HasScaleBreaks())
                            {
                                // With scale breaks the value-to-pixel map is piecewise, so the
                                // new window is found in pixels and converted back with
                                // PixelToValue. Example: factor 2, iWidth 800, click.X 300, iLeft
                                // 200, iRight 599 gives dNewWidth 400, iNewLeft 300 - 400*200/800
                                // = 200 and iNewRight (int)(300 + 299.5) = 599.
                                double dNewWidth = 1.0 / dFactor * iWidth;
                                int iNewLeft = (int)(click.X - dNewWidth * iLeft / iWidth);
                                int iNewRight = (int)(click.X + dNewWidth * iRight / iWidth);
                                double dValue1 = axis.PixelToValue(iNewLeft);
                                double dValue2 = axis.PixelToValue(iNewRight);

                                if (!double.IsNaN(dValue1) && !double.IsNaN(dValue2))
                                {
                                    // The two values are ordered so that NewMinimum is the smaller
                                    // whichever pixel maps to it, which also covers reversed axes.
                                    if (dValue1 < dValue2)
                                    {
                                        axis.NewMinimum = dValue1;
                                        axis.NewMaximum = dValue2;
                                    }
                                    else
                                    {
                                        axis.NewMinimum = dValue2;
                                        axis.NewMaximum = dValue1;
                                    }
                                }
                            }
                            else
                            {
                                // The new length is split around the hit value in proportion to
                                // the click's distances from each edge, so the value under the
                                // cursor stays under it. Example: range 0..100, factor 2, iWidth
                                // 800, iLeft 200, iRight 599, hit 25: new length 50, NewMinimum 25
                                // - 12.5 = 12.5, NewMaximum 25 + 37.44 = 62.44.
                                double dValueLength = axis.m_dMaximum - axis.m_dMinimum;
                                double dNewLength = 1.0 / dFactor * dValueLength;

                                if (!axis.m_bReversed)
                                {
                                    axis.NewMinimum = dHitValue - dNewLength * iLeft / iWidth;
                                    axis.NewMaximum = dHitValue + dNewLength * iRight / iWidth;
                                }
                                else
                                {
                                    // On a reversed axis smaller values lie to the right, so the
                                    // left and right distances swap roles.
                                    axis.NewMinimum = dHitValue - dNewLength * iRight / iWidth;
                                    axis.NewMaximum = dHitValue + dNewLength * iLeft / iWidth;
                                }
                            }
                        }
                        else
                        {
                            // Non-linear X is zoomed in pixel space: each edge distance is divided
                            // by the factor and the new end pixels are read back through
                            // CoordToValue, so the zoom is even on screen rather than in values.
                            // Here iRight includes the last pixel, and the (int) casts truncate;
                            // with iLeft 200 and factor 2 the new left edge is 100 pixels left of
                            // the click.
                            int iLeft = click.X - LightningChartUltimate.ChartAreaMarginLeft;
                            int iRight = LightningChartUltimate.ChartAreaWidth - LightningChartUltimate.ChartAreaMarginRight - click.X;
                            double dNewLeft = 1.0 / dFactor * iLeft;
                            double dNewRight = 1.0 / dFactor * iRight;
                            double dValueMin, dValueMax;

                            axis.CoordToValue(click.X - (int)dNewLeft, out dValueMin, false);
                            axis.CoordToValue(click.X + (int)dNewRight, out dValueMax, false);

                            if (!double.IsNaN(dValueMin) && !double.IsNaN(dValueMax))
                            {
                                // On a reversed axis the left pixel carries the larger value, so
                                // minimum and maximum swap.
                                if (!axis.m_bReversed)
                                {
                                    axis.NewMinimum = dValueMin;
                                    axis.NewMaximum = dValueMax;
                                }
                                else
                                {
                                    axis.NewMinimum = dValueMax;
                                    axis.NewMaximum = dValueMin;
                                }
                            }
                        }
                    }
                }

                if (bZoomY)
                {
                    // When Alt use is enabled in the zoom options and Alt is held, the whole-set Y
                    // zoom below is skipped and only the segment under the click is zoomed.
                    bool bAltPressed = m_zoomPanOptions.m_bAltEnabled
                        && (LightningChartUltimate.GetModifierKeys() & System.Windows.Input.ModifierKeys.Alt) != 0;
                    bool bAllAxesZoomed = false;

                    // Whole-set Y zoom needs a stacked or segmented layout, more than one Y axis,
                    // no Alt and zoomSegmentAtPoint false. Each zoom-enabled Y axis then zooms
                    // about its own centre rather than the click.
                    if (!bAltPressed
                        && (m_axisLayout.m_YAxesLayout == YAxesLayout.Stacked || m_axisLayout.m_YAxesLayout == YAxesLayout.Segmented)
                        && !zoomSegmentAtPoint
                        && m_listYAxes != null && m_listYAxes.Count > 1)
                    {
                        foreach (Axes.AxisY axis in m_listYAxes)
                        {
                            if (!axis.m_bZoomingEnabled)
                                continue;

                            if (axis.m_scaleType == ScaleType.Linear)
                            {
                                // Example: range 0..100 with factor 4 gives centre 50 and half
                                // length 12.5, so the new range is 37.5..62.5.
                                double dCenter = (axis.m_dMinimum + axis.m_dMaximum) / 2.0;
                                double dHalfLength = (axis.m_dMaximum - axis.m_dMinimum) / dFactor / 2.0;
                                axis.NewMinimum = dCenter - dHalfLength;
                                axis.NewMaximum = dCenter + dHalfLength;
                            }
                            else
                            {
                                // Non-linear Y centres the zoom in pixel space. Screen Y grows
                                // downward, so on a non-reversed axis the maximum sits at the
                                // smaller coordinate; that is why fCoordMax becomes centre minus
                                // half length unless the axis is reversed.
                                float fCoordMin = axis.ValueToCoord(axis.m_dMinimum, true);
                                float fCoordMax = axis.ValueToCoord(axis.m_dMaximum, true);
                                float fCenter = (fCoordMin + fCoordMax) / 2f;
                                float fHalfLength = (float)(Math.Abs((fCoordMax - fCoordMin) / 2f) / dFactor);

                                if (axis.m_bReversed)
                                {
                                    fCoordMin = fCenter - fHalfLength;
                                    fCoordMax = fCenter + fHalfLength;
                                }
                                else
                                {
                                    fCoordMin = fCenter + fHalfLength;
                                    fCoordMax = fCenter - fHalfLength;
                                }

                                double dNewMin, dNewMax;
                                axis.CoordToValue(fCoordMin, out dNewMin, true);
                                axis.CoordToValue(fCoordMax, out dNewMax, true);
                                axis.NewMinimum = dNewMin;
                                axis.NewMaximum = dNewMax;
                            }
                        }

                        // The flag is set even if some axes were skipped as zoom-disabled, so the
                        // per-segment path below does not run after a whole-set zoom.
                        bAllAxesZoomed = true;
                    }

                    if (!bAllAxesZoomed)
                    {
                        // Otherwise only segments whose vertical span contains click.Y are zoomed.
                        // Both bounds are inclusive, so if one segment's bottom equals the next
                        // one's top, a click on that line zooms both.
                        GraphSegmentInfo segmentInfo = YCC;

                        for (int iSegment = 0; iSegment < segmentInfo.SegmentCount; iSegment++)
                        {
                            float fTop = segmentInfo.SegmentTops[iSegment];
                            float fHeight = segmentInfo.SegmentBottoms[iSegment] - fTop;

                            if (click.Y < fTop || click.Y > segmentInfo.SegmentBottoms[iSegment])
                                continue;

                            // A null axis list is treated as empty.
                            IList<Axes.AxisY> axesList = GetYAxesInSegment(iSegment);
                            foreach (Axes.AxisY axis in axesList ?? Enumerable.Empty<Axes.AxisY>())
                            {
                                if (!axis.m_bZoomingEnabled)
                                    continue;

                                if (axis.m_scaleType == ScaleType.Linear)
                                {
                                    // Same proportional scheme as linear X, but vertical: dAbove
                                    // runs to the segment top and dBelow to its bottom row,
                                    // summing to fHeight - 1. Example: fTop 0, fHeight 401, range
                                    // 0..100, click.Y 100, factor 2: hit 75, new length 50,
                                    // NewMinimum 75 - 50*300/400 = 37.5, NewMaximum 75 +
                                    // 50*100/400 = 87.5.
                                    double dHitValue = axis.CoordToValue(click.Y, fTop, fHeight);
                                    double dValueLength = axis.m_dMaximum - axis.m_dMinimum;
                                    double dNewLength = 1.0 / dFactor * dValueLength;
                                    double dAbove = click.Y - fTop;
                                    double dBelow = fTop + (fHeight - 1f) - click.Y;

                                    if (!axis.m_bReversed)
                                    {
                                        axis.NewMinimum = dHitValue - dNewLength * dBelow / ((double)fHeight - 1.0);
                                        axis.NewMaximum = dHitValue + dNewLength * dAbove / ((double)fHeight - 1.0);
                                    }
                                    else
                                    {
                                        axis.NewMinimum = dHitValue - dNewLength * dAbove / ((double)fHeight - 1.0);
                                        axis.NewMaximum = dHitValue + dNewLength * dBelow / ((double)fHeight - 1.0);
                                    }
                                }
                                else
                                {
                                    // Non-linear Y scales the pixel distances by the factor and
                                    // reads values back. The top pixel gives the maximum unless
                                    // the axis is reversed.
                                    double dAbove = click.Y - fTop;
                                    double dBelow = fTop + (fHeight - 1) - click.Y;
                                    double dNewAbove = 1.0 / dFactor * dAbove;
                                    double dNewBelow = 1.0 / dFactor * dBelow;
                                    double dValueTop = axis.CoordToValue((float)(click.Y - dNewAbove), fTop, fHeight);
                                    double dValueBottom = axis.CoordToValue((float)(click.Y + dNewBelow), fTop, fHeight);

                                    if (!axis.m_bReversed)
                                    {
                                        axis.NewMinimum = dValueBottom;
                                        axis.NewMaximum = dValueTop;
                                    }
                                    else
                                    {
                                        axis.NewMinimum = dValueTop;
                                        axis.NewMaximum = dValueBottom;
                                    }
                                }
                            }
                        }
                    }
                }

                // Pending ranges of all axes are applied together, including those left at their
                // seeded values. applyTransition is passed through unchanged.
                ApplyZoomedAxisRanges(m_listXAxes != null ? new List<Axes.AxisX>(m_listXAxes) : null,
                    m_listYAxes != null ? new List<Axes.AxisY>(m_listYAxes) : null, true, applyTransition);

                // The common-zoom synchronisation and zoom-point detection run only when VCC is
                // false.
                if (!VCC)
                {
                    //Update the X axis.
                    SynchronizeCommmonZoom(m_listXAxes, m_listYAxes);
                    DetectZoomingPointsOld();
                }

                // Axis ranges have changed, so the label locator re-applies its settings.
                if (m_autoLabelLocator != null)
                    m_autoLabelLocator.ApplySettings();

                // The state is set only after ranges are applied; StopPanOrZoom resets it to None.
                ZoomPanState = ZoomPanStates.Zoomed;

                // This decrement pairs with the increment above. Only when the counter is back to
                // zero, with no other suppression active, is all data flagged as changed so the
                // next render uses the new ranges.
                object thisLockVariable2 = LightningChartUltimate._LockVariable;
                lock (thisLockVariable2)
                {
                    LightningChartUltimate._ignoreRenderingCounter--;
                }
                if (LightningChartUltimate._ignoreRenderingCounter == 0)
                    LightningChartUltimate.SetAllDataChangedToTrue();
            }
        }

        /// <summary>
        /// Runs the base cleanup first, then clears the zoom/pan state that ZoomByFactor sets to
        /// Zoomed.
        /// </summary>
        internal override void StopPanOrZoom()
        {
            base.StopPanOrZoom();

            ZoomPanState = ZoomPanStates.None;
        }

        /// <summary>
        /// Converts a point value value to a point coordinate.
        /// </summary>
        /// <param name="fX">X-value from chart.</param>
        /// <param name="fY">Y-value from chart.</param>
        /// <param name="fTop">The top position of the chart in screen space.</param>
        /// <param name="fHeight">The height of the chart in screen space.</param>
        /// <param name="dMinX">Minimum X value.</param>
        /// <param name="dMaxX">Maximum X value.</param>
        /// <param name="axisX">The X axis which is used for conversion.</param>
        /// <param name="axisY">The Y axis which is used for conversion.</param>
        /// <returns>Returns the coordinate as a PointFloat object.</returns>
        internal PointFloat ValueToInsidePoint(double fX, double fY, float fTop, float fHeight, double dMinX, double dMaxX, Axes.AxisX axisX, Axes.AxisY axisY)
        {
            // A NaN point is returned when no chart is attached, so callers can detect that no
            // mapping was possible.
            if (LightningChartUltimate == null)
                return new PointFloat(float.NaN, float.NaN);

            PointFloat outPoint = new PointFloat();
            double factor = 0;
            double factorY = 0;

            // factor is pixels per value across the plot width less both margins and one pixel, so
            // dMinX lands on the left margin. Example: width 1000, margins 50 and 50, range 0..10:
            // factor 89.9, and value 5 maps to 50 + 449.5 = 499.5. A zero range leaves factor 0,
            // so every value maps to the edge.
            if (axisX.ScaleType == ScaleType.Linear)
            {
                if (dMaxX - dMinX != 0)
                    factor = (LightningChartUltimate.ChartPlotWidth - 1 - m_iMarginLeft - m_iMarginRight) / (dMaxX - dMinX);

                // Reversed X is measured leftward from the right margin, so dMinX lands at
                // ChartPlotWidth - m_iMarginRight.
                if (axisX.Reversed)
                    outPoint.X = LightningChartUltimate.ChartPlotWidth - m_iMarginRight - (float)((fX - dMinX) * factor);
                else
                    outPoint.X = m_iMarginLeft + (float)((fX - dMinX) * factor);
            }
            else
            {
                // Logarithmic X places each value by its log-space offset from dMinX, scaled to
                // the same pixel width as the linear path.
                double dLogMin = axisX.ToLogarithmic(dMinX);
                double dLogMax = axisX.ToLogarithmic(dMaxX);
                float fOffset = (float)((axisX.ToLogarithmic(fX) - dLogMin) * (LightningChartUltimate.ChartPlotWidth - 1 -
                    m_iMarginLeft - m_iMarginRight) / (dLogMax - dLogMin));

                if (axisX.Reversed)
                    outPoint.X = LightningChartUltimate.ChartPlotWidth - m_iMarginRight - fOffset;
                else
                    outPoint.X = m_iMarginLeft + fOffset;
            }

            // Y uses the axis's own Minimum and Maximum rather than passed limits. The minimum
            // lands on the bottom row fTop + fHeight - 1, or on fTop when reversed. Example: fTop
            // 20, fHeight 201, range 0..100 gives factorY 2, so value 25 maps to 170, or to 70
            // when reversed.
            if (axisY.ScaleType == ScaleType.Linear)
            {
                if (axisY.Maximum - axisY.Minimum != 0)
                    factorY = (fHeight - 1) / (axisY.Maximum - axisY.Minimum);

                if (axisY.Reversed)
                    outPoint.Y = fTop - (float)((fY - axisY.Minimum) * -factorY);
                else
                    outPoint.Y = fTop + fHeight - 1 - (float)((fY - axisY.Minimum) * factorY);

            }
            else
            {
                // Logarithmic Y subtracts m_dMinVal from ToLogarithmic(fY) and divides by
                // m_dMaxVal - m_dMinVal, so those fields are used in the same space as the log
                // transform's output.
                if (axisY.Reversed)
                {
                    outPoint.Y = fTop + (float)((axisY.ToLogarithmic(fY) - axisY.m_dMinVal) * (fHeight - 1) / (axisY.m_dMaxVal - axisY.m_dMinVal));
                }
                else
                {
                    outPoint.Y = fTop + fHeight - 1 - (float)((axisY.ToLogarithmic(fY) - axisY.m_dMinVal) * (fHeight - 1) / (axisY.m_dMaxVal - axisY.m_dMinVal));
                }
            }


            return outPoint;
        }

        /// <summary>
        /// Converts a value to a coordinate.
        /// </summary>
        /// <param name="inPoints">The array of input values.</param>
        /// <param name="fTop">The top position of the chart in screen space.</param>
        /// <param name="fHeight">The height of the chart in screen space.</param>
        /// <param name="fX">Minimum X value.</param>
        /// <param name="fY">Maximum X value.</param>
        /// <param name="axisX">The X axis which is used for conversion.</param>
        /// <param name="axisY">The Y axis which is used for conversion.</param>
        /// <returns>An array of points.</returns>
        internal Arction.RenderingDefinitions.PointFloat[] ValueToInsidePointArray(PointFloat[] inPoints, float fTop, float fHeight, double fX, double fY, Axes.AxisX axisX, Axes.AxisY axisY)
        {
            // Null input or no chart gives an empty array rather than null.
            if (inPoints == null || LightningChartUltimate == null)
                return new Arction.RenderingDefinitions.PointFloat[0];

            // Each output point corresponds by index to the input point.
            int iCount = inPoints.Length;
            Arction.RenderingDefinitions.PointFloat[] outPoints = new Arction.RenderingDefinitions.PointFloat[iCount];
            double factor = 0;
            double factorY = 0;

            // When both axes are linear, the factors are computed once and each point is mapped
            // with the same formulas as ValueToInsidePoint. Here fX and fY serve as the X range's
            // start and end.
            if (axisY.ScaleType == ScaleType.Linear && axisX.ScaleType == ScaleType.Linear)
            {
                if (fY - fX != 0)
                    factor = (LightningChartUltimate.ChartPlotWidth - 1 - m_iMarginLeft - m_iMarginRight) / (fY - fX);

                if (axisY.Maximum - axisY.Minimum != 0)
                    factorY = (fHeight - 1) / (axisY.Maximum - axisY.Minimum);


                for (int i = 0; i < iCount; i++)
                {
                    if (axisX.Reversed)
                        outPoints[i].X = (LightningChartUltimate.ChartPlotWidth - m_iMarginRight) -
                            (float)((inPoints[i].X - fX) * factor);
                    else
                        outPoints[i].X = m_iMarginLeft + (float)((inPoints[i].X - fX) * factor);

                    if (axisY.Reversed)
                        outPoints[i].Y = fTop - (float)((inPoints[i].Y - axisY.Minimum) * -factorY);
                    else
                        outPoints[i].Y = fTop + fHeight - 1 - (float)((inPoints[i].Y - axisY.Minimum) * factorY);
                }

                return outPoints;
            }

            // In mixed cases X and Y are filled in two separate passes, each choosing its reversal
            // branch once outside the loop.
            if (axisX.ScaleType == ScaleType.Linear)
            {
                if (fY - fX != 0)
                    factor = (LightningChartUltimate.ChartPlotWidth - 1 - m_iMarginLeft - m_iMarginRight) / (fY - fX);

                if (axisX.Reversed)
                {
                    for (int i = 0; i < iCount; i++)
                    {
                        outPoints[i].X = (LightningChartUltimate.ChartPlotWidth - m_iMarginRight) - (float)((inPoints[i].X - fX) * factor);
                    }
                }
                else
                {
                    for (int i = 0; i < iCount; i++)
                    {
                        outPoints[i].X = m_iMarginLeft + (float)((inPoints[i].X - fX) * factor);
                    }
                }
            }
            else
            {
                // dOffsetMin is the log-space width of the X range; each point's log offset is
                // scaled to the plot width by it.
                double dLogMin = axisX.ToLogarithmic(fX);
                double dLogMax = axisX.ToLogarithmic(fY);
                double dOffsetMin = dLogMax - dLogMin;

                if (axisX.Reversed)
                {
                    double dValue;
                    for (int i = 0; i < iCount; i++)
                    {
                        dValue = inPoints[i].X;
                        outPoints[i].X = (LightningChartUltimate.ChartPlotWidth - m_iMarginRight) - (float)((axisX.ToLogarithmic(dValue) - dLogMin) * (LightningChartUltimate.ChartPlotWidth - 1 -
                            m_iMarginLeft - m_iMarginRight) / dOffsetMin);
                    }
                }
                else
                {
                    double dValue;
                    for (int i = 0; i < iCount; i++)
                    {
                        dValue = inPoints[i].X;
                        outPoints[i].X = m_iMarginLeft + (float)((axisX.ToLogarithmic(dValue) - dLogMin) * (LightningChartUltimate.ChartPlotWidth - 1 -
                            m_iMarginLeft - m_iMarginRight) / dOffsetMin);
                    }
                }
            }

            // The Y pass uses the same linear and logarithmic formulas as ValueToInsidePoint.
            if (axisY.ScaleType == ScaleType.Linear)
            {
                if (axisY.Maximum - axisY.Minimum != 0)
                    factorY = (fHeight - 1) / (axisY.Maximum - axisY.Minimum);

                if (axisY.Reversed)
                {
                    for (int i = 0; i < iCount; i++)
                    {
                        outPoints[i].Y = fTop - (float)((inPoints[i].Y - axisY.Minimum) * -factorY);

                    }
                }
                else
                {
                    for (int i = 0; i < iCount; i++)
                    {
                        outPoints[i].Y = fTop + fHeight - 1 - (float)((inPoints[i].Y - axisY.Minimum) * factorY);
                    }
                }
            }
            else
            {
                if (axisY.Reversed)
                {
                    double dValue;
                    for (int i = 0; i < iCount; i++)
                    {
                        dValue = inPoints[i].Y;
                        outPoints[i].Y = fTop + (float)((axisY.ToLogarithmic(dValue) - axisY.m_dMinVal) * (fHeight - 1) / (axisY.m_dMaxVal - axisY.m_dMinVal));
                    }
                }
                else
                {
                    double dValue;
                    for (int i = 0; i < iCount; i++)
                    {
                        dValue = inPoints[i].Y;
                        outPoints[i].Y = fTop + fHeight - 1 - (float)((axisY.ToLogarithmic(dValue) - axisY.m_dMinVal) * (fHeight - 1) / (axisY.m_dMaxVal - axisY.m_dMinVal));
                    }
                }

            }

            return outPoints;
        }

        /// <summary>
        /// Used when drawing intensity graphs and converting values to coordinates.
        /// </summary>
        /// <param name="series">An intensity series.</param>
        /// <param name="iBufferNr">Used to select the correct points witch are in the cache for drawing.</param>
        /// <param name="inPoints">The array of input values.</param>
        /// <param name="fTop">The top position of the chart in screen space.</param>
        /// <param name="fHeight">The height of the chart in screen space.</param>
        /// <param name="fX">Minimum X value.</param>
        /// <param name="fY">Maximum X value.</param>
        /// <param name="axisX">The X axis which is used for conversion.</param>
        /// <param name="axisY">The Y axis which is used for conversion.</param>
        /// <param name="inPointsCountX">Number of values in X.</param>
        /// <param name="inPointsCountY">Number of values in Y.</param>
        /// <returns>An array of points. The points are in a 2D array.</returns>
        internal Arction.RenderingDefinitions.IntensityRenderingPoint[][] ValueToInsidePointArray2(IntensitySeriesBase series, int iBufferNr, IntensityPointMatrix inPoints, float fTop, float fHeight, double fX, double fY, Axes.AxisX axisX, Axes.AxisY axisY, int inPointsCountX, int inPointsCountY)
        {
            // The outer array is indexed by X column and the inner by Y row, sized from the passed
            // counts. The loops read inPoints[i][j], so the matrix must hold at least
            // inPointsCountX by inPointsCountY entries. Null input or no chart returns null.
            Arction.RenderingDefinitions.IntensityRenderingPoint[][] outPoints = new Arction.RenderingDefinitions.IntensityRenderingPoint[inPointsCountX][];
            int ix;
            for (ix = 0; ix < inPointsCountX; ix++)
            {
                outPoints[ix] = new Arction.RenderingDefinitions.IntensityRenderingPoint[inPointsCountY];
            }

            if (inPoints == null || LightningChartUltimate == null)
                return null;

            double factor = 0;
            double factorY = 0;

            // When both axes are linear, every coordinate is rounded to a whole pixel with
            // Math.Floor(v + 0.5), so neighbouring cells share exact edges.
            if (axisX.ScaleType == ScaleType.Linear && axisY.ScaleType == ScaleType.Linear)
            {
                if (fY - fX != 0)
                    factor = (LightningChartUltimate.ChartPlotWidth - 1 - m_iMarginLeft - m_iMarginRight) / (fY - fX);

                if (axisY.Maximum - axisY.Minimum != 0)
                    factorY = (fHeight - 1) / (axisY.Maximum - axisY.Minimum);

                float fLeftSide = m_iMarginLeft;
                float fRightSide = LightningChartUltimate.ChartPlotWidth - m_iMarginRight;

                // For buffer 0, when the axis has a segment area and render mapping, X uses the
                // segment's bounds, factor and value range, so cells fit that segment; other
                // buffers use the whole-plot mapping. The bounds are truncated to int here.
                if (iBufferNr == 0 && axisX.SegmentArea != null && axisX.RenderMapping != null)
                {
                    fLeftSide = (int)axisX.SegmentArea.Bounds.Left;
                    fRightSide = (int)axisX.SegmentArea.Bounds.Right;
                    factor = axisX.RenderMapping.Transform.Factor;
                    fX = axisX.SegmentArea.ValueMin;
                    fY = axisX.SegmentArea.ValueMax;
                }

                if (axisX.Reversed)
                {
                    if (axisY.Reversed)
                    {
                        for (int i = 0; i < inPointsCountX; i++)
                        {
                            for (int j = 0; j < inPointsCountY; j++)
                            {
                                IntensityPoint p = inPoints[i][j];
                                // Reversed X is measured leftward from fRightSide.
                                outPoints[i][j].X = (float)Math.Floor((fRightSide - (float)((p.X - fX) * factor) + 0.5f));
                                

                                outPoints[i][j].Y = (float)Math.Floor((fTop - (float)((p.Y - axisY.Minimum) * -factorY) + 0.5f));
                                outPoints[i][j].Value = (float)p.Value;

                                // IntensityEdgeOffset pushes edge cells outward: the column for
                                // the last X index moves away from the plot interior (left when X
                                // is reversed, right otherwise), and the bottom-most row moves
                                // down.
                                if (i == inPointsCountX - 1)
                                    outPoints[i][j].X -= LightningChartUltimate.IntensityEdgeOffset;
                                if (j == inPointsCountY - 1)
                                    outPoints[i][j].Y += LightningChartUltimate.IntensityEdgeOffset;
                            }
                        }
                    }
                    else
                    {
                        for (int i = 0; i < inPointsCountX; i++)
                        {
                            for (int j = 0; j < inPointsCountY; j++)
                            {
                                IntensityPoint p = inPoints[i][j];
                                outPoints[i][j].X = (float)Math.Floor((fRightSide - (float)((p.X - fX) * factor) + 0.5f));
                                outPoints[i][j].Y = (float)Math.Floor((fTop + fHeight - 1 - (float)((p.Y - axisY.Minimum) * factorY) + 0.5f));

                                outPoints[i][j].Value = (float)p.Value;

                                if (i == inPointsCountX - 1)
                                    outPoints[i][j].X -= LightningChartUltimate.IntensityEdgeOffset;
                                // With Y not reversed, row 0 holds the smallest Y and lies at the
                                // bottom, so it receives the edge offset instead of the last row.
                                if (j == 0)
                                    outPoints[i][j].Y += LightningChartUltimate.IntensityEdgeOffset;
                            }
                        }
                    }
                }
                else if (axisY.Reversed)
                {
                    for (int i = 0; i < inPointsCountX; i++)
                    {
                        for (int j = 0; j < inPointsCountY; j++)
                        {
                            IntensityPoint p = inPoints[i][j];
                            outPoints[i][j].X = (float)Math.Floor((fLeftSide + (float)((p.X - fX) * factor) + 0.5f));
                            outPoints[i][j].Y = (float)Math.Floor((fTop - (float)((p.Y - axisY.Minimum) * -factorY) + 0.5f));
                            outPoints[i][j].Value = (float)p.Value;

                            if (i == inPointsCountX - 1)
                                outPoints[i][j].X += LightningChartUltimate.IntensityEdgeOffset;
                            if (j == inPointsCountY - 1)
                                outPoints[i][j].Y += LightningChartUltimate.IntensityEdgeOffset;
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < inPointsCountX; i++)
                    {
                        for (int j = 0; j < inPointsCountY; j++)
                        {
                            IntensityPoint p = inPoints[i][j];
                            outPoints[i][j].X = (float)Math.Floor(fLeftSide + (p.X - fX) * factor + 0.5);
                            outPoints[i][j].Y = (float)Math.Floor(fTop + fHeight - 1f - (p.Y - axisY.Minimum) * factorY + 0.5);
                            outPoints[i][j].Value = (float)p.Value;

                            if (i == inPointsCountX - 1)
                                outPoints[i][j].X += LightningChartUltimate.IntensityEdgeOffset;
                            if (j == 0)
                                outPoints[i][j].Y += LightningChartUltimate.IntensityEdgeOffset;
                        }
                    }
                }
                return outPoints;
            }

            // The logarithmic X pass writes only X and Value; Y is filled by the pass below. This
            // path has no rounding, no segment substitution and no edge offset.
            if (axisX.ScaleType == ScaleType.Logarithmic)
            {
                double dLogMin = axisX.ToLogarithmic(fX);
                double dLogMax = axisX.ToLogarithmic(fY);
                double dOffsetMin = dLogMax - dLogMin;
                // fOffset is the usable pixel width. In the reversed branch, fLeftSide holds the
                // right margin edge, from which X is measured leftward.
                float fOffset = (LightningChartUltimate.ChartPlotWidth - 1 - m_iMarginLeft - m_iMarginRight);
                if (axisX.Reversed)
                {
                    double dValue;
                    float fLeftSide = LightningChartUltimate.ChartPlotWidth - m_iMarginRight;
                    for (int i = 0; i < inPointsCountX; i++)
                    {
                        for (int j = 0; j < inPointsCountY; j++)
                        {
                            IntensityPoint p = inPoints[i][j];
                            dValue = p.X;
                            outPoints[i][j].Value = (float)p.Value;
                            outPoints[i][j].X = fLeftSide - (float)((axisX.ToLogarithmic(dValue) - dLogMin) * fOffset / dOffsetMin);
                        }
                    }
                }
                else
                {
                    double dValue;
                    float fLeftSide = m_iMarginLeft;
                    for (int i = 0; i < inPointsCountX; i++)
                    {
                        for (int j = 0; j < inPointsCountY; j++)
                        {
                            IntensityPoint p = inPoints[i][j];
                            dValue = p.X;
                            outPoints[i][j].Value = (float)p.Value;
                            outPoints[i][j].X = fLeftSide + (float)((axisX.ToLogarithmic(dValue) - dLogMin) * fOffset / dOffsetMin);
                        }
                    }
                }
            }
            else
            {
                // This branch is reached when X is not logarithmic and the axis pair is not both
                // linear. The factorY set here is recomputed in the Y pass.
                if (fY - fX != 0)
                    factor = (LightningChartUltimate.ChartPlotWidth - 1 - m_iMarginLeft - m_iMarginRight) / (fY - fX);

                if (axisY.Maximum - axisY.Minimum != 0)
                    factorY = (fHeight - 1) / (axisY.Maximum - axisY.Minimum);

                float fLeftSide = m_iMarginLeft;
                float fRightSide = LightningChartUltimate.ChartPlotWidth - m_iMarginRight;

                // The same segment substitution as above applies, but only for buffer 0. The
                // reversed path uses the segment's right edge; the non-reversed path starts at
                // the segment's left edge.
                if (iBufferNr == 0 && axisX.SegmentArea != null && axisX.RenderMapping != null)
                {
                    // Unlike the both-linear path, the segment bounds are used without truncating
                    // to int.
                    fLeftSide = axisX.SegmentArea.Bounds.Left;
                    fRightSide = axisX.SegmentArea.Bounds.Right;
                    factor = axisX.RenderMapping.Transform.Factor;
                    fX = axisX.SegmentArea.ValueMin;
                    fY = axisX.SegmentArea.ValueMax;
                }

                if (axisX.Reversed)
                {
                    for (int i = 0; i < inPointsCountX; i++)
                    {
                        for (int j = 0; j < inPointsCountY; j++)
                        {
                            IntensityPoint p = inPoints[i][j];
                            // X in this pass is not rounded.
                            outPoints[i][j].X = fRightSide - (float)((p.X - fX) * factor);
                            outPoints[i][j].Value = (float)p.Value;
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < inPointsCountX; i++)
                    {
                        for (int j = 0; j < inPointsCountY; j++)
                        {
                            IntensityPoint p = inPoints[i][j];
                            outPoints[i][j].X = fLeftSide + (float)((p.X - fX) * factor);
                            outPoints[i][j].Value = (float)p.Value;
                        }
                    }
                }
            }

            // Linear Y is rounded to whole pixels as in the both-linear path; logarithmic Y is
            // left unrounded.
            if (axisY.ScaleType == ScaleType.Linear)
            {
                if (axisY.Maximum - axisY.Minimum != 0)
                    factorY = (fHeight - 1) / (axisY.Maximum - axisY.Minimum);

                if (axisY.Reversed)
                {
                    for (int i = 0; i < inPointsCountX; i++)
                    {
                        for (int j = 0; j < inPointsCountY; j++)
                        {
                            outPoints[i][j].Y = (float)Math.Floor((fTop - (float)((inPoints[i][j].Y - axisY.Minimum) * -factorY) + 0.5f));
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < inPointsCountX; i++)
                    {
                        for (int j = 0; j < inPointsCountY; j++)
                        {
                            outPoints[i][j].Y = (float)Math.Floor((fTop + fHeight - 1 - (float)((inPoints[i][j].Y - axisY.Minimum) * factorY) + 0.5f));
                        }
                    }
                }
            }
            else
            {
                // Logarithmic Y uses the same m_dMinVal/m_dMaxVal scaling as ValueToInsidePoint,
                // with no rounding.
                if (axisY.Reversed)
                {
                    double dValue;
                    for (int i = 0; i < inPointsCountX; i++)
                    {
                        for (int j = 0; j < inPointsCountY; j++)
                        {
                            dValue = inPoints[i][j].Y;
                            outPoints[i][j].Y = fTop + (float)((axisY.ToLogarithmic(dValue) - axisY.m_dMinVal) * (fHeight - 1) / (axisY.m_dMaxVal - axisY.m_dMinVal));
                        }
                    }
                }
                else
                {
                    double dValue;
                    for (int i = 0; i < inPointsCountX; i++)
                    {
                        for (int j = 0; j < inPointsCountY; j++)
                        {
                            dValue =  inPoints[i][j].Y;
                            outPoints[i][j].Y = fTop + fHeight - 1 - (float)((axisY.ToLogarithmic(dValue)  - axisY.m_dMinVal) * (fHeight - 1) / (axisY.m_dMaxVal - axisY.m_dMinVal));
                        }
                    }
                }

            }
            return outPoints;
        }


        /// <summary>
        /// Converts an array of values into an array of coordinates.
        /// </summary>
        /// <param name="iCount">The number of values.</param>
        /// <param name="inPoints">The array of input values.</param>
        /// <param name="fTop">The top position of the chart in screen space.</param>
        /// <param name="fHeight">The height of the chart in screen space.</param>
        /// <param name="fX">Minimum X value.</param>
        /// <param name="fY">Maximum X value.</param>
        /// <param name="axisX">The X axis which is used for conversion.</param>
        /// <param name="axisY">The Y axis which is used for conversion.</param>
        /// <returns>An array of points.</returns>
        internal Arction.RenderingDefinitions.PointFloat[] ValueToInsidePointArray3(int iCount, IList<PointDouble2D> inPoints, float fTop, float fHeight, double fX, double fY, Axes.AxisX axisX, Axes.AxisY axisY)
        {
            // Null input or no chart returns null, unlike ValueToInsidePointArray, which returns
            // an empty array.
            if (inPoints == null || LightningChartUltimate == null)
                return null;

            // The output length follows inPoints.Count, and each output point corresponds by index
            // to the input point.
            int iElementCount = inPoints.Count;
            Arction.RenderingDefinitions.PointFloat[] outPoints = new Arction.RenderingDefinitions.PointFloat[iElementCount];
            double factor = 0;
            double factorY = 0;
            // When the axis supplies a pixel transform, its Factor replaces the factor computed
            // from the plot width.
            var pixelTransform = axisX.PixelTransform;

            double dValueWidth = fY - fX;
            float fLeftSide = 0;
            float fRightSide = 0;

            // The segment area's bounds, when present, replace the plot margins as the left and
            // right edges for linear X.
            if (axisX.SegmentArea != null)
            {
                fLeftSide = axisX.SegmentArea.Bounds.Left;
                fRightSide = axisX.SegmentArea.Bounds.Right;
            }
            else
            {
                fLeftSide = m_iMarginLeft;
                fRightSide = LightningChartUltimate.ChartPlotWidth - m_iMarginRight;
            }

            if (pixelTransform != null)
            {
                factor = pixelTransform.Factor;
            }
            else if (dValueWidth != 0) //(Normal case)
                factor = ((LightningChartUltimate.ChartPlotWidth) - 1 - m_iMarginLeft - m_iMarginRight) / dValueWidth;

            // When both axes are linear, results are rounded with MathRoutines.RoundToInt.
            // Reversed X subtracts one more pixel, so the value fX maps to fRightSide - 1.
            if (axisX.ScaleType == ScaleType.Linear && axisY.ScaleType == ScaleType.Linear)
            {
                // dValueWidth is reused for the Y range once the X factor is fixed; a zero Y range
                // leaves factorY at 0 and every Y at the base row.
                dValueWidth = axisY.Maximum - axisY.Minimum;

                if (dValueWidth != 0) //(Normal case)
                    factorY = (fHeight - 1) / dValueWidth;

                for (int i = 0; i < iElementCount; i++)
                {
                    if (axisX.Reversed)
                        outPoints[i].X = MathRoutines.RoundToInt(fRightSide - (float)((inPoints[i].X - fX) * factor) - 1f);
                    else
                        outPoints[i].X = MathRoutines.RoundToInt(fLeftSide + (float)((inPoints[i].X - fX) * factor));

                    if (axisY.Reversed)
                        outPoints[i].Y = MathRoutines.RoundToInt(fTop - (float)((inPoints[i].Y - axisY.Minimum) * -factorY));
                    else
                        outPoints[i].Y = MathRoutines.RoundToInt(fTop + fHeight - 1 - (float)((inPoints[i].Y - axisY.Minimum) * factorY));
                }

                return outPoints;
            }

            // In mixed scale cases the scale type is checked per point inside the loop.
            for (int i = 0; i < iElementCount; i++)
            {
                if (axisX.ScaleType == ScaleType.Linear)
                {
                    if (axisX.Reversed)
                        outPoints[i].X = MathRoutines.RoundToInt(fRightSide - (float)((inPoints[i].X - fX) * factor) - 1f);
                    else
                        outPoints[i].X = MathRoutines.RoundToInt(fLeftSide + (float)((inPoints[i].X - fX) * factor));
                }
                else
                {
                    // Logarithmic X takes its width from the segment area when present, otherwise
                    // from the plot less margins. The starting edge comes from the plot margins,
                    // and results are not rounded.
                    double dLogMin = axisX.ToLogarithmic(fX);
                    double dLogMax = axisX.ToLogarithmic(fY);
                    double dOffsetMin = dLogMax - dLogMin;
                    float fOffset = 0;
                    if (axisX.SegmentArea != null)
                        fOffset = axisX.SegmentArea.Bounds.Width;
                    else
                        fOffset = (LightningChartUltimate.ChartPlotWidth - 1 - m_iMarginLeft - m_iMarginRight);
                    if (axisX.Reversed)
                    {
                        double dValue = inPoints[i].X;
                        outPoints[i].X = (LightningChartUltimate.ChartPlotWidth - m_iMarginRight) - (float)((axisX.ToLogarithmic(dValue) - dLogMin) * fOffset / dOffsetMin);
                    }
                    else
                    {
                        double dValue = inPoints[i].X;
                        outPoints[i].X = m_iMarginLeft + (float)((axisX.ToLogarithmic(dValue) - dLogMin) * fOffset / dOffsetMin);
                    }
                }

                // factorY is recomputed for every point but gives the same value each time.
                if (axisY.ScaleType == ScaleType.Linear)
                {
                    if (axisY.Maximum - axisY.Minimum != 0)
                        factorY = (fHeight - 1) / (axisY.Maximum - axisY.Minimum);

                    if (axisY.Reversed)
                        outPoints[i].Y = MathRoutines.RoundToInt(fTop - (float)((inPoints[i].Y - axisY.Minimum) * -factorY));
                    else
                        outPoints[i].Y = MathRoutines.RoundToInt(fTop + fHeight - 1 - (float)((inPoints[i].Y - axisY.Minimum) * factorY));
                }
                else
                {

                    // Logarithmic Y follows the ValueToInsidePoint formula and is not rounded.
                    if (axisY.Reversed)
                    {
                        double dValue = inPoints[i].Y;
                        outPoints[i].Y = fTop + (float)((axisY.ToLogarithmic(dValue) - axisY.m_dMinVal) * (fHeight - 1) / (axisY.m_dMaxVal - axisY.m_dMinVal));
                    }
                    else
                    {
                        double dValue = inPoints[i].Y;
                        outPoints[i].Y = fTop + fHeight - 1 - (float)((axisY.ToLogarithmic(dValue) - axisY.m_dMinVal) * (fHeight - 1) / (axisY.m_dMaxVal - axisY.m_dMinVal));
                    }
                }

            }
            return outPoints;
        }

        #endregion
    }
}
