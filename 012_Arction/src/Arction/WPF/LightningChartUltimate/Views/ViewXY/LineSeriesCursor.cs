/*
 * Keeps a chart cursor on one X axis of an XY view: it holds an X value, draws as a vertical line
 * with track points, and the user can drag it with the mouse. Each dependency property's change
 * callback compares the new value with a mirrored m_ field, copies it there (some through the
 * _..._Set helpers) and reports the change to the chart; the mouse and hit-test code read those
 * fields, not the dependency properties. A drag goes from LOB to ProcessMouse, which turns the
 * pointer X into an axis value and may snap it to the nearest tracked series point. It then writes
 * ValueAtXAxis, whose callback raises PositionChanged. The axis reference m_axisX and the index
 * m_iAssignXAxisIndex are kept in step by _AssignXAxisIndex_Set and SetSubNodeOwners.
 */
namespace Arction.Wpf.Charting.Views.ViewXY
{
	using System;
	using System.Collections.Generic;
	using System.Runtime.Serialization;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Documents;
	using System.Windows.Input;
	using System.Windows.Media;

	using Arction.Wpf.Charting;
	using Arction.Wpf.Charting.Axes;
	using Arction.Wpf.Charting.SeriesXY;

	/// <summary>
	/// Line series cursor allows tracking and evaluating line series values.
	/// </summary>
	[Serializable()]
	[System.ComponentModel.Description("Line series cursor allows tracking and evaluating line series values.")]
	public partial class LineSeriesCursor : MouseMoveItem, IDisposable 
	{
		/// <summary>
		/// The default of 0 matches the zero-initialised m_iAssignXAxisIndex, so reading the
		/// property before any set agrees with the field.
		/// </summary>
		public static readonly DependencyProperty AssignXAxisIndexProperty = DependencyProperty.Register("AssignXAxisIndex",
			typeof(Int32), typeof(LineSeriesCursor), new PropertyMetadata(0, new PropertyChangedCallback(AssignXAxisIndexChanged)));

		public static readonly DependencyProperty LineStyleProperty = DependencyProperty.Register("LineStyle",
			typeof(LineStyle), typeof(LineSeriesCursor), new PropertyMetadata(null, new PropertyChangedCallback(LineStyleChanged)));

		public static readonly DependencyProperty ThinHairCrossProperty = DependencyProperty.Register("ThinHairCross",
			typeof(Boolean), typeof(LineSeriesCursor), new PropertyMetadata(false, new PropertyChangedCallback(ThinHairCrossChanged)));

		public static readonly DependencyProperty HairCrossColorMixingProperty = DependencyProperty.Register("HairCrossColorMixing",
			typeof(Boolean), typeof(LineSeriesCursor), new PropertyMetadata(false, new PropertyChangedCallback(HairCrossColorMixingChanged)));

		public static readonly DependencyProperty ValueAtXAxisProperty = DependencyProperty.Register("ValueAtXAxis",
			typeof(Double), typeof(LineSeriesCursor), new PropertyMetadata(0.0, new PropertyChangedCallback(ValueAtXAxisChanged)));

		/// <summary>
		/// The default PointTracking matches the initializer of m_enumStyle; if they differed, the
		/// first set to the field's value would be skipped by the equality check in StyleChanged.
		/// </summary>
		public static readonly DependencyProperty StyleProperty = DependencyProperty.Register("Style",
			typeof(CursorStyle), typeof(LineSeriesCursor), new PropertyMetadata(CursorStyle.PointTracking, new PropertyChangedCallback(StyleChanged)));

		public static readonly DependencyProperty TrackPointProperty = DependencyProperty.Register("TrackPoint",
			typeof(PointShapeStyle), typeof(LineSeriesCursor), new PropertyMetadata(null, new PropertyChangedCallback(TrackPointChanged)));

		public static readonly DependencyProperty FullHeightProperty = DependencyProperty.Register("FullHeight",
			typeof(Boolean), typeof(LineSeriesCursor), new PropertyMetadata(false, new PropertyChangedCallback(FullHeightChanged)));

		public static readonly DependencyProperty SnapToPointsProperty = DependencyProperty.Register("SnapToPoints",
			typeof(Boolean), typeof(LineSeriesCursor), new PropertyMetadata(false, new PropertyChangedCallback(SnapToPointsChanged)));
		
		public static readonly DependencyProperty IndicateTrackingYRangeProperty = DependencyProperty.Register("IndicateTrackingYRange",
			typeof(Boolean), typeof(LineSeriesCursor), new PropertyMetadata(false, new PropertyChangedCallback(IndicateTrackingYRangeChanged)));

		/// <summary>
		/// The default true must stay equal to the initializer of m_bVisible, because
		/// VisibleChanged returns early when the field already holds the new value.
		/// </summary>
		public static readonly DependencyProperty VisibleProperty = DependencyProperty.Register("Visible",
			typeof(Boolean), typeof(LineSeriesCursor), new PropertyMetadata(true, new PropertyChangedCallback(VisibleChanged)));

		public static readonly DependencyProperty BehindProperty = DependencyProperty.Register("Behind",
			typeof(Boolean), typeof(LineSeriesCursor), new PropertyMetadata(false, new PropertyChangedCallback(BehindChanged)));

