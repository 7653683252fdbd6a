// Written from its callers (011's legend box layout and drawing): the series a legend box lists.
using System.Collections.Generic;
using Arction.Wpf.Charting.SeriesXY;

namespace Arction.Wpf.Charting
{
    internal partial class fxplq
    {
        /// <summary>Series listed in the box and intensity series whose value scales it shows.</summary>
        internal List<SeriesBaseXY> esaqa;
        internal List<SeriesBaseXY> esaqb;
    }
}
