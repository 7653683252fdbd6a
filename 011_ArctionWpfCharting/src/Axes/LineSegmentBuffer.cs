// Written from its callers (the X axis, which keeps its drawn lines between frames and drops them when they
// are to be drawn again): the vertices of the axis lines drawn in one frame.
using System.Collections.Generic;

namespace Arction.Wpf.Charting.Axes
{
    internal class LineSegmentBuffer
    {
        /// <summary>
        /// The line ends, in screen coordinates, two per segment.
        /// </summary>
        internal List<System.Drawing.PointF> Vertices = new List<System.Drawing.PointF>();
    }
}
