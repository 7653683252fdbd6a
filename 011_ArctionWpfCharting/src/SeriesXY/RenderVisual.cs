// Written from its callers (HighLowSeriesBase): a piece of a series' drawing kept between frames, its screen
// points, moved as the chart scrolls.
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting.SeriesXY
{
    internal class RenderVisual
    {
        /// <summary>Screen points (pixels) of the piece.</summary>
        internal PointFloat[] Points;
    }
}
