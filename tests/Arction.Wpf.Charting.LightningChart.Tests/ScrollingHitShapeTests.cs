using System.Collections.Generic;
using System.Drawing;
using Arction.Wpf.Charting.SeriesXY;
using Xunit;

namespace Arction.Wpf.Charting.Tests
{
    /// <summary>
    /// The hit shapes of a line on a scrolling X axis, frame after frame as the chart's line step keeps them (the step
    /// itself needs the chart). 015's recording: 250 samples a second, 25 a frame, a 6 s range over the graph's
    /// columns 50..580 of a 600-wide chart (margins 50 and 20), so each frame shifts the line 530 / 6 * 0.1 = 8.83 px.
    /// </summary>
    public class ScrollingHitShapeTests
    {
        [Fact]
        public void AScrolledLineKeepsTheShapesOfWhatIsDrawnOnly()
        {
            const float shift = -530f / 6f * 0.1f;
            List<HitTestShape> shapes = new List<HitTestShape>();
            for (int frame = 0; frame < 1000; frame++)
            {
                // The frame's new segment ends at the right edge (Y 50 in the middle).
                HitTestShape segment = new HitTestShape();
                segment.Points.Add(new PointF(580f + shift, 200f));
                segment.Points.Add(new PointF(580f, 200f));
                shapes.Add(segment);
                HitTestShape.Scroll(shapes, shapes.Count - 1, shift, 50, 580);
            }

            // The segments 0..60 frames old are drawn (the 60-frame-old one ends at x 580 - 60 * 8.83 = 50, the left edge);
            // the 61-frame-old one ends at 41.2, beyond its 3 px reach. All 1,000 were kept before.
            Assert.Equal(61, shapes.Count);
            // The newest segment stays where it was drawn; the oldest kept one is the one at the left edge.
            Assert.True(shapes[shapes.Count - 1].IsMouseOver(576, 200));
            Assert.True(shapes[0].IsMouseOver(51, 200));
        }
    }
}
