using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.WinForms.Charting.Annotations;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.SeriesXY;

namespace Arction.WinForms.Charting.Views.ViewXY
{
    /// <summary>
    /// Written from its callers: the members that ViewXY's partial files, its series and axes and the chart use
    /// on the XY view and that the view declares nowhere: the chart under the names the view's files read it by,
    /// the graph area rectangles, the mouse interaction state, the text and map caches, and the helpers the zoom,
    /// pan and change handling call. Where one of the view's own members does the work, they call it.
    /// </summary>
    public partial class ViewXY
    {
        /// <summary>An object the mouse handling remembers (the item under the mouse, the active one, ...).</summary>
        internal class ItemHolder
        {
            internal object Item;
        }

        /// <summary>The chart (the view's files read it by these names).</summary>
        internal LightningChartUltimate m_graph
        {
            get { return m_chart; }
        }

        internal LightningChartUltimate ownerView
        {
            get { return m_chart; }
        }

        internal LightningChartUltimate m_ownerNode
        {
            get { return m_chart; }
        }

        internal new LightningChartUltimate M
        {
            get { return m_chart; }
        }

        internal LightningChartUltimate Owner
        {
            get { return m_chart; }
        }

        /// <summary>Mouse interaction state of the zoom, pan and selection.</summary>
        [NonSerialized]
        internal AXYViewEvents OT = new AXYViewEvents();
        [NonSerialized]
        internal ItemHolder m_activeMouseItem = new ItemHolder();
        [NonSerialized]
        internal ItemHolder FS = new ItemHolder();
        [NonSerialized]
        internal ItemHolder m_histogram = new ItemHolder();
        [NonSerialized]
        internal ItemHolder m_dataSelection = new ItemHolder();
        [NonSerialized]
        internal ItemHolder HighlightedObject = new ItemHolder();
        [NonSerialized]
        internal ItemHolder m_highlightedTitle = new ItemHolder();
        [NonSerialized]
        internal bool m_bMouseIsInControlMouseRect;
        [NonSerialized]
        internal bool Dirty;

        internal object ActiveMouseItem
        {
            get { return m_activeMouseItem.Item; }
            set { m_activeMouseItem.Item = value; }
        }

        /// <summary>Graph areas in pixels (the view's area inside its margins, as the layout last set them).</summary>
        [NonSerialized]
        internal Rectangle AU;
        [NonSerialized]
        internal Rectangle ZT;
        [NonSerialized]
        internal Rectangle m_validRegion;
        [NonSerialized]
        internal Rectangle m_rectOuter;
        [NonSerialized]
        internal Rectangle m_map_TransposedAxes;
        /// <summary>The graph area the export clips to (AU), under the name the map steps read it by.</summary>
        internal RectangleF m_RectfChartArea
        {
            get { return AU; }
        }
        [NonSerialized]
        internal RectangleRD[] m_allRenderingGraphRectangles;
        [NonSerialized]
        internal int MT;
        [NonSerialized]
        internal int NT;
        [NonSerialized]
        internal int DU;
        [NonSerialized]
        internal int EU;
        [NonSerialized]
        internal A.QB DS;

        internal Rectangle GraphArea
        {
            get { return GetMarginsRectPixels(); }
        }

        internal Rectangle GraphAreaRectangle
        {
            get { return GetMarginsRectPixels(); }
        }

        internal Rectangle VisibleUserPlotting_Rectangle
        {
            get { return GetMarginsRectPixels(); }
        }

        internal Rectangle viewPortRectangle
        {
            get { return GetMarginsRectPixels(); }
        }

        /// <summary>Legend boxes of the view.</summary>
        internal List<LegendBoxXY> m_listLegendBoxes = new List<LegendBoxXY>();

