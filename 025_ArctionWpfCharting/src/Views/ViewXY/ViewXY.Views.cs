// Written from its callers (the main control's layout, drawing, mouse and touch code in 011 and 025, the 012 print
// and axis code, the view's own zoom and mouse code): members of the XY view under the names those callers use.
// 011 and 025 name one step three ways (a descriptive name, 011's letters tfa*, 025's letters *NE/*HC); the letters
// forward to the descriptive step.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using Arction.RenderingDefinitions;
using Arction.Wpf.Charting.Annotations;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.Maps;
using Arction.Wpf.Charting.SeriesXY;
using Arction.Wpf.Charting.Titles;

namespace Arction.Wpf.Charting.Views.ViewXY
{
    public partial class ViewXY
    {
        #region State the chart's drawing keeps on the view

        // What the last frame's layout restores (series draw data are rebuilt when Series is set).
        internal RestoreOptions m_restoreOptions;

        // Mouse interaction of the view (zooming while the zoom rectangle is drawn).
        internal MouseInteractionState m_mouseInteractionState;

        // How the chart lays out the graph (the mosaic and bull layouts recalculate the graphics on resize).
        internal ViewStyle m_viewStyle;

        // Texts the drawing gathers per frame: custom ticks, series titles drawn in a batch, the strings the
        // title locator drew, titles placed without the locator and the visible titles.
        internal List<BatchTextDrawItem> m_customTicks = new List<BatchTextDrawItem>();
        internal List<BatchTextDrawItem> m_viewBatchDrawnTextSeriesTitles = new List<BatchTextDrawItem>();
        internal List<BatchTextDrawItem> m_listStrings = new List<BatchTextDrawItem>();
        internal List<BatchTextDrawItem> m_listPolygonsTitlesGDI = new List<BatchTextDrawItem>();
        internal List<BatchTextDrawItem> m_visibleTitleItems = new List<BatchTextDrawItem>();

        // Items the mouse hit test visits and the extended grid's draw data of the last frame.
        internal List<object> m_listHitTestItems = new List<object>();
        internal List<Arction.RenderingEngine.DrawData> m_listExtendedGridDrawData = new List<Arction.RenderingEngine.DrawData>();

        // The map's regions and lines per layer as the drawing styled them (011: cjkry, cjkrz; 025: m_mapItems,
        // m_mapLines).
        internal MapItem[][] cjkry
        {
            get { return m_mapItems; }
            set { m_mapItems = value; }
        }

        internal Line[][] cjkrz
        {
            get { return m_mapLines; }
            set { m_mapLines = value; }
        }

        // The object the mouse highlights, under the names the title drawing reads it by.
        internal HighlightTarget m_highlight
        {
            get { return cjkoz; }
        }

        internal HighlightTarget m_mouseOverState
        {
            get { return cjkoz; }
        }

        internal HighlightTarget m_axisSharedXYView
        {
            get { return cjkoz; }
        }

        internal HighlightTarget m_seriesMouseTargetObject
        {
            get { return cjkoz; }
        }

        // An annotation or title being dragged by touch (panning waits until neither is).
        internal AnnotationXY m_annotationTemp;
        internal TitleBase m_titleTemp;

        // The segments of the previous frame and, per Y axis, the empty segments (the chart compares them when
        // the view is sized again).
        internal GraphSegmentInfo m_arrPrevSegments;
        internal AxisY[][] m_arrPrevEmptySegments;

        // The view's rectangles: the graph area (view bounds, image rectangle), its origin for fills, the light
        // margins rectangle and the corner of the plot in the graph segment.
        internal RectangleRD m_rectViewBounds
        {
            get { return xotnx(); }
        }

        internal RectangleRD m_imageRectangle
        {
            get { return xotnx(); }
        }

        internal RectangleRD m_rectInnerOrigin
        {
            get { return xotnx(); }
        }

        internal RectangleRD m_rectMarginsLight
        {
            get { return xotnx(); }
        }

        internal RectangleRD axisPlotCornerGraphSegRect
        {
            get { return xotnx(); }
        }

        // Drawing objects of the view (the chart makes them when either is missing).
        internal object RenderData;
        internal object RenderObjects;

