// Written from its callers: the mouse handling of 012's mouse items under the names 012's 2D items (LOB, with a hit
// mode A.HI), 025's views (AEC, with A.CC or the painter's action) and 025's pie view (HandleMouseEvent) call it;
// all reach LOB, the one step the items override (the base is the item's HandleMouse).
using System.Windows.Input;

namespace Arction.Wpf.Charting
{
    public partial class MouseItemBase
    {
        /// <summary>Turns a position in device-independent units into pixels.</summary>
        internal static void KIC(ref int x, ref int y)
        {
            x = (int)System.Math.Round(DpiHelper.DipToPx(x, true));
            y = (int)System.Math.Round(DpiHelper.DipToPx(y, false));
        }

        /// <summary>The same, under the name the map legend and the chart titles' hit tests call.</summary>
        internal static void ConvertDipToPixels(ref int x, ref int y)
        {
            KIC(ref x, ref y);
        }

        /// <summary>Turns a location in pixels into device-independent units.</summary>
        internal static void ConvertFromPixelSpace(ref int x, ref int y)
        {
            x = (int)System.Math.Round(DpiHelper.PxToDip(x, true));
            y = (int)System.Math.Round(DpiHelper.PxToDip(y, false));
        }

        /// <summary>The item's mouse state (025's name).</summary>
        internal ObjectMouseState I
        {
            get { return m_mouseState; }
            set { m_mouseState = value; }
        }

        /// <summary>Set when the item's drawing must be rebuilt after a mouse state change.</summary>
        internal bool m_bInvalidated;

        /// <summary>
        /// Handles a mouse event: the hit mode says whether the item tests the mouse itself (A.HI.C) or is not under
        /// it (A.HI.A); returns true when the item's state changed.
        /// </summary>
        internal virtual bool LOB(MouseEventArgs eventArgs, MouseEventType eventType, global::A.HI hitMode, bool updateIsMouseOver, bool outsideGraph)
        {
            return HandleMouse(eventArgs, eventType, (OverState)(int)hitMode, false, false);
        }

        internal bool AEC(MouseEventArgs eventArgs, MouseEventType eventType, global::A.CC mode, bool updateIsMouseOver, bool outsideGraph, bool handled)
        {
            return LOB(eventArgs, eventType, global::A.HI.C, updateIsMouseOver, outsideGraph);
        }

        internal bool AEC(MouseEventArgs eventArgs, MouseEventType eventType, Views.View3D.PainterBase.ActionType action, bool updateIsMouseOver, bool outsideGraph, bool handled)
        {
            return LOB(eventArgs, eventType, global::A.HI.C, updateIsMouseOver, outsideGraph);
        }

        /// <summary>
        /// Handles a mouse event; with AlreadyHitTested the caller has found the item under the mouse, otherwise the
        /// item tests the mouse itself.
        /// </summary>
        internal bool HandleMouseEvent(MouseEventArgs eventArgs, MouseEventType eventType, MouseHitTestHandling handling, bool updateIsMouseOver, bool outsideGraph, bool handled)
        {
            if (handling == MouseHitTestHandling.AlreadyHitTested)
                return HandleMouse(eventArgs, eventType, OverState.MouseOver, false, false);
            return LOB(eventArgs, eventType, global::A.HI.C, updateIsMouseOver, outsideGraph);
        }

        /// <summary>The pie slice's name for <see cref="LOB"/>.</summary>
        internal bool ProcessMouseEvents(MouseEventArgs eventArgs, MouseEventType eventType, global::A.HI hitMode, bool updateIsMouseOver, bool outsideGraph)
        {
            return LOB(eventArgs, eventType, hitMode, updateIsMouseOver, outsideGraph);
        }

        internal bool InitMouseInteraction(MouseEventArgs eventArgs, MouseEventType eventType, MouseHitInfo hitInfo, bool updateIsMouseOver, bool outsideGraph)
        {
            return LOB(eventArgs, eventType, global::A.HI.C, updateIsMouseOver, outsideGraph);
        }
    }
}
