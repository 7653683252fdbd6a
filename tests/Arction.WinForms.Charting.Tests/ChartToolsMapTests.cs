using System.Drawing;
using Xunit;

namespace Arction.WinForms.Charting.Tests
{
    public class ChartToolsMapTests
    {
        /// <summary>
        /// A 2 x 2 grid (0, 10 / 20, 30) interpolated by 2 gives 3 x 3 values whose last row and column hold the
        /// source's edge values, and whose middle is the average.
        /// </summary>
        [Fact]
        public void InterpolateBilinearKeepsTheLastRowAndColumn()
        {
            double[][] result = ChartTools.InterpolateBilinear(new[] { new double[] { 0, 10 }, new double[] { 20, 30 } }, 2, 2);

            Assert.Equal(new double[] { 0, 5, 10 }, result[0]);
            Assert.Equal(new double[] { 10, 15, 20 }, result[1]);
            Assert.Equal(new double[] { 20, 25, 30 }, result[2]);
        }

        /// <summary>A map made of no images is no map.</summary>
        [Fact]
        public void CreateMapOfNoImagesIsNull()
        {
            Assert.Null(ChartTools.CreateMap(new Bitmap[0]));
        }

        /// <summary>Minutes and seconds add to the magnitude of the degrees, south and west (negative) as north and east.</summary>
        [Theory]
        [InlineData(33, 30u, 36, 33.51)]
        [InlineData(-33, 30u, 36, -33.51)]
        public void DMSToDegreesAddsMinutesAwayFromZero(int degrees, uint minutes, double seconds, double expected)
        {
            Assert.Equal(expected, ChartTools.ConvertMapCoordDMSToDegrees(degrees, minutes, seconds), 9);
        }
    }
}
