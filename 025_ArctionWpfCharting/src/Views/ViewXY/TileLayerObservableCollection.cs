// Written from its callers (012's Map keeps its TileLayers in it): the list of TileLayers of a map, in the form of the other
// node lists of the chart.
using System.Collections.Generic;
using Arction.Wpf.Charting.Maps;

namespace Arction.Wpf.Charting.Views.ViewXY
{
    /// <summary>
    /// <see cref="TileLayer"/> collection.
    /// </summary>
    public class TileLayerObservableCollection : GenericList<TileLayer>
    {
        public TileLayerObservableCollection()
            : base()
        {
        }

        public TileLayerObservableCollection(IList<TileLayer> list)
            : base(list)
        {
        }

        public TileLayerObservableCollection(IChartNode owner)
            : base(owner)
        {
        }
    }
}
