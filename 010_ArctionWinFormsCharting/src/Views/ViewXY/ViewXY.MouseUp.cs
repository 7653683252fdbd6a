// Joined from 004's XY view (Views/ViewXY/Arction.LightningChartUltimate.cs: MouseOverGraph, MouseClicked, MouseUp)
// under this build's names. The press (MouseDown) already walks the view's items in their order and keeps the one
// that took it (ViewBase's m_mouseDownItem, which the base hands to a click as m_mouseClickedItem), so the click and
// the release go to that item instead of walking them again; the release also drops a series dragged to another
// chart, applies a zoom rectangle (MouseZoomMouseUp) and ends a pan.
using System.Drawing;
using System.Windows.Forms;
using Arction.WinForms.Charting.SeriesXY;

namespace Arction.WinForms.Charting.Views.ViewXY
{
    public partial class ViewXY
    {
        /// <summary>
        /// Determines does a mouse event occur over the drawing area of the chart.
        /// </summary>
        protected override bool MouseOverGraph(int x, int y)
        {
            if (m_chart == null)
                return false;
            // Bounds are inclusive on all four sides, so a point exactly on a margin edge counts
            // as over the graph.
            return x >= m_iMarginLeft && x <= m_chart.m_iWidth - m_iMarginRight && y >= m_iMarginTop && y <= m_chart.m_iHeight - m_iMarginBottom;
        }

        /// <summary>
        /// Called when mouse events occur over a chart (a click or, through MouseDoubleClicked, a double click): the
        /// item the button was pressed on takes it and becomes the item under the mouse.
        /// </summary>
        protected override bool MouseClicked(MouseEventArgs eventArguments, MouseEventType eventType, LightningChartUltimate chart)
        {
            if (m_chart == null)
                return false;
            // The base handler runs first; its return value is ignored.
            base.MouseClicked(eventArguments, eventType, chart);

            // A click (or double click) on the legend box entry title the press went to is the title's.
            foreach (LegendBoxXY legendBox in m_listLegendBoxes ?? global::A.FB<LegendBoxXY>.A)
            {
                SeriesBaseXY series = legendBox.m_entrySeriesMouseDown as SeriesBaseXY;
                if (series != null && series.XV.C.Contains(chart.m_iMouseX, chart.m_iMouseY))
                {
                    legendBox.seriesTitleMouseAction(eventType);
                    return true;
                }
            }

            MouseItemBase item = m_mouseClickedItem;
            if (item == null || !item.m_bMouseInteraction)
                return false;
            item.ProcessMouseEvent(eventArguments, eventType, MouseActionSorce.Control, true, !m_bMouseIsOverGraph, false);
            if (item.m_mouseState == MouseItemBase.ObjectMouseState.Idle)
                return false;
            m_mouseObject.Item = item;
            return true;
        }

        /// <summary>
        /// Called when an mouse up event occurs over a chart.
        /// </summary>
        protected override bool MouseUp(MouseEventArgs eventArguments, MouseEventType eventType, LightningChartUltimate chart)
        {
            if (m_chart == null)
                return false;
            // itemFree goes false once an item claims the release; handled tells that one did.
            bool itemFree = true;
            bool handled = false;

            // A series being dragged (IU, kept by the move) is dropped: the chart manager moves it to the chart and
            // axis under the release and raises SeriesDragFinished (004's release gives it the drop point).
            if (IU != null && m_chart.m_chartManager != null)
                m_chart.m_chartManager.Internal_SeriesBeingDragDropped(m_chart, this, IU, new Point(chart.m_iMouseX, chart.m_iMouseY));
            IU = null;

            // The item the press went to ends its press or drag.
            if (m_mouseDownItem != null)
                HandleMouseUpAction(eventArguments, eventType, !m_bMouseIsOverGraph, ref itemFree, ref handled, m_mouseDownItem);

            // A legend box check box released where it was pressed shows or hides its series and raises
            // CheckBoxStateChanged; an entry title released where it was pressed raises SeriesTitleMouseUp.
            foreach (LegendBoxXY legendBox in m_listLegendBoxes ?? global::A.FB<LegendBoxXY>.A)
            {
                SeriesBaseXY series = legendBox.m_checkboxSeriesMouseDown as SeriesBaseXY;
                if (series != null && series.XV.A.Contains(chart.m_iMouseX, chart.m_iMouseY))
                {
                    series.Visible = !series.Visible;
                    legendBox.onCheckBoxStateChanged();
                    handled = true;
                }
                legendBox.m_checkboxSeriesMouseDown = null;
                series = legendBox.m_entrySeriesMouseDown as SeriesBaseXY;
                if (series != null && series.XV.C.Contains(chart.m_iMouseX, chart.m_iMouseY))
                {
                    legendBox.seriesTitleMouseAction(eventType);
                    handled = true;
                }
                legendBox.m_entrySeriesMouseDown = null;
            }

            if (ZoomPanState == ZoomPanStates.RectangleZooming)
            {
                // A rectangle drawn past the threshold is zoomed into; drawn right to left, the right-to-left zoom
                // action applies. Without one (a hot key zoom, a press without a drag) nothing more is done.
                if (VR != RectangleF.Empty || WR != RectangleF.Empty)
                {
                    OT.MouseDownReason = OT.m_mouseMode == ZE.F ? MouseDownReasonX.RightButtonFlippedZooming : MouseDownReasonX.RectangleZooming;
                    MouseZoomMouseUp(m_pnMouseDownCoord.X, m_pnMouseDownCoord.Y, m_pointMouseZoomCurrent.X, m_pointMouseZoomCurrent.Y, false, false, false, false);
                    handled = true;
                }
            }
            else if (ZoomPanState == ZoomPanStates.Pan)
            {
                // True only if the pointer actually moved the view (past the pan threshold), so a click without
                // movement is not reported as handled.
                handled |= CU;
            }
            return handled;
        }
    }
}
