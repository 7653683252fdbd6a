// Written from its callers (012's freeform point line series frees its line sprite in its finalizer and empties its
// line caches of the primary and secondary sweep page when its data changes).
using System;
using System.Collections.Generic;

namespace Arction.Wpf.Charting.SeriesXY
{
    public partial class FreeformPointLineSeries
    {
        /// <summary>The Direct3D line sprite; nothing creates it without the device.</summary>
        [NonSerialized]
        internal IDisposable m_pLineSprite;

        /// <summary>Screen line pieces per sweep page, of the analog and the digital drawing.</summary>
        [NonSerialized]
        internal List<PointFloat[]> m_analogLineCachePrimary = new List<PointFloat[]>();
        [NonSerialized]
        internal List<PointFloat[]> m_analogLineCacheSecondary = new List<PointFloat[]>();
        [NonSerialized]
        internal List<PointFloat[]> m_digitalLineCachePrimary = new List<PointFloat[]>();
        [NonSerialized]
        internal List<PointFloat[]> m_digitalLineCacheSecondary = new List<PointFloat[]>();
    }
}
