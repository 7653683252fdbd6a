// Written for this build from its callers (the chart event marker's own mouse code): the place the user dragged
// the marker to and its redraw flags.
using System;

namespace Arction.WinForms.Charting.EventMarkers
{
    public partial class ChartEventMarker
    {
        /// <summary>The place (axis values) the user dragged the marker to: its drag location (BP), which the frame
        /// draws the marker at while it is dragged (CP).</summary>
        internal PointDouble2D m_userPosition
        {
            get { return BP; }
            set { BP = value; }
        }

        /// <summary>The owner is drawn again after the click.</summary>
        [NonSerialized]
        internal bool m_bNeedRedrawOwner;

        /// <summary>The rebuild after a change resets the axis bound unless this is cleared.</summary>
        [NonSerialized]
        internal bool m_bResetAxisBound = true;

        /// <summary>The views' mouse pass; the release goes to InternalMouseClick, which puts a dragged marker where it
        /// was dropped (its X value, or its offset when not bound to the X axis) and raises PositionChanged. The frame
        /// then draws it from those again, not from the drag location (CP). A press starts a new gesture: a drag whose
        /// release was lost (a press elsewhere cancels it) is dropped nowhere, and the marker is drawn where it was.</summary>
        internal override bool ProcessMouseEvent(System.Windows.Forms.MouseEventArgs e, MouseEventType type, MouseActionSorce source, bool a, bool b, bool c)
        {
            if (type == MouseEventType.Down)
                CP = false;
            if (type != MouseEventType.Up)
                return base.ProcessMouseEvent(e, type, source, a, b, c);
            bool changed = InternalMouseClick(e, type, MouseItemBase.None, a, b, c);
            CP = false;
            return changed;
        }

        /// <summary>The X axis the marker is bound to.</summary>
        internal Arction.WinForms.Charting.Axes.AxisX AssignedXAxis
        {
            get { return m_axisX; }
        }
    }
}
