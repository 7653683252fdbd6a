/*
 * Places an annotation in a ViewPie3D, where target values are used directly as world coordinates
 * instead of going through axes. The arrow target is either projected from those world coordinates
 * or taken from screen coordinates, and the arrow base is either an absolute screen point or an
 * offset from the target. Mouse drags snap the target to the midpoint of a pie slice under the
 * mouse; when no slice is hit, the target moves within a plane through the current target. The
 * mouse wheel pushes the target along the pick ray. The crosshair is built from endpoints
 * projected to screen space, and its line style is tinted yellow at construction.
 */
namespace Arction.LightningChartUltimate.Annotations
{
    #region Using
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.ComponentModel.Design.Serialization;
    using System.Drawing;
    using Arction.LightningChartUltimate;
    using Arction.LightningChartUltimate.ChartFunctions;
    using Arction.LightningChartUltimate.TextLayeringAndPositioning;
    using Arction.LightningChartUltimate.TypeConverters;
    using SharpDX;
    using System.Windows.Forms;
    using Arction.LightningChartUltimate.Views.ViewPie3D;
    using SharpDX.Toolkit.Graphics;
    using Arction.LightningChartUltimate.SweepObjects;
    #endregion


    #region Annotation3D
    /// <summary>
    /// Annotation for 3D views.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(GeneralTypeConverter))]
    [Description("Annotation for 3D views.")]
    public class Annotation3DPie : Annotation3DBase
    {
        #region Internal Declarations
        /// <exclude/>
        internal CoordinateSystem3DPie m_locationCoordSystem;//A coordinate system type reference, defining which coordinate system is the value to be set to located in.
        /// <exclude/>
        [NonSerialized]
        internal Sweep3DObject m_targetCrosshair;
        /// <exclude/>
        [NonSerialized]
        private Vector3 m_vMouseDragWorld;
        /// <exclude/>
        [NonSerialized]
        private Plane m_mouseDownPlaneWorld;

        #endregion

        #region Constructing

        /// <summary>
        /// Default constuctor
        /// </summary>
        public Annotation3DPie()
            : base()
        {
        }
        /// <summary>
        /// Constructs the object with the specified owner view
        /// </summary>
        /// <param name="owner">Owner view</param>
        public Annotation3DPie(ViewPie3D owner)
            : base(owner)
        {
            // The owner is also kept in m_viewPie3DOwner, in addition to the reference set by the
            // base constructor.
            this.m_viewPie3DOwner = owner;
        }
        /// <exclude/>
        protected override void Construct()
        {
            // The base construction runs first so that the crosshair line style exists before its
            // color is changed.
            base.Construct();
            // The crosshair is drawn in yellow with alpha 150 out of 255, so it is partly
            // transparent.
            m_lineStyleTargetCrosshair.m_color = Color.FromArgb(150, Color.Yellow);
        }
        #endregion

        #region Operational

        /// <summary>
        /// Owner view.
        /// </summary>
        [Browsable(false)]
        [Description("Owner view.")]
        public ViewPie3D OwnerView
        {
            // Returns null when there is no owner or when the owner is not a ViewPie3D.
            get { return this.m_owner as ViewPie3D; }
        }

