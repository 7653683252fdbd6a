using Arction.WinForms.Charting;
using Arction.WinForms.Charting.OverlayElements;

namespace A
{
    /// <summary>
    /// Written for this build from the chart's use: the academic-licence notice (UNC), an overlay label the chart places and draws
    /// over the frame (MNB, also read as Label). Its text comes from the hidden string table or from the chart.
    /// </summary>
    internal class CJ
    {
        internal OverlayLabel MNB = new OverlayLabel();

        internal CJ(LightningChartUltimate chart)
        {
        }

        internal OverlayLabel Label
        {
            get { return MNB; }
        }
    }
}
