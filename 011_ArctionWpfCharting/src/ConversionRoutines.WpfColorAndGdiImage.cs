// Written from its callers: the shadow's colour callback (012), the grid options' colour property and 011's vector
// renderer, which draws a bitmap fill's image through GDI+.
using System.Windows.Media.Imaging;

namespace Arction.Wpf.Charting
{
    public static partial class ConversionRoutines
    {
        /// <summary>The grid options' colour as the WPF colour of its property.</summary>
        internal static System.Windows.Media.Color ToCurrentPlat(System.Drawing.Color color)
        {
            return ToWPFColor(color);
        }

        /// <summary>The fill's image as a GDI+ image.</summary>
        internal static System.Drawing.Image tmatd(BitmapFrame frame)
        {
            return ConvertToBitmap(frame);
        }
    }
}
