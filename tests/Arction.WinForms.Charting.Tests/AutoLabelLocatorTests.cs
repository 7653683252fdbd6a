using System.Drawing;
using System.Reflection;
using Arction.RenderingDefinitions;
using Arction.WinForms.Charting.SeriesXY;
using Arction.WinForms.Charting.Views.ViewXY;
using Xunit;

namespace Arction.WinForms.Charting.Tests
{
    public class AutoLabelLocatorTests
    {
        /// <summary>
        /// With no fixed texts registered (the ordinary case), a constant line's title at y 180 across a 500 x 360 chart
        /// with no margins gets its candidate places (40 x 20 title: a row above and a row below the line). The
        /// placement, chart, view and line are made without their constructors, with the fields the step reads.
        /// </summary>
        [Fact]
        public void TitleGetsCandidatesWithoutFixedTexts()
        {
            var chart = Uninitialized.Make<LightningChartUltimate>();
            chart.au = 500;
            chart.at = 360;
            chart.m_viewXY = Uninitialized.Make<ViewXY>();
            var locator = Uninitialized.Make<AutoLabelLocator>();
            locator.m_chart = chart;
            typeof(AutoLabelLocator).GetField("m_uMaxLocationCandidates", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(locator, 50u);
            var line = Uninitialized.Make<ConstantLine>();
            line.NDB = new Rectangle(0, 180, 500, 1);
            var size = new RectangleF(0, 0, 40, 20);
            var data = new SWITitleLocationData(new SWINonMovableRectangleData(line, null, "", new PointFloat(), null, Color.Black,
                Alignment.Center, Alignment.Center, 0, ref size));

            typeof(AutoLabelLocator).GetMethod("CheckOverlappingDefault", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(locator, new object[] { data });

            Assert.NotNull(data.m_listPointCoords);
            Assert.NotEmpty(data.m_listPointCoords);
        }

        /// <summary>
        /// A title with candidate places whose axes were not resolved has no value candidates; applying the first
        /// candidates passes over it (its place stays as it was) instead of throwing.
        /// </summary>
        [Fact]
        public void FirstCandidateSkipsTitleWithoutValueCandidates()
        {
            var locator = Uninitialized.Make<AutoLabelLocator>();
            var line = Uninitialized.Make<ConstantLine>();
            var size = new RectangleF(0, 0, 40, 20);
            var data = new SWITitleLocationData(new SWINonMovableRectangleData(line, null, "", new PointFloat(), null, Color.Black,
                Alignment.Center, Alignment.Center, 0, ref size));
            data.m_listPointCoords = new[] { new PointFloat(10, 20) };
            data.m_listPointCoordsFValue = null;
            data.m_pointCoords = new PointDouble2D(3, 4);
            locator.m_listTitleLocationData = new System.Collections.Generic.List<SWITitleLocationData> { data };
            typeof(AutoLabelLocator).GetField("m_iCountListItems", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(locator, 1);

            typeof(AutoLabelLocator).GetMethod("ApplyFirstCandidateLocations", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(locator, null);

            Assert.Equal(3, data.m_pointCoords.X);
            Assert.Equal(4, data.m_pointCoords.Y);
        }
    }
}
