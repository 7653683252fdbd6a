// From 012's ViewXY (ViewXY.MouseDown.cs MouseDown, ViewXY.MouseUp.cs MouseUp and its steps,
// ViewXY.SeriesQueriesAndMouseOver.cs MouseOverGraph and MouseClicked; the series step's body, cut short in 012, from
// 004's twin), under this build's names.
using System.Collections.Generic;
using System.Windows.Input;
using Arction.RenderingDefinitions;
using Arction.Wpf.Charting.Annotations;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.EventMarkers;
using Arction.Wpf.Charting.Maps;
using Arction.Wpf.Charting.SeriesXY;
using Arction.Wpf.Charting.Titles;

namespace Arction.Wpf.Charting.Views.ViewXY
{
    public partial class ViewXY
    {
        /// <summary>
        /// A cursor that was being dragged when another item took the click; it does not follow the mouse.
        /// </summary>
        internal LineSeriesCursor m_lastMouseLastDrag;

        /// <summary>
        /// Whether the point is inside the graph area (the margin lines included).
        /// </summary>
        protected override bool MouseOverGraph(int x, int y)
        {
            if (m_chart == null)
                return false;

            return x >= m_iMarginLeft && x <= m_chart.PixelWidth - m_iMarginRight && y >= m_iMarginTop && y <= m_chart.PixelHeight - m_iMarginBottom;
        }

