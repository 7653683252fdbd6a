/*
 * Event data holding a percentage and a writable Cancel flag for the handler.
 */
namespace Arction.Wpf.SemibindableCharting.Maps
{
    public class TileFetchProgressEventArgs : ChartEventArgs
    {
        public double Percentage;
        public bool Cancel;
    }
}
