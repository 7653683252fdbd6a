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
        internal double cjlks;
        // The point count (025: QRB, 011: cjljy).
        internal int QRB { get { return m_iPointCount; } }
        internal double m_dCachedViewMinimum;
        internal int m_iCachedFirstIndex;
        // The points take the series' colours and item width: no CustomStockDataAppearance handler gives them one by one.
        internal bool MSB { get { return m_customDataPointAppearance == null; } }
        internal bool cjlkw { get { return MSB; } }
        internal int KSB;
        internal int cjljy { get { return QRB; } }
        internal double cjlkt;
        internal double JSB;
        internal int m_iBlinesStyle;
        internal double cjlkx;
        internal double NSB;

        // Draw data lists the drawing keeps per segment or page (one page: the buffer index stays 0): per page the up
        // sticks, down sticks, candle bodies and point coordinates of pass 0, and the same of pass 1 (011's names; 025's
        // WRB, XRB, YRB, CSB and ZRB, ASB, BSB, DSB are the same lists).
        internal List<DrawDataGroup> cjlki = new List<DrawDataGroup> { new DrawDataGroup(null) };
        internal List<List<StockSeriesPointCoordinates[]>> cjlkm = new List<List<StockSeriesPointCoordinates[]>> { new List<StockSeriesPointCoordinates[]>() };
        internal List<DrawDataGroup> YRB { get { return cjlki; } }
        internal List<List<StockSeriesPointCoordinates[]>> CSB { get { return cjlkm; } }
        internal List<DrawDataGroup> cjlkh = new List<DrawDataGroup> { new DrawDataGroup(null) };
        internal List<DrawDataGroup> cjlkg = new List<DrawDataGroup> { new DrawDataGroup(null) };
        internal List<DrawDataGroup> XRB { get { return cjlkh; } }
        internal List<StockSeriesPointCoordinates[]> cjlkn = new List<StockSeriesPointCoordinates[]>();
        internal List<StockSeriesPointCoordinates[]> DSB { get { return cjlkn; } }
        internal List<DrawData> cjlkk = new List<DrawData>();
        internal List<DrawData> cjlkj = new List<DrawData>();
        internal List<DrawData> cjlkl = new List<DrawData>();
        internal List<DrawData> ASB { get { return cjlkk; } }
        internal List<DrawData> ZRB { get { return cjlkj; } }
        internal List<DrawData> BSB { get { return cjlkl; } }
        // The rebuild flags of the two passes (011's and 025's names).
        internal List<bool> cjlcj = new List<bool> { true, true };
        internal List<bool> DPB { get { return cjlcj; } }
        internal List<float> OSB = new List<float>();
    }
}
