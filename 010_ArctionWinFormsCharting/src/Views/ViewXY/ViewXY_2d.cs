/*
 * Routes a mouse move over the XY view to the first chart element that accepts it, in a fixed
 * priority order, and returns whether the move was consumed. The item already held in
 * m_mouseObject.Item gets the first chance, so an interaction such as a drag continues. Then, only
 * while ZoomPanState is YE.None, the code tests annotations, titles, scroll bars, legend boxes,
 * the map handler, axes, cursors and event markers, and stops at the first hit reported by
 * HandleMouseMoveAction. The rectangle-zoom and pan states follow, then series, behind cursors,
 * behind annotations and map items.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using Arction.RenderingDefinitions;
using Arction.WinForms.Charting.Annotations;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.Maps;
using Arction.WinForms.Charting.SeriesXY;
using Arction.WinForms.Charting.Titles;

namespace Arction.WinForms.Charting.Views.ViewXY
{
	/// <summary>
	/// XY graph view.
	/// </summary>
	/// <remarks>
	/// <para>
	/// XY graph view. Allows super-fast data visualization in XY graph.
	/// </para>
	/// </remarks>
	public partial class ViewXY : View2D
	{
		#region Mouse handling

		/// <summary>
		/// Handle series and axis mouse moving.
		/// </summary>
		/// <remarks>
		/// <para>
		/// Handle series and axis mouse moving.
		/// </para>
		/// </remarks>
		/// <param name="eventArguments">Mouse event information.</param>
		/// <param name="eventType">Mouse event type.</param>
		/// <param name="chart">Source chart.</param>
		/// <returns>Is mouse moved?</returns>
		protected override bool MouseMoved(MouseEventArgs eventArguments, MouseEventType eventType, LightningChartUltimate chart)
		{
			// Without the chart engine or its render data nothing can be hit-tested or drawn, so
			// the move is refused before the base class sees it.
			if(m_chartEngine == null || m_chartEngine.m_rd == null) {
				return false;
			}
			// The base handler runs before the same-position check, so its updates happen on every
			// event; its return value is not used.
			base.MouseMoved(eventArguments, eventType, chart);

			// Read after the base call, so it reflects m_bMouseIsOverGraph as the base left it;
			// most handlers below receive this same value.
			bool bIsBlurringComparedToLastState = !m_bMouseIsOverGraph;

			// Coordinates come from the chart's stored mouse position, not from eventArguments.
			int mouseCoordX = chart.m_iMouseX;
			int mouseCoordY = chart.m_iMouseY;

			// Do not execute further mouse events if the mouse move position is same as earlier.
			if(MoveOnSameCoordinate(mouseCoordX, mouseCoordY)) {
				// A repeated position returns false, so callers treat the event as not consumed.
				return false;
			}

			#region Mouse handling in chart

			// The item that keeps an active interaction in the first stage; later loops skip it
			// with "!= mouseItem" so it is never handled twice in one move.
			MouseItemBase mouseItem = null;

			// Counted once; the reverse loops test the last entry of DesignObjectList first.
			int countAnnotations = this.m_chartEngine.DesignObjectList.Count;

			// The whole element hit-test chain runs only in state YE.None; in other states control
			// goes straight to the zoom and pan stages.
			if(ZoomPanState == YE.None) {

				#region Series IdleMouseOver mouse effect have highest priority
				// The held item is tried before anything else.
				if(m_mouseObject.Item != null && m_mouseObject.Item is MouseItemBase) {
					MouseItemBase mouseItemNow = m_mouseObject.Item as MouseItemBase;
					// States other than IdleMouseOver, NoAction and Release (for example Drag)
					// count as an ongoing interaction that the held item keeps.
					if(mouseItemNow.m_stateMouseEffect != MouseItemBase.ObjectMouseState.IdleMouseOver
						&& mouseItemNow.m_stateMouseEffect != MouseItemBase.ObjectMouseState.NoAction
						&& mouseItemNow.m_stateMouseEffect != MouseItemBase.ObjectMouseState.Release) {

						mouseItem = mouseItemNow;

						// If the held item accepts the move, follow-up work depends on its kind
						// and the move is consumed; if not, the item is released at the else
						// branch.
						if(HandleMouseMoveAction(eventArguments, bIsBlurringComparedToLastState, mouseItemNow)) {
							if(m_mouseObject.Item is SeriesBaseXY) {
								SeriesBaseXY series = m_mouseObject.Item as SeriesBaseXY;
								// IU holds the series only while it is in Drag state and is
								// cleared otherwise, so the chart-manager path below runs only
								// during a drag.
								if(series.m_stateMouseEffect == MouseItemBase.ObjectMouseState.Drag) {
									IU = series;
								}
								else {
									IU = null;
								}

								#region Allow chart manager to handle it

								// With a chart manager present, a dragged series is handed to it
								// and no other handling runs.
								if(m_chartEngine.m_chartManager != null && IU != null) {
									m_chartEngine.m_chartManager.DoHandleSeriesMouseMove(m_chartEngine, this, series, new PointInt(mouseCoordX, mouseCoordY));
									return true;
								}

								#endregion
								// Zoom/pan handling gets the move first; the series handler runs
								// only when that returns false.
								if(!ZoomPanMouseMove(eventArguments, eventType, bIsBlurringComparedToLastState)) {
									SeriesMouseMove(eventArguments, eventType, bIsBlurringComparedToLastState);
								}
							}
							else if(m_mouseObject.Item is Arction.WinForms.Charting.Axes.AxisXYBase) {
								Arction.WinForms.Charting.Axes.AxisXYBase axisMousedNow = m_mouseObject.Item as Arction.WinForms.Charting.Axes.AxisXYBase;
								// For TL.C the map is flagged for re-render; a linear axis clears
								// m_bIsMouseOverMajorTickAxis, any other scale sets it when the
								// minimum is at or below m_dZeroLogClamp, e.g. minimum 0.5 with
								// clamp 1 gives true.
								if(axisMousedNow.m_titleOnMajorTickMark == Arction.WinForms.Charting.Axes.AxisXYBase.TL.C) {
									// Update map items.
									if(this.m_map != null) {
										this.m_map.m_bNeedNewRenderBecauseOfAXiUpdate = true;
									}

									if(axisMousedNow.m_scaleType == ScaleType.Linear) {
										axisMousedNow.m_bIsMouseOverMajorTickAxis = false;
									}
									else {
										axisMousedNow.m_bIsMouseOverMajorTickAxis = axisMousedNow.m_dMinimum <= axisMousedNow.m_dZeroLogClamp;
									}
								}
								else if(axisMousedNow.m_titleOnMajorTickMark == Arction.WinForms.Charting.Axes.AxisXYBase.TL.F
									|| axisMousedNow.m_titleOnMajorTickMark == Arction.WinForms.Charting.Axes.AxisXYBase.TL.H) {
									// Update map items.
									if(this.m_map != null) {
										this.m_map.m_bNeedNewRenderBecauseOfAXiUpdate = true;
									}

									// For TL.F or TL.H the automatic label positions are marked
									// dirty in addition to the map update.
									m_autoLabelLocator.SetDataDirty();
								}
							}
							// Any accepted held item consumes the move, whatever its kind.
							return true;
						}
						else {
							// Releasing the held item lets the lower-priority tests below run on
							// this same move.
							m_mouseObject.Item = null;
						}
					}
					else if(mouseItemNow.m_stateMouseEffect == MouseItemBase.ObjectMouseState.NoAction) {
						// A held item in NoAction is dropped as well; IdleMouseOver and Release
						// items stay held and fall through.
						m_mouseObject.Item = null;
					}
				}
				#endregion

				#region Annotations mouse effects

				// Front annotations: visible, not behind, not rendered behind axes, or the held
				// item regardless of those flags, since && binds tighter than ||. The blur flag is
				// passed as false here.
				for(int i = countAnnotations - 1; 0 <= i; i--) {
					AnnotationXY annotationObject = m_chartEngine.DesignObjectList[i];
					if(annotationObject.m_bVisible && !annotationObject.m_bBehind && !annotationObject.m_bRenderBehindAxes
						|| annotationObject == m_mouseObject.Item) {
						if(HandleMouseMoveAction(eventArguments, false, annotationObject)) {
							return true;
						}
					}
				}

				#endregion

				#region Titles

				// Handle view titles.
				if(m_chartEngine.m_title != null) {
					// The chart title takes part only when it is visible, has mouse interaction on
					// and is not already the held item.
					if(m_chartEngine.m_title.m_bVisible && m_chartEngine.m_title.m_bMouseInteraction) {
						if(mouseItem != m_chartEngine.m_title) {
							if(this.HandleMouseMoveAction(eventArguments, bIsBlurringComparedToLastState, m_chartEngine.m_title)) {
								return true;
							}
						}
					}
				}
				// Handle view scroll bars.
				bool bHandleH = this.HandleHorizontalScrollBarsMouseMove(eventArguments, bIsBlurringComparedToLastState, mouseItem);
				bool bHandleV = this.HandleVerticalScrollBarsMouseMove(eventArguments, bIsBlurringComparedToLastState, mouseItem);
				// Both scroll-bar handlers have already run, so horizontal and vertical bars each
				// update their state even when the other one took the move.
				if(bHandleH || bHandleV) {
					return true;
				}
				// Handle legend boxes and related series.
				if(m_listLegendBoxes != null && 0 < m_listLegendBoxes.Count) {
					// Legend boxes are tested from the last to the first.
					for(int i = m_listLegendBoxes.Count - 1; 0 <= i; i--) {
						LegendBoxXY legendBox = m_listLegendBoxes[i];
						if(legendBox != null) {
							// Reset internal mouse hit state info.
							legendBox.m_drawItemMouseDown = null;
							// Both hit records are cleared on every move, for hidden boxes too, so
							// no stale hit survives from an earlier move.
							legendBox.m_drawItemMouseMove = null;

							if(legendBox.m_bVisible) {
								if(legendBox.m_bMouseInteraction) {
									if(mouseItem != legendBox) { // Do not accept when already on the same...
										bool bSeriesHighlightedNow = false;
										// Series highlighting from legend entries runs only when
										// the box enables it and is in IdleMouseOver state.
										if(legendBox.m_bHighlightSeriesWhenMouseOverTitle && legendBox.m_stateMouseEffect == MouseItemBase.ObjectMouseState.IdleMouseOver) {
											IList<SeriesXY.SeriesBaseXY> listSeries = this.GetAll2DSeries();
											bool bIsMousedStarted = false;

											// The design-object index is set to -1 for the series
											// hit tests and restored afterwards, so code outside
											// sees its original value.
											int iOrig = m_chartEngine.m_nDesignObjectListIndexBeingNHandled;
											m_chartEngine.m_nDesignObjectListIndexBeingNHandled = -1;

											legendBox.m_bObjectHandledHitTestForState = false;
											foreach(SeriesXY.SeriesBaseXY series in listSeries) {
												LegendBoxMouseObject mii = series.XV;

												bool bStatePrev = false;
												bool bStateNow = false;
												SeriesXY.SeriesBaseXY seriesStatus = mii.m_objectSource as SeriesXY.SeriesBaseXY;
												if(seriesStatus != null) {
													bStatePrev = seriesStatus.m_bMouseIsOverGraphSeries;

													// Only the first series whose legend entry is hit
													// gets the over state; every other series is set
													// false. E.g. with three series and a hit on the
													// second: first false, second true, third false
													// without a hit test, because bIsMousedStarted
													// short-circuits it.
													if(!bIsMousedStarted && mii.HitTest(mouseCoordX, mouseCoordY, legendBox, this)) {
														seriesStatus.SetMouseIsOverGraphSeries(true);

														bSeriesHighlightedNow = true;
														bIsMousedStarted = true;
													}
													else {
														seriesStatus.SetMouseIsOverGraphSeries(false);
														if (bStatePrev != seriesStatus.m_bMouseIsOverGraphSeries) {
															// A series losing its highlight also counts as a
															// change, so the move is consumed below even without
															// a new hit.
															bSeriesHighlightedNow = true;
														}
													}
													bStateNow = seriesStatus.m_bMouseIsOverGraphSeries;
												}
												// The licensing hit test and the legend's
												// series-title event fire only when the over state
												// changed; when the source is not a series, both
												// states stay false and nothing fires.
												if(bStatePrev != bStateNow) {
													DoLicensingHitTest(bStateNow, seriesStatus);
													legendBox.OnSeriesTitleMouseMove(bStateNow, seriesStatus);
												}
											}
											m_chartEngine.m_nDesignObjectListIndexBeingNHandled = iOrig;

											// On a hit the box takes its interaction state,
											// records that it drove series states, and becomes the
											// held item if none is held.
											if(bIsMousedStarted) {
												legendBox.m_stateMouseEffect = legendBox.m_stateMouseInteraction;
												legendBox.m_bObjectHandledHitTestForState = true;
												if(m_mouseObject.Item == null) {
													m_mouseObject.Item = legendBox;
												}
												return true;
											}
										}

										// Handle mouse state updates from all series to not to stay on MouseIsOverGraphSeries..
										if(legendBox.m_bObjectHandledHitTestForState && legendBox.m_stateMouseEffect == MouseItemBase.ObjectMouseState.NoAction) {
											foreach(SeriesXY.SeriesBaseXY series in this.GetAll2DSeries()) {
												SeriesBaseXY seriesStatus = series;
												if(seriesStatus != null) {
													seriesStatus.SetMouseIsOverGraphSeries(false);
												}
											}
											legendBox.m_bObjectHandledHitTestForState = false;
										}

										// The box's scroll bars are tried before the box itself;
										// if a highlight changed during this move,
										// m_bForceLastHitKnowledgeAbandon is set on the box.
										if(HandleMouseMoveOnLegendBoxScrollBars(legendBox, eventArguments, bIsBlurringComparedToLastState)) {
											if(bSeriesHighlightedNow) {
												legendBox.m_bForceLastHitKnowledgeAbandon = true;
											}
											return true;
										}
										else if(this.HandleMouseMoveAction(eventArguments, bIsBlurringComparedToLastState, legendBox)) {
											if(bSeriesHighlightedNow) {
												legendBox.m_bForceLastHitKnowledgeAbandon = true;
											}
											return true;
										}

										// A highlight change alone consumes the move even when
										// neither the scroll bars nor the box took it.
										if(bSeriesHighlightedNow) {
											return true;
										}
									}
								}
							}
						}
					} // for
				}

				// The map handler is given mouse interaction only for this call and loses it again
				// on both outcomes; when it declines, its state is also reset to Idle.
				if(m_chartEngine.m_mapHandler != null) {
					AnnotationXY mapItem = m_chartEngine.m_mapHandler;
					mapItem.m_bMouseInteraction = true;
					if(HandleMouseMoveAction(eventArguments, bIsBlurringComparedToLastState, mapItem)) {
						mapItem.m_bMouseInteraction = false;
						mapItem.m_bMouseInteractionDrag = false;
						return true;
					}
					else {
						mapItem.m_bMouseInteraction = false;
						mapItem.m_bMouseInteractionDrag = false;
						mapItem.m_stateMouseEffect = MouseItemBase.ObjectMouseState.Idle;
					}
				}

				#endregion

				#region Axes show/hide, titles, units

				// Handle axes show/hide and scroll bars.
				List<AxisXYBase> listAxesWithShowHide = new List<AxisXYBase>(20);
				// Y axes are tested before X axes, each only when visible and not already held.
				listAxesWithShowHide.AddRange(m_listYAxes);
				listAxesWithShowHide.AddRange(m_listXAxes);
				for(int i = 0; i < listAxesWithShowHide.Count; i++) {
					AxisXYBase axisX = listAxesWithShowHide[i];
					if(axisX != null && axisX.m_bVisible) {
						if(axisX != mouseItem) {
							if(HandleMouseMoveAction(eventArguments, bIsBlurringComparedToLastState, axisX)) {
								// Any TL value other than None flags the map for re-render when an
								// axis takes the move.
								if(axisX.m_titleOnMajorTickMark != Arction.WinForms.Charting.Axes.AxisXYBase.TL.None) {
									// Update map items.
									if(this.m_map != null) {
										this.m_map.m_bNeedNewRenderBecauseOfAXiUpdate = true;
									}
								}
								return true;
							}
						}
					}
				}

				#endregion

				#region Annotations

				// Check annotation hit tests.
				for(int i = countAnnotations - 1; 0 <= i; i--) {
					AnnotationXY annotationObject = m_chartEngine.DesignObjectList[i];

					// Exactly one of m_bBehind and m_bRenderBehindAxes must be set (XOR). E.g.
					// behind true, behind-axes false is tested here; both true waits until after
					// the series; both false was tested in the first annotation loop.
					if(annotationObject.m_bVisible && (annotationObject.m_bBehind ^ annotationObject.m_bRenderBehindAxes)) {
						if(annotationObject != mouseItem) {
							if(HandleMouseMoveAction(eventArguments, false, annotationObject)) {
								return true;
							}
						}
					}
				}

				#endregion

				#region Titles

				// View titles, then the PT and ST lists, each last to first; each entry's
				// m_titleRelated is used as a TitleBase and needs only to be visible.
				for(int i = m_listViewTitles.Count - 1; 0 <= i; i--) {
					if(m_listViewTitles[i].m_titleRelated != null) {
						TitleBase title = m_listViewTitles[i].m_titleRelated as TitleBase;
						if(title.m_bVisible) {
							if(title != mouseItem) {
								if(HandleMouseMoveAction(eventArguments, bIsBlurringComparedToLastState, title)) {
									return true;
								}
							}
						}
					}
				}

				for(int i = PT.Count - 1; 0 <= i; i--) {
					if(PT[i].m_titleRelated != null) {
						TitleBase title = PT[i].m_titleRelated as TitleBase;
						if(title.m_bVisible) {
							if(title != mouseItem) {
								if(HandleMouseMoveAction(eventArguments, bIsBlurringComparedToLastState, title)) {
									return true;
								}
							}
						}
					}
				}

				for(int i = ST.Count - 1; 0 <= i; i--) {
					if(ST[i].m_titleRelated != null) {
						TitleBase title = ST[i].m_titleRelated as TitleBase;
						if(title.m_bVisible) {
							if(title != mouseItem) {
								if(HandleMouseMoveAction(eventArguments, bIsBlurringComparedToLastState, title)) {
									return true;
								}
							}
						}
					}
				}

				#endregion

				#region Axis titles, units.

				// Check axis title and unit hittests.
				int countYAxes = this.m_listYAxes != null ? this.m_listYAxes.Count : 0;
				// Y axis titles, Y axis units, X axis titles, then X axis units, each requiring
				// visibility and m_bMouseInteraction on both the axis part and the axis.
				for(int i = countYAxes - 1; 0 <= i; i--) {
					if(m_listYAxes[i] != null && m_listYAxes[i].m_bVisible) {
						if(m_listYAxes[i].m_title != null) {
							TitleBase titleYAxisTitle = m_listYAxes[i].m_title;
							if(titleYAxisTitle.m_bVisible && titleYAxisTitle.m_bMouseInteraction && titleYAxisTitle != mouseItem) {
								if(HandleMouseMoveAction(eventArguments, bIsBlurringComparedToLastState, titleYAxisTitle)) {
									return true;
								}
							}
						}
					}
				}
				for(int i = countYAxes - 1; 0 <= i; i--) {
					if(m_listYAxes[i] != null && m_listYAxes[i].m_bVisible) {
						if(m_listYAxes[i].m_units != null) {
							TitleBase titleYAxisUnits = m_listYAxes[i].m_units;
							if(titleYAxisUnits.m_bVisible && titleYAxisUnits.m_bMouseInteraction && titleYAxisUnits != mouseItem) {
								if(HandleMouseMoveAction(eventArguments, bIsBlurringComparedToLastState, titleYAxisUnits)) {
									return true;
								}
							}
						}
					}
				}

				int countXAxes = this.m_listXAxes != null ? this.m_listXAxes.Count : 0;
				for(int i = countXAxes - 1; 0 <= i; i--) {
					if(m_listXAxes[i] != null && m_listXAxes[i].m_bVisible) {
						if(m_listXAxes[i].m_title != null) {
							TitleBase titleXAxisTitle = m_listXAxes[i].m_title;
							if(titleXAxisTitle.m_bVisible && titleXAxisTitle.m_bMouseInteraction && titleXAxisTitle != mouseItem) {
								if(HandleMouseMoveAction(eventArguments, bIsBlurringComparedToLastState, titleXAxisTitle)) {
									return true;
								}
							}
						}
					}
				}
				for(int i = countXAxes - 1; 0 <= i; i--) {
					if(m_listXAxes[i] != null && m_listXAxes[i].m_bVisible) {
						if(m_listXAxes[i].m_units != null) {
							TitleBase titleXAxisUnits = m_listXAxes[i].m_units;
							if(titleXAxisUnits.m_bVisible && titleXAxisUnits.m_bMouseInteraction && titleXAxisUnits != mouseItem) {
								if(HandleMouseMoveAction(eventArguments, bIsBlurringComparedToLastState, titleXAxisUnits)) {
									return true;
								}
							}
						}
					}
				}
				#endregion

				#region Cursors

				// Only cursors not marked behind are tested here; if the held item is a cursor,
				// only that cursor is tested, otherwise all are, in list order.
				if(m_mouseObject.Item is LineSeriesCursor) {
					LineSeriesCursor cursor = m_mouseObject.Item as LineSeriesCursor;
					if(cursor.m_bVisible && cursor != mouseItem && !cursor.m_bBehind) {
						if(HandleMouseMoveAction(eventArguments, bIsBlurringComparedToLastState, cursor)) {
							return true;
						}
					}
				}
				else {
					// Check series cursor hittests.
					int countCursors = m_listCursors != null ? m_listCursors.Count : 0;
					for(int i = 0; i < countCursors; i++) {
						LineSeriesCursor cursor = m_listCursors[i];
						if(cursor.m_bVisible && cursor != mouseItem && !cursor.m_bBehind) {
							if(HandleMouseMoveAction(eventArguments, bIsBlurringComparedToLastState, cursor)) {
								return true;
							}
						}
					}
				}
				#endregion

				#region Event markers

				// Check chart event markers.
				int countCEMarkers = m_listChartEventMarkers != null ? m_listChartEventMarkers.Count : 0;
				// Each chart event marker is tested before its label, and the label only when it
				// exists and is visible.
				for(int i = countCEMarkers - 1; 0 <= i; i--) {
					if(m_listChartEventMarkers[i].m_bVisible && m_listChartEventMarkers[i] != mouseItem) {
						if(HandleMouseMoveAction(eventArguments, bIsBlurringComparedToLastState, m_listChartEventMarkers[i])) {
							return true;
						}
						else if(m_listChartEventMarkers[i].m_label != null
							&& m_listChartEventMarkers[i].m_label.m_bVisible) {
							if(HandleMouseMoveAction(eventArguments, bIsBlurringComparedToLastState, m_listChartEventMarkers[i].m_label)) {
								return true;
							}
						}
					}
				}

				// Check series event markers.
				foreach(PointLineSeriesBase series in GetAllLineSeries()) {
					// Line-series event markers follow the same marker-then-label order, last
					// marker first.
					int countSeriesEMarkers = series.m_listSeriesEventMarkers != null ? series.m_listSeriesEventMarkers.Count : 0;
					for(int i = countSeriesEMarkers - 1; 0 <= i; i--) {
						if(series.m_listSeriesEventMarkers[i].m_bVisible && series.m_listSeriesEventMarkers[i] != mouseItem) {
							if(HandleMouseMoveAction(eventArguments, bIsBlurringComparedToLastState, series.m_listSeriesEventMarkers[i])) {
								return true;
							}
							else if(series.m_listSeriesEventMarkers[i].m_label != null
								&& series.m_listSeriesEventMarkers[i].m_label.m_bVisible) {
								if(HandleMouseMoveAction(eventArguments, bIsBlurringComparedToLastState, series.m_listSeriesEventMarkers[i].m_label)) {
									return true;
								}
							}
						}
					}
				}
				// Check series event markers.
				foreach(StockSeries series in this.m_listStockStickSeries) {
					// Stock series event markers use the same marker-then-label order.
					int countSeriesEMarkers = series.m_listSeriesEventMarkers.Count;
					for(int i = countSeriesEMarkers - 1; 0 <= i; i--) {
						if(series.m_listSeriesEventMarkers[i].m_bVisible && series.m_listSeriesEventMarkers[i] != mouseItem) {
							if(HandleMouseMoveAction(eventArguments, bIsBlurringComparedToLastState, series.m_listSeriesEventMarkers[i])) {
								return true;
							}
							else if(series.m_listSeriesEventMarkers[i].m_label != null) {
								if(HandleMouseMoveAction(eventArguments, bIsBlurringComparedToLastState, series.m_listSeriesEventMarkers[i].m_label)) {
									return true;
								}
							}
						}
					}
				}
				// Check series event markers.
				foreach(HighLowSeriesBase series in GetAllHighLowSeries()) {
					// High-low series event markers use the same order.
					int countSeriesEMarkers = series.m_listSeriesEventMarkers != null ? series.m_listSeriesEventMarkers.Count : 0;
					for(int i = countSeriesEMarkers - 1; 0 <= i; i--) {
						if(series.m_listSeriesEventMarkers[i].m_bVisible && series.m_listSeriesEventMarkers[i] != mouseItem) {
							if(HandleMouseMoveAction(eventArguments, bIsBlurringComparedToLastState, series.m_listSeriesEventMarkers[i])) {
								return true;
							}
							else if(series.m_listSeriesEventMarkers[i].m_label != null) {
								if(HandleMouseMoveAction(eventArguments, bIsBlurringComparedToLastState, series.m_listSeriesEventMarkers[i].m_label)) {
									return true;
								}
							}
						}
					}
				}

				#endregion
			}

			#region ZoomPanState handling: Rectangle mouse zooming

			// OT.m_mouseMode is set to ZE.A before the rectangle is computed; if
			// ComputeRectangleZoomingRectangle leaves it at ZE.None, the move is consumed without
			// drawing.
			if(ZoomPanState == YE.F) {
				OT.m_mouseMode = ZE.A;
				switch(m_zoomPanOptions.m_rectangleZoomMode) {
					#region HorizontalAndVertical
					case RectangleZoomMode.HorizontalAndVertical:
						// Moves under the threshold are consumed without drawing. E.g. threshold
						// (4,4), press at (100,100): mouse at (102,103) returns here; at (106,101)
						// the X distance 6 reaches the rectangle code. Horizontal mode checks only
						// X, Vertical only Y.
						if(Math.Abs(m_pnMouseDownCoord.X - mouseCoordX) < m_zoomPanOptions.m_rectangleZoomingThreshold.m_iX
							&& Math.Abs(m_pnMouseDownCoord.Y - mouseCoordY) < m_zoomPanOptions.m_rectangleZoomingThreshold.m_iY) {
							return true;
						}
						else {
							// Every mode that passes its threshold continues into the shared
							// rectangle code below.
							goto case RectangleZoomMode.AboutXYZoomOrigin;
						}
					#endregion

					#region Horizontal
					case RectangleZoomMode.Horizontal:
						if(Math.Abs(m_pnMouseDownCoord.X - mouseCoordX) < m_zoomPanOptions.m_rectangleZoomingThreshold.m_iX) {
							return true;
						}
						else {
							goto case RectangleZoomMode.AboutXYZoomOrigin;
						}
					#endregion

					#region Vertical
					case RectangleZoomMode.Vertical:
						if(Math.Abs(m_pnMouseDownCoord.Y - mouseCoordY) < m_zoomPanOptions.m_rectangleZoomingThreshold.m_iY) {
							return true;
						}
						else {
							goto case RectangleZoomMode.AboutXYZoomOrigin;
						}
					#endregion

					#region AboutXYZoomOrigin, default

					case RectangleZoomMode.AboutXYZoomOrigin:
					default:
						ComputeRectangleZoomingRectangle(m_pnMouseDownCoord.X, m_pnMouseDownCoord.Y, mouseCoordX, mouseCoordY);
						if(OT.m_mouseMode == ZE.None) {
							return true;
						}
						// The rectangle edges as computed into OT.
						int l = OT.m_iX;
						int r = OT.m_iX2;
						int t = OT.m_iY;
						int b = OT.m_iY2;

						// The current point is kept within the rectangle drawn, so the release
						// (MouseUp) zooms to that rectangle, not past the graph.
						m_pointMouseZoomCurrent.X = Math.Max(l, Math.Min(r, mouseCoordX));
						// E.g. with l = 10, r = 200, a mouse X of 250 gives 200 and a mouse X of 5
						// gives 10; Y is clamped between t and b the same way.
						m_pointMouseZoomCurrent.Y = Math.Max(t, Math.Min(b, mouseCoordY));

						// The zoom-out figure is drawn when the right-to-left action is not
						// RectangleZoomIn and OT.m_mouseMode is ZE.F: two diagonal segments (l,t
						// to r,b and l,b to r,t) and a closed five-point border.
						if(m_zoomPanOptions.m_rightToLeftZoomAction != RightToLeftZoomActionXY.RectangleZoomIn
							&& OT.m_mouseMode == ZE.F) {
							PointFloat[] zoomOutLinePositions = new PointFloat[]{
										new PointFloat(l, t),
										new PointFloat(r, b),
										new PointFloat(l, b),
										new PointFloat(r,t)
										};

							PointFloat[] zoomOutBorderPositions = new PointFloat[]{
										new PointFloat(l, t),
										new PointFloat(r, t),
										new PointFloat(r, b),
										new PointFloat(l,b),
										new PointFloat(l,t)
										};

							// The diagonals are written into YR and the border into XR, both with
							// the zoom-out line style.
							m_chartEngine.m_rd.MakeLineDrawData(ref YR,
								zoomOutLinePositions,
								true,
								m_zoomPanOptions.m_zoomOutRectLine.m_fWidth,
								m_zoomPanOptions.m_zoomOutRectLine.m_enumPattern,
								m_zoomPanOptions.m_zoomOutRectLine.m_iPatternScale,
								m_zoomPanOptions.m_zoomOutRectLine.m_enumAntiAliasing,
								m_zoomPanOptions.m_zoomOutRectLine.m_color.ToArgb(),
								m_zoomPanOptions.m_zoomOutRectLine.m_iThicknessPatternScale,
								true,
								false);

							m_chartEngine.m_rd.MakeLineDrawData(ref XR,
								zoomOutBorderPositions,
								false,
								m_zoomPanOptions.m_zoomOutRectLine.m_fWidth,
								m_zoomPanOptions.m_zoomOutRectLine.m_enumPattern,
								m_zoomPanOptions.m_zoomOutRectLine.m_iPatternScale,
								m_zoomPanOptions.m_zoomOutRectLine.m_enumAntiAliasing,
								m_zoomPanOptions.m_zoomOutRectLine.m_color.ToArgb(),
								m_zoomPanOptions.m_zoomOutRectLine.m_iThicknessPatternScale,
								true,
								false);

							// The zoom-in rectangle is cleared and WR gets the bounds. E.g. l =
							// 10, t = 20, r = 110, b = 70 gives x 10, y 20, width 100, height 50.
							VR = RectangleF.Empty;
							WR = new RectangleF(zoomOutBorderPositions[0].X, Math.Min(zoomOutLinePositions[0].Y, zoomOutLinePositions[1].Y), zoomOutLinePositions[1].X - zoomOutLinePositions[0].X, Math.Abs(zoomOutLinePositions[1].Y - zoomOutLinePositions[0].Y));
						}
						else {
							// Zoom
							WR = RectangleF.Empty;
							// Cannot zoom in vertically.
							if(t == b) {
								// A zero-height rectangle clears VR and consumes the move without
								// drawing, unless the Y axes use the Layered layout.
								if(m_axisLayout.m_YAxesLayout != YAxesLayout.Layered) {
									VR = RectangleF.Empty;
									return true;
								}
							}

							#region Zoom rectangle.

							// The previous XR is disposed before it is replaced, so its render
							// data is released.
							VR = new RectangleF(l, t, r - l, b - t);
							if(XR != null) {
								XR.Dispose();
							}
							XR = m_chartEngine.m_rd.MakeBorderRectDrawData(VR, false,
								m_zoomPanOptions.m_zoomRectLine.m_fWidth,
								m_zoomPanOptions.m_zoomRectLine.m_enumPattern,
								m_zoomPanOptions.m_zoomRectLine.m_iPatternScale,
								m_zoomPanOptions.m_zoomRectLine.m_enumAntiAliasing,
								m_zoomPanOptions.m_zoomRectLine.m_color.ToArgb(),
								m_zoomPanOptions.m_zoomRectLine.m_iThicknessPatternScale
								);
							#endregion
						}

						// The rectangle-zooming event fires on every move that updated either the
						// zoom-in or the zoom-out rectangle.
						m_chartEngine.FireRectangleZoomingEvent(this, this, 0, "");
						return true;
					#endregion
				} // Switch
			}

			#endregion

			#region ZoomPanState handling: Pan

			if(ZoomPanState == YE.K) {
				// X uses start minus current and Y uses current minus start. E.g. start (100,100),
				// mouse (90,105) gives nDiffX 10 and nDiffY 5.
				int nDiffX = m_pointPanStart.X - mouseCoordX;
				int nDiffY = mouseCoordY - m_pointPanStart.Y;

				int distanceX = nDiffX;
				// Absolute distances, used only for the threshold test.
				if(nDiffX < 0) distanceX = -nDiffX;
				int distanceY = nDiffY;
				if(nDiffY < 0) distanceY = -nDiffY;

				// Handle mouse threshold..
				if(this.CU || m_zoomPanOptions.m_iMousePanThreshold <= distanceX || m_zoomPanOptions.m_iMousePanThreshold <= distanceY) {
					// CU latches after the first move reaching the threshold, so later small moves
					// keep panning. E.g. threshold 5 and distances 10 and 5 start panning.
					this.CU = true;

					// Pan XY
					this.XYPan(nDiffX, nDiffY, this.m_listXAxes, this.m_listYAxes, false);

					// The pan direction tells the map which of the two coordinates apply.
					bool x = m_zoomPanOptions.m_panDirection == PanDirection.Both || m_zoomPanOptions.m_panDirection == PanDirection.Horizontal;
					bool y = m_zoomPanOptions.m_panDirection == PanDirection.Both || m_zoomPanOptions.m_panDirection == PanDirection.Vertical;

					if(this.m_map != null) {
						this.m_map.OnSeriesPanned(mouseCoordX, x, mouseCoordY, y);
					}

					Chart_OnSeriesScrolling();

					// Scrolling is always reported; scrolled and panned are reported only while VT
					// is false.
					if(!this.VT) {
						Chart_OnSeriesScrolled();
						Chart_OnSeriesPanned();
					}

					if(this.m_map != null) {
						// Panning clears the map's moused item, so no map item stays highlighted.
						this.m_map.m_mapItemMousedNow = null;
					}

					return true;
				}
			}

			#endregion

			#region Loop over all other series and toggle mouse effect (highlight effect) ON

			// Reached when no earlier stage consumed the move, including panning that has not yet
			// reached its threshold.
			List<SeriesBaseXY> listAll2DSeries = this.m_chartEngine.GetAll2DSeries();
			bool bSeriesHandled = false;

			List<SeriesBaseXY> listSeriesMouseDraggableReleaseNow = new List<SeriesBaseXY>(listAll2DSeries.Count);

			Band bandFill = null;
			SeriesBaseXY mousedSeries = null;
			// Visible series are tested in list order; the held mouseItem counts as a hit without
			// calling its handler.
			for(int i = 0; i < listAll2DSeries.Count; i++) {
				SeriesBaseXY series = listAll2DSeries[i];
				if(series.m_bVisible) {
					if(series == mouseItem || HandleMouseMoveAction(eventArguments, bIsBlurringComparedToLastState, series)) {
						bSeriesHandled = true;
						// Track handled series.
						if(mousedSeries == null) {
							// The first hit becomes mousedSeries; it also becomes mouseItem only
							// when nothing was held.
							mousedSeries = series;
							// If no other handled then track handled mouse reaction from series
							// else also allow additional options from axis, title etc..
							if(mouseItem == null) {
								mouseItem = series;
							}
						}
						// Check is there a need to handle mouse down on band.
						if(bandFill == null) {
							// The first hit Band with m_listMouse_handledItems set becomes
							// bandFill.
							if(series is SeriesXY.Band) {
								if(((SeriesXY.Band)series).m_listMouse_handledItems != null) {
									bandFill = series as SeriesXY.Band;
									// If no other handled then track band handled mouse reaction
									// else also allow additional options from axis, title etc..
									if(mouseItem == null) {
										mouseItem = bandFill;
									}
								}
							}
						}
						// Further hit series that are not in NoAction are collected for release,
						// excluding mousedSeries and bandFill.
						if(series != mousedSeries && series != bandFill
                            && series.m_stateMouseEffect != MouseItemBase.ObjectMouseState.NoAction) {
							listSeriesMouseDraggableReleaseNow.Add(series);
						}
					}
				}
			}

			// Handle band series first as it needs special mouse down conditions.
			if(bandFill != null) {
				// A band takes precedence over plain series and always consumes the move.
				HandleBandMouseMove(listSeriesMouseDraggableReleaseNow, bandFill, mousedSeries, MouseItemBase.ObjectMouseState.IdleMouseOver);
				return true;
			}

			if(mousedSeries != null) {
				// mousedSeries becomes the held item only if none is held; collected series other
				// than the mouse-down object go back to idle, and if a different item stays held,
				// mousedSeries itself is set to Idle.
				if(m_mouseObject.Item == null) {
					m_mouseObject.Item = mousedSeries;
				}

				foreach(SeriesBaseXY seriesToRelease in listSeriesMouseDraggableReleaseNow) {
					if(seriesToRelease != m_objectMouseDown) {
						ViewBase.SetMousedItemToIdle(seriesToRelease);
					}
				}

				if (m_mouseObject.Item != mousedSeries) {
					mousedSeries.m_stateMouseEffect = MouseItemBase.ObjectMouseState.Idle;
				}

				return true;
			}

			if(bSeriesHandled) {
				return true;
			}
			#endregion

			#region Cursors

			// Behind cursors, tested after the series with the same held-cursor rule as the front
			// cursors.
			if(m_mouseObject.Item is LineSeriesCursor) {
				LineSeriesCursor cursor = m_mouseObject.Item as LineSeriesCursor;
				if(cursor.m_bVisible && cursor != mouseItem && cursor.m_bBehind) {
					if(HandleMouseMoveAction(eventArguments, bIsBlurringComparedToLastState, cursor)) {
						return true;
					}
				}
			}
			else {
				// Check series cursor hittests.
				int countCursors = m_listCursors != null ? m_listCursors.Count : 0;
				for(int i = 0; i < countCursors; i++) {
					LineSeriesCursor cursor = m_listCursors[i];
					if(cursor.m_bVisible && cursor != mouseItem && cursor.m_bBehind) {
						if(HandleMouseMoveAction(eventArguments, bIsBlurringComparedToLastState, cursor)) {
							return true;
						}
					}
				}
			}
			#endregion

			// Handle behind annotations over title etc..
			// Check annotation hit tests.
			for(int i = countAnnotations - 1; 0 <= i; i--) {
				AnnotationXY annotationObject = m_chartEngine.DesignObjectList[i];

				// Annotations with both behind flags set are tested last, after the series and
				// cursors.
				if(annotationObject.m_bVisible && annotationObject.m_bBehind && annotationObject.m_bRenderBehindAxes) {
					if(annotationObject != mouseItem) {
						if(HandleMouseMoveAction(eventArguments, bIsBlurringComparedToLastState, annotationObject)) {
							return true;
						}
					}
				}
			}

			#region Map

			// The previously moused map item is kept so the hit computation can be followed by
			// leave and enter events: changed item gives leave then enter, new item gives enter,
			// lost item gives leave, same item fires nothing; bRet is returned in every case.
			MapItem mapItemOriginallyMousedOver = m_map != null ? m_map.m_mapItemMousedNow : null;
			bool bRet = ComputeMouseHitsFromMap(eventArguments);
			if(m_map != null) {
				if(m_map.m_mapItemMousedNow != null) {
					if(mapItemOriginallyMousedOver != null && mapItemOriginallyMousedOver != m_map.m_mapItemMousedNow) {
						m_map.OnMouseLeave(mapItemOriginallyMousedOver, m_map.m_iMouseOverMapItemLayer);
						m_map.OnMouseEnter(m_map.m_mapItemMousedNow, m_map.m_iMouseOverMapItemLayer);
						return bRet;
					}
					else if(mapItemOriginallyMousedOver == null) {
						m_map.OnMouseEnter(m_map.m_mapItemMousedNow, m_map.m_iMouseOverMapItemLayer);
						return bRet;
					}
				}
				else {
					if(mapItemOriginallyMousedOver != null) {
						m_map.OnMouseLeave(mapItemOriginallyMousedOver, m_map.m_iMouseOverMapItemLayer);
					}
				}
			}
			#endregion

			return bRet;

			#endregion Mouse handling in chart
		}

		#endregion
	}
}
