/*
 * Adds polar-specific category styling and series-title mouse events to the shared legend box
 * behaviour from LegendBoxBase. Categorization, CategoryFont and CategoryColor are dependency
 * properties whose change callbacks copy the new value into the internal fields
 * m_enumCategorization, m_fontCategory and m_colorCategory. When the value really changed, each
 * callback then calls FQB. Both constructors run Construct, which installs a default bold category
 * font, and Dispose releases that font. Read-only properties expose value-label and units styling
 * held in inherited fields, converting System.Drawing colors to WPF colors.
 */
namespace Arction.WPF.LightningChartUltimate.Views.ViewPolar
{
    using System;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Media;

    using Arction.WPF.LightningChartUltimate.Data;
    using Arction.WPF.LightningChartUltimate.TypeConverters;
    using Arction.WPF.LightningChartUltimate.Views.ViewXY;

    using ConversionRoutines = Arction.WPF.LightningChartUltimate.Data.ConversionRoutines;

    using drawing = System.Drawing;
    using media = System.Windows.Media;

    /// <summary>
    /// Legend box shows the series names and line/point styles in a box.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(GeneralTypeConverter))]
    [Description("Legend box shows the series names and line/point styles in a box.")]
    public class LegendBoxPolar : LegendBoxBase
    {
        /// <summary>
        /// Font for the category text.
        /// </summary>
        internal WPFFont m_fontCategory = null;

        #region Event handlers

        /// <summary>
        /// Delegate for event SeriesTitleMouseMoveOverOn.
        /// </summary>
        /// <param name="series">The MouseMoveItem.</param>
        [Description("Delegate for event Zoomed.")]
        public delegate void SeriesTitleMouseMoveOverOnHandler(MouseMoveItem series);

        /// <summary>
        /// Mouse is moved over on series title.
        /// </summary>
        [Description("Mouse is moved over on series title.")]
        [Category("Chart")]
        [field: NonSerialized]
        public event SeriesTitleMouseMoveOverOnHandler SeriesTitleMouseMoveOverOn;

        /// <summary>
        /// Delegate for event SeriesTitleMouseMoveOverOff.
        /// </summary>
        /// <param name="series">The MouseMoveItem.</param>
        [Description("Delegate for event Zoomed.")]
        public delegate void SeriesTitleMouseMoveOverOffHandler(MouseMoveItem series);

        /// <summary>
        /// Mouse is moved over off series title.
        /// </summary>
        [Description("Mouse is moved over off series title.")]
        [Category("Chart")]
        [field: NonSerialized]
        public event SeriesTitleMouseMoveOverOffHandler SeriesTitleMouseMoveOverOff;

        #endregion

        #region Dependency properties

        /// <summary>
        /// Categorization property.
        /// </summary>
        public static readonly DependencyProperty CategorizationProperty =
            DependencyProperty.Register(
            SR.Get(SR.Polar_S1676), 
            typeof(PolarLegendBoxCategorization), 
            typeof(LegendBoxPolar), 
            new PropertyMetadata(
                PolarLegendBoxCategorization.None,
                new PropertyChangedCallback(CategorizationChanged)));

        /// <summary>
        /// CategoryFont property.
        /// </summary>
        public static readonly DependencyProperty CategoryFontProperty =
            DependencyProperty.Register(
            SR.Get(SR.Polar_S1700),
                typeof(WPFFont),
                typeof(LegendBoxPolar),
                new PropertyMetadata(null, new PropertyChangedCallback(CategoryFontChanged)));

        /// <summary>
        /// CategoryColor property.
        /// </summary>
        public static readonly DependencyProperty CategoryColorProperty =
            DependencyProperty.Register(
            SR.Get(SR.Polar_S1725),
                typeof(Color),
                typeof(LegendBoxPolar),
                new PropertyMetadata(Colors.White, new PropertyChangedCallback(CategoryColorChanged)));

        #endregion

        #region Fields

        /// <summary>
        /// Color of the category title.
        /// </summary>
        internal drawing.Color m_colorCategory = DefaultColors.LegendBoxPolarCategory;

