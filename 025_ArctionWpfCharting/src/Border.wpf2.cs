// Written from its callers (the chart's drawing code): the border's width and colours under the other names the code
// reads them by, over the values the border keeps; the theme helpers' UI colours beside them.
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting
{
    public partial class Border
    {
        internal System.Windows.Media.Color m_color1UI;
        internal System.Windows.Media.Color m_color2UI;

        internal double m_dWidth { get { return m_fWidth; } set { m_fWidth = (float)value; } }
        internal ColorRD cjkkf { get { return m_color1; } set { m_color1 = value; } }
        internal ColorRD cjkkg { get { return m_color2; } set { m_color2 = value; } }
    }
}
