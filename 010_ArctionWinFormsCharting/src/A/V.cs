// Written for this build from its callers: one point of a contour route of an intensity series (its x and y
// values).
namespace A
{
    internal struct V
    {
        /// <summary>X value.</summary>
        internal double A;
        /// <summary>Y value.</summary>
        internal double C;

        internal V(double x, double y)
        {
            A = x;
            C = y;
        }
    }
}
