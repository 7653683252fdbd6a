using System;
using System.Drawing;
using System.ComponentModel;
using System.Runtime.Serialization;
using Arction.LightningChartUltimate;
using Arction.LightningChartUltimate.Views.View3D;

namespace Arction.LightningChartUltimate.Views.View3D
{
	/// <summary>
	/// Light in 3D.
	/// </summary>
	[TypeConverter(typeof(Arction.LightningChartUltimate.TypeConverters.GeneralTypeConverter))]
	[Description("Light in 3D.")]
	[Serializable]
	public class Light3D : ChartNode
	{	
		#region Constructors.
		/// <summary>
		/// Marks the light as created by user code. Constructor then builds target and location, so
		/// neither is null after construction.
		/// </summary>
		public Light3D(IChartNode owner) : base(owner)
		{
			m_bIsCreatedByUserCode = true;
			Constructor();
		}
		
		public Light3D()
		{
			Constructor();
		}
		/// <summary>
		/// Only this constructor sets m_bIsCreatedByContructor; the parameterless one leaves both
		/// creation flags false.
		/// </summary>
		internal Light3D(IChartNode owner, bool bManageByChartSysten) : base(owner)
		{
			m_bIsCreatedByContructor = bManageByChartSysten;
			Constructor();			
		}		    	    

		// Destructor.
		~Light3D()
		{
			// Release resources.
			Dispose();
		}
		
		// Initializes all objects.
		private void Constructor()
		{
			// Create objects.
			CreateTargetObect();
			CreateLocationObect();
			
			// Set default values.
			m_diffuseColor = Color.LightGray;
			// Constructor runs after the field initializers, so this line and the one above
			// replace the White start values. Diffuse becomes LightGray and specular Gray,
			// matching the DefaultValue attributes.
			m_specularColor = Color.Gray;
		}
		
		// Constructor method for target.
		private void CreateTargetObect()
		{
			// Create POINTFLOAT for target.
			m_target = new PointFloatXYZ(this, 0, 0, 0);
		}

		// Constructor method for location.
		private void CreateLocationObect()
		{
			// Create POINTFLOAT for location.
			m_location = new PointFloatXYZ(this, -30, 50, -100);
		}

		#endregion
		
		
		#region Dispose.
		// Releases all resources.
		public void Dispose()
		{

		}
		#endregion


		#region Target and position methods.
		// Sets Target POINTFLOAT and updates all childs.
		private void SetTarget(PointFloatXYZ target)
		{
			// A null target is replaced with a fresh one at (0, 0, 0), so m_target is never left
			// null. A non-null target is re-owned by this light.
			m_target = target;
			if (m_target != null)
			{
                m_target.SetSubNodeOwners(this);
			}
			else
			{
				CreateTargetObect();
			}
		}

		// Sets Location POINTFLOAT and updates all childs.
		private void SetLocation(PointFloatXYZ location)
		{
			// A null location is replaced with the default (-30, 50, -100), so m_location is never
			// left null.
			m_location = location;
			if (m_location != null)
			{
                m_location.SetSubNodeOwners(this);
			}
			else
			{
				CreateLocationObect();
			}
		}
		#endregion

		/// <summary>
		/// Dereferences m_target and m_location without a check, which relies on the constructors
		/// and setters never leaving them null. Returns true if this node or either child changed
		/// owner.
		/// </summary>
		public override bool SetSubNodeOwners(IChartNode ownerNode)
		{
			bool bHasChanged = base.SetSubNodeOwners(ownerNode);

			// Loop through all childs and set parent class owner to this.
			bHasChanged |= m_target.SetSubNodeOwners(this);
			bHasChanged |= m_location.SetSubNodeOwners(this);

			return bHasChanged;
		}

		// Is called when the object has been deserialized.
		[OnDeserialized]
		protected void OnDeserialized(StreamingContext context)
		{
            // Re-links the target and location to this instance after they have been read back.
            SetSubNodeOwners(this);
        }

		#region ToString
		// Converts settings of the object to a string.
		public override string ToString()
		{
			return "";
		}
		#endregion

		#region Parameters.
		/// <summary>
		/// Is the light switched on.
		/// </summary>
		[DefaultValue(true)]
		[Description("Is the light switched on.")]
		public bool Enabled
		{
			get
			{
				return m_bEnabled;
			}
			set
			{
				m_bEnabled = value;
				// Flags 0 and an empty parameter tell the owner chain that something changed,
				// without naming what.
				ChildPropertyChanged(this, this, 0, "");
			}
		}

		/// <summary>
		/// Palette coloring type.
		/// </summary>
		[DefaultValue(LightType.PointOfLight)]
		[Description("Palette coloring type.")]
		public LightType Type
		{
			get
			{
				return m_type;
			}
			set
			{
				m_type = value;
				ChildPropertyChanged(this, this, 0, "");
			}
		}

