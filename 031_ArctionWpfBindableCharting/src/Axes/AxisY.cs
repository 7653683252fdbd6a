using System;
using System.Collections.Generic;
using System.Drawing;

namespace Arction.Wpf.BindableCharting.Axes
{
    /// <summary>
    /// Written for this build from its callers (the type is in no part of the tree): a Y axis of an XY view. It
    /// maps its range to the vertical coordinates of its graph segment, the minimum at the segment's bottom row (at
    /// its top when reversed).
    /// </summary>
    [Serializable]
    public class AxisY : AxisXYBase
    {
        /// <summary>
        /// The frame's layout of the axis: whether its screen position is worked out, the segment it starts in (-1
        /// until laid out), and its custom ticks (kept only while they are enabled).
        /// </summary>
        [NonSerialized]
        internal bool screenPositionValid;
        [NonSerialized]
        internal int screenYAxisStartSegment = -1;
        internal bool m_bCustomTicksEnabled;
        internal List<double> customTickList;

        public AxisY(Views.ViewXY.ViewXY view)
            : base(view)
        {
        }

        /// <summary>
        /// The top and height of the graph segment the axis is drawn in: the whole graph area when the Y axes are
        /// layered, else the axis' own segment.
        /// </summary>
        internal void GetGraphSegmentTopAndHeight(out float top, out float height)
        {
            Rectangle area = m_view.GraphAreaRect;
            top = area.Top;
            height = area.Height;
            GraphSegmentInfo info = m_view.GraphSegmentInfo;
            int index = m_view.m_listYAxes.IndexOf(this);
            if (m_view.m_axisLayout.m_YAxesLayout != YAxesLayout.Layered && info != null && 0 <= index && index < info.SegmentCount)
            {
                top = info.SegmentTops[index];
                height = info.SegmentBottoms[index] - info.SegmentTops[index];
            }
        }

        /// <summary>
        /// The vertical coordinate of value in a segment of the given top and height.
        /// </summary>
        internal float ValueToCoord(double value, float top, float height)
        {
            double fraction = RangeFraction(value, m_dMinimum, m_dMaximum);
            if (m_bReversed)
                return (float)(top + fraction * (height - 1));
            return (float)(top + height - 1 - fraction * (height - 1));
        }

        internal float CPC(double value, float top, float height)
        {
            return ValueToCoord(value, top, height);
        }

        /// <summary>
        /// The vertical coordinate of value in the axis' graph segment.
        /// </summary>
        public float ValueToCoord(double value, bool useDIP)
        {
            float top, height;
            GetGraphSegmentTopAndHeight(out top, out height);
            return ValueToCoord(value, top, height);
        }

        /// <summary>
        /// The vertical coordinate of value in the axis' graph segment.
        /// </summary>
        internal float FRC(double value)
        {
            return ValueToCoord(value, false);
        }

        /// <summary>
        /// The value at vertical coordinate y of a segment of the given top and height (the inverse of
        /// ValueToCoord).
        /// </summary>
        internal double CoordToValue(float y, float top, float height)
        {
            double fraction = m_bReversed ? (y - top) / (height - 1) : (top + height - 1 - y) / (height - 1);
            return RangeValue(fraction, m_dMinimum, m_dMaximum);
        }

        /// <summary>
        /// The value at vertical coordinate y of the axis' graph segment.
        /// </summary>
        public void CoordToValue(float y, out double value, bool useDIP)
        {
            float top, height;
            GetGraphSegmentTopAndHeight(out top, out height);
            value = CoordToValue(y, top, height);
        }
    }
}
