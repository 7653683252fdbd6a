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

        // Draw data lists the drawing keeps per segment or page.
        internal List<DrawDataGroup> m_linesConventional = new List<DrawDataGroup>();
        internal List<DrawDataGroup> m_drawDataHighLineHXListP = new List<DrawDataGroup>();
        internal List<DrawDataGroup> m_linesLow = new List<DrawDataGroup>();
        internal List<DrawDataGroup> m_drawDataLowLineHXListP = new List<DrawDataGroup>();
        internal List<DrawDataGroup> m_pointListsLow = new List<DrawDataGroup>();
        internal List<DrawDataGroup> m_pointListsHigh = new List<DrawDataGroup>();
        internal List<DrawDataGroup> m_drawDataLowPointHXList = new List<DrawDataGroup>();
        internal List<DrawDataGroup> m_drawDataHighPointHXList = new List<DrawDataGroup>();
        internal List<DrawDataGroup> m_segmentLists = new List<DrawDataGroup>();
        internal List<DrawDataGroup> m_segmentLists2 = new List<DrawDataGroup>();
        internal List<DrawDataGroup> m_drawDataHXListP = new List<DrawDataGroup>();
        internal List<DrawDataGroup> m_drawDataHighAreaHXListP = new List<DrawDataGroup>();
        internal List<DrawData> m_linesConventionalCombined = new List<DrawData>();
        internal List<DrawData> m_linesLowCombined = new List<DrawData>();
        internal List<DrawData> m_drawDataHighLineList = new List<DrawData>();
        internal List<DrawData> m_drawDataLowLineList = new List<DrawData>();
        internal List<DrawData> m_segmentListsHigh = new List<DrawData>();
        internal List<DrawData> m_segmentListsLow = new List<DrawData>();
        internal List<DrawData> m_pointListsLowCombined = new List<DrawData>();
        internal List<DrawData> m_pointListsHighCombined = new List<DrawData>();
        internal List<DrawDataGroup> cjldp = new List<DrawDataGroup>();
        internal List<DrawDataGroup> cjldl = new List<DrawDataGroup>();
        internal List<DrawDataGroup> cjldn = new List<DrawDataGroup>();
        internal List<DrawDataGroup> cjlig = new List<DrawDataGroup>();
        internal List<DrawDataGroup> cjldx = new List<DrawDataGroup>();
        internal List<DrawDataGroup> cjldz = new List<DrawDataGroup>();
        internal List<DrawData> m_drawDataHighAreaList = new List<DrawData>();
        internal List<DrawData> m_drawDataLowAreaList = new List<DrawData>();
        internal List<DrawData> m_drawDataLowPointList = new List<DrawData>();
        internal List<DrawData> m_drawDataHighPointList = new List<DrawData>();
        internal List<DrawDataGroup> ANB = new List<DrawDataGroup>();
        internal List<DrawDataGroup> INB = new List<DrawDataGroup>();
        internal List<DrawDataGroup> KNB = new List<DrawDataGroup>();
        internal List<DrawDataGroup> cjldr = new List<DrawDataGroup>();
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
