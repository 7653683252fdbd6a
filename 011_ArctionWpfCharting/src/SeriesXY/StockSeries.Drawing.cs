// Written from its callers (the chart's XY drawing in 011 and 025): what the drawing keeps on the series between
// frames (draw data, vertex buffers, cached indexes, offsets and flags), under the names that code uses.
using System.Collections.Generic;
using System.Drawing;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.Wpf.Charting.Axes;

namespace Arction.Wpf.Charting.SeriesXY
{
    public partial class StockSeries
    {
        // Legend icon: the up and down body fills (copies of m_fillUp / m_fillDown made on first use) and the stick colours.
        internal Fill cjljz;
        internal Fill cjlka;

        // The other drawings' names of the two icon fills.
        internal Fill RRB { get { return cjljz; } set { cjljz = value; } }
        internal Fill m_fillLegendIconUp { get { return cjljz; } set { cjljz = value; } }
        internal Fill SRB { get { return cjlka; } set { cjlka = value; } }
        internal Fill m_fillLegendIconDown { get { return cjlka; } set { cjlka = value; } }

        internal Color cjljv
        {
            get { return m_colorStickUp; }
        }

        internal Color cjljw
        {
            get { return m_colorStickDown; }
        }

        internal double ISB;
        internal bool cjlkw;
        internal double cjlks;
        internal int QRB;
        internal double m_dCachedViewMinimum;
        internal int m_iCachedFirstIndex;
        internal bool MSB;
        internal int KSB;
        internal int cjljy;
        internal double cjlkt;
        internal double JSB;
        internal int m_iBlinesStyle;
        internal double cjlkx;
        internal double NSB;

        // Draw data lists the drawing keeps per segment or page (one page: the buffer index stays 0).
        internal List<DrawDataGroup> cjlki = new List<DrawDataGroup> { new DrawDataGroup(null) };
        internal List<List<StockSeriesPointCoordinates[]>> cjlkm = new List<List<StockSeriesPointCoordinates[]>> { new List<StockSeriesPointCoordinates[]>() };
        internal List<DrawDataGroup> YRB = new List<DrawDataGroup>();
        internal List<List<StockSeriesPointCoordinates[]>> CSB = new List<List<StockSeriesPointCoordinates[]>>();
        internal List<DrawDataGroup> cjlkh = new List<DrawDataGroup> { new DrawDataGroup(null) };
        internal List<DrawDataGroup> cjlkg = new List<DrawDataGroup> { new DrawDataGroup(null) };
        internal List<DrawDataGroup> XRB = new List<DrawDataGroup>();
        internal List<StockSeriesPointCoordinates[]> cjlkn = new List<StockSeriesPointCoordinates[]>();
        internal List<StockSeriesPointCoordinates[]> DSB = new List<StockSeriesPointCoordinates[]>();
        internal List<DrawData> cjlkk = new List<DrawData>();
        internal List<DrawData> cjlkj = new List<DrawData>();
        internal List<DrawData> cjlkl = new List<DrawData>();
        internal List<DrawData> ASB = new List<DrawData>();
        internal List<DrawData> ZRB = new List<DrawData>();
        internal List<DrawData> BSB = new List<DrawData>();
        // The rebuild flags of the two passes (011's and 025's names).
        internal List<bool> cjlcj = new List<bool> { true, true };
        internal List<bool> DPB { get { return cjlcj; } }
        internal List<float> OSB = new List<float>();
    }
}
