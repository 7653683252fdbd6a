#region Using directives
using System;
using System.Drawing;
using System.ComponentModel;

using Arction.WinForms.Charting.Axes;
using A;
using System.Runtime.Serialization;
using Arction.WinForms.Charting.TypeConverters;
#endregion
namespace Arction.WinForms.Charting
{
    /// <summary>
    /// A Round Chart point.
    /// </summary>
    [Serializable]
    [Description("Round chart point.")]
    [TypeConverterAttribute(typeof(GeneralTypeConverter))]
    public abstract class PointRound : ChartNode, IPointRound
    {
        #region fields following
        /// <summary>
        /// Shared storage: PointPolar keeps amplitude in m_X and the angle in radians in m_Y;
        /// PointUnitCircle keeps its coordinates here directly.
        /// </summary>
        protected double m_X, m_Y;
        #endregion

        #region public abstract void SetValues(double X, double Y);
        /// <summary>
        /// Sets X and Y coordinates of point in data coordinates.
        /// </summary>
        /// <param name="X"></param>
        /// <param name="Y"></param>
        public abstract void SetValues(double X, double Y);
        #endregion        

        #region Constructors
        #region Public PointRound()
        /// <summary>
        /// X-Y Point.
        /// </summary>
        public PointRound() 
            :base(null) 
        { 
            
        }
        #endregion
        #region Public PointRound(IChartNode owner)
        /// <summary>
        /// X-Y Point.
        /// </summary>
        /// <param name="owner"></param>
        public PointRound(IChartNode owner)
            : base(owner)
        {

        }
        #endregion
        #region Internal PointRound(double x, double y, IChartNode owner = null)
        /// <summary>
        /// Internal only; the values are stored raw with no notification.
        /// </summary>
        internal PointRound(double x, double y, IChartNode owner = null)
            : base(owner)
        {
            this.m_X = x;
            this.m_Y = y;
        }
        #endregion
        #endregion

        #region Public override void Dispose( bool disposing )
        /// <summary>
        /// Override Dispose, to release memory after Point removal.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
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
    }
}
