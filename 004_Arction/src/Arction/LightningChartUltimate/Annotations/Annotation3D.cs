/*
 * Places an annotation in a View3D and keeps its location and its arrow target either as values on
 * three bound axes or as screen coordinates. Each of the three Axis3DBinding fields picks the
 * primary or secondary axis of the owner view. UpdateAxesFromOwner and the binding setters cache
 * the picked axes in m_requestedXAxis, m_requestedYAxis and m_requestedZAxis, and every conversion
 * between axis values and world positions goes through those cached axes and the view's
 * dimensions. Rendering projects world positions to view coordinates to find the arrow target and
 * base and to build a crosshair through the target. Mouse drags and wheel steps move the target in
 * world space and write it back as axis values, and changes are reported upward through
 * ChildPropertyChanged.
 */
namespace Arction.LightningChartUltimate.Annotations
{
    #region Using
    using System;
    using System.ComponentModel;
    using System.ComponentModel.Design.Serialization;
    using Arction.LightningChartUltimate;
    using Arction.LightningChartUltimate.Axes;
    using Arction.LightningChartUltimate.ChartFunctions;
    using Arction.LightningChartUltimate.TextLayeringAndPositioning;
    using Arction.LightningChartUltimate.TypeConverters;
    using SharpDX;
    using System.Windows.Forms;
    #endregion


    #region Annotation3D
    /// <summary>
    /// Annotation for 3D views.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(GeneralTypeConverter))]
    [Description("Annotation for 3D views.")]
    public class Annotation3D : Annotation3DBase
    {
        #region Public Declarations
        /// <summary>
        /// Delegate for event LocationAxisValuesChangedByMouse.
        /// </summary>
        [Description("Delegate for event LocationAxisValuesChangedByMouse.")]
        public delegate void LocationAxisValuesChangedByMouseHandler(Annotation3DBase sender, double xValue, double yValue, double zValue, ref bool cancelRendering);
        #endregion

        #region Internal Declarations
        /// <exclude/>
        internal PointDoubleXYZ m_locationAxisValues;//Location, to which the annotation is set to.
        /// <exclude/>
        internal Axis3DBinding m_xAxisBinding;//Binding of the X Axis
        /// <exclude/>
        internal Axis3DBinding m_yAxisBinding;//Binding of the Y Axis
        /// <exclude/>
        internal Axis3DBinding m_zAxisBinding;//Binding of the Z Axis
        /// <exclude/>
        [NonSerialized]
        internal AxisX3D m_requestedXAxis = null;
        /// <exclude/>
        [NonSerialized]
        internal AxisY3D m_requestedYAxis = null;
        /// <exclude/>
        [NonSerialized]
        internal AxisZ3D m_requestedZAxis = null;
        /// <exclude/>
        [NonSerialized]
        internal Sweep3DObject m_targetCrosshair;

        /// <exclude/>
        [NonSerialized]
        private Vector3 m_vMouseDragWorld;
        /// <exclude/>
        [NonSerialized]
        private Plane m_mouseDownPlaneWorld;

        /// <summary>
        /// Occurs when LocationAxisValuesChangedByMouse is fired.
        /// </summary>
        [Description("Location screen coordinates have changed.")]
        public event LocationAxisValuesChangedByMouseHandler LocationAxisValuesChangedByMouse;

        #endregion

        #region Constructing

        /// <summary>
        /// Default constuctor
        /// </summary>
        public Annotation3D()
            : base()
        {
            // The parameterless constructor binds all three axes to the primary axes.
            // UpdateAxesFromOwner and the binding setters read these values to choose which owner
            // axes to cache.
            this.m_xAxisBinding = Axis3DBinding.Primary;
            this.m_yAxisBinding = Axis3DBinding.Primary;
            this.m_zAxisBinding = Axis3DBinding.Primary;
        }

        /// <summary>
        /// Constructor with owner view and axis bindings
        /// </summary>
        /// <param name="owner">Owner view</param>
        /// <param name="xAxis">ID of the X axis</param>
        /// <param name="yAxis">ID of the Y axis</param>
        /// <param name="zAxis">ID of the Z axis</param>
        public Annotation3D(Arction.LightningChartUltimate.Views.View3D.View3D owner, Axis3DBinding xAxis, Axis3DBinding yAxis, Axis3DBinding zAxis)
            : base(owner)
        {
            // The bindings are stored as given, and the matching axis objects are looked up from
            // the owner later, in UpdateAxesFromOwner, SetSubNodeOwners or the binding setters.
            this.m_xAxisBinding = xAxis;
            this.m_yAxisBinding = yAxis;
            this.m_zAxisBinding = zAxis;
        }