        /// <summary>
        /// Offers a press to hit-testable items in a fixed priority order and returns true as
        /// soon as one takes it. Otherwise the press starts the zoom or pan the zoom/pan options
        /// give its button; false when nothing took it.
        /// </summary>
        protected override bool MouseDown(MouseEventArgs eventArguments, MouseEventType eventType, LightningChart chart)
        {
            if (m_chart == null)
                return false;

            base.MouseDown(eventArguments, eventType, chart);

            // Computed once and passed to every hit test, so each item sees the same
            // over-graph state for this press.
            bool bViewBypassed = !m_bMouseIsOverGraph;
            WAC = false;
            // Check title.
            if (m_chart.m_title != null && m_chart.m_title.m_bVisible && m_chart.m_title.m_bMouseInteraction)
            {
                if (HandleMouseDownAction(eventArguments, bViewBypassed, m_chart.m_title))
                    return true;
            }
            // Check scroll bars.
            if (HandleHorizontalScrollBarsMouseDown(eventArguments, eventType, bViewBypassed) || HandleVerticalScrollBarsMouseDown(eventArguments, eventType, bViewBypassed))
                return true;

            int mouseX = chart.m_iMouseX;
            int mouseY = chart.m_iMouseY;

            // SERIES: Check if series legend box is being hit (top down).
            foreach (LegendBoxXY legendBox in MouseLegendBoxes())
            {
                if (LegendBoxHit(legendBox, mouseX, mouseY))
                {
                    // With checkboxes shown the entries are tested on their title and square,
                    // otherwise on the square; the first series that reports a hit ends the press.
                    foreach (LegendBoxMouseObject mobject in GetAll2DSeries())
                    {
                        if (legendBox.m_bShowCheckboxes ? mobject.OnMouseDown(mouseX, mouseY, legendBox, this) : mobject.OnMouseDown2(mouseX, mouseY, legendBox, this))
                            return true;
                    }
                }

                // Check legend box.
                if (HandleMouseDownAction(eventArguments, bViewBypassed, legendBox))
                    return true;
            }
            //Maps: the weather legend boxes, a later layer's before an earlier one's.
            foreach (FenteToLegendBox fenteToLegendBox in MouseMapLegendBoxes())
            {
                if (HandleMouseDownAction(eventArguments, bViewBypassed, fenteToLegendBox))
                    return true;
            }

            //Titles: the view's title text items, each list from last to first.
            foreach (TitleBase title in MouseTitleItems())
            {
                if (HandleMouseDownAction(eventArguments, bViewBypassed, title))
                    return true;
            }

            // Annotations in front, then line cursors in front.
            if (AnnotationsMouseDown(eventArguments, bViewBypassed, false) || CursorsMouseDown(eventArguments, bViewBypassed, false))
                return true;

            for (int markerI = m_listChartEventMarkers.Count - 1; 0 <= markerI; markerI--)
            {
                if (HandleMouseDownAction(eventArguments, bViewBypassed, m_listChartEventMarkers[markerI]))
                    return true;
            }

            // Series event markers are tested before axes and series, so a marker drawn over
            // its series takes the press first.
            List<SeriesBaseXY> seriesList = m_chart.GetSeriesByMouseOrder();
            foreach (SeriesBaseXY series in seriesList)
            {
                IList<SeriesEventMarker> seriesMarkers = GetSeriesEventMarkers(series);
                for (int markerI = (seriesMarkers != null ? seriesMarkers.Count : 0) - 1; 0 <= markerI; markerI--)
                {
                    if (HandleMouseDownAction(eventArguments, bViewBypassed, seriesMarkers[markerI]))
                        return true;
                }
            }

            // Check axes (Y first); the last pan step of each is reset before its hit test.
            foreach (AxisY axis in m_listYAxes)
            {
                axis.ZJ = 0;
                if (HandleMouseDownAction(eventArguments, bViewBypassed, axis))
                    return true;
            }
            foreach (AxisX axis in m_listXAxes)
            {
                axis.ZJ = 0;
                if (HandleMouseDownAction(eventArguments, bViewBypassed, axis))
                    return true;
            }

            // Check series: every series is hit-tested, so each one can update its mouse state;
            // the loop stops early only for a band over other series.
            bool itemHit = false;
            Band selectedSeriesBand = null;
            SeriesBaseXY selectedOtherSeries = null;
            foreach (SeriesBaseXY series in seriesList)
            {
                if (HandleMouseDownAction(eventArguments, bViewBypassed, series))
                {
                    itemHit = true;

                    // Select only band if band is selected or otherwise only the first selected item.
                    if (selectedSeriesBand == null && series is Band && (series as Band).m_bOverlapsOtherSeries && series.MouseState != MouseItemBase.ObjectMouseState.Idle)
                    {
                        selectedSeriesBand = (series as Band);
                        break;
                    }
                    else if (selectedOtherSeries == null)
                    {
                        selectedOtherSeries = series;
                    }

                    // The chart manager is told about each series that ends up in Selecting
                    // state during this loop.
                    if (series.MouseState == MouseItemBase.ObjectMouseState.Selecting && m_chart.m_chartManager != null)
                        m_chart.m_chartManager.BeginSeriesDrag(m_chart, this, series);
                }
            }

            // If a band or another series was selected then select only it: every other series
            // is reset to idle, so at most one item stays active after the press.
            SeriesBaseXY selectedSeries = selectedSeriesBand ?? selectedOtherSeries;
            if (selectedSeries != null)
            {
                foreach (SeriesBaseXY series in seriesList)
                {
                    if (series != selectedSeries)
                        SetMousedItemToIdle(series);
                }
                return true;
            }

            // Return if one of line series was selected, or a series is still the moused item:
            // no need to handle view manipulation because series object is always under the graph view.
            if (itemHit || m_moMouseObject.Item is SeriesBaseXY)
                return true;

            // Line cursors behind, then annotations behind.
            if (CursorsMouseDown(eventArguments, bViewBypassed, true) || AnnotationsMouseDown(eventArguments, bViewBypassed, true))
                return true;
            bool bAspectRatioOn = m_zoomPanOptions.m_aspectRatio.m_aspectRatio != ViewAspectRatio.Off;

            bool leftButtonPressed = (eventArguments.LeftButton == MouseButtonState.Pressed);
            bool rightButtonPressed = (eventArguments.RightButton == MouseButtonState.Pressed);

            // Shift and Ctrl count only when enabled in the zoom and pan options, so a
            // disabled modifier acts as if it were not held.
            bool shiftPressed = (m_zoomPanOptions.m_bShiftEnabled && (m_chart.GetModifierKeys() & ModifierKeys.Shift) != 0);
            bool ctrlPressed = (m_zoomPanOptions.m_bCtrlEnabled && (m_chart.GetModifierKeys() & ModifierKeys.Control) != 0);
            // With an aspect ratio set, either modifier zooms both axes, so the ratio is kept.
            bool zoomHorizontal = shiftPressed || (bAspectRatioOn && ctrlPressed);
            bool zoomVertical = ctrlPressed || (bAspectRatioOn && shiftPressed);

            VLE(eventArguments);

            // Map item under the mouse: the left button presses it.
            if (m_map != null && m_map.m_MapItemMouseOver != null && leftButtonPressed)
                m_map.OnMouseDownMapItemEvent(m_map.m_MapItemMouseOver, m_map.m_iMouseOverMapItemLayer);

            bool mouseInsideGraph = mouseX > m_iMarginLeft && mouseX < m_chart.PixelWidth - m_iMarginRight && mouseY > m_iMarginTop && mouseY < m_chart.PixelHeight - m_iMarginBottom;

            // The zoom-in path runs for whichever button is mapped to Zoom.
            if ((m_zoomPanOptions.m_mouseButtonActionLeft == MouseButtonAction.Zoom && leftButtonPressed)
                || (m_zoomPanOptions.m_mouseButtonActionRight == MouseButtonAction.Zoom && rightButtonPressed))
            {
                m_moMouseObject.Item = null;
                // Mouse is inside graph (the left and top margin lines included)!
                if (mouseX >= m_iMarginLeft && mouseX < m_chart.PixelWidth - m_iMarginRight && mouseY >= m_iMarginTop && mouseY < m_chart.PixelHeight - m_iMarginBottom)
                {
                    if (zoomHorizontal || zoomVertical)
                    {
                        ZoomPanState = ZoomPanStates.ZoomRectangle;
                        // A modifier press zooms one step at the press point by the zoom
                        // factor, rather than starting a rectangle.
                        ZoomToFit(m_pnMouseDownCoord, m_zoomPanOptions.m_dZoomFactor, zoomHorizontal, zoomVertical, false, false);
                    }
                    else
                    {
                        // Check if GraphView title is being hit.
                        bool bTreatAsZoomRect = true;
                        AnnotationXY title = m_chart.m_objUltimateSurveyor;
                        if (title != null)
                        {
                            // Mouse interaction is turned on only for this hit test and then
                            // turned back off; the selection and action the test may set are reset
                            // afterwards, so the title does not hold the mouse.
                            title.m_bMouseInteraction = true;
                            if (HandleMouseDownAction(eventArguments, bViewBypassed, title))
                                bTreatAsZoomRect = false;
                            title.m_bMouseInteraction = false;
                            title.O = false;
                            title.m_actionInUse = AnnotationBase.ActionInUse.None;
                        }
                        if (bTreatAsZoomRect)
                        {
                            // Records the rectangle's anchor; the moves draw the rectangle from it.
                            m_pointMouseZoomStart = new PointInt(mouseX, mouseY);
                            ChangeChartMousePointer(MouseCursors.Cross);
                            ZoomPanState = ZoomPanStates.ZoomRectangle;
                        }
                    }

                    // Nothing from an earlier press is carried into the new zoom.
                    m_smallDrawRectangle = System.Drawing.RectangleF.Empty;
                    m_smallMouseTrackRectangle = System.Drawing.RectangleF.Empty;
                    return true;
                }
            }
            // The opposite button to the Zoom mapping zooms out with the reciprocal factor.
            // For example, a factor of 2 gives 0.5. It acts only with a modifier held; without
            // one the press falls through to the pan check.
            if ((m_zoomPanOptions.m_mouseButtonActionLeft == MouseButtonAction.Zoom && rightButtonPressed)
                || (m_zoomPanOptions.m_mouseButtonActionRight == MouseButtonAction.Zoom && leftButtonPressed))
            {
                m_moMouseObject.Item = null;
                if (mouseInsideGraph && (zoomHorizontal || zoomVertical))
                {
                    ZoomPanState = ZoomPanStates.ZoomRectangle;
                    ZoomToFit(m_pnMouseDownCoord, 1.0 / m_zoomPanOptions.m_dZoomFactor, zoomHorizontal, zoomVertical, false, false);
                    return true;
                }
            }

            if ((m_zoomPanOptions.m_mouseButtonActionLeft == MouseButtonAction.Pan && leftButtonPressed)
                || (m_zoomPanOptions.m_mouseButtonActionRight == MouseButtonAction.Pan && rightButtonPressed))
            {
                m_moMouseObject.Item = null;
                if (mouseInsideGraph)
                {
                    // The ranges of the axes are stored at the pan start, so the pan is measured
                    // from these start values.
                    m_pointPanStart = new PointInt(mouseX, mouseY);
                    BFC(mouseX, mouseY, true);
                    ZoomPanState = ZoomPanStates.Pan;
                    // The map, if any, is given the same start point.
                    if (m_map != null)
                        m_map.StartPan(m_pointPanStart);
                    return true;
                }
            }

            // No item, zoom or pan took the press.
            return false;
        }