        // Caches the view's disposal clears.
        private object m_renderCache;
        private object m_layoutCache;
        private object m_textCache;

        // Segment info and the height the layered Y axes may take, refreshed when the view is sized.
        private GraphSegmentInfo m_iActiveSegmentsCount;
        private int m_iAvailableYAxesSizeForLayering;

        // The graph rectangle changes when the margins or the chart's size do.
        private System.Drawing.Rectangle m_rectGraphAtLastUpdate;

        #endregion

        #region Layout

        /// <summary>
        /// Axes' texts are measured before the graph area (011: GetDataBoundaries, tfaen; 025: INE). The axes
        /// measure their labels as they are drawn; the measured state is reset here.
        /// </summary>
        internal void GetDataBoundaries(int width, LightningChart.mvkdn measureText)
        {
            foreach (AxisY axis in m_listYAxes ?? new List<AxisY>())
                axis.m_bValidSize = false;
        }

        internal void tfaen(int width, LightningChart.mvkdn measureText)
        {
            GetDataBoundaries(width, measureText);
        }

        internal void INE(int width, LightningChart.BD measureText)
        {
            GetDataBoundaries(width, null);
        }

        /// <summary>
        /// The Y axes' place in the graph (011: GetSeriesValueBoundaries, tfaeo; 025: JNE): the segments
        /// are placed again.
        /// </summary>
        internal void GetSeriesValueBoundaries(int width, LightningChart.mvkdn measureText)
        {
            UpdateAxisPositions();
        }

        internal void tfaeo(int width, LightningChart.mvkdn measureText)
        {
            GetSeriesValueBoundaries(width, measureText);
        }

        internal void JNE(int width, LightningChart.BD measureText)
        {
            GetSeriesValueBoundaries(width, null);
        }

        /// <summary>
        /// Assigns every Y axis to its segment; -1 when all are valid, otherwise the index of an axis whose
        /// segment is invalid (011: CalcAutoLayoutAxes, tfaek; 025: FNE, FindInvalidYAxisSegmentIndex).
        /// </summary>
        internal int CalcAutoLayoutAxes()
        {
            if (m_axisLayout == null || m_axisLayout.m_YAxesLayout != YAxesLayout.Segmented)
                return -1;
            return AssignYAxisToSegment();
        }

        internal int tfaek()
        {
            return CalcAutoLayoutAxes();
        }

        internal int FNE()
        {
            return CalcAutoLayoutAxes();
        }

        internal int FindInvalidYAxisSegmentIndex()
        {
            return CalcAutoLayoutAxes();
        }

        /// <summary>
        /// Places the Y axes in the graph area inside the margins (011: UpdateAxisPositions, tfaem; 025: HNE):
        /// layered axes share the whole height, stacked axes split it with the segments gap between them,
        /// segmented axes take their segment's share by its relative height. Each axis keeps its top (BM) and
        /// height (AM), which the segment info reads. True when a place changed.
        /// </summary>
        internal bool UpdateAxisPositions()
        {
            LightningChart chart = B;
            if (chart == null || m_listYAxes == null || m_listYAxes.Count == 0)
                return false;
            float top = m_iMarginTop + 1;
            float height = Math.Max(0, chart.ChartHeight - m_iMarginTop - m_iMarginBottom - 2);
            YAxesLayout layout = m_axisLayout != null ? m_axisLayout.m_YAxesLayout : YAxesLayout.Layered;
            int gap = m_axisLayout != null ? m_axisLayout.m_iSegmentsGap : 0;
            bool changed = false;
            int count = m_listYAxes.Count;
            if (layout == YAxesLayout.Stacked && count > 1)
            {
                float segmentHeight = (height - gap * (count - 1)) / count;
                while (segmentHeight <= 1 && gap > 0 && m_axisLayout.m_bAutoShrinkSegmentsGap)
                {
                    gap--;
                    segmentHeight = (height - gap * (count - 1)) / count;
                }
                segmentHeight = Math.Max(0, segmentHeight);
                for (int i = 0; i < count; i++)
                    changed |= PlaceAxis(m_listYAxes[i], top + i * (segmentHeight + gap), segmentHeight);
            }
            else if (layout == YAxesLayout.Segmented && m_axisLayout.m_listYAxisSegments != null && m_axisLayout.m_listYAxisSegments.Count > 0)
            {
                IList<YAxisSegment> segments = m_axisLayout.m_listYAxisSegments;
                double total = 0;
                foreach (YAxisSegment segment in segments)
                    total += Math.Max(0, segment.m_dHeight);
                float free = Math.Max(0, height - gap * (segments.Count - 1));
                float y = top;
                foreach (YAxisSegment segment in segments)
                {
                    segment.C = y;
                    segment.F = total > 0 ? (float)(free * Math.Max(0, segment.m_dHeight) / total) : 0;
                    y += segment.F + gap;
                }
                foreach (AxisY axis in m_listYAxes)
                {
                    int index = axis.m_iSegmentIndex;
                    if (index >= 0 && index < segments.Count)
                        changed |= PlaceAxis(axis, segments[index].C, segments[index].F);
                }
            }
            else
            {
                foreach (AxisY axis in m_listYAxes)
                    changed |= PlaceAxis(axis, top, height);
            }
            return changed;
        }

