// Written for this build from its caller: the chart attaches its options (LightningChartUltimate.cs).
namespace Arction.WinForms.Charting
{
    public partial class ChartOptions
    {
        internal void SetLC(LightningChartUltimate chart)
        {
            YEC(chart);
        }
    }
}
