// Written from its callers (012's 3D pie annotation keeps its crosshair as lines the renderer made).
namespace Arction.Wpf.Charting
{
    internal class RenderedLines
    {
        /// <summary>Line points in screen coordinates.</summary>
        internal PointFloat[] Points;
        internal LineStyle LineStyle;

        internal RenderedLines(PointFloat[] points, LineStyle lineStyle)
        {
            Points = points;
            LineStyle = lineStyle;
        }
    }
}
