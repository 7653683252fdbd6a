/*
 * Hosts a polar chart inside the chart control. It keeps lists of polar axes, point-line series,
 * area series, event markers, sectors and annotations, plus a legend box and a background fill.
 * Each of these is a WPF dependency property whose change callback copies the value into an
 * internal field and re-parents its items. Layout comes from the owner's client area minus integer
 * margins, which gives a square drawing diameter and a center point that axes copy before hit
 * testing. Mouse down, up, click, move and wheel events walk the items in a fixed priority order,
 * from title and legend down to axes, markers, sectors and series. Children report property
 * changes through ChildPropertyChanged, which maps flag bits to cache invalidation, and item
 * counts are remembered between calls so added or removed items also trigger a layout refresh.
 */
using System;
using System.Windows;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Input;
using Arction.WPF.LightningChartUltimate.TypeConverters;
using Arction.WPF.LightningChartUltimate.SeriesPolar;
using Arction.WPF.LightningChartUltimate.Axes;
using Arction.WPF.LightningChartUltimate.Annotations;
using Arction.WPF.LightningChartUltimate.EventMarkers;
using Arction.WPF.LightningChartUltimate.Titles;


namespace Arction.WPF.LightningChartUltimate.Views.ViewPolar
{
    /// <summary>
    /// The m_ fields are the working copies that the drawing and mouse code read, and each
    /// dependency property callback keeps them in step with the property value. Fields marked
    /// NonSerialized are rebuilt in HandleDeserialization or recomputed on the next count
    /// comparison.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(GeneralTypeConverter))]
    [Description("Polar chart view.")]
    public class ViewPolar : ViewBase
    {
        #region --- Dependency properties ---
        #region --- GraphBackground ---

        /// <summary>
        /// Identifies the GraphBackground dependency property. 
        /// </summary>
        public static readonly DependencyProperty GraphBackgroundProperty = DependencyProperty.Register(
            "GraphBackground",
            typeof(Fill),
            typeof(ViewPolar),
            new PropertyMetadata(null, new PropertyChangedCallback(GraphBackgroundChanged)));

        /// <summary>
        /// Gets or sets "Graph area background"-fill.
        /// This is a dependency property.
        /// </summary>
        [Description("Graph background fill")]
        [Category("Chart")]
        public Fill GraphBackground
        {
            get { return (Fill)GetValue(GraphBackgroundProperty); }
            set { SetValue(GraphBackgroundProperty, value); }
        }

        /// <summary>
        /// Handling of dependency property change.
        /// </summary>
        internal static void GraphBackgroundChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Stores and re-owns the new fill through GraphBackgroundPrivate, then notifies the
            // redraw tracker. A null fill is stored as it is, so code that reads m_fillGraph must
            // allow null.
            ViewPolar owner = (ViewPolar)d;
            owner.GraphBackgroundPrivate((Fill)e.NewValue);
            owner.SetFlagsForShapeRedrawTracking(0);
        }
        #endregion

        #region --- Margins ---

        /// <summary>
        /// Identifies the Margins dependency property. 
        /// </summary>
        public static readonly DependencyProperty MarginsProperty = DependencyProperty.Register(
            "Margins",
            typeof(Thickness),
            typeof(ViewPolar),
            new PropertyMetadata(new Thickness(), new PropertyChangedCallback(MarginsChanged)));

        /// <summary>
        /// Gets or sets pan margins between control's edges and for polar chart.
        /// This is a dependency property.
        /// </summary>
        [Description("Gets or sets pan margins between control's edges and for polar chart. This is a dependency property.")]
        [Category("Chart")]
        public Thickness Margins
        {
            get { return (Thickness)GetValue(MarginsProperty); }
            set { SetValue(MarginsProperty, value); }
        }

        /// <summary>
        /// Handling of dependency property change.
        /// </summary>
        internal static void MarginsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ViewPolar owner = (ViewPolar)d;
            Thickness value = (Thickness)e.NewValue;
            // Thickness compares by value, so assigning an equal margin set stops here with no
            // layout work. This also happens in Initiliaze: m_margins already holds the default
            // before the property is set, so the integer margins from the field initializers stay
            // in place.
            if (owner.m_margins == value)
            {
                return;
            }
            owner.m_margins = value;
            // Each side is truncated to an integer because the layout arithmetic in this class
            // works in whole pixels; a left margin of 20.7 becomes 20, while m_margins keeps 20.7.
            owner.m_iMarginLeft = (int)owner.m_margins.Left;
            owner.m_iMarginRight = (int)owner.m_margins.Right;
            owner.m_iMarginTop = (int)owner.m_margins.Top;
            owner.m_iMarginBottom = (int)owner.m_margins.Bottom;
            // GetMarginsRect reads the owner's client area size, so the cached rectangle is
            // refreshed only while the view is attached to an owner.
            if (owner.owner != null)
            {
                owner.m_drawRoundMarginsRect = owner.GetMarginsRect();
            }

            // Axes and sectors are flagged before the owner runs its dynamic layout, so the next
            // layout pass recalculates them against the new drawing area.
            owner.SetAxesLayoutForced();
            if (owner.owner != null)
            {
                owner.owner.DynamicLayoutRoutine();
                // The minimum size is the sum of the opposite margins. With the defaults (left 20,
                // top 30, right 20, bottom 10) MinWidth and MinHeight both become 40.
                owner.owner.MinWidth = owner.m_iMarginLeft + owner.m_iMarginRight;   //Width has to be what is set from the margins!
                owner.owner.MinHeight = owner.m_iMarginTop + owner.m_iMarginBottom;  //Height has to be what is set from the margins!
            }
            // Series geometry uses the center and diameter derived from the margins, so every
            // point-line and area series cache is invalidated as well.
            owner.FlagSeriesPolarCache();

