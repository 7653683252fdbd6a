using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.WinForms.Charting.Internal;
using Arction.WinForms.Charting.TypeConverters;
using Arction.WinForms.Charting.Views;
using SharpDX;
using Arction.WinForms.Charting.Axes;
using Color = System.Drawing.Color;
using Rectangle = System.Drawing.Rectangle;
using RectangleF = System.Drawing.RectangleF;

namespace Arction.WinForms.Charting.Annotations
{
	using DrawData = Arction.RenderingEngine.DrawData;
	using RenderPoint = Arction.RenderingDefinitions.PointFloat;
	using VectorPrimitive = A.CL;
	using RenderShape = Arction.RenderingDefinitions.Shape;
	using PointShapeData = Arction.RenderingDefinitions.PointShapeData;
	using PointColoringTarget = Arction.RenderingDefinitions.PointColoringTarget;
	using BatchTextDrawItem = Arction.RenderingDefinitions.BatchTextDrawItem;
	using ViewXY = Arction.WinForms.Charting.Views.ViewXY.ViewXY;

	/// <summary>
	/// Annotation base class.
	/// </summary>
	[Serializable]
	[Description("Annotation base class.")]
	[TypeConverterAttribute(typeof(GeneralTypeConverter))]
	public abstract partial class AnnotationBase : MouseMoveItem, IRenderablePropertyItem, ChartNodeBase
	{
		/// <summary>
		/// Bit flags for ForceUpdate. ChangeOrder sends UpdateFlagChangeOrder together with the
		/// order action's name. The mouse code ORs in UpdateFlagCancelRendering when an event
		/// handler or a visibility hook sets its cancel flag.
		/// </summary>
		private const uint UpdateFlagChangeOrder = 8192u;
		private const uint UpdateFlagCancelRendering = 32768u;

		/// <summary>
		/// Shape values passed to PointShapeData in CreateNibs, one per nib kind. The same resize
		/// shape serves both corner and edge nibs, and the corner nibs add 45 degrees to their
		/// rotation.
		/// </summary>
		private const RenderShape ResizeNibShape = (RenderShape)7;
		private const RenderShape AnchorNibShape = (RenderShape)9;
		private const RenderShape RotateNibShape = (RenderShape)10;
		private const RenderShape TargetNibShape = (RenderShape)12;

		#region data

		/// <summary>
		/// View passed to the public constructor. The internal constructor leaves it null, and
		/// Dispose clears it.
		/// </summary>
		[NonSerialized]
		internal ViewBase m_owner;
		/// <summary>
		/// Per-page render data: fields ending in 0 belong to page 0 and fields ending in 1 to page
		/// 1. The page is chosen by the iPack argument when rendering and by the page index under
		/// the cursor when handling the mouse. Fields typed object hold DrawData, which is why
		/// their disposal goes through an "as DrawData" cast.
		/// </summary>
		[NonSerialized]
		internal object m_arrowLine0;
		[NonSerialized]
		internal object m_arrowLine1;
		[NonSerialized]
		internal object m_arrowBegin0;
		[NonSerialized]
		internal object m_arrowBegin1;
		[NonSerialized]
		internal object m_arrowEnd0;
		[NonSerialized]
		internal object m_arrowEnd1;
		[NonSerialized]
		internal object m_border0;
		[NonSerialized]
		internal object m_border1;
		[NonSerialized]
		internal object m_shapeAux0;
		[NonSerialized]
		internal object m_shapeAux1;
		[NonSerialized]
		internal DrawData m_fillData0;
		[NonSerialized]
		internal DrawData m_fillData1;
		[NonSerialized]
		internal object m_shadowData0;
		[NonSerialized]
		internal object m_shadowData1;
		/// <summary>
		/// Eight nibs when resizing is allowed. Indexes 0 to 3 sit on the corners top-left,
		/// top-right, bottom-left and bottom-right; indexes 4 to 7 sit on the centers of the top,
		/// right, bottom and left edges. The resize switch in ProcessMouseEvent relies on this
		/// order.
		/// </summary>
		[NonSerialized]
		internal object[] m_resizeNibs0;
		[NonSerialized]
		internal object[] m_resizeNibs1;
		[NonSerialized]
		internal object m_rotateNib0;
		[NonSerialized]
		internal object m_rotateNib1;
		[NonSerialized]
		internal object m_anchorNib0;
		[NonSerialized]
		internal object m_anchorNib1;
		[NonSerialized]
		internal object m_targetNib0;
		[NonSerialized]
		internal object m_targetNib1;
		/// <summary>
		/// Vector-output primitives written by CreateVectorShapes and its helpers. ClearVectorData
		/// drops them without disposing them.
		/// </summary>
		[NonSerialized]
		internal List<VectorPrimitive> m_vectorArrowLine;
		[NonSerialized]
		internal List<VectorPrimitive> m_vectorArrowBegin;
		[NonSerialized]
		internal List<VectorPrimitive> m_vectorArrowEnd;
		[NonSerialized]
		internal VectorPrimitive m_vectorBorder;
		[NonSerialized]
		internal VectorPrimitive m_vectorFill;
		[NonSerialized]
		internal VectorPrimitive m_vectorShadow;
		/// <summary>
		/// White one-pixel line style, rebuilt together with the border style. It is made without
		/// an owner, so SetOwner never reaches it; Dispose frees it.
		/// </summary>
		[NonSerialized]
		private LineStyle m_handleLine;
		/// <summary>
		/// Drag action chosen when a grab lands on a nib or on the body. Every mouse Up resets it
		/// to None.
		/// </summary>
		[NonSerialized]
		internal MouseAction m_mouseAction;
		/// <summary>
		/// RotateAngle at the moment a rotation grab started.
		/// </summary>
		[NonSerialized]
		internal double m_dAngleOld;
		/// <summary>
		/// Part under the cursor as found by IsMouseOver. ProcessMouseEvent saves the previous
		/// value so it can notice when the hovered part changes.
		/// </summary>
		[NonSerialized]
		internal MouseOverPart m_mouseOverPart;
		/// <summary>
		/// Geometry snapshots taken when the object state is Selecting. Resize, rotate, anchor and
		/// target drags compute from these fixed values and the press point, so each move event
		/// measures the whole drag since the press instead of adding up small steps.
		/// </summary>
		[NonSerialized]
		internal SizeFloat m_sizeOnMouseDown0;
		[NonSerialized]
		internal SizeFloat m_sizeOnMouseDown1;
		[NonSerialized]
		internal PointFloat m_locationOnMouseDown0;
		[NonSerialized]
		internal PointFloat m_locationOnMouseDown1;
		[NonSerialized]
		internal PointFloat m_centerOnMouseDown0;
		[NonSerialized]
		internal PointFloat m_centerOnMouseDown1;
		[NonSerialized]
		internal PointFloat m_mouseDownPoint;
		[NonSerialized]
		internal PointFloat m_anchorOnMouseDown;
		[NonSerialized]
		internal PointFloat m_targetOnMouseDown0;
		[NonSerialized]
		internal PointFloat m_targetOnMouseDown1;
		/// <summary>
		/// Text origin per page. Page 1 starts at float.MinValue, which IsMouseOver treats as "no
		/// page-1 text yet".
		/// </summary>
		[NonSerialized]
		internal PointFloat m_textLocation0;
		[NonSerialized]
		internal PointFloat m_textLocation1;
		[NonSerialized]
		internal PointFloat m_textNeutralLocation0;
		[NonSerialized]
		internal PointFloat m_textNeutralLocation1;
		/// <summary>
		/// Size, extended size and location as last rendered for each page. The extended size grows
		/// past the box for callouts whose target lies beyond a side.
		/// </summary>
		[NonSerialized]
		internal SizeFloat m_renderSize0;
		[NonSerialized]
		internal SizeFloat m_renderSize1;
		[NonSerialized]
		internal RectangleF m_borderBounds0;
		[NonSerialized]
		internal RectangleF m_borderBounds1;
		/// <summary>
		/// Scratch result of UpdateBorderBounds, which RenderAnnotationShapes copies into the
		/// page's m_borderBounds0 or m_borderBounds1. When the border is hidden, no builder updates
		/// it before that copy.
		/// </summary>
		[NonSerialized]
		internal RectangleF m_borderBounds;
		[NonSerialized]
		internal PointFloat m_renderTarget0;
		[NonSerialized]
		internal PointFloat m_renderTarget1;
		[NonSerialized]
		internal PointFloat m_renderLocation0;
		[NonSerialized]
		internal PointFloat m_renderLocation1;
		[NonSerialized]
		internal SizeFloat m_renderSizeExtended0;
		[NonSerialized]
		internal SizeFloat m_renderSizeExtended1;
		/// <summary>
		/// Anchor expressed as a fraction of the extended size. It is reset to m_pnAnchor on each
		/// render and shifted only for callouts whose extended size grows.
		/// </summary>
		[NonSerialized]
		internal PointFloat m_adjustedAnchor;
		/// <summary>
		/// Transformed box corners in the order top-left, top-right, bottom-left, bottom-right,
		/// named as they are before rotation. Each array holds four entries, which the mouse code
		/// copies one for one.
		/// </summary>
		[NonSerialized]
		internal PointFloat[] m_renderCorners0;
		[NonSerialized]
		internal PointFloat[] m_renderCorners1;
		[NonSerialized]
		internal PointFloat[] m_cornersOnMouseDown0;
		[NonSerialized]
		internal PointFloat[] m_cornersOnMouseDown1;
		[NonSerialized]
		internal RectangleF m_renderRect0;
		[NonSerialized]
		internal RectangleF m_renderRect1;
		/// <summary>
		/// Rotated box center for each page. Resize measurements use it as their fixed point.
		/// </summary>
		[NonSerialized]
		protected PointFloat m_pnRenderBoxCenter0;
		[NonSerialized]
		protected PointFloat m_pnRenderBoxCenter1;
		/// <summary>
		/// Solid white fill created without an owner. In this class it is only invalidated and
		/// disposed.
		/// </summary>
		[NonSerialized]
		internal Fill m_FillGapHandle;
		/// <summary>
		/// Row cache filled by MeasureTextDimensions: a width per row, a shared row height, the row
		/// count and the split strings. These fields are serialized, and SetText clears the strings
		/// and the count.
		/// </summary>
		internal float[] m_fRowWidths;
		internal float m_fRowHeight;
		internal int m_iRowCount;
		internal string[] m_sRowStrings;
		[NonSerialized]
		private DrawData m_arrowLineData;
		[NonSerialized]
		private DrawData m_arrowBeginData;
		[NonSerialized]
		private DrawData m_arrowEndData;
		/// <summary>
		/// Guard that lets CreateAnnotation run only once per instance.
		/// </summary>
		private bool m_bConstructed;
		internal AnnotationNibStyle m_nibStyle;
		/// <summary>
		/// Anchor as fractions of the box size. (0, 0) puts the location on the top-left corner and
		/// (1, 1) on the bottom-right, because the box is translated by minus anchor times size
		/// before it is rotated.
		/// </summary>
		internal PointFloatXY m_pnAnchor;
		/// <summary>
		/// Location in each coordinate system. LocationCoordinateSystem picks whether rendering and
		/// dragging use the screen point, the axis-value point m_locationValue, or the pixel offset
		/// from the target.
		/// </summary>
		internal PointFloatXY m_pnLocationScreenCoords;
		internal CoordinateSystem m_locationCoordSystem;
		internal PointFloatXY m_targetScreenCoord;
		internal PointFloatXY m_pnLocationRelativeOffset;
		internal AnnotationTextStyle m_textStyle;
		/// <summary>
		/// Box size in screen coordinates, 100 by 50 by default.
		/// </summary>
		internal SizeFloatXY m_sizeScreenCoords;
		internal ArrowStyle m_arrowStyleBegin;
		internal Fill m_fill;
		internal Shadow m_shadow;
		internal LineStyle m_lineStyleBorder;
		internal LineStyle m_lineStyleArrow;
		/// <summary>
		/// Rotation in degrees. Rotating with the mouse keeps the value between -360 and 360
		/// through the % operator.
		/// </summary>
		internal double m_dAngle;
		internal bool m_bLayerGrouping;
		/// <summary>
		/// Location and target as axis values. They are not serialized, so OnDeserialized recreates
		/// the location holder.
		/// </summary>
		[NonSerialized]
		internal PointDoubleXY m_locationValue;
		[NonSerialized]
		internal PointDoubleXY m_targetValue;
		[NonSerialized]
		internal PointFloat m_locationScreenOnMouseDown;
		[NonSerialized]
		internal PointFloat m_relativeOffsetOnMouseDown;
		[NonSerialized]
		internal double m_dAngleReal0;
		[NonSerialized]
		internal double m_dAngleRealOld;
		/// <summary>
		/// One dirty flag per page. The array is NonSerialized, so after deserialization it stays
		/// null until DisposeRenderData or ClearVectorData recreates it.
		/// </summary>
		[NonSerialized]
		internal bool[] m_renderDataDirty = new bool[2];
		/// <summary>
		/// Resize nib under the cursor, and the resize nib grabbed on Down; -1 means none. Both
		/// return to -1 on every mouse Up.
		/// </summary>
		[NonSerialized]
		internal int m_mouseOverResizeNibIndex = -1;
		[NonSerialized]
		private int m_activeResizeNibIndex = -1;
		[NonSerialized]
		internal List<BatchTextDrawItem> m_batchDrawTextBufferText0 = new List<BatchTextDrawItem>();
		/// <summary>
		/// ARGB value passed as the color to every fill and shadow geometry builder in this class,
		/// raster and vector alike.
		/// </summary>
		private int m_ciStencilColor = Color.FromArgb(100, Color.Green).ToArgb();
		/// <summary>
		/// Measured text block; Empty means "measure again". SetText, InvalidateRenderData and
		/// changes to the text style reset it.
		/// </summary>
		internal RectangleF m_rectTextMeasured = RectangleF.Empty;
		/// <summary>
		/// The default style is RectangleArrow, so a new annotation draws a box plus an arrow to
		/// its target.
		/// </summary>
		internal AnnotationStyle m_style = AnnotationStyle.RectangleArrow;
		internal AnnotationTargetCoordinates m_targetCoordSystem = AnnotationTargetCoordinates.AxisValues;
		internal ArrowStyle m_arrowStyleEnd = ArrowStyle.Arrow;
		/// <summary>
		/// Arrow end aspect ratio and the scale derived from it as its square root. The scale is
		/// not serialized, so OnDeserialized resets it to 1, and RenderAnnotationShapes recomputes
		/// it only when it is exactly 0.
		/// </summary>
		internal float m_fArrowEndAspectRatio = 1f;
		[NonSerialized]
		internal float m_fArrowEndScale = 1f;
		/// <summary>
		/// Each mouse permission also decides whether CreateNibs builds the matching nib, so a
		/// disallowed action has no handle to grab.
		/// </summary>
		internal bool m_bAllowRotateByMouse = true;
		internal bool m_bAllowAnchorAdjustByMouse = true;
		internal bool m_bAllowResizeByMouse = true;
		internal bool m_bAllowTargetMoveByMouse = true;
		internal bool m_bBorderVisible = true;
		internal string m_strText = "Annotation";
		/// <summary>
		/// Padding for automatic sizing, clamped by its setter to at least 0, and the corner
		/// radius, clamped to at least 1. The rounded box builders shrink the radius further for
		/// small boxes.
		/// </summary>
		internal int m_iAutoSizePadding = 12;
		internal int m_iCornerRoundRadius = 10;
		#endregion

		#region abstract methods

		/// <summary>
		/// Overridable hooks whose default bodies forward their arguments unchanged to the member
		/// named inside. Rendering and mouse code call only these virtual names, so a derived
		/// annotation replaces the mapping by overriding them.
		/// </summary>
		internal virtual PointFloat GetTargetCoordinate(double axisValueX, double axisValueY) { return KIC(axisValueX, axisValueY); }

		internal virtual PointFloat GetAnnotationCoordinates(double axisValueX, double axisValueY) { return LIC(axisValueX, axisValueY); }

		internal virtual SizeFloat GetAnnotationSize(double axisValueX, double axisValueY) { return NIC(axisValueX, axisValueY); }

		internal virtual SizeFloat GetMaximumAnnotationSize() { return OIC(); }

		/// <summary>
		/// Both visibility hooks take a cancel flag by reference. Their callers OR
		/// UpdateFlagCancelRendering into the ForceUpdate mask when the flag comes back true.
		/// </summary>
		internal virtual void HandleLocationValueVisibility(ref bool bCancel) { MIC(ref bCancel); }

		internal virtual void HandleTargetOffsetVisibility(ref bool bCancel) { PIC(ref bCancel); }

		/// <summary>
		/// Called from two places. A resize-nib drag passes the deltas from MeasureEdgeDelta or
		/// MeasureCornerDelta. A body drag of an AnnotationXY sized by axis-value boundaries passes
		/// byResizeNib false and opposite-signed deltas that shift the box. In both calls the
		/// location and locationOnMouseDown arguments receive the same snapshot.
		/// </summary>
		internal virtual void ApplyResizeByMouse(PointFloat location, PointFloat[] corners, SizeFloat size, PointFloat center, PointFloat locationOnMouseDown,
			float deltaTop, float deltaRight, float deltaBottom, float deltaLeft, bool byResizeNib = true)
		{
			QIC(location, corners, size, center, locationOnMouseDown, deltaTop, deltaRight, deltaBottom, deltaLeft, byResizeNib);
		}

		/// <summary>
		/// IsCaretDrawnOnTopOfText uses this to decide whether a triangle forces top-center text.
		/// </summary>
		internal virtual bool IsAutomaticSizing() { return RIC(); }

		#endregion

		#region methods

		#region construct / dispose

		/// <summary>
		/// Owner-less construction: m_owner stays null and only the default children are built.
		/// </summary>
		internal AnnotationBase()
		{
			CreateAnnotation();
		}

		/// <summary>
		/// Initializes a new annotation object.
		/// </summary>
		/// <param name="owner">Owner is the view the annotation belongs to.</param>
		public AnnotationBase(ViewBase owner)
			: base(owner)
		{
			// The view is stored here as well as being passed to the base constructor. Dispose
			// clears it.
			m_owner = owner;
			CreateAnnotation();
		}

		/// <summary>
		/// Builds every owned child with its default values. A second call throws, tracked by
		/// m_bConstructed.
		/// </summary>
		void CreateAnnotation()
		{
			if (m_bConstructed)
				throw new Exception("Only one call of CreateAnnotation() is allowed.");

			// Defaults: a 100 by 50 box at screen point (150, 50), anchored at its center, with an
			// opaque fill, a 2-pixel border and a 3-pixel arrow line, a circle at the arrow start
			// and an arrow head at the target.
			MakeNewSizeScreenCoords();
			MakeNewLocationScreenCoords();
			MakeNewAnchor();
			MakeNewFill(255);
			MakeNewBorderLineStyle();
			MakeNewTextStyle();
			MakeNewNibStyle();
			MakeNewArrowLineStyle();
			m_arrowStyleBegin = ArrowStyle.Circle;
			m_arrowStyleEnd = ArrowStyle.Arrow;
			MakeNewShadow();
			m_textLocation0 = default(PointFloat);
			m_textLocation1 = new PointFloat(float.MinValue, float.MinValue);
			m_textNeutralLocation0 = default(PointFloat);
			m_textNeutralLocation1 = default(PointFloat);
			// Extra fill built with a null owner, so SetOwner does not re-parent it.
			m_FillGapHandle = new Fill(null);
			m_FillGapHandle.m_color = Color.White;
			m_FillGapHandle.m_enumStyle = RectFillStyle.ColorOnly;
			m_FillGapHandle.m_enumGradientFillType = GradientFill.Solid;
			MakeNewLocationRelativeOffset();
			MakeNewTargetScreenCoords();
			// Corner arrays are allocated at length 4 up front, because ProcessMouseEvent copies
			// into the snapshot arrays element by element.
			m_renderCorners0 = new PointFloat[4];
			m_renderCorners1 = new PointFloat[4];
			m_cornersOnMouseDown0 = new PointFloat[4];
			m_cornersOnMouseDown1 = new PointFloat[4];
			m_batchDrawTextBufferText0 = new List<BatchTextDrawItem>();
			// Axis-value holders for location and target; Dispose disposes both.
			m_locationValue = new PointDoubleXY();
			m_targetValue = new PointDoubleXY();

			m_bConstructed = true;
		}
		/// <summary>
		/// Each MakeNew* disposes the current child, if any, and creates a default one with this
		/// annotation as owner. The Set* methods fall back to these when given null.
		/// </summary>
		void MakeNewSizeScreenCoords()
		{
			if (m_sizeScreenCoords != null)
				m_sizeScreenCoords.Dispose();
			m_sizeScreenCoords = new SizeFloatXY(this, 100, 50);
		}
		void MakeNewLocationScreenCoords()
		{
			if (m_pnLocationScreenCoords != null)
				m_pnLocationScreenCoords.Dispose();
			m_pnLocationScreenCoords = new PointFloatXY(this, 150.0f, 50.0f);
		}
		void MakeNewAnchor()
		{
			if (m_pnAnchor != null)
				m_pnAnchor.Dispose();
			m_pnAnchor = new PointFloatXY(this, 0.5f, 0.5f);
		}
		void MakeNewFill(int alpha)
		{
			if (m_fill != null)
				m_fill.Dispose();
			m_fill = new Fill(this);
			// Both fill colors take the same alpha. CreateAnnotation and SetFill pass 255, which
			// gives an opaque linear gradient.
			m_fill.m_color = Color.FromArgb(alpha, 255, 255, 192);
			m_fill.m_colorGradient = Color.FromArgb(alpha, 255, 128, 0);
			m_fill.m_enumGradientFillType = GradientFill.Linear;
		}
		void MakeNewBorderLineStyle()
		{
			if (m_lineStyleBorder != null)
				m_lineStyleBorder.Dispose();
			m_lineStyleBorder = new LineStyle(this);
			m_lineStyleBorder.m_color = DefaultColors.AnnotationBorder;
			m_lineStyleBorder.m_fWidth = 2.0f;
			m_lineStyleBorder.m_enumAntiAliasing = LineAntialias.Normal;

			// The handle line is rebuilt together with the border style, so resetting the border
			// also resets it.
			if (m_handleLine != null)
				m_handleLine.Dispose();
			m_handleLine = new LineStyle();
			m_handleLine.m_color = Color.White;
			m_handleLine.m_fWidth = 1.0f;
		}
		void MakeNewTextStyle()
		{
			if (m_textStyle != null)
				m_textStyle.Dispose();
			m_textStyle = new AnnotationTextStyle(this, TextStyleDefaults.Annotation);
			// The text shadow starts switched off.
			m_textStyle.m_shadow.m_style = TextShadowStyle.Off;
		}
		void MakeNewNibStyle()
		{
			if (m_nibStyle != null)
				m_nibStyle.Dispose();
			m_nibStyle = new AnnotationNibStyle(this);
		}
		void MakeNewArrowLineStyle()
		{
			if (m_lineStyleArrow != null)
				m_lineStyleArrow.Dispose();
			m_lineStyleArrow = new LineStyle(this);
			m_lineStyleArrow.m_color = DefaultColors.AnnotationArrow;
			m_lineStyleArrow.m_fWidth = 3.0f;
			m_lineStyleArrow.m_enumAntiAliasing = LineAntialias.Normal;
		}
		void MakeNewShadow()
		{
			if (m_shadow != null)
				m_shadow.Dispose();
			m_shadow = new Shadow(this);
			// Shadow offset in pixels. RenderAnnotationShapes shifts the fill draw data by it, and
			// CreateVectorShapes shifts the fill polygon points by it.
			m_shadow.m_offset.m_iX = 3;
			m_shadow.m_offset.m_iY = 3;
		}
		void MakeNewLocationRelativeOffset()
		{
			if (m_pnLocationRelativeOffset != null)
				m_pnLocationRelativeOffset.Dispose();
			// Default offset of the box location from the target: 60 pixels up, in screen
			// coordinates where Y grows downward.
			m_pnLocationRelativeOffset = new PointFloatXY(this, 0, -60);
		}
		void MakeNewTargetScreenCoords()
		{
			if (m_targetScreenCoord != null)
				m_targetScreenCoord.Dispose();
			// Target in screen coordinates, starting at (0, 0).
			m_targetScreenCoord = new PointFloatXY(this, 0, 0);
		}
		/// <summary>
		/// Every Set* method follows one ownership rule. The current child is disposed unless it is
		/// the very instance being assigned, the new instance is re-parented to this annotation
		/// with SetOwner, and null is replaced by a fresh default, so a setter never leaves these
		/// fields null. An object assigned through them is afterwards owned, and later disposed, by
		/// this annotation.
		/// </summary>
		void SetPnNibStyle(AnnotationNibStyle nibStyle)
		{
			if (m_nibStyle != null && m_nibStyle != nibStyle)
				m_nibStyle.Dispose();

			m_nibStyle = nibStyle;
			if (m_nibStyle != null)
			{
				m_nibStyle.SetOwner(this);
				return;
			}
			MakeNewNibStyle();
		}
		void SetPnAnchor(PointFloatXY pnAnchor)
		{
			if (m_pnAnchor != null && m_pnAnchor != pnAnchor)
				m_pnAnchor.Dispose();

			m_pnAnchor = pnAnchor;
			if (m_pnAnchor != null)
			{
				m_pnAnchor.SetOwner(this);
				return;
			}
			MakeNewAnchor();
		}
		void SetPnLocationScreenCoord(PointFloatXY point)
		{
			if (m_pnLocationScreenCoords != null && m_pnLocationScreenCoords != point)
				m_pnLocationScreenCoords.Dispose();

			m_pnLocationScreenCoords = point;
			if (m_pnLocationScreenCoords != null)
			{
				m_pnLocationScreenCoords.SetOwner(this);
				return;
			}
			MakeNewLocationScreenCoords();
		}
		void SetTargetScreenCoord(PointFloatXY point)
		{
			if (m_targetScreenCoord != null && m_targetScreenCoord != point)
				m_targetScreenCoord.Dispose();

			m_targetScreenCoord = point;
			if (m_targetScreenCoord != null)
			{
				m_targetScreenCoord.SetOwner(this);
				return;
			}
			MakeNewTargetScreenCoords();
		}
		void SetPnLocationRelativeOffset(PointFloatXY point)
		{
			if (m_pnLocationRelativeOffset != null && m_pnLocationRelativeOffset != point)
				m_pnLocationRelativeOffset.Dispose();

			m_pnLocationRelativeOffset = point;
			if (m_pnLocationRelativeOffset != null)
			{
				m_pnLocationRelativeOffset.SetOwner(this);
				return;
			}
			MakeNewLocationRelativeOffset();
		}
		void SetTextStyle(AnnotationTextStyle ts)
		{
			if (m_textStyle != null && m_textStyle != ts)
				m_textStyle.Dispose();

			m_textStyle = ts;
			if (m_textStyle != null)
			{
				m_textStyle.SetOwner(this);
				return;
			}
			MakeNewTextStyle();
		}
		void SetPnSizeScreenCoords(SizeFloatXY point)
		{
			if (m_sizeScreenCoords != null && m_sizeScreenCoords != point)
				m_sizeScreenCoords.Dispose();

			m_sizeScreenCoords = point;
			if (m_sizeScreenCoords != null)
			{
				m_sizeScreenCoords.SetOwner(this);
				return;
			}
			MakeNewSizeScreenCoords();
		}
		/// <summary>
		/// A null fill is replaced by an opaque default fill.
		/// </summary>
		void SetFill(Fill f)
		{
			if (m_fill != null && m_fill != f)
				m_fill.Dispose();
			m_fill = f;
			if (m_fill != null)
			{
				m_fill.SetOwner(this);
				return;
			}
			MakeNewFill(255);
		}
		void SetShadow(Shadow shadow)
		{
			if (m_shadow != null && m_shadow != shadow)
				m_shadow.Dispose();
			m_shadow = shadow;
			if (m_shadow != null)
			{
				m_shadow.SetOwner(this);
				return;
			}
			MakeNewShadow();
		}
		void SetLineStyleBorder(LineStyle ls)
		{
			if (m_lineStyleBorder != null && m_lineStyleBorder != ls)
				m_lineStyleBorder.Dispose();

			m_lineStyleBorder = ls;
			if (m_lineStyleBorder != null)
			{
				m_lineStyleBorder.SetOwner(this);
				return;
			}
			MakeNewBorderLineStyle();
		}
		void SetLineStyleArrow(LineStyle ls)
		{
			if (m_lineStyleArrow != null && m_lineStyleArrow != ls)
				m_lineStyleArrow.Dispose();

			m_lineStyleArrow = ls;
			if (m_lineStyleArrow != null)
			{
				m_lineStyleArrow.SetOwner(this);
				return;
			}
			MakeNewArrowLineStyle();
		}
		/// <summary>
		/// Null text is accepted. Clearing the row cache and the measured rectangle makes the next
		/// MeasureTextDimensions split and measure from scratch.
		/// </summary>
		void SetText(string text)
		{
			m_strText = text;
			m_sRowStrings = null;
			m_iRowCount = 0;
			m_rectTextMeasured = Rectangle.Empty;
		}
		#endregion

