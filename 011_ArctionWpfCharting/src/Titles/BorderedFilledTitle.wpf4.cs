// Written from its callers (011's legend and polar axis drawing): a title's text style, its text colour (m_fill) and
// its font as the engine's shared font (GetSharedFont), read from the title.
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting.Titles
{
    public partial class BorderedFilledTitle
    {
        internal TextStyle m_textStyle
        {
            get { return new TextStyle(this); }
        }

        internal sealed class TextStyle
        {
            readonly BorderedFilledTitle m_title;

            internal TextStyle(BorderedFilledTitle title)
            {
                m_title = title;
            }

            internal ColorRD m_fill
            {
                get { return m_title.cjkkl; }
            }

            internal SharedFont GetSharedFont
            {
                get { return m_title.cjkkm; }
            }
        }
    }
}
