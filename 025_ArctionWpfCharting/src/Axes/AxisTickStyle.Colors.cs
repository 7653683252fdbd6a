// Written from its callers (the main control's colour themes and tick drawing): a tick style's theme (UI) colour and
// the drawing's name of its colour.
namespace Arction.Wpf.Charting.Axes
{
    public partial class AxisTickStyle
    {
        /// <summary>Theme colour (WPF) of the ticks, set with their colour.</summary>
        internal System.Windows.Media.Color m_colorUI;

        internal System.Drawing.Color m_lineColor { get { return m_color; } set { m_color = value; } }
    }
}