		#region method

		/// <summary>
		/// Change drawing order.
		/// </summary>
		public void ChangeOrder(OrderChangeAction action)
		{
			// The reorder request reaches ForceUpdate as the change-order flag, with the action's
			// name in the property-name argument.
			ForceUpdate(this, this, UpdateFlagChangeOrder, action.ToString());
		}

		/// <summary>
		/// Releases all resources used by this object.
		/// </summary>
		/// <param name="disposing">True releases both, managed and unmanaged resources; false releases only unmanaged resources.</param>
		protected override void Dispose(bool disposing)
		{
			// With disposing true, every owned child, the text batch items and the arrow buffers
			// are disposed. The references below are cleared in both cases.
			if (disposing)
			{
				if (m_pnAnchor != null)
				{
					m_pnAnchor.Dispose();
				}
				if (m_locationValue != null)
				{
					m_locationValue.Dispose();
				}
				if (m_pnLocationRelativeOffset != null)
				{
					m_pnLocationRelativeOffset.Dispose();
				}
				if (m_pnLocationScreenCoords != null)
				{
					m_pnLocationScreenCoords.Dispose();
				}
				if (m_targetValue != null)
				{
					m_targetValue.Dispose();
				}
				if (m_targetScreenCoord != null)
				{
					m_targetScreenCoord.Dispose();
				}
				if (m_sizeScreenCoords != null)
				{
					m_sizeScreenCoords.Dispose();
				}
				if (m_fill != null)
				{
					m_fill.Dispose();
				}
				if (m_FillGapHandle != null)
				{
					m_FillGapHandle.Dispose();
				}
				if (m_lineStyleArrow != null)
				{
					m_lineStyleArrow.Dispose();
				}
				if (m_lineStyleBorder != null)
				{
					m_lineStyleBorder.Dispose();
				}
				if (m_batchDrawTextBufferText0 != null)
				{
					ExtensionsClass.DisposeItems(m_batchDrawTextBufferText0);
				}
				if (m_handleLine != null)
				{
					m_handleLine.Dispose();
				}
				if (m_nibStyle != null)
				{
					m_nibStyle.Dispose();
				}
				if (m_shadow != null)
				{
					m_shadow.Dispose();
				}
				if (m_textStyle != null)
				{
					m_textStyle.Dispose();
				}
				DisposeArrowDrawData();
			}
			m_pnLocationScreenCoords = null;
			m_pnLocationRelativeOffset = null;
			m_pnAnchor = null;
			m_targetScreenCoord = null;
			m_sizeScreenCoords = null;
			// Vector primitives and both pages are cleared with the same disposing flag: true
			// frees the draw data, false only drops the references.
			ClearVectorData(disposing);
			DisposeRenderData(0, disposing);
			DisposeRenderData(1, disposing);
			m_cornersOnMouseDown0 = null;
			m_cornersOnMouseDown1 = null;
			m_renderCorners0 = null;
			m_renderCorners1 = null;
			m_resizeNibs0 = null;
			m_resizeNibs1 = null;
			m_fill = null;
			m_FillGapHandle = null;
			m_lineStyleArrow = null;
			m_lineStyleBorder = null;
			m_batchDrawTextBufferText0 = null;
			m_handleLine = null;
			m_nibStyle = null;
			m_owner = null;
			m_shadow = null;
			m_textStyle = null;
			m_arrowBeginData = null;
			m_arrowEndData = null;
			m_arrowLineData = null;
			base.Dispose(disposing);
		}

		/// <summary>
		/// Frees the working arrow buffers and clears them, so the next MakeLineAndArrowTips call
		/// starts from null.
		/// </summary>
		void DisposeArrowDrawData()
		{
			ExtensionsClass.DisposeDrawData(m_arrowBeginData);
			ExtensionsClass.DisposeDrawData(m_arrowEndData);
			ExtensionsClass.DisposeDrawData(m_arrowLineData);
			m_arrowBeginData = null;
			m_arrowEndData = null;
			m_arrowLineData = null;
		}
		#endregion

		#region render data

		/// <summary>
		/// Releases one page's draw data: pageIndex 0 selects page 0 and any other value selects
		/// page 1. With dispose true each object is freed and the page is flagged dirty, and the
		/// flag array is recreated if deserialization left it null; with false the references are
		/// only dropped. Clearing page 0 also clears the working arrow buffers, clearing page 1
		/// does not.
		/// </summary>
		internal void DisposeRenderData(int pageIndex, bool dispose)
		{
			if (pageIndex == 0)
			{
				if (dispose)
				{
					DrawData.Dispose(m_resizeNibs0);
					ExtensionsClass.DisposeDrawData(m_fillData0);
					ExtensionsClass.DisposeDrawData(m_shadowData0 as DrawData);
					ExtensionsClass.DisposeDrawData(m_arrowLine0 as DrawData);
					ExtensionsClass.DisposeDrawData(m_arrowBegin0 as DrawData);
					ExtensionsClass.DisposeDrawData(m_arrowEnd0 as DrawData);
					ExtensionsClass.DisposeDrawData(m_border0 as DrawData);
					ExtensionsClass.DisposeDrawData(m_shapeAux0 as DrawData);
					ExtensionsClass.DisposeDrawData(m_rotateNib0 as DrawData);
					ExtensionsClass.DisposeDrawData(m_anchorNib0 as DrawData);
					ExtensionsClass.DisposeDrawData(m_targetNib0 as DrawData);
					if (m_renderDataDirty != null)
						m_renderDataDirty[0] = true;
					else
						m_renderDataDirty = new bool[2];
				}
				m_fillData0 = null;
				m_shadowData0 = null;
				m_arrowLine0 = null;
				m_arrowLineData = null;
				m_arrowBegin0 = null;
				m_arrowBeginData = null;
				m_arrowEnd0 = null;
				m_arrowEndData = null;
				m_border0 = null;
				m_shapeAux0 = null;
				m_resizeNibs0 = null;
				m_rotateNib0 = null;
				m_anchorNib0 = null;
				m_targetNib0 = null;
				return;
			}
			if (dispose)
			{
				DrawData.Dispose(m_resizeNibs1);
				ExtensionsClass.DisposeDrawData(m_fillData1);
				ExtensionsClass.DisposeDrawData(m_shadowData1 as DrawData);
				ExtensionsClass.DisposeDrawData(m_arrowLine1 as DrawData);
				ExtensionsClass.DisposeDrawData(m_arrowBegin1 as DrawData);
				ExtensionsClass.DisposeDrawData(m_arrowEnd1 as DrawData);
				ExtensionsClass.DisposeDrawData(m_border1 as DrawData);
				ExtensionsClass.DisposeDrawData(m_shapeAux1 as DrawData);
				ExtensionsClass.DisposeDrawData(m_rotateNib1 as DrawData);
				ExtensionsClass.DisposeDrawData(m_anchorNib1 as DrawData);
				ExtensionsClass.DisposeDrawData(m_targetNib1 as DrawData);
				if (m_renderDataDirty != null)
					m_renderDataDirty[1] = true;
				else
					m_renderDataDirty = new bool[2];
			}
			m_fillData1 = null;
			m_shadowData1 = null;
			m_arrowLine1 = null;
			m_arrowBegin1 = null;
			m_arrowEnd1 = null;
			m_border1 = null;
			m_shapeAux1 = null;
			m_resizeNibs1 = null;
			m_rotateNib1 = null;
			m_anchorNib1 = null;
			m_targetNib1 = null;
		}

		/// <summary>
		/// Explicit interface implementation that forwards with the Default reason.
		/// </summary>
		void IRenderablePropertyItem.InvalidateRenderData()
		{
			InvalidateRenderData(RenderDataInvalidation.Default);
		}

		/// <summary>
		/// Every reason except Release is cheap: it requests a real redraw, flags page 0 dirty and
		/// forgets the text measurement, but keeps the existing draw data. Release frees the arrow
		/// buffers and both pages, then asks both fill objects to drop their render data.
		/// </summary>
		internal virtual void InvalidateRenderData(RenderDataInvalidation reason = RenderDataInvalidation.Default)
		{
			if (reason != RenderDataInvalidation.Release)
			{
				m_needsRealRedraw = true;
				if (m_renderDataDirty != null)
					m_renderDataDirty[0] = true;
				m_rectTextMeasured = RectangleF.Empty;
				return;
			}
			DisposeArrowDrawData();
			DisposeRenderData(0, true);
			DisposeRenderData(1, true);
			ReleaseFillRenderData();
		}

		internal void ReleaseFillRenderData()
		{
			if (m_fill != null)
				m_fill.InvalidateRenderData();
			if (m_FillGapHandle != null)
				m_FillGapHandle.InvalidateRenderData();
		}

		/// <summary>
		/// Drops the vector primitives. With dispose true it also flags both pages dirty and
		/// requests a real redraw.
		/// </summary>
		internal virtual void ClearVectorData(bool dispose)
		{
			if (dispose)
			{
				// The dirty array can be null after deserialization, so it is rebuilt here.
				if (m_renderDataDirty == null)
					m_renderDataDirty = new bool[2];
				m_renderDataDirty[0] = true;
				m_renderDataDirty[1] = true;
				m_needsRealRedraw = true;
			}
			m_vectorFill = null;
			m_vectorShadow = null;
			m_vectorArrowLine = null;
			m_vectorArrowBegin = null;
			m_vectorArrowEnd = null;
			m_vectorBorder = null;
		}

		/// <summary>
		/// Ownership test. It throws ChartException when this annotation's view and the given view
		/// are both set but differ. A null on either side returns false, and a match returns true
		/// only while ParentChart is still valid.
		/// </summary>
		internal bool IsOwnedBy(ViewBase view)
		{
			if (OwnerView != null && view != null && OwnerView != view)
				throw new ChartException(this, MessageType.InvalidOwnerViewForItem, global::A.StringTable.Get(72071), true);

			return OwnerView != null && view != null && OwnerView == view && ExtensionsClass.IsValid(ParentChart, false);
		}
		#endregion

		#region measurement methods

		/// <summary>
		/// Splits the text into rows and measures them with the chart's string measurer. It returns
		/// early when the renderer the caller asks about, vector or raster, is missing. The results
		/// are m_fRowWidths, m_fRowHeight and m_rectTextMeasured, whose height is set to row height
		/// times row count. Example: "Max\n12" gives two rows; each is measured, the width becomes
		/// the larger row width and the height 2 × m_fRowHeight.
		/// </summary>
		internal void MeasureTextDimensions(bool useVectorRenderer = false)
		{
			Font font = m_textStyle.m_font;
			if (ParentChart == null || (useVectorRenderer && ParentChart.VectorRenderer == null) || (!useVectorRenderer && ParentChart.m_rd == null))
			{
				return;
			}

			// The cached strings and count are cleared first. iRows keeps the previous row count
			// and is replaced only when there is text to split.
			int iRows = m_iRowCount;
			m_sRowStrings = null;
			m_iRowCount = 0;

			if (m_strText != null && m_strText.Length > 0)
			{
				// The separators are the platform newline, CR, LF and the literal two characters
				// "/n". Environment.NewLine is listed first, so where it is CR LF the pair splits
				// once instead of leaving an empty row between.
				m_sRowStrings = m_strText.Split(new string[] { Environment.NewLine, "\r", "\n", @"/n" }, StringSplitOptions.None);
				m_iRowCount = iRows = m_sRowStrings.Length;
			}
			// Row height comes from the font, not from the measured rows, so every row, blank or
			// not, adds the same height.
			m_fRowHeight = TextMeasurements.GetFontHeightInPixels(font, ParentChart.MeasureString);
			// A single row reuses the width already in m_rectTextMeasured. It is re-measured below
			// only when that rectangle is empty or flat.
			if (iRows == 1)
			{
				m_fRowWidths = new float[] { m_rectTextMeasured.Width };
			}
			if (iRows > 1 || m_rectTextMeasured.Height <= 0.0f || m_rectTextMeasured.Width <= 0.0f)
			{
				if (m_strText != null && m_strText.Length > 0)
				{
					m_rectTextMeasured = new RectangleF();
					m_fRowWidths = new float[iRows];
					for (int i = 0; i < iRows; i++)
					{
						string sRow = m_sRowStrings[i];
						// Blank or whitespace rows get width 0 and are not measured, but they
						// still count toward the height.
						if (string.IsNullOrWhiteSpace(sRow))
						{
							m_fRowWidths[i] = 0.0f;
							continue;
						}
						RectangleF rectRow = (RectangleF)ParentChart.MeasureString(sRow, font);
						m_fRowWidths[i] = rectRow.Width;
						m_rectTextMeasured.Width = Math.Max(m_rectTextMeasured.Width, rectRow.Width);
					}
				}
			}
			m_rectTextMeasured.Height = m_fRowHeight * iRows;
		}

		/// <summary>
		/// Sizes a triangle annotation so its text fits. RenderAnnotationTriangle draws a triangle
		/// whose apex is the middle of the bottom edge, so lower rows have less room, and for
		/// centered text each row's index adds row heights to the width it needs.
		/// </summary>
		internal void CalculateTriangleAutoSize(RectangleF textRect, ref SizeFloat size)
		{
			int iRows = 0;
			m_sRowStrings = null;
			if (!string.IsNullOrEmpty(m_strText))
			{
				m_sRowStrings = m_strText.Split(new string[] { Environment.NewLine, "\r", "\n", @"/n" }, StringSplitOptions.None);
				iRows = m_sRowStrings.Length;
			}
			float fMaxWidth = 0f;
			int iWidestRow = 0;
			float fRowHeight = 0f;
			// For centered multi-row text the chosen row is the one with the largest width plus
			// row height times its index, so a narrower row further down can win; ties go to the
			// later row because of the >=. Other alignments simply take the widest row. fRowHeight
			// ends as the last row's measured height.
			for (int i = 0; i < iRows; i++)
			{
				RectangleF rectRow = (RectangleF)ParentChart.MeasureString(m_sRowStrings[i], m_textStyle.m_font);
				fRowHeight = rectRow.Height;
				if (m_textStyle.MultiLineTextHorizontalAlign != AlignmentHorizontal.Center)
				{
					if (rectRow.Width > fMaxWidth)
						fMaxWidth = rectRow.Width;
				}
				else if (rectRow.Width + fRowHeight * i >= fMaxWidth + fRowHeight * iWidestRow)
				{
					fMaxWidth = rectRow.Width;
					iWidestRow = i;
				}
			}
			// A single row gives a square: text width plus text height plus both paddings. For
			// example, 80 × 16 text with padding 12 gives 120 × 120.
			if (iRows == 1)
			{
				size.Width = textRect.Width + textRect.Height + 2 * m_iAutoSizePadding;
				size.Height = size.Width;
				return;
			}
			// Rows that are not centered: widest row plus textRect height plus both paddings for
			// the width, and two more paddings for the height. For example, widest row 90,
			// textRect height 32 and padding 12 give 146 wide and 170 high.
			if (m_textStyle.MultiLineTextHorizontalAlign != AlignmentHorizontal.Center)
			{
				size.Width = fMaxWidth + textRect.Height + 2 * m_iAutoSizePadding;
				size.Height = size.Width + 2 * m_iAutoSizePadding;
				return;
			}
			// Centered rows: the chosen row's width plus one row height per row index (index 1
			// counts as two), plus both paddings, and one extra row height for the height.
			// Example: rows 60 and 50 wide with row height 15. Row 1 scores 65 against 60, so the
			// width is 50 + 15 × 2 + 24 = 104 and the height 119.
			size.Width = fMaxWidth + fRowHeight * (iWidestRow == 1 ? 2 : iWidestRow) + 2 * m_iAutoSizePadding;
			size.Height = size.Width + fRowHeight;
		}
		#endregion

		#region rendering

		/// <summary>
		/// Raster entry point for one page. It needs the chart's raster renderer and frees that
		/// page's old draw data. It then runs the style check, the overridable measurement (with
		/// axis-value boundaries off) and the shape builder in that order, because the builder
		/// consumes the results of the first two.
		/// </summary>
		internal void RenderAnnotationLines(double axisValueX, double axisValueY, int iPack)
		{
			if (ParentChart == null || ParentChart.m_rd == null)
			{
				return;
			}
			DisposeRenderData(iPack, true);
			bool bArrow;
			bool bIsBorderPointCoordinate;
			RenderAnnotationLines_ParameterCheck(out bArrow, out bIsBorderPointCoordinate, axisValueX, axisValueY);
			RenderPoint target;
			PointFloat location;
			SizeFloat size;
			SizeFloat sizeExtended;
			RenderAnnotationLines_Measurements(axisValueX, axisValueY, out target, out location, out size, out sizeExtended, false);
			RenderAnnotationShapes(iPack, bArrow, bIsBorderPointCoordinate, target, location, size, sizeExtended);
		}

