/*
 * Holds the text appearance of an annotation: visibility, font, colour, shadow and three
 * alignments. Every property setter calls Invalidate. The font and the shadow are owned objects.
 * The constructors create defaults: a font from AxisSettingsHelper for the axis style, and a
 * TextShadow parented to this style. The setters dispose a replaced object and fall back to a
 * default on null, and Dispose releases both. OnChartUpdate passes updates on to the shadow.
 */
using System;
using System.Xml.Serialization;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization;
using System.ComponentModel;
using Arction.WinForms.Charting.TypeConverters;

namespace Arction.WinForms.Charting.Annotations
{
    /// <summary>
    /// Annotation text style.
    /// </summary>
    [Serializable]
    [Description("Annotation text style.")]
    [TypeConverter(typeof(GeneralTypeConverter))]
    public class AnnotationTextStyle : ChartNode, DirtyData
    {
        #region Fields
        internal bool m_bVisible = true;

        internal AlignmentVertical m_enumVertAlign = AlignmentVertical.Center;
        internal AlignmentHorizontal m_enumHorizAlign = AlignmentHorizontal.Center;
        internal AlignmentHorizontal m_textAlignmentMultiLine = AlignmentHorizontal.Left;

        internal Font m_font = null;
        internal Color m_color;

        internal TextShadow m_shadow = null;

        /// <summary>
        /// Not serialized. Only the internal constructor sets it, and it decides which default font
        /// CreateDefaultFont picks.
        /// </summary>
        [NonSerialized]
        internal AxisStyle m_axisStyle = AxisStyle.Default;

        #endregion

        #region Constructors

        public AnnotationTextStyle()
        {
            Construct();
        }
        public AnnotationTextStyle(AnnotationBase owner)
            : base(owner)
        {
            Construct();
        }
        /// <summary>
        /// The axis style is assigned before Construct so that the default font is created for that
        /// style.
        /// </summary>
        internal AnnotationTextStyle(AnnotationBase owner, AxisStyle axisStyle)
            : base(owner)
        {
            m_axisStyle = axisStyle;
            Construct();
        }

        #endregion

        #region Construct

        /// <summary>
        /// Black matches the DefaultValue attribute on the Color property.
        /// </summary>
        void Construct()
        {
            CreateDefaultFont();
            CreateDefaultShadow();
            // Color
            m_color = System.Drawing.Color.Black;
        }

        /// <summary>
        /// The font and shadow are disposed only when disposing is true, but both references are
        /// cleared in either case.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Dispose
            if (disposing)
            {
                if (m_font != null)
                    m_font.Dispose();
                if (m_shadow != null)
                    m_shadow.Dispose();
            }
            m_font = null;
            m_shadow = null;

            base.Dispose(disposing);
        }
        #endregion

        #region Properties

        /// <summary>
        /// Defines if text is visible or not.
        /// </summary>
        [DefaultValue(true)]
        [Description("Defines if text is visible or not.")]
        public bool Visible
        {
            get
            {
                return m_bVisible;
            }
            set
            {
                m_bVisible = value;                
                Invalidate();
            }
        }
        /// <summary>
        /// Title font.
        /// </summary>
        [Description("Title font.")]
        public Font Font
        {
            get { return m_font; }
            set
            {
                SetFont(value);
                Invalidate();
            }
        }
        /// <summary>
        /// Vertical alignment.
        /// </summary>
        [Description("Vertical alignment.")]
        [DefaultValue(AlignmentVertical.Center)]
        public AlignmentVertical VerticalAlign
        {
            get { return m_enumVertAlign; }
            set
            {
                m_enumVertAlign = value;                
                Invalidate();
            }
        }
        /// <summary>
        /// Horizontal alignment.
        /// </summary>
        [Description("Horizontal alignment.")]
        [DefaultValue(AlignmentHorizontal.Center)]
        public AlignmentHorizontal HorizAlign
        {
            get { return m_enumHorizAlign; }
            set
            {
                m_enumHorizAlign = value;                
                Invalidate();
            }
        }
        /// <summary>
        /// Color.
        /// </summary>
        [Description("Color.")]
        [DefaultValue(typeof(System.Drawing.Color), "Black")]
        public Color Color
        {
            get { return m_color; }
            set
            {
                m_color = value;                
                Invalidate();
            }
        }
        /// <summary>
        /// Shadow below the text.
        /// </summary>
        [Description("Shadow below the text.")]
        public TextShadow Shadow
        {
            get
            {
                return m_shadow;
            }
            set
            {
                SetShadow(value);
                Invalidate();
            }
        }
        /// <summary>
        /// Multi-line text horizontal alignment.
        /// </summary>
        [Description("Multi-line text horizontal alignment.")]
        [DefaultValue(AlignmentHorizontal.Left)]
        public AlignmentHorizontal MultiLineTextHorizontalAlign
        {
            get
            {
                return m_textAlignmentMultiLine;
            }
            set
            {
                m_textAlignmentMultiLine = value;                
                Invalidate();
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Disposes any current font before replacing it. When SetFont calls this after storing
        /// null, there is nothing to dispose.
        /// </summary>
        void CreateDefaultFont()
        {
            if (m_font != null)
                m_font.Dispose();
            m_font = AxisSettingsHelper.GetLinearDefaultTickFont(m_axisStyle);
        }
        void CreateDefaultShadow()
        {
            if (m_shadow != null)
                m_shadow.Dispose();
            m_shadow = new TextShadow(this);
        }
        /// <summary>
        /// The font passed in becomes owned by this style: it is disposed when replaced by another
        /// font or when the style is disposed. Passing the current instance again does not dispose
        /// it, and null restores the default font.
        /// </summary>
        void SetFont(Font fnt)
        {
            if (m_font != null && m_font != fnt)
            {
                m_font.Dispose();
            }
            m_font = fnt;
            if (m_font == null)
                CreateDefaultFont();
        }
        /// <summary>
        /// Follows the same ownership rule as SetFont. A non-null shadow also gets OnChartUpdate
        /// with this style.
        /// </summary>
        void SetShadow(TextShadow shadshadowow)
        {
            if (m_shadow != null && m_shadow != shadshadowow)
                m_shadow.Dispose();
            m_shadow = shadshadowow;
            if (m_shadow != null)
                m_shadow.OnChartUpdate(this);
            else
                CreateDefaultShadow();
        }
        #endregion;

        #region Overrides

        [OnDeserialized]
        protected void OnDeserialized(StreamingContext context)
        {

        }

        /// <summary>
        /// ORs the base result with the shadow's result, skipping the shadow when it is null.
        /// </summary>
        internal override bool OnChartUpdate(DirtyData dirty)
        {
            bool bUpdated = base.OnChartUpdate(dirty); ;
            // Update children
            if (m_shadow != null)
                bUpdated |= m_shadow.OnChartUpdate(this);
            return bUpdated;
        }
        /// <summary>
        /// Returns an empty string whatever the settings are.
        /// </summary>
        public override string ToString()
        {
            return "";
        }
        #endregion
    }
}
