using System;
using System.Runtime.Serialization;
using System.Windows;
using Arction.Wpf.Charting.TypeConverters;
using System.ComponentModel;

namespace Arction.Wpf.Charting.Views.ViewXY
{
    /// <summary>
    /// Bar view options.
    /// </summary>        
    [Serializable]
    [TypeConverter(typeof(GeneralTypeConverter))]
    [Description("Bar view options.")]
    public class BarViewOptions : ChartNode
    {
        #region CONSTRUCTORS
        /// <summary>
        /// Default constructor.
        /// </summary>
        public BarViewOptions() { }

        /// <summary>
        /// Constructor with owner initialization.
        /// </summary>
        /// <param name="owner">Owner chart object.</param>
        public BarViewOptions(IChartNode owner)
            : base(owner) { }
        #endregion

        #region PROPERTIES
        /// <summary>
        /// Bars Direction Property. This is a dependency property.
        /// </summary>
        public static readonly DependencyProperty OrientationProperty =
            DependencyProperty.Register("Orientation", typeof(BarsOrientation),
            typeof(BarViewOptions), new PropertyMetadata(BarsOrientation.Vertical, OrientationChanged));
        /// <summary>
        /// Gets or sets the orientation of bars (horizontal or vertical). This is a dependency property.
        /// </summary>                            
        [Description("Gets or sets the orientation of bars (horizontal or vertical). This is a dependency property.")]
        [DefaultValue(BarsOrientation.Vertical)]
        public BarsOrientation Orientation
        {
            get { return (BarsOrientation)GetValue(OrientationProperty); }
            set { SetValue(OrientationProperty, value); }
        }
        internal BarsOrientation m_orientation = BarsOrientation.Vertical;
        /// <summary>
        /// Stores the orientation in a field read by drawing code. A change to the same value
        /// returns early and does not redraw.
        /// </summary>
        internal static void OrientationChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            BarViewOptions ctrl = (BarViewOptions)d;
            BarsOrientation v = (BarsOrientation)e.NewValue;
            if (ctrl.m_orientation == v) return;
            ctrl.m_orientation = v;
            ctrl.NotifyOwnerChart(0);
        }

