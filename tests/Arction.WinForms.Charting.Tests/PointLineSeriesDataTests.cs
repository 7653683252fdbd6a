using System.Reflection;
using Arction.WinForms.Charting.SeriesXY;
using Xunit;

namespace Arction.WinForms.Charting.Tests
{
    /// <summary>
    /// A point-line series' own data steps: appending, switching the points type, writing one value and solving the
    /// regression, on the series of a drawn chart (made without constructors, as in PointLineFrameTests).
    /// </summary>
    public class PointLineSeriesDataTests
    {
        /// <summary>
        /// Three points appended with AddPoints stay the series' points after PointsType goes to ErrorPoints and back:
        /// the switch (UpdatePointsType, the PointsType setter's step before its change report, which stops at the
        /// ChartNode type initializer here) restores the count kept for the plain points, which the append updates.
        /// </summary>
        [Fact]
        public void AppendedPointsSurviveAPointsTypeSwitch()
        {
            using (var chart = new DrawnChart(XAxisScrollMode.None))
            {
                var series = (PointLineSeries)chart.Series(false, 0, true, false);
                series.m_pointsWithErrors = new SeriesErrorPoint[0];
                series.AddPoints(new[] { new SeriesPoint(1, 10), new SeriesPoint(2, 20), new SeriesPoint(3, 30) }, false);

                MethodInfo switchType = typeof(PointLineSeries).GetMethod("UpdatePointsType", BindingFlags.Instance | BindingFlags.NonPublic);
                switchType.Invoke(series, new object[] { PointsType.ErrorPoints });
                switchType.Invoke(series, new object[] { PointsType.Points });

                Assert.Equal(3, series.numPoints);
            }
        }

        /// <summary>
        /// With PointsType ErrorPoints, SetXValue and SetYValue write the error point (1, 20) -> (1.5, 25), where the
        /// plain point array is empty.
        /// </summary>
        [Fact]
        public void SetValueWritesTheErrorPointsInErrorPointsMode()
        {
            using (var chart = new DrawnChart(XAxisScrollMode.None))
            {
                var series = (PointLineSeries)chart.Series(false, 0, true, false);
                series.m_pointsType = PointsType.ErrorPoints;
                series.m_pointsWithErrors = new[] { new SeriesErrorPoint(0, 10, 0, 0, 0, 0), new SeriesErrorPoint(1, 20, 0, 0, 0, 0) };
                series.numPoints = 2;

                series.SetXValue(1, 1.5);
                series.SetYValue(1, 25);

                Assert.Equal(new double[] { 1.5, 25 }, new[] { series.m_pointsWithErrors[1].X, series.m_pointsWithErrors[1].Y });
            }
        }

        /// <summary>
        /// A line fit of the points (0,1), (1,3), (2,5) gives the factors 1 and 2 (y = 1 + 2x). (The RegressionFitting
        /// setter's change report stops at the ChartNode type initializer here, so the fit is set on its field.)
        /// </summary>
        [Fact]
        public void LineFitFactorsAreSolvedFromThePoints()
        {
            using (var chart = new DrawnChart(XAxisScrollMode.None))
            {
                var series = (PointLineSeries)chart.Series(false, 0, true, false);
                series.m_regressionFitting = Regression.LineFit;
                series.AddPoints(new[] { new SeriesPoint(0, 1), new SeriesPoint(1, 3), new SeriesPoint(2, 5) }, false);

                double[] factors = series.GetRegressionFactors();

                Assert.NotNull(factors);
                Assert.Equal(1, factors[0], 6);
                Assert.Equal(2, factors[1], 6);
            }
        }

        /// <summary>
        /// The points (0,1), (1,3), (2,5) hold no point in the X range 5..8, after the last one: GetMinMaxFromXRange
        /// finds none, rather than the Y range 1..5 of the points before it.
        /// </summary>
        [Fact]
        public void RangeAfterTheLastPointFindsNoValues()
        {
            var series = Uninitialized.Make<PointLineSeries>();
            series.m_points = new[] { new SeriesPoint(0, 1), new SeriesPoint(1, 3), new SeriesPoint(2, 5) };
            series.numPoints = 3;

            double yMin, yMax;
            bool found = series.GetMinMaxFromXRange(out yMin, out yMax, 5, 8, false);

            Assert.False(found);
            Assert.Equal(double.MaxValue, yMin);
        }
    }
}
