/*
 * Holds the ambient, diffuse, emissive and specular colors and the specular power of a 3D material
 * in three forms: WPF dependency properties, serialized System.Drawing fields, and a Direct3D 9
 * material struct used for rendering. Property writes arrive through the changed callbacks, which
 * update the field and the struct and then notify the parent chart. The Set…Internal methods go
 * the other way: they update the field and the struct and mirror the value into the property
 * without notifying. The struct is not serialized, so OnDeserialized rebuilds it from the fields,
 * and ClonePrivates copies it when the material is cloned.
 */
using System;
using System.Drawing;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Windows;
using Arction.WPF.LightningChartUltimate.TypeConverters;
using System.Windows.Media;
using Arction.WPF.LightningChartUltimate.Axes;
using Microsoft.Win32;

namespace Arction.WPF.LightningChartUltimate.Views.View3D
{
    /// <summary>
    /// Material for 3D objects.
    /// </summary>
    [Serializable]
    [Description("Material for 3D objects.")]
    [TypeConverter(typeof(GeneralTypeConverter))]
    public class Material3D : ChartNode
    {
        /// <summary>
        /// Gets or sets ambient color. This is a dependency property.
        /// </summary>
        public static readonly DependencyProperty AmbientColorProperty = DependencyProperty.Register("AmbientColor",
            typeof(System.Windows.Media.Color), typeof(Material3D),
            new PropertyMetadata(System.Windows.Media.Colors.LightGray, new PropertyChangedCallback(Material3D.AmbientColorChanged)));
        [DefaultValue(typeof(System.Windows.Media.Color), "LightGray")]
        [Description("Gets or sets ambient color. This is a dependency property.")]
        public System.Windows.Media.Color AmbientColor { get { return (System.Windows.Media.Color)base.GetValue(Material3D.AmbientColorProperty); } set { base.SetValue(Material3D.AmbientColorProperty, value); } }

        /// <summary>
        /// Gets or sets material main color. This is a dependency property.
        /// </summary>
        public static readonly DependencyProperty DiffuseColorProperty = DependencyProperty.Register("DiffuseColor",
            typeof(System.Windows.Media.Color), typeof(Material3D),
            new PropertyMetadata(System.Windows.Media.Colors.LightGray, new PropertyChangedCallback(Material3D.DiffuseColorChanged)));
        [Description("Gets or sets material main color. This is a dependency property.")]
        [DefaultValue(typeof(System.Windows.Media.Color), "LightGray")]
        public System.Windows.Media.Color DiffuseColor { get { return (System.Windows.Media.Color)base.GetValue(Material3D.DiffuseColorProperty); } set { base.SetValue(Material3D.DiffuseColorProperty, value); } }

        /// <summary>
        /// Gets or sets emissive color. This is a dependency property.
        /// </summary>
        public static readonly DependencyProperty EmissiveColorProperty = DependencyProperty.Register("EmissiveColor",
            typeof(System.Windows.Media.Color), typeof(Material3D),
            new PropertyMetadata(System.Windows.Media.Colors.Black, new PropertyChangedCallback(Material3D.EmissiveColorChanged)));
        [Description("Gets or sets emissive color. This is a dependency property.")]
        [DefaultValue(typeof(System.Windows.Media.Color), "Black")]
        public System.Windows.Media.Color EmissiveColor { get { return (System.Windows.Media.Color)base.GetValue(Material3D.EmissiveColorProperty); } set { base.SetValue(Material3D.EmissiveColorProperty, value); } }

        /// <summary>
        /// Gets or sets specular color. This is a dependency property.
        /// </summary>
        public static readonly DependencyProperty SpecularColorProperty = DependencyProperty.Register("SpecularColor",
            typeof(System.Windows.Media.Color), typeof(Material3D),
            new PropertyMetadata(System.Windows.Media.Colors.Gray, new PropertyChangedCallback(Material3D.SpecularColorChanged)));
        [DefaultValue(typeof(System.Windows.Media.Color), "Gray")]
        [Description("Gets or sets specular color. This is a dependency property.")]
        public System.Windows.Media.Color SpecularColor { get { return (System.Windows.Media.Color)base.GetValue(Material3D.SpecularColorProperty); } set { base.SetValue(Material3D.SpecularColorProperty, value); } }

        /// <summary>
        /// Gets or sets specular power. This is a dependency property.
        /// </summary>
        public static readonly DependencyProperty SpecularPowerProperty = DependencyProperty.Register("SpecularPower",
            typeof(float), typeof(Material3D),
            new PropertyMetadata((float)5.0f, new PropertyChangedCallback(Material3D.SpecularPowerChanged)));
        [DefaultValue(typeof(float), "5")]
        [Description("Gets or sets specular power. This is a dependency property.")]
        public float SpecularPower { get { return (float)base.GetValue(Material3D.SpecularPowerProperty); } set { base.SetValue(Material3D.SpecularPowerProperty, value); } }

