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

        /// <summary>Extent of a text rectangle rotated by angle degrees along direction (012's Y axis label height).</summary>
        internal static float F(System.Drawing.Rectangle rect, double angle, SharpDX.Vector2 direction)
        {
            return Arction.Wpf.Charting.LineRotationRoutines.FindLineLength(rect, angle, direction);
        }
    }
}
