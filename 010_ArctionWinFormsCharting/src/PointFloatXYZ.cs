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
    [Description("3D point.")]
    [TypeConverterAttribute(typeof(GeneralTypeConverter))]
    public class PointFloatXYZ : ChartNode
    {
        #region fields
        /// <summary>
        /// Single-precision storage, assigned with no validation.
        /// </summary>
        internal float m_fX;
        internal float m_fY;
        internal float m_fZ;
        #endregion

        #region Public PointFloatXYZ(IChartNode owner, float x, float y, float z)
        /// <summary>
        /// Creates an instance of X,Y,Z Point.
        /// </summary>
        /// <param name="owner">Owning Chart node which this point is part of.</param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="z"></param>
        public PointFloatXYZ(IChartNode owner, float x, float y, float z)
            : base(owner)
        {
            m_fX = x;
            m_fY = y;
            m_fZ = z;
        }
        #endregion
        #region Public PointFloatXYZ(float x, float y, float z)
        /// <summary>
        /// Creates an instance of X,Y,Z Point.
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="z"></param>
        public PointFloatXYZ(float x, float y, float z)
            : base(null)
        {
            // Explicit null owner; the point stays detached until attached to a chart node.
            m_fX = x;
            m_fY = y;
            m_fZ = z;
        }
        #endregion
        #region Public PointFloatXYZ()
        /// <summary>
        /// Creates an instance of X,Y,Z Point.
        /// </summary>
        public PointFloatXYZ()
        {
            // Starts at the origin.
            m_fX = 0;
            m_fY = 0;
            m_fZ = 0;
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

        #region Public void SetValues( float x, float y, float z )
        /// <summary>
        /// Sets X-Y-Z values of the point.
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="z"></param>
        public void SetValues(float x, float y, float z)
        {
            // All three values are set before one notification, avoiding three redraws.
            m_fX = x;
            m_fY = y;
            m_fZ = z;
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
                // Each axis setter notifies on its own; SetValues batches them.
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
        #region Z
        /// <summary>
        /// Z-Value.
        /// </summary>
        [DefaultValue(typeof(float), "0")]
        [Description("Z value")]
        public float Z
        {
            get { return m_fZ; }
            set 
            { 
                m_fZ = value;
                this.WEC(this, this, 0u, "");
            }
        }
        #endregion
        /// <summary>The point as a vector (written for this build from its uses).</summary>
        internal SharpDX.Vector3 GetPointAsVector3()
        {
            return new SharpDX.Vector3(m_fX, m_fY, m_fZ);
        }
    }
}
