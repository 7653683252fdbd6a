/*
 * Base class for annotations in 3D views: it adds a target point in axis values, a target
 * crosshair line style, a sizing mode and mouse-driven resize and target-change events on top of
 * AnnotationBase. Construction and REFRESH_PROPERTIES attach the owned point and line style to
 * this annotation and raise the first rendering flag. Rendering first syncs the screen location
 * and then, when the crosshair is enabled and the target is in axis values, asks the subclass for
 * crosshair geometry through UpdateTargetLocation3D. Mouse resizing switches the annotation to
 * fixed screen-coordinate size and location before raising ResizedByMouse.
 */
using Arction.WinForms.Charting;
using Arction.WinForms.Charting.Annotations;
using Arction.WinForms.Charting.Views.View3D;
using SharpDX;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using Arction.RenderingDefinitions;

namespace Arction.WinForms.Charting.Annotations
{
	/// <summary>
	/// Annotation base class for 3D views.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(Arction.WinForms.Charting.TypeConverters.GeneralTypeConverter))]
	[Description("Annotation base class for 3D views.")]
	public partial class Annotation3DBase : AnnotationBase
	{
		/// <summary>
		/// Signed wheel step (±WheelChangeStep) set by a subclass wheel handler just before
		/// ApplyWheelChangeOnTarget reads it.
		/// </summary>
		[NonSerialized]
		internal float	fRelativeWheelCoordChangeFinal;


		/// <summary>
		/// Target point in axis values; construction, the setter and its null fallback keep it
		/// non-null.
		/// </summary>
		internal PointDoubleXYZ m_pnTargetAxisValues;
		/// <summary>
		/// Magnitude of one wheel notch; only its sign-independent size is used, because the wheel
		/// handler keeps only the sign of the change.
		/// </summary>
		internal float m_fWheelChangeStep						= 1f;
		internal TargetCrossHair m_eTargetCrosshair				= TargetCrossHair.Auto;
		/// <summary>
		/// Created in INIT before any subclass constructor body runs, so subclasses may set its
		/// colour directly.
		/// </summary>
		internal LineStyle m_lineStyleTargetCrosshair			= null;
		internal Annotation3DSizing m_sizing					= Annotation3DSizing.Automatic;

		/// <summary>
		/// Runtime-only mouse-drag points; created lazily by the nib handlers if a Dispose has
		/// nulled them.
		/// </summary>
		[NonSerialized]
		internal PointDoubleXYZ m_pnMouseStartTarget			= new PointDoubleXYZ(null, 0.0, 0.0, 0.0);
		[NonSerialized]
		internal PointDoubleXYZ m_pnMouseCurrentTarget			= new PointDoubleXYZ(null, 0.0, 0.0, 0.0);
		/// <summary>
		/// Crosshair line geometry built by a subclass; disposed and replaced on each rebuild.
		/// </summary>
		[NonSerialized]
		internal object m_targetLocationDrawData				= null;

		#region Annotation3DBase events

		/// <summary>
		/// The delegate to use for handlers that receive the ResizedByMouse event.
		/// </summary>
		[Description("The delegate to use for handlers that receive the ResizedByMouse event.")]
		public delegate void ResizedByMouseEventHandler(object sender, AnnotationResizedByMouse3DBaseEventArgs e);
		/// <summary>
		/// The delegate to use for handlers that receive the TargetChangedByMouse event.
		/// </summary>
		[Description("The delegate to use for handlers that receive the TargetChangedByMouse event.")]
		public delegate void TargetChangedByMouseEventHandler(object sender, TargetChangedByMouse3DEventArgs e);

		/// <summary>
		/// Handler fields back the custom event accessors below and are not serialized with the
		/// annotation.
		/// </summary>
		[NonSerialized]
		ResizedByMouseEventHandler	m_evtResizedByMouse;
		[NonSerialized]
		TargetChangedByMouseEventHandler	m_evtTargetChangedByMouse;

