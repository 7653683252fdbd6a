// Written from its callers (the chart's XY drawing in 011 and 025): what the drawing keeps on the series between
// frames (draw data, vertex buffers, cached indexes, offsets and flags), under the names that code uses.
using System.Collections.Generic;
using System.Drawing;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.Wpf.Charting.Axes;

namespace Arction.Wpf.Charting.SeriesXY
{
    public partial class LineCollection
    {
        internal DrawData cjlgv;
        internal DrawData UQB;
        internal fxpqn cjlgt;
        internal fxpqn cjlgu;
        internal bool m_bMouseHighlight;
        internal DrawData m_drawDataOverlap;
        internal DrawData RQB
        {
            get { return m_drawDataOverlap; }
            set { m_drawDataOverlap = value; }
        }
        internal global::A.QC SQB;
        internal global::A.QC TQB;
        internal bool m_bFill;
        internal bool m_bFillFront;
        /// <summary>The pass' geometry is to be built again (012's RHB for pass 0, SHB for pass 1: set by XOB, cleared by EPB).</summary>
        internal bool WQB { get { return RHB; } }
        internal bool XQB { get { return SHB; } }

        /// <summary>The collection's Y axis (its constructor's name).</summary>
        internal AxisY m_axisYbottom
        {
            get { return m_axisY; }
            set { m_axisY = value; }
        }
    }
}
