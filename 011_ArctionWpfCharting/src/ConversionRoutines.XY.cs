// Written from its callers (the stock series' colour property callbacks convert the WPF colour they receive).
namespace Arction.Wpf.Charting
{
    public static partial class ConversionRoutines
    {
        internal static System.Drawing.Color ConvertColor(System.Windows.Media.Color color)
        {
            return System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B);
        }
    }
}