        /// <summary>
        /// Constructs the object, taking the owner view into account, if specified previously
        /// </summary>
        protected override void Construct()
        {
            // The location point is created before the axis references are resolved, so the
            // annotation has a location at (0,0,0) even when no owner view is set yet.
            base.Construct();
            ConstructMembers();
            //Sets axis references.
            UpdateAxesFromOwner();
        }
        /// <summary>
        /// Constructs the internal data members and subNodes.
        /// </summary>
        private void ConstructMembers()
        {
            // The point is given this annotation as its owner, so edits made to it can be relayed
            // back here.
            this.m_locationAxisValues = new PointDoubleXYZ(this, 0, 0, 0);
        }

        /// <summary>
        /// Assign the specified level value structure and handle its change events
        /// </summary>
        /// <param name="value"></param>
        private void SetLocationAxisValue(PointDoubleXYZ value)
        {
            // The assigned point is adopted as it is, without copying. A null value is replaced by
            // a fresh (0,0,0) point, so m_locationAxisValues is never left null by this setter.
            this.m_locationAxisValues = value;
            // A non-null point is re-owned so that its property changes reach this annotation.
            if (this.m_locationAxisValues != null)
                this.m_locationAxisValues.SetSubNodeOwners(this);
            else
                ConstructMembers();
        }
        
        /// <summary>
        /// Updates internal references to axis objects based on members m_xAxisBinding, m_yAxisBinding and m_zAxisBinding
        /// </summary>
        protected virtual void UpdateAxesFromOwner()
        {
            // Without an owner the cached axes keep their previous values, which may still be
            // null. They are filled in once an owner is attached and SetSubNodeOwners runs.
            if (this.m_owner != null)
            {
                // The owner is treated as a View3D, and the primary or secondary axis fields of
                // that view are read for each of the three dimensions.
                Arction.LightningChartUltimate.Views.View3D.View3D ownerView = this.m_owner as Arction.LightningChartUltimate.Views.View3D.View3D;

                // Any binding other than Primary selects the secondary axis. The same rule applies
                // to Y and Z below.
                if (this.m_xAxisBinding == Axis3DBinding.Primary)
                    this.m_requestedXAxis = ownerView.m_XAxisPrimary3D;
                else
                    this.m_requestedXAxis = ownerView.m_XAxisSecondary3D;

                if (this.m_yAxisBinding == Axis3DBinding.Primary)
                    this.m_requestedYAxis = ownerView.m_YAxisPrimary3D;
                else
                    this.m_requestedYAxis = ownerView.m_YAxisSecondary3D;

                if (this.m_zAxisBinding == Axis3DBinding.Primary)
                    this.m_requestedZAxis = ownerView.m_ZAxisPrimary3D;
                else
                    this.m_requestedZAxis = ownerView.m_ZAxisSecondary3D;
            }
        }
        #endregion

        #region Operational

        /// <summary>
        /// Returns owner view.
        /// </summary>
        [Browsable(false)]
        [Description("Owner view.")]
        public Arction.LightningChartUltimate.Views.View3D.View3D OwnerView
        {
            // Returns null when there is no owner or when the owner is not a View3D.
            get
            {
                return this.m_owner as Arction.LightningChartUltimate.Views.View3D.View3D;
            }
        }

