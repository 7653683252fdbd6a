using System;
using System.Collections.Generic;
using System.Drawing;
using Arction.Wpf.BindableCharting.Axes;
using Arction.Wpf.BindableCharting.SeriesXY;

namespace Arction.Wpf.BindableCharting.Views.ViewXY
{
    /// <summary>
    /// Written for this build from its callers (the view's field block, constructor and public collections are in
    /// no part of the tree): the view's chart, axes, series, margins, graph area and its segments.
    /// </summary>
    [Serializable]
    public partial class ViewXY : View2D
    {
        internal LightningChartUltimate m_chart;
        internal List<AxisX> m_listXAxes;
        internal List<AxisY> m_listYAxes;
        internal PointLineSeriesCollection m_listPointLineSeries;
        internal List<SampleDataSeries> m_listSampleDataSeries = new List<SampleDataSeries>();
        internal List<FreeformPointLineSeries> m_listFreeformPointLineSeries = new List<FreeformPointLineSeries>();
        internal List<HighLowSeries> m_listHighLowSeries = new List<HighLowSeries>();
        internal List<AreaSeries> m_listAreaSeries = new List<AreaSeries>();
        internal List<BarSeries> m_listBarSeries = new List<BarSeries>();
        internal List<StockSeries> m_listStockStickSeries = new List<StockSeries>();
        internal List<IntensityGridSeries> m_listIntensityGridSeries = new List<IntensityGridSeries>();
        internal List<IntensityMeshSeries> m_listIntensityMeshSeries = new List<IntensityMeshSeries>();
        internal List<LineCollection> m_listLineCollections = new List<LineCollection>();
        internal List<ConstantLine> m_listConstantLineSeries = new List<ConstantLine>();
        internal List<Band> m_listBands = new List<Band>();
        internal List<PolygonSeries> m_listPolygonSeries = new List<PolygonSeries>();
        internal Maps.Map m_map;
        internal AxisLayout m_axisLayout;
        internal ZoomPanOptions m_zoomPanOptions;
        internal AutoLabelLocator m_autoLabelLocator;
        internal BarViewOptions m_barViewOptions = new BarViewOptions();
        internal List<Annotations.AnnotationXY> m_listAnnotations = new List<Annotations.AnnotationXY>();
        internal List<LineSeriesCursor> m_listCursors = new List<LineSeriesCursor>();
        internal List<EventMarkers.ChartEventMarker> m_listChartEventMarkers = new List<EventMarkers.ChartEventMarker>();

        /// <summary>
        /// The margins set for the graph area (the frame's margins in pixels start from them) and the border drawn
        /// around it.
        /// </summary>
        internal System.Windows.Thickness m_margins = new System.Windows.Thickness(60, 20, 20, 40);
        internal ThinBorder m_tbMarginBorder;

        /// <summary>
        /// The frame's counts of series, visible series, annotations, cursors and chart event markers, and the
        /// axis counts of the frame before.
        /// </summary>
        [NonSerialized]
        internal int AllSeriesCount;
        [NonSerialized]
        internal int m_iCountVisibleSeries;
        [NonSerialized]
        internal int AnnotationCount;
        [NonSerialized]
        internal int CursorCount;
        [NonSerialized]
        internal int ChartEventMarkerCount;
        [NonSerialized]
        internal int m_iPreviousTimerRoundYAxisCount;
        [NonSerialized]
        internal int m_iPreviousTimerRoundXAxisCount;

        /// <summary>
        /// The frame's scene rectangle (the graph area, moved in by a pixel while the series are drawn) and the clip
        /// rectangle of the series.
        /// </summary>
        [NonSerialized]
        internal Rectangle PreIntTopLeftSceneRect;
        [NonSerialized]
        internal Rectangle ComputedSceneClipRectangle;

        /// <summary>
        /// The screen points each line series was drawn with in the frame.
        /// </summary>
        [NonSerialized]
        internal Dictionary<PointLineSeriesBase, Arction.RenderingDefinitions.PointFloat[]> DsvCache = new Dictionary<PointLineSeriesBase, Arction.RenderingDefinitions.PointFloat[]>();

