// Written from its callers (the main control's theme colours): the WPF copy of an axis title's colour.
namespace Arction.Wpf.Charting.Titles
{
    public partial class AxisTitle
    {
        internal System.Windows.Media.Color m_colorUI;
    }
}