        /// <summary>
        /// Rendering copy of the material. Because it is not serialized, it has to be refilled from
        /// the color and power fields after deserialization and copied by hand when cloning.
        /// </summary>
        [field: NonSerializedAttribute()]
        internal SharpDX.Direct3D9.Material D3DMaterial;
        /// <summary>
        /// Serialized copies in System.Drawing form. The changed callbacks compare against them to
        /// skip writes that change nothing, and OnDeserialized rebuilds the struct from them.
        /// </summary>
        System.Drawing.Color m_ambientColor;
        System.Drawing.Color m_diffuseColor;
        System.Drawing.Color m_emissiveColor;
        System.Drawing.Color m_specularColor;
        float m_fSpecularPower;

        public Material3D(IChartNode owner) : base(owner)
        {
            SetDefaults();
        }
        public Material3D()
        {
            SetDefaults();
        }
        /// <summary>
        /// These defaults equal the registered property defaults (LightGray, LightGray, Black, Gray
        /// and 5), so fields, struct and properties agree without any SetCurrentValue here.
        /// </summary>
        private void SetDefaults()
        {
            m_ambientColor = System.Drawing.Color.LightGray;
            D3DMaterial.Ambient = new SharpDX.Color4(m_ambientColor);

            m_diffuseColor = System.Drawing.Color.LightGray;
            D3DMaterial.Diffuse = new SharpDX.Color4(m_diffuseColor); ;

            m_emissiveColor = System.Drawing.Color.Black;
            D3DMaterial.Emissive = new SharpDX.Color4(m_emissiveColor);

            m_specularColor = System.Drawing.Color.Gray;
            D3DMaterial.Specular = new SharpDX.Color4(m_specularColor);

            m_fSpecularPower = 5.0f;
            D3DMaterial.Power = m_fSpecularPower;
        }

        ~Material3D()
        {
            Dispose();
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Keeps the field and the struct in step and calls ChildPropertyChanged. The changed
        /// callback calls NotifyChange right after this, and the three Apply methods below work the
        /// same way.
        /// </summary>
        void ApplyAmbientColor(System.Drawing.Color color)
        {
            m_ambientColor = color;
            D3DMaterial.Ambient = new SharpDX.Color4(m_ambientColor);
            ChildPropertyChanged(this, this, 0, "");
        }
        void ApplyDiffuseColor(System.Drawing.Color color)
        {
            m_diffuseColor = color;
            D3DMaterial.Diffuse = new SharpDX.Color4(m_diffuseColor);
            ChildPropertyChanged(this, this, 0, "");
        }
        void ApplyEmissiveColor(System.Drawing.Color color)
        {
            m_emissiveColor = color;
            D3DMaterial.Emissive = new SharpDX.Color4(m_emissiveColor);
            ChildPropertyChanged(this, this, 0, "");
        }
        void ApplySpecularColor(System.Drawing.Color color)
        {
            m_specularColor = color;
            D3DMaterial.Specular = new SharpDX.Color4(m_specularColor);
            ChildPropertyChanged(this, this, 0, "");
        }
        /// <summary>
        /// The chained assignment gives the struct and the field the same value. SetCurrentValue
        /// then triggers SpecularPowerChanged, which finds the field equal and returns, so no chart
        /// notification follows.
        /// </summary>
        internal void SetSpecularPowerInternal(float power)
        {
            D3DMaterial.Power = m_fSpecularPower = power;
            //need to inform WPF property system about this internal change
            this.SetCurrentValue(Material3D.SpecularPowerProperty, m_fSpecularPower);
        }
        /// <summary>
        /// The field is assigned before SetCurrentValue, so EmissiveColorChanged compares the
        /// incoming property value with the new color rather than the old one. None of the internal
        /// setters call ChildPropertyChanged or NotifyChange.
        /// </summary>
        internal void SetEmissiveColorInternal(System.Drawing.Color emissive)
        {
            m_emissiveColor = emissive;
            this.SetCurrentValue(Material3D.EmissiveColorProperty, ConversionRoutines.A(m_emissiveColor));
            D3DMaterial.Emissive = new SharpDX.Color4(emissive);
        }
        internal void SetDiffuseColorInternal(System.Drawing.Color diffuse)
        {
            m_diffuseColor = diffuse;
            this.SetCurrentValue(Material3D.DiffuseColorProperty, ConversionRoutines.A(m_diffuseColor));
            D3DMaterial.Diffuse = new SharpDX.Color4(diffuse);
        }
        internal void SetSpecularColorInternal(System.Drawing.Color specular)
        {
            m_specularColor = specular;
            this.SetCurrentValue(Material3D.SpecularColorProperty, ConversionRoutines.A(m_specularColor));
            D3DMaterial.Specular = new SharpDX.Color4(specular);
        }

        /// <summary>
        /// D3DMaterial holds only default values after deserialization. It is refilled from the
        /// five serialized fields once the sub node owners have been set again.
        /// </summary>
        [System.Runtime.Serialization.OnDeserialized()]
        protected void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
        {
            SetSubNodeOwners(this);

            D3DMaterial.Ambient = new SharpDX.Color4(m_ambientColor);
            D3DMaterial.Diffuse = new SharpDX.Color4(m_diffuseColor); ;
            D3DMaterial.Emissive = new SharpDX.Color4(m_emissiveColor);
            D3DMaterial.Specular = new SharpDX.Color4(m_specularColor);
            D3DMaterial.Power = m_fSpecularPower;
        }
        public override string ToString()
        {
            return "";
        }


        /// <summary>
        /// The WPF color is passed through ConversionRoutines.B and compared with the stored field.
        /// An equal result ends the callback without touching the struct or the chart; the other
        /// color callbacks follow the same steps.
        /// </summary>
        internal static void AmbientColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Material3D material3D = (Material3D)d;
            System.Drawing.Color newVal = ConversionRoutines.B((System.Windows.Media.Color)e.NewValue);
            if (material3D.m_ambientColor == newVal)
                return;

            material3D.ApplyAmbientColor(newVal);
            material3D.NotifyChange(0);
        }
        internal static void DiffuseColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Material3D material3D = (Material3D)d;
            System.Drawing.Color newVal = ConversionRoutines.B((System.Windows.Media.Color)e.NewValue);
            if (material3D.m_diffuseColor == newVal)
                return;

