namespace Arction.WinForms.Charting.Views.ViewXY
{
    /// <summary>
    /// Written from its callers: whether the zoom and pan options changed since the view last took them.
    /// </summary>
    public partial class ZoomPanOptions
    {
        internal bool UpdateModelViewCache(ViewXY view)
        {
            // The options draw nothing themselves; their changes reach the chart through its change report (WEC).
            return false;
        }
    }
}
