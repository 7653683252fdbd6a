using System.Collections.Generic;

namespace Arction.WinForms.Charting
{
    /// <summary>
    /// The palette's step lists and their update under the names the chart's drawing code uses (written for this
    /// build from those callers): the valid steps, sorted and unique (m_rgRanges, m_aSteps), the visible steps,
    /// sorted from the minimum on (SortedSteps), and the palette's owner node.
    /// </summary>
    public partial class ValueRangePalette
    {
        internal List<PaletteStep> m_rgRanges
        {
            get { return m_listValidSteps; }
        }

        internal List<PaletteStep> m_aSteps
        {
            get { return m_listValidSteps; }
        }

        internal List<PaletteStep> SortedSteps
        {
            get { return m_listVisibleSteps; }
        }

        /// <summary>The node the palette belongs to (its series).</summary>
        internal object m_ownerChartNode
        {
            get { return m_owner; }
        }
    }
}
