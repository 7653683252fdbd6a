using System;
using System.Drawing;
using System.ComponentModel;
using System.Runtime.Serialization;
using SharpDX.Direct3D9;
using Arction.LightningChartUltimate;
using Arction.LightningChartUltimate.Views.View3D;


namespace Arction.LightningChartUltimate.Views.View3D
{
	/// <summary>
	/// Material for 3D objects.
	/// </summary>
	[TypeConverter(typeof(Arction.LightningChartUltimate.TypeConverters.GeneralTypeConverter))]
	[Description("Material for 3D objects.")]
	[Serializable]
	public class Material3D : ChartNode
	{
		#region Constructors.
		/// <summary>
		/// Each colour is kept twice: as a System.Drawing.Color field and in the Direct3D material
		/// struct. Every setter writes both.
		/// </summary>
		public Material3D(IChartNode owner)
			: base(owner)
		{
			Construct();
		}

		public Material3D()
		{
			Construct();
		}
	
		// Destructor.
		~Material3D()
		{
			// Release resources.
			Dispose();
		}
		#endregion

		// Sets default values.
		private void Construct()
		{
			// Default colors.
			m_ambientColor = Color.LightGray;
			// Each default colour is copied at once into its Color4 mirror, so the struct matches
			// the fields from the start.
			m_D3DMaterial.Ambient = new SharpDX.Color4(m_ambientColor);
			m_diffuseColor = Color.LightGray;
			m_D3DMaterial.Diffuse = new SharpDX.Color4(m_diffuseColor);
			m_emissiveColor = Color.Black;
			m_D3DMaterial.Emissive = new SharpDX.Color4(m_emissiveColor);
			m_specularColor = Color.Gray;
			m_D3DMaterial.Specular = new SharpDX.Color4(m_specularColor);

			// Default value.
			m_fSpecularPower = 5.0f;
			m_D3DMaterial.Power = m_fSpecularPower;
		}

		#region Dispose.
		// Releases all resources.
		public void Dispose()
		{
		}
		#endregion
		

		#region Set methods.
		// Sets the color to the ambient color of the material.
		private void SetAmbientColor(Color ambientColor)
		{
			m_ambientColor = ambientColor;
			// Unlike the internal setters below, the public setters also raise a change
			// notification.
			m_D3DMaterial.Ambient = new SharpDX.Color4(m_ambientColor);
			ChildPropertyChanged(this, this, 0, "");
		}

		// Sets the color to the diffuse color of the material.
		private void SetDiffuseColor(Color diffuseColor)
		{
			m_diffuseColor = diffuseColor;
			m_D3DMaterial.Diffuse = new SharpDX.Color4(m_diffuseColor);
			ChildPropertyChanged(this, this, 0, "");
		}

		// Sets the color to the emissive color of the material.
		private void SetEmissiveColor(Color emissiveColor)
		{
			m_emissiveColor = emissiveColor;
			m_D3DMaterial.Emissive = new SharpDX.Color4(m_emissiveColor);
			ChildPropertyChanged(this, this, 0, "");
		}

		// Sets the color to the specular color of the material.
		private void SetSpecularColor(Color specularColor)
		{
			m_specularColor = specularColor;
			m_D3DMaterial.Specular = new SharpDX.Color4(m_specularColor);
			ChildPropertyChanged(this, this, 0, "");
		}
		#endregion

		// Sets material's Power.
		internal void SetPower(float fPower)
		{
			// Sets the field and the struct in one chained assignment, and raises no change
			// notification.
			m_D3DMaterial.Power = m_fSpecularPower = fPower;
		}

		// Sets material's EmissiveColor.
		internal void SetEmissiveColor_internal(Color eColor)
		{
			// The internal colour setters update both copies quietly. They never call
			// ChildPropertyChanged.
			m_emissiveColor = eColor;
			m_D3DMaterial.Emissive = new SharpDX.Color4(eColor);
		}

		// Sets material's DiffuseColor.
		internal void SetDiffuseColor_internal(Color dColor)
		{
			m_diffuseColor = dColor;
			m_D3DMaterial.Diffuse = new SharpDX.Color4(dColor);
		}

		// Sets material's SpecularColor.
		internal void SetSpecularColor_internal(Color sColor)
		{
			m_specularColor = sColor;
			m_D3DMaterial.Specular = new SharpDX.Color4(sColor);
		}
		// Is called when the object has been deserialized.
		[OnDeserialized]
		protected void OnDeserialized(StreamingContext context)
		{
			// Important. Shared objects are copied two times (for the series and for the chart) when passing a reference.
			// Therefore it is necessary to set reference to this object instance sub-nodes.
			SetSubNodeOwners(this);

			// Update D3D Materials.
			m_D3DMaterial.Ambient = new SharpDX.Color4(m_ambientColor);
			// m_D3DMaterial is not serialized, so it comes back as a zeroed struct. This block
			// rebuilds it from the serialized colours and power.
			m_D3DMaterial.Diffuse = new SharpDX.Color4(m_diffuseColor);
			m_D3DMaterial.Emissive = new SharpDX.Color4(m_emissiveColor);
			m_D3DMaterial.Specular = new SharpDX.Color4(m_specularColor);
			m_D3DMaterial.Power = m_fSpecularPower;
		}

		#region ToString
		// Converts settings of the object to a string.
		public override string ToString()
		{
			// Return values.
			return "";
		}
		#endregion

		#region Parameters.
		/// <summary>
		/// Sets material's ambient color.
		/// </summary>
		[DefaultValue(typeof(Color), "LightGray")]
		[Description("Ambient color.")]
		public Color AmbientColor
		{
			get
			{
				return m_ambientColor;
			}

			set
			{
				SetAmbientColor(value);
			}
		}


		/// <summary>
		/// Sets material's diffuse color.
		/// </summary>
		[DefaultValue(typeof(Color), "LightGray")]
		[Description("Material main color.")]
		public Color DiffuseColor
		{
			get
			{
				return m_diffuseColor;
			}

			set
			{
				SetDiffuseColor(value);
			}
		}

		/// <summary>
		/// Sets material's emissive color.
		/// </summary>
		[DefaultValue(typeof(Color), "Black")]
		[Description("Emissive color.")]
		public Color EmissiveColor
		{
			get
			{
				return m_emissiveColor;
			}

			set
			{
				SetEmissiveColor(value);
			}
		}

		/// <summary>
		/// Sets material's specular color.
		/// </summary>
		[DefaultValue(typeof(Color), "Gray")]
		[Description("Specular color.")]
		public Color SpecularColor
		{
			get
			{
				return m_specularColor;
			}

			set
			{
				SetSpecularColor(value);
			}
		}

		/// <summary>
		/// Sets material's specular power.
		/// </summary>
		[DefaultValue(typeof(float), "5")]
		[Description("Specular power.")]
		public float SpecularPower
		{
			get
			{
				return m_fSpecularPower;
			}
			set
			{
				// The struct and the field are kept equal through one chained assignment.
				m_D3DMaterial.Power = m_fSpecularPower = value;
				ChildPropertyChanged(this, this, 0, "");
			}
		}
		#endregion

		#region Internals.
		/// <summary>
		/// Derived state only. Rebuilt in OnDeserialized, and rewritten by every colour or power
		/// setter.
		/// </summary>
		[NonSerialized] internal SharpDX.Direct3D9.Material m_D3DMaterial;
		#endregion

		#region Fields.
		private Color m_ambientColor, m_diffuseColor, m_emissiveColor, m_specularColor;
		private float m_fSpecularPower;
		#endregion
	}
}
