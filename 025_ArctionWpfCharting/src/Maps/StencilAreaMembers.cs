// Written from its callers: 012's stencil area names its owner A (the intensity series stencil); the chart's
// stencil drawing (011's and 025's) reads its built geometry (PGB) and closed flags (QGB) under other names, and the
// intensity series stencil relinks and releases it.
using System.Collections.Generic;
using A;
using Arction.Wpf.Charting.SeriesXY;

namespace Arction.Wpf.Charting.Maps
{
    public partial class StencilArea
    {
        internal IChartNode A
        {
            get { return owner; }
        }

        internal List<XI[]> m_listRingDrawData
        {
            get { return PGB; }
        }

        internal List<XI[]> m_listDrawData
        {
            get { return PGB; }
        }

        internal List<bool[]> m_listRingSigns
        {
            get { return QGB; }
        }

        internal List<bool[]> m_listDrawIgnore
        {
            get { return QGB; }
        }

        /// <summary>Links the area to its stencil again (after reading back); true when the owner changed.</summary>
        internal bool SetBackReferencesAfterDeserialization(IntensitySeriesStencil stencil)
        {
            return SetSubNodeOwners(stencil);
        }

        /// <summary>Drops the built geometry; it is built again on the next frame.</summary>
        internal void UnallocateDrawYasBufferData()
        {
            JFD();
        }
    }
}
