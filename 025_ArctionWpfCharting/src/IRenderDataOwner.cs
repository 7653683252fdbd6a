// Written from its callers (EventMarkerCommonBase): an object holding draw data made from its settings, told to
// make it again.
namespace Arction.Wpf.Charting
{
    internal interface IRenderDataOwner
    {
        /// <summary>The object's draw data no longer matches its settings.</summary>
        void InvalidateRenderData();
    }
}
