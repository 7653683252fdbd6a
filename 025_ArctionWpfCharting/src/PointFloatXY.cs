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
	public partial class PointFloatXY : ChartNode
	{
		#region Private member variables

		/// <summary>
		/// Data item x-value.
		/// </summary>
		internal float m_fX;

		/// <summary>
		/// Data item y-value.
		/// </summary>
		internal float m_fY;

		#endregion

		#region Constructors

		/// <summary>
		/// Creates an instance of chart point. Parent must be set manually.
		/// </summary>
		/// <param name="owner">Parent</param>
		/// <param name="x">x-value</param>
		/// <param name="y">y-value</param>
		public PointFloatXY(IChartNode owner, float x, float y)
			: base(owner)
		{
			// Constructors store values without a change notice.
			m_fX = x;
			m_fY = y;
		}

		/// <summary>
		/// Creates an instance of chart point.
		/// </summary>
		public PointFloatXY()
		{
			// Explicit zeroes match the declared defaults.
			m_fX = 0;
			m_fY = 0;
		}

		/// <summary>
		/// Creates an instance of chart point.
		/// </summary>
		/// <param name="x">x-value</param>
		/// <param name="y">y-value</param>
		public PointFloatXY(float x, float y)
		{

			m_fX = x;
			m_fY = y;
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
		public void SetValues(float x, float y)
		{
			// Both values are stored before one change notice, so the chart redraws once.
			m_fX = x;
			m_fY = y;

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
		[Description("X value")]
		[DefaultValue(typeof(float), "0")]
		public float X
		{
			get { return m_fX; }
			set
			{
				// Each setter notifies separately; SetValues avoids a redraw per axis.
				m_fX = value;
				OnPropertyChanged(this, this, 0, "");
			}
		}
		#endregion
		#region Y    

		/// <summary>
		/// Y-value
		/// </summary>
		[DefaultValue(typeof(float), "0")]
		[Description("Y value")]
		public float Y
		{
			get { return m_fY; }
			set
			{
				m_fY = value;
				OnPropertyChanged(this, this, 0, "");
			}
		}
		#endregion

		#endregion
	}

}
