namespace Arction.Wpf.Charting.Views.ViewXY
{
    #region Using

    using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Diagnostics;
	using System.Drawing;

	using Arction.RenderingDefinitions;
	using Arction.Wpf.Charting;
	using Arction.Wpf.Charting.Annotations;
	using Arction.Wpf.Charting.Axes;
	using Arction.Wpf.Charting.EventMarkers;
    using Arction.Wpf.Charting.SeriesXY;
	using Arction.Wpf.Charting.TypeConverters;
    using Arction.Wpf.Charting.Maps;

    #endregion

	[Serializable, TypeConverter(typeof(GeneralTypeConverter))]
	[Description("XY graph view. Allows super-fast data visualization in XY graph.")]
	public partial class ViewXY : View2D
	{
        #region PRIVATE FIELDS

        /// <summary>
        /// Sequence number taken from s_iViewXYCounter when the view is built. Distinct views get
        /// distinct values as long as the counter does not wrap.
        /// </summary>
        internal int d_IdViewXY;
        /// <summary>
        /// Shared by every ViewXY instance. Only InitializeViewXY advances it, one step per
        /// constructed view.
        /// </summary>
        internal static int s_iViewXYCounter;

		/// <summary>
		/// Y axis count for previous timer round.
		/// </summary>
		internal int m_iPreviousTimerRoundYAxisCount;

		/// <summary>
		/// X axis count for previous timer round.
		/// </summary>
		internal int m_iPreviousTimerRoundXAxisCount;

		/// <summary>
		/// Provides current zoom slope for ViewXY.
		/// </summary>
		[NonSerialized]
		internal int m_iZoomSlope;

		/// <summary>
		/// Provides current pan offset for ViewXY.
		/// </summary>
		[NonSerialized]
		internal int m_iPanOffset;

		/// <summary>
		/// Defines zoom and pan operator settings.
		/// </summary>
		internal ZoomPanOptions m_zoomPanOptions = null;

		/// <summary>
		/// Is zoom rectangle being drawn on mouse down.
		/// </summary>
		[NonSerialized]
		internal bool m_bZoomRectangleDrawing;

		/// <summary>
		/// First zoom process done while zooming.
		/// </summary>
		[NonSerialized]
		internal bool m_bFirstZoomDone;

		/// <summary>
		/// Line segment information for currently rendered line segment. Used for polyline rendering optimization.
		/// </summary>
		[NonSerialized]
		internal GraphSegmentInfo m_currentLineSegment;

		/// <summary>
		/// Actual datapertixelY conversion constant.
		/// </summary>
		[NonSerialized]
		internal float m_fDataPerPixelY;

		/// <summary>
		/// Actual back buffer rectangle on end render.
		/// </summary>
		[NonSerialized]
		internal Rectangle m_rectBackBuffer;

		/// <summary>
		/// Actual GDIBitmap render rectangle on end render.
		/// </summary>
		[NonSerialized]
		internal Rectangle m_rectGdiBitmap;

		/// <summary>
		/// Provides information if AxisY labels are placed on the bar.
		/// </summary>
		[NonSerialized]
		internal bool m_bAxisYLabelsOnBar;

		/// <summary>
		/// Holds all the property settings of the <see cref="ViewXY.BarViewOptions" />.
		/// </summary>		
		internal BarViewOptions m_barViewOptions = null;

        /// <summary>
        /// Holds all the property settings of the <see cref="ViewXY.AxisLayout" />.
        /// </summary>		
        internal AxisLayout m_axisLayout = null;

		/// <summary>
		/// Gets or sets whether old series data is dropped when rendering LightningChart.
		/// Useful for memory management in a data logger.
		/// </summary>
		internal bool m_bDropOldSeriesData = false;

        /// <summary>
        /// Gets or sets whether old event markers are dropped when drawing LightningChart.
        /// Useful for memory management in a data logger.
        /// </summary>
        internal bool m_bDropOldEventMarkers = false;

		/// <summary>
		/// Holds actual data render X offset from visible grid. Offset is adjusted automatically by attaching some series to last bar.
		/// </summary>
		[NonSerialized]
		internal int m_iDataRenderOffsetX;

		/// <summary>
		/// Holds actual data render X offset from visible grid. 
		/// </summary>
		[NonSerialized]
		internal int m_iGridRenderOffsetX;

		/// <summary>
		/// Map object.
		/// </summary>
		internal Map m_map;

		/// <summary>
		/// Provides auto-shift feature for overlapping AxisX labels.
		/// </summary>
		internal AutoLabelLocator m_autoLabelLocator;

		/// <summary>
		/// Whether legend boxes are spaced automatically.
		/// </summary>
		internal bool m_bAutoSpaceLegendBoxes;

		/// <summary>
		/// Holds map item info during drawing
		/// </summary>
		[NonSerialized]
		internal MapItem[][] m_mapItems;

		[NonSerialized]
        internal Line[][] m_mapLines;

		/// <summary>
		/// Holds series info during intensity series drawing
		/// </summary>
		[NonSerialized]
        private SeriesBaseXY m_renderedSeries = null;

