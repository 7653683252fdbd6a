// Written for this build from its callers: the flag the grid options set on their polar axis when a grid property
// changes (GridOptions.OnPropertyTreeChange).
namespace Arction.WinForms.Charting.Axes
{
    public partial class AxisPolarBase
    {
        /// <summary>The minor grid's pattern is to be aligned again (set by the axis' grid options on a change).</summary>
        internal bool m_bPatternAlignMinor;
    }
}
