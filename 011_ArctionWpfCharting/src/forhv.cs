// Written from its callers (the chart's theme list, LightningChart.DynamicThemes.cs): the prepared dynamic themes that have a background
// image of their own. The colours are the plain ones each image's name suggests.
using Color = System.Windows.Media.Color;

namespace Arction.Wpf.Charting
{
    internal static class forhv
    {
        internal static readonly ThemeBasics Auroras = Make("Auroras", DynamicBackgroundImage.Auroras, Color.FromRgb(10, 30, 50), Color.FromRgb(20, 120, 110), Color.FromRgb(200, 255, 230));
        internal static readonly ThemeBasics BrushedMetal = Make("Brushed metal", DynamicBackgroundImage.BrushedMetal, Color.FromRgb(150, 152, 155), Color.FromRgb(90, 92, 95), Color.FromRgb(20, 20, 24));
        internal static readonly ThemeBasics Paper = Make("Paper", DynamicBackgroundImage.Paper, Color.FromRgb(245, 240, 225), Color.FromRgb(215, 205, 185), Color.FromRgb(40, 35, 30));
        internal static readonly ThemeBasics RedCarbon = Make("Red carbon", DynamicBackgroundImage.RedCarbon, Color.FromRgb(60, 10, 12), Color.FromRgb(20, 4, 5), Color.FromRgb(255, 225, 225));
        internal static readonly ThemeBasics WorldCyberSpace = Make("World cyber space", DynamicBackgroundImage.WorldCyberSpace, Color.FromRgb(5, 15, 40), Color.FromRgb(0, 60, 90), Color.FromRgb(150, 230, 255));

        /// <summary>A theme from its image, two background colours and the text colour.</summary>
        private static ThemeBasics Make(string name, DynamicBackgroundImage image, Color first, Color second, Color text)
        {
            return new ThemeBasics
            {
                Name = name,
                ChartBackgroundColorFirst = first,
                ChartBackgroundColorSecond = second,
                ChartBackgroundDynamicImage = image,
                ViewXYBackgroundColorFirst = first,
                ViewXYBackgroundColorSecond = second,
                DataGridAndButtonPanelBackgroundColorFirst = first,
                DataGridAndButtonPanelBackgroundColorSecond = second,
                XYPerspectiveWallsColorFirst = first,
                XYPerspectiveWallsColorSecond = second,
                GridStripForegroundColorFirst = second,
                GridStripForegroundColorSecond = first,
                GridStripForegroundOpacity = 0.5f,
                AxisColorFirst = text,
                AxisColorSecond = text,
                AxisTitleColorFirst = text,
                AxisTitleColorSecond = text,
                LegendBackgroundColor = first,
                LegendTextColor = text,
                ExtendedCursorColorFirst = text,
                ExtendedCursorColorSecond = text,
                ExtendedCursorLabelBackgroundColorFirst = first,
                ExtendedCursorLabelBackgroundColorSecond = second,
                ExtendedCursorLabelTextColorFirst = text,
                ExtendedCursorLabelTextColorSecond = text,
                PaletteFirstColor = text,
                PaletteSecondColor = second,
                DynamicBackgroundImage = image,
            };
        }
    }
}
