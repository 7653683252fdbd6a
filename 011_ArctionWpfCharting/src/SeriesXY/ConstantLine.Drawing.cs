// Written from its callers (the chart's XY drawing in 011 and 025): what the drawing keeps on the series between
// frames (draw data, vertex buffers, cached indexes, offsets and flags), under the names that code uses.
using System.Collections.Generic;
using System.Drawing;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.Wpf.Charting.Axes;

namespace Arction.Wpf.Charting.SeriesXY
{
    public partial class ConstantLine
    {
        internal DrawData cjlcq;
        internal DrawData JJB;
        internal float COB;
        internal ObjectMouseState m_mouseStateHighlight;
        internal ObjectMouseState J;
        internal Rectangle LineRectangle;

        /// <summary>Rectangle of the line as last drawn (011's drawing).</summary>
        internal RectangleRD cjkzq;

        internal Rectangle KOB;
    }
}
