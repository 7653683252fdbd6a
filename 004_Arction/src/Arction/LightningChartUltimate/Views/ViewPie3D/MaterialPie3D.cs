namespace Arction.WinForms.Charting.Views.ViewPie3D
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Runtime.Serialization;
	using Arction.WinForms.Charting.TypeConverters;
	using SharpDX.Direct3D9;

	/// <summary>
	/// Material for 3D pie objects.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(GeneralTypeConverter))]
	[Description("Material for 3D pie objects.")]
	public class MaterialPie3D : ChartNode
	{
		#region Construction

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="owner">Owner node.</param>		
		public MaterialPie3D(IChartNode owner)
			: base(owner)
		{
			Construct();
		}

		/// <summary>
		/// Empty constructor.
		/// </summary>
		public MaterialPie3D()
			: base()
		{
			Construct();
		}

		/// <summary>
		/// Destructor.
		/// </summary>
		~MaterialPie3D()
		{
			Dispose();
		}

		/// <summary>
		/// Internal function common for constructors.
		/// </summary>
		/// <summary>A colour as SharpDX takes it (SharpDX's Color4 has no constructor from System.Drawing.Color).</summary>
		private static SharpDX.Color4 ToColor4(Color color)
		{
			return new SharpDX.Color4(color.R / 255f, color.G / 255f, color.B / 255f, color.A / 255f);
		}

		private void Construct()
		{
			// Each color field is mirrored into the Direct3D material, and the two must change
			// together. Defaults are light gray ambient, black emissive, gray specular and power 5.
			m_ambientColor = Color.LightGray;
			m_material.Ambient = ToColor4(m_ambientColor);
			m_emissiveColor = Color.Black;
			m_material.Emissive = ToColor4(m_emissiveColor);
			m_specularColor = Color.Gray;
			m_material.Specular = ToColor4(m_specularColor);
			m_power = 5f;
			m_material.Power = m_power;
		}
		#endregion

		#region Objects

		/// <summary>
		/// Not serialized. Only the color fields and the power below are saved with the object.
		/// </summary>
		[NonSerialized]
		internal SharpDX.Direct3D9.Material m_material;

		private Color m_ambientColor;
		private Color m_emissiveColor;
		private Color m_specularColor;
		/// <summary>
		/// The initializer repeats the value Construct assigns, so the power is 5 even before
		/// Construct runs.
		/// </summary>
		private float m_power = 5f;
		#endregion

		#region Properties

		/// <summary>
		/// Ambient color.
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
				// The setter updates the field and the Direct3D material first, then notifies the
				// owner chain with flag 0.
				SetAmbientColor(value);
				ChildPropertyChanged(this, this, 0, "");
			}
		}

		/// <summary>
		/// Emissive color.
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
				ChildPropertyChanged(this, this, 0, "");
			}
		}

		/// <summary>
		/// Specular color.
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
				ChildPropertyChanged(this, this, 0, "");
			}
		}

		/// <summary>
		/// Specular power.
		/// </summary>
		[DefaultValue(typeof(float), "50")]
		[Description("Specular power.")]
		public float SpecularPower
		{
			get
			{
				return m_power;
			}
			set
			{
				// One statement keeps the saved power and the material power equal.
				m_material.Power = m_power = value;
				ChildPropertyChanged(this, this, 0 , "");
			}
		}

		#endregion

		#region Functions

		/// <summary>
		/// Dispose.
		/// </summary>
		public void Dispose()
		{
		}

		#region Util

		// accessor function for the m_ambientColor attribute
		private void SetAmbientColor(Color ambientColor)
		{
			m_ambientColor = ambientColor;
			m_material.Ambient = ToColor4(m_ambientColor);
		}

		// accessor function for the m_emissiveColor attribute
		private void SetEmissiveColor(Color emissiveColor)
		{
			m_emissiveColor = emissiveColor;
			m_material.Emissive = ToColor4(m_emissiveColor);
		}

		// accessor function for the m_specularColor attribute
		private void SetSpecularColor(Color specularColor)
		{
			m_specularColor = specularColor;
			m_material.Specular = ToColor4(m_specularColor);
		}
		#endregion

		#region ISerializable

		/// <summary>
		/// Deserialization handler.
		/// </summary>
		[OnDeserialized]
		protected void OnDeserialized(StreamingContext context)
		{
			// Re-links the owner references of subnodes once deserialization completes.
			SetSubNodeOwners(this);
			SetAmbientColor(m_ambientColor);
			SetEmissiveColor(m_emissiveColor);
			SetSpecularColor(m_specularColor);
			m_material.Power = m_power;
		}
		#endregion

		/// <summary>
		/// Returns the name of this object.
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			return "";
		}
		#endregion
	}
}
