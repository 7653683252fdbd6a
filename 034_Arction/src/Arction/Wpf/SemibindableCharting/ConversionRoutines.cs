using DRAW = System.Drawing;
using INT = System.Windows;
using MED = System.Windows.Media;

namespace Arction.Wpf.BindableCharting
{
    /// <summary>
    /// Class of handy conversion routines.
    /// </summary>
    public static partial class ConversionRoutines
    {
        /// <summary>
        /// Converts color to WPF color.
        /// </summary>
        /// <param name="color">Color to convert.</param>
        /// <returns>WPF color part of Media-namespace.</returns>
        public static MED.Color ToWPFColor(DRAW.Color color)
        {
            // Copies all four channels unchanged, so alpha survives the trip between toolkits.
            return MED.Color.FromArgb(color.A, color.R, color.G, color.B);
        }
        /// <summary>
        /// Converts color to WinForms color.
        /// </summary>
        /// <param name="color">Color to convert.</param>
        /// <returns>WinForms color.</returns>
        public static DRAW.Color ToWinFormsColor(MED.Color color)
        {
            return DRAW.Color.FromArgb(color.A, color.R, color.G, color.B);
        }

        internal static MED.Color ConvertToWpfColor(DRAW.Color color)
        {
            return MED.Color.FromArgb(color.A, color.R, color.G, color.B);
        }

        internal static DRAW.Color ConvertToWinFormsColor(MED.Color color)
        {
            return DRAW.Color.FromArgb(color.A, color.R, color.G, color.B);
        }

        internal static int ToArgbInt(MED.Color color)
        {
            // Packs as 0xAARRGGBB. With A of 128 or more the top bit is set and the result is
            // negative.
            return color.A << 24 | color.R << 16 | color.G << 8 | color.B;
        }
        internal static INT.Media.Imaging.BitmapFrame ConvertToWpfImage(DRAW.Image image)
        {
            return ConversionRoutines.ToWPFImage(image);
        }
        internal static DRAW.Image ConvertToWinFormsImage(INT.Media.Imaging.BitmapFrame image)
        {
            return ConversionRoutines.ToWinFormsImage(image);
        }
        /// <summary>
        /// Converts BitmapFrame to WinForms image.
        /// </summary>
        /// <param name="sourceImage">BitmapFrame to convert</param>
        /// <returns>WinForms image.</returns>
        public static System.Drawing.Image ToWinFormsImage(System.Windows.Media.Imaging.BitmapFrame sourceImage)
        {
            if (sourceImage == null)
            {
                return null;
            }

            // Goes through PNG because both toolkits read and write it losslessly, alpha included.
            System.IO.MemoryStream stream = new System.IO.MemoryStream();
            System.Windows.Media.Imaging.PngBitmapEncoder enc = new System.Windows.Media.Imaging.PngBitmapEncoder();
            enc.Frames.Add(System.Windows.Media.Imaging.BitmapFrame.Create(sourceImage));
            enc.Save(stream);
            // Rewinds the stream so the decoder starts at the first byte written and not at the
            // end.
            stream.Position = 0;
            // The stream is left open because System.Drawing.Image needs its source stream for as
            // long as the image lives.
            return System.Drawing.Image.FromStream(stream);
        }
        /// <summary>
        /// Converts BitmapImage to WinForms image.
        /// </summary>
        /// <param name="sourceImage">BitmapImage to convert</param>
        /// <returns>WinForms image.</returns>
        public static System.Drawing.Image ToWinFormsImage(System.Windows.Media.Imaging.BitmapImage sourceImage)
        {
            // A null source gives null rather than throwing, as in the other overloads.
            if (sourceImage == null)
            {
                return null;
            }

            System.IO.MemoryStream stream = new System.IO.MemoryStream();
            System.Windows.Media.Imaging.PngBitmapEncoder enc = new System.Windows.Media.Imaging.PngBitmapEncoder();
            enc.Frames.Add(System.Windows.Media.Imaging.BitmapFrame.Create(sourceImage));
            enc.Save(stream);
            stream.Position = 0;
            return System.Drawing.Image.FromStream(stream);
        }
        /// <summary>
        /// Converts WinForms image to BitmapFrame image.
        /// </summary>
        /// <param name="sourceImage">WinForms image to convert.</param>
        /// <returns>BitmapFrame image.</returns>
        public static System.Windows.Media.Imaging.BitmapFrame ToWPFImage(System.Drawing.Image sourceImage)
        {
            if (sourceImage == null)
            {
                return null;
            }

            System.IO.MemoryStream stream = new System.IO.MemoryStream();
            sourceImage.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
            stream.Position = 0;
            // The stream is not disposed here because the frame keeps reading from it.
            return System.Windows.Media.Imaging.BitmapFrame.Create(stream);
        }


    }
}
