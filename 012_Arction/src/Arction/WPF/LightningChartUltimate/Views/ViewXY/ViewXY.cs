using Arction.Direct3D9;
using Arction.DirectX;
using Arction.Licensing;
using Arction.WPF.LightningChartUltimate.Annotations;
using Arction.WPF.LightningChartUltimate.Axes;
using Arction.WPF.LightningChartUltimate.CursorTools;
using Arction.WPF.LightningChartUltimate.CursorTools.Zoomband;
using Arction.WPF.LightningChartUltimate.CursorTools.Zoompan;
using Arction.WPF.LightningChartUltimate.LegendBoxes;
using Arction.WPF.LightningChartUltimate.LegendBoxes.Enums;
using Arction.WPF.LightningChartUltimate.Maps;
using Arction.WPF.LightningChartUltimate.Series;
using Arction.WPF.LightningChartUltimate.SeriesXY;
using Arction.WPF.LightningChartUltimate.SeriesXY.Enums;
using Arction.WPF.LightningChartUltimate.TypeConverters;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows;
using System.Xml.Serialization;
using AL = Arction.WPF.LightningChartUltimate.Axes;

namespace Arction.WPF.LightningChartUltimate.Views.ViewXY
{
    /// <summary>
    /// XY graph view. Allows super-fast data visualization in XY graph.
    /// </summary>
    [Description("XY graph view. Allows super-fast data visualization in XY graph.")]
    [TypeConverter(typeof(GeneralTypeConverter))]
    [Serializable()]
    public partial class ViewXY : ViewBase
    {
        #region --- Public data members ---


        /// <summary>
        /// Dictionary of panned axes and their minimum positions when pan started.
        /// </summary>
        private Dictionary<AxisBase, double> m_dictPanStartAxisMinimums = new Dictionary<AxisBase, double>();

        /// <summary>
        /// Dictionary of panned axes and their maximum positions when pan started.
        /// </summary>
        private Dictionary<AxisBase, double> m_dictPanStartAxisMaximums = new Dictionary<AxisBase, double>();

        /// <summary>
        /// Mouse zooming start point, in window coordinates.
        /// </summary>
        internal PointInt m_pointMouseZoomStart = new PointInt();

        /// <summary>
        /// Mouse zooming current point, in window coordinates.
        /// </summary>
        internal PointInt m_pointMouseZoomCurrent = new PointInt();

        /// <summary>
        /// Mouse panning start point, in window coordinates.
        /// </summary>
        internal PointInt m_pointPanStart = new PointInt();

        [NonSerialized()]
        internal ZD m_interactionState;

        [NonSerialized()]
        private int m_iOldLastAxisWithDataIndex;

        [NonSerialized()]
        private int m_iOldSeriesLayout;

        /// <summary>
        /// Visible axes ticks from last render.
        /// </summary>
        [NonSerialized()]
        internal List<global::A.HH> m_lLeftVisibleAxesTicks = new List<global::A.HH>(50);

        /// <summary>
        /// Visible axes ticks from last render.
        /// </summary>
        [NonSerialized()]
        internal List<global::A.HH> m_lRightVisibleAxesTicks = new List<global::A.HH>(50);

        /// <summary>
        /// Visible axes ticks from last render.
        /// </summary>
        [NonSerialized()]
        internal List<global::A.HH> m_lTopVisibleAxesTicks = new List<global::A.HH>(50);

        /// <summary>
        /// Visible axes ticks from last render.
        /// </summary>
        [NonSerialized()]
        internal List<global::A.HH> m_lBottomVisibleAxesTicks = new List<global::A.HH>(50);

        [NonSerialized()]
        internal bool m_bMouseInteractionActive;

        /// <summary>
        /// When in scrolling windowed mode, series can request auto Y fitting.
        /// </summary>
        [NonSerialized()]
        internal bool m_bAutoFitYPending = true;

        [NonSerialized()]
        internal bool m_bUndoZoomAvailable;

        /// <summary>
        /// Each entry holds the range changes of one zoom step, so that the step can be undone. 10
        /// is only the initial capacity and does not limit the stack.
        /// </summary>
        [NonSerialized()]
        private Stack<List<RangeChangeInfo>> m_stackUndoZoom = new Stack<List<RangeChangeInfo>>(10);

        /// <summary>
        /// GraphSegmentInfo from last renderings.
        /// </summary>
        [NonSerialized()]
        internal GraphSegmentInfo m_graphSegmentInfoFromLastRender = null;

        /// <summary>
        /// Last render graphbound rectangle region in window co-ordinates. 
        /// </summary>
        [NonSerialized()]
        internal Rectangle m_rGraphBoundsFromLastRender = new Rectangle();

        /// <summary>
        /// Graphbound rectangle region from last fit in window co-ordinates. 
        /// </summary>
        [NonSerialized()]
        internal Rectangle m_rGraphBoundsFromLastFit = new Rectangle();

        /// <summary>
        /// Temporary clip area for axis when clipping methods are called.
        /// </summary>
        [NonSerialized()]
        internal global::A.XI m_rectTmpClip;

        /// <summary>
        /// Temporary clip area for axis when clipping methods are called.
        /// </summary>
        [NonSerialized()]
        internal global::A.XI m_rectTmpClip2;

        /// <summary>
        /// 2D temporary clip area for axis when clipping methods are called.
        /// </summary>
        [NonSerialized()]
        internal RectangleF m_rectTmpClipF = new RectangleF();

