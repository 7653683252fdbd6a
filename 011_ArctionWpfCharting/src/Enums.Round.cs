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
