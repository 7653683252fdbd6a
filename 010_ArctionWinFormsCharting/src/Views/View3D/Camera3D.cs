using System;
using System.Diagnostics;
using Arction.WinForms.Charting.Extensions;
using SharpDX;

using Vector3 = SharpDX.Vector3;
using Double2 = Arction.RenderingDefinitions.Double2;
using System.Runtime.Serialization;
using System.ComponentModel;
using Arction.WinForms.Charting.TypeConverters;
using Arction.RenderingDefinitions;
using ChartInternals;

namespace Arction.WinForms.Charting.Views.View3D
{

    /// <summary>
    /// Camera in 3D view.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(GeneralTypeConverter))]
    [Description("Camera in 3D view.")]
    public partial class Camera3D : ChartNode
    {
        #region Definitions

        /// <summary>
        /// Threshold on the squared length of view matrix columns. Below it, UpdateViewMatrix
        /// treats the camera basis as collapsed and rebuilds it with a substitute up vector.
        /// </summary>
        static readonly float VIEW_DIST = 0.5f;
        [NonSerialized]
        internal Matrix m_ViewMatrix;

        [NonSerialized]
        Vector3 m_vUnpAxisY;

        [NonSerialized]
        internal Vector3 m_vCameraLocation;

        internal OrientationModes m_eOrientationMode = OrientationModes.ZXY_Extrinsic;
        const OrientationModes DEFAULT_ORIENTATION_MODE = OrientationModes.ZXY_Extrinsic;
        /// <summary>
        /// View × projection products are cached here. Every path that changes the view or the
        /// projection matrix recomputes the products it affects, so a renderer reading them sees
        /// consistent values.
        /// </summary>
        [NonSerialized]
        internal Matrix m_ProjectionMatrix, m_NodeProjectionMatrix, m_NodeViewProjection;
        /// <summary>
        /// While true, UpdateViewMatrix returns at once without touching any matrix. This lets
        /// several angles be set with a single rebuild.
        /// </summary>
        [NonSerialized]
        bool m_bNoOrientationTrigger = false;
        [NonSerialized]
        float m_fSourceWidth, m_fAspectRatio, m_fSourceHeight;
        /// <summary>
        /// Size, in world units, of the shorter screen side for the legacy orthographic projection
        /// and for the node projection. With aspect ratio 2 the area is 400 × 200.
        /// </summary>
        [NonSerialized]
        static readonly float defaultCamOrthoScreenWidth = 200;
        [NonSerialized]
        internal Matrix m_ProjectionLE;

        /// <summary>
        /// Limits problem warnings to one until the view matrix is next built without degeneracy.
        /// </summary>
        [NonSerialized]
        bool m_bCameraOrientationProblemRaised = false;

        internal double m_dRotationX = 0;
        internal double m_dRotationZ = 0;
        internal double m_dRotationY = 0;
        [NonSerialized]
        Double2 m_dMouseCameraMove;
        [NonSerialized]
        Double2 m_dMouseMove;

        private double m_dFovAngle = 45;
        float m_fNearClipDist = 0.5f;
        float m_fFarClipDist = 20000;
        /// <summary>
        /// Each minimum/maximum pair is kept at least 0.1 degrees apart by its setters. The
        /// rotation value is clamped into the pair's range.
        /// </summary>
        internal double m_dRotationXMinimum = -720;
        internal double m_dRotationXMaximum = 720;
        internal double m_dRotationZMinimum = -720;
        internal double m_dRotationZMaximum = 720;
        internal double m_dRotationYMinimum = -720;
        internal double m_dRotationYMaximum = 720;
        internal double m_dMinViewDist = 50;
        internal double m_dViewDistance = 200;
        internal ProjectionType m_eProjection = ProjectionType.Perspective;
        internal PointFloatXYZ m_target;
        internal MouseRotateSnappingOptions m_SnapOptions;

        #endregion

        #region CTOR/DTOR

        /// <summary>
        /// Camera in 3D view
        /// </summary>
        /// <param name="owner">Owner 3D View</param>
        public Camera3D(View3DBase owner)
            : base(owner)
        {
            // Builds the target, the snapping options and both matrices, so the camera can be used
            // right after construction.
            CreateDefaults();
        }

        /// <summary>
        /// Camera in 3D view
        /// </summary>
        public Camera3D()
        {
            CreateDefaults();
        }

        #endregion

        #region Dispose

        /// <summary>
        /// Dispose object
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Owned child objects are disposed only on explicit disposal, but the references are
            // dropped in both cases.
            if (disposing)
            {
                if (m_target != null) m_target.Dispose();
                if (m_SnapOptions != null) m_SnapOptions.Dispose();
            }

            m_target = null;
            m_SnapOptions = null;

            base.Dispose(disposing);
        }

        #endregion

        #region CreateDefaults

        private void CreateDefaults()
        {
            // Must run first. The projection update returns early on a zero aspect ratio, and this
            // call sets the aspect ratio to 1.
            InitNonSerialized();
            CreateDefaultTarget();
            SetSnapOptions(null);
            // View before projection. The projection update multiplies by the view matrix already
            // stored.
            UpdateViewMatrix();
            UpdateProjectionMatrix();
        }

        /// <summary>
        /// Create default values for 3D camera properties
        /// </summary>
        private void CreateDefaultTarget()
        {
            m_target = new PointFloatXYZ(this, 0, 0, 0);
        }

        #endregion

        #region Set orientation euler angles
        /// <summary>
        /// Set orientation as euler angles
        /// </summary>
        /// <param name="X">Rotation around the X axis (elevation angle)</param>
        /// <param name="Y">Rotation around the Y axis (pitch angle)</param>
        /// <param name="Z">Rotation around the Z axis (roll angle)</param>
        public void SetEulerAngles(double X, double Y, double Z)
        {
            //Disable orientation request but all these angles
            m_bNoOrientationTrigger = true;

            //Clamp values and set angles
            RotationX = X;
            // X and Y are stored while the trigger is suppressed. The flag is cleared before Z, so
            // setting Z rebuilds the view matrix once with all three new angles and raises a
            // single change notification. Keep Z last, or the final update sees stale angles.
            RotationY = Y;
            m_bNoOrientationTrigger = false;
            RotationZ = Z;
        }

        #endregion

        #region Properties

        #region RotationX
        /// <summary>
        /// Camera rotation angle around X axis in degrees.
        /// ("elevation" angle)
        /// </summary>
        [DefaultValue(typeof(double), "0")]
        [Description("Rotation around X axis, (Pitch, Elevation).")]
        public double RotationX
        {
            get
            {
                return m_dRotationX;
            }
            set
            {
                SetRotationX(value);
            }
        }

        /// <summary>
        /// Perform the property set operation
        /// </summary>
        /// <param name="value"></param>
        private void SetRotationX(double value)
        {
            //Obey allowed range
            m_dRotationX = value;
            // Values outside the range are clamped silently; nothing is raised for them. The view
            // and pointer rotation axis are then refreshed by OnOrientationChanged.
            if (m_dRotationX > m_dRotationXMaximum) m_dRotationX = m_dRotationXMaximum;
            if (m_dRotationX < m_dRotationXMinimum) m_dRotationX = m_dRotationXMinimum;

            OnOrientationChanged();
        }

