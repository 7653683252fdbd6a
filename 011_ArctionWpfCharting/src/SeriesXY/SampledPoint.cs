// Written from its callers (the sample data series' drawing caches): a sample's drawn X coordinate, and the
// coordinate it is drawn at once held within the graph's bounds.
namespace Arction.Wpf.Charting.SeriesXY
{
    internal class SampledPoint
    {
        internal float XCoord;

        /// <summary>
        /// Coordinate actually drawn at; NaN until set.
        /// </summary>
        internal float ActualXCoord = float.NaN;
    }
}
