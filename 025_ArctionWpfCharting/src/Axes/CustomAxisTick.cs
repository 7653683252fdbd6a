namespace Arction.Wpf.Charting.Axes
{
	using System;
	using System.ComponentModel;
	using Arction.Wpf.Charting;
	using A;


	#region CustomAxisTick

	/// <summary>
	/// <para>
	/// Represents single custom tick of an axis. Custom ticks is nice to display guide line and label for current marker position.
	/// </para>
	/// </summary>
	[ Serializable() ]
	[ Description ("Custom axis tick") ]
	[ TypeConverter( typeof(Arction.Wpf.Charting.TypeConverters.GeneralTypeConverter)) ]
	public class CustomAxisTick : ChartNode
	{
		#region Constructors.

		/// <summary>
		/// Class constructor.
		/// </summary>
		public CustomAxisTick()
		{
		} //Constructor.

		/// <summary>
		/// Class constructor.
		/// 
		/// All properties are serialized.
		/// </summary>
		/// <param name="owner">Owner axis of this CustomTick</param>
		public CustomAxisTick(AxisBase owner) : base(owner)
		{
		} //Constructor.

		/// <summary>
		/// Class constructor.
		/// 
		/// Use this constructor to set custom tick just for displaying purposes.
		/// 
		/// All properties are serialized.
		/// </summary>
		/// <param name="owner">Owner axis</param>
		/// <param name="axisValue">Custom tick position in axes units</param>
		/// <param name="labelText">Text to show</param>
		public CustomAxisTick(AxisBase owner, double axisValue, string labelText) : base(owner)
		{
			// Fields are written directly, not through the properties, so no redraw request is
			// raised per field.
			m_strText = labelText;
			m_dValue = axisValue;
			// Done last so the owner axis sees the finished text and value.
			owner.NLC();
		} //Constructor.

		/// <summary>
		/// Class constructor.
		/// 
		/// All properties are serialized.
		/// </summary>
		/// <param name="owner">Owner axis</param>
		/// <param name="axisValue">Custom tick position in axes units</param>
		/// <param name="labelText">Text to show</param>
		/// <param name="tickLength">How long is custom tick over axis in pixels</param>
		/// <param name="visible">Should custom tick be visible or not. Not visible mean invisible label and tick</param>
		/// <param name="color">Color of custom tick</param>
		/// <param name="style">Custom tick style how gridlines are draw</param>
		public CustomAxisTick(AxisBase owner, double axisValue, string labelText, int tickLength, bool visible,
			System.Windows.Media.Color color, CustomTickStyle style) : base(owner)
		{
			m_strText = labelText;
			m_dValue = axisValue;
			m_color = color;
			m_iLength = tickLength;
			m_bVisible = visible;
			m_style = style;
			// Called after all fields are set, so the owner axis sees the complete tick.
			owner.NLC();
		} //Constructor.

		/// <summary>
		/// Dispose custom tick.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Call base class.
			base.Dispose(disposing);
		}

		/// <summary>
		/// When this object is opened from XML, then serilaization callback function is executed from deserializer.
		/// </summary>
		/// <param name="context"></param>
		[ System.Runtime.Serialization.OnDeserialized() ]
		protected void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
		{
			// Reattaches this tick to its parent chain after deserialization, since the link is
			// not restored by the deserializer.
			this.TDC(this);
		}

		#endregion

		#region Methods.

		/// <summary>
		/// Used by designer to present this class by its type name.
		/// </summary>
		/// <returns>Empty string</returns>
		public override string ToString()
		{
			// An empty string keeps the designer from showing a type name.
			return "";
		} //ToString.

		#endregion

		#region Properties.

		/// <summary>
		/// At what coordinate to draw custom tick.
		/// </summary>
		[ DefaultValue(typeof(double), "0") ]
		[ Description ("Value at axis.") ]
		public double AxisValue
		{
			get
			{
				return m_dValue;
			}
			set
			{
				m_dValue = value;

				// Axis needs redraw.
				this.SDC(this, this, 0u, "");
			}
		}
		internal double m_dValue;

        /// <summary>
        ///  Text to show for custom tick.
        /// </summary>
        [DefaultValue("- - -")]
        [Description("Used to set Label text.")]
		public string LabelText
		{
			get
			{
				return m_strText;
			}
			set
			{
				m_strText = value;

				// Axis needs redraw.
				this.SDC(this, this, 0u, "");
			}
		} //Text.
		/// <summary>
		/// The initial text comes from a shared string table, not a literal; the designer default
		/// of "- - -" is compared against it.
		/// </summary>
		internal string m_strText = global::A.DM.C(4075);


        /// <summary>
        /// Should custom tick be visible? Visibility can be changed via code and custom ticks can appear or disapeare on the fly.
        /// </summary>
        [DefaultValue(true)]
        [Description("Used to define visibility.")]
		public bool Visible
		{
			get
			{
				return m_bVisible;
			}
			set
			{
				m_bVisible = value;

				// Axis needs redraw.
				this.SDC(this, this, 0u, "");
			}
		} //Visible.
		/// <summary>
		/// Starts true, as the DefaultValue attribute says, so the designer saves only a hidden
		/// tick.
		/// </summary>
		internal bool m_bVisible = true;

        /// <summary>
        ///  Lenght of custom tick in pixels, limited to range 0-20.
        ///  Default value is 10.
        /// </summary>
        [DefaultValue(10)]
        [Description("Used to set Tick Length.")]
		public int Length
		{
			get
			{
				return m_iLength;
			}
			set
			{
				// Clamped to 0..20 instead of throwing; for example, 25 is stored as 20 and -3 as
				// 0.
				if(value < 0)
				{
					m_iLength = 0;
				}
				else if (value > 20)
				{
					m_iLength = 20;
				}
				else
				{
					m_iLength = value;
				}

				// Axis needs redraw.
				this.SDC(this, this, 0u, "");
			}
		} //Length.
		/// <summary>
		/// Initialized to match the DefaultValue of 10.
		/// </summary>
		internal int m_iLength = 10;

        /// <summary>
        /// Color of custom tick.
        /// </summary>
        [DefaultValue(typeof(System.Windows.Media.Color), "White")]
        [RefreshProperties(RefreshProperties.All)]
        [Description("Used to set Line color.")]
		public System.Windows.Media.Color Color
		{
			get
			{
				return m_color;
			}
			set
			{
				m_color = value;

				// Axis needs redraw.
				this.SDC(this, this, 0u, "");
			}
		} //Color.

		/// <summary>
		/// Initialized to match the DefaultValue of White.
		/// </summary>
		internal System.Windows.Media.Color m_color = System.Windows.Media.Colors.White;

        /// <summary>
        /// Custom tick style determines how custom gridlines are drawn. 
        /// </summary>
        [DefaultValue(typeof(CustomTickStyle), "TickAndGrid")]
        [Description("Used to set Custom Tick And Grid Style.")]
        public CustomTickStyle Style
		{
			get
			{
				return m_style;
			}
			set
			{
				m_style = value;
				// Axis needs redraw.
				this.SDC(this, this, 0u, string.Empty);
			}
		}
		/// <summary>
		/// No initializer, so the tick starts at the enum's zero value.
		/// </summary>
		internal CustomTickStyle m_style;

		#endregion
	} //CustomAxisTick.

	#endregion CustomAxisTick
}
