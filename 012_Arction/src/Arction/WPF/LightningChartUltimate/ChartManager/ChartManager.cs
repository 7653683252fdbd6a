/*
 * Coordinates a group of charts so that a series can be dragged off one chart and dropped onto an
 * axis of another. Charts join and leave a shared list through Chart_Register and
 * Chart_UnRegister. A drag goes through SeriesDragStart, then ChartDragOver on each move to pick
 * the source chart's cursor, then ChartDrag, which hit-tests the axes of the registered charts in
 * each chart's own coordinates. When ChartDrag finds an allowed drop on a different chart,
 * ChartDragMove moves the series between the views' series lists and SeriesDragFinished is raised.
 * Construction validates a license and throws if none is obtained. An optional background worker
 * can request a full garbage collection every three seconds while MemoryGarbageCollecting is on.
 */
using System;
using System.Windows;
using System.ComponentModel;
using System.Collections.Generic;

using Arction.Licensing;
using Arction.WPF.LightningChartUltimate;
using Arction.WPF.LightningChartUltimate.SeriesXY;
using Arction.WPF.LightningChartUltimate.Axes;
using Arction.WPF.LightningChartUltimate.Views.ViewXY;

using System.IO;
using System.Windows.Input;
using System.Windows.Controls;
using System.Threading;
using Arction.WPF.LightningChartUltimate.Views;
using Arction.WPF.LightningChartUltimate.Markers;

namespace Arction.WPF.LightningChartUltimate.ChartManager
{
    /// <summary>Chart manager handles charts co-operation.</summary>
    [Description("Chart manager handles charts co-operation.")]
    public sealed class ChartManager : Component
    {
        /// <summary>Delegate for SeriesDragStarted event.</summary>
        /// <param name="chart">Chart that raised the event.</param>
        /// <param name="series">Series that has been started to drag.</param>
        [Description("Delegate for SeriesDragStarted event.")]
        public delegate void SeriesDragStartedHandler(
            LightningChartUltimate chart,
            SeriesBaseXY series);

        /// <summary>Delegate for SeriesDragFinished event.</summary>
        /// <param name="series">Series that was dragged.</param>
        /// <param name="sourceChart">Source chart.</param>
        /// <param name="targetChart">Target chart.</param>
        /// <param name="targetYAxis">New Y axis.</param>
        [Description("Delegate for SeriesDragFinished event.")]
        public delegate void SeriesDragFinishedHandler(
            SeriesBaseXY series,
            LightningChartUltimate sourceChart,
            LightningChartUltimate targetChart,
            AxisY targetYAxis);

