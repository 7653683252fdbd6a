// Written from its callers (012's polar axis colour properties): the colour conversions under their names.
using MediaColor = System.Windows.Media.Color;

namespace Arction.Wpf.Charting
{
    internal static partial class ExtensionsClass
    {
        internal static MediaColor ToColorForWPF(this System.Drawing.Color color)
        {
            return ConversionRoutines.ToWPFColor(color);
        }

        internal static System.Drawing.Color ToColorForWinforms(this MediaColor color)
        {
            return ConversionRoutines.ToWinFormsColor(color);
        }
    }
}
