// Members of the XY view written from their callers (the chart's rendering and theme code, and the programs
// that fill the view): the graph background, the data cursor and the block-series lists.
using System.Collections.Generic;
using System.ComponentModel;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.SeriesXY;

namespace Arction.Wpf.Charting.Views.ViewXY
{
    public partial class ViewXY
    {
        /// <summary>
        /// Why a series asks the view to take its settings again.
        /// </summary>
        internal enum InvalidationReason
        {
            CustomSetting = 0,
        }

        internal Fill m_fillGraph;
        internal ViewXYState m_viewState = new ViewXYState();
        internal Arction.Wpf.Charting.DataCursor.DataCursor m_dataCursor;
        internal List<SampleDataBlockSeries> m_listSampleDataBlockSeries = new List<SampleDataBlockSeries>();
        internal List<LiteLineSeries> m_listLiteLineSeries = new List<LiteLineSeries>();
        // A series kind of the main control's drawing that nothing creates in this version (the list stays empty).
        internal List<LiteFreeformLineSeries> m_listLiteFreeformLineSeries = new List<LiteFreeformLineSeries>();

        // 011's name of the chart that holds the view.
        internal LightningChart cjkkj
        {
            get { return B; }
        }

        // The chart under the names 025's view code gives it (chart, and the render area and target it
        // draws in: m_dxaRender, _renderTarget).
        internal LightningChart chart
        {
            get { return B; }
        }

        internal LightningChart m_dxaRender
        {
            get { return B; }
        }

        internal LightningChart _renderTarget
        {
            get { return B; }
        }

        // What the zoom rectangle draws: the rectangle, the mouse track and their draw data.
        internal System.Drawing.RectangleF m_smallDrawRectangle;
        internal System.Drawing.RectangleF m_smallMouseTrackRectangle;
        internal Arction.RenderingEngine.DrawData m_drawDataZoomIn;

        // The zoom rectangle under the name the zoom code gives it.
        internal System.Drawing.RectangleF WUB
        {
            get { return m_smallDrawRectangle; }
        }

        // The view's name of the chart's mouse pointer change.
        internal void SetProperMouseCursor(System.Windows.Input.Cursor cursor)
        {
            ChangeChartMousePointer(cursor);
        }
        internal Arction.RenderingEngine.DrawData m_drawDataZoomOutCross;

        /// <summary>
        /// Fill of the graph area, inside the margins.
        /// </summary>
        [Description("Fill of the graph area, inside the margins.")]
        [Category("Chart")]
        public Fill GraphBackground
        {
            get
            {
                if (m_fillGraph == null)
                    m_fillGraph = new Fill(this);
                return m_fillGraph;
            }
            set
            {
                m_fillGraph = value;
                if (m_fillGraph != null)
                    m_fillGraph.ChainAttach(this);
                ChainInvalidate(this, this, 0, "");
            }
        }

        /// <summary>
        /// Data cursor of the view.
        /// </summary>
        [Description("Data cursor of the view.")]
        [Category("Chart")]
        public Arction.Wpf.Charting.DataCursor.DataCursor DataCursor
        {
            get
            {
                if (m_dataCursor == null)
                    m_dataCursor = new Arction.Wpf.Charting.DataCursor.DataCursor(this);
                return m_dataCursor;
            }
        }

        /// <summary>
        /// Sample data block series list
        /// </summary>
        [Description("Sample data block series list")]
        [Category("ChartSeries")]
        public List<SampleDataBlockSeries> SampleDataBlockSeries
        {
            get
            {
                return m_listSampleDataBlockSeries;
            }
            set
            {
                m_listSampleDataBlockSeries = value ?? new List<SampleDataBlockSeries>();
                foreach (SampleDataBlockSeries item in m_listSampleDataBlockSeries)
                {
                    item.ChainAttach(this);
                }
                ChainInvalidate(this, this, 0, "");
            }
        }

        /// <summary>
        /// Lite line series list
        /// </summary>
        [Description("Lite line series list")]
        [Category("ChartSeries")]
        public List<LiteLineSeries> LiteLineSeries
        {
            get
            {
                return m_listLiteLineSeries;
            }
            set
            {
                m_listLiteLineSeries = value ?? new List<LiteLineSeries>();
                foreach (LiteLineSeries item in m_listLiteLineSeries)
                {
                    item.ChainAttach(this);
                }
                ChainInvalidate(this, this, 0, "");
            }
        }
    
