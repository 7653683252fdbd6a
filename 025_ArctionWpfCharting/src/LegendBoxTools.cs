// Written from its callers (the map's legend box places itself in the chart with it).
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting
{
    internal static class LegendBoxTools
    {
        /// <summary>
        /// Location of a box of the given size in the chart at the position (a margin of the given width from the
        /// chart's edges, pulled in by the shadow), moved by the offset.
        /// </summary>
        internal static PointInt CalculateLocation(LegendBoxPositionXY position, int offsetX, int offsetY, int margin, Shadow shadow, int width, int height, int chartWidth, int chartHeight)
        {
            return LegendBoxLayouting.ObjectPosition(Views.ViewXY.LegendBoxXY.ToPosition(position), null, offsetX, offsetY, margin, shadow, width, height, chartWidth, chartHeight);
        }
    }
}