        /// <summary>
        /// Calculates and returns screen coordinates for the arrow target.
        /// </summary>
        internal override PointFloat GetScreenCoordinatesForArrowTarget(double dViewWidth, double dViewHeight)
        {
            // In axis-value mode the target values are used as world coordinates and projected
            // straight to the view, because pie views have no axes to convert through.
            if (m_targetCoordSystem == AnnotationTargetCoordinates.AxisValues)
            {
                if (m_owner == null)
                {
                    return new PointFloat(0, 0);
                }
                // Each double coordinate is narrowed to float for the projection. The owner is
                // treated as a View3DBase for this call.
                Vector2 vPos = (m_owner as Arction.LightningChartUltimate.Views.View3D.View3DBase).ProjectWorldPositionToView(new Vector3((float)this.m_pnTargetAxisValues.X, (float)this.m_pnTargetAxisValues.Y, (float)this.m_pnTargetAxisValues.Z));
                return new PointFloat(vPos.X, vPos.Y);
            }
            else
            {
                // In screen mode the stored target coordinates are returned unchanged.
                return new PointFloat(m_targetScreenCoord.m_fX, m_targetScreenCoord.m_fY);
            }
        }
        /// <summary>
        /// Determines and returns screen coordinates using the global logical position of the annotation triangle and the specific logical position of the annotation text with border rectangle.
        /// </summary>
        internal override PointFloat GetScreenCoordinatesForArrowBase(double dViewWidth, double dViewHeight)
        {

            // The location mode checked here is this class's own CoordinateSystem3DPie field, not
            // the inherited m_locationCoordSystem used by Annotation3D.
            PointFloat t_ptRenderingCenterOut;
            t_ptRenderingCenterOut.X = 0f;
            t_ptRenderingCenterOut.Y = 0f;

            //If screen coordinates.
            if (this.m_locationCoordSystem == CoordinateSystem3DPie.ScreenCoordinates)
            {
                //Return location point.
                t_ptRenderingCenterOut.X = this.m_pnLocationScreenCoords.m_fX;
                // The base is the stored absolute screen point.
                t_ptRenderingCenterOut.Y = this.m_pnLocationScreenCoords.m_fY;


            }
            //if relative coordinates to target.
            else if (this.m_locationCoordSystem == CoordinateSystem3DPie.RelativeCoordinatesToTarget)
            {

                // The base is placed at an offset from the projected target. For example, a target
                // at (120,80) with an offset of (-40,10) gives (80,90). Any other mode returns
                // (0,0).
                t_ptRenderingCenterOut = GetScreenCoordinatesForArrowTarget(-1, -1);	// -1 -> this view.
                t_ptRenderingCenterOut.X += this.m_pnLocationRelativeOffset.X;
                t_ptRenderingCenterOut.Y += this.m_pnLocationRelativeOffset.Y;
            }

            return t_ptRenderingCenterOut;
        }
        /// <summary>
        /// Creates a line sweep around a target point.
        /// </summary>
        internal override void BuildCrosshairForPoint()
        {
            // Target values are read as world coordinates without any axis mapping.
            float fWorldX = (float)m_pnTargetAxisValues.m_dX;
            float fWorldY = (float)m_pnTargetAxisValues.m_dY;
            float fWorldZ = (float)m_pnTargetAxisValues.m_dZ;
            ViewPie3D viewAsPie = this.m_owner as ViewPie3D;
            // Each crosshair line spans the view's full size, centered on the origin. For example,
            // a dimension X of 100 makes the X line run from -50 to 50.
            float fWorldMinX = -viewAsPie.m_dimensions.m_fX / 2;
            float fWorldMaxX = viewAsPie.m_dimensions.m_fX / 2;
            float fWorldMinY = -viewAsPie.m_dimensions.m_fY / 2;
            float fWorldMaxY = viewAsPie.m_dimensions.m_fY / 2;
            float fWorldMinZ = -viewAsPie.m_dimensions.m_fZ / 2;
            float fWorldMaxZ = viewAsPie.m_dimensions.m_fZ / 2;


            Vector3[] vecPositions = new Vector3[] 
            {
                new Vector3(fWorldMinX, fWorldY, fWorldZ),
                new Vector3(fWorldMaxX, fWorldY, fWorldZ),
                new Vector3(fWorldX, fWorldMinY, fWorldZ),
                new Vector3(fWorldX, fWorldMaxY, fWorldZ),
                new Vector3(fWorldX, fWorldY, fWorldMinZ),
                new Vector3(fWorldX, fWorldY, fWorldMaxZ),
            };

            // This list is created but not filled or passed on within this method.
            List<Sweep3DObject> crossHairsAndAnimations = new List<Sweep3DObject>();
            int pointCount = vecPositions.Length;
            PointFloat[] points = new PointFloat[pointCount];
            // Each of the six endpoints is projected to view coordinates, so the crosshair is
            // built from 2D screen points rather than the 3D positions used by Annotation3D.
            for (int l = 0; l < pointCount; l++)
            {
                Vector2 vproj = viewAsPie.ProjectWorldPositionToView(vecPositions[l]);
                points[l] = new PointFloat(vproj.X, vproj.Y);
            }

            // The resulting sweep is cached in m_targetCrosshair.
            m_targetCrosshair = viewAsPie.m_graphics.m_rd.CreateLineSeriesSweep(points, true, m_lineStyleTargetCrosshair, false, false);
            
        }

