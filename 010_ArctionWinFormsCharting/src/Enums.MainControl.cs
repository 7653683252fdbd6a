// Enums of group 1 (the main control), written for this build from their uses.
namespace Arction.WinForms.Charting
{
    /// <summary>The chart element a title belongs to (SeriesBaseRound makes its title for a series).</summary>
    public enum ChartElement
    {
        SeriesBase,
    }

    /// <summary>Which chart errors make the views repaint (ViewBase asks the chart).</summary>
    public enum ChartErrorReporting
    {
        None,
        All,
    }
}
