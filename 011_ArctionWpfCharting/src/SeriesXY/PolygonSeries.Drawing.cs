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
        // 025's names of the geometry yvwga builds under 011's (fill stencil, its holes, outline, bounds, built).
        internal DrawData CC { get { return cjljc; } }
        internal bool LRB { get { return cjljj; } }
        internal RectangleF KRB { get { return new RectangleF(cjlji.X, cjlji.Y, cjlji.Width, cjlji.Height); } }
        internal bool m_bAntialias;
        internal bool cjkkz;
        internal DrawData cjlje;
        internal DrawData YB { get { return cjlje; } }
        internal DrawData cjljg;
        internal Color m_colorSimpleHighlight;
        internal DrawData IRB { get { return cjljg; } }

        // Screen points of the polygon and the title's anchor point as last drawn (011: cjljm, cjljk; 025: NRB, MRB).
        internal Arction.RenderingDefinitions.PointFloat[] cjljm;
        internal Arction.RenderingDefinitions.PointFloat[] NRB { get { return cjljm; } set { cjljm = value; } }
        internal Arction.RenderingDefinitions.PointFloat cjljk;
        internal Arction.RenderingDefinitions.PointFloat MRB { get { return cjljk; } set { cjljk = value; } }

        // Draw data lists the drawing keeps per segment or page.
        internal List<RectangleF> cjljh = new List<RectangleF>();
        internal List<RectangleF> JRB { get { return cjljh; } }
        internal List<DrawDataGroup> cjljb = new List<DrawDataGroup>();
        internal List<DrawDataGroup> BC { get { return cjljb; } }
        internal List<DrawDataGroup> cjljf = new List<DrawDataGroup>();
        internal List<DrawDataGroup> cjljd = new List<DrawDataGroup>();
        internal List<DrawDataGroup> HRB { get { return cjljf; } }
        internal List<DrawDataGroup> XB { get { return cjljd; } }
    }
}
