using System;
using System.Windows.Markup;
using System.Windows.Forms;


using Arction.RenderingDefinitions;
using System.ComponentModel;
using System.Drawing;





namespace Arction.Wpf.Charting.Views.View3D
{
    #region Light3D

    /// <summary>
    /// Light in 3D.
    /// </summary>
    [Serializable]
    [Description("Light in 3D.")]
    [TypeConverter(typeof(Arction.Wpf.Charting.TypeConverters.GeneralTypeConverter))]
    public class Light3D : ChartNode
    {
        #region Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="owner">Chart object that this should belong to.</param>
        public Light3D(IChartNode owner)
            : base(owner)
        {
            // Only the public owner constructor marks the light as created by user code. The
            // internal constructor sets the other flag instead.
            this.m_bIsCreatedByUserCode = true;

            this.Init();
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public Light3D()
        {
            this.Init();
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="owner">Chart object that this should belong to.</param>
        /// <param name="isCreatedByConstructor">Is the light created by constructor.</param>
        internal Light3D(IChartNode owner, bool isCreatedByConstructor)
            : base(owner)
        {
            this.m_bIsCreatedByContructor = isCreatedByConstructor;

            this.Init();
        }

        #endregion



        #region Init, Dispose and ChartConstructed

        /// <summary>
        /// Init.
        /// </summary>
        private void Init()
        {

            // Target and location are created before the colours are set, so both points exist as
            // soon as any constructor returns.
            this.TargetInit();


            this.LocationInit();


            // These overwrite the field initializers, so a new light has a LightGray diffuse
            // colour and a Gray specular colour, matching the DefaultValue attributes rather than
            // White.
            this.m_diffuseColor = System.Drawing.Color.LightGray;
            this.m_specularColor = System.Drawing.Color.Gray;


        }




        /// <summary>
        /// Init light target properties.
        /// </summary>
        private void TargetInit()
        {
            // A point that already exists is disposed before it is replaced, so calling this again
            // does not keep the old point.
            if (m_target != null)
            {
                m_target.Dispose();
            }
            // The default target is the origin.
            m_target = new PointFloatXYZ(this, 0, 0, 0);
        }

        /// <summary>
        /// Init for location.
        /// </summary>
        private void LocationInit()
        {
            if (m_location != null)
            {
                m_location.Dispose();
            }
            // The default location is (-30, 50, -100). LocationFromCamera defaults to true,
            // though, so this point applies only after that flag is turned off.
            m_location = new PointFloatXYZ(this, -30, 50, -100);
        }


        /// <summary>
        /// Destructor.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (m_target != null)
                {
                    m_target.Dispose();
                }

                if (m_location != null)
                {
                    m_location.Dispose();
                }


            }

            this.m_target = null;
            this.m_location = null;

            base.Dispose(disposing);
        }

        #endregion

        #region Fields

        /// <summary>
        /// These flags are set only by constructors, and nothing shown here reads them.
        /// </summary>
        internal bool m_bIsCreatedByContructor;
        internal bool m_bIsCreatedByUserCode;

        #endregion

        #region Internal

        /// <summary>
        /// Set target.
        /// </summary>
        private void TargetBaseSet(PointFloatXYZ target)
        {
            // Check.
            if (m_target != null && m_target != target)
            {
                // Assigning the same instance again does not dispose it. Any other replaced target
                // is disposed and must not be used after this call.
                m_target.Dispose();
            }
            // Set.
            m_target = target;
            // Check for NaN coordinates (that's not allowed).
            if (target != null && (float.IsNaN(target.X) || float.IsNaN(target.Y) || float.IsNaN(target.Z)))
            {
                // The NaN check runs after m_target is assigned, so the exception leaves the
                // invalid point stored and the old one already disposed.
                throw new ArgumentException(global::A.DM.C(68109));
            }
            // Init event connection.
            if (m_target != null)
            {
                m_target.TDC(this);
            }
            else // Default target.
            {
                // A null target is replaced by a new point at the origin, so Target never stays
                // null.
                this.TargetInit();
            }


        }

