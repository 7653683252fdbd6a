// Written from its callers (the line series' coordinate solving): one pixel column of drawn points, with the
// top and bottom of the line in it and the points it covers.
namespace Arction.Wpf.Charting.SeriesXY
{
    internal struct PointMinMaxIndexDataItem
    {
        /// <summary>
        /// The column's X coordinate.
        /// </summary>
        internal int X;
        internal float CoordTop;
        internal float CoordBottom;

        /// <summary>
        /// Index of the first point in the column, and how many points it holds.
        /// </summary>
        internal int MinIndex;
        internal int PointCount;
    }
}
