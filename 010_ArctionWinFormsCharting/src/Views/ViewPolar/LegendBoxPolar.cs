/*
 * Holds the settings a polar legend box adds to its round base: a categorization mode, a category
 * font and color, and a palette-scale object. Both constructors run Construct, so the default
 * category font and a LegendBoxSurfaces owned by this box exist before any property is read. Each
 * property setter stores its value and then calls WEC: the categorization and font setters pass
 * 16u, and the color and scales setters pass 0. Dispose releases the font and the scales this box
 * holds.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using Arction.WinForms.Charting.Views.ViewRound;

namespace Arction.WinForms.Charting.Views.ViewPolar
{
    /// <summary>
    /// A class that provides the properties for the polar LegendBox.
    /// </summary>
    [Serializable]
    [Description("LegendBox shows the series names and line/point styles in a box.")]
    [TypeConverter(typeof(Arction.WinForms.Charting.TypeConverters.GeneralTypeConverter))]
    public partial class LegendBoxPolar : LegendBoxRound
    {
        #region declarations
        [NonSerialized]
        internal string TAG_Polar = A.HM.C(38453);
        [NonSerialized]
        internal string TAG_Surface = A.HM.C(38476);
        [NonSerialized]
        internal string TAG_Scale = A.HM.C(38497);

        internal LegendBoxSurfaces m_scale;
        internal Font m_fontCategory;
        #endregion
        public LegendBoxPolar(IChartNode owner) : base(owner)
        {
            Construct();
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public LegendBoxPolar()
        {
            Construct();
        }
        void Construct()
        {
            FontDefault();

            m_scale = new LegendBoxSurfaces(this);
        }
        /// <summary>
        /// True for every Categorization value except None.
        /// </summary>
        internal override bool JFC() { return m_enumCategorization != PolarLegendBoxCategorization.None; }

        #region destructor
        /// <summary>
        /// Releases all unmanaged resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (m_fontCategory != null)
                    m_fontCategory.Dispose();
                if (m_scale != null)
                    m_scale.Dispose();
            }
            // Both fields are nulled even when disposing is false, so later reads see null and not
            // a disposed object.
            m_fontCategory = null;
            m_scale = null;
            base.Dispose(disposing);
        }
        #endregion
        /// <summary>
        /// The old scales are disposed only when a different object is assigned, so reassigning the
        /// same instance keeps it alive. A null value is replaced with a new default
        /// LegendBoxSurfaces, so m_scale is never null after this call.
        /// </summary>
        void PaletteScalesSet(LegendBoxSurfaces val)
        {
            if (m_scale != val)
            {
                if (m_scale != null)
                    m_scale.Dispose();
            }
            m_scale = val;
            // A non-null value is passed this box through YEC before use.
            if (m_scale != null)
                m_scale.YEC(this);
            else
                CreateDefaultScales();
        }

        public override string ToString()
        {
            return "";
        }
        #region JG
        /// <summary>
        /// Categorization.
        /// </summary>
        [Description("Categorization."),
            DefaultValue(PolarLegendBoxCategorization.None)]
        public PolarLegendBoxCategorization Categorization
        {
            get { return m_enumCategorization; }
            set
            {
                m_enumCategorization = value;
                WEC(this, this, 16u, "");
            }
        }
        /// <summary>
        /// Category font.
        /// </summary>
        [Description("Category font.")]
        public Font CategoryFont
        {
            get { return m_fontCategory; }
            set
            {
                // The given font is kept by reference, and Dispose disposes it along with this
                // box.
                m_fontCategory = value;
                // Assigning null restores the default font rather than leaving the field empty.
                if (m_fontCategory == null)
                    FontDefault();
                WEC(this, this, 16u, "");
            }
        }
        /// <summary>
        /// Category title color.
        /// </summary>
        [Description("Category title color."),
            DefaultValue(typeof(Color), "White")]
        public Color CategoryColor
        {
            get { return m_colorCategory; }
            set
            {
                m_colorCategory = value;
                WEC(this, this, 0, "");
            }
        }

        /// <summary>
        /// Palatte scales.
        /// </summary>
        [Description("Palatte scales.")]
        public LegendBoxSurfaces PaletteScales
        {
            get { return m_scale; }
            set
            {
                // The value goes through PaletteScalesSet first, so the old scales are disposed or
                // a default is created before WEC runs.
                PaletteScalesSet(value);
                WEC(this, this, 0, "");
            }
        }
        void FontDefault()
        {
            m_fontCategory = A.EB.C(A.DB.EC);
        }
        void CreateDefaultScales()
        {
            m_scale = new LegendBoxSurfaces(this);
        }
        #endregion
    }
}
