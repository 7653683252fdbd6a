/*
 * Walks several IList instances as one sequence, forward or backward, without copying their
 * elements. ArrayListEnumerable collects the lists. Each GetEnumerator call passes a copy of its
 * list-of-lists array and the current direction to a new ArrayListEnumerator. That enumerator
 * reads list after list and skips null or empty ones. The generic subclasses add typed access by
 * casting each element to T.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Arction.Common.Utils
{
    internal class ArrayListEnumerable : IEnumerable, IDisposable
    {
        /// <summary>
        /// Read only when an enumerator is created, so changing it does not affect enumerators
        /// already handed out.
        /// </summary>
        protected bool isReversed = false;
        /// <summary>
        /// The IList constructor adds its argument even when it is null, while AddList skips nulls;
        /// the enumerator copes with null entries either way.
        /// </summary>
        protected List<IList> lists = new List<IList>();

        public ArrayListEnumerable() { }

        public ArrayListEnumerable(IList list)
        {
            lists.Add(list);
        }


        public bool IsReversed
        {
            set
            {
                isReversed = value;
            }
            get
            {
                return isReversed;
            }
        }
        public void Dispose()
        {
            Dispose(true);
        }


        public void AddList(IList list)
        {
            if (list != null)
                lists.Add(list);
        }

        public void AddList(IEnumerable<IList> lists)
        {
            if (lists != null)
                this.lists.AddRange(lists);
        }

        /// <summary>
        /// After this the instance holds no lists at all; ClearLists is the only member that checks
        /// for the null field.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (disposing)
                this.lists.Clear();
            this.lists = null;
        }

        /// <summary>
        /// Empties each contained list itself, not only this collection's references to it, so
        /// other code that shares those lists sees them cleared.
        /// </summary>
        public void ClearLists()
        {
            if (lists == null)
                return;

            foreach (var l in lists)
                if (l != null)
                    l.Clear();
            lists.Clear();
        }

        /// <summary>
        /// Elements are visited in the current direction. Each IDisposable element is disposed
        /// before all lists are emptied; null elements fail the is test and are skipped.
        /// </summary>
        public void DisposeAndClear()
        {
            var elems = this.GetEnumerator();
            while (elems.MoveNext())
            {
                var obj = elems.Current;
                if (obj is IDisposable)
                    (obj as IDisposable).Dispose();
            }
            this.ClearLists();
        }

        #region IEnumerable Members

        public IEnumerator GetEnumerator()
        {
            // ToArray copies only the list references, so lists added later are not seen by this
            // enumerator, while changes inside an existing list are.
            return new ArrayListEnumerator(lists.ToArray(), isReversed);
        }

        #endregion
    }

    internal class ArrayListEnumerable<T> : ArrayListEnumerable, IEnumerable<T>
    {
        public ArrayListEnumerable() { }

        public ArrayListEnumerable(IList list) : base(list) { }

        #region IEnumerable<T> Members

        /// <summary>
        /// Explicit implementation: foreach over a variable typed as this class binds to the public
        /// non-generic GetEnumerator and yields object; go through IEnumerable&lt;T&gt; for typed
        /// elements.
        /// </summary>
        IEnumerator<T> IEnumerable<T>.GetEnumerator()
        {
            return new ArrayListEnumerator<T>(lists.ToArray(), isReversed);
        }
        #endregion
    }

    internal class ArrayListEnumerator : IEnumerator
    {
        protected IList[] lists;
        protected bool bIsDisposed = false;

        private bool isReverse = false;
        /// <summary>
        /// listIndex is the list being read, elementIndex the position in it, and listCount that
        /// list's Count, cached when the list is entered. A value of -1 in all three means the walk
        /// has not started. bIsDisposed also marks a finished walk.
        /// </summary>
        private int listCount = -1;

        protected int listIndex = -1;
        protected int elementIndex = -1;

        public ArrayListEnumerator(IList[] lists, bool isReverse = false)
        {
            this.isReverse = isReverse;
            this.lists = lists;
            this.Reset();
        }
        public ArrayListEnumerator(IList list, bool isReverse = false)
        {
            this.isReverse = isReverse;
            this.lists = new IList[] { list };
            this.Reset();
        }
        public void Dispose()
        {
            Dispose(true);
        }

        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                Reset();
            }
            this.lists = null;
            this.bIsDisposed = true;
        }
        public void Reset()
        {
            this.listCount = -1;
            this.listIndex = -1;
            this.elementIndex = -1;
            // A finished enumerator becomes usable again after Reset, but after Dispose lists is
            // null, so it stays finished.
            this.bIsDisposed = this.lists == null;
        }

        #region IEnumerator Members
        public bool MoveNext()
        {
            if (bIsDisposed)
                return false;

            if (!isReverse)
            {
                // Example with lists [A of 2, null, B empty, C of 1]: the first call finds A and
                // yields A[0], and the next yields A[1]. The third skips the null and the empty
                // list and yields C[0]. The fourth runs past the end with listCount 0 and ends the
                // walk.
                if ((this.elementIndex < this.listCount - 1) && (this.listCount > 0))
                    this.elementIndex++;
                else
                {
                    this.elementIndex = 0;
                    this.listCount = 0;
                    while (this.listCount <= 0 && ++this.listIndex < this.lists.Length)
                    {
                        this.listCount = 0;
                        if (this.lists[this.listIndex] != null)
                            this.listCount = this.lists[this.listIndex].Count;
                    }
                    if (this.listCount <= 0 || this.listIndex >= this.lists.Length)
                    {
                        bIsDisposed = true;
                        return false;
                    }
                }
            }
            else
            {
                if ((this.elementIndex > 0) && (this.listCount > 0))
                    this.elementIndex--;
                else
                {
                    // listIndex is -1 before the first call; setting it to Length lets the
                    // pre-decrement start at the last list. Example with [A of 2, B of 1]: yields
                    // B[0], A[1], A[0], then listIndex reaches -1 and the walk ends.
                    if (this.listIndex < 0)
                        this.listIndex = this.lists.Length;
                    this.listCount = 0;
                    while (this.listCount <= 0 && --this.listIndex >= 0)
                    {
                        this.listCount = 0;
                        if (this.lists[this.listIndex] != null)
                            this.listCount = this.lists[this.listIndex].Count;
                    }

                    if (this.listCount <= 0)
                    {
                        bIsDisposed = true;
                        return false;
                    }

                    this.elementIndex = this.listCount - 1;
                }
            }
            return true;
        }
        public object Current
        {
            get
            {
                if (bIsDisposed)
                    throw new InvalidOperationException(ResourceStrings.Get(30793));

                // Before the first MoveNext both indexes are -1, so this array access throws
                // instead of the check above.
                return lists[this.listIndex][this.elementIndex];
            }
        }

        #endregion
    }

    internal class ArrayListEnumerator<T> : ArrayListEnumerator, IEnumerator<T>
    {
        public ArrayListEnumerator(IList[] lists, bool isReverse = false) : base(lists, isReverse) { }

        public ArrayListEnumerator(IList list, bool isReverse = false) : base(list, isReverse) { }

        #region IEnumerator<MyType> Members
        public new T Current
        {
            get
            {
                if (bIsDisposed)
                    throw new InvalidOperationException(ResourceStrings.Get(30793));

                // The cast throws for an element that is not a T; the untyped base Current stays
                // reachable through IEnumerator.
                return (T)lists[listIndex][elementIndex];
            }
        }
        #endregion
    }
}
