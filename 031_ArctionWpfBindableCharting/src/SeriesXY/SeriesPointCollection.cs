using System.Collections.Generic;

namespace Arction.Wpf.BindableCharting.SeriesXY
{
    /// <summary>
    /// Written for this build from its callers (the type is in no part of the tree): the points of a point-line
    /// series, in the order they were added (ascending X for a progressive series). Adding, removing and clearing
    /// points tells the series (m_owner), which passes the change up to its chart: the data is drawn anew.
    /// </summary>
    public class SeriesPointCollection : List<SeriesPoint>
    {
        internal IChartNode m_owner;

        public new void Add(SeriesPoint point)
        {
            base.Add(point);
            DataChanged();
        }

        public new void AddRange(IEnumerable<SeriesPoint> points)
        {
            base.AddRange(points);
            DataChanged();
        }

        public new void RemoveRange(int index, int count)
        {
            base.RemoveRange(index, count);
            if (count > 0)
                DataChanged();
        }

        public new void Clear()
        {
            base.Clear();
            DataChanged();
        }

        private void DataChanged()
        {
            if (m_owner != null)
                m_owner.Decomposition(m_owner, this, 32, null);
        }
    }
}
