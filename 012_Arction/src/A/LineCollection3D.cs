// Written from its callers (012's 3D annotation keeps its target crosshair as lines the renderer made).
using Arction.Wpf.Charting;
using SharpDX;

namespace A
{
    internal class LineCollection3D
    {
        /// <summary>Line end points in world coordinates, in pairs.</summary>
        internal Vector3[] Positions;
        internal LineStyle LineStyle;

        internal LineCollection3D(Vector3[] positions, LineStyle lineStyle)
        {
            Positions = positions;
            LineStyle = lineStyle;
        }
    }
}
