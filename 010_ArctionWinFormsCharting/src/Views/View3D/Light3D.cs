/*
 * Holds the settings of one 3D light: on/off, type, ambient, diffuse and specular colours, target
 * and location points, whether the location comes from the camera, and three attenuation factors
 * clamped to the range 0 to 1. Each public setter stores its value and then calls
 * FireOnPropertyModified. Target and location are PointFloatXYZ child nodes owned by the light.
 * Init creates them at (0,0,0) and (-30,50,-100). Their setters dispose the replaced point and
 * attach the new one, and a null value restores the default. AttachTo passes a new parent down to
 * both points.
 */
using System;
using System.ComponentModel;
using System.Drawing;

using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.TypeConverters;
using Arction.RenderingDefinitions;
using GeomDef = Arction.WinForms.Charting;

namespace Arction.WinForms.Charting.Views.View3D
{
    /// <summary>
    /// Light in 3D.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(GeneralTypeConverter))]
    [Description("Light in 3D.")]
    public class Light3D : ChartNode
    {
        //Flag to tell whether this object has been created by Chart Constructor
        //If it has been created by the constructor, then it doesn't require user to add it to the chart object collection
        internal bool m_bIsCreatedByContructor = false;

        /// <summary>
        /// Set only by the public constructor that takes an owner. The parameterless constructor
        /// leaves both creation flags false.
        /// </summary>
        internal bool m_bIsCreatedByUserCode = false;

