using System.Collections.Generic;

namespace Arction.WinForms.Charting
{
    /// <summary>
    /// FB (dispose of a list's items and empty it) under the names the axes, the XY axis layout and the polygon
    /// series call it by, and FC of a horizontal alignment (written for this build from those callers).
    /// </summary>
    public static partial class ExtensionsClass
    {
        internal static void DisposeAndClearList<T>(this IList<T> list) { FB(list); }
        internal static void DisposeUnmanagedObjectsInList<T>(this IList<T> list) { FB(list); }
        internal static void DisposeAndClear<T>(this IList<T> list) { FB(list); }

        /// <summary>The place factor of an axis' horizontal alignment (as for Alignment).</summary>
        internal static double FC(AlignmentHorizontal alignment) { return alignment.ToFactor(); }

        /// <summary>The size's width and height as a point (a round view's far corner).</summary>
        internal static Arction.RenderingDefinitions.PointFloat BB(this System.Drawing.SizeF size)
        {
            return new Arction.RenderingDefinitions.PointFloat(size);
        }

    }
}
