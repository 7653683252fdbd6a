using Arction.WinForms.Charting.SeriesXY;
using Xunit;

namespace Arction.WinForms.Charting.Tests
{
    public class PolygonSeriesTests
    {
        /// <summary>
        /// A polygon series given Points = null (the setter takes it as no points): the Y fit's range step (PZD, as
        /// AxisY's fit calls it) finds no point in X 0..10 and answers with the empty range rather than throwing. The
        /// series is made without its constructor; the points are stored as the setter's PSD stores them.
        /// </summary>
        [Fact]
        public void NullPointsGiveAnEmptyYRange()
        {
            var series = Uninitialized.Make<PolygonSeries>();
            series.m_lockDataPoints = new object();
            series.m_aPoints = null;
            series.m_bufferCountPoints = 0;

            double yMin, yMax;
            Assert.True(series.PZD(out yMin, out yMax, 0, 10, false));
            Assert.Equal(double.MaxValue, yMin);
            Assert.Equal(double.MinValue, yMax);
        }
    }
}
