// Written from its callers (025's series event marker drawing): a marker found without its owner is bound to the
// series being drawn.
using Arction.Wpf.Charting.SeriesXY;

namespace Arction.Wpf.Charting.EventMarkers
{
    public partial class SeriesEventMarker
    {
        internal void SetReferences(SeriesBaseXY series)
        {
            BindToSeries(series);
        }
    }
}
