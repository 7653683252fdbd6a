/*
 * Places, draws and moves an annotation in a 3D view, where the target point and the label
 * location can each be given as axis values or as screen coordinates. Axis values go through the
 * bound X, Y and Z axes into normalized scene coordinates, and from there into screen pixels
 * through the owner view's projection. Each axis can be bound to the owner's primary or secondary
 * axis. The axis references are not serialized and are rebuilt from the owner by
 * UpdateAxesFromOwner, so they stay null until the annotation has an owner. Mouse dragging moves
 * the target by intersecting the mouse ray with a plane through the target, and wheel steps push
 * the target along that ray. Cached crosshair line data is thrown away whenever the target, the
 * visuals or the crosshair line style change, and is then rebuilt by
 * UpdateAxisValueTargetCrosshairData.
 */
namespace Arction.WinForms.Charting.Annotations
{
using System.Windows.Forms;
    using System;
    using System.ComponentModel;
    using Arction.WinForms.Charting;
    using Arction.WinForms.Charting.Axes;
    using Arction.WinForms.Charting.Views;
    using Arction.WinForms.Charting.Views.View3D;
    using RenderingDefinitions = Arction.RenderingDefinitions;
    using Arction.WinForms.Charting.Internal;
    using Arction.RenderingEngine;
    using Arction.RenderingDefinitions;
using SharpDX;
    using Arction.WinForms.Charting.Annotations;

    /// <summary>
    /// Annotation for 3D views.
    /// </summary>
    [Serializable()]
    [TypeConverter(typeof(Arction.WinForms.Charting.TypeConverters.GeneralTypeConverter))]
    [Description("Annotation for 3D views.")]
    public partial class Annotation3D : Annotation3DBase
    {
        #region Event
        /// <summary>
        /// Handlers receive the annotation and its location values and may set CancelRendering,
        /// which IsLocationCoordinatesChangedByMouse copies back to the caller.
        /// </summary>
        [Description("The delegate to use for handlers that receive the LocationAxisValuesChangedByMouse event.")]
        public delegate void LocationAxisValuesChangedByMouseEventHandler(object sender, LocationAxisValuesChangedByMouse3DEventArgs e);
        /// <summary>
        /// The NonSerialized attribute applies to the event's backing field, so subscribed handlers
        /// are not serialized with the annotation.
        /// </summary>
        [Description("Location axis value coordinates have been changed by mouse.")]
        [field: NonSerialized()]
        public event LocationAxisValuesChangedByMouseEventHandler LocationAxisValuesChangedByMouse;
        #endregion

