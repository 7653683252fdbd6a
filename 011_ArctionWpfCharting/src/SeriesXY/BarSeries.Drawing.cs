// Written from its callers (the chart's bar drawing in 011 and 025): the bar series' drawn rectangles, fills, values
// and value indexes, its shadow draw data, border and the steps the drawing calls, under the names that code uses.
using System.Collections.Generic;
using System.Drawing;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.Wpf.Charting.Views.ViewXY;

namespace Arction.Wpf.Charting.SeriesXY
{
    public partial class BarSeries
    {
        /// <summary>
        /// The bars drawn (025's drawing): rectangles (C), fills (H), values (F) and the value index of each
        /// bar (I); the lists are the series' own.
        /// </summary>
        internal class BarRenderLists
        {
            readonly BarSeries m_series;

            internal BarRenderLists(BarSeries series)
            {
                m_series = series;
            }

            internal List<RectangleF> C
            {
                get { return m_series.m_listRectF; }
            }

            internal List<Fill> H
            {
                get { return m_series.m_listFill; }
            }

            internal List<double> F
            {
                get { return m_series.m_listValues; }
            }

            internal List<int> I
            {
                get { return m_series.m_listValueIndexes; }
            }
        }

        /// <summary>The bars drawn (025's main control): rectangles, values (Xpos) and value indexes (Ypos); the series' own lists.</summary>
        internal class BarNodeBounds
        {
            readonly BarSeries m_series;

            internal BarNodeBounds(BarSeries series)
            {
                m_series = series;
            }

            internal List<RectangleF> Rectangles
            {
                get { return m_series.m_listRectF; }
            }

            internal List<double> Xpos
            {
                get { return m_series.m_listValues; }
            }

            internal List<int> Ypos
            {
                get { return m_series.m_listValueIndexes; }
            }
        }

        /// <summary>The bars drawn (011's drawing): rectangles (wfikf), fills (wfikh), values (wfikg), value indexes (wfiki).</summary>
        internal class BarRenderData
        {
            readonly BarSeries m_series;
            internal List<RectangleRD> wfikf = new List<RectangleRD>();

            internal BarRenderData(BarSeries series)
            {
                m_series = series;
            }

            internal List<Fill> wfikh
            {
                get { return m_series.m_listFill; }
            }

            internal List<double> wfikg
            {
                get { return m_series.m_listValues; }
            }

            internal List<int> wfiki
            {
                get { return m_series.m_listValueIndexes; }
            }

            // The bar layout of LightningChart.BarLayoutAndWallColors.cs names the lists so.
            internal List<RectangleRD> Rectangles
            {
                get { return wfikf; }
            }

            internal List<double> BarValues
            {
                get { return wfikg; }
            }

            internal List<int> DataItems
            {
                get { return wfiki; }
            }
        }

        [System.NonSerialized]
        internal List<int> m_listValueIndexes = new List<int>();

        [System.NonSerialized]
        BarRenderLists m_renderLists;

        [System.NonSerialized]
        BarRenderData m_renderData;

        internal BarRenderLists IOB
        {
            get { return m_renderLists ?? (m_renderLists = new BarRenderLists(this)); }
        }

        internal BarRenderData cjlaj
        {
            get { return m_renderData ?? (m_renderData = new BarRenderData(this)); }
        }

        internal BarRenderData RenderData
        {
            get { return cjlaj; }
        }

        [System.NonSerialized]
        BarNodeBounds m_nodeBounds;

        internal BarNodeBounds BarGraphicNodeBounds
        {
            get { return m_nodeBounds ?? (m_nodeBounds = new BarNodeBounds(this)); }
        }

        internal BarNodeBounds BarGeometry
        {
            get { return BarGraphicNodeBounds; }
        }

        /// <summary>Level the bars rise from (011's bar drawing).</summary>
        internal double m_dBaseLevel;

        /// <summary>Shadow draw data (025: HOB, 011: cjlai).</summary>
        [System.NonSerialized]
        internal DrawData HOB;

        internal DrawData cjlai
        {
            get { return HOB; }
            set { HOB = value; }
        }

        /// <summary>The rectangle the bars are drawn in (set by the drawing before each frame).</summary>
        [System.NonSerialized]
        internal RectangleF m_rectRefresh;

        /// <summary>The bars' fills under the series' element name.</summary>
        internal List<Fill> ElementFillStyles
        {
            get { return m_listFill; }
        }

        internal ColorRD cjklw
        {
            get { return m_colorBorder; }
        }

        internal double m_dBorderWidth
        {
            get { return m_fBorderWidth; }
        }

        /// <summary>The series has no values to draw.</summary>
        internal override void ITD(ref bool skip)
        {
            skip = m_aValues == null || m_aValues.Length == 0;
        }

        internal void OUD(RectangleF refreshRect)
        {
            m_rectRefresh = refreshRect;
        }

        internal void rigre(RectangleRD graphRect)
        {
            m_rectRefresh = new RectangleF(graphRect.X, graphRect.Y, graphRect.Width, graphRect.Height);
        }

        /// <summary>Empties the bars' rectangles, values and value indexes before the layout appends this frame's bars.</summary>
        internal void ClearBars()
        {
            m_listRectF.Clear();
            m_listValues.Clear();
            m_listValueIndexes.Clear();
            cjlaj.wfikf.Clear();
        }

        /// <summary>The bars laid out are given to 011's vector drawing, which reads them from RenderData (wfikf).</summary>
        internal void CopyBarsToRenderData()
        {
            cjlaj.wfikf.Clear();
            foreach (RectangleF rect in m_listRectF)
            {
                cjlaj.wfikf.Add(rect);
            }
        }

        internal void PUD(int startIndex, int count)
        {
            RemoveFills(startIndex, count);
        }

        internal void rigrf(int startIndex, int count)
        {
            RemoveFills(startIndex, count);
        }

        /// <summary>Frees the drawn bars' draw data (and their lists with clearLists).</summary>
        internal void FreeDrawData(bool clearLists)
        {
            DrawData.Dispose(HOB);
            HOB = null;
            if (clearLists)
            {
                m_listRectF.Clear();
                m_listValueIndexes.Clear();
                cjlaj.wfikf.Clear();
            }
        }
    }
}
