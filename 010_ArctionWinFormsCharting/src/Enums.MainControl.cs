// Enums of group 1 (the main control), written for this build from their uses.
namespace Arction.WinForms.Charting
{
    /// <summary>Which chart errors make the views repaint (ViewBase asks the chart).</summary>
    public enum ChartErrorReporting
    {
        None,
        All,
    }
}
