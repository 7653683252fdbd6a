using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using System.Runtime.Serialization;
using Arction.WPF.LightningChartUltimate.TypeConverters;


namespace Arction.WPF.LightningChartUltimate.Axes {
	/// <summary>   Axis tick style class. </summary>
	[Serializable, TypeConverter(typeof(GeneralTypeConverter))]
	[Description("Axis tick style class.")]
	public class AxisTickStyle : ChartNode {

		/// <summary>   Owner axis, excluded from serialization. </summary>
		[NonSerialized] internal AxisBase m_axis;
		/// <summary>   Length of tick line. </summary>
		internal int m_iLineLength = 5;
		/// <summary>   Indicates whether ticks are visible or not. </summary>
		internal bool m_bVisible = true;
		/// <summary>   Alignment related to axis line in horizontal or vertical way. </summary>
		internal Alignment m_enumAlignment = Alignment.Near;
		/// <summary>   Color of ticks. </summary>
		internal System.Drawing.Color m_color = System.Drawing.Color.Red;

		/// <summary>   Default constructor. </summary>
		public AxisTickStyle() {
			
			Construct();
		}

		/// <summary>   Constructor with owner parameter. Owner is used for optimization principles. </summary>
		///
		/// <param name="owner">
		/// Owner instance. 
		/// </param>
		public AxisTickStyle(IChartNode owner)
			: base(owner) {
			
			Construct();
		}

		/// <summary>   Identifies the LineLength dependency property. </summary>
		public static readonly DependencyProperty LineLengthProperty = DependencyProperty.Register(global::A.DK.B(16891), typeof(int), typeof(AxisTickStyle), new PropertyMetadata(5, new PropertyChangedCallback(LineLengthChanged), new CoerceValueCallback(CoerceLineLength)), new ValidateValueCallback(ValidateLineLength));

		/// <summary>   Identifies the Visible dependency property. </summary>
		public static readonly DependencyProperty VisibleProperty = DependencyProperty.Register(global::A.DK.B(99), typeof(bool), typeof(AxisTickStyle), new PropertyMetadata(true, new PropertyChangedCallback(VisibleChanged)));

		/// <summary>   Identifies the Alignment dependency property. </summary>
		public static readonly DependencyProperty AlignmentProperty = DependencyProperty.Register(global::A.DK.B(16912), typeof(Alignment), typeof(AxisTickStyle), new PropertyMetadata(Alignment.Near, new PropertyChangedCallback(AlignmentChanged)));

		/// <summary>   Identifies the Color dependency property. </summary>
		public static readonly DependencyProperty ColorProperty = DependencyProperty.Register(global::A.DK.B(1062), typeof(Color), typeof(AxisTickStyle), new PropertyMetadata(Colors.Red, new PropertyChangedCallback(ColorChanged)));

		// Property changed routines
		// -------------------------
		internal static void LineLengthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			AxisTickStyle p = (AxisTickStyle)d;
			int newValue = (int)e.NewValue;
			// Equal values return early, so setting the value already held raises no notification
			// and no redraw.
			if(p.m_iLineLength == newValue) return;
			p.m_iLineLength = newValue;
			p.RaisePropertyChanged(0);
		}

