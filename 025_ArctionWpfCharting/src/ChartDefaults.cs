// Written from its callers (EventMarkerCommonBase's label): default settings of the chart's objects.
namespace Arction.Wpf.Charting
{
    internal static class ChartDefaults
    {
        /// <summary>Font size (DIP) of the objects' text, as WpfFont's default.</summary>
        internal const double FontSize = 12;
    }
}
