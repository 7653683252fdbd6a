namespace Arction.WinForms.Charting
{
    /// <summary>
    /// The arguments of the chart's AfterRendering event, written for this build from the frame pipeline that
    /// raises it: the chart that drew the frame.
    /// </summary>
    public class AfterRenderingEventArgs : ChartEventArgs
    {
        /// <summary>The chart that drew the frame.</summary>
        public LightningChartUltimate Chart { get; set; }
    }
}
