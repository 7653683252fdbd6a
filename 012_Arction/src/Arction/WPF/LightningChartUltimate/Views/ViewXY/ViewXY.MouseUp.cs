using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using SWMI = System.Windows.Input;


namespace Arction.WPF.LightningChartUltimate.Views.ViewXY
{
	/// <summary>
	/// XY graph view.
	/// Allows super-fast data visualization in XY graph.
	/// </summary>
	public partial class ViewXY : ViewBase
	{
		#region OnMouseInput

		/// <summary>
		/// Gives every series the release via LOB, then sorts those left in a non-idle state. The
		/// first band with ZU set takes priority, then the first other hit series, and the rest go
		/// to otherSeries to be set idle. For example, with the mouse free, hits on a line series,
		/// a ZU band and a bar series make the band the owner and set both others idle. Returns
		/// true if any series was hit, even one that was then set idle.
		/// </summary>
		private bool HandleSeriesMouseUp(SWMI.MouseEventArgs eventArguments, MouseEventType eventType, bool mouseNotOverGraph, ref bool isItemFree, List<SeriesXY.SeriesBaseXY> seriesList)
		{
			// Series hit after the first one, to be set idle.
			List<SeriesXY.SeriesBaseXY> otherSeries = new List<SeriesXY.SeriesBaseXY>(seriesList.Count);
			SeriesXY.Band hitBand = null;
			SeriesXY.SeriesBaseXY hitSeries = null;
			bool anyHit = false;
			for (int index = 0; index < seriesList.Count; index++)
			{
				SeriesXY.SeriesBaseXY series = seriesList[index];
				// The series' own mouse state K, updated by LOB, decides whether it counts as hit;
				// the call's return value is not used.
				series.LOB(eventArguments, eventType, CoordinateSystem.C, true, mouseNotOverGraph);
				if (series.K != MouseItemBase.ObjectMouseState.Idle)
				{
					anyHit = true;
					// Only the first band with ZU set counts as the band; later such bands fall
					// through to the series branches.
					if (hitBand == null && series is SeriesXY.Band band && band.ZU)
					{
						hitBand = band;
						// The loop goes on past the qualifying band, so series after it are still
						// hit-tested on this release and later set idle.
						continue;
					}
					else if (hitSeries == null)
					{
						hitSeries = series;
					}
					else if (series.K != MouseItemBase.ObjectMouseState.Idle)
					{
						otherSeries.Add(series);
					}
				}
			}
			if (hitBand != null)
			{
				#region Band is the main item

				// Nothing earlier in this release claimed the mouse, so the band takes it and
				// clears isItemFree for the caller.
				if (isItemFree)
				{
					isItemFree = false;
					VB.Item = hitBand;
				}
				else if (VB.Item != hitBand)
				{
					// An owning series yields to the band; any other kind of owner keeps the mouse
					// and the band is set idle instead.
					if (VB.Item is SeriesXY.SeriesBaseXY previousSeries)
					{
						ViewBase.SetMousedItemToIdle(previousSeries);
						VB.Item = hitBand;
					}
					else
					{
						ViewBase.SetMousedItemToIdle(hitBand);
					}
				}

				// Whoever ends up owning the mouse, every other hit series, hitSeries included,
				// goes back to idle, so at most one series stays active.
				foreach (SeriesXY.SeriesBaseXY series in otherSeries)
				{
					ViewBase.SetMousedItemToIdle(series);
				}
				if (hitSeries != null)
				{
					ViewBase.SetMousedItemToIdle(hitSeries);
				}

				#endregion
			}
			else if (hitSeries != null)
			{
				#region Series is the main item

				if (isItemFree)
				{
					isItemFree = false;
					VB.Item = hitSeries;
				}
				else if (VB.Item != hitSeries)
				{
					// Same takeover as for a band, but an owner that is not a series gets a finer
					// check based on its own state.
					if (VB.Item is SeriesXY.SeriesBaseXY previousSeries)
					{
						ViewBase.SetMousedItemToIdle(previousSeries);
						VB.Item = hitSeries;
					}
					else if (VB.Item is MouseItemBase previousItem)
					{
						// An idle owner gives way, and on a real button-up event WB is cleared as
						// well.
						if (previousItem.K == MouseItemBase.ObjectMouseState.Idle)
						{
							if (eventType == MouseEventType.Up)
							{
								WB = null;
							}

							VB.Item = hitSeries;
						}
						else if (previousItem.K == MouseItemBase.ObjectMouseState.Drag)
						{
							// A dragging owner keeps the mouse while the pointer is still over it;
							// once the pointer has left, it is set idle and the series takes over.
							if (!previousItem.m_bMouseOver)
							{
								ViewBase.SetMousedItemToIdle(previousItem);
								VB.Item = hitSeries;
							}
							else
							{
								ViewBase.SetMousedItemToIdle(hitSeries);
							}
						}
						else
						{
							// An owner in any other state keeps the mouse and the hit series is
							// set idle.
							ViewBase.SetMousedItemToIdle(hitSeries);
						}
					}
					else
					{
						ViewBase.SetMousedItemToIdle(hitSeries);
					}
				}

				foreach (SeriesXY.SeriesBaseXY series in otherSeries)
				{
					ViewBase.SetMousedItemToIdle(series);
				}
				#endregion
			}
			else if (VB.Item is MouseItemBase mouseItem)
			{
				#region Other mouse item

				// No series was hit, so only the current owner is reconciled: an idle owner clears
				// WB on button-up, a dragging owner is set idle once the pointer has left it, and
				// otherwise WB is set idle when it is not the owner.
				if (mouseItem.K == MouseItemBase.ObjectMouseState.Idle)
				{
					if (eventType == MouseEventType.Up)
					{
						WB = null;
					}
				}
				else if (mouseItem.K == MouseItemBase.ObjectMouseState.Drag)
				{
					if (!mouseItem.m_bMouseOver)
					{
						ViewBase.SetMousedItemToIdle(mouseItem);
					}
					else
					{
						if (mouseItem != WB)
						{
							ViewBase.SetMousedItemToIdle(WB as MouseItemBase);
						}
					}
				}
				else if (mouseItem != WB)
				{
					ViewBase.SetMousedItemToIdle(WB as MouseItemBase);
				}
				#endregion
			}
			// The caller ORs this hit flag, not the ownership outcome, into its handled flag.
			return anyHit;
		}


