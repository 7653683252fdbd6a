/*
 * Implements a chart-embedded scroll bar whose value, limits and step sizes are unsigned 64-bit
 * integers, shared by the vertical and horizontal subclasses. IsMouseOver records which part is
 * under the pointer (down button, up button, thumb or track), and MouseAction combines that zone
 * with the current BarAction to produce small steps, page steps, thumb drags or wheel steps. Each
 * step is computed with wrap-around guards and offered to Scroll handlers through
 * EventHandlerScroll, which may overrule it by changing Value; ValueSetForced then commits it and
 * raises ValueChanged. A WinForms timer replays the last press so that holding a button or the
 * track repeats. KeyEvent gives the same steps from the keyboard once a click has given the bar
 * key focus, and the owned style parts forward their change reports as layout changes.
 */
using System;
using System.Drawing;
using System.Drawing.Design;
using System.ComponentModel;
using System.Resources;
using System.Windows.Forms;
using System.Runtime.Serialization;
using Arction.WinForms.Charting.TypeConverters;
using Arction.WinForms.Charting.Views;
using Arction.RenderingEngine;
using Arction.RenderingDefinitions;

namespace Arction.WinForms.Charting {
	/// <summary>
	/// Vertical scroll bar.
	/// <br />Values use unsigned 64-bit integer value range.
	/// </summary>
	[Serializable()]
	[Description(@"Vertical scroll bar. Values use unsigned 64-bit integer value range.")]
	[TypeConverter(typeof(GeneralTypeConverter))]
	public partial class ScrollBarBase : MouseMoveItem, OwnedItem, A.YB {		
		#region Constructors
		/// <summary>
		/// Every constructor runs init, so all style parts and the press-and-hold timer exist
		/// before any property is used.
		/// </summary>
		public ScrollBarBase(LightningChartUltimate owner)
			: base(owner) { init(); }
		internal ScrollBarBase(IChartNode owner)
			: base(owner) { init(); }
		public ScrollBarBase() { init(); }
		#endregion

		#region Constants
		// Minimum thumb length used in track click detection
		internal const int ThumbLengthMin = 10;
		// Layout change flag for property change notifications
		private const uint PropertyChangedLayout = 512;
		#endregion

		#region Enums
		// Enum for mouse hit points
		internal enum MouseActionZone {
			/// <summary>
			/// Zones are assigned by IsMouseOver; None means the last hit test found no part of the
			/// bar.
			/// </summary>
			None = 0,
			ButtonDown = 1,
			ButtonUp = 2,
			Thumb = 3,
			TrackArea = 4,
		}

		// Enum for Actions
		internal enum BarAction {
			/// <summary>
			/// Idle means no gesture is running; the other values name the gesture started by the
			/// current press or wheel turn, which persists across MouseAction calls until a release
			/// or cancellation.
			/// </summary>
			Idle = 0,
			ButtonDown = 1,
			ButtonUp = 2,
			Dragging = 3,
			TrackScrolling = 4,
			WheelScrolling = 5,
		}

		#endregion

		#region Delegates
		[Description(@"The delegate to use for handlers that receive the Scroll event.")]
		public delegate void ScrollEventHandler ( object sender, ScrollEventArgs e );
		#endregion

		#region Events
		[Description(@"Occurs when the scroll bar thumb has been moved.")]
		[field: NonSerialized()]
		public event ScrollEventHandler Scroll;

		#endregion

		#region Items

		#region Private
		/// <summary>
		/// Track rectangle, hit-tested in IsMouseOver; the thumb math takes its length minus two
		/// button lengths as the scroll length, so it spans both buttons.
		/// </summary>
		[NonSerialized()]
		internal Rectangle m_trackRect = Rectangle.Empty;
		/// <summary>
		/// Zone under the pointer from the latest IsMouseOver call; MouseAction branches on it.
		/// </summary>
		[NonSerialized()]
		internal MouseActionZone m_enumMouseActionZone;
		/// <summary>
		/// Gesture in progress, kept between calls so a press started on one part is not taken over
		/// by another.
		/// </summary>
		[NonSerialized()]
		internal BarAction m_enumBarAction;
		/// <summary>
		/// Cached draw data for the two buttons and the thumb; IsMouseOver hit-tests against them,
		/// and DestroyStateObjects disposes all six of these objects.
		/// </summary>
		[NonSerialized()]
		internal DrawData m_drawDataButtonDown;
		[NonSerialized()]
		internal DrawData m_drawDataButtonUp;
		[NonSerialized()]
		internal object m_drawDataButtonDownMaxSize;
		[NonSerialized()]
		internal object m_drawDataButtonUpMaxSize;
		[NonSerialized()]
		internal DrawData m_drawDataThumb;
		[NonSerialized()]
		internal object m_drawDataThumbMaxSize;
		/// <summary>
		/// Drives press-and-hold repeats; it is not serialized, so OnDeserialized creates it again.
		/// </summary>
		[NonSerialized()]
		private Timer m_timerPressAndHold;
		/// <summary>
		/// Pointer position when thumb dragging began; drag deltas are measured from it.
		/// </summary>
		[NonSerialized()]
		private Point m_mouseActionPoint2;
		/// <summary>
		/// Pointer position of the last button or track press; each timer tick replays a left press
		/// at this point.
		/// </summary>
		[NonSerialized()]
		private Point m_mouseActionPoint1;
		/// <summary>
		/// Value at the start of a thumb drag, the base to which drag deltas are added.
		/// </summary>
		[NonSerialized()]
		private ulong m_ulMouseActionValue1;
		/// <summary>
		/// Copy of the last Scroll event arguments, used to drop an exact repeat of the same event.
		/// </summary>
		[NonSerialized()]
		private ScrollEventArgs m_scrollEventArgs;
		/// <summary>
		/// Sum of the corrections Scroll handlers made during the current drag; it is added to
		/// later drag values so the handler's shift is kept, and it is reset to zero whenever no
		/// drag is running.
		/// </summary>
		[NonSerialized()]
		private int m_iMouseActionDiff;
		#endregion

		#region Protected/Internal


		// Enabled settings
		internal bool m_bEnabled = true;
		/// <summary>
		/// Delay between repeats after the first 300 ms press-and-hold delay.
		/// </summary>
		internal int m_iRepeatIntervalMs = 20;

		// Options
		internal ScrollButtonOptions m_buttonOptions;
		internal ScrollThumbOptions m_scrollThumbOptions;

		// Value limit settings
		internal ulong m_ulMinimum = 0;
		/// <summary>
		/// The Minimum and Maximum setters keep m_ulMinimum strictly below m_ulMaximum, so the
		/// range used as a divisor in the thumb math is at least 1.
		/// </summary>
		internal ulong m_ulMaximum = 100;

		// Value settings
		internal ulong m_ulValue = 0;
		/// <summary>
		/// SmallChange is used by the buttons and arrow keys, LargeChange by track paging, the page
		/// keys and as the thumb's share of the range, and MouseWheelChange by each wheel event.
		/// </summary>
		internal ulong m_ulSmallChange = 1;
		internal ulong m_ulLargeChange = 10;
		internal ulong m_ulMouseWheelChange = 1;

		// Background fill
		internal Fill m_backgroundFill;

		// Border
		internal Border m_border;

		// Key control
		internal bool m_bKeyControlEnabled = true;
		/// <summary>
		/// Set when a button, the thumb or the track is pressed (unless the parent is a
		/// LegendBoxBase) and required by KeyEvent; cleared by a left press that lands on none of
		/// those parts, or when key control is turned off.
		/// </summary>
		[NonSerialized()]
		internal bool m_bKeyControlHasFocus;
		internal LineStyle m_lineStyle;

