// Written for this build from its callers: what the main control asks of the XY view under the other build's
// names: attaching it to the chart, the map lines' places on screen (ValuesToScreenCoords), and frame steps that
// have nothing to do in this build (LightningChartUltimate.cs, .XYFrame.cs, .ExportMapsTitleAndIntensity.cs).
using Arction.RenderingDefinitions;
using Arction.WinForms.Charting.Axes;

namespace Arction.WinForms.Charting.Views.ViewXY
{
    public partial class ViewXY
    {
        internal void SetLC(LightningChartUltimate chart)
        {
            YEC(chart);
        }

        internal void DoOnCreateMethod()
        {
            // The XY view's constructor made it whole (InitViewBase); SetLC then attaches it to the chart.
        }
    }
}