        /// <summary>
        /// The zoom rectangles the mouse draws (zooming in, zooming out) and their draw data.
        /// </summary>
        [NonSerialized]
        internal RectangleF zoomInRect;
        [NonSerialized]
        internal RectangleF zoomOutRect;
        [NonSerialized]
        internal Arction.RenderingEngine.DrawData zoomInRectFillDD;
        [NonSerialized]
        internal Arction.RenderingEngine.DrawData zoomOutRectStrokeDD;

        /// <summary>
        /// Set while the chart is being resized; the frame clears it.
        /// </summary>
        [NonSerialized]
        internal bool m_bResizing;

        /// <summary>
        /// The series title the mouse is over (m_titleHighlighted; WUB in the other naming).
        /// </summary>
        internal MouseObject m_titleHighlighted = new MouseObject();

        internal MouseObject WUB
        {
            get { return m_titleHighlighted; }
        }
        internal int m_iMarginLeft;
        internal int m_iMarginTop;
        internal int m_iMarginRight;
        internal int m_iMarginBottom;

        /// <summary>
        /// The area inside the margins where the series are drawn, in the chart's coordinates.
        /// </summary>
        internal Rectangle GraphAreaRect;

        /// <summary>
        /// The vertical segments of the graph area that the Y axes are drawn in (GetGraphSegmentInfo).
        /// </summary>
        internal GraphSegmentInfo GraphSegmentInfo;

        /// <summary>
        /// The series titles drawn in the frame.
        /// </summary>
        [NonSerialized]
        internal List<Arction.RenderingDefinitions.BatchTextDrawItem> SeriesTitleDrawItems = new List<Arction.RenderingDefinitions.BatchTextDrawItem>();

        /// <summary>
        /// True while a zoom is driven from outside the view (it then leaves the synchronizing to its driver).
        /// </summary>
        internal bool VCC;

        /// <summary>
        /// The axis ranges from before the last zoom.
        /// </summary>
        [NonSerialized]
        internal List<KeyValuePair<AxisXYBase, double[]>> m_listRangesBeforeZoom = new List<KeyValuePair<AxisXYBase, double[]>>();

        /// <summary>
        /// A view of chart with one X axis, one Y axis and no series.
        /// </summary>
        public ViewXY(LightningChartUltimate chart)
            : base(chart)
        {
            m_chart = chart;
            m_listXAxes = new List<AxisX> { new AxisX(this) };
            m_listYAxes = new List<AxisY> { new AxisY(this) };
            m_listPointLineSeries = new PointLineSeriesCollection { m_view = this };
            m_axisLayout = new AxisLayout();
            m_zoomPanOptions = new ZoomPanOptions();
            m_autoLabelLocator = new AutoLabelLocator(this);
            m_tbMarginBorder = new ThinBorder(this);
        }

        public BarViewOptions BarViewOptions
        {
            get { return m_barViewOptions; }
        }

        public LightningChartUltimate LightningChartUltimate
        {
            get { return m_chart; }
        }

        public List<AxisX> XAxes
        {
            get { return m_listXAxes; }
            set { m_listXAxes = value; }
        }

        public PointLineSeriesCollection PointLineSeries
        {
            get { return m_listPointLineSeries; }
            set
            {
                m_listPointLineSeries = value ?? new PointLineSeriesCollection();
                m_listPointLineSeries.SetView(this);
            }
        }

        /// <summary>
        /// The graph area's segments.
        /// </summary>
        internal GraphSegmentInfo YCC
        {
            get { return GraphSegmentInfo; }
        }

        /// <summary>
        /// The graph area (BDC; CDC as a rectangle of floats).
        /// </summary>
        internal Rectangle BDC
        {
            get { return GraphAreaRect; }
        }

        internal RectangleF CDC
        {
            get { return GraphAreaRect; }
        }

        /// <summary>
        /// How many series are visible.
        /// </summary>
        internal int CountVisibleSeries()
        {
            int count = 0;
            foreach (SeriesBaseXY series in GetAll2DSeries())
                if (series.m_bVisible)
                    count++;
            return count;
        }

