/*
 * Adds to the round legend box a category title font and colour, a categorization setting, a
 * palette scales object, and the polar view's layout state: category header texts, margins, widths
 * and measured rectangles. Both constructors call InitializeMembers, so the category font and the
 * scales object exist before any property is read. The font and categorization setters send a
 * Layout change notification, while the colour and scales setters send change code 0. Dispose
 * releases the font and scales this box owns, and the scales are swapped through SetScales, which
 * leaves a non-null instance in place.
 */
using System;
using System.IO;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Runtime.Serialization.Formatters;

using Arction.RenderingEngine;
using Arction.Wpf.Charting.Views.ViewRound;


namespace Arction.Wpf.Charting.Views.ViewPolar
{
    #region LegendBoxPolar
    /// <summary>
	/// LegendBoxPolar shows the series names and line/point styles in a box.
	/// </summary>
    [Serializable]
    [TypeConverter(typeof(Arction.Wpf.Charting.TypeConverters.GeneralTypeConverter))]
    [Description("LegendBox shows the series names and line/point styles in a box.")]
    public class LegendBoxPolar : LegendBoxRound
    {
        #region Data members
        /// <summary>
        /// Owned by this box: it is created at construction, swapped through SetScales and disposed
        /// in Dispose.
        /// </summary>
        internal LegendBoxSurfaces m_scale = null;
        /// <summary>
        /// The setter never leaves this null; a null assignment is replaced with the default
        /// category font.
        /// </summary>
        internal WpfFont m_fontCategory;
        /// <summary>
        /// These three setting strings are excluded from binary serialization and start empty.
        /// </summary>
        [NonSerialized]
        internal string m_strFontSettingCategory = "";
        [NonSerialized]
        internal string m_strColorSettingCategory = "";
        [NonSerialized]
        internal string m_strPropertyScales = "";

        // Written from their callers (the polar legend layout and drawing, 011's and 025's names): the category
        // header texts (none by default: a header shows the text the user sets), the margins and widths of the box,
        // and its measured bounds and entry rectangle.
        internal string m_strAreaSeriesCategoryText = "";
        internal string m_strPolarLineSeriesCategoryText = "";
        internal string m_strSectorCategoryText = "";
        /// <summary>
        /// This inset is applied on each side of the rendered rectangle to form the entry rectangle
        /// in NeedsCalculationOfTextRects.
        /// </summary>
        internal int m_iLegendBoxMarginX = 4;
        internal int m_iLegendBoxMarginY = 4;
        internal int m_iTotalWidth;
        internal int m_iWidthMax;
        /// <summary>
        /// Null until NeedsCalculationOfTextRects runs; after that, each call rebuilds both
        /// rectangles from the rendered rectangle.
        /// </summary>
        internal Arction.RenderingDefinitions.RectangleRD? m_rectangleLegendBoxBounds;
        internal Arction.RenderingDefinitions.RectangleRD? m_rectEntry;

        /// <summary>
        /// OAC, PAC and QAC return the same three fields as cjktc, cjktd and cjkte, so each
        /// category text is readable under two names and neither set of accessors can write it.
        /// </summary>
        internal string OAC
        {
            get { return m_strAreaSeriesCategoryText; }
        }

        internal string PAC
        {
            get { return m_strPolarLineSeriesCategoryText; }
        }

        internal string QAC
        {
            get { return m_strSectorCategoryText; }
        }

        internal string cjktc
        {
            get { return m_strAreaSeriesCategoryText; }
        }

        internal string cjktd
        {
            get { return m_strPolarLineSeriesCategoryText; }
        }

        internal string cjkte
        {
            get { return m_strSectorCategoryText; }
        }

        /// <summary>Takes the box's drawn rectangle as its bounds and entry area.</summary>
        internal void NeedsCalculationOfTextRects(ViewPolar view)
        {
            // Example: a rendered rectangle at (10, 20) sized 100 by 50 with margins of 4 gives an
            // entry rectangle at (14, 24) sized 92 by 42. A width of 6 would give 6 - 8 = -2,
            // which is clamped to 0.
            System.Drawing.Rectangle rect = GetRenderedRect();
            m_rectangleLegendBoxBounds = new Arction.RenderingDefinitions.RectangleRD(rect.X, rect.Y, rect.Width, rect.Height);
            m_rectEntry = new Arction.RenderingDefinitions.RectangleRD(rect.X + m_iLegendBoxMarginX, rect.Y + m_iLegendBoxMarginY,
                System.Math.Max(0, rect.Width - 2 * m_iLegendBoxMarginX), System.Math.Max(0, rect.Height - 2 * m_iLegendBoxMarginY));
        }
        #endregion

