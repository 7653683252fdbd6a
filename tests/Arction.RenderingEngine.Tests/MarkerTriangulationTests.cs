using System;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Xunit;

namespace Arction.RenderingEngine.Tests
{
    public class MarkerTriangulationTests
    {
        static float Area(PointFloatColored a, PointFloatColored b, PointFloatColored c)
        {
            return Math.Abs((b.X - a.X) * (c.Y - a.Y) - (c.X - a.X) * (b.Y - a.Y)) / 2f;
        }

        [Fact]
        public void CrossMarker_BorderBandThenFillFanCoveringThePlus()
        {
            // A 10 x 8 cross at (10, 20) with a border of 1: arms 3 thick, so the plus covers
            // 3 * 8 + 10 * 3 - 3 * 3 = 45 and the bordered plus 5 * 10 + 12 * 5 - 5 * 5 = 85.
            PointFloatColored[] v = Tools.TriangulateCrossList(new[] { new PointFloat(10, 20) }, 10, 8, 0,
                1, 2, 3, 1, GradientFillPoint.Linear);

            Assert.Equal((24 + 12) * 3, v.Length);
            float border = 0, fill = 0;
            for (int i = 0; i < 72; i += 3)
            {
                Assert.True(v[i].Color == 3 && v[i + 1].Color == 3 && v[i + 2].Color == 3);
                border += Area(v[i], v[i + 1], v[i + 2]);
            }
            for (int i = 72; i < v.Length; i += 3)
            {
                Assert.Equal(new[] { 10f, 20f, 1f, 2f, 2f }, new[] { v[i].X, v[i].Y, v[i].Color, v[i + 1].Color, v[i + 2].Color });
                fill += Area(v[i], v[i + 1], v[i + 2]);
            }
            Assert.Equal(45f, fill, 3);
            Assert.Equal(85f - 45f, border, 3);
        }
    }
}
