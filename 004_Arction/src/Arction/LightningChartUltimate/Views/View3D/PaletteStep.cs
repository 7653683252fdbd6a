/*
 * Represents one step of a surface palette: a color paired with a maximum value, defaulting to
 * LightGray and 0. Setting either property forwards a change notification to the owning
 * SurfacePalette through ChildPropertyChanged. The color-and-value constructor also calls the
 * owner's UpdateSortedScaledPalette immediately, so it needs a non-null owner. The owner-only and
 * parameterless constructors do not call the owner. The owner link is not serialized and can be
 * restored only through SetSubNodeOwners.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.ComponentModel.Design.Serialization;
using Arction.LightningChartUltimate.TypeConverters;


namespace Arction.LightningChartUltimate.Views.View3D
{
    /// <summary>
    /// Palette step.
    /// </summary>
    [Serializable]
    [Description("Palette step."), TypeConverter(typeof(Arction.LightningChartUltimate.TypeConverters.GeneralTypeConverter))]
    public class PaletteStep : Arction.LightningChartUltimate.IChartNode
    {
        /// <summary>
        /// Not serialized, so it is null after deserialization until a palette is supplied through
        /// SetSubNodeOwners.
        /// </summary>
        [NonSerialized]
        internal SurfacePalette m_owner;

        internal double m_dMaxValue;

        internal System.Drawing.Color m_color = System.Drawing.Color.LightGray;

        /// <summary>
        /// Constructor.
        /// </summary>
        [Description("Constructor.")]
        public PaletteStep(SurfacePalette owner)
        {
            m_owner = owner;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        [Description("Constructor.")]
        public PaletteStep(SurfacePalette owner, System.Drawing.Color color, double value)
        {
            m_owner = owner;
            m_color = color;
            m_dMaxValue = value;
            m_owner.UpdateSortedScaledPalette();
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        internal PaletteStep()
        {
          
        }

        /// <summary>
        /// Destructor.
        /// </summary>
        ~PaletteStep()
        {
            this.Dispose();
        }

        /// <summary>
        /// Disposes the object.
        /// </summary>
        [Description("Disposes the object.")]
        public void Dispose()
        {
            
        }

       

        /// <summary>
        /// Step color.
        /// </summary>
        [Description("Step color.")]
        public System.Drawing.Color Color
        {
            get
            {
                return this.m_color;
            }
            set
            {
                this.m_color = value;
                ChildPropertyChanged(this, this, 0, ""); 
            }
        }

        /// <summary>
        /// Step maximum value.
        /// </summary>
        [Description("Step maximum value.")]
        public double MaxValue
        {
            get
            {
                return this.m_dMaxValue;
            }
            set
            {
                // Only a notification is sent here; unlike the color-and-value constructor, this
                // setter does not call UpdateSortedScaledPalette directly.
                this.m_dMaxValue = value;
                ChildPropertyChanged(this, this, 0, "");
            }
        }

        /// <summary>
        /// Child property has changed.
        /// </summary> 
        [Description("Child property has changed.")]
        public void ChildPropertyChanged(Object relayer, Object source, UInt32 flags, String param)
        {
            // Passes this step as relayer and keeps the original source; without an owner the
            // change is silently dropped.
            if (m_owner != null)
                m_owner.ChildPropertyChanged(this, source, flags, param);
        }

        /// <summary>
        /// Set subnode owners.
        /// </summary>
        [Description("Set subnode owners.")]
        public bool SetSubNodeOwners(IChartNode ownerNode)
        {
            bool result = false;
            if (!object.ReferenceEquals(ownerNode, this))
            {
                if (m_owner == null)
                {
                    // This is a direct cast, so a non-null node that is not a SurfacePalette
                    // throws InvalidCastException here, while null simply leaves the owner null.
                    m_owner = (SurfacePalette)ownerNode;
                    result = true;
                }


            }
            // True only when this call filled in the owner; a step has no child nodes to relink.
            return result;
        }

        /// <summary>
        /// Executed after deserilization.
        /// </summary>
        [OnDeserialized]
        protected void OnDeserialized(StreamingContext context)
        {
            // Passing this step itself never sets the owner because of the ReferenceEquals guard,
            // so the owner stays null until SetSubNodeOwners is called with another node.
            SetSubNodeOwners(this);
        }

    }

}
