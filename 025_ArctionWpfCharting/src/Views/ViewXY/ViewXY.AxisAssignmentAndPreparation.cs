/*
 * Keeps a chart view's components, axes and series consistent between frames, and releases their
 * rendering resources on teardown. The theme check walks every owned component and series, repairs
 * series-to-axis links, and reruns axis layout when axis, series, annotation, cursor or marker
 * counts differ from those stored at the previous check. A size change zeroes the stored axis
 * sizes and reruns the same chain: axis cache rebuild, layout update, then series screen
 * coordinates. Other helpers link series to axes by index, Y axes to layout segments and
 * annotations to Y axes, pop zoom history to restore old axis ranges, and compute Y axis heights
 * for layered or stacked layout.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;

using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.SeriesXY;
using Arction.Wpf.Charting.Annotations;
using Arction.Wpf.Charting.EventMarkers;
using Arction.Wpf.Charting.TypeConverters;

using Arction.RenderingEngine;
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting.Views.ViewXY
{
	public partial class ViewXY : View2D
    {
        /// <summary>
        /// Called from other internal methods on every call, to ensure that this View
        /// is up to date on certain properties, determined by View passed to this method.
        /// </summary>
        /// <param name="view">View instance, which will be checked.</param>
        internal override bool DoThemeCheck(ViewXY view)
        {
            // The result only ever gains changes through |=, so a true from any single component,
            // or any count change below, makes the whole check return true.
            bool ret = base.DoThemeCheck(view);

            //If m_autoLabelLocator is null, then initialize it
            if (m_autoLabelLocator == null)
            {
                // Creating the locator here forces a true result even when no other component
                // reports a change.
                InitializeAutoLabelLocator();

                ret = true;
            }

            //BarViewOptions
            if (m_barViewOptions != null)
            {
                ret |= m_barViewOptions.DoThemeCheck(this);
            }

            //ZoomPanOptions
            if (m_zoomPanOptions != null)
            {
                ret |= m_zoomPanOptions.DoThemeCheck(this);
            }

            // Go through Legend Boxes.
            if (m_listLegendBoxes != null)
            {
                // Each child check receives this view; its result is ORed into ret, so one changed
                // legend box is enough.
                foreach (LegendBoxXY item in m_listLegendBoxes)
                {
                    ret |= item.DoThemeCheck(this);
                }
            }

            // Go through Y Axes.
            if (m_listYAxes != null)
            {
                foreach (AxisY item in m_listYAxes)
                {
                    ret |= item.DoThemeCheck(this);
                }
            }

            // Go through X Axes.
            if (m_listXAxes != null)
            {
                foreach (AxisX item in m_listXAxes)
                {
                    ret |= item.DoThemeCheck(this);
                }
            }

            // The annotation count is compared with the count stored at the previous check, so
            // adding or removing an annotation reports a change even when every remaining
            // annotation reports none; going from 3 to 2 sets ret and stores 2.
            int newListCount = m_listAnnotations != null ? m_listAnnotations.Count : 0;
            if (m_previousAnnotationsCount != newListCount)
            {
                ret = true;
                m_previousAnnotationsCount = newListCount;
            }

            // Go through annotations.
            if (m_listAnnotations != null)
            {
                foreach (AnnotationXY item in m_listAnnotations)
                {
                    ret |= item.DoThemeCheck(this);
                }
            }

            //AutoLabelLocator
            if (m_autoLabelLocator != null)
            {
                ret |= m_autoLabelLocator.DoThemeCheck(this);
            }

            //If Y axis amount or X axis amount have changed, update axis layout!
            int newYAxisCount = m_listYAxes != null ? m_listYAxes.Count : 0;
            int newXAxisCount = m_listXAxes != null ? m_listXAxes.Count : 0;
            // A change in either axis count runs the layout chain in order: the axis cache is
            // rebuilt first so layout sees the current axes, and series screen coordinates are
            // recalculated last from that layout. Storing the new counts makes the chain run once
            // per change rather than on every check.
            if (newYAxisCount != m_iPreviousTimerRoundYAxisCount || newXAxisCount != m_iPreviousTimerRoundXAxisCount)
            {
                RecreateAxisCache();
                UpdateAxisLayout();
                CalculateSeriesScreenCoords(false);

                m_iPreviousTimerRoundYAxisCount = newYAxisCount;
                m_iPreviousTimerRoundXAxisCount = newXAxisCount;

                ret = true;

                // When a render target exists, it records the zoom state after the relayout.
                if (_renderTarget != null)
                    _renderTarget.RecordZoomState();
            }

            // The count of this series list is compared below with the count stored at the
            // previous check.
            IList<SeriesBaseXY> seriesList = GetAll2DSeries();
            int newSeriesListCount = seriesList.Count;

            foreach (SeriesBaseXY series in seriesList)
            {
                ret |= series.DoThemeCheck(this);

                // If series assign Y axis index has become -1 or an axis is null.
                if (series.m_assignedYAxis == null)
                {
                    // Writing the current index back through the AssignYAxisIndex property, not
                    // the field, runs its setter again for a series whose Y axis link is null, on
                    // every check.
                    series.AssignYAxisIndex = series.AssignYAxisIndex;
                }
                // If series has been assigned to some other axis.
                else if (series.m_assignedYAxis != null && m_listYAxes.IndexOf(series.m_assignedYAxis) < 0)
                {
                    // A linked axis no longer found in the view's Y axis list is detached by
                    // setting index -1. This branch calls IndexOf on m_listYAxes directly, so it
                    // expects that list to exist whenever a series has a linked Y axis.
                    series.AssignYAxisIndex = -1;
                }

                // If series assign X axis index has become -1 or an axis is null.
                if (series.m_assignedXAxis == null)
                {
                    series.AssignXAxisIndex = series.AssignXAxisIndex;
                }
                // If series has been assigned to some other axis.
                else if (series.m_assignedXAxis != null)
                {
                    // A null X axis list counts as index -1, so any linked X axis is detached when
                    // the view has no X axis list.
                    if ((m_listXAxes != null ? m_listXAxes.IndexOf(series.m_assignedXAxis) : -1) < 0)
                    {
                        series.AssignXAxisIndex = -1;
                    }
                }
            }

            //If series amount has changed that means a new series have been created or existing removed!
            #region Update axis layout
            if (m_iPreviousTimerRoundSeriesCount != newSeriesListCount)
            {
                // After a series count change, axis layout is rerun only when at least one legend
                // box is visible; the search stops at the first visible one. Screen coordinates
                // are recalculated either way.
                bool visibleLegendBoxies = false;

                if (m_listLegendBoxes != null)
                {
                    foreach (LegendBoxXY listItem in m_listLegendBoxes)
                    {
                        if (listItem.m_bVisible)
                        {
                            visibleLegendBoxies = true;
                            break;
                        }
                    }
                }

                if (visibleLegendBoxies)
                    UpdateAxisLayout();

                CalculateSeriesScreenCoords(false);
                m_iPreviousTimerRoundSeriesCount = newSeriesListCount;
                ret = true;
            }
            #endregion

            // Cursor and event marker counts follow the same rule as annotations: any count
            // difference from the previous check sets ret and stores the new count.
            int newListCoundCursors = m_listCursors != null ? m_listCursors.Count : 0;
            if (m_iPreviousCursorsCount != newListCoundCursors)
            {
                m_iPreviousCursorsCount = newListCoundCursors;
                ret = true;
            }

            // Go through metric cursors
            if (m_listCursors != null)
            {
                foreach (LineSeriesCursor item in m_listCursors)
                {
                    ret |= item.DoThemeCheck(this);
                }
            }

            int newListCountMarkers = m_listChartEventMarkers != null ? m_listChartEventMarkers.Count : 0;
            if (m_iPreviousChartEventMarkersCount != newListCountMarkers)
            {
                m_iPreviousChartEventMarkersCount = newListCountMarkers;
                ret = true;
            }


            if (m_listChartEventMarkers != null)
            {
                foreach (ChartEventMarker item in m_listChartEventMarkers)
                {
                    ret |= item.DoThemeCheck(this);
                }
            }

            //Map
            if (m_map != null)
            {
                // The map and the axis layout object are checked last, after series and axes have
                // been relinked above.
                ret |= m_map.DoThemeCheck(this);
            }

            if (m_axisLayout != null)
            {
                ret |= m_axisLayout.DoThemeCheck(this);
            }

            return ret;
        }

        internal override void OnSizeChangedLocal()
        {
            base.OnSizeChangedLocal();

            if (m_autoLabelLocator != null)
            {
                // Label locator state and any aspect ratio animation are reset so they start again
                // from the new size.
                m_autoLabelLocator.ResetState();
            }

            ZoomPanOptions zoomPanOptions = this.LocalZoomPanOptions;
            if (zoomPanOptions != null)
            {
                if (zoomPanOptions.m_aspectRatio != null)
                {
                    zoomPanOptions.m_aspectRatio.ResetAnimation();
                }
            }

            // Segment count and available height are recomputed first, because the layout steps
            // below read them.
            m_iActiveSegmentsCount = GetGraphSegmentInfo();
            m_iAvailableYAxesSizeForLayering = ExtensionsClass.ProducePeakValue(GetAvailableHeight());

            // Axis sizes are zeroed after the cache rebuild and before the layout check and
            // update, so the layout starts from zero rather than from the old sizes. Series screen
            // coordinates are then recalculated from the new layout, and legend boxes and the auto
            // cursor are updated last.
            RecreateAxisCache();
            ResetYAxesRange();
            CheckYAxesLayout();
            UpdateAxisLayout();
            CalculateSeriesScreenCoords(false);

            LegendBoxUpdateStructure();
            ResetAutoCursorAfterAutoScaling();
        }

        /// <summary>
        /// Reset all Y and X axes to zero size.
        /// </summary>
        private void ResetYAxesRange()
        {
            // Both Y and X axes are covered; only m_fSize is cleared, and ranges and all other
            // axis fields are left untouched.
            if (m_listYAxes != null)
            {
                for (int iLen = m_listYAxes.Count, i = 0; i < iLen; i++)
                {
                    m_listYAxes[i].m_fSize = 0;
                }
            }

            if (m_listXAxes != null)
            {
                for (int iLen = m_listXAxes.Count, i = 0; i < iLen; i++)
                {
                    m_listXAxes[i].m_fSize = 0;
                }
            }
        }

        internal void ResetBatchDrawItemList()
        {
            // Each of the five lists is passed to ClearAndDispose before being replaced, so items
            // of the old list are not simply dropped. After the call every list exists and is
            // empty, whether or not it existed before.
            if (m_batchYAxisTitleList != null)
            {
                ExtensionsClass.ClearAndDispose<BatchTextDrawItem>(m_batchYAxisTitleList);
            }
            m_batchYAxisTitleList = new List<BatchTextDrawItem>();

            if (m_batchXAxisLabelList != null)
            {
                ExtensionsClass.ClearAndDispose<BatchTextDrawItem>(m_batchXAxisLabelList);
            }
            m_batchXAxisLabelList = new List<BatchTextDrawItem>();

            if (m_batchYAxisLabelList != null)
            {
                ExtensionsClass.ClearAndDispose<BatchTextDrawItem>(m_batchYAxisLabelList);
            }
            m_batchYAxisLabelList = new List<BatchTextDrawItem>();

            if (m_batchXAxisTitleList != null)
            {
                ExtensionsClass.ClearAndDispose<BatchTextDrawItem>(m_batchXAxisTitleList);
            }
            m_batchXAxisTitleList = new List<BatchTextDrawItem>();

            if (m_batchListYAxisTextDrawItems != null)
            {
                ExtensionsClass.ClearAndDispose<BatchTextDrawItem>(m_batchListYAxisTextDrawItems);
            }
            m_batchListYAxisTextDrawItems = new List<BatchTextDrawItem>();
        }

        /// <summary>
        /// Cancel rectangle zooming operation.
        /// </summary>
        public void CancelRectangleZooming()
        {
            // Outside rectangle zooming the call does nothing.
            if (ZoomPanState == View2D.ZoomPanStateKind.RectangleZooming)
            {
                // This flag is read by ZoomOutPopFromStack, which skips view synchronization, zoom
                // reporting and its own OnMouseUp call while it is set.
                m_bForceResetZooming = true;

                FreeZoomDrawData();

                // The state is set to None before OnMouseUp below, so that call runs with no zoom
                // in progress.
                ZoomPanState = View2D.ZoomPanStateKind.None;

                //MouseUp fix - Call OnMouseUp when zooming is canceled!
                OnMouseUp(this, this, 0, "");
            }
        }

        /// <summary>
        /// Zooms back one step on history stack.
        /// </summary>
        public void ZoomOutPopFromStack()
        {
            // An empty history stack makes the call a no-op. Each stack entry holds the old
            // minimum and maximum of every axis changed by one zoom step.
            if (m_zoomHistoryStack.Count > 0)
            {
                // Pop step from zooming steps.
                List<RangeChangeInfo> rangeChangesList = m_zoomHistoryStack.Pop();

                // An entry with no range changes is popped and discarded without any relayout.
                if (rangeChangesList.Count > 0)
                {
                    // PendingUpdateCount is raised under the drawing lock before the ranges change
                    // and lowered under the same lock after relayout; the increment and decrement
                    // must stay paired.
                    lock (_renderTarget.DrawingLock)
                    {
                        _renderTarget.PendingUpdateCount++;
                    }

                    foreach (RangeChangeInfo info in rangeChangesList)
                    {
                        // Range fields are written directly, not through properties. An axis
                        // zoomed from 0..100 to 20..40 gets both 0 and 100 back before the single
                        // relayout below.
                        info.Axis.m_dRangeMinimum = info.OldMin;
                        info.Axis.m_dRangeMaximum = info.OldMax;
                    }

                    // Recalculate views.
                    UpdateAxisLayout(m_listXAxes, m_listYAxes, false, false);

                    // While a rectangle zoom is being cancelled, associated views are not
                    // synchronized and no zoom is reported.
                    if (!m_bForceResetZooming)
                    {
                        // Copies of the axis lists are passed, so the synchronization works on
                        // snapshots rather than on the view's own lists.
                        SynchronizeViewRangesWithAssociatedViews((m_listXAxes != null ? new List<AxisX>(m_listXAxes) : null), (m_listYAxes != null ? new List<AxisY>(m_listYAxes) : null));
                        ReportZooming();
                    }

                    lock (_renderTarget.DrawingLock)
                    {
                        _renderTarget.PendingUpdateCount--;
                    }

                    // A mouse-up is simulated only when no cancel is in progress and chart
                    // rendering events are enabled.
                    if (!m_bForceResetZooming && m_chartRenderingEventEnabled)
                    {
                        OnMouseUp(this, this, 0, "");
                    }
                }
            }
        }

        public override string ToString()
        {
            return Strings.ViewXY;
        }

        private bool AssignAxesHelper<A>(IList<A> axes, SeriesBaseXY series, ref A seriesAxis, ref int assignAxisIndex) where A : AxisXYBase
        {
            // No axes, an empty axis list or no series returns false and leaves the link and index
            // unchanged.
            if (axes == null || axes.Count == 0 || series == null)
                return false;

            int iAxesCount = axes.Count;

            // If there is an axis object assigned.
            if (seriesAxis == null && 0 <= assignAxisIndex && assignAxisIndex < iAxesCount)
            {
                // No axis object yet and an index in range: the axis at that index is linked.
                // Index 1 with 3 axes links the second axis and returns true.
                seriesAxis = axes[assignAxisIndex];
                return true;
            }
            else if (seriesAxis != null)
            {
                // An axis is already linked. A non-negative index is refreshed to the axis's
                // current position, so an axis moved from position 0 to 2 leaves the index at 2;
                // an axis no longer in the list stores -1 from IndexOf and falls through to false.
                // A negative index with a linked axis keeps both and returns true.
                if (0 <= assignAxisIndex)
                {
                    assignAxisIndex = axes.IndexOf(seriesAxis);
                    if (0 <= assignAxisIndex)
                    {
                        return true;
                    }
                }
                else
                {
                    return true;
                }
            }
            else if (0 <= assignAxisIndex && assignAxisIndex < iAxesCount)
            {
                seriesAxis = axes[series.m_iAssignYAxisIndex];
                return true;
            }

            // Reached with no linked axis and an index outside 0..count-1, such as -1, or after a
            // linked axis was not found.
            return false;
        }

        /// <summary>
        /// Assigns all X and Y axes for all series in this 2D view.
        /// </summary>
        /// <returns>True if one or more axes were automatically assigned to some series, otherwise false.</returns>
        internal bool AssignAllAxisToAllSeries()
        {
            // The series' X and Y results are combined with |=, which on bool does not
            // short-circuit, so both axes are attempted for every series even after ret is already
            // true.
            bool ret = false;

            // Loop the series.
            foreach (SeriesBaseXY item in GetAll2DSeries())
            {
                ret |= AssignXAxisToSeries(item);
                ret |= AssignYAxisToSeries(item);
            }

            return ret;
        }

        /// <summary>
        /// Tries to assign the X axis to the series if it's not assigned yet.
        /// </summary>
        internal bool AssignXAxisToAllSeries()
        {
            bool ret = false;

            // Loop the series.
            foreach (SeriesBaseXY item in GetAll2DSeries())
            {
                ret |= AssignXAxisToSeries(item);
            }

            return ret;
        }

        /// <summary>
        /// Tries to assign the Y axis to the series if it's not assigned yet.
        /// </summary>
        internal bool AssignYAxisToAllSeries()
        {
            bool ret = false;

            // Loop the series.
            foreach (SeriesBaseXY item in GetAll2DSeries())
            {
                ret |= AssignYAxisToSeries(item);
            }

            return ret;
        }

        internal bool AssignXAxisToSeries(SeriesBaseXY series)
        {
            // The series' own axis and index fields go by ref, so the helper updates the series'
            // link and index in place.
            return this.AssignAxesHelper<AxisX>(m_listXAxes, series, ref series.m_axisX, ref series.m_iAssignXAxisIndex);
        }

        internal bool AssignYAxisToSeries(SeriesBaseXY series)
        {
            return this.AssignAxesHelper<AxisY>(m_listYAxes, series, ref series.m_axisY, ref series.m_iAssignYAxisIndex);
        }

        /// <summary>
        /// Ensures that every Y axis is assigned to right axis layout segment.
        /// AxisLayout has own list of Y axis segments and this cross reference
        /// list is rebuilt after change. Also segment amount could have changed.
        /// </summary>
        /// <returns>If invalid segment assignments could not be repaired then index of Y axis is returned, otherwise -1 is returned.</returns>
        internal int AssignYAxisToSegment()
        {
            // No Y axes or no segments returns -1, the same value that means every axis is validly
            // assigned.
            int iAxesCount = m_listYAxes != null ? m_listYAxes.Count : 0;
            if (iAxesCount <= 0)
            {
                return -1;
            }

            // Get segment list.
            IList<YAxisSegment> yAxisLayouts = m_axisLayout.m_listYAxisSegments;
            int iSegmentCount = yAxisLayouts.Count;
            if (iSegmentCount <= 0)
            {
                return -1;
            }

            // Keeps the index of the last Y axis whose segment could not be resolved, so with
            // several invalid axes only the highest index is returned. Null axes are skipped and
            // never reported.
            int invalidAssignmentAxisIndex = -1;

            // Loop Y axes.
            for (int y = 0; y < iAxesCount; y++)
            {
                AxisY axis = m_listYAxes[y];
                if (axis != null)
                {
                    int iAssignIndex = -1;

                    // If axis layout is assigned, then check that this axis is in segment.
                    if (axis.m_segment != null)
                    {
                        // A linked segment is looked up in the segment list. If the stored index
                        // already matches its position the axis is skipped; otherwise the index is
                        // updated to that position, and a segment no longer in the list is
                        // unlinked.
                        iAssignIndex = yAxisLayouts.IndexOf(axis.m_segment);

                        if (0 <= iAssignIndex)
                        {
                            // If not assigned to right index then change the assignment.
                            if (axis.m_iSegmentIndex == iAssignIndex)
                            {
                                continue;
                            }
                            else
                            {
                                axis.m_iSegmentIndex = iAssignIndex;
                            }
                        }
                        else
                        {
                            // Not found, reset assignment.
                            axis.m_segment = null;
                        }
                    }

                    // If index is valid.
                    if (0 <= axis.m_iSegmentIndex && axis.m_iSegmentIndex < iSegmentCount)
                    {
                        // Assign.
                        axis.m_segment = yAxisLayouts[axis.m_iSegmentIndex];
                        // When no segment is linked, or it was just unlinked, the stored index
                        // decides: index 1 with 2 segments links the second segment, while an
                        // index of 2 or -1 leaves iAssignIndex at -1 and marks this axis invalid.
                        iAssignIndex = axis.m_iSegmentIndex;
                    }

                    if (iAssignIndex < 0)
                    {
                        invalidAssignmentAxisIndex = y;
                    }
                }
            }

            return invalidAssignmentAxisIndex;
        }

        internal void AssignChartComponentsAxis()
        {
            #region Y axes

            // Loop annotations.
            IList<AxisY> yAxes = m_listYAxes;

            // Each annotation's Y axis link is rebuilt from its index alone; an out-of-range
            // index, an empty axis list or a null axis list clears the link. A null annotation
            // list is replaced by an empty array, so those loops run zero times.
            if (yAxes != null)
            {
                if (yAxes.Count > 0)
                {
                    foreach (AnnotationXY item in m_listAnnotations ?? EmptyArray<AnnotationXY>.Instance)
                    {
                        int iAssignIndex = item.m_iAssignYAxisIndex;
                        if (0 <= iAssignIndex && iAssignIndex < yAxes.Count)
                        {
                            item.m_assignedYAxis = yAxes[iAssignIndex];
                        }
                        else
                        {
                            item.m_assignedYAxis = null;
                        }
                    }
                }
                else
                {
                    foreach (AnnotationXY item in m_listAnnotations ?? EmptyArray<AnnotationXY>.Instance)
                    {
                        item.m_assignedYAxis = null;
                    }
                }
            }
            else
            {
                foreach (AnnotationXY item in m_listAnnotations ?? EmptyArray<AnnotationXY>.Instance)
                {
                    item.m_assignedYAxis = null;
                }
            }

            #endregion
        }

        /// <summary>
        /// Returns the string representation of string dimensions using the specified font.
        /// </summary>
        /// <param name="text">Text.</param>
        /// <param name="font">Font.</param>
        /// <returns>String dimensions (width and height).</returns>
        public PointInt MeasureText(string text, WpfFont font)
        {
            // Without a render target the size is 0 by 0 rather than an exception.
            if (_renderTarget == null)
            {
                return new PointInt(0, 0);
            }

            return _renderTarget.MeasureText(text, font);
        }

        /// <summary>
        /// Disposes View objects.
        /// </summary>
        internal override void DisposeViewObjects()
        {
            // The base view objects are disposed first, then the objects owned by this view.
            base.DisposeViewObjects();

            #region Dispose map
            if (_renderTarget != null && m_map != null)
            {
                // A negative texture index means no texture is held. The index goes by ref, so
                // DisposeTexture can update the stored value.
                if (0 <= m_map.m_iTextureIndex)
                {
                    _renderTarget.DisposeTexture(ref m_map.m_iTextureIndex);
                }
            }
            #endregion
            #region Dispose series

            // Intensity grid.
            if (m_listIntensityGridSeries != null && m_listIntensityGridSeries.Count > 0)
            {
                foreach (IntensityGridSeries item in m_listIntensityGridSeries)
                {
                    if (item != null)
                    {
                        // Both the fill draw data and the wireframe draw data are passed by ref,
                        // so the series fields themselves are the ones disposed and set to null.
                        Arction.RenderingEngine.DrawData.DisposeAndNull(ref item.m_drawData);
                        Arction.RenderingEngine.DrawData.DisposeAndNull(ref item.m_drawDataWireframe);
                    }
                }
            }
            #endregion

            #region Dispose annotations
            // The loops from here on only release bitmap fills and symbol resources, each guarded
            // by null checks along the chain; the objects themselves stay in their lists.
            foreach (AnnotationXY item in m_listAnnotations ?? EmptyArray<AnnotationXY>.Instance)
            {
                if (item.m_fill != null && item.m_fill.m_bitmapFill != null)
                     item.m_fill.m_bitmapFill.ReleaseBitmap();
            }
            #endregion
            #region Dispose axes

            foreach (AxisX item in m_listXAxes ?? EmptyArray<AxisX>.Instance)
            {
                if (item.m_title != null && item.m_title.m_fill != null && item.m_title.m_fill.m_bitmapFill != null)
                     item.m_title.m_fill.m_bitmapFill.ReleaseBitmap();
            }

            foreach (AxisY item in m_listYAxes ?? EmptyArray<AxisY>.Instance)
            {
                if (item.m_title != null && item.m_title.m_fill != null && item.m_title.m_fill.m_bitmapFill != null)
                    item.m_title.m_fill.m_bitmapFill.ReleaseBitmap();
            }
            #endregion
            #region Dispose bands
            foreach (Band item in m_listBands ?? EmptyArray<Band>.Instance)
            {
                if (item.m_fill != null && item.m_fill.m_bitmapFill != null)
                     item.m_fill.m_bitmapFill.ReleaseBitmap();

                if (item.m_title != null && item.m_title.m_fill != null && item.m_title.m_fill.m_bitmapFill != null)
                     item.m_title.m_fill.m_bitmapFill.ReleaseBitmap();
            }
            #endregion
            #region Dispose chart event markers
            foreach (ChartEventMarker item in m_listChartEventMarkers ?? EmptyArray<ChartEventMarker>.Instance)
            {
                if (item.m_symbol != null)
                    item.m_symbol.ReleaseResources();
            }
            #endregion
            #region Dispose series

            foreach (AreaSeries item in m_listAreaSeries ?? EmptyArray<AreaSeries>.Instance)
            {
                if (item.m_title != null && item.m_title.m_fill != null && item.m_title.m_fill.m_bitmapFill != null)
                     item.m_title.m_fill.m_bitmapFill.ReleaseBitmap();
            }

            foreach (BarSeries item in m_listBarSeries ?? EmptyArray<BarSeries>.Instance)
            {
                if (item.m_fill != null && item.m_fill.m_bitmapFill != null)
                     item.m_fill.m_bitmapFill.ReleaseBitmap();

                if (item.m_title != null && item.m_title.m_fill != null && item.m_title.m_fill.m_bitmapFill != null)
                     item.m_title.m_fill.m_bitmapFill.ReleaseBitmap();
            }

            foreach (ConstantLine item in m_listConstantLineSeries ?? EmptyArray<ConstantLine>.Instance)
            {
                if (item.m_title != null && item.m_title.m_fill != null && item.m_title.m_fill.m_bitmapFill != null)
                     item.m_title.m_fill.m_bitmapFill.ReleaseBitmap();
            }

            foreach (FreeformPointLineSeries item in m_listFreeformPointLineSeries ?? EmptyArray<FreeformPointLineSeries>.Instance)
            {
                if (item.m_title != null && item.m_title.m_fill != null && item.m_title.m_fill.m_bitmapFill != null)
                     item.m_title.m_fill.m_bitmapFill.ReleaseBitmap();
            }

            foreach (HighLowSeries item in m_listHighLowSeries ?? EmptyArray<HighLowSeries>.Instance)
            {
                if (item.m_title != null && item.m_title.m_fill != null && item.m_title.m_fill.m_bitmapFill != null)
                     item.m_title.m_fill.m_bitmapFill.ReleaseBitmap();
            }

            // Intensity grid series are visited a second time here for their title fills; their
            // draw data was already released above.
            foreach (IntensityGridSeries item in m_listIntensityGridSeries ?? EmptyArray<IntensityGridSeries>.Instance)
            {
                if (item.m_title != null && item.m_title.m_fill != null && item.m_title.m_fill.m_bitmapFill != null)
                     item.m_title.m_fill.m_bitmapFill.ReleaseBitmap();
            }

            foreach (IntensityMeshSeries item in m_listIntensityMeshSeries ?? EmptyArray<IntensityMeshSeries>.Instance)
            {
                if (item.m_title != null && item.m_title.m_fill != null && item.m_title.m_fill.m_bitmapFill != null)
                     item.m_title.m_fill.m_bitmapFill.ReleaseBitmap();
            }

            foreach (LineCollection item in m_listLineCollections ?? EmptyArray<LineCollection>.Instance)
            {
                if (item.m_title != null && item.m_title.m_fill != null && item.m_title.m_fill.m_bitmapFill != null)
                     item.m_title.m_fill.m_bitmapFill.ReleaseBitmap();
            }

            foreach (PointLineSeries item in m_listPointLineSeries ?? EmptyArray<PointLineSeries>.Instance)
            {
                if (item.m_title != null && item.m_title.m_fill != null && item.m_title.m_fill.m_bitmapFill != null)
                     item.m_title.m_fill.m_bitmapFill.ReleaseBitmap();
            }

            foreach (PolygonSeries item in m_listPolygonSeries ?? EmptyArray<PolygonSeries>.Instance)
            {
                if (item.m_fill != null && item.m_fill.m_bitmapFill != null)
                     item.m_fill.m_bitmapFill.ReleaseBitmap();

                if (item.m_title != null && item.m_title.m_fill != null && item.m_title.m_fill.m_bitmapFill != null)
                     item.m_title.m_fill.m_bitmapFill.ReleaseBitmap();
            }

            foreach (SampleDataSeries item in m_listSampleDataSeries ?? EmptyArray<SampleDataSeries>.Instance)
            {
                if (item.m_title != null && item.m_title.m_fill != null && item.m_title.m_fill.m_bitmapFill != null)
                     item.m_title.m_fill.m_bitmapFill.ReleaseBitmap();
            }

            foreach (StockSeries item in m_listStockStickSeries ?? EmptyArray<StockSeries>.Instance)
            {
                if (item.m_title != null && item.m_title.m_fill != null && item.m_title.m_fill.m_bitmapFill != null)
                     item.m_title.m_fill.m_bitmapFill.ReleaseBitmap();
            }
            #endregion
        }

        /// <summary>
        /// Base function to make checks for VIEW prepare paint.
        /// </summary>
        internal override void ViewPreparePaintBase(int iVPWidth, int iVPHeight)
        {
            // Defers entirely to the base view.
            base.ViewPreparePaintBase(iVPWidth, iVPHeight);
        }

        internal bool CheckAndConfirmYAxesAndLabelSizes()
        {
            // Without a render target a theme check is run; if there is still none afterwards,
            // nothing can be laid out and false is returned.
            if (_renderTarget == null)
            {
                DoThemeCheck(this);
            }

            if (_renderTarget == null)
            {
                return false;
            }

            // Without an axis layout object, layered mode and a zero segment gap are used.
            YAxesLayout yAxisLayoutingMode = YAxesLayout.Layered;
            int iSegmentGap = 0;

            if (m_axisLayout != null)
            {
                yAxisLayoutingMode = m_axisLayout.m_YAxesLayout;
                iSegmentGap = m_axisLayout.m_iSegmentsGap;

                if (yAxisLayoutingMode == YAxesLayout.Segmented)
                {
                    // Segmented mode delegates entirely to the axis layout and returns its result.
                    return m_axisLayout.AssignSegmentParameters(this);
                }
            }

            // n is the index of the last Y axis, so no Y axes gives -1 and false. With automatic
            // legend box spacing, the cached title widths must already exist.
            int n = m_listYAxes.Count - 1;
            if (n < 0 || (m_bAutoSpaceLegendBoxes && _renderTarget.m_preparePaintCache.BatchY2AxisTitleWidth == null))
                return false;

            // Available height is render height minus the top and bottom margins minus 2, clamped
            // at zero; a height of 600 with margins 30 and 40 gives 528.
            float fY2Size = _renderTarget.m_nRenderHeight - m_iMarginTop - m_iMarginBottom - 2;

            if (fY2Size < 0)
                fY2Size = 0;

            // The first axis starts one pixel below the top margin.
            int iAxisPos = m_iMarginTop + 1;

            bool axisApplyingChanges = false;

            // In layered mode.
            if (yAxisLayoutingMode == YAxesLayout.Layered)
            {
                if (m_bAutoSpaceLegendBoxes)
                {
                    // In layered mode only the first axis's cached title and label widths are
                    // reserved, and every axis gets the same top and height.
                    fY2Size -= _renderTarget.m_preparePaintCache.BatchY2AxisTitleWidth[0];
                    fY2Size -= _renderTarget.m_preparePaintCache.BatchY2AxisLabelWidth[0];
                    iAxisPos += (int)_renderTarget.m_preparePaintCache.BatchY2AxisTitleWidth[0];
                }

                for (int i = 0; i < m_listYAxes.Count; i++)
                {
                    if (m_listYAxes[i] != null)
                    {
                        // Change flags are computed before the new values are written, so the
                        // return value says whether any axis moved or resized.
                        axisApplyingChanges |= (m_listYAxes[i].m_iScreenTop != iAxisPos);
                        axisApplyingChanges |= (m_listYAxes[i].m_fScreenHeight != fY2Size);

                        m_listYAxes[i].m_iScreenTop = iAxisPos;
                        m_listYAxes[i].m_fScreenHeight = fY2Size;
                        m_listYAxes[i].m_bValidSize = true;
                    }
                }
            }
            // In stacked mode.
            else if (yAxisLayoutingMode == YAxesLayout.Stacked)
            {
                // In stacked mode, n gaps between the n+1 axes are subtracted first, then the
                // reserved title and label widths of every axis, before the rest is split equally.
                fY2Size -= n * iSegmentGap;

                if (m_bAutoSpaceLegendBoxes)
                {
                    for (int i = 0; i <= n; i++)
                    {
                        fY2Size -= _renderTarget.m_preparePaintCache.BatchY2AxisTitleWidth[i];
                        fY2Size -= _renderTarget.m_preparePaintCache.BatchY2AxisLabelWidth[i];
                    }
                }

                // Continuing with 528 pixels, 3 axes and a gap of 10: 528 minus 20 is 508, divided
                // by 3 is 169.33, so fY2SizeAndGap is 179.33 and the whole-pixel size is 169.
                fY2Size /= m_listYAxes.Count;
                float fY2SizeAndGap = fY2Size + iSegmentGap;

                fY2Size = (int)fY2Size;
                float fY2Size_i = fY2Size;

                float fSizeSum = 0;

                for (int i = 0; i < n; i++)
                {
                    if (m_bAutoSpaceLegendBoxes)
                    {
                        iAxisPos += (int)_renderTarget.m_preparePaintCache.BatchY2AxisTitleWidth[i];
                    }

                    // Fractional pixels are handed out: when the ideal start fY2SizeAndGap times i
                    // runs more than one pixel ahead of the summed whole sizes, this axis gets one
                    // extra pixel. In the example the drift at i = 1 is only 0.33, so both axes
                    // get 169.
                    if (1 < fY2SizeAndGap * i - fSizeSum)
                    {
                        fY2Size = fY2Size_i + 1;
                    }
                    else
                    {
                        fY2Size = fY2Size_i;
                    }

                    // Once axisApplyingChanges becomes true it stays true, so every later axis is
                    // rewritten as well.
                    axisApplyingChanges |= (m_listYAxes[i].m_iScreenTop != iAxisPos);
                    axisApplyingChanges |= (m_listYAxes[i].m_fScreenHeight != fY2Size);

                    if (axisApplyingChanges)
                    {
                        m_listYAxes[i].m_iScreenTop = iAxisPos;
                        m_listYAxes[i].m_fScreenHeight = fY2Size;
                    }

                    // The next axis starts after this axis's whole-pixel height plus the gap; in
                    // the example the tops are 31, then 210, then 389.
                    iAxisPos += (int)fY2Size + iSegmentGap;
                    fSizeSum += fY2Size + iSegmentGap;

                    if (m_bAutoSpaceLegendBoxes)
                    {
                        iAxisPos += (int)_renderTarget.m_preparePaintCache.BatchY2AxisLabelWidth[i];
                    }
                }

                if (m_bAutoSpaceLegendBoxes)
                {
                    iAxisPos += (int)_renderTarget.m_preparePaintCache.BatchY2AxisTitleWidth[n];
                }

                // The last axis takes all the height left down to the bottom margin, absorbing
                // rounding: starting at 389 it gets 600 minus 40 minus 389 minus 1, which is 170.
                axisApplyingChanges |= (m_listYAxes[n].m_iScreenTop != iAxisPos);
                axisApplyingChanges |= (m_listYAxes[n].m_fScreenHeight != _renderTarget.m_nRenderHeight - m_iMarginBottom - iAxisPos - 1);

                if (axisApplyingChanges)
                {
                    m_listYAxes[n].m_iScreenTop = iAxisPos;
                    m_listYAxes[n].m_fScreenHeight = _renderTarget.m_nRenderHeight - m_iMarginBottom - iAxisPos - 1;
                    m_listYAxes[n].m_bValidSize = true;
                }

                if (m_bAutoSpaceLegendBoxes)
                {
                    // With automatic legend box spacing, the last axis also gives up its own
                    // cached label width.
                    m_listYAxes[n].m_fScreenHeight -= (int)_renderTarget.m_preparePaintCache.BatchY2AxisLabelWidth[n];
                }
            }

            // A negative height from oversized reserved widths is clamped to zero.
            if (m_listYAxes[n].m_fScreenHeight < 0)
            {
                m_listYAxes[n].m_fScreenHeight = 0;
            }

            m_listYAxes[n].m_bValidSize = true;

            return axisApplyingChanges;
        }

        internal void DoAxisXMaxMinLevelling(int iBlockSize, LightningChart.AxesLayoutMode yAxesLayout)
        {
            // The divisor sum is reset and then totals the size weights of visible X axes only;
            // hidden axes keep their previous weights and sizes.
            m_fDevisorXSum = 0f;

            if (m_listXAxes != null && 0 < m_listXAxes.Count)
            {
                for (int i = 0; i < m_listXAxes.Count; i++)
                {
                    Arction.Wpf.Charting.Axes.AxisX xAxis = m_listXAxes[i];

                    if (xAxis.m_bVisible)
                    {
                        // Weight and size are set to -1 before LevelOutAxis runs, so the call does
                        // not see the previous values.
                        xAxis.m_fSizeWeight = -1;
                        xAxis.m_fSize = -1;

                        xAxis.m_fSizeWeight = xAxis.LevelOutAxis(m_axisLayout, i, xAxis.m_dMinimum, xAxis.m_dMaximum, yAxesLayout, iBlockSize, false);
                        m_fDevisorXSum += xAxis.m_fSizeWeight;
                    }
                }
            }
        }

        internal void DoAxisYMaxMinLevelling(int iBlockSize, LightningChart.AxesLayoutMode yAxesLayout)
        {
            if (m_listYAxes != null && 0 < m_listYAxes.Count)
            {
                for (int i = 0; i < m_listYAxes.Count; i++)
                {
                    Arction.Wpf.Charting.Axes.AxisY yAxis = m_listYAxes[i];

                    if (yAxis.m_bVisible)
                    {
                        double yAxisSizeWeightNEW = 0.0;
                        // The weight returned through the out parameter is discarded; only the
                        // levelled size is stored, and hidden axes keep their previous value.
                        yAxis.m_fLevelledSize = yAxis.MaxClamper(m_axisLayout, yAxesLayout, out yAxisSizeWeightNEW);
                    }
                }
            }
        }

        protected override System.Windows.Thickness GetZoomPadding()
        {
            // Zero padding on every side.
            return default(System.Windows.Thickness);
        }

        [Category("Chart")]
        [Description("Zooming is about to start.")]
        public event BeforeZoomingEventHandler BeforeZooming;
    }
}
