// Written from its callers (ViewBase's disposal): disposes the text items of a drawing's text list.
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
    }
}
