// Written from its callers (the chart's drawing in 011 and 025): the line style's width, colour and joint mitering
// under the names those callers use.
using Arction.RenderingDefinitions;
using MediaColor = System.Windows.Media.Color;

namespace Arction.Wpf.Charting
{
    public partial class LineStyle
    {
        /// <summary>Joint mitering of the line's segments.</summary>
        internal LineJointMitering cjkkw = LineJointMitering.None;

        /// <summary>Theme colour of the line (WPF).</summary>
        internal MediaColor m_colorUI;

        /// <summary>Width of the line as a double.</summary>
        internal double m_dWidth
        {
            get { return this.m_fWidth; }
            set { this.m_fWidth = (float)value; }
        }

        /// <summary>Colour of the line.</summary>
        internal ColorRD cjkkl
        {
            get { return this.m_color; }
            set { this.m_color = value; this.JBB = this.m_color.ToArgb(); }
        }

        internal ColorRD ACol
        {
            get { return this.cjkkl; }
        }

        internal ColorRD m_fill
        {
            get { return this.cjkkl; }
            set { this.cjkkl = value; }
        }

        internal System.Drawing.Color m_lineColor
        {
            get { return this.m_color; }
        }

        internal System.Drawing.Color m_colorLine
        {
            get { return this.m_color; }
            set { this.cjkkl = value; }
        }

        /// <summary>Colour of the line as ARGB.</summary>
        internal int cjkkv
        {
            get { return this.JBB; }
        }

        internal int m_argbIntensity
        {
            get { return this.JBB; }
        }

        internal LineJointMitering m_enumJointMitering
        {
            get { return this.cjkkw; }
            set { this.cjkkw = value; }
        }

        internal LineJointMitering m_enumThickness
        {
            get { return this.cjkkw; }
        }

        internal LineJointMitering m_clrEnd
        {
            get { return this.cjkkw; }
        }

        internal LineJointMitering m_enumLineCap
        {
            get { return this.cjkkw; }
            set { this.cjkkw = value; }
        }

        internal LineJointMitering m_lineSmooth
        {
            get { return this.cjkkw; }
        }

        internal LineJointMitering m_panAndZoomIndependence
        {
            get { return this.cjkkw; }
        }

        internal LineJointMitering m_enumPatternLineCaps
        {
            get { return this.cjkkw; }
        }

        /// <summary>Sets the colour without a change notice (theme and series default colours).</summary>
        internal void SetColor(MediaColor color)
        {
            this.cjkkl = color;
        }

        internal void Assign(MediaColor color)
        {
            this.SetColor(color);
        }
    }
}