        /// <summary>
        /// Does the calculation for the translation and its affect to AxisValue.
        /// </summary>
        protected override void MoveTargetLocationByMouse(float fMouseX, float fMouseY, PointFloat vMouseDownFromTargetRenderCenter)
        {
            // In axis-value mode the drag is solved in 3D world space. In screen mode the target
            // simply follows the mouse position.
            if (m_targetCoordSystem == AnnotationTargetCoordinates.AxisValues)
            {
                Arction.LightningChartUltimate.Views.View3D.View3D ownerView = this.m_owner as Arction.LightningChartUltimate.Views.View3D.View3D;
                // The current target is converted from axis values to world coordinates, using
                // each cached axis and the view's size along that dimension.
                float fWorldX = m_requestedXAxis.AxisPositionFromValue(this.m_pnTargetAxisValues.m_dX, ownerView.m_dimensions.m_fX);
                float fWorldY = m_requestedYAxis.AxisPositionFromValue(this.m_pnTargetAxisValues.m_dY, ownerView.m_dimensions.m_fY);
                float fWorldZ = m_requestedZAxis.AxisPositionFromValue(this.m_pnTargetAxisValues.m_dZ, ownerView.m_dimensions.m_fZ);
                Vector3 annotationTargetWorldPos = new Vector3(fWorldX, fWorldY, fWorldZ);
                // This is the pick ray through the mouse position in world space.
                Ray vMouseRayWorldWithoutModelTransformation = ownerView.m_graphics.GetPickRayWorldWithoutIdentityTransform(new Vector2(fMouseX, fMouseY));
                // New ray
                this.m_vMouseDragWorld = new Vector3(vMouseRayWorldWithoutModelTransformation.Direction.X, vMouseRayWorldWithoutModelTransformation.Direction.Y, vMouseRayWorldWithoutModelTransformation.Direction.Z);
                // The distance from the target to the camera center scales the stored drag vector
                // below: the normalized ray direction is multiplied by 1.5 times this distance.
                float fDistanceOfPointToCamera = Vector3.Distance(annotationTargetWorldPos, ownerView.m_camera.m_vCenterPoint);
                m_vMouseDragWorld.Normalize();
                m_vMouseDragWorld.X *= fDistanceOfPointToCamera * 1.5f;
                m_vMouseDragWorld.Y *= fDistanceOfPointToCamera * 1.5f;
                m_vMouseDragWorld.Z *= fDistanceOfPointToCamera * 1.5f;
                // Mouse drag plane from target position
                Vector3 inDir = annotationTargetWorldPos - ownerView.m_camera.m_vCenterPoint;
                // The drag plane passes through the current target, with its normal pointing from
                // the camera center toward the target. Dragging therefore keeps the target at a
                // constant depth along the view direction.
                m_mouseDownPlaneWorld = new Plane(annotationTargetWorldPos, inDir);
                Vector3 p2 = ownerView.m_camera.m_vCenterPoint + m_vMouseDragWorld;
                Vector3 vCollisionPointWorld;
                // When the ray misses the plane, for example when it runs parallel to it, the
                // target axis values are left unchanged.
                bool bIntersects = m_mouseDownPlaneWorld.Intersects(ref vMouseRayWorldWithoutModelTransformation, out vCollisionPointWorld);
                if (bIntersects)
                {
                    // The hit point is converted back to axis values on the same cached axes that
                    // produced the world position. Each axis is converted independently.
                    this.m_pnTargetAxisValues.m_dX = m_requestedXAxis.AxisValueFromPosition(vCollisionPointWorld.X, ownerView.m_dimensions.m_fX);                    
                    this.m_pnTargetAxisValues.m_dY = m_requestedYAxis.AxisValueFromPosition(vCollisionPointWorld.Y, ownerView.m_dimensions.m_fY);
                    this.m_pnTargetAxisValues.m_dZ = m_requestedZAxis.AxisValueFromPosition(vCollisionPointWorld.Z, ownerView.m_dimensions.m_fZ);
                }
            }
            else
            {
                // In screen-coordinate target mode the raw mouse position becomes the target, and
                // no projection is involved.
                m_targetScreenCoord.m_fX = fMouseX;
                m_targetScreenCoord.m_fY = fMouseY;
            }
        }
        /// <summary>
        /// Stores the current location axis values when the mouse is over the resize nib.
        /// </summary>
        protected override void HandleMouseOverResizeNib()
        {
            base.HandleMouseOverResizeNib();
            // The location is snapshotted only when it is held as axis values, so it can be
            // compared or restored while the resize nib is dragged.
            if (m_locationCoordSystem == CoordinateSystem.AxisValues)
            {
                m_vMouseDragWorldOld.m_dX = this.m_locationAxisValues.m_dX;
                m_vMouseDragWorldOld.m_dY = this.m_locationAxisValues.m_dY;
                m_vMouseDragWorldOld.m_dZ = this.m_locationAxisValues.m_dZ;
            }
        }
        /// <summary>
        /// Overrides the wheel scrolling and handles the change.
        /// </summary>
        protected override void HandleMouseWheelStateChanged(int change, MouseEventType eventType)
        {
            if (eventType == MouseEventType.WheelScrolled)
            {
                // Only the sign of the wheel change matters. For example, with m_fWheelChangeStep
                // = 2, a change of -120 gives -2 and a change of 120 gives +2, whatever the
                // magnitude.
                m_fWheelChangeStepThisTime = (float)((change < 0 ? -(m_fWheelChangeStep) : (m_fWheelChangeStep)));
                ApplyWheelChangeOnTarget();
            }
        }
        /// <summary>
        /// Moves the target along the mouse ray by the wheel step.
        /// </summary>
        protected override void ApplyWheelChangeOnTarget()
        {
            // The drag plane stored by the last MoveTargetLocationByMouse is normalized in place.
            m_mouseDownPlaneWorld.Normalize();
            Arction.LightningChartUltimate.Views.View3D.View3D viewAsView3D = this.m_owner as Arction.LightningChartUltimate.Views.View3D.View3D;
            // The target is converted to world space so that the step can be applied along the
            // mouse ray in world units.
            float fWorldX = m_requestedXAxis.AxisPositionFromValue(this.m_pnTargetAxisValues.m_dX, viewAsView3D.m_dimensions.m_fX);
            float fWorldY = m_requestedYAxis.AxisPositionFromValue(this.m_pnTargetAxisValues.m_dY, viewAsView3D.m_dimensions.m_fY);
            float fWorldZ = m_requestedZAxis.AxisPositionFromValue(this.m_pnTargetAxisValues.m_dZ, viewAsView3D.m_dimensions.m_fZ);
            Vector3 annotationTargetWorldPos = new Vector3(fWorldX, fWorldY, fWorldZ);
            float fDistanceOfPointToCamera = Vector3.Distance(annotationTargetWorldPos, viewAsView3D.m_camera.m_vCenterPoint);
            // The mouse position comes from m_iMouseX and m_iMouseY, the last stored mouse
            // coordinates, because this method gets no position of its own.
            Ray vMouseRayWorldWithoutModelTransformation = viewAsView3D.m_graphics.GetPickRayWorldWithoutIdentityTransform(new Vector2(m_iMouseX, m_iMouseY));
            // New ray
            m_vMouseDragWorld = new Vector3(vMouseRayWorldWithoutModelTransformation.Direction.X, vMouseRayWorldWithoutModelTransformation.Direction.Y, vMouseRayWorldWithoutModelTransformation.Direction.Z);
            // After normalization the step is in world units along the ray. For example, with the
            // target at world (10,0,0), a ray direction of (0,0,1) and a step of +2, the target
            // moves to world (10,0,2) before it is converted back to axis values.
            m_vMouseDragWorld.Normalize();
            float fMoveByX = m_vMouseDragWorld.X * m_fWheelChangeStepThisTime;
            float fMoveByY = m_vMouseDragWorld.Y * m_fWheelChangeStepThisTime;
            float fMoveByZ = m_vMouseDragWorld.Z * m_fWheelChangeStepThisTime;
            // Each moved world coordinate is mapped back to an axis value on the same bound axis.
            this.m_pnTargetAxisValues.m_dX = m_requestedXAxis.AxisValueFromPosition(fWorldX + fMoveByX, viewAsView3D.m_dimensions.m_fX);
            this.m_pnTargetAxisValues.m_dY = m_requestedYAxis.AxisValueFromPosition(fWorldY + fMoveByY, viewAsView3D.m_dimensions.m_fY);
            this.m_pnTargetAxisValues.m_dZ = m_requestedZAxis.AxisValueFromPosition(fWorldZ + fMoveByZ, viewAsView3D.m_dimensions.m_fZ);
            // The change is reported with flags 0 so the owner re-evaluates the annotation after a
            // wheel move.
            this.ChildPropertyChanged(this, this, 0, "");
        }
        /// <summary>
        /// Switches the location to screen coordinates when the annotation is moved by mouse.
        /// </summary>
        protected override void AdjustLocationAxisValueByMouseMove(int iMouseOverSweepPageIndex)
        {
            // Moving the annotation by mouse always switches its location to screen coordinates.
            // The sweep page index is not used here.
            this.m_locationCoordSystem = CoordinateSystem.ScreenCoordinates;
        }
        /// <summary>
        /// Sets wheel change to zero.
        /// </summary>
        protected override void ResetWheelState()
        {
            // Clearing the per-event step keeps a later ApplyWheelChangeOnTarget call from
            // reapplying the last wheel movement.
            this.m_fWheelChangeStepThisTime = 0;
        }

