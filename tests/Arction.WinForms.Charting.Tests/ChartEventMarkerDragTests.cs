using System;
using System.Drawing;
using System.Reflection;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.EventMarkers;
using Arction.WinForms.Charting.Views.ViewXY;
using Xunit;

namespace Arction.WinForms.Charting.Tests
{
    public class ChartEventMarkerDragTests
    {
        /// <summary>
        /// A chart marker at X 2 (pixel 130) at the graph centre (180) of a 400 x 300 graph at 50,30, X 0..10, is drawn
        /// with its 10 x 10 symbol's top left at 125,175. Pressed at 131,181, it starts its drag at 141,186 and is dragged
        /// to 171,201: the frame draws a dragged marker with no Y axis at RO + TO + GCB, the marker's grab shift (FCB)
        /// is added to the pointer's X, so the marker stands under the pointer as it was grabbed (its centre at
        /// 170,200), not short by the way before the drag started. The marker, its chart and view are made without
        /// their constructors (no drag tolerance, no axes, the chart not visible), so only the mouse steps run.
        /// </summary>
        [Fact]
        public void ADraggedMarkerIsMeasuredFromThePress()
        {
            var chart = Uninitialized.Make<LightningChartUltimate>();
            chart.m_viewXY = Uninitialized.Make<ViewXY>();
            chart.m_rd = Uninitialized.Make<Arction.RenderingEngineGDI.RenderingEngineGDI>();
            var symbol = Uninitialized.Make<PointShapeStyle>();
            symbol.m_fWidth = 10;
            symbol.m_fHeight = 10;
            var marker = Uninitialized.Make<ChartEventMarker>();
            marker.m_chart = chart;
            marker.m_owner = chart.m_viewXY;
            marker.m_bMouseInteraction = true;
            marker.m_bMoveByMouse = true;
            marker.m_symbol = symbol;
            marker.WTB = 125;
            marker.XTB = 175;

            Mouse(marker, chart, MouseEventType.Down, 131, 181);
            Mouse(marker, chart, MouseEventType.Moved, 141, 186);
            Mouse(marker, chart, MouseEventType.Moved, 171, 201);

            Assert.True(marker.CP);
            Assert.Equal(170, 171 + (int)marker.FCB);
            Assert.Equal(200, marker.RO + marker.TO + (int)marker.GCB);
        }

        /// <summary>
        /// A chart marker at X 5 on X 0..10 of a 500 x 360 chart (graph 50..450, 39.9 px per unit) is drawn with its 10 x 10
        /// symbol at 244,175. Pressed at its centre 249,180 and dragged 50 px to 299, the frame draws it under the
        /// pointer (294,175), so the click that Windows Forms raises before the release finds it and makes it
        /// Selected; the release still puts it where it was dropped (X 6.2406) and raises PositionChanged once. The
        /// marker, its X axis, chart and view are made without their constructors (no drag tolerance, the chart not
        /// visible; its width set on the control's bounds), so only the mouse steps and the release run, as the views
        /// pass them on (ProcessMouseEvent).
        /// </summary>
        [Fact]
        public void TheClickBeforeTheReleaseKeepsTheDrop()
        {
            LightningChartUltimate chart;
            ChartEventMarker marker = MarkerAtFive(out chart);
            int changed = 0;
            marker.PositionChanged += (sender, e) => changed++;

            Pass(marker, chart, MouseEventType.Down, 249, 180);
            Pass(marker, chart, MouseEventType.Moved, 259, 180);
            Pass(marker, chart, MouseEventType.Moved, 299, 180);
            marker.m_rectSymbolPage0 = new RectangleF(294, 175, 10, 10);
            Pass(marker, chart, MouseEventType.Clicked, 299, 180);
            Pass(marker, chart, MouseEventType.Up, 299, 180);

            Assert.Equal(6.2406, marker.m_dXValue, 4);
            Assert.Equal(1, changed);
        }

