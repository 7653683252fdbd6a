using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Serialization;
using Arction.WinForms.Charting.TypeConverters;

namespace Arction.WinForms.Charting
{
    /// <summary>
    /// An XY chart point.
    /// </summary>
    [Serializable]
    [TypeConverterAttribute(typeof(GeneralTypeConverter))]
    [Description("XY point.")]
    public class PointDoubleXY : ChartNode
    {
        #region fields
        /// <summary>
        /// Coordinates are stored as given; no range or NaN check is made.
        /// </summary>
        internal double m_dX;
        internal double m_dY;
        #endregion

        #region Public PointDoubleXY(IChartNode owner, double x, double y)
        /// <summary>
        /// Creates an instance of X,Y Point.
        /// </summary>
        /// <param name="owner">Owning Chart node, which this point is part of.</param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        public PointDoubleXY(IChartNode owner, double x, double y)
            : base(owner)
        {
            m_dX = x;
            m_dY = y;
        }
        #endregion
        #region Public PointDoubleXY(double x, double y)
        /// <summary>
        /// Creates an instance of X,Y Point.
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        public PointDoubleXY(double x, double y)
        {
            // Without an owner argument the base default constructor runs, so the point starts
            // unattached.
            m_dX = x;
            m_dY = y;
        }
        #endregion

        #region Public PointDoubleXY()
        /// <summary>
        /// Creates an instance of X,Y Point.
        /// </summary>
        public PointDoubleXY()
        {
            m_dX = 0;
            m_dY = 0;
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

        #region Public void SetValues( double x, double y )
        /// <summary>
        /// Sets X-Y values of the point.
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        public void SetValues(double x, double y)
        {
            // Both values are set before one notification; the X and Y setters each notify
            // separately.
            m_dX = x;
            m_dY = y;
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
    }
}
