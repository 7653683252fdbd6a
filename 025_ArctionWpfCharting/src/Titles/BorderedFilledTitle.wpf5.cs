// Written from its callers (the polar view's series titles are readied before they are drawn when their fonts are
// missing).
namespace Arction.Wpf.Charting.Titles
{
    public partial class BorderedFilledTitle
    {
        /// <summary>Readies the title for this frame: the engine font from the title's font.</summary>
        internal void InitForThisRender(object owner)
        {
            if (m_font != null)
                m_fontDX = m_font;
        }
    }
}
