// Written from its callers (the stock series' colour property callbacks convert the WPF colour they receive).
namespace Arction.Wpf.Charting
{
    public static partial class ConversionRoutines
    {
        internal static System.Drawing.Color ConvertColor(System.Windows.Media.Color color)
        {
            return System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B);
        }

        // The intensity grid series' pixel texture: a WPF colour as one ARGB integer.
        internal static int ConvertArgbColorToInt32(System.Windows.Media.Color color)
        {
            return (color.A << 24) | (color.R << 16) | (color.G << 8) | color.B;
        }
    }
}
