/*
 * Handles mouse and wheel input for the XY view. It works out the rubber-band zoom rectangle from
 * a drag, passes mouse events to the Y and X axes, and sets the cursor while a series is dragged
 * over them. It also pans or zooms axes from wheel steps and finds which map line or region lies
 * under the pointer. These methods share the view's margins, the axis lists, the zoom and pan
 * options and the m_mousedItem holder, which each handler points at the object now under the
 * mouse. The wheel handler first tries per-axis pan or zoom. It then falls through to base
 * handling, and finally zooms the whole graph around the pointer.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Media.Animation;

using Arction.WPF.LightningChartUltimate;
using Arction.WPF.LightningChartUltimate.Annotations;
using Arction.WPF.LightningChartUltimate.Charts;
using Arction.WPF.LightningChartUltimate.Axes;
using Arction.WPF.LightningChartUltimate.SeriesXY;
using Arction.WPF.LightningChartUltimate.Series;
using Arction.WPF.LightningChartUltimate.Views.ViewXY;
using Arction.WPF.LightningChartUltimate.Maps;
using Arction.WPF.LightningChartUltimate.Monitoring;
using Arction.WPF.LightningChartUltimate.Annotations.SDK;
using Arction.WPF.LightningChartUltimate.TypeConverters;

using Point = System.Windows.Point;
using MapLine = Arction.WPF.LightningChartUltimate.Maps.Line;

namespace Arction.WPF.LightningChartUltimate.Views.ViewXY
{
    // Represents a view that allow XY graph visualization.
    public partial class ViewXY : ViewBase
    {
        /// <summary>
        /// Turns the drag start and the current pointer into a pixel rectangle with left &lt;=
        /// right and top &lt;= bottom. It returns true when the horizontal drag runs right to left,
        /// which marks a zoom-out. For example, startX=300 and currentX=100 give left=100,
        /// right=300 and a true result. In the vertical-only direction the result is always false,
        /// because only horizontal order sets zoomOut.
        /// </summary>
        private bool CalculateZoomRectangle(int startX, int currentX, int startY, int currentY, out int left, out int right, out int top, out int bottom)
        {
            RectangleZoomDirection direction = GetRectangleZoomDirection();
            bool zoomOut = false;
            // These bounds sit one pixel inside each margin. They are used only by the optional
            // clipping step at the end.
            int minTop = m_iMarginTop + 1;
            int maxBottom = m_chart.PixelHeight - m_iMarginBottom - 1;
            int minLeft = m_iMarginLeft + 1;
            int maxRight = m_chart.PixelWidth - m_iMarginRight - 1;
            // yAxis stays null in horizontal mode, so the per-segment clipping below is skipped
            // there.
            AxisY yAxis = null;

            if (direction == RectangleZoomDirection.Both)
            {
                if (startX < currentX)
                {
                    left = startX;
                    right = currentX;
                }
                else
                {
                    left = currentX;
                    right = startX;
                    zoomOut = true;
                }

                // Vertical drag order only decides which value is top and which is bottom; it
                // never marks a zoom-out.
                if (currentY < startY)
                {
                    top = currentY;
                    bottom = startY;
                }
                else
                {
                    top = startY;
                    bottom = currentY;
                }

                // In about-origin mode, each extent is mirrored around the pixel of its axis's
                // zoom origin, so the origin ends up in the middle of the rectangle. Only the
                // current pointer matters for this, not the start point.
                if (m_zoomPanOptions.m_bRectangleZoomAboutOrigin)
                {
                    AxisX xAxis = GetZoomableXAxis();
                    if (xAxis != null)
                    {
                        MirrorAboutOrigin((int)xAxis.ValueToCoord(xAxis.m_dZoomOrigin), currentX, out left, out right);
                    }

                    // The Y axis is chosen by startY, so in stacked layouts it is the segment
                    // where the drag began.
                    yAxis = GetZoomableYAxis(startY);
                    if (yAxis != null)
                    {
                        MirrorAboutOrigin((int)yAxis.ValueToCoord(yAxis.m_dZoomOrigin), currentY, out top, out bottom);
                    }
                    else
                    {
                        // With no zoomable Y axis, setting bottom to top gives the rectangle zero
                        // height.
                        bottom = top;
                    }
                }
                else
                {
                    // When no X axis can zoom, the rectangle spans the full graph width instead of
                    // following the drag.
                    if (GetZoomableXAxis() == null)
                    {
                        left = m_iMarginLeft;
                        right = m_chart.PixelWidth - m_iMarginRight - 1;
                    }

                    yAxis = GetZoomableYAxis(startY);
                    if (yAxis == null)
                    {
                        // With no zoomable Y axis here, the rectangle covers the full graph
                        // height, which differs from the zero-height result of the about-origin
                        // branch.
                        top = m_iMarginTop;
                        bottom = m_chart.PixelHeight - m_iMarginBottom - 1;
                    }
                }
            }
            else if (direction == RectangleZoomDirection.Horizontal)
            {
                if (startX < currentX)
                {
                    left = startX;
                    right = currentX;
                }
                else
                {
                    left = currentX;
                    right = startX;
                    zoomOut = true;
                }

                if (m_zoomPanOptions.m_bRectangleZoomAboutOrigin)
                {
                    AxisX xAxis = GetZoomableXAxis();
                    if (xAxis != null)
                    {
                        MirrorAboutOrigin((int)xAxis.ValueToCoord(xAxis.m_dZoomOrigin), currentX, out left, out right);
                    }
                }

                // Horizontal-only zoom always covers the whole graph height.
                top = m_iMarginTop;
                bottom = m_chart.PixelHeight - m_iMarginBottom - 1;
            }
            else
            {
                if (currentY < startY)
                {
                    top = currentY;
                    bottom = startY;
                }
                else
                {
                    top = startY;
                    bottom = currentY;
                }

                yAxis = GetZoomableYAxis(startY);
                // The axis is looked up before the option check because both branches below need
                // it, and so does the segment clipping after them.
                if (m_zoomPanOptions.m_bRectangleZoomAboutOrigin)
                {
                    if (yAxis != null)
                    {
                        MirrorAboutOrigin((int)yAxis.ValueToCoord(yAxis.m_dZoomOrigin), currentY, out top, out bottom);
                    }
                    else
                    {
                        bottom = top;
                    }
                }
                else if (yAxis == null)
                {
                    // Without a zoomable Y axis, a vertical-only rectangle collapses to zero
                    // height.
                    bottom = top;
                }

                // Vertical-only zoom always covers the whole graph width.
                left = m_iMarginLeft;
                right = m_chart.PixelWidth - m_iMarginRight - 1;
            }

            // In non-layered layouts, the vertical extent is clipped to the chosen axis's segment
            // so it cannot reach into a neighbouring segment. Example: segmentTop=100,
            // segmentHeight=200, top=50, bottom=350 become top=100, bottom=300.
            if (m_axisLayout.m_YAxesLayout != YAxesLayout.Layered && yAxis != null)
            {
                float segmentTop, segmentHeight;
                yAxis.GetGraphSegmentTopAndHeight(out segmentTop, out segmentHeight);
                if (top < segmentTop)
                {
                    top = (int)segmentTop;
                }
                if (segmentTop + segmentHeight < bottom)
                {
                    bottom = (int)(segmentTop + segmentHeight);
                }
            }

            // This optional final clip keeps every edge one pixel inside the margins. It runs
            // after mirroring, so a mirrored edge that lands outside the graph is pulled back in.
            if (m_zoomPanOptions.m_bRectangleZoomLimitInsideGraph)
            {
                if (left < minLeft)
                {
                    left = minLeft;
                }
                if (maxRight < right)
                {
                    right = maxRight;
                }
                if (top < minTop)
                {
                    top = minTop;
                }
                if (maxBottom < bottom)
                {
                    bottom = maxBottom;
                }
            }

            return zoomOut;
        }

        /// <summary>
        /// Reflects current across origin and returns the pair in ascending order. Example:
        /// origin=200, current=150 give 150..250. Current=260 gives high=140, which is swapped to
        /// low=140, high=260.
        /// </summary>
        private static void MirrorAboutOrigin(int origin, int current, out int low, out int high)
        {
            low = current;
            high = origin + (origin - current);
            if (high < low)
            {
                int swap = high;
                high = low;
                low = swap;
            }
        }

        /// <summary>
        /// Returns the first zoom-enabled X axis that is visible, in list order. If none is
        /// visible, it returns the first zoom-enabled hidden one, or null when no axis can zoom.
        /// </summary>
        private AxisX GetZoomableXAxis()
        {
            AxisX firstHidden = null;
            foreach (AxisX axis in m_listXAxes)
            {
                if (axis.m_bZoomingEnabled)
                {
                    if (axis.m_bVisible)
                    {
                        return axis;
                    }
                    if (firstHidden == null)
                    {
                        firstHidden = axis;
                    }
                }
            }
            return firstHidden;
        }

        /// <summary>
        /// In the layered layout this chooses like the X version: the first visible zoom-enabled
        /// axis, else the first hidden one. Otherwise it returns the first zoom-enabled axis whose
        /// segment contains y, with both ends included. firstHidden is never set in that branch, so
        /// a y outside every segment gives null.
        /// </summary>
        private AxisY GetZoomableYAxis(int y)
        {
            if (m_listYAxes == null)
            {
                return null;
            }

            AxisY firstHidden = null;
            foreach (AxisY axis in m_listYAxes)
            {
                if (!axis.m_bZoomingEnabled)
                {
                    continue;
                }

                // The layout is checked per axis inside the loop, but it is the same for every
                // axis on each pass.
                if (m_axisLayout.m_YAxesLayout == YAxesLayout.Layered)
                {
                    if (axis.m_bVisible)
                    {
                        return axis;
                    }
                    if (firstHidden == null)
                    {
                        firstHidden = axis;
                    }
                }
                else
                {
                    float segmentTop, segmentHeight;
                    axis.GetGraphSegmentTopAndHeight(out segmentTop, out segmentHeight);
                    if (segmentTop <= y && y <= segmentTop + segmentHeight)
                    {
                        return axis;
                    }
                }
            }
            return firstHidden;
        }

        /// <summary>
        /// Passes the highlight state to the legend box; a null series is ignored.
        /// </summary>
        private void HighlightSeriesInLegend(bool highlight, SeriesBaseXY series)
        {
            if (series != null)
            {
                m_legendBox.HighlightSeries(highlight, series);
            }
        }

        /// <summary>
        /// Moves the point to lie one pixel inside each margin and reports which sides were
        /// clamped. Example: PixelWidth=800 and m_iMarginRight=20 give rightEdge=780, so x=790
        /// becomes 779 with clampedRight set.
        /// </summary>
        private void ClampToGraphArea(ref int x, ref int y, out bool clampedLeft, out bool clampedRight, out bool clampedTop, out bool clampedBottom)
        {
            clampedLeft = clampedRight = clampedTop = clampedBottom = false;

            if (x < m_iMarginLeft + 1)
            {
                x = m_iMarginLeft + 1;
                clampedLeft = true;
            }
            if (y < m_iMarginTop + 1)
            {
                y = m_iMarginTop + 1;
                clampedTop = true;
            }

            // The right and bottom limits are edge - 1, which mirrors the +1 used on the left and
            // top.
            int rightEdge = m_chart.PixelWidth - m_iMarginRight;
            int bottomEdge = m_chart.PixelHeight - m_iMarginBottom;
            if (rightEdge - 1 < x)
            {
                x = rightEdge - 1;
                clampedRight = true;
            }
            if (bottomEdge - 1 < y)
            {
                y = bottomEdge - 1;
                clampedBottom = true;
            }
        }

        /// <summary>
        /// Makes the band the moused item when nothing is moused yet, when the band is resizing, or
        /// when its edge is hovered. A different series that was moused before is queued to go
        /// idle. It then idles the queued series and finally the previous series.
        /// </summary>
        private void UpdateMousedBand(List<SeriesBaseXY> seriesToIdle, Band band, SeriesBaseXY previousSeries, MouseItemBase.ObjectMouseState previousState)
        {
            if (m_mousedItem.Item == null || band.MouseState == MouseItemBase.ObjectMouseState.Resize || band.EdgeMoused)
            {
                SeriesBaseXY mousedSeries = m_mousedItem.Item as SeriesBaseXY;
                // The Contains check keeps the same series from being queued twice.
                if (m_mousedItem.Item != (object)band && mousedSeries != null && !seriesToIdle.Contains(mousedSeries))
                {
                    seriesToIdle.Add(mousedSeries);
                }
                m_mousedItem.Item = band;
            }

            foreach (SeriesBaseXY series in seriesToIdle)
            {
                // The series being pressed is left alone so an active press or drag is not cut
                // off.
                if ((object)series != m_mousePressedItem)
                {
                    ViewBase.SetMousedItemToIdle(series);
                    Band otherBand = series as Band;
                    if (otherBand != null)
                    {
                        // Bands also get their edge-hover flag cleared, so a later move does not
                        // take the edge as still hovered.
                        otherBand.EdgeMoused = false;
                    }
                }
            }

            // The previous series is idled only when it is neither this band nor the pressed item.
            if ((object)previousSeries != (object)band && (object)previousSeries != m_mousePressedItem)
            {
                ViewBase.SetMousedItemToIdle(previousSeries);
                // When a saved state other than None exists, it is replaced with previousState.
                if (previousSeries.SavedMouseState != MouseItemBase.ObjectMouseState.None)
                {
                    previousSeries.SavedMouseState = previousState;
                }
            }
        }

        /// <summary>
        /// Sends the mouse event to every Y axis and returns true when any axis reports a mouse
        /// state, or when a dragged series may be dropped on an axis. An axis that ends with a
        /// non-None state becomes the moused item, so the last such axis in list order wins.
        /// </summary>
        private bool HandleYAxesMouse(System.Windows.Input.MouseEventArgs e, MouseEventType eventType, bool handled)
        {
            if (m_chart == null)
            {
                return false;
            }

            bool axisMoused = false;
            bool dropAllowed = false;
            bool dropDenied = false;

            foreach (AxisY axis in m_listYAxes)
            {
                // An axis that is the pressed item but has already returned to None is skipped.
                // This stops it from taking the event again.
                if (m_mousePressedItem == (object)axis && axis.MouseState == MouseItemBase.ObjectMouseState.None)
                {
                    continue;
                }

                axis.HandleMouse(e, eventType, MouseHandlingMode.Normal, true, handled);

                SeriesBaseXY draggedSeries = m_mousedItem.Item as SeriesBaseXY;
                if (draggedSeries != null && draggedSeries.MouseState == MouseItemBase.ObjectMouseState.Drag)
                {
                    // A drop is allowed only on an axis that accepts series drag-drop, has the
                    // pointer in its axis area, and is not the axis the series is already assigned
                    // to.
                    if (axis.m_bAllowSeriesDragDrop && axis.MouseArea == AxisXYBase.AxisMouseArea.Axis && (object)axis != (object)draggedSeries.AssignedYAxis)
                    {
                        dropAllowed = true;
                    }
                    else
                    {
                        dropDenied = true;
                    }
                }

                if (axis.MouseState != MouseItemBase.ObjectMouseState.None)
                {
                    m_mousedItem.Item = axis;
                    axisMoused = true;
                    // A scale drag or an axis drag changes the mapping from values to pixels, so
                    // the map is marked for refresh.
                    if (axis.ScaleDragState != AxisScaleDragState.None || axis.MouseState == MouseItemBase.ObjectMouseState.Drag)
                    {
                        if (m_map != null)
                        {
                            m_map.NeedsRefresh = true;
                        }
                    }
                }
            }

            // An allowed drop takes priority. Every other axis sets dropDenied, so with several
            // axes both flags are usually set at once.
            if (dropAllowed)
            {
                SetCursor(MouseCursors.Hand);
                axisMoused = true;
            }
            else if (dropDenied)
            {
                // When the drop is denied, the cursor is set by the kind of item being dragged,
                // and only while the pointer is over the chart for lines and bands.
                int mouseX = m_chart.MouseX;
                int mouseY = m_chart.MouseY;
                if (m_mousedItem.Item is ConstantLine)
                {
                    if (m_chart.IsMouseOver(mouseX, mouseY))
                    {
                        SetCursor(MouseCursors.HSplit);
                    }
                }
                else if (m_mousedItem.Item is Band)
                {
                    if (m_chart.IsMouseOver(mouseX, mouseY))
                    {
                        Band band = m_mousedItem.Item as Band;
                        band.SetProperCursor();
                    }
                }
                else
                {
                    MouseItemBase item = m_mousedItem.Item as MouseItemBase;
                    // For a dragged series, the No cursor is used only when that series has
                    // dragging disabled. Other dragged items always get it unless the cursor is No
                    // already.
                    if (item != null && item.MouseState == MouseItemBase.ObjectMouseState.Drag && (object)m_chart.Cursor != (object)MouseCursors.No)
                    {
                        SeriesBaseXY series = item as SeriesBaseXY;
                        if (series != null)
                        {
                            if (series.m_bDisableDragging)
                            {
                                SetCursor(MouseCursors.No);
                            }
                        }
                        else
                        {
                            SetCursor(MouseCursors.No);
                        }
                    }
                }
            }

            return axisMoused;
        }

        /// <summary>
        /// Same flow as the Y version, but it checks the series' assigned X axis. The No cursor is
        /// set here without checking the current cursor first.
        /// </summary>
        private bool HandleXAxesMouse(System.Windows.Input.MouseEventArgs e, MouseEventType eventType, bool handled)
        {
            if (m_chart == null)
            {
                return false;
            }

            bool axisMoused = false;
            bool dropAllowed = false;
            bool dropDenied = false;

            foreach (AxisX axis in m_listXAxes)
            {
                if (m_mousePressedItem == (object)axis && axis.MouseState == MouseItemBase.ObjectMouseState.None)
                {
                    continue;
                }

                axis.HandleMouse(e, eventType, MouseHandlingMode.Normal, true, handled);

                SeriesBaseXY draggedSeries = m_mousedItem.Item as SeriesBaseXY;
                if (draggedSeries != null && draggedSeries.MouseState == MouseItemBase.ObjectMouseState.Drag)
                {
                    if (axis.m_bAllowSeriesDragDrop && axis.MouseArea == AxisXYBase.AxisMouseArea.Axis && (object)axis != (object)draggedSeries.AssignedXAxis)
                    {
                        dropAllowed = true;
                    }
                    else
                    {
                        dropDenied = true;
                    }
                }

                if (axis.MouseState != MouseItemBase.ObjectMouseState.None)
                {
                    m_mousedItem.Item = axis;
                    axisMoused = true;
                    if (axis.ScaleDragState != AxisScaleDragState.None || axis.MouseState == MouseItemBase.ObjectMouseState.Drag)
                    {
                        if (m_map != null)
                        {
                            m_map.NeedsRefresh = true;
                        }
                    }
                }
            }

            if (dropAllowed)
            {
                SetCursor(MouseCursors.Hand);
                axisMoused = true;
            }
            else if (dropDenied)
            {
                int mouseX = m_chart.MouseX;
                int mouseY = m_chart.MouseY;
                if (m_mousedItem.Item is ConstantLine)
                {
                    if (m_chart.IsMouseOver(mouseX, mouseY))
                    {
                        SetCursor(MouseCursors.HSplit);
                    }
                }
                else if (m_mousedItem.Item is Band)
                {
                    if (m_chart.IsMouseOver(mouseX, mouseY))
                    {
                        Band band = m_mousedItem.Item as Band;
                        band.SetProperCursor();
                    }
                }
                else
                {
                    MouseItemBase item = m_mousedItem.Item as MouseItemBase;
                    if (item != null && item.MouseState == MouseItemBase.ObjectMouseState.Drag)
                    {
                        SeriesBaseXY series = item as SeriesBaseXY;
                        if (series != null)
                        {
                            if (series.m_bDisableDragging)
                            {
                                SetCursor(System.Windows.Input.Cursors.No);
                            }
                        }
                        else
                        {
                            SetCursor(System.Windows.Input.Cursors.No);
                        }
                    }
                }
            }

            return axisMoused;
        }

        /// <summary>
        /// Runs in two stages. With the wheel action Pan or Zoom, only the single interactive axis
        /// under the pointer moves, and the method returns true at once. With PanAll or ZoomAll,
        /// every interactive axis of an orientation moves when the pointer is over any of them, and
        /// handling carries on. Afterwards the base handler runs, and the whole graph may zoom
        /// around the pointer.
        /// </summary>
        public override bool MouseWheelScrolled(System.Windows.Input.MouseWheelEventArgs eventArguments, LightningChartUltimate chart)
        {
            if (m_chart == null || m_zoomPanOptions == null)
            {
                return false;
            }

            AxisMouseWheelAction wheelAction = m_zoomPanOptions.m_mouseWheelAction;
            if (wheelAction != AxisMouseWheelAction.Off)
            {
                bool panSingle = wheelAction == AxisMouseWheelAction.Pan;
                bool zoomSingle = wheelAction == AxisMouseWheelAction.Zoom;
                // The non-short-circuit | on bools gives the same result as ||.
                bool pan = wheelAction == AxisMouseWheelAction.Pan | wheelAction == AxisMouseWheelAction.PanAll;
                bool zoom = wheelAction == AxisMouseWheelAction.Zoom | wheelAction == AxisMouseWheelAction.ZoomAll;

                PointInt position = m_chart.GetMousePosition(eventArguments);
                int x = position.X;
                int y = position.Y;
                // A positive Delta means the wheel was turned away from the user.
                bool wheelUp = 0 < eventArguments.Delta;

                // This pre-pass finds out if the pointer is over any interactive Y axis. The All
                // modes need that so every axis moves together while one is hovered.
                bool overAnyYAxis = false;
                if (m_listYAxes != null)
                {
                    foreach (AxisY axis in m_listYAxes)
                    {
                        if (axis.m_bMouseInteraction && axis.IsPointOnAxis(x, y))
                        {
                            overAnyYAxis = true;
                            break;
                        }
                    }

                    foreach (AxisY axis in m_listYAxes)
                    {
                        if (!axis.m_bMouseInteraction)
                        {
                            continue;
                        }

                        // The pan and zoom flags never hold together, so an axis is either panned
                        // or zoomed, never both.
                        if (pan && axis.m_bPanningEnabled)
                        {
                            if ((panSingle && axis.IsPointOnAxis(x, y)) || (!panSingle && overAnyYAxis))
                            {
                                PanAxisByWheel(wheelUp, axis);
                                m_mousedItem.Item = axis;
                                if (panSingle)
                                {
                                    return true;
                                }
                            }
                        }
                        else if (zoom && axis.m_bZoomingEnabled)
                        {
                            if ((zoomSingle && axis.IsPointOnAxis(x, y)) || (!zoomSingle && overAnyYAxis))
                            {
                                // The anchor value is read in the axis's own segment, so stacked
                                // axes zoom around the pointer within their own band.
                                float segmentTop, segmentHeight;
                                axis.GetGraphSegmentTopAndHeight(out segmentTop, out segmentHeight);
                                double value = axis.SegmentCoordToValue(y, segmentTop, segmentHeight);
                                ZoomYAxisByWheel(wheelUp, axis, y, value, segmentTop, segmentHeight);
                                m_mousedItem.Item = axis;
                                if (zoomSingle)
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }

                // X axes get the same treatment after the Y axes. In the All modes both
                // orientations can be processed in one event.
                bool overAnyXAxis = false;
                if (m_listXAxes != null)
                {
                    foreach (AxisX axis in m_listXAxes)
                    {
                        if (axis.m_bMouseInteraction && axis.IsPointOnAxis(x, y))
                        {
                            overAnyXAxis = true;
                            break;
                        }
                    }

                    foreach (AxisX axis in m_listXAxes)
                    {
                        if (!axis.m_bMouseInteraction)
                        {
                            continue;
                        }

                        if (pan && axis.m_bPanningEnabled)
                        {
                            if ((panSingle && axis.IsPointOnAxis(x, y)) || (!panSingle && overAnyXAxis))
                            {
                                PanAxisByWheel(wheelUp, axis);
                                m_mousedItem.Item = axis;
                                if (panSingle)
                                {
                                    return true;
                                }
                            }
                        }
                        else if (zoom && axis.m_bZoomingEnabled)
                        {
                            if ((zoomSingle && axis.IsPointOnAxis(x, y)) || (!zoomSingle && overAnyXAxis))
                            {
                                double value;
                                // The X anchor is the value under the pointer's x pixel.
                                // ZoomXAxisByWheel works it out again from x itself.
                                axis.CoordToValue(x, out value, true);
                                ZoomXAxisByWheel(wheelUp, axis, x, value);
                                m_mousedItem.Item = axis;
                                if (zoomSingle)
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
            }

            // Reached when the wheel action is Off, when no single axis lay under the pointer, or
            // after an All mode has run.
            base.MouseWheelScrolled(eventArguments, chart);

            System.Windows.Input.ModifierKeys modifiers = m_chart.GetModifierKeys();
            UpdateModifierKeys(modifiers);

            // A locked aspect ratio later forces zoom in both directions, whatever the modifier
            // keys.
            bool aspectRatioLocked = m_zoomPanOptions.m_aspectRatio.m_aspectRatio != ViewAspectRatio.Off;
            bool shiftDown = m_zoomPanOptions.m_bShiftEnabled && (m_chart.GetModifierKeys() & System.Windows.Input.ModifierKeys.Shift) != 0;
            bool ctrlDown = m_zoomPanOptions.m_bCtrlEnabled && (m_chart.GetModifierKeys() & System.Windows.Input.ModifierKeys.Control) != 0;

            // Graph zoom is skipped while any object holds mouse capture, or when the wheel
            // reports no movement.
            if (m_zoomPanOptions.m_mouseWheelZooming != MouseWheelZooming.Off && m_chart.MouseCapturedObject == null && eventArguments.Delta != 0)
            {
                // Ctrl alone turns off horizontal zoom and Shift alone turns off vertical zoom.
                // With both or neither held, the setting applies as it is. Example:
                // HorizontalAndVertical with only Shift held zooms horizontally only.
                bool zoomHorizontally = !aspectRatioLocked && (m_zoomPanOptions.m_mouseWheelZooming == MouseWheelZooming.Horizontal || m_zoomPanOptions.m_mouseWheelZooming == MouseWheelZooming.HorizontalAndVertical);
                if (ctrlDown && !shiftDown)
                {
                    zoomHorizontally = false;
                }

                bool zoomVertically = !aspectRatioLocked && (m_zoomPanOptions.m_mouseWheelZooming == MouseWheelZooming.Vertical || m_zoomPanOptions.m_mouseWheelZooming == MouseWheelZooming.HorizontalAndVertical);
                if (!ctrlDown && shiftDown)
                {
                    zoomVertically = false;
                }

                PointInt zoomCenter = new PointInt(chart.MouseX, chart.MouseY);
                if (aspectRatioLocked)
                {
                    zoomHorizontally = true;
                    zoomVertically = true;
                }

                if (IsZoomingEnabledOnAnyAxis())
                {
                    if (eventArguments.Delta > 0)
                    {
                        // Example: m_dZoomFactor=2 and Delta=120 give 1 + 2*120/1000 = 1.24. The
                        // factor is capped at 8 so a large wheel step cannot zoom too far in one
                        // event.
                        double factor = 1d + m_zoomPanOptions.m_dZoomFactor * eventArguments.Delta / 1000d;
                        if (factor > 8d)
                        {
                            factor = 8d;
                        }
                        ZoomAtPoint(zoomCenter, factor, zoomHorizontally, zoomVertically, false, true);
                        // Setting LEB to Idle here makes IsMouseOperationInProgress report false
                        // after a wheel zoom.
                        LEB = ViewXY.ZoomingState.Idle;
                        return TEB;
                    }
                    if (eventArguments.Delta < 0)
                    {
                        // Example: m_dZoomFactor=2 and Delta=-120 give 1 - 0.24 = 0.76. The floor
                        // of 0.2 keeps the factor positive even with a large zoom factor, such as
                        // 10, which would otherwise give -0.2.
                        double factor = 1d - m_zoomPanOptions.m_dZoomFactor * -eventArguments.Delta / 1000d;
                        if (factor < 0.2)
                        {
                            factor = 0.2;
                        }
                        ZoomAtPoint(zoomCenter, factor, zoomHorizontally, zoomVertically, false, true);
                        LEB = ViewXY.ZoomingState.Idle;
                        return TEB;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Checks the X axes first, then the Y axes, and returns on the first zoom-enabled axis
        /// found.
        /// </summary>
        private bool IsZoomingEnabledOnAnyAxis()
        {
            foreach (AxisX axis in m_listXAxes)
            {
                if (axis.m_bZoomingEnabled)
                {
                    return true;
                }
            }
            foreach (AxisY axis in m_listYAxes)
            {
                if (axis.m_bZoomingEnabled)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Shifts an axis by one wheel step. Wheel up gives direction -1, which moves the range
        /// toward smaller values, and a reversed axis flips that direction.
        /// </summary>
        private void PanAxisByWheel(bool wheelUp, AxisBase axis)
        {
            int direction = wheelUp ? -1 : 1;
            AxisXYBase xyAxis = axis as AxisXYBase;
            if (xyAxis != null && xyAxis.m_bReversed)
            {
                direction = -direction;
            }

            // On a linear scale the range moves by 1% of its width and keeps its width. Example:
            // 0..100 panned with wheel up becomes -1..99.
            if (axis.m_scaleType == ScaleType.Linear)
            {
                double range = axis.m_dMaximum - axis.m_dMinimum;
                double newMinimum = axis.m_dMinimum + direction * range / 100d;
                // The old limits are saved before SetRange so that NotifyRangeChanged receives the
                // range that was replaced.
                double oldMinimum = axis.m_dMinimum;
                double oldMaximum = axis.m_dMaximum;
                axis.SetRange(newMinimum, newMinimum + range);
                axis.NotifyRangeChanged(oldMinimum, oldMaximum);
                return;
            }

            // On a log scale both ends are multiplied by logBase to the power ±2, which is a shift
            // of two decades in base 10. Example: base 10 with 1..1000 and wheel down gives
            // 100..100000.
            double multiplier = Math.Pow(axis.m_dLogBase, direction * 2d);
            double logMinimum = axis.m_dMinimum * multiplier;
            double logMaximum = axis.m_dMaximum * multiplier;
            // If the new minimum would drop below m_dZeroLogClamp, only the minimum is set to the
            // clamp and the method returns without panning or notifying.
            if (logMinimum < axis.m_dZeroLogClamp)
            {
                axis.m_dMinimum = axis.m_dZeroLogClamp;
                axis.SetCurrentValue(AxisBase.MinimumProperty, axis.m_dMinimum);
                return;
            }
            // An infinite end point aborts the pan and leaves the range unchanged.
            if (double.IsInfinity(logMinimum) || double.IsInfinity(logMaximum))
            {
                return;
            }

            double previousMinimum = axis.m_dMinimum;
            double previousMaximum = axis.m_dMaximum;
            axis.SetRange(logMinimum, logMaximum);
            axis.NotifyRangeChanged(previousMinimum, previousMaximum);
        }

        /// <summary>
        /// Zooms an X axis so the value under pixel x stays under x. Wheel up divides the range by
        /// the zoom factor and wheel down multiplies it.
        /// </summary>
        private void ZoomXAxisByWheel(bool wheelUp, AxisX axis, int x, double value)
        {
            double zoomFactor = m_zoomPanOptions.m_dZoomFactor;

            if (axis.m_scaleType == ScaleType.Linear)
            {
                double centerValue = 0d;
                axis.CoordToValue(x, out centerValue, true);
                double range = axis.m_dMaximum - axis.m_dMinimum;
                // Example: range 0..100, graph width 500, x 100 pixels right of the left margin
                // (value 20), zoom factor 2, wheel up. newRange is 50, so min = 20 - 50*100/500 =
                // 10 and max = 20 + 50*400/500 = 60.
                double newRange = wheelUp ? 1d / zoomFactor * range : zoomFactor * range;
                int graphWidth = m_chart.PixelWidth - m_iMarginRight - m_iMarginLeft;
                int toLeft = x - m_iMarginLeft;
                int toRight = m_chart.PixelWidth - m_iMarginRight - x;
                if (!axis.m_bReversed)
                {
                    axis.SetRange(centerValue - newRange * toLeft / graphWidth, centerValue + newRange * toRight / graphWidth);
                    return;
                }
                // On a reversed axis, values grow to the left, so the pixel distances on each side
                // swap roles.
                axis.SetRange(centerValue - newRange * toRight / graphWidth, centerValue + newRange * toLeft / graphWidth);
                return;
            }

            // On a log scale the pixel distances to each edge are scaled instead. The limits are
            // read at the new pixel positions, which are truncated to whole pixels.
            double logCenterValue;
            axis.CoordToValue(x, out logCenterValue, true);
            int pixelsToLeft = x - m_iMarginLeft;
            int pixelsToRight = m_chart.PixelWidth - m_iMarginRight - x;
            double scale = wheelUp ? 1d / zoomFactor : zoomFactor;
            double newLeft = scale * pixelsToLeft;
            double newRight = scale * pixelsToRight;
            double minimum;
            axis.CoordToValue(x - (int)newLeft, out minimum, false);
            double maximum;
            axis.CoordToValue(x + (int)newRight, out maximum, false);
            if (!axis.m_bReversed)
            {
                axis.SetRange(minimum, maximum);
                return;
            }
            // For a reversed axis the value at the right-hand pixel is the lower limit, so the
            // pair is swapped.
            axis.SetRange(maximum, minimum);
        }

        /// <summary>
        /// Zooms a Y axis inside its segment so the value at pixel y stays at y. Pixel y grows
        /// downward, so on a normal axis the distance to the bottom maps to lower values.
        /// </summary>
        private void ZoomYAxisByWheel(bool wheelUp, AxisY axis, float y, double value, float segmentTop, float segmentHeight)
        {
            double zoomFactor = m_zoomPanOptions.m_dZoomFactor;
            double toTop = y - segmentTop;
            double toBottom = segmentTop + segmentHeight - y;

            if (axis.m_scaleType == ScaleType.Linear)
            {
                double range = axis.m_dMaximum - axis.m_dMinimum;
                // Example: segmentTop=0, height 400, y=100 (value 75), range 100, zoom factor 2,
                // wheel up. newRange is 50, so min = 75 - 50*300/400 = 37.5 and max = 75 +
                // 50*100/400 = 87.5.
                double newRange = wheelUp ? 1d / zoomFactor * range : zoomFactor * range;
                if (!axis.m_bReversed)
                {
                    axis.SetRange(value - newRange * toBottom / segmentHeight, value + newRange * toTop / segmentHeight);
                    return;
                }
                axis.SetRange(value - newRange * toTop / segmentHeight, value + newRange * toBottom / segmentHeight);
                return;
            }

            // The log branch scales the pixel distances and reads the limits back through the
            // segment mapping. The pixel below y gives the minimum unless the axis is reversed.
            double scale = wheelUp ? 1d / zoomFactor : zoomFactor;
            double newTop = scale * toTop;
            double newBottom = scale * toBottom;
            double topValue = axis.SegmentCoordToValue((float)(y - newTop), segmentTop, segmentHeight);
            double bottomValue = axis.SegmentCoordToValue((float)(y + newBottom), segmentTop, segmentHeight);
            if (!axis.m_bReversed)
            {
                axis.SetRange(bottomValue, topValue);
                return;
            }
            axis.SetRange(topValue, bottomValue);
        }

        /// <summary>
        /// Finds the map line or region under the pointer. It returns true on a hit, or when the
        /// hovered item has changed since the last call, such as moving off an item into empty
        /// space.
        /// </summary>
        private bool HandleMapMouseMove(System.Windows.Input.MouseEventArgs e)
        {
            if (m_chart == null || m_map == null)
            {
                return false;
            }

            MapItem previousItem = m_map.MouseOverMapItem;
            // The hovered item is cleared before the checks, so each early return leaves the map
            // with nothing hovered.
            m_map.MouseOverMapItem = null;
            int mouseX = m_chart.MouseX;
            int mouseY = m_chart.MouseY;

            if (!m_map.m_bMouseInteraction)
            {
                return false;
            }
            // The graph bounds here include the margin edges themselves, unlike ClampToGraphArea.
            if (mouseX < m_iMarginLeft || m_chart.PixelWidth - m_iMarginRight < mouseX || mouseY < m_iMarginTop || m_chart.PixelHeight - m_iMarginBottom < mouseY)
            {
                return false;
            }

            if (m_map.m_mapType != Map.MapType.Off && LFB != null)
            {
                float x = mouseX;
                float y = mouseY;

                // Layers are checked in index order; within a layer, lines from MFB come before
                // regions from LFB, and the first hit wins.
                for (int layerIndex = 0; layerIndex < LFB.Length; layerIndex++)
                {
                    if (LFB[layerIndex] == null && MFB[layerIndex] == null)
                    {
                        continue;
                    }

                    if (MFB[layerIndex] != null)
                    {
                        int lineCount = MFB[layerIndex].Length;
                        for (int lineIndex = 0; lineIndex < lineCount; lineIndex++)
                        {
                            MapLine line = MFB[layerIndex][lineIndex];
                            if (line == null || line.PolylinePoints == null)
                            {
                                continue;
                            }

                            int partCount = line.PolylinePoints.Length;
                            for (int partIndex = 0; partIndex < partCount; partIndex++)
                            {
                                // A line is hit when the point falls inside the polygon of any of
                                // its parts, and only if the layer slot in LayerArray exists.
                                if (!GeometryHelper.IsPointInPolygon(line.PolylinePoints[partIndex], x, y) || m_map.LayerArray[layerIndex] == null)
                                {
                                    continue;
                                }

                                m_map.MouseOverMapItem = line;
                                m_map.m_iMouseOverMapItemLayer = layerIndex;
                                m_map.SetCurrentValue(Map.MouseOverMapItemLayerProperty, layerIndex);
                                m_map.MouseOverLayer = m_map.LayerArray[layerIndex];

                                // Fill and line highlights follow the options of the layer type.
                                // River and Road layers can only highlight the line, based on
                                // their draw style.
                                bool fillVisible = false;
                                bool lineVisible = false;
                                switch (m_map.MouseOverLayer.m_layerType)
                                {
                                    case MapLayer.LayerType.Lake:
                                        fillVisible = m_map.m_lakeOptions.m_bFillVisible;
                                        lineVisible = m_map.m_lakeOptions.m_bShowLine;
                                        break;
                                    case MapLayer.LayerType.Land:
                                        fillVisible = m_map.m_landOptions.m_bFillVisible;
                                        lineVisible = m_map.m_landOptions.m_bShowLine;
                                        break;
                                    case MapLayer.LayerType.River:
                                        lineVisible = (m_map.MouseOverLayer as LineLayer).m_lineDrawStyle != Map.DrawStyle.Off;
                                        break;
                                    case MapLayer.LayerType.Road:
                                        lineVisible = (m_map.MouseOverLayer as LineLayer).m_lineDrawStyle != Map.DrawStyle.Off;
                                        break;
                                    case MapLayer.LayerType.Other:
                                        fillVisible = m_map.m_otherOptions.m_bFillVisible;
                                        lineVisible = m_map.m_otherOptions.m_bShowLine;
                                        break;
                                }

                                // An Individual line draw style always turns the line highlight
                                // on, overriding the option read above.
                                if (m_map.MouseOverLayer is RegionLayer)
                                {
                                    RegionLayer regionLayer = m_map.MouseOverLayer as RegionLayer;
                                    if (regionLayer.m_lineDrawStyle == Map.DrawStyle.Individual)
                                    {
                                        lineVisible = true;
                                    }
                                }
                                else if (m_map.MouseOverLayer is LineLayer)
                                {
                                    LineLayer lineLayer = m_map.MouseOverLayer as LineLayer;
                                    if (lineLayer.m_lineDrawStyle == Map.DrawStyle.Individual)
                                    {
                                        lineVisible = true;
                                    }
                                }

                                m_map.HighlightFill = fillVisible;
                                m_map.HighlightLine = lineVisible;
                                m_mousedItem.Item = line;
                                return true;
                            }
                        }
                    }

                    if (LFB[layerIndex] != null)
                    {
                        int itemCount = LFB[layerIndex].Length;
                        for (int itemIndex = 0; itemIndex < itemCount; itemIndex++)
                        {
                            Region region = LFB[layerIndex][itemIndex] as Region;
                            // This bounding-box test rejects most regions cheaply before any
                            // polygon test.
                            if (region == null || x < region.DrawMinX || region.DrawMaxX < x || y < region.DrawMinY || region.DrawMaxY < y || region.PartBounds == null)
                            {
                                continue;
                            }

                            for (int partIndex = 0; partIndex < region.PartBounds.Length; partIndex++)
                            {
                                System.Drawing.RectangleF bounds = region.PartBounds[partIndex];
                                // Each part's bounds act as a further box test, but the polygon
                                // test uses the region's whole PolygonPoints.
                                if (!(bounds.Left <= x && x <= bounds.Right && bounds.Top <= y && y <= bounds.Bottom
                                    && GeometryHelper.IsPointInPolygon(region.PolygonPoints, x, y) && m_map.LayerArray[layerIndex] != null))
                                {
                                    continue;
                                }

                                m_map.MouseOverMapItem = region;
                                m_map.m_iMouseOverMapItemLayer = layerIndex;
                                m_map.SetCurrentValue(Map.MouseOverMapItemLayerProperty, layerIndex);
                                m_map.MouseOverLayer = m_map.LayerArray[layerIndex];

                                bool fillVisible = false;
                                bool lineVisible = false;
                                // This switch has no River or Road cases, so such a layer keeps
                                // both highlights off unless the Individual style applies.
                                switch (m_map.MouseOverLayer.m_layerType)
                                {
                                    case MapLayer.LayerType.Lake:
                                        fillVisible = m_map.m_lakeOptions.m_bFillVisible;
                                        lineVisible = m_map.m_lakeOptions.m_bShowLine;
                                        break;
                                    case MapLayer.LayerType.Land:
                                        fillVisible = m_map.m_landOptions.m_bFillVisible;
                                        lineVisible = m_map.m_landOptions.m_bShowLine;
                                        break;
                                    case MapLayer.LayerType.Other:
                                        fillVisible = m_map.m_otherOptions.m_bFillVisible;
                                        lineVisible = m_map.m_otherOptions.m_bShowLine;
                                        break;
                                }

                                if (m_map.MouseOverLayer is RegionLayer)
                                {
                                    RegionLayer regionLayer = m_map.MouseOverLayer as RegionLayer;
                                    if (regionLayer.m_lineDrawStyle == Map.DrawStyle.Individual)
                                    {
                                        lineVisible = true;
                                    }
                                }
                                else if (m_map.MouseOverLayer is LineLayer)
                                {
                                    LineLayer lineLayer = m_map.MouseOverLayer as LineLayer;
                                    if (lineLayer.m_lineDrawStyle == Map.DrawStyle.Individual)
                                    {
                                        lineVisible = true;
                                    }
                                }

                                m_map.HighlightFill = fillVisible;
                                m_map.HighlightLine = lineVisible;
                                m_mousedItem.Item = region;
                                return true;
                            }
                        }
                    }
                }
            }

            // The change is checked by reference. When nothing was hit but something was hovered
            // before, the moused item becomes null and true is returned so the view updates.
            if ((object)previousItem != (object)m_map.MouseOverMapItem)
            {
                m_mousedItem.Item = m_map.MouseOverMapItem;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reports an operation in progress whenever LEB is anything other than ZoomingState.Idle.
        /// </summary>
        internal override bool IsMouseOperationInProgress()
        {
            return LEB != ViewXY.ZoomingState.Idle;
        }
    }

}
