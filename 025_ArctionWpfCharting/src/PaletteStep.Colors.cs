// Written from its callers (the main control's colour themes and palette drawing): a palette step's theme colour and
// the drawing's names of its colour.
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting
{
    public partial class PaletteStep
    {
        /// <summary>Theme colour (WPF) of the step, set with its colour.</summary>
        internal System.Windows.Media.Color m_colorUI;

        internal ColorRD m_drawColor { get { return m_color; } set { m_color = value; } }
        internal ColorRD m_fill { get { return m_color; } set { m_color = value; } }
    }
}
