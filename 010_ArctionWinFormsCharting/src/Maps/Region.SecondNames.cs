using System.Collections.Generic;
using System.Drawing;
using System.IO;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;

namespace Arction.WinForms.Charting.Maps
{
    /// <summary>
    /// The region's record reader, areas and draw data under the names the map, the XY view and the chart's map
    /// painting use (written for this build from those callers): the draw data of the shape (DQB), of its holes
    /// (BQB, with CQB telling which are cleared out of the stencil) and of its outlines (AQB), and the rectangles of
    /// its drawn parts (FQB) for the mouse test.
    /// </summary>
    public partial class Region
    {
        internal DrawData DQB;
        internal DrawData[] BQB;
        internal bool[] CQB;
        internal DrawData[] AQB;
        internal object YPB;
        internal object ZPB;
        internal List<DrawData> EQB = new List<DrawData>();

        internal RectangleF[] FQB
        {
            get { return m_pDrawRectsFloat; }
            set { m_pDrawRectsFloat = value; }
        }

        /// <summary>The region's areas, each a ring of points in map coordinates.</summary>
        internal List<PointFloat[]> m_fraArea
        {
            get { return m_points; }
        }

        /// <summary>Which rings are left out of the fill (holes).</summary>
        internal bool[] m_VisibleRingsForFillRule
        {
            get { return m_pbDrawRegions; }
        }

        internal override void StreamRead(BinaryReader reader)
        {
            ReadRegion(reader);
        }
    }
}
