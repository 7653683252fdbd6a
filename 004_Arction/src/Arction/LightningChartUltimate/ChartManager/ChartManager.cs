/*
 * Lets several chart controls cooperate so that an XY series grabbed in one chart can be dragged
 * and dropped onto an axis of another chart. Each chart registers itself in a shared list. The
 * charts then forward series mouse-down, mouse-move and mouse-up to this class. It records the
 * grabbed series and sets drag cursors while the pointer moves. On release it hit-tests the axes
 * of the registered charts, moves the series into the target view's list for its type and raises
 * the drag events. Construction creates a background worker that can repeatedly force garbage
 * collection, then validates a license read from an embedded public key and throws if that fails.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Arction.LightningChartUltimate.Carcasses;
using Arction.LightningChartUltimate.Carcasses.Mouse;
using Arction.LightningChartUltimate.Shapes;
using Arction.LightningChartUltimate.Animations;
using Arction.LightningChartUltimate.Views;
using Arction.LightningChartUltimate.Axes;
using Arction.LightningChartUltimate.SeriesXY;
using System.Collections.Generic;
using Arction.LightningChartUltimate.LowLevel;
using System.Threading;
using System.IO;
using Arction.LightningChartUltimate;


namespace Arction.LightningChartUltimate.ChartManager
{
    /// <summary>
    /// Chart manager handles charts co-operation.
    /// </summary>
    [DescriptionAttribute("Chart manager handles charts co-operation.")]
    public sealed class ChartManager : System.ComponentModel.Component
    {
        /// <summary>
        /// Delegate for SeriesDragStarted event.
        /// </summary>
        [DescriptionAttribute("Delegate for SeriesDragStarted event.")]
		public delegate void SeriesDragStartedHandler(LightningChartUltimate chart, Arction.LightningChartUltimate.SeriesXY.SeriesBaseXY series);

        /// <summary>
        /// Delegate for SeriesDragFinished event.
        /// </summary>
        [DescriptionAttribute("Delegate for SeriesDragFinished event.")]
		public delegate void SeriesDragFinishedHandler(Arction.LightningChartUltimate.SeriesXY.SeriesBaseXY series, LightningChartUltimate sourceChart, LightningChartUltimate targetChart, Arction.LightningChartUltimate.Axes.AxisY targetYAxis);

        #region internal declarations

        /// <summary>
        /// Overall licensing info.
        /// </summary>
        private const string OVERALLLICENSE = "(From local registry)";


        /// <summary>
        /// License key String.
        /// </summary>
        private string m_strLicenseKey = "";

        /// <summary>
        /// Name of the component.
        /// </summary>
        private string m_strName = "";

        /// <summary>
        /// Used Throughout the Components Lifetime
        /// </summary>
        [NonSerialized()]
		private Arction.LightningChartUltimate.SeriesXY.SeriesBaseXY m_objGrabbedSeriesXY;
		/// <summary>
		/// Set when garbage collection is switched on while the worker is still running: the worker
		/// is cancelled first and this flag tells the completion handler to start it again; Dispose
		/// clears it.
		/// </summary>
		private bool m_bGarbageCollectRestart;

        #endregion

        #region internal variables

        /// <summary>
        /// Backing value of MemoryGarbageCollecting; it only records the requested state, while the
        /// property setter starts and stops the worker.
        /// </summary>
        internal bool m_bGarbageCollectSwitch;

        #endregion

        #region internal functions

		/// <summary>
		/// Adds a chart to the managed list; a chart that is already present is not added a second
		/// time.
		/// </summary>
		internal void RegisterChart(LightningChartUltimate chart)
        {
            if (!m_listChartsInManager.Contains(chart))
            {
                m_listChartsInManager.Add(chart);
            }
        }

		/// <summary>
		/// Removes a chart from the managed list so it no longer takes part in drag hit tests; a
		/// chart that was never registered is ignored.
		/// </summary>
		internal void UnregisterChart(LightningChartUltimate chart)
        {
            if (m_listChartsInManager.Contains(chart))
            {
                m_listChartsInManager.Remove(chart);
            }
        }

		/// <summary>
		/// Called when a series is pressed in a chart; remembers the series and its chart as the
		/// grab source and raises SeriesDragStarted. A null chart or series is ignored and no event
		/// is raised.
		/// </summary>
		internal void ChildSeriesObjectMouseDown(LightningChartUltimate chart, Arction.LightningChartUltimate.Views.ViewBase view, Arction.LightningChartUltimate.SeriesXY.SeriesBaseXY series)
        {
            if (chart != null && series != null)
            {
                m_objGrabbedSeriesXY = series;
                m_objGrabbedSeriesChart = chart;
                // With no subscriber the handler field is null and the call is skipped.
                if (m_handler_SeriesDragStarted != null)
                {
                    m_handler_SeriesDragStarted(chart, m_objGrabbedSeriesXY);
                }
            }
        }

        /// <summary>
        /// Checks if series is dropped on to another LightningChartUltimate component (drag and drop).
        /// </summary>
		internal void ChildSeriesObjectMouseUp(LightningChartUltimate chart, Arction.LightningChartUltimate.Views.ViewBase view, Arction.LightningChartUltimate.SeriesXY.SeriesBaseXY series, Point ptMouse)
        {
            // Ends a drag. It does nothing when chart or series is null. Otherwise the release
            // point is tested against the axes of every registered chart. The first axis that
            // allows series drag-drop, lies under the pointer and belongs to a different chart,
            // and whose MoveSeries call succeeds, receives the series.
            if (chart == null || series == null)
            {
                return;
            }

            // GetScreenPoint
            Point mouse_screen = chart.PointToScreen(ptMouse);

            // The release point goes to screen coordinates once, then into each chart's client
            // space; for example (10, 20) in a chart whose client origin is at screen (100, 50)
            // becomes screen (110, 70), and then (-290, 20) in a chart whose client origin is at
            // screen (400, 50).
            foreach (LightningChartUltimate componentNode in this.m_listChartsInManager)
            {
                // GetClientPoint for this control
                Point mouse_control = componentNode.PointToClient(mouse_screen);

                // Only drops that start from an XY view are handled.
                if (view is Arction.LightningChartUltimate.Views.ViewXY.ViewXY)
                {
                    // dstViewXY holds the passed-in source view and dstViewXY2 the view of the
                    // candidate target chart.
                    Arction.LightningChartUltimate.Views.ViewXY.ViewXY dstViewXY = (view as Arction.LightningChartUltimate.Views.ViewXY.ViewXY);
                    Arction.LightningChartUltimate.Views.ViewXY.ViewXY dstViewXY2 = componentNode.ViewXY;

                    // Y axes are tested before X axes, so where both cover the release point the
                    // series is attached by its Y axis.
                    int iAxisYCount = dstViewXY2.m_listYAxes.Count;
                    for (int i = 0; i < iAxisYCount; i++)
                    {
                        AxisY axisY = (AxisY)(dstViewXY2.m_listYAxes[i]);
                        if (axisY.m_bAllowSeriesDragDrop)
                        {
                            // A hit counts when the point is over the axis itself or inside its
                            // forbidden area, both in the candidate chart's client coordinates.
                            if (axisY.IsClientPointOver(mouse_control.X, mouse_control.Y) || axisY.IsClientPointInForbiddenArea(mouse_control.X, mouse_control.Y))
                            {
                                #region

                                // Dropping on an axis of the source chart does nothing; the loop
                                // just moves on to the next axis.
                                if (componentNode != chart)
                                {
                                    // MoveSeries returns false when the target view already holds
                                    // the series, or when a band is bound to the other axis kind;
                                    // the search then continues with the remaining axes and
                                    // charts.
                                    if (MoveSeries(series, dstViewXY, dstViewXY2, AxisBinding.YAxis))
                                    {
                                        // GPU-held data is released and the series' sub-objects
                                        // are re-owned by the target view before any axis index is
                                        // assigned, so the indices are set only after ownership
                                        // has moved.
                                        series.RemoveDataFromGPUMemory();
                                        series.SetSubNodeOwners(dstViewXY2);
                                        // The Y axis index becomes the position of the hit axis in
                                        // the target's Y axis list.
                                        series.AssignYAxisIndex = i;

                                        // With equal X axis counts in both views the series
                                        // re-applies its stored X axis index; otherwise it falls
                                        // back to index 0, because the stored index can exceed the
                                        // target's axis count.
                                        if (dstViewXY.m_listXAxes.Count == dstViewXY2.m_listXAxes.Count)
                                        {
                                            series.AssignXAxisIndex = series.m_iAssignXAxisIndex;
                                        }
                                        else
                                        {
                                            series.AssignXAxisIndex = 0;
                                        }

                                        // Both charts are told their data was cleared, the source
                                        // before the finished event and the target after it; the
                                        // return that follows limits each release to one move.
                                        chart.ChildPropertyChanged(this, this, ChildObjectProperties.DataCleared, "");
                                        // The source chart's own XY view is passed; the event
                                        // handler takes the new owner chart and Y axis from the
                                        // series itself.
                                        ChildSeriesObjectMouseUpEvent(chart, chart.m_viewXY, series);
                                        componentNode.ChildPropertyChanged(this, this, ChildObjectProperties.DataCleared, "");

                                        return;
                                    }
                                }

                                #endregion
                            }
                        }
                    }

                    // Reached only when no Y axis took the series; this pass mirrors the Y pass
                    // with the axis roles swapped.
                    int iAxisXCount = dstViewXY2.m_listXAxes.Count;
                    for (int i = 0; i < iAxisXCount; i++)
                    {
                        AxisX axisX = (AxisX)dstViewXY2.m_listXAxes[i];
                        if (axisX.m_bAllowSeriesDragDrop)
                        {
                            if (axisX.IsClientPointOver(mouse_control.X, mouse_control.Y) || axisX.IsClientPointInForbiddenArea(mouse_control.X, mouse_control.Y))
                            {
                                #region

                                if (componentNode != chart)
                                {
                                    if (MoveSeries(series, dstViewXY, dstViewXY2, AxisBinding.XAxis))
                                    {
                                        series.RemoveDataFromGPUMemory();
                                        series.SetSubNodeOwners(dstViewXY2);
                                        // The X axis index becomes the hit axis; the Y axis index
                                        // is kept when both views have equal Y axis counts and
                                        // reset to 0 otherwise.
                                        series.AssignXAxisIndex = i;
                                        if (dstViewXY.m_listYAxes.Count == dstViewXY2.m_listYAxes.Count)
                                        {
                                            series.AssignYAxisIndex = series.m_iAssignYAxisIndex;
                                        }
                                        else
                                        {
                                            series.AssignYAxisIndex = 0;
                                        }

                                        chart.ChildPropertyChanged(this, this, ChildObjectProperties.DataCleared, "");
                                        ChildSeriesObjectMouseUpEvent(chart, chart.m_viewXY, series);
                                        componentNode.ChildPropertyChanged(this, this, ChildObjectProperties.DataCleared, "");

                                        return;
                                    }
                                }
                                #endregion
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Moves a series from the source view's typed list to the same-type list of the
        /// destination view and returns true. It returns false when the destination already holds
        /// the series, when its type matches none of the branches, or when a band's binding does
        /// not match connectAxisTo. Types are tested in order and the first match wins, so branch
        /// order decides the list used by a series that matches more than one type.
        /// </summary>
        static private bool MoveSeries(SeriesBaseXY series, Views.ViewXY.ViewXY srcViewXY, Views.ViewXY.ViewXY dstViewXY, AxisBinding connectAxisTo)
        {
            if (series is Arction.LightningChartUltimate.SeriesXY.FreeformPointLineSeries)
            {
                Arction.LightningChartUltimate.SeriesXY.FreeformPointLineSeries serie = (series as Arction.LightningChartUltimate.SeriesXY.FreeformPointLineSeries);
                // The Contains check keeps a series from appearing twice in one list; the
                // destination is filled before the source entry is removed.
                if (!dstViewXY.m_listFreeformPointLineSeries.Contains(serie))
                {
                    dstViewXY.m_listFreeformPointLineSeries.Add(serie);
                    srcViewXY.m_listFreeformPointLineSeries.Remove(serie);
                    return true;
                }
            }
            else if (series is Arction.LightningChartUltimate.SeriesXY.PointLineSeries)
            {
                Arction.LightningChartUltimate.SeriesXY.PointLineSeries serie = (series as Arction.LightningChartUltimate.SeriesXY.PointLineSeries);
                if (!dstViewXY.m_listPointLineSeries.Contains(serie))
                {
                    dstViewXY.m_listPointLineSeries.Add(serie);
                    srcViewXY.m_listPointLineSeries.Remove(serie);
                    return true;
                }
            }
            else if (series is Arction.LightningChartUltimate.SeriesXY.SampleDataSeries)
            {
                Arction.LightningChartUltimate.SeriesXY.SampleDataSeries serie = (series as Arction.LightningChartUltimate.SeriesXY.SampleDataSeries);
                if (!dstViewXY.m_listSampleDataSeries.Contains(serie))
                {
                    dstViewXY.m_listSampleDataSeries.Add(serie);
                    srcViewXY.m_listSampleDataSeries.Remove(serie);
                    return true;
                }
            }
            else if (series is Arction.LightningChartUltimate.SeriesXY.ConstantLine)
            {
                Arction.LightningChartUltimate.SeriesXY.ConstantLine serie = (series as Arction.LightningChartUltimate.SeriesXY.ConstantLine);
                {
                    if (!dstViewXY.m_listConstantLineSeries.Contains(serie))
                    {
                        dstViewXY.m_listConstantLineSeries.Add(serie);
                        srcViewXY.m_listConstantLineSeries.Remove(serie);

                        return true;
                    }
                }
            }
            else if (series is Arction.LightningChartUltimate.SeriesXY.BarSeries)
            {
                Arction.LightningChartUltimate.SeriesXY.BarSeries serie = (series as Arction.LightningChartUltimate.SeriesXY.BarSeries);
                if (!dstViewXY.m_listBarSeries.Contains(serie))
                {
                    dstViewXY.m_listBarSeries.Add(serie);
                    srcViewXY.m_listBarSeries.Remove(serie);

                    return true;
                }
            }
            else if (series is Arction.LightningChartUltimate.SeriesXY.Band)
            {
                // A band moves only onto its own axis kind: a Y-bound band onto a Y axis, an
                // X-bound band onto an X axis; any other pairing falls through to return false and
                // leaves the band in place.
                Arction.LightningChartUltimate.SeriesXY.Band serie = (series as Arction.LightningChartUltimate.SeriesXY.Band);
                if (connectAxisTo == AxisBinding.YAxis)
                {
                    if (serie.m_enumBinding == AxisBinding.YAxis)
                    {
                        if (!dstViewXY.m_listBands.Contains(serie))
                        {
                            dstViewXY.m_listBands.Add(serie);
                            srcViewXY.m_listBands.Remove(serie);

                            return true;
                        }
                    }
                }
                else
                {
                    if (serie.m_enumBinding == AxisBinding.XAxis)
                    {
                        if (!dstViewXY.m_listBands.Contains(serie))
                        {
                            dstViewXY.m_listBands.Add(serie);
                            srcViewXY.m_listBands.Remove(serie);

                            return true;
                        }
                    }
                }
            }
            else if (series is Arction.LightningChartUltimate.SeriesXY.StockSeries)
            {
                Arction.LightningChartUltimate.SeriesXY.StockSeries serie = (series as Arction.LightningChartUltimate.SeriesXY.StockSeries);
                if (!dstViewXY.m_listStockStickSeries.Contains(serie))
                {
                    dstViewXY.m_listStockStickSeries.Add(serie);
                    srcViewXY.m_listStockStickSeries.Remove(serie);
                    return true;
                }
            }
            else if (series is Arction.LightningChartUltimate.SeriesXY.AreaSeries)
            {
                Arction.LightningChartUltimate.SeriesXY.AreaSeries serie = series as Arction.LightningChartUltimate.SeriesXY.AreaSeries;
                if (!dstViewXY.m_listAreaSeries.Contains(serie))
                {
                    dstViewXY.m_listAreaSeries.Add(serie);
                    srcViewXY.m_listAreaSeries.Remove(serie);

                    // Area, high-low and polygon series run CheckLowSeries only after they are in
                    // the destination list.
                    serie.CheckLowSeries();
                    return true;
                }
            }
            else if (series is Arction.LightningChartUltimate.SeriesXY.HighLowSeries)
            {
                Arction.LightningChartUltimate.SeriesXY.HighLowSeries serie = series as Arction.LightningChartUltimate.SeriesXY.HighLowSeries;
                if (!dstViewXY.m_listHighLowSeries.Contains(serie))
                {
                    dstViewXY.m_listHighLowSeries.Add(serie);
                    srcViewXY.m_listHighLowSeries.Remove(serie);

                    serie.CheckLowSeries();
                    return true;
                }
            }
			else if (series is Arction.LightningChartUltimate.SeriesXY.PolygonSeries)
			{
                Arction.LightningChartUltimate.SeriesXY.PolygonSeries serie = series as Arction.LightningChartUltimate.SeriesXY.PolygonSeries;
                if (!dstViewXY.m_listPolygonSeries.Contains(serie))
                {
                    dstViewXY.m_listPolygonSeries.Add(serie);
                    srcViewXY.m_listPolygonSeries.Remove(serie);

                    serie.CheckLowSeries();
                    return true;
                }
			}
			else if (series is Arction.LightningChartUltimate.SeriesXY.IntensityGridSeries)
			{
                Arction.LightningChartUltimate.SeriesXY.IntensityGridSeries serie = series as Arction.LightningChartUltimate.SeriesXY.IntensityGridSeries;
                if (!dstViewXY.m_listIntensityGridSeries.Contains(serie))
                {
                    dstViewXY.m_listIntensityGridSeries.Add(serie);
                    srcViewXY.m_listIntensityGridSeries.Remove(serie);
                    // Intensity grid and mesh series cancel their pending redraw once moved.
                    serie.CancelRedraw();
                    return true;
                }
			}
			else if (series is Arction.LightningChartUltimate.SeriesXY.IntensityMeshSeries)
			{
                Arction.LightningChartUltimate.SeriesXY.IntensityMeshSeries serie = series as Arction.LightningChartUltimate.SeriesXY.IntensityMeshSeries;
                if (!dstViewXY.m_listIntensityMeshSeries.Contains(serie))
                {
                    dstViewXY.m_listIntensityMeshSeries.Add(serie);
                    srcViewXY.m_listIntensityMeshSeries.Remove(serie);
                    serie.CancelRedraw();
                    return true;
                }
			}
            // Reached for a series type with no branch, or when a branch declined to move it; the
            // caller then keeps searching.
            return false;
        }

        /// <summary>
        /// Raises SeriesDragFinished with the chart the drag began in; when called from
        /// ChildSeriesObjectMouseUp, the owner chart and Y axis are read after the series has been
        /// reassigned to the target view.
        /// </summary>
        internal void ChildSeriesObjectMouseUpEvent(LightningChartUltimate chart, Arction.LightningChartUltimate.Views.ViewBase view, Arction.LightningChartUltimate.SeriesXY.SeriesBaseXY series)
        {
            if (m_handler_SeriesDragFinished != null)
            {
                m_handler_SeriesDragFinished(series, chart, series.OwnerChart, series.OwnerAxisY);
            }
        }

        /// <summary>
        /// Gives drag feedback while a grabbed series moves, only by setting Cursor.Current; chart
        /// contents are not changed. The pointer is checked against every registered chart, the
        /// source chart included, and the first accepting axis hit ends the search.
        /// </summary>
        internal void ChildSeriesObjectMouseMove(LightningChartUltimate chart, Arction.LightningChartUltimate.Views.ViewBase view, Arction.LightningChartUltimate.SeriesXY.SeriesBaseXY series, PointInt ptClient)
        {
            // Set when a drop-enabled Y axis is under the pointer.
            bool dropDragTargetChart = false;
            // Set when any registered chart reports the pointer over it; mouseOverChart keeps the
            // last such chart in list order.
            bool mouseOverAnotherChart = false;
            // Set when a drop-enabled X axis is under the pointer.
            bool linearAxisFrameDropDrag = false;

            LightningChartUltimate mouseOverChart = null;

            if (chart == null || series == null)
            {
                return;
            }

            foreach (LightningChartUltimate componentNode in m_listChartsInManager)
            {
                // GetClientPoint for other controls
                Point ptMouseScreen = chart.PointToScreen(new Point(ptClient.X, ptClient.Y));    // GetScreenPoint
                // Each pass converts the point through screen coordinates into this chart's client
                // space, as ChildSeriesObjectMouseUp does.
                Point ptMouseClient = componentNode.PointToClient(ptMouseScreen); // GetClientPoint for this control   

                // A later chart in the list overwrites an earlier one, so where charts overlap the
                // last registered one counts.
                if (componentNode.IsMouseOver(ptMouseClient.X, ptMouseClient.Y))
                {
                    mouseOverAnotherChart = true;
                    mouseOverChart = componentNode;
                }

				// Only charts of the XY chart type get a view to test; for others viewTest is null
				// and the type check below skips them.
				ViewBase viewTest = ((componentNode.m_chartType == ChartType.ChartSeriesXY)? componentNode.m_viewXY : null);

                if (viewTest is Arction.LightningChartUltimate.Views.ViewXY.ViewXY)
                {
                    Arction.LightningChartUltimate.Views.ViewXY.ViewXY viewXY = (viewTest as Arction.LightningChartUltimate.Views.ViewXY.ViewXY);
                    foreach (Arction.LightningChartUltimate.Axes.AxisY axisY in viewXY.m_listYAxes)
                    {
                        if (axisY.m_bAllowSeriesDragDrop)
                        {
                            if (axisY.IsClientPointOver(ptMouseClient.X, ptMouseClient.Y) || axisY.IsClientPointInForbiddenArea(ptMouseClient.X, ptMouseClient.Y))
                            {
                                // Over a Y axis an X-bound band gets the No cursor, while a
                                // Y-bound band or any other series gets the drag-drop cursor; each
                                // assignment is skipped when that cursor is already set.
                                if (series is Arction.LightningChartUltimate.SeriesXY.Band)
                                {
                                    if ((series as Arction.LightningChartUltimate.SeriesXY.Band).m_enumBinding == AxisBinding.XAxis)
                                    {
                                        if (Cursor.Current != Cursors.No)
                                        {
                                            Cursor.Current = Cursors.No;
                                        }
                                    }
                                    else if (Cursor.Current != MouseCursors.DragDrop)
                                    {
                                        Cursor.Current = MouseCursors.DragDrop;
                                    }
                                }
                                else if (Cursor.Current != MouseCursors.DragDrop)
                                {
                                    Cursor.Current = MouseCursors.DragDrop;
                                }
                                // A hit stops the axis loop and, through the check below, the
                                // chart loop too, so X axes and later charts are not tested.
                                dropDragTargetChart = true;
                                break;
                            }
                        }
                    }

                    if (dropDragTargetChart == true)
                    {
                        break;
                    }

                    foreach (Arction.LightningChartUltimate.Axes.AxisX axisX in viewXY.m_listXAxes)
                    {
                        if (axisX.m_bAllowSeriesDragDrop)
                        {
                            if (axisX.IsClientPointOver(ptMouseClient.X, ptMouseClient.Y) || axisX.IsClientPointInForbiddenArea(ptMouseClient.X, ptMouseClient.Y))
                            {
                                // Over an X axis the band cases are reversed: an X-bound band
                                // shows the hand cursor, a Y-bound band the No cursor, and other
                                // series the drag-drop cursor.
                                if (series is Arction.LightningChartUltimate.SeriesXY.Band)
                                {
                                    Arction.LightningChartUltimate.SeriesXY.Band band = (series as Arction.LightningChartUltimate.SeriesXY.Band);
                                    if (band.m_enumBinding == AxisBinding.XAxis)
                                    {
                                        if (Cursor.Current != Cursors.Hand)
                                        {
                                            Cursor.Current = Cursors.Hand;
                                        }
                                    }
                                    else if (Cursor.Current != Cursors.No)
                                    {
                                        Cursor.Current = Cursors.No;
                                    }
                                }
                                else if (Cursor.Current != MouseCursors.DragDrop)
                                {
                                    Cursor.Current = MouseCursors.DragDrop;
                                }

                                linearAxisFrameDropDrag = true;
                                break;
                            }
                        }
                    }

                    if (linearAxisFrameDropDrag == true)
                    {
                        break;
                    }
                }
            }

            // Reached only when no accepting axis was under the pointer. Over a chart other than
            // the source, every series gets the No cursor. Over the source chart, a constant line
            // shows the horizontal split cursor, a band chooses its own cursor and other series
            // get No. When no chart reports the pointer, the cursor is left as it is.
            if (dropDragTargetChart == false && linearAxisFrameDropDrag == false)
            {
                if (mouseOverAnotherChart == true && mouseOverChart != chart)
                {
                    if (series is Arction.LightningChartUltimate.SeriesXY.ConstantLine)
                    {
                        if (Cursor.Current != Cursors.No)
                        {
                            Cursor.Current = Cursors.No;
                            return;
                        }
                    }
                    else
                    {
                        if (Cursor.Current != Cursors.No)
                        {
                            Cursor.Current = Cursors.No;
                            return;
                        }
                    }
                }
                else if (mouseOverAnotherChart == true && mouseOverChart == chart)
                {
                    if (series is Arction.LightningChartUltimate.SeriesXY.ConstantLine)
                    {
                        if (Cursor.Current != Cursors.HSplit)
                        {
                            Cursor.Current = Cursors.HSplit;
                            return;
                        }
                    }
                    else if (series is Arction.LightningChartUltimate.SeriesXY.Band)
                    {
                        Arction.LightningChartUltimate.SeriesXY.Band serie = (series as Arction.LightningChartUltimate.SeriesXY.Band);
                        serie.SetProperCursor();
                        return;
                    }
                    else
                    {
                        if (Cursor.Current != Cursors.No)
                        {
                            Cursor.Current = Cursors.No;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Background thread that forces garbage collecting.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DoWorkGarbageCollectThreadLightningChart(object sender, DoWorkEventArgs e)
        {
            // Loops until cancellation is requested: a collection of all generations in Optimized
            // mode, which lets the runtime judge whether collecting is worthwhile, then a
            // three-second sleep, so a cancel takes effect after at most one sleep.
            while (!((BackgroundWorker)sender).CancellationPending)
            {
                GC.Collect(GC.MaxGeneration, GCCollectionMode.Optimized);
                Thread.Sleep(3000); //Sleeping thread that's doing garbage collection
            }
        }
        #endregion

        #region Variables

        /// <summary>
        /// Variable to keep license status.
        /// </summary>
        private Arction.Licensing.CustomLicense m_objLicenseInfo;

		/// <summary>
		/// Runs the collection loop; it is created before the license check, started only through
		/// MemoryGarbageCollecting and set to null by Dispose.
		/// </summary>
		private BackgroundWorker m_BGWorkerGarbageCollect;

        /// <summary>
        /// List containing the ChartManager components.
        /// </summary>
        internal List<LightningChartUltimate> m_listChartsInManager = new List<LightningChartUltimate>();

        #endregion

		#region NonSerializedVariables

		/// <summary>
		/// Handle to chart being set as draggeg source.
		/// </summary>
		[NonSerialized()]
		private Arction.LightningChartUltimate.ChartManager.ChartManager.SeriesDragStartedHandler m_handler_SeriesDragStarted;

        /// <summary>
        /// Handle to chart being dropped to target.
        /// </summary>
		[NonSerialized()]
		private Arction.LightningChartUltimate.ChartManager.ChartManager.SeriesDragFinishedHandler m_handler_SeriesDragFinished;

		#endregion

        #region Public methods

        /// <summary>
        /// Constructor.
        /// </summary>
        public ChartManager()
            : base()
        {
            // The key is still empty here, so validation gets an empty key and, on success,
            // LicenseKey afterwards reports the "(From local registry)" marker.
            Initialize();
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="licenseKey">License key.</param>
        public ChartManager(string licenseKey)
        {
            // The key is stored before Initialize so the license check validates this key.
            m_strLicenseKey = licenseKey;
            Initialize();
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="container">IContainer to be added to.</param>
        public ChartManager(System.ComponentModel.IContainer container)
        {
            // The component joins the container before its license is checked, so a failing check
            // throws after the container already holds it.
            container.Add(this);
            Initialize();
        }

        /// <summary>
        /// Creates the background worker and checks the license.
        /// </summary>
        private void Initialize()
        {
            // The worker is created but not started before the license check; a failed check
            // throws from the constructor.
            InitializeComponentThis();

            //license check
            if (EnsureLicense() == false)
            {
                throw (new Exception("LightningCHART ChartManager license not found."));
            }
        }

        #endregion

        #region Public properties

        /// <summary>
		/// License key String.
        /// </summary>
		[DescriptionAttribute("License key string")]
        public string LicenseKey
        {
            get
            {
                return (m_strLicenseKey);
            }
            set
            {
                // Setting a key drops the cached license and validates again; unlike construction,
                // a failed check here does not throw and leaves the cached license null.
                m_strLicenseKey = value;
                m_objLicenseInfo = null;
                EnsureLicense();
            }
        }

        /// <summary>
        /// Method for actually checking license.
        /// </summary>
        /// <returns>Returning true if license is valid.</returns>
        private bool EnsureLicense()
        {
            // The license is validated once and cached; later calls return true from the cache
            // until LicenseKey resets it.
            if (m_objLicenseInfo == null)
            {
                try
                {
                    // License key (get it from registry or from LightningChart Ultimate component).
                    string licenseKey = m_strLicenseKey;
                    // The marker value stands for no explicit key, so an empty key is passed to
                    // the checker instead.
                    if (m_strLicenseKey == OVERALLLICENSE)
                    {
                        licenseKey = "";
                    }
                    // The public key is read in full from a resource embedded in the executing
                    // assembly, found by the chart's public key path plus a fixed file name.
                    string path = LightningChartUltimate.s_strPublicKeyPath + "LightningChartUltimate.public.xml";
                    byte[] publicKeyXml;
                    using (Stream manifestResourceStream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(path))
                    {
                        using (BinaryReader binaryReader = new BinaryReader(manifestResourceStream))
                        {
                            publicKeyXml = binaryReader.ReadBytes((int)binaryReader.BaseStream.Length);
                        }
                    }

                    // A successful validation stores the license object; with an empty or null key
                    // the stored key then becomes the marker.
                    m_objLicenseInfo = Arction.Licensing.LicenseChecker.Validate(GetType(), new Arction.Licensing.LicenseInstance(this, licenseKey, base.DesignMode), publicKeyXml);
                    if (licenseKey == null || licenseKey.Length == 0)
                    {
                        m_strLicenseKey = OVERALLLICENSE;
                    }
                }
                catch (System.ComponentModel.LicenseException ex)
                {
                    // A LicenseException leaves the cached license null, so the method returns
                    // false; other exception types propagate to the caller.
                    string exMessage = ex.Message;
                }
            }

            if (m_objLicenseInfo == null)
            {
                return (false);
            }

            return (true);
        }

		/// <summary>
		/// Turning this on starts the worker. If the worker is still busy, for example while
		/// finishing an earlier cancel, it is cancelled and restarted from its completion handler
		/// instead, and the restart flag keeps that handler from being attached twice. Turning it
		/// off requests cancellation unless one is already pending.
		/// </summary>
		[DescriptionAttribute("Use separate thread for forced garbage collection. \nIncreases data drawing smoothness, but causes some extra CPU overhead.\nRecommended to be used with multi-core processors.")]
		[CategoryAttribute("ChartManager")]
		public bool MemoryGarbageCollecting
		{
			get
			{
				return m_bGarbageCollectSwitch;
			}
			set
			{
				m_bGarbageCollectSwitch = value;
				if (m_bGarbageCollectSwitch)
				{
					if (m_BGWorkerGarbageCollect.IsBusy && !m_bGarbageCollectRestart)
					{
						m_BGWorkerGarbageCollect.CancelAsync();
						m_bGarbageCollectRestart = true;
						m_BGWorkerGarbageCollect.RunWorkerCompleted += new RunWorkerCompletedEventHandler(m_BGWorkerGarbageCollect_OnWorkFinished);
					}
					else
					{
						// When the worker is busy and a restart is already pending, RunWorkerAsync
						// throws InvalidOperationException, which is discarded, so the pending
						// restart stays in place.
						try
						{
							m_BGWorkerGarbageCollect.RunWorkerAsync();
						}
						catch
						{
						}
					}
				}
				else
				{
					if (!m_BGWorkerGarbageCollect.CancellationPending)
					{
						m_BGWorkerGarbageCollect.CancelAsync();
					}
				}
			}
		}

		/// <summary>
		/// Runs when the worker finishes. It first detaches itself, which works with a new delegate
		/// instance because delegate equality compares target and method. It then starts the worker
		/// again if a restart is pending.
		/// </summary>
		void m_BGWorkerGarbageCollect_OnWorkFinished(object sender, RunWorkerCompletedEventArgs e)
		{
			m_BGWorkerGarbageCollect.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(m_BGWorkerGarbageCollect_OnWorkFinished);
			if (m_bGarbageCollectRestart)
            {
				this.m_BGWorkerGarbageCollect.RunWorkerAsync();
				this.m_bGarbageCollectRestart = false;
            }
        }

        #endregion
 
        #region Properties

        /// <summary>
        /// Name of the component.
        /// </summary>
        [DescriptionAttribute("Name of the component.")]
        public string Name
        {
            get { return m_strName; }
            set { m_strName = value; }
        }

        /// <summary>
        /// List of charts to be coordinated.
        /// Don't add items with form designer.
        /// Instead, use ChartManager property for each chart to assign the manager.
        /// </summary>
        [DescriptionAttribute("List of charts to be coordinated.\nDon't add items with form designer.\nInstead, use ChartManager property for each chart to assign the manager.")]
        [CategoryAttribute("ChartManager")]
        public List<LightningChartUltimate> Charts
        {
            // Returns the live list rather than a copy, so changes made through it skip
            // RegisterChart's duplicate check.
            get
            {
                return m_listChartsInManager;
            }
        }

        #endregion

        #region public event delegates

        /// <summary>
        /// Series dragging has started on a chart.
        /// </summary>
        [DescriptionAttribute("Series dragging has started on a chart.")]
        public event SeriesDragStartedHandler SeriesDragStarted
        {
            // Adds a handler without a lock: combine with the current value, publish through
            // CompareExchange only if the field still holds that value, and retry otherwise, so
            // concurrent add and remove calls do not lose each other's changes.
            add
            {
                SeriesDragStartedHandler tmp;
                SeriesDragStartedHandler temp_handler = m_handler_SeriesDragStarted;
                do {
                    tmp = temp_handler;
                    SeriesDragStartedHandler temp_handler_2 = (SeriesDragStartedHandler)Delegate.Combine(tmp, value);
                    temp_handler = Interlocked.CompareExchange(ref m_handler_SeriesDragStarted, temp_handler_2, tmp);
                } while (temp_handler != tmp);
            }
            remove
            {
                // Removal uses the same retry loop with Delegate.Remove; removing the last handler
                // leaves the field null.
                SeriesDragStartedHandler tmp;
                SeriesDragStartedHandler temp_handler = m_handler_SeriesDragStarted;
                do {
                    tmp = temp_handler;
                    SeriesDragStartedHandler temp_handler_2 = (SeriesDragStartedHandler)Delegate.Remove(tmp, value);
                    temp_handler = Interlocked.CompareExchange(ref m_handler_SeriesDragStarted, temp_handler_2, tmp);
                } while (temp_handler != tmp);
            }
        }

        /// <summary>
        /// Series dragging has finished on a chart.
        /// </summary>
        [DescriptionAttribute("Series dragging has finished on a chart.")]        
		public event SeriesDragFinishedHandler SeriesDragFinished
        {
            // Same lock-free add and remove scheme as SeriesDragStarted, applied to the finished
            // handler field.
            add
            {
                SeriesDragFinishedHandler tmp;
                SeriesDragFinishedHandler temp_handler = m_handler_SeriesDragFinished;
                do
                {
                    tmp = temp_handler;
                    SeriesDragFinishedHandler temp_handler_2 = (SeriesDragFinishedHandler)Delegate.Combine(tmp, value);
                    temp_handler = Interlocked.CompareExchange(ref m_handler_SeriesDragFinished, temp_handler_2, tmp);
                } while (temp_handler != tmp);
            }
            remove
            {
                SeriesDragFinishedHandler tmp;
                SeriesDragFinishedHandler temp_handler = m_handler_SeriesDragFinished;
                do {
                    tmp = temp_handler;
                    SeriesDragFinishedHandler temp_handler_2 = (SeriesDragFinishedHandler)Delegate.Remove(tmp, value);
                    temp_handler = Interlocked.CompareExchange(ref m_handler_SeriesDragFinished, temp_handler_2, tmp);
                } while (temp_handler != tmp);
            }
        }

        #endregion

        #region internal properties

        /// <summary>
        /// used Throughout the Components Lifetime.
        /// </summary>
        private LightningChartUltimate m_objGrabbedSeriesChart;

        #endregion



        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;        

        #region Dispose
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
        {
            // Managed cleanup runs only when disposing is true; the base component is disposed in
            // either case.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }

                if (m_objLicenseInfo != null)
                {
                    m_objLicenseInfo.Dispose();
                    m_objLicenseInfo = null;
                }

                if (m_BGWorkerGarbageCollect != null)
                {
					// The worker is asked to cancel and both handlers are detached before it is
					// disposed; the restart flag is cleared so no completion callback starts it
					// again.
					m_BGWorkerGarbageCollect.CancelAsync();
					m_BGWorkerGarbageCollect.DoWork -= new DoWorkEventHandler(DoWorkGarbageCollectThreadLightningChart);
					m_BGWorkerGarbageCollect.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(m_BGWorkerGarbageCollect_OnWorkFinished);
					m_bGarbageCollectRestart = false;
                    m_BGWorkerGarbageCollect.Dispose();
                    m_BGWorkerGarbageCollect = null;
                }
            } 

            base.Dispose( disposing );
		}
        /// <summary>
        /// Creates a cancellable worker and attaches its loop; starting it is left to
        /// MemoryGarbageCollecting.
        /// </summary>
        private void InitializeComponentThis()
        {
			m_BGWorkerGarbageCollect = new BackgroundWorker();
			m_BGWorkerGarbageCollect.WorkerSupportsCancellation = true;
			m_BGWorkerGarbageCollect.DoWork += new DoWorkEventHandler(DoWorkGarbageCollectThreadLightningChart);
        }
        #endregion

        /// <summary>
        /// ToString Overide.
        /// </summary>
        /// <returns>Version String.</returns>
        public override string ToString()
        {
            // Returns "ChartManager " followed by the version constant.
            return("ChartManager " + Version.STR_VERSION_CHART_MANAGER);
        }
    }
}
