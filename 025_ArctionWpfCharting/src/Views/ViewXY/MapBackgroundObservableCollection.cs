// Written from its callers (012's Map keeps its MapBackgrounds in it): the list of MapBackgrounds of a map, in the form of the other
// node lists of the chart.
using System.Collections.Generic;
using Arction.Wpf.Charting.Maps;

namespace Arction.Wpf.Charting.Views.ViewXY
{
    /// <summary>
    /// <see cref="MapBackground"/> collection.
    /// </summary>
    public class MapBackgroundObservableCollection : GenericList<MapBackground>
    {
        public MapBackgroundObservableCollection()
            : base()
        {
        }

        public MapBackgroundObservableCollection(IList<MapBackground> list)
            : base(list)
        {
        }

        public MapBackgroundObservableCollection(IChartNode owner)
            : base(owner)
        {
        }
    }
}
