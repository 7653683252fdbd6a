using System;
using System.Collections.Generic;
using Arction.RenderingEngine;
using Arction.WinForms.Charting.Axes;

namespace Arction.WinForms.Charting.Views.ViewXY
{
    /// <summary>
    /// Written from its callers: the cursor's X axis, mouse interaction state and line draw data under the names
    /// its code and the chart use, and the value setter and event queueing the chart calls.
    /// </summary>
    public partial class LineSeriesCursor
    {
        [NonSerialized]
        private AxisX m_axisX;

        internal AxisX XAxis
        {
            get { return m_axisX; }
            set { m_axisX = value; }
        }

        internal AxisX DP
        {
            get { return m_axisX; }
            set { m_axisX = value; }
        }

        /// <summary>The cursor's mouse state, and the state it had when the mouse was last over it.</summary>
        internal ObjectMouseState m_MouseInteractionState
        {
            get { return stateObject; }
            set { stateObject = value; }
        }

        [NonSerialized]
        internal ObjectMouseState m_MouseInteractionState_MouseOver = ObjectMouseState.IdleMouseOver;
        [NonSerialized]
        internal bool m_MouseInteractionStateEditorNotifyEvent;
        [NonSerialized]
        internal bool m_bStickyDrag;
        [NonSerialized]
        internal bool IsCursorPositionDefaulted = true;
        /// <summary>Whether the cursor maps its value through the view range given for drawing.</summary>
        [NonSerialized]
        internal bool CP;
        [NonSerialized]
        internal DrawData VS;

        /// <summary>Sets the value the chart solved for the cursor (tracking or a handler's new value).</summary>
        internal void AKD(double value)
        {
            SetXValue(value);
        }

        /// <summary>Queues the position change to be raised by the chart.</summary>
        internal void CKD(Queue<A.ID> queue, double newValue)
        {
            if (PositionChanged != null && queue != null)
            {
                PositionChangedEventArgs args = new PositionChangedEventArgs();
                args.NewValue = newValue;
                args.Cursor = this;
                lock (queue)
                    queue.Enqueue(new A.ID(PositionChanged, new object[] { this, args }));
            }
        }

        internal static void ConvertMouseCoordsFromDIP(ref int x, ref int y)
        {
            SDD(ref x, ref y);
        }

        /// <summary>Whether the cursor's look changed with the mouse (hovered or dragged, NO).</summary>
        internal bool UpdateModelViewCache(ViewXY view)
        {
            return NO;
        }
    }
}
