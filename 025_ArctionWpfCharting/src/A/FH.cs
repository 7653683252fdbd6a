// Written from its callers (025's 3D bar grouping, DefineBarGroups): the bars of one index over the bar series.
using System.Collections.Generic;

namespace A
{
    internal class FH
    {
        /// <summary>Dense index of the group.</summary>
        internal double A;

        /// <summary>The bars of the group, in series order.</summary>
        internal List<Arction.Wpf.Charting.BarSeriesValue3D> C = new List<Arction.Wpf.Charting.BarSeriesValue3D>();

        /// <summary>Sum of the absolute bar heights.</summary>
        internal double F;

        /// <summary>Sum of the bar widths.</summary>
        internal double H;
    }
}
