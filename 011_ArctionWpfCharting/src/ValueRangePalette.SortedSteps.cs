// Written from its callers (the main control's palette preparation for intensity, surface and polar series): the
// sorted steps the chart prepares from a palette before drawing, under the names 011 and 025 read them by, and the
// rebuild step and the step list's subscription under each half's name.
using System.Collections.Generic;

namespace Arction.Wpf.Charting
{
    public partial class ValueRangePalette
    {
        /// <summary>The steps as last prepared by SHD (null until prepared); the chart rebuilds them when their count differs from the steps'.</summary>
        internal List<PaletteStep> colorList { get { return m_sortedStepsCache; } }
        internal List<PaletteStep> listStepsData { get { return m_sortedStepsCache; } }
        internal List<PaletteStep> m_listPoints { get { return m_sortedStepsCache; } }
        internal List<PaletteStep> m_lookup { get { return m_sortedStepsCache; } }

        /// <summary>Prepares the sorted steps again (the halves' names for SHD).</summary>
        internal void CalculateColors() { SHD(); }
        internal void GenerateValueRangeSteps() { SHD(); }
        internal void RebuildPaletteLookup() { SHD(); }
        internal void ResolvePaletteDataStructures() { SHD(); }
        internal void SortSteps() { SHD(); }
        internal void UpdateNoEvent() { SHD(); }
        internal void UpdateStepsInternal() { SHD(); }
        internal void onUpdatePaletteColors() { SHD(); }
        internal void CalcMinMax() { SHD(); }

        /// <summary>Follows changes of the steps list again (after RemoveSubscription and a new list).</summary>
        internal void AddSubscription()
        {
            if (m_listSteps != null)
                m_listSteps.SetSubNodeOwners(this);
        }

        internal void InitEventSubscription() { AddSubscription(); }
    }
}
