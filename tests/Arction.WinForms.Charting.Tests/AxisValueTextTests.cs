using Arction.WinForms.Charting.Axes;
using Xunit;

namespace Arction.WinForms.Charting.Tests
{
    public class AxisValueTextTests
    {
        /// <summary>
        /// A time label with fractional seconds ("HH:mm:ss.ff") shows the whole seconds and two digits of the fraction:
        /// 12.3456 s is 00:00:12.35. The axis is made without its constructor (not a DateTime axis: no date origin).
        /// </summary>
        [Fact]
        public void ATimeLabelShowsItsFractionalSeconds()
        {
            var axis = Uninitialized.Make<AxisX>();

            Assert.Equal("00:00:12.35", axis.TimeString(12.3456, "HH:mm:ss.ff"));
        }

        /// <summary>
        /// The friendly scale range that covers 1500 is the next 1, 2 or 5 times a power of ten above it, 2000, not 10000.
        /// </summary>
        [Fact]
        public void TheFriendlyScaleRangeCovering1500Is2000()
        {
            string format;

            Assert.Equal(2000, AxisBase.CalculateUserFriendlyScaleRange(1500, out format, UserFriendlyScaleCalcCondition.GreaterThan, ScaleMultipleFlags.AllMultiples));
        }
    }
}
