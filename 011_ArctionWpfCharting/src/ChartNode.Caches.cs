// Written from its callers (IntensitySeriesStencil overrides SetBackReferencesAfterDeserialization and calls the
// base; 012's shadow takes its owner chart with _GetOwner).
namespace Arction.Wpf.Charting
{
    public partial class ChartNode
    {
        /// <summary>Sets the back references of the node's children after copy, clone or load; a plain node has
        /// none. Returns whether render data must be allocated again.</summary>
        internal virtual bool SetBackReferencesAfterDeserialization(IParentNode parent)
        {
            // A plain node has no children to link back.
            return false;
        }

        /// <summary>The chart that owns the node (GetOwnerChart).</summary>
        internal static LightningChart _GetOwner(object node)
        {
            return GetOwnerChart(node);
        }
    }
}
