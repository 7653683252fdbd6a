// Written from its callers (012's AreaSeries CSV load and save): the characters of a CSV separator format under
// 012's name.
namespace Arction.Wpf.Charting
{
    internal static partial class ChartTools
    {
        internal static void CsvFormatToChars(SeparatorCSV separator, out char valueSeparator, out char decimalSeparator)
        {
            M(separator, out valueSeparator, out decimalSeparator);
        }
    }
}
