// Written from its callers (the main control's series clipping per X axis segment): the screen rectangle of an X axis
// segment, the area its series are drawn in, and the index of the scale break after it (-1: none).
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting
{
    internal class ViewXYSegment
    {
        internal RectangleRD m_totalSegmentBoundaryRect;
        internal RectangleRD m_rdSegmentRenderArea;
        internal int m_iScaleBreakIndex = -1;
    }
}
