using System;
using System.Runtime.Serialization;
using System.ComponentModel;

using A;
using Arction.WinForms.Charting.TypeConverters;

namespace Arction.WinForms.Charting
{
	#region TYPE BoundsDoubleXY
	/// <summary>XY boundaries: X minimum and maximum, Y minimum and maximum</summary>
	[Serializable]
	[Description("XY boundaries. X min...X max and Y min... Y max.")]
	[TypeConverter(typeof(GeneralTypeConverter))]
	public class BoundsDoubleXY : ChartNode
	{
		/// <summary>X minimum value</summary>
		internal double m_dXMin;
		/// <summary>X maximum value</summary>
		internal double m_dXMax;
		/// <summary>Y minimum value</summary>
		internal double m_dYMin;
		/// <summary>Y maximum value</summary>
		internal double m_dYMax;

		/// <summary>Constructor.</summary>
		public BoundsDoubleXY()
			: base()
		{
		}
		/// <summary>Constructor.</summary>
		/// <param name="owner">The owner node.</param>
		public BoundsDoubleXY(IChartNode owner, double xMin, double xMax, double yMin, double yMax)
			: base(owner)
		{
			// Values are stored as given. A minimum greater than its maximum is accepted.
			m_dXMin = xMin;
			m_dXMax = xMax;
			m_dYMin = yMin;
			m_dYMax = yMax;
		}
		/// <summary>Constructor.</summary>
		public BoundsDoubleXY(double xMin, double xMax, double yMin, double yMax)
			: base()
		{
			m_dXMin = xMin;
			m_dXMax = xMax;
			m_dYMin = yMin;
			m_dYMax = yMax;
		}

		#region IDisposable_IMPLEMENTATION

		/// <summary>Dispose method</summary>
		/// <param name="disposing">called by dispose=true and by destructor=false</param>
		protected override void Dispose(Boolean disposing)
		{
			base.Dispose(disposing);
		}

		#endregion

		/// <summary>Sets the minimum and maximum value of X and Y.</summary>
		public void SetValues(
			double xMin,
			double xMax,
			double yMin,
			double yMax
			)
		{
			// The order xMin, xMax, yMin, yMax matches the constructors, unlike
			// BoundsDoublePolar.SetValues.
			m_dXMin = xMin;
			m_dXMax = xMax;
			m_dYMin = yMin;
			m_dYMax = yMax;
			// One change report for all four values. Setting XMin, XMax, YMin and YMax separately
			// produces four reports.
			ReportChange(this, this, 0, "");
		}
		// ************** EXPORT METHODS BELOW ******************
		#region EXPORT METHODS

		/// <summary>On deserialized</summary>
		[OnDeserialized()]
		protected void OnDeserialized(StreamingContext sc)
		{
		}

		/// <summary>Returns the string representation of BoundsDoubleXY.</summary>
		/// <returns>Chart</returns>
		public override String ToString()
		{
			return "";
		}

		#endregion

		#region PROPERTIES

		/// <summary>X minimum value</summary>
		[DefaultValue(typeof(double), "0")]
		[Description("X minimum value")]
		public double XMin
		{
			get { return m_dXMin; }
			set
			{
				// Each setter reports its own change, even when the value is unchanged.
				m_dXMin = value;
				ReportChange(this, this, 0, "");
			}
		}
		/// <summary>X maximum value</summary>
		[Description("X maximum value")]
		[DefaultValue(typeof(double), "0")]
		public double XMax
		{
			get { return m_dXMax; }
			set
			{
				m_dXMax = value;
				ReportChange(this, this, 0, "");
			}
		}
		/// <summary>Y minimum value</summary>
		[DefaultValue(typeof(double), "0")]
		[Description("Y minimum value")]
		public double YMin
		{
			get { return m_dYMin; }
			set
			{
				m_dYMin = value;
				ReportChange(this, this, 0, "");
			}
		}
		/// <summary>Y maximum value</summary>
		[Description("Y maximum value")]
		[DefaultValue(typeof(double), "0")]
		public double YMax
		{
			get { return m_dYMax; }
			set
			{
				m_dYMax = value;
				ReportChange(this, this, 0, "");
			}
		}

		#endregion
	}
	#endregion // END TYPE BoundsDoubleXY
}
