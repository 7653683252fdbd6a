/*
 * Keeps a 3D view's camera state and turns it into the SharpDX view and projection matrices used
 * for rendering. That state is a set of Euler angles with per-axis limits, a target point, a view
 * distance, a field of view, clip distances and a projection type. Property setters clamp and
 * store their input, then rebuild the matrices. cameraTryUpdate places the camera view-distance
 * units behind the target along the look vector and builds a LookAtLH view. initProjectionMatrices
 * builds the projection from the aspect ratio, the field of view and the clip distances, and both
 * refresh the combined world-view-projection product. Pointer rotation is a sequence of calls:
 * saveInitialPointerCoord first, then tryRotateCamera for each move, which hands the rotated sight
 * line to tryLookToCamera to turn it back into clamped angles.
 */
using System;
using System.Linq;
using SharpDX;
using Arction.RenderingDefinitions;
using Arction.Wpf.Charting.Extensions;

#pragma warning disable 1591

namespace Arction.Wpf.Charting.Views.View3D


{
    [Serializable()]
    [System.ComponentModel.Description("Camera in 3D view.")]
    [System.ComponentModel.TypeConverter(typeof(Wpf.Charting.TypeConverters.GeneralTypeConverter))]
    public partial class Camera3D : ChartNode
    {
        /// <summary>
        /// Used as the field initializer, as the property's designer default, and again after
        /// deserialization, when it replaces whatever mode was stored.
        /// </summary>
        const OrientationModes DefaultOrientationMode = OrientationModes.ZXY_Extrinsic;

        /// <summary>
        /// In degrees; set_dFovAngle keeps later values within 1 to 90.
        /// </summary>
        private const float DefaultFieldOfView = 45;

        /// <summary>
        /// Starting far plane of every projection; initCamera restores it, so a value set through
        /// SetFarClipDistance does not survive deserialization.
        /// </summary>
        private const float ClipDistFar = 20000.0f;

        private const float ClipDistNear = 0.5f; // must not be negative and must be positive in depth buffer case to avoid collision artifacts.

        // camera's view orientation
        internal OrientationModes m_eOrientationMode = DefaultOrientationMode;

        /// <summary>
        /// Product of m_WorldViewMatrix and m_ProjectionMatrix in SharpDX's row-vector order.
        /// cameraTryUpdate, initProjectionMatrices and debugCamLocation recompute it whenever
        /// either factor changes.
        /// </summary>
        [NonSerialized]
        internal SharpDX.Matrix m_WorldViewProjectionMatrix = new Matrix();

        /// <summary>
        /// Result of Matrix.LookAtLH in cameraTryUpdate. Its columns are read back as the camera's
        /// right, up and sight axes by the rotation and drag-axis code.
        /// </summary>
        [NonSerialized]
        internal SharpDX.Matrix m_WorldViewMatrix = new Matrix();

        /// <summary>
        /// Depends on Projection, the aspect ratio, the field of view, the clip distances and, for
        /// Orthographic, the view distance.
        /// </summary>
        [NonSerialized]
        internal SharpDX.Matrix m_ProjectionMatrix = new Matrix();

        /// <summary>
        /// Always orthographic, with the fixed legacy size taken from frustumRendering2D3D whatever
        /// Projection is.
        /// </summary>
        [NonSerialized]
        internal SharpDX.Matrix m_ProjectionMatrixOrthogonal = new Matrix();

        /// <summary>
        /// View matrix combined with the fixed orthographic projection instead of the camera's
        /// chosen projection.
        /// </summary>
        [NonSerialized]
        internal SharpDX.Matrix m_WorldViewMatrix_Floor = new Matrix();

        /// <summary>
        /// Vertical field of view angle in degrees
        /// </summary>
        private double m_dFovAngle = DefaultFieldOfView;

        /// <summary>
        /// Near clip distance in view units
        /// </summary>
        private float m_fNearClipDist = ClipDistNear;
        /// <summary>
        /// Far clip distance in view units
        /// </summary>
        private float m_fFarClipDist = ClipDistFar;

        /// <summary>
        /// Internal, Camera world coordinate.
        /// </summary>
        [NonSerialized]
        internal SharpDX.Vector3 m_cameraLocation_;

        /// <summary>
        /// Legacy size determiner for legacy orthographic camera, Rendering2D3D.
        /// </summary>
        [NonSerialized]
        private static readonly float frustumRendering2D3D = 200.0f;

        /// <summary>
        /// Legacy size determiner for legacy orthographic camera, Rendering3D.
        /// </summary>
        [NonSerialized]
        private static readonly float fastFrustumRendering3D = 0.01f * frustumRendering2D3D / 3f;

        /// <summary>
        /// Smallest accepted squared length of the look matrix axes.
        /// </summary>
        [NonSerialized]
        private static readonly float minLookAxisLengthSquared = 0.5f;

        /// <summary>
        /// While true, cameraTryUpdate returns false at once and leaves every matrix and the camera
        /// location untouched.
        /// </summary>
        [NonSerialized]
        private bool m_bSupressUpdate = false;

        /// <summary>
        /// Assigned in cameraUpdateAspectRatio, where it only serves to detect a change that calls
        /// for a rebuild.
        /// </summary>
        [NonSerialized]
        private float m_fZoom;

        /// <summary>
        /// Values below 1 widen the vertical extent of every projection and values of 1 or more
        /// widen the horizontal one. Zero makes initProjectionMatrices refuse to build.
        /// </summary>
        [NonSerialized]
        private float m_fAspectRatio;

        /// <summary>
        /// Like m_fZoom, only compared and stored in cameraUpdateAspectRatio.
        /// </summary>
        [NonSerialized]
        private float m_fViewDistance0;

        /// <summary>
        /// Scene coordinate of the camera projected point on XY plane when 2D/3D view.
        /// </summary>
        [NonSerialized]
        private Double2 m_initialPointerCoord;

        /// <summary>
        /// Axis that horizontal pointer motion rotates around in tryRotateCamera.
        /// LockPointerDeviceHorizRotationAxis sets it and saveInitialPointerCoord may negate it. In
        /// XYZ_Mixed mode tryLookToCamera also uses it as the fallback up vector.
        /// </summary>
        [NonSerialized]
        private SharpDX.Vector3 m_cameraLookHorizAxis;

        /// <summary>
        /// Set after one warning so tryNotifyIfOrientationProblematic stays quiet. cameraTryUpdate
        /// clears it again after a view builds without the fallback.
        /// </summary>
        [NonSerialized]
        private bool m_bNotifiedOrientationProblem;

        /// <summary>
        /// tryRotateCamera rotates by the difference from this coordinate and then overwrites it,
        /// so each call applies only the motion since the previous call.
        /// </summary>
        [NonSerialized]
        private Double2 m_previousPointerCoord;


        /// <summary>
        /// Angles in degrees. The setters and tryLookToCamera clamp them to the limits below, but
        /// cameraExecutePredefinedOrientation assigns them directly, so presets are not limited.
        /// </summary>
        internal double m_dRotationX = 0;
        internal double m_dRotationZ = 0;
        internal double m_dRotationY = 0;

        /// <summary>
        /// Owned by the camera: it is disposed when replaced or when the camera is disposed. Change
        /// notifications from it reach SDC, which rebuilds the view.
        /// </summary>
        internal PointFloatXYZ m_target;
        /// <summary>
        /// Never left null after construction, because set_snapOptions substitutes a new default
        /// instance for null.
        /// </summary>
        internal MouseRotateSnappingOptions m_SnapOptions;

