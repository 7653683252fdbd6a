using Arction.RenderingDefinitions;

namespace Arction.WinForms.Charting.SeriesXY
{
    /// <summary>
    /// A series whose candlestick points take per-point colours, written for this build from the chart's caller:
    /// which colour of the point shape the per-point colours replace.
    /// </summary>
    internal interface ICandlestickPointColoring
    {
        PointColoringTarget PointColoringTarget { get; }
    }
}
