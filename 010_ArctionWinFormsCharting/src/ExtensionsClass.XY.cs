using System.Collections.Generic;

namespace Arction.WinForms.Charting
{
    /// <summary>
    /// FB (dispose of a list's items and empty it) under the names the axes, the XY axis layout and the polygon
    /// series call it by, DisposeAll of untyped items, FC of a horizontal alignment, and RC (written for this build from those callers).
    /// </summary>
    public static partial class ExtensionsClass
    {
        internal static void DisposeAndClearList<T>(this IList<T> list) { FB(list); }
        internal static void DisposeUnmanagedObjectsInList<T>(this IList<T> list) { FB(list); }
        internal static void DisposeAndClear<T>(this IList<T> list) { FB(list); }

        /// <summary>Disposes of the disposable items of a list of untyped draw data (the freeform series' error bars).</summary>
        internal static void DisposeAll(IEnumerable<object> items)
        {
            if (items == null)
                return;
            foreach (object item in items)
                TB(item);
        }

        /// <summary>The place factor of an axis' horizontal alignment (as for Alignment).</summary>
        internal static double FC(AlignmentHorizontal alignment) { return alignment.ToFactor(); }

        /// <summary>A rectangle in whole pixels (the XY view's graph area).</summary>
        internal static System.Drawing.Rectangle RC(System.Drawing.RectangleF rect) { return System.Drawing.Rectangle.Round(rect); }
    }
}
