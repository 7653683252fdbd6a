// Written from its callers (the Smith view, series, grid, markers, data cursor and the chart's Smith drawing).
using System;
using System.ComponentModel;
using Arction.Wpf.Charting.TypeConverters;
using Arction.Wpf.Charting.Views.ViewSmith;

namespace Arction.Wpf.Charting.Axes
{
    /// <summary>
    /// Base class for Smith axes: maps an impedance to the unit circle of the Smith chart and to the screen,
    /// and back. An impedance z = r + jx, normalized to the reference impedance, has the reflection
    /// coefficient (z - 1) / (z + 1), whose real and imaginary parts are the unit-circle coordinates.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(GeneralTypeConverter))]
    [Description("Base class for Smith axes.")]
    public abstract class AxisSmithBase : AxisRoundBase
    {
        /// <summary>
        /// Part of the axis hit by the last mouse test.
        /// </summary>
        internal enum EDC
        {
            F,
            AxisLine,
            Circle
        }

        /// <summary>Reference impedance in ohms.</summary>
        internal double m_dRefValue = 50;

        private bool m_bShowAbsoluteValues = true;

        internal AxisSmithBase()
        {
        }

        internal AxisSmithBase(IChartNode owner)
            : base(owner)
        {
        }

        /// <summary>
        /// Reference impedance in ohms; the center of the chart.
        /// </summary>
        [DefaultValue(50.0)]
        [Description("Reference impedance in ohms; the center of the chart.")]
        public double ReferenceValue
        {
            get { return m_dRefValue; }
            set
            {
                if (value <= 0 || double.IsNaN(value) || m_dRefValue == value)
                    return;
                m_dRefValue = value;
                GEC();
                SDC(this, this, 1024u, "");
            }
        }

        /// <summary>
        /// Values are shown in ohms instead of relative to the reference impedance.
        /// </summary>
        [DefaultValue(true)]
        [Description("Values are shown in ohms instead of relative to the reference impedance.")]
        public bool ShowAbsoluteValues
        {
            get { return m_bShowAbsoluteValues; }
            set
            {
                m_bShowAbsoluteValues = value;
                GEC();
                SDC(this, this, 0u, "");
            }
        }

        /// <summary>The owner Smith view.</summary>
        internal ViewSmith VI
        {
            get { return m_View as ViewSmith; }
        }

        /// <summary>Diameter of the axis circle on screen, in pixels.</summary>
        internal double m_dAxisRadius
        {
            get { return m_dDrawDiameter; }
        }

        /// <summary>
        /// Part of the axis under the mouse after the last mouse test.
        /// </summary>
        internal EDC I
        {
            get
            {
                switch (m_mouseOverState)
                {
                    case n.AxisLine:
                        return EDC.AxisLine;
                    case n.Circle:
                        return EDC.Circle;
                    default:
                        return EDC.F;
                }
            }
        }

        #region Normalization

        internal double NormReal(double dValue)
        {
            return dValue / m_dRefValue;
        }

        internal double NormImg(double dValue)
        {
            return dValue / m_dRefValue;
        }

        internal double AbsReal(double dValue)
        {
            return dValue * m_dRefValue;
        }

        internal double AbsToNorm(double dValue)
        {
            return dValue / m_dRefValue;
        }

        #endregion

        #region Grid circles

        /// <summary>Radius of the circle of constant (normalized) resistance, in a chart of the given radius.</summary>
        internal static double RealValueToRadius(double dReal, double dScale)
        {
            return dScale / (1.0 + dReal);
        }

        /// <summary>Radius of the circle of constant (normalized) reactance, in a chart of the given radius.</summary>
        internal static double ImagValueToRadius(double dImaginary, double dScale)
        {
            return dScale / dImaginary;
        }

        /// <summary>(Normalized) resistance of the circle of the given radius, in a chart of the given radius.</summary>
        internal static double RadiusToRealValue(double dRadius, double dScale)
        {
            return dScale / dRadius - 1.0;
        }

        internal static double AOC(double dReal, double dScale)
        {
            return RealValueToRadius(dReal, dScale);
        }

        internal static double BOC(double dImaginary, double dScale)
        {
            return ImagValueToRadius(dImaginary, dScale);
        }

