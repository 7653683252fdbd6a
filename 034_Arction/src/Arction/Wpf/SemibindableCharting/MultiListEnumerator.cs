/*
 * Enumerates the items of several non-generic lists as one sequence, going through the lists in
 * array order, or backwards through the lists and their items when reverse order is chosen. Null
 * and empty lists are skipped. MoveNext moves a list index and an item index and caches the
 * current list's Count, and Current reads the item at those two indices. The generic subclass
 * reuses this traversal and only casts the item to T. Reset returns to the start, and Dispose
 * drops the lists so the enumerator stays ended.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Arction.Wpf.SemibindableCharting
{
    internal class MultiListEnumerator : IEnumerator
    {
        /// <summary>
        /// Set only by the constructor. It picks which branch of MoveNext runs, so the direction
        /// cannot change partway through.
        /// </summary>
        private bool m_bReverseOrder = false;

        //List of enumerable objects.
        protected IList[] m_Lists;

        #region Internal variables

        /// <summary>
        /// Holds the Count of the current list, read when the enumerator enters that list. Its
        /// starting value of -1 makes the first forward MoveNext fail the in-list step and go to
        /// the list search.
        /// </summary>
        private int m_iCurrentCount = -1;
        protected int m_iCurrentListInd = -1;
        protected int m_iCurrentInd = -1;
        /// <summary>
        /// Becomes true once the lists are used up or the array is null. It makes MoveNext return
        /// false and Current throw.
        /// </summary>
        protected bool m_bEnded;

        #endregion

        #region Constructors

        public MultiListEnumerator(IList[] lists, bool ReverseOrder = false)
        {
            m_bReverseOrder = ReverseOrder;
            m_Lists = lists;
            // Calling Reset here makes a null lists array start in the ended state.
            Reset();
        }

        #endregion

        #region IEnumerator members

        //Set object to uninitialized state.
        public void Dispose()
        {
            Reset();
            this.m_Lists = null;
            m_bEnded = true;
        }
        /// <summary>
        /// Sets the enumerator to its initial position, which is before the first element in the collection.
        /// </summary>
        public void Reset()
        {
            m_iCurrentCount = -1;
            m_iCurrentListInd = -1;
            m_iCurrentInd = -1;
            // With no array there is nothing to visit, so MoveNext returns false at once and never
            // indexes m_Lists.
            m_bEnded = m_Lists == null;
        }
        /// <summary>
        /// Advances the enumerator to the next element of the collection.
        /// </summary>
        /// <returns>true if the enumerator was successfully advanced to the next element; false if the enumerator has passed the end of the collection.</returns>
        public bool MoveNext()
        {
            if (m_bEnded) return false;
            if (m_bReverseOrder)
            {
                // Going backwards within a list stops at index 0. The next call then moves on to
                // an earlier list.
                if (m_iCurrentInd > 0 && m_iCurrentCount > 0) m_iCurrentInd--;
                else
                {
                    // A list index of -1 means the walk has not started, so it is set one past the
                    // last list and the loop's pre-decrement lands on the last list.
                    if (m_iCurrentListInd < 0) m_iCurrentListInd = m_Lists.Length;
                    m_iCurrentCount = 0;
                    while ((--m_iCurrentListInd) >= 0)
                    {
                        m_iCurrentCount = 0;
                        if (m_Lists[m_iCurrentListInd] != null) m_iCurrentCount = m_Lists[m_iCurrentListInd].Count;
                        if (m_iCurrentCount > 0) break;
                    }

                    if (m_iCurrentCount <= 0)
                    {
                        m_bEnded = true;
                        return false;
                    }
                    // A backward walk begins each list at its last item.
                    m_iCurrentInd = m_iCurrentCount - 1;
                }
            }
            else if (m_iCurrentInd < m_iCurrentCount - 1 && m_iCurrentCount > 0) m_iCurrentInd++;
            else
            {
                m_iCurrentInd = 0;
                m_iCurrentCount = 0;
                // The pre-increment starts from the list after the current one, which is list 0 at
                // the start. Lists that are null or have a Count of 0 are skipped.
                while ((++m_iCurrentListInd) < m_Lists.Length)
                {
                    m_iCurrentCount = 0;
                    if (m_Lists[m_iCurrentListInd] != null) m_iCurrentCount = m_Lists[m_iCurrentListInd].Count;
                    if (m_iCurrentCount > 0) break;
                }

                // For lists {A of 2 items, null, B of 1 item}, forward order yields A[0], A[1],
                // B[0], and the fourth call ends here with the list index at 3. Reverse order
                // yields B[0], A[1], A[0].
                if (m_iCurrentCount <= 0 || m_iCurrentListInd >= m_Lists.Length)
                {
                    m_bEnded = true;
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Gets the current element in the collection.
        /// </summary>
        /// <value>
        /// The current element in the collection.
        /// </value>
        /// <exception cref="System.InvalidOperationException">No more elements in the list</exception>
        public object Current
        {
            get
            {
                if (this.m_bEnded) throw new InvalidOperationException("No more elements in the list");
                object obj = m_Lists[m_iCurrentListInd][m_iCurrentInd];
                return m_Lists[m_iCurrentListInd][m_iCurrentInd];
            }
        }

        #endregion
    }

    /// <summary>
    /// Iterator for multiple collection, which implements IEnumerator interface and GetEnumerator() method.
    /// This iterator traverses all the supplied lists one after another.
    /// Iterator should not be Used after objects it enumerates are destroyed or another thread modifies objects.
    /// </summary>
    internal class MultiListEnumerator<T> : MultiListEnumerator, IEnumerator<T>
    {
        #region Constructors

        public MultiListEnumerator(IList[] lists, bool ReverseOrder = false)
            : base(lists, ReverseOrder)
        {
        }
        #endregion

        #region IEnumerator Members
        /// <summary>
        /// Gets the current element in the collection.
        /// </summary>
        /// <value>
        /// The current element in the collection.
        /// </value>
        /// <exception cref="System.InvalidOperationException">No more elements in the list</exception>
        public new T Current
        {
            get
            {
                if (base.m_bEnded) throw new InvalidOperationException("No more elements in the list");
                // An item that is not a T makes this cast throw.
                return (T)m_Lists[m_iCurrentListInd][m_iCurrentInd];
            }
        }
        #endregion
    }
}
