using Arction.WinForms.Charting.SeriesXY;
using Xunit;

namespace Arction.WinForms.Charting.Tests
{
    public class FreeformSeriesTests
    {
        /// <summary>
        /// A new freeform series, its points type left as it starts, given (1,10), (5,50), (9,90) through Points: its
        /// range reads X 1..9 from those points (GetXMinMax, as the draw steps, reads the plain points only when the
        /// type is Points). The series is made without its constructor, with the fields the step reads; its line step
        /// (SolveLinePoints) stops at the ChartNode type initializer here.
        /// </summary>
        [Fact]
        public void NewSeriesRangesThePointsItIsGiven()
        {
            var series = Uninitialized.Make<FreeformPointLineSeries>();
            series.m_lockDataPoints = new object();
            series.m_aPointsWithErrors = new SeriesErrorPoint[0];
            series.m_dataBreaking = Uninitialized.Make<DataBreakingOptions>();

            series.Points = new[] { new SeriesPoint(1, 10), new SeriesPoint(5, 50), new SeriesPoint(9, 90) };

            double xMin, xMax;
            Assert.True(series.GetXMinMax(out xMin, out xMax));
            Assert.Equal(new double[] { 1, 9 }, new[] { xMin, xMax });
        }

        /// <summary>
        /// The same three points make the series' point count 3, and the frame's data test (JHC, NZ > 0) lets the
        /// frame draw it: the count is the line series base's NZ.
        /// </summary>
        [Fact]
        public void NewSeriesCountsThePointsItIsGivenAndIsDrawn()
        {
            var series = Uninitialized.Make<FreeformPointLineSeries>();
            series.m_lockDataPoints = new object();
            series.m_aPointsWithErrors = new SeriesErrorPoint[0];

            series.Points = new[] { new SeriesPoint(1, 10), new SeriesPoint(5, 50), new SeriesPoint(9, 90) };

            Assert.Equal(3, series.PointCount);
            Assert.True(series.JHC());
        }
    }
}
