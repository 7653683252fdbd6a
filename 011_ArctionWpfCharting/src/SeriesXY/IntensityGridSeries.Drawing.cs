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
        // The pixel rendering's texture rectangle of each view index (RenderAsPixelRendering: 0 normal, 1 the second page).
        internal DrawData m_pixelDrawDataView0 { get { return m_pixelTextureDrawData; } }
        internal DrawData m_pixelDrawDataView1 { get { return m_subPixelTextureDrawData; } }
        internal DrawData m_drawData;
        internal DrawData m_drawDataWireframe;

        // Draw data flags the drawing keeps per page (0 normal, 1 the second page; set and cleared by index).
        internal List<bool> m_unallocateDrawData = new List<bool> { false, false };

        internal RectangleF CLB;
        internal RectangleF DLB;
    }
}