        /// <summary>
        /// The value span on the axis that a move of dx, dy pixels covers.
        /// </summary>
        internal double CalcLengthOnAxis(Arction.Wpf.Charting.Axes.AxisXYBase axis, int dx, int dy)
        {
            return ScreenDeltaToUserDelta(axis, dx, dy);
        }

        /// <summary>
        /// Screen position of a data point, with Y inside the segment top..top+height and X over the graph
        /// width from xMin to xMax (log axes by their scale).
        /// </summary>
        internal Arction.RenderingDefinitions.PointFloat DataToScreenPixels(double x, double y, float top, float height, double xMin, double xMax, Arction.Wpf.Charting.Axes.AxisX axisX, Arction.Wpf.Charting.Axes.AxisY axisY)
        {
            Arction.RenderingDefinitions.PointFloat[] points = CalcXY(new PointDouble2D[] { new PointDouble2D(x, y) }, top, height, xMin, xMax, axisX, axisY);
            return points != null ? points[0] : new Arction.RenderingDefinitions.PointFloat(float.NaN, float.NaN);
        }

        internal Arction.RenderingDefinitions.PointFloat CalculatePositionOnDiagram2DWithLog(double x, double y, float top, float height, double xMin, double xMax, Arction.Wpf.Charting.Axes.AxisX axisX, Arction.Wpf.Charting.Axes.AxisY axisY)
        {
            return DataToScreenPixels(x, y, top, height, xMin, xMax, axisX, axisY);
        }

        // The zoom and pan events' delegates under the names the view's zoom and pan code invokes them by.
        internal BeforeZoomingEventHandler GBC
        {
            get { return BeforeZooming; }
        }

        internal ZoomedEventHandler HBC
        {
            get { return Zoomed; }
        }

        internal BeforePanningEventHandler IBC
        {
            get { return BeforePanning; }
        }

        internal PannedEventHandler JBC
        {
            get { return Panned; }
        }

        // Zoom and pan state of the view's mouse handling (025's letters): the axes a pan is limited to (KDC,
        // JDC), the series under the mouse (EDC), whether the pan threshold was passed (WAC), whether a
        // handler cancelled (SCC), and the zoom engine's update flags (LDC, MDC, QCC, RCC).
        internal Arction.Wpf.Charting.Axes.AxisX KDC;
        internal Arction.Wpf.Charting.Axes.AxisY JDC;
        internal SeriesBaseXY EDC;
        internal bool WAC;
        internal bool SCC;
        internal bool LDC;
        internal bool MDC;
        internal bool QCC;
        internal bool RCC;
        internal bool m_bForceResetZooming;
        internal MouseItemBase m_MousedObject;

        // Counts of the items at the last layout, to see whether lists changed.
        internal int m_previousAnnotationsCount;
        internal int m_iPreviousTimerRoundSeriesCount;
        internal int m_iPreviousCursorsCount;
        internal int m_iPreviousChartEventMarkersCount;

        // Text items of the last frame, by area.
        internal List<Arction.RenderingDefinitions.BatchTextDrawItem> m_batchYAxisTitleList;
        internal List<Arction.RenderingDefinitions.BatchTextDrawItem> m_batchXAxisLabelList;
        internal List<Arction.RenderingDefinitions.BatchTextDrawItem> m_batchYAxisLabelList;
        internal List<Arction.RenderingDefinitions.BatchTextDrawItem> m_batchXAxisTitleList;
        internal List<Arction.RenderingDefinitions.BatchTextDrawItem> m_batchListYAxisTextDrawItems;

        // The conversions and zoom under the names the axes give them: the value span of a pixel move (DED,
        // ConvertPixelsToAxisRange), a zoom by factor around a point (CED), the Y segments (BFB).
        internal double DED(Arction.Wpf.Charting.Axes.AxisXYBase axis, int dx, int dy)
        {
            return ScreenDeltaToUserDelta(axis, dx, dy);
        }

        internal double ConvertPixelsToAxisRange(Arction.Wpf.Charting.Axes.AxisXYBase axis, int dx, int dy)
        {
            return ScreenDeltaToUserDelta(axis, dx, dy);
        }

        internal void CED(Arction.RenderingDefinitions.PointInt center, double dZoomFactor, bool bZoomX, bool bZoomY, bool bActiveSegmentOnly, bool bImmediate)
        {
            ZoomToFit(center, dZoomFactor, bZoomX, bZoomY, bActiveSegmentOnly, bImmediate);
        }

