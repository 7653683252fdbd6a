/*
 * Holds the settings of a surface legend box scale as WPF dependency properties: visibility,
 * border width and color, two size dimensions, grid size and title position. Each setting is
 * mirrored into an internal System.Drawing or primitive field. Each change callback casts the
 * sender, converts the new value to the field's type and returns early when the field already
 * holds it. Otherwise it stores the value and calls PropertyChanged with a numeric code, 0 for the
 * border color and 16 for every other setting. The fields start from their own initializers and
 * follow the properties only after a callback has run.
 */
using System;
using System.ComponentModel;

using Arction.Wpf.SemibindableCharting.TypeConverters;
using ConversionRoutines = Arction.Wpf.SemibindableCharting.TypeConverters.ConversionRoutines;

using System.Windows;
using System.Runtime.CompilerServices;

using DMedia = System.Drawing;
using WMedia = System.Windows.Media;

namespace Arction.Wpf.SemibindableCharting.Views
{
    /// <summary>
    /// A ChartNode that overrides CreateInstanceCore, so WPF's Freezable machinery can create and
    /// clone it.
    /// </summary>
    [Serializable()]
    [TypeConverterAttribute(typeof(GeneralTypeConverter))]
    [DescriptionAttribute("LegendBox shows the series names and drawing styles in a box.")]
    public class LegendBoxSurfaces : ChartNode
    {
        #region Fields (7)

        /// <summary>
        /// Cached copies of the dependency properties below, written by the change callbacks in
        /// this class. m_bVisible and m_iScaleBorderWidth share this line.
        /// </summary>
        internal Boolean m_bVisible = true; internal Int32 m_iScaleBorderWidth = 1;
        internal Int32 m_iScaleSizeDim1 = 200;
        internal Int32 m_iScaleSizeDim2 = 40;
        /// <summary>
        /// Stored as a System.Drawing color; each WPF color is converted when it changes. The field
        /// starts at Black, while the property's registered default is
        /// DefaultColors.LegendBoxTextWpf.
        /// </summary>
        internal DMedia.Color m_scaleBorderColor = DMedia.Color.Black;
        /// <summary>
        /// Integer pixel grid; the WPF Size property is truncated into it.
        /// </summary>
        internal DMedia.Size m_sizeGrid = new DMedia.Size(4, 4);
        internal Arction.Wpf.SemibindableCharting.Views.SurfaceLegendBoxTitlePosition m_surfaceScaleTitlePosition =
            Arction.Wpf.SemibindableCharting.Views.SurfaceLegendBoxTitlePosition.Top;
        #endregion

        #region Constructors (2)

        public LegendBoxSurfaces()
            : base()
        { }

        /// <summary>
        /// Passes the owning legend box on to the ChartNode constructor.
        /// </summary>
        public LegendBoxSurfaces(LegendBoxBase legendBox)
            : base(legendBox)
        { }
        #endregion

        #region Methods (9)

        #region Protected

        /// <summary>
        /// Adds nothing of its own; all cleanup is in the base class.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        #endregion

        #region Public

        public override String ToString()
        {
            // Always returns an empty string instead of the type name that object.ToString would
            // give.
            return "";
        }
        #endregion

        #region Internal

        /// <summary>
        /// WPF invokes this callback only when the effective value changes, so the registered
        /// default of 200 alone never triggers it. The early return skips PropertyChanged when the
        /// field already holds the value.
        /// </summary>
        internal static void ScaleSizeDim1Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            LegendBoxSurfaces me = (LegendBoxSurfaces)d;
            int newValue = (int)e.NewValue;

            if (me.m_iScaleSizeDim1 == newValue) return;

            me.m_iScaleSizeDim1 = newValue;
            me.PropertyChanged(16u, null);
        }

        internal static void ScaleSizeDim2Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            LegendBoxSurfaces me = (LegendBoxSurfaces)d;
            int newValue = (int)e.NewValue;
            if (me.m_iScaleSizeDim2 == newValue) return;

