namespace Arction.WinForms.Charting.SeriesXY
{
    /// <summary>
    /// Written from its callers: a single-line series that solves its Y coordinate at an X coordinate (cursors,
    /// the chart's cursor tracking).
    /// </summary>
    public interface ISingleLineSeriesSolveResultReturningSeries
    {
        LineSeriesCoordinateSolveResult SolveYCoordAtXCoord(float x, bool useDIP = false);
    }
}