		/// <summary>
		/// Builds and stores all raster draw data for one page from an already measured target,
		/// location and size. The box is drawn in its own frame with top-left (0, 0) and then moved
		/// by msFinal. Example: size 100 × 50, anchor (0.5, 0.5), angle 0 and location (150, 50)
		/// give corners (100, 25), (200, 25), (100, 75), (200, 75) and center (150, 50).
		/// </summary>
		internal void RenderAnnotationShapes(int iPack, bool bArrow, bool bIsBorderPointCoordinate, RenderPoint target, PointFloat location, SizeFloat size, SizeFloat sizeExtended)
		{
			// Reset on each render; only the callout branch below changes it.
			m_adjustedAnchor.X = m_pnAnchor.m_fX;
			m_adjustedAnchor.Y = m_pnAnchor.m_fY;
			if (bArrow)
			{
				// A zero scale means it was never derived. It becomes the square root of the
				// aspect ratio; for example, ratio 4 gives scale 2.
				if (m_fArrowEndScale == 0f)
				{
					m_fArrowEndScale = (float)Math.Sqrt(m_fArrowEndAspectRatio);
				}
				ParentChart.m_rd.MakeLineAndArrowTips(new RenderPoint[] { new RenderPoint(location.X, location.Y), new RenderPoint(target.X, target.Y) },
					m_lineStyleArrow.m_fWidth, m_lineStyleArrow.m_enumPattern, m_lineStyleArrow.m_iPatternScale, m_lineStyleArrow.m_enumAntiAliasing,
					m_lineStyleArrow.RenderScale, m_lineStyleArrow.m_color.ToArgb(), (Arction.RenderingDefinitions.ArrowStyle)m_arrowStyleBegin, (Arction.RenderingDefinitions.ArrowStyle)m_arrowStyleEnd, m_fArrowEndScale,
					ref m_arrowLineData, ref m_arrowBeginData, ref m_arrowEndData);
			}
			else if (m_arrowLineData != null || m_arrowBeginData != null || m_arrowEndData != null)
			{
				// Styles without an arrow, or with a NaN target, free any arrow left from an
				// earlier render.
				DisposeArrowDrawData();
			}

			Vector2 vTopLeft = new Vector2(0.0f, 0.0f);
			Vector2 vTopRight = new Vector2(size.Width, 0.0f);
			Vector2 vBottomLeft = new Vector2(0.0f, size.Height);
			Vector2 vBottomRight = new Vector2(size.Width, size.Height);
			Vector2 vCenter = new Vector2((vTopLeft.X + vTopRight.X) / 2.0f, (vTopLeft.Y + vBottomLeft.Y) / 2.0f);
			// Translating by minus anchor times size puts the anchor point at the origin. Rotation
			// then turns the box around its anchor, and the last translation places the anchor at
			// the location.
			Matrix msTranslationTopLeftCorner = Matrix.Translation(-m_pnAnchor.m_fX * size.Width, -m_pnAnchor.m_fY * size.Height, 0.0f);
			Matrix msRotation = Matrix.Identity;
			// The angle is negated so that a positive RotateAngle turns the box counter-clockwise
			// on a screen whose Y axis points down.
			if (m_dAngle != 0.0)
				msRotation = Matrix.RotationZ((float)(-MathRoutines.DegreesAsRadians(m_dAngle)));
			Matrix msTranslationScreenLocation = Matrix.Translation(location.X, location.Y, 0.0f);
			// SharpDX transforms row vectors, so the factors apply left to right: anchor shift,
			// rotation, then placement. Swapping them would rotate the box around the screen
			// origin instead of its anchor.
			Matrix msFinal = msTranslationTopLeftCorner * msRotation * msTranslationScreenLocation;

			Vector2[] corners = new Vector2[] { vTopLeft, vTopRight, vBottomLeft, vBottomRight };
			Vector2[] transformedCorners = new Vector2[4];
			Vector2.TransformCoordinate(corners, ref msFinal, transformedCorners);
			PointFloat[] cornerPoints = new PointFloat[4];
			for (int j = 0; j < 4; j++)
			{
				cornerPoints[j] = new PointFloat(transformedCorners[j].X, transformedCorners[j].Y);
			}
			vCenter = Vector2.TransformCoordinate(vCenter, msFinal);
			RenderPoint renderCenter = new RenderPoint(vCenter.X, vCenter.Y);

			// The page's current fill, border and auxiliary data are handed to the builders. The
			// box and rounded-box builders take them by ref; the ellipse and triangle builders
			// return new objects.
			DrawData fillData;
			object borderData;
			object auxData;
			if (iPack == 0)
			{
				fillData = m_fillData0;
				borderData = m_border0;
				auxData = m_shapeAux0;
			}
			else
			{
				fillData = m_fillData1;
				borderData = m_border1;
				auxData = m_shapeAux1;
			}
			// Only the box-shaped styles get a fill and a border; the plain Arrow style leaves
			// fillData as it was.
			if (bIsBorderPointCoordinate)
			{
				if (m_style == AnnotationStyle.Rectangle || m_style == AnnotationStyle.RectangleArrow || m_style == AnnotationStyle.Callout)
				{
					RenderAnnotationBox(renderCenter, transformedCorners, target, ref fillData, ref borderData);
				}
				else if (m_style == AnnotationStyle.RoundedRectangle || m_style == AnnotationStyle.RoundedRectangleArrow || m_style == AnnotationStyle.RoundedCallout)
				{
					RenderAnnotationRoundedBox(msFinal, renderCenter, target, size, ref fillData, ref borderData, ref auxData);
				}
				else if (m_style == AnnotationStyle.Ellipse || m_style == AnnotationStyle.EllipseArrow)
				{
					RenderAnnotationEllipse(msFinal, renderCenter, transformedCorners, target, size, out fillData, out borderData);
				}
				else if (m_style == AnnotationStyle.Triangle || m_style == AnnotationStyle.TriangleArrow)
				{
					RenderAnnotationTriangle(msFinal, renderCenter, transformedCorners, target, size, out fillData, out borderData);
				}

				// Callouts whose target lies past a side widen the extended size. ProjectionRatio
				// compares the center-to-target vector with the center-to-right-side and
				// center-to-top-edge vectors; a ratio beyond ±1 is taken to mean the target lies
				// past that side, and the excess, counted in half-sizes, is added. The adjusted
				// anchor is then rescaled so the anchor point stays at the same pixel while the
				// far edge moves out.
				if (m_style == AnnotationStyle.RoundedCallout || m_style == AnnotationStyle.Callout)
				{
					Vector2 vToTarget = new Vector2(target.X - vCenter.X, target.Y - vCenter.Y);
					Vector2 vSideCenter = new Vector2((transformedCorners[3].X + transformedCorners[1].X) / 2.0f, (transformedCorners[3].Y + transformedCorners[1].Y) / 2.0f);
					Vector2 vToSide = new Vector2(vSideCenter.X - vCenter.X, vSideCenter.Y - vCenter.Y);
					float fRatioX = AnnotationGeometry.ProjectionRatio(vToTarget, vToSide);
					Vector2 vEdgeCenter = new Vector2((transformedCorners[0].X + transformedCorners[1].X) / 2.0f, (transformedCorners[0].Y + transformedCorners[1].Y) / 2.0f);
					Vector2 vToEdge = new Vector2(vEdgeCenter.X - vCenter.X, vEdgeCenter.Y - vCenter.Y);
					float fRatioY = AnnotationGeometry.ProjectionRatio(vToTarget, vToEdge);
					float fHalfWidth = size.Width / 2.0f;
					// Example: width 100, anchor X 0.5 and ratio 3. An extended width that started
					// at 100 grows by (3 − 1) × 50 = 100, to 200, and the adjusted anchor X
					// becomes 0.5 × 100 / 200 = 0.25, so the left edge stays in place.
					if (fRatioX > 1f)
					{
						sizeExtended.Width += (fRatioX - 1.0f) * fHalfWidth;
						if (sizeExtended.Width != 0)
						{
							m_adjustedAnchor.X = m_pnAnchor.m_fX * size.Width / sizeExtended.Width;
						}
					}
					else if (fRatioX < -1f)
					{
						// Target past the left side: the growth goes to the left, so the anchor is
						// measured from the right edge, which stays fixed.
						float fRatio = fRatioX * -1.0f;
						sizeExtended.Width += (fRatio - 1.0f) * fHalfWidth;
						if (sizeExtended.Width != 0)
						{
							m_adjustedAnchor.X = 1.0f - (1.0f - m_pnAnchor.m_fX) * size.Width / sizeExtended.Width;
						}
					}
					float fHalfHeight = size.Height / 2.0f;
					// A positive Y ratio points toward the top edge, so growth goes up and the
					// anchor is kept relative to the bottom edge. A negative ratio grows downward
					// and keeps the top edge fixed.
					if (fRatioY > 1f)
					{
						sizeExtended.Height += (fRatioY - 1.0f) * fHalfHeight;
						if (sizeExtended.Height != 0)
						{
							m_adjustedAnchor.Y = 1.0f - (1.0f - m_pnAnchor.m_fY) * size.Height / sizeExtended.Height;
						}
					}
					else if (fRatioY < -1f)
					{
						float fRatio = fRatioY * -1.0f;
						sizeExtended.Height += (fRatio - 1.0f) * fHalfHeight;
						if (sizeExtended.Height != 0)
						{
							m_adjustedAnchor.Y = m_pnAnchor.m_fY * size.Height / sizeExtended.Height;
						}
					}
				}
			}

			// The shadow is the fill geometry shifted by the shadow offset, so no shadow is built
			// when there is no fill.
			object shadowData = null;
			if (fillData != null)
			{
				float offsetX = m_shadow.m_offset.m_iX;
				float offsetY = m_shadow.m_offset.m_iY;
				shadowData = ParentChart.m_rd.ShiftDrawData2D(fillData, offsetX, offsetY);
			}
			AlignmentHorizontal textAlign = m_textStyle.m_enumHorizAlign;
			AlignmentVertical textAlignVert = m_textStyle.m_enumVertAlign;
			// Auto-sized triangles force top-center text, matching the sizing that
			// CalculateTriangleAutoSize does.
			if (IsCaretDrawnOnTopOfText())
			{
				textAlign = AlignmentHorizontal.Center;
				textAlignVert = AlignmentVertical.Top;
			}
			PointFloat textLocation;
			PointFloat textNeutralLocation;
			AnnotationGeometry.CalculateTextCoordinates(size, location, new PointFloat(m_pnAnchor.m_fX, m_pnAnchor.m_fY), textAlign, textAlignVert, m_dAngle, m_iAutoSizePadding, out textLocation, out textNeutralLocation);
			object[] resizeNibs = null;
			object rotateNib = null;
			object anchorNib = null;
			object targetNib = null;
			// Nibs are built only while mouse interaction is on. Otherwise all four stay null and
			// IsMouseOver finds no nib.
			if (m_bMouseInteraction)
			{
				CreateNibs(transformedCorners, ExtensionsClass.ToRenderPoint(location), target, out resizeNibs, out rotateNib, out anchorNib, out targetNib);
			}
			// Stores the results in the chosen page. Page 0 converts the target with ToChartPoint
			// and page 1 with ConvertPoint, and the arrow fields are set to the working buffers
			// themselves.
			if (iPack == 0)
			{
				m_arrowLine0 = m_arrowLineData;
				m_arrowBegin0 = m_arrowBeginData;
				m_arrowEnd0 = m_arrowEndData;
				m_renderTarget0 = ExtensionsClass.ToChartPoint(target);
				m_renderLocation0 = location;
				m_renderSize0 = size;
				m_renderSizeExtended0 = sizeExtended;
				m_renderCorners0 = cornerPoints;
				m_pnRenderBoxCenter0 = renderCenter;
				m_fillData0 = fillData;
				// A ref builder may return the same border object, so the old one is disposed only
				// when a different object has replaced it. The shadow below follows the same rule.
				if (borderData != m_border0)
				{
					ExtensionsClass.DisposeDrawData(m_border0 as DrawData);
				}
				m_border0 = borderData;
				m_shapeAux0 = auxData;
				m_borderBounds0 = m_borderBounds;
				if (shadowData != m_shadowData0)
				{
					ExtensionsClass.DisposeDrawData(m_shadowData0 as DrawData);
				}
				m_shadowData0 = shadowData;
				m_textLocation0 = textLocation;
				m_textNeutralLocation0 = textNeutralLocation;
				m_resizeNibs0 = resizeNibs;
				m_rotateNib0 = rotateNib;
				m_anchorNib0 = anchorNib;
				m_targetNib0 = targetNib;
				// Page 0's rectangle is the unrotated box size centered on the transformed center;
				// for the 100 × 50 box centered at (150, 50) it is (100, 25, 100, 50). Page 1's
				// rectangle instead spans from transformed corner 0 to corners 1 and 2.
				m_renderRect0 = new RectangleF(vTopLeft.X, vTopLeft.Y, vTopRight.X - vTopLeft.X, vBottomLeft.Y - vTopLeft.Y);
				m_renderRect0.X += vCenter.X;
				m_renderRect0.Y += vCenter.Y;
				m_renderRect0.X -= m_renderRect0.Width / 2;
				m_renderRect0.Y -= m_renderRect0.Height / 2;
			}
			else
			{
				m_arrowLine1 = m_arrowLineData;
				m_arrowBegin1 = m_arrowBeginData;
				m_arrowEnd1 = m_arrowEndData;
				m_renderTarget1 = ExtensionsClass.ConvertPoint(target);
				m_renderLocation1 = location;
				m_renderSize1 = size;
				m_renderSizeExtended1 = sizeExtended;
				m_renderCorners1 = cornerPoints;
				m_pnRenderBoxCenter1 = ExtensionsClass.ConvertPoint(renderCenter);
				m_fillData1 = fillData;
				if (borderData != m_border1)
				{
					ExtensionsClass.DisposeDrawData(m_border1 as DrawData);
				}
				m_border1 = borderData;
				m_shapeAux1 = auxData;
				m_borderBounds1 = m_borderBounds;
				if (shadowData != m_shadowData1)
				{
					ExtensionsClass.DisposeDrawData(m_shadowData1 as DrawData);
				}
				m_shadowData1 = shadowData;
				m_textLocation1 = textLocation;
				m_textNeutralLocation1 = textNeutralLocation;
				m_resizeNibs1 = resizeNibs;
				m_rotateNib1 = rotateNib;
				m_anchorNib1 = anchorNib;
				m_targetNib1 = targetNib;
				m_renderRect1 = new RectangleF(transformedCorners[0].X, transformedCorners[0].Y, transformedCorners[1].X - transformedCorners[0].X, transformedCorners[2].Y - transformedCorners[0].Y);
			}
			// Marks the page clean. DisposeRenderData, called at the start of
			// RenderAnnotationLines, has already recreated the flag array if it was null.
			m_renderDataDirty[iPack] = false;
		}

		/// <summary>
		/// Decides whether an arrow is drawn and whether the style has a box. An arrow is drawn
		/// only for the five arrow-bearing styles, and only when the target maps to a point without
		/// NaN. The ten box styles listed get a box; the Arrow style gets an arrow but no box.
		/// </summary>
		internal virtual void RenderAnnotationLines_ParameterCheck(out bool bArrow, out bool bIsBorderPointCoordinate, double axisValueX, double axisValueY)
		{
			bArrow = (m_style == AnnotationStyle.RectangleArrow || m_style == AnnotationStyle.Arrow || m_style == AnnotationStyle.RoundedRectangleArrow || m_style == AnnotationStyle.EllipseArrow || m_style == AnnotationStyle.TriangleArrow);
			if (bArrow)
			{
				PointFloat k = GetTargetCoordinate(axisValueX, axisValueY);
				bArrow = !float.IsNaN(k.X) && !float.IsNaN(k.Y);
			}

			bIsBorderPointCoordinate = (m_style == AnnotationStyle.Rectangle || m_style == AnnotationStyle.RectangleArrow || m_style == AnnotationStyle.Callout || m_style == AnnotationStyle.RoundedCallout
				|| m_style == AnnotationStyle.RoundedRectangle || m_style == AnnotationStyle.RoundedRectangleArrow || m_style == AnnotationStyle.Ellipse || m_style == AnnotationStyle.EllipseArrow
				|| m_style == AnnotationStyle.Triangle || m_style == AnnotationStyle.TriangleArrow);
		}

		/// <summary>
		/// Overridable measurement whose default forwards to UIC. RenderVectorAnnotation passes
		/// true for bAxisValuesBoundaries, and RenderAnnotationLines passes false.
		/// </summary>
		internal virtual void RenderAnnotationLines_Measurements(double axisValueX, double axisValueY, out RenderPoint target, out PointFloat location, out SizeFloat size, out SizeFloat sizeMaximum,
			bool bAxisValuesBoundaries = false)
		{
			UIC(axisValueX, axisValueY, out target, out location, out size, out sizeMaximum, bAxisValuesBoundaries);
		}

		/// <summary>
		/// True only for auto-sized Triangle and TriangleArrow styles.
		/// </summary>
		internal bool IsCaretDrawnOnTopOfText()
		{
			return IsAutomaticSizing() && (m_style == AnnotationStyle.Triangle || m_style == AnnotationStyle.TriangleArrow);
		}

		/// <summary>
		/// Builds the fill triangles and the border outline of a rectangle, and for the Callout
		/// style adds a wedge toward the target. corners holds the transformed top-left, top-right,
		/// bottom-left and bottom-right points.
		/// </summary>
		internal void RenderAnnotationBox(RenderPoint center, Vector2[] corners, RenderPoint target, ref DrawData fillData, ref object borderData)
		{
			RenderPoint calloutStart = default(RenderPoint);
			RenderPoint calloutDestination = default(RenderPoint);
			bool bCalloutTop = false;
			bool bCalloutBottom = false;
			bool bCalloutLeft = false;
			bool bCalloutRight = false;
			bool bCalloutFound = false;
			// The segment from center to target is tested against the top (corners 0–1), bottom
			// (2–3), left (0–2) and right (1–3) edges in that order, and the first edge it crosses
			// wins.
			if (m_style == AnnotationStyle.Callout)
			{
				if (!bCalloutFound)
				{
					RenderPoint[] p = new RenderPoint[] { new RenderPoint(corners[0].X, corners[0].Y), new RenderPoint(corners[1].X, corners[1].Y) };
					if (MathRoutines.IsLineIntersect(center, target, p))
					{
						calloutStart = p[0]; calloutDestination = p[1];
						bCalloutFound = true;
						bCalloutTop = true;
					}
				}
				if (!bCalloutFound)
				{
					RenderPoint[] p = new RenderPoint[] { new RenderPoint(corners[2].X, corners[2].Y), new RenderPoint(corners[3].X, corners[3].Y) };
					if (MathRoutines.IsLineIntersect(center, target, p))
					{
						calloutStart = p[0]; calloutDestination = p[1];
						bCalloutFound = true;
						bCalloutBottom = true;
					}
				}
				if (!bCalloutFound)
				{
					RenderPoint[] p = new RenderPoint[] { new RenderPoint(corners[0].X, corners[0].Y), new RenderPoint(corners[2].X, corners[2].Y) };
					if (MathRoutines.IsLineIntersect(center, target, p))
					{
						calloutStart = p[0]; calloutDestination = p[1];
						bCalloutFound = true;
						bCalloutLeft = true;
					}
				}
				if (!bCalloutFound)
				{
					RenderPoint[] p = new RenderPoint[] { new RenderPoint(corners[1].X, corners[1].Y), new RenderPoint(corners[3].X, corners[3].Y) };
					if (MathRoutines.IsLineIntersect(center, target, p))
					{
						calloutStart = p[0]; calloutDestination = p[1];
						bCalloutFound = true;
						bCalloutRight = true;
					}
				}
				// The wedge base is narrowed to a quarter of the edge, on the side nearer the
				// target. Squared distances from the target to the 25% and 75% points pick either
				// [25%, 50%] or [50%, 75%]. Example: top edge from (100, 25) to (200, 25) and
				// target (110, −40) give 4450 against 8450, so the base runs from (125, 25) to
				// (150, 25).
				if (bCalloutBottom | bCalloutLeft | bCalloutTop | bCalloutRight)
				{
					RenderPoint calloutQuarter25 = ChartTools.Interpolate(calloutStart, calloutDestination, 0.25f);
					RenderPoint calloutQuarter50 = ChartTools.Interpolate(calloutStart, calloutDestination, 0.5f);
					RenderPoint calloutQuarter75 = ChartTools.Interpolate(calloutStart, calloutDestination, 0.75f);
					float fDist1 = (target.X - calloutQuarter25.X) * (target.X - calloutQuarter25.X) + (target.Y - calloutQuarter25.Y) * (target.Y - calloutQuarter25.Y);
					float fDist2 = (target.X - calloutQuarter75.X) * (target.X - calloutQuarter75.X) + (target.Y - calloutQuarter75.Y) * (target.Y - calloutQuarter75.Y);
					if (fDist1 < fDist2)
					{
						calloutStart = calloutQuarter25;
						calloutDestination = calloutQuarter50;
					}
					else
					{
						calloutStart = calloutQuarter50;
						calloutDestination = calloutQuarter75;
					}
				}
			}

			// Six points form the two box triangles (0, 3, 2) and (0, 1, 3). A found callout adds
			// one more triangle, whose vertex order depends on the side.
			int iFillPointCount = 6;
			if (m_style == AnnotationStyle.Callout && bCalloutFound)
				iFillPointCount += 3;
			RenderPoint[] fillPoints = new RenderPoint[iFillPointCount];
			int iCount = 0;
			fillPoints[iCount++] = new RenderPoint(corners[0].X, corners[0].Y);
			fillPoints[iCount++] = new RenderPoint(corners[3].X, corners[3].Y);
			fillPoints[iCount++] = new RenderPoint(corners[2].X, corners[2].Y);
			fillPoints[iCount++] = new RenderPoint(corners[0].X, corners[0].Y);
			fillPoints[iCount++] = new RenderPoint(corners[1].X, corners[1].Y);
			fillPoints[iCount++] = new RenderPoint(corners[3].X, corners[3].Y);
			if (bCalloutBottom | bCalloutLeft)
			{
				fillPoints[iCount++] = calloutStart;
				fillPoints[iCount++] = calloutDestination;
				fillPoints[iCount++] = target;
			}
			else if (bCalloutTop | bCalloutRight)
			{
				fillPoints[iCount++] = calloutStart;
				fillPoints[iCount++] = target;
				fillPoints[iCount++] = calloutDestination;
			}
			ParentChart.m_rd.MakeTriangleListDrawData(ref fillData, fillPoints, m_ciStencilColor);
			// The outline is a closed polyline 0 → 1 → 3 → 2 → 0, five points, with the wedge's
			// three points spliced into the crossed edge. The bottom and left edges are walked
			// backward, so there the destination comes before the start.
			if (m_bBorderVisible)
			{
				int iBorderPointCount = 5;
				if (m_style == AnnotationStyle.Callout && bCalloutFound)
					iBorderPointCount += 3;
				RenderPoint[] borderPoints = new RenderPoint[iBorderPointCount];
				int iCount2 = 0;
				borderPoints[iCount2++] = new RenderPoint(corners[0].X, corners[0].Y);
				if (bCalloutTop)
				{
					borderPoints[iCount2++] = calloutStart;
					borderPoints[iCount2++] = target;
					borderPoints[iCount2++] = calloutDestination;
				}
				borderPoints[iCount2++] = new RenderPoint(corners[1].X, corners[1].Y);
				if (bCalloutRight)
				{
					borderPoints[iCount2++] = calloutStart;
					borderPoints[iCount2++] = target;
					borderPoints[iCount2++] = calloutDestination;
				}
				borderPoints[iCount2++] = new RenderPoint(corners[3].X, corners[3].Y);
				if (bCalloutBottom)
				{
					borderPoints[iCount2++] = calloutDestination;
					borderPoints[iCount2++] = target;
					borderPoints[iCount2++] = calloutStart;
				}
				borderPoints[iCount2++] = new RenderPoint(corners[2].X, corners[2].Y);
				if (bCalloutLeft)
				{
					borderPoints[iCount2++] = calloutDestination;
					borderPoints[iCount2++] = target;
					borderPoints[iCount2++] = calloutStart;
				}
				borderPoints[iCount2++] = new RenderPoint(corners[0].X, corners[0].Y);
				DrawData lineData = borderData as DrawData;
				ParentChart.m_rd.MakeLineDrawData(ref lineData, borderPoints, false, m_lineStyleBorder.m_fWidth, m_lineStyleBorder.m_enumPattern, m_lineStyleBorder.m_iPatternScale,
					m_lineStyleBorder.m_enumAntiAliasing, m_lineStyleBorder.m_color.ToArgb(), m_lineStyleBorder.RenderScale, true, false);
				borderData = lineData;
				// Records the outline's bounds for the page.
				UpdateBorderBounds(borderPoints);
			}
		}

		/// <summary>
		/// Approximates an ellipse with a polygon. A point at radius 0.5 is rotated through iNit
		/// equal steps, scaled to the box size, moved from the box center into the box frame and
		/// then through msFinal. The fill is a fan of triangles to the center, and the outline
		/// repeats the first point to close.
		/// </summary>
		internal void RenderAnnotationEllipse(Matrix msFinal, RenderPoint center, Vector2[] corners, RenderPoint target, SizeFloat size, out DrawData fillData, out object borderData)
		{
			fillData = null;
			borderData = null;
			double dMax = size.Width;
			if (size.Height > dMax)
			{
				dMax = size.Height;
			}
			// The point count grows with the square root of the larger side: a 100 × 50 box gives
			// 4 + 2 × ⌊√200⌋ = 4 + 2 × 14 = 32 points.
			int iNit = 4 + 2 * (int)Math.Sqrt(2.0 * dMax);
			Vector2 vtStart = new Vector2(0.5f, 0);

			Matrix msRotation = Matrix.Identity;
			Vector2[] vertexList = new Vector2[iNit];
			for (int i = 0; i < iNit; i++)
			{
				// The rotation for step i is set at the end of step i − 1, so point i sits at
				// angle i × 2π / iNit, starting from angle 0.
				vertexList[i] = Vector2.TransformCoordinate(vtStart, msRotation);
				msRotation = Matrix.RotationZ((i + 1) * 2.0f * (float)Math.PI / iNit);
			}

			Matrix msScaling = Matrix.Scaling(size.Width, size.Height, 1.0f);
			Matrix msTranslation = Matrix.Translation(size.Width / 2.0f, size.Height / 2.0f, 0.0f);
			Matrix msMultiplication = msScaling * msTranslation * msFinal;
			Vector2[] ellipsePoints = new Vector2[vertexList.Length];
			Vector2.TransformCoordinate(vertexList, ref msMultiplication, ellipsePoints);
			int iPackPointCount = iNit * 3;
			RenderPoint[] triangles = new RenderPoint[iPackPointCount];
			int iCount1 = 0;
			for (int i = 0; i < iNit; i++)
			{
				int iNext = (i >= iNit - 1) ? 0 : i + 1;
				triangles[iCount1++] = new RenderPoint(ellipsePoints[i].X, ellipsePoints[i].Y);
				triangles[iCount1++] = new RenderPoint(ellipsePoints[iNext].X, ellipsePoints[iNext].Y);
				triangles[iCount1++] = new RenderPoint(center.X, center.Y);
			}
			if (iCount1 != iPackPointCount)
			{
				Array.Resize(ref triangles, iCount1);
			}
			ParentChart.m_rd.MakeTriangleListDrawData(ref fillData, triangles, m_ciStencilColor);
			if (m_bBorderVisible)
			{
				// The outline holds iNit + 1 points, the last one repeating the first.
				RenderPoint[] outline = new RenderPoint[iNit + 1];
				int iCount2 = 0;
				for (int i = 0; i < iNit; i++)
				{
					outline[iCount2++] = new RenderPoint(ellipsePoints[i].X, ellipsePoints[i].Y);
				}
				outline[iCount2++] = new RenderPoint(ellipsePoints[0].X, ellipsePoints[0].Y);
				borderData = ParentChart.m_rd.MakeLineDrawData(outline, false, m_lineStyleBorder.m_fWidth, m_lineStyleBorder.m_enumPattern, m_lineStyleBorder.m_iPatternScale,
					m_lineStyleBorder.m_enumAntiAliasing, m_lineStyleBorder.m_color.ToArgb(), m_lineStyleBorder.RenderScale, true, false);
				UpdateBorderBounds(outline);
			}
		}

		/// <summary>
		/// Builds a triangle from the transformed top-left and top-right corners and the midpoint
		/// of the bottom edge, so its apex points toward the box's bottom side. The fill is one
		/// triangle, and the outline returns to the first vertex.
		/// </summary>
		internal void RenderAnnotationTriangle(Matrix msFinal, RenderPoint center, Vector2[] corners, RenderPoint target, SizeFloat size, out DrawData fillData, out object borderData)
		{
			fillData = null;
			borderData = null;
			RenderPoint[] vertexList = new RenderPoint[3];
			vertexList[0] = new RenderPoint(corners[0].X, corners[0].Y);
			vertexList[1] = new RenderPoint(corners[1].X, corners[1].Y);
			vertexList[2] = new RenderPoint((corners[2].X + corners[3].X) / 2.0f, (corners[2].Y + corners[3].Y) / 2.0f);
			RenderPoint[] triangle = new RenderPoint[3];
			triangle[0] = new RenderPoint(vertexList[0].X, vertexList[0].Y);
			triangle[1] = new RenderPoint(vertexList[1].X, vertexList[1].Y);
			triangle[2] = new RenderPoint(vertexList[2].X, vertexList[2].Y);
			ParentChart.m_rd.MakeTriangleDrawData(ref fillData, triangle, m_ciStencilColor, true);
			if (m_bBorderVisible)
			{
				RenderPoint[] outline = new RenderPoint[4];
				int iCount = 0;
				for (int i = 0; i < 3; i++)
				{
					outline[iCount++] = new RenderPoint(vertexList[i].X, vertexList[i].Y);
				}
				outline[iCount++] = new RenderPoint(vertexList[0].X, vertexList[0].Y);
				borderData = ParentChart.m_rd.MakeLineDrawData(outline, false, m_lineStyleBorder.m_fWidth, m_lineStyleBorder.m_enumPattern, m_lineStyleBorder.m_iPatternScale,
					m_lineStyleBorder.m_enumAntiAliasing, m_lineStyleBorder.m_color.ToArgb(), m_lineStyleBorder.RenderScale, true, false);
				UpdateBorderBounds(outline);
			}
		}

