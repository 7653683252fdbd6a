using System.Collections.Generic;
using Arction.WinForms.Charting;

namespace A
{
    /// <summary>
    /// The bars of several bar series that stand at one X location (written for this build from its uses): the
    /// location (A; the groups are sorted by it), the values found there (C) and the group width in pixels (J).
    /// </summary>
    internal class OD
    {
        internal double A;
        internal List<BarSeriesValue> C = new List<BarSeriesValue>();

        /// <summary>Width of the group in pixels (the axes add it to their margins; XY group).</summary>
        internal int J;

        /// <summary>The series of each value in C and the value's index in its series (the layout writes the bars there).</summary>
        internal List<Arction.WinForms.Charting.SeriesXY.BarSeries> Series = new List<Arction.WinForms.Charting.SeriesXY.BarSeries>();
        internal List<int> Indices = new List<int>();
    }
}
