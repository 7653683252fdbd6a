// Written from its callers (the XY legend layout and drawing, 011's and 025's names): the title drawn for the entry
// and its colour as the engine takes it.
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting.Titles
{
    public partial class LegendBoxItemTitle
    {
        internal BorderedFilledTitle ZSB
        {
            get { return m_titleItem; }
        }

        internal BorderedFilledTitle cjkzl
        {
            get { return m_titleItem; }
        }

        internal BorderedFilledTitle vigvu
        {
            get { return m_titleItem; }
        }

        internal ColorRD cjkkl
        {
            get { return m_color; }
        }
    }
}
