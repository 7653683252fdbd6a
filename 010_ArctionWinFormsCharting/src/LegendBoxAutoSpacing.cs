using Arction.WinForms.Charting.Views.ViewXY;

namespace Arction.WinForms.Charting
{
    /// <summary>
    /// The space the XY view's legend boxes take when the view spaces them automatically (the chart's AK), written
    /// for this build from its callers: the margins the boxes need on each side of the graph (FB top, HB bottom, IB
    /// left, GB right) and above and below each Y axis (JB, KB, one entry per Y axis). MB works them out for a
    /// frame, OB asks for them again. No box is measured here: every space is 0, so the view lays out its graph as
    /// without legend boxes.
    /// </summary>
    internal class LegendBoxAutoSpacing
    {
        internal float FB;
        internal float HB;
        internal float IB;
        internal float GB;
        internal float[] JB;
        internal float[] KB;

        internal void MB(ViewXY view, LightningChartUltimate.CC measureText, int chartWidth, int chartHeight, int padding, float scale)
        {
            int count = view != null && view.m_listYAxes != null ? view.m_listYAxes.Count : 0;
            FB = HB = IB = GB = 0;
            JB = new float[count];
            KB = new float[count];
        }

        internal void OB()
        {
            // The per-axis spaces of the last layout are dropped; MB makes them again.
            JB = null;
            KB = null;
        }
    }
}
