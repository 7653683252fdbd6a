/*
 * Holds the axis-layout settings of an XY view as WPF dependency properties and mirrors each one
 * into an internal field that layout and drawing code read directly. Each property-changed
 * callback ignores a value equal to its mirror field and otherwise stores it. Appearance-only
 * settings then request a redraw with the axis-title flag; settings that change the axis
 * arrangement first ask the owning ViewXY to lay out axes and chart. InvalidateVisualLight sends
 * every such change through the parent chart's update depth, so a redraw is only requested at the
 * outermost level. segmentY divides the view's plot height among the Y-axis segments in proportion
 * to their relative heights, and SetSubNodeOwners keeps those segments attached to this node.
 */
using System;
using System.Drawing;
using System.Windows;
using System.ComponentModel;
using Arction.Wpf.Charting.TypeConverters;

namespace Arction.Wpf.Charting.Views.ViewXY
{
    /// <summary>
    /// Axis layout parameters.
    /// </summary>
    [Serializable, TypeConverter(typeof(GeneralTypeConverter)), Description("Axis layout.")]
    public partial class AxisLayout : ChartNode
    {
        /// <summary>
        /// Dependency property.
        /// </summary>
        public static readonly DependencyProperty XAxisTitleAutoPlacementProperty =
            DependencyProperty.Register(
                "XAxisTitleAutoPlacement",
                typeof(bool),
                typeof(AxisLayout),
                new PropertyMetadata(true, new PropertyChangedCallback(XAxisTitleAutoPlacementChanged)));
        /// <summary>
        /// Dependency property.
        /// </summary>
        public static readonly DependencyProperty YAxisTitleAutoPlacementProperty =
            DependencyProperty.Register(
                "YAxisTitleAutoPlacement",
                typeof(bool),
                typeof(AxisLayout),
                new PropertyMetadata(true, new PropertyChangedCallback(YAxisTitleAutoPlacementChanged)));
        /// <summary>
        /// Dependency property.
        /// </summary>
        public static readonly DependencyProperty AutoAdjustMarginsProperty =
            DependencyProperty.Register(
                "AutoAdjustMargins",
                typeof(bool),
                typeof(AxisLayout),
                new PropertyMetadata(true, new PropertyChangedCallback(AutoAdjustMarginsChanged)));
        /// <summary>
        /// Dependency property.
        /// </summary>
        public static readonly DependencyProperty AutoAdjustAxisGapProperty =
            DependencyProperty.Register(
                "AutoAdjustAxisGap",
                typeof(float),
                typeof(AxisLayout),
                new PropertyMetadata(5.0f, new PropertyChangedCallback(AutoAdjustAxisGapChanged)));
        /// <summary>
        /// Dependency property.
        /// </summary>
        public static readonly DependencyProperty YAxisAutoPlacementProperty =
            DependencyProperty.Register(
                "YAxisAutoPlacement",
                typeof(YAxisAutoPlacement),
                typeof(AxisLayout),
                new PropertyMetadata(YAxisAutoPlacement.AllLeft, new PropertyChangedCallback(YAxisAutoPlacementChanged)));
        /// <summary>
        /// Dependency property.
        /// </summary>
        public static readonly DependencyProperty XAxisAutoPlacementProperty =
            DependencyProperty.Register(
                "XAxisAutoPlacement",
                typeof(XAxisAutoPlacement),
                typeof(AxisLayout),
                new PropertyMetadata(XAxisAutoPlacement.AllBottom, new PropertyChangedCallback(XAxisAutoPlacementChanged)));
        /// <summary>
        /// Dependency property.
        /// </summary>
        public static readonly DependencyProperty YAxesLayoutProperty =
            DependencyProperty.Register(
                "YAxesLayout",
                typeof(YAxesLayout),
                typeof(AxisLayout),
                new PropertyMetadata(YAxesLayout.Layered, new PropertyChangedCallback(YAxesLayoutChanged)));
        /// <summary>
        /// Dependency property.
        /// </summary>
        public static readonly DependencyProperty SegmentsGapProperty =
            DependencyProperty.Register(
                "SegmentsGap",
                typeof(int),
                typeof(AxisLayout),
                new PropertyMetadata(20, new PropertyChangedCallback(SegmentsGapChanged), new CoerceValueCallback(delegate(DependencyObject d, Object value)
                                                                                                                       {
                                                                                                                           // Coercion clamps any requested gap into 0..200
                                                                                                                           // before the changed callback sees it: -5 becomes 0,
                                                                                                                           // 350 becomes 200, and 35 stays 35. So a gap set
                                                                                                                           // through the property never takes m_iSegmentsGap
                                                                                                                           // outside that range, and segmentY never subtracts a
                                                                                                                           // negative gap.
                                                                                                                           int min = (int)value;
                                                                                                                           if (min < 0)
                                                                                                                               min = 0;
                                                                                                                           else if (min > 200)
                                                                                                                               min = 200;
                                                                                                                           return min;
                                                                                                                       })));
        /// <summary>
        /// Dependency property.
        /// </summary>
        public static readonly DependencyProperty AutoShrinkSegmentsGapProperty =
            DependencyProperty.Register(
                "AutoShrinkSegmentsGap",
                typeof(bool),
                typeof(AxisLayout),
                new PropertyMetadata(true, new PropertyChangedCallback(AutoShrinkSegmentsGapChanged)));
        /// <summary>
        /// Dependency property.
        /// </summary>
        public static readonly DependencyProperty YGridStripAxisIndexLayeredProperty =
            DependencyProperty.Register(
                "YGridStripAxisIndexLayered",
                typeof(int),
                typeof(AxisLayout),
                new PropertyMetadata(0, new PropertyChangedCallback(YGridStripAxisIndexLayeredChanged)));
        /// <summary>
        /// Dependency property.
        /// </summary>
        public static readonly DependencyProperty XGridStripAxisIndexProperty =
            DependencyProperty.Register(
                "XGridStripAxisIndex",
                typeof(int),
                typeof(AxisLayout),
                new PropertyMetadata(0, new PropertyChangedCallback(XGridStripAxisIndexChanged)));
        /// <summary>
        /// Dependency property.
        /// </summary>
        public static readonly DependencyProperty AxisGridStripsProperty =
            DependencyProperty.Register(
                "AxisGridStrips",
                typeof(XYAxisGridStrips),
                typeof(AxisLayout),
                new PropertyMetadata(XYAxisGridStrips.None, new PropertyChangedCallback(AxisGridStripsChanged)));
        /// <summary>
        /// Dependency property.
        /// </summary>
        public static readonly DependencyProperty SegmentsProperty =
            DependencyProperty.Register(
                "Segments",
                typeof(SegmentObservableCollection),
                typeof(AxisLayout),
                new PropertyMetadata(null, new PropertyChangedCallback(SegmentObservableCollectionChanged)));

