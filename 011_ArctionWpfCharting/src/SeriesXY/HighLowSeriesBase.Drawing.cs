// Written from its callers (the chart's XY drawing in 011 and 025): what the drawing keeps on the series between
// frames (draw data, vertex buffers, cached indexes, offsets and flags), under the names that code uses.
using System.Collections.Generic;
using System.Drawing;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.Wpf.Charting.Axes;

namespace Arction.Wpf.Charting.SeriesXY
{
    public partial class HighLowSeriesBase
    {
        /// <summary>The points under 025's cursor tracking name.</summary>
        internal HighLowSeriesPoint[] m_points
        {
            get { return m_aPoints; }
        }

        internal float m_dataOffset_X;
        internal object m_vertexBufferDataLow;
        internal object m_vertexBufferDataHigh;
        internal float m_fShiftAmountX;
        internal object m_vertexBufferLLineGeometryLo_te;
        internal object m_vertexBufferHLineGeometryLo_te;
        internal DrawData cjlec;
        internal DrawData cjleb;
        internal DrawData NNB;
        internal DrawData MNB;
        internal int m_baseVertex;
        internal float m_dataOffset_Y;
        internal DrawData cjldv;
        internal int m_vertexBufferLLineGeometryLo_tec;
        internal float m_fLocalShiftAmountX;
        internal float PNB;
        internal float ONB;
        internal DrawData GNB;
        internal float cjlcm;
        internal DrawData cjldw;
        internal bool TNB;
        internal bool UNB;
        internal DrawData HNB;
        internal bool cjliy;
        internal float cjlil;
        internal float LowLimitCoord;
        internal float HighLimitCoord;
        internal bool m_bRibbonStyle;
        internal bool m_bOpacityGradient;
        internal ColorRD HighLimitColor;
        internal ColorRD LowLimitColor;
        internal bool m_bVisibleOnScrollAxisOnly;
        internal bool m_bShiftDataX;
        internal bool m_bMaskLowLine;
        internal bool m_bMaskHighLine;
        internal float cjlee;
        internal float cjled;
        internal bool cjlej;
        internal bool cjlek;
        internal bool cjlef;
        internal float cjleg;
        internal float cjleh;
        internal bool m_bHideWhenYAxisNotVisible;
        internal ColorRD HighlightColor;
        internal bool NoPoints;
        internal bool NeedToShiftDrawdataAlongX;
        internal bool m_bHighAreaLimited;
        internal bool m_bHighLineLimited;
        internal bool QNB;
        internal float RNB;
        internal float SNB;

        // Draw data lists the drawing keeps per segment or page (one page: the buffer index stays 0). The drawing's names
        // (m_segmentLists ...) read what 011's CalculateHighLowSeriesData builds (cjldp ...).
        internal List<DrawDataGroup> m_linesConventional { get { return cjldn; } }
        internal List<DrawDataGroup> m_drawDataHighLineHXListP = new List<DrawDataGroup>();
        internal List<DrawDataGroup> m_linesLow { get { return cjldl; } }
        internal List<DrawDataGroup> m_drawDataLowLineHXListP = new List<DrawDataGroup>();
        internal List<DrawDataGroup> m_pointListsLow { get { return cjldx; } }
        internal List<DrawDataGroup> m_pointListsHigh { get { return cjldz; } }
        internal List<DrawDataGroup> m_drawDataLowPointHXList = new List<DrawDataGroup>();
        internal List<DrawDataGroup> m_drawDataHighPointHXList = new List<DrawDataGroup>();
        internal List<DrawDataGroup> m_segmentLists { get { return cjldp; } }
        internal List<DrawDataGroup> m_segmentLists2 { get { return cjldr; } }
        internal List<DrawDataGroup> m_drawDataHXListP = new List<DrawDataGroup>();
        internal List<DrawDataGroup> m_drawDataHighAreaHXListP = new List<DrawDataGroup>();
        internal List<DrawData> m_linesConventionalCombined { get { return cjldo; } }
        internal List<DrawData> m_linesLowCombined { get { return cjldm; } }
        internal List<DrawData> m_drawDataHighLineList = new List<DrawData>();
        internal List<DrawData> m_drawDataLowLineList = new List<DrawData>();
        internal List<DrawData> m_segmentListsHigh { get { return cjldq; } }
        internal List<DrawData> m_segmentListsLow { get { return cjlds; } }
        internal List<DrawData> m_pointListsLowCombined { get { return cjldy; } }
        internal List<DrawData> m_pointListsHighCombined { get { return cjlea; } }
        internal List<DrawDataGroup> cjldp = new List<DrawDataGroup> { new DrawDataGroup(null) };
        internal List<DrawDataGroup> cjldl = new List<DrawDataGroup> { new DrawDataGroup(null) };
        internal List<DrawDataGroup> cjldn = new List<DrawDataGroup> { new DrawDataGroup(null) };
        internal List<DrawDataGroup> cjlig = new List<DrawDataGroup> { new DrawDataGroup(null) };
        internal List<DrawDataGroup> cjldx = new List<DrawDataGroup> { new DrawDataGroup(null) };
        internal List<DrawDataGroup> cjldz = new List<DrawDataGroup> { new DrawDataGroup(null) };
        internal List<DrawData> m_drawDataHighAreaList = new List<DrawData>();
        internal List<DrawData> m_drawDataLowAreaList = new List<DrawData>();
        internal List<DrawData> m_drawDataLowPointList = new List<DrawData>();
        internal List<DrawData> m_drawDataHighPointList = new List<DrawData>();
        internal List<DrawDataGroup> ANB = new List<DrawDataGroup>();
        internal List<DrawDataGroup> INB = new List<DrawDataGroup>();
        internal List<DrawDataGroup> KNB = new List<DrawDataGroup>();
        internal List<DrawDataGroup> cjldr = new List<DrawDataGroup> { new DrawDataGroup(null) };
        internal List<DrawDataGroup> CNB = new List<DrawDataGroup>();
        internal List<DrawDataGroup> WMB = new List<DrawDataGroup>();
        internal List<DrawDataGroup> YMB = new List<DrawDataGroup>();

        /// <summary>The series' X axis (the area series' name).</summary>
        internal AxisX m_parentAxisX
        {
            get { return m_axisX; }
        }

        /// <summary>The chart (the area series reports errors through it).</summary>
        internal LightningChart ChartOwner
        {
            get { return B; }
        }
    }
}
