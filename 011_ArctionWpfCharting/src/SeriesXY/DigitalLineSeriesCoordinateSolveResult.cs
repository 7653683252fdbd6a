// Written from its callers (the chart's line series cursor tracking, LightningChart.GridLinesAndCursors.cs, LightningChart.VectorCursors.cs): the result of solving a
// digital line series at an X coordinate.
namespace Arction.Wpf.Charting.SeriesXY
{
    public struct DigitalLineSeriesCoordinateSolveResult
    {
        /// <summary>Solving result status.</summary>
        public LineSeriesSolveStatus SolveStatus;
    }
}
