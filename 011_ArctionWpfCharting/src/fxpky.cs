// Written from its callers (Tools2D's hit test of a rotated rectangle): a triangle by its three corners (x, y) and
// whether a point lies in it.
namespace Arction.Wpf.Charting
{
    internal struct fxpky
    {
        internal float ifmvv;
        internal float ifmvw;
        internal float ifmvx;
        internal float ifmvy;
        internal float ifmvz;
        internal float ifmwa;

        /// <summary>True when (x, y) lies in the triangle or on its edges, whatever the corners' winding.</summary>
        internal bool smdmq(float x, float y)
        {
            float d1 = (x - ifmvx) * (ifmvw - ifmvy) - (ifmvv - ifmvx) * (y - ifmvy);
            float d2 = (x - ifmvz) * (ifmvy - ifmwa) - (ifmvx - ifmvz) * (y - ifmwa);
            float d3 = (x - ifmvv) * (ifmwa - ifmvw) - (ifmvz - ifmvv) * (y - ifmvw);
            bool hasNegative = d1 < 0 || d2 < 0 || d3 < 0;
            bool hasPositive = d1 > 0 || d2 > 0 || d3 > 0;
            return !(hasNegative && hasPositive);
        }
    }
}
