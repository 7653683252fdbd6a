/*
 * Draws a chart annotation (a rectangle, rounded rectangle, ellipse, triangle or callout,
 * optionally with a lead line from its location to a target) and lets the user move, resize,
 * rotate, re-anchor or retarget it with the mouse. Each WPF dependency property copies its value
 * into an m_ field through a changed callback, which returns early when the value is unchanged and
 * otherwise stores it and calls FQB(0u). MakeRenderPerView turns the size, anchor, angle and
 * location into one SharpDX transform and calls a shape builder, storing the results in Main slots
 * for view 0 or Sub slots for view 1. MakeRenderGraphics builds a second, single set through
 * B.QAB. IsMouseOver and TestNibs record what lies under the cursor in m_whatWasTested. LOB reads
 * that value together with snapshots taken at the press to rotate, resize, move the anchor, the
 * target or the location, and raises the ByMouse events.
 */
using System;
using Arction.RenderingDefinitions;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using Arction.Wpf.Charting.TypeConverters;

namespace Arction.Wpf.Charting.Annotations
{
	/// <summary>
	/// Summary description for AnnotationBase.
	/// </summary>
	[Serializable()]
	[TypeConverter(typeof(GeneralTypeConverter))]
	[Description("Annotation base class")]
	public abstract partial class AnnotationBase : MouseMoveItem
	{
		/// <summary>Delegate for event PositionChanged.</summary>
		[Description("Delegate for event PositionChanged.")]
		public delegate void LocationScreenCoordinatesChangedByMouseHandler(AnnotationBase sender, float x, float y, ref bool cancelRendering);
		/// <summary>Delegate for event PositionChanged.</summary>
		[Description("Delegate for event PositionChanged.")]
		public delegate void LocationRelativeOffsetChangedByMouseHandler(AnnotationBase sender, float x, float y, ref bool cancelRendering);
		/// <summary>Delegate for event SelectedStateChanged.</summary>
		[Description("Delegate for event SelectedStateChanged.")]
		public delegate void SelectedStateChangedHandler(AnnotationBase sender, bool selected, ref bool cancelRendering);
		/// <summary>Delegate for event RotatedByMouse.</summary>
		[Description("Delegate for event RotatedByMouse.")]
		public delegate void RotatedByMouseHandler(AnnotationBase sender, double newAngle, ref bool cancelRendering);
		/// <summary>Delegate for event RotatedByMouse</summary>
		[Description("Delegate for event RotatedByMouse")]
		public delegate void AnchorAdjustedByMouseHandler(AnnotationBase sender, PointFloat oldAnchor, PointFloat newAnchor, ref bool cancelRendering);

		/// <summary>Mouse action in progress.</summary>
		internal enum ActionInUse : int
		{
			/// <summary>
			/// None is what LOB restores on every mouse Up. Move is set while the body is dragged.
			/// The other values are set when a press lands on the matching nib of an annotation
			/// while O is set.
			/// </summary>
			None = 0,
			Move = 1,
			AnchorAdjust = 2,
			Resize = 3,
			Rotate = 4,
			TargetMove = 5,
		}

		/// <summary>What was found under the mouse cursor.</summary>
		internal enum WhatWasTested : int
		{
			/// <summary>
			/// Written by IsMouseOver and TestNibs and read by LOB and SetProperCursor. Body covers
			/// the fill, border, text and arrows; each other nonzero value names one kind of nib.
			/// </summary>
			Nothing = 0,
			Body = 1,
			AnchorAdjustNib = 2,
			ResizeNib = 3,
			RotateNib = 4,
			TargetMoveNib = 5,
		}

		#region Render data slots
		/// <summary>
		/// Set only by the constructor that takes an owner view; the internal parameterless
		/// constructor leaves it null.
		/// </summary>
		[NonSerialized] internal Arction.Wpf.Charting.Views.ViewBase m_multiViewRef;

		/// <summary>
		/// Render slots come in Main/Sub pairs. MakeRenderPerView fills the Main ones for view
		/// index 0 and the Sub ones for any other index, and ClearRenderValuesPerView nulls the
		/// same group.
		/// </summary>
		[NonSerialized] internal A.XI m_rdXIMainArrowBegin;
		[NonSerialized] internal A.XI m_rdXISubArrowBegin;
		[NonSerialized] internal A.XI m_rdXIMainArrowEnd;
		[NonSerialized] internal A.XI m_rdXISubArrowEnd;
		[NonSerialized] internal A.XI m_rdXIMainArrowLine;
		[NonSerialized] internal A.XI m_rdXISubArrowLine;
		[NonSerialized] internal A.XI m_rdXIMainBorder;
		[NonSerialized] internal A.XI m_rdXISubBorder;
		[NonSerialized] internal A.XI m_rdXIMainOutline;
		[NonSerialized] internal A.XI m_rdXISubOutline;
		[NonSerialized] internal A.XI m_rdXIMainBottom;
		[NonSerialized] internal A.XI m_rdXISubBottom;
		[NonSerialized] internal A.XI m_rdXIMainShadow;
		[NonSerialized] internal A.XI m_rdXISubShadow;
		/// <summary>
		/// Eight entries when resizing is allowed. Entries 0 to 3 sit on the corners in vCorners
		/// order (top-left, top-right, bottom-left, bottom-right), and entries 4 to 7 on the
		/// middles of the top, right, bottom and left sides. LOB's resize switch and TestNibs'
		/// reverse loop both rely on this order.
		/// </summary>
		[NonSerialized] internal A.XI[] m_rdXIMainNibsResize;
		[NonSerialized] internal A.XI[] m_rdXISubNibsResize;
		[NonSerialized] internal A.XI m_rdXIMainNibRotate;
		[NonSerialized] internal A.XI m_rdXISubNibRotate;
		[NonSerialized] internal A.XI m_rdXIMainNibAnchorAdjust;
		[NonSerialized] internal A.XI m_rdXISubNibAnchorAdjust;
		[NonSerialized] internal A.XI m_rdXIMainNibTargetMove;
		[NonSerialized] internal A.XI m_rdXISubNibTargetMove;

		/// <summary>
		/// Output of MakeRenderGraphics, which keeps a single set rather than a Main/Sub pair;
		/// ClearGraphicsRenderValues nulls all of them.
		/// </summary>
		[NonSerialized] internal List<A.XG> m_rdArrowBeginGraphics;
		[NonSerialized] internal List<A.XG> m_rdArrowEndGraphics;
		[NonSerialized] internal List<A.XG> m_rdArrowLineGraphics;
		[NonSerialized] internal A.XG m_rdBorderGraphics;
		[NonSerialized] internal A.XG m_rdBottomGraphics;
		[NonSerialized] internal A.XG m_rdShadowGraphics;
		/// <summary>
		/// Line style of the outline built in MakeRoundedRectangle. It is NonSerialized, so that
		/// method recreates it when it is null.
		/// </summary>
		[NonSerialized] private LineStyle m_lineSelectionMarker;

		/// <summary>
		/// Current drag action. LOB sets it on a nib press or on a body drag and resets it to None
		/// on every mouse Up.
		/// </summary>
		[NonSerialized] internal AnnotationBase.ActionInUse m_actionInUse;
		/// <summary>
		/// Angle at the start of a rotate drag, set in LOB together with m_dMouseDownAngle.
		/// </summary>
		[NonSerialized] internal double m_dInitialAngle;
		[NonSerialized] internal AnnotationBase.WhatWasTested m_whatWasTested;

		/// <summary>
		/// Per-view snapshot taken in LOB when the state K is Selecting. Resize, anchor and target
		/// moves compute from these fixed values rather than from live render data, so every move
		/// event starts from the same base and repeated events do not accumulate.
		/// </summary>
		[NonSerialized] internal SizeFloat m_sizMouseDownMain;
		[NonSerialized] internal SizeFloat m_sizMouseDownSub;
		[NonSerialized] internal PointFloat m_pnMouseDownLocationMain;
		[NonSerialized] internal PointFloat m_pnMouseDownLocationSub;
		[NonSerialized] internal PointFloat m_pnMouseDownCenterMain;
		[NonSerialized] internal PointFloat m_pnMouseDownCenterSub;
		/// <summary>
		/// Cursor position at that press. Every drag delta in LOB, CalcResizeSide and
		/// CalcResizeCorner is measured from it.
		/// </summary>
		[NonSerialized] internal PointFloat m_pnMouseDown;
		[NonSerialized] internal PointFloat m_pnMouseDownAnchor;
		[NonSerialized] internal PointFloat m_pnMouseDownTargetMain;
		[NonSerialized] internal PointFloat m_pnMouseDownTargetSub;
		/// <summary>
		/// Text placement results from A.LF.C, one pair per view. The Sub location starts at
		/// float.MinValue in Construct, and IsMouseOver skips the sub-view text test while X still
		/// holds that value.
		/// </summary>
		[NonSerialized] internal PointFloat m_pnTextLocationMain;
		[NonSerialized] internal PointFloat m_pnTextLocationSub;
		[NonSerialized] internal PointFloat m_pnTextOriginMain;
		[NonSerialized] internal PointFloat m_pnTextOriginSub;
		[NonSerialized] internal SizeFloat m_sizMain;
		[NonSerialized] internal SizeFloat m_sizSub;
		[NonSerialized] internal System.Drawing.RectangleF m_rectRenderBoundMain;
		[NonSerialized] internal System.Drawing.RectangleF m_rectRenderBoundSub;
		/// <summary>
		/// Scratch bound written by StoreRenderBound while a shape is built, then copied into the
		/// Main or Sub field at the end of MakeRenderPerView.
		/// </summary>
		[NonSerialized] internal System.Drawing.RectangleF m_rectRenderBound;
		[NonSerialized] internal PointFloat m_pnTargetMain;
		[NonSerialized] internal PointFloat m_pnTargetSub;
		[NonSerialized] internal PointFloat m_pnLocationMain;
		[NonSerialized] internal PointFloat m_pnLocationSub;
		/// <summary>
		/// Sizes and anchor after the callout widening in MakeRenderPerView or MakeRenderGraphics.
		/// m_pnAnchorUsed is a single field, so it reflects whichever view was built last.
		/// </summary>
		[NonSerialized] internal SizeFloat m_sizUsedMain;
		[NonSerialized] internal SizeFloat m_sizUsedSub;
		[NonSerialized] internal PointFloat m_pnAnchorUsed;
		/// <summary>
		/// Four transformed corners in the order top-left, top-right, bottom-left, bottom-right.
		/// MakeRenderPerView replaces the drawn arrays wholesale. LOB copies into the mouse-down
		/// arrays element by element, so those must already hold four entries, which Construct and
		/// OnDeserialized ensure.
		/// </summary>
		[NonSerialized] internal PointFloat[] m_pnMainRenderBoxPointsDrawn;
		[NonSerialized] internal PointFloat[] m_pnSubRenderBoxPointsDrawn;
		[NonSerialized] internal PointFloat[] m_pnMouseDownRenderBoxMain;
		[NonSerialized] internal PointFloat[] m_pnMouseDownRenderBoxSub;
		/// <summary>
		/// Axis-aligned box of the unrotated size. The Main one is centered on the transformed
		/// center; the Sub one is taken from differences of the transformed corners. With angle 0
		/// both give the same rectangle.
		/// </summary>
		[NonSerialized] internal System.Drawing.RectangleF m_rectBoxMain;
		[NonSerialized] internal System.Drawing.RectangleF m_rectBoxSub;
		#endregion

		#region Members: rendering output
		/// <summary>
		/// Text row cache written by MeasureText. OnTextChanged clears the strings and the count so
		/// the next measurement splits the text again.
		/// </summary>
		internal float[] m_fRowWidths;
		internal float m_fRowHeight;
		internal int m_iRowCount;
		internal string[] m_sRowStrings;
		/// <summary>
		/// Transformed box centers of view 0 and view 1. LOB copies them into the mouse-down
		/// centers at the press, and the resize math measures from them.
		/// </summary>
		[NonSerialized] protected PointFloat m_pnRenderBoxCenter0;
		[NonSerialized] protected PointFloat m_pnRenderBoxCenter1;
		#endregion

		#region Members: mouse interaction
		/// <summary>
		/// Created in Construct with no owner node as a white, color-only, solid fill, and released
		/// in Dispose.
		/// </summary>
		[NonSerialized] internal Fill m_fillSelection;
		[NonSerialized] internal PointFloat m_pnMouseDownLocationScreenCoords;
		[NonSerialized] internal PointFloat m_pnMouseDownLocationRelativeOffset;
		/// <summary>
		/// Pointer angle in radians from the location to the cursor at the rotate press, and the
		/// annotation angle in degrees at that moment. Each rotate move adds the change of pointer
		/// angle to the latter.
		/// </summary>
		[NonSerialized] internal double m_dMouseDownPointerAngle;
		[NonSerialized] internal double m_dMouseDownAngle;
		/// <summary>
		/// One flag per view. ClearRenderValuesPerView and ClearGraphicsRenderValues set it,
		/// MakeRenderPerView clears its own view's entry, and MakeRenderGraphics sets it again.
		/// </summary>
		[NonSerialized] internal bool[] m_bNibUpdateRequired = new bool[2];
		/// <summary>
		/// Index of the resize nib under the cursor. The mouse-down copy is written only when
		/// TestNibs runs during a Down event, and LOB resizes only while that copy is 0 or more.
		/// Both return to -1 on mouse Up.
		/// </summary>
		[NonSerialized] internal int m_iMouseOverNibIndex = -1;
		[NonSerialized] private int m_iMouseDownOverNibIndex = -1;
		[NonSerialized] internal List<A.HH> m_rdTextLayouts = new List<A.HH>();
		#endregion

		#region Members: general
		/// <summary>
		/// Vertex color of every filled shape triangle and of the graphics fills: green with alpha
		/// 100, stored as an ARGB int.
		/// </summary>
		private int m_ciStencilColor = System.Drawing.Color.FromArgb(100, System.Drawing.Color.Green).ToArgb();

		/// <summary>
		/// Empty means the text must be measured again. MeasureText re-measures a single-row text
		/// only while this rectangle has no positive width or height.
		/// </summary>
		internal System.Drawing.RectangleF m_rectTextMeasured = System.Drawing.RectangleF.Empty;

		/// <summary>Visible.</summary>
		internal bool m_bVisible = true;

		/// <summary>Style of the main layout of annotation.</summary>
		internal AnnotationStyle m_style = AnnotationStyle.RectangleArrow;

		/// <summary>Nib style. Appearance of the mouse-interactive nibs.</summary>
		internal AnnotationNibStyle m_nibStyle;

		/// <summary>Specifies what the fields Target and Anchor refer to.</summary>
		internal AnnotationTargetCoordinates m_targetCoordSystem = AnnotationTargetCoordinates.AxisValues;

		/// <summary>Location where the anchor point is placed, within the control.</summary>
		internal PointFloatXY m_pnAnchor;

		/// <summary>Location as screen coordinates.</summary>
		internal PointFloatXY m_pnLocationScreenCoords;

		/// <summary>Location coordinate system.</summary>
		internal CoordinateSystem m_locationCoordSystem = CoordinateSystem.ScreenCoordinates;

		/// <summary>Target is the point that the arrow or callout tip points to.</summary>
		internal PointFloatXY m_targetScreenCoord;

		/// <summary>Location offset relative to location.</summary>
		internal PointFloatXY m_pnLocationRelativeOffset;

		/// <summary>Text style. Appearance of the text.</summary>
		internal AnnotationTextStyle m_textStyle;

		/// <summary>Size as screen coordinates.</summary>
		internal SizeFloatXY m_sizeScreenCoords;

		/// <summary>Lead arrow style, in the beginning of line.</summary>
		internal ArrowStyle m_arrowStyleBegin;

		/// <summary>Lead arrow style, in Target location.</summary>
		internal ArrowStyle m_arrowStyleEnd = ArrowStyle.Arrow;

		/// <summary>Arrow end aspect ratio (width / height).</summary>
		internal float m_fArrowEndAspectRatio = 1.0f;

		/// <summary>Arrow end size factor in Y.</summary>
		[NonSerialized]
		internal float m_fArrowEndYSize = 1.0f;

		/// <summary>Allow rotation by mouse.</summary>
		internal bool m_bAllowRotateByMouse = true;

		/// <summary>Allow anchor adjust by mouse.</summary>
		internal bool m_bAllowAnchorAdjustByMouse = true;

		/// <summary>Allow resizing by mouse.</summary>
		internal bool m_bAllowResizeByMouse = true;

		/// <summary>Allow target move by mouse.</summary>
		internal bool m_bAllowTargetMoveByMouse = true;

		/// <summary>Fill.</summary>
		internal Fill m_fill;

		/// <summary>Shadow beneath the object.</summary>
		internal Shadow m_shadow;

		/// <summary>Border line style.</summary>
		internal LineStyle m_lineStyleBorder;

		/// <summary>Border visible.</summary>
		internal bool m_bBorderVisible = true;

		/// <summary>Arrow line style.</summary>
		internal LineStyle m_lineStyleArrow;

		/// <summary>Annotation text.</summary>
		internal string m_strText = global::A.DK.B(14875);

		/// <summary>Padding between text and borders when automatic size is used.</summary>
		internal int m_iAutoSizePadding = 12;

		/// <summary>Rotation angle, in degrees. The rotation is done around the element's center of rotation.</summary>
		internal double m_dAngle = 0f;

		/// <summary>Corner rounding radius, in pixels.</summary>
		internal int m_iCornerRoundRadius = 10;

		/// <summary>If the text is rendered on layers.</summary>
		internal bool m_bLayerGrouping = false;
		#endregion

		#region Abstract
		// The three annotation kinds name these steps differently: the XY annotation overrides GetTargetCoord,
		// GetLocationCoord, ... and the polar one RetrieveAbsoluteTargetLocation, ...; each step passes on to the
		// next name (AnnotationBaseMembers.cs).
		internal virtual PointFloat CalcTargetLocation(double dXValue, double dYValue) { return GetTargetCoord(dXValue, dYValue); }
		internal virtual PointFloat CalcLocation(double dXValue, double dYValue) { return GetLocationCoord(dXValue, dYValue); }
		/// <summary>
		/// MakeRenderPerView calls this overload with the location values, and MakeRenderGraphics
		/// calls the parameterless one below.
		/// </summary>
		internal virtual SizeFloat CalcSize(double dXValue, double dYValue) { return GetRenderSize(dXValue, dYValue); }
		internal virtual SizeFloat CalcSize() { return GetSize(); }
		/// <summary>
		/// Called after a body drag in axis-value mode. A handler may set cancelRendering, which
		/// LOB turns into an extra flag on ChildPropertyChanged.
		/// </summary>
		internal virtual void InvokeLocationAxisValuesChangedByMouse(ref bool cancelRendering) { RaiseLocationChangedByMouse(ref cancelRendering); }
		/// <summary>
		/// Called after each target drag move; LOB handles the cancel flag the same way.
		/// </summary>
		internal virtual void InvokeTargetChangedByMouse(ref bool cancelRendering) { RaiseTargetChangedByMouse(ref cancelRendering); }
		/// <summary>
		/// LOB calls this for corner and side resizing, and for body drags in axis-value-boundary
		/// sizing. It always passes the press-time snapshot of the view, with the same location in
		/// both location parameters.
		/// </summary>
		internal virtual void ModifyBox(PointFloat pnLocation, PointFloat[] pnRenderBox, SizeFloat size, PointFloat pnRenderCenter, PointFloat pnLocationOnMouseDown, float fTop, float fRight, float fBottom, float fLeft) { ApplyResizeByMouse(pnLocation, pnRenderBox, size, pnRenderCenter, pnLocationOnMouseDown, fTop, fRight, fBottom, fLeft); }
		#endregion

		#region Construct

		/// <summary></summary>
		internal AnnotationBase()
		{
			// Every style object and point is created here before any property is read;
			// m_multiViewRef stays null on this path.
			Construct();
		}

		/// <summary>
		/// Creates annotation owned by given view.
		/// </summary>
		/// <param name="owner">Owner view.</param>
		public AnnotationBase(Arction.Wpf.Charting.Views.ViewBase owner)
			: base(owner)
		{
			// The owner reference is stored before Construct, so Construct and any override
			// already see it.
			m_multiViewRef = owner;

			Construct();
		}

		#endregion
		#region DependencyProperty: Visible

		/// <summary>
		/// Identifies the <see cref="Visible"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty VisibleProperty =
			DependencyProperty.Register(global::A.DK.B(99), typeof(bool), typeof(AnnotationBase),
				new PropertyMetadata(
                    true,
				new PropertyChangedCallback(VisibleChanged)));

		internal static void VisibleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			AnnotationBase annotation = (AnnotationBase)d;

			bool value = (bool)e.NewValue;
			// Every changed callback in this class has this shape. An equal value returns before
			// FQB(0u), so code that writes the field first and then calls SetCurrentValue, as
			// Construct and LOB do, reaches only this early return.
			if (annotation.m_bVisible == value)
				return;

			annotation.m_bVisible = value;
			annotation.FQB(0u);
		}
		#endregion
		#region DependencyProperty: Style

		/// <summary>
		/// Identifies the <see cref="Style"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty StyleProperty =
			DependencyProperty.Register(global::A.DK.B(1344), typeof(AnnotationStyle), typeof(AnnotationBase),
				new PropertyMetadata(
                    AnnotationStyle.RectangleArrow,
				new PropertyChangedCallback(StyleChanged)));

		internal static void StyleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			AnnotationBase annotation = (AnnotationBase)d;

			AnnotationStyle value = (AnnotationStyle)e.NewValue;
			if (annotation.m_style == value)
				return;

