// Members of the XY view written from their callers (025's zoom, pan, touch and layout code under its letters and
// 011's, and the view's disposal and mouse handling): the zoom and pan steps (before-zoom event with the zoom
// history, zoomed event, applying the pending ranges, pan baselines and history), the two-finger zoom's start
// points, and the view's layout and notification steps (what changed is marked for the chart's next frame).
using System.Collections.Generic;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.SeriesXY;

namespace Arction.Wpf.Charting.Views.ViewXY
{
    public partial class ViewXY
    {
        /// <summary>
        /// The axes' pending zoom ranges (EG, FG) are about to be applied: with saveForRightToLeftZooming and the
        /// zoom stack action, the ranges before the zoom are pushed on the zoom history; then BeforeZooming is
        /// raised, and a handler's Cancel is kept in QCC (the ranges are then not applied).
        /// </summary>
        internal void MME(List<AxisX> xAxes, List<AxisY> yAxes, bool saveForRightToLeftZooming, bool byWheel)
        {
            List<RangeChangeInfo> xRanges = new List<RangeChangeInfo>();
            List<RangeChangeInfo> yRanges = new List<RangeChangeInfo>();
            if (xAxes != null)
                foreach (AxisX axis in xAxes)
                    if (axis.m_bZoomingEnabled)
                        xRanges.Add(new RangeChangeInfo { Axis = axis, OldMin = axis.m_dMinimum, OldMax = axis.m_dMaximum, NewMin = axis.EG, NewMax = axis.FG });
            if (yAxes != null)
                foreach (AxisY axis in yAxes)
                    if (axis.m_bZoomingEnabled)
                        yRanges.Add(new RangeChangeInfo { Axis = axis, OldMin = axis.m_dMinimum, OldMax = axis.m_dMaximum, NewMin = axis.EG, NewMax = axis.FG });

            if (saveForRightToLeftZooming && m_zoomPanOptions != null && m_zoomPanOptions.m_rightToLeftZoomAction == RightToLeftZoomActionXY.PopFromZoomStack)
            {
                List<RangeChangeInfo> ranges = new List<RangeChangeInfo>(xRanges.Count + yRanges.Count);
                ranges.AddRange(xRanges);
                ranges.AddRange(yRanges);
                m_zoomHistoryStack.Push(ranges);
            }

            QCC = false;
            if (GBC != null)
            {
                BeforeZoomingXYEventArgs args = new BeforeZoomingXYEventArgs();
                args.ByWheel = byWheel;
                args.Cancel = QCC;
                args.XRanges = xRanges;
                args.YRanges = yRanges;
                GBC(this, args);
                QCC = args.Cancel;
            }
        }

        /// <summary>The zoom was applied: Zoomed is raised with the ranges of the zoom-enabled axes.</summary>
        internal void NME()
        {
            if (HBC == null)
                return;
            List<RangeInfo> xRanges = new List<RangeInfo>();
            List<RangeInfo> yRanges = new List<RangeInfo>();
            if (m_listXAxes != null)
                foreach (AxisX axis in m_listXAxes)
                    if (axis.m_bZoomingEnabled)
                        xRanges.Add(new RangeInfo { Axis = axis, CurrentMin = axis.m_dMinimum, CurrentMax = axis.m_dMaximum });
            if (m_listYAxes != null)
                foreach (AxisY axis in m_listYAxes)
                    if (axis.m_bZoomingEnabled)
                        yRanges.Add(new RangeInfo { Axis = axis, CurrentMin = axis.m_dMinimum, CurrentMax = axis.m_dMaximum });
            ZoomedXYEventArgs args = new ZoomedXYEventArgs();
            args.XRanges = xRanges;
            args.YRanges = yRanges;
            HBC(this, args);
        }

        // 011's names of the zoom steps and the zoom code's other names of them.
        internal void tfade(List<AxisX> xAxes, List<AxisY> yAxes, bool saveForRightToLeftZooming, bool byWheel)
        {
            MME(xAxes, yAxes, saveForRightToLeftZooming, byWheel);
        }

        internal void UpdateYAxisAutoRange(List<AxisX> xAxes, List<AxisY> yAxes, bool saveForRightToLeftZooming, bool byWheel)
        {
            MME(xAxes, yAxes, saveForRightToLeftZooming, byWheel);
        }

        internal void tfadf()
        {
            NME();
        }

        internal void tfacs(List<AxisX> xAxes, List<AxisY> yAxes)
        {
            ApplyZoomedRanges(xAxes, yAxes);
        }

        internal void ApplyZoomRanges(List<AxisX> xAxes, List<AxisY> yAxes)
        {
            ApplyZoomedRanges(xAxes, yAxes);
        }

