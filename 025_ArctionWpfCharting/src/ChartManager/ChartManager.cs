/*
 * Links several LightningChart controls so that an XY series dragged on one chart can be dropped
 * onto an axis of another. It can also run a background worker that forces garbage collection on a
 * timer. Charts register through AddChart. A drag starts with BeginSeriesDrag. UpdateDragCursor
 * then picks the source chart's cursor as the mouse moves. DropSeries runs on release: it moves
 * the series between the views' typed lists via MoveSeriesToView and raises SeriesDragFinished.
 * Points move between charts by converting one chart's pixels to screen coordinates and then into
 * each other chart's pixels.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Arction.Wpf.Charting.Axes;
using System.Linq;
using Arction.Wpf.Charting.SeriesXY;
using Arction.Wpf.Charting.Views;
using Arction.Wpf.Charting.Views.ViewXY;
using System.Drawing;
using System.Windows;
using System.Windows.Input;
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting.ChartManager
{
    /// <summary>
    /// Chart manager that handles charts co-operation.
    /// </summary>
    [Description("Chart manager handles charts co-operation.")]
    public sealed partial class ChartManager : Component
    {
        #region Fields

        /// <summary>
        /// Empty by default; read and written only through the Name property here.
        /// </summary>
        private string m_sName = "";
        /// <summary>
        /// The series passed to the latest BeginSeriesDrag call; NonSerialized keeps it out of
        /// serialized state.
        /// </summary>
        [NonSerialized]
        internal SeriesBaseXY m_seriesBaseXYDragged;
        // Charts to be managed
        internal List<LightningChart> m_listCharts = new List<LightningChart>();
        /// <summary>
        /// Set when turning collection on finds the worker still busy. RunWorkerCompleted then
        /// starts the worker again and clears the flag. While the flag is true, the setter does not
        /// queue a second restart.
        /// </summary>
        private bool m_bRunGcAgainAfterPendingCancel;

        /// <summary>
        /// Backing field for MemoryGarbageCollecting; writing it directly does not start or stop
        /// the worker.
        /// </summary>
        internal bool m_bMemoryGarbageCollecting;

        /// <summary>
        /// The chart on which the current drag began, stored by BeginSeriesDrag.
        /// </summary>
        private LightningChart m_sourceChart;

        /// <summary>
        /// Designer container, disposed together with the manager when it is not null.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Created once in InitializeBackgroundWorkers and set to null in Dispose. The
        /// MemoryGarbageCollecting setter uses it without a null check, so that property must only
        /// be set before Dispose.
        /// </summary>
        private BackgroundWorker m_garbageCollectWorker;

        #endregion

        #region Constructor, Initialize + Dispose

        /// <summary>
        /// ChartManager constructor.
        /// </summary>
        public ChartManager()
        {
            // The worker must exist before MemoryGarbageCollecting is set, which is why both
            // constructors call Initialize.
            Initialize();
        }

        /// <summary>
        /// ChartManager constructor.
        /// </summary>
        /// <param name="container">.</param>
        public ChartManager(System.ComponentModel.IContainer container)
        {
            ///
            /// Required for Windows.Forms Class Composition Designer support
            ///
            container.Add(this);
            //
            Initialize();
        }

        /// <summary>
        /// Prepare component for use.
        /// </summary>
        private void Initialize()
        {
            InitializeBackgroundWorkers();
        }

        /// <summary>
        /// Cleans up any resources used.
        /// </summary>
        /// <param name="disposing">.</param>
		protected override void Dispose(bool disposing)
		{
			// Managed cleanup runs only when disposing is true; base disposal runs in both cases.
			if (disposing)
			{
                if (components != null)
                {
                    components.Dispose();
                }

                // Garbage collection background worker
                if (m_garbageCollectWorker != null)
                {
                    // Cancellation is requested and the handlers are removed before disposal.
                    // Setting the field to null also ends the DoWork loop, which tests for null,
                    // on its next pass up to 3 seconds later.
                    m_garbageCollectWorker.CancelAsync();
                    m_garbageCollectWorker.DoWork -= GarbageCollectWorker_DoWork;
                    m_garbageCollectWorker.RunWorkerCompleted -= GarbageCollectWorker_RunWorkerCompleted;
                    m_garbageCollectWorker.Dispose();
                    m_garbageCollectWorker = null;
                }
            }
			base.Dispose(disposing);
        }

		#endregion

        /// <summary>
        /// Garbage collecting from separate thread.
        /// </summary>
        [Category("ChartManager"),
        Description("Use separate thread for forced garbage collection. \nIncreases data drawing smoothness, but causes some extra CPU overhead.\nRecommended to be used with multi-core processors.")]
        public bool MemoryGarbageCollecting
        {
            get
            {
                return (m_bMemoryGarbageCollecting);
            }
            set
            {
                // The flag is stored first; the worker is then started, restarted or cancelled to
                // match it.
                m_bMemoryGarbageCollecting = value;
                //
                if(m_bMemoryGarbageCollecting)
                {
                    // Example: turning collection off and then on again while the worker is still
                    // sleeping. IsBusy is true, so cancellation is requested, the restart flag is
                    // set and the completed handler is hooked. When the loop exits, the handler
                    // starts a fresh run.
                    if (m_garbageCollectWorker.IsBusy && !m_bRunGcAgainAfterPendingCancel)
                    {
                        m_garbageCollectWorker.CancelAsync();
                        m_bRunGcAgainAfterPendingCancel = true;
                        m_garbageCollectWorker.RunWorkerCompleted += GarbageCollectWorker_RunWorkerCompleted;
                    }
                    else
                    {
                        try
                        {
                            // RunWorkerAsync throws InvalidOperationException while the worker is
                            // busy. The empty catch discards it, for example when collection is
                            // turned on while it is already running, or while a restart is
                            // pending.
                            m_garbageCollectWorker.RunWorkerAsync();
                        }
                        catch { }
                    }
                }
                else if(!m_garbageCollectWorker.CancellationPending)
                {
                    // Turning collection off only requests cancellation; the loop stops after its
                    // current sleep, and a second request is skipped while one is pending.
                    m_garbageCollectWorker.CancelAsync();
                }
            }
        }

        /// <summary>
        /// Garbage collection thread is closed.
        /// </summary>
        /// <param name="sender">.</param>
        /// <param name="e">.</param>
        private void GarbageCollectWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The handler unhooks itself, so each subscription restarts the worker at most once;
            // the setter hooks it again whenever a new restart is needed.
            m_garbageCollectWorker.RunWorkerCompleted -= GarbageCollectWorker_RunWorkerCompleted;
            if (m_bRunGcAgainAfterPendingCancel)
            {
                m_garbageCollectWorker.RunWorkerAsync();
                m_bRunGcAgainAfterPendingCancel = false;
            }
        }

        /// <summary>
        /// Name property.
        /// </summary>
        [Description("Name of the component.")]
        public string Name
        {
            get
            {
                return (m_sName);
            }
            set
            {
                m_sName = value;
            }
        }

        /// <summary>
        /// Charts to be coordinated.
        /// </summary>
        [Category("ChartManager"),
        Description("List of charts to be coordinated.\nDon't add items with form designer.\nInstead, use ChartManager property for each chart to assign the manager.")]
        public List<LightningChart> Charts
        {
            get
            {
                // Returns the live list, so charts added here directly bypass AddChart's duplicate
                // check.
                return (m_listCharts);
            }
        }

        #region Events

        /// <summary>
        /// Delegate for SeriesDragStarted event.
        /// </summary>
        [Description("Delegate for SeriesDragStarted event.")]
        public delegate void SeriesDragStartedHandler(LightningChart chart, SeriesBaseXY series);

        /// <summary>
        /// Delegate for SeriesDragFinished event.
        /// </summary>
        [Description("Delegate for SeriesDragFinished event.")]
        public delegate void SeriesDragFinishedHandler(SeriesBaseXY series, LightningChart sourceChart, LightningChart targetChart, AxisY targetYAxis);

        /// <summary>
        /// Series dragging has started on a chart.
        /// </summary>
        [Description("Series dragging has started on a chart.")]
        [field: NonSerialized]
        public event SeriesDragStartedHandler SeriesDragStarted;

        /// <summary>
        /// Series dragging has finished on a chart.
        /// </summary>
        [Description("Series dragging has finished on a chart.")]
        [field: NonSerialized]
        public event SeriesDragFinishedHandler SeriesDragFinished;

        #endregion

        #region Internals

        /// <summary>
        /// A chart added through this method appears at most once; repeated calls are ignored.
        /// </summary>
        internal void AddChart(LightningChart chart)
        {
            if (!m_listCharts.Contains(chart))
            {
                m_listCharts.Add(chart);
            }
        }

        /// <summary>
        /// Removes the chart if present; a chart that is not in the list is ignored.
        /// </summary>
        internal void RemoveChart(LightningChart chart)
        {
            if (m_listCharts.Contains(chart))
            {
                m_listCharts.Remove(chart);
            }
        }

        /// <summary>
        /// A null chart or series makes this a no-op with no event. Otherwise the series and chart
        /// stay stored until the next call.
        /// </summary>
        internal void BeginSeriesDrag(LightningChart sourceChart, ViewBase sourceView, SeriesBaseXY series)
        {
            if (sourceChart != null && series != null)
            {
                m_seriesBaseXYDragged = series;
                this.m_sourceChart = sourceChart;
                if (SeriesDragStarted != null)
                {
                    SeriesDragStarted(sourceChart, series);
                }

            }
        }

        /// <summary>
        /// Does nothing for a null chart or series. Otherwise it maps the drop point into every
        /// managed chart. For an XY source view, it looks for the first axis that allows series
        /// drag-drop and lies under the point, checking Y axes before X axes. The first successful
        /// move ends the method. A drop onto the source chart itself, or away from any such axis,
        /// changes nothing.
        /// </summary>
        internal void DropSeries(LightningChart sourceChart, ViewBase sourceView, SeriesBaseXY series, System.Drawing.Point p)
        {
            if (sourceChart == null || series == null)
            {
                return;
            }

            // Dragged point to be in coordintes of sourceChart
            System.Drawing.Point sourcePointInPxAbsolute;
            // p is in source-chart pixels. It is converted with DpiHelper.PxToDip and then to
            // screen coordinates, with the result truncated to whole numbers.
            var sclientPoint = sourceChart.PointToScreen(new System.Windows.Point((System.Double)DpiHelper.PxToDip(p.X, true), (System.Double)DpiHelper.PxToDip(p.Y, false)));
            sourcePointInPxAbsolute = new System.Drawing.Point((int)sclientPoint.X,(int)sclientPoint.Y);

            // Search chartControls
            System.Drawing.Point targetPointInPx;
            foreach (LightningChart targetChart in this.m_listCharts)
            {
                // For each chart, the screen point is mapped back into that chart's local units
                // and then into its pixels, the space the axis hit tests use.
                var targetClientPoint = targetChart.PointFromScreen(new System.Windows.Point(sourcePointInPxAbsolute.X, sourcePointInPxAbsolute.Y));
                targetPointInPx = new System.Drawing.Point((int)DpiHelper.DipToPx(targetClientPoint.X, true), (int)DpiHelper.DipToPx(targetClientPoint.Y, false));
                // Only XY source views are handled; on the target side, targetChart.ViewXY is read
                // whatever that chart's active view is.
                if (sourceView is ViewXY)
                {
                    ViewXY sourceViewXY = (ViewXY)sourceView;
                    ViewXY targetViewXY = targetChart.ViewXY;

                    // Search Y axes
                    int yAxisCount = targetViewXY.m_listYAxes != null ? targetViewXY.m_listYAxes.Count : 0;
                    // Axes are tried in list order, so where hit areas overlap, the axis with the
                    // lower index takes the drop.
                    for (int yAxisIndex = 0; yAxisIndex < yAxisCount; yAxisIndex++)
                    {
                        var yAxis = targetViewXY.m_listYAxes[yAxisIndex];
                        if (yAxis.m_bAllowSeriesDragDrop)
                        {
                            if (yAxis.IsPositionOverAxisLine(targetPointInPx.X, targetPointInPx.Y) || yAxis.IsPositionOverAxisArea(targetPointInPx.X, targetPointInPx.Y))
                            {
                                // Hits on the source chart's own axes are skipped, so a drop there
                                // never moves the series.
                                if (targetChart != sourceChart)
                                {
                                    // Add series to target chart and drop it if OK
                                    if (MoveSeriesToView(series, sourceViewXY, targetViewXY, AxisBinding.YAxis))
                                    {
                                        // After the list move, the series leaves the dragging
                                        // state and takes the target view as its owner before its
                                        // axis indices are assigned.
                                        series.SetDragging(false);
                                        series.SetOwnerView(targetViewXY);
                                        series.AssignYAxisIndex = yAxisIndex;
                                        // Example: with 2 X axes in both source and target, the
                                        // series keeps its X index, say 1. If the target has only
                                        // 1 X axis, the index resets to 0.
                                        int sourceXAxisCount = sourceViewXY.m_listXAxes != null ? sourceViewXY.m_listXAxes.Count : 0;
                                        int targetXAxisCount = targetViewXY.m_listXAxes != null ? targetViewXY.m_listXAxes.Count : 0;
                                        if (sourceXAxisCount == targetXAxisCount)
                                        {
                                            series.AssignXAxisIndex = series.m_iAssignXAxisIndex;
                                        }
                                        else
                                        {
                                            series.AssignXAxisIndex = 0;
                                        }
                                        // Code 16 goes to the source chart, then
                                        // SeriesDragFinished is raised, then code 16 goes to the
                                        // target chart. The return stops any further axis or chart
                                        // from being tried.
                                        sourceChart.SendDataChangingMessage(this, this, 16, "");
                                        DroppedByChartManager(sourceChart, sourceChart.m_viewXY, series);
                                        targetChart.SendDataChangingMessage(this, this, 16, "");
                                        return;
                                    }
                                }
                            }
                        }
                    }

                    // Search X axes
                    int xAxisCount = targetViewXY.m_listXAxes != null ? targetViewXY.m_listXAxes.Count : 0;
                    // X axes of this chart are checked only when no Y axis here accepted the drop.
                    for (int xAxisIndex = 0; xAxisIndex < xAxisCount; xAxisIndex++)
                    {
                        var xAxis = targetViewXY.m_listXAxes[xAxisIndex];
                        if (xAxis.m_bAllowSeriesDragDrop)
                        {
                            if (xAxis.IsPositionOverAxisLine(targetPointInPx.X, targetPointInPx.Y) || xAxis.IsPositionOverAxisArea(targetPointInPx.X, targetPointInPx.Y))
                            {
                                if (targetChart != sourceChart)
                                {
                                    // Add series to target chart and drop it if OK
                                    if (MoveSeriesToView(series, sourceViewXY, targetViewXY, AxisBinding.XAxis))
                                    {
                                        series.SetDragging(false);
                                        series.SetOwnerView(targetViewXY);
                                        series.AssignXAxisIndex = xAxisIndex;
                                        int sourceYAxisCount = sourceViewXY.m_listYAxes != null ? sourceViewXY.m_listYAxes.Count : 0;
                                        int targetYAxisCount = targetViewXY.m_listYAxes != null ? targetViewXY.m_listYAxes.Count : 0;
                                        // Mirror of the Y-drop rule: the Y index is kept only when
                                        // both views have the same number of Y axes, otherwise it
                                        // resets to 0.
                                        if (sourceYAxisCount == targetYAxisCount)
                                        {
                                            series.AssignYAxisIndex = series.m_iAssignYAxisIndex;
                                        }
                                        else
                                        {
                                            series.AssignYAxisIndex = 0;
                                        }
                                        sourceChart.SendDataChangingMessage(this, this, 16, "");
                                        DroppedByChartManager(sourceChart, sourceChart.m_viewXY, series);
                                        targetChart.SendDataChangingMessage(this, this, 16, "");
                                        return;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Moves the series from the source view's typed list to the target's, chosen by runtime
        /// type; the first matching type check decides the branch. It returns true only after
        /// adding to the target and removing from the source. It returns false when the series is
        /// already in the target list, when a target list the branch checks for null is null, or
        /// when the type matches no branch.
        /// </summary>
        private static bool MoveSeriesToView(SeriesBaseXY seriesBase, ViewXY sourceView, ViewXY targetView, AxisBinding axisBinding)
        {
            if (seriesBase is FreeformPointLineSeries)
            {
                FreeformPointLineSeries series = seriesBase as FreeformPointLineSeries;
                // The series is added to the target before it is removed from the source, and only
                // when the target does not already hold it.
                if (targetView.m_listFreeformPointLineSeries != null && !targetView.m_listFreeformPointLineSeries.Contains(series))
                {
                    targetView.m_listFreeformPointLineSeries.Add(series);
                    sourceView.m_listFreeformPointLineSeries.Remove(series);
                    return true;
                }
            }
            else if (seriesBase is PointLineSeries)
            {
                PointLineSeries series = seriesBase as PointLineSeries;
                if (!targetView.m_listPointLineSeries.Contains(series))
                {
                    targetView.m_listPointLineSeries.Add(series);
                    sourceView.m_listPointLineSeries.Remove(series);
                    return true;
                }
            }
            else if (seriesBase is SampleDataSeries)
            {
                SampleDataSeries series = seriesBase as SampleDataSeries;
                if (targetView.m_listSampleDataSeries != null && !targetView.m_listSampleDataSeries.Contains(series))
                {
                    targetView.m_listSampleDataSeries.Add(series);
                    sourceView.m_listSampleDataSeries.Remove(series);
                    return true;
                }
            }
            else if (seriesBase is ConstantLine)
            {
                ConstantLine series = seriesBase as ConstantLine;
                if (!targetView.m_listConstantLineSeries.Contains(series))
                {
                    targetView.m_listConstantLineSeries.Add(series);
                    sourceView.m_listConstantLineSeries.Remove(series);
                    return true;
                }
            }
            else if (seriesBase is BarSeries)
            {
                BarSeries series = seriesBase as BarSeries;
                if (targetView.m_listBarSeries != null && !targetView.m_listBarSeries.Contains(series))
                {
                    targetView.m_listBarSeries.Add(series);
                    sourceView.m_listBarSeries.Remove(series);
                    return true;
                }
            }
            else if (seriesBase is Band)
            {
                Band series = seriesBase as Band;

                // Bands depend on the defined axis binding properties. Allow only if the bindings are the same between axis and the band object
                if (axisBinding == AxisBinding.YAxis)
                {
                    // A band moves only when its binding matches the axis kind it was dropped on.
                    // Example: a band bound to the X axis dropped onto a Y axis returns false and
                    // stays in the source view.
                    if (series.m_enumBinding == AxisBinding.YAxis)
                    {
                        // Both band lists must exist and the target must not already hold the
                        // band.
                        bool bandExistsInTarget = targetView.m_listBands != null ? targetView.m_listBands.Contains(series) : false;
                        if (targetView.m_listBands != null && sourceView.m_listBands != null && !bandExistsInTarget)
                        {
                            targetView.m_listBands.Add(series);
                            sourceView.m_listBands.Remove(series);
                            return true;
                        }
                    }
                }
                else if (series.m_enumBinding == AxisBinding.XAxis)
                {
                    bool bandExistsInTarget = targetView.m_listBands != null ? targetView.m_listBands.Contains(series) : false;
                    if (targetView.m_listBands != null && sourceView.m_listBands != null && !bandExistsInTarget)
                    {
                        targetView.m_listBands.Add(series);
                        sourceView.m_listBands.Remove(series);
                        return true;
                    }
                }
                // The band branch returns here on its own, so a rejected band never reaches the
                // final return.
                return false;
            }
            else if (seriesBase is StockSeries)
            {
                StockSeries series = seriesBase as StockSeries;
                if (!targetView.m_listStockStickSeries.Contains(series))
                {
                    targetView.m_listStockStickSeries.Add(series);
                    sourceView.m_listStockStickSeries.Remove(series);
                    return true;
                }
            }
            else if (seriesBase is AreaSeries)
            {
                AreaSeries series = seriesBase as AreaSeries;
                if (!targetView.m_listAreaSeries.Contains(series))
                {
                    targetView.m_listAreaSeries.Add(series);
                    sourceView.m_listAreaSeries.Remove(series);
                    // Area, high-low and polygon series clear their render data after the move to
                    // the new view.
                    series.ResetRenderData();
                    return true;
                }
            }
            else if (seriesBase is HighLowSeries)
            {
                HighLowSeries series = seriesBase as HighLowSeries;
                if (!targetView.m_listHighLowSeries.Contains(series))
                {
                    targetView.m_listHighLowSeries.Add(series);
                    sourceView.m_listHighLowSeries.Remove(series);
                    series.ResetRenderData();
                    return true;
                }
            }
            else if (seriesBase is PolygonSeries)
            {
                PolygonSeries series = seriesBase as PolygonSeries;
                if (targetView.m_listPolygonSeries != null && !targetView.m_listPolygonSeries.Contains(series))
                {
                    targetView.m_listPolygonSeries.Add(series);
                    sourceView.m_listPolygonSeries.Remove(series);
                    series.ResetRenderData();
                    return true;
                }
            }
            else if (seriesBase is IntensityGridSeries)
            {
                IntensityGridSeries series = seriesBase as IntensityGridSeries;
                if (targetView.m_listIntensityGridSeries != null && !targetView.m_listIntensityGridSeries.Contains(series))
                {
                    targetView.m_listIntensityGridSeries.Add(series);
                    sourceView.m_listIntensityGridSeries.Remove(series);
                    // Need to be intialized, because will not be dropped onto same chart with initialized state preserved.
                    series.Reinitialize();
                    return true;
                }
            }
            else if (seriesBase is IntensityMeshSeries)
            {
                IntensityMeshSeries series = seriesBase as IntensityMeshSeries;
                if (!targetView.m_listIntensityMeshSeries.Contains(series))
                {
                    targetView.m_listIntensityMeshSeries.Add(series);
                    sourceView.m_listIntensityMeshSeries.Remove(series);
                    // Need to be intialized, because will not be dropped onto same chart with initialized state preserved.
                    series.Reinitialize();
                    return true;
                }
            }
            // Types not listed above fall through to false, and DropSeries then leaves the series
            // where it was.
            return false;
        }

        #endregion

        #region Notifications

        /// <summary>
        /// Raises SeriesDragFinished with the series' Chart and AssignedYAxis, both read after
        /// DropSeries has reassigned the owner view and axes; sourceView is not passed on.
        /// </summary>
        internal void DroppedByChartManager(LightningChart sourceChart, ViewBase sourceView, SeriesBaseXY series)
        {
            if (SeriesDragFinished != null)
            {
                SeriesDragFinished(series, sourceChart, series.Chart, series.AssignedYAxis);
            }
        }

        /// <summary>
        /// Sets the source chart's cursor during a drag from the mouse position in source-chart
        /// pixels. The first chart with an XY axis that allows drag-drop and lies under the point
        /// decides the cursor and ends the scan; unlike DropSeries, this includes the source
        /// chart's own axes. Otherwise the last chart found under the point decides. Outside every
        /// chart, the cursor is left unchanged.
        /// </summary>
        internal void UpdateDragCursor(LightningChart sourceChart, ViewBase where, SeriesBaseXY series, PointInt mouseLocationUndraggedInLocalPx)
        {
            bool sameView = false;
            bool anOtherChartContainsCoords = false;
            LightningChart otherChart = null;

            if (sourceChart == null || series == null)
            {
                return;
            }

            foreach (LightningChart chartControl in this.m_listCharts)
            {
                // Convert global mouse up position to local chart in pixels.
                var clientPointLocalSystem = sourceChart.PointToScreen(new System.Windows.Point((System.Double)DpiHelper.PxToDip(mouseLocationUndraggedInLocalPx.X, true), (System.Double)DpiHelper.PxToDip(mouseLocationUndraggedInLocalPx.Y, false)));
                // The same conversion as in DropSeries: source pixels to device-independent units,
                // to screen, then into this chart's local units and pixels.
                System.Drawing.Point pPoint0InLocalPx;
                pPoint0InLocalPx = new System.Drawing.Point((int)clientPointLocalSystem.X, (int)clientPointLocalSystem.Y);

                var clientPointChart = chartControl.PointFromScreen(new System.Windows.Point(pPoint0InLocalPx.X, pPoint0InLocalPx.Y));
                System.Drawing.Point pPointUninChart;
                pPointUninChart = new System.Drawing.Point((int)DpiHelper.DipToPx(clientPointChart.X, true), (int)DpiHelper.DipToPx(clientPointChart.Y, false));

                // Is local mouse up position in "chart"
                if (chartControl.IsMouseOver(pPointUninChart.X, pPointUninChart.Y))
                {
                    anOtherChartContainsCoords = true;
                    otherChart = chartControl;
                }

                // Only charts whose active view is ViewXY are searched for axes; any chart can
                // still be recorded as lying under the point.
                ViewXY viewXY = chartControl.m_chartType == ActiveView.ViewXY ? chartControl.m_viewXY : null;
                // Is local mouse up position in "view"
                if (viewXY != null)
                {
                    ViewXY viewXY0 = viewXY;
                    // A null axis list is replaced by an empty one, so the loop simply does
                    // nothing.
                    var viewYAxis = viewXY0.m_listYAxes ?? EmptyList<AxisY>.Instance;
                    foreach (AxisY axis in viewYAxis)
                    {
                        if (axis.m_bAllowSeriesDragDrop)
                        {
                            if (axis.IsPositionOverAxisLine(pPointUninChart.X, pPointUninChart.Y) || axis.IsPositionOverAxisArea(pPointUninChart.X, pPointUninChart.Y))
                            {
                                // Over a Y axis, a band bound to the X axis gets the No cursor,
                                // while a Y-bound band and any other series get DragDrop, matching
                                // MoveSeriesToView's band rule.
                                if (series is Band)
                                {
                                    // For bands. CAN't DROP ON X AXIS
                                    if (((Band)series).m_enumBinding == AxisBinding.XAxis)
                                    {
                                        // Each cursor is assigned only when it differs from the
                                        // current one.
                                        if (sourceChart.Cursor != Cursors.No)
                                        {
                                            sourceChart.Cursor = Cursors.No;
                                        }
                                    }
                                    else if (sourceChart.Cursor != MouseCursors.DragDrop)
                                    {
                                        sourceChart.Cursor = MouseCursors.DragDrop;
                                    }
                                }
                                else if (sourceChart.Cursor != MouseCursors.DragDrop)
                                {
                                    sourceChart.Cursor = MouseCursors.DragDrop;
                                }
                                sameView = true;
                                // This break leaves only the axis loop; the sameView check below
                                // then leaves the chart loop.
                                break;
                            }
                        }
                    }
                    // Break for loop
                    if (sameView)
                    {
                        break;
                    }
                    var viewXAxis = viewXY0.m_listXAxes ?? EmptyList<AxisX>.Instance;
                    foreach (AxisX axis in viewXAxis)
                    {
                        if (axis.m_bAllowSeriesDragDrop)
                        {
                            if (axis.IsPositionOverAxisLine(pPointUninChart.X, pPointUninChart.Y) || axis.IsPositionOverAxisArea(pPointUninChart.X, pPointUninChart.Y))
                            {
                                // Over an X axis, a band bound to the X axis shows Hand, while a
                                // Y-bound band shows No.
                                if (series is Band)
                                {
                                    Band seriesBand = series as Band;
                                    if (seriesBand.m_enumBinding == AxisBinding.XAxis)
                                    {
                                        if (sourceChart.Cursor != Cursors.Hand)
                                        {
                                            sourceChart.Cursor = Cursors.Hand;
                                        }
                                    }
                                    else
                                    {
                                        if (sourceChart.Cursor != Cursors.No)
                                        {
                                            sourceChart.Cursor = Cursors.No;
                                        }
                                    }
                                }
                                else if (sourceChart.Cursor != MouseCursors.DragDrop)
                                {
                                    sourceChart.Cursor = MouseCursors.DragDrop;
                                }
                                sameView = true;
                                break;
                            }
                        }
                    }
                    // Break for loop
                    if (sameView)
                    {
                        break;
                    }
                }
            }
            
            if (!sameView)
            {
                // otherChart is the last chart in the list found under the point. Any chart other
                // than the source gives the No cursor for every series type.
                if (anOtherChartContainsCoords && otherChart != sourceChart)
                {
                    if (series is ConstantLine)
                    {
                        if (sourceChart.Cursor != Cursors.No)
                        {
                            sourceChart.Cursor = Cursors.No;
                        }
                    }
                    else
                    {
                        if (sourceChart.Cursor != Cursors.No)
                        {
                            sourceChart.Cursor = Cursors.No;
                        }
                    }
                }
                else if (anOtherChartContainsCoords && otherChart == sourceChart)
                {
                    // Over the source chart but away from its axes, a constant line shows
                    // ScrollNS, a band sets its own cursor through SetProperCursor, and other
                    // series show No.
                    if (series is ConstantLine)
                    {
                        if (sourceChart.Cursor != Cursors.ScrollNS)
                        {
                            sourceChart.Cursor = Cursors.ScrollNS;
                        }
                    }
                    else if (series is Band)
                    {
                        Band seriesBand = series as Band;
                        seriesBand.SetProperCursor();
                    }
                    else
                    {
                        if (sourceChart.Cursor != Cursors.No)
                        {
                            sourceChart.Cursor = Cursors.No;
                        }
                    }
                }
            }
        }

        #endregion

        #region Garbage collection

        /// <summary>
        /// Help garbage collector in background thread to process away unused memory.
        /// </summary>
        /// <param name="sender">.</param>
        /// <param name="e">.</param>
        private void GarbageCollectWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Both the null field and cancellation are tested on each pass, so once either holds,
            // the loop ends after its current sleep.
            while (m_garbageCollectWorker != null && !m_garbageCollectWorker.CancellationPending)
            {
                // Garbage collect maximum generation every 3 seconds.
                System.GC.Collect(System.GC.MaxGeneration, GCCollectionMode.Optimized);
                // One forced, optimized collection of all generations every 3000 ms while the loop
                // runs.
                System.Threading.Thread.Sleep(3000);
            }
        }
        #endregion

        private void InitializeBackgroundWorkers()
        {
            // Create background worker
            m_garbageCollectWorker = new BackgroundWorker();
            // Cancellation support is needed for the CancelAsync calls in the setter and in
            // Dispose. RunWorkerCompleted is not hooked here; it is hooked only when a restart is
            // pending.
            m_garbageCollectWorker.WorkerSupportsCancellation = true;
            m_garbageCollectWorker.DoWork += new DoWorkEventHandler(GarbageCollectWorker_DoWork);
        }

        #region Overrides

        /// <summary>
        /// Returns the fixed type name, the same for every manager regardless of Name.
        /// </summary>
        public override string ToString()
        {
            return ("ChartManager");
        }
        #endregion
    }
}