        private static bool PlaceAxis(AxisY axis, float top, float height)
        {
            if (axis == null || (axis.BM == top && axis.AM == height))
                return false;
            axis.BM = top;
            axis.AM = height;
            return true;
        }

        internal void tfaem()
        {
            UpdateAxisPositions();
        }

        internal bool HNE()
        {
            return UpdateAxisPositions();
        }

        // The axes' layout and the Y axes' widths and title rotation for the width the graph has (025's GDI
        // frame): the segments are placed again.
        internal void UpdateAxesLayout()
        {
            UpdateAxisPositions();
        }

        internal void UpdateYAxesWidths(int width, System.Drawing.Graphics graphics)
        {
            // Each Y axis' widest label over its height, measured with the graphics into RF (CalculateMaxLabelWidth's): the layout sizes the axis with it.
            foreach (AxisY axis in m_listYAxes ?? new List<AxisY>())
            {
                float top, height, widest = 0;
                axis.GetGraphSegmentTopAndHeight(out top, out height);
                string numberFormat = axis.m_strLabelsNumberFormat, timeFormat = axis.m_strLabelsTimeFormat, format = "0";
                double[] ticks = axis.GetTickValuesAndFormats(height, ref numberFormat, ref timeFormat, ref format) ?? new double[] { axis.m_dMinimum, axis.m_dMaximum };
                if (axis.m_bLabelsVisible && graphics != null)
                {
                    if (axis.m_labelsFont.m_fontWinforms == null)
                        axis.m_labelsFont.CreateWinformsFont();
                    foreach (double value in ticks)
                        widest = Math.Max(widest, AxisX.GetTextWidth(axis.FormatAxisValue(value, timeFormat, numberFormat), axis.m_labelsFont.m_fontWinforms, axis.m_dLabelsAngle, graphics));
                }
                axis.RF = (int)Math.Ceiling(widest);
            }
            UpdateAxisPositions();
        }

        internal void UpdateYAxesRotation(int width, System.Drawing.Graphics graphics)
        {
            // The Y axes' titles keep the angle their Angle gives: DrawYAxes places them by their alignment.
        }

        /// <summary>The graph rectangle inside the margins (011: CalcXYRectangle; 025: IZD, GetGraphRect).</summary>
        internal RectangleRD CalcXYRectangle()
        {
            return xotnx();
        }

        internal RectangleRD IZD()
        {
            return xotnx();
        }

        internal RectangleRD GetGraphRect()
        {
            return xotnx();
        }

        // The graph rectangle is dirty when the margins or the chart's size changed since the last update.
        internal bool IsGraphRectangleDirty()
        {
            return GraphArea != m_rectGraphAtLastUpdate;
        }

        internal void UpdateGraphRectangle(bool force)
        {
            m_rectGraphAtLastUpdate = GraphArea;
            m_rectGraph = m_rectGraphAtLastUpdate;
            UpdateAxisPositions();
        }

