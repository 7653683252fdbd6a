using Arction.RenderingDefinitions;

namespace Arction.WinForms.Charting
{
    /// <summary>
    /// A grid line of a legend box's palette scale as a polyline of whole-pixel points, written for this build from
    /// its callers (GetGridLineRenderPolygons makes them, FL.RenderPolygon draws them).
    /// </summary>
    internal class TwoPointIntegerArray
    {
        internal PointInt[] Points;

        internal TwoPointIntegerArray(PointInt[] points)
        {
            Points = points;
        }
    }
}
