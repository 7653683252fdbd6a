using System;
using System.ComponentModel;
using System.Windows;
using Arction.Wpf.Charting.Axes;
using A;
using Arction.Wpf.Charting.Views.View3D;
using Arction.Wpf.Charting.TypeConverters;
using SharpDX;

namespace Arction.Wpf.Charting.Annotations
{
    /// <summary>
    /// Annotation for 3D views. 
    /// </summary>
    [DescriptionAttribute("Annotation for 3D views.")]
    [Serializable]
    [TypeConverter(typeof(GeneralTypeConverter))]
    public partial class Annotation3D : Annotation3DBase
    {
        #region Delegates

        /// <summary>
        /// Delegate for event LocationAxisValuesChangedByMouse.
        /// </summary>
        /// <param name="sender">Sender element.</param>
        /// <param name="xValue">X axis value where the location is.</param>
        /// <param name="yValue">Y axis value where the location is.</param>
        /// <param name="zValue">Z axis value where the location is.</param>
        /// <param name="cancelRendering">Whether the rendering will be cancelled.</param>
        [DescriptionAttribute("Delegate for event LocationAxisValuesChangedByMouse.")]
        public delegate void LocationAxisValuesChangedByMouseHandler(Annotation3DBase sender, double xValue, double yValue, double zValue, ref bool cancelRendering);

        #endregion

        #region Declarations

        /// <summary>Location coordinates as axis values.</summary>
        internal PointDoubleXYZ m_locationAxisValues;

        /// <summary>
        /// Registered with a null default. The instance value is filled in by
        /// InitLocationValuesObject during Construct, so readers of m_locationAxisValues never see
        /// the null default.
        /// </summary>
        public static readonly DependencyProperty LocationAxisValuesProperty = DependencyProperty.Register(
            "LocationAxisValues",
            typeof(PointDoubleXYZ),
            typeof(Annotation3D),
            new PropertyMetadata(null, LocationAxisValuesChanged));

        /// <summary>Binding for X axis.</summary>
        internal Axis3DBinding m_xAxisBinding;

        public static readonly DependencyProperty XAxisBindingProperty = DependencyProperty.Register(
            "XAxisBinding",
            typeof(Axis3DBinding),
            typeof(Annotation3D),
            new PropertyMetadata(Axis3DBinding.Primary, XAxisBindingChanged));

        /// <summary>Binding for Y axis.</summary>
        internal Axis3DBinding m_yAxisBinding;

        public static readonly DependencyProperty YAxisBindingProperty = DependencyProperty.Register(
            "YAxisBinding",
            typeof(Axis3DBinding),
            typeof(Annotation3D),
            new PropertyMetadata(Axis3DBinding.Primary, YAxisBindingChanged));

        /// <summary>Binding for Z axis.</summary>
        internal Axis3DBinding m_zAxisBinding;

        public static readonly DependencyProperty ZAxisBindingProperty = DependencyProperty.Register(
            "ZAxisBinding",
            typeof(Axis3DBinding),
            typeof(Annotation3D),
            new PropertyMetadata(Axis3DBinding.Primary, ZAxisBindingChanged));

        /// <summary>X axis bound to this annotation.</summary>
        [NonSerialized]
        internal AxisX3D m_xAxis;

        /// <summary>Y axis bound to this annotation.</summary>
        [NonSerialized]
        internal AxisY3D m_yAxis;

        /// <summary>Z axis bound to this annotation.</summary>
        [NonSerialized]
        internal AxisZ3D m_zAxis;

        /// <summary>Line for target crosshair.</summary>
        [NonSerialized]
        internal A.LineCollection3D m_lineTargetCrosshair;

        /// <summary>Mouse movement direction on 3D scene.</summary>
        [NonSerialized]
        private Vector3 m_m3dMouseDirection;

        /// <summary>Plane for mouse movement in 3D.</summary>
        [NonSerialized]
        private Plane m_planeMouseMove3D;

        /// <summary>For event LocationAxisValuesChangedByMouse.</summary>
        [NonSerialized]
        private LocationAxisValuesChangedByMouseHandler m_LocationAxisValuesChangedByMouse;

