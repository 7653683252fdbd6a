// Written for this build from its callers: the flag the grid options set on their polar axis when a grid property
// changes (GridOptions.OnPropertyTreeChange), and the one the polar axis clears when its tick and label draw data are
// made (AxisPolar).
namespace Arction.WinForms.Charting.Axes
{
    public partial class AxisPolarBase
    {
        /// <summary>The minor grid's pattern is to be aligned again (set by the axis' grid options on a change).</summary>
        internal bool m_bPatternAlignMinor;

        /// <summary>The amplitude scale's ticks and labels are to be made again (cleared when they are made).</summary>
        internal bool RebuildAmplitudeScaleNibs;
    }
}
