/*
 * Carries a marker's new X value to PositionChanged handlers and lets them set CancelRendering,
 * which XValue reads back.
 */
namespace Arction.Wpf.Charting.EventMarkers
{
    public class PositionChangedEventArgs : ChartEventArgs
    {
        #region Fields (3)

        public bool CancelRendering;
        public Arction.Wpf.Charting.EventMarkers.EventMarkerBase Marker;

        public double NewValue = double.NaN;
        #endregion Fields

        #region Constructors (1)

        public PositionChangedEventArgs()
        { }

        #endregion Constructors
    }
}
