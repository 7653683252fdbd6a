/*
 * Finds the series of a view that are bound to a given X or Y axis, releases what the view owns
 * when it is disposed, and rebuilds some runtime state after deserialization. Both axis queries
 * walk the same thirteen series lists in the same fixed order. They may fill in a series' cached
 * axes as they go, so a query can change series state. Dispose releases child collections,
 * zoom/pan options, map items and the map, nulls references, and runs the base class last.
 * HandleDeserialization is hooked to the serializer's OnDeserialized callback and recreates a
 * range-change stack and an event object before the base handling runs.
 */
namespace Arction.WinForms.Charting.Views.ViewXY
{
	public partial class ViewXY : View2D
	{
		#region Methods

		/// <summary>
		/// Get list of series having the given Y-axis assigned.
		/// </summary>
		[System.ComponentModel.Description("Get list of series having the given Y-axis assigned.")]
		public System.Collections.Generic.IList<Arction.WinForms.Charting.SeriesXY.SeriesBaseXY> GetSeriesOfAxisY(Arction.WinForms.Charting.Axes.AxisY axisY)
		{
			// The result is a new list on each call, so callers can change it without touching the
			// view's own series lists. It is empty when nothing matches.
			System.Collections.Generic.List<Arction.WinForms.Charting.SeriesXY.SeriesBaseXY> retVal = new System.Collections.Generic.List<Arction.WinForms.Charting.SeriesXY.SeriesBaseXY>();

			// Each series list is walked in a fixed order, and a null list is treated as empty.
			// Matches therefore come back grouped by type: freeform point line, point line, sample
			// data, constant lines, bars, bands, stock, area, high-low, intensity grid, intensity
			// mesh, polygon, then line collections. For example, with two point line series and
			// one bar series on axis A, the result holds the two point line series first, in list
			// order, then the bar series.
			foreach (Arction.WinForms.Charting.SeriesXY.FreeformPointLineSeries series in this.m_listFreeformPointLineSeries ?? System.Linq.Enumerable.Empty<Arction.WinForms.Charting.SeriesXY.FreeformPointLineSeries>())
			{
				// Null entries inside a list are skipped rather than compared.
				if (series != null)
				{
					// A series whose cached Y axis is still null gets its defaults filled in
					// first, so the comparison below runs against the axis it holds after
					// initialization. This means calling the query can change series state.
					if (series.mCachedAxisY == null)
						series.SetDefaultsForUninitializedFields(this);

					// The series' cached axis object is compared with the argument using ==. No
					// axis index or lookup is involved in the match.
					if (series.mCachedAxisY == axisY)
						retVal.Add(series);
				}
			}

			foreach (Arction.WinForms.Charting.SeriesXY.PointLineSeries series in this.m_listPointLineSeries ?? System.Linq.Enumerable.Empty<Arction.WinForms.Charting.SeriesXY.PointLineSeries>())
			{
				if (series != null)
				{
					if (series.mCachedAxisY == null)
						series.SetDefaultsForUninitializedFields(this);

					if (series.mCachedAxisY == axisY)
						retVal.Add(series);
				}
			}

			foreach (Arction.WinForms.Charting.SeriesXY.SampleDataSeries series in this.m_listSampleDataSeries ?? System.Linq.Enumerable.Empty<Arction.WinForms.Charting.SeriesXY.SampleDataSeries>())
			{
				if (series != null)
				{
					if (series.mCachedAxisY == null)
						series.SetDefaultsForUninitializedFields(this);

					if (series.mCachedAxisY == axisY)
						retVal.Add(series);
				}
			}

			// Constant lines, and the bands further down, are collected under the same null-list,
			// null-entry and lazy-initialization rules as the series lists.
			foreach (Arction.WinForms.Charting.SeriesXY.ConstantLine line in this.m_listConstantLineSeries ?? System.Linq.Enumerable.Empty<Arction.WinForms.Charting.SeriesXY.ConstantLine>())
			{
				if (line != null)
				{
					if (line.mCachedAxisY == null)
						line.SetDefaultsForUninitializedFields(this);

					if (line.mCachedAxisY == axisY)
						retVal.Add(line);
				}
			}

			foreach (Arction.WinForms.Charting.SeriesXY.BarSeries series in this.m_listBarSeries ?? System.Linq.Enumerable.Empty<Arction.WinForms.Charting.SeriesXY.BarSeries>())
			{
				if (series != null)
				{
					if (series.mCachedAxisY == null)
						series.SetDefaultsForUninitializedFields(this);

					if (series.mCachedAxisY == axisY)
						retVal.Add(series);
				}
			}

			foreach (Arction.WinForms.Charting.SeriesXY.Band band in this.m_listBands ?? System.Linq.Enumerable.Empty<Arction.WinForms.Charting.SeriesXY.Band>())
			{
				if (band != null)
				{
					if (band.mCachedAxisY == null)
						band.SetDefaultsForUninitializedFields(this);

					if (band.mCachedAxisY == axisY)
						retVal.Add(band);
				}
			}

			foreach (Arction.WinForms.Charting.SeriesXY.StockSeries series in this.m_listStockStickSeries ?? System.Linq.Enumerable.Empty<Arction.WinForms.Charting.SeriesXY.StockSeries>())
			{
				if (series != null)
				{
					if (series.mCachedAxisY == null)
						series.SetDefaultsForUninitializedFields(this);

					if (series.mCachedAxisY == axisY)
						retVal.Add(series);
				}
			}

			foreach (Arction.WinForms.Charting.SeriesXY.AreaSeries series in this.m_listAreaSeries ?? System.Linq.Enumerable.Empty<Arction.WinForms.Charting.SeriesXY.AreaSeries>())
			{
				if (series != null)
				{
					if (series.mCachedAxisY == null)
						series.SetDefaultsForUninitializedFields(this);

					if (series.mCachedAxisY == axisY)
						retVal.Add(series);
				}
			}

			foreach (Arction.WinForms.Charting.SeriesXY.HighLowSeries series in this.m_listHighLowSeries ?? System.Linq.Enumerable.Empty<Arction.WinForms.Charting.SeriesXY.HighLowSeries>())
			{
				if (series != null)
				{
					if (series.mCachedAxisY == null)
						series.SetDefaultsForUninitializedFields(this);

					if (series.mCachedAxisY == axisY)
						retVal.Add(series);
				}
			}

			foreach (Arction.WinForms.Charting.SeriesXY.IntensityGridSeries series in this.m_listIntensityGridSeries ?? System.Linq.Enumerable.Empty<Arction.WinForms.Charting.SeriesXY.IntensityGridSeries>())
			{
				if (series != null)
				{
					if (series.mCachedAxisY == null)
						series.SetDefaultsForUninitializedFields(this);

					if (series.mCachedAxisY == axisY)
						retVal.Add(series);
				}
			}

			foreach (Arction.WinForms.Charting.SeriesXY.IntensityMeshSeries series in this.m_listIntensityMeshSeries ?? System.Linq.Enumerable.Empty<Arction.WinForms.Charting.SeriesXY.IntensityMeshSeries>())
			{
				if (series != null)
				{
					if (series.mCachedAxisY == null)
						series.SetDefaultsForUninitializedFields(this);

					if (series.mCachedAxisY == axisY)
						retVal.Add(series);
				}
			}

			foreach (Arction.WinForms.Charting.SeriesXY.PolygonSeries series in this.m_listPolygonSeries ?? System.Linq.Enumerable.Empty<Arction.WinForms.Charting.SeriesXY.PolygonSeries>())
			{
				if (series != null)
				{
					if (series.mCachedAxisY == null)
						series.SetDefaultsForUninitializedFields(this);

					if (series.mCachedAxisY == axisY)
						retVal.Add(series);
				}
			}

			foreach (Arction.WinForms.Charting.SeriesXY.LineCollection series in this.m_listLineCollections ?? System.Linq.Enumerable.Empty<Arction.WinForms.Charting.SeriesXY.LineCollection>())
			{
				if (series != null)
				{
					if (series.mCachedAxisY == null)
						series.SetDefaultsForUninitializedFields(this);

					if (series.mCachedAxisY == axisY)
						retVal.Add(series);
				}
			}

			return retVal;
		}

