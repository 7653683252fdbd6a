// Written from its callers (LightningChart.DefineBarGroups groups the 3D bar values; 012's BarSeries3D places its bars
// from the groups): one group of 3D bars at an index or an X value.
using System.Collections.Generic;
using Arction.Wpf.Charting;

namespace A
{
    internal class FH
    {
        /// <summary>The group's index (indexed groupings) or X value (groupings by X value).</summary>
        internal double A;

        /// <summary>Sum of the absolute heights (Y) of the group's values.</summary>
        internal double F;

        /// <summary>The group's values, in series order.</summary>
        internal List<BarSeriesValue3D> C = new List<BarSeriesValue3D>();

        /// <summary>Sum of the bar widths of the group's values.</summary>
        internal double H;
    }
}