		/// <summary>
		/// Builds a rounded rectangle from four corner arcs, three straight bands and optional
		/// callout geometry; for RoundedCallout the wedge may sit on a straight edge or on a whole
		/// arc.
		/// </summary>
		internal void RenderAnnotationRoundedBox(Matrix msFinal, RenderPoint center, RenderPoint target, SizeFloat size,
			ref DrawData fillData, ref object borderData, ref object auxData)
		{
			// The radius is clamped to half of the smaller side, so a 30-pixel-high box with
			// radius 20 uses 15.
			float r = m_iCornerRoundRadius;
			if (size.Width < 2.0f * r)
				r = size.Width / 2.0f;
			if (size.Height < 2.0f * r)
				r = size.Height / 2.0f;
			// Points per full circle: 4 + 2 × ⌊√(2r)⌋, raised to the next multiple of 4 (a count
			// that is already a multiple of 4 still gains 4), and 8 whenever r is 4 or less.
			// Example: r = 10 gives 4 + 2 × 4 = 12, raised to 16, so iNew = 4 segments and 5
			// points per corner arc.
			int iNit = 4 + 2 * (int)Math.Sqrt(2.0 * r);
			iNit = iNit + 4 - (iNit % 4);
			if (r <= 4f)
				iNit = 8;
			int iNew = iNit / 4;
			// The first quarter runs from angle 0 to 90 degrees, from (r, 0) to (0, r), which on a
			// Y-down screen is the bottom-right arc.
			Vector2 vtStart = new Vector2(r, 0);
			Matrix msRotation = Matrix.Identity;
			Vector2[] vertexList = new Vector2[iNit + 4];
			int iCount = 0;
			vertexList[0].X = r;
			vertexList[0].Y = 0;
			// Intermediate points of the first quarter, at i × 360 / iNit degrees for i from 1 to
			// iNew − 1.
			for (int i = 1; i < iNew; i++)
			{
				msRotation = Matrix.RotationZ(i * 2.0f * (float)Math.PI / iNit);
				iCount++;
				vertexList[iCount] = Vector2.TransformCoordinate(vtStart, msRotation);
			}
			iCount++;
			vertexList[iCount].X = 0;
			vertexList[iCount].Y = r;
			iCount++;
			int iArcPointCount = iNew + 1;
			// The other three quarters mirror the first. Indexes iNew to 2·iNew run from (0, r) to
			// (−r, 0), 2·iNew to 3·iNew run to (0, −r), and 3·iNew to 4·iNew run back to (r, 0),
			// giving a full circle of iNit + 1 points.
			for (int i = 1; i <= iNew; i++)
			{
				vertexList[iCount].X = -vertexList[iNew - i].X;
				vertexList[iCount].Y = vertexList[iNew - i].Y;

				vertexList[iCount + iNew].X = -vertexList[i].X;
				vertexList[iCount + iNew].Y = -vertexList[i].Y;

				vertexList[iCount + (2 * iNew)].X = vertexList[iNew - i].X;
				vertexList[iCount + (2 * iNew)].Y = -vertexList[iNew - i].Y;

				iCount++;
			}
			// Each corner arc takes iNew + 1 consecutive points, and neighboring arcs share an end
			// point.
			Vector2[] arcBottomRight = new Vector2[iArcPointCount];
			Array.Copy(vertexList, 0, arcBottomRight, 0, iArcPointCount);
			Vector2[] arcBottomLeft = new Vector2[iArcPointCount];
			Array.Copy(vertexList, iNew, arcBottomLeft, 0, iArcPointCount);
			Vector2[] arcTopLeft = new Vector2[iArcPointCount];
			Array.Copy(vertexList, 2 * iNew, arcTopLeft, 0, iArcPointCount);
			Vector2[] arcTopRight = new Vector2[iArcPointCount];
			Array.Copy(vertexList, 3 * iNew, arcTopRight, 0, iArcPointCount - 1);
			arcTopRight[iNew] = vertexList[0];

			// The translation is truncated to whole pixels before the arcs are placed.
			msFinal.TranslationVector = new Vector3((int)msFinal.TranslationVector.X, (int)msFinal.TranslationVector.Y, msFinal.TranslationVector.Z);

			// Each arc is moved to its corner circle center, (r, r), (r, h − r), (w − r, h − r) or
			// (w − r, r), before msFinal is applied.
			Matrix msTranslation2 = Matrix.Translation(r, r, 0.0f) * msFinal;
			Vector2.TransformCoordinate(arcTopLeft, ref msTranslation2, arcTopLeft);
			msTranslation2 = Matrix.Translation(r, size.Height - r, 0.0f) * msFinal;
			Vector2.TransformCoordinate(arcBottomLeft, ref msTranslation2, arcBottomLeft);
			msTranslation2 = Matrix.Translation(size.Width - r, size.Height - r, 0.0f) * msFinal;
			Vector2.TransformCoordinate(arcBottomRight, ref msTranslation2, arcBottomRight);
			msTranslation2 = Matrix.Translation(size.Width - r, r, 0.0f) * msFinal;
			Vector2.TransformCoordinate(arcTopRight, ref msTranslation2, arcTopRight);

			// The straight edges' end points are taken from the arc ends. For example, leftEdgeTop
			// is the top-left arc's first point, (0, r) in the box frame, and topEdgeLeft is its
			// last point, (r, 0).
			Vector2 leftEdgeTop = arcTopLeft[0];
			Vector2 leftEdgeBottom = arcBottomLeft[iNew];
			Vector2 rightEdgeTop = arcTopRight[iNew];
			Vector2 rightEdgeBottom = arcBottomRight[0];
			// The translation is rounded before the inner corner points, which are the fan
			// centers, are transformed.
			msFinal.M41 = MathRoutines.RoundToInt(msFinal.M41);
			msFinal.M42 = MathRoutines.RoundToInt(msFinal.M42);
			Vector2 topEdgeLeft = arcTopLeft[iNew];
			Vector2 innerTopLeft = Vector2.TransformCoordinate(new Vector2(r, r), msFinal);
			Vector2 topEdgeRight = arcTopRight[0];
			Vector2 innerTopRight = Vector2.TransformCoordinate(new Vector2(size.Width - r, r), msFinal);
			Vector2 innerBottomLeft = Vector2.TransformCoordinate(new Vector2(r, size.Height - r), msFinal);
			Vector2 bottomEdgeLeft = arcBottomLeft[0];
			Vector2 innerBottomRight = Vector2.TransformCoordinate(new Vector2(size.Width - r, size.Height - r), msFinal);
			Vector2 bottomEdgeRight = arcBottomRight[iNew];

			RenderPoint calloutStart = default(RenderPoint);
			RenderPoint calloutDestination = default(RenderPoint);
			bool bCalloutTop = false;
			bool bCalloutBottom = false;
			bool bCalloutLeft = false;
			bool bCalloutRight = false;
			bool bCalloutTopLeftArc = false;
			bool bCalloutTopRightArc = false;
			bool bCalloutBottomLeftArc = false;
			bool bCalloutBottomRightArc = false;

			// The callout search tests the four straight edges first, then the four arcs in the
			// order top-left, bottom-left, top-right, bottom-right; the first crossing wins. For
			// an arc, the wedge base is the whole arc, from its first to its last point.
			if (m_style == AnnotationStyle.RoundedCallout)
			{
				bool bCalloutFound = false;
				if (!bCalloutFound)
				{
					RenderPoint[] p = new RenderPoint[] { new RenderPoint(topEdgeLeft.X, topEdgeLeft.Y), new RenderPoint(topEdgeRight.X, topEdgeRight.Y) };
					if (MathRoutines.IsLineIntersect(center, target, p))
					{
						calloutStart = p[0]; calloutDestination = p[1];
						bCalloutFound = true;
						bCalloutTop = true;
					}
				}
				if (!bCalloutFound)
				{
					RenderPoint[] p = new RenderPoint[] { new RenderPoint(bottomEdgeLeft.X, bottomEdgeLeft.Y), new RenderPoint(bottomEdgeRight.X, bottomEdgeRight.Y) };
					if (MathRoutines.IsLineIntersect(center, target, p))
					{
						calloutStart = p[0]; calloutDestination = p[1];
						bCalloutFound = true;
						bCalloutBottom = true;
					}
				}
				if (!bCalloutFound)
				{
					RenderPoint[] p = new RenderPoint[] { new RenderPoint(leftEdgeTop.X, leftEdgeTop.Y), new RenderPoint(leftEdgeBottom.X, leftEdgeBottom.Y) };
					if (MathRoutines.IsLineIntersect(center, target, p))
					{
						calloutStart = p[0]; calloutDestination = p[1];
						bCalloutFound = true;
						bCalloutLeft = true;
					}
				}
				if (!bCalloutFound)
				{
					RenderPoint[] p = new RenderPoint[] { new RenderPoint(rightEdgeTop.X, rightEdgeTop.Y), new RenderPoint(rightEdgeBottom.X, rightEdgeBottom.Y) };
					if (MathRoutines.IsLineIntersect(center, target, p))
					{
						calloutStart = p[0]; calloutDestination = p[1];
						bCalloutFound = true;
						bCalloutRight = true;
					}
				}
				if (!bCalloutFound)
				{
					RenderPoint[] p = AnnotationGeometry.ToPointArray(arcTopLeft);
					if (MathRoutines.IsLineIntersect(center, target, p))
					{
						calloutStart = p[0]; calloutDestination = p[iArcPointCount - 1];
						bCalloutFound = true;
						bCalloutTopLeftArc = true;
					}
				}
				if (!bCalloutFound)
				{
					RenderPoint[] p = AnnotationGeometry.ToPointArray(arcBottomLeft);
					if (MathRoutines.IsLineIntersect(center, target, p))
					{
						calloutStart = p[0]; calloutDestination = p[iArcPointCount - 1];
						bCalloutFound = true;
						bCalloutBottomLeftArc = true;
					}
				}
				if (!bCalloutFound)
				{
					RenderPoint[] p = AnnotationGeometry.ToPointArray(arcTopRight);
					if (MathRoutines.IsLineIntersect(center, target, p))
					{
						calloutStart = p[0]; calloutDestination = p[iArcPointCount - 1];
						bCalloutFound = true;
						bCalloutTopRightArc = true;
					}
				}
				if (!bCalloutFound)
				{
					RenderPoint[] p = AnnotationGeometry.ToPointArray(arcBottomRight);
					if (MathRoutines.IsLineIntersect(center, target, p))
					{
						calloutStart = p[0]; calloutDestination = p[iArcPointCount - 1];
						bCalloutFound = true;
						bCalloutBottomRightArc = true;
					}
				}
			}

			bool bCalloutOnEdge = bCalloutBottom | bCalloutLeft | bCalloutTop | bCalloutRight;
			bool bCalloutOnArc = bCalloutBottomLeftArc | bCalloutBottomRightArc | bCalloutTopLeftArc | bCalloutTopRightArc;
			// Only edge hits are narrowed to a quarter of the edge, as in RenderAnnotationBox; arc
			// hits keep the whole arc as the base.
			if (bCalloutOnEdge)
			{
				RenderPoint calloutQuarter25 = ChartTools.Interpolate(calloutStart, calloutDestination, 0.25f);
				RenderPoint calloutQuarter50 = ChartTools.Interpolate(calloutStart, calloutDestination, 0.5f);
				RenderPoint calloutQuarter75 = ChartTools.Interpolate(calloutStart, calloutDestination, 0.75f);
				float fDist1 = (target.X - calloutQuarter25.X) * (target.X - calloutQuarter25.X) + (target.Y - calloutQuarter25.Y) * (target.Y - calloutQuarter25.Y);
				float fDist2 = (target.X - calloutQuarter75.X) * (target.X - calloutQuarter75.X) + (target.Y - calloutQuarter75.Y) * (target.Y - calloutQuarter75.Y);
				if (fDist1 < fDist2)
				{
					calloutStart = calloutQuarter25;
					calloutDestination = calloutQuarter50;
				}
				else
				{
					calloutStart = calloutQuarter50;
					calloutDestination = calloutQuarter75;
				}
			}

			// Triangle count: a fan of iNew triangles per corner, iNit in all, plus six for the
			// three bands. An arc callout swaps one fan for two triangles, giving 3·iNit/4 + 2 +
			// 6; an edge callout adds one, giving iNit + 7. Each triangle takes three points, so r
			// = 10 without a callout gives (16 + 6) × 3 = 66 points.
			int iPackPointCount = iNit + 6;
			if (bCalloutOnArc)
				iPackPointCount = iNit * 3 / 4 + 2 + 6;
			else if (bCalloutOnEdge)
				iPackPointCount = iNit + 6 + 1;
			int iPackRow = iPackPointCount * 3;
			RenderPoint[] fillPoints = new RenderPoint[iPackRow];
			int iCount1 = 0;
			AddRoundedCornerFill(fillPoints, ref iCount1, bCalloutTopLeftArc, arcTopLeft, iNew, innerTopLeft, calloutStart, calloutDestination, target);
			AddRoundedCornerFill(fillPoints, ref iCount1, bCalloutBottomLeftArc, arcBottomLeft, iNew, innerBottomLeft, calloutStart, calloutDestination, target);
			AddRoundedCornerFill(fillPoints, ref iCount1, bCalloutBottomRightArc, arcBottomRight, iNew, innerBottomRight, calloutStart, calloutDestination, target);
			AddRoundedCornerFill(fillPoints, ref iCount1, bCalloutTopRightArc, arcTopRight, iNew, innerTopRight, calloutStart, calloutDestination, target);
			// Two triangles fill the top band between the arc ends, two fill the bottom band, and
			// two fill the full-width middle band from y = r to h − r.
			fillPoints[iCount1++] = new RenderPoint(topEdgeLeft.X, topEdgeLeft.Y);
			fillPoints[iCount1++] = new RenderPoint(arcTopRight[iNew].X, arcTopRight[iNew].Y);
			fillPoints[iCount1++] = new RenderPoint(arcTopLeft[0].X, arcTopLeft[0].Y);
			fillPoints[iCount1++] = new RenderPoint(topEdgeLeft.X, topEdgeLeft.Y);
			fillPoints[iCount1++] = new RenderPoint(topEdgeRight.X, topEdgeRight.Y);
			fillPoints[iCount1++] = new RenderPoint(arcTopRight[iNew].X, arcTopRight[iNew].Y);
			fillPoints[iCount1++] = new RenderPoint(arcBottomLeft[iNew].X, arcBottomLeft[iNew].Y);
			fillPoints[iCount1++] = new RenderPoint(bottomEdgeRight.X, bottomEdgeRight.Y);
			fillPoints[iCount1++] = new RenderPoint(bottomEdgeLeft.X, bottomEdgeLeft.Y);
			fillPoints[iCount1++] = new RenderPoint(arcBottomLeft[iNew].X, arcBottomLeft[iNew].Y);
			fillPoints[iCount1++] = new RenderPoint(arcBottomRight[0].X, arcBottomRight[0].Y);
			fillPoints[iCount1++] = new RenderPoint(bottomEdgeRight.X, bottomEdgeRight.Y);
			fillPoints[iCount1++] = new RenderPoint(leftEdgeTop.X, leftEdgeTop.Y);
			fillPoints[iCount1++] = new RenderPoint(rightEdgeBottom.X, rightEdgeBottom.Y);
			fillPoints[iCount1++] = new RenderPoint(leftEdgeBottom.X, leftEdgeBottom.Y);
			fillPoints[iCount1++] = new RenderPoint(leftEdgeTop.X, leftEdgeTop.Y);
			fillPoints[iCount1++] = new RenderPoint(rightEdgeTop.X, rightEdgeTop.Y);
			fillPoints[iCount1++] = new RenderPoint(rightEdgeBottom.X, rightEdgeBottom.Y);
			// The edge wedge's vertex order differs by side, as in RenderAnnotationBox.
			if (bCalloutTop)
			{
				fillPoints[iCount1++] = calloutStart;
				fillPoints[iCount1++] = target;
				fillPoints[iCount1++] = calloutDestination;
			}
			else if (bCalloutLeft)
			{
				fillPoints[iCount1++] = calloutStart;
				fillPoints[iCount1++] = calloutDestination;
				fillPoints[iCount1++] = target;
			}
			else if (bCalloutBottom)
			{
				fillPoints[iCount1++] = calloutStart;
				fillPoints[iCount1++] = calloutDestination;
				fillPoints[iCount1++] = target;
			}
			else if (bCalloutRight)
			{
				fillPoints[iCount1++] = calloutStart;
				fillPoints[iCount1++] = target;
				fillPoints[iCount1++] = calloutDestination;
			}
			// Shrinks the array if fewer points were written than were counted.
			if (iCount1 != iPackRow)
			{
				Array.Resize(ref fillPoints, iCount1);
			}
			ParentChart.m_rd.MakeTriangleDrawData(ref fillData, fillPoints, m_ciStencilColor, true);

			// Outline point count: four arcs of iNew + 1 points plus the closing point, with three
			// points replacing an arc or added to an edge for a callout. For example, iNew = 4
			// without a callout gives 8 + 12 + 1 = 21.
			int iBorderPointCount = 8 + (4 * (iNew - 1)) + 1;
			if (bCalloutOnArc)
				iBorderPointCount = (3 * (iNew + 1)) + 3 + 1;
			else if (bCalloutOnEdge)
				iBorderPointCount = (4 * (iNew + 1)) + 3 + 1;
			RenderPoint[] borderPoints = new RenderPoint[iBorderPointCount];
			int iCount2 = 0;
			// The outline runs top-left arc, top edge, top-right arc, right edge, bottom-right
			// arc, bottom edge, bottom-left arc, left edge. The straight edges are implied between
			// arc ends unless a wedge is spliced into them.
			AddRoundedCornerBorder(borderPoints, ref iCount2, bCalloutTopLeftArc, arcTopLeft, iArcPointCount, calloutStart, calloutDestination, target);
			if (bCalloutTop)
			{
				borderPoints[iCount2++] = calloutStart;
				borderPoints[iCount2++] = target;
				borderPoints[iCount2++] = calloutDestination;
			}
			AddRoundedCornerBorder(borderPoints, ref iCount2, bCalloutTopRightArc, arcTopRight, iArcPointCount, calloutStart, calloutDestination, target);
			if (bCalloutRight)
			{
				borderPoints[iCount2++] = calloutStart;
				borderPoints[iCount2++] = target;
				borderPoints[iCount2++] = calloutDestination;
			}
			AddRoundedCornerBorder(borderPoints, ref iCount2, bCalloutBottomRightArc, arcBottomRight, iArcPointCount, calloutStart, calloutDestination, target);
			if (bCalloutBottom)
			{
				borderPoints[iCount2++] = calloutDestination;
				borderPoints[iCount2++] = target;
				borderPoints[iCount2++] = calloutStart;
			}
			AddRoundedCornerBorder(borderPoints, ref iCount2, bCalloutBottomLeftArc, arcBottomLeft, iArcPointCount, calloutStart, calloutDestination, target);
			if (bCalloutLeft)
			{
				borderPoints[iCount2++] = calloutDestination;
				borderPoints[iCount2++] = target;
				borderPoints[iCount2++] = calloutStart;
			}
			// Repeats the first point to close the outline. The outline is built even when the
			// border is hidden, but it is drawn and measured only when the border is visible.
			borderPoints[iCount2] = borderPoints[0];
			iCount2++;

			if (m_bBorderVisible)
			{
				borderData = ParentChart.m_rd.MakeLineDrawData(borderPoints, false, m_lineStyleBorder.m_fWidth, m_lineStyleBorder.m_enumPattern, m_lineStyleBorder.m_iPatternScale,
					m_lineStyleBorder.m_enumAntiAliasing, m_lineStyleBorder.m_color.ToArgb(), m_lineStyleBorder.RenderScale, true, false);
				UpdateBorderBounds(borderPoints);
			}
		}

		/// <summary>
		/// Appends the triangles for one corner. Normally this is a fan of iSegments triangles from
		/// consecutive arc points to the inner corner, so arc needs iSegments + 1 points. When the
		/// callout lands on this arc, the fan is replaced by a triangle from the arc's end points
		/// to the inner corner plus the wedge triangle to the target.
		/// </summary>
		private static void AddRoundedCornerFill(RenderPoint[] points, ref int index, bool bCallout, Vector2[] arc, int iSegments, Vector2 innerCorner,
			RenderPoint calloutStart, RenderPoint calloutDestination, RenderPoint target)
		{
			if (bCallout)
			{
				points[index++] = calloutStart;
				points[index++] = calloutDestination;
				points[index++] = new RenderPoint(innerCorner.X, innerCorner.Y);
				points[index++] = calloutStart;
				points[index++] = target;
				points[index++] = calloutDestination;
				return;
			}
			for (int i = 0; i < iSegments; i++)
			{
				points[index++] = new RenderPoint(arc[i].X, arc[i].Y);
				points[index++] = new RenderPoint(arc[i + 1].X, arc[i + 1].Y);
				points[index++] = new RenderPoint(innerCorner.X, innerCorner.Y);
			}
		}

		/// <summary>
		/// Appends one corner's outline: all of its arc points, or for the callout arc, start,
		/// target and destination instead.
		/// </summary>
		private static void AddRoundedCornerBorder(RenderPoint[] points, ref int index, bool bCallout, Vector2[] arc, int iArcPointCount,
			RenderPoint calloutStart, RenderPoint calloutDestination, RenderPoint target)
		{
			if (bCallout)
			{
				points[index++] = calloutStart;
				points[index++] = target;
				points[index++] = calloutDestination;
				return;
			}
			for (int i = 0; i < iArcPointCount; i++)
			{
				points[index++] = new RenderPoint(arc[i].X, arc[i].Y);
			}
		}

		/// <summary>
		/// Axis-aligned bounds of the points, widened by the border line width on every side.
		/// Example: x from 100 to 200, y from 25 to 75 and width 2 give (98, 23, 104, 54).
		/// </summary>
		private void UpdateBorderBounds(RenderPoint[] points)
		{
			float fMinX = float.MaxValue;
			float fMinY = float.MaxValue;
			float fMaxX = float.MinValue;
			float fMaxY = float.MinValue;
			int iCount = points.Length;
			for (int i = 0; i < iCount; i++)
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
			float fWidth = m_lineStyleBorder.m_fWidth;
			m_borderBounds = new RectangleF(fMinX - fWidth, fMinY - fWidth, fMaxX - fMinX + fWidth * 2f, fMaxY - fMinY + fWidth * 2f);
		}

