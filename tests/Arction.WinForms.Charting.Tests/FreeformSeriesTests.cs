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
        /// The same three points hold no point in the X range 20..30: GetMinMaxFromXRange reports none found (false), so
        /// the Y axis fit does not take double.MaxValue..double.MinValue as the series' extent.
        /// </summary>
        [Fact]
        public void NoPointInTheXRangeFindsNoYRange()
        {
            var series = Uninitialized.Make<FreeformPointLineSeries>();
            series.m_lockDataPoints = new object();
            series.m_aPointsWithErrors = new SeriesErrorPoint[0];
            series.Points = new[] { new SeriesPoint(1, 10), new SeriesPoint(5, 50), new SeriesPoint(9, 90) };

            double yMin, yMax;
            Assert.False(series.GetMinMaxFromXRange(out yMin, out yMax, 20, 30, false));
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

        /// <summary>
        /// Three points held in an array with a spare slot (as appending leaves it), and the point count limit 2 turned
        /// on: the two newest points, (2,20) and (3,30), are kept. (AddPoints stops at the ChartNode type initializer
        /// here, so the appended state is set on the fields.)
        /// </summary>
        [Fact]
        public void TurningTheLimitOnKeepsTheNewestPoints()
        {
            var series = Uninitialized.Make<FreeformPointLineSeries>();
            series.m_lockDataPoints = new object();
            series.m_aPointsWithErrors = new SeriesErrorPoint[0];
            series.m_iPointCountLimit = 2;

            series.Points = new[] { new SeriesPoint(1, 10), new SeriesPoint(2, 20), new SeriesPoint(3, 30), new SeriesPoint() };
            series.m_iPointCount = 3;
            series.PointCountLimitEnabled = true;

            Assert.Equal(2, series.PointCount);
            Assert.Equal(new double[] { 2, 3 }, new[] { series.Points[0].X, series.Points[1].X });
        }

        /// <summary>
        /// A series of error points given (1,10) and (2,20): its last point is (2,20).
        /// </summary>
        [Fact]
        public void LastPointOfErrorPointsIsTheNewest()
        {
            var series = Uninitialized.Make<FreeformPointLineSeries>();
            series.m_lockDataPoints = new object();
            series.m_aPoints = new SeriesPoint[0];
            series.m_pointsType = PointsType.ErrorPoints;

            series.PointsWithErrors = new[] { new SeriesErrorPoint(1, 10, 0, 0, 0, 0), new SeriesErrorPoint(2, 20, 0, 0, 0, 0) };

            SeriesPoint last = series.GetLastPoint();
            Assert.Equal(new double[] { 2, 20 }, new[] { last.X, last.Y });
        }

        /// <summary>
        /// With the point count limit 2 on, a series of one error point given four through PointsWithErrors keeps the two
        /// newest, (3,30) and (4,40), and its plain point array stays (the limit step replaces only the error points).
        /// </summary>
        [Fact]
        public void LimitOnKeepsTheNewestErrorPointsGiven()
        {
            var series = Uninitialized.Make<FreeformPointLineSeries>();
            series.m_lockDataPoints = new object();
            series.m_aPoints = new SeriesPoint[0];
            series.m_pointsType = PointsType.ErrorPoints;
            series.m_iPointCountLimit = 2;
            series.PointsWithErrors = new[] { new SeriesErrorPoint(0, 0, 0, 0, 0, 0) };
            series.PointCountLimitEnabled = true;

            series.PointsWithErrors = new[]
            {
                new SeriesErrorPoint(1, 10, 0, 0, 0, 0), new SeriesErrorPoint(2, 20, 0, 0, 0, 0),
                new SeriesErrorPoint(3, 30, 0, 0, 0, 0), new SeriesErrorPoint(4, 40, 0, 0, 0, 0)
            };

            Assert.Equal(2, series.PointCount);
            Assert.Equal(new double[] { 3, 4 }, new[] { series.PointsWithErrors[0].X, series.PointsWithErrors[1].X });
            Assert.NotNull(series.Points);
        }

        /// <summary>
        /// A limited series whose ring has wrapped (limit 3: slots (4,40), (2,20), (3,30), oldest at slot 1) with the limit
        /// turned off lays its points out from slot 0, oldest first, and its last point is still (4,40).
        /// </summary>
        [Fact]
        public void TurningTheLimitOffKeepsTheLastPoint()
        {
            var series = Uninitialized.Make<FreeformPointLineSeries>();
            series.m_lockDataPoints = new object();
            series.m_aPointsWithErrors = new SeriesErrorPoint[0];
            series.m_iPointCountLimit = 3;
            series.m_bPointCountLimitEnabled = true;
            series.m_aPoints = new[] { new SeriesPoint(4, 40), new SeriesPoint(2, 20), new SeriesPoint(3, 30) };
            series.m_iPointCount = 3;
            series.m_iIndexOfFirstPointInArray = 1;

            series.PointCountLimitEnabled = false;

            SeriesPoint last = series.GetLastPoint();
            Assert.Equal(new double[] { 4, 40 }, new[] { last.X, last.Y });
            Assert.Equal(new double[] { 2, 3, 4 }, new[] { series.Points[0].X, series.Points[1].X, series.Points[2].X });
        }
    }
}
