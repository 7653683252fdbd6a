// Written from its callers (the chart's drawing code, 011's and 025's): the fill's colours under the other names the
// code reads them by, over the two colours the fill keeps; the theme helpers' UI colours beside them; the engine draw
// data the drawing code keeps on the fill (KN, LN, cjkko, cjkkq: passed by reference to the engine).
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;

namespace Arction.Wpf.Charting
{
    public partial class Fill
    {
        internal ColorRD m_fillColor { get { return m_color; } set { m_color = value; } }
    }
}