        /// <summary>Text items of the view, titles and grid labels, made by the last frame.</summary>
        [NonSerialized]
        internal List<BatchTextDrawItem> PT = new List<BatchTextDrawItem>();
        [NonSerialized]
        internal List<BatchTextDrawItem> ST = new List<BatchTextDrawItem>();
        [NonSerialized]
        internal List<BatchTextDrawItem> JS = new List<BatchTextDrawItem>();
        [NonSerialized]
        internal List<BatchTextDrawItem> m_listBatchTextDrawItemsView = new List<BatchTextDrawItem>();
        [NonSerialized]
        internal List<BatchTextDrawItem> m_listViewTitles = new List<BatchTextDrawItem>();
        [NonSerialized]
        internal List<BatchTextDrawItem> mListGridLinesAxisBatchText = new List<BatchTextDrawItem>();
        [NonSerialized]
        internal List<SWINonMovableRectangleData> m_listSecondaryTitleData = new List<SWINonMovableRectangleData>();

        /// <summary>Map items under the mouse per layer (lines), and the region and line items per layer.</summary>
        [NonSerialized]
        internal Arction.WinForms.Charting.Maps.Line[][] GU;
        [NonSerialized]
        internal object[][] m_ppGonRegions;
        [NonSerialized]
        internal Maps.Line[][] m_ppLineRegions;

        /// <summary>Persistent rendering layers of the view (BU), under the names the callers use.</summary>
        internal List<PersistentSeriesRenderingLayerBase> m_listLayers
        {
            get { return BU; }
        }

        internal List<PersistentSeriesRenderingLayerBase> m_listSeriesRenderingPersistent
        {
            get { return BU; }
        }

        internal List<PersistentSeriesRenderingLayerBase> m_listPersistentSeriesLayers
        {
            get
            {
                if (BU == null)
                    BU = new List<PersistentSeriesRenderingLayerBase>();
                return BU;
            }
        }

        /// <summary>The zoom stack (XT).</summary>
        internal Stack<List<RangeChangeInfo>> m_stackZooms
        {
            get
            {
                if (XT == null)
                    XT = new Stack<List<RangeChangeInfo>>();
                return XT;
            }
        }

        internal GraphSegmentInfo m_graphSegmentContainer
        {
            get { return WT; }
            set { WT = value; }
        }

        /// <summary>Zoom and pan events (the view raises them through these names; the public BeforeZooming, Zoomed,
        /// BeforePanning and Panned add their handlers here).</summary>
        internal event BeforeZoomingEventHandler SU;
        internal event ZoomedEventHandler UU;
        internal event BeforePanningEventHandler TU;
        internal event PannedEventHandler VU;

        /// <summary>The graph area inside the margins.</summary>
        internal RectangleF AHD()
        {
            return GetMarginsRectPixels();
        }

        internal RectangleF UpdateViewSegments()
        {
            return GetMarginsRectPixels();
        }

        internal GraphRectangles GetGraphRectangle()
        {
            return new GraphRectangles(new RectangleF[] { GetMarginsRectPixels() });
        }

        /// <summary>The graph area rectangles of the view.</summary>
        internal class GraphRectangles
        {
            private readonly RectangleF[] m_rectangles;

            internal GraphRectangles(RectangleF[] rectangles)
            {
                m_rectangles = rectangles;
            }

            internal RectangleRD[] ToRenderingRectangles()
            {
                var result = new RectangleRD[m_rectangles.Length];
                for (int i = 0; i < m_rectangles.Length; i++)
                    result[i] = m_rectangles[i];
                return result;
            }
        }

        /// <summary>Modifier keys of the last zoom or pan gesture.</summary>
        [NonSerialized]
        internal Keys m_lastKeys;

        internal void ALD(Keys keys)
        {
            m_lastKeys = keys;
        }

        /// <summary>Records the point where the mouse went down.</summary>
        internal void GIC(int x, int y, bool record)
        {
            if (record)
                ApplyMouseDownOrUpScreenCoordinates(x, y);
        }

        /// <summary>After restored ranges the axes and series are laid out again.</summary>
        internal void SetAxesRangeRelatedToSeriesAvailableMinsAndMaxes_GrowOnly(List<AxisX> xAxes, List<AxisY> yAxes, bool x, bool y)
        {
            SetDirtyAxes(true);
        }

