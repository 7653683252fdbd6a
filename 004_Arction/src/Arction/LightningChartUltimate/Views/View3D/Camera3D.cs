using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using SharpDX;
using Arction.LightningChartUltimate.TypeConverters;
using Arction.Direct3D9;

namespace Arction.LightningChartUltimate.Views.View3D
{
	/// <summary>
	/// Camera.
	/// <image url="Pictures/Settings in Designer/Chart Level/View 3D methods and events/View3D.Camera3D.png" scale="1.0"/><br/>
	/// 3D camera.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(GeneralTypeConverter))]
	[Description("Camera in 3D.")]
	public class Camera3D : ChartNode
    {
		/// <summary>
		/// The matrices and vectors are not serialized; they are rebuilt from the rotations,
		/// distance, target and projection settings.
		/// </summary>
		[NonSerialized]
        internal SharpDX.Matrix m_Matrix_DxView = new SharpDX.Matrix();

		[NonSerialized]
		internal SharpDX.Vector3 m_Vector3_cameraUpDirection = SharpDX.Vector3.UnitY;

		[NonSerialized]
		internal SharpDX.Vector3 m_Vector3_cameraLocation = new SharpDX.Vector3(0, 0, -300);

		[NonSerialized]
		internal SharpDX.Matrix m_Matrix_DxProj = new SharpDX.Matrix();

		[NonSerialized]
        internal SharpDX.Matrix m_Matrix_DxViewProj;

		/// <summary>
		/// Rotations are in degrees and each stays within its own minimum and maximum.
		/// </summary>
		internal double m_dRotationX = 0;
		internal double m_dRotationZ= 0;
		internal double m_dRotationY = 0;
		
		/// <summary>
		/// Pitch stops just short of 90 degrees, so the view direction never becomes parallel to
		/// the fixed up vector, which would leave the look-at matrix undefined.
		/// </summary>
		internal double m_dRotationXMinimum = -89.99; 
		internal double m_dRotationXMaximum = 89.99; 
		internal double m_dRotationZMinimum = -720; 
		internal double m_dRotationZMaximum = 720;
		internal double m_dRotationYMinimum = -720; 
		internal double m_dRotationYMaximum = 720; 
		
		/// <summary>
		/// The view distance is kept between this minimum and 10000.
		/// </summary>
		internal double m_dMinViewDist = 150;
        internal double m_dViewDistance = 200;
		internal PointFloatXYZ m_target;
		internal bool m_bOrthoCam = false;

		//perspective settings
		float m_fWHAspectRatio = 1.0f;
		/// <summary>
		/// The field of view is in radians; PI * 0.25 is 45 degrees.
		/// </summary>
		float m_fFOV = (float)(Math.PI * 0.25);
		float m_fNearClipDist = 0.5f;
		float m_fFarClipDist = 20000;

		/// <summary>
		/// Create camera and set Owner.
		/// </summary>
		public Camera3D(View3DBase owner) : base(owner)
		{
			Construct();
		}

		/// <summary>
		/// Create camera.
		/// </summary>
        public Camera3D()
		{
			Construct();
		}
		
		/// <summary>
		/// The target must exist before the view matrix is built, because the view matrix reads it.
		/// </summary>
		private void Construct()
		{
			Construct_1();
			Construct_2();
			Construct_3();
		}

		private void Construct_1()
		{
			//default target at 0,0,0
			m_target = new PointFloatXYZ(this, 0, 0, 0);
		}

		/// <summary>
		/// Gets or sets camera Rotation over X axis, in degrees (Pitch).
		/// </summary>
		[Description("Rotation over X axis, (Pitch)."), DefaultValue(typeof(double), "0")]
		public double RotationX
		{
			get { return m_dRotationX; }
			set
			{
				// The value is clamped to the current limits before the view matrix is rebuilt.
				m_dRotationX = value;
				if(m_dRotationX > m_dRotationXMaximum)
				{
					m_dRotationX = m_dRotationXMaximum;
				}
				if(m_dRotationX < m_dRotationXMinimum)
				{
					m_dRotationX = m_dRotationXMinimum;
				}
				Construct_2();
				ChildPropertyChanged(this, this, 0, "");
			}
		}

