using System.Collections.Generic;
using System.Reflection;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.SeriesXY;
using Arction.WinForms.Charting.Views.ViewXY;
using Xunit;

namespace Arction.WinForms.Charting.Tests
{
    public class OldDataDropTests
    {
        /// <summary>
        /// A scrolling X axis (gap 0) of range 10 on a chart with DropOldSeriesData on: ScrollPosition 30 moves it from
        /// 0..10 to 20..30 and processes the series (ReCalcSeriesAndRanges, called here as the setter calls it; the
        /// setter's change report stops at the ChartNode stop). A point-line series with points at X 0, 1, ..., 45 and
        /// keep level 5 (first X 0 below 20 - 10 * 5 / 10 = 15) keeps the 26 points from X 20, none before the new
        /// minimum, and raises OldDataDropped once, with the smallest X kept (20) and the drop limit (20); a second
        /// scroll to 35..45 (first X 20 below 30) keeps the 11 points from X 35 and raises it with (35, 35).
        /// Chart, view, axis and series are made without their constructors, with the fields the step reads.
        /// </summary>
        [Fact]
        public void ScrollingDropsThePointsBeforeTheNewMinimum()
        {
            var chart = Uninitialized.Make<LightningChartUltimate>();
            chart.m_viewXY = Uninitialized.Make<ViewXY>();
            chart.m_renderOptions = Uninitialized.Make<Arction.WinForms.Charting.Views.RenderOptionsCommon>();
            var axis = Uninitialized.Make<AxisX>();
            axis.m_chart = chart;
            axis.m_enumScrollMode = XAxisScrollMode.Scrolling;
            var series = Uninitialized.Make<PointLineSeries>();
            series.m_chart = chart;
            series.m_axisX = axis;
            series.m_lockDataPoints = new object();
            typeof(PointLineSeriesBase).GetField("m_lockCursorResolverData", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(series, new object());
            series.listUnidirectionalBundles = new List<UnidirectionalBundle<XDataCoordAndIndex>>();
            series.listTemporaryBundles = new List<UnidirectionalBundle<XDataCoordAndIndex>>();
            series.m_stat = new LineSeriesStat();
            series.m_pointsType = PointsType.Points;
            series.m_btScrollModePointsKeepLevel = 5;
            series.m_points = new SeriesPoint[46];
            for (int i = 0; i < 46; i++)
                series.m_points[i].X = i;
            series.numPoints = 46;
            chart.m_viewXY.m_listPointLineSeries = new List<PointLineSeries> { series };
            chart.m_viewXY.m_listBarSeries = new List<BarSeries>();
            chart.m_viewXY.m_bDropOldSeriesData = true;
            var dropped = new List<double>();
            series.OldDataDropped += (sender, e) => { dropped.Add(e.ExistingDataPointMinX); dropped.Add(e.DroppedBeforeX); };

            axis.m_dMinimum = 20;
            axis.m_dMaximum = 30;
            axis.ReCalcSeriesAndRanges();

            Assert.Equal(26, series.numPoints);
            Assert.Equal(20, series.m_points[0].X);
            Assert.Equal(new double[] { 20, 20 }, dropped);

            axis.m_dMinimum = 35;
            axis.m_dMaximum = 45;
            axis.ReCalcSeriesAndRanges();

            Assert.Equal(11, series.numPoints);
            Assert.Equal(new double[] { 20, 20, 35, 35 }, dropped);
        }
    }
}
