using System.Collections.Generic;
using System.Drawing;

namespace Arction.WinForms.Charting.Axes
{
    /// <summary>Written for this build from the chart's series drawing: an axis view port's bounds.</summary>
    internal class AxisXViewport
    {
        internal RectangleF Bounds;
    }
}