        /// <summary>
        /// Whether the segment info changed since the last frame (the previous one is kept).
        /// </summary>
        internal bool CheckSegInfo()
        {
            GraphSegmentInfo info = GetGraphSegmentInfo();
            GraphSegmentInfo previous = m_arrPrevSegments;
            m_arrPrevSegments = info;
            if (previous == null || previous.SegmentCount != info.SegmentCount)
                return true;
            for (int i = 0; i < info.SegmentCount; i++)
            {
                if (previous.SegmentTops == null || info.SegmentTops == null || previous.SegmentTops[i] != info.SegmentTops[i]
                    || previous.SegmentBottoms[i] != info.SegmentBottoms[i])
                    return true;
            }
            return false;
        }

        // The chart's coordinates follow the margins (the segments are placed again).
        internal void AdjustChartCoords()
        {
            m_iMarginLeft = (int)m_margins.Left;
            m_iMarginTop = (int)m_margins.Top;
            m_iMarginRight = (int)m_margins.Right;
            m_iMarginBottom = (int)m_margins.Bottom;
            UpdateAxisPositions();
        }

        // Axis thickness is measured when an axis has not got a valid size.
        internal bool NeedToMeasureAxisThickness()
        {
            foreach (AxisY axis in m_listYAxes ?? new List<AxisY>())
            {
                if (!axis.m_bValidSize)
                    return true;
            }
            return false;
        }

        internal void MeasureAxisThicknesses(bool force)
        {
            foreach (AxisY axis in m_listYAxes ?? new List<AxisY>())
                axis.m_bValidSize = true;
        }

        // The segment path values are taken from the current segment info.
        internal void SetSegmentPathValue()
        {
            m_segments = GetGraphSegmentInfo();
        }

        internal IList<AxisY> GetYAxes()
        {
            return m_listYAxes;
        }

        // The height the Y axes share: the chart less the margins.
        internal int GetAvailableHeight()
        {
            LightningChart chart = B;
            return chart == null ? 0 : Math.Max(0, chart.ChartHeight - m_iMarginTop - m_iMarginBottom - 2);
        }

        // The Y axes' layout is checked: every axis on a valid segment.
        internal void CheckYAxesLayout()
        {
            AssignYAxisToSegment();
            UpdateAxisPositions();
        }

        // The zoom rectangle within the graph area.
        internal RectangleRD GetZoomRectFromGraphArea()
        {
            RectangleRD graph = xotnx();
            return RectangleRD.Intersect(m_rectZoomRect, graph);
        }

        // The frame's end (the per-frame lists are released, as 011's frame ends) and the view's share of a full repaint, a
        // resize and the chart's handle.
        internal void FinalizeRender()
        {
            m_bInteractionDone = false;
            ReleaseUnusedResources();
        }

        internal void XME()
        {
            m_rectGraphAtLastUpdate = System.Drawing.Rectangle.Empty;
            FireInvalidate();
        }

        internal void IHC()
        {
            XCC = GraphArea;
            UpdateGraphRectangle(true);
        }

        internal void CreateDrawObjects(LightningChart chart)
        {
            if (OwnerChart != chart)
                SetOwner(chart);
            RenderData = chart;
            RenderObjects = this;
        }

        #endregion

        #region Series and axes checks

        // The digital line series of the view (the main control's drawing and solving lists them).
        internal List<DigitalLineSeries> m_listDigitalLineSeries = new List<DigitalLineSeries>();

        /// <summary>
        /// Whether the block series are drawn in this pass: there are series and the region of interest is not
        /// empty. The series are then drawn one by one (iteration phase) when there is more than one
        /// (011: tfaeb).
        /// </summary>
        internal bool IsDrawingAllowed<T>(double minRegionOfInterest, double maxRegionOfInterest, object renderer, int renderingLoop,
            int loopPath, IList<T> series, out bool iterationPhase)
        {
            iterationPhase = series != null && series.Count > 1;
            return series != null && series.Count > 0 && renderer != null && maxRegionOfInterest >= minRegionOfInterest;
        }

        internal bool tfaeb<T>(double minRegionOfInterest, double maxRegionOfInterest, object renderer, int renderingLoop,
            int loopPath, IList<T> series, out bool drawPerSeries)
        {
            return IsDrawingAllowed(minRegionOfInterest, maxRegionOfInterest, renderer, renderingLoop, loopPath, series, out drawPerSeries);
        }