        /// <summary>
        /// 2D temporary clip area for axis when clipping methods are called.
        /// </summary>
        [NonSerialized()]
        internal RectangleF m_rectTmpClipF2 = new RectangleF();

        /// <summary>
        /// Should request update all persistent layers.
        /// </summary>
        [NonSerialized()]
        internal bool m_bRequestUpdatePersistentLayers = false;
        #endregion

        #region --- Private data members ---

        /// <summary>
        /// Set while a resize is in progress.
        /// </summary>
        internal bool m_bResizing = false;

        /// <summary>
        /// Timer round axis count of the previous paint.
        /// </summary>
        internal int m_iPreviousTimerRoundYAxisCount = 0;

        /// <summary>
        /// Timer round axis count of the previous paint.
        /// </summary>
        internal int m_iPreviousTimerRoundXAxisCount = 0;

        /// <summary>
        /// Graph background
        /// </summary>
        internal Fill m_fillGraph = null;

        /// <summary>
        /// Clustered / Single bar view options.
        /// </summary>
        internal BarViewOptions m_barViewOptions = null;

        /// <summary>
        /// Zoom and panning options.
        /// </summary>
        internal ZoomPanOptions m_zoomPanOptions = null;

        /// <summary>
        /// Axis layout
        /// </summary>
        internal AxisLayout m_axisLayout = null;

        /// <summary>
        /// Flag that tells whether to drop the oldest data of all the series after they have reached the maximum count (default=1000000) of data points.
        /// </summary>
        internal bool m_bDropOldSeriesData = false;
                
        /// <summary>
        /// Flag that tells whether to drop the oldest event markers.
        /// </summary>
        internal bool m_bDropOldEventMarkers = false;

        [NonSerialized()]
        private int m_iPreviousTitleStyle = 0;

        /// <summary>
        /// Legendbox of ViewXY.
        /// </summary>
        internal LegendBoxXY m_legendBox = null;

        [NonSerialized()]
        private int m_iPreviousXAxisCount;

        /// <summary>
        /// Map.
        /// </summary>
        internal Arction.WPF.LightningChartUltimate.Maps.Map m_map = null;

        /// <summary>
        /// Title auto placement.
        /// </summary>
        internal AutoLabelLocator m_autoLabelLocator = null;

        /// <summary>
        /// MapItems for ViewXY.
        /// </summary>
        [NonSerialized()]
        internal MapItem[][] m_aMapItems = null;

        /// <summary>
        /// MapWorldMesh for ViewXY.
        /// </summary>
        [NonSerialized()]
        internal Line[][] m_aMapLines = null;

        /// <summary>
        /// SeriesBase whose mouse position to follow.
        /// </summary>
        [NonSerialized()]
        private SeriesBaseXY m_followMouseSeries = null;

        /// <summary>
        /// Top-Left corner for RectangleZoomBox.
        /// </summary>
        [NonSerialized()]
        private PointFloat m_pointRectZoomTopLeft = new PointFloat();

        /// <summary>
        /// Top-Right corner for RectangleZoomBox.
        /// </summary>
        [NonSerialized()]
        private PointFloat m_pointRectZoomTopRight = new PointFloat();

        /// <summary>
        /// Bottom-Left corner for RectangleZoomBox.
        /// </summary>
        [NonSerialized()]
        private PointFloat m_pointRectZoomBottomLeft = new PointFloat();

        /// <summary>
        /// Bottom-Right corner for RectangleZoomBox.
        /// </summary>
        [NonSerialized()]
        private PointFloat m_pointRectZoomBottomRight = new PointFloat();

        [NonSerialized()]
        internal AxisY m_btnDrag = null;

        [NonSerialized()]
        internal AxisX m_btnAutoClipArea;

        [NonSerialized()]
        private bool m_bAxisFocused;

        [NonSerialized()]
        private bool m_bRenderVisibleSeriesOnly;

        /// <summary>
        /// Counts visible series.
        /// </summary>
        internal int m_iCountVisibleSeries = 0;

        [NonSerialized()]
        internal int m_iCountVisibleSeriesOld = 0;

        /// <summary>
        /// Random for randomizing values.
        /// </summary>
        private Random m_randomizer = new Random();

        /// <summary>
        /// Persistent layers in ViewXY.
        /// </summary>
        [NonSerialized()]
        internal List<PersistentSeriesRenderingLayerBase> m_lstPersistentLayers = new List<PersistentSeriesRenderingLayerBase>();

        /// <summary>
        /// Color for graph border [visible when bGraphBordersOverSeries == true]
        /// </summary>
        internal System.Drawing.Color m_colorGraphBorder = DefaultColors.PB;

        /// <summary>
        /// Force to draw graph border line over series (for series with high speed drawing geometries).
        /// </summary>
        internal bool m_bGraphBordersOverSeries = true;

        [NonSerialized()]
        private Stopwatch m_stopWatch = new Stopwatch();

