// Written from its callers (012's intensity series): splitting a polygon primitive into pieces the device can draw.
namespace A
{
    internal partial class XF
    {
        /// <summary>
        /// The polygon in pieces within the device's index limit. The chart's rendering engine draws any index
        /// count (RendererQueries.OE), so the polygon is returned whole.
        /// </summary>
        internal static XI G(XI polygon, bool dynamic)
        {
            return polygon;
        }
    }
}