        /// <summary>
        /// Minimum value for RotationX
        /// </summary>
        [DefaultValue(typeof(double), "-720")]
        [Description("Minimum allowed value of RotationX property.")]
        public double RotationXMinimum
        {
            get
            {
                return m_dRotationXMinimum;
            }
            set
            {
                this.SetRotationXMinimum(value);
            }
        }

        /// <summary>
        /// Perform the property set operation
        /// </summary>
        /// <param name="value"></param>
        private void SetRotationXMinimum(double value)
        {
            m_dRotationXMinimum = value;
            // Keeps the minimum 0.1 below the maximum. With a maximum of 720, assigning 800 stores
            // 719.9.
            if (m_dRotationXMinimum > m_dRotationXMaximum - 0.1) m_dRotationXMinimum = m_dRotationXMaximum - 0.1;

            //Adjust value if needed 
            if (m_dRotationX < m_dRotationXMinimum)
            {
                // Only a current angle that now falls outside the range is moved, and only then is
                // a change notified. Otherwise no notification is sent for the new limit.
                m_dRotationX = m_dRotationXMinimum;
                OnOrientationChanged();
            }
        }

        /// <summary>
        /// Maximum value for RotationX
        /// </summary>
        [DefaultValue(typeof(double), "720")]
        [Description("Maximum allowed value of RotationX property.")]
        public double RotationXMaximum
        {
            get
            {
                return m_dRotationXMaximum;
            }
            set
            {
                SetRotationXMaximum(value);
            }
        }

        /// <summary>
        /// Perform the property set operation
        /// </summary>
        /// <param name="value"></param>
        private void SetRotationXMaximum(double value)
        {
            m_dRotationXMaximum = value;
            // Keeps the maximum 0.1 above the minimum. With a minimum of -720, assigning -800
            // stores -719.9.
            if (m_dRotationXMaximum < m_dRotationXMinimum + 0.1) m_dRotationXMaximum = m_dRotationXMinimum + 0.1;

            //Adjust value if needed 
            if (m_dRotationX > m_dRotationXMaximum)
            {
                m_dRotationX = m_dRotationXMaximum;
                OnOrientationChanged();
            }
        }

        #endregion

        #region RotationZ
        /// <summary>
        /// Rotation around Z axis, or the "roll" angle
        /// </summary>
        [DefaultValue(typeof(double), "0")]
        [Description("Camera up direction - rotation around Z axis, (Roll, Bank).")]
        public double RotationZ
        {
            get
            {
                return m_dRotationZ;
            }
            set
            {
                SetRotationZ(value);
            }
        }

        /// <summary>
        /// Perform the property set operation
        /// </summary>
        /// <param name="value"></param>
        private void SetRotationZ(double value)
        {
            // Same clamping rule as RotationX, using the Z limits.
            m_dRotationZ = value;
            if (m_dRotationZ > m_dRotationZMaximum) m_dRotationZ = m_dRotationZMaximum;
            if (m_dRotationZ < m_dRotationZMinimum) m_dRotationZ = m_dRotationZMinimum;

            OnOrientationChanged();
        }

        /// <summary>
        /// Minimum value for RotationZ
        /// </summary>
        [DefaultValue(typeof(double), "-720")]
        [Description("Minimum allowed value of RotationZ property.")]
        public double RotationZMinimum
        {
            get
            {
                return m_dRotationZMinimum;
            }
            set
            {
                this.SetRotationZMinimum(value);
            }
        }

        /// <summary>
        /// Perform the property set operation
        /// </summary>
        /// <param name="value"></param>
        private void SetRotationZMinimum(double value)
        {
            m_dRotationZMinimum = value;
            // Keeps the Z minimum 0.1 below the Z maximum.
            if (m_dRotationZMinimum > m_dRotationZMaximum - 0.1) m_dRotationZMinimum = m_dRotationZMaximum - 0.1;

            //Adjust value if needed 
            if (m_dRotationZ < m_dRotationZMinimum)
            {
                m_dRotationZ = m_dRotationZMinimum;
                OnOrientationChanged();
            }
        }

        /// <summary>
        /// Maximum value for RotationZ
        /// </summary>
        [DefaultValue(typeof(double), "720")]
        [Description("Maximum allowed value of RotationZ property.")]
        public double RotationZMaximum
        {
            get
            {
                return m_dRotationZMaximum;
            }
            set
            {
                SetRotationZMaximum(value);
            }
        }

        /// <summary>
        /// Perform the property set operation
        /// </summary>
        /// <param name="value"></param>
        private void SetRotationZMaximum(double value)
        {
            m_dRotationZMaximum = value;
            // Keeps the Z maximum 0.1 above the Z minimum.
            if (m_dRotationZMaximum < m_dRotationZMinimum + 0.1) m_dRotationZMaximum = m_dRotationZMinimum + 0.1;

            //Adjust value if needed 
            if (m_dRotationZ > m_dRotationZMaximum)
            {
                m_dRotationZ = m_dRotationZMaximum;
                OnOrientationChanged();
            }
        }
        #endregion

        #region RotationY

        /// <summary>
        /// Camera rotation angle around Y axis in degrees. (Pitch angle - up/down) 
        /// </summary>
        [DefaultValue(typeof(double), "0")]
        [Description("Rotation around X axis, (Pitch, Elevation).")]
        public double RotationY
        {
            get
            {
                return m_dRotationY;
            }
            set
            {
                SetRotationY(value);
            }
        }

        /// <summary>
        /// Perform the property set operation
        /// </summary>
        /// <param name="value"></param>
        private void SetRotationY(double value)
        {
            // Same clamping rule as RotationX, using the Y limits.
            m_dRotationY = value;
            if (m_dRotationY > m_dRotationYMaximum) m_dRotationY = m_dRotationYMaximum;
            if (m_dRotationY < m_dRotationYMinimum) m_dRotationY = m_dRotationYMinimum;
            OnOrientationChanged();
        }

        /// <summary>
        /// Minimum value for RotationY
        /// </summary>
        [Description("Minimum allowed value of RotationY property.")]
        [DefaultValue(typeof(double), "-720")]
        public double RotationYMinimum
        {
            get
            {
                return m_dRotationYMinimum;
            }
            set
            {
                this.SetRotationYMinimum(value);
            }
        }

        /// <summary>
        /// Perform the property set operation
        /// </summary>
        /// <param name="value"></param>
        private void SetRotationYMinimum(double value)
        {
            m_dRotationYMinimum = value;
            // Keeps the Y minimum 0.1 below the Y maximum.
            if (m_dRotationYMinimum > m_dRotationYMaximum - 0.1) m_dRotationYMinimum = m_dRotationYMaximum - 0.1;

            //Adjust value if needed 
            if (m_dRotationY < m_dRotationYMinimum)
            {
                m_dRotationY = m_dRotationYMinimum;
                OnOrientationChanged();
            }
        }