		// Scrollbar dimensions
		internal Size m_size;

		// Scrollbar offset
		internal PointIntXY m_offset;
		#endregion

		#endregion

		#region Events

		[Description(@"Occurs when the Value property has been changed.")]
		[field: NonSerialized()]
		public event EventHandler ValueChanged;

		#endregion

		#region Properties

		#region Options
		[Description(@"Button options.")]
		public ScrollButtonOptions ButtonOptions {
			get { return m_buttonOptions; }
			// Assigning null installs default options rather than leaving the field empty; every
			// style setter ends with a layout change report.
			set {
				OptionsButtonSet(value);
				//
				OnPropertyChanged(this, this, PropertyChangedLayout, @"");
			}
		}
		[Description(@"Scroll box options.")]
		public ScrollThumbOptions ScrollBoxOptions {
			get { return m_scrollThumbOptions; }
			set {
				OptionsScrollThumbSet(value);
				//
				OnPropertyChanged(this, this, PropertyChangedLayout, @"");
			}
		}
		#endregion

		#region Enabled settings
		[DefaultValue(true)]
		[Description(@"Is scrollbar visible or not.")]
		public bool Visible {
			get { return m_bVisible; }
			set {
				m_bVisible = value;
				//
				OnPropertyChanged(this, this, PropertyChangedLayout, @"");
			}
		}
		[Description(@"Is scrollbar enabled or not.")]
		[DefaultValue(true)]
		public bool Enabled {
			get { return m_bEnabled; }
			set {
				m_bEnabled = value;
				//
				OnPropertyChanged(this, this, PropertyChangedLayout, @"");
			}
		}
		[DefaultValue(20)]
		[Description(@"Repeat interval when left mouse button is kept down, in milliseconds.")]
		public int RepeatIntervalMs {
			get { return m_iRepeatIntervalMs; }
			// Values below 1 are raised to 1; the interval is applied after the next timer tick,
			// and no change report is sent.
			set { if (value < 1) value = 1; m_iRepeatIntervalMs = value;  }
		}
		#endregion

		#region Value limit settings
		[DefaultValue(typeof(ulong), "0")]
		[Description(@"Minimum value.")]
		public ulong Minimum {
			get { return m_ulMinimum;  }
			set {
				// Minimum is clamped to Maximum - 1, and Value is pulled up to it if needed; e.g.
				// with Maximum 100, setting 150 stores 99 and a Value of 50 becomes 99.
				// ValueChanged is not raised for that pull, and no report is sent when Minimum is
				// unchanged.
				var ulMinimumOld = m_ulMinimum;
				//
				if (value >= m_ulMaximum) value = m_ulMaximum - 1;
				m_ulMinimum = value;
				if (m_ulMinimum > m_ulValue) m_ulValue = m_ulMinimum;
				//
				if (ulMinimumOld != m_ulMinimum)
					OnPropertyChanged(this, this, PropertyChangedLayout, @"");
			}
		}
		[DefaultValue(typeof(ulong), "100")]
		[Description(@"Maximum value.")]
		public ulong Maximum {
			get { return m_ulMaximum;  }
			set {
				// Maximum is kept at least Minimum + 1, and Value is pulled down to it if needed;
				// e.g. with Minimum 0, setting 0 stores 1.
				var ulMaximumOld = m_ulMaximum;
				//
				if (value <= m_ulMinimum) value = m_ulMinimum + 1;
				m_ulMaximum = value;
				if (m_ulMaximum < m_ulValue) m_ulValue = m_ulMaximum;
				//
				if (ulMaximumOld != m_ulMaximum)
					OnPropertyChanged(this, this, PropertyChangedLayout, @"");
			}
		}
		#endregion

		#region Value settings
		[Description(@"Value.")]
		[DefaultValue(typeof(ulong), "0")]
		public ulong Value {
			get { return m_ulValue; }
			set {
				// Input is clamped to [Minimum, Maximum] only, without the Maximum - LargeChange +
				// 1 cap that the step gestures use. ValueChanged and the layout report follow only
				// when the value changed and ItemHasActiveAction approves the owner, but the new
				// value is stored either way.
				var ulValueOld = m_ulValue;
				if (value < m_ulMinimum) value = m_ulMinimum;
				if (value > m_ulMaximum) value = m_ulMaximum;
				m_ulValue = value;
				if (m_ulValue != ulValueOld && ExtensionsClass.ItemHasActiveAction(Owner, false)) {
					//
					Owner.PropertyActionExecute(ValueChanged, new object[] { this, null });
					OnPropertyChanged(this, this, PropertyChangedLayout, @"");
				}
			}
		}
		[Description(@"Small change.")]
		[DefaultValue(typeof(ulong), "1")]
		public ulong SmallChange {
			get { return m_ulSmallChange; }
			set {
				// SmallChange may not exceed LargeChange; zero is accepted.
				if (value > m_ulLargeChange) value = m_ulLargeChange;
				m_ulSmallChange = value;
				//
				OnPropertyChanged(this, this, PropertyChangedLayout, @"");
			}
		}
		[DefaultValue(typeof(ulong), "10")]
		[Description(@"Large change.")]
		public ulong LargeChange {
			get { return m_ulLargeChange; }
			set {
				// Clamped in order to at most Maximum + 1, then at least 1, then at least
				// SmallChange; e.g. with Maximum 100, a value of 500 becomes 101.
				if (value > m_ulMaximum + 1) value = m_ulMaximum + 1;
				if (value < 1) value = 1;
				if (value < m_ulSmallChange) value = m_ulSmallChange;
				m_ulLargeChange = value;
				//
				OnPropertyChanged(this, this, PropertyChangedLayout, @"");
			}
		}
		[Description(@"Mouse wheel change.")]
		[DefaultValue(typeof(ulong), "1")]
		public ulong MouseWheelChange {
			get { return m_ulMouseWheelChange; }
			set {
				// No bounds and no report; the wheel handler clamps its result instead.
				m_ulMouseWheelChange = value;
			}
		}
		#endregion

		#region Background fill
		[Description(@"Background fill.")]
		public Fill BackgroundFill {
			get { return m_backgroundFill; }
			set {
				BackgroundFillSet(value);
				//
				OnPropertyChanged(this, this, PropertyChangedLayout, @"");
			}
		}
		#endregion

		#region Key control
		[DefaultValue(true)]
		[Description(@"Is scrollbar listening to key presses or not.")]
		public bool KeyControlEnabled {
			get { return m_bKeyControlEnabled;  }
			set {
				m_bKeyControlEnabled = value;
				// Turning key control off also drops key focus; turning it on sends no report.
				if (m_bKeyControlEnabled == false) {
					m_bKeyControlHasFocus = false;
					//
					OnPropertyChanged(this, this, PropertyChangedLayout, @"");
				}
			}
		}
		[Description(@"Key control focus rectangle line style.")]
		public LineStyle KeyControlFocus {
			get { return m_lineStyle; }
			set {
				KeyControlFocusSet(value);
				//
				OnPropertyChanged(this, this, PropertyChangedLayout, @"");
			}
		}
		#endregion

		#region Size
		[Description(@"Size.")]
		public Size Size {
			get { return m_size; }
			set {
				m_size = value;
				//
				OnPropertyChanged(this, this, PropertyChangedLayout, @"");
			}
		}
		#endregion

		#region Offset
		[Description(@"Offset from position set by Alignment property.")]
		public PointIntXY Offset {
			get { return m_offset; }
			set {
				OffsetSet(value);
				//
				OnPropertyChanged(this, this, PropertyChangedLayout, @"");
			}
		}
		#endregion

