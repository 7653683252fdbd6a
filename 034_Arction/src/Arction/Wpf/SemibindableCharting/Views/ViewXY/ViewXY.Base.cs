/*
 * ViewXY routes a mouse press to the first chart element that claims it, and if none does, it
 * starts a zoom or a pan. MouseDown tests elements in a fixed order: chart title, scroll bars,
 * legend boxes, front annotations, title text items, axis titles and units, back annotations,
 * front cursors, event markers, axes, data series, back cursors, then behind annotations. A
 * HandleMouseDownAction that returns true usually ends the search, but the data-series pass keeps
 * offering the press to further series. If nothing consumes the press, the pressed buttons, the
 * Shift and Ctrl keys and the plot margins decide between a stepwise zoom, a rectangle zoom and a
 * pan. SetPanStartPosition records the press point on the controller and on each axis, and
 * UpdatePanStartRanges copies each axis's current range into its drag-start fields.
 */
namespace Arction.Wpf.SemibindableCharting.Views.ViewXY
{
	using System;
	using System.Windows.Input;
	using Arction.Wpf.SemibindableCharting;
	using Arction.Wpf.SemibindableCharting.Axes;
	using Arction.Wpf.SemibindableCharting.Views;
	using Arction.Wpf.SemibindableCharting.SeriesXY;
	using Arction.Wpf.SemibindableCharting.Annotations;
	using System.Collections;
	using Arction.Wpf.SemibindableCharting.Maps;
	using System.Collections.Generic;
	using Arction.Wpf.SemibindableCharting.Titles;
	using Arction.Wpf.SemibindableCharting.TypeConverters;
	using Arction.Wpf.SemibindableCharting.EventMarkers;
	using System.Linq;
	using System.Windows;