        /// <summary>
        /// Invalidation type that appearance-only callbacks hand to InvalidateVisualLight.
        /// Callbacks that first call the ViewXY layout methods pass the default 0 instead.
        /// </summary>
        private const uint InvalidateAxisTitle = 1024;

        /// <summary>
        /// Internal mirrors of the dependency properties, kept in step by the changed callbacks so
        /// hot paths avoid GetValue and unboxing. Their initial values equal the registered
        /// metadata defaults, so field and property agree before anything is set.
        /// </summary>
        internal bool m_bXAxisTitleAutoplacement = true;
        internal bool m_bYAxisTitleAutoplacement = true;
        internal bool m_bAutoAdjustMargins = true;
        internal float m_fAutoAdjustAxisGap = 5f;
        internal YAxisAutoPlacement m_YAxisAutoPlacement = YAxisAutoPlacement.AllLeft;
        internal XAxisAutoPlacement m_XAxisAutoPlacement = XAxisAutoPlacement.AllBottom;
        internal YAxesLayout m_YAxesLayout = YAxesLayout.Layered;
        internal int m_iSegmentsGap = 20;
        internal bool m_bAutoShrinkSegmentsGap = true;
        /// <summary>
        /// Starts null, but Init replaces it in both constructors, so every new instance holds a
        /// collection with exactly one segment. segmentY indexes this field directly.
        /// </summary>
        internal SegmentObservableCollection m_listYAxisSegments = null;
        /// <summary>
        /// Mirrors YGridStripAxisIndexLayered, although the names differ.
        /// </summary>
        internal Int32 m_iYGridAxisIndex = 0;
        /// <summary>
        /// Mirrors XGridStripAxisIndex.
        /// </summary>
        internal Int32 m_iXGridAxisIndex = 0;
        internal XYAxisGridStrips m_axisGridStrips = XYAxisGridStrips.None;