        #region Fields
        /// <summary>
        /// Label location in axis values, used only when the location coordinate system is
        /// AxisValues; the annotation owns this point and disposes any instance it replaces.
        /// </summary>
        internal PointDoubleXYZ m_locationAxisValues;
        /// <summary>
        /// The bindings are serialized, and each one picks whether its axis reference below points
        /// to the owner's primary or secondary axis.
        /// </summary>
        internal Axis3DBinding m_xAxisBinding;
        internal Axis3DBinding m_yAxisBinding;
        internal Axis3DBinding m_zAxisBinding;
        /// <summary>
        /// Rebuilt from the owner after construction, attach or a binding change, and null while
        /// there is no owner; every coordinate conversion reads these references.
        /// </summary>
        [NonSerialized()]
        internal AxisX3D m_xAxis;
        [NonSerialized()]
        internal AxisY3D m_yAxis;
        [NonSerialized()]
        internal AxisZ3D m_zAxis;
        /// <summary>
        /// Direction of the latest mouse ray, written by both the drag handler and the wheel
        /// handler.
        /// </summary>
        [NonSerialized()]
        private Vector3 m_locateFrom;
        /// <summary>
        /// Drag plane, recomputed on every drag step so it always passes through the current
        /// target.
        /// </summary>
        [NonSerialized()]
        private Plane m_pMove;
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public Annotation3D()
        {
            // With no owner yet, Initialize cannot resolve the axes, so the references remain null
            // until AfterAttach runs.
            m_xAxisBinding = Axis3DBinding.Primary;
            m_yAxisBinding = Axis3DBinding.Primary;
            m_zAxisBinding = Axis3DBinding.Primary;

            // Creates the location point and tries to resolve the axes; the bindings must already
            // be set before this call.
            Initialize();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public Annotation3D(View3D owner, Axis3DBinding xAxis, Axis3DBinding yAxis, Axis3DBinding zAxis)
            : base(owner)
        {
            // Stored before Initialize because UpdateAxesFromOwner reads these bindings to choose
            // each axis.
            m_xAxisBinding = xAxis;
            m_yAxisBinding = yAxis;
            m_zAxisBinding = zAxis;

            Initialize();
        }
        #endregion
    
        #region Private methods
        private void Initialize()
        {
            // The location starts at axis values (0, 0, 0), before any axis is known.
            CreateLocationAxisValues();

            UpdateAxesFromOwner();
        }
        #endregion

        #region Protected methods
        /// <summary>
        /// Dispose
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Free any other managed objects here.
            if (disposing)
            {
                // The crosshair line data and the location point are both released here, and both
                // fields end up null.
                DrawData.DisposeAndNull(ref m_lineDataCrosshair3D);
                if (m_locationAxisValues != null)
                {
                    m_locationAxisValues.Dispose();
                }
            }
            // Free any unmanaged objects here.
            m_lineDataCrosshair3D = null;
            m_locationAxisValues = null;

            base.Dispose(disposing);
        }
        #endregion

        #region Internal methods
        /// <summary>
        /// Passes this annotation to the point so the point is tied to its owning annotation.
        /// </summary>
        private void CreateLocationAxisValues()
        {
            m_locationAxisValues = new PointDoubleXYZ(this, 0, 0, 0);
        }
        /// <summary>
        /// Disposes the old point only when a different instance comes in; setting the same
        /// instance again keeps it and attaches it once more. A null value is replaced by a fresh
        /// (0, 0, 0) point, so the getter does not return null after this method runs.
        /// </summary>
        private void InternalSetLocationAxisValues(PointDoubleXYZ value)
        {
            if ((m_locationAxisValues != null) && (m_locationAxisValues != value))
            {
                m_locationAxisValues.Dispose();
            }
            this.m_locationAxisValues = value;
            if (this.m_locationAxisValues != null)
            {
                this.m_locationAxisValues.AfterAttach(this);
            }
            else
            {
                CreateLocationAxisValues();
            }
        }

        /// <summary>
        /// Update axis references from owner.
        /// </summary>
        protected virtual void UpdateAxesFromOwner()
        {
            // Without an owner the method returns early and the existing axis references are left
            // as they are; any binding other than Primary selects the secondary axis.
            if (this.m_owner == null)
                return;
            View3D owner = this.m_owner as View3D;
            // x-axis
            if (this.m_xAxisBinding == Axis3DBinding.Primary)
                this.m_xAxis = owner.m_XAxisPrimary3D;
            else
                this.m_xAxis = owner.m_XAxisSecondary3D;

            // y-axis
            if (this.m_yAxisBinding == Axis3DBinding.Primary)
                this.m_yAxis = owner.m_YAxisPrimary3D;
            else
                this.m_yAxis = owner.m_YAxisSecondary3D;

            // z-axis
            if (this.m_zAxisBinding == Axis3DBinding.Primary)
                this.m_zAxis = owner.m_ZAxisPrimary3D;
            else
                this.m_zAxis = owner.m_ZAxisSecondary3D;
        }
        #endregion

        #region Public properties
        /// <summary>
        /// Owner view.
        /// </summary>
        [Description("Owner view.")]
        [Browsable(false)]
        public View3D OwnerView
        {
            // Returns null when the owner is missing or is not a View3D.
            get
            {
                return this.m_owner as View3D;
            }
        }

