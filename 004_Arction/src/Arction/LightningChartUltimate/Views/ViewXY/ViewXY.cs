using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Arction.WinForms.Charting;
using Arction.WinForms.Charting.Maps;
using Arction.WinForms.Charting.SeriesXY;
using Arction.WinForms.Charting.Annotations;
using Arction.WinForms.Charting.EventMarkers;
using Arction.WinForms.Charting.TypeConverters;
using Arction.RenderingDefinitions;

namespace Arction.WinForms.Charting.Views.ViewXY
{
	#region XY View

	/// <summary>
	/// XY graph view.
	/// Allows super-fast data visualization in XY graph.
	/// </summary>
	[TypeConverter(typeof(GeneralTypeConverter))]
	[System.ComponentModel.Description("XY graph view. Allows super-fast data visualization in XY graph.")]
	[Serializable()]
	public partial class ViewXY : View2D
	{
		#region Fields

		internal bool m_bResizing = false;

		internal int m_iPreviousTimerRoundYAxisCount;
		internal int m_iPreviousTimerRoundXAxisCount;

		/// <summary>
		/// The [NonSerialized] fields below hold per-render and per-mouse-gesture state. They are
		/// left at default or null after deserialization and must be rebuilt before use.
		/// </summary>
		[NonSerialized]
		internal HI m_renderInfo;
		[NonSerialized]
		private int m_iRenderCount;
		[NonSerialized]
		private int m_iRenderIndex;
		[NonSerialized]
		internal bool m_bLayoutDirty;
		[NonSerialized]
		internal bool m_bRenderPending;

		[NonSerialized]
		internal GraphSegmentInfo m_graphSegmentInfo;
		[NonSerialized]
		internal System.Drawing.Rectangle m_rectGraphArea;
		[NonSerialized]
		internal System.Drawing.Rectangle m_rectMarginArea;
		[NonSerialized]
		internal A.U m_activeAxisPrimary;
		[NonSerialized]
		internal A.U m_activeAxisSecondary;
		[NonSerialized]
		internal System.Drawing.RectangleF m_rectZoomArea;
		[NonSerialized]
		internal System.Drawing.RectangleF m_rectZoomAreaPrevious;
		[NonSerialized]
		internal bool m_bZoomRectVisible;

		/// <summary>
		/// These fields have no [NonSerialized] mark, so they are persisted together with the view.
		/// </summary>
		internal AxisLayout m_axisLayout;
		internal bool m_bDropOldSeriesData;
		internal bool m_bDropOldEventMarkers;
		[NonSerialized]
		private int m_iLegendBoxState;
		internal LegendBoxXY m_legendBox;
		[NonSerialized]
		private int m_iMapState;
		internal Arction.WinForms.Charting.Maps.Map m_map;
		internal AutoLabelLocator m_autoLabelLocator;
		[NonSerialized]
		internal Arction.WinForms.Charting.Maps.MapItem[][] m_mapItems;
		[NonSerialized]
		internal Arction.WinForms.Charting.Maps.Line[][] m_mapLines;
		[NonSerialized]
		private SeriesBaseXY m_seriesUnderMouse;
		[NonSerialized]
		private PointFloat m_pointDragStart;
		[NonSerialized]
		private PointFloat m_pointDragCurrent;
		[NonSerialized]
		private PointFloat m_pointDragOffset;
		[NonSerialized]
		private PointFloat m_pointDragPrevious;
		[NonSerialized]
		internal Arction.WinForms.Charting.Axes.AxisY m_axisYUnderMouse;
		[NonSerialized]
		internal Arction.WinForms.Charting.Axes.AxisX m_axisXUnderMouse;
		[NonSerialized]
		private bool m_bDraggingAxisY;
		[NonSerialized]
		private bool m_bDraggingAxisX;
		internal int m_iCountVisibleSeries;
		[NonSerialized]
		internal int m_iVisibleSeriesRenderIndex;
		internal System.Drawing.Bitmap m_bitmapForm;

