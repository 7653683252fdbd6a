// Written from its callers (SeriesEventMarker): a message text of the chart's resources by its name, the name
// itself when the resources have none.
namespace Arction.Wpf.Charting
{
    internal static class Localizer
    {
        internal static string GetStringByCode(string code)
        {
            return Properties.Resources.ResourceManager.GetString(code) ?? code;
        }
    }
}
