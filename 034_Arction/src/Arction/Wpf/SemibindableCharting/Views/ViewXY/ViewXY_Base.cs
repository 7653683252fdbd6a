/*
 * Maps data values to screen pixels for an XY chart view and zooms axes around a mouse position.
 * ZoomAtPosition refreshes axis data and rewrites the internal bounds of each zoom-enabled X axis,
 * then of all Y axes or only those in the segment under the mouse. It then commits the new bounds
 * through RefreshAndOverrideChanges and related refreshes, while ActiveZoomOperationCount on the
 * parent is raised under its recalculation lock. The conversion methods turn single points, float
 * or double point arrays and intensity grids into pixels, using the view width, the margins, and a
 * sub-view top and height for Y. Each conversion branches on linear versus other scale types and
 * on reversed axes: linear axes use a precomputed pixels-per-unit factor, and other scales
 * interpolate in the space returned by ToScaledValue.
 */
namespace Arction.Wpf.SemibindableCharting.Views.ViewXY
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;

    using Arction.Wpf.SemibindableCharting;
    using Arction.Wpf.SemibindableCharting.Annotations;
    using Arction.Wpf.SemibindableCharting.Axes;
    using Arction.Wpf.SemibindableCharting.TypeConverters;
    using Arction.Wpf.SemibindableCharting.Labels;
    using Arction.Wpf.SemibindableCharting.Legending;
    using Arction.Wpf.SemibindableCharting.Painting;
    using Arction.Wpf.SemibindableCharting.SeriesXY;
    using Arction.Wpf.SemibindableCharting.Suite;
    using Arction.RenderingDefinitions;

    /// <summary>
    /// Use ViewXY to display scatter- and line-graphs ( many series on same graph ).
    /// </summary>
    public partial class ViewXY : View2D
    {
        /// <summary>
        /// Zooms by delta around mouseXYOnClick, keeping the value under the mouse at or near its
        /// pixel. A delta above 1 narrows each affected range by that factor and a delta below 1
        /// widens it. Nothing is zoomed unless ParentXYCI exists and the point lies strictly inside
        /// the view margins. isBoundsExpansionEnabled is only passed on to
        /// RefreshAndOverrideChanges. suspendNotifications only decides whether all Y axes may be
        /// zoomed together.
        /// </summary>
        internal void ZoomAtPosition(PointInt mouseXYOnClick, double delta, bool enableXAxisZooming, bool enableYAxisZooming, bool isBoundsExpansionEnabled, bool suspendNotifications)
        {
            // Without a parent chart there are no view sizes or lock to work with, so the call
            // does nothing.
            if (this.ParentXYCI == null)
            {
                return;
            }

            // Brings axis data up to date before any pixel-to-value conversion below. The axis
            // lists are passed as fresh List copies, or null when the view has none, so the callee
            // gets its own list of the current axes. This step runs even when the click turns out
            // to lie outside the graph.
            this.UpdateAllDataBeforePaint(m_listXAxes != null ? new List<AxisX>(m_listXAxes) : null, m_listYAxes != null ? new List<AxisY>(m_listYAxes) : null);

            // The comparisons are strict, so a click in the margins or on their edge pixels skips
            // all zooming. Example: with ViewWidth 1000 and left and right margins of 50, only X
            // values from 51 to 949 qualify.
            if (mouseXYOnClick.X > m_iMarginLeft && mouseXYOnClick.X < this.ParentXYCI.ViewWidth - m_iMarginRight && mouseXYOnClick.Y > m_iMarginTop && mouseXYOnClick.Y < this.ParentXYCI.ViewHeight - m_iMarginBottom)
            {
                // Clamps delta so that 1.0 / delta below stays finite and at most 1000. A zero
                // delta would otherwise divide by zero, and a negative one would give a negative
                // range scale.
                if (delta < 0.001)
                {
                    delta = 0.001;
                }

                // The count is raised under InternalRecalculationLocker before any bound is
                // written and lowered under the same lock at the end. Code that reads it under
                // that lock can therefore see that a zoom is in progress. The increment and the
                // decrement must stay paired.
                lock (this.ParentXYCI.InternalRecalculationLocker)
                {
                    this.ParentXYCI.ActiveZoomOperationCount++;
                }

                bool zoomingHasCausedAtLeastOneVariableChange = true;

                if (enableXAxisZooming)
                {
                    //
                    // X axes
                    //

                    // Update all bounds of zoomable xaxes to be current
                    foreach (AxisX iterAxisX in (IList<AxisX>)m_listXAxes ?? new AxisX[0])
                    {
                        // Axes with zooming disabled are left untouched. For enabled axes the
                        // internal bounds are first reset to the current minimum and maximum. If
                        // the mouse is not over the axis area, or a conversion below yields NaN,
                        // the axis therefore keeps its current range.
                        if (iterAxisX.m_bZoomingEnabled)
                        {
                            iterAxisX.BoundsInternalMinimum = iterAxisX.m_dMinimum;
                            iterAxisX.BoundsInternalMaximum = iterAxisX.m_dMaximum;
                            // GetAreaAt gives null when the point is not in an area of this axis,
                            // and such axes keep the bounds just reset.
                            AxisArea mouseCoordinatesInXaxisCoordinateSystem = iterAxisX.GetAreaAt(mouseXYOnClick.X, mouseXYOnClick.Y);
                            if (mouseCoordinatesInXaxisCoordinateSystem != null)
                            {
                                // Linear axes derive new bounds from the data value under the
                                // mouse and the pixel distances to the graph edges. Other scale
                                // types convert shifted pixel positions back into values.
                                if (iterAxisX.m_scaleType == ScaleType.Linear)
                                {
                                    double newAxisDataCenter;
                                    // The value under the mouse is the fixed point of the zoom.
                                    // NaN means it could not be resolved, and the axis then keeps
                                    // its reset bounds.
                                    iterAxisX.PixelToValue(mouseXYOnClick.X, out newAxisDataCenter, false);

                                    if (!double.IsNaN(newAxisDataCenter))
                                    {
                                        // Takes the graph width without margins and the mouse's
                                        // distances to the left and right graph edges. The right
                                        // distance subtracts 1, so the two distances add up to the
                                        // width minus 1. Example: width 1000, margins 0 and mouse
                                        // at 250 give 250 and 749.
                                        int viewBoundsWidthWithoutAltered = this.ParentXYCI.GraphWidth - this.ParentXYCI.GraphMarginLeft - this.ParentXYCI.GraphMarginRight;
                                        int mouseToLeftDistance = mouseXYOnClick.X - this.ParentXYCI.GraphMarginLeft;
                                        int mouseToRightDistance = this.ParentXYCI.GraphWidth - this.ParentXYCI.GraphMarginRight - mouseXYOnClick.X - 1;

                                        // When CanExpandBounds is true, the new range is found in
                                        // pixel space and converted with PixelToValueUnbounded.
                                        // Otherwise the current data range is scaled around
                                        // newAxisDataCenter.
                                        if (iterAxisX.CanExpandBounds())
                                        {
                                            // Allow bounds to expand
                                            double multiplier = (1.0 / delta) * viewBoundsWidthWithoutAltered;
                                            // Dividing multiplier by the width leaves 1 / delta,
                                            // so each edge moves to the mouse pixel minus or plus
                                            // its edge distance divided by delta, truncated to
                                            // int. Example: mouse 250, distances 250 and 749 and
                                            // delta 2 give pixels 125 and 624.
                                            int tempLeftBound = (int)(mouseXYOnClick.X - ((multiplier * mouseToLeftDistance) / viewBoundsWidthWithoutAltered));
                                            int tempRightBound = (int)(mouseXYOnClick.X + ((multiplier * mouseToRightDistance) / viewBoundsWidthWithoutAltered));

                                            // With delta below 1 these pixels lie beyond the graph
                                            // edges. For example, delta 0.5 with mouse 250 and
                                            // distances 250 and 749 gives -250 and 1748.
                                            double leftAxisValue = iterAxisX.PixelToValueUnbounded(tempLeftBound);
                                            double rightAxisValue = iterAxisX.PixelToValueUnbounded(tempRightBound);

                                            // If either end converts to NaN, the reset bounds stay
                                            // in place.
                                            if (!double.IsNaN(leftAxisValue) && !double.IsNaN(rightAxisValue))
                                            {
                                                // Whichever pixel maps to the larger value, the
                                                // smaller value always becomes the minimum.
                                                if (leftAxisValue < rightAxisValue)
                                                {
                                                    iterAxisX.BoundsInternalMinimum = leftAxisValue;
                                                    iterAxisX.BoundsInternalMaximum = rightAxisValue;
                                                }
                                                else
                                                {
                                                    iterAxisX.BoundsInternalMinimum = rightAxisValue;
                                                    iterAxisX.BoundsInternalMaximum = leftAxisValue;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // Cannot expand over SeriesGroup bounds
                                            double axisCurrentRange = iterAxisX.m_dMaximum - iterAxisX.m_dMinimum;
                                            // Each bound moves from the value under the mouse by
                                            // range / delta times its edge distance as a share of
                                            // the graph width. Example: range 0..100, delta 2,
                                            // width 1000, distances 250 and 749 and value 25 under
                                            // the mouse give 25 - 50*250/1000 = 12.5 and 25 +
                                            // 50*749/1000 = 62.45, about half the old range.
                                            double multiplier = (1.0 / delta) * axisCurrentRange;
                                            // On a reversed axis the right distance sets the
                                            // minimum and the left distance sets the maximum,
                                            // mirroring the normal case.
                                            if (iterAxisX.m_bReversed == false)
                                            {
                                                iterAxisX.BoundsInternalMinimum = newAxisDataCenter - ((multiplier * mouseToLeftDistance) / viewBoundsWidthWithoutAltered);
                                                iterAxisX.BoundsInternalMaximum = newAxisDataCenter + ((multiplier * mouseToRightDistance) / viewBoundsWidthWithoutAltered);
                                            }
                                            else
                                            {
                                                iterAxisX.BoundsInternalMinimum = newAxisDataCenter - ((multiplier * mouseToRightDistance) / viewBoundsWidthWithoutAltered);
                                                iterAxisX.BoundsInternalMaximum = newAxisDataCenter + ((multiplier * mouseToLeftDistance) / viewBoundsWidthWithoutAltered);
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // For non-linear scales the pixel distances from the mouse to
                                    // the graph edges are divided by delta and converted back to
                                    // values with PixelToValue, so the zoom is even in screen
                                    // space rather than in data units. Example: graph 0..1000,
                                    // mouse 250 and delta 2 give pixels 125 and 625.
                                    int sizeDeltaX = mouseXYOnClick.X - this.ParentXYCI.GraphMarginLeft;
                                    int deltaNewX = this.ParentXYCI.GraphWidth - this.ParentXYCI.GraphMarginRight - mouseXYOnClick.X;

                                    double deltaSizeX = (1.0 / delta) * sizeDeltaX;
                                    double deltaSizeNewX = (1.0 / delta) * deltaNewX;

                                    // The pixel arguments are truncated to int before conversion,
                                    // so both ends fall on whole pixels.
                                    iterAxisX.PixelToValue(mouseXYOnClick.X - (int)deltaSizeX, out double fx1, false);
                                    iterAxisX.PixelToValue(mouseXYOnClick.X + (int)deltaSizeNewX, out double fx2, false);

                                    // The bounds are replaced only when both ends convert to real
                                    // values. A reversed axis swaps which pixel supplies the
                                    // minimum.
                                    if (!double.IsNaN(fx1) && !double.IsNaN(fx2))
                                    {
                                        if (!iterAxisX.m_bReversed)
                                        {
                                            iterAxisX.BoundsInternalMinimum = fx1;
                                            iterAxisX.BoundsInternalMaximum = fx2;
                                        }
                                        else
                                        {
                                            iterAxisX.BoundsInternalMinimum = fx2;
                                            iterAxisX.BoundsInternalMaximum = fx1;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // The Y pass runs after the X pass and separately from it. It zooms either every Y
                // axis as a group or only the axes in the segment under the mouse.
                if (enableYAxisZooming)
                {
                    //
                    // Y axes
                    //
                    bool bAltZoomsNearestAxis = m_zoomPanOptions.m_bAltEnabled && (this.ParentXYCI.GetModifierKeys() & System.Windows.Input.ModifierKeys.Alt) != (System.Windows.Input.ModifierKeys)0;
                    // All Y axes zoom together only when all of these hold: Alt-to-nearest is off
                    // or Alt is not held, the Y axes are stacked or segmented, notifications are
                    // not suspended, and there are at least two Y axes. In every other case only
                    // the segment under the mouse is zoomed.
                    bool bZoomAllYAxes = !bAltZoomsNearestAxis
                        && (m_axisLayout.m_YAxesLayout == YAxesLayout.Stacked || m_axisLayout.m_YAxesLayout == YAxesLayout.Segmented)
                        && suspendNotifications == false
                        && ((m_listYAxes != null) ? m_listYAxes.Count : 0) > 1;

                    if (bZoomAllYAxes)
                    {
                        // Zoom all yaxes.
                        foreach (AxisY iterAxisY in (IList<AxisY>)m_listYAxes ?? new AxisY[0])
                        {
                            if (iterAxisY.m_bZoomingEnabled)
                            {
                                if (iterAxisY.m_scaleType == ScaleType.Linear)
                                {
                                    // Zooming all linear Y axes keeps each axis centre fixed
                                    // rather than the mouse value. Example: 0..10 with delta 2
                                    // gives centre 5 and half range 10 / 2 / 2 = 2.5, so the new
                                    // bounds are 2.5..7.5.
                                    double yaxCenter = (iterAxisY.m_dMinimum + iterAxisY.m_dMaximum) / 2;
                                    double yaxHalfRange = (iterAxisY.m_dMaximum - iterAxisY.m_dMinimum) / delta / 2;
                                    iterAxisY.BoundsInternalMinimum = yaxCenter - yaxHalfRange;
                                    iterAxisY.BoundsInternalMaximum = yaxCenter + yaxHalfRange;
                                }
                                else
                                {
                                    // Current screen coord of yaxis min and max.
                                    float yaxMinCoordOld = iterAxisY.ValueToCoord(iterAxisY.m_dMinimum, true);
                                    float yaxMaxCoordOld = iterAxisY.ValueToCoord(iterAxisY.m_dMaximum, true);

                                    // Non-linear scales zoom around the middle pixel: half the
                                    // current pixel span divided by delta is placed on each side
                                    // of it.
                                    float yaxMidCoord = (yaxMinCoordOld + yaxMaxCoordOld) / 2;
                                    float coordToMove = (float)(Math.Abs((yaxMaxCoordOld - yaxMinCoordOld) / 2) / delta);
                                    // Screen Y grows downward. On a normal axis the minimum
                                    // therefore goes to the larger coordinate (mid + offset), and
                                    // on a reversed axis to the smaller one. The two variables are
                                    // reused to hold the new coordinates.
                                    if (iterAxisY.m_bReversed)
                                    {
                                        yaxMinCoordOld = yaxMidCoord - coordToMove;
                                        yaxMaxCoordOld = yaxMidCoord + coordToMove;
                                    }
                                    else
                                    {
                                        yaxMinCoordOld = yaxMidCoord + coordToMove;
                                        yaxMaxCoordOld = yaxMidCoord - coordToMove;
                                    }

                                    // Get values.
                                    iterAxisY.CoordToValue(yaxMinCoordOld, out double yaxMinValueNew, true);
                                    iterAxisY.CoordToValue(yaxMaxCoordOld, out double yaxMaxValueNew, true);
                                    // The new coordinates, turned back into values by
                                    // CoordToValue, become the internal bounds.
                                    iterAxisY.BoundsInternalMinimum = yaxMinValueNew;
                                    iterAxisY.BoundsInternalMaximum = yaxMaxValueNew;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Zoom only nearest yaxis.
                        GraphSegmentInfo segmentInfo = XCC;
                        // Walks the segments from XCC and zooms the Y axes of each segment whose
                        // top-to-bottom range contains the mouse Y. Both ends are inclusive, so a
                        // Y equal to one segment's bottom and the next one's top matches both.
                        for (int segmentIndex = 0; segmentIndex < segmentInfo.SegmentCount; segmentIndex++)
                        {
                            float segmentTop = segmentInfo.SegmentTops[segmentIndex];
                            // Segment height in pixels. The linear code below divides by segmentH
                            // - 1, the span of pixel indexes inside the segment.
                            float segmentH = segmentInfo.SegmentBottoms[segmentIndex] - segmentTop;
                            if (mouseXYOnClick.Y >= segmentTop && mouseXYOnClick.Y <= segmentInfo.SegmentBottoms[segmentIndex])
                            {
                                // A null result from GetYAxesInSegment is treated as an empty
                                // list.
                                IList<AxisY> yAxes = this.GetYAxesInSegment(segmentIndex);
                                foreach (AxisY iterAxisY in yAxes ?? new AxisY[0])
                                {
                                    if (iterAxisY.m_bZoomingEnabled)
                                    {
                                        if (iterAxisY.m_scaleType == ScaleType.Linear)
                                        {
                                            // Holds the axis value at the mouse Y within this
                                            // segment, which is the fixed point of the zoom.
                                            double currentAxisRange = iterAxisY.CoordToValueInSegment(mouseXYOnClick.Y, segmentTop, segmentH);
                                            double maxMinDifference = iterAxisY.m_dMaximum - iterAxisY.m_dMinimum;
                                            // The range divided by delta, scaled by each pixel
                                            // distance over segmentH - 1, gives how far each bound
                                            // lies from the mouse value.
                                            double axisRangeCoefficient = (1.0 / delta) * maxMinDifference;
                                            double mouseYToSegmentTopDistance = mouseXYOnClick.Y - segmentTop;
                                            // Measures to the last pixel row of the segment, so
                                            // the top and bottom distances add up to segmentH - 1.
                                            double mouseYToSegmentBottomDistance = segmentTop + (segmentH - 1) - mouseXYOnClick.Y;

                                            // Example for a normal axis: segment top 100, height
                                            // 201, mouse Y 150, axis 0..100 and delta 2. If the
                                            // value under the mouse is 75, the minimum is 75 -
                                            // 50*150/200 = 37.5 and the maximum is 75 + 50*50/200
                                            // = 87.5. The bottom distance drives the minimum on a
                                            // normal axis, and a reversed axis swaps the two
                                            // distances.
                                            if (iterAxisY.m_bReversed == false)
                                            {
                                                iterAxisY.BoundsInternalMinimum = currentAxisRange - ((axisRangeCoefficient * mouseYToSegmentBottomDistance) / ((double)segmentH - 1));
                                                iterAxisY.BoundsInternalMaximum = currentAxisRange + ((axisRangeCoefficient * mouseYToSegmentTopDistance) / ((double)segmentH - 1));
                                            }
                                            else
                                            {
                                                iterAxisY.BoundsInternalMinimum = currentAxisRange - ((axisRangeCoefficient * mouseYToSegmentTopDistance) / ((double)segmentH - 1));
                                                iterAxisY.BoundsInternalMaximum = currentAxisRange + ((axisRangeCoefficient * mouseYToSegmentBottomDistance) / ((double)segmentH - 1));
                                            }
                                        }
                                        else
                                        {
                                            // For non-linear scales the pixel distances to the
                                            // segment's top and bottom are divided by delta. The
                                            // pixels that far above and below the mouse are then
                                            // converted to values.
                                            double mouseYToSegmentTopDistance = mouseXYOnClick.Y - segmentTop;
                                            double mouseYToSegmentBottomDistance = segmentTop + (segmentH - 1) - mouseXYOnClick.Y;

                                            double axisRangeTop = (1.0 / delta) * mouseYToSegmentTopDistance;
                                            double axisRangeBottom = (1.0 / delta) * mouseYToSegmentBottomDistance;

                                            // These pixels fall outside the segment when delta is
                                            // below 1.
                                            double newMinimum = iterAxisY.CoordToValueInSegment((float)(mouseXYOnClick.Y - axisRangeTop), segmentTop, segmentH);
                                            double newMaximum = iterAxisY.CoordToValueInSegment((float)(mouseXYOnClick.Y + axisRangeBottom), segmentTop, segmentH);

                                            // newMinimum comes from the upper pixel. On a normal
                                            // axis that pixel holds the larger value, so the two
                                            // are swapped, while a reversed axis keeps their
                                            // order.
                                            if (iterAxisY.m_bReversed == false)
                                            {
                                                iterAxisY.BoundsInternalMinimum = newMaximum;
                                                iterAxisY.BoundsInternalMaximum = newMinimum;
                                            }
                                            else
                                            {
                                                iterAxisY.BoundsInternalMinimum = newMinimum;
                                                iterAxisY.BoundsInternalMaximum = newMaximum;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                //
                // Axes all
                //
                if (zoomingHasCausedAtLeastOneVariableChange)
                {
                    // Runs only after both passes have written their bounds. It passes copies of
                    // the axis lists and isBoundsExpansionEnabled to RefreshAndOverrideChanges.
                    this.RefreshAndOverrideChanges(m_listXAxes != null ? new List<AxisX>(m_listXAxes) : null, m_listYAxes != null ? new List<AxisY>(m_listYAxes) : null, true, isBoundsExpansionEnabled);
                    // When UCC is false, the secondary axis limits are updated from the current
                    // primary limits and the view is refreshed once more without changes. This
                    // step uses the live lists rather than copies.
                    if (UCC == false)
                    {
                        this.UpdateSecondaryAxesMinAndMaxWithCurrentPrimaryLimits(m_listXAxes, m_listYAxes);
                        this.RefreshWithoutChanges();
                    }
                    // The automatic label locator, when present, recomputes its axis coordinate
                    // variables after the ranges change.
                    if (m_autoLabelLocator != null)
                        m_autoLabelLocator.RefreshAllAxisCoordinateVariables();
                    // Marks the view as zooming; ResetInteractionState sets this back to None.
                    ZoomPanState = View2D.ZoomPanStateKind.Zooming;
                }

                // The matching decrement for the increment made before the axis passes.
                lock (this.ParentXYCI.InternalRecalculationLocker)
                {
                    this.ParentXYCI.ActiveZoomOperationCount--;
                }
            }
        }

        /// <summary>
        /// Clears the base interaction state first, then the zoom and pan state set by
        /// ZoomAtPosition.
        /// </summary>
        internal override void ResetInteractionState()
        {
            base.ResetInteractionState();
            ZoomPanState = View2D.ZoomPanStateKind.None;
        }

        /// <summary>
        /// Converts one data point to view pixels. X spreads tempXMin..tempXMax across the view
        /// width inside the margins. Y spreads the Y axis minimum..maximum across subViewH rows
        /// starting at subViewTop. Without a parent chart the result is (NaN, NaN).
        /// </summary>
        internal PointFloat DataToScreen(double dXcoordInDataDomain, double dYcoordInDataDomain, float subViewTop, float subViewH, double tempXMin, double tempXMax, AxisX axisX, AxisY axisY)
        {
            if (this.ParentXYCI == null)
            {
                return new PointFloat(float.NaN, float.NaN);
            }

            PointFloat result = new PointFloat();

            // Both factors stay 0 when the matching range is empty. Every value then lands on the
            // axis start pixel instead of dividing by zero.
            double fcorTop = 0.0;
            double xFactor = 0.0;
            if (axisX.m_scaleType == ScaleType.Linear)
            {
                if (tempXMax - tempXMin != 0)
                {
                    // Pixels per data unit across the usable width minus 1. Example: ViewWidth
                    // 1000, margins 50 and 50 and range 0..100 give 899 / 100 = 8.99. Value 50
                    // then maps to 50 + 449.5 = 499.5, or to 1000 - 50 - 449.5 = 500.5 when
                    // reversed.
                    xFactor = (this.ParentXYCI.ViewWidth - 1 - m_iMarginLeft - m_iMarginRight) / (tempXMax - tempXMin);
                }

                if (axisX.m_bReversed)
                {
                    // A reversed axis measures leftward from the right margin edge.
                    result.X = (float)this.ParentXYCI.ViewWidth - m_iMarginRight - (float)((dXcoordInDataDomain - tempXMin) * xFactor);
                }
                else
                {
                    result.X = m_iMarginLeft + (float)((dXcoordInDataDomain - tempXMin) * xFactor);
                }
            }
            else
            {
                // Other scale types place the point by its share of the span between the scaled
                // bounds returned by ToScaledValue.
                double valueOnLeft = axisX.ToScaledValue(tempXMin);
                double valueOnRight = axisX.ToScaledValue(tempXMax);

                // Example: with scaled bounds 0 and 2, a point whose scaled value is 1 sits
                // halfway across the usable width.
                float clipFloat = (float)((axisX.ToScaledValue(dXcoordInDataDomain) - valueOnLeft) * (float)(this.ParentXYCI.ViewWidth - 1 - m_iMarginLeft - m_iMarginRight) / (valueOnRight - valueOnLeft));
                if (axisX.m_bReversed)
                {
                    result.X = (float)this.ParentXYCI.ViewWidth - m_iMarginRight - clipFloat;
                }
                else
                {
                    result.X = m_iMarginLeft + clipFloat;
                }
            }

            // Calculate Y coordinate
            if (axisY.m_scaleType == ScaleType.Linear)
            {
                if (axisY.m_dMaximum - axisY.m_dMinimum != 0)
                {
                    // Example: subViewTop 10, subViewH 201 and axis 0..100 give 200 / 100 = 2
                    // pixels per unit. Value 25 maps to 10 + 200 - 50 = 160, or to 10 + 50 = 60 on
                    // a reversed axis, where the minimum sits on the top row.
                    fcorTop = (subViewH - 1) / (axisY.m_dMaximum - axisY.m_dMinimum);
                }

                if (axisY.m_bReversed)
                {
                    // Subtracting value * -fcorTop adds the offset, so on a reversed axis values
                    // grow downward from subViewTop.
                    result.Y = subViewTop - ((float)((dYcoordInDataDomain - axisY.m_dMinimum) * -fcorTop));
                }
                else
                {
                    // A normal axis starts at the bottom row, subViewTop + subViewH - 1, and moves
                    // up as values grow.
                    result.Y = subViewTop + subViewH - 1 - ((float)((dYcoordInDataDomain - axisY.m_dMinimum) * fcorTop));
                }
            }
            else
            {
                if (axisY.m_bReversed)
                {
                    // Non-linear Y uses ScaledMinimum and ScaledMaximum rather than m_dMinimum and
                    // m_dMaximum, with the same top or bottom anchoring as the linear case.
                    result.Y = subViewTop + ((float)((axisY.ToScaledValue(dYcoordInDataDomain) - axisY.ScaledMinimum) * (subViewH - 1) / (axisY.ScaledMaximum - axisY.ScaledMinimum)));
                }
                else
                {
                    result.Y = subViewTop + subViewH - 1 - ((float)((axisY.ToScaledValue(dYcoordInDataDomain) - axisY.ScaledMinimum) * (subViewH - 1) / (axisY.ScaledMaximum - axisY.ScaledMinimum)));
                }
            }

            return result;
        }

        /// <summary>
        /// Converts an array of float points with the same formulas as DataToScreen into a new
        /// array of the same length. A null input or a missing parent gives an empty array rather
        /// than null.
        /// </summary>
        internal PointFloat[] FloatPointsToScreen(PointFloat[] aPointsFloat, float subViewTop, float subViewH, double tempXMin, double tempXMax, AxisX axisX, AxisY axisY)
        {
            if (aPointsFloat == null || this.ParentXYCI == null)
            {
                return new PointFloat[0];
            }

            int pointCountTemp = aPointsFloat.Length;
            PointFloat[] aPointsGdiTemp = new PointFloat[pointCountTemp];

            // When both axes are linear, one loop computes X and Y together from precomputed
            // factors. Otherwise X and Y are filled in separate loops, so the scale and direction
            // checks happen once per axis rather than once per point.
            if (axisY.m_scaleType == ScaleType.Linear && axisX.m_scaleType == ScaleType.Linear)
            {
                double xFactor = 0.0;
                if (tempXMax - tempXMin != 0.0)
                {
                    xFactor = (this.ParentXYCI.ViewWidth - 1 - m_iMarginLeft - m_iMarginRight) / (tempXMax - tempXMin);
                }

                double fcorTop = 0.0;
                if (axisY.m_dMaximum - axisY.m_dMinimum != 0.0)
                {
                    fcorTop = (subViewH - 1) / (axisY.m_dMaximum - axisY.m_dMinimum);
                }

                for (int i = 0; i < pointCountTemp; i++)
                {
                    if (axisX.m_bReversed)
                    {
                        aPointsGdiTemp[i].X = (float)this.ParentXYCI.ViewWidth - m_iMarginRight - ((float)((aPointsFloat[i].X - tempXMin) * xFactor));
                    }
                    else
                    {
                        aPointsGdiTemp[i].X = m_iMarginLeft + ((float)((aPointsFloat[i].X - tempXMin) * xFactor));
                    }

                    if (axisY.m_bReversed)
                    {
                        aPointsGdiTemp[i].Y = subViewTop - ((float)((aPointsFloat[i].Y - axisY.m_dMinimum) * -fcorTop));
                    }
                    else
                    {
                        aPointsGdiTemp[i].Y = subViewTop + subViewH - 1 - ((float)((aPointsFloat[i].Y - axisY.m_dMinimum) * fcorTop));
                    }
                }
                return aPointsGdiTemp;
            }
            else
            {
                // With mixed or non-linear scales, X is written for every point first, then Y.
                if (axisX.m_scaleType == ScaleType.Linear)
                {
                    double xFactor = 0.0;
                    if (tempXMax - tempXMin != 0)
                    {
                        xFactor = (this.ParentXYCI.ViewWidth - 1 - m_iMarginLeft - m_iMarginRight) / (tempXMax - tempXMin);
                    }

                    if (axisX.m_bReversed)
                    {
                        for (int i = 0; i < pointCountTemp; i++)
                        {
                            aPointsGdiTemp[i].X = (float)this.ParentXYCI.ViewWidth - m_iMarginRight - ((float)((aPointsFloat[i].X - tempXMin) * xFactor));
                        }
                    }
                    else
                    {
                        for (int i = 0; i < pointCountTemp; i++)
                        {
                            aPointsGdiTemp[i].X = m_iMarginLeft + ((float)((aPointsFloat[i].X - tempXMin) * xFactor));
                        }
                    }
                }
                else
                {
                    // The scaled bounds are computed once, and each point's scaled X is divided by
                    // their difference.
                    double valueOnLeft = axisX.ToScaledValue(tempXMin);
                    double valueOnRight = axisX.ToScaledValue(tempXMax);

                    if (axisX.m_bReversed)
                    {
                        for (int i = 0; i < pointCountTemp; i++)
                        {
                            double xCoord = aPointsFloat[i].X;
                            aPointsGdiTemp[i].X = (float)this.ParentXYCI.ViewWidth - m_iMarginRight - ((float)((axisX.ToScaledValue(xCoord) - valueOnLeft) * (float)(this.ParentXYCI.ViewWidth - 1 - m_iMarginLeft - m_iMarginRight) / (valueOnRight - valueOnLeft)));
                        }
                    }
                    else
                    {
                        for (int i = 0; i < pointCountTemp; i++)
                        {
                            double xCoord = aPointsFloat[i].X;
                            aPointsGdiTemp[i].X = m_iMarginLeft + ((float)((axisX.ToScaledValue(xCoord) - valueOnLeft) * (float)(this.ParentXYCI.ViewWidth - 1 - m_iMarginLeft - m_iMarginRight) / (valueOnRight - valueOnLeft)));
                        }
                    }
                }

                // Y coordinate
                if (axisY.m_scaleType == ScaleType.Linear)
                {
                    // fcorTop is computed again here because this branch does not reach the one
                    // from the linear-linear path.
                    double fcorTop = 0.0;
                    if (axisY.m_dMaximum - axisY.m_dMinimum != 0)
                    {
                        fcorTop = (subViewH - 1) / (axisY.m_dMaximum - axisY.m_dMinimum);
                    }

                    if (axisY.m_bReversed)
                    {
                        for (int i = 0; i < pointCountTemp; i++)
                        {
                            aPointsGdiTemp[i].Y = subViewTop - ((float)((aPointsFloat[i].Y - axisY.m_dMinimum) * -fcorTop));
                        }
                    }
                    else
                    {
                        for (int i = 0; i < pointCountTemp; i++)
                        {
                            aPointsGdiTemp[i].Y = subViewTop + subViewH - 1 - ((float)((aPointsFloat[i].Y - axisY.m_dMinimum) * fcorTop));
                        }
                    }
                }
                else
                {
                    if (axisY.m_bReversed)
                    {
                        for (int i = 0; i < pointCountTemp; i++)
                        {
                            double yCoord = aPointsFloat[i].Y;
                            aPointsGdiTemp[i].Y = subViewTop + ((float)((axisY.ToScaledValue(yCoord) - axisY.ScaledMinimum) * (subViewH - 1) / (axisY.ScaledMaximum - axisY.ScaledMinimum)));
                        }
                    }
                    else
                    {
                        for (int i = 0; i < pointCountTemp; i++)
                        {
                            double yCoord = aPointsFloat[i].Y;
                            aPointsGdiTemp[i].Y = subViewTop + subViewH - 1 - ((float)((axisY.ToScaledValue(yCoord) - axisY.ScaledMinimum) * (subViewH - 1) / (axisY.ScaledMaximum - axisY.ScaledMinimum)));
                        }
                    }
                }
            }
            return aPointsGdiTemp;
        }

        /// <summary>
        /// Converts a gridSizeX by gridSizeY intensity grid into a jagged array of rendering
        /// points, one inner array per first index j. Each Intensity is copied and X and Y are
        /// mapped to pixels. Columns are processed with Parallel.For using
        /// ParallelProcessingSettings.ParallelOptions. Each iteration writes only its own row, so
        /// no two iterations write the same element.
        /// </summary>
        internal IntensityRenderingPoint[][] IntensityGridToScreen(IntensitySeriesBase intensitySeriesFloat, int dataCoordinateTransformationMode, IntensityPoint[,] aPointIntensityFloat, float subViewTop, float subViewH, double fCoordLeftBound, double fCoordRightBound, AxisX axisX, AxisY axisY, int gridSizeX, int gridSizeY)
        {
            // Every row is preallocated because the non-linear passes below fill X and Y into
            // existing rows in separate loops. gridSizeX and gridSizeY must not exceed the
            // dimensions of aPointIntensityFloat, which is indexed [j, i].
            IntensityRenderingPoint[][] jaggedRenderingPointArray = new IntensityRenderingPoint[gridSizeX][];
            for (int i = 0; i < gridSizeX; i++)
            {
                jaggedRenderingPointArray[i] = new IntensityRenderingPoint[gridSizeY];
            }

            // A null grid or a missing parent gives null, not an empty array.
            if (aPointIntensityFloat == null || this.ParentXYCI == null)
            {
                return null;
            }

            double xFactor = 0.0;
            double fcorTop = 0.0;

            // Fast path for two linear axes: each column gets a new row array with X, Y and
            // Intensity set in one pass, replacing the preallocated row.
            if (axisY.m_scaleType == ScaleType.Linear && axisX.m_scaleType == ScaleType.Linear)
            {
                if (fCoordRightBound - fCoordLeftBound != 0.0)
                {
                    xFactor = (this.ParentXYCI.ViewWidth - 1 - m_iMarginLeft - m_iMarginRight) / (fCoordRightBound - fCoordLeftBound);
                }

                if (axisY.m_dMaximum - axisY.m_dMinimum != 0)
                {
                    fcorTop = (subViewH - 1) / (axisY.m_dMaximum - axisY.m_dMinimum);
                }

                // The default pixel extent is the view width inside the margins.
                int xLeft = m_iMarginLeft;
                int xRight = this.ParentXYCI.ViewWidth - m_iMarginRight;
                // With dataCoordinateTransformationMode 0 and both DataArea and ChartDataBounds
                // present, X is placed from the data area's pixel bounds. The mapping's
                // PixelsPerUnit and the data area minimum then replace the margins and the passed
                // bounds.
                if (dataCoordinateTransformationMode == 0 && axisX.DataArea != null && axisX.ChartDataBounds != null)
                {
                    xLeft = (int)axisX.DataArea.Bounds.Left;
                    xRight = (int)axisX.DataArea.Bounds.Right;
                    // X then becomes xLeft + (ip.X - DataArea.Minimum) * PixelsPerUnit, or xRight
                    // minus the same offset when reversed.
                    xFactor = axisX.ChartDataBounds.Mapping.PixelsPerUnit;
                    fCoordLeftBound = axisX.DataArea.Minimum;
                }

                // Four variants cover reversed X combined with reversed Y, so the per-cell loop
                // has no branching. Reversed X counts leftward from xRight.
                if (axisX.m_bReversed)
                {
                    if (axisY.m_bReversed)
                    {
                        Parallel.For(0, gridSizeX, ParallelProcessingSettings.ParallelOptions,
                                     j =>
                                     {
                                         IntensityRenderingPoint[] aR = new IntensityRenderingPoint[gridSizeY];
                                         for (int i = 0; i < gridSizeY; i++)
                                         {
                                             IntensityPoint ip = aPointIntensityFloat[j, i];
                                             aR[i].X = xRight - ((float)((ip.X - fCoordLeftBound) * xFactor));
                                             aR[i].Y = subViewTop - ((float)((ip.Y - axisY.m_dMinimum) * -fcorTop));
                                             aR[i].Intensity = ip.Intensity;
                                         }
                                         // Storing a whole new row per column means each parallel
                                         // iteration touches a distinct slot of the outer array.
                                         jaggedRenderingPointArray[j] = aR;
                                     });
                    }
                    else
                    {
                        Parallel.For(0, gridSizeX, ParallelProcessingSettings.ParallelOptions,
                                     j =>
                                     {
                                         IntensityRenderingPoint[] aR = new IntensityRenderingPoint[gridSizeY];
                                         for (int i = 0; i < gridSizeY; i++)
                                         {
                                             IntensityPoint ip = aPointIntensityFloat[j, i];
                                             aR[i].X = xRight - ((float)((ip.X - fCoordLeftBound) * xFactor));
                                             aR[i].Y = subViewTop + subViewH - 1 - ((float)((ip.Y - axisY.m_dMinimum) * fcorTop));
                                             aR[i].Intensity = ip.Intensity;
                                         }
                                         jaggedRenderingPointArray[j] = aR;
                                     });
                    }
                }
                else
                {
                    if (axisY.m_bReversed)
                    {
                        Parallel.For(0, gridSizeX, ParallelProcessingSettings.ParallelOptions,
                                     j =>
                                     {
                                         IntensityRenderingPoint[] aR = new IntensityRenderingPoint[gridSizeY];
                                         for (int i = 0; i < gridSizeY; i++)
                                         {
                                             IntensityPoint ip = aPointIntensityFloat[j, i];
                                             aR[i].X = xLeft + ((float)((ip.X - fCoordLeftBound) * xFactor));
                                             aR[i].Y = subViewTop - ((float)((ip.Y - axisY.m_dMinimum) * -fcorTop));
                                             aR[i].Intensity = ip.Intensity;
                                         }
                                         jaggedRenderingPointArray[j] = aR;
                                     });
                    }
                    else
                    {
                        Parallel.For(0, gridSizeX, ParallelProcessingSettings.ParallelOptions,
                                     j =>
                                     {
                                         IntensityRenderingPoint[] aR = new IntensityRenderingPoint[gridSizeY];
                                         for (int i = 0; i < gridSizeY; i++)
                                         {
                                             IntensityPoint ip = aPointIntensityFloat[j, i];
                                             aR[i].X = xLeft + ((float)((ip.X - fCoordLeftBound) * xFactor));
                                             aR[i].Y = subViewTop + subViewH - 1 - ((float)((ip.Y - axisY.m_dMinimum) * fcorTop));
                                             aR[i].Intensity = ip.Intensity;
                                         }
                                         jaggedRenderingPointArray[j] = aR;
                                     });
                    }
                }
                return jaggedRenderingPointArray;
            }

            // From here on at least one axis is not linear. X is filled first in its own parallel
            // pass, then Y in another, both writing into the preallocated rows.
            if (axisX.m_scaleType == ScaleType.Logarithmic)
            {
                double valueOnLeft = axisX.ToScaledValue(fCoordLeftBound);
                double valueOnRight = axisX.ToScaledValue(fCoordRightBound);
                double valueFactor = valueOnRight - valueOnLeft;
                // axisWidth and the scaled span are computed once, and each cell's X is its share
                // of the span times axisWidth. This branch uses the margins whatever
                // dataCoordinateTransformationMode is.
                float axisWidth = this.ParentXYCI.ViewWidth - 1 - m_iMarginLeft - m_iMarginRight;

                if (axisX.m_bReversed)
                {
                    float xRight = this.ParentXYCI.ViewWidth - m_iMarginRight;

                    // LOGARITHMIC approach.
                    Parallel.For(0, gridSizeX, ParallelProcessingSettings.ParallelOptions,
                                 j =>
                                 {
                                     // Reuses the preallocated row; the Y field is written later
                                     // by the Y pass.
                                     IntensityRenderingPoint[] aR = jaggedRenderingPointArray[j];
                                     for (int i = 0; i < gridSizeY; i++)
                                     {
                                         IntensityPoint ip = aPointIntensityFloat[j, i];
                                         aR[i].X = xRight - ((float)((axisX.ToScaledValue(ip.X) - valueOnLeft) * axisWidth / valueFactor));
                                         aR[i].Intensity = ip.Intensity;
                                     }
                                 });
                }
                else
                {
                    // LOGARITHMIC approach.
                    Parallel.For(0, gridSizeX, ParallelProcessingSettings.ParallelOptions,
                                 j =>
                                 {
                                     IntensityRenderingPoint[] aR = jaggedRenderingPointArray[j];
                                     for (int i = 0; i < gridSizeY; i++)
                                     {
                                         IntensityPoint ip = aPointIntensityFloat[j, i];
                                         aR[i].X = m_iMarginLeft + ((float)((axisX.ToScaledValue(ip.X) - valueOnLeft) * axisWidth / valueFactor));
                                         aR[i].Intensity = ip.Intensity;
                                     }
                                 });
                }
            }
            else
            {
                // Linear X with a non-linear Y uses the same factor logic as the fast path. The
                // fcorTop computed here is computed again in the Y pass.
                if (fCoordRightBound - fCoordLeftBound != 0.0)
                {
                    xFactor = (this.ParentXYCI.ViewWidth - 1 - m_iMarginLeft - m_iMarginRight) / (fCoordRightBound - fCoordLeftBound);
                }

                if (axisY.m_dMaximum - axisY.m_dMinimum != 0)
                {
                    fcorTop = (subViewH - 1) / (axisY.m_dMaximum - axisY.m_dMinimum);
                }

                float xRight = this.ParentXYCI.ViewWidth - m_iMarginRight;
                // As in the fast path, mode 0 with both DataArea and ChartDataBounds switches to
                // the data area mapping. Only the right edge is taken from DataArea, and the
                // non-reversed loop below starts at m_iMarginLeft.
                if (dataCoordinateTransformationMode == 0 && axisX.DataArea != null && axisX.ChartDataBounds != null)
                {
                    xRight = axisX.DataArea.Bounds.Right;
                    xFactor = axisX.ChartDataBounds.Mapping.PixelsPerUnit;
                    fCoordLeftBound = axisX.DataArea.Minimum;
                }

                if (axisX.m_bReversed)
                {
                    Parallel.For(0, gridSizeX, ParallelProcessingSettings.ParallelOptions,
                                 j =>
                                 {
                                     IntensityRenderingPoint[] aR = jaggedRenderingPointArray[j];
                                     for (int i = 0; i < gridSizeY; i++)
                                     {
                                         IntensityPoint ip = aPointIntensityFloat[j, i];
                                         aR[i].X = xRight - ((float)((ip.X - fCoordLeftBound) * xFactor));
                                         aR[i].Intensity = ip.Intensity;
                                     }
                                 });
                }
                else
                {
                    Parallel.For(0, gridSizeX, ParallelProcessingSettings.ParallelOptions,
                                 j =>
                                 {
                                     IntensityRenderingPoint[] aR = jaggedRenderingPointArray[j];
                                     for (int i = 0; i < gridSizeY; i++)
                                     {
                                         IntensityPoint ip = aPointIntensityFloat[j, i];
                                         aR[i].X = m_iMarginLeft + ((float)((ip.X - fCoordLeftBound) * xFactor));
                                         aR[i].Intensity = ip.Intensity;
                                     }
                                 });
                }
            }

            // Y coordinate
            if (axisY.m_scaleType == ScaleType.Linear)
            {
                // The Y pass recomputes the linear factor from the Y axis range, then writes only
                // the Y field of each rendering point.
                if (axisY.m_dMaximum - axisY.m_dMinimum != 0)
                {
                    fcorTop = (subViewH - 1) / (axisY.m_dMaximum - axisY.m_dMinimum);
                }

                if (axisY.m_bReversed)
                {
                    Parallel.For(0, gridSizeX, ParallelProcessingSettings.ParallelOptions,
                                 j =>
                                 {
                                     IntensityRenderingPoint[] aR = jaggedRenderingPointArray[j];
                                     for (int i = 0; i < gridSizeY; i++)
                                     {
                                         IntensityPoint ip = aPointIntensityFloat[j, i];
                                         aR[i].Y = subViewTop - ((float)((ip.Y - axisY.m_dMinimum) * -fcorTop));
                                     }
                                 });
                }
                else
                {
                    Parallel.For(0, gridSizeX, ParallelProcessingSettings.ParallelOptions,
                                 j =>
                                 {
                                     IntensityRenderingPoint[] aR = jaggedRenderingPointArray[j];
                                     for (int i = 0; i < gridSizeY; i++)
                                     {
                                         IntensityPoint ip = aPointIntensityFloat[j, i];
                                         aR[i].Y = subViewTop + subViewH - 1 - ((float)((ip.Y - axisY.m_dMinimum) * fcorTop));
                                     }
                                 });
                }
            }
            else if (axisY.m_bReversed)
            {
                // Non-linear Y positions come from the scaled value's share between ScaledMinimum
                // and ScaledMaximum across subViewH - 1 rows.
                Parallel.For(0, gridSizeX, ParallelProcessingSettings.ParallelOptions,
                             j =>
                             {
                                 IntensityRenderingPoint[] aR = jaggedRenderingPointArray[j];
                                 for (int i = 0; i < gridSizeY; i++)
                                 {
                                     IntensityPoint ip = aPointIntensityFloat[j, i];
                                     aR[i].Y = subViewTop + ((float)((axisY.ToScaledValue(ip.Y) - axisY.ScaledMinimum) * (subViewH - 1) / (axisY.ScaledMaximum - axisY.ScaledMinimum)));
                                 }
                             });
            }
            else
            {
                Parallel.For(0, gridSizeX, ParallelProcessingSettings.ParallelOptions,
                             j =>
                             {
                                 IntensityRenderingPoint[] aR = jaggedRenderingPointArray[j];
                                 for (int i = 0; i < gridSizeY; i++)
                                 {
                                     IntensityPoint ip = aPointIntensityFloat[j, i];
                                     aR[i].Y = subViewTop + subViewH - 1 - ((float)((axisY.ToScaledValue(ip.Y) - axisY.ScaledMinimum) * (subViewH - 1) / (axisY.ScaledMaximum - axisY.ScaledMinimum)));
                                 }
                             });
            }

            return jaggedRenderingPointArray;
        }

        /// <summary>
        /// Converts double-precision points to pixels like DoublePointsToScreen. It takes the X
        /// extent from the axis DataArea when present and the X factor from m_boundsOfChartData
        /// when set. Linear results go through MathRoutines.RoundToInt. A null input or a missing
        /// parent gives null.
        /// </summary>
        internal PointFloat[] DoublePointsToScreenRounded(int benchmarkingMode, PointDouble2D[] aPointXYPointsMs, float subViewTop, float subViewH, double tempXMin, double tempXMax, AxisX axisX, AxisY axisY)
        {
            if (aPointXYPointsMs == null || this.ParentXYCI == null)
            {
                return null;
            }

            int pointCountTemp = aPointXYPointsMs.Length;
            PointFloat[] aPointsGdiTemp = new PointFloat[pointCountTemp];

            double xFactor = 0.0;
            double fcorTop = 0.0;
            // The pixel mapping of chart data on this X axis. When present, its PixelsPerUnit
            // replaces the factor computed from tempXMin..tempXMax.
            BoundsMapping axisXBoundsOfChartData = axisX.m_boundsOfChartData;
            double tempXMinusMax = tempXMax - tempXMin;

            // DataArea bounds give the X pixel extent; without a DataArea, the view width inside
            // the margins is used.
            float xLeft = 0.0F;
            float xRight = 0.0F;
            if (axisX.DataArea != null)
            {
                xLeft = axisX.DataArea.Bounds.Left;
                xRight = axisX.DataArea.Bounds.Right;
            }
            else
            {
                xLeft = m_iMarginLeft;
                xRight = this.ParentXYCI.ViewWidth - m_iMarginRight;
            }

            if (axisXBoundsOfChartData != null)
            {
                // null if no data is displayed on axisX
                xFactor = axisXBoundsOfChartData.PixelsPerUnit;
            }
            else
            {
                // Fallback factor from the passed range; it stays 0 for an empty range.
                if (tempXMinusMax != 0)
                {
                    xFactor = (this.ParentXYCI.ViewWidth - 1 - m_iMarginLeft - m_iMarginRight) / (tempXMinusMax);
                }
            }

            // For two linear axes the range variable is reused to hold the Y axis span before
            // fcorTop is computed.
            if (axisY.m_scaleType == ScaleType.Linear && axisX.m_scaleType == ScaleType.Linear)
            {
                tempXMinusMax = axisY.m_dMaximum - axisY.m_dMinimum;

                if (tempXMinusMax != 0)
                {
                    fcorTop = (subViewH - 1) / (tempXMinusMax);
                }

                for (int j = 0; j < pointCountTemp; j++)
                {
                    if (axisX.m_bReversed)
                    {
                        // Reversed X is measured leftward from xRight and shifted by one pixel
                        // before rounding. Example: xRight 950 and a value equal to tempXMin give
                        // 950 - 0 - 1 = 949.
                        aPointsGdiTemp[j].X = MathRoutines.RoundToInt(xRight - ((float)((aPointXYPointsMs[j].X - tempXMin) * xFactor)) - 1);
                    }
                    else
                    {
                        // Example: xLeft 50, xFactor 8.99 and a value 10 above tempXMin give 50 +
                        // 89.9 = 139.9 before rounding.
                        aPointsGdiTemp[j].X = MathRoutines.RoundToInt(xLeft + ((float)((aPointXYPointsMs[j].X - tempXMin) * xFactor)));
                    }

                    if (axisY.m_bReversed)
                    {
                        aPointsGdiTemp[j].Y = MathRoutines.RoundToInt(subViewTop - ((float)((aPointXYPointsMs[j].Y - axisY.m_dMinimum) * -fcorTop)));
                    }
                    else
                    {
                        aPointsGdiTemp[j].Y = MathRoutines.RoundToInt(subViewTop + subViewH - 1 - ((float)((aPointXYPointsMs[j].Y - axisY.m_dMinimum) * fcorTop)));
                    }
                }

                return aPointsGdiTemp;
            }
            else
            {
                // Mixed scales are handled per point, with each axis's scale checked inside the
                // loop.
                for (int j = 0; j < pointCountTemp; j++)
                {
                    if (axisX.m_scaleType == ScaleType.Linear)
                    {
                        if (axisX.m_bReversed)
                        {
                            aPointsGdiTemp[j].X = MathRoutines.RoundToInt(xRight - ((float)((aPointXYPointsMs[j].X - tempXMin) * xFactor)) - 1);
                        }
                        else
                        {
                            aPointsGdiTemp[j].X = MathRoutines.RoundToInt(xLeft + ((float)((aPointXYPointsMs[j].X - tempXMin) * xFactor)));
                        }
                    }
                    else
                    {
                        // For non-linear X, the scaled bounds and axis width are evaluated for
                        // each point. The width comes from DataArea when present, but the position
                        // is anchored at the margins and the result is not rounded.
                        double valueOnLeft = axisX.ToScaledValue(tempXMin);
                        double valueFactor = axisX.ToScaledValue(tempXMax) - valueOnLeft;
                        float axisWidth = 0.0F;
                        if (axisX.DataArea != null)
                        {
                            axisWidth = axisX.DataArea.Bounds.Width;
                        }
                        else
                        {
                            axisWidth = this.ParentXYCI.ViewWidth - 1 - m_iMarginLeft - m_iMarginRight;
                        }

                        double valueAtPoint = aPointXYPointsMs[j].X;
                        if (axisX.m_bReversed)
                        {
                            // Reversed non-linear X counts leftward from the right margin.
                            aPointsGdiTemp[j].X = (float)this.ParentXYCI.ViewWidth - m_iMarginRight - ((float)((axisX.ToScaledValue(valueAtPoint) - valueOnLeft) * axisWidth / valueFactor));
                        }
                        else
                        {
                            aPointsGdiTemp[j].X = m_iMarginLeft + ((float)((axisX.ToScaledValue(valueAtPoint) - valueOnLeft) * axisWidth / valueFactor));
                        }
                    }

                    if (axisY.m_scaleType == ScaleType.Linear)
                    {
                        // fcorTop is rebuilt for each point from the same Y range, so every point
                        // gets the same factor.
                        if (axisY.m_dMaximum - axisY.m_dMinimum != 0)
                        {
                            fcorTop = (subViewH - 1) / (axisY.m_dMaximum - axisY.m_dMinimum);
                        }

                        if (axisY.m_bReversed)
                        {
                            aPointsGdiTemp[j].Y = MathRoutines.RoundToInt(subViewTop - ((float)((aPointXYPointsMs[j].Y - axisY.m_dMinimum) * -fcorTop)));
                        }
                        else
                        {
                            aPointsGdiTemp[j].Y = MathRoutines.RoundToInt(subViewTop + subViewH - 1 - ((float)((aPointXYPointsMs[j].Y - axisY.m_dMinimum) * fcorTop)));
                        }
                    }
                    else
                    {
                        // Non-linear Y positions are stored without rounding.
                        double valueAtPoint = aPointXYPointsMs[j].Y;
                        if (axisY.m_bReversed)
                        {
                            aPointsGdiTemp[j].Y = subViewTop + ((float)((axisY.ToScaledValue(valueAtPoint) - axisY.ScaledMinimum) * (subViewH - 1) / (axisY.ScaledMaximum - axisY.ScaledMinimum)));
                        }
                        else
                        {
                            aPointsGdiTemp[j].Y = subViewTop + subViewH - 1 - ((float)((axisY.ToScaledValue(valueAtPoint) - axisY.ScaledMinimum) * (subViewH - 1) / (axisY.ScaledMaximum - axisY.ScaledMinimum)));
                        }
                    }
                }
            }

            return aPointsGdiTemp;
        }

        /// <summary>
        /// Maps double points to float pixels without rounding, using only the margins and the
        /// passed X range, with no DataArea or chart-data mapping. A null input or a missing parent
        /// gives null, and an empty input gives an empty array.
        /// </summary>
        internal PointFloat[] DoublePointsToScreen(PointDouble2D[] aPointXYPointsMs, float subViewTop, float subViewH, double tempXMin, double tempXMax, AxisX axisX, AxisY axisY)
        {
            if (aPointXYPointsMs == null || this.ParentXYCI == null)
            {
                return null;
            }

            int pointCountTemp = aPointXYPointsMs.Length;
            PointFloat[] aPointsGdiTemp = new PointFloat[pointCountTemp];

            double xFactor = 0.0;
            double fcorTop = 0.0;
            // Holds first the X span, then the Y span; a zero span leaves the matching factor at
            // 0.
            double tempXMinusMax;

            // When both axes are linear, one loop sets X and Y together.
            if (axisX.m_scaleType == ScaleType.Linear && axisY.m_scaleType == ScaleType.Linear)
            {
                tempXMinusMax = tempXMax - tempXMin;
                if (tempXMinusMax != 0.0)
                {
                    xFactor = (this.ParentXYCI.ViewWidth - 1 - m_iMarginLeft - m_iMarginRight) / (tempXMinusMax);
                }

                tempXMinusMax = axisY.m_dMaximum - axisY.m_dMinimum;
                if (tempXMinusMax != 0.0)
                {
                    fcorTop = (subViewH - 1) / (tempXMinusMax);
                }

                for (int j = 0; j < pointCountTemp; j++)
                {
                    if (axisX.m_bReversed)
                    {
                        // Reversed X here has no one-pixel shift and no rounding, unlike
                        // DoublePointsToScreenRounded.
                        aPointsGdiTemp[j].X = ((float)this.ParentXYCI.ViewWidth - m_iMarginRight) - ((float)((aPointXYPointsMs[j].X - tempXMin) * xFactor));
                    }
                    else
                    {
                        aPointsGdiTemp[j].X = m_iMarginLeft + ((float)((aPointXYPointsMs[j].X - tempXMin) * xFactor));
                    }

                    if (axisY.m_bReversed)
                    {
                        // Same Y anchoring as DataToScreen: the minimum is at subViewTop when
                        // reversed and on the bottom row otherwise.
                        aPointsGdiTemp[j].Y = ((float)subViewTop) - ((float)((aPointXYPointsMs[j].Y - axisY.m_dMinimum) * -fcorTop));
                    }
                    else
                    {
                        aPointsGdiTemp[j].Y = ((float)subViewTop) + subViewH - 1 - ((float)((aPointXYPointsMs[j].Y - axisY.m_dMinimum) * fcorTop));
                    }
                }
                return aPointsGdiTemp;
            }
            else
            {
                // Otherwise the Y factor is computed up front, then X and Y are filled in separate
                // loops chosen by scale and direction.
                tempXMinusMax = axisY.m_dMaximum - axisY.m_dMinimum;
                if (tempXMinusMax != 0.0)
                {
                    fcorTop = (subViewH - 1) / (tempXMinusMax);
                }

                if (axisX.m_scaleType == ScaleType.Linear)
                {
                    if (tempXMax - tempXMin != 0.0)
                    {
                        xFactor = (this.ParentXYCI.ViewWidth - 1 - m_iMarginLeft - m_iMarginRight) / (tempXMax - tempXMin);
                    }

                    if (axisX.m_bReversed)
                    {
                        for (int j = 0; j < pointCountTemp; j++)
                        {
                            aPointsGdiTemp[j].X = ((float)this.ParentXYCI.ViewWidth - m_iMarginRight) - ((float)((aPointXYPointsMs[j].X - tempXMin) * xFactor));
                        }
                    }
                    else
                    {
                        for (int j = 0; j < pointCountTemp; j++)
                        {
                            aPointsGdiTemp[j].X = m_iMarginLeft + ((float)((aPointXYPointsMs[j].X - tempXMin) * xFactor));
                        }
                    }
                }
                else
                {
                    // For non-linear X, the scaled bounds, their difference and the usable width
                    // are computed once. Each point's X is its scaled share of that width,
                    // measured from the left margin, or from the right margin when reversed.
                    double valueOnLeft = axisX.ToScaledValue(tempXMin);
                    double valueOnRight = axisX.ToScaledValue(tempXMax);
                    double valueFactor = valueOnRight - valueOnLeft;
                    float axisWidth = this.ParentXYCI.ViewWidth - 1 - m_iMarginLeft - m_iMarginRight;
                    if (axisX.m_bReversed)
                    {
                        for (int j = 0; j < pointCountTemp; j++)
                        {
                            double valueAtPoint = aPointXYPointsMs[j].X;
                            aPointsGdiTemp[j].X = (float)this.ParentXYCI.ViewWidth - m_iMarginRight - ((float)((axisX.ToScaledValue(valueAtPoint) - valueOnLeft) * axisWidth / valueFactor));
                        }
                    }
                    else
                    {
                        for (int j = 0; j < pointCountTemp; j++)
                        {
                            double valueAtPoint = aPointXYPointsMs[j].X;
                            aPointsGdiTemp[j].X = m_iMarginLeft + ((float)((axisX.ToScaledValue(valueAtPoint) - valueOnLeft) * axisWidth / valueFactor));
                        }
                    }
                }

                if (axisY.m_scaleType == ScaleType.Linear)
                {
                    if (axisY.m_bReversed)
                    {
                        for (int j = 0; j < pointCountTemp; j++)
                        {
                            aPointsGdiTemp[j].Y = subViewTop - ((float)((aPointXYPointsMs[j].Y - axisY.m_dMinimum) * -fcorTop));
                        }
                    }
                    else
                    {
                        for (int j = 0; j < pointCountTemp; j++)
                        {
                            aPointsGdiTemp[j].Y = subViewTop + subViewH - 1 - ((float)((aPointXYPointsMs[j].Y - axisY.m_dMinimum) * fcorTop));
                        }
                    }
                }
                else
                {
                    // Non-linear Y works as in DataToScreen: each point's share of the span
                    // between ScaledMinimum and ScaledMaximum, spread over subViewH - 1 rows.
                    if (axisY.m_bReversed)
                    {
                        for (int j = 0; j < pointCountTemp; j++)
                        {
                            double valueAtPoint = aPointXYPointsMs[j].Y;
                            aPointsGdiTemp[j].Y = subViewTop + ((float)((axisY.ToScaledValue(valueAtPoint) - axisY.ScaledMinimum) * (subViewH - 1) / (axisY.ScaledMaximum - axisY.ScaledMinimum)));
                        }
                    }
                    else
                    {
                        for (int j = 0; j < pointCountTemp; j++)
                        {
                            double valueAtPoint = aPointXYPointsMs[j].Y;
                            aPointsGdiTemp[j].Y = subViewTop + subViewH - 1 - ((float)((axisY.ToScaledValue(valueAtPoint) - axisY.ScaledMinimum) * (subViewH - 1) / (axisY.ScaledMaximum - axisY.ScaledMinimum)));
                        }
                    }
                }
            }

            return aPointsGdiTemp;
        }
    }
}
