// Written for this build from its callers (the 3D surface mesh series' data insertion; the 3D view base's projection
// and lighting set-up).
namespace Arction.WinForms.Charting
{
    public sealed partial class LightningChartUltimate
    {
        /// <summary>The chart is drawn again with the series' changed data.</summary>
        internal void ScheduleVRequestUpdateAllMembers()
        {
            Invalidate();
        }

        /// <summary>The chart's drawing area in pixels.</summary>
        internal int m_sizeViewScreenWidthScaled
        {
            get { return ClientSize.Width; }
        }

        internal int m_sizeViewScreenHeightScaled
        {
            get { return ClientSize.Height; }
        }

        /// <summary>The chart is being disposed of.</summary>
        internal bool m_bIsDisposing
        {
            get { return Disposing; }
        }

        /// <summary>Taken while a view suspends the chart's rendering (the count of suspensions).</summary>
        internal readonly object m_objRenderingLock = new object();
        internal int m_iRenderingSuspendCount;
    }
}
