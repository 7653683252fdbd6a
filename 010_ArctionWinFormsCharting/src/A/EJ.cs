using Arction.WinForms.Charting;
using Arction.WinForms.Charting.OverlayElements;

namespace A
{
    /// <summary>
    /// Written for this build from the chart's use: the message notice (a licence message text, set by SNC), an overlay label the chart places and draws
    /// over the frame (MNB, also read as Label). Its text comes from the hidden string table or from the chart.
    /// </summary>
    internal class EJ
    {
        internal OverlayLabel MNB = new OverlayLabel();

        internal EJ()
        {
        }

        internal OverlayLabel Label
        {
            get { return MNB; }
        }
    }
}