		/// <summary>
		/// Annotation has been resized by mouse.
		/// </summary>
		[Description("Annotation has been resized by mouse.")]
		public event ResizedByMouseEventHandler	ResizedByMouse
		{
			add
			{
				ResizedByMouseEventHandler				tmp = m_evtResizedByMouse;
				ResizedByMouseEventHandler				cmp;
				// Lock-free update: read the field, build the combined delegate, and swap it in
				// only if the field still holds what was read; otherwise retry with the newer
				// value so a concurrent subscriber is not lost.
				do
				{
					cmp = tmp;
					ResizedByMouseEventHandler combined = (ResizedByMouseEventHandler)Delegate.Combine(cmp, value);
					tmp = Interlocked.CompareExchange(ref m_evtResizedByMouse, combined, cmp);
				}
				while (!object.ReferenceEquals(tmp, cmp));
			}
			remove
			{
				ResizedByMouseEventHandler				tmp = m_evtResizedByMouse;
				ResizedByMouseEventHandler				cmp;
				// Same compare-exchange retry as add, using Delegate.Remove instead of Combine.
				do
				{
					cmp = tmp;
					ResizedByMouseEventHandler combined = (ResizedByMouseEventHandler)Delegate.Remove(cmp, value);
					tmp = Interlocked.CompareExchange(ref m_evtResizedByMouse, combined, cmp);
				}
				while (!object.ReferenceEquals(tmp, cmp));
			}
		}

		/// <summary>
		/// Target has been changed by mouse.
		/// </summary>
		[Description("Target has been changed by mouse.")]
		public event TargetChangedByMouseEventHandler	TargetChangedByMouse
		{
			add
			{
				TargetChangedByMouseEventHandler				tmp = m_evtTargetChangedByMouse;
				TargetChangedByMouseEventHandler				cmp;
				// Same lock-free compare-exchange loop as ResizedByMouse.
				do
				{
					cmp = tmp;
					TargetChangedByMouseEventHandler combined = (TargetChangedByMouseEventHandler)Delegate.Combine(cmp, value);
					tmp = Interlocked.CompareExchange(ref m_evtTargetChangedByMouse, combined, cmp);
				}
				while (!object.ReferenceEquals(tmp, cmp));
			}
			remove
			{
				TargetChangedByMouseEventHandler				tmp = m_evtTargetChangedByMouse;
				TargetChangedByMouseEventHandler				cmp;
				// Removal retries until no other thread changed the handler between read and swap.
				do
				{
					cmp = tmp;
					TargetChangedByMouseEventHandler combined = (TargetChangedByMouseEventHandler)Delegate.Remove(cmp, value);
					tmp = Interlocked.CompareExchange(ref m_evtTargetChangedByMouse, combined, cmp);
				}
				while (!object.ReferenceEquals(tmp, cmp));
			}
		}

		#endregion

		internal Annotation3DBase()
		{
			this.INIT();
		}

		internal Annotation3DBase(View3DBase owner)
			: base(owner)
		{
			this.INIT();
		}

		/// <summary>
		/// Shared by both constructors: requests a render if the flag array exists, then creates a
		/// zero target point and a fresh crosshair line style.
		/// </summary>
		void INIT()
		{
			if (bRenderingRequiredData != null)
				this.bRenderingRequiredData[0] = true;

			this.INIT_TargetAxisValues();
			this.INIT_TargetCrosshairLineStyle();
		}

		#region IDisposable Support
		/// <summary>
		/// Owned objects are disposed only when disposing is true, but the fields are nulled in
		/// both cases so later code sees them as gone.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (m_pnTargetAxisValues != null)
					m_pnTargetAxisValues.Dispose();
				if (m_pnMouseStartTarget != null)
					m_pnMouseStartTarget.Dispose();
				if (m_pnMouseCurrentTarget != null)
					m_pnMouseCurrentTarget.Dispose();
				if (m_lineStyleTargetCrosshair != null)
					m_lineStyleTargetCrosshair.Dispose();
			}

			m_pnTargetAxisValues						= null;
			m_pnMouseStartTarget						= null;
			m_pnMouseCurrentTarget							= null;
			m_lineStyleTargetCrosshair						= null;

