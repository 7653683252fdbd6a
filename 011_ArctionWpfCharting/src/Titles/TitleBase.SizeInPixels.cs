// Written from its callers (the automatic label placement): the size in pixels a title was last drawn at.
namespace Arction.Wpf.Charting.Titles
{
    public abstract partial class TitleBase
    {
        internal System.Drawing.Size m_sizeInPixels { get { return m_rectDraw.Size; } }
    }
}
