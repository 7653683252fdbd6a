/*
 * Turns a finished mouse rectangle, a right-to-left drag or a two-finger touch gesture into new
 * axis ranges for the XY view. Each gesture first writes a target minimum and maximum on the
 * affected axes, and axes it leaves alone get their current range as their target. UpdateXYRange
 * and ReLayoutAxesDueToRangeChanges then apply those targets, and ZoomAxis calls SetRange only on
 * zoom-enabled axes whose target differs from the current range. The work is bracketed by
 * ownerView's lock counter, changed under m_chartDrawOrMouseMutex, and by BeginUpdate with
 * EndUpdate or FinishZoomPan. Relayout and drawing are skipped while TT is true. The panning
 * helpers apply the separate panning targets in the same way.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;

using Arction.WinForms.Charting.SeriesXY;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.Fills;
using Arction.WinForms.Charting.Annotations;
using Arction.WinForms.Charting.Maps;
using Arction.RenderingDefinitions;

namespace Arction.WinForms.Charting.Views.ViewXY {
	#region ViewXY

	public partial class ViewXY : View2D {

        #region Zoom & Pan functionality

	    /// <summary>
	    /// Mouse-up entry point for a zoom. The lock counter is raised under the shared mutex for
	    /// the whole Zoom call and lowered afterwards, so the count stays balanced when Zoom
	    /// returns normally.
	    /// </summary>
	    internal void MouseZoomMouseUp( int startX, int startY, int stopX, int stopY, Boolean excludeX, Boolean excludeXR, Boolean excludeYR, Boolean excludeY ) {
			lock ( ownerView.m_chartDrawOrMouseMutex ) {
				ownerView.m_lockCount++;
			}

			Zoom( startX, startY, stopX, stopY, excludeX, excludeXR, excludeYR, excludeY );

			lock ( ownerView.m_chartDrawOrMouseMutex ) {
				ownerView.m_lockCount--;
			}
		}

		/// <summary>
		/// Zoom the chart in or out. The input parameters in screen coordinates (pixels).
		/// </summary>
		[Description("Zoom the chart in or out. The input parameters in screen coordinates (pixels).")]
		public void Zoom(
			int startX, 
			int startY, 
			int stopX, 
			int stopY 
			) {
			// All exclude flags are false, so both ends of every zoomed axis follow the rectangle.
			Zoom(startX, startY, stopX, stopY, false, false, false, false);
		}

        /// <summary>
        /// Clear zoom stack
        /// </summary>
		[Description("Clear zoom stack.")]
		public void ClearZoomStack() {
			// When XT is null there is nothing to clear, and the call does nothing.
			if (XT != null) {
				XT.Clear();
			}
		}

		/// <summary>
		/// The four exclude flags pin one end of the matching axes: that end keeps the axis'
		/// current value instead of the value under the rectangle edge. Each flag is mapped to the
		/// min or max end according to whether the axis is reversed.
		/// </summary>
		internal void Zoom( int startX, int startY,
			int stopX, int stopY, Boolean excludeX, Boolean excludeXR, Boolean excludeYR, Boolean excludeY ) {

			// Zoom draw data is freed before any of the early returns below.
			FreeZoomDrawData();

			if ( ownerView == null )
				return;

            // Without options or a rectangle threshold no zoom is attempted.
            if ( m_zoomPanOptions == null || m_zoomPanOptions.m_rectangleZoomingThreshold == null ) {
                return;
            }

			// Runs before OT's positions and mouse-down reason are read below.
			MouseTransform( startX, startY, stopX, stopY );

			// A right-button flipped drag runs the configured action instead of a normal rectangle
			// zoom. The PopFromZoomStack and ZoomToFit actions return at once. RectangleZoomIn
			// turns the gesture into a plain rectangle zoom. ZoomOut and RevertAxisRanges finish
			// here through the check at the end of this block.
			if ( OT.MouseDownReason == MouseDownReasonX.RightButtonFlippedZooming &&
                m_zoomPanOptions.m_rightToLeftZoomAction != RightToLeftZoomActionXY.None ) {
				if ( m_zoomPanOptions.m_rightToLeftZoomAction == RightToLeftZoomActionXY.PopFromZoomStack ) {
					ZoomOutPopFromStack();
					return;
				}

                if ( m_zoomPanOptions.m_rightToLeftZoomAction == RightToLeftZoomActionXY.ZoomToFit ) {
					ZoomToFit();
					return;
				}

				if ( m_zoomPanOptions.m_rightToLeftZoomAction == RightToLeftZoomActionXY.RectangleZoomIn ) {
					// After this change the check at the end of this block lets control fall
					// through to the rectangle path.
					OT.MouseDownReason = MouseDownReasonX.RectangleZooming;

                } else if ( m_zoomPanOptions.m_rightToLeftZoomAction == RightToLeftZoomActionXY.ZoomOut ) {
					Boolean x = false, y = false;
					Boolean shift = false, ctrl = false;

					// A modifier counts only when it is enabled in the options. Shift alone zooms
					// X, Ctrl alone zooms Y, and both keys, or none, zoom both axes.
					shift =
                        m_zoomPanOptions.m_bShiftEnabled && ( ownerView.GetLastKeyData() & Keys.Shift ) != 0;
					ctrl =
                        m_zoomPanOptions.m_bCtrlEnabled && ( ownerView.GetLastKeyData() & Keys.Control ) != 0;

					if ( !shift && !ctrl ) {
						x = true;
						y = true;
					}

					if ( shift )
						x = true;
					if ( ctrl )
						y = true;

					ownerView.BeginUpdate();
					// The reciprocal of the zoom factor zooms out about the mouse-down point. For
					// example, a factor of 2 passes 0.5.
					MouseZoom( m_pnMouseDownCoord, 1.0 / m_zoomPanOptions.m_dZoomFactor, x, y, false, false );
					// The state is set to Panning before FinishZoomPan, which ends the update
					// begun above.
					ZoomPanState = ZoomPanStateXY.Panning;
					FinishZoomPan();

				} else if ( m_zoomPanOptions.m_rightToLeftZoomAction == RightToLeftZoomActionXY.RevertAxisRanges ) {
					// Only axes with both zooming and revert enabled are collected and later
					// relaid out. Each gets its revert range as its target, with the smaller value
					// as the minimum. When the revert minimum equals the maximum, neither branch
					// runs and the axis keeps whatever target it had.
					List<AxisX> xAxes = new List<AxisX>();
					List<AxisY> yAxes = new List<AxisY>();

                    foreach ( AxisX xAxis in m_listXAxes ?? new List<AxisX>() ) {
                        if ( xAxis.ZoomingEnabled && xAxis.RevertEnabled ) {
                            xAxes.Add(xAxis);

							if (xAxis.m_dRangeRevertMinimum > xAxis.m_dRangeRevertMaximum) {
								xAxis.targetMinimum = xAxis.m_dRangeRevertMaximum;
								xAxis.targetMaximum = xAxis.m_dRangeRevertMinimum;
							} else if (xAxis.m_dRangeRevertMaximum > xAxis.m_dRangeRevertMinimum) {
                                xAxis.targetMinimum = xAxis.m_dRangeRevertMinimum;
                                xAxis.targetMaximum = xAxis.m_dRangeRevertMaximum;
                            }
						}
					}

                    foreach ( AxisY yAxis in m_listYAxes ?? new List<AxisY>() ) {
                        if ( yAxis.ZoomingEnabled && yAxis.RevertEnabled ) {
							yAxes.Add(yAxis);

							if ( yAxis.m_dRangeRevertMinimum > yAxis.m_dRangeRevertMaximum ) {
								yAxis.targetMinimum = yAxis.m_dRangeRevertMaximum;
								yAxis.targetMaximum = yAxis.m_dRangeRevertMinimum;
							} else if ( yAxis.m_dRangeRevertMaximum > yAxis.m_dRangeRevertMinimum ) {
								yAxis.targetMinimum = yAxis.m_dRangeRevertMinimum;
								yAxis.targetMaximum = yAxis.m_dRangeRevertMaximum;
							}
						}
					}

					ownerView.BeginUpdate();
					UpdateXYRange(xAxes, yAxes, true, false);

					// Relayout and drawing run only when TT is false. FinishZoomPan runs in both
					// cases.
					if ( !TT ) {

						ReLayoutAxesDueToRangeChanges(xAxes, yAxes);

						DrawImageProcessor();
					}

					FinishZoomPan();

				} 
				
				// The ZoomOut and RevertAxisRanges actions are finished by now. Only the
				// RectangleZoomIn action, which changed the reason to RectangleZooming, continues.
				if ( OT.MouseDownReason != MouseDownReasonX.RectangleZooming )
					return;
			}

			if ( OT.MouseDownReason == MouseDownReasonX.RectangleZooming ) {

				// Get modes to variables.
				RectangleZoomMode rectZoomMode = m_zoomPanOptions.m_rectangleZoomMode;
				// Pixel corners of the dragged rectangle as OT holds them after MouseTransform.
				// Start and current may come in either order, so the code below takes Math.Min and
				// Math.Max of each pair.
				int NewRange_X1 = OT.XPosStart;
				int NewRange_X2 = OT.XPosCurr;
				int NewRange_Y1 = OT.YPosStart;
				int NewRange_Y2 = OT.YPosCurr;

				YAxesLayout yAxesLayout = m_axisLayout.m_YAxesLayout;
				// The axes the zoom leaves alone keep their current range as their target, as the wheel zoom starts.
				OMD( m_listXAxes, m_listYAxes );

                // The free-aspect path. The else branch further down zooms one X and one Y axis
                // picked by index in the aspect-ratio settings.
                if ( m_zoomPanOptions.m_aspectRatio.m_aspectRatio == AspectRatioSetting.None ) {

					Boolean zoomableXAxes = false, zoomableYAxes = false;
					// Vertical is the only listed mode that leaves X axes unchanged.
					Boolean bHorizontal =
						rectZoomMode == RectangleZoomMode.Horizontal || 
						rectZoomMode == RectangleZoomMode.HorizontalAndVertical || 
						rectZoomMode == RectangleZoomMode.AboutXYZoomOrigin || 
						rectZoomMode == RectangleZoomMode.AboutXAxisZoomOrigin || 
						rectZoomMode == RectangleZoomMode.AboutYAxisZoomOrigin;

					if ( bHorizontal ) {
                        foreach ( AxisX xAxis in m_listXAxes ?? new List<AxisX>() ) {
							Double newMin = xAxis.m_dMinimum;
							Double newMax = xAxis.m_dMaximum;

							if ( xAxis.ZoomingEnabled ) {
								Boolean bZeroLeft = ( excludeX && !xAxis.m_bReversed || excludeXR && xAxis.m_bReversed );
								Boolean bZeroRight = ( excludeXR && !xAxis.m_bReversed || excludeX && xAxis.m_bReversed );
								zoomableXAxes = true;

								// On a normal X axis the left pixel gives the minimum. For
								// example, a drag from x = 300 back to x = 100 converts 100 to
								// newMin and 300 to newMax. On a reversed axis the larger pixel
								// gives newMin.
								if ( xAxis.m_bReversed ) {
									if ( !bZeroLeft ) xAxis.CoordToValue( Math.Max( NewRange_X1, NewRange_X2 ), out newMin, false );
									if ( !bZeroRight ) xAxis.CoordToValue( Math.Min( NewRange_X1, NewRange_X2 ), out newMax, false );
								} else {
									if ( !bZeroLeft ) xAxis.CoordToValue( Math.Min( NewRange_X1, NewRange_X2 ), out newMin, false );
									if ( !bZeroRight ) xAxis.CoordToValue( Math.Max( NewRange_X1, NewRange_X2 ), out newMax, false );
								}

								// If a converted value is NaN, the axis is skipped and keeps the
								// target it already had.
								if ( Double.IsNaN( newMin ) || Double.IsNaN( newMax ) )
									continue;
							}

							// Axes with zooming disabled reach this line with their current
							// minimum and maximum, so they end up with their own range as their
							// target.
							ChartTools.Sort( newMin, newMax, out xAxis.targetMinimum, out xAxis.targetMaximum );
						}
					}

					// In a layered layout every Y axis shares the plot height, so each one is
					// zoomed over the same pixel band.
					if ( yAxesLayout == YAxesLayout.Layered &&
						(rectZoomMode == RectangleZoomMode.Vertical ||
						rectZoomMode == RectangleZoomMode.HorizontalAndVertical ||
						rectZoomMode == RectangleZoomMode.AboutXYZoomOrigin ||
						rectZoomMode == RectangleZoomMode.AboutXAxisZoomOrigin ||
						rectZoomMode == RectangleZoomMode.AboutYAxisZoomOrigin)) {
                        foreach ( AxisY yAxis in m_listYAxes ?? new List<AxisY>() ) {
							Double newMin = yAxis.m_dMinimum;
							Double newMax = yAxis.m_dMaximum;

							if ( yAxis.ZoomingEnabled ) {
								zoomableYAxes = true;
								Boolean bZeroBottom = ( excludeY && !yAxis.m_bReversed ||
															excludeYR && yAxis.m_bReversed );
								Boolean bZeroTop = ( excludeYR && !yAxis.m_bReversed ||
														  excludeY && yAxis.m_bReversed );

								if ( yAxis.m_bReversed ) {
									if ( !bZeroBottom ) yAxis.CoordToValue( Math.Min( NewRange_Y1, NewRange_Y2 ), out newMin );
									if ( !bZeroTop ) yAxis.CoordToValue( Math.Max( NewRange_Y1, NewRange_Y2 ), out newMax );
								} else {
									// Screen y grows downward, so on a normal Y axis the larger
									// pixel is the bottom and gives the minimum. For example, with
									// Y1 = 50 and Y2 = 200, pixel 200 becomes newMin and pixel 50
									// becomes newMax.
									if ( !bZeroBottom ) yAxis.CoordToValue( Math.Max( NewRange_Y1, NewRange_Y2 ), out newMin );
									if ( !bZeroTop ) yAxis.CoordToValue( Math.Min( NewRange_Y1, NewRange_Y2 ), out newMax );
								}
							}

							ChartTools.Sort( newMin, newMax, out yAxis.targetMinimum, out yAxis.targetMaximum );
						}
					} else if ( rectZoomMode == RectangleZoomMode.Vertical ||
						rectZoomMode == RectangleZoomMode.HorizontalAndVertical ||
						rectZoomMode == RectangleZoomMode.AboutXYZoomOrigin ||
						rectZoomMode == RectangleZoomMode.AboutXAxisZoomOrigin ||
						rectZoomMode == RectangleZoomMode.AboutYAxisZoomOrigin ) {
						// zoom one segment or all segments
                        Double newMin = Double.NaN;
						Double newMax = Double.NaN;
						String yAxisUnits = null;
						Int32 segment = 0;
						// In the non-layered layouts only the Y axis under the gesture is
						// converted here. Its segment index and units title decide how the other Y
						// axes follow. If there is no current axis, segment stays 0 and newMin and
						// newMax stay NaN.
						AxisY yAxisCurrent = OT.YAxisCurrent;
						if ( yAxisCurrent != null ) {
							segment = yAxisCurrent.m_iSegmentIndex;
							newMin = yAxisCurrent.m_dMinimum;
							newMax = yAxisCurrent.m_dMaximum;

							Boolean bZeroBottom = ( excludeY && !yAxisCurrent.m_bReversed || excludeYR && yAxisCurrent.m_bReversed );
							Boolean bZeroTop = ( excludeYR && !yAxisCurrent.m_bReversed || excludeY && yAxisCurrent.m_bReversed );

							if ( yAxisCurrent.m_bReversed ) {
								if ( !bZeroBottom ) yAxisCurrent.CoordToValue( Math.Min( NewRange_Y1, NewRange_Y2 ), out newMin, false );
								if ( !bZeroTop ) yAxisCurrent.CoordToValue( Math.Max( NewRange_Y1, NewRange_Y2 ), out newMax, false );
							} else {
								if ( !bZeroBottom ) yAxisCurrent.CoordToValue( Math.Max( NewRange_Y1, NewRange_Y2 ), out newMin, false );
								if ( !bZeroTop ) yAxisCurrent.CoordToValue( Math.Min( NewRange_Y1, NewRange_Y2 ), out newMax, false );
							}

							// The values are swapped so that the target minimum is never larger
							// than the maximum, whatever the order of the pixels and the reversal.
							if ( newMax < newMin ) {
								Double temp = newMax;
								newMax = newMin;
								newMin = temp;
							}

                            if ( m_zoomPanOptions.m_bRectangleZoomUnitsLinkYAxes ) {
								yAxisUnits = yAxisCurrent.m_units.m_strTitleText;
							}

							yAxisCurrent.targetMinimum = newMin;
							yAxisCurrent.targetMaximum = newMax;
							zoomableYAxes = true;
						}

                        // With units linking on, other zoom-enabled axes that have the same units
                        // title copy the current axis' targets exactly. Every other axis is
                        // handled by SetYRangesAccordingToGraphRects.
                        if ( m_zoomPanOptions.m_bRectangleZoomUnitsLinkYAxes || rectZoomMode == RectangleZoomMode.HorizontalAndVertical ) {
                            foreach ( AxisY yAxis in m_listYAxes ?? new List<AxisY>() ) {
                                if ( yAxisCurrent != yAxis && yAxis.ZoomingEnabled ) {
									if ( m_zoomPanOptions.m_bRectangleZoomUnitsLinkYAxes &&
										yAxis.m_units.m_strTitleText == yAxisUnits ) {
										zoomableYAxes = true;
										yAxis.targetMinimum = newMin;
										yAxis.targetMaximum = newMax;
									} else {
										SetYRangesAccordingToGraphRects( yAxesLayout,
											excludeYR, excludeY, NewRange_Y1, NewRange_Y2,
											segment, yAxis );
									}
								}
							}
						} else {
                            // This branch has no ZoomingEnabled check. Every other Y axis goes
                            // through SetYRangesAccordingToGraphRects, which keeps the current
                            // range unless the axis shares the gesture's segment.
                            foreach ( AxisY yAxis in m_listYAxes ?? new List<AxisY>() ) {
								if ( yAxis != yAxisCurrent ) {
									SetYRangesAccordingToGraphRects(
										yAxesLayout, excludeYR, excludeY, NewRange_Y1, NewRange_Y2,
										segment, yAxis );
								}
							}
						}

					}

					// Update current image.
					if ( zoomableXAxes || zoomableYAxes ) {
						// Reached only if at least one zoomable axis got a target. Otherwise the
						// method ends without any update bracket or range change.
						ownerView.BeginUpdate();
						UpdateXYRange( m_listXAxes, m_listYAxes, true, false );

						if ( !TT ) {
                            
                            // Only the axis kinds that were actually zoomed are relaid out. The
                            // lists passed on are copies, so the relayout loop runs over the axes
                            // as they were at this point.
                            if ( zoomableXAxes && zoomableYAxes) {
								ReLayoutAxesDueToRangeChanges(
                                    m_listXAxes != null ? new List<AxisX>(m_listXAxes) : null,
                                    m_listYAxes != null ? new List<AxisY>(m_listYAxes) : null
								);
							} else if ( zoomableXAxes && !zoomableYAxes ) {
								ReLayoutAxesDueToRangeChanges(
                                    m_listXAxes != null ? new List<AxisX>(m_listXAxes) : null,
									null
								);
							} else if ( !zoomableXAxes && zoomableYAxes ) {
								ReLayoutAxesDueToRangeChanges(
									null, 
                                    m_listYAxes != null ? new List<AxisY>(m_listYAxes) : null
								);
							}

							// After the ranges change, data extents, axis layout and auto-placed
							// labels are refreshed before the image is redrawn.
							AxesDataMinMaxChanged( false );
							AxisLayoutChanged();

                            if ( m_autoLabelLocator != null ) {
								m_autoLabelLocator.LocateAllLabels();
							}

							DrawImageProcessor();
						}

						ownerView.EndUpdate();
						return;
					}
				} else {
					// The aspect-ratio path zooms just the X and Y axes picked by the index
					// settings. Every other zoom-enabled axis keeps its current range.
					AxisX xAxis = m_listXAxes[ m_zoomPanOptions.m_aspectRatio.m_iXAxisIndex ];
					AxisY yAxis = m_listYAxes[ m_zoomPanOptions.m_aspectRatio.m_iYAxisIndex ];

					Double dZoomedXVal1, dZoomedXVal2,
						dZoomedYVal1, dZoomedYVal2;
					if ( xAxis.ZoomingEnabled ) {
						// The rectangle's X edges are converted and ordered so that the smaller
						// value becomes the target minimum.
						xAxis.CoordToValue( NewRange_X1, out dZoomedXVal2, false );
						xAxis.CoordToValue( NewRange_X2, out dZoomedXVal1, false );

						if ( dZoomedXVal2 < dZoomedXVal1 ) {
							xAxis.targetMinimum = dZoomedXVal2;
							xAxis.targetMaximum = dZoomedXVal1;
						} else {
							xAxis.targetMinimum = dZoomedXVal1;
							xAxis.targetMaximum = dZoomedXVal2;
						}

						// When zooming about the origin, only the lower edge is kept and the
						// maximum is mirrored about m_dZoomOrigin. For example, with origin 10 and
						// minimum 4, the maximum becomes 10 + (10 − 4) = 16.
						if ( m_zoomPanOptions.m_bRectangleZoomAboutOrigin ) {
							xAxis.targetMinimum = Math.Min( dZoomedXVal1, dZoomedXVal2 );
							xAxis.targetMaximum = xAxis.m_dZoomOrigin + ( xAxis.m_dZoomOrigin - xAxis.targetMinimum );
						}
					} else {
						// A non-zoomable chosen axis targets its own range, so nothing changes for
						// it.
						xAxis.targetMinimum = xAxis.m_dMinimum;
						xAxis.targetMaximum = xAxis.m_dMaximum;
					}

					if ( yAxis.ZoomingEnabled ) {
						yAxis.CoordToValue( NewRange_Y1, out dZoomedYVal1 );
						yAxis.CoordToValue( NewRange_Y2, out dZoomedYVal2 );
						if ( dZoomedYVal1 < dZoomedYVal2 ) {
							yAxis.targetMinimum = dZoomedYVal1;
							yAxis.targetMaximum = dZoomedYVal2;
						} else {
							yAxis.targetMinimum = dZoomedYVal2;
							yAxis.targetMaximum = dZoomedYVal1;
						}

						// Same mirroring as for X: the lower converted value and its reflection
						// about the Y zoom origin give a range centred on the origin.
						if ( m_zoomPanOptions.m_bRectangleZoomAboutOrigin ) {
							yAxis.targetMinimum = Math.Min( dZoomedYVal1, dZoomedYVal2 );
							yAxis.targetMaximum = yAxis.m_dZoomOrigin + ( yAxis.m_dZoomOrigin - yAxis.targetMinimum );
						}
					} else {
						yAxis.targetMinimum = yAxis.m_dMinimum;
						yAxis.targetMaximum = yAxis.m_dMaximum;
					}

                    // Other zoomable axes are reset to their current range, so applying the
                    // targets leaves them unchanged.
                    foreach ( AxisX xAxis1 in m_listXAxes ?? new List<AxisX>() ) {
						if ( xAxis1 != xAxis && xAxis1.ZoomingEnabled ) {
							xAxis1.targetMinimum = xAxis1.m_dMinimum;
							xAxis1.targetMaximum = xAxis1.m_dMaximum;
						}
					}

                    foreach ( AxisY yAxis1 in m_listYAxes ?? new List<AxisY>() ) {
						if ( yAxis1 != yAxis && yAxis1.ZoomingEnabled ) {
							yAxis1.targetMinimum = yAxis1.m_dMinimum;
							yAxis1.targetMaximum = yAxis1.m_dMaximum;
						}
					}

					ownerView.BeginUpdate();
					UpdateXYRange( m_listXAxes, m_listYAxes, true, false );

					if ( !TT ) {
						ReLayoutAxesDueToRangeChanges( m_listXAxes, m_listYAxes );
						AxesDataMinMaxChanged( false );
						AxisLayoutChanged();

						if ( m_autoLabelLocator != null ) {
							m_autoLabelLocator.LocateAllLabels();
						}

						DrawImageProcessor();
					}

					ownerView.EndUpdate();
				}
			}
		}

		/// <summary>
		/// Gives a Y axis its target from the rectangle's vertical pixel band. In the Stacked
		/// layout, or when the axis lies in a different segment from the gesture, the axis keeps
		/// its current range. An axis in the same segment converts the band as the current axis
		/// does, honouring its reversal and the exclude flags, and ends with an ordered minimum and
		/// maximum.
		/// </summary>
		private static void SetYRangesAccordingToGraphRects( YAxesLayout yAxesLayout, Boolean excludeYR, Boolean excludeY, Int32 NewRange_Y1, Int32 NewRange_Y2, Int32 segment, AxisY yAxis ) {
			if ( yAxesLayout == YAxesLayout.Stacked ) {
				yAxis.targetMinimum = yAxis.m_dMinimum;
				yAxis.targetMaximum = yAxis.m_dMaximum;
				return;
			}

			if ( yAxis.m_iSegmentIndex != segment ) {
				yAxis.targetMinimum = yAxis.m_dMinimum;
				yAxis.targetMaximum = yAxis.m_dMaximum;
				return;
			}

			Double newMin = yAxis.m_dMinimum;
			Double newMax = yAxis.m_dMaximum;

			Boolean bZeroBottom = ( excludeY && !yAxis.m_bReversed || excludeYR && yAxis.m_bReversed );
			Boolean bZeroTop = ( excludeYR && !yAxis.m_bReversed || excludeY && yAxis.m_bReversed );

			if ( yAxis.m_bReversed ) {
				if ( !bZeroBottom ) yAxis.CoordToValue( Math.Min( NewRange_Y1, NewRange_Y2 ), out newMin, false );
				if ( !bZeroTop ) yAxis.CoordToValue( Math.Max( NewRange_Y1, NewRange_Y2 ), out newMax, false );
			} else {
				if ( !bZeroBottom ) yAxis.CoordToValue( Math.Max( NewRange_Y1, NewRange_Y2 ), out newMin, false );
				if ( !bZeroTop ) yAxis.CoordToValue( Math.Min( NewRange_Y1, NewRange_Y2 ), out newMax, false );
			}

			if ( newMax < newMin ) {
				Double temp = newMax;
				newMax = newMin;
				newMin = temp;
			}

			yAxis.targetMinimum = newMin;
			yAxis.targetMaximum = newMax;
		}

		/// <summary>
		/// A null list skips that axis kind entirely. The calls above pass null to relayout only X
		/// axes or only Y axes.
		/// </summary>
		private void ReLayoutAxesDueToRangeChanges( IList<AxisX> xAxes, IList<AxisY> yAxes ) {
			if ( xAxes != null ) {
                foreach ( AxisX xAxis in xAxes ) {
					ZoomAxis( xAxis );
				}
			}

			if ( yAxes != null ) {
                foreach ( AxisY yAxis in yAxes ?? new List<AxisY>() ) {
					ZoomAxis( yAxis );
				}
			}
		}

        /// <summary>
        /// Applies an axis' zoom target. Axes with zooming disabled, or whose target equals the
        /// current range, are left untouched. For the others, SaveCurrentRange runs first, so it
        /// sees the range that SetRange is about to replace. The X or Y range-change preparation
        /// also runs before SetRange.
        /// </summary>
        private void ZoomAxis( AxisXYBase axisXYBase ) {
            if ( axisXYBase.ZoomingEnabled ) {
                if ( axisXYBase.m_dMinimum == axisXYBase.targetMinimum && axisXYBase.m_dMaximum == axisXYBase.targetMaximum )
                    return;

                axisXYBase.SaveCurrentRange();

                if ( axisXYBase is AxisY ) {
                    PrepareYRangeChange( axisXYBase as AxisY );
                } else if ( axisXYBase is AxisX ) {
                    PrepareXRangeChange( axisXYBase as AxisX, false );
                }

				// A map bound to this axis is marked dirty so that its area is rebuilt for the new
				// range.
				if ( m_map != null ) {
					if ( m_map.m_yAxis == axisXYBase || m_map.m_xAxis == axisXYBase ) {
						m_map.m_mapAreaDirty = true;
					}
				}

				axisXYBase.SetRange( axisXYBase.targetMinimum, axisXYBase.targetMaximum );
            }
        }

		/// <summary>
		/// Applies the panning targets to every X and Y axis of the chart.
		/// </summary>
		private void PanMouseMove() {
            foreach ( AxisX xAxis in m_listXAxes ?? new List<AxisX>() ) {
				LinearPanMouse(xAxis);
			}
            foreach ( AxisY yAxis in m_listYAxes ?? new List<AxisY>() ) {
				LinearPanMouse(yAxis);
			}
		}

		/// <summary>
		/// Same as the other overload, but only for the given lists. The X list is iterated
		/// directly, with no empty fallback.
		/// </summary>
		private void PanMouseMove( List<AxisX> listXAxes, List<AxisY> listYAxes ) {
			foreach ( AxisX xAxis in listXAxes ) {
				LinearPanMouse( xAxis );
			}
            foreach ( AxisY yAxis in listYAxes ?? new List<AxisY>() ) {
                LinearPanMouse( yAxis );
            }
		}

		/// <summary>
		/// Panning uses its own target pair, separate from the zoom targets. SetRange is skipped
		/// when panning is disabled or the range would not change.
		/// </summary>
		private void LinearPanMouse( AxisXYBase axisXYBase ) {
			if ( axisXYBase.m_bPanningEnabled ) {
				if ( axisXYBase.m_dMinimum == axisXYBase.targetPanningMinimum &&
					 axisXYBase.m_dMaximum == axisXYBase.targetPanningMaximum ) {
					return;
				}

				axisXYBase.SetRange( axisXYBase.targetPanningMinimum, axisXYBase.targetPanningMaximum );
			}
		}

        /// <summary>
        /// Ends a zoom or pan update only when SafeEndUpdateInvoke returns true. If UT is set,
        /// EndUpdate is called. Otherwise the lock counter is lowered directly and a buffer
        /// recreation state of ainoLoppui is reset to ei.
        /// </summary>
        void FinishZoomPan() {
            if ( ExtensionsClass.SafeEndUpdateInvoke( ownerView, false ) ) {
                if ( UT ) {
                    ownerView.EndUpdate();
                    return;
                }

                ownerView.m_lockCount--;
                if ( ownerView.BufferScheduledToRecreation == LightningChartUltimate.BufferScheduledToRecreationX.ainoLoppui ) {
                    ownerView.BufferScheduledToRecreation = LightningChartUltimate.BufferScheduledToRecreationX.ei;
                }
            }
        }

		#endregion

        #region MultiTouchPanZoom

        /// <summary>
        /// Handles one move step of a two-finger zoom. First it picks the axes to work on: OU alone
        /// for X, NU alone for Y, or every zoom-enabled axis of a kind when neither is set. Then it
        /// resets their targets and lets each axis compute a new target from the touch points,
        /// according to the configured zoom direction. Finally it applies the targets under a
        /// raised lock count.
        /// </summary>
        internal void MultiTouchZoom_Move(PointFloat first, PointFloat second, Double angle) {
        
            if (!m_zoomPanOptions.m_bMultiTouchZoomEnabled) 
                return;

            // NU and OU are looked up from the touch points only while both PU and QU are false.
            // Otherwise the values from an earlier step are reused.
            if (!PU && !QU) 
                MouseTouch_DoGetMouseActualRange(first, second, ref NU, ref OU);

            List<AxisX> xAxisList = new List<AxisX>(m_listXAxes != null ? m_listXAxes.Count : 0);
            
            // When OU is set, it is the only X axis. When only NU is set, the X list stays empty,
            // so the gesture zooms that Y axis alone.
            if (OU != null) {
                xAxisList.Add(OU);
            } else if (NU == null) {
                foreach (AxisX xAxis in m_listXAxes ?? new List<AxisX>()) {
                    if (xAxis.ZoomingEnabled) {
                        xAxisList.Add(xAxis);
                    }
                }
            }

            List<AxisY> yAxisList = new List<AxisY>(m_listYAxes.Count);

            if (NU != null)
            {
                yAxisList.Add(NU);
            }
            else if (OU == null)
            {
				foreach (AxisY yAxis in m_listYAxes ?? new List<AxisY>()) {
					if (yAxis.ZoomingEnabled) {
						yAxisList.Add(yAxis);
					}
				}
            }

            // Without a picked axis, both touch points must lie over the graph area. They are
            // divided by RenderScale before the hit test. Otherwise the step is ignored.
            if (OU == null && NU == null) {
                if (!IsMouseOverGraphArea((int)(first.X / ownerView.RenderScale), (int)(first.Y / ownerView.RenderScale)) ||
					!IsMouseOverGraphArea((int)(second.X / ownerView.RenderScale), (int)(second.Y / ownerView.RenderScale))) {
					return;
				}
            }

            if (xAxisList.Count < 1 && yAxisList.Count < 1)
                return;

            // Targets start at each listed axis' current range, so an axis that MultiTouch_Move
            // does not change stays where it is.
            MultiTouchZoom_SetRangesForAxesInList(xAxisList, yAxisList);
            
            MultiTouchZoomDirection zoomingDirection = m_zoomPanOptions.m_multiTouchZoomDirection;

            lock (ownerView.m_chartDrawOrMouseMutex)
            {
                ++ownerView.m_lockCount;
            }

			// TT is cleared and UT is set before the moves. FinishZoomPan branches on UT, and the
			// relayout at the end of this method runs only while TT stays false.
			TT = false;
			UT = true;

			if (zoomingDirection == MultiTouchZoomDirection.XAxis)
            {
                if (!PU) {
                    GetActualAngleAndMouseCoord(ref first, ref second, xAxisList);
                }

                foreach (AxisX xAxis in xAxisList)
                {
                    xAxis.MultiTouch_Move(JU, KU, first, second);
                }
            }
            else if (zoomingDirection == MultiTouchZoomDirection.YAxis) 
            {
                if (!QU) {
                    GetActualAngleAndMouseCoord(ref first, ref second, yAxisList);
                }

                foreach (AxisY yAxis in yAxisList ?? new List<AxisY>()) 
                {
                    yAxis.MultiTouch_Move(LU, MU, first, second);
                }
            }
            else if (zoomingDirection == MultiTouchZoomDirection.Free)
            {
                // In the stacked and segmented layouts every X axis in the list zooms. On the Y
                // side only the axes whose graph segment contains first.Y move. That Y value is
                // read after GetActualAngleAndMouseCoord, which takes first by ref. This loop
                // covers every Y axis of the chart, not yAxisList, and resets the targets of the
                // others.
                if (m_axisLayout.m_YAxesLayout == YAxesLayout.Stacked || m_axisLayout.m_YAxesLayout == YAxesLayout.Segmented)
                {
                    if (!PU) {
                        GetActualAngleAndMouseCoord(ref first, ref second, xAxisList);
                    }

                    foreach (AxisX xAxis in xAxisList) {
                        xAxis.MultiTouch_Move(JU, KU, first, second);
                    }

                    if (!QU) {
                        GetActualAngleAndMouseCoord(ref first, ref second, yAxisList);
                    }

                    float yCoordinate = first.Y;

                    foreach (AxisY yAxis in m_listYAxes ?? new List<AxisY>())
                    {
                        if (yAxis.ZoomingEnabled)
                        {
                            float top, height;
                            yAxis.GetGraphSegmentTopAndHeight(out top, out height);

                            if (top <= yCoordinate && yCoordinate <= top + height) {
                                yAxis.MultiTouch_Move(LU, MU, first, second);
                            }
                            else {
								yAxis.targetMinimum = yAxis.m_dMinimum;
								yAxis.targetMaximum = yAxis.m_dMaximum;
                            }
                        }
                    }
                }
                else
                {
                    if (!PU) {
                        GetActualAngleAndMouseCoord(ref first, ref second, xAxisList);
                    }
					if (!QU) {
						GetActualAngleAndMouseCoord(ref first, ref second, yAxisList);
					}

                    foreach (AxisX xAxis in xAxisList) {
                        xAxis.MultiTouch_Move(JU, KU, first, second);
                    }

                    foreach (AxisY yAxis in yAxisList ?? new List<AxisY>()) {
                        yAxis.MultiTouch_Move(LU, MU, first, second);
                    }
                }
            }
            else
            {
                // Rail mode. The angle is first normalised to [0, 360): for example, −30 becomes
                // 330. The remainder of the rail angle is used as a tolerance around the
                // horizontal and vertical directions.
                angle = angle % 360.0;
                if (angle < 0)
                    angle += 360;

                Double dAngleCompare = Math.Abs(m_zoomPanOptions.m_dRailAngle % 360.0);

                // With a rail of 20, an angle of 350 is within 10 of 360 and zooms X only. An
                // angle of 100 is within 10 of 90 and zooms Y only. An angle of 45 matches
                // neither, so it falls to the layout-based branches below.
                if (Math.Abs(angle) < dAngleCompare || Math.Abs(angle - 180d) < dAngleCompare || Math.Abs(angle - 360d) < dAngleCompare)
                {
                    // zoom all xAxes
                    if (!PU)
                        GetActualAngleAndMouseCoord(ref first, ref second, xAxisList);
                    foreach (AxisX xAxis in xAxisList)
                    {
                        xAxis.MultiTouch_Move(JU, KU, first, second);
                    }
                }
                else if (Math.Abs(angle - 90d) < dAngleCompare || Math.Abs(angle - 270d) < dAngleCompare)
                {
                    // A vertical gesture zooms every listed Y axis when the axes are layered. In
                    // the other layouts only the zoom-enabled Y axes whose segment contains
                    // first.Y move, and the rest keep their current range.
                    if (m_axisLayout.m_YAxesLayout == YAxesLayout.Layered) {
                        // zoom all yAxes
                        if (!QU)
                            GetActualAngleAndMouseCoord(ref first, ref second, yAxisList);
						foreach (AxisY yAxis in yAxisList ?? new List<AxisY>()) {
							yAxis.MultiTouch_Move(LU, MU, first, second);
						}
                    } else {
                        if (!QU)
                            GetActualAngleAndMouseCoord(ref first, ref second, yAxisList);

                        float yCoordinate = first.Y;

						foreach (AxisY yAxis in m_listYAxes ?? new List<AxisY>()) {
                            if (yAxis.ZoomingEnabled) {
                                float top, height;
                                yAxis.GetGraphSegmentTopAndHeight(out top, out height);

                                if (top <= yCoordinate && yCoordinate <= top + height) {
                                    yAxis.MultiTouch_Move(LU, MU, first, second);
                                }
                                else {
									yAxis.targetMinimum = yAxis.m_dMinimum;
									yAxis.targetMaximum = yAxis.m_dMaximum;
                                }
                            }
                        }
                    }
                }
                else if ( m_axisLayout.m_YAxesLayout == YAxesLayout.Stacked || m_axisLayout.m_YAxesLayout == YAxesLayout.Segmented )
                {
                    // zoom all xAxes
 					if ( !PU )
						GetActualAngleAndMouseCoord( ref first, ref second, xAxisList );
					foreach ( AxisX xAxis in xAxisList ) {
						xAxis.MultiTouch_Move( JU, KU, first, second );
					}

                    // zoom the selected yAxis
                    if (!QU)
                        GetActualAngleAndMouseCoord(ref first, ref second, yAxisList);

                    float yCoordinate = first.Y;

					foreach (AxisY yAxis in m_listYAxes ?? new List<AxisY>()) {
                        if (yAxis.ZoomingEnabled) {
                            float top, height;
                            yAxis.GetGraphSegmentTopAndHeight(out top, out height);

                            if (top <= yCoordinate && yCoordinate <= top + height) {
                                yAxis.MultiTouch_Move(LU, MU, first, second);
                            }
                            else {
								yAxis.targetMinimum = yAxis.m_dMinimum;
								yAxis.targetMaximum = yAxis.m_dMaximum;
                            }
                        }
                    }
                }
                else
                {
                    // zoom xAxes and yAxes
 					if ( !PU )
						GetActualAngleAndMouseCoord( ref first, ref second, xAxisList );
					if ( !QU )
						GetActualAngleAndMouseCoord( ref first, ref second, yAxisList );

					foreach ( AxisX xAxis in xAxisList ) {
						xAxis.MultiTouch_Move( JU, KU, first, second );
					}

					foreach ( AxisY yAxis in yAxisList ?? new List<AxisY>() ) {
						yAxis.MultiTouch_Move( LU, MU, first, second );
					}
                }
            }

			// The targets of every axis are applied through copies of the chart's axis lists.
			// Relayout and drawing are limited to the listed axes, and only while TT is false.
			UpdateXYRange(
				m_listXAxes != null ? new List<AxisX>(m_listXAxes) : null,
				m_listYAxes != null ? new List<AxisY>(m_listYAxes) : null, false, false);
	        
			if (!TT)
            {
                ReLayoutAxesDueToRangeChanges( xAxisList, yAxisList );
                DrawImageProcessor();
            }

			// This decrement matches the increment made before the moves, under the same mutex.
			lock (ownerView.m_chartDrawOrMouseMutex)
			{
				--ownerView.m_lockCount;
			}
        }

		/// <summary>
		/// Zoom-enabled axes in the lists get their current range as their target. Disabled axes
		/// keep their old targets, which ZoomAxis ignores anyway.
		/// </summary>
		private static void MultiTouchZoom_SetRangesForAxesInList(List<AxisX> xAxisList, List<AxisY> yAxisList) {
			foreach (AxisX xAxis in xAxisList) {
				if (xAxis.ZoomingEnabled) {
					xAxis.targetMinimum = xAxis.m_dMinimum;
					xAxis.targetMaximum = xAxis.m_dMaximum;
				}
			}

			foreach (AxisY yAxis in yAxisList ?? new List<AxisY>()) {
				if (yAxis.ZoomingEnabled) {
					yAxis.targetMinimum = yAxis.m_dMinimum;
					yAxis.targetMaximum = yAxis.m_dMaximum;
				}
			}
		}

        #endregion
    }

	#endregion
}
