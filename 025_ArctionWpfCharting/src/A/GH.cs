global using TitleLocationInfo = A.GH;
// 011 keeps a saved copy of a title's place in the same class (fxpli).
global using fxpli = A.GH;

// Written from its callers (the chart's title placement; 011 names it TitleLocationInfo): where a view title goes.
using Arction.Wpf.Charting;
using Arction.RenderingDefinitions;

namespace A
{
    internal class GH
    {
        /// <summary>Vertical and horizontal alignment of the title.</summary>
        internal Alignment A = Alignment.Near;
        internal Alignment C = Alignment.Center;

        /// <summary>Position relative to the alignment point.</summary>
        internal Arction.RenderingDefinitions.PointFloat F;

        /// <summary>011's names: the position (rllrb), the horizontal (rllra) and vertical (rllqz) alignment.</summary>
        internal Arction.RenderingDefinitions.PointFloat rllrb { get { return F; } set { F = value; } }
        internal Alignment rllra { get { return C; } set { C = value; } }
        internal Alignment rllqz { get { return A; } set { A = value; } }

        // By reference: the title placement passes them on as ref arguments.
        internal ref Alignment alignmentVert
        {
            get { return ref A; }
        }

        // By reference: the title placement passes them on as ref arguments.
        internal ref Alignment alignmentHoriz
        {
            get { return ref C; }
        }

        // By reference: the title placement sets X and Y one by one.
        internal ref Arction.RenderingDefinitions.PointFloat relativePosition
        {
            get { return ref F; }
        }
    }
}
