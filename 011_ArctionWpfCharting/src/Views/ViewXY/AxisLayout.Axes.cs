// Written from its callers (the main control's margin step, the XY view's Y axis layout): the chart the layout
// belongs to, the placement value "manual", and the segmented layout step.
namespace Arction.Wpf.Charting.Views.ViewXY
{
    public partial class AxisLayout
    {
        /// <summary>The chart of the layout's view (null before it is attached).</summary>
        internal LightningChart Chart
        {
            get { return B; }
        }

        /// <summary>Y axis auto placement values under the margin step's name (Manual: no auto placement).</summary>
        internal static class YAxisAutoPlacementOnAxisPlacement
        {
            internal const YAxisAutoPlacement Manual = YAxisAutoPlacement.Off;
        }

        /// <summary>
        /// Segmented Y axes: each axis finds its segment from its segment index when it maps values
        /// (AxisY.GetGraphSegmentTopAndHeight), so no axis layout value changes here (false).
        /// </summary>
        internal bool AssignSegmentParameters(ViewXY view)
        {
            return false;
        }
    }
}