		/// <summary>
		/// Gets or sets camera Rotation over X axis minimum, in degrees.
		/// </summary>
		[Description("Rotation over X axis, minimum value."), DefaultValue(typeof(double), "-89.99")]
		public double RotationXMinimum
		{
			get { return m_dRotationXMinimum; }
			set
			{
				m_dRotationXMinimum = value;
				// The minimum stays at least 0.1 below the maximum. For example, with a maximum of
				// 89.99, setting the minimum to 95 stores 89.89.
				if(m_dRotationXMinimum > m_dRotationXMaximum - 0.1)
				{
					m_dRotationXMinimum = m_dRotationXMaximum - 0.1;
				}
				//update rotation
				if(m_dRotationX < m_dRotationXMinimum)
				{
					m_dRotationX = m_dRotationXMinimum;
					Construct_2();
					ChildPropertyChanged(this, this, 0, "");
				}
			}
		}

		/// <summary>
		/// Gets or sets camera Rotation over X axis maximum, in degrees.
		/// </summary>
		[Description("Rotation over X axis, maximum value."), DefaultValue(typeof(double), "89.99")]
		public double RotationXMaximum
		{
			get { return m_dRotationXMaximum; }
			set
			{
				m_dRotationXMaximum = value;
				// The maximum stays at least 0.1 above the minimum.
				if(m_dRotationXMaximum < m_dRotationXMinimum + 0.1)
				{
					m_dRotationXMaximum = m_dRotationXMinimum + 0.1;
				}
				//update rotation
				if(m_dRotationX > m_dRotationXMaximum)
				{
					m_dRotationX = m_dRotationXMaximum;
					Construct_2();
					ChildPropertyChanged(this, this, 0, "");
				}
			}
		}

		/// <summary>
		/// Gets or sets camera Rotation over Z axis, in degrees (Roll).
		/// </summary>
		[Description("Rotation over Z axis, in degrees (Roll)."), DefaultValue(typeof(double), "0")]
		public double RotationZ
		{
			get { return m_dRotationZ; }
			set
			{
				m_dRotationZ = value;
				if(m_dRotationZ > m_dRotationZMaximum)
				{
					m_dRotationZ = m_dRotationZMaximum;
				}
				if(m_dRotationZ < m_dRotationZMinimum)
				{
					m_dRotationZ = m_dRotationZMinimum;
				}
				Construct_2();
				ChildPropertyChanged(this, this, 0, "");
			}
		}

		/// <summary>
		/// Gets or sets camera Rotation over Z axis minimum, in degrees.
		/// </summary>
		[Description("Rotation over Z axis, minimum value."), DefaultValue(typeof(double), "-720")]
		public double RotationZMinimum
		{
			get { return m_dRotationZMinimum; }
			set
			{
				m_dRotationZMinimum = value;
				if(m_dRotationZMinimum > m_dRotationZMaximum - 0.1)
				{
					m_dRotationZMinimum = m_dRotationZMaximum - 0.1;
				}
				//update rotation
				if(m_dRotationZ < m_dRotationZMinimum)
				{
					m_dRotationZ = m_dRotationZMinimum;
					Construct_2();
					ChildPropertyChanged(this, this, 0, "");
				}
			}
		}

		/// <summary>
		/// Gets or sets camera Rotation over Z axis maximum, in degrees.
		/// </summary>
		[Description("Rotation over Z axis, maximum value."), DefaultValue(typeof(double), "720")]
		public double RotationZMaximum
		{
			get { return m_dRotationZMaximum; }
			set
			{
				m_dRotationZMaximum = value;
				if(m_dRotationZMaximum < m_dRotationZMinimum + 0.1)
				{
					m_dRotationZMaximum = m_dRotationZMinimum + 0.1;
				}
				//update rotation
				if(m_dRotationZ > m_dRotationZMaximum)
				{
					m_dRotationZ = m_dRotationZMaximum;
					Construct_2();
					ChildPropertyChanged(this, this, 0, "");
				}
			}
		}

		/// <summary>
		/// Gets or sets camera Rotation over Y axis, in degrees (Yaw).
		/// </summary>
		[Description("Rotation over Y axis (Yaw)."), DefaultValue(typeof(double), "0")]
		public double RotationY
		{
			get { return m_dRotationY; }
			set
			{
				m_dRotationY = value;
				if(m_dRotationY > m_dRotationYMaximum)
				{
					m_dRotationY = m_dRotationYMaximum;
				}
				if(m_dRotationY < m_dRotationYMinimum)
				{
					m_dRotationY = m_dRotationYMinimum;
				}
				Construct_2();
				ChildPropertyChanged(this, this, 0, "");
			}
		}