	/// <summary>
	/// ViewXY
	/// </summary>
	public partial class ViewXY : View2D
	{
		/// <summary>
		/// Mouse event.
		/// </summary>
		/// <param name="eventArguments">MouseEventArgs</param>
		/// <param name="eventType">MouseEventType</param>
		/// <param name="chart">LightningChartUltimate</param>
		/// <returns>Was the event consumed.</returns>
		protected override bool MouseDown(MouseEventArgs eventArguments, MouseEventType eventType, LightningChartUltimate chart)
		{
			// Every list and option read below is reached through the controller, so without one
			// the press is reported as not consumed.
			if (this.chartController == null)
			{
				return false;
			}
			// The base handler runs first, but its return value is ignored, so the base class
			// alone can never consume the press here.
			base.MouseDown(eventArguments, eventType, chart);
			
			// bCanSelect is false while the mouse is over the graph, and it is passed unchanged to
			// every HandleMouseDownAction call below.
			bool bCanSelect = !m_bMouseIsOverGraph;
			this.ABC = false;

			#region Titles.
			// The chart title is offered the press only when it exists, is visible and has mouse
			// interaction enabled.
			if (this.chartController.m_title != null)
			{
				if (this.chartController.m_title.m_bVisible)
				{
					if (this.chartController.m_title.m_bMouseInteraction)
					{
						if (this.HandleMouseDownAction(eventArguments, bCanSelect, this.chartController.m_title))
						{
							return true;
						}
					}
				}
			}
			#endregion Titles.

			#region ScrollBars

			// The horizontal result is stored first so that both scroll-bar handlers always run;
			// the vertical call sits on the left of the ||, so it is evaluated even when the
			// horizontal one already returned true.
			bool bScrollBarsHandled = HandleHorizontalScrollBarsMouseDown(eventArguments, eventType, bCanSelect);
			if (HandleVerticalScrollBarsMouseDown(eventArguments, eventType, bCanSelect) || bScrollBarsHandled)
			{
				return true;
			}

			#endregion ScrollBars

			#region LegendBoxes
			// The cached chart mouse position is used instead of eventArguments; the legend hit
			// tests and every margin check below use it.
			int iMouseX = chart.m_iMouseX;
			int iMouseY = chart.m_iMouseY;

			if (this.m_listLegendBoxes != null && 0 < m_listLegendBoxes.Count)
			{
				LegendBoxXY legendXY;
				// Legend boxes are scanned from the last one to the first, so a later box in the
				// list gets the press before an earlier one.
				for (int i = m_listLegendBoxes.Count - 1; 0 <= i; i--)
				{
					legendXY = m_listLegendBoxes[i];
					// Only visible, interactive boxes are considered, and for such a box the
					// scroll-bar and box handlers run even when the pointer lies outside its
					// border rectangle.
					if (legendXY != null && legendXY.m_bVisible && legendXY.m_bMouseInteraction)
					{
						// The border rectangle test includes all four edges.
						if (iMouseX >= legendXY.m_borderRect.X
						&& iMouseX <= legendXY.m_borderRect.Right
						&& iMouseY >= legendXY.m_borderRect.Y
						&& iMouseY <= legendXY.m_borderRect.Bottom)
						{
							IList<SeriesBaseXY> all2Dseries = GetAll2DSeries();
							// Both hit rectangles are cleared before any series is tested against
							// this legend box.
							legendXY.CheckBoxRect = null;
							legendXY.TextItemRect = null;

							// With checkboxes shown, each series is tested against its checkbox
							// area; otherwise it is tested against its text item area, and the
							// first series that reports a hit ends the whole method.
							if (legendXY.m_bShowCheckboxes)
							{
								foreach (SeriesBaseXY seriesXY in all2Dseries)
								{
									LegendBoxMouseObject mouseObject = (LegendBoxMouseObject)seriesXY;
									if (mouseObject.IsPointInBoxes(iMouseX, iMouseY, legendXY, this))
									{
										return true;
									}
								}
							}
							else
							{
								foreach (SeriesBaseXY seriesXY in all2Dseries)
								{
									LegendBoxMouseObject mouseObject = (LegendBoxMouseObject)seriesXY;
									if (mouseObject.IsPointInTextRects(iMouseX, iMouseY, legendXY, this))
									{
										return true;
									}
								}
							}
						}

						// ScrollBars
						if (this.HandleMouseDownOnLegendBoxScrollBars(legendXY, eventArguments, eventType, bCanSelect))
						{
							return true;
						}

						// Legend box.
						if (this.HandleMouseDownAction(eventArguments, bCanSelect, legendXY))
						{
							return true;
						}
					}
				}
			}
			#endregion LegendBoxes

			#region Annotations Front
			// The annotation count is read once and reused by the front, back and behind passes,
			// and all three passes are skipped while a zoom is in progress.
			int nAnnotationAreas = this.chartController.AllAnnotations.Count;
			if (this.ZoomPanState != View2D.ZoomPanStatus.Zooming && 0 < nAnnotationAreas)
			{
				for (int i = nAnnotationAreas - 1; 0 <= i; i--)
				{
					AnnotationXY annotationXY = this.chartController.AllAnnotations[i];
					// The front pass takes only annotations that have neither m_bBehind nor
					// m_bRenderBehindAxes set.
					if (annotationXY.m_bVisible && !annotationXY.m_bBehind && !annotationXY.m_bRenderBehindAxes)
					{
						if (this.HandleMouseDownAction(eventArguments, bCanSelect, annotationXY))
						{
							return true;
						}
					}
				}
			}

			#endregion Annotations Front

			// Title text items are scanned in reverse; only items with a related title are offered
			// the press, cast with as to TitleBase.
			int nDasItems = this.m_titleTextItems.Count;
			if (0 < nDasItems)
			{
				for (int i = nDasItems - 1; 0 <= i; i--)
				{
					if (this.m_titleTextItems[i].m_titleRelated != null)
					{
						TitleBase titleBase = this.m_titleTextItems[i].m_titleRelated as TitleBase;
						if (this.HandleMouseDownAction(eventArguments, bCanSelect, titleBase))
						{
							return true;
						}
					}
				}
			}

			// QCC entries are scanned in reverse with the same test as the title text items above.
			int nQcItems = this.QCC.Count;
			if (0 < nQcItems)
			{
				for (int i = nQcItems - 1; 0 <= i; i--)
				{
					if (this.QCC[i].m_titleRelated != null)
					{
						TitleBase titleBase = this.QCC[i].m_titleRelated as TitleBase;
						if (this.HandleMouseDownAction(eventArguments, bCanSelect, titleBase))
						{
							return true;
						}
					}
				}
			}

			// TCC entries follow the same reverse pattern.
			int nTccItems = this.TCC.Count;
			if (0 < nTccItems)
			{
				for (int i = nTccItems - 1; 0 <= i; i--)
				{
					if (this.TCC[i].m_titleRelated != null)
					{
						TitleBase titleBase = this.TCC[i].m_titleRelated as TitleBase;
						if (this.HandleMouseDownAction(eventArguments, bCanSelect, titleBase))
						{
							return true;
						}
					}
				}
			}

			// A null Y axis list counts as empty, so both Y title and units passes are skipped.
			int yAxesCount = (this.m_listYAxes != null) ? this.m_listYAxes.Count : 0;
			if (yAxesCount > 0)
			{
				#region AxisYTitles
				for (int i = yAxesCount - 1; i >= 0; i--)
				{
					// An axis title is offered the press only when the axis is visible and the
					// title itself is visible and interactive.
					if ((this.m_listYAxes[i] != null) && (this.m_listYAxes[i].m_bVisible) && (this.m_listYAxes[i].m_title != null))
					{
						TitleBase title = this.m_listYAxes[i].m_title;
						if (title.m_bVisible)
						{
							if (title.m_bMouseInteraction)
							{
								if (this.HandleMouseDownAction(eventArguments, bCanSelect, title))
								{
									return true;
								}
							}
						}
					}
				}
				#endregion AxisYTitles

				#region AxisYUnilts
				for (int i = yAxesCount - 1; i >= 0; i--)
				{
					// The units pass repeats the title rules for each axis's units label.
					if ((this.m_listYAxes[i] != null) && (this.m_listYAxes[i].m_bVisible) && (this.m_listYAxes[i].m_units != null))
					{
						TitleBase units = this.m_listYAxes[i].m_units;
						if (units.m_bVisible)
						{
							if (units.m_bMouseInteraction)
							{
								if (this.HandleMouseDownAction(eventArguments, bCanSelect, units))
								{
									return true;
								}
							}
						}
					}
				}
				#endregion AxisYUnilts
			}

			// A null X axis list counts as empty, in the same way as the Y axes.
			int xAxesCount = (this.m_listXAxes != null) ? this.m_listXAxes.Count : 0;
			if (xAxesCount > 0)
			{
				#region AxisXTitles
				for (int i = xAxesCount - 1; i >= 0; i--)
				{
					if ((this.m_listXAxes[i] != null) && (this.m_listXAxes[i].m_bVisible) && (this.m_listXAxes[i].m_title != null))
					{
						TitleBase title = this.m_listXAxes[i].m_title;
						if (title.m_bVisible)
						{
							if (title.m_bMouseInteraction)
							{
								if (this.HandleMouseDownAction(eventArguments, bCanSelect, title))
								{
									return true;
								}
							}
						}
					}
				}
				#endregion AxisXTitles

				#region AxisXUnilts
				for (int i = xAxesCount - 1; i >= 0; i--)
				{
					if ((this.m_listXAxes[i] != null) && (this.m_listXAxes[i].m_bVisible) && (this.m_listXAxes[i].m_units != null))
					{
						TitleBase units = this.m_listXAxes[i].m_units;
						if (units.m_bVisible)
						{
							if (units.m_bMouseInteraction)
							{
								if (this.HandleMouseDownAction(eventArguments, bCanSelect, units))
								{
									return true;
								}
							}
						}
					}
				}
				#endregion AxisXUnilts
			}

			#region Annotations back
			if (this.ZoomPanState != View2D.ZoomPanStatus.Zooming && 0 < nAnnotationAreas)
			{
				for (int i = nAnnotationAreas - 1; 0 <= i; i--)
				{
					AnnotationXY annotationXY = this.chartController.AllAnnotations[i];
					// The XOR selects annotations with exactly one of the two flags set; for
					// example, m_bBehind true and m_bRenderBehindAxes false lands here, while both
					// true waits for the behind pass, so each visible annotation is tested in
					// exactly one pass.
					if (annotationXY.m_bVisible && (annotationXY.m_bBehind ^ annotationXY.m_bRenderBehindAxes))
					{
						if (this.HandleMouseDownAction(eventArguments, bCanSelect, annotationXY))
						{
							return true;
						}
					}
				}
			}

			#endregion Annotations back

			#region Cursors Front
			// Cursors are scanned forward, and only those not marked behind are tested here; the
			// behind ones are tested after the data series.
			int CursorsCount = (this.m_listCursors != null) ? this.m_listCursors.Count : 0;
			for (int i = 0; i < CursorsCount; i++)
			{
				if (!this.m_listCursors[i].m_bBehind)
				{
					if (this.HandleMouseDownAction(eventArguments, bCanSelect, this.m_listCursors[i]))
					{
						return true;
					}
				}
			}
			#endregion Cursors Front

			#region ChartEventMarkers
			// Each chart event marker is tested before its label, and the label only when it
			// exists and is visible.
			int nEventMarkers = (this.m_listChartEventMarkers != null) ? this.m_listChartEventMarkers.Count : 0;
			for (int i = nEventMarkers - 1; i >= 0; i--)
			{
				if (this.HandleMouseDownAction(eventArguments, bCanSelect, this.m_listChartEventMarkers[i]))
				{
					return true;
				}
				if (this.m_listChartEventMarkers[i].m_label != null && this.m_listChartEventMarkers[i].m_label.m_bVisible)
				{
					if (this.HandleMouseDownAction(eventArguments, bCanSelect, this.m_listChartEventMarkers[i].m_label))
					{
						return true;
					}
				}
			}
			#endregion ChartEventMarkers

			#region Series event markers
			// Only PointLineSeriesBase, StockSeries and HighLowSeriesBase contribute series event
			// markers; this series list is reused by the data-series pass.
			IList<SeriesBaseXY> allSeries = this.chartController.GetAllSeriesXY();
			foreach (SeriesBaseXY series in allSeries)
			{
				IList<SeriesEventMarker> eventMarkers = null;
				if (series is PointLineSeriesBase)
				{
					eventMarkers = (series as PointLineSeriesBase).m_listSeriesEventMarkers;
				}
				else if (series is StockSeries)
				{
					eventMarkers = (series as StockSeries).m_listSeriesEventMarkers;
				}
				else if (series is HighLowSeriesBase)
				{
					eventMarkers = (series as HighLowSeriesBase).m_listSeriesEventMarkers;
				}

				if (eventMarkers != null)
				{
					nEventMarkers = eventMarkers.Count;
					for (int i = nEventMarkers - 1; 0 <= i; i--)
					{
						if (this.HandleMouseDownAction(eventArguments, bCanSelect, eventMarkers[i]))
						{
							return true;
						}
						if (eventMarkers[i].m_label != null && eventMarkers[i].m_label.m_bVisible)
						{
							if (this.HandleMouseDownAction(eventArguments, bCanSelect, eventMarkers[i].m_label))
							{
								return true;
							}
						}
					}
				}
			}
			#endregion Series event markers

			#region Axes
			// A null axis list is replaced by an empty one, so the loop simply does nothing.
			foreach (AxisY axisY in this.m_listYAxes ?? new System.Collections.Generic.List<AxisY>())
			{
				// The mouse-down state is reset just before each axis is tested, so axes after one
				// that consumes the press keep their previous state.
				axisY.m_mouseDownState = 0;
				if (this.HandleMouseDownAction(eventArguments, bCanSelect, axisY))
				{
					return true;
				}
			}
			foreach (AxisX axisX in this.m_listXAxes ?? new System.Collections.Generic.List<AxisX>())
			{
				axisX.m_mouseDownState = 0;
				if (this.HandleMouseDownAction(eventArguments, bCanSelect, axisX))
				{
					return true;
				}
			}

			#endregion Axes

			#region Data series
			// Unlike the earlier passes, this loop offers the press to every series instead of
			// stopping at the first hit, unless it meets a clickable band.
			bool bHandledSeries = false;
			List<SeriesBaseXY> handledSeries = new List<SeriesBaseXY>(allSeries.Count);
			Band clickBand = null;
			SeriesBaseXY selectedSeries = null;
			foreach (SeriesBaseXY series in allSeries)
			{
				if (this.HandleMouseDownAction(eventArguments, bCanSelect, series))
				{
					bHandledSeries = true;
					// The first handled band with active click and a non-None mouse state wins
					// outright and stops the loop; otherwise the first handled series becomes the
					// selected one.
					if (clickBand == null && series is Band && (series as Band).m_bActiveClick && series.m_mouseObjectState != MouseItemBase.ObjectMouseState.None)
					{
						clickBand = series as Band;
						break;
					}
					else if (selectedSeries == null)
					{
						selectedSeries = series;
					}

					// When a handled series reaches the Selecting state, the chart manager, if one
					// exists, is notified with the controller, this view and the series.
					if (series.m_mouseObjectState == MouseItemBase.ObjectMouseState.Selecting && this.chartController.m_chartManager != null)
					{
						this.chartController.m_chartManager.NotifySeriesSelected(this.chartController, this, series);
					}

					if (series != selectedSeries && series != clickBand)
					{
						handledSeries.Add(series);
					}
				}
			}
			// All series other than the winning band are set to idle, and the press is consumed.
			if (clickBand != null)
			{
				foreach (SeriesBaseXY series in allSeries)
				{
					if (series != clickBand)
					{
						ViewBase.SetMousedItemToIdle(series);
					}
				}
				return true;
			}
			else if (selectedSeries != null)
			{
				// Sets others to the unselected state
				foreach (SeriesBaseXY series in allSeries)
				{
					if (series != selectedSeries)
					{
						ViewBase.SetMousedItemToIdle(series);
					}
				}
				return true;
			}
			else if (bHandledSeries)
			{
				return true;
			}
			#endregion Data series

			#region Mouse item.
			// A series still held as the moused item consumes the press, even when no series
			// handled it in this call.
			if (this.m_mousedItemInfo.Item is SeriesBaseXY)
			{
				return true;
			}
			#endregion Mouse item.

			#region Cursors Back

			// Behind cursors get their turn only after the series and the moused item, so any
			// series under the pointer takes precedence.
			for (int i = 0; i < CursorsCount; i++)
			{
				if (this.m_listCursors[i].m_bBehind)
				{
					if (this.HandleMouseDownAction(eventArguments, bCanSelect, this.m_listCursors[i]))
					{
						return true;
					}
				}
			}

			#endregion Cursors Back

			#region Annotations Behind
			if (this.ZoomPanState != View2D.ZoomPanStatus.Zooming && 0 < nAnnotationAreas)
			{
				for (int i = nAnnotationAreas - 1; 0 <= i; i--)
				{
					AnnotationXY annotationXY = this.chartController.AllAnnotations[i];
					// Annotations with both flags set are tested last among chart elements.
					if (annotationXY.m_bVisible && annotationXY.m_bBehind && annotationXY.m_bRenderBehindAxes)
					{
						if (this.HandleMouseDownAction(eventArguments, bCanSelect, annotationXY))
						{
							return true;
						}
					}
				}
			}

			#endregion Annotations Behind

			#region VIEWXY - DO NOT MODIFY - PORT TO OTHER VIEWS IF NEEDED

			// Any aspect-ratio mode other than Off forces a modifier zoom to keep both axes
			// inside.
			bool bFillZoom = this.LocalZoomPanOptions.m_aspectRatio.m_aspectRatio != ViewAspectRatio.Off;

			#region Modifier keys.
			bool bLeftButton = false;
			bool bMiddleButton = false;
			bool bRightButton = false;
			bool bShiftDown = false;
			bool bCtrlDown = false;

			bLeftButton = eventArguments.LeftButton == MouseButtonState.Pressed;
			bMiddleButton = eventArguments.MiddleButton == MouseButtonState.Pressed;
			bRightButton = eventArguments.RightButton == MouseButtonState.Pressed;
			// Shift and Ctrl count as pressed only when the zoom-pan options enable them.
			bShiftDown = this.m_zoomPanOptions.m_bShiftEnabled && (this.chartController.GetModifierKeys() & ModifierKeys.Shift) != 0;
			bCtrlDown = this.m_zoomPanOptions.m_bCtrlEnabled && (this.chartController.GetModifierKeys() & ModifierKeys.Control) != 0;

			// The press coordinate is updated here, before the step 1 zoom reads
			// m_pnMouseDownCoord.
			this.UpdateMouseDownCoordinate(eventArguments);

			#endregion Modifier keys.

			//########################################## Map ####### START #################
			if (m_map != null)
			{
				// Selecting a map item does not consume the press, so zoom and pan handling still
				// follow.
				if (m_map.MouseOverMapItem != null)
				{
					if (bLeftButton)
					{
						m_map.SelectMapItem(m_map.MouseOverMapItem, m_map.m_iMouseOverMapItemLayer);
					}
				}
			}
			//########################################## Map ####### END #################

			if (bRightButton || bLeftButton)
			{
				// Mouse pressed - STEP #1. Keeping zoom within levels enabled. If mouse is within plot rect and if keep inside is allowed (key used)
				if (bShiftDown || bCtrlDown)
				{
					// Step 1 needs the left or right button together with Shift or Ctrl, and it
					// drops any moused item.
					this.m_mousedItemInfo.Item = null;

					int iRenderRectWidth = this.chartController.m_iRenderRectWidth;
					int iRenderRectHeight = this.chartController.m_iRenderRectHeight;
					// All four margin edges are excluded here, so a press exactly on the left or
					// top margin does not start a step 1 zoom.
					if (iMouseX > this.m_iMarginLeft && iMouseX < (iRenderRectWidth - this.m_iMarginRight) && iMouseY > this.m_iMarginTop && iMouseY < (iRenderRectHeight - this.m_iMarginBottom))
					{
						bool bKeepInsideX = false;
						bool bKeepInsideY = false;

						if (bFillZoom)
						{
							bKeepInsideX = true;
							bKeepInsideY = true;
						}
						if (bShiftDown)
						{
							bKeepInsideX = true;
						}
						if (bCtrlDown)
						{
							bKeepInsideY = true;
						}

						if (bKeepInsideX || bKeepInsideY)
						{
							this.ZoomPanState = View2D.ZoomPanStatus.Zooming;

							// The left button zooms by the configured factor and the right button
							// by its reciprocal; a factor of 2 gives 2 for left and 0.5 for right.
							double dZoomFactor = bLeftButton ? this.m_zoomPanOptions.m_dZoomFactor : (1 / this.m_zoomPanOptions.m_dZoomFactor);
							this.ZoomByFactor(this.m_pnMouseDownCoord, dZoomFactor, bKeepInsideX, bKeepInsideY, false, false);
							// Both the pan and zoom rectangles are cleared, so no drag rectangle
							// carries over into this stepwise zoom.
							this.m_rectPan = System.Drawing.RectangleF.Empty;
							this.m_rectZoom = System.Drawing.RectangleF.Empty;
							return true;
						}
					}
				}
			}

			// Mouse pressed - STEP #2.
			bool bUserAllowsZoom =
				(this.m_zoomPanOptions.m_mouseButtonActionLeft == MouseButtonAction.Zoom && bLeftButton != false) ||
				(this.m_zoomPanOptions.m_mouseButtonActionMiddle == MouseButtonAction.Zoom && bMiddleButton != false) ||
				(this.m_zoomPanOptions.m_mouseButtonActionRight == MouseButtonAction.Zoom && bRightButton != false);

			// Step 2 applies when any pressed button is mapped to Zoom in the options.
			if (bUserAllowsZoom)
			{
				this.m_mousedItemInfo.Item = null;

				int iRenderRectWidth = this.chartController.m_iRenderRectWidth;
				int iRenderRectHeight = this.chartController.m_iRenderRectHeight;
				// The left and top margin edges are included here, unlike in steps 1 and 3.
				if (iMouseX >= this.m_iMarginLeft && iMouseX < (iRenderRectWidth - this.m_iMarginRight) && iMouseY >= this.m_iMarginTop && iMouseY < (iRenderRectHeight - this.m_iMarginBottom))
				{
					bool bLetZoomStart = true;

					#region Plotting rectangle.
					// The plotting-rectangle annotation is made interactive only for this hit
					// test, then its interaction, active click and mouse state are reset; when it
					// consumes the press, no zoom starts but the press is still consumed.
					if (this.chartController.PlottingRectAnnotation != null)
					{
						AnnotationXY plottingRect = this.chartController.PlottingRectAnnotation;
						plottingRect.m_bMouseInteraction = true;
						if (this.HandleMouseDownAction(eventArguments, bCanSelect, plottingRect))
						{
							bLetZoomStart = false;
						}
						plottingRect.m_bMouseInteraction = false;
						plottingRect.ActiveClick = false;
						plottingRect.m_annotationMouseState = AnnotationBase.AnnotationMouseState.None;
					}
					#endregion Plotting rectangle.

					if (bLetZoomStart)
					{
						// The zoom start point is kept in pixels, and the cursor changes to a
						// cross while zooming.
						this.m_pointMouseZoomStart = new PointInt(iMouseX, iMouseY);
						this.SetMouseCursor(MouseCursors.Cross);
						this.ZoomPanState = View2D.ZoomPanStatus.Zooming;
					}
					this.m_rectPan = System.Drawing.RectangleF.Empty;
					this.m_rectZoom = System.Drawing.RectangleF.Empty;
					return true;
				}
			}

			// Pan is checked only after zoom, so a button mapped to Zoom inside the margins never
			// reaches this step.
			bool bUserAllowsPan = (this.m_zoomPanOptions.m_mouseButtonActionLeft == MouseButtonAction.Pan && bLeftButton != false) ||
				(this.m_zoomPanOptions.m_mouseButtonActionMiddle == MouseButtonAction.Pan && bMiddleButton != false) ||
				(this.m_zoomPanOptions.m_mouseButtonActionRight == MouseButtonAction.Pan && bRightButton != false);

			// Mouse pressed - STEP #3.
			if (bUserAllowsPan)
			{
				this.m_mousedItemInfo.Item = null;

				int iRenderRectWidth = this.chartController.m_iRenderRectWidth;
				int iRenderRectHeight = this.chartController.m_iRenderRectHeight;
				// Panning starts only strictly inside the margins.
				if (iMouseX > this.m_iMarginLeft && iMouseX < (iRenderRectWidth - this.m_iMarginRight) && iMouseY > this.m_iMarginTop && iMouseY < (iRenderRectHeight - this.m_iMarginBottom))
				{
					this.m_pointPanStart = new PointInt(iMouseX, iMouseY);

					// Called with bIsGraphics false, so the controller stores the point in its
					// pan-start fields.
					this.SetPanStartPosition(iMouseX, iMouseY);
					this.ZoomPanState = View2D.ZoomPanStatus.Panning;
					if (this.m_map != null)
					{
						// The map also starts panning from the same pixel point when one exists.
						this.m_map.StartPan(this.m_pointPanStart);
					}
					return true;
				}
			}
			#endregion VIEWXY - DO NOT MODIFY - PORT TO OTHER VIEWS IF NEEDED.

			// Nothing claimed the press and no zoom or pan started.
			return false;
		}

