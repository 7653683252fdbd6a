/*
 * Keeps the XY view's cached rendering state consistent with its children, and resolves links
 * between series, axes, segments and annotations. A change notification carries a changed
 * component, a sender and a bit mask of Notify flags. The handler decodes these, marks the
 * affected axes, legends, series and annotations dirty or recomputes margins, then forwards the
 * notification to the base view. On each model pass, ToModelVisualInternal ORs together every
 * child's UpdateModelViewCache result. It also compares list counts against stored counters to
 * catch additions and removals. Zoom-out and auto Y fit bracket their bulk axis changes by raising
 * GraphUpdateSuspendCounter under the EventChainSync lock and lowering it afterwards.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Linq;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.WinForms.Charting.SeriesXY;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.Annotations;
using Arction.WinForms.Charting.Titles;
using Arction.WinForms.Charting.EventMarkers;
using Arction.WinForms.Charting.TypeConverters;

namespace Arction.WinForms.Charting.Views.ViewXY
{
  public partial class ViewXY : View2D
  {
    #region Some events

    /// <summary>
    /// Each flag is its own power of two, so several can be combined in one defaultNotification
    /// mask, and the (mask &amp; X) == X tests below check each bit independently.
    /// </summary>
    private const uint NotifyAxisLinePositionChanged = 4u;
    private const uint NotifyAutoYFitValueChanged = 8u;
    private const uint NotifyRepaintGraph = 16u;
    private const uint NotifyRenderTypeChanged = 32u;
    private const uint NotifyAssignYAxisIndexChanged = 64u;
    private const uint NotifyAxisScaleChanged = 128u;
    private const uint NotifyModifiedAnnotationLocationYRefresh = 8192u;
    private const uint NotifyRepaintGraphTimerCall = 16384u;
    private const uint NotifyUpdateAutoSeriesTitleCache = 65536u;
    private const uint NotifyAnnotationAxisMoveUpdate = 131072u;
    private const uint NotifyAxisRangeConverted = 262144u;

    /// <summary>
    /// Event for some notifications
    /// </summary>
    /// <param name="sender">Object that caused the event</param>
    /// <param name="changedComponent">Component of the sender object that was changed</param>
    /// <param name="defaultNotification">Notification bits.</param>
    /// <param name="notifyMessage">Message that can be displayed.</param>
    [Description("Child property has changed.")]
    internal override void OnChildPropertyChanged(object sender, object changedComponent, uint defaultNotification, string notifyMessage)
    {
      // Branches on the changed component come first; the sender-based branches and the shared
      // sections further down still run for the same notification.
      if (changedComponent is AxisX)
      {
        // Moving an X axis line switches every mouse button bound to Zoom to None; buttons bound
        // to other actions keep their setting.
        if (((defaultNotification & NotifyAxisLinePositionChanged) == NotifyAxisLinePositionChanged))
        {
          if (m_zoomPanOptions.m_mouseButtonActionLeft == MouseButtonAction.Zoom)
            m_zoomPanOptions.m_mouseButtonActionLeft = MouseButtonAction.None;
          if (m_zoomPanOptions.m_mouseButtonActionMiddle == MouseButtonAction.Zoom)
            m_zoomPanOptions.m_mouseButtonActionMiddle = MouseButtonAction.None;
          if (m_zoomPanOptions.m_mouseButtonActionRight == MouseButtonAction.Zoom)
            m_zoomPanOptions.m_mouseButtonActionRight = MouseButtonAction.None;
        }
        // With auto margins every X axis is dirtied, not only the one that changed.
        if (m_axisLayout != null && m_axisLayout.m_bAutoAdjustMargins)
        {
          foreach (AxisX Axis in m_listXAxes ?? Enumerable.Empty<AxisX>())
            Axis.DirtyAxis();
        }
      }
      else if (changedComponent is AxisY)
      {
        // Each Y axis is dirtied and also passed to OnAxisPropertyChangedConveringAllAxes, one
        // axis at a time.
        if (m_axisLayout != null && m_axisLayout.m_bAutoAdjustMargins)
        {
          foreach (AxisY Axis in m_listYAxes ?? Enumerable.Empty<AxisY>())
          {
            Axis.DirtyAxis();
            OnAxisPropertyChangedConveringAllAxes(Axis);
          }
        }
      }
      else if (changedComponent is AutoYFit)
      {
        if (((defaultNotification & NotifyAutoYFitValueChanged) == NotifyAutoYFitValueChanged))
        {
          // The fit runs only when auto Y fit is enabled and CheckIfRenderThread(false) returns
          // true; the suspend counter is raised before the loop and lowered after it.
          if (m_zoomPanOptions.m_autoYFit.m_bEnabled && this.m_graph.CheckIfRenderThread(false))
          {
            lock (this.m_graph.EventChainSync)
            {
              this.m_graph.GraphUpdateSuspendCounter++;
            }
            foreach (AxisY Axis in m_listYAxes ?? Enumerable.Empty<AxisY>())
            {
              // An axis is fitted when the options target all Y axes or the axis allows auto fit
              // itself. The bCaused output is not used here.
              if (m_zoomPanOptions.m_autoYFit.m_bTargetAllYAxes || Axis.m_bAllowAutoYFit)
              {
                bool bCaused;
                Axis.PerformAutoYFit(false, m_zoomPanOptions.m_autoYFit.m_dMarginPercent, 0, out bCaused, m_zoomPanOptions.m_autoYFit.m_bThorough, m_zoomPanOptions.m_bIgnoreZerosInLogFit, false, 0, 0);
              }
            }
            lock (this.m_graph.EventChainSync)
            {
              this.m_graph.GraphUpdateSuspendCounter--;
            }
          }
        }
      }
      else if (changedComponent is YAxisSegment)
      {
        // Margins and axis dirtiness are recomputed for a segment change only when the Y axes use
        // the Segmented layout.
        if (m_axisLayout != null)
        {
          if (m_axisLayout.m_YAxesLayout == YAxesLayout.Segmented)
          {
            AdjustAxesMargins();
            SetDirtyAxes(false);
          }
        }
        // The render layout cache is dropped on any segment change, whatever the layout, as long
        // as the render thread check passes.
        if (this.m_graph.CheckIfRenderThread(false))
          this.m_graph.m_renderLayoutCache = null;
      }

      // FullUpdate is ORed in, so it accumulates with whatever update bits are already pending.
      if ((defaultNotification & NotifyRepaintGraph) == NotifyRepaintGraph)
        m_updateNotifications |= UpdateNotifications.FullUpdate;

      // ---------------------------------------------------------------------
      // Catch only certain point change events from Series ViewXY
      // ---------------------------------------------------------------------
      if (sender is SeriesBaseXY)
      {
        // The legend is dirtied only when the series' legend box index is below the box count and
        // that box exists and is visible.
        if (((defaultNotification & NotifyAssignYAxisIndexChanged) == NotifyAssignYAxisIndexChanged))
        {
          SeriesBaseXY series = sender as SeriesBaseXY;
          if (this.m_listLegendBoxes != null && series.m_iLegendBoxIndex < this.m_listLegendBoxes.Count)
          {
            LegendBoxXY legendBoxXY = this.m_listLegendBoxes[series.m_iLegendBoxIndex];
            if (legendBoxXY != null && legendBoxXY.m_bVisible)
              series.SetDirtyLegend();
          }
        }
        // A series title that is not auto-placed is handed to the auto label locator as a manually
        // placed title.
        if (changedComponent is SeriesTitle)
        {
          SeriesTitle st = changedComponent as SeriesTitle;
          if (!st.m_bAutoPlacement)
            m_autoLabelLocator.OnAddAutoSeriesTitleUnitToSelfReplacementBlockManually(st);
        }
        // Each series kind dirties its own visible-series state, except bar series, which go
        // through the view-level SetDirtyVisibleBarSeries. Series types not listed here get no
        // dirtying on a render type change.
        if (((defaultNotification & NotifyRenderTypeChanged) == NotifyRenderTypeChanged))
        {
          if (sender is PointLineSeriesBase)
          {
            (sender as PointLineSeriesBase).SetDirtyVisibleSeries(false);
          }
          else if (sender is ConstantLine)
          {
            (sender as ConstantLine).SetDirtyVisibleSeries(false);
          }
          else if (sender is BarSeries)
          {
            SetDirtyVisibleBarSeries();
          }
          else if (sender is Band)
          {
            (sender as Band).SetDirtyVisibleSeries(false);
          }
          else if (sender is IntensitySeriesBase)
          {
            (sender as IntensitySeriesBase).SetDirtyVisibleSeries(false);
          }
          else if (sender is PolygonSeries)
          {
            (sender as PolygonSeries).SetDirtyVisibleSeries(false);
          }
          else if (sender is StockSeries)
          {
            (sender as StockSeries).SetDirtyVisibleSeries(false);
          }
          else if (sender is LineCollection)
          {
            (sender as LineCollection).SetDirtyVisibleSeries(false);
          }
        }
      }
      else
      {
        // This branch handles senders that are not series: axes, bar options, legend boxes and
        // annotations.
        if (sender is AxisY)
        {
          if ((defaultNotification & NotifyAxisScaleChanged) == NotifyAxisScaleChanged)
            OnAxisPropertyChangedConveringAllAxes((AxisY)sender);

          // Only annotations bound to this exact Y axis object, compared by reference, are marked
          // dirty.
          if ((defaultNotification & NotifyAnnotationAxisMoveUpdate) == NotifyAnnotationAxisMoveUpdate)
          {
            IList<AnnotationXY> listA = m_listAnnotations;
            foreach (AnnotationXY a in listA ?? Enumerable.Empty<AnnotationXY>())
            {
              if (a.m_axisY == sender)
                a.SetDirty(DirtySourceType.Axis);
            }
          }

          // Y axis size changed.
          if (m_axisLayout != null && m_axisLayout.m_bAutoAdjustMargins)
          {
            // Recompute margins first, then dirty all axes, then drop the layout cache so the next
            // render lays out with the new margins.
            AdjustAxesMargins();
            SetDirtyAxes(false);
            if (this.m_graph.CheckIfRenderThread(false))
              this.m_graph.m_renderLayoutCache = null;
          }
        }
        else if (sender is AxisX)
        {
          // A scale change and a range conversion call the same method with false and true; if
          // both bits are set, it runs twice.
          if ((defaultNotification & NotifyAxisScaleChanged) == NotifyAxisScaleChanged)
            OnAxisXPropertyChangedConveringAllAxes((AxisX)sender, false);

          if ((defaultNotification & NotifyAxisRangeConverted) == NotifyAxisRangeConverted)
            OnAxisXPropertyChangedConveringAllAxes((AxisX)sender, true);

          // As for Y axes, only annotations whose X axis reference is this sender are dirtied.
          if ((defaultNotification & NotifyAnnotationAxisMoveUpdate) == NotifyAnnotationAxisMoveUpdate)
          {
            IList<AnnotationXY> listA = m_listAnnotations;
            foreach (AnnotationXY a in listA ?? Enumerable.Empty<AnnotationXY>())
            {
              if (a.m_axisX == sender)
                a.SetDirty(DirtySourceType.Axis);
            }
          }

          // X axis size changed.
          if (m_axisLayout != null && m_axisLayout.m_bAutoAdjustMargins)
          {
            // Unlike the Y axis branch, an X axis size change recomputes margins without calling
            // SetDirtyAxes.
            AdjustAxesMargins();
            if (this.m_graph.CheckIfRenderThread(false))
              this.m_graph.m_renderLayoutCache = null;
          }
        }
        else if (sender is BarViewOptions)
        {
          SetDirtyVisibleBarSeries();
        }
        else if (sender is LegendBoxBase)
        {
          SetDirtyAllLegendBoxes();
        }
        else if (sender is AnnotationXY)
        {
          // With the location refresh bit set, the annotation goes to the dedicated handler
          // together with notifyMessage; otherwise it is only marked dirty as a property change.
          AnnotationXY annotationXY = (AnnotationXY)sender;
          if ((defaultNotification & NotifyModifiedAnnotationLocationYRefresh) == NotifyModifiedAnnotationLocationYRefresh)
          {
            ChildPropertyChanged_ModifiedAnnotationLocationYRefresh(annotationXY, notifyMessage, this);
          }
          else
          {
            annotationXY.SetDirty(DirtySourceType.Property);
          }
        }
      }

      // Both comparisons are by reference: the changed component must be the Y axes list itself or
      // the layout's segment list.
      if ((changedComponent == this.m_listYAxes) || ((m_axisLayout != null) && (changedComponent == this.m_axisLayout.m_listYAxisSegments)))
      {
        OnGraphYAxisSegmentationChanged();
      }

      // Any axis component also reaches this section after the earlier AxisX or AxisY branch. With
      // auto margins, all margins are recomputed; without them, only the changed axis is dirtied.
      if (changedComponent is AxisBase)
      {
        if (m_axisLayout != null && m_axisLayout.m_bAutoAdjustMargins)
        {
          AdjustAxesMargins();
          if (this.m_graph.CheckIfRenderThread(false))
            this.m_graph.m_renderLayoutCache = null;
        }
        else
          ((AxisBase)changedComponent).DirtyAxis();
      }
      else if (changedComponent is AxisLayout)
      {
        // Unlike the axis case, an AxisLayout change always recomputes margins; SetDirtyAxes is
        // added only when auto margins are on.
        AdjustAxesMargins();
        if (m_axisLayout != null && m_axisLayout.m_bAutoAdjustMargins)
          SetDirtyAxes(false);
        if (this.m_graph.CheckIfRenderThread(false))
          this.m_graph.m_renderLayoutCache = null;
      }

      // A change from the view's fill object invalidates the whole view rather than a part of it.
      if ((sender == m_fillGraph))
      {
        if (this.m_graph.CheckIfRenderThread(false))
          this.m_graph.m_bWholeViewDirty = true;
      }

      // Update series title auto replacement countings.
      if (m_autoLabelLocator != null && m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement)
      {
        // The visible series count is recounted on every notification while title auto placement
        // is on. If it differs from the stored count, for example 3 before and 4 now, the locator
        // is disabled and its cache cleared. The lighter ClearAutoSeriesTitleCache is then
        // skipped, even when the cache flag bit was set.
        int countSeriesVisible = CountVisibleSeries();
        bool bClearCache = false;
        if ((defaultNotification & NotifyUpdateAutoSeriesTitleCache) == NotifyUpdateAutoSeriesTitleCache)
          bClearCache = true;
        if (changedComponent is SeriesTitle || m_iCountVisibleSeries != countSeriesVisible)
        {
          if (m_iCountVisibleSeries != countSeriesVisible)
          {
            m_autoLabelLocator.DisableFiguresAndClearCache();
            bClearCache = false;
          }
          SeriesTitle st = changedComponent as SeriesTitle;
          if (st != null)
            m_autoLabelLocator.OnSeriesTitleChangedUpdateCache(st);
        }
        // The stored count is updated on every pass, so a count difference triggers the full clear
        // only once.
        m_iCountVisibleSeries = countSeriesVisible;

        if (bClearCache)
          m_autoLabelLocator.ClearAutoSeriesTitleCache();
      }

      if (m_axisLayout != null && m_axisLayout.m_listYAxisSegments != null)
      {

        // The stored value counts all segments in the layout list, not only visible ones; any
        // change in that number clears the label cache.
        if (this.m_iCountVisibleYLayoutSegments != m_axisLayout.m_listYAxisSegments.Count)
        {
          this.m_iCountVisibleYLayoutSegments = m_axisLayout.m_listYAxisSegments.Count;
          // when changing Y Layout, clear cache
          if (this.m_graph.CheckIfRenderThread(false))
            this.m_graph.ClearLabelCache(false);
        }
      }

      // A timer-driven repaint request marks the whole view dirty, subject to the render thread
      // check.
      if ((defaultNotification & NotifyRepaintGraphTimerCall) == NotifyRepaintGraphTimerCall)
      {
        if (this.m_graph.CheckIfRenderThread(false))
          this.m_graph.m_bWholeViewDirty = true;
      }

      // The view passes itself as sender, so the base handler sees the view as the source whatever
      // child started the chain.
      base.OnChildPropertyChanged(this, changedComponent, defaultNotification, notifyMessage);
    }

    /// <summary>
    /// Updates the cached graph segment information.
    /// </summary>
    internal void OnGraphYAxisSegmentationChanged()
    {
      // The segment info list is rebuilt from scratch rather than patched.
      this.m_graphSegmentList = this.GetGraphSegmentInfo();
    }

    /// <summary>
    /// Sums the visible series across the twelve series lists; the change handler compares this
    /// total with m_iCountVisibleSeries. The ConstantLine, Stock, HighLow and Area lists are
    /// iterated without a null fallback, so they are expected to be non-null.
    /// </summary>
    internal int CountVisibleSeries()
    {
      int countVisible = 0;

      IList<FreeformPointLineSeries> list1 = m_listFreeformPointLineSeries;
      foreach (FreeformPointLineSeries frLine in list1 ?? Enumerable.Empty<FreeformPointLineSeries>())
      {
        if (frLine.m_bVisible)
          countVisible++;
      }
      IList<PointLineSeries> list2 = m_listPointLineSeries;
      foreach (PointLineSeries frLine in list2 ?? Enumerable.Empty<PointLineSeries>())
      {
        if (frLine.m_bVisible)
          countVisible++;
      }
      IList<SampleDataSeries> list3 = m_listSampleDataSeries;
      foreach (SampleDataSeries frLine in list3 ?? Enumerable.Empty<SampleDataSeries>())
      {
        if (frLine.m_bVisible)
          countVisible++;
      }
      foreach (ConstantLine cLine in m_listConstantLineSeries)
      {
        if (cLine.m_bVisible)
          countVisible++;
      }
      IList<BarSeries> list4 = m_listBarSeries;
      foreach (BarSeries cLine in list4 ?? Enumerable.Empty<BarSeries>())
      {
        if (cLine.m_bVisible)
          countVisible++;
      }
      IList<Band> list5 = m_listBands;
      foreach (Band cLine in list5 ?? Enumerable.Empty<Band>())
      {
        if (cLine.m_bVisible)
          countVisible++;
      }
      foreach (StockSeries cLine in m_listStockStickSeries)
      {
        if (cLine.m_bVisible)
          countVisible++;
      }
      foreach (HighLowSeries cLine in m_listHighLowSeries)
      {
        if (cLine.m_bVisible)
          countVisible++;
      }
      foreach (AreaSeries cLine in m_listAreaSeries)
      {
        if (cLine.m_bVisible)
          countVisible++;
      }
      IList<IntensityGridSeries> list6 = m_listIntensityGridSeries;
      foreach (IntensityGridSeries cLine in list6 ?? Enumerable.Empty<IntensityGridSeries>())
      {
        if (cLine.m_bVisible)
          countVisible++;
      }
      IList<IntensityMeshSeries> list7 = m_listIntensityMeshSeries;
      foreach (IntensityMeshSeries cLine in list7 ?? Enumerable.Empty<IntensityMeshSeries>())
      {
        if (cLine.m_bVisible)
          countVisible++;
      }
      IList<PolygonSeries> list8 = m_listPolygonSeries;
      foreach (PolygonSeries cLine in list8 ?? Enumerable.Empty<PolygonSeries>())
      {
        if (cLine.m_bVisible)
          countVisible++;
      }

      return countVisible;
    }

    #endregion

    #region Rendering

    /// <summary>
    /// Initialize visual model.
    /// </summary>
    /// <param name="cache">Device independent graphics cache.</param>
    /// <returns>If cache was dirtified.</returns>
    internal override bool ToModelVisualInternal(CacheModel cache)
    {
      // The result starts from the base view's answer and is ORed with each child's
      // UpdateModelViewCache; true means the graph cache must be rebuilt.
      bool bDirtyGraphCache = base.ToModelVisualInternal(cache);

      // Autoposition should be initialized on first time.
      if (m_autoLabelLocator == null)
      {
        // A null auto label locator is treated as the first pass: graph atomics are recreated and
        // the cache is forced dirty.
        RecreateGraphAtomics();
        bDirtyGraphCache = true;
      }

      if (m_barViewOptions != null)
        bDirtyGraphCache |= m_barViewOptions.UpdateModelViewCache(this);
      if (m_zoomPanOptions != null)
        bDirtyGraphCache |= m_zoomPanOptions.UpdateModelViewCache(this);

      foreach (LegendBoxXY legend in m_listLegendBoxes ?? Enumerable.Empty<LegendBoxXY>())
      {
        if (legend != null)
          bDirtyGraphCache |= legend.UpdateModelViewCache(this);
      }
      foreach (AxisY axis in m_listYAxes ?? Enumerable.Empty<AxisY>())
      {
        if (axis != null)
          bDirtyGraphCache |= axis.UpdateModelViewCache(this);
      }
      foreach (AxisX axis in m_listXAxes ?? Enumerable.Empty<AxisX>())
      {
        if (axis != null)
          bDirtyGraphCache |= axis.UpdateModelViewCache(this);
      }

      { // Annotations: notify dynamic annotation count change.
        // Detects annotation additions and removals by count: going from 2 to 3 annotations forces
        // the cache dirty once, and stores 3.
        int count = this.m_listAnnotations != null ? this.m_listAnnotations.Count : 0;
        if (this.m_iAnnotationsCountQuick != count)
        {
          bDirtyGraphCache = true;
          this.m_iAnnotationsCountQuick = count;
        }
        // Annotation updates
        IList<AnnotationXY> listA = m_listAnnotations;
        foreach (AnnotationXY ann in listA ?? Enumerable.Empty<AnnotationXY>())
        {
          if (ann != null)
            bDirtyGraphCache |= ann.UpdateModelViewCache(this);
        }
      }

      if (m_autoLabelLocator != null)
        bDirtyGraphCache |= m_autoLabelLocator.UpdateModelViewCache(this);

      int yAxisCount = this.m_listYAxes != null ? this.m_listYAxes.Count : 0;
      int xAxisCount = this.m_listXAxes != null ? this.m_listXAxes.Count : 0;

      // A change in the X or Y axis count recomputes margins, dirties legends and axes, stores the
      // new counts and raises the extremes-changed event on the graph.
      if (yAxisCount != this.m_iPreviousTimerRoundYAxisCount || xAxisCount != this.m_iPreviousTimerRoundXAxisCount)
      {
        AdjustAxesMargins();
        SetDirtyAllLegendBoxes();
        SetDirtyAxes(false);
        this.m_iPreviousTimerRoundYAxisCount = yAxisCount;
        this.m_iPreviousTimerRoundXAxisCount = xAxisCount;
        bDirtyGraphCache = true;
        if (this.m_graph != null)
          this.m_graph.OnExtremesChanged();
      }

      // After each series updates its cache, its axis links are repaired. A missing Y axis is
      // re-resolved by assigning the index property to itself. An axis no longer in the list sets
      // the index to -1.
      IList<SeriesBaseXY> listSeries = this.GetAll2DSeries();
      int localChartSeriesCountTicks = listSeries.Count;
      foreach (SeriesBaseXY series in listSeries)
      {
        if (series != null)
        {
          bDirtyGraphCache |= series.UpdateModelViewCache(this);
          // Reference updates
          if (series.m_axisY == null)
            series.AssignYAxisIndex = series.AssignYAxisIndex;
          else if (series.m_axisY != null && this.m_listYAxes.IndexOf(series.m_axisY) < 0)
            series.AssignYAxisIndex = -1;
          // The X axis link is repaired the same way; here a null X axis list counts as "not
          // found".
          if (series.m_axisX == null)
            series.AssignXAxisIndex = series.AssignXAxisIndex;
          else if (series.m_axisX != null)
          {
            if ((this.m_listXAxes != null ? this.m_listXAxes.IndexOf(series.m_axisX) : -1) < 0)
              series.AssignXAxisIndex = -1;
          }
        }
      }

      // Legend box changes
      if (localChartSeriesCountTicks != this.m_iSeriesCountTicks)
      {
        bool bDirtyLegendBox = false;
        foreach (LegendBoxXY legend in m_listLegendBoxes ?? Enumerable.Empty<LegendBoxXY>())
        {
          if (legend.m_bVisible)
          {
            bDirtyLegendBox = true;
            break;
          }
        }

        if (bDirtyLegendBox)
          SetDirtyAllLegendBoxes();
        SetDirtyAxes(false);
        this.m_iSeriesCountTicks = localChartSeriesCountTicks;
        bDirtyGraphCache = true;
      }

      // Cursors
      int countCursors = this.m_listCursors != null ? this.m_listCursors.Count : 0;
      // Cursor count changes force a rebuild, like annotations; each cursor then updates its own
      // cache.
      if (this.m_iCursorsCount != countCursors)
      {
        bDirtyGraphCache = true;
        this.m_iCursorsCount = countCursors;
      }
      IList<LineSeriesCursor> ilc = m_listCursors;
      foreach (LineSeriesCursor lStr in ilc ?? Enumerable.Empty<LineSeriesCursor>())
      {
        if (lStr != null)
          bDirtyGraphCache |= lStr.UpdateModelViewCache(this);
      }

      // Event markers
      int countMarkers = m_listChartEventMarkers != null ? m_listChartEventMarkers.Count : 0;
      // Event marker count changes are detected the same way.
      if (this.m_iYaxisMarkersCount != countMarkers)
      {
        bDirtyGraphCache = true;
        this.m_iYaxisMarkersCount = countMarkers;
      }
      IList<ChartEventMarker> ilc2 = m_listChartEventMarkers;
      foreach (ChartEventMarker lStr in ilc2 ?? Enumerable.Empty<ChartEventMarker>())
      {
        if (lStr != null)
          bDirtyGraphCache |= lStr.UpdateModelViewCache(this);
      }

      // Map modelview and cache update.
      if (m_map != null)
        bDirtyGraphCache |= m_map.UpdateModelViewCache(this);

      // The axis layout updates its cache last, after every axis, series and annotation.
      if(this.m_axisLayout != null)
      bDirtyGraphCache |= this.m_axisLayout.UpdateModelViewCache(this);

      return bDirtyGraphCache;
    }

    /// <summary>
    /// Prepare for children for entering render thread.
    /// </summary>
    internal override void PrepareForRenderThread()
    {
      // Resets derived state before rendering starts on the render thread: segment info and graph
      // rectangles first, then margins, then a reset of the axis margin sizes. After that, bars,
      // legends, axes and all annotations are dirtied, and the series are told their world
      // positions may have changed.
      base.PrepareForRenderThread();

      if (m_autoLabelLocator != null)
        m_autoLabelLocator.DisableFiguresAndClearCache();

      // If this ViewXY has aspect ratio defined
      if (m_zoomPanOptions != null && (m_zoomPanOptions.m_aspectRatio != null))
        m_zoomPanOptions.m_aspectRatio.DisableAndResetCounters();

      m_graphSegmentList = this.GetGraphSegmentInfo();
      m_allRenderingGraphRectangles = this.GetGraphRectangle().ToRenderingRectangles();

      AdjustAxesMargins();

      ResetAxisSizes();

      SetDirtyVisibleBarSeries();
      SetDirtyAllLegendBoxes();
      SetDirtyAxes(false);

      SetDirtyAnnotations(DirtySourceType.All);

      InformSeriesOfPossibleWorldPositionChanged();
    }

    /// <summary>
    /// Resets the cached sizes of all axes.
    /// </summary>
    private void ResetAxisSizes()
    {
      // Sets the cached margin size of every X and Y axis to 0; null lists are skipped, but
      // entries are expected to be non-null.
      if (m_listYAxes != null)
      {
        int yCount = m_listYAxes.Count;
        for (int i = 0; i < yCount; i++)
          m_listYAxes[i].m_fMarginSize = 0f;
      }
      if (m_listXAxes != null)
      {
        int xCount = m_listXAxes.Count;
        for (int i = 0; i < xCount; i++)
          m_listXAxes[i].m_fMarginSize = 0f;
      }
    }

    /// <summary>
    /// Releases and recreates the text item lists, so that next render loop will create the text items again.
    /// </summary>
    internal void ClearLabelCaches()
    {
      // Each of the five text item lists has its items disposed and is then replaced with a new
      // empty list. This way the next render pass refills it without null checks.
      if (m_batchToolTipDrawItems != null)
        m_batchToolTipDrawItems.DisposeItems();
      m_batchToolTipDrawItems = new List<BatchTextDrawItem>();

      if (m_dateTimeInteractiveTextTickLabels != null)
        m_dateTimeInteractiveTextTickLabels.DisposeItems();
      m_dateTimeInteractiveTextTickLabels = new List<BatchTextDrawItem>();

      if (m_textTickLabels != null)
        m_textTickLabels.DisposeItems();
      m_textTickLabels = new List<BatchTextDrawItem>();

      if (m_batchBarDrawItems != null)
        m_batchBarDrawItems.DisposeItems();
      m_batchBarDrawItems = new List<BatchTextDrawItem>();

      if (this.m_batchUserCustomDrawItems != null)
        this.m_batchUserCustomDrawItems.DisposeItems();
      this.m_batchUserCustomDrawItems = new List<BatchTextDrawItem>();
    }

    /// <summary>
    /// Cancels rectangle zoom operation. Calling this method will dissmiss zoom rectangle if it is on screen without zooming into it. This method can be useful if axis range limits are reached or custom limiting is made and it is tested mouse move zooming will not do zoom operation.
    /// </summary>
    public void CancelRectangleZooming()
    {
      // Acts only while a rectangle zoom is in progress. It sets m_cancelRectangleZooming, which
      // ZoomOutPopFromStack reads. It then frees the zoom drawing and notifies with a zero mask,
      // so only the type-based branches of the handler apply.
      if (this.ZoomPanState == ZoomPanStates.RectangleZooming)
      {
        m_cancelRectangleZooming = true;
        this.FreeZoomDrawData();
        this.ZoomPanState = ZoomPanStates.None;
        OnChildPropertyChanged(this, this, 0, "");
      }
    }

    #endregion

    #region Recovery

    /// <summary>
    /// Zooms out to previous zoom level.
    /// </summary>
    /// <remarks>
    /// Maximum number of zooms to remember can be changed by ZoomStackSize property.
    /// </remarks>
    public void ZoomOutPopFromStack()
    {
      // Pops one zoom step, a list of axis range changes. An empty list is discarded with no
      // further effect.
      if (this.m_stackZooms.Count > 0)
      {
        List<RangeChangeInfo> listChangeInfos = m_stackZooms.Pop();
        if (listChangeInfos.Count > 0)
        {
          lock (this.m_graph.EventChainSync)
          {
            this.m_graph.GraphUpdateSuspendCounter++;
          }

          // Restore previous ranges.
          foreach (RangeChangeInfo changeInfo in listChangeInfos)
          {
            // The old minimum and maximum are written straight into each recorded axis' fields, in
            // the order they were stored.
            changeInfo.Axis.m_dMinimum = changeInfo.OldMin;
            changeInfo.Axis.m_dMaximum = changeInfo.OldMax;
          }
          // After the restore, axis ranges are adjusted against the series' available minimums and
          // maximums in grow-only mode.
          this.SetAxesRangeRelatedToSeriesAvailableMinsAndMaxes_GrowOnly(this.m_listXAxes, this.m_listYAxes, false, false);

          // When rectangle zooming was cancelled, propagation to all axes and the state
          // recalculation are skipped; the flag is not cleared here.
          if (m_cancelRectangleZooming == false)
          {
            // Copies of the axis lists are passed, so the callee does not work on the live lists.
            OnAxisXPropertyChangedConveringAllAxes(m_listXAxes != null ? new List<AxisX>(m_listXAxes) : null, m_listYAxes != null ? new List<AxisY>(m_listYAxes) : null);

            RecalculateStateFromAllAxes();
          }

          lock (this.m_graph.EventChainSync)
          {
            this.m_graph.GraphUpdateSuspendCounter--;
          }

          // Other views are notified only when the cancel flag is off and zoom-out notification is
          // enabled.
          if ((m_cancelRectangleZooming == false) && m_bZoomOutNotifyAllViews)
            this.OnChildPropertyChanged(this, this, 0, "");
        }
      }
    }

    #endregion

    #region ToString

    public override string ToString()
    {
      return "ViewXY";
    }

    #endregion

    #region Helpers

    /// <summary>
    /// Finds assign axis. Detects selection state, but uses that solution for variants only in recovery case. If initic by settings.
    /// </summary>
    /// <typeparam name="T">Axis original type.</typeparam>
    /// <param name="listAxes">Axes list.</param>
    /// <param name="currSeries">Series as reference.</param>
    /// <param name="assignedAxis">Assigned axis as reference.</param>
    /// <param name="axisIndex">assign index.</param>
    /// <returns>ok/nok</returns>
    private bool GetAssignedAxis_Generic<T>(IList<T> listAxes, SeriesBaseXY currSeries, ref T assignedAxis, ref int axisIndex) where T : AxisXYBase
    {
      // Returns false for a null or empty axis list or a null series. Otherwise it returns true
      // whenever the series ends up with a resolved axis, even if nothing changed. Example: no
      // axis, index 1, three axes, so listAxes[1] is assigned. With an axis and index 0 or above,
      // the index is re-derived from that axis' position; if the axis was removed, IndexOf gives
      // -1 and false is returned. An axis with a negative index is kept as is.
      if (listAxes == null || listAxes.Count == 0 || currSeries == null)
        return false;

      int listCount = listAxes.Count;

      // Assign links
      if (assignedAxis == null && 0 <= axisIndex && axisIndex < listCount)
      {
        assignedAxis = listAxes[axisIndex];
        return true;
      }

      // Update links
      if (assignedAxis != null)
      {
        if (0 <= axisIndex) // Recovery of assign behaviour
        {
          axisIndex = listAxes.IndexOf(assignedAxis);
          if (0 <= axisIndex)
            return true;
        }
        else // Keep assigned axis
          return true;
      }
      // Assign by settings.
      else if (0 <= axisIndex && axisIndex < listCount)
      {
        assignedAxis = listAxes[currSeries.m_iAssignYAxisIndex];
        return true;
      }

      return false;
    }

    /// <summary>
    /// Assigns X and Y axes, but detects if recovery needed.
    /// </summary>
    /// <returns>Successful/not</returns>
    internal bool SetSeriesAssignedAxesGeneric()
    {
      // Each series resolves its X axis before its Y axis; the result is true if any single call
      // returned true.
      bool bChange = false;
      IList<SeriesBaseXY> list = GetAll2DSeries();
      foreach (SeriesBaseXY series in list)
      {
        bChange |= SetSeriesAssignedXAxisGeneric(series);
        bChange |= SetSeriesAssignedYAxisGeneric(series);
      }
      return bChange;
    }

    /// <summary>
    /// Assigns only X-axis.
    /// </summary>
    /// <returns>Successful/not</returns>
    internal bool SetSeriesAssignedXAxisGeneric()
    {
      bool bChange = false;
      foreach (SeriesBaseXY series in this.GetAll2DSeries())
      {
        bChange |= SetSeriesAssignedXAxisGeneric(series);
      }
      return bChange;
    }

    /// <summary>
    /// Assigns only Y-axis.
    /// </summary>
    /// <returns>Successful/not</returns>
    internal bool SetSeriesAssignedYAxisGeneric()
    {
      bool bChange = false;
      foreach (SeriesBaseXY series in this.GetAll2DSeries())
      {
        bChange |= SetSeriesAssignedYAxisGeneric(series);
      }
      return bChange;
    }

    /// <summary>
    /// Assigns X-axis to series.
    /// </summary>
    /// <param name="series">Series to update assign pointers</param>
    /// <returns>If assigned axis pointer changed.</returns>
    internal bool SetSeriesAssignedXAxisGeneric(SeriesBaseXY series)
    {
      // The series fields are passed by ref, so the helper writes the resolved axis and index
      // straight back into the series.
      return GetAssignedAxis_Generic(m_listXAxes, series, ref series.m_axisX, ref series.m_iAssignXAxisIndex);
    }

    /// <summary>
    /// Assigns Y-axis to series.
    /// </summary>
    /// <param name="series">Series to update assign pointers</param>
    /// <returns>If assigned axis pointer changed.</returns>
    internal bool SetSeriesAssignedYAxisGeneric(SeriesBaseXY series)
    {
      return GetAssignedAxis_Generic(m_listYAxes, series, ref series.m_axisY, ref series.m_iAssignYAxisIndex);
    }

    /// <summary>
    /// Resets segment state based on index if it has changed.
    /// </summary>
    /// <returns>index of missing link or -1</returns>
    internal int CreateSegmentedAxisReferences()
    {
      // Requirements: m_listYAxes not empty.
      int yAxisCount = m_listYAxes != null ? m_listYAxes.Count : 0;
      // Expects m_axisLayout and its segment list to be non-null. An empty Y axis list or segment
      // list returns -1 at once.
      if (yAxisCount <= 0)
        return -1;

      // Requirements: m_axisLayout.m_listYAxisSegments not empty.
      IList<YAxisSegment> listSteries = m_axisLayout.m_listYAxisSegments;
      int segmentCount = listSteries.Count;
      if (segmentCount <= 0)
        return -1;

      int errorIndex = -1;
      for (int i = 0; i < yAxisCount; i++)
      {
        AxisY yAxis = m_listYAxes[i];
        if (yAxis != null)
        {
          int segment = -1;

          // A segment object still in the list wins, and the stored index is synced to its
          // position. A segment object no longer in the list is cleared, and the index is tried
          // instead.
          if (yAxis.m_segmentGeneric != null)
          {
            segment = listSteries.IndexOf(yAxis.m_segmentGeneric);
            if (0 <= segment)
            {
              if (yAxis.m_iSegmentIndex != segment)
                yAxis.m_iSegmentIndex = segment;
              continue;
            }
            else
              yAxis.m_segmentGeneric = null;
          }

          // An index in range rebuilds the segment object from it; otherwise the axis is recorded
          // as unresolved. Example: with two segments, index 5 and no object, the axis index is
          // reported.
          if (0 <= yAxis.m_iSegmentIndex && yAxis.m_iSegmentIndex < segmentCount)
          {
            yAxis.m_segmentGeneric = listSteries[yAxis.m_iSegmentIndex];
            segment = yAxis.m_iSegmentIndex;
          }

          if (segment < 0)
            errorIndex = i;
        }
      }
      // Later failures overwrite earlier ones, so the highest failing axis index is returned; null
      // axes are skipped.
      return errorIndex; // missing index or -1 
    }

    //Update visual annotation links.
    internal void SetupRenderingAnnotationYAxisReferences()
    {
      // Each annotation's Y axis object is resolved from its assigned index. An out-of-range
      // index, an empty list or a null list all leave it null; X axis links are not touched here.
      IList<AxisY> list1 = m_listYAxes;
      if (list1 != null)
      {
        if (list1.Count > 0)
        {
          IList<AnnotationXY> listA = m_listAnnotations;
          foreach (AnnotationXY a in listA ?? Enumerable.Empty<AnnotationXY>())
          {
            int i = a.m_iAssignYAxisIndex;
            if (i >= 0 && i < list1.Count)
              a.m_axisY = list1[i];
            else
              a.m_axisY = null;
          }
        }
        else
        {
          IList<AnnotationXY> listA = m_listAnnotations;
          foreach (AnnotationXY a in listA ?? Enumerable.Empty<AnnotationXY>())
            a.m_axisY = null;
        }
      }
      else
      {
        IList<AnnotationXY> listA = m_listAnnotations;
        foreach (AnnotationXY a in listA ?? Enumerable.Empty<AnnotationXY>())
          a.m_axisY = null;
      }
    }


    #endregion
  }
}
