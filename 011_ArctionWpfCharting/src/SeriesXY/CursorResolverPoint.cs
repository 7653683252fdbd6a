// Written from its callers (HighLowSeriesBase's coordinate solving): a drawn X column of a high-low series, kept
// for the cursors: its four Y coordinates, which way it goes and the data point it shows.
namespace Arction.Wpf.Charting.SeriesXY
{
    internal struct CursorResolverPoint
    {
        internal int X;
        internal float Y1;
        internal float Y2;
        internal float Y3;
        internal float Y4;
        /// <summary>Sign: high above low (0 or more) or below.</summary>
        internal int Direction;
        internal int MinIndex;
        internal int PointCount;
    }
}
