// Written from its callers (LightningChart.GetVersion): the revision of this build, the revision number of the
// library assembly's version.
namespace Arction.Wpf.Charting
{
    internal static class BuildInfo
    {
        internal static string Revision
        {
            get { return typeof(BuildInfo).Assembly.GetName().Version.Revision.ToString(); }
        }
    }
}