        /// <summary>
        /// Location as axis values.
        /// </summary>
        [Description("Location as axis values.")]
        public PointDoubleXYZ LocationAxisValues
        {
            get
            {
                return m_locationAxisValues;
            }
            set
            {
                InternalSetLocationAxisValues(value);
                // The change is raised after the swap, so listeners already see the new point.
                OnAnnotationPropertyChanged(this, this, 0, "");
            }
        }

        /// <summary>
        /// X-axis binding.
        /// </summary>
        [DefaultValue(Axis3DBinding.Primary)]
        [Description("X-axis binding.")]
        public Axis3DBinding XAxisBinding
        {
            get
            {
                return m_xAxisBinding;
            }
            set
            {
                // Each binding setter resolves only its own axis, the same way UpdateAxesFromOwner
                // does; without an owner the value is only stored and gets resolved later by
                // AfterAttach.
                m_xAxisBinding = value;
                View3D owner = this.m_owner as View3D;
                if (owner != null)
                {
                    if (this.m_xAxisBinding == Axis3DBinding.Primary)
                        this.m_xAxis = owner.m_XAxisPrimary3D;
                    else
                        this.m_xAxis = owner.m_XAxisSecondary3D;
                }
                OnAnnotationPropertyChanged(this, this, 96, "");
            }
        }

        /// <summary>
        /// Y-axis binding.
        /// </summary>
        [Description("Y-axis binding.")]
        [DefaultValue(Axis3DBinding.Primary)]
        public Axis3DBinding YAxisBinding
        {
            get
            {
                return m_yAxisBinding;
            }
            set
            {
                m_yAxisBinding = value;
                View3D owner = this.m_owner as View3D;
                if (owner != null)
                {
                    if (this.m_yAxisBinding == Axis3DBinding.Primary)
                        this.m_yAxis = owner.m_YAxisPrimary3D;
                    else
                        this.m_yAxis = owner.m_YAxisSecondary3D;
                }
                OnAnnotationPropertyChanged(this, this, 4192, "");
            }
        }

        /// <summary>
        /// Z-axis binding.
        /// </summary>
        [Description("Z-axis binding.")]
        [DefaultValue(Axis3DBinding.Primary)]
        public Axis3DBinding ZAxisBinding
        {
            get
            {
                return m_zAxisBinding;
            }
            set
            {
                m_zAxisBinding = value;
                View3D owner = this.m_owner as View3D;
                if (owner != null)
                {
                    if (this.m_zAxisBinding == Axis3DBinding.Primary)
                        this.m_zAxis = owner.m_ZAxisPrimary3D;
                    else
                        this.m_zAxis = owner.m_ZAxisSecondary3D;
                }
                OnAnnotationPropertyChanged(this, this, 96, "");
            }
        }