        /// <summary>
        /// The same marker dragged 50 px (249 to 299) loses its release: a press elsewhere (100,100) cancels the drag.
        /// A later plain click on the marker where the frame draws it again (at X 5, symbol at 244,175) commits no
        /// drop: the marker stays at X 5 and raises no PositionChanged. Made as above.
        /// </summary>
        [Fact]
        public void ACancelledDragAndAPlainClickLeaveTheMarkerInPlace()
        {
            LightningChartUltimate chart;
            ChartEventMarker marker = MarkerAtFive(out chart);
            int changed = 0;
            marker.PositionChanged += (sender, e) => changed++;

            Pass(marker, chart, MouseEventType.Down, 249, 180);
            Pass(marker, chart, MouseEventType.Moved, 259, 180);
            Pass(marker, chart, MouseEventType.Moved, 299, 180);
            marker.m_rectSymbolPage0 = new RectangleF(294, 175, 10, 10);
            Pass(marker, chart, MouseEventType.Down, 100, 100);
            marker.m_rectSymbolPage0 = new RectangleF(244, 175, 10, 10);
            Pass(marker, chart, MouseEventType.Down, 251, 180);
            Pass(marker, chart, MouseEventType.Clicked, 251, 180);
            Pass(marker, chart, MouseEventType.Up, 251, 180);

            Assert.Equal(5, marker.m_dXValue);
            Assert.Equal(0, changed);
        }

        /// <summary>
        /// The same marker with X range clipping on and graph clipping off, dragged 240 px (249 to 489) past the X axis
        /// maximum: the release keeps it at the axis maximum, X 10, as the drag draws it. Made as above, with chart options
        /// that leave the cursor alone.
        /// </summary>
        [Fact]
        public void ADropPastTheAxisIsClippedToItsRange()
        {
            LightningChartUltimate chart;
            ChartEventMarker marker = MarkerAtFive(out chart);
            marker.m_bClipInsideXRange = true;
            chart.m_chartOptions = Uninitialized.Make<ChartOptions>();

            Pass(marker, chart, MouseEventType.Down, 249, 180);
            Pass(marker, chart, MouseEventType.Moved, 259, 180);
            Pass(marker, chart, MouseEventType.Moved, 489, 180);
            Pass(marker, chart, MouseEventType.Up, 489, 180);

            Assert.Equal(10, marker.m_dXValue);
        }

        /// <summary>The chart marker at X 5 of the tests above, with its chart, view and X axis.</summary>
        private static ChartEventMarker MarkerAtFive(out LightningChartUltimate chart)
        {
            chart = Uninitialized.Make<LightningChartUltimate>();
            chart.m_viewXY = Uninitialized.Make<ViewXY>();
            chart.m_viewXY.m_iMarginLeft = 50;
            chart.m_viewXY.m_iMarginRight = 50;
            chart.m_rd = Uninitialized.Make<Arction.RenderingEngineGDI.RenderingEngineGDI>();
            typeof(Control).GetField("bounds", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(chart, new Rectangle(0, 0, 500, 360));
            var axis = Uninitialized.Make<AxisX>();
            axis.m_chart = chart;
            axis.m_dMaximum = 10;
            var symbol = Uninitialized.Make<PointShapeStyle>();
            symbol.m_fWidth = 10;
            symbol.m_fHeight = 10;
            var marker = Uninitialized.Make<ChartEventMarker>();
            marker.m_chart = chart;
            marker.m_owner = chart.m_viewXY;
            marker.m_axisX = axis;
            marker.m_bBindToXAxis = true;
            marker.m_bVisible = true;
            marker.m_bMouseInteraction = true;
            marker.m_bMoveByMouse = true;
            marker.m_symbol = symbol;
            marker.m_dXValue = 5;
            marker.WTB = 244;
            marker.XTB = 175;
            marker.m_rectSymbolPage0 = new RectangleF(244, 175, 10, 10);
            return marker;
        }

        private static void Pass(ChartEventMarker marker, LightningChartUltimate chart, MouseEventType type, int x, int y)
        {
            chart.m_iMouseX = x;
            chart.m_iMouseY = y;
            marker.ProcessMouseEvent(new MouseEventArgs(MouseButtons.Left, 1, x, y, 0), type, MouseActionSorce.Control, type != MouseEventType.Up, false, false);
        }

        private static void Mouse(ChartEventMarker marker, LightningChartUltimate chart, MouseEventType type, int x, int y)
        {
            chart.m_iMouseX = x;
            chart.m_iMouseY = y;
            marker.OnMouse(new MouseEventArgs(MouseButtons.Left, 1, x, y, 0), type, ActiveMouseButtons.None, false, false, false);
        }
    }
}
