// Written from its callers: the enumerator of a round view's event markers.
using System.Collections;
using System.Collections.Generic;

namespace A
{
    internal class RF<T> : IEnumerator<T>
    {
        private readonly List<T> m_list = new List<T>();
        private readonly bool m_bOption;
        private int m_iIndex = -1;

        internal RF(IEnumerable<T> items, bool bOption)
        {
            if (items != null)
                m_list.AddRange(items);
            m_bOption = bOption;
        }

        public T Current
        {
            get { return m_list[m_iIndex]; }
        }

        object IEnumerator.Current
        {
            get { return Current; }
        }

        public bool MoveNext()
        {
            return ++m_iIndex < m_list.Count;
        }

        public void Reset()
        {
            m_iIndex = -1;
        }

        public void Dispose()
        {
            // The enumerator walks the caller's list and holds nothing to release.
        }
    }
}