        #endregion

        #region Rendering

        /// <summary>
        /// Uses view renderer to draw a crosshair sweep object.
        /// </summary>
        internal override void BuildCrosshairForPoint()
        {
            Arction.LightningChartUltimate.Views.View3D.View3D ownerView = this.m_owner as Arction.LightningChartUltimate.Views.View3D.View3D;
            float fWorldX = m_requestedXAxis.AxisPositionFromValue(this.m_pnTargetAxisValues.m_dX, ownerView.m_dimensions.m_fX);
            float fWorldY = m_requestedYAxis.AxisPositionFromValue(this.m_pnTargetAxisValues.m_dY, ownerView.m_dimensions.m_fY);
            float fWorldZ = m_requestedZAxis.AxisPositionFromValue(this.m_pnTargetAxisValues.m_dZ, ownerView.m_dimensions.m_fZ);
            // The axis minimum and maximum are converted to world positions so that each crosshair
            // line spans the full range of its axis.
            float fWorldMinX = m_requestedXAxis.AxisPositionFromValue(m_requestedXAxis.m_dMinimum, ownerView.m_dimensions.m_fX);
            float fWorldMaxX = m_requestedXAxis.AxisPositionFromValue(m_requestedXAxis.m_dMaximum, ownerView.m_dimensions.m_fX);
            float fWorldMinY = m_requestedYAxis.AxisPositionFromValue(m_requestedYAxis.m_dMinimum, ownerView.m_dimensions.m_fY);
            float fWorldMaxY = m_requestedYAxis.AxisPositionFromValue(m_requestedYAxis.m_dMaximum, ownerView.m_dimensions.m_fY);
            float fWorldMinZ = m_requestedZAxis.AxisPositionFromValue(m_requestedZAxis.m_dMinimum, ownerView.m_dimensions.m_fZ);
            float fWorldMaxZ = m_requestedZAxis.AxisPositionFromValue(m_requestedZAxis.m_dMaximum, ownerView.m_dimensions.m_fZ);
            LineStyle lsCrosshair = new LineStyle(null);
            // The six points form three pairs, one line per axis. Each line runs from that axis's
            // minimum to its maximum through the target, while the other two coordinates stay at
            // the target's values.
            Vector3[] vecPositions = new Vector3[] 
            {
                new Vector3(fWorldMinX, fWorldY, fWorldZ),
                new Vector3(fWorldMaxX, fWorldY, fWorldZ),
                new Vector3(fWorldX, fWorldMinY, fWorldZ),
                new Vector3(fWorldX, fWorldMaxY, fWorldZ),
                new Vector3(fWorldX, fWorldY, fWorldMinZ),
                new Vector3(fWorldX, fWorldY, fWorldMaxZ),
            };
            // The built sweep is cached in m_targetCrosshair. ChildPropertyChanged clears it when
            // the crosshair line style changes.
            m_targetCrosshair = ownerView.m_graphics.m_rd.CreateLineSeriesSweep(vecPositions, true, this.m_lineStyleTargetCrosshair);
        }
        /// <summary>
        /// Calculates and returns screen coordinates for total arrow target.
        /// </summary>
        internal override PointFloat GetScreenCoordinatesForArrowTarget(double dViewWidth, double dViewHeight)
        {
            if (m_targetCoordSystem == AnnotationTargetCoordinates.AxisValues)
            {
                // Without an owner there is no projection available, so the origin is returned.
                if (m_owner == null)
                {
                    return new PointFloat(0, 0);
                }

                Arction.LightningChartUltimate.Views.View3D.View3D ownerView3D = this.m_owner as Arction.LightningChartUltimate.Views.View3D.View3D;

                // The target axis values are mapped to world space through the bound axes and then
                // projected to view coordinates. The width and height parameters are not used in
                // this path.
                float fWorldX = m_requestedXAxis.AxisPositionFromValue(this.m_pnTargetAxisValues.m_dX, ownerView3D.m_dimensions.m_fX);
                float fWorldY = m_requestedYAxis.AxisPositionFromValue(this.m_pnTargetAxisValues.m_dY, ownerView3D.m_dimensions.m_fY);
                float fWorldZ = m_requestedZAxis.AxisPositionFromValue(this.m_pnTargetAxisValues.m_dZ, ownerView3D.m_dimensions.m_fZ);

                Vector2 vPos = ownerView3D.ProjectWorldPositionToView(new Vector3(fWorldX, fWorldY, fWorldZ));
                return new PointFloat(vPos.X, vPos.Y);
            }
            else
            {
                // In screen mode the stored target coordinates are returned unchanged.
                return new PointFloat(m_targetScreenCoord.m_fX, m_targetScreenCoord.m_fY);
            }
        }
        /// <summary>
        /// Calculates and returns screen coordinates for total arrow base.
        /// </summary>
        internal override PointFloat GetScreenCoordinatesForArrowBase(double dViewWidth, double dViewHeight)
        {
            PointFloat t_ptRenderingCenterOut;
            t_ptRenderingCenterOut.X = 0f;
            t_ptRenderingCenterOut.Y = 0f;
            // Without an owner every mode yields (0,0).
            if (this.m_owner == null) return t_ptRenderingCenterOut;

            if (this.m_locationCoordSystem == CoordinateSystem.AxisValues)
            {
                Arction.LightningChartUltimate.Views.View3D.View3DBase ownerView = this.m_owner as Arction.LightningChartUltimate.Views.View3D.View3DBase;
                // When the owner is not a View3DBase, axis-value mode falls through and returns
                // (0,0).
                if (ownerView != null)
                {
                    float fWorldX = m_requestedXAxis.AxisPositionFromValue(this.m_locationAxisValues.X, ownerView.m_dimensions.m_fX);
                    float fWorldY = m_requestedYAxis.AxisPositionFromValue(this.m_locationAxisValues.Y, ownerView.m_dimensions.m_fY);
                    float fWorldZ = m_requestedZAxis.AxisPositionFromValue(this.m_locationAxisValues.Z, ownerView.m_dimensions.m_fZ);
                    Vector2 vPos = ownerView.ProjectWorldPositionToView(new Vector3(fWorldX, fWorldY, fWorldZ));
                    return new PointFloat(vPos.X, vPos.Y);
                }
            }
            else if (this.m_locationCoordSystem == CoordinateSystem.ScreenCoordinates)
            {
                t_ptRenderingCenterOut.X = this.m_pnLocationScreenCoords.m_fX;
                t_ptRenderingCenterOut.Y = this.m_pnLocationScreenCoords.m_fY;
            }
            else if (this.m_locationCoordSystem == CoordinateSystem.RelativeCoordinatesToTarget)
            {
                // The base is placed at an offset from the target's screen position. For example,
                // a target at (200,150) with an offset of (30,-20) puts the base at (230,130).
                t_ptRenderingCenterOut = GetScreenCoordinatesForArrowTarget(-1, -1);	// -1 -> this view.
                t_ptRenderingCenterOut.X += this.m_pnLocationRelativeOffset.X;
                t_ptRenderingCenterOut.Y += this.m_pnLocationRelativeOffset.Y;
            }

            // Any location mode not handled above also returns (0,0).
            return t_ptRenderingCenterOut;
        }