        /// <summary>Whether the grid is drawn behind the series or in front of them (the drawing reads it).</summary>
        internal GridVisibilityOrder m_gridVisibilityOrder = GridVisibilityOrder.BehindSeries;
        /// <summary>
        /// NonSerialized, so binary serialization skips it and a deserialized instance holds an
        /// empty rectangle here.
        /// </summary>
        [NonSerialized]
        internal RectangleF fullViewPortRect = new RectangleF();
        [NonSerialized]
        internal RectangleF layoutRect = new RectangleF();

        /// <summary>
        /// Both constructors run Init, so each instance, including one created by
        /// CreateInstanceCore, owns its own one-segment collection.
        /// </summary>
        public AxisLayout() { Init(); }

        /// <summary>
        /// The owner is handed to the ChartNode base before Init runs.
        /// </summary>
        public AxisLayout(ViewXY owner) : base(owner) { Init(); }

        /// <summary>
        /// Mirrors the new value and requests a title-level redraw. It does not call any ViewXY
        /// layout method.
        /// </summary>
        internal static void XAxisTitleAutoPlacementChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AxisLayout axisLayout = (AxisLayout)d;
            bool newValue = (bool)e.NewValue;
            // The equality check skips redundant redraws when the field already holds the value,
            // for example after a re-entrant SetCurrentValue.
            if (axisLayout.m_bXAxisTitleAutoplacement == newValue)
                return;
            axisLayout.m_bXAxisTitleAutoplacement = newValue;

            axisLayout.InvalidateVisualLight(InvalidateAxisTitle);
        }

        /// <summary>
        /// Gets or sets if place x-axis title automatically. This is a dependency property.
        /// </summary>
        [DefaultValue(true),
         Description("Gets or sets if place x-axis title automatically. This is a dependency property.")]
        public bool XAxisTitleAutoPlacement
        {
            get
            {
                // Reads the dependency-property store, so a binding or style value is returned
                // even though internal code reads the mirror field.
                return (bool)GetValue(XAxisTitleAutoPlacementProperty);
            }
            set
            {
                // SetValue raises the changed callback only when the effective value actually
                // changes.
                SetValue(XAxisTitleAutoPlacementProperty, value);
            }
        }

        /// <summary>
        /// Same pattern as the x-axis title callback: store the value, then do a title-level redraw
        /// with no relayout.
        /// </summary>
        internal static void YAxisTitleAutoPlacementChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AxisLayout axisLayout = (AxisLayout)d;
            bool newValue = (bool)e.NewValue;
            if (axisLayout.m_bYAxisTitleAutoplacement == newValue)
                return;
            axisLayout.m_bYAxisTitleAutoplacement = newValue;

