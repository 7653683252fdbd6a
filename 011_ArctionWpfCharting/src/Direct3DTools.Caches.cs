// Written from its callers (012's line collection tests the mouse against its screen lines).
using A;

namespace Arction.Wpf.Charting
{
    internal static partial class Direct3DTools
    {
        /// <summary>The point lies on the lines (within their width).</summary>
        internal static bool PointInRect(LineList lines, int x, int y)
        {
            XI primitive = lines as XI;
            return primitive != null && LF.P(primitive, x, y);
        }
    }
}