        /// <summary>
        /// Is the light on.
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
                FireOnPropertyModified(this, this, 0u, "");
            }
        }
        internal bool m_bEnabled = true;

        /// <summary>
        /// Light type.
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
                FireOnPropertyModified(this, this, 0u, "");
            }
        }
        internal LightType m_type = LightType.PointOfLight;

        /// <summary>
        /// Ambient color.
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
                FireOnPropertyModified(this, this, 0u, "");
            }
        }
        internal Color m_ambientColor = Color.Black;

        /// <summary>
        /// Diffuse color.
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
                FireOnPropertyModified(this, this, 0u, "");
            }
        }
        /// <summary>
        /// The White initializer does not last, because Init, which every constructor runs, sets
        /// diffuse to LightGray and specular to Gray to match their DefaultValue attributes.
        /// </summary>
        internal Color m_diffuseColor = Color.White;

        /// <summary>
        /// Specular color.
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
                FireOnPropertyModified(this, this, 0u, "");
            }
        }
        internal Color m_specularColor = Color.White;

        /// <summary>
        /// Target coordinates.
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
                // SetPropertyTarget throws ArgumentException if any coordinate is NaN. In that
                // case the notification below is not reached.
                SetPropertyTarget(value);
                FireOnPropertyModified(this, this, 0u, "");
            }
        }

        internal PointFloatXYZ m_target;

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
                // Assigning null gives the default location (-30,50,-100) rather than storing
                // null.
                SetPropertyLocation(value);
                FireOnPropertyModified(this, this, 0u, "");
            }
        }

        internal PointFloatXYZ m_location;

        /// <summary>
        /// The spotlight cone angle and distribution have only internal fields with these starting
        /// values. Nothing in this class changes them.
        /// </summary>
        internal double m_dSpotlightConeAngle = 45;

        internal double m_dSpotlightDistribution = 50;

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
                FireOnPropertyModified(this, this, 0u, "");                
            }
        }
        internal bool m_bLocationFromCamera = true;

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
                // The value is clamped into the range 0 to 1. For example, 1.7 is stored as 1 and
                // -0.2 is stored as 0. NaN fails both comparisons and is stored unchanged.
                if (value < 0)
                {
                    value = 0;
                }
                if (value > 1)
                {
                    value = 1;
                }
                m_dAttn0 = value;
                FireOnPropertyModified(this, this, 0u, "");
            }
        }
        internal double m_dAttn0 = 0.5;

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
                // Uses the same clamping as AttenuationConstant, so 3 becomes 1.
                if (value < 0)
                {
                    value = 0;
                }
                if (value > 1)
                {
                    value = 1;
                }
                m_dAttn1 = value;
                FireOnPropertyModified(this, this, 0u, "");
            }
        }
        internal double m_dAttn1 = 0.1;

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
                // Uses the same clamping as the other two attenuation factors.
                if (value < 0)
                {
                    value = 0;
                }
                if (value > 1)
                {
                    value = 1;
                }
                m_dAttn2 = value;
                FireOnPropertyModified(this, this, 0u, "");
            }
        }
        internal double m_dAttn2 = 0.05;

        /// <summary>
        /// Marks the light as created by user code and then builds the default points and colours.
        /// </summary>
        public Light3D(IChartNode owner)
            : base(owner)
        {
            m_bIsCreatedByUserCode = true;
            Init();
        }
        public Light3D()
        {
            Init();
        }

        /// <summary>
        /// Used inside the chart to mark lights that the chart builds itself. The flag comes from
        /// the argument rather than being forced to true.
        /// </summary>
        internal Light3D(IChartNode owner, bool bCreatedByConstructor)
            : base(owner)
        {
            m_bIsCreatedByContructor = bCreatedByConstructor;
            Init();
        }

        /// <summary>
        /// The points are disposed only when disposing is true. The references are cleared in both
        /// cases before the base class disposes.
        /// </summary>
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
            m_target = null;
            m_location = null;
            base.Dispose(disposing);
        }


        /// <summary>
        /// Creates both points before setting the colour defaults. Each helper disposes a point
        /// that already exists, though at construction time both fields are still null.
        /// </summary>
        private void Init()
        {
            SetPropertyTarget();
            SetPropertyLocation();

            //Defaults
            m_diffuseColor = Color.LightGray;
            m_specularColor = Color.Gray;
        }

        private void SetPropertyTarget()
        {
            //Create new object            
            if (m_target != null)
            {
                m_target.Dispose();
            }
            // The point is created with this light as its owner, so it belongs to the light from
            // the start.
            m_target = new GeomDef.PointFloatXYZ(this, 0, 0, 0);
        }

        private void SetPropertyLocation()
        {
            //Create new object            
            if (m_location != null)
            {
                m_location.Dispose();
            }
            m_location = new GeomDef.PointFloatXYZ(this, -30, 50, -100);
        }

        /// <summary>
        /// Disposes the old point unless the same instance is assigned again, stores the new one,
        /// and rejects NaN in X, Y or Z. It then attaches the point to this light, or rebuilds the
        /// default (0,0,0) when null is given.
        /// </summary>
        private void SetPropertyTarget(PointFloatXYZ target)
        {
            //Detach old
            if (m_target != null && m_target != target)
            {
                m_target.Dispose();
            }

            //Attach new
            m_target = target;

            //Exception
            if (target != null && (float.IsNaN(target.X) || float.IsNaN(target.Y) || float.IsNaN(target.Z)))
            {
                throw new System.ArgumentException("X, Y and Z cannot be NaN");
            }

            if (m_target != null)
            {
                m_target.AttachTo(this);
            }
            else
            {
                SetPropertyTarget();
            }
        }

        /// <summary>
        /// Follows the same dispose, store and attach steps as the target. A null value becomes a
        /// new point at (-30,50,-100).
        /// </summary>
        private void SetPropertyLocation(PointFloatXYZ location)
        {
            //Detach old
            if (m_location != null && m_location != location)
            {
                m_location.Dispose();
            }

            //Attach new
            m_location = location;
            if (m_location != null)
            {
                m_location.AttachTo(this);
            }
            else
            {
                SetPropertyLocation();
            }
        }

        /// <summary>
        /// Attaches the light itself and then both points. The results are combined with OR, so
        /// true means that at least one of the three changed its parent; null points are skipped.
        /// </summary>
        internal override bool AttachTo(IChartNode parent)
        {
            bool changed = base.AttachTo(parent);
            if (m_target != null)
            {
                changed |= m_target.AttachTo(this);
            }
            if (m_location != null)
            {
                changed |= m_location.AttachTo(this);
            }
            return changed;
        }

        [System.Runtime.Serialization.OnDeserialized]
        protected void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
        {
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