        /// <summary>The pan's pending ranges (GG, HG) are applied to the axes.</summary>
        internal void FME(List<AxisX> xAxes, List<AxisY> yAxes)
        {
            ApplyPannedRanges(xAxes ?? new List<AxisX>(), yAxes);
        }

        /// <summary>The ranges before each pan, for the pan stack's right-to-left action.</summary>
        internal Stack<List<RangeChangeInfo>> m_panHistoryStack = new Stack<List<RangeChangeInfo>>();

        /// <summary>A pan starts: the ranges of the pan-enabled axes are pushed on the pan history.</summary>
        internal void ILE()
        {
            List<RangeChangeInfo> ranges = new List<RangeChangeInfo>();
            if (m_listXAxes != null)
                foreach (AxisX axis in m_listXAxes)
                    if (axis.m_bPanningEnabled)
                        ranges.Add(new RangeChangeInfo { Axis = axis, OldMin = axis.m_dMinimum, OldMax = axis.m_dMaximum, NewMin = axis.m_dMinimum, NewMax = axis.m_dMaximum });
            if (m_listYAxes != null)
                foreach (AxisY axis in m_listYAxes)
                    if (axis.m_bPanningEnabled)
                        ranges.Add(new RangeChangeInfo { Axis = axis, OldMin = axis.m_dMinimum, OldMax = axis.m_dMaximum, NewMin = axis.m_dMinimum, NewMax = axis.m_dMaximum });
            m_panHistoryStack.Push(ranges);
        }

        /// <summary>The ranges before the last pan are set back.</summary>
        internal void PanPopFromStack()
        {
            if (m_panHistoryStack.Count == 0)
                return;
            foreach (RangeChangeInfo range in m_panHistoryStack.Pop())
                if (range.Axis != null)
                    range.Axis.SetRange(range.OldMin, range.OldMax);
        }

        /// <summary>
        /// Each pan-enabled axis records its range as the pan baseline (UJ, VJ) and as the pending range (GG,
        /// HG), and the pointer position the pan starts from.
        /// </summary>
        internal void BFC(int x, int y, bool initializePreviousRangeValues)
        {
            List<AxisXYBase> axes = new List<AxisXYBase>();
            if (m_listXAxes != null) axes.AddRange(m_listXAxes);
            if (m_listYAxes != null) axes.AddRange(m_listYAxes);
            foreach (AxisXYBase axis in axes)
            {
                if (!axis.m_bPanningEnabled)
                    continue;
                axis.UJ = axis.GG = axis.m_dMinimum;
                axis.VJ = axis.HG = axis.m_dMaximum;
                axis.O = x;
                axis.P = y;
            }
        }

        /// <summary>Axis value span of a pixel distance along the axis.</summary>
        internal double RME(AxisY axis, int dx, int dy)
        {
            return DED(axis, dx, dy);
        }

        /// <summary>The same for either axis (the mini scale's call; its two further arguments, -1 there, change nothing here).</summary>
        internal double RME(Arction.Wpf.Charting.Axes.AxisXYBase axis, int dx, int dy, int segmentIndex, double pixelSize)
        {
            return DED(axis, dx, dy);
        }

        /// <summary>
        /// Zooms the zoom-enabled axes to the pixel rectangle (the corners in either order).
        /// </summary>
        internal void BME(int startX, int startY, int stopX, int stopY, bool zoomIn, bool isUnClickable, bool isMouseOver, bool allAxes)
        {
            if (chart == null || startX == stopX || startY == stopY)
                return;
            List<AxisX> xAxes = new List<AxisX>();
            List<AxisY> yAxes = new List<AxisY>();
            if (m_listXAxes != null)
                foreach (AxisX axis in m_listXAxes)
                {
                    double v1, v2;
                    axis.CoordToValue(startX, out v1, false);
                    axis.CoordToValue(stopX, out v2, false);
                    axis.EG = System.Math.Min(v1, v2);
                    axis.FG = System.Math.Max(v1, v2);
                    xAxes.Add(axis);
                }
            if (m_listYAxes != null)
                foreach (AxisY axis in m_listYAxes)
                {
                    double v1, v2;
                    axis.CoordToValue(startY, out v1);
                    axis.CoordToValue(stopY, out v2);
                    axis.EG = System.Math.Min(v1, v2);
                    axis.FG = System.Math.Max(v1, v2);
                    yAxes.Add(axis);
                }
            MME(xAxes, yAxes, true, false);
            if (!QCC)
            {
                ApplyZoomedRanges(xAxes, yAxes);
                NME();
            }
        }

        // The zoom code's names of zooming around a point by a factor.
        internal void GHE(Arction.RenderingDefinitions.PointInt center, double zoomFactor, bool zoomX, bool zoomY, bool activeSegmentOnly, bool immediate)
        {
            ZoomToFit(center, zoomFactor, zoomX, zoomY, activeSegmentOnly, immediate);
        }

