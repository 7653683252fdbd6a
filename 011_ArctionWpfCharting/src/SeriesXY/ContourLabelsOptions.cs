// Written from its callers (the intensity drawing reads serie.m_contourLabelsOptions.m_bVisible before it cuts the
// contour labels out of the stencil); nothing in the tree sets it, so contour labels are off.
namespace Arction.Wpf.Charting.SeriesXY
{
    internal class ContourLabelsOptions
    {
        internal bool m_bVisible;
    }
}