        /// <summary>
        /// Routes a button release to the chart's interactive parts in a fixed order: title,
        /// scrollbars, legend boxes, map legends, the title items, annotations and cursors in front,
        /// axes, event markers, series, and then cursors and annotations behind. The first part to
        /// take the mouse clears isItemFree, and parts handled later are set idle. A zoom rectangle
        /// is applied and a pan is ended here.
        /// </summary>
        protected override bool MouseUp(MouseEventArgs eventArguments, MouseEventType eventType, LightningChart chart)
        {
            if (m_chart == null)
                return false;

            // Negated once here because every handler takes the "not over graph" form.
            bool mouseNotOverGraph = !m_bMouseIsOverGraph;
            bool isItemFree = true;
            bool handled = false;
            bool zooming = ZoomPanState == ZoomPanStates.ZoomRectangle;

            if (!zooming && m_chart.m_title != null && m_chart.m_title.m_bVisible && m_chart.m_title.m_bMouseInteraction)
                HandleMouseUpAction(eventArguments, eventType, mouseNotOverGraph, ref isItemFree, ref handled, m_chart.m_title);

            HandleHorizontalScrollBarsMouseUp(eventArguments, eventType, mouseNotOverGraph, ref isItemFree, ref handled);
            HandleVerticalScrollBarsMouseUp(eventArguments, eventType, mouseNotOverGraph, ref isItemFree, ref handled);

            // For LegendBox MouseObject (legendbox itself and individual series)
            int xAbsolute = chart.m_iMouseX;
            int yAbsolute = chart.m_iMouseY;

            foreach (LegendBoxXY legendBox in zooming ? new LegendBoxXY[0] : MouseLegendBoxes())
            {
                // The owners are cleared on a hit (LegendBoxHit), so a stale hit from an earlier event cannot toggle a
                // series.
                if (LegendBoxHit(legendBox, xAbsolute, yAbsolute))
                {
                    foreach (SeriesBaseXY series in GetAll2DSeries())
                    {
                        LegendBoxMouseObject legendBoxMouseObject = series;
                        if (legendBox.m_bShowCheckboxes && legendBoxMouseObject.OnMouseClick(xAbsolute, yAbsolute, legendBox, this))
                        {
                            // Toggle series' visibility based on checkbox click. The field and the
                            // dependency property are both updated; SetCurrentValue keeps any binding
                            // on VisibleProperty alive.
                            if (legendBox.m_mouseSeriesOwner != null)
                            {
                                series.m_bVisible = !series.m_bVisible;
                                series.SetCurrentValue(SeriesBaseXY.VisibleProperty, series.m_bVisible);
                                // The legend box reports the series and its new visibility.
                                legendBox.m_checkBoxSeries = series;
                                legendBox.RaiseCheckBoxStateChanged();
                            }

                            // Showing or hiding a bar series changes how the remaining bars
                            // are laid out.
                            if (series is BarSeries)
                                SetInNavigationMode_BarSeries_Others();

                            series.XOB();

                            // A checkbox click ends all processing, so nothing behind the
                            // legend sees this release.
                            return true;
                        }
                        if (!legendBox.m_bShowCheckboxes && !legendBox.m_bMoveFromSeriesTitle && legendBoxMouseObject.OnMouseClick2(xAbsolute, yAbsolute, legendBox, this))
                            return true;
                    }
                }

                HandleMouseUpAction(eventArguments, eventType, mouseNotOverGraph, ref isItemFree, ref handled, legendBox);
            }

            // The map's weather legend boxes, the last-added tile layer (drawn on top) first.
            foreach (FenteToLegendBox fenteToLegendBox in MouseMapLegendBoxes())
                HandleMouseUpAction(eventArguments, eventType, mouseNotOverGraph, ref isItemFree, ref handled, fenteToLegendBox);

            // The title items: reverse order gives the topmost item first claim on isItemFree.
            if (!zooming)
            {
                foreach (TitleBase title in MouseTitleItems())
                    HandleMouseUpAction(eventArguments, eventType, mouseNotOverGraph, ref isItemFree, ref handled, title);
            }

            // Items are dispatched only while no zoom or pan goes on. Annotations in front come
            // before cursors and axes, so foreground objects take priority.
            if (ZoomPanState == ZoomPanStates.None)
            {
                HandleAnnotationsMouseUp(eventArguments, eventType, mouseNotOverGraph, ref isItemFree, ref handled, false);
                HandleCursorsMouseUp(eventArguments, eventType, mouseNotOverGraph, ref isItemFree, ref handled, false);

                // A dragged series whose dragging was disabled is dropped, so the release is
                // handled as an ordinary click.
                if (EDC != null && EDC.m_bDisableDragging)
                    EDC = null;
                List<SeriesBaseXY> listCachedSeriesAll = m_chart.GetSeriesByMouseOrder();
                List<AxisXYBase> axes = new List<AxisXYBase>(m_listYAxes);
                axes.AddRange(m_listXAxes);
                if (EDC == null)
                {
                    foreach (AxisXYBase aAxis in axes)
                    {
                        handled |= m_moMouseObject.Item == aAxis;

                        if (aAxis.HandleMouseEvents(eventArguments, eventType, MouseEventSource.View, true, mouseNotOverGraph, false))
                        {
                            if (!isItemFree)
                                SetMousedItemToIdle(aAxis);
                            else
                                m_moMouseObject.Item = aAxis;

                            isItemFree = false;
                            handled = true;
                        }
                        // Layered drawing is set on every axis whether or not it was hit.
                        aAxis.DrawLayered = true;
                    }

                    HandleEventMarkersMouseUp(eventArguments, eventType, listCachedSeriesAll, mouseNotOverGraph, ref isItemFree, ref handled);

                    // Once an axis or event marker has handled the release, series are not tested.
                    // Only the background annotations still run.
                    if (handled)
                    {
                        HandleAnnotationsMouseUp(eventArguments, eventType, mouseNotOverGraph, ref isItemFree, ref handled, true);
                        return true;
                    }
                }
                else
                {
                    #region A series is being dragged

                    // Dropping onto an axis that accepts series: reassign only if the index
                    // differs. In every case the drag ends and the axis becomes the moused item.
                    // Any axis in a mouse action consumes the release, even when no drop took place.
                    foreach (AxisXYBase axis in axes)
                    {
                        axis.HandleMouseEvents(eventArguments, eventType, MouseEventSource.View, true, mouseNotOverGraph, false);

                        if (axis.m_drawingMode == AxisXYBase.drawingMode.ChartBuilding && axis.m_bAllowSeriesDragDrop)
                        {
                            AxisY axisY = axis as AxisY;
                            int assignIndex = axisY != null ? m_listYAxes.IndexOf(axisY) : m_listXAxes.IndexOf((AxisX)axis);
                            if ((axisY != null ? EDC.m_iAssignYAxisIndex : EDC.m_iAssignXAxisIndex) != assignIndex)
                            {
                                if (axisY != null)
                                    EDC.AssignYAxisIndex = assignIndex;
                                else
                                    EDC.AssignXAxisIndex = assignIndex;
                                CalculateSeriesScreenCoords(true);

                                EDC.MouseState = MouseItemBase.ObjectMouseState.Idle;
                                Invalidate(this, EDC, 1u, "");
                            }
                            if (m_chart.m_chartManager != null)
                                m_chart.m_chartManager.DroppedByChartManager(m_chart, this, EDC);

                            EDC.MouseState = MouseItemBase.ObjectMouseState.Idle;
                            EDC.XOB();
                            EDC = null;

                            m_moMouseObject.Item = axis;
                            HandleAnnotationsMouseUp(eventArguments, eventType, mouseNotOverGraph, ref isItemFree, ref handled, true);
                            return true;
                        }

                        if (axis.AxisMouseState != AxisXYBase.AxisMouseStates.None)
                        {
                            HandleAnnotationsMouseUp(eventArguments, eventType, mouseNotOverGraph, ref isItemFree, ref handled, true);
                            return true;
                        }
                    }

                    // No axis accepted the drop, so the chart manager gets the series together
                    // with the absolute drop point.
                    if (m_chart.m_chartManager != null)
                        m_chart.m_chartManager.DropSeries(m_chart, this, EDC, new System.Drawing.Point(xAbsolute, yAbsolute));

                    HandleEventMarkersMouseUp(eventArguments, eventType, listCachedSeriesAll, mouseNotOverGraph, ref isItemFree, ref handled);

                    if (handled)
                    {
                        HandleCursorsMouseUp(eventArguments, eventType, mouseNotOverGraph, ref isItemFree, ref handled, true);
                        HandleAnnotationsMouseUp(eventArguments, eventType, mouseNotOverGraph, ref isItemFree, ref handled, true);
                        return true;
                    }

                    #endregion
                }

                // Series are tested after axes and markers, so those have priority. Cursors and
                // annotations behind the series come after.
                handled |= HandleSeriesMouseUp(eventArguments, eventType, mouseNotOverGraph, ref isItemFree, listCachedSeriesAll);

                HandleCursorsMouseUp(eventArguments, eventType, mouseNotOverGraph, ref isItemFree, ref handled, true);
                HandleAnnotationsMouseUp(eventArguments, eventType, mouseNotOverGraph, ref isItemFree, ref handled, true);

                if (handled)
                    return true;
            }
            else if (zooming)
            {
                #region Zoom operation

                if (m_zoomPanOptions.m_mouseButtonActionLeft == MouseButtonAction.Zoom || m_zoomPanOptions.m_mouseButtonActionRight == MouseButtonAction.Zoom)
                {
                    bool isCrossedLeft = false, isCrossedRight = false, isCrossedTop = false, isCrossedBottom = false;

                    // When zooming is limited to the graph, the end point is clamped to the graph
                    // area, and the crossed edges stay fixed in the zoom.
                    if (m_zoomPanOptions.m_bRectangleZoomLimitInsideGraph)
                        CalculateCoordinatesInsideGraph(ref xAbsolute, ref yAbsolute, out isCrossedLeft, out isCrossedRight, out isCrossedTop, out isCrossedBottom);

                    HandleRectangleZoom(m_pointMouseZoomStart.X, m_pointMouseZoomStart.Y, xAbsolute, yAbsolute, isCrossedLeft, isCrossedRight, isCrossedTop, isCrossedBottom);
                    SetMousedItemToIdle(m_moMouseObject.Item as MouseItemBase);

                    handled = true;
                }

                // Global for both Rubber Band zoom & panning
                m_smallDrawRectangle = System.Drawing.RectangleF.Empty;
                m_smallMouseTrackRectangle = System.Drawing.RectangleF.Empty;

                ZoomPanState = ZoomPanStates.None;
                #endregion
            }
            else if (ZoomPanState == ZoomPanStates.Pan)
            {
                #region Pan-operation end

                if (m_map != null)
                    m_map.ResetPanDelta();

                ZoomPanState = ZoomPanStates.None;

                // The pan flag is one-shot: it is reset here and marks this release as handled.
                if (WAC)
                {
                    WAC = false;
                    return true;
                }

                #endregion
            }

            return handled;
        }

