// Written from its callers (the chart's XY drawing in 011 and 025): what the drawing keeps on the series between
// frames (draw data, vertex buffers, cached indexes, offsets and flags), under the names that code uses.
using System.Collections.Generic;
using System.Drawing;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.Wpf.Charting.Axes;

namespace Arction.Wpf.Charting.SeriesXY
{
    public partial class Band
    {
        /// <summary>The border colour (011's drawing's name).</summary>
        internal ColorRD cjklw
        {
            get { return m_colorBorder; }
        }
        internal bool m_bCaptureDragging;
        internal RectangleRD m_rectValueRange;
        internal RectangleF m_timeRectangle;

        /// <summary>The band's rectangles drawn on the primary and the secondary sweep page (025: WNB, XNB).</summary>
        internal List<RectangleF> WNB = new List<RectangleF>();
        internal List<RectangleF> XNB = new List<RectangleF>();

        internal IEnumerable<RectangleF> PrimaryRectangles
        {
            get { return WNB; }
        }

        internal IEnumerable<RectangleF> SecondaryRectangles
        {
            get { return XNB; }
        }

        internal bool m_bOverlapsOtherSeries;

        internal RectangleRD cjkzw;
    }
}
