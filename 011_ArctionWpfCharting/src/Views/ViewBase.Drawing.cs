// Written from its callers (the chart's drawing and layout in 011 and 025): what the drawing keeps on the view
// between frames (draw data, rectangles, counts, fonts, flags), under the names that code uses.
using System.Collections.Generic;
using System.Drawing;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.SeriesXY;

namespace Arction.Wpf.Charting.Views
{
    public abstract partial class ViewBase
    {
        internal RectangleF m_rectBoundsClipMax;
        internal object SUB;

        /// <summary>The item the mouse acts on (cjkoz) under 025's XY view's names.</summary>
        internal MouseObject m_mouseInteraction
        {
            get { return cjkoz; }
        }

        internal MouseObject MouseInteraction
        {
            get { return cjkoz; }
        }
    }
}