        /// <summary>
        /// Does the calculation for the translation and its affect to AxisValue.
        /// </summary>
        protected override void MoveTargetLocationByMouse(float fMouseX, float fMouseY, PointFloat vMouseDownFromTargetRenderCenter)
        {
            // In axis-value mode the drag resolves a 3D world target. Otherwise the target simply
            // follows the mouse.
            if (m_targetCoordSystem == AnnotationTargetCoordinates.AxisValues)
            {
                Arction.LightningChartUltimate.Views.ViewPie3D.ViewPie3D ownerView = this.m_owner as Arction.LightningChartUltimate.Views.ViewPie3D.ViewPie3D;
                Vector3 annotationTargetWorldPos = new Vector3((float)m_pnTargetAxisValues.m_dX, (float)m_pnTargetAxisValues.m_dY, (float)m_pnTargetAxisValues.m_dZ);

                // The graphics distance model is set to the pie view before the pick ray is built,
                // so the ray is computed for this view.
                ownerView.m_graphics.m_eCurrentDistanceModel = ownerView.m_graphics.m_viewPie3D;
                Ray vMouseRayWorldWithoutModelTransformation = ownerView.m_graphics.GetPickRayWorldWithoutIdentityTransform(new Vector2(fMouseX, fMouseY));
                // New ray

                this.m_vMouseDragWorld = new Vector3(vMouseRayWorldWithoutModelTransformation.Direction.X, vMouseRayWorldWithoutModelTransformation.Direction.Y, vMouseRayWorldWithoutModelTransformation.Direction.Z);
                m_vMouseDragWorld.Normalize();
                // A hit test along the pick ray at the integer mouse position looks for an object
                // under the cursor.
                object result = ownerView.GetObjectsColliding((int)fMouseX, (int)fMouseY, MouseButtons.None, vMouseRayWorldWithoutModelTransformation);
                if (result != null)
                {
                    // The colliding object is treated as a PieSlice.
                    PieSlice result3 = (PieSlice)result;

                    annotationTargetWorldPos = new Vector3(m_vMouseDragWorld.X * result3.m_fMouseCollisionDistance, m_vMouseDragWorld.Y * result3.m_fMouseCollisionDistance, m_vMouseDragWorld.Z * result3.m_fMouseCollisionDistance);

                    // The target snaps to the slice's midpoint, not to the exact point that was
                    // hit, so dragging over a slice always lands on the same spot.
                    this.m_pnTargetAxisValues.m_dX = result3.m_pnMidPoint.X;
                    this.m_pnTargetAxisValues.m_dY = result3.m_pnMidPoint.Y;
                    this.m_pnTargetAxisValues.m_dZ = result3.m_pnMidPoint.Z;
                }
                else
                {
                    // With no hit, the stored drag vector is scaled to 1.5 times the target's
                    // distance from the camera center.
                    float fDistanceOfPointToCamera = Vector3.Distance(annotationTargetWorldPos, ownerView.m_camera.m_vCenterPoint);
                    m_vMouseDragWorld *= fDistanceOfPointToCamera * 1.5f;
                    // Mouse drag plane from target position
                    Vector3 inDir = annotationTargetWorldPos - ownerView.m_camera.m_vCenterPoint;
                    // The plane through the target has its normal pointing from the camera center
                    // toward the target. Its D term is then replaced by the target's distance to
                    // the camera center.
                    this.m_mouseDownPlaneWorld = new Plane(annotationTargetWorldPos, inDir);
                    this.m_mouseDownPlaneWorld.D = fDistanceOfPointToCamera;

                    Vector3 p2 = ownerView.m_camera.m_vCenterPoint + m_vMouseDragWorld;
                    Vector3 vCollisionPointWorld;
                    // The mouse ray is intersected with that plane. When there is no intersection,
                    // the target is left where it was.
                    bool bIntersects = m_mouseDownPlaneWorld.Intersects(ref vMouseRayWorldWithoutModelTransformation, out vCollisionPointWorld);
                    if (bIntersects)
                    {

                        // The hit point is stored directly as the target values, because in this
                        // view they are world coordinates.
                        this.m_pnTargetAxisValues.m_dX = vCollisionPointWorld.X;
                        this.m_pnTargetAxisValues.m_dY = vCollisionPointWorld.Y;
                        this.m_pnTargetAxisValues.m_dZ = vCollisionPointWorld.Z;
                    }
                }
            }
            else
            {
                // In screen-coordinate target mode the raw mouse position becomes the target.
                m_targetScreenCoord.m_fX = fMouseX;
                m_targetScreenCoord.m_fY = fMouseY;
            }
        }
        /// <summary>
        /// Overrides the wheel scrolling and handles the change.
        /// </summary>
        protected override void HandleMouseWheelStateChanged(int change, MouseEventType eventType)
        {
            if (eventType == MouseEventType.WheelScrolled)
            {


                // Only the sign of the wheel change is used. For example, a step of 0.5 becomes
                // -0.5 for any negative change.
                m_fWheelChangeStepThisTime = (float)((change < 0 ? -(m_fWheelChangeStep) : (m_fWheelChangeStep)));
                ApplyWheelChangeOnTarget();
            }
        }
        /// <summary>
        /// Moves the target along the mouse ray by the wheel step.
        /// </summary>
        protected override void ApplyWheelChangeOnTarget()
        {

            // The target values act as world coordinates here, so they are used without
            // conversion.
            Arction.LightningChartUltimate.Views.ViewPie3D.ViewPie3D ownerView = this.m_owner as Arction.LightningChartUltimate.Views.ViewPie3D.ViewPie3D;
            float fWorldX = (float)m_pnTargetAxisValues.m_dX;
            float fWorldY = (float)m_pnTargetAxisValues.m_dY;
            float fWorldZ = (float)m_pnTargetAxisValues.m_dZ;
            Vector3 annotationTargetWorldPos = new Vector3(fWorldX, fWorldY, fWorldZ);
            float fDistanceOfPointToCamera = Vector3.Distance(annotationTargetWorldPos, ownerView.m_camera.m_vCenterPoint);
            // The direction comes from the last stored mouse position, m_iMouseX and m_iMouseY.
            Ray vMouseRayWorldWithoutModelTransformation = ownerView.m_graphics.GetPickRayWorldWithoutIdentityTransform(new Vector2(m_iMouseX, m_iMouseY));
            // New ray

            m_vMouseDragWorld.X = vMouseRayWorldWithoutModelTransformation.Direction.X;
            m_vMouseDragWorld.Y = vMouseRayWorldWithoutModelTransformation.Direction.Y;
            m_vMouseDragWorld.Z = vMouseRayWorldWithoutModelTransformation.Direction.Z;
            // Once the direction is normalized, the step is added straight to the target values.
            // For example, a direction of (0,1,0) and a step of 0.5 raise the Y value by 0.5.
            m_vMouseDragWorld.Normalize();
            this.m_pnTargetAxisValues.m_dX += m_vMouseDragWorld.X * m_fWheelChangeStepThisTime;
            this.m_pnTargetAxisValues.m_dY += m_vMouseDragWorld.Y * m_fWheelChangeStepThisTime;
            this.m_pnTargetAxisValues.m_dZ += m_vMouseDragWorld.Z * m_fWheelChangeStepThisTime;
            // The move is reported so the owner re-evaluates the annotation.
            this.ChildPropertyChanged(this, this, 0, "");
        }
        #endregion