        internal static double DOC(double dRadius, double dScale)
        {
            return RadiusToRealValue(dRadius, dScale);
        }

        #endregion

        #region Mapping

        /// <summary>
        /// Unit-circle point (reflection coefficient) of a normalized impedance.
        /// </summary>
        internal static PointFloat NormalizedToUnitCircle(double r, double x)
        {
            // (z - 1) / (z + 1) with z = r + jx.
            double dDenominator = (r + 1) * (r + 1) + x * x;
            if (dDenominator == 0)
                return new PointFloat(float.NaN, float.NaN);
            double u = (r * r + x * x - 1) / dDenominator;
            double v = 2 * x / dDenominator;
            return new PointFloat((float)u, (float)v);
        }

        /// <summary>
        /// Normalized impedance of a unit-circle point (reflection coefficient).
        /// </summary>
        internal static void UnitCircleToNormalized(double u, double v, out double r, out double x)
        {
            // (1 + g) / (1 - g) with g = u + jv.
            double dDenominator = (1 - u) * (1 - u) + v * v;
            if (dDenominator == 0)
            {
                r = double.PositiveInfinity;
                x = 0;
                return;
            }
            r = (1 - u * u - v * v) / dDenominator;
            x = 2 * v / dDenominator;
        }

        /// <summary>Unit-circle point of a normalized Smith point.</summary>
        internal PointFloat EOC(PointSmith point)
        {
            return NormalizedToUnitCircle(point.m_Real, point.m_Img);
        }

        /// <summary>Normalized Smith point of a unit-circle point.</summary>
        internal PointSmith FOC(PointFloat unitCirclePoint)
        {
            double r, x;
            UnitCircleToNormalized(unitCirclePoint.X, unitCirclePoint.Y, out r, out x);
            return new PointSmith(r, x, true, null);
        }

        /// <summary>Unit-circle point of a normalized impedance (X real, Y imaginary).</summary>
        internal PointFloat ValueToUnitCoord(PointDouble value)
        {
            return NormalizedToUnitCircle(value.X, value.Y);
        }

        /// <summary>Unit-circle point of a series point given in ohms.</summary>
        internal PointFloat ValueToUCValue(SmithSeriesPoint point)
        {
            return NormalizedToUnitCircle(point.RealValue / m_dRefValue, point.ImgValue / m_dRefValue);
        }

        /// <summary>Unit-circle point of a Smith point, normalized or in ohms.</summary>
        internal PointFloat ValueToUCValue(PointSmith point)
        {
            if (point.m_bNormalized)
                return NormalizedToUnitCircle(point.m_Real, point.m_Img);
            return NormalizedToUnitCircle(point.m_Real / m_dRefValue, point.m_Img / m_dRefValue);
        }

        private PointFloat UnitCircleToScreen(PointFloat unitCirclePoint)
        {
            if (m_View == null)
                return new PointFloat(float.NaN, float.NaN);
            return m_View.UCValueToCoord(unitCirclePoint, false);
        }

        /// <summary>
        /// Screen point of a Smith point, normalized or in ohms.
        /// </summary>
        internal PointFloat ValueToCoord(PointSmith point, bool bUseDip)
        {
            return UnitCircleToScreen(ValueToUCValue(point));
        }

        /// <summary>
        /// Screen point of a series point given in ohms.
        /// </summary>
        internal override PointFloat ValueToCoord(SmithSeriesPoint point, bool bUseDip)
        {
            return UnitCircleToScreen(ValueToUCValue(point));
        }

        /// <summary>
        /// Smith point in ohms under a screen point.
        /// </summary>
        internal PointSmith CoordToValue(PointFloat coord, bool bUseDip)
        {
            if (m_View == null)
                return new PointSmith(double.NaN, double.NaN, null);
            PointFloat unitCirclePoint = m_View.CoordToUCValue(coord, bUseDip);
            double r, x;
            UnitCircleToNormalized(unitCirclePoint.X, unitCirclePoint.Y, out r, out x);
            return new PointSmith(r * m_dRefValue, x * m_dRefValue, null);
        }

        #endregion
    }
}
