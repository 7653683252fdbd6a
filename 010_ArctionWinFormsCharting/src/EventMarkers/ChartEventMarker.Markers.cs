// Written for this build from its callers (the marker's own mouse handling, the X axis' marker drawing): the
// dragged place, the last mouse action, the redraw and axis-bound flags and the marker's X axis.
using Arction.WinForms.Charting.Axes;

namespace Arction.WinForms.Charting.EventMarkers
{
    public partial class ChartEventMarker
    {
        /// <summary>The place the user dragged the marker to, in axis values.</summary>
        internal PointDouble2D m_userPosition;

        /// <summary>The mouse state before the last mouse pass (a drag ends with the button released).</summary>
        internal MouseItemBase.ObjectMouseState m_enumLastUserAction
        {
            get { return stateLastObject; }
        }

        /// <summary>The owner is to be drawn again after the marker moved.</summary>
        internal bool m_bNeedRedrawOwner;

        /// <summary>False while a change is not to reset the axis bound.</summary>
        internal bool m_bResetAxisBound = true;

        /// <summary>The X axis the marker is bound to.</summary>
        internal AxisX AssignedXAxis
        {
            get { return m_axisX; }
        }
    }
}
