/*
 * Adds 3D-view behaviour to an annotation: a target point in axis values with an optional
 * crosshair, a sizing mode, and mouse editing. Property setters replace null sub-objects with
 * fresh defaults, take ownership through SetSubNodeOwners, and report through
 * ChildPropertyChanged. Mouse editing runs in steps: hovering the resize nib turns an automatic
 * size into a fixed screen-coordinate size, and hovering the target nib copies the target into JE.
 * KQB and MoveValueLocationByMouse then rewrite size and location in screen coordinates.
 * TargetChangedByMouse and ResizedByMouse handlers can request cancelled rendering through a ref
 * flag.
 */
using System;
using A;
using Arction.LightningChartUltimate.Views.View3D;
using System.ComponentModel;

namespace Arction.LightningChartUltimate.Annotations
{
	/// <summary>
	/// Annotation base class for 3D views.
	/// </summary>
	[Serializable, TypeConverter(typeof(Arction.LightningChartUltimate.TypeConverters.GeneralTypeConverter))]
	[Description("Annotation base class for 3D views.")]
	public class Annotation3DBase : AnnotationBase
	{
		#region Enums
		/// <summary>
		/// Delegate for event TargetChangedByMouse.
		/// </summary>
		[Description("Delegate for event TargetChangedByMouse.")]
		public delegate void TargetChangedByMouseHandler
		(
			Annotation3DBase sender,
			double xValue, double yValue, double zValue,
			ref bool cancelRendering
		);

		/// <summary>
		/// Delegate for event ResizedByMouse.
		/// </summary>
		[Description("Delegate for event ResizedByMouse.")]
		public delegate void ResizedByMouseHandler
		(
			Annotation3DBase sender,
			SizeFloat oldSize, SizeFloat newSize,	// in screen coords
			double angleValueMin, double angleValueMax,	// in axis values (rad) -- only for Pie
			double radiusValueMin, double radiusValueMax, // in axis values -- only for Pie
			ref bool cancelRendering
		);
		#endregion

		#region Fields
		#region Render cache
		/// <summary>
		/// Not serialized, so after deserialization it holds the default zero until rendering sets
		/// it again.
		/// </summary>
		[NonSerialized]
		internal float GE;
		#endregion Render cache

		/// <summary>
		/// Starts at one; the property setter changes it without raising ChildPropertyChanged.
		/// </summary>
		internal float m_fWheelChangeStep = 1;
		/// <summary>
		/// Non-serialized fields are not restored by binary deserialization and their initializers
		/// do not run then, so IE and JE can be null, which is why the mouse handlers recreate them
		/// on demand.
		/// </summary>
		[NonSerialized]
		internal PointDoubleXYZ IE = new PointDoubleXYZ(null, 0, 0, 0);
		[NonSerialized]
		internal PointDoubleXYZ JE = new PointDoubleXYZ(null, 0, 0, 0);

		// attributes
		internal PointDoubleXYZ m_pnTargetAxisValues;
		internal TargetCrossHair m_eTargetCrosshair;
		internal LineStyle m_lineStyleTargetCrosshair;
		internal Annotation3DSizing m_sizing;

		// events
		[NonSerialized]
		private TargetChangedByMouseHandler m_targetChangedByMouse;
		[NonSerialized]
		private ResizedByMouseHandler m_resizedByMouse;
		#endregion Fields
		#region Construction
		/// <summary>
		/// Both constructors finish in Construct, so defaults are set the same way with or without
		/// a view.
		/// </summary>
		internal Annotation3DBase() : base()
		{
			Construct();
		}
		internal Annotation3DBase(View3DBase A) : base(A)
		{
			Construct();
		}
		
