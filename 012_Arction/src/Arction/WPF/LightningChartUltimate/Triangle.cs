/*
 * Stores a triangle's three corners as floats and tests whether a point lies strictly inside it.
 */
using Arction.WPF;

namespace Arction.WPF.LightningChartUltimate
{
    internal struct Triangle
    {
        internal float X1;

        internal float Y1;

        internal float X2;

        internal float Y2;

        internal float X3;

        internal float Y3;

        internal bool IsPointInside(float x, float y)
        {
            float cross1 = (x - this.X1) * (this.Y2 - this.Y1) - (y - this.Y1) * (this.X2 - this.X1);
            float cross2 = (x - this.X2) * (this.Y3 - this.Y2) - (y - this.Y2) * (this.X3 - this.X2);
            float cross3 = (x - this.X3) * (this.Y1 - this.Y3) - (y - this.Y3) * (this.X1 - this.X3);
            // The point is inside when all three edge cross products share a sign, which works for
            // either winding. Edge points and degenerate triangles give zero, hence false.
            return cross1 * cross2 > 0f && cross1 * cross3 > 0f;
        }
    }
}