            owner.SetFlagsForShapeRedrawTracking(0);
        }
        #endregion

        #region --- Axes ---
        /// <summary>
        /// Gets or sets polar axis list.
        /// This is a dependency property.
        /// </summary>
        [Category("Polar axes")]
        [Description("Gets or sets pan polar axis list. This is a dependency property..")]
        public AxisPolarObservableCollection Axes
        {
            // Reads the dependency property. The callback mirrors the value into m_listAxesPolar,
            // which the rest of the class uses.
            get { return (AxisPolarObservableCollection)GetValue(AxesProperty); }
            set { SetValue(AxesProperty, value); }
        }
        /// <summary>
        /// Identifies the Axes dependency property.
        /// </summary>
        public static readonly DependencyProperty AxesProperty = DependencyProperty.Register(
            "Axes",
            typeof(AxisPolarObservableCollection),
            typeof(ViewPolar),
            new PropertyMetadata(null, new PropertyChangedCallback(AxesChanged)));


        /// <summary>
        /// Handling of dependency property change.
        /// </summary>
        internal static void AxesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ViewPolar owner = (ViewPolar)d;
            AxisPolarObservableCollection value = (AxisPolarObservableCollection)e.NewValue;

            // Reassigning the instance already held only refreshes its owner and skips the layout
            // work below. Initiliaze and SetDefaultPolarAxes take this path when they push the
            // field into the property.
            if ((owner.m_listAxesPolar == value) && (value != null))
            {
                owner.m_listAxesPolar.SetSubNodeOwners(owner);
                return;
            }

            owner.m_listAxesPolar = value;
            if (owner.m_listAxesPolar != null)
            {
                owner.m_listAxesPolar.SetSubNodeOwners(owner);
                // Each axis is re-owned on its own in addition to the collection-level call, so
                // axes added before the assignment also point at this view.
                foreach (AxisPolar a in owner.m_listAxesPolar)
                {
                    a.SetSubNodeOwners(owner);
                }
                // An assigned empty collection gets one new AxisPolar owned by this view, so after
                // any non-null assignment the list holds at least one axis.
                if (owner.m_listAxesPolar.Count < 1)
                {
                    owner.m_listAxesPolar.Add(new AxisPolar(owner));
                }
            }
            else
            {
                // For null, SetDefaultPolarAxes finds the field null, builds a new collection with
                // one axis and writes it back through SetCurrentValue. That re-enters this
                // callback with the same non-null instance, which takes the early return above.
                owner.SetDefaultPolarAxes();
            }

            // SetAxesLayoutForced flags every axis and sector cache; series caches are not touched
            // by this callback.
            owner.SetAxesLayoutForced();
            owner.SetFlagsForShapeRedrawTracking(0);
        }
        #endregion

        #region --- PointLineSeries ---

        /// <summary>
        /// Identifies the PointLineSeries dependency property.
        /// </summary>
        public static readonly DependencyProperty PointLineSeriesProperty = DependencyProperty.Register(
            "PointLineSeries",
            typeof(PointLineSeriesPolarObservableCollection),
            typeof(ViewPolar),
            new PropertyMetadata(null, new PropertyChangedCallback(PointLineSeriesChanged)));

        /// <summary>
        /// Gets or sets pan polar point line series list.
        /// This is a dependency property.
        /// </summary>
        [Description("Gets or sets pan polar point line series list. This is a dependency property.")]
        [Category("ChartSeriesPolar")]
        public PointLineSeriesPolarObservableCollection PointLineSeries
        {
            get
            {
                return (PointLineSeriesPolarObservableCollection)GetValue(PointLineSeriesProperty);
            }

            set
            {
                SetValue(PointLineSeriesProperty, value);
            }
        }
        /// <summary>
        /// Handling of dependency property change.
        /// </summary>
        internal static void PointLineSeriesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ViewPolar owner = (ViewPolar)d;
            PointLineSeriesPolarObservableCollection value = (PointLineSeriesPolarObservableCollection)e.NewValue;

            // Follows the axes callback: reassigning the instance already held only refreshes
            // ownership and changes no caches.
            if ((owner.m_listPolarLineSeries == value) && (value != null))
            {
                owner.m_listPolarLineSeries.SetSubNodeOwners(owner);
                return;
            }

            owner.m_listPolarLineSeries = value;
            if (owner.m_listPolarLineSeries != null)
            {
                owner.m_listPolarLineSeries.SetSubNodeOwners(owner);
                foreach (PointLineSeriesPolar s in owner.m_listPolarLineSeries)
                {
                    s.SetSubNodeOwners(owner);
                }
            }
            else
            {
                // After a null assignment the field holds a fresh empty collection, so
                // GetAllPolarSeries, the mouse loops and Dispose can iterate it without null
                // checks; the dependency property value itself stays null.
                owner.m_listPolarLineSeries = new PointLineSeriesPolarObservableCollection();
            }

            // The series list has changed, so every series still in it, including newly added
            // ones, gets its cache flagged.
            owner.FlagSeriesPolarCache();
            owner.SetFlagsForShapeRedrawTracking(0);
        }
        #endregion

        #region --- AreaSeries ---

        /// <summary>
        /// Identifies the AreaSeries dependency property.
        /// </summary>
        public static readonly DependencyProperty AreaSeriesProperty = DependencyProperty.Register(
            "AreaSeries",
            typeof(AreaSeriesPolarObservableCollection),
            typeof(ViewPolar),
            new PropertyMetadata(null, new PropertyChangedCallback(AreaSeriesChanged)));


        /// <summary>
        /// Gets or sets pan polar area series list.
        /// This is a dependency property.
        /// </summary>
        [Description("Gets or sets pan polar area series list. This is a dependency property.")]
        [Category("ChartSeriesPolar")]
        public AreaSeriesPolarObservableCollection AreaSeries
        {
            get { return (AreaSeriesPolarObservableCollection)GetValue(AreaSeriesProperty); }
            set { SetValue(AreaSeriesProperty, value); }
        }

        /// <summary>
        /// Handling of dependency property change.
        /// </summary>
        internal static void AreaSeriesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ViewPolar owner = (ViewPolar)d;
            AreaSeriesPolarObservableCollection value = (AreaSeriesPolarObservableCollection)e.NewValue;

            // Same early-return rule as the other collection callbacks: the same non-null instance
            // only has its ownership refreshed.
            if ((owner.m_listAreaSeriesPolar == value) && (value != null))
            {
                owner.m_listAreaSeriesPolar.SetSubNodeOwners(owner);
                return;
            }


            owner.m_listAreaSeriesPolar = value;
            if (owner.m_listAreaSeriesPolar != null)
            {
                owner.m_listAreaSeriesPolar.SetSubNodeOwners(owner);
                foreach (AreaSeriesPolar s in owner.m_listAreaSeriesPolar)
                {
                    s.SetSubNodeOwners(owner);
                }
            }
            else
            {
                // Null becomes an empty area series collection in the field, so the series loops
                // elsewhere can iterate it.
                owner.m_listAreaSeriesPolar = new AreaSeriesPolarObservableCollection();
            }

            owner.FlagSeriesPolarCache();
            owner.SetFlagsForShapeRedrawTracking(0);
        }
        #endregion

        #region --- Markers ---

        /// <summary>
        /// Identifies the Markers dependency property.
        /// </summary>
        public static readonly DependencyProperty MarkersProperty = DependencyProperty.Register(
            "Markers",
            typeof(PolarEventMarkerObservableCollection),
            typeof(ViewPolar),
            new PropertyMetadata(null, new PropertyChangedCallback(MarkersChanged)));

        /// <summary>
        /// Gets or sets pan polar markers.
        /// This is a dependency property.
        /// </summary>
        [Category("Polar chart")]
        [Description("Gets or sets pan polar markers. This is a dependency property. ")]
        public PolarEventMarkerObservableCollection Markers
        {
            get { return (PolarEventMarkerObservableCollection)GetValue(MarkersProperty); }
            set { SetValue(MarkersProperty, value); }
        }

        /// <summary>
        /// Handling of dependency property change.
        /// </summary>
        internal static void MarkersChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ViewPolar owner = (ViewPolar)d;
            PolarEventMarkerObservableCollection value = (PolarEventMarkerObservableCollection)e.NewValue;

            // Reassigning the same marker collection only re-owns it and leaves every cache alone.
            if ((owner.m_listPolarAxesEventMarkers == value) && (value != null))
            {
                owner.m_listPolarAxesEventMarkers.SetSubNodeOwners(owner);
                return;
            }

            owner.m_listPolarAxesEventMarkers = value;
            if (owner.m_listPolarAxesEventMarkers != null)
            {
                owner.m_listPolarAxesEventMarkers.SetSubNodeOwners(owner);
                foreach (PolarEventMarker s in owner.m_listPolarAxesEventMarkers)
                {
                    s.SetSubNodeOwners(owner);
                }
            }
            else
            {
                // Unlike the series collections, the replacement marker collection is built with
                // this view as its owner.
                owner.m_listPolarAxesEventMarkers = new PolarEventMarkerObservableCollection(owner);
            }

            // A change of marker collection flags the series caches; this class has no separate
            // marker cache flag.
            owner.FlagSeriesPolarCache();
            owner.SetFlagsForShapeRedrawTracking(0);
        }
        #endregion

        #region --- Sectors ---

        /// <summary>
        /// Identifies the Sectors dependency property.
        /// </summary>
        public static readonly DependencyProperty SectorsProperty = DependencyProperty.Register(
        "Sectors",
        typeof(SectorObservableCollection),
        typeof(ViewPolar),
        new PropertyMetadata(null, new PropertyChangedCallback(SectorsChanged)));

        /// <summary>
        /// Gets or sets pan sector list.
        /// This is a dependency property.
        /// </summary>
        [Description("Gets or sets pan sector list. This is a dependency property.")]
        public SectorObservableCollection Sectors
        {
            get { return (SectorObservableCollection)GetValue(SectorsProperty); }
            set { SetValue(SectorsProperty, value); }
        }

        /// <summary>
        /// Handling of dependency property change.
        /// </summary>
        internal static void SectorsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ViewPolar owner = (ViewPolar)d;

            SectorObservableCollection value = (SectorObservableCollection)e.NewValue;

            // Reassigning the same sector collection only refreshes ownership.
            if ((owner.m_listSectors == value) && (value != null))
            {
                owner.m_listSectors.SetSubNodeOwners(owner);
                return;
            }

            owner.m_listSectors = value;
            if (owner.m_listSectors != null)
            {
                owner.m_listSectors.SetSubNodeOwners(owner);
                foreach (Sector s in owner.m_listSectors)
                {
                    s.SetSubNodeOwners(owner);
                }
            }
            else
            {
                // Only redraw tracking is notified below. Sector caches are flagged later through
                // SetAxesLayoutForced and the sector count check in SetSubNodeOwners.
                owner.m_listSectors = new SectorObservableCollection();
            }

            owner.SetFlagsForShapeRedrawTracking(0);
        }
        #endregion

        #region --- Annotations ---

        /// <summary>
        /// Identifies the Annotations dependency property.
        /// </summary>
        public static readonly DependencyProperty AnnotationsProperty = DependencyProperty.Register(
        "Annotations",
        typeof(AnnotationPolarObservableCollection),
        typeof(ViewPolar),
        new PropertyMetadata(null, new PropertyChangedCallback(AnnotationsChanged)));

        /// <summary>
        /// Gets or sets pan annotations list.
        /// This is a dependency property.
        /// </summary>
        [Description("Gets or sets pan annotations list. This is a dependency property.")]
        public AnnotationPolarObservableCollection Annotations
        {
            get { return (AnnotationPolarObservableCollection)GetValue(AnnotationsProperty); }
            set { SetValue(AnnotationsProperty, value); }
        }

        /// <summary>
        /// Handling of dependency property change.
        /// </summary>
        internal static void AnnotationsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ViewPolar owner = (ViewPolar)d;

            AnnotationPolarObservableCollection value = (AnnotationPolarObservableCollection)e.NewValue;

            // Same early return for the annotation collection already held.
            if ((owner.m_listAnnotations == value) && (value != null))
            {
                owner.m_listAnnotations.SetSubNodeOwners(owner);
                return;
            }

            owner.m_listAnnotations = value;
            if (owner.m_listAnnotations != null)
            {
                owner.m_listAnnotations.SetSubNodeOwners(owner);
                foreach (AnnotationPolar a in owner.m_listAnnotations)
                {
                    a.SetSubNodeOwners(owner);
                }
            }
            else
            {
                // Null becomes an empty annotation collection. The mouse handlers read
                // m_listAnnotations.Count without a null check, so they rely on this.
                owner.m_listAnnotations = new AnnotationPolarObservableCollection();
            }

            owner.SetFlagsForShapeRedrawTracking(0);
        }
        #endregion

        #region --- LegendBox ---

        /// <summary>
        /// Identifies the LegendBox dependency property.
        /// </summary>
        public static readonly DependencyProperty LegendBoxProperty = DependencyProperty.Register(
        "LegendBox",
        typeof(LegendBoxPolar),
        typeof(ViewPolar),
        new PropertyMetadata(null, new PropertyChangedCallback(LegendBoxChanged)));

        /// <summary>
        /// Gets or sets pan legend box. Shows description of series.
        /// This is a dependency property.
        /// </summary>
        [Category("Chart")]
        [Description("Gets or sets pan legend box. Shows description of series. This is a dependency property.")]
        public LegendBoxPolar LegendBox
        {
            get { return (LegendBoxPolar)GetValue(LegendBoxProperty); }
            set { SetValue(LegendBoxProperty, value); }
        }

        /// <summary>
        /// Handling of dependency property change.
        /// </summary>
        internal static void LegendBoxChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ViewPolar owner = (ViewPolar)d;
            LegendBoxPolar value = (LegendBoxPolar)e.NewValue;

            // Unlike the collection callbacks, reassigning the same legend box returns without
            // re-owning it.
            if ((owner.m_legendBox == value) && (value != null))
            {
                return;
            }

            // LegendBoxPrivate stores and re-owns the box, then calls SetCacheLayout so every
            // series and sector lays out again.
            owner.LegendBoxPrivate(value);
            owner.SetFlagsForShapeRedrawTracking(0);
        }
        #endregion

        #region --- MouseWheelAxisAction ---

        /// <summary>
        /// Identifies the MouseWheelAxisAction dependency property.
        /// </summary>
        public static readonly DependencyProperty MouseWheelAxisActionProperty = DependencyProperty.Register(
        "MouseWheelAxisAction",
        typeof(AxisMouseWheelAction),
        typeof(ViewPolar),
        new PropertyMetadata(AxisMouseWheelAction.Pan, new PropertyChangedCallback(MouseWheelAxisActionChanged)));

        /// <summary>
        /// Gets or sets pan mouse wheel action on axis.
        /// This is a dependency property.
        /// </summary>
        [Description("Gets or sets pan mouse wheel action on axis. This is a dependency property.")]
        [DefaultValue(AxisMouseWheelAction.Pan)]
        public AxisMouseWheelAction MouseWheelAxisAction
        {
            get { return (AxisMouseWheelAction)GetValue(MouseWheelAxisActionProperty); }
            set { SetValue(MouseWheelAxisActionProperty, value); }
        }

        /// <summary>
        /// Handling of dependency property change.
        /// </summary>
        internal static void MouseWheelAxisActionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ViewPolar owner = (ViewPolar)d;
            // The wheel handler reads this field and not the dependency property, so every new
            // value must be copied here. The field initializer matches the registered Pan default.
            owner.m_axisMouseWheelAction = (AxisMouseWheelAction)e.NewValue;
        }

        #endregion

        #region --- MouseWheelRotateAction ---
        /// <summary>
        /// Identifies the MouseWheelRotateAction dependency property.
        /// </summary>
        public static readonly DependencyProperty MouseWheelRotateActionProperty = DependencyProperty.Register(
        "MouseWheelRotateAction",
        typeof(PolarAxisRotateAction),
        typeof(ViewPolar),
        new PropertyMetadata(PolarAxisRotateAction.Rotate, new PropertyChangedCallback(MouseWheelRotateActionChanged)));

        /// <summary>
        /// Gets or sets pan mouse wheel action on circumference.
        /// This is a dependency property.
        /// </summary>
        [Description("Gets or sets pan mouse wheel action on circumference. This is a dependency property.")]
        [DefaultValue(PolarAxisRotateAction.Rotate)]
        public PolarAxisRotateAction MouseWheelRotateAction
        {
            get { return (PolarAxisRotateAction)GetValue(MouseWheelRotateActionProperty); }
            set { SetValue(MouseWheelRotateActionProperty, value); }
        }

        /// <summary>
        /// Handling of dependency property change.
        /// </summary>
        internal static void MouseWheelRotateActionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ViewPolar owner = (ViewPolar)d;
            // Copied for MouseWheelScrolled, which checks it to choose between Rotate, RotateAll
            // and NoRotate.
            owner.m_axisRotateAction = (PolarAxisRotateAction)e.NewValue;
        }
        #endregion
        #endregion

        #region --- Private fields & constructors ---

        /// <summary>
        /// Working copy of GraphBackground. It is null when the view was built for an owner that
        /// had already finished initializing, or when null was assigned.
        /// </summary>
        internal Fill m_fillGraph;

        /// <summary>
        /// Construct new ViewPolar.
        /// </summary>
        public ViewPolar()
        {
            // Both constructors share Initiliaze. With no owner, the default fill, legend box and
            // axis are always created.
            this.Initiliaze();
        }

        /// <summary>
        /// Construct new ViewPolar.
        /// </summary>
        /// <param name="owner"></param>
        public
        ViewPolar(LightningChartUltimate owner)
            : base(owner)
        {
            // The base constructor runs first, so owner is already set when Initiliaze checks
            // whether the owner is still initializing.
            this.Initiliaze();
        }

        #region --- Flags ---

        /// <summary>
        /// Counts seen on the previous SetSubNodeOwners call; a difference there triggers cache
        /// invalidation. They are serialized and are copied by ClonePrivates.
        /// </summary>
        private int m_iPreviousTimerAxisCount;
        private int m_iPreviousTimerSectorCount;
        private int m_iPreviousTimerSeriesCount;

        /// <summary>
        /// Counts last seen by SetFlagsForShapeRedrawTracking. They are not serialized, so after
        /// deserialization they start at zero and the first check reports a change whenever any
        /// list is non-empty.
        /// </summary>
        [NonSerialized]
        private int m_iPreviousAxesCount;
        [NonSerialized]
        private int m_iPreviousPointLineSeriesCount;
        [NonSerialized]
        private int m_iPreviousAreaSeriesCount;
        [NonSerialized]
        private int m_iPreviousSectorCount;
        [NonSerialized]
        private int m_iPreviousMarkerCount;
        [NonSerialized]
        private int m_iPreviousAnnotationCount;

        #endregion

        /// <summary>
        /// Working copy of LegendBox. The mouse-down, click and move handlers check it for null
        /// before use.
        /// </summary>
        internal LegendBoxPolar m_legendBox;
        /// <summary>
        /// Drawable rectangle, cached from GetMarginsRect whenever the margins change while the
        /// view has an owner.
        /// </summary>
        internal System.Drawing.Rectangle m_drawRoundMarginsRect;

        /// <summary>
        /// Draw items recorded for titles and for axes, walked from the last entry back by the
        /// mouse handlers. They are not serialized, so Initiliaze and HandleDeserialization both
        /// create them.
        /// </summary>
        [NonSerialized]
        internal List<TouchDrawItem> arrTouchDrawTitles;
        [NonSerialized]
        internal List<TouchDrawItem> arrTouchDrawAxes;

        /// <summary>
        /// Internal copies of the collection properties. The change callbacks replace a null
        /// assignment with an empty collection, or with a default one for the axes.
        /// </summary>
        internal AxisPolarObservableCollection m_listAxesPolar;
        internal PointLineSeriesPolarObservableCollection m_listPolarLineSeries;
        internal AreaSeriesPolarObservableCollection m_listAreaSeriesPolar;
        internal PolarEventMarkerObservableCollection m_listPolarAxesEventMarkers;
        internal SectorObservableCollection m_listSectors;
        internal AnnotationPolarObservableCollection m_listAnnotations;

        /// <summary>
        /// Thickness takes left, top, right, bottom, so the default is left 20, top 30, right 20
        /// and bottom 10.
        /// </summary>
        private static Thickness _MarginDefault = new Thickness(20d, 30d, 20d, 10d);

        /// <summary>
        /// The integer margins start from the default, so layout works before any Margins
        /// assignment reaches MarginsChanged.
        /// </summary>
        internal int m_iMarginLeft = (int)_MarginDefault.Left;
        internal int m_iMarginRight = (int)_MarginDefault.Right;
        internal int m_iMarginTop = (int)_MarginDefault.Top;
        internal int m_iMarginBottom = (int)_MarginDefault.Bottom;

        internal AxisMouseWheelAction m_axisMouseWheelAction = AxisMouseWheelAction.Pan;
        internal PolarAxisRotateAction m_axisRotateAction = PolarAxisRotateAction.Rotate;
        /// <summary>
        /// Compared by value in MarginsChanged to skip unchanged assignments.
        /// </summary>
        internal Thickness m_margins = _MarginDefault;
        #endregion

        #region --- Initialize ---
        private void Initiliaze()
        {
            // The collections are created and stored in the fields before the properties are set,
            // so each change callback below sees the instance it already holds and only refreshes
            // ownership.
            this.m_listAnnotations = new AnnotationPolarObservableCollection(this);
            this.m_listAreaSeriesPolar = new AreaSeriesPolarObservableCollection(this);
            this.m_listAxesPolar = new AxisPolarObservableCollection(this);
            this.m_listPolarAxesEventMarkers = new PolarEventMarkerObservableCollection(this);
            this.m_listPolarLineSeries = new PointLineSeriesPolarObservableCollection(this);
            this.m_listSectors = new SectorObservableCollection(this);

            // Defaults are created only for a view without an owner or one made while the owner is
            // still initializing. Otherwise the fill and legend stay null and the axis list starts
            // empty.
            if (owner == null || (owner != null && owner.isInitializing))
            {
                this.InitNewGraphBackgroundFill();
                this.InitNewLegendBox();
                this.SetDefaultPolarAxes();
            }

            //Place their variables to the main db-properties.
            this.SetCurrentValue(AnnotationsProperty, m_listAnnotations);
            // SetCurrentValue sets the effective value without replacing a binding or local value,
            // and each call runs the matching change callback; the annotations property was set
            // just before this line in the same way.
            this.SetCurrentValue(AreaSeriesProperty, m_listAreaSeriesPolar);
            this.SetCurrentValue(AxesProperty, m_listAxesPolar);
            this.SetCurrentValue(MarkersProperty, m_listPolarAxesEventMarkers);
            this.SetCurrentValue(PointLineSeriesProperty, m_listPolarLineSeries);
            this.SetCurrentValue(SectorsProperty, m_listSectors);
            // Here MarginsChanged returns at once, because m_margins already equals the value
            // being set.
            this.SetCurrentValue(MarginsProperty, m_margins);
            // The capacity of 10 only pre-sizes the lists; they grow as needed.
            arrTouchDrawAxes = new List<TouchDrawItem>(10);
            arrTouchDrawTitles = new List<TouchDrawItem>(10);
        }

        /// <summary>
        /// Forwards to the legend box for a non-null series and does nothing for null.
        /// </summary>
        internal void RemoveMouseOverStateFromLegendBoxItem(bool sel, SeriesBasePolar s)
        {
            if (s != null)
            {
                m_legendBox.RemoveMouseOverStateFromItem(sel, s);
            }
        }

        private void InitNewGraphBackgroundFill()
        {
            // The internal fields and the dependency properties are both written, so the drawing
            // code and the property values agree. Colors are converted from the internal color
            // type to WPF colors for the properties.
            m_fillGraph = new Fill(this);

            m_fillGraph.m_color = DefaultColors.ViewPolarGraphBackgroundColor;
            m_fillGraph.m_colorGradient = DefaultColors.ViewPolarGraphBackgroundGradientColor;
            m_fillGraph.m_enumGradientFillType = GradientFill.Radial;

            m_fillGraph.SetCurrentValue(Fill.ColorProperty, ConversionRoutines.ToWPFColor(m_fillGraph.m_color));
            m_fillGraph.SetCurrentValue(Fill.GradientColorProperty, ConversionRoutines.ToWPFColor(m_fillGraph.m_colorGradient));
            m_fillGraph.SetCurrentValue(Fill.GradientFillProperty, m_fillGraph.m_enumGradientFillType);

            // Setting GraphBackground runs GraphBackgroundChanged, which re-owns this same fill.
            this.SetCurrentValue(GraphBackgroundProperty, m_fillGraph);
        }

        private void InitNewLegendBox()
        {
            // Same order as the fill: field first, then property, so LegendBoxChanged sees the
            // instance it holds and returns.
            m_legendBox = new LegendBoxPolar(this);

            this.SetCurrentValue(LegendBoxProperty, m_legendBox);
        }

        private void SetDefaultPolarAxes()
        {
            // Polar axes
            AxisPolar yAxisLineSet00 = new AxisPolar(this, true);
            // The field is null when this is called from AxesChanged after a null assignment. From
            // Initiliaze it already holds the empty collection created there.
            if (m_listAxesPolar == null)
            {
                m_listAxesPolar = new AxisPolarObservableCollection(this);
            }
            m_listAxesPolar.Add(yAxisLineSet00);
            // Only collections filled here get the DoNotUse filter handler; a collection assigned
            // through the Axes property does not get it.
            m_listAxesPolar.CollectionChanged += new NotifyCollectionChangedEventHandler(this.AxisCollectionChanged);

            // From Initiliaze this re-enters AxesChanged with the instance already held. From
            // AxesChanged it stores the new collection into the property that was just set to
            // null.
            this.SetCurrentValue(AxesProperty, m_listAxesPolar);
        }

        void AxisCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Walks backwards so RemoveAt does not shift entries not yet visited. With flagged
            // axes at indexes 1 and 3 out of four, index 3 is removed first and index 1 still
            // names the right axis.
            for (int i = m_listAxesPolar.Count - 1; i >= 0; i--)
            {
                if (m_listAxesPolar[i].DoNotUse)
                {
                    m_listAxesPolar.RemoveAt(i);
                }
            }
        }
        #endregion

        /// <summary>
        /// Handling of dependency property change.
        /// </summary>
        private void GraphBackgroundPrivate(Fill value)
        {
            // Re-owning the assigned fill points its change notifications at this view; null is
            // stored without further work.
            m_fillGraph = value;
            if (m_fillGraph != null)
            {
                m_fillGraph.SetSubNodeOwners(this);
            }
        }


        /// <summary>
        /// Handling of dependency property change.
        /// </summary>

        private void LegendBoxPrivate(LegendBoxPolar value)
        {
            // The field is updated before SetCacheLayout, so the re-layout sees the new box.
            m_legendBox = value;
            if (m_legendBox != null)
            {
                m_legendBox.SetSubNodeOwners(this);
            }
            SetCacheLayout();
        }
        #region --- GetAllSeries ---


        /// <summary>
        /// Gets all polar series: point line series first, then area series.
        /// </summary>
        public List<SeriesBasePolar> GetAllPolarSeries()
        {
            // Builds a new list on every call, so callers may change it freely. Line series come
            // first, then area series, and that order decides which series wins a legend hit in
            // the mouse handlers.
            List<SeriesBasePolar> series = new List<SeriesBasePolar>();

            int count = 0;
            if (m_listPolarLineSeries != null)
            {
                count = m_listPolarLineSeries.Count;

                for (int i = 0; i < count; i++)
                {
                    series.Add(m_listPolarLineSeries[i]);
                }
            }

            if (m_listAreaSeriesPolar != null)
            {
                count = m_listAreaSeriesPolar.Count;

                for (int i = 0; i < count; i++)
                {
                    series.Add(m_listAreaSeriesPolar[i]);
                }
            }

            return series;
        }

        #endregion

        #region --- Scale coordinates functions ---

        /// <summary>
        /// Gets the polar chart's diameter and center of available rectangle.
        /// </summary>
        public bool GetChartDiameterAndCenter(out int diameter, out int centerX, out int centerY)
        {
            // The outputs are zeroed first, so a false return still leaves defined values.
            diameter = 0;
            centerX = 0;
            centerY = 0;
            // With no owner or a zero-sized client area there is nothing to lay out, and false is
            // returned.
            if (owner == null || owner.m_iClientAreaWidth == 0 || owner.m_iClientAreaHeight == 0)
            {
                return false;
            }

            int availHeight = owner.m_iClientAreaHeight - m_iMarginTop - m_iMarginBottom;
            int availWidth = owner.m_iClientAreaWidth - m_iMarginLeft - m_iMarginRight;

            // Example: a client area of 800 by 600 with the default margins gives availWidth 760,
            // availHeight 560, centerX 20 + 380 = 400, centerY 30 + 280 = 310, and diameter 560,
            // the smaller side. The center uses the Thickness values, while GetCenterPoint uses
            // the truncated integer margins; they agree for whole-pixel margins.
            centerX = (int)(m_margins.Left + availWidth / 2.0);
            centerY = (int)(m_margins.Top + availHeight / 2.0);

            diameter = availHeight;
            if (availWidth < availHeight)
            {
                diameter = availWidth;
            }

            return true;
        }

        /// <summary>
        /// Get the diameter of available area for polar drawing. 
        /// Diameter is square and smallest dimension is used.
        /// </summary>
        public static double GetDiameter(int availWidth, int availHeight)
        {
            // Returns the smaller side as an int widened to double; 760 and 560 give 560.
            return availWidth < availHeight ? (availWidth) : (availHeight);
        }

        /// <summary>
        /// Gets the polar chart's center point.
        /// </summary>
        public PointFloat GetCenterPoint(int availWidth, int availHeight)
        {
            // Half of each available size is added to the top-left margin. With the defaults and
            // 760 by 560 available this gives (400, 310).
            return new PointFloat(m_iMarginLeft + availWidth / 2.0f, m_iMarginTop + availHeight / 2.0f);
        }

        /// <summary>
        /// Gets the available height of the drawing area, that is the client area height without
        /// the top and bottom margins.
        /// </summary>
        public int GetAvailHeight()
        {
            if (owner != null)
            {
                // There is no clamping, so margins larger than the client area give a negative
                // height.
                return owner.m_iClientAreaHeight - m_iMarginTop - m_iMarginBottom;
            }
            return 0;
        }

        /// <summary>
        /// Gets the available width of the drawing area, that is the client area width without
        /// the left and right margins.
        /// </summary>
        public int GetAvailWidth()
        {
            if (owner != null)
            {
                // Same rule as GetAvailHeight for width; 800 wide with margins 20 and 20 gives
                // 760.
                return owner.m_iClientAreaWidth - m_iMarginLeft - m_iMarginRight;
            }
            return 0;
        }
        #endregion

        #region --- SetSeriesCache ---

        internal override void SetCacheLayout()
        {
            // Series lay out again before sectors, in list order, with line series ahead of area
            // series.
            List<SeriesBasePolar> series = GetAllPolarSeries();

            foreach (SeriesBasePolar s in series)
            {
                s.SetSeriesCacheLayout();
            }

            foreach (Sector s in m_listSectors)
            {
                s.SetSeriesCacheLayout();
            }

        }
        #endregion

        #region --- Mouse ---

        /// <summary>
        /// Handler for the MouseDownMessage.
        /// </summary>
        protected override bool MouseDown(MouseEventArgs eventArguments, MouseEventType eventType, LightningChartUltimate chart)
        {
            // A view without an owner handles no mouse input.
            if (owner == null)
            {
                return false;
            }



            // The base handler runs first, and bIsOutsideGraphArea is derived from
            // m_bMouseIsOverGraph after that call; every item handler below receives it.
            base.MouseDown(eventArguments, eventType, chart);

            bool bIsOutsideGraphArea = !m_bMouseIsOverGraph;

            int i = 0;

            // Items are tried in priority order: chart title, scroll bars, legend box,
            // annotations, recorded titles, axis titles, axes, markers, front sectors, line
            // series, area series, then sectors drawn behind. The first handler that accepts the
            // press ends the search.
            if (owner.m_title != null && owner.m_title.m_bVisible && owner.m_title.m_bMouseInteraction)
            {
                if (HandleMouseDownAction(eventArguments, bIsOutsideGraphArea, owner.m_title))
                {
                    return true;
                }
            }

            if ((HandleScrollBarsMouseDown(eventArguments, eventType, bIsOutsideGraphArea)) == true)
            {
                return true;
            }


            //Send the mouse message to legend box.
            if ((m_legendBox != null) && m_legendBox.m_bVisible && m_legendBox.m_bMouseInteraction)
            {
                // Legend hit tests use the chart's hit-area coordinates, not the raw event
                // position.
                int mouseX = chart.m_iMouseHitAreaX;
                int mouseY = chart.m_iMouseHitAreaY;
                // All four edges are inclusive, so a press exactly on Right or Bottom still counts
                // as inside.
                if ((mouseX >= m_legendBox.m_borderRect.X) &&
                   (mouseX <= m_legendBox.m_borderRect.Right) &&
                   (mouseY >= m_legendBox.m_borderRect.Y) &&
                   (mouseY <= m_legendBox.m_borderRect.Bottom))
                {
                    //MouseDown test for the objects on the legend box.
                    List<SeriesBasePolar> tempSeries = GetAllPolarSeries();

                    // Item1 and Item2 are cleared before the per-item tests, so afterward they
                    // only reflect what this press hit.
                    m_legendBox.Item1 = null;
                    m_legendBox.Item2 = null;

                    // When checkboxes are shown, only checkbox hits are tested. Otherwise item
                    // hits are tested unless the box moves from series titles; in that case
                    // neither test runs and only the box itself can take the press.
                    if (m_legendBox.m_bShowCheckboxes)
                    {

                        foreach (SeriesBasePolar s in tempSeries)
                        {
                            LegendBoxMouseObject series = s as LegendBoxMouseObject;
                            if (series.LegendBoxCheckboxMouseDown(mouseX, mouseY, m_legendBox, this))
                            {
                                return true;
                            }
                        }

                        // Sectors are tested after all series, so a series entry at the same
                        // position takes the press first.
                        foreach (Sector sec in m_listSectors)
                        {
                            LegendBoxMouseObject sector = sec as LegendBoxMouseObject;
                            if (sector.LegendBoxCheckboxMouseDown(mouseX, mouseY, m_legendBox, this))
                            {
                                return true;
                            }
                        }
                    }
                    else if (!m_legendBox.m_bMoveFromSeriesTitle)
                    {
                        foreach (SeriesBasePolar s in tempSeries)
                        {
                            LegendBoxMouseObject series = s as LegendBoxMouseObject;
                            if (series.LegendBoxItemMouseDown(mouseX, mouseY, m_legendBox, this))
                            {
                                return true;
                            }
                        }

                        foreach (Sector sec in m_listSectors)
                        {
                            LegendBoxMouseObject sector = sec as LegendBoxMouseObject;
                            if (sector.LegendBoxItemMouseDown(mouseX, mouseY, m_legendBox, this))
                            {
                                return true;
                            }
                        }
                    }
                }



                // Reached when the pointer is outside the legend rectangle or no legend entry
                // accepted the press; the legend box as a whole may still take it.
                if (HandleMouseDownAction(eventArguments, bIsOutsideGraphArea, m_legendBox))
                {
                    return true;
                }
            }

            //Send the mouse message to annotations.
            int annotationCount = m_listAnnotations.Count;
            // Lists are walked from the last entry to the first, so the entry added last gets the
            // press first.
            for (int idx = annotationCount - 1; idx >= 0; idx--)
            {
                AnnotationPolar annotation = m_listAnnotations[idx];
                if (HandleMouseDownAction(eventArguments, bIsOutsideGraphArea, annotation))
                {
                    return true;
                }
            }
            
            if (0 < arrTouchDrawTitles.Count)
            {
                for (int idx = arrTouchDrawTitles.Count - 1; idx >= 0; idx--)
                {
                    if (arrTouchDrawTitles[idx].Key is Titles.TitleBase)
                    {
                        Titles.TitleBase tData = arrTouchDrawTitles[idx].Key as Titles.TitleBase;
                        if (HandleMouseDownAction(eventArguments, bIsOutsideGraphArea, tData))
                        {
                            return true;
                        }
                    }
                }
            }

            if (0 < arrTouchDrawAxes.Count)
            {
                for (int idx = arrTouchDrawAxes.Count - 1; idx >= 0; idx--)
                {
                    // Axis draw items without a title are skipped.
                    if (arrTouchDrawAxes[idx].Title != null && HandleMouseDownAction(eventArguments, bIsOutsideGraphArea, arrTouchDrawAxes[idx].Title))
                    {
                        return true;
                    }
                }
            }

            // Axes are also tried from the last one back, after every title.
            int axesCount = m_listAxesPolar.Count;
            for (int idx = axesCount - 1; idx >= 0; idx--)
            {
                AxisPolarBase axis = m_listAxesPolar[idx];

                if (!axis.m_bVisible)
                {
                    continue;
                }

                // An axis that shows neither its amplitude line nor its angular circle has nothing
                // to hit, so it is skipped.
                if (!axis.m_bAmplitudeAxisLineVisible && !axis.m_bAngularAxisCircleVisible)
                {
                    continue;
                }

                if (HandleMouseDownAction(eventArguments, bIsOutsideGraphArea, axis))
                {
                    return true;
                }
            }
            //Polar markers
            int markerCount = m_listPolarAxesEventMarkers.Count;
            // Markers go before sectors and series, so a marker drawn over a series takes the
            // press.
            for (i = markerCount - 1; i >= 0; i--)
            {
                PolarEventMarker marker = m_listPolarAxesEventMarkers[i];
                if (HandleMouseDownAction(eventArguments, bIsOutsideGraphArea, marker))
                {
                    return true;
                }
            }

            //Sectors
            int sectorCount = m_listSectors.Count;
            for (i = sectorCount - 1; i >= 0; i--)
            {
                Sector sector = m_listSectors[i];
                // Sectors are split by m_bIsBehind. Front sectors are tried before the series, and
                // sectors behind only after every series has declined.
                if (!sector.m_bIsBehind)
                {
                    if (HandleMouseDownAction(eventArguments, bIsOutsideGraphArea, sector))
                    {
                        return true;
                    }
                }
            }

            //Series
            int countS = m_listPolarLineSeries.Count;
            // Line series are tried before area series, each list from its last entry.
            for (i = countS - 1; i >= 0; i--)
            {
                SeriesBasePolar series = m_listPolarLineSeries[i];
                if (HandleMouseDownAction(eventArguments, bIsOutsideGraphArea, series))
                {
                    return true;
                }
            }
            //Series
            countS = m_listAreaSeriesPolar.Count;
            for (i = countS - 1; i >= 0; i--)
            {
                SeriesBasePolar series = m_listAreaSeriesPolar[i];
                if (HandleMouseDownAction(eventArguments, bIsOutsideGraphArea, series))
                {
                    return true;
                }
            }
            //Sectors Is Behind
            for (i = sectorCount - 1; i >= 0; i--)
            {
                Sector sector = m_listSectors[i];
                if (sector.m_bIsBehind)
                {
                    if (HandleMouseDownAction(eventArguments, bIsOutsideGraphArea, sector))
                    {
                        return true;
                    }
                }
            }

            // Even when no item accepted this press, a non-null m_mouseDownItem reports it as
            // handled.
            if (m_mouseDownItem != null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Handler for the MouseUpMessage.
        /// </summary>
		protected override bool MouseUp(MouseEventArgs eventArguments, MouseEventType eventType,
			LightningChartUltimate chart)
		{
			// Unlike MouseDown, every item goes to HandleMouseUpAction without an early stop,
			// except for legend hits. The shared ref flags collect the outcome:
			// bMouseDownObjectFirst lets only the first hit axis reset to idle, and bEx becomes
			// the return value.
			if (owner == null)
			{
				return false;
			}

			base.MouseUp(eventArguments, eventType, chart);

			bool bIsOutsideGraphArea = !m_bMouseIsOverGraph;
			bool bMouseDownObjectFirst = true;
			bool bEx = false;

			if (owner.m_title.m_bVisible && owner.m_title.m_bMouseInteraction)
			{
				HandleMouseUpAction(eventArguments, eventType, bIsOutsideGraphArea, ref bMouseDownObjectFirst, ref bEx,
					owner.m_title);
			}

			// Scroll bars share the same ref flags, so a hit there also marks later items as not
			// first.
			HandleScrollBarsMouseUp(eventArguments, eventType, bIsOutsideGraphArea, ref bMouseDownObjectFirst, ref bEx);

			int mouseX = chart.m_iMouseHitAreaX;
			int mouseY = chart.m_iMouseHitAreaY;

			// Here the legend only has to be visible. Mouse interaction is not checked and there
			// is no rectangle test, so the per-item checks decide.
			if ((m_legendBox != null) && (m_legendBox.m_bVisible))
			{
				m_legendBox.Item1 = null;
				m_legendBox.Item2 = null;

				if (m_legendBox.m_bShowCheckboxes)
				{

					//series
					List<SeriesBasePolar> tempSeries = GetAllPolarSeries();
					foreach (SeriesBasePolar s in tempSeries)
					{
						LegendBoxMouseObject series = s as LegendBoxMouseObject;
						// Item1 is cleared above, so a non-null Item1 after the call means a
						// checkbox hit that flips visibility. The field and the dependency
						// property are updated together, and the series cache is flagged whether
						// or not visibility changed.
						if (series.LegendBoxCheckboxMouseUp(mouseX, mouseY, m_legendBox, this))
						{
							if (m_legendBox.Item1 != null)
							{
								s.m_bVisible = !s.m_bVisible;
								s.SetCurrentValue(SeriesBasePolar.VisibleProperty, s.m_bVisible);
							}
							s.FlagSeriesPolarCache();
							return true;
						}
					}
					//sectors
					foreach (Sector sec in m_listSectors)
					{
						LegendBoxMouseObject sector = sec as LegendBoxMouseObject;
						if (sector.LegendBoxCheckboxMouseUp(mouseX, mouseY, m_legendBox, this))
						{
							// Sectors follow the same toggle rule as series: flip the field,
							// mirror it into the property, flag the cache and end the release.
							if (m_legendBox.Item1 != null)
							{
								sec.m_bVisible = !sec.m_bVisible;
								sec.SetCurrentValue(Sector.VisibleProperty, sec.m_bVisible);
							}
							sec.FlagSeriesPolarCache();
							return true;
						}
					}
				}
				else if (!m_legendBox.m_bMoveFromSeriesTitle)
				{
					//MouseUp test for the objects on the legend box.
					List<SeriesBasePolar> tempSeries = GetAllPolarSeries();
					foreach (SeriesBasePolar s in tempSeries)
					{
						LegendBoxMouseObject series = s as LegendBoxMouseObject;
						if (series.LegendBoxItemMouseUp(mouseX, mouseY, m_legendBox, this))
						{
							return true;
						}
					}

					foreach (Sector sec in m_listSectors)
					{
						LegendBoxMouseObject sector = sec as LegendBoxMouseObject;
						if (sector.LegendBoxItemMouseUp(mouseX, mouseY, m_legendBox, this))
						{
							return true;
						}
					}
				}
				// The legend box itself gets the release after its entries decline.
				HandleMouseUpAction(eventArguments, eventType, bIsOutsideGraphArea,
					ref bMouseDownObjectFirst, ref bEx, m_legendBox);
		}

			//Send the mouse message to annotations.
			int annotationCount = m_listAnnotations.Count;
			// Every annotation gets the release, last first, and none can stop the loop.
			for (int idx = annotationCount - 1; idx >= 0; idx--)
			{
				MouseItemBase annotation = m_listAnnotations[idx];
				HandleMouseUpAction(eventArguments, eventType, bIsOutsideGraphArea,
					ref bMouseDownObjectFirst, ref bEx, annotation);
			}
			
			if (0 < arrTouchDrawTitles.Count)		//Handle the mouse messages for titles.
			{
				for (int idx = arrTouchDrawTitles.Count - 1; idx >= 0; idx--)
				{
					if (arrTouchDrawTitles[idx].Key is Titles.TitleBase)
					{
						Titles.TitleBase tData = arrTouchDrawTitles[idx].Key as Titles.TitleBase;
						HandleMouseUpAction(eventArguments, eventType, bIsOutsideGraphArea,
							ref bMouseDownObjectFirst, ref bEx, tData);
					}
				}
			}

			if (0 < arrTouchDrawAxes.Count)
			{
				for (int idx = arrTouchDrawAxes.Count - 1; idx >= 0; idx--)
				{
					if (arrTouchDrawAxes[idx].Title != null)
					{
						MouseItemBase item = arrTouchDrawAxes[idx].Title;
						HandleMouseUpAction(eventArguments, eventType, bIsOutsideGraphArea,
							ref bMouseDownObjectFirst, ref bEx, item);
					}
				}
			}

			//Handle the mouse message to each axis when mouse is over.
			int axesCount = m_listAxesPolar.Count;
			// The count guard only skips an empty list; the loop below would run no passes anyway.
			if (0 < axesCount)
			{
				for (int idx = axesCount - 1; idx >= 0; idx--)
				{
					AxisPolarBase axis = m_listAxesPolar[idx];

					// The axis center is recomputed from the current margins and client size
					// before each axis handles the release, so its hit test matches the latest
					// layout.
					axis.m_drawCenter = GetCenterPoint(this.GetAvailWidth(), this.GetAvailHeight());

					HandleMouseUpAction(eventArguments, eventType, bIsOutsideGraphArea,
						ref bMouseDownObjectFirst, ref bEx, axis);
				}
			}

			//Polar markers
			int markerCount = m_listPolarAxesEventMarkers.Count;
			if (0 < markerCount)
			{
				for (int idx = markerCount - 1; idx >= 0; idx--)
				{
					MouseItemBase marker = m_listPolarAxesEventMarkers[idx];
					HandleMouseUpAction(eventArguments, eventType, bIsOutsideGraphArea,
						ref bMouseDownObjectFirst, ref bEx, marker);
				}
			}

			//Sectors
			int sectorsCount = m_listSectors.Count;
			// Front sectors get the release before the series, and sectors behind get it after
			// them, in the same order as the press.
			if (0 < sectorsCount)
			{
				for (int idx = sectorsCount - 1; idx >= 0; idx--)
				{
					Sector sector = m_listSectors[idx];
					if (!sector.m_bIsBehind)
					{
						HandleMouseUpAction(eventArguments, eventType, bIsOutsideGraphArea,
							ref bMouseDownObjectFirst, ref bEx, sector);
					}
				}
			}

			int seriesCount = m_listPolarLineSeries.Count;
			if (0 < seriesCount)
			{
				for (int idx = seriesCount - 1; idx >= 0; idx--)
				{
					MouseItemBase series = m_listPolarLineSeries[idx];
					HandleMouseUpAction(eventArguments, eventType, bIsOutsideGraphArea,
						ref bMouseDownObjectFirst, ref bEx, series);
				}
			}

			seriesCount = m_listAreaSeriesPolar.Count;
			if (0 < seriesCount)
			{
				for (int idx = seriesCount - 1; idx >= 0; idx--)
				{
					MouseItemBase series = m_listAreaSeriesPolar[idx];
					HandleMouseUpAction(eventArguments, eventType, bIsOutsideGraphArea,
						ref bMouseDownObjectFirst, ref bEx, series);
				}
			}

            // Sectors drawn behind are the last items to get the release.
            if (0 < m_listSectors.Count)
            {
                for (int i = m_listSectors.Count - 1; i >= 0; i--)
                {
                    Sector sector = m_listSectors[i];
                    if (sector.m_bIsBehind)
                    {
                        HandleMouseUpAction(eventArguments, eventType, bIsOutsideGraphArea,
                            ref bMouseDownObjectFirst, ref bEx, sector);
                    }
                }
            }

			// True when any axis was hit or was the touched item, or when the base handling of
			// another item set the exit flag.
			return bEx;
		}


		/// <summary>
		/// Handles the mouse up message for a single item.
		/// </summary>
		protected override void HandleMouseUpAction(MouseEventArgs eventArguments, MouseEventType eventType,
		bool bIsOutsideGraphArea, ref bool bMousedObjectFirst, ref bool bExit, MouseItemBase item)
		{
			// Polar axes are handled here; every other item goes to the base implementation. The
			// axis runs HandleMouseMove with no axis area, and only a true result with a nonzero
			// m_mouseOverState counts as a hit.
			if (item is Axes.AxisPolarBase)
			{
				// bExit is also set when this axis is the item held as touched, even when the
				// pointer has left it.
				bExit = bExit || m_TouchObject.Item == item;
				Axes.AxisPolarBase aAxisPolar = item as Axes.AxisPolarBase;
				if (aAxisPolar.HandleMouseMove(eventArguments, eventType, AxisEventArea.NoArea,
					false, bIsOutsideGraphArea))
				{
					if (aAxisPolar.m_mouseOverState != 0)
					{
						// Only the first hit in a release resets its moused state to idle; later
						// hits only set the exit flag.
						if (bMousedObjectFirst)
						{
							SetMousedItemToIdle(aAxisPolar);
						}
						bMousedObjectFirst = false;
						bExit = true;
						// A touched item that is already set is kept, so the first hit of a
						// gesture stays held.
						if (m_TouchObject.Item == null)
						{
							m_TouchObject.Item = item;
						}
					}
				}
			}
			else
			{
				base.HandleMouseUpAction(eventArguments, eventType, bIsOutsideGraphArea, ref bMousedObjectFirst, ref bExit, item);
			}
		}

		#region --- MouseClick ---
		/// <summary>
		/// Handler for the MouseClickMessage.
		/// </summary>
		protected override bool MouseClicked(MouseEventArgs eventArguments, MouseEventType eventType, LightningChartUltimate chart)
        {
            // Each candidate runs HandleMouseMove, and the first one whose m_objectMouseState is
            // not NoMouseOver becomes m_TouchObject.Item. The order matches MouseDown.
            if (owner == null)
            {
                return false;
            }

            base.MouseClicked(eventArguments, eventType, chart);

            bool bIsOutsideGraphArea = !m_bMouseIsOverGraph;

            int px = chart.m_iMouseHitAreaX;
            int py = chart.m_iMouseHitAreaY;

            //title.
            if (owner.m_title != null && owner.m_title.m_bVisible && owner.m_title.m_bMouseInteraction)
            {
                // The title call passes true as the fourth argument, where every other item in
                // this method passes false.
                owner.m_title.HandleMouseMove(eventArguments, eventType, AxisEventArea.NoArea,
                    true, bIsOutsideGraphArea);
                if (owner.m_title.m_objectMouseState != MouseItemBase.ObjectMouseState.NoMouseOver)
                {
                    m_TouchObject.Item = owner.m_title;
                    return true;
                }
            }

            if ((HandleScrollBarsClicked(eventArguments, eventType, bIsOutsideGraphArea)) == true)
            {
                return true;
            }


            //Send the mouse message to legend box.
            if ((m_legendBox != null) && m_legendBox.m_bVisible && m_legendBox.m_bMouseInteraction)
            {
                #region --- Series ---
                // Same inclusive rectangle test as MouseDown, using the hit-area coordinates read
                // above.
                if ((px >= m_legendBox.m_borderRect.X) &&
                    (px <= m_legendBox.m_borderRect.Right) &&
                    (py >= m_legendBox.m_borderRect.Y) &&
                    (py <= m_legendBox.m_borderRect.Bottom))
                {
                    //MouseClick test for the objects on the legend box.
                    List<SeriesBasePolar> tempSeries = GetAllPolarSeries();

                    m_legendBox.Item1 = null;
                    m_legendBox.Item2 = null;

                    if (m_legendBox.m_bShowCheckboxes)
                    {

                        foreach (SeriesBasePolar s in tempSeries)
                        {
                            LegendBoxMouseObject series = s as LegendBoxMouseObject;
                            // The click path reuses the mouse-down legend tests; this method has
                            // no separate click test for legend entries.
                            if (series.LegendBoxCheckboxMouseDown(px, py, m_legendBox, this))
                            {
                                return true;
                            }
                        }

                        foreach (Sector sec in m_listSectors)
                        {
                            LegendBoxMouseObject sector = sec as LegendBoxMouseObject;
                            if (sector.LegendBoxCheckboxMouseDown(px, py, m_legendBox, this))
                            {
                                return true;
                            }
                        }
                    }
                    else if (!m_legendBox.m_bMoveFromSeriesTitle)
                    {
                        foreach (SeriesBasePolar s in tempSeries)
                        {
                            LegendBoxMouseObject series = s as LegendBoxMouseObject;
                            if (series.LegendBoxItemMouseDown(px, py, m_legendBox, this))
                            {
                                return true;
                            }
                        }

                        foreach (Sector sec in m_listSectors)
                        {
                            LegendBoxMouseObject sector = sec as LegendBoxMouseObject;
                            if (sector.LegendBoxItemMouseDown(px, py, m_legendBox, this))
                            {
                                return true;
                            }
                        }
                    }
                }
                #endregion
                // The outside-graph flag is computed again inline here and holds the same value as
                // bIsOutsideGraphArea.
                m_legendBox.HandleMouseMove(eventArguments, eventType, AxisEventArea.NoArea, false,
                    !m_bMouseIsOverGraph);
                if (m_legendBox.m_objectMouseState != MouseItemBase.ObjectMouseState.NoMouseOver)
                {
                    m_TouchObject.Item = m_legendBox;
                    return true;
                }
            }

            //Send the mouse message to annotations.
            int annotationCount = m_listAnnotations.Count;
            for (int idx = annotationCount - 1; idx >= 0; idx--)
            {
                AnnotationPolar annotation = m_listAnnotations[idx];
                annotation.HandleMouseMove(eventArguments, eventType, AxisEventArea.NoArea, false,
                    bIsOutsideGraphArea);
                if (annotation.m_objectMouseState != MouseItemBase.ObjectMouseState.NoMouseOver)
                {
                    m_TouchObject.Item = annotation;

                    // Clicking an annotation marked for user edit clears the flag on every other
                    // annotation, so at most one stays editable after the click.
                    if (annotation.m_bAnnotationForUserEdit)
                    {
                        //Let only this annotation to be privilegeged for user edit.
                        bool foundSomePrivileged = false;
                        foreach (AnnotationPolar a in m_listAnnotations)
                        {
                            if (a != annotation && a.m_bAnnotationForUserEdit)
                            {
                                a.m_bAnnotationForUserEdit = false;
                                a.FlagSeriesPolarCache();
                                foundSomePrivileged = true;
                            }
                        }
                        if (foundSomePrivileged)
                        {
                            // Runs only when another annotation lost the flag. With flags 0 and
                            // this view as relayer, ChildPropertyChanged skips its cache branches,
                            // runs the count check and passes the notice to the base.
                            ChildPropertyChanged(this, this, 0, "");
                        }
                    }

                    return true;
                }
            }

            // Titles go before axis titles, each list from its last entry.
            int tCount = arrTouchDrawTitles.Count;
            if (0 < tCount)
            {
                for (int idx = tCount - 1; idx >= 0; idx--)
                {
                    if (arrTouchDrawTitles[idx].Key is Titles.TitleBase)
                    {
                        Titles.TitleBase tData = arrTouchDrawTitles[idx].Key as Titles.TitleBase;
                        tData.HandleMouseMove(eventArguments, eventType, AxisEventArea.NoArea,
                            false,
                            bIsOutsideGraphArea);
                        if (tData.m_objectMouseState != MouseItemBase.ObjectMouseState.NoMouseOver)
                        {
                            m_TouchObject.Item = tData;
                            return true;
                        }
                    }
                }
            }

            tCount = arrTouchDrawAxes.Count;
            if (0 < tCount)
            {
                for (int idx = tCount - 1; idx >= 0; idx--)
                {
                    if (arrTouchDrawAxes[idx].Title != null)
                    {
                        Titles.TitleBase item = arrTouchDrawAxes[idx].Title;
                        item.HandleMouseMove(eventArguments, eventType, AxisEventArea.NoArea,
                            false, bIsOutsideGraphArea);
                        if (item.m_objectMouseState != MouseItemBase.ObjectMouseState.NoMouseOver)
                        {
                            m_TouchObject.Item = item;
                            return true;
                        }
                    }
                }
            }

            //Handle the mouse message to each axis when mouse is over.
            int axesCount = m_listAxesPolar.Count;
            // Axes come after titles, as in MouseDown.
            if (0 < axesCount)
            {
                for (int idx = axesCount - 1; idx >= 0; idx--)
                {
                    AxisPolar axis = m_listAxesPolar[idx];

                    // The center is refreshed before the hit test, as in MouseUp.
                    axis.m_drawCenter = GetCenterPoint(this.GetAvailWidth(), this.GetAvailHeight());

                    axis.HandleMouseMove(eventArguments, eventType, AxisEventArea.NoArea, false,
                        bIsOutsideGraphArea);
                    // An axis needs both a mouse state other than NoMouseOver and a nonzero
                    // m_mouseOverState to take the click.
                    if (axis.m_objectMouseState != MouseItemBase.ObjectMouseState.NoMouseOver && axis.m_mouseOverState != 0)
                    {
                        m_TouchObject.Item = axis;

                        return true;
                    }
                }
            }
            //Polar markers
            int markerCount = m_listPolarAxesEventMarkers.Count;
            // Markers, then front sectors, line series, area series and sectors behind follow,
            // matching the press order.
            if (0 < markerCount)
            {
                for (int idx = markerCount - 1; idx >= 0; idx--)
                {
                    PolarEventMarker marker = m_listPolarAxesEventMarkers[idx];
                    marker.HandleMouseMove(eventArguments, eventType, AxisEventArea.NoArea, false,
                        bIsOutsideGraphArea);
                    if (marker.m_objectMouseState != MouseItemBase.ObjectMouseState.NoMouseOver)
                    {
                        m_TouchObject.Item = marker;
                        return true;
                    }
                }
            }

            //Sectors
            int sectorCount = m_listSectors.Count;
            if (0 < sectorCount)
            {
                for (int idx = sectorCount - 1; idx >= 0; idx--)
                {
                    Sector sector = m_listSectors[idx];
                    if (!sector.m_bIsBehind)
                    {
                        sector.HandleMouseMove(eventArguments, eventType, AxisEventArea.NoArea,
                            false,
                            bIsOutsideGraphArea);
                        if (sector.m_objectMouseState != MouseItemBase.ObjectMouseState.NoMouseOver)
                        {
                            m_TouchObject.Item = sector;

                            return true;
                        }
                    }
                }
            }

            //Series
            int countS = m_listPolarLineSeries.Count;
            // The first series reporting any mouse-over state becomes the touched item.
            if (0 < countS)
            {
                for (int idx = countS - 1; idx >= 0; idx--)
                {
                    SeriesBasePolar series = m_listPolarLineSeries[idx];
                    series.HandleMouseMove(eventArguments, eventType, AxisEventArea.NoArea, false,
                        bIsOutsideGraphArea);
                    if (series.m_objectMouseState != MouseItemBase.ObjectMouseState.NoMouseOver)
                    {
                        m_TouchObject.Item = series;

                        return true;
                    }
                }
            }

            //Series
            countS = m_listAreaSeriesPolar.Count;
            if (0 < countS)
            {
                for (int idx = countS - 1; idx >= 0; idx--)
                {
                    SeriesBasePolar series = m_listAreaSeriesPolar[idx];
                    series.HandleMouseMove(eventArguments, eventType, AxisEventArea.NoArea, false,
                        bIsOutsideGraphArea);
                    if (series.m_objectMouseState != MouseItemBase.ObjectMouseState.NoMouseOver)
                    {
                        m_TouchObject.Item = series;

                        return true;
                    }
                }
            }

            if (0 < sectorCount)
            {
                for (int idx = sectorCount - 1; idx >= 0; idx--)
                {
                    Sector sector = m_listSectors[idx];
                    if (sector.m_bIsBehind)
                    {
                        sector.HandleMouseMove(eventArguments, eventType, AxisEventArea.NoArea,
                            false,
                            bIsOutsideGraphArea);
                        if (sector.m_objectMouseState != MouseItemBase.ObjectMouseState.NoMouseOver)
                        {
                            m_TouchObject.Item = sector;

                            return true;
                        }
                    }
                }
            }

            // No item reported a mouse-over state, so the touched item keeps whatever the title,
            // legend or earlier checks left in it.
            return false;
        }
        #endregion

        #region --- MouseMove ---

        /// <summary>
        /// Handler for the MouseMoveMessage.
        /// </summary>
        protected override bool MouseMoved(MouseEventArgs eventArguments, MouseEventType eventType, LightningChartUltimate chart)
        {
            // A view without an owner ignores moves.
            if (owner == null)
            {
                return false;
            }

            #region --- InitialMouseChecking ---
            base.MouseMoved(eventArguments, eventType, chart);
            bool bIsOutsideGraphArea = !m_bMouseIsOverGraph;

            int px = chart.m_iMouseHitAreaX;
            int py = chart.m_iMouseHitAreaY;

            // Check if the mouse is still on the same coordinates
            if (MoveOnSameCoordinate(px, py))
            {
                // A move that reports the same hit-area position as the last one is ignored.
                return false;
            }
            #endregion

            #region --- TouchedItemCheck ---
            MouseItemBase ObjectHandled = null;
            // The touched item from an earlier event gets the first chance while it is in an
            // active state, meaning not idle, not none and not released. If it declines it is
            // dropped, and an item that lost the pointer entirely is dropped too.
            if (m_TouchObject.Item is MouseItemBase)
            {
                MouseItemBase item = m_TouchObject.Item as MouseItemBase;
                if (item.m_objectMouseState != MouseItemBase.ObjectMouseState.IdleMouseOver &&
                    item.m_objectMouseState != MouseItemBase.ObjectMouseState.NoMouseOver
                    && item.m_objectMouseState != MouseItemBase.ObjectMouseState.Release)
                {
                    // ObjectHandled is skipped in every later test, so the same item is not
                    // handled twice in one move.
                    ObjectHandled = item;
                    if (HandleMouseMoveAction(eventArguments, bIsOutsideGraphArea, item))
                    {
                        return true;
                    }
                    else
                    {
                        m_TouchObject.Item = null;
                    }
                }
                else if (item.m_objectMouseState == MouseItemBase.ObjectMouseState.NoMouseOver)
                {
                    m_TouchObject.Item = null;
                }
            }
            #endregion

            #region --- AxisModuleChecking ---
            //Titles.
            if (owner.m_title.m_bVisible && owner.m_title.m_bMouseInteraction && owner.m_title != ObjectHandled)
            {
                // The chart title is tried before scroll bars, the legend and the chart content.
                if (HandleMouseMoveAction(eventArguments, bIsOutsideGraphArea, owner.m_title))
                {
                    return true;
                }
            }

            // Scroll bars receive ObjectHandled so they can skip an item already handled above.
            if (HandleScrollBarsMouseMove(eventArguments, bIsOutsideGraphArea, ObjectHandled))
            {
                return true;
            }
            #endregion

            #region --- LegendBoxChecking ---
            if ((m_legendBox != null))
            {
                // The legend's item references are cleared on every move, even when the box is
                // hidden.
                m_legendBox.Item1 = null;
                m_legendBox.Item2 = null;

                if (m_legendBox.m_bVisible && m_legendBox.m_bMouseInteraction && m_legendBox != ObjectHandled)
                {
                    bool bCursorIndicationsUpdated = false;
                    #region --- VisibilityCheckboxChecking ---
                    // Highlighting runs only when the legend highlights series on title hover and
                    // the box is in its idle mouse-over state.
                    if (m_legendBox.m_bHighlightSeriesWhenMouseOverTitle && m_legendBox.m_objectMouseState == MouseItemBase.ObjectMouseState.IdleMouseOver)
                    {
                        bool bInTheLegend = false;
                        //MouseMove test for the objects on the legend box.
                        int temp = owner.m_iSuspendZoomFactorCalculations;
                        // The owner's zoom-factor suspend counter is set to -1 while highlights
                        // change, and the saved value is restored after the series loop.
                        owner.m_iSuspendZoomFactorCalculations = -1;
                        List<SeriesBasePolar> series = GetAllPolarSeries();
                        foreach (SeriesBasePolar s in series)
                        {
                            LegendBoxMouseObject tempSeries = s as LegendBoxMouseObject;
                            bool bBeforeSel = false;
                            bool bAfterSel = false;
                            // m_mouseObjectOwner is cast back to a series. Entries whose owner is
                            // not a series keep both states false and are skipped.
                            SeriesBasePolar asSeries = tempSeries.m_mouseObjectOwner as SeriesBasePolar;
                            if (asSeries != null)
                            {
                                bBeforeSel = asSeries.m_bRenderingHighlight;
                                if (tempSeries.CheckIfMouseIsOverLegendBoxItem(px, py, m_legendBox, this))
                                {
                                    asSeries.SetHighlight();
                                    bCursorIndicationsUpdated = true;
                                    bInTheLegend = true;
                                }
                                else
                                {
                                    asSeries.RemoveHighlight();

                                    // Removing a highlight counts as a visual update only when one
                                    // was actually showing.
                                    if (bBeforeSel != asSeries.m_bRenderingHighlight)
                                    {
                                        bCursorIndicationsUpdated = true;
                                    }
                                }
                                bAfterSel = asSeries.m_bRenderingHighlight;
                            }
                            // A highlight change in either direction is passed to the legend box
                            // through MyBeginInvoke.
                            if (bBeforeSel != bAfterSel)
                            {
                                MyBeginInvoke(bAfterSel, asSeries);
                            }
                        }
                        owner.m_iSuspendZoomFactorCalculations = temp;


                        // Sectors are checked only when no series entry is under the pointer.
                        if (!bInTheLegend)
                        {
                            //Sectors
                            foreach (Sector sec in m_listSectors)
                            {
                                LegendBoxMouseObject tempSeries = sec as LegendBoxMouseObject;


                                bool bBeforeSel = false;
                                bool bAfterSel = false;
                                Sector asSec = tempSeries.m_mouseObjectOwner as Sector;
                                if (asSec != null)
                                {
                                    bBeforeSel = asSec.m_bRenderingHighlight;
                                    if (tempSeries.CheckIfMouseIsOverLegendBoxItem(px, py, m_legendBox, this))
                                    {
                                        asSec.SetHighlight();
                                        bCursorIndicationsUpdated = true;
                                        bInTheLegend = true;
                                    }
                                    else
                                    {
                                        asSec.RemoveHighlight();

                                        if (bBeforeSel != asSec.m_bRenderingHighlight)
                                        {
                                            bCursorIndicationsUpdated = true;
                                        }
                                    }
                                    bAfterSel = asSec.m_bRenderingHighlight;
                                }
                                if (bBeforeSel != bAfterSel)
                                {
                                    MyBeginInvoke(bAfterSel, asSec);
                                }
                            }
                        }

                        // A hit inside the legend stores the current mouse state as the previous
                        // one, claims the touched item if none is held, and ends the move.
                        if (bInTheLegend)
                        {
                            m_legendBox.m_previousMouseOverState = m_legendBox.m_objectMouseState;

                            if (m_TouchObject.Item == null)
                            {
                                m_TouchObject.Item = m_legendBox;
                            }
                            return true;
                        }
                    }
                    #endregion

                    // bCursorIndicationsUpdated makes the move count as handled even when the
                    // legend box declines, so a highlight that was just removed still ends the
                    // search.
                    if (HandleMouseMoveAction(eventArguments, bIsOutsideGraphArea, m_legendBox))
                    {
                        if (bCursorIndicationsUpdated)
                        {
                            m_legendBox.m_bNeedsToBeUpdated = true;
                        }

                        return true;
                    }
                    else if (bCursorIndicationsUpdated)
                    {
                        return true;
                    }
                }
            }
            #endregion

            #region --- AnnotationChecking ---
            // Only visible annotations are tested, last first.
            int annotationCount = m_listAnnotations.Count;
            for (int idx = annotationCount - 1; idx >= 0; idx--)
            {
                AnnotationPolar annotation = m_listAnnotations[idx];
                if (annotation.m_bVisible && annotation != ObjectHandled)
                {
                    if (HandleMouseMoveAction(eventArguments, bIsOutsideGraphArea, annotation))
                    {
                        return true;
                    }
                }
            }

            if (0 < arrTouchDrawTitles.Count)
            {
                for (int idx = arrTouchDrawTitles.Count - 1; idx >= 0; idx--)
                {
                    if (arrTouchDrawTitles[idx].Key is Titles.TitleBase)
                    {
                        Titles.TitleBase tData = arrTouchDrawTitles[idx].Key as Titles.TitleBase;
                        // Hidden titles and the item already handled above are skipped.
                        if (tData.m_bVisible && tData != ObjectHandled)
                        {
                            if (HandleMouseMoveAction(eventArguments, bIsOutsideGraphArea, tData))
                            {
                                return true;
                            }
                        }
                    }
                }
            }

            int tCount2 = arrTouchDrawAxes.Count;
            if (0 < tCount2)
            {
                for (int idx = tCount2 - 1; idx >= 0; idx--)
                {
                    if (arrTouchDrawAxes[idx].Title != null)
                    {
                        Titles.TitleBase item = arrTouchDrawAxes[idx].Title;
                        if (item.m_bVisible && item != ObjectHandled)
                        {
                            if (HandleMouseMoveAction(eventArguments, bIsOutsideGraphArea, item))
                            {
                                return true;
                            }
                        }
                    }
                }
            }

            //Axes
            int axesCount = m_listAxesPolar.Count;
            // Every axis gets its center refreshed, including the one skipped as ObjectHandled.
            for (int idx = axesCount - 1; idx >= 0; idx--)
            {
                AxisPolar axis = m_listAxesPolar[idx];
                axis.m_drawCenter = GetCenterPoint(this.GetAvailWidth(), this.GetAvailHeight());
                if (axis != ObjectHandled)
                {
                    if (HandleMouseMoveAction(eventArguments, bIsOutsideGraphArea, axis))
                    {
                        return true;
                    }
                }
            }

            //Polar markers
            int markerCount = m_listPolarAxesEventMarkers.Count;
            for (int idx = markerCount - 1; idx >= 0; idx--)
            {
                PolarEventMarker marker = m_listPolarAxesEventMarkers[idx];
                if (marker != ObjectHandled)
                {
                    if (HandleMouseMoveAction(eventArguments, bIsOutsideGraphArea, marker))
                    {
                        return true;
                    }
                }
            }

            //Sectors Regular
            int sectorsCount = m_listSectors.Count;
            for (int idx = sectorsCount - 1; idx >= 0; idx--)
            {
                Sector sector = m_listSectors[idx];
                // Front sectors go before the series, and sectors behind go after them below.
                if (!sector.m_bIsBehind && sector != ObjectHandled)
                {
                    if (HandleMouseMoveAction(eventArguments, bIsOutsideGraphArea, sector))
                    {
                        return true;
                    }
                }
            }

            //Series
            int seriesCount = m_listPolarLineSeries.Count;
            for (int idx = seriesCount - 1; idx >= 0; idx--)
            {
                SeriesBasePolar series = m_listPolarLineSeries[idx];
                if (series != ObjectHandled)
                {
                    if (HandleMouseMoveAction(eventArguments, bIsOutsideGraphArea, series))
                    {
                        return true;
                    }
                }
            }
            //Series
            int seriesCount2 = m_listAreaSeriesPolar.Count;
            for (int idx = seriesCount2 - 1; idx >= 0; idx--)
            {
                SeriesBasePolar series = m_listAreaSeriesPolar[idx];
                if (series != ObjectHandled)
                {
                    if (HandleMouseMoveAction(eventArguments, bIsOutsideGraphArea, series))
                    {
                        return true;
                    }
                }
            }

            //Sectors Is Behind
            sectorsCount = m_listSectors.Count;
            // The count is read again, but the loop covers the same sector list as the front pass.
            for (int idx = sectorsCount - 1; idx >= 0; idx--)
            {
                Sector sector = m_listSectors[idx];
                if (sector.m_bIsBehind && sector != ObjectHandled)
                {
                    if (HandleMouseMoveAction(eventArguments, bIsOutsideGraphArea, sector))
                    {
                        return true;
                    }
                }
            }
            #endregion

            return false;


        }

        private void MyBeginInvoke(bool aValue, MouseMoveItem aSeries)
        {
            // Null items, such as those from a failed cast, are skipped.
            if (aSeries != null)
            {
                m_legendBox.RemoveMouseOverStateFromItem(aValue, aSeries);
            }
        }
        #endregion
        #endregion

        #region --- Timer events ---
        /// <summary>
        /// Handles the mouse wheel: rotates, pans or zooms the polar axes.
        /// </summary>
        public override bool MouseWheelScrolled(MouseWheelEventArgs eventArguments, LightningChartUltimate chart)
        {
            // A view without an owner ignores the wheel.
            if (owner == null)
            {
                return false;
            }

            // With NoMouseAction the wheel does nothing at all, rotation included.
            if (m_axisMouseWheelAction != AxisMouseWheelAction.NoMouseAction)
            {
                bool bPreState = false;   //Pan and zoom.
                bool bAxisStateRotation = false;    //Rotation.

                bool bRotate = (m_axisRotateAction == PolarAxisRotateAction.Rotate);
                bool bPan = (m_axisMouseWheelAction == AxisMouseWheelAction.Pan);
                bool bZoom = (m_axisMouseWheelAction == AxisMouseWheelAction.Zoom);

                PointInt mouseCoordinates = owner.GetWantedMouseCoordinates(eventArguments);

                int mouseX = mouseCoordinates.X;
                int mouseY = mouseCoordinates.Y;

                // A positive delta counts as an increment for rotation, pan and zoom alike.
                bool bIncrement = (eventArguments.Delta > 0);

                int availHeight = GetAvailHeight();

                //Perform pan operations and rotation operations.
                foreach (AxisPolar axis in m_listAxesPolar)
                {
                    // The rotation hit test comes first and is skipped for NoRotate. Once an axis
                    // takes the rotation, bAxisStateRotation stays true, so pan and zoom are
                    // skipped for every later axis in the loop.
                    if ((m_axisRotateAction != PolarAxisRotateAction.NoRotate) && axis.HitTest(mouseX, mouseY))
                    {


                        // Only Rotate changes the hit axis here. With RotateAll this branch leaves
                        // the axis alone, and every axis is turned after the loop.
                        if (bRotate)
                        {
                            // The XOR flips the step for reversed axes: an increment adds 1 degree
                            // on a normal axis and subtracts 1 on a reversed one. The radian copy
                            // and the property are kept in step with the degree value.
                            axis.m_dAngleOriginUI += (bIncrement ^ axis.m_bReversed ? 1 : -1); //Increment in degree unit on UI.

                            axis.m_dAngleOriginRadians = MathRoutines.DegreesAsRadians(axis.m_dAngleOriginUI);

                            axis.SetCurrentValue(AxisPolarBase.AngleOriginProperty, axis.m_dAngleOriginUI);

                            axis.m_bNeedsToBeUpdated = true;
                            // Only annotations, series and sectors bound to this axis are flagged.
                            FlagSeriesPolarCache(axis);
                        }

                        bAxisStateRotation = true;
                    }

                    //Rotation is not possible within the graph or done. Check if the mouse wheel action should be on the axis-line.
                    if (!bAxisStateRotation
                        && axis.HitTest2(mouseX, mouseY))
                    {
                        // Pan and Zoom act on the hit axis only. PanAll and ZoomAll only set
                        // bPreState here and are applied to every axis after the loop.
                        if (bPan)
                        {
                            AxisMouseWheel_Pan(bIncrement, axis);
                        }
                        else if (bZoom)
                        {
                            AxisMouseWheel_Zoom(bIncrement, axis, mouseX, mouseY);
                        }

                        bPreState = true;
                    }
                }

                if (bAxisStateRotation)
                {
                    // With RotateAll every axis turns by 1 degree in its own direction, and the
                    // full axis and series caches are flagged.
                    if (m_axisRotateAction == PolarAxisRotateAction.RotateAll)
                    {
                        foreach (AxisPolar axis in m_listAxesPolar)
                        {
                            axis.m_dAngleOriginUI += (bIncrement ^ axis.m_bReversed ? 1 : -1); //Increment in degree unit on UI.
                            axis.m_dAngleOriginRadians = MathRoutines.DegreesAsRadians(axis.m_dAngleOriginUI);
                            axis.SetCurrentValue(AxisPolarBase.AngleOriginProperty, axis.m_dAngleOriginUI);
                            axis.m_bNeedsToBeUpdated = true;
                        }

                        SetAxesLayoutForced();

                        FlagSeriesPolarCache();
                        return true;
                    }
                }
                else
                {
                    if (bPreState)
                    {
                        // PanAll and ZoomAll run only when some axis line was hit, and then they
                        // change every axis with the same wheel step.
                        if (m_axisMouseWheelAction == AxisMouseWheelAction.PanAll)
                        {
                            foreach (AxisPolar axis in m_listAxesPolar)
                            {
                                AxisMouseWheel_Pan(bIncrement, axis);

                            }
                            SetAxesLayoutForced();
                            FlagSeriesPolarCache();
                            return true;
                        }
                        else if (m_axisMouseWheelAction == AxisMouseWheelAction.ZoomAll)
                        {
                            foreach (AxisPolar axis in m_listAxesPolar)
                            {
                                AxisMouseWheel_Zoom(bIncrement, axis, mouseX, mouseY);
                            }
                            SetAxesLayoutForced();
                            FlagSeriesPolarCache();
                            return true;
                        }
                    }
                }

                // Update
                if (bPreState || bAxisStateRotation)
                {
                    // Single-axis changes end here with a refresh of all axis, sector and series
                    // caches.
                    SetAxesLayoutForced();
                    FlagSeriesPolarCache();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// MouseWheel pan on axis scale-range.
        /// </summary>
        /// <param name="increment"></param>
        /// <param name="axis"></param>
        private void AxisMouseWheel_Pan(bool increment, AxisPolar axis)
        {
            // Shifts the range by one percent of its width and keeps the width. Min 0 and max 100
            // give 1 to 101 for an increment and -1 to 99 for a decrement.
            int dir = (increment ? 1 : -1);
            double rangeWidth = axis.m_dMaxAmplitude - axis.m_dMinAmplitude;
            double newMin = axis.m_dMinAmplitude + dir * (rangeWidth) / 100.0;
            axis.SetRange(newMin, newMin + rangeWidth);
        }

        /// <summary>
        /// MouseWheel zoom on axis scale-range.
        /// </summary>
        /// <param name="increment"></param>
        /// <param name="axis"></param>
        /// <param name="mouseX"></param>
        /// <param name="mouseY"></param>
        private void AxisMouseWheel_Zoom(bool increment, AxisPolar axis, int mouseX, int mouseY)
        {
            // diameter and center hold the X and Y of the axis draw center, and dist below is the
            // pointer's distance from that point.
            double diameter = axis.m_drawCenter.X;
            double center = axis.m_drawCenter.Y;
            // radius is half of m_drawRadius, and the inner circle radius is the given percentage
            // of it; 40 percent of 200 gives 80.
            double radius = axis.m_drawRadius / 2;

            double innerCircleRadius = axis.m_innerCircleRadiusPercentage * radius / 100.0;

            double dist = Math.Sqrt(Math.Pow(diameter - mouseX, 2) + Math.Pow(center - mouseY, 2));
            // This is the float literal for 1.1 widened to double. An increment divides the span
            // by it, zooming in, and a decrement multiplies it, zooming out: a span of 100 becomes
            // about 90.91 or 110.
            double zoom = 1.100000023841858f;

            double amplitudeSpan = axis.m_dMaxAmplitude - axis.m_dMinAmplitude;
            double incrementZoomValue = increment ? (amplitudeSpan / zoom) : (amplitudeSpan * zoom);

            //CURRENT AMPLITUDE VALUE
            double amplitudeValue, angle;
            // Reads the amplitude under the pointer; the new range is anchored on it.
            axis.GetAmplitudeValueFromCoordinates(mouseX, mouseY, radius, out angle, out amplitudeValue);

            //ZOOM_FACTOR
            lock (owner.m_dataManipulationMutex)
            {
                // The suspend counter is raised under the owner's data mutex for the SetRange call
                // and lowered afterward under the same lock.
                owner.m_iSuspendZoomFactorCalculations++;  //Prevent zoom calculation updates.
            }
            // zoomFactor is 0 at the outer radius and 1 at the inner circle. The new range puts
            // amplitudeValue at fraction (1 - zoomFactor) from its minimum; value 50, new span
            // 90.91 and zoomFactor 0.5 give 4.55 to 95.45. Because (dist - inner) / (radius -
            // inner) equals 1 - zoomFactor, the value keeps its place between the inner and outer
            // radius.
            double zoomFactor = (radius - dist) / (radius - innerCircleRadius);
            axis.SetRange(amplitudeValue - incrementZoomValue * (1 - zoomFactor), amplitudeValue + incrementZoomValue * zoomFactor);

            lock (owner.m_dataManipulationMutex)
            {
                owner.m_iSuspendZoomFactorCalculations--;
            }


        }

        /// <summary>
        /// Compares the distance of the given point from the chart center with the available radius.
        /// </summary>
        protected override bool MouseOverGraph(int x, int y)
        {
            // Without an owner every point is reported as over the graph.
            if (owner == null)
            {
                return true;
            }

            PointFloat center = GetCenterPoint(this.GetAvailWidth(), this.GetAvailHeight());
            // Half the smaller available side is the radius compared below; 760 by 560 gives 280,
            // which is compared with the point's distance from the center.
            int minimumAvailableSize = GetAvailHeight() < GetAvailWidth()
                                           ? (GetAvailHeight()) / 2
                                           : (GetAvailWidth()) / 2;
            return minimumAvailableSize < AxisPolar.GetDistFromCenter(center, new PointFloat(x, y));
        }
        #endregion

        #region --- GetMarginRect ---

        /// <summary>
        /// Computes and returns a rectangle defined by the control's rectangle and margins.
        /// This rectangle represents the area which is drawable.
        /// </summary>
        public System.Drawing.Rectangle GetMarginsRect()
        {
            System.Drawing.Rectangle rect = new System.Drawing.Rectangle();
            rect.X = m_iMarginLeft;
            rect.Y = m_iMarginTop;
            // Reads the owner's client size, so it needs an attached owner. With 800 by 600 and
            // the default margins the result is X 20, Y 30, width 760 and height 560.
            rect.Height = owner.m_iClientAreaHeight - m_iMarginTop - m_iMarginBottom;
            rect.Width = owner.m_iClientAreaWidth - m_iMarginLeft - m_iMarginRight;

            return rect;
        }
        #endregion

        #region --- Cache functions ---

        /// <summary>
        /// Gets the series that are assigned to the given axis.
        /// </summary>
        internal List<SeriesBasePolar> GetSeriesForAxis(AxisPolar axis)
        {
            // Matches by reference on m_yAxisPolar; line series come before area series in the
            // result.
            List<SeriesBasePolar> ls = new List<SeriesBasePolar>();
            foreach (SeriesBasePolar s in m_listPolarLineSeries)
            {
                if (s.m_yAxisPolar == axis)
                {
                    ls.Add(s);
                }
            }
            foreach (SeriesBasePolar s in m_listAreaSeriesPolar)
            {
                if (s.m_yAxisPolar == axis)
                {
                    ls.Add(s);
                }
            }
            return ls;
        }

        internal void SetAxesLayoutForced()
        {
            // Flags every axis and sector cache and leaves series untouched; each list is checked
            // for null first.
            if (m_listAxesPolar != null)
            {
                foreach (AxisPolar a in m_listAxesPolar)
                {
                    a.FlagSeriesPolarCache();
                }
            }
            if (m_listSectors != null)
            {
                foreach (Sector sec in m_listSectors)
                {
                    sec.FlagSeriesPolarCache();
                }
            }
        }

        internal void FlagSeriesPolarCache()
        {
            // Uses GetAllPolarSeries, so line series are flagged before area series.
            List<SeriesBasePolar> series = GetAllPolarSeries();
            foreach (SeriesBasePolar s in series)
            {
                s.FlagSeriesPolarCache();
            }
        }
        internal void FlagAnnotationPolarCache()
        {
            // Every annotation gets its cache flagged, whatever its axis.
            foreach (AnnotationPolar s in m_listAnnotations)
            {
                s.FlagSeriesPolarCache();
            }
        }
        private void FlagSeriesPolarCache(AxisPolar aAxisPolar)
        {
            // Only items whose axis reference is the given axis are flagged. The axis itself is
            // not flagged here; the wheel handler marks it through m_bNeedsToBeUpdated.
            foreach (AnnotationPolar s in this.m_listAnnotations)
            {
                if (s.m_axisPolarOwner == aAxisPolar)
                {
                    s.FlagSeriesPolarCache();
                }
            }

            List<SeriesBasePolar> series = GetAllPolarSeries();
            foreach (SeriesBasePolar s in series)
            {
                if (s.m_yAxisPolar == aAxisPolar)
                {
                    s.FlagSeriesPolarCache();
                }
            }
            foreach (Sector s in m_listSectors)
            {
                if (s.m_axisPolarOwner == aAxisPolar)
                {
                    s.FlagSeriesPolarCache();
                }
            }
        }

        #endregion

        /// <summary>
        /// Disposes the view and its child objects.
        /// </summary>
        public override void Dispose()
        {
            // Base disposal runs first, then the children list by list. The fill field is cleared,
            // while the collection fields keep their items.
            base.Dispose();
            if (m_fillGraph != null)
            {
                m_fillGraph.Dispose();
                m_fillGraph = null;
            }

            if (m_listAnnotations != null)
            {
                foreach (AnnotationPolar a in m_listAnnotations)
                {
                    a.Dispose();
                }
            }

            if (m_listAreaSeriesPolar != null)
            {
                foreach (AreaSeriesPolar s in m_listAreaSeriesPolar)
                {
                    s.Dispose();
                }
            }

            if (m_listPolarAxesEventMarkers != null)
            {
                foreach (PolarEventMarker m in m_listPolarAxesEventMarkers)
                {
                    m.Dispose();
                }
            }
            if (m_listPolarLineSeries != null)
            {
                foreach (PointLineSeriesPolar s in m_listPolarLineSeries)
                {
                    s.Dispose();
                }
            }


            if (m_listSectors != null)
            {
                foreach (Sector s in m_listSectors)
                {
                    s.Dispose();
                }
            }

            if (m_listAnnotations != null)
            {
                foreach (AnnotationPolar a in m_listAnnotations)
                {
                    a.Dispose();
                }
            }

            if (m_listAxesPolar != null)
            {
                foreach (AxisPolar a in m_listAxesPolar)
                {
                    a.Dispose();
                }
            }

            // The legend box is disposed, but the field keeps the reference.
            if (m_legendBox != null)
            {
                m_legendBox.Dispose();
            }
        }

        protected override void HandleDeserialization()
        {
            base.HandleDeserialization();

            // The touch-draw lists are not serialized, so they are recreated here. The mouse
            // handlers read their Count without null checks.
            arrTouchDrawAxes = new List<TouchDrawItem>();
            arrTouchDrawTitles = new List<TouchDrawItem>();

            arrTouchDrawLegendBoxes = new List<TouchDrawItem>();
        }


        #region --- Property changed ---

        /// <summary>
        /// This function should be call from child instance as it causes the owner of the parent instance
        /// to perform the final operation and notify any one of tree wide changes.
        /// </summary>
        public override void ChildPropertyChanged(object relayer, object source, uint flags, string param)
        {
            // Flags are handled in stages. First the relayer's own cache, by type; then a
            // view-wide refresh for bit 1024 or bit 1; then series and sector re-layout for bit 16
            // or 64; then the count check. Finally the notice goes to the base with this view as
            // relayer and the possibly extended flags.
            if (relayer is SeriesBasePolar)
            {
                // For a series, a series-title source or bit 32 and bit 2 lead to the same cache
                // flag.
                if (source is Titles.PolarSeriesTitle || (flags & 32u) == 32u)
                {
                    (relayer as SeriesBasePolar).FlagSeriesPolarCache();
                }
                else if ((flags & 2u) == 2u)
                {
                    (relayer as SeriesBasePolar).FlagSeriesPolarCache();
                }
            }
            else if (relayer is Sector)
            {
                // A sector reacts only to bit 32.
                if ((flags & 32u) == 32u)
                {
                    (relayer as Sector).FlagSeriesPolarCache();
                }
            }
            else if (relayer is Axes.AxisPolar)
            {
                // Bit 128 on an axis flags the axis and every annotation, series and sector bound
                // to it, the same set FlagSeriesPolarCache(AxisPolar) covers plus the axis itself.
                if ((flags & 128u) == 128u)
                {
                    (relayer as AxisPolar).FlagSeriesPolarCache();

                    foreach (AnnotationPolar a in m_listAnnotations)
                    {
                        if (a.m_axisPolarOwner == relayer)
                        {
                            a.FlagSeriesPolarCache();
                        }
                    }
                    List<SeriesBasePolar> series = GetAllPolarSeries();
                    foreach (SeriesBasePolar s in series)
                    {
                        if (s.m_yAxisPolar == relayer)
                        {
                            s.FlagSeriesPolarCache();
                        }
                    }
                    foreach (Sector s in m_listSectors)
                    {
                        if (s.m_axisPolarOwner == relayer)
                        {
                            s.FlagSeriesPolarCache();
                        }
                    }
                }
            }
            // This test stands apart from the chain above, so annotations are checked even after
            // an earlier type branch.
            if (relayer is AnnotationPolar)
            {
                AnnotationPolar annotation = (AnnotationPolar)relayer;

                // With bit 8192 only the annotation's text glow is updated and its cache is not
                // flagged; any other flags flag the cache.
                if ((flags & 8192u) == 8192u)
                {
                    // Update only text glow
                    UpdateAnnotationTextGlow(annotation, param, this);
                }
                else
                {
                    annotation.FlagSeriesPolarCache();
                }
            }

            // Bit 1024 takes precedence over bit 1. Besides the layout and series refresh, it also
            // flags annotations, axes and sectors.
            if ((flags & 1024u) == 1024u)
            {
                SetCacheLayout();
                FlagSeriesPolarCache();
                FlagAnnotationPolarCache();
                SetAxesLayoutForced();
            }
            else if ((flags & 1u) == 1u)
            {
                SetCacheLayout();
                FlagSeriesPolarCache();
            }


            if (source is Titles.PolarAxisTitle)
            {
                // A polar axis title as source adds bit 16, so every series and sector lays out
                // again below, and the base also receives the extended flags.
                flags = flags | 16u;
            }

            if ((flags & 16u) == 16u || (flags & 64u) == 64u)
            {
                List<SeriesBasePolar> tempSeries = GetAllPolarSeries();
                foreach (SeriesBasePolar s in tempSeries)
                {
                    s.SetSeriesCacheLayout();
                }
                foreach (Sector s in m_listSectors)
                {
                    s.SetSeriesCacheLayout();
                }
            }

            // Any change in the six item counts since the last check makes series and sectors lay
            // out again.
            if (SetFlagsForShapeRedrawTracking())
            {
                SetCacheLayout();
            }

            base.ChildPropertyChanged(this, source, flags, param);
        }

        #endregion

        /// <summary>
        /// For XAML serialization.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Returns a fixed string used for XAML serialization, whatever the view's state.
            return "Arction.LightningChart.ViewPolar";
        }

        /// <summary>
        /// Sets the same owner recursively to class' subnodes.
        /// </summary>
        /// <param name="ownerNode">The assigned ownerNode. This is set to all subnodes as well.</param>
        /// <returns></returns>
        public override bool SetSubNodeOwners(IChartNode ownerNode)
        {
            // Base ownership is set first, and flagModified collects whether any child reported a
            // change.
            bool flagModified = base.SetSubNodeOwners(ownerNode);

            // Outside deserialization, series whose points were made by the designer randomizer
            // are cleared each time owners are refreshed.
            if (owner != null && !owner.IsDeserializing())
            {
                List<SeriesBasePolar> series = GetAllPolarSeries();
                foreach (SeriesBasePolar s in series)
                {
                    if (s.m_bPointsCreatedByDesignerRandomizer)
                    {
                        s.Clear();
                    }
                }
            }

            if (m_fillGraph != null)
            {
                flagModified |= m_fillGraph.SetSubNodeOwners(this);
            }

            // Every child list is re-owned, and any single true result makes the whole call report
            // a change.
            foreach (AxisPolar a in m_listAxesPolar)
            {
                flagModified |= a.SetSubNodeOwners(this);
            }
            foreach (AreaSeriesPolar s in m_listAreaSeriesPolar)
            {
                flagModified |= s.SetSubNodeOwners(this);
            }
            foreach (PolarEventMarker m in m_listPolarAxesEventMarkers)
            {
                flagModified |= m.SetSubNodeOwners(this);
            }

            foreach (PointLineSeriesPolar s in m_listPolarLineSeries)
            {
                flagModified |= s.SetSubNodeOwners(this);
            }
            foreach (Sector s in m_listSectors)
            {
                flagModified |= s.SetSubNodeOwners(this);
            }
            foreach (AnnotationPolar a in m_listAnnotations)
            {
                flagModified |= a.SetSubNodeOwners(this);
            }

            if (m_legendBox != null)
            {
                flagModified |= m_legendBox.SetSubNodeOwners(this);
            }

            // A change in axis count since the last call flags axes and sectors, re-lays out when
            // the legend box is visible, and always reports a change.
            if (m_listAxesPolar.Count != m_iPreviousTimerAxisCount)
            {
                SetAxesLayoutForced();

                if (m_legendBox != null && m_legendBox.m_bVisible)
                {
                    SetCacheLayout();
                }

                flagModified = true;
                m_iPreviousTimerAxisCount = m_listAxesPolar.Count;
            }

            // Sector and series count changes flag the series caches and re-lay out when the
            // legend is visible, but unlike the axis check they do not change the return value.
            if ((m_listSectors.Count) != m_iPreviousTimerSectorCount)
            {
                FlagSeriesPolarCache();

                if (m_legendBox != null && m_legendBox.m_bVisible)
                {
                    SetCacheLayout();
                }

                m_iPreviousTimerSectorCount = m_listSectors.Count;
            }
            // Line and area series are counted together, so moving one series between the two
            // lists leaves the total unchanged and triggers nothing.
            int seriesCount = GetAllPolarSeries().Count;
            if (seriesCount != m_iPreviousTimerSeriesCount)
            {
                FlagSeriesPolarCache();

                if (m_legendBox != null && m_legendBox.m_bVisible)
                {
                    SetCacheLayout();
                }

                m_iPreviousTimerSeriesCount = seriesCount;
            }


            return flagModified;
        }

        internal bool SetFlagsForShapeRedrawTracking()
        {
            // Compares six counts with the last seen values, updates each one that differs and
            // returns true if any did. Adding one sector makes the next call true and the call
            // after it false.
            bool axesSame = true;
            if (m_iPreviousAxesCount != m_listAxesPolar.Count)
            {
                axesSame = false;
                m_iPreviousAxesCount = m_listAxesPolar.Count;
            }
            if (m_iPreviousAreaSeriesCount != m_listAreaSeriesPolar.Count)
            {
                axesSame = false;
                m_iPreviousAreaSeriesCount = m_listAreaSeriesPolar.Count;
            }
            if (m_iPreviousPointLineSeriesCount != m_listPolarLineSeries.Count)
            {
                axesSame = false;
                m_iPreviousPointLineSeriesCount = m_listPolarLineSeries.Count;
            }

            if (m_iPreviousSectorCount != m_listSectors.Count)
            {
                axesSame = false;
                m_iPreviousSectorCount = m_listSectors.Count;
            }

            if (m_iPreviousMarkerCount != m_listPolarAxesEventMarkers.Count)
            {
                axesSame = false;
                m_iPreviousMarkerCount = m_listPolarAxesEventMarkers.Count;
            }

            if (m_iPreviousAnnotationCount != m_listAnnotations.Count)
            {
                axesSame = false;
                m_iPreviousAnnotationCount = m_listAnnotations.Count;
            }

            return !axesSame;
        }

        /// <summary>
        /// Creates a new ViewPolar instance.
        /// </summary>
        protected override System.Windows.Freezable CreateInstanceCore()
        {
            // Freezable cloning creates the empty instance through this override.
            return new ViewPolar();
        }

        /// <summary>
        /// Assigns a viewPolar's internal values for this objects.
        /// </summary>
        /// <param name="sourceFreezable"></param>
        protected override void ClonePrivates(Freezable sourceFreezable)
        {
            // Copies the series and timer counts only. The axis, sector, marker and annotation
            // tracking counts keep their new-instance values.
            base.ClonePrivates(sourceFreezable);

            ViewPolar c = sourceFreezable as ViewPolar;
            this.m_iPreviousAreaSeriesCount = c.m_iPreviousAreaSeriesCount;
            this.m_iPreviousPointLineSeriesCount = c.m_iPreviousPointLineSeriesCount;

            this.m_iPreviousTimerAxisCount = c.m_iPreviousTimerAxisCount;
            this.m_iPreviousTimerSectorCount = c.m_iPreviousTimerSectorCount;
            this.m_iPreviousTimerSeriesCount = c.m_iPreviousTimerSeriesCount;
        }
    }
}