        /// <summary>
        /// Maximum value for RotationY
        /// </summary>
        [Description("Maximum allowed value of RotationY property.")]
        [DefaultValue(typeof(double), "720")]
        public double RotationYMaximum
        {
            get
            {
                return m_dRotationYMaximum;
            }
            set
            {
                SetRotationYMaximum(value);
            }
        }

        /// <summary>
        /// Perform the property set operation
        /// </summary>
        /// <param name="value"></param>
        private void SetRotationYMaximum(double value)
        {
            m_dRotationYMaximum = value;
            // Keeps the Y maximum 0.1 above the Y minimum.
            if (m_dRotationYMaximum < m_dRotationYMinimum + 0.1) m_dRotationYMaximum = m_dRotationYMinimum + 0.1;

            //Adjust value if needed 
            if (m_dRotationY > m_dRotationYMaximum)
            {
                m_dRotationY = m_dRotationYMaximum;
                OnOrientationChanged();
            }
        }

        #endregion

        #region Target

        /// <summary>
        /// Get/set target point that the camera is facing. 
        /// </summary>
        [Description("Target 3D world coordinate. Camera is targeted towards this coordinate.")]
        public PointFloatXYZ Target
        {
            get
            {
                return m_target;
            }
            set
            {
                // The view matrix is rebuilt inside SetTarget before the change is announced.
                SetTarget(value);
                OnPropertyChanged(this, this, 0u, "");
            }
        }

        /// <summary>
        /// Perform the property set operation
        /// </summary>
        /// <param name="value"></param>
        private void SetTarget(PointFloatXYZ value)
        {
            // The previous target is disposed unless the same instance is assigned again.
            // Reassigning the current object keeps it alive.
            if (m_target != null && m_target != value)
                m_target.Dispose(); //De-link previous object if any

            m_target = value;

            // A target with any NaN component is rejected with ArgumentException.
            if (value != null && (float.IsNaN(value.X) || float.IsNaN(value.Y) || float.IsNaN(value.Z)))
                throw new System.ArgumentException("Invalid argument value for Camera target point.");

            // Null is never kept: a default target at the origin is created instead.
            if (m_target != null)
                m_target.AttachToOwner(this); //Attach
            else
                CreateDefaultTarget(); //Create default if null assigned

            //Recalculate matrices
            UpdateViewMatrix();
        }

        #endregion

        #region MouseRotateSnappingOption

        /// <summary>
        /// Perform the property set operation
        /// </summary>
        /// <param name="value"></param>
        private void SetSnapOptions(MouseRotateSnappingOptions value)
        {
            // The previous options object is disposed unless the same instance is reassigned.
            if ( m_SnapOptions != null && m_SnapOptions != value)
                m_SnapOptions.Dispose(); //De-link previous object if any

            m_SnapOptions = value;

            // A null value is replaced by a fresh default options object, so m_SnapOptions is not
            // left null after this call.
            if (m_SnapOptions != null)
                m_SnapOptions.AttachToOwner(this); //Attach
            else
                m_SnapOptions = new MouseRotateSnappingOptions(); //Create default if null assigned
        }

        #endregion

        #region Projection

        /// <summary>
        /// Obsolete. Selects the legacy orthographic camera.
        /// </summary>
        [Obsolete("Orthographic camera is obsolete. Use Projection property instead. Setting this true sets Projection to OrthographicLegacy.")]
        [Description("This property is obsolete, please use Projection instead. If true uses old orthographic camera. Perspective camera is used otherwise. Setting this true causes Projection to be set to OrthographicLegacy.")]
        [DefaultValue(false)]
        public bool OrthographicCamera
        {
            get
            {
                return m_eProjection == ProjectionType.OrthographicLegacy;
            }
            set
            {
                // False always maps to Perspective, even when the current projection is
                // Orthographic.
                if (value)
                    Projection = ProjectionType.OrthographicLegacy;
                else
                    Projection = ProjectionType.Perspective;
            }
        }

        /// <summary>
        /// Selects projection mode of the camera.
        /// </summary>
        [DefaultValue(ProjectionType.Perspective)]
        [Description("Gets or sets camera projection type.")]
        public ProjectionType Projection
        {
            get
            {
                return m_eProjection;
            }
            set
            {
                SetProjection(value);
            }
        }

        /// <summary>
        /// Perform the property set operation
        /// </summary>
        /// <param name="value"></param>
        private void SetProjection(ProjectionType value)
        {
            m_eProjection = value;
            // Only the projection side is rebuilt. The view matrix does not depend on the
            // projection type.
            UpdateProjectionMatrix();

            OnPropertyChanged(this, this, 0u, "");
        }

        #endregion

        #region ViewDistance

        /// <summary>
        /// Minimum allowed camera distance.
        /// If the current view distance is smaller than the value assigned here,
        /// the view distance is set to this value.
        /// </summary>
        [DefaultValue(typeof(double), "50")]
        [Description("Minimum view distance.")]
        public double MinimumViewDistance
        {
            get { return m_dMinViewDist; }
            set
            {
                // The minimum view distance is never below 1.
                if (value < 1) value = 1;
                SetMinimumViewDistance(value);
            }
        }

        /// <summary>
        /// Perform the property set operation
        /// </summary>
        /// <param name="value"></param>
        private void SetMinimumViewDistance(double value)
        {
            m_dMinViewDist = value;
            
            //Adjust viewdistance if needed.
            if (m_dMinViewDist > m_dViewDistance)
                ViewDistance = m_dMinViewDist;
            else
                OnPropertyChanged(this, this, 0u, "");
        }

        /// <summary>
        /// View distance
        /// </summary>
        [DefaultValue(typeof(double), "200")]
        [Description("View distance.")]
        public double ViewDistance
        {
            get { return m_dViewDistance; }
            set
            {
                // Distances are capped at 10000 before the minimum check, so the stored distance
                // lies between MinimumViewDistance and 10000 when the minimum is at most 10000.
                if (value > 10000) value = 10000;
                SetViewDistance(value);
            }
        }

        /// <summary>
        /// Perform the property set operation
        /// </summary>
        /// <param name="value"></param>
        private void SetViewDistance(double value)
        {
            //Avoid surpassing minimum.
            if (value < m_dMinViewDist)
            {
                // A value below the minimum is raised to it, and an informational message is
                // raised instead of an exception.
                value = m_dMinViewDist;
                RaiseMessage(MessageSeverity.Information,
                    MessageType.CameraPositioningFailed, "Camera view distance assigned to Minimum.", null, false, null, null);
            }

            m_dViewDistance = value;

            //Recalculate matrices
            UpdateMatrices();

            OnPropertyChanged(this, this, 0u, "");
        }

        #endregion

        #region .FovAngle

        /// <summary>
        /// Field Of View (FOV) angle defines the wideness of the 
        /// vertical field of viiew
        /// </summary>
        [DefaultValue(typeof(double), "45")]
        [Description("Field of view, that is, perspective angle.")]
        public double FieldOfViewAngle
        {
            get
            {
                return m_dFovAngle;
            }
            set
            {
                SetFieldOfViewAngle(value);
            }
        }

