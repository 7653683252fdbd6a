/*
 * Coordinates a set of registered LightningChartUltimate charts so that a series dragged on one
 * chart can be dropped onto an axis of another. Charts join and leave through Internal_AddChart
 * and Internal_RemoveChart. Internal_SeriesBeingDragged records the drag and raises
 * SeriesDragStarted. Internal_SeriesBeingDragOver only sets the mouse cursor.
 * Internal_SeriesBeingDragDropped moves the series between the ViewXY series lists and raises
 * SeriesDragFinished. Separately, a BackgroundWorker can loop forcing garbage collections while
 * MemoryGarbageCollecting is on.
 */
namespace Arction.WinForms.Charting.ChartManager
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Drawing;
	using System.Threading;
	using System.Windows.Forms;

	using Arction.WinForms.Charting;
	using Arction.WinForms.Charting.Axes;
	using Arction.WinForms.Charting.Views;
	using Arction.WinForms.Charting.Views.ViewXY;
	using Arction.WinForms.Charting.SeriesXY;
	using Arction.RenderingDefinitions;

	/// <summary>
	/// Chart manager handles charts co-operation.
	/// </summary>
	[Description("Chart manager handles charts co-operation.")]
	public sealed partial class ChartManager : Component
	{

		#region ChartManager

		#region Fields

		/// <summary>
		/// Series recorded when a drag starts, paired with DraggedFromChart. The drop and drag-over
		/// methods work from their own series argument, not from this field.
		/// </summary>
		[NonSerialized]
		internal SeriesBaseXY DraggedSeries;
		/// <summary>
		/// True while a restart of the collection loop waits for the running worker to finish
		/// cancelling. It keeps the setter from hooking a second completion handler during that
		/// wait.
		/// </summary>
		bool _bWaitingForBackgroundJobCancell = false;
		/// <summary>
		/// Backing value of MemoryGarbageCollecting. It only records the request; whether the loop
		/// runs depends on the worker.
		/// </summary>
		internal bool m_bMemoryGarbageCollecting;
		LightningChartUltimate DraggedFromChart;

		#endregion

		public ChartManager()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Registering with the designer container lets the container dispose this component along
		/// with the form. A null container throws before the worker is created.
		/// </summary>
		public ChartManager(System.ComponentModel.IContainer container)
		{
			container.Add(this);
			InitializeComponent();
		}

		void InitializeComponent()
		{
			backgroundWorker_CollectMemory_InitializeComponent();
		}

		/// <summary>
		/// Use separate thread for forced garbage collection. 
		/// Increases data drawing smoothness, but causes some extra CPU overhead.
		/// Recommended to be used with multi-core processors.
		/// </summary>
		[Description("Use separate thread for forced garbage collection. \nIncreases data drawing smoothness, but causes some extra CPU overhead.\nRecommended to be used with multi-core processors.")]
		[Category("ChartManager")]
		public bool MemoryGarbageCollecting
		{
			get
			{
				return this.m_bMemoryGarbageCollecting;
			}

			// Turning the option on starts the collection loop, and turning it off requests
			// cancellation. The loop only sees the request after its current 3 second sleep, so
			// stop and restart are asynchronous.
			set
			{
				this.m_bMemoryGarbageCollecting = value;

                if (this.m_bMemoryGarbageCollecting)
                {
                    // BackgroundWorker.RunWorkerAsync throws while IsBusy, for example when a
                    // cancelled loop is still sleeping. So the running job is cancelled and
                    // OnFinishedBackgroundWorker_CollectMemory restarts it once it completes.
                    if ((backgroundWorker_CollectMemory.IsBusy) && (!_bWaitingForBackgroundJobCancell))
                    {
                        backgroundWorker_CollectMemory.CancelAsync();
                        _bWaitingForBackgroundJobCancell = true;
                        backgroundWorker_CollectMemory.RunWorkerCompleted += new RunWorkerCompletedEventHandler(OnFinishedBackgroundWorker_CollectMemory);
                        return;
                    }
                    // Any exception from starting the worker is swallowed, so the property still
                    // reads true even if no loop started.
                    try
                    {
                        backgroundWorker_CollectMemory.RunWorkerAsync();
                    }
                    catch { }
                }
                else
                {
                    // The check avoids repeating a cancellation request that is already pending.
                    if (!backgroundWorker_CollectMemory.CancellationPending)
                    {
                        backgroundWorker_CollectMemory.CancelAsync();
                    }
                }
			}
		}

        /// <summary>
        /// Completion callback used only for the deferred restart. It unhooks itself first so each
        /// registration serves exactly one completion, then starts the loop again if a restart was
        /// requested. IsBusy is already false when RunWorkerCompleted fires, so the restart does
        /// not throw.
        /// </summary>
        void OnFinishedBackgroundWorker_CollectMemory(object sender, RunWorkerCompletedEventArgs e)
        {
            backgroundWorker_CollectMemory.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(OnFinishedBackgroundWorker_CollectMemory);

            if (_bWaitingForBackgroundJobCancell)
            {
                backgroundWorker_CollectMemory.RunWorkerAsync();
                _bWaitingForBackgroundJobCancell = false;
            }
            return;
        }

		string m_strName = "";
		/// <summary>
		/// Name of the component.
		/// </summary>
		[Description("Name of the component.")]
		public string Name
		{
			get
			{
				return m_strName;
			}
			set
			{
				m_strName = value;
			}
		}

		/// <summary>
		/// Registration order matters: drop handling tries charts in this order and acts on the
		/// first match. The Charts getter hands out this same list, so edits through it bypass the
		/// duplicate check in Internal_AddChart.
		/// </summary>
		internal List<LightningChartUltimate> m_listCharts = new List<LightningChartUltimate>();
		/// <summary>
		/// List of charts to be coordinated.
		/// Don't add items with form designer. 
		/// Instead, use ChartManager property for each chart to assign the manager.
		/// </summary>
		[Description("List of charts to be coordinated.\nDon't add items with form designer.\nInstead, use ChartManager property for each chart to assign the manager.")]
		[Category("ChartManager")]
		public List<LightningChartUltimate> Charts
		{
			get
			{
				return m_listCharts;
			}
		}

		/// <summary>
		/// Delegate for SeriesDragStarted event.
		/// </summary>
		[Description("Delegate for SeriesDragStarted event.")]
		public delegate void SeriesDragStartedHandler(LightningChartUltimate chart, SeriesBaseXY series);

		[NonSerialized]
		SeriesDragStartedHandler m_eventSeriesDragStarted;
		/// <summary>
		/// Series dragging has started on a chart.
		/// </summary>
		[Description("Series dragging has started on a chart.")]
		public event SeriesDragStartedHandler SeriesDragStarted
		{
			// Lock-free subscribe. It reads the current delegate, builds a combined one, and
			// stores it only if the field still holds the value that was read. If another thread
			// changed it meanwhile, CompareExchange returns that newer value and the loop retries
			// with it.
			add
			{
				SeriesDragStartedHandler eventOld = this.m_eventSeriesDragStarted;
				SeriesDragStartedHandler eventWas;
				do
				{
					eventWas = eventOld;
					SeriesDragStartedHandler eventNew = (SeriesDragStartedHandler)System.Delegate.Combine(eventWas, value);
					eventOld = Interlocked.CompareExchange(ref this.m_eventSeriesDragStarted, eventNew, eventWas);
				} while (eventOld != eventWas);
			}
			// Same retry loop as add, using Delegate.Remove. Removing a handler that was never
			// added leaves the invocation list unchanged.
			remove
			{
				SeriesDragStartedHandler eventOld = this.m_eventSeriesDragStarted;
				SeriesDragStartedHandler eventWas;
				do
				{
					eventWas = eventOld;
					SeriesDragStartedHandler eventNew = (SeriesDragStartedHandler)System.Delegate.Remove(eventWas, value);
					eventOld = Interlocked.CompareExchange(ref this.m_eventSeriesDragStarted, eventNew, eventWas);
				} while (eventOld != eventWas);
			}
		}

		/// <summary>
		/// Delegate for SeriesDragFinished event.
		/// </summary>
		[Description("Delegate for SeriesDragFinished event.")]
		public delegate void SeriesDragFinishedHandler(SeriesBaseXY series, LightningChartUltimate sourceChart, LightningChartUltimate targetChart, AxisY targetYAxis);

		[NonSerialized]
		SeriesDragFinishedHandler m_eventSeriesDragFinished;
		/// <summary>
		/// Series dragging has finished on a chart.
		/// </summary>
		[Description("Series dragging has finished on a chart.")]
		public event SeriesDragFinishedHandler SeriesDragFinished
		{
			// Same compare-exchange retry pattern as the SeriesDragStarted accessors, applied to
			// the finish event.
			add
			{
				SeriesDragFinishedHandler eventOld = this.m_eventSeriesDragFinished;
				SeriesDragFinishedHandler eventWas;
				do
				{
					eventWas = eventOld;
					SeriesDragFinishedHandler eventNew = (SeriesDragFinishedHandler)System.Delegate.Combine(eventWas, value);
					eventOld = Interlocked.CompareExchange(ref this.m_eventSeriesDragFinished, eventNew, eventWas);
				} while (eventOld != eventWas);
			}
			// Mirror of add: retries Delegate.Remove until the swap succeeds against an unchanged
			// field.
			remove
			{
				SeriesDragFinishedHandler eventOld = this.m_eventSeriesDragFinished;
				SeriesDragFinishedHandler eventWas;
				do
				{
					eventWas = eventOld;
					SeriesDragFinishedHandler eventNew = (SeriesDragFinishedHandler)System.Delegate.Remove(eventWas, value);
					eventOld = Interlocked.CompareExchange(ref this.m_eventSeriesDragFinished, eventNew, eventWas);
				} while (eventOld != eventWas);
			}
		}

		#endregion

		#region internal void Internal_AddChart(LightningChartUltimate chart)
		/// <summary>
		/// Adds a chart at most once. Contains is a linear scan, which is fine for a handful of
		/// charts.
		/// </summary>
		internal void Internal_AddChart(LightningChartUltimate chart)
		{
			if (!m_listCharts.Contains(chart))
			{
				m_listCharts.Add(chart);
			}
		}

		/// <summary>
		/// Removing an unregistered chart does nothing.
		/// </summary>
		internal void Internal_RemoveChart(LightningChartUltimate chart)
		{
			if (m_listCharts.Contains(chart))
			{
				m_listCharts.Remove(chart);
			}
		}
		#endregion

		#region internal void Internal_SeriesBeingDragged(LightningChartUltimate sourceChart, ViewBase viewXY, SeriesBaseXY series)
		/// <summary>
		/// A null chart or series is ignored silently and raises no event. Otherwise the drag
		/// source is remembered and SeriesDragStarted is raised synchronously on the calling
		/// thread.
		/// </summary>
		internal void Internal_SeriesBeingDragged(LightningChartUltimate sourceChart, ViewBase viewXY, SeriesBaseXY series)
		{
			if (sourceChart != null && series != null)
			{
				this.DraggedSeries = series;
				this.DraggedFromChart = sourceChart;

				if (m_eventSeriesDragStarted != null)
				{
					this.m_eventSeriesDragStarted(sourceChart, series);
				}
			}
		}
		#endregion
		#region internal void Internal_SeriesBeingDragDropped(LightningChartUltimate sourceChart, ViewBase viewXY, SeriesBaseXY series, Point p)
		/// <summary>
		/// Drop handling: finds the first registered chart other than the source with a
		/// drag-drop-enabled axis under the point, then moves the series into it. If nothing
		/// matches, the series stays where it was and no event is raised.
		/// </summary>
		internal void Internal_SeriesBeingDragDropped(LightningChartUltimate sourceChart, ViewBase viewXY, SeriesBaseXY series, Point p)
		{
			if (sourceChart == null || series == null)
			{
				return;
			}

			// p is in source client coordinates. It goes through screen space so each target can
			// hit-test in its own frame. Example: source at screen (100,50) with p=(10,20) gives
			// screen (110,70), which is client (-290,20) for a target at screen (400,50).
			Point ptScreenPos = sourceChart.PointToScreen(p);

			foreach (LightningChartUltimate targetChart in m_listCharts)
			{
				Point ptClientPos = targetChart.PointToClient(ptScreenPos);

				#region ViewXY
				// Transfers happen only when the source view is a ViewXY; other view types fall
				// through with no effect.
				if (viewXY is ViewXY)
				{
					ViewXY viewXYsource = (ViewXY)viewXY;
					ViewXY viewXYtarget = targetChart.ViewXY;

					#region YAxis

					//Check if dropped near YAxis (in YAxis area) or on it.
					int nYAxes = viewXYtarget.m_listYAxes != null ? viewXYtarget.m_listYAxes.Count : 0;
					// Y axes are tested before X axes, so a point near both takes the Y-axis path.
					for (int iAxis = 0; iAxis < nYAxes; iAxis++)
					{
						AxisY axisY = viewXYtarget.m_listYAxes[iAxis];
						//Allow drag and drop
						if (axisY.m_bAllowSeriesDragDrop)
						{
							if (axisY.Internal_MouseIsNearOrInsideAxis(ptClientPos.X, ptClientPos.Y) || axisY.HitTest(ptClientPos.X, ptClientPos.Y))
							{
								// targetChart != sourceChart is evaluated first, so a drop back
								// onto the source never reaches the converter. If the converter
								// returns false (unsupported type, already present, or wrong band
								// binding), the search continues with the next axis and chart.
								if (targetChart != sourceChart && SeriesTransfer_converter(series, viewXYsource, viewXYtarget, AxisBinding.YAxis))
								{
									// The series gets its new view and the Y axis it was dropped
									// on before the X axis index is chosen.
									series.SetAutoScrollingViewPortDuringDragDropToOtherChart(false);
									series.SetTargetViewXY(viewXYtarget);
									series.AssignYAxisIndex = iAxis;

									//The same amount of X axes?
									int nxxsource = viewXYsource.m_listXAxes != null ? viewXYsource.m_listXAxes.Count : 0;
									int nxxtarget = viewXYtarget.m_listXAxes != null ? viewXYtarget.m_listXAxes.Count : 0;
									if (nxxsource == nxxtarget)
									{
										// Re-applies the series' current X axis index through the
										// property, now that the series has a new target view.
										series.AssignXAxisIndex = series.m_iAssignXAxisIndex;
									}
									else
									{
										//Select first X axis by default
										series.AssignXAxisIndex = 0;
									}

									((IChartNotifier)sourceChart).NotifyChanged(this, this, 16u, "");

									//Raise SeriesDragFinished event.
									Internal_SeriesDragged(sourceChart, sourceChart.m_viewXY, series);

									((IChartNotifier)targetChart).NotifyChanged(this, this, 16u, "");

									// At most one transfer happens per drop; the first matching
									// axis ends the search.
									return;
								}
							}
						}
					}
					#endregion
					#region XAxis

					//Check if dropped near XAxis (in XAxis area) or on it.
					int nXAxes = viewXYtarget.m_listXAxes != null ? viewXYtarget.m_listXAxes.Count : 0;
					// X-axis counterpart of the Y-axis search, reached only when no Y axis
					// accepted the series.
					for (int iAxis = 0; iAxis < nXAxes; iAxis++)
					{
						AxisX axisX = viewXYtarget.m_listXAxes[iAxis];
						//Allow drag and drop
						if (axisX.m_bAllowSeriesDragDrop)
						{
							if (axisX.Internal_MouseIsNearOrInsideAxis(ptClientPos.X, ptClientPos.Y) || axisX.HitTest(ptClientPos.X, ptClientPos.Y))
							{
								if (targetChart != sourceChart && SeriesTransfer_converter(series, viewXYsource, viewXYtarget, AxisBinding.XAxis))
								{
									// Same sequence as the Y-axis path, with the dropped-on X axis
									// index assigned instead.
									series.SetAutoScrollingViewPortDuringDragDropToOtherChart(false);
									series.SetTargetViewXY(viewXYtarget);
									series.AssignXAxisIndex = iAxis;

									//The same amount of Y axes?
									int nyysource = viewXYsource.m_listYAxes != null ? viewXYsource.m_listYAxes.Count : 0;
									int nyytarget = viewXYtarget.m_listYAxes != null ? viewXYtarget.m_listYAxes.Count : 0;
									// Keeps the Y axis index only when both views have equal Y
									// axis counts; otherwise falls back to 0.
									if (nyysource == nyytarget)
									{
										series.AssignYAxisIndex = series.m_iAssignYAxisIndex;
									}
									else
									{
										//Select first Y axis by default
										series.AssignYAxisIndex = 0;
									}
									((IChartNotifier)sourceChart).NotifyChanged(this, this, 16u, "");

									//Raise SeriesDragFinished event.
									Internal_SeriesDragged(sourceChart, sourceChart.m_viewXY, series);

									((IChartNotifier)targetChart).NotifyChanged(this, this, 16u, "");

									return;
								}
							}
						}
					}
					#endregion
				}
				#endregion
			}
		}
		#endregion
		#region static bool SeriesTransfer_converter(SeriesBaseXY series, ViewXY viewXYsource, ViewXY viewXYtarget, AxisBinding binding)
		/// <summary>
		/// Moves the series from the source view's series list to the target view's series list.
		/// </summary>
		/// <returns>True if the series was moved.</returns>
		static bool SeriesTransfer_converter(SeriesBaseXY series, ViewXY viewXYsource, ViewXY viewXYtarget, AxisBinding binding)
		{
			// Type tests run in order and the first match decides the branch; a series of no
			// listed type returns false. Each branch adds to the target list before removing from
			// the source, and the Contains check stops the same series being listed twice.
			if (series is FreeformPointLineSeries)
			{
				FreeformPointLineSeries fpls = series as FreeformPointLineSeries;
				if (viewXYtarget.m_listFreeformPointLineSeries != null && !viewXYtarget.m_listFreeformPointLineSeries.Contains(fpls))
				{
					viewXYtarget.m_listFreeformPointLineSeries.Add(fpls);
					viewXYsource.m_listFreeformPointLineSeries.Remove(fpls);
					return true;
				}
			}
			else if (series is PointLineSeries)
			{
				PointLineSeries pls = series as PointLineSeries;
				if (!viewXYtarget.m_listPointLineSeries.Contains(pls))
				{
					viewXYtarget.m_listPointLineSeries.Add(pls);
					viewXYsource.m_listPointLineSeries.Remove(pls);
					return true;
				}
			}
			else if (series is SampleDataSeries)
			{
				SampleDataSeries sds = series as SampleDataSeries;
				if (viewXYtarget.m_listSampleDataSeries != null && !viewXYtarget.m_listSampleDataSeries.Contains(sds))
				{
					viewXYtarget.m_listSampleDataSeries.Add(sds);
					viewXYsource.m_listSampleDataSeries.Remove(sds);
					return true;
				}
			}
			else if (series is ConstantLine)
			{
				ConstantLine constantLine = series as ConstantLine;
				if (!viewXYtarget.m_listConstantLineSeries.Contains(constantLine))
				{
					viewXYtarget.m_listConstantLineSeries.Add(constantLine);
					viewXYsource.m_listConstantLineSeries.Remove(constantLine);
					return true;
				}
			}
			else if (series is BarSeries)
			{
				BarSeries barSeries = series as BarSeries;
				if (viewXYtarget.m_listBarSeries != null && !viewXYtarget.m_listBarSeries.Contains(barSeries))
				{
					viewXYtarget.m_listBarSeries.Add(barSeries);
					viewXYsource.m_listBarSeries.Remove(barSeries);
					return true;
				}
			}
			else if (series is Band)
			{
				Band band = series as Band;
				// A band moves only when its own binding matches the axis kind it was dropped on,
				// so a Y-bound band cannot land on an X axis or the reverse. Both views must also
				// have band lists.
				if (binding == AxisBinding.YAxis)
				{
					if (band.m_enumBinding == AxisBinding.YAxis)
					{
						bool bContains = viewXYtarget.m_listBands != null ? viewXYtarget.m_listBands.Contains(band) : false;
						if (viewXYtarget.m_listBands != null && viewXYsource.m_listBands != null && !bContains)
						{
							viewXYtarget.m_listBands.Add(band);
							viewXYsource.m_listBands.Remove(band);
							return true;
						}
					}
				}
				else if (band.m_enumBinding == AxisBinding.XAxis)
				{
					bool bContains = viewXYtarget.m_listBands != null ? viewXYtarget.m_listBands.Contains(band) : false;
					if (viewXYtarget.m_listBands != null && viewXYsource.m_listBands != null && !bContains)
					{
						viewXYtarget.m_listBands.Add(band);
						viewXYsource.m_listBands.Remove(band);
						return true;
					}
				}
				// Band declines with an explicit false so a rejected band never reaches the later
				// type tests.
				return false;
			}
			else if (series is StockSeries)
			{
				StockSeries stockSeries = series as StockSeries;
				if (!viewXYtarget.m_listStockStickSeries.Contains(stockSeries))
				{
					viewXYtarget.m_listStockStickSeries.Add(stockSeries);
					viewXYsource.m_listStockStickSeries.Remove(stockSeries);
					return true;
				}
			}
			else if (series is AreaSeries)
			{
				AreaSeries areaSeries = series as AreaSeries;
				if (!viewXYtarget.m_listAreaSeries.Contains(areaSeries))
				{
					viewXYtarget.m_listAreaSeries.Add(areaSeries);
					viewXYsource.m_listAreaSeries.Remove(areaSeries);
					// Area, high-low and polygon series are told their owner view changed after
					// the move.
					areaSeries.Internal_OnOwnerViewChanged();
					return true;
				}
			}
			else if (series is HighLowSeries)
			{
				HighLowSeries highLowSeries = series as HighLowSeries;
				if (!viewXYtarget.m_listHighLowSeries.Contains(highLowSeries))
				{
					viewXYtarget.m_listHighLowSeries.Add(highLowSeries);
					viewXYsource.m_listHighLowSeries.Remove(highLowSeries);
					highLowSeries.Internal_OnOwnerViewChanged();
					return true;
				}
			}
			else if (series is PolygonSeries)
			{
				PolygonSeries polygonSeries = series as PolygonSeries;
				if (viewXYtarget.m_listPolygonSeries != null && !viewXYtarget.m_listPolygonSeries.Contains(polygonSeries))
				{
					viewXYtarget.m_listPolygonSeries.Add(polygonSeries);
					viewXYsource.m_listPolygonSeries.Remove(polygonSeries);
					polygonSeries.Internal_OnOwnerViewChanged();
					return true;
				}
			}
			else if (series is IntensityGridSeries)
			{
				IntensityGridSeries gridSeries = series as IntensityGridSeries;
				if (viewXYtarget.m_listIntensityGridSeries != null && !viewXYtarget.m_listIntensityGridSeries.Contains(gridSeries))
				{
					viewXYtarget.m_listIntensityGridSeries.Add(gridSeries);
					viewXYsource.m_listIntensityGridSeries.Remove(gridSeries);
					// Intensity grid and mesh series have their geometry invalidated after the
					// move.
					gridSeries.Internal_InvalidateGeometry();
					return true;
				}
			}
			else if (series is IntensityMeshSeries)
			{
				IntensityMeshSeries meshSeries = series as IntensityMeshSeries;
				if (!viewXYtarget.m_listIntensityMeshSeries.Contains(meshSeries))
				{
					viewXYtarget.m_listIntensityMeshSeries.Add(meshSeries);
					viewXYsource.m_listIntensityMeshSeries.Remove(meshSeries);
					meshSeries.Internal_InvalidateGeometry();
					return true;
				}
			}
			return false;
		}
		#endregion
		#region internal void Internal_SeriesDragged(LightningChartUltimate sourceChart, ViewBase viewXY, SeriesBaseXY series)
		/// <summary>
		/// Raises SeriesDragFinished with the target chart and Y axis read from the series itself,
		/// not from the arguments. With no subscribers it does nothing.
		/// </summary>
		internal void Internal_SeriesDragged(LightningChartUltimate sourceChart, ViewBase viewXY, SeriesBaseXY series)
		{
			if(m_eventSeriesDragFinished != null)
			{
				m_eventSeriesDragFinished(series, sourceChart, series.TargetChart, series.TargetAxisY);
			}
		}
		#endregion
		#region internal void Internal_SeriesBeingDragOver(LightningChartUltimate sourceChart, ViewBase viewXY, SeriesBaseXY series, PointInt p)
		/// <summary>
		/// Updates mouse cursor while a series is dragged over the charts.
		/// </summary>
		/// <param name="p">Mouse point in source chart client coordinates.</param>
		internal void Internal_SeriesBeingDragOver(LightningChartUltimate sourceChart, ViewBase viewXY, SeriesBaseXY series, PointInt p)
		{
			// The flags gathered in the loop decide the fallback cursor when the pointer is over
			// no accepting axis.
			bool bMouseIsOverYAxisArea = false;
			bool bMouseIsOverXAxisArea = false;
			bool bMouseIsOverChartOtherThanSourceChart = false;
			LightningChartUltimate mouseIsOverWhichChart = null;

			if (sourceChart == null || series == null)
			{
				return;
			}

			foreach (LightningChartUltimate targetChart in m_listCharts)
			{
				//Get mouse position relative to target chart.
				Point ptClientPos;
				{
					// Same client-to-screen-to-client conversion as in the drop handler,
					// recomputed for each target chart.
					Point ptScreenPos = sourceChart.PointToScreen(new System.Drawing.Point(p.X, p.Y));

					ptClientPos = targetChart.PointToClient(ptScreenPos);
				}

				//Chart where mouse is over?
				if (targetChart.IsMouseOver(ptClientPos.X, ptClientPos.Y))
				{
					bMouseIsOverChartOtherThanSourceChart = true;
					mouseIsOverWhichChart = targetChart;
				}


				// The viewXY argument is replaced per target, so only charts whose active view is
				// ViewXY are axis-tested.
				viewXY = targetChart.m_chartType == ActiveView.ViewXY ? targetChart.m_viewXY : null;
				if (viewXY is ViewXY)
				{
					ViewXY viewXYtarget = (ViewXY)viewXY;

					#region YAxis
					if (viewXYtarget.m_listYAxes != null)
					{
						IList<AxisY> copy_list_yx = viewXYtarget.m_listYAxes;
						foreach (AxisY axisY in copy_list_yx ?? new AxisY[0])
						{
							//Allow drag and drop
							if (axisY.m_bAllowSeriesDragDrop)
							{
								//Mouse near axis?
								if (axisY.Internal_MouseIsNearOrInsideAxis(ptClientPos.X, ptClientPos.Y) || axisY.HitTest(ptClientPos.X, ptClientPos.Y))
								{
									// Near a Y axis the cursor is DragDrop for most series. An
									// X-bound band gets No, matching the converter's refusal of
									// bands on the wrong axis kind.
									if (series is ConstantLine)
									{
										// Assigning only on change avoids resetting Cursor.Current
										// on every mouse move.
										if (Cursor.Current != MouseCursors.DragDrop)
										{
											Cursor.Current = MouseCursors.DragDrop;
										}
									}
									else if (series is Band)
									{
										if (((Band)series).m_enumBinding == AxisBinding.XAxis)
										{
											if (Cursor.Current != Cursors.No)
											{
												Cursor.Current = Cursors.No;
											}
										}
										else
										{
											if (Cursor.Current != MouseCursors.DragDrop)
											{
												Cursor.Current = MouseCursors.DragDrop;
											}
										}
									}
									else
									{
										if (Cursor.Current != MouseCursors.DragDrop)
										{
											Cursor.Current = MouseCursors.DragDrop;
										}
									}
									//Exit all loops
									bMouseIsOverYAxisArea = true;
									// This break leaves only the axis loop; the flag check below
									// also ends the chart loop.
									break;
								}
							}
						}
					}
					if (bMouseIsOverYAxisArea)
					{
						break;
					}
					#endregion
					#region XAxis
					if (viewXYtarget.m_listXAxes != null)
					{
						IList<AxisX> copy_list_xx = viewXYtarget.m_listXAxes;
						foreach (AxisX axisX in copy_list_xx ?? new AxisX[0])
						{
							//Allow drag and drop
							if (axisX.m_bAllowSeriesDragDrop)
							{
								if (axisX.Internal_MouseIsNearOrInsideAxis(ptClientPos.X, ptClientPos.Y) || axisX.HitTest(ptClientPos.X, ptClientPos.Y))
								{
									if (series is ConstantLine)
									{
										if (Cursor.Current != MouseCursors.DragDrop)
										{
											Cursor.Current = MouseCursors.DragDrop;
										}
									}
									else if (series is Band)
									{
										// Near an X axis an X-bound band shows Hand and a Y-bound
										// band shows No, the reverse of the Y-axis case.
										if (((Band)series).m_enumBinding == AxisBinding.XAxis)
										{
											if (Cursor.Current != Cursors.Hand)
											{
												Cursor.Current = Cursors.Hand;
											}
										}
										else
										{
											if (Cursor.Current != Cursors.No)
											{
												Cursor.Current = Cursors.No;
											}
										}
									}
									else
									{
										if (Cursor.Current != MouseCursors.DragDrop)
										{
											Cursor.Current = MouseCursors.DragDrop;
										}
									}

									bMouseIsOverXAxisArea = true;
									break;
								}
							}
						}
					}
					if (bMouseIsOverXAxisArea)
					{
						break;
					}
					#endregion						
				}
			}

			// Fallback when no axis accepted the pointer. Over another chart every series shows
			// No. Over the source chart a ConstantLine shows HSplit, a Band picks its own cursor,
			// and others show No. Over no chart the cursor is left as it was.
			if (!bMouseIsOverYAxisArea && !bMouseIsOverXAxisArea)
			{
				//Drop on another chart?
				if (bMouseIsOverChartOtherThanSourceChart && mouseIsOverWhichChart != sourceChart)
				{
					if (series is ConstantLine)
					{
						if (Cursor.Current != Cursors.No)
						{
							Cursor.Current = Cursors.No;
						}
					}
					else
					{
						if (Cursor.Current != Cursors.No)
						{
							Cursor.Current = Cursors.No;
						}
					}
				}
					//Drop on same chart
				else if (bMouseIsOverChartOtherThanSourceChart && mouseIsOverWhichChart == sourceChart)
				{
					if (series is ConstantLine)
					{
						if (Cursor.Current != Cursors.HSplit)
						{
							Cursor.Current = Cursors.HSplit;
						}
					}
					else if (series is Band)
					{
						((Band)series).SetProperCursor();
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
		#endregion

		/// <summary>
		/// Runs on a worker thread, forcing a full optimized collection every 3 seconds.
		/// Cancellation is checked only between sleeps, so stopping can take up to about 3 seconds.
		/// The null check lets the loop end once Dispose clears the field.
		/// </summary>
		void backgroundWorker_CollectMemory_DoWork(object sender, DoWorkEventArgs e)
		{
			while (backgroundWorker_CollectMemory != null && !backgroundWorker_CollectMemory.CancellationPending)
			{
				GC.Collect(GC.MaxGeneration, GCCollectionMode.Optimized);
				Thread.Sleep(3000);
			}
		}

		public override string ToString()
		{
			return "ChartManager";
		}


		/// <summary>
		/// Cancels the loop, detaches both handlers so no restart can fire after disposal, then
		/// disposes and clears the worker before the base Component cleanup.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (this.components != null)
				{
					this.components.Dispose();
				}
				if (backgroundWorker_CollectMemory != null)
				{
					backgroundWorker_CollectMemory.CancelAsync();
					backgroundWorker_CollectMemory.DoWork -= new DoWorkEventHandler(backgroundWorker_CollectMemory_DoWork);
					backgroundWorker_CollectMemory.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(OnFinishedBackgroundWorker_CollectMemory);
					backgroundWorker_CollectMemory.Dispose();
					backgroundWorker_CollectMemory = null;
				}
			}
			base.Dispose(disposing);

		}

		private System.ComponentModel.IContainer components;
		private System.ComponentModel.BackgroundWorker backgroundWorker_CollectMemory;
		/// <summary>
		/// Builds the worker with cancellation enabled and the DoWork loop attached.
		/// RunWorkerCompleted is attached only by the MemoryGarbageCollecting setter when a restart
		/// is deferred.
		/// </summary>
		void backgroundWorker_CollectMemory_InitializeComponent()
		{
			this.backgroundWorker_CollectMemory = new System.ComponentModel.BackgroundWorker();
			// 
			// backgroundWorker_CollectMemory
			// 
			this.backgroundWorker_CollectMemory.WorkerSupportsCancellation = true;
			this.backgroundWorker_CollectMemory.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorker_CollectMemory_DoWork);
		}
	}
}
