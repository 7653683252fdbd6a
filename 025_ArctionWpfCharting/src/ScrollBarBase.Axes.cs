// Written from its callers (the main control's legend box icons): whether the scroll bar is scrolled (Scrolling) or
// at its start (None); the icons are made again while it is scrolled.
namespace Arction.Wpf.Charting
{
    public partial class ScrollBarBase
    {
        internal XAxisScrollMode cjkmf
        {
            get { return m_dValue > 0 ? XAxisScrollMode.Scrolling : XAxisScrollMode.None; }
        }
    }
}
