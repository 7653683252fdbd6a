// Written from its callers (ViewBase): an object holding resources made for the rendering engine, told when the
// engine's options change.
namespace Arction.Wpf.Charting
{
    internal interface IEngineDependentResources
    {
        void RenderingEngineOptionsChanged();
    }
}
