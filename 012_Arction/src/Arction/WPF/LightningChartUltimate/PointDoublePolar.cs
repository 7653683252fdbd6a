/*
 * Holds a polar point as three values: an angle in degrees, that angle converted by
 * MathRoutines.DegreesAsRadians, and an amplitude. These fields are the working copies. WRB pushes
 * them into the Angle and Amplitude dependency properties, and the property callbacks write user
 * changes back into the fields and notify the chart through FQB. Because the value-taking
 * constructors set the fields before calling WRB, the callbacks find equal values and raise no
 * notice during construction.
 */
using System;
using System.Windows;
using System.ComponentModel;
using Arction.Wpf.Charting.TypeConverters;
using System.Windows.Controls;
using Arction.Wpf.Charting;
using Arction.Wpf.Charting.SeriesXY;

namespace Arction.Wpf.Charting
{
    /// <summary>
    /// Polar point consists of angle and amplitude (radius).
    /// </summary>
    [Serializable]
    [Description("Polar point")]
    [TypeConverter(typeof(GeneralTypeConverter))]
    #region public class PointDoublePolar
    public class PointDoublePolar : ChartNode
    {
        #region Internal members

        /// <summary>
        /// Angle as given, in degrees. AngleChanged compares against it to skip unchanged values,
        /// and each place that sets it also recomputes m_dAngle.
        /// </summary>
        internal double m_dAngleUI;
        internal double m_dAngle;
        internal double m_dAmplitude;

        #endregion

        #region Constructors

        /// <summary>
        /// Default constructor
        /// </summary>
        public PointDoublePolar()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="angle"></param>
        /// <param name="amplitude"></param>
        public PointDoublePolar(IChartNode owner, double angle, double amplitude)
            : base(owner)
        {
            m_dAngleUI = angle;
            m_dAngle = MathRoutines.DegreesAsRadians(angle);
            m_dAmplitude = amplitude;

            // WRB runs after the fields are set, so AngleChanged and AmplitudeChanged see matching
            // values and return early.
            WRB();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <summary>
        /// A polar point of the same angle (degrees) and amplitude (the custom controls give the polar annotations
        /// PointPolar values).
        /// </summary>
        public static implicit operator PointDoublePolar(PointPolar point)
        {
            // A null PointPolar converts to null instead of throwing; otherwise the new point is
            // created without an owner.
            return point == null ? null : new PointDoublePolar(point.Angle, point.Amplitude);
        }

        public PointDoublePolar(double angle, double amplitude)
        {
            m_dAngleUI = angle;
            m_dAngle = MathRoutines.DegreesAsRadians(angle);
            m_dAmplitude = amplitude;

            WRB();
        }

        #endregion

        #region Dependency Properties

        public static readonly DependencyProperty AngleProperty =
            DependencyProperty.Register("Angle", typeof(double), typeof(PointDoublePolar),
            new PropertyMetadata(0d, new PropertyChangedCallback(AngleChanged)));

        public static readonly DependencyProperty AmplitudeProperty =
            DependencyProperty.Register("Amplitude", typeof(double), typeof(PointDoublePolar),
            new PropertyMetadata(0d, new PropertyChangedCallback(AmplitudeChanged)));

        #endregion

        #region appearance

        /// <summary>
        /// Gets or sets angle value.
        /// This is a dependency property.
        /// </summary>
        [Description("Gets or sets angle value. This is a dependency property.")]
        [DefaultValue(typeof(double), "0")]
        public double Angle
        {
            get { return (double)GetValue(AngleProperty); }
            set { SetValue(AngleProperty, value); }
        }

        /// <summary>
        /// Gets or sets amplitude value.
        /// This is a dependency property.
        /// </summary>
        [Description("Gets or sets amplitude value. This is a dependency property.")]
        [DefaultValue(typeof(double), "0")]
        public double Amplitude
        {
            get { return (double)GetValue(AmplitudeProperty); }
            set { SetValue(AmplitudeProperty, value); }
        }

        #endregion

        #region Generic interface implementations

        public override string ToString()
        {
            return "";
        }

        #endregion

        public void SetValues(double angle, double amplitude)
        {
            m_dAngleUI = angle;
            m_dAngle = MathRoutines.DegreesAsRadians(angle);
            m_dAmplitude = amplitude;
            WRB();
            // Sets both values at once and sends a single notice through ChildPropertyChanged,
            // rather than the two FQB calls that setting Angle and Amplitude separately would
            // make. This path does not invalidate the chart itself.
            ChildPropertyChanged(this, this, uint.MinValue, "");
        }

        #region OnDeserialized

        [System.Runtime.Serialization.OnDeserializedAttribute()]
        protected void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
        {
            // After deserialization, the sub-node owner links are rebuilt, with this point passed
            // as the owner node.
            SetSubNodeOwners(this);
        }

        #endregion
        #region DependencyProperty callbacks

        internal static void AngleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PointDoublePolar point = (PointDoublePolar)d;
            double angle = (double)e.NewValue;
            // Exact comparison: setting the same value does nothing. NaN never equals itself, so
            // assigning NaN notifies every time.
            if (point.m_dAngleUI == angle)
                return;
            point.m_dAngleUI = angle;
            point.m_dAngle = MathRoutines.DegreesAsRadians(point.m_dAngleUI);
            point.FQB(uint.MinValue);
        }

        internal static void AmplitudeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PointDoublePolar point = (PointDoublePolar)d;
            double amplitude = (double)e.NewValue;
            // Same early return as AngleChanged; the amplitude needs no conversion.
            if (point.m_dAmplitude == amplitude)
                return;
            point.m_dAmplitude = amplitude;
            point.FQB(uint.MinValue);
        }

        #endregion

        internal void FQB(uint flags)
        {
            LightningChart chart = ChartNode.EQB(this);
            if (chart != null)
            {
                // ACB is raised under CBB while the notice travels up the node tree, and the chart
                // is invalidated only when the count returns to zero, so nested notices cause a
                // single invalidation.
                lock (chart.CBB)
                {
                    chart.ACB++;
                }
                ChildPropertyChanged(this, this, flags, "");
                lock (chart.CBB)
                {
                    chart.ACB--;
                }
                if (chart.ACB == 0)
                {
                    chart.InvalidateVisual();
                }
            }
        }

        internal void WRB()
        {
            // SetCurrentValue changes the property value without replacing a binding or style
            // value set on it, unlike SetValue.
            this.SetCurrentValue(AngleProperty, m_dAngleUI);
            this.SetCurrentValue(AmplitudeProperty, m_dAmplitude);
        }

        #region Freezable
        protected override System.Windows.Freezable CreateInstanceCore()
        {
            // The Freezable clone starts from the default constructor, with all three fields at
            // zero.
            return new PointDoublePolar { };
        }
        #endregion
    }
    #endregion public class PointDoublePolar

}
