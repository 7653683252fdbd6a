using System.Windows.Forms;

namespace Arction.WinForms.Charting
{
    /// <summary>
    /// More of the mouse item's state, coordinate conversion and mouse entry points under the names the items, views
    /// and legend boxes of other builds use (written for this build from those callers; LO, MO, NO, EFC,
    /// HandleMouseEvent and SDD are in MouseItemBase.SecondNames.cs): forwarders to stateObject, stateLastObject,
    /// DpiTransform and OnMouse. Each entry point is virtual so the items that override it take
    /// part when they are called by that name; the mouse buttons come from the event arguments, and the three
    /// flags are passed on as they come.
    /// </summary>
    public partial class MouseItemBase
    {
        /// <summary>The state the last mouse pass left the item in.</summary>
        internal ObjectMouseState enumMouseState
        {
            get { return stateObject; }
            set { stateObject = value; }
        }

        internal ObjectMouseState m_objState
        {
            get { return stateObject; }
            set { stateObject = value; }
        }

        /// <summary>How far the mouse has moved since the button went down on the item (while it is dragged).</summary>
        internal int DragOffsetX
        {
            get { return grabCoordsX; }
        }

        internal int DragOffsetY
        {
            get { return grabCoordsY; }
        }

        internal ObjectMouseState m_mouseState
        {
            get { return stateObject; }
            set { stateObject = value; }
        }

        internal ObjectMouseState m_objectMouseState
        {
            get { return stateObject; }
            set { stateObject = value; }
        }

        internal ObjectMouseState m_stateMouseEffect
        {
            get { return stateObject; }
            set { stateObject = value; }
        }

        internal ObjectMouseState m_itemMouseState
        {
            get { return stateObject; }
            set { stateObject = value; }
        }

        /// <summary>The state before the last mouse pass.</summary>
        internal ObjectMouseState enumMouseStateOld
        {
            get { return stateLastObject; }
            set { stateLastObject = value; }
        }

        internal ObjectMouseState m_mouseStatePrevious
        {
            get { return stateLastObject; }
            set { stateLastObject = value; }
        }

        /// <summary>True while the mouse is over the item.</summary>
        internal bool m_bIsMouseOver
        {
            get { return m_bMouseIsOver; }
            set { m_bMouseIsOver = value; }
        }

        /// <summary>True while the item is dragged.</summary>
        internal bool m_bIsDraggingState
        {
            get { return stateObject == ObjectMouseState.Drag; }
            set
            {
                if (value)
                    stateObject = ObjectMouseState.Drag;
                else if (stateObject == ObjectMouseState.Drag)
                    stateObject = ObjectMouseState.Release;
            }
        }

        internal bool m_bMouseCurrentlyOver
        {
            get { return m_bMouseIsOver; }
            set { m_bMouseIsOver = value; }
        }

        /// <summary>True when the last mouse pass changed the item's state (it is to be drawn again).</summary>
        internal bool bMouseStateChangedWithAction
        {
            get { return m_bObjectChanged; }
            set { m_bObjectChanged = value; }
        }

        internal MouseEventArgs m_mouseClickEvent
        {
            get { return mouseEventArgs; }
            set { mouseEventArgs = value; }
        }

        /// <summary>
        /// Whether the mouse changed the state of a legend box's scroll bar; the legend boxes override it, other
        /// items have none.
        /// </summary>
        internal virtual bool CheckLegendBoxScrollBarStateChange()
        {
            // Only a legend box has scroll bars of its own (LegendBoxBase's override).
            return false;
        }

        /// <summary>The mouse arguments of the last mouse pass.</summary>
        internal MouseEventArgs MouseEventArgs
        {
            get { return mouseEventArgs; }
        }

        /// <summary>Asks for the item to be drawn again: a change report to its owner.</summary>
        internal void Invalidate(bool ignored = false)
        {
            ReportChange(this, this, 0u, "");
        }

        /// <summary>The node the item belongs to (a series, axis, view or legend box).</summary>
        internal A.JE Series
        {
            get { return m_owner; }
        }

        internal static void ConvertDipToPixels(ref int x, ref int y)
        {
            DpiTransform(ref x, ref y);
        }

        internal static void ConvertDIPToPixels(ref int x, ref int y)
        {
            DpiTransform(ref x, ref y);
        }

        internal static void DipToSurface(ref int x, ref int y)
        {
            DpiTransform(ref x, ref y);
        }

        internal static void DipToPixels(ref int x, ref int y)
        {
            DpiTransform(ref x, ref y);
        }

        internal static void NormalizeToPixels(ref int x, ref int y)
        {
            DpiTransform(ref x, ref y);
        }

        internal static void ToDevicePixels(ref int x, ref int y)
        {
            DpiTransform(ref x, ref y);
        }

        internal static void MakeCoordinatesDIPIndependent(ref int x, ref int y)
        {
            DpiTransform(ref x, ref y);
        }

        internal static void ScaleCoordinatesToDIPs(ref int x, ref int y)
        {
            DpiTransform(ref x, ref y);
        }

        internal static void CoordsFromDIPToPix(ref int x, ref int y)
        {
            DpiTransform(ref x, ref y);
        }

        /// <summary>
        /// The mouse pass of OnMouse for an event: the item tests whether the mouse is over it (Other) whatever the
        /// button; OnMouse takes Left as "not over", which would make every left press, release and click miss it.
        /// </summary>
        internal virtual bool OnMouseEvent(MouseEventArgs e, MouseEventType type, bool a, bool b, bool c)
        {
            return OnMouse(e, type, ActiveMouseButtons.Other, a, b, c);
        }

        /// <summary>The view's mouse object hands its item on (FFC): the item raises the mouse events of its last mouse pass.</summary>
        internal override bool FFC()
        {
            return DoMouseLoop();
        }

        internal virtual bool MouseAction(MouseEventArgs e, MouseEventType type, ChartMouseButton button, bool a, bool b, bool c)
        {
            return OnMouseEvent(e, type, a, b, c);
        }

        /// <summary>The mouse pass the views hand an item (move, press, release, click); the line series cursor,
        /// band, annotation, constant line, axes, scroll bars, event markers, intensity, polygon and round series
        /// override it with their own steps.</summary>
        internal virtual bool ProcessMouseEvent(MouseEventArgs e, MouseEventType type, MouseActionSorce source, bool a, bool b, bool c)
        {
            return OnMouseEvent(e, type, a, b, c);
        }

        internal virtual bool ManageObjectMouse(MouseEventArgs e, MouseEventType type, MouseKeys keys, bool a, bool b, bool c)
        {
            return OnMouseEvent(e, type, a, b, c);
        }

        internal virtual bool OnMouseEventLocal(MouseEventArgs e, MouseEventType type, MouseButtonAction action, bool a, bool b, bool c)
        {
            return OnMouseEvent(e, type, a, b, c);
        }

        internal virtual bool PerformMouseOver(MouseEventArgs e, MouseEventType type, Dirty dirty, bool a, bool b, bool c)
        {
            return OnMouseEvent(e, type, a, b, c);
        }

        internal virtual bool InternalMouseClick(MouseEventArgs e, MouseEventType type, MouseItemBase hitItem, bool a, bool b, bool c)
        {
            return OnMouseEvent(e, type, a, b, c);
        }

        internal virtual bool DoMouse(MouseEventArgs e, MouseEventType type, MouseHitType hit, bool a, bool b)
        {
            return OnMouseEvent(e, type, a, b, false);
        }

        /// <summary>No hit item, for InternalMouseClick.</summary>
        internal static readonly MouseItemBase None = null;
    }
}
