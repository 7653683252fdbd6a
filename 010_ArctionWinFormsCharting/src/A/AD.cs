// Written for this build from its callers (the 3D view gathers all its series in one collection and disposes them):
// no file of the tree declares it.
using System;
using System.Collections.Generic;

namespace A
{
    /// <summary>A list that takes whole lists (H) and disposes its items (K).</summary>
    internal class AD<T> : List<T>
    {
        /// <summary>Adds the items of a list; a missing list adds nothing.</summary>
        internal void H(IEnumerable<T> items)
        {
            if (items != null)
                AddRange(items);
        }

        /// <summary>Disposes every item that can be disposed.</summary>
        internal void K()
        {
            foreach (T item in this)
            {
                IDisposable disposable = item as IDisposable;
                if (disposable != null)
                    disposable.Dispose();
            }
        }
    }
}
