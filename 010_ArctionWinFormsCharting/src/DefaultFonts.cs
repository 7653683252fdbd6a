using System.Drawing;

namespace Arction.WinForms.Charting
{
    /// <summary>
    /// Default fonts of the legend boxes and axes under the names another build's files use (written for this build
    /// from those callers). Sans serif; the sizes and styles are those the older build of this chart (004) gives
    /// the same texts. Create and Get make a new font, which the caller owns.
    /// </summary>
    internal static class DefaultFonts
    {
        internal const float DEF_LEGENDBOX_CATEGORY_FONT_SIZE = 10f;

        internal static readonly Font LegendBoxCategory = new Font(FontFamily.GenericSansSerif, DEF_LEGENDBOX_CATEGORY_FONT_SIZE, FontStyle.Bold);

        internal static readonly Font AxisLabel = new Font(FontFamily.GenericSansSerif, 10f, FontStyle.Regular);

        internal static Font Create(DefaultFontType type)
        {
            switch (type)
            {
                case DefaultFontType.LegendBoxUnits: return new Font(FontFamily.GenericSansSerif, 8f, FontStyle.Italic);
                case DefaultFontType.LegendBoxValue: return new Font(FontFamily.GenericSansSerif, 8f, FontStyle.Regular);
                default: return new Font(FontFamily.GenericSansSerif, 10f, FontStyle.Regular);
            }
        }

        /// <summary>The legend box category font at the given size.</summary>
        internal static Font Get(float size)
        {
            return new Font(FontFamily.GenericSansSerif, size, FontStyle.Bold);
        }
    }
}