        // The series' axes are axes of this view (the index is in range).
        internal bool IsValidXAxisIndex(SeriesBaseXY series)
        {
            return DNE(series);
        }

        internal bool IsValidYAxisIndex(SeriesBaseXY series)
        {
            return ENE(series);
        }

        internal bool XAxisIndexExists(SeriesBaseXY series)
        {
            return DNE(series);
        }

        internal bool YAxisIndexExists(SeriesBaseXY series)
        {
            return ENE(series);
        }

        internal bool IsSeriesXAxisAssignedToView(SeriesBaseXY series)
        {
            return DNE(series);
        }

        internal bool IsSeriesYAxisAssignedToView(SeriesBaseXY series)
        {
            return ENE(series);
        }

        internal bool IsSeriesAssignedToXAxis(SeriesBaseXY series)
        {
            return DNE(series);
        }

        internal bool IsSeriesAssignedToYAxis(SeriesBaseXY series)
        {
            return ENE(series);
        }

        internal bool CheckSeriesAxisXIndex(SeriesBaseXY series)
        {
            return DNE(series);
        }

        internal bool CheckSeriesAxisYIndex(SeriesBaseXY series)
        {
            return ENE(series);
        }

        internal bool ValidateAxisXAssignment(SeriesBaseXY series)
        {
            return DNE(series);
        }

        internal bool ValidateAxisYAssignment(SeriesBaseXY series)
        {
            return ENE(series);
        }

        internal bool _ValidateXAxisReference(SeriesBaseXY series)
        {
            return DNE(series);
        }

        internal bool _ValidateYAxisReference(SeriesBaseXY series)
        {
            return ENE(series);
        }

        internal bool ValidateXAssignIndex(SeriesBaseXY series)
        {
            return DNE(series);
        }

        internal bool ValidateYAssignIndex(SeriesBaseXY series)
        {
            return ENE(series);
        }

        // A series belongs to the view when both its axes are axes of the view.
        internal bool CheckIfSimpleSeriesBelongsToView(SeriesBaseXY series)
        {
            return DNE(series) && ENE(series);
        }

        internal bool CheckMultipleXYSeriesBelongsToView(SeriesBaseXY series)
        {
            return DNE(series) && ENE(series);
        }

        // The series' Y axis is on a segment of the layout (always so outside the segmented layout).
        internal bool IsYAxisSegmentFoundForYAxis(SeriesBaseXY series)
        {
            if (!ENE(series))
                return false;
            if (m_axisLayout == null || m_axisLayout.m_YAxesLayout != YAxesLayout.Segmented)
                return true;
            int index = m_listYAxes[series.m_iAssignYAxisIndex].m_iSegmentIndex;
            return index >= 0 && m_axisLayout.m_listYAxisSegments != null && index < m_axisLayout.m_listYAxisSegments.Count;
        }

        internal bool IsXAxisSegmentFoundForYAxis(SeriesBaseXY series)
        {
            return DNE(series);
        }

        // Number of visible series of the view.
        internal int AppCheckVisibleSeriesCount()
        {
            return CountVisibleSeries();
        }

        #endregion

        #region Conversions

        // The value span of a number of pixels on the axis (the mini scale's size; 011: tfado,
        // CalcPositionXRelative/YRelative).
        internal double CalcMinScreenToScaleRange(AxisXYBase axis, int dx, int dy, int width, double scale)
        {
            return Math.Abs(PixelsToAxisValueDelta(axis, dx, dy, width, scale));
        }

        internal double tfado(AxisXYBase axis, int dx, int dy, int width, int scale)
        {
            return CalcMinScreenToScaleRange(axis, dx, dy, width, scale);
        }

        internal double CalcPositionXRelative(AxisXYBase axis, int dx, int dy)
        {
            return CalcMinScreenToScaleRange(axis, dx, dy, -1, -1);
        }

        internal double CalcPositionYRelative(AxisXYBase axis, int dx, int dy)
        {
            return CalcMinScreenToScaleRange(axis, dx, dy, -1, -1);
        }

