// Written from its callers (025's XY view: zoom at the cursor, intensity and point conversions; the label locator's
// clipping): where an X axis lies on the screen and how it scales values to pixels.
using System.Drawing;

namespace Arction.Wpf.Charting.Axes
{
    /// <summary>The pixel rectangle an axis spans and the value range it shows there.</summary>
    internal class RectangleAxisRelated
    {
        internal RectangleF Rectangle;
        internal double Minimum;
        internal double Maximum;
    }

    /// <summary>Value-to-pixel scale of an axis (pixels per value unit).</summary>
    internal class AxisTransform
    {
        internal double Scale;
    }

    /// <summary>The graph rectangle an axis is laid out in and its scale.</summary>
    internal class AxisLayoutInfo
    {
        internal RectangleF GraphRect;
        internal AxisTransform Transform;
    }
}