        /// <summary>
        /// Categorization method.
        /// </summary>
        internal PolarLegendBoxCategorization m_enumCategorization = PolarLegendBoxCategorization.None;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="owner">Series owner chart.</param>
        public LegendBoxPolar(IChartNode owner)
            : base(owner)
        {
            // Runs the base setup and then creates the default category font, so the font field is
            // non-null right after construction.
            this.Construct();
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public LegendBoxPolar()
        {
            // Runs the same setup as the owner constructor; CreateInstanceCore relies on this path
            // when the instance is cloned.
            this.Construct();
        }
        #endregion

        #region Properties

        /// <summary>
        /// Categorization property.
        /// </summary>
        [DefaultValue(PolarLegendBoxCategorization.None)]
        [Description("Gets or sets categorization. This is a dependency property.")]
        public PolarLegendBoxCategorization Categorization
        {
            get
            {
                // Reads the dependency property store, not m_enumCategorization; the callback
                // keeps the two in step.
                return (PolarLegendBoxCategorization)this.GetValue(CategorizationProperty);
            }

            set
            {
                this.SetValue(CategorizationProperty, value);
            }
        }

        /// <summary>
        /// CategoryFont property.
        /// </summary>
        [Description("Gets or sets category font. This is a dependency property.")]
        public WPFFont CategoryFont
        {
            get
            {
                return (WPFFont)this.GetValue(CategoryFontProperty);
            }

            set
            {
                this.SetValue(CategoryFontProperty, value);
            }
        }

        /// <summary>
        /// CategoryColor property.
        /// </summary>
        [DefaultValue(typeof(media.Color), "White")]
        [Description("Gets or sets category title color. This is a dependency property.")]
        public media.Color CategoryColor
        {
            get
            {
                return (media.Color)this.GetValue(CategoryColorProperty);
            }

            set
            {
                this.SetValue(CategoryColorProperty, value);
            }
        }
        #endregion

        #region Property changed handlers

        /// <summary>
        /// Categorization property changed.
        /// </summary>
        /// <param name="d">Dependency property.</param>
        /// <param name="e">Event arguments.</param>
        internal static void CategorizationChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The callback is registered only for this class's own property, so the cast matches
            // that owner type.
            LegendBoxPolar view = (LegendBoxPolar)d;
            PolarLegendBoxCategorization value = (PolarLegendBoxCategorization)e.NewValue;
            // Equal values return early, so FQB is not called when nothing changed.
            if (view.m_enumCategorization == value)
            {
                return;
            }

            view.m_enumCategorization = value;
            // Passes the same argument as the font change and a different one from the color
            // change.
            view.FQB(16);
        }

        /// <summary>
        /// CategoryFont property changed.
        /// </summary>
        /// <param name="d">Dependency property.</param>
        /// <param name="e">Event arguments.</param>
        internal static void CategoryFontChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            LegendBoxPolar view = (LegendBoxPolar)d;
            WPFFont value = (WPFFont)e.NewValue;
            // Returns early only when the same non-null font is set again. Setting null while the
            // field is already null still reaches the FQB call.
            if (view.m_fontCategory == value && value != null)
            {
                return;
            }

            // The legend box owns the font held in the field, so a replaced font is disposed here.
            // A caller must not go on using a font after assigning a different one.
            if (view.m_fontCategory != null)
            {
                view.m_fontCategory.Dispose();
            }

            view.m_fontCategory = value;

            if (value != null)
            {
                // Attaches the new font to this legend box as its owner, in the same way as the
                // default font.
                value.SetSubNodeOwners(view);
            }

            view.FQB(16);
        }

        /// <summary>
        /// CategoryColor property changed.
        /// </summary>
        /// <param name="d">Dependency property.</param>
        /// <param name="e">Event arguments.</param>
        internal static void CategoryColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            LegendBoxPolar view = (LegendBoxPolar)d;
            // Converts to System.Drawing.Color before comparing, because the field stores that
            // type. The field starts at DefaultColors.LegendBoxPolarCategory, not at the White
            // default of the property, and only changes here.
            drawing.Color value = ConversionRoutines.drawingColorFromWPFColor((Color)e.NewValue);
            if (view.m_colorCategory == value)
            {
                return;
            }