        internal int MND()
        {
            return CountVisibleSeries();
        }

        /// <summary>Axis value span of a pixel count on the X axis.</summary>
        internal double PixelsToAxisRange(AxisX axis, int pixels, int offset)
        {
            if (axis == null)
                return 0;
            int width = GetMarginsRectPixels().Width - 1;
            if (width <= 0)
                return 0;
            return (axis.m_dMaximum - axis.m_dMinimum) * pixels / width;
        }

        /// <summary>Whether the series' X and Y axes are in the view.</summary>
        internal bool RND(SeriesBaseXY series)
        {
            return series != null && series.m_axisX != null && m_listXAxes != null && m_listXAxes.Contains(series.m_axisX);
        }

        internal bool SND(SeriesBaseXY series)
        {
            return series != null && series.m_axisY != null && m_listYAxes != null && m_listYAxes.Contains(series.m_axisY);
        }

        internal bool AreAxesAssignedToAxisStyleEnabledXAxes(SeriesBaseXY series)
        {
            return RND(series);
        }

        internal bool AreAxesAssignedToAxisStyleEnabledYAxes(SeriesBaseXY series)
        {
            return SND(series);
        }

        internal bool ContainsAxisX(SeriesBaseXY series)
        {
            return RND(series);
        }

        internal bool ContainsAxisY(SeriesBaseXY series)
        {
            return SND(series);
        }

        internal bool CheckXAxisIndex(SeriesBaseXY series)
        {
            series.SetDefaultsForUninitializedFields(this);
            return series.m_iAssignXAxisIndex >= 0 && m_listXAxes != null && series.m_iAssignXAxisIndex < m_listXAxes.Count;
        }

        internal bool CheckYAxisIndex(SeriesBaseXY series)
        {
            series.SetDefaultsForUninitializedFields(this);
            return series.m_iAssignYAxisIndex >= 0 && m_listYAxes != null && series.m_iAssignYAxisIndex < m_listYAxes.Count;
        }

        /// <summary>The intensity series shown in the legend box of the index.</summary>
        internal IEnumerable<IntensitySeriesBase> YKD(int legendBoxIndex)
        {
            foreach (IntensitySeriesBase series in GetAllIntensitySeries())
                if (series.m_iLegendBoxIndex == legendBoxIndex)
                    yield return series;
        }

        /// <summary>Screen point of X and Y values in the graph of the given size and Y range.</summary>
        internal PointFloat XMD(double x, double y, float width, float height, double yMax, double yMin, AxisX axisX, AxisY axisY)
        {
            float px = axisX != null ? axisX.ValueToCoord(x) : 0f;
            float py = 0f;
            if (axisY != null)
            {
                float top, segmentHeight;
                axisY.GetGraphSegmentTopAndHeight(out top, out segmentHeight);
                py = axisY.PJE(y, top, segmentHeight);
            }
            return new PointFloat(px, py);
        }

        internal PointFloat MousePositionXYToCoordinates(double x, double y, float width, float height, double yMax, double yMin, AxisX axisX, AxisY axisY)
        {
            return XMD(x, y, width, height, yMax, yMin, axisX, axisY);
        }

        /// <summary>Screen points of value points, through the axes.</summary>
        internal PointFloat[] UWB(PointDouble2D[] points, float segmentTop, float segmentHeight, double minX, double maxX, AxisX axisX, AxisY axisY)
        {
            if (points == null || axisX == null || axisY == null)
                return new PointFloat[0];
            var result = new PointFloat[points.Length];
            for (int i = 0; i < points.Length; i++)
                result[i] = new PointFloat(axisX.ValueToCoord(points[i].X, minX, maxX), axisY.PJE(points[i].Y, segmentTop, segmentHeight));
            return result;
        }

