// Written from its callers (the main control's series clipping at scale breaks): the graph rectangle of a scale break
// part and the index of the break that ends it (-1: none).
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting
{
    internal class ScaleBreakInfo
    {
        internal RectangleRD graphSegment;
        internal int iEnd = -1;
    }
}
