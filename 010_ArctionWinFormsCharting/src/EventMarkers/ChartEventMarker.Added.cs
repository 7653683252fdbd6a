// Written for this build from its callers (the chart event marker's own mouse code): the place the user dragged
// the marker to, the state before the mouse-up, and its redraw flags.
using System;

namespace Arction.WinForms.Charting.EventMarkers
{
    public partial class ChartEventMarker
    {
        /// <summary>The place (axis values) the user dragged the marker to.</summary>
        [NonSerialized]
        internal PointDouble2D m_userPosition;

        /// <summary>The owner is drawn again after the click.</summary>
        [NonSerialized]
        internal bool m_bNeedRedrawOwner;

        /// <summary>The rebuild after a change resets the axis bound unless this is cleared.</summary>
        [NonSerialized]
        internal bool m_bResetAxisBound = true;

        /// <summary>The mouse state before the current one (Drag when a drag ended with the mouse-up).</summary>
        internal MouseItemBase.ObjectMouseState m_enumLastUserAction
        {
            get { return MO; }
        }

        /// <summary>The X axis the marker is bound to.</summary>
        internal Arction.WinForms.Charting.Axes.AxisX AssignedXAxis
        {
            get { return m_axisX; }
        }
    }
}
