// Written from its callers (025's frame drawing draws the intensity series of an X axis with the axis alone, and moves
// a map line's cached draw data with the map's offset; 012's triggering locks the update counter with m_oUpdateLocker;
// 025's map drawing pans a list item that may be a draw data or a list of them).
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

        /// <summary>An item of a map's draw data list panned by the offset: a draw data, or a list of them.</summary>
        private void PanDrawData(object vertices, float offsetX, float offsetY)
        {
            Arction.RenderingEngine.DrawData drawData = vertices as Arction.RenderingEngine.DrawData;
            if (drawData != null)
            {
                PanDrawData(drawData, offsetX, offsetY);
            }
            else if (vertices is object[])
            {
                PanDrawData((object[])vertices, offsetX, offsetY);
            }
        }
    }
}
