// Written from its callers (025's cursor tracking, LightningChartUltimate.CursorTrackingAndHitOrder): the series' points under the names
// that code uses.
namespace Arction.Wpf.Charting.SeriesXY
{
    public partial class PointLineSeries
    {
        // The points under 025's cursor tracking names.
        internal SeriesPoint[] m_points
        {
            get { return m_aPoints; }
        }

        internal SeriesErrorPoint[] m_pointsWithErrors
        {
            get { return m_aPointsWithErrors; }
        }
    }
}
