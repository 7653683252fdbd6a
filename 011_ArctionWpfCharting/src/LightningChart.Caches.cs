// Written from its callers (025's frame drawing draws the intensity series of an X axis with the axis alone, and moves
// a map line's cached draw data with the map's offset; 011's rectangle drawing draws a fill's colour or gradient
// turned by an angle; 012's triggering locks the update counter with m_oUpdateLocker).
namespace Arction.Wpf.Charting
{
    public partial class LightningChart
    {
        /// <summary>The intensity series of the axis over its whole range, in the normal view, without a forced rebuild.</summary>
        private void RenderIntensitySeries(Axes.AxisX axisX)
        {
            RenderIntensitySeries(axisX, axisX.m_dMinimum, axisX.m_dMaximum, 0, 0, 0, false);
        }

        /// <summary>Each draw data of a map line moved by the offset (KED one by one).</summary>
        internal void KED(Arction.RenderingEngine.DrawData[] drawDatas, float xOffset, float yOffset)
        {
            foreach (Arction.RenderingEngine.DrawData drawData in drawDatas)
            {
                KED(drawData, xOffset, yOffset);
            }
        }

        /// <summary>The lock of the update counter (m_updateLock), under 012's triggering's name.</summary>
        internal object m_oUpdateLocker
        {
            get { return m_updateLock; }
        }
    }
}
