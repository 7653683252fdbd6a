// Written from its callers (011's XY drawing, LightningChart.28 and .41; 012's area series): the parameter sets the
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

        /// <summary>One high-low series of the parallel drawing: the frame step is not in the source (draws nothing).</summary>
        private void DrawHighLowSeries(HighLowSeriesBase series, int axisXIndex, double xScaleInv, double yScale, double segmentXOffset, int viewIndex)
        {
        }

        /// <summary>One stock series of the parallel drawing: the frame step is not in the source (draws nothing).</summary>
        private void DrawStockSeries(StockSeries series, int axisXIndex, AxisX axisX, double xScaleInv, double yScale, double segmentXOffset, int viewIndex)
        {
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
            }
        }

        /// <summary>An error report without the message flag (the flag is not used by the report).</summary>
        internal void RaiseChartError(ErrorType errorType, object source, string description, string details)
        {
            RaiseChartError(errorType, source, description, details, false);
        }
    }
}