		[NonSerialized]
		private Arction.RenderingDefinitions.PointFloat m_pointTemp1;

		[NonSerialized]
		private Arction.RenderingDefinitions.PointFloat m_pointTemp2;

        [NonSerialized]
        private Arction.RenderingDefinitions.PointFloat m_pointTemp3;

        [NonSerialized]
        private Arction.RenderingDefinitions.PointFloat m_pointTemp4;

		/// <summary>
		/// Holds min and max physical Y values for rendered Y axis during intensity series drawing
		/// </summary>		 
		[NonSerialized]
		internal AxisY m_renderedAxisY;

		/// <summary>
		/// Holds min and max physical X values for rendered X axis during intensity series drawing
		/// </summary>		 
		[NonSerialized]
		internal AxisX m_renderedAxisX;

		/// <summary>
		/// Holds whether should we draw markers or lines
		/// </summary>     
		[NonSerialized]
        private bool m_bDrawMarkers = false;

		/// <summary>
		/// Holds whether should we draw intensity mesh shapes
		/// </summary>     
		[NonSerialized]
        private bool m_bDrawMeshShapes = false;

        /// <summary>
        /// Holds how many visible series exists.
        /// </summary>
		internal int m_iCountVisibleSeries;

		/// <summary>
		/// Holds when last title rotation change occurred.
		/// </summary>
        [NonSerialized]
        internal int m_iLastTitleRotationChange;

		/// <summary>
		/// NonSerialized keeps event subscribers out of the serialized view. The same applies to
		/// the panning, zoomed and panned handlers below.
		/// </summary>
		[NonSerialized]
		private ViewXY.BeforeZoomingEventHandler m_beforeZoomingHandler;

		[NonSerialized]
		private ViewXY.BeforePanningEventHandler m_beforePanningHandler;

		[NonSerialized]
		private ViewXY.ZoomedEventHandler m_zoomedHandler;

		[NonSerialized]
		private ViewXY.PannedEventHandler m_pannedHandler;

		/// <summary>
		/// Holds start point where mouse down operation was initiated
		/// </summary>        
		internal PointInt m_pointMouseZoomStart = default(PointInt);

		/// <summary>
		/// Holds current mouse point where mouse was moved
		/// </summary>        
		internal PointInt m_pointMouseZoomCurrent = default(PointInt);

		/// <summary>
		/// Holds start point where mouse panning operation was initiated
		/// </summary>        
		internal PointInt m_pointPanStart = default(PointInt);

        /// <summary>
        /// List<RangeChangeInfo> contains range change info for every axis when ViewXY was zoomed. 
        /// Used to read previous ViewXY zoom and pan axis positions.
        /// </summary>
		[NonSerialized]
        private Stack<List<RangeChangeInfo>> m_zoomHistory = new Stack<List<RangeChangeInfo>>(10);

		/// <summary>
		/// Used internally for random line color generation.
		/// </summary>
		private Random m_randomizer = new Random();

        /// <summary>
        /// Holds list of series that use SeriesRenderingLayer object for rendering.
        /// </summary>
		[NonSerialized]
		internal List<PersistentSeriesRenderingLayerBase> m_listPersistentRenderingLayers = new List<PersistentSeriesRenderingLayerBase>();
 
		/// <summary>
		/// The capacity of 50 only presizes the list, which grows past that as needed. The same
		/// holds for the top, right and bottom lists.
		/// </summary>
		[NonSerialized]
        internal List<BatchTextDrawItem> m_textDrawItemsLeft = new List<BatchTextDrawItem>(50);

        [NonSerialized]
        internal List<BatchTextDrawItem> m_textDrawItemsTop = new List<BatchTextDrawItem>(50);

        [NonSerialized]
        internal List<BatchTextDrawItem> m_textDrawItemsRight = new List<BatchTextDrawItem>(50);

        [NonSerialized]
        internal List<BatchTextDrawItem> m_textDrawItemsBottom = new List<BatchTextDrawItem>(50);

		/// <summary>
		/// Stores auto-protrude status after ProtrudingRangesCalculator.ProcessProtrudeAxes is executed
		/// </summary>
		[NonSerialized]
		internal bool m_bAutoProtrudeStatus = true;

		/// <summary>
		/// Gets or sets whether graph border lines (left, top, right, bottom) are rendered 
		/// over the series, rather than below.
		/// </summary>
		[Obsolete]
		internal bool m_bGraphBordersOverSeries = true;

		/// <summary>
		/// Holds stopwatch for render monitoring.
		/// </summary>
		[NonSerialized]
        private Stopwatch m_renderStopwatch = new Stopwatch();

        /// <summary>
        /// Holds a list of assigned AxisX objects.
        /// </summary>
		internal List<AxisX> m_listXAxes = new List<AxisX>();

        /// <summary>
        /// Holds a list of assigned AxisY objects.
        /// </summary>
		internal List<AxisY> m_listYAxes = new List<AxisY>();

        /// <summary>
		///  Holds a list of assigned AnnotationXY objects.
		/// </summary>
		internal List<AnnotationXY> m_listAnnotations = new List<AnnotationXY>();
        
