using System;
using System.Collections.Generic;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.Views.ViewXY;

namespace Arction.WinForms.Charting.SeriesXY
{
    /// <summary>
    /// Written from its callers: the point count and drawing state the high-low series taken from 004 keeps,
    /// its draw strips of the base line and points, its owner view, and the coordinate solve under the name of
    /// 010's single-line series.
    /// </summary>
    public partial class HighLowSeriesBase : ISingleLineSeriesSolveResultReturningSeries, global::A.RI
    {
        /// <summary>Change categories the series reports.</summary>
        internal static class ChartPropertyCategories
        {
            internal const uint MiscProperty = Flags.REFRESH;
            internal const uint DataProperty = Flags.REFRESH | Flags.DATA_AREAS;
            internal const uint AppearanceProperty = Flags.REFRESH | Flags.LEGEND_BOX;
        }

        /// <summary>Number of points in use (the point count of the line series base, NZ).</summary>
        internal int m_iPointCount
        {
            get { return NZ; }
            set { NZ = value; }
        }

        /// <summary>The points under the name 010's HighLowSeries reads them by.</summary>
        internal HighLowSeriesPoint[] m_points
        {
            get { return m_aPoints; }
            set { m_aPoints = value; }
        }

        /// <summary>The X axis the scroll mode is read from.</summary>
        internal AxisX m_scrollAxisX
        {
            get { return m_axisX; }
        }

        /// <summary>Whether points were added since the statistics were taken.</summary>
        [NonSerialized]
        internal bool m_bHasStatisticsChanged;

        /// <summary>A CSV number.</summary>
        internal double ConvertStringToDouble(string text)
        {
            return UAE(text);
        }

        internal bool IsEmpty
        {
            get { return NZ < 1; }
        }
        /// <summary>The last point the points solve consumed (-1: it seeks from the range start): the point-line base's
        /// BIB, which the build compares before and after the solve.</summary>
        internal int m_iLastDrawnIndex
        {
            get { return BIB; }
            set { BIB = value; }
        }

        /// <summary>The last point the line and area solve (CYD) consumed (-1: it seeks from the range start): the
        /// point-line base's YHB, which the build compares before and after the solve.</summary>
        internal int m_iLastProcessedIndex
        {
            get { return YHB; }
            set { YHB = value; }
        }
        /// <summary>The X of the last point the points solve consumed and its pixel when it was solved: the point-line
        /// base's XHB and UIB, from which the build takes the scroll shift of the drawn points.</summary>
        internal double m_dLastDrawnX
        {
            get { return XHB; }
            set { XHB = value; }
        }

        internal float m_fLastDrawnCoordX
        {
            get { return UIB; }
            set { UIB = value; }
        }
        [NonSerialized]
        internal int m_iStartIndexBuffer0;
        [NonSerialized]
        internal int m_iStartIndexBuffer1;
        [NonSerialized]
        internal int m_iDrawDataCount0;
        [NonSerialized]
        internal int m_iDrawDataCount1;

        /// <summary>Draw strips of the base line and points.</summary>
        [NonSerialized]
        internal List<DrawStrip> m_baseLineStrips = new List<DrawStrip>();
        [NonSerialized]
        internal List<DrawStrip> m_baseLineStripsAlt = new List<DrawStrip>();
        [NonSerialized]
        internal List<DrawStrip> m_basePointStrips = new List<DrawStrip>();
        [NonSerialized]
        internal List<DrawStrip> m_basePointStripsAlt = new List<DrawStrip>();

        /// <summary>The view the series belongs to.</summary>
        internal ViewXY m_view
        {
            get { return m_owner as ViewXY; }
        }

        /// <summary>Binds the axes from the owner when none are given.</summary>
        internal void Init(ViewXY owner)
        {
            SetDefaultsForUninitializedFields(owner);
        }

        public LineSeriesCoordinateSolveResult SolveYCoordAtXCoord(float x, bool useDIP = false)
        {
            return SolveYCoordAtXCoord((int)(useDIP ? Extensions.Extensions.DipToPx(x, true) : x));
        }
    

        /// <summary>A list of draw data that also takes the draw data as object (the chart keeps them as object).</summary>
        internal sealed class DrawDataList : List<DrawData>
        {
            internal void Add(object drawData)
            {
                DrawData d = drawData as DrawData;
                if (d != null)
                    base.Add(d);
            }
        }

