using System.Collections.Generic;
using Arction.Wpf.Charting.SeriesXY;
using Arction.Wpf.Charting;

namespace Arction.Wpf.Charting.Internal
{
    /// <summary>
    /// Bars that share one location. The values and their series sit in parallel lists, and the
    /// index range and width describe the group.
    /// </summary>
    internal class BarGroup
    {
        internal double Location;

        internal List<BarSeriesValue> Values = new List<BarSeriesValue>();

        internal int FirstIndex;

        internal int LastIndex;

        internal double Width;

        internal List<BarSeries> Series = new List<BarSeries>();

        public BarGroup()
        {
        }
    }
}