        /// <summary>
        /// Perform the property set operation
        /// </summary>
        /// <param name="value"></param>
        private void SetFieldOfViewAngle(double value)
        {
            // The field of view is kept within 1 to 90 degrees. This keeps tan(fov / 2) finite and
            // positive in the projection formulas.
            if (value < 1)
                value = 1;

            if (value > 90)
                value = 90;

            m_dFovAngle = value;

            UpdateProjectionMatrix();

            OnPropertyChanged(this, this, 0u, "");
        }

        #endregion

        #region .OrientationMode
        /// <summary>
        /// Gets/sets the type of orientation angle definition that is used for 
        /// camera orientation.
        /// </summary>
        [DefaultValue(DEFAULT_ORIENTATION_MODE)]
        [Description("Type of orientation angle definition used in camera orientation.")]
        public OrientationModes OrientationMode
        {
            get
            {
                return m_eOrientationMode;
            }
            set
            {
                SetOrientationMode(value);
            }
        }

        /// <summary>
        /// Perform the property set operation
        /// </summary>
        /// <param name="value"></param>
        internal void SetOrientationMode(OrientationModes value)
        {
            // Returns early when the mode is unchanged, so no rebuild and no notification are
            // made.
            if (m_eOrientationMode == value) return;

            m_eOrientationMode = value;

            // The pointer rotation axis is derived from the mode, so it is re-locked after the
            // view matrix is rebuilt for the new mode (the ZXY_Extrinsic branch reads it).
            UpdateViewMatrix();
            LockPointerDeviceHorizRotationAxis();

            OnPropertyChanged(this, this, 0u, "");
        }

        #endregion

        #region .CameraLocation_CAMERA_LOCATION, 

        /// <summary>
        /// Sets view matrix as using CAMERA_LOCATION define - for debugging.
        /// </summary>
        [Conditional("DEBUG_CAM_LOCATION")]
        internal void SetCameraLocationMatrix(object value)
        {
            // Compiled only when DEBUG_CAM_LOCATION is defined. Otherwise calls to this method are
            // removed. The value must be a boxed Matrix, or the cast throws.
            Matrix mat = (Matrix)value;
            m_ViewMatrix = mat;
            // Only the main product is refreshed here; the node view-projection is left as it was.
            m_ProjectionLE = m_ViewMatrix * m_ProjectionMatrix;

            OnPropertyChanged(this, this, 0u, "");
        }
        #endregion

        #endregion

        #region Predefined camera settings

        /// <summary>
        /// Sets camera to a predefined setting.
        /// </summary>
        /// <param name="predefinedCamera">Predefined camera setting to use.</param>
        public void SetPredefinedCamera(PredefinedCamera predefinedCamera)
        {
            //Set type of camera
            SetPredefinedCamera_i(predefinedCamera);

            //Trigger recalculate of matrices
            OnPropertyChanged(this, this, 0u, "");
        }

        /// <summary>
        /// Updates projection matrix of the camera when scene is resized.
        /// </summary>
        /// <param name="sourceWidth"></param>
        /// <param name="aspectRatio">aspect ratio - horizontal per vertical</param>
        /// <param name="sourceHeight"></param>
        internal void UpdateSceneSize(float sourceWidth, float aspectRatio, float sourceHeight)
        {
            // Matrices are rebuilt only when some dimension changed, so repeated resizes to the
            // same size cost nothing.
            if (sourceWidth != m_fSourceWidth || aspectRatio != m_fAspectRatio || sourceHeight != m_fSourceHeight)
            {
                m_fSourceWidth = sourceWidth;
                m_fAspectRatio = aspectRatio;
                m_fSourceHeight = sourceHeight;

                UpdateMatrices();
            }
        }

