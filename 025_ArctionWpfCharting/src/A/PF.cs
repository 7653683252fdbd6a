// Written from its callers: the enumerator of a round view's annotations.
using System.Collections;
using System.Collections.Generic;

namespace A
{
    internal class PF<T> : IEnumerator<T>
    {
        private readonly List<T> m_list = new List<T>();
        private int m_iIndex = -1;

        /// <summary>Set by the view from its caller's option.</summary>
        internal bool L;

        internal PF()
        {
        }

        internal PF(IEnumerable<T> items)
        {
            if (items != null)
                m_list.AddRange(items);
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