        /// <summary>
        /// Routes a click to chart items in a fixed priority order: title, scroll bars, legend
        /// boxes, map legend boxes, title items, front annotations, front cursors, chart markers,
        /// series markers, axes, series, back cursors and back annotations. The first item that
        /// leaves the Idle state usually becomes the moused item and stops the search. False when
        /// no item took the click.
        /// </summary>
        protected override bool MouseClicked(MouseEventArgs eventArguments, MouseEventType eventType, LightningChart chart)
        {
            if (m_chart == null)
                return false;

            // Base.
            base.MouseClicked(eventArguments, eventType, chart);

            bool select = false;
            // The value passed to every item below as the outside-graph flag, the same for all
            // items in this call.
            bool mouseInView = !m_bMouseIsOverGraph;
            int iCurrX = chart.m_iMouseX;
            int iCurrY = chart.m_iMouseY;

            // Title (treated as if over the view always).
            if (m_chart.m_title != null && m_chart.m_title.m_bVisible && m_chart.m_title.m_bMouseInteraction && ItemClicked(eventArguments, eventType, m_chart.m_title, true, mouseInView))
                return true;

            // Scroll bars
            if (HandleHorizontalScrollBarsClicked(eventArguments, eventType, mouseInView) || HandleVerticalScrollBarsClicked(eventArguments, eventType, mouseInView))
                return true;

            // Legend boxes (top down)
            foreach (LegendBoxXY legendBox in MouseLegendBoxes())
            {
                if (LegendBoxHit(legendBox, iCurrX, iCurrY))
                {
                    // With checkboxes shown, checkbox and title clicks are tested; the squares only
                    // when checkboxes are hidden and the box does not move from series titles.
                    foreach (LegendBoxMouseObject ser3 in GetAll2DSeries())
                    {
                        if (legendBox.m_bShowCheckboxes ? ser3.OnMouseClick(iCurrX, iCurrY, legendBox, this)
                            : !legendBox.m_bMoveFromSeriesTitle && ser3.OnMouseClick2(iCurrX, iCurrY, legendBox, this))
                            return true;
                    }
                }

                // General legend box checker
                if (ItemClicked(eventArguments, eventType, legendBox, true, mouseInView))
                    return true;
            }

            // Is map view: the topmost layer's weather legend box gets the click first.
            foreach (FenteToLegendBox fenteToLegendBox in MouseMapLegendBoxes())
            {
                if (ItemClicked(eventArguments, eventType, fenteToLegendBox, false, mouseInView))
                    return true;
            }

            // Title items: items added later have priority over earlier ones.
            foreach (TitleBase title in MouseTitleItems())
            {
                if (ItemClicked(eventArguments, eventType, title, false, mouseInView))
                    return true;
            }

            // Annotations in front.
            if (AnnotationClicked(eventArguments, eventType, mouseInView, false))
                return true;

            // Cursors in front; tracks a cursor already being dragged, or else the first one that
            // reacted, so the marker checks below can hand the hover back to it.
            LineSeriesCursor lastMouse = null;
            select |= CursorsClicked(eventArguments, eventType, mouseInView, false, ref lastMouse);

            // Markers: a marker out of Idle but no longer under the pointer is only reset.
            for (int iMarker = m_listChartEventMarkers.Count - 1; 0 <= iMarker; iMarker--)
            {
                ChartEventMarker marker = m_listChartEventMarkers[iMarker];
                // The marker's own return value also counts as a selection, even when its state
                // stays Idle.
                select |= marker.HandleMouseEvents(eventArguments, eventType, MouseEventSource.View, false, mouseInView, false);
                if (marker.MouseState != MouseItemBase.ObjectMouseState.Idle)
                {
                    MarkerClicked(marker, lastMouse);
                    return true;
                }
            }
            // Go through all series to get series markers.
            List<SeriesBaseXY> seriesList = m_chart.GetSeriesByMouseOrder();
            foreach (SeriesBaseXY series in seriesList)
            {
                IList<SeriesEventMarker> list2 = GetSeriesEventMarkers(series);
                for (int iMarker = (list2 != null ? list2.Count : 0) - 1; 0 <= iMarker; iMarker--)
                {
                    SeriesEventMarker marker = list2[iMarker];
                    marker.HandleMouseEvents(eventArguments, eventType, MouseEventSource.View, false, mouseInView, false);
                    if (marker.MouseState != MouseItemBase.ObjectMouseState.Idle)
                    {
                        select = true;
                        if (MarkerClicked(marker, lastMouse))
                            return true;
                    }
                }
            }

            // If a series marker was found don´t do other mouse operations.
            if (select)
                return true;

            // Axes: every axis is processed even after one is selected. When several react, the
            // last one in the list becomes the moused item.
            List<AxisXYBase> axes = new List<AxisXYBase>(m_listYAxes);
            axes.AddRange(m_listXAxes);
            foreach (AxisXYBase axis in axes)
            {
                axis.HandleMouseEvents(eventArguments, eventType, MouseEventSource.View, true, mouseInView, false);
                if (axis.m_drawingMode != AxisXYBase.drawingMode.None)
                {
                    select = true;
                    m_moMouseObject.Item = axis;
                }
            }

            // Series may take the mouse only if nothing else took it above.
            bool emptyToBe = m_moMouseObject.Item == null;
            select |= HandleSeriesMouseUp(eventArguments, eventType, mouseInView, ref emptyToBe, seriesList);

            // If any other object takes select skip the cursors and annotations behind.
            if (select || CursorsClicked(eventArguments, eventType, mouseInView, true, ref lastMouse) || AnnotationClicked(eventArguments, eventType, mouseInView, true))
                return true;

            // Nothing took the click: the map is hit-tested, and a left click presses the map item
            // under the mouse.
            VLE(eventArguments);
            MouseButtonEventArgs buttonArgs = eventArguments as MouseButtonEventArgs;
            if (m_map != null && m_map.m_MapItemMouseOver != null && buttonArgs != null && buttonArgs.ChangedButton == MouseButton.Left)
                m_map.OnMouseDownMapItemEvent(m_map.m_MapItemMouseOver, m_map.m_iMouseOverMapItemLayer);

            // False means no item took the event.
            return false;
        }

