/*
 * Holds text settings for overlay elements: alignment, an offset from the aligned position, a
 * distance from the element edge, and whether text is clipped on element edges. It derives from
 * TitleBase rather than BorderedFilledTitle, and both constructors call Construct explicitly after
 * the base constructor. Construct sets a white color, angle 0 and a zero offset; CreateFont and
 * CreateShadow supply a bold size 10 sans serif font with a drop shadow. The offset is a child
 * node kept owned by this style through InitOffset, the Offset setter and SetSubNodeOwners.
 * Setters notify through ChildPropertyChanged with the NonMarginAffecting code.
 */
using System;
using System.ComponentModel;

namespace Arction.LightningChartUltimate.Titles
{
    /// <summary>
    /// Overlay elements title style.
    /// </summary>
    [TypeConverter(typeof(TypeConverters.GeneralTypeConverter))]
    [Description("Overlay elements title style.")]
    [Serializable]
    public class OverlayElementTextStyle : TitleBase
    {
        

        #region Properties that are serialized.


        internal AlignmentVertical m_enumVertAlign = AlignmentVertical.Center;
        internal AlignmentHorizontal m_enumHorizAlign = AlignmentHorizontal.Center;
        internal int m_iDistance = 2;
        /// <summary>
        /// Starts null; Construct fills it with a (0,0) point owned by this style.
        /// </summary>
        internal PointIntXY m_offset = null;
        /// <summary>
        /// Clipping is on by default, matching the DefaultValue attribute on CutOnEdges.
        /// </summary>
        internal bool m_bCutOnEdges = true;

        #endregion

        #region Initialization

        /// <summary>
        /// OverlayElement title constructor
        /// </summary>
        public OverlayElementTextStyle()
            : base()
        {
            // Construct is invoked here explicitly, after the TitleBase constructor, to apply this
            // class's defaults.
            Construct();

        }

        /// <summary>
        /// OverlayElement title constructor
        /// </summary>
        /// <param name="owner"></param>
        public OverlayElementTextStyle(IChartNode owner)
            : base(owner)
        {
            Construct();
        }

        protected override void Construct()
        {
            // The base defaults come first, so the white color and zero angle below take
            // precedence.
            base.Construct();

            m_color = System.Drawing.Color.White;
            m_dAngle = 0;
            InitOffset();
        }

        void InitOffset()
        {
            // The new zero offset is owned by this style.
            m_offset = new PointIntXY(this, 0, 0);

        }

        protected override void CreateFont()
        {
            // Bold, size 10, generic sans serif.
            m_font = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 10, System.Drawing.FontStyle.Bold);
        }
        protected override void CreateShadow()
        {
            base.CreateShadow();

            // Only the style of the base-built shadow is changed, to DropShadow.
            m_shadow.m_style = TextShadowStyle.DropShadow;
        }
        #endregion

        #region Properties exposed to user.

        /// <summary>
        /// Vertical alignment.
        /// </summary>
        [Description("Vertical alignment.")]
        [DefaultValue(AlignmentVertical.Center)]
        public AlignmentVertical VerticalAlign
        {
            get
            {
                return m_enumVertAlign;
            }
            set
            {
                // Stored without checks, then reported with the NonMarginAffecting code, like
                // every setter here.
                m_enumVertAlign = value;

                ChildPropertyChanged(this, this, (uint)PropertyChangedObservable.PropertyCodes.NonMarginAffecting, "");
            }
        }

        /// <summary>
        /// Horizontal alignment.
        /// </summary>
        [Description("Horizontal alignment.")]
        [DefaultValue(AlignmentHorizontal.Center)]
        public AlignmentHorizontal HorizAlign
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
        /// Text shift from it's align origin.
        /// </summary>
        [Description("Text shift from it's align origin.")]
        public PointIntXY Offset
        {
            get
            {
                return m_offset;
            }
            set
            {
                // The passed point is stored by reference, not copied, and then re-parented to
                // this style.
                m_offset = value;
                if (m_offset != null)
                {
                    m_offset.SetSubNodeOwners(this);
                }
                else
                {
                    // Assigning null creates a fresh (0,0) offset, so the getter does not return
                    // null after a set.
                    InitOffset();
                }

                ChildPropertyChanged(this, this, (uint)PropertyChangedObservable.PropertyCodes.NonMarginAffecting, "");
            }
        }

        /// <summary>
        /// Text distance from element edge, if aligned to edge.
        /// </summary>
        [Description("Text distance from element edge, if aligned to edge.")]
        [DefaultValue(2)]
        public int Distance
        {
            get
            {
                return m_iDistance;
            }
            set
            {
                // Any int is accepted, including zero or negative values.
                m_iDistance = value;
                ChildPropertyChanged(this, this, (uint)PropertyChangedObservable.PropertyCodes.NonMarginAffecting, "");
            }
        }

        /// <summary>
        /// Is the text clipped on element edges.
        /// </summary>
        [Description("Is the text clipped on element edges.")]
        [DefaultValue(true)]
        public bool CutOnEdges
        {
            get
            {
                return m_bCutOnEdges;
            }
            set
            {
                // Toggles clipping and notifies listeners like the other setters.
                m_bCutOnEdges = value;
                ChildPropertyChanged(this, this, (uint)PropertyChangedObservable.PropertyCodes.NonMarginAffecting, "");
            }
        }

        public override bool SetSubNodeOwners(IChartNode ownerNode)
        {
            // Base nodes are re-parented first; the result is true if either the base or the
            // offset asks for a redraw.
            bool bNeedToRedraw = base.SetSubNodeOwners(ownerNode);

            // Has no null check, so it relies on Construct or the Offset setter having created
            // m_offset.
            bNeedToRedraw |= m_offset.SetSubNodeOwners(this);

            return bNeedToRedraw;
        }

        #endregion
    }
}
