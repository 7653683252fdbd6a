// Written for this build from its callers: how the mouse items, scroll bars and triggering raise their events
// through the chart (the last mouse place, PropertyActionExecute and FireChartNotification are in
// LightningChartUltimate.FromCallers.cs).
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace Arction.WinForms.Charting
{
    public sealed partial class LightningChartUltimate
    {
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
    }
}
