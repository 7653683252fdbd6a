using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Arction.RenderingDefinitions;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.Views;
using Arction.WinForms.Charting.Views.ViewXY;
using Xunit;

namespace Arction.WinForms.Charting.Tests
{
    public class ZoomPanEventTests
    {
        /// <summary>
        /// A 500 x 360 chart (graph 400 x 300 at 50,30, X 0..10) with a zoom rectangle drawn from 130,90 to 290,210
        /// (X 2..6): the release raises the view's public BeforeZooming once, and its handler's cancel keeps X 0..10
        /// (no Zoomed follows). The chart, view and axis are made without their constructors; a zoom that goes
        /// ahead sets the range through SetRange, which stops at the ChartNode type initializer here, so Zoomed
        /// after an applied zoom is followed through the code (UpdateXYRange).
        /// </summary>
        [Fact]
        public void ARectangleZoomRaisesBeforeZoomingAndACancelKeepsTheRange()
        {
            var chart = Uninitialized.Make<LightningChartUltimate>();
            typeof(LightningChartUltimate).GetField("m_chartDrawOrMouseMutex", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(chart, new object());
            chart.m_lockRenderDeviceClear = new object();
            var view = Uninitialized.Make<ViewXY>();
            chart.m_viewXY = view;
            view.m_chart = chart;
            view.m_iMarginLeft = view.m_iMarginRight = 50;
            view.m_iMarginTop = view.m_iMarginBottom = 30;
            view.OT = new AXYViewEvents();
            view.m_zoomPanOptions = Uninitialized.Make<ZoomPanOptions>();
            view.m_zoomPanOptions.m_rectangleZoomingThreshold = Uninitialized.Make<PointIntXY>();
            view.m_zoomPanOptions.m_rectangleZoomMode = RectangleZoomMode.Horizontal;
            view.m_zoomPanOptions.m_aspectRatio = Uninitialized.Make<AspectRatioOptions>();
            view.m_axisLayout = Uninitialized.Make<AxisLayout>();
            var x = Uninitialized.Make<AxisX>();
            x.m_chart = chart;
            x.m_dMaximum = 10;
            x.m_bZoomingEnabled = true;
            view.m_listXAxes = new List<AxisX> { x };
            view.m_listYAxes = new List<AxisY>();
            var log = new List<string>();
            view.BeforeZooming += (s, e) => { log.Add("BeforeZooming"); e.Cancel = true; };
            view.Zoomed += (s, e) => log.Add("Zoomed");
            view.ZoomPanState = ZoomPanStates.RectangleZooming;
            view.m_pnMouseDownCoord = new PointInt(130, 90);
            view.m_pointMouseZoomCurrent = new PointInt(290, 210);
            view.VR = new RectangleF(130, 90, 160, 120);

            typeof(ViewXY).GetMethod("MouseUp", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(view, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 290, 210, 0), MouseEventType.Up, chart });

            Assert.Equal(new[] { "BeforeZooming" }, log);
            Assert.Equal(0, x.m_dMinimum);
            Assert.Equal(10, x.m_dMaximum);
        }
    }
}
