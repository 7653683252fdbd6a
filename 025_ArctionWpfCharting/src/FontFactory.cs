// Written from its callers (EventMarkerCommonBase's label): fonts the chart's objects make for themselves.
namespace Arction.Wpf.Charting
{
    internal static class FontFactory
    {
        /// <summary>A font of the given size (DIP) in the default family.</summary>
        internal static WpfFont CreateFont(double size)
        {
            return new WpfFont(size);
        }
    }
}
