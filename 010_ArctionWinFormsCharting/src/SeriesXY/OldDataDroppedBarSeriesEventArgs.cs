/*
 * Event arguments that pair the inherited X fields with a BarSeries.
 */
namespace Arction.WinForms.Charting.SeriesXY
{
    public class OldDataDroppedBarSeriesEventArgs : OldDataDroppedEventArgs
    {
        public BarSeries Series;
    }
}
