// Written from its callers (the main control's margin step): the placement value "manual".
namespace Arction.Wpf.Charting.Views.ViewXY
{
    public partial class AxisLayout
    {
        /// <summary>Y axis auto placement values under the margin step's name (Manual: no auto placement).</summary>
        internal static class YAxisAutoPlacementOnAxisPlacement
        {
            internal const YAxisAutoPlacement Manual = YAxisAutoPlacement.Off;
        }
    }
}
