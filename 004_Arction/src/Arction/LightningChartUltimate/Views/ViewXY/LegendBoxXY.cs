using System;
using System.Drawing;
using System.ComponentModel;


using Arction.LightningChartUltimate;
using Arction.LightningChartUltimate.SeriesXY;

namespace Arction.LightningChartUltimate.Views.ViewXY
{
    /// <summary>
    /// XY view legend box.
    /// </summary>
    [TypeConverter(typeof(Arction.LightningChartUltimate.TypeConverters.GeneralTypeConverter))]
    [Serializable()]
    [Description("Legend box shows the series names and line/point styles in a box.")]
    public class LegendBoxXY : LegendBoxBase
    {
        // Event.
        /// <summary>
        /// Delegate for event SeriesTitleMouseMoveOverOn.
        /// </summary>
        [Description("Delegate for event Zoomed.")]
        public delegate void SeriesTitleMouseMoveOverOnHandler(SeriesBaseXY series);
        
        /// <summary>
        /// Delegate for event SeriesTitleMouseMoveOverOff.
        /// </summary>
        [Description("Delegate for event Zoomed.")]
        public delegate void SeriesTitleMouseMoveOverOffHandler(SeriesBaseXY series);
        
        /// <summary>
        /// Mouse moves over series title.
        /// </summary>
        [NonSerialized()]
        private SeriesTitleMouseMoveOverOnHandler m_delegateOnMouseMoveOver;
        
        /// <summary>
        /// Mouse moves off series title.
        /// </summary>
        [NonSerialized()]
        private SeriesTitleMouseMoveOverOffHandler m_delegateOnMouseMoveOff;
        
        /// <summary>
        /// Mouse moves over series title.
        /// </summary>
        [Category("Chart")]
        [Description("Mouse is moved over on series title.")]
        public event SeriesTitleMouseMoveOverOnHandler SeriesTitleMouseMoveOverOn
        {
            add
            {
                // Subscribers are kept in private NonSerialized delegate fields. They are never
                // written out, are null after deserialization, and must be attached again.
                m_delegateOnMouseMoveOver += value;
            }
            remove
            {
                m_delegateOnMouseMoveOver -= value;
            }
        }

        /// <summary>
        /// Mouse moves off series title.
        /// </summary>
        [Category("Chart")]
        [Description("Mouse is moved over off series title.")]
        public event SeriesTitleMouseMoveOverOffHandler SeriesTitleMouseMoveOverOff
        {
            add
            {
                m_delegateOnMouseMoveOff += value;
            }
            remove
            {
                m_delegateOnMouseMoveOff -= value;
            }
        }

        /// <summary>
        /// Items categorization.
        /// </summary>
        internal LegendBoxCategorization m_enumCategorization;

        /// <summary>
        /// Categories title color.
        /// </summary>
        internal System.Drawing.Color m_colorCategory = DefaultColors.LegendBoxCategory;

        /// <summary>
        /// Category title font.
        /// </summary>
        internal System.Drawing.Font m_fontCategory;

        /// <summary>
        /// Intensity scales.
        /// </summary>
        internal LegendBoxSurfaces m_legendBoxIntensityScale;



        #region Construction

