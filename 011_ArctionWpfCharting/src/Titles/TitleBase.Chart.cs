// Written from its callers (the chart's series title and axis title drawing, 011 Arction.Wpf.Charting.LightningChart.SeriesTitlesXY.cs, LightningChart.VectorAxisTitlesAndBackgrounds.cs): the title's
// font as the engine's shared font.
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting.Titles
{
    public abstract partial class TitleBase
    {
        /// <summary>The title's font as the engine's shared font (the WinForms font is made when missing).</summary>
        internal SharedFont m_sharedFont
        {
            get
            {
                if (m_font == null)
                    return null;
                if (m_font.m_fontWinforms == null)
                    m_font.CalculateWinformsFont();
                return m_font.m_fontWinforms;
            }
        }
    }
}
