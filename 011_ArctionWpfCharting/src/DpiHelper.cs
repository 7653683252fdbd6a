// Written from its callers (the 3D view and mouse items turn device-independent units into pixels with it).
using Arction.Wpf.Charting.Extensions;

namespace Arction.Wpf.Charting
{
    internal static class DpiHelper
    {
        /// <summary>Pixels of a length in device-independent units, along X (or Y).</summary>
        internal static float DipToPx(float dip, bool useXDirection)
        {
            return dip.DipToPx(useXDirection);
        }
    }
}