            material3D.ApplyDiffuseColor(newVal);
            material3D.NotifyChange(0);
        }
        internal static void EmissiveColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Material3D material3D = (Material3D)d;
            System.Drawing.Color newVal = ConversionRoutines.B((System.Windows.Media.Color)e.NewValue);
            if (material3D.m_emissiveColor == newVal)
                return;

            material3D.ApplyEmissiveColor(newVal);
            material3D.NotifyChange(0);
        }
        internal static void SpecularColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Material3D material3D = (Material3D)d;
            System.Drawing.Color newVal = ConversionRoutines.B((System.Windows.Media.Color)e.NewValue);
            if (material3D.m_specularColor == newVal)
                return;

            material3D.ApplySpecularColor(newVal);
            material3D.NotifyChange(0);
        }
        /// <summary>
        /// There is no Apply helper for the power, so the struct and field are set in one chained
        /// assignment, and NotifyChange is the only report of the change.
        /// </summary>
        internal static void SpecularPowerChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Material3D material3D = (Material3D)d;
            float newVal = (float)e.NewValue;
            if (material3D.m_fSpecularPower == newVal)
                return;

            material3D.D3DMaterial.Power = material3D.m_fSpecularPower = newVal;
            material3D.NotifyChange(0);
        }

        /// <summary>
        /// Keeps the chart's refresh suspend count raised under its lock while ChildPropertyChanged
        /// runs, and invalidates the chart only when the count has returned to zero. A material
        /// without a parent chart reports nothing.
        /// </summary>
        internal void NotifyChange(uint flags)
        {
            LightningChartUltimate chart = ChartNode.GetParentChart(this);
            if (chart != null)
            {
                lock (chart.RefreshLock) { chart.RefreshSuspendCount++; }
                ChildPropertyChanged(this, this, flags, "");
                lock (chart.RefreshLock) { chart.RefreshSuspendCount--; }
                if (chart.RefreshSuspendCount == 0)
                    chart.InvalidateVisual();
            }
        }
        /// <summary>
        /// Freezable cloning needs a fresh instance, and this one starts from SetDefaults.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new Material3D();
        }
        /// <summary>
        /// D3DMaterial is a plain field, not a dependency property, so it is taken from the source
        /// here; because it is a struct, the assignment copies its values.
        /// </summary>
        protected override void ClonePrivates(Freezable sourceFreezable)
        {
            base.ClonePrivates(sourceFreezable);
            this.D3DMaterial = ((Material3D)sourceFreezable).D3DMaterial;
        }
    }
}