		/// <summary>
		/// Returns false at once when B is null; otherwise returns the accumulated handled flag, or
		/// true when a stage consumes the release early. Earlier stages win ownership because later
		/// ones see isItemFree already cleared.
		/// </summary>
		protected override bool MouseUp(SWMI.MouseEventArgs eventArguments, MouseEventType eventType, LightningChartUltimate chart)
		{
			if (B == null)
			{
				return false;
			}

			bool mouseNotOverGraph = !m_bMouseIsOverGraph;

			bool isItemFree = true;
			bool handled = false;


			// The title takes part only when LEB is not in the C state.
			if (LEB != PannerType.C)
			{
				if (B.m_title != null && B.m_title.m_bVisible && B.m_title.m_bMouseInteraction)
				{
					HandleMouseUpAction(eventArguments, eventType, mouseNotOverGraph, ref isItemFree, ref handled, B.m_title);
				}
			}


			// Scroll bars are processed whatever the LEB state.
			HandleScrollBarsMouseUp(eventArguments, eventType, mouseNotOverGraph, ref isItemFree, ref handled);


			// For LegendBox MouseObject (legendbox itself and individual series)
			int xAbsolute = chart.VAB;
			int yAbsolute = chart.WAB;

			if (LEB != PannerType.C && m_legendBox != null && m_legendBox.m_bVisible && m_legendBox.m_bMouseInteraction)
			{
				// Edges are inclusive: a point exactly on the right or bottom edge of m_borderRect
				// still counts as inside.
				if (xAbsolute >= m_legendBox.m_borderRect.X && xAbsolute <= m_legendBox.m_borderRect.Right && yAbsolute >= m_legendBox.m_borderRect.Y && yAbsolute <= m_legendBox.m_borderRect.Bottom)
				{
					#region Mouse is currently over the LegendBox area.

					IList<SeriesXY.SeriesBaseXY> listSeries = GetAll2DSeries();

					m_legendBox.RB = null;
					m_legendBox.QB = null;

					if (m_legendBox.m_bShowCheckboxes)
					{
						foreach (SeriesXY.SeriesBaseXY series in listSeries)
						{
							// Cast all series to clickable LegendBoxMouseObjects.
							LegendBoxMouseObject legendBoxMouseObject = series as LegendBoxMouseObject;
							if (legendBoxMouseObject.I(xAbsolute, yAbsolute, m_legendBox, this))
							{
								// Toggle series' visibility based on checkbox click.
								if (m_legendBox.QB != null)
								{
									// Both the field and the dependency property are updated so
									// the stored flag and the bound Visible value agree.
									series.m_bVisible = !series.m_bVisible;
									series.SetCurrentValue(SeriesXY.SeriesBaseXY.VisibleProperty, series.m_bVisible);
								}

								// A hit bar series also triggers FED, whether or not its
								// visibility changed.
								if (series is SeriesXY.BarSeries)
								{
									FED();
								}

								series.XOB();

								return true;
							}
						}
					}
					else if (!m_legendBox.m_bMoveFromSeriesTitle)
					{
						foreach (SeriesXY.SeriesBaseXY series in listSeries)
						{
							// Cast all series to clickable LegendBoxMouseObjects.
							LegendBoxMouseObject legendBoxMouseObject = series as LegendBoxMouseObject;

							// Without checkboxes, and unless m_bMoveFromSeriesTitle is set, a hit
							// reported by J also ends handling at once.
							if (legendBoxMouseObject.J(xAbsolute, yAbsolute, m_legendBox, this))
							{
								return true;
							}
						}
					}

					#endregion
				}

				// Reached when the pointer is outside the box or no entry was hit, so the legend
				// box itself gets the release as an ordinary mouse item.
				HandleMouseUpAction(eventArguments, eventType, mouseNotOverGraph, ref isItemFree, ref handled, m_legendBox);
			}

			#region Tile Layer FenteTo Legend Box

			if (m_map != null && 0 < m_map.m_listTileLayers.Count)
			{
				// Tile layers are walked last to first; OpenStreetMap and Satellite layers are
				// skipped, and only a visible layer whose FenteTo legend box is visible and
				// interactive passes the release on.
				for (int i = m_map.m_listTileLayers.Count - 1; 0 <= i; i--)
				{
					Maps.TileLayer tileLayer = m_map.m_listTileLayers[i];
					if (tileLayer.m_bVisible && tileLayer.m_layerType != Arction.WPF.LightningChartUltimate.Maps.TileLayer.LayerType.OpenStreetMap && tileLayer.m_layerType != Arction.WPF.LightningChartUltimate.Maps.TileLayer.LayerType.Satellite)
					{
						Maps.FenteToLegendBox fenteToLegendBox = tileLayer.m_fenteToConfig.m_fenteToLegendBox;

						if (fenteToLegendBox.m_bVisible && fenteToLegendBox.m_bMouseInteraction)
						{
							HandleMouseUpAction(eventArguments, eventType, mouseNotOverGraph, ref isItemFree, ref handled, fenteToLegendBox);
						}
					}
				}
			}

			#endregion

			#region Fast-index -> FOR

			// ZB, OEB, REB, PEB and QEB are handled in this order, each from its last element to
			// its first, skipping elements whose L is null, and only outside the C state.
			int fastIndex_ui_A = ZB.Count;

			if (LEB != PannerType.C && 0 < fastIndex_ui_A)
			{
				for (int index = fastIndex_ui_A - 1; 0 <= index; index--)
				{
					if (ZB[index].L != null)
						HandleMouseUpAction(eventArguments, eventType, mouseNotOverGraph, ref isItemFree, ref handled, ZB[index].L);
				}
			}

			int fastIndex_ui_B = OEB.Count;
			if (LEB != PannerType.C && 0 < fastIndex_ui_B)
			{
				for (int index = fastIndex_ui_B - 1; 0 <= index; index--)
				{
					if (OEB[index].L != null)
					{
						HandleMouseUpAction(eventArguments, eventType, mouseNotOverGraph, ref isItemFree, ref handled, OEB[index].L);
					}
				}
			}

			int fastIndex_UI_C = REB.Count;
			if (LEB != PannerType.C && 0 < fastIndex_UI_C)
			{
				for (int index = fastIndex_UI_C - 1; 0 <= index; index--)
				{
					if (REB[index].L != null)
						HandleMouseUpAction(eventArguments, eventType, mouseNotOverGraph, ref isItemFree, ref handled, REB[index].L);
				}
			}

			int fastIndex_UI_D = PEB.Count;
			if (LEB != PannerType.C && 0 < fastIndex_UI_D)
			{
				for (int index = fastIndex_UI_D - 1; 0 <= index; index--)
				{
					if (PEB[index].L != null)
					{
						HandleMouseUpAction(eventArguments, eventType, mouseNotOverGraph, ref isItemFree, ref handled, PEB[index].L);
					}
				}
			}


			int fastIndex_UI_E = QEB.Count;
			if (LEB != PannerType.C && 0 < fastIndex_UI_E)
			{
				for (int index = fastIndex_UI_E - 1; 0 <= index; index--)
				{
					if (QEB[index].L != null)
					{
						HandleMouseUpAction(eventArguments, eventType, mouseNotOverGraph, ref isItemFree, ref handled, QEB[index].L);
					}
				}
			}

			#endregion


			// The annotation count is read once and reused for both the front and the behind
			// annotation passes.
			int annCount = B.JW.Count;
			if (LEB == PannerType.A)
			{
				// Front pass: only annotations with m_bBehind false, ahead of cursors, axes and
				// series.
				HandleAnnotationsMouseUp(eventArguments, eventType, mouseNotOverGraph, ref isItemFree, ref handled, annCount, false);

				int cursorCount = m_listCursors.Count;
				if (LEB != PannerType.C && 0 < cursorCount)
				{
					for (int index = 0; index < cursorCount; index++)
					{
						// Cursors not marked behind run here; behind cursors wait until after the
						// series.
						if (!m_listCursors[index].m_bBehind)
						{
							HandleMouseUpAction(eventArguments, eventType, mouseNotOverGraph, ref isItemFree, ref handled, m_listCursors[index]);
						}
					}
				}

				// A dragged series that disallows dragging is dropped from OFB, so the release
				// takes the ordinary axis path instead of the drop path.
				if (OFB != null && OFB.m_bDisableDragging)
				{
					OFB = null;
				}
				List<SeriesXY.SeriesBaseXY> listCachedSeriesAll = B.BQC();
				if (OFB == null)
				{
					if (m_listYAxes != null)
					{
						for (int axis_index = 0; axis_index < m_listYAxes.Count; axis_index++)
						{
							Axes.AxisY aAxis = m_listYAxes[axis_index];

							// An axis that already owns the mouse makes the release count as
							// handled even when its hit test below fails.
							handled |= VB.Item == aAxis;

							// A hitting axis takes the mouse when it is free and is otherwise set
							// idle; either way the mouse is marked taken and the release handled.
							if (aAxis.LOB(eventArguments, eventType, CoordinateSystem.C, true, mouseNotOverGraph))
							{
								if (!isItemFree)
									ViewBase.SetMousedItemToIdle(aAxis);
								else
									VB.Item = aAxis;

								isItemFree = false;
								handled = true;
							}
							// ID is set on every axis in both loops, hit or not.
							aAxis.ID = true;
						}
					}
					if (m_listXAxes != null)
					{
						for (int axis_index = 0; axis_index < m_listXAxes.Count; axis_index++)
						{
							Axes.AxisX aAxis = m_listXAxes[axis_index];

							handled |= VB.Item == aAxis;

							if (aAxis.LOB(eventArguments, eventType, CoordinateSystem.C, true, mouseNotOverGraph))
							{
								if (!isItemFree)
									ViewBase.SetMousedItemToIdle(aAxis);
								else
									VB.Item = aAxis;

								isItemFree = false;
								handled = true;
							}
							aAxis.ID = true;
						}
					}


					HandleEventMarkersMouseUp(eventArguments, eventType, listCachedSeriesAll, mouseNotOverGraph, ref isItemFree, ref handled);

					// Once an axis or event marker has handled the release, only the behind
					// annotations still run; behind cursors and series are skipped.
					if (handled)
					{
						HandleAnnotationsMouseUp(eventArguments, eventType, mouseNotOverGraph, ref isItemFree, ref handled, annCount, true);
						return true;
					}
				}
				else
				{
					#region A series is being dragged

					// Drop path: each Y axis receives the release, and the first with FM equal to
					// NB.B that allows series drag-drop accepts the dragged series.
					for (int axis_index = 0; axis_index < m_listYAxes.Count; axis_index++)
					{
						var axisY = m_listYAxes[axis_index];
						axisY.LOB(eventArguments, eventType, CoordinateSystem.C, true, mouseNotOverGraph);

						if (axisY.FM == Axes.AxisXYBase.NB.B && axisY.m_bAllowSeriesDragDrop)
						{
							// The axis index changes only when it differs; MOB runs and the parent
							// is notified. Dropping on the current axis skips these steps but
							// still ends the drag.
							if (OFB.m_iAssignYAxisIndex != axis_index)
							{
								OFB.AssignYAxisIndex = axis_index;
								MOB();

								OFB.K = MouseItemBase.ObjectMouseState.Idle;
								B.ChildPropertyChanged(this, OFB, 1u, "");
							}
							if (B.m_chartManager != null)
							{
								B.m_chartManager.EB(B, this, OFB);
							}

							// The drag ends: state back to idle, XOB called, OFB cleared, and the
							// receiving axis becomes VB.Item.
							OFB.K = MouseItemBase.ObjectMouseState.Idle;

							OFB.XOB();
							OFB = null;


							VB.Item = axisY;
							HandleAnnotationsMouseUp(eventArguments, eventType, mouseNotOverGraph, ref isItemFree, ref handled, annCount, true);
							return true;
						}

						// An axis whose PE is not BA.A also ends the release here, after the
						// behind annotations, without dropping the series.
						if (axisY.PE != Axes.AxisXYBase.BA.A)
						{
							HandleAnnotationsMouseUp(eventArguments, eventType, mouseNotOverGraph, ref isItemFree, ref handled, annCount, true);
							return true;
						}

					}
					// X axes get the same drop test only after every Y axis has been checked.
					for (int axis_index = 0; axis_index < m_listXAxes.Count; axis_index++)
					{
						var axisX = m_listXAxes[axis_index];
						axisX.LOB(eventArguments, eventType, CoordinateSystem.C, true, mouseNotOverGraph);

						if (OFB != null && axisX.FM == Axes.AxisXYBase.NB.B && axisX.m_bAllowSeriesDragDrop)
						{
							if (OFB.m_iAssignXAxisIndex != axis_index)
							{
								OFB.AssignXAxisIndex = axis_index;
								MOB();

								OFB.K = MouseItemBase.ObjectMouseState.Idle;
								B.ChildPropertyChanged(this, OFB, 1u, "");
							}
							if (B.m_chartManager != null)
							{
								B.m_chartManager.EB(B, this, OFB);
							}

							OFB.K = MouseItemBase.ObjectMouseState.Idle;

							OFB.XOB();
							OFB = null;

							VB.Item = axisX;
							HandleAnnotationsMouseUp(eventArguments, eventType, mouseNotOverGraph, ref isItemFree, ref handled, annCount, true);
							return true;
						}

						if (axisX.PE != Axes.AxisXYBase.BA.A)
						{
							HandleAnnotationsMouseUp(eventArguments, eventType, mouseNotOverGraph, ref isItemFree, ref handled, annCount, true);
							return true;
						}
					}


					// No axis accepted the drop, so the chart manager gets the dragged series and
					// the release point through CB; OFB stays set.
					if (B.m_chartManager != null)
					{
						B.m_chartManager.CB(B, this, OFB, new Point(xAbsolute, yAbsolute));
					}


					HandleEventMarkersMouseUp(eventArguments, eventType, listCachedSeriesAll, mouseNotOverGraph, ref isItemFree, ref handled);

					// Unlike the non-drag path, a handled release here still runs the behind
					// cursors before the behind annotations.
					if (handled)
					{
						if (LEB != PannerType.C && 0 < cursorCount)
						{
							for (int index = 0; index < cursorCount; index++)
							{
								if (m_listCursors[index].m_bBehind)
								{
									HandleMouseUpAction(eventArguments, eventType, mouseNotOverGraph, ref isItemFree, ref handled, m_listCursors[index]);
								}
							}
						}
						HandleAnnotationsMouseUp(eventArguments, eventType, mouseNotOverGraph, ref isItemFree, ref handled, annCount, true);
						return true;
					}

					#endregion
				}

				// Series are hit-tested only when axes and event markers left the release
				// unhandled; a series hit marks it handled.
				handled |= HandleSeriesMouseUp(eventArguments, eventType, mouseNotOverGraph, ref isItemFree, listCachedSeriesAll);

				if (LEB != PannerType.C && 0 < cursorCount)
				{
					for (int index = 0; index < cursorCount; index++)
					{
						if (m_listCursors[index].m_bBehind)
						{
							HandleMouseUpAction(eventArguments, eventType, mouseNotOverGraph, ref isItemFree, ref handled, m_listCursors[index]);
						}
					}
				}
				// Behind cursors and annotations run last, so they see isItemFree already cleared
				// when anything in front claimed the mouse.
				HandleAnnotationsMouseUp(eventArguments, eventType, mouseNotOverGraph, ref isItemFree, ref handled, annCount, true);

				if (handled)
				{
					return true;
				}
			}
			else if (LEB == PannerType.C)
			{
				#region Zoom or Pan -operation

				// The zoom rectangle runs from m_pointMouseZoomStart to the release point and is
				// applied when either mouse button is set to Zoom.
				if (m_zoomPanOptions.m_mouseButtonActionLeft == MouseButtonAction.Zoom || m_zoomPanOptions.m_mouseButtonActionRight == MouseButtonAction.Zoom)
				{
					bool isCrossedBottom = false, isCrossedLeft = false, isCrossedRight = false, isCrossedTop = false;

					// With zooming limited to the graph, BDD may move the end point through its
					// ref arguments and reports the crossed edges through the out flags; otherwise
					// all four flags stay false.
					if (m_zoomPanOptions.m_bRectangleZoomLimitInsideGraph)
						BDD(ref xAbsolute, ref yAbsolute, out isCrossedBottom, out isCrossedLeft, out isCrossedRight, out isCrossedTop);

					MDD(m_pointMouseZoomStart.X, m_pointMouseZoomStart.Y, xAbsolute, yAbsolute, isCrossedBottom, isCrossedLeft, isCrossedRight, isCrossedTop);
					ViewBase.SetMousedItemToIdle(VB.Item as MouseItemBase);

					handled = true;
				}

				// Global for both Rubber Band zoom & panning
				GFB = System.Drawing.RectangleF.Empty;
				// Both rectangles are cleared and LEB returns to A even when no button zooms, so
				// the next release takes the normal path.
				HFB = System.Drawing.RectangleF.Empty;

				LEB = PannerType.A;
				#endregion
			}
			else if (LEB == PannerType.I)
			{
				#region Pan-operation end

				// Axis ranges stored when panning started are no longer needed.
				m_dictPanStartAxisMinimums.Clear();
				m_dictPanStartAxisMaximums.Clear();

				if (m_map != null)
				{
					m_map.KYB();
				}

				LEB = PannerType.A;

				// IFB is a one-shot flag: when set, it is cleared and this release reports
				// handled; otherwise the flag gathered by the earlier stages is returned.
				if (IFB)
				{
					IFB = false;
					return true;
				}

				#endregion
			}

			return handled;
		}

