using System;
using System.Drawing;
using System.Windows.Media;
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting
{
    /// <summary>
    /// Internal.
    /// </summary>
    static class RenderingConversionExtensions
    {

        /// <summary>
        /// Convert RenderingDefinitions.PointFloat to PointFloat.
        /// </summary>
        internal static PointFloat ToWpf(this RenderingDefinitions.PointFloat pt)
        {
            return new PointFloat(pt.X, pt.Y);
        }

        /// <summary>
        /// Convert PointFloat to RenderingDefinitions.PointFloat.
        /// </summary>
        internal static RenderingDefinitions.PointFloat ToRenderingEng(this PointFloat pt)
        {
            return new RenderingDefinitions.PointFloat(pt.X, pt.Y);
        }

        /// <summary>
        /// Convert RenderingDefinitions.PointInt to PointInt.
        /// </summary>
        internal static PointInt ToWpf(this RenderingDefinitions.PointInt pt)
        {
            return new PointInt(pt.X, pt.Y);
        }

        /// <summary>
        /// Convert RenderingDefinitions.SizeInt to SizeInt.
        /// </summary>
        internal static SizeInt ToWpf(this RenderingDefinitions.SizeInt size)
        {
            return new SizeInt(size.Width, size.Height);
        }

        /// <summary>
        /// Internal method.
        /// </summary>
        internal static BorderType ToWpf(this RenderingDefinitions.BorderType border)
        {
            // Casting through int maps members by numeric value, so both enums must keep matching
            // numbers; unmatched values pass through unchecked.
            return (BorderType)(int)border;
        }
        internal static PointFloat[] ToWpf(this RenderingDefinitions.PointFloat[] pts)
        {
            // A null array throws here; an empty array yields an empty result.
            PointFloat[] list = new PointFloat[pts.Length];
            for (int i = 0; i < pts.Length; i++)
            {
                // Fills a new array, so later changes to the input do not reach the result.
                list[i] = new PointFloat(pts[i].X, pts[i].Y);
            }
            return list;
        }

        /// <summary>
        /// Convert PointFloat array to RenderingDefinitions.PointFloat array (null stays null).
        /// </summary>
        internal static RenderingDefinitions.PointFloat[] ToRenderingEng(this PointFloat[] pts)
        {
            if (pts == null)
                return null;
            RenderingDefinitions.PointFloat[] list = new RenderingDefinitions.PointFloat[pts.Length];
            for (int i = 0; i < pts.Length; i++)
                list[i] = new RenderingDefinitions.PointFloat(pts[i].X, pts[i].Y);
            return list;
        }


        /// <summary>
        /// The point as a chart point (the map callers' name; the point is copied as it is).
        /// </summary>
        internal static PointFloat ToPointFloat(this PointFloat pt)
        {
            return pt;
        }

        /// <summary>
        /// True when both coordinates are within the threshold of zero (pixel alignment loop).
        /// </summary>
        internal static bool IsZero(this PointFloat pt, float threshold)
        {
            return Math.Abs(pt.X) < threshold && Math.Abs(pt.Y) < threshold;
        }

        /// <summary>
        /// Convert a GDI+ rectangle array to the engine's rectangles (null stays null).
        /// </summary>
        internal static RectangleRD[] ToRectangleRD(this RectangleF[] rects)
        {
            return rects == null ? null : Array.ConvertAll(rects, rect => (RectangleRD)rect);
        }

        /// <summary>
        /// The engine's alignment of a horizontal alignment (numbered alike: Left = Near, Center, Right = Far).
        /// </summary>
        internal static Alignment ToAlignment(this AlignmentHorizontal alignment)
        {
            return (Alignment)(int)alignment;
        }

        /// <summary>
        /// The engine's alignment of a vertical alignment (numbered alike: Top = 3 = Far, Center = 2).
        /// </summary>
        internal static Alignment ToAlignment(this AlignmentVertical alignment)
        {
            return (Alignment)(int)alignment;
        }

        /// <summary>
        /// Convert hex color code to Color object.
        /// </summary>
        internal static System.Windows.Media.Color ToWpfColor(this int value)
        {
            // The int is read as packed 0xAARRGGBB, so 0xFF0000FF is opaque blue, while 0x0000FF
            // has alpha zero and is fully transparent.
            return ExtensionsClass.ToWpfColor(global::System.Drawing.Color.FromArgb(value));
        }
    }
}
