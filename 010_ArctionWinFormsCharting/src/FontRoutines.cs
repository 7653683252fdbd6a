using System.Drawing;

namespace Arction.WinForms.Charting
{
    /// <summary>
    /// Written from its callers: the default font of axis labels (AxisBase).
    /// </summary>
    internal static class FontRoutines
    {
        internal static Font DefaultFont(FontStyle style)
        {
            return new Font(FontFamily.GenericSansSerif, 8f, style);
        }
    }
}