        /// <summary>
        /// Left margin.
        /// </summary>
        internal int m_iMarginLeft = (int)m_defaultMargins.Left;
        /// <summary>
        /// Right margin.
        /// </summary>
        internal int m_iMarginRight = (int)m_defaultMargins.Right;
        /// <summary>
        /// Top margin.
        /// </summary>
        internal int m_iMarginTop = (int)m_defaultMargins.Top;
        /// <summary>
        /// Bottom margin.
        /// </summary>
        internal int m_iMarginBottom =(int)m_defaultMargins.Bottom;
        /// <summary>
        /// Margins of the control.
        /// </summary>
        internal Thickness m_margins = m_defaultMargins;
        /// <summary>
        /// Bitmap from ViewXY.
        /// </summary>
        internal Bitmap m_bitmapForm = null;

        /// <summary>
        /// Y Axes.
        /// </summary>
        internal YAxisObservableCollection m_listYAxes = null;
        /// <summary>
        /// X Axes.
        /// </summary>
        internal XAxisObservableCollection m_listXAxes = null;
        /// <summary>
        /// Annotations.
        /// </summary>
        internal AnnotationXYObservableCollection m_listAnnotations = new AnnotationXYObservableCollection();
        /// <summary>
        /// PointLine series.
        /// </summary>
        internal PointLineSeriesObservableCollection m_listPointLineSeries = new PointLineSeriesObservableCollection();
        /// <summary>
        /// FreeformPointLine series.
        /// </summary>
        internal FreeformPointLineSeriesObservableCollection m_listFreeformPointLineSeries = new FreeformPointLineSeriesObservableCollection();
        /// <summary>
        /// SampleData series.
        /// </summary>
        internal SampleDataSeriesObservableCollection m_listSampleDataSeries = new SampleDataSeriesObservableCollection();
        /// <summary>
        /// OHLC Stock series.
        /// </summary>
        internal StockSeriesObservableCollection m_listStockStickSeries = new StockSeriesObservableCollection();
        /// <summary>
        /// LineCollection.
        /// </summary>
        internal LineCollectionObservableCollection m_listLineCollections = new LineCollectionObservableCollection();
        /// <summary>
        /// IntensityGrid series.
        /// </summary>
        internal IntensityGridSeriesObservableCollection m_listIntensityGridSeries = new IntensityGridSeriesObservableCollection();
        /// <summary>
        /// IntensityMesh series.
        /// </summary>
        internal IntensityMeshSeriesObservableCollection m_listIntensityMeshSeries = new IntensityMeshSeriesObservableCollection();
        /// <summary>
        /// HighLow series.
        /// </summary>
        internal HighLowSeriesObservableCollection m_listHighLowSeries = new HighLowSeriesObservableCollection();
        /// <summary>
        /// Area series.
        /// </summary>
        internal AreaSeriesObservableCollection m_listAreaSeries = new AreaSeriesObservableCollection();
        /// <summary>
        /// ConstantLine series.
        /// </summary>
        internal ConstantLineObservableCollection m_listConstantLineSeries = new ConstantLineObservableCollection();
        /// <summary>
        /// Bands.
        /// </summary>
        internal BandObservableCollection m_listBands = new BandObservableCollection();
        /// <summary>
        /// Bar series.
        /// </summary>
        internal BarSeriesObservableCollection m_listBarSeries = new BarSeriesObservableCollection();
        /// <summary>
        /// Polygon series.
        /// </summary>
        internal PolygonSeriesObservableCollection m_listPolygonSeries = new PolygonSeriesObservableCollection();
        /// <summary>
        /// LineSeriesCursor series.
        /// </summary>
        internal LineSeriesCursorObservableCollection m_listCursors = new LineSeriesCursorObservableCollection();
        /// <summary>
        /// Chart event markers.
        /// </summary>
        internal ChartEventMarkerObservableCollection m_listChartEventMarkers = new ChartEventMarkerObservableCollection();
        #endregion

        #region --- Constructors ---