        /// <summary>
        /// Bars Grouping Property. This is a dependency property.
        /// </summary>
        public static readonly DependencyProperty GroupingProperty =
            DependencyProperty.Register("Grouping", typeof(BarsGrouping),
            typeof(BarViewOptions), new PropertyMetadata(BarsGrouping.ByIndex, GroupingChanged));
        /// <summary>
        /// Gets or sets grouping of the bars. This is a dependency property.
        /// </summary>                            
        [Description("Gets or sets grouping of the bars. This is a dependency property.")]
        [DefaultValue(BarsGrouping.ByIndex)]
        public BarsGrouping Grouping
        {
            get { return (BarsGrouping)GetValue(GroupingProperty); }
            set { SetValue(GroupingProperty, value); }
        }
        internal BarsGrouping m_enumGrouping = BarsGrouping.ByIndex;
        /// <summary>
        /// Grouping is cached like the other options. Only a real change reaches NotifyOwnerChart.
        /// </summary>
        internal static void GroupingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            BarViewOptions ctrl = (BarViewOptions)d;
            BarsGrouping v = (BarsGrouping)e.NewValue;
            if (ctrl.m_enumGrouping == v) return;
            ctrl.m_enumGrouping = v;
            ctrl.NotifyOwnerChart(0);
        }
        /// <summary>
        /// Bars Stacking Property. This is a dependency property.
        /// </summary>
        public static readonly DependencyProperty StackingProperty =
            DependencyProperty.Register("Stacking", typeof(BarsStacking),
            typeof(BarViewOptions), new PropertyMetadata(BarsStacking.None, StackingChanged));
        /// <summary>
        /// Gets or sets stacking of bars of different series, that have same index or X value. This is a dependency property.
        /// </summary>                            
        [Description("Gets or sets stacking of bars of different series, that have same index or X value. This is a dependency property.")]
        [DefaultValue(BarsStacking.None)]
        public BarsStacking Stacking
        {
            get { return (BarsStacking)GetValue(StackingProperty); }
            set { SetValue(StackingProperty, value); }
        }
        internal BarsStacking m_enumStacking = BarsStacking.None;
        internal static void StackingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            BarViewOptions ctrl = (BarViewOptions)d;
            BarsStacking v = (BarsStacking)e.NewValue;
            if (ctrl.m_enumStacking == v) return;
            ctrl.m_enumStacking = v;
            ctrl.NotifyOwnerChart(0);
        }
        /// <summary>
        /// Stack Sum. This is a dependency property.
        /// </summary>
        public static readonly DependencyProperty StackSumProperty =
            DependencyProperty.Register("StackSum", typeof(double), typeof(BarViewOptions), 
            new PropertyMetadata(100.0, StackSumChanged,
            delegate(DependencyObject d, object e) { double v = (double)e; if (v < 0) v = 0; return v; }));
        /// <summary>
        /// Gets or sets stack sum. This is a dependency property.
        /// </summary>                            
        [Description("Gets or sets stack sum. This is a dependency property.")]
        [DefaultValue(typeof(double), "100")]
        public double StackSum
        {
            get { return (double)GetValue(StackSumProperty); }
            set { SetValue(StackSumProperty, value); }
        }
        internal double m_dStackSum = 100.0;

        /// <summary>
        /// Whether the bars grow from the Y axis minimum instead of each series' base level.
        /// </summary>
        internal bool m_bBaseLevelKeepAxisAtMinimum = false;
        /// <summary>
        /// The cached sum compares doubles exactly. Any difference, however small, counts as a
        /// change and triggers a redraw.
        /// </summary>
        internal static void StackSumChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            BarViewOptions ctrl = (BarViewOptions)d;
            double v = (double)e.NewValue;
            if (ctrl.m_dStackSum == v) return;
            ctrl.m_dStackSum = v;
            ctrl.NotifyOwnerChart(0);
        }
        /// <summary>
        /// Bar Spacing. This is a dependency property.
        /// </summary>
        public static readonly DependencyProperty BarSpacingProperty =
            DependencyProperty.Register("BarSpacing", typeof(int), 
            typeof(BarViewOptions), new PropertyMetadata(0, BarSpacingChanged));
        /// <summary>
        /// Gets or sets space between bars in same group, in pixels. This is a dependency property.
        /// </summary>                            
        [Description("Gets or sets space between bars in same group, in pixels. This is a dependency property.")]
        [DefaultValue(0)]
        public int BarSpacing
        {
            get { return (int)GetValue(BarSpacingProperty); }
            set { SetValue(BarSpacingProperty, value); }
        }
        internal int m_iBarSpacing = 0;
        /// <summary>
        /// BarSpacing has no coerce callback, so negative pixel spacing is stored as given.
        /// </summary>
        internal static void BarSpacingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            BarViewOptions ctrl = (BarViewOptions)d;
            int v = (int)e.NewValue;
            if (ctrl.m_iBarSpacing == v) return;
            ctrl.m_iBarSpacing = v;
            ctrl.NotifyOwnerChart(0);
        }
        /// <summary>
        /// IndexGroupingFitSideMargins. This is a dependency property.
        /// </summary>
        public static readonly DependencyProperty IndexGroupingFitSideMarginsProperty =
            DependencyProperty.Register("IndexGroupingFitSideMargins", typeof(int),
            typeof(BarViewOptions), new PropertyMetadata(10, IndexGroupingFitSideMarginsChanged));
        /// <summary>
        /// Gets or sets distance from bar edge to graph edge in pixels. This is a dependency property.
        /// </summary>                            
        [Description("Gets or sets distance from bar edge to graph edge in pixels. This is a dependency property.")]
        [DefaultValue(10)]
        public int IndexGroupingFitSideMargins
        {
            get { return (int)GetValue(IndexGroupingFitSideMarginsProperty); }
            set { SetValue(IndexGroupingFitSideMarginsProperty, value); }
        }
        internal int m_iIndexGroupFitSideMargins = 10;
        /// <summary>
        /// The side margin is not clamped. Negative values reach the cached field as is.
        /// </summary>
        internal static void IndexGroupingFitSideMarginsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            BarViewOptions ctrl = (BarViewOptions)d;
            int v = (int)e.NewValue;
            if (ctrl.m_iIndexGroupFitSideMargins == v) return;
            ctrl.m_iIndexGroupFitSideMargins = v;
            ctrl.NotifyOwnerChart(0);
        }
        /// <summary>
        /// IndexGroupingFitGroupDistance. This is a dependency property.
        /// </summary>
        public static readonly DependencyProperty IndexGroupingFitGroupDistanceProperty =
            DependencyProperty.Register("IndexGroupingFitGroupDistance", typeof(int),
            typeof(BarViewOptions), new PropertyMetadata(10, IndexGroupingFitGroupDistanceChanged));
        /// <summary>
        /// Gets or sets distance from bar group to bar group in pixels. This is a dependency property.
        /// </summary>                            
        [Description("Gets or sets distance from bar group to bar group in pixels. This is a dependency property.")]
        [DefaultValue(10)]
        public int IndexGroupingFitGroupDistance
        {
            get { return (int)GetValue(IndexGroupingFitGroupDistanceProperty); }
            set { SetValue(IndexGroupingFitGroupDistanceProperty, value); }
        }
        internal int m_iIndexGroupingFitGroupDistance = 10;
        /// <summary>
        /// The group distance is likewise unclamped. It defaults to 10 pixels, matching both the
        /// metadata and the field initializer.
        /// </summary>
        internal static void IndexGroupingFitGroupDistanceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            BarViewOptions ctrl = (BarViewOptions)d;
            int v = (int)e.NewValue;
            if (ctrl.m_iIndexGroupingFitGroupDistance == v) return;
            ctrl.m_iIndexGroupingFitGroupDistance = v;
            ctrl.NotifyOwnerChart(0);
        }

        #endregion

        #region METHODS
        /// <summary>
        /// Create new object of class BarViewOptions.
        /// </summary>
        /// <returns></returns>
        protected override Freezable CreateInstanceCore()
        {
            // The Freezable clone factory must return this concrete type, or copies would lose
            // their type.
            return (new BarViewOptions());
        }

        /// <summary>
        /// Correctly deserialize object.
        /// </summary>
        /// <param name="context"></param>
        [OnDeserialized]
        protected void OnDeserialized(StreamingContext context)
        {
            // Restores owner links on child nodes after deserialization, because serialization
            // does not carry them.
            SetSubNodeOwners(this);
        }


        /// <summary>
        /// Same batching as the other settings nodes. The ACB counter, guarded by CBB, lets only
        /// the outermost notification call InvalidateVisual.
        /// </summary>
        internal void NotifyOwnerChart(uint changeId)
        {
            LightningChart chart = EQB(this);
            if (chart == null) return;
            lock (chart.CBB) chart.ACB++;
            ChildPropertyChanged(this, this, changeId, "");
            lock (chart.CBB) chart.ACB--;
            if (chart.ACB == 0) chart.InvalidateVisual();
        }

        /// <summary>
        /// An empty string keeps designers from showing a type name for this node.
        /// </summary>
        public override string ToString()
        {
            return "";
        }
        #endregion
    }
}
