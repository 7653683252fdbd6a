// Written from its callers (the chart's drawing code, 011's and 025's): the fill's colours under the other names the
// code reads them by, over the two colours the fill keeps; the theme helpers' UI colours beside them; the engine draw
// data the drawing code keeps on the fill (KN, LN, cjkko, cjkkq: passed by reference to the engine).
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;

namespace Arction.Wpf.Charting
{
    public partial class Fill
    {
        internal System.Windows.Media.Color m_colorUI;
        internal System.Windows.Media.Color m_colorGradientUI;

        [System.NonSerialized]
        internal DrawData KN;
        [System.NonSerialized]
        internal DrawData LN;
        [System.NonSerialized]
        internal DrawData cjkko;
        [System.NonSerialized]
        internal DrawData cjkkq;

        /// <summary>The first colour.</summary>
        internal ColorRD cjkkl { get { return m_color; } set { m_color = value; } }
        internal ColorRD m_fillColor { get { return m_color; } set { m_color = value; } }
        internal ColorRD m_fillColorStart { get { return m_color; } set { m_color = value; } }

        /// <summary>The gradient's second colour.</summary>
        internal ColorRD cjkkp { get { return m_colorGradient; } set { m_colorGradient = value; } }
        internal ColorRD m_gradientColor { get { return m_colorGradient; } set { m_colorGradient = value; } }
        internal ColorRD m_fillColorEnd { get { return m_colorGradient; } set { m_colorGradient = value; } }
    }
}
