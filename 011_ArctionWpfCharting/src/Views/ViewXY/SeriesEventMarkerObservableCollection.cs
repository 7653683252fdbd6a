// Written from its callers (the XY series' event markers): the list of event markers of a series, in the
// form of the other node lists of the chart.
using System.Collections.Generic;
using Arction.Wpf.Charting.EventMarkers;

namespace Arction.Wpf.Charting.Views.ViewXY
{
    /// <summary>
    /// <see cref="SeriesEventMarker"/> collection.
    /// </summary>
    public class SeriesEventMarkerObservableCollection : GenericList<SeriesEventMarker>
    {
        public SeriesEventMarkerObservableCollection()
            : base()
        {
        }

        public SeriesEventMarkerObservableCollection(IList<SeriesEventMarker> list)
            : base(list)
        {
        }

        public SeriesEventMarkerObservableCollection(IChartNode owner)
            : base(owner)
        {
        }
    }
}
