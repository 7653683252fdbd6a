using System;
using Arction.WPF.LightningChartUltimate;
using System.Windows;
using Arction.WPF.LightningChartUltimate.Titles;
using System.ComponentModel;
using System.Windows.Media;
using Arction.WPF.LightningChartUltimate.TypeConverters;


namespace Arction.WPF.LightningChartUltimate.Titles {
	/// <summary>   Event marker title shows text near an event marker. </summary>
	[Serializable, TypeConverter(typeof(GeneralTypeConverter))]
	[Description("Event marker title shows text near an event marker.")]
	public class EventMarkerTitle : BorderedFilledTitle {

		/// <summary>   Vertical alignment. </summary>
		internal AlignmentVertical m_enumVertAlign = AlignmentVertical.Bottom;
		/// <summary>   Horizontal alignment. </summary>
		internal AlignmentHorizontal m_enumHorizAlign = AlignmentHorizontal.Center;
		/// <summary>   Text distance. </summary>
		internal int m_iDistance = 2;

		/// <summary>   Default constructor. </summary>
		public EventMarkerTitle() : base () {}

		/// <summary>   Constructor with owner parameter. Owner is used for optimization principles. </summary>
		///
		/// <param name="owner">
		/// Owner instance. 
		/// </param>
		public EventMarkerTitle(IChartNode owner)
			: base(owner) {}

		/// <summary>   Construct instance and setup text. </summary>
		///
		/// <param name="owner">
		/// Node owner. 
		/// </param>
		/// <param name="text">
		/// Text. 
		/// </param>
		/// <param name="horizAlign">
		/// Horizontal alignment. 
		/// </param>
		/// <param name="vertAlign">
		/// Vertical alignment. 
		/// </param>
		/// <param name="font">
		/// Font. 
		/// </param>
		/// <param name="color">
		/// Color. 
		/// </param>
		/// <param name="angle">
		/// Angle. 
		/// </param>
		/// <param name="distance">
		/// Distance from marker in pixels. 
		/// </param>
		/// <param name="shadow">
		/// Shadow. 
		/// </param>
		public EventMarkerTitle(IChartNode owner, string text, AlignmentHorizontal horizAlign, AlignmentVertical vertAlign, WPFFont font, Color color, double angle, int distance, TextShadow shadow) : base(owner) {
			// Fields are assigned before the dependency properties so each changed callback finds
			// an equal field value and returns early, raising no notification during construction.
			m_strTitleText = text;
			m_enumVertAlign = vertAlign;
			m_enumHorizAlign = horizAlign;
			m_font = font;
			m_dAngle = angle;
			m_shadow = shadow;
			m_iDistance = distance;
			m_color = ConversionRoutines.B(color);
			SetCurrentValue(TextProperty, m_strTitleText);
			SetCurrentValue(VerticalAlignProperty, m_enumVertAlign);
			SetCurrentValue(HorizontalAlignProperty, m_enumHorizAlign);
			SetCurrentValue(FontProperty, m_font);
			// The property takes the WPF color while the field holds the converted drawing color.
			SetCurrentValue(ColorProperty, color);
			SetCurrentValue(AngleProperty, m_dAngle);
			SetCurrentValue(ShadowProperty, m_shadow);
			SetCurrentValue(DistanceProperty, m_iDistance);
			// A shadow passed in by the caller is reattached to this title as its owner.
			if(m_shadow != null) m_shadow.SetSubNodeOwners(this);
		}

		/// <summary>   Identifies the VerticalAlign dependency property. </summary>
		public static readonly DependencyProperty VerticalAlignProperty = DependencyProperty.Register(global::A.DK.B(1133), typeof(AlignmentVertical), typeof(EventMarkerTitle), new PropertyMetadata(AlignmentVertical.Bottom, new PropertyChangedCallback(VerticalAlignChanged)));

