// Written from its callers (011's polar axis drawing measures an axis title with its text style's shared font).
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting.Titles
{
    internal partial struct TitleTextStyle
    {
        internal readonly SharedFont GetSharedFont;

        internal TitleTextStyle(ColorRD fill, SharedFont font)
        {
            m_fill = fill;
            GetSharedFont = font;
        }
    }
}
