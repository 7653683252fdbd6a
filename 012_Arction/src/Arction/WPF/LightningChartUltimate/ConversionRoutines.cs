using System.Windows;

namespace Arction.WPF.LightningChartUltimate
{
    /// <summary>
    /// Conversion between System.Windows.Media.Color and System.Drawing.Color.
    /// </summary>
    public static class ConversionRoutines
    {
        /// <summary>
        /// Converts System.Drawing.Color to System.Windows.Media.Color
        /// </summary>
        public static System.Windows.Media.Color ToWPFColor(System.Drawing.Color color)
        {
            return A(color);
        }
        /// <summary>
        /// Converts System.Windows.Media.Color to System.Drawing.Color
        /// </summary>
        public static System.Drawing.Color ToWinFormsColor(System.Windows.Media.Color color)
        {
            return B(color);
        }

        internal static System.Windows.Media.Color A(System.Drawing.Color A)
        {
            return System.Windows.Media.Color.FromArgb(A.A, A.R, A.G, A.B);
        }

        internal static System.Drawing.Color B(System.Windows.Media.Color A)
        {
            return System.Drawing.Color.FromArgb(A.A, A.R, A.G, A.B);
        }

        internal static int C(System.Windows.Media.Color A)
        {
            // Packs the color as 0xAARRGGBB. If alpha is 128 or more, the result is negative.
            return (A.A << 24) | (A.R << 16) | (A.G << 8) | (A.B);
        }

        internal static System.Windows.Media.Imaging.BitmapFrame F(System.Drawing.Image A)
        {
            return ToWPFImage(A);
        }

        internal static System.Drawing.Image G(System.Windows.Media.Imaging.BitmapFrame A)
        {
            return ToWinFormsImage(A);
        }

        /// <summary>
        /// Converts System.Windows.Imaging.BitmapFrame to System.Drawing.Image. Mainly for converting icon images.
        /// </summary>
        /// <param name="sourceImage">System.Windows.Imaging.BitmapFrame image.</param>
        /// <returns>System.Drawing.Image</returns>
        public static System.Drawing.Image ToWinFormsImage(System.Windows.Media.Imaging.BitmapFrame sourceImage)
        {
            if (sourceImage == null)
                return null;

            System.IO.MemoryStream ms = new System.IO.MemoryStream();
            System.Windows.Media.Imaging.PngBitmapEncoder pngEncoder = new System.Windows.Media.Imaging.PngBitmapEncoder();
            // Re-encoding through PNG keeps alpha and gives a frame that System.Drawing can
            // decode.
            pngEncoder.Frames.Add(System.Windows.Media.Imaging.BitmapFrame.Create(sourceImage));
            pngEncoder.Save(ms);
            ms.Position = 0;
            System.Drawing.Image ret;
            using (System.Drawing.Image loaded = System.Drawing.Image.FromStream(ms))
                ret = new System.Drawing.Bitmap(loaded);
            // Image.FromStream normally needs its stream left open for the life of the image, so
            // the pixels are copied into a new bitmap before the stream is disposed.
            ms.Dispose();
            return ret;
        }

        /// <summary>
        /// Converts System.Windows.Media.Imaging.BitmapImage to System.Drawing.Image. Mainly for converting images.
        /// </summary>
        /// <param name="sourceImage">System.Windows.Media.Imaging.BitmapImage to convert to.</param>
        /// <returns>System.Drawing.Image</returns>
        public static System.Drawing.Image ToWinFormsImage(System.Windows.Media.Imaging.BitmapImage sourceImage)
        {
            if (sourceImage == null)
                return null;

            System.IO.MemoryStream ms = new System.IO.MemoryStream();
            System.Windows.Media.Imaging.PngBitmapEncoder pngEncoder = new System.Windows.Media.Imaging.PngBitmapEncoder();
            pngEncoder.Frames.Add(System.Windows.Media.Imaging.BitmapFrame.Create(sourceImage));
            pngEncoder.Save(ms);
            ms.Position = 0;
            System.Drawing.Image ret;
            using (System.Drawing.Image loaded = System.Drawing.Image.FromStream(ms))
                ret = new System.Drawing.Bitmap(loaded);
            ms.Dispose();
            return ret;
        }

        /// <summary>
        /// Converts System.Drawing.Image to System.Windows.Media.Imaging.BitmapFrame. Mainly for converting icons.
        /// </summary>
        /// <param name="sourceImage">System.Drawing.Image image to convert to.</param>
        /// <returns>System.Windows.Media.Imaging.BitmapFrame</returns>
        public static System.Windows.Media.Imaging.BitmapFrame ToWPFImage(System.Drawing.Image sourceImage)
        {
            if (sourceImage == null)
                return null;

            System.IO.MemoryStream ms = new System.IO.MemoryStream();
            // PNG is used so transparency carries over to WPF.
            sourceImage.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
            ms.Position = 0;
            // BitmapFrame.Create with OnLoad caching decodes fully from the stream before the
            // stream is disposed.
            System.Windows.Media.Imaging.BitmapFrame ret = System.Windows.Media.Imaging.BitmapFrame.Create(ms, System.Windows.Media.Imaging.BitmapCreateOptions.None, System.Windows.Media.Imaging.BitmapCacheOption.OnLoad);
            ms.Dispose();
            return ret;
        }
    }
}
