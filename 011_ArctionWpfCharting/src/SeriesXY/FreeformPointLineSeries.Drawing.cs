// Written from its callers (the chart's XY drawing in 011 and 025): what the drawing keeps on the series between
// frames (draw data, vertex buffers, cached indexes, offsets and flags), under the names that code uses.
using System.Collections.Generic;
using System.Drawing;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.Wpf.Charting.Axes;

namespace Arction.Wpf.Charting.SeriesXY
{
    public partial class FreeformPointLineSeries
    {
        internal int cjlcu;
        internal int cjlcy;
        internal int OOB;
        internal int SOB;
        internal int m_iRenderedPointCount;
        internal int cjlcw;
        internal int QOB;

        /// <summary>A change of the points or their looks: the drawing caches are dropped and the change is told.</summary>
        internal void DropAll(uint flags)
        {
            ClearAllCacheOnViewArrange();
            SDC(this, this, flags, "");
        }

        /// <summary>The line style changed: the draw data of both passes is built again (written from SeriesBaseXY's change notice).</summary>
        internal void InvalidateFreeformSeries()
        {
            m_aHasPointsChangedSinceLastDrawdataUpdate[0] = true;
            m_aHasPointsChangedSinceLastDrawdataUpdate[1] = true;
            m_bInvalidateDataCacheDirty = true;
        }
    }
}
