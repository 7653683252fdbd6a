// Written for this build from its callers: the 3D view hands a mouse event with the mouse's world ray to the item
// under the mouse; each 3D item answers through its own handler (the overrides in the 3D classes). The polar sector
// scales device independent coordinates to pixels.
using System.Windows.Forms;
using SharpDX;

namespace Arction.WinForms.Charting
{
    public partial class MouseItemBase
    {
        /// <summary>Device independent coordinates to pixels (SDD), under the polar sector's name.</summary>
        internal static void ScaleDIPToPixels(ref int x, ref int y)
        {
            SDD(ref x, ref y);
        }

        /// <summary>The mouse pass of an item (OnMouseEvent) under the volume model's name; the buttons come from the event.</summary>
        internal virtual bool HighlightingItemMouseEvent(MouseEventArgs e, MouseEventType type, MouseButtons lastMouseButtons, bool a, bool b, bool c)
        {
            return OnMouseEvent(e, type, a, b, c);
        }

        /// <summary>A mouse event with the mouse's world ray (the overlap check is the view's).</summary>
        internal bool OnMouseEvent(MouseEventArgs e, MouseEventType type, Ray ray, MouseEventOverlapCheck3D overlapCheck)
        {
            return HandleMouseEvent(e, type, ray, MouseCoordinateSpace.World);
        }

        /// <summary>True while a mouse operation of the item goes on (its state is not idle).</summary>
        internal bool MouseOperationStarted
        {
            get { return stateObject != ObjectMouseState.Idle; }
        }

        /// <summary>A mouse event with the mouse position in device independent pixels (the mesh model's pass).</summary>
        internal bool IsMouseClicked_Modified(MouseEventArgs e, MouseEventType type, PointDIP position, bool a, bool b, bool c)
        {
            return OnMouseEvent(e, type, a, b, c);
        }

        /// <summary>A mouse move with the mouse's world ray (the 3D view's move pass); the item's own handler answers.</summary>
        internal bool HandleMouseOnMove(MouseEventArgs e, MouseEventType type, Ray ray, Views.View3D.MouseActionContext context)
        {
            return HandleMouseEvent(e, type, ray, MouseCoordinateSpace.World);
        }

        /// <summary>A mouse event in screen coordinates (the chart title, legend box, annotations and axis titles of the 3D view).</summary>
        internal bool HandleMouseEvent(MouseEventArgs e, MouseEventType type, MouseCoordinateSpace space, bool a, bool b, bool c)
        {
            return OnMouseEvent(e, type, a, b, c);
        }

        /// <summary>A mouse event with the mouse's world ray: an item without a 3D handler of its own takes it
        /// as a screen event (OnMouseEvent).</summary>
        internal virtual bool HandleMouseEvent(MouseEventArgs e, MouseEventType type, Ray ray, MouseCoordinateSpace space)
        {
            return OnMouseEvent(e, type, false, false, false);
        }
    }

    /// <summary>The mouse states under the name the 3D view compares them by (MouseItemBase.ObjectMouseState).</summary>
    public static class MouseItemState
    {
        public const MouseItemBase.ObjectMouseState Idle = MouseItemBase.ObjectMouseState.Idle;
    }
}
