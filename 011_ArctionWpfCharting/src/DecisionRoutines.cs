// Written from its callers (012's constant line hit test): geometric tests on screen shapes.
using Arction.Wpf.Charting;

namespace Arction
{
    internal static class DecisionRoutines
    {
        /// <summary>The point lies inside the triangle or on its edges (the same side of all three edges).</summary>
        internal static bool IsPointInTriangle(TriangleFloat triangle, int x, int y)
        {
            if (triangle == null)
                return false;
            float d1 = Side(x, y, triangle.A, triangle.B);
            float d2 = Side(x, y, triangle.B, triangle.C);
            float d3 = Side(x, y, triangle.C, triangle.A);
            bool negative = d1 < 0 || d2 < 0 || d3 < 0;
            bool positive = d1 > 0 || d2 > 0 || d3 > 0;
            return !(negative && positive);
        }

        private static float Side(float x, float y, PointFloat p1, PointFloat p2)
        {
            return (x - p2.X) * (p1.Y - p2.Y) - (p1.X - p2.X) * (y - p2.Y);
        }
    }
}