            axisLayout.InvalidateVisualLight(InvalidateAxisTitle);
        }

        /// <summary>
        /// Gets or sets if place y-axis title automatically. This is a dependency property.
        /// </summary>
        [DefaultValue(true),
         Description("Gets or sets if place y-axis title automatically. This is a dependency property.")]
        public bool YAxisTitleAutoPlacement
        {
            get
            {
                return (bool)GetValue(YAxisTitleAutoPlacementProperty);
            }
            set
            {
                SetValue(YAxisTitleAutoPlacementProperty, value);
            }
        }

        /// <summary>
        /// Unlike the other callbacks, this one does not write the field itself. It delegates to
        /// UpdateAutoAdjustMargins, which also triggers the chart relayout.
        /// </summary>
        internal static void AutoAdjustMarginsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AxisLayout axisLayout = (AxisLayout)d;
            bool newValue = (bool)e.NewValue;
            if (axisLayout.m_bAutoAdjustMargins == newValue)
                return;

            // The field must be updated before the invalidation below, so ChildPropertyChanged
            // observes the new setting.
            axisLayout.UpdateAutoAdjustMargins(newValue);
            axisLayout.InvalidateVisualLight(InvalidateAxisTitle);
        }

        /// <summary>
        /// Gets or sets if calculate margins automatically. This is a dependency property.
        /// </summary>
        [DefaultValue(true),
         Description("Gets or sets if calculate margins automatically. This is a dependency property.")]
        public bool AutoAdjustMargins
        {
            get
            {
                return (bool)GetValue(AutoAdjustMarginsProperty);
            }
            set
            {
                SetValue(AutoAdjustMarginsProperty, value);
            }
        }

        /// <summary>
        /// Relayout runs only when the node is attached to a chart and the value really differs.
        /// Coming from the callback, the values always differ, because equal values already
        /// returned there.
        /// </summary>
        private void UpdateAutoAdjustMargins(bool value)
        {
            // Relayout
            if (this.m_chart != null && m_bAutoAdjustMargins != value)
                m_chart.Relayout();

            // The field is stored even without a chart, so a detached layout still keeps the
            // setting.
            m_bAutoAdjustMargins = value;
        }

        /// <summary>
        /// No coercion is registered for this property, so any float reaches the field. The
        /// comparison is exact floating-point equality.
        /// </summary>
        internal static void AutoAdjustAxisGapChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AxisLayout axisLayout = (AxisLayout)d;
            float newValue = (float)e.NewValue;
            if (axisLayout.m_fAutoAdjustAxisGap == newValue)
                return;
            axisLayout.m_fAutoAdjustAxisGap = newValue;

            axisLayout.InvalidateVisualLight(InvalidateAxisTitle);
        }

        /// <summary>
        /// Gets or sets auto adjust axis gap. This is a dependency property.
        /// </summary>
        [DefaultValue(5.0f),
         Description("Gets or sets auto adjust axis gap. This is a dependency property.")]
        public float AutoAdjustAxisGap
        {
            get
            {
                return (float)GetValue(AutoAdjustAxisGapProperty);
            }
            set
            {
                SetValue(AutoAdjustAxisGapProperty, value);
            }
        }

        /// <summary>
        /// Placement changes only store the value and redraw with the title flag. No ViewXY layout
        /// is requested here.
        /// </summary>
        internal static void YAxisAutoPlacementChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AxisLayout axisLayout = (AxisLayout)d;
            YAxisAutoPlacement newValue = (YAxisAutoPlacement)e.NewValue;
            if (axisLayout.m_YAxisAutoPlacement == newValue)
                return;

            axisLayout.m_YAxisAutoPlacement = newValue;

            axisLayout.InvalidateVisualLight(InvalidateAxisTitle);
        }

        /// <summary>
        /// Gets or sets Y axes auto placement. This is a dependency property.
        /// </summary>
        [DefaultValue(YAxisAutoPlacement.AllLeft),
         Description("Gets or sets Y axes auto placement. This is a dependency property.")]
        public YAxisAutoPlacement YAxisAutoPlacement
        {
            get
            {
                return (YAxisAutoPlacement)GetValue(YAxisAutoPlacementProperty);
            }
            set
            {
                SetValue(YAxisAutoPlacementProperty, value);
            }
        }

        /// <summary>
        /// Same handling as the Y placement callback: store the value, then do a title-level
        /// redraw.
        /// </summary>
        internal static void XAxisAutoPlacementChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AxisLayout axisLayout = (AxisLayout)d;
            XAxisAutoPlacement newValue = (XAxisAutoPlacement)e.NewValue;
            if (axisLayout.m_XAxisAutoPlacement == newValue)
                return;

            axisLayout.m_XAxisAutoPlacement = newValue;

            axisLayout.InvalidateVisualLight(InvalidateAxisTitle);
        }

        /// <summary>
        /// Gets or sets X axes auto placement. This is a dependency property.
        /// </summary>
        [DefaultValue(XAxisAutoPlacement.AllBottom),
         Description("Gets or sets X axes auto placement. This is a dependency property.")]
        public XAxisAutoPlacement XAxisAutoPlacement
        {
            get
            {
                return (XAxisAutoPlacement)GetValue(XAxisAutoPlacementProperty);
            }
            set
            {
                SetValue(XAxisAutoPlacementProperty, value);
            }
        }

        /// <summary>
        /// Stores the new arrangement. It rejects Stacked or Segmented when the owning view has an
        /// aspect ratio other than Off, and otherwise relays out the view.
        /// </summary>
        internal static void YAxesLayoutChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AxisLayout axisLayout = (AxisLayout)d;
            YAxesLayout newValue = (YAxesLayout)e.NewValue;
            if (axisLayout.m_YAxesLayout == newValue)
                return;

            axisLayout.m_YAxesLayout = newValue;

            // The as-cast yields null when the owner is not a ViewXY. Both branches below check
            // for that before touching the view.
            ViewXY _viewXY = axisLayout.m_owner as ViewXY;
            // aspect check
            if ((axisLayout.m_YAxesLayout == YAxesLayout.Stacked || axisLayout.m_YAxesLayout == YAxesLayout.Segmented) && _viewXY != null && _viewXY.m_zoomPanOptions != null &&
                _viewXY.m_zoomPanOptions.m_aspectRatio != null && _viewXY.m_zoomPanOptions.m_aspectRatio.m_aspectRatio != ViewAspectRatio.Off)
            {
                // Reports the conflict through the chart's error mechanism and then forces the
                // layout back to Layered. For example, setting Stacked while ZoomPanOptions has an
                // aspect ratio on leaves the property Layered.
                axisLayout.m_chart.ShowErrorOrExceptionIfEnabled(ErrorType.Warning, axisLayout, "Property YAxesLayout is not compatible with AspectRatio " +
                                          _viewXY.m_zoomPanOptions.m_aspectRatio.m_aspectRatio + " in ZoomPanOptions, only Layered YAxesLayout can be used with AspectRatio", "", false);
                // The field is reset before SetCurrentValue. The re-entrant callback then sees
                // Layered equal to the field and returns at once, so the rejected value causes no
                // layout or redraw.
                axisLayout.m_YAxesLayout = YAxesLayout.Layered;
                axisLayout.SetCurrentValue(AxisLayout.YAxesLayoutProperty, YAxesLayout.Layered);
                return;
            }
            // An accepted arrangement recomputes axis positions, then the chart layout, then
            // redraws with type 0 rather than the title flag.
            if (_viewXY != null)
            {
                _viewXY.LayoutAxes();
                _viewXY.LayoutChart();
            }
            axisLayout.InvalidateVisualLight();
        }

        /// <summary>
        /// Gets or sets Y axis mode, when there's several Y axes defined. This is a dependency property.
        /// </summary>
        [DefaultValue(YAxesLayout.Layered),
         Description("Gets or sets Y axis mode, when there's several Y axes defined. This is a dependency property. ")]
        public YAxesLayout YAxesLayout
        {
            get
            {
                return (YAxesLayout)GetValue(YAxesLayoutProperty);
            }
            set
            {
                SetValue(YAxesLayoutProperty, value);
            }
        }

        /// <summary>
        /// The value has already been clamped by coercion. The gap feeds the count * gap term in
        /// segmentY, so the chart and axes are laid out again before redrawing.
        /// </summary>
        internal static void SegmentsGapChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AxisLayout axisLayout = (AxisLayout)d;
            int newValue = (int)e.NewValue;
            if (axisLayout.m_iSegmentsGap == newValue)
                return;

            axisLayout.m_iSegmentsGap = newValue;

            // The layout calls run only when an owner is set.
            if (axisLayout.m_owner != null)
            {
                ViewXY viewXY = axisLayout.m_owner as ViewXY;
                viewXY.LayoutChart();
                viewXY.LayoutAxes();
            }
            axisLayout.InvalidateVisualLight();
        }

        /// <summary>
        /// Gets or sets gap between segments. This is a dependency property.
        /// </summary>
        [DefaultValue(20),
         Description("Gets or sets gap between segments. This is a dependency property.")]
        public int SegmentsGap
        {
            get
            {
                return (int)GetValue(SegmentsGapProperty);
            }
            set
            {
                SetValue(SegmentsGapProperty, value);
            }
        }

        /// <summary>
        /// Only stores the flag and redraws with the title flag. No relayout is requested here.
        /// </summary>
        internal static void AutoShrinkSegmentsGapChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AxisLayout axisLayout = (AxisLayout)d;
            bool newValue = (bool)e.NewValue;
            if (axisLayout.m_bAutoShrinkSegmentsGap == newValue)
                return;
            axisLayout.m_bAutoShrinkSegmentsGap = newValue;

            axisLayout.InvalidateVisualLight(InvalidateAxisTitle);
        }

        /// <summary>
        /// Gets or sets if automatically shrink stacked segments gap so that all Y axes can fit in graph. This is a dependency property.
        /// </summary>
        [DefaultValue(true),
         Description("Gets or sets if automatically shrink stacked segments gap so that all Y axes can fit in graph. This is a dependency property.")]
        public bool AutoShrinkSegmentsGap
        {
            get
            {
                return (bool)GetValue(AutoShrinkSegmentsGapProperty);
            }
            set
            {
                SetValue(AutoShrinkSegmentsGapProperty, value);
            }
        }

        /// <summary>
        /// Stores which Y axis supplies the grid strips when axes are layered, then recomputes axis
        /// layout before redrawing. No range check is applied to the index here.
        /// </summary>
        internal static void YGridStripAxisIndexLayeredChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AxisLayout axisLayout = (AxisLayout)d;
            int newValue = (int)e.NewValue;
            if (axisLayout.m_iYGridAxisIndex == newValue)
                return;
            axisLayout.m_iYGridAxisIndex = newValue;

            if (axisLayout.m_owner != null)
            {
                ViewXY viewXY = axisLayout.m_owner as ViewXY;
                viewXY.LayoutAxes();
            }
            axisLayout.InvalidateVisualLight();
        }

        /// <summary>
        /// Gets or sets Y-grid fill axis index. This is a dependency property.
        /// </summary>
        [DefaultValue(0),
         Description("Gets or sets Y-grid fill axis index. This is a dependency property.")]
        public int YGridStripAxisIndexLayered
        {
            get
            {
                return (int)GetValue(YGridStripAxisIndexLayeredProperty);
            }
            set
            {
                SetValue(YGridStripAxisIndexLayeredProperty, value);
            }
        }

        /// <summary>
        /// Same as the Y version, but for the X axis whose grid strips are drawn.
        /// </summary>
        internal static void XGridStripAxisIndexChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AxisLayout axisLayout = (AxisLayout)d;
            int newValue = (int)e.NewValue;
            if (axisLayout.m_iXGridAxisIndex == newValue)
                return;
            axisLayout.m_iXGridAxisIndex = newValue;

            if (axisLayout.m_owner != null)
            {
                ViewXY viewXY = axisLayout.m_owner as ViewXY;
                viewXY.LayoutAxes();
            }
            axisLayout.InvalidateVisualLight();
        }

        /// <summary>
        /// Gets or sets X-grid fill axis index. This is a dependency property.
        /// </summary>
        [DefaultValue(0),
         Description("Gets or sets X-grid fill axis index. This is a dependency property.")]
        public int XGridStripAxisIndex
        {
            get
            {
                return (int)GetValue(XGridStripAxisIndexProperty);
            }
            set
            {
                SetValue(XGridStripAxisIndexProperty, value);
            }
        }

        /// <summary>
        /// Changing the strip mode recomputes the axis layout before the redraw.
        /// </summary>
        internal static void AxisGridStripsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AxisLayout axisLayout = (AxisLayout)d;
            XYAxisGridStrips newValue = (XYAxisGridStrips)e.NewValue;
            if (axisLayout.m_axisGridStrips == newValue)
                return;
            axisLayout.m_axisGridStrips = newValue;

            if (axisLayout.m_owner != null)
            {
                ViewXY viewXY = axisLayout.m_owner as ViewXY;
                viewXY.LayoutAxes();
            }
            axisLayout.InvalidateVisualLight();
        }

        /// <summary>
        /// Gets or sets axis grid strip. This is a dependency property.
        /// </summary>
        [DefaultValue(XYAxisGridStrips.None),
         Description("Gets or sets axis grid strip. This is a dependency property.")]
        public XYAxisGridStrips AxisGridStrips
        {
            get
            {
                return (XYAxisGridStrips)GetValue(AxisGridStripsProperty);
            }
            set
            {
                SetValue(AxisGridStripsProperty, value);
            }
        }

        /// <summary>
        /// Compares by reference, so assigning the same collection instance again does nothing
        /// here. Only a different instance replaces the mirror and triggers LayoutAxes.
        /// </summary>
        internal static void SegmentObservableCollectionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AxisLayout axisLayout = (AxisLayout)d;
            SegmentObservableCollection newValue = (SegmentObservableCollection)e.NewValue;
            if (ReferenceEquals(axisLayout.m_listYAxisSegments, newValue))
                return;

            axisLayout.m_listYAxisSegments = newValue;

            if (axisLayout.m_owner != null)
            {
                ViewXY viewXY = axisLayout.m_owner as ViewXY;
                viewXY.LayoutAxes();
            }
            axisLayout.InvalidateVisualLight();
        }

        /// <summary>
        /// Gets or sets Segments list. This is a dependency property.
        /// </summary>
        [Category("Chart"),
         Description("Gets or sets Segments list. This is a dependency property.")]
        public SegmentObservableCollection Segments
        {
            get
            {
                return (SegmentObservableCollection)GetValue(SegmentsProperty);
            }
            set
            {
                SetValue(SegmentsProperty, value);
            }
        }

        /// <summary>
        /// Wraps ChildPropertyChanged in an increment and decrement of the chart's update depth.
        /// InvalidateVisual is requested only when no outer update is still in progress.
        /// </summary>
        internal void InvalidateVisualLight(uint invalidateType = 0)
        {
            // A node not yet attached to a chart has nothing to redraw, so the call ends here.
            LightningChart chart = ChartNode.GetParentChart(this);
            if (chart == null)
                return;

            // The depth counter is changed under the chart's update lock. Several threads may
            // touch it.
            lock (chart.m_updateLock)
            {
                chart.m_iUpdateDepth++;
            }
            // This node is passed as both sender and changed node, along with the invalidation
            // type: 0, or InvalidateAxisTitle.
            ChildPropertyChanged(this, this, invalidateType, "");
            lock (chart.m_updateLock)
            {
                chart.m_iUpdateDepth--;
            }
            // If an outer update still holds the depth above zero, no redraw is requested here.
            if (chart.m_iUpdateDepth == 0)
                chart.InvalidateVisual();
        }

        /// <summary>
        /// Freezable uses this factory when cloning. It calls the parameterless constructor, so the
        /// clone starts with its own one-segment collection before values are copied.
        /// </summary>
        protected override System.Windows.Freezable CreateInstanceCore()
        {
            return new AxisLayout();
        }

        /// <summary>
        /// Gives the layout its initial single Y-axis segment, owned by this node.
        /// </summary>
        private void Init()
        {            
            // Add first Y-axis Segment
            YAxisSegment yAxisSegment0 = new YAxisSegment(this);
            // The field is assigned before SetCurrentValue. SegmentObservableCollectionChanged
            // then finds the same reference and returns, so construction triggers no layout or
            // redraw.
            m_listYAxisSegments = new SegmentObservableCollection(this);
            SetCurrentValue(SegmentsProperty, m_listYAxisSegments);
            // The segment is added after the collection is registered, so Segments and the mirror
            // field expose the same one-item list.
            m_listYAxisSegments.Add(yAxisSegment0);
        }

        public override string ToString()
        {
            return "";
        }

        /// <summary>
        /// Computes Y and PixelHeight for every segment from its relative m_dHeight. Example:
        /// ChartHeight 500, top margin 40, bottom margin 60, gap 20, heights 1 and 3. Then sum=4
        /// and remaining=380; segment 0 gets Y=40 and PixelHeight=(int)(95+0.5)=95. The last
        /// segment gets Y=155 and PixelHeight=500-60-155=285.
        /// </summary>
        internal void segmentY(ViewXY viewXY)
        {
            if (viewXY == null)
                return;

            // Tries to attach owners first when the chart is not yet known. It gives up if the
            // node is still detached.
            if (m_chart == null)
                SetSubNodeOwners(viewXY);
            if (m_chart == null)
                return;

            double sum = 0;
            // count is the index of the last segment and also the number of gaps between segments.
            // An empty collection gives -1 and exits.
            int count = m_listYAxisSegments.Count - 1;
            if (count < 0)
                return;
            int i;
            for (i = 0; i <= count; ++i)
                sum += m_listYAxisSegments[i].m_dHeight;

            // The space shared by the segments is the chart height minus both margins and count
            // gaps. With three segments and a gap of 20, that subtracts 40.
            double remaining = m_chart.ChartHeight - viewXY.m_iMarginTop - viewXY.m_iMarginBottom - count * m_iSegmentsGap;

            int y = viewXY.m_iMarginTop;
            for (int j = 0; j < count; ++j)
            {
                m_listYAxisSegments[j].Y = y;
                // Adding 0.5 before the int cast rounds each share to the nearest pixel for
                // non-negative values.
                m_listYAxisSegments[j].PixelHeight = (int)(m_listYAxisSegments[j].m_dHeight / sum * remaining + 0.5);

                // Bounds are zeroed on each pass, so values from a previous layout do not carry
                // over into this one.
                m_listYAxisSegments[j].TitleBounds = 0.0f;
                m_listYAxisSegments[j].DividerLineBounds = 0.0f;
                m_listYAxisSegments[j].RangeBounds = 0.0f;
                m_listYAxisSegments[j].GridStripBounds = 0.0f;

                // The next segment starts after this one's height plus one gap.
                y += m_listYAxisSegments[j].PixelHeight + m_iSegmentsGap;
            }
            // Last one
            m_listYAxisSegments[count].Y = y;
            // The last segment takes whatever space remains down to the bottom margin, which
            // absorbs rounding from the earlier segments. It is clamped to 0 when margins and gaps
            // exceed the chart height.
            m_listYAxisSegments[count].PixelHeight = m_chart.ChartHeight - viewXY.m_iMarginBottom - y;
            if (m_listYAxisSegments[count].PixelHeight < 0)
                m_listYAxisSegments[count].PixelHeight = 0;
            m_listYAxisSegments[count].TitleBounds = 0.0f;
            m_listYAxisSegments[count].DividerLineBounds = 0.0f;
            m_listYAxisSegments[count].RangeBounds = 0.0f;
            m_listYAxisSegments[count].GridStripBounds = 0.0f;

        }

        /// <summary>
        /// Attaches this node to its owner, then makes this node the owner of each segment. The
        /// result is true if any of these calls returned true.
        /// </summary>
        public override bool SetSubNodeOwners(IChartNode ownerNode)
        {
            bool ret = base.SetSubNodeOwners(ownerNode);

            if (m_listYAxisSegments != null)
                foreach (YAxisSegment seg in m_listYAxisSegments)
                    ret |= seg.SetSubNodeOwners(this);
            return ret;
        }

    
        // The owner node (the view) under the name the layout code gives it.
        internal object m_owner
        {
            // Exposes the base owner as object. Callers cast it with as ViewXY.
            get { return owner; }
        }
} // end of class AxisLayout
} // end of namespace Arction.Wpf.Charting.Views.ViewXY
