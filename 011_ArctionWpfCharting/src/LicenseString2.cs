// LicenseString2 reads one of the chart's hidden strings (a message text), from a table that is not part of the
// source: it returns null.
namespace Arction.Wpf.Charting
{
    internal static class LicenseString2
    {
        internal static string blnChartEx
        {
            get { return null; }
        }
    }
}