        internal GraphSegmentInfo BFB
        {
            get { return GetGraphSegmentInfo(); }
        }

        /// <summary>
        /// The graph area: the chart less the view's margins (CFB in the axes' code).
        /// </summary>
        internal System.Drawing.Rectangle GraphArea
        {
            get
            {
                LightningChart chart = B;
                if (chart == null)
                    return System.Drawing.Rectangle.Empty;
                return new System.Drawing.Rectangle(m_iMarginLeft, m_iMarginTop,
                    System.Math.Max(0, chart.m_iWidth - m_iMarginLeft - m_iMarginRight),
                    System.Math.Max(0, chart.ChartHeight - m_iMarginTop - m_iMarginBottom));
            }
        }

        internal System.Drawing.Rectangle CFB
        {
            get { return GraphArea; }
        }

        // Rectangles and segment infos of the last layout, which the chart's layout and drawing code set and
        // read (the names are those code's: 025's letters XCC, WCC, TCC; 011's cjkro, cjkrp, cjkrl).
        internal System.Drawing.Rectangle XCC;
        internal System.Drawing.Rectangle WCC;
        internal System.Drawing.Rectangle m_rectGraph;
        internal System.Drawing.Rectangle m_rectGraphInner;
        // The XY frame's graph rectangle (m_rectGraph) and the inner one it draws the series in (m_rectGraphInner) under
        // the names its drawing steps read them by.
        internal System.Drawing.Rectangle m_rectGraphArea { get { return m_rectGraph; } }
        internal System.Drawing.Rectangle m_rectangleGraphDraw { get { return m_rectGraphInner; } }
        internal System.Drawing.Rectangle m_rectfViewportChart;
        internal Arction.RenderingDefinitions.RectangleRD m_rectLeftTop;
        internal Arction.RenderingDefinitions.RectangleRD m_rectLeftTopAllocated;
        // The graph rectangle the background and margin border are drawn in (the frame's m_rectGraph).
        internal System.Drawing.Rectangle m_rectImage { get { return m_rectGraph; } }
        internal Arction.RenderingDefinitions.RectangleRD cjkro;
        internal Arction.RenderingDefinitions.RectangleRD cjkrp;
        internal GraphSegmentInfo m_graphSegmentInfo;
        // The graph segments each frame writes (m_graphSegmentInfo) under the names the frames, the export and the zoom read them by.
        internal GraphSegmentInfo TCC { get { return m_graphSegmentInfo; } set { m_graphSegmentInfo = value; } }
        internal GraphSegmentInfo cjkrl { get { return m_graphSegmentInfo; } set { m_graphSegmentInfo = value; } }
        internal GraphSegmentInfo m_segments { get { return m_graphSegmentInfo; } set { m_graphSegmentInfo = value; } }

        // The persistent rendering layers under the names the layers and the chart give the list.
        internal List<PersistentSeriesRenderingLayerBase> YCC
        {
            get { return m_listPersistentRenderingLayers; }
            set { m_listPersistentRenderingLayers = value; }
        }

        internal List<PersistentSeriesRenderingLayerBase> m_listBasePersistentSeriesRenderingLayers
        {
            get { return m_listPersistentRenderingLayers; }
        }

        internal GraphSegmentInfo m_GraphSegmentInfo
        {
            get { return m_graphSegmentInfo; }
            set { m_graphSegmentInfo = value; }
        }

        /// <summary>
        /// Set while the chart is being resized.
        /// </summary>
        internal bool m_bResizing;

        /// <summary>
        /// Whether the block series are prepared in parallel.
        /// </summary>
        internal bool m_bUseMultithreadingForBlockSeries = true;

        // The view's sub-objects installed by the property setters and the view's construction: the value
        // given, or a new default one, linked to the view.
        internal void InitializeLocalBarViewOptions(BarViewOptions value)
        {
            m_barViewOptions = value ?? new BarViewOptions(this);
            m_barViewOptions.ChainAttach(this);
        }

        internal void InitializeLocalZoomPanOptions(ZoomPanOptions value)
        {
            m_zoomPanOptions = value ?? new ZoomPanOptions(this);
            m_zoomPanOptions.ChainAttach(this);
        }

        internal void InitializeLocalAxisLayout(AxisLayout value)
        {
            m_axisLayout = value ?? new AxisLayout(this);
            m_axisLayout.ChainAttach(this);
        }

