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
    public partial class AxisXTitle
    {
        internal RectangleRD m_rectTextBounds;
        /// <summary>The gap the axis keeps beyond the title's text (012's m_fScaleLabelGap, in the axis' DL): a title below
        /// the axis stands that much nearer the labels than the end of its extent.</summary>
        internal ref float VDB => ref m_fScaleLabelGap;
        internal int m_fOrigTextHeight;
        internal int cjkzs;
    }
}
