/*
 * Event arguments that pair the inherited X fields with a SampleDataSeries.
 */
namespace Arction.WinForms.Charting.SeriesXY
{
    public class OldDataDroppedSampleDataSeriesEventArgs : OldDataDroppedEventArgs
    {
        public SampleDataSeries Series;
    }
}