        // Data points to screen points in a segment (011: tfadl into an array the caller keeps).
        internal Arction.RenderingDefinitions.PointFloat[] MapPointsToScreen(int zeroIfNotScissor, PointDouble2D[] values, float segmentTop, float segmentHeight,
            double minX, double maxX, AxisX axisX, AxisY axisY)
        {
            return ZFC(values, segmentTop, segmentHeight, minX, maxX, axisX, axisY);
        }

        internal void tfadl(int zeroIfNotScissor, PointDouble2D[] values, float segmentTop, float segmentHeight,
            double minX, double maxX, AxisX axisX, AxisY axisY, ref Arction.RenderingDefinitions.PointFloat[] points)
        {
            points = MapPointsToScreen(zeroIfNotScissor, values, segmentTop, segmentHeight, minX, maxX, axisX, axisY);
        }

        // The four corners of a screen rectangle as axis values (the zoom rectangle's ranges), on the axes
        // under the rectangle's top left corner.
        internal void CalculateCoordinatesForCorners(int left, int top, int right, int bottom, out double xMin, out double xMax,
            out double yMin, out double yMax, bool useDip, out AxisX axisX, out AxisY axisY)
        {
            axisX = m_listXAxes != null && m_listXAxes.Count > 0 ? m_listXAxes[0] : null;
            axisY = null;
            foreach (AxisY axis in m_listYAxes ?? new List<AxisY>())
            {
                if (top >= axis.BM && top <= axis.BM + axis.AM)
                {
                    axisY = axis;
                    break;
                }
            }
            if (axisY == null && m_listYAxes != null && m_listYAxes.Count > 0)
                axisY = m_listYAxes[0];
            xMin = XValueAt(axisX, Math.Min(left, right), useDip);
            xMax = XValueAt(axisX, Math.Max(left, right), useDip);
            yMin = YValueAt(axisY, Math.Max(top, bottom), useDip);
            yMax = YValueAt(axisY, Math.Min(top, bottom), useDip);
        }

        private static double XValueAt(AxisX axis, int x, bool useDip)
        {
            double value = 0;
            if (axis != null)
                axis.CoordToValue(x, out value, false, useDip);
            return value;
        }

        private static double YValueAt(AxisY axis, int y, bool useDip)
        {
            double value = 0;
            if (axis != null)
                axis.CoordToValue(y, out value, useDip);
            return value;
        }

        #endregion

        #region Zoom and pan

        // Touch panning: at the start the lists are filled with the view's pannable axes and the pan start is
        // kept; the moves follow in Translate.
        internal void PanningInProgress(List<AxisX> xAxes, List<AxisY> yAxes, bool start, int x, int y)
        {
            if (!start)
                return;
            m_pointPanStart = new PointInt(x, y);
            xAxes.Clear();
            yAxes.Clear();
            foreach (AxisX axis in m_listXAxes ?? new List<AxisX>())
            {
                if (axis.m_bPanningEnabled)
                    xAxes.Add(axis);
            }
            foreach (AxisY axis in m_listYAxes ?? new List<AxisY>())
            {
                if (axis.m_bPanningEnabled)
                    yAxes.Add(axis);
            }
        }

        // Moves the axes' ranges by a screen move of dx, dy pixels (the data follow the pointer): a touch step moves
        // them from where they are.
        internal void Translate(int x, int y, int dx, int dy, bool useDip, List<AxisX> xAxes, List<AxisY> yAxes)
        {
            BFC(x, y, false);
            Zoom_TranslateNotNormalized(dx, dy, xAxes, yAxes, useDip);
        }

        // The pannable axes' ranges moved from the pan's baselines (BFC at the press) by dx, dy pixels; dx is the
        // start minus the pointer, dy the pointer minus the start. As in Pan, the moved ranges are pending (GG, HG)
        // while BeforePanning (ZLE) is raised, and applied (FME) unless a handler cancels (SCC).
        internal void Zoom_TranslateNotNormalized(int dx, int dy, List<AxisX> xAxes, List<AxisY> yAxes, bool useDip)
        {
            foreach (AxisX axis in xAxes ?? new List<AxisX>())
            {
                double delta = PixelsToAxisValueDelta(axis, dx, 0);
                if (axis.m_bPanningEnabled)
                {
                    axis.GG = axis.UJ + delta;
                    axis.HG = axis.VJ + delta;
                }
            }
            foreach (AxisY axis in yAxes ?? new List<AxisY>())
            {
                double delta = PixelsToAxisValueDelta(axis, 0, dy);
                if (axis.m_bPanningEnabled)
                {
                    axis.GG = axis.UJ + delta;
                    axis.HG = axis.VJ + delta;
                }
            }
            ZLE();
            if (!SCC)
                FME(xAxes, yAxes);
            // The series are mapped again through the moved ranges (as the pan step YLE releases them).
            ZGC(false);
            m_bInteractionDone = true;
            FireInvalidate();
        }