		#region Border
		[Description(@"Border around the bar.")]
		public Border Border {
			get { return m_border; }
			set {
				BorderSet(value);
				//
				OnPropertyChanged(this, this, PropertyChangedLayout, @"");
			}
		}
		#endregion

		#endregion

		#region Functions

		#region Public

		protected override void Dispose ( bool disposing ) {
			// Parts are disposed and the timer is unhooked only when disposing; the references
			// below are cleared in both cases.
			if (disposing) {
				if (m_backgroundFill != null) m_backgroundFill.Dispose();
				if (m_scrollThumbOptions != null) m_scrollThumbOptions.Dispose();
				if (m_buttonOptions != null) m_buttonOptions.Dispose();
				if (m_timerPressAndHold != null) {
					m_timerPressAndHold.Stop();
					m_timerPressAndHold.Tick -= new EventHandler(EventHandlerOnPressAndHold);
					m_timerPressAndHold.Dispose();
				}
				if (m_border != null) m_border.Dispose();
				if (m_lineStyle != null) m_lineStyle.Dispose();
				if (m_offset != null) m_offset.Dispose();
				//
				DestroyStateObjects();
			}
			//
			m_drawDataButtonDown = null;
			m_drawDataButtonUp = null;
			m_drawDataButtonDownMaxSize = null;
			m_drawDataButtonUpMaxSize = null;
			m_drawDataThumb = null;
			m_drawDataThumbMaxSize = null;
			//
			m_border = null;
			m_scrollThumbOptions = null;
			m_buttonOptions = null;
			m_lineStyle = null;
			m_offset = null;
			m_backgroundFill = null;
			m_timerPressAndHold = null;
			//
			base.Dispose(disposing);
		}

		#endregion

		#region Internal

		#region Init
		/// <summary>
		/// The timer is created first, then each part with its default style; each init method
		/// disposes any part it replaces.
		/// </summary>
		private void init () {
			initPressAndHoldTimer();
			initBackgroundFill();
			initButtonOptions();
			initScrollThumbOptions();
			initBorder();
			initLineStyle();
			initOffset();
		}
		/// <summary>
		/// Solid color fill by default, with a gradient color and a 90 degree direction preset.
		/// </summary>
		private void initBackgroundFill () {
			if (m_backgroundFill != null) m_backgroundFill.Dispose();
			m_backgroundFill = new Fill(this);
			m_backgroundFill.m_enumStyle						= RectFillStyle.ColorOnly;
			m_backgroundFill.m_color							= DefaultColors.ScrollBar_BackgroundFill_Color;
			m_backgroundFill.m_colorGradient					= DefaultColors.ScrollBar_BackgroundFill_GradientColor;
			m_backgroundFill.m_dGradientDirection				= 90;
		}
		private void initButtonOptions () {
			if (m_buttonOptions != null) m_buttonOptions.Dispose();
			m_buttonOptions = new ScrollButtonOptions(this);
			m_buttonOptions.m_buttonShape.m_colorBorder				= DefaultColors.ScrollBar_ButtonOptions_BorderColor;
			m_buttonOptions.m_buttonShape.m_color1					= DefaultColors.ScrollBar_ButtonOptions_Color1;
			m_buttonOptions.m_buttonShape.m_color2					= DefaultColors.ScrollBar_ButtonOptions_Color2;
			//
			m_buttonOptions.m_symbol.m_color1							= DefaultColors.ScrollBar_ButtonOptions_Icon_Color1;
			m_buttonOptions.m_symbol.m_color2							= DefaultColors.ScrollBar_ButtonOptions_Icon_Color2;
			m_buttonOptions.m_symbol.m_colorBorder						= DefaultColors.ScrollBar_ButtonOptions_Icon_BorderColor;
			m_buttonOptions.m_symbol.m_fBorderWidth						= 0f;
			//
		}
		private void initScrollThumbOptions () {
			if (m_scrollThumbOptions != null) m_scrollThumbOptions.Dispose();
			m_scrollThumbOptions = new ScrollThumbOptions(this);
			m_scrollThumbOptions.m_style = ScrollButtonStyle.Rectangle;
			m_scrollThumbOptions.m_buttonShape.m_colorBorder		= DefaultColors.ScrollBar_ScrollThumbOptions_BorderColor;
			m_scrollThumbOptions.m_buttonShape.m_color1				= DefaultColors.ScrollBar_ScrollThumbOptions_Color1;
			m_scrollThumbOptions.m_buttonShape.m_color2				= DefaultColors.ScrollBar_ScrollThumbOptions_Color2;
		}
		/// <summary>
		/// The old Tick handler is removed before the timer is replaced, so the replaced timer no
		/// longer calls back into the bar; 300 ms is the delay before the first repeat.
		/// </summary>
		private void initPressAndHoldTimer () {
			if (m_timerPressAndHold != null)
				m_timerPressAndHold.Tick -= new EventHandler(EventHandlerOnPressAndHold);
			m_timerPressAndHold = new Timer();
			m_timerPressAndHold.Interval = 300;
			m_timerPressAndHold.Tick += new EventHandler(EventHandlerOnPressAndHold);
		}
		/// <summary>
		/// Dotted 1 px black line without anti-aliasing or width scaling, used for the key-focus
		/// rectangle.
		/// </summary>
		private void initLineStyle () {
			if (m_lineStyle != null) m_lineStyle.Dispose();
			m_lineStyle = new LineStyle(this);
			m_lineStyle.m_fWidth				= 1f;
			m_lineStyle.m_iPatternScale			= 1;
			m_lineStyle.m_color					= Color.Black;
			m_lineStyle.m_enumAntiAliasing		= LineAntialias.None;
			m_lineStyle.m_enumWidthScaling		= LineWidthScaling.None;
			m_lineStyle.m_enumPattern			= LinePattern.Dot;
		}
		/// <summary>
		/// Outer two-color border, 2 px wide.
		/// </summary>
		private void initBorder () {
			if (m_border != null) m_border.Dispose();
			m_border = new Border(this);
			m_border.m_color1 = DefaultColors.ScrollBar_Border_Color1;
			m_border.m_color2 = DefaultColors.ScrollBar_Border_Color2;
			m_border.m_fWidth = 2f;
			m_border.m_style = BorderType.Outer;
		}
		private void initOffset () {
			if (m_offset != null) m_offset.Dispose();
			m_offset = new PointIntXY(this, 0, 0);
		}
		#endregion

		#region Properties

		#region Options
		/// <summary>
		/// Disposes the old options unless the same instance is assigned again, takes ownership of
		/// the new one, or rebuilds the defaults for null. OptionsScrollThumbSet,
		/// KeyControlFocusSet, OffsetSet and BorderSet follow the same pattern.
		/// </summary>
		private void OptionsButtonSet (ScrollButtonOptions options) {
			//
			if (m_buttonOptions != null && m_buttonOptions != options)
				m_buttonOptions.Dispose();
			//
			m_buttonOptions = options;
			if (m_buttonOptions != null)
				m_buttonOptions.SetOwner(this);
			else initButtonOptions();
		}
		private void OptionsScrollThumbSet ( ScrollThumbOptions options ) {
			//
			if (m_scrollThumbOptions != null && m_scrollThumbOptions != options)
				m_scrollThumbOptions.Dispose();
			//
			m_scrollThumbOptions = options;
			if (m_scrollThumbOptions != null)
				m_scrollThumbOptions.SetOwner(this);
			else initScrollThumbOptions();
		}
		#endregion

		#region Background fill
		private void BackgroundFillSet ( Fill fill ) {
			// Same pattern, but assigning the same fill returns at once, so it is not re-owned;
			// the property setter still reports the change.
			if (m_backgroundFill == fill) return;
			//
			if (m_backgroundFill != null) m_backgroundFill.Dispose();
			m_backgroundFill = fill;
			if (m_backgroundFill != null)
				m_backgroundFill.SetOwner(this);
			else initBackgroundFill();
		}
		#endregion

