/*
 * Holds the chart's main title settings: an alignment inside the chart and an offset from the
 * aligned position, plus the text styling from BorderedFilledTitle. Construct and the Create
 * overrides set the defaults: the library title color, angle 0, a bold size 13 sans serif font,
 * and a drop shadow in the title shadow color offset by 1 on each axis. The offset is a child node
 * that Construct creates, the Offset setter replaces or recreates, and SetSubNodeOwners re-parents
 * to this title. Setters report changes through ChildPropertyChanged with the NonMarginAffecting
 * code.
 */
using System;
using System.ComponentModel;

namespace Arction.LightningChartUltimate.Titles
{
    /// <summary>
    /// Chart title shows title text for the chart.
    /// </summary>
    [TypeConverter(typeof(TypeConverters.GeneralTypeConverter))]
    [Description("Chart title shows title text for the chart.")]
    [Serializable]
    public class ChartTitle : BorderedFilledTitle
    {
        

        #region Custom variables that needs to be serialized.


        internal ChartTitleAlignment m_enumAlign = ChartTitleAlignment.TopCenter;
        /// <summary>
        /// Has no initializer; both Construct and a null assignment to Offset fill it through
        /// InitOffset.
        /// </summary>
        internal PointIntXY m_offset;

        #endregion

        

        #region Construction and initialization

        /// <summary>
        /// Chart title constructor.
        /// </summary>
        /// <param name="owner"></param>
        public ChartTitle(IChartNode owner)
            : base(owner)
        {
        }
        /// <summary>
        /// Chart title constructor with no arguments.
        /// </summary>
        public ChartTitle()
            : base()
        {
        }

        protected override void Construct()
        {
            // Base defaults come first, so the title color and the zero angle below override them.
            base.Construct();

            m_color = Arction.LightningChartUltimate.DefaultColors.Title;
            m_dAngle = 0;

            InitOffset();
        }
        void InitOffset()
        {
            // The new zero offset is owned by this title.
            m_offset = new PointIntXY(this, 0, 0);
        }

        protected override void CreateFont()
        {
            // Bold, size 13, generic sans serif.
            m_font = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 13f, System.Drawing.FontStyle.Bold);
        }
        protected override void CreateShadow()
        {
            base.CreateShadow();

            // Adjusts the shadow built by the base: the title shadow color, the drop-shadow style,
            // and an offset of 1 in X and 1 in Y.
            m_shadow.m_color = Arction.LightningChartUltimate.DefaultColors.TitleShadow;
            m_shadow.m_style = TextShadowStyle.DropShadow;
            m_shadow.m_offset.m_iX = 1;
            m_shadow.m_offset.m_iY = 1;
        }


        #endregion

        

        

        /// <summary>
        /// String representation.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Returns an empty string for every instance, so no title text appears in ToString
            // output.
            return "";
        }

        /// <summary>
        /// Set new child node pointers.
        /// </summary>
        /// <param name="ownerNode"></param>
        /// <returns></returns>
        public override bool SetSubNodeOwners(IChartNode ownerNode)
        {
            bool bNeedToRedraw = base.SetSubNodeOwners(ownerNode);

            // Has no null check, so it depends on Construct or the Offset setter having already
            // created m_offset.
            bNeedToRedraw |= m_offset.SetSubNodeOwners(this);

            return bNeedToRedraw;
        }

        #region Properties exposed to user.

        /// <summary>
        /// Vertical alignment.
        /// </summary>
        [Description("Vertical alignment.")]
        [DefaultValue(ChartTitleAlignment.TopCenter)]
        public ChartTitleAlignment Align
        {
            get
            {
                return m_enumAlign;
            }
            set
            {
                // Stored as given, then reported with the NonMarginAffecting code.
                m_enumAlign = value;

                ChildPropertyChanged(this, this, (uint)PropertyChangedObservable.PropertyCodes.NonMarginAffecting, "");
            }
        }

        /// <summary>
        /// Title shift from it's align origin.
        /// </summary>
        [Description("Title shift from it's align origin.")]
        public PointIntXY Offset
        {
            get
            {
                return m_offset;
            }
            set
            {
                // The passed point is stored by reference and re-parented to this title.
                m_offset = value;
                if (m_offset != null)
                {
                    m_offset.SetSubNodeOwners(this);
                }
                else
                {
                    // Assigning null gives a fresh (0,0) offset instead of leaving the field
                    // empty.
                    InitOffset();
                }

                ChildPropertyChanged(this, this, (uint)PropertyChangedObservable.PropertyCodes.NonMarginAffecting, "");
            }
        }

        #endregion

    }
}
