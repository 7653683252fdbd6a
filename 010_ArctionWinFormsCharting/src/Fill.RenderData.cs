namespace Arction.WinForms.Charting
{
    /// <summary>
    /// Dropping what the fill cached for drawing, under the names the scroll bars, legend boxes, annotations and overlay
    /// elements call (written for this build from those callers): all of them let the next frame make it again.
    /// </summary>
    public partial class Fill
    {
        internal void ReleaseResources()
        {
            DisposeThemeCachedResult();
        }

        internal void InvalidateRenderData()
        {
            DisposeThemeCachedResult();
        }

        internal void DestroyStateObjects()
        {
            DisposeThemeCachedResult();
        }

        internal void ClearFill()
        {
            DisposeThemeCachedResult();
        }
    }
}
