// Written from its callers (012's surface and intensity series read the palette's steps sorted by value (BJB) after
// asking it to sort them (SHD)).
using System;
using System.Collections.Generic;

namespace Arction.Wpf.Charting
{
    public partial class ValueRangePalette
    {
        [NonSerialized]
        private List<PaletteStep> m_sortedStepsCache;

        /// <summary>The steps sorted by their MaxValue, as sorted by the latest SHD (sorted now when SHD was not called).</summary>
        internal List<PaletteStep> BJB
        {
            get
            {
                if (m_sortedStepsCache == null)
                    SHD();
                return m_sortedStepsCache;
            }
        }

        /// <summary>Sorts the steps by their MaxValue for BJB.</summary>
        internal void SHD()
        {
            m_sortedStepsCache = m_listSortedSteps;
        }
    }
}
