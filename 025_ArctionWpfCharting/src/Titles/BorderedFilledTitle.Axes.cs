// Written from the callers: the label locator places the bordered titles (IAutoPlacedTitle) and reads their offset.
namespace Arction.Wpf.Charting.Titles
{
    public partial class BorderedFilledTitle : IAutoPlacedTitle
    {
        internal TitleOffset OffsetInPixels
        {
            get { return new TitleOffset(m_dOffsetX, m_dOffsetY); }
        }
    }
}
