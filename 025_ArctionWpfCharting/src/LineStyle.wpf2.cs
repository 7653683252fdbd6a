// Written from its callers (the chart's drawing code and the element classes): the line style's width, colour and
// joint under the other names the code reads them by; each is the one value the style keeps (m_fWidth, m_color with
// its ARGB copy JBB, the joint effect KBB). m_colorUI is the UI colour the theme helpers keep beside m_color.
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting
{
    public partial class LineStyle
    {
        internal System.Windows.Media.Color m_colorUI;

        internal double m_dWidth
        {
            get { return m_fWidth; }
            set { m_fWidth = (float)value; }
        }

        internal ColorRD cjkkl
        {
            get { return m_color; }
            set
            {
                m_color = value;
                JBB = m_color.ToArgb();
            }
        }

        internal ColorRD m_lineColor
        {
            get { return cjkkl; }
            set { cjkkl = value; }
        }

        internal ColorRD ACol
        {
            get { return cjkkl; }
        }

        /// <summary>The colour as ARGB.</summary>
        internal int cjkkv
        {
            get { return JBB; }
        }

        internal LineJointMitering cjkkw
        {
            get { return KBB; }
            set { KBB = new A.ZB(value); }
        }

        internal LineJointMitering m_enumJointMitering
        {
            get { return cjkkw; }
            set { cjkkw = value; }
        }

        internal LineJointMitering m_clrEnd
        {
            get { return cjkkw; }
            set { cjkkw = value; }
        }

        internal LineJointMitering m_enumThickness
        {
            get { return cjkkw; }
            set { cjkkw = value; }
        }

        internal LineJointMitering m_enumLineCap
        {
            get { return cjkkw; }
            set { cjkkw = value; }
        }

        internal LineJointMitering m_enumPatternLineCaps
        {
            get { return cjkkw; }
            set { cjkkw = value; }
        }
    }
}