        /// <summary>The view's legend boxes that take the mouse (visible, with mouse interaction), last (topmost) first.</summary>
        private IEnumerable<LegendBoxXY> MouseLegendBoxes()
        {
            for (int i = (m_listLegendBoxes != null ? m_listLegendBoxes.Count : 0) - 1; 0 <= i; i--)
            {
                LegendBoxXY legendBox = m_listLegendBoxes[i];
                if (legendBox != null && legendBox.m_bVisible && legendBox.m_bMouseInteraction)
                    yield return legendBox;
            }
        }

        /// <summary>
        /// Whether the point is on the legend box, inclusive on all four edges of its border rectangle (a press on the
        /// border line counts as inside); on a hit the box's series owners are cleared for its entries' tests.
        /// </summary>
        private static bool LegendBoxHit(LegendBoxXY legendBox, int x, int y)
        {
            if (x < legendBox.m_borderRect.X || x > legendBox.m_borderRect.Right || y < legendBox.m_borderRect.Y || y > legendBox.m_borderRect.Bottom)
                return false;
            legendBox.m_mouseSeriesOwner = null;
            legendBox.m_clickedSeriesOwner = null;
            return true;
        }

        /// <summary>
        /// The press on the annotations in front or behind, last first; none while a zoom rectangle is drawn, so a drag in
        /// progress is not taken over by an annotation.
        /// </summary>
        private bool AnnotationsMouseDown(MouseEventArgs eventArguments, bool bViewBypassed, bool behind)
        {
            if (ZoomPanState == ZoomPanStates.ZoomRectangle)
                return false;
            for (int i = m_listAnnotations.Count - 1; 0 <= i; i--)
            {
                if (m_listAnnotations[i].m_bBehind == behind && HandleMouseDownAction(eventArguments, bViewBypassed, m_listAnnotations[i]))
                    return true;
            }
            return false;
        }

