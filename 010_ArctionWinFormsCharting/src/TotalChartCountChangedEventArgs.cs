namespace Arction.WinForms.Charting
{
    /// <summary>
    /// The arguments of the chart's static TotalChartCountChanged event, written for this build from its raiser:
    /// the number of charts alive.
    /// </summary>
    public class TotalChartCountChangedEventArgs : ChartEventArgs
    {
        /// <summary>The number of charts alive.</summary>
        public int Count { get; set; }
    }
}
