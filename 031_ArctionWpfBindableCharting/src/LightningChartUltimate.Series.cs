using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using Arction.RenderingDefinitions;
using Arction.Wpf.BindableCharting.Axes;
using Arction.Wpf.BindableCharting.EventMarkers;
using Arction.Wpf.BindableCharting.SeriesXY;

namespace Arction.Wpf.BindableCharting
{
    /// <summary>
    /// Written for this build from their callers (these members of the control are in no part of the tree): the
    /// chart's messages and the parts of the XY series drawing that the series' drawing calls.
    /// </summary>
    public sealed partial class LightningChartUltimate
    {
        /// <summary>
        /// The chart-wide options (the minimum level of its messages, whether its errors are thrown, ...).
        /// </summary>
        internal ChartOptions m_chartOptions;

        /// <summary>
        /// The graph area's left and right margins (QZ, SZ).
        /// </summary>
        internal int QZ
        {
            get { return m_viewXY.m_iMarginLeft; }
        }

        internal int SZ
        {
            get { return m_viewXY.m_iMarginRight; }
        }

        /// <summary>
        /// The chart's rendering options (PAB in the other naming).
        /// </summary>
        internal Views.RenderOptionsCommon PAB
        {
            get { return m_renderOptions; }
        }

        /// <summary>
        /// Reports a chart message to the trace listeners (System.Diagnostics.Trace), when its severity reaches the
        /// minimum level in the chart's options; a recoverable error is thrown as a ChartException when the options
        /// ask for the chart's exceptions to be thrown.
        /// </summary>
        internal void ReportMessage(MessageSeverity severity, MessageType type, object sender, string text, string details, bool recoverable, Exception error)
        {
            if (m_chartOptions != null && severity < m_chartOptions.m_eChartMessageMinimumLevel)
                return;
            Trace.WriteLine(string.Format("{0} {1}: {2} {3}", severity, type, text, details), "LightningChartUltimate");
            if (severity >= MessageSeverity.RecoverableError && m_chartOptions != null && m_chartOptions.m_bThrowOnError)
                throw new ChartException(this, type, text, recoverable);
        }

        internal void KIC(MessageSeverity severity, MessageType type, object sender, string text, string details, bool recoverable, Exception error)
        {
            ReportMessage(severity, type, sender, text, details, recoverable, error);
        }

        /// <summary>
        /// The linear mapping from X values of the series' X axis to pixels (pixel = coefA * value + coefB), the
        /// pixels the axis covers (segmentLeft to segmentRight, widthGraph wide) and the width of its range
        /// (ratio, the length of a cycle when the axis sweeps).
        /// </summary>
        private void ICD(SeriesBaseXY series, double surfaceScale, double segmentScale, int targetSurface, ref int widthGraph, ref float segmentLeft, ref float segmentRight,
            out AxisX axisX, ref double coefA, ref double coefB, out double ratio)
        {
            axisX = series.MB;
            ratio = axisX.m_dMaximum - axisX.m_dMinimum;
            if (axisX.SegmentArea != null)
            {
                segmentLeft = axisX.SegmentArea.Bounds.Left;
                segmentRight = axisX.SegmentArea.Bounds.Right;
                widthGraph = (int)(segmentRight - segmentLeft);
            }
            coefA = ratio != 0 ? widthGraph * surfaceScale / ratio : 0;
            coefB = segmentLeft - axisX.m_dMinimum * coefA;
            if (axisX.m_bReversed)
            {
                coefA = -coefA;
                coefB = segmentRight + axisX.m_dMinimum * -coefA;
            }
        }

        /// <summary>
        /// The gradient a high-low series' area is extended with (its CLB fill over the series' segment).
        /// </summary>
        private global::A.SC RMD(HighLowSeriesBase series, double surfaceScale, double segmentScale, float segmentTop, float segmentHeight)
        {
            return QAB.VB(new RectangleF(m_viewXY.GraphAreaRect.Left, segmentTop, m_viewXY.GraphAreaRect.Width, segmentHeight), 0, series.CLB.m_color, series.CLB.m_colorGradient, 90);
        }

        /// <summary>
        /// Draws the bar series of axisX lying along it (EMD) or standing up from it (FMD): each value a bar from 0
        /// to the value, m_iBarThickness thick, in the series' fill colour, clipped to segmentRect (and to the
        /// cycling section, when one is given).
        /// </summary>
        private void EMD(AxisX axisX, Rectangle segmentRect, global::A.ZH cyclingSection)
        {
            DrawBarSeriesOfAxis(axisX, segmentRect, cyclingSection, true);
        }

        private void FMD(AxisX axisX, Rectangle segmentRect, global::A.ZH cyclingSection)
        {
            DrawBarSeriesOfAxis(axisX, segmentRect, cyclingSection, false);
        }

        private void DrawBarSeriesOfAxis(AxisX axisX, Rectangle segmentRect, global::A.ZH cyclingSection, bool horizontal)
        {
            if (QAB == null)
                return;
            RectangleF previousClip = QAB.XB();
            RectangleF clip = segmentRect;
            if (cyclingSection != null)
                clip.Intersect(cyclingSection.J);
            QAB.YB(clip);
            foreach (BarSeries series in m_viewXY.m_listBarSeries)
            {
                if (!series.m_bVisible || series.MB != axisX || series.NB == null)
                    continue;
                float half = series.m_iBarThickness / 2f;
                foreach (BarSeriesValue value in series.m_aValues)
                {
                    float location = horizontal ? series.NB.FRC(value.Location) : axisX.FRC(value.Location, false);
                    float from = horizontal ? axisX.FRC(0, false) : series.NB.FRC(0);
                    float to = horizontal ? axisX.FRC(value.Value, false) : series.NB.FRC(value.Value);
                    RectangleF bar = horizontal
                        ? new RectangleF(Math.Min(from, to), location - half, Math.Abs(to - from), series.m_iBarThickness)
                        : new RectangleF(location - half, Math.Min(from, to), series.m_iBarThickness, Math.Abs(to - from));
                    QAB.ZB(bar, series.m_fill.m_color);
                }
            }
            QAB.YB(previousClip);
        }

        /// <summary>
        /// Draws an event marker's symbol (of style SYMBOL) centred at x, y. The series' markers carry no label, so
        /// nothing is added to texts.
        /// </summary>
        private void ULD<SYMBOL>(float x, float y, SeriesEventMarker marker, int targetSurface, ref List<BatchTextDrawItem> texts, bool drawDirectly) where SYMBOL : ChartNode
        {
            SeriesMarkerPointShapeStyle symbol = marker.m_symbol;
            if (QAB == null || symbol == null)
                return;
            QAB.ZB(new RectangleF(x - symbol.m_fWidth / 2f, y - symbol.m_fHeight / 2f, symbol.m_fWidth, symbol.m_fHeight), symbol.m_color1);
        }
    }
}
