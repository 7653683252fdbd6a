// Written for this build from its callers (ViewBase's mouse handling): the view's zoom and pan states (YE) under the
// names it compares them by. The states as the XY view sets them: F while a zoom rectangle follows the pressed button
// (the chart draws the rectangle only then), K while a pan follows the mouse, J while a pan's ranges are collected
// and not yet applied, A when nothing is under way.
namespace Arction.WinForms.Charting.Views
{
    public abstract partial class View2D
    {
        internal static class ViewStates
        {
            internal const YE Idle = YE.A;
            internal const YE ZoomPanningOnMouseDown = YE.F;
            internal const YE ZoomPanningOnMouseMove = YE.K;
            internal const YE Panning = YE.K;
            internal const YE PendingZoomPanning = YE.J;
        }
    }
}
