// Written from its caller (the XY view's Y axes check): the segmented layout places its segments and their axes.
namespace Arction.Wpf.Charting.Views.ViewXY
{
    public partial class AxisLayout
    {
        /// <summary>
        /// Places the segments in the view's graph height by their relative heights and the Y axes in their
        /// segments; true when an axis moved.
        /// </summary>
        internal bool AssignSegmentParameters(ViewXY view)
        {
            if (view == null)
                return false;
            view.AssignYAxisToSegment();
            return view.UpdateAxisPositions();
        }
    }
}
