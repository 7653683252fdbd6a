// Written from its callers (011's line series cursor tracking, LightningChart.GridLinesAndCursors.cs): one enumeration over several
// series lists in turn.
using System.Collections;
using System.Collections.Generic;

namespace Arction.Wpf.Charting.SeriesXY
{
    internal class FastMergeEnumeratorEx : IEnumerable
    {
        private readonly List<IEnumerable> m_lists = new List<IEnumerable>();

        internal FastMergeEnumeratorEx(IList first)
        {
            AddRange(first);
        }

        internal void AddRange(IEnumerable list)
        {
            if (list != null)
            {
                m_lists.Add(list);
            }
        }

        public IEnumerator GetEnumerator()
        {
            foreach (IEnumerable list in m_lists)
            {
                foreach (object item in list)
                {
                    yield return item;
                }
            }
        }
    }
}
