// Written from its callers (the chart's XY drawing in 011 and 025): what the drawing keeps on the series between
// frames (draw data, vertex buffers, cached indexes, offsets and flags), under the names that code uses.
using System.Collections.Generic;
using System.Drawing;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.Wpf.Charting.Axes;

namespace Arction.Wpf.Charting.SeriesXY
{
    public partial class PolygonSeries
    {
        internal DrawData VQB;
        internal DrawData cjljc;
        internal bool cjljj;
        internal RectangleRD cjlji;
        internal DrawData CC;
        internal bool LRB;
        internal RectangleF KRB;
        internal bool m_bAntialias;
        internal bool cjkkz;
        internal DrawData cjlje;
        internal object YB;
        internal DrawData cjljg;
        internal Color m_colorSimpleHighlight;
        internal DrawData IRB;

    }
}
