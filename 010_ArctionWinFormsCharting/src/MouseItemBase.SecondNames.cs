namespace Arction.WinForms.Charting
{
    /// <summary>
    /// Written from its callers: the other names under which the axes, series and markers of the newer build read
    /// and set the mouse state of an item (the state, the previous state, whether it changed, the press point).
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

        /// <summary>The state (LO), the state before (MO) and whether it changed (NO), under the names the 3D, polar
        /// and Smith items read them by (after the merges of the helper branches no copy was left; written here once).</summary>
        internal ObjectMouseState LO
        {
            get { return stateObject; }
            set { stateObject = value; }
        }

        internal ObjectMouseState MO
        {
            get { return stateLastObject; }
            set { stateLastObject = value; }
        }

        internal bool NO
        {
            get { return m_bObjectChanged; }
            set { m_bObjectChanged = value; }
        }

        /// <summary>The press point (MouseDownX/Y): the axes' press step writes it, the drags measure from it.</summary>
        internal int NE
        {
            get { return MouseDownX; }
            set { MouseDownX = value; }
        }

        internal int OE
        {
            get { return MouseDownY; }
            set { MouseDownY = value; }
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

        /// <summary>Mouse coordinates given in DIPs to pixels.</summary>
        internal static void SDD(ref int x, ref int y)
        {
            DpiTransform(ref x, ref y);
        }
    }
}
