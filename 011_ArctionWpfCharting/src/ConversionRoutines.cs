/*
 * Converts colors, sizes and images between the Windows Forms (System.Drawing) types and the WPF
 * types. ToWPFColor and ToWinFormsColor do the actual color mapping, and every internal color
 * helper only forwards to one of them. This way, any change to channel handling is made in two
 * methods. Images cross in either direction by encoding them as PNG into a memory stream and
 * decoding that stream on the other side. Sizes become WPF doubles unchanged and are rounded on
 * the way back to integer pixels.
 */
using System.Drawing;
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Arction.Wpf.Charting
{
    public static partial class ConversionRoutines
    {
        /// <summary>
        /// Converts a Windows Forms color into a WPF color.
        /// </summary>
        /// <param name="color">Color instance to convert</param>
        public static System.Windows.Media.Color ToWPFColor(System.Drawing.Color color)
        {
            // Each of the four byte channels is copied unchanged, so a half-transparent red
            // (A=128, R=255, G=0, B=0) keeps exactly those values; no color space conversion
            // happens.
            return System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B);
        }

        /// <summary>
        /// Converts a WPF color into a Windows Forms color.
        /// </summary>
        /// <param name="color">Color instance to convert</param>
        public static System.Drawing.Color ToWinFormsColor(System.Windows.Media.Color color)
        {
            // The result is built from raw ARGB, so it is never a named color; System.Drawing
            // equality also compares names, so the result of converting red compared with
            // Color.Red by == is false.
            return System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B);
        }

        // The two conversions under the names the XY axes and series give them (012's A and B, ConvertColor,
        // GetColorFromDrawingColor).
        internal static System.Windows.Media.Color A(System.Drawing.Color color)
        {
            return ToWPFColor(color);
        }

        /// <summary>
        /// Every helper from here down to ToMediaColor and GetColorFromDrawingColor is a one-line
        /// alias, and its direction follows its parameter type only.
        /// </summary>
        internal static System.Drawing.Color B(System.Windows.Media.Color color)
        {
            return ToWinFormsColor(color);
        }

        internal static System.Windows.Media.Color ConvertColor(System.Drawing.Color color)
        {
            return ToWPFColor(color);
        }

        internal static System.Drawing.Color ToSystemDrawingColor(System.Windows.Media.Color color)
        {
            return ToWinFormsColor(color);
        }

        internal static System.Drawing.Color MediaColorToWinformsColor(System.Windows.Media.Color color)
        {
            return ToWinFormsColor(color);
        }

        internal static System.Drawing.Color Convert_WBrush_to_DColor(System.Windows.Media.Color color)
        {
            return ToWinFormsColor(color);
        }

        internal static System.Windows.Media.Color Convert_DColor_to_WColor(System.Drawing.Color color)
        {
            return ToWPFColor(color);
        }

        internal static System.Windows.Media.Color WinformsColorToMediaColor(System.Drawing.Color color)
        {
            return ToWPFColor(color);
        }

        // The high-low series' names.
        internal static System.Windows.Media.Color ToColor(System.Drawing.Color color)
        {
            // Two overloads share one name, and the compiler picks the direction from the
            // argument's type.
            return ToWPFColor(color);
        }

        internal static System.Drawing.Color ToColor(System.Windows.Media.Color color)
        {
            return ToWinFormsColor(color);
        }

        // The event marker fill's names.
        internal static System.Windows.Media.Color Convert(System.Drawing.Color color)
        {
            return ToWPFColor(color);
        }

        /// <summary>
        /// Pairs with Convert above and undoes it, since both copy the channels unchanged.
        /// </summary>
        internal static System.Drawing.Color BackConvert(System.Windows.Media.Color color)
        {
            return ToWinFormsColor(color);
        }

        /// <summary>
        /// Extension method; the integer width and height become doubles exactly.
        /// </summary>
        internal static System.Windows.Size ToWpfSize(this System.Drawing.Size size)
        {
            return new System.Windows.Size(size.Width, size.Height);
        }

        internal static System.Drawing.Size ToWinFormsSize(this System.Windows.Size size)
        {
            // Math.Round uses banker's rounding by default, so 10.5 becomes 10 and 11.5 becomes
            // 12, and the values are then cast to int.
            return new System.Drawing.Size((int)System.Math.Round(size.Width), (int)System.Math.Round(size.Height));
        }

        internal static System.Windows.Media.Color ToSWCMediaColor(this System.Drawing.Color color)
        {
            return ToWPFColor(color);
        }

        internal static System.Drawing.Color GetDrawingColor(System.Windows.Media.Color color)
        {
            return ToWinFormsColor(color);
        }

        internal static System.Windows.Media.Color ToMediaColor(System.Drawing.Color color)
        {
            return ToWPFColor(color);
        }

        internal static System.Windows.Media.Color GetColorFromDrawingColor(System.Drawing.Color color)
        {
            return ToWPFColor(color);
        }

        /// <summary>
        /// Forwards to the BitmapFrame overload of ToWinFormsImage.
        /// </summary>
        internal static Image ConvertFrameToImage(BitmapFrame frame)
        {
            return ConversionRoutines.ToWinFormsImage(frame);
        }

        /// <summary>
        /// Converts a BitmapFrame object to Image.
        /// </summary>
        /// <param name="sourceImage">BitmapFrame source image object</param>
        public static System.Drawing.Image ToWinFormsImage(System.Windows.Media.Imaging.BitmapFrame sourceImage)
        {
            // A null input gives null instead of an exception.
            if (sourceImage == null)
                return null;

            // The stream is not disposed here; Image.FromStream requires its stream to stay open
            // for as long as the image is used, so closing it would break later drawing or saving.
            var memStream = new MemoryStream();
            var pngEncoder = new PngBitmapEncoder();
            // BitmapFrame.Create wraps the source as a new frame, because the encoder takes
            // frames.
            pngEncoder.Frames.Add(BitmapFrame.Create(sourceImage));
            pngEncoder.Save(memStream);
            // Rewinds after writing; otherwise decoding would start at the end of the PNG data and
            // fail.
            memStream.Position = 0;
            return Image.FromStream(memStream);
        }
        /// <summary>
        /// Converts a BitmapImage object to Image.
        /// </summary>
        /// <param name="sourceImage">BitmapImage source image object</param>
        public static System.Drawing.Image ToWinFormsImage(System.Windows.Media.Imaging.BitmapImage sourceImage)
        {
            if (sourceImage == null)
                return null;

            var memStream = new MemoryStream();
            var pngEncoder = new PngBitmapEncoder();
            // This is the same PNG round trip as the BitmapFrame overload; the BitmapImage is
            // first wrapped in a frame.
            pngEncoder.Frames.Add(BitmapFrame.Create(sourceImage));
            pngEncoder.Save(memStream);
            memStream.Position = 0;
            return Image.FromStream(memStream);
        }

        /// <summary>
        /// Converts Image object to a BitmapFrame object.
        /// </summary>
        /// <param name="sourceImage">Image source image object</param>
        public static System.Windows.Media.Imaging.BitmapFrame ToWPFImage(System.Drawing.Image sourceImage)
        {
            if (sourceImage == null)
                return null;

            var memStream = new MemoryStream();
            // PNG is lossless and keeps the alpha channel, so pixels and transparency survive the
            // trip.
            sourceImage.Save(memStream, System.Drawing.Imaging.ImageFormat.Png);
            // Rewinds so that BitmapFrame.Create decodes from the PNG header.
            memStream.Position = 0;
            return BitmapFrame.Create(memStream);
        }
    }
}