        /// <summary>
        /// Handle mouse move.
        /// </summary>
        /// <param name="fMouseX"></param>
        /// <param name="fMouseY"></param>
        /// <param name="vMouseDownFromTargetRenderCenter"></param>
        protected override void MoveTargetLocationByMouse(float fMouseX, float fMouseY, PointFloat vMouseDownFromTargetRenderCenter)
        {

            // In axis-value mode the target is converted to normalized scene space, the drag plane
            // is built through it, and the spot where the mouse ray meets that plane is converted
            // back into axis values one axis at a time.
            if (m_targetCoordSystem == AnnotationTargetCoordinates.AxisValues)
            {
                View3D owner = this.m_owner as View3D;
                if (CheckIfInvalidRefAndComplain(owner)) return;

                var tLoc = new Vector3(this.m_xAxis.CoordToZeroTo1Range(this.m_pnTargetAxisValues.m_dX, owner.m_dimensions.m_fX),
                           this.m_yAxis.CoordToZeroTo1Range(this.m_pnTargetAxisValues.m_dY, owner.m_dimensions.m_fY),
                           this.m_zAxis.CoordToZeroTo1Range(this.m_pnTargetAxisValues.m_dZ, owner.m_dimensions.m_fZ));
                owner.GetWorldRotationAndScaling(); // Also need updated world scale for unscaling.
                var mouseRay = owner.ProjectScreenToWorldRayUnscaled(new Vector2(fMouseX, fMouseY));
                owner.GetWorldRotationAndScaling();     // We want unscaled X, Y, Z axis direction vectors

                float oldTargetDist = Vector3.Distance(tLoc, owner.m_camera.Target.ToVector3());

                m_locateFrom = new Vector3(mouseRay.Direction.X, mouseRay.Direction.Y, mouseRay.Direction.Z);

                m_locateFrom.Normalize();
                m_locateFrom.X *= oldTargetDist * 1.5f;
                m_locateFrom.Y *= oldTargetDist * 1.5f;
                m_locateFrom.Z *= oldTargetDist * 1.5f;

                // The plane normal runs from the camera target to the annotation target. The plane
                // therefore passes through the target and is perpendicular to that line. For
                // example, with the camera target at the origin and the target at (0.5, 0, 0), the
                // normal lies along X, so dragging keeps X at 0.5 while Y and Z follow the mouse.
                Vector3 viewDir = tLoc - owner.m_camera.Target.ToVector3();
                m_pMove = new Plane(tLoc, viewDir);

                Vector3 locateTo;
                // When the ray does not meet the plane, for example when it runs parallel to it,
                // the target keeps its previous axis values for this step.
                if (m_pMove.Intersects(ref mouseRay, out locateTo))
                {
                    this.m_pnTargetAxisValues.m_dX = this.m_xAxis.ZeroTo1RangeToCoord(locateTo.X, owner.m_dimensions.m_fX);
                    this.m_pnTargetAxisValues.m_dY = this.m_yAxis.ZeroTo1RangeToCoord(locateTo.Y, owner.m_dimensions.m_fY);
                    this.m_pnTargetAxisValues.m_dZ = this.m_zAxis.ZeroTo1RangeToCoord(locateTo.Z, owner.m_dimensions.m_fZ);
                }

            }
            else
            {
                // In screen mode the target simply follows the mouse pixel position.
                m_targetScreenCoord.m_fX = fMouseX;
                m_targetScreenCoord.m_fY = fMouseY;
            }
        }

        /// <summary>
        /// Handle mouse over resize nib.
        /// </summary>
        protected override void HandleMouseOverResizeNib()
        {
            // In axis-value mode the current location values are saved as the mouse-down reference
            // that later mouse handling works from.
            base.HandleMouseOverResizeNib();
            if (this.m_locationCoordSystem == CoordinateSystem.AxisValues)
            {
                m_vMouseDownFromLocationAxis.m_dX = m_locationAxisValues.m_dX;
                m_vMouseDownFromLocationAxis.m_dY = m_locationAxisValues.m_dY;
                m_vMouseDownFromLocationAxis.m_dZ = m_locationAxisValues.m_dZ;
            }
        }

        /// <summary>
        /// Handle mouse wheel state changed.
        /// </summary>
        protected override void HandleMouseWheelStateChanged(int change, MouseEventType eventType)
        {
            if (eventType == MouseEventType.WheelScrolled)
            {
                // Only the sign of the wheel change counts, and the value is assigned rather than
                // added: a change of -120 or -1 both give -m_fWheelChangeStep.
                m_fWheelAccumulative = change < 0 ? -m_fWheelChangeStep : m_fWheelChangeStep;

                ApplyWheelChangeOnTarget();
            }
        }

