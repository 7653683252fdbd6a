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

        /// <summary>The mouse state before the last mouse event (010's MO beside LO): the frame rebuilds the line when it changed.</summary>
        internal ObjectMouseState J { get { return m_OldMouseState; } }

        internal Rectangle LineRectangle;

        /// <summary>Rectangle of the line as last drawn (011's drawing).</summary>
        internal RectangleRD cjkzq;

        internal Rectangle KOB;

        /// <summary>
        /// The line's draw data is dropped (a new value, line style, zoom, resize or layout), so the next frame makes it
        /// and KOB again at the line's value and place then (010's ConstantLine.QEC drops its LDB the same way).
        /// </summary>
        internal override void ReleaseDrawData()
        {
            base.ReleaseDrawData();
            DrawData.DisposeAndNull(ref JJB);
            DrawData.DisposeAndNull(ref cjlcq);
        }
    }
}
