// Written from its callers (the chart's XY drawing in 011 and 025): what the drawing keeps on the axis between frames
// (draw data, rectangles, indexes, sizes, label formats, flags), under the names that code uses.
using System.Collections.Generic;
using System.Drawing;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using MediaColor = System.Windows.Media.Color;

namespace Arction.Wpf.Charting.Axes
{
    public partial class AxisBase
    {
        internal bool m_bEndPointLabelsVisible;
        internal float m_fThicknessPix;

        /// <summary>The axis' region on screen is to be worked out again (margins adjusted); the X and Y axes free their drawing data.</summary>
        internal virtual void SetSeriesRegionOfInterest()
        {
            // Right empty: the base axis keeps no drawing data (the X and Y axes override this).
        }
    }
}
