using Arction.WinForms.Charting.Views.ViewXY;

namespace Arction.WinForms.Charting
{
    /// <summary>
    /// The space the XY view's legend boxes take when the view spaces them automatically (the chart's AK), written
    /// for this build from its callers: the margins the boxes need on each side of the graph (FB top, HB bottom, IB
    /// left, GB right) and above and below each Y axis segment (JB, KB). MB has the XY legend layout
    /// (A.LegendBoxLayoutXY) measure and place the boxes for a frame (their layout records, QS, which the legend
    /// drawing reads) and takes its spaces; OB asks for them again.
    /// </summary>
    internal class LegendBoxAutoSpacing
    {
        internal float FB;
        internal float HB;
        internal float IB;
        internal float GB;
        internal float[] JB;
        internal float[] KB;
        private readonly global::A.LegendBoxLayoutXY m_layout = new global::A.LegendBoxLayoutXY();

        internal void MB(ViewXY view, LightningChartUltimate.CC measureText, int chartWidth, int chartHeight, int padding, float scale)
        {
            if (view == null)
                return;
            m_layout.MB(view, measureText, chartWidth, chartHeight, padding, scale);
            FB = m_layout.m_LayeredTopAbsMaxHeight;
            HB = m_layout.m_LayeredBottomAbsMaxHeight;
            IB = m_layout.m_LayeredLeftAbsMaxWidth;
            GB = m_layout.m_LayeredRightAbsMaxWidth;
            JB = m_layout.JB;
            KB = m_layout.KB;
        }

        internal void OB()
        {
            // No per-axis spaces: the view's segment layout waits for MB to work them out again.
            JB = null;
            KB = null;
        }
    }
}
