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

    }
}