        /// <summary>One stretch of columns the chart makes the area, lines and reversed area of: the columns (A) and
        /// whether the stretch starts the drawing (C).</summary>
        internal class JI
        {
            internal DrawColumnForArea[] A;
            internal bool C;
        }

        /// <summary>
        /// Draw data of the X axis part in view (slot KHC) for the first pass: area (JEB), reversed area (LEB), low
        /// line (FEB), high line (HEB), low points (REB), high points (TEB); the second pass keeps them in flat lists
        /// (KEB, MEB, GEB, IEB, SEB, UEB).
        /// </summary>
        [NonSerialized]
        internal List<global::A.HE> JEB = new List<global::A.HE>();
        [NonSerialized]
        internal List<global::A.HE> LEB = new List<global::A.HE>();
        [NonSerialized]
        internal List<global::A.HE> FEB = new List<global::A.HE>();
        [NonSerialized]
        internal List<global::A.HE> HEB = new List<global::A.HE>();
        [NonSerialized]
        internal List<global::A.HE> REB = new List<global::A.HE>();
        [NonSerialized]
        internal List<global::A.HE> TEB = new List<global::A.HE>();
        [NonSerialized]
        internal DrawDataList KEB = new DrawDataList();
        [NonSerialized]
        internal DrawDataList MEB = new DrawDataList();
        [NonSerialized]
        internal DrawDataList GEB = new DrawDataList();
        [NonSerialized]
        internal DrawDataList IEB = new DrawDataList();
        [NonSerialized]
        internal DrawDataList SEB = new DrawDataList();
        [NonSerialized]
        internal DrawDataList UEB = new DrawDataList();

        /// <summary>The same lists under the names of the chart's other high-low drawing (LightningChartUltimate.HighLowSeries.cs).</summary>
        internal List<global::A.HE> m_listsDataHigh { get { return JEB; } }
        internal List<global::A.HE> m_listsDataLow { get { return LEB; } }
        internal List<global::A.HE> m_listsDataLowDisconnected { get { return FEB; } }
        internal List<global::A.HE> m_listsDataHighDisconnected { get { return HEB; } }
        internal List<global::A.HE> m_listsPointsLow { get { return REB; } }
        internal List<global::A.HE> m_listsPointsHigh { get { return TEB; } }
        internal DrawDataList m_listDisplayListsDataHigh { get { return KEB; } }
        internal DrawDataList m_listDisplayListsDataLow { get { return MEB; } }
        internal DrawDataList m_listDisplayListsLinesLow { get { return GEB; } }
        internal DrawDataList m_listDisplayListsLinesHigh { get { return IEB; } }
        internal DrawDataList m_listDisplayListsPointsLow { get { return SEB; } }
        internal DrawDataList m_listDisplayListsPointsHigh { get { return UEB; } }

        /// <summary>The area and reversed area being made.</summary>
        [NonSerialized]
        internal DrawData WEB;
        [NonSerialized]
        internal DrawData VEB;

        /// <summary>Legend box icon draw data of the low line and low point.</summary>
        [NonSerialized]
        internal DrawData PEB;
        [NonSerialized]
        internal DrawData QEB;

        /// <summary>Vertex buffers of the low and high lines and their vertex size.</summary>
        [NonSerialized]
        internal object m_vertexBufferLow;
        [NonSerialized]
        internal object m_vertexBufferHigh;
        [NonSerialized]
        internal int m_vertexBufferInfo;

        /// <summary>Whether the points are kept in the buffer and only moved while scrolling.</summary>
        [NonSerialized]
        internal bool m_bPreserveDataInPointBuffer;

        /// <summary>Whether lines are drawn behind the area (through its stencil).</summary>
        [NonSerialized]
        internal bool m_bHasBackgroundLinesHigh;
        [NonSerialized]
        internal bool m_bHasBackgroundLinesLow;

        /// <summary>Indicator ranges cut out of the area; none in this build.</summary>
        [NonSerialized]
        internal System.Collections.IList m_listIndicators;

        /// <summary>The fraction of a pixel the rounded scroll shift left over (the chart's FYC carries it on).</summary>
        [NonSerialized]
        internal float m_fShftLeft;

        /// <summary>Whether the last update only moved the draw data, and by how much (lines, points).</summary>
        [NonSerialized]
        internal bool ZEB;
        [NonSerialized]
        internal float AFB;
        [NonSerialized]
        internal float BFB;

        /// <summary>The Y axis the series is drawn against.</summary>
        internal AxisY m_axisYLinkedTo
        {
            get { return m_axisY; }
        }