        // Touch zoom: the view's two-finger zoom step (InitializeMultiTouchZooming: the touched axes, the
        // MultiTouchZoomDirection and its rails); the step is an interaction when it applied the ranges.
        internal void ZoomViewMultiTouch(PointFloat first, PointFloat second, double angle)
        {
            m_bInteractionDone = false;
            InitializeMultiTouchZooming(first, second, angle);
        }

        internal void RestoreLinkagesBetweenAxisDefaults()
        {
            // No axis is linked to a default in this build; the touch zoom keeps its axes until EndMultiTouchZooming.
        }

        // Scroll or zoom of one axis by the mouse wheel: a tenth of the range per notch (up: forward / in).
        internal void ScrollAxis(bool up, AxisXYBase axis)
        {
            double step = (axis.m_dMaximum - axis.m_dMinimum) / 10.0;
            if (!up)
                step = -step;
            axis.SetRange(axis.m_dMinimum + step, axis.m_dMaximum + step);
        }

        internal void ZoomAxisX(bool zoomIn, AxisX axis, int x)
        {
            ZoomAxis(zoomIn, axis, XValueAt(axis, x, false));
        }

        internal void ZoomAxisY(bool zoomIn, AxisY axis, int y, double factor, float top, float height)
        {
            ZoomAxis(zoomIn, axis, YValueAt(axis, y, false));
        }

        private void ZoomAxis(bool zoomIn, AxisXYBase axis, double center)
        {
            double factor = zoomIn ? 0.5 : 2.0;
            axis.SetRange(center - (center - axis.m_dMinimum) * factor, center + (axis.m_dMaximum - center) * factor);
        }

        // The touch zoom's pending ranges (EG, FG) are applied to its axes; its caller raises Zoomed next.
        internal void RaiseXYRangesChangedOnZoom(List<AxisX> xAxes, List<AxisY> yAxes)
        {
            ApplyZoomedRanges(xAxes, yAxes);
            m_bInteractionDone = true;
        }

        internal void ReportZooming()
        {
            RaiseZoomed();
        }

        // Other views linked to this one (none in this version).
        internal void SynchronizeViewRangesWithAssociatedViews(List<AxisX> xAxes, List<AxisY> yAxes)
        {
            // No view is linked to another one in this build; the Zoomed event that follows tells the application.
        }

        // The zoom rectangle's move: the pointer is kept in the graph area as the release keeps it (with
        // RectangleZoomLimitInsideGraph, CalculateCoordinatesInsideGraph), and the rectangle from the zoom's start to it
        // is given left to right and top to bottom.
        internal void CalculateMaximumExportScreenRectangle(ZoomPanOptions options, ref int x, ref int y, out int left, out int right,
            out int top, out int bottom)
        {
            if (options.m_bRectangleZoomLimitInsideGraph)
                CalculateCoordinatesInsideGraph(ref x, ref y, out _, out _, out _, out _);
            left = Math.Min(m_pointMouseZoomStart.X, x);
            right = Math.Max(m_pointMouseZoomStart.X, x);
            top = Math.Min(m_pointMouseZoomStart.Y, y);
            bottom = Math.Max(m_pointMouseZoomStart.Y, y);
        }

        #endregion

        #region Mouse

        // The view's mouse action starts and ends (true: the action goes on).
        internal bool StartMouseActionNotification(System.Windows.Input.MouseEventArgs eventArguments, MouseEventType eventType, bool outside)
        {
            // The series that has the mouse reports its action (moved by the mouse, ...); a handler that cancels it
            // ends the action (false).
            SeriesBaseXY series = RUB.Item as SeriesBaseXY;
            return series == null || !series.InvokeMouseActionsEvent();
        }