		/// <summary>
		/// Builds the interaction nibs at the transformed corners and edge centers, at the anchor
		/// location and at the target, each only when its mouse action is allowed; disallowed nibs
		/// come back null. Nib sizes scale with the nib style's size factor.
		/// </summary>
		internal void CreateNibs(Vector2[] corners, RenderPoint location, RenderPoint target, out object[] resizeNibs, out object rotateNib, out object anchorNib, out object targetNib)
		{
			resizeNibs = null;
			rotateNib = null;
			anchorNib = null;
			targetNib = null;
			RenderPoint topCenter = new RenderPoint((corners[0].X + corners[1].X) / 2.0f, (corners[0].Y + corners[1].Y) / 2.0f);
			RenderPoint leftCenter = new RenderPoint((corners[0].X + corners[2].X) / 2.0f, (corners[0].Y + corners[2].Y) / 2.0f);
			RenderPoint rightCenter = new RenderPoint((corners[1].X + corners[3].X) / 2.0f, (corners[1].Y + corners[3].Y) / 2.0f);
			RenderPoint bottomCenter = new RenderPoint((corners[2].X + corners[3].X) / 2.0f, (corners[2].Y + corners[3].Y) / 2.0f);

			Color color = m_nibStyle.Color;
			// The line color is the nib color at half brightness and the fill color at a tenth,
			// both with the nib style's alpha. For example, RGB (200, 100, 50) gives a line of
			// (100, 50, 25) and a fill of (20, 10, 5).
			Color colorLine = Color.FromArgb(m_nibStyle.m_iAlpha, m_nibStyle.m_color.R / 2, m_nibStyle.m_color.G / 2, m_nibStyle.m_color.B / 2);
			Color colorNibFill = Color.FromArgb(m_nibStyle.m_iAlpha, m_nibStyle.m_color.R / 10, m_nibStyle.m_color.G / 10, m_nibStyle.m_color.B / 10);

			if (m_bAllowResizeByMouse)
			{
				resizeNibs = new object[8];
				RenderPoint[] boxVertexList = new RenderPoint[4];
				for (int i = 0; i < 4; i++)
				{
					boxVertexList[i] = new RenderPoint(corners[i].X, corners[i].Y);
				}
				float w = (float)(7 * m_nibStyle.m_dSizeFactor);
				float h = (float)(7 * m_nibStyle.m_dSizeFactor);

				PointShapeData cornerShape = new PointShapeData(ResizeNibShape, w, h, color.ToArgb(), colorNibFill.ToArgb(), Color.Transparent.ToArgb(), colorLine.ToArgb(),
					1.0f, (float)m_dAngle + 45f, 1.0f);

				// Resize nibs follow the box rotation; the corner nibs add 45 degrees.
				for (int i = 0; i < 4; i++)
				{
					ParentChart.m_rd.MakeShapeListDrawData(ref resizeNibs[i], new RenderPoint[] { boxVertexList[i] }, cornerShape, false, false, null, default(PointColoringTarget));
				}

				PointShapeData edgeShape = new PointShapeData(ResizeNibShape, w, h, color.ToArgb(), colorNibFill.ToArgb(), Color.Transparent.ToArgb(), colorLine.ToArgb(),
					1.0f, (float)m_dAngle, 1.0f);

				ParentChart.m_rd.MakeShapeListDrawData(ref resizeNibs[4], new RenderPoint[] { topCenter }, edgeShape, false, false, null, default(PointColoringTarget));
				ParentChart.m_rd.MakeShapeListDrawData(ref resizeNibs[5], new RenderPoint[] { rightCenter }, edgeShape, false, false, null, default(PointColoringTarget));
				ParentChart.m_rd.MakeShapeListDrawData(ref resizeNibs[6], new RenderPoint[] { bottomCenter }, edgeShape, false, false, null, default(PointColoringTarget));
				ParentChart.m_rd.MakeShapeListDrawData(ref resizeNibs[7], new RenderPoint[] { leftCenter }, edgeShape, false, false, null, default(PointColoringTarget));
			}
			// The rotate nib sits on the top edge center, at the same point as resize nib 4.
			// CalculatePackByMouseLocation tests resize nibs first, so where the two overlap the
			// resize nib wins.
			if (m_bAllowRotateByMouse)
			{
				float w = (float)(12 * m_nibStyle.m_dSizeFactor);
				float h = (float)(14 * m_nibStyle.m_dSizeFactor);
				PointShapeData rotateShape = new PointShapeData(RotateNibShape, w, h, color.ToArgb(), colorNibFill.ToArgb(), colorNibFill.ToArgb(), colorNibFill.ToArgb(),
					1.0f, (float)m_dAngle, 1.0f);
				ParentChart.m_rd.MakeShapeListDrawData(ref rotateNib, new RenderPoint[] { topCenter }, rotateShape, false, false, null, default(PointColoringTarget));
			}
			if (m_bAllowAnchorAdjustByMouse)
			{
				float w = (float)(13 * m_nibStyle.m_dSizeFactor);
				float h = (float)(13 * m_nibStyle.m_dSizeFactor);
				PointShapeData anchorShape = new PointShapeData(AnchorNibShape, w, h, color.ToArgb(), colorNibFill.ToArgb(), Color.Transparent.ToArgb(), colorLine.ToArgb(),
					1.0f, (float)m_dAngle, 1.0f);
				// The anchor nib sits at the location point, which is where the anchor lands after
				// transformation.
				ParentChart.m_rd.MakeShapeListDrawData(ref anchorNib, new RenderPoint[] { new RenderPoint(location.X, location.Y) }, anchorShape, false, false, null, default(PointColoringTarget));
			}
			if (m_bAllowTargetMoveByMouse)
			{
				float w = (float)(11 * m_nibStyle.m_dSizeFactor);
				float h = (float)(11 * m_nibStyle.m_dSizeFactor);
				// The target nib ignores the box rotation.
				PointShapeData targetShape = new PointShapeData(TargetNibShape, w, h, color.ToArgb(), colorNibFill.ToArgb(), Color.Transparent.ToArgb(), colorLine.ToArgb(),
					1.0f, 0.0f, 3.0f);
				ParentChart.m_rd.MakeShapeListDrawData(ref targetNib, new RenderPoint[] { new RenderPoint(target.X, target.Y) }, targetShape, false, false, null, default(PointColoringTarget));
			}
		}
		#endregion

		#region vector rendering

		/// <summary>
		/// Builds vector-output primitives for one page. When the location uses axis values
		/// and axes exist, the location comes from the stored axis value, and m_locationValue is
		/// put back because the measurement may have overwritten it.
		/// </summary>
		internal void RenderVectorAnnotation(double axisValueX, double axisValueY, int iPack)
		{
			if (ParentChart == null || ParentChart.m_rd == null)
			{
				return;
			}
			DisposeRenderData(iPack, true);
			bool bArrow;
			bool bIsBorderPointCoordinate;
			RenderAnnotationLines_ParameterCheck(out bArrow, out bIsBorderPointCoordinate, axisValueX, axisValueY);
			RenderPoint target;
			PointFloat location;
			SizeFloat size;
			SizeFloat sizeExtended;
			PointFloat valueLocation = default(PointFloat);
			PointDoubleXY storedValue = new PointDoubleXY();
			bool bUseAxes = m_locationCoordSystem == CoordinateSystem.AxisValues && AxisX != null && AxisY != null;
			if (bUseAxes)
			{
				// AxisX.ValueToCoord also receives the axis values passed in, while AxisY gets
				// only the stored value.
				valueLocation.X = AxisX.ValueToCoord(m_locationValue.X, axisValueX, axisValueY);
				valueLocation.Y = AxisY.ValueToCoord(m_locationValue.Y);
				storedValue.X = m_locationValue.X;
				storedValue.Y = m_locationValue.Y;
			}
			RenderAnnotationLines_Measurements(axisValueX, axisValueY, out target, out location, out size, out sizeExtended, true);
			if (bUseAxes)
			{
				location = valueLocation;
				m_locationValue.X = storedValue.X;
				m_locationValue.Y = storedValue.Y;
			}
			// The measured location and target are written into page 0's fields whatever iPack is,
			// and CreateVectorShapes reads page 0's state.
			m_renderLocation0.X = location.X;
			m_renderLocation0.Y = location.Y;
			m_renderTarget0.X = target.X;
			m_renderTarget0.Y = target.Y;
			storedValue.Dispose();
			CreateVectorShapes(iPack, bArrow, bIsBorderPointCoordinate, target, location, size, sizeExtended);
		}

		/// <summary>
		/// Builds vector primitives that mirror the raster shapes. The box geometry is taken from
		/// m_renderSize0, the page-0 size stored by RenderAnnotationShapes; the size and
		/// sizeExtended arguments are not read. The extended size and the adjusted anchor are
		/// written back into page 0's fields.
		/// </summary>
		internal void CreateVectorShapes(int iPack, bool bArrow, bool bIsBorderPointCoordinate, RenderPoint target, PointFloat location, SizeFloat size, SizeFloat sizeExtended)
		{
			// Clears the old primitives first and flags both raster pages dirty. Without a vector
			// renderer the annotation is left with no vector primitives.
			ClearVectorData(true);
			if (ParentChart == null || ParentChart.VectorRenderer == null)
			{
				return;
			}
			m_adjustedAnchor.X = m_pnAnchor.m_fX;
			m_adjustedAnchor.Y = m_pnAnchor.m_fY;
			// An arrowless style keeps no arrow primitives from before, because ClearVectorData
			// has already dropped them.
			if (bArrow)
			{
				ParentChart.VectorRenderer.CreateLineWithArrowTips(new RenderPoint[] { new RenderPoint(location.X, location.Y), new RenderPoint(target.X, target.Y) },
					m_lineStyleArrow, m_arrowStyleBegin, m_arrowStyleEnd, out m_vectorArrowLine, out m_vectorArrowBegin, out m_vectorArrowEnd);
			}
			Vector2 vTopLeft = new Vector2(0f, 0f);
			Vector2 vTopRight = new Vector2(m_renderSize0.Width, 0f);
			Vector2 vBottomLeft = new Vector2(0f, m_renderSize0.Height);
			Vector2 vBottomRight = new Vector2(m_renderSize0.Width, m_renderSize0.Height);
			Vector2 vCenter = new Vector2((vTopLeft.X + vTopRight.X) / 2f, (vTopLeft.Y + vBottomLeft.Y) / 2f);
			Matrix msTranslationTopLeftCorner = Matrix.Translation(-m_pnAnchor.m_fX * m_renderSize0.Width, -m_pnAnchor.m_fY * m_renderSize0.Height, 0f);
			Matrix msRotation = Matrix.Identity;
			if (m_dAngle != 0d)
				msRotation = Matrix.RotationZ((float)(-MathRoutines.DegreesAsRadians(m_dAngle)));
			Matrix msTranslationScreenLocation = Matrix.Translation(location.X, location.Y, 0f);
			Matrix msFinal = msTranslationTopLeftCorner * msRotation * msTranslationScreenLocation;
			Vector2[] corners = new Vector2[] { vTopLeft, vTopRight, vBottomLeft, vBottomRight };
			PointFloat[] cornerPoints = new PointFloat[4];
			// The corners are transformed in place here; their order matches the raster path.
			Vector2.TransformCoordinate(corners, ref msFinal, corners);
			for (int i = 0; i < 4; i++)
			{
				cornerPoints[i] = new PointFloat(corners[i].X, corners[i].Y);
			}
			vCenter = Vector2.TransformCoordinate(vCenter, msFinal);
			RenderPoint renderCenter = new RenderPoint(vCenter.X, vCenter.Y);
			if (bIsBorderPointCoordinate)
			{
				if (m_style == AnnotationStyle.Rectangle || m_style == AnnotationStyle.RectangleArrow || m_style == AnnotationStyle.Callout)
				{
					CreateVectorBox(msFinal, renderCenter, corners, out m_vectorFill, out m_vectorBorder);
				}
				else if (m_style == AnnotationStyle.RoundedRectangle || m_style == AnnotationStyle.RoundedRectangleArrow || m_style == AnnotationStyle.RoundedCallout)
				{
					CreateVectorRoundedBox(msFinal, renderCenter, corners, out m_vectorFill, out m_vectorBorder);
				}
				else if (m_style == AnnotationStyle.Ellipse || m_style == AnnotationStyle.EllipseArrow)
				{
					CreateVectorEllipse(msFinal, renderCenter, corners, out m_vectorFill, out m_vectorBorder);
				}
				else if (m_style == AnnotationStyle.Triangle || m_style == AnnotationStyle.TriangleArrow)
				{
					CreateVectorTriangle(msFinal, renderCenter, corners, out m_vectorFill, out m_vectorBorder);
				}
				// The same callout extension as in RenderAnnotationShapes, applied to page 0's
				// stored extended size.
				if (m_style == AnnotationStyle.RoundedCallout || m_style == AnnotationStyle.Callout)
				{
					Vector2 vToTarget = new Vector2(target.X - vCenter.X, target.Y - vCenter.Y);
					Vector2 vSideCenter = new Vector2((corners[3].X + corners[1].X) / 2f, (corners[3].Y + corners[1].Y) / 2f);
					Vector2 vToSide = new Vector2(vSideCenter.X - vCenter.X, vSideCenter.Y - vCenter.Y);
					float fRatioX = AnnotationGeometry.ProjectionRatio(vToTarget, vToSide);
					Vector2 vEdgeCenter = new Vector2((corners[0].X + corners[1].X) / 2f, (corners[0].Y + corners[1].Y) / 2f);
					Vector2 vToEdge = new Vector2(vEdgeCenter.X - vCenter.X, vEdgeCenter.Y - vCenter.Y);
					float fRatioY = AnnotationGeometry.ProjectionRatio(vToTarget, vToEdge);
					float fHalfWidth = m_renderSize0.Width / 2f;
					if (fRatioX > 1f)
					{
						m_renderSizeExtended0.Width += (fRatioX - 1f) * fHalfWidth;
						if (m_renderSizeExtended0.Width != 0f)
						{
							m_adjustedAnchor.X = m_pnAnchor.m_fX * m_renderSize0.Width / m_renderSizeExtended0.Width;
						}
					}
					else if (fRatioX < -1f)
					{
						float fRatio = fRatioX * -1f;
						m_renderSizeExtended0.Width += (fRatio - 1f) * fHalfWidth;
						if (m_renderSizeExtended0.Width != 0f)
						{
							m_adjustedAnchor.X = 1f - (1f - m_pnAnchor.m_fX) * m_renderSize0.Width / m_renderSizeExtended0.Width;
						}
					}
					float fHalfHeight = m_renderSize0.Height / 2f;
					if (fRatioY > 1f)
					{
						m_renderSizeExtended0.Height += (fRatioY - 1f) * fHalfHeight;
						if (m_renderSizeExtended0.Height != 0f)
						{
							m_adjustedAnchor.Y = 1f - (1f - m_pnAnchor.m_fY) * m_renderSize0.Height / m_renderSizeExtended0.Height;
						}
					}
					else if (fRatioY < -1f)
					{
						float fRatio = fRatioY * -1f;
						m_renderSizeExtended0.Height += (fRatio - 1f) * fHalfHeight;
						if (m_renderSizeExtended0.Height != 0f)
						{
							m_adjustedAnchor.Y = m_pnAnchor.m_fY * m_renderSize0.Height / m_renderSizeExtended0.Height;
						}
					}
				}
			}
			// The shadow polygon is the fill polygon's points shifted by the shadow offset.
			if (m_vectorFill != null && m_vectorFill.Points != null && 0 < m_vectorFill.Points.Count)
			{
				float offsetX = m_shadow.m_offset.m_iX;
				float offsetY = m_shadow.m_offset.m_iY;
				int iCount = m_vectorFill.Points.Count;
				RenderPoint[] shadowPoints = new RenderPoint[iCount];
				if (0 < iCount)
				{
					PointF[] fillPoints = m_vectorFill.Points.ToArray();
					for (int i = 0; i < iCount; i++)
					{
						shadowPoints[i] = new RenderPoint(fillPoints[i].X + offsetX, fillPoints[i].Y + offsetY);
					}
				}
				m_vectorShadow = ParentChart.VectorRenderer.CreatePolygon(shadowPoints, Color.FromArgb(m_ciStencilColor), false);
			}
			// Text placement uses the text style's own alignment; unlike the raster path, there is
			// no top-center override for auto-sized triangles.
			AnnotationGeometry.CalculateTextCoordinates(m_renderSize0, location, new PointFloat(m_pnAnchor.m_fX, m_pnAnchor.m_fY), m_textStyle.m_enumHorizAlign, m_textStyle.m_enumVertAlign,
				m_dAngle, m_iAutoSizePadding, out m_textLocation0, out m_textNeutralLocation0);
			// The page is left flagged dirty, whereas the raster path clears the flag.
			m_renderDataDirty[iPack] = true;
		}

		/// <summary>
		/// Vector counterpart of RenderAnnotationBox, with the same edge search, quarter narrowing,
		/// triangle layout and outline order. The target comes from m_renderTarget0, and msFinal is
		/// not used.
		/// </summary>
		private void CreateVectorBox(Matrix msFinal, RenderPoint center, Vector2[] corners, out VectorPrimitive fill, out VectorPrimitive border)
		{
			fill = null;
			border = null;
			RenderPoint calloutStart = default(RenderPoint);
			RenderPoint calloutDestination = default(RenderPoint);
			bool bCalloutTop = false;
			bool bCalloutBottom = false;
			bool bCalloutLeft = false;
			bool bCalloutRight = false;
			bool bCalloutFound = false;
			if (m_style == AnnotationStyle.Callout)
			{
				RenderPoint target = ExtensionsClass.ConvertPoint(m_renderTarget0);
				if (!bCalloutFound)
				{
					RenderPoint[] p = new RenderPoint[] { new RenderPoint(corners[0].X, corners[0].Y), new RenderPoint(corners[1].X, corners[1].Y) };
					if (MathRoutines.IsLineIntersect(center, target, p))
					{
						calloutStart = p[0]; calloutDestination = p[1];
						bCalloutFound = true;
						bCalloutTop = true;
					}
				}
				if (!bCalloutFound)
				{
					RenderPoint[] p = new RenderPoint[] { new RenderPoint(corners[2].X, corners[2].Y), new RenderPoint(corners[3].X, corners[3].Y) };
					if (MathRoutines.IsLineIntersect(center, target, p))
					{
						calloutStart = p[0]; calloutDestination = p[1];
						bCalloutFound = true;
						bCalloutBottom = true;
					}
				}
				if (!bCalloutFound)
				{
					RenderPoint[] p = new RenderPoint[] { new RenderPoint(corners[0].X, corners[0].Y), new RenderPoint(corners[2].X, corners[2].Y) };
					if (MathRoutines.IsLineIntersect(center, target, p))
					{
						calloutStart = p[0]; calloutDestination = p[1];
						bCalloutFound = true;
						bCalloutLeft = true;
					}
				}
				if (!bCalloutFound)
				{
					RenderPoint[] p = new RenderPoint[] { new RenderPoint(corners[1].X, corners[1].Y), new RenderPoint(corners[3].X, corners[3].Y) };
					if (MathRoutines.IsLineIntersect(center, target, p))
					{
						calloutStart = p[0]; calloutDestination = p[1];
						bCalloutFound = true;
						bCalloutRight = true;
					}
				}
				if (bCalloutBottom | bCalloutLeft | bCalloutTop | bCalloutRight)
				{
					RenderPoint calloutQuarter25 = ChartTools.Interpolate(calloutStart, calloutDestination, 0.25f);
					RenderPoint calloutQuarter50 = ChartTools.Interpolate(calloutStart, calloutDestination, 0.5f);
					RenderPoint calloutQuarter75 = ChartTools.Interpolate(calloutStart, calloutDestination, 0.75f);
					float fDist1 = (m_renderTarget0.X - calloutQuarter25.X) * (m_renderTarget0.X - calloutQuarter25.X) + (m_renderTarget0.Y - calloutQuarter25.Y) * (m_renderTarget0.Y - calloutQuarter25.Y);
					float fDist2 = (m_renderTarget0.X - calloutQuarter75.X) * (m_renderTarget0.X - calloutQuarter75.X) + (m_renderTarget0.Y - calloutQuarter75.Y) * (m_renderTarget0.Y - calloutQuarter75.Y);
					if (fDist1 < fDist2)
					{
						calloutStart = calloutQuarter25;
						calloutDestination = calloutQuarter50;
					}
					else
					{
						calloutStart = calloutQuarter50;
						calloutDestination = calloutQuarter75;
					}
				}
			}
			RenderPoint renderTarget = new RenderPoint(m_renderTarget0.X, m_renderTarget0.Y);
			int iFillPointCount = 6;
			if (m_style == AnnotationStyle.Callout && bCalloutFound)
				iFillPointCount += 3;
			RenderPoint[] fillPoints = new RenderPoint[iFillPointCount];
			int iCount = 0;
			fillPoints[iCount++] = new RenderPoint(corners[0].X, corners[0].Y);
			fillPoints[iCount++] = new RenderPoint(corners[3].X, corners[3].Y);
			fillPoints[iCount++] = new RenderPoint(corners[2].X, corners[2].Y);
			fillPoints[iCount++] = new RenderPoint(corners[0].X, corners[0].Y);
			fillPoints[iCount++] = new RenderPoint(corners[1].X, corners[1].Y);
			fillPoints[iCount++] = new RenderPoint(corners[3].X, corners[3].Y);
			if (bCalloutBottom | bCalloutLeft)
			{
				fillPoints[iCount++] = calloutStart;
				fillPoints[iCount++] = calloutDestination;
				fillPoints[iCount++] = renderTarget;
			}
			else if (bCalloutTop | bCalloutRight)
			{
				fillPoints[iCount++] = calloutStart;
				fillPoints[iCount++] = renderTarget;
				fillPoints[iCount++] = calloutDestination;
			}
			// The triangle point list goes out as a single polygon.
			fill = ParentChart.VectorRenderer.CreatePolygon(fillPoints, Color.FromArgb(m_ciStencilColor), false);
			if (m_bBorderVisible)
			{
				int iBorderPointCount = 5;
				if (m_style == AnnotationStyle.Callout && bCalloutFound)
					iBorderPointCount += 3;
				PointFloat[] borderPoints = new PointFloat[iBorderPointCount];
				int iCount2 = 0;
				borderPoints[iCount2++] = new PointFloat(corners[0].X, corners[0].Y);
				if (bCalloutTop)
				{
					borderPoints[iCount2++] = new PointFloat(calloutStart.X, calloutStart.Y);
					borderPoints[iCount2++] = new PointFloat(m_renderTarget0.X, m_renderTarget0.Y);
					borderPoints[iCount2++] = new PointFloat(calloutDestination.X, calloutDestination.Y);
				}
				borderPoints[iCount2++] = new PointFloat(corners[1].X, corners[1].Y);
				if (bCalloutRight)
				{
					borderPoints[iCount2++] = new PointFloat(calloutStart.X, calloutStart.Y);
					borderPoints[iCount2++] = new PointFloat(m_renderTarget0.X, m_renderTarget0.Y);
					borderPoints[iCount2++] = new PointFloat(calloutDestination.X, calloutDestination.Y);
				}
				borderPoints[iCount2++] = new PointFloat(corners[3].X, corners[3].Y);
				if (bCalloutBottom)
				{
					borderPoints[iCount2++] = new PointFloat(calloutDestination.X, calloutDestination.Y);
					borderPoints[iCount2++] = new PointFloat(m_renderTarget0.X, m_renderTarget0.Y);
					borderPoints[iCount2++] = new PointFloat(calloutStart.X, calloutStart.Y);
				}
				borderPoints[iCount2++] = new PointFloat(corners[2].X, corners[2].Y);
				if (bCalloutLeft)
				{
					borderPoints[iCount2++] = new PointFloat(calloutDestination.X, calloutDestination.Y);
					borderPoints[iCount2++] = new PointFloat(m_renderTarget0.X, m_renderTarget0.Y);
					borderPoints[iCount2++] = new PointFloat(calloutStart.X, calloutStart.Y);
				}
				borderPoints[iCount2++] = new PointFloat(corners[0].X, corners[0].Y);
				border = ParentChart.VectorRenderer.CreateLine(borderPoints, false, m_lineStyleBorder, true);
			}
		}

