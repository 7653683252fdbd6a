// Written from its callers (025's X axis drawing of custom rectangles): a value range of an axis with its scale and screen
// bounds.
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting
{
    internal class AxisRange
    {
        internal double m_dMinimum;
        internal double m_dMaximum;
        internal double Scale = 1;
        internal int m_iIndex;
        internal RectangleRD m_rectBounds;

        internal static bool AreNotEqual(AxisRange a, AxisRange b)
        {
            return !ReferenceEquals(a, b);
        }
    }
}
