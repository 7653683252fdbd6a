using System.Reflection;
using Arction.WinForms.Charting.SeriesPolar;
using Arction.WinForms.Charting.SeriesRound;
using Xunit;

namespace Arction.WinForms.Charting.Tests
{
    public class PolarSeriesPointsTests
    {
        /// <summary>
        /// A polar series holding two points whose Points is set to null is cleared: no points are left (not a null
        /// reference in the setter with the two points kept). The series is made without its constructor, with the lock
        /// the setter takes; the change notice after the points stops at the ChartNode type initializer here, so its
        /// exception is let pass.
        /// </summary>
        [Fact]
        public void NullPointsClearTheSeries()
        {
            var series = Uninitialized.Make<PointLineSeriesPolar>();
            typeof(SeriesBaseRound).GetField("m_lockDataPoints", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(series, new object());
            series.m_aPoints = new[] { new PolarSeriesPoint(10, 1), new PolarSeriesPoint(20, 2) };
            series.NZ = 2;

            Record.Exception(() => series.Points = null);

            Assert.Equal(0, series.NZ);
            Assert.Empty(series.Points);
        }
    }
}
