// Written from its callers (012's Y axis label measuring, the label locator's title drawing, the X axis tick pass):
// the chart's delegate that measures a text in a WinForms font, the text batch of the chart's renderer, the
// interval of the X axis tick labels and the minor ticks of a logarithmic X axis.
using System;
using System.Collections.Generic;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.Wpf.Charting.Axes;

namespace Arction.Wpf.Charting
{
    public sealed partial class LightningChart
    {
        internal delegate System.Drawing.Rectangle YC(string text, System.Drawing.Font font);

        /// <summary>The chart's renderer as the label locator's Direct2D path names it.</summary>
        internal TextBatchRenderer D2DRenderer
        {
            get { return new TextBatchRenderer(m_rd); }
        }

        internal class TextBatchRenderer
        {
            private readonly IRenderingEngine m_engine;

            internal TextBatchRenderer(IRenderingEngine engine)
            {
                m_engine = engine;
            }

            /// <summary>Draws the texts as one batch (nothing without a renderer).</summary>
            internal void AddStringPreparations(List<BatchTextDrawItem> items)
            {
                if (m_engine != null && items != null)
                    m_engine.DrawRotatedStringBatch(items, false);
            }
        }

        /// <summary>
        /// Every how many ticks an X axis label fits: the longest label of the ticks is measured in the font
        /// (measuredCharCount and measuredWidth get its characters and width, for the pass' width estimates), and
        /// the interval is how many tick spacings it needs with a 4-pixel gap (at least 1).
        /// </summary>
        internal int CalculateLabelInterval(AxisX axis, double min, double max, string numberFormat, object timeFormat, double[] ticks, int count,
            object font, object measureAccurate, ref int measuredCharCount, ref float measuredWidth)
        {
            if (axis == null || ticks == null || count <= 0)
                return 1;
            string longest = "";
            for (int i = 0; i < count && i < ticks.Length; i++)
            {
                string text = axis.FormatAxisValue(ticks[i], timeFormat as string, numberFormat);
                if (text != null && text.Length > longest.Length)
                    longest = text;
            }
            SharedFont sharedFont = font as SharedFont;
            if (longest.Length == 0 || sharedFont == null)
                return 1;
            measuredCharCount = longest.Length;
            measuredWidth = MeasureTextRD(longest, sharedFont).Width;
            if (count < 2 || ticks.Length < 2)
                return 1;
            float spacing = Math.Abs(axis.ValueToCoord(ticks[1]) - axis.ValueToCoord(ticks[0]));
            if (spacing <= 0)
                return 1;
            return Math.Max(1, (int)Math.Ceiling((measuredWidth + 4) / spacing));
        }

        /// <summary>
        /// Minor ticks of a logarithmic X axis as 011's other X tick pass makes them (dmwzg: MakeGridMajorLineCoords): the
        /// minor division lines from top to bottom within left..right, minorValues their values (those on the majors too).
        /// </summary>
        internal PointFloat[] GetMinorTickLines(PointFloat[] majorPoints, double[] majorValues, bool horizontalAxis, int minorDivCount,
            float top, float bottom, float left, float right, bool keepMajorTicks, double logBase, AxisX axis, out double[] minorValues)
        {
            Arction.RenderingDefinitions.PointFloat[] points = MakeGridMajorLineCoords(majorPoints.ToRenderingEng(), majorValues, horizontalAxis, minorDivCount,
                top, bottom, left, right, keepMajorTicks, logBase, axis, out minorValues);
            return points != null ? points.ToWpf() : new PointFloat[0];
        }

        /// <summary>The error bars of a stock series (the stock stick pass): none, a stock series carries no error bar settings.</summary>
        private void RenderErrorBar(double axisXRenderStart, double axisXRenderSize, SeriesXY.StockSeries series, int directionX, int directionY)
        {
            // Right empty: a stock series has no error bar settings (012's StockSeries carries none), so there is nothing to draw.
        }
    }
}
