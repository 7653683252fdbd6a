using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.Views;
using Arction.WinForms.Charting.Views.ViewXY;
using Xunit;

namespace Arction.WinForms.Charting.Tests
{
    public class ViewXYMarginsTests
    {
        /// <summary>
        /// The XY view keeps one set of margins: on a 500 x 360 chart (X 0..10) with auto margins off, what
        /// Margins = (100,40,20,50) stores (ViewBase's fields, which the graph rectangle and clip read too) puts
        /// X 0 at x 100 and X 10 at x 479. The chart, view and axis are made without their constructors; the
        /// setter's own chart calls stop at the ChartNode type initializer here, so its stores are made by hand.
        /// </summary>
        [Fact]
        public void MarginsMoveTheAxes()
        {
            var chart = Uninitialized.Make<LightningChartUltimate>();
            typeof(Control).GetField("bounds", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(chart, new Rectangle(0, 0, 500, 360));
            var view = Uninitialized.Make<ViewXY>();
            chart.m_viewXY = view;
            var x = Uninitialized.Make<AxisX>();
            x.m_chart = chart;
            x.m_dMaximum = 10;
            ViewBase margins = view;
            margins.m_iMarginLeft = 100;
            margins.m_iMarginTop = 40;
            margins.m_iMarginRight = 20;
            margins.m_iMarginBottom = 50;
            margins.m_margins = new Padding(100, 40, 20, 50);

            Assert.Equal(100, x.ValueToCoord(0));
            Assert.Equal(479, x.ValueToCoord(10));
        }

        /// <summary>
        /// The frame's auto layout moves the left margin 80 -> 45 -> 60 and raises MarginsChanged after each:
        /// once per change with the old and new numbers, and nothing on a repeat frame.
        /// </summary>
        [Fact]
        public void FrameMarginChangesRaiseMarginsChangedOnceEach()
        {
            var view = Uninitialized.Make<ViewXY>();
            view.m_iMarginLeft = view.m_iOldMarginLeft = 80;
            view.m_iMarginTop = view.m_iOldMarginTop = 30;
            view.m_iMarginRight = view.m_iOldMarginRight = 30;
            view.m_iMarginBottom = view.m_iOldMarginBottom = 60;
            var log = new List<string>();
            view.MarginsChanged += (s, e) => log.Add(e.OldMarginLeft + "->" + e.NewMarginLeft);

            foreach (int left in new[] { 45, 60, 60 })
            {
                view.m_iMarginLeft = left;
                view.RaiseMarginsChangedEvent();
            }

            Assert.Equal(new[] { "80->45", "45->60" }, log);
        }
    }
}