        internal void RectangleZoom(Arction.RenderingDefinitions.PointInt center, double zoomFactor, bool zoomX, bool zoomY, bool activeSegmentOnly, bool immediate)
        {
            ZoomToFit(center, zoomFactor, zoomX, zoomY, activeSegmentOnly, immediate);
        }

        internal void ValidMultiZoom(Arction.RenderingDefinitions.PointInt center, double zoomFactor, bool zoomX, bool zoomY, bool activeSegmentOnly, bool immediate)
        {
            ZoomToFit(center, zoomFactor, zoomX, zoomY, activeSegmentOnly, immediate);
        }

        /// <summary>The two touches a two-finger zoom of the X axes (FDC, GDC) and of the Y axes (HDC, IDC) started from.</summary>
        internal PointFloat FDC;
        internal PointFloat GDC;
        internal PointFloat HDC;
        internal PointFloat IDC;

        /// <summary>The zoom or pan state changed since the last drawing (the views' mouse handling reads it).</summary>
        internal bool ZoomAndPanStateChanged;

        /// <summary>Panning is allowed by the mouse.</summary>
        internal bool m_bAllowPan = true;

        /// <summary>Shows the zoom pointer (a cross); false when the view does not zoom with these keys.</summary>
        internal bool SetZoomCursor(System.Windows.Input.ModifierKeys keysPressed)
        {
            if (m_zoomPanOptions == null)
                return false;
            SetProperMouseCursor(System.Windows.Input.Cursors.Cross);
            return true;
        }

        /// <summary>Shows the pan pointer (all directions); false when panning is not allowed.</summary>
        internal bool SetPanCursor(System.Windows.Input.ModifierKeys keysPressed)
        {
            if (!m_bAllowPan)
                return false;
            SetProperMouseCursor(System.Windows.Input.Cursors.SizeAll);
            return true;
        }

        // Steps of the view's layout and notifications (the callers' names): what changed is marked or dropped here, and
        // the chart's frame lays out and draws the view from it.
        internal void tfacz(List<AxisX> xAxes, List<AxisY> yAxes)
        {
            PopulateAxesLists(xAxes, yAxes);
        }

        internal void PopulateAxesLists(List<AxisX> xAxes, List<AxisY> yAxes)
        {
            // A zoom starts: every axis' pending range (EG, FG) starts from its current range, so an axis the zoom
            // does not compute keeps it.
            foreach (AxisX axis in xAxes ?? new List<AxisX>())
            {
                axis.EG = axis.m_dMinimum;
                axis.FG = axis.m_dMaximum;
            }
            foreach (AxisY axis in yAxes ?? new List<AxisY>())
            {
                axis.EG = axis.m_dMinimum;
                axis.FG = axis.m_dMaximum;
            }
        }

        internal void UpdateScrollRange()
        {
            // After a zoom: an X axis that scrolls with new data goes on scrolling from the end of its zoomed range.
            foreach (AxisX axis in m_listXAxes ?? new List<AxisX>())
            {
                if (axis.m_bZoomingEnabled && axis.m_enumScrollMode == XAxisScrollMode.Scrolling)
                {
                    axis.m_dScrollPos = axis.m_dMaximum;
                }
            }
        }

        internal void UpdateAxisLayout()
        {
            // The axes are placed in the graph segments again; the frame lays them out with their new sizes.
            UpdateAxisPositions();
            m_graphSegmentInfo = GetGraphSegmentInfo();
            FireInvalidate();
        }

        internal void UpdateAxisLayout(List<AxisX> xAxes, List<AxisY> yAxes, bool updateNow, bool immediate)
        {
            // The ranges a zoom-out set back straight into the axes (m_dRangeMinimum/Maximum) are applied, then the
            // axes are laid out again.
            List<AxisXYBase> axes = new List<AxisXYBase>();
            if (xAxes != null) axes.AddRange(xAxes);
            if (yAxes != null) axes.AddRange(yAxes);
            foreach (AxisXYBase axis in axes)
            {
                if (axis.m_bRangeRestored)
                {
                    axis.m_bRangeRestored = false;
                    axis.SetRange(axis.m_dRangeMinimum, axis.m_dRangeMaximum);
                }
            }
            UpdateAxisLayout();
        }

        internal void PlaceLayout(bool force)
        {
            // The layout is placed again: at the next frame, or now (relayout and frame) when forced.
            if (force && chart != null)
            {
                UpdateAxisPositions();
                m_graphSegmentInfo = GetGraphSegmentInfo();
                chart.InvalidateChartLayout();
            }
            else
            {
                UpdateAxisLayout();
            }
        }

