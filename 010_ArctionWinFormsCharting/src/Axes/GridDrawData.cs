// Written for this build from its callers (the Smith axis's grid drawing and labels): no file of the tree declares
// it.
using Arction.RenderingDefinitions;

namespace Arction.WinForms.Charting.Axes
{
    /// <summary>
    /// One grid line of the Smith chart in unit-circle coordinates: an arc (centre, radius, start and end angle in
    /// degrees), the point where its label goes, and its value.
    /// </summary>
    internal class GridDrawData
    {
        /// <summary>An arc of the grid in unit-circle coordinates (y up).</summary>
        internal class Arc
        {
            internal PointFloat m_centerPC;
            internal double m_offset;
            internal double m_arcStart;
            internal double m_arcEnd;
        }

        /// <summary>The grid's scale: pixels per unit of the unit circle.</summary>
        internal class DrawSize
        {
            internal double m_gridLineLen;
        }

        internal axis_type m_axisType;
        internal Arc m_arc = new Arc();
        internal DrawSize m_gridDrawSize = new DrawSize();

        /// <summary>The custom line this grid line draws (null for the automatic lines).</summary>
        internal GridOptionsSmithExtraLine ExtraLine;

        internal bool m_bVisible = true;

        /// <summary>Normalized value of the line (absolute value / reference value).</summary>
        internal double m_refVal;

        /// <summary>Preset label text (empty: the value is shown).</summary>
        internal string m_imgAxisText;

        /// <summary>Where the label goes (on the outer circle or the real axis), and the direction from the arc's
        /// centre to it.</summary>
        internal PointFloat m_tickPC;
        internal PointFloat m_direction;
    }
}