		/// <summary>   Identifies the HorizontalAlign dependency property. </summary>
		public static readonly DependencyProperty HorizontalAlignProperty = DependencyProperty.Register(global::A.DK.B(1160), typeof(AlignmentHorizontal), typeof(EventMarkerTitle), new PropertyMetadata(AlignmentHorizontal.Center, new PropertyChangedCallback(HorizontalAlignChanged)));

		/// <summary>   Identifies the Distance dependency property. </summary>
		public static readonly DependencyProperty DistanceProperty = DependencyProperty.Register(global::A.DK.B(12326), typeof(int), typeof(EventMarkerTitle), new PropertyMetadata(2, new PropertyChangedCallback(DistanceChanged)));

		/// <summary>   Creates the font object. </summary>
		protected override void CreateFont() {
			// Titles near event markers default to a 9 point generic sans serif font.
			m_font = new WPFFont(System.Drawing.FontFamily.GenericSansSerif, 9);
			m_font.SetSubNodeOwners(this);
			// The font is given its owner before being published through the property.
			SetCurrentValue(FontProperty, m_font);
		}

		/// <summary>   Creates the shadow object. </summary>
		protected override void CreateShadow() {
			base.CreateShadow();
			// Event marker titles default to no text shadow, overriding the base setting.
			m_shadow.m_style = TextShadowStyle.Off;
			// Both the field and the property are set so they agree and the changed callback
			// returns without a notification.
			m_shadow.SetCurrentValue(TextShadow.StyleProperty, m_shadow.m_style);
		}

		// Property changed routines
		// -------------------------
		internal static void VerticalAlignChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			EventMarkerTitle p = (EventMarkerTitle)d;
			AlignmentVertical newValue = (AlignmentVertical)e.NewValue;
			if(p.m_enumVertAlign == newValue) return;
			p.m_enumVertAlign = newValue;
			p.FQB(0);
		}

		internal static void HorizontalAlignChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			EventMarkerTitle p = (EventMarkerTitle)d;
			AlignmentHorizontal newValue = (AlignmentHorizontal)e.NewValue;
			if(p.m_enumHorizAlign == newValue) return;
			p.m_enumHorizAlign = newValue;
			p.FQB(0);
		}

		/// <summary>
		/// Distance has no coercion or validation, so negative values are stored as given.
		/// </summary>
		internal static void DistanceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			EventMarkerTitle p = (EventMarkerTitle)d;
			int newValue = (int)e.NewValue;
			if(p.m_iDistance == newValue) return;
			p.m_iDistance = newValue;
			p.FQB(0);
		}

		#region Properties Implementation
		/// <summary>   Gets or sets vertical alignment. This is a dependency property. </summary>
		[DefaultValue(AlignmentVertical.Bottom), Description("Gets or sets vertical alignment. This is a dependency property.")]
		public AlignmentVertical VerticalAlign {
			get {
				return (AlignmentVertical)GetValue(VerticalAlignProperty);
			}
			set {
				SetValue(VerticalAlignProperty, value);
			}
		}

		/// <summary>   Gets or sets horizontal alignment. This is a dependency property. </summary>
		[Description("Gets or sets horizontal alignment. This is a dependency property."), DefaultValue(AlignmentHorizontal.Center)]
		public AlignmentHorizontal HorizontalAlign {
			get {
				return (AlignmentHorizontal)GetValue(HorizontalAlignProperty);
			}
			set {
				SetValue(HorizontalAlignProperty, value);
			}
		}

		/// <summary>   Gets or sets text distance from symbol. This is a dependency property. </summary>
		[Description("Gets or sets text distance from symbol. This is a dependency property."), DefaultValue(2)]
		public int Distance {
			get {
				return (int)GetValue(DistanceProperty);
			}
			set {
				SetValue(DistanceProperty, value);
			}
		}
		#endregion
		#region ChartNode Overriden Methods
		/// <summary>   Creates an instance of this object. This method is required by WPF framework. </summary>
		protected override System.Windows.Freezable CreateInstanceCore() {
			return(new EventMarkerTitle());
		}
		#endregion

	} // class EventMarkerTitle

} // namespace Arction.WPF.LightningChartUltimate.Titles
