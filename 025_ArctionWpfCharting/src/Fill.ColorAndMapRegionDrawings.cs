// Written from its callers (011's graph clearing, map region drawing, 011's legend icons): the fill's first colour under the names that
// code reads it by, and the map region fill's polygon and vertex drawings (null until built).
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting
{
    public partial class Fill
    {
        internal ColorRD m_fillColor { get { return m_color; } set { m_color = value; } }
        internal ColorRD m_drawColor { get { return m_color; } set { m_color = value; } }

        internal Arction.RenderingEngine.DrawData m_fillPolygonDrawing;
        internal Arction.RenderingEngine.DrawData m_fillVerticeDrawing;

        /// <summary>ctbrg without its flag: a legend icon's copy, as 011's other legend icon copies pass it (true).</summary>
        internal static Fill ctbrg(Fill source)
        {
            return ctbrg(source, true);
        }
    }
}
