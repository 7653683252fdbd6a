// Written for this build from its callers: how the mouse items raise their mouse events through the chart (the other
// event names, m_mouseX/Y and ScreenToClient(Point) are in LightningChartUltimate.FromCallers.cs).
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Arction.WinForms.Charting
{
    public sealed partial class LightningChartUltimate
    {
        /// <summary>Raises a mouse item's mouse event with its arguments; true when a handler ran.</summary>
        internal bool RaiseEvent(MouseEventHandler handler, object sender, MouseEventArgs e)
        {
            return QNC(handler, new object[] { sender, e });
        }

        /// <summary>Raises a mouse item's event of another kind (highlighting); true when a handler ran.</summary>
        internal bool RaiseMouseEvent(Delegate handler, object sender, EventArgs e)
        {
            return QNC(handler, new object[] { sender, e });
        }

        /// <summary>The mouse event's place (screen pixels) in the chart's client pixels.</summary>
        internal Point ScreenToClient(MouseEventArgs e)
        {
            return PointToClient(new Point(e.X, e.Y));
        }
    }
}
