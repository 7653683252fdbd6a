/*
 * Holds a border's two colors, style and width as a chart node. Each property setter stores the
 * value and then calls ReportChange, which hands the change to the owner node so the chart sees
 * the edit. Setters do not compare against the old value, so assigning the same value still
 * reports a change.
 */
using System;
using System.Runtime.Serialization;
using System.Drawing;
using System.ComponentModel;

using A;
using Arction.WinForms.Charting.TypeConverters;

namespace Arction.WinForms.Charting
{
	#region TYPE Border
	/// <summary>Border</summary>
	[Serializable]
	[Description("Border class.")]
	[TypeConverter(typeof(GeneralTypeConverter))]
	public class Border : ChartNode
	{
		/// <summary>The primary color</summary>
		internal Color m_color1 = Color.Gray;
		/// <summary>The secondary color</summary>
		internal Color m_color2 = Color.Black;
		/// <summary>Border style</summary>
		internal BorderType m_style = BorderType.Inner;
		/// <summary>Border width</summary>
		internal float m_fWidth = 1.0f * 2f;

		/// <summary>Constructor.</summary>
		public Border()
			: base()
		{
		}

		/// <summary>Constructor.</summary>
		/// <param name="owner">The owner node.</param>
		public Border(IChartNode owner)
			: base(owner)
		{
		}

		#region IDisposable_IMPLEMENTATION

		/// <summary>Dispose method</summary>
		/// <param name="disposing">called by dispose=true and by destructor=false</param>
		protected override void Dispose(Boolean disposing)
		{
			// Border owns nothing extra. Base Dispose clears the owner and chart links and sets
			// the disposed flag. After that, setter calls still reach ReportChange but report
			// nothing, because the chart link is gone.
			base.Dispose(disposing);
		}

		#endregion

		// ************** EXPORT METHODS BELOW ******************
		#region EXPORT METHODS

		/// <summary>On deserialized</summary>
		[OnDeserialized()]
		protected void OnDeserialized(StreamingContext sc)
		{
		}

		/// <summary>Returns the string representation of Border.</summary>
		/// <returns>Chart</returns>
		public override String ToString()
		{
			return "";
		}

		#endregion

		#region PROPERTIES
		/// <summary>Primary color.</summary>
		[DefaultValue(typeof(Color), "Gray")]
		[Description("Primary color.")]
		public Color Color1
		{
			get { return m_color1; }
			set
			{
				m_color1 = value;
				ReportChange(this, this, 0, "");
			}
		}
		/// <summary>Secondary color.</summary>
		[Description("Secondary color.")]
		[DefaultValue(typeof(Color), "Black")]
		public Color Color2
		{
			get { return m_color2; }
			set
			{
				m_color2 = value;
				ReportChange(this, this, 0, "");
			}
		}
		/// <summary>Border style.</summary>
		[Description("Border style.")]
		[DefaultValue(BorderType.Inner)]
		public BorderType Style
		{
			get { return m_style; }
			set
			{
				m_style = value;
				ReportChange(this, this, 0, "");
			}
		}
		/// <summary>Border width.</summary>
		[DefaultValue(typeof(float), "2")]
		[Description("Border width.")]
		public float Width
		{
			get { return m_fWidth; }
			set
			{
				// Negative widths are clamped to zero, so -3 is stored as 0, while zero and
				// positive values are kept as given. The field default 1.0f * 2f is 2, which
				// matches the DefaultValue attribute.
				if (value < 0f)
					m_fWidth = 0f;
				else
					m_fWidth = value;
				ReportChange(this, this, 0, "");
			}
		}
		#endregion
	}

	#endregion // END TYPE Border
}