        /// <summary>
        /// The line series (point-line, sample data, freeform) and the high-low series (high-low, area).
        /// </summary>
        internal IEnumerable<PointLineSeriesBase> GetAllLineSeries()
        {
            List<PointLineSeriesBase> list = new List<PointLineSeriesBase>();
            list.AddRange(m_listPointLineSeries);
            list.AddRange(m_listSampleDataSeries);
            list.AddRange(m_listFreeformPointLineSeries);
            return list;
        }

        internal IEnumerable<HighLowSeriesBase> GetAllHighLowSeries()
        {
            List<HighLowSeriesBase> list = new List<HighLowSeriesBase>();
            list.AddRange(m_listHighLowSeries);
            list.AddRange(m_listAreaSeries);
            return list;
        }

        /// <summary>
        /// The margins back to the ones set (before the axes lay them out again).
        /// </summary>
        internal void ResetNonLayoutedAxisMargins(int width, Graphics graphics)
        {
            m_iMarginLeft = (int)m_margins.Left;
            m_iMarginRight = (int)m_margins.Right;
            m_iMarginTop = (int)m_margins.Top;
            m_iMarginBottom = (int)m_margins.Bottom;
        }

        /// <summary>
        /// With margins adjusted automatically, the left margin makes room for the widest Y axis range value and
        /// the bottom one for a line of X axis values (in the chart title's font); width is the scene's width
        /// between the chart's margins.
        /// </summary>
        internal void SetAxisMargins(int width, Graphics graphics)
        {
            if (!m_axisLayout.m_bAutoAdjustMargins || m_chart == null)
                return;
            Font font = m_chart.m_title.m_font.m_fontWinforms ?? SystemFonts.DefaultFont;
            float widest = 0;
            foreach (AxisY axis in m_listYAxes)
            {
                widest = Math.Max(widest, graphics.MeasureString(axis.m_dMinimum.ToString("G4"), font).Width);
                widest = Math.Max(widest, graphics.MeasureString(axis.m_dMaximum.ToString("G4"), font).Width);
            }
            m_iMarginLeft = Math.Max((int)m_margins.Left, (int)Math.Ceiling(widest) + 10);
            m_iMarginBottom = Math.Max((int)m_margins.Bottom, (int)Math.Ceiling(graphics.MeasureString("0", font).Height) + 10);
        }

        /// <summary>
        /// The first Y axis whose segment has no height (-1 when every segment is usable).
        /// </summary>
        internal int SetYAxisMargins()
        {
            GraphSegmentInfo info = GraphSegmentInfo;
            if (info == null)
                return -1;
            for (int i = 0; i < info.SegmentCount && i < m_listYAxes.Count; i++)
                if (!(info.SegmentBottoms[i] > info.SegmentTops[i]))
                    return i;
            return -1;
        }

        /// <summary>
        /// The top margin makes room for the chart's visible title.
        /// </summary>
        internal void SetTitleMargins()
        {
            if (m_chart == null || m_chart.m_title == null || !m_chart.m_title.m_bVisible)
                return;
            m_iMarginTop = Math.Max(m_iMarginTop, (int)Math.Ceiling(m_chart.m_title.XDB.Height) + 4);
        }

        /// <summary>
        /// The scene's graph area: the chart inside the margins.
        /// </summary>
        internal RectangleF GetSceneRect()
        {
            int width = m_chart != null ? m_chart.KS : 0;
            int height = m_chart != null ? m_chart.JS : 0;
            return new RectangleF(m_iMarginLeft, m_iMarginTop, width - m_iMarginLeft - m_iMarginRight, height - m_iMarginTop - m_iMarginBottom);
        }

        /// <summary>
        /// Ends the frame's range changes: the axes' ranges are the ones a zoom starts from.
        /// </summary>
        internal void FinishDataRangeChange()
        {
            foreach (AxisX axis in m_listXAxes)
            {
                axis.NewMinimum = axis.m_dMinimum;
                axis.NewMaximum = axis.m_dMaximum;
            }
            foreach (AxisY axis in m_listYAxes)
            {
                axis.NewMinimum = axis.m_dMinimum;
                axis.NewMaximum = axis.m_dMaximum;
            }
        }

        /// <summary>
        /// The area the view draws its series in (the graph area).
        /// </summary>
        internal RectangleF ViewAreaRect
        {
            get { return GraphAreaRect; }
        }

