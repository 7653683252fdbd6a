// Written from its callers (the XY view's and the chart's cache release, which pass whether everything goes): the
// node drops what it caches for drawing.
namespace Arction.Wpf.Charting
{
    public partial class ChartNode
    {
        internal void GEC(bool disposeAll)
        {
            GEC();
        }
    }
}
