// Written from its callers: the main control hands chart fonts to the engine's text calls, which take a SharedFont,
// and gives the font's refresh and change notice the names below.
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting
{
    public partial class WpfFont
    {
        /// <summary>The engine's font of this font (its WinForms font, made when missing); null stays null.</summary>
        public static implicit operator SharedFont(WpfFont font)
        {
            if (font == null)
                return null;
            if (font.m_fontWinforms == null)
                font.RecreateWinformsFont();
            return font.m_fontWinforms;
        }

        /// <summary>The event markers' name of RecreateWinformsFont.</summary>
        internal void FillFormsData() { RecreateWinformsFont(); }

        /// <summary>The font's change notice to its owner.</summary>
        internal void NodeChanged()
        {
            SDC(this, this);
        }
    }
}
