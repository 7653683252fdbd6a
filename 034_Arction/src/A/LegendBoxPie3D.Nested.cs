/*
 * Specialises the XH layout for a 3D pie legend box, setting three inherited members to 1.
 */
namespace A
{
    internal class LegendBoxPie3DLayout : XH
    {
        #region LegendBoxPie3DLayout
        public LegendBoxPie3DLayout(Arction.Wpf.SemibindableCharting.Views.ViewPie3D.LegendBoxPie3D legendBox, Arction.Wpf.SemibindableCharting.LightningChartUltimate.GD chartData, float dpiScaling)
            : base(legendBox, chartData, dpiScaling)
        {
            // These run after the base constructor, so their values win.
            L = 1;
            J = 1;
            M = 1;
        }
        #endregion
    }
}