		/// <summary>
		/// Get list of series having the given X-axis assigned.
		/// </summary>
		[System.ComponentModel.Description("Get list of series having the given X-axis assigned.")]
		public System.Collections.Generic.IList<Arction.WinForms.Charting.SeriesXY.SeriesBaseXY> GetSeriesOfAxisX(Arction.WinForms.Charting.Axes.AxisX axisX)
		{
			// Mirrors GetSeriesOfAxisY using the X-axis cache. It uses the same lists in the same
			// order, skips null lists and entries the same way, and initializes series whose
			// cached X axis is null.
			System.Collections.Generic.List<Arction.WinForms.Charting.SeriesXY.SeriesBaseXY> retVal = new System.Collections.Generic.List<Arction.WinForms.Charting.SeriesXY.SeriesBaseXY>();

			foreach (Arction.WinForms.Charting.SeriesXY.FreeformPointLineSeries series in this.m_listFreeformPointLineSeries ?? System.Linq.Enumerable.Empty<Arction.WinForms.Charting.SeriesXY.FreeformPointLineSeries>())
			{
				if (series != null)
				{
					// Without this initialization, a series whose X cache is still null could
					// never equal a non-null axisX and would be left out of the result.
					if (series.mCachedAxisX == null)
						series.SetDefaultsForUninitializedFields(this);

					if (series.mCachedAxisX == axisX)
						retVal.Add(series);
				}
			}

			foreach (Arction.WinForms.Charting.SeriesXY.PointLineSeries series in this.m_listPointLineSeries ?? System.Linq.Enumerable.Empty<Arction.WinForms.Charting.SeriesXY.PointLineSeries>())
			{
				if (series != null)
				{
					if (series.mCachedAxisX == null)
						series.SetDefaultsForUninitializedFields(this);

					if (series.mCachedAxisX == axisX)
						retVal.Add(series);
				}
			}

			foreach (Arction.WinForms.Charting.SeriesXY.SampleDataSeries series in this.m_listSampleDataSeries ?? System.Linq.Enumerable.Empty<Arction.WinForms.Charting.SeriesXY.SampleDataSeries>())
			{
				if (series != null)
				{
					if (series.mCachedAxisX == null)
						series.SetDefaultsForUninitializedFields(this);

					if (series.mCachedAxisX == axisX)
						retVal.Add(series);
				}
			}

			foreach (Arction.WinForms.Charting.SeriesXY.ConstantLine line in this.m_listConstantLineSeries ?? System.Linq.Enumerable.Empty<Arction.WinForms.Charting.SeriesXY.ConstantLine>())
			{
				if (line != null)
				{
					if (line.mCachedAxisX == null)
						line.SetDefaultsForUninitializedFields(this);

					if (line.mCachedAxisX == axisX)
						retVal.Add(line);
				}
			}

			foreach (Arction.WinForms.Charting.SeriesXY.BarSeries series in this.m_listBarSeries ?? System.Linq.Enumerable.Empty<Arction.WinForms.Charting.SeriesXY.BarSeries>())
			{
				if (series != null)
				{
					if (series.mCachedAxisX == null)
						series.SetDefaultsForUninitializedFields(this);

					if (series.mCachedAxisX == axisX)
						retVal.Add(series);
				}
			}

			foreach (Arction.WinForms.Charting.SeriesXY.Band band in this.m_listBands ?? System.Linq.Enumerable.Empty<Arction.WinForms.Charting.SeriesXY.Band>())
			{
				if (band != null)
				{
					if (band.mCachedAxisX == null)
						band.SetDefaultsForUninitializedFields(this);

					if (band.mCachedAxisX == axisX)
						retVal.Add(band);
				}
			}

			foreach (Arction.WinForms.Charting.SeriesXY.StockSeries series in this.m_listStockStickSeries ?? System.Linq.Enumerable.Empty<Arction.WinForms.Charting.SeriesXY.StockSeries>())
			{
				if (series != null)
				{
					if (series.mCachedAxisX == null)
						series.SetDefaultsForUninitializedFields(this);

					if (series.mCachedAxisX == axisX)
						retVal.Add(series);
				}
			}

			foreach (Arction.WinForms.Charting.SeriesXY.AreaSeries series in this.m_listAreaSeries ?? System.Linq.Enumerable.Empty<Arction.WinForms.Charting.SeriesXY.AreaSeries>())
			{
				if (series != null)
				{
					if (series.mCachedAxisX == null)
						series.SetDefaultsForUninitializedFields(this);

					if (series.mCachedAxisX == axisX)
						retVal.Add(series);
				}
			}

			foreach (Arction.WinForms.Charting.SeriesXY.HighLowSeries series in this.m_listHighLowSeries ?? System.Linq.Enumerable.Empty<Arction.WinForms.Charting.SeriesXY.HighLowSeries>())
			{
				if (series != null)
				{
					if (series.mCachedAxisX == null)
						series.SetDefaultsForUninitializedFields(this);

					if (series.mCachedAxisX == axisX)
						retVal.Add(series);
				}
			}

			foreach (Arction.WinForms.Charting.SeriesXY.IntensityGridSeries series in this.m_listIntensityGridSeries ?? System.Linq.Enumerable.Empty<Arction.WinForms.Charting.SeriesXY.IntensityGridSeries>())
			{
				if (series != null)
				{
					if (series.mCachedAxisX == null)
						series.SetDefaultsForUninitializedFields(this);

					if (series.mCachedAxisX == axisX)
						retVal.Add(series);
				}
			}

			foreach (Arction.WinForms.Charting.SeriesXY.IntensityMeshSeries series in this.m_listIntensityMeshSeries ?? System.Linq.Enumerable.Empty<Arction.WinForms.Charting.SeriesXY.IntensityMeshSeries>())
			{
				if (series != null)
				{
					if (series.mCachedAxisX == null)
						series.SetDefaultsForUninitializedFields(this);

					if (series.mCachedAxisX == axisX)
						retVal.Add(series);
				}
			}

			foreach (Arction.WinForms.Charting.SeriesXY.PolygonSeries series in this.m_listPolygonSeries ?? System.Linq.Enumerable.Empty<Arction.WinForms.Charting.SeriesXY.PolygonSeries>())
			{
				if (series != null)
				{
					if (series.mCachedAxisX == null)
						series.SetDefaultsForUninitializedFields(this);

					if (series.mCachedAxisX == axisX)
						retVal.Add(series);
				}
			}

			foreach (Arction.WinForms.Charting.SeriesXY.LineCollection series in this.m_listLineCollections ?? System.Linq.Enumerable.Empty<Arction.WinForms.Charting.SeriesXY.LineCollection>())
			{
				if (series != null)
				{
					if (series.mCachedAxisX == null)
						series.SetDefaultsForUninitializedFields(this);

					if (series.mCachedAxisX == axisX)
						retVal.Add(series);
				}
			}

			return retVal;
		}