        internal void InitializeLocalAutoLabelLocator(AutoLabelLocator value)
        {
            m_autoLabelLocator = value ?? new AutoLabelLocator(this);
            m_autoLabelLocator.ChainAttach(this);
        }

        internal void InitializeAutoLabelLocator()
        {
            InitializeLocalAutoLabelLocator(null);
        }

        // The default axes the view keeps when it is given none.
        internal void DefaultObjectXAxes()
        {
            m_listXAxes = CreateDefaultXAxes();
            foreach (Arction.Wpf.Charting.Axes.AxisX axis in m_listXAxes)
                axis.ChainAttach(this);
        }

        internal void DefaultObjectYAxes()
        {
            m_listYAxes = CreateDefaultYAxes();
            foreach (Arction.Wpf.Charting.Axes.AxisY axis in m_listYAxes)
                axis.ChainAttach(this);
        }

        // Asks the chart to draw the view again.
        internal void FireInvalidate()
        {
            ChainInvalidate(this, this, 0, "");
        }

        // The zoom history (ranges before each zoom, for right-to-left zoom out; UCC in the zoom code) and the
        // X ranges kept while the axes are adjusted.
        internal Stack<List<RangeChangeInfo>> m_zoomHistoryStack = new Stack<List<RangeChangeInfo>>();
        internal Stack<List<RangeChangeInfo>> XS_stk_SupportXAxisRangeOnAdjust = new Stack<List<RangeChangeInfo>>();

        internal Stack<List<RangeChangeInfo>> UCC
        {
            get { return m_zoomHistoryStack; }
        }

        /// <summary>
        /// The series a mouse drag is moving.
        /// </summary>
        internal SeriesBaseXY m_seriesHandlingDrag;

        /// <summary>
        /// Number of Y axis segments at the last change check.
        /// </summary>
        internal int YAxisSegmentsCount;

        /// <summary>
        /// Whether the chart's rendering events are raised for this view.
        /// </summary>
        internal bool m_chartRenderingEventEnabled = true;

        /// <summary>
        /// The series' X axis index points at an axis of the view (025: DNE, 011: tfaei); the drawing refuses the
        /// series otherwise.
        /// </summary>
        internal bool DNE(SeriesBaseXY series)
        {
            return series != null && series.m_iAssignXAxisIndex >= 0 && series.m_iAssignXAxisIndex < m_listXAxes.Count;
        }

        /// <summary>The series' Y axis index points at an axis of the view (025: ENE, 011: tfaej).</summary>
        internal bool ENE(SeriesBaseXY series)
        {
            return series != null && series.m_iAssignYAxisIndex >= 0 && series.m_iAssignYAxisIndex < m_listYAxes.Count;
        }

        internal bool tfaei(SeriesBaseXY series)
        {
            return DNE(series);
        }

        internal bool tfaej(SeriesBaseXY series)
        {
            return ENE(series);
        }

        internal bool IsXAxisIndexValid(SeriesBaseXY series)
        {
            return DNE(series);
        }

        internal bool IsYAxisIndexValid(SeriesBaseXY series)
        {
            return ENE(series);
        }

        /// <summary>The persistent rendering layers under the drawing's names.</summary>
        internal List<PersistentSeriesRenderingLayerBase> vigog
        {
            get { return m_listPersistentRenderingLayers; }
            set { m_listPersistentRenderingLayers = value; }
        }

        internal List<PersistentSeriesRenderingLayerBase> cjkrr
        {
            get { return m_listPersistentRenderingLayers; }
        }

        /// <summary>Texts the drawing gathers per frame: X axes' texts, units, polygon titles, axis titles, rotated texts.</summary>
        internal List<Arction.RenderingDefinitions.BatchTextDrawItem> m_xAxesText = new List<Arction.RenderingDefinitions.BatchTextDrawItem>();
        internal List<Arction.RenderingDefinitions.BatchTextDrawItem> m_batchUnitsItems = new List<Arction.RenderingDefinitions.BatchTextDrawItem>();
        internal List<Arction.RenderingDefinitions.BatchTextDrawItem> MCC = new List<Arction.RenderingDefinitions.BatchTextDrawItem>();
        internal List<Arction.RenderingDefinitions.BatchTextDrawItem> cjkrg = new List<Arction.RenderingDefinitions.BatchTextDrawItem>();
        internal List<Arction.RenderingDefinitions.BatchTextDrawItem> axisTitlesStorage = new List<Arction.RenderingDefinitions.BatchTextDrawItem>();
        internal List<Arction.RenderingDefinitions.BatchTextDrawItem> m_listRotatedTextBatch = new List<Arction.RenderingDefinitions.BatchTextDrawItem>();
        internal List<Arction.RenderingDefinitions.BatchTextDrawItem> m_listTitlesY = new List<Arction.RenderingDefinitions.BatchTextDrawItem>();
        internal List<Arction.RenderingDefinitions.BatchTextDrawItem> PCC = new List<Arction.RenderingDefinitions.BatchTextDrawItem>();
        internal List<Arction.RenderingDefinitions.BatchTextDrawItem> cjkre = new List<Arction.RenderingDefinitions.BatchTextDrawItem>();

