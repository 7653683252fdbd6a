using System.Drawing;
using Arction.Wpf.Charting.SeriesXY;
using Xunit;

namespace Arction.Wpf.Charting.Tests
{
    /// <summary>
    /// Where the XY series are hit, by the rules their hit tests apply to what the frame drew (the series themselves are
    /// WPF objects that don't load under Mono). A 600 x 400 chart with margins 50, 30, 20, 40, X 0..10, Y 0..100:
    /// x = 50 + 52.9 X, y = 359 - 3.29 Y.
    /// </summary>
    public class SeriesHitTests
    {
        [Fact]
        public void AFillIsHitInsideItsDrawnCornersOnly()
        {
            // 048's fill under a peak: (2, 0), (3, 60), (4, 0).
            PointFloat[] corners = { new PointFloat(155.8f, 359f), new PointFloat(208.7f, 161.6f), new PointFloat(261.6f, 359f) };

            Assert.True(MathRoutines.IsPointInPolygon(new PointFloat(209, 293), corners));
            // Beside the fill, and inside its bounding rectangle but outside its slope.
            Assert.False(MathRoutines.IsPointInPolygon(new PointFloat(367, 293), corners));
            Assert.False(MathRoutines.IsPointInPolygon(new PointFloat(166, 194), corners));
        }

        [Fact]
        public void ALineOfSamplesIsHitWithinReachOfItsLine()
        {
            // Samples at X 4.9, 5.0, 5.1 with Y 20, 40, 20.
            HitTestShape line = new HitTestShape();
            line.Points.Add(new PointF(309.2f, 293.2f));
            line.Points.Add(new PointF(314.5f, 227.4f));
            line.Points.Add(new PointF(319.8f, 293.2f));

            Assert.True(line.IsMouseOver(312, 260));
            Assert.True(line.IsMouseOver(314, 225));
            Assert.False(line.IsMouseOver(314, 290));
            Assert.False(line.IsMouseOver(330, 293));
        }
    }
}
