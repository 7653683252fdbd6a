using System.ComponentModel;
using Arction.Wpf.Charting.TypeConverters;
using System;

/*
Cartesian bounds.   
 */
namespace Arction.Wpf.Charting
{
	/// <summary>
	/// BoundsDoubleXY. XY bounds: x min...x max and y min...y max.
	/// </summary>
    [Serializable]
    [TypeConverter(typeof(GeneralTypeConverter))]
    [Description("XY boundaries. X min...X max and Y min... Y max.")]
    public class BoundsDoubleXY : ChartNode
    {
        /// <summary>
        /// Cartesian limits in axis units. Nothing enforces that a minimum is less than its
        /// maximum.
        /// </summary>
        internal double m_dXMin;
        internal double m_dXMax;
        internal double m_dYMin;
        internal double m_dYMax;

        #region Constructors

        /// <summary>
		/// BoundsDoubleXY constructor.
		/// </summary>
		public BoundsDoubleXY()
		{
		}

		/// <summary>
		/// BoundsDoubleXY constructor.
		/// </summary>
		/// <param name="owner"></param>
		/// <param name="xMin"></param>
		/// <param name="xMax"></param>
		/// <param name="yMin"></param>
		/// <param name="yMax"></param>
		public BoundsDoubleXY(IChartNode owner, double xMin, double xMax, double yMin, double yMax)
            :base(owner)
		{
			// The constructors assign values directly and send no change message.
			m_dXMin = xMin;
			m_dXMax = xMax;
			m_dYMin = yMin;
			m_dYMax = yMax;
		}

		/// <summary>
		/// BoundsDoubleXY constructor.
		/// </summary>
		/// <param name="xMin"></param>
		/// <param name="xMax"></param>
		/// <param name="yMin"></param>
		/// <param name="yMax"></param>
		public BoundsDoubleXY(double xMin, double xMax, double yMin, double yMax)
		{
			m_dXMin = xMin;
			m_dXMax = xMax;
			m_dYMin = yMin;
			m_dYMax = yMax;
        }

		#endregion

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
        /// <param name="xMin"></param>
        /// <param name="xMax"></param>
        /// <param name="yMin"></param>
        /// <param name="yMax"></param>
        public void SetValues(double xMin, double xMax, double yMin, double yMax)
        {
            // The four values are set first and one message is sent after, so listeners see the
            // whole new rectangle at once.
            m_dXMin = xMin;
            m_dXMax = xMax;
            m_dYMin = yMin;
            m_dYMax = yMax;
            //
            SendDataChangingMessage(this, this, 0, "");
        }

        /// <summary>
        /// Notifies the owner once deserialization has restored the fields.
        /// </summary>
        [System.Runtime.Serialization.OnDeserialized]
        protected void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
        {
            DeserNotify(this);
        }

        #region Overrides

        public override string ToString()
        {
            // Fixed type name for display purposes, not a value dump.
            return ("BoundsDoubleXY");
        }
        
        #endregion

        #region Properties

        /// <summary>
        /// XMin property.
        /// </summary>
        [DefaultValue(typeof(double), "0")]
        [Description("X minimum value")]
        public double XMin
        {
            get
            {
                return (m_dXMin);
            }
            set
            {
                // Every setter sends a change message, even if the new value equals the old one.
                m_dXMin = value;
                SendDataChangingMessage(this, this, 0, "");
            }
        }

        /// <summary>
        /// XMax property.
        /// </summary>
        [DefaultValue(typeof(double), "0")]
        [Description("X maximum value")]
        public double XMax
        {
            get
            {
                return (m_dXMax);
            }
            set
            {
                m_dXMax = value;
                SendDataChangingMessage(this, this, 0, "");
            }
        }

        /// <summary>
        /// YMin property.
        /// </summary>
        [DefaultValue(typeof(double), "0")]
        [Description("Y minimum value")]
        public double YMin
        {
            get
            {
                return (m_dYMin);
            }
            set
            {
                m_dYMin = value;
                SendDataChangingMessage(this, this, 0, "");
            }
        }

        /// <summary>
        /// YMax property.
        /// </summary>
        [DefaultValue(typeof(double), "0")]
        [Description("Y maximum value")]
        public double YMax
        {
            get
            {
                return (m_dYMax);
            }
            set
            {
                m_dYMax = value;
                SendDataChangingMessage(this, this, 0, "");
            }
        }

        #endregion
    }
}
