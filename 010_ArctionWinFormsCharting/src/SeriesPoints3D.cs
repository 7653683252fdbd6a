using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Serialization;
using Arction.WinForms.Charting.TypeConverters;

namespace Arction.WinForms.Charting
{
    /// <summary>
    /// An XYZ chart point.
    /// </summary>
    [Serializable]
    [Description("XYZ point.")]
    [TypeConverterAttribute(typeof(GeneralTypeConverter))]
    public class PointDoubleXYZ : ChartNode
    {
        #region fields
        /// <summary>
        /// Coordinates are stored as given, with no range checks.
        /// </summary>
        internal double m_dX;
        internal double m_dY;
        internal double m_dZ;
        #endregion

        #region Public PointDoubleXYZ(IChartNode owner, double x, double y, double z)
        /// <summary>
        /// Creates an instance of X,Y,Z Point.
        /// </summary>
        /// <param name="owner">Owning Chart node which this point is part of.</param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="z"></param>
        public PointDoubleXYZ(IChartNode owner, double x, double y, double z)
            : base(owner)
        {
            m_dX = x;
            m_dY = y;
            m_dZ = z;
        }
        #endregion
        #region Public PointDoubleXYZ()
        /// <summary>
        /// Creates an instance of X,Y,Z Point.
        /// </summary>
        public PointDoubleXYZ()
        {
            m_dX = 0;
            m_dY = 0;
            m_dZ = 0;
        }
        #endregion

        #region Public override void Dispose( bool disposing )
        /// <summary>
        /// Disposes the Point, and releases unmamaged resources.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
        #endregion

        #region Public void SetValues( double x, double y, double z)
        /// <summary>
        /// Sets X-Y-Z values of the point.
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="z"></param>
        public void SetValues(double x, double y, double z)
        {
            // All three values change before one notification, rather than three through the
            // property setters.
            m_dX = x;
            m_dY = y;
            m_dZ = z;
            this.WEC(this, this, 0u, "");
        }
        #endregion
        #region OnDeserialized
        [OnDeserialized()]
        protected void OnDeserialized(StreamingContext context)
        {
        }
        #endregion

        #region Public override string ToString()
        public override string ToString()
        {
            return "";
        }
        #endregion

        #region X
        /// <summary>
        /// X-Value.
        /// </summary>
        [DefaultValue(typeof(double), "0")]
        [Description("X value")]
        public double X
        {
            get { return m_dX; }
            set 
            { 
                // Each axis setter sends its own change notification.
                m_dX = value;
                this.WEC(this, this, 0u, "");
            }
        }
        #endregion
        #region Y
        /// <summary>
        /// Y-Value.
        /// </summary>
        [DefaultValue(typeof(double), "0")]
        [Description("Y value")]
        public double Y
        {
            get { return m_dY; }
            set 
            { 
                m_dY = value;
                this.WEC(this, this, 0u, "");
            }
        }
        #endregion
        #region Z
        /// <summary>
        /// Z-Value.
        /// </summary>
        [DefaultValue(typeof(double), "0")]
        [Description("Z value")]
        public double Z
        {
            get { return m_dZ; }
            set 
            { 
                m_dZ = value;
                this.WEC(this, this, 0u, "");
            }
        }
        #endregion
    }
    /// <summary>
    /// An XY chart point.
    /// </summary>
    [Serializable]
    [Description("XY point.")]
    [TypeConverterAttribute(typeof(GeneralTypeConverter))]
    public class PointFloatXY : ChartNode
    {
        #region fields
        /// <summary>
        /// Single-precision storage; doubles passed in by callers lose precision.
        /// </summary>
        internal float m_fX;
        internal float m_fY;
        #endregion

        #region Public PointFloatXY(IChartNode owner, float x, float y)
        /// <summary>
        /// Creates an instance of X,Y Point.
        /// </summary>
        /// <param name="owner">Owning Chart node, which this point is part of.</param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        public PointFloatXY(IChartNode owner, float x, float y)
            : base(owner)
        {
            m_fX = x;
            m_fY = y;
        }
        #endregion
        #region Public PointFloatXY()
        /// <summary>
        /// Creates an instance of X,Y Point.
        /// </summary>
        public PointFloatXY()
        {
            m_fX = 0;
            m_fY = 0;
        }
        #endregion
        #region Public PointFloatXY(float x, float y)
        /// <summary>
        /// Creates an instance of X,Y Point.
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        public PointFloatXY(float x, float y)
        {
            // No owner is set here, so changes notify no parent until the point is linked.
            m_fX = x;
            m_fY = y;
        }
        #endregion

        #region Public override void Dispose( bool disposing )
        /// <summary>
        /// Disposes the Point, and releases unmamaged resources.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
        #endregion
        #region Public void SetValues( float x, float y )
        /// <summary>
        /// Sets X-Y values of the point.
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        public void SetValues(float x, float y)
        {
            // Both values change before one notification.
            m_fX = x;
            m_fY = y;
            this.WEC(this, this, 0u, "");
        }
        #endregion
        #region OnDeserialized
        [OnDeserialized()]
        protected void OnDeserialized(StreamingContext context)
        {
        }
        #endregion

        #region Public override string ToString()
        public override string ToString()
        {
            return "";
        }
        #endregion

        #region X
        /// <summary>
        /// X-Value.
        /// </summary>
        [DefaultValue(typeof(float), "0")]
        [Description("X value")]
        public float X
        {
            get { return m_fX; }
            set 
            { 
                m_fX = value;
                this.WEC(this, this, 0u, "");
            }
        }
        #endregion
        #region Y
        /// <summary>
        /// Y-Value.
        /// </summary>
        [DefaultValue(typeof(float), "0")]
        [Description("Y value")]
        public float Y
        {
            get { return m_fY; }
            set 
            { 
                m_fY = value;
                this.WEC(this, this, 0u, "");
            }
        }
        #endregion
    }
}
