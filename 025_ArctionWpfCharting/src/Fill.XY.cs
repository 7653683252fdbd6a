// Written from its callers (the chart's drawing in 011 and 025): the fill's first colour, copy and cache release, the
// shadow's and palette step's colour under the names those callers use.
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting
{
    public partial class Fill
    {
        internal ColorRD m_color1
        {
            get { return cjkkl; }
            set { cjkkl = value; }
        }

        /// <summary>A copy of the fill without owner (025: DRC, 011: ctbrg).</summary>
        internal static Fill DRC(Fill source, bool isClearFilter)
        {
            return CreateCopy(source, isClearFilter);
        }

        internal static Fill ctbrg(Fill source, bool isClearFilter)
        {
            return CreateCopy(source, isClearFilter);
        }

        /// <summary>Drops the fill's render caches.</summary>
        internal void CleanUp()
        {
            m_renderCache = null;
            m_renderCache2 = null;
        }
    }

    public partial class Shadow
    {
        /// <summary>Theme colour (WPF) of the shadow.</summary>
        internal System.Windows.Media.Color m_colorUI;

        internal ColorRD cjkkl
        {
            get { return m_color; }
            set { m_color = value; }
        }
    }

    public partial class PaletteStep
    {
        internal ColorRD cjkkl
        {
            get { return m_color; }
            set { m_color = value; }
        }
    }
}
