// Written from its callers (the chart's XY drawing in 011 and 025): what the drawing keeps on the series between
// frames (draw data, vertex buffers, cached indexes, offsets and flags), under the names that code uses.
using System.Collections.Generic;
using System.Drawing;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.Wpf.Charting.Axes;

namespace Arction.Wpf.Charting.SeriesXY
{
    public partial class IntensityGridSeries
    {
        internal bool VKB;
        internal DrawData m_staticGridDrawData;
        internal DrawData m_pixelDrawDataView0;
        internal DrawData m_pixelDrawDataView1;
        internal DrawData m_drawData;
        internal DrawData m_drawDataWireframe;

        // Draw data lists the drawing keeps per segment or page.
        internal List<bool> m_unallocateDrawData = new List<bool>();

        internal RectangleF CLB;
        internal RectangleF DLB;
    }
}