        /// <summary>
        /// The default limits of ±720 degrees allow two full turns each way. The limit setters keep
        /// each minimum at least 0.1 below its maximum.
        /// </summary>
        internal double m_dRotationXMinimum = -720;
        internal double m_dRotationXMaximum = 720;
        internal double m_dRotationZMinimum = -720;
        internal double m_dRotationZMaximum = 720;
        internal double m_dRotationYMinimum = -720;
        internal double m_dRotationYMaximum = 720;
        /// <summary>
        /// The MinimumViewDistance setter raises anything below 1 to 1. set_dViewDistance and
        /// setCameraByLocation raise distances below this value up to it.
        /// </summary>
        internal double m_dMinViewDist = 50;
        /// <summary>
        /// Distance from the target to the camera along the negative look vector. In Orthographic
        /// projection it also sets the visible area size.
        /// </summary>
        internal double m_dViewDistance = 200;
        internal ProjectionType m_eProjection = ProjectionType.Perspective;


        #region Constructor, destructor, and disposable

        /// <summary>
        /// Camera3D constructor.
        /// </summary>
        /// <param name = "owner">Owner chart node.</param>
        public Camera3D(View3DBase owner)
            : base(owner)
        {
            // Resets state, creates the target and snap options, and builds the initial matrices.
            initNewCamera();
        }

        /// <summary>
        /// 3D view camera constructor.
        /// </summary>
        public Camera3D()
            : base()
        {
            // Same initialization as the owner-taking constructor, without an owner.
            initNewCamera();
        }

        /// <summary>
        /// The target and snap options are disposed only on the explicit path, because only then
        /// are these managed objects valid to touch.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (m_target != null)
                    m_target.Dispose();
                if (m_SnapOptions != null)
                    m_SnapOptions.Dispose();
            }

            // Both references are cleared on either path, so a second Dispose finds nothing left
            // to dispose.
            m_target = null;
            m_SnapOptions = null;

