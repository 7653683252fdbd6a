using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Input;
using Arction.Wpf.BindableCharting.SeriesXY;

namespace Arction.Wpf.BindableCharting
{
    /// <summary>
    /// Written for this build from its callers (the control's field block is in no part of the tree): the size the
    /// chart is drawn at, its drawing context, and the state its drawing keeps between frames.
    /// </summary>
    public sealed partial class LightningChartUltimate
    {
        /// <summary>
        /// The chart's size in pixels (KS wide, JS high), set when the control is sized.
        /// </summary>
        internal int KS;
        internal int JS;

        /// <summary>
        /// The drawing context the chart draws through (over the rendering engine m_rd).
        /// </summary>
        internal global::A.QAB QAB;

        /// <summary>
        /// Blinking highlights: IS counts the blink steps, VR is the colour of the current step.
        /// </summary>
        internal int IS;
        internal Color VR = Color.FromArgb(128, Color.White);

        internal Color UR
        {
            get { return VR; }
        }

        /// <summary>
        /// Held while the chart's state is changed from outside the frame; while _ignoreRenderingCounter is above
        /// zero, the chart doesn't draw.
        /// </summary>
        internal static readonly object _LockVariable = new object();
        internal int _ignoreRenderingCounter;

        /// <summary>
        /// Set when the data has changed since the last frame, so that the next frame draws it anew.
        /// </summary>
        internal bool m_bDataChanged;

        /// <summary>
        /// The pixels the last column and edge row of an intensity grid are moved by, so that the grid covers its
        /// last pixel.
        /// </summary>
        internal const float IntensityEdgeOffset = 1f;

        internal int ChartPlotWidth
        {
            get { return KS; }
        }

        internal int ChartPlotHeight
        {
            get { return JS; }
        }

        internal int ChartAreaWidth
        {
            get { return KS; }
        }

        internal int ChartAreaMarginLeft
        {
            get { return m_viewXY.m_iMarginLeft; }
        }

        internal int ChartAreaMarginRight
        {
            get { return m_viewXY.m_iMarginRight; }
        }

        internal ModifierKeys GetModifierKeys()
        {
            return Keyboard.Modifiers;
        }

        /// <summary>
        /// Marks the data changed and asks for a frame (OnRender draws it on the UI thread; a change made on another
        /// thread, such as 045's parallel trimming of its series, asks through the dispatcher).
        /// </summary>
        internal void SetAllDataChangedToTrue()
        {
            m_bDataChanged = true;
            if (CheckAccess())
                InvalidateVisual();
            else
                Dispatcher.BeginInvoke(new Action(InvalidateVisual));
        }

        /// <summary>
        /// Fills rect with fill, in clip unless clip is empty (limitToGraph is kept for the callers; the clip
        /// alone limits the fill).
        /// </summary>
        private void JHD(RectangleF rect, Fill fill, bool limitToGraph, RectangleF clip)
        {
            if (QAB == null || fill == null || fill.m_enumStyle == RectFillStyle.None)
                return;
            RectangleF previousClip = QAB.XB();
            if (clip != RectangleF.Empty)
                QAB.YB(clip);
            QAB.ZB(rect, fill.m_color);
            if (clip != RectangleF.Empty)
                QAB.YB(previousClip);
        }

        /// <summary>
        /// Fills rect with fill.
        /// </summary>
        private void HND(Rectangle rect, Fill fill, bool limitToGraph)
        {
            JHD(rect, fill, limitToGraph, RectangleF.Empty);
        }

        /// <summary>
        /// Draws the fills and lines of high-low and area series on the X axis range min to max.
        /// </summary>
        private void TID(IList<HighLowSeriesBase> seriesList, int segment, double position, int pass, double min, double max)
        {
            DrawHighLowSeriesList(seriesList, pass);
        }

        private void ZID(IList<HighLowSeriesBase> seriesList, int pass, Axes.AxisX axisX, double min, double max, bool forceHidden, int segment)
        {
            DrawHighLowSeriesList(seriesList, pass);
        }

        /// <summary>
        /// Pass 0 draws the series' fills, pass 1 their lines.
        /// </summary>
        private void DrawHighLowSeriesList(IList<HighLowSeriesBase> seriesList, int pass)
        {
            if (QAB == null)
                return;
            foreach (HighLowSeriesBase series in seriesList)
            {
                if (series.MB == null || series.NB == null)
                    continue;
                foreach (HighLowSeriesBase.UG chunk in series.YWD(1, 1, KS, m_viewXY.m_iMarginLeft, m_viewXY.m_iMarginRight, 0, 1, 1, 0))
                {
                    if (pass == 0)
                    {
                        List<global::A.SC> low;
                        QAB.HB(QAB.FC(chunk.A, series.SNB, series.RNB, series.NB.m_bReversed, series.WNB || series.XNB, series.m_fill.m_color, series.m_fillReverse.m_color, out low));
                        QAB.HB(low);
                    }
                    else
                    {
                        foreach (global::A.SC line in QAB.SB(chunk.A, series.m_bLineVisibleLow, series.m_bLineVisible, series.m_lineStyleLow, series.m_lineStyle))
                        {
                            if (line != null)
                                QAB.HB(new List<global::A.SC> { line });
                        }
                    }
                }
            }
        }
    }
}