        #region Series category

        /// <summary>
        /// Category font.
        /// </summary>
        [Description("Category font.")]
        public WpfFont CategoryFont
        {
            get
            {
                return m_fontCategory;
            }
            set
            {
                m_fontCategory = value;
                // Assigning null does not leave the font null, because a fresh default font is
                // created. The notification flags a Layout change.
                if (m_fontCategory == null)
                    CreateDefaultCategoryFont();
                NotifyChange(this, this, (uint)ChartSurfaceChange.Layout, "");
            }
        }

        /// <summary>
        /// Category title color.
        /// </summary>
        [Description("Category title color.")]
        [DefaultValue(typeof(System.Windows.Media.Color), "White")]
        public System.Windows.Media.Color CategoryColor
        {
            get
            {
                return ExtensionsClass.ToWpfColor(m_colorCategory);
            }
            set
            {
                // Stored as a System.Drawing colour in the field inherited from LegendBoxRound,
                // which the getter converts back to a WPF colour. The notification passes 0 rather
                // than the Layout flag.
                m_colorCategory = ExtensionsClass.ToWinFormsColor(value);
                NotifyChange(this, this, 0, "");
            }
        }
        #endregion

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="owner">Parent chart object.</param>
        public LegendBoxPolar(IChartNode owner)
            : base(owner)
        {
            InitializeMembers();
        }

        public LegendBoxPolar()
        {
            InitializeMembers();
        }

        void InitializeMembers()
        {
            // Neither step depends on the other; together they leave both fields non-null for the
            // getters.
            CreateDefaultCategoryFont();
            CreateScales();
        }

        private void CreateScales()
        {
            m_scale = new LegendBoxSurfaces(this);
        }

        internal override bool IsCategorized()
        {
            // Any categorization other than None counts as categorized.
            return (m_enumCategorization != PolarLegendBoxCategorization.None);
        }

        /// <summary>
        /// Release all allocated resources.
        /// </summary>
        /// <param name="disposing">True if disposing.</param>
        protected override void Dispose(bool disposing)
        {
            // The font and scales are disposed only on the disposing path, but the references are
            // cleared on both paths.
            if (disposing)
            {
                if (m_fontCategory != null)
                    m_fontCategory.Dispose();

                if (m_scale != null)
                    m_scale.Dispose();
            }

            m_fontCategory = null;

            m_scale = null;

            base.Dispose(disposing);
        }

        /// <summary>
        /// Assigns Strings object to object reference.
        /// </summary>
        /// <param name="newStrings">New Strings object.</param>
        private void SetScales(LegendBoxSurfaces newStrings)
        {
            // Disposing is skipped when the same instance is assigned again, so re-setting the
            // current scales does not destroy them.
            if (m_scale != newStrings && m_scale != null)
                m_scale.Dispose();

            m_scale = newStrings;

            // A non-null scales object is re-owned by this box. A null one is replaced by a newly
            // created set, so PaletteScales does not return null after a set.
            if (m_scale != null)
                m_scale.SetOwner(this);
            else
                CreateScales();
        }

        public override string ToString()
        {
            return "";
        }

        /// <summary>
        /// Categorization.
        /// </summary>
        [Description("Categorization.")]
        [DefaultValue(PolarLegendBoxCategorization.None)]
		public PolarLegendBoxCategorization Categorization
		{
			get
			{
				return m_enumCategorization;
			}
			set
			{
				// Setting the same value still sends a Layout notification, because there is no
				// equality check.
				m_enumCategorization = value;
                NotifyChange(this, this, (uint)ChartSurfaceChange.Layout, "");
			}
		}
        #region Series category

	
		/// <summary>
        /// Palatte scales.
        /// </summary>
        [Description("Palatte scales.")]
        public LegendBoxSurfaces PaletteScales
        {
            get
            {
                return m_scale;
            }

            set
            {
                // The change notification follows SetScales, so it is sent after the new instance
                // is owned by this box.
                SetScales(value);
                NotifyChange(this, this, 0, "");
            }
        }
		#endregion

        private void CreateDefaultCategoryFont()
        {
            m_fontCategory = FontFactory.Create(DefaultFonts.LegendBoxCategoryFont);
        }
	}
}
    #endregion
