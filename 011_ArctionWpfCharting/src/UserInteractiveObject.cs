// Written from its callers (011's drawing and legend layout test the mouse state of annotations, bands, series and
// legend boxes under these names): the mouse item's states under 011's names.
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
}