            me.m_iScaleSizeDim2 = newValue;
            me.PropertyChanged(16u, null);
        }

        internal static void ScaleBorderColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            LegendBoxSurfaces me = (LegendBoxSurfaces)d;
            // The value is converted before the comparison, so the equality test compares
            // System.Drawing colors. This is the only callback that passes code 0.
            DMedia.Color newColor = ConversionRoutines.ConvertWMColorToDMColor((WMedia.Color)e.NewValue);
            if (me.m_scaleBorderColor == newColor) return;

            me.m_scaleBorderColor = newColor;
            me.PropertyChanged(0u, null);
        }
        internal static void ScaleBorderWidthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            LegendBoxSurfaces me = (LegendBoxSurfaces)d;
            int newValue = (int)e.NewValue;
            if (me.m_iScaleBorderWidth == newValue) return;

            me.m_iScaleBorderWidth = newValue;
            me.PropertyChanged(16u, null);
        }

        internal static void SizeGridChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            LegendBoxSurfaces me = (LegendBoxSurfaces)d;
            // Width and height are cast to int, which truncates fractions. For example, 4.7 by 3.2
            // becomes 4 by 3, and a change from 4.2 to 4.7 leaves the field at 4 and raises
            // nothing.
            Size newValue = (Size)e.NewValue;
            int width = (int)newValue.Width;
            int height = (int)newValue.Height;
            if (me.m_sizeGrid.Width == width && me.m_sizeGrid.Height == height) return;

            // m_sizeGrid is a struct field, so it is updated in place member by member.
            me.m_sizeGrid.Width = width;
            me.m_sizeGrid.Height = height;
            me.PropertyChanged(16u, null);
        }

        internal static void TitlePositionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            LegendBoxSurfaces me = (LegendBoxSurfaces)d;
            SurfaceLegendBoxTitlePosition newValue = (SurfaceLegendBoxTitlePosition)e.NewValue;

            // Enum values are compared directly, so re-setting the same position raises nothing.
            if (me.m_surfaceScaleTitlePosition == newValue) return;

            me.m_surfaceScaleTitlePosition = newValue;
            me.PropertyChanged(16u, null);
        }

        internal static void VisibleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            LegendBoxSurfaces me = (LegendBoxSurfaces)d;
            bool newValue = (bool)e.NewValue;
            if (me.m_bVisible == newValue) return;

            me.m_bVisible = newValue;
            me.PropertyChanged(16u, null);
        }
        #endregion
        #endregion

        #region Properties

        #region Public

        /// <summary>
        /// Gets or sets scale size in pixels, primary dimension.
        /// 
        /// This is a dependency property.
        /// </summary>
        [DescriptionAttribute("Gets or sets scale size in pixels, primary dimension. This is a dependency property.")]
        [DefaultValue(200)]
        public int ScaleSizeDim1
        {
            // Reads the dependency property, not m_iScaleSizeDim1; the two agree once the callback
            // has run.
            get { return (int)GetValue(ScaleSizeDim1Property); }
            set { SetValue(ScaleSizeDim1Property, value); }
        }
        /// <summary>
        /// Registered with default 200 and ScaleSizeDim1Changed, which copies new values into
        /// m_iScaleSizeDim1.
        /// </summary>
        public static readonly DependencyProperty ScaleSizeDim1Property = DependencyProperty.Register(global::A.FN.C(79738),
                    typeof(int),
                    typeof(LegendBoxSurfaces),
                    new PropertyMetadata(200, ScaleSizeDim1Changed));

        /// <summary>
        /// Gets or sets scale size in pixels, secondary dimension.
        /// 
        /// This is a dependency property.
        /// </summary>
        [DescriptionAttribute("Gets or sets scale size in pixels, secondary dimension. This is a dependency property.")]
        [DefaultValue(40)]
        public int ScaleSizeDim2
        {
            get { return (int)GetValue(ScaleSizeDim2Property); }
            set { SetValue(ScaleSizeDim2Property, value); }
        }
        public static readonly DependencyProperty ScaleSizeDim2Property = DependencyProperty.Register(global::A.FN.C(79765),
                    typeof(int),
                    typeof(LegendBoxSurfaces),
                    new PropertyMetadata(40, ScaleSizeDim2Changed));

        /// <summary>
        /// Gets or sets scale border color.
        /// 
        /// This is a dependency property.
        /// </summary>
        [DescriptionAttribute("Gets or sets scale border color. This is a dependency property.")]
        [DefaultValue(typeof(WMedia.Color), "Black")]
        public WMedia.Color ScaleBorderColor
        {
            get { return (WMedia.Color)GetValue(ScaleBorderColorProperty); }
            set { SetValue(ScaleBorderColorProperty, value); }
        }
        /// <summary>
        /// Registered default is DefaultColors.LegendBoxTextWpf. m_scaleBorderColor keeps its Black
        /// initializer until a value different from that default is set.
        /// </summary>
        public static readonly DependencyProperty ScaleBorderColorProperty = DependencyProperty.Register(global::A.FN.C(79792),
                    typeof(WMedia.Color),
                    typeof(LegendBoxSurfaces),
                    new PropertyMetadata(DefaultColors.LegendBoxTextWpf, ScaleBorderColorChanged));

        /// <summary>
        /// Gets or sets scale border width.
        /// 
        /// This is a dependency property.
        /// </summary>
        [DescriptionAttribute("Gets or sets scale border width. This is a dependency property.")]
        [DefaultValue(1)]
        public int ScaleBorderWidth
        {
            get { return (int)GetValue(ScaleBorderWidthProperty); }
            set { SetValue(ScaleBorderWidthProperty, value); }
        }
        public static readonly DependencyProperty ScaleBorderWidthProperty = DependencyProperty.Register(global::A.FN.C(79825),
                    typeof(int),
                    typeof(LegendBoxSurfaces),
                    new PropertyMetadata(1, ScaleBorderWidthChanged));

        /// <summary>
        /// Gets or sets scale grid size in pixels.
        /// 
        /// This is a dependency property.
        /// </summary>
        [DescriptionAttribute("Gets or sets scale grid size in pixels. This is a dependency property.")]
        public Size SizeGrid
        {
            get { return (Size)GetValue(SizeGridProperty); }
            set { SetValue(SizeGridProperty, value); }
        }
        /// <summary>
        /// Registered default is default(Size), 0 by 0, while m_sizeGrid starts at 4 by 4. Setting
        /// SizeGrid to 0 by 0 before any other value does not fire the callback, so the field stays
        /// 4 by 4.
        /// </summary>
        public static readonly DependencyProperty SizeGridProperty = DependencyProperty.Register(global::A.FN.C(79858),
                  typeof(Size),
                  typeof(LegendBoxSurfaces),
                  new PropertyMetadata(default(Size), SizeGridChanged));

        /// <summary>
        /// Gets or sets scale title position.
        /// 
        /// This is a dependency property.
        /// </summary>
        [DescriptionAttribute("Gets or sets scale title position. This is a dependency property.")]
        [DefaultValue(SurfaceLegendBoxTitlePosition.Top)]
        public SurfaceLegendBoxTitlePosition TitlePosition
        {
            get { return (SurfaceLegendBoxTitlePosition)GetValue(TitlePositionProperty); }
            set { SetValue(TitlePositionProperty, value); }
        }
        public static readonly DependencyProperty TitlePositionProperty = DependencyProperty.Register(global::A.FN.C(79875),
                    typeof(SurfaceLegendBoxTitlePosition),
                    typeof(LegendBoxSurfaces),
                    new PropertyMetadata(SurfaceLegendBoxTitlePosition.Top, TitlePositionChanged));

        /// <summary>
        /// Show/hide scale.
        /// 
        /// This is a dependency property.
        /// </summary>
        [DescriptionAttribute("Show/hide scale. This is a dependency property.")]
        [DefaultValue(true)]
        public bool Visible
        {
            get { return (bool)GetValue(VisibleProperty); }
            set { SetValue(VisibleProperty, value); }
        }
        /// <summary>
        /// Registered default true matches m_bVisible's initializer, so the two agree before any
        /// change.
        /// </summary>
        public static readonly DependencyProperty VisibleProperty = DependencyProperty.Register(global::A.FN.C(1532),
                    typeof(bool),
                    typeof(LegendBoxSurfaces),
                    new PropertyMetadata(true, VisibleChanged));
        #endregion

        #region Protected

        /// <summary>
        /// Freezable requires this override for cloning. The new instance starts with the
        /// registered defaults and the field initializers.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new LegendBoxSurfaces();
        }
        #endregion
        #endregion
    }
}
