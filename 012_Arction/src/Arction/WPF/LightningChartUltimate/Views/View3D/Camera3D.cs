/*
 * Holds a 3D chart camera as WPF dependency properties: pitch, yaw and roll angles with their
 * limits, the view distance and its minimum, a look-at target point and an orthographic switch.
 * Each property is mirrored into a private field, and the SharpDX view, projection and combined
 * matrices are built from those fields. A property write first passes a coerce callback that
 * clamps it against the fields. Then a changed callback ignores values equal to the field and
 * otherwise calls a Set method, which re-clamps, rebuilds the affected matrix and raises
 * ChildPropertyChanged. Preset positions write the fields before the properties, so callbacks
 * whose coerced value matches the field return early.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Runtime.Serialization;
using A;
using Arction.WPF.LightningChartUltimate.TypeConverters;

namespace Arction.WPF.LightningChartUltimate.Views.View3D
{
	/// <summary>
	/// Camera in 3D.
	/// </summary>
	[Description("Camera in 3D.")]
	[TypeConverter(typeof(GeneralTypeConverter))]
	[Serializable()]
	public class Camera3D : ChartNode
	{
		#region Dependency properties

		/// <summary>
		/// Gets or sets rotation over X axis, (Pitch). This is a dependency property.
		/// </summary>
		[Description("Gets or sets rotation over X axis, (Pitch). This is a dependency property.")]
		[DefaultValue(typeof(double), "0")]
		public double RotationX
		{
			// Reads the coerced value, so it lies within the X limits that were in force when it
			// was written.
			get { return (double)GetValue(RotationXProperty); } 
			set { SetValue(RotationXProperty, value); }
		}
		
		/// <summary>
		/// Gets or sets rotation over X axis, minimum value. This is a dependency property.
		/// </summary>
		[Description("Gets or sets rotation over X axis, minimum value. This is a dependency property.")]
		[DefaultValue(typeof(double), "-89.99")]
		public double RotationXMinimum
		{
			get { return (double)GetValue(RotationXMinimumProperty); }
			set { SetValue(RotationXMinimumProperty, value); }
		}

		/// <summary>
		/// Gets or sets rotation over X axis, maximum value. This is a dependency property.
		/// </summary>
		[Description("Gets or sets rotation over X axis, maximum value. This is a dependency property.")]
		[DefaultValue(typeof(double), "89.99")]
		public double RotationXMaximum
		{
			get { return (double)GetValue(RotationXMaximumProperty); }
			set { SetValue(RotationXMaximumProperty, value); }
		}

		/// <summary>
		/// Gets or sets rotation over Z axis, in degrees (Roll). This is a dependency property.
		/// </summary>
		[Description("Gets or sets rotation over Z axis, in degrees (Roll). This is a dependency property.")]
		[DefaultValue(typeof(double), "0")]
		public double RotationZ
		{
			get { return (double)GetValue(RotationZProperty); }
			set { SetValue(RotationZProperty, value); }
		}

		/// <summary>
		/// Gets or sets rotation over Z axis, minimum value. This is a dependency property.
		/// </summary>
		[Description("Gets or sets rotation over Z axis, minimum value. This is a dependency property.")]
		[DefaultValue(typeof(double), "-720")]
		public double RotationZMinimum
		{
			get { return (double)GetValue(RotationZMinimumProperty); }
			set { SetValue(RotationZMinimumProperty, value); }
		}

		/// <summary>
		/// Gets or sets rotation over Z axis, maximum value. This is a dependency property.
		/// </summary>
		[Description("Gets or sets rotation over Z axis, maximum value. This is a dependency property.")]
		[DefaultValue(typeof(double), "720")]
		public double RotationZMaximum
		{
			get { return (double)GetValue(RotationZMaximumProperty); }
			set { SetValue(RotationZMaximumProperty, value); }
		}

		/// <summary>
		/// Gets or sets rotation over Y axis (Yaw). This is a dependency property.
		/// </summary>
		[Description("Gets or sets rotation over Y axis (Yaw). This is a dependency property.")]
		[DefaultValue(typeof(double), "0")]
		public double RotationY
		{
			get { return (double)GetValue(RotationYProperty); }
			set { SetValue(RotationYProperty, value); }
		}

		/// <summary>
		///  Gets or sets rotation over Y axis, minimum value. This is a dependency property.
		/// </summary>
		[Description("Gets or sets rotation over Y axis, minimum value. This is a dependency property.")]
		[DefaultValue(typeof(double), "-720")]
		public double RotationYMinimum
		{
			get { return (double)GetValue(RotationYMinimumProperty); }
			set { SetValue(RotationYMinimumProperty, value); }
		}

		/// <summary>
		///  Gets or sets rotation over Y axis, maximum value. This is a dependency property.
		/// </summary>
		[Description("Gets or sets rotation over Y axis, maximum value. This is a dependency property.")]
		[DefaultValue(typeof(double), "720")]
		public double RotationYMaximum
		{
			get { return (double)GetValue(RotationYMaximumProperty); }
			set { SetValue(RotationYMaximumProperty, value); }
		}

		/// <summary>
		/// Gets or sets minimum View distance. This is a dependency property.
		/// </summary>
		[Description("Gets or sets minimum View distance. This is a dependency property.")]
		[DefaultValue(typeof(double), "150")]
		public double MinimumViewDistance
		{
			get { return (double)GetValue(MinimumViewDistanceProperty); }
			set { SetValue(MinimumViewDistanceProperty, value); }
		}

		/// <summary>
		/// Gets or sets view distance. This is a dependency property.
		/// </summary>
		[Description("Gets or sets view distance. This is a dependency property.")]
		[DefaultValue(typeof(double), "200")]
		public double ViewDistance
		{
			get { return (double)GetValue(ViewDistanceProperty); }
			set { SetValue(ViewDistanceProperty, value); }
		}

		/// <summary>
		/// Gets or sets target 3D world coordinate. Camera is targeted towards this coordinate. This is a dependency property.
		/// </summary>
		[Description("Gets or sets target 3D world coordinate. Camera is targeted towards this coordinate. This is a dependency property.")]
		public PointFloatXYZ Target
		{
			// The registered default is null, but Init puts an origin point here, and SetTarget
			// swaps a later null for a fresh origin point, so UpdateViewMatrix always has
			// coordinates to read.
			get { return (PointFloatXYZ)GetValue(TargetProperty); }
			set { SetValue(TargetProperty, value); }
		}

		/// <summary>
		/// Gets or sets if use orthographic camera. Perspective camera is used otherwise. This is a dependency property.
		/// </summary>
		[Description("Gets or sets if use orthographic camera. Perspective camera is used otherwise. This is a dependency property.")]
		[DefaultValue(false)]
		public bool OrthographicCamera
		{
			get { return (bool)GetValue(OrthographicCameraProperty); }
			set { SetValue(OrthographicCameraProperty, value); }
		}

		#endregion

		#region Dependency properties

		/// <summary>
		/// Coercion runs before the changed callback, so RotationXChanged receives a value already
		/// clamped to the current X limits. The default of 0 matches the m_dRotationX initializer,
		/// which the callback's equality check depends on.
		/// </summary>
		public static readonly DependencyProperty RotationXProperty = DependencyProperty.Register(
			DK.B(18968),
			typeof(double),
			typeof(Camera3D),
			new PropertyMetadata(
				(double)0,
				new PropertyChangedCallback(RotationXChanged),
				new CoerceValueCallback(CoerceRotationX)
			)
		);

		/// <summary>
		/// The default -89.99 mirrors m_dRotationXMinimum. With the 89.99 maximum it leaves a pitch
		/// range of 179.98 degrees that stops just short of straight up or down.
		/// </summary>
		public static readonly DependencyProperty RotationXMinimumProperty = DependencyProperty.Register(
			DK.B(18987),
			typeof(double),
			typeof(Camera3D),
			new PropertyMetadata(
				(double)(-89.99 ),
				new PropertyChangedCallback(RotationXMinimumChanged),
				new CoerceValueCallback(CoerceRotationXMinimum)
			)
		);

		public static readonly DependencyProperty RotationXMaximumProperty = DependencyProperty.Register(
			DK.B(19020),
			typeof(double),
			typeof(Camera3D),
			new PropertyMetadata(
				(double)(89.99 ),
				new PropertyChangedCallback(RotationXMaximumChanged),
				new CoerceValueCallback(CoerceRotationXMaximum)
			)
		);

		/// <summary>
		/// The Z rotation never enters the rotation matrix. UpdateViewMatrix turns it into the up
		/// vector, so it rolls the picture about the line of sight.
		/// </summary>
		public static readonly DependencyProperty RotationZProperty = DependencyProperty.Register(
			DK.B(19053),
			typeof(double),
			typeof(Camera3D),
			new PropertyMetadata(
				(double)(0 ),
				new PropertyChangedCallback(RotationZChanged),
				new CoerceValueCallback(CoerceRotationZ)
			)
		);

		/// <summary>
		/// The ±720 defaults allow two full turns either way, both for roll and for the yaw limits
		/// below.
		/// </summary>
		public static readonly DependencyProperty RotationZMinimumProperty = DependencyProperty.Register(
			DK.B(19072),
			typeof(double),
			typeof(Camera3D),
			new PropertyMetadata(
				(double)(-720 ),
				new PropertyChangedCallback(RotationZMinimumChanged),
				new CoerceValueCallback(CoerceRotationZMinimum)
			)
		);

		public static readonly DependencyProperty RotationZMaximumProperty = DependencyProperty.Register(
			DK.B(19105),
			typeof(double),
			typeof(Camera3D),
			new PropertyMetadata(
				(double)(720 ),
				new PropertyChangedCallback(RotationZMaximumChanged),
				new CoerceValueCallback(CoerceRotationZMaximum)
			)
		);

		public static readonly DependencyProperty RotationYProperty = DependencyProperty.Register(
			DK.B(19138),
			typeof(double),
			typeof(Camera3D),
			new PropertyMetadata(
				(double)(0 ),
				new PropertyChangedCallback(RotationYChanged),
				new CoerceValueCallback(CoerceRotationY)
			)
		);

		public static readonly DependencyProperty RotationYMinimumProperty = DependencyProperty.Register(
			DK.B(19157),
			typeof(double),
			typeof(Camera3D),
			new PropertyMetadata(
				(double)(-720 ),
				new PropertyChangedCallback(RotationYMinimumChanged),
				new CoerceValueCallback(CoerceRotationYMinimum)
			)
		);

		public static readonly DependencyProperty RotationYMaximumProperty = DependencyProperty.Register(
			DK.B(19190),
			typeof(double),
			typeof(Camera3D),
			new PropertyMetadata(
				(double)(720 ),
				new PropertyChangedCallback(RotationYMaximumChanged),
				new CoerceValueCallback(CoerceRotationYMaximum)
			)
		);

		/// <summary>
		/// Coerced to at least 1. Raising it above the current distance also pushes ViewDistance up
		/// through SetMinimumViewDistance.
		/// </summary>
		public static readonly DependencyProperty MinimumViewDistanceProperty = DependencyProperty.Register(
			DK.B(19223),
			typeof(double),
			typeof(Camera3D),
			new PropertyMetadata(
				(double)(150 ),
				new PropertyChangedCallback(MinimumViewDistanceChanged),
				new CoerceValueCallback(CoerceMinimumViewDistance)
			)
		);

		/// <summary>
		/// Coerced into the range from the current minimum distance up to 10000. This keeps the
		/// target well inside the 20000 far clip plane.
		/// </summary>
		public static readonly DependencyProperty ViewDistanceProperty = DependencyProperty.Register(
			DK.B(19262),
			typeof(double),
			typeof(Camera3D),
			new PropertyMetadata(
				(double)(200 ),
				new PropertyChangedCallback(ViewDistanceChanged),
				new CoerceValueCallback(CoerceViewDistance)
			)
		);

		/// <summary>
		/// Has no coerce callback; a null written here is replaced in SetTarget by a new origin
		/// point.
		/// </summary>
		public static readonly DependencyProperty TargetProperty = DependencyProperty.Register(
			DK.B(19287),
			typeof(PointFloatXYZ),
			typeof(Camera3D),
			new PropertyMetadata(
				(PointFloatXYZ)null,
				new PropertyChangedCallback(TargetChanged)
			)
		);

		/// <summary>
		/// Toggling this rebuilds only the projection matrix; the camera position stays where it
		/// is.
		/// </summary>
		public static readonly DependencyProperty OrthographicCameraProperty = DependencyProperty.Register(
			DK.B(19300),
			typeof(bool),
			typeof(Camera3D),
			new PropertyMetadata(
				(bool)false,
				new PropertyChangedCallback(OrthographicCameraChanged)
			)
		);

		#endregion

		#region Construction

		/// <summary>
		/// Hands the owning view to the base node. Both constructors run Init, so the matrices are
		/// valid as soon as construction ends.
		/// </summary>
		public Camera3D(View3DBase owner)
			: base(owner)
		{
			Init();
		}

		/// <summary>
		/// CreateInstanceCore uses this constructor when a clone is made.
		/// </summary>
		public Camera3D()
		{
			Init();
		}

		/// <summary>
		/// The order matters. UpdateViewMatrix needs the target that InitValues creates.
		/// UpdateProjMatrix runs last so that SV stops holding a product with the all-zero RV it
		/// starts with.
		/// </summary>
		private void Init()
		{
			InitValues();
			UpdateViewMatrix();
			UpdateProjMatrix();
		}

		#endregion

		#region iValues (internal members)
		#region Serialized
		/// <summary>
		/// ViewMatrix, View translation matrix.
		/// </summary>
		[NonSerialized()]
		internal SharpDX.Matrix OV = new SharpDX.Matrix();

		/// <summary>
		/// Cameras up vector (used in ViewMatrix).
		/// </summary>
		[NonSerialized()]
		internal SharpDX.Vector3 PV = SharpDX.Vector3.UnitY;

		/// <summary>
		/// Cameras location itself (startpoint of ViewMatrix).
		/// </summary>
		[NonSerialized()]
		internal SharpDX.Vector3 QV = new SharpDX.Vector3(0,0,-300);

		/// <summary>
		/// ProjectionMatrix, Applied 1st for vertices, object-to-lightwindow.
		/// </summary>
		[NonSerialized()]
		internal SharpDX.Matrix RV = new SharpDX.Matrix();

		/// <summary>
		/// ViewProjMatrix, View*ProjMatrix.
		/// </summary>
		[NonSerialized()]
		internal SharpDX.Matrix SV = new SharpDX.Matrix();

		/// <summary>
		/// Camera object X-rotation.
		/// </summary>
		internal double m_dRotationX = 0;

		/// <summary>
		/// Camera object Z-rotation.
		/// </summary>
		internal double m_dRotationZ = 0;

		/// <summary>
		/// Camera object Y-rotation.
		/// </summary>
		internal double m_dRotationY = 0;

		/// <summary>
		/// Camera look-at target coordinate.
		/// </summary>
		internal PointFloatXYZ m_target;

		/// <summary>
		/// Orthographic projection in use.
		/// </summary>
		internal bool m_bOrthoCam;

		/// <summary>
		/// Camera object aspect ratio = Width/Height.
		/// </summary>
		private float m_fWHAspectRatio = 1.0f;

		/// <summary>
		/// Camera object field-of-view (radians).
		/// </summary>
		private float m_fFOV = (float)(45.0 * Math.PI / 180.0);

		/// <summary>
		/// Objects nearest visible Z-clip distance. 
		/// </summary>
		private float m_fNearClipDist = 0.5f;

		/// <summary>
		/// Objects farthest visible Z-clip distance.
		/// </summary>
		private float m_fFarClipDist = 20000.0f;
		#endregion

		#region ProjectionVariables
		/// <summary>
		/// Camera orientation X rotation min.
		/// </summary>
		internal double m_dRotationXMinimum = -89.99;

		/// <summary>
		/// Camera orientation X rotation max.
		/// </summary>
		internal double m_dRotationXMaximum = 89.99;

		/// <summary>
		/// Camera orientation Z rotation min.
		/// </summary>
		internal double m_dRotationZMinimum = -720;

		/// <summary>
		/// Camera orientation Z rotation max
		/// </summary>
		internal double m_dRotationZMaximum = 720;

		/// <summary>
		/// Camera orientation Y rotation min.
		/// </summary>
		internal double m_dRotationYMinimum = -720;

		/// <summary>
		/// Camera orientation Y rotation max.
		/// </summary>
		internal double m_dRotationYMaximum = 720;

		/// <summary>
		/// Camera Viewpoint distance min.
		/// </summary>
		internal double m_dMinViewDist = 150;

		/// <summary>
		/// Camera Viewpoint distance.
		/// </summary>
		internal double m_dViewDistance = 200;
		#endregion
		#endregion

		#region Operations
		/// <summary>
		/// Assigning the field before SetCurrentValue means TargetChanged finds the same instance
		/// and returns early, instead of re-entering SetTarget.
		/// </summary>
		private void InitValues()
		{
			m_target = new PointFloatXYZ(this, 0f, 0f, 0f);
			this.SetCurrentValue(TargetProperty, m_target);
		}

		/// <summary>
		/// Camera X rotation.
		/// </summary>
		private void SetRotationX(double xRotation)
		{
			// Clamps to the maximum and then to the minimum. The limit setters keep the minimum at
			// least 0.1 below the maximum, so the two checks never conflict. For example, with the
			// maximum at 89.99 a request of 120 stores 89.99.
			m_dRotationX = xRotation;
            if (m_dRotationX > m_dRotationXMaximum)
            {
                m_dRotationX = m_dRotationXMaximum;
            }
            if (m_dRotationX < m_dRotationXMinimum)
            {
                m_dRotationX = m_dRotationXMinimum;
            }
		    // The view matrix is rebuilt before the notification, so parents redraw from the new
		    // orientation.
		    UpdateViewMatrix();
		    ChildPropertyChanged(this, this, 0, "");
		}

		/// <summary>
		/// Camera X rotation minimum.
		/// </summary>
		private void SetRotationXMinimum(double xRotationMinimum)
		{
			m_dRotationXMinimum = xRotationMinimum;
			// Keeps a 0.1 degree gap: with the maximum at 89.99, asking for a minimum of 95 stores
			// 89.89.
			if (m_dRotationXMinimum > m_dRotationXMaximum - 0.1)
                m_dRotationXMinimum = m_dRotationXMaximum - 0.1;
			// The pitch is raised only when it falls below the new minimum, and only then are the
			// matrix rebuilt and parents notified. For example, a minimum of 10 lifts a pitch of 5
			// to 10.
			if (m_dRotationX < m_dRotationXMinimum)
			{
				m_dRotationX = m_dRotationXMinimum;
			    UpdateViewMatrix();
			    ChildPropertyChanged(this, this, 0, "");
			}
		}

		/// <summary>
		/// Camera X rotation maximum.
		/// </summary>
		private void SetRotationXMaximum(double xRotationMaximum)
		{
			m_dRotationXMaximum = xRotationMaximum;
			// Mirrors the minimum rule: with the minimum at -89.99, asking for a maximum of -100
			// stores -89.89.
			if (m_dRotationXMaximum < m_dRotationXMinimum + 0.1)
				m_dRotationXMaximum = m_dRotationXMinimum + 0.1;
			// The pitch is lowered only when it exceeds the new maximum; otherwise nothing is
			// rebuilt or notified.
			if (m_dRotationX > m_dRotationXMaximum)
			{
				m_dRotationX = m_dRotationXMaximum;
			    UpdateViewMatrix();
			    ChildPropertyChanged(this, this, 0, "");
			}
		}

		/// <summary>
		/// Camera Z rotation.
		/// </summary>
		private void SetRotationZ(double zRotation)
		{
			// Uses the same clamp as pitch with the Z limits; under the default ±720, a request of
			// 800 stores 720.
			m_dRotationZ = zRotation;
            if (m_dRotationZ > m_dRotationZMaximum)
            {
                m_dRotationZ = m_dRotationZMaximum;
            }
            if (m_dRotationZ < m_dRotationZMinimum)
            {
                m_dRotationZ = m_dRotationZMinimum;
            }
		    UpdateViewMatrix();
		    ChildPropertyChanged(this, this, 0, "");
		}

		/// <summary>
		/// Camera Z rotation minimum.
		/// </summary>
		private void SetRotationZMinimum(double zRotationMinimum)
		{
			m_dRotationZMinimum = zRotationMinimum;
			// Uses the same 0.1 gap rule as the X limits, applied to roll.
			if (m_dRotationZMinimum > m_dRotationZMaximum - 0.1)
                m_dRotationZMinimum = m_dRotationZMaximum - 0.1;
			if (m_dRotationZ < m_dRotationZMinimum)
			{
				m_dRotationZ = m_dRotationZMinimum;
			    UpdateViewMatrix();
			    ChildPropertyChanged(this, this, 0, "");
			}
		}

		/// <summary>
		/// Camera Z rotation maximum.
		/// </summary>
		private void SetRotationZMaximum(double zRotationMaximum)
		{
			m_dRotationZMaximum = zRotationMaximum;
			if (m_dRotationZMaximum < m_dRotationZMinimum + 0.1)
				m_dRotationZMaximum = m_dRotationZMinimum + 0.1;
			if (m_dRotationZ > m_dRotationZMaximum)
			{
				m_dRotationZ = m_dRotationZMaximum;
			    UpdateViewMatrix();
			    ChildPropertyChanged(this, this, 0, "");
			}
		}

		/// <summary>
		/// Camera Y rotation.
		/// </summary>
		private void SetRotationY(double yRotation)
		{
			// Uses the same clamp as pitch with the Y limits before the view is rebuilt.
			m_dRotationY = yRotation;
            if (m_dRotationY > m_dRotationYMaximum)
            {
                m_dRotationY = m_dRotationYMaximum;
            }
            if (m_dRotationY < m_dRotationYMinimum)
            {
                m_dRotationY = m_dRotationYMinimum;
            }
		    UpdateViewMatrix();
		    ChildPropertyChanged(this, this, 0, "");
		}

		/// <summary>
		/// Camera Y rotation minimum.
		/// </summary>
		private void SetRotationYMinimum(double yRotationMinimum)
		{
			m_dRotationYMinimum = yRotationMinimum;
			// Uses the same 0.1 gap rule as the X limits, applied to yaw.
			if (m_dRotationYMinimum > m_dRotationYMaximum - 0.1)
                m_dRotationYMinimum = m_dRotationYMaximum - 0.1;
			if (m_dRotationY < m_dRotationYMinimum)
			{
				m_dRotationY = m_dRotationYMinimum;
			    UpdateViewMatrix();
			    ChildPropertyChanged(this, this, 0, "");
			}
		}

		/// <summary>
		/// Camera Y rotation maximum.
		/// </summary>
		private void SetRotationYMaximum(double yRotationMaximum)
		{
			m_dRotationYMaximum = yRotationMaximum;
			if (m_dRotationYMaximum < m_dRotationYMinimum + 0.1)
				m_dRotationYMaximum = m_dRotationYMinimum + 0.1;
			if (m_dRotationY > m_dRotationYMaximum)
			{
				m_dRotationY = m_dRotationYMaximum;
			    UpdateViewMatrix();
			    ChildPropertyChanged(this, this, 0, "");
			}
		}



		/// <summary>
		/// Set camera look-at target coordinates.
		/// </summary>
		private void SetTarget(PointFloatXYZ target)
		{
			m_target = target;
			// A non-null point is handed this camera as its owner node. Its later coordinate
			// changes then arrive in ChildPropertyChanged below with the point as source.
			if (m_target != null)
			    m_target.SetSubNodeOwners(this);
            else
                InitValues();
			// The target is added to the camera offset, so moving the target moves the camera with
			// it. Notification is left to TargetChanged, which calls InvalidateParentView after
			// this.
			UpdateViewMatrix();
		}

		/// <summary>
		/// Set camera orthographic projection.
		/// </summary>
		private void SetOrthographicCamera(bool orthographicCamera)
		{
			// The flag affects only RV; UpdateProjMatrix also refreshes SV.
			m_bOrthoCam = orthographicCamera;
			UpdateProjMatrix();
		    ChildPropertyChanged(this, this, 0, "");
		}

		/// <summary>
		/// Set camera minimum viewpoint distance.
		/// </summary>
		private void SetMinimumViewDistance(double minimumViewDistance)
		{
			m_dMinViewDist = minimumViewDistance;
			// If the new minimum exceeds the current distance, writing the ViewDistance property
			// runs CoerceViewDistance and then ViewDistanceChanged, which notifies. Otherwise the
			// else branch notifies directly. For example, at distance 200 a minimum of 250 moves
			// the camera out to 250.
			if (m_dMinViewDist > m_dViewDistance)
			    this.ViewDistance = m_dMinViewDist;
            else
		        ChildPropertyChanged(this, this, 0, "");
		}

		/// <summary>
		/// Set camera viewpoint distance.
		/// </summary>
		private void SetViewDistance(double viewDistance)
		{
			// Repeats the lower bound of CoerceViewDistance; the 10000 cap exists only in that
			// coerce callback.
			if (viewDistance < m_dMinViewDist)
				viewDistance = m_dMinViewDist;
			m_dViewDistance = viewDistance;
			// The view rebuild slides the camera along its line of sight to the new distance.
			// Because it runs second, SV ends up holding both fresh matrices.
			UpdateProjMatrix();
			UpdateViewMatrix();
		    ChildPropertyChanged(this, this, 0, "");
		}

		/// <summary>
		/// Each preset writes the fields directly, bypassing coercion and the Set methods. The
		/// SetCurrentValue calls after the switch then bring the properties in line.
		/// </summary>
		internal void SetPredefinedCameraInternal(PredefinedCamera predefinedCamera)
		{
			switch (predefinedCamera)
			{
				// Orthographic OverView directions
				case PredefinedCamera.TopOrthographicXZ:
					// 90 - 0.01 gives 89.99, the default RotationXMaximum. An exact 90 with roll 0
					// would make the line of sight parallel to the (0,1,0) up vector, which gives
					// LookAtLH no sideways axis to build from.
					m_dRotationX = 90d - 0.01;
					m_dRotationY = 0;
					m_dRotationZ = 0;
					m_dViewDistance = 180;
					m_target.m_fX = 0;
					m_target.m_fZ = 0;
					m_target.m_fY = 0;
					m_bOrthoCam = true;
					break;
				case PredefinedCamera.TopOrthographicZX:
					m_dRotationX = 90d - 0.01;
					m_dRotationY = 0;
					// A roll of 90 turns the up vector into (-1,0,0), so the same top view appears
					// rotated a quarter turn on screen.
					m_dRotationZ = 90;
					m_dViewDistance = 180;
					m_target.m_fX = 0;
					m_target.m_fZ = 0;
					m_target.m_fY = 0;
					m_bOrthoCam = true;
					break;
				case PredefinedCamera.UnderOrthographicXZ:
					// -90 + 0.01 gives -89.99, the default minimum, which puts the camera below
					// the target.
					m_dRotationX = -90d + 0.01;
					m_dRotationY = 0;
					m_dRotationZ = 0;
					m_dViewDistance = 180;
					m_target.m_fX = 0;
					m_target.m_fZ = 0;
					m_target.m_fY = 0;
					m_bOrthoCam = true;
					break;
				case PredefinedCamera.UnderOrthographicZX:
					m_dRotationX = -90d + 0.01;
					m_dRotationY = 0;
					m_dRotationZ = 90;
					m_dViewDistance = 180;
					m_target.m_fX = 0;
					m_target.m_fZ = 0;
					m_target.m_fY = 0;
					m_bOrthoCam = true;
					break;
				case PredefinedCamera.FrontOrthographic:
					m_dRotationX = 0;
					m_dRotationY = 0;
					m_dRotationZ = 0;
					m_dViewDistance = 180;
					m_target.m_fX = 0;
					m_target.m_fZ = 0;
					m_target.m_fY = 0;
					m_bOrthoCam = true;
					break;
				case PredefinedCamera.BackOrthographic:
					m_dRotationX = 0;
					// A yaw of 180 puts the camera at +ViewDistance on Z, behind the target, while
					// yaw 0 leaves it at -ViewDistance.
					m_dRotationY = 180;
					m_dRotationZ = 0;
					m_dViewDistance = 180;
					m_target.m_fX = 0;
					m_target.m_fZ = 0;
					m_target.m_fY = 0;
					m_bOrthoCam = true;
					break;
				case PredefinedCamera.LeftOrthographic:
					m_dRotationX = 0;
					// A yaw of 90 moves the camera to x = -ViewDistance with zero pitch.
					m_dRotationY = 90;
					m_dRotationZ = 0;
					m_dViewDistance = 180;
					m_target.m_fX = 0;
					m_target.m_fZ = 0;
					m_target.m_fY = 0;
					m_bOrthoCam = true;
					break;
				case PredefinedCamera.RightOrthographic:
					m_dRotationX = 0;
					// A yaw of 270 moves the camera to x = +ViewDistance, opposite the yaw-90
					// preset.
					m_dRotationY = 270;
					m_dRotationZ = 0;
					m_dViewDistance = 180;
					m_target.m_fX = 0;
					m_target.m_fZ = 0;
					m_target.m_fY = 0;
					m_bOrthoCam = true;
					break;
					// Perspective OverView directions
				case PredefinedCamera.TopPerspectiveXZ:
					m_dRotationX = 90d - 0.01;
					m_dRotationY = 0;
					m_dRotationZ = 0;
					m_dViewDistance = 180;
					m_target.m_fX = 0;
					m_target.m_fZ = 0;
					m_target.m_fY = 0;
					m_bOrthoCam = false;
					break;
				case PredefinedCamera.TopPerspectiveZX:
					m_dRotationX = 90d - 0.01;
					m_dRotationY = 0;
					m_dRotationZ = 90;
					m_dViewDistance = 180;
					m_target.m_fX = 0;
					m_target.m_fZ = 0;
					m_target.m_fY = 0;
					m_bOrthoCam = false;
					break;
				case PredefinedCamera.UnderPerspectiveXZ:
					m_dRotationX = -90d + 0.01;
					m_dRotationY = 0;
					m_dRotationZ = 0;
					m_dViewDistance = 180;
					m_target.m_fX = 0;
					m_target.m_fZ = 0;
					m_target.m_fY = 0;
					m_bOrthoCam = false;
					break;
				case PredefinedCamera.UnderPerspectiveZX:
					m_dRotationX = -90d + 0.01;
					m_dRotationY = 0;
					m_dRotationZ = 90;
					m_dViewDistance = 180;
					m_target.m_fX = 0;
					m_target.m_fZ = 0;
					m_target.m_fY = 0;
					m_bOrthoCam = false;
					break;
				case PredefinedCamera.FrontPerspective:
					m_dRotationX = 0;
					m_dRotationY = 0;
					m_dRotationZ = 0;
					m_dViewDistance = 180;
					m_target.m_fX = 0;
					m_target.m_fZ = 0;
					m_target.m_fY = 0;
					m_bOrthoCam = false;
					break;
				case PredefinedCamera.BackPerspective:
					m_dRotationX = 0;
					m_dRotationY = 180;
					m_dRotationZ = 0;
					m_dViewDistance = 180;
					m_target.m_fX = 0;
					m_target.m_fZ = 0;
					m_target.m_fY = 0;
					m_bOrthoCam = false;
					break;
				case PredefinedCamera.LeftPerspective:
					m_dRotationX = 0;
					m_dRotationY = 90;
					m_dRotationZ = 0;
					m_dViewDistance = 180;
					m_target.m_fX = 0;
					m_target.m_fZ = 0;
					m_target.m_fY = 0;
					m_bOrthoCam = false;
					break;
				case PredefinedCamera.RightPerspective:
					m_dRotationX = 0;
					m_dRotationY = 270;
					m_dRotationZ = 0;
					m_dViewDistance = 180;
					m_target.m_fX = 0;
					m_target.m_fZ = 0;
					m_target.m_fY = 0;
					m_bOrthoCam = false;
					break;
				case PredefinedCamera.PiePerspective:
					// A pitch of 60 looks steeply down on the target from the front.
					m_dRotationX = 60;
					m_dRotationY = 0;
					m_dRotationZ = 0;
					m_dViewDistance = 180;
					m_target.m_fX = 0;
					m_target.m_fZ = 0;
					m_target.m_fY = 0;
					m_bOrthoCam = false;
					break;
				default:
					// The fallback view uses a pitch of 20 and a yaw of -25, and lowers the target
					// to y = -10.
					m_dRotationX = 20d;
					m_dRotationY = -25d;
					m_dRotationZ = 0;
					m_dViewDistance = 180;
					m_target.m_fX = 0f;
					m_target.m_fZ = 0f;
					m_target.m_fY = -10f;
					m_bOrthoCam = false;
					break;
			}

			// The fields already hold the new values, so a callback whose coerced value equals its
			// field returns without calling its Set method or notifying. A value that coercion
			// changes does reach its Set method. For example, a preset pitch of 89.99 against a
			// maximum lowered to 30 reaches SetRotationX as 30.
			SetCurrentValue(RotationXProperty, m_dRotationX);
			SetCurrentValue(RotationYProperty, m_dRotationY);
			SetCurrentValue(RotationZProperty, m_dRotationZ);
			SetCurrentValue(ViewDistanceProperty, m_dViewDistance);
			// Copies the target coordinates written into the point's fields above into the point's
			// own properties.
			m_target.SetCurrentValue(PointFloatXYZ.XProperty, m_target.m_fX);
			m_target.SetCurrentValue(PointFloatXYZ.YProperty, m_target.m_fY);
			m_target.SetCurrentValue(PointFloatXYZ.ZProperty, m_target.m_fZ);
			SetCurrentValue(OrthographicCameraProperty, m_bOrthoCam);

			// The matrices are rebuilt here because the early-returning callbacks did not rebuild
			// them. The projection goes first, so the SV computed in UpdateViewMatrix already uses
			// the new RV.
			UpdateProjMatrix();
			UpdateViewMatrix();
		}

		/// <summary>
		/// Set camera rotation.
		/// </summary>
		public void SetPredefinedCamera(PredefinedCamera predefinedCamera)
		{
			// The internal version does not notify. Here a single ChildPropertyChanged follows all
			// the preset changes.
			SetPredefinedCameraInternal(predefinedCamera);
			ChildPropertyChanged(this, this, 0, "");
		}

		/// <summary>
		/// Updates the internal view matrix OV, from rotation and distance.
		/// </summary>
		private void UpdateViewMatrix()
		{
			var dRotationY = m_dRotationY * Math.PI / 180f;
			var dRotationX = m_dRotationX * Math.PI / 180f;
			var dRotationZ = m_dRotationZ * Math.PI / 180f;
			var viewTarget = new SharpDX.Vector3(m_target.m_fX, m_target.m_fY, m_target.m_fZ);

			// Camera location is calculated from rotation and view distance
			var vector = new SharpDX.Vector3(0f, 0f, -(float)m_dViewDistance);
			// Roll is passed as 0 because the Z rotation is applied through the up vector instead.
			// For example, with yaw 0, pitch 89.99 and distance 200, the offset (0,0,-200) turns
			// into roughly (0, 200, -0.035), placing the camera above the target.
			var rotationMatrix = SharpDX.Matrix.RotationYawPitchRoll((float)dRotationY, (float)dRotationX, 0);
			var transformedReference = SharpDX.Vector3.Transform(vector, rotationMatrix);
			// Adding the target makes the camera orbit the target at exactly ViewDistance,
			// whatever the target position.
			QV = new SharpDX.Vector3(transformedReference.X, transformedReference.Y, transformedReference.Z) + viewTarget;

			// Calculation of UpVector			
			PV = new SharpDX.Vector3((float)Math.Cos(dRotationZ + Math.PI / 2), (float)Math.Sin(dRotationZ + Math.PI / 2), 0);
			// The up vector is (cos(z+90°), sin(z+90°), 0): roll 0 gives (0,1,0) and roll 90 gives
			// (-1,0,0). It stays in the XY plane whatever the yaw. LookAtLH then builds a
			// left-handed view from camera position, target and up vector.
			OV = SharpDX.Matrix.LookAtLH(QV, viewTarget, PV);

			//The Projection and View Matrices need to be combined before they are passed to the shader
			SV = OV * RV;
		}

		/// <summary>
		/// Updates the internal projection matrix RV, based on Views aspect ratio, field-of-view, and clip dists.
		/// </summary>
		private void UpdateProjMatrix()
		{
			// The projection depends only on the orthographic flag, the aspect ratio, the 45
			// degree field of view and the 0.5 and 20000 clip distances.
			if (m_bOrthoCam)
			{
				// The orthographic volume is always 200 units wide and 200 / aspect high; an
				// aspect of 2 gives 200 by 100. Changing ViewDistance does not resize it.
				RV = SharpDX.Matrix.OrthoLH(200, 200 / m_fWHAspectRatio, m_fNearClipDist, m_fFarClipDist);
			}
			else
			{
				// Uses a vertical field of view of 45 degrees, about 0.785 radians, with the
				// width/height aspect ratio.
				RV = SharpDX.Matrix.PerspectiveFovLH(m_fFOV, m_fWHAspectRatio, m_fNearClipDist, m_fFarClipDist);
			}

			//The Projection and View Matrices need to be combined before they are passed to the shader
			SV = OV * RV;
		}

		internal void SetAspectRatio(double dAspectRatio)
		{
			// Expects width divided by height. Only the projection changes, and SV is refreshed
			// inside UpdateProjMatrix.
			m_fWHAspectRatio = (float)dAspectRatio;
			UpdateProjMatrix();
		}

		/// <summary>
		/// Updates the internal matrices.
		/// </summary>
		internal void UpdateMatrices()
		{
			// Rebuilds the view and then the projection, so SV is taken from the last step with
			// both matrices current.
			UpdateViewMatrix();
			UpdateProjMatrix();
		}

		/// <summary>
		/// Get camera view location in 3D world coordinate.
		/// </summary>
		public PointDouble3D GetLocationAs3DWorldCoord()
		{
			// Returns QV as computed by the last UpdateViewMatrix, with the target offset
			// included.
			return new PointDouble3D(QV.X, QV.Y, QV.Z);
		}

		#endregion

		#region Events
		/// <summary>
		/// Use OnDeserialized event to set owners.
		/// </summary>
		[OnDeserialized()]
		protected void OnDeserialized(StreamingContext context)
		{
		    // Re-links the deserialized target point to this camera through the SetSubNodeOwners
		    // override.
		    SetSubNodeOwners(this);
		}

		public override void ChildPropertyChanged(object relayer, object source, uint flags, string param)
		{
			// A change to the target's own coordinates arrives with the point as source. The view
			// matrix is rebuilt before the change is passed up, so parents see the new camera
			// position. The relayer is replaced by this camera.
			if (source == m_target)
				UpdateViewMatrix();
			base.ChildPropertyChanged(this, source, flags, param);
		}
		#endregion

		#region ChartNode interface implementation
		public override bool SetSubNodeOwners(IChartNode ownerNode)
		{
			bool bUpdateNow = false;
			// The non-short-circuit |= runs both calls and returns true if either one returned
			// true.
			bUpdateNow |= base.SetSubNodeOwners(ownerNode);
			bUpdateNow |= m_target.SetSubNodeOwners(this);
			return bUpdateNow;
		}
		#endregion

		/// <summary>
		/// Get description of this node.
		/// </summary>
		/// <returns>
		/// Empty string.
		/// </returns>
		public override string ToString()
		{
			return "";
		}

		#region Dependency property changed internal callbacks

		internal static void RotationXChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var owner = (Camera3D)d;
			var rotX = (double)e.NewValue;
            // Preset and clamp code writes the fields before the properties, so equality with the
            // field means the change is already applied. Every changed callback below uses the
            // same guard.
            if (owner.m_dRotationX == rotX)// nothing changed.
				return;
			owner.SetRotationX(rotX);
		}

		internal static void RotationXMinimumChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var owner = (Camera3D)d;
			var min = (double)e.NewValue;
            if (owner.m_dRotationXMinimum == min)// nothing changed.
				return;
			owner.SetRotationXMinimum(min);
		}

		internal static void RotationXMaximumChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var owner = (Camera3D)d;
			var max = (double)e.NewValue;
			if (owner.m_dRotationXMaximum == max)// nothing changed.
				return;
			owner.SetRotationXMaximum(max);
		}


		internal static void RotationZChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var owner = (Camera3D)d;
			var rotZ = (double)e.NewValue;
			if (owner.m_dRotationZ == rotZ)// nothing changed.
				return;
			owner.SetRotationZ(rotZ);
		}

		internal static void RotationZMinimumChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var owner = (Camera3D)d;
			var min = (double)e.NewValue;
			if (owner.m_dRotationZMinimum == min)// nothing changed.
				return;
			owner.SetRotationZMinimum(min);
		}

		internal static void RotationZMaximumChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var owner = (Camera3D)d;
			var max = (double)e.NewValue;
			if (owner.m_dRotationZMaximum == max)// nothing changed.
				return;
			owner.SetRotationZMaximum(max);
		}


		internal static void RotationYChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var owner = (Camera3D)d;
			var rotY = (double)e.NewValue;
			if (owner.m_dRotationY == rotY)// nothing changed.
				return;
			owner.SetRotationY(rotY);
		}

		internal static void RotationYMinimumChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var owner = (Camera3D)d;
			var min = (double)e.NewValue;
			if (owner.m_dRotationYMinimum == min)// nothing changed.
				return;
			owner.SetRotationYMinimum(min);
		}

		internal static void RotationYMaximumChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var owner = (Camera3D)d;
			var max = (double)e.NewValue;
			if (owner.m_dRotationYMaximum == max)// nothing changed.
				return;
			owner.SetRotationYMaximum(max);
		}

		internal static void MinimumViewDistanceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var owner = (Camera3D)d;
			var viewDistance = (double)e.NewValue;
			if (owner.m_dMinViewDist == viewDistance)// nothing changed.
				return;
			owner.SetMinimumViewDistance(viewDistance);
		}

		internal static void ViewDistanceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var owner = (Camera3D)d;
			var viewDistance = (double)e.NewValue;
			if (owner.m_dViewDistance == viewDistance)// nothing changed.
				return;
			owner.SetViewDistance(viewDistance);
		}

		internal static void TargetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var owner = (Camera3D)d;
			var target = (PointFloatXYZ)e.NewValue;
			// The comparison is by reference: writing back the same point instance does nothing.
			if (owner.m_target == target)// nothing changed.
				return;
			owner.SetTarget(target);
			// Unlike the other properties, a target change notifies through InvalidateParentView,
			// which folds nested notifications into one redraw.
			owner.InvalidateParentView(0);
		}

		internal static void OrthographicCameraChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var owner = (Camera3D)d;
			var orthographicCamera = (bool)e.NewValue;
			if (owner.m_bOrthoCam == orthographicCamera)// nothing changed.
				return;
			owner.SetOrthographicCamera(orthographicCamera);
		}

		#endregion

		#region Coerce callbacks
		internal static object CoerceRotationX(DependencyObject d, object val)
		{
			var owner = (Camera3D)d;
			var rotX = (double)val;
			// Clamps against the limit fields rather than the limit properties. The fields hold
			// the values already adjusted by the Set methods.
			if (rotX > owner.m_dRotationXMaximum)
				rotX = owner.m_dRotationXMaximum;
			if (rotX < owner.m_dRotationXMinimum)
				rotX = owner.m_dRotationXMinimum;
			return rotX;
		}

		internal static object CoerceRotationXMinimum(DependencyObject d, object val)
		{
			var owner = (Camera3D)d;
			var min = (double)val;
			// Keeps the minimum 0.1 below the current maximum, matching SetRotationXMinimum.
			if (min > owner.m_dRotationXMaximum - 0.1)
				min = owner.m_dRotationXMaximum - 0.1;
			return min;
		}

		internal static object CoerceRotationXMaximum(DependencyObject d, object val)
		{
			var owner = (Camera3D)d;
			var max = (double)val;
			// Keeps the maximum 0.1 above the current minimum, matching SetRotationXMaximum.
			if (max < owner.m_dRotationXMinimum + 0.1)
				max = owner.m_dRotationXMinimum + 0.1;
			return max;
		}

		internal static object CoerceRotationZ(DependencyObject d, object val)
		{
			var owner = (Camera3D)d;
			var rotZ = (double)val;
			if (rotZ > owner.m_dRotationZMaximum)
				rotZ = owner.m_dRotationZMaximum;
			if (rotZ < owner.m_dRotationZMinimum)
				rotZ = owner.m_dRotationZMinimum;
			return rotZ;
		}

		internal static object CoerceRotationZMinimum(DependencyObject d, object val)
		{
			var owner = (Camera3D)d;
			var min = (double)val;
			if (min > owner.m_dRotationZMaximum - 0.1)
				min = owner.m_dRotationZMaximum - 0.1;
			return min;
		}

		internal static object CoerceRotationZMaximum(DependencyObject d, object val)
		{
			var owner = (Camera3D)d;
			var max = (double)val;
			if (max < owner.m_dRotationZMinimum + 0.1)
				max = owner.m_dRotationZMinimum + 0.1;
			return max;
		}

		internal static object CoerceRotationY(DependencyObject d, object val)
		{
			var owner = (Camera3D)d;
			var rotY = (double)val;
			if (rotY > owner.m_dRotationYMaximum)
				rotY = owner.m_dRotationYMaximum;
			if (rotY < owner.m_dRotationYMinimum)
				rotY = owner.m_dRotationYMinimum;
			return rotY;
		}

		internal static object CoerceRotationYMinimum(DependencyObject d, object val)
		{
			var owner = (Camera3D)d;
			var min = (double)val;
			if (min > owner.m_dRotationYMaximum - 0.1)
				min = owner.m_dRotationYMaximum - 0.1;
			return min;
		}

		internal static object CoerceRotationYMaximum(DependencyObject d, object val)
		{
			var owner = (Camera3D)d;
			var max = (double)val;
			if (max < owner.m_dRotationYMinimum + 0.1)
				max = owner.m_dRotationYMinimum + 0.1;
			return max;
		}

		internal static object CoerceViewDistance(DependencyObject d, object val)
		{
			var owner = (Camera3D)d;
			var dist = (double)val;
			if (dist < owner.m_dMinViewDist)
				dist = owner.m_dMinViewDist;
			// The 10000 cap is applied after the minimum, so it wins when the minimum view
			// distance is set above 10000.
			if (dist > 10000)
				dist = 10000;
			return dist;
		}

		internal static object CoerceMinimumViewDistance(DependencyObject d, object val)
		{
			double viewDistance = (double)val;
			// The minimum distance is floored at 1 and has no upper bound here.
			if (viewDistance < 1)
				viewDistance = 1;
			return viewDistance;
		}
		#endregion Coerce callbacks

		#region Helpers for property changed callbacks

		/// <summary>
		/// Invalidates parent view.
		/// </summary>
		internal void InvalidateParentView(uint ParentChangedFlags)
		{
			// Get parent view.
			var lcView = (LightningChartUltimate)ChartNode.GetTopNode(this);
			// Without a top node, neither the notification nor the redraw happens.
			if (lcView != null)
			{
				//Some property changes cause multiple (child) properties to be changed and each
				//of them cause LC to be redrawn. Prevent this by delaying the actual redraw.

				lock (lcView.DelayOnChildPropertyChangedCountLockObject)
				{
					lcView.DelayOnChildPropertyChangedCount++;
				}

				// For example, a nested call made during this notification raises the count to 2
				// and drops it back to 1, so it skips the redraw. The outer call then drops the
				// count to 0 and redraws once.
				ChildPropertyChanged(this, this, ParentChangedFlags, ""); //Inform parents!

				lock (lcView.DelayOnChildPropertyChangedCountLockObject)
				{
					lcView.DelayOnChildPropertyChangedCount--;
				}

				//If there are no delayed changes pending do the redraw.
				if (lcView.DelayOnChildPropertyChangedCount == 0)
				{
					lcView.InvalidateVisual();
				}
			}
		}

		#endregion

		#region Freezable clone

		protected override Freezable CreateInstanceCore()
		{
			// The new instance runs Init, so it holds valid default matrices before any values are
			// copied in.
			return new Camera3D();
		}       

		protected override void ClonePrivates(Freezable sourceFreezable)
		{
			base.ClonePrivates(sourceFreezable);
            var sourceCamera = sourceFreezable as Camera3D;
			// Copies the matrices, up vector and camera position, so the clone renders the same as
			// the source before its own next update.
			OV = sourceCamera.OV;
			PV = sourceCamera.PV;
			QV = sourceCamera.QV;
			RV = sourceCamera.RV;
			SV = sourceCamera.SV;
		}
		#endregion
	}
}