		/// <summary>
		/// One Random is kept for the view's lifetime so that repeated draws do not each reseed
		/// from the clock.
		/// </summary>
		private Random m_randomizer = new Random();

		/// <summary>
		/// This is marked [NonSerialized], so Init recreates it if it is null.
		/// </summary>
		[NonSerialized]
		internal List<PersistentSeriesRenderingLayerBase> m_listPersistentRenderingLayers = new List<PersistentSeriesRenderingLayerBase>();

		[NonSerialized]
		private System.Diagnostics.Stopwatch m_stopwatch = new System.Diagnostics.Stopwatch();

		#endregion //Fields

		#region Constructor

		public ViewXY()
			: base() 
		{			
			Init();
		}

		///<param name="owner">The parent LightningChartUltimate control</param>
		public ViewXY( LightningChartUltimate owner )
			: base( owner ) 
		{			
			Init();
		}


		#endregion //Constructor

#if ARCTION_004_VIEWXY_MARGINS // second copies: 010's ViewBase holds these margin fields (same names, same 80/30/30/60), built once from there
		#region Margins

		/// <summary>
		/// Padding takes (left, top, right, bottom), so the defaults are left 80, top 30, right 30,
		/// bottom 60. The per-side ints and m_margins start from the same values. Padding is a
		/// struct, so m_margins holds its own copy.
		/// </summary>
		static Padding DefaultMargins = new Padding( 80, 30, 30, 60 );
		internal int		m_iMarginLeft	= DefaultMargins.Left;
		internal int		m_iMarginRight	= DefaultMargins.Right;
		internal int		m_iMarginTop	= DefaultMargins.Top;
		internal int		m_iMarginBottom	= DefaultMargins.Bottom;
		
		/// <summary>
		/// This holds the same values as the four margin ints at construction. The two are separate
		/// fields, so changing one does not change the other.
		/// </summary>
		internal Padding	m_margins		= DefaultMargins;

		#endregion //Margins
#endif

		#region Axes

		internal List<Arction.WinForms.Charting.Axes.AxisY> m_listYAxes = new List<Arction.WinForms.Charting.Axes.AxisY>();
		internal List<Arction.WinForms.Charting.Axes.AxisX> m_listXAxes = new List<Arction.WinForms.Charting.Axes.AxisX>();		

		#endregion //Axes

		#region Annotations

		internal List<AnnotationXY>	m_listAnnotations = new List<AnnotationXY>();

		#endregion //Annotations

		#region Series

		//Point-line series
		internal List<PointLineSeries> m_listPointLineSeries = new List<PointLineSeries>();
		//Freeform point-line series
		internal List<FreeformPointLineSeries> m_listFreeformPointLineSeries = new List<FreeformPointLineSeries>();
		//Samples data series
		internal List<SampleDataSeries> m_listSampleDataSeries = new List<SampleDataSeries>();

		//Stock series
		internal List<StockSeries> m_listStockStickSeries = new List<StockSeries>();

		//Line collections
		internal List<LineCollection> m_listLineCollections = new List<LineCollection>();

		//GridSeries Intensity (Bitmap Grid)
		internal List<IntensityGridSeries> m_listIntensityGridSeries = new List<IntensityGridSeries>();
		//GridSeries Intensity (Mesh)
		internal List<IntensityMeshSeries> m_listIntensityMeshSeries = new List<IntensityMeshSeries>();

		//OHLC series
		internal List<HighLowSeries> m_listHighLowSeries = new List<HighLowSeries>();

		//Area series (highlow/XY)
		internal List<AreaSeries> m_listAreaSeries = new List<AreaSeries>();

		//Constant line series
		internal List<ConstantLine> m_listConstantLineSeries = new List<ConstantLine>();
		//Bands
		internal List<Band> m_listBands = new List<Band>();
		//Bar series
		internal List<BarSeries> m_listBarSeries = new List<BarSeries>();
		//Polygon series
		internal List<PolygonSeries> m_listPolygonSeries = new List<PolygonSeries>();

		#endregion //Series

		#region Crosshair Cursors

		internal List<LineSeriesCursor> m_listCursors = new List<LineSeriesCursor>();

