/*
 * Turns mouse gestures on an XY chart into zoom rectangles, cursor feedback and wheel actions. A
 * rectangle zoom starts from the stored mouse-down point and the current pointer. The coordinates
 * are ordered, optionally mirrored about an axis zoom origin, reshaped to the plot area's
 * width-to-height ratio, clamped to the margins or a Y axis segment, and limited to one direction.
 * Helper searches pick the X and Y axes whose zoom origin or segment applies. Mouse-move handlers
 * let each axis react to the pointer and choose drag-and-drop cursors, and the wheel handler pans
 * or zooms axes under the pointer before falling back to chart-wide zoom.
 */
using Arction.RenderingDefinitions;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

using Arction.Wpf.Charting;

using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.SeriesXY;
using Arction.Wpf.Charting.Maps;
using Arction.Wpf.Charting.Titles;
using Arction.Wpf.Charting.Annotations;
using System.Xml.Serialization;

namespace Arction.Wpf.Charting.Views.ViewXY
{
    /// <summary>
	/// XY chart.
	/// </summary>
    public partial class ViewXY
    {        
        #region Zooming Logic

        /// <summary>
        /// Builds the pixel rectangle of a rectangle zoom in progress from the mouse-down point and
        /// the current pointer; the current position is passed by reference but only read here.
        /// With options present the steps run in a fixed order: move the start to the zoom origin,
        /// normalize, then either apply the aspect ratio or clamp inside the graph, and last force
        /// the full span on the axis the direction excludes. With null options only normalization
        /// happens.
        /// </summary>
        void CalculateMinMaxCoordinatesForRectangleZoom(ZoomPanOptions zoomPanOptions, ref int pxCurrentX, ref int pxCurrentY,
            out int minX, out int maxX, out int minY, out int maxY)
        {
            // Local copies hold the start point. In about-origin mode both these copies and the
            // stored field are replaced by the origin pixel, so every later call reads the origin
            // as the start point.
            int iMouseDownCoordOriginalX = m_pnMouseDownCoord.X;
            int iMouseDownCoordOriginalY = m_pnMouseDownCoord.Y;

            if (zoomPanOptions != null)
            {
                // Defaults to the first axis of each list, so both lists need at least one axis;
                // indexing an empty list throws before the search loops run.
                if (zoomPanOptions.m_bRectangleZoomAboutOrigin && m_listXAxes != null && m_listYAxes != null)
                {
                    AxisX xAxisOrigin = m_listXAxes[0];
                    AxisY yAxisOrigin = m_listYAxes[0];

                    //find first axis that has zooming enabled
                    for (int iAxisX = 0; iAxisX < m_listXAxes.Count; iAxisX++)
                    {
                        // The first zoom-enabled X axis wins; if no X axis has zooming enabled,
                        // the default first axis is kept.
                        if (m_listXAxes[iAxisX].m_bZoomingEnabled)
                        {
                            xAxisOrigin = m_listXAxes[iAxisX];
                            break;
                        }
                    }

                    //find first axis that has zooming enabled
                    for (int iAxisY = 0; iAxisY < m_listYAxes.Count; iAxisY++)
                    {
                        // A zoom-enabled Y axis is accepted at once in layered layout. Otherwise
                        // it must own the segment that contains the current pointer row, or the
                        // candidate is cleared and the search goes on. If no Y axis has zooming
                        // enabled the default first axis stays; if some are enabled but none
                        // contains the row, the result is null and the start point is not moved.
                        if (m_listYAxes[iAxisY].m_bZoomingEnabled)
                        {
                            yAxisOrigin = m_listYAxes[iAxisY];
                            //in case of layered Y axis, accept first zooming enabled Y axis.
                            if (m_axisLayout != null && m_axisLayout.m_YAxesLayout == YAxesLayout.Layered)
                            {
                                break;
                            }

                            //check if segment contains the coordinate
                            float segmentTop, segmentHeight;
                            yAxisOrigin.GetGraphSegmentTopAndHeight(out segmentTop, out segmentHeight);
                            // Segment bounds are inclusive at both ends, so a row exactly on a
                            // boundary between two segments matches the first qualifying axis in
                            // list order.
                            if (segmentTop <= pxCurrentY && pxCurrentY <= segmentTop + segmentHeight)
                            {
                                //ok segment found.
                                break;
                            }
                            yAxisOrigin = null;
                        }
                    }

                    if (xAxisOrigin != null && yAxisOrigin != null)
                    {
                        // The X conversion passes false as its second argument while the Y
                        // conversion takes its default; both pixel results are truncated to whole
                        // pixels when stored.
                        float pxOriginX = xAxisOrigin.ValueToCoordInternal(xAxisOrigin.m_dZoomOrigin, false);
                        float pxOriginY = yAxisOrigin.ValueToCoordInternal(yAxisOrigin.m_dZoomOrigin);
                        // Writing into the field as well as the locals makes the origin the anchor
                        // for normalization, aspect correction and clamping below.
                        m_pnMouseDownCoord.X = iMouseDownCoordOriginalX = (int)pxOriginX;
                        m_pnMouseDownCoord.Y = iMouseDownCoordOriginalY = (int)pxOriginY;
                    }
                }

                //function returns normalized coordinates (min <= max)
                NormalizeRectangleZoomCoordinates(zoomPanOptions, iMouseDownCoordOriginalX, iMouseDownCoordOriginalY, pxCurrentX, pxCurrentY, out minX, out maxX, out minY, out maxY);

                //apply aspect ratio
                if (zoomPanOptions.m_aspectRatio != null && zoomPanOptions.m_aspectRatio.m_aspectRatio != ViewAspectRatio.Off)
                {
                    // When an aspect ratio is active, that method does its own limiting to the
                    // graph, so the separate clamp branch below is skipped.
                    ApplyAspectRatioWhenDoingRectangleZoom(zoomPanOptions, iMouseDownCoordOriginalX, iMouseDownCoordOriginalY, pxCurrentX, pxCurrentY,
                        ref minX, ref maxX, ref minY, ref maxY);
                }
                else if (zoomPanOptions.m_bRectangleZoomLimitInsideGraph)
                {
                    // The about-origin clamp keeps the rectangle centred on the origin: when one
                    // edge is pulled back to its bound, the opposite edge is mirrored about the
                    // origin, shrinking the span. Example: origin X 100, minX 20, maxX 180 and
                    // left margin 51 give minX 50, delta 50 and maxX 150.
                    if (zoomPanOptions.m_bRectangleZoomAboutOrigin)
                    {
                        //at least for now, just move the rectangle without changing size.                        
                        if (minX < (m_iMarginLeft - 1))
                        {
                            minX = (m_iMarginLeft - 1);
                            int rectDeltaX = iMouseDownCoordOriginalX - minX;
                            maxX = iMouseDownCoordOriginalX + rectDeltaX;
                        }
                        // If both sides overflow, this second check only changes the result when
                        // the right side is tighter, so the final span is the widest one that
                        // stays symmetric about the origin and fits both bounds.
                        if (m_dxaRender.m_pxWidth - m_iMarginRight - 1 < maxX)
                        {
                            maxX = m_dxaRender.m_pxWidth - m_iMarginRight - 1;
                            int rectDeltaX = maxX - iMouseDownCoordOriginalX;
                            minX = iMouseDownCoordOriginalX - rectDeltaX;
                        }

                        // Vertical bounds are the row below the top margin and the row above the
                        // bottom margin, checked the same way so the span stays symmetric about
                        // the origin row.
                        if (minY < (m_iMarginTop + 1))
                        {
                            minY = (m_iMarginTop + 1);
                            int rectDeltaY = iMouseDownCoordOriginalY - minY;
                            maxY = iMouseDownCoordOriginalY + rectDeltaY;
                        }
                        if (m_dxaRender.m_pxHeight - m_iMarginBottom - 1 < maxY)
                        {
                            maxY = m_dxaRender.m_pxHeight - m_iMarginBottom - 1;
                            int rectDeltaY = maxY - iMouseDownCoordOriginalY;
                            minY = iMouseDownCoordOriginalY - rectDeltaY;
                        }
                    }
                    else
                    {
                        // Outside about-origin mode an upward drag re-anchors the bottom edge on
                        // the mouse-down row while keeping the height. The edges are then clamped
                        // one by one and independently, which can change the rectangle's
                        // proportions.
                        if (pxCurrentY < iMouseDownCoordOriginalY)
                        {
                            int rectDeltaY = maxY - minY;
                            maxY = iMouseDownCoordOriginalY;
                            minY = maxY - rectDeltaY;
                        }

                        // The left bound here is one pixel left of the margin, whereas the
                        // direction override below uses one pixel right of it.
                        if (minX < (m_iMarginLeft - 1))
                        {
                            minX = (m_iMarginLeft - 1);
                        }
                        if (m_dxaRender.m_pxWidth - m_iMarginRight - 1 < maxX)
                        {
                            maxX = m_dxaRender.m_pxWidth - m_iMarginRight - 1;
                        }
                        if (minY < (m_iMarginTop + 1))
                        {
                            minY = (m_iMarginTop + 1);
                        }
                        if (m_dxaRender.m_pxHeight - m_iMarginBottom - 1 < maxY)
                        {
                            maxY = m_dxaRender.m_pxHeight - m_iMarginBottom - 1;
                        }
                    }                    
                }

                // The direction override runs last, so it replaces any aspect-ratio or clamp
                // result on the excluded axis: a horizontal zoom always spans the full plot height
                // and a vertical zoom the full plot width.
                if (zoomPanOptions.m_rectangleZoomDirection == RectangleZoomDirection.Horizontal)
                {
                    minY = m_iMarginTop + 1;
                    maxY = m_dxaRender.m_pxHeight - m_iMarginBottom - 1;
                }
                else if (zoomPanOptions.m_rectangleZoomDirection == RectangleZoomDirection.Vertical)
                {
                    minX = m_iMarginLeft + 1;
                    maxX = m_dxaRender.m_pxWidth - m_iMarginRight - 1;
                }
            }
            else
            {
                //function returns normalized coordinates (min <= max)
                NormalizeRectangleZoomCoordinates(zoomPanOptions, iMouseDownCoordOriginalX, iMouseDownCoordOriginalY, pxCurrentX, pxCurrentY, out minX, out maxX, out minY, out maxY);
            }
        }

