// Written from their callers (group of the round views, maps, annotations and legend boxes).
namespace Arction.Wpf.Charting
{
    /// <summary>Kinds of the chart's default fonts (DefaultFonts.CreateFont).</summary>
    internal enum DefaultFontType
    {
        UiDefault,
        UiValue,
        UiTitle
    }
}

namespace Arction.Wpf.Charting
{
    /// <summary>What a change of a chart object asks of the chart (flags of the change notice): 1 = lay out again.</summary>
    [System.Flags]
    internal enum ChartSurfaceChange : uint
    {
        Layout = 1
    }
}

namespace Arction.Wpf.Charting
{
    /// <summary>What a map option's change asks of the chart (flags of the change notice): 1 = new data, lay out again.</summary>
    [System.Flags]
    internal enum InvalidateFlags : uint
    {
        UpdateData = 1
    }
}

namespace Arction.Wpf.Charting
{
    /// <summary>The polar drawings' names of the polar series' colour style that uses no palette (LineStyle).</summary>
    internal static class ColorStyleInLegendBox
    {
        internal const PolarColorStyle Solid = PolarColorStyle.LineStyle;
    }

    internal static class PolarColorBySeriesValueStyle
    {
        internal const PolarColorStyle DoesNotParticipate = PolarColorStyle.LineStyle;
    }

    /// <summary>Whether the mouse is over a legend box (the legend background paint highlights it then).</summary>
    internal enum MouseOverState
    {
        None,
        MouseOver
    }
}
