// Written from its callers (the round legend boxes', polar series', map layers', shadow's and triggering grids' colour
// properties, the map background's image, the GDI painter's bitmap fills and the chart's captured image): colour and
// image conversions under those callers' names.
namespace Arction.Wpf.Charting
{
    public static partial class ConversionRoutines
    {
        internal static System.Windows.Media.Color ToWpfColor(System.Drawing.Color color)
        {
            return ToWPFColor(color);
        }

        internal static System.Drawing.Color ConvertFromColorToColor(System.Windows.Media.Color color)
        {
            return ToWinFormsColor(color);
        }

        internal static System.Drawing.Color ConvColorTypeToSysDrawColor(System.Windows.Media.Color color)
        {
            return ToWinFormsColor(color);
        }

        /// <summary>A bitmap fill's image as the GDI image the chart's GDI painter draws: it is one.</summary>
        internal static System.Drawing.Image tmatd(System.Drawing.Image image)
        {
            return image;
        }

        /// <summary>A GDI+ colour as the WPF colour (012's triggering sets its grids' colour properties so).</summary>
        internal static System.Windows.Media.Color ConvertMediaColor(System.Drawing.Color color)
        {
            return ToWPFColor(color);
        }

        internal static System.Drawing.Color ColorFromWPFMediaColor(System.Windows.Media.Color color)
        {
            return ToWinFormsColor(color);
        }

        /// <summary>The WPF image of a GDI+ image (H) and back (I).</summary>
        internal static System.Windows.Media.Imaging.BitmapFrame H(System.Drawing.Image image)
        {
            return ToWPFImage(image);
        }

        internal static System.Drawing.Image I(System.Windows.Media.Imaging.BitmapFrame frame)
        {
            return ToWinFormsImage(frame);
        }

        /// <summary>The engine's captured bitmap as a WPF image frame (none without a capture).</summary>
        internal static System.Windows.Media.Imaging.BitmapFrame ToWPFImage(Arction.RenderingDefinitions.IBitmapData data)
        {
            return data != null ? System.Windows.Media.Imaging.BitmapFrame.Create(WpfBitmapData.ToBitmapSource(data)) : null;
        }
    }
}
