/*
 * Abstract base whose two X fields start as NaN and stay so unless assigned; only subclasses can
 * construct it.
 */
namespace Arction.WinForms.Charting.SeriesXY
{
    public abstract class OldDataDroppedEventArgs : ChartEventArgs
    {
        public double DroppedBeforeX = double.NaN;
        public double ExistingDataPointMinX = double.NaN;

        protected OldDataDroppedEventArgs()
        {
        }
    }
}
