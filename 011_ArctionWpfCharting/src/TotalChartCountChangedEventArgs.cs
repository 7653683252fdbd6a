// Written from its callers (the chart's constructor and disposal, when the number of charts changes).
namespace Arction.Wpf.Charting
{
    public class TotalChartCountChangedEventArgs : ChartEventArgs
    {
        /// <summary>The number of charts that exist.</summary>
        public int Count;
    }
}
