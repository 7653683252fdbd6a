using System;
using System.ComponentModel;
using System.Runtime.Serialization;

using System.Drawing;
using Arction.WinForms.Charting.TypeConverters;


#pragma warning disable 1591

namespace Arction.WinForms.Charting.Axes
{
	/// <summary>
	/// Custom axis tick
	/// </summary>
	[TypeConverter(typeof(GeneralTypeConverter))]
	[Serializable()]
	[Description("Custom axis tick")]
	public class CustomAxisTick : ChartNode
	{
		internal double m_dValue;
		internal CustomTickStyle m_style;
		/// <summary>
		/// The label is empty by default. Ticks start visible, 10 px long and white.
		/// </summary>
		internal string m_strText			= "";
		internal bool m_bVisible                    = true;
		internal int m_iLength				= 10;
		internal Color m_color				= Color.White;

		public CustomAxisTick() { }
		public CustomAxisTick(AxisBase owner) : base(owner) { }

		/// <summary>
		/// Create CustomAxisTick
		/// </summary>
		public CustomAxisTick(AxisBase owner, double axisValue, string labelText) : 
		base(owner)
		{
			// Fields are set directly, so no per-field change event fires during construction.
			m_strText = labelText;
			m_dValue = axisValue;

			// The owner is dereferenced here, so this constructor requires a non-null owner. It is
			// told its custom tick set changed once the value and text are in place.
			owner.InvalidateCustomTicks();
		}
		
		/// <summary>
		/// Crate CustomAxisTick
		/// </summary>
		public CustomAxisTick(AxisBase owner, double axisValue, string labelText,
		int tickLength, bool visible, Color color, CustomTickStyle style) : 
		base(owner)
		{
			// All fields are written directly, bypassing the Length clamp: a tickLength outside
			// 0..20 is stored as given.
			m_strText = labelText;
			m_dValue = axisValue;
			m_color = color;
			m_iLength = tickLength;
			m_bVisible = visible;
			m_style = style;

			// Requires a non-null owner. Its custom tick set is invalidated after every field is
			// assigned.
			owner.InvalidateCustomTicks();
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}
		

		//-------
		//METHODS
		//-------

		/// <summary>
		/// Method for deserialization callback to perform management operations.
		/// </summary>
		[OnDeserialized()]
		protected void OnDeserialized(StreamingContext context)
		{

		}//end OnDeserialized()


		/// <summary>
		/// Overridden method that converts the value of this instance to a System.String.
		/// </summary>
		public override string ToString() { return ""; }//end ToString()


		//----------
		//PROPERTIES
		//----------

		/// <summary>
		/// Used to specify tick value at axis.
		/// </summary>
		[Description("Value at axis.")]
		[DefaultValue(typeof(double), "0")]
		public double AxisValue
		{
			get { return this.m_dValue; }
			set
			{
				this.m_dValue = value;
				FireChangedEvent(this, this, 0u, "");
			}
		}
		
		/// <summary>
		/// Used to set CustomTick Label text.
		/// </summary>
		[Description("Used to set Label text.")]		
		[DefaultValue("- - -")]
		public string LabelText
		{
			get {return m_strText;}
			set
			{
				m_strText = value;
				FireChangedEvent(this, this, 0u, "");
			}
		}

		/// <summary>
		/// Used to define Custom Tick visibility.
		/// </summary>
		[Description("Used to define visibility.")]
		[DefaultValue(true)]
		public bool Visible
		{
			get { return m_bVisible; }
			set
			{
				m_bVisible = value;
				FireChangedEvent(this, this, 0u, "");
			}
		}//end Visible

		/// <summary>
		/// Used to set Custom Tick Length.
		/// </summary>
		[Description("Used to set Tick Length.")]		
		[DefaultValue(10)]
		public int Length
		{
			get { return m_iLength; }
			set
			{
				// Length is clamped to 0..20. For example, -5 becomes 0 and 35 becomes 20. The
				// event still fires after clamping.
				if(value < 0)
					m_iLength = 0;
				else if(value > 20)
					m_iLength = 20;
				else
					m_iLength = value;

				FireChangedEvent(this, this, 0u, "");
			}
		}

		/// <summary>
		/// Used to set CustomTick Line color.
		/// </summary>
		[Description("Used to set Line color.")]		
		[DefaultValue(typeof(Color), "White")]
		[RefreshProperties(RefreshProperties.All)]
		public Color Color
		{
			get {return m_color;}
			set
			{
				m_color = value;
				FireChangedEvent(this, this, 0u, "");
			}
		}

		/// <summary>
		/// Used to set CustomTick And Grid Style.
		/// </summary>
		[Description("Used to set Custom Tick And Grid Style.")]		
		[DefaultValue(typeof(CustomTickStyle), "TickAndGrid")]
		public CustomTickStyle Style
		{
			get { return m_style; }
			set
			{
				m_style = value;
				FireChangedEvent(this, this, 0u, "");
			}

		}
	}//end CustomAxisTick

}//end namespace
