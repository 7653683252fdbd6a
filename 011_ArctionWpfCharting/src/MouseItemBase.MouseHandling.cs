// Written from its callers: the mouse handling steps the mouse-moved items (012's MouseMoveItem) and the XY series
// (SeriesBaseXY) override and call on their base; each runs the item's HandleMouse.
using System.Windows.Input;

namespace Arction.Wpf.Charting
{
    public partial class MouseItemBase
    {
        /// <summary>Handles a mouse event on the item (the item tests the mouse itself, inside the graph area or outside
        /// it, as legend boxes and titles lie; isGraphPointerInside is for the move step's cursor); true when its state
        /// changed.</summary>
        internal virtual bool HandleMouseActionItem(MouseEventArgs e, MouseEventType mouseEventType, MouseHitInfo hitInfo, bool isGraphPointerInside, bool bIsPartOfDragablePoints)
        {
            return HandleMouse(e, mouseEventType, OverState.Unknown, false, false);
        }

        /// <summary>The XY series' name of the same step.</summary>
        internal virtual bool MouseEventInner(MouseEventArgs e, MouseEventType eventType, SeriesXY.Abstract.HitInfo hi, bool bMouseOverMultiple, bool bDoNotSelectPreviousCursor)
        {
            return HandleMouse(e, eventType, OverState.Unknown, false, false);
        }

        /// <summary>Raises the item's mouse events for the state the last event left; true when one was handled.</summary>
        internal virtual bool SHandleMouseAction()
        {
            return DoItemEvents();
        }

        /// <summary>Tells the owner that the item changed.</summary>
        internal void NotifyChildPropertyChanged(uint flags)
        {
            SDC(this, this, flags, "");
        }
    }
}
