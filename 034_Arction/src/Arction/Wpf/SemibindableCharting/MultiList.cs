/*
 * Groups several IList instances so they can be enumerated as one sequence, optionally in reverse.
 * Each GetEnumerator call gives MultiListEnumerator a snapshot array of the lists and the current
 * ReverseOrder value, so lists added afterwards are not seen by that enumerator.
 */
namespace Arction.Wpf.SemibindableCharting
{
    using System;
    using System.Collections;
    using System.Collections.Generic;

    internal class MultiList : IEnumerable, IDisposable
    {
        protected bool m_bReverseOrder;
        protected List<IList> m_List = new List<IList>();

        public MultiList()
        {
        }

        /// <summary>
        /// Unlike Add, this constructor does not filter out null.
        /// </summary>
        public MultiList(IList list)
        {
            this.m_List.Add(list);
        }

        public void Dispose()
        {
            this.Dispose(true);
        }

        public void Add(IList ListItem)
        {
            if (ListItem != null)
            {
                this.m_List.Add(ListItem);
            }
        }

        public void Add(IEnumerable<IList> collection)
        {
            if (collection != null)
            {
                this.m_List.AddRange(collection);
            }
        }

        /// <summary>
        /// Clears and drops the list of lists; after this, Add and GetEnumerator throw
        /// NullReferenceException.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.m_List.Clear();
            }

            this.m_List = null;
        }

        public bool ReverseOrder
        {
            get
            {
                return this.m_bReverseOrder;
            }
            set
            {
                this.m_bReverseOrder = value;
            }
        }

        public IEnumerator GetEnumerator()
        {
            return new MultiListEnumerator(this.m_List.ToArray(), this.m_bReverseOrder);
        }
    }
}
