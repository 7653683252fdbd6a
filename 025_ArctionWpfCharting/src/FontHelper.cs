// Written from its callers (the axis titles' defaults): a title's own copy of a shared default font.
namespace Arction.Wpf.Charting
{
    internal static class FontHelper
    {
        /// <summary>A new font like the given one (a default font when none is given).</summary>
        internal static WpfFont CloneOrNew(WpfFont font)
        {
            if (font == null || font.m_fontWinforms == null)
                return new WpfFont();
            return new WpfFont(font.m_fontWinforms);
        }
    }
}