		#endregion //Crosshair Cursors

		#region Chart event markers

		internal List<ChartEventMarker>	m_listChartEventMarkers = new List<ChartEventMarker>();

		#endregion //Chart event markers

		#region GraphBackground

		//Border color of the graph
		internal System.Drawing.Color		m_colorGraphBorder = DefaultColors.GraphBorder;
		internal bool					m_bGraphBordersOverSeries = true;		

		#endregion //GraphBackground

		#region Events

		/// <summary>
		/// Order matters here. Both axes must exist before the Map is built, because the Map
		/// constructor takes the first X and Y axis. The legend box is created after the axes. The
		/// other option objects come first because they do not depend on axes.
		/// </summary>
		private void Init()
		{
			InitAutoLabelLocator();
			InitFillGraph();
			InitBar();
			InitZoomPan();
			InitAxisLayout();

			Arction.WinForms.Charting.Axes.AxisY axisY = AddAxisY();
			Arction.WinForms.Charting.Axes.AxisX axisX = AddAxisX();

			InitLegendBox();

			// This guards against the list being null. [NonSerialized] fields are not restored by
			// serialization, and field initializers do not run in that path.
			if(m_listPersistentRenderingLayers == null)
			{
				m_listPersistentRenderingLayers = new System.Collections.Generic.List<PersistentSeriesRenderingLayerBase>();
			}

			// The map is bound to the first X and Y axis created above, not to axes added later.
			m_map = new Arction.WinForms.Charting.Maps.Map(this, axisX, axisY);
		}


#if ARCTION_004_VIEWXY_EVENTS // second copies: 010 declares these four events (ViewXY.AxesLayoutAndProperties.cs), built once from there
		#region BeforeZooming

		/// <summary>
		/// Occurs when zooming is about to start.
		/// </summary>
		[Description("Zooming is about to start."), Category("Chart")]
		[field: NonSerialized]
		public event BeforeZoomingHandler BeforeZooming;

		#endregion BeforeZooming

		#region BeforePanning

		/// <summary>
		/// Occurs when panning is about to start.
		/// </summary>
		[Description("Panning is about to start."), Category("Chart")]
		[field: NonSerialized]
		public event BeforePanningHandler BeforePanning;

		#endregion BeforePanning

		#region Zoomed

		/// <summary>
		/// Occurs when zooming is ended.
		/// </summary>
		[Category("Chart"), Description("Zooming is ended.")]
		[field: NonSerialized]
		public event ZoomedHandler Zoomed;

		#endregion Zoomed

		#region Panned

		/// <summary>
		/// Occurs when panning is ended.
		/// </summary>
		[Description("Panning is ended."), Category("Chart")]
		[field: NonSerialized]
		public event PannedHandler Panned;

		#endregion Panned
#endif

		#endregion //Events

		#region GraphXY

		#region Events and delegates

		#region Zooming

		#region Implementation

		/// <summary>
		/// Stores mouse coordinates when zooming or panning was started
		/// </summary>
		internal PointInt m_pointMouseZoomStart = new PointInt();
		/// <summary>
		/// Cursor position when zooming or panning was started
		/// </summary>
		internal PointInt			m_pointMouseZoomCurrent = new PointInt();


		/// <summary>
		/// Array of all axis minimums at start of panning
		/// </summary>
		Dictionary<Arction.WinForms.Charting.Axes.AxisBase, double>	m_dictPanStartAxisMinimums = new Dictionary<Arction.WinForms.Charting.Axes.AxisBase, double>();
		/// <summary>
		/// Array of all axis maximums at start of panning
		/// </summary>
		Dictionary<Arction.WinForms.Charting.Axes.AxisBase, double>	m_dictPanStartAxisMaximums = new Dictionary<Arction.WinForms.Charting.Axes.AxisBase, double>();

		/// <summary>
		/// Current mouse position for panning at start
		/// </summary>
		internal PointInt			m_pointPanStart = new PointInt();

		#endregion  //Implementation

		#endregion Zooming

		#endregion Events and delegates

		#region Lists of series for rendering

