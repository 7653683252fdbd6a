using System;
using System.ComponentModel;


namespace Arction.LightningChartUltimate.Maps
{
    /// <summary>
    /// Represents line layer that is part of <see cref="Map"/>.
    /// This <see cref="MapLayer"/> type should only contain <see cref="Line"/> objects.
    /// </summary>    
    [Serializable()]
    [TypeConverter(typeof(TypeConverters.GeneralTypeConverter))]
    [Description("LineLayer.")]
    public class LineLayer : MapLayer
    {        
        #region Public properties ******************************************
        /// <summary>
        /// If set to true then line width is adjusted on zoom in/out.
        /// </summary>
        [DefaultValue(false)]
        [Description("Automatically adjust line width.")]
        public bool AutoAdjustLineWidth
        {
            get { return this.m_bAutoAdjustLineWidth; }
            // Line-width settings raise flag 16384, the same flag used when a line style is
            // replaced.
            set { this.m_bAutoAdjustLineWidth = value; ChildPropertyChanged(this, this, 16384u, ""); }
        }
        /// <summary>
        /// If <see cref="AutoAdjustLineWidth"/> is true then controls how width is
        /// adjusted. WidthCoeff set to 2 will set line width to 2 times wider etc.
        /// </summary>
        [DefaultValue(1.0f)]
        [Description("Border style. Adjust line width.")]
        public float LineWidthCoeff
        {
            get { return this.m_fLineWidthCoeff; }
            set { this.m_fLineWidthCoeff = value; ChildPropertyChanged(this, this, 16384u, ""); }
        }

        /// <summary>
        /// Determine how line is drawn.
        /// </summary>
        [Description("Line draw type. Determine how line is drawn.")]
        [DefaultValue(Map.DrawStyle.Options)]
        public Map.DrawStyle LineDrawStyle
        {
            get { return this.m_lineDrawStyle; }
            set { this.m_lineDrawStyle = value; ChildPropertyChanged(this, this, 16384u, ""); }
        }
        #endregion Public properties ***************************************


        #region Constructors ***********************************************
        /// <summary>
        /// The default constructor. Creates a LineLayer object.
        /// </summary>
        public LineLayer() { Construct(); }

        /// <summary>
        /// Constructor. Creates a LineLayer object owned by the specified map.
        /// </summary>
        public LineLayer(Map owner) : base(owner) { Construct(); }        
        #endregion Constructors ********************************************
        
        #region Implementation of MapLayer's abstract methods ***************
        /// <summary>
        /// Constructor.
        /// </summary>
        protected override void Construct()
        {
            // Nothing is added here; the layer keeps base construction.
            base.Construct();
        }
        #endregion Implementation of MapLayer's abstract methods ************

        #region Internal member variables **********************************
        /// <summary>
        /// Defaults match the DefaultValue attributes so designer serialization skips them.
        /// </summary>
        internal bool m_bAutoAdjustLineWidth;
        internal float m_fLineWidthCoeff = 1.0f;
        internal Map.DrawStyle m_lineDrawStyle = Map.DrawStyle.Options;        
        #endregion Internal member variables *******************************                
    }
}