		#region Key control
		private void KeyControlFocusSet ( LineStyle lineStyle ) {
			if (m_lineStyle != null && m_lineStyle != lineStyle)
				m_lineStyle.Dispose();
			m_lineStyle = lineStyle;
			if (m_lineStyle != null)
				m_lineStyle.SetOwner(this);
			else initLineStyle();
		}
		#endregion

		#region Offset
		private void OffsetSet ( PointIntXY offset ) {
			//
			if (m_offset != null && m_offset != offset)
				m_offset.Dispose();
			//
			m_offset = offset;
			if (m_offset != null)
				m_offset.SetOwner(this);
			else initOffset();
		}
		#endregion

		#region Border
		private void BorderSet ( Border border ) {
			//
			if (m_border != null && m_border != border)
				m_border.Dispose();
			//
			m_border = border;
			if (m_border != null)
				m_border.SetOwner(this);
			else initBorder();
		}
		#endregion

		#endregion


		/// <summary>
		/// Re-parents the bar, then points every existing part back at this bar; the result is true
		/// if any of the calls returned true.
		/// </summary>
		internal override bool SetOwner ( OwnedItem owner ) {
			bool bRet = base.SetOwner(owner);
			//
			if (m_backgroundFill != null) bRet |= m_backgroundFill.SetOwner(this);
			if (m_border != null) bRet |= m_border.SetOwner(this);
			if (m_lineStyle != null) bRet |= m_lineStyle.SetOwner(this);
			if (m_offset != null) bRet |= m_offset.SetOwner(this);
			if (m_scrollThumbOptions != null) bRet |= m_scrollThumbOptions.SetOwner(this);
			if (m_buttonOptions != null) bRet |= m_buttonOptions.SetOwner(this);
			//
			return bRet;
		}

		/// <summary>A part's change report (its ChartNode.WEC) goes through OnPropertyChanged, which passes it on as
		/// coming from the bar.</summary>
		internal override void WEC(object sender, object item, uint flags = 0u, string name = "")
		{
			OnPropertyChanged(sender, item, flags, name);
		}

		internal override void OnPropertyChanged ( object sender, object item, uint flags, string propertyName ) {
			// Change reports from the border, the option objects, the focus line style or the
			// offset always carry the layout flag; background fill reports keep their own flags.
			// In every case the bar reports itself as the sender.
			if (sender == m_border || sender == m_buttonOptions || sender == m_scrollThumbOptions || sender == m_lineStyle || sender == m_offset)
				flags |= PropertyChangedLayout;
			//
			base.OnPropertyChanged(this, item, flags, propertyName);
		}
		#endregion

		#region Protected
		#endregion

		#endregion

		#region Ofs

		#region Internal
		/// <summary>
		/// Releases the cached draw data of the buttons, the thumb and the background fill;
		/// MouseAction calls this whenever the bar's interaction state has changed.
		/// </summary>
		internal void DestroyStateObjects () {
			DrawData.DisposeAndNull(ref m_drawDataButtonDown);
			DrawData.DisposeAndNull(ref m_drawDataButtonUp);
			DrawData.DisposeAndNull(ref m_drawDataButtonDownMaxSize);
			DrawData.DisposeAndNull(ref m_drawDataButtonUpMaxSize);
			DrawData.DisposeAndNull(ref m_drawDataThumb);
			DrawData.DisposeAndNull(ref m_drawDataThumbMaxSize);
			//
			if (m_backgroundFill != null) m_backgroundFill.DestroyStateObjects();
		}

