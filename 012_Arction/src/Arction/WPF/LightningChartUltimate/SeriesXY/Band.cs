/*
 * Keeps the state of a chart band, a strip spanning ValueBegin..ValueEnd along the bound X or Y
 * axis, and lets the mouse move or resize it. Dependency-property callbacks copy each value into
 * an m_ mirror field. Value changes from properties, SetValues and drags are clamped to
 * MinLimit..MaxLimit when UseLimits is on, then passed to
 * MakeValuesChanges_Invalidate_InvokeEvent, which raises ValuesChanged and invalidates.
 * MouseActions hit-tests the rectangles recorded during layout, turns a press into Drag or Resize
 * past a 5-pixel threshold, and computes new values from a snapshot taken then.
 * InvokeMouseActionsEvent then raises MovedByMouse or ResizedByMouse.
 */
using System;
using System.Xml.Serialization;
using System.Drawing;
using System.Drawing.Design;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows;
using Arction.Wpf.Charting;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.SeriesXY;
using Arction.Wpf.Charting.Titles;
using Arction.Wpf.Charting.Views;
using Arction.Wpf.Charting.Views.ViewXY;
using System.Windows.Input;

namespace Arction.Wpf.Charting.SeriesXY
{
	[Serializable]
	[Description("Band series is X or Y axis bound vertical or horizontal rectangular area.")]
	public partial class Band : SeriesBaseXY
	{
		/// <summary>The band is being dragged with the mouse (the views' mouse handling reads it).</summary>
		[NonSerialized]
		internal bool m_bBandBeingDragged;

		
		#region Dependency properties

		#region Title

		/// <summary>
		/// Gets or sets series title. This is a dependency property.
		/// </summary>
		[Description("Gets or sets series title. This is a dependency property.")]
		public SeriesTitle Title
		{
			get { return (SeriesTitle)GetValue(TitleProperty); }
			set { SetValue(TitleProperty, value); }
		}

		/// <summary>
		/// Title Dependency Property
		/// </summary>
		public static readonly DependencyProperty TitleProperty =
			DependencyProperty.Register("Title", typeof(SeriesTitle), typeof(Band),
				new PropertyMetadata(null, new PropertyChangedCallback(TitleChanged)));
		/// <summary>
		/// Runs after Title is set. When the new title is already m_title, as when
		/// CreateDefaultSeriesTitle syncs the property, it returns before SetInstanceSeriesTitle,
		/// which would otherwise dispose the very object being installed. A different title
		/// replaces and disposes the old one, and a title change requests rendering only, not new
		/// picking data.
		/// </summary>
		internal static void TitleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			Band band = (Band)d;
			SeriesTitle series_title = (SeriesTitle)e.NewValue;
			if (band.m_title == series_title) return; // No changes detected --> exit immediately
			band.SetInstanceSeriesTitle(series_title);
			band.InvalidateSeries(InvalidationFlags.RenderingIsRequired);
		}
		#endregion

		#region Binding

		/// <summary>
		/// Gets or sets if the band is bound to X or Y axis. This is a dependency property.
		/// </summary>
		[Description("Gets or sets if the band is bound to X or Y axis. This is a dependency property."), DefaultValue(AxisBinding.XAxis)]
		public AxisBinding Binding
		{
			get { return (AxisBinding)GetValue(BindingProperty); }
			set { SetValue(BindingProperty, value); }
		}

