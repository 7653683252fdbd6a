// Written from its callers (the chart's title and label drawing, 011's and 025's): the border's width and two colours
// under the names the drawing reads them by, the pairs of names it passes the colours by (each call hands the first
// colour, then the second), and the theme helpers' UI colours beside them.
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

        internal ColorRD m_colorLeftTop { get { return m_color1; } set { m_color1 = value; } }
        internal ColorRD m_colorRightBottom { get { return m_color2; } set { m_color2 = value; } }
        internal ColorRD m_colorRectangle { get { return m_color1; } set { m_color1 = value; } }
        internal ColorRD m_colorSideBottom { get { return m_color2; } set { m_color2 = value; } }
        internal ColorRD m_border { get { return m_color1; } set { m_color1 = value; } }
        internal ColorRD m_color { get { return m_color2; } set { m_color2 = value; } }
        internal ColorRD m_fill { get { return m_color1; } set { m_color1 = value; } }
        internal ColorRD m_outlineFill { get { return m_color2; } set { m_color2 = value; } }
        internal ColorRD m_fillStyle { get { return m_color1; } set { m_color1 = value; } }
        internal ColorRD m_glow { get { return m_color2; } set { m_color2 = value; } }
        internal ColorRD Pen { get { return m_color1; } set { m_color1 = value; } }
        internal ColorRD Pen2 { get { return m_color2; } set { m_color2 = value; } }
        internal ColorRD m_strokeColor { get { return m_color1; } set { m_color1 = value; } }
        internal ColorRD m_fillColor { get { return m_color2; } set { m_color2 = value; } }
        internal ColorRD m_gpuColor { get { return m_color1; } set { m_color1 = value; } }
        internal ColorRD m_gpuColorInner { get { return m_color2; } set { m_color2 = value; } }
        internal ColorRD ActualRoundShape { get { return m_color1; } set { m_color1 = value; } }
        internal ColorRD m_colorStroke { get { return m_color2; } set { m_color2 = value; } }
    }
}
