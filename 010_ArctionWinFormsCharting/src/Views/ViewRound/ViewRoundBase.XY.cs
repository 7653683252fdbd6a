// Written for this build from its caller: the view base's cursor step hands a round view the cursor when no item
// handled the mouse (ViewBase.HandleCursorState); a round view keeps no zoom or pan state of the mouse, so it shows
// the default cursor, as the other views do without such a state.
namespace Arction.WinForms.Charting.Views.ViewRound
{
    public abstract partial class ViewRoundBase
    {
        internal void HandleCursorState(MouseItemBase currentMouseItem)
        {
            HandleCustomState(MouseCursors.Default);
        }
    }
}