		/// <summary>
		/// Binding Dependency Property
		/// </summary>
		public static readonly DependencyProperty BindingProperty =
			DependencyProperty.Register("Binding", typeof(AxisBinding), typeof(Band), new PropertyMetadata(AxisBinding.XAxis,
				new PropertyChangedCallback(BindingChanged)));
		/// <summary>
		/// Copies the X/Y choice into m_enumBinding, which the cursor, hit-test and drag code
		/// branch on. Only the mirror and a redraw change here; m_dstAxisX and m_dstAxisY are
		/// looked up from the assign indices in SetSubNodeOwners, and only for the axis that
		/// matches the binding at that time.
		/// </summary>
		internal static void BindingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			Band band = (Band)d;
			AxisBinding enum_binding = (AxisBinding)e.NewValue;
			if (band.m_enumBinding == enum_binding) return; // No changes detected --> exit immediately
			band.m_enumBinding = enum_binding;
			band.InvalidateSeries(InvalidationFlags.RenderingIsRequired);
		}
		#endregion

		#region UseLimits

		/// <summary>
		/// Gets or sets if limit the ValueBegin and ValueEnd inside the MinLimit...MaxLimit range. This is a dependency property.
		/// </summary>
		[Description("Gets or sets if limit the ValueBegin and ValueEnd inside the MinLimit...MaxLimit range. This is a dependency property."), DefaultValue(false)]
		public bool UseLimits
		{
			get { return (bool)GetValue(UseLimitsProperty); }
			set { SetValue(UseLimitsProperty, value); }
		}

		/// <summary>
		/// UseLimits Dependency Property
		/// </summary>
		public static readonly DependencyProperty UseLimitsProperty =
			DependencyProperty.Register("UseLimits", typeof(bool), typeof(Band), new PropertyMetadata(false,
				new PropertyChangedCallback(UseLimitsChanged)));
		/// <summary>
		/// Turning limits on clamps the current values at once and raises ValuesChanged if the
		/// clamp moved either one; turning them off leaves the values where they are. The old pair
		/// is read before CorrectValuesToLimits, so the change check compares against the unclamped
		/// values.
		/// </summary>
		internal static void UseLimitsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			Band band = (Band)d;
			bool bool_use_limits = (bool)e.NewValue;
			if (band.m_bUseLimits == bool_use_limits) return; // No changes detected --> exit immediately
			band.m_bUseLimits = bool_use_limits;
			if (band.m_bUseLimits)
			{
				double dOldValueBegin = band.m_dValueBegin;
				double dOldValueEnd = band.m_dValueEnd;
				band.CorrectValuesToLimits();
				band.MakeValuesChanges_Invalidate_InvokeEvent(dOldValueBegin, dOldValueEnd);
			}
		}
		#endregion

		#region MinLimit

		/// <summary>
		/// Gets or sets minimum value for ValueBegin or ValueEnd. This is a dependency property.
		/// </summary>
		[Description("Gets or sets minimum value for ValueBegin or ValueEnd. This is a dependency property."), DefaultValue(typeof(double), "0")]
		public double MinLimit
		{
			get { return (double)GetValue(MinLimitProperty); }
			set { SetValue(MinLimitProperty, value); }
		}

		/// <summary>
		/// MinLimit Dependency Property
		/// </summary>
		public static readonly DependencyProperty MinLimitProperty =
			DependencyProperty.Register("MinLimit", typeof(double), typeof(Band), new PropertyMetadata((double)0,
				new PropertyChangedCallback(MinLimitChanged)));
		/// <summary>
		/// The old pair is saved before the new limit is stored, so with limits on, a clamp caused
		/// by the new minimum raises ValuesChanged. Example: begin 1, end 4, MinLimit raised from 0
		/// to 2 gives begin 2, end 4 and one event (2, 4). With limits off only the mirror changes
		/// and the values stay put.
		/// </summary>
		internal static void MinLimitChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			Band band = (Band)d;
			double double_min_limit = (double)e.NewValue;
			if (band.m_dMinLimit == double_min_limit) return; // No changes detected --> exit immediately
            double dOldValueBegin = band.m_dValueBegin;
            double dOldValueEnd = band.m_dValueEnd;
			band.m_dMinLimit = double_min_limit;
			if (band.m_bUseLimits)
			{
				band.CorrectValuesToLimits();
                band.MakeValuesChanges_Invalidate_InvokeEvent(dOldValueBegin, dOldValueEnd);
			}
		}
		#endregion

		#region MaxLimit

		/// <summary>
		/// Gets or sets maximum value for ValueBegin or ValueEnd. This is a dependency property.
		/// </summary>
		[Description("Gets or sets maximum value for ValueBegin or ValueEnd. This is a dependency property."), DefaultValue(typeof(double), "10")]
		public double MaxLimit
		{
			get { return (double)GetValue(MaxLimitProperty); }
			set { SetValue(MaxLimitProperty, value); }
		}

		/// <summary>
		/// MaxLimit Dependency Property
		/// </summary>
		public static readonly DependencyProperty MaxLimitProperty =
			DependencyProperty.Register("MaxLimit", typeof(double), typeof(Band), new PropertyMetadata((double)10,
				new PropertyChangedCallback(MaxLimitChanged)));
		/// <summary>
		/// Same flow as MinLimitChanged for the upper bound. Example with limits on: begin 2, end
		/// 9, MaxLimit lowered from 10 to 6 clamps the end to 6 and raises ValuesChanged once with
		/// (2, 6).
		/// </summary>
		internal static void MaxLimitChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			Band band = (Band)d;
			double double_max_limit = (double)e.NewValue;
			if (band.m_dMaxLimit == double_max_limit) return; // No changes detected --> exit immediately
            double dOldValueBegin = band.m_dValueBegin;
            double dOldValueEnd = band.m_dValueEnd;
			band.m_dMaxLimit = double_max_limit;
			if (band.m_bUseLimits)
			{
				band.CorrectValuesToLimits();
                band.MakeValuesChanges_Invalidate_InvokeEvent(dOldValueBegin, dOldValueEnd);
			}
		}
		#endregion

		#region Fill

		/// <summary>
		/// Gets or sets fill. This is a dependency property.
		/// </summary>
		[Description("Gets or sets fill. This is a dependency property.")]
		public Fill Fill
		{
			get { return (Fill)GetValue(FillProperty); }
			set { SetValue(FillProperty, value); }
		}

		/// <summary>
		/// Fill Dependency Property
		/// </summary>
		public static readonly DependencyProperty FillProperty =
			DependencyProperty.Register("Fill", typeof(Fill), typeof(Band),
				new PropertyMetadata(null, new PropertyChangedCallback(FillChanged)));
		/// <summary>
		/// A fill equal to m_fill by reference returns at once, which is how the SetCurrentValue in
		/// CreateDefaultFill avoids disposing its own new fill. Otherwise SetInstanceFill disposes
		/// the old fill and takes the new one, or builds a default when null is set. Fill changes
		/// request both rendering and picking.
		/// </summary>
		internal static void FillChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			Band band = (Band)d;
			Fill fill = (Fill)e.NewValue;
			if (band.m_fill == fill) return; // No changes detected --> exit immediately
			band.SetInstanceFill(fill);
			band.InvalidateSeries(InvalidationFlags.RenderingAndPickingAreRequired);
		}
		#endregion

		#region BorderWidth

		/// <summary>
		/// Gets or sets border width. This is a dependency property.
		/// </summary>
		[Description("Gets or sets border width. This is a dependency property."), DefaultValue(typeof(float), "1")]
		public float BorderWidth
		{
			get { return (float)GetValue(BorderWidthProperty); }
			set { SetValue(BorderWidthProperty, value); }
		}

		/// <summary>
		/// BorderWidth Dependency Property
		/// </summary>
		public static readonly DependencyProperty BorderWidthProperty =
			DependencyProperty.Register("BorderWidth", typeof(float), typeof(Band), new PropertyMetadata((float)1,
				new PropertyChangedCallback(BorderWidthChanged), new CoerceValueCallback(BorderWidthCoerce)));
		/// <summary>
		/// Receives the value after BorderWidthCoerce has run, so m_fBorderWidth is never below 1.
		/// Unlike a title or binding change, a border width change also asks for picking to be
		/// redone.
		/// </summary>
		internal static void BorderWidthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			Band band = (Band)d;
			float flt_border_width = (float)e.NewValue;
			if (band.m_fBorderWidth == flt_border_width) return; // No changes detected --> exit immediately
			band.m_fBorderWidth = flt_border_width;
			band.InvalidateSeries(InvalidationFlags.RenderingAndPickingAreRequired);
		}

		/// <summary>
		/// Raises any width under 1 to 1 before the property stores it: 0.5 and -3 both become 1,
		/// while 2.5 passes unchanged.
		/// </summary>
		internal static object BorderWidthCoerce(DependencyObject d, object value)
		{
			float flt_border_width = (float)value;
			if (flt_border_width < 1f) flt_border_width = 1f;
			return flt_border_width;
		}
		#endregion

		#region BorderColor

		/// <summary>
		/// Gets or sets border color. This is a dependency property.
		/// </summary>
		[Description("Gets or sets border color. This is a dependency property.")]
		public System.Windows.Media.Color BorderColor
		{
			get { return (System.Windows.Media.Color)GetValue(BorderColorProperty); }
			set { SetValue(BorderColorProperty, value); }
		}

		/// <summary>
		/// BorderColor Dependency Property
		/// </summary>
		public static readonly DependencyProperty BorderColorProperty =
			DependencyProperty.Register("BorderColor", typeof(System.Windows.Media.Color), typeof(Band),
				new PropertyMetadata(System.Windows.Media.Color.FromArgb(128, System.Windows.Media.Colors.Black.R, System.Windows.Media.Colors.Black.G, System.Windows.Media.Colors.Black.B),
					new PropertyChangedCallback(BorderColorChanged)));
		/// <summary>
		/// The WPF color is converted to a System.Drawing color before the comparison because
		/// m_colorBorder holds that type. The registered default, black with alpha 128, matches the
		/// field initializer, so an unchanged default is detected as no change.
		/// </summary>
		internal static void BorderColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			Band band = (Band)d;
			System.Drawing.Color color_border_color = ConversionRoutines.GetDrawingColor((System.Windows.Media.Color)e.NewValue);
			if (band.m_colorBorder == color_border_color) return; // No changes detected --> exit immediately
			band.m_colorBorder = color_border_color;
			band.InvalidateSeries(InvalidationFlags.RenderingAndPickingAreRequired);
		}
		#endregion

		#region ValueBegin

		/// <summary>
		/// Gets or sets band begin value. This is a dependency property.
		/// </summary>
		[Description("Gets or sets band begin value. This is a dependency property."), DefaultValue(typeof(double), "0")]
		public double ValueBegin
		{
			get { return (double)GetValue(ValueBeginProperty); }
			set { SetValue(ValueBeginProperty, value); }
		}

		/// <summary>
		/// ValueBegin Dependency Property
		/// </summary>
		public static readonly DependencyProperty ValueBeginProperty =
			DependencyProperty.Register("ValueBegin", typeof(double), typeof(Band), new PropertyMetadata((double)0,
				new PropertyChangedCallback(ValueBeginChanged)));
		/// <summary>
		/// Stores the value, clamps it when limits are on, and raises ValuesChanged only if the
		/// clamped result differs from the old pair. CorrectValuesToLimits pushes the clamped value
		/// back with SetCurrentValue, which re-enters this callback; the mirror already matches, so
		/// the re-entry returns at the first check. Example: limits 0..10 and begin 0; setting
		/// ValueBegin to -5 clamps back to 0, no event fires and the property reads 0 again.
		/// </summary>
		internal static void ValueBeginChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			Band band = (Band)d;
			double dbl_value_begin = (double)e.NewValue;
			if (band.m_dValueBegin == dbl_value_begin) return; // No changes detected --> exit immediately
			double dOldValueBegin = band.m_dValueBegin;
			band.m_dValueBegin = dbl_value_begin;
			if (band.m_bUseLimits) band.CorrectValuesToLimits();
			band.MakeValuesChanges_Invalidate_InvokeEvent(dOldValueBegin, band.m_dValueEnd);
		}
		#endregion

		#region ValueEnd

		/// <summary>
		/// Gets or sets band end value. This is a dependency property.
		/// </summary>
		[Description("Gets or sets band end value. This is a dependency property."), DefaultValue(typeof(double), "1")]
		public double ValueEnd
		{
			get { return (double)GetValue(ValueEndProperty); }
			set { SetValue(ValueEndProperty, value); }
		}

		/// <summary>
		/// ValueEnd Dependency Property
		/// </summary>
		public static readonly DependencyProperty ValueEndProperty =
			DependencyProperty.Register("ValueEnd", typeof(double), typeof(Band), new PropertyMetadata((double)1,
				new PropertyChangedCallback(ValueEndChanged)));
		/// <summary>
		/// Same flow as ValueBeginChanged for the end value. Example: limits 0..10, begin 2, end 5;
		/// setting ValueEnd to 12 clamps it to 10, the re-entered callback returns early, and
		/// ValuesChanged fires once with (2, 10).
		/// </summary>
		internal static void ValueEndChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			Band band = (Band)d;
			double dbl_value_end = (double)e.NewValue;
			if (band.m_dValueEnd == dbl_value_end) return; // No changes detected --> exit immediately
			double dOldValueEnd = band.m_dValueEnd;
			band.m_dValueEnd = dbl_value_end;
			if (band.m_bUseLimits) band.CorrectValuesToLimits();
			band.MakeValuesChanges_Invalidate_InvokeEvent(band.m_dValueBegin, dOldValueEnd);
		}
		#endregion

		#region MoveByMouse

		/// <summary>
		/// Allows moving the band with mouse.
		/// </summary>
		[Description("Allows moving the band with mouse.")]
		[DefaultValue(true)]
		public bool MoveByMouse
		{
			get { return (bool)GetValue(MoveByMouseProperty); }
			set { SetValue(MoveByMouseProperty, value); }
		}

		/// <summary>
		/// MoveByMouse Dependency Property
		/// </summary>
		public static readonly DependencyProperty MoveByMouseProperty =
			DependencyProperty.Register("MoveByMouse", typeof(bool), typeof(Band),
				new PropertyMetadata(true,
					new PropertyChangedCallback(MoveByMouseChanged)));
		/// <summary>
		/// Only copies the flag into m_bMouseMove, with no equality check and no invalidation; it
		/// takes effect on the next mouse event through MouseActions and SetProperCursor.
		/// </summary>
		internal static void MoveByMouseChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			Band band = (Band)d;
			band.m_bMouseMove = (bool)e.NewValue;
		}
		#endregion

		#region MouseResize

		/// <summary>
		/// Allows resizing the band with mouse.
		/// </summary>
		[Description("Allows resizing the band with mouse.")]
		[DefaultValue(true)]
		public bool MouseResize
		{
			get { return (bool)GetValue(MouseResizeProperty); }
			set { SetValue(MouseResizeProperty, value); }
		}

		/// <summary>
		/// MouseResize Dependency Property
		/// </summary>
		public static readonly DependencyProperty MouseResizeProperty =
			DependencyProperty.Register("MouseResize", typeof(bool), typeof(Band),
				new PropertyMetadata(true,
					new PropertyChangedCallback(MouseResizeChanged)));
		/// <summary>
		/// Copies the flag into m_bMouseResize. With it false, IsMouseOverBorder reports no border,
		/// so a press never becomes Resize and the split cursors are not shown.
		/// </summary>
		internal static void MouseResizeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			Band band = (Band)d;
			band.m_bMouseResize = (bool)e.NewValue;
		}
		#endregion

		#region Behind

		/// <summary>
		/// Gets or sets if the band is behind line series or on front of it. This is a dependency property.
		/// </summary>
		[Description("Gets or sets if the band is behind line series or on front of it. This is a dependency property.")]
		[DefaultValue(false)]
		public bool Behind
		{
			get { return (bool)GetValue(BehindProperty); }
			set { SetValue(BehindProperty, value); }
		}

		/// <summary>
		/// Behind Dependency Property
		/// </summary>
		public static readonly DependencyProperty BehindProperty =
			DependencyProperty.Register("Behind", typeof(bool), typeof(Band),
				new PropertyMetadata(false,
					new PropertyChangedCallback(BehindChanged)));
		/// <summary>
		/// Copies the flag into m_bIsBehind and requests rendering without a picking update.
		/// </summary>
		internal static void BehindChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			Band band = (Band)d;
			bool bool_behind = (bool)e.NewValue;
			if (band.m_bIsBehind == bool_behind) return; // No changes detected --> exit immediately
			band.m_bIsBehind = bool_behind;
			band.InvalidateSeries(InvalidationFlags.RenderingIsRequired);
		}
		#endregion

		#region ResizeBorderWidth

		/// <summary>
		/// Gets or sets band resize border width. This is a dependency property.
		/// </summary>
		[Description("Gets or sets band resize border width. This is a dependency property."), DefaultValue(6)]
		public int ResizeBorderWidth
		{
			get { return (int)GetValue(ResizeBorderWidthProperty); }
			set { SetValue(ResizeBorderWidthProperty, value); }
		}

		/// <summary>
		/// ResizeBorderWidth Dependency Property
		/// </summary>
		public static readonly DependencyProperty ResizeBorderWidthProperty =
			DependencyProperty.Register("ResizeBorderWidth", typeof(int), typeof(Band),
				new PropertyMetadata(6, new PropertyChangedCallback(ResizeBorderWidthChanged)));
		/// <summary>
		/// Sets m_iResizeBorderWidth, the pixel depth of the strip at each edge that
		/// IsMouseOverBorder treats as a resize handle; with the default 6, an X band whose
		/// rectangle starts at X=100 has its begin-side strip at x 100..106. InvalidateSeries is
		/// called without flags here.
		/// </summary>
		internal static void ResizeBorderWidthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			Band band = (Band)d;
			int int_resize_border_width = (int)e.NewValue;
			if (band.m_iResizeBorderWidth == int_resize_border_width) return; // No changes detected --> exit immediately
			band.m_iResizeBorderWidth = int_resize_border_width;
			band.InvalidateSeries();
		}
		#endregion
		
		#endregion

		#region Members

		/// <summary>
		/// Minimum mouse travel in pixels before a press turns into a drag or resize. MouseActions
		/// compares it with the sum of the horizontal and vertical offsets from the press point: 3
		/// right and 3 down gives 6, which is past 5, while 2 and 3 gives 5, which is not.
		/// </summary>
		protected const int m_iMouseDragDistanceTolerance = 5;
		/// <summary>
		/// Mirror fields for the dependency properties above. The change callbacks keep them in
		/// step, and the mouse and hit-test code read them instead of calling GetValue. Each
		/// initializer matches the registered default of its property.
		/// </summary>
		internal SeriesTitle m_title = null;
		internal AxisBinding m_enumBinding = AxisBinding.XAxis;
		internal bool m_bUseLimits = false;
		internal double m_dMinLimit = 0;
		internal double m_dMaxLimit = 10;
		internal Fill m_fill = null;
		internal float m_fBorderWidth = 1f;
		internal System.Drawing.Color m_colorBorder = System.Drawing.Color.FromArgb(128, System.Drawing.Color.Black);
		internal double m_dValueBegin = 0;
		internal double m_dValueEnd = 1;
		internal bool m_bMouseMove = true;
		internal bool m_bMouseResize = true;
		internal int m_iResizeBorderWidth = 6;
		internal bool m_bIsBehind = false;
		/// <summary>
		/// Fill for the legend icon; Dispose disposes it, while ResetRenderState only drops the
		/// reference.
		/// </summary>
		internal Fill m_fillLegendIcon = null;
		/// <summary>
		/// Rectangles from the last layout, used for hit testing (an X band's are the bounds of the rectangles the
		/// frame drew it with on the primary and the secondary sweep page, WNB and XNB). They are cleared in
		/// ResetFunctionState.
		/// </summary>
		internal System.Drawing.RectangleF m_rectBand { get { return RectangleBounds(WNB); } }
		internal System.Drawing.RectangleF m_rectBandSecondary { get { return RectangleBounds(XNB); } }
		/// <summary>
		/// Hit rectangle of a Y-bound band, used by IsMouseOver and IsMouseOverBorder and exposed
		/// as DrawRectangle; ResetFunctionState sets it to Empty.
		/// </summary>
		[NonSerialized]
		internal System.Drawing.RectangleF m_rectVertical = System.Drawing.RectangleF.Empty;
		/// <summary>
		/// Set to null in ResetRenderState.
		/// </summary>
		[NonSerialized]
		internal object m_g;
		/// <summary>
		/// Backing delegates for the three events, changed only through the compare-exchange
		/// accessors below and not serialized.
		/// </summary>
		[NonSerialized]
		private MouseEventHandler m_eventMovedByMouse;
		[NonSerialized]
		private ResizedByMouseHandler m_eventResizedByMouse;
		[NonSerialized]
		private ValuesChangedHandler m_eventValuesChanged;
		/// <summary>
		/// Side result of the private IsMouseOverBorder: true when the last point tested with
		/// resizing enabled fell on a resize strip. SetProperCursor and the Drag/Resize switch in
		/// MouseActions read it, so it reflects the most recent test, which is not always the
		/// current mouse position.
		/// </summary>
		[NonSerialized]
		internal bool m_bMouseOverBorder = false;
		/// <summary>
		/// Values last reported through ResizedByMouse. Starting at NaN makes the first comparison
		/// in InvokeResizedByMouseEvent unequal, since NaN equals no double, so the first resize
		/// always raises the event.
		/// </summary>
		[NonSerialized]
		private double m_dValueBeginPrev = double.NaN;
		[NonSerialized]
		private double m_dValueEndPrev = double.NaN;
		/// <summary>
		/// Values captured when the state first becomes Drag or Resize; moves and linear resizes
		/// apply the total offset since the press to these rather than to the current values.
		/// </summary>
		[NonSerialized]
		private double m_dValueBeginBeforeMouseDrag, m_dValueEndBeforeMouseDrag;
		/// <summary>
		/// Edge being resized: m_bMouseOnLeftBorder sends the movement to ValueBegin, and
		/// m_bMouseOnBottomBorder, which is set from the right-border flag, sends it to ValueEnd.
		/// Both are cleared on release and when the band is hidden or interaction is off.
		/// </summary>
		[NonSerialized]
		private bool m_bMouseOnLeftBorder = false;
		[NonSerialized]
		private bool m_bMouseOnBottomBorder = false;
		#endregion

		#region Constructors

		/// <summary>
		/// Constructor for series.
		/// </summary>
		public Band()
		{
			// Leaves both axes unset; SetSubNodeOwners later fills the bound one from the assign
			// index when B and B.m_viewXY are non-null.
			this.Construct();
		}

		/// <summary>
		/// Constructor for series.
		/// </summary>
		/// <param name="owner">View to assign series to.</param>
		/// <param name="axisX">X-axis to bind to.</param>
		/// <param name="axisY">Y-axis to bind to.</param>
		public Band(ViewXY owner, AxisX axisX, AxisY axisY)
			: base(owner)
		{
			//Set YAxis
			m_dstAxisY = axisY;
			// The axis index goes into both the field and the dependency property so they agree.
			// IndexOf yields -1 for an axis that is not in the owner's list, and SetSubNodeOwners
			// skips negative indices, leaving that axis as given here.
			if (axisY != null && owner != null)
			{
				m_iAssignYAxisIndex = owner.m_listYAxes.IndexOf(axisY);
                SetCurrentValue(SeriesBaseXY.AssignYAxisIndexProperty, m_iAssignYAxisIndex);
			}

			//Set XAxis
			m_dstAxisX = axisX;
			if (axisX != null && owner != null)
			{
				m_iAssignXAxisIndex = owner.m_listXAxes.IndexOf(axisX);
                SetCurrentValue(SeriesBaseXY.AssignXAxisIndexProperty, m_iAssignXAxisIndex);
			}
			// Runs after the axes are set, so both constructors end with the default fill and
			// title in place.
			this.Construct();
		}
		#endregion

		#region Protected functions

		/// <summary>
		/// Freezable cloning creates the blank instance through this override, so it returns a Band
		/// for copies to keep the type.
		/// </summary>
		protected override Freezable CreateInstanceCore()
		{
			return new Band();
		}

		/// <summary>
		/// Object construction.
		/// </summary>
		protected override void Construct()
		{
			// Base setup first, then the default fill and title. Each helper assigns its mirror
			// before SetCurrentValue, so the change callbacks see the same reference and return
			// without disposing anything.
			base.Construct();

			//Fill
			this.CreateDefaultFill();

			//Title
			this.CreateDefaultSeriesTitle();
		}
		#endregion



		#region Private functions

		#region CreateDefaultFill
		/// <summary>
		/// Builds a silver-to-gray fill with alpha 150, owned by this band, and syncs FillProperty
		/// to it. It does not dispose a previous m_fill; SetInstanceFill disposes the old one
		/// before calling it.
		/// </summary>
		private void CreateDefaultFill()
		{
			m_fill = new Fill(this);
			m_fill.m_color = Color.FromArgb(150, Color.Silver);
			m_fill.m_colorGradient = Color.FromArgb(150, Color.Gray);
			this.SetCurrentValue(FillProperty, m_fill);
		}
		#endregion

		#region CreateDefaultSeriesTitle
		/// <summary>
		/// The title's fields are set first and then pushed into its dependency properties, so
		/// property reads agree with the fields. The text "Band", drawn top-right in black with a
		/// 10-point sans-serif font and no shadow, is also what GetLegendBoxText returns; dragging
		/// the title is off.
		/// </summary>
		private void CreateDefaultSeriesTitle()
		{
			m_title = new SeriesTitle(this);
			m_title.m_shadow.m_style = TextShadowStyle.Off;
			m_title.m_strTitleText = "Band";
			m_title.m_enumHorizAlign = AlignmentHorizontal.Right;
			m_title.m_enumVertAlign = AlignmentVertical.Top;
			m_title.m_font = new WpfFont(FontFamily.GenericSansSerif, 10.0d, System.Drawing.FontStyle.Regular);
			m_title.m_color = Color.Black;
			m_title.m_bMoveByMouse = false;
			m_title.m_font.SetSubNodeOwners(m_title);
			m_title.SetCurrentValue(TitleBase.TextProperty, m_title.m_strTitleText);
            m_title.SetCurrentValue(SeriesTitle.HorizontalAlignProperty, m_title.m_enumHorizAlign);
			m_title.SetCurrentValue(SeriesTitle.VerticalAlignProperty, m_title.m_enumVertAlign);
			m_title.SetCurrentValue(TitleBase.FontProperty, m_title.m_font);
			m_title.SetCurrentValue(TitleBase.ColorProperty, ConversionRoutines.GetColorFromDrawingColor(m_title.m_color));
			m_title.SetCurrentValue(MouseMoveItem.MoveByMouseProperty, m_title.m_bMoveByMouse);
			this.SetCurrentValue(Band.TitleProperty, m_title);

		}
		#endregion

		#endregion


		#region Public functions

		#region GetLegendBoxText

		/// <summary>
		/// Method that returns the text that should be used in legend box.
		/// </summary>
		internal override bool GetLegendBoxText(out string strLegendBoxText)
		{
			// The legend text is the title text, and the return value is m_bShowInLegendBox, which
			// tells the caller whether the band is listed at all.
			strLegendBoxText = m_title.m_strTitleText;
			return m_bShowInLegendBox;
		}
		#endregion

		#region GetLegendBoxTextColor

		/// <summary>
		/// Method that returns the color that should be used to draw the text in legend box.
		/// </summary>
		internal override Color GetLegendBoxTextColor()
		{
			// Legend text uses the title's drawing color, so recoloring the title recolors the
			// legend entry.
			return m_title.m_color;
		}
		#endregion

		#region Destructor

		/// <summary>
		/// Destructor.
		/// </summary>
		~Band()
		{
			// The finalizer also runs Dispose; see the nulling in Dispose below.
			this.Dispose();
		}

		/// <summary>
		/// IDispose implementation
		/// </summary>
		public override void Dispose()
		{
			base.Dispose();

			// Each fill is set to null after disposal, so a second Dispose call, for example from
			// the finalizer after an explicit one, skips it.
			if (m_fill != null)
			{
				m_fill.Dispose();
				m_fill = null;
			}

			if (m_fillLegendIcon != null)
			{
				m_fillLegendIcon.Dispose();
				m_fillLegendIcon = null;
			}
		}
		#endregion

		#region ClearSeries

		/// <summary>
		/// Remove all points
		/// </summary>
		public override void Clear()
		{
		}
		#endregion

		#region SetInstanceSeriesTitle
		private void SetInstanceSeriesTitle(SeriesTitle series_title)
		{
			// Disposes the outgoing title and makes this band the owner of the incoming one.
			// Unlike SetInstanceFill, a null title is stored as null; SetSubNodeOwners rebuilds
			// defaults through Construct when it finds m_title null.
			if (m_title != null) m_title.Dispose();
			m_title = series_title;
			if (m_title != null) m_title.SetSubNodeOwners(this);
		}
		#endregion

		#region SetInstanceFill
		/// <summary>
		/// Setting Fill to null ends with a fresh default fill: CreateDefaultFill builds it and
		/// syncs FillProperty, whose callback returns at once because the reference already matches
		/// m_fill.
		/// </summary>
		private void SetInstanceFill(Fill fill)
		{
			if (m_fill != null) m_fill.Dispose();
			m_fill = fill;
			if (m_fill != null) m_fill.SetSubNodeOwners(this);
			else CreateDefaultFill();
		}
		#endregion

		#region CorrectValuesToLimits

		/// <summary>
		/// Clamps each value into MinLimit..MaxLimit on its own, without keeping the band width,
		/// and writes both back to the dependency properties; the re-entered callbacks return early
		/// because the mirrors already hold the clamped values. Example: limits 0..10, begin -2,
		/// end 12 become 0 and 10. If MinLimit is above MaxLimit, the max checks run last and both
		/// values end at MaxLimit.
		/// </summary>
		private void CorrectValuesToLimits()
		{
			if (m_dValueBegin < m_dMinLimit) m_dValueBegin = m_dMinLimit;
			if (m_dValueEnd < m_dMinLimit) m_dValueEnd = m_dMinLimit;
			if (m_dValueEnd > m_dMaxLimit) m_dValueEnd = m_dMaxLimit;
			if (m_dValueBegin > m_dMaxLimit) m_dValueBegin = m_dMaxLimit;
			this.SetCurrentValue(ValueBeginProperty, m_dValueBegin);
			this.SetCurrentValue(ValueEndProperty, m_dValueEnd);
		}
		#endregion

		#region SetSubNodeOwners

		/// <summary>
		/// After deserialization the base restores its state, then SetSubNodeOwners restores owner
		/// links, recreates a missing title or fill, and resolves the bound axis from the stored
		/// index.
		/// </summary>
		[System.Runtime.Serialization.OnDeserialized]
		protected void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
		{
			base.OnDeserialized(context);
			this.SetSubNodeOwners(this);
		}

		/// <summary>
		/// Set/update owners of sub nodes of this view.
		/// </summary>
		public override bool SetSubNodeOwners(IChartNode ownerNode)
		{
			// Returns whether anything changed owner, OR-ing the base result with the fill's and
			// the title's. A null title triggers Construct, which replaces both fill and title
			// with defaults built with this band as owner, so the else branch's owner updates are
			// not needed in that case.
			bool ret = base.SetSubNodeOwners(ownerNode);

			if (m_title == null)
			{
				//It is a null-pointer reference -> create default SeriesTitle
				this.Construct();
			}
			else
			{
				// A null fill with a title present is replaced by one with the same silver and
				// gray as CreateDefaultFill.
				if (m_fill == null)
				{
					//It is a null-pointer reference -> create default fill
					m_fill = new Fill(this);
					m_fill.m_color = Color.FromArgb(150, Color.Silver);
					m_fill.m_colorGradient = Color.FromArgb(150, Color.Gray);
				}
				ret |= m_fill.SetSubNodeOwners(this);
				ret |= m_title.SetSubNodeOwners(this);
			}

			//Axis binding
			if ((B != null) && (B.m_viewXY != null))
			{
				//XAxis
				if ((m_dstAxisX == null) && (m_enumBinding== AxisBinding.XAxis) && (0 <= m_iAssignXAxisIndex) &&
					(B.m_viewXY.m_listXAxes != null) && (m_iAssignXAxisIndex < B.m_viewXY.m_listXAxes.Count))
				{
					// Only an unset axis is looked up, only for the current binding, and only
					// after a range check; an index of 2 with two X axes leaves m_dstAxisX null.
					m_dstAxisX = B.m_viewXY.m_listXAxes[m_iAssignXAxisIndex];
				}

				//YAxis
				if ((m_dstAxisY == null) && (m_enumBinding == AxisBinding.YAxis) && (0 <= m_iAssignYAxisIndex) &&
					(B.m_viewXY.m_listYAxes != null) && (m_iAssignYAxisIndex < B.m_viewXY.m_listYAxes.Count))
				{
					m_dstAxisY = B.m_viewXY.m_listYAxes[m_iAssignYAxisIndex];
				}
			}
			return ret;
		}
		#endregion

		#region Events

		#region MovedByMouse
		/// <summary>
		/// Moved by mouse.
		/// </summary>
		[Description("Moved by mouse.")]
		public virtual event MouseEventHandler MovedByMouse
		{
			// Lock-free subscription: read the current delegate, build the combined one, and store
			// it with CompareExchange only if the field still holds what was read. If another
			// thread changed it meanwhile, CompareExchange returns that newer delegate, which
			// differs from assumed, and the loop retries from it, so no concurrent subscription is
			// lost.
			add
			{
				MouseEventHandler handler = m_eventMovedByMouse;
				MouseEventHandler assumed;
				do
				{
					assumed = handler;
					MouseEventHandler combined = (MouseEventHandler)Delegate.Combine(assumed, value);
					handler = System.Threading.Interlocked.CompareExchange(ref m_eventMovedByMouse, combined, assumed);
				} while (handler != assumed);
			}
			// Same retry loop with Delegate.Remove; removing a handler that is not subscribed
			// leaves the delegate as it was.
			remove
			{
				MouseEventHandler handler = m_eventMovedByMouse;
				MouseEventHandler assumed;
				do
				{
					assumed = handler;
					MouseEventHandler combined = (MouseEventHandler)Delegate.Remove(assumed, value);
					handler = System.Threading.Interlocked.CompareExchange(ref m_eventMovedByMouse, combined, assumed);
				} while (handler != assumed);
			}
		}
		#endregion

		#region ResizedByMouse
		/// <summary>
		/// Band has been resized by mouse.
		/// </summary>
		[Description("Band has been resized by mouse.")]
		public virtual event ResizedByMouseHandler ResizedByMouse
		{
			// Same compare-exchange retry loop as the MovedByMouse accessors; the handler list is
			// read by InvokeResizedByMouseEvent.
			add
			{
				ResizedByMouseHandler handler = m_eventResizedByMouse;
				ResizedByMouseHandler assumed;
				do
				{
					assumed = handler;
					ResizedByMouseHandler combined = (ResizedByMouseHandler)Delegate.Combine(assumed, value);
					handler = System.Threading.Interlocked.CompareExchange(ref m_eventResizedByMouse, combined, assumed);
				} while (handler != assumed);
			}
			remove
			{
				ResizedByMouseHandler handler = m_eventResizedByMouse;
				ResizedByMouseHandler assumed;
				do
				{
					assumed = handler;
					ResizedByMouseHandler combined = (ResizedByMouseHandler)Delegate.Remove(assumed, value);
					handler = System.Threading.Interlocked.CompareExchange(ref m_eventResizedByMouse, combined, assumed);
				} while (handler != assumed);
			}
		}
		#endregion

		#region SetValues
		/// <summary>
		/// Sets band begin and end values at once.
		/// </summary>
		public void SetValues(double begin,double end)
		{
            // Changes both values with one ValuesChanged instead of two. Both mirrors are written
            // first, so the SetCurrentValue calls, direct or inside CorrectValuesToLimits,
            // re-enter the change callbacks only to return early. Example: begin 2, end 5,
            // SetValues(3, 6) raises a single event (3, 6); with limits 0..10, SetValues(-1, 4)
            // gives (0, 4). Mouse drags apply their results through here.
            double dOldValueBegin = m_dValueBegin;
            double dOldValueEnd = m_dValueEnd;
			m_dValueBegin = begin;
			m_dValueEnd = end;
			if (m_bUseLimits) CorrectValuesToLimits();
			else
			{
				this.SetCurrentValue(ValueBeginProperty, m_dValueBegin);
				this.SetCurrentValue(ValueEndProperty, m_dValueEnd);
			}
            MakeValuesChanges_Invalidate_InvokeEvent(dOldValueBegin, dOldValueEnd);
		}
		#endregion

		#region MakeInternalChanges_InvokeEvent

		private void MakeValuesChanges_Invalidate_InvokeEvent(double dOldValueBegin, double dOldValueEnd)
		{
            // Does nothing when neither value differs from the old pair; NaN compares unequal to
            // everything, so a NaN value always counts as a change. Otherwise ValuesChanged
            // handlers run synchronously and may set the ref flag, which adds CancelRendering to
            // the flags; RenderingIsRequired is included in both cases.
            if (dOldValueBegin != m_dValueBegin || dOldValueEnd != m_dValueEnd)
            {
				InvalidationFlags iFlags = InvalidationFlags.RenderingIsRequired;
                bool bCancelRendering = false;
                if (m_eventValuesChanged != null)
                {
                    m_eventValuesChanged(this, m_dValueBegin, m_dValueEnd, ref bCancelRendering);
                }
                if (bCancelRendering) iFlags |= InvalidationFlags.CancelRendering;
                InvalidateSeries(iFlags);
            }
        }
		#endregion

		#region ResetFunctionState
		internal override void ResetFunctionState()
		{
			// With WNB and XNB cleared, m_rectBand and m_rectBandSecondary compute as empty
			// bounds, and m_rectVertical is set to Empty, so IsMouseOver and IsMouseOverBorder
			// work on empty rectangles.
			WNB.Clear();
			XNB.Clear();
			m_rectVertical = System.Drawing.RectangleF.Empty;
		}
		#endregion

		#region ResetRenderState
		internal override void ResetRenderState()
		{
			// Base reset first, then the references to m_g and the legend icon fill are dropped;
			// Dispose is not called on the icon fill here.
			base.ResetRenderState();
			m_g = null;
			m_fillLegendIcon = null;
		}
		#endregion

		#region ValuesChanged
		/// <summary>
		/// Band begin and/or end value have been changed.
		/// </summary>
		[Description("Band begin and/or end value have been changed.")]
		public event ValuesChangedHandler ValuesChanged
		{
			// Same compare-exchange retry loop; MakeValuesChanges_Invalidate_InvokeEvent invokes
			// this delegate directly rather than through AsyncInvoke.
			add
			{
				ValuesChangedHandler handler = m_eventValuesChanged;
				ValuesChangedHandler assumed;
				do
				{
					assumed = handler;
					ValuesChangedHandler combined = (ValuesChangedHandler)Delegate.Combine(assumed, value);
					handler = System.Threading.Interlocked.CompareExchange(ref m_eventValuesChanged, combined, assumed);
				} while (handler != assumed);
			}
			remove
			{
				ValuesChangedHandler handler = m_eventValuesChanged;
				ValuesChangedHandler assumed;
				do
				{
					assumed = handler;
					ValuesChangedHandler combined = (ValuesChangedHandler)Delegate.Remove(assumed, value);
					handler = System.Threading.Interlocked.CompareExchange(ref m_eventValuesChanged, combined, assumed);
				} while (handler != assumed);
			}
		}
		#endregion

		#endregion

		#region SetProperCursor
		public override void SetProperCursor()
		{
			// Moving shows the SizeWE arrows for an X band and SizeNS for a Y band; resizing shows
			// VSplit or HSplit. Nothing changes when interaction is off or when both moving and
			// resizing are disabled.
			if (!m_bMouseInteraction || ((!m_bMouseResize) && !m_bMouseMove)) return;
			if (m_bMouseMove && m_enumState == MouseItemBase.ObjectMouseState.Drag)
			{
				if (m_enumBinding == AxisBinding.XAxis) this.SetChartCursor(System.Windows.Input.Cursors.SizeWE);
				else this.SetChartCursor(System.Windows.Input.Cursors.SizeNS);
			}
			else if (m_bMouseResize && m_enumState == MouseItemBase.ObjectMouseState.Resize)
			{
				if (m_enumBinding == AxisBinding.XAxis) this.SetChartCursor(MouseCursors.VSplit);
				else this.SetChartCursor(MouseCursors.HSplit);
			}
			else if (m_enumState == MouseItemBase.ObjectMouseState.Selecting || m_enumState == MouseItemBase.ObjectMouseState.Selected)
			{
				// While pressed, the border flag from the last IsMouseOverBorder test decides
				// between the resize and the move cursor; with moving disabled the default cursor
				// shows instead of the move arrows.
				if (m_bMouseResize && m_bMouseOverBorder)
				{
					if (m_enumBinding == AxisBinding.XAxis) this.SetChartCursor(MouseCursors.VSplit);
					else this.SetChartCursor(MouseCursors.HSplit);
				}
				else
				{
					if (m_bMouseMove)
					{
						if (m_enumBinding == AxisBinding.XAxis) this.SetChartCursor(System.Windows.Input.Cursors.SizeWE);
						else this.SetChartCursor(System.Windows.Input.Cursors.SizeNS);
					}
					else this.SetChartCursor(MouseCursors.Default);
				}
			}
			else if (m_enumState == MouseItemBase.ObjectMouseState.IdleMouseOver)
			{
				// Hovering tests the stored mouse position for a resize strip; when resizing is
				// enabled a strip wins over the move cursor, and with neither strip nor moving the
				// default cursor shows.
				bool bResizeByLeft = false;
				bool bResizeByRight = false;
				if (m_mouseEventArguments != null)
				{
					this.IsMouseOverBorder(m_iMouseX, m_iMouseY, ref bResizeByLeft, ref bResizeByRight);
				}
				else this.IsMouseOverBorder(-10, -10, ref bResizeByLeft, ref bResizeByRight); //No mouse information: use position beyond chart
				if (m_bMouseResize)
				{
					if ((bResizeByLeft) || (bResizeByRight))
					{
						if (m_enumBinding == AxisBinding.XAxis) this.SetChartCursor(MouseCursors.VSplit);
						else this.SetChartCursor(MouseCursors.HSplit);
					}
					else
					{
						if (m_bMouseMove)
						{
							if (m_enumBinding == AxisBinding.XAxis) this.SetChartCursor(System.Windows.Input.Cursors.SizeWE);
							else this.SetChartCursor(System.Windows.Input.Cursors.SizeNS);
						}
						else this.SetChartCursor(MouseCursors.Default);
					}
				}
				else
				{
					if (m_bMouseMove)
					{
						if (m_enumBinding == AxisBinding.XAxis) this.SetChartCursor(System.Windows.Input.Cursors.SizeWE);
						else this.SetChartCursor(System.Windows.Input.Cursors.SizeNS);
					}
					else this.SetChartCursor(MouseCursors.Default);
				}
			}
		}
		#endregion

		#region IsMouseOver
		public override bool IsMouseOver(int x, int y)
		{
			// Resize strips count as part of the band; then the drawn rectangles are tested with
			// their edges included. An X band is hit in either its primary or its secondary
			// bounds, a Y band only in m_rectVertical. The border test also refreshes
			// m_bMouseOverBorder as a side effect.
			MouseOverBorderStatus enumOverborder = this.IsMouseOverBorder(x, y);
			if (enumOverborder != MouseOverBorderStatus.None) return true;
			else
			{
				if (m_enumBinding == AxisBinding.XAxis)
				{
					return (((x >= m_rectBand.X) && (x <= m_rectBand.Right) && (y >= m_rectBand.Y) && (y <= m_rectBand.Bottom)) ||
						((x >= m_rectBandSecondary.X) && (x <= m_rectBandSecondary.Right) && (y >= m_rectBandSecondary.Y) && (y <= m_rectBandSecondary.Bottom)));
				}
				else return ((m_rectVertical.Left <= x) && (x <= m_rectVertical.Right) && (m_rectVertical.Top <= y) && (y <= m_rectVertical.Bottom));
			}
		}
		#endregion

		#region IsMouseOverBorder
		[Description("Mouse over border status.")]
		public enum MouseOverBorderStatus
		{
			[Description("None.")] None,
			[Description("Right.")] Right,
			[Description("Top.")] Top,
			[Description("Left.")] Left,
			[Description("Bottom.")] Bottom
		};

		/// <summary>
		/// Wraps the flag-based test below; for a Y band the bottom strip reports as Left and the
		/// top strip as Right, before the order and reversal swaps.
		/// </summary>
		public virtual MouseOverBorderStatus IsMouseOverBorder(int x, int y)
		{
			bool bMouseOverLeftBorder = false, bMouseOverRightBorder = false;
			this.IsMouseOverBorder(x, y, ref bMouseOverLeftBorder, ref bMouseOverRightBorder);
			if (bMouseOverLeftBorder) return MouseOverBorderStatus.Left;
			else if (bMouseOverRightBorder) return MouseOverBorderStatus.Right;
			return MouseOverBorderStatus.None;
		}

		private void IsMouseOverBorder(int x, int y, ref bool bMouseOverLeftBorder, ref bool bMouseOverRightBorder)
		{
			// Outside the base hit area, which is consulted only when both axes are set, no border
			// can be hit; this early exit leaves m_bMouseOverBorder as it was.
			if (m_dstAxisX != null && m_dstAxisY != null && !base.IsMouseOver(x, y))
			{
				bMouseOverLeftBorder = false;
				bMouseOverRightBorder = false;
				return;
			}
			// With resizing disabled the flags stay as passed in, which every caller sets to false
			// first, and m_bMouseOverBorder is not touched.
			if (m_bMouseResize)
			{
				float fBorderWidth = m_iResizeBorderWidth;
				bool bReversed = false;
				if (m_enumBinding == AxisBinding.XAxis)
				{
					// The begin-side strip is tested first, so where the two strips overlap on a
					// narrow band it wins: a rectangle at X=100 with width 8 and strips of 6 has
					// x=104 in both 100..106 and 102..108, and only the left flag is set.
					if ((0f < m_rectBand.Width && x >= m_rectBand.X && x <= m_rectBand.X + fBorderWidth) ||
						(0f < m_rectBandSecondary.Width && x >= m_rectBandSecondary.X && x <= m_rectBandSecondary.X + fBorderWidth))
					{
						bMouseOverLeftBorder = true;
					}
					else if ((0f < m_rectBand.Width && x >= m_rectBand.Right - fBorderWidth && x <= m_rectBand.Right) ||
						(0f < m_rectBandSecondary.Width && x >= m_rectBandSecondary.Right - fBorderWidth && x <= m_rectBandSecondary.Right))
					{
						bMouseOverRightBorder = true;
					}
					if (m_dstAxisX != null) bReversed = m_dstAxisX.m_bReversed;
				}
				else if ((m_rectVertical.Left <= x) && (x <= m_rectVertical.Right))
				{
					// For a Y band the strip at the top of the rectangle sets the right flag and
					// the bottom strip the left flag, and only when x lies within the rectangle's
					// width.
					if (y >= m_rectVertical.Y && y <= m_rectVertical.Y + fBorderWidth) bMouseOverRightBorder = true;
					else if (y >= m_rectVertical.Bottom - fBorderWidth && y <= m_rectVertical.Bottom) bMouseOverLeftBorder = true;
					if (m_dstAxisY != null) bReversed = m_dstAxisY.m_bReversed;
				}
				// Left and right are then mapped to begin and end edges: swapped once when
				// ValueBegin is above ValueEnd, and swapped again for a reversed axis. Example: X
				// band with begin 8 and end 2 on a normal axis, cursor on the left strip: left
				// becomes right, so a resize moves ValueEnd; with the axis reversed it flips back
				// to left and moves ValueBegin.
				if (bMouseOverLeftBorder || bMouseOverRightBorder)
				{
					m_bMouseOverBorder = true;
					//Begin value above end value: the borders swap
					if (bMouseOverLeftBorder && m_dValueBegin > m_dValueEnd)
					{
						bMouseOverLeftBorder = false;
						bMouseOverRightBorder = true;
					}
					else if (bMouseOverRightBorder && m_dValueBegin > m_dValueEnd)
					{
						bMouseOverRightBorder = false;
						bMouseOverLeftBorder = true;
					}
					if (bReversed)
					{
						bMouseOverLeftBorder = !bMouseOverLeftBorder;
						bMouseOverRightBorder = !bMouseOverRightBorder;
					}
				}
				else m_bMouseOverBorder = false;
			}
		}
		#endregion

		#region MouseActions
		internal override bool MouseActions(MouseEventArgs e, MouseEventType iMouseEventType, PickedDataPointInfo pickedDataPoint, bool bMoveProcessedInTitle, bool bMouseMoveEnabled)
		{
			// A hidden band, or one with interaction off, drops to Idle and clears every hover and
			// edge flag before returning false.
			if (!m_bVisible || !m_bMouseInteraction)
			{
				m_enumState = MouseItemBase.ObjectMouseState.Idle;
				m_bMouseOver = false;
				m_bMouseOverBorder = false;
				m_bMouseOnLeftBorder = false;
				m_bMouseOnBottomBorder = false;
				return false;
			}
			// When the base handling asks for rendering but leaves the state Idle, the band
			// returns false at once and skips its own drag and resize processing.
			bool bMouseItemRequireRendering = base.MouseActions(e, iMouseEventType, pickedDataPoint, bMoveProcessedInTitle, bMouseMoveEnabled);
			if (bMouseItemRequireRendering && m_enumState == MouseItemBase.ObjectMouseState.Idle) return false;
			bool bMouseOverLeftBorder = false, bMouseOverRightBorder = false;

			// We should check if the mouse has been moved at least some pixels before we really 
			// enable the drag/resize algorithm. Otherwise we will get this drag bug for example with Bands: if 
			// you move the Band by enough speed the Chart gets the Mouse Up event before the cursor 
			// has been positioned over the band and the band will move with little unnatural jump when 
			// we return false due to Idle state and StartCoord and CurCoord that is far from each other.
			//
			if (m_bMouseMove && m_enumState == MouseItemBase.ObjectMouseState.Selecting && iMouseEventType == MouseEventType.Moved &&
				m_iMouseDragDistanceTolerance < (Math.Abs(PreviousSelectX - m_iMouseX) + Math.Abs(PreviousSelectY - m_iMouseY)))
			{
				m_enumState = MouseItemBase.ObjectMouseState.Drag;
				this.SetItemDragStartPosition();
			}
			// A press that began on a resize strip becomes Resize once past the same tolerance.
			// This test runs after the drag promotion, which has already left Selecting when
			// moving is enabled; its IsMouseOverBorder call still runs on every event while
			// resizing is enabled and refreshes m_bMouseOverBorder from the press point, which the
			// state-change block below reads.
			if (m_bMouseResize && this.IsMouseOverBorder(PreviousSelectX, PreviousSelectY) != MouseOverBorderStatus.None &&
				m_enumState == MouseItemBase.ObjectMouseState.Selecting && m_iMouseDragDistanceTolerance < (Math.Abs(PreviousSelectX - m_iMouseX) + Math.Abs(PreviousSelectY - m_iMouseY)))
			{
				this.SetItemDragStartPosition();
				m_enumState = MouseItemBase.ObjectMouseState.Resize;
			}
			// During a resize the edge is worked out from the press point, not the current mouse
			// position, so the same edge stays selected as the border moves away from where it was
			// grabbed.
			if (m_enumState == MouseItemBase.ObjectMouseState.Resize)
			{
				this.IsMouseOverBorder(PreviousSelectX, PreviousSelectY, ref bMouseOverLeftBorder, ref bMouseOverRightBorder);
				m_bMouseOverBorder = ((bMouseOverLeftBorder) || (bMouseOverRightBorder)) ? true : false;
				if (m_bMouseOverBorder)
				{
					m_bMouseOnLeftBorder = bMouseOverLeftBorder;
					m_bMouseOnBottomBorder = bMouseOverRightBorder;
				}
			}
			// In states other than these four, such as Selected or IdleMouseOver, the current
			// mouse position is tested so the border flags and m_bMouseOverBorder follow the
			// cursor.
			if ((m_enumState != MouseItemBase.ObjectMouseState.Idle) &&
				(m_enumState != MouseItemBase.ObjectMouseState.Selecting) &&
				(m_enumState != MouseItemBase.ObjectMouseState.Drag) &&
				(m_enumState != MouseItemBase.ObjectMouseState.Resize))
			{
				this.IsMouseOverBorder(m_iMouseX, m_iMouseY, ref bMouseOverLeftBorder, ref bMouseOverRightBorder);
			}
			// On the first event in Drag or Resize the values are snapshotted, and later events
			// compute from that snapshot. If m_bMouseOverBorder is set and resizing is enabled,
			// the state becomes Resize even when the tolerance check made it Drag, and the edge
			// flags are copied from the local results.
			if ((m_enumState == MouseItemBase.ObjectMouseState.Resize) || (m_enumState == MouseItemBase.ObjectMouseState.Drag))
			{
				//Check if state has been changed
				if (m_enumStatePrevious != m_enumState)
				{
					bMouseItemRequireRendering = true;
					m_dValueBeginBeforeMouseDrag = m_dValueBegin;
					m_dValueEndBeforeMouseDrag = m_dValueEnd;
					if ((m_bMouseOverBorder) && (m_bMouseResize))
					{
						m_bMouseOnLeftBorder = bMouseOverLeftBorder;
						m_bMouseOnBottomBorder = bMouseOverRightBorder;
						m_enumState = MouseItemBase.ObjectMouseState.Resize;
					}
					else if (m_bMouseMove)
					{
						m_enumState = MouseItemBase.ObjectMouseState.Drag;
					}
				}
			}
			// Release clears the resize edge and restores the default cursor unless a title
			// already handled the move.
			if (m_enumState == MouseItemBase.ObjectMouseState.Release)
			{
				bMouseItemRequireRendering = true;
				if (!bMoveProcessedInTitle) SetChartCursor(MouseCursors.Default);
				m_bMouseOnLeftBorder = false;
				m_bMouseOnBottomBorder = false;
			}
			// The pixel offset since the press, not since the last event, is turned into new
			// values from the snapshot, so the band keeps its width.
			if (m_enumState == MouseItemBase.ObjectMouseState.Drag)
			{
				bMouseItemRequireRendering = true;
				// If the bound axis is missing, both values stay at double.NaN and SetValues is
				// not called.
				double dNewValueBegin = double.NaN, dNewValueEnd = double.NaN;
				if (m_enumBinding == AxisBinding.YAxis)
				{
					if (m_dstAxisY != null)
					{
						if (m_dstAxisY.m_scaleType == ScaleType.Linear)
						{
							// Linear Y: the pixel offset becomes a value length on the Y axis and
							// is subtracted from the snapshot, where the X branch adds it. With
							// limits on, the band slides until one edge meets a limit and keeps
							// its width dLength.
							double dMoveY = B.m_viewXY.CalcLengthOnAxis(m_dstAxisY, 0, m_iMouseY - PreviousSelectY);
							double dLength = m_dValueEnd - m_dValueBegin;
							if (m_bUseLimits)
							{
								// Begin below end: begin pins at MinLimit or end at MaxLimit;
								// begin above end is the mirrored case, with begin pinned at
								// MaxLimit or end at MinLimit. The other edge stays dLength away.
								if (m_dValueBegin < m_dValueEnd)
								{
									if ((m_dValueBeginBeforeMouseDrag - dMoveY) < m_dMinLimit) dNewValueBegin = m_dMinLimit;
									else if ((m_dValueEndBeforeMouseDrag - dMoveY) > m_dMaxLimit) dNewValueBegin = m_dMaxLimit - dLength;
									else dNewValueBegin = m_dValueBeginBeforeMouseDrag - dMoveY;
									dNewValueEnd = dNewValueBegin + dLength;
								}
								else
								{
									if ((m_dValueBeginBeforeMouseDrag - dMoveY) > m_dMaxLimit) dNewValueBegin = m_dMaxLimit;
									else if ((m_dValueEndBeforeMouseDrag - dMoveY) < m_dMinLimit) dNewValueBegin = m_dMinLimit - dLength;
									else dNewValueBegin = m_dValueBeginBeforeMouseDrag - dMoveY;
									dNewValueEnd = dNewValueBegin + dLength;
								}
							}
							else
							{
								dNewValueBegin = m_dValueBeginBeforeMouseDrag - dMoveY;
								dNewValueEnd = m_dValueEndBeforeMouseDrag - dMoveY;
							}
						}
						else
						{
							float yAxisTop, yAxisHeight;
							m_dstAxisY.GetGraphSegmentTopAndHeight(out yAxisTop, out yAxisHeight);
							// Other Y scales: the snapshot values are converted to pixels inside
							// the axis's graph segment, both are shifted by the same pixel offset
							// and converted back, so the band keeps its on-screen height rather
							// than its value width.
							float dNewPixelBegin = B.m_viewXY.CalculatePositionOnDiagram2DWithLog(0, m_dValueBeginBeforeMouseDrag, yAxisTop, yAxisHeight, 0, 1, m_dstAxisX, m_dstAxisY).Y;
							float dNewPixelEnd = B.m_viewXY.CalculatePositionOnDiagram2DWithLog(0, m_dValueEndBeforeMouseDrag, yAxisTop, yAxisHeight, 0, 1, m_dstAxisX, m_dstAxisY).Y;
							int iXMoved = m_iMouseY - PreviousSelectY;
							// With limits, an edge that would cross a limit is pinned to it and
							// the other edge is placed fLength pixels from the limit's pixel,
							// keeping the screen height constant.
							if (m_bUseLimits)
							{
								float fLength = dNewPixelEnd - dNewPixelBegin;
								double dVB = m_dstAxisY.CoordToValueInSegment(dNewPixelBegin + iXMoved, yAxisTop, yAxisHeight);
								double dVE = m_dstAxisY.CoordToValueInSegment(dNewPixelEnd + iXMoved, yAxisTop, yAxisHeight);
								if (m_dValueBegin < m_dValueEnd)
								{
									if (dVB < m_dMinLimit)
									{
										dNewValueBegin = m_dMinLimit;
										float dFirstPixelForBeginValue = B.m_viewXY.CalculatePositionOnDiagram2DWithLog(0, m_dMinLimit, yAxisTop, yAxisHeight, 0, 1d, m_dstAxisX, m_dstAxisY).Y;
										dNewValueEnd = m_dstAxisY.CoordToValueInSegment(dFirstPixelForBeginValue + fLength, yAxisTop, yAxisHeight);
									}
									else if (dVE > m_dMaxLimit)
									{
										dNewValueEnd = m_dMaxLimit;
										float dSecondPixelForEndValue = B.m_viewXY.CalculatePositionOnDiagram2DWithLog(0, m_dMaxLimit, yAxisTop, yAxisHeight, 0, 1d, m_dstAxisX, m_dstAxisY).Y;
										dNewValueBegin = m_dstAxisY.CoordToValueInSegment(dSecondPixelForEndValue - fLength, yAxisTop, yAxisHeight);
									}
									else
									{
										dNewValueBegin = dVB;
										dNewValueEnd = dVE;
									}
								}
								else
								{
									if (dVB > m_dMaxLimit)
									{
										dNewValueBegin = m_dMaxLimit;
										//Get the pixel position for the value m_dMaxLimit
										float dFirstPixelForBeginValue = m_dstAxisY.ValueToCoordInSegment(m_dMaxLimit, yAxisTop, yAxisHeight) + fLength;
										dNewValueEnd = m_dstAxisY.CoordToValueInSegment(dFirstPixelForBeginValue, yAxisTop, yAxisHeight);
									}
									else if (dVE < m_dMinLimit)
									{
										dNewValueEnd = m_dMinLimit;
										float dSecondPixelForEndValue = m_dstAxisY.ValueToCoordInSegment(m_dMinLimit, yAxisTop, yAxisHeight) - fLength;
										dNewValueBegin = m_dstAxisY.CoordToValueInSegment(dSecondPixelForEndValue, yAxisTop, yAxisHeight);
									}
									else
									{
										dNewValueBegin = dVB;
										dNewValueEnd = dVE;
									}
								}
							}
							else
							{
								dNewValueBegin = m_dstAxisY.CoordToValueInSegment(dNewPixelBegin + iXMoved, yAxisTop, yAxisHeight);
								dNewValueEnd = m_dstAxisY.CoordToValueInSegment(dNewPixelEnd + iXMoved, yAxisTop, yAxisHeight);
							}
						}
					}
				}
				else
				{
					if (m_dstAxisX != null)
					{
						if (m_dstAxisX.m_scaleType == ScaleType.Linear)
						{
							double dMoveX = B.m_viewXY.CalcLengthOnAxis(m_dstAxisX, m_iMouseX - PreviousSelectX, 0);
							// dLength comes from the current values, which during a limited linear
							// drag keep the snapshot's width; it is negative when begin is above
							// end.
							double dLength = m_dValueEnd - m_dValueBegin;
							// Worked example with limits 0..10 and a snapshot of 2..5 (dLength 3):
							// an offset of +7 would put the end at 12, so begin becomes 10 - 3 = 7
							// and end 10; an offset of -4 would put begin at -2, so begin becomes
							// 0 and end 3. Without limits both snapshot values simply get the
							// offset.
							if (m_bUseLimits)
							{
								if (m_dValueBegin < m_dValueEnd)
								{
									if ((m_dValueBeginBeforeMouseDrag + dMoveX) < m_dMinLimit) dNewValueBegin = m_dMinLimit;
									else if ((m_dValueEndBeforeMouseDrag + dMoveX) > m_dMaxLimit) dNewValueBegin = m_dMaxLimit - dLength;
									else dNewValueBegin = m_dValueBeginBeforeMouseDrag + dMoveX;
									dNewValueEnd = dNewValueBegin + dLength;
								}
								else
								{
									// Begin above end, dLength negative: a snapshot of 5..2
									// (dLength -3) with an offset of -4 would put the end at -2
									// under MinLimit 0, so begin becomes 0 - (-3) = 3 and end 0.
									if ((m_dValueBeginBeforeMouseDrag + dMoveX) > m_dMaxLimit) dNewValueBegin = m_dMaxLimit;
									else if ((m_dValueEndBeforeMouseDrag + dMoveX) < m_dMinLimit) dNewValueBegin = m_dMinLimit - dLength;
									else dNewValueBegin = m_dValueBeginBeforeMouseDrag + dMoveX;
									dNewValueEnd = dNewValueBegin + dLength;
								}
							}
							else
							{
								dNewValueBegin = m_dValueBeginBeforeMouseDrag + dMoveX;
								dNewValueEnd = m_dValueEndBeforeMouseDrag + dMoveX;
							}
						}
						else
						{
							// Other X scales: the snapshot values go to pixels, are truncated to
							// whole pixels (120.7 becomes 120) before the pixel offset is added,
							// and CoordToValue maps them back; both conversions must succeed for
							// the moved values to be used.
							int iXMoved = m_iMouseX - PreviousSelectX;
							float fOldPixelBegin = m_dstAxisX.ValueToCoord(m_dValueBeginBeforeMouseDrag);
							float fOldPixelEnd = m_dstAxisX.ValueToCoord(m_dValueEndBeforeMouseDrag);
							double dNewValueBeginAfterMoved = 0d; double dNewValueEndAfterMoved = 0d;
							if (m_dstAxisX.CoordToValue((int)fOldPixelBegin + iXMoved, out dNewValueBeginAfterMoved, false) &&
								m_dstAxisX.CoordToValue((int)fOldPixelEnd + iXMoved, out dNewValueEndAfterMoved, false))
							{
								if (m_bUseLimits)
								{
									// fLength is the snapshot's pixel width; when an edge crosses
									// a limit it is pinned there and the other edge is found by
									// stepping fLength pixels from the limit's pixel, so the band
									// keeps its screen width.
									float fLength = fOldPixelEnd - fOldPixelBegin;
									if (m_dValueBegin < m_dValueEnd)
									{
										if (dNewValueBeginAfterMoved < m_dMinLimit)
										{
											dNewValueBegin = m_dMinLimit;
											//Get the pixel position for the value m_dMinLimit with offset just as it is in the end value
											float fFirstPixelForBeginValue = m_dstAxisX.ValueToCoord(m_dMinLimit) + fLength;
											double dV;
											// If the pixel conversion fails, dNewValueEnd keeps
											// double.NaN, and SetValues is not called.
											if (m_dstAxisX.CoordToValue((int)fFirstPixelForBeginValue, out dV, false))
											{
												//Calculate the real end value and store it
												dNewValueEnd = dV;
											}
										}
										else if (dNewValueEndAfterMoved > m_dMaxLimit)
										{
											dNewValueEnd = m_dMaxLimit;
											//Get the pixel position for the value m_dMaxLimit with offset just as it is in the begin value
											float fSecondPixelForEndValue = m_dstAxisX.ValueToCoord(m_dMaxLimit) - fLength;
											double dV;
											if (m_dstAxisX.CoordToValue((int)fSecondPixelForEndValue, out dV, false))
											{
												//Calculate the real begin value and store it
												dNewValueBegin = dV;
											}
										}
										else
										{
											dNewValueBegin = dNewValueBeginAfterMoved;
											dNewValueEnd = dNewValueEndAfterMoved;
										}
									}
									else
									{
										if (dNewValueBeginAfterMoved > m_dMaxLimit)
										{
											dNewValueBegin = m_dMaxLimit;
											//Get the pixel position for the value m_dMaxLimit
											float fFirstPixelForBeginValue = m_dstAxisX.ValueToCoord(m_dMaxLimit) + fLength;
											double dV;
											if (m_dstAxisX.CoordToValue((int)fFirstPixelForBeginValue, out dV, false))
											{
												//Calculate the real end value and store it
												dNewValueEnd = dV;
											}
										}
										else if (dNewValueEndAfterMoved < m_dMinLimit)
										{
											dNewValueEnd = m_dMinLimit;
											//Get the pixel position for the value m_dMinLimit with offset just as it is in the begin value
											float fSecondPixelForEndValue = m_dstAxisX.ValueToCoord(m_dMinLimit) - fLength;
											double dV;
											if (m_dstAxisX.CoordToValue((int)fSecondPixelForEndValue, out dV, false))
											{
												//Calculate the real begin value and store it
												dNewValueBegin = dV;
											}
										}
										else
										{
											dNewValueBegin = dNewValueBeginAfterMoved;
											dNewValueEnd = dNewValueEndAfterMoved;
										}
									}
								}
								else
								{
									dNewValueBegin = dNewValueBeginAfterMoved;
									dNewValueEnd = dNewValueEndAfterMoved;
								}
							}
							else
							{
								// A failed conversion keeps the band where it is.
								dNewValueBegin = m_dValueBegin;
								dNewValueEnd = m_dValueEnd;
							}
						}
					}
				}
				// Only a pair with both values set is applied; SetValues clamps again when limits
				// are on and raises a single ValuesChanged for the pair.
				if (!double.IsNaN(dNewValueBegin) && !double.IsNaN(dNewValueEnd)) this.SetValues(dNewValueBegin, dNewValueEnd);
			}
			else if (m_enumState == MouseItemBase.ObjectMouseState.Resize)
			{
				// Resizing moves one edge through the ValueBegin or ValueEnd property, so each
				// step goes through its change callback: clamping when limits are on and a
				// ValuesChanged event when the value changes.
				bMouseItemRequireRendering = true;
				//Resize band by using the dragging by mouse
				if (m_enumBinding == AxisBinding.YAxis)
				{
					if (m_dstAxisY != null)
					{
						if (m_dstAxisY.m_scaleType == ScaleType.Linear)
						{
							// Linear Y: the edge is its snapshot value minus the value length of
							// the pixel offset since the press.
							double dMoveY = B.m_viewXY.CalcLengthOnAxis(m_dstAxisY, 0, m_iMouseY - PreviousSelectY);
							if (m_bMouseOnLeftBorder) ValueBegin = m_dValueBeginBeforeMouseDrag - dMoveY;
							else if (m_bMouseOnBottomBorder) ValueEnd = m_dValueEndBeforeMouseDrag - dMoveY;
						}
						else
						{
							// Other Y scales: the edge takes the value under the cursor instead of
							// the snapshot plus an offset.
							double dMouseCoordToValue = 0;
							m_dstAxisY.CoordToValue(m_iMouseY, out dMouseCoordToValue);
							if (m_bMouseOnLeftBorder) ValueBegin = dMouseCoordToValue;
							else if (m_bMouseOnBottomBorder) ValueEnd = dMouseCoordToValue;
						}
					}
				}
				else
				{
					if (m_dstAxisX != null)
					{
						if (m_dstAxisX.m_scaleType == ScaleType.Linear)
						{
							// The offset here is measured press minus current, the reverse of the
							// drag branch, and is then subtracted from the snapshot edge.
							double dMoveX = B.m_viewXY.CalcLengthOnAxis(m_dstAxisX, PreviousSelectX - m_iMouseX, 0);
							if (m_bMouseOnLeftBorder) ValueBegin = m_dValueBeginBeforeMouseDrag - dMoveX;
							else if (m_bMouseOnBottomBorder) ValueEnd = m_dValueEndBeforeMouseDrag - dMoveX;
						}
						else
						{
							// Other X scales: the edge takes the value under the cursor, like the
							// Y branch above.
							double dMouseCoordToValue = 0;
							m_dstAxisX.CoordToValue(m_iMouseX, out dMouseCoordToValue, false);
							if (m_bMouseOnLeftBorder) ValueBegin = dMouseCoordToValue;
							else if (m_bMouseOnBottomBorder) ValueEnd = dMouseCoordToValue;
						}
					}
				}
			}

			// The cursor is refreshed unless a title already handled the move, and m_bStateChanged
			// records any state change for the caller.
			if (!bMoveProcessedInTitle) SetProperCursor();
			//Check if state has been changed
			if (m_enumStatePrevious != m_enumState) m_bStateChanged = true;

			return bMouseItemRequireRendering;
		}
		#endregion

		#region InvokeMoveByMouseEvent
		protected virtual bool InvokeMovedByMouseEvent()
		{
			// Hands m_eventMovedByMouse and the stored mouse arguments to B.AsyncInvoke and
			// returns that call's result as the cancel-rendering flag; when B is null nothing is
			// raised and false is returned.
			if (B != null)
			{
				bool bCancelRendering;
				bCancelRendering = B.AsyncInvoke(m_eventMovedByMouse, this, m_mouseEventArguments);
				return bCancelRendering;
			}
			return false;
		}
		#endregion

		#region InvokeResizedByMouseEvent

		protected virtual bool InvokeResizedByMouseEvent()
		{
			// Raises ResizedByMouse only when the pair differs from the one last raised, recording
			// the new pair first. A resize step that left both values unchanged returns true,
			// which InvokeMouseActionsEvent passes on as cancel rendering; when B is null the pair
			// is not recorded and false is returned.
			if ((m_dValueBeginPrev != m_dValueBegin) || (m_dValueEndPrev != m_dValueEnd))
			{
				if (B != null)
				{
					m_dValueBeginPrev = m_dValueBegin;
					m_dValueEndPrev = m_dValueEnd;
					bool bCancelRendering = false;
					bCancelRendering = B.AsyncInvoke(m_eventResizedByMouse, this, m_dValueBegin, m_dValueEnd, bCancelRendering);
					return bCancelRendering;
				}
				return false;
			}
			else return true;
		}
		#endregion

		#region InvokeMouseActionsEvent
		internal override bool InvokeMouseActionsEvent()
		{
			// Base events run first, and the band's own events are raised only when the base did
			// not cancel rendering. Drag raises MovedByMouse on every call; a Down event straight
			// after IdleMouseOver, landing in Selecting or Resize, raises the mouse-down event;
			// later Resize calls raise ResizedByMouse.
			bool bCancelRendering = base.InvokeMouseActionsEvent();
			if (!bCancelRendering)
			{
				if (m_enumState == MouseItemBase.ObjectMouseState.Drag)
				{
					bCancelRendering = InvokeMovedByMouseEvent();
				}
				else if (m_enumState == MouseItemBase.ObjectMouseState.Selecting)
				{
					if (m_enumStatePrevious == MouseItemBase.ObjectMouseState.IdleMouseOver && m_mouseEventType == MouseEventType.Down)
					{
						bCancelRendering = this.InvokeMouseDownEvent();
					}
				}
				else if (m_enumState == MouseItemBase.ObjectMouseState.Resize)
				{
					if (m_enumStatePrevious == MouseItemBase.ObjectMouseState.IdleMouseOver && m_mouseEventType == MouseEventType.Down)
					{
						bCancelRendering = this.InvokeMouseDownEvent();
					}
					else
					{
						bCancelRendering = InvokeResizedByMouseEvent();
					}
				}
			}
			return bCancelRendering;
		}
		#endregion

		#region ToString

		/// <summary>
		/// ToString function
		/// </summary>
		/// <returns>String presentation of the series</returns>
		public override string ToString()
		{
			return "";
		}
		#endregion

		#region Delegates

		/// <summary>
		/// Delegate for event ResizedByMouse.
		/// </summary>
		[Description("Delegate for event ResizedByMouse.")]
		public delegate void ResizedByMouseHandler(Band sender, double ValueBegin, double ValueEnd, ref bool cancelRendering);

		/// <summary>
		/// Delegate for event ValuesChanged.
		/// </summary>
		[Description("Delegate for event ValuesChanged.")]
		public delegate void ValuesChangedHandler(Band sender, double newBeginValue, double newEndValue, ref bool cancelRendering);

		#endregion

		#endregion
	
		// The border width under the drawing code's name and the coordinate the band started from (COB).
		internal double m_dBorderWidth
		{
			get { return m_fBorderWidth; }
		}

		internal int COB;

		// The Y band's drawn rectangle under the name the title placement gives it.
		internal System.Drawing.RectangleF DrawRectangle
		{
			get { return m_rectVertical; }
		}

		// The bounds of a page's drawn rectangles (empty when the band was not drawn there).
		private static System.Drawing.RectangleF RectangleBounds(System.Collections.Generic.List<System.Drawing.RectangleF> rects)
		{
			// Unions the non-empty rectangles, so the result also spans any gap between them:
			// (0,0,10,5) and (20,0,10,5) give (0,0,30,5). An empty list, or one holding only empty
			// rectangles, returns RectangleF.Empty, which is what m_rectBand gives after
			// ResetFunctionState clears the lists.
			System.Drawing.RectangleF bounds = System.Drawing.RectangleF.Empty;
			foreach (System.Drawing.RectangleF rect in rects)
			{
				if (!rect.IsEmpty)
					bounds = bounds.IsEmpty ? rect : System.Drawing.RectangleF.Union(bounds, rect);
			}
			return bounds;
		}
}
}
