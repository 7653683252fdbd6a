/*
 * Holds the settings of a 3D bar view as WPF dependency properties on a chart node: grouping mode,
 * stack sum, spacing between bars in a group, and the group gap and side margins used when index
 * grouping is fitted. Each property's change callback copies the new value into an internal mirror
 * field. Only when the value differs from the mirror does it call NotifyChanged, which forwards
 * the change up the node tree and repaints the owning chart. Further internal bar series counters
 * are not written in this class, except that cloning through Freezable copies them. StackSum is
 * coerced so it never goes below zero.
 */
using System;
using System.ComponentModel;
using System.Windows;
using Arction.Wpf.Charting;
using Arction.Wpf.Charting.TypeConverters;



namespace Arction.Wpf.Charting.Views.View3D
{
    /// <summary>
    /// BarViewOptions class defines a parameters for 'Bar' view.
    /// </summary>
    [System.ComponentModel.Description("3D Bar view options.")]
    [System.ComponentModel.TypeConverter(typeof(GeneralTypeConverter))]
    [Serializable]

    public class BarViewOptions3D : ChartNode
    {
        #region Fields (10) 

        #region Internal Definitions
        /// <summary>
        /// Mirror of BarSpacing, kept in step by BarSpacingChanged; its initial value equals the
        /// registered default.
        /// </summary>
        internal double m_dBarSpacing = 0.0;
        /// <summary>
        /// This field and the four after it are bar series counters and totals. No code in this
        /// class writes them except ClonePrivates, which copies them from the clone source.
        /// </summary>
        internal int m_iBarSeriesVisibleCount = 0; 
        internal int m_iBarSeriesMaxValueCount = 0; 
        internal double m_dBarSeriesTotalWidth = 0.0; 
        internal double m_dBarSeriesTotalBarCount = 0.0; 
        internal double m_dBarSeriesTotalBarGapCount = 0.0;
        /// <summary>
        /// Mirror of ViewGrouping, starting at the same Manhattan default as the property metadata,
        /// so the callback's equality check begins from a consistent state.
        /// </summary>
        internal BarViewGrouping3D m_enumViewGrouping = BarViewGrouping3D.Manhattan; 
        /// <summary>
        /// Mirror of StackSum. It only ever receives coerced values, so it is never negative once
        /// set through the property.
        /// </summary>
        internal double m_dStackSum = 100.0;
        /// <summary>
        /// Mirrors of the two fitted-grouping distances, initialised to the registered defaults of
        /// 5 and 10.
        /// </summary>
        internal double m_dIndexGroupingFitGroupDistance = 5.0;
        internal double m_dIndexGroupingFitGroupSideMargins = 10.0;
        #endregion

 
        #endregion Fields 

        #region Dependency Properties (5) 

         
        /// <summary>
        /// Identifies the ViewGrouping dependency property.
        /// </summary>
        public static readonly DependencyProperty ViewGroupingProperty =
            DependencyProperty.Register("ViewGrouping", typeof(BarViewGrouping3D), typeof(BarViewOptions3D),
            new PropertyMetadata(BarViewGrouping3D.Manhattan, new PropertyChangedCallback(ViewGroupingChanged)));
        /// <summary>
        /// Identifies the StackSum dependency property.
        /// </summary>
        public static readonly DependencyProperty StackSumProperty =
            DependencyProperty.Register("StackSum", typeof(double), typeof(BarViewOptions3D), 
            new PropertyMetadata(100.0, new PropertyChangedCallback(StackSumChanged),
            new CoerceValueCallback(delegate(DependencyObject d, object e) { double dTemp = (double)e; if(dTemp < 0.0) dTemp = 0.0; return dTemp; })));
        /// <summary>
        /// Identifies the BarSpacing dependency property.
        /// </summary>
        public static readonly DependencyProperty BarSpacingProperty =
            DependencyProperty.Register("BarSpacing", typeof(double), typeof(BarViewOptions3D),
            new PropertyMetadata(0.0, new PropertyChangedCallback(BarSpacingChanged)));
        /// <summary>
        /// Identifies the IndexGroupingFitGroupDistance dependency property.
        /// </summary>
        public static readonly DependencyProperty IndexGroupingFitGroupDistanceProperty =
            DependencyProperty.Register("IndexGroupingFitGroupDistance", typeof(double), typeof(BarViewOptions3D),
            new PropertyMetadata(5.0, new PropertyChangedCallback(IndexGroupingFitGroupDistanceChanged)));
        /// <summary>
        /// Identifies the IndexGroupingFitGroupSideMargins dependency property.
        /// </summary>
        public static readonly DependencyProperty IndexGroupingFitGroupSideMarginsProperty =
            DependencyProperty.Register("IndexGroupingFitGroupSideMargins", typeof(double), typeof(BarViewOptions3D), 
            new PropertyMetadata(10.0, new PropertyChangedCallback(IndexGroupingFitGroupSideMarginsChanged)));
        #endregion Dependency Properties 