		/// <summary>
		/// Each callback compares against the mirrored field rather than e.OldValue. When code
		/// writes the field first and then calls SetCurrentValue, as the constructor does, the
		/// callback returns at once: the axis is not resolved again and no change notice is sent.
		/// </summary>
		internal static void AssignXAxisIndexChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			LineSeriesCursor lsCursor = d as LineSeriesCursor;
			int iNewValue = (int)e.NewValue;
			if (lsCursor.m_iAssignXAxisIndex == iNewValue) { return; }
			lsCursor._AssignXAxisIndex_Set(iNewValue);
			// Every callback in this group passes 0 as the flags of the change notice.
			lsCursor.OnNotifyChartPropertyChanged(0);
		}

		internal static void LineStyleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			LineSeriesCursor lsCursor = d as LineSeriesCursor;
			LineStyle newValue = (LineStyle)e.NewValue;
			// The comparison is by reference, so changing members of the same LineStyle object
			// does not come through here.
			if (lsCursor.m_lineStyle == newValue) { return; }
			lsCursor._LineStyle_Set(newValue);
			lsCursor.OnNotifyChartPropertyChanged(0);
		}

		internal static void ThinHairCrossChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			LineSeriesCursor lsCursor = d as LineSeriesCursor;
			Boolean newValue = (Boolean)e.NewValue;
			if (lsCursor.m_bThinHairCross == newValue) { return; }
			lsCursor.m_bThinHairCross = newValue;
			lsCursor.OnNotifyChartPropertyChanged(0);
		}

		internal static void HairCrossColorMixingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			LineSeriesCursor lsCursor = d as LineSeriesCursor;
			Boolean newValue = (Boolean)e.NewValue;
			if (lsCursor.m_bHairCrossColorMixing == newValue) { return; }
			lsCursor.m_bHairCrossColorMixing = newValue;
			lsCursor.OnNotifyChartPropertyChanged(0);
		}
		/// <summary>
		/// No OnNotifyChartPropertyChanged call here, because _ValueAtXAxis_Set reports the change
		/// itself through ChildPropertyChanged, together with any cancel request from
		/// PositionChanged handlers.
		/// </summary>
		internal static void ValueAtXAxisChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			LineSeriesCursor lsCursor = d as LineSeriesCursor;
			Double newValue = (Double)e.NewValue;
			if (lsCursor.m_dXValue == newValue) { return; }
			lsCursor._ValueAtXAxis_Set(newValue);
		}
		internal static void StyleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			LineSeriesCursor lsCursor = d as LineSeriesCursor;
			CursorStyle newValue = (CursorStyle)e.NewValue;
			if (lsCursor.m_enumStyle == newValue) { return; }
			lsCursor.m_enumStyle = newValue;
			lsCursor.OnNotifyChartPropertyChanged(0);
		}
		internal static void TrackPointChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			LineSeriesCursor lsCursor = d as LineSeriesCursor;
			PointShapeStyle newValue = (PointShapeStyle)e.NewValue;
			if (lsCursor.m_pointStyle == newValue) { return; }
			lsCursor._TrackPoint_Set(newValue);
			lsCursor.OnNotifyChartPropertyChanged(0);
		}
		internal static void FullHeightChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			LineSeriesCursor lsCursor = d as LineSeriesCursor;
			Boolean newValue = (Boolean)e.NewValue;
			if (lsCursor.m_bFullHeight == newValue) { return; }
			lsCursor.m_bFullHeight = newValue;
			lsCursor.OnNotifyChartPropertyChanged(0);
		}
		internal static void SnapToPointsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			LineSeriesCursor lsCursor = d as LineSeriesCursor;
			Boolean newValue = (Boolean)e.NewValue;
			// Switching snapping on or off also clears the flag that a drag sets after moving the
			// cursor.
			if (lsCursor.m_bSnapToPoints == newValue) { return; }
			lsCursor.m_bSnapToPoints = newValue;
			lsCursor.m_bValueAtXAxisChanged = false;
			lsCursor.OnNotifyChartPropertyChanged(0);
		}
		internal static void IndicateTrackingYRangeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			LineSeriesCursor lsCursor = d as LineSeriesCursor;
			Boolean newValue = (Boolean)e.NewValue;
			if (lsCursor.m_bIndicateTrackYRange == newValue) { return; }
			lsCursor.m_bIndicateTrackYRange = newValue;
			lsCursor.OnNotifyChartPropertyChanged(0);
		}
		internal static void VisibleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			LineSeriesCursor lsCursor = d as LineSeriesCursor;
			Boolean newValue = (Boolean)e.NewValue;
			if (lsCursor.m_bVisible == newValue) { return; }
			lsCursor.m_bVisible = newValue;
			lsCursor.OnNotifyChartPropertyChanged(0);
		}
		internal static void BehindChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			LineSeriesCursor lsCursor = d as LineSeriesCursor;
			Boolean newValue = (Boolean)e.NewValue;
			if (lsCursor.m_bBehind == newValue) { return; }
			lsCursor.m_bBehind = newValue;
			lsCursor.OnNotifyChartPropertyChanged(0);
		}

		/// <summary>
		/// Gets or sets index of X axis assigned to this cursor.
		/// This is a dependency property.
		/// </summary>
		[System.ComponentModel.Description("Gets or sets index of X axis assigned to this cursor. This is a dependency property.")]
		[System.ComponentModel.DefaultValue(0)]
		public Int32 AssignXAxisIndex
		{
			get { return (Int32)this.GetValue(AssignXAxisIndexProperty); }
			set { this.SetValue(AssignXAxisIndexProperty, value); }
		}

		/// <summary>
		/// Gets or sets line style.
		/// This is a dependency property.
		/// </summary>
		[System.ComponentModel.Description("Gets or sets line style. This is a dependency property.")]
		public LineStyle LineStyle
		{
			get { return (LineStyle)this.GetValue(LineStyleProperty); }
			set { this.SetValue(LineStyleProperty, value); }
		}

		/// <summary>
		/// Gets or sets if draw haircross horizontal line as 1px width, otherwise as wide as vertical.
		/// This is a dependency property.
		/// </summary>
		[System.ComponentModel.Description("Gets or sets if draw haircross horizontal line as 1px width, otherwise as wide as vertical. This is a dependency property.")]
		[System.ComponentModel.DefaultValue(false)]
		public Boolean ThinHairCross
		{
			get { return (Boolean)this.GetValue(ThinHairCrossProperty); }
			set { this.SetValue(ThinHairCrossProperty, value); }
		}
		/// <summary>
		/// Gets or sets if use cursor and dataseries colors or just cursor color for haircross.
		/// This is a dependency property.
		/// </summary>
		[System.ComponentModel.Description("Gets or sets if use cursor and dataseries colors or just cursor color for haircross. This is a dependency property.")]
		[System.ComponentModel.DefaultValue(false)]
		public Boolean HairCrossColorMixing
		{
			get { return (Boolean)this.GetValue(HairCrossColorMixingProperty); }
			set { this.SetValue(HairCrossColorMixingProperty, value); }
		}
		/// <summary>
		/// Gets or sets X value.
		/// This is a dependency property.
		/// </summary>
		[System.ComponentModel.Description("Gets or sets X value. This is a dependency property.")]
		[System.ComponentModel.DefaultValue(typeof(Double), "0")]
		public double ValueAtXAxis
		{
			get { return (double)this.GetValue(ValueAtXAxisProperty); }
			set { this.SetValue(ValueAtXAxisProperty, value); }
		}
		/// <summary>
		/// Gets or sets cursor style.
		/// This is a dependency property.
		/// </summary>
		[System.ComponentModel.Description("Gets or sets cursor style. This is a dependency property.")]
		[System.ComponentModel.DefaultValue(CursorStyle.PointTracking)]
		public CursorStyle Style
		{
			get { return (CursorStyle)this.GetValue(StyleProperty); }
			set { this.SetValue(StyleProperty, value); }
		}
		/// <summary>
		/// Gets or sets tracking point style.
		/// This is a dependency property.
		/// </summary>
		[System.ComponentModel.Description("Gets or sets tracking point style. This is a dependency property.")]
		public PointShapeStyle TrackPoint
		{
			get { return (PointShapeStyle)this.GetValue(TrackPointProperty); }
			set { this.SetValue(TrackPointProperty, value); }
		}
		/// <summary>
		/// Gets or sets is use full cursor height.
		/// This is a dependency property.
		/// </summary>
		[System.ComponentModel.Description("Gets or sets is use full cursor height. This is a dependency property.")]
		[System.ComponentModel.DefaultValue(false)]
		public Boolean FullHeight
		{
			get { return (Boolean)this.GetValue(FullHeightProperty); }
			set { this.SetValue(FullHeightProperty, value); }
		}
		/// <summary>
		/// Gets or sets if moving the cursor, jumps the cursor to neareast series point.
		/// This is a dependency property.
		/// </summary>
		[System.ComponentModel.Description("Gets or sets if moving the cursor, jumps the cursor to neareast series point. This is a dependency property.")]
		[System.ComponentModel.DefaultValue(false)]
		public Boolean SnapToPoints
		{
			get { return (Boolean)this.GetValue(SnapToPointsProperty); }
			set { this.SetValue(SnapToPointsProperty, value); }
		}

		/// <summary>
		/// Gets or sets if cursor style is set to "TrackSeries", and multiple series values hit on same cursor X position,
		/// adjusts series tracking horizontal line height to match the minimum and maximum value on current cursor position.
		/// This is a dependency property.
		/// </summary>
		[System.ComponentModel.Description("Gets or sets if cursor style is set to 'TrackSeries', and multiple series values hit on same cursor X position, adjusts series tracking horizontal line height to match the minimum and maximum value on current cursor position. This is a dependency property.")]
		[System.ComponentModel.DefaultValue(false)]
		public Boolean IndicateTrackingYRange
		{
			get { return (Boolean)this.GetValue(IndicateTrackingYRangeProperty); }
			set { this.SetValue(IndicateTrackingYRangeProperty, value); }
		}
		/// <summary>
		/// Gets or sets if cursor is visible or not.
		/// This is a dependency property.
		/// </summary>
		[System.ComponentModel.Description("Gets or sets if cursor is visible or not. This is a dependency property."), System.ComponentModel.DefaultValue(true)]
		public Boolean Visible
		{
			get { return (Boolean)this.GetValue(VisibleProperty); }
			set { this.SetValue(VisibleProperty, value); }
		}

		/// <summary>
		/// Gets or sets if cursor is behind series or front.
		/// This is a dependency property.
		/// </summary>
		[System.ComponentModel.Description("Gets or sets if cursor is behind series or front. This is a dependency property.")]
		[System.ComponentModel.DefaultValue(false)]
		public Boolean Behind
		{
			get { return (Boolean)this.GetValue(BehindProperty); }
			set { this.SetValue(BehindProperty, value); }
		}


		/// <summary>
		/// Holds -1 when no axis is assigned, otherwise an index into the owner view's X axis list;
		/// m_axisX holds the matching axis object.
		/// </summary>
		internal Int32 m_iAssignXAxisIndex;
		internal LineStyle m_lineStyle;

		/// <summary>
		/// Rectangle of the cursor line as last drawn (011's drawing: m_rectCoords, cjkpv).
		/// </summary>
		internal Arction.RenderingDefinitions.RectangleRD m_rectCoords;

		/// <summary>
		/// Reads and writes m_rectCoords directly; it adds no logic of its own.
		/// </summary>
		internal Arction.RenderingDefinitions.RectangleRD cjkpv
		{
			get { return m_rectCoords; }
			set { m_rectCoords = value; }
		}

		/// <summary>
		/// Draw data of the cursor line (m_verticalLineDrawData: 025's name).
		/// </summary>
		internal Arction.RenderingEngine.DrawData m_drawData;

		/// <summary>
		/// A ref return, so callers get the storage of m_drawData itself and writes through it
		/// change the field, not a copy.
		/// </summary>
		internal ref Arction.RenderingEngine.DrawData m_verticalLineDrawData
		{
			get { return ref m_drawData; }
		}
		internal Boolean m_bThinHairCross;
		internal Boolean m_bHairCrossColorMixing;
		internal double m_dXValue;
		/// <summary>
		/// The initial values here must agree with the dependency property defaults, for the same
		/// early-return reason given at the callbacks.
		/// </summary>
		internal CursorStyle m_enumStyle = CursorStyle.PointTracking;
		internal PointShapeStyle m_pointStyle;
		internal Boolean m_bFullHeight;
		internal Boolean m_bSnapToPoints;
		internal Boolean m_bIndicateTrackYRange;
		internal Boolean m_bVisible = true;
		internal Boolean m_bBehind;
		/// <summary>
		/// The mouse fields are excluded from serialization because they only describe the pointer
		/// during the current interaction.
		/// </summary>
		[NonSerialized]
		internal Int32 m_iMouseDownX;
		[NonSerialized]
		internal Int32 m_iOldMouseX;
		/// <summary>
		/// The X axis value under the pointer, computed at each drag step and used as the fallback
		/// when snapping finds no point.
		/// </summary>
		[NonSerialized]
		internal double m_dMouseValue;


		/// <summary>
		/// Resolves an index to an axis only when the cursor already belongs to a chart. The value
		/// -1 clears the axis, 0 to Count-1 picks that axis, and anything else throws before the
		/// index is stored; with two X axes, 1 picks the second and 2 throws. Without a chart only
		/// the index is kept, and SetSubNodeOwners resolves it later.
		/// </summary>
		internal void _AssignXAxisIndex_Set(Int32 newValue)
		{
			if (this.DirectXOwner != null)
			{
				AxisX prevAxis = m_axisX;
				if (newValue == -1)
				{
					// assign none
					m_axisX = null;
				}
				else if ((newValue >= 0) && (newValue < this.DirectXOwner.m_viewXY.m_listXAxes.Count))
				{
					m_axisX = this.DirectXOwner.m_viewXY.m_listXAxes[newValue];
				}
				else
				{
					throw (new Exception("Value is out of array index bounds."));
				}
				m_iAssignXAxisIndex = newValue;

				// Sends a notice only when the axis object really changed; choosing the index of
				// the axis already assigned leaves the chart alone.
				if (m_axisX != prevAxis)
				{
					this.ChildPropertyChanged(this, this, 0, "");
				}
			}

			// Covers the case with no owner chart, where the block above is skipped and only the
			// number is recorded.
			m_iAssignXAxisIndex = newValue;
		}

		/// <summary>
		/// Bounds of the drawn vertical line and of each drawn track point, which IsMouseOver tests
		/// against; both start empty, so nothing is hit before they are filled.
		/// </summary>
		internal System.Drawing.RectangleF m_rectVerticalLine = new System.Drawing.RectangleF();
		internal List<System.Drawing.RectangleF> m_listTrackPointRectangles = new List<System.Drawing.RectangleF>();

		/// <summary>
		/// Replaces a null style with a fresh default through InitLineStyle. Its SetCurrentValue
		/// call re-enters LineStyleChanged, which then returns at once because m_lineStyle already
		/// holds the new object.
		/// </summary>
		internal void _LineStyle_Set(LineStyle newValue)
		{
			m_lineStyle = newValue;
			if (m_lineStyle != null)
			{
				m_lineStyle.SetSubNodeOwners(this);
				return;
			}
			this.InitLineStyle();
		}
		/// <summary>
		/// Clears the drag flag on every call, even when the value is unchanged. Because of this,
		/// ProcessMouse must set that flag only after it writes ValueAtXAxis.
		/// </summary>
		internal void _ValueAtXAxis_Set(double newValue)
		{
			this.m_bValueAtXAxisChanged = false;

			if (m_dXValue == newValue) { return; }
			
			m_dXValue = newValue;

			UInt32 reason = 0;
			bool bCancelRendering = false;
			// Handlers run only once the cursor belongs to a chart; before that the value is
			// stored and the notice is still sent, with no event.
			if (this.DirectXOwner != null)
			{
				if (m_OnPositionChanged != null)
				{
					m_OnPositionChanged.Invoke(this, m_dXValue, ref bCancelRendering);
				}
			}
			if (bCancelRendering)
			{
				// A handler that sets cancelRendering adds bit 32768 to the reason passed to
				// ChildPropertyChanged; with no handler, or none that cancels, the reason stays 0.
				reason |= 32768;
			}
			this.ChildPropertyChanged(this, this, reason, "");
		}
		/// <summary>
		/// Same pattern as _LineStyle_Set: a null style is swapped for the default cross, and a
		/// non-null one is re-parented to this cursor.
		/// </summary>
		internal void _TrackPoint_Set(PointShapeStyle newValue)
		{
			m_pointStyle = newValue;
			if (m_pointStyle != null)
			{
				m_pointStyle.SetSubNodeOwners(this);
				return;
			}
			this.InitTrackPointStyle();
		}

		/// <summary>
		/// Owner view.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		[System.ComponentModel.Description("Owner view.")]
		public ViewXY OwnerView { get { return owner as ViewXY; } }
		

		#region Constructors
		/// <summary>
		/// Constructor.
		/// </summary>
		[System.ComponentModel.Description("Constructor.")]
		public LineSeriesCursor(ViewXY owner, AxisX axisX)
			: base(owner)
		{
			// The axis object is stored even when the view has no chart yet; only the index lookup
			// needs one.
			m_axisX = axisX;

			if (owner.Owner != null)
			{
				// IndexOf gives -1 when axisX is not in the view's list, which the cursor reads as
				// no axis assigned. The field is set before SetCurrentValue, so the callback sees
				// no change and does not try to resolve or throw.
				this.m_iAssignXAxisIndex = owner.m_listXAxes.IndexOf(axisX);
				this.SetCurrentValue(AssignXAxisIndexProperty, this.m_iAssignXAxisIndex);
			}

			// Creates the default line and track point styles; both constructors end up with
			// non-null styles.
			InitializeComponent();
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		public LineSeriesCursor()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			InitLineStyle();
			InitTrackPointStyle();
		}

		private void InitLineStyle()
		{
			// The default line is the library's cursor colour at width 5.
			m_lineStyle = new LineStyle(this);
			m_lineStyle.m_color = DefaultColors.LineSeriesCursorColor;
			m_lineStyle.m_fWidth = 5f;
			this.SetCurrentValue(LineStyleProperty, m_lineStyle);
		}

		private void InitTrackPointStyle()
		{
			// The default track point is a 16 by 16 cross turned 45 degrees, with no border, in
			// black and white at alpha 150 of 255.
			m_pointStyle = new PointShapeStyle(this);
			m_pointStyle.m_enumShape = Arction.RenderingDefinitions.Shape.Cross;
			m_pointStyle.m_fAngle = 45f;
			m_pointStyle.m_fBorderWidth = 0f;
			m_pointStyle.m_fHeight = 16f;
			m_pointStyle.m_fWidth = 16f;
			m_pointStyle.m_color1 = System.Drawing.Color.FromArgb(150, System.Drawing.Color.Black);
			m_pointStyle.m_color2 = System.Drawing.Color.FromArgb(150, System.Drawing.Color.White);
			this.SetCurrentValue(TrackPointProperty, m_pointStyle);
		}
		#endregion

		#region Cloning
		/// <summary>
		/// Freezable cloning calls this to get a blank instance; the parameterless constructor
		/// gives it default styles but no owner or axis.
		/// </summary>
		protected override Freezable CreateInstanceCore()
		{
			return new LineSeriesCursor();
		}
		#endregion

		#region Destructor
		/// <summary>
		/// Destructor.
		/// </summary>
		~LineSeriesCursor()
		{
			Dispose();
		}
		/// <summary>
		/// Disposes the object properly.
		/// </summary>
		[System.ComponentModel.Description("Disposes the object properly.")]
		public override void Dispose()
		{
			// Disposes the track point style and clears the reference; the null check makes later
			// calls, such as the one from the finalizer, skip it.
			base.Dispose();
			if (m_pointStyle != null)
			{
				m_pointStyle.Dispose();
				m_pointStyle = null;
			}
		}
		#endregion

		/// <summary>
		/// Owner links are not restored by deserialization itself, so the styles are re-parented
		/// and the axis is resolved again from the stored index.
		/// </summary>
		[OnDeserialized]
		protected void OnDeserialized(StreamingContext context)
		{
			SetSubNodeOwners(this);
		}

		/// <summary>
		/// Handlers receive the new X value and may set cancelRendering to ask the chart not to
		/// draw for this change.
		/// </summary>
		[System.ComponentModel.Description("Delegate for event PositionChanged.")]
		public delegate void PositionChangedHandler(LineSeriesCursor sender, double newValue, ref Boolean cancelRendering);
		/// <summary>
		/// Not serialized, so subscribers are not carried over when a cursor is saved and restored.
		/// </summary>
		[NonSerialized]
		PositionChangedHandler m_OnPositionChanged;
		/// <summary>
		/// Cursor position on X axis has been changed.
		/// </summary>
		[System.ComponentModel.Description("Cursor position on X axis has been changed.")]
		public event PositionChangedHandler PositionChanged
		{
			// A lock-free add: the combined delegate is written only if the field still holds the
			// value that was read, and the loop retries when another thread changed it in between.
			add
			{
				PositionChangedHandler oldValue;
				PositionChangedHandler tempValue = m_OnPositionChanged;
				do
				{
					oldValue = tempValue;
					PositionChangedHandler newValue = (PositionChangedHandler)Delegate.Combine(oldValue, value);
					tempValue = System.Threading.Interlocked.CompareExchange<PositionChangedHandler>(ref m_OnPositionChanged, newValue, oldValue);
				}
				while (tempValue != oldValue);
			}
			// The same compare-and-retry loop as add, using Delegate.Remove; removing a handler
			// that is not subscribed leaves the list as it was.
			remove
			{
				PositionChangedHandler oldValue;
				PositionChangedHandler tempValue = m_OnPositionChanged;
				do
				{
					oldValue = tempValue;
					PositionChangedHandler newValue = (PositionChangedHandler)Delegate.Remove(oldValue, value);
					tempValue = System.Threading.Interlocked.CompareExchange<PositionChangedHandler>(ref m_OnPositionChanged, newValue, oldValue);
				}
				while (tempValue != oldValue);
			}
		}
		/// <summary>
		/// Set subnode owners.
		/// </summary>
		[System.ComponentModel.Description("Set subnode owners.")]
		public override bool SetSubNodeOwners(IChartNode ownerNode)
		{
			// The result is true if the base or either style reported a change, since the results
			// are ORed.
			Boolean ret = base.SetSubNodeOwners(ownerNode);
			if (this.m_pointStyle != null)
			{
				ret |= this.m_pointStyle.SetSubNodeOwners(this);
			}
			if (this.m_lineStyle != null)
			{
				ret |= this.m_lineStyle.SetSubNodeOwners(this);
			}

			if ((this.DirectXOwner != null) && (this.DirectXOwner.m_viewXY != null))
			{
				ViewXY viewXY = this.DirectXOwner.m_viewXY;
				// When no axis is held and the stored index is in range, the axis is taken from
				// the view; an out-of-range index is left as it is, without throwing.
				if (m_axisX == null)
				{
					if ((m_axisX == null) && ((0 <= this.m_iAssignXAxisIndex) && (this.m_iAssignXAxisIndex < viewXY.m_listXAxes.Count)))
					{
						m_axisX = viewXY.m_listXAxes[this.m_iAssignXAxisIndex];
					}
				}
				else if ((m_axisX != null) && (viewXY.m_listXAxes.IndexOf(m_axisX) < 0))
				{
					// The axis is no longer among owner view X axes.
					this.AssignXAxisIndex = -1;
				}
			}
			return ret;
		}
		/// <summary>
		/// The vertical line counts one pixel wider on each side: a line drawn at X 100 with zero
		/// width is hit for x from 99 to 101 between its top and bottom. Track point rectangles are
		/// tested only when the line is missed, with no extra margin.
		/// </summary>
		public override bool IsMouseOver(int x, int y)
		{
			Boolean isMouseOver = false;
			if ((
				x >= m_rectVerticalLine.X - 1) && (x <= m_rectVerticalLine.Right + 1) 
				&& (y >= m_rectVerticalLine.Y) && (y <= m_rectVerticalLine.Bottom))
			{
				isMouseOver = true;
			}
			else
			{
				isMouseOver = false;
				foreach (System.Drawing.RectangleF rect in m_listTrackPointRectangles)
				{
					if ((x >= rect.X) && (x <= rect.Right) && (y >= rect.Y) && (y <= rect.Bottom))
					{
						isMouseOver = true;
					}
				}
			}
			return isMouseOver;
		}
		internal override bool ProcessMouse(MouseEventArgs e, MouseEventType type, KeyboardModifiers modifKeys, bool bForceMouse, bool bForceRender)
		{
			// Does nothing for a cursor that has no chart or view, or that is hidden or has mouse
			// interaction turned off.
			if ((this.DirectXOwner == null) || (this.DirectXOwner.m_viewXY == null) || !this.m_bMouseInteraction || !this.m_bVisible) { return false; }

			// The base call is forced, so the base mouse handling runs whatever this method's own
			// bForceMouse value is.
			Boolean bReRender = base.ProcessMouse(e, type, modifKeys, true, bForceRender);

			// Moves the cursor only while it is being dragged; other states just pass the base
			// result on.
			if (m_enumMouseState == MouseItemBase.ObjectMouseState.Drag)
			{
				Boolean bValueChanged = false;

				m_iOldMouseX = m_iMouseX;

				// A click, double click or button release while the pointer is off the cursor ends
				// the drag: the state returns to Idle and the chart is asked to repaint.
				if (!m_bMouseOver)
				{
					if ((type == MouseEventType.Clicked) || (type == MouseEventType.DoubleClicked) || (type == MouseEventType.Up))
					{
						m_enumMouseState = MouseItemBase.ObjectMouseState.Idle;
						m_bMouseInteraction_AnimateParent = true;
						return true;
					}
				}
				bReRender = true;

				double dPrevXValue = m_dXValue;

				// Exceptions thrown inside are caught and dropped; the cursor keeps whatever value
				// it had reached, and the flags below are still set.
				try
				{
					m_axisX.CoordToValue(m_iMouseX, out m_dMouseValue, false);
					double dXValue = m_dXValue;

					// Snapping looks only at series that implement ITrackable, have cursor
					// tracking enabled and use this cursor's X axis. It records each one's nearest
					// point index and keeps the series whose nearest point is closest in pixels;
					// on a tie the first series found wins.
					if (m_bSnapToPoints)
					{
						Boolean bAnyPointFound = false;
						Int32 nearestXpx = 0;
						Int32 nearestDistanceXpx = Int32.MaxValue;
						PointLineSeriesBase seriesMatch = null;
						LineSeriesCoordinateSolveResult solveMatch = new LineSeriesCoordinateSolveResult();
						solveMatch.MinIndex = 0;
						// PointCount starts at Int32.MinValue, so it cannot equal 1 until a solve
						// result is copied in.
						solveMatch.PointCount = Int32.MinValue;

						//All line-based series
						IList<PointLineSeriesBase> allLines = this.DirectXOwner.m_viewXY.GetAllLineSeries();
						IList<HighLowSeriesBase> allHighLowSeries = this.DirectXOwner.m_viewXY.GetAllHighLowSeries();

						foreach (HighLowSeriesBase hlSeries in allHighLowSeries)
						{
							// High-low series are added to the same list so they are tested with
							// the line series.
							allLines.Add(hlSeries);
						}

						foreach (PointLineSeriesBase line in allLines)
						{
							//Must implement ITrackable, track enabled, use same X axis
							if ((line is ITrackable) && (line.m_bEnableCursorTracking) && (line.m_axisX == this.m_axisX))
							{
								LineSeriesCoordinateSolveResult lsCoordSolveResult = line.SolveYCoordAtXCoord(this.m_iMouseX);
								if (lsCoordSolveResult.SolveStatus == LineSeriesSolveStatus.OK)
								{
									bAnyPointFound = true;
									// A changed nearest index marks the drag as changing a track
									// point even when the cursor X ends up the same; the repaint
									// flag below uses this.
									if (line.m_nTrackPoint_MinIndex != lsCoordSolveResult.MinIndex)
									{
										bValueChanged = true;
										line.m_nTrackPoint_MinIndex = lsCoordSolveResult.MinIndex;
									}

									//Calculate px distance
									Int32 distance = Math.Abs(m_iMouseX - lsCoordSolveResult.NearestX);
									if (distance < nearestDistanceXpx)
									{
										nearestDistanceXpx = distance;
										nearestXpx = lsCoordSolveResult.NearestX;
										seriesMatch = line;
										solveMatch = lsCoordSolveResult;
									}
								}
							}
						}

						if (bAnyPointFound)
						{
							// A single nearest point gives the exact X of that data point, read by
							// series type and, for point-line series, from the error-point array
							// when that point type is used. More than one converts the nearest
							// pixel back to an axis value.
							if (solveMatch.PointCount == 1)
							{
								if (seriesMatch is HighLowSeriesBase)
								{
									dXValue = (seriesMatch as HighLowSeriesBase).m_aPoints[solveMatch.MinIndex].X;
								}
								else if (seriesMatch is FreeformPointLineSeries)
								{
									dXValue = (seriesMatch as FreeformPointLineSeries).m_aPoints[solveMatch.MinIndex].X;
								}
								else if (seriesMatch is PointLineSeries)
								{
									PointLineSeries seriesML = (seriesMatch as PointLineSeries);
									if (seriesML.m_pointsType == PointsType.ErrorPoints)
									{
										dXValue = seriesML.m_aPointsWithErrors[solveMatch.MinIndex].X;
									}
									else
									{
										dXValue = seriesML.m_aPoints[solveMatch.MinIndex].X;
									}
								}
								else if (seriesMatch is SampleDataSeries)
								{
									SampleDataSeries sds = (seriesMatch as SampleDataSeries);
									//Get absolute X-coord
									dXValue = sds.m_dFirstSampleTimeStamp + (solveMatch.MinIndex / sds.m_dSamplingFrequency);
								}
							}
							else
							{
								//Multiple nearest
								m_axisX.CoordToValue(nearestXpx, out dXValue, true);
							}
						}
						else
						{
							// No tracked series had a point here, so the cursor stays at the raw
							// pointer value.
							dXValue = m_dMouseValue;
						}
						// Setting the property goes through ValueAtXAxisChanged and
						// _ValueAtXAxis_Set, which raises PositionChanged and sends the change
						// notice.
						this.ValueAtXAxis = dXValue;
					}
					else
					{
						//Exact value to cursor
						this.ValueAtXAxis = m_dMouseValue;
					}
				}
				catch
				{
				}

				// Set after the value is written, because _ValueAtXAxis_Set clears this flag.
				this.m_bValueAtXAxisChanged = true;
				// The chart repaints when the X value moved, when the mouse state changed, or when
				// only a series' track point index changed.
				this.m_bMouseInteraction_AnimateParent = (dPrevXValue != m_dXValue || this.m_enumPrevMouseState != this.m_enumMouseState || (bValueChanged && dPrevXValue == m_dXValue));
			}
			// Outside a forced call, a cursor the pointer has left returns to Idle unless it is
			// dragging, selecting or already Idle.
			if ((!bForceMouse) && (!m_bMouseOver) && (m_enumMouseState != MouseItemBase.ObjectMouseState.Drag) && (m_enumMouseState != MouseItemBase.ObjectMouseState.Selecting) && (m_enumMouseState != MouseItemBase.ObjectMouseState.Idle))
			{
				m_enumMouseState = MouseItemBase.ObjectMouseState.Idle;
			}
			return bReRender;
		}
		public override void SetProperCursor()
		{
			// The resize cursor is shown only for a cursor that can be moved by mouse and is
			// hovered, dragged, selecting, selected or being released; every other case gets the
			// default cursor.
			if (this.m_bMoveByMouse)
			{
				if ((this.m_enumMouseState == MouseItemBase.ObjectMouseState.IdleMouseOver)
					|| (this.m_enumMouseState == MouseItemBase.ObjectMouseState.Drag)
					|| (this.m_enumMouseState == MouseItemBase.ObjectMouseState.Selecting)
					|| (this.m_enumMouseState == MouseItemBase.ObjectMouseState.Selected)
					|| (this.m_enumMouseState == MouseItemBase.ObjectMouseState.Release))
				{
					this.SetChartCursor(MouseCursors.VSplit);
					return;
				}
			}
			this.SetChartCursor(MouseCursors.Default);
			return;
		}
		public override string ToString()
		{
			return "";
		}
	
		#region Written from the callers
		// The chart under the name the axis assignment gives it.
		internal LightningChart DirectXOwner
		{
			// Null until the cursor belongs to a chart; the axis assignment, the PositionChanged
			// call and the mouse handling all test it first.
			get { return B; }
		}

		/// <summary>
		/// Set to true by a mouse drag after it moves the value; cleared by every value set and
		/// whenever SnapToPoints changes.
		/// </summary>
		internal bool m_bValueAtXAxisChanged;

		// The cursor's X axis under the names the chart's cursor code gives it.
		internal AxisX m_newXAxis
		{
			// This property, MB and cjklr all read and write m_axisX, so a change through any of
			// them is seen through the others.
			get { return m_axisX; }
			set { m_axisX = value; }
		}

		internal AxisX MB
		{
			get { return m_axisX; }
			set { m_axisX = value; }
		}

		internal AxisX cjklr
		{
			get { return m_axisX; }
			set { m_axisX = value; }
		}

		/// <summary>
		/// Set when a mouse action moved the cursor, so that the chart draws it again.
		/// </summary>
		internal bool m_bMouseInteraction_AnimateParent;

		/// <summary>
		/// Reads and writes m_mouseState; ProcessMouse and SetProperCursor go through this name.
		/// </summary>
		internal ObjectMouseState m_enumMouseState
		{
			get { return m_mouseState; }
			set { m_mouseState = value; }
		}

		/// <summary>
		/// The state before the current event, compared with the current one to decide whether the
		/// chart must repaint.
		/// </summary>
		internal ObjectMouseState m_enumPrevMouseState
		{
			get { return m_OldMouseState; }
			set { m_OldMouseState = value; }
		}

		// The change notice under the name the cursor's property callbacks give it.
		internal void OnNotifyChartPropertyChanged(uint flags)
		{
			FQB(flags);
		}

		/// <summary>
		/// The mouse item's step (MouseItemBase.LOB) for the cursor: its own mouse handling, which drags it to the
		/// pointer's X value.
		/// </summary>
		internal override bool LOB(MouseEventArgs e, MouseEventType eventType, global::A.HI hitInfo, bool bSkipCursorChange, bool bOutsideGraphMargins)
		{
			// Passes bForceMouse as false, so the Idle reset at the end of ProcessMouse can apply;
			// the hit info and the two flags are not used.
			return ProcessMouse(e, eventType, KeyboardModifiers.None, false, false);
		}
		#endregion
}
}