        /// <summary>Screen points of value points given as floats (the map's line parts).</summary>
        internal PointFloat[] MapPointsToScreen(PointFloat[] points, float segmentTop, float segmentHeight, double minX, double maxX, AxisX axisX, AxisY axisY)
        {
            PointDouble2D[] values = new PointDouble2D[points != null ? points.Length : 0];
            for (int i = 0; i < values.Length; i++)
                values[i] = new PointDouble2D(points[i].X, points[i].Y);
            return UWB(values, segmentTop, segmentHeight, minX, maxX, axisX, axisY);
        }

        internal PointFloat[] TransformValueCoordsToPixelCoordsForXAxis(PointDouble2D[] points, float segmentTop, float segmentHeight, double minX, double maxX, AxisX axisX, AxisY axisY)
        {
            return UWB(points, segmentTop, segmentHeight, minX, maxX, axisX, axisY);
        }

        /// <summary>Value change on the axis of a pixel move (dx on an X axis, dy on a Y axis). On a Y axis it follows the
        /// pixels (a move down is positive): its caller, the band, subtracts it because screen Y grows downward.</summary>
        internal double GetLinearScaleCoordDiff(AxisXYBase axis, int dx, int dy, int segmentTop, int segmentHeight)
        {
            if (axis == null)
                return 0;
            if (axis is AxisX)
            {
                int width = GetMarginsRectPixels().Width - 1;
                double d = width <= 0 ? 0 : (axis.m_dMaximum - axis.m_dMinimum) * dx / width;
                return axis.m_bReversed ? -d : d;
            }
            float top, height;
            ((AxisY)axis).GetGraphSegmentTopAndHeight(out top, out height);
            double dyValue = height <= 1 ? 0 : (axis.m_dMaximum - axis.m_dMinimum) * dy / (height - 1);
            return axis.m_bReversed ? -dyValue : dyValue;
        }

        /// <summary>Screen point of an X value and a Y value in the given Y segment.</summary>
        internal PointF CartesianYToPixelCoordinates(double x, double y, float segmentTop, float segmentHeight, int dimension, int count, AxisX axisX, AxisY axisY)
        {
            float px = axisX != null ? axisX.ValueToCoord(x) : 0f;
            float py = axisY != null ? axisY.PJE(y, segmentTop, segmentHeight) : 0f;
            return new PointF(px, py);
        }

        /// <summary>Sets the cursor of the chart control.</summary>
        internal void SetControlCursor(Cursor cursor)
        {
            if (m_chart != null && cursor != null && m_chart.Cursor != cursor)
                m_chart.Cursor = cursor;
        }

        internal void XFC(Cursor cursor)
        {
            SetControlCursor(cursor);
        }

        internal void SetControlCursorFromViewThreadX(Cursor cursor)
        {
            SetControlCursor(cursor);
        }

        /// <summary>Reports that parts of the view are to be drawn again.</summary>
        private void ReportViewChange(string name)
        {
            ReportChange(this, this, 1u, name);
        }

        internal void SetDirtyAxes(bool layout)
        {
            if (m_listXAxes != null)
                foreach (AxisX axis in m_listXAxes)
                    axis.m_bRefreshRequired = true;
            if (m_listYAxes != null)
                foreach (AxisY axis in m_listYAxes)
                    axis.m_bRefreshRequired = true;
            ReportViewChange("Axes");
        }

        /// <summary>The view's zoom and pan options, made new (the view base calls it).</summary>
        protected override void CreateZoomPanOptions()
        {
            if (m_zoomPanOptions != null)
                m_zoomPanOptions.Dispose();
            m_zoomPanOptions = new ZoomPanOptions(this);
        }

        /// <summary>Margins are pixels from the control's edges: none is negative.</summary>
        internal override void VerifyMargins(bool bUpdate = false)
        {
            m_iMarginLeft = Math.Max(0, m_iMarginLeft);
            m_iMarginTop = Math.Max(0, m_iMarginTop);
            m_iMarginRight = Math.Max(0, m_iMarginRight);
            m_iMarginBottom = Math.Max(0, m_iMarginBottom);
            if (bUpdate)
                AdjustAxesMargins();
        }