		/// <summary>
		/// Gets or sets camera Rotation over Y axis minimum, in degrees.
		/// </summary>
		[Description("Rotation over Y axis, minimum value."), DefaultValue(typeof(double), "-720")]
		public double RotationYMinimum
		{
			get { return m_dRotationYMinimum; }
			set
			{
				m_dRotationYMinimum = value;
				if(m_dRotationYMinimum > m_dRotationYMaximum - 0.1)
				{
					m_dRotationYMinimum = m_dRotationYMaximum - 0.1;
				}
				//update rotation
				if(m_dRotationY < m_dRotationYMinimum)
				{
					m_dRotationY = m_dRotationYMinimum;
					Construct_2();
					ChildPropertyChanged(this, this, 0, "");
				}
			}
		}

		/// <summary>
		/// Gets or sets camera Rotation over Y axis maximum, in degrees.
		/// </summary>
		[Description("Rotation over Y axis, maximum value."), DefaultValue(typeof(double), "720")]
		public double RotationYMaximum
		{
			get { return m_dRotationYMaximum; }
			set
			{
				m_dRotationYMaximum = value;
				if(m_dRotationYMaximum < m_dRotationYMinimum + 0.1)
				{
					m_dRotationYMaximum = m_dRotationYMinimum + 0.1;
				}
				//update rotation
				if(m_dRotationY > m_dRotationYMaximum)
				{
					m_dRotationY = m_dRotationYMaximum;
					Construct_2();
					ChildPropertyChanged(this, this, 0, "");
				}
			}
		}

		/// <summary>
		/// Gets or sets Minimum view distance.
		/// </summary>
		[Description("Minimum view distance."), DefaultValue(typeof(double), "150")]
		public double MinimumViewDistance
		{
			get { return m_dMinViewDist; }
			set 
			{
				// Values below 1 are raised to 1.
				if(value < 1)
				{
					value = 1;
				}
				m_dMinViewDist = value;
				//auto correct view distance
				if(m_dMinViewDist > m_dViewDistance)
				{
					this.ViewDistance = m_dMinViewDist;
				}
				else
				{
					ChildPropertyChanged(this, this, 0, "");
				}
			}
		}

		/// <summary>
		/// Gets or sets Viewing distance in 3D.
		/// </summary>
		[Description("View distance."), DefaultValue(typeof(double), "200")]
		public double ViewDistance
		{
			get { return m_dViewDistance; }
			set
			{
				//restrict view distance
				if(value > 10000)
				{
					value = 10000;
				}

				//correct view distance to custom limit
				if(value < this.m_dMinViewDist)
				{
					value = this.m_dMinViewDist;
				}

				m_dViewDistance = value;
				// The projection is built first so that the view-projection product made in
				// Construct_2 uses the current projection.
				Construct_3();
				Construct_2();
				ChildPropertyChanged(this, this, 0, "");
			}
		}

		/// <summary>
		/// 3D world coordinate where camera is targeting.
		/// The camera is aiming at this coordinate.
		/// </summary>
		[Description("Target 3D world coordinate. Camera is targeted towards this coordinate.")]
		public PointFloatXYZ Target
		{
			get { return m_target; }
			set
			{
				m_target = value;
				// A null target is replaced with a new one at the origin, so m_target is never
				// null after this setter.
				if(m_target != null)
				{
					m_target.SetSubNodeOwners(this);
				}
				else
				{
					Construct_1();
				}
				Construct_2();
				ChildPropertyChanged(this, this, 0, "");
			}
		}

		/// <summary>
		/// Gets or sets if camera is using orthographic projection (else perspective).
		/// </summary>
		[Description("Use orthographic camera. Perspective camera is used otherwise."), DefaultValue(false)]
		public bool OrthographicCamera
		{
			get { return m_bOrthoCam; }
			set
			{
				m_bOrthoCam = value;
				// Only the projection changes here; Construct_3 also refreshes the combined
				// view-projection matrix.
				Construct_3();
				ChildPropertyChanged(this, this, 0, "");
			}
		}