		#region Pan.
		/// <summary>
		/// Set initial pan drag position.
		/// </summary>
		internal void SetPanStartPosition(int iMouseX, int iMouseY, bool bIsGraphics = false)
		{
			// Without a controller only the axes record the start point.
			if (this.chartController != null)
			{
				// bIsGraphics decides which pair of controller fields receives the coordinates;
				// the default false uses the pan-start pair.
				if (bIsGraphics)
				{
					this.chartController.xDownCoordinate = iMouseX;
					this.chartController.yDownCoordinate = iMouseY;
				}
				else
				{
					this.chartController.m_iPanStartMouseX = iMouseX;
					this.chartController.m_iPanStartMouseY = iMouseY;
				}
			}

			// Each X and then each Y axis records its own pan start; a null list is treated as
			// empty.
			IList<AxisX> xAxes = this.m_listXAxes ?? new System.Collections.Generic.List<AxisX>();
			foreach (AxisX axisX in xAxes)
			{
				axisX.SetPanStart(this, iMouseX, iMouseY);
			}

			IList<AxisY> yAxes = this.m_listYAxes ?? new System.Collections.Generic.List<AxisY>();
			foreach (AxisY axisY in yAxes)
			{
				axisY.SetPanStart(this, iMouseX, iMouseY);
			}
		}

		/// <summary>
		/// Update pan initial coordinates.
		/// </summary>
		internal void UpdatePanStartRanges()
		{
			// Each axis's current minimum and maximum become its drag-start range; an axis
			// spanning 0 to 100 gets 0 and 100 as its drag starts.
			IList<AxisX> xAxes = this.m_listXAxes ?? new System.Collections.Generic.List<AxisX>();
			foreach (AxisX axisX in xAxes)
			{
				axisX.m_dDragMinStart = axisX.m_dMinimum;
				axisX.m_dDragMaxStart = axisX.m_dMaximum;
			}

			IList<AxisY> yAxes = this.m_listYAxes ?? new System.Collections.Generic.List<AxisY>();
			foreach (AxisY axisY in yAxes)
			{
				axisY.m_dDragMinStart = axisY.m_dMinimum;
				axisY.m_dDragMaxStart = axisY.m_dMaximum;
			}
		}
		#endregion Pan.		
	}
}
