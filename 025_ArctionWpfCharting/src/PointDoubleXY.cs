using System;
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using System.ComponentModel;

using Arction.Wpf.Charting.TypeConverters;

#pragma warning disable 0659

namespace Arction.Wpf.Charting
{
	/// <summary>
	/// XY point.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(GeneralTypeConverter))]
	[Description("XY point.")]
	public class PointDoubleXY : ChartNode
	{

		#region Private member variables

		/// <summary>
		/// Data item x-value.
		/// </summary>
		internal double m_dX;

		/// <summary>
		/// Data item y-value.
		/// </summary>
		internal double m_dY ;

		#endregion

		#region Constructors

		/// <summary>
		/// Creates an instance of chart point. Parent must be set manually.
		/// </summary>
		/// <param name="owner">Parent</param>
		/// <param name="x">x-value</param>
		/// <param name="y">y-value</param>
		public PointDoubleXY(IChartNode owner, double x, double y)
			: base(owner)
		{
			// The constructors raise no change notice.
			m_dX = x;
			m_dY = y;
		}

		/// <summary>
		/// Creates an instance of chart point.
		/// </summary>
		/// <param name="x">x-value</param>
		/// <param name="y">y-value</param>
		public PointDoubleXY(double x, double y)
		{
			m_dX = x;
			m_dY = y;
		}

		/// <summary>
		/// Default constructor.
		/// </summary>
		public PointDoubleXY()
		{
			// Explicit zeroes match the declared defaults.
			m_dX = 0;
			m_dY = 0;
		}

		#endregion

		#region ClassDestructor

		/// <inheritdoc/>
		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Sets the values in the point.
		/// </summary>
		/// <param name="x">x-value</param>
		/// <param name="y">y-value</param>
		public void SetValues(double x, double y)
		{
			// Both coordinates are set before a single change notice, so the chart redraws once.
			m_dX = x;
			m_dY = y;

			OnPropertyChanged(this, this, 0, "");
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
			// Rebuilds owner links that serialization does not keep.
			HandleOwnershipArray(this);
		}

		/// <inheritdoc/>
		[SuppressMessage("Microsoft.Performance", "CA1800:DoNotCastUnnecessarily", Justification = "Is CA-tool bug?")]
		public override string ToString()
		{
			return "";
		}

		#region X

		/// <summary>
		/// X-value
		/// </summary>
		[DefaultValue(typeof(double), "0")]
		[Description("X value")]
		public double X
		{
			get { return m_dX; }
			set
			{
				// Each setter notifies on its own; use SetValues to change both with one redraw.
				m_dX = value;
				OnPropertyChanged(this, this, 0, "");
			}
		}


		#endregion

		#region Y

		/// <summary>
		/// Y-value
		/// </summary>
		[DefaultValue(typeof(double), "0")]
		[Description("Y value")]
		public double Y
		{
			get { return m_dY; }
			set
			{
				m_dY = value;
				OnPropertyChanged(this, this, 0, "");
			}
		}
		#endregion

		#endregion
	}

}
