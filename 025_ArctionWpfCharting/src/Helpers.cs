// Written from its callers (the titles take their default font through it).
namespace Arction.Wpf.Charting
{
    internal static class Helpers
    {
        /// <summary>The font an object takes as its default: the given default font itself.</summary>
        internal static WpfFont DefaultWpfFontSetted(WpfFont defaultFont)
        {
            return defaultFont;
        }
    }
}
