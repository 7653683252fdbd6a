// Written from its callers: one enumerator over the items of several lists, list after list.
using System.Collections;

namespace A
{
    internal class QF : IEnumerator
    {
        private readonly IList[] m_lists;
        private readonly bool m_bOption;
        private int m_iList;
        private int m_iItem = -1;

        internal QF(IList[] lists, bool bOption)
        {
            m_lists = lists ?? new IList[0];
            m_bOption = bOption;
        }

        public object Current
        {
            get { return m_lists[m_iList][m_iItem]; }
        }

        public bool MoveNext()
        {
            while (m_iList < m_lists.Length)
            {
                IList list = m_lists[m_iList];
                if (list != null && ++m_iItem < list.Count)
                    return true;
                m_iList++;
                m_iItem = -1;
            }
            return false;
        }

        public void Reset()
        {
            m_iList = 0;
            m_iItem = -1;
        }
    }
}
