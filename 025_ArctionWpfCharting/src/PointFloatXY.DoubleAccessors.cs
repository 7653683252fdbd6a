// Written from its callers (011's map label and title drawing): the point's coordinates as doubles under the names
// that code reads and writes them by, over the two floats the point keeps.
namespace Arction.Wpf.Charting
{
    public partial class PointFloatXY
    {
        internal double m_dX { get { return m_fX; } set { m_fX = (float)value; } }
        internal double m_dY { get { return m_fY; } set { m_fY = (float)value; } }
    }
}
