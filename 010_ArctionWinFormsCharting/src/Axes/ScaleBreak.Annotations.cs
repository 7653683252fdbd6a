// Written for this build from its callers (the XY annotations and the chart's cursor drawing): whether the break is
// in effect for the axis range, so that values inside it are not shown.
namespace Arction.WinForms.Charting.Axes
{
    public partial class ScaleBreak
    {
    }
}
