using System;
using System.Collections.Generic;
using Arction.Wpf.BindableCharting.Axes;
using Arction.Wpf.BindableCharting.EventMarkers;
using Arction.Wpf.BindableCharting.Titles;

namespace Arction.Wpf.BindableCharting.SeriesXY
{
    /// <summary>
    /// Written for this build from its callers (the type is in no part of the tree): the base of the XY series
    /// drawn as a line through their points, with a title and event markers.
    /// </summary>
    [Serializable]
    public abstract class PointLineSeriesBase : SeriesBaseXY
    {
        internal LineStyle m_lineStyle;
        internal SeriesTitle m_title;
        internal IList<SeriesEventMarker> m_listSeriesEventMarkers = new List<SeriesEventMarker>();

        /// <summary>
        /// How many event markers the series had when the frame began.
        /// </summary>
        [NonSerialized]
        internal int EventMarkerCount;

        protected PointLineSeriesBase()
        {
            m_lineStyle = new LineStyle(this);
            m_title = new SeriesTitle(this);
        }

        /// <summary>
        /// How many points the series holds.
        /// </summary>
        internal abstract int DJB { get; }

        /// <summary>
        /// The X value of point index (event markers and cursors walk the points through it).
        /// </summary>
        internal abstract double UGC(int index);

        /// <summary>
        /// The Y value of point index.
        /// </summary>
        internal abstract double YValue(int index);

        /// <summary>
        /// Whether the series' X axis is cyclic (its points wrap around in sweeping pages).
        /// </summary>
        internal bool MMB
        {
            get { return MB != null && MB.m_enumScrollMode == XAxisScrollMode.Sweeping; }
        }
    }
}