        /// <summary>
        /// Shifts the target along the normalized mouse ray by m_fWheelAccumulative in normalized
        /// scene space. For example, with a step of 0.05, a ray direction of (0, 0, 1) and a
        /// normalized target of (0.2, 0.3, 0.4), the new point is (0.2, 0.3, 0.45), which is then
        /// converted back into axis values.
        /// </summary>
        protected override void ApplyWheelChangeOnTarget()
        {
            m_locateFrom.Normalize();

            View3D owner = this.m_owner as View3D;
            if (CheckIfInvalidRefAndComplain(owner)) return;

            float xx = this.m_xAxis.CoordToZeroTo1Range(this.m_pnTargetAxisValues.m_dX, owner.m_dimensions.m_fX);
            float yy = this.m_yAxis.CoordToZeroTo1Range(this.m_pnTargetAxisValues.m_dY, owner.m_dimensions.m_fY);
            float zz = this.m_zAxis.CoordToZeroTo1Range(this.m_pnTargetAxisValues.m_dZ, owner.m_dimensions.m_fZ);

            // Uses the last stored mouse position, not a position passed in, so it depends on that
            // position being up to date.
            var mouseRay = owner.ProjectScreenToWorldRayUnscaled(new Vector2(this.m_iMouseX, this.m_iMouseY));

            m_locateFrom = new Vector3(mouseRay.Direction.X, mouseRay.Direction.Y, mouseRay.Direction.Z);
            m_locateFrom.Normalize();

            float xOff = m_locateFrom.X * m_fWheelAccumulative;
            float yOff = m_locateFrom.Y * m_fWheelAccumulative;
            float zOff = m_locateFrom.Z * m_fWheelAccumulative;

            this.m_pnTargetAxisValues.m_dX = this.m_xAxis.ZeroTo1RangeToCoord(xx + xOff, owner.m_dimensions.m_fX);
            this.m_pnTargetAxisValues.m_dY = this.m_yAxis.ZeroTo1RangeToCoord(yy + yOff, owner.m_dimensions.m_fY);
            this.m_pnTargetAxisValues.m_dZ = this.m_zAxis.ZeroTo1RangeToCoord(zz + zOff, owner.m_dimensions.m_fZ);
            // Raises a change so the target, and the crosshair derived from it, are redrawn.
            OnAnnotationPropertyChanged(this, this, 0, "");

        }

        /// <summary>
        /// Adjust location axis value by mouse.
        /// </summary>
        protected override void AdjustLocationAxisValueByMouseMove(int iMouseOverSweepPageIndex)
        {
            // After a mouse move the location is handled in screen pixels; GetLocationScreenPos
            // has already cached the projected pixel position, so the label stays where it was.
            this.m_locationCoordSystem = CoordinateSystem.ScreenCoordinates;
        }
        protected override void ResetWheelState()
        {
            // Clearing the step means a later ApplyWheelChangeOnTarget call without a new scroll
            // moves the target by zero.
            m_fWheelAccumulative = 0;
        }