		/// <summary>
		/// Handles one mouse event using the zone last stored by IsMouseOver, updates the gesture
		/// state and the value, and returns true while a gesture is running or when a left release
		/// has just ended one.
		/// </summary>
		internal override bool MouseAction(MouseEventArgs e, MouseEventType enumEvType, ChartMouseButton enumMouseButton, bool bAlreadyActionedByParent, bool bAlreadyActionedHoverByParent, bool bAlreadyActionedNormalMoveByParent) {
			// Hidden, disabled or non-interactive bars leave the event unhandled.
			if (m_bMouseInteraction == false || m_bVisible == false || m_bEnabled == false) return false;
			//
			bool bIsVerticalScrollBar;
			// Only the two concrete orientations are supported; the flag chooses Y or X, and
			// height or width, in the thumb math.
			if (this is VerticalScrollBar) bIsVerticalScrollBar = true;
			else if (this is HorizontalScrollBar) bIsVerticalScrollBar = false;
			else throw new Exception("Internal error.");
			//
			// Basic mouse activity management
			//
			bool bMouseActionDoneActionForIt = base.MouseAction(e, enumEvType, ChartMouseButton.Left/*ignored*/, true/*used*/, false/*ignored*/, bAlreadyActionedNormalMoveByParent);
			bool bMouseButtonLeft = false;
			bool bMouseButtonRight = false;
			bool bMouseButtonOther = false;
			bMouseButtonLeft = e.Button == MouseButtons.Left;
			bMouseButtonRight = e.Button == MouseButtons.Right;
			bMouseButtonOther = e.Button != MouseButtons.None && !bMouseButtonLeft && !bMouseButtonRight;
			//
			// Save old action zone state
			//
			MouseActionZone enumMouseActionZoneOld = m_enumMouseActionZone;
			//
			// Wheel scrolling state is cancelled by other mouse activity
			//
			if (m_enumBarAction == BarAction.WheelScrolling && enumEvType != MouseEventType.WheelScrolled) {
				m_enumBarAction = BarAction.Idle;
			}
			//
			#region Button down
			if (m_enumMouseActionZone == MouseActionZone.ButtonDown) {
				// A button press acts only when no other gesture owns the pointer, so moving a
				// held press from the track onto a button does not switch gestures.
				if (m_enumBarAction == BarAction.ButtonDown || m_enumBarAction == BarAction.Idle) {
					if (enumMouseState == MouseItemBase.ObjectMouseState.Selecting) {
						m_enumBarAction = BarAction.ButtonDown;
						m_bKeyControlHasFocus = (!(Parent is LegendBoxBase) ? this.m_bKeyControlEnabled : false);
						//
						ulong iNewVal = m_ulValue - m_ulSmallChange;
						// Unsigned subtraction wraps below zero: with Value 0 and SmallChange 1
						// the difference is ulong.MaxValue, which passes the minimum test, is
						// clamped to Maximum, and the wrap test then sets it to Minimum.
						if (iNewVal < m_ulMinimum) iNewVal = m_ulMinimum;
						if (iNewVal > m_ulMaximum) iNewVal = m_ulMaximum;
						if (iNewVal > m_ulValue) iNewVal = m_ulMinimum;
						//
						if (ExtensionsClass.ItemHasActiveAction(base.Owner, false)) {
							// The Scroll event is offered only when ItemHasActiveAction approves
							// the owner; otherwise the step is committed directly.
							var ea = new ScrollEventArgs();
							ea.NewValue = iNewVal;
							ea.OldValue = m_ulValue;
							ea.Type = ScrollBarScrollType.SmallDecrement;
							EventHandlerScroll(ea);
							// A Scroll handler that changed Value overrides the computed step,
							// except for bars inside a LegendBoxBase.
							if (!(Parent is Arction.WinForms.Charting.Views.LegendBoxBase) && m_ulValue != ea.OldValue)
								iNewVal = m_ulValue;
						}
						// Commits the step without a layout report; the press point is then saved
						// so the timer can replay this press.
						ValueSetForced(iNewVal);
						//
						m_mouseActionPoint1.X = m_iMouseX;
						m_mouseActionPoint1.Y = m_iMouseY;
						PressAndHoldTimerStart();
					}
					else if (enumMouseState == MouseItemBase.ObjectMouseState.Release) {
						PressAndHoldTimerStop();
					}
				}
			}
			//
			#endregion
			#region Button up
			else if (m_enumMouseActionZone == MouseActionZone.ButtonUp) {
				if (m_enumBarAction == BarAction.ButtonUp || m_enumBarAction == BarAction.Idle) {
					if (enumMouseState == MouseItemBase.ObjectMouseState.Selecting) {
						m_enumBarAction = BarAction.ButtonUp;
						m_bKeyControlHasFocus = (!(Parent is LegendBoxBase) ? this.m_bKeyControlEnabled : false);
						//
						ulong iNewVal = m_ulValue + m_ulSmallChange;
						if (iNewVal < m_ulMinimum) iNewVal = m_ulMinimum;
						// Increments stop at Maximum - LargeChange + 1 so the thumb's far end sits
						// at Maximum; e.g. with Maximum 100 and LargeChange 10, Value 90 steps to
						// 91 and then stays at 91.
						if (iNewVal > m_ulMaximum - m_ulLargeChange + 1) iNewVal = m_ulMaximum - m_ulLargeChange + 1;
						// The sum is below the old value when it overflowed or when Value was
						// already past the cap; both cases end on the cap, e.g. Value 95 becomes
						// 91.
						if (iNewVal < m_ulValue) iNewVal = m_ulMaximum - m_ulLargeChange + 1;
						//
						if (ExtensionsClass.ItemHasActiveAction(base.Owner, false)) {
							var ea = new ScrollEventArgs();
							ea.NewValue = iNewVal;
							ea.OldValue = m_ulValue;
							ea.Type = ScrollBarScrollType.SmallIncrement;
							EventHandlerScroll(ea);
							if (!(Parent is Arction.WinForms.Charting.Views.LegendBoxBase) && m_ulValue != ea.OldValue)
								iNewVal = m_ulValue;
						}
						ValueSetForced(iNewVal);
						//
						m_mouseActionPoint1.X = m_iMouseX;
						m_mouseActionPoint1.Y = m_iMouseY;
						PressAndHoldTimerStart();
					}
					else if (enumMouseState == MouseItemBase.ObjectMouseState.Release) {
						PressAndHoldTimerStop();
					}
				}
			}
			//
			#endregion
			#region Mouse click on thumb
			else if (m_enumMouseActionZone == MouseActionZone.Thumb) {
				// Thumb presses are taken only from Idle; the state is switched to Drag here and
				// becomes BarAction.Dragging in the left-button block further down, within this
				// same call.
				if (m_enumBarAction == BarAction.Idle) {
					if (enumMouseState == MouseItemBase.ObjectMouseState.Selecting) {
						m_bKeyControlHasFocus = (!(Parent is LegendBoxBase) ? this.m_bKeyControlEnabled : false);
						enumMouseState = MouseItemBase.ObjectMouseState.Drag;
						// Anchor pointer position and value for the drag deltas below.
						m_mouseActionPoint2.X = m_iMouseX;
						m_mouseActionPoint2.Y = m_iMouseY;
						m_ulMouseActionValue1 = m_ulValue;
						//
						// Report handled mouse event
						//
						bMouseActionDoneActionForIt = true;
					}
					else if (enumMouseState == MouseItemBase.ObjectMouseState.Release) {
						PressAndHoldTimerStop();
					}
				}
			}
			//
			#endregion
			#region Stop scroll hold
			else if (m_enumMouseActionZone == MouseActionZone.None) {
				// None is area NOT belonging to any zone
				if (enumEvType != MouseEventType.Moved && enumEvType != MouseEventType.WheelScrolled && enumEvType != MouseEventType.None) {
					// Any press, release or click outside the bar during a drag ends the drag;
					// move and wheel events do not.
					if (enumMouseState == MouseItemBase.ObjectMouseState.Drag) {
						// Mouse event has occured outside hot zones, reset scroll state
						enumMouseStateOld = enumMouseState;
						enumMouseState = MouseItemBase.ObjectMouseState.Idle;
						m_enumBarAction = BarAction.Idle;
						PressAndHoldTimerStop();
					}
				}
			}

			#endregion
			//
			// bar scroll dragging
			//
			if (m_enumBarAction == BarAction.Dragging) {
				// Moved events are mapped from pixels to a value; Up ends the drag.
				if (enumEvType == MouseEventType.Moved) {
					// Get new scroll value
					int iDelta, iScrollLen;
					if (bIsVerticalScrollBar) {
						iDelta = m_iMouseY - m_mouseActionPoint2.Y;
						iScrollLen = m_trackRect.Height - (int)(m_buttonOptions.m_buttonShape.m_fHeight * 2f);
					} else {
						iDelta = m_iMouseX - m_mouseActionPoint2.X;
						iScrollLen = m_trackRect.Width - (int)(m_buttonOptions.m_buttonShape.m_fWidth * 2f);
					}
					// The thumb length is the LargeChange share of the scroll length, at least 1
					// px; e.g. height 232 with 16 px buttons gives a scroll length of 200, and
					// LargeChange 10 over a range of 100 gives a 20 px thumb.
					int iThumbLen = (int)((ulong)(iScrollLen) * m_ulLargeChange / (m_ulMaximum - m_ulMinimum));
					if (iThumbLen < 1) iThumbLen = 1;
					ulong iNewVal;
					if (iDelta < 0) {
						if (iScrollLen - iThumbLen != 0) {
							// Pixels convert to value as delta * range / scroll length, plus the
							// accumulated handler correction; e.g. start 40 and a -30 px drag over
							// 200 px with range 100 gives 40 - 15 = 25. When the thumb fills the
							// whole scroll length, the value jumps to Minimum.
							iNewVal = m_ulMouseActionValue1 - (ulong)((-iDelta) * (long)(m_ulMaximum - m_ulMinimum)) / (ulong)(iScrollLen) - (ulong)(-m_iMouseActionDiff);
						} else {
							iNewVal = m_ulMinimum;
						}
						// A result above Maximum here means the subtraction wrapped below zero, so
						// it becomes Minimum; e.g. start 10 and a -40 px drag computes 10 - 20.
						if (iNewVal > m_ulMaximum) iNewVal = m_ulMinimum;
					} else {
						if (iScrollLen - iThumbLen != 0) {
							iNewVal = m_ulMouseActionValue1 + (ulong)((iDelta) * (long)(m_ulMaximum - m_ulMinimum)) / (ulong)(iScrollLen) + (ulong)(m_iMouseActionDiff);
						} else {
							iNewVal = m_ulMinimum;
						}
						// A sum below the start value means it overflowed, so it becomes Maximum
						// before the cap below.
						if (iNewVal < m_ulMouseActionValue1) iNewVal = m_ulMaximum;
					}
					if (iNewVal < m_ulMinimum) iNewVal = m_ulMinimum;
					// Same cap as the button and track increments, so dragging toward larger
					// values stops at Maximum - LargeChange + 1.
					if (iNewVal > m_ulMaximum - m_ulLargeChange + 1) iNewVal = m_ulMaximum - m_ulLargeChange + 1;
					// Send scroll information
					if (ExtensionsClass.ItemHasActiveAction(base.Owner, false)) {
						var ea = new ScrollEventArgs();
						ea.NewValue = iNewVal;
						ea.OldValue = m_ulValue;
						ea.Type = ScrollBarScrollType.ScrollDrag;
						EventHandlerScroll(ea);
						// When a handler moved Value, the gap between its value and the computed
						// one is added to m_iMouseActionDiff, so later moves in this drag keep the
						// handler's shift; e.g. computed 25 and handler 30 add 5.
						if (!(Parent is Arction.WinForms.Charting.Views.LegendBoxBase) && m_ulValue != ea.OldValue) {
							m_iMouseActionDiff += (int)(((long)m_ulValue) - (long)iNewVal);
							iNewVal = m_ulValue;
						}
					}
					ValueSetForced(iNewVal);
					bMouseActionDoneActionForIt = true;
				} else if (enumEvType == MouseEventType.Up) {
					// Releasing the button ends the drag and marks a release for the block below.
					m_enumBarAction = BarAction.Idle;
					enumMouseState = MouseItemBase.ObjectMouseState.Release;
				}
			}
			// Stop scrolling if bar scroll activity was ended
			else {
				// Any event outside a drag discards the handler correction.
				m_iMouseActionDiff = 0;
				//
				// Paging is done only when clicking on the track area
				// while no arrow button is being held
				//
				if (m_enumMouseActionZone == MouseActionZone.TrackArea && m_enumBarAction != BarAction.ButtonDown && m_enumBarAction != BarAction.ButtonUp) {
					// A track press pages one LargeChange toward the pointer and starts
					// press-and-hold so the page step repeats.
					if (enumMouseState == MouseItemBase.ObjectMouseState.Selecting) {
						//
						m_bKeyControlHasFocus = (!(Parent is LegendBoxBase) ? this.m_bKeyControlEnabled : false);
						m_enumBarAction = BarAction.TrackScrolling;
						//
						int iScrollLen;
						if (bIsVerticalScrollBar) {
							iScrollLen = m_trackRect.Height - (int)(m_buttonOptions.m_buttonShape.m_fHeight * 2f);
						} else {
							iScrollLen = m_trackRect.Width - (int)(m_buttonOptions.m_buttonShape.m_fWidth * 2f);
						}
						int iThumbLen = (int)((ulong)(iScrollLen) * m_ulLargeChange / (m_ulMaximum - m_ulMinimum));
						if (iThumbLen < 1) iThumbLen = 1;
						int iThumbLenMin = iThumbLen;
						// The hit test uses a thumb of at least ThumbLengthMin pixels, and the
						// thumb position is capped so that this thumb fits within the scroll
						// length.
						if (iThumbLenMin < ThumbLengthMin) iThumbLenMin = ThumbLengthMin;
						int iThumbPos;
						// Thumb offset = (Value - Minimum) * scroll length / range; e.g. Value 50,
						// range 100 and scroll length 200 give 100 px.
						iThumbPos = (int)((ulong)((long)(m_ulValue - m_ulMinimum) * iScrollLen) / (m_ulMaximum - m_ulMinimum));
						if (iThumbPos > iScrollLen - iThumbLenMin) iThumbPos = iScrollLen - iThumbLenMin;
						//
						int iMousePosMainDir, iButtonPos;
						if (bIsVerticalScrollBar) {
							iButtonPos = m_trackRect.Y + (int)this.m_buttonOptions.m_buttonShape.m_fHeight + iThumbPos;
							iMousePosMainDir = m_iMouseY;
						} else {
							iButtonPos = m_trackRect.X + (int)this.m_buttonOptions.m_buttonShape.m_fWidth + iThumbPos;
							iMousePosMainDir = m_iMouseX;
						}
						//
						ulong iNewVal;
						// A pointer before the thumb's midpoint lowers the value; e.g. with track
						// top 0, a 16 px button, offset 100 and a 20 px thumb, the midpoint is
						// 126, so a press at 120 moves Value 50 to 40.
						if (iMousePosMainDir < iButtonPos + (iThumbLenMin / 2)) {
							// Scroll left/up
							iNewVal = m_ulValue - m_ulLargeChange;
							if (iNewVal < m_ulMinimum) iNewVal = m_ulMinimum;
							if (iNewVal > m_ulMaximum) iNewVal = m_ulMaximum;
							// Same wrap guards as the small decrement.
							if (iNewVal > m_ulValue) iNewVal = m_ulMinimum;
							if (ExtensionsClass.ItemHasActiveAction(base.Owner, false)) {
								var ea = new ScrollEventArgs();
								ea.NewValue = iNewVal;
								ea.OldValue = m_ulValue;
								ea.Type = ScrollBarScrollType.LargeDecrement;
								EventHandlerScroll(ea);
								if (!(Parent is Arction.WinForms.Charting.Views.LegendBoxBase) && m_ulValue != ea.OldValue)
									iNewVal = m_ulValue;
							}
						} else {
							// Scroll right/down
							iNewVal = m_ulValue + m_ulLargeChange;
							if (iNewVal < m_ulMinimum) iNewVal = m_ulMinimum;
							if (iNewVal > m_ulMaximum) iNewVal = m_ulMaximum;
							if (iNewVal < m_ulValue) iNewVal = m_ulMaximum;
							// Paging upward ends at Maximum - LargeChange + 1; with the defaults,
							// a Value of 85 pages to 91.
							if (iNewVal > m_ulMaximum - m_ulLargeChange + 1) iNewVal = m_ulMaximum - m_ulLargeChange + 1;
							if (ExtensionsClass.ItemHasActiveAction(base.Owner, false)) {
								var ea = new ScrollEventArgs();
								ea.NewValue = iNewVal;
								ea.OldValue = m_ulValue;
								ea.Type = ScrollBarScrollType.LargeIncrement;
								EventHandlerScroll(ea);
								if (!(Parent is Arction.WinForms.Charting.Views.LegendBoxBase) && m_ulValue != ea.OldValue)
									iNewVal = m_ulValue;
							}
						}
						ValueSetForced(iNewVal);
						bMouseActionDoneActionForIt = true;
						m_mouseActionPoint1.X = m_iMouseX;
						m_mouseActionPoint1.Y = m_iMouseY;
						PressAndHoldTimerStart();
					} else if (enumEvType == MouseEventType.WheelScrolled) {
						// Mouse wheel
						EventHandlerMouseWheel(e);
						// Wheel events over the track go to the wheel handler.
						bMouseActionDoneActionForIt = true;
					} else if (enumMouseState == MouseItemBase.ObjectMouseState.Release) {
						PressAndHoldTimerStop();
					}
				} else if (enumEvType == MouseEventType.WheelScrolled) {
					// Mouse wheel
					EventHandlerMouseWheel(e);
					// Wheel events in any other zone, or while a button gesture is held over the
					// track, also go to the wheel handler.
					bMouseActionDoneActionForIt = true;
				} else if (enumEvType == MouseEventType.Down && bMouseButtonLeft && m_enumMouseActionZone != MouseActionZone.ButtonDown && m_enumMouseActionZone != MouseActionZone.ButtonUp && m_enumMouseActionZone != MouseActionZone.Thumb) {
					// Click on bar part outside buttons etc.
					m_bKeyControlHasFocus = false;
					bMouseActionDoneActionForIt = true;
				}
			}
			//
			// Handle button up and down state separately
			//
			bool bRefreshStateObjects = false;
			// A left release in any zone ends the gesture and stops repeats; a thumb press that
			// set Drag above starts dragging here.
			if (m_enumMouseActionZone != MouseActionZone.None && bMouseButtonLeft) {
				if (enumMouseState == MouseItemBase.ObjectMouseState.Release) {
					m_enumBarAction = BarAction.Idle;
					bRefreshStateObjects = true;
					PressAndHoldTimerStop();
				}
				else if (enumMouseState == MouseItemBase.ObjectMouseState.Drag && m_enumBarAction == BarAction.Idle) {
					// Start thumb dragging
					m_enumBarAction = BarAction.Dragging;
				}
			}
			else if (m_enumMouseActionZone != MouseActionZone.None && (bMouseButtonRight || bMouseButtonOther)) {
				// Right and other buttons never scroll; they only turn the event type into a
				// matching mouse state and count as handled.
				if (enumEvType == MouseEventType.None) {
					enumMouseState = bMouseButtonOther ? MouseItemBase.ObjectMouseState.OtherMouseButtonHover : MouseItemBase.ObjectMouseState.RightMouseButtonHover;
					bMouseActionDoneActionForIt = true;
				}
				else if (enumEvType == MouseEventType.Clicked) {
					enumMouseState = bMouseButtonOther ? MouseItemBase.ObjectMouseState.OtherMouseButtonClick : MouseItemBase.ObjectMouseState.RightMouseButtonClick;
					bMouseActionDoneActionForIt = true;
				}
				else if (enumEvType == MouseEventType.DoubleClicked) {
					enumMouseState = bMouseButtonOther ? MouseItemBase.ObjectMouseState.OtherMouseButtonDoubleClick : MouseItemBase.ObjectMouseState.RightMouseButtonDoubleClick;
					bMouseActionDoneActionForIt = true;
				}
				else if (enumEvType == MouseEventType.Up) {
					enumMouseState = bMouseButtonOther ? MouseItemBase.ObjectMouseState.OtherMouseButtonUp : MouseItemBase.ObjectMouseState.RightMouseButtonUp;
					bMouseActionDoneActionForIt = true;
				}
			}
			else {
				// Outside the bar, or with no button, a changed mouse state still counts as
				// handled, so the draw data is rebuilt.
				if (enumMouseState != enumMouseStateOld)
					bMouseActionDoneActionForIt = true;
				if (enumMouseState == MouseItemBase.ObjectMouseState.Release) {
					PressAndHoldTimerStop();
					m_enumBarAction = BarAction.Idle;
				}
			}
			//
			// If the action zone has changed, refresh draw data
			//
			bMouseActionDoneActionForIt |= !(enumMouseActionZoneOld == m_enumMouseActionZone);
			//
			if (bMouseActionDoneActionForIt)
				DestroyStateObjects();
			//
			return m_enumBarAction != BarAction.Idle || bRefreshStateObjects;
		}

