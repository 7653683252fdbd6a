// Written from its callers (the XY view's and the chart's cache release, which pass whether everything goes): the
// node drops what it caches for drawing.
namespace Arction.Wpf.Charting
{
    public partial class ChartNode
    {
        // The dispose-flag spelling the XY view and the chart use on markers and series; the node drops its cache.
        internal void GEC(bool disposeAll)
        {
            GEC();
        }

        // A node's DPI factors are its chart's; the system's while it belongs to none.
        float IChartNode.DpiFactorX
        {
            get { return B != null ? ((IChartNode)B).DpiFactorX : DpiHelper.DpiXFactor; }
        }

        float IChartNode.DpiFactorY
        {
            get { return B != null ? ((IChartNode)B).DpiFactorY : DpiHelper.DpiYFactor; }
        }
    }
}