		#endregion


		#region Disposing

		/// <summary>
		/// Implementator of IDisposable.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// disposing is true for an explicit Dispose call and false when run from a finalizer.
			// Owned managed objects are disposed only in the first case, because during
			// finalization they may already have been finalized.
			if (disposing)
			{
				this.WT = null;
				
				// Each owned series, axis and annotation list has its items disposed and is then
				// cleared. The null checks let Dispose run when a list was never created.
				if (this.m_listBands != null)
					ExtensionsClass.DisposeAllAndClear(this.m_listBands);
				if (this.m_listAreaSeries != null)
					ExtensionsClass.DisposeAllAndClear(this.m_listAreaSeries);
				if (this.m_listBarSeries != null)
					ExtensionsClass.DisposeAllAndClear(this.m_listBarSeries);
				if (this.m_listConstantLineSeries != null)
					ExtensionsClass.DisposeAllAndClear(this.m_listConstantLineSeries);
				if (this.m_listFreeformPointLineSeries != null)
					ExtensionsClass.DisposeAllAndClear(this.m_listFreeformPointLineSeries);
				if (this.m_listHighLowSeries != null)
					ExtensionsClass.DisposeAllAndClear(this.m_listHighLowSeries);
				if (this.m_listIntensityGridSeries != null)
					ExtensionsClass.DisposeAllAndClear(this.m_listIntensityGridSeries);
				if (this.m_listIntensityMeshSeries != null)
					ExtensionsClass.DisposeAllAndClear(this.m_listIntensityMeshSeries);
				if (this.m_listLineCollections != null)
					ExtensionsClass.DisposeAllAndClear(this.m_listLineCollections);
				if (this.m_listPointLineSeries != null)
					ExtensionsClass.DisposeAllAndClear(this.m_listPointLineSeries);
				if (this.m_listPolygonSeries != null)
					ExtensionsClass.DisposeAllAndClear(this.m_listPolygonSeries);
				if (this.m_listSampleDataSeries != null)
					ExtensionsClass.DisposeAllAndClear(this.m_listSampleDataSeries);
				if (this.m_listStockStickSeries != null)
					ExtensionsClass.DisposeAllAndClear(this.m_listStockStickSeries);
				if (this.m_listXAxes != null)
					ExtensionsClass.DisposeAllAndClear(this.m_listXAxes);
				if (this.m_listYAxes != null)
					ExtensionsClass.DisposeAllAndClear(this.m_listYAxes);
				if (this.m_listAnnotations != null)
					ExtensionsClass.DisposeAllAndClear(this.m_listAnnotations);

				if (this.m_zoomPanOptions != null)
					this.m_zoomPanOptions.Dispose();

				// MapItem arrays held in FU are handed back to the map through ReturnClone before
				// the map is disposed, so the map still exists when it receives them. Null inner
				// arrays are skipped. FU is only dropped here when a map is present.
				if (this.m_map != null && this.FU != null)
				{
					foreach (Arction.WinForms.Charting.Maps.MapItem[] it1 in this.FU)
					{
						if (it1 != null)
						{
							foreach (Arction.WinForms.Charting.Maps.MapItem it2 in it1)
							{
								this.m_map.ReturnClone(it2);
							}
						}
					}

					this.FU = null;
				}

				if (this.m_map != null)
					this.m_map.Dispose();

				// BU goes through ClearAndDisposeAll, a different helper from the
				// DisposeAllAndClear used for the other collections here.
				if (this.BU != null)
					ExtensionsClass.ClearAndDisposeAll(this.BU);

				ExtensionsClass.DisposeAllAndClear(this.m_listLegendBoxes);

				if (this.m_autoLabelLocator != null)
					this.m_autoLabelLocator.Dispose();

				if (this.m_axisLayout != null)
					this.m_axisLayout.Dispose();

				if (this.m_barViewOptions != null)
					this.m_barViewOptions.Dispose();

				if (this.ST != null)
					ExtensionsClass.DisposeAllAndClear(this.ST);

				if (this.m_listChartEventMarkers != null)
					ExtensionsClass.DisposeAllAndClear(this.m_listChartEventMarkers);

				if (this.m_listCursors != null)
					ExtensionsClass.DisposeAllAndClear(this.m_listCursors);

				if (this.RT != null)
					ExtensionsClass.DisposeAllAndClear(this.RT);

				if (this.QT != null)
					ExtensionsClass.DisposeAllAndClear(this.QT);

				if (this.PT != null)
					ExtensionsClass.DisposeAllAndClear(this.PT);

				if (this.mListGridLinesAxisBatchText != null)
					ExtensionsClass.DisposeAllAndClear(this.mListGridLinesAxisBatchText);
			}