		/// <summary>
		/// Apply safe predefined settings for camera position.
		/// </summary>
		/// <param name="predefinedCamera">Predefined camera</param>
		internal void ApplyPredefinedCamera(PredefinedCamera predefinedCamera)
		{
			// The fields are written directly, skipping the setters' clamping and notification;
			// the matrices are rebuilt afterwards and the public caller sends one notification.
			switch (predefinedCamera)
			{
				case PredefinedCamera.TopOrthographicXZ:
					// 89.99 instead of 90 keeps the view direction off the up vector, as with the
					// pitch limit.
					m_dRotationX = 89.99; 
					m_dRotationY = 0;
					m_dRotationZ = 0;
					// 180 is below the default minimum view distance of 150 only if the minimum is
					// raised, because this bypasses the minimum check.
					m_dViewDistance = 180;
					m_target.m_fX = 0;
					m_target.m_fZ = 0;
					m_target.m_fY = 0;
					m_bOrthoCam = true;
					break;

				case PredefinedCamera.TopOrthographicZX:
					m_dRotationX = 89.99; 
					m_dRotationY = 0;
					m_dRotationZ = 90;
					m_dViewDistance = 180;
					m_target.m_fX = 0;
					m_target.m_fZ = 0;
					m_target.m_fY = 0;
					m_bOrthoCam = true;
					break;

				case PredefinedCamera.UnderOrthographicXZ:
					m_dRotationX = -89.99; 
					m_dRotationY = 0;
					m_dRotationZ = 0;
					m_dViewDistance = 180;
					m_target.m_fX = 0;
					m_target.m_fZ = 0;
					m_target.m_fY = 0;
					m_bOrthoCam = true;
					break;

				case PredefinedCamera.UnderOrthographicZX:
					m_dRotationX = -89.99; 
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
					m_dRotationY = 270;
					m_dRotationZ = 0;
					m_dViewDistance = 180;
					m_target.m_fX = 0;
					m_target.m_fZ = 0;
					m_target.m_fY = 0;
					m_bOrthoCam = true;
					break;

				case PredefinedCamera.TopPerspectiveXZ:
					m_dRotationX = 89.99; 
					m_dRotationY = 0;
					m_dRotationZ = 0;
					m_dViewDistance = 180;
					m_target.m_fX = 0;
					m_target.m_fZ = 0;
					m_target.m_fY = 0;
					m_bOrthoCam = false;
					break;

				case PredefinedCamera.TopPerspectiveZX:
					m_dRotationX = 89.99; 
					m_dRotationY = 0;
					m_dRotationZ = 90;
					m_dViewDistance = 180;
					m_target.m_fX = 0;
					m_target.m_fZ = 0;
					m_target.m_fY = 0;
					m_bOrthoCam = false;
					break;

				case PredefinedCamera.UnderPerspectiveXZ:
					m_dRotationX = -89.99; 
					m_dRotationY = 0;
					m_dRotationZ = 0;
					m_dViewDistance = 180;
					m_target.m_fX = 0;
					m_target.m_fZ = 0;
					m_target.m_fY = 0;
					m_bOrthoCam = false;
					break;

				case PredefinedCamera.UnderPerspectiveZX:
					m_dRotationX = -89.99; 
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
					m_dRotationX = 60; 
					m_dRotationY = 0;
					m_dRotationZ = 0;
					m_dViewDistance = 180;
					m_target.m_fX = 0;
					m_target.m_fZ = 0;
					m_target.m_fY = 0;
					m_bOrthoCam = false;
					break;
				// Any value not listed above gets a perspective view pitched 20 degrees and turned
				// -25 degrees, aimed at Y = -10.
				default:
					m_dRotationX = 20;
					m_dRotationY = -25;
					m_dRotationZ = 0;
					m_dViewDistance = 180;
					m_target.m_fX = 0;
					m_target.m_fZ = 0;
					m_target.m_fY = -10;
					m_bOrthoCam = false;
					break;
			}
			// The projection goes first so that the view-projection product uses the new
			// projection.
			Construct_3();
			Construct_2();
		}

		/// <summary>
		/// Sets pre-defined camera location and properties.
		/// </summary>
		/// <remarks>
		/// Pre-defined settings make it easy to create common Top, Side and Front views.  
		/// </remarks>
		/// <param name="predefinedCamera">Predefined camera defines camera tilt and position</param>
		public void SetPredefinedCamera(PredefinedCamera predefinedCamera)
		{
			ApplyPredefinedCamera(predefinedCamera);
			ChildPropertyChanged(this, this, 0, "");
		}

