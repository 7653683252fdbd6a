/*
 * Sets up the title of an X axis. Construct overwrites the defaults inherited from AxisTitle and
 * BorderedFilledTitle with X-axis values: horizontal text, its own font, a dark drop shadow,
 * Bottom/Center alignment and a distance of 25 from the axis. Both constructors call Construct
 * last. The two alignment properties store their value and call SetChanged(this, this).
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
    /// Specification of X-axis title.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(Arction.Wpf.Charting.TypeConverters.GeneralTypeConverter))]
    [Description("X-axis title.")]
    public partial class AxisXTitle : AxisTitle
    {
        #region Fields (2) 

        /// <summary>
        /// The initializer's Center is replaced by Bottom when Construct runs, so a newly made
        /// title starts at Bottom.
        /// </summary>
        internal XAxisTitleAlignmentVertical m_enumVertAlign = XAxisTitleAlignmentVertical.Center;
        internal XAxisTitleAlignmentHorizontal m_enumHorizAlign = XAxisTitleAlignmentHorizontal.Center;

        #endregion Fields 

        #region Constructors (2) 

        /// <summary>
        /// Constructor
        /// </summary>
        public AxisXTitle()
        {
            // Construct runs after the base constructors, so its values override those set by
            // AxisTitle and the base classes.
            this.Construct();
        }
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="owner">Owning object</param>
        public AxisXTitle(IChartNode owner) : base(owner)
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
            this.m_strTitleText = "X axis";
            // 0 degrees, as against 90 in the Y-axis title.
            this.m_dAngle = 0;
            // Construct replaces any font already set, so the old font is disposed first;
            // FontHelper.CloneOrNew then supplies the instance this title keeps.
            if (this.m_font != null)
            {
                this.m_font.Dispose();
            }
            this.m_font = FontHelper.CloneOrNew(Fonts.V_FONT_axisX);
            this.m_color = DefaultColors.BlueDk;
            // The shadow colour is derived from the title colour set on the line above and a black
            // at alpha 200, with 90 passed to CalculateGradient; this line must stay after the
            // colour assignment to pick up the new colour.
            this.m_shadow.m_color = ExtensionsClass.CalculateGradient(this.m_color, System.Drawing.Color.FromArgb(200, 0, 0, 0), 90);
            this.m_shadow.m_style = TextShadowStyle.DropShadow;
            // Relies on the shadow and its offset already existing; TextShadow's constructors
            // create the offset, so these lines only overwrite its values.
            this.m_shadow.m_offset.m_iX = 1;
            this.m_shadow.m_offset.m_iY = 1;
            this.m_bVisible = true;
            this.m_enumVertAlign = XAxisTitleAlignmentVertical.Bottom;
            this.m_enumHorizAlign = XAxisTitleAlignmentHorizontal.Center;
            // Replaces AxisTitle's default distance of 10.
            this.m_iDistanceFromAxis = 25;
        }
        #endregion Methods 

        #region Properties (2) 

        /// <summary>
        /// Sets/gets axis title vertical alignment.
        /// </summary>
    [DefaultValue(XAxisTitleAlignmentVertical.Center)]
    [Description("Vertical alignment. Value is ignored, if XAxisTitleAutoPlacement is enabled.")]
        public XAxisTitleAlignmentVertical VerticalAlign
        {
            get
            {
                return this.m_enumVertAlign;
            }
            set
            {
                this.m_enumVertAlign = value;
                // Each setter reports the change through SetChanged(this, this) right after
                // storing the value.
                this.SetChanged(this, this);
            }
        }
        /// <summary>
        /// Sets/gets axis title horizontal alignment.
        /// </summary>
    [DefaultValue(XAxisTitleAlignmentHorizontal.Center)]
    [Description("Horizontal alignment.")]
        public XAxisTitleAlignmentHorizontal HorizontalAlign
        {
            get
            {
                return this.m_enumHorizAlign;
            }
            set
            {
                this.m_enumHorizAlign = value;
                this.SetChanged(this, this);
            }
        }
        #endregion Properties 
    }
}
