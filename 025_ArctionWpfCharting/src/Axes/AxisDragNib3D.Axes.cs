// Written from the callers: the theme calls keep a WPF copy of the nib colour (m_colorUI).
namespace Arction.Wpf.Charting.Axes
{
    public partial class AxisDragNib3D
    {
        internal System.Windows.Media.Color m_colorUI;
    }
}
