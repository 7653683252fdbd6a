// Written from its callers (the band drawing, which draws bands between bar series): orders bar series by their
// position in the XY view's bar series list.
using System.Collections.Generic;
using Arction.Wpf.Charting.SeriesXY;

namespace Arction.Wpf.Charting
{
    internal class BarSeriesComparer : IComparer<BarSeries>
    {
        private readonly IList<BarSeries> m_order;

        internal BarSeriesComparer(IList<BarSeries> order)
        {
            m_order = order;
        }

        public int Compare(BarSeries x, BarSeries y)
        {
            if (m_order == null)
                return 0;
            return m_order.IndexOf(x).CompareTo(m_order.IndexOf(y));
        }
    }
}