		/// <summary>
		/// Vector counterpart of RenderAnnotationRoundedBox. Here the arc points come from a plain
		/// rotation loop over iNit points, there is no r ≤ 4 rule and no pixel snapping, and the
		/// edge and inner points are built in the box frame and then transformed.
		/// </summary>
		private void CreateVectorRoundedBox(Matrix msFinal, RenderPoint center, Vector2[] corners, out VectorPrimitive fill, out VectorPrimitive border)
		{
			fill = null;
			border = null;
			float r = m_iCornerRoundRadius;
			if (m_renderSize0.Width < 2f * r)
				r = m_renderSize0.Width / 2f;
			if (m_renderSize0.Height < 2f * r)
				r = m_renderSize0.Height / 2f;
			int iNit = 4 + 2 * (int)Math.Sqrt(2d * r);
			// Same rounding as the raster path: r = 10 gives 16 points and iNew = 4.
			iNit = iNit + 4 - iNit % 4;
			int iNew = iNit / 4;
			Vector2 vtStart = new Vector2(r, 0f);
			Matrix msRotation = Matrix.Identity;
			Vector2[] vertexList = new Vector2[iNit];
			for (int i = 0; i < iNit; i++)
			{
				vertexList[i] = Vector2.TransformCoordinate(vtStart, msRotation);
				msRotation = Matrix.RotationZ((i + 1) * 2f * (float)Math.PI / iNit);
			}
			int iArcPointCount = iNew + 1;
			Vector2[] arcBottomRight = new Vector2[iArcPointCount];
			Array.Copy(vertexList, 0, arcBottomRight, 0, iArcPointCount);
			Vector2[] arcBottomLeft = new Vector2[iArcPointCount];
			Array.Copy(vertexList, iNew, arcBottomLeft, 0, iArcPointCount);
			Vector2[] arcTopLeft = new Vector2[iArcPointCount];
			Array.Copy(vertexList, 2 * iNew, arcTopLeft, 0, iArcPointCount);
			Vector2[] arcTopRight = new Vector2[iArcPointCount];
			// vertexList holds exactly iNit points, so the top-right arc copies iNew of them and
			// closes with point 0.
			Array.Copy(vertexList, 3 * iNew, arcTopRight, 0, iArcPointCount - 1);
			arcTopRight[iNew] = vertexList[0];

			float fWidth = m_renderSize0.Width;
			float fHeight = m_renderSize0.Height;
			Vector2 leftEdgeTop = new Vector2(0f, r);
			Vector2 leftEdgeBottom = new Vector2(0f, fHeight - r);
			Vector2 rightEdgeTop = new Vector2(fWidth, r);
			Vector2 rightEdgeBottom = new Vector2(fWidth, fHeight - r);
			Vector2 topEdgeLeft = new Vector2(r, 0f);
			Vector2 innerTopLeft = new Vector2(r, r);
			Vector2 topEdgeRight = new Vector2(fWidth - r, 0f);
			Vector2 innerTopRight = new Vector2(fWidth - r, r);
			Vector2 innerBottomLeft = new Vector2(r, fHeight - r);
			Vector2 bottomEdgeLeft = new Vector2(r, fHeight);
			Vector2 innerBottomRight = new Vector2(fWidth - r, fHeight - r);
			Vector2 bottomEdgeRight = new Vector2(fWidth - r, fHeight);

			Matrix msCorner = Matrix.Translation(r, r, 0f) * msFinal;
			Vector2.TransformCoordinate(arcTopLeft, ref msCorner, arcTopLeft);
			msCorner = Matrix.Translation(r, fHeight - r, 0f) * msFinal;
			Vector2.TransformCoordinate(arcBottomLeft, ref msCorner, arcBottomLeft);
			msCorner = Matrix.Translation(fWidth - r, fHeight - r, 0f) * msFinal;
			Vector2.TransformCoordinate(arcBottomRight, ref msCorner, arcBottomRight);
			msCorner = Matrix.Translation(fWidth - r, r, 0f) * msFinal;
			Vector2.TransformCoordinate(arcTopRight, ref msCorner, arcTopRight);
			leftEdgeTop = Vector2.TransformCoordinate(leftEdgeTop, msFinal);
			leftEdgeBottom = Vector2.TransformCoordinate(leftEdgeBottom, msFinal);
			rightEdgeTop = Vector2.TransformCoordinate(rightEdgeTop, msFinal);
			rightEdgeBottom = Vector2.TransformCoordinate(rightEdgeBottom, msFinal);
			topEdgeLeft = Vector2.TransformCoordinate(topEdgeLeft, msFinal);
			innerTopLeft = Vector2.TransformCoordinate(innerTopLeft, msFinal);
			topEdgeRight = Vector2.TransformCoordinate(topEdgeRight, msFinal);
			innerTopRight = Vector2.TransformCoordinate(innerTopRight, msFinal);
			innerBottomLeft = Vector2.TransformCoordinate(innerBottomLeft, msFinal);
			bottomEdgeLeft = Vector2.TransformCoordinate(bottomEdgeLeft, msFinal);
			innerBottomRight = Vector2.TransformCoordinate(innerBottomRight, msFinal);
			bottomEdgeRight = Vector2.TransformCoordinate(bottomEdgeRight, msFinal);

			RenderPoint calloutStart = default(RenderPoint);
			RenderPoint calloutDestination = default(RenderPoint);
			bool bCalloutTop = false;
			bool bCalloutBottom = false;
			bool bCalloutLeft = false;
			bool bCalloutRight = false;
			bool bCalloutTopLeftArc = false;
			bool bCalloutTopRightArc = false;
			bool bCalloutBottomLeftArc = false;
			bool bCalloutBottomRightArc = false;
			if (m_style == AnnotationStyle.RoundedCallout)
			{
				bool bCalloutFound = false;
				RenderPoint target = ExtensionsClass.ConvertPoint(m_renderTarget0);
				if (!bCalloutFound)
				{
					RenderPoint[] p = new RenderPoint[] { new RenderPoint(topEdgeLeft.X, topEdgeLeft.Y), new RenderPoint(topEdgeRight.X, topEdgeRight.Y) };
					if (MathRoutines.IsLineIntersect(center, target, p))
					{
						calloutStart = p[0]; calloutDestination = p[1];
						bCalloutFound = true;
						bCalloutTop = true;
					}
				}
				if (!bCalloutFound)
				{
					RenderPoint[] p = new RenderPoint[] { new RenderPoint(bottomEdgeLeft.X, bottomEdgeLeft.Y), new RenderPoint(bottomEdgeRight.X, bottomEdgeRight.Y) };
					if (MathRoutines.IsLineIntersect(center, target, p))
					{
						calloutStart = p[0]; calloutDestination = p[1];
						bCalloutFound = true;
						bCalloutBottom = true;
					}
				}
				if (!bCalloutFound)
				{
					RenderPoint[] p = new RenderPoint[] { new RenderPoint(leftEdgeTop.X, leftEdgeTop.Y), new RenderPoint(leftEdgeBottom.X, leftEdgeBottom.Y) };
					if (MathRoutines.IsLineIntersect(center, target, p))
					{
						calloutStart = p[0]; calloutDestination = p[1];
						bCalloutFound = true;
						bCalloutLeft = true;
					}
				}
				if (!bCalloutFound)
				{
					RenderPoint[] p = new RenderPoint[] { new RenderPoint(rightEdgeTop.X, rightEdgeTop.Y), new RenderPoint(rightEdgeBottom.X, rightEdgeBottom.Y) };
					if (MathRoutines.IsLineIntersect(center, target, p))
					{
						calloutStart = p[0]; calloutDestination = p[1];
						bCalloutFound = true;
						bCalloutRight = true;
					}
				}
				if (!bCalloutFound)
				{
					RenderPoint[] p = AnnotationGeometry.ToPointArray(arcTopLeft);
					if (MathRoutines.IsLineIntersect(center, target, p))
					{
						calloutStart = p[0]; calloutDestination = p[iArcPointCount - 1];
						bCalloutFound = true;
						bCalloutTopLeftArc = true;
					}
				}
				if (!bCalloutFound)
				{
					RenderPoint[] p = AnnotationGeometry.ToPointArray(arcBottomLeft);
					if (MathRoutines.IsLineIntersect(center, target, p))
					{
						calloutStart = p[0]; calloutDestination = p[iArcPointCount - 1];
						bCalloutFound = true;
						bCalloutBottomLeftArc = true;
					}
				}
				if (!bCalloutFound)
				{
					RenderPoint[] p = AnnotationGeometry.ToPointArray(arcTopRight);
					if (MathRoutines.IsLineIntersect(center, target, p))
					{
						calloutStart = p[0]; calloutDestination = p[iArcPointCount - 1];
						bCalloutFound = true;
						bCalloutTopRightArc = true;
					}
				}
				if (!bCalloutFound)
				{
					RenderPoint[] p = AnnotationGeometry.ToPointArray(arcBottomRight);
					if (MathRoutines.IsLineIntersect(center, target, p))
					{
						calloutStart = p[0]; calloutDestination = p[iArcPointCount - 1];
						bCalloutFound = true;
						bCalloutBottomRightArc = true;
					}
				}
			}
			bool bCalloutOnEdge = bCalloutBottom | bCalloutLeft | bCalloutTop | bCalloutRight;
			bool bCalloutOnArc = bCalloutBottomLeftArc | bCalloutBottomRightArc | bCalloutTopLeftArc | bCalloutTopRightArc;
			if (bCalloutOnEdge)
			{
				RenderPoint calloutQuarter25 = ChartTools.Interpolate(calloutStart, calloutDestination, 0.25f);
				RenderPoint calloutQuarter50 = ChartTools.Interpolate(calloutStart, calloutDestination, 0.5f);
				RenderPoint calloutQuarter75 = ChartTools.Interpolate(calloutStart, calloutDestination, 0.75f);
				float fDist1 = (m_renderTarget0.X - calloutQuarter25.X) * (m_renderTarget0.X - calloutQuarter25.X) + (m_renderTarget0.Y - calloutQuarter25.Y) * (m_renderTarget0.Y - calloutQuarter25.Y);
				float fDist2 = (m_renderTarget0.X - calloutQuarter75.X) * (m_renderTarget0.X - calloutQuarter75.X) + (m_renderTarget0.Y - calloutQuarter75.Y) * (m_renderTarget0.Y - calloutQuarter75.Y);
				if (fDist1 < fDist2)
				{
					calloutStart = calloutQuarter25;
					calloutDestination = calloutQuarter50;
				}
				else
				{
					calloutStart = calloutQuarter50;
					calloutDestination = calloutQuarter75;
				}
			}
			RenderPoint renderTarget = new RenderPoint(m_renderTarget0.X, m_renderTarget0.Y);
			int iPackPointCount = iNit + 6;
			if (bCalloutOnArc)
				iPackPointCount = iNit * 3 / 4 + 2 + 6;
			else if (bCalloutOnEdge)
				iPackPointCount = iNit + 6 + 1;
			int iPackRow = iPackPointCount * 3;
			RenderPoint[] fillPoints = new RenderPoint[iPackRow];
			int iCount1 = 0;
			AddRoundedCornerFill(fillPoints, ref iCount1, bCalloutTopLeftArc, arcTopLeft, iNew, innerTopLeft, calloutStart, calloutDestination, renderTarget);
			AddRoundedCornerFill(fillPoints, ref iCount1, bCalloutBottomLeftArc, arcBottomLeft, iNew, innerBottomLeft, calloutStart, calloutDestination, renderTarget);
			AddRoundedCornerFill(fillPoints, ref iCount1, bCalloutBottomRightArc, arcBottomRight, iNew, innerBottomRight, calloutStart, calloutDestination, renderTarget);
			AddRoundedCornerFill(fillPoints, ref iCount1, bCalloutTopRightArc, arcTopRight, iNew, innerTopRight, calloutStart, calloutDestination, renderTarget);
			// The top and bottom bands here use the inner corner points, so they cover only the
			// strip between the corner centers; the corner fans fill the rest, and the middle band
			// spans the full width.
			fillPoints[iCount1++] = new RenderPoint(topEdgeLeft.X, topEdgeLeft.Y);
			fillPoints[iCount1++] = new RenderPoint(innerTopRight.X, innerTopRight.Y);
			fillPoints[iCount1++] = new RenderPoint(innerTopLeft.X, innerTopLeft.Y);
			fillPoints[iCount1++] = new RenderPoint(topEdgeLeft.X, topEdgeLeft.Y);
			fillPoints[iCount1++] = new RenderPoint(topEdgeRight.X, topEdgeRight.Y);
			fillPoints[iCount1++] = new RenderPoint(innerTopRight.X, innerTopRight.Y);
			fillPoints[iCount1++] = new RenderPoint(innerBottomLeft.X, innerBottomLeft.Y);
			fillPoints[iCount1++] = new RenderPoint(bottomEdgeRight.X, bottomEdgeRight.Y);
			fillPoints[iCount1++] = new RenderPoint(bottomEdgeLeft.X, bottomEdgeLeft.Y);
			fillPoints[iCount1++] = new RenderPoint(innerBottomLeft.X, innerBottomLeft.Y);
			fillPoints[iCount1++] = new RenderPoint(innerBottomRight.X, innerBottomRight.Y);
			fillPoints[iCount1++] = new RenderPoint(bottomEdgeRight.X, bottomEdgeRight.Y);
			fillPoints[iCount1++] = new RenderPoint(leftEdgeTop.X, leftEdgeTop.Y);
			fillPoints[iCount1++] = new RenderPoint(rightEdgeBottom.X, rightEdgeBottom.Y);
			fillPoints[iCount1++] = new RenderPoint(leftEdgeBottom.X, leftEdgeBottom.Y);
			fillPoints[iCount1++] = new RenderPoint(leftEdgeTop.X, leftEdgeTop.Y);
			fillPoints[iCount1++] = new RenderPoint(rightEdgeTop.X, rightEdgeTop.Y);
			fillPoints[iCount1++] = new RenderPoint(rightEdgeBottom.X, rightEdgeBottom.Y);
			if (bCalloutTop)
			{
				fillPoints[iCount1++] = calloutStart;
				fillPoints[iCount1++] = renderTarget;
				fillPoints[iCount1++] = calloutDestination;
			}
			else if (bCalloutLeft)
			{
				fillPoints[iCount1++] = calloutStart;
				fillPoints[iCount1++] = calloutDestination;
				fillPoints[iCount1++] = renderTarget;
			}
			else if (bCalloutBottom)
			{
				fillPoints[iCount1++] = calloutStart;
				fillPoints[iCount1++] = calloutDestination;
				fillPoints[iCount1++] = renderTarget;
			}
			else if (bCalloutRight)
			{
				fillPoints[iCount1++] = calloutStart;
				fillPoints[iCount1++] = renderTarget;
				fillPoints[iCount1++] = calloutDestination;
			}
			if (iCount1 != iPackRow)
			{
				Array.Resize(ref fillPoints, iCount1);
			}
			fill = ParentChart.VectorRenderer.CreatePolygon(fillPoints, Color.FromArgb(m_ciStencilColor), false);
			if (m_bBorderVisible)
			{
				int iBorderPointCount = 8 + 4 * (iNew - 1) + 1;
				if (bCalloutOnArc)
					iBorderPointCount = 3 * (iNew + 1) + 3 + 1;
				else if (bCalloutOnEdge)
					iBorderPointCount = 4 * (iNew + 1) + 3 + 1;
				RenderPoint[] borderPoints = new RenderPoint[iBorderPointCount];
				int iCount2 = 0;
				AddRoundedCornerBorder(borderPoints, ref iCount2, bCalloutTopLeftArc, arcTopLeft, iArcPointCount, calloutStart, calloutDestination, renderTarget);
				if (bCalloutTop)
				{
					borderPoints[iCount2++] = calloutStart;
					borderPoints[iCount2++] = renderTarget;
					borderPoints[iCount2++] = calloutDestination;
				}
				AddRoundedCornerBorder(borderPoints, ref iCount2, bCalloutTopRightArc, arcTopRight, iArcPointCount, calloutStart, calloutDestination, renderTarget);
				if (bCalloutRight)
				{
					borderPoints[iCount2++] = calloutStart;
					borderPoints[iCount2++] = renderTarget;
					borderPoints[iCount2++] = calloutDestination;
				}
				AddRoundedCornerBorder(borderPoints, ref iCount2, bCalloutBottomRightArc, arcBottomRight, iArcPointCount, calloutStart, calloutDestination, renderTarget);
				if (bCalloutBottom)
				{
					borderPoints[iCount2++] = calloutDestination;
					borderPoints[iCount2++] = renderTarget;
					borderPoints[iCount2++] = calloutStart;
				}
				AddRoundedCornerBorder(borderPoints, ref iCount2, bCalloutBottomLeftArc, arcBottomLeft, iArcPointCount, calloutStart, calloutDestination, renderTarget);
				if (bCalloutLeft)
				{
					borderPoints[iCount2++] = calloutDestination;
					borderPoints[iCount2++] = renderTarget;
					borderPoints[iCount2++] = calloutStart;
				}
				borderPoints[iCount2] = borderPoints[0];
				iCount2++;
				// CreateLine takes PointFloat values, so the outline is converted point by point.
				PointFloat[] outline = new PointFloat[borderPoints.Length];
				for (int i = 0; i < borderPoints.Length; i++)
				{
					outline[i] = new PointFloat(borderPoints[i].X, borderPoints[i].Y);
				}
				border = ParentChart.VectorRenderer.CreateLine(outline, false, m_lineStyleBorder, true);
			}
		}

		/// <summary>
		/// Vector counterpart of RenderAnnotationEllipse, with the same point count (32 points for
		/// a 100 × 50 box) and the points transformed in place.
		/// </summary>
		private void CreateVectorEllipse(Matrix msFinal, RenderPoint center, Vector2[] corners, out VectorPrimitive fill, out VectorPrimitive border)
		{
			fill = null;
			border = null;
			double dMax = m_renderSize0.Width;
			if (m_renderSize0.Height > dMax)
			{
				dMax = m_renderSize0.Height;
			}
			int iNit = 4 + 2 * (int)Math.Sqrt(2d * dMax);
			Vector2 vtStart = new Vector2(0.5f, 0f);
			Matrix msRotation = Matrix.Identity;
			Vector2[] ellipsePoints = new Vector2[iNit];
			for (int i = 0; i < iNit; i++)
			{
				ellipsePoints[i] = Vector2.TransformCoordinate(vtStart, msRotation);
				msRotation = Matrix.RotationZ((i + 1) * 2f * (float)Math.PI / iNit);
			}
			Matrix msScaling = Matrix.Scaling(m_renderSize0.Width, m_renderSize0.Height, 1f);
			Matrix msTranslation = Matrix.Translation(m_renderSize0.Width / 2f, m_renderSize0.Height / 2f, 0f);
			Matrix msMultiplication = msScaling * msTranslation * msFinal;
			Vector2.TransformCoordinate(ellipsePoints, ref msMultiplication, ellipsePoints);
			int iPackPointCount = iNit * 3;
			RenderPoint[] triangles = new RenderPoint[iPackPointCount];
			int iCount1 = 0;
			for (int i = 0; i < iNit; i++)
			{
				int iNext = (i >= iNit - 1) ? 0 : i + 1;
				triangles[iCount1++] = new RenderPoint(ellipsePoints[i].X, ellipsePoints[i].Y);
				triangles[iCount1++] = new RenderPoint(ellipsePoints[iNext].X, ellipsePoints[iNext].Y);
				triangles[iCount1++] = new RenderPoint(center.X, center.Y);
			}
			if (iCount1 != iPackPointCount)
			{
				Array.Resize(ref triangles, iCount1);
			}
			fill = ParentChart.VectorRenderer.CreatePolygon(triangles, Color.FromArgb(m_ciStencilColor), false);
			if (m_bBorderVisible)
			{
				PointFloat[] outline = new PointFloat[iNit + 1];
				int iCount2 = 0;
				for (int i = 0; i < iNit; i++)
				{
					outline[iCount2++] = new PointFloat(ellipsePoints[i].X, ellipsePoints[i].Y);
				}
				outline[iCount2++] = new PointFloat(ellipsePoints[0].X, ellipsePoints[0].Y);
				border = ParentChart.VectorRenderer.CreateLine(outline, false, m_lineStyleBorder, true);
			}
		}

		/// <summary>
		/// Vector counterpart of RenderAnnotationTriangle: the top corners and the bottom-edge
		/// midpoint.
		/// </summary>
		private void CreateVectorTriangle(Matrix msFinal, RenderPoint center, Vector2[] corners, out VectorPrimitive fill, out VectorPrimitive border)
		{
			fill = null;
			border = null;
			PointFloat[] vertexList = new PointFloat[3];
			vertexList[0] = new PointFloat(corners[0].X, corners[0].Y);
			vertexList[1] = new PointFloat(corners[1].X, corners[1].Y);
			vertexList[2] = new PointFloat((corners[2].X + corners[3].X) / 2f, (corners[2].Y + corners[3].Y) / 2f);
			RenderPoint[] triangle = new RenderPoint[3];
			triangle[0] = new RenderPoint(vertexList[0].X, vertexList[0].Y);
			triangle[1] = new RenderPoint(vertexList[1].X, vertexList[1].Y);
			triangle[2] = new RenderPoint(vertexList[2].X, vertexList[2].Y);
			fill = ParentChart.VectorRenderer.CreatePolygon(triangle, Color.FromArgb(m_ciStencilColor), false);
			if (m_bBorderVisible)
			{
				PointFloat[] outline = new PointFloat[4];
				int iCount = 0;
				for (int i = 0; i < 3; i++)
				{
					outline[iCount++] = new PointFloat(vertexList[i].X, vertexList[i].Y);
				}
				outline[iCount++] = new PointFloat(vertexList[0].X, vertexList[0].Y);
				border = ParentChart.VectorRenderer.CreateLine(outline, false, m_lineStyleBorder, true);
			}
		}
		#endregion

		#region mouse