        /// <summary>
        /// Orders the two corner points so min never exceeds max; equal coordinates give a
        /// zero-width or zero-height span. With about-origin enabled, the drag extent becomes a
        /// half-size around the start point, doubling the rectangle. Example: start (100,100) and
        /// stop (130,80) give extents 30 and 20, so X 70..130 and Y 80..120. Null options skip the
        /// mirroring.
        /// </summary>
        void NormalizeRectangleZoomCoordinates(ZoomPanOptions zoomPanOptions, int pxStartX, int pxStartY, int pxStopX, int pxStopY,
            out int minX, out int maxX, out int minY, out int maxY)
        {
            if (pxStartX < pxStopX)
            {
                minX = pxStartX;
                maxX = pxStopX;
            }
            else
            {
                minX = pxStopX;
                maxX = pxStartX;
            }

            if (pxStopY < pxStartY)
            {
                minY = pxStopY;
                maxY = pxStartY;
            }
            else
            {
                minY = pxStartY;
                maxY = pxStopY;
            }

            if (zoomPanOptions != null && zoomPanOptions.m_bRectangleZoomAboutOrigin)
            {
                // The extents come from the already ordered values, so they are never negative
                // when mirrored.
                int rectDeltaX = maxX - minX;
                int rectDeltaY = maxY - minY;
                minX = pxStartX - rectDeltaX;
                maxX = pxStartX + rectDeltaX;
                minY = pxStartY - rectDeltaY;
                maxY = pxStartY + rectDeltaY;
            }            
        }