        /// <summary>
        /// Sets the camera according to predefined camera types.
        /// </summary>
        /// <param name="type">specific camera type</param>
        internal void SetPredefinedCamera_i(PredefinedCamera type)
        {
            //If we set the mode directly then don't rely on the current property.
            m_eOrientationMode = OrientationModes.ZXY_Extrinsic;

            // Presets write the fields directly and bypass the rotation limits, the minimum view
            // distance and the target change path. Angles can therefore end up outside
            // RotationXMinimum..Maximum and the like until the next setter call.
            switch (type)
            {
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
                // The pie view sits farther back (300) and aims 20 units below the origin.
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
                default:
                    // Any value without its own case gets this default oblique view: 20 degrees
                    // elevation, -25 degrees around Y, target 10 units below the origin.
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

            // Projection is rebuilt too, because presets can change the projection type and the
            // distance.
            UpdateProjectionMatrix();
            UpdateViewMatrix();
            // The axis is locked after the view is rebuilt, because the ZXY_Extrinsic branch reads
            // the preset's new view matrix.
            LockPointerDeviceHorizRotationAxis();
        }

        #endregion

        #region Orientation

        /// <summary>
        /// Perform the property set operation
        /// </summary>
        private void OnOrientationChanged()
        {
            // The view is rebuilt first, because the ZXY_Extrinsic branch of the axis lock reads
            // the freshly built view matrix.
            UpdateViewMatrix();

            //Lock pointer device rotation axis
            LockPointerDeviceHorizRotationAxis();

            OnPropertyChanged(this, this, 0u, "");
        }

        /// <summary>
        /// Define the axis around which pointer device controlled rotations
        /// occur
        /// </summary>
        public void LockPointerDeviceHorizRotationAxis()
        {
            // The horizontal mouse rotation axis is fixed here and kept during a drag, so dragging
            // sideways turns about a stable axis rather than one that follows the camera.
            Matrix vm = GetViewMatrix();

            switch (m_eOrientationMode)
            {
                case OrientationModes.XYZ_Mixed:
                    Vector3 vecXZ, vecUp;
                    // In mixed mode the axis is the up vector computed straight from the current
                    // angles, not taken from the view matrix.
                    MathRoutines.OrientationToVectors(OrientationModes.XYZ_Mixed, new double[] {
                        Extensions.Extensions.DegToRad(m_dRotationX),
                        Extensions.Extensions.DegToRad(m_dRotationY),
                        Extensions.Extensions.DegToRad(m_dRotationZ)
                    },
                   out vecXZ, out vecUp);
                    m_vUnpAxisY = vecUp;
                    break;
                case OrientationModes.ZXY_Extrinsic:
                    // In extrinsic mode the axis is the view matrix's second column, normalized
                    // and cleaned of tiny components.
                    m_vUnpAxisY = MathRoutines.CleanVector(vm.Column2.NormalizedSafe());
                    break;
                default:
                    // Unknown modes leave the previous axis in place.
                    DebugTrace.Fail("OrientationMode unknown.");
                    break;
            }
        }

        #endregion

        #region Camera Matrices

        /// <summary>
        /// Get view matrix.
        /// </summary>
        /// <returns></returns>
        Matrix GetViewMatrix()
        {
            return m_ViewMatrix;
        }

        #endregion

        #region Camera mouse manipulation

        /// <summary>
        /// Start mouse interaction rotation
        /// </summary>
        /// <param name="mousePosition"></param>
        internal void BeginMouseRotation(Double2 mousePosition)
        {
            m_dMouseMove = mousePosition;
            m_dMouseCameraMove = mousePosition;
            // If the locked axis points more than 110 degrees away from the current camera up
            // column, it is flipped. Dragging then turns the view the way the mouse moves when the
            // camera is upside down.
            bool inverted = GetUnpAxisY().AngleBetween((Vector3)GetViewMatrix().Column2) > 110 ? true : false;
            m_vUnpAxisY *= inverted ? -1 : 1; //Invert the unp axis in case of mixed rotation operation
        }

        /// <summary>
        /// Stop mouse interaction rotation
        /// </summary>
        internal void EndMouseRotation()
        {
        }

        /// <summary>
        /// Mouse interaction rotation
        /// </summary>
        /// <param name="screenPointMove"></param>
        /// <returns></returns>
        internal bool MouseRotate(Double2 screenPointMove)
        {
            Matrix camRotMat = GetViewMatrix();

            Helper.Debug("YQD: screenMove: {0}   {1}", screenPointMove.X, screenPointMove.Y);
            //Actual screen move
            Double2 movementDelta = screenPointMove - m_dMouseMove;

            // The stored position is advanced on every call, so each delta is relative to the
            // previous event, not to the drag start.
            m_dMouseMove = screenPointMove;
            Vector3 unpAxisY = GetUnpAxisY();
            Vector3 unpAxisX = (Vector3)camRotMat.Column1;
            Vector3 previousViewVec = camRotMat.Column3.NormalizedSafe() * (float)m_dViewDistance;
            Vector3 unpAxisZ = (Vector3)camRotMat.Column2;
            m_target.GetPointAsVector3();

            // Vertical mouse motion turns about the camera's horizontal axis. The delta is passed
            // as given as the angle in radians.
            Quaternion horRotDelta = Quaternion.RotationAxis(unpAxisX, (float)movementDelta.Y);
            // The horizontal turn about the locked axis is combined with the vertical turn in a
            // single rotation.
            Quaternion deltaRotation = Quaternion.RotationAxis(unpAxisY, (float)movementDelta.X) * horRotDelta;
            Vector3 newCamViewVec = Vector3.Transform(previousViewVec, deltaRotation).Normalized();
            Vector3 camUpVec = Vector3.Transform(unpAxisZ, deltaRotation);

            switch (m_eOrientationMode)
            {
                case OrientationModes.XYZ_Mixed:
                    // In mixed mode the up vector is snapped to plus or minus the locked axis,
                    // whichever is within 90 degrees of the rotated up vector.
                    double angle = camUpVec.AngleBetween(unpAxisY);	//find out if the camup should be inverted
                    camUpVec = unpAxisY * ((angle > 90) ? -1 : 1);

                    // An up vector parallel to the view direction has no unique orientation. The
                    // move is refused and false is returned, leaving the camera unchanged.
                    if (camUpVec.IsParallelTo(newCamViewVec))
                    {
                        RaiseOrientationProblem("Horizontal and vertical rotation may thus partially be masked to maintain camera orientation stable.");
                        return false;
                    }
                    return SetOrientationByVector(newCamViewVec, camUpVec);
                case OrientationModes.ZXY_Extrinsic:
                    //Take camera orientation immediately to wanted direction.
                    return SetOrientationByVector(newCamViewVec, camUpVec);
                default:
                    // Unknown modes throw here, whereas LockPointerDeviceHorizRotationAxis only
                    // reports them in debug builds.
                    throw new ChartException(this, MessageType.InvalidPropertySetting, "Unknown OrientationMode", true);
            }
        }
        #endregion

        #region managing camera orientation

        /// <summary>
        /// Axis around which horizontal pointer device rotation occurs.
        /// </summary>
        /// <returns></returns>
        [DebuggerStepThrough]
        Vector3 GetUnpAxisY()
        {
            return m_vUnpAxisY;
        }

        public override string ToString()
        {
            return "";
        }

        /// <summary>
        /// Set the rotations around three axis so that camera location is defined
        /// with respect to a target point (typically anchored to a curve) and view direction
        /// </summary>
        /// <param name="viewvec">Direction where the camera will face</param>
        /// <param name="up">Vector that defines the camera up direction</param>
        /// <param name="targetP">Position where the camera will face</param>
        internal void PositionCamera(Vector3 viewvec, Vector3 targetP, Vector3 up = default(Vector3))
        {
            // The target is set before the distance is computed. The camera ends up at distance
            // dist from targetP along the direction of targetP − viewvec.
            m_target.SetValues(targetP.X, targetP.Y, targetP.Z);

            // viewvec is treated as a point here: l2cam runs from it to the target. Its length
            // becomes the view distance.
            Vector3 l2cam = -(viewvec - targetP);
            float dist = l2cam.Length();

            // Too-short distances are raised to the minimum with an informational message. No
            // 10000 cap is applied on this path.
            if (dist < m_dMinViewDist)
            {
                RaiseMessage(MessageSeverity.Information, MessageType.CameraPositioningFailed,
                    string.Format("Camera view distance assigned to minimum value: {0}. Desired value: {1}.", m_dMinViewDist, dist), null, false, null, null);
                dist = (float)m_dMinViewDist;
            }
            m_dViewDistance = dist;

            // A default (zero) up vector makes SetOrientationByVector choose the up vector from
            // the orientation mode.
            SetOrientationByVector(l2cam, up);
        }

        /// <summary>
        /// Set the rotations around three axis so that camera location is defined
        /// with respect to a target point (typically anchored to a curve) and view direction
        /// </summary>
        /// <param name="camVec">Direction vector where the camera is pointing at propened from camera location.</param>
        /// <param name="up">Vector that defines the camera up direction</param>
        internal bool SetOrientationByVector(Vector3 camVec, Vector3 up = default(Vector3))
        {
            //Update points
            m_target.GetPointAsVector3();

            //Camera orientation 
            if (up.IsZero)
                up = m_eOrientationMode == OrientationModes.XYZ_Mixed ? m_vUnpAxisY : m_ViewMatrix.Column2.NormalizedSafe();

            //Define new settings.
            double[] angles = MathRoutines.VectorsToOrientation(m_eOrientationMode, camVec, up);

            // angles holds radians in X, Y, Z order. They are converted to degrees before the
            // stored limits are applied.
            m_dRotationX = Extensions.Extensions.RadToDeg(angles[0]);
            m_dRotationY = Extensions.Extensions.RadToDeg(angles[1]);
            m_dRotationZ = Extensions.Extensions.RadToDeg(angles[2]);

            // Clamped directly rather than through the setters, so only the one notification at
            // the end is raised.
            if (m_dRotationX > m_dRotationXMaximum) m_dRotationX = m_dRotationXMaximum;
            if (m_dRotationX < m_dRotationXMinimum) m_dRotationX = m_dRotationXMinimum;
            if (m_dRotationY > m_dRotationYMaximum) m_dRotationY = m_dRotationYMaximum;
            if (m_dRotationY < m_dRotationYMinimum) m_dRotationY = m_dRotationYMinimum;
            if (m_dRotationZ > m_dRotationZMaximum) m_dRotationZ = m_dRotationZMaximum;
            if (m_dRotationZ < m_dRotationZMinimum) m_dRotationZ = m_dRotationZMinimum;

            //Camera orientation OK
            bool retval = UpdateViewMatrix();

            // Orthographic projections depend on the view distance, which PositionCamera may have
            // changed. The perspective projection does not depend on it.
            if (m_eProjection != ProjectionType.Perspective)
                UpdateProjectionMatrix();

            OnPropertyChanged(this, this, 0u, "");

            // True only when the view matrix was built without the degenerate fallback.
            return retval;
        }
        #endregion

        #region Camera matrices management

        /// <summary>
        /// Camera matrices need update after any camera change
        /// orientation change, or varying viewdistance/clipplanes/windowdimensions
        /// </summary>
        private bool UpdateViewMatrix()
        {
            // Returns false while SetEulerAngles suppresses updates. The matrices and the camera
            // location keep their previous values.
            if (m_bNoOrientationTrigger) return false; //Disable trigger

            bool orientationCondition = false;

            //Camera orientation vector, calculates new matrices
            double yAxisAngleRad = Extensions.Extensions.DegToRad(m_dRotationY);
            double xAxisAngleRad = Extensions.Extensions.DegToRad(m_dRotationX);
            double zAxisAngleRad = Extensions.Extensions.DegToRad(m_dRotationZ);

            //Get currently assured/sure camera target
            Vector3 targetm_target = m_target.GetPointAsVector3();

            Vector3 vTmpFwd, camUp;
            MathRoutines.OrientationToVectors(m_eOrientationMode, new double[] { xAxisAngleRad, yAxisAngleRad, zAxisAngleRad },
                out vTmpFwd, out camUp);

            //Camera forward vector at the viewdistance
            Vector3 vLookAtCam = vTmpFwd * -(float)m_dViewDistance;

            //Define 3D world of this real camera. This is the target position of the camera
            m_vCameraLocation = vLookAtCam + targetm_target;

            //Build the view matrix for the 3D model world
            Matrix tW = Matrix.LookAtLH(
                m_vCameraLocation,  //camera position eye position
                targetm_target,  //look at position
                camUp);    //up vector ((0,1,0) is the world's default camera up look direction)

            //Check this is a valid view matrix
            if (tW.Column2.LengthSquared() < VIEW_DIST || tW.Column1.LengthSquared() < VIEW_DIST)
            {
                //There is something wrong when camera up and forward vector directions are degenerated.

                //Create artificial up vector 
                Vector3 cameraZY = Vector3.Cross(
                    (MathRoutines.AngleRadInFirstFullCircle(yAxisAngleRad) > Math.PI ? -1 : 1) * Vector3.UnitZ,    //Correct inversion also 
                    vTmpFwd).Normalized();

                //Create new view matrix
                tW = Matrix.LookAtLH(
                    m_vCameraLocation,     //camera position eye position
                    targetm_target,   //look at position
                    cameraZY);        //up vector ((0,1,0) is the world's default camera up look direction), camera z-y plane            
                // Reported only once until a regular build clears the flag again.
                RaiseOrientationProblem("Freely choosen camera up vector was used to avoid camera orientation problems.");
            }
            else
            {
                //All correct m_bCameraOrientationProblemRaised
                m_bCameraOrientationProblemRaised = false;
                // Clearing the flag allows the next degeneracy to be reported again.
                orientationCondition = true;
            }

            m_ViewMatrix = tW;

            //Complete view and projection matrix
            m_ProjectionLE = m_ViewMatrix * m_ProjectionMatrix;
            //Projection for curve/area nodes
            m_NodeViewProjection = m_ViewMatrix * m_NodeProjectionMatrix;
            return orientationCondition;
        }
        /// <summary>
        /// Raises a problem message
        /// </summary>
        /// <param name="sMoreInfo"></param>
        private void RaiseOrientationProblem(string sMoreInfo)
        {
            //Logic: only raise one message during per rotation action.
            if (!m_bCameraOrientationProblemRaised && OwnerChart != null)
            {
                //Create the full message
                string moreInfo = (m_eOrientationMode == OrientationModes.XYZ_Mixed) ? "" : "Control by mouse may be reversed.";
                string message = string.Format(
                    "Rotation angles (X= {0}, Y= {1}, Z= {2}). {3}. {4}",
                    m_dRotationX, m_dRotationY, m_dRotationZ, moreInfo, sMoreInfo
                    );
                OwnerChart.RaiseMessage(MessageSeverity.Warning, MessageType.ProblematicCameraOrientation, this, message, null, false, null);
                m_bCameraOrientationProblemRaised = true;
            }
        }
        /// <summary>
        /// Few helper functions for width/height of ortho view area
        /// </summary>
        /// <param name="distance"></param>
        public SizeFloat DistanceToOrthographicViewArea(double distance)
        {
            // These wrappers use the current scene aspect ratio and field of view. Distance and
            // view area convert back and forth exactly.
            return DistanceToOrthographicViewArea(distance, m_fAspectRatio, Extensions.Extensions.DegToRad(FieldOfViewAngle));
        }
        public float OrthographicViewAreaToDistance(SizeFloat ViewArea)
        {
            return OrthographicViewAreaToDistance(ViewArea, m_fAspectRatio, Extensions.Extensions.DegToRad(FieldOfViewAngle));
        }
        /// <summary>
        /// Converts distance of the camera to width and height of the ortho camera view area.
        /// </summary>
        /// <param name="distance"></param>
        /// <param name="aspectRatio"></param>
        /// <param name="fov"></param>
        /// <returns></returns>
        static internal SizeFloat DistanceToOrthographicViewArea(double distance, double aspectRatio, double fov)
        {
            double width;
            // The span across the shorter screen side equals the width of the perspective frustum
            // at this distance. Distance 180 with fov 45° gives 2·180·tan 22.5° ≈ 149.1. Aspect 2
            // gives 298.2 × 149.1, and aspect 0.5 gives 149.1 × 298.2.
            double height = width = 2 * distance * Math.Tan(fov / 2);
            if(aspectRatio < 1)
            {
                height /= aspectRatio;
            }
            else
            {
                width *= aspectRatio;
            }
            return new SizeFloat((float)width,(float)height);
        }
        public static float OrthographicViewAreaToDistance(SizeFloat viewArea, double aspectRatio, double fov)
        {
            // Inverse of DistanceToOrthographicViewArea. It picks the side that limits the fit and
            // scales it back to the shorter screen side. Example: 298.2 × 149.1 at aspect 2 gives
            // width 298.2 × ½ = 149.1, then 74.55 / tan 22.5° ≈ 180. A zero height or fov makes
            // the divisions give infinities or NaN.
            double VA_AspectRatio = viewArea.Width / viewArea.Height;
            double areaSize;
            if (VA_AspectRatio < aspectRatio)
            {
                areaSize = viewArea.Height;
            }
            else
            {
                areaSize = viewArea.Width;
            }
            // Scaling is needed only when the chosen side is the longer screen side, which happens
            // when the area and the screen disagree on orientation. It converts that side to the
            // shorter side's span.
            if ((VA_AspectRatio < aspectRatio) == (aspectRatio < 1))
            {
                areaSize *= (aspectRatio < 1) ? aspectRatio : 1 / aspectRatio;
            }

            return (float)((areaSize / 2) / Math.Tan(fov / 2));
        }

        /// <summary>
        /// Sets up projection matrix again...
        /// </summary>
        private void UpdateProjectionMatrix()
        {
            // With a zero aspect ratio the divisions below would give infinities. The previous
            // projection is kept and an error message is raised instead.
            if (m_fAspectRatio == 0)
            {
                DebugTrace.Fail("Aspect ratio was zero... Hmm");
                RaiseMessage(MessageSeverity.RecoverableError, MessageType.DrawingOfImageFailed, "Camera AspectRatio was zero. It is a internal error that should not happen.", null, false, null, null);
                return;
            }

            if (m_eProjection == ProjectionType.Orthographic)
            {
                float Aspect = m_fAspectRatio;
                // The view area is derived from the view distance, so the orthographic projection
                // must be rebuilt whenever the distance changes.
                SizeFloat viewArea = DistanceToOrthographicViewArea(m_dViewDistance, Aspect, Extensions.Extensions.DegToRad(m_dFovAngle));
                m_ProjectionMatrix = Matrix.OrthoLH(viewArea.Width, viewArea.Height, m_fNearClipDist, m_fFarClipDist);
            }
            else if (m_eProjection == ProjectionType.OrthographicLegacy)
            {
                // Legacy orthographic is a fixed 200-unit area on the shorter side, independent of
                // distance and fov.
                if (m_fAspectRatio < 1)
                {
                    m_ProjectionMatrix = Matrix.OrthoLH(defaultCamOrthoScreenWidth, defaultCamOrthoScreenWidth / m_fAspectRatio, m_fNearClipDist, m_fFarClipDist);
                }
                else
                {
                    m_ProjectionMatrix = Matrix.OrthoLH(defaultCamOrthoScreenWidth * m_fAspectRatio, defaultCamOrthoScreenWidth, m_fNearClipDist, m_fFarClipDist);
                }
            }
            else if (m_eProjection == ProjectionType.Perspective)
            {

                float FieldOfViewRad = (float)(MathRoutines.DegreesAsRadians(m_dFovAngle));

                //Calculate widht and height of view
                float VerticalViewOfViewSize, HorizontalFovSize;
                // The field of view applies to the shorter screen side. Fov 45° with aspect 2
                // gives 2.414 and 1.207, so the near window half sizes are 0.5/1.207 ≈ 0.414 wide
                // and 0.5/2.414 ≈ 0.207 high, a 2:1 window. Aspect 0.5 swaps them.
                if (m_fAspectRatio < 1)
                {
                    VerticalViewOfViewSize = (float)(1.0 / Math.Tan(FieldOfViewRad * 0.5f));
                    HorizontalFovSize = VerticalViewOfViewSize * m_fAspectRatio;
                }
                else
                {
                    HorizontalFovSize = (float)(1.0 / Math.Tan(FieldOfViewRad * 0.5f));
                    VerticalViewOfViewSize = HorizontalFovSize / m_fAspectRatio;
                }

                float windowHalfWidthNormalized = m_fNearClipDist / VerticalViewOfViewSize;
                float windowHalfHeightNormalized = m_fNearClipDist / HorizontalFovSize;

                float left = -windowHalfWidthNormalized;
                float top = windowHalfHeightNormalized;
                float right = windowHalfWidthNormalized;
                float bottom = -windowHalfHeightNormalized;

                // A symmetric off-centre frustum, so it is equivalent to a centred perspective
                // projection with the aspect above.
                m_ProjectionMatrix = Matrix.PerspectiveOffCenterLH(left, right, bottom, top, m_fNearClipDist, m_fFarClipDist);
            }
            else
            {
                // Any other ProjectionType value throws, and the cached products are then left as
                // they were.
                throw new ChartException(this, MessageType.MissingImplementation, "Unknown camera type in 3D camera FRD() operation", true);
            }

            //Build complete view and Projection matrix
            m_ProjectionLE = m_ViewMatrix * m_ProjectionMatrix;

            //Prepare projection also for the area/stick node model world
            if (m_fAspectRatio < 1)
            {
                m_NodeProjectionMatrix = Matrix.OrthoLH(defaultCamOrthoScreenWidth, defaultCamOrthoScreenWidth / m_fAspectRatio, m_fNearClipDist, m_fFarClipDist);
            }
            else
            {
                m_NodeProjectionMatrix = Matrix.OrthoLH(defaultCamOrthoScreenWidth * m_fAspectRatio, defaultCamOrthoScreenWidth, m_fNearClipDist, m_fFarClipDist);
            }

            //Attach with the same view matrix
            m_NodeViewProjection = m_ViewMatrix * m_NodeProjectionMatrix;
        }

        /// <summary>
        /// Perform camera recalculations and return if view distance was updated.
        /// </summary>
        /// <returns></returns>
        internal bool UpdateMatrices()
        {
            //Update the camera look point and camera axis direction
            bool viewDistUpdated = UpdateViewMatrix();

            //Update Projection matrices
            UpdateProjectionMatrix();

            // The value is the view build result: true only for a non-degenerate orientation.
            return viewDistUpdated;
        }

        /// <summary>
        /// Get the 3D camera's location in the world coordinate systems.
        /// </summary>
        /// <returns></returns>
        public PointDouble3D GetLocationAs3DWorldCoord()
        {
            // This is the location computed by the last view matrix build. Builds suppressed by
            // SetEulerAngles do not update it.
            return new PointDouble3D(m_vCameraLocation.X, m_vCameraLocation.Y, m_vCameraLocation.Z);
        }

        /// <summary>
        /// After deserialization
        /// </summary>
        /// <param name="context"></param>
        [OnDeserialized]
        protected void OnDeserialized(StreamingContext context)
        {
            //Initialize non-serializable objects
            InitNonSerialized();
        }

        #endregion

        #region InitNonSerialized init

        private void InitNonSerialized()
        {
            m_ViewMatrix = new Matrix();
            m_ProjectionMatrix = new Matrix();
            m_NodeProjectionMatrix = new Matrix();
            m_NodeViewProjection = new Matrix();
            // Default pointer rotation axis before any orientation has been locked.
            m_vUnpAxisY = Vector3.UnitY;
            m_fSourceHeight = 1;
            m_fAspectRatio = 1;
            m_fSourceWidth = 1;
        }

        #endregion

        #region Property events

        internal override void OnPropertyChanged(object sender, object changedObject, uint propertyID, string changedPropertyName)
        {
            // Changes made to the target's own coordinates arrive here, and the view is rebuilt
            // before the notification is passed on.
            if (changedObject == this.m_target)
            {
                UpdateViewMatrix();
            }

            base.OnPropertyChanged(this, changedObject, propertyID, changedPropertyName);
        }

        /// <summary>A change reported by a part (its ChartNode.WEC) goes to OnPropertyChanged.</summary>
        internal override void WEC(object sender, object item, uint flags = 0u, string name = "")
        {
            OnPropertyChanged(sender, item, flags, name);
        }

        internal override bool AttachToOwner(IChartNode owner)
        {
            bool bChange = base.AttachToOwner(owner);
            
            // The target is re-attached as well, so its change notifications keep reaching this
            // camera after the owner changes.
            if (m_target != null)
                bChange |= m_target.AttachToOwner(this);

            return bChange;
        }

        #endregion

        #region Clip distances

        /// <summary>
        /// Sets the near clip plane distance.
        /// </summary>
        /// <param name="nearClipDist"></param>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public void SetNearClipDistance(float nearClipDist)
        {
            // No range checks are made. Values are used as given in the projection formulas: the
            // near distance scales the perspective window, and near must stay below far for a
            // usable depth range.
            m_fNearClipDist = nearClipDist;
            UpdateProjectionMatrix();
            // Calls the base directly, so the target check in the override is skipped.
            base.OnPropertyChanged(this, this, 0u, null);
        }

        /// <summary>
        /// Gets the near clip plane distance.
        /// </summary>
        /// <returns></returns>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public float GetNearClipDistance()
        {
            return m_fNearClipDist;
        }

        /// <summary>
        /// Sets the far clip plane distance.
        /// </summary>
        /// <param name="farClipDist"></param>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public void SetFarClipDistance(float farClipDist)
        {
            m_fFarClipDist = farClipDist;
            // Takes effect only through the projection rebuild. The view matrix is unaffected.
            UpdateProjectionMatrix();
            base.OnPropertyChanged(this, this, 0u, null);
        }

        /// <summary>
        /// Gets the far clip plane distance.
        /// </summary>
        /// <returns></returns>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public float GetFarClipDistance()
        {
            return m_fFarClipDist;
        }

        #endregion
        #region The camera's state under the names the renderer and the views read it by
        // Written for this build from their uses: files of several builds read the camera's location, view,
        // projection and combined view-projection matrices under other names.

        /// <summary>Location of the camera in world coordinates.</summary>
        internal Vector3 VW
        {
            get { return m_vCameraLocation; }
        }

        /// <summary>A pending request to draw again is dropped (the view handles the mouse release itself); the
        /// camera keeps no such request, so nothing is left to clear.</summary>
        internal void ClearInvalidationRequest()
        {
            // The camera reports each change at once (OnOrientationChanged raises OnPropertyChanged), so no request is ever pending.
        }

        /// <summary>Sets up a new camera with a predefined placement (the view making its camera).</summary>
        internal void Init(PredefinedCamera type)
        {
            SetPredefinedCamera_i(type);
        }

        /// <summary>Turns the camera by a drag's angles in radians: X about the vertical axis (RotationY), Y about the
        /// horizontal one (RotationX); the rotation limits apply.</summary>
        internal void Rotate(Double2 rotation)
        {
            RotationY = m_dRotationY + rotation.X * 180.0 / Math.PI;
            RotationX = m_dRotationX + rotation.Y * 180.0 / Math.PI;
        }

        /// <summary>While the camera moves with the mouse, the drag (angles in radians) turns it (Rotate).</summary>
        internal void SetCameraPanning(Double2 rotation)
        {
            Rotate(rotation);
        }

        /// <summary>After loading: the projection (orthographic areas follow the view distance) and the view are made again
        /// from the loaded settings, since the matrices are not stored.</summary>
        internal void FixOrthoViewProperties()
        {
            if (m_target != null)
                UpdateMatrices();
        }

        internal Vector3 EyePosition
        {
            get { return m_vCameraLocation; }
        }

        internal Vector3 Location
        {
            get { return m_vCameraLocation; }
        }

        internal Vector3 Position
        {
            get { return m_vCameraLocation; }
        }

        internal Vector3 m_vLocation
        {
            get { return m_vCameraLocation; }
        }

        internal Vector3 m_posEye
        {
            get { return m_vCameraLocation; }
        }

        internal Vector3 m_v3Position
        {
            get { return m_vCameraLocation; }
        }

        /// <summary>View matrix.</summary>
        internal Matrix TW
        {
            get { return m_ViewMatrix; }
        }

        internal Matrix m_matViewModelTruck
        {
            get { return m_ViewMatrix; }
        }

        /// <summary>Projection matrix.</summary>
        internal Matrix XW
        {
            get { return m_ProjectionMatrix; }
        }

        internal Matrix m_matProjection
        {
            get { return m_ProjectionMatrix; }
        }

        /// <summary>Projection matrix of the curve and area nodes.</summary>
        internal Matrix YW
        {
            get { return m_NodeProjectionMatrix; }
        }

        /// <summary>View × projection of the curve and area nodes.</summary>
        internal Matrix ZW
        {
            get { return m_NodeViewProjection; }
        }

        /// <summary>View × projection (a caller may put another matrix in its place while it draws, and put it back).</summary>
        internal Matrix JX
        {
            get { return m_ProjectionLE; }
            set { m_ProjectionLE = value; }
        }

        internal Matrix WorldViewProjectionMatrix
        {
            get { return m_ProjectionLE; }
        }

        internal Matrix ViewProjection
        {
            get { return m_ProjectionLE; }
        }

        internal Matrix m_viewProjectionMatrix
        {
            get { return m_ProjectionLE; }
        }

        /// <summary>View × projection transposed, as the shaders take it.</summary>
        internal Matrix TransposeProjectionViewMatrix
        {
            get { return Matrix.Transpose(m_ProjectionLE); }
        }

        /// <summary>The camera's up direction (from the view matrix).</summary>
        internal Vector3 Up
        {
            get { return new Vector3(m_ViewMatrix.M12, m_ViewMatrix.M22, m_ViewMatrix.M32); }
        }

        /// <summary>The direction the camera looks in (from the view matrix).</summary>
        internal Vector3 DirectionVector
        {
            get { return new Vector3(m_ViewMatrix.M13, m_ViewMatrix.M23, m_ViewMatrix.M33); }
        }

        /// <summary>From the camera towards the point it looks at (unit length).</summary>
        internal Vector3 m_cameraToViewPointVector
        {
            get { return DirectionVector; }
        }

        /// <summary>Places the camera at the location, looking at the target.</summary>
        internal void SetCameraViewState(Vector3 location, Vector3 target, Vector3 up)
        {
            PositionCamera(location, target, up);
        }

        /// <summary>Projects a world point to the screen (viewport of the given size and offset, in pixels).</summary>
        internal Vector3 ProjectToScreenCoord3(Vector3 point, float width, float height, float left, float top)
        {
            return Vector3.Project(point, left, top, width, height, 0f, 1f, m_ProjectionLE);
        }
        #endregion
        /// <summary>
        /// The view's canvas changed: the projection takes the viewport's aspect ratio (written for this build from
        /// its caller, View3DBase.UpdateCamCanvasSize).
        /// </summary>
        internal void UpdateDefaultCanvasSizeExternally(float canvasAspect, float viewPortAspect, float defaultCanvasAspect)
        {
            if (viewPortAspect > 0 && !float.IsNaN(viewPortAspect) && !float.IsInfinity(viewPortAspect))
            {
                UpdateSceneSize(m_fSourceWidth, viewPortAspect, m_fSourceHeight);
            }
        }
    }
}
