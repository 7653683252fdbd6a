// Written for this build from its callers (the 3D view frees and reads these in View3D.2.cs): no other file of the
// tree declares them.
namespace Arction.WinForms.Charting.Series3D
{
    public partial class PointLineSeries3D
    {
        /// <summary>Whether the line breaks at the data breaking value (the options exist and are enabled).</summary>
        internal bool GetDataBreakingEnabledEffective()
        {
            return m_dataBreaking != null && m_dataBreaking.m_bEnabled;
        }
    }
}
