using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.Serialization;
using A;
using Arction.WinForms.Charting.TypeConverters;
using Arction.RenderingDefinitions;

namespace Arction.WinForms.Charting
{
    /// <summary>
    /// A unit circle coordinate point.
    /// </summary>
    [Serializable]
    [TypeConverterAttribute(typeof(GeneralTypeConverter))]
    [Description("UnitCircle coordinate point.")]
    public class PointUnitCircle : PointRound, IPointUnitCircle
    {
        #region Public PointUnitCircle(IChartNode owner = null)
        /// <summary>
        /// X-Y Point.
        /// </summary>
        public PointUnitCircle(IChartNode owner = null)
            : this(0, 0, owner)
        {

        }
        #endregion

        #region Public PointUnitCircle(double X, double Y, IChartNode owner = null)
        /// <summary>
        /// X-Y Point.
        /// </summary>
        /// <param name="X"></param>
        /// <param name="Y"></param>
        public PointUnitCircle(double X, double Y, IChartNode owner = null)
            : base(X, Y, owner)
        {
            
        }
        #endregion
        #region Internal PointUnitCircle(PointFloat point)
        /// <summary>
        /// Converts a float point to a detached unit-circle point with no owner.
        /// </summary>
        internal PointUnitCircle(PointFloat point)
            : this(point.X, point.Y, null)
        {
        }
        #endregion
        #region Public override void Dispose( bool disposing )
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
        #endregion
        #region OnDeserialized - Sets Series reference when chart is deserialized.
        //Set Series reference when chart is deserialized.
        [OnDeserialized()]
        protected void OnDeserialized(StreamingContext context)
        {
            // Relinks the node to its parent after deserialization.
            this.YEC(this);
        }
        #endregion

        #region Public override void SetValues(double X, double Y)
        /// <summary>
        /// Sets X and Y coordinates of point in data coordinates.
        /// </summary>
        /// <param name="X"></param>
        /// <param name="Y"></param>
        public override void SetValues(double X, double Y)
        {
            // Both coordinates are stored before one notification.
            m_Y = Y;
            m_X = X;    
            this.WEC(this, this, 0u, null);
        }
        #endregion
        #region public void SetValues(PointUnitCircle src)
        /// <summary>
        /// Sets X and Y coordinates of point from another point.
        /// </summary>
        /// <param name="src"></param>
        public void SetValues(PointUnitCircle src)
        {
            this.m_Y = src.m_Y;
            this.m_X = src.m_X;
            this.WEC(this, this, 0u, null);
        }
        #endregion
        #region internal void CopyValues(PointUnitCircle src)
        /// <summary>
        /// Copies without notifying, for bulk updates where the caller handles the refresh.
        /// </summary>
        internal void CopyValues(PointUnitCircle src)
        {
            this.m_Y = src.m_Y;
            this.m_X = src.m_X;
        }
        #endregion

        #region Public override string ToString()
        public override string ToString()
		{
            // X first, then Y, joined by a separator string.
            return this.m_X.ToString() + A.HM.C(30850) + m_Y.ToString();
		}
        #endregion

        #region Public string ToString(string format)
        /// <summary>
        /// Gets String representation of Point contents with specified string format.
        /// </summary>
        /// <param name="format">Float-point number string format (See MSDN).</param>
        /// <returns></returns>
        public string ToString(string format)
        {            
            return m_X.ToString(format) + A.HM.C(30850) + m_Y.ToString(format);
        }
        #endregion

        /// <summary>The point as a float point (the name the round views call it by).</summary>
        internal Arction.RenderingDefinitions.PointFloat AED()
        {
            return ToPointFloat();
        }

        #region internal PointFloat ToPointFloat()
        internal Arction.RenderingDefinitions.PointFloat ToPointFloat()
        {
            // Narrowing to float loses precision, e.g. 0.1 becomes about 0.100000001.
            return new Arction.RenderingDefinitions.PointFloat((float)this.X, (float)this.Y);
        }
        #endregion


        #region Public Properties

        #region Public double Y {get;set;}
        /// <summary>
        /// Angle in (degrees).
        /// </summary>
        [Description("Angle value (degrees).")]
        [DefaultValue(typeof(double), "0")]        
        public double Y
        {
            // The description says angle, but the value is stored and returned as given without
            // any degree conversion.
            [DebuggerStepThrough]
            get { return m_Y; }
            [DebuggerStepThrough]
            set 
            { 
                m_Y = value;
                this.WEC(this, this, 0u, null);
            }
        }
        #endregion
        #region Public double X {get;set;}
        [Description("Amplitude value.")]
        [DefaultValue(typeof(double), "0")]
        public double X
        {
            [DebuggerStepThrough]
            get { return m_X; }
            // The description says amplitude, but this is the plain X coordinate.
            [DebuggerStepThrough]
            set 
            { 
                m_X = value;
                this.WEC(this, this, 0u, null);
            }
        }
        #endregion

        #endregion
    }
}