        /// <summary>The shift of the lines and of the points while scrolling (the build's AFB and BFB).</summary>
        internal float m_fScrollingXAxisMax
        {
            get { return AFB; }
            set { AFB = value; }
        }

        internal float m_fScrollingXAxisMaxPoints
        {
            get { return BFB; }
            set { BFB = value; }
        }

        /// <summary>Screen Y of the deceed (low) limit and of the exceed (high) limit; the segment edges without limits.</summary>
        internal float YEB
        {
            get
            {
                float top, height;
                if (m_axisY == null)
                    return 0f;
                m_axisY.GetGraphSegmentTopAndHeight(out top, out height);
                if (!m_bUseLimits)
                    return top + height;
                return m_axisY.ValueToCoord(m_dDeceedLimit, false);
            }
        }

        internal float XEB
        {
            get
            {
                float top, height;
                if (m_axisY == null)
                    return 0f;
                m_axisY.GetGraphSegmentTopAndHeight(out top, out height);
                if (!m_bUseLimits)
                    return top;
                return m_axisY.ValueToCoord(m_dExceedLimit, false);
            }
        }

        /// <summary>Whether the fill and the reversed fill need the area as a stencil (bitmap or gradient fill).</summary>
        internal bool DFB
        {
            get { return IsCustomFill(m_fill); }
        }

        internal bool EFB
        {
            get { return IsCustomFill(m_fillReverse); }
        }

        private static bool IsCustomFill(Fill fill)
        {
            return fill != null && (fill.m_enumStyle == RectFillStyle.Bitmap || fill.m_enumGradientFillType != GradientFill.Solid);
        }

        internal int GetCurrentBufferIndex()
        {
            return KHC();
        }

        /// <summary>The slot of the X axis part in view; the area, line and point slots are made up to it.</summary>
        internal override int KHC()
        {
            int index = base.KHC();
            if (index < 0)
                return index;
            global::A.FE part = DP != null ? DP.VYB : null;
            foreach (List<global::A.HE> list in new[] { JEB, LEB, FEB, HEB, REB, TEB })
                while (list.Count <= index)
                    list.Add(new global::A.HE(part));
            return index;
        }

        /// <summary>
        /// The columns of the points between the X values: per screen X pixel the range of the high values and the
        /// range of the low values (the base value for an area series), with their first and last values. The solve
        /// goes on from the last point the previous one consumed (YHB; from the first point at or after xMin when it is
        /// -1), stepped back by pointMode points so that the new columns join the drawn ones (a stretch that goes on
        /// is not marked as starting the drawing, C, and the engine skips its first column, which the step back added;
        /// one that goes on from the first point steps back none and is marked), and leaves YHB at the last point it
        /// consumed, SIB at its X and TIB at its pixel (from which the build takes the scroll shift of the drawn lines).
        /// </summary>
        internal List<JI> CYD(double xMin, double xMax, int width, int marginLeft, int marginRight, int drawIndex, double valueOffset, int pointMode, float pixelOffset)
        {
            List<JI> result = new List<JI>();
            if (m_axisX == null || m_axisY == null || NZ < 1 || m_aPoints == null)
                return result;
            bool isHighLow = this is HighLowSeries;
            double baseValue = isHighLow ? 0 : ((AreaSeries)this).m_dBaseValue;
            List<DrawColumnForArea> columns = new List<DrawColumnForArea>();
            bool start = YHB < 0;
            lock (m_lockDataPoints)
            {
                int count = Math.Min(NZ, m_aPoints.Length);
                int first = start ? 0 : Math.Min(YHB, count - 1);
                while (start && first < count - 1 && m_aPoints[first].X < xMin)
                    first++;
                start |= first == 0;
                first = Math.Max(0, first - pointMode);
                int last = count - 1;
                while (last > first && m_aPoints[last - 1].X > xMax)
                    last--;
                DrawColumnForArea column = new DrawColumnForArea();
                bool open = false;
                for (int i = first; i <= last; i++)
                {
                    HighLowSeriesPoint p = m_aPoints[i];
                    double low = isHighLow ? p.YLow : baseValue;
                    if (double.IsNaN(p.X) || double.IsNaN(p.YHigh) || double.IsNaN(low))
                        continue;
                    int x = (int)Math.Round(m_axisX.ValueToCoord(p.X, false) + pixelOffset);
                    float yHigh = m_axisY.ValueToCoord(p.YHigh, false);
                    float yLow = m_axisY.ValueToCoord(low, false);
                    if (open && column.iX == x)
                    {
                        column.iPointsInColumn++;
                        column.fHighMaxY = Math.Max(column.fHighMaxY, yHigh);
                        column.fHighMinY = Math.Min(column.fHighMinY, yHigh);
                        column.fLowMaxY = Math.Max(column.fLowMaxY, yLow);
                        column.fLowMinY = Math.Min(column.fLowMinY, yLow);
                        column.fLastHighY = yHigh;
                        column.fLastLowY = yLow;
                        if (p.YHigh < low)
                            column.iReverseCount++;
                        continue;
                    }
                    if (open)
                        columns.Add(column);
                    column = new DrawColumnForArea
                    {
                        iX = x,
                        iPointsInColumn = 1,
                        fHighMaxY = yHigh,
                        fHighMinY = yHigh,
                        fLowMaxY = yLow,
                        fLowMinY = yLow,
                        fFirstHighY = yHigh,
                        fLastHighY = yHigh,
                        fFirstLowY = yLow,
                        fLastLowY = yLow,
                        iReverseCount = p.YHigh < low ? 1 : 0,
                        iMinIndex = i
                    };
                    open = true;
                }
                if (open)
                    columns.Add(column);
                YHB = last;
                SIB = m_aPoints[last].X;
                TIB = m_axisX.ValueToCoord(SIB, false);
            }
            if (columns.Count > 0)
                result.Add(new JI { A = columns.ToArray(), C = start });
            return result;
        }

