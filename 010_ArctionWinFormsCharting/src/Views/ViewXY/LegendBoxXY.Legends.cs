// Written for this build from its callers: the XY legend box's layout record, which the XY legend layout
// (A.LegendBoxLayoutXY) renews at each measuring pass and the main control's XY legend drawing reads.
using System;

namespace Arction.WinForms.Charting.Views.ViewXY
{
    public partial class LegendBoxXY
    {
        /// <summary>The box's measured place, grid and entries.</summary>
        [NonSerialized]
        internal global::A.YD QS;

        /// <summary>The axes the box's place is kept in (the view's first axes when null).</summary>
        internal Axes.AxisX DP
        {
            get { return m_axisX; }
            set { m_axisX = value; }
        }

        internal Axes.AxisY EP
        {
            get { return m_axisY; }
            set { m_axisY = value; }
        }
    }
}
