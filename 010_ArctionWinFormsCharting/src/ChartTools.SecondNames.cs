namespace Arction.WinForms.Charting
{
    /// <summary>
    /// The tools above under the names the chart's exception and message records call them by (written for this
    /// build from those callers).
    /// </summary>
    public partial class ChartTools
    {
        internal static ExceptionInfo JB(ExceptionInfo exceptionInfo, GatherDataOptions options, LightningChartUltimate chart)
        {
            return GatherInternalData(exceptionInfo, options, chart);
        }

        internal static string KB(string heading, object dataClass)
        {
            return GatherClassInfo(heading, dataClass);
        }
    }
}
