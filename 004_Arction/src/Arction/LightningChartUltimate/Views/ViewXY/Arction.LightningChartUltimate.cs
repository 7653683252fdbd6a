/*
 * Handles mouse and keyboard input for the XY view. It picks zoom or pan cursors from modifier
 * keys and the zoom/pan options, tests whether a point lies inside the graph margins, and routes
 * mouse events and releases to the chart's interactive items in a fixed priority order.
 * MouseClicked and MouseUp offer each event first to the title, scroll bars and legend boxes, then
 * to the other titles, front annotations and cursors, markers, axes and series, and finally to
 * items marked behind. State passes between events through ChartInteractionObjectContainer.Item,
 * PreventCursorFromMoving, m_seriesDragged and m_eMouseState. HandleSeriesMouseInteraction settles
 * which series keeps the shared item slot when several series react at once.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Arction.LightningChartUltimate.Annotations;
using Arction.LightningChartUltimate.Axes;
using Arction.LightningChartUltimate.EventMarkers;
using Arction.LightningChartUltimate.Maps;
using Arction.LightningChartUltimate.SeriesXY;
using Arction.LightningChartUltimate.Titles;

namespace Arction.LightningChartUltimate.Views.ViewXY
{
	public partial class ViewXY : ViewBase
	{
		/// <summary>
		/// Chooses a zoom cursor from the held modifier keys. Shift zooms X and Ctrl zooms Y, each
		/// only when its option is enabled. Any aspect ratio other than Off disables both. Returns
		/// true only when a zoom cursor was set. Example: with Shift and Ctrl held, both enabled
		/// and the aspect ratio Off, the cursor becomes ZoomXY and the result is true. With the
		/// aspect ratio locked, the result is false.
		/// </summary>
		internal bool UpdateZoomCursor(global::System.Windows.Forms.Keys keys)
		{
			ViewAspectRatio aspectRatio = this.m_zoomPanOptions.m_aspectRatio.m_aspectRatio;
			bool aspectRatioLocked = aspectRatio != ViewAspectRatio.Off;
			bool zoomX = !aspectRatioLocked && this.m_zoomPanOptions.m_bShiftEnabled && (keys & global::System.Windows.Forms.Keys.Shift) != 0;
			bool zoomY = !aspectRatioLocked && this.m_zoomPanOptions.m_bCtrlEnabled && (keys & global::System.Windows.Forms.Keys.Control) != 0;
			bool cursorSet = false;
			// The combined case must be tested before the single-axis cases, or holding both keys
			// would fall into the ZoomX branch.
			if (zoomX && zoomY != false)
			{
				SetMouseCursor(MouseCursors.ZoomXY);
				cursorSet = true;
			}
			else if (zoomX)
			{
				SetMouseCursor(MouseCursors.ZoomX);
				cursorSet = true;
			}
			else if (zoomY)
			{
				SetMouseCursor(MouseCursors.ZoomY);
				cursorSet = true;
			}
			else if (PubParent != null)
			{
				// With no zoom modifier active, only a leftover zoom cursor is reset to Default.
				// Any other cursor, such as a pan or resize cursor, is left as it is.
				if (PubParent.Cursor == MouseCursors.ZoomX || PubParent.Cursor == MouseCursors.ZoomY || PubParent.Cursor == MouseCursors.ZoomXY)
				{
					SetMouseCursor(MouseCursors.Default);
				}
			}
			return cursorSet;
		}

		/// <summary>
		/// Sets the pan cursor from m_panDirection; any other direction value leaves the cursor
		/// unchanged. The return value does not depend on the cursor chosen: it is true only while
		/// the view is already in the Panning state.
		/// </summary>
		internal bool UpdatePanCursor(global::System.Windows.Forms.Keys keys)
		{
			if (this.m_zoomPanOptions.m_panDirection == PanDirection.Both)
			{
				SetMouseCursor(MouseCursors.Pan);
			}
			else if (this.m_zoomPanOptions.m_panDirection == PanDirection.Horizontal)
			{
				SetMouseCursor(MouseCursors.PanX);
			}
			else if (this.m_zoomPanOptions.m_panDirection == PanDirection.Vertical)
			{
				SetMouseCursor(MouseCursors.PanY);
			}
			return m_eMouseState == ViewXY.MouseState.Panning;
		}

		/// <summary>
		/// Called on key changes so the zoom cursor follows the modifier keys without a mouse move.
		/// It does nothing when the view has no owner. It also does nothing while any item holds
		/// ChartInteractionObjectContainer.Item, or when keyState is neither DC.B nor zero.
		/// </summary>
		internal void UpdateCursorForKeys(global::System.Windows.Forms.Keys keyCode, global::System.Windows.Forms.Keys modifierKeys, global::A.DC keyState)
		{
			if (this.m_owner == null)
			{
				return;
			}
			// Zoom cursors are only worth showing when some zoom input exists: a mouse button
			// mapped to Zoom, or mouse wheel zooming set to a nonzero mode.
			bool zoomEnabled = this.m_zoomPanOptions.m_mouseButtonActionLeft == MouseButtonAction.Zoom || this.m_zoomPanOptions.m_mouseButtonActionRight == MouseButtonAction.Zoom;
			if (ChartInteractionObjectContainer.Item == null)
			{
				if (keyState == global::A.DC.B || keyState == 0)
				{
					if (zoomEnabled || this.m_zoomPanOptions.m_mouseWheelZooming != 0)
					{
						UpdateZoomCursor(modifierKeys);
					}
				}
			}
		}

		/// <summary>
		/// Determines does a mouse event occur over the drawing area of the chart.
		/// </summary>
		protected override bool MouseOverGraph(int x, int y)
		{
			// Without a parent there are no extents to test against, so no point counts as over
			// the graph.
			if (this.PubParent == null)
			{
				return false;
			}
			// The bounds are inclusive and measured inward from the parent's QM and PM values.
			// Example: with m_iMarginLeft 50, m_iMarginRight 20 and QM 800, every x from 50
			// through 780 passes.
			return x >= m_iMarginLeft && x <= PubParent.QM - m_iMarginRight && y >= m_iMarginTop && y <= PubParent.PM - m_iMarginBottom;
		}

		/// <summary>
		/// Called when mouse events occur over a chart.
		/// </summary>
		protected override bool MouseClicked(MouseEventArgs eventArguments, MouseEventType eventType, LightningChartUltimate chart)
		{
			if (this.PubParent == null)
			{
				return false;
			}
			// The base handler runs first. The view's own items are then tried in priority order,
			// and most groups end the method as soon as one item leaves the Idle state.
			base.MouseClicked(eventArguments, eventType, chart);

			// Collects results from the groups that let every member react (cursors, series
			// markers, axes, series) instead of returning at the first hit.
			bool handled = false;

			// Every item receives this inverted flag so it can react differently when the pointer
			// is outside the plot area.
			bool mouseOutsideGraph = !this.m_bMouseIsOverGraph;
			// These coordinates, taken from chart.QN and chart.RN, are used for the legend box
			// rectangle tests below.
			int mouseX = chart.QN;
			int mouseY = chart.RN;

			if (this.PubParent.m_title != null && this.PubParent.m_title.m_bVisible)
			{
				if (this.PubParent.m_title.m_bMouseInteraction)
				{
					// The chart title has the highest priority. Once it is no longer Idle it owns
					// the interaction and nothing below sees the event.
					this.PubParent.m_title.BQB(eventArguments, eventType, global::A.FC.C, true, mouseOutsideGraph);
					if (this.PubParent.m_title.C != MouseItemBase.ObjectMouseState.Idle)
					{
						ChartInteractionObjectContainer.Item = this.PubParent.m_title;
						return true;
					}
				}
			}
			// Scroll bars come next; if they consume the event, no legend, annotation or series is
			// tested.
			if (HandleScrollBarsClicked(eventArguments, eventType, mouseOutsideGraph))
			{
				return true;
			}

			IList<SeriesBaseXY> allSeries;

			if (this.m_legendBox != null && this.m_legendBox.m_bVisible)
			{
				if (this.m_legendBox.m_bMouseInteraction)
				{
					// The inclusive border rectangle test decides whether the legend's entries get
					// a chance before the legend box itself.
					if (mouseX >= this.m_legendBox.m_borderRect.X && mouseX <= this.m_legendBox.m_borderRect.Right
						&& mouseY >= this.m_legendBox.m_borderRect.Y && mouseY <= this.m_legendBox.m_borderRect.Bottom)
					{
						allSeries = GetAll2DSeries();

						// Hover state is cleared before the entries are tested, so only the entry
						// that reacts to this event can set it again.
						m_legendBox.m_ActiveSeriesMouseHoverResponse = null;
						m_legendBox.m_BoxSeriesActiveForHover = null;

						// With checkboxes shown, only checkbox hits are tested. Otherwise titles
						// are tested, and only when m_bMoveFromSeriesTitle is false. The first
						// entry that reports a hit ends the method.
						if (m_legendBox.m_bShowCheckboxes)
						{
							foreach (SeriesBaseXY series in allSeries)
							{
								// Every series from GetAll2DSeries must be a LegendBoxMouseObject,
								// or this cast throws InvalidCastException.
								LegendBoxMouseObject legendObject = (LegendBoxMouseObject)series;
								if (legendObject.CheckboxMouseClicked(mouseX, mouseY, this.m_legendBox, this))
								{
									return true;
								}
							}
						}
						else
						{
							if (!m_legendBox.m_bMoveFromSeriesTitle)
							{
								foreach (SeriesBaseXY series in allSeries)
								{
									LegendBoxMouseObject legendObject = (LegendBoxMouseObject)series;
									if (legendObject.TitleMouseClicked(mouseX, mouseY, this.m_legendBox, this))
									{
										return true;
									}
								}
							}
						}
					}

					// Reached when no entry consumed the event, including when the pointer is
					// outside the border rectangle, so the legend box as a whole still gets the
					// event.
					this.m_legendBox.BQB(eventArguments, eventType, global::A.FC.C, true, mouseOutsideGraph);
					if (this.m_legendBox.C != MouseItemBase.ObjectMouseState.Idle)
					{
						ChartInteractionObjectContainer.Item = this.m_legendBox;
						return true;
					}
				}
			}

			if (this.m_map != null && 0 < this.m_map.m_listTileLayers.Count)
			{
				// Tile layers are walked from the end of the list to the start. Layers of the
				// OpenStreetMap and Satellite types are skipped, because only the other layer
				// types carry a legend box here.
				for (int layerIndex = this.m_map.m_listTileLayers.Count - 1; 0 <= layerIndex; layerIndex--)
				{
					TileLayer layer = this.m_map.m_listTileLayers[layerIndex];
					if (layer.m_bVisible && layer.m_layerType != TileLayer.LayerType.OpenStreetMap && layer.m_layerType != TileLayer.LayerType.Satellite)
					{
						FenteToLegendBox weatherLegend = layer.m_fenteToConfig.m_fenteToLegendBox;
						if (weatherLegend.m_bVisible)
						{
							if (weatherLegend.m_bMouseInteraction)
							{
								weatherLegend.BQB(eventArguments, eventType, global::A.FC.C, false, mouseOutsideGraph);
								if (weatherLegend.C != MouseItemBase.ObjectMouseState.Idle)
								{
									ChartInteractionObjectContainer.Item = weatherLegend;
									return true;
								}
							}
						}
					}
				}
			}

			// While a rectangle zoom is in progress, the two annotations held by PubParent.BR and
			// PubParent.CR are not given the event.
			if (this.m_eMouseState != ViewXY.MouseState.Zooming)
			{
				if (this.PubParent.BR != null)
				{
					AnnotationXY firstAnnotation = this.PubParent.BR;
					// Mouse interaction is switched on only for the BQB call. Afterwards the
					// annotation's flag, H and KC are reset, so this annotation never keeps the
					// interaction slot and never stops the rest of the dispatch.
					firstAnnotation.m_bMouseInteraction = true;
					firstAnnotation.BQB(eventArguments, eventType, global::A.FC.C, true, mouseOutsideGraph);
					if (firstAnnotation.C != MouseItemBase.ObjectMouseState.Idle)
					{
						// PubParent.JFC receives the annotation and the event only when BQB left
						// the annotation in a non-Idle state; KFC plays the same role for the CR
						// annotation below.
						this.PubParent.JFC(firstAnnotation, eventArguments);
					}
					firstAnnotation.m_bMouseInteraction = false;
					firstAnnotation.H = false;
					firstAnnotation.KC = global::Arction.LightningChartUltimate.Annotations.AnnotationBase.a.A;
				}
				if (this.PubParent.CR != null)
				{
					AnnotationXY secondAnnotation = this.PubParent.CR;
					secondAnnotation.m_bMouseInteraction = true;
					secondAnnotation.BQB(eventArguments, eventType, global::A.FC.C, true, mouseOutsideGraph);
					if (secondAnnotation.C != MouseItemBase.ObjectMouseState.Idle)
					{
						this.PubParent.KFC(secondAnnotation, eventArguments);
					}
					secondAnnotation.m_bMouseInteraction = false;
					secondAnnotation.H = false;
					secondAnnotation.KC = global::Arction.LightningChartUltimate.Annotations.AnnotationBase.a.A;
				}
			}

			// Each title group (data grids, axes list, data patterns, row texts, column texts) is
			// scanned from its last index to its first. The first title that leaves Idle takes the
			// interaction slot and ends the method; entries whose L is null are skipped.
			int dataGridCount = this.m_DataGrids.Count;
			if (dataGridCount > 0)
			{
				for (int index = dataGridCount - 1; 0 <= index; index--)
				{
					if (this.m_DataGrids[index].L != null)
					{
						TitleBase title = this.m_DataGrids[index].L;
						title.BQB(eventArguments, eventType, global::A.FC.C, false, mouseOutsideGraph);
						if (title.C != MouseItemBase.ObjectMouseState.Idle)
						{
							ChartInteractionObjectContainer.Item = title;
							return true;
						}
					}
				}
			}
			int someCount = this.m_listAxes.Count;
			if (someCount > 0)
			{
				for (int someCycleVar = someCount - 1; 0 <= someCycleVar; someCycleVar--)
				{
					if (this.m_listAxes[someCycleVar].L != null)
					{
						TitleBase someTB = this.m_listAxes[someCycleVar].L;
						someTB.BQB(eventArguments, eventType, global::A.FC.C, false, mouseOutsideGraph);
						if (someTB.C != MouseItemBase.ObjectMouseState.Idle)
						{
							ChartInteractionObjectContainer.Item = someTB;
							return true;
						}
					}
				}
			}
			int someCount1 = this.m_listDataPatterns.Count;
			if (someCount1 > 0)
			{
				for (int someCycleVar = someCount1 - 1; 0 <= someCycleVar; someCycleVar--)
				{
					if (this.m_listDataPatterns[someCycleVar].L != null)
					{
						TitleBase someTB = this.m_listDataPatterns[someCycleVar].L;
						someTB.BQB(eventArguments, eventType, global::A.FC.C, false, mouseOutsideGraph);
						if (someTB.C != MouseItemBase.ObjectMouseState.Idle)
						{
							ChartInteractionObjectContainer.Item = someTB;
							return true;
						}
					}
				}
			}
			int someCount2 = this.m_listRowTexts.Count;
			if (someCount2 > 0)
			{
				for (int someCycleVar = someCount2 - 1; 0 <= someCycleVar; someCycleVar--)
				{
					if (this.m_listRowTexts[someCycleVar].L != null)
					{
						TitleBase someTB = this.m_listRowTexts[someCycleVar].L;
						someTB.BQB(eventArguments, eventType, global::A.FC.C, false, mouseOutsideGraph);
						if (someTB.C != MouseItemBase.ObjectMouseState.Idle)
						{
							ChartInteractionObjectContainer.Item = someTB;
							return true;
						}
					}
				}
			}
			int someCount3 = this.m_listColumnTexts.Count;
			if (someCount3 > 0)
			{
				for (int someCycleVar = someCount3 - 1; 0 <= someCycleVar; someCycleVar--)
				{
					if (this.m_listColumnTexts[someCycleVar].L != null)
					{
						TitleBase someTB = this.m_listColumnTexts[someCycleVar].L;
						someTB.BQB(eventArguments, eventType, global::A.FC.C, false, mouseOutsideGraph);
						if (someTB.C != MouseItemBase.ObjectMouseState.Idle)
						{
							ChartInteractionObjectContainer.Item = someTB;
							return true;
						}
					}
				}
			}

			// Annotations in PubParent.RP are scanned from the end of the list. Only annotations
			// not marked behind are tested here; behind annotations are tested near the end, after
			// cursors and series have had their chance.
			int count = this.PubParent.RP.Count;
			for (int someCycleVar = count - 1; someCycleVar >= 0; someCycleVar--)
			{
				AnnotationXY someAnnotation = this.PubParent.RP[someCycleVar];
				if (someAnnotation.m_bBehind == false)
				{
					someAnnotation.BQB(eventArguments, eventType, global::A.FC.C, false, mouseOutsideGraph);
					if (someAnnotation.C != MouseItemBase.ObjectMouseState.Idle)
					{
						ChartInteractionObjectContainer.Item = someAnnotation;
						// When the hit annotation has H set, H is cleared on every other
						// annotation in m_listAnnotations and CQB is called on each one. A single
						// ChildPropertyChanged follows, and only if at least one other annotation
						// changed.
						if (someAnnotation.H == true)
						{
							bool selectionChanged = false;
							foreach (AnnotationXY annotation1 in m_listAnnotations)
							{
								if (System.Object.ReferenceEquals(annotation1, someAnnotation) == false && annotation1.H == true)
								{
									annotation1.H = false;
									annotation1.CQB();
									selectionChanged = true;
								}
							}
							if (selectionChanged)
							{
								ChildPropertyChanged(this, this, 0u, "");
							}
						}
						return true;
					}
				}
			}

			// Front cursors are scanned in list order and the loop never stops early. Every front
			// cursor receives the event, and a later active cursor overwrites the interaction slot
			// set by an earlier one.
			int cursorsCount = m_listCursors.Count;
			LineSeriesCursor dragCursor = null;
			int cursorIndex;
			for (cursorIndex = 0; cursorIndex < cursorsCount; cursorIndex++)
			{
				LineSeriesCursor cursor = m_listCursors[cursorIndex];
				if (cursor.m_bBehind == false)
				{
					// The Drag state is read before BQB, so dragCursor records a cursor that was
					// already being dragged, even if a later cursor becomes the item.
					if (cursor.C == MouseItemBase.ObjectMouseState.Drag)
					{
						dragCursor = cursor;
					}
					cursor.BQB(eventArguments, eventType, global::A.FC.C, false, mouseOutsideGraph);
					if (cursor.C != MouseItemBase.ObjectMouseState.Idle)
					{
						ChartInteractionObjectContainer.Item = cursor;
						// If no cursor was already dragging, the first cursor that reacts to this
						// event becomes dragCursor.
						if (dragCursor == null)
						{
							dragCursor = cursor;
						}
						handled = true;
					}
				}
			}

			// Example: cursor A is already dragging and cursor B also reacts, so the slot ends up
			// holding B while dragCursor is A. A is then stored in PreventCursorFromMoving, which
			// HandleSeriesMouseInteraction uses later to reset it.
			if (dragCursor != null && !Object.ReferenceEquals(dragCursor, ChartInteractionObjectContainer.Item))
			{
				PreventCursorFromMoving = dragCursor;
			}

			// This one series list, from PubParent.XJC(), serves both the series event markers and
			// the series interaction below.
			List<SeriesBaseXY> seriesList = this.PubParent.XJC();
			int chartMarkerCount = this.m_listChartEventMarkers.Count;
			// Chart event markers are scanned from the end of the list, and the first marker that
			// leaves Idle always ends the method with true. A marker the pointer is not over is
			// reset to idle. A dragging cursor that is still under the pointer takes priority over
			// the marker.
			for (int markerIndex = chartMarkerCount - 1; 0 <= markerIndex; markerIndex--)
			{
				ChartEventMarker chartMarker = this.m_listChartEventMarkers[markerIndex];
				// The marker's BQB result is kept in handled even when the marker stays Idle.
				handled |= chartMarker.BQB(eventArguments, eventType, global::A.FC.C, false, mouseOutsideGraph);
				if (chartMarker.C != MouseItemBase.ObjectMouseState.Idle)
				{
					if (chartMarker.m_bMouseOver == false)
					{
						ViewBase.SetMousedItemToIdle(chartMarker);
					}
					else
					{
						if (dragCursor != null)
						{
							if (dragCursor.m_bMouseOver)
							{
								ChartInteractionObjectContainer.Item = dragCursor;
								ViewBase.SetMousedItemToIdle(chartMarker);
								return true;
							}
						}
						ChartInteractionObjectContainer.Item = chartMarker;
					}
					return true;
				}
			}
			// Only point-line, stock and high-low series carry event markers here; for any other
			// series type the list stays null and is skipped.
			foreach (SeriesBaseXY series in seriesList)
			{
				IList<SeriesEventMarker> serLineEventMarkersList = null;
				if (series is PointLineSeriesBase)
				{
					serLineEventMarkersList = (series as PointLineSeriesBase).m_listSeriesEventMarkers;
				}
				else if (series is StockSeries)
				{
					serLineEventMarkersList = (series as StockSeries).m_listSeriesEventMarkers;
				}
				else if (series is HighLowSeriesBase)
				{
					serLineEventMarkersList = (series as HighLowSeriesBase).m_listSeriesEventMarkers;
				}

				if (serLineEventMarkersList != null)
				{
					int markersCount = serLineEventMarkersList.Count;
					// Unlike chart markers, series markers do not end the scan. Each one sets
					// handled, and a later marker overwrites the slot, except when a dragging
					// cursor under the pointer wins and returns at once.
					for (int markerIndex = markersCount - 1; 0 <= markerIndex; markerIndex--)
					{
						SeriesEventMarker seriesMarker = serLineEventMarkersList[markerIndex];
						seriesMarker.BQB(eventArguments, eventType, global::A.FC.C, false, mouseOutsideGraph);
						if (seriesMarker.C != MouseItemBase.ObjectMouseState.Idle)
						{
							if (seriesMarker.m_bMouseOver == false)
							{
								ViewBase.SetMousedItemToIdle(seriesMarker);
							}
							else
							{
								if (dragCursor != null)
								{
									if (dragCursor.m_bMouseOver)
									{
										ChartInteractionObjectContainer.Item = dragCursor;
										ViewBase.SetMousedItemToIdle(seriesMarker);
										return true;
									}
								}
								ChartInteractionObjectContainer.Item = seriesMarker;
							}
							handled = true;
						}
					}
				}
			}
			// Axes and series are not offered the event when a front cursor or a marker has
			// already reacted.
			if (handled)
			{
				return true;
			}

			// Every Y axis and then every X axis receives the event. Any axis whose QH value is
			// nonzero becomes the item, so the last such axis holds the slot.
			if (this.m_listYAxes != null)
			{
				foreach (AxisY axisY in this.m_listYAxes)
				{
					axisY.BQB(eventArguments, eventType, global::A.FC.C, true, mouseOutsideGraph);
					if (axisY.QH != 0)
					{
						handled = true;
						ChartInteractionObjectContainer.Item = axisY;
					}
				}
			}
			if (this.m_listXAxes != null)
			{
				foreach (AxisX axisX in this.m_listXAxes)
				{
					axisX.BQB(eventArguments, eventType, global::A.FC.C, true, mouseOutsideGraph);
					if (axisX.QH != 0)
					{
						handled = true;
						ChartInteractionObjectContainer.Item = axisX;
					}
				}
			}
			{
				// itemFree tells the series handler whether the interaction slot is still empty,
				// so that a series does not silently replace an axis.
				bool itemFree = ChartInteractionObjectContainer.Item == null;
				handled |= HandleSeriesMouseInteraction(eventArguments, eventType, mouseOutsideGraph, ref itemFree, seriesList);
			}

			if (handled)
			{
				return true;
			}

			// Cursors marked behind get the same treatment as the front cursors, but only after
			// axes and series have failed to handle the event.
			for (cursorIndex = 0; cursorIndex < cursorsCount; cursorIndex++)
			{
				LineSeriesCursor cursor = m_listCursors[cursorIndex];
				if (cursor.m_bBehind == true)
				{
					if (cursor.C == MouseItemBase.ObjectMouseState.Drag)
					{
						dragCursor = cursor;
					}

					cursor.BQB(eventArguments, eventType, global::A.FC.C, false, mouseOutsideGraph);
					if (cursor.C != MouseItemBase.ObjectMouseState.Idle)
					{
						ChartInteractionObjectContainer.Item = cursor;
						if (dragCursor == null)
						{
							dragCursor = cursor;
						}
						handled = true;
					}
				}
			}
			// Same rule as for the front cursors: a dragging cursor that lost the slot is
			// remembered in PreventCursorFromMoving.
			if (dragCursor != null && !Object.ReferenceEquals(dragCursor, ChartInteractionObjectContainer.Item))
			{
				PreventCursorFromMoving = dragCursor;
			}
			if (handled)
			{
				return true;
			}

			// Behind annotations are the last interactive items tested, using the same selection
			// rule as the front annotations.
			count = this.PubParent.RP.Count;
			for (int someCycleVar = count - 1; someCycleVar >= 0; someCycleVar--)
			{
				AnnotationXY someAnnotation = this.PubParent.RP[someCycleVar];
				if (someAnnotation.m_bBehind)
				{
					someAnnotation.BQB(eventArguments, eventType, global::A.FC.C, false, mouseOutsideGraph);
					if (someAnnotation.C != MouseItemBase.ObjectMouseState.Idle)
					{
						ChartInteractionObjectContainer.Item = someAnnotation;
						if (someAnnotation.H == true)
						{
							bool selectionChanged = false;
							foreach (AnnotationXY annotation1 in m_listAnnotations)
							{
								if (System.Object.ReferenceEquals(annotation1, someAnnotation) == false && annotation1.H == true)
								{
									annotation1.H = false;
									annotation1.CQB();
									selectionChanged = true;
								}
							}
							if (selectionChanged)
							{
								ChildPropertyChanged(this, this, 0u, "");
							}
						}
						return true;
					}
				}
			}

			// No item took the event, so the view's own fallback handler runs.
			HandleUnhandledMouseClick(eventArguments);

			bool someLeftButton = eventArguments.Button == System.Windows.Forms.MouseButtons.Left;

			// A left-button event over a map item is handed to m_map.QOC together with the layer
			// recorded as under the pointer; this happens only when m_map.AT is set.
			if (m_map != null)
			{
				if (m_map.AT != null)
				{
					if (someLeftButton)
					{
						m_map.QOC(m_map.AT, m_map.m_iMouseOverMapItemLayer);
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Gives every series the event in list order and returns true if any series left the Idle
		/// state. A Band whose m_fillUnderValueLineSeriesFirst is true wins at once and stops the
		/// scan. Otherwise the first reacting series is the candidate, and every other reacting
		/// series is collected and reset to idle. The candidate takes the interaction slot when
		/// itemFree is true, and it replaces an item that is itself a series.
		/// </summary>
		private bool HandleSeriesMouseInteraction(MouseEventArgs eventArgs, MouseEventType eventType, bool mouseOutsideGraph, ref bool itemFree, List<SeriesBaseXY> seriesList)
		{
			List<SeriesBaseXY> otherMousedSeries = new List<SeriesBaseXY>(seriesList.Count);
			Band bandSeries = null;
			SeriesBaseXY firstMousedSeries = null;
			bool mouseIsInsideAnySeries = false;
			for (int ind1 = 0; ind1 < seriesList.Count; ind1++)
			{
				SeriesBaseXY caughtSeries = seriesList[ind1];
				caughtSeries.BQB(eventArgs, eventType, global::A.FC.C, true, mouseOutsideGraph);
				if (caughtSeries.C != MouseItemBase.ObjectMouseState.Idle)
				{
					mouseIsInsideAnySeries = true;
					if (bandSeries == null && caughtSeries is Band && (caughtSeries as Band).m_fillUnderValueLineSeriesFirst == true)
					{
						bandSeries = caughtSeries as Band;
						// The break means series after this band in the list never receive the
						// event.
						break;
					}
					else
					{
						if (firstMousedSeries == null)
						{
							firstMousedSeries = caughtSeries;
						}
						else
						{
							if (caughtSeries.C != MouseItemBase.ObjectMouseState.Idle)
							{
								otherMousedSeries.Add(caughtSeries);
							}
						}
					}
				}
			}
			if (bandSeries != null)
			{
				if (itemFree == true)
				{
					ChartInteractionObjectContainer.Item = bandSeries;
					itemFree = false;
				}
				else if (!Object.ReferenceEquals(ChartInteractionObjectContainer.Item, bandSeries))
				{
					// A band replaces an item only when that item is a series. Any other item
					// keeps the slot, and the band is reset to idle instead.
					if (ChartInteractionObjectContainer.Item is SeriesBaseXY)
					{
						ViewBase.SetMousedItemToIdle(ChartInteractionObjectContainer.Item as SeriesBaseXY);
						ChartInteractionObjectContainer.Item = bandSeries;
					}
					else
					{
						ViewBase.SetMousedItemToIdle(bandSeries);
					}
				}

				foreach (SeriesBaseXY series in otherMousedSeries)
				{
					ViewBase.SetMousedItemToIdle(series);
				}

				// A series recorded before the band was found loses to the band, so it is reset as
				// well.
				if (firstMousedSeries != null)
				{
					ViewBase.SetMousedItemToIdle(firstMousedSeries);
				}
			}
			else if (firstMousedSeries != null)
			{
				if (itemFree == true)
				{
					ChartInteractionObjectContainer.Item = firstMousedSeries;
					itemFree = false;
				}
				else if (!Object.ReferenceEquals(ChartInteractionObjectContainer.Item, firstMousedSeries))
				{
					if (ChartInteractionObjectContainer.Item is SeriesBaseXY)
					{
						ViewBase.SetMousedItemToIdle(ChartInteractionObjectContainer.Item as SeriesBaseXY);
						ChartInteractionObjectContainer.Item = firstMousedSeries;
					}
					else if (ChartInteractionObjectContainer.Item is MouseItemBase)
					{
						MouseItemBase currentItem = ChartInteractionObjectContainer.Item as MouseItemBase;
						if (currentItem.C == MouseItemBase.ObjectMouseState.Idle)
						{
							if (eventType == MouseEventType.Up)
							{
								// On a button release the series takes over from an idle item, and
								// the cursor held in PreventCursorFromMoving is released.
								PreventCursorFromMoving = null;
							}
							ChartInteractionObjectContainer.Item = firstMousedSeries;
						}
						else if (currentItem.C == MouseItemBase.ObjectMouseState.Drag)
						{
							if (currentItem.m_bMouseOver == false)
							{
								ViewBase.SetMousedItemToIdle(currentItem);
								ChartInteractionObjectContainer.Item = firstMousedSeries;
							}
							else
							{
								ViewBase.SetMousedItemToIdle(firstMousedSeries);
							}
						}
						else
						{
							ViewBase.SetMousedItemToIdle(firstMousedSeries);
						}
					}
					else
					{
						ViewBase.SetMousedItemToIdle(firstMousedSeries);
					}
				}

				foreach (SeriesBaseXY series in otherMousedSeries)
				{
					ViewBase.SetMousedItemToIdle(series);
				}
			}
			else
			{
				// No series reacted, so only cleanup runs. A dragged item the pointer has left is
				// reset to idle. While the current item stays active, the cursor held in
				// PreventCursorFromMoving is reset unless it is that same item.
				MouseItemBase currentItem = ChartInteractionObjectContainer.Item as MouseItemBase;
				if (currentItem != null)
				{
					if (currentItem.C == MouseItemBase.ObjectMouseState.Idle)
					{
						if (eventType == MouseEventType.Up)
						{
							PreventCursorFromMoving = null;
						}
					}
					else if (currentItem.C == MouseItemBase.ObjectMouseState.Drag)
					{
						if (currentItem.m_bMouseOver == false)
						{
							ViewBase.SetMousedItemToIdle(currentItem);
						}
						else
						{
							if (!Object.ReferenceEquals(currentItem, PreventCursorFromMoving))
							{
								ViewBase.SetMousedItemToIdle(PreventCursorFromMoving as MouseItemBase);
							}
						}
					}
					else if (!Object.ReferenceEquals(currentItem, PreventCursorFromMoving))
					{
						ViewBase.SetMousedItemToIdle(PreventCursorFromMoving as MouseItemBase);
					}
				}
			}
			return mouseIsInsideAnySeries;
		}

		/// <summary>
		/// Called when an mouse up event occurs over a chart.
		/// </summary>
		protected override bool MouseUp(MouseEventArgs eventArguments, MouseEventType eventType, LightningChartUltimate chart)
		{
			if (this.PubParent == null)
			{
				return false;
			}
			// itemFree and handled are passed by reference through every HandleMouseUpAction call,
			// so each group sees what the groups before it have taken.
			bool mouseOutsideGraph = !this.m_bMouseIsOverGraph;
			bool itemFree = true;
			bool handled = false;

			// During a rectangle zoom the release belongs to the zoom, so the title is skipped;
			// the same check guards the legend and the other title groups below.
			if (this.m_eMouseState != ViewXY.MouseState.Zooming)
			{
				if (this.PubParent.m_title != null && this.PubParent.m_title.m_bVisible)
				{
					if (this.PubParent.m_title.m_bMouseInteraction)
					{
						HandleMouseUpAction(eventArguments, eventType, mouseOutsideGraph, ref itemFree, ref handled, this.PubParent.m_title);
					}
				}
			}

			// Scroll bars get the release in every mouse state.
			HandleScrollBarsMouseUp(eventArguments, eventType, mouseOutsideGraph, ref itemFree, ref handled);

			int mouseX = chart.QN;
			int mouseY = chart.RN;

			if (this.m_eMouseState != ViewXY.MouseState.Zooming)
			{
				if (this.m_legendBox != null && this.m_legendBox.m_bVisible)
				{
					if (this.m_legendBox.m_bMouseInteraction)
					{
						if (mouseX >= this.m_legendBox.m_borderRect.X && mouseX <= this.m_legendBox.m_borderRect.Right
							&& mouseY >= this.m_legendBox.m_borderRect.Y && mouseY <= this.m_legendBox.m_borderRect.Bottom)
						{
							IList<SeriesBaseXY> allSeries = GetAll2DSeries();

							m_legendBox.m_BoxSeriesActiveForHover = null;
							m_legendBox.m_ActiveSeriesMouseHoverResponse = null;

							if (this.m_legendBox.m_bShowCheckboxes)
							{
								foreach (SeriesBaseXY series in allSeries)
								{
									LegendBoxMouseObject legendObject = (LegendBoxMouseObject)series;
									// The visibility toggle depends on
									// m_ActiveSeriesMouseHoverResponse, which was cleared just
									// above. So the series flips only when CheckboxMouseUp set
									// that field again.
									if (legendObject.CheckboxMouseUp(mouseX, mouseY, this.m_legendBox, this))
									{
										if (m_legendBox.m_ActiveSeriesMouseHoverResponse != null)
										{
											series.m_bVisible = !series.m_bVisible;
										}

										// Hiding or showing a bar series changes what the X axis
										// has to fit, so the fit is refreshed before CQB is
										// called.
										if (series is BarSeries)
										{
											UpdateXAxisFittingIfNeeded();
										}

										series.CQB();
										return true;
									}
								}
							}
							else if (!m_legendBox.m_bMoveFromSeriesTitle)
							{
								foreach (SeriesBaseXY series in allSeries)
								{
									LegendBoxMouseObject legendObject = (LegendBoxMouseObject)series;
									if (legendObject.TitleMouseUp(mouseX, mouseY, this.m_legendBox, this))
									{
										return true;
									}
								}
							}
						}
						HandleMouseUpAction(eventArguments, eventType, mouseOutsideGraph, ref itemFree, ref handled, this.m_legendBox);
					}
				}
			}

			// Weather legend boxes on the visible non-base tile layers get the release in every
			// mouse state, scanned from the end of the layer list.
			if (this.m_map != null)
			{
				if (0 < this.m_map.m_listTileLayers.Count)
				{
					for (int layerIndex = this.m_map.m_listTileLayers.Count - 1; 0 <= layerIndex; layerIndex--)
					{
						TileLayer layer = this.m_map.m_listTileLayers[layerIndex];
						if (layer.m_bVisible && layer.m_layerType != TileLayer.LayerType.OpenStreetMap && layer.m_layerType != TileLayer.LayerType.Satellite)
						{
							FenteToLegendBox weatherLegend = layer.m_fenteToConfig.m_fenteToLegendBox;
							if (weatherLegend.m_bVisible)
							{
								if (weatherLegend.m_bMouseInteraction)
								{
									HandleMouseUpAction(eventArguments, eventType, mouseOutsideGraph, ref itemFree, ref handled, weatherLegend);
								}
							}
						}
					}
				}
			}
			{
				int itemCount = this.m_DataGrids.Count;
				if (this.m_eMouseState != ViewXY.MouseState.Zooming)
				{
					if (0 < itemCount)
					{
						for (int index = itemCount - 1; 0 <= index; index--)
						{
							if (this.m_DataGrids[index].L != null)
							{
								HandleMouseUpAction(eventArguments, eventType, mouseOutsideGraph, ref itemFree, ref handled, this.m_DataGrids[index].L);
							}
						}
					}
				}
			}
			{
				int itemCount = this.m_listAxes.Count;
				if (this.m_eMouseState != ViewXY.MouseState.Zooming)
				{
					if (0 < itemCount)
					{
						for (int index = itemCount - 1; 0 <= index; index--)
						{
							if (this.m_listAxes[index].L != null)
							{
								HandleMouseUpAction(eventArguments, eventType, mouseOutsideGraph, ref itemFree, ref handled, this.m_listAxes[index].L);
							}
						}
					}
				}
			}
			{
				int itemCount = this.m_listDataPatterns.Count;
				if (this.m_eMouseState != ViewXY.MouseState.Zooming)
				{
					if (0 < itemCount)
					{
						for (int index = itemCount - 1; 0 <= index; index--)
						{
							if (m_listDataPatterns[index].L != null)
							{
								HandleMouseUpAction(eventArguments, eventType, mouseOutsideGraph, ref itemFree, ref handled, m_listDataPatterns[index].L);
							}
						}
					}
				}
			}
			{
				int itemCount = this.m_listRowTexts.Count;
				if (this.m_eMouseState != ViewXY.MouseState.Zooming)
				{
					if (0 < itemCount)
					{
						for (int index = itemCount - 1; 0 <= index; index--)
						{
							if (m_listRowTexts[index].L != null)
							{
								HandleMouseUpAction(eventArguments, eventType, mouseOutsideGraph, ref itemFree, ref handled, m_listRowTexts[index].L);
							}
						}
					}
				}
			}
			{
				int itemCount = this.m_listColumnTexts.Count;
				if (this.m_eMouseState != ViewXY.MouseState.Zooming)
				{
					if (0 < itemCount)
					{
						for (int index = itemCount - 1; 0 <= index; index--)
						{
							if (this.m_listColumnTexts[index].L != null)
							{
								HandleMouseUpAction(eventArguments, eventType, mouseOutsideGraph, ref itemFree, ref handled, this.m_listColumnTexts[index].L);
							}
						}
					}
				}
			}

			// The annotation count is read once and passed to each HandleAnnotationsMouseUp call
			// below.
			int count = this.PubParent.RP.Count;
			// The Idle branch handles ordinary releases. HandleAnnotationsMouseUp runs with false
			// first, and with true before every return from this branch.
			if (this.m_eMouseState == ViewXY.MouseState.Idle)
			{
				HandleAnnotationsMouseUp(eventArguments, eventType, mouseOutsideGraph, ref itemFree, ref handled, count, false);

				int cursorsCount = m_listCursors.Count;
				if (this.m_eMouseState != ViewXY.MouseState.Zooming)
				{
					if (0 < cursorsCount)
					{
						for (int cursIndex = 0; cursIndex < cursorsCount; cursIndex++)
						{
							if (this.m_listCursors[cursIndex].m_bBehind == false)
							{
								HandleMouseUpAction(eventArguments, eventType, mouseOutsideGraph, ref itemFree, ref handled, this.m_listCursors[cursIndex]);
							}
						}
					}
				}

				// A series whose dragging is disabled cannot be dropped, so its pending drag is
				// discarded before the axes are tested.
				if (m_seriesDragged != null)
				{
					if (m_seriesDragged.m_bDisableDragging == true)
					{
						m_seriesDragged = null;
					}
				}
				List<SeriesBaseXY> seriesList = PubParent.XJC();

				// No series is being dragged, so axes act as ordinary items. An axis that already
				// held the slot counts as handled. The first axis whose BQB returns true takes the
				// slot only if it is still free, and later axes that also return true are reset to
				// idle. NF is set on every axis.
				if (m_seriesDragged == null)
				{
					if (this.m_listYAxes != null)
					{
						foreach (AxisY axisY in m_listYAxes)
						{
							handled |= Object.ReferenceEquals(ChartInteractionObjectContainer.Item, axisY);
							if (axisY.BQB(eventArguments, eventType, global::A.FC.C, true, mouseOutsideGraph))
							{
								if (!itemFree)
								{
									ViewBase.SetMousedItemToIdle(axisY);
								}
								else
								{
									ChartInteractionObjectContainer.Item = axisY;
								}
								itemFree = false;

								handled = true;
							}
							axisY.NF = true;
						}
					}
					if (this.m_listXAxes != null)
					{
						foreach (AxisX axisX in m_listXAxes)
						{
							handled |= Object.ReferenceEquals(ChartInteractionObjectContainer.Item, axisX);
							if (axisX.BQB(eventArguments, eventType, global::A.FC.C, true, mouseOutsideGraph))
							{
								if (!itemFree)
								{
									ViewBase.SetMousedItemToIdle(axisX);
								}
								else
								{
									ChartInteractionObjectContainer.Item = axisX;
								}
								itemFree = false;

								handled = true;
							}
							axisX.NF = true;
						}
					}
					HandleSeriesMouseUp(eventArguments, eventType, seriesList, mouseOutsideGraph, ref itemFree, ref handled);
					if (handled)
					{
						HandleAnnotationsMouseUp(eventArguments, eventType, mouseOutsideGraph, ref itemFree, ref handled, count, true);
						return true;
					}
				}
				else
				{
					// A series is being dragged. A Y axis whose QH equals h.B and which allows
					// drag-drop receives the series. The axis index changes only if it differs,
					// and the owning manager is told through EB before the drag state is cleared.
					int yAxisCount = m_listYAxes.Count;
					for (int axisIndex = 0; axisIndex < yAxisCount; axisIndex++)
					{
						AxisY axisY = m_listYAxes[axisIndex];
						axisY.BQB(eventArguments, eventType, global::A.FC.C, true, mouseOutsideGraph);
						if (axisY.QH == AxisXYBase.h.B && axisY.m_bAllowSeriesDragDrop)
						{
							if (m_seriesDragged.m_iAssignYAxisIndex != axisIndex)
							{
								m_seriesDragged.AssignYAxisIndex = axisIndex;
								UpdateSeriesAxes();
								// The Idle state is set before ChildPropertyChanged, so listeners
								// see the series already released, and it is set again after the
								// manager call.
								m_seriesDragged.C = MouseItemBase.ObjectMouseState.Idle;
								PubParent.ChildPropertyChanged(this, m_seriesDragged, 1u, "");
							}
							if (PubParent.m_chartManager != null)
							{
								PubParent.m_chartManager.EB(PubParent, this, m_seriesDragged);
							}
							m_seriesDragged.C = MouseItemBase.ObjectMouseState.Idle;
							m_seriesDragged.CQB();
							m_seriesDragged = null;
							ChartInteractionObjectContainer.Item = axisY;
							HandleAnnotationsMouseUp(eventArguments, eventType, mouseOutsideGraph, ref itemFree, ref handled, count, true);
							return true;
						}

						// An axis with a nonzero UG value ends the release without a drop. In that
						// case m_seriesDragged stays set.
						if (axisY.UG != 0)
						{
							HandleAnnotationsMouseUp(eventArguments, eventType, mouseOutsideGraph, ref itemFree, ref handled, count, true);
							return true;
						}
					}
					int xAxisCount = m_listXAxes.Count;
					for (int axisIndex = 0; axisIndex < xAxisCount; axisIndex++)
					{
						AxisX axisX = m_listXAxes[axisIndex];
						axisX.BQB(eventArguments, eventType, global::A.FC.C, true, mouseOutsideGraph);
						// X axes follow the same drop rule as Y axes and assign AssignXAxisIndex
						// instead.
						if (m_seriesDragged != null && axisX.QH == AxisXYBase.h.B && axisX.m_bAllowSeriesDragDrop)
						{
							if (m_seriesDragged.m_iAssignXAxisIndex != axisIndex)
							{
								m_seriesDragged.AssignXAxisIndex = axisIndex;
								UpdateSeriesAxes();
								m_seriesDragged.C = MouseItemBase.ObjectMouseState.Idle;
								PubParent.ChildPropertyChanged(this, m_seriesDragged, 1u, "");
							}
							if (PubParent.m_chartManager != null)
							{
								PubParent.m_chartManager.EB(PubParent, this, m_seriesDragged);
							}
							m_seriesDragged.C = MouseItemBase.ObjectMouseState.Idle;
							m_seriesDragged.CQB();
							m_seriesDragged = null;
							ChartInteractionObjectContainer.Item = axisX;
							HandleAnnotationsMouseUp(eventArguments, eventType, mouseOutsideGraph, ref itemFree, ref handled, count, true);
							return true;
						}

						if (axisX.UG != 0)
						{
							HandleAnnotationsMouseUp(eventArguments, eventType, mouseOutsideGraph, ref itemFree, ref handled, count, true);
							return true;
						}
					}
					// No axis accepted the drop, so the chart manager's CB receives the dragged
					// series and the release point, which may be over another view.
					if (PubParent.m_chartManager != null)
					{
						PubParent.m_chartManager.CB(PubParent, this, m_seriesDragged, new global::System.Drawing.Point(mouseX, mouseY));
					}

					HandleSeriesMouseUp(eventArguments, eventType, seriesList, mouseOutsideGraph, ref itemFree, ref handled);
					if (handled)
					{
						// Behind cursors and annotations are still offered the release before
						// returning, so their states stay consistent.
						if (this.m_eMouseState != ViewXY.MouseState.Zooming && 0 < cursorsCount)
						{
							for (int cursIndex = 0; cursIndex < cursorsCount; cursIndex++)
							{
								if (m_listCursors[cursIndex].m_bBehind)
								{
									HandleMouseUpAction(eventArguments, eventType, mouseOutsideGraph, ref itemFree, ref handled, m_listCursors[cursIndex]);
								}
							}
						}
						HandleAnnotationsMouseUp(eventArguments, eventType, mouseOutsideGraph, ref itemFree, ref handled, count, true);
						return true;
					}
				}

				// Fallback when neither axes nor series handled the release. The series selection
				// runs, then behind cursors, then annotations, and the accumulated handled decides
				// the return value.
				handled |= HandleSeriesMouseInteraction(eventArguments, eventType, mouseOutsideGraph, ref itemFree, seriesList);

				if (this.m_eMouseState != ViewXY.MouseState.Zooming && 0 < cursorsCount)
				{
					for (int cursIndex = 0; cursIndex < cursorsCount; cursIndex++)
					{
						if (m_listCursors[cursIndex].m_bBehind)
						{
							HandleMouseUpAction(eventArguments, eventType, mouseOutsideGraph, ref itemFree, ref handled, m_listCursors[cursIndex]);
						}
					}
				}
				HandleAnnotationsMouseUp(eventArguments, eventType, mouseOutsideGraph, ref itemFree, ref handled, count, true);
				if (handled)
				{
					return true;
				}
			}
			else if (this.m_eMouseState == ViewXY.MouseState.Zooming)
			{
				if (this.m_zoomPanOptions.m_mouseButtonActionLeft == MouseButtonAction.Zoom
					|| this.m_zoomPanOptions.m_mouseButtonActionRight == MouseButtonAction.Zoom)
				{
					bool zoomInX = false;
					bool zoomInY = false;
					bool zoomOutX = false;
					bool zoomOutY = false;

					if (this.m_zoomPanOptions.m_bRectangleZoomLimitInsideGraph)
					{
						// When enabled, the end point is clamped to the graph area, and the out
						// flags tell ZoomToRectangle which zoom-in and zoom-out directions apply.
						// Otherwise all four flags stay false.
						LimitToGraphArea(ref mouseX, ref mouseY, out zoomInX, out zoomInY, out zoomOutX, out zoomOutY);
					}
					// The zoom rectangle runs from the point stored when zooming began to this
					// release point.
					ZoomToRectangle(this.m_pointMouseZoomStart.X, this.m_pointMouseZoomStart.Y, mouseX, mouseY, zoomInX, zoomInY, zoomOutX, zoomOutY);
					ViewBase.SetMousedItemToIdle(ChartInteractionObjectContainer.Item as MouseItemBase);
					handled = true;
				}
				zoomingStateRegion = System.Drawing.RectangleF.Empty;
				zoomingStateMouseLocationDelta = System.Drawing.RectangleF.Empty;
				m_eMouseState = ViewXY.MouseState.Idle;
			}
			else if (this.m_eMouseState == ViewXY.MouseState.Panning)
			{
				// The axis ranges saved when panning began are dropped, so the next pan records
				// fresh start values.
				this.m_dictPanStartAxisMinimums.Clear();
				this.m_dictPanStartAxisMaximums.Clear();

				if (this.m_map != null)
				{
					this.m_map.IPC();
				}
				m_eMouseState = ViewXY.MouseState.Idle;
				// A pan that actually started always reports the release as handled and resets the
				// flag for the next pan. Otherwise the result is whatever the earlier groups set.
				if (mousePanningStarted == true)
				{
					mousePanningStarted = false;
					return true;
				}
			}
			return handled;
		}
	}
}