		/// <summary>
		/// Handles one mouse event against the object state kept by the base class (m_objState) and
		/// this class's drag fields. The order of steps matters: a grab in the Selecting state
		/// snapshots the page geometry; a selected annotation then picks its action from the
		/// hovered part; left-button moves apply that action from the snapshots; Up clears the
		/// action; and the Drag state moves the whole annotation. Returns whether the event was
		/// used.
		/// </summary>
		internal override bool ProcessMouseEvent(MouseEventArgs e, MouseEventType xEvent, MouseActionSorce source, bool xUsed, bool xIsInRect, bool xIsCmdKeyDown)
		{
			MouseOverPart previousMouseOverPart = m_mouseOverPart;
			// The saved value is compared further down to spot a change of the hovered part.
			m_mouseOverPart = MouseOverPart.None;
			if (!m_bVisible || !m_bMouseInteraction)
				return false;
			if (ParentChart == null)
				return false;
			float X = ParentChart.MouseX;
			float Y = ParentChart.MouseY;
			// Page index under the cursor. The default hook always answers 0, and -1 blocks the
			// drag actions below.
			int iPicArrayIndex = DetectMouseOverSweepPageIndex((int)X);
			// bUsed starts from the base class result; the branches below can set it further.
			bool bUsed = base.ProcessMouseEvent(e, xEvent, source, xUsed, xIsInRect, xIsCmdKeyDown);
			bool shiftDown = (ParentChart.GetModifierKeys() & Keys.Shift) != 0;
			bool bLeftButton = e.Button == MouseButtons.Left;
			bool bAnyButton = e.Button != MouseButtons.None;
			// Presses of other mouse buttons are consumed here without any annotation action.
			if (m_objState == ObjectMouseState.OtherMouseButtonOpen || m_objState == ObjectMouseState.OtherMouseButtonRelease || m_objState == ObjectMouseState.OtherMouseButtonSelected || m_objState == ObjectMouseState.OtherMouseButtonSelecting)
			{
				return true;
			}
			// Set only for an AnnotationXY that is limited to the graph margins, and only when
			// xIsInRect is true. While it is set, the press snapshot, click selection, grab
			// handling, drags and body moves are all skipped.
			bool isOutsideAnnotationMargins = false;
			if (this is AnnotationXY && ((AnnotationXY)this).m_bLimitInsideGraphMargins & xIsInRect)
			{
				isOutsideAnnotationMargins = true;
			}
			// On Down, the screen location and the relative offset are recorded as the base for a
			// body drag.
			if (xEvent == MouseEventType.Down && !isOutsideAnnotationMargins)
			{
				m_locationScreenOnMouseDown.X = m_pnLocationScreenCoords.m_fX;
				m_locationScreenOnMouseDown.Y = m_pnLocationScreenCoords.m_fY;
				m_relativeOffsetOnMouseDown.X = m_pnLocationRelativeOffset.m_fX;
				m_relativeOffsetOnMouseDown.Y = m_pnLocationRelativeOffset.m_fY;
			}
			// A click selects the annotation when it was hovered or already selected and at least
			// one of resizing, rotation or anchor adjustment is allowed. A click from the
			// context-menu state deselects it. Either way the event ends here.
			if (xEvent == MouseEventType.Clicked && !isOutsideAnnotationMargins)
			{
				if (m_objState == ObjectMouseState.Selected || m_objState == ObjectMouseState.IdleMouseOver)
				{
					if (m_bAllowResizeByMouse || m_bAllowRotateByMouse || m_bAllowAnchorAdjustByMouse)
					{
						m_bSelected = true;
						bUsed = true;
						m_needsRealRedraw = true;
						InvalidateRenderData(RenderDataInvalidation.Selection);
					}
				}
				if (m_objState == ObjectMouseState.ContextMenuSelecting)
				{
					m_bSelected = false;
					bUsed = true;
					m_needsRealRedraw = true;
					InvalidateRenderData(RenderDataInvalidation.Selection);
				}
				return bUsed;
			}
			// The Selecting state marks the start of a grab. The press point, offset and anchor,
			// plus the page's corners, size, location, center and target, are frozen for the drag
			// that follows.
			if (m_objState == ObjectMouseState.Selecting && !isOutsideAnnotationMargins)
			{
				m_mouseDownPoint.X = X;
				m_mouseDownPoint.Y = Y;
				m_relativeOffsetOnMouseDown.X = m_pnLocationRelativeOffset.m_fX;
				m_relativeOffsetOnMouseDown.Y = m_pnLocationRelativeOffset.m_fY;
				m_anchorOnMouseDown.X = m_pnAnchor.m_fX;
				m_anchorOnMouseDown.Y = m_pnAnchor.m_fY;
				ResetWheelState();
				if (iPicArrayIndex == 0)
				{
					for (int i = 0; i < 4; i++)
					{
						m_cornersOnMouseDown0[i] = m_renderCorners0[i];
					}
					m_sizeOnMouseDown0 = m_renderSize0;
					m_locationOnMouseDown0 = m_renderLocation0;
					m_centerOnMouseDown0 = m_pnRenderBoxCenter0;
					m_targetOnMouseDown0.X = m_renderTarget0.X;
					m_targetOnMouseDown0.Y = m_renderTarget0.Y;
				}
				else if (iPicArrayIndex == 1)
				{
					for (int i = 0; i < 4; i++)
					{
						m_cornersOnMouseDown1[i] = m_renderCorners1[i];
					}
					m_sizeOnMouseDown1 = m_renderSize1;
					m_locationOnMouseDown1 = m_renderLocation1;
					m_centerOnMouseDown1 = m_pnRenderBoxCenter1;
					m_targetOnMouseDown1.X = m_renderTarget1.X;
					m_targetOnMouseDown1.Y = m_renderTarget1.Y;
				}
			}
			// While the annotation is selected, every event counts as used.
			if (m_bSelected)
			{
				bUsed = true;
				// Snapshot corners of the page under the cursor, with page 0's array as the
				// fallback.
				PointFloat[] pPointFloat = m_cornersOnMouseDown0;
				if (iPicArrayIndex == 0)
				{
					pPointFloat = m_cornersOnMouseDown0;
				}
				else if (iPicArrayIndex == 1)
				{
					pPointFloat = m_cornersOnMouseDown1;
				}
				if (m_objState == ObjectMouseState.Selecting && !isOutsideAnnotationMargins)
				{
					// A grab on the anchor nib starts anchor adjustment and ends the event. The
					// cursor changes only when no other item has already used the event.
					if (MouseOverPart.AnchorNib == m_mouseOverPart)
					{
						m_mouseAction = MouseAction.AdjustAnchor;
						if (!xUsed)
						{
							SetChartCursor(Cursors.Hand);
						}
						return true;
					}
					if (MouseOverPart.ResizeNib == m_mouseOverPart)
					{
						if (!xUsed)
						{
							SetChartCursor(Cursors.SizeAll);
						}
						HandleMouseOverResizeNib();
					}
					else if (MouseOverPart.RotateNib == m_mouseOverPart)
					{
						// Rotation grab: the starting angle of the cursor around the location is
						// stored in radians, with Y flipped so the angle runs counter-clockwise
						// like RotateAngle. A cursor 50 pixels right of and 50 above the location
						// gives π/4.
						m_mouseAction = MouseAction.Rotate;
						m_dAngleOld = m_dAngle;
						double vx = 0.0;
						double vy = 0.0;
						if (iPicArrayIndex == 0)
						{
							vx = X - m_renderLocation0.X;
							vy = m_renderLocation0.Y - Y;
						}
						else if (iPicArrayIndex == 1)
						{
							vx = X - m_renderLocation1.X;
							vy = m_renderLocation1.Y - Y;
						}
						double vvv = Math.Sqrt(vx * vx + vy * vy);
						vx /= vvv; vy /= vvv;
						m_dAngleReal0 = Math.Atan2(vy, vx);
						m_dAngleRealOld = m_dAngle;
						if (!xUsed)
						{
							SetChartCursor(MouseCursors.Rotate);
						}
						m_objState = ObjectMouseState.Rotate;
					}
					else if (MouseOverPart.TargetNib == m_mouseOverPart)
					{
						HandleMouseOverTargetNib();
					}
				}
				// Hovering with no button onto a different part asks for a real redraw and ends
				// the event.
				if (xEvent == MouseEventType.Moved && !bAnyButton && !isOutsideAnnotationMargins && previousMouseOverPart != m_mouseOverPart)
				{
					m_needsRealRedraw = true;
					return true;
				}
				// Left-button moves apply the grabbed action, reading the snapshots of the page
				// under the cursor.
				if (xEvent == MouseEventType.Moved && bLeftButton && iPicArrayIndex != -1 && !isOutsideAnnotationMargins)
				{
					PointFloat locationOnMouseDown = new PointFloat(0f, 0f);
					PointFloat targetOnMouseDown = new PointFloat(0f, 0f);
					PointFloat centerOnMouseDown = new PointFloat(0f, 0f);
					if (iPicArrayIndex == 0)
					{
						locationOnMouseDown = m_locationOnMouseDown0;
						targetOnMouseDown = m_targetOnMouseDown0;
						centerOnMouseDown = m_centerOnMouseDown0;
					}
					else if (iPicArrayIndex == 1)
					{
						locationOnMouseDown = m_locationOnMouseDown1;
						targetOnMouseDown = m_targetOnMouseDown1;
						centerOnMouseDown = m_centerOnMouseDown1;
					}
					if (m_mouseAction == MouseAction.Rotate)
					{
						double vx = 0d, vy = 0d;
						if (iPicArrayIndex == 0)
						{
							vx = X - m_renderLocation0.X;
							vy = m_renderLocation0.Y - Y;
						}
						else if (iPicArrayIndex == 1)
						{
							vx = X - m_renderLocation1.X;
							vy = m_renderLocation1.Y - Y;
						}

						double vvv = Math.Sqrt(vx * vx + vy * vy);
						vx /= vvv; vy /= vvv;

						// New angle = angle at grab + (current cursor angle − grab angle) in
						// degrees, reduced with %. Example: a grab at 45 degrees with RotateAngle
						// 10, and the cursor now at 90 degrees, gives 10 + 45 = 55.
						double thetaDiff = Math.Atan2(vy, vx) - m_dAngleReal0;
						m_dAngle = m_dAngleRealOld + MathRoutines.RadiansAsDegrees(thetaDiff);
						m_dAngle %= 360.0;
						// Shift snaps to the nearer multiple of 15. 37 gives the candidates 45 and
						// 30 and becomes 30; -37 gives -15 and -30 and becomes -30, because %
						// keeps the sign.
						if (shiftDown)
						{
							double dNewAngle = m_dAngle - (m_dAngle % 15.0) + 15.0;
							double dNewAngle2 = m_dAngle - (m_dAngle % 15.0);
							if (Math.Abs(m_dAngle - dNewAngle) < Math.Abs(m_dAngle - dNewAngle2))
								m_dAngle = dNewAngle;
							else
								m_dAngle = dNewAngle2;
						}

						bool bCancel = false;
						uint iMask0 = 0u;
						// Handlers of RotatedByMouse see the new angle, which is already stored,
						// and can set CancelRendering, which becomes the cancel flag of the
						// update.
						if (RotatedByMouse != null)
						{
							RotatedByMouseEventArgs ee = new RotatedByMouseEventArgs();
							ee.Annotation = this;
							ee.CancelRendering = bCancel;
							ee.NewAngle = m_dAngle;
							RotatedByMouse(this, ee);
							bCancel = ee.CancelRendering;
						}
						if (bCancel) iMask0 |= UpdateFlagCancelRendering;
						ForceUpdate(this, this, iMask0, "");
					}
					else if (m_mouseAction == MouseAction.Resize && m_activeResizeNibIndex >= 0 && iPicArrayIndex != -1)
					{
						// Resize: the snapshot half sizes bound the measurement, and each case
						// turns the cursor position into deltas for the sides the grabbed nib
						// controls. A positive delta means the cursor lies beyond that side's
						// snapshot position, away from the center.
						float deltaLeft = 0.0f, deltaRight = 0.0f,
							deltaTop = 0.0f, deltaBottom = 0.0f,
							halfWidth = 0.0f, halfHeight = 0.0f;
						if (iPicArrayIndex == 0)
						{
							halfWidth = m_sizeOnMouseDown0.Width / 2;
							halfHeight = m_sizeOnMouseDown0.Height / 2;
						}
						else if (iPicArrayIndex == 1)
						{
							halfWidth = m_sizeOnMouseDown1.Width / 2;
							halfHeight = m_sizeOnMouseDown1.Height / 2;
						}

						switch (m_activeResizeNibIndex)
						{
							case 0:
								// Shift on a corner keeps the aspect ratio: the drag is measured
								// along the center-to-corner diagonal and split between the two
								// sides in proportion to the half sizes. Example: half sizes 50
								// and 25 give a diagonal of about 55.9, and a portion of 11.18
								// yields deltaTop 5 and deltaLeft 10, the box's 2 to 1 ratio.
								if (shiftDown)
								{
									float fControlledLineLength = (float)Math.Sqrt(halfWidth * halfWidth + halfHeight * halfHeight);
									float fControlledLinePortion = MeasureCornerDelta(pPointFloat[0], X, Y, fControlledLineLength, centerOnMouseDown);
									deltaTop = fControlledLinePortion * halfHeight / fControlledLineLength;
									deltaLeft = halfWidth * fControlledLinePortion / fControlledLineLength;
								}
								else
								{
									// Without Shift, each side of the corner is measured
									// independently against its own edge.
									deltaTop = MeasureEdgeDelta(pPointFloat[0], pPointFloat[1], X, Y, halfHeight, centerOnMouseDown);
									deltaLeft = MeasureEdgeDelta(pPointFloat[0], pPointFloat[2], X, Y, halfWidth, centerOnMouseDown);
								}
								break;
							case 1:
								if (shiftDown)
								{
									float fControlledLineLength = (float)Math.Sqrt(halfWidth * halfWidth + halfHeight * halfHeight);
									float fControlledLinePortion = MeasureCornerDelta(pPointFloat[1], X, Y, fControlledLineLength, centerOnMouseDown);
									deltaTop = fControlledLinePortion * halfHeight / fControlledLineLength;
									deltaRight = halfWidth * fControlledLinePortion / fControlledLineLength;
								}
								else
								{
									deltaTop = MeasureEdgeDelta(pPointFloat[0], pPointFloat[1], X, Y, halfHeight, centerOnMouseDown);
									deltaRight = MeasureEdgeDelta(pPointFloat[1], pPointFloat[3], X, Y, halfWidth, centerOnMouseDown);
								}
								break;
							case 2:
								if (shiftDown)
								{
									float fControlledLineLength = (float)Math.Sqrt(halfWidth * halfWidth + halfHeight * halfHeight);
									float fControlledLinePortion = MeasureCornerDelta(pPointFloat[2], X, Y, fControlledLineLength, centerOnMouseDown);
									deltaBottom = fControlledLinePortion * halfHeight / fControlledLineLength;
									deltaLeft = halfWidth * fControlledLinePortion / fControlledLineLength;
								}
								else
								{
									deltaBottom = MeasureEdgeDelta(pPointFloat[2], pPointFloat[3], X, Y, halfHeight, centerOnMouseDown);
									deltaLeft = MeasureEdgeDelta(pPointFloat[0], pPointFloat[2], X, Y, halfWidth, centerOnMouseDown);
								}
								break;
							case 3:
								if (shiftDown)
								{
									float fControlledLineLength = (float)Math.Sqrt(halfWidth * halfWidth + halfHeight * halfHeight);
									float fControlledLinePortion = MeasureCornerDelta(pPointFloat[3], X, Y, fControlledLineLength, centerOnMouseDown);
									deltaBottom = fControlledLinePortion * halfHeight / fControlledLineLength;
									deltaRight = halfWidth * fControlledLinePortion / fControlledLineLength;
								}
								else
								{
									deltaBottom = MeasureEdgeDelta(pPointFloat[2], pPointFloat[3], X, Y, halfHeight, centerOnMouseDown);
									deltaRight = MeasureEdgeDelta(pPointFloat[1], pPointFloat[3], X, Y, halfWidth, centerOnMouseDown);
								}
								break;
							case 4:
								// Edge nibs move one side; with Shift the opposite side gets the
								// same delta, so the box grows symmetrically.
								deltaTop = MeasureEdgeDelta(pPointFloat[0], pPointFloat[1], X, Y, halfHeight, centerOnMouseDown);
								if (shiftDown)
								{
									deltaBottom = deltaTop;
								}
								break;
							case 5:
								deltaRight = MeasureEdgeDelta(pPointFloat[1], pPointFloat[3], X, Y, halfWidth, centerOnMouseDown);
								if (shiftDown)
								{
									deltaLeft = deltaRight;
								}
								break;
							case 6:
								deltaBottom = MeasureEdgeDelta(pPointFloat[2], pPointFloat[3], X, Y, halfHeight, centerOnMouseDown);
								if (shiftDown)
								{
									deltaTop = deltaBottom;
								}
								break;
							case 7:
								deltaLeft = MeasureEdgeDelta(pPointFloat[0], pPointFloat[2], X, Y, halfWidth, centerOnMouseDown);
								if (shiftDown)
								{
									deltaRight = deltaLeft;
								}
								break;
						}
						// The page 0 or page 1 snapshots are passed, and the snapshot location
						// fills both location arguments.
						if (iPicArrayIndex == 0)
						{
							ApplyResizeByMouse(m_locationOnMouseDown0, m_cornersOnMouseDown0, m_sizeOnMouseDown0, m_centerOnMouseDown0, m_locationOnMouseDown0, deltaTop, deltaRight, deltaBottom, deltaLeft, true);
						}
						else if (iPicArrayIndex == 1)
						{
							ApplyResizeByMouse(m_locationOnMouseDown1, m_cornersOnMouseDown1, m_sizeOnMouseDown1, m_centerOnMouseDown1, m_locationOnMouseDown1, deltaTop, deltaRight, deltaBottom, deltaLeft, true);
						}
					}
					else if (m_mouseAction == MouseAction.AdjustAnchor && iPicArrayIndex != -1)
					{
						// Anchor drag: the cursor minus the grab offset is expressed in the
						// snapshot box's frame, using the bottom edge (corner 2 to 3) as the X
						// axis and the left edge (corner 2 to 0) as the Y axis, both measured from
						// the bottom-left corner. Because that Y axis points up, anchor Y is 1
						// minus its ratio; a point a quarter of the way up the left edge gives
						// anchor Y 0.75.
						Vector2 vGrabOffset = new Vector2(m_mouseDownPoint.X - locationOnMouseDown.X, m_mouseDownPoint.Y - locationOnMouseDown.Y);
						float fOldX = X - vGrabOffset.X;
						float fOldY = Y - vGrabOffset.Y;
						Vector2 vEdgeX = new Vector2(pPointFloat[3].X - pPointFloat[2].X, pPointFloat[3].Y - pPointFloat[2].Y);
						Vector2 vEdgeY = new Vector2(pPointFloat[0].X - pPointFloat[2].X, pPointFloat[0].Y - pPointFloat[2].Y);
						Vector2 vPoint = new Vector2(fOldX - pPointFloat[2].X, fOldY - pPointFloat[2].Y);
						float fAnchorX = AnnotationGeometry.ProjectionRatio(vPoint, vEdgeX);
						float fAnchorY = AnnotationGeometry.ProjectionRatio(vPoint, vEdgeY);
						m_pnAnchor.m_fX = fAnchorX;
						m_pnAnchor.m_fY = 1f - fAnchorY;

						// When moving is allowed, the location follows the cursor by the drag
						// delta from the press. Axis-value locations go through the overridable
						// hook instead.
						if (m_bMoveByMouse)
						{
							if (m_locationCoordSystem == CoordinateSystem.AxisValues)
							{
								MoveValueLocationByMouse(X, Y, locationOnMouseDown);
							}
							else if (m_locationCoordSystem == CoordinateSystem.ScreenCoordinates)
							{
								m_pnLocationScreenCoords.m_fX = m_locationScreenOnMouseDown.X + (X - m_mouseDownPoint.X);
								m_pnLocationScreenCoords.m_fY = m_locationScreenOnMouseDown.Y + (Y - m_mouseDownPoint.Y);
							}
							else if (m_locationCoordSystem == CoordinateSystem.RelativeCoordinatesToTarget)
							{
								m_pnLocationRelativeOffset.m_fX = m_relativeOffsetOnMouseDown.X + (X - m_mouseDownPoint.X);
								m_pnLocationRelativeOffset.m_fY = m_relativeOffsetOnMouseDown.Y + (Y - m_mouseDownPoint.Y);
							}
						}
						uint iMask0 = 0u;
						bool bCancel = false;
						// AnchorAdjustedByMouse receives the new anchor and the anchor at press
						// time, and may cancel rendering.
						if (AnchorAdjustedByMouse != null)
						{
							AnchorAdjustedByMouseEventArgs ee = new AnchorAdjustedByMouseEventArgs();
							ee.Annotation = this;
							ee.CancelRendering = bCancel;
							ee.NewAnchor = new PointFloat(m_pnAnchor.m_fX, m_pnAnchor.m_fY);
							ee.OldAnchor = m_anchorOnMouseDown;
							AnchorAdjustedByMouse(this, ee);
							bCancel = ee.CancelRendering;
						}
						if (bCancel) iMask0 |= UpdateFlagCancelRendering;
						ForceUpdate(this, this, iMask0, "");
					}
					else if (m_mouseAction == MouseAction.MoveTarget && iPicArrayIndex != -1)
					{
						// The target keeps the offset between the press point and the snapshot
						// target, so it does not jump to the cursor.
						PointFloat pnOffset = new PointFloat(m_mouseDownPoint.X - targetOnMouseDown.X, m_mouseDownPoint.Y - targetOnMouseDown.Y);
						MoveTargetLocationByMouse(X, Y, pnOffset);

						uint iMask = 0u;
						bool bCancel = false;
						HandleTargetOffsetVisibility(ref bCancel);
						if (bCancel) iMask |= UpdateFlagCancelRendering;
						ForceUpdate(this, this, iMask, "");
					}
				}
				// The wheel delta goes to the overridable hook only while the annotation is
				// hovered idle or just released.
				int delta = 0;
				delta = e.Delta;
				if (m_objState == ObjectMouseState.IdleMouseOver || m_objState == ObjectMouseState.Release)
				{
					HandleMouseWheelStateChanged(delta, xEvent);
				}
			}
			// Every Up ends the resize and any drag action; a selected annotation stops here.
			if (xEvent == MouseEventType.Up)
			{
				m_mouseOverResizeNibIndex = -1;
				m_activeResizeNibIndex = -1;
				m_mouseAction = MouseAction.None;
				if (m_bSelected)
				{
					return bUsed;
				}
			}

			// The Drag state moves the whole annotation, unless another drag action such as a
			// resize is under way.
			if (m_objState == ObjectMouseState.Drag && !isOutsideAnnotationMargins)
			{
				if (m_mouseAction == MouseAction.None || m_mouseAction == MouseAction.Move)
				{
					m_mouseAction = MouseAction.Move;
					bUsed = true;
					bool bShiftValuePosition = false;
					if (m_bMoveByMouse)
					{
						// An AnnotationXY sized by axis-value boundaries is moved as a resize with
						// equal and opposite deltas: top −dy, bottom +dy, left −dx, right +dx.
						// With positive deltas meaning outward, this shifts every side by the drag
						// offset without changing the size.
						if (this is AnnotationXY && ((AnnotationXY)this).m_sizing == AnnotationXYSizing.AxisValuesBoundaries)
						{
							bShiftValuePosition = true;
						}
						if (bShiftValuePosition)
						{
							if (iPicArrayIndex == 0)
							{
								ApplyResizeByMouse(m_locationOnMouseDown0, m_cornersOnMouseDown0, m_sizeOnMouseDown0, m_centerOnMouseDown0, m_locationOnMouseDown0, -DragOffsetY, DragOffsetX, DragOffsetY, -DragOffsetX, false);
							}
							else if (iPicArrayIndex == 1)
							{
								ApplyResizeByMouse(m_locationOnMouseDown1, m_cornersOnMouseDown1, m_sizeOnMouseDown1, m_centerOnMouseDown1, m_locationOnMouseDown1, -DragOffsetY, DragOffsetX, DragOffsetY, -DragOffsetX, false);
							}
						}
						else
						{
							// Otherwise the location, in its coordinate system, gets the base
							// class drag offset added to the value saved on Down. Handlers of the
							// screen-coordinate and relative-offset events may cancel rendering.
							bool bCancel = false;
							if (m_locationCoordSystem == CoordinateSystem.AxisValues)
							{
								AdjustLocationAxisValueByMouseMove(iPicArrayIndex);
								HandleLocationValueVisibility(ref bCancel);
							}
							else if (m_locationCoordSystem == CoordinateSystem.ScreenCoordinates)
							{
								m_pnLocationScreenCoords.m_fX = DragOffsetX + m_locationScreenOnMouseDown.X;
								m_pnLocationScreenCoords.m_fY = DragOffsetY + m_locationScreenOnMouseDown.Y;
								if (LocationScreenCoordinatesChangedByMouse != null)
								{
									LocationScreenCoordinatesChangedByMouseEventArgs e2 = new LocationScreenCoordinatesChangedByMouseEventArgs();
									e2.Annotation = this;
									e2.CancelRendering = bCancel;
									e2.X = m_pnLocationScreenCoords.m_fX;
									e2.Y = m_pnLocationScreenCoords.m_fY;
									LocationScreenCoordinatesChangedByMouse(this, e2);
									bCancel = e2.CancelRendering;
								}
							}
							else if (m_locationCoordSystem == CoordinateSystem.RelativeCoordinatesToTarget)
							{
								m_pnLocationRelativeOffset.m_fX = DragOffsetX + m_relativeOffsetOnMouseDown.X;
								m_pnLocationRelativeOffset.m_fY = DragOffsetY + m_relativeOffsetOnMouseDown.Y;
								if (LocationRelativeOffsetChangedByMouse != null)
								{
									LocationRelativeOffsetChangedByMouseEventArgs e3 = new LocationRelativeOffsetChangedByMouseEventArgs();
									e3.Annotation = this;
									e3.CancelRendering = bCancel;
									e3.X = m_pnLocationRelativeOffset.m_fX;
									e3.Y = m_pnLocationRelativeOffset.m_fY;
									LocationRelativeOffsetChangedByMouse(this, e3);
									bCancel = e3.CancelRendering;
								}
							}

							uint iFlags = 0u;
							if (bCancel) iFlags |= UpdateFlagCancelRendering;
							ForceUpdate(this, this, iFlags, "");
						}
					}
				}
			}
			return bUsed;
		}

