// Written from its caller (the polar legend box drawing of the main control): one text of the legend's grid, a
// category title or a series title, with the rectangle it takes.
using System.Drawing;

namespace Arction.Wpf.Charting
{
    internal class ContentEntry
    {
        internal string m_str;
        internal RectangleF m_rect;
        internal bool m_bTitleOnly;

        internal ContentEntry(string text, RectangleF rect, bool titleOnly)
        {
            m_str = text;
            m_rect = rect;
            m_bTitleOnly = titleOnly;
        }
    }
}
