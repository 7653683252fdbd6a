// Written for this build from its callers: the pie legend box's layout record (ViewPie3D.EPD).
using Arction.WinForms.Charting;
using Arction.WinForms.Charting.Views.ViewPie3D;

namespace A
{
    /// <summary>Pie legend layout: the base record, starting as one row and one column.</summary>
    internal class AE : XD
    {
        internal AE(LegendBoxPie3D legendBox, LightningChartUltimate.CC measureText, float scale)
            : base(legendBox, measureText, scale)
        {
            J = 1;
            L = 1;
        }
    }
}
