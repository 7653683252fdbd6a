using Arction.WinForms.Charting;
using Arction.WinForms.Charting.OverlayElements;

namespace A
{
    /// <summary>
    /// Written for this build from the chart's use: the no-licence notice (TNC), an overlay label the chart places and draws
    /// over the frame (MNB, also read as Label). Its text comes from the hidden string table or from the chart.
    /// </summary>
    internal class DJ
    {
        internal OverlayLabel MNB = new OverlayLabel();

        internal DJ()
        {
        }

        internal OverlayLabel Label
        {
            get { return MNB; }
        }
    }
}