		/// <summary>
		/// The capacity of 50 only pre-sizes the list. It is not a limit on the number of segments.
		/// </summary>
		[NonSerialized]
		internal System.Collections.Generic.List<A.GH> m_listGraphSegments = new System.Collections.Generic.List<A.GH>(50);

		[NonSerialized]
		internal System.Collections.Generic.List<A.GH> m_listIntensitySegments = new System.Collections.Generic.List<A.GH>(50);

		[NonSerialized]
		internal System.Collections.Generic.List<A.GH> m_listPointLineSegments = new System.Collections.Generic.List<A.GH>(50);

		[NonSerialized]
		internal System.Collections.Generic.List<A.GH> m_listOrderedSegments = new System.Collections.Generic.List<A.GH>(50);

		[NonSerialized]
		internal bool bFirstRenderExecuted = true;

		#endregion

		#region SlideHistory

		/// <summary>
		/// The capacity of 10 is an initial size, not a cap on history depth. Each entry is one
		/// list of range changes, so a single undo step can restore several axes together.
		/// </summary>
		[NonSerialized]
		private Stack<List<RangeChangeInfo>> m_stackRangeHistory = new Stack<List<RangeChangeInfo>>(10);

		#endregion SlideHistory

		#region Background

		private void InitFillGraph()
		{
			m_fillGraph = new Fill(this);
			m_fillGraph.m_color = DefaultColors.GraphBackground;
			m_fillGraph.m_colorGradient = DefaultColors.GraphBackgroundGradient;
			m_fillGraph.m_enumGradientFillType = GradientFill.Linear;
		}

		/// <summary>
		/// A null fill is stored as it is; unlike the bar, zoom and axis-layout setters, no default
		/// is created. A non-null fill is re-owned by this view.
		/// </summary>
		private void SetGraphBackground(Fill fill)
		{
			m_fillGraph = fill;
			if (m_fillGraph != null)
			{
				m_fillGraph.SetSubNodeOwners(this);
			}
		}

		/// <summary>
		/// Background Fill options for the view. Background is the space between the chart and the whole view.
		/// </summary>
		internal Fill m_fillGraph;
		#endregion Background

		#region BarView

		private void InitBar()
		{
			m_barViewOptions = new BarViewOptions(this);
		}

		/// <summary>
		/// Passing null replaces the options with a fresh default, so m_barViewOptions is never
		/// left null by this setter.
		/// </summary>
		private void SetBarViewOptions(BarViewOptions barViewOptions)
		{
			m_barViewOptions = barViewOptions;
			if (m_barViewOptions != null)
			{
				m_barViewOptions.SetSubNodeOwners(this);
			}
			else
			{
				InitBar();
			}
		}

		/// <summary>
		/// Contains options for bars arrangement.
		/// </summary>
		internal BarViewOptions m_barViewOptions;
		#endregion BarView

		#region ZoomPan

		private void InitZoomPan()
		{
			m_zoomPanOptions = new ZoomPanOptions(this);
		}

		/// <summary>
		/// Passing null replaces the options with fresh defaults, so m_zoomPanOptions is never left
		/// null by this setter.
		/// </summary>
		private void SetZoomPanOptions(ZoomPanOptions zoomPanOptions)
		{
			m_zoomPanOptions = zoomPanOptions;
			if (m_zoomPanOptions != null)
			{
				m_zoomPanOptions.SetSubNodeOwners(this);
			}
			else
			{
				InitZoomPan();
			}
		}

		/// <summary>
		/// Zooming and panning options.
		/// </summary>
		internal ZoomPanOptions m_zoomPanOptions;
		#endregion ZoomPan

		#region Axes

		#region AxisY AddAxisY()
		/// <summary>
		/// This creates the list lazily if it is null, then appends, so the new axis always ends up
		/// last in m_listYAxes.
		/// </summary>
		private Arction.WinForms.Charting.Axes.AxisY AddAxisY()
		{
			if (m_listYAxes == null)
			{
				m_listYAxes = new List<Arction.WinForms.Charting.Axes.AxisY>();
			}
			Arction.WinForms.Charting.Axes.AxisY axisY = new Arction.WinForms.Charting.Axes.AxisY(this);
			m_listYAxes.Add(axisY);
			return axisY;
		}