        #region Constructors (2) 

        /// <summary>
        /// Constructs empty.
        /// </summary>
        public BarViewOptions3D() : base()
        {
        }
        /// <summary>
        /// Constructs with owner.
        /// </summary>
        /// <param name="owner"></param>
        public BarViewOptions3D(IChartNode owner) : base(owner)
        {
        }
        #endregion Constructors 

        #region Methods (14) 

        // Public Properties (5) 

        /// <summary>
        /// Gets or sets grouping series to view. This is a dependency property.
        /// </summary>
        [System.ComponentModel.DefaultValue(BarViewGrouping3D.Manhattan)]
        [System.ComponentModel.Description("Gets or sets grouping series to view. This is a dependency property.")]
        public BarViewGrouping3D ViewGrouping
        {
            // Reads the dependency property itself, not m_enumViewGrouping, so it reflects
            // bindings, styles and local values.
            get { return (BarViewGrouping3D)GetValue(ViewGroupingProperty); }
            // SetValue fires ViewGroupingChanged only when the effective value changes, which
            // keeps the mirror field current.
            set { SetValue(ViewGroupingProperty, value); }
        }

        /// <summary>
        /// Gets or sets stack sum. This is a dependency property.
        /// </summary>
        [System.ComponentModel.Description("Gets or sets stack sum. This is a dependency property.")]
        [System.ComponentModel.DefaultValue(typeof(double), "100")]
        public double StackSum
        {
            // Returns the coerced value. Setting -5 yields 0 here because the coerce delegate
            // clamps negatives before storage.
            get { return (double)GetValue(StackSumProperty); }
            set { SetValue(StackSumProperty, value); }
        }
        /// <summary>
        /// Gets or sets space between bars in same group as world values. This is a dependency property.
        /// </summary>
        [System.ComponentModel.Description("Gets or sets space between bars in same group as world values. This is a dependency property.")]
        [System.ComponentModel.DefaultValue(typeof(double), "0")]
        public double BarSpacing
        {
            // BarSpacing has no coercion, so negative spacings pass through unchanged to
            // m_dBarSpacing.
            get { return (double)GetValue(BarSpacingProperty); }
            set { SetValue(BarSpacingProperty, value); }
        }
        /// <summary>
        /// Gets or sets space between bar groups as world values, when grouping is fitted. This is a dependency property.
        /// </summary>
        [System.ComponentModel.Description("Gets or sets space between bar groups as world values, when grouping is fitted. This is a dependency property.")]
        [System.ComponentModel.DefaultValue(typeof(double), "5")]
        public double IndexGroupingFitGroupDistance
        {
            // Like BarSpacing, these two distances accept any double, including negative ones.
            get { return (double)GetValue(IndexGroupingFitGroupDistanceProperty); }
            set { SetValue(IndexGroupingFitGroupDistanceProperty, value); }
        }
        /// <summary>
        /// Gets or sets space between edge and nearest groups as world values, when grouping is fitted. This is a dependency property.
        /// </summary>
        [System.ComponentModel.DefaultValue(typeof(double), "10")]
        [System.ComponentModel.Description("Gets or sets space between edge and nearest groups as world values, when grouping is fitted. This is a dependency property.")]
        public double IndexGroupingFitGroupSideMargins
        {
            get { return (double)GetValue(IndexGroupingFitGroupSideMarginsProperty); }
            set { SetValue(IndexGroupingFitGroupSideMarginsProperty, value); }
        }
        // Protected Methods (2) 

