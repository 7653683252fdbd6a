// Written from its callers (the XY series drawing's clip per X axis segment): one segment of an X axis in the view,
// its whole area and the scale break it ends at.
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting.Views.ViewXY
{
    internal class ViewXYSegment
    {
        /// <summary>The segment's area in the graph, over all Y segments.</summary>
        internal RectangleRD m_totalSegmentBoundaryRect;

        /// <summary>Index of the scale break after the segment; -1 when there is none.</summary>
        internal int m_iScaleBreakIndex = -1;
    }
}