        #endregion

        #region Event Propagation
        /// <summary>
        /// Calls reference to an event LocationAxisValuesChangedByMouse.
        /// </summary>
        internal override void HandleLocationAxisValuesChangedByMouseEvent(ref bool cancelRendering)
        {
            // Subscribers receive the current location axis values and the same cancelRendering
            // flag by reference, so a handler can set it to change the caller's decision.
            if (this.LocationAxisValuesChangedByMouse != null)
            {
                this.LocationAxisValuesChangedByMouse(this, m_locationAxisValues.X, m_locationAxisValues.Y, m_locationAxisValues.Z, ref cancelRendering);
            }
        }
        #endregion

        #region ISChildNode
        /// <summary>
        /// Handles child propety change.
        /// </summary>
        public override void ChildPropertyChanged(object relayer, object source, uint flags, string param)
        {
            // A change in the crosshair line style discards the cached sweep so that it is built
            // again with the new style.
            if (relayer == m_lineStyleTargetCrosshair)
            {
                //Want to get a new sweep
                this.m_targetCrosshair = null;
            }

            // Need to report a change
            base.ChildPropertyChanged(this, source, flags, param);
        }
        /// <summary>
        /// Sets subnode owners and a flag in subnode structures for them to have property change event triggered, if changes real.
        /// </summary>
        public override bool SetSubNodeOwners(IChartNode ownerNode)
        {
            // The axis references are refreshed after the base call whether or not it reported a
            // change, so a newly attached owner always provides the cached axes. When the base
            // reports a change, the first slot of m_bSNC is set to true if the array exists;
            // otherwise a new two-element array is created with both entries false.
            bool t_bResult = base.SetSubNodeOwners(ownerNode);

            if (t_bResult)
            {
                //Reference event forwarding flag assignment.
                if (m_bSNC != null)
                {
                    m_bSNC[0] = true;
                }
                else
                {
                    m_bSNC = new bool[2];
                }
            }

            //Set axis references.
            UpdateAxesFromOwner();

            return t_bResult;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Location coordinates as axis values.
        /// </summary>
        [Description("Location as axis values.")]
        public PointDoubleXYZ LocationAxisValues
        {
            get
            {
                return this.m_locationAxisValues;
            }
            set
            {
                // The new point is adopted first, or replaced by (0,0,0) when it is null, and the
                // change is then reported so the owner can lay out again.
                SetLocationAxisValue(value);
                // Something has changed, ask owner(s) to evaluate and possible relayout
                this.ChildPropertyChanged(this, this, 0, "");
            }
        }

        /// <summary>
        /// X axis binding.
        /// </summary>
        [Description("X axis binding.")]
        [DefaultValue(Axis3DBinding.Primary)]
        public Axis3DBinding XAxisBinding
        {
            get
            {
                return this.m_xAxisBinding;
            }
            set
            {
                // The binding is always stored. The cached axis is swapped immediately only when
                // the owner is a View3D; otherwise it is resolved later by UpdateAxesFromOwner.
                this.m_xAxisBinding = value;
                Arction.LightningChartUltimate.Views.View3D.View3D ownerView = this.m_owner as Arction.LightningChartUltimate.Views.View3D.View3D;
                if (ownerView != null)
                {
                    if (this.m_xAxisBinding == Axis3DBinding.Primary)
                        this.m_requestedXAxis = ownerView.m_XAxisPrimary3D;
                    else
                        this.m_requestedXAxis = ownerView.m_XAxisSecondary3D;
                }
                // The change is reported with flag value 96.
                this.ChildPropertyChanged(this, this, 96, "");
            }
        }

        /// <summary>
        /// Y axis binding.
        /// </summary>
        [DefaultValue(Axis3DBinding.Primary)]
        [Description("Y axis binding.")]
        public Axis3DBinding YAxisBinding
        {
            get
            {
                return this.m_yAxisBinding;
            }
            set
            {
                this.m_yAxisBinding = value;
                Arction.LightningChartUltimate.Views.View3D.View3D ownerView = this.m_owner as Arction.LightningChartUltimate.Views.View3D.View3D;
                if (ownerView != null)
                {
                    if (this.m_yAxisBinding == Axis3DBinding.Primary)
                        this.m_requestedYAxis = ownerView.m_YAxisPrimary3D;
                    else
                        this.m_requestedYAxis = ownerView.m_YAxisSecondary3D;
                }
                // The Y binding change is reported with flag value 4192, unlike the X and Z
                // setters, which pass 96.
                this.ChildPropertyChanged(this, this, 4192, "");
            }
        }

        /// <summary>
        /// Z axis binding.
        /// </summary>
        [DefaultValue(Axis3DBinding.Primary)]
        [Description("Z axis binding.")]
        public Axis3DBinding ZAxisBinding
        {
            get
            {
                return this.m_zAxisBinding;
            }
            set
            {
                this.m_zAxisBinding = value;
                Arction.LightningChartUltimate.Views.View3D.View3D ownerView = this.m_owner as Arction.LightningChartUltimate.Views.View3D.View3D;
                if (ownerView != null)
                {
                    if (this.m_zAxisBinding == Axis3DBinding.Primary)
                        this.m_requestedZAxis = ownerView.m_ZAxisPrimary3D;
                    else
                        this.m_requestedZAxis = ownerView.m_ZAxisSecondary3D;
                }
                // The change is reported with flag value 96, the same as the X binding setter.
                this.ChildPropertyChanged(this, this, 96, "");
            }
        }
        #endregion
    }

    #endregion
}
