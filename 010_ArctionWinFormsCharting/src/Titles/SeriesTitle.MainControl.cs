// Written for this build from its callers: what the main control's series title placement
// (LightningChartUltimate.26.cs, .46.cs) keeps on a series title: its entry in the automatic placement, its shift
// reference, and whether the user placed it (this build has no custom placement of series titles).
namespace Arction.WinForms.Charting.Titles
{
    public partial class SeriesTitle
    {
        [System.NonSerialized]
        internal AutoPlacedTitle m_autoTitle;

        [System.NonSerialized]
        internal AutoShiftLocalizer.ShiftReference LCB;

        internal bool UsesCustomPlacement
        {
            get { return false; }
        }
    }
}
