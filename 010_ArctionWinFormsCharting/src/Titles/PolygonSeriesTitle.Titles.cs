// Written for this build from its callers (the chart's polygon title drawing and placement): the outline font the
// title is drawn with, and whether the user placed the title (no automatic placement).
namespace Arction.WinForms.Charting.Titles
{
    public partial class PolygonSeriesTitle
    {
        internal System.Drawing.Font KCB
        {
            get { return m_fontStateful; }
            set { m_fontStateful = value; }
        }

        internal bool UsesCustomPlacement
        {
            get { return !m_bAutoPlacement; }
        }
    }
}
