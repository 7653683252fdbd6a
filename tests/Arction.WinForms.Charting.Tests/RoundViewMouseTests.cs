using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.SeriesPolar;
using Arction.WinForms.Charting.Views;
using Arction.WinForms.Charting.Views.ViewPolar;
using Arction.WinForms.Charting.Views.ViewRound;
using Xunit;

namespace Arction.WinForms.Charting.Tests
{
    public class RoundViewMouseTests
    {
        /// <summary>
        /// A click (press and release) on a series' check box in a polar view's legend box, at the box the frame drew
        /// for it (15 px at 10,10), hides the series; a second click shows it again. The view, its legend box and the
        /// series are made without their constructors.
        /// </summary>
        [Fact]
        public void LegendCheckBoxClickHidesTheSeries()
        {
            var chart = Uninitialized.Make<LightningChartUltimate>();
            var view = Uninitialized.Make<ViewPolar>();
            view.TV = new List<AxisPolar>();
            var legendBox = Uninitialized.Make<LegendBoxPolar>();
            legendBox.m_bVisible = legendBox.m_bMouseInteraction = legendBox.m_bShowCheckboxes = true;
            view.m_legendBox = legendBox;
            var series = Uninitialized.Make<PointLineSeriesPolar>();
            series.m_bVisible = true;
            series.m_legendboxMO = new LegendBoxMouseObject(series) { A = new Rectangle(10, 10, 15, 15) };
            view.m_listPolarLineSeries = new List<PointLineSeriesPolar> { series };
            view.m_listAreaSeriesPolar = new List<AreaSeriesPolar>();
            view.m_listSectors = new List<Sector>();

            Click(view, chart, 17, 18);
            Assert.False(series.m_bVisible);
            Click(view, chart, 17, 18);
            Assert.True(series.m_bVisible);
        }

        private static void Click(ViewRoundBase view, LightningChartUltimate chart, int x, int y)
        {
            chart.m_iMouseX = x;
            chart.m_iMouseY = y;
            var e = new MouseEventArgs(MouseButtons.Left, 1, x, y, 0);
            foreach (string step in new[] { "MouseDown", "MouseUp" })
                typeof(ViewRoundBase).GetMethod(step, BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(view, new object[] { e, step == "MouseDown" ? MouseEventType.Down : MouseEventType.Up, chart });
        }
    }
}