		internal static void VisibleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			AxisTickStyle p = (AxisTickStyle)d;
			bool newValue = (bool)e.NewValue;
			if(p.m_bVisible == newValue) return;
			p.m_bVisible = newValue;
			p.RaisePropertyChanged(0);
		}

		internal static void AlignmentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			AxisTickStyle p = (AxisTickStyle)d;
			Alignment newValue = (Alignment)e.NewValue;
			if(p.m_enumAlignment == newValue) return;
			p.m_enumAlignment = newValue;
			p.RaisePropertyChanged(0);
		}

		internal static void ColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			AxisTickStyle p = (AxisTickStyle)d;
			// The WPF color is converted to the drawing color kept in the field; comparison
			// happens on the converted value.
			System.Drawing.Color newValue = ConversionRoutines.B((Color)e.NewValue);
			if(p.m_color == newValue) return;
			p.m_color = newValue;
			p.RaisePropertyChanged(0);
		}

		// Property coercion routines
		// --------------------------
		private static bool ValidateLineLength(object value) {
			// The validator runs before coercion, so values outside 0..20 are rejected with an
			// exception rather than clamped; the clamp in CoerceLineLength only guards values that
			// pass validation.
			int _ThisValue = (int)value;
			return(0 <= _ThisValue) && !(_ThisValue > 20);
		}

		internal static object CoerceLineLength(DependencyObject d, object value) {
			AxisTickStyle p = (AxisTickStyle)d;
			int c = (int)value;
			// Clamp to 0..20, e.g. -3 becomes 0 and 25 becomes 20; with validation in place this
			// leaves accepted values unchanged.
			if(c < 0) c = 0;
			else if(c > 20) c = 20;
			return c;
		}

		// Internal routines
		// -----------------
		internal void RaisePropertyChanged(uint pn) {
			// Without an owning chart the change is only stored in the field and nothing is
			// redrawn.
			LightningChartUltimate _Chart = EQB(this); if(_Chart != null) {
				lock(_Chart.CBB) {
					// The counter records nested change notifications so that only the outermost
					// one triggers a redraw.
					++_Chart.ACB;
				} ChildPropertyChanged(this, this, pn, "");
				lock(_Chart.CBB) {
					--_Chart.ACB;
				}
				// Redraw only once all nested notifications have unwound, so a cascade of changes
				// causes a single invalidation.
				if(_Chart.ACB == 0) {
					_Chart.InvalidateVisual();
				}
			} // if(_Chart != null)
		} // RaisePropertyChanged()
		#region Properties Implementation
		/// <summary>   Gets or sets line length. This is a dependency property. </summary>
		[Description("Gets or sets line length. This is a dependency property."), DefaultValue(5)]
		public int LineLength {
			get {
				return (int)GetValue(LineLengthProperty);
			}
			set {
				SetValue(LineLengthProperty, value);
			}
		}

		/// <summary>   Gets or sets division ticks visibility. This is a dependency property. </summary>
		[Description("Gets or sets division ticks visibility. This is a dependency property."), DefaultValue(true)]
		public bool Visible {
			get {
				return (bool)GetValue(VisibleProperty);
			}
			set {
				SetValue(VisibleProperty, value);
			}
		}

		/// <summary>   Gets or sets alignment. This is a dependency property. </summary>
		[Description("Gets or sets alignment. This is a dependency property."), DefaultValue(Alignment.Near)]
		public Alignment Alignment {
			get {
				return (Alignment)GetValue(AlignmentProperty);
			}
			set {
				SetValue(AlignmentProperty, value);
			}
		}

		/// <summary>   Gets or sets line color. This is a dependency property. </summary>
		[RefreshProperties(RefreshProperties.All), DefaultValue(typeof(Color), "Red"), Description("Gets or sets line color. This is a dependency property.")]
		public Color Color {
			get {
				return (Color)GetValue(ColorProperty);
			}
			set {
				SetValue(ColorProperty, value);
			}
		}
		#endregion
		#region ChartNode Overriden Methods
		/// <summary>   Creates an instance of this object. This method is required by WPF framework. </summary>
		protected override System.Windows.Freezable CreateInstanceCore() {
			return(new AxisTickStyle());
		}
		/// <summary>   Clones private properties of the object. </summary>
		///
		/// <param name="sourceFreezable">
		/// The source freezable. 
		/// </param>
		protected override void ClonePrivates(System.Windows.Freezable sourceFreezable) {
			base.ClonePrivates(sourceFreezable);
			// The owner axis is excluded from serialization and is copied by reference here, so a
			// clone refers to the same axis as its source.
			m_axis = ((AxisTickStyle)sourceFreezable).m_axis;
		}
		#endregion
		#region Constructor

		/// <summary>   Construct function called by default and custom constructor. </summary>
		protected virtual void Construct() {
			
			// Property initalization
			m_iLineLength = 5;
			m_enumAlignment = Alignment.Near;
			m_color = System.Drawing.Color.Red;

			// Pushing the field values into the dependency properties keeps both in step from
			// construction on; SetCurrentValue keeps any later bindings intact.
			SetCurrentValue(LineLengthProperty, m_iLineLength);
			SetCurrentValue(AlignmentProperty, m_enumAlignment);
			SetCurrentValue(ColorProperty, ConversionRoutines.A(m_color));
		}
		#endregion
		#region Serialization
		/// <summary>  Called when deserialization is completed. </summary>
		///
		/// <param name="context">
		/// Streaming context. 
		/// </param>
		[OnDeserialized]
		protected void OnDeserialized(StreamingContext context) {
			
			// Owner links are not restored by deserialization and must be rebuilt once the object
			// graph is complete.
			SetSubNodeOwners(this);
		}
		#endregion

		#region Miscellaneous
		/// <summary>   String representation of object. </summary>
		///
		/// <returns>   String describing this object. </returns>
		public override string ToString() {
			return("");
		}
		#endregion

	} // class AxisTickStyle

} // namespace Arction.WPF.LightningChartUltimate.Axes