		#endregion AxisY AddAxisY()

		#region AxisX AddAxisX()
		/// <summary>
		/// This creates the list lazily if it is null, then appends, so the new axis always ends up
		/// last in m_listXAxes.
		/// </summary>
		private Arction.WinForms.Charting.Axes.AxisX AddAxisX()
		{
			if (m_listXAxes == null)
			{
				m_listXAxes = new List<Arction.WinForms.Charting.Axes.AxisX>();
			}
			Arction.WinForms.Charting.Axes.AxisX axisX = new Arction.WinForms.Charting.Axes.AxisX(this);
			m_listXAxes.Add(axisX);
			return axisX;
		}
		#endregion AxisX AddAxisX()

		#endregion Axes

		#region AxisLayout

		/// <summary>
		/// Passing null creates a default layout and then calls SAC. A non-null layout is only
		/// re-owned, and SAC is not called in that case.
		/// </summary>
		private void SetAxisLayout(AxisLayout axisLayout)
		{
			m_axisLayout = axisLayout;
			if (m_axisLayout != null)
			{
				m_axisLayout.SetSubNodeOwners(this);
			}
			else
			{
				InitAxisLayout();
				SAC();
			}
		}

		#region private void InitAxisLayout()
		private void InitAxisLayout()
		{
			m_axisLayout = new AxisLayout(this);
		}

		#endregion private void InitAxisLayout()


		#endregion AxisLayout

		#region Autolabeler

		#region InitAutolabeler()

		private void InitAutoLabelLocator()
		{
			m_autoLabelLocator = new AutoLabelLocator(this);
		}
		
		#endregion InitAutolabeler()

		/// <summary>
		/// Passing null replaces the locator with a fresh one, so m_autoLabelLocator is never left
		/// null by this setter.
		/// </summary>
		private void SetAutoLabelLocator(AutoLabelLocator autoLabelLocator)
		{
			m_autoLabelLocator = autoLabelLocator;
			if(m_autoLabelLocator != null)
			{
				m_autoLabelLocator.SetSubNodeOwners(this);
			}
			else
			{
				InitAutoLabelLocator();
			}
		}

		#endregion Autolabeler

		#region Line Series

		/// <summary>
		/// Gets list of all series added into LineSeries, PointLineSeries and FreeformPointLineSeries.
		/// </summary>
		[System.ComponentModel.Description("Gets list of all series added into LineSeries, PointLineSeries and FreeformPointLineSeries.")]
		public System.Collections.Generic.IList<PointLineSeriesBase> GetAllLineSeries()
		{
			System.Collections.Generic.List<PointLineSeriesBase> list = new System.Collections.Generic.List<PointLineSeriesBase>();

			int lCount = m_listSampleDataSeries.Count;
			for (int i = 0; i < lCount; i++)
			{
				list.Add(m_listSampleDataSeries[i]);
			}

			lCount = m_listPointLineSeries.Count;
			for (int i = 0; i < lCount; i++)
			{
				list.Add(m_listPointLineSeries[i]);
			}

			lCount = m_listFreeformPointLineSeries.Count;
			for (int i = 0; i < lCount; i++)
			{
				list.Add(m_listFreeformPointLineSeries[i]);
			}

			return list;
		}

		/// <summary>
		/// Gets list of all series added into LineCollections.
		/// </summary>
		[System.ComponentModel.Description("Gets list of all series added into LineCollections.")]
		public System.Collections.Generic.IList<LineCollection> GetAllLineCollectionSeries()
		{
			System.Collections.Generic.List<LineCollection> list = new System.Collections.Generic.List<LineCollection>();

			int lCount = m_listLineCollections.Count;
			for (int i = 0; i < lCount; i++)
			{
				list.Add(m_listLineCollections[i]);
			}

			return list;
		}

