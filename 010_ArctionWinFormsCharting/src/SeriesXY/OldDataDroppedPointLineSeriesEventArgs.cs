/*
 * Event arguments that pair the inherited X fields with a PointLineSeries.
 */
namespace Arction.WinForms.Charting.SeriesXY
{
    public class OldDataDroppedPointLineSeriesEventArgs : OldDataDroppedEventArgs
    {
        public PointLineSeries Series;
    }
}