        /// <summary>After a margin change the axes and the graph area are laid out again.</summary>
        internal override void DoPropertySavingLayoutCalcCalls()
        {
            AdjustAxesMargins();
        }

        /// <summary>A new default axis layout (SAC) or legend box (JRB) was set: laid out again with the next frame.</summary>
        private void SAC()
        {
            AxisLayoutChanged();
        }

        private void JRB()
        {
            SetDirtyAllLegendBoxes();
        }

        /// <summary>The legend boxes changed size (TFC) or a resize ended (BHD): the axes and graph area are laid
        /// out again.</summary>
        internal void TFC()
        {
            AdjustAxesMargins();
        }

        internal void BHD()
        {
            AdjustAxesMargins();
        }

        /// <summary>A touch began or ended: the zoom corners stored on the axes by the last touch zoom are
        /// forgotten, so the next one starts from its own points (ResetZoomCoords).</summary>
        internal void SMD()
        {
            ResetZoomCoords();
        }

        /// <summary>The XY view's document is the chart's client area: the view takes its size again.</summary>
        internal void ResetViewDocumentSize()
        {
            if (m_graph != null)
                SetControlSize(m_graph.ClientSize.Width, m_graph.ClientSize.Height);
        }

        /// <summary>
        /// The zoom cursor of the zoom hot keys (as a press with them zooms): Shift zooms X, Ctrl zooms Y, both zoom
        /// both; true when a hot key is held and its cursor was set.
        /// </summary>
        internal bool HandleZoomCursor(System.Windows.Forms.Keys modifiers)
        {
            bool zoomX = m_zoomPanOptions.m_bShiftEnabled && (modifiers & System.Windows.Forms.Keys.Shift) != 0;
            bool zoomY = m_zoomPanOptions.m_bCtrlEnabled && (modifiers & System.Windows.Forms.Keys.Control) != 0;
            if (!zoomX && !zoomY)
                return false;
            HandleCustomState(zoomX && zoomY ? MouseCursors.ZoomXY : (zoomX ? MouseCursors.ZoomX : MouseCursors.ZoomY));
            return true;
        }

        /// <summary>The pan cursor of the view's pan direction (horizontal, vertical or both) while it pans; true.</summary>
        internal bool HandlePanCursor(System.Windows.Forms.Keys modifiers)
        {
            PanDirection direction = m_zoomPanOptions.m_panDirection;
            HandleCustomState(direction == PanDirection.Horizontal ? MouseCursors.PanX : (direction == PanDirection.Vertical ? MouseCursors.PanY : MouseCursors.Pan));
            return true;
        }

        /// <summary>An annotation's Y location changed: it is drawn again.</summary>
        private void ChildPropertyChanged_ModifiedAnnotationLocationYRefresh(Arction.WinForms.Charting.Annotations.AnnotationXY annotation, string message, ViewXY view)
        {
            annotation.SetDirty(DirtySourceType.Axis);
        }

        internal void OnAxisXPropertyChangedConveringAllAxes(List<AxisX> xAxes, List<AxisY> yAxes)
        {
            SetDirtyAxes(false);
        }

        internal void AdjustAxesMargins()
        {
            SetDirtyAxes(true);
        }

        internal void SetDirtyAllLegendBoxes()
        {
            ReportViewChange("LegendBoxes");
        }

        internal void SetDirtyVisibleBarSeries()
        {
            ReportViewChange("BarSeries");
        }

        internal void SetDirtyAnnotations(DirtySourceType source)
        {
            ReportViewChange("Annotations");
        }

        internal void AxesDataMinMaxChanged(bool layout)
        {
            SetDirtyAxes(layout);
        }

        internal void AxisLayoutChanged()
        {
            SetDirtyAxes(true);
        }

        internal void RecreateGraphAtomics()
        {
            ReportViewChange("Graph");
        }

