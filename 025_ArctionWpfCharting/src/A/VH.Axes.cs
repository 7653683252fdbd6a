// Written from its callers (025's intensity grid placement over the X axis, 011's scale break drawing at a viewport
// segment): the segment's range and screen rectangle under that code's names, and a viewport segment as one.
using System.Drawing;

namespace A
{
    internal partial class VH
    {
        internal double m_min
        {
            get { return A; }
        }

        internal double m_max
        {
            get { return C; }
        }

        internal RectangleF m_availableCoordRange
        {
            get { return J; }
        }

        /// <summary>A viewport segment as an axis segment: its rectangle and scale break index (no value range).</summary>
        public static implicit operator VH(Arction.Wpf.Charting.ViewportLayout layout)
        {
            if (layout == null)
                return null;
            VH segment = new VH();
            segment.I = layout.m_iScaleBreakIndex;
            segment.J = (RectangleF)layout.m_rect;
            return segment;
        }
    }
}
