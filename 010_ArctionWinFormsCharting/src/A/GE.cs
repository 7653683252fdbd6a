// Written for this build from its callers: a bar series' per-bar draw lists (BarSeries.IDB) under the names the
// series and the main control's bar drawing use for the bar draw data's lists.
using System.Collections.Generic;
using System.Drawing;
using Arction.WinForms.Charting;
using Arction.WinForms.Charting.Internal;
using Arction.WinForms.Charting.SeriesXY;

namespace A
{
    /// <summary>
    /// The bars of one bar series, entry i of each list describing the same bar: rectangles (C), values (F),
    /// fills (H) and the value index of each rectangle (I). K empties the lists, disposing the fills.
    /// </summary>
    internal class GE : BarDrawData
    {
        internal GE(BarSeries series)
            : base(series)
        {
        }

        internal List<RectangleF> C
        {
            get { return Rectangles; }
        }

        internal List<double> F
        {
            get { return Values; }
        }

        internal List<Fill> H
        {
            get { return Fills; }
        }

        internal List<int> I
        {
            get { return Indices; }
        }

        internal void K()
        {
            Clear();
        }
    }
}
