using System.Drawing;

namespace Arction.WinForms.Charting
{
    /// <summary>
    /// Default fonts by axis style, as the annotation text style of another build asks for them (written for this
    /// build from that caller): a new font the caller owns; sans serif 10, the axis labels' default in the older
    /// build of this chart (004).
    /// </summary>
    internal static class AxisSettingsHelper
    {
        internal static Font GetLinearDefaultTickFont(AxisStyle style)
        {
            return new Font(FontFamily.GenericSansSerif, 10f, FontStyle.Regular);
        }
    }
}
