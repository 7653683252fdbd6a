namespace Arction.WinForms.Charting
{
    /// <summary>
    /// An item whose draw data is made from its properties (written for this build from AnnotationBase, which
    /// implements it): InvalidateRenderData has the draw data made again.
    /// </summary>
    internal interface IRenderablePropertyItem
    {
        void InvalidateRenderData();
    }
}
