// Written from its callers (SeriesEventMarker): the arguments of a series event marker's PositionChanged event.
namespace Arction.Wpf.Charting.EventMarkers
{
    /// <summary>
    /// Carried by SeriesEventMarker.PositionChanged; a handler sets CancelRendering to skip the redraw after a move.
    /// </summary>
    public class PositionChangedSeriesEventMarkerEventArgs : ChartEventArgs
    {
        public bool CancelRendering;
        public SeriesEventMarker Marker;
        public double X;
        public double Y;

        public PositionChangedSeriesEventMarkerEventArgs()
        { }
    }
}
