// Written from its callers (025's GDI frame set-up): where the GDI engine draws for each rendering source.
namespace Arction.Wpf.Charting
{
    public sealed partial class LightningChart
    {
        /// <summary>
        /// The GDI engine's destination for a rendering source: off-screen rendering draws to the engine's own
        /// surface (TM), the screen and the GDI painter to the chart (LC).
        /// </summary>
        private static Arction.RenderingEngineGDI.RenderDestination GdiDestinationOf(RenderingSource destination)
        {
            return destination == RenderingSource.Offline ? Arction.RenderingEngineGDI.RenderDestination.TM : Arction.RenderingEngineGDI.RenderDestination.LC;
        }
    }
}
