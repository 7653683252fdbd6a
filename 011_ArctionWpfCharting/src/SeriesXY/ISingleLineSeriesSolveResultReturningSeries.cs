// Written from its callers (the chart's line series cursor tracking, LightningChart.GridLinesAndCursors.cs, LightningChart.VectorCursors.cs): a series that solves its
// line's Y coordinates at an X coordinate (high-low series, progressive line series).
namespace Arction.Wpf.Charting.SeriesXY
{
    internal interface ISingleLineSeriesSolveResultReturningSeries
    {
        LineSeriesCoordinateSolveResult SolveYCoordAtXCoord(float x, bool secondSide);
    }
}
