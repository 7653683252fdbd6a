/*
 * Routes a mouse press in the 2D view to the first chart element that accepts it, and only if none
 * does, starts a zoom or pan in the plot area. MouseDown walks a fixed priority order: chart
 * title, scroll bars, legend boxes, front annotations, text titles, axis titles and units, other
 * annotations, cursors, event markers, axes, series, behind cursors and behind annotations. It
 * returns true at the first hit. The modifier-key zoom, rectangle zoom and pan branches then
 * record state that later mouse handling uses, including the zoom/pan state, the pan start point
 * and the screen coordinates. ApplyMouseDownOrUpScreenCoordinates passes the press or release
 * point to the chart and every axis, and ResetMouseDownOrUpValues copies each axis's current
 * minimum and maximum into its MZB and NZB fields.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Arction.WinForms.Charting.Annotations;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.EventMarkers;
using Arction.WinForms.Charting.SeriesXY;
using Arction.WinForms.Charting.Titles;
using Arction.RenderingDefinitions;
using AspectRatio = Arction.WinForms.Charting.ViewAspectRatio;

namespace Arction.WinForms.Charting.Views.ViewXY
{
	/// <summary>
	/// Defines view that is capable of drawing 2-dimensional graphs.
	/// </summary>
	public partial class ViewXY : View2D
	{
		#region Public methods

		#region DMS mouse events
		/// <summary>
		/// 2D MouseDown handling.
		/// </summary>
		/// <param name="eventArguments">Event arguments.</param>
		/// <param name="chart">LightningChart instance.</param>
		/// <param name="eventType">MouseDown based event type.</param>
		/// <returns>True if mouse down over objects handled.</returns>
		protected override bool MouseDown(MouseEventArgs eventArguments, MouseEventType eventType, LightningChartUltimate chart)
		{
			// Without an attached chart there is nothing to hit-test, so the press is reported as
			// unhandled.
			if (this.m_chart == null)
				return false;

			base.MouseDown(eventArguments, eventType, chart);

			// Capture is allowed only while the mouse is not already over the graph. This flag is
			// passed unchanged to every HandleMouseDownAction call below.
			bool bCanCapture = !m_bMouseIsOverGraph;
            // CU and OT.O are cleared at the start of each press, before any element gets a chance
            // to handle it.
            CU = false;
            OT.O = false;

			//Title
			if (m_chart.m_title != null)
			{
				// The title takes part only if it is both visible and has mouse interaction
				// enabled.
				if (m_chart.m_title.m_bVisible && m_chart.m_title.m_bMouseInteraction)
				{
					if (HandleMouseDownAction(eventArguments, bCanCapture, m_chart.m_title))
						return true;
				}
			}

			//Check scroll bar mouse down
			bool bHandledHorizontalScrollbars = HandleHorizontalScrollBarsMouseDown(eventArguments, eventType, bCanCapture);
			// Both scroll bar groups are always evaluated before the result is tested, so a press
			// is offered to vertical bars even when a horizontal bar already took it.
			bool bHandledVerticalScrollbars = HandleVerticalScrollBarsMouseDown(eventArguments, eventType, bCanCapture);
			if (bHandledHorizontalScrollbars || bHandledVerticalScrollbars)
				return true;

			// Hit tests use the mouse position stored on the chart, not the coordinates carried in
			// the event arguments.
			int mouseX = chart.m_iMouseX;
			int mouseY = chart.m_iMouseY;

			if (this.m_listLegendBoxes != null && 0 < this.m_listLegendBoxes.Count)
			{
				// Legend boxes are scanned from the last to the first, so a later box in the list
				// wins where boxes overlap.
				for (int i = this.m_listLegendBoxes.Count - 1; 0 <= i; i--)
				{
					LegendBoxXY legendBox = this.m_listLegendBoxes[i];
					if (legendBox != null)
					{
						if (legendBox.m_bVisible)
						{
							if (legendBox.m_bMouseInteraction)
							{
								//Legend box entries and check boxes under the mouse.
								if (mouseX >= legendBox.m_borderRect.X && mouseX <= legendBox.m_borderRect.Right &&
									mouseY >= legendBox.m_borderRect.Y && mouseY <= legendBox.m_borderRect.Bottom)
								{
									IList<SeriesBaseXY> legendSeries = GetAll2DSeries();
									// Both remembered series are cleared before testing, so a
									// previous press cannot leave a stale checkbox or entry
									// selection behind.
									legendBox.m_checkboxSeriesMouseDown = null;
									legendBox.m_entrySeriesMouseDown = null;
									// With checkboxes shown, only checkbox hits are tested.
									// Otherwise only entry hits are tested, and an entry hit also
									// triggers the box's series title mouse action.
									if (legendBox.m_bShowCheckboxes)
									{
										foreach (SeriesBaseXY series in legendSeries)
										{
											if (series.XV.HandleLegendBoxCheckboxMouseDown(mouseX, mouseY, legendBox, this))
												return true;
										}
									}
									else
									{
										foreach (SeriesBaseXY series in legendSeries)
										{
											if (series.XV.HandleLegendBoxEntryMouseDown(mouseX, mouseY, legendBox, this))
											{
												legendBox.seriesTitleMouseAction(eventType);
												return true;
											}
										}
									}
								}

								// Scroll bars and the box body are still tried when the press is
								// outside the entry area or matched no series.
								if (HandleMouseDownOnLegendBoxScrollBars(legendBox, eventArguments, eventType, bCanCapture))
									return true;

								if (HandleMouseDownAction(eventArguments, bCanCapture, legendBox))
									return true;
							}
						}
					}
				}
			}

			// Annotations are checked in up to three separate passes: front annotations now, mixed
			// ones after the axes, and fully behind ones after the series. No pass runs while the
			// view is in the Zoom state.
			int iCountAnnotations = this.m_chart.m_annotations.Count;

			//Check all annotations on top.
			if (ZoomPanState != ZoomPanStates.Zoom && iCountAnnotations > 0)
			{
				for (int i = iCountAnnotations - 1; 0 <= i; i--)
				{
                    AnnotationXY annotation = this.m_chart.m_annotations[i];
                    // This first pass takes only visible annotations with neither the behind flag
                    // nor the render-behind-axes flag set.
                    if (annotation.m_bVisible && !annotation.m_bBehind && !annotation.m_bRenderBehindAxes)
                    {
                        if (HandleMouseDownAction(eventArguments, bCanCapture, annotation))
                            return true;
                    }
				}
			}

			//Titles of batched text items.
			int iCountTextItems = m_listBatchTextDrawItemsView.Count;
			// Titles attached to batched text items are tried last-to-first. Items with no related
			// title are skipped.
			if (0 < iCountTextItems)
			{
				for (int i = iCountTextItems - 1; 0 <= i; i--)
				{
					if (m_listBatchTextDrawItemsView[i].m_titleRelated != null)
					{
						TitleBase title = m_listBatchTextDrawItemsView[i].m_titleRelated as TitleBase;
						if (HandleMouseDownAction(eventArguments, bCanCapture, title))
							return true;
					}
				}
			}

			// The PT and ST lists get the same last-to-first title check as the batched text
			// items.
			int iCountTextItemsPT = PT.Count;
			if (0 < iCountTextItemsPT)
			{
				for (int i = iCountTextItemsPT - 1; 0 <= i; i--)
				{
					if (PT[i].m_titleRelated != null)
					{
						TitleBase title = PT[i].m_titleRelated as TitleBase;
						if (HandleMouseDownAction(eventArguments, bCanCapture, title))
							return true;
					}
				}
			}

			int iCountTextItemsST = ST.Count;
			if (0 < iCountTextItemsST)
			{
				for (int i = iCountTextItemsST - 1; 0 <= i; i--)
				{
					if (ST[i].m_titleRelated != null)
					{
						TitleBase title = ST[i].m_titleRelated as TitleBase;
						if (HandleMouseDownAction(eventArguments, bCanCapture, title))
							return true;
					}
				}
			}

            //Y1 axes.
            int iCountY1Axes = this.m_listYAxes != null ? this.m_listYAxes.Count : 0;
			// The Y axes are scanned twice: first every title, then every units label. A title on
			// any Y axis therefore takes priority over units on any Y axis.
			if (iCountY1Axes > 0)
			{
				//Check first axis titles and units
				for (int i = iCountY1Axes - 1; i >= 0; i--)
				{
					if (this.m_listYAxes[i] != null)
					{
						if (this.m_listYAxes[i].m_bVisible)
						{
                            // An axis title is tried only if the axis and the title are both
                            // visible and the title has mouse interaction enabled.
                            if (this.m_listYAxes[i].m_title != null)
                            {
                                TitleBase title = this.m_listYAxes[i].m_title;
                                if (title.m_bVisible)
                                {
                                    if (title.m_bMouseInteraction)
                                    {
                                        if (HandleMouseDownAction(eventArguments, bCanCapture, title))
                                            return true;
                                    }
                                }
                            }
                        }
					}
				}

				//Check units
				for (int i = iCountY1Axes - 1; i >= 0; i--)
				{
					if (this.m_listYAxes[i] != null)
					{
						if (this.m_listYAxes[i].m_bVisible)
						{
                            // Units labels use the same visibility and interaction conditions as
                            // the titles.
                            if (this.m_listYAxes[i].m_units != null)
                            {
                                TitleBase units = this.m_listYAxes[i].m_units;
                                if (units.m_bVisible)
                                {
                                    if (units.m_bMouseInteraction)
                                    {
                                        if (HandleMouseDownAction(eventArguments, bCanCapture, units))
                                            return true;
                                    }
                                }
                            }
                        }
					}
				}
			}

			// The X axes follow the same two-pass title-then-units scan, after all Y axis labels.
			int iCountX1Axes = this.m_listXAxes != null ? this.m_listXAxes.Count : 0;
			if (iCountX1Axes > 0)
			{
				//Check first axis titles and units
				for (int i = iCountX1Axes - 1; i >= 0; i--)
				{
					if (this.m_listXAxes[i] != null)
					{
						if (this.m_listXAxes[i].m_bVisible)
						{
                            if (this.m_listXAxes[i].m_title != null)
                            {
                                TitleBase title = this.m_listXAxes[i].m_title;
                                if (title.m_bVisible)
                                {
                                    if (title.m_bMouseInteraction)
                                    {
                                        if (HandleMouseDownAction(eventArguments, bCanCapture, title))
                                            return true;
                                    }
                                }
                            }
                        }
					}
				}
				
				//Check units
				for (int i = iCountX1Axes - 1; i >= 0; i--)
				{
					if (this.m_listXAxes[i] != null)
					{
						if (this.m_listXAxes[i].m_bVisible)
						{
                            if (this.m_listXAxes[i].m_units != null)
                            {
                                TitleBase units =this.m_listXAxes[i].m_units;
                                if (units.m_bVisible)
                                {
                                    if (units.m_bMouseInteraction)
                                    {
                                        if (HandleMouseDownAction(eventArguments, bCanCapture, units))
                                            return true;
                                    }
                                }
                            }
                        }
					}
				}
			}

			//Check all annotations.
			if (ZoomPanState != ZoomPanStates.Zoom && iCountAnnotations > 0)
			{
				for (int i = iCountAnnotations - 1; 0 <= i; i--)
				{
					AnnotationXY annotation = this.m_chart.m_annotations[i];
                    if (annotation.m_bVisible)
                    {
                        // The XOR selects annotations that have exactly one of the two behind
                        // flags set. Annotations with both flags clear were handled above, and
                        // those with both set are handled after the series.
                        if (annotation.m_bBehind ^ annotation.m_bRenderBehindAxes)
                        {
                            if (HandleMouseDownAction(eventArguments, bCanCapture, annotation))
                                return true;
                        }
                    }
				}
			}

			//Check all cursors only if not behind.
			int iCountCursors = this.m_listCursors != null ? this.m_listCursors.Count : 0;
			// Cursors are scanned first-to-last. Only cursors not marked behind are tried here,
			// and behind cursors get a later pass after the series.
			for (int i = 0; i < iCountCursors; i++)
			{
    			if (!m_listCursors[i].m_bBehind && HandleMouseDownAction(eventArguments, bCanCapture, m_listCursors[i]))
				    return true;
			}

			//Check all chart event markers and labels.
			for (int i = (m_listChartEventMarkers != null ? m_listChartEventMarkers.Count : 0) - 1; i >= 0; i--)
			{
				// Each chart event marker is tried before its label, and the label is tried only
				// when it exists and is visible.
				if (HandleMouseDownAction(eventArguments, bCanCapture, m_listChartEventMarkers[i]))
				    return true;

				if (m_listChartEventMarkers[i].m_label != null && m_listChartEventMarkers[i].m_label.m_bVisible)
				{
					if (HandleMouseDownAction(eventArguments, bCanCapture, m_listChartEventMarkers[i].m_label))
						return true;
				}
			}

			// The series list comes from the chart in its rendering and mouse z-order. This same
			// list drives the event marker scan and the series hit test below.
			List<SeriesBaseXY> allSeries = this.m_chart.RetrieveAllSeriesZOrderedForRenderingAndMouseOps();

			//Event markers.
			foreach (SeriesBaseXY series in allSeries)
			{
				IList<SeriesEventMarker> listSeriesEventMarkers = null;

				// Only these three series families carry event markers. Any other series type
				// leaves the list null and is skipped.
				if (series is PointLineSeriesBase)
					listSeriesEventMarkers = (series as PointLineSeriesBase).m_listSeriesEventMarkers;
				else if (series is Arction.WinForms.Charting.SeriesXY.StockSeries)
					listSeriesEventMarkers = (series as Arction.WinForms.Charting.SeriesXY.StockSeries).m_listSeriesEventMarkers;
				else if (series is HighLowSeriesBase)
					listSeriesEventMarkers = (series as HighLowSeriesBase).m_listSeriesEventMarkers;

				if (listSeriesEventMarkers != null)
				{
					// Series event markers are tried last-to-first, each marker before its own
					// visible label.
					for (int i = listSeriesEventMarkers.Count - 1; 0 <= i; i--)
					{
						if (HandleMouseDownAction(eventArguments, bCanCapture, listSeriesEventMarkers[i]))
							return true;
						if (listSeriesEventMarkers[i].m_label != null && listSeriesEventMarkers[i].m_label.m_bVisible)
						{
							if (HandleMouseDownAction(eventArguments, bCanCapture, listSeriesEventMarkers[i].m_label))
								return true;
						}
					}
				}
			}

			//Then handle axes.
			IList<AxisY> yaxes = m_listYAxes;
			// A null axis list is replaced by an empty array, so the loop simply does nothing.
			foreach (AxisY axisY in yaxes ?? new AxisY[0])
			{
				// The skip counter of every axis reached here is zeroed before the hit test,
				// including axes that do not take the press.
				axisY.m_iSkipCounterForMouseEvents = 0;
				if (HandleMouseDownAction(eventArguments, bCanCapture, axisY))
					return true;
			}
            //X axis.
            IList<AxisX> xaxes = m_listXAxes;
            foreach (AxisX axisX in xaxes ?? new AxisX[0])
            {
                axisX.m_iSkipCounterForMouseEvents = 0;
                if (HandleMouseDownAction(eventArguments, bCanCapture, axisX))
                    return true;
            }

			bool bHandledBand = false;
			List<SeriesBaseXY> handledSeries = new List<SeriesBaseXY>(allSeries.Count);

			//Bands take the highest priority, so that pressing inside a band of overlapping bands will correctly validate a band.
			Band mouseOverBand = null;

			//Try to get mouse table point for the first active series.
			SeriesBaseXY firstHandled2DSeries = null;
			foreach (SeriesBaseXY series in allSeries)
			{
				// Every series is offered the press in z-order. The scan stops early only when a
				// resizable band moves out of the Idle state.
				if (HandleMouseDownAction(eventArguments, bCanCapture, series))
				{
					bHandledBand = true;
					// A resizable band that left the Idle state is taken as the winner at once,
					// ahead of any series that handled the press earlier in the list.
					if (mouseOverBand == null && series is Band && (series as Band).CanResize && series.m_objectMouseState != MouseItemBase.ObjectMouseState.Idle)
					{
						mouseOverBand = series as Band;
						break;
					}
					// Otherwise the first series that handled the press becomes the winner. A
					// series in the Selecting state is also reported to the chart manager when one
					// exists.
					if (firstHandled2DSeries == null)
						firstHandled2DSeries = series;

					if (series.m_objectMouseState == MouseItemBase.ObjectMouseState.Selecting)
					{
						if (this.m_chart.m_chartManager != null)
							this.m_chart.m_chartManager.SeriesSelected(this.m_chart, this, series);
					}

					if (series != firstHandled2DSeries && series != mouseOverBand)
						handledSeries.Add(series);
				}
			}
			// Once a winner is chosen, every other series is set back to idle, so only one series
			// keeps its mouse state from this press.
			if (mouseOverBand != null)
			{
				foreach (SeriesBaseXY series in allSeries)
				{
					if (series != mouseOverBand)
					{
						ViewBase.SetMousedItemToIdle(series);
					}
				}
				return true;
			}
			else if (firstHandled2DSeries != null)
			{
				foreach (SeriesBaseXY series in allSeries)
				{
					if (series != firstHandled2DSeries)
					{
						ViewBase.SetMousedItemToIdle(series);
					}
				}
				return true;
			}

			if (bHandledBand)
				return true;


			//Series or there part is mouse hit.
			if (this.m_histogram.Item is Arction.WinForms.Charting.SeriesXY.SeriesBaseXY)
				return true;

			//Check all cursors only if behind.
			for (int i = 0; i < iCountCursors; i++)
			{
				// Behind cursors are tried only after all series, so a series over a behind cursor
				// takes the press.
				if (m_listCursors[i].m_bBehind && HandleMouseDownAction(eventArguments, bCanCapture, m_listCursors[i]))
				    return true;
			}

            //Check all annotations if rendered behind data, but above axes.
			if (ZoomPanState != ZoomPanStates.Zoom && iCountAnnotations > 0)
			{
				for (int i = iCountAnnotations - 1; 0 <= i; i--)
				{
					AnnotationXY annotation = this.m_chart.m_annotations[i];
					// This final annotation pass takes annotations with both behind flags set,
					// after every series has had its chance.
					if (annotation.m_bVisible && annotation.m_bBehind && annotation.m_bRenderBehindAxes)
					{
						if (HandleMouseDownAction(eventArguments, bCanCapture, annotation))
							return true;
					}
				}
			}

            //Specify conditions for determining if mouse down is inside draw area.
            bool bRange = this.m_zoomPanOptions.m_aspectRatio.m_aspectRatio != AspectRatio.Null;
			bool bLeftMouseDown = false;
			bool bMiddleMouseDown = false;
			bool bRightMouseDown = false;
			bLeftMouseDown = eventArguments.Button == MouseButtons.Left;
			bMiddleMouseDown = eventArguments.Button == MouseButtons.Middle;
			bRightMouseDown = eventArguments.Button == MouseButtons.Right;
			// Shift and Ctrl count only when enabled in the zoom/pan options. Otherwise they are
			// treated as not pressed.
			bool bShiftPressed = this.m_zoomPanOptions.m_bShiftEnabled && (this.m_chart.GetModifierKeys() & Keys.Shift) != 0;
			bool bCtrlPressed = this.m_zoomPanOptions.m_bCtrlEnabled && (this.m_chart.GetModifierKeys() & Keys.Control) != 0;

            //Rectangle zoom with mouse left depending on laser cursor mode.
            HandleMouseDownLaserPoint(eventArguments);

			//Chart map item clicked.
			if (this.m_map != null && this.m_map.m_mapItemMouseOver != null && bLeftMouseDown)
			{
				// A left press over a map item selects that item on its layer. The zoom and pan
				// checks below still run afterwards.
				this.m_map.HandleMapItemSelect(this.m_map.m_mapItemMouseOver, this.m_map.m_iMouseOverMapItemLayer);
			}

			//Check if hottrack and inside draw area.
			if ((bRightMouseDown || bLeftMouseDown) && (bShiftPressed||bCtrlPressed))
			{
				// The histogram item is cleared as soon as this branch is entered, even if the
				// press turns out to be outside the plot area.
				m_histogram.Item = null;
				// The plot area test is strict on every margin, so a press exactly on a margin
				// line does not count.
				if (mouseX > m_iMarginLeft && mouseX < this.m_chart.m_iWidth - m_iMarginRight &&
					mouseY > m_iMarginTop && mouseY < this.m_chart.m_iHeight - m_iMarginBottom)
				{
					bool bDoX = false;
					bool bDoY = false;
					if (bRange)
					{
						bDoX = true;
						bDoY = true;
					}
					// Shift adds X and Ctrl adds Y. For example, with aspect ratio Null and only
					// Ctrl held, only Y is zoomed.
					if (bShiftPressed)
						bDoX = true;
					if (bCtrlPressed)
						bDoY = true;
					if (bDoX || bDoY)
					{
						ZoomPanState = ZoomPanStates.Zoom;
						// The left button uses the configured zoom factor and the right button
						// uses its reciprocal. A factor of 2 gives 2 for left and 0.5 for right.
						ApplyZoomIn(m_pnMouseDownCoord, bLeftMouseDown ? m_zoomPanOptions.m_dZoomFactor : 1D / m_zoomPanOptions.m_dZoomFactor, bDoX, bDoY, false, false);
						// VR and WR are emptied after a modifier zoom, and the same happens at the
						// start of a rectangle zoom.
						VR = RectangleF.Empty;
						WR = RectangleF.Empty;
						return true;
					}
				}
			}

            //Check mouse down actions.
            //Draw for left click zoom.
            if ((m_zoomPanOptions.m_mouseButtonActionLeft == MouseButtonAction.Zoom && bLeftMouseDown)
                || (m_zoomPanOptions.m_mouseButtonActionMiddle == MouseButtonAction.Zoom && bMiddleMouseDown)
                || (m_zoomPanOptions.m_mouseButtonActionRight == MouseButtonAction.Zoom && bRightMouseDown))
		    {
			    m_histogram.Item = null;
			    // Unlike the modifier and pan checks, this test includes the left and top margin
			    // lines.
			    if (mouseX >= m_iMarginLeft && mouseX < this.m_chart.m_iWidth - m_iMarginRight &&
				    mouseY >= m_iMarginTop && mouseY < this.m_chart.m_iHeight - m_iMarginBottom)
			    {
                    bool setCrosshairCursor = true;

                    // if crosshair annotation is visible, gest annotation position to determine cursor shape
                    if (this.m_chart.m_annotationCrosshair != null)
                    {
                        AnnotationXY annotationMouseOver = this.m_chart.m_annotationCrosshair;
                        // Mouse interaction is switched on only for this one hit test. Afterwards
                        // it is switched off and the mouse-over state is cleared.
                        annotationMouseOver.m_bMouseInteraction = true;
						if (HandleMouseDownAction(eventArguments, bCanCapture, annotationMouseOver))
							setCrosshairCursor = false;
                        annotationMouseOver.m_bMouseInteraction = false;
                        annotationMouseOver.m_bMouseIsOver = false;
                        annotationMouseOver.m_tableMousePadding = AnnotationBase.XLocations.Null;
                    }

                    // The Zoom state and the cross cursor are set only when the press did not land
                    // on the crosshair annotation. Either way the press is reported as handled.
                    if (setCrosshairCursor)
                    {
                        SetControlCursorFromViewThreadX(MouseCursors.Cross);
                        ZoomPanState = ZoomPanStates.Zoom;
                    }

                    VR = RectangleF.Empty;
                    WR = RectangleF.Empty;
				    return true;
			    }
		    }
			//Draw for left click pan.
            if ((m_zoomPanOptions.m_mouseButtonActionLeft == MouseButtonAction.Pan && bLeftMouseDown)
                || (m_zoomPanOptions.m_mouseButtonActionMiddle == MouseButtonAction.Pan && bMiddleMouseDown)
                || (m_zoomPanOptions.m_mouseButtonActionRight == MouseButtonAction.Pan && bRightMouseDown))
			{
				m_histogram.Item = null;
				if (mouseX > m_iMarginLeft && mouseX < this.m_chart.m_iWidth - m_iMarginRight &&
					mouseY > m_iMarginTop && mouseY < this.m_chart.m_iHeight - m_iMarginBottom)
				{
					// The pan start point is stored before the state changes to Pan, and the map
					// is reset around this same point.
					m_pointPanStart = new PointInt(mouseX, mouseY);
					
					//Save axes min/max values.
					ApplyMouseDownOrUpScreenCoordinates(mouseX, mouseY, false);

					ZoomPanState = ZoomPanStates.Pan;
				    if (m_map != null)
                        m_map.ResetMapCenterPointOnPanStarted(m_pointPanStart);
				    return true;
				}
			}
			// Reached only when no element, zoom or pan claimed the press.
			return false;
		}

		#endregion

		/// <summary>
		/// With mouseUp false the point is stored as the chart's mouse-down screen coordinate, and
		/// with mouseUp true as its mouse-up one. Either way the point is then forwarded to every X
		/// axis and then every Y axis.
		/// </summary>
		internal void ApplyMouseDownOrUpScreenCoordinates(int x, int y, bool mouseUp = false)
		{
			// set given mouse down/up coordinates to View
			if (this.m_chart != null)
			{
				// The chart fields are written only when a chart is attached, but the axes below
				// are updated even without one.
				if (mouseUp)
				{
					this.m_chart.m_iMouseUpScreenCoordX = x;
					this.m_chart.m_iMouseUpScreenCoordY = y;
				}
				else
				{
					this.m_chart.m_iMouseDownScreenCoordX = x;
					this.m_chart.m_iMouseDownScreenCoordY = y;
				}
			}


            List<AxisX> xaxes = m_listXAxes;
            if (xaxes != null)
            {
                for (int i = 0, iCount = xaxes.Count; i < iCount; i++)
                {
                    xaxes[i].ApplyMouseDownOrUpScreenCoordinates(this, x, y);
                }
            }

            List<AxisY> yaxes = m_listYAxes;
            if (yaxes != null)
            {
                for (int i = 0, iCount = yaxes.Count; i < iCount; i++)
                {
					yaxes[i].ApplyMouseDownOrUpScreenCoordinates(this, x, y);
				}
			}
		}

		/// <summary>
		/// Copies the current minimum and maximum of every X and Y axis into that axis's MZB and
		/// NZB fields. An axis with range 0 to 100 ends up with MZB 0 and NZB 100.
		/// </summary>
		internal void ResetMouseDownOrUpValues()
		{
			List<AxisX> xaxes = m_listXAxes;
			if (xaxes != null)
			{
				for (int i = 0, iCount = xaxes.Count; i < iCount; i++)
				{
					xaxes[i].MZB = xaxes[i].m_dMinimum;
					xaxes[i].NZB = xaxes[i].m_dMaximum;
				}
			}

			List<AxisY> yaxes = m_listYAxes;
			if (yaxes != null)
			{
				for (int i = 0, iCount = yaxes.Count; i < iCount; i++)
				{
					yaxes[i].MZB = yaxes[i].m_dMinimum;
					yaxes[i].NZB = yaxes[i].m_dMaximum;
				}
			}
		}

        #endregion Public methods
	}
}