        /// <summary>
        /// Update axis value target crosshair data.
        /// </summary>
        internal override void UpdateAxisValueTargetCrosshairData()
        {
            // Builds three line segments through the target, each spanning the whole range of one
            // axis while the other two coordinates stay fixed. For example, a target at normalized
            // (0.3, 0.6, 0.2) gives the X segment from (xMin, 0.6, 0.2) to (xMax, 0.6, 0.2).
            View3D owner = this.m_owner as View3D;
            float xx = this.m_xAxis.CoordToZeroTo1Range(this.m_pnTargetAxisValues.m_dX, owner.m_dimensions.m_fX);
            float yy = this.m_yAxis.CoordToZeroTo1Range(this.m_pnTargetAxisValues.m_dY, owner.m_dimensions.m_fY);
            float zz = this.m_zAxis.CoordToZeroTo1Range(this.m_pnTargetAxisValues.m_dZ, owner.m_dimensions.m_fZ);

            float xMin = this.m_xAxis.CoordToZeroTo1Range(this.m_xAxis.m_dMinimum, owner.m_dimensions.m_fX);
            float xMax = this.m_xAxis.CoordToZeroTo1Range(this.m_xAxis.m_dMaximum, owner.m_dimensions.m_fX);

            float yMin = this.m_yAxis.CoordToZeroTo1Range(this.m_yAxis.m_dMinimum, owner.m_dimensions.m_fY);
            float yMax = this.m_yAxis.CoordToZeroTo1Range(this.m_yAxis.m_dMaximum, owner.m_dimensions.m_fY);

            float zMin = this.m_zAxis.CoordToZeroTo1Range(this.m_zAxis.m_dMinimum, owner.m_dimensions.m_fZ);
            float zMax = this.m_zAxis.CoordToZeroTo1Range(this.m_zAxis.m_dMaximum, owner.m_dimensions.m_fZ);

            Vector3[] vertices = new Vector3[6] { 
                        new Vector3(xMin, yy, zz), new Vector3(xMax, yy, zz),

                        new Vector3(xx, yMin, zz), new Vector3(xx, yMax, zz),

                        new Vector3(xx, yy, zMin), new Vector3(xx, yy, zMax)};
            // Any earlier line data is released before the new data is made, so each rebuild
            // replaces the old data instead of adding to it.
            if (m_lineDataCrosshair3D != null)
            {
                DrawData.DisposeAndNull(ref m_lineDataCrosshair3D);
            }

            // The line data comes from the chart's rendering device, reached through the view's
            // owner, and uses every setting of the crosshair line style.
            m_lineDataCrosshair3D = owner.m_owner.m_rd.MakeLineDrawData3D(vertices,
                true,
                this.m_lineStyleTargetCrosshair.m_fWidth,
                LineOptimization.AllowIndividualSegmentOptimization,
                this.m_lineStyleTargetCrosshair.m_enumPattern,
                this.m_lineStyleTargetCrosshair.m_iPatternScale,
                this.m_lineStyleTargetCrosshair.m_enumAntiAliasing,
                this.m_lineStyleTargetCrosshair.m_color,
                this.m_lineStyleTargetCrosshair.m_gapColor);
        }

        /// <summary>
        /// Get target screen pos.
        /// </summary>
        internal override PointFloat GetTargetScreenPos(double dxAxisOffset, double dyAxisOffset)
        {
            // The offset arguments do not enter the result in this override; axis-value targets
            // are projected from normalized scene space, and without an owner the method returns
            // (0, 0).
            if (this.m_targetCoordSystem == AnnotationTargetCoordinates.AxisValues)
            {
                if (this.m_owner == null)
                    return new PointFloat(0, 0);

                View3D owner = this.m_owner as View3D;
                float xx = this.m_xAxis.CoordToZeroTo1Range(this.m_pnTargetAxisValues.m_dX, owner.m_dimensions.m_fX);
                float yy = this.m_yAxis.CoordToZeroTo1Range(this.m_pnTargetAxisValues.m_dY, owner.m_dimensions.m_fY);
                float zz = this.m_zAxis.CoordToZeroTo1Range(this.m_pnTargetAxisValues.m_dZ, owner.m_dimensions.m_fZ);

                var ret = owner.ProjectSceneToScreen(new Vector3(xx, yy, zz), false);
                return new PointFloat(ret.X, ret.Y);
            }
            else
            {
                return new PointFloat(this.m_targetScreenCoord.m_fX,
                    this.m_targetScreenCoord.m_fY);
            }
        }

