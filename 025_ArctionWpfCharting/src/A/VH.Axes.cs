// Written from its callers (025's intensity grid placement over the X axis): the segment's range and screen
// rectangle under that code's names.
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
    }
}
