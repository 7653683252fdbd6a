using System.Collections.Generic;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.SeriesXY;
using Arction.WinForms.Charting.Views.ViewXY;
using Xunit;

namespace Arction.WinForms.Charting.Tests
{
    public class TriggeringTests
    {
        /// <summary>
        /// A triggering on the view's first sample data series, switched to point-line series, takes the view's first
        /// point-line series (the index is kept, the list changes). The triggering, its X axis, view and series are
        /// made without their constructors; its change report stops at the ChartNode type initializer here.
        /// </summary>
        [Fact]
        public void SwitchingTheSeriesTypeTakesTheSeriesOfThatTypeAtTheSameIndex()
        {
            var sample = Uninitialized.Make<SampleDataSeries>();
            var line = Uninitialized.Make<PointLineSeries>();
            var view = Uninitialized.Make<ViewXY>();
            view.m_listSampleDataSeries = new List<SampleDataSeries> { sample };
            view.m_listPointLineSeries = new List<PointLineSeries> { line };
            var axis = Uninitialized.Make<AxisX>();
            axis.m_owner = view;
            var triggering = Uninitialized.Make<Triggering>();
            triggering.m_axisX = axis;
            triggering.m_enumTriggerSeriesType = TriggeringSeriesType.SampleDataSeries;
            triggering.m_trigSeries = sample;

            PartReportTests.Change(triggering, triggering, () => triggering.TriggerSeriesType = TriggeringSeriesType.PointLineSeries);

            Assert.Same(line, triggering.m_trigSeries);
        }
    }
}