        internal void PlaceLayout_seriesRegionOfInterest()
        {
            // The margins or segments changed: the axes and annotations compute the regions they draw in again.
            foreach (AxisX axis in m_listXAxes ?? new List<AxisX>())
            {
                axis.SetSeriesRegionOfInterest();
            }
            foreach (AxisY axis in m_listYAxes ?? new List<AxisY>())
            {
                axis.SetSeriesRegionOfInterest();
            }
            foreach (Annotations.AnnotationXY annotation in m_listAnnotations ?? new List<Annotations.AnnotationXY>())
            {
                annotation.SetSeriesRegionOfInterest();
            }
        }

        internal void CalculateSeriesScreenCoords(bool force)
        {
            // The series' screen coordinates are out of date (axes added or removed, size changed): they are made
            // again from their points at the next frame.
            foreach (SeriesBaseXY series in GetAll2DSeries())
            {
                series.InvalidateSeries();
            }
        }

        internal void RecreateAxisCache()
        {
            // The axes' cached drawing (ticks, labels, titles) is dropped and made again at the next frame.
            YGC();
        }

        internal void SetInNavigationMode_BarSeries_Others()
        {
            // A bar series' place depends on the other bar series of its axis: all of them are laid out again.
            foreach (BarSeries series in m_listBarSeries ?? new List<BarSeries>())
            {
                series.InvalidateSeries();
            }
        }

        internal void OnStateXAxesVisibleRangeTunedChanged()
        {
            // New axes: the zoom and pan histories hold ranges of the old ones, and the segments are taken again.
            m_zoomHistoryStack.Clear();
            m_panHistoryStack.Clear();
            m_graphSegmentInfo = GetGraphSegmentInfo();
        }

        internal void Add_DlgUpdateScrollLabels(AxisY axis)
        {
            // The axis' labels are made again at the next frame.
            if (axis != null)
            {
                axis.GEC();
            }
            FireInvalidate();
        }

        internal void Add_DlgUpdateScrollLabelsAxisX(AxisX axis, bool immediate)
        {
            // The axis' labels are made again: at the next frame, or with a frame now.
            if (axis != null)
            {
                axis.GEC();
            }
            if (immediate && chart != null)
            {
                chart.InvalidateChart();
            }
            else
            {
                FireInvalidate();
            }
        }

        internal void GetAxesMinMaxForViewRender()
        {
            // A pan step moved the ranges: the pending ranges the view's zoom and pan work from are the moved ones.
            PopulateAxesLists(m_listXAxes, m_listYAxes);
        }

        internal void FireOnClientZoomScrollOrFromNullComputation()
        {
            // The view is panned: its state says so until the pan ends.
            ZoomPanState = ZoomPanStates.Pan;
            ZoomAndPanStateChanged = true;
        }

        internal void FireOnClientZoomChangeOrFromNull()
        {
            // Panned is raised with the ranges now in effect.
            AME();
        }

        /// <summary>The view's drawing text lists of the series and axis titles, axis labels, scroll bars and background.</summary>
        internal List<Arction.RenderingDefinitions.BatchTextDrawItem> m_batchTextDrawItems_SeriesAxisTitles;
        internal List<Arction.RenderingDefinitions.BatchTextDrawItem> m_batchTextDrawItems_AxisLabels;
        internal List<Arction.RenderingDefinitions.BatchTextDrawItem> m_batchTextDrawItems_ScrollBars;
        internal List<Arction.RenderingDefinitions.BatchTextDrawItem> m_batchTextDrawItems_Background;
        internal List<Arction.RenderingDefinitions.BatchTextDrawItem> NCC;
        internal List<Arction.RenderingDefinitions.BatchTextDrawItem> OCC;

        /// <summary>Sum of the X axes' size weights (the X axes' layout).</summary>
        internal float m_fDevisorXSum;

        /// <summary>The map layers' regions (BDC) and lines (CDC), by layer, as the mouse hit test walks them.</summary>
        internal Arction.Wpf.Charting.Maps.MapItem[][] BDC { get { return m_mapItems; } set { m_mapItems = value; } }
        internal Arction.Wpf.Charting.Maps.Line[][] CDC { get { return m_mapLines; } set { m_mapLines = value; } }

        /// <summary>The series a legend box shows (all the view's series for its index).</summary>
        internal List<SeriesBaseXY> GetSeriesInLegendBox(int legendBoxIndex)
        {
            List<SeriesBaseXY> list = new List<SeriesBaseXY>();
            if (m_listPointLineSeries != null) list.AddRange(m_listPointLineSeries);
            if (m_listSampleDataSeries != null) list.AddRange(m_listSampleDataSeries);
            if (m_listFreeformPointLineSeries != null) list.AddRange(m_listFreeformPointLineSeries);
            if (m_listHighLowSeries != null) list.AddRange(m_listHighLowSeries);
            if (m_listAreaSeries != null) list.AddRange(m_listAreaSeries);
            if (m_listBarSeries != null) list.AddRange(m_listBarSeries);
            return list;
        }
    }
}