		// HANDLERS
		#region Handlers
		private void EventHandlerScroll ( ScrollEventArgs ea ) {
			// Drops an event identical to the previous one in new value, old value and type, e.g.
			// repeated presses at Minimum that keep producing Minimum to Minimum; otherwise it
			// stores a copy and raises Scroll through the owner.
			if (m_scrollEventArgs != null &&
				m_scrollEventArgs.NewValue == ea.NewValue && m_scrollEventArgs.OldValue == ea.OldValue && m_scrollEventArgs.Type == ea.Type) {
				return;
			}
			else {
				if (m_scrollEventArgs == null)
					m_scrollEventArgs = new ScrollEventArgs();
				m_scrollEventArgs.NewValue = ea.NewValue;
				m_scrollEventArgs.OldValue = ea.OldValue;
				m_scrollEventArgs.Type = ea.Type;
				//
				Owner.PropertyActionExecute(Scroll, new object[] { this, ea });
			}
		}

		/// <summary>
		/// Steps Value by MouseWheelChange per event, downward for a negative delta, and clamps to
		/// [Minimum, Maximum] with no LargeChange cap, so the wheel can reach Maximum while the
		/// buttons stop earlier.
		/// </summary>
		private void EventHandlerMouseWheel ( MouseEventArgs ma ) {
			// The pointer is converted from screen to surface coordinates and hit-tested, and an
			// idle bar ignores wheel events that are not over it. The hit test also overwrites
			// m_enumMouseActionZone.
			if (Owner == null) return;
			//
			PointInt ptR = ExtensionsClass.DIPToSurface(Owner.ScreenToClient(ma), DipConversionMode.Default);
			//
			if (!this.IsMouseOver(ptR.X, ptR.Y, false) && enumMouseState == MouseItemBase.ObjectMouseState.Idle) {
				return;
			}
			//
			enumMouseState = MouseItemBase.ObjectMouseState.Drag;
			// Setting Drag and WheelScrolling keeps the bar active; MouseAction resets
			// WheelScrolling on the next non-wheel event.
			this.m_enumBarAction = BarAction.WheelScrolling;
			//
			// Use mouse wheel delta to find out new scroll position value
			//
			ulong iNewVal;
			if (ma.Delta < 0) {
				// Mouse wheel was downwards
				iNewVal = m_ulValue - m_ulMouseWheelChange;
				// A downward step past zero wraps above Maximum and becomes Minimum.
				if (iNewVal > this.m_ulMaximum) iNewVal = m_ulMinimum;
			} else {
				iNewVal = m_ulValue + m_ulMouseWheelChange;
				// Skip overflow cause of rounding, do more accurate boundary checking down
			}
			if (iNewVal < m_ulMinimum) iNewVal = m_ulMinimum;
			if (iNewVal > this.m_ulMaximum) iNewVal = m_ulMaximum;
			//
			// Call OnScroll
			//
			var eaArgs = new ScrollEventArgs();
			eaArgs.NewValue = iNewVal;
			eaArgs.OldValue = m_ulValue;
			//
			if (ma.Delta < 0) {
				eaArgs.Type = ScrollBarScrollType.MouseWheelDecrement;
				EventHandlerScroll(eaArgs);
			} else {
				eaArgs.Type = ScrollBarScrollType.MouseWheelIncrement;
				EventHandlerScroll(eaArgs);
			}
			// Here a Scroll handler's change to Value wins for every parent, unlike the
			// mouse-button paths.
			if (m_ulValue != eaArgs.OldValue)
				iNewVal = m_ulValue;
			ValueSetForced(iNewVal);
		}

