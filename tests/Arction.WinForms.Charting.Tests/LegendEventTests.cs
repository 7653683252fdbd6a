using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.SeriesPolar;
using Arction.WinForms.Charting.SeriesXY;
using Arction.WinForms.Charting.Views;
using Arction.WinForms.Charting.Views.ViewPolar;
using Arction.WinForms.Charting.Views.ViewRound;
using Arction.WinForms.Charting.Views.ViewXY;
using Xunit;

namespace Arction.WinForms.Charting.Tests
{
    public class LegendEventTests
    {
        /// <summary>
        /// A line series' legend check box drawn 15 px at 10,10 in an XY view, pressed (the press step keeps the series)
        /// and released at 17,18, hides the series and raises the box's CheckBoxStateChanged once with the series and
        /// IsChecked false. The view, box and series are made without their constructors.
        /// </summary>
        [Fact]
        public void XYCheckBoxClickRaisesCheckBoxStateChanged()
        {
            var chart = Uninitialized.Make<LightningChartUltimate>();
            var view = Uninitialized.Make<ViewXY>();
            view.m_chart = chart;
            var legendBox = Uninitialized.Make<LegendBoxXY>();
            view.m_listLegendBoxes = new List<LegendBoxXY> { legendBox };
            var series = Uninitialized.Make<PointLineSeries>();
            series.m_bVisible = true;
            series.XV.A = new Rectangle(10, 10, 15, 15);
            var raised = new List<CheckBoxStateChangedEventArgs>();
            legendBox.CheckBoxStateChanged += (sender, e) => raised.Add(e);

            Assert.True(series.XV.HandleLegendBoxCheckboxMouseDown(17, 18, legendBox, view));
            Step(typeof(ViewXY), "MouseUp", view, chart, MouseEventType.Up, 17, 18);

            Assert.False(series.m_bVisible);
            Assert.Single(raised);
            Assert.Same(series, raised[0].Series);
            Assert.False(raised[0].IsChecked);
        }

        /// <summary>
        /// The same click on a polar series' check box (15 px at 10,10 in the polar view's legend box, pressed and
        /// released through the view's steps) raises CheckBoxStateChanged once with the series and IsChecked false.
        /// </summary>
        [Fact]
        public void PolarCheckBoxClickRaisesCheckBoxStateChanged()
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
            var raised = new List<CheckBoxStateChangedEventArgs>();
            legendBox.CheckBoxStateChanged += (sender, e) => raised.Add(e);

            Step(typeof(ViewRoundBase), "MouseDown", view, chart, MouseEventType.Down, 17, 18);
            Step(typeof(ViewRoundBase), "MouseUp", view, chart, MouseEventType.Up, 17, 18);

            Assert.Single(raised);
            Assert.Same(series, raised[0].Series);
            Assert.False(raised[0].IsChecked);
        }

        /// <summary>
        /// An XY legend box without check boxes: after a press on a line series' entry title (drawn 60 x 12 at 30,10; the
        /// press step keeps the series), the click there (35,15) raises the box's SeriesTitleMouseClick and the release
        /// SeriesTitleMouseUp, once each with the series. (The view's own press step stops at the ChartNode type
        /// initializer here, in its scroll bar pass.)
        /// </summary>
        [Fact]
        public void XYTitleClickRaisesSeriesTitleMouseClick()
        {
            var chart = Uninitialized.Make<LightningChartUltimate>();
            var view = Uninitialized.Make<ViewXY>();
            view.m_chart = chart;
            var legendBox = Uninitialized.Make<LegendBoxXY>();
            view.m_listLegendBoxes = new List<LegendBoxXY> { legendBox };
            var series = Uninitialized.Make<PointLineSeries>();
            series.XV.C = new Rectangle(30, 10, 60, 12);
            var raised = new List<string>();
            legendBox.SeriesTitleMouseClick += (sender, e) => raised.Add("Click " + (e.Series == series));
            legendBox.SeriesTitleMouseUp += (sender, e) => raised.Add("Up " + (e.Series == series));

            Assert.True(series.XV.HandleLegendBoxEntryMouseDown(35, 15, legendBox, view));
            Step(typeof(ViewXY), "MouseClicked", view, chart, MouseEventType.Clicked, 35, 15);
            Step(typeof(ViewXY), "MouseUp", view, chart, MouseEventType.Up, 35, 15);

            Assert.Equal(new[] { "Click True", "Up True" }, raised);
        }

        /// <summary>
        /// The polar view's legend box with a series title drawn 60 x 12 at 30,10: the mouse moved onto it (35,15),
        /// within it (40,15) and off it (35,40) raises SeriesTitleMouseMoveOverOn once and then Off once, with the
        /// series. The view's move step is followed from its title step (LegendBoxTitleMouseMove): the rest of the
        /// move reads the view's graph area, which stops at the ChartNode type initializer here.
        /// </summary>
        [Fact]
        public void PolarTitleHoverRaisesOnThenOff()
        {
            var chart = Uninitialized.Make<LightningChartUltimate>();
            var view = Uninitialized.Make<ViewPolar>();
            view.TV = new List<AxisPolar>();
            var legendBox = Uninitialized.Make<LegendBoxPolar>();
            legendBox.m_bVisible = legendBox.m_bMouseInteraction = true;
            view.m_legendBox = legendBox;
            var series = Uninitialized.Make<PointLineSeriesPolar>();
            series.m_legendboxMO = new LegendBoxMouseObject(series);
            series.m_legendboxMO.C = new Rectangle(30, 10, 60, 12);
            view.m_listPolarLineSeries = new List<PointLineSeriesPolar> { series };
            view.m_listAreaSeriesPolar = new List<AreaSeriesPolar>();
            view.m_listSectors = new List<Sector>();
            var raised = new List<string>();
            legendBox.SeriesTitleMouseMoveOverOn += (sender, e) => raised.Add("On " + (e.Series == series));
            legendBox.SeriesTitleMouseMoveOverOff += (sender, e) => raised.Add("Off " + (e.Series == series));

            foreach (Point p in new[] { new Point(35, 15), new Point(40, 15), new Point(35, 40) })
                typeof(ViewRoundBase).GetMethod("LegendBoxTitleMouseMove", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(view, new object[] { p.X, p.Y });

            Assert.Equal(new[] { "On True", "Off True" }, raised);
        }

        private static bool Step(System.Type type, string step, object view, LightningChartUltimate chart, MouseEventType eventType, int x, int y)
        {
            chart.m_iMouseX = x;
            chart.m_iMouseY = y;
            var e = new MouseEventArgs(MouseButtons.Left, 1, x, y, 0);
            return (bool)type.GetMethod(step, BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(view, new object[] { e, eventType, chart });
        }
    }
}
