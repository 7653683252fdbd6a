// Written from its callers (the chart's XY drawing in 011 and 025): what the drawing keeps on the series between
// frames (draw data, vertex buffers, cached indexes, offsets and flags), under the names that code uses.
using System.Collections.Generic;
using System.Drawing;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.Wpf.Charting.Axes;

namespace Arction.Wpf.Charting.SeriesXY
{
    public partial class PointLineSeries
    {
        internal double ARB;
        internal double m_lastAxisVisibleXAtErrorBarUpdate;
        internal int cjlhd;
        internal int cjlhf;
        internal double cjlhe;
        internal double CRB;
        internal int ZQB;
        internal int BRB;
        internal int m_iRenderStartIndex;
        internal int m_iRenderEndIndex;
        internal double m_lastTranslationValue;

    }
}
