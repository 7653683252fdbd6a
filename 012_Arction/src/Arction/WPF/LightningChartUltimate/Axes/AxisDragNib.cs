using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using System.Runtime.Serialization;
using Arction.WPF.LightningChartUltimate.TypeConverters;


namespace Arction.WPF.LightningChartUltimate.Axes {
	/// <summary>   Axis drag nib represents a dragging area on the end of X or Y axis. </summary>
	[Serializable, TypeConverter(typeof(GeneralTypeConverter))]
	[Description("Axis drag nib represents a dragging area on the end of X or Y axis.")]
	public class AxisDragNib : ChartNode {

		/// <summary>   Size of nib in pixels. </summary>
		internal SizeFloatXY m_size;
		/// <summary>   Indicates whether nib dragging is reversed. </summary>
		internal bool m_bReversed = false;
		/// <summary>   Color of nib. </summary>
		internal System.Drawing.Color m_color = DefaultColors.M;

		/// <summary>   Default constructor. </summary>
		public AxisDragNib() {
			
			Construct();
		}

		/// <summary>   Constructor with owner parameter. Owner is used for optimization principles. </summary>
		///
		/// <param name="owner">
		/// Owner instance. 
		/// </param>
		public AxisDragNib(IChartNode owner)
			: base(owner) {
			
			Construct();
		}

		/// <summary>   Identifies the Size dependency property. </summary>
		public static readonly DependencyProperty SizeProperty = DependencyProperty.Register(global::A.DK.B(3360), typeof(SizeFloatXY), typeof(AxisDragNib), new PropertyMetadata(null, new PropertyChangedCallback(SizeChanged), new CoerceValueCallback(CoerceSize)));

		/// <summary>   Identifies the Reversed dependency property. </summary>
		public static readonly DependencyProperty ReversedProperty = DependencyProperty.Register(global::A.DK.B(3176), typeof(bool), typeof(AxisDragNib), new PropertyMetadata(false, new PropertyChangedCallback(ReversedChanged)));

		/// <summary>   Identifies the Color dependency property. </summary>
		public static readonly DependencyProperty ColorProperty = DependencyProperty.Register(global::A.DK.B(1062), typeof(Color), typeof(AxisDragNib), new PropertyMetadata(Colors.DarkOrange, new PropertyChangedCallback(ColorChanged)));

		// Property changed routines
		// -------------------------
		internal static void SizeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			AxisDragNib p = (AxisDragNib)d;
			SizeFloatXY newValue = (SizeFloatXY)e.NewValue;
			// When the same size instance is set again, only its owner link is refreshed and no
			// redraw is raised.
			if(p.m_size == newValue) {
				if(p.m_size != null) p.m_size.SetSubNodeOwners(p);
				return;
			}
			p.m_size = newValue;
			p.RaisePropertyChanged(0);
		}

		internal static void ReversedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			AxisDragNib p = (AxisDragNib)d;
			bool newValue = (bool)e.NewValue;
			if(p.m_bReversed == newValue) return;
			p.m_bReversed = newValue;
			p.RaisePropertyChanged(0);
		}

		internal static void ColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			AxisDragNib p = (AxisDragNib)d;
			System.Drawing.Color newValue = ConversionRoutines.B((Color)e.NewValue);
			if(p.m_color == newValue) return;
			p.m_color = newValue;
			p.RaisePropertyChanged(0);
		}

		// Property coercion routines
		// --------------------------
		internal static object CoerceSize(DependencyObject d, object value) {
			AxisDragNib _This = (AxisDragNib)d;
			SizeFloatXY _NewSize = (SizeFloatXY)value;
			if(_NewSize == null) return null;
			// Fractions are truncated toward zero and negatives clamped to 0, e.g. 3.7 by -2
			// becomes 3 by 0.
			int iHeight = (int)_NewSize.m_fHeight;
			if(iHeight < 0) iHeight = 0;
			int iWidth = (int)_NewSize.m_fWidth;
			if(iWidth < 0) iWidth = 0;
			// Coercion always returns a new instance owned by this nib, so the caller's object is
			// never stored and the changed callback always sees a different reference.
			_NewSize = new SizeFloatXY(_This, iWidth, iHeight);
			return _NewSize;
		}

		// Internal routines
		// -----------------
		internal void RaisePropertyChanged(uint pn) {
			// The nesting counter and the redraw after the outermost notification follow the same
			// rule as in AxisTickStyle.
			LightningChartUltimate _Chart = EQB(this); if(_Chart != null) {
				lock(_Chart.CBB) {
					++_Chart.ACB;
				} ChildPropertyChanged(this, this, pn, "");
				lock(_Chart.CBB) {
					--_Chart.ACB;
				}
				if(_Chart.ACB == 0) {
					_Chart.InvalidateVisual();
				}
			} // if(_Chart != null)
		} // RaisePropertyChanged()
		#region Properties Implementation
		/// <summary>   Gets or sets nib size. This is a dependency property. </summary>
		[Description("Gets or sets nib size. This is a dependency property.")]
		public SizeFloatXY Size {
			get {
				return (SizeFloatXY)GetValue(SizeProperty);
			}
			set {
				SetValue(SizeProperty, value);
			}
		}

		/// <summary>   Gets or sets if Nib move is reversed. This is a dependency property. </summary>
		[Description("Gets or sets if Nib move is reversed. This is a dependency property."), DefaultValue(false)]
		public bool Reversed {
			get {
				return (bool)GetValue(ReversedProperty);
			}
			set {
				SetValue(ReversedProperty, value);
			}
		}

		/// <summary>   Gets or sets nib color. This is a dependency property. </summary>
		[DefaultValue(typeof(Color), "DarkOrange"), Description("Gets or sets nib color. This is a dependency property.")]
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
			return(new AxisDragNib());
		}
		#endregion
		#region Constructor

		/// <summary>   Construct function called by default and custom constructor. </summary>
		private void Construct() {
			
			// Property initalization
			InitializeProperties();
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
			
			SetSubNodeOwners(this);
		}

		/// <summary>   Sets the owner instance. </summary>
		///
		/// <param name="ownerNode">
		/// Owner. 
		/// </param>
		///
		/// <returns>
		/// True when owner was not null. 
		/// </returns>
		public override bool SetSubNodeOwners(IChartNode ownerNode){
			bool result = base.SetSubNodeOwners(ownerNode);
			// The size node also needs this nib as its owner; the result is true if either call
			// reports an owner.
			if(m_size != null) result |= m_size.SetSubNodeOwners(this);
			return result;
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

		#region Property initialization
		private void InitializeProperties() {
			// The default size is 4 by 4; it is set as current value so it passes through
			// CoerceSize like any other size.
			m_size = new SizeFloatXY(4, 4);
			SetCurrentValue(SizeProperty, m_size);
		}
		#endregion

	} // class AxisDragNib

} // namespace Arction.WPF.LightningChartUltimate.Axes
