// Written from its callers: 012's stencil area names its owner A (the intensity series stencil).
namespace Arction.Wpf.Charting.Maps
{
    public partial class StencilArea
    {
        internal IChartNode A
        {
            get { return owner; }
        }
    }
}
