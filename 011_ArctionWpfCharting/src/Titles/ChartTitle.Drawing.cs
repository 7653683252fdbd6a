// Written from its callers (the chart's drawing and layout in 011 and 025): what the drawing keeps on the title
// between frames (draw data, rectangles, counts, fonts, flags), under the names that code uses.
using System.Collections.Generic;
using System.Drawing;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.SeriesXY;

namespace Arction.Wpf.Charting.Titles
{
    public partial class ChartTitle
    {
        internal float CachedHeight;
        internal bool IsDetached;
        // The title's font as the drawing measures and draws it, and the height the layout measured for it.
        internal SharedFont m_titleFontI
        {
            get
            {
                if (m_font.m_fontWinforms == null)
                    m_font.CalculateWinformsFont();
                return m_font.m_fontWinforms;
            }
        }
        internal float m_iTitleHeight { get { return CachedHeight; } }
        internal float m_fTextWidth;
        internal bool m_bFixedSpace;
        internal PointDouble2D m_locationInAxisValues;
        internal bool m_bCutOnEdges;
        internal RectangleF DrawBoundsDrawArea;
        internal float FontLayoutHeight;
        internal bool m_bFixedSize;

        internal RectangleRD m_locatorBmpText;

        /// <summary>The title's drawn rectangle (snapped to whole pixels): the hit test's m_rectDraw.</summary>
        internal RectangleRD m_rectTitleActual
        {
            get { return m_rectDraw; }
            set { m_rectDraw = System.Drawing.Rectangle.Truncate(value); }
        }

        /// <summary>The title is cut to the chart's edges when its text is wider than the chart.</summary>
        internal void CalcCutOnEdgesLimit(System.Windows.FrameworkElement chart)
        {
            m_bCutOnEdges = m_fTextWidth > chart.ActualWidth;
        }
    }
}
