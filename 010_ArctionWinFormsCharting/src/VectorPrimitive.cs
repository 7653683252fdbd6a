using System.Collections.Generic;
using System.Drawing;
using Arction.RenderingDefinitions;

namespace Arction.WinForms.Charting
{
    /// <summary>
    /// One shape of a vector drawing of the chart (written for this build from the annotations, which keep them):
    /// its points, colour, line width and pattern, and whether it is a filled polygon or a line.
    /// </summary>
    internal class VectorPrimitive
    {
        internal List<PointF> Points = new List<PointF>();
        internal Color Color;
        internal float LineWidth;
        internal LinePattern Pattern = LinePattern.Solid;
        internal bool Filled;
        internal bool Closed;
    }
}
