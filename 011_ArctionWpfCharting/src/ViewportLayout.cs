// Written from its callers (the axis drawing of 011, FillAxes): the screen rectangle of one scale break part.
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting
{
    internal class ViewportLayout
    {
        internal RectangleRD m_rect;
        internal int m_iScaleBreakIndex;
    }
}
