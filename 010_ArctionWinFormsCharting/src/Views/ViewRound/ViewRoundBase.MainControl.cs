// Written for this build from its callers: the cursor the view base (ViewBase.cs) asks a round view to set for the
// item under the mouse.
namespace Arction.WinForms.Charting.Views.ViewRound
{
    public abstract partial class ViewRoundBase
    {
        /// <summary>The item under the mouse sets its cursor while it is worked on; otherwise the default cursor.</summary>
        internal void HandleCursorState(MouseItemBase currentMouseItem)
        {
            if (currentMouseItem != null && currentMouseItem.m_mouseState != MouseItemBase.ObjectMouseState.Idle)
            {
                currentMouseItem.SetProperCursor();
            }
            else
            {
                HandleCustomState(MouseCursors.Default);
            }
        }
    }
}
