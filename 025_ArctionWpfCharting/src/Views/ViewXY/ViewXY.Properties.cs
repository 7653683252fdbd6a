/*
 * Exposes the settings and content lists of an XY chart view, plus the layout data of one Y-axis
 * segment. Most setters store the given object, hook every item to the view with ChainAttach so it
 * knows its owner, and then call ChainInvalidate to ask the view to refresh. List setters replace
 * null with a new empty list, while the axis setters hand null or empty input to a default
 * builder. Option objects such as bar, zoom/pan, axis-layout and title-placement settings go
 * through InitializeLocal... helpers instead of a plain store. YAxisSegment keeps a serialized
 * height together with pixel layout values that are not serialized.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.ComponentModel;


using Arction.Wpf.Charting;
using Arction.Wpf.Charting.SeriesXY;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.Annotations;
using Arction.Wpf.Charting.Maps;
using Arction.Wpf.Charting.EventMarkers;

namespace Arction.Wpf.Charting.Views.ViewXY
{
    /// <summary>
    /// XY graph view. Allows super-fast data visualization in XY graph.
    /// </summary>
    public partial class ViewXY : View2D
    {
        #region --- Events ---
        //Event handling
        [field: NonSerializedAttribute()]  
        [Description("Panning is about to start.")]
        [Category("Chart")]
        public event BeforePanningEventHandler BeforePanning;
        /// <summary>
        /// The field-targeted NonSerialized attribute applies to the hidden delegate field behind
        /// the event, so serializing a view does not try to serialize the objects subscribed to
        /// these events.
        /// </summary>
        [field: NonSerializedAttribute()]  
        [Description("Zooming has ended.")]
        [Category("Chart")]
        public event ZoomedEventHandler Zoomed;
        [field: NonSerializedAttribute()]  
        [Description("Panning has ended.")]
        [Category("Chart")]
        public event PannedEventHandler Panned;
        #endregion


        /// <summary>
        /// These delegates are nested in ViewXY, so code outside the class names them as
        /// ViewXY.ZoomedEventHandler and so on; each takes the sender and an XY-specific event-args
        /// type.
        /// </summary>
        [Description("The delegate to use for handlers that receive the BeforeZooming event.")]
        public delegate void BeforeZoomingEventHandler(Object sender, BeforeZoomingXYEventArgs e);
        [Description("The delegate to use for handlers that receive the Zoomed event.")]
        public delegate void ZoomedEventHandler(Object sender, ZoomedXYEventArgs e);
        [Description("The delegate to use for handlers that receive the BeforePanning event.")]
        public delegate void BeforePanningEventHandler(Object sender, BeforePanningXYEventArgs e);
        [Description("The delegate to use for handlers that receive the Panned event.")]
        public delegate void PannedEventHandler(Object sender, PannedXYEventArgs e);

        #region --- Public Methods ---

        //Creators
        public static List<AxisX> CreateDefaultXAxes()
        {
            // Capacity 1 matches the single axis added. Each call builds a fresh list and a fresh
            // axis, so two views never share the default axis instances.
            List<Axes.AxisX> axesX = new List<Axes.AxisX>(1);
            axesX.Add(new Axes.AxisX());
            return axesX;
        }

        //Creators
        public static List<AxisY> CreateDefaultYAxes()
        {
            // Same shape as CreateDefaultXAxes: a new one-element list holding a new AxisY each
            // time it is called.
            List<Axes.AxisY> axesY = new List<Axes.AxisY>(1);
            axesY.Add(new Axes.AxisY());
            return axesY;
        }

        //Creators
        public static List<LegendBoxXY> CreateDefaultLegendBoxes()
        {            
            // Returns a new list with one LegendBoxXY. The boxes are not attached to any view
            // here; attaching happens when the list is assigned to LegendBoxes.
            List<LegendBoxXY> listLegendBoxes = new List<LegendBoxXY>(1);
            listLegendBoxes.Add(new LegendBoxXY());
            return listLegendBoxes;
        }
        #endregion

        #region --- Public Properties ---

        #region CommonProperties
        /// <summary>
        /// Bar view options
        /// </summary>
        [Description("Bar view options")]
        [Category("Chart")]
        public Arction.Wpf.Charting.Views.ViewXY.BarViewOptions BarViewOptions
        {
            get
            {
                return m_barViewOptions;
            }
            set
            {
                // The setter leaves all storing and attaching to InitializeLocalBarViewOptions and
                // requests no invalidation itself, unlike most setters in this class.
                InitializeLocalBarViewOptions(value);
            }
        }

        /// <summary>
        /// Border
        /// </summary>
        [Description("Border")]
        [Category("Chart")]
        public Arction.Wpf.Charting.Views.ViewXY.ThinBorderXY Border
        {
            get
            {
                // The border field is cast with `as`, so if it holds a border that is not a
                // ThinBorderXY, the getter returns null instead of throwing.
                return m_tbMarginBorder as ThinBorderXY;
            }
            set
            {
                // SetBorder runs before ChainInvalidate so that the refresh already sees the new
                // border.
                this.SetBorder(value);
                ChainInvalidate(this, this, 0, "");
            }
        }

        /// <summary>
        /// List of X Axes
        /// </summary>
        [Description("List of X Axes")]
        [Category("Chart")]
        public List<Axes.AxisX> XAxes
        {
            get
            {
                return m_listXAxes;
            }
            set
            {
                // The caller's list instance is stored as-is, not copied. Axes added to it later
                // through Add are not attached by this setter.
                m_listXAxes = value;
                // Null and an empty list both take the else branch. Assigning new List<AxisX>() is
                // therefore treated the same as assigning null.
                if (m_listXAxes != null && 0 < m_listXAxes.Count)
                {
                    foreach (Axes.AxisX axis in m_listXAxes)
                    {
                        // Attaching each axis to this view comes before the range-change
                        // notification, so the axes are already owned by the view when that
                        // notification runs.
                        axis.ChainAttach(this);
                    }
                    OnStateXAxesVisibleRangeTunedChanged();
                }
                else
                {
                    // DefaultObjectXAxes takes over when no usable axis was supplied, because
                    // other code such as the Maps setter indexes into the axis lists.
                    DefaultObjectXAxes();
                }
                // Invalidation runs on both branches, so any assignment, even of null, asks for a
                // refresh.
                ChainInvalidate(this, this, 0, "");
            }
        }

        /// <summary>
        /// List of Y Axes
        /// </summary>
        [Description("List of Y Axes")]
        [Category("Chart")]
        public List<Axes.AxisY> YAxes
        {
            get
            {
                return m_listYAxes;
            }
            set
            {
                m_listYAxes = value;
                // Mirrors the X-axis setter: a non-empty list is attached axis by axis, and null
                // or an empty list goes to DefaultObjectYAxes.
                if (m_listYAxes != null && 0 < m_listYAxes.Count)
                {
                    foreach (Axes.AxisY axis in m_listYAxes)
                    {
                        axis.ChainAttach(this);
                    }
                    OnStateXAxesVisibleRangeTunedChanged();
                }
                else
                {
                    DefaultObjectYAxes();
                }
                ChainInvalidate(this, this, 0, "");
            }
        }



        /// <summary>
        /// Render graph borders over series
        /// </summary>
        [Description("Render graph borders over series")]
        [Category("Chart")]
        [DefaultValue(true)]
        [Obsolete("Use RenderBehindSeries attribute instead BCB (true<->false)")]
        [Browsable(false)]
        public bool GraphBordersOverSeries
        {
            get
            {
                // The getter inverts the border's own flag. A border rendered behind the series
                // returns false here, and one rendered in front returns true.
                return !m_tbMarginBorder.IsRenderedBehindSeries();
            }
            set
            {
                // Only a ThinBorderXY can be switched. For any other border type the assignment is
                // ignored and no refresh is requested.
                if (m_tbMarginBorder is ThinBorderXY)
                {
                    (m_tbMarginBorder as ThinBorderXY).SetRenderBehindSerie(!value);
                    ChainInvalidate(this, this, 0, "");
                }                            
            }
        }


        /// <summary>
        /// Zoom, pan and auto-fit options
        /// </summary>
        [Description("Zoom, pan and auto-fit options")]
        [Category("Chart")]
        public ZoomPanOptions ZoomPanOptions
        {
            get
            {
                return m_zoomPanOptions;
            }
            set
            {
                // As with BarViewOptions, the whole assignment is delegated to
                // InitializeLocalZoomPanOptions, and this setter calls no ChainInvalidate.
                InitializeLocalZoomPanOptions(value);
            }
        }


        /// <summary>
        /// List annotations
        /// </summary>
        [Description("List annotations")]
        [Category("Chart")]
        public List<AnnotationXY> Annotations
        {
            get
            {
                return m_listAnnotations;
            }
            set
            {
                m_listAnnotations = value;
                // Unlike the axis setters, an empty list is kept as given. Only null is replaced,
                // so after any assignment the getter returns a non-null list.
                if (m_listAnnotations != null)
                {
                    foreach (AnnotationXY item in m_listAnnotations)
                    {
                        // If the list contains a null entry, ChainAttach is called on null and a
                        // NullReferenceException is thrown before the refresh request.
                        item.ChainAttach(this);
                    }
                }
                else
                {
                    m_listAnnotations = new List<AnnotationXY>();
                }

                ChainInvalidate(this, this, 0, "");
            }
        }



        /// <summary>
        /// Axis layout 
        /// </summary>
        [Description("Axis layout")]
        [Category("Chart")]
        public AxisLayout AxisLayout
        {
            get
            {
                return m_axisLayout;
            }
            set
            {
                // InitializeLocalAxisLayout handles the new layout object. Afterwards an explicit
                // ChainInvalidate asks for a refresh, because axis layout affects where everything
                // is drawn.
                InitializeLocalAxisLayout(value);
                ChainInvalidate(this, this, 0, "");
            }
        }


        /// <summary>
        /// Destroy points from PointLineSeries and SampleDataSeries that are scrolled out of X axis minimum. \nAlso destroys out-scrolled bar series values. \nImproves real-time display performance and prevents memory from filling up.
        /// </summary>	
        [DefaultValue(false)]
        [Description("Destroy points from PointLineSeries and SampleDataSeries that are scrolled out of X axis minimum.\nAlso destroys out-scrolled bar series values.\nImproves real-time display performance and prevents memory from filling up.")]
        [Category("Chart")]
        public bool DropOldSeriesData
        {
            get
            {
                return m_bDropOldSeriesData;
            }
            set
            {
                // Only the flag is stored; no refresh is requested, so the setting is applied
                // whenever that data is next processed.
                m_bDropOldSeriesData = value;
            }
        }

        /// <summary>
        /// Destroy chart event markers and series event markers that are scrolled out of X axis minimum. \nImproves real-time display performance and prevents memory from filling up.
        /// </summary>	
        [Category("Chart")]
        [DefaultValue(false)]
        [Description("Destroy chart event markers and series event markers that are scrolled out of X axis minimum.\nImproves real-time display performance and prevents memory from filling up.")]
        public bool DropOldEventMarkers
        {
            get
            {
                return m_bDropOldEventMarkers;
            }
            set
            {
                // Plain store with no invalidation, the same as DropOldSeriesData.
                m_bDropOldEventMarkers = value;
            }
        }

        #endregion

        #region ChartSeries

        /// <summary>
        /// Point line series list
        /// </summary>
        [Description("Point line series list")]
        [Category("ChartSeries")]
        public List<PointLineSeries> PointLineSeries
        {
            get
            {
                return m_listPointLineSeries;
            }
            set
            {
                // Stores the caller's list itself. Series later added to the same list with Add
                // are not attached by this setter and must be attached by whatever code adds them.
                m_listPointLineSeries = value;
                if (m_listPointLineSeries != null)
                {
                    foreach (PointLineSeries item in m_listPointLineSeries)
                    {
                        item.ChainAttach(this);
                    }
                }
                else
                {
                    // Assigning null yields an empty list with Count 0, so code that enumerates
                    // PointLineSeries does not need a null check.
                    m_listPointLineSeries = new List<PointLineSeries>();
                }
                ChainInvalidate(this, this, 0, "");
            }
        }

        /// <summary>
        /// Freeform point line series list
        /// </summary>
        [Description("Freeform point line series list")]
        [Category("ChartSeries")]
        public List<FreeformPointLineSeries> FreeformPointLineSeries
        {
            get
            {
                return m_listFreeformPointLineSeries;
            }
            set
            {
                // Same pattern as PointLineSeries: store the list, attach each item, replace null
                // with an empty list, then invalidate.
                m_listFreeformPointLineSeries = value;
                if (m_listFreeformPointLineSeries != null)
                {
                    foreach (FreeformPointLineSeries item in m_listFreeformPointLineSeries)
                    {
                        // Attaching gives each freeform series this view as its owner, so its own
                        // later changes can send invalidation up through the view.
                        item.ChainAttach(this);
                    }
                }
                else
                {
                    m_listFreeformPointLineSeries = new List<FreeformPointLineSeries>();
                }
                ChainInvalidate(this, this, 0, "");
            }
        }

        /// <summary>
        /// Sample data series list
        /// </summary>
        [Description("Sample data series list")]
        [Category("ChartSeries")]
        public List<SampleDataSeries> SampleDataSeries
        {
            get
            {
                return m_listSampleDataSeries;
            }
            set
            {
                // Sample data series follow the shared list pattern; an empty list is kept as is
                // and attaches nothing.
                m_listSampleDataSeries = value;
                if (m_listSampleDataSeries != null)
                {
                    foreach (SampleDataSeries item in m_listSampleDataSeries)
                    {
                        item.ChainAttach(this);
                    }
                }
                else
                {
                    m_listSampleDataSeries = new List<SampleDataSeries>();
                }
                ChainInvalidate(this, this, 0, "");
            }
        }


        /// <summary>
        /// Stock data series list
        /// </summary>
        [Description("Stock data series list")]
        [Category("ChartSeries")]
        public List<StockSeries> StockSeries
        {
            get
            {
                return m_listStockStickSeries;
            }
            set
            {
                // The getter and setter use a field named m_listStockStickSeries for the
                // StockSeries property.
                m_listStockStickSeries = value;
                if (m_listStockStickSeries != null)
                {
                    foreach (StockSeries item in m_listStockStickSeries)
                    {
                        item.ChainAttach(this);
                    }
                }
                else
                {
                    // A null assignment becomes an empty StockSeries list, so the getter never
                    // returns null after a set.
                    m_listStockStickSeries = new List<StockSeries>();
                }
                ChainInvalidate(this, this, 0, "");
            }
        }

        /// <summary>
        /// Line segment collection list
        /// </summary>
        [Description("Line segment collection list")]
        [Category("ChartSeries")]
        public List<LineCollection> LineCollections
        {
            get
            {
                return m_listLineCollections;
            }
            set
            {
                // Line collections follow the same attach-then-invalidate order as the series
                // lists above.
                m_listLineCollections = value;
                if (m_listLineCollections != null)
                {
                    foreach (LineCollection item in m_listLineCollections)
                    {
                        item.ChainAttach(this);
                    }
                }
                else
                {
                    m_listLineCollections = new List<LineCollection>();
                }
                ChainInvalidate(this, this, 0, "");
            }
        }


        /// <summary>
        /// Intensity grid series list
        /// </summary>
        [Description("Intensity grid series list")]
        [Category("ChartSeries")]
        public List<IntensityGridSeries> IntensityGridSeries
        {
            get
            {
                return m_listIntensityGridSeries;
            }
            set
            {
                // Intensity grid series: store, attach each, replace null, invalidate.
                m_listIntensityGridSeries = value;
                if (m_listIntensityGridSeries != null)
                {
                    foreach (IntensityGridSeries item in m_listIntensityGridSeries)
                    {
                        item.ChainAttach(this);
                    }
                }
                else
                {
                    m_listIntensityGridSeries = new List<IntensityGridSeries>();
                }

                // The refresh is requested after every item is attached, so a single invalidation
                // covers the whole new list.
                ChainInvalidate(this, this, 0, "");
            }
        }

        /// <summary>
        /// Intensity mesh series list
        /// </summary>
        [Description("Intensity mesh series list")]
        [Category("ChartSeries")]
        public List<IntensityMeshSeries> IntensityMeshSeries
        {
            get
            {
                return m_listIntensityMeshSeries;
            }
            set
            {
                // Intensity mesh series use the same list pattern; duplicate entries in the list
                // are attached once per occurrence.
                m_listIntensityMeshSeries = value;
                if (m_listIntensityMeshSeries != null)
                {
                    foreach (IntensityMeshSeries item in m_listIntensityMeshSeries)
                    {
                        item.ChainAttach(this);
                    }
                }
                else
                {
                    m_listIntensityMeshSeries = new List<IntensityMeshSeries>();
                }

                ChainInvalidate(this, this, 0, "");
            }
        }


        /// <summary>
        /// High-low series list
        /// </summary>
        [Description("High-low series list")]
        [Category("ChartSeries")]
        public List<HighLowSeries> HighLowSeries
        {
            get
            {
                return m_listHighLowSeries;
            }
            set
            {
                // High-low series list is stored by reference and then each entry is attached to
                // this view.
                m_listHighLowSeries = value;
                if (m_listHighLowSeries != null)
                {
                    foreach (HighLowSeries item in m_listHighLowSeries)
                    {
                        item.ChainAttach(this);
                    }
                }
                else
                {
                    m_listHighLowSeries = new List<HighLowSeries>();
                }

                ChainInvalidate(this, this, 0, "");
            }
        }

        /// <summary>
        /// Area series list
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
                // Area series follow the shared pattern; null becomes an empty list.
                m_listAreaSeries = value;
                if (m_listAreaSeries != null)
                {
                    foreach (AreaSeries item in m_listAreaSeries)
                    {
                        item.ChainAttach(this);
                    }
                }
                else
                {
                    m_listAreaSeries = new List<AreaSeries>();
                }

                ChainInvalidate(this, this, 0, "");
            }
        }

        /// <summary>
        /// Constant lines list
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
                // Constant lines are attached one by one like series, so they share the view's
                // invalidation path.
                m_listConstantLineSeries = value;
                if (m_listConstantLineSeries != null)
                {
                    foreach (ConstantLine constLine in m_listConstantLineSeries)
                    {
                        constLine.ChainAttach(this);
                    }
                }
                else
                {
                    m_listConstantLineSeries = new List<ConstantLine>();
                }
                ChainInvalidate(this, this, 0, "");
            }
        }


        /// <summary>
        /// Bands list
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
                // Bands: store, attach each, replace null with an empty list, invalidate.
                m_listBands = value;
                if (m_listBands != null)
                {
                    foreach (Band item in m_listBands)
                    {
                        item.ChainAttach(this);
                    }
                }
                else
                {
                    m_listBands = new List<Band>();
                }
                ChainInvalidate(this, this, 0, "");
            }
        }

        /// <summary>
        /// Bar series list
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
                // Bar series are attached here. The separate BarViewOptions property holds the
                // view-wide bar settings.
                m_listBarSeries = value;
                if (m_listBarSeries != null)
                {
                    foreach (BarSeries item in m_listBarSeries)
                    {
                        item.ChainAttach(this);
                    }
                }
                else
                {
                    m_listBarSeries = new List<BarSeries>();
                }
                ChainInvalidate(this, this, 0, "");
            }
        }

        /// <summary>
        /// Polygon series list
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
                // Polygon series follow the same list pattern as all the series lists above.
                m_listPolygonSeries = value;
                if (m_listPolygonSeries != null)
                {
                    foreach (PolygonSeries item in m_listPolygonSeries)
                    {
                        item.ChainAttach(this);
                    }
                }
                else
                {
                    m_listPolygonSeries = new List<PolygonSeries>();
                }
                ChainInvalidate(this, this, 0, "");
            }
        }


        #endregion

        #region Chart

        /// <summary>
        /// Line series tracking cursors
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
                // Tracking cursors are attached to this view like series, and null becomes an
                // empty cursor list.
                m_listCursors = value;
                if (m_listCursors != null)
                {
                    foreach (LineSeriesCursor lineSeriesCursor in m_listCursors)
                    {
                        lineSeriesCursor.ChainAttach(this);
                    }
                }
                else
                {
                    m_listCursors = new List<LineSeriesCursor>();
                }
                ChainInvalidate(this, this, 0, "");
            }
        }

        /// <summary>
        /// Chart event markers
        /// </summary>
        [Description("Chart event markers")]
        [Category("Chart")]
        public List<ChartEventMarker> ChartEventMarkers
        {
            get
            {
                return m_listChartEventMarkers;
            }
            set
            {
                // Chart event markers follow the list pattern. DropOldEventMarkers decides whether
                // old markers in this list are discarded.
                m_listChartEventMarkers = value;
                if (m_listChartEventMarkers != null)
                {
                    foreach (ChartEventMarker item in m_listChartEventMarkers)
                    {
                        item.ChainAttach(this);
                    }
                }
                else
                {
                    m_listChartEventMarkers = new List<ChartEventMarker>();
                }
                ChainInvalidate(this, this, 0, "");
            }
        }


        /// <summary>
        /// Maps.
        /// </summary>
        [Description("Maps.")]
        [Category("Chart")]
        public Map Maps
        {
            get
            {
                return m_map;
            }
            set
            {
                // The current map is disposed whenever a different object (or null) is assigned.
                // Assigning the same instance again skips disposal, so the map still in use is not
                // destroyed.
                if (m_map != value)
                {
                    m_map.Dispose();
                }

                m_map = value;

                if (m_map != null)
                {
                    m_map.ChainAttach(this);
                }
                else
                {
                    // With no map supplied, a replacement is built at once, so m_map is not left
                    // null after this setter.
                    int iAxisXIndex = 0;
                    int iAxisYIndex = 0;
                    // The axis indices default to 0, and they come from the aspect-ratio settings
                    // only when zoom/pan options and an aspect ratio exist. For example,
                    // m_iXAxisIndex = 1 binds the new map to XAxes[1].
                    if (m_zoomPanOptions != null && LocalZoomPanOptions.m_aspectRatio != null)
                    {
                        iAxisXIndex = LocalZoomPanOptions.m_aspectRatio.m_iXAxisIndex;
                        iAxisYIndex = LocalZoomPanOptions.m_aspectRatio.m_iYAxisIndex;
                    }
                    // The chosen indices must lie within the axis lists; an index past the end
                    // throws ArgumentOutOfRangeException from the List indexer.
                    m_map = new Map(this, m_listXAxes[iAxisXIndex], m_listYAxes[iAxisYIndex]);
                }
                ChainInvalidate(this, this, 0, "");
            }
        }

        /// <summary>
        /// Automatic title placement settings.
        /// </summary>
        [Description("Automatic title placement settings.")]
        [Category("Chart")]
        public AutoLabelLocator TitlesAutoPlacement
        {
            get
            {
                return m_autoLabelLocator;
            }
            set
            {
                // Title placement goes through InitializeLocalAutoLabelLocator and then triggers a
                // refresh.
                InitializeLocalAutoLabelLocator(value);
                ChainInvalidate(this, this, 0, "");
            }
        }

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
                // Legend boxes follow the list pattern. CreateDefaultLegendBoxes produces a list
                // suitable for this setter.
                m_listLegendBoxes = value;
                if (m_listLegendBoxes != null)
                {
                    foreach (LegendBoxXY legendBox in m_listLegendBoxes)
                    {
                        legendBox.ChainAttach(this);
                    }
                }
                else
                {
                    m_listLegendBoxes = new List<LegendBoxXY>();
                }
                ChainInvalidate(this, this, 0, "");
            }
        }


        /// <summary>
        /// Determine if graph margins or space between Segments is automatically calculated due LegendBoxes.
        /// </summary>
        [DefaultValue(false)]
        [Description("Determine if graph margins or space between Segments is automatically calculated due LegendBoxes.")]
        [Category("Chart")]
        public bool AutoSpaceLegendBoxes
        {
            get
            {
                return m_bAutoSpaceLegendBoxes;
            }
            set
            {
                // The refresh runs only when the value actually changes, so setting the same value
                // twice does not invalidate.
                if (m_bAutoSpaceLegendBoxes != value)
                {
                    m_bAutoSpaceLegendBoxes = value;
                    // This call passes 1024 as the third argument, where the other setters pass 0.
                    ChainInvalidate(this, this, 1024, "");
                }
            }
        }



        #endregion

        #endregion
    }

    /// <summary>
    /// Y-axis segment.
    /// </summary>
    [TypeConverter(typeof(Arction.Wpf.Charting.TypeConverters.GeneralTypeConverter))]
    [Serializable]
    [Description("Y-axis segment.")]
    public class YAxisSegment : ChartNode
    {
        /// <summary>
        /// Backs the Height property and, unlike the layout fields below, is serialized.
        /// </summary>
        internal double m_dHeight = 1.0;

        // The segment's place in the graph after layout, under the names the layout code and the axes give
        // it (top: Y, C and STB; height: PixelHeight, F and ODC), the widths of the Y axes left and right of
        // it (G, H) and their label offsets (I, J), and the areas a layout pass fills again.
        [NonSerialized]
        internal float C;
        [NonSerialized]
        internal float F;
        [NonSerialized]
        internal float G;
        [NonSerialized]
        internal float H;
        [NonSerialized]
        internal float I;
        [NonSerialized]
        internal float J;
        [NonSerialized]
        internal float TitleBounds;
        [NonSerialized]
        internal float DividerLineBounds;
        [NonSerialized]
        internal float RangeBounds;
        [NonSerialized]
        internal float GridStripBounds;

        /// <summary>
        /// Reading truncates the float toward zero: C = 12.7 gives Y = 12. Writing stores the int
        /// back into C.
        /// </summary>
        internal int Y
        {
            get { return (int)C; }
            set { C = value; }
        }

        /// <summary>
        /// PixelHeight truncates F the same way: F = 40.9 gives 40.
        /// </summary>
        internal int PixelHeight
        {
            get { return (int)F; }
            set { F = value; }
        }

        /// <summary>
        /// STB returns the unrounded top value, for callers that need sub-pixel precision.
        /// </summary>
        internal float STB
        {
            get { return C; }
        }

        /// <summary>
        /// ODC returns the unrounded height F, the float counterpart of PixelHeight.
        /// </summary>
        internal float ODC
        {
            get { return F; }
        }
        /// <summary>
        /// Not serialized, so after deserialization this index is 0 until layout assigns it again.
        /// </summary>
        [NonSerializedAttribute]
        internal int m_iGraphIndexWithinConnectedGraph;
        /// <summary>
        /// The segment index is also runtime-only and is rebuilt rather than saved.
        /// </summary>
        [NonSerialized]
        internal int m_iSegmentIndex;

        /// <summary>
        /// Both constructors call Initialize, which is empty, so the fields keep their declared
        /// initial values, such as height 1.0.
        /// </summary>
        public YAxisSegment()
        {
            Initialize();
        }
        /// <summary>
        /// This overload passes the owner node to ChartNode, so the segment is linked into the
        /// owner chain from construction.
        /// </summary>
        public YAxisSegment(IChartNode owner) : base(owner)
        {
            Initialize();
        }

        private void Initialize()
        {
        }

        [DefaultValue(1.0)]
        public double Height
        {
            get
            {
                return m_dHeight;
            }
            set
            {
                // Any double is accepted, including zero or a negative value. The value is stored
                // and a refresh is requested even when it equals the old one.
                m_dHeight = value;
                ChainInvalidate(this, this, 0, "");
            }
        }
    }
}