        internal void InformSeriesOfPossibleWorldPositionChanged()
        {
            foreach (SeriesBaseXY series in GetAll2DSeries())
                series.InvalidateCache();
        }

        internal void RecalculateStateFromAllAxes()
        {
            SetDirtyAxes(false);
        }

        internal void OnAxisXPropertyChangedConveringAllAxes(AxisX axis, bool layout)
        {
            SetDirtyAxes(layout);
        }

        internal void OnAxisPropertyChangedConveringAllAxes(AxisY axis)
        {
            SetDirtyAxes(false);
        }

        /// <summary>Sets the ranges of the given axes to their target ranges of the zoom: BeforeZooming first (a cancel,
        /// kept in TT, applies nothing), Zoomed after.</summary>
        internal void UpdateXYRange(List<AxisX> xAxes, List<AxisY> yAxes, bool zoom, bool pan)
        {
            if (zoom)
                RaiseZooming(xAxes, yAxes, true, false);
            if (TT)
                return;
            if (xAxes != null)
                foreach (AxisX axis in xAxes)
                    if (zoom && axis.targetMinimum < axis.targetMaximum)
                        axis.SetRange(axis.targetMinimum, axis.targetMaximum);
            if (yAxes != null)
                foreach (AxisY axis in yAxes)
                    if (zoom && axis.targetMinimum < axis.targetMaximum)
                        axis.SetRange(axis.targetMinimum, axis.targetMaximum);
            if (zoom)
                RaiseZoomed();
        }

        internal void PrepareXRangeChange(AxisX axis, bool scrolling)
        {
            if (axis != null)
                axis.SaveCurrentRange();
        }

        internal void PrepareYRangeChange(AxisY axis)
        {
            if (axis != null)
                axis.SaveCurrentRange();
        }

        /// <summary>The axis layout changed: the axes and the graph area are laid out again with the next frame.</summary>
        internal void RecalculateAxisLayout()
        {
            UpdateYAxesLayout();
        }

        internal void DoLayout(bool force)
        {
            SetDirtyAxes(true);
        }

        internal void DrawImageProcessor()
        {
            ReportViewChange("Image");
        }

        /// <summary>The series listed in the legend box of the index.</summary>
        internal IList<SeriesBaseXY> ZKD(int legendBoxIndex)
        {
            List<SeriesBaseXY> list = new List<SeriesBaseXY>();
            foreach (SeriesBaseXY series in GetAll2DSeries())
                if (series.m_iLegendBoxIndex == legendBoxIndex)
                    list.Add(series);
            return list;
        }

        /// <summary>Index of the first Y axis whose segment is not in the view's segments, or -1.</summary>
        internal int TND()
        {
            if (m_listYAxes == null)
                return -1;
            int segmentCount = WT != null ? WT.SegmentCount : 1;
            for (int i = 0; i < m_listYAxes.Count; i++)
            {
                AxisY axis = m_listYAxes[i];
                if (axis != null && (axis.m_iSegmentIndex < 0 || (segmentCount > 0 && axis.m_iSegmentIndex >= segmentCount)))
                    return i;
            }
            return -1;
        }

        internal bool VND()
        {
            return UpdateYAxesLayout();
        }

        internal void WND(int width, LightningChartUltimate.CC measurer)
        {
            UpdateXAxesSizes(width, measurer);
        }

        internal void XND(int width, LightningChartUltimate.CC measurer)
        {
            UpdateYAxesSizes(width, measurer);
        }

        /// <summary>Multi-touch zoom under the newer build's name.</summary>
        internal void NMD(PointFloat first, PointFloat second, double angle)
        {
            MultiTouchZoom_Move(first, second, angle);
        }

