// Written from its callers (011's drawing and legend layout test the mouse state of annotations, bands, series and
// legend boxes under these names): the mouse item's states under 011's names; 025's series event marker drawing's name
// of the state when the mouse does nothing with a marker (EventMarkerSelect.None).
namespace Arction.Wpf.Charting
{
    internal static class UserInteractiveObject
    {
        internal static class InteractionState
        {
            internal const MouseItemBase.ObjectMouseState IdleOver = MouseItemBase.ObjectMouseState.IdleMouseOver;
            internal const MouseItemBase.ObjectMouseState Selected = MouseItemBase.ObjectMouseState.Selected;
            internal const MouseItemBase.ObjectMouseState Drag = MouseItemBase.ObjectMouseState.Drag;
            internal const MouseItemBase.ObjectMouseState Resize = MouseItemBase.ObjectMouseState.Resize;
            internal const MouseItemBase.ObjectMouseState Release = MouseItemBase.ObjectMouseState.Release;
        }
    }

    internal static class EventMarkerSelect
    {
        internal const MouseItemBase.ObjectMouseState None = MouseItemBase.ObjectMouseState.Idle;
    }
}
