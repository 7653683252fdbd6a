// Written from its callers (the sample data series' drawing caches): reading and bounding the X coordinates of
// cached sampled points.
namespace Arction.Wpf.Charting.SeriesXY
{
    internal static class Utils
    {
        /// <summary>
        /// The coordinate the point is drawn at (its own when none was set). False when there is none.
        /// </summary>
        internal static bool GetActualSampledPointXCoord(SampledPoint point, out float coord)
        {
            coord = float.IsNaN(point.ActualXCoord) ? point.XCoord : point.ActualXCoord;
            return !float.IsNaN(coord);
        }

        /// <summary>
        /// Keeps the drawn coordinate at or below the bound (X axis reversed: the graph ends there).
        /// </summary>
        internal static void SetActualSampledPointXCoordBounds(SampledPoint point, float bound)
        {
            float coord = float.IsNaN(point.ActualXCoord) ? point.XCoord : point.ActualXCoord;
            point.ActualXCoord = coord > bound ? bound : coord;
        }

        /// <summary>
        /// Keeps the coordinate at or above the bound (the graph starts there).
        /// </summary>
        internal static void SetSampledPointXCoordBounds(SampledPoint point, float bound)
        {
            if (point.XCoord < bound)
                point.XCoord = bound;
        }
    }
}
