using System.Drawing;

namespace Arction.WinForms.Charting
{
    /// <summary>
    /// Default fonts of the titles under the names another build's titles use (written for this build from those
    /// callers): a new font for the title kind, which the title owns and disposes. Sans serif; the sizes and styles
    /// are those the older build of this chart (004) gives the same titles.
    /// </summary>
    internal static class ChartToolkit
    {
        internal static Font CreateFontFromChartFontSettings(ChartNodeType type)
        {
            switch (type)
            {
                case ChartNodeType.FontGraphTitle: return new Font(FontFamily.GenericSansSerif, 13f, FontStyle.Bold);
                case ChartNodeType.FontEventMarkerTitle: return new Font(FontFamily.GenericSansSerif, 8f, FontStyle.Regular);
                default: return new Font(FontFamily.GenericSansSerif, 10f, FontStyle.Regular);
            }
        }
    }
}