		public override bool IsMouseOver (int x, int y, bool useDIP = false) {
			// The zone is reset first, so a miss leaves None for MouseAction.
			m_enumMouseActionZone = MouseActionZone.None;
			// Without an owner or its render data, nothing can be hit-tested.
			if (Owner == null || Owner.m_rd == null) return false;
			//
			// Dips are given
			//
			if (useDIP)
				MouseItemBase.DipToSurface(ref x, ref y);
			//
			// Test if mouse activity is inside some action zones
			//
			// Over down button
			if (Owner.m_rd.IsMouseOverDrawData(m_drawDataButtonDown, x, y) == true) {
				// Buttons are tested before the thumb, and the thumb before the track, so a part
				// takes priority over the plain track it lies on.
				m_enumMouseActionZone = MouseActionZone.ButtonDown;
				return true;
			}
			// Over up button
			if (Owner.m_rd.IsMouseOverDrawData(m_drawDataButtonUp, x, y) == true) {
				m_enumMouseActionZone = MouseActionZone.ButtonUp;
				return true;
			}
			// Over scroll thumb
			if (Owner.m_rd.IsMouseOverDrawData(m_drawDataThumb, x, y) == true) {
				m_enumMouseActionZone = MouseActionZone.Thumb;
				return true;
			}
			// Otherwise over track
			if (m_trackRect.X <= x && x <= m_trackRect.Right && m_trackRect.Y <= y && y <= m_trackRect.Bottom) {
				m_enumMouseActionZone = MouseActionZone.TrackArea;
				return true;
			}
			return false;
		}

		private void PressAndHoldTimerStart () {
			// Each start restores the 300 ms first delay; ticks shorten it afterwards.
			m_timerPressAndHold.Interval = 300;
			m_timerPressAndHold.Start();
		}
		private void PressAndHoldTimerStop () {
			m_timerPressAndHold.Stop();
		}

