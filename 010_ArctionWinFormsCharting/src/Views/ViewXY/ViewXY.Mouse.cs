// Written for this build from its callers (the XY view's mouse move and rectangle zoom code): the pieces of the
// mouse handling it calls and the tree leaves undeclared.
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.SeriesXY;

namespace Arction.WinForms.Charting.Views.ViewXY
{
    public partial class ViewXY
    {
        /// <summary>A zoom or pan under way takes the mouse move (true); otherwise the series get it.</summary>
        private bool ZoomPanMouseMove(MouseEventArgs eventArguments, MouseEventType eventType, bool blurring)
        {
            return ZoomPanState != YE.A;
        }

        /// <summary>The series the mouse works on (HandleMouseMoveAction gave it its state) shows its cursor, and the
        /// chart draws it again in its new state (highlight, drag).</summary>
        private void SeriesMouseMove(MouseEventArgs eventArguments, MouseEventType eventType, bool blurring)
        {
            MouseItemBase series = m_mouseObject.Item as MouseItemBase;
            if (series != null)
                series.SetProperCursor();
            if (m_graph != null)
                m_graph.Invalidate();
        }

        /// <summary>A band with items of its own under the mouse shows only its own indicator.</summary>
        private void HandleBandMouseMove(List<SeriesBaseXY> listSeries, Band band, SeriesBaseXY series, MouseItemBase.ObjectMouseState state)
        {
            EnableOnlyOwnParentMouseIndicator(listSeries, band, series, state);
        }

        /// <summary>A series' highlight changed: the chart draws again (each frame checks the licence).</summary>
        private void DoLicensingHitTest(bool mouseOver, SeriesBaseXY series)
        {
            if (m_graph != null)
                m_graph.Invalidate();
        }

        /// <summary>The map item under the mouse is the map's own (the map keeps it); true when there is one.</summary>
        private bool ComputeMouseHitsFromMap(MouseEventArgs eventArguments)
        {
            return m_map != null && m_map.m_mapItemMousedNow != null;
        }

        /// <summary>The zoom rectangle from the mouse-down point to the current point, within the graph area: a drag
        /// to the right zooms in (ZE.C), a drag to the left zooms out (ZE.F), no width or height gives none (ZE.A).</summary>
        private void ComputeRectangleZoomingRectangle(int startX, int startY, int currentX, int currentY)
        {
            int right = (m_graph != null ? m_graph.GraphAreaRight : currentX) - m_iMarginRight - 1;
            int bottom = (m_graph != null ? m_graph.GraphAreaBottom : currentY) - m_iMarginBottom - 1;
            OT.m_iX = Math.Max(m_iMarginLeft, Math.Min(startX, currentX));
            OT.m_iX2 = Math.Min(right, Math.Max(startX, currentX));
            OT.m_iY = Math.Max(m_iMarginTop, Math.Min(startY, currentY));
            OT.m_iY2 = Math.Min(bottom, Math.Max(startY, currentY));
            if (OT.m_iX2 <= OT.m_iX && OT.m_iY2 <= OT.m_iY)
                OT.m_mouseMode = ZE.A;
            else
                OT.m_mouseMode = currentX < startX ? ZE.F : ZE.C;
        }

        /// <summary>The end of an area selection: no zoom or pan is under way any more.</summary>
        private void FinishSelectArea()
        {
            OT.m_mouseMode = ZE.A;
            ZoomPanState = YE.A;
        }

        /// <summary>The zoom's start and stop points as the mouse gave them (the rectangle zoom, Zoom, reads them).</summary>
        private void MouseTransform(int startX, int startY, int stopX, int stopY)
        {
            OT.XPosStart = startX;
            OT.YPosStart = startY;
            OT.XPosCurr = stopX;
            OT.YPosCurr = stopY;
        }

        /// <summary>The values at the corners of a selected area on the selected axes (the first axes when none is
        /// selected).</summary>
        private void GetMinMaxValuesOfSelectedAreaCoordinates(int minX, int minY, int maxX, int maxY, out double minValueY, out double maxValueY,
            out double minValueX, out double maxValueX, bool useDIP, out AxisX axisX, out AxisY axisY)
        {
            axisX = OT.m_selectedXAxis ?? (m_listXAxes != null && m_listXAxes.Count > 0 ? m_listXAxes[0] : null);
            axisY = OT.m_selectedYAxis ?? (m_listYAxes != null && m_listYAxes.Count > 0 ? m_listYAxes[0] : null);
            minValueX = maxValueX = minValueY = maxValueY = 0;
            if (axisX != null)
            {
                axisX.CoordToValue(minX, out minValueX, false, useDIP);
                axisX.CoordToValue(maxX, out maxValueX, false, useDIP);
            }
            if (axisY != null)
            {
                // Y coordinates grow downwards: the bottom of the area is the minimum.
                axisY.CoordToValue(maxY, out minValueY, useDIP);
                axisY.CoordToValue(minY, out maxValueY, useDIP);
            }
        }

        /// <summary>The pan's events: before it (scrolling: BeforePanning, whose Cancel is kept in VT) and after it
        /// (scrolled: the computed ranges are applied and the chart draws the panned series; panned: Panned).</summary>
        private void Chart_OnSeriesScrolling()
        {
            DMD();
        }

        private void Chart_OnSeriesScrolled()
        {
            KMD(m_listXAxes, m_listYAxes);
            if (m_graph != null)
                m_graph.Invalidate();
        }

        private void Chart_OnSeriesPanned()
        {
            EMD();
        }

        /// <summary>The mouse-down of a laser cursor mode; this build has no laser cursor, nothing is done.</summary>
        private void HandleMouseDownLaserPoint(MouseEventArgs eventArguments)
        {
            // No laser cursor mode exists in this build (no option or item of the tree names one).
        }
    }
}
