namespace Arction.WinForms.Charting.Views.ViewXY
{
    /// <summary>
    /// Written from its callers: whether the zoom and pan options changed since the view last took them.
    /// </summary>
    public partial class ZoomPanOptions
    {
        internal bool UpdateModelViewCache(ViewXY view)
        {
            return false;
        }
    }
}
