// Written from its callers (025's stock series drawing keeps a third list of draw data groups per row beside XRB and
// YRB; ChartNode's WRB() is 012's change notice of other nodes, which this list hides on the stock series).
using System.Collections.Generic;

namespace Arction.Wpf.Charting.SeriesXY
{
    public partial class StockSeries
    {
        internal new List<DrawDataGroup> WRB = new List<DrawDataGroup>();
    }
}
