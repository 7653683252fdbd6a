// Written from its callers (EventMarkerCommonBase's label, the polar legend box's category font): fonts the chart's objects make for themselves.
namespace Arction.Wpf.Charting
{
    internal static class FontFactory
    {
        /// <summary>A font of the given size (DIP) in the default family.</summary>
        internal static WpfFont CreateFont(double size)
        {
            return new WpfFont(size);
        }

        /// <summary>The font made from a default font (the default fonts are new on every call).</summary>
        internal static WpfFont Create(WpfFont defaultFont)
        {
            return defaultFont;
        }
    }
}