		/// <summary>
		/// Gets list of series added into LineSeries, PointLineSeries and FreeformPointLineSeries, belonging to given X axis.
		/// </summary>
		[System.ComponentModel.Description("Gets list of series added into LineSeries, PointLineSeries and FreeformPointLineSeries, belonging to given X axis.")]
		public System.Collections.Generic.IList<PointLineSeriesBase> GetLineSeriesOfAxisX(Arction.WinForms.Charting.Axes.AxisX axisX)
		{
			System.Collections.Generic.List<PointLineSeriesBase> list = new System.Collections.Generic.List<PointLineSeriesBase>();

			int lCount = m_listSampleDataSeries.Count;
			for (int i = 0; i < lCount; i++)
			{
				SampleDataSeries sampleDataSeries = m_listSampleDataSeries[i];
				// When CB is null, SetSubNodeOwners is called first so the comparison below uses
				// the value it assigns. The getter therefore can change series state. If CB is
				// still null after the call, the series matches only a null axisX.
				if (sampleDataSeries.CB == null)
				{
					sampleDataSeries.SetSubNodeOwners(this);
				}

				if (sampleDataSeries.CB == axisX)
				{
					list.Add(sampleDataSeries);
				}
			}

			lCount = m_listPointLineSeries.Count;
			for (int i = 0; i < lCount; i++)
			{
				PointLineSeries pointLineSeries = m_listPointLineSeries[i];
				// Same ownership step as for sample data series: it is done before the axis
				// comparison.
				if (pointLineSeries.CB == null)
				{
					pointLineSeries.SetSubNodeOwners(this);
				}

				if (pointLineSeries.CB == axisX)
				{
					list.Add(pointLineSeries);
				}
			}

			lCount = m_listFreeformPointLineSeries.Count;
			for (int i = 0; i < lCount; i++)
			{
				FreeformPointLineSeries freeformPointLineSeries = m_listFreeformPointLineSeries[i];
				// Same ownership step as for sample data series: it is done before the axis
				// comparison.
				if (freeformPointLineSeries.CB == null)
				{
					freeformPointLineSeries.SetSubNodeOwners(this);
				}
				if (freeformPointLineSeries.CB == axisX)
				{
					list.Add(freeformPointLineSeries);
				}
			}

			return list;
		}
		#endregion Line Series

		#region Intensity Series

		/// <summary>
		/// Gets list of all series added into IntensityGridSeries and IntensityMeshSeries.
		/// </summary>
		public System.Collections.Generic.IList<IntensitySeriesBase> GetAllIntensitySeries()
		{
			System.Collections.Generic.List<IntensitySeriesBase> list = new System.Collections.Generic.List<IntensitySeriesBase>();

			int lCount = m_listIntensityGridSeries.Count;
			for (int i = 0; i < lCount; i++)
			{
				list.Add(m_listIntensityGridSeries[i]);
			}

			lCount = m_listIntensityMeshSeries.Count;
			for (int i = 0; i < lCount; i++)
			{
				list.Add(m_listIntensityMeshSeries[i]);
			}

			return list;
		}

		/// <summary>
		/// Gets list of series added into IntensityGridSeries and IntensityMeshSeries, belonging to given X axis.
		/// </summary>
		public System.Collections.Generic.IList<IntensitySeriesBase> GetIntensitySeriesOfAxisX(Arction.WinForms.Charting.Axes.AxisX axisX)
		{
			System.Collections.Generic.List<IntensitySeriesBase> list = new System.Collections.Generic.List<IntensitySeriesBase>();

			int lCount = m_listIntensityGridSeries.Count;
			for (int i = 0; i < lCount; i++)
			{
				IntensityGridSeries intensityGridSeries = m_listIntensityGridSeries[i];
				if (intensityGridSeries.CB == null)
				{
					intensityGridSeries.SetSubNodeOwners(this);
				}
				if (intensityGridSeries.CB == axisX)
				{
					list.Add(intensityGridSeries);
				}
			}

			lCount = m_listIntensityMeshSeries.Count;
			for (int i = 0; i < lCount; i++)
			{
				IntensityMeshSeries intensityMeshSeries = m_listIntensityMeshSeries[i];
				if (intensityMeshSeries.CB == null)
				{
					intensityMeshSeries.SetSubNodeOwners(this);
				}
				if (intensityMeshSeries.CB == axisX)
				{
					list.Add(intensityMeshSeries);
				}
			}

			return list;
		}
		#endregion Intensity Series

