/*
 * Holds the display settings for text labels drawn on bar series bars. On top of the font, color,
 * angle and shadow kept by BorderedFilledTitle, it stores the alignment relative to the bar,
 * whether the text sits outside the bar, an offset and a distance from the bar edge. Construct and
 * the Create overrides replace base defaults with a white, size 8 sans serif label at angle 90
 * with a drop shadow. The offset point is a child node owned by this style, and Construct, the
 * Offset setter and SetSubNodeOwners keep its owner pointing here. Each property setter stores the
 * value and then reports the change through ChildPropertyChanged with the NonMarginAffecting code.
 */
using System;
using System.ComponentModel;

namespace Arction.LightningChartUltimate.Titles
{
    /// <summary>
    /// Bar series bars title style.
    /// </summary>
    [TypeConverter(typeof(TypeConverters.GeneralTypeConverter))]
    [Description("Bar series bars title style.")]
    [Serializable]
    public class BarLabelsStyle : BorderedFilledTitle
    {
        


        #region Properties that need to be serialized


        /// <summary>
        /// Serialized settings; the initial values match the DefaultValue attributes on the
        /// VerticalAlign, HorizAlign, Outside and Distance properties.
        /// </summary>
        internal BarsTitleVerticalAlign m_enumVertAlign = BarsTitleVerticalAlign.BarCenter;
        internal BarsTitleHorizontalAlign m_enumHorizAlign = BarsTitleHorizontalAlign.BarCenter;
        internal bool m_bOutside = false;
        /// <summary>
        /// Starts null; Construct replaces it with a (0,0) point owned by this style, and the
        /// Offset setter never leaves it null.
        /// </summary>
        internal PointIntXY m_offset = null;
        internal int m_iDistance = 2;

        #endregion

        

        #region Initialization

        /// <summary>
        /// Bar title constructor
        /// </summary>
        public BarLabelsStyle()
            : base()
        {
        }
        /// <summary>
        /// Bar labels style constructor
        /// </summary>
        /// <param name="owner"></param>
        public BarLabelsStyle(IChartNode owner)
            : base(owner)
        {
        }

        protected override void Construct()
        {
            // The base defaults are applied first, so the white color and angle 90 set below
            // overwrite whatever the base assigns.
            base.Construct();

            m_color = System.Drawing.Color.White;
            m_dAngle = 90;

            // Gives the label a zero offset, so Offset and SetSubNodeOwners have an object to work
            // with.
            InitOffset();
        }

        void InitOffset()
        {
            // The point is created with this style as its owner.
            m_offset = new PointIntXY(this, 0, 0);
        }

        protected override void CreateFont()
        {
            // Default label font is generic sans serif at size 8 with no style flags.
            m_font = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 8);
        }
        protected override void CreateShadow()
        {
            // Uses the shadow built by the base and only changes its style, so its other settings
            // stay at the base defaults.
            base.CreateShadow();
            m_shadow.m_style = TextShadowStyle.DropShadow;
        }

        #endregion

        

        

        /// <summary>
        /// Read-only and hidden from the property browser; it returns the stored title text.
        /// </summary>
        [Description("Title text.")]
        [Browsable(false)]
        public string Text
        {
            get
            {
                return m_strTitleText;
            }
        }

        public override bool SetSubNodeOwners(IChartNode ownerNode)
        {
            // Base nodes are re-parented first; the combined result is true if either the base or
            // the offset reports that a redraw is needed.
            bool bNeedToRedraw = base.SetSubNodeOwners(ownerNode);

            // Guards the case where the offset has not been created yet.
            if (m_offset != null)
            {
                // Re-parents the offset to this style, not to ownerNode.
                bNeedToRedraw |= m_offset.SetSubNodeOwners(this);
            }

            return bNeedToRedraw;
        }

        #region Properties exposed to user.

        /// <summary>
        /// Bar label vertical align.
        /// </summary>
        [Description("Vertical alignment.")]
        [DefaultValue(BarsTitleVerticalAlign.BarCenter)]
        public BarsTitleVerticalAlign VerticalAlign
        {
            get
            {
                return m_enumVertAlign;
            }
            set
            {
                // Stored without range checks, then listeners are notified; every setter in this
                // class follows the same store-then-notify order.
                m_enumVertAlign = value;

                ChildPropertyChanged(this, this, (uint)PropertyChangedObservable.PropertyCodes.NonMarginAffecting, "");
            }
        }

        /// <summary>
        /// Bar label horizontal align.
        /// </summary>
        [DefaultValue(BarsTitleHorizontalAlign.BarCenter)]
        [Description("Horizontal alignment.")]
        public BarsTitleHorizontalAlign HorizAlign
        {
            get
            {
                return m_enumHorizAlign;
            }
            set
            {
                m_enumHorizAlign = value;

                ChildPropertyChanged(this, this, (uint)PropertyChangedObservable.PropertyCodes.NonMarginAffecting, "");
            }
        }

        /// <summary>
        /// Set true if you want to draw text outside the bar / graph segment.
        /// </summary>
        [Description("Set true if you want to draw text outside the bar / graph segment.")]
        [DefaultValue(false)]
        public bool Outside
        {
            get
            {
                return m_bOutside;
            }
            set
            {
                m_bOutside = value;

                ChildPropertyChanged(this, this, (uint)PropertyChangedObservable.PropertyCodes.NonMarginAffecting, "");
            }
        }

        /// <summary>
        /// Label shift from it's align origin.
        /// </summary>
        [Description("Label shift from it's align origin.")]
        public PointIntXY Offset
        {
            get
            {
                return m_offset;
            }
            set
            {
                // The given point object itself is stored, not a copy, so later edits through the
                // caller's reference change this label's offset.
                m_offset = value;
                if (m_offset != null)
                {
                    m_offset.SetSubNodeOwners(this);
                }
                else
                {
                    // Assigning null creates a new (0,0) offset, so the getter never returns null
                    // after a set.
                    InitOffset();
                }

                ChildPropertyChanged(this, this, (uint)PropertyChangedObservable.PropertyCodes.NonMarginAffecting, "");
            }
        }

        /// <summary>
        /// Label distance from bar edge.
        /// </summary>
        [Description("Label distance from bar edge.")]
        [DefaultValue(2)]
        public int Distance
        {
            get
            {
                return m_iDistance;
            }
            set
            {
                // Any int is accepted here, including zero or negative values.
                m_iDistance = value;
                ChildPropertyChanged(this, this, (uint)PropertyChangedObservable.PropertyCodes.NonMarginAffecting, "");
            }
        }

        #endregion

    }
}
