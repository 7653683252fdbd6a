using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.Series3D;
using Arction.WinForms.Charting.Titles;
using Arction.WinForms.Charting.Views.View3D;
using Xunit;

namespace Arction.WinForms.Charting.Tests
{
    public class Bar3DLayoutTests
    {
        /// <summary>
        /// Three 3D bar series grouped by X value (widths 1, 2 and 3, each with a bar at X 5) stand side by side in one
        /// group: the bars start at 0, 1 and 3, each after the widths of the series before it (a value's series is its
        /// owner). The chart, view and series are made without their constructors.
        /// </summary>
        [Fact]
        public void BarsGroupedByXValueStandSideBySide()
        {
            var chart = Uninitialized.Make<LightningChartUltimate>();
            chart.m_view3D = Uninitialized.Make<View3D>();
            chart.m_view3D.m_barViewOptions = Uninitialized.Make<BarViewOptions3D>();
            chart.m_view3D.m_barViewOptions.m_enumViewGrouping = BarViewGrouping3D.GroupedByXValue;
            var list = new List<BarSeries3D>();
            for (int i = 1; i <= 3; i++)
            {
                var series = Uninitialized.Make<BarSeries3D>();
                series.m_bVisible = true;
                series.m_dBarWidth = i;
                // The value's owner, as AddValues and the Values setter give it (both reach ChartNode, which stops here).
                series.m_aValues = new[] { new BarSeriesValue3D(5, i, 0, "") { m_owner = series } };
                series.m_iActualPointCount = 1;
                list.Add(series);
            }

            List<HorizontalItems> groups = chart.FindSeriesByXValue(list);

            Assert.Single(groups);
            Assert.Equal(new[] { 0.0, 1.0, 3.0 }, list.ConvertAll(s => s.m_aValues[0].m_dXDataSynced));
        }

        /// <summary>
        /// Three 3D bar series laid out grouped by index stand in slots 0, 1 and 2; switched to stacked stretched to sum
        /// they all stand in slot 0, one column. The chart, view and series are made without their constructors.
        /// </summary>
        [Fact]
        public void StackedStretchedToSumPutsBarsOfAnEarlierGroupingInOneColumn()
        {
            var chart = Uninitialized.Make<LightningChartUltimate>();
            chart.m_view3D = Uninitialized.Make<View3D>();
            chart.m_view3D.m_dimensions = Uninitialized.Make<PointFloatXYZ>();
            chart.m_view3D.m_barViewOptions = Uninitialized.Make<BarViewOptions3D>();
            chart.m_view3D.m_barViewOptions.m_enumViewGrouping = BarViewGrouping3D.GroupedIndexed;
            var list = new List<BarSeries3D>();
            for (int i = 1; i <= 3; i++)
            {
                var series = Uninitialized.Make<BarSeries3D>();
                series.m_bVisible = true;
                series.m_dBarWidth = 1;
                series.m_aValues = new[] { new BarSeriesValue3D(5, i, 0, "") { m_owner = series } };
                series.m_iActualPointCount = 1;
                list.Add(series);
            }
            chart.YSC(list);

            chart.m_view3D.m_barViewOptions.m_enumViewGrouping = BarViewGrouping3D.StackedStretchedToSum;
            chart.YSC(list);

            Assert.Equal(new[] { 0.0, 0.0, 0.0 }, list.ConvertAll(s => (double)s.m_aValues[0].dBarXIndex));
        }

        /// <summary>
        /// A stacked bar series with its title shown and no values (as a CSV file of only a header leaves it) has its
        /// shape made again (DisposeShape): no bar and no title are made, as the title stands on the first value. The
        /// chart (GDI engine), view, axes, title and series are made without their constructors.
        /// </summary>
        [Theory]
        [InlineData(BarViewGrouping3D.StackedByXValue)]
        [InlineData(BarViewGrouping3D.StackedStretchedToSum)]
        public void AnEmptyStackedSeriesMakesNoTitle(BarViewGrouping3D grouping)
        {
            using (var surface = new Control { ClientSize = new Size(500, 360) })
            using (var engine = new Arction.RenderingEngineGDI.RenderingEngineGDI(surface, Arction.RenderingEngineGDI.RenderDestination.TM, null))
            {
                var chart = Uninitialized.Make<LightningChartUltimate>();
                chart.m_rd = engine;
                var view = Uninitialized.Make<View3D>();
                view.m_dimensions = Uninitialized.Make<PointFloatXYZ>();
                view.m_dimensions.m_fX = 100f;
                view.m_barViewOptions = Uninitialized.Make<BarViewOptions3D>();
                view.m_barViewOptions.m_enumViewGrouping = grouping;
                var series = Uninitialized.Make<BarSeries3D>();
                series.m_chart = chart;
                series.m_owner = view;
                series.ZY = Uninitialized.Make<AxisX3D>();
                series.AZ = Uninitialized.Make<AxisY3D>();
                series.BZ = Uninitialized.Make<AxisZ3D>();
                series.m_title = Uninitialized.Make<SeriesTitle3DBar>();
                series.m_title.m_bVisible = true;
                series.m_dxDrawDataArray = new List<DrawData3D>();
                series.m_bVisible = true;
                series.m_aValues = new BarSeriesValue3D[0];

                series.DisposeShape();

                Assert.Empty(series.m_dxDrawDataArray);
            }
        }
    }
}