            view.m_colorCategory = value;
            // Calls FQB with a different argument from the categorization and font callbacks.
            view.FQB(0);
        }
        #endregion

        /// <summary>
        /// Create default font for category text.
        /// </summary>
        private void CreateCategoryTextFont()
        {
            // Default: generic sans-serif, size 10, bold.
            this.m_fontCategory = new WPFFont(drawing.FontFamily.GenericSansSerif, 10, drawing.FontStyle.Bold);
            this.m_fontCategory.SetSubNodeOwners(this);
            // The field is assigned before SetCurrentValue. When CategoryFontChanged runs, it sees
            // the same non-null font already in the field and returns early, so it neither
            // disposes the new font nor calls FQB. SetCurrentValue leaves any existing property
            // binding in place.
            this.SetCurrentValue(CategoryFontProperty, this.m_fontCategory);
        }

        /// <summary>
        /// Gets series value label font.
        /// </summary>
        [Browsable(false)]
        [Description("Series value label font.")]
        public WPFFont ValueLabelFont
        {
            get
            {
                // Returns the inherited field directly, so no copy is made and there is no setter.
                return this.m_fontValueText;
            }
        }

        /// <summary>
        /// Gets series value label color.
        /// </summary>
        [Browsable(false)]
        [Description("Series value label color.")]
        public media.Color ValueLabelColor
        {
            get
            {
                // Converts the inherited System.Drawing color to a WPF color on each read.
                return ConversionRoutines.wpfColorFromDrawingColor(this.m_colorSeriesValue);
            }
        }

        /// <summary>
        /// Gets units font.
        /// </summary>
        [Browsable(false)]
        [Description("Units text font.")]
        public WPFFont UnitsFont
        {
            get
            {
                // Returns the inherited units font object without copying it.
                return this.m_fontUnitsText;
            }
        }

        /// <summary>
        /// Gets units color.
        /// </summary>
        [Browsable(false)]
        [Description("Units text color.")]
        [DefaultValue(typeof(media.Color), "White")]
        public media.Color UnitsColor
        {
            get
            {
                // Converts on each read; the DefaultValue attribute only informs designers,
                // because the property has no setter.
                return ConversionRoutines.wpfColorFromDrawingColor(this.m_colorUnits);
            }
        }

        /// <summary>
        /// Create new instance.
        /// </summary>
        /// <returns>LegendBoxPolar.</returns>
        protected override Freezable CreateInstanceCore()
        {
            // Freezable calls this to make new instances, for example when cloning. The
            // parameterless constructor runs Construct, so a new instance starts with its own
            // default category font.
            return new LegendBoxPolar();
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        protected override void Construct()
        {
            // Base setup comes first; the category font is created after it.
            base.Construct();
            this.CreateCategoryTextFont();
        }

        /// <summary>
        /// Disposes the legend box.
        /// </summary>
        public override void Dispose()
        {
            // The base part is released first, and then the category font owned by this class.
            base.Dispose();
            if (this.m_fontCategory != null)
            {
                // The field is set to null after disposing, so a second Dispose call skips this
                // block.
                this.m_fontCategory.Dispose();
                this.m_fontCategory = null;
            }
        }

        /// <summary>
        /// Mouse move event emitter.
        /// </summary>
        /// <param name="on">On or off.</param>
        /// <param name="item">MouseMoveItem.</param>
        internal void FireSeriesTitleMouseMoveOn(bool on, Arction.WPF.LightningChartUltimate.Views.ViewPolar.MouseMoveItem item)
        {
            // A true value raises SeriesTitleMouseMoveOverOn, and false raises
            // SeriesTitleMouseMoveOverOff.
            if (on)
            {
                // The null check covers the case where no handler is attached; the handler list is
                // also not serialized.
                if (this.SeriesTitleMouseMoveOverOn != null)
                {
                    this.SeriesTitleMouseMoveOverOn(item);
                }
            }
            else
            {
                // Same check for the off event, so the call is harmless when nothing is
                // subscribed.
                if (this.SeriesTitleMouseMoveOverOff != null)
                {
                    this.SeriesTitleMouseMoveOverOff(item);
                }
            }
        }

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>A string that represents the current object.</returns>
        public override string ToString()
        {
            // Always returns an empty string, whatever the state of the object.
            return string.Empty;
        }
    }
}
