namespace Arction.Wpf.Charting
{
    /// <summary>
    /// Node of the chart's object tree (the chart, its views, axes, series and their settings). The work is
    /// done through the internal node interface (025's A.A).
    /// </summary>
    public interface IChartNode
    {
        /// <summary>Device pixels per device-independent unit, horizontally (the XY view scales mouse points by it).</summary>
        float DpiFactorX { get; }

        /// <summary>Device pixels per device-independent unit, vertically.</summary>
        float DpiFactorY { get; }
    }
}
