// Written from its callers (011's XY drawing, LightningChart.EffectFrame.cs and LightningChart.VectorLineAndBlockSeries.cs; 012's area series): the parameter sets the
// parallel series drawing hands to Parallel.For (each Body draws or prepares one series as the sequential loop
// beside it does), the one-series drawing steps those loops call, and the error report without the message flag.
using System;
using System.Collections.Generic;
using Arction.RenderingDefinitions;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.SeriesXY;

namespace Arction.Wpf.Charting
{
    public sealed partial class LightningChart
    {
        private class DrawLineSeriesParameter0
        {
            internal LightningChart chart;
            internal List<PointLineSeriesBase> series;
            internal int axisXIndex;
            internal double segmentXOffset;
            internal double xScaleInv;
            internal double yScale;
            internal int viewIndex;
            internal bool isSamplingLines;

            internal void Body(int i)
            {
                chart.DrawPointLineSeries(series[i], axisXIndex, xScaleInv, yScale, segmentXOffset, viewIndex, isSamplingLines);
            }
        }

        private class DrawHighLowSeriesParameter0
        {
            internal LightningChart chart;
            internal IList<HighLowSeriesBase> series;
            internal int axisXIndex;
            internal double segmentXOffset;
            internal double xScaleInv;
            internal double yScale;
            internal int viewIndex;

            internal void Body(int i)
            {
                chart.DrawHighLowSeries(series[i], axisXIndex, xScaleInv, yScale, segmentXOffset, viewIndex);
            }
        }

        private class DrawStockSeriesParameter0
        {
            internal LightningChart chart;
            internal IList<StockSeries> series;
            internal int axisXIndex;
            internal AxisX axisX;
            internal double segmentXOffset;
            internal double xScaleInv;
            internal double yScale;
            internal int viewIndex;

            internal void Body(int i)
            {
                chart.DrawStockSeries(series[i], axisXIndex, axisX, xScaleInv, yScale, segmentXOffset, viewIndex);
            }
        }

        /// <summary>
        /// One high-low series of the parallel drawing: its fill, line and point draw data for the data set in the range
        /// (011's CalculateHighLowSeriesData; 025's parallel set SD hands the same values to its UpdateHighLowSeriesDrawData).
        /// </summary>
        private void DrawHighLowSeries(HighLowSeriesBase series, int dataSetIndex, double xMin, double xMax, double xReference, int topEdge)
        {
            CalculateHighLowSeriesData(series, dataSetIndex, xMin, xMax, xReference, topEdge);
        }

        /// <summary>
        /// One stock series of the parallel drawing: its draw data for the list index and range (025's parallel set TD
        /// hands the same values to PGD, DoDrawDataCalculationForStockSeries).
        /// </summary>
        private void DrawStockSeries(StockSeries series, int renderingListIndex, AxisX axisX, double startValue, double endValue, double visibleXMin, int totalPointsAdded)
        {
            DoDrawDataCalculationForStockSeries(series, renderingListIndex, axisX, startValue, endValue, visibleXMin, totalPointsAdded);
        }

        /// <summary>
        /// A stock series' draw data of the X axis page for the value range (025's CreateStockSeriesDrawData, FHD), asked by
        /// the series' own scroll steps (EGB, FGB) in the screen frame's stock step (EHD).
        /// </summary>
        internal void BuildStockSeriesDrawData(StockSeries series, int viewIndex, AxisX axisX, double minimum, double maximum, double startValue)
        {
            CreateStockSeriesDrawData(series, viewIndex, axisX, minimum, maximum, startValue, 0);
        }

        /// <summary>The block series drawing's parameters (011's names); xojbh prepares series i as the sequential loop does.</summary>
        private class mvkeb
        {
            internal List<BlockSeriesBase> rykhc;
            internal double rykhd;
            internal double rykhe;
            internal int rykhf;
            internal int rykhg;
            internal ColorRD[] rykhh;
            internal float[][] rykhi;
            internal double[][,] rykhj;
            internal float[][][] rykhk;
            internal float[][][,] rykhl;
            internal double[][][,] rykhm;
            internal int rykhn;
            internal bool rykho;
            internal LightningChart rykhp;
            internal fxpmc rykhq;

