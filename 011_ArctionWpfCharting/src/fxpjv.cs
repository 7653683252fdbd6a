// Written from its callers (the main control's hint, notice and coordinate texts): the font of a text kind. The kinds
// do not say a family or size, so each is the system's message font.
using System.Windows;
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting
{
    /// <summary>The kinds of the main control's own texts.</summary>
    internal enum fxpju
    {
        hphky,
        hphkz,
        hphmk,
    }

    internal static class fxpjv
    {
        internal static SharedFont kbonp(fxpju kind)
        {
            return new SharedFont(SystemFonts.MessageFontFamily.Source, (float)SystemFonts.MessageFontSize);
        }
    }
}
