// Written for this build from their callers (the XY view's mouse code): its zoom and pan states under its names.
namespace Arction.WinForms.Charting
{
    /// <summary>The XY view's zoom and pan states (View2D.YE) under the names its mouse code uses.</summary>
    internal static class ZoomPanStateXY
    {
        internal const Arction.WinForms.Charting.Views.View2D.YE Panning = Arction.WinForms.Charting.Views.View2D.YE.K;
    }

    internal static class ZoomPanStates
    {
        internal const Arction.WinForms.Charting.Views.View2D.YE None = Arction.WinForms.Charting.Views.View2D.YE.A;
        internal const Arction.WinForms.Charting.Views.View2D.YE RectangleZooming = Arction.WinForms.Charting.Views.View2D.YE.F;
        internal const Arction.WinForms.Charting.Views.View2D.YE Zoom = Arction.WinForms.Charting.Views.View2D.YE.F;
        internal const Arction.WinForms.Charting.Views.View2D.YE Pan = Arction.WinForms.Charting.Views.View2D.YE.K;
    }
}
