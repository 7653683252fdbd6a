// Written from its callers (the chart's drawing code and the element classes): the line style's width, colour and
// joint under the other names the code reads them by; each is the one value the style keeps (m_fWidth, m_color with
// its ARGB copy JBB, the joint effect KBB). m_colorUI is the UI colour the theme helpers keep beside m_color.
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting
{
    public partial class LineStyle
    {
    }
}