        /// <summary>The first move of a touch zoom: the two touch points become the zoom's start corners on the
        /// axes (X or Y by the list), which the axes' MultiTouch_Move measures the zoom from.</summary>
        internal void GetActualAngleAndMouseCoord<T>(ref PointFloat first, ref PointFloat second, List<T> axes)
        {
            if (axes is List<AxisX>)
                StoreZoomCoordsToXAxes(ref first, ref second, axes as List<AxisX>);
            else if (axes is List<AxisY>)
                StoreZoomCoordsToYAxes(ref first, ref second, axes as List<AxisY>);
        }

        /// <summary>The axes under the touch points: the first X and Y axes that can zoom.</summary>
        internal void MouseTouch_DoGetMouseActualRange(PointFloat first, PointFloat second, ref AxisY axisY, ref AxisX axisX)
        {
            if (axisX == null && m_listXAxes != null)
                axisX = m_listXAxes.Find(a => a != null && a.m_bZoomingEnabled);
            if (axisY == null && m_listYAxes != null)
                axisY = m_listYAxes.Find(a => a != null && a.m_bZoomingEnabled);
        }

        /// <summary>Zoom by factor about a point (the builds' names of ZoomByFactorInternal).</summary>
        internal void WMD(PointInt center, double factor, bool zoomX, bool zoomY, bool exceedCoercion, bool byWheel)
        {
            ZoomByFactorInternal(center, factor, zoomX, zoomY, exceedCoercion, byWheel);
        }

        internal void MouseZoom(PointInt center, double factor, bool zoomX, bool zoomY, bool exceedCoercion, bool byWheel)
        {
            ZoomByFactorInternal(center, factor, zoomX, zoomY, exceedCoercion, byWheel);
        }

        internal void ApplyZoomIn(PointInt center, double factor, bool zoomX, bool zoomY, bool exceedCoercion, bool byWheel)
        {
            ZoomByFactorInternal(center, factor, zoomX, zoomY, exceedCoercion, byWheel);
        }

        /// <summary>Zoom: the new ranges start from the current ones.</summary>
        internal void OMD(List<AxisX> xAxes, List<AxisY> yAxes)
        {
            if (xAxes != null)
                foreach (AxisX axis in xAxes)
                {
                    axis.BWB = axis.m_dMinimum;
                    axis.CWB = axis.m_dMaximum;
                }
            if (yAxes != null)
                foreach (AxisY axis in yAxes)
                {
                    axis.BWB = axis.m_dMinimum;
                    axis.CWB = axis.m_dMaximum;
                }
        }

        /// <summary>Zoom: the computed ranges are applied to the zoomable axes.</summary>
        internal void IMD(List<AxisX> xAxes, List<AxisY> yAxes)
        {
            if (xAxes != null)
                foreach (AxisX axis in xAxes)
                    if (axis.m_bZoomingEnabled && axis.BWB < axis.CWB)
                        axis.SetRange(axis.BWB, axis.CWB);
            if (yAxes != null)
                foreach (AxisY axis in yAxes)
                    if (axis.m_bZoomingEnabled && axis.BWB < axis.CWB)
                        axis.SetRange(axis.BWB, axis.CWB);
        }

        /// <summary>Zoom done: the view is drawn again.</summary>
        internal void MMD()
        {
            ReportViewChange("Zoom");
        }

        /// <summary>Pan: the pan ranges start from the current ones.</summary>
        internal void GLD()
        {
            if (m_listXAxes != null)
                foreach (AxisX axis in m_listXAxes)
                {
                    axis.DWB = axis.m_dMinimum;
                    axis.EWB = axis.m_dMaximum;
                }
            if (m_listYAxes != null)
                foreach (AxisY axis in m_listYAxes)
                {
                    axis.DWB = axis.m_dMinimum;
                    axis.EWB = axis.m_dMaximum;
                }
        }

        /// <summary>Pan: the computed ranges are applied to the panned axes.</summary>
        internal void KMD(List<AxisX> xAxes, List<AxisY> yAxes)
        {
            if (xAxes != null)
                foreach (AxisX axis in xAxes)
                    if (axis.m_bPanningEnabled && axis.DWB < axis.EWB)
                        axis.SetRange(axis.DWB, axis.EWB);
            if (yAxes != null)
                foreach (AxisY axis in yAxes)
                    if (axis.m_bPanningEnabled && axis.DWB < axis.EWB)
                        axis.SetRange(axis.DWB, axis.EWB);
        }

