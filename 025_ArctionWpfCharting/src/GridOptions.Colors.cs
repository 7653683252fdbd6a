// Written from its callers (the main control's colour themes and grid drawing): a grid's theme (UI) colour and the
// drawing's names of its colour.
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting
{
    public partial class GridOptions
    {
        /// <summary>Theme colour (WPF) of the grid, set with its colour.</summary>
        internal System.Windows.Media.Color m_colorUI;

        internal ColorRD cjkkl { get { return m_color; } set { m_color = value; } }
        internal System.Drawing.Color m_lineColor { get { return m_color; } set { m_color = value; } }
    }
}