        /// <summary>
        /// Constructor.
        /// </summary>
        public ViewXY()
        {
            Initialize();
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="owner">Owner chart.</param>
        public ViewXY(LightningChartUltimate owner)
            : base(owner)
        {
            Initialize();
        }
        #endregion

        #region --- Properties ---

        #region --- Margins ---

        /// <summary>
        /// The default margins are 80 left, 30 top, 30 right and 60 bottom. The margin field
        /// initializers read this static field, and it is initialized when the type is first used,
        /// before any instance exists.
        /// </summary>
        private static Thickness m_defaultMargins = new Thickness(80, 30, 30, 60);

        /// <summary>
        /// Margins presented by Thickness structure. Thickness is used instead of Padding structure as in universal Charts.
        /// </summary>
        public static readonly DependencyProperty MarginsProperty = DependencyProperty.Register
            (Strings.PropertyName_Margins,
            typeof(Thickness),
            typeof(ViewXY),
            new PropertyMetadata(m_defaultMargins,
                                 new PropertyChangedCallback(MarginsChanged),
                                 new CoerceValueCallback(UED)));

        #endregion

        #region --- GraphBackground ---

        /// <summary>
        /// Gets or sets the element background.
        /// </summary>
        public static readonly DependencyProperty GraphBackgroundProperty = DependencyProperty.Register(Strings.PropertyName_GraphBackground, typeof(Fill), typeof(ViewXY), new PropertyMetadata(null, new PropertyChangedCallback(GraphBackgroundChanged)));

        #endregion

        #region --- GraphBorderColor ---

        /// <summary>
        /// Border's fill color; changeable if GraphBordersOverSeries equal True
        /// </summary>
        public static readonly DependencyProperty GraphBorderColorProperty = DependencyProperty.Register(Strings.PropertyName_GraphBorderColor, typeof(System.Windows.Media.Color), typeof(ViewXY), new PropertyMetadata(DefaultColors.GraphBorderWPF, new PropertyChangedCallback(GraphBorderColorChanged)));

        #endregion

        #region --- GraphBordersOverSeries ---

        /// <summary>
        /// Property that flags whether ViewXY's Graph borders are rendered over series or not. 
        /// </summary>
        public static readonly DependencyProperty GraphBordersOverSeriesProperty = DependencyProperty.Register(Strings.PropertyName_GraphBordersOverSeries, typeof(Boolean), typeof(ViewXY), new PropertyMetadata(true, new PropertyChangedCallback(GraphBordersOverSeriesChanged)));

        #endregion

        #region --- BarViewOptions ---
        /// <summary>
        /// Clustered and single bar view options will be here.
        /// </summary>
        public static readonly DependencyProperty BarViewOptionsProperty = DependencyProperty.Register(Strings.PropertyName_BarViewOptions, typeof(BarViewOptions), typeof(ViewXY), new PropertyMetadata(null, new PropertyChangedCallback(BarViewOptionsChanged)));
        #endregion

        #region --- ZoomPanOptions ---
        /// <summary>
        /// Options for zooming and panning of a ViewXY.
        /// </summary>
        public static readonly DependencyProperty ZoomPanOptionsProperty = DependencyProperty.Register(Strings.PropertyName_ZoomPanOptions, typeof(ZoomPanOptions), typeof(ViewXY), new PropertyMetadata(null, new PropertyChangedCallback(ZoomPanOptionsChanged)));
        #endregion

        #region --- YAxes ---

        /// <summary>
        /// Y Axes
        /// </summary>
        public static readonly DependencyProperty YAxesProperty = DependencyProperty.Register(Strings.PropertyName_YAxes, typeof(YAxisObservableCollection), typeof(ViewXY), new PropertyMetadata(null, new PropertyChangedCallback(YAxesChanged)));
        #endregion

        #region --- XAxes ---

        /// <summary>
        /// X Axes
        /// </summary>
        public static readonly DependencyProperty XAxesProperty = DependencyProperty.Register(Strings.PropertyName_XAxes, typeof(XAxisObservableCollection), typeof(ViewXY), new PropertyMetadata(null, new PropertyChangedCallback(XAxesChanged)));
        #endregion

        #region --- Annotations ---
        /// <summary>
        /// Annotations can be added and removed from Annotations list property.
        /// </summary>
        public static readonly DependencyProperty AnnotationsProperty = DependencyProperty.Register(Strings.PropertyName_Annotations, typeof(AnnotationXYObservableCollection), typeof(ViewXY), new PropertyMetadata(null, new PropertyChangedCallback(AnnotationsChanged)));

        #endregion

        #region --- AxisLayout ---

        /// <summary>
        /// Layout how Y and X axes are drawn one agains't another.
        /// </summary>
        public static readonly DependencyProperty AxisLayoutProperty = DependencyProperty.Register(Strings.PropertyName_AxisLayout, typeof(AxisLayout), typeof(ViewXY), new PropertyMetadata(null, new PropertyChangedCallback(AxisLayoutChanged)));
        #endregion

        #region --- DropOldSeriesData ---
        /// <summary>
        /// Flag that tells whether to drop the oldest data of all the series after they have reached the maximum count (default=1000000) of data points.
        /// </summary>
        public static readonly DependencyProperty DropOldSeriesDataProperty = DependencyProperty.Register(Strings.PropertyName_DropOldSeriesData, typeof(bool), typeof(ViewXY), new PropertyMetadata(false, new PropertyChangedCallback(DropOldSeriesDataChanged)));
        #endregion

        #region --- DropOldEventMarkers ---
        /// <summary>
        /// Flag that tells whether to drop the oldest event markers.
        /// </summary>
        public static readonly DependencyProperty DropOldEventMarkersProperty = DependencyProperty.Register(Strings.PropertyName_DropOldEventMarkers, typeof(bool), typeof(ViewXY), new PropertyMetadata(false, new PropertyChangedCallback(DropOldEventMarkersChanged)));
        #endregion        

        #region --- PointLineSeries ---
        /// <summary>
        /// PointLineSeries.
        /// </summary>
        public static readonly DependencyProperty PointLineSeriesProperty = DependencyProperty.Register(Strings.PropertyName_PointLineSeries, typeof(PointLineSeriesObservableCollection), typeof(ViewXY), new PropertyMetadata(null, new PropertyChangedCallback(PointLineSeriesChanged)));
        #endregion

        #region --- FreeformPointLineSeries ---
        /// <summary>
        /// FreeformPointLineSeries.
        /// </summary>
        public static readonly DependencyProperty FreeformPointLineSeriesProperty = DependencyProperty.Register(Strings.PropertyName_FreeformPointLineSeries, typeof(FreeformPointLineSeriesObservableCollection), typeof(ViewXY), new PropertyMetadata(null, new PropertyChangedCallback(FreeformPointLineSeriesChanged)));
        #endregion

        #region --- SampleDataSeries ---
        /// <summary>
        /// SampleDataSeries.
        /// </summary>
        public static readonly DependencyProperty SampleDataSeriesProperty = DependencyProperty.Register(Strings.PropertyName_SampleDataSeries, typeof(SampleDataSeriesObservableCollection), typeof(ViewXY), new PropertyMetadata(null, new PropertyChangedCallback(SampleDataSeriesChanged)));
        #endregion

        #region --- StockSeries ---
        /// <summary>
        /// OHLC Stock series.
        /// </summary>
        public static readonly DependencyProperty StockSeriesProperty = DependencyProperty.Register(Strings.PropertyName_StockSeries, typeof(StockSeriesObservableCollection), typeof(ViewXY), new PropertyMetadata(null, new PropertyChangedCallback(StockSeriesChanged)));
        #endregion

        #region --- LineCollections ---
        /// <summary>
        /// LineCollection.
        /// </summary>
        public static readonly DependencyProperty LineCollectionsProperty = DependencyProperty.Register(Strings.PropertyName_LineCollections, typeof(LineCollectionObservableCollection), typeof(ViewXY), new PropertyMetadata(null, new PropertyChangedCallback(LineCollectionsChanged)));
        #endregion

        #region StripChart

        #region --- IntensityGridSeries ---
        /// <summary>
        /// IntensityGrid series.
        /// </summary>
        public static readonly DependencyProperty IntensityGridSeriesProperty = DependencyProperty.Register(Strings.PropertyName_IntensityGridSeries, typeof(IntensityGridSeriesObservableCollection), typeof(ViewXY), new PropertyMetadata(null, new PropertyChangedCallback(IntensityGridSeriesChanged)));
        #endregion

        #region --- IntensityMeshSeries ---
        /// <summary>
        /// IntensityMesh series.
        /// </summary>
        public static readonly DependencyProperty IntensityMeshSeriesProperty = DependencyProperty.Register(Strings.PropertyName_IntensityMeshSeries, typeof(IntensityMeshSeriesObservableCollection), typeof(ViewXY), new PropertyMetadata(null, new PropertyChangedCallback(IntensityMeshSeriesChanged)));
        #endregion

        #endregion

        #region --- HighLowSeries ---
        /// <summary>
        /// HighLowSeries series.
        /// </summary>
        public static readonly DependencyProperty HighLowSeriesProperty = DependencyProperty.Register(Strings.PropertyName_HighLowSeries, typeof(HighLowSeriesObservableCollection), typeof(ViewXY), new PropertyMetadata(null, new PropertyChangedCallback(HighLowSeriesChanged)));
        #endregion

        #region --- AreaSeries ---
        /// <summary>
        /// AreaSeries.
        /// </summary>
        public static readonly DependencyProperty AreaSeriesProperty = DependencyProperty.Register(Strings.PropertyName_AreaSeries, typeof(AreaSeriesObservableCollection), typeof(ViewXY), new PropertyMetadata(null, new PropertyChangedCallback(AreaSeriesChanged)));
        #endregion

        #region --- ConstantLines ---
        /// <summary>
        /// ConstantLine series.
        /// </summary>
        public static readonly DependencyProperty ConstantLinesProperty = DependencyProperty.Register(Strings.PropertyName_ConstantLines, typeof(ConstantLineObservableCollection), typeof(ViewXY), new PropertyMetadata(null, new PropertyChangedCallback(ConstantLinesChanged)));
        #endregion

        #region --- Bands ---
        /// <summary>
        /// Bands.
        /// </summary>
        public static readonly DependencyProperty BandsProperty = DependencyProperty.Register(Strings.PropertyName_Bands, typeof(BandObservableCollection), typeof(ViewXY), new PropertyMetadata(null, new PropertyChangedCallback(BandsChanged)));
        #endregion

        #region --- BarSeries ---
        /// <summary>
        /// Bar series.
        /// </summary>
        public static readonly DependencyProperty BarSeriesProperty = DependencyProperty.Register(Strings.PropertyName_BarSeries, typeof(BarSeriesObservableCollection), typeof(ViewXY), new PropertyMetadata(null, new PropertyChangedCallback(BarSeriesChanged)));
        #endregion

        #region --- PolygonSeries ---
        /// <summary>
        /// Polygon series.
        /// </summary>
        public static readonly DependencyProperty PolygonSeriesProperty = DependencyProperty.Register(Strings.PropertyName_PolygonSeries, typeof(PolygonSeriesObservableCollection), typeof(ViewXY), new PropertyMetadata(null, new PropertyChangedCallback(PolygonSeriesChanged)));
        #endregion

        #region --- LineSeriesCursors ---
        /// <summary>
        /// LineSeriesCursor series.
        /// </summary>
        public static readonly DependencyProperty LineSeriesCursorsProperty = DependencyProperty.Register(Strings.PropertyName_LineSeriesCursors, typeof(LineSeriesCursorObservableCollection), typeof(ViewXY), new PropertyMetadata(null, new PropertyChangedCallback(LineSeriesCursorsChanged)));
        #endregion

        #region --- ChartEventMarkers ---
        /// <summary>
        /// Chart event markers.
        /// </summary>
        public static readonly DependencyProperty ChartEventMarkersProperty = DependencyProperty.Register(Strings.PropertyName_ChartEventMarkers, typeof(ChartEventMarkerObservableCollection), typeof(ViewXY), new PropertyMetadata(null, new PropertyChangedCallback(ChartEventMarkersChanged)));
        #endregion

        #region --- LegendBox ---
        /// <summary>
        /// LegendBoxes.
        /// </summary>
        public static readonly DependencyProperty LegendBoxProperty = DependencyProperty.Register(Strings.PropertyName_LegendBox, typeof(LegendBoxXY), typeof(ViewXY), new PropertyMetadata(null, new PropertyChangedCallback(LegendBoxChanged)));
        #endregion

        /// <summary>
        /// Map.
        /// </summary>
        public static readonly DependencyProperty MapsProperty =
        DependencyProperty.Register(Strings.PropertyName_Maps, typeof(Arction.WPF.LightningChartUltimate.Maps.Map), typeof(ViewXY), new PropertyMetadata(null, new PropertyChangedCallback(MapsChanged)));

        #region --- TitlesAutoPlacement ---
        /// <summary>
        /// Title auto placement
        /// </summary>
        public static readonly DependencyProperty TitlesAutoPlacementProperty = DependencyProperty.Register
        (Strings.PropertyName_TitlesAutoPlacement,
        typeof(AutoLabelLocator),
        typeof(ViewXY), new PropertyMetadata(null, new PropertyChangedCallback(TitlesAutoPlacementChanged)));

        #endregion
        #endregion

        #region --- Events ---

        #region --- BeforeZooming ---
        /// <summary>
        /// BeforeZooming event is generated when zooming starts.
        /// </summary>
        [Category("Chart"), Description("Zooming is about to start.")]
        [field: NonSerialized()]
        public event BeforeZoomingHandler BeforeZooming;
        #endregion

        #region --- BeforePanning ---
        /// <summary>
        /// BeforePanning event is generated when panning starts.
        /// </summary>
        [Category("Chart"), Description("Panning is about to start.")]
        [field: NonSerialized()]
        public event BeforePanningHandler BeforePanning;
        #endregion

        #region --- Zoomed ---
        /// <summary>
        /// Zoomed event is generated when zooming has ended.
        /// </summary>
        [Category("Chart"), Description("Zooming is ended.")]
        [field: NonSerialized()]
        public event ZoomedHandler Zoomed;
        #endregion

        #region --- Panned ---
        /// <summary>
        /// Panned event is generated when panning has ended.
        /// </summary>
        [Category("Chart"), Description("Panning is ended.")]
        [field: NonSerialized()]
        public event PannedHandler Panned;
        #endregion

        #endregion

        #region --- Private functions ---

        /// <summary>
        /// Builds the default parts of the view. Both constructors run it, and every part is stored
        /// in its backing field before SetCurrentValue publishes it, so dependency-property
        /// callbacks already find the fields set.
        /// </summary>
        void Initialize()
        {
            // Titles auto placement is created first and unconditionally, before the normal-mode
            // check, so m_autoLabelLocator is never null after construction.
            CreateTitlesAutoPlacement();

            // Normal mode holds when B is null or B.FBB is true. Outside normal mode the graph
            // background, default axes, legend box and map are never created, so m_fillGraph,
            // m_legendBox and m_map stay null and both axis collections start empty.
            bool bNormalMode = B == null || (B != null && B.FBB);
        
            if (bNormalMode)
            {
                CreateGraphBackground();
            }
            
            CreateBarViewOptions();
            CreateZoomPanOptions();
            CreateAxisLayout();

            Arction.WPF.LightningChartUltimate.Axes.AxisY ax = null;
            Arction.WPF.LightningChartUltimate.Axes.AxisX axX = null;
            // Both collections are assigned here, before the default axes are created.
            // CreateDefaultXAxis then tests m_listXAxes, finds it non-null and only adds to it, so
            // the branch there that builds and subscribes a new collection is not taken from this
            // path.
            this.m_listXAxes = new XAxisObservableCollection(this);
            this.m_listYAxes = new YAxisObservableCollection(this);
            if (bNormalMode)
            {
                // The X axis is created before the Y axis. The pair is kept in locals because the
                // map constructor below is given them.
                axX = CreateDefaultXAxis();
                ax = CreateDefaultYAxis();
            }

            // The handler is attached only after the default axes are added, so adding those axes
            // does not pass through the XM filter.
            this.m_listXAxes.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(m_listXYAxes_CollectionChanged);
            // HJ is set on each collection only after its handler is attached.
            this.m_listXAxes.HJ = true;

            this.m_listYAxes.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(m_listXYAxes_CollectionChanged);
            this.m_listYAxes.HJ = true;

            if (bNormalMode)
            {
                CreateLegendBox();
            }

            // The field initializer already creates this list; the check covers a path where field
            // initializers did not run and the field is still null.
            if (m_lstPersistentLayers == null)
            {
                m_lstPersistentLayers = new List<PersistentSeriesRenderingLayerBase>();
            }

            if (bNormalMode)
            {
                // The map is bound to the default X and Y axes. Outside normal mode m_map stays
                // null and null is published to MapsProperty below.
                this.m_map = new Arction.WPF.LightningChartUltimate.Maps.Map(this, axX, ax);
            }

            // The collections created by the field initializers are published through their
            // dependency properties. SetCurrentValue changes the effective value without replacing
            // a local value or binding, and each assignment runs the property's change callback.
            this.SetCurrentValue(AreaSeriesProperty, m_listAreaSeries);
            this.SetCurrentValue(AnnotationsProperty, m_listAnnotations);
            this.SetCurrentValue(BandsProperty, m_listBands);
            this.SetCurrentValue(BarSeriesProperty, m_listBarSeries);
            this.SetCurrentValue(ChartEventMarkersProperty, m_listChartEventMarkers);
            this.SetCurrentValue(ConstantLinesProperty, m_listConstantLineSeries);
            this.SetCurrentValue(LineSeriesCursorsProperty, m_listCursors);
            this.SetCurrentValue(FreeformPointLineSeriesProperty, m_listFreeformPointLineSeries);
            this.SetCurrentValue(HighLowSeriesProperty, m_listHighLowSeries);
            this.SetCurrentValue(IntensityGridSeriesProperty, m_listIntensityGridSeries);
            this.SetCurrentValue(IntensityMeshSeriesProperty, m_listIntensityMeshSeries);
            this.SetCurrentValue(LineCollectionsProperty, m_listLineCollections);
            this.SetCurrentValue(PointLineSeriesProperty, m_listPointLineSeries);
            this.SetCurrentValue(PolygonSeriesProperty, m_listPolygonSeries);
            this.SetCurrentValue(SampleDataSeriesProperty, m_listSampleDataSeries);
            this.SetCurrentValue(StockSeriesProperty, m_listStockStickSeries);

            // Maps and the axis collections are published last, after all series collections are
            // in place. X and Y axes were already published by CreateDefaultXAxis and
            // CreateDefaultYAxis in normal mode; these lines also cover the non-normal mode, where
            // those methods are not called.
            this.SetCurrentValue(MapsProperty, m_map);
            this.SetCurrentValue(XAxesProperty, m_listXAxes);   
            this.SetCurrentValue(YAxesProperty, m_listYAxes);                                                                                                          
        }

        /// <summary>
        /// Shared handler for both axis collections. After any change it removes every axis whose
        /// XM flag is set. The removals raise CollectionChanged again and re-enter this method, so
        /// each pass must tolerate a collection already shortened by an inner call.
        /// </summary>
        internal void m_listXYAxes_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // The sender is compared by reference, so only the collections currently held in
            // m_listXAxes and m_listYAxes are filtered. A collection that has been replaced but is
            // still subscribed falls through both branches unchanged.
            if (sender == m_listXAxes)
            {
                // Walk backwards so that RemoveAt does not shift the indexes still to be visited;
                // a forward loop would skip the element that slides into the removed slot.
                for (int iX = m_listXAxes.Count - 1; 0 <= iX; iX--)
                {
                    if (m_listXAxes[iX].XM)
                    {
                        m_listXAxes.RemoveAt(iX);
                        break;
                    }
                }
            }
            else if (sender == m_listYAxes)
            {
                for (int iY = m_listYAxes.Count - 1; 0 <= iY; iY--)
                {
                    if (m_listYAxes[iY].XM)
                    {
                        m_listYAxes.RemoveAt(iY);
                        break;
                    }
                }
            }
        }