		/// <summary>
		/// Replays a left press at the saved point through MouseAction, reports a layout change
		/// while a gesture is still running, and switches to RepeatIntervalMs; e.g. the first
		/// repeat comes after 300 ms, then one every 20 ms by default.
		/// </summary>
		private void EventHandlerOnPressAndHold ( object sender, EventArgs e ) {
			MouseEventArgs ma = new MouseEventArgs(
				System.Windows.Forms.MouseButtons.Left, 1,
				m_mouseActionPoint1.X, m_mouseActionPoint1.Y, 0);
			MouseAction(ma, MouseEventType.Down, ChartMouseButton.Left/*ignored*/, true, false, false);
			if (m_enumBarAction != BarAction.Idle) {
				OnPropertyChanged(this, this, PropertyChangedLayout, "");
			}
			m_timerPressAndHold.Interval = m_iRepeatIntervalMs;
		}

		internal void KeyEvent ( Keys keyData, Keys keyCode, KeyModifier enumModifierKey ) {
			// Keys act only while key control is on, the bar is visible and enabled, and an
			// earlier press gave it focus.
			if (m_bKeyControlEnabled == false || m_bVisible == false || m_bEnabled == false || m_bKeyControlHasFocus == false) return;
			//
			// Key handling here
			//
			Keys enumScrollDnKey = Keys.Next;
			// Page Down and Page Up page by LargeChange; Left or Down step down and Right or Up
			// step up by SmallChange.
			Keys enumScrollUpKey = Keys.Prior;
			Keys enumScroll1DnKey = Keys.Left;
			Keys enumScroll1UpKey = Keys.Right;
			Keys enumScroll2DnKey = Keys.Down;
			Keys enumScroll2UpKey = Keys.Up;
			//
			bool bHandledOk = false;
			// Keys with any modifier are ignored, and keyData must match exactly.
			if (enumModifierKey == KeyModifier.None) {
				// At this time strictly base on keyData identification as there is currently
				// no other interesting key codes available as currently missing extra capsLockKey etc.
				if (keyData == enumScrollDnKey) {
					ulong iNewVal = m_ulValue - m_ulLargeChange;
					if (iNewVal < m_ulMinimum) iNewVal = m_ulMinimum;
					if (iNewVal > m_ulMaximum) iNewVal = m_ulMaximum;
					// Same wrap guards as the mouse paging decrement.
					if (iNewVal > m_ulValue) iNewVal = m_ulMinimum;
					if (ExtensionsClass.ItemHasActiveAction(base.Owner, false)) {
						var ea = new ScrollEventArgs();
						ea.NewValue = iNewVal;
						ea.OldValue = m_ulValue;
						ea.Type = ScrollBarScrollType.LargeDecrement;
						EventHandlerScroll(ea);
						// Here a handler's change to Value wins for every parent.
						if (m_ulValue != ea.OldValue)
							iNewVal = m_ulValue;
					}
					ValueSetForced(iNewVal);
					bHandledOk = true;
				}
				else if (keyData == enumScrollUpKey) {
					ulong iNewVal = m_ulValue + m_ulLargeChange;
					if (iNewVal < m_ulMinimum) iNewVal = m_ulMinimum;
					if (iNewVal > m_ulMaximum) iNewVal = m_ulMaximum;
					if (iNewVal < m_ulValue) iNewVal = m_ulMaximum;
					if (iNewVal > m_ulMaximum - m_ulLargeChange + 1) iNewVal = m_ulMaximum - m_ulLargeChange + 1;
					if (ExtensionsClass.ItemHasActiveAction(base.Owner, false)) {
						var ea = new ScrollEventArgs();
						ea.NewValue = iNewVal;
						ea.OldValue = m_ulValue;
						ea.Type = ScrollBarScrollType.LargeIncrement;
						EventHandlerScroll(ea);
						if (m_ulValue != ea.OldValue)
							iNewVal = m_ulValue;
					}
					ValueSetForced(iNewVal);
					bHandledOk = true;
				}
				else if (keyData == enumScroll1DnKey || keyData == enumScroll2DnKey) {
					ulong iNewVal = m_ulValue - m_ulSmallChange;
					if (iNewVal < m_ulMinimum) iNewVal = m_ulMinimum;
					if (iNewVal > m_ulMaximum) iNewVal = m_ulMaximum;
					if (iNewVal > m_ulValue) iNewVal = m_ulMinimum;
					// The small decrement also applies the Maximum - LargeChange + 1 cap, so a
					// Value above the cap drops to it.
					if (iNewVal > m_ulMaximum - m_ulLargeChange + 1) iNewVal = m_ulMaximum - m_ulLargeChange + 1;
					if (ExtensionsClass.ItemHasActiveAction(base.Owner, false)) {
						var ea = new ScrollEventArgs();
						ea.NewValue = iNewVal;
						ea.OldValue = m_ulValue;
						ea.Type = ScrollBarScrollType.SmallDecrement;
						EventHandlerScroll(ea);
						if (m_ulValue != ea.OldValue)
							iNewVal = m_ulValue;
					}
					ValueSetForced(iNewVal);
					bHandledOk = true;
				}
				else if (keyData == enumScroll1UpKey || keyData == enumScroll2UpKey) {
					ulong iNewVal = m_ulValue + m_ulSmallChange;
					if (iNewVal < m_ulMinimum) iNewVal = m_ulMinimum;
					if (iNewVal > m_ulMaximum) iNewVal = m_ulMaximum;
					if (iNewVal < m_ulValue) iNewVal = m_ulMaximum;
					if (iNewVal > m_ulMaximum - m_ulLargeChange + 1) iNewVal = m_ulMaximum - m_ulLargeChange + 1;
					if (ExtensionsClass.ItemHasActiveAction(base.Owner, false)) {
						var ea = new ScrollEventArgs();
						ea.NewValue = iNewVal;
						ea.OldValue = m_ulValue;
						ea.Type = ScrollBarScrollType.SmallIncrement;
						EventHandlerScroll(ea);
						if (m_ulValue != ea.OldValue)
							iNewVal = m_ulValue;
					}
					ValueSetForced(iNewVal);
					bHandledOk = true;
				}
			}
			//
			// Do handling
			//
			if (bHandledOk)
				OnPropertyChanged(this, this, PropertyChangedLayout, "");
		}

		private void ValueSetForced ( ulong iNewValue ) {
			// Commits a step result clamped to [Minimum, Maximum] without a layout report;
			// KeyEvent and the press-and-hold tick send one after it.
			ulong ulValueOld = m_ulValue;
			//
			if (iNewValue < m_ulMinimum) iNewValue = m_ulMinimum;
			if (iNewValue > m_ulMaximum) iNewValue = m_ulMaximum;
			//
			m_ulValue = iNewValue;
			//
			if (Parent is Arction.WinForms.Charting.Views.LegendBoxBase) {
				// ValueChanged is raised only for bars outside a LegendBoxBase, and only when the
				// value changed and ItemHasActiveAction approves the owner.
				if (m_ulValue != ulValueOld)
					ExtensionsClass.ItemHasActiveAction(base.Owner, false);

			} else {
				if (m_ulValue != ulValueOld && ExtensionsClass.ItemHasActiveAction(base.Owner, false)) {
					Owner.PropertyActionExecute(ValueChanged, new object[] { this, null });
				}
			}
		}
		#endregion
		#endregion
		#region Protected/Private
		/// <summary>
		/// The timer is not serialized, so a deserialized bar gets a fresh one with its Tick
		/// handler attached.
		/// </summary>
		[OnDeserialized()]
		protected void OnDeserialized ( StreamingContext context ) {
			//
			initPressAndHoldTimer();
		}
		#endregion

		#endregion

	}

}
