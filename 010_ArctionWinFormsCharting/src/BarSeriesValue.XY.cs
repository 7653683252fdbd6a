using System;
using System.Drawing;

namespace Arction.WinForms.Charting
{
    /// <summary>
    /// Written for this build from its caller (the bar series): the rectangle the value's bar was drawn in (A),
    /// emptied when the value changes, and its label's font size (C).
    /// </summary>
    public partial struct BarSeriesValue
    {
        [NonSerialized]
        internal RectangleF A;

        /// <summary>The font size the value's label was measured with (the label is measured again when it changes).</summary>
        [NonSerialized]
        internal float C;
    }
}
