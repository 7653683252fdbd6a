using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using System.ComponentModel;

using Arction.Wpf.Charting.TypeConverters;


namespace Arction.Wpf.Charting
{
	/// <summary>
	/// RGB point.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(GeneralTypeConverter))]
	[Description("RGB point.")]
	public class PointRGB : ChartNode
	{
		#region Private member variables

		/// <summary>
		/// Data item r-value.
		/// </summary>
		internal float m_fR;

		/// <summary>
		/// Data item g-value.
		/// </summary>
		internal float m_fG;

		/// <summary>
		/// Data item b-value.
		/// </summary>
		internal float m_fB;

		#endregion

		#region Constructors

		/// <summary>
		/// Creates an instance of chart point. Parent must be set manually.
		/// </summary>
		/// <param name="owner">Parent</param>
		/// <param name="r">r-value</param>
		/// <param name="g">g-value</param>
		/// <param name="b">b-value</param>
		public PointRGB(IChartNode owner, float r, float g, float b)
			: base(owner)
		{
			// No change notice is raised while constructing; the point is not yet shown.
			m_fR = r;
			m_fG = g;
			m_fB = b;
		}

		/// <summary>
		/// Creates an instance of chart point. Parent must be set manually.
		/// </summary>
		/// <param name="r">r-value</param>
		/// <param name="g">g-value</param>
		/// <param name="b">b-value</param>
		public PointRGB(float r, float g, float b)
			: base(null)
		{
			m_fR = r;
			m_fG = g;
			m_fB = b;
		}


		/// <summary>
		/// Default constructor.
		/// </summary>
		public PointRGB()
		{
			// Explicit zeroes match the declared default of 0 for each channel.
			m_fR = 0;
			m_fG = 0;
			m_fB = 0;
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
		/// <param name="r">r-value</param>
		/// <param name="g">g-value</param>
		/// <param name="b">b-value</param>
		public void SetValues(float r, float g, float b)
		{
			// All three channels are set before one change notice, so the chart redraws once
			// instead of three times.
			m_fR = r;
			m_fG = g;
			m_fB = b;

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
			// Rebuilds owner links lost in serialization.
			HandleOwnershipArray(this);
		}

		/// <inheritdoc/>
		[SuppressMessage("Microsoft.Performance", "CA1800:DoNotCastUnnecessarily", Justification = "Is CA-tool bug?")]
		public override string ToString()
		{
			return "";
		}

		#region R

		/// <summary>
		/// R value
		/// </summary>
		[DefaultValue(typeof(float), "0")]
		[Description("R value")]
		public float R
		{
			get { return m_fR; }
			set
			{
				m_fR = value;
				OnPropertyChanged(this, this, 0, "");
			}
		}
		#endregion
		#region G

		/// <summary>
		/// G value
		/// </summary>
		[DefaultValue(typeof(float), "0")]
		[Description("G value")]
		public float G
		{
			get { return m_fG; }
			set
			{
				m_fG = value;
				OnPropertyChanged(this, this, 0, "");
			}
		}

		#endregion

		#region B

		/// <summary>
		/// B value
		/// </summary>
		[DefaultValue(typeof(float), "0")]
		[Description("B value")]
		public float B
		{
			get { return m_fB; }
			set
			{
				m_fB = value;
				OnPropertyChanged(this, this, 0, "");
			}
		}

		#endregion

		#endregion
	}

}
