// Written from its callers (a node hands itself as the parent when it sets its children's back references after
// copy, clone or load: IntensitySeriesStencil).
namespace Arction.Wpf.Charting
{
    internal interface IParentNode
    {
    }
}
