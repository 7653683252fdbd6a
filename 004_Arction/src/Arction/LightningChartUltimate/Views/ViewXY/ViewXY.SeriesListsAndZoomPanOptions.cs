/*
 * Exposes the ViewXY collections of series, cursors and markers, plus its legend, map and
 * title-placement settings, and declares the zoom and pan delegate types. It also defines
 * YAxisSegment and ZoomPanOptions. Each collection setter stores the given list, calls
 * SetSubNodeOwners with this view on each entry, swaps null for an empty list and then calls
 * ChildPropertyChanged, so those getters return no null after an assignment. ZoomPanOptions builds
 * seven default sub-objects when constructed, rebuilds a default for a sub-object assigned null,
 * and clamps several numeric settings. After deserialization it re-runs SetSubNodeOwners so its
 * children are linked back to it.
 */
namespace Arction.LightningChartUltimate.Views.ViewXY
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Runtime.Serialization;
    using Arction.LightningChartUltimate;
    using Arction.LightningChartUltimate.AlignmentCalculation;
    using Arction.LightningChartUltimate.Animations;
    using Arction.LightningChartUltimate.Axes;
    using Arction.LightningChartUltimate.ChartLightning;
    using Arction.LightningChartUltimate.ChartLightning.JobQueue;
    using Arction.LightningChartUltimate.ConstraintAndAutoFit.DataConstraint;
    using Arction.LightningChartUltimate.DataCursorFramework;
    using Arction.LightningChartUltimate.EventMarkers;
    using Arction.LightningChartUltimate.Exceptions;
    using Arction.LightningChartUltimate.FastLine;
    using Arction.LightningChartUltimate.Globalization;
    using Arction.LightningChartUltimate.LineAxis;
    using Arction.LightningChartUltimate.LiveMeasurement;
    using Arction.LightningChartUltimate.Maps;
    using Arction.LightningChartUltimate.SeriesXY;

    /// <summary>
    /// 2D orthogonal view with coordinates being in X and Y axes.
    /// </summary>
	public partial class ViewXY : ViewBase
	{
        /// <summary>
        /// Stock data series list.
        /// </summary>
        [Category("ChartSeries")]
        [Description("Stock data series list")]
        public List<StockSeries> StockSeries
        {
            // Returns the live list, so items added or removed through it bypass the setter. No
            // SetSubNodeOwners or ChildPropertyChanged call happens here for them.
            get { return m_listStockStickSeries; }
            set
            {
                // The caller's list object itself is kept, not a copy, so later changes the caller
                // makes to that list show up in the view.
                m_listStockStickSeries = value;

                if (m_listStockStickSeries != null)
                {
                    // The list must hold no null entries. A null entry makes this call throw, and
                    // by then m_listStockStickSeries has already been replaced.
                    foreach (StockSeries series in m_listStockStickSeries)
                    {
                        series.SetSubNodeOwners(this);
                    }
                }
                else
                    m_listStockStickSeries = new List<StockSeries>();

                // Runs after the ownership loop, so anything reacting to the change already sees
                // every entry processed. It also runs for a null assignment, reporting the switch
                // to an empty list.
                this.ChildPropertyChanged(this, this, 0, "");
            }
        }
        /// <summary>
        /// Line segment collection list.
        /// </summary>
        [Category("ChartSeries")]
        [Description("Line segment collection list")]
        public List<LineCollection> LineCollections
        {
            get { return m_listLineCollections; }
            set
            {
                m_listLineCollections = value;

                // Example: assigning null leaves LineCollections as a new empty list with Count 0,
                // so callers can add to it without a null check.
                if (m_listLineCollections != null)
                {
                    foreach (LineCollection collection in m_listLineCollections)
                    {
                        collection.SetSubNodeOwners(this);
                    }
                }
                else
                    m_listLineCollections = new List<LineCollection>();

                this.ChildPropertyChanged(this, this, 0, "");
            }
        }
        /// <summary>
        /// Intensity grid series list.
        /// </summary>
        [Category("ChartSeries")]
        [Description("Intensity grid series list")]
        public List<IntensityGridSeries> IntensityGridSeries
        {
            get { return m_listIntensityGridSeries; }
            set
            {
                m_listIntensityGridSeries = value;

                if (m_listIntensityGridSeries != null)
                {
                    foreach (IntensityGridSeries series in m_listIntensityGridSeries)
                    {
                        series.SetSubNodeOwners(this);
                    }
                }
                else
                    m_listIntensityGridSeries = new List<IntensityGridSeries>();

                this.ChildPropertyChanged(this, this, 0, "");
            }
        }
        /// <summary>
        /// Intensity mesh series list.
        /// </summary>
        [Category("ChartSeries")]
        [Description("Intensity mesh series list")]
        public List<IntensityMeshSeries> IntensityMeshSeries
        {
            get { return m_listIntensityMeshSeries; }
            set
            {
                m_listIntensityMeshSeries = value;

                if (m_listIntensityMeshSeries != null)
                {
                    foreach (IntensityMeshSeries series in m_listIntensityMeshSeries)
                    {
                        series.SetSubNodeOwners(this);
                    }
                }
                else
                    m_listIntensityMeshSeries = new List<IntensityMeshSeries>();

                this.ChildPropertyChanged(this, this, 0, "");
            }
        }
        /// <summary>
        /// High-low series list.
        /// </summary>
        [Category("ChartSeries")]
        [Description("High-low series list")]
        public List<HighLowSeries> HighLowSeries
        {
            get { return m_listHighLowSeries; }
            set
            {
                m_listHighLowSeries = value;

                if (m_listHighLowSeries != null)
                {
                    foreach (HighLowSeries series in m_listHighLowSeries)
                    {
                        series.SetSubNodeOwners(this);
                    }
                }
                else
                    m_listHighLowSeries = new List<HighLowSeries>();

                this.ChildPropertyChanged(this, this, 0, "");
            }
        }
        /// <summary>
        /// Area series list.
        /// </summary>
        [Category("ChartSeries")]
        [Description("Area series list")]
        public List<AreaSeries> AreaSeries
        {
            get { return m_listAreaSeries; }
            set
            {
                m_listAreaSeries = value;

                if (m_listAreaSeries != null)
                {
                    // The setter does not compare the new value with the old one. Assigning the
                    // same list instance again still re-runs SetSubNodeOwners on each entry and
                    // still calls ChildPropertyChanged.
                    foreach (AreaSeries series in m_listAreaSeries)
                    {
                        series.SetSubNodeOwners(this);
                    }
                }
                else
                    m_listAreaSeries = new List<AreaSeries>();

                this.ChildPropertyChanged(this, this, 0, "");
            }
        }
        /// <summary>
        /// Constant lines list.
        /// </summary>
        [Category("ChartSeries")]
        [Description("Constant lines list")]
        public List<ConstantLine> ConstantLines
        {
            get { return m_listConstantLineSeries; }
            set
            {
                m_listConstantLineSeries = value;

                if (m_listConstantLineSeries != null)
                {
                    foreach (ConstantLine series in m_listConstantLineSeries)
                    {
                        series.SetSubNodeOwners(this);
                    }
                }
                else
                    m_listConstantLineSeries = new List<ConstantLine>();

                this.ChildPropertyChanged(this, this, 0, "");
            }
        }
        /// <summary>
        /// Bands list.
        /// </summary>
        [Category("ChartSeries")]
        [Description("Bands list")]
        public List<Band> Bands
        {
            get { return m_listBands; }
            set
            {
                m_listBands = value;

                if (m_listBands != null)
                {
                    foreach (Band series in m_listBands)
                    {
                        series.SetSubNodeOwners(this);
                    }
                }
                else
                    m_listBands = new List<Band>();

                this.ChildPropertyChanged(this, this, 0, "");
            }
        }
        /// <summary>
        /// Bar series list.
        /// </summary>
        [Category("ChartSeries")]
        [Description("Bar series list")]
        public List<BarSeries> BarSeries
        {
            get { return m_listBarSeries; }
            set
            {
                m_listBarSeries = value;

                if (m_listBarSeries != null)
                {
                    foreach (var series in m_listBarSeries)
                    {
                        series.SetSubNodeOwners(this);
                    }
                }
                else
                    m_listBarSeries = new List<BarSeries>();

                this.ChildPropertyChanged(this, this, 0, "");
            }
        }
        /// <summary>
        /// Polygon series list.
        /// </summary>
        [Category("ChartSeries")]
        [Description("Polygon series list")]
        public List<PolygonSeries> PolygonSeries
        {
            get { return m_listPolygonSeries; }
            set
            {
                m_listPolygonSeries = value;

                if (m_listPolygonSeries != null)
                {
                    foreach (PolygonSeries series in m_listPolygonSeries)
                    {
                        series.SetSubNodeOwners(this);
                    }
                }
                else
                    m_listPolygonSeries = new List<PolygonSeries>();

                this.ChildPropertyChanged(this, this, 0, "");
            }
        }
        /// <summary>
        /// Line series tracking cursors.
        /// </summary>
        [Category("Chart")]
        [Description("Line series tracking cursors")]
        public List<LineSeriesCursor> LineSeriesCursors
        {
            get { return m_listCursors; }
            set
            {
                m_listCursors = value;

                if (m_listCursors != null)
                {
                    foreach (LineSeriesCursor cursor in m_listCursors)
                    {
                        cursor.SetSubNodeOwners(this);
                    }
                }
                else
                    m_listCursors = new List<LineSeriesCursor>();

                this.ChildPropertyChanged(this, this, 0, "");
            }
        }
        /// <summary>
        /// Chart event markers
        /// </summary>
        [Category("Chart")]
        [Description("Chart event markers")]
        public List<ChartEventMarker> ChartEventMarkers
        {
            get { return m_listChartEventMarkers; }
            set
            {
                m_listChartEventMarkers = value;

                if (m_listChartEventMarkers != null)
                {
                    foreach (ChartEventMarker marker in m_listChartEventMarkers)
                    {
                        marker.SetSubNodeOwners(this);
                    }
                }
                else
                    m_listChartEventMarkers = new List<ChartEventMarker>();

                this.ChildPropertyChanged(this, this, 0, "");
            }
        }
        /// <summary>
        /// Legend box.
        /// </summary>
        [Category("Chart")]
        [Description("Legend box")]
        public LegendBoxXY LegendBox
        {
            get { return m_legendBox; }
            set
            {
                // This setter never writes m_legendBox directly. The value goes only to GSC, and
                // ChildPropertyChanged follows.
                this.GSC(value);                            
                this.ChildPropertyChanged(this, this, 0, "");
            }
        }
	    /// <summary>
		/// Maps.
		/// </summary>
        [Category("Chart")]
        [Description("Maps.")]
        public Maps.Map Maps
        {
            get { return m_map; }
            set
            {
                // Unlike the list setters, null is not replaced by an empty object. It is replaced
                // by a new Map bound to axes chosen through the aspect-ratio options.
                m_map = value;

                if (m_map != null)
                {
                    m_map.SetSubNodeOwners(this);
                }
                else
                {
                    // The axis indices stay 0, meaning the first X axis and the first Y axis, when
                    // the zoom-pan options or their aspect-ratio options are null.
                    var xAxisIndex = 0;
                    var yAxisIndex = 0;

                    if (m_zoomPanOptions != null && m_zoomPanOptions.m_aspectRatio != null)
                    {
                        // Example: with aspect-ratio X index 1 and Y index 0, the new map uses the
                        // second X axis and the first Y axis.
                        xAxisIndex = m_zoomPanOptions.m_aspectRatio.m_iXAxisIndex;
                        yAxisIndex = m_zoomPanOptions.m_aspectRatio.m_iYAxisIndex;
                    }

                    // Requires m_listXAxes and m_listYAxes to be non-null and long enough for the
                    // chosen indices. An index outside a list throws ArgumentOutOfRangeException,
                    // and m_map stays null because it was already set to the assigned null.
                    m_map = new Maps.Map(this, m_listXAxes[xAxisIndex], m_listYAxes[yAxisIndex]);
                }

                this.ChildPropertyChanged(this, this, 0, "");
            }
        }
		/// <summary>
		/// Automatic title placement settings.
		/// </summary>
		[Category("Chart")]
		[Description("Automatic title placement settings.")]
		public AutoLabelLocator TitlesAutoPlacement 
		{
			get{return m_autoLabelLocator;}
			set
			{
                // As with LegendBox, the value goes only to EHD, and this setter never writes
                // m_autoLabelLocator directly.
                this.EHD(value);                            
                this.ChildPropertyChanged(this, this, 0, "");
			}
		}

        /// <summary>
        /// This enum is nested in ViewXY, so outside code names it ViewXY.ViewPhase. Its members
        /// take the values 0 through 7 in order.
        /// </summary>
        internal enum ViewPhase
        {
            Phase1,
            Phase2,
            Phase3,
            Phase4,
            Phase5,
            Phase6,
            Phase7,
            Phase8,
        }

		//
		//EVENTS                              
		//

		/// <summary>
		/// Zoomed delegate.
		/// </summary>
        /// <param name="xRanges">X-axis ranges info.</param>
        /// <param name="yRanges">Y-axis ranges info.</param>
        /// <param name="cancelRendering">Gets and sets cancelRendering.</param>
		[Description("Delegate for event Zoomed.")]
        public delegate void ZoomedHandler(List<RangeInfo> xRanges, List<RangeInfo> yRanges, ref bool cancelRendering);

		/// <summary>
		/// Panned delegate.
		/// </summary>
        /// <param name="xRanges">X-axis ranges info.</param>
        /// <param name="yRanges">Y-axis ranges info.</param>
		[Description("Delegate for event Panned.")]
        public delegate void PannedHandler(List<RangeInfo> xRanges, List<RangeInfo> yRanges);
        

		/// <summary>
		/// Before zooming delegate.
		/// </summary>
        /// <param name="xRanges">X-axis ranges info.</param>
        /// <param name="yRanges">Y-axis ranges info.</param>
        /// <param name="byWheel">Gets whether this event occurred because of mouse wheel zooming.</param>
		/// <param name="cancel">Gets and sets cancel</param>
		[Description("Delegate for event BeforeZooming.")]
        public delegate void BeforeZoomingHandler(List<RangeChangeInfo> xRanges, List<RangeChangeInfo> yRanges, bool byWheel, ref bool cancel);

		/// <summary>
		/// Before panning delegate.
        /// </summary>
        /// <param name="xRanges">X-axis ranges info.</param>
        /// <param name="yRanges">Y-axis ranges info.</param>
        /// <param name="cancel">Gets and sets cancel</param>
		[Description("Delegate for event BeforePanning.")]
        public delegate void BeforePanningHandler(List<RangeChangeInfo> xRanges, List<RangeChangeInfo> yRanges, ref bool cancel);
    }





	/// <summary>
	/// Y-axis segment.
	/// </summary>
    [Serializable()  ]
    [TypeConverter(typeof(TypeConverters.GeneralTypeConverter))]
	[Description("Y-axis segment")]
	public class YAxisSegment : ChartNode
	{
		/// <summary>
		/// The relative height defaults to 1.0 and is the only field of this class that
		/// serialization keeps. The screen fields below are marked NonSerialized and read back as
		/// 0.
		/// </summary>
		internal double m_dHeight = 1.0;

        [NonSerialized]
        internal int m_iScreenStart;
        [NonSerialized]
        internal int m_iScreenEnd;
        [NonSerialized]
        internal float m_fScreenStart;
        [NonSerialized]
        internal float m_fScreenEnd;
        [NonSerialized]
        internal float m_fScreenHeight;
        [NonSerialized]
        internal float m_fScreenOffset;

		/// <summary>
		/// Constructor.
		/// </summary>
		public YAxisSegment()
			: base()                               
		{
		}

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="owner">Owner</param>
        public YAxisSegment(IChartNode owner)
			: base(owner)                              
		{
		}

        /// <summary>
        /// Returns or sets height.
        /// </summary>
        [DefaultValue(1.0d)]
        public double Height
        {
            get { return m_dHeight; }
            set
            {
                // The setter has no range check, so zero or negative heights are stored as given.
                // The value is stored before ChildPropertyChanged runs, so the notification sees
                // the new height.
                m_dHeight = value;
                this.ChildPropertyChanged(this, this, 0, "");
            }
        }
	}






	/// <summary>
	/// Defines zoom, pan options for ViewXY.
	/// </summary>	
    [Serializable()  ]
    [TypeConverter(typeof(TypeConverters.GeneralTypeConverter))]
	[Description("Zoom, pan options for ViewXY")]
	public class ZoomPanOptions : ChartNode
	{
		//attributes
		internal LineStyle m_zoomRectLine;             
		/// <summary>
		/// Of these fields without initializers, the constructors' Create methods fill the
		/// object-typed ones. m_iViewFitYMarginPixels, m_bIgnoreZerosInLogFit and
		/// m_multiTouchZoomDirection keep their zero defaults.
		/// </summary>
		internal AutoYFit m_autoYFit;               
		internal int m_iViewFitYMarginPixels; 
		internal bool m_bIgnoreZerosInLogFit; 
		internal AspectRatioOptions m_aspectRatio;     

		internal Fill m_zoomRectFill;
		internal Fill m_zoomOutRectFill;
		internal MultiTouchZoomDirection m_multiTouchZoomDirection;

		/// <summary>
		/// Starts as Zoom. The setter below can refuse Zoom, so this field may differ from the
		/// value last assigned.
		/// </summary>
		internal MouseButtonAction m_mouseButtonActionLeft = MouseButtonAction.Zoom;
        /// <summary>
        /// Left mouse button action.
        /// </summary>
        [Description("Left mouse button action.")]
        [DefaultValue(MouseButtonAction.Zoom)]
        public MouseButtonAction LeftMouseButtonAction
        {
            get { return m_mouseButtonActionLeft; }
            set
            {
                MouseButtonAction a = value;
                // The sweeping-axis check runs only when the owner is a ViewXY, B is non-null and
                // the owner has an X-axis list. Otherwise any value is stored as given.
                ViewXY owner = this.A as ViewXY;

                if (owner != null && B != null && owner.m_listXAxes != null)
                {
                    if (a == MouseButtonAction.Zoom)
                    {
                        bool scrollingFound = false; //detect sweeping axis

                        // Scans every X axis without stopping at the first match. One axis in
                        // Sweeping scroll mode is enough to refuse Zoom.
                        foreach (AxisX axis in owner.m_listXAxes)
                        {
                            if (axis.m_enumScrollMode == XAxisScrollMode.Sweeping)
                            {
                               scrollingFound = true;
                            }
                        }

                        if (scrollingFound)
                        {
                            // Example: with the current action Pan and one X axis sweeping,
                            // assigning Zoom keeps Pan. B.XBC is then called with
                            // ErrorType.InvalidPropertySetting and this.
                            a = m_mouseButtonActionLeft;
                            B.XBC(ErrorType.InvalidPropertySetting, this, global::A.TI.B(42799), "", true);
                        }
                    }
                    else
                    {
                        // Non-Zoom actions are stored here and again at the end, so they are
                        // accepted whatever the axis scroll modes are.
                        m_mouseButtonActionLeft = a;
                    }
                }

                // Common exit: stores either the requested action or, when Zoom was refused, the
                // unchanged previous one.
                m_mouseButtonActionLeft = a;
            }
        }

        /// <summary>
        /// A plain backing field; the property neither validates the value nor raises a change
        /// notification.
        /// </summary>
        internal RightToLeftZoomAction m_rightToLeftZoomAction = RightToLeftZoomAction.FitView;
        /// <summary>
        /// Gets or sets whether fit view action or zooming should occur when mouse is moved from right to left when rubberband zooming (default: FitView).
        /// </summary>
        [DefaultValue(RightToLeftZoomAction.FitView)]
        public RightToLeftZoomAction RightToLeftZoomAction
        {
            get { return m_rightToLeftZoomAction; }
            set { m_rightToLeftZoomAction = value; }
        }

        internal MouseButtonAction m_mouseButtonActionRight = MouseButtonAction.Pan;
        /// <summary>
        /// Right mouse button action.
        /// </summary>
        [Description("Right mouse button action.")]
        [DefaultValue(MouseButtonAction.Pan)]
        public MouseButtonAction RightMouseButtonAction
        {
            get { return m_mouseButtonActionRight; }
            set 
            {
                // Mirrors LeftMouseButtonAction. Zoom is refused for the right button too while
                // any X axis is sweeping, and a refusal leaves m_mouseButtonActionRight unchanged.
                MouseButtonAction a = value;
                ViewXY owner = this.A as ViewXY;

                if (owner != null && B != null && owner.m_listXAxes != null)
                {
                    if (a == MouseButtonAction.Zoom)
                    {
                        bool scrollingFound = false; //detect sweeping axis

                        foreach (AxisX axis in owner.m_listXAxes)
                        {
                            if (axis.m_enumScrollMode == XAxisScrollMode.Sweeping)
                            {
                                scrollingFound = true;
                            }
                        }

                        if (scrollingFound)
                        {
                            a = m_mouseButtonActionRight;
                            B.XBC(ErrorType.InvalidPropertySetting, this, global::A.TI.B(42799), "", true);
                        }
                    }
                    else
                    {
                        m_mouseButtonActionRight = a;
                    }
                }

                m_mouseButtonActionRight = a;
            }
        }

		/// <summary>
		/// Zoom rectangle line style
		/// </summary>
        [Description("Zoom rectangle line style")]
		public LineStyle ZoomRectLine
		{
			get{return m_zoomRectLine;}
            set
            {
                // Unlike ZoomRectFill, this setter makes no ChildPropertyChanged call, so changing
                // the zoom rectangle line raises no notification from here.
                m_zoomRectLine = value;

                if (m_zoomRectLine != null)
                    m_zoomRectLine.SetSubNodeOwners(this);
                else
                    this.CreateZoomRectLine();
            }
		}

		/// <summary>
		/// Auto Y fit options
		/// </summary> 
        [Description("Auto Y fit options")]
		public AutoYFit AutoYFit
		{
			get{return m_autoYFit;}
            set
            {
                // Null is replaced by a fresh AutoYFit set up the same way as in CreateAutoYFit:
                // disabled, m_bTargetAllYAxes false and a 100 ms update interval.
                m_autoYFit = value;

                if (m_autoYFit != null)
                {
                    m_autoYFit.SetSubNodeOwners(this);
                }
                else
                {
                    m_autoYFit = new AutoYFit(this);
                    m_autoYFit.m_bEnabled = false;
                    m_autoYFit.m_bTargetAllYAxes = false;
                    m_autoYFit.m_uiUpdateIntervalMS = 100;
                }
            }
		}

		/// <summary>
		/// Aspect ratio options
		/// </summary> 
        [Description("Aspect ratio options.")]
		public AspectRatioOptions AspectRatioOptions
		{
			get{return m_aspectRatio;}
            set
            {
                // Null gives a new AspectRatioOptions with its constructor defaults, and
                // ChildPropertyChanged follows either way. ViewXY.Maps reads these options when it
                // rebuilds a map for a null assignment.
                m_aspectRatio = value;

                if (m_aspectRatio != null)
                    m_aspectRatio.SetSubNodeOwners(this);
                else
                    m_aspectRatio = new AspectRatioOptions(this);

                this.ChildPropertyChanged(this, this, 0, "");
            }
		}

		/// <summary>
		/// Margin in pixels.
		/// </summary>
        [Description("Margin in pixels.")]
        [DefaultValue(5)]
        public int MousePanThreshold
        {
            get { return m_iMousePanThreshold; }
            set
            {
                // Negative values become 0 and there is no upper limit. For example, -4 stores 0
                // and 500 stores 500.
                if (value < 0)
                    value = 0;

                m_iMousePanThreshold = value;
            }
        }
        /// <summary>
        /// Declared after its property but initialized to 5, which matches DefaultValue(5).
        /// </summary>
        internal int m_iMousePanThreshold = 5;
		/// <summary>
		/// Margin in pixels.
		/// </summary>
        [Description("Margin in pixels.")]
        [DefaultValue(0)]
		public int ViewFitYMarginPixels
		{
			get{return m_iViewFitYMarginPixels;}
            set
            {
                // Clamped to the range 0 to 200. For example, -3 stores 0, 250 stores 200 and 40
                // stores 40.
                if (value < 0)
                    value = 0;

                if (value > 200)
                    value = 200;

                m_iViewFitYMarginPixels = value;
            }
		}

        /// <summary>
        /// Gets or sets if empty rows/columns in data should be ignored in logarithmic fitting of view.
        /// </summary>
        [DefaultValue(false)]
        public bool IgnoreZerosInLogFit
        {
            get { return m_bIgnoreZerosInLogFit; }
            set { m_bIgnoreZerosInLogFit = value; }
        }

        internal double m_dZoomFactor = 2;
        /// <summary>
        /// Zoom factor for zoom in / out.
        /// </summary>
        [DefaultValue(typeof(double), "2")]
        [Description("Zoom factor for zoom in / out")]
        public double ZoomFactor
        {
            get { return m_dZoomFactor; }
            set
            {
                // The lower bound of 0.001 keeps the factor positive, so 0 or -2 become 0.001. NaN
                // passes through because any comparison with NaN is false, and there is no upper
                // bound.
                if (value < 0.001)
                    value = 0.001;

                m_dZoomFactor = value;
            }
        }

        internal MouseWheelZooming m_mouseWheelZooming = MouseWheelZooming.HorizontalAndVertical;
        /// <summary>
        /// Mouse wheel zooming.
        /// </summary>
        [DefaultValue(MouseWheelZooming.HorizontalAndVertical)]
        [Description("Mouse wheel zooming")]
        public MouseWheelZooming MouseWheelZooming
        {
            get { return m_mouseWheelZooming; }
            set { m_mouseWheelZooming = value; }
        }

        internal PanDirection m_panDirection = PanDirection.Both;
        /// <summary>
        /// Pan direction.
        /// </summary>
        [DefaultValue(PanDirection.Both)]
        [Description("Pan direction")]
        public PanDirection PanDirection
        {
            get { return m_panDirection; }
            set { m_panDirection = value; }
        }

        internal RectangleZoomDirection m_rectangleZoomDirection = RectangleZoomDirection.Both;
        /// <summary>
        /// Rectangle zoom direction.
        /// </summary>
        [DefaultValue(RectangleZoomDirection.Both)]
        [Description("Rectangle zoom direction")]
        public RectangleZoomDirection RectangleZoomDirection
        {
            get { return m_rectangleZoomDirection; }
            set { m_rectangleZoomDirection = value; }
        }

        internal bool m_bAltEnabled = true;
        /// <summary>
        /// Alt-key enabled.
        /// </summary>
        [Description("Alt-key enabled.")]
        [DefaultValue(true)]
        public bool AltEnabled 
        {
            get { return m_bAltEnabled; }
            set { m_bAltEnabled = value; }
        }

        internal bool m_bCtrlEnabled = true;
        /// <summary>
        /// Ctrl-key enabled.
        /// </summary>
        [Description("Ctrl-key enabled.")]
        [DefaultValue(true)]
        public bool CtrlEnabled
        {
            get { return m_bCtrlEnabled; }
            set { m_bCtrlEnabled = value; }
        }

        internal bool m_bShiftEnabled = true;
        /// <summary>
        /// Shift-key enabled.
        /// </summary>
        [Description("Shift-key enabled.")]
        [DefaultValue(true)]
        public bool ShiftEnabled
        {
            get { return m_bShiftEnabled; }
            set { m_bShiftEnabled = value; }
        }

        internal bool m_bMultiTouchZoomEnabled = true;
        /// <summary>
        /// Enable multitouch zooming.
        /// </summary>
        [Description("Enable multitouch zooming.")]
        [DefaultValue(true)]
        public bool MultiTouchZoomEnabled
        {
            get { return m_bMultiTouchZoomEnabled; }
            set { m_bMultiTouchZoomEnabled = value; }
        }

        internal bool m_bMultiTouchPanEnabled = true;
        /// <summary>
        /// Enable multitouch panning.
        /// </summary>
        [Description("Enable multitouch panning.")]
        [DefaultValue(true)]
        public bool MultiTouchPanEnabled
        {
            get { return m_bMultiTouchPanEnabled; }
            set { m_bMultiTouchPanEnabled = value; }
        }

	    /// <summary>
		/// Zoom rectangle fill.
		/// </summary>
        [Description("Zoom rectangle fill.")]
		public Fill ZoomRectFill
		{
			get{return m_zoomRectFill;}
			set
			{
				// Null restores the default solid fill in DefaultColors.ZoomRectangleFill. Unlike
				// the line setters, this one ends with ChildPropertyChanged.
				m_zoomRectFill = value;

				if (m_zoomRectFill != null)
					m_zoomRectFill.SetSubNodeOwners(this);
				else
					this.CreateZoomRectFill();                          
				
				this.ChildPropertyChanged(this, this, 0, "");
			}
		}

		/// <summary>
		/// Zoom out rectangle fill.
		/// </summary>
        [Description("Zoom out rectangle fill.")]
		public Fill ZoomOutRectFill
		{
			get{return m_zoomOutRectFill;}
			set
			{
				// The zoom-out fill gets the same default color and solid gradient as the zoom
				// fill, so the two look alike until one of them is replaced.
				m_zoomOutRectFill = value;

				if (m_zoomOutRectFill != null)
					m_zoomOutRectFill.SetSubNodeOwners(this);
				else
					this.CreateZoomOutRectFill();                          

				this.ChildPropertyChanged(this, this, 0, "");
			}
		}

        internal AxisMouseWheelAction m_mouseWheelAction = AxisMouseWheelAction.Pan;
        /// <summary>
        /// Mouse wheel action on axis.
        /// </summary>
        [DefaultValue(AxisMouseWheelAction.Pan)]
        [Description("Mouse wheel action on axis.")]
        public AxisMouseWheelAction AxisMouseWheelAction
        {
            get { return m_mouseWheelAction; }
            set { m_mouseWheelAction = value; }
        }

        /// <summary>
        /// Multitouch zoom direction.
        /// </summary>
        [DefaultValue(MultiTouchZoomDirection.Rails)]
        [Description("Multitouch zoom direction.")]
        public MultiTouchZoomDirection MultiTouchZoomDirection
        {
            // The backing field has no initializer, so until this property is set it holds the
            // enum's zero value, whichever member that is.
            get { return m_multiTouchZoomDirection; }
            set { m_multiTouchZoomDirection = value; }
        }


        internal double m_dRailAngle = 20.0;


        /// <summary>
        /// Stored without any range check, so zero or negative sensitivity is accepted.
        /// </summary>
        internal double m_dMultiTouchSensitivity = 2.0;
        /// <summary>
        /// Gets or sets touch sensitivity.
        /// </summary>
        [Description("Gets or sets touch sensitivity.")]
        [DefaultValue(2d)]
        public double MultiTouchSensitivity
        {
            get { return m_dMultiTouchSensitivity; }
            set { m_dMultiTouchSensitivity = value; }
        }

        internal PointIntXY m_rectangleZoomingThreshold;
        /// <summary>
        /// Gets or sets rectangle zooming threshold.
        /// </summary>
        [Description("Gets or sets rectangle zooming threshold.")]
        public PointIntXY RectangleZoomingThreshold
        {
            get { return m_rectangleZoomingThreshold; }
            set
            {
                // Null is replaced by a new 4-by-4 threshold owned by this object, the same as in
                // CreateRectangleZoomingThreshold. No change notification follows.
                m_rectangleZoomingThreshold = value;

                if (m_rectangleZoomingThreshold != null)
                    m_rectangleZoomingThreshold.SetSubNodeOwners(this);
                else
                    m_rectangleZoomingThreshold = new PointIntXY(this, 4, 4);
            }
        }

        internal LineStyle m_zoomOutRectLine;
        /// <summary>
        /// Gets or sets zoom out rectangle line style.
        /// </summary>
        [Description("Gets or sets zoom out rectangle line style.")]
        public LineStyle ZoomOutRectLine
        {
            get { return m_zoomOutRectLine; }
            set
            {
                // Null rebuilds the default zoom-out line through CreateZoomOutRectLine. As with
                // ZoomRectLine, no change notification is raised.
                m_zoomOutRectLine = value;

                if (m_zoomOutRectLine != null)
                    m_zoomOutRectLine.SetSubNodeOwners(this);
                else
                    this.CreateZoomOutRectLine();
            }
        }

        internal bool m_bRectangleZoomLimitInsideGraph;
        /// <summary>
        /// Limit rectangle zoom inside graph.
        /// </summary> 
        [Category("Chart")]
        [DefaultValue(false)]
        [Description("Limit rectangle zoom inside graph.")]
        public bool RectangleZoomLimitInsideGraph
        {
            get { return m_bRectangleZoomLimitInsideGraph; }
            set
            {
                m_bRectangleZoomLimitInsideGraph = value;
            }
        }

        internal bool m_bRectangleZoomUnitsLinkYAxes;
        /// <summary>
        /// Link zooming if possible based on Units texts.
        /// </summary>
        [Category("Chart")]
        [DefaultValue(false)]
        [Description("Link zooming if possible based on Units texts.")]
        public bool RectangleZoomUnitsLinkYAxes
        {
            get { return m_bRectangleZoomUnitsLinkYAxes; }
            set { m_bRectangleZoomUnitsLinkYAxes = value; }
        }

        /// <summary>
        /// Enable zooming around axis values.
        /// </summary>
        [Category("Chart")]
        [DefaultValue(false)]
        [Description("Enable zooming around axis values.")]
        public bool RectangleZoomAboutOrigin
        {
            // The backing field is declared below the property and is false until set, which
            // matches DefaultValue(false).
            get{return m_bRectangleZoomAboutOrigin;}
            set{m_bRectangleZoomAboutOrigin = value;}
        }
        internal bool m_bRectangleZoomAboutOrigin;

		//
		//construction / destruction
		//

		/// <summary>
		/// Constructor.
		/// </summary>
		public ZoomPanOptions()
			: base()			                                    
		{
			// Builds all seven sub-objects with this instance as their owner, so none of the seven
			// sub-object properties is null after construction. CreateDefaults runs the same
			// sequence.
			this.CreateAutoYFit();
			this.CreateZoomRectLine();
			this.CreateAspectRatioOptions();
			this.CreateZoomRectFill();
			this.CreateZoomOutRectFill();
			this.CreateRectangleZoomingThreshold();
			this.CreateZoomOutRectLine();
		}

		/// <summary>
		/// Constructor.
		/// </summary>
        /// <param name="owner">Owner ViewXY</param>
        [Description("Constructor.")]
		public ZoomPanOptions(ViewXY owner)
			: base(owner)
		{
			// Same defaults as the parameterless constructor. The ViewXY owner is passed only to
			// the base constructor.
			this.CreateAutoYFit();
			this.CreateZoomRectLine();
			this.CreateAspectRatioOptions();
			this.CreateZoomRectFill();
			this.CreateZoomOutRectFill();
			this.CreateRectangleZoomingThreshold();
			this.CreateZoomOutRectLine();
		}

        private void CreateAutoYFit()
		{
			m_autoYFit = new AutoYFit(this);
			m_autoYFit.m_bEnabled						= false;
			m_autoYFit.m_bTargetAllYAxes				= false;
			m_autoYFit.m_uiUpdateIntervalMS				= 100;
		}

		private void CreateZoomRectLine()
		{
			// Default zoom-rectangle outline: small-dot pattern, width 1.5 and pattern scale 1, in
			// DefaultColors.ZoomRectangle.
			m_zoomRectLine = new LineStyle(this);
			m_zoomRectLine.m_color = DefaultColors.ZoomRectangle;
			m_zoomRectLine.m_enumPattern = LinePattern.SmallDot;
			m_zoomRectLine.m_fWidth = 1.5f;
			m_zoomRectLine.m_iPatternScale = 1;
		}

		private void CreateAspectRatioOptions()
		{
			m_aspectRatio = new AspectRatioOptions(this);
		}

		private void CreateZoomRectFill()
		{
			m_zoomRectFill = new Fill(this);
			m_zoomRectFill.m_color = DefaultColors.ZoomRectangleFill;
			m_zoomRectFill.m_enumGradientFillType = GradientFill.Solid;
		}

		private void CreateZoomOutRectFill()
		{
			m_zoomOutRectFill = new Fill(this);
			m_zoomOutRectFill.m_color = DefaultColors.ZoomRectangleFill;
			m_zoomOutRectFill.m_enumGradientFillType = GradientFill.Solid;
		}

        private void CreateRectangleZoomingThreshold()
		{
			m_rectangleZoomingThreshold = new PointIntXY(this, 4, 4);
		}

		private void CreateZoomOutRectLine()
		{
			// The default zoom-out outline differs from the zoom one: a solid pattern with normal
			// antialiasing, but the same color and width 1.5.
			m_zoomOutRectLine = new LineStyle(this);
			m_zoomOutRectLine.m_color = DefaultColors.ZoomRectangle;
			m_zoomOutRectLine.m_enumPattern = LinePattern.Solid;
			m_zoomOutRectLine.m_enumAntiAliasing = LineAntialias.Normal;
			m_zoomOutRectLine.m_fWidth = 1.5f;
		}

		/// <summary>
		/// Destructor.
		/// </summary>
		~ZoomPanOptions()
		{
            // Dispose checks for null before acting, so this call does no harm after an explicit
            // Dispose. Dispose does not call GC.SuppressFinalize, so the finalizer still runs
            // later.
            this.Dispose();
		}
        /// <summary>
        /// Dispose implementation.
        /// </summary>
        public void Dispose()
        {
            // Only the AutoYFit child is disposed and cleared. After that, a SetSubNodeOwners call
            // finds it null and rebuilds all seven defaults.
            if (m_autoYFit != null)
            {
                m_autoYFit.Dispose();
                m_autoYFit = null;
            }
        }

        [OnDeserialized()]
        protected void OnDeserialized(StreamingContext context)
        {
            // Re-links the children after deserialization. If the stream brought no AutoYFit, the
            // defaults are rebuilt instead.
            this.SetSubNodeOwners(this);
        }

        /// <summary>
        /// Set subnode owners.
        /// </summary>
        /// <param name="ownerNode">Owner node.</param>
        /// <returns>True (when there were any changes)</returns>
        [Description("Set subnode owners.")]
        public override bool SetSubNodeOwners(IChartNode ownerNode)
        {
            // The base result comes first and later results are combined with |=, which does not
            // short-circuit. Every call below therefore runs even once changed is true.
            bool changed = base.SetSubNodeOwners(ownerNode);

            if (m_autoYFit == null)
            {
                // A missing AutoYFit triggers full recreation: all seven sub-objects are rebuilt,
                // replacing any that were present, and the result is forced to true.
                this.CreateDefaults();
                changed = true;
            }
            else
            {
                 // Only AutoYFit, the zoom line and the aspect ratio are passed to
                 // SetSubNodeOwners here; the fills, the threshold and the zoom-out line are not.
                 // The zoom line and aspect ratio must be non-null at this point.
                 changed |= m_autoYFit.SetSubNodeOwners(this);                
                 changed |= m_zoomRectLine.SetSubNodeOwners(this);
                 changed |= m_aspectRatio.SetSubNodeOwners(this);
            }
 
            return changed;
        }
        private void CreateDefaults()
        {
            this.CreateAutoYFit();
            this.CreateZoomRectLine();
            this.CreateAspectRatioOptions();
            this.CreateZoomRectFill();
            this.CreateZoomOutRectFill();
            this.CreateRectangleZoomingThreshold();
            this.CreateZoomOutRectLine(); 
        }
		/// <summary>
		/// Returns empty string.
		/// </summary>
		/// <returns>Empty string.</returns>
		public override string ToString()
		{
			// Returns an empty string instead of the default type name, so any text display of
			// this object shows nothing.
			return "";
		}
	}          
}
