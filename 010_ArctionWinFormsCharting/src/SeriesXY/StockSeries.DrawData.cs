using System;
using System.Collections.Generic;
using System.Drawing;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.Views.ViewXY;

namespace Arction.WinForms.Charting.SeriesXY
{
    /// <summary>
    /// Written from the chart's stock drawing (LightningChartUltimate.LayerTexturesAndStockSeries.cs, .PointLineSeriesGeometry.cs, .LegendIconsXY.cs, .ExportLineAndStockSeries.cs): the names it reads the
    /// stock series taken from 004 by. The chart keeps the draw data of the X axis part in view (slot FZD) for the
    /// first pass (line index 0: GKB up lines, HKB down lines, IKB candle fills, MKB candle coordinates) and in
    /// flat lists for the second pass (JKB, KKB, LKB, NKB). DBE makes them with 004's CreateRenderData, which
    /// fills the page lists of 004; they are moved over from there.
    /// </summary>
    public partial class StockSeries
    {
        /// <summary>Up lines, down lines and candle fills of the first pass, per X axis part.</summary>
        [NonSerialized]
        internal List<global::A.HE> GKB = new List<global::A.HE>();
        [NonSerialized]
        internal List<global::A.HE> HKB = new List<global::A.HE>();
        [NonSerialized]
        internal List<global::A.HE> IKB = new List<global::A.HE>();

        /// <summary>Candle coordinates of the first pass, per X axis part.</summary>
        [NonSerialized]
        internal List<List<StockSeriesPointCoordinates[]>> MKB = new List<List<StockSeriesPointCoordinates[]>>();

        /// <summary>Up lines, down lines, candle fills and candle coordinates of the second pass.</summary>
        [NonSerialized]
        internal HighLowSeriesBase.DrawDataList JKB = new HighLowSeriesBase.DrawDataList();
        [NonSerialized]
        internal HighLowSeriesBase.DrawDataList KKB = new HighLowSeriesBase.DrawDataList();
        [NonSerialized]
        internal HighLowSeriesBase.DrawDataList LKB = new HighLowSeriesBase.DrawDataList();
        [NonSerialized]
        internal List<StockSeriesPointCoordinates[]> NKB = new List<StockSeriesPointCoordinates[]>();

        /// <summary>The fills the legend box draws the up and down icons with (made from FillUp and FillDown).</summary>
        [NonSerialized]
        internal Fill BKB;
        [NonSerialized]
        internal Fill CKB;

        /// <summary>X of the previous maximum the drawing ran to (for the scrolling shift).</summary>
        [NonSerialized]
        internal double ZHB = double.MinValue;

        /// <summary>X the last calculation started from.</summary>
        [NonSerialized]
        internal double XKB;

        /// <summary>Kind of stock data asked for by the vector export; -1 when none.</summary>
        [NonSerialized]
        internal int UKB = -1;

        /// <summary>Whether a point has a value that is not finite; the chart skips the series then.</summary>
        [NonSerialized]
        internal bool m_bHasNonFiniteData;

        /// <summary>A stencil shape the candle fills are decoded through; none in this build.</summary>
        [NonSerialized]
        internal object m_applyOriginalShapeWithColorDecode;

        /// <summary>Whether the calculation of the given pass has to be made again (004's redraw pages).</summary>
        internal bool[] RFB
        {
            get { return m_abRedrawPages; }
        }

        /// <summary>X the calculation of pass 0 and pass 1 reached last.</summary>
        internal double SKB
        {
            get { return m_dLastXPage0; }
            set { m_dLastXPage0 = value; }
        }

        internal double TKB
        {
            get { return m_dLastXPage1; }
            set { m_dLastXPage1 = value; }
        }

        /// <summary>Number of points evaluated.</summary>
        internal int ZJB
        {
            get { return m_iPointCount; }
        }

        /// <summary>Number of points.</summary>
        internal int PointCount
        {
            get { return m_iPointCount; }
        }

        /// <summary>Whether the series' own colours are used (no CustomStockDataAppearance handler).</summary>
        internal bool m_bUseStockColors
        {
            get { return CustomStockDataAppearance == null; }
        }

        /// <summary>Widths and colours per item set by CustomStockDataAppearance.</summary>
        internal int[] YKB
        {
            get { return m_aiItemWidths; }
        }

        internal int[] BLB
        {
            get { return m_aiCandleFillUpColors; }
        }

        internal int[] CLB
        {
            get { return m_aiCandleFillUpGradientColors; }
        }

        internal int[] DLB
        {
            get { return m_aiCandleFillDownColors; }
        }

        internal int[] ELB
        {
            get { return m_aiCandleFillDownGradientColors; }
        }

        /// <summary>Candle body colours (open below close: up; otherwise down) and their gradients.</summary>
        internal Color m_crOCUp
        {
            get { return m_colorCandleFillUp; }
        }

        internal Color m_crOCDown
        {
            get { return m_colorCandleFillDown; }
        }

        internal Color m_crOCGUp
        {
            get { return m_colorCandleFillUpGradient; }
        }

        internal Color m_crOCGDown
        {
            get { return m_colorCandleFillDownGradient; }
        }

        /// <summary>The shift the coordinates have been moved by while scrolling.</summary>
        internal float m_fShftLeft
        {
            get { return m_fShiftOffset; }
            set { m_fShiftOffset = value; }
        }

        /// <summary>Binds the axes from their indices when they are not bound.</summary>
        internal void CalculateAxisInformation(ViewXY view)
        {
            if (!AxisAssigned(view))
                AssignAxes(view);
        }