        /// <summary>
        /// Sets location.
        /// </summary>
        /// <param name="location"></param>
        private void LocationBaseSet(PointFloatXYZ location)
        {
            // Check.
            if (m_location != null && m_location != location)
            {
                // As with the target, only a different instance is disposed when it is replaced.
                m_location.Dispose();
            }
            // Set.
            m_location = location;

            // Init event connection.
            if (m_location != null)
            {
                m_location.TDC(this);
            }
            else // Default target
            {
                // A null location falls back to the default point, so Location never stays null.
                this.LocationInit();
            }

        }

        #endregion


        #region Serialization and OnDeserialized

        internal override bool TDC(global::A.A node)
        {
            bool result = base.TDC(node);


          

            // Event connection
            if (m_target != null)
            {
                // Results are OR-ed together, so the method reports true if the base or either
                // point returned true.
                result |= m_target.TDC(this);
            }

            // Event connection
            if (m_location != null)
            {
                result |= m_location.TDC(this);
            }


            return result;
        }

        /// <summary>
        /// Initiates serialization after the object is created.
        /// </summary>
        /// <param name="context"></param>
        [System.Runtime.Serialization.OnDeserialized()]
        protected void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
        {
            
            // Deserialization does not run the constructors, so TDC is called here on the restored
            // target and location.
            this.TDC(this);


        }

        #endregion



        /// <summary>
        /// Generates a string with details about this object.
        /// </summary>
        /// <returns>String with details.</returns>
        public override string ToString()
        {
            // String.
            return "";
        }

        #region Properties

