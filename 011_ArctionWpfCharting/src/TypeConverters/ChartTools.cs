// Written from its callers (012's AreaSeries CSV load and save, which name the chart tools under this namespace):
// the characters of a CSV separator format, as the chart's own ChartTools gives them.
namespace Arction.Wpf.Charting.TypeConverters
{
    internal static class ChartTools
    {
        internal static void CsvFormatToChars(SeparatorCSV separator, out char valueSeparator, out char decimalSeparator)
        {
            Arction.Wpf.Charting.ChartTools.M(separator, out valueSeparator, out decimalSeparator);
        }
    }
}
