// Written for this build from its callers (the chart's title layout): the series title as the automatic placement
// keeps it (m_autoTitle) and its locked place reference (LCB); the polygon title's outline font (KCB).
using System;
using System.Drawing;

namespace Arction.WinForms.Charting.Titles
{
    public partial class SeriesTitle
    {
        [NonSerialized]
        internal AutoPlacedTitle m_autoTitle;

        [NonSerialized]
        internal AutoShiftLocalizer.ShiftReference LCB;

        /// <summary>The title's measured rectangle (emptied so that the layout measures it again).</summary>
        [NonSerialized]
        internal RectangleF XT;
    }

    public partial class PolygonSeriesTitle
    {
        /// <summary>The font the title is drawn with (the chart scales the title font for the polygon).</summary>
        [NonSerialized]
        internal Font KCB;
    }
}