        #region Light parameters.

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
                // Every change to the light raises change code 0.
                SldChtBase_ValueChanged(this, this, 0, "");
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
                SldChtBase_ValueChanged(this, this, 0, "");

            }
        }

        /// <summary>
        /// Ambient color of the light.
        /// </summary>
        [DefaultValue(typeof(System.Windows.Media.Color), "Black")]
        [Description("Ambient color of the light.")]
        public System.Windows.Media.Color AmbientColor
        {
            get
            {
                return m_ambientColor.FromGdiColorToWpfMediaColor();
            }
            set
            {
                this.m_ambientColor = value.FromWpfMediaColorToGdiColor();
                SldChtBase_ValueChanged(this, this, 0, "");

            }
        }

        /// <summary>
        /// Diffuse color of the light.
        /// </summary>
        [DefaultValue(typeof(System.Windows.Media.Color), "LightGray")]
        [Description("Diffuse color of the light.")]
        public System.Windows.Media.Color DiffuseColor
        {
            get
            {
                return m_diffuseColor.FromGdiColorToWpfMediaColor();
            }
            set
            {
                m_diffuseColor = value.FromWpfMediaColorToGdiColor();
                SldChtBase_ValueChanged(this, this, 0, "");

            }
        }

        /// <summary>
        /// Specular color of the light.
        /// </summary>
        [DefaultValue(typeof(System.Windows.Media.Color), "Gray")]
        [Description("Specular color of the light.")]
        public System.Windows.Media.Color SpecularColor
        {
            get
            {
                return m_specularColor.FromGdiColorToWpfMediaColor();
            }
            set
            {
                m_specularColor = value.FromWpfMediaColorToGdiColor();
                SldChtBase_ValueChanged(this, this, 0, "");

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
                this.TargetBaseSet(value);
                SldChtBase_ValueChanged(this, this, 0, "");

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
                this.LocationBaseSet(value);
                SldChtBase_ValueChanged(this, this, 0, "");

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
                SldChtBase_ValueChanged(this, this, 0, "");

            }
        }



        /// <summary>
        /// Lighting attenuation, constant.
        /// </summary>
        [DefaultValue(typeof(double), "0.5")]
        [Description("Lighting attenuation, constant.")]
        public double AttenuationConstant
        {
            get
            {
                return m_dAttn0;
            }
            set
            {
                // All three attenuation factors are clamped to [0, 1] instead of being rejected.
                // For example, 1.5 becomes 1 and -0.2 becomes 0.
                if (value < 0)
                {
                    // NaN fails both comparisons and is stored as it is.
                    value = 0;
                }
                else if (value > 1)
                {
                    value = 1;
                }
                m_dAttn0 = value;
                SldChtBase_ValueChanged(this, this, 0, "");

            }
        }

        /// <summary>
        /// Lighting attenuation, linear factor.
        /// </summary>
        [DefaultValue(typeof(double), "0.1")]
        [Description("Lighting attenuation, linear factor.")]
        public double AttenuationLinear
        {
            get
            {
                return m_dAttn1;
            }
            set
            {
                if (value < 0)
                {
                    value = 0;
                }
                else if (value > 1)
                {
                    value = 1;
                }
                m_dAttn1 = value;
                SldChtBase_ValueChanged(this, this, 0, "");

            }
        }

        /// <summary>
        /// Lighting attenuation, quadratic factor.
        /// </summary>
        [DefaultValue(typeof(double), "0.05")]
        [Description("Lighting attenuation, quadratic factor.")]
        public double AttenuationQuadratic
        {
            get
            {
                return m_dAttn2;
            }
            set
            {
                if (value < 0)
                {
                    value = 0;
                }
                else if (value > 1)
                {
                    value = 1;
                }
                m_dAttn2 = value;
                SldChtBase_ValueChanged(this, this, 0, "");

            }
        }







        #endregion



        #region Internal

        internal bool m_bEnabled = true;

        internal LightType m_type = LightType.PointOfLight;

        internal PointFloatXYZ m_target;

        internal PointFloatXYZ m_location;

        internal System.Drawing.Color m_ambientColor = System.Drawing.Color.Black;

        /// <summary>
        /// Init overwrites these initializers with LightGray for diffuse and Gray for specular on
        /// every constructor path.
        /// </summary>
        internal System.Drawing.Color m_diffuseColor = System.Drawing.Color.White;

        internal System.Drawing.Color m_specularColor = System.Drawing.Color.White;

        // Spotlight cone angle, degrees.
        internal double m_dSpotlightConeAngle = 45;

        // Spotlight distribution. 
        // Specifies intensity distribution of the light.
        // Higher values concentrate the light to a smaller area. Simulatest a focused light source.
        // When set 0 the intensity is constant over the whole area. Simulatest a non-focused light source.
        internal double m_dSpotlightDistribution = 50;

        // true = location from camera.
        internal bool m_bLocationFromCamera = true;

        // Lighting attenuation constant.
        internal double m_dAttn0 = 0.5;

        // Lighting attenuation linear factor.
        internal double m_dAttn1 = 0.1;

        // Lighting attenuation quadratic factor.
        internal double m_dAttn2 = 0.05;

        // The ambient, diffuse and specular colours as the rendering engine takes them.
        internal Arction.RenderingDefinitions.ColorRD cjkvb
        {
            get { return Arction.RenderingDefinitions.ColorRD.FromArgb(m_ambientColor.ToArgb()); }
        }

        internal Arction.RenderingDefinitions.ColorRD cjkvc
        {
            get { return Arction.RenderingDefinitions.ColorRD.FromArgb(m_diffuseColor.ToArgb()); }
        }

        internal Arction.RenderingDefinitions.ColorRD cjkvd
        {
            get { return Arction.RenderingDefinitions.ColorRD.FromArgb(m_specularColor.ToArgb()); }
        }

        // Called by the frame before it counts the lights: the light is linked to the view it lights (as 012's frame
        // does for a light without owner), so its changes reach the view.
        internal void PrepareSeries3DContent(Arction.Wpf.Charting.Views.View3D.View3D view)
        {
            if (view != null && owner != view)
            {
                SetSubNodeOwners(view);
            }
        }






        #endregion



        #endregion
    }

    #endregion


    #region Material3D

    /// <summary>
    /// Material for 3D objects.
    /// </summary>
    [Serializable]
    [Description("Material for 3D objects.")]
    [TypeConverter(typeof(Arction.Wpf.Charting.TypeConverters.GeneralTypeConverter))]
    public class Material3D : ChartNode
    {
        #region Fields
        // Material properties passed to the render engine.
        [NonSerialized]
        internal Arction.RenderingEngine.RenderingEngineBase.Material m_rd_2D_MaterialProperties;

        /// <summary>The engine material under the names the walls, polygons and data cursor read it with.</summary>
        internal Arction.RenderingEngine.RenderingEngineBase.Material m_materialAppearance
        {
            get { return m_rd_2D_MaterialProperties; }
        }

        internal Arction.RenderingEngine.RenderingEngineBase.Material m_d3dMaterial
        {
            get { return m_rd_2D_MaterialProperties; }
        }

        internal Arction.RenderingEngine.RenderingEngineBase.Material m_materialDesc
        {
            get { return m_rd_2D_MaterialProperties; }
        }

        /// <summary>
        /// The engine material under the names the chart's 3D drawing reads and themes write it with (a reference to
        /// the one material, so a theme's colour lands in what is drawn).
        /// </summary>
        internal ref Arction.RenderingEngine.RenderingEngineBase.Material m_renderMaterial
        {
            get { return ref m_rd_2D_MaterialProperties; }
        }

        internal ref Arction.RenderingEngine.RenderingEngineBase.Material cjkti
        {
            get { return ref m_rd_2D_MaterialProperties; }
        }

        internal ref Arction.RenderingEngine.RenderingEngineBase.Material ZVB
        {
            get { return ref m_rd_2D_MaterialProperties; }
        }

        internal ref Arction.RenderingEngine.RenderingEngineBase.Material EngineMaterial
        {
            get { return ref m_rd_2D_MaterialProperties; }
        }

        internal ref Arction.RenderingEngine.RenderingEngineBase.Material m_materialDef
        {
            get { return ref m_rd_2D_MaterialProperties; }
        }

        internal ref Arction.RenderingEngine.RenderingEngineBase.Material m_material
        {
            get { return ref m_rd_2D_MaterialProperties; }
        }

        internal ref Arction.RenderingEngine.RenderingEngineBase.Material DrawData
        {
            get { return ref m_rd_2D_MaterialProperties; }
        }

        /// <summary>The colours and specular power as a theme sets them (kept with the material's own).</summary>
        [NonSerialized] internal System.Windows.Media.Color m_ambientColorUI = System.Windows.Media.Colors.Black;
        [NonSerialized] internal System.Windows.Media.Color m_diffuseColorUI = System.Windows.Media.Colors.LightGray;
        [NonSerialized] internal System.Windows.Media.Color m_emissiveColorUI = System.Windows.Media.Colors.Black;
        [NonSerialized] internal System.Windows.Media.Color m_specularColorUI = System.Windows.Media.Colors.Gray;
        [NonSerialized] internal double m_dSpecularPowerUI = 5.0;

        /// <summary>Sets the diffuse colour (field and engine material) without a change notice.</summary>
        internal void SetDiffuse(System.Drawing.Color color)
        {
            SetDiffuseColorDirect(color);
        }

        #endregion

        #region Constructors


        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="owner">Chart object that this should belong to.</param>
        public Material3D(IChartNode owner)
            : base(owner)
        {
            this.Init();

        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public Material3D()
        {
            this.Init();

        }

        #endregion



        #region Init and Dispose

        /// <summary>
        /// Destructor.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        /// <summary>
        /// Init.
        /// </summary>
        private void Init()
        {
            // Each value is written to the field and then copied into the engine material, so the
            // two start out in sync. The ambient default is Black, while the attribute on
            // AmbientColor says LightGray.
            this.m_ambientColor = System.Drawing.Color.Black;
            // Init material setting.
            this.m_rd_2D_MaterialProperties.Ambient = m_ambientColor;



            this.m_diffuseColor = System.Drawing.Color.LightGray;
            // Init material setting.
            this.m_rd_2D_MaterialProperties.Diffuse = m_diffuseColor;




            this.m_emissiveColor = System.Drawing.Color.Black;
            // Init material setting.
            this.m_rd_2D_MaterialProperties.Emissive = m_emissiveColor;



            this.m_specularColor = System.Drawing.Color.Gray;
            // Init material setting.
            this.m_rd_2D_MaterialProperties.Specular = m_specularColor;


            // The default specular power is 5, matching the DefaultValue attribute on
            // SpecularPower.
            this.m_fSpecularPower = 5.0f;
            // Init material setting.
            this.m_rd_2D_MaterialProperties.Power = m_fSpecularPower;













        }

        #endregion

        #region Internal

        /// <summary>
        /// Set ambient color.
        /// </summary>
        private void AmbientColorBaseSet(System.Drawing.Color ambientColor)
        {
            // Each BaseSet updates the field and then the engine copy, and finally raises code 0,
            // so listeners only see values that are already applied.
            m_ambientColor = ambientColor;
            m_ambientColorUI = System.Windows.Media.Color.FromArgb(ambientColor.A, ambientColor.R, ambientColor.G, ambientColor.B);

            // Init material setting.
            this.m_rd_2D_MaterialProperties.Ambient = m_ambientColor;

            this.SldChtBase_ValueChanged(this, this, 0, "");


        }

        /// <summary>
        /// Set object color.
        /// </summary>
        private void DiffuseColorBaseSet(System.Drawing.Color diffuseColor)
        {
            m_diffuseColor = diffuseColor;
            m_diffuseColorUI = System.Windows.Media.Color.FromArgb(diffuseColor.A, diffuseColor.R, diffuseColor.G, diffuseColor.B);

            // Init material setting.
            this.m_rd_2D_MaterialProperties.Diffuse = m_diffuseColor;

            this.SldChtBase_ValueChanged(this, this, 0, "");

        }

        /// <summary>
        /// Set emissive color.
        /// </summary>
        private void EmissiveColorBaseSet(System.Drawing.Color emissiveColor)
        {
            m_emissiveColor = emissiveColor;
            m_emissiveColorUI = System.Windows.Media.Color.FromArgb(emissiveColor.A, emissiveColor.R, emissiveColor.G, emissiveColor.B);

            // Init material setting.
            this.m_rd_2D_MaterialProperties.Emissive = m_emissiveColor;

            this.SldChtBase_ValueChanged(this, this, 0, "");

        }

        /// <summary>
        /// Set specular color.
        /// </summary>
        private void SpecularColorBaseSet(System.Drawing.Color specularColor)
        {
            m_specularColor = specularColor;
            m_specularColorUI = System.Windows.Media.Color.FromArgb(specularColor.A, specularColor.R, specularColor.G, specularColor.B);

            // Init material setting.
            this.m_rd_2D_MaterialProperties.Specular = m_specularColor;

            this.SldChtBase_ValueChanged(this, this, 0, "");

        }

        // Material properties



        internal void SetSpecularPowerDirect(float specularPower)
        {
            // The Direct setters keep the field and the engine material in sync but raise no
            // change event. Use them when a change notification is not wanted.
            this.m_rd_2D_MaterialProperties.Power = m_fSpecularPower = specularPower;
            m_dSpecularPowerUI = specularPower;



        }

        internal void SetEmissiveColorDirect(System.Drawing.Color emissiveColor)
        {
            m_emissiveColor = emissiveColor;
            m_emissiveColorUI = System.Windows.Media.Color.FromArgb(emissiveColor.A, emissiveColor.R, emissiveColor.G, emissiveColor.B);
            this.m_rd_2D_MaterialProperties.Emissive = emissiveColor;


        }

        internal void SetDiffuseColorDirect(System.Drawing.Color diffuseColor)
        {
            m_diffuseColor = diffuseColor;
            m_diffuseColorUI = System.Windows.Media.Color.FromArgb(diffuseColor.A, diffuseColor.R, diffuseColor.G, diffuseColor.B);
            this.m_rd_2D_MaterialProperties.Diffuse = diffuseColor;


        }

        internal void SetSpecularColorDirect(System.Drawing.Color specularColor)
        {
            m_specularColor = specularColor;
            m_specularColorUI = System.Windows.Media.Color.FromArgb(specularColor.A, specularColor.R, specularColor.G, specularColor.B);

            this.m_rd_2D_MaterialProperties.Specular = specularColor;


        }



        #endregion

        #region Fields

        private System.Drawing.Color m_ambientColor;
        private System.Drawing.Color m_diffuseColor;
        private System.Drawing.Color m_emissiveColor;
        private System.Drawing.Color m_specularColor;

        private float m_fSpecularPower;

        #endregion


        #region Serialization and OnDeserialized

        /// <summary>
        /// Initiates serialization after the object is created.
        /// </summary>
        /// <param name="context"></param>
        [System.Runtime.Serialization.OnDeserialized()]
        protected void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
        {           
            // After TDC runs, each engine material value is copied back from its serialized field.
            // Without this the material would keep the default values of its type.
            this.TDC(this);

            this.m_rd_2D_MaterialProperties.Ambient = this.m_ambientColor;
            this.m_rd_2D_MaterialProperties.Diffuse = this.m_diffuseColor;
            this.m_rd_2D_MaterialProperties.Emissive = this.m_emissiveColor;
            this.m_rd_2D_MaterialProperties.Specular = this.m_specularColor;
            this.m_rd_2D_MaterialProperties.Power = this.m_fSpecularPower;
        }

        #endregion

        /// <summary>
        /// Generates a string with details about this object.
        /// </summary>
        /// <returns>String with details.</returns>
        public override string ToString()
        {
            // String.
            return "";
        }

        #region Color properties

        /// <summary>
        /// Ambient color.
        /// </summary>
        [Description("Ambient color.")]
        [DefaultValue(typeof(System.Windows.Media.Color), "LightGray")]
        public System.Windows.Media.Color AmbientColor
        {
            get
            {
                return m_ambientColor.FromGdiColorToWpfMediaColor();
            }
            set
            {
                // Every colour setter goes through a BaseSet method, so the engine material and
                // the change event never get out of step with the field.
                this.AmbientColorBaseSet(value.FromWpfMediaColorToGdiColor());
            }
        }

        /// <summary>
        /// Object color.
        /// </summary>
        [Description("Material main color.")]


        [DefaultValue(typeof(System.Windows.Media.Color), "LightGray")]
     
        public System.Windows.Media.Color DiffuseColor
        {
            get
            {
                return m_diffuseColor.FromGdiColorToWpfMediaColor();
            }
            set
            {
                this.DiffuseColorBaseSet(value.FromWpfMediaColorToGdiColor());
            }
        }

        /// <summary>
        /// Emissive color.
        /// </summary>
        [Description("Emissive color.")]
        [DefaultValue(typeof(System.Windows.Media.Color), "Black")]
        public System.Windows.Media.Color EmissiveColor
        {
            get
            {
                return m_emissiveColor.FromGdiColorToWpfMediaColor();
            }
            set
            {
                this.EmissiveColorBaseSet(value.FromWpfMediaColorToGdiColor());
            }
        }

        /// <summary>
        /// Specular color.
        /// </summary>
        [Description("Specular color.")]
        [DefaultValue(typeof(System.Windows.Media.Color), "Gray")]
        public System.Windows.Media.Color SpecularColor
        {
            get
            {
                return m_specularColor.FromGdiColorToWpfMediaColor();
            }
            set
            {
                this.SpecularColorBaseSet(value.FromWpfMediaColorToGdiColor());
            }
        }

        /// <summary>
        /// Specular power.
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
                // The power is not limited; any float, including negative or NaN, is stored and
                // passed to the engine.
                this.m_rd_2D_MaterialProperties.Power = m_fSpecularPower = value;
                SldChtBase_ValueChanged(this, this, 0, "");
            }
        }
        #endregion
    }
    #endregion
}