        void CreateTitlesAutoPlacement()
        {
            m_autoLabelLocator = new AutoLabelLocator(this);
            this.SetCurrentValue(TitlesAutoPlacementProperty, this.m_autoLabelLocator);
        }

        /// <summary>
        /// Sets up the default linear gradient background. The color and gradient fields are
        /// converted with ConversionRoutines.A before being stored in the WPF color properties,
        /// because the fields use System.Drawing colors.
        /// </summary>
        void CreateGraphBackground()
        {
            m_fillGraph = new Fill(this);
            m_fillGraph.m_color = DefaultColors.QB;
            m_fillGraph.m_colorGradient = DefaultColors.RB;
            m_fillGraph.m_enumGradientFillType = Enums.GradientFill.Linear;
            
            m_fillGraph.SetCurrentValue(Fill.ColorProperty, ConversionRoutines.A(m_fillGraph.m_color));
            m_fillGraph.SetCurrentValue(Fill.GradientColorProperty, ConversionRoutines.A(m_fillGraph.m_colorGradient));
            m_fillGraph.SetCurrentValue(Fill.GradientFillProperty, m_fillGraph.m_enumGradientFillType);
            
            // Published only after all three Fill properties are set, so the change callback for
            // GraphBackground sees a fully initialized fill.
            this.SetCurrentValue(GraphBackgroundProperty, m_fillGraph);
        }

