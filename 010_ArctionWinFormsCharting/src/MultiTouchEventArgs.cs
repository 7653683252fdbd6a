namespace Arction.WinForms.Charting
{
    /// <summary>
    /// The arguments of the chart's multi-touch events, written for this build from the touch handling that raises
    /// them: the chart touched.
    /// </summary>
    public class MultiTouchEventArgs : ChartEventArgs
    {
        /// <summary>The chart touched.</summary>
        public LightningChartUltimate Chart { get; set; }
    }
}
