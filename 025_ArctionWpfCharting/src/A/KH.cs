// Written from its callers (the chart's bar layout and the axes' margin measuring): one group of bars at a location:
// the location (A), the values (B) and series (C) of its bars and the group's total width in pixels (G).
using System.Collections.Generic;
using Arction.Wpf.Charting;
using Arction.Wpf.Charting.SeriesXY;

namespace A
{
    internal class KH
    {
        internal double A;
        internal List<BarSeriesValue> B = new List<BarSeriesValue>();
        internal List<BarSeries> C = new List<BarSeries>();
        internal int G;

        // The X axis' measuring names the width and the bars so.
        internal int TotalWidth
        {
            get { return G; }
        }

        internal List<BarSeriesValue> Bars
        {
            get { return B; }
        }
    }
}
