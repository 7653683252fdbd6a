// Written from its callers: a chart item whose cached drawing data (images, draw data) can be dropped, to be built again
// at the next frame (OverlayElement implements it; the chart calls GEC on its items after a device change).
namespace A
{
    internal interface H
    {
        /// <summary>Releases the cached drawing data.</summary>
        void GEC();
    }
}
