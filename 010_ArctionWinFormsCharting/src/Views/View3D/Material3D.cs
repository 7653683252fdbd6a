/*
 * Keeps the material colours and specular power twice: in serializable fields that the public
 * getters return, and copied into m_ReMaterial, the rendering-engine material, which is not
 * serialized. Public setters update both copies and call FireOnPropertyModified. The internal Set
 * methods update both copies without notifying. OnDeserialized copies the fields back into
 * m_ReMaterial. Three internal accessors expose that same material, two of them by reference.
 */
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.TypeConverters;
using System;
using System.ComponentModel;
using System.Drawing;

namespace Arction.WinForms.Charting.Views.View3D
{
    /// <summary>
    /// Material for 3D objects.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(GeneralTypeConverter))]
    [Description("Material for 3D objects.")]
    public class Material3D : ChartNode
    {
        /// <summary>
        /// Not serialized; OnDeserialized rebuilds its values from the colour and power fields.
        /// </summary>
        [NonSerialized]
        internal Arction.RenderingEngine.RenderingEngineBase.Material m_ReMaterial;

        /// <summary>The rendering material, under the name the chart's drawing code reads and changes it by.</summary>
        internal ref Arction.RenderingEngine.RenderingEngineBase.Material UV
        {
            // Returns a reference, so a caller's writes go straight into m_ReMaterial. Such writes
            // are not copied back into the colour fields and send no notification.
            get { return ref m_ReMaterial; }
        }

        /// <summary>The rendering material, under the name the point line series reads its colour by.</summary>
        internal ref Arction.RenderingEngine.RenderingEngineBase.Material m_d3dMaterial
        {
            get { return ref m_ReMaterial; }
        }

        /// <summary>The rendering material, under the name the 3D rectangle's drawing hands it to the engine by.</summary>
        internal Arction.RenderingEngine.RenderingEngineBase.Material uiMaterialID
        {
            get { return m_ReMaterial; }
        }

        private Color m_ambientColor;
        private Color m_diffuseColor;
        private Color m_emissiveColor;
        private Color m_specularColor;
        private float m_fSpecularPower;
        /// <summary>
        /// Ambient color.
        /// </summary>
        [Description("Ambient color.")]
        [DefaultValue(typeof(Color), "LightGray")]
        public Color AmbientColor
        {
            get
            {
                return m_ambientColor;
            }
            set
            {
                SetPropertyAmbientColor(value);
            }
        }
        /// <summary>
        /// Diffuse color.
        /// </summary>
        [Description("Material main color.")]
        [DefaultValue(typeof(Color), "LightGray")]
        public Color DiffuseColor
        {
            get
            {
                return m_diffuseColor;
            }
            set
            {
                SetPropertyDiffuseColor(value);
            }
        }
        /// <summary>
        /// Emissive color.
        /// </summary>
        [Description("Emissive color.")]
        [DefaultValue(typeof(Color), "Black")]
        public Color EmissiveColor
        {
            get
            {
                return m_emissiveColor;
            }
            set
            {
                SetPropertyEmissiveColor(value);
            }
        }
        /// <summary>
        /// Specular color.
        /// </summary>
        [Description("Specular color.")]
        [DefaultValue(typeof(Color), "Gray")]
        public Color SpecularColor
        {
            get
            {
                return m_specularColor;
            }
            set
            {
                SetPropertySpecularColor(value);
            }
        }
        /// <summary>
        /// Specular power.
        /// </summary>
        [Description("Specular power.")]
        [DefaultValue(typeof(float), "5")]
        public float SpecularPower
        {
            get
            {
                return m_fSpecularPower;
            }
            set
            {
                // The chained assignment stores the power in the field and then in the rendering
                // material.
                m_ReMaterial.Power = m_fSpecularPower = value;
                FireOnPropertyModified(this, this, 0u, "");
            }
        }

        public Material3D(IChartNode owner)
            : base(owner)
        {
            Init();
        }

        public Material3D()
        {
            Init();
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
        /// <summary>
        /// Every value is written to both the field and m_ReMaterial, so the two copies agree from
        /// construction onward.
        /// </summary>
        private void Init()
        {
            //Initialize all material colors with default values.
            m_ambientColor = Color.Black;
            m_ReMaterial.Ambient = m_ambientColor;

            m_diffuseColor = Color.LightGray;
            m_ReMaterial.Diffuse = m_diffuseColor;

            m_emissiveColor = Color.Black;
            m_ReMaterial.Emissive = m_emissiveColor;

            m_specularColor = Color.Gray;
            m_ReMaterial.Specular = m_specularColor;

            m_fSpecularPower = 5f;
            m_ReMaterial.Power = m_fSpecularPower;
        }

        /// <summary>
        /// Each public colour setter follows the same order: store the field, copy it into the
        /// rendering material, then notify the owner.
        /// </summary>
        private void SetPropertyAmbientColor(Color ambientColor)
        {
            m_ambientColor = ambientColor;
            m_ReMaterial.Ambient = m_ambientColor;
            FireOnPropertyModified(this, this, 0u, "");
        }

        private void SetPropertyDiffuseColor(Color diffuseColor)
        {
            m_diffuseColor = diffuseColor;
            m_ReMaterial.Diffuse = m_diffuseColor;
            FireOnPropertyModified(this, this, 0u, "");
        }

        private void SetPropertyEmissiveColor(Color emissiveColor)
        {
            m_emissiveColor = emissiveColor;
            m_ReMaterial.Emissive = m_emissiveColor;
            FireOnPropertyModified(this, this, 0u, "");
        }

        private void SetPropertySpecularColor(Color specularColor)
        {
            m_specularColor = specularColor;
            m_ReMaterial.Specular = m_specularColor;
            FireOnPropertyModified(this, this, 0u, "");
        }
        /// <summary>
        /// This and the internal setters below change both copies but never call
        /// FireOnPropertyModified, so the owner is not told of the change.
        /// </summary>
        internal void SetSpecularPower(float specularPower)
        {
            m_ReMaterial.Power = m_fSpecularPower = specularPower;
        }
        internal void SetEmissiveColor(Color emmissiveColor)
        {
            m_emissiveColor = emmissiveColor;
            m_ReMaterial.Emissive = emmissiveColor;
        }
        internal void SetDiffuseColor(Color diffuseColor)
        {
            m_diffuseColor = diffuseColor;
            m_ReMaterial.Diffuse = diffuseColor;
        }
        internal void SetSpecularColor(Color specularColor)
        {
            m_specularColor = specularColor;
            m_ReMaterial.Specular = specularColor;
        }

        /// <summary>
        /// Runs after deserialization, when the NonSerialized rendering material holds none of the
        /// saved values. It refills that material from the fields.
        /// </summary>
        [System.Runtime.Serialization.OnDeserialized]
        protected void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
        {
            //Update runtime properties that are not serialized.
            m_ReMaterial.Ambient = m_ambientColor;
            m_ReMaterial.Diffuse = m_diffuseColor;
            m_ReMaterial.Emissive = m_emissiveColor;
            m_ReMaterial.Specular = m_specularColor;
            m_ReMaterial.Power = m_fSpecularPower;
        }

        /// <summary>
        /// Returns an empty string instead of the type name.
        /// </summary>
        public override string ToString()
        {
            return "";
        }
    }
}
