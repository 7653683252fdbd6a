// Written from its callers (012's region keeps its textures, index buffers and vertex buffer as engine resources and
// only clears them): an engine resource of a map region.
namespace Arction.Wpf.Charting.Maps
{
    internal class RenderResource
    {
    }
}
