/*
 * Keeps a 3D pie material's ambient, emissive and specular colours and specular power in three
 * matching forms: WPF dependency properties, System.Drawing colour fields, and a SharpDX Direct3D9
 * material. Construction first fills the fields and the native material, then writes the same
 * values into the dependency properties. Later, a write to any of the four properties runs its
 * static callback. The callback skips unchanged values, updates the field and native material, and
 * calls updateValue to notify the owning chart and redraw it. ZVB builds a rendering-engine
 * material from the fields on each read.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;

using System.Drawing;
using System.ComponentModel;
using System.Runtime.Serialization;
using SharpDX;


using Arction.Wpf.Charting.Views.ViewXY;
using Arction.Wpf.Charting.TypeConverters;

namespace Arction.Wpf.Charting.Views.ViewPie3D
{
	/// <summary>
	/// Material for 3D pie objects.
	/// </summary>
	[Serializable()]
	[TypeConverter(typeof(GeneralTypeConverter))]
	[Description("Material for 3D pie objects.")]
	public class MaterialPie3D : ChartNode
	{
		/// <summary>
		/// Internal native material object.
		/// </summary>
		[NonSerialized()]
		internal SharpDX.Direct3D9.Material mNativeMaterial;
		/// <summary>
		/// System.Drawing copies of the dependency property values; the change callbacks compare
		/// against these to skip writes that change nothing.
		/// </summary>
		private System.Drawing.Color m_ambientColor;
		private System.Drawing.Color m_emissiveColor;
		private System.Drawing.Color m_specularColor;
		/// <summary>
		/// Starts at the same 5.0 as the SpecularPower default metadata.
		/// </summary>
		private float m_power = 5.0f;

		/// <summary>
		/// The material as the rendering engine takes it (025's ZVB): the pie's ambient, emissive and specular colours
		/// and power; the diffuse colour is white, as the slices carry their own colours.
		/// </summary>
		internal Arction.RenderingEngine.RenderingEngineBase.Material ZVB
		{
			get
			{
				// A new material is built on every get, so changing the returned object does not
				// affect this node; ToArgb packs each colour into one ARGB integer for ColorRD.
				Arction.RenderingEngine.RenderingEngineBase.Material material = new Arction.RenderingEngine.RenderingEngineBase.Material();
				material.Ambient = Arction.RenderingDefinitions.ColorRD.FromArgb(m_ambientColor.ToArgb());
				material.Diffuse = Arction.RenderingDefinitions.ColorRD.FromArgb(System.Drawing.Color.White.ToArgb());
				material.Emissive = Arction.RenderingDefinitions.ColorRD.FromArgb(m_emissiveColor.ToArgb());
				material.Specular = Arction.RenderingDefinitions.ColorRD.FromArgb(m_specularColor.ToArgb());
				material.Power = m_power;
				return material;
			}
		}

		#region Constructor
		/// <summary>
		/// Constructor used to create a material that is used also internally.
		/// </summary>
		/// <param name="owner">Owner of the node.</param>
		public MaterialPie3D(IChartNode owner)
			: base(owner)
		{
			// The same setup as the parameterless constructor; only the base call with the owner
			// differs.
			constructMaterialPie3D();
		}

		/// <summary>
		/// Constructor used to create a material that is assigned to a 3D pie view.
		/// </summary>
		public MaterialPie3D()
		{
			// CreateInstanceCore uses this constructor when WPF makes copies of the material.
			constructMaterialPie3D();
		}
		#endregion

		#region Register WPF dependency properties

		/// <summary>
		/// The LightGray default here matches the value constructMaterialPie3D writes, so metadata
		/// and fields agree from the start.
		/// </summary>
		public static readonly DependencyProperty AmbientColorProperty = DependencyProperty.Register(
			"AmbientColor",
			typeof(System.Windows.Media.Color),
			typeof(MaterialPie3D),
			new PropertyMetadata(Colors.LightGray, new PropertyChangedCallback(AmbientColorChanged)));

		public static readonly DependencyProperty EmissiveColorProperty = DependencyProperty.Register(
			"EmissiveColor",
			typeof(System.Windows.Media.Color),
			typeof(MaterialPie3D),
			new PropertyMetadata(Colors.Black, new PropertyChangedCallback(EmissiveColorChanged)));

		public static readonly DependencyProperty SpecularColorProperty = DependencyProperty.Register(
			"SpecularColor",
			typeof(System.Windows.Media.Color),
			typeof(MaterialPie3D),
			new PropertyMetadata(Colors.Gray, new PropertyChangedCallback(SpecularColorChanged)));

		/// <summary>
		/// The property is typed float and its default is the float literal 5.0f; a double value
		/// would not pass WPF's type check for this property.
		/// </summary>
		public static readonly DependencyProperty SpecularPowerProperty = DependencyProperty.Register(
			"SpecularPower",
			typeof(float),
			typeof(MaterialPie3D),
			new PropertyMetadata(5.0f, new PropertyChangedCallback(SpecularPowerChanged)));

		/// <summary>
		/// Gets or sets ambient color. This is a dependency property.
		/// </summary>
		[Description("Gets or sets ambient color. This is a dependency property.")]
		[DefaultValue(typeof(System.Windows.Media.Color), "LightGray")]
		public System.Windows.Media.Color AmbientColor
		{
			get { return (System.Windows.Media.Color)GetValue(AmbientColorProperty); }
			set { SetValue(AmbientColorProperty, value); }
		}

		/// <summary>
		/// Gets or sets emissive color. This is a dependency property.
		/// </summary>
		[Description("Gets or sets emissive color. This is a dependency property.")]
		[DefaultValue(typeof(System.Windows.Media.Color), "Black")]
		public System.Windows.Media.Color EmissiveColor
		{
			get { return (System.Windows.Media.Color)GetValue(EmissiveColorProperty); }
			set { SetValue(EmissiveColorProperty, value); }
		}

		/// <summary>
		/// Gets or sets specular color. This is a dependency property.
		/// </summary>
		[Description("Gets or sets specular color. This is a dependency property.")]
		[DefaultValue(typeof(System.Windows.Media.Color), "Gray")]
		public System.Windows.Media.Color SpecularColor
		{
			get { return (System.Windows.Media.Color)GetValue(SpecularColorProperty); }
			set { SetValue(SpecularColorProperty, value); }
		}

		/// <summary>
		/// Gets or sets specular power. This is a dependency property.
		/// </summary>
		[Description("Gets or sets specular power. This is a dependency property.")]
		[DefaultValue(typeof(float), "5")]
		public float SpecularPower
		{
			get { return (float)GetValue(SpecularPowerProperty); }
			set { SetValue(SpecularPowerProperty, value); }
		}

		#endregion

		~MaterialPie3D()
		{
			Dispose();
		}

		#region Routines

		#region constructMaterialPie3D

		private void constructMaterialPie3D()
		{
			m_ambientColor = System.Drawing.Color.LightGray;
			// Each colour goes into the field first and then into the native material in 0..1
			// form, so the two agree before the dependency properties are touched.
			mNativeMaterial.Ambient = ToColor4(m_ambientColor);

			m_emissiveColor = System.Drawing.Color.Black;
			mNativeMaterial.Emissive = ToColor4(m_emissiveColor);

			m_specularColor = System.Drawing.Color.Gray;
			mNativeMaterial.Specular = ToColor4(m_specularColor);

			// The chained assignment gives the field and the native material the same power.
			mNativeMaterial.Power = m_power = 5.0f;

			// SetCurrentValue changes the effective value without replacing any binding or style
			// already set on the property; the callbacks then compare against the fields set just
			// above.
			this.SetCurrentValue(AmbientColorProperty, ConversionRoutines.ConvertColor(m_ambientColor));
			this.SetCurrentValue(EmissiveColorProperty, ConversionRoutines.ConvertColor(m_emissiveColor));
			this.SetCurrentValue(SpecularColorProperty, ConversionRoutines.ConvertColor(m_specularColor));
			this.SetCurrentValue(SpecularPowerProperty, m_power);
		}
		#endregion

		public void Dispose()
		{			
		}

		/// <summary>The colour as the native material's colour (components 0..1).</summary>
		private static SharpDX.Color4 ToColor4(System.Drawing.Color color)
		{
			// Each 0..255 byte is scaled to 0..1. For example, LightGray's R of 211 becomes about
			// 0.827, and an alpha of 255 becomes 1.0.
			return new SharpDX.Color4(color.R / 255f, color.G / 255f, color.B / 255f, color.A / 255f);
		}

		#region setAmbientColor

		private void setAmbientColor(System.Drawing.Color color)
		{
			// The field and the native material are updated together, so ZVB and the SharpDX
			// material agree.
			m_ambientColor = color;
			mNativeMaterial.Ambient = ToColor4(m_ambientColor);
		}
		#endregion

		#region setEmissiveColor

		private void setEmissiveColor(System.Drawing.Color color)
		{
			m_emissiveColor = color;
			mNativeMaterial.Emissive = ToColor4(m_emissiveColor);
		}
		#endregion

		#region setSpecularColor

		private void setSpecularColor(System.Drawing.Color color)
		{
			m_specularColor = color;
			mNativeMaterial.Specular = ToColor4(m_specularColor);
		}
		#endregion

		#region OnDeserialized_ 

		/// <summary>
		/// Runs after the serializer has restored the fields, and sets this node as the owner
		/// passed to SetSubNodeOwners.
		/// </summary>
		[OnDeserialized()]
		protected void OnDeserialized(StreamingContext context)
		{
			this.SetSubNodeOwners(this);
		}
		#endregion

		#region ToString_ 
		public override string ToString()
		{
			return "";
		}
		#endregion

		#region WPF callbacks

		internal static void AmbientColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			MaterialPie3D cThisObject = (MaterialPie3D)d;
			// The new WPF colour is passed through ConversionRoutines.B before being compared with
			// the stored field. When they are equal, nothing is set and the chart is not redrawn.
			System.Drawing.Color color = ConversionRoutines.B((System.Windows.Media.Color)e.NewValue);
			if (cThisObject.m_ambientColor == color)
				return;
			cThisObject.setAmbientColor(color);
			cThisObject.updateValue();
		}
		internal static void EmissiveColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			MaterialPie3D cThisObject = (MaterialPie3D)d;
			System.Drawing.Color color = ConversionRoutines.B((System.Windows.Media.Color)e.NewValue);
			if (cThisObject.m_emissiveColor == color)
				return;
			cThisObject.setEmissiveColor(color);
			cThisObject.updateValue();
		}
		internal static void SpecularColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			MaterialPie3D cThisObject = (MaterialPie3D)d;
			System.Drawing.Color color = ConversionRoutines.B((System.Windows.Media.Color)e.NewValue);
			if (cThisObject.m_specularColor == color)
				return;
			cThisObject.setSpecularColor(color);
			cThisObject.updateValue();
		}
		internal static void SpecularPowerChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			MaterialPie3D cThisObject = (MaterialPie3D)d;
			float power = (float)e.NewValue;
			// The comparison is exact float equality, so only the same value skips the update. For
			// example, setting 5.0 again after construction returns here.
			if (cThisObject.m_power == power)
				return;
			// Power has no setter helper, so the field and the native material are both assigned
			// here.
			cThisObject.mNativeMaterial.Power = cThisObject.m_power = power;
			cThisObject.updateValue();
		}
		#endregion
		
		#endregion

		#region Internal routines

		/// <summary>
		/// The chart's counter is raised while ChildPropertyChanged runs and lowered afterwards. A
		/// change raised inside that notification sees a nonzero count and does not redraw; only
		/// the outermost call reaches zero and calls InvalidateVisual. With no chart found, nothing
		/// happens.
		/// </summary>
		internal void updateValue(uint index = 0)
		{
			LightningChart lcu = ChartNode.getLCU(this);
			if (lcu != null)
			{
				lock (lcu.oChildPropertyChanged)
				{
					lcu.nChildPropertyChanged++;
				}

				// The node is passed as both sender and changed object, with the caller's index (0
				// by default) and an empty property name.
				ChildPropertyChanged(this, this, index, "");

				lock (lcu.oChildPropertyChanged)
				{
					lcu.nChildPropertyChanged--;
				}
				if (lcu.nChildPropertyChanged == 0)
				{
					lcu.InvalidateVisual();
				}
			}
		}

		#region WPF routines

		protected override Freezable CreateInstanceCore()
		{
			// Freezable cloning calls this to get a blank instance; ClonePrivates then carries
			// over the native material.
			return new MaterialPie3D();
		}

		protected override void ClonePrivates(Freezable sourceFreezable)
		{
			base.ClonePrivates(sourceFreezable);
			// The native material is not a dependency property, so it is assigned here from the
			// source during cloning.
			this.mNativeMaterial = (sourceFreezable as MaterialPie3D).mNativeMaterial;
		}

		#endregion

		#endregion
	}
}
