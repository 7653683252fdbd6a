// Written from its callers (the chart's band drawing and mouse test in 011 and 025, the automatic label placing):
// the band's drawn rectangles per sweep page under 011's names, and the lists the drawing empties when the axes change.
using System.Collections.Generic;
using System.Drawing;
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting.SeriesXY
{
    public partial class Band
    {
        /// <summary>The band's rectangles drawn on the primary and the secondary sweep page (011's names; 025: WNB, XNB).</summary>
        internal List<RectangleRD> cjkzu = new List<RectangleRD>();
        internal List<RectangleRD> cjkzv = new List<RectangleRD>();

        internal IEnumerable<RectangleRD> m_listZonedRects
        {
            get { return cjkzu; }
        }

        internal IEnumerable<RectangleRD> m_listZonedReversedRects
        {
            get { return cjkzv; }
        }

        /// <summary>The rectangles 025 drew the band with (its primary page).</summary>
        internal List<RectangleF> m_rectangles
        {
            get { return WNB; }
        }

        // The band's outline values and points, and its hit areas, built again after the axes change.
        internal List<double> m_polyLineValues = new List<double>();
        internal List<PointFloat> m_polyLinePoints = new List<PointFloat>();
        internal List<RectangleRD> m_listHitRects = new List<RectangleRD>();
        internal List<PointFloat[]> m_listHitPolygons = new List<PointFloat[]>();
    }
}
