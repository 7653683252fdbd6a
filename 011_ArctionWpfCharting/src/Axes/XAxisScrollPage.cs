// Written from its callers (the main control's series clipping per scale break page): the screen rectangle of a page
// of the X axis and the index of the scale break after it (-1: none).
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting
{
    internal class XAxisScrollPage
    {
        internal RectangleRD m_rectangle;
        internal int SegmentIndex = -1;
    }
}
