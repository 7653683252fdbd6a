/*
 * Handles the XY view's series lookup by X-axis, teardown, and reaction to change notices from its
 * children. Children report a change through SDC with a source object, a context object, a bit
 * mask and a flag string. SDC first branches on the context's type, then on the source's type,
 * then runs steps common to every notice, and finally forwards the notice to the base view with
 * the view itself as the source. Several steps share the view state (used only when
 * IsAvailable(false) holds), the axis layout, the auto label locator and the stored visible-series
 * count. Dispose releases series lists, axes, maps, helpers and caches before handing over to the
 * base class.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Arction.Wpf.Charting.Annotations;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.SeriesXY;
using System.ComponentModel.Composition;
using System.Windows.Documents;
using Arction.Wpf.Charting.Titles;
using Arction.Wpf.Charting.EventMarkers;
using Arction.Wpf.Charting.TypeConverters;
using Arction.RenderingDefinitions;
using Arction.Wpf.Charting.Maps;

namespace Arction.Wpf.Charting.Views.ViewXY
{
	public partial class ViewXY : View2D
	{
        #region public get methods

        /// <summary>
        /// Get list of series having the given X-axis assigned.
        /// </summary>
        [Description("Get list of series having the given X-axis assigned.")]
        public IList<SeriesBaseXY> GetSeriesOfAxisX(AxisX axisX)
        {
            // The result is built by walking each series list in a fixed type order, so series
            // come out grouped by type: freeform point-line series first, line collections last.
            // An empty list means no series references the given axis.
            List<SeriesBaseXY> list = new List<SeriesBaseXY>();

            // A null list counts as empty through the shared empty instance, so a view with no
            // series of a type adds nothing and does not throw.
            foreach (FreeformPointLineSeries series in (m_listFreeformPointLineSeries ?? Empty<FreeformPointLineSeries>.Instance))
            {
                //It is possible that X-axis property for new Series has not been bound yet. If null then call bind method first.
                if (series.m_axisX == null)
                    series.Bind(this);
                // Matching is by reference, so only the very axis object passed in matches. If
                // Bind leaves a series' axis null, a null argument matches that series.
                if (series.m_axisX == axisX)
                    list.Add(series);
            }

            // The same lazy binding runs for every series type below, so calling this lookup can
            // bind series to the view as a side effect.
            foreach (PointLineSeries series in (m_listPointLineSeries ?? Empty<PointLineSeries>.Instance))
            {                
                if (series.m_axisX == null)
                    series.Bind(this);
                if (series.m_axisX == axisX)
                    list.Add(series);
            }

            // Sample data series follow the same bind-then-compare steps.
            foreach (SampleDataSeries series in (m_listSampleDataSeries ?? Empty<SampleDataSeries>.Instance))
            {
                if (series.m_axisX == null)
                    series.Bind(this);
                if (series.m_axisX == axisX)
                    list.Add(series);
            }

            // Constant lines are returned alongside the series because they carry their own X-axis
            // reference.
            foreach (ConstantLine series in (m_listConstantLineSeries ?? Empty<ConstantLine>.Instance))
            {
                if (series.m_axisX == null)
                    series.Bind(this);
                if (series.m_axisX == axisX)
                    list.Add(series);
            }

            // Bar series are compared by their X-axis reference in the same way.
            foreach (BarSeries series in (m_listBarSeries ?? Empty<BarSeries>.Instance))
            {
                if (series.m_axisX == null)
                    series.Bind(this);
                if (series.m_axisX == axisX)
                    list.Add(series);
            }

            // Bands are included too, checked against the same axis reference.
            foreach (Band series in (m_listBands ?? Empty<Band>.Instance))
            {
                if (series.m_axisX == null)
                    series.Bind(this);
                if (series.m_axisX == axisX)
                    list.Add(series);
            }

            // Stock series use the same bind-then-compare steps.
            foreach (StockSeries series in (m_listStockStickSeries ?? Empty<StockSeries>.Instance))
            {
                if (series.m_axisX == null)
                    series.Bind(this);
                if (series.m_axisX == axisX)
                    list.Add(series);
            }

            // Area series use the same bind-then-compare steps.
            foreach (AreaSeries series in (m_listAreaSeries ?? Empty<AreaSeries>.Instance))
            {
                if (series.m_axisX == null)
                    series.Bind(this);
                if (series.m_axisX == axisX)
                    list.Add(series);
            }

            // High-low series use the same bind-then-compare steps.
            foreach (HighLowSeries series in (m_listHighLowSeries ?? Empty<HighLowSeries>.Instance))
            {
                if (series.m_axisX == null)
                    series.Bind(this);
                if (series.m_axisX == axisX)
                    list.Add(series);
            }

            // Intensity grid series use the same bind-then-compare steps.
            foreach (IntensityGridSeries series in (m_listIntensityGridSeries ?? Empty<IntensityGridSeries>.Instance))
            {
                if (series.m_axisX == null)
                    series.Bind(this);
                if (series.m_axisX == axisX)
                    list.Add(series);
            }

            // Intensity mesh series use the same bind-then-compare steps.
            foreach (IntensityMeshSeries series in (m_listIntensityMeshSeries ?? Empty<IntensityMeshSeries>.Instance))
            {
                if (series.m_axisX == null)
                    series.Bind(this);
                if (series.m_axisX == axisX)
                    list.Add(series);
            }

            // Polygon series use the same bind-then-compare steps.
            foreach (PolygonSeries series in (m_listPolygonSeries ?? Empty<PolygonSeries>.Instance))
            {
                if (series.m_axisX == null)
                    series.Bind(this);
                if (series.m_axisX == axisX)
                    list.Add(series);
            }

            // Line collections are the last group in the returned list.
            foreach (LineCollection series in (m_listLineCollections ?? Empty<LineCollection>.Instance))
            {
                if (series.m_axisX == null)
                    series.Bind(this);
                if (series.m_axisX == axisX)
                    list.Add(series);
            }

            // The caller gets a new list each time, so adding or removing entries in it does not
            // change the view's series lists.
            return list;
        }
        #endregion

        /// <summary>
        /// Dispose view.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Child objects are disposed only on an explicit dispose. The reference clearing after
            // this block runs in both cases.
            if (disposing)
            {
                // Dropping the graph segment info first means nothing keeps using segment data
                // while the lists it was built from are being disposed.
                m_graphSegmentInfo = null;

                #region Dispose series lists

                {
                    //Disposing series means that they will free up their allocated resources.

                    //Bands
                    if (m_listBands != null)
                        m_listBands.DisposeAll();
                    //AreaSeries
                    if (m_listAreaSeries != null)
                        m_listAreaSeries.DisposeAll();
                    //BarSeries
                    if (m_listBarSeries != null)
                        m_listBarSeries.DisposeAll();
                    //ConstantLines
                    if (m_listConstantLineSeries != null)
                        m_listConstantLineSeries.DisposeAll();
                    //FreeformPointLineSeries
                    if (m_listFreeformPointLineSeries != null)
                        m_listFreeformPointLineSeries.DisposeAll();
                    //HighLowSeries
                    if (m_listHighLowSeries != null)
                        m_listHighLowSeries.DisposeAll();
                    //IntensityGridSeries
                    if (m_listIntensityGridSeries != null)
                        m_listIntensityGridSeries.DisposeAll();
                    //IntensityMeshSeries
                    if (m_listIntensityMeshSeries != null)
                        m_listIntensityMeshSeries.DisposeAll();
                    //LineCollections
                    if (m_listLineCollections != null)
                        m_listLineCollections.DisposeAll();
                    //PointLineSeries
                    if (m_listPointLineSeries != null)
                        m_listPointLineSeries.DisposeAll();
                    //PolygonSeries
                    if (m_listPolygonSeries != null)
                        m_listPolygonSeries.DisposeAll();
                    //SampleDataSeries
                    if (m_listSampleDataSeries != null)
                        m_listSampleDataSeries.DisposeAll();
                    //StockSeries
                    if (m_listStockStickSeries != null)
                        m_listStockStickSeries.DisposeAll();
                    //XAxes.
                    if (m_listXAxes != null)
                        m_listXAxes.DisposeAll();
                    //YAxes.
                    if (m_listYAxes != null)
                        m_listYAxes.DisposeAll();
                    //Dispose annotations.
                    if (m_listAnnotations != null)
                        m_listAnnotations.DisposeAll();
                    //Zoom pan options.
                    if (m_zoomPanOptions != null)
                        m_zoomPanOptions.Dispose();
                    //Dispose maps.
                    if (m_map != null && m_mapsPerAxis != null)
                        foreach (var maps in m_mapsPerAxis)
                            if (maps != null)
                                foreach (var mapItem in maps)
                                    m_map.RemoveMap(mapItem);
                    // The maps registered per axis are removed from the map object above before
                    // the map object itself is disposed. Disposing it first would leave those
                    // removals acting on a disposed object.
                    if (m_map != null)
                        m_map.Dispose();
                }

                #endregion

                #region Disposing custom layers

                // Custom layers are disposed one by one through DisposeEach, and only when the
                // collection exists.
                if (m_layersCustom != null)
                    m_layersCustom.DisposeEach();

                #endregion

                #region Dispose other

                {
                    ///Dispose LegendBox objects.
                    m_listLegendBoxes.DisposeAll();

                    ///Dispose AutoLabelLocator.
                    if (m_autoLabelLocator != null)
                        m_autoLabelLocator.Dispose();


                    ///Dispose AxisLayout member.
                    if (m_axisLayout != null)
                        m_axisLayout.Dispose();

                    ///Dispose BarViewOptions member.
                    if (m_barViewOptions != null)
                        m_barViewOptions.Dispose();

                    //Batch text draw items.
                    if (m_batchTextDrawItems_SeriesAxisTitles != null)
                        m_batchTextDrawItems_SeriesAxisTitles.DisposeAll();

                    //Dispose chart event markers.
                    if (m_listChartEventMarkers != null)
                        m_listChartEventMarkers.DisposeAll();

                    //Dispose series cursors.
                    if (m_listCursors != null)
                        m_listCursors.DisposeAll();

                    //Batch text draw items.
                    if (m_batchTextDrawItems_AxisLabels != null)
                        m_batchTextDrawItems_AxisLabels.DisposeAll();

                    //Batch text draw items.
                    if (m_batchTextDrawItems_ScrollBars != null)
                        m_batchTextDrawItems_ScrollBars.DisposeAll();

                    //Batch text draw items.
                    if (m_batchTextDrawItems_Background != null)
                        m_batchTextDrawItems_Background.DisposeAll();
                }

                #endregion
            }

            // These references are cleared whether or not disposing is true, so the helpers and
            // caches become unreachable from the view even when only unmanaged cleanup was
            // requested.
            m_batchTextDrawItems_SeriesAxisTitles = null;
            m_batchTextDrawItems_AxisLabels = null;
            m_batchTextDrawItems_ScrollBars = null;
            m_batchTextDrawItems_Background = null;
            m_autoLabelLocator = null;
            m_axisLayout = null;
            m_barViewOptions = null;
            m_renderCache = null;
            m_layoutCache = null;
            m_textCache = null;
            m_listLegendBoxes = null;
            m_map = null;
            m_zoomPanOptions = null;

            // The base class is disposed last, after every member owned by this partial class has
            // been released.
            base.Dispose(disposing);
        }

        /// <summary>
        /// Clears any list and treats a null list as a no-op, so callers need no null check of
        /// their own.
        /// </summary>
        private static void ClearList(IList list)
        {
            if (list != null)
                list.Clear();
        }

		/// <summary>
		/// Handle deserialization.
		/// </summary>
		protected override void HandleDeserialization()
		{
			// The range-adjust stack is recreated empty before the base deserialization handling
			// runs, so that handling finds a stack ready to use.
			XS_stk_SupportXAxisRangeOnAdjust = new Stack<List<RangeChangeInfo>>();
			base.HandleDeserialization();
		}
		
		/// <summary>
		/// Child property has changed.
		/// </summary>
		[Description("Child property has changed.")]
        internal override void SDC(object _source, object _context, uint _what, string _flags)
        {
            #region Context handling
            // An X-axis context tests bit 4 of the mask. When that bit is set, any mouse button
            // assigned to zoom is switched to no action. For example, with left set to Zoom and
            // right set to Pan, left becomes None and right stays Pan.
            if (_context is AxisX)
            {
                if ((_what & 4u) == 4u)
                {
                    if (m_zoomPanOptions.m_mouseButtonActionLeft == MouseButtonAction.Zoom)
                        m_zoomPanOptions.m_mouseButtonActionLeft = MouseButtonAction.None;

                    if (m_zoomPanOptions.m_mouseButtonActionMiddle == MouseButtonAction.Zoom)
                        m_zoomPanOptions.m_mouseButtonActionMiddle = MouseButtonAction.None;

                    if (m_zoomPanOptions.m_mouseButtonActionRight == MouseButtonAction.Zoom)
                        m_zoomPanOptions.m_mouseButtonActionRight = MouseButtonAction.None;
                }

                // With automatic margins, every X-axis recomputes its region of interest, not only
                // the axis that changed, because margins shared by all axes may move.
                if (m_axisLayout != null && m_axisLayout.m_bAutoAdjustMargins == true)
                {
                    //AutoAdjust marginLeft and marginRight properties.
                    foreach (AxisX axx in (m_listXAxes ?? Empty<AxisX>.Instance))
                    {
                        axx.SetSeriesRegionOfInterest();
                    }
                }

            }
            else if (_context is AxisY)
            {
                // A Y-axis context recomputes every Y-axis region and queues a scroll label update
                // for each, but only when margins are adjusted automatically.
                if (m_axisLayout != null && m_axisLayout.m_bAutoAdjustMargins == true)
                {
                    //AutoAdjust marginLeft and marginRight properties.
                    foreach (AxisY axy in (m_listYAxes ?? Empty<AxisY>.Instance))
                    {
                        axy.SetSeriesRegionOfInterest();
                        Add_DlgUpdateScrollLabels(axy);
                    }
                }
            }
            else if (_context is AutoYFit)
            {
                // An auto Y-fit context acts only when bit 8 is set, auto fit is enabled and the
                // view state is available.
                if ((_what & 8u) == 8u)
                {
                    // The zoom-pan options hold the auto-fit settings that apply to all Y-axes.
                    var ap = m_zoomPanOptions;
                    // The in-progress counter is raised and lowered under the view state's sync
                    // root, so other code locking that root sees a consistent count while the fit
                    // runs.
                    if (ap.m_autoYFit.m_bEnabled == true && m_viewState.IsAvailable(false))
                    {
                        //Mark auto fit process underway.
                        lock (m_viewState.SyncRoot)
                            m_viewState.AutoFitYAxisCountGoingOn++;

                        ///Fit all allowed Y-axes.
                        foreach (AxisY axisY in m_listYAxes ?? Empty<AxisY>.Instance)
                        {
                            // An axis is fitted when the options target all Y-axes or when the
                            // axis itself allows auto fit. With target-all off, only axes with
                            // their own allow flag set are fitted.
                            if (ap.m_autoYFit.m_bTargetAllYAxes == true || axisY.m_bAllowAutoYFit == true)
                            {
                                // The out value of the fit call is not needed here.
                                bool dummy;
                                // The fit uses the configured margin percent and thoroughness, and
                                // the option to ignore zeros in logarithmic fits.
                                axisY.AutoFit_Y_Accurate(false, ap.m_autoYFit.m_dMarginPercent, 0, out dummy, ap.m_autoYFit.m_bThorough, m_zoomPanOptions.m_bIgnoreZerosInLogFit, false, 0d, 0d);
                            }
                        }

                        //Mark auto fit process completed.
                        lock (m_viewState.SyncRoot)
                            m_viewState.AutoFitYAxisCountGoingOn--;
                    }
                }
            }
            else if (_context is YAxisSegment)
            {
                // Only the segmented Y-axes layout depends on segment data. The series region is
                // placed before the full layout pass so that the layout uses the updated regions.
                if (m_axisLayout != null && m_axisLayout.m_YAxesLayout == YAxesLayout.Segmented)
                {
                    PlaceLayout_seriesRegionOfInterest();
                    PlaceLayout(false);
                }

                // Cached cursor titles are dropped so they are rebuilt against the new segment
                // positions.
                if (m_viewState.IsAvailable(false))
                    m_viewState.CachedLineSeriesCursorTitles = null;
            }
            #endregion

            #region Other than context handling

            // Bit 16 refreshes legends in every visible legend box, working from the box index to
            // the series assigned to that box.
            if ((_what & 16u) == 16u)
            {
                // Legend boxes that are null or hidden are skipped, so their series keep their
                // current legend entries.
                if (m_listLegendBoxes != null && m_listLegendBoxes.Count > 0)
                {
                    for (int i = 0; i < m_listLegendBoxes.Count; i++)
                    {
                        var lbx = m_listLegendBoxes[i];
                        if (lbx != null && lbx.m_bVisible == true)
                        {
                            //LegendBox is present. Refresh the legends of its series.
                            foreach (SeriesBaseXY sx in GetSeriesInLegendBox(i))
                                sx.Refresh_Legend();
                        }
                    }
                }
            }

            // Source handling is a single chain: the first matching type wins, and only one of the
            // series, axis, bar options, legend box and annotation branches runs.
            if (_source is SeriesBaseXY)
            {
                // Bit 64 refreshes only the legend of the source series, and only when its legend
                // box exists and is visible.
                if ((_what & 64u) == 64u)
                {
                    var series = _source as SeriesBaseXY;

                    if (m_listLegendBoxes != null)
                    {
                        // The box index is compared to the list count before indexing, so a series
                        // assigned to a box beyond the list is skipped.
                        if (series.m_iLegendBoxIndex < m_listLegendBoxes.Count)
                        {
                            var lbx = m_listLegendBoxes[series.m_iLegendBoxIndex];
                            if (lbx != null && lbx.m_bVisible == true)
                            {
                                //LegendBox is present.
                                series.Refresh_Legend();
                            }
                        }
                    }
                }

                //Configure each source series: title.
                if (_context is SeriesTitle)
                {
                    // A series title with automatic placement switched off is removed from the
                    // auto label locator's handling, so its manual position is kept.
                    SeriesTitle st = _context as SeriesTitle;
                    if (st.m_bAutoPlacement == false)
                        m_autoLabelLocator.DisableSeriesTitle(st);
                }

                // Bit 32 makes the source series recompute its region of interest. The type tests
                // run in order, so a type matching an earlier test never reaches a later one. Bar
                // series instead rerun the bar navigation setup shared by all bar series.
                if ((_what & 32u) == 32u)
                {
                    if (_source is PointLineSeriesBase)
                        (_source as PointLineSeriesBase).SetSeriesRegionOfInterest(false);
                    else
                        if (_source is ConstantLine)
                        (_source as ConstantLine).SetSeriesRegionOfInterest(false);
                    else
                            if (_source is BarSeries)
                        SetInNavigationMode_BarSeries_Others();
                    else
                                if (_source is Band)
                        (_source as Band).SetSeriesRegionOfInterest(false);
                    else
                                    if (_source is IntensitySeriesBase)
                        (_source as IntensitySeriesBase).SetSeriesRegionOfInterest(false);
                    else
                                        if (_source is PolygonSeries)
                        (_source as PolygonSeries).SetSeriesRegionOfInterest(false);
                    else
                                            if (_source is StockSeries)
                        (_source as StockSeries).SetSeriesRegionOfInterest(false);
                    else
                                                if (_source is LineCollection)
                        (_source as LineCollection).SetSeriesRegionOfInterest(false);
                }
            }
            else
                if (_source is AxisY)
            {
                // Bit 128 on a Y-axis source queues a scroll label update for that axis and then
                // calls UME with it.
                if ((_what & 128u) == 128u)
                {
                    Add_DlgUpdateScrollLabels((AxisY)_source);
                    UME((AxisY)_source);
                }

                // Bit 131072 recomputes the region of interest only for annotations bound to this
                // Y-axis, matched by reference.
                if ((_what & 131072u) == 131072u)
                {
                    foreach (AnnotationXY ann in m_listAnnotations ?? Empty<AnnotationXY>.Instance)
                    {
                        if (ann.m_axisY == _source)
                            ann.SetSeriesRegionOfInterest();
                    }
                }

                //Adjust the layout when margins are automatically adjusted.
                if (m_axisLayout != null && m_axisLayout.m_bAutoAdjustMargins == true)
                {
                    // The series region is placed before the full layout pass. Cursor titles are
                    // then cleared because their positions depend on the new layout.
                    PlaceLayout_seriesRegionOfInterest();
                    PlaceLayout(false);
                    if (m_viewState.IsAvailable(false))
                        m_viewState.CachedLineSeriesCursorTitles = null;
                }

            }
            else
                if (_source is AxisX)
            {

                // Flag 128 (a new range: SetRange, Minimum/Maximum, a stepping or sweeping page) releases the axis'
                // series, as the Y branch does, so the next frame maps them through the new range.
                if ((_what & 128u) == 128u)
                {
                    // The scroll label update is queued before VME runs for the same axis.
                    Add_DlgUpdateScrollLabelsAxisX((AxisX)_source, false);
                    VME((AxisX)_source, false);
                }

                // Bit 262144 queues a scroll label update for the X-axis with the second argument
                // true. It can be set together with bit 128.
                if ((_what & 262144u) == 262144u)
                    Add_DlgUpdateScrollLabelsAxisX((AxisX)_source, true);

                // Annotations bound to this X-axis, matched by reference, recompute their regions
                // of interest.
                if ((_what & 131072u) == 131072u)
                {
                    foreach (AnnotationXY ann in m_listAnnotations ?? Empty<AnnotationXY>.Instance)
                    {
                        if (ann.m_axisX == _source)
                            ann.SetSeriesRegionOfInterest();
                    }
                }

                //Adjust the layout when margins are automatically adjusted.
                if (m_axisLayout != null && m_axisLayout.m_bAutoAdjustMargins == true)
                {
                    // For an X-axis source, only the series region placement runs, without the
                    // full layout pass used in the Y-axis branch, and cached cursor titles are
                    // cleared.
                    PlaceLayout_seriesRegionOfInterest();
                    if (m_viewState.IsAvailable(false))
                        m_viewState.CachedLineSeriesCursorTitles = null;
                }

            }
            else
                    if (_source is BarViewOptions)
            {
                // Bar view option changes affect every bar series, so the shared bar navigation
                // setup is rerun.
                SetInNavigationMode_BarSeries_Others();
            }
            else if (_source is LegendBoxBase)
            {
                // Any legend box change reconfigures all legend boxes.
                Configure_LegendBoxes();

            }
            else
                        if (_source is AnnotationXY)
            {
                // Bit 8192 aligns the annotation's X coordinates across multiple axes, passing the
                // flag string through. Without that bit, only the annotation's region of interest
                // is recomputed.
                var ann = (AnnotationXY)_source;
                if ((_what & 8192u) == 8192u)
                    Align_XCoordinates_inMultipleAxisMode(ann, _flags, this);
                else
                    ann.SetSeriesRegionOfInterest();
            }

            // The context is compared by reference with the Y-axis list and the segment list, so
            // only a change to those collections recomputes the graph segment info.
            if (_context == m_listYAxes || (m_axisLayout != null && _context == m_axisLayout.m_listYAxisSegments))
            {
                // Graph segment info is rebuilt without a layout pass.
                SetViewportsSilent();
            }

            // With automatic margins, an axis context replaces the whole series region placement.
            // Otherwise only the axis in the context recomputes its own region.
            if (_context is AxisBase)
            {
                if (m_axisLayout != null && m_axisLayout.m_bAutoAdjustMargins == true)
                {
                    PlaceLayout_seriesRegionOfInterest();
                    if (m_viewState.IsAvailable(false))
                        m_viewState.CachedLineSeriesCursorTitles = null;
                }
                else
                    ((AxisBase)_context).SetSeriesRegionOfInterest();
            }
            else if (_context is AxisLayout)
            {
                // An axis layout context always places the series region. The full layout pass
                // follows only when margins are adjusted automatically.
                PlaceLayout_seriesRegionOfInterest();
                if (m_axisLayout != null && m_axisLayout.m_bAutoAdjustMargins == true)
                {
                    PlaceLayout(false);
                }
                if (m_viewState.IsAvailable(false))
                    m_viewState.CachedLineSeriesCursorTitles = null;
            }

            // A change coming from the fill graph only marks the view state as needing a refresh.
            if (_source == m_fillGraph && m_viewState.IsAvailable(false))
                m_viewState.RefreshNeeded = true;

            //Reconstruct title placing if series title auto placement is enabled.
            if (m_autoLabelLocator != null && m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement)
            {
                // The current visible count is compared with the count stored by the previous
                // notice to detect series being shown or hidden.
                int iCountVisibleSeries = CountVisibleSeries();
                bool bApplyState = false;
                // Bit 65536 requests a lazy restore of title defaults at the end of this block.
                if ((_what & 65536u) == 65536u)
                    bApplyState = true;

                // Titles are reworked for a series title context or when visibility changed. For
                // example, a stored count of 3 and a current count of 4 restore all title
                // properties and cancel the lazy restore, even if bit 65536 was set.
                if (_context is SeriesTitle || this.m_iCountVisibleSeries != iCountVisibleSeries)
                {
                    if (this.m_iCountVisibleSeries != iCountVisibleSeries)
                    {
                        //Restore defaults, otherwise the positioning of titles will get confused!
                        m_autoLabelLocator.TitleProperties_Restore();
                        bApplyState = false;
                    }

                    // Titles are constructed only when the context really is a series title. A
                    // visibility change alone only restores title properties.
                    var xSeriesTitles = _context as SeriesTitle;
                    if (xSeriesTitles != null)
                        m_autoLabelLocator.ConstructTitles(xSeriesTitles);
                }

                // The count is stored after every notice while auto placement is on, so the next
                // notice compares against this one.
                this.m_iCountVisibleSeries = iCountVisibleSeries;

                // The lazy restore runs only when bit 65536 was set and the visible count did not
                // change.
                if (bApplyState)
                    m_autoLabelLocator.RestoreDefaultsLazy();
            }

            // Comparing the segment count with the stored count catches segments being added or
            // removed, which invalidates the precalculated segment data in the view state.
            if (m_axisLayout != null && m_axisLayout.m_listYAxisSegments != null && YAxisSegmentsCount != m_axisLayout.m_listYAxisSegments.Count)
            {
                YAxisSegmentsCount = m_axisLayout.m_listYAxisSegments.Count;
                if (m_viewState.IsAvailable(false))
                    m_viewState.InvalidateYSegmentPrecalc();

            }

            // Bit 16384 marks a refresh as needed, but only when the view state is available.
            if ((_what & 16384u) == 16384u && m_viewState.IsAvailable(false))
            {
                m_viewState.RefreshNeeded = true;
            }

            // The notice is forwarded to the base view with this view as the source, so handlers
            // further up see the view and not the original child.
            base.SDC(this, _context, _what, _flags);
            #endregion
        }

        /// <summary>
        /// Recomputes and stores the graph segment info without placing the layout or requesting a
        /// refresh.
        /// </summary>
        internal void SetViewportsSilent()
        {
            m_graphSegmentInfo = GetGraphSegmentInfo();
        }

	    /// <summary>
	    /// Counts series whose visible flag is set across the series lists walked below. Each null
	    /// list counts as zero, and SDC uses the result to detect a change in visibility.
	    /// </summary>
	    internal int CountVisibleSeries()
	    {
	        // The count starts at zero and rises by one for each visible series.
	        int count = 0;

            // Freeform point-line series are counted first.
            foreach (var part in m_listFreeformPointLineSeries ?? Empty<FreeformPointLineSeries>.Instance)
                if (part.m_bVisible)
                    count++;

            // Point-line series are counted the same way.
            foreach (var part in m_listPointLineSeries ?? Empty<PointLineSeries>.Instance)
                if (part.m_bVisible)
                    count++;

            // Sample data series are counted the same way.
            foreach (var part in m_listSampleDataSeries ?? Empty<SampleDataSeries>.Instance)
                if (part.m_bVisible)
                    count++;

            // Constant lines count as series here, as they do in the X-axis lookup.
            foreach (var part in m_listConstantLineSeries ?? Empty<ConstantLine>.Instance)
                if (part.m_bVisible)
                    count++;

            // Bar series are counted the same way.
            foreach (var part in m_listBarSeries ?? Empty<BarSeries>.Instance)
                if (part.m_bVisible)
                    count++;

            // Bands are counted the same way.
            foreach (var part in m_listBands ?? Empty<Band>.Instance)
                if (part.m_bVisible)
                    count++;

            // Stock series are counted the same way.
            foreach (var part in m_listStockStickSeries ?? Empty<StockSeries>.Instance)
                if (part.m_bVisible)
                    count++;

            // High-low series are counted the same way.
            foreach (var part in m_listHighLowSeries ?? Empty<HighLowSeries>.Instance)
                if (part.m_bVisible)
                    count++;

            // Area series are counted the same way.
            foreach (var part in m_listAreaSeries ?? Empty<AreaSeries>.Instance)
                if (part.m_bVisible)
                    count++;

            // Intensity grid series are counted the same way.
            foreach (var part in m_listIntensityGridSeries ?? Empty<IntensityGridSeries>.Instance)
                if (part.m_bVisible)
                    count++;

            // Intensity mesh series are counted the same way.
            foreach (var part in m_listIntensityMeshSeries ?? Empty<IntensityMeshSeries>.Instance)
                if (part.m_bVisible)
                    count++;

            // Polygon series are the last group counted.
            foreach (var part in m_listPolygonSeries ?? Empty<PolygonSeries>.Instance)
                if (part.m_bVisible)
                    count++;

	        // For example, two visible point-line series plus one hidden band give 2.
	        return count;
	    }
	}
}
