// Written for this build from its caller: a chart joins (T) and leaves (U) its chart manager when its ChartManager
// property is set (LightningChartUltimate.TouchAndCapture.cs).
namespace Arction.WinForms.Charting.ChartManager
{
    public sealed partial class ChartManager
    {
        internal void T(LightningChartUltimate chart)
        {
            Internal_AddChart(chart);
        }

        internal void U(LightningChartUltimate chart)
        {
            Internal_RemoveChart(chart);
        }
    }
}
