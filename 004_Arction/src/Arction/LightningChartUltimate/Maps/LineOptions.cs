/*
 * Holds the line and label styles for map line display as two owned child nodes, a LineStyle and a
 * MapItemTitle. Both constructors call Construct after the base constructor, so a new instance
 * starts with a default for each. Each property setter goes through an overload of
 * SetNewByReference: a non-null value is adopted and re-parented under this node, and null is
 * replaced by a fresh default. The setter then raises a change notification. SetSubNodeOwners
 * recreates any missing style before passing ownership down, so both children are non-null after
 * that call too.
 */
using System;
using System.ComponentModel;


namespace Arction.LightningChartUltimate.Maps
{
    /// <summary>
    /// Options for non-interactive line label display.
    /// </summary>
    [Serializable()]
    [Description("Line Options.")]
    [TypeConverter(typeof(TypeConverters.GeneralTypeConverter))]
    public class LineOptions : ChartNode
    {
        #region Public properties ******************************************        
        /// <summary>
        /// Describes how the line is drawn.
        /// </summary>
        [Description("Line style.")]
        public LineStyle LineStyle
        {
            get { return this.m_lineStyle; }
            set
            {
                SetNewByReference(value);
                ChildPropertyChanged(this, this, 16384u, ""); 
            }
        }

        /// <summary>
        /// Describes how the line is labeled.
        /// </summary>
        [Description("Label style.")]
        public MapItemTitle LabelStyle
        {
            get { return this.m_itemNameTextStyle; }
            // The MapItemTitle overload of SetNewByReference is chosen here by the static type of
            // value, so null becomes a new default title.
            set { SetNewByReference(value); ChildPropertyChanged(this, this, 16384u, ""); }
        }
        #endregion Public properties ***************************************
        

        #region Constructors ***********************************************
        /// <summary>
        /// The default constructor. Creates a LineOptions object.
        /// </summary>
        public LineOptions() { Construct(); }
        
        /// <summary>
        /// Constructor. Creates a LineOptions object owned by the specified map.
        /// </summary>
        public LineOptions(Map owner) : base(owner) { Construct(); }                
        #endregion Constructors ********************************************
        
        #region ChartNode overrides *****************************************
        /// <summary>
        /// See <see cref="ChartNode.SetSubNodeOwners(IChartNode)"/>.
        /// </summary>
        public override bool SetSubNodeOwners(IChartNode ownerNode)
        {
            // The base result and both child results are ORed, so true means at least one of the
            // three reported a change.
            bool changed = base.SetSubNodeOwners(ownerNode);

            if (this.m_lineStyle == null)
            {
                this.m_lineStyle = new LineStyle(this);
            }

            if (this.m_itemNameTextStyle == null)
            {
                this.m_itemNameTextStyle = new MapItemTitle(this);
            }

            changed |= this.m_lineStyle.SetSubNodeOwners(this);
            changed |= this.m_itemNameTextStyle.SetSubNodeOwners(this);

            return changed;
        }

        /// <summary>
        /// Returns an empty string rather than the type name that object.ToString would give.
        /// </summary>
        public override String ToString()
        {
            return "";
        }
        #endregion ChartNode overrides **************************************

        #region Constructors *********************************************
        /// <summary>
        /// Being virtual and called from the constructors, an override runs before a derived
        /// class's constructor body has executed.
        /// </summary>
        protected virtual void Construct()
        {
            CreateLineStyle();
            CreateLabelStyle();
        }
        #endregion Constructors ******************************************

        #region Member variables *****************************************
        internal LineStyle m_lineStyle;
        internal MapItemTitle m_itemNameTextStyle;
        #endregion Member variables **************************************

        /// <summary>
        /// The new style is re-parented to this node instead of keeping its previous owner.
        /// </summary>
        private void SetNewByReference(LineStyle lineStyle)
        {
            m_lineStyle = lineStyle;
            if (m_lineStyle != null)
            {
                m_lineStyle.SetSubNodeOwners(this);
            }
            else
            {
                CreateLineStyle();
            }
        }

        private void CreateLineStyle()
        {
            m_lineStyle = new LineStyle(this);              
        }

        /// <summary>
        /// Follows the same rule as the LineStyle overload: adopt and re-parent a non-null title,
        /// or create a default one for null.
        /// </summary>
        private void SetNewByReference(MapItemTitle labelStyle)
        {
            m_itemNameTextStyle = labelStyle;
            if (m_itemNameTextStyle != null)
            {
                m_itemNameTextStyle.SetSubNodeOwners(this);
            }
            else
            {
                CreateLabelStyle();
            }
        }

        private void CreateLabelStyle()
        {            
            m_itemNameTextStyle = new MapItemTitle(this);
        }
    }
}