        /// <summary>The press on the line cursors in front or behind, in list order.</summary>
        private bool CursorsMouseDown(MouseEventArgs eventArguments, bool bViewBypassed, bool behind)
        {
            for (int i = 0; i < m_listCursors.Count; i++)
            {
                if (m_listCursors[i].m_bBehind == behind && HandleMouseDownAction(eventArguments, bViewBypassed, m_listCursors[i]))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// The weather legend boxes that take the mouse (visible, with mouse interaction) of the map's visible tile
        /// layers, from the last layer (drawn on top) to the first; street map and satellite layers have none.
        /// </summary>
        private IEnumerable<FenteToLegendBox> MouseMapLegendBoxes()
        {
            for (int i = (m_map != null ? m_map.m_listTileLayers.Count : 0) - 1; 0 <= i; i--)
            {
                TileLayer tileLayer = m_map.m_listTileLayers[i];
                if (!tileLayer.m_bVisible || tileLayer.m_layerType == TileLayer.LayerType.Street || tileLayer.m_layerType == TileLayer.LayerType.Satellite)
                    continue;
                FenteToLegendBox fenteToLegendBox = tileLayer.m_fenteToConfig.m_fenteToLegendBox;
                if (fenteToLegendBox.m_bVisible && fenteToLegendBox.m_bMouseInteraction)
                    yield return fenteToLegendBox;
            }
        }

        /// <summary>The titles of the view's title text items (m_listTitlesY, MCC, PCC), each list from last to first.</summary>
        private IEnumerable<TitleBase> MouseTitleItems()
        {
            foreach (List<BatchTextDrawItem> titleItems in new List<BatchTextDrawItem>[] { m_listTitlesY, MCC, PCC })
            {
                for (int i = titleItems.Count - 1; 0 <= i; i--)
                {
                    TitleBase title = titleItems[i].m_titleRelated as TitleBase;
                    if (title != null)
                        yield return title;
                }
            }
        }

        /// <summary>A click on one item: true when it left Idle, and it becomes the moused item.</summary>
        private bool ItemClicked(MouseEventArgs eventArguments, MouseEventType eventType, MouseItemBase item, bool testMouseOver, bool mouseInView)
        {
            item.HandleMouseEvents(eventArguments, eventType, MouseEventSource.View, testMouseOver, mouseInView, false);
            if (item.MouseState == MouseItemBase.ObjectMouseState.Idle)
                return false;
            m_moMouseObject.Item = item;
            return true;
        }

        /// <summary>
        /// A click on the annotations in front or behind, last first. Only one annotation may be
        /// selected at a time: the others are deselected and drawn again, and the view is notified
        /// only if something actually changed.
        /// </summary>
        private bool AnnotationClicked(MouseEventArgs eventArguments, MouseEventType eventType, bool mouseInView, bool behind)
        {
            for (int iAnnotation = m_listAnnotations.Count - 1; iAnnotation >= 0; iAnnotation--)
            {
                AnnotationXY annotation = m_listAnnotations[iAnnotation];
                if (annotation.m_bBehind != behind || !ItemClicked(eventArguments, eventType, annotation, false, mouseInView))
                    continue;
                if (annotation.O)
                {
                    // Remove selection from other notes.
                    bool changedDrag = false;
                    foreach (AnnotationXY annot2 in m_listAnnotations)
                    {
                        if (annot2 != annotation && annot2.O)
                        {
                            annot2.O = false;
                            annot2.ClearRenderValues();
                            changedDrag = true;
                        }
                    }
                    if (changedDrag)
                        Invalidate(this, this, 0, "");
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// A click on the cursors in front or behind, in list order; true when one reacted. A dragged
        /// cursor that did not end up as the moused item is remembered, so the drag is not lost when
        /// another cursor becomes the current item.
        /// </summary>
        private bool CursorsClicked(MouseEventArgs eventArguments, MouseEventType eventType, bool mouseInView, bool behind, ref LineSeriesCursor lastMouse)
        {
            bool select = false;
            foreach (LineSeriesCursor cursor in m_listCursors)
            {
                if (cursor.m_bBehind != behind)
                    continue;
                if (cursor.MouseState == MouseItemBase.ObjectMouseState.Drag)
                    lastMouse = cursor;
                if (ItemClicked(eventArguments, eventType, cursor, false, mouseInView))
                {
                    if (lastMouse == null)
                        lastMouse = cursor;
                    select = true;
                }
            }
            if (lastMouse != null && lastMouse != m_moMouseObject.Item)
                m_lastMouseLastDrag = lastMouse;
            return select;
        }

        /// <summary>
        /// A clicked marker: un-hovered when the mouse is not over it; when the mouse is over the
        /// cursor too, the cursor keeps the hover (true: the click ends there).
        /// </summary>
        private bool MarkerClicked(EventMarkerCommonBase marker, LineSeriesCursor lastMouse)
        {
            if (!marker.m_bMouseOver)
            {
                // Mouse is not over object so un-hover it.
                SetMousedItemToIdle(marker);
            }
            else if (lastMouse != null && lastMouse.m_bMouseOver)
            {
                // Mouse is over the cursor, so un-hover the marker; the cursor is hovered in the
                // next pass.
                m_moMouseObject.Item = lastMouse;
                SetMousedItemToIdle(marker);
                return true;
            }
            else
            {
                m_moMouseObject.Item = marker;
            }
            return false;
        }

        /// <summary>The event markers of a series: only point-line, stock and high-low series carry them.</summary>
        private static IList<SeriesEventMarker> GetSeriesEventMarkers(SeriesBaseXY series)
        {
            if (series is PointLineSeriesBase)
                return (series as PointLineSeriesBase).m_listSeriesEventMarkers;
            if (series is StockSeries)
                return (series as StockSeries).m_listSeriesEventMarkers;
            if (series is HighLowSeriesBase)
                return (series as HighLowSeriesBase).m_listSeriesEventMarkers;
            return null;
        }

        /// <summary>
        /// Walks annotations from last to first so the topmost is hit first. Only annotations whose
        /// m_bBehind matches the argument are handled, which lets the caller process foreground and
        /// background annotations at different points.
        /// </summary>
        private void HandleAnnotationsMouseUp(MouseEventArgs eventArguments, MouseEventType eventType, bool mouseNotOverGraph, ref bool isItemFree, ref bool handled, bool behind)
        {
            for (int index = m_listAnnotations.Count - 1; index >= 0; index--)
            {
                if (m_listAnnotations[index].m_bBehind == behind)
                    HandleMouseUpAction(eventArguments, eventType, mouseNotOverGraph, ref isItemFree, ref handled, m_listAnnotations[index]);
            }
        }

        /// <summary>The release on the cursors in front or behind, in list order.</summary>
        private void HandleCursorsMouseUp(MouseEventArgs eventArguments, MouseEventType eventType, bool mouseNotOverGraph, ref bool isItemFree, ref bool handled, bool behind)
        {
            foreach (LineSeriesCursor cursor in m_listCursors)
            {
                if (cursor.m_bBehind == behind)
                    HandleMouseUpAction(eventArguments, eventType, mouseNotOverGraph, ref isItemFree, ref handled, cursor);
            }
        }

        /// <summary>
        /// Only point-line, stock and high-low series carry event markers; other series types are
        /// skipped. The markers of each series are visited last to first.
        /// </summary>
        private void HandleEventMarkersMouseUp(MouseEventArgs eventArguments, MouseEventType eventType, List<SeriesBaseXY> seriesList, bool mouseNotOverGraph, ref bool isItemFree, ref bool handled)
        {
            foreach (SeriesBaseXY series in seriesList)
            {
                IList<SeriesEventMarker> markers = GetSeriesEventMarkers(series);
                for (int index = (markers != null ? markers.Count : 0) - 1; index >= 0; index--)
                    HandleMouseUpAction(eventArguments, eventType, mouseNotOverGraph, ref isItemFree, ref handled, markers[index]);
            }
        }

        /// <summary>
        /// Runs the release hit-test over every series and makes at most one of them the moused
        /// item; any other series that reports a hit is set idle. The first band over other series
        /// wins over every other hit. Returns true when any series left the idle state.
        /// </summary>
        private bool HandleSeriesMouseUp(MouseEventArgs eventArguments, MouseEventType eventType, bool mouseNotOverGraph, ref bool isItemFree, List<SeriesBaseXY> seriesList)
        {
            // Series hit after the first one, to be set idle.
            List<SeriesBaseXY> otherSeries = new List<SeriesBaseXY>(seriesList.Count);
            Band hitBand = null;
            SeriesBaseXY hitSeries = null;
            bool anyHit = false;
            foreach (SeriesBaseXY series in seriesList)
            {
                series.HandleMouseEvents(eventArguments, eventType, MouseEventSource.View, true, mouseNotOverGraph, false);
                if (series.MouseState == MouseItemBase.ObjectMouseState.Idle)
                    continue;
                anyHit = true;
                if (hitBand == null && series is Band && (series as Band).m_bOverlapsOtherSeries)
                {
                    hitBand = series as Band;
                    continue;
                }
                if (hitSeries == null)
                    hitSeries = series;
                else
                    otherSeries.Add(series);
            }
            // Only one series may be active at once: the winner replaces another series as mouse
            // item, or is reset itself when a non-series item already holds the mouse. All losing
            // series are reset.
            SeriesBaseXY winner = hitBand ?? hitSeries;
            MouseItemBase currentItem = m_moMouseObject.Item as MouseItemBase;
            if (winner != null)
            {
                if (isItemFree)
                {
                    m_moMouseObject.Item = winner;
                    isItemFree = false;
                }
                else if (currentItem != winner)
                {
                    if (currentItem is SeriesBaseXY)
                    {
                        SetMousedItemToIdle(currentItem);
                        m_moMouseObject.Item = winner;
                    }
                    else if (hitBand == null && currentItem != null && currentItem.MouseState == MouseItemBase.ObjectMouseState.Idle)
                    {
                        // An idle holder gives way to the series; on mouse up the pinned cursor is
                        // released as well.
                        if (eventType == MouseEventType.Up)
                            m_lastMouseLastDrag = null;
                        m_moMouseObject.Item = winner;
                    }
                    else if (hitBand == null && currentItem != null && currentItem.MouseState == MouseItemBase.ObjectMouseState.Drag && !currentItem.m_bMouseOver)
                    {
                        SetMousedItemToIdle(currentItem);
                        m_moMouseObject.Item = winner;
                    }
                    else
                    {
                        SetMousedItemToIdle(winner);
                    }
                }
                if (hitBand != null && hitSeries != null)
                    SetMousedItemToIdle(hitSeries);
                foreach (SeriesBaseXY series in otherSeries)
                    SetMousedItemToIdle(series);
            }
            else if (currentItem != null)
            {
                // With no series hit, the pinned cursor is reset unless it is the current holder;
                // on mouse up an idle holder releases the pin.
                if (currentItem.MouseState == MouseItemBase.ObjectMouseState.Idle)
                {
                    if (eventType == MouseEventType.Up)
                        m_lastMouseLastDrag = null;
                }
                else if (currentItem.MouseState == MouseItemBase.ObjectMouseState.Drag && !currentItem.m_bMouseOver)
                {
                    SetMousedItemToIdle(currentItem);
                }
                else if (currentItem != m_lastMouseLastDrag)
                {
                    SetMousedItemToIdle(m_lastMouseLastDrag);
                }
            }
            return anyHit;
        }
    }
}
