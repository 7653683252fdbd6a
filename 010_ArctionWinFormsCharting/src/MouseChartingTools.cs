namespace Arction.WinForms.Charting
{
    /// <summary>
    /// Written from its callers: the mouse position the XY view passes to its axes' mouse handling (the axes take
    /// the position from the mouse event itself).
    /// </summary>
    internal static class MouseChartingTools
    {
        internal static object mousePosition;
    }
}
