using System;
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using System.ComponentModel;

using Arction.Wpf.Charting.TypeConverters;


namespace Arction.Wpf.Charting
{
	/// <summary>
	/// Polar point.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(GeneralTypeConverter))]
	[Description("Polar point.")]
	public class PointPolar : PointRound, IPointPolar
	{
		#region Private member variables

		/// <summary>
		/// Angle. Default value is 0.
		/// </summary>
		internal double m_dAngleUI;

		#endregion



		#region Public methods

		#endregion

		#region Constructors

		public PointPolar(IChartNode owner = null)
			: this(0, 0, owner)
		{

		}

		/// <summary>
		/// The base receives amplitude as X and the angle in radians as Y; for example angle 180
		/// gives Y equal to pi.
		/// </summary>
		public PointPolar(double angle, double amplitude, IChartNode owner = null) : base(amplitude, MathRoutines.DegreesAsRadians(angle), owner)
		{
			// Stores the degree value as given so it reads back without rounding from a radian
			// round trip.
			m_Angle = angle;
		}

		#endregion

		#region ClassDestructor

		/// <inheritdoc/>
		protected override void Dispose(bool disposing)
		{
			// NaN marks the angle as no longer valid after disposal.
			m_dAngleUI = double.NaN;
			base.Dispose(disposing);
		}

		#endregion

		#region DesigntimeProperty stuff below

		/// <summary>
		/// Restores ownership links after deserialization.
		/// </summary>
		/// <param name="context">serialization context object</param>
		[OnDeserialized]
		protected void OnDeserialized(StreamingContext context)
		{
			HandleOwnershipArray(this);
		}

		/// <inheritdoc />
		public override void SetValues(double angleUi, double amplitude)
		{
			// The angle setter keeps degrees and radians in step, so m_Y need not be set here.
			m_Angle = angleUi;
			m_X = amplitude;

			OnPropertyChanged(this, this, 0, "");
		}

		/// <inheritdoc/>
		[SuppressMessage("Microsoft.Performance", "CA1800:DoNotCastUnnecessarily", Justification = "Is CA-tool bug?")]
		public override string ToString()
		{
			// Prints degrees, not the stored radians.
			return m_Angle.ToString() + ", " + m_Amplitude.ToString();
		}

		/// <summary>
		/// Returns the string representation of this point.
		/// </summary>
		/// <param name="format">Format</param>
		/// <returns>String representation of this point</returns>
		public string ToString(string format) 
		{
			return m_Angle.ToString(format) + ", " + m_Amplitude.ToString(format);
		}

		#region IPoint Members

		/// <inheritdoc />
		internal double m_Amplitude
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return m_X;
			}
			[System.Diagnostics.DebuggerStepThrough]
			set
			{
				m_X = value;
			}
		}
		#endregion

		/// <summary>
		/// The Angle property of the point. Also updates the AngleRad property
		/// </summary>
		internal double m_Angle
		{
			// Degrees are kept for the UI while m_Y holds the same angle in radians; every setter
			// updates both.
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return m_dAngleUI;
			}
			[System.Diagnostics.DebuggerStepThrough]
			set
			{
				m_dAngleUI = value;
				m_Y = MathRoutines.DegreesAsRadians(value);
			}
		}


		/// <summary>
		/// The AngleRad property of the point. Also update the Angle property
		/// </summary>
		internal double AngleRad
		{
			// Radians live in m_Y; setting them recomputes the degree value, for example pi gives
			// 180.
			get { return m_Y; }
			set
			{
				m_Y = value;
				m_dAngleUI = MathRoutines.RadiansAsDegrees(value);
			}
		}

		#region Angle

		/// <summary>
		/// The Angle property of the point. Also updates the AngleRad property
		/// </summary>
		[DefaultValue(typeof(double), "0")]
		[Description("Angle value (degrees).")]
		public double Angle
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return m_dAngleUI;
			}
			[System.Diagnostics.DebuggerStepThrough]
			set
			{
				m_dAngleUI = value;
				// Unlike the internal setter, this one also notifies the chart.
				m_Y = MathRoutines.DegreesAsRadians(value);
				OnPropertyChanged(this, this, 0, "");
			}
		}


		#endregion
		#region Amplitude

		/// <summary>
		/// The Amplitude property of the point.
		/// </summary>
		[DefaultValue(typeof(double), "0")]
		[Description("Amplitude value.")]
		public double Amplitude
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return m_X;
			}
			[System.Diagnostics.DebuggerStepThrough]
			set
			{
				m_X = value;
				OnPropertyChanged(this, this, 0, "");
			}
		}

		#endregion
		#endregion
	}

}
