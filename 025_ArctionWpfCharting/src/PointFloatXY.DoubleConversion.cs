// Written from its callers (the main control sets a text annotation's screen location with a double-precision point).
namespace Arction.Wpf.Charting
{
    public partial class PointFloatXY
    {
        /// <summary>The same point in single precision, with the same owner (null stays null).</summary>
        public static implicit operator PointFloatXY(PointDoubleXY point)
        {
            if (point == null)
                return null;
            return new PointFloatXY(point.owner, (float)point.m_dX, (float)point.m_dY);
        }
    }
}
