using System.Collections.Generic;
using System.Reflection;
using Arction.WinForms.Charting.Views.ViewXY;
using Xunit;

namespace Arction.WinForms.Charting.Tests
{
    public class LegendBoxLayoutTests
    {
        /// <summary>
        /// A null entry in an XY view's legend box list is skipped by the layout pass, auto spacing included. The view
        /// is made without its constructor.
        /// </summary>
        [Fact]
        public void NullLegendBoxIsSkipped()
        {
            var view = Uninitialized.Make<ViewXY>();
            view.m_bAutoSpaceLegendBoxes = true;
            view.m_listLegendBoxes = new List<LegendBoxXY> { null };

            new global::A.LegendBoxLayoutXY().UpdateLegendBoxes(view, null, 400, 300, 2, 1f);
        }

        /// <summary>
        /// In a segmented layout of two segments, a box docked at the graph's top with segment index 2 (no such
        /// segment) reserves its height (40 and two borders of 1) in segment 0.
        /// </summary>
        [Fact]
        public void SegmentIndexPastTheSegmentsCountsInTheFirstSegment()
        {
            var view = Uninitialized.Make<ViewXY>();
            view.m_bAutoSpaceLegendBoxes = true;
            var layout = Uninitialized.Make<AxisLayout>();
            layout.m_YAxesLayout = YAxesLayout.Segmented;
            layout.m_listYAxisSegments = new List<YAxisSegment> { Uninitialized.Make<YAxisSegment>(), Uninitialized.Make<YAxisSegment>() };
            view.m_axisLayout = layout;
            var box = Uninitialized.Make<LegendBoxXY>();
            box.m_position = LegendBoxPosition.GraphTopLeft;
            box.m_iSegmentIndex = 2;
            box.m_iBorderWidth = 1;
            box.QS = Uninitialized.Make<global::A.YD>();
            box.QS.H = 40;
            view.m_listLegendBoxes = new List<LegendBoxXY> { box };
            var layouter = new global::A.LegendBoxLayoutXY();
            typeof(global::A.LegendBoxLayoutXY).GetField("m_viewXY", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(layouter, view);

            layouter.UpdateAutoSpacing();

            Assert.Equal(new float[] { 42, 0 }, layouter.m_SegmentedTopAbsMaxHeightArray);
        }

        /// <summary>
        /// In a segmented layout of two segments, a box docked at the graph's top left with segment index 2 (no such
        /// segment) is placed in segment 0: one pixel below its top of 30.
        /// </summary>
        [Fact]
        public void GraphDockedBoxWithSegmentIndexPastTheSegmentsIsPlacedInTheFirstSegment()
        {
            var chart = Uninitialized.Make<LightningChartUltimate>();
            var view = Uninitialized.Make<ViewXY>();
            chart.m_viewXY = view;
            var layout = Uninitialized.Make<AxisLayout>();
            layout.m_YAxesLayout = YAxesLayout.Segmented;
            view.m_axisLayout = layout;
            view.WT = new GraphSegmentInfo { SegmentCount = 2, SegmentTops = new float[] { 30, 130 }, SegmentBottoms = new float[] { 120, 220 } };
            var box = Uninitialized.Make<LegendBoxXY>();
            box.m_position = LegendBoxPosition.GraphTopLeft;
            box.m_iSegmentIndex = 2;
            box.QS = Uninitialized.Make<global::A.YD>();

            chart.LayoutLegendBox(box);

            Assert.Equal(31, box.QS.C);
        }
    }
}
