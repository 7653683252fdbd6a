// Written from its callers (the label locator): the series' points on the screen over a range of its X axis, and the
// width its points are drawn with.
using System.Collections.Generic;

namespace Arction.Wpf.Charting.SeriesXY
{
    public partial class PointLineSeriesBase
    {
        /// <summary>Width of the point shapes (0 without points shown).</summary>
        internal float m_fPointRenderWidth
        {
            get { return m_bPointsVisible && m_pointStyle != null ? m_pointStyle.m_fWidth : 0; }
        }

        /// <summary>
        /// The screen points of the data in min..max (the series' CPB), as one part; indices: none (null without
        /// points).
        /// </summary>
        internal List<PointFloat[]> GetScreenPoints(double min, double max, int width, int marginLeft, int marginRight, int viewIndex,
            double startX, int pointsBefore, double pointWidth, bool unused1, out List<int[]> indices, bool unused2)
        {
            indices = null;
            PointFloat[] points = CPB(min, max, width, marginLeft, marginRight, viewIndex, startX, pointsBefore, pointWidth / 2);
            if (points == null)
                return null;
            return new List<PointFloat[]> { points };
        }
    }
}