		#region 2D Data Series
		/// <summary>
		/// Gets list of all series added into LineSeries, PointLineSeries, FreeformPointLineSeries, AreaSeries and HighLowSeries.
		/// </summary>
		[System.ComponentModel.Description("Gets list of all series added into LineSeries, PointLineSeries, FreeformPointLineSeries, AreaSeries and HighLowSeries.")]
		public System.Collections.Generic.IList<PointLineSeriesBase> Get2DDataSeries()
		{
			System.Collections.Generic.List<PointLineSeriesBase> list = new System.Collections.Generic.List<PointLineSeriesBase>();

			int lCount = m_listSampleDataSeries.Count;
			for (int i = 0; i < lCount; i++)
			{
				list.Add(m_listSampleDataSeries[i]);
			}

			lCount = m_listPointLineSeries.Count;
			for (int i = 0; i < lCount; i++)
			{
				list.Add(m_listPointLineSeries[i]);
			}

			lCount = m_listFreeformPointLineSeries.Count;
			for (int i = 0; i < lCount; i++)
			{
				list.Add(m_listFreeformPointLineSeries[i]);
			}

			lCount = m_listHighLowSeries.Count;
			for (int i = 0; i < lCount; i++)
			{
				list.Add(m_listHighLowSeries[i]);
			}

			lCount = m_listAreaSeries.Count;
			for (int i = 0; i < lCount; i++)
			{
				list.Add(m_listAreaSeries[i]);
			}

			return list;
		}

		#endregion 2D Data Series

		#region HighLowSeries
		/// <summary>
		/// Get list of all highlow series.
		/// </summary>
		[System.ComponentModel.Description("Get list of all highlow series.")]
		public System.Collections.Generic.IList<HighLowSeriesBase> GetAllHighLowSeries()
		{
			System.Collections.Generic.List<HighLowSeriesBase> list = new System.Collections.Generic.List<HighLowSeriesBase>();

			int lCount = m_listHighLowSeries.Count;
			for (int i = 0; i < lCount; i++)
			{
				list.Add(m_listHighLowSeries[i]);
			}

			lCount = m_listAreaSeries.Count;
			for (int i = 0; i < lCount; i++)
			{
				list.Add(m_listAreaSeries[i]);
			}

			return list;
		}

		/// <summary>
		/// Get list of highlow series belonging to given X axis
		/// </summary>
		[System.ComponentModel.Description("Get list of highlow series belonging to given X axis")]
		public System.Collections.Generic.IList<HighLowSeriesBase> GetHighLowSeriesOfAxisX(Arction.WinForms.Charting.Axes.AxisX axisX)
		{
			System.Collections.Generic.List<HighLowSeriesBase> list = new System.Collections.Generic.List<HighLowSeriesBase>();

			int lCount = m_listHighLowSeries.Count;
			for (int i = 0; i < lCount; i++)
			{
				HighLowSeries highLowSeries = m_listHighLowSeries[i];
				if (highLowSeries.CB == null)
				{
					highLowSeries.SetSubNodeOwners(this);
				}
				if (highLowSeries.CB == axisX)
				{
					list.Add(highLowSeries);
				}
			}

			lCount = m_listAreaSeries.Count;
			for (int i = 0; i < lCount; i++)
			{
				AreaSeries areaSeries = m_listAreaSeries[i];
				if (areaSeries.CB == null)
				{
					areaSeries.SetSubNodeOwners(this);
				}
				if (areaSeries.CB == axisX)
				{
					list.Add(areaSeries);
				}
			}

			return list;
		}


		#endregion HighLowSeries

		#region Mouse operations deltax deltay


