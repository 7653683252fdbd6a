using System;
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using System.ComponentModel;
using Arction.Wpf.Charting.TypeConverters;

using Arction.RenderingDefinitions;


namespace Arction.Wpf.Charting
{
	/// <summary>
	/// UnitCircle coordinate point.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(GeneralTypeConverter))]
	[Description("UnitCircle coordinate point.")]
	public class PointUnitCircle : PointRound, IPointUnitCircle
	{
		#region Constructors

		/// <summary>
		/// Creates an instance of chart point. Parent must be set manually.
		/// </summary>
		public PointUnitCircle(IChartNode owner = null)
			: this(0, 0, owner)
		{

		}

		/// <summary>
		/// Creates an instance of chart point. Parent must be set manually.
		/// </summary>
		/// <param name="X">X-value</param>
		/// <param name="Y">Y-value</param>
		public PointUnitCircle(double X, double Y, IChartNode owner = null)
			: base(X, Y, owner)
		{
		}

		/// <summary>
		/// Float coordinates widen to double without loss.
		/// </summary>
		internal PointUnitCircle(PointFloat pointFloat)
			: this(pointFloat.X, pointFloat.Y, null)
		{ }

		#endregion

		#region ClassDestructor

		/// <inheritdoc/>
		protected override void Dispose(bool disposing)
		{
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
		public override void SetValues(double X, double Y)
		{
			// Both values are set before one change notice so the chart redraws once.
			m_Y = Y;
			m_X = X;

			// Passes null where other points pass an empty string for the property name.
			OnPropertyChanged(this, this, 0, null);
		}

		/// <inheritdoc />
		public void SetValues(PointUnitCircle src)
		{
			// Copies raw coordinates from another point and notifies once.
			m_Y = src.m_Y;
			m_X = src.m_X;

			OnPropertyChanged(this, this, 0, null);
		}

		/// <summary>
		/// Performs a shallow copy of the rhs to this instance.
		/// </summary>
		/// <param name="rhs"></param>
		internal void ShallowClone(PointUnitCircle rhs)
		{
			// Copies values without raising a change notice, for internal bulk updates.
			m_Y = rhs.m_Y;
			m_X = rhs.m_X;
		}

		/// <summary>
		/// Returns the string representation of the <see cref="PointUnitCircle"/>.
		/// </summary>
		/// <returns>Returns the string representation of the point</returns>
		[SuppressMessage("Microsoft.Performance", "CA1800:DoNotCastUnnecessarily", Justification = "Is CA-tool bug?")]
		public override string ToString()
		{
			return m_X.ToString() + ", " + m_Y.ToString();
		}

		/// <summary>
		/// Returns the string representation of this point.
		/// </summary>
		/// <param name="format">Format</param>
		/// <returns>String representation of this point</returns>
		public string ToString(string format) 
		{
			return m_X.ToString(format) + ", " + m_Y.ToString(format);
		}

		/// <summary>
		/// The point's coordinates (the drawing code's names).
		/// </summary>
		internal PointDouble YQD()
		{
			return new PointDouble(m_X, m_Y);
		}

		internal PointDouble ufjlk()
		{
			return YQD();
		}

		internal PointDouble GetAxisRatios()
		{
			return YQD();
		}

		internal PointFloat ToPointFloat()
		{
			// Narrows to float, so precision beyond single precision is lost.
			return new PointFloat((float)X, (float)Y);
		}

		#region Y

		/// <summary>
		/// Y-value
		/// </summary>
		[DefaultValue(typeof(double), "0")]
		[Description("Angle value (degrees).")]
		public double Y
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return m_Y;
			}
			[System.Diagnostics.DebuggerStepThrough]
			set
			{
				m_Y = value;
				OnPropertyChanged(this, this, 0, null);
			}
		}
		#endregion
		#region X

		/// <summary>
		/// X-value
		/// </summary>
		[DefaultValue(typeof(double), "0")]
		[Description("Amplitude value.")]
		public double X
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
				OnPropertyChanged(this, this, 0, null);
			}
		}

		#endregion
		#endregion
	}

}
