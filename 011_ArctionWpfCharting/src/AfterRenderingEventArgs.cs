// Written from its callers (the chart's rendering loop, after a frame is drawn).
namespace Arction.Wpf.Charting
{
    public class AfterRenderingEventArgs : ChartEventArgs
    {
        public LightningChart Chart;
    }
}