        #endregion

        #region Construction

        /// <summary>
        /// Default constructor.
        /// </summary>
        public Annotation3D() : base()
        {
            // The backing fields mirror the dependency property defaults. The change callbacks
            // compare against these fields, so they must start equal to Primary, or a first set to
            // Primary would be treated as a change.
            this.m_xAxisBinding = Axis3DBinding.Primary;
            this.m_yAxisBinding = Axis3DBinding.Primary;
            this.m_zAxisBinding = Axis3DBinding.Primary;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="owner">Owner view.</param>
        /// <param name="xAxis">X axis binding to use.</param>
        /// <param name="yAxis">Y axis binding to use.</param>
        /// <param name="zAxis">Z axis binding to use.</param>
        public Annotation3D(Arction.Wpf.Charting.Views.View3D.View3D owner, Axis3DBinding xAxis, Axis3DBinding yAxis, Axis3DBinding zAxis) : base(owner)
        {
            this.m_xAxisBinding = xAxis;
            this.m_yAxisBinding = yAxis;
            this.m_zAxisBinding = zAxis;
            // The fields are written before SetCurrentValue. The change callback then sees field
            // equal to the new value and returns early, so the axes are not resolved here but
            // later in UpdateAxesFromOwner.
            this.SetCurrentValue(XAxisBindingProperty, m_xAxisBinding);
            this.SetCurrentValue(YAxisBindingProperty, m_yAxisBinding);
            this.SetCurrentValue(ZAxisBindingProperty, m_zAxisBinding);
        }

        /// <summary>
        /// This object has been created or loaded into memory. Initialize the object.
        /// </summary>
        protected override void Construct()
        {
            base.Construct();

            // The location object must exist before anything reads m_locationAxisValues.
            // UpdateAxesFromOwner then resolves the axes for the owner known at this point.
            this.InitLocationValuesObject();

            UpdateAxesFromOwner();
        }

        #region MVVM - Dependency Structures

        internal static void LocationAxisValuesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Annotation3D annotation = (Annotation3D)d;
            PointDoubleXYZ obj = (PointDoubleXYZ)e.NewValue;
            // This is a reference comparison, not a value comparison. It stops the callback from
            // re-entering when InitLocationValuesObject pushes the same instance back through
            // SetCurrentValue.
            if (annotation.m_locationAxisValues == obj)
                return;
            // Passing null here does not leave a null location. SetLocationAxisValues replaces it
            // with a fresh (0, 0, 0) object.
            annotation.SetLocationAxisValues(obj);
            annotation.RaisePropertyChanged(0U);
        }

        internal static void XAxisBindingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Annotation3D annotation = (Annotation3D)d;
            Axis3DBinding obj = (Axis3DBinding)e.NewValue;
            // Returns early when the field already matches, which happens when the constructor
            // pre-set the field before calling SetCurrentValue.
            if (annotation.m_xAxisBinding == obj)
                return;
            annotation.m_xAxisBinding = obj;

            // With no 3D owner yet, only the binding is stored. The axis object is resolved later
            // by UpdateAxesFromOwner when an owner is assigned.
            Arction.Wpf.Charting.Views.View3D.View3D owner = annotation.m_owner as Arction.Wpf.Charting.Views.View3D.View3D;
            if (owner != null)
            {
                if (annotation.m_xAxisBinding == Axis3DBinding.Primary)
                    annotation.m_xAxis = owner.m_XAxisPrimary3D;
                else
                    annotation.m_xAxis = owner.m_XAxisSecondary3D;
            }

            annotation.RaisePropertyChanged(96U);
        }

        internal static void YAxisBindingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Annotation3D annotation = (Annotation3D)d;
            Axis3DBinding obj = (Axis3DBinding)e.NewValue;
            // Same early return as for X: the field already matching means the new value was set
            // through the constructor path.
            if (annotation.m_yAxisBinding == obj)
                return;
            annotation.m_yAxisBinding = obj;

