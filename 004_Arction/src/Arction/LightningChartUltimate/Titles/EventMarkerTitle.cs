/*
 * Holds the text settings for a label drawn near an event marker: vertical and horizontal
 * alignment and a distance from the marker symbol, on top of BorderedFilledTitle's text styling.
 * The defaults are bottom/center alignment, distance 2, a size 9 sans serif font and a shadow
 * whose style is Off. A third constructor takes every setting at once and assigns each one
 * directly to its field after the base constructor has run, then re-parents a supplied shadow to
 * this title. Setters store the value and notify through ChildPropertyChanged with the
 * NonMarginAffecting code.
 */
using System;
using System.ComponentModel;
using System.Drawing;

namespace Arction.LightningChartUltimate.Titles
{
    /// <summary>
    /// Event marker title shows text near an event marker.
    /// </summary>
    [TypeConverter(typeof(TypeConverters.GeneralTypeConverter))]
    [Description("Event marker title shows text near an event marker.")]
    [Serializable]
    public class EventMarkerTitle : BorderedFilledTitle
    {
        

        #region Custom variables that needs to be serialized.


        /// <summary>
        /// The initial values match the DefaultValue attributes on VerticalAlign, HorizontalAlign
        /// and Distance.
        /// </summary>
        internal AlignmentVertical m_enumVertAlign = AlignmentVertical.Bottom;
        internal AlignmentHorizontal m_enumHorizAlign = AlignmentHorizontal.Center;
        internal int m_iDistance = 2;

        #endregion

        

        #region Construction and initialization

        /// <summary>
        /// Event marker title constructor.
        /// </summary>
        public EventMarkerTitle()
            : base()
        {
        }
        /// <summary>
        /// Event marker title constructor
        /// </summary>
        /// <param name="owner"></param>
        public EventMarkerTitle(IChartNode owner)
            : base(owner)
        {
        }

        /// <summary>
        /// Initializes state based on parameters given.
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="text"></param>
        /// <param name="horizAlign"></param>
        /// <param name="vertAlign"></param>
        /// <param name="font"></param>
        /// <param name="color"></param>
        /// <param name="angle"></param>
        /// <param name="distance"></param>
        /// <param name="shadow"></param>
        public EventMarkerTitle(IChartNode owner, string text, AlignmentHorizontal horizAlign,
        AlignmentVertical vertAlign, Font font,
        Color color, double angle, int distance, TextShadow shadow)
            : base(owner)
        {
            // These assignments run after base(owner) has finished, so they replace any defaults
            // applied during base construction.
            m_strTitleText = text;
            m_enumVertAlign = vertAlign;
            m_enumHorizAlign = horizAlign;
            // The Font object is stored as given and shared with the caller; a null font is kept
            // as null.
            m_font = font;
            m_dAngle = angle;
            // The shadow reference is taken as is; a null shadow stays null, because the check
            // below only re-parents non-null values.
            m_shadow = shadow;
            m_iDistance = distance;
            m_color = color;

            if (m_shadow != null)
            {
                // Makes this title the owner of the shadow that was passed in.
                m_shadow.SetSubNodeOwners(this);
            }
        }

        protected override void CreateFont()
        {
            // Default font is generic sans serif at size 9.
            m_font = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 9);
        }
        protected override void CreateShadow()
        {
            base.CreateShadow();
            // Keeps the shadow object created by the base but sets its style to Off.
            m_shadow.m_style = TextShadowStyle.Off;
        }


        #endregion

        

        #region Properties exposed to user.

        /// <summary>
        /// Vertical alignment.
        /// </summary>
        [Description("Vertical alignment.")]
        [DefaultValue(AlignmentVertical.Bottom)]
        public AlignmentVertical VerticalAlign
        {
            get
            {
                return m_enumVertAlign;
            }
            set
            {
                // Stored without checks, then reported with the NonMarginAffecting code, as in the
                // other setters.
                m_enumVertAlign = value;

                ChildPropertyChanged(this, this, (uint)PropertyChangedObservable.PropertyCodes.NonMarginAffecting, "");
            }
        }

        /// <summary>
        /// Horizontal alignment.
        /// </summary>
        [Description("Horizontal alignment.")]
        [DefaultValue(AlignmentHorizontal.Center)]
        public AlignmentHorizontal HorizontalAlign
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
        /// Text distance from symbol.
        /// </summary>
        [Description("Text distance from symbol.")]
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

        #endregion

    }
}
