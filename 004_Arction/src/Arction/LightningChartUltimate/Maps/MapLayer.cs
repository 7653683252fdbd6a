using System;

using System.ComponentModel;


namespace Arction.LightningChartUltimate.Maps
{
    /// <summary>
    /// Represents layer that is part of <see cref="Map"/>.
    /// </summary>    
    [Serializable()]
    [TypeConverter(typeof(TypeConverters.GeneralTypeConverter))]
    [Description("Layer.")]
    public class MapLayer : ChartNode
    {
        #region Public Enums ***********************************************
        /// <summary>
        /// Describes type of <see cref="MapLayer"/>
        /// </summary>
        [Description("Layer type.")]
        public enum LayerType
        {
            /// <summary>
            /// City.
            /// </summary>
            [Description("City.")]
            City = 0,
            /// <summary>
            /// Land.
            /// </summary>
            [Description("Land.")]
            Land = 1,
            /// <summary>
            /// Lake.
            /// </summary>
            [Description("Lake.")]
            Lake = 2,
            /// <summary>
            /// Road.
            /// </summary>
            [Description("Road.")]
            Road = 3,
            /// <summary>
            /// River.
            /// </summary>
            [Description("River.")]
            River = 4,
            /// <summary>
            /// Other. May contain lines or regions.
            /// </summary>
            [Description("Other. May contain lines or regions.")]
            Other = 5
        }
        #endregion Public Enums ********************************************

        #region Public properties ******************************************
        /// <summary>
        /// Type of layer.
        /// </summary>
        [Description("Layer type.")]
        public LayerType Type
        {
            get { return this.m_layerType; }
        }

        /// <summary>
        /// A string that defines unique name of the layer.
        /// </summary>
        [Description("Name of layer.")]
        public String Name
        {
            get { return this.m_strName; }
            // Every property setter reports a change with flag 0 so owners can refresh.
            set 
            { 
                this.m_strName = value; 
                ChildPropertyChanged(this, this, 0u, ""); 
            }
        }
        
        /// <summary>
        /// If true, then layer is visible.
        /// </summary>
        [DefaultValue(true)]
        [Description("Visibility.")]
        public bool Visible
        {
            get { return this.m_bVisible; }
            set 
            { 
                this.m_bVisible = value; 
                ChildPropertyChanged(this, this, 0u, ""); 
            }
        }
        
        /// <summary>
        /// Priority of rendering. Layers with bigger values are drawn first.
        /// Layers with zero are drawn on top.
        /// </summary>
        [DefaultValue(0)]
        [Description("Priority. Layers with zero are drawn on top.")]
        public int Priority
        {
            get { return this.m_iPriority; }
            set 
            { 
                this.m_iPriority = value; 
                ChildPropertyChanged(this, this, 0u, ""); 
            }
        }

        /// <summary>
        /// Return collection of <see cref="MapItem"/> that this <see cref="MapLayer"/> contains.
        /// </summary>
        [Description("Layer items.")]
        public MapItem[] Items
        {
            // Returns the internal array itself, not a copy.
            get { return this.m_aMapItems; }
        }
        #endregion Public properties ***************************************

        #region Constructors ***********************************************
        /// <summary>
        /// The default constructor. Creates a MapLayer object.
        /// </summary>
        public MapLayer() { Construct(); }

        /// <summary>
        /// Constructor. Creates a MapLayer object owned by the specified map.
        /// </summary>
        public MapLayer(Map owner) : base(owner)
        {
            this.m_owner = owner;
            Construct();
        }        
        #endregion Constructors ********************************************
                
        #region Protected methods ******************************************
        /// <summary>
        /// Constructor.
        /// </summary>
        protected virtual void Construct()
        {
           
        }
        #endregion Protected methods ***************************************

        #region Public methods ******************************************
        /// <summary>
        /// Returns an empty string, so property grids show no summary text.
        /// </summary>
        public override String ToString()
        {
            return "";
        }
        #endregion Public methods *****************************************

        #region Implementation of ChartNode's abstract methods **************
        /// <summary>
        /// See <see cref="ChartNode.SetSubNodeOwners(IChartNode)"/>.
        /// </summary>
        public override bool SetSubNodeOwners(IChartNode ownerNode)
        {
            bool changed = base.SetSubNodeOwners(ownerNode);

            // The owner is recovered from the base node after deserialization, since m_owner is
            // not serialized.
            this.m_owner = this.A as Map;

            // Items may be null for an empty layer; each item is re-parented to this layer.
            if(this.m_aMapItems != null)
            {
                for(int i=0;i<this.m_aMapItems.Length;i++)
                {
                    changed |= this.m_aMapItems[i].SetSubNodeOwners(this);
                }
            }

            return changed;
        }
        #endregion Implementation of ChartNode's abstract methods ***********

        #region Internal member variables **********************************
        internal MapLayer.LayerType m_layerType;
        internal String m_strName;
        internal bool m_bVisible = true;
        internal int m_iPriority;
        internal MapItem[] m_aMapItems;
        /// <summary>
        /// Not serialized; restored in SetSubNodeOwners.
        /// </summary>
        [NonSerialized()]
        internal Map m_owner;
        #endregion Internal member variables *******************************                
    }
}