        /// <summary>The screen points of the high values, and of the low values in the out array (004's conversion).</summary>
        internal PointFloat[] GetSeriesPolygonPointsFromLeftToRight(double xMin, double xMax, int width, int marginLeft, int marginRight, int storageIndex, double xMinLimit, int indexAdjust, out PointFloat[] lowPoints, double xPixelOffset)
        {
            return ConvertPointsToScreenCoords(xMin, xMax, width, marginLeft, marginRight, storageIndex, xMinLimit, indexAdjust, out lowPoints, xPixelOffset);
        }

        /// <summary>The high and low points' screen coordinates as ZGC gives them to the chart's point shapes, from the
        /// point after the last one the previous solve consumed (BIB) on, which it leaves at the last point it consumed
        /// (004's conversion); the points carry no colours of their own, so there are no per-point colours (null).</summary>
        internal PointFloat[] ZGC(double xMin, double xMax, int width, int marginLeft, int marginRight, int storageIndex, double xMinLimit, int indexAdjust, out PointFloat[] lowPoints, double xPixelOffset, out int[] pointColors)
        {
            // High-low points have no colours of their own.
            pointColors = null;
            return ConvertPointsToScreenCoords(xMin, xMax, width, marginLeft, marginRight, storageIndex, xMinLimit, indexAdjust, out lowPoints, xPixelOffset);
        }

        /// <summary>The point shapes take no per-point colours (the points have none).</summary>
        PointColoringTarget global::A.RI.IHC
        {
            get { return PointColoringTarget.None; }
        }

        /// <summary>The Y coordinates at the X coordinate (the chart's OC solver for cursors and markers).</summary>
        internal LineSeriesCoordinateSolveResult GYD(float x, int pageIndex, int resolvePage = -1)
        {
            return SolveYCoordAtXCoord((int)x);
        }

        /// <summary>Screen X of the first drawn data point (scrolling checks whether it left the graph).</summary>
        internal bool FirstDataPointCoordX(AxisX axisX, out float xCoord)
        {
            return TryGetStripsEdgeCoord(axisX, out xCoord);
        }

        /// <summary>Cuts the drawn strips at the X value after the scroll moved past it.</summary>
        internal void PerformScrollModeOperations(AxisX axisX, double xValue)
        {
            ClipStripsAtX(axisX, xValue);
        }

        internal void DeleteDataPointsBeforeX(double x)
        {
            DropOldPoints(x);
        }

        /// <summary>After old points are dropped, the draw data is made again from the new first point.</summary>
        internal void ConnectWithLine(double previousFirstX, double newFirstX)
        {
            if (m_aHasPointsChangedSinceLastDrawdataUpdate != null)
                for (int i = 0; i < m_aHasPointsChangedSinceLastDrawdataUpdate.Length; i++)
                    m_aHasPointsChangedSinceLastDrawdataUpdate[i] = true;
        }
    }
}