            internal void xojbh(int i)
            {
                MultiSeriesCommonProperties common = rykhp.wtent;
                rykhc[i].cjlcc = true;
                rykhc[i].ycwnq(rykhd, rykhe, rykhf, rykhg, ref rykhh, ref rykhi, ref rykhj, ref rykhk, ref rykhl, ref rykhm,
                    rykhn, rykho, common, true, i);
                rykhc[i].cjkls.GetGraphSegmentTopAndHeight(out var top, out var height);
                common.Color[i] = rykhc[i].cjkkl;
                rykhq.fbtiu[i] = rykhc[i].m_eLimitYToSegment;
                rykhq.fbtip[i] = height;
                rykhq.fbtio[i] = top;
                rykhq.fbtis[i] = rykhc[i].cjklr;
                rykhq.fbtit[i] = rykhc[i].cjkls;
                rykhq.fbtiq[i] = rykhd;
                rykhq.fbtir[i] = rykhe;
            }
        }

        /// <summary>011's name of 025's per-series scroll preparation of the line series (HGD's list step).</summary>
        internal void CalculatePointLineSeries(List<PointLineSeriesBase> seriesList, int mode, double position, int viewIndex, double valueMin, double valueMax, bool refresh)
        {
            HGD(seriesList, mode, position, viewIndex, valueMin, valueMax, refresh);
        }

        /// <summary>
        /// The high-low series of the X axis are prepared for the frame (025's axis step of KGD's list step, as HGD's
        /// axis step does for the line series): the visible ones with data.
        /// </summary>
        private void KGD(AxisX axisX, double valueMin, double valueMax, int viewIndex, double position, int mode)
        {
            if (m_rd == null || viewIndex < 0 || viewIndex > 1)
            {
                return;
            }
            List<HighLowSeriesBase> drawSeries = new List<HighLowSeriesBase>();
            foreach (HighLowSeriesBase series in m_viewXY.GetHighLowSeriesOfAxisX(axisX))
            {
                if (series.m_bVisible && series.IGC())
                {
                    drawSeries.Add(series);
                }
            }
            if (0 < drawSeries.Count)
            {
                KGD(drawSeries, mode, position, viewIndex, valueMin, valueMax);
                // Then their draw data is built for the view (the parallel step of the persistent layer, CalculateHighLowSeries).
                DrawHighLowSeries(drawSeries, mode, position, viewIndex, valueMin, valueMax);
            }
        }

        /// <summary>
        /// The series' clip areas for the vector painter (wtenx): each band of m_createClipAreaPath (an X area a full-height
        /// band, a Y area a full-width one, given by opposite corners) as two triangles; null without clip areas.
        /// </summary>
        internal fxpqn SeriesClipAreaItem(SeriesBaseXY series, double minX, double maxX, float segmentTop, float segmentHeight)
        {
            A.QC path = m_createClipAreaPath(series, minX, maxX, segmentTop, segmentHeight);
            if (path == null || wtenx == null)
            {
                return null;
            }
            List<System.Drawing.PointF> corners = path.Positions2D;
            Arction.RenderingDefinitions.PointFloat[] triangles = new Arction.RenderingDefinitions.PointFloat[corners.Count / 2 * 6];
            for (int i = 0, t = 0; i + 1 < corners.Count; i += 2)
            {
                float left = corners[i].X, top = corners[i].Y, right = corners[i + 1].X, bottom = corners[i + 1].Y;
                triangles[t++] = new Arction.RenderingDefinitions.PointFloat(left, top);
                triangles[t++] = new Arction.RenderingDefinitions.PointFloat(right, top);
                triangles[t++] = new Arction.RenderingDefinitions.PointFloat(right, bottom);
                triangles[t++] = new Arction.RenderingDefinitions.PointFloat(left, top);
                triangles[t++] = new Arction.RenderingDefinitions.PointFloat(right, bottom);
                triangles[t++] = new Arction.RenderingDefinitions.PointFloat(left, bottom);
            }
            path.Dispose();
            return wtenx.qpnio(triangles, ColorRD.White, true);
        }

        /// <summary>
        /// The vertical line of a Y-axis event marker at x: the Y axis' graph segment as a line with the axis' major and
        /// minor ticks across it, as point pairs, in one colour (one per point with custom ticks, their colours kept), as
        /// 025's CreateAxisYLinePoints makes it.
        /// </summary>
        private Arction.RenderingDefinitions.PointFloat[] MarkerAxisYLine(ColorRD lineColor, AxisY axis, int x, out float top, out float height, out int[] colors)
        {
            return CreateAxisYLinePoints(new Internal.AxisDrawInfo { Color = lineColor }, axis, x, out top, out height, out colors);
        }

        /// <summary>An error report without the message flag (the flag is not used by the report).</summary>
        internal void RaiseChartError(ErrorType errorType, object source, string description, string details)
        {
            RaiseChartError(errorType, source, description, details, false);
        }
    }
}
