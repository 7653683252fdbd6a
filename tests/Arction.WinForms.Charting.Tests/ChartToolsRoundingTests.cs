using Xunit;

namespace Arction.WinForms.Charting.Tests
{
    public class ChartToolsRoundingTests
    {
        /// <summary>A negative value snaps to the nearer multiple of the interval, as a positive one does.</summary>
        [Theory]
        [InlineData(18, 5, 20)]
        [InlineData(-18, 5, -20)]
        [InlineData(-16, 5, -15)]
        public void RoundToNearestIntervalTakesTheNearerMultiple(double value, double interval, double expected)
        {
            Assert.Equal(expected, ChartTools.RoundToNearestInterval(value, interval));
        }
    }
}
