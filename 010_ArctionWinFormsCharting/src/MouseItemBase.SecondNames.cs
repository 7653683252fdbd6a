namespace Arction.WinForms.Charting
{
    /// <summary>
    /// Written from its callers: the other names under which the axes, series and markers of the newer build read
    /// and set the mouse state of an item (the state, the previous state, whether it changed, the mouse position).
    /// </summary>
    public partial class MouseItemBase
    {
        internal ObjectMouseState MouseState
        {
            get { return stateObject; }
            set { stateObject = value; }
        }

        internal ObjectMouseState PreviousMouseState
        {
            get { return stateLastObject; }
            set { stateLastObject = value; }
        }

        internal int NE
        {
            get { return m_iMouseX; }
            set { m_iMouseX = value; }
        }

        internal int OE
        {
            get { return m_iMouseY; }
            set { m_iMouseY = value; }
        }

        /// <summary>The mouse handling under the name the axes, series and markers override.</summary>
        internal virtual bool EFC(System.Windows.Forms.MouseEventArgs e, MouseEventType type, A.MB buttons, bool notViewSpecific, bool leftButton, bool dragActive)
        {
            return OnMouse(e, type, (ActiveMouseButtons)(int)buttons, notViewSpecific, leftButton, dragActive);
        }

        /// <summary>The mouse handling under the name the series taken from 004 override.</summary>
        internal virtual bool HandleMouseEvent(System.Windows.Forms.MouseEventArgs e, MouseEventType type, MouseEventHint hint, bool forceDisableInteraction, bool onlyPropagateState)
        {
            return OnMouse(e, type, (ActiveMouseButtons)(int)hint, false, false, false);
        }

        /// <summary>The mouse handling under the name the cursors of another build override.</summary>
        internal virtual bool ProcessMouseInteractionEvents(System.Windows.Forms.MouseEventArgs e, MouseEventType type, StartClickState clickState, bool allowStateChange, bool allowDrag, bool rightClickKeepsTracking)
        {
            return OnMouse(e, type, ActiveMouseButtons.None, false, allowDrag, false);
        }

        /// <summary>The state the mouse gives the item in the view's hit pass (the view and the legend boxes set it).</summary>
        [System.NonSerialized]
        internal ObjectMouseState m_stateMouseEffect;

        /// <summary>No item (the hit item a click passes on when the item itself takes the click).</summary>
        internal static readonly MouseItemBase None = null;

        /// <summary>A click under the name the event markers override.</summary>
        internal virtual bool InternalMouseClick(System.Windows.Forms.MouseEventArgs e, MouseEventType type, MouseItemBase hitItem, bool shift, bool ctrl, bool alt)
        {
            return OnMouse(e, type, ActiveMouseButtons.None, false, false, false);
        }

        /// <summary>Mouse coordinates given in DIPs to pixels.</summary>
        internal static void SDD(ref int x, ref int y)
        {
            DpiTransform(ref x, ref y);
        }

        internal static void MakeCoordinatesDIPIndependent(ref int x, ref int y)
        {
            DpiTransform(ref x, ref y);
        }
    }
}