        /// <summary>Sets the flag when a point has an open, high, low or close value that is not finite.</summary>
        internal void EvaluateHasNonFiniteData(ref bool hasNonFinite)
        {
            lock (m_dataLock)
            {
                for (int i = 0; i < m_iPointCount && i < m_aDataPoints.Length; i++)
                {
                    StockSeriesData p = m_aDataPoints[i];
                    if (double.IsNaN(p.Open) || double.IsInfinity(p.Open) || double.IsNaN(p.Close) || double.IsInfinity(p.Close)
                        || double.IsNaN(p.High) || double.IsInfinity(p.High) || double.IsNaN(p.Low) || double.IsInfinity(p.Low))
                    {
                        hasNonFinite = true;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// The slot of the X axis part in view in the first-pass lists; the slots are made when missing.
        /// </summary>
        internal int FZD()
        {
            int index = -1;
            if (m_axisX == null || m_axisX.m_enumScrollMode != XAxisScrollMode.None)
                index = 0;
            else
            {
                for (int i = 0; i < GKB.Count; i++)
                {
                    if (GKB[i].I(m_axisX.VYB))
                    {
                        index = i;
                        break;
                    }
                }
                if (index < 0)
                    index = GKB.Count;
            }
            while (GKB.Count <= index)
                GKB.Add(new global::A.HE(m_axisX != null ? m_axisX.VYB : null));
            while (HKB.Count <= index)
                HKB.Add(new global::A.HE(m_axisX != null ? m_axisX.VYB : null));
            while (IKB.Count <= index)
                IKB.Add(new global::A.HE(m_axisX != null ? m_axisX.VYB : null));
            while (MKB.Count <= index)
                MKB.Add(new List<StockSeriesPointCoordinates[]>());
            return index;
        }

        /// <summary>The coordinates of the points between the X values (004's CalcPointCoordinates).</summary>
        internal StockSeriesPointCoordinates[] CalculateCircularStockSeriesPointCoordinates(double xMin, double xMax, int width, int marginLeft, int marginRight, int pass, double dataRangeMin, int visibleDataMarginLeft, double xOffset)
        {
            return CalcPointCoordinates(xMin, xMax, width, marginLeft, marginRight, pass, dataRangeMin, visibleDataMarginLeft, xOffset);
        }

        internal StockSeriesPointCoordinates[] ZGC(double xMin, double xMax, int width, int marginLeft, int marginRight, int pass, double dataRangeMin, int visibleDataMarginLeft, int xOffset)
        {
            return CalcPointCoordinates(xMin, xMax, width, marginLeft, marginRight, pass, dataRangeMin, visibleDataMarginLeft, xOffset);
        }

        /// <summary>
        /// Makes the draw data of the coordinates for the pass (004's CreateRenderData) and moves it from 004's page
        /// lists to the lists the chart draws.
        /// </summary>
        internal void DBE(int pass, ref StockSeriesPointCoordinates[] points)
        {
            CreateRenderData(pass, ref points);
            if (pass == 0)
            {
                int slot = FZD();
                MoveDrawData(m_listUpLinesPage0, GKB[slot]);
                MoveDrawData(m_listDownLinesPage0, HKB[slot]);
                MoveDrawData(m_listCandleFillsPage0, IKB[slot]);
                MKB[slot].AddRange(m_listCandlesPage0);
                m_listCandlesPage0.Clear();
            }
            else
            {
                MoveDrawData(m_listUpLinesPage1, JKB);
                MoveDrawData(m_listDownLinesPage1, KKB);
                MoveDrawData(m_listCandleFillsPage1, LKB);
                NKB.AddRange(m_listCandlesPage1);
                m_listCandlesPage1.Clear();
            }
        }

        private static void MoveDrawData(List<DrawData> from, global::A.HE to)
        {
            foreach (DrawData d in from)
                to.H(d);
            from.Clear();
        }

        private static void MoveDrawData(List<DrawData> from, List<DrawData> to)
        {
            foreach (DrawData d in from)
                if (d != null)
                    to.Add(d);
            from.Clear();
        }

        /// <summary>Moves the coordinates along X by the offset, in place.</summary>
        internal void JBE(ref StockSeriesPointCoordinates[] points, float offset)
        {
            if (points == null)
                return;
            for (int i = 0; i < points.Length; i++)
                points[i].Range.X += offset;
        }

        /// <summary>The pages of coordinates as one array, the first moved by the offset (004's CombinePages).</summary>
        internal StockSeriesPointCoordinates[] KBE(List<StockSeriesPointCoordinates[]> pages, float offset)
        {
            StockSeriesPointCoordinates[] combined = CombinePages(pages, offset);
            if (pages != null)
                pages.Clear();
            return combined;
        }

        /// <summary>Moves the hit-test coordinates along X by the offset (004's ShiftCoordinates).</summary>
        internal void IBE(float offset)
        {
            lock (m_coordinatesLock)
                ShiftCoordinates(offset);
        }

        /// <summary>The nearest item at the X coordinate (the chart's OC solver for cursors and markers).</summary>
        internal LineSeriesCoordinateSolveResult GYD(float x, int pageIndex, int resolvePage = -1)
        {
            lock (m_coordinatesLock)
            {
                if (m_iPointCount < 1 || m_listPointCoordinates == null || m_listPointCoordinates.Count == 0)
                    return new LineSeriesCoordinateSolveResult { SolveStatus = LineSeriesSolveStatus.NoPointsFound };
                return FindNearest((int)x, m_listPointCoordinates.ToArray());
            }
        }
    }
}
