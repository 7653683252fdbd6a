using DRAW = System.Drawing;
using MED = System.Windows.Media;

namespace Arction.Wpf.BindableCharting
{
    /// <summary>
    /// Written for this build from its callers: the conversions between WPF and System.Drawing colours and images
    /// that the point styles call by one name (the rest of the class is 034's ConversionRoutines.cs).
    /// </summary>
    public static partial class ConversionRoutines
    {
        internal static DRAW.Color Convert(MED.Color color)
        {
            return ConvertToWinFormsColor(color);
        }

        internal static MED.Color Convert(DRAW.Color color)
        {
            return ConvertToWpfColor(color);
        }

        internal static MED.Color A(DRAW.Color color)
        {
            return ConvertToWpfColor(color);
        }

        internal static DRAW.Color C(MED.Color color)
        {
            return ConvertToWinFormsColor(color);
        }

        internal static DRAW.Image Convert(MED.Imaging.BitmapFrame image)
        {
            return ToWinFormsImage(image);
        }

        internal static MED.Imaging.BitmapFrame Convert(DRAW.Image image)
        {
            return ToWPFImage(image);
        }
    }
}