        /// <summary>
        /// Constructor.
        /// </summary>
        public LegendBoxXY()
        {
            Construct();
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public LegendBoxXY(IChartNode owner)
            :
            base(owner)
        {
            Construct();
        }

        /// <summary>
        /// Initial category font. Create this function to be able to restore initial font.
        /// </summary>
        private void _Internal_InitCategoryFont()
        {
            // A new Font is created on each call. The font held before is not disposed here.
            m_fontCategory = new Font(FontFamily.GenericSansSerif, 10f, FontStyle.Bold);
        }

        /// <summary>
        /// Initial intensity scales. Create this function to be able to restore initial scales.
        /// </summary>
        private void _Internal_Init_Intensity_Scales()
        {
            // Creates a fresh scales object with this legend box as its owner.
            m_legendBoxIntensityScale = new LegendBoxSurfaces(this);
        }

        /// <summary>
        /// Construct chart box.
        /// </summary>
        protected override void Construct()
        {
            // Base construction runs first, so the visibility and position set below replace
            // whatever the base assigned.
            base.Construct();

            // Construct properties.
            _Internal_InitCategoryFont();
            _Internal_Init_Intensity_Scales();

            // Box is visible by default.
            m_bVisible = true;

            // Default position is down-right.
            m_position = LegendBoxPosition.BottomRight;
        }
        #endregion

        /// <summary>
        /// Create offset object.
        /// </summary>
        protected override void CreateOffset()
        {
            base.CreateOffset();
            // The offset object exists only after base.CreateOffset has run, so the defaults are
            // written afterwards.
            m_offset.m_iX = -50;
            m_offset.m_iY = -100;
        }

        /// <summary>
        /// Dispose object.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();

            // Dispose category font.
            if (m_fontCategory != null)
            {
                // Disposes whatever font is held, including one assigned through CategoryFont.
                // Nulling the field makes a repeated call skip it.
                m_fontCategory.Dispose();
                m_fontCategory = null;
            }
        }

        /// <summary>
        /// Set value to m_legendBoxIntensityScale or restore to default.
        /// </summary>
        private void _Internal_SetLegendBoxIntensityScale(LegendBoxSurfaces scaleObject)
        {
            m_legendBoxIntensityScale = scaleObject;
            // A non-null object is given this box as its owner. Null is replaced with a new
            // default, so the property never holds null.
            if (m_legendBoxIntensityScale != null)
                m_legendBoxIntensityScale.SetSubNodeOwners(this);
            else
                _Internal_Init_Intensity_Scales();
        }

        /// <summary>
        /// Mouse moves.
        /// </summary>
        /// <param name="bOn">True when the mouse moves over the title, false when it moves off.</param>
        /// <param name="series">Series of the title.</param>
        internal void Internal_OnMouseEntersSeriesTitle(bool bOn, SeriesBaseXY series)
        {
            // A delegate field is null when nobody has subscribed, hence the checks. Handlers run
            // synchronously on the calling thread.
            if (bOn)
            {
                if (m_delegateOnMouseMoveOver != null) m_delegateOnMouseMoveOver(series);
            }
            else
            {
                if (m_delegateOnMouseMoveOff != null) m_delegateOnMouseMoveOff(series);
            }
        }

        /// <summary>
        /// ToString
        /// </summary>
        public override string ToString()
        {
            return ("");
        }

        #region Auto-Properties

        /// <summary>
        /// Items categorization.
        /// </summary>
        [DefaultValue(LegendBoxCategorization.None)]
        [Description("Items categorization.")]
        public LegendBoxCategorization Categorization
        {
            get
            {
                return m_enumCategorization;
            }
            set
            {
                m_enumCategorization = value;

                ChildPropertyChanged(this, this, 16u, "");
            }
        }

        /// <summary>
        /// Category title font.
        /// </summary>
        [Description("Category font.")]
        public System.Drawing.Font CategoryFont
        {
            get
            {
                return m_fontCategory;
            }
            set
            {
                m_fontCategory = value;
                // Null restores the default bold 10 pt sans-serif font, so the property never
                // returns null. The replaced font is not disposed here.
                if (m_fontCategory == null)
                    _Internal_InitCategoryFont();

                ChildPropertyChanged(this, this, 16u, "");
            }
        }

        /// <summary>
        /// Category title color.
        /// </summary>
        [DefaultValue(typeof(System.Drawing.Color), "White")]
        [Description("Category title color.")]
        public System.Drawing.Color CategoryColor
        {
            get
            {
                return m_colorCategory;
            }
            set
            {
                m_colorCategory = value;
                ChildPropertyChanged(this, this, 0u, "");
            }
        }

        /// <summary>
        /// Intensity scales.
        /// </summary>
        [Description("Intensity scales.")]
        public LegendBoxSurfaces IntensityScales
        {
            get
            {
                return m_legendBoxIntensityScale;
            }
            set
            {
                _Internal_SetLegendBoxIntensityScale(value);
                ChildPropertyChanged(this, this, 0u, "");
            }
        }
        #endregion
    }
}
