// Written from its callers (the X axis, which keeps its drawn lines between frames and drops them when they
// are to be drawn again): the vertices of the axis tick marks drawn in one frame.
using System.Collections.Generic;

namespace Arction.Wpf.Charting.Axes
{
    internal class TickSegmentBuffer
    {
        /// <summary>
        /// The tick ends, in screen coordinates, two per tick.
        /// </summary>
        internal List<System.Drawing.PointF> Vertices = new List<System.Drawing.PointF>();
    }
}
