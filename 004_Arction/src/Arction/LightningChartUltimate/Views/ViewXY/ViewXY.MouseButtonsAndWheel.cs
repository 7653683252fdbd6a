/*
 * Turns mouse input on the XY view into zoom, pan, cursor and hover state. MouseWheelScrolled
 * first offers a wheel step to Y axes and then X axes that are under the pointer: QDD pans, and
 * THD and SHD zoom. Otherwise it calls the base handler and then zooms around the pointer through
 * NID. KHD turns a drag rectangle into clamped pixel bounds, using LHD and MHD to pick the X and Y
 * axis involved. PHD and QHD pass button events to each axis and set the drag-and-drop cursor, and
 * UHD hit-tests map lines and regions. Most of these record the active or hovered item in
 * YKB.Item, and LRB reports whether the last wheel zoom left HOB at HI.A.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using Arction.LightningChartUltimate.Axes;
using Arction.LightningChartUltimate.TypeConverters;
using Arction.LightningChartUltimate.SeriesXY;
using Arction.LightningChartUltimate.Maps;
using Image = System.Drawing.Image;
using Region = Arction.LightningChartUltimate.Maps.Region;
using System.Drawing.Imaging;
using Arction.LightningChartUltimate.SeriesXYZ;
using Arction.LightUtils;
using Arction.LightningChartUltimate.Fills;
using Arction.LightningChartUltimate.Colormaps;
using Arction.LightningChartUltimate.LUT;
using Arction.LightningChartUltimate.Insight;
using Arction.LightningChartUltimate.Hittests;

namespace Arction.LightningChartUltimate.Views.ViewXY
{
    /// <summary>
    /// XY graph view. Allows super-fast data visualization in XY graph.
    /// </summary>
    public partial class ViewXY : ViewBase
    {
        /// <summary>
        /// Turns a rectangle-zoom drag from (startX, startY) to (endX, endY) into ordered pixel
        /// bounds for the current zoom direction. It returns true when the drag did not run left to
        /// right. With RectangleZoomAboutOrigin set, each span is mirrored around the pixel of the
        /// chosen axis's zoom origin, so only the drag end point matters. Afterwards the bounds are
        /// clipped to the Y axis segment in stacked layouts, and to the graph area if that option
        /// is on.
        /// </summary>
        private bool KHD(int startX, int endX, int startY, int endY, out int left, out int right, out int top, out int bottom)
        {
            // AID selects one of three branches below. Any value other than Both or Horizontal is
            // treated as vertical-only zooming.
            RectangleZoomDirection direction = AID();
            bool swapped = false;

            // Minimum allowed vertical zooming coordinate. This excludes top graph margin and part of graph border.
            int minY = (m_iMarginTop + 1);
            // Maximum allowed vertical zooming coordinate. This excludes bottom graph margin and part of graph border.
            int maxY = this.B.PM - (m_iMarginBottom) - 1;

            // Minimum allowed horizontal zooming coordinate. This excludes left graph margin and part of graph border.
            int minX = (m_iMarginLeft + 1);
            // Maximum allowed horizontal zooming coordinate. This excludes right graph margin and part of graph border.
            int maxX = this.B.QM - (m_iMarginRight) - 1;

            // Stays null unless a Y axis is looked up, and the stacked-segment clamp below runs
            // only when it is set. The horizontal-only branch never assigns it, so that branch is
            // never clipped to a segment.
            AxisY axisY = null;

            // In the Both direction, the X and Y pairs are ordered independently, so a drag toward
            // any corner gives the same rectangle.
            if (direction == RectangleZoomDirection.Both)
            {
                // Equal start and end X fall to the else branch, so a zero-width drag is also
                // reported as swapped.
                if (startX < endX)
                {
                    left = startX; right = endX;
                }
                else
                {
                    left = endX; right = startX;
                    swapped = true;
                }

                // The smaller screen Y becomes top, so dragging upward or downward gives the same
                // rectangle.
                if (endY < startY)
                {
                    top = endY; bottom = startY;
                }
                else
                {
                    top = startY; bottom = endY;
                }

                // Mirroring makes the rectangle symmetric about the zoom origin. The start point
                // is ignored, and the end point sets the distance from the origin.
                if (m_zoomPanOptions.m_bRectangleZoomAboutOrigin)
                {
                    AxisX axisX = LHD();
                    if (axisX != null)
                    {
                        // Example: an origin pixel of 300 and endX 420 give distance -120 and
                        // right 180. The swap then makes left 180 and right 420, a span centred on
                        // 300.
                        int origin = (int)axisX.ValueToCoord(axisX.m_dZoomOrigin);
                        left = endX;
                        int distance = origin - left;
                        right = origin + distance;
                        if (right < left)
                        {
                            int temp = right;
                            right = left;
                            left = temp;
                        }
                    }

                    // In the layered layout the y argument is not used by MHD. In stacked layouts
                    // this picks the zoom-enabled axis whose segment contains the drag start row.
                    axisY = MHD(startY);
                    if (axisY != null)
                    {
                        int origin = (int)axisY.ValueToCoord(axisY.m_dZoomOrigin);
                        top = endY;
                        int distance = origin - top;
                        bottom = origin + distance;
                        if (bottom < top)
                        {
                            int temp = bottom;
                            bottom = top;
                            top = temp;
                        }
                    }
                    else
                    {
                        // Without a zoomable Y axis the rectangle is given zero height at endY.
                        bottom = top;
                    }
                }
                else
                {
                    // Without a zoomable X axis the horizontal bounds become the full
                    // margin-to-margin span instead of the drag.
                    if (LHD() == null)
                    {
                        left = m_iMarginLeft;
                        right = this.B.QM - (m_iMarginRight) - 1;
                    }

                    // Without a matching Y axis the vertical bounds likewise widen to the full
                    // span between the top and bottom margins.
                    axisY = MHD(startY);
                    if (axisY == null)
                    {
                        top = m_iMarginTop;
                        bottom = this.B.PM - (m_iMarginBottom) - 1;
                    }
                }
            }
            else if (direction == RectangleZoomDirection.Horizontal)
            {
                if (startX < endX)
                {
                    left = startX; right = endX;
                }
                else
                {
                    left = endX; right = startX;
                    swapped = true;
                }

                if (m_zoomPanOptions.m_bRectangleZoomAboutOrigin)
                {
                    AxisX axisX = LHD();
                    if (axisX != null)
                    {
                        int origin = (int)axisX.ValueToCoord(axisX.m_dZoomOrigin);
                        left = endX;
                        int distance = origin - left;
                        right = origin + distance;
                        if (right < left)
                        {
                            int temp = right;
                            right = left;
                            left = temp;
                        }
                    }
                }

                // Horizontal-only zoom always spans the whole height between the margins, whatever
                // the vertical extent of the drag.
                top = m_iMarginTop;
                bottom = this.B.PM - (m_iMarginBottom) - 1;
            }
            else
            {
                if (endY < startY)
                {
                    top = endY; bottom = startY;
                }
                else
                {
                    top = startY; bottom = endY;
                }

                // The axis is looked up before the origin option is checked, so the
                // stacked-segment clamp at the end applies in both sub-cases.
                axisY = MHD(startY);
                if (m_zoomPanOptions.m_bRectangleZoomAboutOrigin)
                {
                    if (axisY != null)
                    {
                        int origin = (int)axisY.ValueToCoord(axisY.m_dZoomOrigin);
                        top = endY;
                        int distance = origin - top;
                        bottom = origin + distance;
                        if (bottom < top)
                        {
                            int temp = bottom;
                            bottom = top;
                            top = temp;
                        }
                    }
                    else
                    {
                        bottom = top;
                    }
                }
                else
                {
                    // Without a matching Y axis the vertical-only rectangle collapses to zero
                    // height.
                    if (axisY == null)
                    {
                        bottom = top;
                    }
                }

                // Vertical-only zoom always spans the full width between the margins.
                left = m_iMarginLeft;
                right = this.B.QM - (m_iMarginRight) - 1;
            }

            // Limit vertical zooming coordinates to Y axis segment for stacked Y axes layout!
            if (m_axisLayout.m_YAxesLayout != YAxesLayout.Layered && axisY != null)
            {
                float segmentTop;
                float segmentHeight;
                // Each stacked Y axis owns its own band of rows, so the rectangle is cut to that
                // band. Casting the float edges to int truncates them, which can move an edge by
                // up to one pixel.
                axisY.GetGraphSegmentTopAndHeight(out segmentTop, out segmentHeight);
                if (top < segmentTop)
                {
                    top = (int)segmentTop;
                }
                if (segmentTop + segmentHeight < bottom)
                {
                    bottom = (int)(segmentTop + segmentHeight);
                }
            }

            // Limit zooming rectangle inside graph if needed
            if (m_zoomPanOptions.m_bRectangleZoomLimitInsideGraph)
            {
                // This clamp runs last, so it also lifts the margin-based full spans set above
                // (for example left = m_iMarginLeft) to minX and minY, one pixel inside the
                // margins.
                if (left < minX)
                {
                    left = minX;
                }
                if (maxX < right)
                {
                    right = maxX;
                }
                if (top < minY)
                {
                    top = minY;
                }
                if (maxY < bottom)
                {
                    bottom = maxY;
                }
            }
            
            // Only horizontal order is reported. The vertical-only branch never sets swapped, so
            // it always returns false.
            return swapped;
        }


        /// <summary>
        /// Returns the first X axis, in list order, that has zooming enabled and is visible.
        /// Failing that it returns the first zoom-enabled axis, and it returns null when none
        /// allows zooming or the list is empty.
        /// </summary>
        private AxisX LHD()
        {
            AxisX firstZoomable = null;

            using (List<AxisX>.Enumerator enumerator = m_listXAxes.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    AxisX axis = enumerator.Current;
                    if (axis.m_bZoomingEnabled)
                    {
                        if (axis.m_bVisible)
                        {
                            // A visible zoom-enabled axis ends the search at once, even when a
                            // hidden zoom-enabled axis came earlier in the list.
                            return axis;
                        }
                        if (firstZoomable == null)
                        {
                            firstZoomable = axis;
                        }
                    }
                }
            }

            return firstZoomable;
        }
        /// <summary>
        /// Finds the Y axis that a zoom at row y acts on. In the layered layout y is ignored and
        /// the choice matches LHD: the first visible zoom-enabled axis, or else the first
        /// zoom-enabled one. In stacked layouts only a zoom-enabled axis whose segment contains y
        /// is returned. firstZoomable is never set there, so a row outside every segment gives
        /// null.
        /// </summary>
        private AxisY MHD(int y)
        {
            if (m_listYAxes == null)
            {
                // A null list returns null, which callers treat the same as no zoomable Y axis.
                return null; // Y axes not initialized upon some startup condition!
            }

            AxisY firstZoomable = null;
            float segmentTop;
            float segmentHeight;

            using (List<AxisY>.Enumerator enumerator = m_listYAxes.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    AxisY axis = enumerator.Current;
                    if (axis.m_bZoomingEnabled)
                    {
                        if (m_axisLayout.m_YAxesLayout == YAxesLayout.Layered)
                        {
                            if (axis.m_bVisible)
                            {
                                return axis;
                            }
                            if (firstZoomable == null)
                            {
                                firstZoomable = axis;
                            }
                        }
                        else
                        {
                            axis.GetGraphSegmentTopAndHeight(out segmentTop, out segmentHeight);
                            // Both segment edges are inclusive, so a row exactly on the border of
                            // two neighbouring segments goes to the axis that comes earlier in the
                            // list.
                            if (segmentTop <= y && y <= segmentTop + segmentHeight)
                            {
                                return axis;
                            }
                        }
                    }
                }
            }

            return firstZoomable;
        }

        /// <summary>
        /// Passes state and series on to the legend box's HAD. A null series is ignored.
        /// </summary>
        private void PDD(bool state, SeriesBaseXY series)
        {
            if (series != null)
            {
                m_legendBox.HAD(state, series);
            }
        }
        
        /// <summary>
        /// Clamps a point in place to the graph area, one pixel inside each margin, and reports
        /// which sides were hit. Example: with m_iMarginLeft 40, x = 10 becomes 41 and limitedLeft
        /// becomes true. All four flags are cleared first, so a point already inside comes back
        /// unchanged with every flag false.
        /// </summary>
        private void NHD(ref int x, ref int y, out bool limitedLeft, out bool limitedRight, out bool limitedTop, out bool limitedBottom)
        {
            limitedLeft = limitedRight = limitedTop = limitedBottom = false;
            if (x < (m_iMarginLeft + 1))
            {
                x = (m_iMarginLeft + 1);
                limitedLeft = true;
            }
            if (y < (m_iMarginTop + 1))
            {
                y = (m_iMarginTop + 1);
                limitedTop = true;
            }
            // right - 1 and bottom - 1 equal maxX and maxY in KHD, so clamped points and zoom
            // rectangles share the same limits.
            int right = this.B.QM - (m_iMarginRight);
            int bottom = this.B.PM - (m_iMarginBottom);
            if ((right - 1) < x)
            {
                x = right - 1;
                limitedRight = true;
            }
            if ((bottom - 1) < y)
            {
                y = bottom - 1;
                limitedBottom = true;
            }
        }

        /// <summary>
        /// Makes band the current item in YKB.Item when nothing is current, or when the band is
        /// resizing or has ACB set. It then resets each listed series except ZKB to idle and clears
        /// ACB on listed bands. Finally it handles series separately, setting it to mouseState only
        /// when resetting it did not leave its F at Idle.
        /// </summary>
        private void OHD(List<SeriesBaseXY> seriesList, Band band, SeriesBaseXY series, MouseItemBase.ObjectMouseState mouseState)
        {
            if (YKB.Item == null || ((band.C == MouseItemBase.ObjectMouseState.Resize || band.ACB)))
            {
                // The series that was current is added to the list, unless already present, so
                // that the reset loop below also puts it back to idle once the band takes over.
                if (YKB.Item != band && YKB.Item is SeriesBaseXY && !seriesList.Contains(YKB.Item as SeriesBaseXY))
                {
                    seriesList.Add(YKB.Item as SeriesBaseXY);
                }
                YKB.Item = band;
            }

            using (List<SeriesBaseXY>.Enumerator enumerator = seriesList.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    SeriesBaseXY item = enumerator.Current;
                    // ZKB is skipped, so that item keeps its mouse state through this reset.
                    if (item != ZKB)
                    {
                        SetMousedItemToIdle(item);
                        if (item is Band)
                        {
                            (item as Band).ACB = false;
                        }
                    }
                }
            }
            // series is left alone when it is the band itself or ZKB. Otherwise it is reset first,
            // and mouseState is applied only if its F is still not Idle after the reset.
            if (series != band && series != ZKB)
            {
                SetMousedItemToIdle(series);
                if (series.F != MouseItemBase.ObjectMouseState.Idle)
                {
                    series.F = mouseState;
                }
            }
        }

        /// <summary>
        /// Passes a mouse event to each Y axis, records the last axis that ends up non-idle as the
        /// current item, and settles the cursor for a series being dragged onto an axis. Returns
        /// true when any axis became non-idle or a drop is allowed, and false when B is null.
        /// </summary>
        private bool PHD(MouseEventArgs e, MouseEventType eventType, bool flag)
        {
            if (this.B == null)
            {
                return false;
            }

            // dropAllowed and dropDenied collect the drop test over all axes. A single accepting
            // axis is enough to show the drop cursor below.
            bool handled = false;

            bool dropAllowed = false;
            bool dropDenied = false;
   
            using (List<AxisY>.Enumerator enumerator = m_listYAxes.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    AxisY axis = enumerator.Current;
                    // The only axis skipped is ZKB while its C is Idle. Every other axis receives
                    // the event through BQB.
                    if (ZKB != axis || axis.C != MouseItemBase.ObjectMouseState.Idle)
                    {
                        axis.BQB(e, eventType, global::A.FC.C, true, flag);

                        if (YKB.Item is SeriesBaseXY)
                        {
                            SeriesBaseXY series = YKB.Item as SeriesBaseXY;
                            if (series.C == MouseItemBase.ObjectMouseState.Drag)
                            {
                                // A drop onto this axis is accepted only if the axis allows series
                                // drag-drop, its QH is AxisXYBase.h.B, and it is not the series'
                                // own DB axis.
                                if (axis.m_bAllowSeriesDragDrop && axis.QH == AxisXYBase.h.B && axis != series.DB)
                                {
                                    dropAllowed = true;
                                }
                                else
                                {
                                    dropDenied = true;
                                }
                            }
                        }

                        // The loop keeps running after a match, so when several axes are non-idle,
                        // the last one in the list ends up in YKB.Item.
                        if (axis.C != MouseItemBase.ObjectMouseState.Idle)
                        {
                            YKB.Item = axis;
                            handled = true;

                            if (axis.UG != Arction.LightningChartUltimate.Axes.AxisScrollBar.Style.Off || axis.C == MouseItemBase.ObjectMouseState.Drag)
                            {
                                // Gets rid of problems with axis scroll bars and mouse events when the Map is also in use. Basically shuts down mouse events from Map to allow the scrollbar to work.
                                if (m_map != null)
                                {
                                    m_map.TS = true;
                                }
                            }
                        }
                    }
                }
            }

            int mouseX;
            int mouseY;

            // An allowed drop outranks denials from other axes. The Hand cursor is passed to KRB
            // and the event counts as handled.
            if (dropAllowed)
            {
                KRB(MouseCursors.Hand);
                handled = true;
            }
            else if (dropDenied)
            {
                // A denied drop only adjusts the cursor and leaves handled as the loop set it. The
                // coordinates tested come from B.QN and B.RN.
                mouseX = this.B.QN;
                mouseY = this.B.RN;

                // Constant lines get the HSplit cursor, and bands pick their own cursor, each only
                // while B.IsMouseOver is true for those coordinates.
                if (YKB.Item is ConstantLine)
                {
                    if (this.B.IsMouseOver(mouseX, mouseY))
                    {
                        KRB(MouseCursors.HSplit);
                    }
                }
                else if (YKB.Item is Band)
                {
                    if (this.B.IsMouseOver(mouseX, mouseY))
                    {
                        Band band = YKB.Item as Band;
                        band.SetProperCursor();
                    }
                }
                else
                {
                    // Any other dragged item gets the No cursor, except a series whose dragging is
                    // not disabled, which keeps its cursor. Comparing with B.Cursor first avoids
                    // setting No when it is already shown.
                    MouseItemBase item = YKB.Item as MouseItemBase;
                    if (item != null && item.C == MouseItemBase.ObjectMouseState.Drag && this.B.Cursor != MouseCursors.No)
                    {
                        if (item is SeriesBaseXY)
                        {
                            if ((item as SeriesBaseXY).m_bDisableDragging)
                            {
                                KRB(MouseCursors.No);
                            }
                        }
                        else
                        {
                            KRB(MouseCursors.No);
                        }
                    }
                }
            }

            return handled;
        }
    
        /// <summary>
        /// Runs the same pass as PHD over the X axes. The drop test compares against the series' CB
        /// instead of DB. In the denied branch, the No cursor is set without first comparing
        /// B.Cursor, and Cursors.No is the value passed.
        /// </summary>
        private bool QHD(MouseEventArgs e, MouseEventType eventType, bool flag)
        {
            if (this.B == null)
            {
                return false;
            }

            bool handled = false;

            bool dropAllowed = false;
            bool dropDenied = false;

            using (List<AxisX>.Enumerator enumerator = m_listXAxes.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    AxisX axis = enumerator.Current;
                    if (ZKB != axis || axis.C != MouseItemBase.ObjectMouseState.Idle)
                    {
                        axis.BQB(e, eventType, global::A.FC.C, true, flag);

                        if (YKB.Item is SeriesBaseXY)
                        {
                            SeriesBaseXY series = YKB.Item as SeriesBaseXY;
                            if (series.C == MouseItemBase.ObjectMouseState.Drag)
                            {
                                // Accepts a drop only on an X axis that allows series drag-drop,
                                // has QH equal to AxisXYBase.h.B, and is not the series' own CB
                                // axis.
                                if (axis.m_bAllowSeriesDragDrop && axis.QH == AxisXYBase.h.B && axis != series.CB)
                                {
                                    dropAllowed = true;
                                }
                                else
                                {
                                    dropDenied = true;
                                }
                            }
                        }

                        if (axis.C != MouseItemBase.ObjectMouseState.Idle)
                        {
                            // As with the Y axes, the last non-idle X axis in the list becomes the
                            // current item.
                            YKB.Item = axis;
                            handled = true;

                            if (axis.UG != Arction.LightningChartUltimate.Axes.AxisScrollBar.Style.Off || axis.C == MouseItemBase.ObjectMouseState.Drag)
                            {
                                // Gets rid of problems with axis scroll bars and mouse events when the Map is also in use. Basically shuts down mouse events from Map to allow the scrollbar to work.
                                if (m_map != null)
                                {
                                    m_map.TS = true;
                                }
                            }
                        }
                    }
                }
            }

            int mouseX;
            int mouseY;

            if (dropAllowed)
            {
                KRB(MouseCursors.Hand);
                handled = true;
            }
            else if (dropDenied)
            {
                mouseX = this.B.QN;
                mouseY = this.B.RN;

                if (YKB.Item is ConstantLine)
                {
                    if (this.B.IsMouseOver(mouseX, mouseY))
                    {
                        KRB(MouseCursors.HSplit);
                    }
                }
                else if (YKB.Item is Band)
                {
                    if (this.B.IsMouseOver(mouseX, mouseY))
                    {
                        Band band = YKB.Item as Band;
                        band.SetProperCursor();
                    }
                }
                else
                {
                    MouseItemBase item = YKB.Item as MouseItemBase;
                    if (item != null && item.C == MouseItemBase.ObjectMouseState.Drag)
                    {
                        if (item is SeriesBaseXY)
                        {
                            if ((item as SeriesBaseXY).m_bDisableDragging)
                            {
                                KRB(Cursors.No);
                            }
                        }
                        else
                        {
                            KRB(Cursors.No);
                        }
                    }
                }
            }

            return handled;
        }




        // Handles mouse scroll wheel events for zooming and panning of X and Y axes.
        /// <summary>
        /// Handles mouse wheel events.
        /// </summary>
        /// <param name="eventArguments">Mouse event arguments.</param>
        /// <param name="chart">Chart that received the event.</param>
        /// <returns>True if the event was handled.</returns>
        public override bool MouseWheelScrolled(MouseEventArgs eventArguments, LightningChartUltimate chart)
        {
            // If parameters NULL, do nothing
            if (B == null || m_zoomPanOptions == null)
            {
                return false;
            }

            //Set behavior in cases where both can be selected.
            bool bMouseWheelPan = m_zoomPanOptions.m_mouseWheelAction == AxisMouseWheelAction.Pan;
            bool bMouseWheelZoom = m_zoomPanOptions.m_mouseWheelAction == AxisMouseWheelAction.Zoom;
            // Pan mode acts only on the axis under the pointer, while PanAll acts on every
            // panning-enabled interactive axis once any axis in that list contains the point. The
            // Zoom and ZoomAll flags split the same way. These two Off-named flags are true for
            // both members of each pair.
            bool bMouseWheelPanOff = m_zoomPanOptions.m_mouseWheelAction == AxisMouseWheelAction.Pan || m_zoomPanOptions.m_mouseWheelAction == AxisMouseWheelAction.PanAll;
            bool bMouseWheelZoomOff = m_zoomPanOptions.m_mouseWheelAction == AxisMouseWheelAction.Zoom || m_zoomPanOptions.m_mouseWheelAction == AxisMouseWheelAction.ZoomAll;

            // Pan and Zoom axes
            if (m_zoomPanOptions.m_mouseWheelAction != AxisMouseWheelAction.Off)
            {
                // The event position is mapped through B.OBC. These x and y are used for the
                // per-axis steps, while the later wheel zoom takes its point from chart.QN and
                // chart.RN.
                PointInt mapped = B.OBC(eventArguments);
                int x = mapped.X;
                int y = mapped.Y;
                // A Delta of exactly zero gives up = false, so QDD, THD and SHD treat it as a
                // downward step.
                bool up = eventArguments.Delta > 0;

                // Find out if any Y axis accept our command
                bool insideY = false;
                // insideY becomes true when at least one interactive Y axis reports PQB true for
                // the point. The All modes use it to act on every axis once the pointer is over
                // any one of them.
                if (m_listYAxes != null)
                {
                    foreach (AxisY axis in m_listYAxes)
                    {
                        if (axis.m_bMouseInteraction)
                        {
                            // Screen is in an axis
                            if (axis.PQB(x, y))
                            {
                                insideY = true;
                                break;
                            }
                        }
                    }
                    // Pan or zoom the axes that accept the mouse wheel action
                    foreach (AxisY axis in m_listYAxes)
                    {
                        // In Pan or Zoom mode, the first axis that matches is handled and the
                        // method returns. In PanAll or ZoomAll, every matching axis is handled,
                        // and YKB.Item ends up holding the last one.
                        if (axis.m_bMouseInteraction)
                        {
                            // Panning actions
                            if (bMouseWheelPanOff && axis.m_bPanningEnabled)
                            {
                                if ((bMouseWheelPan && axis.PQB(x, y)) || (!bMouseWheelPan && insideY))
                                {
                                    // QDD shifts the range by one percent of its span, keeping the
                                    // span.
                                    QDD(up, axis);
                                    YKB.Item = axis;

                                    // Stop here, if only this axis gets zoomed/panned.
                                    if (bMouseWheelPan)
                                    {
                                        // A single-axis mode stops after the first handled axis,
                                        // skipping the X axes, the base handler and the wheel zoom
                                        // below.
                                        return true;
                                    }
                                }
                            }
                            // Zooming actions
                            else if (bMouseWheelZoomOff && axis.m_bZoomingEnabled)
                            {
                                if ((bMouseWheelZoom && axis.PQB(x, y)) || (!bMouseWheelZoom && insideY))
                                {
                                    float graphTop;
                                    float graphHeight;
                                    // The anchor is the value LXB returns for row y inside this
                                    // axis's own segment, so each stacked axis zooms around the
                                    // pointer in its own scale.
                                    axis.GetGraphSegmentTopAndHeight(out graphTop, out graphHeight);

                                    double val = axis.LXB(y, graphTop, graphHeight);

                                    THD(up, axis, y, val, graphTop, graphHeight);
                                    YKB.Item = axis;

                                    // Stop here, if only this axis gets zoomed/panned.
                                    if (bMouseWheelZoom)
                                    {
                                        return true;
                                    }
                                }
                            }
                        }
                    }
                }

                // Find out if any X axis accept our command
                bool insideX = false;
                // X axes are reached only when no Y axis returned early. In the All modes, Y and X
                // axes can therefore both act on one wheel step.
                if (m_listXAxes != null)
                {
                    foreach (AxisX axis in m_listXAxes)
                    {
                        if (axis.m_bMouseInteraction)
                        {
                            // Screen is in an axis
                            if (axis.PQB(x, y))
                            {
                                insideX = true;
                                break;
                            }
                        }
                    }

                    // Pan or zoom the axes that accept the mouse wheel action
                    foreach (AxisX axis in m_listXAxes)
                    {
                        if (axis.m_bMouseInteraction)
                        {
                            // Panning actions
                            if (bMouseWheelPanOff && axis.m_bPanningEnabled)
                            {
                                if ((bMouseWheelPan && axis.PQB(x, y)) || (!bMouseWheelPan && insideX))
                                {
                                    QDD(up, axis);
                                    YKB.Item = axis;

                                    // Stop here, if only this axis gets zoomed/panned.
                                    if (bMouseWheelPan)
                                    {
                                        return true;
                                    }
                                }
                            }
                            // Zooming actions
                            else if (bMouseWheelZoomOff && axis.m_bZoomingEnabled)
                            {
                                if ((bMouseWheelZoom && axis.PQB(x, y)) || (!bMouseWheelZoom && insideX))

                                {
                                    double xV;
                                    // The anchor value under pixel x is passed to SHD, which
                                    // spreads the new range across the full width between the left
                                    // and right margins.
                                    axis.CoordToValue(x, out xV, true);
                                    SHD(up, axis, x, xV);
                                    YKB.Item = axis;

                                    // Stop here, if only this axis gets zoomed/panned.
                                    if (bMouseWheelZoom)
                                    {
                                        return true;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Let the base class do the rest
            base.MouseWheelScrolled(eventArguments, chart);

            #region ZoomPan

            // Mouse wheel zooming, direction controlled by Shift and Ctrl keys

            double dZoom = m_zoomPanOptions.m_dZoomFactor; // Relative zoom value
            // The raw Delta scales the zoom step. A standard Windows wheel notch reports 120, and
            // larger values come from fast or high-resolution wheels.
            int delta = eventArguments.Delta; // Control value

            Keys keys = B.GCC();

            FHD(keys);

            // Get zoom control settings ------------
            bool verticalDirectionSupported = !(m_zoomPanOptions.m_aspectRatio.m_aspectRatio == ViewAspectRatio.Off);
            // Each flag needs both its option enabled and the modifier currently pressed, read
            // again through B.GCC.
            bool shiftEnabled = m_zoomPanOptions.m_bShiftEnabled && (B.GCC() & Keys.Shift) != 0;
            bool ctrlEnabled = m_zoomPanOptions.m_bCtrlEnabled && (B.GCC() & Keys.Control) != 0;

            // Zooming horizontal or vertical direction?
            if (m_zoomPanOptions.m_mouseWheelZooming != MouseWheelZooming.Off && B.HN == null)
            {
                // Only reached when wheel zooming is not Off and B.HN is null. A Delta of zero
                // skips zooming entirely.
                if (delta != 0)
                { // No movement, no zooming...
                    // These option-based flags only matter with the aspect ratio Off, because any
                    // other setting forces both directions on below.
                    bool horizontal = !verticalDirectionSupported && (m_zoomPanOptions.m_mouseWheelZooming == MouseWheelZooming.Horizontal || m_zoomPanOptions.m_mouseWheelZooming == MouseWheelZooming.HorizontalAndVertical);
                    // Ctrl down and shift not down should not zoom horizontal, if Ctrl based zooming selected
                    if (ctrlEnabled && !shiftEnabled) { horizontal = false; }

                    bool vertical = !verticalDirectionSupported && (m_zoomPanOptions.m_mouseWheelZooming == MouseWheelZooming.Vertical || m_zoomPanOptions.m_mouseWheelZooming == MouseWheelZooming.HorizontalAndVertical);
                    // Shift down should not zoom vertical, if Ctrl based zooming selected
                    if (shiftEnabled && !ctrlEnabled)
                    {
                        vertical = false;
                    }

                    // The zoom centre comes from chart.QN and chart.RN, not from the mapped point
                    // used for the per-axis steps above.
                    PointInt p = new PointInt(chart.QN, chart.RN);
                    if (verticalDirectionSupported)
                    { // aspect ratio is set
                        // With an aspect ratio set, zooming always acts in both directions,
                        // overriding the Shift and Ctrl choices made above.
                        horizontal = true;
                        vertical = true;
                    }
                    // RHD lets the zoom run only when at least one X or Y axis has zooming
                    // enabled.
                    if (RHD())
                    {
                        // Zoom up...
                        if (delta > 0)
                        {
                            // Example: with m_dZoomFactor 2 and one notch of 120, dZ = 1 +
                            // 2*120/1000 = 1.24. A Delta of 4000 would give 9, which the cap
                            // lowers to 8.
                            double dZ = 1.0 + dZoom * delta / 1000.0;
                            if (dZ > 8)
                            {
                                dZ = 8.0;
                            }
                            NID(p, 
                                dZ, // Max 8 times zoom
                                horizontal, vertical, false, true);
                            // HOB is set to HI.A, so LRB reports false after a wheel zoom. POB is
                            // returned as the result.
                            HOB = HI.A;
                            return POB;
                        }
                        // Zoom down...
                        if (delta < 0)
                        {
                            // Example: factor 2 and Delta -120 give dZ = 1 - 0.24 = 0.76. A Delta
                            // of -500 would give 0, which the floor raises to 0.2.
                            double dZ = 1.0 - dZoom * (-delta) / 1000.0;
                            if (dZ < 0.2)
                            {
                                dZ = 0.2;  // Min 1/5 times zoom
                            }

                            NID(p, dZ, horizontal, vertical, false, true);
                            HOB = HI.A;
                            return POB;
                        }
                    }
                }
            }

            #endregion

            // Reached when wheel zooming is off, B.HN is set, Delta is zero, or no axis allows
            // zooming.
            return false;
        }

        /// <summary>
        /// Returns true as soon as any X axis, and then any Y axis, has zooming enabled. Returns
        /// false when neither list has one, including when both are empty.
        /// </summary>
        private bool RHD()
        {
            using (List<AxisX>.Enumerator enumerator = m_listXAxes.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    AxisX axis = enumerator.Current;
                    if (axis.m_bZoomingEnabled)
                    {
                        return true;
                    }
                }
            }

            using (List<AxisY>.Enumerator enumerator = m_listYAxes.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    AxisY axis = enumerator.Current;
                    if (axis.m_bZoomingEnabled)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Pans an axis by one percent of its current span without changing the span. up moves the
        /// range toward smaller values. Example: range 0..200 scrolled up becomes -2..198, and
        /// scrolled down becomes 2..202.
        /// </summary>
        private void QDD(bool up, AxisBase axis)
        {
            // Panning direction
            int dChange = up ? -1 : 1;

            // Get current interval
            double dInterval = axis.m_dMaximum - axis.m_dMinimum;
            // Change the axis to panning interval of 1 %
            double dNewMin = axis.m_dMinimum + dChange * dInterval / 100.0;
            // The bounds are captured before SetRange so that QUB receives the previous minimum
            // and maximum together with the new state.
            double tmpold = axis.m_dMinimum;
            double tmpold2 = axis.m_dMaximum;
            axis.SetRange(dNewMin, dNewMin + dInterval);
            axis.QUB(tmpold, tmpold2);
        }

        /// <summary>
        /// Zooms an X axis around pixel coord so that the value under it keeps its pixel. In the
        /// branch the code marks linear, the span is divided by the zoom factor for up and
        /// multiplied otherwise. It is then split around the anchor in the ratio of the pixel
        /// distances to the left and right margins. The value argument is not read; the anchor is
        /// recomputed from coord.
        /// </summary>
        private void SHD(bool up, AxisX axis, int coord, double value)
        {
            double dZoom = m_zoomPanOptions.m_dZoomFactor; // Relative zoom value
            if (axis.m_scaleType == global::A.OC.A)
            { // linear
                double dMouseValue = 0;
                axis.CoordToValue(coord, out dMouseValue, true);
                double dOldRange = axis.m_dMaximum - axis.m_dMinimum;
                // Example: range 0..100, m_iMarginLeft 0, right 400, coord 100, factor 2, up. The
                // anchor is 25 and the new span is 50, giving min = 25 - 50*100/400 = 12.5 and max
                // = 25 + 50*300/400 = 62.5.
                double dNewRange = (up) ? dOldRange / dZoom : dZoom * dOldRange;
                int right = this.B.QM - m_iMarginRight;
                int i1 = coord - m_iMarginLeft;
                int i2 = right - coord;
                if (!axis.m_bReversed)
                {
                    axis.SetRange(dMouseValue - dNewRange * i1 / (right - m_iMarginLeft),
                        dMouseValue + dNewRange * i2 / (right - m_iMarginLeft));
                }
                else
                {
                    // For a reversed axis, the left and right pixel distances swap roles in the
                    // split.
                    axis.SetRange(dMouseValue - dNewRange * i2 / (right - m_iMarginLeft),
                        dMouseValue + dNewRange * i1 / (right - m_iMarginLeft));
                }
            }
            else
            {
                // For other scales, the pixel distances to the margins are scaled instead, and the
                // stretched pixel positions are turned back into values with CoordToValue. This
                // keeps the anchor pixel fixed under the nonlinear mapping. The int casts drop
                // fractions of a pixel, and zooming out reaches pixels beyond the margins.
                double dMouseValue = 0;
                axis.CoordToValue(coord, out dMouseValue, true);
                int right = this.B.QM - m_iMarginRight;
                int i1 = coord - m_iMarginLeft;
                int i2 = right - coord;
                double dZoomUsed = (up) ? 1.0 / dZoom : dZoom;
                double i1Value = dZoomUsed * i1;
                double i2Value = dZoomUsed * i2;
                double preZoomMin = 0;
                axis.CoordToValue(coord - (int)i1Value, out preZoomMin, false);
                double preZoomMax = 0;
                axis.CoordToValue(coord + (int)i2Value, out preZoomMax, false);

                // For a reversed axis the two converted bounds are passed to SetRange in the
                // opposite order.
                if (axis.m_bReversed)
                { // reverse scale case
                    axis.SetRange(preZoomMax, preZoomMin);
                }
                else
                {
                    axis.SetRange(preZoomMin, preZoomMax);
                }
            }
        }

        /// <summary>
        /// Y-axis counterpart of SHD, working inside the segment from graphTop to graphTop +
        /// graphHeight, with value as the anchor the caller computed for coord. Screen rows grow
        /// downward, so the distance to the segment bottom sets how far the range extends below the
        /// anchor, and the distance to the top sets how far it extends above.
        /// </summary>
        private void THD(bool up, AxisY axis, float coord, double value, float graphTop, float graphHeight)
        {
            double dZoom = m_zoomPanOptions.m_dZoomFactor; // Relative zoom value

            // Example, linear and not reversed: segment top 0, height 200, coord 50, range 0..100,
            // so the anchor is 75; factor 2, up. The new span is 50, giving min = 75 - 50*150/200
            // = 37.5 and max = 75 + 50*50/200 = 87.5.
            double dTopDist = coord - graphTop;
            double dBottomDist = graphTop + graphHeight - coord;

            if (axis.m_scaleType == global::A.OC.A)
            { // linear
                double dOldRange = axis.m_dMaximum - axis.m_dMinimum;
                double dNewRange = (up) ? dOldRange / dZoom : dZoom * dOldRange;
                if (!axis.m_bReversed)
                {
                    axis.SetRange(value - dNewRange * dBottomDist / graphHeight,
                        value + dNewRange * dTopDist / graphHeight);
                }
                else
                {
                    // For a reversed axis, the top and bottom distances swap roles in the split.
                    axis.SetRange(value - dNewRange * dTopDist / graphHeight,
                        value + dNewRange * dBottomDist / graphHeight);
                }
            }
            else
            {
                // Scales the row distances and converts the resulting rows back to values with
                // LXB. The row above the anchor gives the maximum. Unlike SHD, these float rows
                // are not truncated to whole pixels.
                double dZoomUsed = (up) ? 1.0 / dZoom : dZoom;
                double i1Value = dZoomUsed * dTopDist;
                double i2Value = dZoomUsed * dBottomDist;
                double preZoomMax = axis.LXB((float)(coord - i1Value), graphTop, graphHeight);
                double preZoomMin = axis.LXB((float)(coord + i2Value), graphTop, graphHeight);

                if (axis.m_bReversed)
                { // reverse scale case
                    axis.SetRange(preZoomMax, preZoomMin);
                }
                else
                {
                    axis.SetRange(preZoomMin, preZoomMax);
                }
            }
        }


        /// <summary>
        /// Hit-tests the map at B.QN, B.RN. On a hit it sets the hovered map item, its layer, and
        /// the fill and line flags, stores the item in YKB.Item and returns true. On a miss it
        /// returns true only if a previously hovered item was cleared.
        /// </summary>
        private bool UHD(MouseEventArgs e)
        {
            if (B == null || m_map == null)
            {
                return false;
            }

            // The previous item is kept to detect a change at the end. AT is cleared before the
            // interaction and bounds checks, so those early returns also leave it null.
            MapItem previousItem = m_map.AT;
            m_map.AT = null;

            // get mouse coords
            int x = B.QN;
            int y = B.RN;

            int minMargin = m_iMarginLeft;
            int maxMargin = B.QM - (m_iMarginRight);
            int minTopMargin = m_iMarginTop;
            int maxBottomMargin = B.PM - (m_iMarginBottom);

            if (!m_map.m_bMouseInteraction)
            {
                return false;
            }

            // These bounds include the margin pixels themselves, one pixel wider on each side than
            // the clamp in NHD.
            if (x < minMargin || maxMargin < x || y < minTopMargin || maxBottomMargin < y)
            { // Return, if mouse not inside graphing area
                return false;
            }

            // HPB holds region arrays and IPB holds line arrays, both indexed by layer k. HPB's
            // length bounds the loop, so IPB is indexed with the same k values.
            if (m_map.m_mapType != Map.MapType.Off && HPB != null)
            {
                // Check the lines first, then the regions
                float x1 = x;
                float y1 = y;
                for (int k = 0; k < HPB.Length; k++)
                {
                    // Within each layer, lines are tested before regions, and the first hit ends
                    // the search, so earlier layers and lines take priority.
                    if (HPB[k] != null || IPB[k] != null)
                    {
                        if (IPB[k] != null)
                        {
                            for (int g = 0, lineArrayCount = IPB[k].Length; g < lineArrayCount; g++)
                            {
                                if (IPB[k][g] != null)
                                {
                                    Line line = IPB[k][g];

                                    if (line.ZR != null)
                                    {
                                        // Each entry of line.ZR is tested against the point with
                                        // A.TH.P. A hit counts only when m_map.OS has a layer at
                                        // index k.
                                        for (int h = 0, j = line.ZR.Length; h < j; h++)
                                        {
                                            // Mouse over the line
                                            if (global::A.TH.P(line.ZR[h], x1, y1) && m_map.OS[k] != null)
                                            {
                                                m_map.AT = line;
                                                m_map.m_iMouseOverMapItemLayer = k;
                                                m_map.BT = m_map.OS[k];

                                                bool showFills = false;
                                                bool showLines = false;
                                                // The fill and line flags come from the map options
                                                // for the layer's type. River and road layers only
                                                // ever set the line flag. A layer whose line style
                                                // is Individual shows lines regardless of those
                                                // options.
                                                switch (m_map.BT.m_layerType)
                                                {
                                                    case MapLayer.LayerType.Lake:
                                                        showFills = m_map.m_lakeOptions.m_bFillVisible;
                                                        showLines = m_map.m_lakeOptions.m_bShowLine;
                                                        break;
                                                    case MapLayer.LayerType.Land:
                                                        showFills = m_map.m_landOptions.m_bFillVisible;
                                                        showLines = m_map.m_landOptions.m_bShowLine;
                                                        break;
                                                    case MapLayer.LayerType.River:
                                                        showLines = ((m_map.BT as LineLayer).m_lineDrawStyle != Map.DrawStyle.Off);
                                                        break;
                                                    case MapLayer.LayerType.Road:
                                                        showLines = ((m_map.BT as LineLayer).m_lineDrawStyle != Map.DrawStyle.Off);
                                                        break;
                                                    case MapLayer.LayerType.Other:
                                                        showFills = m_map.m_otherOptions.m_bFillVisible;
                                                        showLines = m_map.m_otherOptions.m_bShowLine;
                                                        break;
                                                    default:
                                                        break;
                                                }

                                                if (m_map.BT is RegionLayer)
                                                {
                                                    RegionLayer layer = m_map.BT as RegionLayer;
                                                    if (layer.m_lineDrawStyle == Map.DrawStyle.Individual)
                                                    {
                                                        showLines = true;
                                                    }
                                                }
                                                else if (m_map.BT is LineLayer)
                                                {
                                                    LineLayer layer = m_map.BT as LineLayer;
                                                    if (layer.m_lineDrawStyle == Map.DrawStyle.Individual)
                                                    {
                                                        showLines = true;
                                                    }
                                                }
                                                // CT and DT receive the flags computed above for the
                                                // item now hovered.
                                                m_map.CT = showFills;
                                                m_map.DT = showLines;
                                                YKB.Item = line;
                                                return true;
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        if (HPB[k] != null)
                        {
                            for (int g = 0, regArrayCount = HPB[k].Length; g < regArrayCount; g++)
                            {
                                Region reg = HPB[k][g] as Region;

                                // A cheap test against the region's drawn extent runs first, so
                                // the finer checks below run only for points inside it.
                                if (reg != null && reg.DrawMinX <= x1 && x1 <= reg.DrawMaxX && reg.DrawMinY <= y1 && y1 <= reg.DrawMaxY)
                                {
                                    // The reg.GU rectangles act as a second filter, and the
                                    // polygon test against reg.EU runs only for a point inside one
                                    // of them. A region with a null GU is never hit.
                                    if (reg.GU != null)
                                    {
                                        // Check the rectangles before the full polygon search
                                        for (int rc = 0; rc < reg.GU.Length; rc++)
                                        {
                                            RectangleF cR = reg.GU[rc];
                                            if (cR.Left <= x1 && x1 <= cR.Right && cR.Top <= y1 && y1 <= cR.Bottom)
                                            {
                                                // Mouse over the region
                                                if (global::A.TH.P(reg.EU, x1, y1) && m_map.OS[k] != null)
                                                {
                                                    m_map.AT = reg;
                                                    m_map.m_iMouseOverMapItemLayer = k;
                                                    m_map.BT = m_map.OS[k];

                                                    bool showFills = false;
                                                    bool showLines = false;
                                                    // Uses the same flag rules as for lines, except
                                                    // there are no river or road cases. Those types fall
                                                    // to default and keep both flags false unless the
                                                    // Individual style applies.
                                                    switch (m_map.BT.m_layerType)
                                                    {
                                                        case MapLayer.LayerType.Lake:
                                                            showFills = m_map.m_lakeOptions.m_bFillVisible;
                                                            showLines = m_map.m_lakeOptions.m_bShowLine;
                                                            break;
                                                        case MapLayer.LayerType.Land:
                                                            showFills = m_map.m_landOptions.m_bFillVisible;
                                                            showLines = m_map.m_landOptions.m_bShowLine;
                                                            break;
                                                        case MapLayer.LayerType.Other:
                                                            showFills = m_map.m_otherOptions.m_bFillVisible;
                                                            showLines = m_map.m_otherOptions.m_bShowLine;
                                                            break;
                                                        default:
                                                            break;
                                                    }

                                                    if (m_map.BT is RegionLayer)
                                                    {
                                                        RegionLayer layer = m_map.BT as RegionLayer;
                                                        if (layer.m_lineDrawStyle == Map.DrawStyle.Individual)
                                                        {
                                                            showLines = true;
                                                        }
                                                    }
                                                    else if (m_map.BT is LineLayer)
                                                    {
                                                        LineLayer layer = m_map.BT as LineLayer;
                                                        if (layer.m_lineDrawStyle == Map.DrawStyle.Individual)
                                                        {
                                                            showLines = true;
                                                        }
                                                    }
                                                    m_map.CT = showFills;
                                                    m_map.DT = showLines;
                                                    YKB.Item = reg;
                                                    return true;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Reached when nothing was hit, so AT is null here. If something was hovered before,
            // YKB.Item is cleared and true is returned so the change is processed; otherwise
            // false.
            if (previousItem != m_map.AT)
            {
                YKB.Item = m_map.AT;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns true unless HOB is HI.A, the value the wheel zoom in MouseWheelScrolled assigns.
        /// </summary>
        internal override bool LRB()
        {
            return !(HOB == HI.A);
        }
    }
}
