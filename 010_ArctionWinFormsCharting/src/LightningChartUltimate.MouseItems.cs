// Written for this build from its callers: how the mouse items, scroll bars and triggering raise their events
// through the chart, and the last mouse place under the mouse items' names.
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace Arction.WinForms.Charting
{
    public sealed partial class LightningChartUltimate
    {
        /// <summary>The mouse place the chart saw last (client pixels).</summary>
        internal int m_mouseX
        {
            get { return m_iMouseX; }
        }

        internal int m_mouseY
        {
            get { return m_iMouseY; }
        }

        /// <summary>Raises a mouse item's mouse event with its arguments; true when a handler ran.</summary>
        internal bool RaiseEvent(MouseEventHandler handler, object sender, MouseEventArgs e)
        {
            if (handler == null)
                return false;
            handler(sender, e);
            return true;
        }

        /// <summary>Raises a mouse item's event of another kind (highlighting); true when a handler ran.</summary>
        internal bool RaiseMouseEvent(Delegate handler, object sender, EventArgs e)
        {
            return InvokeHandler(handler, new object[] { sender, e });
        }

        /// <summary>Raises a chart object's property event (scroll bar scrolled, value changed) with its arguments.</summary>
        internal bool PropertyActionExecute(Delegate handler, object[] arguments)
        {
            return InvokeHandler(handler, arguments);
        }

        /// <summary>Raises a chart notification (triggering position changed) with its arguments.</summary>
        internal bool FireChartNotification(Delegate handler, object[] arguments)
        {
            return InvokeHandler(handler, arguments);
        }

        /// <summary>The mouse event's place (screen pixels) in the chart's client pixels.</summary>
        internal Point ScreenToClient(MouseEventArgs e)
        {
            return PointToClient(new Point(e.X, e.Y));
        }

        private static bool InvokeHandler(Delegate handler, object[] arguments)
        {
            if (handler == null)
                return false;
            ParameterInfo[] parameters = handler.Method.GetParameters();
            if (arguments == null || arguments.Length != parameters.Length)
            {
                // Handlers of the (sender, e) shape take the first argument as sender and the second as e.
                object[] fitted = new object[parameters.Length];
                for (int i = 0; i < fitted.Length && arguments != null && i < arguments.Length; i++)
                    fitted[i] = arguments[i];
                arguments = fitted;
            }
            try
            {
                handler.DynamicInvoke(arguments);
            }
            catch (TargetInvocationException ex)
            {
                if (ex.InnerException != null)
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                throw;
            }
            return true;
        }

        /// <summary>The scroll bar the mouse is working (pressed or dragged on); null when none.</summary>
        internal ScrollBarBase m_actionedScrollBar;

        /// <summary>How deep the views' mouse event handling is nested (raised on entry, lowered on exit).</summary>
        internal int m_iMouseEventDepth;

        /// <summary>The cursor the views go back to after a state cursor (null: the state's own default).</summary>
        internal Cursor OriginalCursor;

        /// <summary>Whether the chart is there to act on (not disposed).</summary>
        internal bool IsAlive(bool ignored)
        {
            return ExtensionsClass.IsValid(this, ignored);
        }

        /// <summary>The control's size in pixels.</summary>
        internal int m_iControlWidth
        {
            get { return ClientSize.Width; }
        }

        internal int m_iControlHeight
        {
            get { return ClientSize.Height; }
        }
    }
}