		/// <summary>
		/// Construct_2, recalculates all between rotation tranfromation and view matrices
		/// </summary>
		private void Construct_2()
		{
			double dRotationYRad = m_dRotationY * Math.PI / 180.0;
			double dRotationXRad = m_dRotationX * Math.PI / 180.0;
			double dRotationZRad = m_dRotationZ * Math.PI / 180.0;

			SharpDX.Vector3 targetVec = new SharpDX.Vector3(m_target.m_fX, m_target.m_fY, m_target.m_fZ);
			// The camera starts at the view distance behind the target on -Z and is then rotated
			// around the target.
			SharpDX.Vector3 r = new SharpDX.Vector3(0, 0, (float)(-m_dViewDistance));

			// Rotate r by rotation
			SharpDX.Matrix rotationMatrix = SharpDX.Matrix.RotationYawPitchRoll((float)dRotationYRad, (float)dRotationXRad, 0);
			SharpDX.Vector4 vectTemp = SharpDX.Vector3.Transform(r, rotationMatrix);

			m_Vector3_cameraLocation = new SharpDX.Vector3(vectTemp.X, vectTemp.Y, vectTemp.Z);
			m_Vector3_cameraLocation = m_Vector3_cameraLocation + targetVec;

			// Roll turns the up vector in the XY plane: a roll of 0 gives (0, 1, 0) and a roll of
			// 90 gives (-1, 0, 0).
			m_Vector3_cameraUpDirection = new SharpDX.Vector3((float)Math.Cos(dRotationZRad + Math.PI / 2), (float)Math.Sin(dRotationZRad + Math.PI / 2), 0);

			//calculate directx view matrix
			m_Matrix_DxView = SharpDX.Matrix.LookAtLH(m_Vector3_cameraLocation, targetVec, m_Vector3_cameraUpDirection);

			// This uses whatever projection is current, so the projection has to be updated before
			// this is called.
			m_Matrix_DxViewProj = m_Matrix_DxView * m_Matrix_DxProj;
		}

		/// <summary>
		/// Calculate camera projection matrix
		/// </summary>
		private void Construct_3()
		{
			if (m_bOrthoCam)
			{
				float orthViewWidth = 200.0f;
				// The orthographic view is 200 units wide and its height follows the aspect ratio;
				// for example, an aspect ratio of 2 gives a height of 100.
				m_Matrix_DxProj = SharpDX.Matrix.OrthoLH(orthViewWidth, (orthViewWidth / m_fWHAspectRatio), m_fNearClipDist, m_fFarClipDist);
			}
			else
			{
		        //Create a DirectX specific perspective projection matrix. This matrix converts
		        //from cameraspace to NDC space.
				m_Matrix_DxProj = SharpDX.Matrix.PerspectiveFovLH(m_fFOV, m_fWHAspectRatio, m_fNearClipDist, m_fFarClipDist);
			}
	
			m_Matrix_DxViewProj = m_Matrix_DxView * m_Matrix_DxProj;
        }

		/// <summary>
		/// Set Widht/Height aspect ratio for camera
		/// </summary>
		internal void SetAspectRatio(double aspectRatio)
		{
			// The aspect ratio is width divided by height; the view matrix does not depend on it.
			m_fWHAspectRatio = (float)aspectRatio;
			Construct_3();
		}

		/// <summary>
		/// Recalculate view and projection matrices
		/// </summary>
		internal void UpdateAllMatricesAndProperties()
		{
			// The view is built before the projection, so the second call recomputes the combined
			// matrix with the final projection.
			Construct_2();
			Construct_3();
		}

		/// <summary>
		/// Gets the camera location
		/// </summary>
		public PointDouble3D GetLocationAs3DWorldCoord()
		{
			return new PointDouble3D(this.m_Vector3_cameraLocation.X, this.m_Vector3_cameraLocation.Y, this.m_Vector3_cameraLocation.Z);
		}

		/// <summary>
		/// Deserialization done
		/// </summary>
		/// <param name="context">StreamingContext</param>
		[OnDeserialized]
		protected void OnDeserialized(StreamingContext context)
		{
			// Owner links are restored after deserialization, because without them target changes
			// would not reach this camera.
			SetSubNodeOwners(this);
		}

		/// <summary>
		/// Notification.
		/// </summary>
		/// <param name="relayer">Object relayer</param>
		/// <param name="source">Change source node</param>
		/// <param name="flags">Flags</param>
		/// <param name="param">Additional parameter</param>
		public override void ChildPropertyChanged(object relayer, object source, uint flags, string param)
		{
			// A change to one of the target's coordinates has to move the camera, so the view
			// matrix is rebuilt before the change is passed up.
			if(source == this.m_target)
			{
				Construct_2();
			}

			base.ChildPropertyChanged(this, source, flags, param);
		}

		/// <summary>
		/// Passes owner on to all child elements.
		/// 
		/// Derived classes can override this method to pass owner on to all new child elements
		/// </summary>
		/// <param name="ownerNode">Owner node</param>
		/// <returns>True if owner of some node changed</returns>
		public override bool SetSubNodeOwners(IChartNode ownerNode)
		{
			bool bChanged = base.SetSubNodeOwners(ownerNode);
			// m_target must not be null here; the Target setter and Construct_1 keep it that way.
			bChanged |= m_target.SetSubNodeOwners(this);
			return bChanged;
		}

		/// <summary>
		/// Gets string description of Camera3D.
		/// </summary>
		/// <returns>String</returns>
		public override string ToString()
		{
			return "";
		}
	}
}
