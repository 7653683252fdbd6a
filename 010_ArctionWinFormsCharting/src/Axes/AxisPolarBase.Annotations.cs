// Written for this build from its callers: the polar axis's conversions under the names the annotations, the
// legend boxes and the moving items use (GetRange and the screen/value names are in AxisPolarBase.cs).
namespace Arction.WinForms.Charting.Axes
{
    public partial class AxisPolarBase
    {
        /// <summary>The drawn diameter of the axis circle in pixels, as of the last render.</summary>
        internal double cachedDiameter
        {
            get { return m_drawDiam; }
        }

        internal double m_dAmplitudeRange
        {
            get { return m_drawDiam; }
        }

        /// <summary>A point of the plot area as a polar value (angle in radians, amplitude), for the circle of the radius.</summary>
        internal void CoordToValue(int x, int y, double radius, out double angle, out double amplitude, bool useDip)
        {
            CoordUIToPointPolar(x, y, radius, out angle, out amplitude, useDip);
        }
    }
}
