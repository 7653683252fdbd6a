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
	/// XYZ point.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(GeneralTypeConverter))]
	[Description("XYZ point.")]
	public partial class PointDoubleXYZ : ChartNode
	{
		#region Private member variables

		/// <summary>
		/// Data item x-value.
		/// </summary>
		internal double m_dX;

		/// <summary>
		/// Data item y-value.
		/// </summary>
		internal double m_dY;

		/// <summary>
		/// Data item z-value.
		/// </summary>
		internal double m_dZ;

		#endregion

		#region Constructors

		/// <summary>
		/// Creates an instance of chart point. Parent must be set manually.
		/// </summary>
		/// <param name="owner">Parent</param>
		/// <param name="x">x-value</param>
		/// <param name="y">y-value</param>
		/// <param name="z">z-value</param>
		public PointDoubleXYZ(IChartNode owner, double x, double y, double z)
			: base(owner)
		{
			// No change notice is raised while constructing.
			m_dX = x;
			m_dY = y;
			m_dZ = z;
		}

		/// <summary>
		/// Default constructor.
		/// </summary>
		public PointDoubleXYZ()
		{
			// Explicit zeroes match the declared defaults of 0.
			m_dX = 0;
			m_dY = 0;
			m_dZ = 0;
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
		/// <param name="z">z-value</param>
		public void SetValues(double x, double y, double z)
		{
			// All three values are stored before one change notice, avoiding three redraws.
			m_dX = x;
			m_dY = y;
			m_dZ = z;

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
				// Each single-axis setter raises its own notice; SetValues is cheaper for several
				// changes.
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
		#region Z

		/// <summary>
		/// Z-value
		/// </summary>
		[DefaultValue(typeof(double), "0")]
		[Description("Z value")]
		public double Z
		{
			get { return m_dZ; }
			set
			{
				m_dZ = value;
				OnPropertyChanged(this, this, 0, "");
			}
		}
		#endregion

		#endregion
	}

}
