// Written for this build from its callers (View3DBase.GetCoordinatesW, View3D.SeriesListsAndConversions.cs's point solving): the series' axes,
// point count and data breaking switch under the names those lines read them by.
namespace Arction.WinForms.Charting.Series3D
{
    public partial class PointLineSeries3D
    {
        internal Axes.Axis3DBase AxisX
        {
            get { return XAxis; }
        }

        internal Axes.Axis3DBase AxisY
        {
            get { return YAxis; }
        }

        internal Axes.Axis3DBase AxisZ
        {
            get { return ZAxis; }
        }

        /// <summary>The point count of the current points type (m_iPointCount).</summary>
        internal int m_iPointsCount
        {
            get { return m_iPointCount; }
        }

        /// <summary>The line breaks at the data breaking value.</summary>
        internal bool IsDataBreakingEnabled()
        {
            return m_dataBreaking != null && m_dataBreaking.m_bEnabled;
        }

        internal bool GetDataBreakingEnabledEffective()
        {
            return IsDataBreakingEnabled();
        }
    }
}
