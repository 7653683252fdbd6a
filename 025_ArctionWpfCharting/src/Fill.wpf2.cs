// Written from its callers (011's graph clearing): the fill's first colour under the name that code reads it by.
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting
{
    public partial class Fill
    {
        internal ColorRD m_fillColor { get { return m_color; } set { m_color = value; } }
    }
}