			// These references are set to null whether or not disposing is true, so the view stops
			// holding them on both the explicit and the finalizer path.
			this.ST = null;
			this.RT = null;
			this.QT = null;
			this.PT = null;

			this.m_autoLabelLocator = null;
			this.m_axisLayout = null;
			this.m_barViewOptions = null;
			this.IU = null;
			this.OU = null;
			this.NU = null;
			// The legend box list itself is dropped, unlike the series and axis lists above, which
			// are only emptied.
			this.m_listLegendBoxes = null;
			this.m_map = null;
			this.m_zoomPanOptions = null;
			this.OT = null;
			this.mListGridLinesAxisBatchText = null;

			// The base class is disposed last, after this view has released its own objects.
			base.Dispose(disposing);
		}

		#endregion


		#region static void ResetContainer(System.Collections.IList list)

		/// <summary>
		/// Clear the list.
		/// </summary>
		private static void ResetContainer(System.Collections.IList list)
		{
			// A null list is a no-op. Otherwise every item is removed from the list but none is
			// disposed.
			if (list != null)
				list.Clear();
		}

		#endregion


		#region De/serialization methods.

		/// <summary>
		/// The serializer calls this once the object graph has been deserialized, and it forwards
		/// to the overridable HandleDeserialization.
		/// </summary>
		[System.Runtime.Serialization.OnDeserialized]
		private void HandleDeserializationOnDeserialized(System.Runtime.Serialization.StreamingContext context)
		{
			HandleDeserialization();
		}

		protected override void HandleDeserialization()
		{
			// XT and OT are rebuilt as a new empty Stack of RangeChangeInfo lists and a new
			// AXYViewEvents. A deserialized view therefore starts with no stacked range changes
			// and a fresh event object, regardless of what the stream held.
			this.XT = new System.Collections.Generic.Stack<System.Collections.Generic.List<Arction.WinForms.Charting.Views.ViewXY.RangeChangeInfo>>();
			this.OT = new AXYViewEvents();
			
			// The base handling runs only after both fields above have been assigned.
			base.HandleDeserialization();
		}

		#endregion
	}
}
