// Written from its caller (the block series drawing of the XY view): several series lists walked as one, in the order
// they were given (anbrq adds a list).
using System.Collections;
using System.Collections.Generic;

namespace Arction.Wpf.Charting
{
    internal class fxpkt : IEnumerable
    {
        readonly List<IList> m_lists = new List<IList>();

        internal fxpkt(IList first)
        {
            anbrq(first);
        }

        internal void anbrq(IList list)
        {
            if (list != null)
            {
                m_lists.Add(list);
            }
        }

        public IEnumerator GetEnumerator()
        {
            foreach (IList list in m_lists)
            {
                foreach (object item in list)
                {
                    yield return item;
                }
            }
        }
    }
}
