using System.Collections.Generic;
using Arction.WinForms.Charting;

namespace A
{
    /// <summary>
    /// The bars of several bar series that stand at one X location (written for this build from its uses): the
    /// location (A; the groups are sorted by it) and the values found there (C).
    /// </summary>
    internal class OD
    {
        internal double A;
        internal List<BarSeriesValue> C = new List<BarSeriesValue>();
    }
}
