// Written from the callers: the main control's nib drawings name the nib colour as ColorRD (m_fill, cjkkl,
// m_lineColor), and the theme calls keep a WPF copy of it (m_colorUI).
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting.Axes
{
    public partial class AxisDragNib
    {
        internal System.Windows.Media.Color m_colorUI;

        internal ColorRD m_fill => m_color;
        internal ColorRD cjkkl => m_color;
        internal ColorRD m_lineColor => m_color;
    }
}