		#endregion

		#region Event gen -funktiot

		/// <summary>
		/// Passes the release to the annotations in B.JW whose m_bBehind equals behind, from the
		/// last index down; a count of zero or less skips the walk.
		/// </summary>
		private void HandleAnnotationsMouseUp(SWMI.MouseEventArgs eventArguments, MouseEventType eventType, bool mouseNotOverGraph, ref bool isItemFree, ref bool handled, int annotationCount, bool behind)
		{
			if (annotationCount > 0)
			{
				for (int index = annotationCount - 1; index >= 0; index--)
				{
					Annotations.AnnotationXY annotation = this.B.JW[index];
					if (annotation.m_bBehind == behind)
					{
						HandleMouseUpAction(eventArguments, eventType, mouseNotOverGraph, ref isItemFree, ref handled, annotation);
					}
				}
			}
		}


		/// <summary>
		/// Takes event markers only from point-line, stock and high-low series and passes each to
		/// HandleMouseUpAction, last marker first; other series types are skipped.
		/// </summary>
		private void HandleEventMarkersMouseUp(SWMI.MouseEventArgs eventArguments, MouseEventType eventType, List<SeriesXY.SeriesBaseXY> seriesList, bool mouseNotOverGraph, ref bool isItemFree, ref bool handled)
		{
			if (seriesList.Count > 0)
			{
				foreach (SeriesXY.SeriesBaseXY series in seriesList)
				{
					IList<EventMarkers.SeriesEventMarker> markers = null;
					if (series is SeriesXY.PointLineSeriesBase)
					{
						markers = ((SeriesXY.PointLineSeriesBase)series).m_listSeriesEventMarkers;
					}
					else if (series is SeriesXY.StockSeries)
					{
						markers = ((SeriesXY.StockSeries)series).m_listSeriesEventMarkers;
					}
					else if (series is SeriesXY.HighLowSeriesBase)
					{
						markers = ((SeriesXY.HighLowSeriesBase)series).m_listSeriesEventMarkers;
					}
					if (markers != null)
					{
						int markerCount = markers.Count;
						for (int index = markerCount - 1; index >= 0; index--)
						{
							EventMarkers.SeriesEventMarker marker = markers[index];
							HandleMouseUpAction(eventArguments, eventType, mouseNotOverGraph, ref isItemFree, ref handled, marker);
						}
					}
				}
			}
		}

		#endregion
	}
}