        /// <summary>Replaces the graph border (the old one is disposed, the new one linked to the view).</summary>
        internal void SetBorder(ThinBorderXY border)
        {
            if (border == m_tbMarginBorder)
                return;
            if (m_tbMarginBorder != null)
                m_tbMarginBorder.Dispose();
            m_tbMarginBorder = border;
            if (border != null)
                border.TDC(this);
        }

        /// <summary>The graph rectangle: the chart area inside the view's margins.</summary>
        internal Arction.RenderingDefinitions.RectangleRD xotnx()
        {
            LightningChart chart = m_chart;
            if (chart == null)
                return new Arction.RenderingDefinitions.RectangleRD();
            return new Arction.RenderingDefinitions.RectangleRD(m_iMarginLeft, m_iMarginTop,
                System.Math.Max(0, chart.m_iWidth - m_iMarginLeft - m_iMarginRight),
                System.Math.Max(0, chart.m_iHeight - m_iMarginTop - m_iMarginBottom));
        }

        /// <summary>
        /// Axis values to pixels: X on the X axis in the range minX..maxX, Y on the Y axis in the segment that starts
        /// at segmentTop and is segmentHeight high (025: LPC; 011: PointFromViewXYToClient, UserCoordToPixelCoord,
        /// tfadj).
        /// </summary>
        internal Arction.RenderingDefinitions.PointFloat[] LPC(Arction.RenderingDefinitions.PointFloat[] values, float segmentTop, float segmentHeight,
            double minX, double maxX, AxisX axisX, AxisY axisY)
        {
            if (values == null)
                return null;
            Arction.RenderingDefinitions.PointFloat[] points = new Arction.RenderingDefinitions.PointFloat[values.Length];
            for (int i = 0; i < values.Length; i++)
                points[i] = new Arction.RenderingDefinitions.PointFloat(axisX.internal_ValueToCoord(values[i].X, minX, maxX),
                    axisY.ValueToCoordInSegment(values[i].Y, segmentTop, segmentHeight));
            return points;
        }

        internal Arction.RenderingDefinitions.PointFloat[] ZFC(PointDouble2D[] values, float segmentTop, float segmentHeight,
            double minX, double maxX, AxisX axisX, AxisY axisY)
        {
            if (values == null)
                return null;
            Arction.RenderingDefinitions.PointFloat[] points = new Arction.RenderingDefinitions.PointFloat[values.Length];
            for (int i = 0; i < values.Length; i++)
                points[i] = new Arction.RenderingDefinitions.PointFloat(axisX.internal_ValueToCoord(values[i].X, minX, maxX),
                    axisY.ValueToCoordInSegment(values[i].Y, segmentTop, segmentHeight));
            return points;
        }

        internal Arction.RenderingDefinitions.PointFloat[] PointFromViewXYToClient(Arction.RenderingDefinitions.PointFloat[] values, float segmentTop, float segmentHeight,
            double minX, double maxX, AxisX axisX, AxisY axisY)
        {
            return LPC(values, segmentTop, segmentHeight, minX, maxX, axisX, axisY);
        }

        internal Arction.RenderingDefinitions.PointFloat[] UserCoordToPixelCoord(Arction.RenderingDefinitions.PointFloat[] values, float segmentTop, float segmentHeight,
            double minX, double maxX, AxisX axisX, AxisY axisY)
        {
            return LPC(values, segmentTop, segmentHeight, minX, maxX, axisX, axisY);
        }

