using System;
using Arction.MathCore;
using Xunit;

namespace Arction.MathCore.Tests
{
    public class MathRoutinesTests
    {
        [Fact]
        public void RoundToInt_RoundsHalvesAwayFromZeroAndClampsToIntRange()
        {
            Assert.Equal(3, MathRoutines.RoundToInt(2.5));
            Assert.Equal(-3, MathRoutines.RoundToInt(-2.5));
            Assert.Equal(-2, MathRoutines.RoundToInt(-2.4));
            Assert.Equal(int.MaxValue, MathRoutines.RoundToInt(1e12));
            Assert.Equal(int.MinValue, MathRoutines.RoundToInt(-1e12f));
        }

        [Fact]
        public void ReplaceNaNs_OverwritesOnlyNaNs()
        {
            double[] values = { 1.0, double.NaN, double.PositiveInfinity, double.NaN };
            MathRoutines.ReplaceNaNs(values, 0.0);
            Assert.Equal(new[] { 1.0, 0.0, double.PositiveInfinity, 0.0 }, values);
        }
    }
}