        /// <summary>
        /// Get location screen pos.
        /// </summary>
        internal override PointFloat GetLocationScreenPos(double dxAxisOffset, double dyAxisOffset)
        {
            // The result starts at (0, 0), and that value is returned for any location coordinate
            // system not handled below.
            PointFloat ret = new PointFloat();
            ret.X = 0; ret.Y = 0;

            if (this.m_owner == null)
                return new PointFloat();

            // Besides returning the projected point, this branch caches it in
            // m_pnLocationScreenCoords, so switching to ScreenCoordinates later keeps the label in
            // place.
            if (this.m_locationCoordSystem == CoordinateSystem.AxisValues)
            {
                if (this.m_owner is View3DBase)
                {
                    View3DBase owner = this.m_owner as View3DBase;
                    float xx = this.m_xAxis.CoordToZeroTo1Range(this.m_locationAxisValues.X, owner.m_dimensions.m_fX);
                    float yy = this.m_yAxis.CoordToZeroTo1Range(this.m_locationAxisValues.Y, owner.m_dimensions.m_fY);
                    float zz = this.m_zAxis.CoordToZeroTo1Range(this.m_locationAxisValues.Z, owner.m_dimensions.m_fZ);

                    var ret3 = owner.ProjectSceneToScreen(new Vector3(xx, yy, zz), false);
                    this.m_pnLocationScreenCoords.m_fX = ret3.X;
                    this.m_pnLocationScreenCoords.m_fY = ret3.Y;

                    return new PointFloat(ret3.X, ret3.Y);
                }

            }
            else if (this.m_locationCoordSystem == CoordinateSystem.ScreenCoordinates)
            {
                ret.X = this.m_pnLocationScreenCoords.m_fX;
                ret.Y = this.m_pnLocationScreenCoords.m_fY;

            }
            else if (m_locationCoordSystem == CoordinateSystem.RelativeCoordinatesToTarget)
            {
                // The location is the target's screen position plus a pixel offset. For example, a
                // target at (200, 150) with an offset of (30, -20) gives (230, 130).
                ret = GetTargetScreenPos(-1, -1);
                ret.X = ret.X + this.m_pnLocationRelativeOffset.X;
                ret.Y = ret.Y + this.m_pnLocationRelativeOffset.Y;

            }

            return new PointFloat(ret.X, ret.Y);
        }




        /// <summary>
        /// Is location coordinates changed by mouse.
        /// </summary>
        internal override void IsLocationCoordinatesChangedByMouse(ref bool cancelRendering)
        {
            // Nothing is raised and cancelRendering is left unchanged when no handler is
            // subscribed; otherwise the handler's CancelRendering value is written back.
            if (LocationAxisValuesChangedByMouse != null)
            {
                var eventArgs = new LocationAxisValuesChangedByMouse3DEventArgs();
                eventArgs.Annotation = this;
                eventArgs.CancelRendering = cancelRendering;
                eventArgs.XValue = m_locationAxisValues.X;
                eventArgs.YValue = m_locationAxisValues.Y;
                eventArgs.ZValue = m_locationAxisValues.Z;

                LocationAxisValuesChangedByMouse(this, eventArgs);
                cancelRendering = eventArgs.CancelRendering;
            }
        }

        /// <summary>
        /// Update annotation render data.
        /// </summary>
        /// <param name="updateMode"></param>
        internal override void UpdateVisualData(UpdateMode updateMode = UpdateMode.Normal)
        {
            // Dropping the crosshair data forces it to be rebuilt from the current target and axis
            // ranges.
            if (m_lineDataCrosshair3D != null)
            {
                DrawData.DisposeAndNull(ref m_lineDataCrosshair3D);
            }

            base.UpdateVisualData(updateMode);
        }

        /// <summary>
        /// On annotation property changed.
        /// </summary>
        internal override void OnAnnotationPropertyChanged(object sender, object triggerSourceProperty, uint updateHintData, string strDebugPropertyName)
        {
            // A change that comes from the crosshair line style makes the cached lines stale; the
            // change is then forwarded with this annotation as the sender.
            if (sender == m_lineStyleTargetCrosshair)
            {
                // Free existing
                DrawData.DisposeAndNull(ref m_lineDataCrosshair3D);
            }

            base.OnAnnotationPropertyChanged(this, triggerSourceProperty, updateHintData, strDebugPropertyName);
        }

        /// <summary>
        /// Attach axes to this chart.
        /// </summary>
        internal override bool AfterAttach(IChartNode parentChartNode)
        {
            // Whatever the base result, the axis references are resolved afterwards, which is
            // where owner-less instances created with the default constructor get their axes.
            var ret = base.AfterAttach(parentChartNode);

            if (ret == true)
            {
                if (this.triggerUpdate != null)
                {
                    this.triggerUpdate[0] = true;
                }
                else
                {
                    this.triggerUpdate = new bool[2];
                }
            }

            UpdateAxesFromOwner();

            return ret;
        }
        #endregion

    }
}