        internal void EndMouseActionNotification(System.Windows.Input.MouseEventArgs eventArguments, MouseEventType eventType, bool outside)
        {
            // The cancelled action ends: the item no longer has the mouse's priority and the view is drawn again.
            RUB.Item = null;
            FireInvalidate();
        }

        internal void OnMouseSetCursor(System.Windows.Input.Cursor cursor)
        {
            ChangeChartMousePointer(cursor);
        }

        internal void UpdateModifierKeys(System.Windows.Input.ModifierKeys keys)
        {
            // The wheel's zoom reads the keys from the value its caller keeps; the view holds no key state of its own.
        }

        internal void NullAnnotationMouseMove()
        {
            // A touch gesture starts: the annotation and title a mouse move was holding are let go.
            m_annotationTemp = null;
            m_titleTemp = null;
        }

        // A band under the mouse is tracked before the series it overlaps: it goes first in the list.
        internal void EnsureBandMouseTrackingPriority(List<SeriesBaseXY> series, Band band, SeriesBaseXY other, MouseItemBase.ObjectMouseState state)
        {
            if (series == null || band == null)
                return;
            int index = series.IndexOf(band);
            if (index > 0)
            {
                series.RemoveAt(index);
                series.Insert(0, band);
            }
        }

        internal void ReDrawSeriesOnLegendBoxTitle(bool highlight, SeriesBaseXY series)
        {
            FireInvalidate();
        }

        internal void ResetAutoCursorAfterAutoScaling()
        {
            // After a resize the cursors' lines and track points of the old size are not used: each is placed again
            // when it is drawn.
            foreach (LineSeriesCursor cursor in m_listCursors ?? new List<LineSeriesCursor>())
            {
                cursor.m_rectLineMargins = new Arction.RenderingDefinitions.RectangleRD(-1, -1, 0, 0);
            }
        }

        #endregion

        #region Resources

        // The series' draw data are freed (rebuilt in the next frame).
        internal void FreeDrawDataSeries()
        {
            ZGC(false);
        }

        internal void ReleaseUnusedResources()
        {
            m_listHitTestItems.Clear();
            m_listExtendedGridDrawData.Clear();
        }

        // The fills' textures are made again (print).
        internal void RefreshFills()
        {
            GEC(true);
        }

        // 011's release steps: texts, draw data with or without the data, cached drawing by mode.
        internal void xotob()
        {
            m_listStrings.Clear();
            m_customTicks.Clear();
        }

        internal void vwhve()
        {
            ZGC(false);
        }

        internal void vwhvf(bool releaseData)
        {
            ZGC(releaseData);
        }

        internal void tfadr(object freeMode)
        {
            GEC(false);
        }

        // 025's steps when the view is attached, the chart's handle is created and its cache released.
        internal void BHC()
        {
            // The graph rectangle of the last layout is forgotten, so the next frame lays the view out again.
            m_rectGraphAtLastUpdate = System.Drawing.Rectangle.Empty;
        }

        internal override void DHC()
        {
            // The same when the chart's handle is made.
            m_rectGraphAtLastUpdate = System.Drawing.Rectangle.Empty;
        }

        internal void JHC()
        {
            // The chart's cache is released: the view lets go of the chart it drew with (CreateDrawObjects links it again).
            RenderData = null;
            RenderObjects = null;
        }

        // A child's property change is passed to the chart.
        internal void InvokeChildPropertyChanged()
        {
            FireInvalidate();
        }

        // The axes' collections changed: the segments are placed again and the chart draws again.
        internal void m_listXYAxes_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            UpdateAxisPositions();
            FireInvalidate();
        }

        // A legend box changed: the boxes' structure is made again.
        internal void Configure_LegendBoxes()
        {
            LegendBoxUpdateStructure();
        }

        // An annotation's ChangeOrder (flag 8192, the order action by name): the annotation moves in the draw order.
        internal void Align_XCoordinates_inMultipleAxisMode(AnnotationXY annotation, string name, ViewXY view)
        {
            MoveAnnotationOrder(annotation, name, view);
        }

        #endregion
    }
}