			base.Dispose(disposing);
		}
		#endregion

		void INIT_TargetAxisValues()
		{
			m_pnTargetAxisValues = new PointDoubleXYZ(this, 0, 0, 0);
		}

		/// <summary>
		/// Disposes any existing style first so re-initialising does not leak the old one.
		/// </summary>
		void INIT_TargetCrosshairLineStyle()
		{
			if (m_lineStyleTargetCrosshair != null)
				m_lineStyleTargetCrosshair.Dispose();

			m_lineStyleTargetCrosshair = new LineStyle(this);
		}

		/// <summary>Adjust own position by mouse wheel change via Z coordinate (depth).</summary>
		public void AdjustSelectedAnnotationTargetZ(int change)
		{
			this.HandleMouseWheelStateChanged(change, MouseEventType.WheelScrolled);
		}

		/// <summary>
		/// Disposes the old point only when a different instance replaces it, so assigning the same
		/// object keeps it alive; null falls back to a fresh (0,0,0) point, so the field never
		/// stays null.
		/// </summary>
		void SET_TargetAxisValues(PointDoubleXYZ value)
		{
			if (m_pnTargetAxisValues != null)
			{
				if (m_pnTargetAxisValues != value)
					m_pnTargetAxisValues.Dispose();
			}

			m_pnTargetAxisValues = value;

			if (m_pnTargetAxisValues != null)
				m_pnTargetAxisValues.YEC(this);
			else
				INIT_TargetAxisValues();
		}

		/// <summary>
		/// Same ownership rule as SET_TargetAxisValues: a different old style is disposed, the new
		/// one is attached with YEC, and null is replaced with a default style.
		/// </summary>
		void SET_TargetCrosshairLineStyle(LineStyle value)
		{
			if (m_lineStyleTargetCrosshair != null)
			{
				if (m_lineStyleTargetCrosshair != value)
					m_lineStyleTargetCrosshair.Dispose();
			}

			m_lineStyleTargetCrosshair = value;

			if (m_lineStyleTargetCrosshair != null)
				m_lineStyleTargetCrosshair.YEC(this);
			else
				INIT_TargetCrosshairLineStyle();
		}

		/// <summary>Target as axis values.</summary>
		[Description("Target as axis values.")]
		public PointDoubleXYZ TargetAxisValues { get { return this.m_pnTargetAxisValues; } set { this.SET_TargetAxisValues(value); this.OnPropertyChanged(this, this, 0, ""); } }

		/// <summary>Show target location crosshair.</summary>
		[Description("Show target location crosshair.")]
		[DefaultValue(TargetCrossHair.Auto)]
		public TargetCrossHair ShowTargetCrosshair { get { return this.m_eTargetCrosshair; } set { this.m_eTargetCrosshair = value; this.OnPropertyChanged(this, this, 0, ""); } }

		/// <summary>Define target crosshair line style.</summary>
		[Description("Define target crosshair line style.")]
		public LineStyle TargetCrosshairLineStyle { get { return this.m_lineStyleTargetCrosshair; } set { this.SET_TargetCrosshairLineStyle(value); this.OnPropertyChanged(this, this, 0, ""); } }

		/// <summary>Annotation sizing type.</summary>
		[DefaultValue(Annotation3DSizing.Automatic)]
		[Description("Annotation sizing type.")]
		public Annotation3DSizing Sizing { get { return this.m_sizing; } set { this.m_sizing = value; this.OnPropertyChanged(this, this, 0, ""); } }

		/// <summary>Wheel change step.</summary>
		[Description("Wheel change step.")]
		public float WheelChangeStep { get { return this.m_fWheelChangeStep; } set { this.m_fWheelChangeStep = value; } }

		/// <summary>
		/// Empty hook; subclasses move the target using fRelativeWheelCoordChangeFinal.
		/// </summary>
		protected virtual void ApplyWheelChangeOnTarget()
		{
		}

		/// <summary>
		/// Skips all work while IT is unset; after the location sync, crosshair geometry is rebuilt
		/// only when the crosshair is not Off and the target is given in axis values.
		/// </summary>
		internal void RenderData_HandleLocationAndTargetUpdate()
		{
			if (this.IT == null)
			{
				return;
			}

			// Sync screen coordinates.
			this.RenderData_HandleLocationUpdate(-1.0, -1.0, 0);

			if (m_eTargetCrosshair != TargetCrossHair.Off && m_targetCoordSystem == AnnotationTargetCoordinates.AxisValues)
			{
				UpdateTargetLocation3D();
			}
		}

		/// <summary>
		/// Empty here; a subclass builds m_targetLocationDrawData.
		/// </summary>
		internal virtual void UpdateTargetLocation3D()
		{
		}

		/// <summary>
		/// The base returns (0,0) for both target and location; subclasses supply projections.
		/// </summary>
		internal override PointFloat GetTargetScreenLocation(double dSeriesIndex, double fBarIndex)
        {
            return new PointFloat();
        }

        internal override PointFloat GetLocationScreenCoords(double dSeriesIndex, double fBarIndex)
        {
            return new PointFloat();
        }

		/// <summary>
		/// Automatic size is the cached measured text plus padding on each side, plus shadow space.
		/// Example: text 40×12 with padding 4 gives 48×20; a drop shadow offset (2,3) makes it
		/// 50×23, while HighContrast adds 2 to each side instead.
		/// </summary>
		internal override SizeFloat GetSizeScreenCoords(double dSeriesIndex, double fBarIndex)
		{
			SizeFloat size;

			size.Width = 0;
			size.Height = 0;

			if (this.O == null)
				return size;

			if (this.m_sizing == Annotation3DSizing.ScreenCoordinates)
			{
				size.Width = this.m_sizeScreenCoords.m_fWidth;
				size.Height = this.m_sizeScreenCoords.m_fHeight;
			}
			else if (this.m_sizing == Annotation3DSizing.Automatic)
			{
				// Text is measured once and cached in m_rectTextMeasured; it is measured only
				// while visible, still unmeasured and O.m_rd exists, so an empty rectangle may
				// remain and yield just padding.
				if (this.m_textStyle.m_bVisible && this.m_rectTextMeasured.IsEmpty && this.O.m_rd != null)
					this.m_rectTextMeasured = (System.Drawing.RectangleF)this.O.MeasureString.Invoke(this.m_strText, this.m_textStyle.m_font);

				if (this.m_style == AnnotationStyle.Triangle || this.m_style == AnnotationStyle.TriangleArrow)
				{
					ADJUST(this.m_rectTextMeasured, ref size);
				}
				else
				{
					size.Width = this.m_rectTextMeasured.Width + 2 * this.m_iAutoSizePadding;
					size.Height = this.m_rectTextMeasured.Height + 2 * this.m_iAutoSizePadding;
				}

				if (this.m_textStyle.m_shadow.m_style == TextShadowStyle.DropShadow)
				{
					size.Width += this.m_textStyle.m_shadow.m_offset.m_iX;
					size.Height += this.m_textStyle.m_shadow.m_offset.m_iY;
				}
				else if (this.m_textStyle.m_shadow.m_style == TextShadowStyle.HighContrast)
				{
					size.Width += 2f;
					size.Height += 2f;
				}
			}

			return size;
		}

		/// <summary>
		/// Parameterless variant of the size calculation with the same padding and shadow
		/// arithmetic, but without the visibility and O null checks.
		/// </summary>
		internal override SizeFloat GetSizeScreenCoords()
		{
			SizeFloat size;

			size.Width = 0;
			size.Height = 0;

			if (this.m_sizing == Annotation3DSizing.ScreenCoordinates)
			{
				size.Width = this.m_sizeScreenCoords.m_fWidth;
				size.Height = this.m_sizeScreenCoords.m_fHeight;
			}
			else if (this.m_sizing == Annotation3DSizing.Automatic)
			{
				// Text is measured regardless of its visibility.
				if (this.m_rectTextMeasured.IsEmpty && this.O.m_rd != null)
					this.m_rectTextMeasured = (System.Drawing.RectangleF)this.O.MeasureString.Invoke(this.m_strText, this.m_textStyle.m_font);

				if (this.m_style == AnnotationStyle.Triangle || this.m_style == AnnotationStyle.TriangleArrow)
				{
					ADJUST(this.m_rectTextMeasured, ref size);
				}
				else
				{
					size.Width = this.m_rectTextMeasured.Width + 2 * this.m_iAutoSizePadding;
					size.Height = this.m_rectTextMeasured.Height + 2 * this.m_iAutoSizePadding;
				}

				TextShadowStyle shadowStyle = this.m_textStyle.m_shadow.m_style;
				if (shadowStyle == TextShadowStyle.DropShadow)
				{
					size.Width += this.m_textStyle.m_shadow.m_offset.m_iX;
					size.Height += this.m_textStyle.m_shadow.m_offset.m_iY;
				}
				else if (shadowStyle == TextShadowStyle.HighContrast)
				{
					size.Width += 2f;
					size.Height += 2f;
				}
			}

			return size;
		}

		/// <summary>
		/// Reports the already updated target to handlers and lets them set CancelRendering, which
		/// is passed back through the ref flag.
		/// </summary>
		internal override void AdjustTargetByGivenEvent(ref bool bCancelRendering)
		{
			if (this.m_evtTargetChangedByMouse != null)
			{
				TargetChangedByMouse3DEventArgs args = new TargetChangedByMouse3DEventArgs();
				args.Annotation = this;
				args.CancelRendering = bCancelRendering;
				args.XValue = this.m_pnTargetAxisValues.m_dX;
				args.YValue = this.m_pnTargetAxisValues.m_dY;
				args.ZValue = this.m_pnTargetAxisValues.m_dZ;
				this.m_evtTargetChangedByMouse(this, args);
				bCancelRendering = args.CancelRendering;
			}
		}

		internal override void AdjustAngleOrDistanceByGivenEvent(ref bool bCancelRendering)
		{
		}

		/// <summary>
		/// Turns a mouse resize into a fixed screen-coordinate size and location. Example: old size
		/// 100×50, left 10, others 0 gives 110×50; with anchor (0.5,0.5) and angle 0 the location
		/// shifts by (5,0) from pt3D. Negative sizes become 10.
		/// </summary>
		internal override void AdjustLocationByGivenEvent(PointFloat newScreenCoordsLocation, PointFloat[] newTargetScreenCoords, SizeFloat sizeScreenCoordsOld, PointFloat pt3DOffset, PointFloat pt3D, float bottom, float left, float top, float right, bool defaultEvent = true)
		{
			// Calculate all sizes to fit the event's interface.
			double angleValueMin, angleValueMax, radiusValueMin, radiusValueMax;
			angleValueMin = angleValueMax = radiusValueMin = radiusValueMax = 0;
			float newWidth = sizeScreenCoordsOld.Width + right + left;
			float newHeight = sizeScreenCoordsOld.Height + top + bottom;

			// Protect against invalid values.
			if (newWidth < 0) newWidth = 10;
			if (newHeight < 0) newHeight = 10;

			// Change path.
			this.m_sizing = Annotation3DSizing.ScreenCoordinates;
			this.m_sizeScreenCoords.m_fWidth = newWidth;
			this.m_sizeScreenCoords.m_fHeight = newHeight;

			// Shifts the location by the anchor-weighted edge changes, rotated by the annotation
			// angle, so the anchored point stays in place while edges move.
			Vector2 anchorOffset = new Vector2(this.m_pnAnchor.m_fX * left - (1.0f - this.m_pnAnchor.m_fX) * right,
				this.m_pnAnchor.m_fY * top - (1.0f - this.m_pnAnchor.m_fY) * bottom);
			Matrix rotMatrix = Matrix.RotationZ(-(float)(System.Math.PI * this.m_dAngle / 180.0));

			anchorOffset = Vector2.TransformCoordinate(anchorOffset, rotMatrix);

			// A 3D pie annotation keeps its own location-system field, which must also switch to
			// screen coordinates or its location would still be taken relative to the target.
			if (this is Annotation3DPie)
				(this as Annotation3DPie).m_locationCoordSystem = CoordinateSystem3DPie.ScreenCoordinates;

			this.m_locationCoordSystem = CoordinateSystem.ScreenCoordinates;
			this.m_pnLocationScreenCoords.m_fX = pt3D.X + anchorOffset.X;
			this.m_pnLocationScreenCoords.m_fY = pt3D.Y + anchorOffset.Y;

			// Event.
			uint eBits = 0;
			bool evt_CancelRendering = false;
			if (this.m_evtResizedByMouse != null)
			{
				AnnotationResizedByMouse3DBaseEventArgs args = new AnnotationResizedByMouse3DBaseEventArgs();
				args.AngleValueMax = angleValueMax;
				args.AngleValueMin = angleValueMin;
				args.Annotation = this;
				args.CancelRendering = evt_CancelRendering;
				args.NewSize = new SizeFloat(newWidth, newHeight);
				args.OldSize = sizeScreenCoordsOld;
				args.RadiusValueMax = radiusValueMax;
				args.RadiusValueMin = radiusValueMin;
				this.m_evtResizedByMouse(this, args);
				evt_CancelRendering = args.CancelRendering;
			}
			// Bit 0x8000 goes to OnPropertyChanged only when a handler set CancelRendering.
			if (evt_CancelRendering) eBits |= 0x8000u;
			this.OnPropertyChanged(this, this, eBits, "");
		}

		/// <summary>
		/// Freezes an automatic size into explicit screen-coordinate size before a resize drag, so
		/// the drag starts from the currently drawn size.
		/// </summary>
		protected override void HandleMouseOverResizeNib()
		{
			base.HandleMouseOverResizeNib();
			
			if (this.m_pnMouseStartTarget == null)
				this.m_pnMouseStartTarget = new PointDoubleXYZ(this, 0, 0, 0);

			if (this.m_sizing == Annotation3DSizing.Automatic)
			{
				SizeFloat sizeScreenCoords = this.GetSizeScreenCoords(-1, -1);

				this.m_sizeScreenCoords.m_fWidth = sizeScreenCoords.Width;
				this.m_sizeScreenCoords.m_fHeight = sizeScreenCoords.Height;
				this.m_sizing = Annotation3DSizing.ScreenCoordinates;
			}
		}

		/// <summary>
		/// Records the target at the start of a target drag.
		/// </summary>
		protected override void HandleMouseOverTargetNib()
		{
			base.HandleMouseOverTargetNib();

			if (this.m_pnMouseCurrentTarget == null)
				this.m_pnMouseCurrentTarget = new PointDoubleXYZ(this, 0, 0, 0);

			this.m_pnMouseCurrentTarget.m_dX = this.m_pnTargetAxisValues.m_dX;
			this.m_pnMouseCurrentTarget.m_dY = this.m_pnTargetAxisValues.m_dY;
			this.m_pnMouseCurrentTarget.m_dZ = this.m_pnTargetAxisValues.m_dZ;
		}

		/// <summary>
		/// Zoom is fixed at 1, so the location moves by exactly the mouse delta from the mouse-down
		/// position.
		/// </summary>
		protected override void MoveValueLocationByMouse(float fMouseX, float fMouseY, PointFloat pnRenderLocationCoordOnMouseDown)
		{
			double zoom = 1;
			float fX = (float)((fMouseX - mouseDownLocation.X) / zoom);
			float fY = (float)((fMouseY - mouseDownLocation.Y) / zoom);
			this.m_pnLocationScreenCoords.m_fX = pnRenderLocationCoordOnMouseDown.X + fX;
			this.m_pnLocationScreenCoords.m_fY = pnRenderLocationCoordOnMouseDown.Y + fY;
		}

		internal override bool AutoSize()
		{
			return this.m_sizing == Annotation3DSizing.Automatic;
		}

		/// <summary>
		/// Re-attaches owned point, style and location objects with YEC, adopts the serialization
		/// sender as IT when IT is unset, and raises flag 0 if anything changed, creating a
		/// two-flag array if none exists.
		/// </summary>
		internal override bool REFRESH_PROPERTIES(A.JE _serializationData)
		{
			bool anyUpdate = base.REFRESH_PROPERTIES(_serializationData);

			if (this.m_pnTargetAxisValues != null)
				anyUpdate |= this.m_pnTargetAxisValues.YEC(this);

			if (this.m_lineStyleTargetCrosshair != null)
				anyUpdate |= this.m_lineStyleTargetCrosshair.YEC(this);

			if (this.m_pnLocationScreenCoords != null)
				anyUpdate |= this.m_pnLocationScreenCoords.YEC(this);

			if (this.IT == null)
			{
				this.IT = _serializationData as View3DBase;
				anyUpdate = true;
			}

			if (anyUpdate)
			{
				if (this.bRenderingRequiredData != null)
					this.bRenderingRequiredData[0] = true;
				else
					this.bRenderingRequiredData = new bool[2] { true, false };
			}
 
			return anyUpdate;
		}
	}
}