        #region ISChildNode

        /// <summary>
        /// Sets subnode owners and a flag in subnode structures for them to have property change event triggered, if changes real.
        /// </summary>
        /// <param name="ownerNode">Owner node.</param>
        /// <returns>TRUE if changed, FALSE if not.</returns>
        public override bool SetSubNodeOwners(IChartNode ownerNode)
        {
            // Unlike Annotation3D, no axis references are refreshed here, because the pie view
            // uses none.
            bool t_bResult = base.SetSubNodeOwners(ownerNode);

            // When the base reports a change, the first slot of m_bSNC is set to true if the array
            // exists; otherwise a new two-element array is created with both entries false.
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

            return t_bResult;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Location coordinate system.
        /// </summary>
        [Description("Location coordinate system selection.")]
        [DefaultValue(CoordinateSystem3DPie.ScreenCoordinates)]
        public CoordinateSystem3DPie LocationCoordinateSystem
        {
            get
            {
                return this.m_locationCoordSystem;
            }
            set
            {
                // The new mode takes effect the next time GetScreenCoordinatesForArrowBase runs,
                // and the change is reported with flags 0.
                this.m_locationCoordSystem = value;
                this.ChildPropertyChanged(this, this, 0, "");
            }
        }
        #endregion
    }

    #endregion
}
