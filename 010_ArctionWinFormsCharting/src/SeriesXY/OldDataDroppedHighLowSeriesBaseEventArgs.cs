/*
 * Event arguments that pair the inherited X fields with a HighLowSeriesBase.
 */
namespace Arction.WinForms.Charting.SeriesXY
{
    public class OldDataDroppedHighLowSeriesBaseEventArgs : OldDataDroppedEventArgs
    {
        public HighLowSeriesBase Series;
    }
}
