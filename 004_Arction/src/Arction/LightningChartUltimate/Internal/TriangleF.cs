namespace Arction.LightningChartUltimate.Internal
{
    /// <summary>
    /// Triangle with float corner coordinates.
    /// </summary>
    internal struct TriangleF
    {
        internal float X1;
        internal float Y1;
        internal float X2;
        internal float Y2;
        internal float X3;
        internal float Y3;

        /// <summary>
        /// Is the point strictly inside the triangle.
        /// </summary>
        internal bool Contains(float x, float y)
        {
            // The sign of each cross product shows which side of an edge the point lies on.
            float side1 = (x - X1) * (Y2 - Y1) - (y - Y1) * (X2 - X1);
            float side2 = (x - X2) * (Y3 - Y2) - (y - Y2) * (X3 - X2);
            float side3 = (x - X3) * (Y1 - Y3) - (y - Y3) * (X1 - X3);
            // A point is inside only when all three signs agree, so points on an edge, and
            // degenerate triangles, return false.
            return side1 * side2 > 0.0F && side1 * side3 > 0.0F;
        }
    }
}