        void CreateBarViewOptions()
        {
            m_barViewOptions = new BarViewOptions(this);
            this.SetCurrentValue(BarViewOptionsProperty, m_barViewOptions);
        }

        void CreateZoomPanOptions()
        {
            m_zoomPanOptions = new ZoomPanOptions(this);
            this.SetCurrentValue(ZoomPanOptionsProperty, m_zoomPanOptions);
        }

        /// <summary>
        /// Creates the default Y axis and adds it to m_listYAxes, then republishes the collection
        /// and returns the axis for the map.
        /// </summary>
        Arction.WPF.LightningChartUltimate.Axes.AxisY CreateDefaultYAxis()
        {
            AxisY axisY = null;
            // The condition tests m_listXAxes, not m_listYAxes. From Initialize both are non-null,
            // so the else branch runs. If m_listXAxes were null, a fresh Y collection would be
            // built and subscribed, dropping any Y axes already held.
            if (this.m_listXAxes == null)
            {
                m_listYAxes = new YAxisObservableCollection(this);
                //Add Y axis1
                axisY = new AxisY(this, true, true);
                m_listYAxes.Add(axisY);
                m_listYAxes.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(m_listXYAxes_CollectionChanged);
                m_listYAxes.HJ = true;
            }
            else
            {
                //Add Y axis1
                axisY = new AxisY(this, true, true);
                m_listYAxes.Add(axisY);
            }

            this.SetCurrentValue(YAxesProperty, m_listYAxes);
            return axisY;
        }

