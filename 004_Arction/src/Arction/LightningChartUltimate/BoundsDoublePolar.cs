/*
 * Keeps polar bounds: a minimum and maximum angle and a minimum and maximum radius. Each angle is
 * held twice, once as the number the caller gave and once as the result of
 * MathRoutines.DegreesAsRadians on it. The constructors, SetValues and the angle setters all write
 * both fields together, and the getters return the as-given numbers. Radii are stored unchanged.
 * The constructors report nothing, while SetValues and every setter end with a
 * ChildPropertyChanged call.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace Arction.LightningChartUltimate
{
    ///<summary>
    ///Polar boundaries. Angle min...angle max and radius min... radius max.
    ///</summary>
    [Serializable]
    [TypeConverter(typeof(Arction.LightningChartUltimate.TypeConverters.GeneralTypeConverter))]
    [Description("Polar boundaries. Angle min...angle max and radius min... radius max.")]
    public class BoundsDoublePolar : ChartNode
    {
        /// <summary>
        /// The UI fields hold angles as passed in and back the AngleMin and AngleMax getters; the
        /// other two angle fields hold the converted values, so code reading them must not expect
        /// the as-given numbers.
        /// </summary>
        internal double m_dAngleMinUI;
        internal double m_dAngleMin;
        internal double m_dAngleMaxUI;
        internal double m_dAngleMax;
        /// <summary>
        /// No check is made here that a minimum stays below its maximum; a minimum larger than the
        /// maximum is stored as given.
        /// </summary>
        internal double m_dRadiusMin;
        internal double m_dRadiusMax;
        
        #region Constructor & finalizers --------------------------------------------------------------------------------------
        
        ///<summary>
        ///Constructor.
        ///</summary>
        public BoundsDoublePolar()
            : base()
        {
        }

        ///<summary>
        ///Constructor.
        ///</summary>
        ///<param name="owner"></param>
        public BoundsDoublePolar(IChartNode owner, double angleMin, double angleMax, double radiusMin, double radiusMax)
            : base(owner)
        {
            // This constructor fills the fields directly and, unlike the setters, raises no change
            // report.
            m_dAngleMin = MathRoutines.DegreesAsRadians(angleMin);
            m_dAngleMinUI = angleMin;
            m_dAngleMaxUI = angleMax;
            m_dAngleMax = MathRoutines.DegreesAsRadians(angleMax);
            m_dRadiusMin = radiusMin;
            m_dRadiusMax = radiusMax;
        }

        ///<summary>
        ///Constructor.
        ///</summary>
        public BoundsDoublePolar(double angleMin, double angleMax, double radiusMin, double radiusMax) 
        {
            // Without an explicit base call this runs ChartNode's parameterless constructor, so no
            // owner is passed in.
            m_dAngleMin = MathRoutines.DegreesAsRadians(angleMin);
            m_dAngleMax = MathRoutines.DegreesAsRadians(angleMax);
            m_dAngleMinUI = angleMin;
            m_dAngleMaxUI = angleMax;
            m_dRadiusMin = radiusMin;
            m_dRadiusMax = radiusMax;
        }
        #endregion

        /// <summary>
        /// Sets the minimum and maximum values for both angle and radius.
        /// </summary>
        /// <param name="aMin"></param>
        /// <param name="rMin"></param>
        /// <param name="aMax"></param>
        /// <param name="rMax"></param>
        public void SetValues(double aMin, double rMin, double aMax, double rMax)
        {
            // The argument order is angle min, radius min, angle max, radius max, unlike the
            // constructors' angle min, angle max, radius min, radius max: SetValues(0, 1, 360, 10)
            // gives angles 0 to 360 and radii 1 to 10.
            m_dAngleMinUI = aMin;
            m_dAngleMaxUI = aMax;
            m_dAngleMin = MathRoutines.DegreesAsRadians(aMin);
            m_dRadiusMin = rMin;
            m_dAngleMax = MathRoutines.DegreesAsRadians(aMax);
            m_dRadiusMax = rMax;
            // One change report covers all four values, after every one is stored.
            ChildPropertyChanged(this, this, 0, "");
        }

        #region Serialization -------------------------------------------------------------------------------------------------

        /// <summary>
        /// Neither angle field is marked NonSerialized, so both forms come back as they were saved
        /// rather than being recomputed.
        /// </summary>
        [OnDeserialized]
        protected void OnDeserialized(StreamingContext context)
        {
            this.SetSubNodeOwners(this);
        }

        #endregion
        /// <summary>
        /// Converts this object to a concise readable style string representation of the object.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return "";
        }

        #region Properties ----------------------------------------------------------------------------------------------------

        /// <summary>
        /// Angle minimum value
        /// </summary>
        [DefaultValue(0.0)]
        [Description("Angle minimum value")]
        public double AngleMin
        {
            set
            {
                m_dAngleMinUI = value;
                m_dAngleMin = MathRoutines.DegreesAsRadians(value);
                ChildPropertyChanged(this, this, 0, "");
            }
            get
            {
                // Returns the as-given angle, not the converted one.
                return m_dAngleMinUI;
            }
        }

        /// <summary>
        /// Angle maximum value
        /// </summary>
        [DefaultValue(0.0)]
        [Description("Angle maximum value")]
        public double AngleMax
        {
            set
            {
                m_dAngleMaxUI = value;
                m_dAngleMax = MathRoutines.DegreesAsRadians(value);
                ChildPropertyChanged(this, this, 0, "");
            }
            get
            {
                return m_dAngleMaxUI;
            }
        }

        /// <summary>
        /// Radius minimum value
        /// </summary>
        [DefaultValue(0.0)]
        [Description("Radius minimum value")]
        public double RadiusMin
        {
            set
            {
                // The radius is stored without conversion or range check; negative values are
                // kept.
                m_dRadiusMin = value;
                ChildPropertyChanged(this, this, 0, "");
            }
            get
            {
                return m_dRadiusMin;
            }
        }

        /// <summary>
        /// Radius maximum value
        /// </summary>
        [DefaultValue(0.0)]
        [Description("Radius maximum value")]
        public double RadiusMax
        {
            set
            {
                m_dRadiusMax = value;
                ChildPropertyChanged(this, this, 0, "");
            }
            get
            {
                return m_dRadiusMax;
            }
        }

        #endregion
    }
}
