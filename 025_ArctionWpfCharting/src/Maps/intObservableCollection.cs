// Written from its callers (012's stencil area keeps the indexes of the map layers it masks with in it): a list of
// integers in the form of the chart's node lists, which tells its owner when it changes.
using System.Collections.Generic;

namespace Arction.Wpf.Charting.Maps
{
    public class intObservableCollection : GenericList<int>
    {
        public intObservableCollection()
            : base()
        {
        }

        public intObservableCollection(IList<int> list)
            : base(list)
        {
        }

        public intObservableCollection(IChartNode owner)
            : base(owner)
        {
        }
    }
}
