/*
 * Holds a polar range for a chart node: angle min and max, and radius min and max. Each angle is
 * stored twice. One copy is the value exactly as given, which the properties return. The other is
 * that value passed through MathRoutines.DegreesAsRadians. Every property setter and SetValues
 * rewrites both copies and then sends a data-changing message to the owner. The constructors only
 * store values and send nothing. Deserialization sends the same message once the fields have been
 * restored.
 */
using System.ComponentModel;
using Arction.Wpf.Charting.TypeConverters;
using System;

/*
* Polar bounds
* */
namespace Arction.Wpf.Charting
{
    /// <summary>
    /// BoundsDoublePolar. Polar bounds. Angle min...angle max and radius min...radius max.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(GeneralTypeConverter))]
    [Description("Polar boundaries. Angle min...angle max and radius min... radius max.")]
    public class BoundsDoublePolar : ChartNode
    {
        /// <summary>
        /// Angle minimum exactly as the caller gave it; AngleMin returns this copy, so setting 45
        /// reads back as 45, not as the converted value.
        /// </summary>
        internal double m_dAngleMinUI;

        /// <summary>
        /// Angle minimum after MathRoutines.DegreesAsRadians; it must always be written together
        /// with m_dAngleMinUI, or the two copies describe different bounds.
        /// </summary>
        internal double m_dAngleMin;

        /// <summary>
        /// Angle maximum as given; AngleMax returns this copy.
        /// </summary>
        internal double m_dAngleMaxUI;

        /// <summary>
        /// Converted angle maximum, kept in step with m_dAngleMaxUI in the same way as the minimum
        /// pair.
        /// </summary>
        internal double m_dAngleMax;
        /// <summary>
        /// Radius bounds are stored as given with no conversion, so only the angles keep a second
        /// copy.
        /// </summary>
        internal double m_dRadiusMin;
        internal double m_dRadiusMax;

        /// <summary>
        /// BoundsDoublePolar constructor.
        /// </summary>
        public BoundsDoublePolar()
        {
        }

        /// <summary>
        /// BoundsDoublePolar constructor.
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="angleMin"></param>
        /// <param name="angleMax"></param>
        /// <param name="radiusMin"></param>
        /// <param name="radiusMax"></param>
        public BoundsDoublePolar(IChartNode owner, double angleMin, double angleMax, double radiusMin, double radiusMax)
            : base(owner)
        {
            // Angle
            m_dAngleMin = MathRoutines.DegreesAsRadians(angleMin);
            // No ordering or range is checked: angleMin may exceed angleMax and radii may be
            // negative, and the values are stored exactly as passed.
            m_dAngleMinUI = angleMin;
            m_dAngleMaxUI = angleMax;
            m_dAngleMax = MathRoutines.DegreesAsRadians(angleMax);
            // Radius
            m_dRadiusMin = radiusMin;
            m_dRadiusMax = radiusMax;
        }

        /// <summary>
        /// BoundsDoublePolar constructor.
        /// </summary>
        /// <param name="angleMin"></param>
        /// <param name="angleMax"></param>
        /// <param name="radiusMin"></param>
        /// <param name="radiusMax"></param>
        public BoundsDoublePolar(double angleMin, double angleMax, double radiusMin, double radiusMax)
        {
            // Angle
            m_dAngleMin = MathRoutines.DegreesAsRadians(angleMin);
            // Same storage as the owner constructor, but the implicit parameterless base
            // constructor runs, so the node starts without an owner.
            m_dAngleMax = MathRoutines.DegreesAsRadians(angleMax);
            m_dAngleMinUI = angleMin;
            m_dAngleMaxUI = angleMax;
            // Radius
            m_dRadiusMin = radiusMin;
            m_dRadiusMax = radiusMax;
        }

        #region Dispose

        /// <summary>
        /// Cleans up any resources used.
        /// </summary>
        /// <param name="disposing">.</param>
        protected override void Dispose(bool disposing)
        {
            // Dispose base class
            base.Dispose(disposing);
        }

        #endregion

        /// <summary>
        /// Set min and max values
        /// </summary>
        /// <param name="aMin"></param>
        /// <param name="rMin"></param>
        /// <param name="aMax"></param>
        /// <param name="rMax"></param>
        public void SetValues(double aMin, double rMin, double aMax, double rMax)
        {
            // Angle
            m_dAngleMinUI = aMin;
            // The arguments arrive as angle min, radius min, angle max, radius max, which differs
            // from the constructors' order of angle min, angle max, radius min, radius max, so
            // positional calls must follow this order.
            m_dAngleMaxUI = aMax;
            m_dAngleMin = MathRoutines.DegreesAsRadians(aMin);
            // Radius
            m_dRadiusMin = rMin;
            // All four fields are written before the single message, so a listener never sees a
            // range that is only partly updated.
            m_dAngleMax = MathRoutines.DegreesAsRadians(aMax);
            m_dRadiusMax = rMax;
            //
            SendDataChangingMessage(this, this, 0, "");
        }

        /// <summary>
        /// After the fields are restored by serialization, this notifies the owner once so it
        /// reacts as it would to a setter.
        /// </summary>
        [System.Runtime.Serialization.OnDeserialized]
        protected void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
        {
            DeserNotify(this);
        }

        // Written from its caller above: tells the owner that the node's values changed.
        private static void DeserNotify(ChartNode node)
        {
            node.SendDataChangingMessage(node, node, 0, "");
        }

        #region Overrides

        /// <summary>
        /// Returns the fixed type name rather than the bound values, so every instance shows the
        /// same text.
        /// </summary>
        public override string ToString()
        {
            return ("BoundsDoublePolar");
        }

        #endregion

        #region Properties

        /// <summary>
        /// AngleMin property.
        /// </summary>
        [DefaultValue(typeof(double), "0")]
        [Description("Angle minimum value")]
        public double AngleMin
        {
            get
            {
                return (m_dAngleMinUI);
            }
            // Updates the given-value copy and the converted copy, then notifies, even when the
            // new value equals the old one.
            set
            {
                m_dAngleMinUI = value;
                m_dAngleMin = MathRoutines.DegreesAsRadians(value);
                SendDataChangingMessage(this, this, 0, "");
            }
        }

        /// <summary>
        /// AngleMax property.
        /// </summary>
        [DefaultValue(typeof(double), "0")]
        [Description("Angle maximum value")]
        public double AngleMax
        {
            get
            {
                return (m_dAngleMaxUI);
            }
            // Mirrors the AngleMin setter for the maximum pair of fields.
            set
            {
                m_dAngleMaxUI = value; ;
                m_dAngleMax = MathRoutines.DegreesAsRadians(value);
                SendDataChangingMessage(this, this, 0, "");
            }
        }

        /// <summary>
        /// RadiusMin property.
        /// </summary>
        [DefaultValue(typeof(double), "0")]
        [Description("Radius minimum value")]
        public double RadiusMin
        {
            get
            {
                return (m_dRadiusMin);
            }
            // Radius setters store the value directly and notify; no comparison with the other
            // radius bound is made.
            set
            {
                m_dRadiusMin = value;
                SendDataChangingMessage(this, this, 0, "");
            }
        }

        /// <summary>
        /// RadiusMax property.
        /// </summary>
        [DefaultValue(typeof(double), "0")]
        [Description("Radius maximum value")]
        public double RadiusMax
        {
            get
            {
                return (m_dRadiusMax);
            }
            set
            {
                m_dRadiusMax = value;
                SendDataChangingMessage(this, this, 0, "");
            }
        }

        #endregion



    }
}
