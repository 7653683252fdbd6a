using System;
using System.Runtime.Serialization;
using System.Windows;
using System.Windows.Media;
using Arction.Wpf.Charting.TypeConverters;
using System.ComponentModel;

using drw = System.Drawing;

namespace Arction.Wpf.Charting.Views.ViewXY
{
    /// <summary>
    /// Error bar settings.
    /// </summary>    
    [Serializable]
    [TypeConverter(typeof(GeneralTypeConverter))]
    [Description("Error bar settings.")]
    public partial class ErrorBarSettings : ChartNode
    {
        #region CONSTRUCTORS
        /// <summary>
        /// Default constructor.
        /// </summary>
        public ErrorBarSettings() { }

        /// <summary>
        /// Constructor with owner initialization.
        /// </summary>
        /// <param name="owner">Owner chart object.</param>
        public ErrorBarSettings(IChartNode owner)
            : base(owner) { }
        #endregion

        #region PROPERTIES

        #region DEPENDENCY PROPERTIES
        /// <summary>
        /// Show X error. This is a dependency property.
        /// </summary>            
        public static readonly DependencyProperty ShowXErrorProperty =
            DependencyProperty.Register("ShowXError", typeof(bool),
            typeof(ErrorBarSettings), new PropertyMetadata(false, ShowXErrorChanged));
        /// <summary>
        /// Gets or sets a value indicating whether the X error is shown. This is a dependency property.
        /// </summary>                    
        [Description("Show X error.")]
        [DefaultValue(false)]
        public bool ShowXError
        {
            get { return (bool)GetValue(ShowXErrorProperty); }
            set { SetValue(ShowXErrorProperty, value); }
        }
        internal bool m_bShowXError = false;
        /// <summary>
        /// Mirrors ShowXError in a plain field so rendering can read it without going through the
        /// dependency property system. The equality check skips redundant notifications when WPF
        /// re-raises the same value.
        /// </summary>
        internal static void ShowXErrorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ErrorBarSettings ctrl = (ErrorBarSettings)d;
            bool v = (bool)e.NewValue;
            // Returning early on an unchanged value keeps the owner chart from redrawing when
            // nothing visible differs.
            if (ctrl.m_bShowXError == v) return;
            ctrl.m_bShowXError = v;
            ctrl.NotifyOwnerChart(0);
        }