        /// <summary>
        /// Clone Core.
        /// </summary>
        /// <returns></returns>
        protected override Freezable CreateInstanceCore()
        {
            // Freezable cloning calls this to obtain a blank instance, which then receives the
            // copied property values. The parameterless constructor passes no owner.
            return new BarViewOptions3D();
        }
        /// <summary>
        /// Clone Privates.
        /// </summary>
        /// <param name="sourceFreezable"></param>
        protected override void ClonePrivates(Freezable sourceFreezable)
        {
            // The base call runs first, so inherited state is copied before the bar series
            // counters below.
            base.ClonePrivates(sourceFreezable);

            #region Internal Definitions
            // The source is expected to be a BarViewOptions3D, as produced by CreateInstanceCore.
            // Only the five counters are copied here, because the dependency properties travel
            // through Freezable's own cloning.
            BarViewOptions3D v = sourceFreezable as BarViewOptions3D;
            this.m_iBarSeriesVisibleCount = v.m_iBarSeriesVisibleCount;
            this.m_iBarSeriesMaxValueCount = v.m_iBarSeriesMaxValueCount;
            this.m_dBarSeriesTotalWidth = v.m_dBarSeriesTotalWidth;
            this.m_dBarSeriesTotalBarCount = v.m_dBarSeriesTotalBarCount;
            this.m_dBarSeriesTotalBarGapCount = v.m_dBarSeriesTotalBarGapCount;
            #endregion
        }
        /// <summary>
        /// Returns an empty string for every instance, whatever its property values.
        /// </summary>
        public override string ToString()
        {
          
            return "";
        }
        #region Private Methods (6) 


        internal static void ViewGroupingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The property is registered on BarViewOptions3D, so the sender is always this type
            // and the cast cannot fail.
            BarViewOptions3D t = (BarViewOptions3D)d;
            BarViewGrouping3D vTemp = (BarViewGrouping3D)e.NewValue;
            // Skipping equal values avoids a redundant notification and repaint when the property
            // system reports a change that the mirror already holds.
            if (t.m_enumViewGrouping == vTemp) return;
            t.m_enumViewGrouping = vTemp;

            // Flag 0 is passed unchanged into ChildPropertyChanged. All five callbacks use the
            // same flag.
            t.NotifyChanged(0);
        }
        internal static void StackSumChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            BarViewOptions3D t = (BarViewOptions3D)d;
            // NewValue has already passed through the coerce delegate, so a requested -3 arrives
            // here as 0.
            double vTemp = (double)e.NewValue;
            if (t.m_dStackSum == vTemp) return;
            t.m_dStackSum = vTemp;

            // Notifies only after the mirror is updated, so anything reacting to the notification
            // reads the new stack sum from m_dStackSum.
            t.NotifyChanged(0);
        }
        internal static void BarSpacingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            BarViewOptions3D t = (BarViewOptions3D)d;
            double vTemp = (double)e.NewValue;
            if (t.m_dBarSpacing == vTemp) return;
            // Updating the mirror before notifying follows the same order as the other callbacks.
            t.m_dBarSpacing = vTemp;

            t.NotifyChanged(0);
        }
        internal static void IndexGroupingFitGroupDistanceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            BarViewOptions3D t = (BarViewOptions3D)d;
            double vTemp = (double)e.NewValue;
            // Exact double comparison, so any change, however small, triggers a notification.
            if (t.m_dIndexGroupingFitGroupDistance == vTemp) return;
            t.m_dIndexGroupingFitGroupDistance = vTemp;

            t.NotifyChanged(0);
        }
        internal static void IndexGroupingFitGroupSideMarginsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            BarViewOptions3D t = (BarViewOptions3D)d;
            double vTemp = (double)e.NewValue;
            // Same guard as the other callbacks: an unchanged value leaves the chart untouched.
            if (t.m_dIndexGroupingFitGroupSideMargins == vTemp) return;
            t.m_dIndexGroupingFitGroupSideMargins = vTemp;

            t.NotifyChanged(0);
        }

        /// <summary>
        /// Shared by all five change callbacks to forward a change to the owner tree and schedule a
        /// redraw of the chart.
        /// </summary>
        internal void NotifyChanged(uint changeFlags)
        {
            LightningChart chart = ChartNode.GetOwnerChart(this);
            // A node without an owning chart updates only its mirror field; nothing is propagated
            // or repainted.
            if (chart == null) return;

            // The chart's update counter is raised around the propagation so that nested
            // notifications can tell they are not outermost.
            lock (chart.m_objUpdateLock)
            {
                chart.m_iUpdateCounter++;
            }
            // Passes this node as both sender and changed object with an empty property name. Any
            // handlers it reaches run while the counter is raised.
            ChildPropertyChanged(this, this, changeFlags, "");
            lock (chart.m_objUpdateLock)
            {
                // The counter is decremented under the same lock. If ChildPropertyChanged led to
                // another NotifyChanged, that inner call raises 1 to 2 and drops back to 1, so it
                // does not repaint.
                chart.m_iUpdateCounter--;
            }
            // Only the call that brings the counter back to 0 invalidates the chart. In the nested
            // case above, that is the outer call, so one notification chain yields one repaint.
            if (chart.m_iUpdateCounter == 0)
                chart.InvalidateVisual();
        }




        #endregion Private Methods

        #endregion Methods 
    }
}
