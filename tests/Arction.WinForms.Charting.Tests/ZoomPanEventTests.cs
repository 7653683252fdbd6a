using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Arction.RenderingDefinitions;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.SeriesXY;
using Arction.WinForms.Charting.Views;
using Arction.WinForms.Charting.Views.ViewXY;
using Xunit;

namespace Arction.WinForms.Charting.Tests
{
    public class ZoomPanEventTests
    {
        /// <summary>
        /// A 500 x 360 chart (margins 50 and 30, X 0..10, Y 0..100) with a Horizontal zoom rectangle drawn from
        /// 130,90 to 290,210: the release raises the view's public BeforeZooming once with the X change only
        /// (0..10 -> 2.005..6.015; the Y axis the zoom leaves alone keeps its range as its target: no change, so it
        /// is left out, not reported as 0..0), and its handler's cancel keeps X 0..10 and Y 0..100 (no Zoomed).
        /// The chart, view and axes are made without their constructors; a zoom that goes
        /// ahead sets the range through SetRange, which stops at the ChartNode type initializer here, so Zoomed
        /// after an applied zoom is followed through the code (UpdateXYRange).
        /// </summary>
        [Fact]
        public void ARectangleZoomRaisesBeforeZoomingAndACancelKeepsTheRange()
        {
            var chart = Uninitialized.Make<LightningChartUltimate>();
            typeof(LightningChartUltimate).GetField("m_chartDrawOrMouseMutex", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(chart, new object());
            chart.m_lockRenderDeviceClear = new object();
            typeof(Control).GetField("bounds", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(chart, new Rectangle(0, 0, 500, 360));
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
            var y = Uninitialized.Make<AxisY>();
            y.m_chart = chart;
            y.m_dMaximum = 100;
            y.m_bZoomingEnabled = true;
            view.m_listYAxes = new List<AxisY> { y };
            var log = new List<string>();
            BeforeZoomingXYEventArgs args = null;
            view.BeforeZooming += (s, e) => { log.Add("BeforeZooming"); args = e; e.Cancel = true; };
            view.Zoomed += (s, e) => log.Add("Zoomed");
            view.ZoomPanState = ZoomPanStates.RectangleZooming;
            view.m_pnMouseDownCoord = new PointInt(130, 90);
            view.m_pointMouseZoomCurrent = new PointInt(290, 210);
            view.VR = new RectangleF(130, 90, 160, 120);

            typeof(ViewXY).GetMethod("MouseUp", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(view, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 290, 210, 0), MouseEventType.Up, chart });

            Assert.Equal(new[] { "BeforeZooming" }, log);
            RangeChangeInfo xChange = Assert.Single(args.XRanges);
            Assert.Same(x, xChange.Axis);
            Assert.Equal(2.005, xChange.NewMin, 3);
            Assert.Equal(6.015, xChange.NewMax, 3);
            Assert.Empty(args.YRanges);
            Assert.Equal(0, x.m_dMinimum);
            Assert.Equal(10, x.m_dMaximum);
            Assert.Equal(0, y.m_dMinimum);
            Assert.Equal(100, y.m_dMaximum);
        }

        /// <summary>
        /// The same chart with a fixed aspect ratio, zoomed by Zoom from right to left (290,90 to 130,210) during a
        /// rectangle zoom, Y zooming off: the X axis's new range runs from the value at the left edge to the value at
        /// the right edge (2.005..6.015), minimum below maximum. The handler cancels, as above.
        /// </summary>
        [Fact]
        public void AnAspectRatioZoomFromRightToLeftGivesTheXAxisAnAscendingRange()
        {
            var chart = Uninitialized.Make<LightningChartUltimate>();
            typeof(LightningChartUltimate).GetField("m_chartDrawOrMouseMutex", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(chart, new object());
            chart.m_lockRenderDeviceClear = new object();
            typeof(Control).GetField("bounds", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(chart, new Rectangle(0, 0, 500, 360));
            var view = Uninitialized.Make<ViewXY>();
            chart.m_viewXY = view;
            view.m_chart = chart;
            view.m_iMarginLeft = view.m_iMarginRight = 50;
            view.m_iMarginTop = view.m_iMarginBottom = 30;
            view.OT = new AXYViewEvents();
            view.OT.MouseDownReason = MouseDownReasonX.RectangleZooming;
            view.m_zoomPanOptions = Uninitialized.Make<ZoomPanOptions>();
            view.m_zoomPanOptions.m_rectangleZoomingThreshold = Uninitialized.Make<PointIntXY>();
            view.m_zoomPanOptions.m_aspectRatio = Uninitialized.Make<AspectRatioOptions>();
            view.m_zoomPanOptions.m_aspectRatio.m_aspectRatio = ViewAspectRatio.Manual;
            view.m_axisLayout = Uninitialized.Make<AxisLayout>();
            var x = Uninitialized.Make<AxisX>();
            x.m_chart = chart;
            x.m_dMaximum = 10;
            x.m_bZoomingEnabled = true;
            view.m_listXAxes = new List<AxisX> { x };
            var y = Uninitialized.Make<AxisY>();
            y.m_dMaximum = 100;
            view.m_listYAxes = new List<AxisY> { y };
            BeforeZoomingXYEventArgs args = null;
            view.BeforeZooming += (s, e) => { args = e; e.Cancel = true; };

            view.Zoom(290, 90, 130, 210);

            RangeChangeInfo xChange = Assert.Single(args.XRanges);
            Assert.Equal(2.005, xChange.NewMin, 3);
            Assert.Equal(6.015, xChange.NewMax, 3);
        }

        /// <summary>
        /// A series dropped onto the second Y axis of another chart: the drop has made the series the target
        /// chart's (SetTargetViewXY) and bound it to the axis dropped on (AssignYAxisIndex = 1), then raises
        /// SeriesDragFinished, whose handler gets that chart and that axis. The drop's hit test works in screen
        /// coordinates and those two steps stop at the ChartNode type initializer here, so the test sets the owner
        /// chart and Y axis they write and starts at the raise.
        /// </summary>
        [Fact]
        public void SeriesDragFinishedHandsTheChartAndYAxisTheSeriesWasDroppedOn()
        {
            var source = Uninitialized.Make<LightningChartUltimate>();
            var target = Uninitialized.Make<LightningChartUltimate>();
            var view = Uninitialized.Make<ViewXY>();
            target.m_viewXY = view;
            view.m_chart = target;
            var y0 = Uninitialized.Make<AxisY>();
            var y1 = Uninitialized.Make<AxisY>();
            view.m_listYAxes = new List<AxisY> { y0, y1 };
            var series = Uninitialized.Make<PointLineSeries>();
            series.m_chart = target;
            series.m_axisY = y1;
            var manager = Uninitialized.Make<ChartManager.ChartManager>();
            LightningChartUltimate gotChart = null;
            AxisY gotAxis = null;
            manager.SeriesDragFinished += (s, from, chart, axis) => { gotChart = chart; gotAxis = axis; };

            manager.Internal_SeriesDragged(source, source.m_viewXY, series);

            Assert.Same(target, gotChart);
            Assert.Same(y1, gotAxis);
        }

        /// <summary>
        /// A two-finger pan of a logarithmic Y axis 1..100 (200 px high, base 10): both fingers move up 50 px, from 100 and
        /// 150 to 50 and 100, so the spread stays and the value 10 under the first finger follows it: the new range
        /// (NMD's target) is 10^-0.5..10^1.5, still two decades, its maximum taken from the new minimum. The axis is
        /// made without its constructor; the step computes the target range only.
        /// </summary>
        [Fact]
        public void ATwoFingerPanOfALogarithmicYAxisKeepsItsDecades()
        {
            var axis = Uninitialized.Make<AxisY>();
            axis.m_bZoomingEnabled = true;
            axis.m_scaleType = ScaleType.Logarithmic;
            axis.m_dLogBase = 10;
            axis.m_dMinimum = axis.SZB = 1;
            axis.m_dMaximum = axis.TZB = 100;
            axis.HZB = new RectangleF(0, 0, 10, 200);
            axis.WZB = 10;

            axis.NMD(new PointFloat(0, 100), new PointFloat(0, 150), new PointFloat(0, 50), new PointFloat(0, 100));

            Assert.Equal(-0.5, System.Math.Log10(axis.BWB), 6);
            Assert.Equal(1.5, System.Math.Log10(axis.CWB), 6);
        }
    }
}
