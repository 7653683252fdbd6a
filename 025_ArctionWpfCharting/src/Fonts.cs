// Written from its callers (the axis titles' defaults, the Smith data cursor's label): the default fonts the axis titles
// copy and the family name of the cursor's label font.
namespace Arction.Wpf.Charting
{
    internal static class Fonts
    {
        internal static readonly WpfFont V_FONT_axisX = new WpfFont(System.Drawing.FontFamily.GenericSansSerif, 10, System.Drawing.FontStyle.Bold);
        internal static readonly WpfFont V_FONT_axisY = new WpfFont(System.Drawing.FontFamily.GenericSansSerif, 10, System.Drawing.FontStyle.Bold);

        /// <summary>Font family name.</summary>
        internal const string Arial = "Arial";
    }
}
