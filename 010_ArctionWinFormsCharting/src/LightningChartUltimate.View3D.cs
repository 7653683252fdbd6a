// Written for this build from its callers (the 3D surface mesh series' data insertion).
namespace Arction.WinForms.Charting
{
    public sealed partial class LightningChartUltimate
    {
        /// <summary>The chart is drawn again with the series' changed data.</summary>
        internal void ScheduleVRequestUpdateAllMembers()
        {
            Invalidate();
        }
    }
}
