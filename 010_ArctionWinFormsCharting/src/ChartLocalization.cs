namespace Arction.WinForms.Charting
{
    /// <summary>
    /// The chart's table of localized default texts, under the accessor another build's titles use (written for
    /// this build from those callers). The table is not part of the source: Get returns null.
    /// </summary>
    internal static class ChartLocalization
    {
        internal static string Get(string key)
        {
            // The table of localized texts is not part of the source.
            return null;
        }
    }
}
