// Written for this build from their caller (the XY view's model cache and render thread preparation): the bar
// view options keep no drawing cache (UpdateModelViewCache: nothing dirty) and the aspect ratio options keep no
// counters to reset.
namespace Arction.WinForms.Charting.Views.ViewXY
{
    public partial class BarViewOptions
    {
        internal bool UpdateModelViewCache(ViewXY view)
        {
            // The options draw nothing themselves; their changes reach the chart through its change report (WEC).
            return false;
        }
    }

    public partial class AspectRatioOptions
    {
        internal void DisableAndResetCounters()
        {
            // The options keep no counters: CID works the ratio out from the axes' ranges on each call.
        }
    }
}