		#region MouseOverGraph()
		/// <summary>
		/// Finds out if the given mouse coordinate is over graph area.
		/// </summary>
		/// <param name="x">x coordinate </param>
		/// <param name="y">y coordinate</param>
		[Description("Finds out if the given mouse coordinate is over graph area")]
		public bool IsMouseOverGraphArea(int x, int y)
		{
			return MouseOverGraph(x, y);
		}
		#endregion MouseOverGraph()

		#endregion Mouse operations deltax deltay

		#region GetAll2DSeries()
		/// <summary>
		/// Gets all series
		/// </summary>
		[System.ComponentModel.Description("Gets all series")]
		public System.Collections.Generic.IList<SeriesBaseXY> GetAll2DSeries()
		{
			System.Collections.Generic.List<SeriesBaseXY> list = new System.Collections.Generic.List<SeriesBaseXY>();

			int lCount = m_listFreeformPointLineSeries.Count;
			for (int i = 0; i < lCount; i++)
			{
				list.Add(m_listFreeformPointLineSeries[i]);
			}

			lCount = m_listPointLineSeries.Count;
			for (int i = 0; i < lCount; i++)
			{
				list.Add(m_listPointLineSeries[i]);
			}

			lCount = m_listSampleDataSeries.Count;
			for (int i = 0; i < lCount; i++)
			{
				list.Add(m_listSampleDataSeries[i]);
			}

			lCount = m_listLineCollections.Count;
			for (int i = 0; i < lCount; i++)
			{
				list.Add(m_listLineCollections[i]);
			}

			lCount = m_listConstantLineSeries.Count;
			for (int i = 0; i < lCount; i++)
			{
				list.Add(m_listConstantLineSeries[i]);
			}

			lCount = m_listBarSeries.Count;
			for (int i = 0; i < lCount; i++)
			{
				list.Add(m_listBarSeries[i]);
			}
			lCount = m_listBands.Count;
			for (int i = 0; i < lCount; i++)
			{
				list.Add(m_listBands[i]);
			}
			lCount = m_listStockStickSeries.Count;
			for (int i = 0; i < lCount; i++)
			{
				list.Add(m_listStockStickSeries[i]);
			}
			lCount = m_listHighLowSeries.Count;
			for (int i = 0; i < lCount; i++)
			{
				list.Add(m_listHighLowSeries[i]);
			}
			lCount = m_listAreaSeries.Count;
			for (int i = 0; i < lCount; i++)
			{
				list.Add(m_listAreaSeries[i]);
			}

			lCount = m_listIntensityGridSeries.Count;
			for (int i = 0; i < lCount; i++)
			{
				list.Add(m_listIntensityGridSeries[i]);
			}

			lCount = m_listIntensityMeshSeries.Count;
			for (int i = 0; i < lCount; i++)
			{
				list.Add(m_listIntensityMeshSeries[i]);
			}
			lCount = m_listPolygonSeries.Count;
			for (int i = 0; i < lCount; i++)
			{
				list.Add(m_listPolygonSeries[i]);
			}
			return list;
		}
		#endregion GetAll2DSeries()

		#endregion //GraphXY

		#region GraphLegend

		/// <summary>
		/// A null legend box is stored as it is. JRB runs in both cases, whether the new value is
		/// null or not.
		/// </summary>
		private void SetLegendBox(LegendBoxXY legendBox)
		{
			m_legendBox = legendBox;
			if (m_legendBox != null)
			{
				m_legendBox.SetSubNodeOwners(this);
			}
			JRB();
		}

		#region InitLegendBox()
		/// <summary>
		/// Any existing legend box is disposed before it is replaced, so calling this again does
		/// not leave the old box undisposed.
		/// </summary>
		private void InitLegendBox()
		{
			if (m_legendBox != null)
			{
				m_legendBox.Dispose();
			}
			this.m_legendBox = new LegendBoxXY(this);

			// The default offset is X = -50, Y = -100.
			this.m_legendBox.m_offset.m_iX = -50;
			this.m_legendBox.m_offset.m_iY = -100;
		}
		#endregion InitLegendBox()

		#endregion //GraphLegend
	}
	#endregion XY View
}
