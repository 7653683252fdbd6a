// Written from its callers (025's round views' zoom options, whose zoom padding setter asks the view to apply it).
namespace Arction.Wpf.Charting.Views
{
    public partial class ViewBase
    {
        /// <summary>The zoom padding changed: the view lays its graph out again.</summary>
        internal void HandleZoomRestriction()
        {
            ResizeGraph(false);
        }
    }
}
