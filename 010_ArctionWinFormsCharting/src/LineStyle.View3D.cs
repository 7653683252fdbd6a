// Written for this build from its callers (the waterfall series hands the wireframe's line optimization to the
// rendering engine; the polar series read the colour as ARGB).
using Arction.RenderingDefinitions;

namespace Arction.WinForms.Charting
{
    public partial class LineStyle
    {
        /// <summary>How the engine optimizes the line's drawing.</summary>
        internal LineOptimization m_enumLineOptimization = LineOptimization.Normal;

        /// <summary>The line's colour as ARGB (the polar series' default point colour).</summary>
        internal int ColorArgb
        {
            get { return m_color.ToArgb(); }
        }
    }
}
