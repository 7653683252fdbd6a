/*
 * A polar point node that holds an amplitude and an angle, with the angle kept twice: in degrees
 * as callers give it, and in radians as converted by MathRoutines.DegreesAsRadians. Each path that
 * sets the angle (both value constructors, SetValues and the Angle setter) writes both fields
 * together, and only SetValues and the setters call ChildPropertyChanged.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;

using Arction.LightningChartUltimate.TypeConverters;

namespace Arction.LightningChartUltimate
{
    /// <summary>
    /// Polar point
    /// </summary>
    [Description("Polar point")]
    [Serializable]
    [TypeConverter(typeof(GeneralTypeConverter))]
    public class PointDoublePolar : ChartNode
    {
        /// <summary>
        /// Degrees as supplied, and Angle returns this value. m_dAngle must always hold its radian
        /// form; for example, 90 gives about 1.5708.
        /// </summary>
        internal double m_dAngleUI;
        internal double m_dAngle;
        internal double m_dAmplitude;

        /// <summary>
        /// Leaves both angle fields at 0, which is already consistent because 0° is 0 rad.
        /// </summary>
        public PointDoublePolar()
        {
        }

        public PointDoublePolar(IChartNode owner, double angle, double amplitude)
            : base(owner)
        {
            m_dAngleUI = angle;
            m_dAngle = MathRoutines.DegreesAsRadians(angle);
            m_dAmplitude = amplitude;
        }

        /// <summary>
        /// Like the other constructors, this assigns the fields without calling
        /// ChildPropertyChanged.
        /// </summary>
        public PointDoublePolar(double angle, double amplitude)
        {
            m_dAngleUI = angle;
            m_dAngle = MathRoutines.DegreesAsRadians(angle);
            m_dAmplitude = amplitude;
        }

        /// <summary>
        /// Sets all values at once.
        /// </summary>
        public void SetValues(double angle, double amplitude)
        {
            m_dAngleUI = angle;
            m_dAngle = MathRoutines.DegreesAsRadians(angle);
            m_dAmplitude = amplitude;
            // Sends one notification after both values have changed, instead of one per property.
            ChildPropertyChanged(this, this, 0, "");
        }


        #region Serialization

        /// <summary>
        /// Called after deserialization.
        /// Sets appropriate owner references.
        /// </summary>
        /// <param name="context"></param>
        [OnDeserialized]
        protected void OnDeserialized(StreamingContext context)
        {
            SetSubNodeOwners(this);
        }
        #endregion // Serialization

        public override string ToString()
        {
            return "";
        }

        #region Public properties

        /// <summary>
        /// Angle value
        /// </summary>
        [Description("Angle value")]
        [DefaultValue(typeof(double), "0")]
        public double Angle
        {
            get
            {
                return m_dAngleUI;
            }
            set
            {
                m_dAngleUI = value;
                m_dAngle = MathRoutines.DegreesAsRadians(value);
                ChildPropertyChanged(this, this, 0, "");
            }
        }

        /// <summary>
        /// Amplitude value
        /// </summary>
        [Description("Amplitude value")]
        [DefaultValue(typeof(double), "0")]
        public double Amplitude
        {
            get
            {
                return m_dAmplitude;
            }
            set
            {
                m_dAmplitude = value;
                ChildPropertyChanged(this, this, 0, "");
            }
        }

        #endregion
    }
}
