using System.Collections.Generic;
using Arction.WinForms.Charting;

namespace A
{
    /// <summary>
    /// The bars of several bar series that stand at one X location (written for this build from its uses): the
    /// location (A; the groups are sorted by it), the values found there (C) with their indexes in their series and
    /// their series, the group width in pixels (J), the sum of the values' distances from their base levels and
    /// the group's centre on the screen (the chart's bar layout).
    /// </summary>
    internal class OD
    {
        internal double A;
        internal List<BarSeriesValue> C = new List<BarSeriesValue>();
        internal List<int> ValueIndexes = new List<int>();
        internal List<Arction.WinForms.Charting.SeriesXY.BarSeries> Series = new List<Arction.WinForms.Charting.SeriesXY.BarSeries>();

        /// <summary>Width of the group in pixels (the axes add it to their margins; XY group).</summary>
        internal int J;

        internal double ValueSum;
        internal int Coordinate;
    }
}
