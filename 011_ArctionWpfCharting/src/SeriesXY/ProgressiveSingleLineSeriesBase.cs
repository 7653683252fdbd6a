// Written from its callers (the chart's event marker drawing and line series cursor tracking, LightningChart.EventMarkerRegistration.cs, LightningChart.GridLinesAndCursors.cs,
// LightningChart.VectorCursors.cs, LightningChart.VectorLineAndBlockSeries.cs): a line series whose data slides as it progresses; it solves its line at an X coordinate. No series of
// this tree derives from it.
namespace Arction.Wpf.Charting.SeriesXY
{
    public abstract class ProgressiveSingleLineSeriesBase : PointLineSeriesBase, ISingleLineSeriesSolveResultReturningSeries
    {
        /// <summary>The series' data slides (old samples repeat when scrolled); 011's other name hvvar.</summary>
        internal bool m_dataSliding;

        internal bool hvvar
        {
            get { return m_dataSliding; }
        }

        LineSeriesCoordinateSolveResult ISingleLineSeriesSolveResultReturningSeries.SolveYCoordAtXCoord(float x, bool secondSide)
        {
            return SolveYCoordAtXCoord((int)x);
        }
    }
}
