/*
 * Sets up the title of a Y axis the same way as the X-axis title, but with Y-axis values.
 * Construct, which both constructors call last, turns the text to 90 degrees, picks the Y-axis
 * font, builds a dark drop shadow from the title colour, places the title 40 from the axis and
 * aligns it Left/Center. The alignment properties store their value and call SetChanged(this,
 * this).
 */
using System;
using System.Drawing;
using System.Xml.Serialization;
using System.ComponentModel;
using Arction.RenderingDefinitions;
using Arction.Wpf.Charting.Titles;

namespace Arction.Wpf.Charting.Titles
{
    /// <summary>
    /// Specification of Y-axis title.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(Arction.Wpf.Charting.TypeConverters.GeneralTypeConverter))]
    [Description("Y-axis title.")]
    public partial class AxisYTitle : AxisTitle
    {
        #region Fields (2) 

        internal YAxisTitleAlignmentVertical m_enumVertAlign = YAxisTitleAlignmentVertical.Center;
        /// <summary>
        /// The initializer gives Center; Construct replaces it with Left.
        /// </summary>
        internal YAxisTitleAlignmentHorizontal m_enumHorizAlign = YAxisTitleAlignmentHorizontal.Center;

        #endregion Fields 

        #region Constructors (2) 

        /// <summary>
        /// Constructor
        /// </summary>
        public AxisYTitle()
        {
            // Construct runs after the base constructors, so its values override those of
            // AxisTitle and the base classes.
            this.Construct();
        }
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="owner">Owning object</param>
        public AxisYTitle(IChartNode owner) : base(owner)
        {
            this.Construct();
        }

        #endregion Constructors 

        #region Methods (1) 

        // Internal Methods (1) 

        /// <summary>
        /// Construct.
        /// </summary>
        internal void Construct()
        {
            //title setup
            this.m_strTitleText = "Y axis";
            // 90 degrees, as against 0 in the X-axis title.
            this.m_dAngle = 90;
            // The previous font is disposed before FontHelper.CloneOrNew supplies the one this
            // title keeps, so running Construct again does not leave the old font undisposed.
            if (this.m_font != null)
            {
                this.m_font.Dispose();
            }

            this.m_font = FontHelper.CloneOrNew(Fonts.V_FONT_axisY);
            this.m_color = DefaultColors.BlueDk;
            // Derived from the colour set just above; moving this line before that assignment
            // would base the shadow on the earlier colour.
            this.m_shadow.m_color = ExtensionsClass.CalculateGradient(this.m_color, System.Drawing.Color.FromArgb(200, 0, 0, 0), 90);
            this.m_shadow.m_style = TextShadowStyle.DropShadow;
            // These writes assume the shadow's offset exists, which TextShadow's constructors
            // ensure.
            this.m_shadow.m_offset.m_iX = 1;
            this.m_shadow.m_offset.m_iY = 1;
            // Replaces AxisTitle's default distance of 10 with 40.
            this.m_iDistanceFromAxis = 40;
            // Construct gives Left, which DefaultValue declares too, so the designer saves
            // only a changed alignment.
            this.m_enumHorizAlign = YAxisTitleAlignmentHorizontal.Left;
            this.m_enumVertAlign = YAxisTitleAlignmentVertical.Center;
        }
        #endregion Methods 

        #region Properties (2) 

        /// <summary>
        /// Sets/gets axis title vertical alignment.
        /// </summary>
    [DefaultValue(YAxisTitleAlignmentVertical.Center)]
    [Description("Vertical alignment.")]
        public YAxisTitleAlignmentVertical VerticalAlign
        {
            get
            {
                return this.m_enumVertAlign;
            }
            set
            {
                this.m_enumVertAlign = value;
                this.SetChanged(this, this);
            }
        }
        /// <summary>
        /// Sets/gets axis title horizontal align.
        /// </summary>
    [DefaultValue(YAxisTitleAlignmentHorizontal.Left)]
    [Description("Horizontal alignment. Value is ignored, if YAxisTitleAutoPlacement is enabled.")]
        public YAxisTitleAlignmentHorizontal HorizontalAlign
        {
            get
            {
                return this.m_enumHorizAlign;
            }
            set
            {
                // Stored as given; SetChanged(this, this) then reports the change.
                this.m_enumHorizAlign = value;
                this.SetChanged(this, this);
            }
        }
        #endregion Properties 
    }
}
