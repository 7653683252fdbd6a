// Written for this build from its callers: the polar axis's conversions under the names the annotations, the
// legend boxes and the moving items use.
namespace Arction.WinForms.Charting.Axes
{
    public partial class AxisPolarBase
    {
        /// <summary>The drawn diameter of the axis circle in pixels, as of the last render.</summary>
        internal double m_dPixelsRadiusOuter
        {
            get { return m_drawDiam; }
        }

        internal double cachedDiameter
        {
            get { return m_drawDiam; }
        }

        internal double m_dAmplitudeRange
        {
            get { return m_drawDiam; }
        }

        /// <summary>The inner radius and the pixels per amplitude unit that GetScreenCoordsFromPolarValues takes.</summary>
        internal void GetRange(out double innerRadius, out double deltaAmplitude)
        {
            CalcInnerRadiusAndDeltaAmplitude(out innerRadius, out deltaAmplitude);
        }

        /// <summary>A polar value (angle in degrees, amplitude) as a point in the plot area.</summary>
        internal void GetScreenCoordsFromPolarValues(double angle, double amplitude, double innerRadius, double deltaAmplitude,
            out float x, out float y, bool useDip)
        {
            PointPolarToCoordUI(angle, amplitude, innerRadius, deltaAmplitude, out x, out y, useDip);
        }

        /// <summary>A point of the plot area as a polar value (angle in radians, amplitude), for the circle of the radius.</summary>
        internal void GetPolarValuesFromScreenCoords(int x, int y, double radius, out double angle, out double amplitude, bool useDip)
        {
            CoordUIToPointPolar(x, y, radius, out angle, out amplitude, useDip);
        }

        internal void CoordToValue(int x, int y, double radius, out double angle, out double amplitude, bool useDip)
        {
            CoordUIToPointPolar(x, y, radius, out angle, out amplitude, useDip);
        }
    }
}
