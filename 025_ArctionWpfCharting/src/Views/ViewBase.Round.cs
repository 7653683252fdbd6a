// Written from its callers (025's round views' zoom options, whose zoom padding setter asks the view to apply it; the
// font change notice of a legend box or polar axis, which asks the view to lay itself out again).
namespace Arction.Wpf.Charting.Views
{
    public partial class ViewBase
    {
        /// <summary>The zoom padding changed: the view lays its graph out again.</summary>
        internal void HandleZoomRestriction()
        {
            ResizeGraph(false);
        }

        /// <summary>A font of the view's legend box or axes changed: the view lays its graph out again.</summary>
        internal void InvalidateLayout()
        {
            ResizeGraph(false);
            UpdateGraphLayout();
        }
    }
}