        #region -- Constructor --
        /// <summary>Construct ChartManager.</summary>
        public ChartManager()
        {
            Constructor();
        }
        /// <summary>Construct ChartManager with defined license key.</summary>
        /// <param name="licenseKey">License key</param>
        public ChartManager(string licenseKey)
        {
            // The key is stored before Constructor runs because CheckLicense reads m_licenseKey
            // during construction.
            this.m_licenseKey = licenseKey;
            Constructor();
        }
        /// <summary>Construct charts form designer.</summary>
        /// <param name="container"></param>
        public ChartManager(IContainer container)
        {
            // Adding itself to the designer container lets the container dispose this manager
            // together with its other components.
            container.Add(this);
            Constructor();
        }
        void Constructor()
        {
            // InitializeComponent must run first: it creates the garbage-collection worker that
            // MemoryGarbageCollecting and Dispose use, and those members dereference it without a
            // null check.
            InitializeComponent();
            CheckLicense();
            // A failed check leaves m_license null, so every constructor ends in an exception
            // rather than returning a manager without a license.
            if (this.m_license == null)
            {
                throw new Exception("Invalid license key!!");
            }
        }
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
                // The license is nulled after disposal so a second Dispose call skips it.
                if (m_license != null)
                {
                    m_license.Dispose();
                    m_license = null;
                }
                // The worker is asked to stop and then disposed. GarbageCollectionHandler notices
                // cancellation only between its three-second sleeps, so a running loop may still
                // be finishing after this point.
                if (m_backgroundWorkerGarbageCollector != null)
                {
                    // Unregister the event.
                    m_backgroundWorkerGarbageCollector.CancelAsync();
                    m_backgroundWorkerGarbageCollector.DoWork -= new System.ComponentModel.DoWorkEventHandler(this.GarbageCollectionHandler);
                    m_backgroundWorkerGarbageCollector.Dispose();
                    m_backgroundWorkerGarbageCollector = null;
                }

            }
            base.Dispose(disposing);
        }
        /// <summary>Check license.</summary>
        bool CheckLicense()
        {
            //if m_license is null, try to check validity
            if (this.m_license == null)
            {
                // Validation runs only while no license is held, so calls after a success return
                // true at once. The method returns true exactly when a license object is held
                // afterwards.
                try
                {
                    //check license key
                    string key = m_licenseKey;
                    // The LICENSE_LOCAL marker that LicenseKey may report is passed to the
                    // validator as an empty key, never as its display text.
                    if (m_licenseKey == LICENSE_LOCAL)
                        key = "";

                    const string licenseDataFileAssemblyName = "Arction.WPF.LightningChartUltimate.LicenseData.cs";

                    byte[] licenseData;
                    {
                        // The license data is an embedded manifest resource of the executing
                        // assembly, read whole into a byte array.
                        Stream manifestResourceStream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(licenseDataFileAssemblyName);
                        using (BinaryReader binaryReader = new BinaryReader(manifestResourceStream))
                        {
                            licenseData = binaryReader.ReadBytes((int)binaryReader.BaseStream.Length);
                        }
                    }

                    // The instance passed to the validator carries this component, the key and the
                    // design-mode flag. A LicenseException thrown here is caught below and only
                    // written to debug output, which leaves m_license null.
                    this.m_license = LicenseChecker.Validate(this.GetType(), new LicenseInstance(this, key, this.DesignMode), licenseData);
                    // Once validation returns for a null or empty key, the stored key becomes the
                    // LICENSE_LOCAL marker, so LicenseKey reports that text instead of an empty
                    // value.
                    if (key == null || key.Length == 0)
                        m_licenseKey = LICENSE_LOCAL;
                }
                catch (LicenseException e)
                {
                    System.Diagnostics.Debug.WriteLine(e.Message);
                }
            }
            if (this.m_license == null)
            {
                return false;
            }
            return true;
        }
        #endregion
        #region -- Properties --
        /// <summary>License key string</summary>
        [Description("License key string")]
        public string LicenseKey
        {
            get { return m_licenseKey; }
            // Setting the key drops any held license and revalidates at once. Unlike the
            // constructors, a failed check here does not throw: it leaves m_license null and the
            // setter ignores CheckLicense's result.
            set
            {
                m_licenseKey = value;
                this.m_license = null;
                CheckLicense();
            }
        }
        /// <summary>Use separate thread for forced garbage collection. 
        /// Increases data drawing smoothness, but causes some extra CPU overhead.
        /// Recommended to be used with multi-core processors.</summary>
        [Description("Use separate thread for forced garbage collection. \nIncreases data drawing smoothness, but causes some extra CPU overhead.\nRecommended to be used with multi-core processors.")]
        [Category("ChartManager")]
        public bool MemoryGarbageCollecting
        {
            get { return m_bMemoryGarbageCollecting; }
            set
            {
                m_bMemoryGarbageCollecting = value;
                if (m_bMemoryGarbageCollecting)
                {
                    // If the worker is still busy (for example cancelled but still inside its
                    // sleep), it is cancelled again and a one-shot completion handler restarts it.
                    // m_bGarbageCollectionRestart stops repeated sets during that wait from adding
                    // more handlers; those sets fall to the else branch instead.
                    if (m_backgroundWorkerGarbageCollector.IsBusy && !m_bGarbageCollectionRestart)
                    {
                        m_backgroundWorkerGarbageCollector.CancelAsync();
                        m_bGarbageCollectionRestart = true;
                        m_backgroundWorkerGarbageCollector.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.GarbageCollectorCompletedHandler);
                    }
                    else
                    {
                        // RunWorkerAsync throws when the worker is already busy; the empty catch
                        // swallows that, so a second start request while a run is active does
                        // nothing.
                        try
                        {
                            m_backgroundWorkerGarbageCollector.RunWorkerAsync();
                        }
                        catch { }
                    }
                }
                else
                {
                    // Turning the option off only requests cancellation; the worker loop ends
                    // after its current sleep, and a request already pending is not repeated.
                    if (!m_backgroundWorkerGarbageCollector.CancellationPending)
                        m_backgroundWorkerGarbageCollector.CancelAsync();
                }
            }
        }

        /// <summary>Restart garbage collector.</summary>
        void GarbageCollectorCompletedHandler(object obj, RunWorkerCompletedEventArgs eventsArgs)
        {
            // Unregister the event.
            m_backgroundWorkerGarbageCollector.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(this.GarbageCollectorCompletedHandler);
            // The handler has already removed itself, so each restart request fires at most once.
            // The flag is cleared only after the new run starts.
            if (m_bGarbageCollectionRestart)
            {
                m_backgroundWorkerGarbageCollector.RunWorkerAsync();
                m_bGarbageCollectionRestart = false;
            }
        }

        /// <summary>Name of the component.</summary>
        [Description("Name of the component.")]
        public string Name
        {
            get { return m_stringName; }
            set { m_stringName = value; }
        }
        /// <summary>
        /// Shared list of coordinated charts. Chart_Register keeps it free of duplicates, and
        /// ChartDrag and ChartDragOver walk it in list order, so registration order decides which
        /// chart wins when several match.
        /// </summary>
        internal List<LightningChartUltimate> m_listCharts = new List<LightningChartUltimate>();
        /// <summary>List of charts to be coordinated.
        /// Don't add items with form designer. 
        /// Instead, use ChartManager property for each chart to assign the manager.</summary>
        [Description("List of charts to be coordinated.\nDon't add items with form designer.\nInstead, use ChartManager property for each chart to assign the manager.")]
        [Category("ChartManager")]
        public List<LightningChartUltimate> Charts
        {
            get
            {
                // The live list is returned, so items added through it skip the duplicate check in
                // Chart_Register.
                return m_listCharts;
            }
        }
        #endregion
        #region -- Events --
        /// <summary>Series dragging has started on a chart.</summary>
        [Description("Series dragging has started on a chart.")]
        [field: NonSerialized()]
        public event SeriesDragStartedHandler SeriesDragStarted;
        /// <summary>Series dragging has finished on a chart.</summary>
        [Description("Series dragging has finished on a chart.")]
        [field: NonSerialized()]
        public event SeriesDragFinishedHandler SeriesDragFinished;
        #endregion
        string m_licenseKey = "";
        /// <summary>
        /// Display value for LicenseKey after a validation without a key; CheckLicense turns it
        /// back into an empty key before validating again.
        /// </summary>
        const string LICENSE_LOCAL = "(From local registry)";
        private string m_stringName = "";
        /// <summary>
        /// Series and chart of the drag in progress, recorded by SeriesDragStart.
        /// </summary>
        [NonSerialized()]
        SeriesBaseXY m_seriesMoving = null;
        /// <summary>
        /// True while a cancelled worker run waits to be restarted by
        /// GarbageCollectorCompletedHandler.
        /// </summary>
        bool m_bGarbageCollectionRestart;
        /// <summary>
        /// Backing field of MemoryGarbageCollecting; the setter updates it before starting or
        /// stopping the worker.
        /// </summary>
        internal bool m_bMemoryGarbageCollecting;
        LightningChartUltimate m_chartMoving;
        Arction.Licensing.CustomLicense m_license;

        #region -- Public methods --
        /// <summary>Register a chart.</summary>
        internal void Chart_Register(LightningChartUltimate LightningChart)
        {
            // The Contains check keeps each chart in the list at most once, so registering the
            // same chart twice is harmless.
            if (!m_listCharts.Contains(LightningChart))
            {
                m_listCharts.Add(LightningChart);
            }
        }
        /// <summary>UnRegister a chart.</summary>
        internal void Chart_UnRegister(LightningChartUltimate LightningChart)
        {
            if (m_listCharts.Contains(LightningChart))
            {
                m_listCharts.Remove(LightningChart);
            }
        }
        /// <summary>Raise SeriesDragStarted event</summary>
        internal void SeriesDragStart(LightningChartUltimate ch, Arction.WPF.LightningChartUltimate.Views.ViewBase view, SeriesBaseXY sr)
        {
            // A drag with no chart or no series is ignored; nothing is recorded and no event is
            // raised.
            if (ch == null || sr == null)
                return;

            m_seriesMoving = sr;
            m_chartMoving = ch;
            // The event is raised only when there are subscribers, and it receives the chart and
            // the series that started the drag.
            if (this.SeriesDragStarted != null)
            {
                SeriesDragStarted(ch, sr);
            }
        }

        /// <summary>Drag series to another chart.</summary>
        internal void ChartDrag(LightningChartUltimate chart_dragFrom,
            Arction.WPF.LightningChartUltimate.Views.ViewBase view,
            SeriesBaseXY sr,
            System.Drawing.Point point)
        {
            // Without a source chart or series there is nothing to drop, so the method returns
            // before any hit testing.
            if (chart_dragFrom == null || sr == null)
                return;

            Point pointc_Screen2 = chart_dragFrom.PointToScreen(new Point(point.X, point.Y));


            System.Drawing.Point point_c;


            // Charts are tried in list order, and the first allowed drop ends the method. With
            // overlapping charts, the one registered earlier receives the series.
            foreach (LightningChartUltimate LightningChart in m_listCharts)
            {
                // The point is converted separately for each chart, because hit tests on a chart's
                // axes use that chart's own coordinates.
                pointc_Screen2 = LightningChart.PointFromScreen(chart_dragFrom.PointToScreen(new Point(point.X, point.Y)));
                // Coordinates are truncated to whole pixels for the axis hit tests; for example,
                // 120.7, 45.2 becomes 120, 45.
                point_c = new System.Drawing.Point((int)pointc_Screen2.X, (int)pointc_Screen2.Y);

                // Only an XY source view can drop a series; for any other view kind the loop
                // passes over every chart without moving anything.
                if (view is ViewXY)
                {

                    ViewXY viewXY = (ViewXY)view;
                    Arction.WPF.LightningChartUltimate.Views.ViewXY.ViewXY viewxy_c = LightningChart.ViewXY;
                    // Check y axes first
                    int count = viewxy_c.m_listYAxes.Count;
                    // Y axes are checked before X axes, so a point that hits both kinds of axis
                    // drops onto the Y axis.
                    for (int i = 0; i < count; i++)
                    {
                        AxisY axisy = viewxy_c.m_listYAxes[i];
                        // Axes with series drag-drop disabled are skipped, even when the point
                        // lies on them.
                        if (axisy.m_bAllowSeriesDragDrop)
                        {
                            // A match from either of the axis's two hit tests, LCC or PPB, counts
                            // as a hit on this axis.
                            if (axisy.LCC(point_c.X, point_c.Y) || axisy.PPB(point_c.X, point_c.Y))
                            {
                                // Dropping onto the source chart never moves the series.
                                // ChartDragMove returns false for unsupported types, for a band
                                // bound to the other axis kind, or when the target already holds
                                // the series, and then the search continues with the next axis.
                                if (LightningChart != chart_dragFrom && ChartDragMove(sr, viewXY, viewxy_c, AxisBinding.YAxis))
                                {
                                    // After the series has changed lists, its sub-nodes are given
                                    // the target view as owner before the axis indices are set.
                                    sr.XOB();
                                    sr.SetSubNodeOwners(viewxy_c);

                                    // The series binds to the hit Y axis by its index. The X index
                                    // is kept only when both views have the same number of X axes;
                                    // for example, with 3 and 3 it stays, and with 3 and 2 it is
                                    // reset to 0.
                                    sr.AssignYAxisIndex = i;
                                    if (viewXY.m_listXAxes.Count == viewxy_c.m_listXAxes.Count)
                                        sr.AssignXAxisIndex = sr.m_iAssignXAxisIndex;
                                    else
                                        sr.AssignXAxisIndex = 0;

                                    // The source chart is notified with update code 16U, then the
                                    // finish event is raised, then the target chart is notified
                                    // the same way.
                                    chart_dragFrom.ChildPropertyChanged(this, this, 16U, "");
                                    SeriesDragFinish(chart_dragFrom, chart_dragFrom.m_viewXY, sr);

                                    LightningChart.ChildPropertyChanged(this, this, 16U, "");

                                    // Returning after the first successful drop keeps the series
                                    // from being moved a second time by a later axis or chart.
                                    return;
                                }
                            }
                        }
                    }
                    // Check x axes then...
                    for (int i = 0; i < viewxy_c.m_listXAxes.Count; i++)
                    {
                        // This works like the Y-axis pass with the roles swapped: the hit X axis
                        // index is assigned, and the Y index is kept only when both views have the
                        // same number of Y axes, otherwise it is reset to 0.
                        AxisX axisx = viewxy_c.m_listXAxes[i];
                        if (axisx.m_bAllowSeriesDragDrop)
                        {
                            if (axisx.LCC(point_c.X, point_c.Y) || axisx.PPB(point_c.X, point_c.Y))
                            {
                                if (LightningChart != chart_dragFrom && ChartDragMove(sr, viewXY, viewxy_c, AxisBinding.XAxis))
                                {
                                    sr.XOB();
                                    sr.SetSubNodeOwners(viewxy_c);

                                    sr.AssignXAxisIndex = i;
                                    if (viewXY.m_listYAxes.Count == viewxy_c.m_listYAxes.Count)
                                        sr.AssignYAxisIndex = sr.m_iAssignYAxisIndex;
                                    else
                                        sr.AssignYAxisIndex = 0;

                                    chart_dragFrom.ChildPropertyChanged(this, this, 16U, "");
                                    SeriesDragFinish(chart_dragFrom, chart_dragFrom.m_viewXY, sr);

                                    LightningChart.ChildPropertyChanged(this, this, 16U, "");

                                    return;
                                }
                            }
                        }
                    }

                }
            }
        }
        /// <summary>
        /// Moves the series from the source view's type-specific list to the target view's list and
        /// reports whether it did. The branches use 'is' tests, so a series that matches several
        /// tests is handled by the first one. A series already in the target list, or of a type not
        /// listed here, returns false and changes nothing. The series is added to the target before
        /// it is removed from the source.
        /// </summary>
        static bool ChartDragMove(SeriesBaseXY sr, 
            Arction.WPF.LightningChartUltimate.Views.ViewXY.ViewXY viewxy_source, 
            Arction.WPF.LightningChartUltimate.Views.ViewXY.ViewXY viewxy_target,
            AxisBinding axisDroppedTo)
        {
            // Pointline series
            if (sr is FreeformPointLineSeries)
            {
                FreeformPointLineSeries lsr_freey = sr as FreeformPointLineSeries;
                if (!viewxy_target.m_listFreeformPointLineSeries.Contains(lsr_freey))
                {
                    viewxy_target.m_listFreeformPointLineSeries.Add(lsr_freey);
                    viewxy_source.m_listFreeformPointLineSeries.Remove(lsr_freey);
                    return true;
                }
            }
            else if (sr is PointLineSeries)
            {
                PointLineSeries lsr_y = sr as PointLineSeries;
                if (!viewxy_target.m_listPointLineSeries.Contains(lsr_y))
                {
                    viewxy_target.m_listPointLineSeries.Add(lsr_y);
                    viewxy_source.m_listPointLineSeries.Remove(lsr_y);
                    return true;
                }
            }
            else if (sr is SampleDataSeries)
            {
                SampleDataSeries lsr_sds = sr as SampleDataSeries;
                if (!viewxy_target.m_listSampleDataSeries.Contains(lsr_sds))
                {
                    viewxy_target.m_listSampleDataSeries.Add(lsr_sds);
                    viewxy_source.m_listSampleDataSeries.Remove(lsr_sds);
                    return true;
                }
            }
            else if (sr is ConstantLine)
            {
                ConstantLine lsr_cl = sr as ConstantLine;
                if (!viewxy_target.m_listConstantLineSeries.Contains(lsr_cl))
                {
                    viewxy_target.m_listConstantLineSeries.Add(lsr_cl);
                    viewxy_source.m_listConstantLineSeries.Remove(lsr_cl);
                    return true;
                }
            }
            else if (sr is BarSeries)
            {
                BarSeries lsr_bar = sr as BarSeries;
                if (!viewxy_target.m_listBarSeries.Contains(lsr_bar))
                {
                    viewxy_target.m_listBarSeries.Add(lsr_bar);
                    viewxy_source.m_listBarSeries.Remove(lsr_bar);
                    return true;
                }
            }
            // Area series
            else if (sr is Band)
            {
                Band sr_band = sr as Band;
                // A band moves only onto the kind of axis it is bound to: a Y-bound band onto a Y
                // axis, an X-bound band onto an X axis. Any other band drop returns false.
                if (axisDroppedTo == AxisBinding.YAxis)
                {
                    if (sr_band.m_enumBinding == AxisBinding.YAxis && !viewxy_target.m_listBands.Contains(sr_band))
                    {
                        viewxy_target.m_listBands.Add(sr_band);
                        viewxy_source.m_listBands.Remove(sr_band);
                        return true;
                    }
                }
                else 
                {
                    if (sr_band.m_enumBinding == AxisBinding.XAxis && !viewxy_target.m_listBands.Contains(sr_band))
                    {
                        viewxy_target.m_listBands.Add(sr_band);
                        viewxy_source.m_listBands.Remove(sr_band);
                        return true;
                    }
                }
                return false;
            }
            else if (sr is StockSeries)
            {
                StockSeries sr_area = sr as StockSeries;
                if (!viewxy_target.m_listStockStickSeries.Contains(sr_area))
                {
                    viewxy_target.m_listStockStickSeries.Add(sr_area);
                    viewxy_source.m_listStockStickSeries.Remove(sr_area);
                    return true;
                }
            }
            else if (sr is AreaSeries)
            {
                AreaSeries sr_area = sr as AreaSeries;
                if (!viewxy_target.m_listAreaSeries.Contains(sr_area))
                {
                    viewxy_target.m_listAreaSeries.Add(sr_area);
                    viewxy_source.m_listAreaSeries.Remove(sr_area);
                    // Area, high-low and polygon series also call BFC after the move, and the two
                    // intensity series call YOB; the other types need only the list change.
                    sr_area.BFC();
                    return true;
                }
            }
            else if (sr is HighLowSeries)
            {
                HighLowSeries sr_hilo = sr as HighLowSeries;
                if (!viewxy_target.m_listHighLowSeries.Contains(sr_hilo))
                {
                    viewxy_target.m_listHighLowSeries.Add(sr_hilo);
                    viewxy_source.m_listHighLowSeries.Remove(sr_hilo);
                    sr_hilo.BFC();
                    return true;
                }
            }
            else if (sr is PolygonSeries)
            {
                PolygonSeries sr_polygon = sr as PolygonSeries;
                if (!viewxy_target.m_listPolygonSeries.Contains(sr_polygon))
                {
                    viewxy_target.m_listPolygonSeries.Add(sr_polygon);
                    viewxy_source.m_listPolygonSeries.Remove(sr_polygon);
                    sr_polygon.BFC();
                    return true;
                }
            }
            else if (sr is IntensityGridSeries)
            {
                IntensityGridSeries sr_intensity = sr as IntensityGridSeries;
                if (!viewxy_target.m_listIntensityGridSeries.Contains(sr_intensity))
                {
                    viewxy_target.m_listIntensityGridSeries.Add(sr_intensity);
                    viewxy_source.m_listIntensityGridSeries.Remove(sr_intensity);
                    sr_intensity.YOB();
                    return true;
                }
            }
            else if (sr is IntensityMeshSeries)
            {
                IntensityMeshSeries sr_mesh = sr as IntensityMeshSeries;
                if (!viewxy_target.m_listIntensityMeshSeries.Contains(sr_mesh))
                {
                    viewxy_target.m_listIntensityMeshSeries.Add(sr_mesh);
                    viewxy_source.m_listIntensityMeshSeries.Remove(sr_mesh);
                    sr_mesh.YOB();
                    return true;
                }
            }
            return false;
        }
        /// <summary>Finish series dragging.</summary>
        internal void SeriesDragFinish(LightningChartUltimate chart_dragFrom,
            Arction.WPF.LightningChartUltimate.Views.ViewBase view,
            SeriesBaseXY sr)
        {
            // The event is raised only when there are subscribers. The target chart and Y axis are
            // read from the series' owner fields at call time, so they reflect the target only
            // after the series has been re-owned, as ChartDrag does before calling this.
            if (SeriesDragFinished != null)
            {
                SeriesDragFinished(sr, chart_dragFrom, sr.m_chartOwner, sr.m_axisyOwner);
            }
        }
        /// <summary>Move series to other chart.</summary>
        internal void ChartDragOver(LightningChartUltimate chart_dragFrom,
            Arction.WPF.LightningChartUltimate.Views.ViewBase view,
            SeriesBaseXY sr,
            PointInt point)
        {
            // Picks the cursor for the source chart during a drag and moves nothing. The drop
            // cursor is shown over an axis that accepts the series, No is shown over a refused
            // target, and on the source chart itself the cursor depends on the series type.
            bool y_droppable = false;
            bool chart_droppable = false;
            bool x_droppable = false;
            LightningChartUltimate lightningChart_droppable = null;

            // With no chart or no series, the current cursor is left unchanged.
            if (chart_dragFrom == null || sr == null)
                return;

            Point point_s2s;
            System.Drawing.Point point_s;

            System.Drawing.Point point_c;


            foreach (LightningChartUltimate LightningChart in m_listCharts)
            {
                // The point is taken to screen coordinates and then into this chart's coordinates,
                // truncated to whole pixels at each step.
                point_s2s = chart_dragFrom.PointToScreen(new Point(point.X, point.Y));
                point_s = new System.Drawing.Point((int)point_s2s.X, (int)point_s2s.Y);

                point_s2s = LightningChart.PointFromScreen(new Point(point_s.X, point_s.Y));

                point_c = new System.Drawing.Point((int)point_s2s.X, (int)point_s2s.Y);

                // This remembers the last chart, in list order, that lies under the pointer. That
                // chart matters only when no axis is hit.
                if (LightningChart.IsMouseOver(point_c.X, point_c.Y))
                {
                    chart_droppable = true;
                    lightningChart_droppable = LightningChart;
                    
                }

                // The incoming view argument is replaced: only XY charts get their view
                // hit-tested, and other chart types leave view null and skip the axis checks.
                view = LightningChart.m_chartType == ChartType.XY ? LightningChart.m_viewXY : null;

                if (view is Arction.WPF.LightningChartUltimate.Views.ViewXY.ViewXY)
                {
                    Arction.WPF.LightningChartUltimate.Views.ViewXY.ViewXY viewxy_c = (Arction.WPF.LightningChartUltimate.Views.ViewXY.ViewXY)view;
                    foreach (AxisY axisy in viewxy_c.m_listYAxes)
                    {
                        if (axisy.m_bAllowSeriesDragDrop)
                        {
                            if (axisy.LCC(point_c.X, point_c.Y) || axisy.PPB(point_c.X, point_c.Y))
                            {
                                // An X-bound band cannot drop on a Y axis, so its cursor is No;
                                // any other series shows the drag-drop cursor. y_droppable is set
                                // in both cases, which ends the search.
                                if (sr is Band)
                                {
                                    if (((Band)sr).m_enumBinding == AxisBinding.XAxis)
                                    {
                                        if (chart_dragFrom.Cursor != System.Windows.Input.Cursors.No)
                                            chart_dragFrom.Cursor = System.Windows.Input.Cursors.No;
                                    }
                                    else if (chart_dragFrom.Cursor != MouseCursors.DragDrop)
                                        chart_dragFrom.Cursor = MouseCursors.DragDrop;
                                }
                                else if (chart_dragFrom.Cursor != MouseCursors.DragDrop)
                                    chart_dragFrom.Cursor = MouseCursors.DragDrop;
                                y_droppable = true;
                                break;
                            }
                        }
                    }
                    // A Y-axis hit ends the chart loop before X axes or later charts are examined.
                    if (y_droppable)
                        break;
                    foreach (AxisX axisx in viewxy_c.m_listXAxes)
                    {
                        if (axisx.m_bAllowSeriesDragDrop)
                        {
                            if (axisx.LCC(point_c.X, point_c.Y) || axisx.PPB(point_c.X, point_c.Y))
                            {
                                // On an X axis, an X-bound band shows Hand and a Y-bound band
                                // shows No; other series show the drag-drop cursor.
                                if (sr is Band)
                                {
                                    Band sr_band = sr as Band;
                                    if (sr_band.m_enumBinding == AxisBinding.XAxis)
                                    {
                                        if (chart_dragFrom.Cursor != System.Windows.Input.Cursors.Hand)
                                            chart_dragFrom.Cursor = System.Windows.Input.Cursors.Hand;
                                    }
                                    else if (chart_dragFrom.Cursor != System.Windows.Input.Cursors.No)
                                        chart_dragFrom.Cursor = System.Windows.Input.Cursors.No;
                                }
                                else if (chart_dragFrom.Cursor != MouseCursors.DragDrop)
                                    chart_dragFrom.Cursor = MouseCursors.DragDrop;
                                x_droppable = true;
                                break;
                            }
                        }
                    }
                    if (x_droppable)
                        break;
                }
            }
            // With no axis hit, the cursor depends on which chart is under the pointer. If no
            // chart is under it, the cursor stays as it was.
            if (!y_droppable && !x_droppable)
            {
                // Over another chart but off its axes, the drop is refused, so the cursor becomes
                // No for every series type.
                if (chart_droppable && lightningChart_droppable != chart_dragFrom)
                {
                    if (sr is ConstantLine)
                    {
                        if (chart_dragFrom.Cursor != System.Windows.Input.Cursors.No)
                            chart_dragFrom.Cursor = System.Windows.Input.Cursors.No;
                    }
                    else if (chart_dragFrom.Cursor != System.Windows.Input.Cursors.No)
                        chart_dragFrom.Cursor = System.Windows.Input.Cursors.No;
                }
                else if (chart_droppable && lightningChart_droppable == chart_dragFrom)
                {
                    // Over the source chart itself, a constant line shows ScrollNS, a band lets
                    // SetProperCursor choose, and other series show No.
                    if (sr is ConstantLine)
                    {
                        if (chart_dragFrom.Cursor != System.Windows.Input.Cursors.ScrollNS)
                            chart_dragFrom.Cursor = System.Windows.Input.Cursors.ScrollNS;
                    }
                    else if (sr is Band)
                    {
                        Band sr_band = sr as Band;
                        sr_band.SetProperCursor();
                    }
                    else if (chart_dragFrom.Cursor != System.Windows.Input.Cursors.No)
                        chart_dragFrom.Cursor = System.Windows.Input.Cursors.No;
                }
            }

        }

        /// <summary>
        /// Runs on the worker thread. It requests a collection of all generations in Optimized
        /// mode, which lets the runtime skip it when it judges the moment poor, then sleeps three
        /// seconds. Cancellation is seen only between sleeps, so stopping can take up to three
        /// seconds.
        /// </summary>
        private void GarbageCollectionHandler(Object sender, DoWorkEventArgs e)
        {
            while (!m_backgroundWorkerGarbageCollector.CancellationPending)
            {
                GC.Collect(GC.MaxGeneration, GCCollectionMode.Optimized);
                Thread.Sleep(3000);
            }
        }

        #endregion
        #region ToString()
        /// <summary>
        /// Gets component name.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // The same fixed text is returned for every instance, whatever Name holds.
            return "Arction LightningChartUltimate - ChartManager";
        }
        #endregion
        #region - Component Designer generated code -

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// The worker is created in InitializeComponent with cancellation support and
        /// GarbageCollectionHandler as its work. It is started through MemoryGarbageCollecting and
        /// the restart handler that setter adds, and stopped by the setter and Dispose.
        /// </summary>
        private System.ComponentModel.BackgroundWorker m_backgroundWorkerGarbageCollector;
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_backgroundWorkerGarbageCollector = new System.ComponentModel.BackgroundWorker();
            // 
            // m_backgroundWorkerGarbageCollector
            // 
            this.m_backgroundWorkerGarbageCollector.WorkerSupportsCancellation = true;
            this.m_backgroundWorkerGarbageCollector.DoWork += new System.ComponentModel.DoWorkEventHandler(this.GarbageCollectionHandler);

        }

        #endregion
    }
}
