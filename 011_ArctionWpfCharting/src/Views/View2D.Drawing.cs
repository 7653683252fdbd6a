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
    public abstract partial class View2D
    {
        internal bool m_bResizing;
        internal bool m_bLastRenderGDI;
    }
}
