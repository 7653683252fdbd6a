using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.Views.ViewXY;
using Xunit;

namespace Arction.WinForms.Charting.Tests
{
    public class YAxisSegmentTests
    {
        /// <summary>
        /// The segmented Y layout (AxisLayout.RJD) of two equal segments (gap 20) on a 500 x 360 chart with margins 30
        /// and 30 lays them out at 31 (139 px) and 190 (139 px), and an axis in each segment reads its own top and
        /// height. The chart, view, layout, segments and axes are made without their constructors.
        /// </summary>
        [Fact]
        public void EachSegmentGetsItsOwnTopAndHeight()
        {
            var chart = Uninitialized.Make<LightningChartUltimate>();
            // The layout reads the chart's height from ClientSize, which Mono keeps in client_size.
            typeof(Control).GetField("client_size", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(chart, new Size(500, 360));
            var view = Uninitialized.Make<ViewXY>();
            view.m_iMarginTop = 30;
            view.m_iMarginBottom = 30;
            var layout = Uninitialized.Make<AxisLayout>();
            layout.m_chart = chart;
            layout.m_YAxesLayout = YAxesLayout.Segmented;
            layout.m_iSegmentsGap = 20;
            layout.m_listYAxisSegments = new List<YAxisSegment> { Uninitialized.Make<YAxisSegment>(), Uninitialized.Make<YAxisSegment>() };
            layout.m_listYAxisSegments[0].m_dHeight = 1;
            layout.m_listYAxisSegments[1].m_dHeight = 1;
            view.m_axisLayout = layout;
            var top = Uninitialized.Make<AxisY>();
            var bottom = Uninitialized.Make<AxisY>();
            top.ZZB = bottom.ZZB = view;
            bottom.m_iSegmentIndex = 1;

            layout.RJD(view);

            float y, height;
            top.GetGraphSegmentTopAndHeight(out y, out height);
            Assert.Equal(31, y);
            Assert.Equal(139, height);
            bottom.GetGraphSegmentTopAndHeight(out y, out height);
            Assert.Equal(190, y);
            Assert.Equal(139, height);
        }
    }
}
