/*
 * Turns a finished mouse drag on an XY chart into new axis ranges and passes them to the axes.
 * ApplyRectangleZoom chooses the action from the drag direction. A right-to-left drag runs the
 * configured action: pop the zoom stack, zoom to fit, zoom out, revert to stored ranges, or
 * rectangle zoom. A left-to-right drag zooms into the rectangle. Each path first writes a proposed
 * minimum and maximum into each affected axis's EG and FG, then hands the axes to ApplyAxisRanges,
 * which calls SetRange only where the proposal differs from the current range. ZoomAxisYInSegment
 * handles Y axes other than the pressed one, and EndZoomUpdate closes the update on H for two of
 * the right-to-left actions.
 */
namespace Arction.Wpf.SemibindableCharting.Views.ViewXY
{
	using System;
	using System.Collections.Generic;
	using System.Windows.Input;
	using Arction.Wpf.SemibindableCharting;
	using Arction.Wpf.SemibindableCharting.Axes;
	using Arction.Wpf.SemibindableCharting.Maps;

	public partial class ViewXY : View2D
	{
		internal void ApplyRectangleZoom(int iMouseDownX, int iMouseDownY, int iCurrentX, int iCurrentY, bool bKeepMinX, bool bKeepMaxX, bool bKeepMaxY, bool bKeepMinY)
		{
			// Runs before the null checks, so the zoom draw data is released even when nothing
			// ends up zoomed.
			FreeZoomDrawData();
			if(this.H == null || m_zoomPanOptions == null || m_zoomPanOptions.m_rectangleZoomingThreshold == null)
				return;

			// Set only when the drag should end in a rectangle zoom; every other branch either
			// finishes its own action and returns, or leaves this false and returns at the check
			// below.
			bool bIsForcedRectangleSelect = false;
			if(iCurrentX < iMouseDownX)
			{
				// With Disabled, a right-to-left drag does nothing beyond freeing the draw data,
				// since the flag stays false.
				if(m_zoomPanOptions.m_rightToLeftZoomAction != RightToLeftZoomActionXY.Disabled)
				{
					// Mouse drag from right to left
					if(m_zoomPanOptions.m_rightToLeftZoomAction == RightToLeftZoomActionXY.PopFromZoomStack)
					{
						ZoomOutPopFromStack();
					}
					else if(m_zoomPanOptions.m_rightToLeftZoomAction == RightToLeftZoomActionXY.ZoomToFit)
					{
						ZoomToFit();
					}
					else if(m_zoomPanOptions.m_rightToLeftZoomAction == RightToLeftZoomActionXY.RectangleZoomIn)
					{
						bIsForcedRectangleSelect = true;
					}
					else if(m_zoomPanOptions.m_rightToLeftZoomAction == RightToLeftZoomActionXY.ZoomOut)
					{
						bool bHorUnmodifier = false;
						bool bVerUnmodifier = false;
						bool bShiftUnmodifier = false;
						bool bCtrlUnmodifier = false;

						// Shift limits the zoom-out to the horizontal direction and Ctrl to the
						// vertical; with neither held (or a modifier disabled in the options) both
						// directions zoom, and with both held both flags end up true as well.
						bShiftUnmodifier = m_zoomPanOptions.m_bShiftEnabled && ((this.H.IBD() & ModifierKeys.Shift) != 0);
						bCtrlUnmodifier = m_zoomPanOptions.m_bCtrlEnabled && ((this.H.IBD() & ModifierKeys.Control) != 0);
						if(!bShiftUnmodifier && !bCtrlUnmodifier)
						{
							bHorUnmodifier = true;
							bVerUnmodifier = true;
						}
						if(bShiftUnmodifier)
							bHorUnmodifier = true;
						if(bCtrlUnmodifier)
							bVerUnmodifier = true;

						//
						this.H.YWC();
						// Passes the reciprocal of the zoom factor around the mouse-down point, so
						// a factor of 2 gives 0.5; YWC on H runs first and EndZoomUpdate after the
						// state change.
						this.TLE(m_pnMouseDownCoord, 1/this.m_zoomPanOptions.m_dZoomFactor, bHorUnmodifier, bVerUnmodifier, false, false);
						//
						this.ZoomPanState = View2D.WK.I;
						//
						EndZoomUpdate();
					}
					else if(m_zoomPanOptions.m_rightToLeftZoomAction == RightToLeftZoomActionXY.RevertAxisRanges)
					{
						List<AxisX> listXAxes = new List<AxisX>();
						List<AxisY> listYAxes = new List<AxisY>();
						// Only axes with both zooming and revert enabled are collected, and the
						// stored revert pair is written in ascending order however it was stored:
						// stored 10 and 2 give EG 2 and FG 10. When the two are equal neither
						// branch runs and EG and FG keep what they held.
						foreach(AxisX axisX in this.m_listXAxes ?? global::A.ZB<AxisX>.A)
						{
							if(axisX.m_bZoomingEnabled && axisX.m_bRevertEnabled)
							{
								listXAxes.Add(axisX);
								if(axisX.m_dRangeRevertMinimum > axisX.m_dRangeRevertMaximum)
								{
									// Swap values...
									axisX.EG = axisX.m_dRangeRevertMaximum;
									axisX.FG = axisX.m_dRangeRevertMinimum;
								}
								else if(axisX.m_dRangeRevertMaximum > axisX.m_dRangeRevertMinimum)
								{
									axisX.EG = axisX.m_dRangeRevertMinimum;
									axisX.FG = axisX.m_dRangeRevertMaximum;
								}
							}
						}
						foreach(AxisY axisY in this.m_listYAxes ?? global::A.ZB<AxisY>.A)
						{
							if(axisY.m_bZoomingEnabled && axisY.m_bRevertEnabled)
							{
								listYAxes.Add(axisY);
								if(axisY.m_dRangeRevertMinimum > axisY.m_dRangeRevertMaximum)
								{
									// Swap values...
									axisY.EG = axisY.m_dRangeRevertMaximum;
									axisY.FG = axisY.m_dRangeRevertMinimum;
								}
								else if(axisY.m_dRangeRevertMaximum > axisY.m_dRangeRevertMinimum)
								{
									axisY.EG = axisY.m_dRangeRevertMinimum;
									axisY.FG = axisY.m_dRangeRevertMaximum;
								}
							}
						}
						//
						this.H.YWC();
						// Only the collected axes are passed on, so axes without revert enabled
						// keep their ranges; ApplyAxisRanges and JRE are skipped while UCC is
						// true.
						this.IRE(listXAxes, listYAxes, true, false);
						//
						if(!UCC)
						{
							this.ApplyAxisRanges(listXAxes, listYAxes);
							JRE();
						}
						//
						EndZoomUpdate();
					}
					// RectangleZoomIn falls through to the rectangle code below; every other
					// right-to-left action has finished here.
					if(!bIsForcedRectangleSelect)
					{
						return;
					}
				}
			}
			else if(iCurrentX > iMouseDownX)
			{
				// A drag with no horizontal movement (iCurrentX equal to iMouseDownX) sets nothing
				// and returns at the next check, whatever its vertical extent.
				bIsForcedRectangleSelect = true;
			}

			if(!bIsForcedRectangleSelect)
				return;

			// Selection to right or force rectangle select.
			RectangleZoomDirection rectangleZoomDirection = this.GetValidZoomDirection();

			YAxesLayout yAxesLayout = this.m_axisLayout.m_YAxesLayout;

			// Free aspect ratio zooms each enabled axis on its own; any other setting takes the
			// final branch, which zooms one X and one Y axis chosen by index.
			if(LocalZoomPanOptions.m_aspectRatio.m_aspectRatio == AspectRatio.Free)
			{

				// The rectangle edges come from AVB rather than from the mouse arguments, which
				// are used here only for direction, segment lookup and the origin test.
				int iZoomMinX = (int)AVB.X;
				int iZoomMinY = (int)AVB.Y;
				int iZoomMaxX = (int)AVB.Right;
				int iZoomMaxY = (int)AVB.Bottom;

				if(rectangleZoomDirection == RectangleZoomDirection.Both)
				{
					// The test uses less-or-equal, so with a threshold of 5 a rectangle exactly 5
					// pixels wide is still rejected; in Both mode either side being too small
					// cancels the zoom.
					if(Math.Abs(iZoomMaxX - iZoomMinX) <= m_zoomPanOptions.m_rectangleZoomingThreshold.m_iX || Math.Abs(iZoomMaxY - iZoomMinY) <= m_zoomPanOptions.m_rectangleZoomingThreshold.m_iY)
					{
						// Rectangle's too small.
						return;
					}
				}
				else if(rectangleZoomDirection == RectangleZoomDirection.Horizontal)
				{
					if(Math.Abs(iZoomMaxX - iZoomMinX) <= m_zoomPanOptions.m_rectangleZoomingThreshold.m_iX)
					{
						// Rectangle's too small.
						return;
					}
				}
				else // Vertical
				{
					if(Math.Abs(iZoomMaxY - iZoomMinY) <= m_zoomPanOptions.m_rectangleZoomingThreshold.m_iY)
					{
						// Rectangle's too small.
						return;
					}
				}

				bool bAnyAxisXZoomed = false;
				bool bAnyAxisYZoomed = false;

				// Have to zoom horizontally.
				if(rectangleZoomDirection == RectangleZoomDirection.Horizontal || rectangleZoomDirection == RectangleZoomDirection.Both)
				{
					// Iterate through horizontal axis.
					foreach(AxisX axisX in this.m_listXAxes ?? global::A.ZB<AxisX>.A)
					{
						double dNewAxisMin = axisX.m_dMinimum;
						double dNewAxisMax = axisX.m_dMaximum;

						if(axisX.m_bZoomingEnabled)
						{
							// Translates the keep flags into the axis's own direction: on a
							// reversed axis bKeepMaxX keeps the value minimum. A true flag skips
							// that conversion, so the value stays at the axis's current m_dMinimum
							// or m_dMaximum.
							bool bSetMin = (bKeepMinX && !axisX.m_bReversed) || (bKeepMaxX && axisX.m_bReversed);
							bool bLetMax = (bKeepMaxX && !axisX.m_bReversed) || (bKeepMinX && axisX.m_bReversed);

							bAnyAxisXZoomed = true;

							// Format: ( axisX.m_dMinimum, axisX.m_dMaximum )
							if(axisX.m_bReversed)
							{
								// ( max, min )
								if(!bSetMin)
									axisX.FRC(Math.Max(iZoomMinX, iZoomMaxX), out dNewAxisMin, false);
								if(!bLetMax)
									axisX.FRC(Math.Min(iZoomMinX, iZoomMaxX), out dNewAxisMax, false);
							}
							else
							{
								// ( min, max )
								if(!bSetMin)
									axisX.FRC(Math.Min(iZoomMinX, iZoomMaxX), out dNewAxisMin, false);
								if(!bLetMax)
									axisX.FRC(Math.Max(iZoomMinX, iZoomMaxX), out dNewAxisMax, false);
							}

							// An axis whose converted value is NaN is skipped entirely, so its EG
							// and FG keep their previous contents.
							if(double.IsNaN(dNewAxisMin) || double.IsNaN(dNewAxisMax))
							{
								continue;
							}

							// Restores ascending order after conversion, so EG receives the
							// smaller value.
							if(dNewAxisMax < dNewAxisMin)
							{
								double dSwap = dNewAxisMax;
								dNewAxisMax = dNewAxisMin;
								dNewAxisMin = dSwap;
							}
						}

						// Also runs for axes with zooming disabled; they receive their current
						// minimum and maximum.
						axisX.EG = dNewAxisMin;

						// About-origin zoom keeps the new minimum and mirrors the maximum across
						// m_dZoomOrigin unless BRC is true for the segment under iCurrentX: origin
						// 0 and new minimum -3 give a maximum of 3.
						if(m_zoomPanOptions.m_bRectangleZoomAboutOrigin)
						{
							int iSegmentIndex = axisX.ZQC(iCurrentX);
							if(axisX.BRC(iSegmentIndex))
								axisX.FG = dNewAxisMax;
							else
								axisX.FG = axisX.m_dZoomOrigin + (axisX.m_dZoomOrigin - dNewAxisMin);
						}
						else
						{
							axisX.FG = dNewAxisMax;
						}
					}
				}

				// In Layered layout every zoom-enabled Y axis is zoomed from the same pixel span,
				// with no segment lookup.
				if(yAxesLayout == YAxesLayout.Layered)
				{
					// Always zoom with all axes!
					// Iterate through all yaxes.
					foreach(AxisY axisY in this.m_listYAxes ?? global::A.ZB<AxisY>.A)
					{
						double dNewAxisMin = axisY.m_dMinimum;
						double dNewAxisMax = axisY.m_dMaximum;

						// With Horizontal direction the Y axes are not converted, keep their
						// current values, and bAnyAxisYZoomed stays false.
						if(rectangleZoomDirection != RectangleZoomDirection.Horizontal && axisY.m_bZoomingEnabled)
						{
							bAnyAxisYZoomed = true;

							// Pixel Y grows downward, so on a non-reversed axis the larger pixel Y
							// is converted into the new minimum and the smaller into the maximum;
							// reversed axes take the opposite pair.
							bool bSetMin = (bKeepMinY && !axisY.m_bReversed) || (bKeepMaxY && axisY.m_bReversed);
							bool bLetMax = (bKeepMaxY && !axisY.m_bReversed) || (bKeepMinY && axisY.m_bReversed);

							// Format: ( axisY.m_dMinimum, axisY.m_dMaximum )
							if(axisY.m_bReversed)
							{
								// ( max, min )
								if(!bSetMin)
									axisY.FRC((float)Math.Min(iZoomMinY, iZoomMaxY), out dNewAxisMin);
								if(!bLetMax)
									axisY.FRC((float)Math.Max(iZoomMinY, iZoomMaxY), out dNewAxisMax);
							}
							else
							{
								// ( min, max )
								if(!bSetMin)
									axisY.FRC((float)Math.Max(iZoomMinY, iZoomMaxY), out dNewAxisMin);
								if(!bLetMax)
									axisY.FRC((float)Math.Min(iZoomMinY, iZoomMaxY), out dNewAxisMax);
							}

							if(dNewAxisMax < dNewAxisMin)
							{
								double dSwap = dNewAxisMax;
								dNewAxisMax = dNewAxisMin;
								dNewAxisMin = dSwap;
							}
						}

						// Set new range values.
						if(m_zoomPanOptions.m_bRectangleZoomAboutOrigin)
						{
							axisY.EG = dNewAxisMin;
							// The same mirroring as for X, here without the segment test.
							axisY.FG = axisY.m_dZoomOrigin + (axisY.m_dZoomOrigin - dNewAxisMin);
						}
						else
						{
							axisY.EG = dNewAxisMin;
							axisY.FG = dNewAxisMax;
						}
					}
				}
				else
				{
					// Other layouts zoom Y only when the direction includes vertical.
					if(rectangleZoomDirection == RectangleZoomDirection.Both || rectangleZoomDirection == RectangleZoomDirection.Vertical)
					{
						AxisY axisYBasementMouseDown = null;
						int iSegmentIndexMouseDown = -1;
						// Finds the first zoom-enabled Y axis whose segment contains the
						// mouse-down Y; the remaining axes are handled relative to its segment
						// index.
						foreach(AxisY axisY in this.m_listYAxes ?? global::A.ZB<AxisY>.A)
						{
							if(axisY.m_bZoomingEnabled)
							{
								float fSegmentTop;
								float fSegmentHeight;
								axisY.GetGraphSegmentTopAndHeight(out fSegmentTop, out fSegmentHeight);
								if(fSegmentTop <= (float)iMouseDownY && (float)iMouseDownY <= fSegmentTop + fSegmentHeight)
								{
									axisYBasementMouseDown = axisY;
									if(m_zoomPanOptions.m_bRectangleZoomLimitInsideGraph)
									{
										// When zoom is limited to the graph, a drag ending below
										// the segment bottom keeps the minimum and one ending
										// above its top keeps the maximum, so the zoom stops at
										// the segment edge.
										bKeepMinY |= fSegmentTop + fSegmentHeight <= iCurrentY;
										bKeepMaxY |= iCurrentY <= fSegmentTop;
									}
									iSegmentIndexMouseDown = axisY.m_iSegmentIndex;
									break;
								}
							}
						}

						// Format: ( axisYBasementMouseDown.m_dMinimum, axisYBasementMouseDown.m_dMaximum )
						double dMinYAxisMouseDown = double.NaN;
						// These stay NaN when no enabled axis contains the mouse-down point.
						double dMaxYAxisMouseDown = double.NaN;
						string strUnitsMouseDown = null;
						if(axisYBasementMouseDown != null)
						{
							dMinYAxisMouseDown = axisYBasementMouseDown.m_dMinimum;
							dMaxYAxisMouseDown = axisYBasementMouseDown.m_dMaximum;

							bAnyAxisYZoomed = true;

							bool bSetMin = (bKeepMinY && !axisYBasementMouseDown.m_bReversed) || (bKeepMaxY && axisYBasementMouseDown.m_bReversed);
							bool bLetMax = (bKeepMaxY && !axisYBasementMouseDown.m_bReversed) || (bKeepMinY && axisYBasementMouseDown.m_bReversed);

							if(axisYBasementMouseDown.m_bReversed)
							{
								// ( max, min )
								if(!bSetMin)
									axisYBasementMouseDown.CoordToValue(Math.Min(iZoomMinY, iZoomMaxY), out dMinYAxisMouseDown, false);
								if(!bLetMax)
									axisYBasementMouseDown.CoordToValue(Math.Max(iZoomMinY, iZoomMaxY), out dMaxYAxisMouseDown, false);
							}
							else
							{
								// ( min, max )
								if(!bSetMin)
									axisYBasementMouseDown.CoordToValue(Math.Max(iZoomMinY, iZoomMaxY), out dMinYAxisMouseDown, false);
								if(!bLetMax)
									axisYBasementMouseDown.CoordToValue(Math.Min(iZoomMinY, iZoomMaxY), out dMaxYAxisMouseDown, false);
							}

							if(dMaxYAxisMouseDown < dMinYAxisMouseDown)
							{
								double dSwap = dMaxYAxisMouseDown;
								dMaxYAxisMouseDown = dMinYAxisMouseDown;
								dMinYAxisMouseDown = dSwap;
							}

							// With units linking on, other axes whose units title equals this
							// one's receive exactly the same values instead of their own pixel
							// conversion.
							if(m_zoomPanOptions.m_bRectangleZoomUnitsLinkYAxes)
							{
								strUnitsMouseDown = axisYBasementMouseDown.m_units.m_strTitleText;
							}

							// Set new range values.
							axisYBasementMouseDown.EG = dMinYAxisMouseDown;
							axisYBasementMouseDown.FG = dMaxYAxisMouseDown;
						}

						// Both loops send the remaining axes to ZoomAxisYInSegment; the first also
						// matches units titles and skips zoom-disabled axes.
						if(m_zoomPanOptions.m_bRectangleZoomUnitsLinkYAxes || rectangleZoomDirection == RectangleZoomDirection.Both)
						{
							// Scroll other basements.
							foreach(AxisY axisY in this.m_listYAxes ?? global::A.ZB<AxisY>.A)
							{
								if(axisYBasementMouseDown == axisY || !axisY.m_bZoomingEnabled)
									continue;

								if(m_zoomPanOptions.m_bRectangleZoomUnitsLinkYAxes && axisY.m_units.m_strTitleText == strUnitsMouseDown)
								{
									bAnyAxisYZoomed = true;
									axisY.EG = dMinYAxisMouseDown;
									axisY.FG = dMaxYAxisMouseDown;
								}
								else
								{
									ZoomAxisYInSegment(yAxesLayout, bKeepMaxY, bKeepMinY, iZoomMinY, iZoomMaxY, iSegmentIndexMouseDown, axisY);
								}
							}
						}
						else
						{
							// Iterate through all yaxes.
							foreach(AxisY axisY in this.m_listYAxes ?? global::A.ZB<AxisY>.A)
							{
								if(axisYBasementMouseDown == axisY)
									continue;
								ZoomAxisYInSegment(yAxesLayout, bKeepMaxY, bKeepMinY, iZoomMinY, iZoomMaxY, iSegmentIndexMouseDown, axisY);
							}
						}
					}
				}
				// YWC and ZWC on H are paired inside this block, so when no axis was zoomed
				// neither is called.
				if(bAnyAxisXZoomed || bAnyAxisYZoomed)
				{
					this.H.YWC();
					this.IRE(m_listXAxes, m_listYAxes, true, false);
					//
					if(!UCC)
					{
						// Only the sides that changed are applied; then FHC, EHC, the label
						// locator's FNE and JRE run in that order, all skipped while UCC is true.
						if(bAnyAxisXZoomed && bAnyAxisYZoomed)
						{
							// Copies of the lists are passed, so ApplyAxisRanges iterates over a
							// snapshot; a null list is passed as null and skipped.
							this.ApplyAxisRanges(m_listXAxes != null ? new List<AxisX>(m_listXAxes) : null, 
								m_listYAxes != null ? new List<AxisY>(m_listYAxes) : null);
						}
						else if(bAnyAxisXZoomed && !bAnyAxisYZoomed)
						{
							this.ApplyAxisRanges(m_listXAxes != null ? new List<AxisX>(m_listXAxes) : null, null);
						}
						else if(!bAnyAxisXZoomed)
						{
							if(bAnyAxisYZoomed)
							{
								this.ApplyAxisRanges(null, m_listYAxes != null ? new List<AxisY>(m_listYAxes) : null);
							}
						}
						//
						FHC(false);
						EHC();
						//
						if(m_autoLabelLocator != null)
						{
							m_autoLabelLocator.FNE();
						}
						//
						JRE();
					}
					//
					this.H.ZWC();
					//
					return;
				}
			}
			else
			{
				// Indexes the lists directly with the aspect-ratio indexes, so both lists must be
				// non-null and the indexes in range.
				AxisX axisX = this.m_listXAxes[LocalZoomPanOptions.m_aspectRatio.m_iXAxisIndex];
				AxisY axisY = this.m_listYAxes[LocalZoomPanOptions.m_aspectRatio.m_iYAxisIndex];

				int xCoord1 = (int)AVB.X;
				int yCoord1 = (int)AVB.Y;
				int xCoord2 = (int)AVB.Right;
				int yCoord2 = (int)AVB.Bottom;

				if(rectangleZoomDirection == RectangleZoomDirection.Both)
				{
					if(Math.Abs(xCoord2 - xCoord1) <= m_zoomPanOptions.m_rectangleZoomingThreshold.m_iX || Math.Abs(yCoord2 - yCoord1) <= m_zoomPanOptions.m_rectangleZoomingThreshold.m_iY)
					{
						// Rectangle's too small.
						return;
					}
				}
				else if(rectangleZoomDirection == RectangleZoomDirection.Horizontal)
				{
					if(Math.Abs(xCoord2 - xCoord1) <= m_zoomPanOptions.m_rectangleZoomingThreshold.m_iX)
					{
						// Rectangle's too small.
						return;
					}
				}
				else // Vertical
				{
					if(Math.Abs(yCoord2 - yCoord1) <= m_zoomPanOptions.m_rectangleZoomingThreshold.m_iY)
					{
						// Rectangle's too small.
						return;
					}
				}

				// Get new axis ranges.
				// Have to zoom horizontally.
				if(axisX.m_bZoomingEnabled)
				{
					double valueXFrom, valueXTo;
					// X values come straight from the left and right edges and are stored in
					// ascending order; the keep flags and segments play no part in this branch.
					axisX.FRC(xCoord1, out valueXFrom, false);
					axisX.FRC(xCoord2, out valueXTo, false);

					if(valueXFrom < valueXTo)
					{
						axisX.EG = valueXFrom;
						axisX.FG = valueXTo;
					}
					else
					{
						axisX.EG = valueXTo;
						axisX.FG = valueXFrom;
					}

					// When zooming about the origin, EG keeps the ordered minimum and FG is
					// mirrored from it across the origin.
					if(m_zoomPanOptions.m_bRectangleZoomAboutOrigin)
					{
						axisX.EG = Math.Min(valueXFrom, valueXTo);
						axisX.FG = axisX.m_dZoomOrigin + (axisX.m_dZoomOrigin - axisX.EG);
					}
				}
				else
				{
					axisX.EG = axisX.m_dMinimum;
					axisX.FG = axisX.m_dMaximum;
				}

				if(axisY.m_bZoomingEnabled)
				{
					double valueYFrom, valueYTo;
					// Y uses the float overload of FRC, as in the Layered branch above.
					axisY.FRC((float)yCoord1, out valueYFrom);
					axisY.FRC((float)yCoord2, out valueYTo);

					if(valueYFrom < valueYTo)
					{
						axisY.EG = valueYFrom;
						axisY.FG = valueYTo;
					}
					else
					{
						axisY.EG = valueYTo;
						axisY.FG = valueYFrom;
					}

					if(m_zoomPanOptions.m_bRectangleZoomAboutOrigin)
					{
						axisY.EG = Math.Min(valueYFrom, valueYTo);
						axisY.FG = axisY.m_dZoomOrigin + (axisY.m_dZoomOrigin - axisY.EG);
					}
				}
				else
				{
					axisY.EG = axisY.m_dMinimum;
					axisY.FG = axisY.m_dMaximum;
				}

				// Every other zoom-enabled axis receives its current range, so ApplyAxisRange
				// finds no change and leaves it alone.
				foreach(AxisX axisXx in this.m_listXAxes ?? global::A.ZB<AxisX>.A)
				{
					if(axisXx == axisX || !axisXx.m_bZoomingEnabled)
						continue;
					axisXx.EG = axisXx.m_dMinimum;
					axisXx.FG = axisXx.m_dMaximum;
				}

				foreach(AxisY axisYx in this.m_listYAxes ?? global::A.ZB<AxisY>.A)
				{
					if(axisYx == axisY || !axisYx.m_bZoomingEnabled)
						continue;
					axisYx.EG = axisYx.m_dMinimum;
					axisYx.FG = axisYx.m_dMaximum;
				}

				this.H.YWC();
				this.IRE(m_listXAxes, m_listYAxes, true, false);
				if(!UCC)
				{
					// Unlike the free path, the lists themselves are passed rather than copies.
					this.ApplyAxisRanges(m_listXAxes, m_listYAxes);
					//
					FHC(false);
					EHC();
					//
					if(m_autoLabelLocator != null)
					{
						m_autoLabelLocator.FNE();
					}
					//
					JRE();
				}
				//
				this.H.ZWC();
			}
		}
		/// <summary>
		/// Proposes a range for a Y axis other than the one pressed on. In Stacked layout, and for
		/// axes in other segments, the current range is copied into EG and FG unchanged. An axis
		/// sharing the pressed segment index is zoomed from the same pixel span, with the same
		/// keep-flag and direction rules.
		/// </summary>
		private static void ZoomAxisYInSegment(YAxesLayout yAxesLayout, bool bKeepMax, bool bKeepMin, int iZoomMinY, int iZoomMaxY, int iSegmentIndex, AxisY axisY)
		{
			if(yAxesLayout == YAxesLayout.Stacked)
			{
				axisY.EG = axisY.m_dMinimum;
				axisY.FG = axisY.m_dMaximum;
			}
			else if(axisY.m_iSegmentIndex == iSegmentIndex)
			{
				double axisYMinTemp = axisY.m_dMinimum;
				double axisYMaxTemp = axisY.m_dMaximum;
				bool bSetMin = (bKeepMin && !axisY.m_bReversed) || (bKeepMax && axisY.m_bReversed);
				bool bLetMax = (bKeepMax && !axisY.m_bReversed) || (bKeepMin && axisY.m_bReversed);
				if(axisY.m_bReversed)
				{
					// ( max, min )
					if(!bSetMin)
						axisY.CoordToValue(Math.Min(iZoomMinY, iZoomMaxY), out axisYMinTemp, false);
					if(!bLetMax)
						axisY.CoordToValue(Math.Max(iZoomMinY, iZoomMaxY), out axisYMaxTemp, false);
				}
				else
				{
					// ( min, max )
					if(!bSetMin)
						axisY.CoordToValue(Math.Max(iZoomMinY, iZoomMaxY), out axisYMinTemp, false);
					if(!bLetMax)
						axisY.CoordToValue(Math.Min(iZoomMinY, iZoomMaxY), out axisYMaxTemp, false);
				}

				// Keeps EG the smaller value after conversion.
				if(axisYMaxTemp < axisYMinTemp)
				{
					double temp = axisYMaxTemp;
					axisYMaxTemp = axisYMinTemp;
					axisYMinTemp = temp;
				}
				axisY.EG = axisYMinTemp;
				axisY.FG = axisYMaxTemp;
			}
			else
			{
				axisY.EG = axisY.m_dMinimum;
				axisY.FG = axisY.m_dMaximum;
			}
		}
		/// <summary>
		/// Either list may be null to leave that side alone; each axis goes through ApplyAxisRange
		/// in list order.
		/// </summary>
		private void ApplyAxisRanges(IList<AxisX> xAxes, IList<AxisY> yAxes)
		{
			if(xAxes != null)
			{
				foreach(AxisX axisX in xAxes)
				{
					ApplyAxisRange(axisX);
				}
			}
			if(yAxes != null)
			{
				foreach(AxisY axisY in yAxes ?? global::A.ZB<AxisY>.A)
				{
					ApplyAxisRange(axisY);
				}
			}
		}
		private void ApplyAxisRange(AxisXYBase axis)
		{
			if(axis.m_bZoomingEnabled)
			{
				// Exact equality skips the axis, so an unchanged proposal triggers no KEC, QRE,
				// RRE or SetRange call.
				if(((axis.m_dMinimum == axis.EG) && (axis.m_dMaximum == axis.FG)))
					return;
				axis.KEC();
				if((axis as AxisY) != null)
				{
					this.QRE((axis as AxisY));
				}
				else if((axis as AxisX) != null)
				{
					this.RRE((axis as AxisX), false);
				}
				// If the axis is the map's CF or DF axis, SCB on the map is set before the range
				// changes.
				if(this.m_map != null)
				{
					if(this.m_map.CF == axis)
					{
						this.m_map.SCB = true;
					}
					else if(this.m_map.DF == axis)
					{
						this.m_map.SCB = true;
					}
				}
				// SetRange comes last, after KEC and the axis-specific call.
				axis.SetRange(axis.EG, axis.FG);
			}
		}
		/// <summary>
		/// Puts back the ranges stored in GG and HG for each panning-enabled axis in both view
		/// lists; null lists count as empty.
		/// </summary>
		private void RestorePanRanges()
		{
			foreach(AxisX axisX in this.m_listXAxes ?? global::A.ZB<AxisX>.A)
			{
				RestorePanRange(axisX);
			}
			foreach(AxisY axisY in this.m_listYAxes ?? global::A.ZB<AxisY>.A)
			{
				RestorePanRange(axisY);
			}
		}
		/// <summary>
		/// xAxes must not be null, since foreach over null throws, while a null yAxes counts as
		/// empty.
		/// </summary>
		private void RestorePanRanges(List<AxisX> xAxes, List<AxisY> yAxes)
		{
			foreach(AxisX axisX in xAxes)
			{
				RestorePanRange(axisX);
			}
			foreach(AxisY axisY in yAxes ?? global::A.ZB<AxisY>.A)
			{
				RestorePanRange(axisY);
			}
		}
		private void RestorePanRange(AxisXYBase axis)
		{
			if(axis.m_bPanningEnabled)
			{
				// An axis already at the stored range gets no SetRange call.
				if(((axis.m_dMinimum == axis.GG) && (axis.m_dMaximum == axis.HG)))
					return;
				axis.SetRange(axis.GG, axis.HG);
			}
		}
		/// <summary>
		/// When ExtensionsClass.TB returns true for H, either calls ZWC (VCC true) or decrements VV
		/// and moves MU from KD.C to KD.A; other MU values are left as they are.
		/// </summary>
		private void EndZoomUpdate()
		{
			if(ExtensionsClass.TB(this.H, false))
			{
				if(VCC)
				{
					this.H.ZWC();
				}
				else
				{
					this.H.VV--;
					if(this.H.MU == LightningChartUltimate.KD.C)
					{
						this.H.MU = LightningChartUltimate.KD.A;
					}
				}
			}
		}
	}
}
