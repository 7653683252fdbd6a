namespace Arction.Wpf.SemibindableCharting
{
    /// <summary>
    /// Represents 2D triangle.
    /// </summary>
    internal struct Triangle2D
    {
        internal float X1, Y1, X2, Y2, X3, Y3;

        /// <summary>
        /// Indicates whether or not point is inside the triangle.
        /// </summary>
        /// <param name="x">x-coordinate</param>
        /// <param name="y">y-coordinate</param>
        /// <returns>Whether or not point is inside the triangle.</returns>
        internal bool IsPointInside(float x, float y)
        {
            float dX = x - X1;
            float dY = y - Y1;
            float a = (X2 - X1) * dY - (Y2 - Y1) * dX;

            dX = x - X2;
            dY = y - Y2;
            float b = (X3 - X2) * dY - (Y3 - Y2) * dX;

            dX = x - X3;
            dY = y - Y3;
            float c = (X1 - X3) * dY - (Y1 - Y3) * dX;

            // All three cross products share one sign only for a strictly interior point. Edge
            // points and degenerate triangles give false.
            return a * b > 0f && a * c > 0f;
        }
    }
}
