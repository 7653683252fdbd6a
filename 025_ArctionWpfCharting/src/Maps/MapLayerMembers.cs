// Written from its callers (012's map layer takes its map from its owner under 012's name of the owner).
namespace Arction.Wpf.Charting.Maps
{
    public partial class MapLayer
    {
        internal IChartNode A
        {
            get { return Owner; }
        }
    }
}
