/*
 * Defines the ViewXY collection properties, the YAxisSegment height weight and the ZoomPanOptions
 * settings node. Each list setter stores the assigned list and passes the view to its non-null
 * items through YEC(this). It replaces a null list with an empty one and then calls WEC(this,
 * this). The Maps setter has the same shape, but when given null it builds a Map from axes chosen
 * by the aspect ratio options. ZoomPanOptions owns an AutoYFit and an AspectRatioOptions child,
 * creates both in Construct and recreates either one when it is null. Its two obsolete properties
 * are views over RectangleZoomMode, and both mode setters end in HOD.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using Arction.WinForms.Charting;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.Maps;
using Arction.WinForms.Charting.SeriesXY;
using Arction.WinForms.Charting.EventMarkers;
using Arction.WinForms.Charting.TypeConverters;
using Arction.RenderingDefinitions;

namespace Arction.WinForms.Charting.Views.ViewXY
{
    /// <summary>
    /// XY graph view. Allows super-fast data visualization in XY graph.
    /// </summary>
    public partial class ViewXY : View2D
    {
        #region Constructor, destructor, init

        #endregion

        #region ----- public properties -----
        #region ZoomPanOptions
        #endregion

        #region Series

        #region HighLowSeries

        /// <summary>
        /// High-low series list.
        /// </summary>
        [Description("High-low series list")]
        [Category("ChartSeries")]
        public List<HighLowSeries> HighLowSeries
        {
            get
            {
                // The getter returns the stored list itself, not a copy. Items added later through
                // Add on the returned list therefore never pass through the YEC loop in the setter
                // below.
                return m_listHighLowSeries;
            }
            set
            {
                // The list is stored before the null check, so for a moment the field may hold
                // null. The else branch then replaces it, and the getter never returns null after
                // a set.
                m_listHighLowSeries = value;

                if (m_listHighLowSeries != null)
                {
                    foreach (HighLowSeries highLowSeries in m_listHighLowSeries)
                    {
                        // Null entries are skipped and stay in the list. Only non-null items get
                        // the view through YEC.
                        if (highLowSeries != null)
                        {
                            highLowSeries.YEC(this);
                        }
                    }
                }
                else
                {
                    // Assigning null clears the collection. For example, HighLowSeries = null
                    // leaves an empty list, and a later HighLowSeries.Count reads 0 instead of
                    // throwing.
                    m_listHighLowSeries = new List<HighLowSeries>();
                }

                // WEC(this, this) runs on every set, including null and empty lists, and it runs
                // after all items have had YEC called on them.
                WEC(this, this);
            }
        }
        #endregion

        #region AreaSeries
        /// <summary>
        /// Area series list.
        /// </summary>
        [Description("Area series list")]
        [Category("ChartSeries")]
        public List<AreaSeries> AreaSeries
        {
            get
            {
                return m_listAreaSeries;
            }
            set
            {
                // This setter works like the HighLowSeries setter: store the list, call YEC(this)
                // on non-null items, replace null with an empty list, then call WEC.
                m_listAreaSeries = value;

                if (m_listAreaSeries != null)
                {
                    foreach (AreaSeries genAreaSeries in m_listAreaSeries)
                    {
                        if (genAreaSeries != null)
                        {
                            genAreaSeries.YEC(this);
                        }
                    }
                }
                else
                {
                    // A null assignment leaves a fresh empty List<AreaSeries>, so code that
                    // enumerates AreaSeries does not need a null guard.
                    m_listAreaSeries = new List<AreaSeries>();
                }

                WEC(this, this);
            }
        }
        #endregion

        #region ConstantLine
        /// <summary>
        /// Constant lines list.
        /// </summary>
        [Description("Constant lines list")]
        [Category("ChartSeries")]
        public List<ConstantLine> ConstantLines
        {
            get
            {
                return m_listConstantLineSeries;
            }
            set
            {
                // The steps match the other list setters. Only the item type ConstantLine and the
                // field m_listConstantLineSeries differ.
                m_listConstantLineSeries = value;

                if (m_listConstantLineSeries != null)
                {
                    foreach (ConstantLine genConstantLine in m_listConstantLineSeries)
                    {
                        if (genConstantLine != null)
                        {
                            genConstantLine.YEC(this);
                        }
                    }
                }
                else
                {
                    m_listConstantLineSeries = new List<ConstantLine>();
                }

                WEC(this, this);
            }
        }
        #endregion

        #region Band
        /// <summary>
        /// Bands list.
        /// </summary>
        [Description("Bands list")]
        [Category("ChartSeries")]
        public List<Band> Bands
        {
            get
            {
                return m_listBands;
            }
            set
            {
                // Bands follow the same set pattern. Any Band objects in the previous list are
                // simply dropped from the field here and get no further call from this setter.
                m_listBands = value;

                if (m_listBands != null)
                {
                    foreach (Band genBand in m_listBands)
                    {
                        if (genBand != null)
                        {
                            genBand.YEC(this);
                        }
                    }
                }
                else
                {
                    m_listBands = new List<Band>();
                }

                WEC(this, this);
            }
        }
        #endregion

        #region BarSeries
        /// <summary>
        /// Bar series list.
        /// </summary>
        [Description("Bar series list")]
        [Category("ChartSeries")]
        public List<BarSeries> BarSeries
        {
            get
            {
                return m_listBarSeries;
            }
            set
            {
                // This is the same pattern for BarSeries. The whole list is replaced, so setting a
                // list of two bars leaves exactly those two, whatever was there before.
                m_listBarSeries = value;

                if (m_listBarSeries != null)
                {
                    foreach (BarSeries genBarSeries in m_listBarSeries)
                    {
                        if (genBarSeries != null)
                        {
                            genBarSeries.YEC(this);
                        }
                    }
                }
                else
                {
                    m_listBarSeries = new List<BarSeries>();
                }

                WEC(this, this);
            }
        }
        #endregion

        #region PolygonSeries
        /// <summary>
        /// Polygon series list.
        /// </summary>
        [Description("Polygon series list")]
        [Category("ChartSeries")]
        public List<PolygonSeries> PolygonSeries
        {
            get
            {
                return m_listPolygonSeries;
            }
            set
            {
                // The PolygonSeries setter stores the list, calls YEC(this) on each non-null
                // polygon, replaces null with an empty list and then calls WEC.
                m_listPolygonSeries = value;

                if (m_listPolygonSeries != null)
                {
                    foreach (PolygonSeries polygonSeries in m_listPolygonSeries)
                    {
                        if (polygonSeries != null)
                        {
                            polygonSeries.YEC(this);
                        }
                    }
                }
                else
                {
                    m_listPolygonSeries = new List<PolygonSeries>();
                }

                WEC(this, this);
            }
        }
        #endregion

        #region LineSeriesCursors
        /// <summary>
        /// Line series tracking cursors.
        /// </summary>
        [Description("Line series tracking cursors")]
        [Category("Chart")]
        public List<LineSeriesCursor> LineSeriesCursors
        {
            get
            {
                return m_listCursors;
            }
            set
            {
                // Cursors are stored in m_listCursors and handled the same way as the series lists
                // above, including replacing null with an empty list.
                m_listCursors = value;

                if (m_listCursors != null)
                {
                    foreach (LineSeriesCursor lineSeriesCursor in m_listCursors)
                    {
                        if (lineSeriesCursor != null)
                        {
                            lineSeriesCursor.YEC(this);
                        }
                    }
                }
                else
                {
                    m_listCursors = new List<LineSeriesCursor>();
                }

                WEC(this, this);
            }
        }
        #endregion
        #endregion

		#region ChartEventMarkers
        /// <summary>
        /// Chart event markers.
        /// </summary>
        [Category("Chart")]
        [Description("Chart event markers")]
        public List<ChartEventMarker> ChartEventMarkers
        {
            get
            {
                return m_listChartEventMarkers;
            }
            set
            {
                // Event markers follow the list-setter pattern. Markers added to the returned list
                // after this set are not passed to YEC here.
                m_listChartEventMarkers = value;

                if (m_listChartEventMarkers != null)
                {
                    foreach (ChartEventMarker chartEventMarker in m_listChartEventMarkers)
                    {
                        if (chartEventMarker != null)
                        {
                            chartEventMarker.YEC(this);
                        }
                    }
                }
                else
                {
                    m_listChartEventMarkers = new List<ChartEventMarker>();
                }

                WEC(this, this);
            }
        }
        #endregion

        #region Maps
        /// <summary>
        /// Maps.
        /// </summary>
        [Category("Chart")]
        [Description("Maps.")]
        public Map Maps
        {
            get
            {
                return m_map;
            }
            set
            {
                // When the same Map instance is assigned again, it is not disposed. It only goes
                // through YEC and WEC once more. A different instance, including null, disposes
                // the current map first.
                if (m_map != value)
                {
                    m_map.Dispose();
                }

                m_map = value;

                if (m_map != null)
                {
                    m_map.YEC(this);
                }
                else
                {
                    // The fallback map uses axis index 0 on both X and Y unless the aspect ratio
                    // options give other indexes.
                    int xAxisIndex = 0;
                    int yAxisIndex = 0;

                    // Both m_zoomPanOptions and its m_aspectRatio are checked, because either can
                    // be null at this point. The indexes stay at 0 in that case.
                    if ((m_zoomPanOptions != null) && (m_zoomPanOptions.m_aspectRatio != null))
                    {
                        xAxisIndex = m_zoomPanOptions.m_aspectRatio.m_iXAxisIndex;
                        yAxisIndex = m_zoomPanOptions.m_aspectRatio.m_iYAxisIndex;
                    }

                    // The chosen indexes must exist in m_listXAxes and m_listYAxes. For example,
                    // with one X axis and m_iXAxisIndex at 1, this indexing throws an
                    // ArgumentOutOfRangeException.
                    m_map = new Map(this, m_listXAxes[xAxisIndex], m_listYAxes[yAxisIndex]);
                }

                // WEC runs whether the new value was assigned or built here.
                WEC(this, this);
            }
        }
        #endregion

        #region TitlesAutoPlacement
        /// <summary>
        /// Automatic title placement settings.
        /// </summary>
        [Category("Chart")]
        [Description("Automatic title placement settings.")]
        public AutoLabelLocator TitlesAutoPlacement
        {
            get
            {
                return m_autoLabelLocator;
            }
            set
            {
                // The value is passed to WKD rather than stored here. The getter reads
                // m_autoLabelLocator, so WKD is the step that decides what that field ends up
                // holding.
                WKD(value);
                WEC(this, this);
            }
        }
        #endregion

        #region LegendBoxes
        /// <summary>
        /// ViewXY LegendBoxes.
        /// </summary>
        [Description("ViewXY LegendBoxes.")]
        [Category("Chart")]
        public List<LegendBoxXY> LegendBoxes
        {
            get
            {
                return m_listLegendBoxes;
            }
            set
            {
                m_listLegendBoxes = value;

                if (m_listLegendBoxes != null)
                {
                    foreach (LegendBoxXY legendBox in m_listLegendBoxes)
                    {
                        if (legendBox != null)
                        {
                            legendBox.YEC(this);
                        }
                    }
                }
                else
                {
                    m_listLegendBoxes = new List<LegendBoxXY>();
                }

                WEC(this, this);
            }
        }
        #endregion

        /// <summary>
        /// Determine if graph margins or space between Segments is automatically 
        /// calculated due LegendBoxes.
        /// </summary>
        [Description("Determine if graph margins or space between Segments is automatically calculated due LegendBoxes.")]
        [DefaultValue(false)]
        [Category("Chart")]
        public bool AutoSpaceLegendBoxes
        {
            get
            {
                return m_bAutoSpaceLegendBoxes;
            }
            set
            {
                // Unlike the list setters, this one calls WEC only when the value actually
                // changes. Setting the same bool twice therefore does nothing the second time.
                if (m_bAutoSpaceLegendBoxes != value)
                {
                    m_bAutoSpaceLegendBoxes = value;
                    // This WEC call passes a third argument, 1u << 10, which equals 1024. The list
                    // setters call WEC with two arguments.
                    WEC(this, this, 1u << 10);
                }
            }
        }

        #endregion

        #region ----- Internal functions and methods -----
        /// <summary>
        /// Zeroes the four integer members of OT and sets its M to ZE.A. Only these five members
        /// are touched, while AF.Q also clears I, J, K, L and O.
        /// </summary>
        private void ResetSeriesLimits()
        {
            OT.A = 0;
            OT.C = 0;
            OT.F = 0;
            OT.H = 0;

            OT.M = ViewXY.ZE.A;
        }

        /// <summary>
        /// Groups four integer limits, two PointFloat values, an axis pair, a ZE value and a flag.
        /// P and Q put the integers into two different starting states.
        /// </summary>
        internal class AF
        {
            public int A;
            public int C;
            public int F;
            public int H;

            public PointFloat I;
            public PointFloat J;

            public AxisY K;
            public AxisX L;

            /// <summary>
            /// M has type ZE, whose first member is A. Both ResetSeriesLimits and Q set M back to
            /// that value.
            /// </summary>
            public ViewXY.ZE M;

            public bool O;

            // Initialize series limits
            internal void P()
            {
                // A and C get int.MaxValue and F and H get int.MinValue. After P, any int is less
                // than or equal to A and C, and greater than or equal to F and H.
                this.A = C = int.MaxValue;
                F = H = int.MinValue;
            }

            // Reset
            internal void Q()
            {
                this.A = 0;

                C = 0;
                F = 0;
                H = 0;

                I.X = 0;
                I.Y = 0;

                J.X = 0;
                J.Y = 0;

                K = null;
                L = null;

                M = ViewXY.ZE.A;

                O = false;
            }
        }

        #region Delegates
        /// <summary>
        /// The delegate to use for handlers that receive the BeforePanning event.
        /// </summary>
        [Description("The delegate to use for handlers that receive the BeforePanning event.")]
        public delegate void BeforePanningEventHandler(Object sender, BeforePanningXYEventArgs e);

        /// <summary>
        /// The delegate to use for handlers that receive the BeforeZooming event.
        /// </summary>
        [Description("The delegate to use for handlers that receive the BeforeZooming event.")]
        public delegate void BeforeZoomingEventHandler(Object sender, BeforeZoomingXYEventArgs e);

        /// <summary>
        /// The delegate to use for handlers that receive the Panned event.
        /// </summary>
        [Description("The delegate to use for handlers that receive the Panned event.")]
        public delegate void PannedEventHandler(Object sender, PannedXYEventArgs e);

        /// <summary>
        /// The delegate to use for handlers that receive the Zoomed event.
        /// </summary>
        [Description("The delegate to use for handlers that receive the Zoomed event.")]
        public delegate void ZoomedEventHandler(Object sender, ZoomedXYEventArgs e);
        #endregion
        #endregion

        #region Classes

        #region Enumerations
        /// <summary>
        /// Visible chart enumeration.
        /// </summary>
        internal enum ZE : int
        {
            /// <summary>
            /// A is the first member and so has the value 0. A ZE field that was never assigned
            /// reads as A.
            /// </summary>
            A,

            /// <summary>
            /// C has the value 1.
            /// </summary>
            C,

            /// <summary>
            /// F has the value 2.
            /// </summary>
            F,

            /// <summary>No zoom rectangle (A), under the name the mouse code uses.</summary>
            None = A,
        }
        #endregion
        #endregion

        #region Events
        #endregion
    }

    /// <summary>
    /// Y-axis segment.
    /// </summary>
    [Serializable]
    [Description("Y-axis segment.")]
    [TypeConverter(typeof(GeneralTypeConverter))]
    public class YAxisSegment : ChartNode
    {
        #region ----- internal data members -----
        /// <summary>
        /// Segment bounds start position.
        /// </summary>
        [NonSerialized]
        internal int XQ;

        /// <summary>
        /// Segment bounds end position.
        /// </summary>
        [NonSerialized]
        internal int WU;

        /// <summary>
        /// XQ and WU under the names the axis layout writes them by (the segment's top and height).
        /// </summary>
        internal int PosX { get { return XQ; } set { XQ = value; } }

        /// <summary>
        /// PosWidth reads and writes WU directly. Setting PosWidth = 40 leaves WU at 40, and the
        /// reverse also holds.
        /// </summary>
        internal int PosWidth { get { return WU; } set { WU = value; } }

        /// <summary>
        /// The height starts at 1.0. Segments that keep this default all get the same weight
        /// relative to each other.
        /// </summary>
        internal double m_dHeight = 1.0;
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor.
        /// </summary>
        public YAxisSegment()
        {
            InitializeSegment();
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="owner">Owner.</param>
        public YAxisSegment(IChartNode owner)
            : base(owner)
        {
            InitializeSegment();
        }

        private void InitializeSegment()
        {
        }
        #endregion

        /// <summary>
        /// Segment height in relation to other segments.
        /// </summary>
        [DefaultValue(1.0)]
        public double Height
        {
            get
            {
                return m_dHeight;
            }
            set
            {
                // Any double is stored as given, with no range check. WEC runs on every set, even
                // when the value is unchanged.
                m_dHeight = value;
                WEC(this, this);
            }
        }
    }

    /// <summary>
    /// Zoom, pan options for ViewXY.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(GeneralTypeConverter))]
    [Description("Zoom, pan options for ViewXY.")]
    public partial class ZoomPanOptions : ZoomPanOptionsBase
    {
        #region ----- internal data members -----
        /// <summary>
        /// This field is created in Construct and recreated when it is found null in YEC or in the
        /// setter. After construction it normally stays non-null.
        /// </summary>
        internal AutoYFit m_autoYFit;
        internal AspectRatioOptions m_aspectRatio;
        internal bool m_bIgnoreZerosInLogFit;

        /// <summary>
        /// These initializers match the DefaultValue attributes on MouseWheelZooming, AltEnabled,
        /// ShiftEnabled and CtrlEnabled.
        /// </summary>
        internal MouseWheelZooming m_mouseWheelZooming = MouseWheelZooming.HorizontalAndVertical;
        internal RectangleZoomMode m_rectangleZoomMode = RectangleZoomMode.HorizontalAndVertical;
        internal bool m_bAltEnabled = true;
        internal bool m_bShiftEnabled = true;
        internal bool m_bCtrlEnabled = true;

        internal bool m_bMultiTouchZoomEnabled = true;
        internal bool m_bMultiTouchPanEnabled = true;
        internal MultiTouchZoomDirection m_multiTouchZoomDirection;
        /// <summary>
        /// The field starts at 2.0, which matches the DefaultValue on MultiTouchSensitivity. The
        /// setter accepts any double.
        /// </summary>
        internal double m_dMultiTouchSensitivity = 2.0;

        internal bool m_bRectangleZoomUnitsLinkYAxes;
        /// <summary>
        /// This field starts at 0. Its setter keeps it within 0 to 200.
        /// </summary>
        internal int m_iViewFitYMarginPixels;

        /// <summary>
        /// Limit rectangle zoom inside graph area.
        /// </summary>
        internal bool m_bRectangleZoomLimitInsideGraph;

        internal PanDirection m_panDirection = PanDirection.Both;
        internal RightToLeftZoomActionXY m_rightToLeftZoomAction = RightToLeftZoomActionXY.ZoomToFit;
        internal AxisMouseWheelAction m_mouseWheelAction = AxisMouseWheelAction.Pan;
        #endregion

        #region Constructor, destructor, init

        /// <summary>
        /// Constructor.
        /// </summary>
        public ZoomPanOptions()
            : base()
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="owner">Owner.</param>
        [Description("Constructor.")]
        public ZoomPanOptions(ViewXY owner)
            : base(owner)
        {
        }
        #endregion

        #region ----- public properties -----
        #region AutoYFit
        /// <summary>
        /// Auto Y fit options.
        /// </summary>
        [Description("Auto Y fit options.")]
        public AutoYFit AutoYFit
        {
            get
            {
                return m_autoYFit;
            }
            set
            {
                // Unlike AspectRatioOptions below, this setter calls no WEC after the child is
                // replaced.
                SetAutoYFit(value);
            }
        }
        #endregion

        #region AspectRatioOptions
        /// <summary>
        /// Aspect ratio options.
        /// </summary>
        [Description("Aspect ratio options.")]
        public AspectRatioOptions AspectRatioOptions
        {
            get
            {
                return m_aspectRatio;
            }
            set
            {
                // SetAspectRatioOptions runs first, so m_aspectRatio already holds the new value,
                // or a fresh default instance, when WEC is called.
                SetAspectRatioOptions(value);
                WEC(this, this);
            }
        }
        #endregion

        #region MouseWheelZooming
        /// <summary>
        /// Mouse wheel zooming.
        /// </summary>
        [Description("Mouse wheel zooming")]
        [DefaultValue(MouseWheelZooming.HorizontalAndVertical)]
        public MouseWheelZooming MouseWheelZooming
        {
            get
            {
                return m_mouseWheelZooming;
            }
            set
            {
                // This setter and the simple ones after it only store the value. They do not call
                // WEC or validate anything.
                m_mouseWheelZooming = value;
            }
        }
        #endregion

        #region AltEnabled
        /// <summary>
        /// Alt-key enabled.
        /// </summary>
        [DefaultValue(true)]
        [Description("Alt-key enabled.")]
        public virtual bool AltEnabled
        {
            get
            {
                return m_bAltEnabled;
            }
            set
            {
                m_bAltEnabled = value;
            }
        }
        #endregion

        #region ShiftEnabled
        /// <summary>
        /// Shift-key enabled.
        /// </summary>
        [Description("Shift-key enabled.")]
        [DefaultValue(true)]
        public bool ShiftEnabled
        {
            get
            {
                return m_bShiftEnabled;
            }
            set
            {
                m_bShiftEnabled = value;
            }
        }
        #endregion

        #region CtrlEnabled
        /// <summary>
        /// Ctrl-key enabled.
        /// </summary>
        [Description("Ctrl-key enabled.")]
        [DefaultValue(true)]
        public bool CtrlEnabled
        {
            get
            {
                return m_bCtrlEnabled;
            }
            set
            {
                m_bCtrlEnabled = value;
            }
        }
        #endregion

        #region IgnoreZerosInLogFit
        /// <summary>
        /// If log scale is used for y-axis, Y fit settings can affect. So, ignore zeros is used.
        /// </summary>
        [DefaultValue(false)]
        public bool IgnoreZerosInLogFit
        {
            get
            {
                return m_bIgnoreZerosInLogFit;
            }
            set
            {
                m_bIgnoreZerosInLogFit = value;
            }
        }
        #endregion

        #region MultiTouchZoomEnabled
        /// <summary>
        /// Enable multi-touch zooming.
        /// </summary>
        [Description("Enable multi-touch zooming.")]
        [DefaultValue(true)]
        public bool MultiTouchZoomEnabled
        {
            get
            {
                return m_bMultiTouchZoomEnabled;
            }
            set
            {
                m_bMultiTouchZoomEnabled = value;
            }
        }
        #endregion

        #region MultiTouchPanEnabled
        /// <summary>
        /// Enable multi-touch panning.
        /// </summary>
        [Description("Enable multi-touch panning.")]
        [DefaultValue(true)]
        public bool MultiTouchPanEnabled
        {
            get
            {
                return m_bMultiTouchPanEnabled;
            }
            set
            {
                m_bMultiTouchPanEnabled = value;
            }
        }
        #endregion

        #region MultiTouchZoomDirection
        /// <summary>
        /// Multi-touch zoom direction.
        /// </summary>
        [Description("Multi-touch zoom direction.")]
        [DefaultValue(MultiTouchZoomDirection.Rails)]
        public MultiTouchZoomDirection MultiTouchZoomDirection
        {
            get
            {
                return m_multiTouchZoomDirection;
            }
            set
            {
                m_multiTouchZoomDirection = value;
            }
        }
        #endregion

        #region MultiTouchSensitivity

        /// <summary>
        /// Gets or sets touch sensitivity. Compression distance is divided by sensitivity when computing zoom factor.
        /// </summary>
        [Description("Gets or sets touch sensitivity.")]
        [DefaultValue(2.0)]
        public double MultiTouchSensitivity
        {
            get
            {
                return m_dMultiTouchSensitivity;
            }
            set
            {
                m_dMultiTouchSensitivity = value;
            }
        }
        #endregion

        #region RectangleZoomUnitsLinkYAxes
        /// <summary>
        /// Link zooming if possible based on Units texts.
        /// </summary>
        [Description("Link zooming if possible based on Units texts.")]
        [Category("Chart")]
        [DefaultValue(false)]
        public bool RectangleZoomUnitsLinkYAxes
        {
            get
            {
                return m_bRectangleZoomUnitsLinkYAxes;
            }
            set
            {
                m_bRectangleZoomUnitsLinkYAxes = value;
            }
        }
        #endregion

        #region ViewFitYMarginPixels

        /// <summary>
        /// Margin in pixels.
        /// </summary>
        [Description("Margin in pixels.")]
        [DefaultValue(0)]
        public int ViewFitYMarginPixels
        {
            get
            {
                return m_iViewFitYMarginPixels;
            }
            set
            {
                // Values are clamped to the range 0 to 200. For example, -5 is stored as 0, 350 as
                // 200, and 50 is kept as is.
                if (value < 0)
                {
                    value = 0;
                }

                if (value > 200)
                {
                    value = 200;
                }

                m_iViewFitYMarginPixels = value;
            }
        }
        #endregion

        #region RectangleZoomAboutOrigin
        /// <summary>
        /// Enable zooming around axis values defined in axes ZoomOrigin property.
        /// </summary>
        [Obsolete("See RectangleZoomMode for ZoomOrigin options. For old behavior, use AboutXYZoomOrigin value in RectangleZoomDirection.")]
        [DefaultValue(false)]
        [Description("Enable zooming around axis values defined in axes ZoomOrigin property.")]
        public bool RectangleZoomAboutOrigin
        {
            get
            {
                // Reads true only when RectangleZoomMode is one of the three About...ZoomOrigin
                // values.
                return DOD();
            }
            set
            {
                // Keeps the current direction and changes only the origin part. For example, with
                // mode Vertical, setting true gives AboutYAxisZoomOrigin, and setting false again
                // gives Vertical.
                SetRectangleZoomMode(GetRectangleZoomDirection(), value);
            }
        }
        #endregion

        #region RectangleZoomDirection
        /// <summary>
        /// Layered Y-axis zoom direction
        /// </summary>
        [Obsolete("Use RectangleZoomMode instead. HorizontalAndVertical replaces Both, in case of zoom origin feature is not used. If case of ZoomOrigin, use AboutXYZoomOrigin for similar purpose.")]
        [DefaultValue(RectangleZoomDirection.Both)]
        [Description("Layered Y-axis zoom direction")]
        public RectangleZoomDirection RectangleZoomDirection
        {
            get
            {
                // The getter drops the origin part of the mode. For example, AboutXAxisZoomOrigin
                // reads as Horizontal.
                return GetRectangleZoomDirection();
            }
            set
            {
                // Keeps the current origin flag and changes only the direction. For example, with
                // mode AboutXAxisZoomOrigin, setting Both gives AboutXYZoomOrigin.
                SetRectangleZoomMode(value, DOD());
            }
        }
        #endregion

        #region RectangleZoomMode
        /// <summary>
        /// Zoom mode.
        /// </summary>
        [DefaultValue(RectangleZoomMode.HorizontalAndVertical)]
        [Description("Zoom mode.")]
        public RectangleZoomMode RectangleZoomMode
        {
            get
            {
                return m_rectangleZoomMode;
            }
            set
            {
                m_rectangleZoomMode = value;
                // HOD runs after the field is assigned, so its check sees the new mode.
                HOD();
            }
        }
        #endregion

        #region RectangleZoomLimitInsideGraph
        /// <summary>
        /// Limit rectangle zoom inside graph.
        /// </summary>
        [Description("Limit rectangle zoom inside graph.")]
        [Category("Chart")]
        [DefaultValue(false)]
        public bool RectangleZoomLimitInsideGraph
        {
            get
            {
                return m_bRectangleZoomLimitInsideGraph;
            }
            set
            {
                m_bRectangleZoomLimitInsideGraph = value;
            }
        }
        #endregion

        #region PanDirection
        /// <summary>
        /// Pan direction.
        /// </summary>
        [DefaultValue(PanDirection.Both)]
        [Description("Pan direction.")]
        public PanDirection PanDirection
        {
            get
            {
                return m_panDirection;
            }
            set
            {
                m_panDirection = value;
            }
        }
        #endregion

        #region RightToLeftZoomAction
        /// <summary>
        /// Right-to-left zoom action.
        /// </summary>
        [Description("Right-to-left zoom action.")]
        [DefaultValue(RightToLeftZoomActionXY.ZoomToFit)]
        public RightToLeftZoomActionXY RightToLeftZoomAction
        {
            get
            {
                return m_rightToLeftZoomAction;
            }
            set
            {
                m_rightToLeftZoomAction = value;
            }
        }
        #endregion

        #region AxisMouseWheelAction
        /// <summary>
        /// Mouse wheel action on axis.
        /// </summary>
        [Description("Mouse wheel action on axis.")]
        [DefaultValue(AxisMouseWheelAction.Pan)]
        public AxisMouseWheelAction AxisMouseWheelAction
        {
            get
            {
                return m_mouseWheelAction;
            }
            set
            {
                m_mouseWheelAction = value;
            }
        }
        #endregion
        #endregion

        #region ----- Protected functions and methods -----
        /// <summary>
        /// Implements internal construction.
        /// Constructs sub-nodes.
        /// </summary>
        protected override void Construct()
        {
            // The base construction runs before the two child nodes are created here.
            base.Construct();

            CreateAspectRatioOptions();
            CreateAutoYFit();
        }

        /// <summary>
        /// Set subnode owners.
        /// </summary>
        [Description("Set subnode owners.")]
        internal override bool YEC(A.JE owner)
        {
            // The results are combined with |=, so the method returns true if the base or either
            // child reports true.
            bool changeResult = base.YEC(owner);

            if (m_autoYFit != null)
            {
                changeResult |= m_autoYFit.YEC(this);
            }
            else
            {
                // A missing AutoYFit is rebuilt with its default settings, and the result is
                // forced to true even when nothing else changed.
                CreateAutoYFit();
                changeResult = true;
            }

            if (m_aspectRatio != null)
            {
                changeResult |= m_aspectRatio.YEC(this);
            }
            else
            {
                CreateAspectRatioOptions();
                changeResult = true;
            }

            return changeResult;
        }

        /// <summary>
        /// Release resources.
        /// </summary>
        /// <param name="disposing">If true, call from dispose, otherwise calls from finalizer.</param>
        protected override void Dispose(bool disposing)
        {
            // The children are disposed only on the disposing path. On the finalizer path the
            // references are just dropped.
            if (disposing)
            {
                if (m_autoYFit != null)
                {
                    m_autoYFit.Dispose();
                }

                if (m_aspectRatio != null)
                {
                    m_aspectRatio.Dispose();
                }
            }

            // Both fields are cleared on both paths before base.Dispose runs.
            m_autoYFit = null;
            m_aspectRatio = null;

            base.Dispose(disposing);
        }
        #endregion

        #region ----- Private functions and methods -----
        /// <summary>
        /// Disposes any existing instance before replacing it. The new AutoYFit starts disabled,
        /// with TargetAllYAxes off and an update interval of 100, which its field name marks as
        /// milliseconds.
        /// </summary>
        private void CreateAutoYFit()
        {
            if (m_autoYFit != null)
            {
                m_autoYFit.Dispose();
            }

            m_autoYFit = new AutoYFit(this);
            m_autoYFit.m_bEnabled = false;
            m_autoYFit.m_bTargetAllYAxes = false;
            m_autoYFit.m_uiUpdateIntervalMs = 100;
        }

        private void CreateAspectRatioOptions()
        {
            if (m_aspectRatio != null)
            {
                m_aspectRatio.Dispose();
            }

            // The new options are created with this object as owner and their constructor's
            // default settings.
            m_aspectRatio = new AspectRatioOptions(this);
        }

        private void SetAutoYFit(AutoYFit autoYFit)
        {
            // The old child is disposed only when a different instance is assigned. Assigning the
            // current instance again only re-runs YEC on it.
            if ((m_autoYFit != null) && (m_autoYFit != autoYFit))
            {
                m_autoYFit.Dispose();
            }

            m_autoYFit = autoYFit;

            if (m_autoYFit != null)
            {
                m_autoYFit.YEC(this);
            }
            else
            {
                // A null argument is never kept. It is replaced with a fresh default AutoYFit from
                // CreateAutoYFit.
                CreateAutoYFit();
            }
        }

        private void SetAspectRatioOptions(AspectRatioOptions aspectRatio)
        {
            // This follows the same rule as SetAutoYFit: dispose only a replaced instance, pass a
            // kept instance to YEC, and rebuild on null.
            if ((m_aspectRatio != null) && (m_aspectRatio != aspectRatio))
            {
                m_aspectRatio.Dispose();
            }

            m_aspectRatio = aspectRatio;

            if (m_aspectRatio != null)
            {
                m_aspectRatio.YEC(this);
            }
            else
            {
                CreateAspectRatioOptions();
            }
        }

        /// <summary>
        /// Maps the current mode to whether it zooms about a zoom origin. Any value outside the six
        /// listed members falls to the default case and returns false.
        /// </summary>
        internal bool DOD()
        {
            switch (m_rectangleZoomMode)
            {
                // no zoom origin options
                case RectangleZoomMode.Horizontal:
                case RectangleZoomMode.Vertical:
                case RectangleZoomMode.HorizontalAndVertical:
                    return false;

                // zoom origin options
                case RectangleZoomMode.AboutXYZoomOrigin:
                case RectangleZoomMode.AboutXAxisZoomOrigin:
                case RectangleZoomMode.AboutYAxisZoomOrigin:
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// True only for plain Horizontal. AboutXAxisZoomOrigin, although it is horizontal as well,
        /// returns false here.
        /// </summary>
        internal bool EOD()
        {
            return (m_rectangleZoomMode == RectangleZoomMode.Horizontal);
        }

        /// <summary>
        /// Two modes map to Both: HorizontalAndVertical and AboutXYZoomOrigin. This is why
        /// round-tripping through the obsolete properties needs DOD to restore the origin flag.
        /// </summary>
        private RectangleZoomDirection GetRectangleZoomDirection()
        {
            switch (m_rectangleZoomMode)
            {
                case RectangleZoomMode.Horizontal:
                    return RectangleZoomDirection.Horizontal;
                case RectangleZoomMode.Vertical:
                    return RectangleZoomDirection.Vertical;
                case RectangleZoomMode.HorizontalAndVertical:
                    return RectangleZoomDirection.Both;
                case RectangleZoomMode.AboutXYZoomOrigin:
                    return RectangleZoomDirection.Both;
                case RectangleZoomMode.AboutXAxisZoomOrigin:
                    return RectangleZoomDirection.Horizontal;
                case RectangleZoomMode.AboutYAxisZoomOrigin:
                    return RectangleZoomDirection.Vertical;
                default:
                    return RectangleZoomDirection.Both;
            }
        }

        /// <summary>
        /// Combines the direction and the origin flag into one of six modes. A direction value
        /// outside the three handled cases leaves the mode unchanged, but HOD still runs.
        /// </summary>
        private void SetRectangleZoomMode(RectangleZoomDirection direction, bool aboutOrigin)
        {
            switch (direction)
            {
                case RectangleZoomDirection.Both:

                    if (aboutOrigin)
                    {
                        m_rectangleZoomMode = RectangleZoomMode.AboutXYZoomOrigin;
                    }
                    else
                    {
                        m_rectangleZoomMode = RectangleZoomMode.HorizontalAndVertical;
                    }

                    break;

                case RectangleZoomDirection.Horizontal:

                    if (aboutOrigin)
                    {
                        m_rectangleZoomMode = RectangleZoomMode.AboutXAxisZoomOrigin;
                    }
                    else
                    {
                        m_rectangleZoomMode = RectangleZoomMode.Horizontal;
                    }

                    break;

                case RectangleZoomDirection.Vertical:

                    if (aboutOrigin)
                    {
                        m_rectangleZoomMode = RectangleZoomMode.AboutYAxisZoomOrigin;
                    }
                    else
                    {
                        m_rectangleZoomMode = RectangleZoomMode.Vertical;
                    }

                    break;
            }

            HOD();
        }

        internal void HOD()
        {
            // The check applies only when the aspect ratio options exist and their ratio is not
            // Distance.Automatic.
            if (m_aspectRatio != null)
            {
                if (m_aspectRatio.m_aspectRatio != Distance.Automatic)
                {
                    switch (m_rectangleZoomMode)
                    {
                        // Only Horizontal and Vertical trigger the message. HorizontalAndVertical
                        // and the three About... modes pass without it.
                        case RectangleZoomMode.Horizontal:
                        case RectangleZoomMode.Vertical:

                            // The message is sent through O.GJC only when O is set. The mode stays
                            // as assigned in every case.
                            if (O != null)
                            {
                                O.GJC(MessageSeverity.Information, MessageType.InvalidPropertySetting, this, "Only AboutXAxisZoomOrigin and AboutYAxisZoomOrigin origin options are allowed.");
                            }

                            break;
                    }
                }
            }
        }
        #endregion
    }
}
