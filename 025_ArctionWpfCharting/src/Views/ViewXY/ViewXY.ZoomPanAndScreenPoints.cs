/*
 * Turns mouse zoom requests into new axis ranges and converts data values into screen pixel
 * positions for the XY view. MouseZoomAndPan checks that the cursor is inside the graph margins
 * and raises the chart's update counter under the chart monitor. It then writes m_dZoomMinimum and
 * m_dZoomMaximum for the affected X and Y axes, runs Y auto-ranging, applies the zoom ranges and
 * the scroll range unless QCC is set, and lowers the counter, calling EndingUpdate when it reaches
 * zero. The point converters share one mapping: X spans the chart width minus both margins and one
 * pixel between a given minimum and maximum, while Y spans a caller-given segment top and height
 * between the Y axis limits, with screen Y growing downward, reversed axes mirrored and non-linear
 * axes mapped through ToScaledValue. PixelsToAxisValueDelta runs the same scales backwards for
 * drag distances.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using System.Threading.Tasks;

using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.SeriesXY;
using Arction.Wpf.Charting.Views;
using Arction.RenderingDefinitions;
using View2D = Arction.Wpf.Charting.Views.View2D;
using ComponentModel = System.ComponentModel;

namespace Arction.Wpf.Charting.Views.ViewXY
{
    /// <summary>
    /// XY graph view. Allows super-fast data visualization in XY graph.
    /// </summary>
    public partial class ViewXY : Arction.Wpf.Charting.Views.View2D
    {
        #region Method: MouseZoomAndPan    //--------------------------------------------------------------------------------
        /// <summary>
        /// Handles mouse click zooming / panning. Zooming / panning around mouse clicked point.
        /// Call this method from MouseDown event, specify mouse position as first parameter.
        /// </summary>
        internal void MouseZoomAndPan(PointInt mousePosition, double dNewSpacingPerScreenInPxs, bool bZoomX, bool bZoomY, bool bZoomAtCursor, bool bForce)
        {
            // The method never writes m_dMinimum or m_dMaximum directly: it fills each zoomable
            // axis's m_dZoomMinimum and m_dZoomMaximum from the current range, the cursor and the
            // factor dNewSpacingPerScreenInPxs, where the new span is the old span divided by the
            // factor, so 2 halves the visible range and 0.5 doubles it. A null chart, or a cursor
            // outside the area between the four margins, returns without touching the update
            // counter; the comparisons are strict, so a cursor exactly on a margin edge is
            // ignored.
            if (chart == null) return;

            //Populate all axes internal lists.
            PopulateAxesLists(m_listXAxes, m_listYAxes);

            //Check that mouse position is inside the graph area.
            if (mousePosition.X > m_iMarginLeft &&
                mousePosition.X < chart.ActualWidthInt - m_iMarginRight &&
                mousePosition.Y > m_iMarginTop &&
                mousePosition.Y < chart.ActualHeightInt - m_iMarginBottom)
            {
                // The factor is a divisor in every branch below; clamping it to 0.001 keeps zero
                // and negative values from dividing by zero or flipping the range, and limits one
                // call to widening a span at most a thousandfold.
                if (dNewSpacingPerScreenInPxs < 0.001)
                    dNewSpacingPerScreenInPxs = 0.001;

                ///////////////////////////////////////
                //BeginUpdate.
                lock (chart._monitor)
                {
                    // Raising m_iBeginUpdates under chart._monitor opens an update batch around
                    // the axis writes below; the decrement at the end closes it, and EndingUpdate
                    // is called only by the decrement that brings the count back to zero, so a
                    // batch already opened by an outer caller defers it to that caller.
                    chart.m_iBeginUpdates++;
                }

                bool bMouseZoomingEnabled = true;        //Enabled by default.

                //////////////////////////////////////////////////////
                //X Axes

                if (bZoomX)
                {
                    // With bZoomX false the X axes are left untouched, which lets a caller zoom in
                    // one direction only.
                    if (m_listXAxes != null)
                    {
                        // Each X axis is zoomed on its own, so one click can give several X axes
                        // different new ranges.
                        foreach (AxisX axisX in m_listXAxes)
                        {
                            // Axes with zooming disabled are skipped entirely, so their zoom
                            // fields keep whatever values they held before.
                            if (axisX.m_bZoomingEnabled)
                            {
                                // Seeding the zoom range with the current range means that if the
                                // cursor is not over this axis or the cursor value is NaN, the
                                // zoom fields simply hold the current range instead of older
                                // values.
                                axisX.m_dZoomMinimum = axisX.m_dMinimum;
                                axisX.m_dZoomMaximum = axisX.m_dMaximum;

                                // GetSegmentRectangleAt gives the rectangle of this axis that
                                // contains the cursor, or null when the cursor is not over it; a
                                // null result keeps the seeded range.
                                RectangleAxisRelated axisXBounds = axisX.GetSegmentRectangleAt(mousePosition.X, mousePosition.Y);
                                if (axisXBounds != null)
                                {
                                    //Calculate new min and max.
                                    if (axisX.m_scaleType == ScaleType.Linear)
                                    {
                                        // pxInAxisTmp receives the axis value under the cursor,
                                        // the value that stays fixed on screen while the range
                                        // shrinks or grows around it.
                                        double pxInAxisTmp = 0;
                                        axisX.PixelToValue(mousePosition.X, out pxInAxisTmp, false);
                                        // A NaN cursor value skips the zoom for this axis and
                                        // leaves the seeded range.
                                        if (!double.IsNaN(pxInAxisTmp))
                                        {
                                            // iWidth is the plot width from RenderWidthInt and the
                                            // chart's margins, and iLeftOfPx and iRightOfPx split
                                            // it at the cursor, the right part one pixel short so
                                            // the two add up to iWidth - 1. Example: render width
                                            // 600, margins 50 and 50, cursor at X 300 give iWidth
                                            // 500, iLeftOfPx 250 and iRightOfPx 249.
                                            int iWidth = chart.RenderWidthInt - chart.MarginLeft - chart.MarginRight;

                                            int iLeftOfPx = mousePosition.X - chart.MarginLeft;

                                            int iRightOfPx = chart.RenderWidthInt - chart.MarginRight - mousePosition.X - 1;

                                            // In log10 mode the zoom is done in pixel space: the
                                            // new edges are the pixels iLeftOfPx / factor and
                                            // iRightOfPx / factor away from the cursor, and
                                            // CoordToValueAt turns those pixels back into values,
                                            // so the cursor value keeps its screen position on the
                                            // log scale.
                                            if (axisX.IsLog10Mode())
                                            {
                                                // dNewScreenMultiplier times iLeftOfPx over iWidth
                                                // reduces to iLeftOfPx divided by the factor. With
                                                // the example numbers and factor 2 the left edge
                                                // pixel is (int)(300 - 125) = 175 and the right edge
                                                // is (int)(300 + 124.5) = 424, the int cast dropping
                                                // the half pixel.
                                                double dNewScreenMultiplier = (1 / dNewSpacingPerScreenInPxs) * iWidth;

                                                int iNewAxisXLeftTmp = (int)(mousePosition.X - dNewScreenMultiplier * iLeftOfPx / iWidth);
                                                int iNewAxisXRightTmp = (int)(mousePosition.X + dNewScreenMultiplier * iRightOfPx / iWidth);

                                                double dValueLeftFixed = axisX.CoordToValueAt(iNewAxisXLeftTmp);
                                                double dValueRightFixed = axisX.CoordToValueAt(iNewAxisXRightTmp);

                                                // If either edge converts to NaN, the seeded current
                                                // range is kept.
                                                if (!double.IsNaN(dValueLeftFixed) && !double.IsNaN(dValueRightFixed))
                                                {
                                                    // The two edge values can come back in either order,
                                                    // so the smaller one is always stored as the zoom
                                                    // minimum.
                                                    if (dValueLeftFixed < dValueRightFixed)
                                                    {
                                                        axisX.m_dZoomMinimum = dValueLeftFixed;
                                                        axisX.m_dZoomMaximum = dValueRightFixed;
                                                    }
                                                    else
                                                    {
                                                        axisX.m_dZoomMinimum = dValueRightFixed;
                                                        axisX.m_dZoomMaximum = dValueLeftFixed;
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                // Linear X axes zoom in value units:
                                                // dSpacingPerScreenInValueUnitsOld is the new
                                                // visible span (old span divided by the factor),
                                                // spread on each side of the cursor value in
                                                // proportion to the pixels on that side. Example:
                                                // range 0 to 100, factor 2, cursor value 50 and the
                                                // split above give minimum 50 - 50 * 250 / 500 = 25
                                                // and maximum 50 + 50 * 249 / 500 = 74.9.
                                                double dDistinceOld = axisX.m_dMaximum - axisX.m_dMinimum;
                                                double dSpacingPerScreenInValueUnitsOld = (1 / dNewSpacingPerScreenInPxs) * dDistinceOld;

                                                // On a reversed axis the larger values lie to the
                                                // left, so the two pixel counts swap roles while the
                                                // minimum still takes the subtraction.
                                                if (!axisX.m_bReversed)
                                                {
                                                    axisX.m_dZoomMinimum = pxInAxisTmp - dSpacingPerScreenInValueUnitsOld * iLeftOfPx / iWidth;
                                                    axisX.m_dZoomMaximum = pxInAxisTmp + dSpacingPerScreenInValueUnitsOld * iRightOfPx / iWidth;
                                                }
                                                else
                                                {
                                                    axisX.m_dZoomMinimum = pxInAxisTmp - dSpacingPerScreenInValueUnitsOld * iRightOfPx / iWidth;
                                                    axisX.m_dZoomMaximum = pxInAxisTmp + dSpacingPerScreenInValueUnitsOld * iLeftOfPx / iWidth;
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Non-linear X axes outside log10 mode also zoom in pixel
                                        // space, using the full distance to the right edge without
                                        // the extra pixel; the offsets are divided by the factor
                                        // and truncated to whole pixels before PixelToValue
                                        // converts the two edge pixels.
                                        int iLeftOfPx = (mousePosition.X - chart.MarginLeft);
                                        int iRightOfPx = (chart.RenderWidthInt - chart.MarginRight - mousePosition.X);

                                        // Example: factor 4 with 250 pixels on each side puts both
                                        // edges (int)62.5 = 62 pixels from the cursor, so the
                                        // visible pixel span shrinks to about a quarter around the
                                        // cursor.
                                        double dbleLeftOfPx = 1 / dNewSpacingPerScreenInPxs * iLeftOfPx;
                                        double dbleRightOfPx = 1 / dNewSpacingPerScreenInPxs * iRightOfPx;

                                        double dValLeft, dValRight;
                                        axisX.PixelToValue(mousePosition.X - (int)dbleLeftOfPx, out dValLeft, false);
                                        axisX.PixelToValue(mousePosition.X + (int)dbleRightOfPx, out dValRight, false);
                                        // A NaN at either edge leaves the seeded range in place.
                                        if (!double.IsNaN(dValLeft) && !double.IsNaN(dValRight))
                                        {
                                            // The left edge pixel carries the smaller value unless
                                            // the axis is reversed, in which case the values are
                                            // swapped so the minimum stays below the maximum.
                                            if (!axisX.m_bReversed)
                                            {
                                                axisX.m_dZoomMinimum = dValLeft;
                                                axisX.m_dZoomMaximum = dValRight;
                                            }
                                            else
                                            {
                                                axisX.m_dZoomMinimum = dValRight;
                                                axisX.m_dZoomMaximum = dValLeft;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                //////////////////////////////////////////////////////
                //Y Axes
                if (bZoomY)
                {
                    //Alt held forces zooming around the cursor.
                    bool bAltForcesPanXAxesInsteadCursorZoomPan = m_zoomPanOptions.m_bAltEnabled && ((chart.GetKeyboardModifiers() & System.Windows.Input.ModifierKeys.Alt) == System.Windows.Input.ModifierKeys.Alt);

                    // Zooming each Y axis around its own centre is used only when the Alt override
                    // is not active, the Y axes are stacked or segmented, bZoomAtCursor is false
                    // and there is more than one Y axis; in every other case the else branch zooms
                    // the axes of the segment under the cursor around the cursor value.
                    if (!bAltForcesPanXAxesInsteadCursorZoomPan &&
                        (m_axisLayout.m_YAxesLayout == YAxesLayout.Stacked || m_axisLayout.m_YAxesLayout == YAxesLayout.Segmented) &&
                        !bZoomAtCursor &&
                        m_listYAxes != null && m_listYAxes.Count > 1)
                    {
                        //Stacked Y axes.
                        foreach (AxisY axisY in m_listYAxes)
                        {
                            // In this branch every zoom-enabled Y axis is zoomed, whichever
                            // segment the cursor is in.
                            if (axisY.m_bZoomingEnabled)
                            {
                                if (axisY.m_scaleType == ScaleType.Linear)
                                {
                                    //Zooming.
                                    double d1 = (axisY.m_dMinimum + axisY.m_dMaximum) / 2;
                                    // The range shrinks around its centre: minimum 0, maximum 10
                                    // and factor 2 give centre 5 and half span 2.5, so the zoom
                                    // range becomes 2.5 to 7.5.
                                    double d2 = ((axisY.m_dMaximum - axisY.m_dMinimum) / dNewSpacingPerScreenInPxs) / 2;
                                    axisY.m_dZoomMinimum = d1 - d2;
                                    axisY.m_dZoomMaximum = d1 + d2;
                                }
                                else
                                {
                                    //Zooming.
                                    float f1 = axisY.ValueToCoord(axisY.m_dMinimum, true);
                                    // Non-linear Y axes are zoomed around their centre in screen
                                    // coordinates: the midpoint of the two edge coordinates stays
                                    // where it is and the half distance is divided by the factor
                                    // before both edges are turned back into values.
                                    float f2 = axisY.ValueToCoord(axisY.m_dMaximum, true);

                                    float fMid = (f1 + f2) / 2;
                                    float fDist = (float)(Math.Abs(f1 - f2) / 2 / dNewSpacingPerScreenInPxs);

                                    // Screen Y grows downward, so on a normal axis the larger
                                    // coordinate carries the smaller value; f1 is chosen as the
                                    // coordinate of the new minimum in both cases, which lets va1
                                    // go straight into m_dZoomMinimum.
                                    if (axisY.m_bReversed)
                                    {
                                        f1 = fMid - fDist;
                                        f2 = fMid + fDist;
                                    }
                                    else
                                    {
                                        f1 = fMid + fDist;
                                        f2 = fMid - fDist;
                                    }

                                    // CoordToValue is called with true, the same flag the
                                    // ValueToCoord calls above used, so the conversion back
                                    // matches the conversion out.
                                    axisY.CoordToValue(f1, out double va1, true);
                                    axisY.CoordToValue(f2, out double va2, true);

                                    axisY.m_dZoomMinimum = va1;
                                    axisY.m_dZoomMaximum = va2;
                                }
                            }
                        }
                    }
                    else
                    {
                        //Separate Y axes.
                        GraphSegmentInfo segments = this.TCC;
                        // Only the segment whose pixel band from top to bottom contains the
                        // cursor, both ends inclusive, is zoomed; a cursor in a gap between
                        // segments leaves every Y axis unchanged.
                        for (int i = 0; i < segments.SegmentCount; i++)
                        {
                            float segmentTop = segments.SegmentTops[i];
                            // segmentHeight is the pixel height of segment i, from its entry in
                            // SegmentTops to its entry in SegmentBottoms of TCC.
                            float segmentHeight = segments.SegmentBottoms[i] - segmentTop;

                            if (mousePosition.Y >= segmentTop && mousePosition.Y <= segments.SegmentBottoms[i])
                            {
                                IList<AxisY> axesInSegment = GetYAxesInSegment(i);
                                // A null list from GetYAxesInSegment is replaced by an empty
                                // array, so the loop simply does nothing for that segment.
                                foreach (AxisY axisY in axesInSegment != null ? axesInSegment : new AxisY[] { })
                                {
                                    if (axisY.m_bZoomingEnabled)
                                    {
                                        if (axisY.m_scaleType == ScaleType.Linear)
                                        {
                                            //Zooming.
                                            double dCoordInAxis = axisY.CoordInAxis(mousePosition.Y, segmentTop, segmentHeight);

                                            // dCoordInAxis is the value under the cursor; the new
                                            // span (old span over the factor) is divided between
                                            // the two sides by the share of the segment's height -
                                            // 1 pixels lying above and below the cursor.
                                            double a = (axisY.m_dMaximum - axisY.m_dMinimum);
                                            double dSpacingPerScreenInValueUnitsNew = (1 / dNewSpacingPerScreenInPxs) * a;

                                            // Example: segment top 100, height 201 and cursor Y
                                            // 150 give dTopOfPx 50 and dBottomOfPx 150, shares
                                            // 0.25 and 0.75 of 200; range 0 to 100, factor 2 and
                                            // cursor value 60 give minimum 60 - 50 * 0.75 = 22.5
                                            // and maximum 60 + 50 * 0.25 = 72.5.
                                            double dTopOfPx = (mousePosition.Y - segmentTop);
                                            double dBottomOfPx = (segmentTop + (segmentHeight - 1) - mousePosition.Y);

                                            //Zooms on cursor.
                                            if (!axisY.m_bReversed)
                                            {
                                                // On a normal axis the pixels below the cursor hold
                                                // the smaller values, so the bottom share is
                                                // subtracted for the minimum; a reversed axis swaps
                                                // the shares.
                                                axisY.m_dZoomMinimum = dCoordInAxis - dSpacingPerScreenInValueUnitsNew * ((double)dBottomOfPx / ((double)segmentHeight - 1));
                                                axisY.m_dZoomMaximum = dCoordInAxis + dSpacingPerScreenInValueUnitsNew * ((double)dTopOfPx / ((double)segmentHeight - 1));
                                            }
                                            else
                                            {
                                                axisY.m_dZoomMinimum = dCoordInAxis - dSpacingPerScreenInValueUnitsNew * ((double)dTopOfPx / ((double)segmentHeight - 1));
                                                axisY.m_dZoomMaximum = dCoordInAxis + dSpacingPerScreenInValueUnitsNew * ((double)dBottomOfPx / ((double)segmentHeight - 1));
                                            }
                                        }
                                        else
                                        {
                                            axisY.CoordInAxis(mousePosition.Y, segmentTop, segmentHeight);

                                            // Non-linear Y axes zoom in pixel space: the distances
                                            // above and below the cursor are divided by the
                                            // factor, and CoordInAxis turns the two resulting
                                            // pixel rows back into values.
                                            double dTopOfPx = (mousePosition.Y - segmentTop);
                                            double dBottomOfPx = (segmentTop + (segmentHeight - 1) - mousePosition.Y);

                                            // Example: dTopOfPx 50, dBottomOfPx 150 and factor 2
                                            // put the new edges 25 pixels above and 75 pixels
                                            // below the cursor.
                                            double dSpacingPerScreenInAxisUnitsTop = (1 / dNewSpacingPerScreenInPxs) * dTopOfPx;
                                            double dSpacingPerScreenInAxisUnitsBottom = (1 / dNewSpacingPerScreenInPxs) * dBottomOfPx;

                                            // dMinVal is read at the upper pixel row, which on a
                                            // normal axis holds the larger value, hence the
                                            // crossed assignment below.
                                            double dMinVal = axisY.CoordInAxis((float)(mousePosition.Y - dSpacingPerScreenInAxisUnitsTop), segmentTop, segmentHeight);
                                            double dMaxVal = axisY.CoordInAxis((float)(mousePosition.Y + dSpacingPerScreenInAxisUnitsBottom), segmentTop, segmentHeight);

                                            // On a normal axis dMaxVal, read lower on screen, is
                                            // the smaller value and becomes the minimum; a
                                            // reversed axis keeps the values under their own
                                            // names.
                                            if (!axisY.m_bReversed)
                                            {
                                                axisY.m_dZoomMinimum = dMaxVal;
                                                axisY.m_dZoomMaximum = dMinVal;
                                            }
                                            else
                                            {
                                                axisY.m_dZoomMinimum = dMinVal;
                                                axisY.m_dZoomMaximum = dMaxVal;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                if (bMouseZoomingEnabled)
                {
                    // Y auto-ranging runs after all zoom fields are written, on new list copies of
                    // both axis lists, with bForce passed through.
                    UpdateYAxisAutoRange(
                        m_listXAxes != null ? new List<AxisX>(m_listXAxes) : null,
                        m_listYAxes != null ? new List<AxisY>(m_listYAxes) : null,
                        true,
                        bForce);

                    // ApplyZoomRanges and UpdateScrollRange run only while QCC is false.
                    if (!QCC)
                    {
                        // ApplyZoomRanges receives the same lists whose zoom fields were written
                        // above, and the scroll range is refreshed only after it.
                        ApplyZoomRanges(m_listXAxes, m_listYAxes);
                        UpdateScrollRange();
                    }

                    //Update auto labels.
                    if (m_autoLabelLocator != null)
                        m_autoLabelLocator.UpdateLabels();

                    // The state becomes ZoomedOrPanned even when no axis range changed, for
                    // example when every axis has zooming disabled; ResetZoomPanning sets it back
                    // to None.
                    ZoomPanState = View2D.ZoomPanStateKind.ZoomedOrPanned;
                }

                ///////////////////////////////////////
                //EndUpdate.
                {
                    // Closing the batch opened at the start: the decrement happens under the same
                    // monitor as the increment.
                    lock (chart._monitor)
                    {
                        chart.m_iBeginUpdates--;
                    }
                    // EndingUpdate runs only when no other batch is still open, so nested batches
                    // end in a single call.
                    if (chart.m_iBeginUpdates == 0)
                    {
                        chart.EndingUpdate();
                    }
                }
            }
        }
        #endregion Method: MouseZoomAndPan

        #region Method: ResetZoomPanning
        /// <summary>
        /// Clears zoom and pan through the base view, then marks the zoom state None so the view no
        /// longer reports the ZoomedOrPanned state that MouseZoomAndPan sets.
        /// </summary>
        internal override void ResetZoomPanning()
        {
            base.ResetZoomPanning();
            ZoomPanState = View2D.ZoomPanStateKind.None;
        }
        #endregion Method: ResetZoomPanning

        #region Points converters (X,Y -> relative 0..1)

        #region Method: PointToScreen
        /// <summary>
        /// Maps one data point to a screen pixel. X is laid out over ActualWidthInt minus both
        /// margins and one pixel, from the caller's xMin to xMax rather than the axis limits, while
        /// Y is laid out over height - 1 pixels below startY between the Y axis's m_dMinimum and
        /// m_dMaximum. A null chart gives a point of two NaNs.
        /// </summary>
        internal PointFloat PointToScreen(double dX, double dY, float startY, float height, double xMin, double xMax, AxisX axisX, AxisY axisY)
        {
            //Invalid?
            if (chart == null)
                return new PointFloat(float.NaN, float.NaN);

            PointFloat pointTmp = new PointFloat();

            // A multiplier stays 0 when its range is empty, which puts every point on the edge
            // belonging to the minimum instead of dividing by zero.
            double dMultiplierXAxis = 0;
            double dMultiplierYAxis = 0;
            if (axisX.m_scaleType == ScaleType.Linear)
            {
                if (xMax - xMin != 0)
                {
                    // Example: ActualWidthInt 600 and margins 50 and 50 give 499 pixels; with xMin
                    // 0 and xMax 100 the multiplier is 4.99, so dX 50 lands at 50 + 249.5 = 299.5.
                    dMultiplierXAxis = (chart.ActualWidthInt - 1 - m_iMarginLeft - m_iMarginRight) / (xMax - xMin);
                }

                if (axisX.m_bReversed)
                {
                    // Reversed X is measured from the right edge: with the same numbers dX 50
                    // lands at 600 - 50 - 249.5 = 300.5 and xMin lands at 550.
                    pointTmp.X = chart.ActualWidthInt - (float)m_iMarginRight - (float)((dX - xMin) * dMultiplierXAxis);
                }
                else
                {
                    pointTmp.X = m_iMarginLeft + (float)((dX - xMin) * dMultiplierXAxis);
                }
            }
            else
            {
                // Non-linear X places the point's ToScaledValue between the scaled xMin and xMax
                // over the same pixel width, so positions follow the scaled values rather than the
                // raw ones.
                double backup = axisX.ToScaledValue(xMin);
                double backupMax = axisX.ToScaledValue(xMax);
                float fOffset = (float)((axisX.ToScaledValue(dX) - backup)
                    * (chart.ActualWidthInt - 1 - m_iMarginLeft - m_iMarginRight) / (backupMax - backup));
                if (axisX.m_bReversed)
                {
                    pointTmp.X = chart.ActualWidthInt - (float)m_iMarginRight - fOffset;
                }
                else
                {
                    pointTmp.X = m_iMarginLeft + fOffset;
                }
            }

            //Y
            if (axisY.m_scaleType == ScaleType.Linear)
            {
                if (axisY.m_dMaximum - axisY.m_dMinimum != 0)
                {
                    // Example: height 201 gives 200 pixels; range 0 to 10 gives multiplier 20, so
                    // on a normal axis dY 5 lands at startY + 200 - 100 = startY + 100 and the
                    // minimum lands on the bottom row startY + 200.
                    dMultiplierYAxis = (height - 1) / (axisY.m_dMaximum - axisY.m_dMinimum);
                }

                if (axisY.m_bReversed)
                {
                    // Subtracting the negated offset adds it, so a reversed axis puts the minimum
                    // at startY and larger values further down.
                    pointTmp.Y = startY - (float)((dY - axisY.m_dMinimum) * (-dMultiplierYAxis));
                }
                else
                {
                    pointTmp.Y = startY + (float)height - 1 - (float)((dY - axisY.m_dMinimum) * dMultiplierYAxis);
                }
            }
            else
            {
                if (axisY.m_bReversed)
                {
                    // Non-linear Y uses the axis's ScaledMinimum and ScaledMaximum instead of the
                    // raw limits, with the same orientation rules as the linear case.
                    pointTmp.Y = startY + (float)((axisY.ToScaledValue(dY) - axisY.ScaledMinimum) * (height - 1) / (axisY.ScaledMaximum - axisY.ScaledMinimum));
                }
                else
                {
                    pointTmp.Y = startY + height - 1.0f - (float)((axisY.ToScaledValue(dY) - axisY.ScaledMinimum) * (height - 1) / (axisY.ScaledMaximum - axisY.ScaledMinimum));
                }
            }

            return pointTmp;
        }
        #endregion Method: PointToScreen

        #region Method: PointsToScreen
        /// <summary>
        /// Converts an array of PointFloat data points with the same mapping as PointToScreen into
        /// a new array of the same length and order. A null array or null chart gives an empty
        /// array, not null.
        /// </summary>
        internal PointFloat[] PointsToScreen(PointFloat[] array, float startY, float height, double min, double max, AxisX axisX, AxisY axisY)
        {
            if (array == null || chart == null)
                return new PointFloat[] { };

            int length = array.Length;
            PointFloat[] output = new PointFloat[length];

            double dMultiplierXAxis = 0;
            double dMultiplierYAxis = 0;

            // When both axes are linear, the two multipliers are computed once and one loop fills
            // X and Y; otherwise X and Y are filled in separate passes, so each axis's scale type
            // and direction are tested once rather than for every point.
            if (axisY.m_scaleType == ScaleType.Linear && axisX.m_scaleType == ScaleType.Linear)
            {
                if (max - min != 0)
                {
                    dMultiplierXAxis = (chart.ActualWidthInt - 1 - m_iMarginLeft - m_iMarginRight) / (max - min);
                }

                if (axisY.m_dMaximum - axisY.m_dMinimum != 0)
                {
                    dMultiplierYAxis = (height - 1) / (axisY.m_dMaximum - axisY.m_dMinimum);
                }

                for (int i = 0; i < length; i++)
                {
                    //X
                    if (axisX.m_bReversed)
                    {
                        output[i].X = chart.ActualWidthInt - (float)m_iMarginRight - (float)((array[i].X - min) * dMultiplierXAxis);
                    }
                    else
                    {
                        output[i].X = m_iMarginLeft + (float)((array[i].X - min) * dMultiplierXAxis);
                    }

                    //Y
                    if (axisY.m_bReversed)
                    {
                        output[i].Y = (startY - (float)((array[i].Y - axisY.m_dMinimum) * (-dMultiplierYAxis)));
                    }
                    else
                    {
                        output[i].Y = (startY + (float)height - 1 - (float)((array[i].Y - axisY.m_dMinimum) * dMultiplierYAxis));
                    }
                }

                return output;
            }
            else
            {
                if (axisX.m_scaleType == ScaleType.Linear)
                {
                    if (max - min != 0)
                    {
                        dMultiplierXAxis = (chart.ActualWidthInt - 1 - m_iMarginLeft - m_iMarginRight) / (max - min);
                    }
                }

                if (axisX.m_bReversed)
                {
                    if (axisX.m_scaleType == ScaleType.Linear)
                    {
                        for (int i = 0; i < length; i++)
                        {
                            output[i].X = chart.ActualWidthInt - (float)m_iMarginRight - (float)((array[i].X - min) * dMultiplierXAxis);
                        }
                    }
                    else
                    {
                        // For a non-linear X axis the scaled minimum and scaled span are computed
                        // once before the loop, so each point costs one ToScaledValue call.
                        double backup = axisX.ToScaledValue(min);
                        double dbleBackUp2 = axisX.ToScaledValue(max) - backup;
                        for (int i = 0; i < length; i++)
                        {
                            double tmpDouble = array[i].X;
                            output[i].X = chart.ActualWidthInt - (float)m_iMarginRight - (float)((axisX.ToScaledValue(tmpDouble) - backup) * (chart.ActualWidthInt - 1 - m_iMarginLeft - m_iMarginRight) / dbleBackUp2);
                        }
                    }
                }
                else
                {
                    if (axisX.m_scaleType == ScaleType.Linear)
                    {
                        for (int i = 0; i < length; i++)
                        {
                            output[i].X = m_iMarginLeft + (float)((array[i].X - min) * dMultiplierXAxis);
                        }
                    }
                    else
                    {
                        double backup = axisX.ToScaledValue(min);
                        double dbleBackUp2 = axisX.ToScaledValue(max) - backup;
                        for (int i = 0; i < length; i++)
                        {
                            double tmpDouble = array[i].X;
                            output[i].X = m_iMarginLeft + (float)((axisX.ToScaledValue(tmpDouble) - backup) * (chart.ActualWidthInt - 1 - m_iMarginLeft - m_iMarginRight) / dbleBackUp2);
                        }
                    }
                }

                //Y
                if (axisY.m_scaleType == ScaleType.Linear)
                {
                    // The Y multiplier is needed only for a linear Y axis; a non-linear one uses
                    // ScaledMinimum and ScaledMaximum for each point.
                    if (axisY.m_dMaximum - axisY.m_dMinimum != 0)
                    {
                        dMultiplierYAxis = (height - 1) / (axisY.m_dMaximum - axisY.m_dMinimum);
                    }
                }

                if (axisY.m_bReversed)
                {
                    if (axisY.m_scaleType == ScaleType.Linear)
                    {
                        for (int i = 0; i < length; i++)
                        {
                            output[i].Y = (startY - (float)((array[i].Y - axisY.m_dMinimum) * (-dMultiplierYAxis)));
                        }
                    }
                    else
                    {
                        for (int i = 0; i < length; i++)
                        {
                            double tmpDouble = array[i].Y;
                            output[i].Y = startY + (float)((axisY.ToScaledValue(tmpDouble) - axisY.ScaledMinimum) * (height - 1) / (axisY.ScaledMaximum - axisY.ScaledMinimum));
                        }
                    }
                }
                else
                {
                    if (axisY.m_scaleType == ScaleType.Linear)
                    {
                        for (int i = 0; i < length; i++)
                        {
                            output[i].Y = startY + (float)height - 1 - (float)((array[i].Y - axisY.m_dMinimum) * dMultiplierYAxis);
                        }
                    }
                    else
                    {
                        for (int i = 0; i < length; i++)
                        {
                            double tmpDouble = array[i].Y;
                            output[i].Y = startY + (float)height - 1.0f - (float)((axisY.ToScaledValue(tmpDouble) - axisY.ScaledMinimum) * (height - 1) / (axisY.ScaledMaximum - axisY.ScaledMinimum));
                        }
                    }
                }

                return output;
            }
        }
        #endregion Method: PointsToScreen

        #region Method: IntensityPointsToScreen
        /// <summary>
        /// Converts intensity grid points to screen coordinates.
        /// </summary>
        internal IntensityRenderingPoint[][] IntensityPointsToScreen(IntensitySeriesBase series, int iMode, IntensityPoint[,] sourceData, float startY, float height, double min, double max, AxisX axisX, AxisY axisY, int numOfRowsInMatrix, int numOfColumnsInMatrix)
        {
            // Converts an intensity grid into a jagged array indexed [row][column] of screen
            // positions, copying each cell's YInd unchanged. Rows run in parallel through
            // Parallel.For with ParallelSettings.Options, and each iteration writes only its own
            // row. sourceData must have at least numOfRowsInMatrix rows and numOfColumnsInMatrix
            // columns, or indexing it throws. A null sourceData or chart gives null.
            IntensityRenderingPoint[][] points = new IntensityRenderingPoint[numOfRowsInMatrix][];
            // Every row array exists before the parallel loops start, so the iterations only fill
            // elements that are already allocated.
            for (int i = 0; i < numOfRowsInMatrix; i++) points[i] = new IntensityRenderingPoint[numOfColumnsInMatrix];

            if (sourceData == null || chart == null)
                return null;

            double dMultiplierXAxis = 0, dMultiplierYAxis = 0;

            // With both axes linear, one pass per row fills XPos, YPos and YInd together.
            if (axisX.m_scaleType == ScaleType.Linear && axisY.m_scaleType == ScaleType.Linear)
            {
                if (max - min != 0)
                    dMultiplierXAxis = (chart.ActualWidthInt - 1 - m_iMarginLeft - m_iMarginRight) / (max - min);

                if (axisY.m_dMaximum - axisY.m_dMinimum != 0)
                    dMultiplierYAxis = (height - 1) / (axisY.m_dMaximum - axisY.m_dMinimum);

                // By default X runs from the left margin to ActualWidthInt minus the right margin.
                // With iMode 0, and when the axis has both a SegmentRectangle and LayoutInfo, the
                // edges, the range and the scale come from that segment instead, so the grid fits
                // the X axis segment rather than the whole plot width.
                int start = m_iMarginLeft, end = chart.ActualWidthInt - m_iMarginRight;

                if (iMode == 0 && axisX.SegmentRectangle != null && axisX.LayoutInfo != null)
                {
                    start = (int)axisX.SegmentRectangle.Rectangle.Left;
                    end = (int)axisX.SegmentRectangle.Rectangle.Right;
                    dMultiplierXAxis = axisX.LayoutInfo.Transform.Scale;
                    min = axisX.SegmentRectangle.Minimum;
                    max = axisX.SegmentRectangle.Maximum;
                }

                // Reversed X is measured leftward from end and reversed Y downward from startY;
                // the four branches below only combine these two choices.
                if (axisX.m_bReversed)
                {
                    if (axisY.m_bReversed)
                    {
                        Parallel.For(0, numOfRowsInMatrix, ParallelSettings.Options, i =>
                        {
                            for (int j = 0; j < numOfColumnsInMatrix; j++)
                            {
                                points[i][j].XPos = end - (float)((sourceData[i, j].X - min) * dMultiplierXAxis);
                                // Linear Y positions are truncated to whole pixels by the int
                                // cast, while XPos keeps its fraction.
                                points[i][j].YPos = (int)(startY - ((sourceData[i, j].Y - axisY.m_dMinimum) * (-dMultiplierYAxis)));
                                points[i][j].YInd = sourceData[i, j].YInd;
                            }
                        });
                    }
                    else
                    {
                        Parallel.For(0, numOfRowsInMatrix, ParallelSettings.Options, i =>
                        {
                            for (int j = 0; j < numOfColumnsInMatrix; j++)
                            {
                                points[i][j].XPos = end - (float)((sourceData[i, j].X - min) * dMultiplierXAxis);
                                points[i][j].YPos = (int)(startY + (double)height - 1 - (sourceData[i, j].Y - axisY.m_dMinimum) * dMultiplierYAxis);
                                points[i][j].YInd = sourceData[i, j].YInd;
                            }
                        });
                    }
                }
                else
                {
                    if (axisY.m_bReversed)
                    {
                        Parallel.For(0, numOfRowsInMatrix, ParallelSettings.Options, i =>
                        {
                            for (int j = 0; j < numOfColumnsInMatrix; j++)
                            {
                                points[i][j].XPos = start + (float)((sourceData[i, j].X - min) * dMultiplierXAxis);
                                points[i][j].YPos = (int)(startY - ((sourceData[i, j].Y - axisY.m_dMinimum) * (-dMultiplierYAxis)));
                                points[i][j].YInd = sourceData[i, j].YInd;
                            }
                        });
                    }
                    else
                    {
                        Parallel.For(0, numOfRowsInMatrix, ParallelSettings.Options, i =>
                        {
                            for (int j = 0; j < numOfColumnsInMatrix; j++)
                            {
                                points[i][j].XPos = start + (float)((sourceData[i, j].X - min) * dMultiplierXAxis);
                                points[i][j].YPos = (int)(startY + (double)height - 1 - (sourceData[i, j].Y - axisY.m_dMinimum) * dMultiplierYAxis);
                                points[i][j].YInd = sourceData[i, j].YInd;
                            }
                        });
                    }
                }
            }
            else
            {
                // Otherwise at least one axis is not linear and X is handled first: a Logarithmic
                // X axis maps through ToScaledValue over the full plot width between the margins,
                // and any other X axis is mapped linearly with the same iMode 0 segment override
                // as above. The Y pass after the X branches then sets YPos for every cell
                // according to the Y scale type.
                if (axisX.m_scaleType == ScaleType.Logarithmic)
                {
                    // The scaled minimum, scaled span and width are computed once outside the
                    // parallel loop and only read inside it.
                    double backup = axisX.ToScaledValue(min);
                    double dbleBackUp2 = axisX.ToScaledValue(max) - backup;
                    double myWidth = chart.ActualWidthInt - 1 - m_iMarginLeft - m_iMarginRight;

                    if (axisX.m_bReversed)
                    {
                        Parallel.For(0, numOfRowsInMatrix, ParallelSettings.Options, i =>
                        {
                            double tmpDouble;
                            for (int j = 0; j < numOfColumnsInMatrix; j++)
                            {
                                tmpDouble = sourceData[i, j].X;
                                points[i][j].XPos = chart.ActualWidthInt - m_iMarginRight - (float)((axisX.ToScaledValue(tmpDouble) - backup) * (float)myWidth / dbleBackUp2);
                                points[i][j].YPos = (int)(startY - ((sourceData[i, j].Y - axisY.m_dMinimum) * (-dMultiplierYAxis)));
                                points[i][j].YInd = sourceData[i, j].YInd;
                            }
                        });
                    }
                    else
                    {
                        Parallel.For(0, numOfRowsInMatrix, ParallelSettings.Options, i =>
                        {
                            double tmpDouble;
                            for (int j = 0; j < numOfColumnsInMatrix; j++)
                            {
                                tmpDouble = sourceData[i, j].X;
                                points[i][j].XPos = m_iMarginLeft + (float)((axisX.ToScaledValue(tmpDouble) - backup) * (float)myWidth / dbleBackUp2);
                                points[i][j].YPos = (int)(startY + (double)height - 1 - (sourceData[i, j].Y - axisY.m_dMinimum) * dMultiplierYAxis);
                                points[i][j].YInd = sourceData[i, j].YInd;
                            }
                        });
                    }
                }
                else
                {
                    if (max - min != 0)
                        dMultiplierXAxis = (chart.ActualWidthInt - 1 - m_iMarginLeft - m_iMarginRight) / (max - min);

                    if (axisY.m_dMaximum - axisY.m_dMinimum != 0)
                        dMultiplierYAxis = (height - 1) / (axisY.m_dMaximum - axisY.m_dMinimum);

                    // start and end are floats here, so segment edges keep their fractional
                    // positions, unlike the int cast used in the both-linear branch.
                    float start = m_iMarginLeft;
                    float end = chart.ActualWidthInt - m_iMarginRight;

                    if (iMode == 0 && axisX.SegmentRectangle != null && axisX.LayoutInfo != null)
                    {
                        start = axisX.SegmentRectangle.Rectangle.Left;
                        end = axisX.SegmentRectangle.Rectangle.Right;
                        dMultiplierXAxis = axisX.LayoutInfo.Transform.Scale;
                        min = axisX.SegmentRectangle.Minimum;
                        max = axisX.SegmentRectangle.Maximum;
                    }

                    if (axisX.m_bReversed)
                    {
                        Parallel.For(0, numOfRowsInMatrix, ParallelSettings.Options, i =>
                        {
                            for (int j = 0; j < numOfColumnsInMatrix; j++)
                            {
                                points[i][j].XPos = end - (float)((sourceData[i, j].X - min) * dMultiplierXAxis);
                                points[i][j].YInd = sourceData[i, j].YInd;
                            }
                        });
                    }
                    else
                    {
                        Parallel.For(0, numOfRowsInMatrix, ParallelSettings.Options, i =>
                        {
                            for (int j = 0; j < numOfColumnsInMatrix; j++)
                            {
                                points[i][j].XPos = start + (float)((sourceData[i, j].X - min) * dMultiplierXAxis);
                                points[i][j].YInd = sourceData[i, j].YInd;
                            }
                        });
                    }
                }

                // In the Y pass a linear Y axis recomputes its multiplier and truncates to whole
                // pixels, while a non-linear one uses ScaledMinimum and ScaledMaximum and keeps
                // fractional positions.
                if (axisY.m_scaleType == ScaleType.Linear)
                {
                    if (axisY.m_dMaximum - axisY.m_dMinimum != 0)
                        dMultiplierYAxis = (height - 1) / (axisY.m_dMaximum - axisY.m_dMinimum);

                    if (axisY.m_bReversed)
                    {
                        Parallel.For(0, numOfRowsInMatrix, ParallelSettings.Options, i =>
                        {
                            for (int j = 0; j < numOfColumnsInMatrix; j++)
                            {
                                points[i][j].YPos = (int)(startY - ((sourceData[i, j].Y - axisY.m_dMinimum) * (-dMultiplierYAxis)));
                            }
                        });
                    }
                    else
                    {
                        Parallel.For(0, numOfRowsInMatrix, ParallelSettings.Options, i =>
                        {
                            for (int j = 0; j < numOfColumnsInMatrix; j++)
                            {
                                points[i][j].YPos = (int)(startY + (double)height - 1 - (sourceData[i, j].Y - axisY.m_dMinimum) * dMultiplierYAxis);
                            }
                        });
                    }
                }
                else
                {
                    if (axisY.m_bReversed)
                    {
                        // Reversed non-linear Y puts ScaledMinimum at startY and larger scaled
                        // values further down.
                        Parallel.For(0, numOfRowsInMatrix, ParallelSettings.Options, i =>
                        {
                            for (int j = 0; j < numOfColumnsInMatrix; j++)
                            {
                                double tmp = sourceData[i, j].Y;
                                points[i][j].YPos = startY + (float)((axisY.ToScaledValue(tmp) - axisY.ScaledMinimum) * (height - 1) / (axisY.ScaledMaximum - axisY.ScaledMinimum));
                            }
                        });
                    }
                    else
                    {
                        Parallel.For(0, numOfRowsInMatrix, ParallelSettings.Options, i =>
                        {
                            for (int j = 0; j < numOfColumnsInMatrix; j++)
                            {
                                double tmp = sourceData[i, j].Y;
                                points[i][j].YPos = startY + (float)height - 1 - (float)((axisY.ToScaledValue(tmp) - axisY.ScaledMinimum) * (height - 1) / (axisY.ScaledMaximum - axisY.ScaledMinimum));
                            }
                        });
                    }
                }
            }
            return points;
        }
        #endregion Method: IntensityPointsToScreen

        #region Method: PointsToScreenRounded
        /// <summary>
        /// Works like DoublePointsToScreen but snaps linear coordinates to whole pixels with
        /// MathRoutines.RoundToInt and measures linear X from the X axis's SegmentRectangle when it
        /// has one. A null array or null chart gives null.
        /// </summary>
        internal PointFloat[] PointsToScreenRounded(int zeroIfNotScissor, PointDouble2D[] array, float startY, float height, double xMin, double xMax, AxisX axisX, AxisY axisY)
        {
            if (array == null || chart == null)
                return null;

            int length = array.Length;

            PointFloat[] output = new PointFloat[length];

            double dMultiplierXAxis = 0;
            double dMultiplierYAxis = 0;

            // The X multiplier comes from the axis Transform's Scale when a transform exists, and
            // only otherwise from the full plot width over xMax - xMin; an empty range without a
            // transform leaves it 0.
            AxisTransform transform = axisX.Transform;
            double a = xMax - xMin;
            float left = 0f;
            float right = 0f;
            // left and right are the edges that linear X positions are measured from: the segment
            // rectangle's edges when present, else the plot margins.
            if (axisX.SegmentRectangle != null)
            {
                left = axisX.SegmentRectangle.Rectangle.Left;
                right = axisX.SegmentRectangle.Rectangle.Right;
            }
            else
            {
                left = m_iMarginLeft;
                right = chart.ActualWidthInt - m_iMarginRight;
            }

            if (transform != null)
            {
                dMultiplierXAxis = transform.Scale;
            }
            else if (a != 0)
            {
                dMultiplierXAxis = (chart.ActualWidthInt - 1 - m_iMarginLeft - m_iMarginRight) / a;
            }

            // With both axes linear, the Y multiplier is computed once and one loop fills and
            // rounds both coordinates.
            if (axisX.m_scaleType == ScaleType.Linear && axisY.m_scaleType == ScaleType.Linear)
            {
                a = axisY.m_dMaximum - axisY.m_dMinimum;
                if (a != 0)
                {
                    dMultiplierYAxis = (height - 1) / a;
                }


                for (int i = 0; i < length; i++)
                {
                    //X
                    if (axisX.m_bReversed)
                    {
                        // Reversed X starts one pixel inside right, so xMin lands on right - 1:
                        // with right 550 and offset 0 the result is 549, while a normal axis puts
                        // xMin on left.
                        output[i].X = MathRoutines.RoundToInt(right - (float)((array[i].X - xMin) * dMultiplierXAxis) - 1);
                    }
                    else
                    {
                        output[i].X = MathRoutines.RoundToInt(left + (float)((array[i].X - xMin) * dMultiplierXAxis));
                    }

                    //Y
                    if (axisY.m_bReversed)
                    {
                        // Y is rounded the same way, with the minimum on the bottom row startY +
                        // height - 1 on a normal axis and on startY when reversed.
                        output[i].Y = MathRoutines.RoundToInt(startY - (float)((array[i].Y - axisY.m_dMinimum) * (-dMultiplierYAxis)));
                    }
                    else
                    {
                        output[i].Y = MathRoutines.RoundToInt(startY + (float)height - 1 - (float)((array[i].Y - axisY.m_dMinimum) * dMultiplierYAxis));
                    }
                }

                return output;
            }
            else
            {
                // In the mixed case each point tests each axis's scale type inside the loop.
                for (int i = 0; i < length; i++)
                {
                    if (axisX.m_scaleType == ScaleType.Linear)
                    {
                        if (axisX.m_bReversed)
                        {
                            output[i].X = MathRoutines.RoundToInt(right - (float)((array[i].X - xMin) * dMultiplierXAxis) - 1);
                        }
                        else
                        {
                            output[i].X = MathRoutines.RoundToInt(left + (float)((array[i].X - xMin) * dMultiplierXAxis));
                        }
                    }
                    else
                    {
                        // For a non-linear X axis the scaled range is computed again for each
                        // point, the pixel width comes from the segment rectangle when present,
                        // and the position is measured from the plot margins and stored without
                        // rounding.
                        double backup = axisX.ToScaledValue(xMin);
                        double backupmax = axisX.ToScaledValue(xMax) - backup;

                        float myWidth = 0f;
                        if (axisX.SegmentRectangle != null)
                        {
                            myWidth = axisX.SegmentRectangle.Rectangle.Width;
                        }
                        else
                        {
                            myWidth = (chart.ActualWidthInt - 1 - m_iMarginLeft - m_iMarginRight);
                        }

                        if (axisX.m_bReversed)
                        {
                            double tmpDouble = array[i].X;
                            output[i].X = chart.ActualWidthInt - (float)m_iMarginRight - (float)((axisX.ToScaledValue(tmpDouble) - backup) * myWidth / backupmax);
                        }
                        else
                        {
                            double tmpDouble = array[i].X;
                            output[i].X = m_iMarginLeft + (float)((axisX.ToScaledValue(tmpDouble) - backup) * myWidth / backupmax);
                        }
                    }

                    if (axisY.m_scaleType == ScaleType.Linear)
                    {
                        if (axisY.m_dMaximum - axisY.m_dMinimum != 0)
                        {
                            dMultiplierYAxis = (height - 1) / (axisY.m_dMaximum - axisY.m_dMinimum);
                        }

                        if (axisY.m_bReversed)
                        {
                            output[i].Y = MathRoutines.RoundToInt(startY - (float)((array[i].Y - axisY.m_dMinimum) * (-dMultiplierYAxis)));
                        }
                        else
                        {
                            output[i].Y = MathRoutines.RoundToInt(startY + (float)height - 1 - (float)((array[i].Y - axisY.m_dMinimum) * dMultiplierYAxis));
                        }
                    }
                    else
                    {
                        // Non-linear Y positions are stored without rounding, placed between
                        // ScaledMinimum and ScaledMaximum.
                        if (axisY.m_bReversed)
                        {
                            double tmpDouble = array[i].Y;
                            output[i].Y = startY + (float)((axisY.ToScaledValue(tmpDouble) - axisY.ScaledMinimum) * (height - 1) / (axisY.ScaledMaximum - axisY.ScaledMinimum));
                        }
                        else
                        {
                            double tmpDouble = array[i].Y;
                            output[i].Y = startY + height - 1.0f - (float)((axisY.ToScaledValue(tmpDouble) - axisY.ScaledMinimum) * (height - 1) / (axisY.ScaledMaximum - axisY.ScaledMinimum));
                        }
                    }
                }

                return output;
            }
        }
        #endregion Method: PointsToScreenRounded

        #region Method: DoublePointsToScreen
        /// <summary>
        /// Converts PointDouble2D points to unrounded screen positions with the same mapping as
        /// PointToScreen: X over the full plot width between the margins from xMin to xMax, Y over
        /// height - 1 pixels below startY. A null array or null chart gives null.
        /// </summary>
        internal PointFloat[] DoublePointsToScreen(PointDouble2D[] array, float startY, float height, double xMin, double xMax, AxisX axisX, AxisY axisY)
        {
            if (array == null || chart == null)
                return null;

            int length = array.Length;
            PointFloat[] output = new PointFloat[length];

            double dMultiplierXAxis = 0;
            double dMultiplierYAxis = 0;


            // With both axes linear, both multipliers are computed once and a single loop fills X
            // and Y.
            if (axisX.m_scaleType == ScaleType.Linear && axisY.m_scaleType == ScaleType.Linear)
            {
                double diff = xMax - xMin;
                if (diff != 0)
                {
                    dMultiplierXAxis = (chart.ActualWidthInt - 1 - m_iMarginLeft - m_iMarginRight) / diff;
                }

                diff = axisY.m_dMaximum - axisY.m_dMinimum;
                if (diff != 0)
                {
                    dMultiplierYAxis = (height - 1) / diff;
                }


                for (int i = 0; i < length; i++)
                {
                    //X
                    if (axisX.m_bReversed)
                    {
                        output[i].X = chart.ActualWidthInt - (float)m_iMarginRight - (float)((array[i].X - xMin) * dMultiplierXAxis);
                    }
                    else
                    {
                        output[i].X = m_iMarginLeft + (float)((array[i].X - xMin) * dMultiplierXAxis);
                    }

                    //Y
                    if (axisY.m_bReversed)
                    {
                        output[i].Y = (float)startY - (float)((array[i].Y - axisY.m_dMinimum) * (-dMultiplierYAxis));
                    }
                    else
                    {
                        output[i].Y = (float)startY + (float)height - 1 - (float)((array[i].Y - axisY.m_dMinimum) * dMultiplierYAxis);
                    }
                }

                return output;
            }
            else
            {
                // Both multipliers are prepared up front, but each is used only if its own axis is
                // linear; a non-linear axis takes the scaled path for every point.
                if (xMax - xMin != 0)
                {
                    dMultiplierXAxis = (chart.ActualWidthInt - 1 - m_iMarginLeft - m_iMarginRight) / (xMax - xMin);
                }

                if (axisY.m_dMaximum - axisY.m_dMinimum != 0)
                {
                    dMultiplierYAxis = (height - 1) / (axisY.m_dMaximum - axisY.m_dMinimum);
                }

                for (int i = 0; i < length; i++)
                {
                    //X
                    if (axisX.m_scaleType == ScaleType.Linear)
                    {
                        if (axisX.m_bReversed)
                        {
                            output[i].X = chart.ActualWidthInt - (float)m_iMarginRight - (float)((array[i].X - xMin) * dMultiplierXAxis);
                        }
                        else
                        {
                            output[i].X = m_iMarginLeft + (float)((array[i].X - xMin) * dMultiplierXAxis);
                        }
                    }
                    else
                    {
                        // For a non-linear X axis the scaled minimum and span are recomputed for
                        // each point, over the full plot width.
                        double backup = axisX.ToScaledValue(xMin);
                        double backupmax = axisX.ToScaledValue(xMax) - backup;
                        float myWidth = chart.ActualWidthInt - 1 - m_iMarginLeft - m_iMarginRight;

                        if (axisX.m_bReversed)
                        {
                            double tmpDouble = array[i].X;
                            output[i].X = chart.ActualWidthInt - (float)m_iMarginRight - (float)((axisX.ToScaledValue(tmpDouble) - backup) * myWidth / backupmax);
                        }
                        else
                        {
                            double tmpDouble = array[i].X;
                            output[i].X = m_iMarginLeft + (float)((axisX.ToScaledValue(tmpDouble) - backup) * myWidth / backupmax);
                        }
                    }

                    //Y
                    if (axisY.m_scaleType == ScaleType.Linear)
                    {
                        if (axisY.m_bReversed)
                        {
                            output[i].Y = (float)startY - (float)((array[i].Y - axisY.m_dMinimum) * (-dMultiplierYAxis));
                        }
                        else
                        {
                            output[i].Y = (float)startY + (float)height - 1 - (float)((array[i].Y - axisY.m_dMinimum) * dMultiplierYAxis);
                        }
                    }
                    else
                    {
                        if (axisY.m_bReversed)
                        {
                            double tmpDouble = array[i].Y;
                            output[i].Y = startY + (float)((axisY.ToScaledValue(tmpDouble) - axisY.ScaledMinimum) * (height - 1) / (axisY.ScaledMaximum - axisY.ScaledMinimum));
                        }
                        else
                        {
                            double tmpDouble = array[i].Y;
                            output[i].Y = startY + (float)height - 1 - (float)((axisY.ToScaledValue(tmpDouble) - axisY.ScaledMinimum) * (height - 1) / (axisY.ScaledMaximum - axisY.ScaledMinimum));
                        }
                    }
                }

                return output;
            }
        }
        #endregion Method: DoublePointsToScreen


        #region Method: PixelsToAxisValueDelta
        /// <summary>
        /// Converts a mouse movement in pixels into a change of axis value, using iDeltaY for a Y
        /// axis and iDeltaX for an X axis, and negates the result on a reversed axis. Any other
        /// axis type, or an X axis without a chart, gives 0.
        /// </summary>
        internal double PixelsToAxisValueDelta(AxisXYBase axis, int iDeltaX, int iDeltaY, int width = -1, double scaleX = -1)
        {
            double dDelta = 0;
            Axes.AxisY axisY = axis as Axes.AxisY;
            if (axisY != null)
            {
                double dValuePerPx = 0;
                // The Y rate comes from the axis's own graph segment, whose height - 1 pixels
                // cover the axis range. Example: range 0 to 100 and segment height 201 give 0.5
                // per pixel, so iDeltaY 10 gives 5. A segment height of exactly 1 leaves the rate
                // 0.
                axisY.GetGraphSegmentTopAndHeight(out float fTop, out float fHeight);
                double dPixels = ((double)fHeight) - 1;
                if (dPixels != 0.0)
                {
                    dValuePerPx = (axis.m_dMaximum - axis.m_dMinimum) / dPixels;
                }
                dDelta = iDeltaY * dValuePerPx;
                // The sign follows the pixel delta, and a reversed axis flips it, so the same drag
                // moves a reversed axis's values the other way.
                if (axis.m_bReversed)
                {
                    dDelta = -dDelta;
                }
            }
            else if (axis is Axes.AxisX)
            {
                if (this.chart == null) return 0;

                double dValuePerPx = 0.0;
                // width replaces the plot width only when positive; the default -1 uses
                // ActualWidthInt minus both margins and one pixel.
                double dWidth = (width > 0) ? width : this.chart.ActualWidthInt - 1 - base.m_iMarginLeft - base.m_iMarginRight;
                if (dWidth != 0.0)
                {
                    // A non-negative scaleX replaces the axis span as the value range spread over
                    // the width, while the default -1 keeps m_dMaximum - m_dMinimum. Example:
                    // scaleX 50 over width 500 gives 0.1 per pixel, so iDeltaX 20 gives 2.
                    if (scaleX >= 0.0)
                    {
                        dValuePerPx = scaleX / dWidth;
                    }
                    else
                    {
                        dValuePerPx = (axis.m_dMaximum - axis.m_dMinimum) / dWidth;
                    }
                }
                dDelta = iDeltaX * dValuePerPx;
                if (axis.m_bReversed)
                {
                    dDelta = -dDelta;
                }
            }
            return dDelta;
        }
        #endregion Method: PixelsToAxisValueDelta
        #endregion Points converters

    }
}