		/// <summary>
		/// Sets the mouse cursor that matches the current interaction state.
		/// </summary>
		public override void SetProperCursor()
		{
			// Picks the cursor by priority: drag; then a resize state or hovered resize nib;
			// rotation; anchor adjustment; a hovered or active resize nib; any other non-idle
			// selected state; and finally the default cursor.
			if (m_objState == ObjectMouseState.Drag)
			{
				SetChartCursor(Cursors.Hand);
			}
			else if (m_objState == ObjectMouseState.Resize
				|| m_mouseAction == MouseAction.Resize
				|| (m_bAllowResizeByMouse && MouseOverPart.ResizeNib == m_mouseOverPart))
			{
				SetChartCursor(Cursors.SizeAll);
			}
			else if (m_objState == ObjectMouseState.Rotate
				|| m_mouseAction == MouseAction.Rotate
				|| (m_bAllowRotateByMouse && MouseOverPart.RotateNib == m_mouseOverPart))
			{
				SetChartCursor(MouseCursors.Rotate);
			}
			else if (m_objState == ObjectMouseState.Selected && m_mouseAction == MouseAction.AdjustAnchor)
			{
				SetChartCursor(Cursors.Hand);
			}
			else if (MouseOverPart.ResizeNib == m_mouseOverPart
				|| (m_mouseAction == MouseAction.Resize && m_mouseOverResizeNibIndex >= 0))
			{
				SetChartCursor(Cursors.SizeAll);
			}
			else if (m_bSelected && m_objState != ObjectMouseState.Idle)
			{
				SetChartCursor(Cursors.Hand);
			}
			else
			{
				SetChartCursor(MouseCursors.Default);
			}
		}
		/// <summary>
		/// Default hooks: a single page, and no wheel, axis-value move or target move handling.
		/// Derived annotations override them.
		/// </summary>
		protected virtual int DetectMouseOverSweepPageIndex(int mouseX)
		{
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
		/// <summary>
		/// Entering a resize grab; m_activeResizeNibIndex was already latched on Down by
		/// CalculatePackByMouseLocation.
		/// </summary>
		protected virtual void HandleMouseOverResizeNib()
		{
			m_mouseAction = MouseAction.Resize;
			m_objState = ObjectMouseState.Resize;
		}
		/// <summary>
		/// Raises the base class mouse-down event.
		/// </summary>
		internal void MouseClick()
		{
			InvokeMouseDownEvent();
		}
		/// <summary>
		/// Entering a target grab keeps the Selecting state.
		/// </summary>
		protected virtual void HandleMouseOverTargetNib()
		{
			m_mouseAction = MouseAction.MoveTarget;
			m_objState = ObjectMouseState.Selecting;
		}

		/// <summary>
		/// Finds which nib of one page lies under (x, y), in priority order: the anchor, then
		/// resize nibs from index 7 down to 0 (edges before corners), then rotate, then target. A
		/// resize hit records the hovered index and, only on a Down event, the grabbed index. Page
		/// -1 does nothing, and no hit leaves m_mouseOverPart untouched.
		/// </summary>
		private void CalculatePackByMouseLocation(float x, float y, int iPickArrayIndex)
		{
			if (iPickArrayIndex == -1)
				return;
			object anchorNib = m_anchorNib0;
			object[] resizeNibs = m_resizeNibs0;
			object rotateNib = m_rotateNib0;
			object targetNib = m_targetNib0;
			if (iPickArrayIndex == 1)
			{
				anchorNib = m_anchorNib1;
				resizeNibs = m_resizeNibs1;
				rotateNib = m_rotateNib1;
				targetNib = m_targetNib1;
			}
			if (ParentChart.m_rd.IsMouseOverDrawData(anchorNib, x, y))
			{
				m_mouseOverPart = MouseOverPart.AnchorNib;
				return;
			}
			if (resizeNibs != null)
			{
				for (int i = resizeNibs.Length - 1; i >= 0; i--)
				{
					if (ParentChart.m_rd.IsMouseOverDrawData(resizeNibs[i], x, y))
					{
						m_mouseOverResizeNibIndex = i;
						if (m_mouseEventType == MouseEventType.Down)
						{
							m_activeResizeNibIndex = i;
						}
						m_mouseOverPart = MouseOverPart.ResizeNib;
						return;
					}
				}
			}
			if (ParentChart.m_rd.IsMouseOverDrawData(rotateNib, x, y))
			{
				m_mouseOverPart = MouseOverPart.RotateNib;
				return;
			}
			if (ParentChart.m_rd.IsMouseOverDrawData(targetNib, x, y))
			{
				m_mouseOverPart = MouseOverPart.TargetNib;
			}
		}
		/// <summary>
		/// Measures how far an edge is dragged. The grab offset from the edge center is subtracted
		/// from the cursor so the edge does not jump; the corrected center-to-cursor vector is
		/// compared with the center-to-edge vector through ProjectionRatio; the result is length ×
		/// (ratio − 1). A ratio of 1 gives 0, and a ratio of 1.2 with half height 25 gives 5
		/// pixels.
		/// </summary>
		private float MeasureEdgeDelta(PointFloat edgeStart, PointFloat edgeEnd, float vx, float vy, float controlledLineLength, PointFloat center)
		{
			PointFloat edgeCenter = new PointFloat((edgeStart.X + edgeEnd.X) / 2.0f, (edgeStart.Y + edgeEnd.Y) / 2.0f);
			Vector2 vGrabOffset = new Vector2(m_mouseDownPoint.X - edgeCenter.X, m_mouseDownPoint.Y - edgeCenter.Y);
			Vector2 vCenterToEdge = new Vector2(edgeCenter.X - center.X, edgeCenter.Y - center.Y);
			Vector2 vCenterToMouse = new Vector2(vx - center.X, vy - center.Y);
			Vector2 vProjected = new Vector2(vCenterToMouse.X - vGrabOffset.X, vCenterToMouse.Y - vGrabOffset.Y);
			float fRatio = AnnotationGeometry.ProjectionRatio(vProjected, vCenterToEdge);
			return controlledLineLength * (fRatio - 1f);
		}

		/// <summary>
		/// The same measurement along the center-to-corner diagonal, used for Shift corner
		/// resizing.
		/// </summary>
		private float MeasureCornerDelta(PointFloat corner, float vx, float vy, float controlledLineLength, PointFloat center)
		{
			Vector2 vGrabOffset = new Vector2(m_mouseDownPoint.X - corner.X, m_mouseDownPoint.Y - corner.Y);
			Vector2 vCenterToCorner = new Vector2(corner.X - center.X, corner.Y - center.Y);
			Vector2 vCenterToMouse = new Vector2(vx - center.X, vy - center.Y);
			Vector2 vProjected = new Vector2(vCenterToMouse.X - vGrabOffset.X, vCenterToMouse.Y - vGrabOffset.Y);
			float fRatio = AnnotationGeometry.ProjectionRatio(vProjected, vCenterToCorner);
			return controlledLineLength * (fRatio - 1f);
		}

		/// <summary>
		/// Checks if the mouse is over the annotation or one of its nibs.
		/// </summary>
		/// <param name="x">Mouse X-coordinate.</param>
		/// <param name="y">Mouse Y-coordinate.</param>
		/// <param name="useDIP">True if the coordinates are given in device independent pixels.</param>
		/// <returns>True if mouse is over annotation.</returns>
		public override bool IsMouseOver(int x, int y, bool useDIP = false)
		{
			m_mouseOverPart = MouseOverPart.None;
			if (useDIP)
			{
				MouseItemBase.ConvertDipToPixels(ref x, ref y);
			}
			// An AnnotationXY limited to the graph margins ignores points outside the view's
			// margins.
			if (this is AnnotationXY && ((AnnotationXY)this).m_bLimitInsideGraphMargins)
			{
				ViewXY vxy = OwnerView as ViewXY;
				if (vxy != null && ExtensionsClass.IsValid(vxy.ParentChart, false))
				{
					if (y < vxy.m_iMarginTop || vxy.ParentChart.RenderHeight - vxy.m_iMarginBottom < y
						|| x < vxy.m_iMarginLeft || vxy.ParentChart.RenderWidth - vxy.m_iMarginRight < x)
						return false;
				}
			}

			if (ParentChart == null || ParentChart.m_rd == null)
			{
				return false;
			}

			// Page 0 nibs are tested before page 1 nibs, so page 0 wins where nibs overlap.
			CalculatePackByMouseLocation(x, y, 0);
			if (m_mouseOverPart != MouseOverPart.None)
			{
				return true;
			}
			CalculatePackByMouseLocation(x, y, 1);
			if (m_mouseOverPart != MouseOverPart.None)
			{
				return true;
			}

			// Body is set before the body tests, so any hit below returns with it.
			m_mouseOverPart = MouseOverPart.Body;
			if (m_fillData0 != null && ParentChart.m_rd.IsMouseOverDrawData(m_fillData0, x, y))
			{
				return true;
			}
			if (m_fillData1 != null && ParentChart.m_rd.IsMouseOverDrawData(m_fillData1, x, y))
			{
				return true;
			}
			if (m_border0 != null && ParentChart.m_rd.IsMouseOverDrawData(m_border0, x, y))
			{
				return true;
			}
			if (m_border1 != null && ParentChart.m_rd.IsMouseOverDrawData(m_border1, x, y))
			{
				return true;
			}
			// Text is hit-tested with the measured text size, rotated by the annotation angle.
			// Page 1 text is tested only for AnnotationXY, and only once its location has left the
			// float.MinValue start value.
			if (m_textStyle.m_bVisible)
			{
				if (AnnotationGeometry.IsPointInTextArea(new PointFloat(x, y), m_textLocation0, m_textNeutralLocation0, new SizeFloat(m_rectTextMeasured.Width, m_rectTextMeasured.Height), m_dAngle))
				{
					return true;
				}
				if (this is AnnotationXY && m_textLocation1.X != float.MinValue
					&& AnnotationGeometry.IsPointInTextArea(new PointFloat(x, y), m_textLocation1, m_textNeutralLocation1, new SizeFloat(m_rectTextMeasured.Width, m_rectTextMeasured.Height), m_dAngle))
				{
					return true;
				}
			}
			if (m_arrowLine0 != null && ParentChart.m_rd.IsMouseOverDrawData(m_arrowLine0, x, y))
			{
				return true;
			}
			if (m_arrowLine1 != null && ParentChart.m_rd.IsMouseOverDrawData(m_arrowLine1, x, y))
			{
				return true;
			}
			if (m_arrowBegin0 != null && ParentChart.m_rd.IsMouseOverDrawData(m_arrowBegin0, x, y))
			{
				return true;
			}
			if (m_arrowBegin1 != null && ParentChart.m_rd.IsMouseOverDrawData(m_arrowBegin1, x, y))
			{
				return true;
			}
			if (m_arrowEnd0 != null && ParentChart.m_rd.IsMouseOverDrawData(m_arrowEnd0, x, y))
			{
				return true;
			}
			if (m_arrowEnd1 != null && ParentChart.m_rd.IsMouseOverDrawData(m_arrowEnd1, x, y))
			{
				return true;
			}
			m_mouseOverPart = MouseOverPart.None;
			return false;
		}
		#endregion

		internal override bool SetOwner(ChartNodeBase owner)
		{
			// Re-parents every owned child that exists. If the base or any child reports a change,
			// render data is invalidated with the Default reason.
			bool bNeedsChanges = base.SetOwner(owner);
			if (m_sizeScreenCoords != null) bNeedsChanges |= m_sizeScreenCoords.SetOwner(this);
			if (m_pnLocationScreenCoords != null) bNeedsChanges |= m_pnLocationScreenCoords.SetOwner(this);
			if (m_pnAnchor != null) bNeedsChanges |= m_pnAnchor.SetOwner(this);
			if (m_fill != null) bNeedsChanges |= m_fill.SetOwner(this);
			if (m_lineStyleBorder != null) bNeedsChanges |= m_lineStyleBorder.SetOwner(this);
			if (m_lineStyleArrow != null) bNeedsChanges |= m_lineStyleArrow.SetOwner(this);
			if (m_shadow != null) bNeedsChanges |= m_shadow.SetOwner(this);
			if (m_textStyle != null) bNeedsChanges |= m_textStyle.SetOwner(this);
			if (m_pnLocationRelativeOffset != null) bNeedsChanges |= m_pnLocationRelativeOffset.SetOwner(this);
			if (m_nibStyle != null) bNeedsChanges |= m_nibStyle.SetOwner(this);
			if (m_targetScreenCoord != null) bNeedsChanges |= m_targetScreenCoord.SetOwner(this);
			if (bNeedsChanges)
				InvalidateRenderData(RenderDataInvalidation.Default);
			return bNeedsChanges;
		}

		#region serialization

		[OnDeserialized]
		protected void OnDeserialized(StreamingContext context)
		{
			// NonSerialized fields and field initializers are not restored by deserialization, so
			// the objects and mouse state the code indexes are rebuilt here. m_renderDataDirty
			// stays null until DisposeRenderData or ClearVectorData recreates it.
			m_locationValue = new PointDoubleXY();
			m_cornersOnMouseDown0 = new PointFloat[4];
			m_cornersOnMouseDown1 = new PointFloat[4];
			m_batchDrawTextBufferText0 = new List<BatchTextDrawItem>();
			m_mouseAction = MouseAction.None;
			m_mouseOverResizeNibIndex = -1;
			m_activeResizeNibIndex = -1;
			m_mouseOverPart = MouseOverPart.None;
			m_fArrowEndScale = 1.0f;
		}

		#endregion

		internal override void WEC(object sender, object item, uint flags, string propertyName)
		{
			// A change coming from the text style drops the text measurement and invalidates with
			// the Text reason. Every change is then passed on with this annotation as the sender.
			if (ReferenceEquals(sender, m_textStyle))
			{
				m_rectTextMeasured = Rectangle.Empty;
				InvalidateRenderData(RenderDataInvalidation.Text);
			}
			base.WEC(this, item, flags, propertyName);
		}

		/// <summary>
		/// Returns an empty string.
		/// </summary>
		public override string ToString()
		{
			return "";
		}

		#region events
		/// <summary>
		/// The delegate to use for handlers that receive the <see cref="AnchorAdjustedByMouse"/> event.
		/// </summary>
		[Description("The delegate to use for handlers that receive the AnchorAdjustedByMouse event.")]
		public delegate void AnchorAdjustedByMouseEventHandler(object sender, AnchorAdjustedByMouseEventArgs e);

		/// <summary>
		/// The delegate to use for handlers that receive the <see cref="LocationRelativeOffsetChangedByMouse"/> event.
		/// </summary>
		[Description("The delegate to use for handlers that receive the LocationRelativeOffsetChangedByMouse event.")]
		public delegate void LocationRelativeOffsetChangedByMouseEventHandler(object sender, LocationRelativeOffsetChangedByMouseEventArgs e);

		/// <summary>
		/// The delegate to use for handlers that receive the <see cref="LocationScreenCoordinatesChangedByMouse"/> event.
		/// </summary>
		[Description("The delegate to use for handlers that receive the LocationScreenCoordinatesChangedByMouse event.")]
		public delegate void LocationScreenCoordinatesChangedByMouseEventHandler(object sender, LocationScreenCoordinatesChangedByMouseEventArgs e);

		/// <summary>
		/// The delegate to use for handlers that receive the <see cref="RotatedByMouse"/> event.
		/// </summary>
		[Description("The delegate to use for handlers that receive the RotatedByMouse event.")]
		public delegate void RotatedByMouseEventHandler(object sender, RotatedByMouseEventArgs e);

		/// <summary>
		/// Anchor has been adjusted by mouse.
		/// </summary>
		[Description("Anchor has been adjusted by mouse.")]
		[field: NonSerialized]
		public event AnchorAdjustedByMouseEventHandler AnchorAdjustedByMouse;

		/// <summary>
		/// Location relative screen coordinate offset has been changed by mouse.
		/// </summary>
		[Description("Location relative screen coordinate offset has been changed by mouse.")]
		[field: NonSerialized]
		public event LocationRelativeOffsetChangedByMouseEventHandler LocationRelativeOffsetChangedByMouse;

		/// <summary>
		/// Location screen coordinates have been changed by mouse.
		/// </summary>
		[Description("Location screen coordinates have been changed by mouse.")]
		[field: NonSerialized]
		public event LocationScreenCoordinatesChangedByMouseEventHandler LocationScreenCoordinatesChangedByMouse;

		/// <summary>
		/// Annotation has been rotated by mouse.
		/// </summary>
		[Description("Annotation has been rotated by mouse.")]
		[field: NonSerialized]
		public event RotatedByMouseEventHandler RotatedByMouse;
		#endregion

		#endregion

		#region properties

		/// <summary>
		/// Defines if annotation is visible.
		/// </summary>
		[Description("Defines if annotation is visible.")]
		[DefaultValue(true)]
		public bool Visible
		{
			get { return m_bVisible; }
			set
			{
				// Each property setter stores its value and then calls ForceUpdate with no flags
				// and an empty name.
				m_bVisible = value;
				ForceUpdate(this, this, 0u, "");
			}
		}

		/// <summary>
		/// Style selects the main layout of annotation.
		/// </summary>
		[Description("Style selects the main layout of annotation.")]
		[DefaultValue(AnnotationStyle.RectangleArrow)]
		public AnnotationStyle Style
		{
			get { return m_style; }
			set
			{
				m_style = value;
				ForceUpdate(this, this, 0u, "");
			}
		}

		/// <summary>
		/// Nib style. Appearance of the mouse-interactive nibs.
		/// </summary>
		[Description("Nib style. Appearance of the mouse-interactive nibs.")]
		public AnnotationNibStyle NibStyle
		{
			get { return m_nibStyle; }
			set
			{
				// Null resets to a default nib style; a new style is owned and the old one
				// disposed, as with every Set*-backed property below.
				SetPnNibStyle(value);
				ForceUpdate(this, this, 0u, "");
			}
		}

		/// <summary>
		/// Location where the anchor point is placed, within the control.
		/// </summary>
		[Description("Location where the anchor point is placed, within the control.")]
		public PointFloatXY Anchor
		{
			get { return m_pnAnchor; }
			set
			{
				SetPnAnchor(value);
				ForceUpdate(this, this, 0u, "");
			}
		}

		/// <summary>
		/// Defines if annotation is in 'Selected' state, allowing resizing, rotating and anchor adjustment.
		/// </summary>
		[Description("Defines if annotation is in 'Selected' state, allowing resizing, rotating and anchor adjustment.")]
		[DefaultValue(false)]
		public bool Selected
		{
			get { return m_bSelected; }
			set
			{
				// Setting Selected does not invalidate render data itself, whereas the click
				// handler invalidates with the Selection reason.
				m_bSelected = value;
				ForceUpdate(this, this, 0u, "");
			}
		}

		/// <summary>
		/// Location as screen coordinates.
		/// </summary>
		[Description("Location as screen coordinates.")]
		public PointFloatXY LocationScreenCoords
		{
			get { return m_pnLocationScreenCoords; }
			set
			{
				SetPnLocationScreenCoord(value);
				ForceUpdate(this, this, 0u, "");
			}
		}

		/// <summary>
		/// Location coordinate system selection.
		/// </summary>
		[DefaultValue(CoordinateSystem.ScreenCoordinates)]
		[Description("Location coordinate system selection.")]
		public CoordinateSystem LocationCoordinateSystem
		{
			get { return m_locationCoordSystem; }
			set
			{
				m_locationCoordSystem = value;
				ForceUpdate(this, this, 0u, "");
			}
		}

		/// <summary>
		/// Target coordinate system selection.
		/// </summary>
		[DefaultValue(AnnotationTargetCoordinates.AxisValues)]
		[Description("Target coordinate system selection.")]
		public AnnotationTargetCoordinates TargetCoordinateSystem
		{
			get { return m_targetCoordSystem; }
			set
			{
				m_targetCoordSystem = value;
				ForceUpdate(this, this, 0u, "");
			}
		}

		/// <summary>
		/// Target as screen coordinates.
		/// </summary>
		[Description("Target as screen coordinates.")]
		public PointFloatXY TargetScreenCoords
		{
			get { return m_targetScreenCoord; }
			set
			{
				SetTargetScreenCoord(value);
				ForceUpdate(this, this, 0u, "");
			}
		}

		/// <summary>
		/// Location offset in pixels, relative to location.
		/// </summary>
		[Description("Location offset in pixels, relative to location.")]
		public PointFloatXY LocationRelativeOffset
		{
			get { return m_pnLocationRelativeOffset; }
			set
			{
				SetPnLocationRelativeOffset(value);
				ForceUpdate(this, this, 0u, "");
			}
		}

		/// <summary>
		/// Text style. Appearance of the text.
		/// </summary>
		[Description("Text style. Appearance of the text.")]
		public AnnotationTextStyle TextStyle
		{
			get { return m_textStyle; }
			set
			{
				SetTextStyle(value);
				ForceUpdate(this, this, 0u, "");
			}
		}

		/// <summary>
		/// Size as screen coordinates.
		/// </summary>
		[Description("Size as screen coordinates.")]
		public SizeFloatXY SizeScreenCoords
		{
			get { return m_sizeScreenCoords; }
			set
			{
				SetPnSizeScreenCoords(value);
				ForceUpdate(this, this, 0u, "");
			}
		}

		/// <summary>
		/// Lead arrow style, in the beginning of line.
		/// </summary>
		[Description("Lead arrow style, in the beginning of line.")]
		[DefaultValue(ArrowStyle.None)]
		public ArrowStyle ArrowStyleBegin
		{
			get { return m_arrowStyleBegin; }
			set
			{
				m_arrowStyleBegin = value;
				ForceUpdate(this, this, 0u, "");
			}
		}

		/// <summary>
		/// Lead arrow style, in Target location.
		/// </summary>
		[DefaultValue(ArrowStyle.Arrow)]
		[Description("Lead arrow style, in Target location.")]
		public ArrowStyle ArrowStyleEnd
		{
			get { return m_arrowStyleEnd; }
			set
			{
				m_arrowStyleEnd = value;
				ForceUpdate(this, this, 0u, "");
			}
		}

		/// <summary>
		/// Arrow end aspect ratio (width / height).
		/// </summary>
		[Description("Arrow end aspect ratio (width / height).")]
		[DefaultValue(1f)]
		public float ArrowEndAspectRatio
		{
			get { return m_fArrowEndAspectRatio; }
			set
			{
				// Ratios below 1e-6 are clamped, which keeps the square-root scale positive; for
				// example, ratio 4 gives an arrow end scale of 2.
				m_fArrowEndAspectRatio = value;
				if (m_fArrowEndAspectRatio < 1e-06f)
				{
					m_fArrowEndAspectRatio = 1e-06f;
				}
				m_fArrowEndScale = (float)Math.Sqrt(m_fArrowEndAspectRatio);
				ForceUpdate(this, this, 0u, "");
			}
		}

		/// <summary>
		/// Allow rotation by mouse.
		/// </summary>
		[DefaultValue(true)]
		[Description("Allow rotation by mouse.")]
		public bool RotateByMouse
		{
			get { return m_bAllowRotateByMouse; }
			set
			{
				bool bRejected = false;
				// For an AnnotationXY sized by axis-value boundaries, enabling rotation is refused
				// and reported as information when the chart is valid; disabling is always
				// accepted.
				if (this is AnnotationXY && ((AnnotationXY)this).m_sizing == AnnotationXYSizing.AxisValuesBoundaries)
				{
					if (value)
					{
						bRejected = true;
						if (ExtensionsClass.IsValid(ParentChart, false))
						{
							ParentChart.ReportMessage(MessageSeverity.Information, MessageType.InvalidPropertySetting, this, global::A.StringTable.Get(72182), "", false, null);
						}
					}
				}
				if (!bRejected)
				{
					m_bAllowRotateByMouse = value;
					ForceUpdate(this, this, 0u, "");
				}
			}
		}

		/// <summary>
		/// Allow anchor adjust by mouse.
		/// </summary>
		[Description("Allow anchor adjust by mouse.")]
		[DefaultValue(true)]
		public bool AnchorAdjustByMouse
		{
			get { return m_bAllowAnchorAdjustByMouse; }
			set
			{
				m_bAllowAnchorAdjustByMouse = value;
				ForceUpdate(this, this, 0u, "");
			}
		}

		/// <summary>
		/// Allow resizing by mouse.
		/// </summary>
		[Description("Allow resizing by mouse.")]
		[DefaultValue(true)]
		public bool ResizeByMouse
		{
			get { return m_bAllowResizeByMouse; }
			set
			{
				m_bAllowResizeByMouse = value;
				ForceUpdate(this, this, 0u, "");
			}
		}

		/// <summary>
		/// Allow target move by mouse.
		/// </summary>
		[Description("Allow target move by mouse.")]
		[DefaultValue(true)]
		public bool TargetMoveByMouse
		{
			get { return m_bAllowTargetMoveByMouse; }
			set
			{
				m_bAllowTargetMoveByMouse = value;
				ForceUpdate(this, this, 0u, "");
			}
		}

		/// <summary>
		/// Fill.
		/// </summary>
		[Description("Fill.")]
		public Fill Fill
		{
			get { return m_fill; }
			set
			{
				SetFill(value);
				ForceUpdate(this, this, 0u, "");
			}
		}

		/// <summary>
		/// Shadow beneath the object.
		/// </summary>
		[Description("Shadow beneath the object.")]
		public Shadow Shadow
		{
			get { return m_shadow; }
			set
			{
				SetShadow(value);
				ForceUpdate(this, this, 0u, "");
			}
		}

		/// <summary>
		/// Border line style.
		/// </summary>
		[Description("Border line style.")]
		public LineStyle BorderLineStyle
		{
			get { return m_lineStyleBorder; }
			set
			{
				SetLineStyleBorder(value);
				ForceUpdate(this, this, 0u, "");
			}
		}

		/// <summary>
		/// Defines if border is visible.
		/// </summary>
		[DefaultValue(true)]
		[Description("Defines if border is visible.")]
		public bool BorderVisible
		{
			get { return m_bBorderVisible; }
			set
			{
				m_bBorderVisible = value;
				ForceUpdate(this, this, 0u, "");
			}
		}

		/// <summary>
		/// Arrow line style.
		/// </summary>
		[Description("Arrow line style.")]
		public LineStyle ArrowLineStyle
		{
			get { return m_lineStyleArrow; }
			set
			{
				SetLineStyleArrow(value);
				ForceUpdate(this, this, 0u, "");
			}
		}

		/// <summary>
		/// Annotation text.
		/// </summary>
		[DefaultValue("Annotation")]
		[Description("Annotation text.")]
		public string Text
		{
			get { return m_strText; }
			set
			{
				SetText(value);
				ForceUpdate(this, this, 0u, "");
			}
		}

		/// <summary>
		/// Padding between text and borders when automatic size is used.
		/// </summary>
		[DefaultValue(12)]
		[Description("Padding between text and borders when automatic size is used.")]
		public int AutoSizePadding
		{
			get { return m_iAutoSizePadding; }
			set
			{
				// Negative padding becomes 0.
				if (value < 0)
				{
					value = 0;
				}
				m_iAutoSizePadding = value;
				ForceUpdate(this, this, 0u, "");
			}
		}

		/// <summary>
		/// Rotation angle, in degrees.
		/// </summary>
		[DefaultValue(typeof(double), "0")]
		[Description("Rotation angle, in degrees.")]
		public double RotateAngle
		{
			get { return m_dAngle; }
			set
			{
				bool bRejected = false;
				// Same rule as RotateByMouse: for a boundary-sized AnnotationXY a non-zero angle
				// is refused, and 0 is accepted.
				if (this is AnnotationXY && ((AnnotationXY)this).m_sizing == AnnotationXYSizing.AxisValuesBoundaries && value != 0d)
				{
					bRejected = true;
					if (ExtensionsClass.IsValid(ParentChart, false))
					{
						ParentChart.ReportMessage(MessageSeverity.Information, MessageType.InvalidPropertySetting, this, global::A.StringTable.Get(72182), "", false, null);
					}
				}
				if (!bRejected)
				{
					m_dAngle = value;
					ForceUpdate(this, this, 0u, "");
				}
			}
		}

		/// <summary>
		/// Corner rounding radius, in pixels.
		/// </summary>
		[Description("Corner rounding radius, in pixels.")]
		[DefaultValue(10)]
		public int CornerRoundRadius
		{
			get { return m_iCornerRoundRadius; }
			set
			{
				// A radius below 1 becomes 1.
				if (value < 1)
				{
					value = 1;
				}
				m_iCornerRoundRadius = value;
				ForceUpdate(this, this, 0u, "");
			}
		}

		/// <summary>
		/// Text is rendered on layers.
		/// </summary>
		[DefaultValue(false)]
		[Description("Text is rendered on layers.")]
		public bool LayerGrouping
		{
			get { return m_bLayerGrouping; }
			set
			{
				m_bLayerGrouping = value;
				ForceUpdate(this, this, 0u, "");
			}
		}
		#endregion

		/// <summary>
		/// Drag action kinds kept in m_mouseAction.
		/// </summary>
		internal enum MouseAction : int
		{
			None = 0,
			Move = 1,
			AdjustAnchor = 2,
			Resize = 3,
			Rotate = 4,
			MoveTarget = 5,
		}

		/// <summary>
		/// Part kinds found by IsMouseOver; None means no hit.
		/// </summary>
		internal enum MouseOverPart : int
		{
			None = 0,
			Body = 1,
			AnchorNib = 2,
			ResizeNib = 3,
			RotateNib = 4,
			TargetNib = 5,
		}
	}
}
