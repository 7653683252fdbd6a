// Written from its callers (IntensitySeriesStencil overrides this and calls the base).
namespace Arction.Wpf.Charting
{
    public partial class ChartNode
    {
        /// <summary>Sets the back references of the node's children after copy, clone or load; a plain node has
        /// none. Returns whether render data must be allocated again.</summary>
        internal virtual bool SetBackReferencesAfterDeserialization(IParentNode parent)
        {
            return false;
        }
    }
}
