// Written from its callers (the axis drawing of 011, FillAxes): the screen rectangle of one scale break part.
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting
{
    internal class ViewportLayout
    {
        internal RectangleRD m_rect;
        internal int m_iScaleBreakIndex;

        /// <summary>The part as 025's segment of the scale break drawing: its rectangle and scale break index (null stays
        /// null).</summary>
        public static implicit operator global::A.VH(ViewportLayout layout)
        {
            if (layout == null)
                return null;
            global::A.VH segment = new global::A.VH();
            segment.I = layout.m_iScaleBreakIndex;
            segment.J = layout.m_rect;
            return segment;
        }
    }
}