        /// <summary>
        /// The series drawn against axisY (by their Y axis index).
        /// </summary>
        internal IList<SeriesBaseXY> GetSeriesOfAxisY(AxisY axisY)
        {
            int index = m_listYAxes.IndexOf(axisY);
            List<SeriesBaseXY> list = new List<SeriesBaseXY>();
            foreach (SeriesBaseXY series in GetAll2DSeries())
                if (series.m_iAxisYIndex == index)
                    list.Add(series);
            return list;
        }

        /// <summary>
        /// Every series of the view.
        /// </summary>
        internal IList<SeriesBaseXY> GetAll2DSeries()
        {
            List<SeriesBaseXY> list = new List<SeriesBaseXY>();
            list.AddRange(m_listPointLineSeries);
            list.AddRange(m_listSampleDataSeries);
            list.AddRange(m_listFreeformPointLineSeries);
            list.AddRange(m_listHighLowSeries);
            list.AddRange(m_listAreaSeries);
            list.AddRange(m_listBarSeries);
            list.AddRange(m_listStockStickSeries);
            list.AddRange(m_listIntensityGridSeries);
            list.AddRange(m_listIntensityMeshSeries);
            list.AddRange(m_listLineCollections);
            list.AddRange(m_listConstantLineSeries);
            list.AddRange(m_listBands);
            list.AddRange(m_listPolygonSeries);
            return list;
        }

        /// <summary>
        /// Whether the view has the Y axis (X axis) the series' index chooses (RRE, SRE in the other naming).
        /// </summary>
        internal bool IsAxisYIndexValidForViewXYView(SeriesBaseXY series)
        {
            return 0 <= series.m_iAxisYIndex && series.m_iAxisYIndex < m_listYAxes.Count;
        }

        internal bool IsAxisXIndexValidForViewXYView(SeriesBaseXY series)
        {
            return 0 <= series.m_iAxisXIndex && series.m_iAxisXIndex < m_listXAxes.Count;
        }

        internal bool RRE(SeriesBaseXY series)
        {
            return IsAxisYIndexValidForViewXYView(series);
        }

        internal bool SRE(SeriesBaseXY series)
        {
            return IsAxisXIndexValidForViewXYView(series);
        }

        /// <summary>
        /// The pixels of points in a segment of the given top and height, the X axis showing minX to maxX.
        /// </summary>
        internal Arction.RenderingDefinitions.PointFloat[] HRC(int stackIndex, PointDouble2D[] points, float top, float height, double minX, double maxX, AxisX axisX, AxisY axisY)
        {
            return ValueToInsidePointArray3(points.Length, points, top, height, minX, maxX, axisX, axisY);
        }

        /// <summary>
        /// The pixel of point x, y in a segment of the given top and height, the X axis showing minX to maxX.
        /// </summary>
        internal PointFloat DRC(double x, double y, float top, float height, double minX, double maxX, AxisX axisX, AxisY axisY)
        {
            return ValueToInsidePoint(x, y, top, height, minX, maxX, axisX, axisY);
        }

        /// <summary>
        /// The high-low and area series drawn against axisX.
        /// </summary>
        internal IList<HighLowSeriesBase> GetHighLowSeriesOfAxisX(AxisX axisX)
        {
            List<HighLowSeriesBase> list = new List<HighLowSeriesBase>();
            foreach (HighLowSeries series in m_listHighLowSeries)
                if (series.MB == axisX)
                    list.Add(series);
            foreach (AreaSeries series in m_listAreaSeries)
                if (series.MB == axisX)
                    list.Add(series);
            return list;
        }

        /// <summary>
        /// Lays the graph area out inside the margins of a chart of the given size.
        /// </summary>
        internal void SetGraphArea(int width, int height)
        {
            GraphAreaRect = new Rectangle(m_iMarginLeft, m_iMarginTop,
                System.Math.Max(0, width - m_iMarginLeft - m_iMarginRight),
                System.Math.Max(0, height - m_iMarginTop - m_iMarginBottom));
            GraphSegmentInfo = GetGraphSegmentInfo();
        }

