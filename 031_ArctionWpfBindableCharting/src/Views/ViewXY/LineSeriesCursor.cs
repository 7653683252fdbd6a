using System;
using System.Drawing;

namespace Arction.Wpf.BindableCharting.Views.ViewXY
{
    /// <summary>
    /// Written for this build from its callers (the type is in no part of the tree): a vertical cursor of an XY
    /// view at X value m_dXValue, which tracks the line series it crosses (with a hair line, or points on them).
    /// </summary>
    [Serializable]
    public class LineSeriesCursor : ChartNode
    {
        internal double m_dXValue;
        internal bool m_bSnapToPoints;
        internal CursorStyle m_enumStyle = CursorStyle.HairCrossTracking;
        internal bool m_bIndicateTrackYRange;
        internal bool m_bThinHairCross;
        internal bool m_bHairCrossColorMixing;
        internal LineStyle m_lineStyle;

        /// <summary>
        /// Where the cursor's vertical line was drawn in the frame; -1, -1 with no size until it is placed.
        /// </summary>
        [NonSerialized]
        internal RectangleF m_rectVerticalLine = new RectangleF(-1f, -1f, 0f, 0f);

        public LineSeriesCursor()
        {
            m_lineStyle = new LineStyle(this);
        }
    }
}
