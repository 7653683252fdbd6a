#region Using directives
using System;
using System.Diagnostics;
using System.Drawing;
using System.ComponentModel;

using Arction.WinForms.Charting.Axes;
using A;
using System.Drawing.Imaging;
using System.Runtime.Serialization;
using Arction.WinForms.Charting.TypeConverters;
#endregion
namespace Arction.WinForms.Charting
{
	/// <summary>
	/// An Polar coordinate point.
	/// </summary>
	[Serializable]
	[Description( "Polar point." )]
    [TypeConverterAttribute(typeof(GeneralTypeConverter))]
    public class PointPolar:PointRound, IPointPolar
	{
        /// <summary>
        /// Angle in degrees as entered; m_Y keeps the same angle in radians. Both must change
        /// together.
        /// </summary>
        internal double m_dAngleUI = 0;

        #region Public PointPolar(IChartNode owner = null)
        /// <summary>
        /// Creates instance of Polar Point.
        /// </summary>
        /// <param name="owner">Owning chart node.</param>
        public PointPolar(IChartNode owner = null)
            : this(0, 0, owner)
        {

        }
        #endregion
        #region Public PointPolar(double angle, double amplitude)
        /// <summary>
        /// Creates instance of Polar Point.
        /// </summary>
        /// <param name="angle">Angle (degrees).</param>
        /// <param name="amplitude">Amplitude.</param>
        /// <param name="owner">Owning chart node.</param>
        public PointPolar(double angle, double amplitude, IChartNode owner = null)
            : base(amplitude, MathRoutines.DegreesAsRadians(angle), owner)
        {
            // Setting through m_Angle also rewrites m_Y, keeping degrees and radians in step with
            // the base call.
            this.m_Angle = angle;
        }
        #endregion
        #region Public override void Dispose( bool disposing )
        /// <summary>
        /// Override Dispose, to release memory after Point removal.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // NaN marks a disposed point so stale angle reads are visible.
            this.m_dAngleUI = double.NaN;
            base.Dispose(disposing);
        }
        #endregion

        #region OnDeserialized - Set Series reference when chart is deserialized.        
        //Set Series reference when chart is deserialized.
        [OnDeserialized]
        protected void OnDeserialized(StreamingContext context)
        {
            //Initialize Point Reference. It is automatically set as [NonSerialized]
            this.YEC(this);
        }
        #endregion

        #region public override void SetValues(double angleUi, double amplitude)
        /// <summary>
        /// Sets angle and amplitude of point in data coordinates.
        /// </summary>
        /// <param name="angleUi">Angle (degrees).</param>
        /// <param name="amplitude">Amplitude.</param>
        public override void SetValues(double angleUi, double amplitude)
        {
            // m_Angle updates both degrees and radians; writing m_Y alone would leave the degree
            // field stale.
            m_Angle = angleUi;
            m_X = amplitude;

            this.WEC(this, this, 0u, "");
        }
        #endregion
        #region public override string ToString()
        public override string ToString()
		{
            // Angle comes first, then amplitude, joined by a separator string.
            return this.m_Angle.ToString() + A.HM.C(30850) + m_Amplitude.ToString();
		}
        #endregion

        #region public string ToString(string format)
        /// <summary>
        /// Gets String representation of Point contents with specified string format.
        /// </summary>
        /// <param name="format">Float-point number string format (See MSDN).</param>
        /// <returns></returns>
        public string ToString(string format)
        {
            return m_Angle.ToString(format) + A.HM.C(30850) + m_Amplitude.ToString(format);
        }
        #endregion

        #region Internal Properties
        /// <summary>
        /// Amplitude.
        /// </summary>
        internal double m_Amplitude
        {
            [DebuggerStepThrough]
            get { return m_X; }
            [DebuggerStepThrough]
            set
            {
                m_X = value;
            }
        }
        /// <summary>
        /// Angle in (degrees).
        /// </summary>
        internal double m_Angle
        {
            [DebuggerStepThrough]
            get { return this.m_dAngleUI; }
            [DebuggerStepThrough]
            set
            {
                this.m_dAngleUI = value;
                // Example: 180 degrees stores about 3.14159 radians in m_Y.
                m_Y = MathRoutines.DegreesAsRadians(value);
            }
        }
        /// <summary>
        /// Radian view of the angle; setting it recomputes the degree field, e.g. 1.5708 gives
        /// about 90.
        /// </summary>
        internal double AngleRad
        {
            get { return this.m_Y; }
            // Unlike Angle, this setter sends no change notification.
            set
            {
                this.m_Y = value;
                this.m_dAngleUI = MathRoutines.RadiansAsDegrees(value);
            }
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Angle in (degrees).
        /// </summary>
        [Description( "Angle value (degrees)." )]
        [DefaultValue( typeof( double ), "0" )]
        public double Angle
        {
            [DebuggerStepThrough]
            get { return this.m_dAngleUI; }
            [DebuggerStepThrough]
            set 
            { 
                // Same dual update as m_Angle, followed by a change notification.
                this.m_dAngleUI = value;
                m_Y = MathRoutines.DegreesAsRadians(value);
                this.WEC(this, this, 0u, "");
            }
        }

        [DefaultValue(typeof(double), "0")]        
		[Description("Amplitude value.")]
		public double Amplitude
		{
			[DebuggerStepThrough]
			get{return m_X;}
			[DebuggerStepThrough]
            set 
            { 
                m_X = value;
                this.WEC(this, this, 0u, "");
            }
		}
        #endregion
	}
}
