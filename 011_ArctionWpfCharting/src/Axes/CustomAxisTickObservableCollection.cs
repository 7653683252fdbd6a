// Written from its callers (the axes' CustomTicks): the list of custom ticks of an axis, in the form of the
// other node lists of the chart.
using System.Collections.Generic;

namespace Arction.Wpf.Charting.Axes
{
    /// <summary>
    /// <see cref="CustomAxisTick"/> collection.
    /// </summary>
    public class CustomAxisTickObservableCollection : GenericList<CustomAxisTick>
    {
        public CustomAxisTickObservableCollection()
            : base()
        {
        }

        public CustomAxisTickObservableCollection(IList<CustomAxisTick> list)
            : base(list)
        {
        }

        public CustomAxisTickObservableCollection(IChartNode owner)
            : base(owner)
        {
        }
    }
}
