using System;
using System.Drawing;

namespace Arction.WinForms.Charting
{
    /// <summary>
    /// Written for this build from its caller (the bar series): the rectangle the value's bar was drawn in (A),
    /// emptied when the value changes.
    /// </summary>
    public partial struct BarSeriesValue
    {
        [NonSerialized]
        internal RectangleF A;
    }
}
