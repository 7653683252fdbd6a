// Written from its caller (the chart's timer tick): render options changed while the device was busy are applied
// on the next tick.
namespace Arction.Wpf.Charting.Views
{
    public partial class RenderOptionsCommon
    {
        /// <summary>Applies options not yet set to the chart's device; true when something changed.</summary>
        internal bool OnTimerTick(LightningChart chart)
        {
            if (m_bRenderOptionsAlreadySetToDevice || chart == null || chart.m_rd == null)
                return false;
            return TDC(chart);
        }
    }

}