		/// <summary>
		/// Ambient color of the light.
		/// </summary>
		[DefaultValue(typeof(Color), "Black")]
		[Description("Ambient color of the light.")]
		public Color AmbientColor
		{
			get
			{
				return m_ambientColor;
			}
			set
			{
				m_ambientColor = value;
				ChildPropertyChanged(this, this, 0, "");
			}
		}

		/// <summary>
		/// Diffuse color of the light.
		/// </summary>
		[DefaultValue(typeof(Color), "LightGray")]
		[Description("Diffuse color of the light.")]
		public Color DiffuseColor
		{
			get
			{
				return m_diffuseColor;
			}
			set
			{
				m_diffuseColor = value;
				ChildPropertyChanged(this, this, 0, "");
			}
		}
		
		/// <summary>
		/// Specular color of the light.
		/// </summary>
		[DefaultValue(typeof(Color), "Gray")]
		[Description("Specular color of the light.")]
		public Color SpecularColor
		{
			get
			{
				return m_specularColor;
			}
			set
			{
				m_specularColor = value;
				ChildPropertyChanged(this, this, 0, "");
			}
		}

		/// <summary>
		/// Target coordinates. Applies to Directional light and Spotlight types.
		/// </summary>
		[Description("Target coordinates. Applies to Directional light and Spotlight types.")]
		public PointFloatXYZ Target
		{
			get
			{
				return m_target;
			}
			set
			{
				SetTarget(value);
				ChildPropertyChanged(this, this, 0, "");
			}
		}

		/// <summary>
		/// Light location.
		/// </summary>
		[Description("Light location.")]
		public PointFloatXYZ Location
		{
			get
			{
				return m_location;
			}
			set
			{
				SetLocation(value);
				ChildPropertyChanged(this, this, 0, "");
			}
		}

		/// <summary>
		/// Use the view camera location as the location of the light.
		/// </summary>
		[DefaultValue(true)]
		[Description("Use the view camera location as the location of the light.")]
		public bool LocationFromCamera
		{
			get
			{
				return m_bLocationFromCamera;
			}
			set
			{
				m_bLocationFromCamera = value;
				ChildPropertyChanged(this, this, 0, "");
			}
		}

		/// <summary>
		/// Lighting attenuation, constant.
		/// </summary>
		[Description("Lighting attenuation, constant.")]
		[DefaultValue(typeof(double), "0.5")]
		public double AttenuationConstant
		{
			get
			{
				return m_dAttn0;
			}
			set
			{
				// Clamped to [0, 1]. For example, 1.5 is stored as 1 and -0.2 as 0. The linear and
				// quadratic factors below clamp the same way.
				if (value < 0) value = 0;
				if (value > 1) value = 1;
				m_dAttn0 = value;
				ChildPropertyChanged(this, this, 0, "");
			}
		}

		/// <summary>
		/// Lighting attenuation, linear factor.
		/// </summary>
		[Description("Lighting attenuation, linear factor.")]
		[DefaultValue(typeof(double), "0.1")]
		public double AttenuationLinear
		{
			get
			{
				return m_dAttn1;
			}
			set
			{
				if (value < 0) value = 0;
				if (value > 1) value = 1;
				m_dAttn1 = value;
				ChildPropertyChanged(this, this, 0, "");
			}
		}

		/// <summary>
		/// Lighting attenuation, quadratic factor.
		/// </summary>
		[Description("Lighting attenuation, quadratic factor.")]
		[DefaultValue(typeof(double), "0.05")]
		public double AttenuationQuadratic
		{
			get
			{
				return m_dAttn2;
			}
			set
			{
				if (value < 0) value = 0;
				if (value > 1) value = 1;
				m_dAttn2 = value;
				ChildPropertyChanged(this, this, 0, "");
			}
		}

		#endregion
		

		#region Internal structures, fields and properties.
		/// <summary>
		/// Set only through the internal constructor. The public owner constructor sets
		/// m_bIsCreatedByUserCode instead.
		/// </summary>
		internal bool m_bIsCreatedByContructor;
		internal bool m_bIsCreatedByUserCode;
		#endregion

			
		#region Fields.
		// Define LightParams.
		internal bool m_bEnabled = true;
		internal LightType m_type = LightType.PointOfLight;
		// Starting values.
		internal System.Drawing.Color m_ambientColor = System.Drawing.Color.Black;
		internal System.Drawing.Color m_diffuseColor = System.Drawing.Color.White;
		internal System.Drawing.Color m_specularColor = System.Drawing.Color.White;
		internal PointFloatXYZ m_target;
		internal PointFloatXYZ m_location;
		internal double m_dSpotlightConeAngle = 45.0;
		internal double m_dSpotlightDistribution = 50.0;
		internal bool m_bLocationFromCamera = true;
		internal double m_dAttn0 = 0.5;
		internal double m_dAttn1 = 0.1;
		internal double m_dAttn2 = 0.05;
		#endregion              
	}
}
