// Written for this build from its caller (the Smith view's test whether its axis took the mouse): the state
// compared with the axis's mouse state (was a one-value enum in Enums.ChartOptionsAndStates.cs that the state could not be compared with).
namespace Arction.WinForms.Charting
{
    internal static class MouseFocusStatus
    {
        internal const MouseItemBase.ObjectMouseState Nothing = MouseItemBase.ObjectMouseState.Idle;
    }
}
