namespace Arction.WinForms.Charting
{
    /// <summary>
    /// The arguments of the chart's BeforeRendering event, written for this build from the frame pipeline that
    /// raises it: the chart and its size for the frame about to be drawn.
    /// </summary>
    public class BeforeRenderingEventArgs : ChartEventArgs
    {
        /// <summary>The chart about to draw a frame.</summary>
        public LightningChartUltimate Chart { get; set; }

        /// <summary>The chart's width in pixels.</summary>
        public int Width { get; set; }

        /// <summary>The chart's height in pixels.</summary>
        public int Height { get; set; }
    }
}
