// Written from the node interface it implements (IChartNode's DPI factors): a tile cache writer belongs to no chart,
// so it gives the system's factors.
namespace Arction.Wpf.Charting.Maps
{
    public partial class TileCacheWriter
    {
        float IChartNode.DpiFactorX
        {
            get { return DpiHelper.DpiXFactor; }
        }

        float IChartNode.DpiFactorY
        {
            get { return DpiHelper.DpiYFactor; }
        }
    }
}