        /// <summary>
        /// Splits the graph area's height into the Y axes' segments: one for all when they are layered, else one
        /// of equal height for each Y axis, top to bottom in the list's order.
        /// </summary>
        internal GraphSegmentInfo GetGraphSegmentInfo()
        {
            GraphSegmentInfo info = new GraphSegmentInfo();
            int count = m_axisLayout.m_YAxesLayout == YAxesLayout.Layered || m_listYAxes == null ? 1 : Math.Max(1, m_listYAxes.Count);
            info.GraphHeight = GraphAreaRect.Height;
            info.FirstSegmentTop = GraphAreaRect.Top;
            info.SegmentCount = count;
            info.SegmentTops = new float[count];
            info.SegmentBottoms = new float[count];
            float segmentHeight = GraphAreaRect.Height / (float)count;
            for (int i = 0; i < count; i++)
            {
                info.SegmentTops[i] = GraphAreaRect.Top + i * segmentHeight;
                info.SegmentBottoms[i] = info.SegmentTops[i] + segmentHeight;
            }
            return info;
        }

        /// <summary>
        /// The Y axes drawn in segment: all of them when they are layered, else the segment's own axis.
        /// </summary>
        internal IList<AxisY> GetYAxesInSegment(int segment)
        {
            if (m_listYAxes == null)
                return null;
            if (m_axisLayout.m_YAxesLayout == YAxesLayout.Layered)
                return m_listYAxes;
            List<AxisY> axes = new List<AxisY>();
            if (0 <= segment && segment < m_listYAxes.Count)
                axes.Add(m_listYAxes[segment]);
            return axes;
        }

        /// <summary>
        /// Keeps the axes' ranges from before a zoom.
        /// </summary>
        internal void StoreAxisRangesBeforeZoom(List<AxisX> xAxes, List<AxisY> yAxes)
        {
            m_listRangesBeforeZoom.Clear();
            foreach (AxisXYBase axis in (IEnumerable<AxisXYBase>)xAxes ?? new AxisXYBase[0])
                m_listRangesBeforeZoom.Add(new KeyValuePair<AxisXYBase, double[]>(axis, new[] { axis.m_dMinimum, axis.m_dMaximum }));
            foreach (AxisXYBase axis in (IEnumerable<AxisXYBase>)yAxes ?? new AxisXYBase[0])
                m_listRangesBeforeZoom.Add(new KeyValuePair<AxisXYBase, double[]>(axis, new[] { axis.m_dMinimum, axis.m_dMaximum }));
        }

        /// <summary>
        /// Gives the axes the ranges a zoom has worked out (NewMinimum, NewMaximum). The ranges are set at once;
        /// applyTransition asks for an animated change, which this build does not draw.
        /// </summary>
        internal void ApplyZoomedAxisRanges(List<AxisX> xAxes, List<AxisY> yAxes, bool zoomed, bool applyTransition)
        {
            foreach (AxisXYBase axis in (IEnumerable<AxisXYBase>)xAxes ?? new AxisXYBase[0])
                axis.SetRange(axis.NewMinimum, axis.NewMaximum);
            foreach (AxisXYBase axis in (IEnumerable<AxisXYBase>)yAxes ?? new AxisXYBase[0])
                axis.SetRange(axis.NewMinimum, axis.NewMaximum);
        }

        /// <summary>
        /// After a zoom, an axis left with no usable range (NaN or not increasing) gets back its range from before
        /// the zoom, so the axes zoomed together stay usable together.
        /// </summary>
        internal void SynchronizeCommmonZoom(List<AxisX> xAxes, List<AxisY> yAxes)
        {
            foreach (KeyValuePair<AxisXYBase, double[]> range in m_listRangesBeforeZoom)
            {
                AxisXYBase axis = range.Key;
                if (double.IsNaN(axis.m_dMinimum) || double.IsNaN(axis.m_dMaximum) || !(axis.m_dMinimum < axis.m_dMaximum))
                    axis.SetRange(range.Value[0], range.Value[1]);
            }
        }

        /// <summary>
        /// Forgets the ranges from before the zoom once the zoom has been taken.
        /// </summary>
        internal void DetectZoomingPointsOld()
        {
            m_listRangesBeforeZoom.Clear();
        }
    }
}