            // Without a 3D owner, m_yAxis keeps its previous object until SetSubNodeOwners
            // resolves it.
            Arction.Wpf.Charting.Views.View3D.View3D owner = annotation.m_owner as Arction.Wpf.Charting.Views.View3D.View3D;
            if (owner != null)
            {
                if (annotation.m_yAxisBinding == Axis3DBinding.Primary)
                    annotation.m_yAxis = owner.m_YAxisPrimary3D;
                else
                    annotation.m_yAxis = owner.m_YAxisSecondary3D;
            }

            annotation.RaisePropertyChanged(96U);
        }

        internal static void ZAxisBindingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Annotation3D annotation = (Annotation3D)d;
            Axis3DBinding obj = (Axis3DBinding)e.NewValue;
            // Same early return as for X and Y.
            if (annotation.m_zAxisBinding == obj)
                return;
            annotation.m_zAxisBinding = obj;

             // Without a 3D owner, m_zAxis keeps its previous object until SetSubNodeOwners
             // resolves it.
             Arction.Wpf.Charting.Views.View3D.View3D owner = annotation.m_owner as Arction.Wpf.Charting.Views.View3D.View3D;
            if (owner != null)
            {
                if (annotation.m_zAxisBinding == Axis3DBinding.Primary)
                    annotation.m_zAxis = owner.m_ZAxisPrimary3D;
                else
                    annotation.m_zAxis = owner.m_ZAxisSecondary3D;
            }

            annotation.RaisePropertyChanged(96U);
        }

        /// <summary>
        /// Gets and sets location as axis values. This is a dependency property.
        /// </summary>
        [DescriptionAttribute("Gets and sets location as axis values. This is a dependency property.")]
        public PointDoubleXYZ LocationAxisValues
        {
            get { return (PointDoubleXYZ)GetValue(LocationAxisValuesProperty); }
            set { SetValue(LocationAxisValuesProperty, value); }
        }

        /// <summary>
        /// Gets and sets X axis binding. This is a dependency property.
        /// </summary>
        [DefaultValue(Axis3DBinding.Primary)]
        [DescriptionAttribute("Gets and sets X axis binding. This is a dependency property.")]
        public Axis3DBinding XAxisBinding
        {
            get { return (Axis3DBinding)GetValue(XAxisBindingProperty); }
            set { SetValue(XAxisBindingProperty, value); }
        }

        /// <summary>
        /// Gets and sets Y axis binding. This is a dependency property.
        /// </summary>
        [DefaultValue(Axis3DBinding.Primary)]
        [DescriptionAttribute("Gets and sets Y axis binding. This is a dependency property.")]
        public Axis3DBinding YAxisBinding
        {
            get { return (Axis3DBinding)GetValue(YAxisBindingProperty); }
            set { SetValue(YAxisBindingProperty, value); }
        }

        /// <summary>
        /// Gets and sets Z axis binding. This is a dependency property.
        /// </summary>
        [DefaultValue(Axis3DBinding.Primary)]
        [DescriptionAttribute("Gets and sets Z axis binding. This is a dependency property.")]
        public Axis3DBinding ZAxisBinding
        {
            get { return (Axis3DBinding)GetValue(ZAxisBindingProperty); }
            set { SetValue(ZAxisBindingProperty, value); }
        }

        #endregion

        /// <summary>
        /// Set location as axis values object to it's default configuration.
        /// </summary>
        private void InitLocationValuesObject()
        {
            // Always creates a new object owned by this annotation. Every location reset therefore
            // yields (0, 0, 0) in axis values.
            m_locationAxisValues = new PointDoubleXYZ(this, 0, 0, 0);
            this.SetCurrentValue(LocationAxisValuesProperty, m_locationAxisValues);
        }

        /// <summary>
        /// Set location as axis values object by replacing a new one with specified object.
        /// </summary>
        /// <param name="newObj">New object to set.</param>
        private void SetLocationAxisValues(PointDoubleXYZ newObj)
        {
            m_locationAxisValues = newObj;
            if (m_locationAxisValues != null)
            {
                // A replacement object may have come from elsewhere. Re-parenting it makes its
                // change notifications reach this annotation.
                m_locationAxisValues.SetSubNodeOwners(this);
            }
            else
            {
                // Null is never kept. It becomes a new default point, and that point is pushed
                // back into the dependency property.
                InitLocationValuesObject();
            }
        }

        /// <summary>
        /// Update used axes object to axes objects that are owned by last known owner view.
        /// </summary>
        protected virtual void UpdateAxesFromOwner()
        {
            // Axes can only be resolved once an owner exists. Before that, m_xAxis, m_yAxis and
            // m_zAxis keep whatever they held before.
            if (m_owner == null) return;

            // The owner is not null at this point. If it is not a View3D, however, v is null and
            // the member accesses below throw.
            Arction.Wpf.Charting.Views.View3D.View3D v = m_owner as Arction.Wpf.Charting.Views.View3D.View3D;
            if (m_xAxisBinding == Axis3DBinding.Primary)
                m_xAxis = v.m_XAxisPrimary3D;
            else
                m_xAxis = v.m_XAxisSecondary3D;

            if (m_yAxisBinding == Axis3DBinding.Primary)
                m_yAxis = v.m_YAxisPrimary3D;
            else
                m_yAxis = v.m_YAxisSecondary3D;

            if (m_zAxisBinding == Axis3DBinding.Primary)
                m_zAxis = v.m_ZAxisPrimary3D;
            else
                m_zAxis = v.m_ZAxisSecondary3D;
        }

        /// <summary>
        /// Owner view.
        /// </summary>
        [Browsable(false)]
        [DescriptionAttribute("Owner view.")]
        public Arction.Wpf.Charting.Views.View3D.View3D OwnerView
        {
            get
            {
                return this.m_owner as Arction.Wpf.Charting.Views.View3D.View3D;
            }
        }

        #endregion

        #region Mouse and Animation

        /// <summary>
        /// Position where the target is being moved by mouse move.
        /// </summary>
        /// <param name="fMouseX">Mouse position relevant to view.</param>
        /// <param name="fMouseY">Mouse position relevant to view.</param>
        /// <param name="vMouseDownFromTargetRenderCenter">Mouse down position from target render position.</param>
        protected override void MoveTargetLocationByMouse(float fMouseX, float fMouseY, PointFloat vMouseDownFromTargetRenderCenter)
        {
            if (m_targetCoordSystem == AnnotationTargetCoordinates.AxisValues)
            {
                // Coordinates of 3D point.
                Arction.Wpf.Charting.Views.View3D.View3D v = m_owner as Arction.Wpf.Charting.Views.View3D.View3D;

                // Converts the current target from axis values into 3D world space. The drag plane
                // is built through this point.
                var x_3D = m_xAxis.XTB(m_pnTargetAxisValues.m_dX, v.m_dimensions.m_fX);
                var y_3D = m_yAxis.XTB(m_pnTargetAxisValues.m_dY, v.m_dimensions.m_fY);
                var z_3D = m_zAxis.XTB(m_pnTargetAxisValues.m_dZ, v.m_dimensions.m_fZ);

                Vector3 point3D = new Vector3(x_3D, y_3D, z_3D);

                SharpDX.Ray mouseDirectionRay = v.m_d3dMiscRoutines.Screen2Direction(new SharpDX.Vector2(fMouseX, fMouseY));
                m_m3dMouseDirection = new SharpDX.Vector3(mouseDirectionRay.Direction.X, mouseDirectionRay.Direction.Y, mouseDirectionRay.Direction.Z);

                // Scales the ray direction by the camera distance times 1.5. For example, with a
                // distance of 10 the vector gets length 15. The intersection below uses the ray
                // itself, not this vector.
                var distanceFromCamera = Vector3.Distance(point3D, v.m_camera.cameraPos3D);
                m_m3dMouseDirection.Normalize();
                m_m3dMouseDirection.X *= distanceFromCamera * 1.5f; // *1.5f because plane surface intersection is too early and do not find the intersection surface and the calculated new x_plane position = 0
                m_m3dMouseDirection.Y *= distanceFromCamera * 1.5f; // *1.5f because plane surface intersection is too early and do not find the intersection surface and the calculated new x_plane position = 0
                m_m3dMouseDirection.Z *= distanceFromCamera * 1.5f; // *1.5f because plane surface intersection is too early and do not find the intersection surface and the calculated new x_plane position = 0

                // Construct a plane based on the given point and normal.
                Vector3 cameraToPointDiff = point3D - v.m_camera.cameraPos3D;
                // The plane's normal points from the camera to the target, so the drag plane faces
                // the camera. Dragging therefore keeps the target's depth and moves it only across
                // the screen.
                m_planeMouseMove3D = new Plane(point3D, cameraToPointDiff);

                Vector3 intersectPoint;
                // When the ray is parallel to the plane or misses it, the target stays where it
                // was and no change is raised.
                if (m_planeMouseMove3D.Intersects(ref mouseDirectionRay, out intersectPoint))
                {
                    // Converts the world-space hit back into axis values on the bound axes.
                    m_pnTargetAxisValues.m_dX = m_xAxis.VTB(intersectPoint.X, v.m_dimensions.m_fX);
                    m_pnTargetAxisValues.m_dY = m_yAxis.VTB(intersectPoint.Y, v.m_dimensions.m_fY);
                    m_pnTargetAxisValues.m_dZ = m_zAxis.VTB(intersectPoint.Z, v.m_dimensions.m_fZ);

                    m_pnTargetAxisValues.RaiseChanged();
                }
            }
            else
            {
                // In screen-coordinate mode the target follows the mouse pixel directly, without
                // any 3D projection.
                m_targetScreenCoord.m_fX = fMouseX;
                m_targetScreenCoord.m_fY = fMouseY;
                this.m_targetScreenCoord.RaiseChanged();
            }                                                
        }

        /// <summary>
        /// When mouse is moving over the resize nib, certain actions can be performed here.
        /// </summary>
        protected override void HandleMouseOverResizeNib()
        {
            base.HandleMouseOverResizeNib();
            
            // Is the annotation's location in 3D; let's cite forth
            // the 3D axis values so that mouse events can be raised
            // in the user API.
            if (m_locationCoordSystem == CoordinateSystem.AxisValues)
            {
                // Copies the location into the mouse-over values so that mouse events report the
                // annotation's axis-value position.
                m_mouseOverAxisValues.m_dX = m_locationAxisValues.m_dX;
                m_mouseOverAxisValues.m_dY = m_locationAxisValues.m_dY;
                m_mouseOverAxisValues.m_dZ = m_locationAxisValues.m_dZ;
                m_mouseOverAxisValues.RaiseChanged();
            }
        }

        /// <summary>
        /// Property changed in the mouse wheel state.
        /// </summary>
        /// <param name="change">Change value.</param>
        /// <param name="eventType">Event type.</param>
        protected override void HandleMouseWheelStateChanged(int change, MouseEventType eventType)
        {
            if (eventType == MouseEventType.WheelScrolled)
            {
                // Only the sign of the wheel delta is used. Each notch moves by exactly
                // m_fWheelChangeStep, whatever the size of the delta.
                m_fWheelChange = change < 0 ? -m_fWheelChangeStep : m_fWheelChangeStep;
                this.ApplyWheelChangeOnTarget();
            }
        }

        /// <summary>
        /// Apply wheel state to target position.
        /// </summary>
        protected override void ApplyWheelChangeOnTarget()
        {
            // This normalization has no effect on the result, because the vector is overwritten a
            // few lines below before it is used.
            m_m3dMouseDirection.Normalize();

            // Get target coordinates in 3D world space.
            Arction.Wpf.Charting.Views.View3D.View3D v = m_owner as Arction.Wpf.Charting.Views.View3D.View3D;
            var x_3D = m_xAxis.XTB(m_pnTargetAxisValues.m_dX, v.m_dimensions.m_fX);
            var y_3D = m_yAxis.XTB(m_pnTargetAxisValues.m_dY, v.m_dimensions.m_fY);
            var z_3D = m_zAxis.XTB(m_pnTargetAxisValues.m_dZ, v.m_dimensions.m_fZ);

            // Recomputes the ray from the last known mouse position. The target is then pushed
            // along the view ray by m_fWheelChange world units, towards the camera or away from
            // it.
            SharpDX.Ray mouseDirectionRay = v.m_d3dMiscRoutines.Screen2Direction(new SharpDX.Vector2(m_iMouseX, m_iMouseY));
            m_m3dMouseDirection = new SharpDX.Vector3(mouseDirectionRay.Direction.X, mouseDirectionRay.Direction.Y, mouseDirectionRay.Direction.Z);
            m_m3dMouseDirection.Normalize();
            var xChange = m_m3dMouseDirection.X * m_fWheelChange;
            var yChange = m_m3dMouseDirection.Y * m_fWheelChange;
            var zChange = m_m3dMouseDirection.Z * m_fWheelChange;
            m_pnTargetAxisValues.m_dX = m_xAxis.VTB(x_3D + xChange, v.m_dimensions.m_fX);
            m_pnTargetAxisValues.m_dY = m_yAxis.VTB(y_3D + yChange, v.m_dimensions.m_fY);
            m_pnTargetAxisValues.m_dZ = m_zAxis.VTB(z_3D + zChange, v.m_dimensions.m_fZ);
            m_pnTargetAxisValues.RaiseChanged();
            // Relays a change with flag 0 so the owner reacts and redraws after the wheel step.
            this.ChildPropertyChanged(this, this, 0U, "");
        }

        /// <summary>
        /// Adjust the location axis value after location screen coordinates
        /// have been set by mouse move. This function can be used to
        /// set the page index for sweeping chart, for example.
        /// </summary>
        /// <param name="iMouseOverSweepPageIndex">Mouse over index for sweeping chart.</param>
        protected override void AdjustLocationAxisValueByMouseMove(int iMouseOverSweepPageIndex)
        {
            // There's no concept of page indices in 3D scene; the location
            // is switched to screen coordinates.
            m_locationCoordSystem = CoordinateSystem.ScreenCoordinates;
            // SetCurrentValue keeps any existing binding on the property while still updating its
            // value.
            this.SetCurrentValue(AnnotationBase.LocationCoordinateSystemProperty, m_locationCoordSystem);
        }

        /// <summary>
        /// Reset mouse wheel state.
        /// </summary>
        protected override void ResetWheelState()
        {
            m_fWheelChange = 0;
        }

        /// <summary>
        /// Create lines that describe respective axis projection.
        /// </summary>
        internal override void B3D_AddCrosshairToViewRenderer()
        {
            Arction.Wpf.Charting.Views.View3D.View3D v = m_owner as Arction.Wpf.Charting.Views.View3D.View3D;
            
            // Each axis line runs through the target, from that axis's minimum to its maximum.
            // This gives three segments, six points in all, with each consecutive pair forming one
            // line.
            var x_3D = m_xAxis.XTB(m_pnTargetAxisValues.m_dX, v.m_dimensions.m_fX);
            var y_3D = m_yAxis.XTB(m_pnTargetAxisValues.m_dY, v.m_dimensions.m_fY);
            var z_3D = m_zAxis.XTB(m_pnTargetAxisValues.m_dZ, v.m_dimensions.m_fZ);
            var x_3D_min = m_xAxis.XTB(m_xAxis.m_dMinimum, v.m_dimensions.m_fX);
            var x_3D_max = m_xAxis.XTB(m_xAxis.m_dMaximum, v.m_dimensions.m_fX);
            var y_3D_min = m_yAxis.XTB(m_yAxis.m_dMinimum, v.m_dimensions.m_fY);
            var y_3D_max = m_yAxis.XTB(m_yAxis.m_dMaximum, v.m_dimensions.m_fY);
            var z_3D_min = m_zAxis.XTB(m_zAxis.m_dMinimum, v.m_dimensions.m_fZ);
            var z_3D_max = m_zAxis.XTB(m_zAxis.m_dMaximum, v.m_dimensions.m_fZ);

            Vector3[] posLines = new Vector3[] { new Vector3(x_3D_min, y_3D, z_3D),
                                                 new Vector3(x_3D_max, y_3D, z_3D),
                                                 new Vector3(x_3D, y_3D_min, z_3D),
                                                 new Vector3(x_3D, y_3D_max, z_3D),
                                                 new Vector3(x_3D, y_3D, z_3D_min),
                                                 new Vector3(x_3D, y_3D, z_3D_max) };
            m_lineTargetCrosshair = v.m_d3dMiscRoutines.m_rd.Lines3D(posLines, true, m_lineStyleTargetCrosshair);
        }

        /// <summary>
        /// Translate 3D postion to 2D screen coordinate.
        /// </summary>
        /// <param name="xValue">X value to translate.</param>
        /// <param name="yValue">Y value to translate.</param>
        /// <returns>Translated 2D screen coordinate.</returns>
        internal override PointFloat CalcTargetLocation(double xValue, double yValue)
        {
            if (m_targetCoordSystem == AnnotationTargetCoordinates.AxisValues)
            {
                // Without an owner there is no projection, so (0, 0) is returned. The xValue and
                // yValue parameters are ignored on every path.
                if (m_owner == null)
                    return new PointFloat(0, 0);
                                
                Arction.Wpf.Charting.Views.View3D.View3D v = m_owner as Arction.Wpf.Charting.Views.View3D.View3D;

                Vector3 point3D = new Vector3(m_xAxis.XTB(m_pnTargetAxisValues.m_dX, v.m_dimensions.m_fX),
                                              m_yAxis.XTB(m_pnTargetAxisValues.m_dY, v.m_dimensions.m_fY),
                                              m_zAxis.XTB(m_pnTargetAxisValues.m_dZ, v.m_dimensions.m_fZ));

                var v_point3D = v.Project3Dto2D(point3D);

                return new PointFloat(v_point3D.X, v_point3D.Y);
            }
            return new PointFloat(m_targetScreenCoord.m_fX, m_targetScreenCoord.m_fY);
        }

        /// <summary>
        /// Compute pixel location for this annotation, from location axis values or locale coordinates "from target" or location screen coordinates.
        /// </summary>
        /// <param name="xValue">X axis value of target in AxisValues target coordinates.</param>
        /// <param name="yValue">Y axis value of target in AxisValues target coordinates.</param>
        /// <returns>Location coordinates in screen coordinates.</returns> 
        internal override PointFloat CalcLocation(double xValue, double yValue)
        {
            PointFloat screenCoords = new PointFloat();

            if (m_owner == null)
            {
                return screenCoords;
            }

            if (m_locationCoordSystem == CoordinateSystem.AxisValues)
            {
                // Only a View3DBase owner can project. Any other owner leaves the location at (0,
                // 0).
                if (m_owner is Arction.Wpf.Charting.Views.View3D.View3DBase)
                {
                    Arction.Wpf.Charting.Views.View3D.View3DBase v = m_owner as Arction.Wpf.Charting.Views.View3D.View3DBase;

                    Vector3 pos = new Vector3(m_xAxis.XTB(m_locationAxisValues.X, v.m_dimensions.m_fX),
                                              m_yAxis.XTB(m_locationAxisValues.Y, v.m_dimensions.m_fY),
                                              m_zAxis.XTB(m_locationAxisValues.Z, v.m_dimensions.m_fZ));

                    Vector2 v_point = v.Project3Dto2D(pos);
                    screenCoords.X = v_point.X;
                    screenCoords.Y = v_point.Y;
                }
            }
            else if (m_locationCoordSystem == CoordinateSystem.ScreenCoordinates)
            {
                screenCoords.X = m_pnLocationScreenCoords.m_fX;
                screenCoords.Y = m_pnLocationScreenCoords.m_fY;
            }
            else if (m_locationCoordSystem == CoordinateSystem.RelativeCoordinatesToTarget)
            {
                // The relative location is the target's screen point plus the stored pixel offset.
                // For example, a target at (100, 50) with an offset of (20, -10) gives (120, 40).
                screenCoords = CalcTargetLocation(-1, -1);
                screenCoords.X += m_pnLocationRelativeOffset.X;
                screenCoords.Y += m_pnLocationRelativeOffset.Y;
            }
            return screenCoords;
        }
        #endregion

        #region Handle Mouse Events

        /// <summary>
        /// Event that is fired when mouse is clicked on this annotation and this annotation was dragged and location screen coordinates had changed.
        /// </summary>        
        [DescriptionAttribute("Location screen coordinates have changed.")]
        public event LocationAxisValuesChangedByMouseHandler LocationAxisValuesChangedByMouse
        {
            // A lock-free add: the handler is combined onto a snapshot, and the loop retries if
            // another thread changed the field in between.
            add
            {
                LocationAxisValuesChangedByMouseHandler changedHandler;
                LocationAxisValuesChangedByMouseHandler comparandHandler;
                changedHandler = this.m_LocationAxisValuesChangedByMouse;
                do
                {
                    comparandHandler = changedHandler;
                    LocationAxisValuesChangedByMouseHandler newHandler = (LocationAxisValuesChangedByMouseHandler)System.Delegate.Combine(comparandHandler, value);
                    changedHandler = System.Threading.Interlocked.CompareExchange<LocationAxisValuesChangedByMouseHandler>(ref this.m_LocationAxisValuesChangedByMouse, newHandler, comparandHandler);
                } while (changedHandler != comparandHandler);
            }
            // A lock-free remove, using the same compare-and-swap retry as add.
            remove
            {
                LocationAxisValuesChangedByMouseHandler changedHandler;
                LocationAxisValuesChangedByMouseHandler comparandHandler;
                changedHandler = this.m_LocationAxisValuesChangedByMouse;
                do
                {
                    comparandHandler = changedHandler;
                    LocationAxisValuesChangedByMouseHandler newHandler = (LocationAxisValuesChangedByMouseHandler)System.Delegate.Remove(comparandHandler, value);
                    changedHandler = System.Threading.Interlocked.CompareExchange<LocationAxisValuesChangedByMouseHandler>(ref this.m_LocationAxisValuesChangedByMouse, newHandler, comparandHandler);
                } while (changedHandler != comparandHandler);
            }
        }

        /// <summary>
        /// Raise event m_LocationScreenCoordinatesChangedByMouse if such event callback exist.
        /// </summary>
        internal override void InvokeLocationAxisValuesChangedByMouse(ref bool cancelRendering)
        {
            if (this.m_LocationAxisValuesChangedByMouse != null)
            {
                // Handlers can set cancelRendering to true to cancel the rendering for this
                // change.
                this.m_LocationAxisValuesChangedByMouse(this, m_locationAxisValues.X, m_locationAxisValues.Y, m_locationAxisValues.Z, ref cancelRendering);
            }
        }

        #endregion

        #region Temp/Other

        public override void ChildPropertyChanged(object relayer, object source, uint flags, string param)
        {
            // A crosshair line style change drops the cached line object so it is rebuilt. The
            // change is then relayed with this annotation as the relayer.
            if (relayer == this.m_lineStyleTargetCrosshair)
            {
                m_lineTargetCrosshair = null;
            }
            base.ChildPropertyChanged(this, source, flags, param);
        }
    
        /// <summary>
        /// Determine the owner of this chart node and the required subnode structures.
        /// </summary>
        /// <param name="ownerNode">owner</param>
        public override bool SetSubNodeOwners(IChartNode ownerNode)
        {
            bool change = base.SetSubNodeOwners(ownerNode);

            if (change)
            {
                // On the first ownership change the flags array is only allocated. Flag 0 is set
                // only on later ownership changes.
                if (this.m_updateFlags != null)
                    this.m_updateFlags[0] = true;
                else
                    this.m_updateFlags = new bool[2];
            }

            // Runs on every call, whether or not the owner changed, so the axes always follow the
            // current owner's bindings.
            UpdateAxesFromOwner();
            return change;
        }
        #endregion
    }
}
