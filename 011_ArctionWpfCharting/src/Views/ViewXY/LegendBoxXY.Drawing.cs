// Written from its callers (the chart's drawing and layout in 011 and 025): what the drawing keeps on the legend box
// between frames (draw data, rectangles, counts, fonts, flags), under the names that code uses.
using System.Collections.Generic;
using System.Drawing;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.SeriesXY;

namespace Arction.Wpf.Charting.Views.ViewXY
{
    public partial class LegendBoxXY
    {
        /// <summary>How the box groups its entries.</summary>
        internal LegendBoxCategorization m_enumCategorization = LegendBoxCategorization.None;

        internal SharedFont vigmg;
        internal bool MayNeedRelayouting;
        internal ObjectMouseState ObjectMouseStateVertical;
    }
}