        /// <summary>
		/// Holds a list of assigned PointLineSeries objects.
		/// </summary>
		internal List<PointLineSeries> m_listPointLineSeries = new List<PointLineSeries>();

        /// <summary>
		/// Holds a list of assigned FreeformPointLineSeries objects.
		/// </summary>
		internal List<FreeformPointLineSeries> m_listFreeformPointLineSeries = new List<FreeformPointLineSeries>();

        /// <summary>
		/// Holds a list of assigned SampleDataSeries objects.
		/// </summary>
		internal List<SampleDataSeries> m_listSampleDataSeries = new List<SampleDataSeries>();

        /// <summary>
		/// Holds a list of assigned StockSeries objects.
		/// </summary>
		internal List<StockSeries> m_listStockStickSeries = new List<StockSeries>();

        /// <summary>
		/// Holds a list of assigned LineCollection objects.
		/// </summary>
		internal List<LineCollection> m_listLineCollections = new List<LineCollection>();

        /// <summary>
		/// Holds a list of assigned IntensityGridSeries objects.
		/// </summary>
		internal List<IntensityGridSeries> m_listIntensityGridSeries = new List<IntensityGridSeries>();

        /// <summary>
		/// Holds a list of assigned IntensityMeshSeries objects.
		/// </summary>
		internal List<IntensityMeshSeries> m_listIntensityMeshSeries = new List<IntensityMeshSeries>();

        /// <summary>
		/// Holds a list of assigned HighLowSeries objects.
		/// </summary>
		internal List<HighLowSeries> m_listHighLowSeries = new List<HighLowSeries>();

        /// <summary>
		/// Holds a list of assigned AreaSeries objects.
		/// </summary>
		internal List<AreaSeries> m_listAreaSeries = new List<AreaSeries>();

        /// <summary>
		/// Holds a list of assigned ConstantLine objects.
		/// </summary>
		internal List<ConstantLine> m_listConstantLineSeries = new List<ConstantLine>();

        /// <summary>
		/// Holds a list of assigned Band objects.
		/// </summary>
		internal List<Band> m_listBands = new List<Band>();

        /// <summary>
		/// Holds a list of assigned BarSeries objects.
		/// </summary>
		internal List<BarSeries> m_listBarSeries = new List<BarSeries>();

        /// <summary>
		/// Holds a list of assigned PolygonSeries objects.
		/// </summary>
		internal List<PolygonSeries> m_listPolygonSeries = new List<PolygonSeries>();

        /// <summary>
		/// Holds a list of assigned LineSeriesCursor objects.
		/// </summary>
		internal List<LineSeriesCursor> m_listCursors = new List<LineSeriesCursor>();

        /// <summary>
		/// Holds a list of assigned EventMarker objects.
		/// </summary>
		internal List<ChartEventMarker> m_listChartEventMarkers = new List<ChartEventMarker>();

		/// <summary>
		/// Holds a list of assigned LegendBoxXY objects.
		/// </summary>
		internal List<LegendBoxXY> m_listLegendBoxes;

        #endregion

        #region OPERATORS

        /// <summary>
        /// An explicit static constructor, even an empty one, keeps the type from being marked
        /// beforefieldinit. Static fields are then set up exactly at the first use of the type, not
        /// at some earlier point.
        /// </summary>
        static ViewXY()
        {
        }

        #endregion

        #region PUBLIC METHODS