        /// <summary>Computes the pan of the given axes by the pixel deltas (DWB/EWB); the mouse move applies it after
        /// BeforePanning (Chart_OnSeriesScrolled), as Pan does.</summary>
        internal void XYPan(int deltaX, int deltaY, List<AxisX> xAxes, List<AxisY> yAxes, bool touch)
        {
            GLD();
            CMD(deltaX, deltaY, xAxes, yAxes, touch);
        }

        /// <summary>Default axes when the view is given none.</summary>
        internal void RKD()
        {
            m_listXAxes = CreateDefaultXAxes();
            foreach (AxisX axis in m_listXAxes)
                axis.YEC(this);
        }

        internal void QKD()
        {
            m_listYAxes = CreateDefaultYAxes();
            foreach (AxisY axis in m_listYAxes)
                axis.YEC(this);
        }

        /// <summary>The view's option objects, set through their setters.</summary>
        internal void UKD(BarViewOptions value)
        {
            SetBarViewOptions(value);
        }

        internal void XKD(ZoomPanOptions value)
        {
            SetZoomPanOptions(value);
        }

        internal void TKD(AxisLayout value)
        {
            SetAxisLayout(value);
        }

        internal void WKD(AutoLabelLocator value)
        {
            SetAutoLabelLocator(value);
        }

        internal void VKD(ThinBorderXY value)
        {
            if (m_tbMarginBorder != null && !ReferenceEquals(m_tbMarginBorder, value) && m_tbMarginBorder is IDisposable)
                ((IDisposable)m_tbMarginBorder).Dispose();
            m_tbMarginBorder = value;
        }
    }

    /// <summary>
    /// Written from its callers: a range change of an axis (the zoom stack and the zoom and pan events).
    /// </summary>
    public class RangeChangeInfo
    {
        public AxisXYBase Axis;
        public double OldMin;
        public double OldMax;
        public double NewMin;
        public double NewMax;
    }

    /// <summary>
    /// Written from its callers: the range of an axis after a zoom or pan.
    /// </summary>
    public class RangeInfo
    {
        public AxisXYBase Axis;
        public double CurrentMin;
        public double CurrentMax;
    }

    /// <summary>
    /// Written from its callers: the state of the view's rectangle zoom, pan and selection: the four limits,
    /// the start and stop points, the selected axes and mode (ViewXY.AF), the coordinates and axes the rectangle
    /// zoom caches, and the reason the mouse went down.
    /// </summary>
    internal class AXYViewEvents : ViewXY.AF
    {
        internal SelectDirection m_leftRight;
        internal AxisX m_selectedXAxis;
        internal AxisY m_selectedYAxis;
        internal MouseDownReasonX MouseDownReason;
        internal int m_xMinCoord;
        internal int m_xMaxCoord;
        internal int m_yMinCoord;
        internal int m_yMaxCoord;
        internal PointFloat m_startPt;
        internal PointFloat m_stopPt;
        internal ViewXY.ZE m_mouseMode;
        internal bool m_bSelectAreaOriginAxesCached;
        internal int m_iX;
        internal int m_iY;
        internal int m_iX2;
        internal int m_iY2;
        internal int XPosStart;
        internal int XPosCurr;
        internal int YPosStart;
        internal int YPosCurr;
        internal AxisY YAxisCurrent;

        /// <summary>Starts a selection: the limits take their extreme values.</summary>
        internal void Begin()
        {
            P();
        }

        /// <summary>Ends a selection: everything is cleared.</summary>
        internal void End()
        {
            Q();
            m_selectedXAxis = null;
            m_selectedYAxis = null;
            m_bSelectAreaOriginAxesCached = false;
            m_mouseMode = ViewXY.ZE.A;
        }
    }
}