            base.Dispose(disposing);
        }
        #endregion

        /// <summary>
        /// Order matters here. initCamera sets the aspect ratio to 1 so the projection can be
        /// built, and the target must exist before cameraTryUpdate reads it. The view is built
        /// while m_ProjectionMatrix is still all zero, so initProjectionMatrices runs last and
        /// recomputes the product with a real projection.
        /// </summary>
        private void initNewCamera()
        {
            initCamera();
            initTarget();
            // Passing null makes set_snapOptions create default options.
            set_snapOptions(null);
            cameraTryUpdate();
            initProjectionMatrices();
        }

        private void initTarget()
        {
            // A new target at the origin, owned by this camera and disposed with it.
            m_target = new PointFloatXYZ(this, 0, 0, 0);
        }

        /// <summary>
        /// Sets all three angles with a single view rebuild. For example, SetEulerAngles(30, -25,
        /// 0) clamps and stores 30 and -25 while updates are suppressed, and the Z call then
        /// rebuilds from all three. Each call still raises its own notification and re-derives the
        /// drag axis.
        /// </summary>
        public void SetEulerAngles(double X, double Y, double Z)
        {
            m_bSupressUpdate = true;

            set_dRotationX(X);
            set_dRotationY(Y);
            // Suppression must end before the Z call, otherwise no rebuild happens and the view
            // stays at the previous angles.
            m_bSupressUpdate = false;

            set_dRotationZ(Z);
        }

        #region public properties

        /// <summary>
        /// Rotation around X axis, (Pitch, Elevation).
        /// </summary>
        [System.ComponentModel.Description("Rotation around X axis, (Pitch, Elevation).")]
        [System.ComponentModel.DefaultValue(typeof(double), "0")]
        public double RotationX
        {
            get { return m_dRotationX; }
            set
            {
                // Clamped to RotationXMinimum..RotationXMaximum before the view is rebuilt.
                set_dRotationX(value);
            }
        }

        /// <summary>
        /// Minimum allowed rotation around X.
        /// </summary>
        [System.ComponentModel.Description("Minimum allowed value of RotationX property.")]
        [System.ComponentModel.DefaultValue(typeof(double), "-720")]
        public double RotationXMinimum
        {
            get { return m_dRotationXMinimum; }
            set
            {
                // Kept at least 0.1 below the maximum; the current angle is pulled up if it now
                // lies below.
                set_XMin(value);
            }
        }

        /// <summary>
        /// Maximum allowed rotation around X.
        /// </summary>
        [System.ComponentModel.Description("Maximum allowed value of RotationX property.")]
        [System.ComponentModel.DefaultValue(typeof(double), "720")]
        public double RotationXMaximum
        {
            get { return m_dRotationXMaximum; }
            set
            {
                // Kept at least 0.1 above the minimum; the current angle is pulled down if it now
                // lies above.
                set_XMax(value);
            }
        }

        /// <summary>
        /// Camera up direction - rotation around Z axis, (Roll, Bank).
        /// </summary>
        [System.ComponentModel.Description("Camera up direction - rotation around Z axis, (Roll, Bank).")]
        [System.ComponentModel.DefaultValue(typeof(double), "0")]
        public double RotationZ
        {
            get { return m_dRotationZ; }
            set
            {
                // Clamped to the Z limits before the view is rebuilt.
                set_dRotationZ(value);
            }

        }

        /// <summary>
        /// Minimum allowed rotation around Z.
        /// </summary>
        [System.ComponentModel.Description("Minimum allowed value of RotationZ property.")]
        [System.ComponentModel.DefaultValue(typeof(double), "-720")]
        public double RotationZMinimum
        {
            get { return m_dRotationZMinimum; }
            set
            {
                set_rotationZMin(value);
            }
        }

        /// <summary>
        /// Maximum allowed rotation around Z.
        /// </summary>
        [System.ComponentModel.Description("Maximum allowed value of RotationZ property.")]
        [System.ComponentModel.DefaultValue(typeof(double), "720")]
        public double RotationZMaximum
        {
            get { return m_dRotationZMaximum; }
            set
            {
                set_rotationZMax(value);
            }
        }

        /// <summary>
        /// Rotation around X axis, (Pitch, Elevation).
        /// </summary>
        [System.ComponentModel.Description("Rotation around X axis, (Pitch, Elevation).")]
        [System.ComponentModel.DefaultValue(typeof(double), "0")]
        public double RotationY
        {
            get { return m_dRotationY; }
            set
            {
                // Clamped to the Y limits before the view is rebuilt.
                set_dRotationY(value);
            }
        }

        /// <summary>
        /// Minimum allowed rotation around Y.
        /// </summary>
        [System.ComponentModel.Description("Minimum allowed value of RotationY property.")]
        [System.ComponentModel.DefaultValue(typeof(double), "-720")]
        public double RotationYMinimum
        {
            get { return m_dRotationYMinimum; }
            set
            {
                set_rotationYMin(value);
            }
        }

        /// <summary>
        /// Maximum allowed rotation around Y.
        /// </summary>
        [System.ComponentModel.Description("Maximum allowed value of RotationY property.")]
        [System.ComponentModel.DefaultValue(typeof(double), "720")]
        public double RotationYMaximum
        {
            get { return m_dRotationYMaximum; }
            set
            {
                set_rotationYMax(value);
            }
        }

        /// <summary>
        /// Minimum view distance.
        /// </summary>
        [System.ComponentModel.Description("Minimum view distance.")]
        [System.ComponentModel.DefaultValue(typeof(double), "50")]
        public double MinimumViewDistance
        {
            get { return m_dMinViewDist; }
            set
            {
                // Floor of 1 before storing. A new minimum above the current distance also moves
                // the distance up.
                if (value < 1)
                    value = 1;
                set_MinimumViewDist(value);
            }
        }

        /// <summary>
        /// View distance.
        /// </summary>
        [System.ComponentModel.Description("View distance.")]
        [System.ComponentModel.DefaultValue(typeof(double), "200")]
        public double ViewDistance
        {
            get { return m_dViewDistance; }
            set
            {
                // Capped at 10000 here. set_dViewDistance then raises values below
                // MinimumViewDistance, so the minimum wins when it is the higher bound.
                if (value > 10000)
                    value = 10000;
                set_dViewDistance(value);
            }
        }

        /// <summary>
        /// Field of view, that is, perspective angle.
        /// </summary>
        [System.ComponentModel.Description("Field of view, that is, perspective angle.")]
        [System.ComponentModel.DefaultValue(typeof(double), "45")]
        public double FieldOfViewAngle
        {
            get { return m_dFovAngle; }
            // Clamped to 1..90 degrees, and only the projection is rebuilt.
            set { set_dFovAngle(value); }
        }

        /// <summary>
        /// Target 3D world coordinate. Camera is targeted towards this coordinate.
        /// </summary>
        [System.ComponentModel.Description("Target 3D world coordinate. Camera is targeted towards this coordinate.")]
        public PointFloatXYZ Target
        {
            get { return m_target; }
            set
            {
                // set_target already rebuilds the view, and the extra notification here reports
                // the change to the owner.
                set_target(value);
                onDataChanged(this, this, 0, "");
            }
        }

        [System.ComponentModel.DefaultValue(false)]
        [System.Obsolete("Orthographic camera is obsolete. Use Projection property instead. Setting this true sets Projection to OrthographicLegacy.")]
        [System.ComponentModel.Description("This property is obsolete, please use Projection instead. If true uses old orthographic camera. Perspective camera is used otherwise. Setting this true causes Projection to be set to OrthographicLegacy.")]
        public bool OrthographicCamera
        {
            // Reads true only for OrthographicLegacy, so the newer Orthographic projection reports
            // false here.
            get { return m_eProjection == ProjectionType.OrthographicLegacy; }
            set
            {
                if (value)
                    Projection = ProjectionType.OrthographicLegacy;
                else
                    Projection = ProjectionType.Perspective;
            }
        }

        /// <summary>
        /// Get or set camera projection type.
        /// </summary>
        [System.ComponentModel.DefaultValue(ProjectionType.Perspective)]
        [System.ComponentModel.Description("Gets or sets camera projection type.")]
        public ProjectionType Projection
        {
            get { return m_eProjection; }
            // Rebuilds the projection immediately.
            set { set_ProjectionType(value); }
        }

        /// <summary>
        /// Type of orientation angle definition used in camera orientation.
        /// </summary>
        [System.ComponentModel.DefaultValue(DefaultOrientationMode)]
        [System.ComponentModel.Description("Type of orientation angle definition used in camera orientation.")]
        public OrientationModes OrientationMode
        {
            get { return m_eOrientationMode; }
            set
            {
                // Changing the mode re-derives the view and the pointer drag axis.
                setOrientationMode(value);
            }
        }

        /// <summary>
        /// Sets near clip distance.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        public void SetNearClipDistance(float nearClipDist)
        {
            // Stored without any range check and applied by rebuilding the projection at once.
            m_fNearClipDist = nearClipDist;
            initProjectionMatrices();
            base.onDataChanged(this, this, 0, null);
        }

        /// <summary>
        /// Gets near clip distance.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        public float GetNearClipDistance()
        {
            return m_fNearClipDist;
        }

        /// <summary>
        /// Sets far clip distance.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        public void SetFarClipDistance(float farClipDist)
        {
            // Stored without any range check and applied by rebuilding the projection at once.
            m_fFarClipDist = farClipDist;
            initProjectionMatrices();
            base.onDataChanged(this, this, 0, null);
        }

        /// <summary>
        /// Gets far clip distance.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        public float GetFarClipDistance()
        {
            return m_fFarClipDist;
        }
        #endregion

        #region internal properties
        /// <summary>
        /// The maximum is tested before the minimum. Because the limit setters keep min below max,
        /// at most one of the two tests can change the value. For example, 800 with a maximum of
        /// 720 is stored as 720.
        /// </summary>
        private void set_dRotationX(double A)
        {
            m_dRotationX = A;
            if (m_dRotationX > m_dRotationXMaximum)
                m_dRotationX = m_dRotationXMaximum;
            if (m_dRotationX < m_dRotationXMinimum)
                m_dRotationX = m_dRotationXMinimum;
            onCameraPropertyChanged();
        }

        /// <summary>
        /// A minimum too close to the maximum is pulled down to keep a 0.1 gap. For example, 800
        /// with a maximum of 720 becomes 719.9. The view is rebuilt and notified only when the
        /// current angle had to move.
        /// </summary>
        private void set_XMin(double A)
        {
            m_dRotationXMinimum = A;
            if (m_dRotationXMinimum > m_dRotationXMaximum - 0.1)
                m_dRotationXMinimum = m_dRotationXMaximum - 0.1;
            if (m_dRotationX < m_dRotationXMinimum)
            {
                m_dRotationX = m_dRotationXMinimum;
                onCameraPropertyChanged();
            }

        }

        /// <summary>
        /// Mirror of set_XMin: the maximum is raised to at least min + 0.1, and the current angle
        /// is pulled down only if it exceeds the new maximum.
        /// </summary>
        private void set_XMax(double A)
        {
            m_dRotationXMaximum = A;
            if (m_dRotationXMaximum < m_dRotationXMinimum + 0.1)
                m_dRotationXMaximum = m_dRotationXMinimum + 0.1;
            if (m_dRotationX > m_dRotationXMaximum)
            {
                m_dRotationX = m_dRotationXMaximum;
                onCameraPropertyChanged();
            }
        }

        /// <summary>
        /// Same clamping as set_dRotationX, applied to the Z angle.
        /// </summary>
        private void set_dRotationZ(double A)
        {
            m_dRotationZ = A;
            if (m_dRotationZ > m_dRotationZMaximum)
                m_dRotationZ = m_dRotationZMaximum;
            if (m_dRotationZ < m_dRotationZMinimum)
                m_dRotationZ = m_dRotationZMinimum;
            onCameraPropertyChanged();
        }

        /// <summary>
        /// Same 0.1-gap rule as set_XMin, for Z.
        /// </summary>
        private void set_rotationZMin(double A)
        {
            m_dRotationZMinimum = A;
            if (m_dRotationZMinimum > m_dRotationZMaximum - 0.1)
                m_dRotationZMinimum = m_dRotationZMaximum - 0.1;
            if (m_dRotationZ < m_dRotationZMinimum)
            {
                m_dRotationZ = m_dRotationZMinimum;
                onCameraPropertyChanged();
            }
        }

        /// <summary>
        /// Same 0.1-gap rule as set_XMax, for Z.
        /// </summary>
        private void set_rotationZMax(double A)
        {
            m_dRotationZMaximum = A;
            if (m_dRotationZMaximum < m_dRotationZMinimum + 0.1)
                m_dRotationZMaximum = m_dRotationZMinimum + 0.1;
            if (m_dRotationZ > m_dRotationZMaximum)
            {
                m_dRotationZ = m_dRotationZMaximum;
                onCameraPropertyChanged();
            }
        }

        /// <summary>
        /// Same clamping as set_dRotationX, applied to the Y angle.
        /// </summary>
        private void set_dRotationY(double A)
        {
            m_dRotationY = A;
            if (m_dRotationY > m_dRotationYMaximum)
                m_dRotationY = m_dRotationYMaximum;
            if (m_dRotationY < m_dRotationYMinimum)
                m_dRotationY = m_dRotationYMinimum;
            onCameraPropertyChanged();
        }

        /// <summary>
        /// Same 0.1-gap rule as set_XMin, for Y.
        /// </summary>
        private void set_rotationYMin(double A)
        {
            m_dRotationYMinimum = A;
            if (m_dRotationYMinimum > m_dRotationYMaximum - 0.1)
                m_dRotationYMinimum = m_dRotationYMaximum - 0.1;
            if (m_dRotationY < m_dRotationYMinimum)
            {
                m_dRotationY = m_dRotationYMinimum;
                onCameraPropertyChanged();
            }
        }

        /// <summary>
        /// Same 0.1-gap rule as set_XMax, for Y.
        /// </summary>
        private void set_rotationYMax(double A)
        {
            m_dRotationYMaximum = A;
            if (m_dRotationYMaximum < m_dRotationYMinimum + 0.1)
                m_dRotationYMaximum = m_dRotationYMinimum + 0.1;
            if (m_dRotationY > m_dRotationYMaximum)
            {
                m_dRotationY = m_dRotationYMaximum;
                onCameraPropertyChanged();
            }
        }

        /// <summary>
        /// Replaces the owned target. The old instance is disposed unless it is the same object
        /// being set again.
        /// </summary>
        private void set_target(PointFloatXYZ A)
        {
            if (m_target != null && m_target != A)
                m_target.Dispose();

            m_target = A;
            if (A != null && (float.IsNaN(A.X) || float.IsNaN(A.Y) || float.IsNaN(A.Z)))
                throw new ArgumentException("Target of camera can not be set to NaN coordinates.");

            // Linking makes the target's change notifications arrive at SDC. A null argument
            // leaves a fresh target at the origin instead.
            if (m_target != null)
                m_target.linkToOwner(this);
            else
            {
                initTarget();
            }

            cameraTryUpdate();

        }

        /// <summary>
        /// The previous options are disposed unless the same instance is passed again. A null
        /// argument yields new default options.
        /// </summary>
        private void set_snapOptions(MouseRotateSnappingOptions A)
        {
            if (m_SnapOptions != null && m_SnapOptions != A)
                m_SnapOptions.Dispose();

            m_SnapOptions = A;
            if (m_SnapOptions != null)
                m_SnapOptions.linkToOwner(this);
            else
                m_SnapOptions = new MouseRotateSnappingOptions();
        }

        /// <summary>
        /// The view matrix does not depend on the projection type, so only the projection and the
        /// combined product are rebuilt.
        /// </summary>
        private void set_ProjectionType(ProjectionType A)
        {
            this.m_eProjection = A;
            initProjectionMatrices();
            onDataChanged(this, this, 0, "");
        }

        /// <summary>
        /// When the new minimum exceeds the current distance, the distance is raised through the
        /// ViewDistance property, which also notifies. For example, a minimum of 250 with a
        /// distance of 200 sets the distance to 250. Otherwise only the notification is sent.
        /// </summary>
        private void set_MinimumViewDist(double A)
        {
            m_dMinViewDist = A;
            if (m_dMinViewDist > m_dViewDistance)
                ViewDistance = m_dMinViewDist;
            else
                onDataChanged(this, this, 0, "");
        }

        /// <summary>
        /// Distances below the minimum are raised to it with an informational message. Both
        /// matrices are then rebuilt, because the camera location moves and an Orthographic
        /// projection is sized from this distance.
        /// </summary>
        private void set_dViewDistance(double A)
        {
            if (A < m_dMinViewDist)
            {
                A = m_dMinViewDist;
                setCurMessage(MessageSeverity.Information, MessageType.CameraPositioningFailed, "Attempted to set too small view distance, reset camera view distance to minimum allowed.", null, false, null, null);
            }
            this.m_dViewDistance = A;
            reInitViewParameters();
            onDataChanged(this, this, 0, "");
        }

        /// <summary>
        /// The field of view only affects the projection, so the view matrix is left as it is.
        /// </summary>
        private void set_dFovAngle(double A)
        {
            if (A < 1)
                A = 1.0f;
            if (A > 90)
                A = 90.0f;
            this.m_dFovAngle = A;
            initProjectionMatrices();
            onDataChanged(this, this, 0, "");
        }

        #endregion

        #region zooming

        /// <summary>
        /// Returns early when the mode does not change, so no rebuild or notification occurs.
        /// </summary>
        internal void setOrientationMode(OrientationModes mode)
        {
            if (m_eOrientationMode == mode)
                return;

            m_eOrientationMode = mode;

            // The horizontal drag axis depends on the mode, so it is recomputed after the view is
            // rebuilt (the ZXY_Extrinsic branch reads the view matrix).
            cameraTryUpdate();

            LockPointerDeviceHorizRotationAxis();
            onDataChanged(this, this, 0, "");
        }

        /// <summary>
        /// Calls to this method are compiled only when the DEBUG_CAM_LOCATION symbol is defined.
        /// The argument must be a boxed Matrix, otherwise the cast throws.
        /// </summary>
        [System.Diagnostics.Conditional("DEBUG_CAM_LOCATION")]
        internal void debugCamLocation(object debugData)
        {
            Matrix viewMatrix = (Matrix)debugData;
            m_WorldViewMatrix = viewMatrix;
            m_WorldViewProjectionMatrix = m_WorldViewMatrix * m_ProjectionMatrix;
            onDataChanged(this, this, 0, "");
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Applies the preset and then sends one change notification for all the fields it wrote.
        /// </summary>
        public void SetPredefinedCamera(PredefinedCamera predefinedCamera)
        {
            cameraExecutePredefinedOrientation(predefinedCamera);
            onDataChanged(this, this, 0, "");
        }

        /// <summary>
        /// Compares exact float values, so repeated calls with an unchanged size, zoom and distance
        /// do not rebuild anything.
        /// </summary>
        internal void cameraUpdateAspectRatio(float zoom, float aspectRatio, float viewDistance)
        {
            if (zoom != m_fZoom || aspectRatio != m_fAspectRatio || viewDistance != m_fViewDistance0)
            {
                m_fZoom = zoom;
                m_fAspectRatio = aspectRatio;
                m_fViewDistance0 = viewDistance;
                reInitViewParameters();
            }
        }

        /// <summary>
        /// Switches to ZXY_Extrinsic and writes the angles, distance, target coordinates and
        /// projection fields directly. This skips limit clamping and the per-property
        /// notifications, including the target's own change notification.
        /// </summary>
        internal void cameraExecutePredefinedOrientation(PredefinedCamera predefinedCamera)
        {
            m_eOrientationMode = OrientationModes.ZXY_Extrinsic;

            switch (predefinedCamera)
            {
                // Top and Under presets use RotationX +90 or -90. The ZX variants differ from the
                // XZ ones only by RotationZ = 90.
                case PredefinedCamera.TopOrthographicXZ:
                    m_dRotationX = 90;
                    m_dRotationY = 0;
                    m_dRotationZ = 0;
                    m_dViewDistance = 180;
                    m_target.m_fX = 0;
                    m_target.m_fZ = 0;
                    m_target.m_fY = 0;
                    m_eProjection = ProjectionType.Orthographic;
                    break;
                case PredefinedCamera.TopOrthographicZX:
                    m_dRotationX = 90;
                    m_dRotationY = 0;
                    m_dRotationZ = 90;
                    m_dViewDistance = 180;
                    m_target.m_fX = 0;
                    m_target.m_fZ = 0;
                    m_target.m_fY = 0;
                    m_eProjection = ProjectionType.Orthographic;
                    break;
                case PredefinedCamera.UnderOrthographicXZ:
                    m_dRotationX = -90;
                    m_dRotationY = 0;
                    m_dRotationZ = 0;
                    m_dViewDistance = 180;
                    m_target.m_fX = 0;
                    m_target.m_fZ = 0;
                    m_target.m_fY = 0;
                    m_eProjection = ProjectionType.Orthographic;
                    break;
                case PredefinedCamera.UnderOrthographicZX:
                    m_dRotationX = -90;
                    m_dRotationY = 0;
                    m_dRotationZ = 90;
                    m_dViewDistance = 180;
                    m_target.m_fX = 0;
                    m_target.m_fZ = 0;
                    m_target.m_fY = 0;
                    m_eProjection = ProjectionType.Orthographic;
                    break;
                // Front, Back, Left and Right turn around Y by 0, 180, 90 and 270 degrees
                // respectively, with the target at the origin.
                case PredefinedCamera.FrontOrthographic:
                    m_dRotationX = 0;
                    m_dRotationY = 0;
                    m_dRotationZ = 0;
                    m_dViewDistance = 180;
                    m_target.m_fX = 0;
                    m_target.m_fZ = 0;
                    m_target.m_fY = 0;
                    m_eProjection = ProjectionType.Orthographic;
                    break;
                case PredefinedCamera.BackOrthographic:
                    m_dRotationX = 0;
                    m_dRotationY = 180;
                    m_dRotationZ = 0;
                    m_dViewDistance = 180;
                    m_target.m_fX = 0;
                    m_target.m_fZ = 0;
                    m_target.m_fY = 0;
                    m_eProjection = ProjectionType.Orthographic;
                    break;
                case PredefinedCamera.LeftOrthographic:
                    m_dRotationX = 0;
                    m_dRotationY = 90;
                    m_dRotationZ = 0;
                    m_dViewDistance = 180;
                    m_target.m_fX = 0;
                    m_target.m_fZ = 0;
                    m_target.m_fY = 0;
                    m_eProjection = ProjectionType.Orthographic;
                    break;
                case PredefinedCamera.RightOrthographic:
                    m_dRotationX = 0;
                    m_dRotationY = 270;
                    m_dRotationZ = 0;
                    m_dViewDistance = 180;
                    m_target.m_fX = 0;
                    m_target.m_fZ = 0;
                    m_target.m_fY = 0;
                    m_eProjection = ProjectionType.Orthographic;
                    break;
                // The perspective presets repeat the orthographic angles and distance 180,
                // changing only the projection type.
                case PredefinedCamera.TopPerspectiveXZ:
                    m_dRotationX = 90;
                    m_dRotationY = 0;
                    m_dRotationZ = 0;
                    m_dViewDistance = 180;
                    m_target.m_fX = 0;
                    m_target.m_fZ = 0;
                    m_target.m_fY = 0;
                    m_eProjection = ProjectionType.Perspective;
                    break;
                case PredefinedCamera.TopPerspectiveZX:
                    m_dRotationX = 90;
                    m_dRotationY = 0;
                    m_dRotationZ = 90;
                    m_dViewDistance = 180;
                    m_target.m_fX = 0;
                    m_target.m_fZ = 0;
                    m_target.m_fY = 0;
                    m_eProjection = ProjectionType.Perspective;
                    break;
                case PredefinedCamera.UnderPerspectiveXZ:
                    m_dRotationX = -90;
                    m_dRotationY = 0;
                    m_dRotationZ = 0;
                    m_dViewDistance = 180;
                    m_target.m_fX = 0;
                    m_target.m_fZ = 0;
                    m_target.m_fY = 0;
                    m_eProjection = ProjectionType.Perspective;
                    break;
                case PredefinedCamera.UnderPerspectiveZX:
                    m_dRotationX = -90;
                    m_dRotationY = 0;
                    m_dRotationZ = 90;
                    m_dViewDistance = 180;
                    m_target.m_fX = 0;
                    m_target.m_fZ = 0;
                    m_target.m_fY = 0;
                    m_eProjection = ProjectionType.Perspective;
                    break;
                case PredefinedCamera.FrontPerspective:
                    m_dRotationX = 0;
                    m_dRotationY = 0;
                    m_dRotationZ = 0;
                    m_dViewDistance = 180;
                    m_target.m_fX = 0;
                    m_target.m_fZ = 0;
                    m_target.m_fY = 0;
                    m_eProjection = ProjectionType.Perspective;
                    break;
                case PredefinedCamera.BackPerspective:
                    m_dRotationX = 0;
                    m_dRotationY = 180;
                    m_dRotationZ = 0;
                    m_dViewDistance = 180;
                    m_target.m_fX = 0;
                    m_target.m_fZ = 0;
                    m_target.m_fY = 0;
                    m_eProjection = ProjectionType.Perspective;
                    break;
                case PredefinedCamera.LeftPerspective:
                    m_dRotationX = 0;
                    m_dRotationY = 90;
                    m_dRotationZ = 0;
                    m_dViewDistance = 180;
                    m_target.m_fX = 0;
                    m_target.m_fZ = 0;
                    m_target.m_fY = 0;
                    m_eProjection = ProjectionType.Perspective;
                    break;
                case PredefinedCamera.RightPerspective:
                    m_dRotationX = 0;
                    m_dRotationY = 270;
                    m_dRotationZ = 0;
                    m_dViewDistance = 180;
                    m_target.m_fX = 0;
                    m_target.m_fZ = 0;
                    m_target.m_fY = 0;
                    m_eProjection = ProjectionType.Perspective;
                    break;
                // The only preset with a longer distance (300), a steeper 60-degree tilt, and a
                // target lowered to Y = -20.
                case PredefinedCamera.PiePerspective:
                    m_dRotationX = 60;
                    m_dRotationY = 0;
                    m_dRotationZ = 0;
                    m_dViewDistance = 300;
                    m_target.m_fX = 0;
                    m_target.m_fZ = 0;
                    m_target.m_fY = -20;
                    m_eProjection = ProjectionType.Perspective;
                    break;
                // Any value not listed falls back to a tilted perspective view: X 20, Y -25,
                // distance 180, target at Y = -10.
                default:
                    m_dRotationX = 20;
                    m_dRotationY = -25;
                    m_dRotationZ = 0;
                    m_dViewDistance = 180;
                    m_target.m_fX = 0;
                    m_target.m_fZ = 0;
                    m_target.m_fY = -10;
                    m_eProjection = ProjectionType.Perspective;
                    break;
            }

            // Order matters: the projection uses the new distance and projection type, then the
            // view is rebuilt, and only then is the drag axis read from the new view matrix.
            initProjectionMatrices();
            cameraTryUpdate();
            LockPointerDeviceHorizRotationAxis();
        }

        /// <summary>
        /// The drag axis is derived from the view matrix, so it is taken after the rebuild. If
        /// updates are suppressed, the old view matrix is still in place and the axis comes from
        /// it.
        /// </summary>
        private void onCameraPropertyChanged()
        {
            cameraTryUpdate();

            LockPointerDeviceHorizRotationAxis();
            onDataChanged(this, this, 0, "");
        }

        /// <summary>
        /// Chooses the axis that horizontal pointer motion rotates around. XYZ_Mixed takes the up
        /// vector that camExtractLookVectors produces from the current angles. ZXY_Extrinsic takes
        /// the view matrix's Column2 through OB() and uses its right-hand perpendicular. Any other
        /// mode only logs and keeps the previous axis.
        /// </summary>
        public void LockPointerDeviceHorizRotationAxis()
        {
            Matrix viewMat = getCamLookMat();
            switch (m_eOrientationMode)
            {
                case OrientationModes.XYZ_Mixed:
                    SharpDX.Quaternion rot1 = SharpDX.Quaternion.RotationAxis(-SharpDX.Vector3.UnitZ, (float)m_dRotationZ.DegToRad());

                    Vector3 outUp, outLookTo;
                    MathRoutines.camExtractLookVectors(0, new double[] { m_dRotationX.DegToRad(), m_dRotationY.DegToRad(), m_dRotationZ.DegToRad() }, out outLookTo, out outUp);

                    m_cameraLookHorizAxis = outUp;

                    break;
                case OrientationModes.ZXY_Extrinsic:
                    SharpDX.Vector3 up = viewMat.Column2.OB();

                    SharpDX.Vector3 rightCamVector = MathRoutines.calcRightHandPerpendicular(up);

                    m_cameraLookHorizAxis = rightCamVector;

                    break;
                default:
                    global::A.ML.I("Orientation mode is unexpected.");
                    break;
            }
        }


        /// <summary>
        /// The current view matrix, whose columns serve as the camera's axes.
        /// </summary>
        private Matrix getCamLookMat()
        {
            return m_WorldViewMatrix;
        }

        /// <summary>
        /// Both coordinates are set to the starting point, so the first tryRotateCamera delta is
        /// measured from the press position.
        /// </summary>
        internal void saveInitialPointerCoord(Double2 initPointerCoord)
        {
            this.m_previousPointerCoord = initPointerCoord;

            m_initialPointerCoord = initPointerCoord;

            // When PB reports more than 110 for the drag axis and the view matrix's Column2, the
            // axis is negated. That reverses the rotation direction horizontal motion produces in
            // tryRotateCamera.
            double angle = ExtensionsClass.PB(getLookHorizVector(), (Vector3)getCamLookMat().Column2);
            m_cameraLookHorizAxis *= (angle > 110) ? -1 : 1;
        }

        internal void resetInitialPointerCoord()
        {
        }

        /// <summary>
        /// Turns the pointer motion since the last call into a rotation of the line of sight and
        /// the up vector, then applies it through tryLookToCamera. Returns false when the
        /// orientation is rejected or the view needed the fallback up vector.
        /// </summary>
        internal bool tryRotateCamera(Double2 pointerDeviceCoord)
        {
            Matrix camLookMat = getCamLookMat();

            string curMsg = "tryRotateCamera( X={0}, Y={1} )\n";
            global::A.NL.K(curMsg, new object[] { pointerDeviceCoord.X, pointerDeviceCoord.Y });

            // The delta components are used directly as SharpDX quaternion angles, which are in
            // radians. For example, a delta of (0.05, 0) turns about 0.05 rad, roughly 2.9
            // degrees, around the horizontal axis.
            Double2 diffps = pointerDeviceCoord - this.m_previousPointerCoord;
            this.m_previousPointerCoord = pointerDeviceCoord;
            float x = (float)diffps.X;
            float y = (float)diffps.Y;
            SharpDX.Vector3 lookHorizAxis = getLookHorizVector();

            // Vertical motion rotates around the view's right axis, and horizontal motion around
            // the stored drag axis.
            SharpDX.Vector3 vRightAxis = (SharpDX.Vector3)camLookMat.Column1;

            // The sight direction taken from Column3 is scaled by the view distance before it is
            // rotated.
            SharpDX.Vector3 lineOfSightLineScreenCross = camLookMat.Column3.OB() * (float)m_dViewDistance;
            SharpDX.Vector3 vVerticalUpAxis = (SharpDX.Vector3)camLookMat.Column2;

            SharpDX.Vector3 targetCoord = m_target.UC();
            SharpDX.Quaternion xRotateQuaternion = SharpDX.Quaternion.RotationAxis(vRightAxis, y);
            SharpDX.Quaternion yRotateQuaternion = SharpDX.Quaternion.RotationAxis(lookHorizAxis, x);
            // Both rotations are combined into one quaternion, so a diagonal move is applied in a
            // single step.
            SharpDX.Quaternion rotateQuaternion = yRotateQuaternion * xRotateQuaternion;

            SharpDX.Vector3 inLineOfSightLine = (SharpDX.Vector3.Transform((lineOfSightLineScreenCross), rotateQuaternion)).NB();
            SharpDX.Vector3 mustBe_m_vUp = SharpDX.Vector3.Transform(vVerticalUpAxis, rotateQuaternion);

            switch (m_eOrientationMode)
            {
                // XYZ_Mixed does not use the rotated up vector. It uses the drag axis instead,
                // negated when PB for the two exceeds 90.
                case OrientationModes.XYZ_Mixed:
                    double backBackCheck = ExtensionsClass.PB(mustBe_m_vUp, lookHorizAxis);
                    mustBe_m_vUp = lookHorizAxis * (backBackCheck > 90 ? -1 : 1);
                    // When RB holds for the chosen up and the new sight line, the rotation is
                    // rejected. The camera keeps its angles, a warning may be raised, and the
                    // method returns false.
                    if (!mustBe_m_vUp.RB(inLineOfSightLine))
                        return tryLookToCamera(inLineOfSightLine, mustBe_m_vUp);
                    tryNotifyIfOrientationProblematic(global::A.DM.C(66436));
                    return false;
                case OrientationModes.ZXY_Extrinsic:
                    // ZXY_Extrinsic passes the rotated up vector straight through.
                    return tryLookToCamera(inLineOfSightLine, mustBe_m_vUp);
            }
            // Reached only for an orientation mode that neither branch handles.
            throw new ChartException(this, MessageType.InvalidPropertySetting, "Curve orientation mode is unknown or unhandled.", true);
        }

        [System.Diagnostics.DebuggerStepThrough]
        private SharpDX.Vector3 getLookHorizVector()
        {
            return this.m_cameraLookHorizAxis;
        }

        /// <summary>
        /// Set camera target and view distance such that results specified camera location.
        /// </summary>
        /// <param name="cameraLocation"></param>
        /// <param name="targetNew"></param>
        /// <param name="up"></param>
        internal void setCameraByLocation(SharpDX.Vector3 cameraLocation, SharpDX.Vector3 targetNew, SharpDX.Vector3 up = new SharpDX.Vector3())
        {
            // The target is stored first because cameraTryUpdate, reached through tryLookToCamera,
            // places the camera relative to it.
            m_target.SetValues(targetNew.X, targetNew.Y, targetNew.Z);
            SharpDX.Vector3 lookVector = -(cameraLocation - targetNew);

            float locationTargetDistance = lookVector.Length();
            
            if (locationTargetDistance < m_dMinViewDist)
            {
                setCurMessage(MessageSeverity.Information, MessageType.CameraPositioningFailed, string.Format("Camera can not be set to that close to target. Limited by minimum view distance. Requested distance = {0} calculated distance = {1}", m_dMinViewDist, locationTargetDistance), null, false, null, null);
                locationTargetDistance = (float)m_dMinViewDist;
            }
            
            this.m_dViewDistance = locationTargetDistance;

            // A zero up vector, the default, makes tryLookToCamera pick a fallback up vector.
            tryLookToCamera(lookVector, up);
        }


        /// <summary>
        /// Orient the camera along the given look vector.
        /// </summary>
        internal bool tryLookToCamera(SharpDX.Vector3 cameraLocation, SharpDX.Vector3 up = new SharpDX.Vector3())
        {
            m_target.UC();

            // Without an up vector, XYZ_Mixed uses the drag axis and other modes use the current
            // view's up column through OB().
            if (up.IsZero)
            {
                up = (m_eOrientationMode == OrientationModes.XYZ_Mixed) ? m_cameraLookHorizAxis : m_WorldViewMatrix.Column2.OB();
            }

            // The returned radians are read in index order as X, Y and Z and converted to degrees.
            double[] outYXZ = MathRoutines.camLocationToAnglesYXZ(this.m_eOrientationMode, cameraLocation, up);
            m_dRotationX = outYXZ[0].RadToDeg();
            m_dRotationY = outYXZ[1].RadToDeg();
            m_dRotationZ = outYXZ[2].RadToDeg();

            // After clamping, the view may no longer point along the requested direction, because
            // the rebuild uses the clamped angles.
            if (m_dRotationX > m_dRotationXMaximum)
                m_dRotationX = m_dRotationXMaximum;
            if (m_dRotationX < m_dRotationXMinimum)
                m_dRotationX = m_dRotationXMinimum;
            if (m_dRotationY > m_dRotationYMaximum)
                m_dRotationY = m_dRotationYMaximum;
            if (m_dRotationY < m_dRotationYMinimum)
                m_dRotationY = m_dRotationYMinimum;
            if (m_dRotationZ > m_dRotationZMaximum)
                m_dRotationZ = m_dRotationZMaximum;
            if (m_dRotationZ < m_dRotationZMinimum)
                m_dRotationZ = m_dRotationZMinimum;

            bool ret = false;
            {
                // False when updates are suppressed or the fallback up vector was needed.
                ret = cameraTryUpdate();

                // An Orthographic projection is sized from the view distance, which
                // setCameraByLocation may just have changed, so non-perspective projections are
                // rebuilt.
                if (m_eProjection != ProjectionType.Perspective)
                    initProjectionMatrices();
            }

            onDataChanged(this, this, 0, "");
            return ret;
        }


        /// <summary>
        /// For example, a look vector of (0,0,1), a distance of 200 and a target at the origin put
        /// the camera at (0,0,-200) looking at the origin. The result is written to the view matrix
        /// and both combined products, and the method returns whether the regular up vector worked.
        /// </summary>
        private bool cameraTryUpdate()
        {
            if (m_bSupressUpdate)
                return false;

            bool success = false;

            double angleInRadiansY = m_dRotationY.DegToRad();
            double angleInRadiansX = m_dRotationX.DegToRad();
            double angleInRadiansZ = m_dRotationZ.DegToRad();

            SharpDX.Vector3 target = m_target.UC();

            SharpDX.Vector3 lookVector, up;
            MathRoutines.camExtractLookVectors(m_eOrientationMode, new double[] { angleInRadiansX, angleInRadiansY, angleInRadiansZ }, out lookVector, out up);

            // The camera sits behind the target, opposite to the look direction, at the view
            // distance.
            SharpDX.Vector3 cameraLocation = lookVector * (float)(-m_dViewDistance);

            m_cameraLocation_ = cameraLocation + target;

            SharpDX.Matrix full2DView = SharpDX.Matrix.LookAtLH(m_cameraLocation_, target, up);

            SharpDX.Vector4 dir = full2DView.Column2;

            // A view whose right or up column is shorter than the threshold (squared length under
            // 0.5) is treated as unusable and rebuilt with a substitute up vector.
            if (dir.LengthSquared() < minLookAxisLengthSquared || full2DView.Column1.LengthSquared() < minLookAxisLengthSquared)
            {
                // The substitute up is the cross product of ±UnitZ with the look vector,
                // normalized with NB(). Its sign flips when the Y angle, reduced by
                // AngleRadInFirstFullCircle, exceeds π. For example, Y = 270° gives about 4.71
                // rad, so -UnitZ is used.
                double angle = MathRoutines.AngleRadInFirstFullCircle(angleInRadiansY);
                SharpDX.Vector3 v = ((angle > Math.PI) ? -1 : 1) * SharpDX.Vector3.UnitZ;
                SharpDX.Vector3 upChange = SharpDX.Vector3.Cross(v, lookVector)
                    .NB();
                full2DView = SharpDX.Matrix.LookAtLH(m_cameraLocation_, target, upChange);
                // Warns at most once until a later update succeeds again, and reports failure to
                // the caller.
                tryNotifyIfOrientationProblematic(global::A.DM.C(66904));
                success = false;
            }
            else
            {
                // A successful build re-arms the one-time orientation warning.
                this.m_bNotifiedOrientationProblem = false;
                success = true;
            }

            this.m_WorldViewMatrix = full2DView;
            this.m_WorldViewProjectionMatrix = m_WorldViewMatrix * m_ProjectionMatrix;
            
            // Uses the fixed orthographic projection, so this product is refreshed alongside the
            // main one.
            this.m_WorldViewMatrix_Floor = m_WorldViewMatrix * m_ProjectionMatrixOrthogonal;

            return success;
        }

        /// <summary>
        /// Warns once about a problematic camera orientation.
        /// </summary>
        /// <param name="errorMsg"></param>
        private void tryNotifyIfOrientationProblematic(string errorMsg)
        {
            // Does nothing without a current chart or once a warning has already been sent. The
            // suggestion to change mode appears in the message only when the mode is not
            // XYZ_Mixed.
            if (!this.m_bNotifiedOrientationProblem && m_CurChart != null)
            {
                string modeMsg = (m_eOrientationMode != OrientationModes.XYZ_Mixed) ? "Suggestion: try using other orientation mode to avoid this problem. " : "";
                string msg = string.Format("With camera orientation ( {0}, {1}, {2} ) got problem ({4}) which forced using some workaround to make it work. "
                    + "{3}In current configuration results of camera orientaion can be unexpected and or cause additional problems later.", m_dRotationX, m_dRotationY, m_dRotationZ, modeMsg, errorMsg);

                m_CurChart.setCurMessage(MessageSeverity.Warning, MessageType.ProblematicCameraOrientation, this, msg, null, false, null);
                this.m_bNotifiedOrientationProblem = true;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="distance">Camera to target distance.</param>
        /// <returns>Scene coordinate scale of the gap between corners of rendering area positioned in 3d target coordinates of the m_target with current camera settings.</returns>
        public SizeFloat DistanceToOrthographicViewArea(double distance)
        {
            // Uses the aspect ratio and field of view currently held by the camera.
            return getGapBetweenCornersOfOrthView(distance, m_fAspectRatio, m_dFovAngle.DegToRad());
        }

        public float OrthographicViewAreaToDistance(SizeFloat ViewArea)
        {
            // Inverse of DistanceToOrthographicViewArea for the current aspect ratio and field of
            // view.
            return OrthographicViewAreaToDistance(ViewArea, m_fAspectRatio, m_dFovAngle.DegToRad());
        }

        /// <summary>
        /// Size of the orthographic view area at the given distance.
        /// </summary>
        /// <param name="distanceT"></param>
        /// <param name="aspectRatio"></param>
        /// <param name="fov">Vertical fov angle in radians.</param>
        /// <returns></returns>
        static internal SizeFloat getGapBetweenCornersOfOrthView(double distanceT, double aspectRatio, double fov)
        {
            // The shorter side gets 2·d·tan(fov/2), and the longer side is that times the aspect
            // ratio. For example, d = 180 and fov = 45° give 149.1. With an aspect of 1.5 the
            // result is 223.7 × 149.1, and with 0.5 it is 149.1 × 298.2.
            double gap = 2 * distanceT * System.Math.Tan(fov / 2);
            double width = gap;
            double height = gap;
            if (aspectRatio < 1)
                height /= aspectRatio;
            else
                width *= aspectRatio;
            return new SizeFloat((float)width, (float)height);
        }

        /// <summary>
        /// Translates rendering area implicated from current camera orientation to camera to target distance.
        /// </summary>
        /// <param name="viewArea"></param>
        /// <returns></returns>
        static public float OrthographicViewAreaToDistance(SizeFloat viewArea, double aspectRatio, double fov)
        {
            SizeFloat legacyScale = viewArea;
            double ratio = (legacyScale.Width / legacyScale.Height);
            // Whichever side of the area limits the fit against the aspect ratio is chosen, and
            // the next step scales it to the short-side gap.
            double gapToUse = (ratio < aspectRatio) ? viewArea.Height : viewArea.Width;
            // This multiplies when the chosen side is the long one, converting it to the
            // short-side gap. For example, an area of 223.7 × 149.1 at aspect 1.5 has ratio 1.5,
            // not below 1.5, so the width 223.7 is used and divided by 1.5, giving 149.1.
            if ((ratio < aspectRatio) == (aspectRatio < 1))
                gapToUse *= (aspectRatio < 1) ? aspectRatio : (1 / aspectRatio);
            double distance2 = gapToUse / fastFrustumRendering3D;

            // Inverts the gap formula: 149.1 / 2 / tan(22.5°) ≈ 180, which matches the
            // getGapBetweenCornersOfOrthView example.
            distance2 = gapToUse / 2 / System.Math.Tan(fov / 2);

            return (float)distance2;
        }

        /// <summary>
        /// Rebuilds the projection for the current Projection type and then the fixed orthographic
        /// projection, refreshing both combined products. With a zero aspect ratio it reports a
        /// recoverable error and leaves every matrix as it was.
        /// </summary>
        private void initProjectionMatrices()
        {
            if (m_fAspectRatio == 0)
            {
                global::A.ML.I("Zero height of rendering area");
                setCurMessage(MessageSeverity.RecoverableError, MessageType.DrawingOfImageFailed, "Zero height of rendering area, camera can not be initialized with this (rendering area is not ready yet).", null, false, null, null);
                return;
            }

            if (m_eProjection == ProjectionType.Orthographic)
            {
                float height = m_fAspectRatio;
                // Sized from the current view distance, so changing the distance zooms this
                // projection.
                SizeFloat gap = getGapBetweenCornersOfOrthView(m_dViewDistance, height, m_dFovAngle.DegToRad());
                m_ProjectionMatrix = SharpDX.Matrix.OrthoLH(gap.Width,
                    gap.Height, m_fNearClipDist, m_fFarClipDist);
            }
            else if (m_eProjection == ProjectionType.OrthographicLegacy)
            {
                // The legacy projection has a fixed short side of 200 units. For example, an
                // aspect of 1.5 gives 300 × 200 and an aspect of 0.5 gives 200 × 400.
                if (m_fAspectRatio < 1)
                {
                    m_ProjectionMatrix = SharpDX.Matrix.OrthoLH(frustumRendering2D3D, frustumRendering2D3D / m_fAspectRatio, m_fNearClipDist, m_fFarClipDist);
                }
                else
                {
                    m_ProjectionMatrix = SharpDX.Matrix.OrthoLH(frustumRendering2D3D * m_fAspectRatio, frustumRendering2D3D, m_fNearClipDist, m_fFarClipDist);
                }
            }
            else if (m_eProjection == ProjectionType.Perspective)
            {

                //Initialize camera projection matrix
                float fieldOfView = (float)MathRoutines.DegreesAsRadians(m_dFovAngle);
                float sY, sX;
                // The field of view spans the shorter screen side. With aspect 1.5 and 45°, sX =
                // 2.414 and sY = 1.609. The near-plane half sizes are then 0.311 horizontally and
                // 0.207 vertically, so the vertical half-angle is 22.5° and the horizontal one
                // about 31.8°.
                if (m_fAspectRatio < 1)
                {
                    sY = (float)(1.0 / System.Math.Tan(fieldOfView * 0.5));
                    sX = sY * m_fAspectRatio;
                }
                else
                {
                    sX = (float)(1.0 / System.Math.Tan(fieldOfView * 0.5));
                    sY = sX / (m_fAspectRatio);
                }
                float halfSizeXn = m_fNearClipDist / sY;
                float halfSizeYn = m_fNearClipDist / sX;
                //  interval
                float left = -halfSizeXn;
                // The negative half size is passed into the parameter before top's slot and the
                // positive one after it, so the frustum's lower edge is at -halfSizeYn and its
                // upper edge at +halfSizeYn.
                float bottom = halfSizeYn;
                float right = halfSizeXn;
                float top = -halfSizeYn;


                m_ProjectionMatrix = SharpDX.Matrix.PerspectiveOffCenterLH(left, right, top, bottom, m_fNearClipDist, m_fFarClipDist);
            }
            else
            {
                // Reached only for a projection type that none of the branches handles.
                throw new ChartException(this, MessageType.MissingImplementation, "Unknown or unhandled camera projection mode.", true);
            }
            // The view matrix is reused as it is, so this stays consistent without rebuilding the
            // view.
            m_WorldViewProjectionMatrix = m_WorldViewMatrix * m_ProjectionMatrix;

            // Configure text orthographic projection matrix

            if (m_fAspectRatio < 1)
                m_ProjectionMatrixOrthogonal = SharpDX.Matrix.OrthoLH(frustumRendering2D3D, frustumRendering2D3D / m_fAspectRatio, m_fNearClipDist, m_fFarClipDist);
            else
                m_ProjectionMatrixOrthogonal = SharpDX.Matrix.OrthoLH(frustumRendering2D3D * m_fAspectRatio, frustumRendering2D3D, m_fNearClipDist, m_fFarClipDist);

            // Refreshed here as well, because the fixed orthographic projection may have changed
            // with the aspect ratio or the clip distances.
            m_WorldViewMatrix_Floor = m_WorldViewMatrix * m_ProjectionMatrixOrthogonal;
        }

        /// <summary>
        /// Rebuilds the view before the projection and returns whether the view was built without
        /// the fallback up vector.
        /// </summary>
        internal bool reInitViewParameters()
        {
            bool ret = cameraTryUpdate();
            initProjectionMatrices();
            return ret;
        }


        /// <summary>
        /// Return the camera location in 3D world coordinates.
        /// </summary>
        /// <returns></returns>
        public PointDouble3D GetLocationAs3DWorldCoord()
        {
            // The location written by the last cameraTryUpdate that ran. Calls made while updates
            // were suppressed do not change it.
            return new PointDouble3D(m_cameraLocation_.X, m_cameraLocation_.Y, m_cameraLocation_.Z);
        }
        #endregion public methods


        #region serialization

        /// <summary>
        /// The non-serialized matrices are reset to zero. initCamera then resets the aspect ratio
        /// to 1, the clip distances to their defaults and the drag axis to UnitY. The orientation
        /// mode is set back to the default; when the stored mode already equals it, the early
        /// return skips the view rebuild.
        /// </summary>
        [System.Runtime.Serialization.OnDeserialized]
        protected void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
        {
            m_WorldViewMatrix = new Matrix();
            m_ProjectionMatrix = new Matrix();
            m_ProjectionMatrixOrthogonal = new Matrix();
            m_WorldViewMatrix_Floor = new Matrix();

            initCamera();
            setOrientationMode(DefaultOrientationMode);
            linkToOwner(this);
        }

        #endregion


        #region private methods

        /// <summary>
        /// An aspect ratio of 1 lets initProjectionMatrices run before the real rendering size
        /// arrives through cameraUpdateAspectRatio.
        /// </summary>
        private void initCamera()
        {
            m_bSupressUpdate = false;
            m_cameraLookHorizAxis = SharpDX.Vector3.UnitY;
            m_fZoom = 1;
            m_fAspectRatio = 1;
            m_fViewDistance0 = 1;
            m_fNearClipDist = ClipDistNear;
            m_fFarClipDist = ClipDistFar;

        }

        internal override void SDC(object sender, object args, uint nFlags, string description)
        {
            // A notification coming from the target rebuilds the view before it is passed on, so
            // listeners see matrices that match the new target.
            if (args == m_target)
                cameraTryUpdate();
            base.SDC(this, args, nFlags, description);
        }

        internal override bool TDC(A.A owner)
        {
            bool result = base.TDC(owner);
            // The owned target is re-linked as well, and the result reports whether either link
            // call returned true.
            result |= m_target.linkToOwner(this);
            return result;
        }

        public override string ToString()
        {
            return "";
        }

        #endregion

    }
}
#pragma warning restore 1591