		#region Construct
		// common part for internal constructors
		protected override void Construct()
		{
			// The base part runs first so that JC and inherited state exist before this class
			// marks JC and creates its own sub-objects.
			base.Construct();

			if (JC != null) JC[0] = true;

			InitializeTargetAxisValues();
			InitializeTargetCrosshairLineStyle();
		}
		#endregion Construct
		#region Construct attributes
		private void InitializeTargetAxisValues()
		{
			// A zero point owned by this annotation, so changes to it are reported here.
			m_pnTargetAxisValues = new PointDoubleXYZ(this, 0, 0, 0);
		}
		private void InitializeTargetCrosshairLineStyle()
		{
			m_lineStyleTargetCrosshair = new LineStyle(this);
		}
		#endregion Construct attributes
		#endregion Construction
		#region Properties
		#region TargetAxisValues Property [XYZ]
		/// <summary>
		/// Target as axis values.
		/// </summary>
		[Description("Target as axis values.")]
		public PointDoubleXYZ TargetAxisValues
		{
			get	{ return m_pnTargetAxisValues; }
			set { SetTargetAxisValues(value); ChildPropertyChanged(this, this); }
		}
		/// <summary>
		/// Assigning null never leaves the field empty: a new zero point is created instead. A
		/// non-null point is made a child of this annotation.
		/// </summary>
		private void SetTargetAxisValues(PointDoubleXYZ A)
		{
			m_pnTargetAxisValues = A;

			// check for null parameters
			if (m_pnTargetAxisValues != null)
			{
				m_pnTargetAxisValues.SetSubNodeOwners(this);
			}
			else
			{
				InitializeTargetAxisValues();
			}
		}
		#endregion TargetAxisValues Property
		#region ShowTargetCrosshair Property [enum TargetCrossHair]
		/// <summary>
		/// Show target location crosshair.
		/// </summary>
		[DefaultValue(TargetCrossHair.Auto), Description("Show target location crosshair.")]
		public TargetCrossHair ShowTargetCrosshair
		{
			get	{ return m_eTargetCrosshair; }
			set
			{
				m_eTargetCrosshair = value;
				ChildPropertyChanged(this, this);
			}
		}
		#endregion ShowTargetCrosshair Property
		#region TargetCrosshairLineStyle Property [LineStyle]
		/// <summary>
		/// Show target location crosshair.
		/// </summary>
		[Description("Show target location crosshair.")]
		public LineStyle TargetCrosshairLineStyle
		{
			get	{ return m_lineStyleTargetCrosshair; }
			set
			{
				SetTargetCrosshairLineStyle(value);
				ChildPropertyChanged(this, this);
			}
		}
		/// <summary>
		/// Same rule as the target setter: null becomes a new default LineStyle, otherwise the
		/// given style is reparented to this annotation.
		/// </summary>
		private void SetTargetCrosshairLineStyle(LineStyle A)
		{
			m_lineStyleTargetCrosshair = A;

			// check for null parameters
			if (m_lineStyleTargetCrosshair != null)
			{
				m_lineStyleTargetCrosshair.SetSubNodeOwners(this);
			}
			else
			{
				InitializeTargetCrosshairLineStyle();
			}
		}
		#endregion TargetCrosshairLineStyle Property
		#region Sizing Property [enum Annotation3DSizing]
		/// <summary>
		/// Annotation sizing type
		/// </summary>
		[DefaultValue(Annotation3DSizing.Automatic), Description("Annotation sizing type")]
		public Annotation3DSizing Sizing
		{
			get	{ return m_sizing; }
			set
			{
				m_sizing = value;
				ChildPropertyChanged(this, this);
			}
		}
		#endregion Sizing Property
		#region WheelChangeStep Property
		/// <summary>
		/// Wheel change step.
		/// </summary>
		[Description("Wheel change step.")]
		public float WheelChangeStep
		{
			get	{ return m_fWheelChangeStep; }
			set { m_fWheelChangeStep = value; }
		}
		#endregion WheelChangeStep Property
		#endregion Properties
		#region Events
		#region TargetChangedByMouseHandler
		/// <summary>
		/// Target has changed.
		/// </summary>
		[Description("Target has changed.")]
		public event TargetChangedByMouseHandler TargetChangedByMouse
		{
			// Lock-free subscribe: it builds the combined delegate and swaps it in only if the
			// field still holds the value read, retrying when another thread changed it in
			// between.
			add
			{
				TargetChangedByMouseHandler previous;
				TargetChangedByMouseHandler current = m_targetChangedByMouse;
				do
				{
					previous = current;
					TargetChangedByMouseHandler updated = (TargetChangedByMouseHandler)Delegate.Combine(previous, value);
					current = System.Threading.Interlocked.CompareExchange(ref m_targetChangedByMouse, updated, previous);
				}
				while ((object)current != (object)previous);
			}
			// Same compare-and-swap retry loop as add, with Delegate.Remove building the new list.
			remove
			{
				TargetChangedByMouseHandler previous;
				TargetChangedByMouseHandler current = m_targetChangedByMouse;
				do
				{
					previous = current;
					TargetChangedByMouseHandler updated =
						(TargetChangedByMouseHandler)Delegate.Remove(previous, value);
					current = System.Threading.Interlocked.CompareExchange(ref m_targetChangedByMouse, updated, previous);
				}
				while ((object)current != (object)previous);
			}
		}
		#endregion TargetChangedByMouseHandler
		#region ResizedByMouseHandler
		/// <summary>
		/// Annotation has been resized by mouse.
		/// </summary>
		[Description("Annotation has been resized by mouse.")]
		public event ResizedByMouseHandler ResizedByMouse
		{
			// Same lock-free pattern as TargetChangedByMouse.
			add
			{
				ResizedByMouseHandler previous;
				ResizedByMouseHandler current = m_resizedByMouse;
				do
				{
					previous = current;
					ResizedByMouseHandler updated = (ResizedByMouseHandler)Delegate.Combine(previous, value);
					current = System.Threading.Interlocked.CompareExchange(ref m_resizedByMouse, updated, previous);
				}
				while ((object)current != (object)previous);
			}
			remove
			{
				ResizedByMouseHandler previous;
				ResizedByMouseHandler current = m_resizedByMouse;
				do
				{
					previous = current;
					ResizedByMouseHandler updated =
						(ResizedByMouseHandler)Delegate.Remove(previous, value);
					current = System.Threading.Interlocked.CompareExchange(ref m_resizedByMouse, updated, previous);
				}
				while ((object)current != (object)previous);
			}
		}
		#endregion ResizedByMouseHandler
		#endregion Events
		#region Methods
		#region Public
		/// <summary>
		/// Adjusts target location in Z.
		/// </summary>
		/// <param name="change">The positive amount or negative amount to adjust the target's Z.</param>
		public void AdjustSelectedAnnotationTargetZ(int change)
		{
			// Goes through the same handler as a real wheel scroll, so a programmatic change
			// behaves like one.
			HandleMouseWheelStateChanged(change, MouseEventType.WheelScrolled);
		}
		#endregion Public
		#region Virtual
		#region ApplyWheelChangeOnTarget [virtual]
		/// <summary>
		/// Wheel change must be applied to target.
		/// </summary>
		protected virtual void ApplyWheelChangeOnTarget()
		{
		}
		#endregion ApplyWheelChangeOnTarget
		#region RenderTargetCrosshair [virtual, internal]
		/// <summary>
		/// Does nothing at this level; subclasses that draw a crosshair override it.
		/// </summary>
		internal virtual void LQB()
		{
		}
		#endregion RenderTargetCrosshair
		#endregion Virtual
		#region Internal
		#region RenderNonParallel [internal]
		/// <summary>
		/// Nothing is drawn without a view in FB. After the body is drawn through the overload, the
		/// crosshair is drawn only when it is not Off and the target is given in axis values.
		/// </summary>
		internal void CRB()
		{
			if (FB == null) return;
			CRB(-1, -1, 0);

			// target crosshair in non-parallel
			if (m_eTargetCrosshair != TargetCrossHair.Off)
			{
				if (m_targetCoordSystem == AnnotationTargetCoordinates.AxisValues) LQB();
			}
		}
		#endregion RenderNonParallel
		#endregion Internal
		#region Abstract
		#region GetText [abstract, internal]
		/// <summary>
		/// Returns a zero point here.
		/// </summary>
		internal override PointFloat FQB(double xValue, double yValue)
		{
			return new PointFloat();
		}
		#endregion GetText
		#region GetLocation [abstract, internal]
		internal override PointFloat EQB(double xOffsetNormalized, double yOffsetNormalized)
		{
			return new PointFloat();
		}
		#endregion GetLocation
		#region GetSize [abstract, internal]
		/// <summary>
		/// Returns 0×0 when B is null or when the sizing mode is neither ScreenCoordinates nor
		/// Automatic; the two scale arguments are not read.
		/// </summary>
		internal override SizeFloat GQB(double rudScaleXAxisMin, double rudScaleXAxisMax)
		{
			SizeFloat size = new SizeFloat(0, 0);

			if (B == null) return size; // can not render

			// ScreenCoordinates uses the stored width and height as they are.
			if (m_sizing == Annotation3DSizing.ScreenCoordinates)
			{
				size.Width = m_sizeScreenCoords.m_fWidth;
				size.Height = m_sizeScreenCoords.m_fHeight;
			}
			else if (m_sizing == Annotation3DSizing.Automatic)
			{
				// measure with D2D to have D2D resolution
				if (m_textStyle.m_bVisible && m_rectTextMeasured.IsEmpty && B.m_rd != null)
					m_rectTextMeasured = B.m_rd.HI(m_strText, m_textStyle.m_font);

				// collect to total sizes
				size.Width = m_rectTextMeasured.Width + 2 * m_iAutoSizePadding;
				// Totals add padding on both sides: text 50×12 with padding 4 gives 58×20. The
				// measured rectangle is reused while it is non-empty.
				size.Height = m_rectTextMeasured.Height + 2 * m_iAutoSizePadding;

				// shadow
				if (m_textStyle.m_shadow.m_style == TextShadowStyle.DropShadow)
				{
					// A drop shadow grows the box by its offset: 58×20 with offset (3, 3) gives
					// 61×23; a high-contrast shadow always adds 2 in each direction.
					size.Width += m_textStyle.m_shadow.m_offset.m_iX;
					size.Height += m_textStyle.m_shadow.m_offset.m_iY;
				}
				else if (m_textStyle.m_shadow.m_style == TextShadowStyle.HighContrast)
				{
					size.Width += 2;
					size.Height += 2;
				}
			}
			return size;
		}
		/// <summary>
		/// Builds the same totals as GQB, but measures through B.ER.WB, does not test text
		/// visibility and has no B null check before reading B.m_rd.
		/// </summary>
		internal override SizeFloat HQB()
		{
			SizeFloat size = new SizeFloat(0, 0);

			if (m_sizing == Annotation3DSizing.ScreenCoordinates)
			{
				size.Width = m_sizeScreenCoords.m_fWidth;
				size.Height = m_sizeScreenCoords.m_fHeight;
			}
			else if (m_sizing == Annotation3DSizing.Automatic)
			{
				// measure with D2D to have D2D resolution
				if (m_rectTextMeasured.IsEmpty && B.m_rd != null)
					m_rectTextMeasured = B.ER.WB(m_strText, m_textStyle.m_font);

				// collect to total sizes
				size.Width = m_rectTextMeasured.Width + 2 * m_iAutoSizePadding;
				size.Height = m_rectTextMeasured.Height + 2 * m_iAutoSizePadding;

				// shadow
				if (m_textStyle.m_shadow.m_style == TextShadowStyle.DropShadow)
				{
					size.Width += m_textStyle.m_shadow.m_offset.m_iX;
					size.Height += m_textStyle.m_shadow.m_offset.m_iY;
				}
				else if (m_textStyle.m_shadow.m_style == TextShadowStyle.HighContrast)
				{
					size.Width += 2;
					size.Height += 2;
				}
			}

			return size;
		}
		#endregion GetSize
		#region InvokeTargetChangedEvent [internal, abstract]
		/// <summary>
		/// Handlers get the current target XYZ and share the cancel flag by reference, so any of
		/// them can set it for the caller.
		/// </summary>
		internal override void JQB(ref bool A)
		{
			// invoke
			if (m_targetChangedByMouse != null) m_targetChangedByMouse(this,
						this.m_pnTargetAxisValues.m_dX, this.m_pnTargetAxisValues.m_dY, this.m_pnTargetAxisValues.m_dZ,
						ref A);
		}
		#endregion InvokeTargetChangedEvent
		#region InvokeResizedEvent [internal, abstract]
		/// <summary>
		/// Empty here: this class raises ResizedByMouse from KQB instead.
		/// </summary>
		internal override void IQB(ref bool A)
		{
		}
		#endregion InvokeResizedEvent
		#region RenderResize [internal, abstract]
		// annotation has been resized in screen coordinates (pixel coordinates on chart' screen bitmap)
		internal override void KQB(PointFloat mousePosition, PointFloat[] originalSegmentLocations, SizeFloat originalSize, 
			PointFloat originalAntiNiBLocation, PointFloat antiNiBLocation, float bottomDelta, float leftDelta, 
			float topDelta, float rightDelta)
		{
			// Stay zero in this class; they are passed to ResizedByMouse only to fill its
			// signature.
			var angleValueMin = 0d;
			var angleValueMax = 0d; 
			var radiusValueMin = 0d;
			var radiusValueMax = 0d;

			float finalWidth = originalSize.Width + rightDelta + leftDelta;
			float finalHeight = originalSize.Height + bottomDelta + topDelta;
			// A negative result becomes 10: width 100 with leftDelta 20 and rightDelta −150 gives
			// −30, so 10 is used.
			if (finalWidth < 0) finalWidth = 10;
			if (finalHeight < 0) finalHeight = 10;

			// Any resize switches to fixed screen-coordinate sizing, so the branch below always
			// runs.
			m_sizing = Annotation3DSizing.ScreenCoordinates;

			// if is switched to (or was already as) SizeScreenCoords
			if (m_sizing == Annotation3DSizing.ScreenCoordinates)
			{
				m_sizeScreenCoords.m_fWidth = finalWidth;
				m_sizeScreenCoords.m_fHeight = finalHeight;

				// composes new anchor so that the anti-nib will not move
				var anchorScreenCoords = new SharpDX.Vector2
					((m_pnAnchor.m_fX * leftDelta) - ((1 - m_pnAnchor.m_fX) * rightDelta),
					 (m_pnAnchor.m_fY * topDelta) - ((1 - m_pnAnchor.m_fY) * bottomDelta));

				// rotate to final angle
				var rotMatrix = SharpDX.Matrix.RotationZ(-(float)((Math.PI * m_dAngle) / 180.0));
				// The offset just built is anchorX·leftDelta − (1 − anchorX)·rightDelta, and
				// likewise in Y; anchor 0.5 with left 20 and right 10 gives 5. Rotating it by
				// minus the annotation angle in degrees makes it follow the rotated box, and
				// adding it to the anti-nib location keeps the anti-nib still on screen.
				anchorScreenCoords = SharpDX.Vector2.TransformCoordinate
					(anchorScreenCoords, rotMatrix);

				// if Annotation is annotation 3D
				if (this is Annotation3D)
				{
					(this as Annotation3D).m_locationCoordSystem = CoordinateSystem.ScreenCoordinates;
				}
				// if Annotation is annotation 3DPie
				else if (this is Annotation3DPie)
				{
					(this as Annotation3DPie).m_locationCoordSystem = CoordinateSystem3DPie.ScreenCoordinates;
				}

				// move location so that anti-nib will be in the same 2D location
				m_pnLocationScreenCoords.m_fX = antiNiBLocation.X + anchorScreenCoords.X;
				m_pnLocationScreenCoords.m_fY = antiNiBLocation.Y + anchorScreenCoords.Y;
			}

			// Flags sent with the change notification; 0x8000 is set only when a handler sets
			// cancelRendering.
			uint vc = 0;
			var cancelRendering = false;

			// invoke
			if (m_resizedByMouse != null) m_resizedByMouse(this,
						originalSize, new SizeFloat(finalWidth, finalHeight),
						angleValueMin, angleValueMax,
						radiusValueMin, radiusValueMax,
						ref cancelRendering);

			if (cancelRendering) { vc |= 0x8000u; }

			ChildPropertyChanged(this, this, vc);
			return;
		}
		#endregion RenderResize
		#region HandleMouseOverResizeNib [internal]
		// handle setting AxisCoords or SizeScreenCoords to mouseOnResizeNib
		protected override void HandleMouseOverResizeNib()
		{
			base.HandleMouseOverResizeNib();

			// Recreated here because deserialization can leave it null.
			if (IE == null) IE = new PointDoubleXYZ(this, 0, 0, 0);

			switch(m_sizing)
			{
				case Annotation3DSizing.Automatic:
					// Freezes the current automatic size into screen-coordinate width and height
					// and switches the mode, so a resize starts from the size the box has now.
					SizeFloat size = GQB(-1, -1);
					m_sizeScreenCoords.m_fWidth = size.Width;
					m_sizeScreenCoords.m_fHeight = size.Height;
					m_sizing = Annotation3DSizing.ScreenCoordinates;
					break;
				default:
					break;
			}
		}
		#endregion HandleMouseOverResizeNib
		#region HandleMouseOverTargetNib [internal]
		// handle setting TargetAxisValues to mouseOnResizeNib
		override protected void HandleMouseOverTargetNib()
		{
			base.HandleMouseOverTargetNib();
			// Keeps a copy of the target as it was when the nib was hovered, apart from later
			// edits to m_pnTargetAxisValues.
			if (JE == null) JE = new PointDoubleXYZ(this, 0, 0, 0);
			JE.m_dX = m_pnTargetAxisValues.m_dX;
			JE.m_dY = m_pnTargetAxisValues.m_dY;
			JE.m_dZ = m_pnTargetAxisValues.m_dZ;
		}
		#endregion HandleMouseOverTargetNib
		#region MoveValueLocationByMouse [internal]
		// moves the location of value as recorded before when mouse down event
		// over location nib was detected
		override protected void MoveValueLocationByMouse(float fMouseX, float fMouseY, PointFloat pnRenderLocationCoordOnMouseDown)
		{
			// convert to ScreenCoordinates if was not the type
			// if Annotation is annotation 3D
			if (this is Annotation3D)
			{
				(this as Annotation3D).m_locationCoordSystem = CoordinateSystem.ScreenCoordinates;
			}
				// if Annotation is annotation 3DPie
			else if (this is Annotation3DPie)
			{
				(this as Annotation3DPie).m_locationCoordSystem = CoordinateSystem3DPie.ScreenCoordinates;
			}

			// get movement amount
			double rZoom = 1d;
			// Displacement is the mouse position minus VC, added to the location held on
			// mouse-down; rZoom of one leaves it unscaled. The location system is switched to
			// screen coordinates first so the new values are read that way.
			float fXDiff = (float)((fMouseX - VC.X) / rZoom);
			float fYDiff = (float)((fMouseY - VC.Y) / rZoom);

			// add movement amount to new location
			m_pnLocationScreenCoords.m_fX = pnRenderLocationCoordOnMouseDown.X + fXDiff;
			m_pnLocationScreenCoords.m_fY = pnRenderLocationCoordOnMouseDown.Y + fYDiff;
		}
		#endregion MoveValueLocationByMouse
		#region SetSubNodeOwners
		/// <summary>
		/// Reparents each child and ORs their results, so the return is true when any child, or FB
		/// below, changed.
		/// </summary>
		override public bool SetSubNodeOwners(IChartNode ownerNode)
		{
			bool isChildChange = base.SetSubNodeOwners(ownerNode);

			if (m_pnTargetAxisValues != null) isChildChange |= m_pnTargetAxisValues.SetSubNodeOwners(this);
			if (m_lineStyleTargetCrosshair != null) isChildChange |= m_lineStyleTargetCrosshair.SetSubNodeOwners(this);
			if (m_pnLocationScreenCoords != null) isChildChange |= m_pnLocationScreenCoords.SetSubNodeOwners(this);

			// one other parent level
			if (FB == null)
			{
				// FB is filled only when empty, from an owner that is a View3DBase; a different
				// owner type leaves it null yet still counts as a change.
				FB = ownerNode as View3DBase;
				isChildChange = true;
			}

			// ChangeWatchValid
			if (isChildChange)
			{
				// On any change, JC[0] is set when JC exists; otherwise JC is created as a
				// two-element array of false.
				if (JC != null) JC[0] = true;
				else JC = new bool[2];
			}

			return isChildChange;
		}
		#endregion SetSubNodeOwners
		#endregion Abstract
		#endregion Methods
	}
}