        /// <summary>
        /// Show Y error. This is a dependency property.
        /// </summary>                
        public static readonly DependencyProperty ShowYErrorProperty =
            DependencyProperty.Register("ShowYError", typeof(bool),
            typeof(ErrorBarSettings), new PropertyMetadata(false, ShowYErrorChanged));
        /// <summary>
        /// Gets or sets a value indicating whether the Y error is shown. This is a dependency property.
        /// </summary>                    
        [Description("Show Y error.")]
        [DefaultValue(false)]
        public bool ShowYError
        {
            get { return (bool)GetValue(ShowYErrorProperty); }
            set { SetValue(ShowYErrorProperty, value); }
        }
        internal bool m_bShowYError = false;
        internal static void ShowYErrorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ErrorBarSettings ctrl = (ErrorBarSettings)d;
            bool v = (bool)e.NewValue;
            if (ctrl.m_bShowYError == v) return;
            ctrl.m_bShowYError = v;
            ctrl.NotifyOwnerChart(0u);
        }

        /// <summary>
        /// X color. This is a dependency property.
        /// </summary>                
        public static readonly DependencyProperty XColorProperty =
            DependencyProperty.Register("XColor", typeof(Color),
            typeof(ErrorBarSettings), 
            new PropertyMetadata(DefaultColors.ErrorBarsWPF, XColorChanged));
        /// <summary>
        /// Gets or sets X color. This is a dependency property.
        /// </summary>                    
        [Description("X color")]
        [DefaultValue(typeof(Color), "Silver")]
        public Color XColor
        {
            get { return (Color)GetValue(XColorProperty); }
            set { SetValue(XColorProperty, value); }
        }
        /// <summary>
        /// Cached as a System.Drawing colour because drawing code consumes that type. Starts at
        /// DefaultColors.J, not the converted WPF default, so the cache and the property can
        /// disagree until the first change.
        /// </summary>
        internal drw.Color m_colorX = DefaultColors.J;
        internal static void XColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ErrorBarSettings ctrl = (ErrorBarSettings)d;
            // The comparison is made after conversion, so two WPF colours that convert to the same
            // drawing colour do not trigger a redraw.
            drw.Color v = ConversionRoutines.B((Color)e.NewValue);
            if (ctrl.m_colorX == v) return;
            ctrl.m_colorX = v;
            ctrl.NotifyOwnerChart(0u);
        }

        /// <summary>
        /// Y color. This is a dependency property.
        /// </summary>                
        public static readonly DependencyProperty YColorProperty =
            DependencyProperty.Register("YColor", typeof(Color),
            typeof(ErrorBarSettings), new PropertyMetadata(DefaultColors.ErrorBarsWPF, 
                YColorChanged));
        /// <summary>
        /// Gets or sets Y color. This is a dependency property.
        /// </summary>                    
        [Description("Y color")]
        [DefaultValue(typeof(Color), "Silver")]
        public Color YColor
        {
            get { return (Color)GetValue(YColorProperty); }
            set { SetValue(YColorProperty, value); }
        }
        internal drw.Color m_colorY = DefaultColors.J;

        // The two colours as the renderer's colour type (011's error bar drawing).
        internal Arction.RenderingDefinitions.ColorRD m_colorXRD
        {
            get { return m_colorX; }
        }

        internal Arction.RenderingDefinitions.ColorRD m_colorYRD
        {
            get { return m_colorY; }
        }
        internal static void YColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ErrorBarSettings ctrl = (ErrorBarSettings)d;
            drw.Color v = ConversionRoutines.B((Color)e.NewValue);
            if (ctrl.m_colorY == v) return;
            ctrl.m_colorY = v;
            ctrl.NotifyOwnerChart(0u);
        }

        /// <summary>
        /// X cap thickness. This is a dependency property.
        /// </summary>                
        public static readonly DependencyProperty XThicknessProperty =
            DependencyProperty.Register("XThickness", typeof(int),
            typeof(ErrorBarSettings), new PropertyMetadata(2, XThicknessChanged, 
                delegate(DependencyObject d, object e) { int v = (int)e; if (v < 1) v = 1; return v; }));
        /// <summary>
        /// Gets or sets X cap thickness. This is a dependency property.
        /// </summary>                    
        [Description("X thickness")]
        [DefaultValue(2)]
        public int XThickness
        {
            get { return (int)GetValue(XThicknessProperty); }
            set { SetValue(XThicknessProperty, value); }
        }
        internal int m_iXThickness = 2;
        /// <summary>
        /// The coerce callback has already clamped the value to at least 1, so this field never
        /// holds zero or a negative thickness set through the property.
        /// </summary>
        internal static void XThicknessChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ErrorBarSettings ctrl = (ErrorBarSettings)d;
            int v = (int)e.NewValue;
            if (ctrl.m_iXThickness == v) return;
            ctrl.m_iXThickness = v;
            ctrl.NotifyOwnerChart(0u);
        }

        /// <summary>
        /// Y cap thickness. This is a dependency property.
        /// </summary>                        
        public static readonly DependencyProperty YThicknessProperty =
            DependencyProperty.Register("YThickness", typeof(int), 
            typeof(ErrorBarSettings), new PropertyMetadata(2, YThicknessChanged, 
                delegate(DependencyObject d, object e) { int v = (int)e; if (v < 1) v = 1; return v; }));
        /// <summary>
        /// Gets or sets Y cap thickness. This is a dependency property.
        /// </summary>                    
        [Description("Y thickness")]
        [DefaultValue(2)]
        public int YThickness
        {
            get { return (int)GetValue(YThicknessProperty); }
            set { SetValue(YThicknessProperty, value); }
        }
        internal int m_iYThickness = 2;
        internal static void YThicknessChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ErrorBarSettings ctrl = (ErrorBarSettings)d;
            int v = (int)e.NewValue;
            if (ctrl.m_iYThickness == v) return;
            ctrl.m_iYThickness = v;
            ctrl.NotifyOwnerChart(0u);
        }

        /// <summary>
        /// End length. This is a dependency property.
        /// </summary>                
        public static readonly DependencyProperty EndLengthProperty =
            DependencyProperty.Register("EndLength", typeof(int), 
            typeof(ErrorBarSettings), new PropertyMetadata(10, EndLengthChanged,
                delegate(DependencyObject d, object e) { int v = (int)e; if (v < 1) v = 1; return v; }));
        /// <summary>
        /// Gets or sets length of the end, caps. This is a dependency property.
        /// </summary>                    
        [Description("End length")]
        [DefaultValue(10)]
        public int EndLength
        {
            get { return (int)GetValue(EndLengthProperty); }
            set { SetValue(EndLengthProperty, value); }
        }
        internal int m_iEndLength = 10;
        /// <summary>
        /// EndLength is coerced to a minimum of 1 before this runs. For example, setting -5 stores
        /// 1 here.
        /// </summary>
        internal static void EndLengthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ErrorBarSettings ctrl = (ErrorBarSettings)d;
            int v = (int)e.NewValue;
            if (ctrl.m_iEndLength == v) return;
            ctrl.m_iEndLength = v;
            ctrl.NotifyOwnerChart(0u);
        }
        #endregion

        /// <summary>
        /// Create new instance of this class.
        /// </summary>
        /// <returns></returns>
        protected override Freezable CreateInstanceCore()
        {
            // Freezable requires this override so that cloning and freezing produce an instance of
            // this type. Only the defaults are set; WPF copies property values afterward.
            return (new ErrorBarSettings());
        }

        /// <summary>
        /// Correctly deserialize this class instance.
        /// </summary>
        /// <param name="context"></param>
        [OnDeserialized]
        protected void OnDeserialized(StreamingContext context)
        {
            // Serialization does not restore parent links, so child nodes get their owner reset
            // here before the object is used.
            SetSubNodeOwners(this);
        }

        /// <summary>
        /// Notifies the owning chart of a change and requests a repaint. Nothing happens when no
        /// chart owns this node.
        /// </summary>
        internal void NotifyOwnerChart(uint changeId)
        {
            LightningChart chart = EQB(this);
            if (chart == null) return;
            // ACB counts nested notifications under the CBB lock. The increment must come before
            // ChildPropertyChanged so that any notification raised inside it sees a non-zero count
            // and does not invalidate.
            lock (chart.CBB) chart.ACB++;
            ChildPropertyChanged(this, this, changeId, "");
            lock (chart.CBB) chart.ACB--;
            // Only the outermost notification, after the count returns to zero, calls
            // InvalidateVisual. A batch of nested changes therefore produces one repaint instead
            // of one per change.
            if (chart.ACB == 0) chart.InvalidateVisual();
        }

        /// <summary>
        /// Default ToString method implementation.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Returns an empty string so that property grids and editors show no text for this
            // node.
            return "";
        }
        #endregion
    }
}
