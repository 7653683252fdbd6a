// Written from its callers (the main control's scale break drawing): the diagonal line spacing as a double.
namespace Arction.Wpf.Charting.Axes
{
    public partial class ScaleBreak
    {
        internal double m_dDiagonalLineSpacing
        {
            get { return m_fDiagonalLineSpacing; }
        }
    }
}
