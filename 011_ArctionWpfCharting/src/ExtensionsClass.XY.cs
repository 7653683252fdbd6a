// Written from its callers (ViewBase's disposal, the intensity stencil's areas): disposes the items of a drawing's lists.
using System.Collections.Generic;
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting
{
    internal static partial class ExtensionsClass
    {
        /// <summary>Disposes the list's text items (null items are skipped) and clears the list.</summary>
        internal static void Dispose(this List<BatchTextDrawItem> list)
        {
            if (list == null)
                return;
            foreach (BatchTextDrawItem item in list)
                if (item != null)
                    item.Dispose();
            list.Clear();
        }

        /// <summary>Disposes the items that are disposable and empties the list.</summary>
        internal static void ClearAndDisposeContentIfIDispose<T>(this List<T> list)
        {
            if (list == null)
                return;
            foreach (T item in list)
            {
                System.IDisposable disposable = item as System.IDisposable;
                if (disposable != null)
                    disposable.Dispose();
            }
            list.Clear();
        }
    }
}
