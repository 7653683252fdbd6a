using Arction.Wpf.BindableCharting.Axes;
using Arction.Wpf.BindableCharting.SeriesXY;
using Xunit;

namespace Arction.Wpf.BindableCharting.Tests
{
    /// <summary>
    /// What 045's monitoring tab does with the chart: old points deleted before new ones are added, the X axis
    /// scrolled to the newest point.
    /// </summary>
    public class MonitoringSeriesTests
    {
        [Fact]
        public void OldPointsGoAndTheAxisFollowsTheNewest()
        {
            var series = new PointLineSeries();
            series.Points.AddRange(new[] { new SeriesPoint(1, 0), new SeriesPoint(2, 0), new SeriesPoint(3, 0) });
            var axis = new AxisX(null);
            axis.SetRange(0, 10);

            series.DeletePointsBeforeX(2.5);
            axis.ScrollPosition = 25;

            Assert.Equal(3, Assert.Single(series.Points).X);
            Assert.Equal(15, axis.Minimum);
            Assert.Equal(25, axis.Maximum);
        }
    }
}
