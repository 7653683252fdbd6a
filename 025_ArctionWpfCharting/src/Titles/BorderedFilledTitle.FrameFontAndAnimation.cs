// Written from its callers (the polar view's series titles are readied before they are drawn when their fonts are
// missing; the chart title takes part in the chart's animation tick).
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

        /// <summary>The title's text colour (the band title drawing's name of m_color).</summary>
        internal Arction.RenderingDefinitions.ColorRD m_colorText
        {
            get { return m_color; }
        }

        /// <summary>The chart's animation tick: the title's fill (its image fade) moves on; true when it changed.</summary>
        internal bool OnTimerTick(LightningChart chart)
        {
            return m_fill != null && m_fill.OnTimerTick(chart);
        }
    }
}
