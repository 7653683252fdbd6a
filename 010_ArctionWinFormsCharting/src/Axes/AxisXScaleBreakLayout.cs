using System.Collections.Generic;
using System.Drawing;

namespace Arction.WinForms.Charting.Axes
{
    /// <summary>Written for this build from the chart's series clipping: the scale break segments with their clip
    /// rectangle and the index of the previous segment's points range (-1 for none).</summary>
    internal class AxisXScaleBreakLayout
    {
        internal List<AxisXScaleBreakSegment> m_listScaleBreaks = new List<AxisXScaleBreakSegment>();
    }

    internal class AxisXScaleBreakSegment
    {
        internal RectangleF m_rectClipRect;
        internal int m_nPointsRangePreviousSegment = -1;
    }
}
