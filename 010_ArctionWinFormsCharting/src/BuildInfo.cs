// Written for this build from its caller (the chart's version information, LightningChartUltimate.ChartInfoAndRender3D.cs): the
// build's revision is stamped by the vendor's build and is not part of the source, so it is empty here.
namespace Arction.WinForms.Charting
{
    internal static class BuildInfo
    {
        internal static readonly string Revision = string.Empty;
    }
}