        /// <summary>
        /// Creates the default X axis. The test and the else branch mirror CreateDefaultYAxis, but
        /// here the checked field matches the collection being filled.
        /// </summary>
        Arction.WPF.LightningChartUltimate.Axes.AxisX CreateDefaultXAxis()
        {
            AxisX axisX = null;
            if (this.m_listXAxes == null)
            {
                m_listXAxes = new XAxisObservableCollection(this);
                //Add X axis1
                axisX = new AxisX(this, true);
                m_listXAxes.Add(axisX);
                // Subscribing after Add means the first default axis is not filtered on XM,
                // matching the order used in Initialize.
                m_listXAxes.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(m_listXYAxes_CollectionChanged);
                m_listXAxes.HJ = true;
            }
            else
            {
                //Add X axis1
                axisX = new AxisX(this, true);
                m_listXAxes.Add(axisX);
            }

            this.SetCurrentValue(XAxesProperty, m_listXAxes);
            return axisX;
        }

        /// <summary>
        /// Disposes any existing legend box before replacing it, so a repeated call does not leave
        /// the previous instance alive. The new box is offset by -50 in X and -100 in Y.
        /// </summary>
        void CreateLegendBox()
        {          
            if (m_legendBox != null)
            {
                m_legendBox.Dispose();
            }
            m_legendBox = new LegendBoxXY(this);
            m_legendBox.m_offset.m_iX = -50;
            m_legendBox.m_offset.m_iY = -100;
            // The offsets are written both to the backing fields and to the dependency properties,
            // keeping the two stores equal. A later read through either one sees -50 and -100.
            m_legendBox.m_offset.SetCurrentValue(PointIntXY.XProperty, m_legendBox.m_offset.m_iX);
            m_legendBox.m_offset.SetCurrentValue(PointIntXY.YProperty, m_legendBox.m_offset.m_iY);
            this.SetCurrentValue(LegendBoxProperty, m_legendBox);
        }

