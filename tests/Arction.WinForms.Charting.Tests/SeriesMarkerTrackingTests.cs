using System.Collections.Generic;
using System.Reflection;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.SeriesXY;
using Xunit;

namespace Arction.WinForms.Charting.Tests
{
    public class SeriesMarkerTrackingTests
    {
        /// <summary>
        /// A series event marker tracking a sample data series (TrackSeries) asks the series' coordinate solve (GYD, the
        /// OC the chart's series marker step passes to SolvePosition) at its X pixel. 100 samples from X 0 at 10 per
        /// unit, sample i of value i, drawn on 500 px X 0..10 and 360 px Y 0..100 (sample i at x 4.99 * i, y 359 - 3.59 * i,
        /// the columns of the drawn bundle): the marker at X 5 (x 249.5) stands on sample 50, X 5, y 179.5. The solve
        /// needs the series' point count NZ, which the sample count is. Series and axis are made without their
        /// constructors, with the fields the step reads.
        /// </summary>
        [Fact]
        public void MarkerAtX5StandsOnTheSampleAtX5()
        {
            var series = Uninitialized.Make<SampleDataSeries>();
            series.m_axisX = Uninitialized.Make<AxisX>();
            typeof(PointLineSeriesBase).GetField("m_lockCursorResolverData", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(series, new object());
            series.listUnidirectionalBundles = new List<UnidirectionalBundle<XDataCoordAndIndex>>();
            series.listTemporaryBundles = new List<UnidirectionalBundle<XDataCoordAndIndex>>();
            series.m_dSamplingFrequency = 10;
            var bundle = new UnidirectionalBundle<XDataCoordAndIndex> { xDataArray = new XDataCoordAndIndex[100] };
            for (int i = 0; i < 100; i++)
                bundle.xDataArray[i] = new XDataCoordAndIndex { fX = 4.99f * i, fCoordTop = 359 - 3.59f * i, fCoordBottom = 359 - 3.59f * i, uiMinIndex = i, ushPointCount = 1 };
            series.listTemporaryBundles.Add(bundle);
            series.m_iPointsCount = 100;

            LineSeriesCoordinateSolveResult found = series.GYD(249.5f, 0);

            Assert.Equal(LineSeriesSolveStatus.OK, found.SolveStatus);
            Assert.Equal(50, found.MinIndex);
            Assert.Equal(5, series.m_dFirstSampleTimeStamp + found.MinIndex / series.m_dSamplingFrequency);
            Assert.Equal(179.5f, found.CoordTop, 3);
        }
    }
}
