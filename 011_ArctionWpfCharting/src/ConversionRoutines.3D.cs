// Written from its callers in the 3D classes (walls, polygons, rectangle fills, bitmap fills, pie slices, the pie
// annotation, the surface and waterfall series, the 3D axes' drag nibs and the 3D line styles): colour and image
// conversions under the names those callers use.
using System;
using System.Windows.Media.Imaging;
using GdiColor = System.Drawing.Color;
using MediaColor = System.Windows.Media.Color;

namespace Arction.Wpf.Charting
{
    public static partial class ConversionRoutines
    {
        /// <summary>A WPF colour as a System.Drawing colour (025's C).</summary>
        internal static GdiColor C(MediaColor color)
        {
            return GdiColor.FromArgb(color.A, color.R, color.G, color.B);
        }

        /// <summary>A WPF colour as a 32-bit ARGB value.</summary>
        internal static int ToArgb(MediaColor color)
        {
            return (color.A << 24) | (color.R << 16) | (color.G << 8) | color.B;
        }

        internal static GdiColor getWFColor(MediaColor color)
        {
            return GdiColor.FromArgb(color.A, color.R, color.G, color.B);
        }

        internal static MediaColor getWPFColor(GdiColor color)
        {
            return MediaColor.FromArgb(color.A, color.R, color.G, color.B);
        }

        internal static MediaColor ColorToMediaColor(GdiColor color)
        {
            return MediaColor.FromArgb(color.A, color.R, color.G, color.B);
        }

        internal static GdiColor ConvertMediaColor(MediaColor color)
        {
            return GdiColor.FromArgb(color.A, color.R, color.G, color.B);
        }

        internal static GdiColor ArcColor2DxColor(MediaColor color)
        {
            return GdiColor.FromArgb(color.A, color.R, color.G, color.B);
        }

        internal static GdiColor ToDrawingColor(MediaColor color)
        {
            return GdiColor.FromArgb(color.A, color.R, color.G, color.B);
        }

        /// <summary>A WPF bitmap frame as a System.Drawing image (null stays null).</summary>
        internal static System.Drawing.Image ConvertToBitmap(BitmapFrame frame)
        {
            return frame == null ? null : ToWinFormsImage(frame);
        }

        internal static System.Drawing.Image ConvertBitmapSourceToImage(BitmapFrame frame)
        {
            return frame == null ? null : ToWinFormsImage(frame);
        }
    }
}