		/// <summary>
		/// Constructor.
		/// </summary>
		public ViewXY() :
			base()
		{
			// Both constructors run the same setup once the base constructor has finished.
			InitializeViewXY();
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		public ViewXY(LightningChart owner) :
			base(owner)
		{
			InitializeViewXY();
		}
        #endregion

        #region PRIVATE METHODS

		/// <summary>
		/// Constructor.
		/// </summary>
		private void InitializeViewXY()
		{
            // Each view takes the current value of the static counter and then advances it, so the
            // first view built in the process gets 0 and later ones get 1, 2 and so on. The
            // counter is shared by all ViewXY instances and is never reset here.
            d_IdViewXY = s_iViewXYCounter++;

			// Option objects are created before the axes. Each Create method disposes any object
			// it already holds before making a new one, so this sequence can run on an instance
			// that already has them.
			CreateZoomPanOptions();
			CreateAutoLabelLocator();
			CreateBarViewOptions();
			CreateAxisLayout();
			CreateMarginBorder();

			// The Y axis is created before the X axis. Each call appends to its list, so on a
			// fresh view the defaults sit at index 0 of m_listYAxes and m_listXAxes.
			AxisY axisY = CreateDefaultAxisY();
			AxisX axisX = CreateDefaultAxisX();

			// Any previous map is disposed before it is replaced, so its resources are not left
			// behind.
			if (m_map != null)
				m_map.Dispose();

			// The map is bound to the two default axes made just above, so they must exist before
			// this line.
			m_map = new Map(this, axisX, axisY);

			// The new main legend box is built before the old boxes are disposed. After this block
			// the list holds only this box, at index 0.
			LegendBoxXY legendBoxMain = new LegendBoxXY(this);
			ExtensionsClass.DisposeAll<LegendBoxXY>(m_listLegendBoxes);
			m_listLegendBoxes = new List<LegendBoxXY>();
			m_listLegendBoxes.Add(legendBoxMain);

			// Replaces the list made by the field initializer with a new empty one, so no layer
			// from an earlier setup remains.
			m_listPersistentRenderingLayers = new List<PersistentSeriesRenderingLayerBase>();
		}

		/// <summary>
		/// Invokes onpropertychanged method
		/// </summary>
		internal override void InvokePropertyChanged()
		{
			// The view's own change is raised before its children are notified.
			base.InvokePropertyChanged();
			this.InvokeChildPropertyChanged();
		}

		/// <summary>
		/// Disposes any options already held before replacing them, so repeated calls leave only
		/// the newest object.
		/// </summary>
		protected override void CreateZoomPanOptions()
		{
			if (this.m_zoomPanOptions != null)
			{
				this.m_zoomPanOptions.Dispose();
			}
			this.m_zoomPanOptions = new ZoomPanOptions(this);
            
		}

		private void CreateAutoLabelLocator()
		{
			// remove any old ones
			if (m_autoLabelLocator != null)
			{
				m_autoLabelLocator.Dispose();
			}
			m_autoLabelLocator = new AutoLabelLocator(this);
		}

		private void CreateBarViewOptions()
		{
            if (m_barViewOptions != null)
            {
                m_barViewOptions.Dispose();
            }
            m_barViewOptions = new BarViewOptions(this);
		}

		private void CreateMarginBorder()
		{
			// remove any old ones
			if (m_tbMarginBorder != null)
			{
				m_tbMarginBorder.Dispose();
			}
			m_tbMarginBorder = new ThinBorderXY(this);
		}

		/// <summary>
		/// Appends rather than replaces: each call adds one more Y axis to m_listYAxes and returns
		/// it. The list is recreated only if it has been set to null.
		/// </summary>
		private AxisY CreateDefaultAxisY()
		{
			if (m_listYAxes == null)
			{
				m_listYAxes = new List<AxisY>();
			}

			AxisY YAxis = new AxisY(this);
			m_listYAxes.Add(YAxis);
			return YAxis;
		}

		/// <summary>
		/// Appends rather than replaces: each call adds one more X axis to m_listXAxes and returns
		/// it. The list is recreated only if it has been set to null.
		/// </summary>
		private AxisX CreateDefaultAxisX()
		{
			if (m_listXAxes == null)
			{
				m_listXAxes = new List<AxisX>();
			}

			AxisX XAxis = new AxisX(this);
			m_listXAxes.Add(XAxis);
			return XAxis;
		}

		private void CreateAxisLayout()
		{
			// remove any old ones
			if (m_axisLayout != null)
			{
				m_axisLayout.Dispose();
			}
			m_axisLayout = new AxisLayout(this);
		}

		/// <summary>
		/// Gets the assigned ZoomPan options for ViewXY.
		/// </summary>        
		internal ZoomPanOptions LocalZoomPanOptions
		{
			get
			{
				return this.m_zoomPanOptions;
			}
		}

		/// <summary>
		/// Sets the assigned AxisLayout for ViewXY.
		/// </summary>        
		private void SetAxisLayout(AxisLayout A)
		{
			// The old layout is disposed only when a different object is assigned, so assigning
			// the same instance again keeps it alive. A null argument is replaced by a new default
			// layout.
			if (this.m_axisLayout != null && this.m_axisLayout != A)
			{
				this.m_axisLayout.Dispose();
			}
            this.m_axisLayout = A;
			if (this.m_axisLayout != null)
			{
				// Re-parents the assigned layout to this view.
				this.m_axisLayout.SetOwner(this);
			}
			else
			{
				this.CreateAxisLayout();
				// Only the axis layout setter refreshes the layout after falling back to a
				// default. The other setters do not.
				this.UpdateAxisLayout();
			}
		}

		/// <summary>
		/// Sets the assigned BarViewOptions for ViewXY.
		/// </summary>        
		private void SetBarViewOptions(BarViewOptions A)
		{
			// Same rule as SetAxisLayout: the held object is disposed only if a different one
			// comes in, and null falls back to a new default.
			if (this.m_barViewOptions != null && this.m_barViewOptions != A)
			{
				this.m_barViewOptions.Dispose();
			}
			this.m_barViewOptions = A;
			if (this.m_barViewOptions != null)
			{
				this.m_barViewOptions.SetOwner(this);
			}
			else
			{
				this.CreateBarViewOptions();
			}
		}

		/// <summary>
		/// Sets the assigned ThinBorderXY settings object for 
		/// ViewXY for axis&series margin border drawing.
		/// </summary>        
		private void SetMarginBorder(ThinBorderXY A)
		{
			// Same rule as SetAxisLayout: the old border is disposed only when a different one is
			// assigned, and null creates a new default border.
			if (this.m_tbMarginBorder != null && this.m_tbMarginBorder != A)
			{
				this.m_tbMarginBorder.Dispose();
			}
			this.m_tbMarginBorder = A;
			if (this.m_tbMarginBorder != null)
			{
				this.m_tbMarginBorder.SetOwner(this);
			}
			else
			{
				this.CreateMarginBorder();
			}
		}

		/// <summary>
		/// Sets the assigned AutoLabelLocator options for ViewXY.
		/// </summary>     
		private void SetAutoLabelLocator(AutoLabelLocator A)
		{
			// Same rule as SetAxisLayout: the old locator is disposed only when a different one is
			// assigned, and null creates a new default locator.
			if (this.m_autoLabelLocator != null && this.m_autoLabelLocator != A)
			{
				this.m_autoLabelLocator.Dispose();
			}
			this.m_autoLabelLocator = A;
			if (this.m_autoLabelLocator != null)
			{
				this.m_autoLabelLocator.SetOwner(this);
			}
			else
			{
				this.CreateAutoLabelLocator();
			}
		}

		/// <summary>
		/// Sets the assigned ZoomPan options for ViewXY.
		/// </summary>     
		private void SetZoomPanOptions(ZoomPanOptions A)
		{
			// Same rule as SetAxisLayout: the old options are disposed only when a different
			// object is assigned, and null creates new default options.
			if (this.m_zoomPanOptions != null && this.m_zoomPanOptions != A)
			{
				this.m_zoomPanOptions.Dispose();
			}
			this.m_zoomPanOptions = A;
			if (this.m_zoomPanOptions != null)
			{
				this.m_zoomPanOptions.SetOwner(this);
			}
			else
			{
				this.CreateZoomPanOptions();
			}
		}

        #endregion
 
        #region PUBLIC API

		/// <summary>
		/// Gets list of all series added into LineSeries, PointLineSeries and FreeformPointLineSeries.
		/// </summary>
        [Description("Gets list of all series added into LineSeries, PointLineSeries and FreeformPointLineSeries.")]
		public IList<PointLineSeriesBase> GetAllLineSeries()
		{
            List<PointLineSeriesBase> itemsBase = new List<PointLineSeriesBase>();

            // A null list counts as empty. The result order is sample data, point line, then
            // freeform series.
            int SampleDataSeriesCount = (this.m_listSampleDataSeries != null) ? this.m_listSampleDataSeries.Count : 0;
            for (int i = 0; i < SampleDataSeriesCount; i++)
            {
                SampleDataSeries s = this.m_listSampleDataSeries[i];
                itemsBase.Add(s);
            }

            int PointLineSeriesCount = (this.m_listPointLineSeries != null) ? this.m_listPointLineSeries.Count : 0;
            for (int i = 0; i < PointLineSeriesCount; i++)
		    {
                PointLineSeries s = this.m_listPointLineSeries[i];
                itemsBase.Add(s);
		    }

            int FreeformPointLineSeriesCount = (this.m_listFreeformPointLineSeries != null) ? this.m_listFreeformPointLineSeries.Count : 0;
            for (int i = 0; i < FreeformPointLineSeriesCount; i++)
            {
                FreeformPointLineSeries s = this.m_listFreeformPointLineSeries[i];
                itemsBase.Add(s);
            }
			return itemsBase;
		}

		/// <summary>
		/// Gets list of all series added into LineCollections.
		/// </summary>
        [Description("Gets list of all series added into LineCollections.")]		
        public IList<LineCollection> GetAllLineCollectionSeries()
		{
            // Returns a new list, so adding to or removing from it leaves the view's collection
            // unchanged.
            List<LineCollection> itemsBase = new List<LineCollection>(); 
            int LineCollectionsCount = (this.m_listLineCollections != null) ? this.m_listLineCollections.Count : 0;
			for (int i = 0; i < LineCollectionsCount; i++)
			{
                LineCollection s = this.m_listLineCollections[i];
                itemsBase.Add(s);
			}
			return itemsBase;
		}

		/// <summary>
		/// Gets list of series added into LineSeries, PointLineSeries and FreeformPointLineSeries, belonging to given X axis.
		/// </summary>
        [Description("Gets list of series added into LineSeries, PointLineSeries and FreeformPointLineSeries, belonging to given X axis.")]
		public IList<PointLineSeriesBase> GetLineSeriesOfAxisX(AxisX axisX)
		{
            // The result order is sample data, point line, then freeform series, each kind kept in
            // its list order.
            List<PointLineSeriesBase> itemsBase = new List<PointLineSeriesBase>(); 
            int SampleDataSeriesCount = (this.m_listSampleDataSeries != null) ? this.m_listSampleDataSeries.Count : 0;
            for (int i = 0; i < SampleDataSeriesCount; i++)
            {
                SampleDataSeries s = this.m_listSampleDataSeries[i];
                // A series with no X axis gets SetOwner(this) first, so this query changes such
                // series as a side effect. Matching is by reference, so a null axisX returns only
                // the series whose AxisX is still null after that step.
                if (s.AxisX == null)
                {
                    s.SetOwner(this);
                }
                if (s.AxisX == axisX)
                {
                    itemsBase.Add(s);
                }
            }

            int PointLineSeriesCount = (this.m_listPointLineSeries != null) ? this.m_listPointLineSeries.Count : 0;
            for (int i = 0; i < PointLineSeriesCount; i++)
            {
                PointLineSeries s = this.m_listPointLineSeries[i];
                if (s.AxisX == null)
                {
                    s.SetOwner(this);
                }
                if (s.AxisX == axisX)
                {
                    itemsBase.Add(s);
                }
            }

            int FreeformPointLineSeriesCount = (this.m_listFreeformPointLineSeries != null) ? this.m_listFreeformPointLineSeries.Count : 0;
            for (int i = 0; i < FreeformPointLineSeriesCount; i++)
            {
                FreeformPointLineSeries s = this.m_listFreeformPointLineSeries[i];
                if (s.AxisX == null)
                {
                    s.SetOwner(this);
                }
                if (s.AxisX == axisX)
                {
                    itemsBase.Add(s);
                }
            }
            return itemsBase;
		        }

        /// <summary>
		/// Gets all intensity series (grid/mesh) added into seriescollection.
		/// </summary>
		public IList<IntensitySeriesBase> GetAllIntensitySeries()
		{
            // Grid series come first, then mesh series. A null list counts as empty.
            List<IntensitySeriesBase> itemsBase = new List<IntensitySeriesBase>();

			int intensityGridSeriesCount = (this.m_listIntensityGridSeries != null) ? this.m_listIntensityGridSeries.Count : 0;
			for (int i = 0; i < intensityGridSeriesCount; i++)
			{
				IntensityGridSeries s = this.m_listIntensityGridSeries[i];
                itemsBase.Add(s);
			}

			int intensityMeshSeriesCount = (this.m_listIntensityMeshSeries != null) ? this.m_listIntensityMeshSeries.Count : 0;
			for (int i = 0; i < intensityMeshSeriesCount; i++)
			{
				IntensityMeshSeries s = this.m_listIntensityMeshSeries[i];
                itemsBase.Add(s);
			}
			return itemsBase;
		}

		/// <summary>
		/// Method that returns all intensity series added to LegendBox.
		/// </summary>
		internal IList<IntensitySeriesBase> GetIntensitySeriesOfLegendBox(int A)
		{
            List<IntensitySeriesBase> list = new List<IntensitySeriesBase>();

			// A null series list counts as empty.
			int B = (this.m_listIntensityGridSeries != null) ? this.m_listIntensityGridSeries.Count : 0;
			for (int i = 0; i < B; i++)
			{
				// Matches on the stored legend box index only. Grid series come before mesh series
				// in the result, and an index that no series uses gives an empty list.
				if (this.m_listIntensityGridSeries[i].m_iLegendBoxIndex == A)
				{
					list.Add(this.m_listIntensityGridSeries[i]);
				}
			}

			int C = (this.m_listIntensityMeshSeries != null) ? this.m_listIntensityMeshSeries.Count : 0;
			for (int i = 0; i < C; i++)
			{
				if (this.m_listIntensityMeshSeries[i].m_iLegendBoxIndex == A)
				{
					list.Add(this.m_listIntensityMeshSeries[i]);
				}
			}

			return list;
		}

		/// <summary>
		/// Gets all intensity series (grid/mesh) added into seriescollection belonging to given X axis.
		/// </summary>
		public IList<IntensitySeriesBase> GetIntensitySeriesOfAxisX(AxisX axisX)
		{
            List<IntensitySeriesBase> itemsBase = new List<IntensitySeriesBase>();  

            int IntensityGridSeriesCount = (this.m_listIntensityGridSeries != null) ? this.m_listIntensityGridSeries.Count : 0;
            for (int i = 0; i < IntensityGridSeriesCount; i++)
            {
                IntensityGridSeries s = this.m_listIntensityGridSeries[i];
                // Same rule as GetLineSeriesOfAxisX: a series without an X axis is given this view
                // as owner before the reference comparison.
                if (s.AxisX == null)
                {
                    s.SetOwner(this);
                }
                if (s.AxisX == axisX)
                {
                    itemsBase.Add(s);
                }
            }

            int IntensityMeshSeriesCount = (this.m_listIntensityMeshSeries != null) ? this.m_listIntensityMeshSeries.Count : 0;
            for (int i = 0; i < IntensityMeshSeriesCount; i++)
            {
                IntensityMeshSeries s = this.m_listIntensityMeshSeries[i];
                if (s.AxisX == null)
                {
                    s.SetOwner(this);
                }
                if (s.AxisX == axisX)
                {
                    itemsBase.Add(s);
                }
            }
			return itemsBase;
		}

		/// <summary>
		/// Gets list of all series added into LineSeries, PointLineSeries, FreeformPointLineSeries, AreaSeries and HighLowSeries.
		/// </summary>
        [Description("Gets list of all series added into LineSeries, PointLineSeries, FreeformPointLineSeries, AreaSeries and HighLowSeries.")]
		public IList<PointLineSeriesBase> Get2DDataSeries()
		{
            List<PointLineSeriesBase> itemsBase = new List<PointLineSeriesBase>();  

			int sampleDataSeriesCount = (this.m_listSampleDataSeries != null) ? this.m_listSampleDataSeries.Count : 0;
			for (int i = 0; i < sampleDataSeriesCount; i++)
			{
				SampleDataSeries o = this.m_listSampleDataSeries[i];
                itemsBase.Add(o);
			}

			int pointLineSeriesCount = (this.m_listPointLineSeries != null) ? this.m_listPointLineSeries.Count : 0;
			for (int i = 0; i < pointLineSeriesCount; i++)
			{
				PointLineSeries o = this.m_listPointLineSeries[i];
                itemsBase.Add(o);
			}

			int freeformPointLineSeriesCount = (this.m_listFreeformPointLineSeries != null) ? this.m_listFreeformPointLineSeries.Count : 0;
			for (int i = 0; i < freeformPointLineSeriesCount; i++)
			{
				FreeformPointLineSeries o = this.m_listFreeformPointLineSeries[i];
                itemsBase.Add(o);
			}

			// HighLowSeries and AreaSeries go into a list of PointLineSeriesBase, so both must
			// derive from that type for this to build. The result order is sample data, point
			// line, freeform, high-low, then area.
			int HighLowSeriesCount = (this.m_listHighLowSeries != null) ? this.m_listHighLowSeries.Count : 0;
			for (int i = 0; i < HighLowSeriesCount; i++)
			{
				HighLowSeries o = this.m_listHighLowSeries[i];
                itemsBase.Add(o);
			}

			int AreaSeriesCount = (this.m_listAreaSeries != null) ? this.m_listAreaSeries.Count : 0;
			for (int i = 0; i < AreaSeriesCount; i++)
			{
				AreaSeries o = this.m_listAreaSeries[i];
                itemsBase.Add(o);
			}

			return itemsBase;
		}
        /// <summary>
        /// Get list of all highlow series.
        /// </summary>		
        [Description("Get list of all highlow series.")]
        public IList<HighLowSeriesBase> GetAllHighLowSeries()
        {
            List<HighLowSeriesBase> itemsBase = new List<HighLowSeriesBase>();

            // High-low series come first, then area series. Both go into a list of
            // HighLowSeriesBase, so both types must derive from it.
            int HighLowSeriesCount = this.m_listHighLowSeries.Count;
            for (int i = 0; i < HighLowSeriesCount; i++)
            {
                HighLowSeries o = this.m_listHighLowSeries[i];
                itemsBase.Add(o);
            }

            int AreaSeriesCount = this.m_listAreaSeries.Count;
            for (int i = 0; i < AreaSeriesCount; i++)
            {
                AreaSeries o = this.m_listAreaSeries[i];
                itemsBase.Add(o);
            }

            return itemsBase;
        }

        /// <summary>
        /// Get list of highlow series belonging to given X axis
        /// </summary>
        [Description("Get list of highlow series belonging to given X axis")]
        public IList<HighLowSeriesBase> GetHighLowSeriesOfAxisX(AxisX axisX)
        {
            List<HighLowSeriesBase> itemsBase = new List<HighLowSeriesBase>(); 

            int HighLowSeriesCount = this.m_listHighLowSeries.Count;
            for (int i = 0; i < HighLowSeriesCount; i++)
            {
                HighLowSeries o = this.m_listHighLowSeries[i];
                // A high-low series without an X axis is given this view as owner before the
                // reference comparison. Area series below follow the same rule and come after all
                // high-low series.
                if (o.AxisX == null)
                {
                    o.SetOwner(this);
                }
                if (o.AxisX == axisX)
                {
                    itemsBase.Add(o);
                }
            }

            int AreaSeriesCount = this.m_listAreaSeries.Count;
            for (int i = 0; i < AreaSeriesCount; i++)
            {
                AreaSeries o = this.m_listAreaSeries[i];
                if (o.AxisX == null)
                {
                    o.SetOwner(this);
                }
                if (o.AxisX == axisX)
                {
                    itemsBase.Add(o);
                }
            }

            return itemsBase;
        }
        /// <summary>
		/// Finds out if the given mouse coordinate is over graph area
		/// </summary>        
        [Description("Finds out if the given mouse coordinate is over graph area")]
        public bool IsMouseOverGraphArea(
               int x,
               int y
            )
		{

            if (this.Owner != null)
            {
                // The incoming point is scaled by the owner's DPI factors before the hit test, and
                // the cast truncates toward zero. For example, x = 101 with DpiFactorX = 1.5 gives
                // 151.5, which becomes 151. Without an owner the point is tested unscaled.
                x = (int)(x * this.Owner.DpiFactorX);
                y = (int)(y * this.Owner.DpiFactorY); 
            }

			return this.MouseOverGraph(x, y);
		}

        /// <summary>
        /// Gets all series
        /// </summary>
        public IEnumerator<SeriesBaseXY> Get2DSeriesEnumerator()
        {
            // The array holds the series lists themselves, not copies. The list order matches
            // GetAll2DSeries.
            System.Collections.IList[] listSets = new System.Collections.IList[]{
				this.m_listFreeformPointLineSeries,
				this.m_listPointLineSeries,
				this.m_listSampleDataSeries,
                this.m_listLineCollections,
				this.m_listConstantLineSeries,
				this.m_listBarSeries,
				this.m_listBands,
				this.m_listStockStickSeries,
                this.m_listHighLowSeries,
                this.m_listAreaSeries,
				this.m_listIntensityGridSeries,
				this.m_listIntensityMeshSeries,
				this.m_listPolygonSeries
			};

			return new global::A.MultiListEnumerator<SeriesBaseXY>(listSets, false);
        }

        /// <summary>
        /// Gets all series
        /// </summary>
        [Description("Gets all series")]
        public IList<SeriesBaseXY> GetAll2DSeries()
        {
            // Builds a new list on each call, so changes to it do not touch the view's series
            // lists. The order is freeform, point line, sample data, line collections, constant
            // lines, bars, bands, stock, high-low, area, intensity grid, intensity mesh, polygon.
            List<SeriesBaseXY> itemsBase = new List<SeriesBaseXY>();

            int FreeformPointLineSeriesCount = (this.m_listFreeformPointLineSeries != null) ? this.m_listFreeformPointLineSeries.Count : 0;
            for (int i = 0; i < FreeformPointLineSeriesCount; i++)
		    {
			    SeriesBaseXY o = this.m_listFreeformPointLineSeries[i];
                itemsBase.Add(o);
		    }

            int PointLineSeriesCount = (this.m_listPointLineSeries != null) ? this.m_listPointLineSeries.Count : 0;
            for (int i = 0; i < PointLineSeriesCount; i++)
            {
                SeriesBaseXY o = this.m_listPointLineSeries[i];
                itemsBase.Add(o);
            }

            int SampleDataSeriesCount = (this.m_listSampleDataSeries != null) ? this.m_listSampleDataSeries.Count : 0;
            for (int i = 0; i < SampleDataSeriesCount; i++)
            {
                SeriesBaseXY o = this.m_listSampleDataSeries[i];
                itemsBase.Add(o);
            }

            int LineCollectionsCount = (this.m_listLineCollections != null) ? this.m_listLineCollections.Count : 0;
            for (int i = 0; i < LineCollectionsCount; i++)
            {
                SeriesBaseXY o = this.m_listLineCollections[i];
                itemsBase.Add(o);
            }

            int ConstantLineSeriesCount = (this.m_listConstantLineSeries != null) ? this.m_listConstantLineSeries.Count : 0;
            for (int i = 0; i < ConstantLineSeriesCount; i++)
            {
                SeriesBaseXY o = this.m_listConstantLineSeries[i];
                itemsBase.Add(o);
            }

            int BarSeriesCount = (this.m_listBarSeries != null) ? this.m_listBarSeries.Count : 0;
            for (int i = 0; i < BarSeriesCount; i++)
            {
                SeriesBaseXY o = this.m_listBarSeries[i];
                itemsBase.Add(o);
            }

            int BandsCount = (this.m_listBands != null) ? this.m_listBands.Count : 0;
            for (int i = 0; i < BandsCount; i++)
            {
                SeriesBaseXY o = this.m_listBands[i];
                itemsBase.Add(o);
            }

            int StockStickSeriesCount = (this.m_listStockStickSeries != null) ? this.m_listStockStickSeries.Count : 0;
            for (int i = 0; i < StockStickSeriesCount; i++)
            {
                SeriesBaseXY o = this.m_listStockStickSeries[i];
                itemsBase.Add(o);
            }

            int HighLowSeriesCount = (this.m_listHighLowSeries != null) ? this.m_listHighLowSeries.Count : 0;
            for (int i = 0; i < HighLowSeriesCount; i++)
            {
                SeriesBaseXY o = this.m_listHighLowSeries[i];
                itemsBase.Add(o);
            }

            int AreaSeriesCount = (this.m_listAreaSeries != null) ? this.m_listAreaSeries.Count : 0;
            for (int i = 0; i < AreaSeriesCount; i++)
            {
                SeriesBaseXY o = this.m_listAreaSeries[i];
                itemsBase.Add(o);
            }

            int IntensityGridSeriesCount = (this.m_listIntensityGridSeries != null) ? this.m_listIntensityGridSeries.Count : 0;
            for (int i = 0; i < IntensityGridSeriesCount; i++)
            {
                SeriesBaseXY o = this.m_listIntensityGridSeries[i];
                itemsBase.Add(o);
            }

            int IntensityMeshSeriesCount = (this.m_listIntensityMeshSeries != null) ? this.m_listIntensityMeshSeries.Count : 0;
            for (int i = 0; i < IntensityMeshSeriesCount; i++)
            {
                SeriesBaseXY o = this.m_listIntensityMeshSeries[i];
                itemsBase.Add(o);
            }

            int PolygonSeriesCount = (this.m_listPolygonSeries != null) ? this.m_listPolygonSeries.Count : 0;
            for (int i = 0; i < PolygonSeriesCount; i++)
            {
                SeriesBaseXY o = this.m_listPolygonSeries[i];
                itemsBase.Add(o);
            }
            return itemsBase;
        }

        #endregion  
    }
}
