// Written from its callers (the XY view's disposal): disposes every item of a list and empties it.
using System;
using System.Collections.Generic;

namespace Arction.Wpf.Charting
{
    internal static partial class ExtensionsClass
    {
        /// <summary>Disposes the list's items (null items are skipped) and clears the list.</summary>
        internal static void DisposeAll<T>(this List<T> list) where T : IDisposable
        {
            if (list == null)
                return;
            foreach (T item in list)
                if (item != null)
                    item.Dispose();
            list.Clear();
        }
    }
}
