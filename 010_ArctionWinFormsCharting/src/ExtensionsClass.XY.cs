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

        /// <summary>The point at the distance from the centre towards the middle of the area (straight up when the two
        /// coincide), kept inside the area: on its boundary when the distance reaches past it (the polar axis's
        /// amplitude label brought back into the view).</summary>
        internal static Arction.RenderingDefinitions.PointFloat GetBoundaryPoint(System.Drawing.RectangleF area, Arction.RenderingDefinitions.PointFloat center, double distance)
        {
            double dx = area.X + area.Width / 2 - center.X, dy = area.Y + area.Height / 2 - center.Y;
            double length = System.Math.Sqrt(dx * dx + dy * dy);
            if (length == 0)
            {
                dx = 0;
                dy = -1;
                length = 1;
            }
            double x = center.X + dx / length * distance, y = center.Y + dy / length * distance;
            x = System.Math.Max(area.Left, System.Math.Min(area.Right, x));
            y = System.Math.Max(area.Top, System.Math.Min(area.Bottom, y));
            return new Arction.RenderingDefinitions.PointFloat((float)x, (float)y);
        }

        /// <summary>The point moved onto the horizontal or vertical line through the target, across the direction it
        /// is farther off in (the label taken back to the side of the area it went past).</summary>
        internal static Arction.RenderingDefinitions.PointFloat ProjectPoint(Arction.RenderingDefinitions.PointFloat target, Arction.RenderingDefinitions.PointFloat point)
        {
            if (System.Math.Abs(point.X - target.X) >= System.Math.Abs(point.Y - target.Y))
                return new Arction.RenderingDefinitions.PointFloat(target.X, point.Y);
            return new Arction.RenderingDefinitions.PointFloat(point.X, target.Y);
        }

        /// <summary>The size's width and height as a point (a round view's far corner).</summary>
        internal static Arction.RenderingDefinitions.PointFloat BB(this System.Drawing.SizeF size)
        {
            return new Arction.RenderingDefinitions.PointFloat(size);
        }

    }
}
