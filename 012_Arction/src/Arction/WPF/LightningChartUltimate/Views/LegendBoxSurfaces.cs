using System;
using System.Windows;
using System.Windows.Media;
using Arction.WPF.LightningChartUltimate.TypeConverters;
using System.ComponentModel;

using drw = System.Drawing;

namespace Arction.WPF.LightningChartUltimate.Views
{
    /// <summary>
    /// Legend box shows the series names and drawing styles in a box.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(GeneralTypeConverter))]
    [Description("Legend box shows the series names and drawing styles in a box.")]
    public class LegendBoxSurfaces : ChartNode
    {
        #region COSNTRUCTORS
        /// <summary>
        /// Creates the legend scale settings with no owner, so NotifyOwnerChart does nothing until
        /// a chart owns it.
        /// </summary>
        public LegendBoxSurfaces()
            : base()
        {}   
                
        /// <summary>
        /// The given legend box becomes the owner node, and change notifications travel through it.
        /// </summary>
        public LegendBoxSurfaces(LegendBoxBase legendBox)
            : base(legendBox)
        {}        
        
        #endregion

        #region PROPERTIES
        /// <summary>
        /// Scale Size primary dimension. This is a dependency property.
        /// </summary>
        public static readonly DependencyProperty ScaleSizeDim1Property =
            DependencyProperty.Register("ScaleSizeDim1", typeof(int), typeof(LegendBoxSurfaces), new PropertyMetadata(200, ScaleSizeDim1Changed));
        /// <summary>
        /// Gets or sets scale size in pixels, primary dimension. This is a dependency property.
        /// </summary>
        [Description("Gets or sets scale size in pixels, primary dimension. This is a dependency property.")]
        [DefaultValue(200)]
        public int ScaleSizeDim1
        {
            get { return (int)GetValue(ScaleSizeDim1Property); }
            set { SetValue(ScaleSizeDim1Property, value); }
        }
        internal int m_iScaleSizeDim1 = 200;
        /// <summary>
        /// The primary scale dimension is stored without clamping. Zero or negative pixel sizes
        /// pass straight through.
        /// </summary>
        internal static void ScaleSizeDim1Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            LegendBoxSurfaces ctrl = (LegendBoxSurfaces)d;
            Int32 v = (Int32)e.NewValue;
            if (ctrl.m_iScaleSizeDim1 == v) return;
            ctrl.m_iScaleSizeDim1 = v;
            ctrl.NotifyOwnerChart(0);
        }
        /// <summary>
        /// Scale Size secondary dimension. This is a dependency property.
        /// </summary>
        public static readonly DependencyProperty ScaleSizeDim2Property =
            DependencyProperty.Register("ScaleSizeDim2", typeof(int), typeof(LegendBoxSurfaces), new PropertyMetadata(40, ScaleSizeDim2Changed));
        /// <summary>
        /// Gets or sets scale size in pixels, secondary dimension. This is a dependency property.
        /// </summary>
        [Description("Gets or sets scale size in pixels, secondary dimension. This is a dependency property.")]
        [DefaultValue(40)]
        public int ScaleSizeDim2
        {
            get { return (int)GetValue(ScaleSizeDim2Property); }
            set { SetValue(ScaleSizeDim2Property, value); }
        }
        internal int m_iScaleSizeDim2 = 40;
        /// <summary>
        /// The secondary dimension is treated the same way, defaulting to 40 pixels against 200 for
        /// the primary.
        /// </summary>
        internal static void ScaleSizeDim2Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            LegendBoxSurfaces ctrl = (LegendBoxSurfaces)d;
            Int32 v = (Int32)e.NewValue;
            if (ctrl.m_iScaleSizeDim2 == v) return;
            ctrl.m_iScaleSizeDim2 = v;
            ctrl.NotifyOwnerChart(0);
        }
        /// <summary>
        /// Scale Border color. This is a dependency property.
        /// </summary>
        public static readonly DependencyProperty ScaleBorderColorProperty =
            DependencyProperty.Register("ScaleBorderColor", typeof(System.Windows.Media.Color), typeof(LegendBoxSurfaces), new PropertyMetadata(DefaultColors.LegendBoxTextWPF, ScaleBorderColorChanged));
        /// <summary>
        /// Gets or sets scale border color. This is a dependency property.
        /// </summary>
        [Description("Gets or sets scale border color. This is a dependency property.")]
        [DefaultValue(typeof(System.Windows.Media.Color), "Black")]
        public System.Windows.Media.Color ScaleBorderColor
        {
            get { return (System.Windows.Media.Color)GetValue(ScaleBorderColorProperty); }
            set { SetValue(ScaleBorderColorProperty, value); }
        }
        /// <summary>
        /// Cached as a System.Drawing colour for drawing code. The initial Black matches the
        /// declared DefaultValue, while the registered default comes from
        /// DefaultColors.LegendBoxTextWPF.
        /// </summary>
        internal System.Drawing.Color m_scaleBorderColor = System.Drawing.Color.Black;
        internal static void ScaleBorderColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            LegendBoxSurfaces ctrl = (LegendBoxSurfaces)d;
            // The equality check runs on the converted colour, so only a change visible in the
            // drawing colour causes a redraw.
            System.Drawing.Color v = ConversionRoutines.B((System.Windows.Media.Color)e.NewValue);
            if (ctrl.m_scaleBorderColor == v) return;
            ctrl.m_scaleBorderColor = v;
            ctrl.NotifyOwnerChart(0);
        }
        /// <summary>
        /// Scale Border width. This is a dependency property.
        /// </summary>
        public static readonly DependencyProperty ScaleBorderWidthProperty =
            DependencyProperty.Register("ScaleBorderWidth", typeof(int), typeof(LegendBoxSurfaces), new PropertyMetadata(1, ScaleBorderWidthChanged));
        /// <summary>
        /// Gets or sets scale border width. This is a dependency property.
        /// </summary>
        [Description("Gets or sets scale border width. This is a dependency property.")]
        [DefaultValue(1)]
        public int ScaleBorderWidth
        {
            get { return (int)GetValue(ScaleBorderWidthProperty); }
            set { SetValue(ScaleBorderWidthProperty, value); }
        }
        internal int m_iScaleBorderWidth = 1;
        /// <summary>
        /// Border width has no minimum, so 0 or less is stored as given.
        /// </summary>
        internal static void ScaleBorderWidthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            LegendBoxSurfaces ctrl = (LegendBoxSurfaces)d;
            Int32 v = (Int32)e.NewValue;
            if (ctrl.m_iScaleBorderWidth == v) return;
            ctrl.m_iScaleBorderWidth = v;
            ctrl.NotifyOwnerChart(0);
        }
        /// <summary>
        /// Size Grid. This is a dependency property.
        /// </summary>
        public static readonly DependencyProperty SizeGridProperty =
            DependencyProperty.Register("SizeGrid", typeof(Size), typeof(LegendBoxSurfaces), new PropertyMetadata(default(Size), SizeGridChanged));
        /// <summary>
        /// Gets or sets scale grid size in pixels. This is a dependency property.
        /// </summary>
        [Description("Gets or sets scale grid size in pixels. This is a dependency property.")]
        public Size SizeGrid
        {
            get { return (Size)GetValue(SizeGridProperty); }
            set { SetValue(SizeGridProperty, value); }
        }
        /// <summary>
        /// The registered default is an empty Size while this cache starts at 4×4. The cached grid
        /// keeps 4×4 until SizeGrid is actually set.
        /// </summary>
        internal drw.Size m_sizeGrid = new drw.Size(4, 4);
        internal static void SizeGridChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            LegendBoxSurfaces ctrl = (LegendBoxSurfaces)d;
            Size v = (Size)e.NewValue;
            // WPF sizes are doubles and are truncated to whole pixels. For example, 4.9 × 3.2
            // becomes 4 × 3, so a change from 4.2 to 4.8 causes no redraw.
            int w = (int)v.Width, h = (int)v.Height;
            if (ctrl.m_sizeGrid.Width == w && ctrl.m_sizeGrid.Height == h) return;
            // Width and Height are assigned on the field itself rather than on a copy, which works
            // because m_sizeGrid is a field and not a property.
            ctrl.m_sizeGrid.Width = w; ctrl.m_sizeGrid.Height = h;
            ctrl.NotifyOwnerChart(0);
        }/// <summary>
        /// Surface Scale title position. This is a dependency property.
        /// </summary>
        public static readonly DependencyProperty TitlePositionProperty = 
            DependencyProperty.Register("TitlePosition", 
            typeof(SurfaceLegendBoxTitlePosition), typeof(LegendBoxSurfaces), new PropertyMetadata(SurfaceLegendBoxTitlePosition.Top, TitlePositionChanged));
        /// <summary>
        /// Gets or sets surface scale title position. This is a dependency property.
        /// </summary>                            
        [Description("Gets or sets scale title position. This is a dependency property.")]
        [DefaultValue(SurfaceLegendBoxTitlePosition.Top)]
        public SurfaceLegendBoxTitlePosition TitlePosition
        {
            get { return (SurfaceLegendBoxTitlePosition)GetValue(TitlePositionProperty); }
            set { SetValue(TitlePositionProperty, value); }
        }
        internal SurfaceLegendBoxTitlePosition m_surfaceScaleTitlePosition = SurfaceLegendBoxTitlePosition.Top;
        internal static void TitlePositionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            LegendBoxSurfaces ctrl = (LegendBoxSurfaces)d;
            SurfaceLegendBoxTitlePosition v = (SurfaceLegendBoxTitlePosition)e.NewValue;
            if (ctrl.m_surfaceScaleTitlePosition == v) return;
            ctrl.m_surfaceScaleTitlePosition = v;
            ctrl.NotifyOwnerChart(0);
        }
        #endregion
         
        #region METIHODS

        /// <summary>
        /// Create new instance of this class.
        /// </summary>
        /// <returns></returns>
        protected override Freezable CreateInstanceCore()
        {
            // Required by Freezable so that clones are created as LegendBoxSurfaces.
            return (new LegendBoxSurfaces());
        }

        /// <summary>
        /// Reports a change to the owning chart. A repaint happens only once the
        /// nested-notification counter drops back to zero.
        /// </summary>
        internal void NotifyOwnerChart(uint changeId)
        {
            LightningChartUltimate chart = EQB(this);
            if (chart == null) return;
            lock (chart.CBB) chart.ACB++;
            ChildPropertyChanged(this, this, changeId, "");
            lock (chart.CBB) chart.ACB--;
            if (chart.ACB == 0) chart.InvalidateVisual();
        }    

        /// <summary>
        /// Default ToString method implementation.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Designers show no text for this node.
            return "";
        }
        #endregion
    }
}
