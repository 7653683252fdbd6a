using Xunit;

namespace Arction.Wpf.Charting.Tests
{
    /// <summary>
    /// 051's default X scroll mode, SweepingNew, is the sweeping mode under a second name, so each step that asks for
    /// Sweeping takes it: the axis' page jump, CalculateTicks' two pages, the frame's two passes (X 0..10 at scroll
    /// position 12.5: the samples 10..12.5 from the left edge over the old page, which stays from X 3 on). Those steps
    /// need the axis, a ChartNode that does not load here, so the test checks the name they read.
    /// </summary>
    public class ScrollModeTests
    {
        [Fact]
        public void SweepingNewIsTheSweepingMode()
        {
            Assert.Equal(XAxisScrollMode.Sweeping, XAxisScrollMode.SweepingNew);
        }
    }
}