        /// <summary>
        /// Reshapes the rectangle to the plot area's width-to-height ratio, optionally shrinks it
        /// to fit, positions it either centred on the start point or anchored at it towards the
        /// pointer, and finally moves or resizes it to stay inside the graph while keeping the
        /// ratio as far as whole pixels allow. The incoming min and max values are read only for
        /// their width and height.
        /// </summary>
        void ApplyAspectRatioWhenDoingRectangleZoom(ZoomPanOptions zoomPanOptions, int pxMouseDownCoordOriginalX, int pxMouseDownCoordOriginalY, int pxCurrentX, int pxCurrentY, ref int minX, ref int maxX, ref int minY, ref int maxY)
        {
            // Makes the method a no-op when it is called with the aspect ratio off.
            if (zoomPanOptions.m_aspectRatio.m_aspectRatio == ViewAspectRatio.Off)
            {
                return;
            }

            // Plot size excludes the margins and one pixel on each side. Example: a 1000 by 600
            // render with left, right, top and bottom margins 50, 50, 30 and 70 gives 898 by 498.
            double pxGraphWidth = m_dxaRender.m_pxWidth - m_iMarginLeft - m_iMarginRight - 2;
            double pxGraphHeight = m_dxaRender.m_pxHeight - m_iMarginTop - m_iMarginBottom - 2;

            // Both indices from the aspect-ratio settings must lie within their axis lists, or the
            // indexing throws.
            AxisX xAxis = m_listXAxes[zoomPanOptions.m_aspectRatio.m_iXAxisIndex];
            AxisY yAxis = m_listYAxes[zoomPanOptions.m_aspectRatio.m_iYAxisIndex];

            //this is what we want (square)
            double pxDesiredRatioWidthToHeight = pxGraphWidth / pxGraphHeight;
            //this is given by the rectangle
            double pxCurrentRectangleWidth = maxX - minX;
            // Only the short side grows, so the result always contains the dragged rectangle.
            // Example with ratio 2: 100 by 100 becomes 200 by 100, and 300 by 100 becomes 300 by
            // 150. The ratio divides by the plot height, so a plot with no height gives an
            // infinite or undefined ratio.
            double pxCurrentRectangleHeight = maxY - minY;

            //expand rectangle
            if (pxCurrentRectangleWidth < pxCurrentRectangleHeight * pxDesiredRatioWidthToHeight)
            {
                //expand rectangle width so that we have right width to height ratio
                pxCurrentRectangleWidth = pxCurrentRectangleHeight * pxDesiredRatioWidthToHeight;
            }
            else
            {
                //expand rectangle height so that we have right width to height ratio
                pxCurrentRectangleHeight = pxCurrentRectangleWidth / pxDesiredRatioWidthToHeight;
            }

            if (zoomPanOptions.m_bRectangleZoomLimitInsideGraph)
            {
                //check if rectangle is bigger than grid. If so, make it smaller according to the grid.
                if (pxGraphWidth < pxCurrentRectangleWidth)
                {
                    // Oversized rectangles are scaled down proportionally, width first and then
                    // height, so after both checks the rectangle fits the plot and keeps its
                    // ratio. Example: plot 898 by 498 and rectangle 1000 by 554 give 898 by about
                    // 497.5.
                    double pxRatio = pxGraphWidth / pxCurrentRectangleWidth;
                    pxCurrentRectangleWidth = pxGraphWidth;
                    pxCurrentRectangleHeight *= pxRatio;
                }

                if (pxGraphHeight < pxCurrentRectangleHeight)
                {
                    double pxRatio = pxGraphHeight / pxCurrentRectangleHeight;
                    pxCurrentRectangleHeight = pxGraphHeight;
                    pxCurrentRectangleWidth *= pxRatio;
                }
            }            

            if (zoomPanOptions.m_bRectangleZoomAboutOrigin)
            {
                // Centred placement truncates the half-size and then adds the truncated full
                // width, so with a width of 201.6 the rectangle spans 100 pixels left of the start
                // and 101 to the right.
                minX = pxMouseDownCoordOriginalX - (int)(pxCurrentRectangleWidth / 2);
                maxX = minX + (int)pxCurrentRectangleWidth;
                minY = pxMouseDownCoordOriginalY - (int)(pxCurrentRectangleHeight / 2);
                maxY = minY + (int)pxCurrentRectangleHeight;
            }
            else
            {
                //recognize whether user zoomed to left up corner or to left down corner etc
                if (pxMouseDownCoordOriginalX < pxCurrentX)
                {
                    //from left to right
                    minX = pxMouseDownCoordOriginalX;
                    // A pointer to the right of the start grows the rectangle rightwards from the
                    // start column; otherwise it ends on the start column, so a pointer exactly on
                    // that column counts as a leftward drag.
                    maxX = minX + (int)pxCurrentRectangleWidth;
                }
                else
                {
                    //from right to left
                    minX = pxMouseDownCoordOriginalX - (int)pxCurrentRectangleWidth;
                    maxX = pxMouseDownCoordOriginalX;
                }

                if (pxMouseDownCoordOriginalY < pxCurrentY)
                {
                    //from top to bottom
                    minY = pxMouseDownCoordOriginalY;
                    // Rows follow the same rule: a pointer below the start grows the rectangle
                    // downwards, otherwise the rectangle ends on the start row.
                    maxY = minY + (int)pxCurrentRectangleHeight;
                }
                else
                {
                    //from bottom to top
                    maxY = pxMouseDownCoordOriginalY;
                    minY = maxY - (int)pxCurrentRectangleHeight;
                }
            }

            // This second limit pass is needed because the ratio-based size and the anchoring
            // above can push edges past the margins even after scaling. The branch choice below
            // reads the view's ZoomPanOptions property rather than the zoomPanOptions parameter.
            if (zoomPanOptions.m_bRectangleZoomLimitInsideGraph)
            {
                //Check if new Rect is still inside graph. If not, 
                //move new created rect so that it fits inside graph.
                //Upper left is forcing.

                if (this.ZoomPanOptions.m_bRectangleZoomAboutOrigin)
                {
                    //create new mvoed rectangle, keeping the ration but not exceeding the graph area.
                    if (minX < (m_iMarginLeft - 1))
                    {
                        // Centred clamping pins the overflowing edge, mirrors the opposite edge
                        // about the start point and derives the other half-size from the ratio.
                        // Example: start X 100, minX 30, left bound 50 and ratio 2 give X 50..150
                        // and a vertical half-size of 25.
                        minX = (m_iMarginLeft - 1);
                        int rectDeltaX = pxMouseDownCoordOriginalX - minX;
                        maxX = pxMouseDownCoordOriginalX + rectDeltaX;
                        int rectDeltaY = (int)(rectDeltaX / pxDesiredRatioWidthToHeight);
                        minY = pxMouseDownCoordOriginalY - rectDeltaY;
                        maxY = pxMouseDownCoordOriginalY + rectDeltaY;
                    }
                    if (m_dxaRender.m_pxWidth - m_iMarginRight - 1 < maxX)
                    {
                        // Checks run left, right, top, bottom, and each one rebuilds both axes
                        // from the edge it pins, so the last check that fires decides the final
                        // rectangle.
                        maxX = m_dxaRender.m_pxWidth - m_iMarginRight - 1;
                        int rectDeltaX = maxX - pxMouseDownCoordOriginalX;
                        minX = pxMouseDownCoordOriginalX - rectDeltaX;
                        int rectDeltaY = (int)(rectDeltaX / pxDesiredRatioWidthToHeight);
                        minY = pxMouseDownCoordOriginalY - rectDeltaY;
                        maxY = pxMouseDownCoordOriginalY + rectDeltaY;
                    }

                    if (minY < (m_iMarginTop + 1))
                    {
                        // Top and bottom overflows derive the horizontal half-size by multiplying
                        // by the ratio, the inverse of the two side cases.
                        minY = (m_iMarginTop + 1);
                        int rectDeltaY = pxMouseDownCoordOriginalY - minY;
                        maxY = pxMouseDownCoordOriginalY + rectDeltaY;
                        int rectDeltaX = (int)(rectDeltaY * pxDesiredRatioWidthToHeight);
                        minX = pxMouseDownCoordOriginalX - rectDeltaX;
                        maxX = pxMouseDownCoordOriginalX + rectDeltaX;
                    }
                    if (m_dxaRender.m_pxHeight - m_iMarginBottom - 1 < maxY)
                    {
                        maxY = m_dxaRender.m_pxHeight - m_iMarginBottom - 1;
                        int rectDeltaY = maxY - pxMouseDownCoordOriginalY;
                        minY = pxMouseDownCoordOriginalY - rectDeltaY;
                        int rectDeltaX = (int)(rectDeltaY * pxDesiredRatioWidthToHeight);
                        minX = pxMouseDownCoordOriginalX - rectDeltaX;
                        maxX = pxMouseDownCoordOriginalX + rectDeltaX;
                    }
                }
                else
                {
                    //create new moved rectangle, keeping the ration but not exceeding the graph area.
                    if (minX < (m_iMarginLeft - 1))
                    {
                        // Anchored clamping on the left pins minX, makes the start column the
                        // right edge and rebuilds the height from the new width, growing up or
                        // down from the start row according to the drag direction.
                        minX = (m_iMarginLeft - 1);
                        //keep max X fixed in which case Y max & Y min cannot be
                        //compensated equally, keep also Y min fixed.
                        maxX = pxMouseDownCoordOriginalX;
                        pxCurrentRectangleWidth = maxX - minX;
                        if (pxCurrentY < pxMouseDownCoordOriginalY)
                        {
                            maxY = pxMouseDownCoordOriginalY;
                            minY = maxY - (int)(pxCurrentRectangleWidth / pxDesiredRatioWidthToHeight);
                            pxCurrentRectangleHeight = maxY - minY;
                        }
                        else
                        {
                            minY = pxMouseDownCoordOriginalY;
                            maxY = minY + (int)(pxCurrentRectangleWidth / pxDesiredRatioWidthToHeight);
                            pxCurrentRectangleHeight = maxY - minY;
                        }
                    }
                    if (minY < (m_iMarginTop + 1))
                    {
                        // On the top, minY is pinned and the bottom becomes the start row for an
                        // upward drag or the pointer row otherwise; the width is then rebuilt from
                        // that height, leftwards or rightwards from the start column.
                        minY = (m_iMarginTop + 1);

                        if (pxCurrentY < pxMouseDownCoordOriginalY)
                        {
                            maxY = pxMouseDownCoordOriginalY;
                        }
                        else
                        {
                            maxY = pxCurrentY;
                        }
                        pxCurrentRectangleHeight = maxY - minY;
                        if (pxCurrentX < pxMouseDownCoordOriginalX)
                        {
                            maxX = pxMouseDownCoordOriginalX;
                            minX = maxX - (int)(pxCurrentRectangleHeight * pxDesiredRatioWidthToHeight);
                            pxCurrentRectangleWidth = maxX - minX;
                        }
                        else
                        {
                            minX = pxMouseDownCoordOriginalX;
                            maxX = minX + (int)(pxCurrentRectangleHeight * pxDesiredRatioWidthToHeight);
                            pxCurrentRectangleWidth = maxX - minX;
                        }
                    } if (m_dxaRender.m_pxWidth - m_iMarginRight - 1 < maxX)
                    {
                        // The right check is a separate statement from the top check and runs even
                        // if the top check fired. It pins maxX, puts minX on the start column and
                        // rebuilds the height from that width.
                        maxX = m_dxaRender.m_pxWidth - m_iMarginRight - 1;
                        minX = pxMouseDownCoordOriginalX;
                        pxCurrentRectangleWidth = maxX - minX;
                        if (pxCurrentY < pxMouseDownCoordOriginalY)
                        {
                            maxY = pxMouseDownCoordOriginalY;
                            // Here the Y edge is computed in floating point and then truncated,
                            // whereas the left case truncates only the derived height, so the two
                            // cases can differ by one pixel.
                            minY = (int)(maxY - pxCurrentRectangleWidth / pxDesiredRatioWidthToHeight);
                            pxCurrentRectangleHeight = maxY - minY;
                        }
                        else
                        {
                            minY = pxMouseDownCoordOriginalY;
                            maxY = (int)(minY + pxCurrentRectangleWidth / pxDesiredRatioWidthToHeight);
                            pxCurrentRectangleHeight = maxY - minY;
                        }
                    }
                    if (m_dxaRender.m_pxHeight - m_iMarginBottom - 1 < maxY)
                    {
                        // Bottom overflow pins maxY, takes the top from the start row for a
                        // downward drag or the pointer row otherwise, and rebuilds the width from
                        // that height around the start column.
                        maxY = m_dxaRender.m_pxHeight - m_iMarginBottom - 1;
                        if (pxMouseDownCoordOriginalY < pxCurrentY)
                        {
                            minY = pxMouseDownCoordOriginalY;
                        }
                        else
                        {
                            minY = pxCurrentY;
                        }
                        pxCurrentRectangleHeight = maxY - minY;
                        if (pxMouseDownCoordOriginalX < pxCurrentX)
                        {
                            minX = pxMouseDownCoordOriginalX;
                            maxX = (int)(minX + pxCurrentRectangleHeight * pxDesiredRatioWidthToHeight);
                        }
                        else
                        {
                            maxX = pxMouseDownCoordOriginalX;
                            minX = (int)(maxX - pxCurrentRectangleHeight * pxDesiredRatioWidthToHeight);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Extend in software zooming function so that basic min and max are normalized.
        /// Basic min and max are calculated directly from mouse clicks. They don't follow any logic.
        /// 
        /// If return value is true, coordinates maybe swapped with StartX, StartY. Also if return value is true,
        /// max value may not be smaller than min value.
        /// </summary>
        /// <param name="startX"></param>
        /// <param name="stopX"></param>
        /// <param name="startY"></param>
        /// <param name="stopY"></param>
        /// <param name="iMinX"></param>
        /// <param name="iMaxX"></param>
        /// <param name="iMinY"></param>
        /// <param name="iMaxY"></param>
        /// <returns></returns>
        protected bool CalculateMinMaxCoordinatesFromMouseLocation(int startX, int stopX, int startY, int stopY, out int iMinX, out int iMaxX, out int iMinY, out int iMaxY)
        {
            // Works from explicit start and stop points and the view's valid zoom direction, and
            // also limits Y to the segment of the axis found at the start row. The return value is
            // true only when the X pair was reversed, including startX equal to stopX; swaps made
            // by origin mirroring do not set it, and a vertical zoom always returns false.
            RectangleZoomDirection dir = this.GetValidZoomDirection();
            bool swapped = false;
            
            //default values
            int pxMinY = m_iMarginTop + 1;
            // These inset limits are used only by the final limit-inside-graph clamp, not by the
            // full-span fallbacks, which start at the bare margin.
            int pxMaxY = m_dxaRender.m_pxHeight - m_iMarginBottom - 1;
            int pxMinX = m_iMarginLeft + 1;
            int pxMaxX = m_dxaRender.m_pxWidth - m_iMarginRight - 1;

            // Stays null for a horizontal zoom and whenever no suitable Y axis is found, and the
            // segment clamp at the end only runs when it is set.
            AxisY foundAxisY = null;
            if (dir == RectangleZoomDirection.Both)
            {
                if (startX < stopX)
                {
                    iMinX = startX;
                    iMaxX = stopX;
                }
                else
                {
                    iMinX = stopX;
                    iMaxX = startX;
                    swapped = true;
                }

                if (stopY < startY)
                {
                    iMinY = stopY;
                    iMaxY = startY;
                }
                else
                {
                    iMinY = startY;
                    iMaxY = stopY;
                }

                // The both-directions branch reads LocalZoomPanOptions, while the single-direction
                // branches read the m_zoomPanOptions field.
                if (LocalZoomPanOptions.m_bRectangleZoomAboutOrigin)
                {
                    AxisX AxisTemp = FindXAxisForRectangleZoom();
                    if (AxisTemp != null)
                    {
                        // Origin mode ignores the start point and mirrors the stop point about the
                        // axis zoom origin. Example: origin pixel 200 and stopX 150 give 150..250;
                        // stopX 260 gives a mirror of 140, swapped to 140..260.
                        int rcCenterX = (int)AxisTemp.ValueToCoord(AxisTemp.m_dZoomOrigin, true);
                        iMinX = stopX;
                        int relMaxX = rcCenterX - iMinX;
                        iMaxX = rcCenterX + relMaxX;
                        if (iMaxX < iMinX)
                        {
                            int ncTemp = iMaxX;
                            iMaxX = iMinX;
                            iMinX = ncTemp;
                        }
                    }

                    // The Y axis is picked by the start row, so in segmented layouts a drag that
                    // ends in another segment still uses the segment where it began.
                    foundAxisY = FindYAxisForRectangleZoom(startY);
                    if (foundAxisY != null)
                    {
                        int rcCenterY = (int)foundAxisY.ValueToCoordInternal(foundAxisY.m_dZoomOrigin);
                        iMinY = stopY;
                        int relMaxY = rcCenterY - iMinY;
                        iMaxY = rcCenterY + relMaxY;
                        if (iMaxY < iMinY)
                        {
                            int ncTemp = iMaxY;
                            iMaxY = iMinY;
                            iMinY = ncTemp;
                        }
                    }
                    else
                    {
                        // Without a zoomable Y axis in origin mode the vertical span collapses to
                        // a single row.
                        iMaxY = iMinY;
                    }
                }
                else
                {
                    // Outside origin mode a missing zoomable axis widens that direction to the
                    // whole plot instead of collapsing it; the spans begin at the bare margin, one
                    // pixel left of or above the inset defaults.
                    if (FindXAxisForRectangleZoom() == null)
                    {
                        iMinX = m_iMarginLeft;
                        iMaxX = m_dxaRender.m_pxWidth - m_iMarginRight - 1;
                    }

                    foundAxisY = FindYAxisForRectangleZoom(startY);
                    if (foundAxisY == null)
                    {
                        iMinY = m_iMarginTop;
                        iMaxY = m_dxaRender.m_pxHeight - m_iMarginBottom - 1;
                    }
                }
            }
            else if (dir == RectangleZoomDirection.Horizontal)
            {
                //start and stop in X coordinate
                if (startX < stopX)
                {
                    // Same ordering as the both-directions case, with the swapped flag set when
                    // the drag ran right to left or did not move horizontally.
                    iMinX = startX;
                    iMaxX = stopX;
                }
                else
                {
                    iMinX = stopX;
                    iMaxX = startX;
                    swapped = true;
                }

                //calculate origin based zooming
                if (m_zoomPanOptions.m_bRectangleZoomAboutOrigin)
                {
                    AxisX AxisTemp = FindXAxisForRectangleZoom();
                    if (AxisTemp != null)
                    {
                        int rcCenterX = (int)AxisTemp.ValueToCoord(AxisTemp.m_dZoomOrigin, true);
                        iMinX = stopX;
                        int relMaxX = rcCenterX - iMinX;
                        iMaxX = rcCenterX + relMaxX;
                        if (iMaxX < iMinX)
                        {
                            int ncTemp = iMaxX;
                            iMaxX = iMinX;
                            iMinX = ncTemp;
                        }
                    }
                }

                //no Y direction, so fixed it to normal min / max.
                iMinY = m_iMarginTop;
                // A horizontal zoom fixes Y to the full plot height, from the top margin row down
                // to the row above the bottom margin.
                iMaxY = m_dxaRender.m_pxHeight - m_iMarginBottom - 1;
            }
            else
            {
                //start and stop in Y coordinate
                if (stopY < startY)
                {
                    iMinY = stopY;
                    iMaxY = startY;
                }
                else
                {
                    iMinY = startY;
                    iMaxY = stopY;
                }

                // A vertical zoom looks up the Y axis before branching, so both the origin and the
                // plain case can react to a missing axis.
                foundAxisY = FindYAxisForRectangleZoom(startY);

                //calculate origin based zooming
                if (m_zoomPanOptions.m_bRectangleZoomAboutOrigin)
                {
                    //zoom about Y-axis zoom origin or mouse down point.
                    if (foundAxisY != null)
                    {
                        // Mirrors the stop row about the Y zoom origin as the X case does.
                        // Example: origin row 300 and stopY 250 give 250..350.
                        int rcCenterY = (int)foundAxisY.ValueToCoordInternal(foundAxisY.m_dZoomOrigin);
                        iMinY = stopY;
                        int relMaxY = rcCenterY - iMinY;
                        iMaxY = rcCenterY + relMaxY;
                        if (iMaxY < iMinY)
                        {
                            int ncTemp = iMaxY;
                            iMaxY = iMinY;
                            iMinY = ncTemp;
                        }

                    }
                    else
                    {
                        iMaxY = iMinY;
                    }
                }
                else
                {
                    if (foundAxisY == null)
                    {
                        // Here a missing axis collapses Y even outside origin mode, unlike the
                        // both-directions case, which widens it to the full plot.
                        iMaxY = iMinY;
                    }
                }
                // X always covers the full plot width for a vertical zoom.
                iMinX = m_iMarginLeft;
                iMaxX = m_dxaRender.m_pxWidth - m_iMarginRight - 1;
            }

            //check for Y axis and segments
            if (m_axisLayout.m_YAxesLayout != YAxesLayout.Layered && foundAxisY != null)
            {
                //make sure values are not outside the active segment area.
                float segmentTop, segmentHeight;
                // Outside layered layout, Y is cut to the found axis's segment, truncating its
                // float bounds to whole pixels. m_axisLayout must be non-null when this runs.
                foundAxisY.GetGraphSegmentTopAndHeight(out segmentTop, out segmentHeight);

                if (iMinY < segmentTop)
                {
                    iMinY = (int)(segmentTop);
                }
                if (segmentTop + segmentHeight < iMaxY)
                {
                    iMaxY = (int)(segmentTop + segmentHeight);
                }
            }

            //check for zoom limit about grid (if coordinates are outside grid).
            if (m_zoomPanOptions.m_bRectangleZoomLimitInsideGraph)
            {
                // The graph limit runs after the segment clamp, so when enabled the final
                // rectangle lies within both the segment and the inset plot area.
                if (iMinX < pxMinX)
                    iMinX = pxMinX;
                if (pxMaxX < iMaxX)
                    iMaxX = pxMaxX;
                if (iMinY < pxMinY)
                    iMinY = pxMinY;
                if (pxMaxY < iMaxY)
                    iMaxY = pxMaxY;
            }

            return swapped;
        }


        /// <summary>
        /// Prefers the first visible zoom-enabled X axis; if none is visible it falls back to the
        /// first zoom-enabled one, and it returns null when no X axis allows zooming or the list is
        /// null.
        /// </summary>
        AxisX FindXAxisForRectangleZoom()
        {
            AxisX AxisTemp = null;

            //look if zooming can be applied to X axis
            foreach (var item in (m_listXAxes ?? new List<AxisX>()))
            {
                if (item.m_bZoomingEnabled == false)
                    continue;

                if (item.m_bVisible)
                {
                    return item;
                }

                //check if any axis was found that has zoom enabled
                if (AxisTemp == null)
                {
                    AxisTemp = item;
                }
            }
            return AxisTemp;
        }

        /// <summary>
        /// In layered layout this matches the X search, preferring a visible zoom-enabled axis.
        /// Otherwise visibility is ignored and the first zoom-enabled axis whose segment contains
        /// yCoordinate, bounds inclusive, is returned; if no segment contains it the result is
        /// null, since a fallback is only recorded in layered layout.
        /// </summary>
        private AxisY FindYAxisForRectangleZoom(int yCoordinate)
        {
            AxisY AxisTemp = null;

            //look if zooming can be applied to Y axis
            foreach (var item in (m_listYAxes ?? new List<AxisY>()))
            {
                if (item.m_bZoomingEnabled == false)
                    continue;

                if (m_axisLayout.m_YAxesLayout == YAxesLayout.Layered)
                {
                    if (item.m_bVisible)
                    {
                        return item;
                    }

                    //check if any axis was found that has zoom enabled
                    if (AxisTemp == null)
                    {
                        AxisTemp = item;
                    }
                }
                else
                {
                    //check if segment contains the coordinate
                    float segmentTop, segmentHeight;
                    item.GetGraphSegmentTopAndHeight(out segmentTop, out segmentHeight);
                    if (segmentTop <= yCoordinate && yCoordinate <= segmentTop + segmentHeight)
                    {
                        //ok segment found.
                        return item;
                    }
                }
            }
            return AxisTemp;
        }

        /// <summary>
        /// Reports whether at least one X or Y axis has zooming enabled; null lists count as empty,
        /// so a view without axes returns false and chart-wide wheel zoom is skipped.
        /// </summary>
        bool EnumSetUpZoomingAxis()
        {
            foreach (var itemX in (m_listXAxes ?? new List<AxisX>()))
            {
                if (itemX.m_bZoomingEnabled)
                {
                    return true;
                }
            }

            foreach (var itemY in (m_listYAxes ?? new List<AxisY>()))
            {
                if (itemY.m_bZoomingEnabled)
                {
                    return true;
                }
            }
            return false;
        }
        #endregion Zooming Logic


        #region HighlightingLogix

        private void ToggleHighlight(bool flags, SeriesBaseXY seriesBaseXY)
        {
            // Does nothing for a null series or when there are no legend boxes; otherwise the
            // series' legend box index must lie within the list.
            if (seriesBaseXY != null && m_listLegendBoxes != null && 0 < m_listLegendBoxes.Count)
            {
                LegendBoxXY legendBox = m_listLegendBoxes[seriesBaseXY.m_iLegendBoxIndex];
                legendBox.ToggleSeriesHighlight(flags, seriesBaseXY);
            }
        }
        #endregion HighlightingLogix


        /// <summary>
        /// Make sure the coordinates stay within XY graph grid.
        /// </summary>
        /// <param name="pxCoordX"></param>
        /// <param name="pxCoordY"></param>
        void CalculateCoordinatesInsideGraph(ref int pxCoordX, ref int pxCoordY, 
            out bool leftLimited, out bool rightLimited, out bool topLimited, out bool botLimited)
        {
            //Move mouse point to the edge of the allowed graph area
            leftLimited = rightLimited = topLimited = botLimited = false;

            // The allowed range runs from the first pixel inside the left and top margins to the
            // last pixel before the right and bottom margins. Example: width 600 with left margin
            // 40 and right margin 20 gives X 41..579. The max checks run after the min checks, so
            // if a tiny chart makes a range empty the max bound wins and both flags on that axis
            // are set.
            int coordMinX, coordMinY, coordMaxX, coordMaxY;

            coordMinX = m_iMarginLeft + 1;
            coordMinY = m_iMarginTop + 1;
            coordMaxX = m_dxaRender.m_pxWidth - m_iMarginRight;
            coordMaxY = m_dxaRender.m_pxHeight - m_iMarginBottom;

            if (pxCoordX < coordMinX)
            {
	            pxCoordX = coordMinX;
                leftLimited = true;
            }
            if (pxCoordY < coordMinY)
            {
	            pxCoordY = coordMinY;
                topLimited = true;
            }

            if (coordMaxX - 1 < pxCoordX)
            {
                pxCoordX = coordMaxX - 1;
                rightLimited = true;
            }
            if (coordMaxY - 1 < pxCoordY)
            {
                pxCoordY = coordMaxY - 1;
                botLimited = true;
            }
        }

        #region MouseMove

        /// <summary>
        /// Function helps to resolve which elements were highlighted by mouse and resets highlight of the old ones.
        /// </summary>
        void ResolveMousedObjectForHighlight(List<SeriesBaseXY> mouseOverSeries, Band band, SeriesBaseXY foundSeries, MouseItemBase.ObjectMouseState mouseStateSeries)
        {
            // The band becomes the active item when nothing is active, or while it is resizing or
            // capturing a drag. A series that was active before is added to the reset list so the
            // loop below returns it to idle. band is dereferenced, so it must not be null.
            if (m_activeMouseItem.Item == null || band.m_mouseState == MouseItemBase.ObjectMouseState.Resize || band.m_bCaptureDragging)
            {
                if (m_activeMouseItem.Item != band && m_activeMouseItem.Item is SeriesBaseXY)
                {
                    if (!mouseOverSeries.Contains(m_activeMouseItem.Item as SeriesBaseXY))
                    {
                        mouseOverSeries.Add(m_activeMouseItem.Item as SeriesBaseXY);
                    }
                }
                m_activeMouseItem.Item = band;
            }

            //Reset many to mouse idle
            foreach (var item in mouseOverSeries)
            {
                // Every listed series except the one the chart tracks as moused is set idle, and
                // any band among them drops its drag capture.
                if (item != m_MousedObject)
                {
                    ViewBase.SetMousedItemToIdle(item);
                    if (item is Band)
                        (item as Band).m_bCaptureDragging = false;
                }
            }

            //Reset one to mouse idle
            if (foundSeries != band)
            {
                // foundSeries is dereferenced whenever it is not the band, so it must be non-null
                // then. After it is set idle, a non-idle resolved state is replaced by the
                // caller's state, while an idle one is left as it is.
                if (foundSeries != m_MousedObject)
                {
                    ViewBase.SetMousedItemToIdle(foundSeries);

                    //return resolved mouse state or keep the old one if it was idle.
                    if (foundSeries.m_resolvedMouseState != MouseItemBase.ObjectMouseState.Idle)
                    {
                        foundSeries.m_resolvedMouseState = mouseStateSeries;
                    }
                }
            }
        }

        bool OnMouseMoveAxisY(MouseEventArgs ev, MouseEventType flags, bool ignoreMouseOnSeries)
        {
            // Returns false without a renderer. Otherwise the result is true when any Y axis ends
            // up non-idle or a drop target shows the hand cursor.
            if (m_dxaRender == null)
            {
                return false;
            }

            bool mouseActivated = false;

            bool showHand = false;
            bool bShowNoCursor = false;

            foreach (var itemY in (m_listYAxes ?? new List<AxisY>())) // Check Y-axes
            {
                // The axis already tracked as moused is skipped while idle; every other axis, and
                // that one once active, processes the move.
                if (m_MousedObject != itemY || itemY.m_mouseState != MouseItemBase.ObjectMouseState.Idle)
                {
                    itemY.ProcessMouseMove(ev, flags, MouseHitArea.All, true, ignoreMouseOnSeries, false);

                    // While a series is being dragged each axis acts as a drop target: a value
                    // axis that allows drops and is not the series' own Y axis asks for the hand
                    // cursor, anything else for the no-drop cursor. Once an axis becomes the
                    // active item, later axes no longer see the dragged series.
                    if (m_activeMouseItem.Item is SeriesBaseXY)
                    {
                        SeriesBaseXY seriesTemp = m_activeMouseItem.Item as SeriesBaseXY;
                        if (seriesTemp.m_mouseState == MouseItemBase.ObjectMouseState.Drag)
                        {
                            if (itemY.m_bAllowSeriesDragDrop && itemY.m_AxisType == AxisXYBase.type.Value)
                            {
                                if (itemY != seriesTemp.m_AxisY)
                                {
                                    showHand = true;
                                }
                                else
                                {
                                    bShowNoCursor = true;
                                }
                            }
                            else
                            {
                                bShowNoCursor = true;
                            }
                        }
                    }

                    if (itemY.m_mouseState != MouseItemBase.ObjectMouseState.Idle)
                    {
                        // Each non-idle axis overwrites the active item, so the last one in list
                        // order wins.
                        m_activeMouseItem.Item = itemY;

                        mouseActivated = true;

                        if ((itemY.m_mouseHighlight != MouseOverHighlight.None || itemY.m_mouseState == MouseItemBase.ObjectMouseState.Drag))
                        {
                            // Highlighting or dragging an axis forces the map, when there is one,
                            // to refresh.
                            if (m_map != null)
                            {
                                m_map.m_bForceRefresh = true;
                            }
                        }

                    }
                }
            }
            {
                if (showHand)
                {
                    // The hand cursor takes priority over the no-drop cursor and also counts as
                    // mouse activity.
                    SetProperMouseCursor(MouseCursors.Hand);
                    mouseActivated = true;
                }
                else if (bShowNoCursor)
                {
                    // With the no-drop flag set, the cursor depends on the active item: constant
                    // lines get the horizontal split cursor and bands their own cursor, both only
                    // while the pointer is over the render area.
                    int pxMouseCoordX = m_dxaRender.m_pxMouseCoordX, pxMouseCoordY = m_dxaRender.m_pxMouseCoordY;
                    //DX
                    if (m_activeMouseItem.Item is ConstantLine)
                    {
                        if (m_dxaRender.IsMouseOver(pxMouseCoordX, pxMouseCoordY))
                        {
                            SetProperMouseCursor(MouseCursors.HSplit);
                        }
                    }
                    //DX
                    else if (m_activeMouseItem.Item is Band)
                    {
                        //look if mouse is over it
                        if (m_dxaRender.IsMouseOver(pxMouseCoordX, pxMouseCoordY))
                        {
                            Band band = m_activeMouseItem.Item as Band;
                            band.SetProperCursor();
                        }
                    }
                    else
                    {
                        // Other dragged items get the no-drop cursor unless they are series that
                        // still allow dragging; this Y version skips the call when the no-drop
                        // cursor is already shown.
                        MouseItemBase item = m_activeMouseItem.Item as MouseItemBase;
                        if (item != null && item.m_mouseState == MouseItemBase.ObjectMouseState.Drag && m_dxaRender.Cursor != MouseCursors.No)
                        {
                            if (item is SeriesBaseXY)
                            {
                                var asd = item as SeriesBaseXY;
                                if (asd.m_bDisableDragging)
                                {
                                    SetProperMouseCursor(MouseCursors.No);
                                }
                            }
                            else
                            {
                                SetProperMouseCursor(MouseCursors.No);
                            }
                        }
                    }
                }

                return mouseActivated;
            }
        }

        bool OnMouseMoveAxisX(MouseEventArgs ev, MouseEventType flags, bool ignoreMouseOnSeries)
        {
            //DX
            if (m_dxaRender == null)
            {
                // Mirrors the Y-axis handler over the X axes and compares the dragged series with
                // its own X axis. Unlike the Y version, it sets the no-drop cursor from the WPF
                // Cursors class without first checking the current cursor.
                return false;
            }

            bool mouseActivated = false;

            bool showHand = false;
            bool bShowNoCursor = false;

            foreach (var itemX in (m_listXAxes ?? new List<AxisX>()))
            {
                // Same skip rule as for Y axes: an idle axis that is already the moused object is
                // not processed again.
                if (m_MousedObject != itemX || itemX.m_mouseState != MouseItemBase.ObjectMouseState.Idle)
                {
                    itemX.ProcessMouseMove(ev, flags, MouseHitArea.All, true, ignoreMouseOnSeries, false);

                    // Drop feedback is evaluated only while a dragged series is still the active
                    // item; the first non-idle X axis replaces it.
                    if (m_activeMouseItem.Item is SeriesBaseXY)
                    {
                        SeriesBaseXY seriesTemp = m_activeMouseItem.Item as SeriesBaseXY;
                        if (seriesTemp.m_mouseState == MouseItemBase.ObjectMouseState.Drag)
                        {
                            if (itemX.m_bAllowSeriesDragDrop && itemX.m_AxisType == AxisXYBase.type.Value)
                            {
                                if (itemX != seriesTemp.m_AxisX)
                                {
                                    showHand = true;
                                }
                                else
                                {
                                    bShowNoCursor = true;
                                }
                            }
                            else
                            {
                                bShowNoCursor = true;
                            }
                        }
                    }

                    if (itemX.m_mouseState != MouseItemBase.ObjectMouseState.Idle)
                    {
                        // As with Y axes, the last non-idle X axis in list order ends up as the
                        // active item.
                        m_activeMouseItem.Item = itemX;

                        mouseActivated = true;

                        //force map refresh if highlighting is enabled or in drag & drop mode
                        if (itemX.m_mouseHighlight != MouseOverHighlight.None || itemX.m_mouseState == MouseItemBase.ObjectMouseState.Drag)
                        {
                            if (m_map != null)
                            {
                                m_map.m_bForceRefresh = true;
                            }
                        }
                    }
                }
            }
            {
                // Hand cursor first; the no-drop handling below only runs when no X axis offered a
                // valid drop.
                if (showHand)
                {
                    SetProperMouseCursor(MouseCursors.Hand);
                    mouseActivated = true;
                }
                else if (bShowNoCursor)
                {
                    int pxMouseCoordX = m_dxaRender.m_pxMouseCoordX, pxMouseCoordY = m_dxaRender.m_pxMouseCoordY;
                    //DX
                    if (m_activeMouseItem.Item is ConstantLine)
                    {
                        if (m_dxaRender.IsMouseOver(pxMouseCoordX, pxMouseCoordY))
                        {
                            SetProperMouseCursor(MouseCursors.HSplit);
                        }
                    }
                    else if (m_activeMouseItem.Item is Band)
                    {
                        //look if mouse is over it
                        if (m_dxaRender.IsMouseOver(pxMouseCoordX, pxMouseCoordY))
                        {
                            Band band = m_activeMouseItem.Item as Band;
                            band.SetProperCursor();
                        }
                    }
                    else
                    {
                        MouseItemBase item = m_activeMouseItem.Item as MouseItemBase;
                        // Dragged series that allow dragging keep their cursor; any other dragged
                        // item gets the no-drop cursor.
                        if (item != null && item.m_mouseState == MouseItemBase.ObjectMouseState.Drag)
                        {
                            if (item is SeriesBaseXY)
                            {
                                var asd = item as SeriesBaseXY;
                                if (asd.m_bDisableDragging)
                                {
                                    SetProperMouseCursor(System.Windows.Input.Cursors.No);
                                }
                            }
                            else
                            {
                                SetProperMouseCursor(System.Windows.Input.Cursors.No);
                            }
                        }
                    }
                }
                return mouseActivated;
            }
        }
        #endregion MouseMove

        #region Mouse wheel

        /// <summary>
        /// Perform zooaming or zoom extending when mouse is wheeled.
        /// </summary>
        /// <param name="ev"></param>
        /// <param name="chart"></param>
        /// <returns></returns>
        internal override bool OnMouseWheel(MouseWheelEventArgs ev, LightningChart chart)
        {
            //DX
            if (m_dxaRender == null || m_zoomPanOptions == null)
            {
                // Both the renderer and the zoom-pan options are required; without them the wheel
                // is ignored.
                return false;
            }

            //get mouse pointer coordinates
            PointInt ptMouse = this.m_dxaRender.GetMouseCoordinates(ev, false).ConvertToPointInt();

            //perform mouse wheel actions for axes            
            if (this.m_zoomPanOptions.m_mouseWheelAction != AxisMouseWheelAction.Nothing)
            {
                // Pan and Zoom act only on the axis under the pointer and stop at the first match.
                // PanAll and ZoomAll act on every interactive axis that allows the operation once
                // the pointer is over any interactive axis of that orientation, and then continue
                // to the chart-wide handling below.
                bool pan = this.m_zoomPanOptions.m_mouseWheelAction == AxisMouseWheelAction.Pan;
                bool zoom = this.m_zoomPanOptions.m_mouseWheelAction == AxisMouseWheelAction.Zoom;
                bool panAny = (this.m_zoomPanOptions.m_mouseWheelAction == AxisMouseWheelAction.Pan || this.m_zoomPanOptions.m_mouseWheelAction == AxisMouseWheelAction.PanAll);
                bool zoomAny = (this.m_zoomPanOptions.m_mouseWheelAction == AxisMouseWheelAction.Zoom || this.m_zoomPanOptions.m_mouseWheelAction == AxisMouseWheelAction.ZoomAll);

                int pxMouseCoordX = ptMouse.X;
                int pxMouseCoordY = ptMouse.Y;

                // A positive delta counts as scrolling up; zero and negative deltas count as down.
                bool scrollUp = 0 < ev.Delta;

                //first check if mouse is over any axis and if yes, only do operations for them.
                bool anyMouseOver = false;
                foreach (AxisY axingAxis in (m_listYAxes ?? new List<AxisY>()))
                {
                    // This first scan only decides whether any interactive Y axis is under the
                    // pointer, which gates the All modes.
                    if (axingAxis.m_bMouseInteraction && axingAxis.IsMouseOverAxis(pxMouseCoordX, pxMouseCoordY))
                    {
                        anyMouseOver = true;
                        break;
                    }
                }
                // Y axes are handled before X axes, so in single-axis modes a Y axis under the
                // pointer takes precedence.
                foreach (AxisY axingAxis in (m_listYAxes ?? new List<AxisY>()))
                {
                    if (axingAxis.m_bMouseInteraction)
                    {
                        if (panAny && axingAxis.m_bPanningEnabled)
                        {
                            if ((pan && axingAxis.IsMouseOverAxis(pxMouseCoordX, pxMouseCoordY)) || (!pan && anyMouseOver))
                            {
                                ScrollAxis(scrollUp, axingAxis);
                                
                                // The panned or zoomed axis becomes the active mouse item, so in
                                // All modes the last affected axis stays active.
                                m_activeMouseItem.Item = axingAxis;

                                if (pan)
                                {
                                    return true;
                                }
                            }
                        }
                        else if (zoomAny && axingAxis.m_bZoomingEnabled)
                        {
                            if ((zoom && axingAxis.IsMouseOverAxis(pxMouseCoordX, pxMouseCoordY)) ||
                                (!zoom && anyMouseOver) )
                            {                                
                                float axisTop, axisHeight;
                                axingAxis.GetGraphSegmentTopAndHeight(out axisTop, out axisHeight);
                                // Y zoom passes both the pointer row and its value on the axis,
                                // measured within that axis's own segment.
                                double scaleCoordTarget = axingAxis.CoordToValue(pxMouseCoordY, axisTop, axisHeight);
                                ZoomAxisY(scrollUp, axingAxis, pxMouseCoordY, scaleCoordTarget, axisTop, axisHeight);
                                
                                m_activeMouseItem.Item = axingAxis;

                                if (zoom)
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }

                //first check if mouse is over any axis and if yes, only do operations for them.
                anyMouseOver = false;
                // The flag is reset so X axes are gated only by the pointer being over an X axis.
                foreach (AxisX axingAxis in (m_listXAxes ?? new List<AxisX>()))
                {
                    if (axingAxis.m_bMouseInteraction && axingAxis.IsMouseOverAxis(pxMouseCoordX, pxMouseCoordY))
                    {
                        anyMouseOver = true;
                        break;
                    }
                }
                foreach (AxisX axingAxis in (m_listXAxes ?? new List<AxisX>()))
                {
                    if (axingAxis.m_bMouseInteraction)
                    {
                        if (panAny && axingAxis.m_bPanningEnabled)
                        {
                            if ((pan && axingAxis.IsMouseOverAxis(pxMouseCoordX, pxMouseCoordY)) || (!pan && anyMouseOver))
                            {
                                ScrollAxis(scrollUp, axingAxis);
                                
                                m_activeMouseItem.Item = axingAxis;

                                if (pan)
                                {
                                    return true;
                                }
                            }
                        }
                        else if (zoomAny && axingAxis.m_bZoomingEnabled)
                        {
                            if ((zoom && axingAxis.IsMouseOverAxis(pxMouseCoordX, pxMouseCoordY)) ||
                                (!zoom && anyMouseOver))
                            {
                                // X zoom receives only the pointer column.
                                ZoomAxisX(scrollUp, axingAxis, pxMouseCoordX);
                                
                                m_activeMouseItem.Item = axingAxis;

                                if (zoom)
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
            }

            // Chart-wide wheel handling starts with the base view's handler and then refreshes the
            // modifier key state before reading it.
            base.OnMouseWheel(ev, chart);

            //get keyboard modifier
            var modifier = m_dxaRender.GetModifierKeys();
            UpdateModifierKeys(modifier);
            {
                // An active aspect ratio forces zoom in both directions below and overrides the
                // modifier keys.
                bool aspect = LocalZoomPanOptions.m_aspectRatio.m_aspectRatio != ViewAspectRatio.Off;

                //common logic for key wheel zooming for all AxingBase types

                //wheel zooming enabled
                bool wheelZoomShiftValid = m_zoomPanOptions.m_bShiftEnabled && (m_dxaRender.GetModifierKeys() & ModifierKeys.Shift) != 0;
                // Ctrl alone, when enabled, suppresses horizontal zoom, and Shift alone suppresses
                // vertical zoom; with both or neither held, the configured directions stay.
                bool wheelZoomCtrlValid = m_zoomPanOptions.m_bCtrlEnabled && (m_dxaRender.GetModifierKeys() & ModifierKeys.Control) != 0;
                // Chart-wide zoom also needs wheel zooming on, no interactive object held by the
                // renderer and a non-zero delta.
                if (m_zoomPanOptions.m_mouseWheelZooming != MouseWheelZooming.Off && m_dxaRender.m_dxaInteractiveObject == null && ev.Delta != 0)
                {
                    //look if horizontal zooming is valid
                    bool horzZoom = (aspect != true &&
                                    (m_zoomPanOptions.m_mouseWheelZooming == MouseWheelZooming.Horizontal ||
                                        m_zoomPanOptions.m_mouseWheelZooming == MouseWheelZooming.HorizontalAndVertical));
                    if (wheelZoomCtrlValid && wheelZoomShiftValid == false)
                    {
                        horzZoom = false;
                    }

                    //look if vertical zooming is valid
                    bool vertZoom = (aspect != true &&
                                    (m_zoomPanOptions.m_mouseWheelZooming == MouseWheelZooming.Vertical ||
                                        m_zoomPanOptions.m_mouseWheelZooming == MouseWheelZooming.HorizontalAndVertical));
                    if (wheelZoomCtrlValid == false && wheelZoomShiftValid)
                    {
                        vertZoom = false;
                    }

                    //zoom point
                    PointInt ptZoomingTarget = new PointInt(chart.m_pxMouseCoordX, chart.m_pxMouseCoordY);

                    //aspect ratio forces zooming in both directions
                    if (aspect == true)
                    {
                        horzZoom = true;
                        vertZoom = true;
                    }

                    //Requires at least one axes with zooming enabled.
                    if (EnumSetUpZoomingAxis())
                    {
                        // The zoom target comes from the chart's stored mouse coordinates, not
                        // from the point read from this event.
                        if (ev.Delta > 0)
                        {
                            // The zoom-in ratio is 1 plus the zoom factor times the delta over
                            // 1000, capped at 8. Example: factor 2 and delta 120 give 1.24; a very
                            // large delta is held at 8.
                            double dMousewheelZoomingRatio = 1 + m_zoomPanOptions.m_dZoomFactor * ev.Delta / 1000;
                            if (dMousewheelZoomingRatio > 8.0)
                            {
                                dMousewheelZoomingRatio = 8.0;
                            }

                            RectangleZoom(ptZoomingTarget, dMousewheelZoomingRatio, horzZoom, vertZoom, false, true);
                            ZoomPanState = ZoomPanStateType.ZoomMouseWheel;
                            // After a wheel zoom the state becomes ZoomMouseWheel and the method
                            // returns RCC rather than a literal.
                            return RCC;
                        }
                        else if (ev.Delta < 0)
                        {
                            // The zoom-out ratio subtracts the same amount and is floored at
                            // 0.125, which also keeps it positive for large factors. Example:
                            // factor 2 and delta -120 give 0.76; factor 10 and delta -240 give
                            // -1.4, raised to 0.125.
                            double dMousewheelZoomingRatio = 1 - m_zoomPanOptions.m_dZoomFactor * -ev.Delta / 1000;
                            if (dMousewheelZoomingRatio < 0.125)
                            {
                                dMousewheelZoomingRatio = 0.125;
                            }

                            RectangleZoom(ptZoomingTarget, dMousewheelZoomingRatio, horzZoom, vertZoom, false, true);
                            ZoomPanState = ZoomPanStateType.ZoomMouseWheel;
                            return RCC;
                        }
                    }
                }
            }
            // False is also returned after PanAll or ZoomAll axis actions when no chart-wide zoom
            // follows.
            return false;
        }
        #endregion Mouse wheel
    }
}
