// Written from its callers (the chart's rendering loop, before a frame is drawn).
namespace Arction.Wpf.Charting
{
    public class BeforeRenderingEventArgs : ChartEventArgs
    {
        public LightningChart Chart;

        /// <summary>Size of the chart in WPF units.</summary>
        public int Width;
        public int Height;
    }
}
