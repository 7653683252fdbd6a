using System;
using System.Runtime.Serialization;
using System.Drawing.Drawing2D;
using System.ComponentModel;

using A;
using Arction.WinForms.Charting.TypeConverters;

namespace Arction.WinForms.Charting
{
	#region TYPE BoundsDoublePolar
	/// <summary>Polar boundaries: angle minimum and maximum, radius minimum and maximum</summary>
	[Serializable]
	[Description("Polar boundaries. Angle min...angle max and radius min... radius max.")]
	[TypeConverter(typeof(GeneralTypeConverter))]
	public class BoundsDoublePolar : ChartNode
	{
		/// <summary>The position value on the angle axis in degrees</summary>
		internal double m_dAngleMinUI;
		/// <summary>The position value on the angle axis</summary>
		internal double m_dAngleMin;

		/// <summary>The position value on the angle axis in degrees</summary>
		internal double m_dAngleMaxUI;
		/// <summary>The position value on the angle axis</summary>
		internal double m_dAngleMax;
		/// <summary>The position value on the radius axis</summary>
		internal double m_dRadiusMin;
		/// <summary>The position value on the radius axis</summary>
		internal double m_dRadiusMax;

		/// <summary>Constructor.</summary>
		public BoundsDoublePolar()
			: base()
		{
		}
		/// <summary>Constructor.</summary>
		/// <param name="owner">The owner node.</param>
		public BoundsDoublePolar(IChartNode owner, double angleMin, double angleMax, double radiusMin, double radiusMax)
			: base(owner)
		{
			// Each angle is kept twice: in degrees as given, for the UI, and in radians, for
			// computation. For example, 90 is stored as about 1.5708. Both copies must be updated
			// together.
			m_dAngleMin = MathRoutines.DegreesAsRadians(angleMin);
			m_dAngleMinUI = angleMin;
			m_dAngleMaxUI = angleMax;
			m_dAngleMax = MathRoutines.DegreesAsRadians(angleMax);
			m_dRadiusMin = radiusMin;
			m_dRadiusMax = radiusMax;
		}
		/// <summary>Constructor.</summary>
		public BoundsDoublePolar(double angleMin, double angleMax, double radiusMin, double radiusMax)
			: base()
		{
			m_dAngleMin = MathRoutines.DegreesAsRadians(angleMin);
			m_dAngleMax = MathRoutines.DegreesAsRadians(angleMax);
			m_dAngleMinUI = angleMin;
			m_dAngleMaxUI = angleMax;
			m_dRadiusMin = radiusMin;
			m_dRadiusMax = radiusMax;
		}

		#region IDisposable_IMPLEMENTATION

		/// <summary>Dispose method</summary>
		/// <param name="disposing">called by dispose=true and by destructor=false</param>
		protected override void Dispose(Boolean disposing)
		{
			base.Dispose(disposing);
		}

		#endregion

		/// <summary>Sets the minimum and maximum value of angle and radius axis.</summary>
		public void SetValues(
			double aMin,
			double rMin,
			double aMax,
			double rMax
			)
		{
			// The parameter order is aMin, rMin, aMax, rMax. This differs from the constructors'
			// angleMin, angleMax, radiusMin, radiusMax order, so callers must match it.
			m_dAngleMinUI = aMin;
			m_dAngleMaxUI = aMax;
			m_dAngleMin = MathRoutines.DegreesAsRadians(aMin);
			m_dRadiusMin = rMin;
			m_dAngleMax = MathRoutines.DegreesAsRadians(aMax);
			m_dRadiusMax = rMax;
			// One change report covers all four values. The property setters report once each.
			ReportChange(this, this, 0, "");
		}
		// ************** EXPORT METHODS BELOW ******************
		#region EXPORT METHODS

		/// <summary>On deserialized</summary>
		[OnDeserialized()]
		protected void OnDeserialized(StreamingContext sc)
		{
		}

		/// <summary>Returns the string representation of BoundsDoublePolar.</summary>
		/// <returns>Chart</returns>
		public override String ToString()
		{
			return "";
		}

		#endregion

		#region PROPERTIES

		/// <summary>Angle minimum value</summary>
		[DefaultValue(typeof(double), "0")]
		[Description("Angle minimum value")]
		public double AngleMin
		{
			// Returns the degree value. Rendering code reads the radian fields.
			get { return m_dAngleMinUI; }
			set
			{
				m_dAngleMinUI = value;
				// The radian copy is recomputed on every set, keeping it in step with the degree
				// value.
				m_dAngleMin = MathRoutines.DegreesAsRadians(value);
				ReportChange(this, this, 0, "");
			}
		}
		/// <summary>Angle maximum value</summary>
		[Description("Angle maximum value")]
		[DefaultValue(typeof(double), "0")]
		public double AngleMax
		{
			get { return m_dAngleMaxUI; }
			set
			{
				m_dAngleMaxUI = value;
				m_dAngleMax = MathRoutines.DegreesAsRadians(value);
				ReportChange(this, this, 0, "");
			}
		}
		/// <summary>Radius minimum value</summary>
		[Description("Radius minimum value")]
		[DefaultValue(typeof(double), "0")]
		public double RadiusMin
		{
			get { return m_dRadiusMin; }
			set
			{
				// Radius values are stored without conversion, and any pair of min and max is
				// accepted.
				m_dRadiusMin = value;
				ReportChange(this, this, 0, "");
			}
		}
		/// <summary>Radius maximum value</summary>
		[Description("Radius maximum value")]
		[DefaultValue(typeof(double), "0")]
		public double RadiusMax
		{
			get { return m_dRadiusMax; }
			set
			{
				m_dRadiusMax = value;
				ReportChange(this, this, 0, "");
			}
		}

		#endregion
	}
	#endregion // END TYPE BoundsDoublePolar
}
