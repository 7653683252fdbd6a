// Written from its callers (the chart's drawing in 011 and 025): the line style's width, colour and joint mitering
// under the names those callers use.
using Arction.RenderingDefinitions;
using MediaColor = System.Windows.Media.Color;

namespace Arction.Wpf.Charting
{
    public partial class LineStyle
    {
        internal ColorRD m_fill
        {
            get { return this.cjkkl; }
            set { this.cjkkl = value; }
        }

        internal System.Drawing.Color m_colorLine
        {
            get { return this.m_color; }
            set { this.cjkkl = value; }
        }

        internal int m_argbIntensity
        {
            get { return this.JBB; }
        }

        internal LineJointMitering m_lineSmooth
        {
            get { return this.cjkkw; }
        }

        internal LineJointMitering m_panAndZoomIndependence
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