        internal Arction.RenderingDefinitions.PointFloat[] tfadj(Arction.RenderingDefinitions.PointFloat[] values, float segmentTop, float segmentHeight,
            double minX, double maxX, AxisX axisX, AxisY axisY)
        {
            return LPC(values, segmentTop, segmentHeight, minX, maxX, axisX, axisY);
        }

        // Layout steps the drawing calls; the layout is placed by PlaceLayout.
        internal void LayoutAxes()
        {
            PlaceLayout(false);
        }

        internal void LayoutChart()
        {
            PlaceLayout(false);
        }

        internal void RefreshLayout()
        {
            PlaceLayout(true);
        }

        // The view's resize and layout update (ViewBase's abstract steps): the layout is placed again.
        internal override void ResizeGraph(bool bImmediate = false)
        {
            PlaceLayout(bImmediate);
        }

        internal override void UpdateGraphLayout()
        {
            ResizeGraph(true);
        }

        // The same conversions for the chart's own point type (the 011 and 012 callers pass and take it).
        internal Arction.Wpf.Charting.PointFloat[] LPC(Arction.Wpf.Charting.PointFloat[] values, float segmentTop, float segmentHeight,
            double minX, double maxX, AxisX axisX, AxisY axisY)
        {
            if (values == null)
                return null;
            Arction.Wpf.Charting.PointFloat[] points = new Arction.Wpf.Charting.PointFloat[values.Length];
            for (int i = 0; i < values.Length; i++)
            {
                points[i].X = axisX.internal_ValueToCoord(values[i].X, minX, maxX);
                points[i].Y = axisY.ValueToCoordInSegment(values[i].Y, segmentTop, segmentHeight);
            }
            return points;
        }

        internal Arction.Wpf.Charting.PointFloat[] ZFC(Arction.Wpf.Charting.PointFloat[] values, float segmentTop, float segmentHeight,
            double minX, double maxX, AxisX axisX, AxisY axisY)
        {
            return LPC(values, segmentTop, segmentHeight, minX, maxX, axisX, axisY);
        }

        internal Arction.Wpf.Charting.PointFloat[] PointFromViewXYToClient(Arction.Wpf.Charting.PointFloat[] values, float segmentTop, float segmentHeight,
            double minX, double maxX, AxisX axisX, AxisY axisY)
        {
            return LPC(values, segmentTop, segmentHeight, minX, maxX, axisX, axisY);
        }

        internal Arction.Wpf.Charting.PointFloat[] UserCoordToPixelCoord(Arction.Wpf.Charting.PointFloat[] values, float segmentTop, float segmentHeight,
            double minX, double maxX, AxisX axisX, AxisY axisY)
        {
            return LPC(values, segmentTop, segmentHeight, minX, maxX, axisX, axisY);
        }

        internal Arction.Wpf.Charting.PointFloat[] tfadj(Arction.Wpf.Charting.PointFloat[] values, float segmentTop, float segmentHeight,
            double minX, double maxX, AxisX axisX, AxisY axisY)
        {
            return LPC(values, segmentTop, segmentHeight, minX, maxX, axisX, axisY);
        }

        // An intensity series' grid of points to screen points (the 012 intensity series' fill, wireframe and nodes).
        internal Arction.Wpf.Charting.PointFloat[,] ZFC(IntensityPoint[,] values, float segmentTop, float segmentHeight,
            double minX, double maxX, AxisX axisX, AxisY axisY)
        {
            if (values == null)
                return null;
            int columns = values.GetLength(0);
            int rows = values.GetLength(1);
            Arction.Wpf.Charting.PointFloat[,] points = new Arction.Wpf.Charting.PointFloat[columns, rows];
            for (int i = 0; i < columns; i++)
                for (int j = 0; j < rows; j++)
                {
                    points[i, j].X = axisX.internal_ValueToCoord(values[i, j].X, minX, maxX);
                    points[i, j].Y = axisY.ValueToCoordInSegment(values[i, j].Y, segmentTop, segmentHeight);
                }
            return points;
        }

        // A point of values to the screen, moved by the subpixel offset (the intensity grid series' clip bounds).
        internal Arction.RenderingDefinitions.PointFloat GetCoordinatesByValues(double x, double y, float subpixelX, float subpixelY,
            double minX, double maxX, AxisX axisX, AxisY axisY)
        {
            return new Arction.RenderingDefinitions.PointFloat(axisX.internal_ValueToCoord(x, minX, maxX) + subpixelX,
                axisY.ValueToCoord(y) + subpixelY);
        }
}
}
