// Written from its callers (the titles' and legend boxes' default fonts, the map legend box's value, title and units
// fonts): the chart's default fonts; each call gives a new font.
namespace Arction.Wpf.Charting
{
    internal static class DefaultFonts
    {
        private const string Family = "Segoe UI";

        internal static WpfFont ChartTitleFont
        {
            get { return new WpfFont(Family, 18, "18", false, false); }
        }

        internal static WpfFont LegendBoxCategoryFont
        {
            get { return new WpfFont(Family, 10, "10", true, false); }
        }

        internal static WpfFont EventMarkerTitleFont
        {
            get { return new WpfFont(Family, ChartDefaults.FontSize, "12", false, false); }
        }

        internal static WpfFont LegendBoxItemTitleFont
        {
            get { return CreateFont(DefaultFontType.UiDefault); }
        }

        internal static WpfFont OverlayElementTextStyleFont
        {
            get { return CreateFont(DefaultFontType.UiDefault); }
        }

        internal static WpfFont MiniScaleTitleFont
        {
            get { return CreateFont(DefaultFontType.UiDefault); }
        }

        internal static WpfFont BarLabelsStyleTitleFont
        {
            get { return CreateFont(DefaultFontType.UiDefault); }
        }

        internal static WpfFont PolygonTitleFont
        {
            get { return CreateFont(DefaultFontType.UiDefault); }
        }

        /// <summary>A new font of the kind: 10 points, a title 12 points.</summary>
        internal static WpfFont CreateFont(DefaultFontType type)
        {
            if (type == DefaultFontType.UiTitle)
                return new WpfFont(Family, 12, "12", false, false);
            return new WpfFont(Family, 10, "10", false, false);
        }
    }
}