			// m_style picks the branches in MakeRenderPerView and MakeRenderGraphics. Arrow has no
			// body shape, so no fill, border or shadow is built for it.
			annotation.m_style = value;
			annotation.FQB(0u);
		}
		#endregion
		#region DependencyProperty: NibStyle
		/// <summary>
		/// Identifies the <see cref="NibStyle"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty NibStyleProperty =
			DependencyProperty.Register(global::A.DK.B(14896), typeof(AnnotationNibStyle), typeof(AnnotationBase),
				new PropertyMetadata(
                    null,
				new PropertyChangedCallback(OnNibStyleChanged)));

		internal static void OnNibStyleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			AnnotationBase annotation = (AnnotationBase)d;

			AnnotationNibStyle value = (AnnotationNibStyle)e.NewValue;
			if (annotation.m_nibStyle == value)
				return;

			// The instance overload below re-parents a non-null style, or builds a new default
			// when the value is null.
			annotation.OnNibStyleChanged(value);
			annotation.FQB(0u);
		}
		#endregion

		#region DependencyProperty: Anchor
		/// <summary>
		/// Identifies the <see cref="Anchor"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty AnchorProperty =
			DependencyProperty.Register(global::A.DK.B(14913), typeof(PointFloatXY), typeof(AnnotationBase),
				new PropertyMetadata(
                    null,
				new PropertyChangedCallback(OnAnchorChanged)));

		internal static void OnAnchorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			AnnotationBase annotation = (AnnotationBase)d;

			PointFloatXY value = (PointFloatXY)e.NewValue;
			if (annotation.m_pnAnchor == value)
				return;

			// OnAnchorChanged re-parents the new point, or rebuilds the centered default (0.5,
			// 0.5) when the value is null.
			annotation.OnAnchorChanged(value);
			annotation.FQB(0u);
		}
		#endregion
		#region DependencyProperty: Selected
		/// <summary>
		/// Identifies the <see cref="Selected"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty SelectedProperty =
			DependencyProperty.Register(global::A.DK.B(14926), typeof(bool), typeof(AnnotationBase),
				new PropertyMetadata(
                    false,
				new PropertyChangedCallback(OnSelectedChanged)));

		internal static void OnSelectedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			AnnotationBase annotation = (AnnotationBase)d;

			bool value = (bool)e.NewValue;
			// The Selected value is copied into O, which MakeRenderPerView and LOB test before
			// they build or use nibs. LOB writes O itself and then calls SetCurrentValue, which
			// arrives here with an equal value.
			if (annotation.O == value)
				return;

			annotation.O = value;
			annotation.FQB(0u);
		}
		#endregion

		#region DependencyProperty: LocationScreenCoords
		/// <summary>
		/// Identifies the <see cref="LocationScreenCoords"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty LocationScreenCoordsProperty =
			DependencyProperty.Register(global::A.DK.B(14943), typeof(PointFloatXY), typeof(AnnotationBase),
				new PropertyMetadata(
                    null,
				new PropertyChangedCallback(OnLocationScreenCoordsChanged)));

		internal static void OnLocationScreenCoordsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			AnnotationBase annotation = (AnnotationBase)d;

			PointFloatXY value = (PointFloatXY)e.NewValue;
			if (annotation.m_pnLocationScreenCoords == value)
				return;

			// The incoming object becomes the field, so later mouse drags that write m_fX and m_fY
			// change the same object that the LocationScreenCoords getter returns.
			annotation.OnLocationScreenCoordsChanged(value);
			annotation.FQB(0u);
		}
		#endregion
		#region DependencyProperty: LocationCoordinateSystem
		/// <summary>
		/// Identifies the <see cref="LocationCoordinateSystem"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty LocationCoordinateSystemProperty =
			DependencyProperty.Register(global::A.DK.B(14984), typeof(CoordinateSystem), typeof(AnnotationBase),
				new PropertyMetadata(
                    CoordinateSystem.ScreenCoordinates,
				new PropertyChangedCallback(OnLocationCoordinateSystemChanged)));

		internal static void OnLocationCoordinateSystemChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			AnnotationBase annotation = (AnnotationBase)d;

			CoordinateSystem value = (CoordinateSystem)e.NewValue;
			if (annotation.m_locationCoordSystem == value)
				return;

			// The coordinate system picks LOB's drag branch: screen coordinates, offset relative
			// to the target, or axis values through the virtual hooks.
			annotation.m_locationCoordSystem = value;
			annotation.FQB(0u);
		}
		#endregion

		#region DependencyProperty: TargetCoordinateSystem
		/// <summary>
		/// Identifies the <see cref="TargetCoordinateSystem"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty TargetCoordinateSystemProperty =
			DependencyProperty.Register(global::A.DK.B(15033), typeof(AnnotationTargetCoordinates), typeof(AnnotationBase),
				new PropertyMetadata(
                    AnnotationTargetCoordinates.AxisValues,
				new PropertyChangedCallback(OnTargetCoordinateSystemChanged)));

		internal static void OnTargetCoordinateSystemChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			AnnotationBase annotation = (AnnotationBase)d;

			AnnotationTargetCoordinates value = (AnnotationTargetCoordinates)e.NewValue;
			if (annotation.m_targetCoordSystem == value)
				return;

			annotation.m_targetCoordSystem = value;
			annotation.FQB(0u);
		}
		#endregion
		#region DependencyProperty: TargetScreenCoords
		/// <summary>
		/// Identifies the <see cref="TargetScreenCoords"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty TargetScreenCoordsProperty =
			DependencyProperty.Register(global::A.DK.B(15078), typeof(PointFloatXY), typeof(AnnotationBase),
				new PropertyMetadata(
                    null,
				new PropertyChangedCallback(OnTargetScreenCoordsChanged)));

		internal static void OnTargetScreenCoordsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			AnnotationBase annotation = (AnnotationBase)d;

			PointFloatXY value = (PointFloatXY)e.NewValue;
			if (annotation.m_targetScreenCoord == value)
				return;

			// A null target is replaced by a new point at (0, 0).
			annotation.OnTargetScreenCoordsChanged(value);
			annotation.FQB(0u);
		}
		#endregion

		#region DependencyProperty: LocationRelativeOffset
		/// <summary>
		/// Identifies the <see cref="LocationRelativeOffset"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty LocationRelativeOffsetProperty =
			DependencyProperty.Register(global::A.DK.B(15115), typeof(PointFloatXY), typeof(AnnotationBase),
				new PropertyMetadata(
                    null,
				new PropertyChangedCallback(OnLocationRelativeOffsetChanged)));

		internal static void OnLocationRelativeOffsetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			AnnotationBase annotation = (AnnotationBase)d;

			PointFloatXY value = (PointFloatXY)e.NewValue;
			if (annotation.m_pnLocationRelativeOffset == value)
				return;

			// A null offset is replaced by the default (0, -60). In relative mode, drags in LOB
			// add the mouse travel to this object.
			annotation.OnLocationRelativeOffsetChanged(value);
			annotation.FQB(0u);
		}
		#endregion

		#region DependencyProperty: TextStyle
		/// <summary>
		/// Identifies the <see cref="TextStyle"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty TextStyleProperty =
			DependencyProperty.Register(global::A.DK.B(15160), typeof(AnnotationTextStyle), typeof(AnnotationBase),
				new PropertyMetadata(
                    null,
				new PropertyChangedCallback(OnTextStyleChanged)));

		internal static void OnTextStyleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			AnnotationBase annotation = (AnnotationBase)d;

			AnnotationTextStyle value = (AnnotationTextStyle)e.NewValue;
			if (annotation.m_textStyle == value)
				return;

			// A null style is replaced by a new default with a 9-point generic sans-serif font and
			// the text shadow off.
			annotation.OnTextStyleChanged(value);
			annotation.FQB(0u);
		}
		#endregion
		#region DependencyProperty: SizeScreenCoords
		/// <summary>
		/// Identifies the <see cref="SizeScreenCoords"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty SizeScreenCoordsProperty =
			DependencyProperty.Register(global::A.DK.B(15179), typeof(SizeFloatXY), typeof(AnnotationBase),
				new PropertyMetadata(
                    null,
				new PropertyChangedCallback(OnSizeScreenCoordsChanged)));

		internal static void OnSizeScreenCoordsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			AnnotationBase annotation = (AnnotationBase)d;

			SizeFloatXY value = (SizeFloatXY)e.NewValue;
			if (annotation.m_sizeScreenCoords == value)
				return;

			annotation.OnSizeScreenCoordsChanged(value);
			// A null size is replaced by the default 100 x 50 box.
			annotation.FQB(0u);
		}
		#endregion
		#region DependencyProperty: ArrowStyleBegin
		/// <summary>
		/// Identifies the <see cref="ArrowStyleBegin"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty ArrowStyleBeginProperty =
			DependencyProperty.Register(global::A.DK.B(15212), typeof(ArrowStyle), typeof(AnnotationBase),
				new PropertyMetadata(
                    ArrowStyle.None,
				new PropertyChangedCallback(OnArrowStyleBeginChanged)));

		internal static void OnArrowStyleBeginChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			AnnotationBase annotation = (AnnotationBase)d;

			ArrowStyle value = (ArrowStyle)e.NewValue;
			if (annotation.m_arrowStyleBegin == value)
				return;

			// Both arrow styles are read only when m_style is one of the styles that draw a lead
			// line; for the other styles they are stored without effect.
			annotation.m_arrowStyleBegin = value;
			annotation.FQB(0u);
		}
		#endregion
		#region DependencyProperty: ArrowStyleEnd
		/// <summary>
		/// Identifies the <see cref="ArrowStyleEnd"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty ArrowStyleEndProperty =
			DependencyProperty.Register(global::A.DK.B(15243), typeof(ArrowStyle), typeof(AnnotationBase),
				new PropertyMetadata(
                    ArrowStyle.Arrow,
				new PropertyChangedCallback(OnArrowStyleEndChanged)));

		internal static void OnArrowStyleEndChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			AnnotationBase annotation = (AnnotationBase)d;

			ArrowStyle value = (ArrowStyle)e.NewValue;
			if (annotation.m_arrowStyleEnd == value)
				return;

			annotation.m_arrowStyleEnd = value;
			annotation.FQB(0u);
		}
		#endregion
		#region DependencyProperty: ArrowEndAspectRatio
		/// <summary>
		/// Identifies the <see cref="ArrowEndAspectRatio"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty ArrowEndAspectRatioProperty =
			DependencyProperty.Register(global::A.DK.B(15270), typeof(float), typeof(AnnotationBase),
				new PropertyMetadata(
                    1f,
				new PropertyChangedCallback(OnArrowEndAspectRatioChanged),
				new CoerceValueCallback(CoerceArrowEndAspectRatio)), new ValidateValueCallback(ValidateArrowEndAspectRatio));

		internal static void OnArrowEndAspectRatioChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			AnnotationBase annotation = (AnnotationBase)d;

			float value = (float)e.NewValue;
			if (annotation.m_fArrowEndAspectRatio == value)
				return;

			annotation.m_fArrowEndAspectRatio = value;
			// The Y size factor is the square root of the ratio, so a ratio of 4 gives 2 and a
			// ratio of 0.25 gives 0.5. MakeRenderPerView passes it to the arrow builder and
			// recomputes it there when it reads 0.
			annotation.m_fArrowEndYSize = (float)Math.Sqrt(annotation.m_fArrowEndAspectRatio);
			annotation.FQB(0u);
		}

		#endregion
		#region DependencyProperty: RotateByMouse
		/// <summary>
		/// Identifies the <see cref="RotateByMouse"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty RotateByMouseProperty =
			DependencyProperty.Register(global::A.DK.B(15309), typeof(bool), typeof(AnnotationBase),
				new PropertyMetadata(
                    true,
				new PropertyChangedCallback(OnRotateByMouseChanged), new CoerceValueCallback(CoerceRotateByMouse)));

		internal static void OnRotateByMouseChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			AnnotationBase annotation = (AnnotationBase)d;

			bool value = (bool)e.NewValue;
			if (annotation.m_bAllowRotateByMouse == value)
				return;

			// CoerceRotateByMouse runs before this callback, so for an AnnotationXY in
			// AxisValuesBoundaries sizing the value that arrives here is false whatever was set.
			annotation.m_bAllowRotateByMouse = value;
			annotation.FQB(0u);
		}
		#endregion
		#region DependencyProperty: AnchorAdjustByMouse
		/// <summary>
		/// Identifies the <see cref="AnchorAdjustByMouse"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty AnchorAdjustByMouseProperty =
			DependencyProperty.Register(global::A.DK.B(15336), typeof(bool), typeof(AnnotationBase),
				new PropertyMetadata(
                    true,
				new PropertyChangedCallback(OnAnchorAdjustByMouseChanged)));

		internal static void OnAnchorAdjustByMouseChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			AnnotationBase annotation = (AnnotationBase)d;

			bool value = (bool)e.NewValue;
			if (annotation.m_bAllowAnchorAdjustByMouse == value)
				return;

			// MakeNibs builds each kind of nib only while its allow flag is true. The resize,
			// rotate and anchor flags also decide in LOB whether a click can select the
			// annotation.
			annotation.m_bAllowAnchorAdjustByMouse = value;
			annotation.FQB(0u);
		}
		#endregion
		#region DependencyProperty: ResizeByMouse
		/// <summary>
		/// Identifies the <see cref="ResizeByMouse"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty ResizeByMouseProperty =
			DependencyProperty.Register(global::A.DK.B(15375), typeof(bool), typeof(AnnotationBase),
				new PropertyMetadata(
                    true,
				new PropertyChangedCallback(OnResizeByMouseChanged)));

		internal static void OnResizeByMouseChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			AnnotationBase annotation = (AnnotationBase)d;

			bool value = (bool)e.NewValue;
			if (annotation.m_bAllowResizeByMouse == value)
				return;

			annotation.m_bAllowResizeByMouse = value;
			annotation.FQB(0u);
		}
		#endregion
		#region DependencyProperty: TargetMoveByMouse
		/// <summary>
		/// Identifies the <see cref="TargetMoveByMouse"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty TargetMoveByMouseProperty =
			DependencyProperty.Register(global::A.DK.B(15402), typeof(bool), typeof(AnnotationBase),
				new PropertyMetadata(
                    true,
				new PropertyChangedCallback(OnTargetMoveByMouseChanged)));

		internal static void OnTargetMoveByMouseChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			AnnotationBase annotation = (AnnotationBase)d;

			bool value = (bool)e.NewValue;
			if (annotation.m_bAllowTargetMoveByMouse == value)
				return;

			// Target move does not count toward click selection in LOB; this flag only controls
			// the cross-shaped target nib.
			annotation.m_bAllowTargetMoveByMouse = value;
			annotation.FQB(0u);
		}
		#endregion
		#region DependencyProperty: Fill
		/// <summary>
		/// Identifies the <see cref="Fill"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty FillProperty =
			DependencyProperty.Register(global::A.DK.B(449), typeof(Fill), typeof(AnnotationBase),
				new PropertyMetadata(
                    null,
				new PropertyChangedCallback(OnFillChanged)));

		internal static void OnFillChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			AnnotationBase annotation = (AnnotationBase)d;

			Fill value = (Fill)e.NewValue;
			if (annotation.m_fill == value)
				return;

			// OnFillChanged disposes the previous fill before storing the new one. The equality
			// check above keeps a fill from being disposed when the same object is assigned again.
			annotation.OnFillChanged(value);
			annotation.FQB(0u);
		}
		#endregion
		#region DependencyProperty: Shadow
		/// <summary>
		/// Identifies the <see cref="Shadow"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty ShadowProperty =
			DependencyProperty.Register(global::A.DK.B(458), typeof(Shadow), typeof(AnnotationBase),
				new PropertyMetadata(
                    null,
				new PropertyChangedCallback(OnShadowChanged)));

		internal static void OnShadowChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			AnnotationBase annotation = (AnnotationBase)d;

			Shadow value = (Shadow)e.NewValue;
			if (annotation.m_shadow == value)
				return;

			annotation.OnShadowChanged(value);
			annotation.FQB(0u);
		}
		#endregion
		#region DependencyProperty: BorderLineStyle
		/// <summary>
		/// Identifies the <see cref="BorderLineStyle"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty BorderLineStyleProperty =
			DependencyProperty.Register(global::A.DK.B(15437), typeof(LineStyle), typeof(AnnotationBase),
				new PropertyMetadata(
                    null,
				new PropertyChangedCallback(OnBorderLineStyleChanged)));

		internal static void OnBorderLineStyleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			AnnotationBase annotation = (AnnotationBase)d;

			LineStyle value = (LineStyle)e.NewValue;
			if (annotation.m_lineStyleBorder == value)
				return;

			annotation.OnBorderLineStyleChanged(value);
			annotation.FQB(0u);
		}
		#endregion
		#region DependencyProperty: BorderVisible
		/// <summary>
		/// Identifies the <see cref="BorderVisible"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty BorderVisibleProperty =
			DependencyProperty.Register(global::A.DK.B(15468), typeof(bool), typeof(AnnotationBase),
				new PropertyMetadata(
                    true,
				new PropertyChangedCallback(OnBorderVisibleChanged)));

		internal static void OnBorderVisibleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			AnnotationBase annotation = (AnnotationBase)d;

			bool value = (bool)e.NewValue;
			if (annotation.m_bBorderVisible == value)
				return;

			// MakeRectangle, MakeEllipse and MakeTriangle build a border and store the render
			// bound only while this is true. MakeRoundedRectangle builds its border points either
			// way, because its selection outline uses them.
			annotation.m_bBorderVisible = value;
			annotation.FQB(0u);
		}
		#endregion
		#region DependencyProperty: ArrowLineStyle
		/// <summary>
		/// Identifies the <see cref="ArrowLineStyle"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty ArrowLineStyleProperty =
			DependencyProperty.Register(global::A.DK.B(15495), typeof(LineStyle), typeof(AnnotationBase),
				new PropertyMetadata(
                    null,
				new PropertyChangedCallback(OnArrowLineStyleChanged)));

		internal static void OnArrowLineStyleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			AnnotationBase annotation = (AnnotationBase)d;

			LineStyle value = (LineStyle)e.NewValue;
			if (annotation.m_lineStyleArrow == value)
				return;

			annotation.OnArrowLineStyleChanged(value);
			annotation.FQB(0u);
		}
		#endregion
		#region DependencyProperty: Text
		/// <summary>
		/// Identifies the <see cref="Text"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty TextProperty =
			DependencyProperty.Register(global::A.DK.B(1084), typeof(string), typeof(AnnotationBase),
				new PropertyMetadata(
                    global::A.DK.B(14875),
				new PropertyChangedCallback(OnTextChanged)));

		internal static void OnTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			AnnotationBase annotation = (AnnotationBase)d;

			string value = (string)e.NewValue;
			if (annotation.m_strText == value)
				return;

			// OnTextChanged drops the cached rows and the measured size, so MeasureText splits and
			// measures the new text.
			annotation.OnTextChanged(value);
			annotation.FQB(0u);
		}
		#endregion
		#region DependencyProperty: AutoSizePadding
		/// <summary>
		/// Identifies the <see cref="AutoSizePadding"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty AutoSizePaddingProperty =
			DependencyProperty.Register(global::A.DK.B(15524), typeof(int), typeof(AnnotationBase),
				new PropertyMetadata(
                    12,
					new PropertyChangedCallback(AutoSizePaddingChanged), new CoerceValueCallback(CoerceAutoSizePadding)), new ValidateValueCallback(ValidateAutoSizePadding));

		/// <summary>
		/// ValidateAutoSizePadding rejects negative values before coercion, so the values seen here
		/// are 0 or more.
		/// </summary>
		internal static void AutoSizePaddingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			AnnotationBase annotation = (AnnotationBase)d;

			int value = (int)e.NewValue;
			if (annotation.m_iAutoSizePadding == value)
				return;

			annotation.m_iAutoSizePadding = value;
			annotation.FQB(0u);
		}
		#endregion
		#region DependencyProperty: RotateAngle
		/// <summary>
		/// Identifies the <see cref="RotateAngle"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty RotateAngleProperty =
			DependencyProperty.Register(global::A.DK.B(15555), typeof(double), typeof(AnnotationBase),
				new PropertyMetadata(
                    0.0,
					new PropertyChangedCallback(RotateAngleChanged), new CoerceValueCallback(CoerceRotateAngle)));

		internal static void RotateAngleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			AnnotationBase annotation = (AnnotationBase)d;

			double value = (double)e.NewValue;
			if (annotation.m_dAngle == value)
				return;

			// Stored in degrees. MakeRenderPerView negates it and converts it to radians for the
			// rotation matrix, and the nibs and text placement read the same value.
			annotation.m_dAngle = value;
			annotation.FQB(0u);
		}
		#endregion
		#region DependencyProperty: CornerRoundRadius
		/// <summary>
		/// Identifies the <see cref="CornerRoundRadius"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty CornerRoundRadiusProperty =
			DependencyProperty.Register(global::A.DK.B(15578), typeof(int), typeof(AnnotationBase),
				new PropertyMetadata(
                    10,
					new PropertyChangedCallback(CornerRoundRadiusChanged), new CoerceValueCallback(CoerceCornerRoundRadius)), new ValidateValueCallback(ValidateCornerRoundRadius));

		internal static void CornerRoundRadiusChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			AnnotationBase annotation = (AnnotationBase)d;

			int value = (int)e.NewValue;
			if (annotation.m_iCornerRoundRadius == value)
				return;

			// Validation keeps the radius at 1 or more. The shape builders still shrink it to half
			// the smaller box side: 10 on a 100 x 15 box becomes 7.5.
			annotation.m_iCornerRoundRadius = value;
			annotation.FQB(0u);
		}
		#endregion
		#region DependencyProperty: LayerGrouping
		/// <summary>
		/// Identifies the <see cref="LayerGrouping"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty LayerGroupingProperty =
			DependencyProperty.Register(global::A.DK.B(15613), typeof(bool), typeof(AnnotationBase),
				new PropertyMetadata(
                    false,
				new PropertyChangedCallback(LayerGroupingChanged)));

		internal static void LayerGroupingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			AnnotationBase annotation = (AnnotationBase)d;

			bool value = (bool)e.NewValue;
			if (annotation.m_bLayerGrouping == value)
				return;

			annotation.m_bLayerGrouping = value;
			annotation.FQB(0u);
		}
		#endregion
		#region DependencyProperty validation methods
		/// <summary>
		/// Rejects ratios below 1e-6, and NaN as well, because every comparison with NaN is false.
		/// WPF raises an exception when a value fails validation.
		/// </summary>
		internal static bool ValidateArrowEndAspectRatio(object value)
		{
			float valueF = (float)value;
			return 1e-6f <= valueF;
		}
		/// <summary>
		/// Accepts 0 and any positive padding.
		/// </summary>
		internal static bool ValidateAutoSizePadding(object value)
		{
			int valueI = (int)value;
			return 0 <= valueI;
		}
		/// <summary>
		/// A radius of 0 or less is refused, so the rounded shapes start from at least 1 before
		/// their own clamping.
		/// </summary>
		internal static bool ValidateCornerRoundRadius(object value)
		{
			int valueI = (int)value;
			return 1 <= valueI;
		}
		#endregion
		#region DependencyProperty coerce methods
		/// <summary>
		/// Clamps to the same floor that the validator enforces.
		/// </summary>
		internal static object CoerceArrowEndAspectRatio(DependencyObject d, object value)
		{
			float valueF = (float)value;
			if (valueF < 1e-6f)
				valueF = 1e-6f;

			return valueF;
		}

		/// <summary>
		/// An AnnotationXY sized by axis value boundaries cannot rotate by mouse, so the value
		/// becomes false for it; other annotations keep the requested value.
		/// </summary>
		internal static object CoerceRotateByMouse(DependencyObject d, object value)
		{
			AnnotationBase annotationBase = (AnnotationBase)d;
			bool valueB = (bool)value;
			if (annotationBase is AnnotationXY)
			{
				AnnotationXY annotation = (AnnotationXY)annotationBase;
				if (annotation.m_sizing == AnnotationXYSizing.AxisValuesBoundaries)
					return false;
			}

			return valueB;
		}

		/// <summary>
		/// Clamps negative padding to 0, matching the validator.
		/// </summary>
		internal static object CoerceAutoSizePadding(DependencyObject d, object value)
		{
			int valueI = (int)value;
			if (valueI < 0)
				valueI = 0;

			return valueI;
		}
		/// <summary>
		/// Same rule as CoerceRotateByMouse, applied to the angle: an axis-boundary sized
		/// AnnotationXY is held at 0 degrees.
		/// </summary>
		internal static object CoerceRotateAngle(DependencyObject d, object value)
		{
			AnnotationBase annotationBase = (AnnotationBase)d;
			double valueD = (double)value;
			if (annotationBase is AnnotationXY)
			{
				AnnotationXY annotation = (AnnotationXY)annotationBase;
				if (annotation.m_sizing == AnnotationXYSizing.AxisValuesBoundaries)
					return 0.0;
			}

			return valueD;
		}
		/// <summary>
		/// Clamps to 1, matching the validator.
		/// </summary>
		internal static object CoerceCornerRoundRadius(DependencyObject d, object value)
		{
			int valueI = (int)value;
			if (valueI < 1)
				valueI = 1;

			return valueI;
		}
		#endregion

		#region Properties
		[Description("Gets and sets annotation visible state. This is a dependency property.")]
		[DefaultValue(true)]
		public bool Visible
		{
			// Getters read the dependency property, not the m_ field. Code that writes a value
			// field directly must also call SetCurrentValue, as LOB does for Selected and
			// RotateAngle, or the getter keeps returning the old value.
			get { return (bool)this.GetValue(VisibleProperty); }
			set { this.SetValue(VisibleProperty, value); }
		}

		[Description("Gets and sets style of the main layout of annotation. This is a dependency property.")]
		[DefaultValue(AnnotationStyle.RectangleArrow)]
		public AnnotationStyle Style
		{
			get { return (AnnotationStyle)this.GetValue(StyleProperty); }
			set { this.SetValue(StyleProperty, value); }
		}

		[Description("Gets and sets nib style. Appearance of the mouse-interactive nibs. This is a dependency property.")]
		public AnnotationNibStyle NibStyle
		{
			get { return (AnnotationNibStyle)this.GetValue(NibStyleProperty); }
			set { this.SetValue(NibStyleProperty, value); }
		}

		[Description("Gets or sets location where the anchor point is placed, within the control. This is a dependency property.")]
		public PointFloatXY Anchor
		{
			// Anchor components are fractions of the box size. The render transform shifts by -X
			// times width and -Y times height, so (0, 0) is the top-left corner, (1, 1) the
			// bottom-right corner and (0.5, 0.5) the center. That point lands on the location,
			// where the lead line starts and about which the box rotates.
			get { return (PointFloatXY)this.GetValue(AnchorProperty); }
			set { this.SetValue(AnchorProperty, value); }
		}

		[Description("Gets or sets if annotation is in 'Selected' state, allowing resizing, rotating and anchor adjustment. This is a dependency property.")]
		[DefaultValue(false)]
		public bool Selected
		{
			// While O is true, MakeRenderPerView builds nibs and LOB runs its resize, rotate,
			// anchor and target handling.
			get { return (bool)this.GetValue(SelectedProperty); }
			set { this.SetValue(SelectedProperty, value); }
		}

		[Description("Gets or sets location as screen coordinates. This is a dependency property.")]
		public PointFloatXY LocationScreenCoords
		{
			get { return (PointFloatXY)this.GetValue(LocationScreenCoordsProperty); }
			set { this.SetValue(LocationScreenCoordsProperty, value); }
		}

		[Description("Gets or sets location coordinate system. This is a dependency property.")]
		[DefaultValue(CoordinateSystem.ScreenCoordinates)]
		public CoordinateSystem LocationCoordinateSystem
		{
			get { return (CoordinateSystem)this.GetValue(LocationCoordinateSystemProperty); }
			set { this.SetValue(LocationCoordinateSystemProperty, value); }
		}

		[Description("Gets or sets target coordinate system. This is a dependency property.")]
		[DefaultValue(AnnotationTargetCoordinates.AxisValues)]
		public AnnotationTargetCoordinates TargetCoordinateSystem
		{
			get { return (AnnotationTargetCoordinates)this.GetValue(TargetCoordinateSystemProperty); }
			set { this.SetValue(TargetCoordinateSystemProperty, value); }
		}

		[Description("Gets or sets screen coordinates. Target is the point that the arrow or callout tip points to. This is a dependency property.")]
		public PointFloatXY TargetScreenCoords
		{
			get { return (PointFloatXY)this.GetValue(TargetScreenCoordsProperty); }
			set { this.SetValue(TargetScreenCoordsProperty, value); }
		}

		[Description("Gets or sets location offset in pixels, relative to location. This is a dependency property.")]
		public PointFloatXY LocationRelativeOffset
		{
			get { return (PointFloatXY)this.GetValue(LocationRelativeOffsetProperty); }
			// In RelativeCoordinatesToTarget mode, body drags and anchor moves in LOB add the
			// mouse travel to the offset captured at the press.
			set { this.SetValue(LocationRelativeOffsetProperty, value); }
		}

		[Description("Gets or sets text style. Appearance of the text. This is a dependency property.")]
		public AnnotationTextStyle TextStyle
		{
			get { return (AnnotationTextStyle)this.GetValue(TextStyleProperty); }
			set { this.SetValue(TextStyleProperty, value); }
		}

		[Description("Gets or sets size as screen coordinates. This is a dependency property.")]
		public SizeFloatXY SizeScreenCoords
		{
			get { return (SizeFloatXY)this.GetValue(SizeScreenCoordsProperty); }
			set { this.SetValue(SizeScreenCoordsProperty, value); }
		}

		[DefaultValue(ArrowStyle.None)]
		[Description("Gets or sets lead arrow style, in the beginning of line. This is a dependency property.")]
		public ArrowStyle ArrowStyleBegin
		{
			get { return (ArrowStyle)this.GetValue(ArrowStyleBeginProperty); }
			set { this.SetValue(ArrowStyleBeginProperty, value); }
		}

		[DefaultValue(ArrowStyle.Arrow)]
		[Description("Gets or sets lead arrow style, in Target location. This is a dependency property.")]
		public ArrowStyle ArrowStyleEnd
		{
			get { return (ArrowStyle)this.GetValue(ArrowStyleEndProperty); }
			set { this.SetValue(ArrowStyleEndProperty, value); }
		}

		[Description("Gets or sets arrow end aspect ratio (width / height). This is a dependency property.")]
		[DefaultValue(1f)]
		public float ArrowEndAspectRatio
		{
			get { return (float)this.GetValue(ArrowEndAspectRatioProperty); }
			// Values below 1e-6 fail validation and are not stored.
			set { this.SetValue(ArrowEndAspectRatioProperty, value); }
		}

		[DefaultValue(true)]
		[Description("Gets or sets if rotation is allowed by mouse. This is a dependency property.")]
		public bool RotateByMouse
		{
			get { return (bool)this.GetValue(RotateByMouseProperty); }
			// Reads false for an AnnotationXY in axis-value-boundary sizing, because of coercion.
			set { this.SetValue(RotateByMouseProperty, value); }
		}

		[Description("Gets or sets if allows anchor move by mouse. Anchor is centerpoint of rotation and start point of arrow. This is a dependency property.")]
		[DefaultValue(true)]
		public bool AnchorAdjustByMouse
		{
			get { return (bool)this.GetValue(AnchorAdjustByMouseProperty); }
			set { this.SetValue(AnchorAdjustByMouseProperty, value); }
		}

		[Description("Gets or sets if allows resizing by mouse. This is a dependency property.")]
		[DefaultValue(true)]
		public bool ResizeByMouse
		{
			get { return (bool)this.GetValue(ResizeByMouseProperty); }
			set { this.SetValue(ResizeByMouseProperty, value); }
		}

		[Description("Gets or sets if allows target move by mouse. This is a dependency property.")]
		[DefaultValue(true)]
		public bool TargetMoveByMouse
		{
			get { return (bool)this.GetValue(TargetMoveByMouseProperty); }
			set { this.SetValue(TargetMoveByMouseProperty, value); }
		}

		[Description("Gets or sets fill. This is a dependency property.")]
		public Fill Fill
		{
			get { return (Fill)this.GetValue(FillProperty); }
			set { this.SetValue(FillProperty, value); }
		}

		[Description("Gets or sets shadow beneath the object. This is a dependency property.")]
		public Shadow Shadow
		{
			get { return (Shadow)this.GetValue(ShadowProperty); }
			set { this.SetValue(ShadowProperty, value); }
		}

		[Description("Gets or sets border line style. This is a dependency property.")]
		public LineStyle BorderLineStyle
		{
			get { return (LineStyle)this.GetValue(BorderLineStyleProperty); }
			set { this.SetValue(BorderLineStyleProperty, value); }
		}

		[DefaultValue(true)]
		[Description("Gets or sets if border is visible. This is a dependency property.")]
		public bool BorderVisible
		{
			get { return (bool)this.GetValue(BorderVisibleProperty); }
			set { this.SetValue(BorderVisibleProperty, value); }
		}

		[Description("Gets or sets arrow line style. This is a dependency property.")]
		public LineStyle ArrowLineStyle
		{
			get { return (LineStyle)this.GetValue(ArrowLineStyleProperty); }
			set { this.SetValue(ArrowLineStyleProperty, value); }
		}

		[DefaultValue("Annotation")]
		[Description("Gets or sets annotation text. This is a dependency property.")]
		public string Text
		{
			get { return (string)this.GetValue(TextProperty); }
			set { this.SetValue(TextProperty, value); }
		}

		[DefaultValue(12)]
		[Description("Gets or sets padding between text and borders when automatic size is used. This is a dependency property.")]
		public int AutoSizePadding
		{
			get { return (int)this.GetValue(AutoSizePaddingProperty); }
			// Padding below 0 fails validation.
			set { this.SetValue(AutoSizePaddingProperty, value); }
		}

		[DefaultValue(typeof(double), "0")]
		[Description("Gets or sets rotation angle, in degrees. The rotation is done around the element's center of rotation. This is a dependency property.")]
		public double RotateAngle
		{
			get { return (double)this.GetValue(RotateAngleProperty); }
			// During a rotate drag LOB reduces the angle with % 360, which keeps the sign, then
			// may apply a Shift snap that rounds up to the next 15-degree step before pushing the
			// value here.
			set { this.SetValue(RotateAngleProperty, value); }
		}

		[Description("Gets or sets corner rounding radius, in pixels. This is a dependency property.")]
		[DefaultValue(10)]
		public int CornerRoundRadius
		{
			get { return (int)this.GetValue(CornerRoundRadiusProperty); }
			set { this.SetValue(CornerRoundRadiusProperty, value); }
		}

		[Description("Gets or sets if text is rendered on layers. This is a dependency property.")]
		[DefaultValue(false)]
		public bool LayerGrouping
		{
			get { return (bool)this.GetValue(LayerGroupingProperty); }
			set { this.SetValue(LayerGroupingProperty, value); }
		}
		#endregion

		#region Events
		/// <summary>Location screen coordinates have changed.</summary>
		[Description("Location screen coordinates have changed.")]
		[field: NonSerialized]
		public event LocationScreenCoordinatesChangedByMouseHandler LocationScreenCoordinatesChangedByMouse;

		/// <summary>Location relative screen coordinates offset have changed.</summary>
		[Description("Location relative screen coordinates offset have changed.")]
		[field: NonSerialized]
		public event LocationRelativeOffsetChangedByMouseHandler LocationRelativeOffsetChangedByMouse;

		/// <summary>Annotation has been rotated by mouse</summary>
		[Description("Annotation has been rotated by mouse")]
		[field: NonSerialized]
		public event RotatedByMouseHandler RotatedByMouse;

		/// <summary>Anchor has been adjusted by mouse</summary>
		[Description("Anchor has been adjusted by mouse")]
		[field: NonSerialized]
		public event AnchorAdjustedByMouseHandler AnchorAdjustedByMouse;
		#endregion

		#region Construct
		/// <summary>Construct</summary>
		protected virtual void Construct()
		{
			// Runs from both constructors, so an override in a subclass runs before that
			// subclass's constructor body. Each Initialize helper assigns its field before calling
			// SetCurrentValue, so the property callbacks see an equal value and return early.
			InitializeSizeScreenCoords();
			InitializeLocationScreenCoords();
			InitializeAnchor();
			// Alpha 255 gives an opaque fill with a linear gradient from pale yellow to orange.
			InitializeFill(255);
			InitializeLineBorder();
			InitializeTextStyle();
			InitializeNibStyle();
			InitializeLineArrow();

			// A new annotation starts with a circle at the start of the line even though the
			// property metadata default is None; the SetCurrentValue calls at the end make
			// ArrowStyleBegin report it.
			m_arrowStyleBegin = ArrowStyle.Circle;
			m_arrowStyleEnd = ArrowStyle.Arrow;

			InitializeShadow();

			m_pnTextLocationMain = default(PointFloat);
			// The sub-view text location starts at float.MinValue, the value IsMouseOver uses to
			// skip the sub-view text test until a sub build has happened.
			m_pnTextLocationSub = new PointFloat(float.MinValue, float.MinValue);
			m_pnTextOriginMain = default(PointFloat);
			m_pnTextOriginSub = default(PointFloat);

			// The selection fill has no owner node, unlike the main fill, which is owned by this
			// annotation.
			m_fillSelection = new Fill(null);
			m_fillSelection.m_color = System.Drawing.Color.White;
			m_fillSelection.m_enumStyle = RectFillStyle.ColorOnly;
			m_fillSelection.m_enumGradientFillType = GradientFill.Solid;

			InitializeLocationRelativeOffset();
			InitializeTargetScreenCoord();

			// Four-entry arrays must exist before the first render, because LOB copies four
			// elements from the drawn arrays into the mouse-down arrays at the press.
			m_pnMainRenderBoxPointsDrawn = new PointFloat[4];
			m_pnSubRenderBoxPointsDrawn = new PointFloat[4];
			m_pnMouseDownRenderBoxMain = new PointFloat[4];
			m_pnMouseDownRenderBoxSub = new PointFloat[4];

			m_rdTextLayouts = new List<A.HH>();

			this.SetCurrentValue(ArrowStyleBeginProperty, m_arrowStyleBegin);
			this.SetCurrentValue(ArrowStyleEndProperty, m_arrowStyleEnd);
		}

		private void InitializeSizeScreenCoords()
		{
			// Default box size is 100 x 50 pixels.
			m_sizeScreenCoords = new SizeFloatXY(this, 100.0f, 50.0f);
			this.SetCurrentValue(SizeScreenCoordsProperty, m_sizeScreenCoords);
		}

		private void InitializeLocationScreenCoords()
		{
			// Default screen location is (150, 50).
			m_pnLocationScreenCoords = new PointFloatXY(this, 150.0f, 50.0f);
			this.SetCurrentValue(LocationScreenCoordsProperty, m_pnLocationScreenCoords);
		}

		private void InitializeAnchor()
		{
			// Default anchor is the box center.
			m_pnAnchor = new PointFloatXY(this, 0.5f, 0.5f);
			this.SetCurrentValue(AnchorProperty, m_pnAnchor);
		}

		private void InitializeFill(int iAlpha)
		{
			m_fill = new Fill(this);
			m_fill.m_color = System.Drawing.Color.FromArgb(iAlpha, 255, 255, 192);
			m_fill.m_colorGradient = System.Drawing.Color.FromArgb(iAlpha, 255, 128, 0);
			m_fill.m_enumGradientFillType = GradientFill.Linear;
			this.SetCurrentValue(FillProperty, m_fill);
		}

		private void InitializeLineBorder()
		{
			m_lineStyleBorder = new LineStyle(this);
			// The border is 2 pixels wide by default. StoreRenderBound widens the hit bound by
			// this width on each side.
			m_lineStyleBorder.m_color = DefaultColors.ZB;
			m_lineStyleBorder.m_fWidth = 2f;
			m_lineStyleBorder.m_enumAntiAliasing = LineAntialias.Normal;
			this.SetCurrentValue(BorderLineStyleProperty, m_lineStyleBorder);

			//Default line style for the selection outline
			InitializeLineSelectionMarker();
		}

		private void InitializeTextStyle()
		{
			m_textStyle = new AnnotationTextStyle(this);
			// Default text uses a 9-point generic sans-serif font with the text shadow switched
			// off; the font is tied to the style before it is pushed into the style's Font
			// property.
			m_textStyle.m_font = new WpfFont(System.Drawing.FontFamily.GenericSansSerif, 9.0, System.Drawing.FontStyle.Regular);
			m_textStyle.m_shadow.m_style = TextShadowStyle.Off;
			m_textStyle.m_font.SetSubNodeOwners(m_textStyle);
			m_textStyle.SetCurrentValue(AnnotationTextStyle.FontProperty, m_textStyle.m_font);
			this.SetCurrentValue(TextStyleProperty, m_textStyle);
		}

		private void InitializeNibStyle()
		{
			m_nibStyle = new AnnotationNibStyle(this);
			this.SetCurrentValue(NibStyleProperty, m_nibStyle);
		}

		private void InitializeLineArrow()
		{
			m_lineStyleArrow = new LineStyle(this);
			// The lead line is 3 pixels wide by default.
			m_lineStyleArrow.m_color = DefaultColors.AC;
			m_lineStyleArrow.m_fWidth = 3f;
			m_lineStyleArrow.m_enumAntiAliasing = LineAntialias.Normal;
			this.SetCurrentValue(ArrowLineStyleProperty, m_lineStyleArrow);
		}

		private void InitializeShadow()
		{
			m_shadow = new Shadow(this);
			// The shadow falls 3 pixels right and 3 pixels down. MakeRenderPerView adds these
			// offsets to every fill vertex.
			m_shadow.m_offset.m_iX = 3;
			m_shadow.m_offset.m_iY = 3;
			m_shadow.m_offset.WRB();
			this.SetCurrentValue(ShadowProperty, m_shadow);
		}

		private void InitializeLocationRelativeOffset()
		{
			m_pnLocationRelativeOffset = new PointFloatXY(this, 0.0f, -60f);
			this.SetCurrentValue(LocationRelativeOffsetProperty, m_pnLocationRelativeOffset);
		}

		private void InitializeTargetScreenCoord()
		{
			m_targetScreenCoord = new PointFloatXY(this, 0.0f, 0.0f);
			this.SetCurrentValue(TargetScreenCoordsProperty, m_targetScreenCoord);
		}

		private void InitializeLineSelectionMarker()
		{
			m_lineSelectionMarker = new LineStyle();
			m_lineSelectionMarker.m_color = System.Drawing.Color.White;
			m_lineSelectionMarker.m_fWidth = 1f;
		}

		#endregion
		#region Dependency property callbacks

		/// <summary>
		/// A non-null style is re-parented to this annotation; null is answered with a new default,
		/// so rendering code can read m_nibStyle without a null test. The other On...Changed
		/// methods below follow the same rule.
		/// </summary>
		private void OnNibStyleChanged(AnnotationNibStyle value)
		{
			m_nibStyle = value;
			if (m_nibStyle != null)
			{
				m_nibStyle.SetSubNodeOwners(this);
				return;
			}
			InitializeNibStyle();
		}

		private void OnAnchorChanged(PointFloatXY value)
		{
			m_pnAnchor = value;
			if (m_pnAnchor != null)
			{
				m_pnAnchor.SetSubNodeOwners(this);
				return;
			}
			InitializeAnchor();
		}

		private void OnLocationScreenCoordsChanged(PointFloatXY value)
		{
			m_pnLocationScreenCoords = value;
			if (m_pnLocationScreenCoords != null)
			{
				m_pnLocationScreenCoords.SetSubNodeOwners(this);
				return;
			}
			InitializeLocationScreenCoords();
		}

		private void OnTargetScreenCoordsChanged(PointFloatXY value)
		{
			m_targetScreenCoord = value;
			if (m_targetScreenCoord != null)
			{
				m_targetScreenCoord.SetSubNodeOwners(this);
				return;
			}
			InitializeTargetScreenCoord();
		}

		private void OnLocationRelativeOffsetChanged(PointFloatXY value)
		{
			m_pnLocationRelativeOffset = value;
			if (m_pnLocationRelativeOffset != null)
			{
				m_pnLocationRelativeOffset.SetSubNodeOwners(this);
				return;
			}
			InitializeLocationRelativeOffset();
		}

		private void OnTextStyleChanged(AnnotationTextStyle value)
		{
			m_textStyle = value;
			if (m_textStyle != null)
			{
				m_textStyle.SetSubNodeOwners(this);
				return;
			}
			InitializeTextStyle();
		}

		private void OnSizeScreenCoordsChanged(SizeFloatXY value)
		{
			m_sizeScreenCoords = value;
			if (m_sizeScreenCoords != null)
			{
				m_sizeScreenCoords.SetSubNodeOwners(this);
				return;
			}
			InitializeSizeScreenCoords();
		}

		private void OnFillChanged(Fill value)
		{
			// The old fill is disposed first, even when the new value is null; in that case a new
			// opaque default fill takes its place.
			if (m_fill != null)
				m_fill.Dispose();

			m_fill = value;
			if (m_fill != null)
			{
				m_fill.SetSubNodeOwners(this);
				return;
			}
			InitializeFill(255);
		}

		private void OnShadowChanged(Shadow value)
		{
			m_shadow = value;
			if (m_shadow != null)
			{
				m_shadow.SetSubNodeOwners(this);
				return;
			}
			InitializeShadow();
		}

		private void OnBorderLineStyleChanged(LineStyle value)
		{
			m_lineStyleBorder = value;
			if (m_lineStyleBorder != null)
			{
				m_lineStyleBorder.SetSubNodeOwners(this);
				return;
			}
			InitializeLineBorder();
		}

		private void OnArrowLineStyleChanged(LineStyle value)
		{
			m_lineStyleArrow = value;
			if (m_lineStyleArrow != null)
			{
				m_lineStyleArrow.SetSubNodeOwners(this);
				return;
			}
			InitializeLineArrow();
		}

		private void OnTextChanged(string value)
		{
			// Resetting the count matters for empty text: MeasureText re-splits only non-empty
			// text, so without this reset the old row count would remain.
			m_strText = value;

			//Force to measure text again
			m_sRowStrings = null;
			m_iRowCount = 0;
			m_rectTextMeasured = System.Drawing.RectangleF.Empty;
		}

		#endregion
		#region ChangeRenderOrder

		/// <summary>
		/// Used to define which is in front or behind in visual layering.
		/// </summary>
		/// <param name="action">See OrderChangeAction</param>
		public void ChangeOrder(OrderChangeAction action)
		{
			// Sends the action as its name string with flag 8192u through this class's
			// ChildPropertyChanged, which forwards it to the base with this annotation as relayer.
			ChildPropertyChanged(this, this, 8192u, action.ToString());
		}
		#endregion
		#region Dispose
		/// <summary></summary>
		~AnnotationBase()
		{
			// The finalizer runs on the finalizer thread, so Dispose called from here takes the
			// BeginInvoke branch for the text style.
			Dispose();
		}

		/// <summary>
		/// Dispose.
		/// </summary>
		public override void Dispose()
		{
			// Base disposal runs before the fills are released.
			base.Dispose();

			if (m_fill != null)
			{
				m_fill.Dispose();
				m_fill = null;
			}
			if (m_fillSelection != null)
			{
				m_fillSelection.Dispose();
				m_fillSelection = null;
			}
			// The text style is disposed on the thread that owns this object's Dispatcher. From
			// any other thread the work is queued with BeginInvoke and runs later, after Dispose
			// has returned.
			if (System.Threading.Thread.CurrentThread == this.Dispatcher.Thread)
			{
				if (m_textStyle != null)
				{
					m_textStyle.Dispose();
					m_textStyle = null;
				}
				if (m_fill != null)
				{
					m_fill.Dispose();
					m_fill = null;
				}
			}
			else
			{
				this.Dispatcher.BeginInvoke(new System.Windows.Forms.MethodInvoker(DisposeOnDispatcher), new object[0]);
			}
		}

		/// <summary>
		/// Queued counterpart of the dispatcher-thread branch in Dispose.
		/// </summary>
		private void DisposeOnDispatcher()
		{
			if (m_textStyle != null)
			{
				m_textStyle.Dispose();
				m_textStyle = null;
			}
			if (m_fill != null)
			{
				m_fill.Dispose();
				m_fill = null;
			}
		}
		#endregion

		#region Render speedup methods

		/// <summary>Clear render speedup values (call when value cache is invalid).</summary>
		/// <param name="iViewIndex">View index; 0 = main view, 1 = sub-view.</param>
		internal void ClearRenderValuesPerView(int iViewIndex)
		{
			// Any index other than 0 clears the Sub group, so callers pass 0 for the main view and
			// 1 for the sub-view.
			if (0 == iViewIndex)
			{
				m_rdXIMainBottom = null;
				m_rdXIMainShadow = null;
				m_rdXIMainArrowBegin = null;
				m_rdXIMainArrowEnd = null;
				m_rdXIMainArrowLine = null;
				m_rdXIMainBorder = null;
				m_rdXIMainOutline = null;
				m_rdXIMainNibsResize = null;
				m_rdXIMainNibRotate = null;
				m_rdXIMainNibAnchorAdjust = null;
				m_rdXIMainNibTargetMove = null;

				// After deserialization the NonSerialized flag array is null; here it is recreated
				// with both entries false.
				if (m_bNibUpdateRequired != null)
					m_bNibUpdateRequired[0] = true;
				else
					m_bNibUpdateRequired = new bool[2];
				return;
			}

			m_rdXISubBottom = null;
			m_rdXISubShadow = null;
			m_rdXISubArrowBegin = null;
			m_rdXISubArrowEnd = null;
			m_rdXISubArrowLine = null;
			m_rdXISubBorder = null;
			m_rdXISubOutline = null;
			m_rdXISubNibsResize = null;
			m_rdXISubNibRotate = null;
			m_rdXISubNibAnchorAdjust = null;
			m_rdXISubNibTargetMove = null;

			if (m_bNibUpdateRequired != null)
				m_bNibUpdateRequired[1] = true;
			else
				m_bNibUpdateRequired = new bool[2];
		}

		/// <summary>Clear render values of both views and force text measuring.</summary>
		internal virtual void ClearRenderValues()
		{
			// Drops both view groups and empties the measured text size, so the next MeasureText
			// call re-measures even single-row text.
			ClearRenderValuesPerView(0);
			ClearRenderValuesPerView(1);
			M = true;
			m_rectTextMeasured = System.Drawing.RectangleF.Empty;
		}

		/// <summary>Clear graphics render values.</summary>
		internal virtual void ClearGraphicsRenderValues()
		{
			// Unlike ClearRenderValuesPerView, this indexes the nib flag array directly, so the
			// array must not be null when this is called.
			m_rdBottomGraphics = null;
			m_rdShadowGraphics = null;
			m_rdArrowBeginGraphics = null;
			m_rdArrowEndGraphics = null;
			m_rdArrowLineGraphics = null;
			m_rdBorderGraphics = null;

			m_bNibUpdateRequired[0] = true;
			m_bNibUpdateRequired[1] = true;

			M = true;
		}

		#endregion
		#region Render methods

		/// <summary>Build render data of given view.</summary>
		/// <param name="dXValue">X value used for location.</param>
		/// <param name="dYValue">Y value used for location.</param>
		/// <param name="iViewIndex">View index; 0 = main view, 1 = sub-view.</param>
		internal void MakeRenderPerView(double dXValue, double dYValue, int iViewIndex)
		{
			// Old data of this view is dropped first, so when the renderer is missing the view is
			// left empty rather than stale.
			ClearRenderValuesPerView(iViewIndex);

			if (null == this.B || null == this.B.m_rd)
				return;

			// RectangleArrow, RoundedRectangleArrow, EllipseArrow, TriangleArrow and Arrow get a
			// lead line. Every style in the second list gets a body, which leaves Arrow as a line
			// without a box.
			bool bIsArrowTypeDefined = (m_style == AnnotationStyle.RectangleArrow)
				|| (m_style == AnnotationStyle.Arrow)
				|| (m_style == AnnotationStyle.RoundedRectangleArrow)
				|| (m_style == AnnotationStyle.EllipseArrow)
				|| (m_style == AnnotationStyle.TriangleArrow);
			bool bIsMainTypeDefined = (m_style == AnnotationStyle.Rectangle)
				|| (m_style == AnnotationStyle.RectangleArrow)
				|| (m_style == AnnotationStyle.Callout)
				|| (m_style == AnnotationStyle.RoundedCallout)
				|| (m_style == AnnotationStyle.RoundedRectangle)
				|| (m_style == AnnotationStyle.RoundedRectangleArrow)
				|| (m_style == AnnotationStyle.Ellipse)
				|| (m_style == AnnotationStyle.EllipseArrow)
				|| (m_style == AnnotationStyle.Triangle)
				|| (m_style == AnnotationStyle.TriangleArrow);

			// Target, location and size come through the virtual Calc methods from the values
			// passed in; subclasses supply the conversion.
			PointFloat pnTarget = CalcTargetLocation(dXValue, dYValue);
			PointFloat pnLocation = CalcLocation(dXValue, dYValue);
			SizeFloat sizMain = CalcSize(dXValue, dYValue);
			SizeFloat sizeUsed = sizMain;

			// The used anchor starts equal to the anchor and changes only in the callout widening
			// below.
			m_pnAnchorUsed.X = m_pnAnchor.m_fX;
			m_pnAnchorUsed.Y = m_pnAnchor.m_fY;

			//Make arrows
			A.XI rdArrowBegin = null;
			A.XI rdArrowEnd = null;
			A.XI rdArrowLine = null;
			if (bIsArrowTypeDefined)
			{
				// m_fArrowEndYSize is NonSerialized, so after deserialization it reads 0 instead
				// of its initial 1; it is rebuilt from the aspect ratio here.
				if (m_fArrowEndYSize == 0f)
					m_fArrowEndYSize = (float)Math.Sqrt(m_fArrowEndAspectRatio);

				// The line runs from the location to the target, so it begins at the point where
				// the anchor of the box lands.
				this.B.m_rd.CL(new PointFloat[] { pnLocation, pnTarget }, m_lineStyleArrow, m_arrowStyleBegin, m_arrowStyleEnd, m_fArrowEndYSize, out rdArrowBegin, out rdArrowEnd, out rdArrowLine);
			}

			// Corners in box space, with the top-left at the origin. The array built from them
			// below keeps the order top-left, top-right, bottom-left, bottom-right, which every
			// shape builder and MakeNibs index by.
			SharpDX.Vector2 vTopLeft = new SharpDX.Vector2(0f, 0f);
			SharpDX.Vector2 vTopRight = new SharpDX.Vector2(sizMain.Width, 0f);
			SharpDX.Vector2 vBottomLeft = new SharpDX.Vector2(0f, sizMain.Height);
			SharpDX.Vector2 vBottomRight = new SharpDX.Vector2(sizMain.Width, sizMain.Height);
			SharpDX.Vector2 vCenter = new SharpDX.Vector2((vTopLeft.X + vTopRight.X) / 2f, (vTopLeft.Y + vBottomLeft.Y) / 2f);

			//Anchor offset, rotation and location
			SharpDX.Matrix mAnchor = SharpDX.Matrix.Translation(-m_pnAnchor.m_fX * sizMain.Width, -m_pnAnchor.m_fY * sizMain.Height, 0f);
			SharpDX.Matrix mRotation = SharpDX.Matrix.Identity;
			// At 0 degrees the identity is kept; otherwise the angle is negated before RotationZ.
			if (m_dAngle != 0.0)
				mRotation = SharpDX.Matrix.RotationZ((float)(-MathRoutines.DegreesAsRadians(m_dAngle)));
			SharpDX.Matrix mLocation = SharpDX.Matrix.Translation(pnLocation.X, pnLocation.Y, 0f);
			// SharpDX multiplies row vectors, so the anchor shift applies first, then the rotation
			// about the anchor, then the move to the location. Example: size 100 x 50, anchor
			// (0.5, 0.5), angle 0, location (150, 50). Corner (0, 0) goes to (-50, -25) and then
			// to (100, 25), corner (100, 50) goes to (200, 75), and the center goes to (150, 50).
			SharpDX.Matrix mTransform = mAnchor * mRotation * mLocation;

			SharpDX.Vector2[] vCorners = new SharpDX.Vector2[] { vTopLeft, vTopRight, vBottomLeft, vBottomRight };
			// Transforms in place, overwriting the box-space corners.
			SharpDX.Vector2.TransformCoordinate(vCorners, ref mTransform, vCorners);
			PointFloat[] pnRenderBox = new PointFloat[4];
			for (int i = 0; i < 4; i++)
				pnRenderBox[i] = new PointFloat(vCorners[i].X, vCorners[i].Y);

			vCenter = SharpDX.Vector2.TransformCoordinate(vCenter, mTransform);
			PointFloat pnCenter = new PointFloat(vCenter.X, vCenter.Y);

			A.XI rdBottom = null;
			A.XI rdBorder = null;
			A.XI rdOutline = null;

			if (bIsMainTypeDefined)
			{
				// Rectangle, RectangleArrow and Callout share MakeRectangle, which adds a tip only
				// for Callout. Each other family shares one builder, and each builder may
				// overwrite m_rectRenderBound through StoreRenderBound.
				if ((m_style == AnnotationStyle.Rectangle) || (m_style == AnnotationStyle.RectangleArrow) || (m_style == AnnotationStyle.Callout))
					MakeRectangle(pnCenter, vCorners, pnTarget, out rdBottom, out rdBorder);
				else if ((m_style == AnnotationStyle.RoundedRectangle) || (m_style == AnnotationStyle.RoundedRectangleArrow) || (m_style == AnnotationStyle.RoundedCallout))
					MakeRoundedRectangle(mTransform, pnCenter, pnTarget, sizMain, out rdBottom, out rdBorder, out rdOutline);
				else if ((m_style == AnnotationStyle.Ellipse) || (m_style == AnnotationStyle.EllipseArrow))
					MakeEllipse(mTransform, pnCenter, vCorners, pnTarget, sizMain, out rdBottom, out rdBorder);
				else if ((m_style == AnnotationStyle.Triangle) || (m_style == AnnotationStyle.TriangleArrow))
					MakeTriangle(mTransform, pnCenter, vCorners, pnTarget, sizMain, out rdBottom, out rdBorder);

				// Only the callout styles widen the used size.
				if ((m_style == AnnotationStyle.RoundedCallout) || (m_style == AnnotationStyle.Callout))
				{
					//Compensate rendering box size (make wider) when callout tip is outside of the box.
					SharpDX.Vector2 vCalloutTipDir = new SharpDX.Vector2(pnTarget.X - vCenter.X, pnTarget.Y - vCenter.Y);
					SharpDX.Vector2 vHorizSideMiddle = new SharpDX.Vector2((vCorners[3].X + vCorners[1].X) / 2f, (vCorners[3].Y + vCorners[1].Y) / 2f);
					SharpDX.Vector2 vHorizSideDir = new SharpDX.Vector2(vHorizSideMiddle.X - vCenter.X, vHorizSideMiddle.Y - vCenter.Y);
					// vHorizSideMiddle is the midpoint of corners 1 and 3 (right edge) and
					// vVertSideMiddle the midpoint of corners 0 and 1 (top edge). Each
					// contribution is A.LF.F of the tip direction and one side direction, and only
					// values beyond plus or minus 1 widen the used size.
					float fHorizContrib = global::A.LF.F(vCalloutTipDir, vHorizSideDir);
					SharpDX.Vector2 vVertSideMiddle = new SharpDX.Vector2((vCorners[0].X + vCorners[1].X) / 2f, (vCorners[0].Y + vCorners[1].Y) / 2f);
					SharpDX.Vector2 vVertSideDir = new SharpDX.Vector2(vVertSideMiddle.X - vCenter.X, vVertSideMiddle.Y - vCenter.Y);
					float fVertContrib = global::A.LF.F(vCalloutTipDir, vVertSideDir);

					float fSizeItemContrib = sizMain.Width / 2f;
					if (fHorizContrib > 1f)
					{
						// The increase is (contribution - 1) times half the width, and the used
						// anchor is rescaled from the left edge. Example: width 100, contribution
						// 1.6, anchor X 0.5 gives used width 100 + 0.6 * 50 = 130 and used anchor
						// X 0.5 * 100 / 130, about 0.385.
						sizeUsed.Width = sizeUsed.Width + (fHorizContrib - 1f) * fSizeItemContrib;
						if (sizeUsed.Width != 0f)
							m_pnAnchorUsed.X = m_pnAnchor.m_fX * sizMain.Width / sizeUsed.Width;
					}
					else if (fHorizContrib < -1f)
					{
						float fHorizContribPos = fHorizContrib * -1f;
						// Mirror case, rescaled from the right edge: contribution -1.6 again gives
						// used width 130, and the used anchor X is 1 - 0.5 * 100 / 130, about
						// 0.615.
						sizeUsed.Width = sizeUsed.Width + (fHorizContribPos - 1f) * fSizeItemContrib;
						if (sizeUsed.Width != 0f)
							m_pnAnchorUsed.X = 1f - (1f - m_pnAnchor.m_fX) * sizMain.Width / sizeUsed.Width;
					}

					float fSizeItemContribVert = sizMain.Height / 2f;
					if (fVertContrib > 1f)
					{
						// A positive vertical contribution refers to the top edge, so the anchor
						// is rescaled from the bottom; the negative branch below rescales from the
						// top.
						sizeUsed.Height = sizeUsed.Height + (fVertContrib - 1f) * fSizeItemContribVert;
						if (sizeUsed.Height != 0f)
							m_pnAnchorUsed.Y = 1f - (1f - m_pnAnchor.m_fY) * sizMain.Height / sizeUsed.Height;
					}
					else if (fVertContrib < -1f)
					{
						float fVertContribPos = fVertContrib * -1f;
						sizeUsed.Height = sizeUsed.Height + (fVertContribPos - 1f) * fSizeItemContribVert;
						if (sizeUsed.Height != 0f)
							m_pnAnchorUsed.Y = m_pnAnchor.m_fY * sizMain.Height / sizeUsed.Height;
					}
				}
			}

			//Create shadow of the shape
			A.XI rdShadow = null;
			// With no body, as for the Arrow style, no shadow is made.
			if (rdBottom != null)
			{
				A.XI rdShadowShape = new A.XI();
				// The shadow copies the body's first field and whichever vertex array the builder
				// filled: C when A.LF.M was set, otherwise B. For the YI form, B and C carry the x
				// and y written by the builders, and both forms get the shadow offset added to
				// those fields.
				rdShadowShape.A = rdBottom.A;
				float fShadowOffsetX = m_shadow.m_offset.m_iX;
				float fShadowOffsetY = m_shadow.m_offset.m_iY;
				if (rdBottom.C != null)
				{
					int iCount = rdBottom.C.Length;
					A.YI[] pnPoints = rdBottom.C;
					A.YI[] pnPointsShadow = new A.YI[iCount];
					for (int i = 0; i < iCount; i++)
					{
						pnPointsShadow[i].B = pnPoints[i].B + fShadowOffsetX;
						pnPointsShadow[i].C = pnPoints[i].C + fShadowOffsetY;
						pnPointsShadow[i].F = pnPoints[i].F;
					}
					rdShadowShape.C = pnPointsShadow;
				}
				else if (rdBottom.B != null)
				{
					int iCount = rdBottom.B.Length;
					A.AJ[] pnPoints = rdBottom.B;
					A.AJ[] pnPointsShadow = new A.AJ[iCount];
					for (int i = 0; i < iCount; i++)
					{
						pnPointsShadow[i].B = pnPoints[i].B + fShadowOffsetX;
						pnPointsShadow[i].C = pnPoints[i].C + fShadowOffsetY;
						pnPointsShadow[i].H = pnPoints[i].H;
						pnPointsShadow[i].F = pnPoints[i].F;
						pnPointsShadow[i].G = pnPoints[i].G;
					}
					rdShadowShape.B = pnPointsShadow;
				}
				rdShadow = rdShadowShape;
			}

			//Text location
			PointFloat pnTextLocation;
			PointFloat pnTextOrigin;
			// Text placement uses the unwidened size and the plain anchor, not the used values.
			global::A.LF.C(sizMain, pnLocation, new PointFloat(m_pnAnchor.m_fX, m_pnAnchor.m_fY), m_textStyle.m_enumHorizAlign, m_textStyle.m_enumVertAlign, m_dAngle, m_iAutoSizePadding, out pnTextLocation, out pnTextOrigin);

			// Selection nibs
			A.XI[] rdNibsResize = null;
			A.XI rdNibRotate = null;
			A.XI rdNibAnchorAdjust = null;
			A.XI rdNibTargetMove = null;
			// Nibs exist only while O is set; otherwise this view's nib slots stay null from the
			// clear at the top.
			if (O)
				MakeNibs(vCorners, pnLocation, pnTarget, out rdNibsResize, out rdNibRotate, out rdNibAnchorAdjust, out rdNibTargetMove);

			// Index 0 writes the Main group; any other index writes the Sub group.
			if (iViewIndex == 0)
			{
				m_rdXIMainArrowBegin = rdArrowBegin;
				m_rdXIMainArrowEnd = rdArrowEnd;
				m_rdXIMainArrowLine = rdArrowLine;
				m_pnTargetMain = pnTarget;
				m_pnLocationMain = pnLocation;
				m_sizMain = sizMain;
				m_sizUsedMain = sizeUsed;
				m_pnMainRenderBoxPointsDrawn = pnRenderBox;
				m_pnRenderBoxCenter0 = pnCenter;
				m_rdXIMainBottom = rdBottom;
				m_rdXIMainBorder = rdBorder;
				m_rdXIMainOutline = rdOutline;
				// m_rectRenderBound holds what the last StoreRenderBound call stored. That is this
				// build's shape only when its border was visible or the shape was a rounded one
				// with a visible border.
				m_rectRenderBoundMain = m_rectRenderBound;
				m_rdXIMainShadow = rdShadow;
				m_pnTextLocationMain = pnTextLocation;
				m_pnTextOriginMain = pnTextOrigin;
				m_rdXIMainNibsResize = rdNibsResize;
				m_rdXIMainNibRotate = rdNibRotate;
				m_rdXIMainNibAnchorAdjust = rdNibAnchorAdjust;
				m_rdXIMainNibTargetMove = rdNibTargetMove;

				// Unrotated size centered on the transformed center: with center (150, 50) and
				// size 100 x 50 the result is (100, 25, 100, 50).
				m_rectBoxMain = new System.Drawing.RectangleF(vTopLeft.X, vTopLeft.Y, vTopRight.X - vTopLeft.X, vBottomLeft.Y - vTopLeft.Y);
				m_rectBoxMain.X += vCenter.X;
				m_rectBoxMain.Y += vCenter.Y;
				m_rectBoxMain.X -= m_rectBoxMain.Width / 2f;
				m_rectBoxMain.Y -= m_rectBoxMain.Height / 2f;
			}
			else
			{
				m_rdXISubArrowBegin = rdArrowBegin;
				m_rdXISubArrowEnd = rdArrowEnd;
				m_rdXISubArrowLine = rdArrowLine;
				m_pnTargetSub = pnTarget;
				m_pnLocationSub = pnLocation;
				m_sizSub = sizMain;
				m_sizUsedSub = sizeUsed;
				m_pnSubRenderBoxPointsDrawn = pnRenderBox;
				m_pnRenderBoxCenter1 = pnCenter;
				m_rdXISubBottom = rdBottom;
				m_rdXISubBorder = rdBorder;
				m_rdXISubOutline = rdOutline;
				m_rectRenderBoundSub = m_rectRenderBound;
				m_rdXISubShadow = rdShadow;
				m_pnTextLocationSub = pnTextLocation;
				m_pnTextOriginSub = pnTextOrigin;
				m_rdXISubNibsResize = rdNibsResize;
				m_rdXISubNibRotate = rdNibRotate;
				m_rdXISubNibAnchorAdjust = rdNibAnchorAdjust;
				m_rdXISubNibTargetMove = rdNibTargetMove;

				m_rectBoxSub = new System.Drawing.RectangleF(vCorners[0].X, vCorners[0].Y, vCorners[1].X - vCorners[0].X, vCorners[2].Y - vCorners[0].Y);
			}

			// Direct indexing means only 0 and 1 are valid view indexes.
			m_bNibUpdateRequired[iViewIndex] = false;
		}

		/// <summary>Measure text.</summary>
		internal void MeasureText()
		{
			// Measures with the per-view renderer rather than the graphics renderer.
			MeasureText(false);
		}

		/// <summary>Measure text rows, their widths and the total height.</summary>
		/// <param name="bUseGraphicsRenderer">True to measure with graphics renderer.</param>
		internal void MeasureText(bool bUseGraphicsRenderer)
		{
			// VLD() is called first when m_fontWinforms is null, and the font is read afterwards.
			if (m_textStyle.m_font.m_fontWinforms == null)
				m_textStyle.m_font.VLD();

			System.Drawing.Font fontActual = m_textStyle.m_font.m_fontWinforms;

			// Without the needed renderer the method returns before touching any cached value.
			if (null == this.B
				|| (bUseGraphicsRenderer && this.B.QAB == null)
				|| (!bUseGraphicsRenderer && null == this.B.m_rd))
				return;

			// Starts from the cached count, so null or empty text keeps whatever count is stored,
			// which is 0 after OnTextChanged.
			int iRowCount = m_iRowCount;

			//Transform text into rows
			if ((null != m_strText) && (0 < m_strText.Length))
			{
				// Splits on Environment.NewLine and three further separators.
				// StringSplitOptions.None keeps empty rows, so blank lines still count toward the
				// height.
				m_sRowStrings = m_strText.Split(new string[] { Environment.NewLine, global::A.DK.B(14861), global::A.DK.B(14866), global::A.DK.B(14869) }, StringSplitOptions.None);
				m_iRowCount = iRowCount = m_sRowStrings.Length;
			}

			//Determine overall height of row.
			if (bUseGraphicsRenderer)
				m_fRowHeight = this.B.QAB.WB(global::A.DK.B(14872), fontActual).Height;
			else
				m_fRowHeight = this.B.TV(global::A.DK.B(14872), fontActual).Height;

			// Row height comes from measuring one fixed sample string, so every row gets the same
			// height. A single row first takes the cached width, and the block below replaces it
			// when the cache is empty.
			if (1 == iRowCount)
				m_fRowWidths = new float[] { m_rectTextMeasured.Width };

			// Multi-row text is measured on every call; a single row is measured only when the
			// cached rectangle has no positive width or height.
			if ((1 < iRowCount)
				|| (m_rectTextMeasured.Height <= 0.0f)
				|| (m_rectTextMeasured.Width <= 0.0f))
			{
				if ((null != m_strText) && (0 < m_strText.Length))
				{
					// Reset before the loop so the width becomes the widest row of this text only.
					m_rectTextMeasured = new System.Drawing.RectangleF();
					m_fRowWidths = new float[iRowCount];
					for (int i = 0; i < iRowCount; i++)
					{
						string strRow = m_sRowStrings[i];
						// Empty rows get width 0 and are not measured.
						if (string.IsNullOrEmpty(strRow))
						{
							m_fRowWidths[i] = 0f;
							continue;
						}

						System.Drawing.RectangleF rectRow;
						if (bUseGraphicsRenderer)
							rectRow = this.B.QAB.WB(m_sRowStrings[i], fontActual);
						else
							rectRow = (System.Drawing.RectangleF)this.B.TV(m_sRowStrings[i], fontActual);

						m_fRowWidths[i] = rectRow.Width;

						//Store row measurements for auto sizing.
						m_rectTextMeasured.Width = Math.Max(m_rectTextMeasured.Width, rectRow.Width);
					}
				}
			}

			// Height is rows times row height: three rows at 15 pixels give 45. This runs on every
			// call that passes the renderer check, even when the widths were reused.
			m_rectTextMeasured.Height = m_fRowHeight * iRowCount;
		}

		/// <summary>Make rectangle or callout shape.</summary>
		internal void MakeRectangle(PointFloat pnCenter, SharpDX.Vector2[] vCorners, PointFloat pnTip, out A.XI rdBottom, out A.XI rdBorder)
		{
			// Builds the filled body from two triangles over the corners, plus a tip triangle for
			// Callout, and a closed border polyline when the border is visible.
			rdBottom = null;
			rdBorder = null;
			PointFloat pnLoc0 = new PointFloat();
			PointFloat pnLoc1 = new PointFloat();
			bool bTop = false, bBottom = false, bLeft = false, bRight = false;
			bool bIntersected = false;

			//Find the side that the callout tip line crosses
			if (m_style == AnnotationStyle.Callout)
			{
				// Edges are tried in the order top (corners 0-1), bottom (2-3), left (0-2), right
				// (1-3). The first one for which ChartTools.J returns true with the center and the
				// tip is kept, and the bIntersected guards skip the rest.
				if (!bIntersected)
				{
					PointFloat[] pnBoxLine = new PointFloat[] { new PointFloat(vCorners[0].X, vCorners[0].Y), new PointFloat(vCorners[1].X, vCorners[1].Y) };
					if (ChartTools.J(pnCenter, pnTip, pnBoxLine))
					{
						pnLoc0 = pnBoxLine[0];
						pnLoc1 = pnBoxLine[1];
						bIntersected = true;
						bTop = true;
					}
				}
				if (!bIntersected)
				{
					PointFloat[] pnBoxLine = new PointFloat[] { new PointFloat(vCorners[2].X, vCorners[2].Y), new PointFloat(vCorners[3].X, vCorners[3].Y) };
					if (ChartTools.J(pnCenter, pnTip, pnBoxLine))
					{
						pnLoc0 = pnBoxLine[0];
						pnLoc1 = pnBoxLine[1];
						bIntersected = true;
						bBottom = true;
					}
				}
				if (!bIntersected)
				{
					PointFloat[] pnBoxLine = new PointFloat[] { new PointFloat(vCorners[0].X, vCorners[0].Y), new PointFloat(vCorners[2].X, vCorners[2].Y) };
					if (ChartTools.J(pnCenter, pnTip, pnBoxLine))
					{
						pnLoc0 = pnBoxLine[0];
						pnLoc1 = pnBoxLine[1];
						bIntersected = true;
						bLeft = true;
					}
				}
				if (!bIntersected)
				{
					PointFloat[] pnBoxLine = new PointFloat[] { new PointFloat(vCorners[1].X, vCorners[1].Y), new PointFloat(vCorners[3].X, vCorners[3].Y) };
					if (ChartTools.J(pnCenter, pnTip, pnBoxLine))
					{
						pnLoc0 = pnBoxLine[0];
						pnLoc1 = pnBoxLine[1];
						bIntersected = true;
						bRight = true;
					}
				}

				// The tip base is half of the crossed edge. The 0.25 and 0.75 points are compared
				// by squared distance to the tip: if the 0.25 point is nearer, the base runs from
				// 0.25 to 0.5, otherwise from 0.5 to 0.75.
				if (bBottom || bLeft || bTop || bRight)
				{
					PointFloat pnLocA = ChartTools.SolvePointBetweenPoints(pnLoc0, pnLoc1, 0.25f);
					PointFloat pnLocB = ChartTools.SolvePointBetweenPoints(pnLoc0, pnLoc1, 0.5f);
					PointFloat pnLocC = ChartTools.SolvePointBetweenPoints(pnLoc0, pnLoc1, 0.75f);
					float fADistanceToTip = (pnTip.X - pnLocA.X) * (pnTip.X - pnLocA.X) + (pnTip.Y - pnLocA.Y) * (pnTip.Y - pnLocA.Y);
					float fCDistanceToTip = (pnTip.X - pnLocC.X) * (pnTip.X - pnLocC.X) + (pnTip.Y - pnLocC.Y) * (pnTip.Y - pnLocC.Y);
					if (fADistanceToTip < fCDistanceToTip)
					{
						pnLoc0 = pnLocA;
						pnLoc1 = pnLocB;
					}
					else
					{
						pnLoc0 = pnLocB;
						pnLoc1 = pnLocC;
					}
				}
			}

			A.XI rdAnnotateBottom = new A.XI();
			rdAnnotateBottom.A = global::A.DI.G;

			// Six vertices for the two box triangles, plus three when a callout tip was found.
			int iItemCount = 6;
			if (m_style == AnnotationStyle.Callout)
			{
				if (bIntersected)
					iItemCount += 3;
			}

			A.YI[] pPointsBottom = new A.YI[iItemCount];
			int iPointCount = 0;
			// Every vertex carries the stencil color.
			for (int i = 0; i < iItemCount; i++)
				pPointsBottom[i].F = m_ciStencilColor;

			// Triangles (0, 3, 2) and (0, 1, 3) cover the box and wind the same way.
			pPointsBottom[iPointCount].B = vCorners[0].X; pPointsBottom[iPointCount++].C = vCorners[0].Y;
			pPointsBottom[iPointCount].B = vCorners[3].X; pPointsBottom[iPointCount++].C = vCorners[3].Y;
			pPointsBottom[iPointCount].B = vCorners[2].X; pPointsBottom[iPointCount++].C = vCorners[2].Y;
			pPointsBottom[iPointCount].B = vCorners[0].X; pPointsBottom[iPointCount++].C = vCorners[0].Y;
			pPointsBottom[iPointCount].B = vCorners[1].X; pPointsBottom[iPointCount++].C = vCorners[1].Y;
			pPointsBottom[iPointCount].B = vCorners[3].X; pPointsBottom[iPointCount++].C = vCorners[3].Y;
			// The tip vertex order depends on the edge, so that with the tip outside that edge the
			// tip triangle winds like the box triangles: bottom and left put the tip last, top and
			// right put it in the middle.
			if (bBottom || bLeft)
			{
				pPointsBottom[iPointCount].B = pnLoc0.X; pPointsBottom[iPointCount++].C = pnLoc0.Y;
				pPointsBottom[iPointCount].B = pnLoc1.X; pPointsBottom[iPointCount++].C = pnLoc1.Y;
				pPointsBottom[iPointCount].B = pnTip.X; pPointsBottom[iPointCount++].C = pnTip.Y;
			}
			else if (bTop || bRight)
			{
				pPointsBottom[iPointCount].B = pnLoc0.X; pPointsBottom[iPointCount++].C = pnLoc0.Y;
				pPointsBottom[iPointCount].B = pnTip.X; pPointsBottom[iPointCount++].C = pnTip.Y;
				pPointsBottom[iPointCount].B = pnLoc1.X; pPointsBottom[iPointCount++].C = pnLoc1.Y;
			}

			rdAnnotateBottom.C = null;
			rdAnnotateBottom.B = null;
			// A.LF.M chooses the vertex form. Either the YI array goes into C, or A.LF.H's result
			// goes into B; the other field stays null, and the shadow code in MakeRenderPerView
			// relies on that.
			if (global::A.LF.M)
				rdAnnotateBottom.C = pPointsBottom;
			else
				rdAnnotateBottom.B = global::A.LF.H(pPointsBottom);

			rdBottom = rdAnnotateBottom;

			if (m_bBorderVisible)
			{
				// Five points close the rectangle (corners 0, 1, 3, 2, 0), plus three for the tip
				// detour.
				int iItemCount2 = 5;
				if (m_style == AnnotationStyle.Callout)
				{
					if (bIntersected)
						iItemCount2 += 3;
				}

				PointFloat[] pPointsBorder = new PointFloat[iItemCount2];
				int iBorderPointCount = 0;
				pPointsBorder[iBorderPointCount++] = new PointFloat(vCorners[0].X, vCorners[0].Y);
				// The walk goes clockwise on screen along the top, right, bottom and left edges.
				// Bottom and left are walked opposite to the direction their loc0/loc1 were taken
				// in, so their tips are inserted as loc1, tip, loc0.
				if (bTop)
				{
					pPointsBorder[iBorderPointCount++] = pnLoc0;
					pPointsBorder[iBorderPointCount++] = pnTip;
					pPointsBorder[iBorderPointCount++] = pnLoc1;
				}
				pPointsBorder[iBorderPointCount++] = new PointFloat(vCorners[1].X, vCorners[1].Y);
				if (bRight)
				{
					pPointsBorder[iBorderPointCount++] = pnLoc0;
					pPointsBorder[iBorderPointCount++] = pnTip;
					pPointsBorder[iBorderPointCount++] = pnLoc1;
				}
				pPointsBorder[iBorderPointCount++] = new PointFloat(vCorners[3].X, vCorners[3].Y);
				if (bBottom)
				{
					pPointsBorder[iBorderPointCount++] = pnLoc1;
					pPointsBorder[iBorderPointCount++] = pnTip;
					pPointsBorder[iBorderPointCount++] = pnLoc0;
				}
				pPointsBorder[iBorderPointCount++] = new PointFloat(vCorners[2].X, vCorners[2].Y);
				if (bLeft)
				{
					pPointsBorder[iBorderPointCount++] = pnLoc1;
					pPointsBorder[iBorderPointCount++] = pnTip;
					pPointsBorder[iBorderPointCount++] = pnLoc0;
				}
				pPointsBorder[iBorderPointCount++] = new PointFloat(vCorners[0].X, vCorners[0].Y);

				// The bound is taken from the border points and widened by the border width.
				rdBorder = this.B.m_rd.ZG(pPointsBorder, false, m_lineStyleBorder, true, false);

				//Store bounding box for determining mouse over
				StoreRenderBound(pPointsBorder);
			}
		}

		/// <summary>Make ellipse shape.</summary>
		internal void MakeEllipse(SharpDX.Matrix mTransform, PointFloat pnCenter, SharpDX.Vector2[] vCorners, PointFloat pnTip, SizeFloat size, out A.XI rdBottom, out A.XI rdBorder)
		{
			rdBottom = null;
			rdBorder = null;

			// Segment count grows with the square root of the larger side: 4 + 2 * floor(sqrt(2 *
			// max)). A 100 x 50 box gives sqrt(200), about 14.1, so 4 + 28 = 32 segments.
			double dMaxSize = size.Width;
			if (size.Height > dMaxSize)
				dMaxSize = size.Height;

			int iSegments = 4 + 2 * (int)Math.Sqrt(2.0 * dMaxSize);
			// Points start on a circle of radius 0.5, so scaling by the box size turns it into an
			// ellipse that exactly fills the box.
			SharpDX.Vector2 vRadius = new SharpDX.Vector2(0.5f, 0f);
			SharpDX.Matrix mRotation = SharpDX.Matrix.Identity;
			SharpDX.Vector2[] vCircle = new SharpDX.Vector2[iSegments];
			for (int i = 0; i < iSegments; i++)
			{
				// Point i is rotated by i * 2π / segments: the first point uses the identity, and
				// each pass prepares the rotation for the next point.
				vCircle[i] = SharpDX.Vector2.TransformCoordinate(vRadius, mRotation);
				mRotation = SharpDX.Matrix.RotationZ((i + 1) * 2f * 3.1415927f / iSegments);
			}

			SharpDX.Matrix mScale = SharpDX.Matrix.Scaling(size.Width, size.Height, 1f);
			SharpDX.Matrix mCenter = SharpDX.Matrix.Translation(size.Width / 2f, size.Height / 2f, 0f);
			// Scales to the box, moves the center to (width / 2, height / 2) in box space, then
			// applies the annotation transform.
			SharpDX.Matrix mEllipse = mScale * mCenter * mTransform;
			SharpDX.Vector2.TransformCoordinate(vCircle, ref mEllipse, vCircle);

			//Triangle fan to center
			int iItemCount = iSegments * 3;
			A.YI[] pPointsBottom = new A.YI[iItemCount];
			for (int i = 0; i < iItemCount; i++)
				pPointsBottom[i].F = m_ciStencilColor;

			int iPointCount = 0;
			for (int i = 0; i < iSegments; i++)
			{
				int iNext = (i >= iSegments - 1) ? 0 : i + 1;
				pPointsBottom[iPointCount].B = vCircle[i].X; pPointsBottom[iPointCount++].C = vCircle[i].Y;
				pPointsBottom[iPointCount].B = vCircle[iNext].X; pPointsBottom[iPointCount++].C = vCircle[iNext].Y;
				pPointsBottom[iPointCount].B = pnCenter.X; pPointsBottom[iPointCount++].C = pnCenter.Y;
			}

			A.XI rdAnnotateBottom = new A.XI();
			rdAnnotateBottom.A = global::A.DI.G;
			if (iPointCount != iItemCount)
				Array.Resize(ref pPointsBottom, iPointCount);

			rdAnnotateBottom.C = null;
			rdAnnotateBottom.B = null;
			if (global::A.LF.M)
				rdAnnotateBottom.C = pPointsBottom;
			else
				rdAnnotateBottom.B = global::A.LF.H(pPointsBottom);

			rdBottom = rdAnnotateBottom;

			if (m_bBorderVisible)
			{
				// The border is the rim plus a copy of the first point to close it.
				PointFloat[] pPointsBorder = new PointFloat[iSegments + 1];
				int iBorderPointCount = 0;
				for (int i = 0; i < iSegments; i++)
					pPointsBorder[iBorderPointCount++] = new PointFloat(vCircle[i].X, vCircle[i].Y);
				pPointsBorder[iBorderPointCount++] = new PointFloat(vCircle[0].X, vCircle[0].Y);

				rdBorder = this.B.m_rd.ZG(pPointsBorder, false, m_lineStyleBorder, true, false);
				StoreRenderBound(pPointsBorder);
			}
		}

		/// <summary>Make triangle shape.</summary>
		internal void MakeTriangle(SharpDX.Matrix mTransform, PointFloat pnCenter, SharpDX.Vector2[] vCorners, PointFloat pnTip, SizeFloat size, out A.XI rdBottom, out A.XI rdBorder)
		{
			rdBottom = null;
			rdBorder = null;

			// Triangle from the top-left and top-right corners to the middle of the bottom edge;
			// its apex points down in box space and turns with the annotation.
			PointFloat[] pnTriangle = new PointFloat[3];
			pnTriangle[0] = new PointFloat(vCorners[0].X, vCorners[0].Y);
			pnTriangle[1] = new PointFloat(vCorners[1].X, vCorners[1].Y);
			pnTriangle[2] = new PointFloat((vCorners[2].X + vCorners[3].X) / 2f, (vCorners[2].Y + vCorners[3].Y) / 2f);

			int iItemCount = 3;
			A.YI[] pPointsBottom = new A.YI[iItemCount];
			for (int i = 0; i < iItemCount; i++)
				pPointsBottom[i].F = m_ciStencilColor;
			for (int i = 0; i < 3; i++)
			{
				pPointsBottom[i].B = pnTriangle[i].X;
				pPointsBottom[i].C = pnTriangle[i].Y;
			}

			A.XI rdAnnotateBottom = new A.XI();
			rdAnnotateBottom.A = global::A.DI.G;
			rdAnnotateBottom.C = null;
			rdAnnotateBottom.B = null;
			if (global::A.LF.M)
				rdAnnotateBottom.C = pPointsBottom;
			else
				rdAnnotateBottom.B = global::A.LF.H(pPointsBottom);

			rdBottom = rdAnnotateBottom;

			if (m_bBorderVisible)
			{
				// Four points close the outline.
				PointFloat[] pPointsBorder = new PointFloat[4];
				int iBorderPointCount = 0;
				for (int i = 0; i < 3; i++)
					pPointsBorder[iBorderPointCount++] = pnTriangle[i];
				pPointsBorder[iBorderPointCount++] = pnTriangle[0];

				rdBorder = this.B.m_rd.ZG(pPointsBorder, false, m_lineStyleBorder, true, false);
				StoreRenderBound(pPointsBorder);
			}
		}

		/// <summary>Make rounded rectangle or rounded callout shape.</summary>
		internal void MakeRoundedRectangle(SharpDX.Matrix mTransform, PointFloat pnCenter, PointFloat pnTip, SizeFloat size, out A.XI rdBottom, out A.XI rdBorder, out A.XI rdOutline)
		{
			rdBottom = null;
			rdBorder = null;
			rdOutline = null;

			// The radius is clamped to half the width and then to half the height: 10 on a 100 x
			// 15 box becomes 7.5.
			float fRadius = m_iCornerRoundRadius;
			if (size.Width < 2f * fRadius)
				fRadius = size.Width / 2f;
			if (size.Height < 2f * fRadius)
				fRadius = size.Height / 2f;

			// Segments for the whole circle are 4 + 2 * floor(sqrt(2r)), raised to the next
			// multiple of 4, and a count that is already a multiple still gains 4. Radius 10:
			// sqrt(20), about 4.47, gives 12, raised to 16. Radius 7.5: sqrt(15), about 3.87,
			// gives 10, raised to 12. Radii of 4 or less use 8.
			int iSegments = 4 + 2 * (int)Math.Sqrt(2.0 * fRadius);
			iSegments = iSegments + 4 - iSegments % 4;
			if (fRadius <= 4f)
				iSegments = 8;
			// Each corner arc spans one quarter: at radius 10 that is 4 segments and 5 points.
			int iQuarter = iSegments / 4;

			//Circle points: first quarter by rotation, the rest by mirroring
			SharpDX.Vector2 vRadius = new SharpDX.Vector2(fRadius, 0f);
			// Room for segments + 4 entries; the mirroring below writes up to index 4 * iQuarter,
			// which equals the segment count.
			SharpDX.Vector2[] vCircle = new SharpDX.Vector2[iSegments + 4];
			int iIndex = 0;
			// Point 0 is (r, 0). With SharpDX's rotation and y growing downward, the first quarter
			// runs toward (0, r).
			vCircle[0] = new SharpDX.Vector2(fRadius, 0f);
			for (int i = 1; i < iQuarter; i++)
			{
				SharpDX.Matrix mRotation = SharpDX.Matrix.RotationZ(i * 2f * 3.1415927f / iSegments);
				iIndex++;
				vCircle[iIndex] = SharpDX.Vector2.TransformCoordinate(vRadius, mRotation);
			}
			iIndex++;
			// The end of the first quarter is set exactly to (0, r) rather than rotated.
			vCircle[iIndex] = new SharpDX.Vector2(0f, fRadius);
			iIndex++;
			int iArcPointCount = iQuarter + 1;
			for (int i = 1; i <= iQuarter; i++)
			{
				// The other three quarters mirror the first: across the vertical axis in reverse
				// order, through the center, and across the horizontal axis in reverse order. This
				// fills indexes iQuarter + 1 through 4 * iQuarter, and the last one is (r, -0),
				// the start point again.
				vCircle[iIndex] = new SharpDX.Vector2(-vCircle[iQuarter - i].X, vCircle[iQuarter - i].Y);
				vCircle[iIndex + iQuarter] = new SharpDX.Vector2(-vCircle[i].X, -vCircle[i].Y);
				vCircle[iIndex + iQuarter * 2] = new SharpDX.Vector2(vCircle[iQuarter - i].X, -vCircle[iQuarter - i].Y);
				iIndex++;
			}

			// Arc names follow screen space with y down. Points 0 to iQuarter run from right to
			// bottom, hence bottom-right, and the following quarters give bottom-left, top-left
			// and top-right.
			SharpDX.Vector2[] vArcBottomRight = new SharpDX.Vector2[iArcPointCount];
			Array.Copy(vCircle, 0, vArcBottomRight, 0, iArcPointCount);
			SharpDX.Vector2[] vArcBottomLeft = new SharpDX.Vector2[iArcPointCount];
			Array.Copy(vCircle, iQuarter, vArcBottomLeft, 0, iArcPointCount);
			SharpDX.Vector2[] vArcTopLeft = new SharpDX.Vector2[iArcPointCount];
			Array.Copy(vCircle, 2 * iQuarter, vArcTopLeft, 0, iArcPointCount);
			SharpDX.Vector2[] vArcTopRight = new SharpDX.Vector2[iArcPointCount];
			// The top-right arc copies iQuarter points and ends on point 0 to close the circle.
			Array.Copy(vCircle, 3 * iQuarter, vArcTopRight, 0, iArcPointCount - 1);
			vArcTopRight[iQuarter] = vCircle[0];

			// The translation is truncated toward zero before the arcs are placed, so 150.7
			// becomes 150. mTransform is a struct passed by value, so the caller's matrix keeps
			// its fractions.
			mTransform.TranslationVector = new SharpDX.Vector3((int)mTransform.TranslationVector.X, (int)mTransform.TranslationVector.Y, mTransform.TranslationVector.Z);

			// Each arc moves to its corner's circle center in box space, at (r, r), (r, h - r), (w
			// - r, h - r) and (w - r, r), and is then transformed.
			SharpDX.Matrix mCorner = SharpDX.Matrix.Translation(fRadius, fRadius, 0f) * mTransform;
			SharpDX.Vector2.TransformCoordinate(vArcTopLeft, ref mCorner, vArcTopLeft);
			mCorner = SharpDX.Matrix.Translation(fRadius, size.Height - fRadius, 0f) * mTransform;
			SharpDX.Vector2.TransformCoordinate(vArcBottomLeft, ref mCorner, vArcBottomLeft);
			mCorner = SharpDX.Matrix.Translation(size.Width - fRadius, size.Height - fRadius, 0f) * mTransform;
			SharpDX.Vector2.TransformCoordinate(vArcBottomRight, ref mCorner, vArcBottomRight);
			mCorner = SharpDX.Matrix.Translation(size.Width - fRadius, fRadius, 0f) * mTransform;
			SharpDX.Vector2.TransformCoordinate(vArcTopRight, ref mCorner, vArcTopRight);

			// Edge ends are taken from arc ends. In box space vLeftTop is (0, r), vLeftBottom is
			// (0, h - r), vRightTop is (w, r) and vRightBottom is (w, h - r).
			SharpDX.Vector2 vLeftTop = vArcTopLeft[0];
			SharpDX.Vector2 vLeftBottom = vArcBottomLeft[iQuarter];
			SharpDX.Vector2 vRightTop = vArcTopRight[iQuarter];
			SharpDX.Vector2 vRightBottom = vArcBottomRight[0];

			// M41 and M42 are the translation components truncated above; they are rounded here
			// before the inner corner points are transformed.
			mTransform.M41 = MathRoutines.RoundToInt(mTransform.M41);
			mTransform.M42 = MathRoutines.RoundToInt(mTransform.M42);

			// vTopLeft (r, 0), vTopRight (w - r, 0), vBottomLeft (r, h) and vBottomRight (w - r,
			// h) are arc ends too; the four inner points are the corner circle centers.
			SharpDX.Vector2 vTopLeft = vArcTopLeft[iQuarter];
			SharpDX.Vector2 vInnerTopLeft = SharpDX.Vector2.TransformCoordinate(new SharpDX.Vector2(fRadius, fRadius), mTransform);
			SharpDX.Vector2 vTopRight = vArcTopRight[0];
			SharpDX.Vector2 vInnerTopRight = SharpDX.Vector2.TransformCoordinate(new SharpDX.Vector2(size.Width - fRadius, fRadius), mTransform);
			SharpDX.Vector2 vInnerBottomLeft = SharpDX.Vector2.TransformCoordinate(new SharpDX.Vector2(fRadius, size.Height - fRadius), mTransform);
			SharpDX.Vector2 vBottomLeft = vArcBottomLeft[0];
			SharpDX.Vector2 vInnerBottomRight = SharpDX.Vector2.TransformCoordinate(new SharpDX.Vector2(size.Width - fRadius, size.Height - fRadius), mTransform);
			SharpDX.Vector2 vBottomRight = vArcBottomRight[iQuarter];

			PointFloat pnLoc0 = new PointFloat();
			PointFloat pnLoc1 = new PointFloat();
			bool bTop = false, bBottom = false, bLeft = false, bRight = false;
			bool bArcTopLeft = false, bArcTopRight = false, bArcBottomLeft = false, bArcBottomRight = false;

			//Find the side or corner that the callout tip line crosses
			if (m_style == AnnotationStyle.RoundedCallout)
			{
				// Straight edges are tried first in the order top, bottom, left, right, then the
				// four arcs, using the same ChartTools.J test as MakeRectangle. For an arc, the
				// tip base is the arc's first and last point.
				bool bIntersected = false;
				PointFloat[] pnLine;
				if (!bIntersected)
				{
					pnLine = new PointFloat[] { new PointFloat(vTopLeft.X, vTopLeft.Y), new PointFloat(vTopRight.X, vTopRight.Y) };
					if (ChartTools.J(pnCenter, pnTip, pnLine))
					{
						pnLoc0 = pnLine[0]; pnLoc1 = pnLine[1];
						bIntersected = true;
						bTop = true;
					}
				}
				if (!bIntersected)
				{
					pnLine = new PointFloat[] { new PointFloat(vBottomLeft.X, vBottomLeft.Y), new PointFloat(vBottomRight.X, vBottomRight.Y) };
					if (ChartTools.J(pnCenter, pnTip, pnLine))
					{
						pnLoc0 = pnLine[0]; pnLoc1 = pnLine[1];
						bIntersected = true;
						bBottom = true;
					}
				}
				if (!bIntersected)
				{
					pnLine = new PointFloat[] { new PointFloat(vLeftTop.X, vLeftTop.Y), new PointFloat(vLeftBottom.X, vLeftBottom.Y) };
					if (ChartTools.J(pnCenter, pnTip, pnLine))
					{
						pnLoc0 = pnLine[0]; pnLoc1 = pnLine[1];
						bIntersected = true;
						bLeft = true;
					}
				}
				if (!bIntersected)
				{
					pnLine = new PointFloat[] { new PointFloat(vRightTop.X, vRightTop.Y), new PointFloat(vRightBottom.X, vRightBottom.Y) };
					if (ChartTools.J(pnCenter, pnTip, pnLine))
					{
						pnLoc0 = pnLine[0]; pnLoc1 = pnLine[1];
						bIntersected = true;
						bRight = true;
					}
				}
				if (!bIntersected)
				{
					pnLine = global::A.LF.G(vArcTopLeft);
					if (ChartTools.J(pnCenter, pnTip, pnLine))
					{
						pnLoc0 = pnLine[0]; pnLoc1 = pnLine[iArcPointCount - 1];
						bIntersected = true;
						bArcTopLeft = true;
					}
				}
				if (!bIntersected)
				{
					pnLine = global::A.LF.G(vArcBottomLeft);
					if (ChartTools.J(pnCenter, pnTip, pnLine))
					{
						pnLoc0 = pnLine[0]; pnLoc1 = pnLine[iArcPointCount - 1];
						bIntersected = true;
						bArcBottomLeft = true;
					}
				}
				if (!bIntersected)
				{
					pnLine = global::A.LF.G(vArcTopRight);
					if (ChartTools.J(pnCenter, pnTip, pnLine))
					{
						pnLoc0 = pnLine[0]; pnLoc1 = pnLine[iArcPointCount - 1];
						bIntersected = true;
						bArcTopRight = true;
					}
				}
				if (!bIntersected)
				{
					pnLine = global::A.LF.G(vArcBottomRight);
					if (ChartTools.J(pnCenter, pnTip, pnLine))
					{
						pnLoc0 = pnLine[0]; pnLoc1 = pnLine[iArcPointCount - 1];
						bIntersected = true;
						bArcBottomRight = true;
					}
				}
			}

			bool bSideIntersected = bBottom || bLeft || bTop || bRight;
			bool bArcIntersected = bArcBottomLeft || bArcBottomRight || bArcTopLeft || bArcTopRight;

			// Only a straight edge is narrowed to half its length; a crossed arc keeps its full
			// span as the tip base.
			if (bSideIntersected)
			{
				PointFloat pnLocA = ChartTools.SolvePointBetweenPoints(pnLoc0, pnLoc1, 0.25f);
				PointFloat pnLocB = ChartTools.SolvePointBetweenPoints(pnLoc0, pnLoc1, 0.5f);
				PointFloat pnLocC = ChartTools.SolvePointBetweenPoints(pnLoc0, pnLoc1, 0.75f);
				float fADistanceToTip = (pnTip.X - pnLocA.X) * (pnTip.X - pnLocA.X) + (pnTip.Y - pnLocA.Y) * (pnTip.Y - pnLocA.Y);
				float fCDistanceToTip = (pnTip.X - pnLocC.X) * (pnTip.X - pnLocC.X) + (pnTip.Y - pnLocC.Y) * (pnTip.Y - pnLocC.Y);
				if (fADistanceToTip < fCDistanceToTip)
				{
					pnLoc0 = pnLocA;
					pnLoc1 = pnLocB;
				}
				else
				{
					pnLoc0 = pnLocB;
					pnLoc1 = pnLocC;
				}
			}

			// Triangle budget is one per arc segment (iSegments in all) plus six for three bands.
			// A crossed arc is replaced by two triangles, giving iSegments * 3 / 4 + 2 + 6, and a
			// crossed side adds one tip triangle. At radius 10 (16 segments) that is 22, 20 or 23
			// triangles.
			int iTriangleCount = iSegments + 6;
			if (bArcIntersected)
				iTriangleCount = iSegments * 3 / 4 + 2 + 6;
			else if (bSideIntersected)
				iTriangleCount = iSegments + 6 + 1;

			int iItemCount = iTriangleCount * 3;
			A.YI[] pPointsBottom = new A.YI[iItemCount];
			for (int i = 0; i < iItemCount; i++)
				pPointsBottom[i].F = m_ciStencilColor;

			int n = 0;

			//Corner top-left
			if (bArcTopLeft)
			{
				pPointsBottom[n].B = pnLoc0.X; pPointsBottom[n++].C = pnLoc0.Y;
				pPointsBottom[n].B = pnLoc1.X; pPointsBottom[n++].C = pnLoc1.Y;
				pPointsBottom[n].B = vInnerTopLeft.X; pPointsBottom[n++].C = vInnerTopLeft.Y;
				pPointsBottom[n].B = pnLoc0.X; pPointsBottom[n++].C = pnLoc0.Y;
				pPointsBottom[n].B = pnTip.X; pPointsBottom[n++].C = pnTip.Y;
				pPointsBottom[n].B = pnLoc1.X; pPointsBottom[n++].C = pnLoc1.Y;
			}
			else
			{
				// Otherwise each arc segment forms a fan triangle with the corner's inner point.
				for (int i = 0; i < iQuarter; i++)
				{
					pPointsBottom[n].B = vArcTopLeft[i].X; pPointsBottom[n++].C = vArcTopLeft[i].Y;
					pPointsBottom[n].B = vArcTopLeft[i + 1].X; pPointsBottom[n++].C = vArcTopLeft[i + 1].Y;
					pPointsBottom[n].B = vInnerTopLeft.X; pPointsBottom[n++].C = vInnerTopLeft.Y;
				}
			}

			//Corner bottom-left
			if (bArcBottomLeft)
			{
				pPointsBottom[n].B = pnLoc0.X; pPointsBottom[n++].C = pnLoc0.Y;
				pPointsBottom[n].B = pnLoc1.X; pPointsBottom[n++].C = pnLoc1.Y;
				pPointsBottom[n].B = vInnerBottomLeft.X; pPointsBottom[n++].C = vInnerBottomLeft.Y;
				pPointsBottom[n].B = pnLoc0.X; pPointsBottom[n++].C = pnLoc0.Y;
				pPointsBottom[n].B = pnTip.X; pPointsBottom[n++].C = pnTip.Y;
				pPointsBottom[n].B = pnLoc1.X; pPointsBottom[n++].C = pnLoc1.Y;
			}
			else
			{
				for (int i = 0; i < iQuarter; i++)
				{
					pPointsBottom[n].B = vArcBottomLeft[i].X; pPointsBottom[n++].C = vArcBottomLeft[i].Y;
					pPointsBottom[n].B = vArcBottomLeft[i + 1].X; pPointsBottom[n++].C = vArcBottomLeft[i + 1].Y;
					pPointsBottom[n].B = vInnerBottomLeft.X; pPointsBottom[n++].C = vInnerBottomLeft.Y;
				}
			}

			//Corner bottom-right
			if (bArcBottomRight)
			{
				pPointsBottom[n].B = pnLoc0.X; pPointsBottom[n++].C = pnLoc0.Y;
				pPointsBottom[n].B = pnLoc1.X; pPointsBottom[n++].C = pnLoc1.Y;
				pPointsBottom[n].B = vInnerBottomRight.X; pPointsBottom[n++].C = vInnerBottomRight.Y;
				pPointsBottom[n].B = pnLoc0.X; pPointsBottom[n++].C = pnLoc0.Y;
				pPointsBottom[n].B = pnTip.X; pPointsBottom[n++].C = pnTip.Y;
				pPointsBottom[n].B = pnLoc1.X; pPointsBottom[n++].C = pnLoc1.Y;
			}
			else
			{
				for (int i = 0; i < iQuarter; i++)
				{
					pPointsBottom[n].B = vArcBottomRight[i].X; pPointsBottom[n++].C = vArcBottomRight[i].Y;
					pPointsBottom[n].B = vArcBottomRight[i + 1].X; pPointsBottom[n++].C = vArcBottomRight[i + 1].Y;
					pPointsBottom[n].B = vInnerBottomRight.X; pPointsBottom[n++].C = vInnerBottomRight.Y;
				}
			}

			//Corner top-right
			if (bArcTopRight)
			{
				pPointsBottom[n].B = pnLoc0.X; pPointsBottom[n++].C = pnLoc0.Y;
				pPointsBottom[n].B = pnLoc1.X; pPointsBottom[n++].C = pnLoc1.Y;
				pPointsBottom[n].B = vInnerTopRight.X; pPointsBottom[n++].C = vInnerTopRight.Y;
				pPointsBottom[n].B = pnLoc0.X; pPointsBottom[n++].C = pnLoc0.Y;
				pPointsBottom[n].B = pnTip.X; pPointsBottom[n++].C = pnTip.Y;
				pPointsBottom[n].B = pnLoc1.X; pPointsBottom[n++].C = pnLoc1.Y;
			}
			else
			{
				for (int i = 0; i < iQuarter; i++)
				{
					pPointsBottom[n].B = vArcTopRight[i].X; pPointsBottom[n++].C = vArcTopRight[i].Y;
					pPointsBottom[n].B = vArcTopRight[i + 1].X; pPointsBottom[n++].C = vArcTopRight[i + 1].Y;
					pPointsBottom[n].B = vInnerTopRight.X; pPointsBottom[n++].C = vInnerTopRight.Y;
				}
			}

			//Top band
			pPointsBottom[n].B = vTopLeft.X; pPointsBottom[n++].C = vTopLeft.Y;
			// Top band: triangles (vTopLeft, right edge top, left edge top) and (vTopLeft,
			// vTopRight, right edge top) across the strip from y = 0 to y = r in box space.
			pPointsBottom[n].B = vArcTopRight[iQuarter].X; pPointsBottom[n++].C = vArcTopRight[iQuarter].Y;
			pPointsBottom[n].B = vArcTopLeft[0].X; pPointsBottom[n++].C = vArcTopLeft[0].Y;
			pPointsBottom[n].B = vTopLeft.X; pPointsBottom[n++].C = vTopLeft.Y;
			pPointsBottom[n].B = vTopRight.X; pPointsBottom[n++].C = vTopRight.Y;
			pPointsBottom[n].B = vArcTopRight[iQuarter].X; pPointsBottom[n++].C = vArcTopRight[iQuarter].Y;

			//Bottom band
			pPointsBottom[n].B = vArcBottomLeft[iQuarter].X; pPointsBottom[n++].C = vArcBottomLeft[iQuarter].Y;
			pPointsBottom[n].B = vBottomRight.X; pPointsBottom[n++].C = vBottomRight.Y;
			pPointsBottom[n].B = vBottomLeft.X; pPointsBottom[n++].C = vBottomLeft.Y;
			pPointsBottom[n].B = vArcBottomLeft[iQuarter].X; pPointsBottom[n++].C = vArcBottomLeft[iQuarter].Y;
			pPointsBottom[n].B = vArcBottomRight[0].X; pPointsBottom[n++].C = vArcBottomRight[0].Y;
			pPointsBottom[n].B = vBottomRight.X; pPointsBottom[n++].C = vBottomRight.Y;

			//Middle band
			pPointsBottom[n].B = vLeftTop.X; pPointsBottom[n++].C = vLeftTop.Y;
			// The middle band covers the full width from y = r to y = h - r with two triangles.
			pPointsBottom[n].B = vRightBottom.X; pPointsBottom[n++].C = vRightBottom.Y;
			pPointsBottom[n].B = vLeftBottom.X; pPointsBottom[n++].C = vLeftBottom.Y;
			pPointsBottom[n].B = vLeftTop.X; pPointsBottom[n++].C = vLeftTop.Y;
			pPointsBottom[n].B = vRightTop.X; pPointsBottom[n++].C = vRightTop.Y;
			pPointsBottom[n].B = vRightBottom.X; pPointsBottom[n++].C = vRightBottom.Y;

			//Callout tip on a side
			if (bTop || bRight)
			{
				// Same vertex order per side as the tip triangle in MakeRectangle.
				pPointsBottom[n].B = pnLoc0.X; pPointsBottom[n++].C = pnLoc0.Y;
				pPointsBottom[n].B = pnTip.X; pPointsBottom[n++].C = pnTip.Y;
				pPointsBottom[n].B = pnLoc1.X; pPointsBottom[n++].C = pnLoc1.Y;
			}
			else if (bLeft || bBottom)
			{
				pPointsBottom[n].B = pnLoc0.X; pPointsBottom[n++].C = pnLoc0.Y;
				pPointsBottom[n].B = pnLoc1.X; pPointsBottom[n++].C = pnLoc1.Y;
				pPointsBottom[n].B = pnTip.X; pPointsBottom[n++].C = pnTip.Y;
			}

			A.XI rdAnnotateBottom = new A.XI();
			rdAnnotateBottom.A = global::A.DI.G;
			if (n != iItemCount)
				Array.Resize(ref pPointsBottom, n);

			rdAnnotateBottom.C = null;
			rdAnnotateBottom.B = null;
			if (global::A.LF.M)
				rdAnnotateBottom.C = pPointsBottom;
			else
				rdAnnotateBottom.B = global::A.LF.H(pPointsBottom);

			rdBottom = rdAnnotateBottom;

			//Border
			int iBorderCount = 8 + 4 * (iQuarter - 1) + 1;
			// Border point budget is four arcs of iQuarter + 1 points plus the closing point,
			// which equals 4 * iQuarter + 5. A crossed arc becomes three points, and a crossed
			// side adds three. At radius 10 that is 21, 19 or 24 points.
			if (bArcIntersected)
				iBorderCount = 3 * (iQuarter + 1) + 3 + 1;
			else if (bSideIntersected)
				iBorderCount = 4 * (iQuarter + 1) + 3 + 1;

			PointFloat[] pPointsBorder = new PointFloat[iBorderCount];
			int b = 0;
			// The walk goes top-left arc, top edge, top-right arc, right edge, bottom-right arc,
			// bottom edge, bottom-left arc, left edge. Each arc already runs in the walking
			// direction, so a crossed arc becomes its first point, the tip and its last point,
			// while the bottom and left edge tips are reversed as in MakeRectangle.
			if (bArcTopLeft)
			{
				pPointsBorder[b++] = pnLoc0;
				pPointsBorder[b++] = pnTip;
				pPointsBorder[b++] = pnLoc1;
			}
			else
			{
				for (int i = 0; i < iArcPointCount; i++)
					pPointsBorder[b++] = new PointFloat(vArcTopLeft[i].X, vArcTopLeft[i].Y);
			}
			if (bTop)
			{
				pPointsBorder[b++] = pnLoc0;
				pPointsBorder[b++] = pnTip;
				pPointsBorder[b++] = pnLoc1;
			}
			if (bArcTopRight)
			{
				pPointsBorder[b++] = pnLoc0;
				pPointsBorder[b++] = pnTip;
				pPointsBorder[b++] = pnLoc1;
			}
			else
			{
				for (int i = 0; i < iArcPointCount; i++)
					pPointsBorder[b++] = new PointFloat(vArcTopRight[i].X, vArcTopRight[i].Y);
			}
			if (bRight)
			{
				pPointsBorder[b++] = pnLoc0;
				pPointsBorder[b++] = pnTip;
				pPointsBorder[b++] = pnLoc1;
			}
			if (bArcBottomRight)
			{
				pPointsBorder[b++] = pnLoc0;
				pPointsBorder[b++] = pnTip;
				pPointsBorder[b++] = pnLoc1;
			}
			else
			{
				for (int i = 0; i < iArcPointCount; i++)
					pPointsBorder[b++] = new PointFloat(vArcBottomRight[i].X, vArcBottomRight[i].Y);
			}
			if (bBottom)
			{
				pPointsBorder[b++] = pnLoc1;
				pPointsBorder[b++] = pnTip;
				pPointsBorder[b++] = pnLoc0;
			}
			if (bArcBottomLeft)
			{
				pPointsBorder[b++] = pnLoc0;
				pPointsBorder[b++] = pnTip;
				pPointsBorder[b++] = pnLoc1;
			}
			else
			{
				for (int i = 0; i < iArcPointCount; i++)
					pPointsBorder[b++] = new PointFloat(vArcBottomLeft[i].X, vArcBottomLeft[i].Y);
			}
			if (bLeft)
			{
				pPointsBorder[b++] = pnLoc1;
				pPointsBorder[b++] = pnTip;
				pPointsBorder[b++] = pnLoc0;
			}
			// The closing point repeats the first one.
			pPointsBorder[b++] = pPointsBorder[0];

			// The border points are built whether or not the border is shown, because the
			// selection outline below uses the same polyline.
			if (m_bBorderVisible)
			{
				rdBorder = this.B.m_rd.ZG(pPointsBorder, false, m_lineStyleBorder, true, false);
				StoreRenderBound(pPointsBorder);
			}

			// m_lineSelectionMarker is NonSerialized and may be null after deserialization.
			if (m_lineSelectionMarker == null)
				InitializeLineSelectionMarker();

			rdOutline = this.B.m_rd.ZG(pPointsBorder, false, m_lineSelectionMarker, true, false);
		}

		/// <summary>Store bounding box of given points including border width.</summary>
		private void StoreRenderBound(PointFloat[] points)
		{
			// Min and max start at opposite float extremes so the first point sets both. The
			// result is widened by the border width on every side: x 100 to 200, y 25 to 75 and
			// width 2 give (98, 23, 104, 54).
			float fMinX = float.MaxValue;
			float fMinY = float.MaxValue;
			float fMaxX = float.MinValue;
			float fMaxY = float.MinValue;
			for (int i = 0, iCount = points.Length; i < iCount; i++)
			{
				if (points[i].X < fMinX)
					fMinX = points[i].X;
				if (fMaxX < points[i].X)
					fMaxX = points[i].X;
				if (points[i].Y < fMinY)
					fMinY = points[i].Y;
				if (fMaxY < points[i].Y)
					fMaxY = points[i].Y;
			}

			float fThickness = m_lineStyleBorder.m_fWidth;
			m_rectRenderBound = new System.Drawing.RectangleF(fMinX - fThickness, fMinY - fThickness, fMaxX - fMinX + fThickness * 2f, fMaxY - fMinY + fThickness * 2f);
		}

		/// <summary>Build graphics render data.</summary>
		/// <param name="dXValue">X value used for location.</param>
		/// <param name="dYValue">Y value used for location.</param>
		/// <param name="iViewIndex">View index; 0 = main view, 1 = sub-view.</param>
		internal void MakeRenderGraphics(double dXValue, double dYValue, int iViewIndex)
		{
			// Clears only the graphics slots and marks both views' nibs for update; the per-view
			// data from MakeRenderPerView is left alone.
			ClearGraphicsRenderValues();

			if (null == this.B || this.B.QAB == null)
				return;

			bool bIsArrowTypeDefined = (m_style == AnnotationStyle.RectangleArrow)
				|| (m_style == AnnotationStyle.Arrow)
				|| (m_style == AnnotationStyle.RoundedRectangleArrow)
				|| (m_style == AnnotationStyle.EllipseArrow)
				|| (m_style == AnnotationStyle.TriangleArrow);
			bool bIsMainTypeDefined = (m_style == AnnotationStyle.Rectangle)
				|| (m_style == AnnotationStyle.RectangleArrow)
				|| (m_style == AnnotationStyle.Callout)
				|| (m_style == AnnotationStyle.RoundedCallout)
				|| (m_style == AnnotationStyle.RoundedRectangle)
				|| (m_style == AnnotationStyle.RoundedRectangleArrow)
				|| (m_style == AnnotationStyle.Ellipse)
				|| (m_style == AnnotationStyle.EllipseArrow)
				|| (m_style == AnnotationStyle.Triangle)
				|| (m_style == AnnotationStyle.TriangleArrow);

			// Results go into the Main fields whatever iViewIndex is, and the size comes from the
			// parameterless CalcSize; iViewIndex only picks the nib flag at the end.
			m_pnTargetMain = CalcTargetLocation(dXValue, dYValue);
			m_pnLocationMain = CalcLocation(dXValue, dYValue);
			m_sizMain = CalcSize();
			m_sizUsedMain = m_sizMain;
			m_pnAnchorUsed.X = m_pnAnchor.m_fX;
			m_pnAnchorUsed.Y = m_pnAnchor.m_fY;

			//Make arrows
			if (bIsArrowTypeDefined)
			{
				// Arrow pieces are written straight into the graphics list fields, and unlike the
				// per-view path no Y size factor is passed.
				this.B.QAB.ZB(new PointFloat[] { m_pnLocationMain, m_pnTargetMain }, m_lineStyleArrow, m_arrowStyleBegin, m_arrowStyleEnd, out m_rdArrowBeginGraphics, out m_rdArrowEndGraphics, out m_rdArrowLineGraphics);
			}

			SharpDX.Vector2 vTopLeft = new SharpDX.Vector2(0f, 0f);
			SharpDX.Vector2 vTopRight = new SharpDX.Vector2(m_sizMain.Width, 0f);
			SharpDX.Vector2 vBottomLeft = new SharpDX.Vector2(0f, m_sizMain.Height);
			SharpDX.Vector2 vBottomRight = new SharpDX.Vector2(m_sizMain.Width, m_sizMain.Height);
			SharpDX.Vector2 vCenter = new SharpDX.Vector2((vTopLeft.X + vTopRight.X) / 2f, (vTopLeft.Y + vBottomLeft.Y) / 2f);

			// Same anchor, rotation and location transform as MakeRenderPerView.
			SharpDX.Matrix mAnchor = SharpDX.Matrix.Translation(-m_pnAnchor.m_fX * m_sizMain.Width, -m_pnAnchor.m_fY * m_sizMain.Height, 0f);
			SharpDX.Matrix mRotation = SharpDX.Matrix.Identity;
			if (m_dAngle != 0.0)
				mRotation = SharpDX.Matrix.RotationZ((float)(-MathRoutines.DegreesAsRadians(m_dAngle)));
			SharpDX.Matrix mLocation = SharpDX.Matrix.Translation(m_pnLocationMain.X, m_pnLocationMain.Y, 0f);
			SharpDX.Matrix mTransform = mAnchor * mRotation * mLocation;

			SharpDX.Vector2[] vCorners = new SharpDX.Vector2[] { vTopLeft, vTopRight, vBottomLeft, vBottomRight };
			SharpDX.Vector2.TransformCoordinate(vCorners, ref mTransform, vCorners);

			vCenter = SharpDX.Vector2.TransformCoordinate(vCenter, mTransform);
			PointFloat pnCenter = new PointFloat(vCenter.X, vCenter.Y);

			if (bIsMainTypeDefined)
			{
				// Same style routing as the per-view build, using the Graphics builders, which
				// read the tip from m_pnTargetMain.
				if ((m_style == AnnotationStyle.Rectangle) || (m_style == AnnotationStyle.RectangleArrow) || (m_style == AnnotationStyle.Callout))
					MakeRectangleGraphics(mTransform, pnCenter, vCorners, out m_rdBottomGraphics, out m_rdBorderGraphics);
				else if ((m_style == AnnotationStyle.RoundedRectangle) || (m_style == AnnotationStyle.RoundedRectangleArrow) || (m_style == AnnotationStyle.RoundedCallout))
					MakeRoundedRectangleGraphics(mTransform, pnCenter, vCorners, out m_rdBottomGraphics, out m_rdBorderGraphics);
				else if ((m_style == AnnotationStyle.Ellipse) || (m_style == AnnotationStyle.EllipseArrow))
					MakeEllipseGraphics(mTransform, pnCenter, vCorners, out m_rdBottomGraphics, out m_rdBorderGraphics);
				else if ((m_style == AnnotationStyle.Triangle) || (m_style == AnnotationStyle.TriangleArrow))
					MakeTriangleGraphics(mTransform, pnCenter, vCorners, out m_rdBottomGraphics, out m_rdBorderGraphics);

				// Same callout widening as MakeRenderPerView, written into m_sizUsedMain and
				// m_pnAnchorUsed.
				if ((m_style == AnnotationStyle.RoundedCallout) || (m_style == AnnotationStyle.Callout))
				{
					//Compensate rendering box size (make wider) when callout tip is outside of the box.
					SharpDX.Vector2 vCalloutTipDir = new SharpDX.Vector2(m_pnTargetMain.X - vCenter.X, m_pnTargetMain.Y - vCenter.Y);
					SharpDX.Vector2 vHorizSideMiddle = new SharpDX.Vector2((vCorners[3].X + vCorners[1].X) / 2f, (vCorners[3].Y + vCorners[1].Y) / 2f);
					SharpDX.Vector2 vHorizSideDir = new SharpDX.Vector2(vHorizSideMiddle.X - vCenter.X, vHorizSideMiddle.Y - vCenter.Y);
					float fHorizContrib = global::A.LF.F(vCalloutTipDir, vHorizSideDir);
					SharpDX.Vector2 vVertSideMiddle = new SharpDX.Vector2((vCorners[0].X + vCorners[1].X) / 2f, (vCorners[0].Y + vCorners[1].Y) / 2f);
					SharpDX.Vector2 vVertSideDir = new SharpDX.Vector2(vVertSideMiddle.X - vCenter.X, vVertSideMiddle.Y - vCenter.Y);
					float fVertContrib = global::A.LF.F(vCalloutTipDir, vVertSideDir);

					float fSizeItemContrib = m_sizMain.Width / 2f;
					if (fHorizContrib > 1f)
					{
						m_sizUsedMain.Width = m_sizUsedMain.Width + (fHorizContrib - 1f) * fSizeItemContrib;
						if (m_sizUsedMain.Width != 0f)
							m_pnAnchorUsed.X = m_pnAnchor.m_fX * m_sizMain.Width / m_sizUsedMain.Width;
					}
					else if (fHorizContrib < -1f)
					{
						float fHorizContribPos = fHorizContrib * -1f;
						m_sizUsedMain.Width = m_sizUsedMain.Width + (fHorizContribPos - 1f) * fSizeItemContrib;
						if (m_sizUsedMain.Width != 0f)
							m_pnAnchorUsed.X = 1f - (1f - m_pnAnchor.m_fX) * m_sizMain.Width / m_sizUsedMain.Width;
					}

					float fSizeItemContribVert = m_sizMain.Height / 2f;
					if (fVertContrib > 1f)
					{
						m_sizUsedMain.Height = m_sizUsedMain.Height + (fVertContrib - 1f) * fSizeItemContribVert;
						if (m_sizUsedMain.Height != 0f)
							m_pnAnchorUsed.Y = 1f - (1f - m_pnAnchor.m_fY) * m_sizMain.Height / m_sizUsedMain.Height;
					}
					else if (fVertContrib < -1f)
					{
						float fVertContribPos = fVertContrib * -1f;
						m_sizUsedMain.Height = m_sizUsedMain.Height + (fVertContribPos - 1f) * fSizeItemContribVert;
						if (m_sizUsedMain.Height != 0f)
							m_pnAnchorUsed.Y = m_pnAnchor.m_fY * m_sizMain.Height / m_sizUsedMain.Height;
					}
				}
			}

			//Create shadow of the shape
			if (m_rdBottomGraphics != null && m_rdBottomGraphics.A != null && 0 < m_rdBottomGraphics.A.Count)
			{
				// The shadow is the body's point list shifted by the shadow offset and filled with
				// the stencil color.
				float fShadowOffsetX = m_shadow.m_offset.m_iX;
				float fShadowOffsetY = m_shadow.m_offset.m_iY;
				int iCount = m_rdBottomGraphics.A.Count;
				PointFloat[] pnPointsShadow = new PointFloat[iCount];
				if (0 < iCount)
				{
					System.Drawing.PointF[] pnPoints = m_rdBottomGraphics.A.ToArray();
					for (int i = 0; i < iCount; i++)
						pnPointsShadow[i] = new PointFloat(pnPoints[i].X + fShadowOffsetX, pnPoints[i].Y + fShadowOffsetY);
				}
				m_rdShadowGraphics = this.B.QAB.UB(pnPointsShadow, System.Drawing.Color.FromArgb(m_ciStencilColor), false);
			}

			// Text placement is written into the Main text fields.
			global::A.LF.C(m_sizMain, m_pnLocationMain, new PointFloat(m_pnAnchor.m_fX, m_pnAnchor.m_fY), m_textStyle.m_enumHorizAlign, m_textStyle.m_enumVertAlign, m_dAngle, m_iAutoSizePadding, out m_pnTextLocationMain, out m_pnTextOriginMain);

			// Set to true here, where MakeRenderPerView clears it; this build makes no nibs.
			m_bNibUpdateRequired[iViewIndex] = true;
		}

		/// <summary>Make rectangle or callout graphics.</summary>
		private void MakeRectangleGraphics(SharpDX.Matrix mTransform, PointFloat pnCenter, SharpDX.Vector2[] vCorners, out A.XG rdBottom, out A.XG rdBorder)
		{
			// Same geometry as MakeRectangle, with PointFloat vertices passed to B.QAB.UB for the
			// body and B.QAB.IB for the border; no render bound is stored.
			rdBottom = null;
			rdBorder = null;
			PointFloat pnTip = m_pnTargetMain;
			PointFloat pnLoc0 = new PointFloat();
			PointFloat pnLoc1 = new PointFloat();
			bool bTop = false, bBottom = false, bLeft = false, bRight = false;
			bool bIntersected = false;

			if (m_style == AnnotationStyle.Callout)
			{
				if (!bIntersected)
				{
					PointFloat[] pnBoxLine = new PointFloat[] { new PointFloat(vCorners[0].X, vCorners[0].Y), new PointFloat(vCorners[1].X, vCorners[1].Y) };
					if (ChartTools.J(pnCenter, pnTip, pnBoxLine))
					{
						pnLoc0 = pnBoxLine[0];
						pnLoc1 = pnBoxLine[1];
						bIntersected = true;
						bTop = true;
					}
				}
				if (!bIntersected)
				{
					PointFloat[] pnBoxLine = new PointFloat[] { new PointFloat(vCorners[2].X, vCorners[2].Y), new PointFloat(vCorners[3].X, vCorners[3].Y) };
					if (ChartTools.J(pnCenter, pnTip, pnBoxLine))
					{
						pnLoc0 = pnBoxLine[0];
						pnLoc1 = pnBoxLine[1];
						bIntersected = true;
						bBottom = true;
					}
				}
				if (!bIntersected)
				{
					PointFloat[] pnBoxLine = new PointFloat[] { new PointFloat(vCorners[0].X, vCorners[0].Y), new PointFloat(vCorners[2].X, vCorners[2].Y) };
					if (ChartTools.J(pnCenter, pnTip, pnBoxLine))
					{
						pnLoc0 = pnBoxLine[0];
						pnLoc1 = pnBoxLine[1];
						bIntersected = true;
						bLeft = true;
					}
				}
				if (!bIntersected)
				{
					PointFloat[] pnBoxLine = new PointFloat[] { new PointFloat(vCorners[1].X, vCorners[1].Y), new PointFloat(vCorners[3].X, vCorners[3].Y) };
					if (ChartTools.J(pnCenter, pnTip, pnBoxLine))
					{
						pnLoc0 = pnBoxLine[0];
						pnLoc1 = pnBoxLine[1];
						bIntersected = true;
						bRight = true;
					}
				}

				if (bBottom || bLeft || bTop || bRight)
				{
					PointFloat pnLocA = ChartTools.SolvePointBetweenPoints(pnLoc0, pnLoc1, 0.25f);
					PointFloat pnLocB = ChartTools.SolvePointBetweenPoints(pnLoc0, pnLoc1, 0.5f);
					PointFloat pnLocC = ChartTools.SolvePointBetweenPoints(pnLoc0, pnLoc1, 0.75f);
					float fADistanceToTip = (pnTip.X - pnLocA.X) * (pnTip.X - pnLocA.X) + (pnTip.Y - pnLocA.Y) * (pnTip.Y - pnLocA.Y);
					float fCDistanceToTip = (pnTip.X - pnLocC.X) * (pnTip.X - pnLocC.X) + (pnTip.Y - pnLocC.Y) * (pnTip.Y - pnLocC.Y);
					if (fADistanceToTip < fCDistanceToTip)
					{
						pnLoc0 = pnLocA;
						pnLoc1 = pnLocB;
					}
					else
					{
						pnLoc0 = pnLocB;
						pnLoc1 = pnLocC;
					}
				}
			}

			int iItemCount = 6;
			if (m_style == AnnotationStyle.Callout)
			{
				if (bIntersected)
					iItemCount += 3;
			}

			PointFloat[] pPointsBottom = new PointFloat[iItemCount];
			int n = 0;
			pPointsBottom[n++] = new PointFloat(vCorners[0].X, vCorners[0].Y);
			pPointsBottom[n++] = new PointFloat(vCorners[3].X, vCorners[3].Y);
			pPointsBottom[n++] = new PointFloat(vCorners[2].X, vCorners[2].Y);
			pPointsBottom[n++] = new PointFloat(vCorners[0].X, vCorners[0].Y);
			pPointsBottom[n++] = new PointFloat(vCorners[1].X, vCorners[1].Y);
			pPointsBottom[n++] = new PointFloat(vCorners[3].X, vCorners[3].Y);
			if (bBottom || bLeft)
			{
				pPointsBottom[n++] = pnLoc0;
				pPointsBottom[n++] = pnLoc1;
				pPointsBottom[n++] = pnTip;
			}
			else if (bTop || bRight)
			{
				pPointsBottom[n++] = pnLoc0;
				pPointsBottom[n++] = pnTip;
				pPointsBottom[n++] = pnLoc1;
			}

			rdBottom = this.B.QAB.UB(pPointsBottom, System.Drawing.Color.FromArgb(m_ciStencilColor), false);

			if (m_bBorderVisible)
			{
				int iItemCount2 = 5;
				if (m_style == AnnotationStyle.Callout)
				{
					if (bIntersected)
						iItemCount2 += 3;
				}

				PointFloat[] pPointsBorder = new PointFloat[iItemCount2];
				int b = 0;
				pPointsBorder[b++] = new PointFloat(vCorners[0].X, vCorners[0].Y);
				if (bTop)
				{
					pPointsBorder[b++] = pnLoc0;
					pPointsBorder[b++] = pnTip;
					pPointsBorder[b++] = pnLoc1;
				}
				pPointsBorder[b++] = new PointFloat(vCorners[1].X, vCorners[1].Y);
				if (bRight)
				{
					pPointsBorder[b++] = pnLoc0;
					pPointsBorder[b++] = pnTip;
					pPointsBorder[b++] = pnLoc1;
				}
				pPointsBorder[b++] = new PointFloat(vCorners[3].X, vCorners[3].Y);
				if (bBottom)
				{
					pPointsBorder[b++] = pnLoc1;
					pPointsBorder[b++] = pnTip;
					pPointsBorder[b++] = pnLoc0;
				}
				pPointsBorder[b++] = new PointFloat(vCorners[2].X, vCorners[2].Y);
				if (bLeft)
				{
					pPointsBorder[b++] = pnLoc1;
					pPointsBorder[b++] = pnTip;
					pPointsBorder[b++] = pnLoc0;
				}
				pPointsBorder[b++] = new PointFloat(vCorners[0].X, vCorners[0].Y);

				rdBorder = this.B.QAB.IB(pPointsBorder, false, m_lineStyleBorder, true);
			}
		}

		/// <summary>Make rounded rectangle or rounded callout graphics.</summary>
		private void MakeRoundedRectangleGraphics(SharpDX.Matrix mTransform, PointFloat pnCenter, SharpDX.Vector2[] vCorners, out A.XG rdBottom, out A.XG rdBorder)
		{
			rdBottom = null;
			rdBorder = null;
			PointFloat pnTip = m_pnTargetMain;

			// Radius clamping and segment rounding match MakeRoundedRectangle, but small radii
			// keep the computed count instead of 8: radius 3 gives sqrt(6), about 2.45, so 8,
			// raised to 12.
			float fRadius = m_iCornerRoundRadius;
			if (m_sizMain.Width < 2f * fRadius)
				fRadius = m_sizMain.Width / 2f;
			if (m_sizMain.Height < 2f * fRadius)
				fRadius = m_sizMain.Height / 2f;

			int iSegments = 4 + 2 * (int)Math.Sqrt(2.0 * fRadius);
			iSegments = iSegments + 4 - iSegments % 4;
			int iQuarter = iSegments / 4;

			SharpDX.Vector2 vRadius = new SharpDX.Vector2(fRadius, 0f);
			SharpDX.Matrix mRotation = SharpDX.Matrix.Identity;
			// The whole circle is rotated point by point instead of mirrored. Corner and edge
			// points are written directly in box space and then transformed, without truncating
			// the translation.
			SharpDX.Vector2[] vCircle = new SharpDX.Vector2[iSegments];
			for (int i = 0; i < iSegments; i++)
			{
				vCircle[i] = SharpDX.Vector2.TransformCoordinate(vRadius, mRotation);
				mRotation = SharpDX.Matrix.RotationZ((i + 1) * 2f * 3.1415927f / iSegments);
			}

			int iArcPointCount = iQuarter + 1;
			SharpDX.Vector2[] vArcBottomRight = new SharpDX.Vector2[iArcPointCount];
			Array.Copy(vCircle, 0, vArcBottomRight, 0, iArcPointCount);
			SharpDX.Vector2[] vArcBottomLeft = new SharpDX.Vector2[iArcPointCount];
			Array.Copy(vCircle, iQuarter, vArcBottomLeft, 0, iArcPointCount);
			SharpDX.Vector2[] vArcTopLeft = new SharpDX.Vector2[iArcPointCount];
			Array.Copy(vCircle, 2 * iQuarter, vArcTopLeft, 0, iArcPointCount);
			SharpDX.Vector2[] vArcTopRight = new SharpDX.Vector2[iArcPointCount];
			Array.Copy(vCircle, 3 * iQuarter, vArcTopRight, 0, iArcPointCount - 1);
			vArcTopRight[iQuarter] = vCircle[0];

			SharpDX.Vector2 vLeftTop = new SharpDX.Vector2(0f, fRadius);
			SharpDX.Vector2 vLeftBottom = new SharpDX.Vector2(0f, m_sizMain.Height - fRadius);
			SharpDX.Vector2 vRightTop = new SharpDX.Vector2(m_sizMain.Width, fRadius);
			SharpDX.Vector2 vRightBottom = new SharpDX.Vector2(m_sizMain.Width, m_sizMain.Height - fRadius);
			SharpDX.Vector2 vTopLeft = new SharpDX.Vector2(fRadius, 0f);
			SharpDX.Vector2 vInnerTopLeft = new SharpDX.Vector2(fRadius, fRadius);
			SharpDX.Vector2 vTopRight = new SharpDX.Vector2(m_sizMain.Width - fRadius, 0f);
			SharpDX.Vector2 vInnerTopRight = new SharpDX.Vector2(m_sizMain.Width - fRadius, fRadius);
			SharpDX.Vector2 vInnerBottomLeft = new SharpDX.Vector2(fRadius, m_sizMain.Height - fRadius);
			SharpDX.Vector2 vBottomLeft = new SharpDX.Vector2(fRadius, m_sizMain.Height);
			SharpDX.Vector2 vInnerBottomRight = new SharpDX.Vector2(m_sizMain.Width - fRadius, m_sizMain.Height - fRadius);
			SharpDX.Vector2 vBottomRight = new SharpDX.Vector2(m_sizMain.Width - fRadius, m_sizMain.Height);

			SharpDX.Matrix mCorner = SharpDX.Matrix.Translation(fRadius, fRadius, 0f) * mTransform;
			SharpDX.Vector2.TransformCoordinate(vArcTopLeft, ref mCorner, vArcTopLeft);
			mCorner = SharpDX.Matrix.Translation(fRadius, m_sizMain.Height - fRadius, 0f) * mTransform;
			SharpDX.Vector2.TransformCoordinate(vArcBottomLeft, ref mCorner, vArcBottomLeft);
			mCorner = SharpDX.Matrix.Translation(m_sizMain.Width - fRadius, m_sizMain.Height - fRadius, 0f) * mTransform;
			SharpDX.Vector2.TransformCoordinate(vArcBottomRight, ref mCorner, vArcBottomRight);
			mCorner = SharpDX.Matrix.Translation(m_sizMain.Width - fRadius, fRadius, 0f) * mTransform;
			SharpDX.Vector2.TransformCoordinate(vArcTopRight, ref mCorner, vArcTopRight);

			vLeftTop = SharpDX.Vector2.TransformCoordinate(vLeftTop, mTransform);
			vLeftBottom = SharpDX.Vector2.TransformCoordinate(vLeftBottom, mTransform);
			vRightTop = SharpDX.Vector2.TransformCoordinate(vRightTop, mTransform);
			vRightBottom = SharpDX.Vector2.TransformCoordinate(vRightBottom, mTransform);
			vTopLeft = SharpDX.Vector2.TransformCoordinate(vTopLeft, mTransform);
			vInnerTopLeft = SharpDX.Vector2.TransformCoordinate(vInnerTopLeft, mTransform);
			vTopRight = SharpDX.Vector2.TransformCoordinate(vTopRight, mTransform);
			vInnerTopRight = SharpDX.Vector2.TransformCoordinate(vInnerTopRight, mTransform);
			vInnerBottomLeft = SharpDX.Vector2.TransformCoordinate(vInnerBottomLeft, mTransform);
			vBottomLeft = SharpDX.Vector2.TransformCoordinate(vBottomLeft, mTransform);
			vInnerBottomRight = SharpDX.Vector2.TransformCoordinate(vInnerBottomRight, mTransform);
			vBottomRight = SharpDX.Vector2.TransformCoordinate(vBottomRight, mTransform);

			PointFloat pnLoc0 = new PointFloat();
			PointFloat pnLoc1 = new PointFloat();
			bool bTop = false, bBottom = false, bLeft = false, bRight = false;
			bool bArcTopLeft = false, bArcTopRight = false, bArcBottomLeft = false, bArcBottomRight = false;

			if (m_style == AnnotationStyle.RoundedCallout)
			{
				bool bIntersected = false;
				PointFloat[] pnLine;
				if (!bIntersected)
				{
					pnLine = new PointFloat[] { new PointFloat(vTopLeft.X, vTopLeft.Y), new PointFloat(vTopRight.X, vTopRight.Y) };
					if (ChartTools.J(pnCenter, pnTip, pnLine))
					{
						pnLoc0 = pnLine[0]; pnLoc1 = pnLine[1];
						bIntersected = true;
						bTop = true;
					}
				}
				if (!bIntersected)
				{
					pnLine = new PointFloat[] { new PointFloat(vBottomLeft.X, vBottomLeft.Y), new PointFloat(vBottomRight.X, vBottomRight.Y) };
					if (ChartTools.J(pnCenter, pnTip, pnLine))
					{
						pnLoc0 = pnLine[0]; pnLoc1 = pnLine[1];
						bIntersected = true;
						bBottom = true;
					}
				}
				if (!bIntersected)
				{
					pnLine = new PointFloat[] { new PointFloat(vLeftTop.X, vLeftTop.Y), new PointFloat(vLeftBottom.X, vLeftBottom.Y) };
					if (ChartTools.J(pnCenter, pnTip, pnLine))
					{
						pnLoc0 = pnLine[0]; pnLoc1 = pnLine[1];
						bIntersected = true;
						bLeft = true;
					}
				}
				if (!bIntersected)
				{
					pnLine = new PointFloat[] { new PointFloat(vRightTop.X, vRightTop.Y), new PointFloat(vRightBottom.X, vRightBottom.Y) };
					if (ChartTools.J(pnCenter, pnTip, pnLine))
					{
						pnLoc0 = pnLine[0]; pnLoc1 = pnLine[1];
						bIntersected = true;
						bRight = true;
					}
				}
				if (!bIntersected)
				{
					pnLine = global::A.LF.G(vArcTopLeft);
					if (ChartTools.J(pnCenter, pnTip, pnLine))
					{
						pnLoc0 = pnLine[0]; pnLoc1 = pnLine[iArcPointCount - 1];
						bIntersected = true;
						bArcTopLeft = true;
					}
				}
				if (!bIntersected)
				{
					pnLine = global::A.LF.G(vArcBottomLeft);
					if (ChartTools.J(pnCenter, pnTip, pnLine))
					{
						pnLoc0 = pnLine[0]; pnLoc1 = pnLine[iArcPointCount - 1];
						bIntersected = true;
						bArcBottomLeft = true;
					}
				}
				if (!bIntersected)
				{
					pnLine = global::A.LF.G(vArcTopRight);
					if (ChartTools.J(pnCenter, pnTip, pnLine))
					{
						pnLoc0 = pnLine[0]; pnLoc1 = pnLine[iArcPointCount - 1];
						bIntersected = true;
						bArcTopRight = true;
					}
				}
				if (!bIntersected)
				{
					pnLine = global::A.LF.G(vArcBottomRight);
					if (ChartTools.J(pnCenter, pnTip, pnLine))
					{
						pnLoc0 = pnLine[0]; pnLoc1 = pnLine[iArcPointCount - 1];
						bIntersected = true;
						bArcBottomRight = true;
					}
				}
			}

			bool bSideIntersected = bBottom || bLeft || bTop || bRight;
			bool bArcIntersected = bArcBottomLeft || bArcBottomRight || bArcTopLeft || bArcTopRight;

			if (bSideIntersected)
			{
				PointFloat pnLocA = ChartTools.SolvePointBetweenPoints(pnLoc0, pnLoc1, 0.25f);
				PointFloat pnLocB = ChartTools.SolvePointBetweenPoints(pnLoc0, pnLoc1, 0.5f);
				PointFloat pnLocC = ChartTools.SolvePointBetweenPoints(pnLoc0, pnLoc1, 0.75f);
				float fADistanceToTip = (pnTip.X - pnLocA.X) * (pnTip.X - pnLocA.X) + (pnTip.Y - pnLocA.Y) * (pnTip.Y - pnLocA.Y);
				float fCDistanceToTip = (pnTip.X - pnLocC.X) * (pnTip.X - pnLocC.X) + (pnTip.Y - pnLocC.Y) * (pnTip.Y - pnLocC.Y);
				if (fADistanceToTip < fCDistanceToTip)
				{
					pnLoc0 = pnLocA;
					pnLoc1 = pnLocB;
				}
				else
				{
					pnLoc0 = pnLocB;
					pnLoc1 = pnLocC;
				}
			}

			int iTriangleCount = iSegments + 6;
			if (bArcIntersected)
				iTriangleCount = iSegments * 3 / 4 + 2 + 6;
			else if (bSideIntersected)
				iTriangleCount = iSegments + 6 + 1;

			int iItemCount = iTriangleCount * 3;
			PointFloat[] pPointsBottom = new PointFloat[iItemCount];
			int n = 0;

			//Corner top-left
			if (bArcTopLeft)
			{
				pPointsBottom[n++] = pnLoc0;
				pPointsBottom[n++] = pnLoc1;
				pPointsBottom[n++] = new PointFloat(vInnerTopLeft.X, vInnerTopLeft.Y);
				pPointsBottom[n++] = pnLoc0;
				pPointsBottom[n++] = pnTip;
				pPointsBottom[n++] = pnLoc1;
			}
			else
			{
				for (int i = 0; i < iQuarter; i++)
				{
					pPointsBottom[n++] = new PointFloat(vArcTopLeft[i].X, vArcTopLeft[i].Y);
					pPointsBottom[n++] = new PointFloat(vArcTopLeft[i + 1].X, vArcTopLeft[i + 1].Y);
					pPointsBottom[n++] = new PointFloat(vInnerTopLeft.X, vInnerTopLeft.Y);
				}
			}

			//Corner bottom-left
			if (bArcBottomLeft)
			{
				pPointsBottom[n++] = pnLoc0;
				pPointsBottom[n++] = pnLoc1;
				pPointsBottom[n++] = new PointFloat(vInnerBottomLeft.X, vInnerBottomLeft.Y);
				pPointsBottom[n++] = pnLoc0;
				pPointsBottom[n++] = pnTip;
				pPointsBottom[n++] = pnLoc1;
			}
			else
			{
				for (int i = 0; i < iQuarter; i++)
				{
					pPointsBottom[n++] = new PointFloat(vArcBottomLeft[i].X, vArcBottomLeft[i].Y);
					pPointsBottom[n++] = new PointFloat(vArcBottomLeft[i + 1].X, vArcBottomLeft[i + 1].Y);
					pPointsBottom[n++] = new PointFloat(vInnerBottomLeft.X, vInnerBottomLeft.Y);
				}
			}

			//Corner bottom-right
			if (bArcBottomRight)
			{
				pPointsBottom[n++] = pnLoc0;
				pPointsBottom[n++] = pnLoc1;
				pPointsBottom[n++] = new PointFloat(vInnerBottomRight.X, vInnerBottomRight.Y);
				pPointsBottom[n++] = pnLoc0;
				pPointsBottom[n++] = pnTip;
				pPointsBottom[n++] = pnLoc1;
			}
			else
			{
				for (int i = 0; i < iQuarter; i++)
				{
					pPointsBottom[n++] = new PointFloat(vArcBottomRight[i].X, vArcBottomRight[i].Y);
					pPointsBottom[n++] = new PointFloat(vArcBottomRight[i + 1].X, vArcBottomRight[i + 1].Y);
					pPointsBottom[n++] = new PointFloat(vInnerBottomRight.X, vInnerBottomRight.Y);
				}
			}

			//Corner top-right
			if (bArcTopRight)
			{
				pPointsBottom[n++] = pnLoc0;
				pPointsBottom[n++] = pnLoc1;
				pPointsBottom[n++] = new PointFloat(vInnerTopRight.X, vInnerTopRight.Y);
				pPointsBottom[n++] = pnLoc0;
				pPointsBottom[n++] = pnTip;
				pPointsBottom[n++] = pnLoc1;
			}
			else
			{
				for (int i = 0; i < iQuarter; i++)
				{
					pPointsBottom[n++] = new PointFloat(vArcTopRight[i].X, vArcTopRight[i].Y);
					pPointsBottom[n++] = new PointFloat(vArcTopRight[i + 1].X, vArcTopRight[i + 1].Y);
					pPointsBottom[n++] = new PointFloat(vInnerTopRight.X, vInnerTopRight.Y);
				}
			}

			//Top band
			pPointsBottom[n++] = new PointFloat(vTopLeft.X, vTopLeft.Y);
			// Top band here is the rectangle from (r, 0) to (w - r, r), between the top edge and
			// the inner corner points.
			pPointsBottom[n++] = new PointFloat(vInnerTopRight.X, vInnerTopRight.Y);
			pPointsBottom[n++] = new PointFloat(vInnerTopLeft.X, vInnerTopLeft.Y);
			pPointsBottom[n++] = new PointFloat(vTopLeft.X, vTopLeft.Y);
			pPointsBottom[n++] = new PointFloat(vTopRight.X, vTopRight.Y);
			pPointsBottom[n++] = new PointFloat(vInnerTopRight.X, vInnerTopRight.Y);

			//Bottom band
			pPointsBottom[n++] = new PointFloat(vInnerBottomLeft.X, vInnerBottomLeft.Y);
			// Bottom band is the rectangle from (r, h - r) to (w - r, h).
			pPointsBottom[n++] = new PointFloat(vBottomRight.X, vBottomRight.Y);
			pPointsBottom[n++] = new PointFloat(vBottomLeft.X, vBottomLeft.Y);
			pPointsBottom[n++] = new PointFloat(vInnerBottomLeft.X, vInnerBottomLeft.Y);
			pPointsBottom[n++] = new PointFloat(vInnerBottomRight.X, vInnerBottomRight.Y);
			pPointsBottom[n++] = new PointFloat(vBottomRight.X, vBottomRight.Y);

			//Middle band
			pPointsBottom[n++] = new PointFloat(vLeftTop.X, vLeftTop.Y);
			pPointsBottom[n++] = new PointFloat(vRightBottom.X, vRightBottom.Y);
			pPointsBottom[n++] = new PointFloat(vLeftBottom.X, vLeftBottom.Y);
			pPointsBottom[n++] = new PointFloat(vLeftTop.X, vLeftTop.Y);
			pPointsBottom[n++] = new PointFloat(vRightTop.X, vRightTop.Y);
			pPointsBottom[n++] = new PointFloat(vRightBottom.X, vRightBottom.Y);

			//Callout tip on a side
			if (bTop || bRight)
			{
				pPointsBottom[n++] = pnLoc0;
				pPointsBottom[n++] = pnTip;
				pPointsBottom[n++] = pnLoc1;
			}
			else if (bLeft || bBottom)
			{
				pPointsBottom[n++] = pnLoc0;
				pPointsBottom[n++] = pnLoc1;
				pPointsBottom[n++] = pnTip;
			}

			if (n != iItemCount)
				Array.Resize(ref pPointsBottom, n);

			rdBottom = this.B.QAB.UB(pPointsBottom, System.Drawing.Color.FromArgb(m_ciStencilColor), false);

			// Only the border is built here; the graphics path has no selection outline.
			if (m_bBorderVisible)
			{
				int iBorderCount = 8 + 4 * (iQuarter - 1) + 1;
				if (bArcIntersected)
					iBorderCount = 3 * (iQuarter + 1) + 3 + 1;
				else if (bSideIntersected)
					iBorderCount = 4 * (iQuarter + 1) + 3 + 1;

				PointFloat[] pPointsBorder = new PointFloat[iBorderCount];
				int b = 0;
				if (bArcTopLeft)
				{
					pPointsBorder[b++] = pnLoc0;
					pPointsBorder[b++] = pnTip;
					pPointsBorder[b++] = pnLoc1;
				}
				else
				{
					for (int i = 0; i < iArcPointCount; i++)
						pPointsBorder[b++] = new PointFloat(vArcTopLeft[i].X, vArcTopLeft[i].Y);
				}
				if (bTop)
				{
					pPointsBorder[b++] = pnLoc0;
					pPointsBorder[b++] = pnTip;
					pPointsBorder[b++] = pnLoc1;
				}
				if (bArcTopRight)
				{
					pPointsBorder[b++] = pnLoc0;
					pPointsBorder[b++] = pnTip;
					pPointsBorder[b++] = pnLoc1;
				}
				else
				{
					for (int i = 0; i < iArcPointCount; i++)
						pPointsBorder[b++] = new PointFloat(vArcTopRight[i].X, vArcTopRight[i].Y);
				}
				if (bRight)
				{
					pPointsBorder[b++] = pnLoc0;
					pPointsBorder[b++] = pnTip;
					pPointsBorder[b++] = pnLoc1;
				}
				if (bArcBottomRight)
				{
					pPointsBorder[b++] = pnLoc0;
					pPointsBorder[b++] = pnTip;
					pPointsBorder[b++] = pnLoc1;
				}
				else
				{
					for (int i = 0; i < iArcPointCount; i++)
						pPointsBorder[b++] = new PointFloat(vArcBottomRight[i].X, vArcBottomRight[i].Y);
				}
				if (bBottom)
				{
					pPointsBorder[b++] = pnLoc1;
					pPointsBorder[b++] = pnTip;
					pPointsBorder[b++] = pnLoc0;
				}
				if (bArcBottomLeft)
				{
					pPointsBorder[b++] = pnLoc0;
					pPointsBorder[b++] = pnTip;
					pPointsBorder[b++] = pnLoc1;
				}
				else
				{
					for (int i = 0; i < iArcPointCount; i++)
						pPointsBorder[b++] = new PointFloat(vArcBottomLeft[i].X, vArcBottomLeft[i].Y);
				}
				if (bLeft)
				{
					pPointsBorder[b++] = pnLoc1;
					pPointsBorder[b++] = pnTip;
					pPointsBorder[b++] = pnLoc0;
				}
				pPointsBorder[b++] = pPointsBorder[0];

				rdBorder = this.B.QAB.IB(pPointsBorder, false, m_lineStyleBorder, true);
			}
		}

		/// <summary>Make ellipse graphics.</summary>
		private void MakeEllipseGraphics(SharpDX.Matrix mTransform, PointFloat pnCenter, SharpDX.Vector2[] vCorners, out A.XG rdBottom, out A.XG rdBorder)
		{
			rdBottom = null;
			rdBorder = null;

			// Same segment rule and fan as MakeEllipse, using m_sizMain.
			double dMaxSize = m_sizMain.Width;
			if (m_sizMain.Height > dMaxSize)
				dMaxSize = m_sizMain.Height;

			int iSegments = 4 + 2 * (int)Math.Sqrt(2.0 * dMaxSize);
			SharpDX.Vector2 vRadius = new SharpDX.Vector2(0.5f, 0f);
			SharpDX.Matrix mRotation = SharpDX.Matrix.Identity;
			SharpDX.Vector2[] vCircle = new SharpDX.Vector2[iSegments];
			for (int i = 0; i < iSegments; i++)
			{
				vCircle[i] = SharpDX.Vector2.TransformCoordinate(vRadius, mRotation);
				mRotation = SharpDX.Matrix.RotationZ((i + 1) * 2f * 3.1415927f / iSegments);
			}

			SharpDX.Matrix mScale = SharpDX.Matrix.Scaling(m_sizMain.Width, m_sizMain.Height, 1f);
			SharpDX.Matrix mCenter = SharpDX.Matrix.Translation(m_sizMain.Width / 2f, m_sizMain.Height / 2f, 0f);
			SharpDX.Matrix mEllipse = mScale * mCenter * mTransform;
			SharpDX.Vector2.TransformCoordinate(vCircle, ref mEllipse, vCircle);

			int iItemCount = iSegments * 3;
			PointFloat[] pPointsBottom = new PointFloat[iItemCount];
			int n = 0;
			for (int i = 0; i < iSegments; i++)
			{
				int iNext = (i >= iSegments - 1) ? 0 : i + 1;
				pPointsBottom[n++] = new PointFloat(vCircle[i].X, vCircle[i].Y);
				pPointsBottom[n++] = new PointFloat(vCircle[iNext].X, vCircle[iNext].Y);
				pPointsBottom[n++] = pnCenter;
			}
			if (n != iItemCount)
				Array.Resize(ref pPointsBottom, n);

			rdBottom = this.B.QAB.UB(pPointsBottom, System.Drawing.Color.FromArgb(m_ciStencilColor), false);

			if (m_bBorderVisible)
			{
				PointFloat[] pPointsBorder = new PointFloat[iSegments + 1];
				int b = 0;
				for (int i = 0; i < iSegments; i++)
					pPointsBorder[b++] = new PointFloat(vCircle[i].X, vCircle[i].Y);
				pPointsBorder[b++] = new PointFloat(vCircle[0].X, vCircle[0].Y);

				rdBorder = this.B.QAB.IB(pPointsBorder, false, m_lineStyleBorder, true);
			}
		}

		/// <summary>Make triangle graphics.</summary>
		private void MakeTriangleGraphics(SharpDX.Matrix mTransform, PointFloat pnCenter, SharpDX.Vector2[] vCorners, out A.XG rdBottom, out A.XG rdBorder)
		{
			rdBottom = null;
			rdBorder = null;

			// Same downward-pointing triangle as MakeTriangle.
			PointFloat[] pnTriangle = new PointFloat[3];
			pnTriangle[0] = new PointFloat(vCorners[0].X, vCorners[0].Y);
			pnTriangle[1] = new PointFloat(vCorners[1].X, vCorners[1].Y);
			pnTriangle[2] = new PointFloat((vCorners[2].X + vCorners[3].X) / 2f, (vCorners[2].Y + vCorners[3].Y) / 2f);

			PointFloat[] pPointsBottom = new PointFloat[3];
			pPointsBottom[0] = pnTriangle[0];
			pPointsBottom[1] = pnTriangle[1];
			pPointsBottom[2] = pnTriangle[2];

			rdBottom = this.B.QAB.UB(pPointsBottom, System.Drawing.Color.FromArgb(m_ciStencilColor), false);

			if (m_bBorderVisible)
			{
				PointFloat[] pPointsBorder = new PointFloat[4];
				int b = 0;
				for (int i = 0; i < 3; i++)
					pPointsBorder[b++] = pnTriangle[i];
				pPointsBorder[b++] = pnTriangle[0];

				rdBorder = this.B.QAB.IB(pPointsBorder, false, m_lineStyleBorder, true);
			}
		}

		/// <summary>Make mouse-interactive nibs of the selected annotation.</summary>
		internal void MakeNibs(SharpDX.Vector2[] vCorners, PointFloat pnAnchorNib, PointFloat pnTargetNib, out A.XI[] rdNibsResize, out A.XI rdNibRotate, out A.XI rdNibAnchorAdjust, out A.XI rdNibTargetMove)
		{
			rdNibsResize = null;
			rdNibRotate = null;
			rdNibAnchorAdjust = null;
			rdNibTargetMove = null;

			// Side midpoints come from the transformed corners, so the nibs follow the rotation.
			PointFloat pntTopMiddle = new PointFloat((vCorners[0].X + vCorners[1].X) / 2f, (vCorners[0].Y + vCorners[1].Y) / 2f);
			PointFloat pntLeftMiddle = new PointFloat((vCorners[0].X + vCorners[2].X) / 2f, (vCorners[0].Y + vCorners[2].Y) / 2f);
			PointFloat pntRightMiddle = new PointFloat((vCorners[1].X + vCorners[3].X) / 2f, (vCorners[1].Y + vCorners[3].Y) / 2f);
			PointFloat pntBottomMiddle = new PointFloat((vCorners[2].X + vCorners[3].X) / 2f, (vCorners[2].Y + vCorners[3].Y) / 2f);

			//Determine colors from nib style
			System.Drawing.Color color = m_nibStyle.m_color;
			// Half-brightness and tenth-brightness shades of the nib color with the nib alpha:
			// (200, 100, 50) gives (100, 50, 25) and (20, 10, 5).
			System.Drawing.Color colorHalf = System.Drawing.Color.FromArgb(m_nibStyle.m_iAlpha,
				m_nibStyle.m_color.R / 2,
				m_nibStyle.m_color.G / 2,
				m_nibStyle.m_color.B / 2);
			System.Drawing.Color colorDark = System.Drawing.Color.FromArgb(m_nibStyle.m_iAlpha,
				m_nibStyle.m_color.R / 10,
				m_nibStyle.m_color.G / 10,
				m_nibStyle.m_color.B / 10);

			if (m_bAllowResizeByMouse)
			{
				rdNibsResize = new A.XI[8];
				PointFloat[] pnPointSelectResize = new PointFloat[4];
				for (int i = 0; i < 4; i++)
					pnPointSelectResize[i] = new PointFloat(vCorners[i].X, vCorners[i].Y);

				// Nib sizes scale with the style's size factor: 7 for resize, 12 by 14 for rotate,
				// 13 for anchor and 11 for target.
				float fNibWidth = (float)(7.0 * m_nibStyle.m_dSizeFactor);
				float fNibHeight = (float)(7.0 * m_nibStyle.m_dSizeFactor);
				// Corner nibs turn 45 degrees more than the box; the side nibs below turn with the
				// box only.
				PointShapeStyle nibStyle = new PointShapeStyle(null, Shape.Rectangle,
					color, colorDark, System.Drawing.Color.Transparent, colorHalf, fNibWidth, fNibHeight,
					1f,
					(float)m_dAngle + 45f, GradientFillPoint.Edge, Direction.Down, null);

				for (int i = 0; i < 4; i++)
					rdNibsResize[i] = this.B.m_rd.AI(new PointFloat[] { pnPointSelectResize[i] }, nibStyle, false, false);

				PointShapeStyle nibStyleSide = new PointShapeStyle(null, Shape.Rectangle,
					color, colorDark, System.Drawing.Color.Transparent, colorHalf, fNibWidth, fNibHeight,
					1f,
					(float)m_dAngle, GradientFillPoint.Edge, Direction.Down, null);

				rdNibsResize[4] = this.B.m_rd.AI(new PointFloat[] { pntTopMiddle }, nibStyleSide, false, false);
				rdNibsResize[5] = this.B.m_rd.AI(new PointFloat[] { pntRightMiddle }, nibStyleSide, false, false);
				rdNibsResize[6] = this.B.m_rd.AI(new PointFloat[] { pntBottomMiddle }, nibStyleSide, false, false);
				rdNibsResize[7] = this.B.m_rd.AI(new PointFloat[] { pntLeftMiddle }, nibStyleSide, false, false);
			}

			//Rotate nib
			if (m_bAllowRotateByMouse)
			{
				float fNibWidth = (float)(12.0 * m_nibStyle.m_dSizeFactor);
				float fNibHeight = (float)(14.0 * m_nibStyle.m_dSizeFactor);
				PointShapeStyle nibRotateStyle = new PointShapeStyle(null, Shape.Flag,
					color, colorDark, colorDark, colorDark, fNibWidth, fNibHeight,
					1f,
					(float)m_dAngle, GradientFillPoint.Edge, Direction.Down, null);
				// The rotate nib shares the top-middle point with resize nib 4. TestNibs checks
				// resize nibs first, so a point over both counts as resize.
				rdNibRotate = this.B.m_rd.AI(new PointFloat[] { pntTopMiddle }, nibRotateStyle, false, false);
			}

			//Anchor adjust nib
			if (m_bAllowAnchorAdjustByMouse)
			{
				float fNibWidth = (float)(13.0 * m_nibStyle.m_dSizeFactor);
				float fNibHeight = (float)(13.0 * m_nibStyle.m_dSizeFactor);
				PointShapeStyle nibAnchorAdjustStyle = new PointShapeStyle(null, Shape.Circle,
					color, colorDark, System.Drawing.Color.Transparent, colorHalf, fNibWidth, fNibHeight,
					1f,
					(float)m_dAngle, GradientFillPoint.Edge, Direction.Down, null);
				// The anchor nib sits at the location passed in, which is where the anchor lands
				// after the transform.
				rdNibAnchorAdjust = this.B.m_rd.AI(new PointFloat[] { pnAnchorNib }, nibAnchorAdjustStyle, false, false);
			}

			//Target move nib
			if (m_bAllowTargetMoveByMouse)
			{
				float fNibWidth = (float)(11.0 * m_nibStyle.m_dSizeFactor);
				float fNibHeight = (float)(11.0 * m_nibStyle.m_dSizeFactor);
				PointShapeStyle nibTargetMoveStyle = new PointShapeStyle(null, Shape.Cross,
					color, colorDark, System.Drawing.Color.Transparent, colorHalf, fNibWidth, fNibHeight,
					1f,
					0f, GradientFillPoint.Edge, Direction.Down, null);
				// The target cross is drawn at angle 0 regardless of the box rotation.
				rdNibTargetMove = this.B.m_rd.AI(new PointFloat[] { pnTargetNib }, nibTargetMoveStyle, false, false);
			}
		}
		#endregion

		#region Mouse interaction
		internal override bool LOB(System.Windows.Input.MouseEventArgs e, MouseEventType eventType, A.HI hitInfo, bool bSkipCursorChange, bool bOutsideGraphMargins)
		{
			// The previous hover result is kept for the change test below. m_whatWasTested is
			// cleared so the nib branches act only on a value set again afterwards; IsMouseOver
			// and TestNibs are the methods here that set it.
			WhatWasTested testedBefore = m_whatWasTested;
			m_whatWasTested = WhatWasTested.Nothing;

			// Hidden annotations, and annotations with mouse interaction off, take no part.
			if (!m_bVisible || !m_bMouseInteraction)
				return false;

			if (null == this.B)
				return false;

			float fMouseX = this.B.m_iMouseX;
			float fMouseY = this.B.WAB;
			// DetectMouseOverSweepPageIndex returns 0 in this class; a return of -1 makes the drag
			// branches below skip their work.
			int iViewIndex = DetectMouseOverSweepPageIndex((int)fMouseX);

			bool bSelectedBefore = O;
			// The base call's result is the default return value. A change it makes to O is pushed
			// into the Selected property so the getter matches.
			bool bResult = base.LOB(e, eventType, global::A.HI.C, bSkipCursorChange, bOutsideGraphMargins);
			if (bSelectedBefore != O)
				this.SetCurrentValue(SelectedProperty, O);

			//Shift snaps rotation angle and keeps aspect ratio in resizing
			System.Windows.Input.ModifierKeys modifiers = this.B.DZC();
			// Besides snapping rotation and keeping the ratio in corner resizing, Shift makes a
			// side resize move the opposite side by the same amount.
			bool bShiftDown = (modifiers & System.Windows.Input.ModifierKeys.Shift) != 0;

			System.Windows.Input.MouseButtonEventArgs buttonArgs = e as System.Windows.Input.MouseButtonEventArgs;
			// Left counts as down when it is held during a move or is the button of a button
			// event; any button event counts as active.
			bool bLeftDown = e.LeftButton == System.Windows.Input.MouseButtonState.Pressed;
			if (buttonArgs != null)
				bLeftDown |= buttonArgs.ChangedButton == System.Windows.Input.MouseButton.Left;

			bool bButtonActive = bLeftDown;
			if (buttonArgs != null)
				bButtonActive = true;

			// These states return true before any location, size or selection change.
			if (K == MouseItemBase.ObjectMouseState.OtherMouseButtonOpen
				|| K == MouseItemBase.ObjectMouseState.OtherMouseButtonRelease
				|| K == MouseItemBase.ObjectMouseState.OtherMouseButtonSelected
				|| K == MouseItemBase.ObjectMouseState.OtherMouseButtonSelecting)
			{
				//Mouse event caused by panning & zooming
				return true;
			}

			bool bIsOutsideViewMargins = false;
			// Margin limiting applies only to AnnotationXY with m_bLimitInsideGraphMargins; then
			// presses, clicks and drags outside the graph margins change nothing.
			if (this is AnnotationXY && ((AnnotationXY)this).m_bLimitInsideGraphMargins)
			{
				if (bOutsideGraphMargins)
					bIsOutsideViewMargins = true;
			}

			if (eventType == MouseEventType.Down && !bIsOutsideViewMargins)
			{
				// The screen location is saved only in screen-coordinate mode; the relative offset
				// is saved in every mode.
				if (m_locationCoordSystem == CoordinateSystem.ScreenCoordinates)
				{
					m_pnMouseDownLocationScreenCoords.X = m_pnLocationScreenCoords.m_fX;
					m_pnMouseDownLocationScreenCoords.Y = m_pnLocationScreenCoords.m_fY;
				}
				m_pnMouseDownLocationRelativeOffset.X = m_pnLocationRelativeOffset.m_fX;
				m_pnMouseDownLocationRelativeOffset.Y = m_pnLocationRelativeOffset.m_fY;
			}

			if (eventType == MouseEventType.Clicked && !bIsOutsideViewMargins)
			{
				// A click on an annotation that is selected or hovered while idle selects it if
				// resize, rotate or anchor adjustment is allowed; TargetMoveByMouse alone is not
				// enough.
				if (K == MouseItemBase.ObjectMouseState.Selected
					|| K == MouseItemBase.ObjectMouseState.IdleMouseOver)
				{
					//Select
					if (m_bAllowResizeByMouse
						|| m_bAllowRotateByMouse
						|| m_bAllowAnchorAdjustByMouse)
					{
						O = true;
						this.SetCurrentValue(SelectedProperty, O);
						bResult = true;
						M = true;
						ClearRenderValues();
					}
				}

				// ContextMenuSelecting clears the selection.
				if (K == MouseItemBase.ObjectMouseState.ContextMenuSelecting)
				{
					O = false;
					this.SetCurrentValue(SelectedProperty, O);
					bResult = true;
					M = true;
					ClearRenderValues();
				}
				// Clicks always end here, without reaching the drag handling.
				return bResult;
			}

			// At the press the cursor, offset and anchor are saved, and the view's drawn box,
			// size, location, center and target are copied, so later moves are measured against
			// fixed values.
			if (K == MouseItemBase.ObjectMouseState.Selecting && !bIsOutsideViewMargins)
			{
				//Store mouse coords and state on mouse down
				m_pnMouseDown.X = fMouseX;
				m_pnMouseDown.Y = fMouseY;
				m_pnMouseDownLocationRelativeOffset.X = m_pnLocationRelativeOffset.m_fX;
				m_pnMouseDownLocationRelativeOffset.Y = m_pnLocationRelativeOffset.m_fY;
				m_pnMouseDownAnchor.X = m_pnAnchor.m_fX;
				m_pnMouseDownAnchor.Y = m_pnAnchor.m_fY;

				// ResetWheelState is empty in this class; subclasses hook the press here.
				ResetWheelState();

				//Store mouse down render time values for rotation/resizing etc.
				if (iViewIndex == 0)
				{
					for (int i = 0; i < 4; i++)
						m_pnMouseDownRenderBoxMain[i] = m_pnMainRenderBoxPointsDrawn[i];
					m_sizMouseDownMain = m_sizMain;
					m_pnMouseDownLocationMain = m_pnLocationMain;
					m_pnMouseDownCenterMain = m_pnRenderBoxCenter0;
					m_pnMouseDownTargetMain.X = m_pnTargetMain.X;
					m_pnMouseDownTargetMain.Y = m_pnTargetMain.Y;
				}
				else if (iViewIndex == 1)
				{
					for (int i = 0; i < 4; i++)
						m_pnMouseDownRenderBoxSub[i] = m_pnSubRenderBoxPointsDrawn[i];
					m_sizMouseDownSub = m_sizSub;
					m_pnMouseDownLocationSub = m_pnLocationSub;
					m_pnMouseDownCenterSub = m_pnRenderBoxCenter1;
					m_pnMouseDownTargetSub.X = m_pnTargetSub.X;
					m_pnMouseDownTargetSub.Y = m_pnTargetSub.Y;
				}
			}

			if (O)
			{
				bResult = true;

				// Defaults to the main snapshot, which is also used for a view index of -1.
				PointFloat[] pnMouseDownBox = m_pnMouseDownRenderBoxMain;
				if (iViewIndex == 0)
					pnMouseDownBox = m_pnMouseDownRenderBoxMain;
				else if (iViewIndex == 1)
					pnMouseDownBox = m_pnMouseDownRenderBoxSub;

				if (K == MouseItemBase.ObjectMouseState.Selecting && !bIsOutsideViewMargins)
				{
					// An anchor-nib press returns at once with the AnchorAdjust action set; later
					// move events do the work.
					if (WhatWasTested.AnchorAdjustNib == m_whatWasTested)
					{
						m_actionInUse = ActionInUse.AnchorAdjust;
						if (!bSkipCursorChange)
							SetChartCursor(System.Windows.Input.Cursors.Hand);
						return true;
					}

					if (WhatWasTested.ResizeNib == m_whatWasTested)
					{
						if (!bSkipCursorChange)
							SetChartCursor(System.Windows.Input.Cursors.SizeAll);
						// HandleMouseOverResizeNib sets the Resize action and state; TestNibs has
						// already recorded the nib index.
						HandleMouseOverResizeNib();
					}
					else if (WhatWasTested.RotateNib == m_whatWasTested)
					{
						m_actionInUse = ActionInUse.Rotate;
						m_dInitialAngle = m_dAngle;
						// The pointer angle is measured from the location with y flipped (location
						// Y minus mouse Y), so Atan2 grows counterclockwise on screen. Dividing
						// both parts by the length does not change Atan2's result.
						double dRotateX = 0.0;
						double dRotateY = 0.0;
						if (iViewIndex == 0)
						{
							dRotateX = fMouseX - m_pnLocationMain.X;
							dRotateY = m_pnLocationMain.Y - fMouseY;
						}
						else if (iViewIndex == 1)
						{
							dRotateX = fMouseX - m_pnLocationSub.X;
							dRotateY = m_pnLocationSub.Y - fMouseY;
						}
						double dRotateLen = Math.Sqrt(dRotateX * dRotateX + dRotateY * dRotateY);
						dRotateX /= dRotateLen;
						dRotateY /= dRotateLen;
						m_dMouseDownPointerAngle = Math.Atan2(dRotateY, dRotateX);
						m_dMouseDownAngle = m_dAngle;
						if (!bSkipCursorChange)
							SetChartCursor(MouseCursors.Rotate);
						K = MouseItemBase.ObjectMouseState.Rotate;
					}
					else if (WhatWasTested.TargetMoveNib == m_whatWasTested)
					{
						HandleMouseOverTargetNib();
					}
				}

				// A plain hover that moves onto a different part (a nib or the body) sets M and
				// returns without moving anything.
				if (eventType == MouseEventType.Moved && !bButtonActive && !bIsOutsideViewMargins && testedBefore != m_whatWasTested)
				{
					M = true;
					return true;
				}

				if (eventType == MouseEventType.Moved)
				{
					// Drags need the left button, a view index other than -1 and a position inside
					// the margins.
					if (bLeftDown && iViewIndex != -1 && !bIsOutsideViewMargins)
					{
						PointFloat pnLocationOnMouseDown = new PointFloat(0f, 0f);
						PointFloat pnTargetOnMouseDown = new PointFloat(0f, 0f);
						PointFloat pnCenterOnMouseDown = new PointFloat(0f, 0f);
						if (iViewIndex == 0)
						{
							pnLocationOnMouseDown = m_pnMouseDownLocationMain;
							pnTargetOnMouseDown = m_pnMouseDownTargetMain;
							pnCenterOnMouseDown = m_pnMouseDownCenterMain;
						}
						else if (iViewIndex == 1)
						{
							pnLocationOnMouseDown = m_pnMouseDownLocationSub;
							pnTargetOnMouseDown = m_pnMouseDownTargetSub;
							pnCenterOnMouseDown = m_pnMouseDownCenterSub;
						}

						if (m_actionInUse == ActionInUse.Rotate)
						{
							//Rotation is being done.
							double dRotateX = 0.0;
							double dRotateY = 0.0;
							if (iViewIndex == 0)
							{
								dRotateX = fMouseX - m_pnLocationMain.X;
								dRotateY = m_pnLocationMain.Y - fMouseY;
							}
							else if (iViewIndex == 1)
							{
								dRotateX = fMouseX - m_pnLocationSub.X;
								dRotateY = m_pnLocationSub.Y - fMouseY;
							}
							double dRotateLen = Math.Sqrt(dRotateX * dRotateX + dRotateY * dRotateY);
							dRotateX /= dRotateLen;
							dRotateY /= dRotateLen;
							// The delta is in radians and jumps by 2π when the pointer crosses the
							// negative x axis; the % 360 below absorbs that jump.
							double dRotateDelta = Math.Atan2(dRotateY, dRotateX) - m_dMouseDownPointerAngle;

							m_dAngle = m_dMouseDownAngle + MathRoutines.RadiansAsDegrees(dRotateDelta);
							// C#'s % keeps the sign: 370 gives 10 and -370 gives -10.
							m_dAngle %= 360.0;

							//Snap to closest 15 degree step when SHIFT is pressed
							if (bShiftDown)
							{
								// Snaps to the nearer multiple of 15: 37 gives 30 and 38 gives 45.
								// For -37 the remainder is -7, so the candidates are -15 and -30
								// and -30 wins. Equal distances round down.
								double dBestUp = m_dAngle - m_dAngle % 15.0 + 15.0;
								double dBestDown = m_dAngle - m_dAngle % 15.0;
								if (Math.Abs(m_dAngle - dBestUp) < Math.Abs(m_dAngle - dBestDown))
									m_dAngle = dBestUp;
								else
									m_dAngle = dBestDown;
							}

							// RotateAngleChanged finds the field already equal and returns without
							// calling FQB.
							this.SetCurrentValue(RotateAngleProperty, m_dAngle);

							bool bCancelRendering = false;
							uint uiFlags = 0u;
							if (RotatedByMouse != null)
								RotatedByMouse(this, m_dAngle, ref bCancelRendering);
							// A handler that sets cancelRendering adds 32768u to the flags sent
							// through ChildPropertyChanged; every ByMouse event in this method
							// follows the same pattern.
							if (bCancelRendering)
								uiFlags |= 32768u;
							ChildPropertyChanged(this, this, uiFlags, "");
						}
						else if (m_actionInUse == ActionInUse.Resize && m_iMouseDownOverNibIndex >= 0 && iViewIndex != -1)
						{
							//Resizing is in progress
							float fLeft = 0f;
							float fRight = 0f;
							float fTop = 0f;
							float fBottom = 0f;
							float fHalfWidth = 0f;
							float fHalfHeight = 0f;
							if (iViewIndex == 0)
							{
								// Half sizes come from the size at the press, so the result
								// depends only on the total mouse travel.
								fHalfWidth = m_sizMouseDownMain.Width / 2f;
								fHalfHeight = m_sizMouseDownMain.Height / 2f;
							}
							else if (iViewIndex == 1)
							{
								fHalfWidth = m_sizMouseDownSub.Width / 2f;
								fHalfHeight = m_sizMouseDownSub.Height / 2f;
							}

							// Nib indexes follow MakeNibs: 0 top-left, 1 top-right, 2 bottom-left,
							// 3 bottom-right, 4 top, 5 right, 6 bottom, 7 left. Corner nibs change
							// two sides and side nibs change one.
							switch (m_iMouseDownOverNibIndex)
							{
								case 0:
									if (bShiftDown)
									{
										// With Shift the corner moves along the diagonal, and the
										// change is split in the ratio of the half sizes. Example:
										// half sizes 50 x 25, diagonal about 55.9, change 11.18
										// give top 5 and left 10, keeping the 2:1 ratio.
										float fHalfDiagonal = (float)Math.Sqrt(fHalfWidth * fHalfWidth + fHalfHeight * fHalfHeight);
										float fChange = CalcResizeCorner(pnMouseDownBox[0], fMouseX, fMouseY, fHalfDiagonal, pnCenterOnMouseDown);
										fTop = fChange * fHalfHeight / fHalfDiagonal;
										fLeft = fHalfWidth * fChange / fHalfDiagonal;
									}
									else
									{
										fTop = CalcResizeSide(pnMouseDownBox[0], pnMouseDownBox[1], fMouseX, fMouseY, fHalfHeight, pnCenterOnMouseDown);
										fLeft = CalcResizeSide(pnMouseDownBox[0], pnMouseDownBox[2], fMouseX, fMouseY, fHalfWidth, pnCenterOnMouseDown);
									}
									break;
								case 1:
									if (bShiftDown)
									{
										float fHalfDiagonal = (float)Math.Sqrt(fHalfWidth * fHalfWidth + fHalfHeight * fHalfHeight);
										float fChange = CalcResizeCorner(pnMouseDownBox[1], fMouseX, fMouseY, fHalfDiagonal, pnCenterOnMouseDown);
										fTop = fChange * fHalfHeight / fHalfDiagonal;
										fRight = fHalfWidth * fChange / fHalfDiagonal;
									}
									else
									{
										fTop = CalcResizeSide(pnMouseDownBox[0], pnMouseDownBox[1], fMouseX, fMouseY, fHalfHeight, pnCenterOnMouseDown);
										fRight = CalcResizeSide(pnMouseDownBox[1], pnMouseDownBox[3], fMouseX, fMouseY, fHalfWidth, pnCenterOnMouseDown);
									}
									break;
								case 2:
									if (bShiftDown)
									{
										float fHalfDiagonal = (float)Math.Sqrt(fHalfWidth * fHalfWidth + fHalfHeight * fHalfHeight);
										float fChange = CalcResizeCorner(pnMouseDownBox[2], fMouseX, fMouseY, fHalfDiagonal, pnCenterOnMouseDown);
										fBottom = fChange * fHalfHeight / fHalfDiagonal;
										fLeft = fHalfWidth * fChange / fHalfDiagonal;
									}
									else
									{
										fBottom = CalcResizeSide(pnMouseDownBox[2], pnMouseDownBox[3], fMouseX, fMouseY, fHalfHeight, pnCenterOnMouseDown);
										fLeft = CalcResizeSide(pnMouseDownBox[0], pnMouseDownBox[2], fMouseX, fMouseY, fHalfWidth, pnCenterOnMouseDown);
									}
									break;
								case 3:
									if (bShiftDown)
									{
										float fHalfDiagonal = (float)Math.Sqrt(fHalfWidth * fHalfWidth + fHalfHeight * fHalfHeight);
										float fChange = CalcResizeCorner(pnMouseDownBox[3], fMouseX, fMouseY, fHalfDiagonal, pnCenterOnMouseDown);
										fBottom = fChange * fHalfHeight / fHalfDiagonal;
										fRight = fHalfWidth * fChange / fHalfDiagonal;
									}
									else
									{
										fBottom = CalcResizeSide(pnMouseDownBox[2], pnMouseDownBox[3], fMouseX, fMouseY, fHalfHeight, pnCenterOnMouseDown);
										fRight = CalcResizeSide(pnMouseDownBox[1], pnMouseDownBox[3], fMouseX, fMouseY, fHalfWidth, pnCenterOnMouseDown);
									}
									break;
								case 4:
									fTop = CalcResizeSide(pnMouseDownBox[0], pnMouseDownBox[1], fMouseX, fMouseY, fHalfHeight, pnCenterOnMouseDown);
									// With Shift the opposite side gets the same change.
									if (bShiftDown)
										fBottom = fTop;
									break;
								case 5:
									fRight = CalcResizeSide(pnMouseDownBox[1], pnMouseDownBox[3], fMouseX, fMouseY, fHalfWidth, pnCenterOnMouseDown);
									if (bShiftDown)
										fLeft = fRight;
									break;
								case 6:
									fBottom = CalcResizeSide(pnMouseDownBox[2], pnMouseDownBox[3], fMouseX, fMouseY, fHalfHeight, pnCenterOnMouseDown);
									if (bShiftDown)
										fTop = fBottom;
									break;
								case 7:
									fLeft = CalcResizeSide(pnMouseDownBox[0], pnMouseDownBox[2], fMouseX, fMouseY, fHalfWidth, pnCenterOnMouseDown);
									if (bShiftDown)
										fRight = fLeft;
									break;
							}

							// ModifyBox receives the press-time snapshot of the view, with the
							// same location in both location parameters.
							if (iViewIndex == 0)
								ModifyBox(m_pnMouseDownLocationMain, m_pnMouseDownRenderBoxMain, m_sizMouseDownMain, m_pnMouseDownCenterMain, m_pnMouseDownLocationMain, fTop, fRight, fBottom, fLeft);
							else if (iViewIndex == 1)
								ModifyBox(m_pnMouseDownLocationSub, m_pnMouseDownRenderBoxSub, m_sizMouseDownSub, m_pnMouseDownCenterSub, m_pnMouseDownLocationSub, fTop, fRight, fBottom, fLeft);
						}
						else if (m_actionInUse == ActionInUse.AnchorAdjust && iViewIndex != -1)
						{
							//Move the anchor inside the box and keep the box in place
							SharpDX.Vector2 vMouseDownOffset = new SharpDX.Vector2(m_pnMouseDown.X - pnLocationOnMouseDown.X, m_pnMouseDown.Y - pnLocationOnMouseDown.Y);
							// The new location keeps the offset between the cursor and the
							// location at the press, so it moves by the mouse travel.
							float fNewLocationX = fMouseX - vMouseDownOffset.X;
							float fNewLocationY = fMouseY - vMouseDownOffset.Y;
							// Box axes are measured from the bottom-left corner (index 2): vBoxX
							// runs to the bottom-right corner and vBoxY up to the top-left corner.
							SharpDX.Vector2 vBoxX = new SharpDX.Vector2(pnMouseDownBox[3].X - pnMouseDownBox[2].X, pnMouseDownBox[3].Y - pnMouseDownBox[2].Y);
							SharpDX.Vector2 vBoxY = new SharpDX.Vector2(pnMouseDownBox[0].X - pnMouseDownBox[2].X, pnMouseDownBox[0].Y - pnMouseDownBox[2].Y);
							SharpDX.Vector2 vNewLocation = new SharpDX.Vector2(fNewLocationX - pnMouseDownBox[2].X, fNewLocationY - pnMouseDownBox[2].Y);
							float fAnchorX = global::A.LF.F(vNewLocation, vBoxX);
							float fAnchorY = global::A.LF.F(vNewLocation, vBoxY);
							m_pnAnchor.m_fX = fAnchorX;
							// vBoxY points up, the opposite way to anchor Y in the render
							// transform, hence 1 minus the result.
							m_pnAnchor.m_fY = 1f - fAnchorY;
							m_pnAnchor.WRB();

							// The location moves by the mouse travel in whichever system is
							// active. In axis-value mode the virtual MoveValueLocationByMouse does
							// it, and it is empty in this class.
							if (m_locationCoordSystem == CoordinateSystem.AxisValues)
							{
								MoveValueLocationByMouse(fMouseX, fMouseY, pnLocationOnMouseDown);
							}
							else if (m_locationCoordSystem == CoordinateSystem.ScreenCoordinates)
							{
								m_pnLocationScreenCoords.m_fX = m_pnMouseDownLocationScreenCoords.X + (fMouseX - m_pnMouseDown.X);
								m_pnLocationScreenCoords.m_fY = m_pnMouseDownLocationScreenCoords.Y + (fMouseY - m_pnMouseDown.Y);
								m_pnLocationScreenCoords.WRB();
							}
							else if (m_locationCoordSystem == CoordinateSystem.RelativeCoordinatesToTarget)
							{
								m_pnLocationRelativeOffset.m_fX = m_pnMouseDownLocationRelativeOffset.X + (fMouseX - m_pnMouseDown.X);
								m_pnLocationRelativeOffset.m_fY = m_pnMouseDownLocationRelativeOffset.Y + (fMouseY - m_pnMouseDown.Y);
								m_pnLocationRelativeOffset.WRB();
							}

							uint uiFlags = 0u;
							bool bCancelRendering = false;
							if (AnchorAdjustedByMouse != null)
								AnchorAdjustedByMouse(this, m_pnMouseDownAnchor, new PointFloat(m_pnAnchor.m_fX, m_pnAnchor.m_fY), ref bCancelRendering);
							if (bCancelRendering)
								uiFlags |= 32768u;
							ChildPropertyChanged(this, this, uiFlags, "");
						}
						else if (m_actionInUse == ActionInUse.TargetMove && iViewIndex != -1)
						{
							// The offset from the target to the press point goes to
							// MoveTargetLocationByMouse, which is empty in this class.
							PointFloat vMouseDownFromTarget = new PointFloat(m_pnMouseDown.X - pnTargetOnMouseDown.X, m_pnMouseDown.Y - pnTargetOnMouseDown.Y);
							MoveTargetLocationByMouse(fMouseX, fMouseY, vMouseDownFromTarget);

							uint uiFlags = 0u;
							bool bCancelRendering = false;
							InvokeTargetChangedByMouse(ref bCancelRendering);
							if (bCancelRendering)
								uiFlags |= 32768u;
							ChildPropertyChanged(this, this, uiFlags, "");
						}
					}
				}

				//Handle mouse wheel to adjust resizing or rotation
				int iDelta = 0;
				// Non-wheel events pass a delta of 0; HandleMouseWheelStateChanged is called on
				// every event while O is set.
				System.Windows.Input.MouseWheelEventArgs wheelArgs = e as System.Windows.Input.MouseWheelEventArgs;
				if (wheelArgs != null)
					iDelta = wheelArgs.Delta;
				HandleMouseWheelStateChanged(iDelta, eventType);
			}

			if (eventType == MouseEventType.Up)
			{
				//Reset the mouse down values.
				m_iMouseOverNibIndex = -1;
				// Up ends any action; a selected annotation returns here, before the drag code.
				m_iMouseDownOverNibIndex = -1;
				m_actionInUse = ActionInUse.None;

				if (O)
					return bResult;
			}

			if (K == MouseItemBase.ObjectMouseState.Drag && !bIsOutsideViewMargins)
			{
				// A drag that began on a nib keeps its own action; only an idle or already moving
				// annotation is moved.
				if (m_actionInUse == ActionInUse.None || m_actionInUse == ActionInUse.Move)
				{
					m_actionInUse = ActionInUse.Move;
					bResult = true;

					bool bIsInAxisBoundariesMode = false;
					if (m_bMoveByMouse)
					{
						// In axis-value-boundary sizing the drag goes through ModifyBox with the
						// press snapshot rather than through a location field.
						if (this is AnnotationXY && ((AnnotationXY)this).m_sizing == AnnotationXYSizing.AxisValuesBoundaries)
							bIsInAxisBoundariesMode = true;

						if (bIsInAxisBoundariesMode)
						{
							if (iViewIndex == 0)
								ModifyBox(m_pnMouseDownLocationMain, m_pnMouseDownRenderBoxMain, m_sizMouseDownMain, m_pnMouseDownCenterMain, m_pnMouseDownLocationMain, -AB, V, AB, -V);
							else if (iViewIndex == 1)
								ModifyBox(m_pnMouseDownLocationSub, m_pnMouseDownRenderBoxSub, m_sizMouseDownSub, m_pnMouseDownCenterSub, m_pnMouseDownLocationSub, -AB, V, AB, -V);
						}
						else
						{
							//Move Annotation along with mouse.
							bool bCancelRendering = false;
							if (m_locationCoordSystem == CoordinateSystem.AxisValues)
							{
								AdjustLocationAxisValueByMouseMove(iViewIndex);
								InvokeLocationAxisValuesChangedByMouse(ref bCancelRendering);
							}
							else if (m_locationCoordSystem == CoordinateSystem.ScreenCoordinates)
							{
								// The new location is the press location plus V and AB. LOB stored
								// the press location on Down only in screen-coordinate mode.
								m_pnLocationScreenCoords.m_fX = V + m_pnMouseDownLocationScreenCoords.X;
								m_pnLocationScreenCoords.m_fY = AB + m_pnMouseDownLocationScreenCoords.Y;
								m_pnLocationScreenCoords.WRB();
								if (LocationScreenCoordinatesChangedByMouse != null)
									LocationScreenCoordinatesChangedByMouse(this, m_pnLocationScreenCoords.m_fX, m_pnLocationScreenCoords.m_fY, ref bCancelRendering);
							}
							else if (m_locationCoordSystem == CoordinateSystem.RelativeCoordinatesToTarget)
							{
								// The relative offset is the press offset plus V and AB.
								m_pnLocationRelativeOffset.m_fX = V + m_pnMouseDownLocationRelativeOffset.X;
								m_pnLocationRelativeOffset.m_fY = AB + m_pnMouseDownLocationRelativeOffset.Y;
								m_pnLocationRelativeOffset.WRB();
								if (LocationRelativeOffsetChangedByMouse != null)
									LocationRelativeOffsetChangedByMouse(this, m_pnLocationRelativeOffset.m_fX, m_pnLocationRelativeOffset.m_fY, ref bCancelRendering);
							}

							uint uiFlags = 0u;
							if (bCancelRendering)
								uiFlags |= 32768u;
							ChildPropertyChanged(this, this, uiFlags, "");
						}
					}
				}
			}

			return bResult;
		}

		/// <summary>Set cursor according to the mouse state.</summary>
		public override void SetProperCursor()
		{
			// Checks run in priority order: drag, resize, rotate, anchor adjust, hover over a
			// resize nib, then any non-idle state of a selected annotation. The first match sets
			// the cursor.
			if (K == MouseItemBase.ObjectMouseState.Drag)
			{
				SetChartCursor(System.Windows.Input.Cursors.Hand);
				return;
			}
			if (K == MouseItemBase.ObjectMouseState.Resize
				|| m_actionInUse == ActionInUse.Resize
				|| (m_bAllowResizeByMouse && WhatWasTested.ResizeNib == m_whatWasTested))
			{
				SetChartCursor(System.Windows.Input.Cursors.SizeAll);
				return;
			}
			if (K == MouseItemBase.ObjectMouseState.Rotate
				|| m_actionInUse == ActionInUse.Rotate
				|| (m_bAllowRotateByMouse && WhatWasTested.RotateNib == m_whatWasTested))
			{
				SetChartCursor(MouseCursors.Rotate);
				return;
			}
			if (K == MouseItemBase.ObjectMouseState.Selected && m_actionInUse == ActionInUse.AnchorAdjust)
			{
				SetChartCursor(System.Windows.Input.Cursors.Hand);
				return;
			}
			// This second test catches a hover over a resize nib whether or not resizing is
			// allowed.
			if (WhatWasTested.ResizeNib == m_whatWasTested
				|| (m_actionInUse == ActionInUse.Resize && m_iMouseOverNibIndex >= 0))
			{
				SetChartCursor(System.Windows.Input.Cursors.SizeAll);
				return;
			}
			if (O && K != MouseItemBase.ObjectMouseState.Idle)
			{
				SetChartCursor(System.Windows.Input.Cursors.Hand);
				return;
			}
			SetChartCursor(MouseCursors.Default);
		}

		protected virtual int DetectMouseOverSweepPageIndex(int mouseX)
		{
			// All mouse work goes to view 0 unless a subclass overrides this; returning -1
			// disables the drag actions in LOB.
			return 0;
		}

		protected virtual void ResetWheelState()
		{
		}

		protected virtual void AdjustLocationAxisValueByMouseMove(int iMouseOverSweepPageIndex)
		{
		}

		protected virtual void HandleMouseWheelStateChanged(int change, MouseEventType eventType)
		{
		}

		protected virtual void MoveTargetLocationByMouse(float fMouseX, float fMouseY, PointFloat vMouseDownFromTargetRenderCenter)
		{
		}

		protected virtual void MoveValueLocationByMouse(float fMouseX, float fMouseY, PointFloat pnRenderLocationCoordOnMouseDown)
		{
		}

		protected virtual void HandleMouseOverResizeNib()
		{
			// Base start of a resize: sets the action and the Resize state.
			m_actionInUse = ActionInUse.Resize;
			K = MouseItemBase.ObjectMouseState.Resize;
		}

		/// <summary>Send mouse down event to owner.</summary>
		internal void RaiseMouseDown()
		{
			InvokeMouseDownEvent();
		}

		protected virtual void HandleMouseOverTargetNib()
		{
			// Base start of a target move; the state is set back to Selecting.
			m_actionInUse = ActionInUse.TargetMove;
			K = MouseItemBase.ObjectMouseState.Selecting;
		}

		/// <summary>Test if the mouse is over one of the nibs of given view.</summary>
		private void TestNibs(float x, float y, int iViewIndex)
		{
			// -1 means no view: nothing is tested and m_whatWasTested stays as it was.
			if (iViewIndex == -1)
				return;

			// Main slots by default, Sub slots for index 1; any other index tests the Main slots.
			A.XI rdNibAnchorAdjust = m_rdXIMainNibAnchorAdjust;
			A.XI[] rdNibsResize = m_rdXIMainNibsResize;
			A.XI rdNibRotate = m_rdXIMainNibRotate;
			A.XI rdNibTargetMove = m_rdXIMainNibTargetMove;
			if (iViewIndex == 1)
			{
				rdNibAnchorAdjust = m_rdXISubNibAnchorAdjust;
				rdNibsResize = m_rdXISubNibsResize;
				rdNibRotate = m_rdXISubNibRotate;
				rdNibTargetMove = m_rdXISubNibTargetMove;
			}

			// Order is anchor nib, resize nibs, rotate nib, target nib; the first hit wins.
			if (global::A.LF.P(rdNibAnchorAdjust, x, y))
			{
				m_whatWasTested = WhatWasTested.AnchorAdjustNib;
				return;
			}

			if (rdNibsResize != null)
			{
				int iCount = rdNibsResize.Length;
				// Resize nibs are tested from 7 down to 0, so a side nib wins over a corner nib
				// where they overlap.
				for (int i = iCount - 1; i >= 0; i--)
				{
					if (global::A.LF.P(rdNibsResize[i], x, y))
					{
						m_iMouseOverNibIndex = i;
						// The press index is recorded only when the current event is Down, which
						// LOB needs before it resizes.
						if (m_mouseEventType == MouseEventType.Down)
							m_iMouseDownOverNibIndex = i;
						m_whatWasTested = WhatWasTested.ResizeNib;
						return;
					}
				}
			}

			if (global::A.LF.P(rdNibRotate, x, y))
			{
				m_whatWasTested = WhatWasTested.RotateNib;
				return;
			}

			if (global::A.LF.P(rdNibTargetMove, x, y))
				m_whatWasTested = WhatWasTested.TargetMoveNib;
		}

		/// <summary>Calculate size change of a side by mouse.</summary>
		private float CalcResizeSide(PointFloat pnSide0, PointFloat pnSide1, float fMouseX, float fMouseY, float fHalfSize, PointFloat pnCenter)
		{
			// The side's change compares the cursor, shifted by where it was pressed relative to
			// the side middle, with the direction from the center to that middle. At the press the
			// shifted vector equals vSideDir exactly. The result is half size times (LF.F result -
			// 1): a half height of 25 and 1.4 give 10.
			PointFloat pnSideMiddle = new PointFloat((pnSide0.X + pnSide1.X) / 2f, (pnSide0.Y + pnSide1.Y) / 2f);
			SharpDX.Vector2 vMouseDownOffset = new SharpDX.Vector2(m_pnMouseDown.X - pnSideMiddle.X, m_pnMouseDown.Y - pnSideMiddle.Y);
			SharpDX.Vector2 vSideDir = new SharpDX.Vector2(pnSideMiddle.X - pnCenter.X, pnSideMiddle.Y - pnCenter.Y);
			SharpDX.Vector2 vMouse = new SharpDX.Vector2(fMouseX - pnCenter.X, fMouseY - pnCenter.Y);
			SharpDX.Vector2 vMouseCompensated = new SharpDX.Vector2(vMouse.X - vMouseDownOffset.X, vMouse.Y - vMouseDownOffset.Y);
			float fContrib = global::A.LF.F(vMouseCompensated, vSideDir);
			return fHalfSize * (fContrib - 1f);
		}

		/// <summary>Calculate size change of a corner by mouse.</summary>
		private float CalcResizeCorner(PointFloat pnCorner, float fMouseX, float fMouseY, float fHalfDiagonal, PointFloat pnCenter)
		{
			// Same as CalcResizeSide, but along the corner direction and scaled by the half
			// diagonal.
			SharpDX.Vector2 vMouseDownOffset = new SharpDX.Vector2(m_pnMouseDown.X - pnCorner.X, m_pnMouseDown.Y - pnCorner.Y);
			SharpDX.Vector2 vCornerDir = new SharpDX.Vector2(pnCorner.X - pnCenter.X, pnCorner.Y - pnCenter.Y);
			SharpDX.Vector2 vMouse = new SharpDX.Vector2(fMouseX - pnCenter.X, fMouseY - pnCenter.Y);
			SharpDX.Vector2 vMouseCompensated = new SharpDX.Vector2(vMouse.X - vMouseDownOffset.X, vMouse.Y - vMouseDownOffset.Y);
			float fContrib = global::A.LF.F(vMouseCompensated, vCornerDir);
			return fHalfDiagonal * (fContrib - 1f);
		}
		#endregion

		#region Interface
		/// <summary>Returns true if mouse cursor is over the annotation.</summary>
		/// <param name="x">Mouse cursor location x-component in pixels.</param>
		/// <param name="y">Mouse cursor location y-component in pixels.</param>
		/// <returns>True if cursor is over annotation.</returns>
		public override bool IsMouseOver(int x, int y)
		{
			// Clears the previous result; only a hit sets it again.
			m_whatWasTested = WhatWasTested.Nothing;

			if (this is AnnotationXY && ((AnnotationXY)this).m_bLimitInsideGraphMargins)
			{
				// In limited mode, a cursor outside the view margins never hits.
				Arction.Wpf.Charting.Views.ViewXY.ViewXY view = this.A as Arction.Wpf.Charting.Views.ViewXY.ViewXY;
				if (view != null && view.B != null)
				{
					if (y < view.m_iMarginTop
						|| view.B.RZ - view.m_iMarginBottom < y
						|| x < view.m_iMarginLeft
						|| view.B.SZ - view.m_iMarginRight < x)
						return false;
				}
			}

			//Check nibs first
			TestNibs(x, y, 0);
			// Nibs take priority over the body: first those of view 0, then those of view 1.
			if (m_whatWasTested != WhatWasTested.Nothing)
				return true;
			TestNibs(x, y, 1);
			if (m_whatWasTested != WhatWasTested.Nothing)
				return true;

			// Set before the body tests so every true return below reports Body; a miss resets it
			// to Nothing at the end.
			m_whatWasTested = WhatWasTested.Body;
			if (m_rdXIMainBottom != null && global::A.LF.P(m_rdXIMainBottom, x, y))
				return true;
			if (m_rdXISubBottom != null && global::A.LF.P(m_rdXISubBottom, x, y))
				return true;
			if (m_rdXIMainBorder != null && global::A.LF.P(m_rdXIMainBorder, x, y))
				return true;
			if (m_rdXISubBorder != null && global::A.LF.P(m_rdXISubBorder, x, y))
				return true;

			if (m_textStyle.m_bVisible)
			{
				// The text test reads m_rectTextMeasured, so it depends on MeasureText having run
				// since the last reset.
				if (global::A.LF.DB(new PointFloat(x, y), m_pnTextLocationMain, m_pnTextOriginMain, new SizeFloat(m_rectTextMeasured.Width, m_rectTextMeasured.Height), m_dAngle))
					return true;
				// Sub-view text is tested only for AnnotationXY, and only after a sub build has
				// replaced the float.MinValue start value.
				if (this is AnnotationXY && m_pnTextLocationSub.X != float.MinValue
					&& global::A.LF.DB(new PointFloat(x, y), m_pnTextLocationSub, m_pnTextOriginSub, new SizeFloat(m_rectTextMeasured.Width, m_rectTextMeasured.Height), m_dAngle))
					return true;
			}

			//Arrows
			if (m_rdXIMainArrowBegin != null && global::A.LF.P(m_rdXIMainArrowBegin, x, y))
				return true;
			if (m_rdXISubArrowBegin != null && global::A.LF.P(m_rdXISubArrowBegin, x, y))
				return true;
			if (m_rdXIMainArrowEnd != null && global::A.LF.P(m_rdXIMainArrowEnd, x, y))
				return true;
			if (m_rdXISubArrowEnd != null && global::A.LF.P(m_rdXISubArrowEnd, x, y))
				return true;
			if (m_rdXIMainArrowLine != null && global::A.LF.P(m_rdXIMainArrowLine, x, y))
				return true;
			if (m_rdXISubArrowLine != null && global::A.LF.P(m_rdXISubArrowLine, x, y))
				return true;

			//Reset test type
			m_whatWasTested = WhatWasTested.Nothing;
			return false;
		}

		public override bool SetSubNodeOwners(IChartNode ownerNode)
		{
			bool bChanged = base.SetSubNodeOwners(ownerNode);
			// |= on bool does not short-circuit, so every child is visited even after one reports
			// a change. Each child must be non-null, which Construct and the null-replacing
			// callbacks ensure. Any change clears the render data.
			bChanged |= m_sizeScreenCoords.SetSubNodeOwners(this);
			bChanged |= m_pnLocationScreenCoords.SetSubNodeOwners(this);
			bChanged |= m_pnAnchor.SetSubNodeOwners(this);
			bChanged |= m_fill.SetSubNodeOwners(this);
			bChanged |= m_lineStyleBorder.SetSubNodeOwners(this);
			bChanged |= m_lineStyleArrow.SetSubNodeOwners(this);
			bChanged |= m_shadow.SetSubNodeOwners(this);
			bChanged |= m_textStyle.SetSubNodeOwners(this);
			bChanged |= m_pnLocationRelativeOffset.SetSubNodeOwners(this);
			bChanged |= m_nibStyle.SetSubNodeOwners(this);
			bChanged |= m_targetScreenCoord.SetSubNodeOwners(this);
			if (bChanged)
				ClearRenderValues();
			return bChanged;
		}

		[System.Runtime.Serialization.OnDeserialized]
		protected void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
		{
			// NonSerialized fields come back empty. Children are re-parented and the render data
			// cleared, which also recreates the nib flag array. The mouse-down arrays and the
			// layout list are reallocated because LOB and rendering index into them.
			SetSubNodeOwners(this);
			ClearRenderValues();
			m_pnMouseDownRenderBoxMain = new PointFloat[4];
			m_pnMouseDownRenderBoxSub = new PointFloat[4];
			m_rdTextLayouts = new List<A.HH>();
		}

		public override void ChildPropertyChanged(object relayer, object source, uint flags, string param)
		{
			// Changes relayed by the text style invalidate the measured text and the render data.
			// Every change is then passed on with this annotation as relayer.
			if (relayer == m_textStyle)
			{
				m_rectTextMeasured = System.Drawing.RectangleF.Empty;
				ClearRenderValues();
			}
			base.ChildPropertyChanged(this, source, flags, param);
		}

		public override string ToString()
		{
			// Returns an empty string rather than the default type name.
			return "";
		}
		#endregion
	}
}
