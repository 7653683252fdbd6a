namespace Arction.WinForms.Charting.SeriesXY
{
    /// <summary>
    /// Written from its callers: one drawn X column of a high-low series for cursor tracking: its coordinate, the
    /// index and count of its points, and the Y coordinates of its high, low and limit lines.
    /// </summary>
    internal struct VertexIndexPair
    {
        internal float Coord;
        internal int Index;
        internal int Points;
        internal float Delta;
        internal float CoordUpper;
        internal float CoordLower;
        internal float CoordHigh;
        internal float TopSeriesCoord;
    }
}