        void CreateAxisLayout()
        {
            m_axisLayout = new AxisLayout(this);
            this.SetCurrentValue(AxisLayoutProperty, m_axisLayout);
        }

        /// <summary>
        /// A null fill is accepted and kept as null; unlike the other setters, no default
        /// background is recreated.
        /// </summary>
        void SetGraphBackground(Arction.WPF.LightningChartUltimate.Fill A)
        {
            m_fillGraph = A;

            if (m_fillGraph != null)
            {
                m_fillGraph.SetSubNodeOwners(this);
            }
        }

        /// <summary>
        /// A null layout is replaced with a fresh default, so m_axisLayout is non-null after this
        /// call. IAC runs only on that replacement path, after the new layout is published.
        /// </summary>
        void SetAxisLayout(Arction.WPF.LightningChartUltimate.Views.ViewXY.AxisLayout A)
        {
            m_axisLayout = A;

            if (m_axisLayout != null)
            {
                m_axisLayout.SetSubNodeOwners(this);
            }
            else
            {
                // CreateAxisLayout calls SetCurrentValue on AxisLayoutProperty, whose change
                // callback can lead back here with a non-null value. That nested pass takes the
                // SetSubNodeOwners branch, so it does not recurse further.
                CreateAxisLayout();
                IAC();
            }
        }

        /// <summary>
        /// Null is replaced by new default options, so m_barViewOptions is never left null by this
        /// setter.
        /// </summary>
        void SetBarViewOptions(Arction.WPF.LightningChartUltimate.Views.ViewXY.BarViewOptions A)
        {
            m_barViewOptions = A;

            if (m_barViewOptions != null)
            {
                m_barViewOptions.SetSubNodeOwners(this);
            }
            else
            {
                CreateBarViewOptions();
            }
        }

        /// <summary>
        /// Null is replaced by new default options, so m_zoomPanOptions is never left null by this
        /// setter.
        /// </summary>
        void SetZoomPanOptions(Arction.WPF.LightningChartUltimate.Views.ViewXY.ZoomPanOptions A)
        {
            m_zoomPanOptions = A;

            if (m_zoomPanOptions != null)
            {
                m_zoomPanOptions.SetSubNodeOwners(this);
            }
            else
            {
                CreateZoomPanOptions();
            }
        }

        /// <summary>
        /// Unlike the other setters, a null legend box is kept as null. MOB runs on both the null
        /// and the non-null path.
        /// </summary>
        void SetLegendBox(LegendBoxXY A)
        {
            m_legendBox = A;

            if (m_legendBox != null)
            {
                m_legendBox.SetSubNodeOwners(this);
            }
            MOB();
        }

        /// <summary>
        /// Null is replaced by a new locator, so m_autoLabelLocator stays non-null, which is the
        /// same rule Initialize establishes.
        /// </summary>
        void SetTitlesAutoPlacement(Arction.WPF.LightningChartUltimate.AutoLabelLocator A)
        {
            m_autoLabelLocator = A;

            if (m_autoLabelLocator != null)
            {
                m_autoLabelLocator.SetSubNodeOwners(this);
            }
            else
            {
                CreateTitlesAutoPlacement();
            }
        }
        #endregion
    }
}
