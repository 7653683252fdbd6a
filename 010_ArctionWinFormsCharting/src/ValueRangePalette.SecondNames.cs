using System.Collections.Generic;

namespace Arction.WinForms.Charting
{
    /// <summary>
    /// The palette's step lists and their update under the names the chart's drawing code uses (written for this
    /// build from those callers): the valid steps, sorted and unique (m_rgRanges, m_aSteps), the visible steps,
    /// sorted from the minimum on (SortedSteps,
    /// m_listSortedSteps, PJB), and their update.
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

        /// <summary>The step lists made again from the steps, under the names the main control's palette drawing
        /// uses.</summary>
        internal void UpdateAll()
        {
            UpdateValidSteps();
        }

        internal void UpdateSortedSteps()
        {
            UpdateValidSteps();
        }

        internal void RebuildStepArray()
        {
            UpdateValidSteps();
        }

        /// <summary>The node the palette belongs to (its series).</summary>
        internal object m_ownerChartNode
        {
            get { return m_owner; }
        }

        internal List<PaletteStep> m_listSortedSteps
        {
            get { return m_listVisibleSteps; }
        }

        internal List<PaletteStep> PJB
        {
            get { return m_listVisibleSteps; }
        }

        /// <summary>Makes the step lists again from the steps (UpdateValidSteps, RFD).</summary>
        internal void UYC() { UpdateValidSteps(); }
        internal void RefreshSortedSteps() { UpdateValidSteps(); }
        /// <summary>The chart makes the gradient texture from the steps; the steps are made ready for it.</summary>
        internal void CreateGradientTexture() { UpdateValidSteps(); }

    }
}
