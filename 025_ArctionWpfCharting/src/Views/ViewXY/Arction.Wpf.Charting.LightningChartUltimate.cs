/*
 * Moves and rescales axis ranges for the XY view's zoom and pan actions, and hit-tests the mouse
 * against map lines and regions. PFE shifts an X axis by a fixed step, while TLE and ULE rescale
 * an X or Y axis around a clicked point; these and Zoom apply ranges through SetRange or BME.
 * Panning first collects axes with XLE, then YLE writes each axis's proposed range into GG/HG
 * without touching m_dMinimum/m_dMaximum. ZLE offers old and proposed ranges to the IBC handler,
 * which can cancel; otherwise FME is called and AME reports the resulting ranges through JBC.
 * ZoomPanState steps through IK values during a pan and ends at IK.A, and YLE and FHE bracket
 * their work with a counter on H.VV guarded by H.NU.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Arction.Wpf.Charting;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.Maps;

namespace Arction.Wpf.Charting.Views.ViewXY
{
	/// <summary>
	/// XY graph view. Allows super-fast data visualization in XY graph.
	/// </summary>
	public partial class ViewXY : View2D
	{
		#region Handle zooming by factor story

		/// <summary>
		/// Used internally
		/// </summary>
		/// <param name="IsOut">Input to Zoomout procedure if true.</param>
		/// <param name="xAxis">Input to Zoomout procedure, the XAxis what was clicked to zoom.</param>
		private void PFE(bool IsOut, AxisBase xAxis)
		{
			// Zooming out gives -1 and zooming in gives +1; a reversed axis flips this sign below.
			int iFactor = IsOut ? -1 : 1;

			AxisX axisX;
			if(xAxis is AxisXYBase && (xAxis as AxisXYBase).m_bReversed)
			{
				iFactor = -iFactor;
			}

			if(xAxis.m_scaleType == ScaleType.Linear)
			{
				double diff = xAxis.m_dMaximum - xAxis.m_dMinimum;

				// The old range is kept so that QLC receives it after SetRange has replaced it.
				double backUpMin = xAxis.m_dMinimum;
				double backUpMax = xAxis.m_dMaximum;
				
				axisX = xAxis as AxisX;
				double min;
				double max;
				// When axisX.HPC() holds, the new bounds come from IQC applied to the two margin
				// pixel positions, each shifted by the same pixel adjustment.
				if(axisX != null && axisX.HPC())
				{
					int iSeriesGraphWidth = H.KS - m_iMarginLeft - m_iMarginRight - 2;
					// Integer math truncates toward zero: with H.KS = 1000 and margins of 50 and
					// 50 the span is 898, so the adjustment is 8 pixels, or -8 for the negative
					// factor.
					int adjustment = (iFactor) * iSeriesGraphWidth/100;

					min = axisX.IQC(m_iMarginLeft + adjustment);

					max = axisX.IQC((H.KS - m_iMarginRight) + adjustment);
				}
				else
				{
					// Moves the window by one percent of its width and keeps the width: 0..200
					// with iFactor 1 becomes 2..202.
					min = xAxis.m_dMinimum + (iFactor) * diff/100;
					max = min + diff;
				}

				xAxis.SetRange(min, max);

				xAxis.QLC(backUpMin, backUpMax);
			}
			else
			{
				// Both bounds are multiplied by base^(±2), which moves the window by two decades
				// and keeps its span: with base 10 and iFactor 1, 1..1000 becomes 100..100000.
				double dScale = Math.Pow(xAxis.m_dLogBase, iFactor*2);
				double newMin = xAxis.m_dMinimum*dScale;
				double newMax = xAxis.m_dMaximum*dScale;
				// Falling below the clamp sets only the minimum field and returns, without
				// SetRange or QLC.
				if(newMin < xAxis.m_dZeroLogClamp)
				{
					xAxis.m_dMinimum = xAxis.m_dZeroLogClamp;
					return;
				}

				// An overflowing result leaves the range unchanged.
				if(double.IsInfinity(newMin) || double.IsInfinity(newMax))
				{
					return;
				}

				double backUpMin = xAxis.m_dMinimum;
				double backUpMax = xAxis.m_dMaximum;
				xAxis.SetRange(newMin, newMax);
				xAxis.QLC(backUpMin, backUpMax);
			}
		}

		/// <summary>
		/// Used internally
		/// </summary>
		private void TLE(bool IsOut, AxisX xAxis, int xCoord)
		{
			double factor = this.m_zoomPanOptions.m_dZoomFactor;

			double clickValue = 0.0;
			// A NaN click value makes both branches below skip, so the range stays as it is.
			xAxis.CoordToValue(xCoord, out clickValue, true, false);

			if(xAxis.m_scaleType == ScaleType.Linear)
			{
				if(!double.IsNaN(clickValue))
				{
					// leftSide and rightSide are the click's pixel distances to the two plot
					// edges, which keep the clicked value at the same relative screen position.
					int graphWidth = (H.KS - m_iMarginRight) - m_iMarginLeft;

					int leftSide = (xCoord - m_iMarginLeft);
					int rightSide = ((H.KS - m_iMarginRight) - xCoord);

					// Linear case: the new width is the range times the factor, or divided by it
					// when zooming out. With 0..100, factor 0.5, a 200-pixel graph and a click 50
					// pixels in (value 25), the result is 12.5..62.5.
					if(!xAxis.GPC(0))
					{
						double range = xAxis.m_dMaximum - xAxis.m_dMinimum;
						double adjust = IsOut ? (1 / factor) * range : factor*range;

						if(!xAxis.m_bReversed)
						{
							xAxis.SetRange(clickValue - (adjust * leftSide) / graphWidth, clickValue + (adjust * rightSide) / graphWidth);
						}
						else
						{
							// On a reversed axis the left pixel edge holds the larger value, so
							// the two side distances trade places.
							xAxis.SetRange(clickValue - (adjust * rightSide) / graphWidth, clickValue + (adjust * leftSide) / graphWidth);
						}
					}
					else
					{
						// When GPC(0) holds, the new edges are found in pixels (truncated to int)
						// and converted back with CoordToValue; the comparison below puts them in
						// ascending order before SetRange.
						double adjust = IsOut ? (1 / factor) * graphWidth : factor * graphWidth;

						int newLeftX = (int)(xCoord - (adjust * leftSide) / graphWidth);
						int newRightX = (int)(xCoord + (adjust * rightSide) / graphWidth);

						double newLeft;
						xAxis.CoordToValue(newLeftX, out newLeft, true, false);

						double newRight;
						xAxis.CoordToValue(newRightX, out newRight, true, false);

						if(!double.IsNaN(newLeft) && !double.IsNaN(newRight))
						{
							if(newLeft < newRight)
							{
								xAxis.SetRange(newLeft, newRight);
							}
							else
							{
								xAxis.SetRange(newRight, newLeft);
							}
						}
					}
				}
			}
			else //logarithmic
			{
				// Logarithmic case: the factor scales the pixel distances, so with factor 0.5 an
				// edge 100 pixels left of the click moves to 50 pixels left of it, and
				// CoordToValue converts the new edges.
				if(!double.IsNaN(clickValue))
				{
					int leftSide = (xCoord - m_iMarginLeft);
					int rightSide = ((H.KS - m_iMarginRight) - xCoord);

					double adjust;
					adjust = IsOut ? (1/factor) : factor;

					double leftToBeVisible = adjust*leftSide;
					double rightToBeVisible = adjust*rightSide;

					double newLeft;
					xAxis.CoordToValue(xCoord - (int)leftToBeVisible, out newLeft, false, false);
					double newRight;
					xAxis.CoordToValue(xCoord + (int)rightToBeVisible, out newRight, false, false);

					// Reversed axes pass the two converted values in swapped order.
					if(xAxis.m_bReversed == false)
					{
						xAxis.SetRange(newLeft, newRight);
					}
					else
					{
						xAxis.SetRange(newRight, newLeft);
					}
				}
			}
		}

		/// <summary>
		/// Used internally
		/// </summary>
		private void ULE(bool IsOut, AxisY yAxis, float yCoord, double clickValue, float yOffset, float height)
		{
			double factor = m_zoomPanOptions.m_dZoomFactor;

			// Distances are measured from the click to the top and bottom of the segment given by
			// yOffset and height.
			double yDistTop = yCoord - yOffset;
			double yDistBottom = yOffset + height - yCoord;

			if(yAxis.m_scaleType == ScaleType.Linear)
			{
				double range = yAxis.m_dMaximum - yAxis.m_dMinimum;
				double adjust = IsOut ? (1 / factor) * range : factor*range;
				
				if(!yAxis.m_bReversed)
				{
					// Example: range 0..10, height 100, click 25 pixels below the top (value 7.5),
					// factor 0.5 zooming in gives 3.75..8.75, keeping the click a quarter of the
					// way down.
					yAxis.SetRange(clickValue - (adjust * yDistBottom) / height, clickValue + (adjust * yDistTop) / height);
				}
				else
				{
					yAxis.SetRange(clickValue - (adjust * yDistTop) / height, clickValue + (adjust * yDistBottom) / height);
				}
			}
			else //logarithmic
			{
				// Logarithmic case: the factor scales the pixel distances, and NNC turns the
				// shifted pixel positions back into values.
				double adjust;
				adjust = IsOut ? (1/factor) : factor;

				double topPixelsLog = adjust*yDistTop;
				double bottomPixelsLog = adjust*yDistBottom;

				double newMin = yAxis.NNC((float)(yCoord - topPixelsLog), yOffset, height);
				double newMax = yAxis.NNC((float)(yCoord + bottomPixelsLog), yOffset, height);

				if(!yAxis.m_bReversed)
				{
					// The value found at the upper pixel position (newMin) is passed as the
					// maximum when the axis is not reversed.
					yAxis.SetRange(newMax, newMin);
				}
				else
				{
					yAxis.SetRange(newMin, newMax);
				}
			}
		}

		/// <summary>
		/// Used internally
		/// Returns true if the mouse is over a map item.
		/// Also return true if the mouse over item has changed.
		/// </summary>
		private bool VLE(System.Windows.Input.MouseEventArgs e)
		{
			// Without H or a map there is nothing to test, and XCB is left untouched.
			if(H == null || m_map == null)
				return false;

			// XCB is cleared before any test, so the early returns below leave it null.
			MapItem oldMapItem = m_map.XCB;
			m_map.XCB = null;

			int mX = H.FU;
			int mY = H.GU;

			if(!m_map.m_bMouseInteraction)
			{
				 return false;
			}

			// Positions outside the margins report no hit.
			if( mX < this.m_iMarginLeft ||
				mX > (H.KS - m_iMarginRight) ||
				mY < this.m_iMarginTop ||
				mY > (H.JS - m_iMarginBottom)
				)
			{
				return false;
			}

			if(m_map.m_mapType != Map.MapType.Off)
			{
				if(this.BDC != null)
				{
					float mouseX = mX;
					float mouseY = mY;

					// CDC is indexed with the same layer index as BDC, so it needs at least as
					// many entries.
					for(int layer = 0; layer < this.BDC.Length; layer++)
					{
						if(this.BDC[layer] != null || this.CDC[layer] != null)
						{
							//i. loop through the lines
							if(this.CDC[layer] != null)
							{
								// Lines are tested before regions and layers in index order, so
								// the first match wins: a line beats a region in the same layer,
								// and a lower layer beats a higher one.
								for(int j = 0; j < this.CDC[layer].Length; j++)
								{
									if(this.CDC[layer][j] != null)
									{
										Line line = this.CDC[layer][j];
										if(line.YBB != null)
										{
											for(int i = 0; i < line.YBB.Length; i++)
											{
												if(H.m_rd.IsMouseOverDrawData(line.YBB[i], mouseX, mouseY))
												{
													// A hit counts only when the layer has an NCB entry;
													// otherwise the scan goes on.
													if(m_map.NCB[layer] != null)
													{
														m_map.XCB = line;
														m_map.m_iMouseOverMapItemLayer = layer;
														m_map.YCB = m_map.NCB[layer];

														bool fill = false;
														bool outline = false;
														// Fill and outline flags follow the layer type's
														// options; River and Road layers get only an
														// outline, taken from their line draw style.
														switch(m_map.YCB.m_layerType)
														{
															case MapLayer.LayerType.Lake:
																fill = m_map.m_lakeOptions.m_bFillVisible;
																outline = m_map.m_lakeOptions.m_bShowLine;
																break;
															case MapLayer.LayerType.Land:
																fill = m_map.m_landOptions.m_bFillVisible;
																outline = m_map.m_landOptions.m_bShowLine;
																break;
															case MapLayer.LayerType.River:
																outline = !((m_map.YCB as LineLayer).m_lineDrawStyle == Map.DrawStyle.Off);
																break;
															case MapLayer.LayerType.Road:
																outline = !((m_map.YCB as LineLayer).m_lineDrawStyle == Map.DrawStyle.Off);
																break;
															case MapLayer.LayerType.Other:
																fill = m_map.m_otherOptions.m_bFillVisible;
																outline = m_map.m_otherOptions.m_bShowLine;
																break;
														}

														// An Individual line draw style forces the outline
														// on, whatever the layer options say.
														if(m_map.YCB is RegionLayer)
														{
															RegionLayer regionLayer = m_map.YCB as RegionLayer;
															if(regionLayer.m_lineDrawStyle == Map.DrawStyle.Individual)
															{
																outline = true;
															}
														}
														else if(m_map.YCB is LineLayer)
														{
															LineLayer lineLayer = m_map.YCB as LineLayer;
															if(lineLayer.m_lineDrawStyle == Map.DrawStyle.Individual)
															{
																outline = true;
															}
														}

														m_map.ZCB = fill;
														m_map.ADB = outline;

														// RUB.Item receives the hit item, and the true
														// result reports it.
														RUB.Item = line;

														return true;
													}
												}
											}
										}
									}
								}
							}

							//ii. loop through the regions
							if(this.BDC[layer] != null)
							{
								// Regions pass three tests in turn: the overall draw bounds, then
								// one part's bounds in GEB, then the precise test on the region's
								// EEB.
								for(int i = 0; i < this.BDC[layer].Length; i++)
								{
									Region region = this.BDC[layer][i] as Region;
									if(region != null)
									{
										if(region.DrawMinX <= mouseX && mouseX <= region.DrawMaxX &&
											region.DrawMinY <= mouseY && mouseY <= region.DrawMaxY &&
											region.GEB != null)
										{
											for(int part = 0; part < region.GEB.Length; part++)
											{
												System.Drawing.RectangleF partBounds = region.GEB[part];
												if(partBounds.Left <= mouseX && mouseX <= partBounds.Right &&
													partBounds.Top <= mouseY && mouseY <= partBounds.Bottom)
												{
													if(H.m_rd.IsMouseOverDrawData(region.EEB, mouseX, mouseY))
													{
														if(m_map.NCB[layer] != null)
														{
															m_map.XCB = region;
															m_map.m_iMouseOverMapItemLayer = layer;
															m_map.YCB = m_map.NCB[layer];

															bool fill = false;
															bool outline = false;
															// This switch has no River or Road case, so those
															// layers keep both flags false unless the draw style
															// check below turns the outline on.
															switch(m_map.YCB.m_layerType)
															{
																case MapLayer.LayerType.Lake:
																	fill = m_map.m_lakeOptions.m_bFillVisible;
																	outline = m_map.m_lakeOptions.m_bShowLine;
																	break;
																case MapLayer.LayerType.Land:
																	fill = m_map.m_landOptions.m_bFillVisible;
																	outline = m_map.m_landOptions.m_bShowLine;
																	break;
																case MapLayer.LayerType.Other:
																	fill = m_map.m_otherOptions.m_bFillVisible;
																	outline = m_map.m_otherOptions.m_bShowLine;
																	break;
															}

															if(m_map.YCB is RegionLayer)
															{
																RegionLayer regionLayer = m_map.YCB as RegionLayer;
																if(regionLayer.m_lineDrawStyle == Map.DrawStyle.Individual)
																{
																	outline = true;
																}
															}
															else if(m_map.YCB is LineLayer)
															{
																LineLayer lineLayer = m_map.YCB as LineLayer;
																if(lineLayer.m_lineDrawStyle == Map.DrawStyle.Individual)
																{
																	outline = true;
																}
															}

															m_map.ZCB = fill;
															m_map.ADB = outline;

															RUB.Item = region;

															return true;
														}
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}

			// With no hit, XCB is now null; if it was set before, RUB.Item is cleared and true
			// signals the change.
			if(oldMapItem != this.m_map.XCB)
			{
				RUB.Item = this.m_map.XCB;
				return true;
			}

			return false;
		}

		#endregion

		#region FHC, override

		internal override bool FHC()
		{
			// True while a pan is in progress, since Pan and WLE restore IK.A when they finish.
			return (this.ZoomPanState != IK.A);
		}

		#endregion

		#region Pan, public

		/// <summary>
		/// Pan the view.
		/// </summary>
		[Description("Pan the view.")]
		public void Pan(int deltaX, int deltaY)
		{
			// Zero movement returns before any state change or event.
			if(deltaX == 0 && deltaY == 0)
				return;

			// XLE fills these lists without refreshing UJ/VJ, because its initialization flag
			// defaults to false here.
			List<AxisX> xAxes = new List<AxisX>(1);
			List<AxisY> yAxes = new List<AxisY>(1);
			XLE(xAxes, yAxes);

			// The state goes J, then ILE runs, then K, while YLE computes the proposed ranges.
			ZoomPanState = IK.J;
			ILE();

			ZoomPanState = IK.K;

			YLE(deltaX, deltaY, xAxes, yAxes);

			ZLE();
			
			// SCC holds the Cancel value from the IBC handler; when it is set, FME and AME are
			// skipped and the state returns straight to IK.A.
			if(!SCC)
			{
				// FME receives copies of the collected lists.
				FME(new List<AxisX>(xAxes), new List<AxisY>(yAxes));
				
				ZoomPanState = IK.L;

				AME();
			}

			ZoomPanState = IK.A;
		}

		/// <summary>
		/// Pan the view by touch.
		/// </summary>
		[Description("Pan the view by touch.")]
		internal void WLE(int X, int Y, int deltaX, int deltaY, bool ignoreFrame, List<AxisX> xAxes, List<AxisY> yAxes)
		{
			if(deltaX == 0 && deltaY == 0)
				return;

			// Mouse coordinates are divided by H.XU before the graph-area test; outside the graph
			// nothing changes.
			if(!this.IsMouseOverGraphArea((int)((X)/this.H.XU), (int)((Y)/this.H.XU)))
			{
				return;
			}

			// Unlike Pan, ILE is not called between states J and K.
			ZoomPanState = IK.J;

			ZoomPanState = IK.K;

			// Passing true makes YLE take the linear X offset from H.FW and H.HW.
			YLE(deltaX, deltaY, xAxes, yAxes, true);

			ZLE();

			if(!SCC)
			{
			    FME(new List<AxisX>(xAxes), new List<AxisY>(yAxes));

				ZoomPanState = IK.L;

				AME();
			}
			
			ZoomPanState = IK.A;
		}

		/// <summary>
		/// Used internally
		/// </summary>
		internal void XLE(List<AxisX> xAxes, List<AxisY> yAxes, bool InitializePreviousRangeValues = false, int X = 0, int Y = 0)
		{
			// Initialization calls BFC first, then seeds UJ, VJ, O and P (plus GG and HG on listed
			// axes) from the current range and the given point.
			if(InitializePreviousRangeValues)
			{
				this.BFC(X, Y, InitializePreviousRangeValues);
			}

			// When KDC or JDC is set, only those axes are collected, whether or not panning is
			// enabled on them; otherwise the full axis lists are scanned.
			if(this.KDC != null || this.JDC != null)
			{
				if(this.KDC != null)
				{
					if(InitializePreviousRangeValues)
					{
						this.KDC.UJ = this.KDC.m_dMinimum;
						this.KDC.VJ = this.KDC.m_dMaximum;
						this.KDC.O = X;
						this.KDC.P = Y;
					}

					xAxes.Add(this.KDC);
				}

				if(this.JDC != null)
				{
					if(InitializePreviousRangeValues)
					{
						this.JDC.UJ = this.JDC.m_dMinimum;
						this.JDC.VJ = this.JDC.m_dMaximum;
						this.JDC.O = X;
						this.JDC.P = Y;
					}

					yAxes.Add(this.JDC);
				}
			}
			else
			{
				//Add axes
				foreach(AxisX axis in (IList<AxisX>)m_listXAxes ?? global::A.VB<AxisX>.A)
				{
					// Every listed axis is seeded when initializing, but only panning-enabled axes
					// are added to the result.
					if(InitializePreviousRangeValues)
					{
						axis.UJ = axis.m_dMinimum;
						axis.VJ = axis.m_dMaximum;
						axis.GG = axis.m_dMinimum;
						axis.HG = axis.m_dMaximum;
						axis.O = X;
						axis.P = Y;
					}

					if(axis.m_bPanningEnabled)
					{
						xAxes.Add(axis);
					}
				}

				// A null axis list is replaced by global::A.VB<AxisY>.A, so the loop runs without
				// a null check.
				foreach(AxisY axis in (IList<AxisY>)m_listYAxes ?? global::A.VB<AxisY>.A)
				{
					if(InitializePreviousRangeValues)
					{
						axis.UJ = axis.m_dMinimum;
						axis.VJ = axis.m_dMaximum;
						axis.GG = axis.m_dMinimum;
						axis.HG = axis.m_dMaximum;
						axis.O = X;
						axis.P = Y;
					}

					if(axis.m_bPanningEnabled)
					{
						yAxes.Add(axis);
					}
				}
			}
		}

		/// <summary>
		/// Pan the view.
		/// </summary>
		[Description("Pan the view.")]
		internal void YLE(int deltaX, int deltaY, List<AxisX> xAxes, List<AxisY> yAxes, bool ignoreFrame = false)
		{
			if(this.H == null)
				return;

			// This increment pairs with the decrement at the end of the method, the same pattern
			// FHE uses.
			lock(this.H.NU)
			{
				++this.H.VV;
			}

			bool isHorizPan = (m_zoomPanOptions.m_panDirection == PanDirection.Both) ||
				(m_zoomPanOptions.m_panDirection == PanDirection.Horizontal);

			bool isVertPan = (m_zoomPanOptions.m_panDirection == PanDirection.Both) ||
				(m_zoomPanOptions.m_panDirection == PanDirection.Vertical);

			// Disabled axes are skipped. When deltaX is nonzero but horizontal panning is off,
			// neither branch runs and GG/HG keep their earlier values.
			if(isHorizPan && deltaX != 0)
			{
				foreach(AxisX axis in xAxes)
				{
					if(axis.m_bPanningEnabled)
					{
						axis.KG = false;

						double min = axis.m_dMinimum;
						double max = axis.m_dMaximum;
						double diff = max - min;

						if(axis.m_scaleType == ScaleType.Linear)
						{
							// AFC updates min and max through ref parameters together with an
							// offset, which is written back afterward to H.FW or H.O depending on
							// ignoreFrame.
							if(ignoreFrame)
							{
								int previousOffsetX = H.FW;

								axis.AFC(this, deltaX, ref previousOffsetX,
                                H.HW, H.HW, ref min, ref max, diff);

								this.H.FW = previousOffsetX;
							}
							else
							{
								int previousOffsetX = this.H.O;

								axis.AFC(this, deltaX, ref previousOffsetX,
                                this.H.FU, this.H.GU, ref min, ref max, diff);

								this.H.O = previousOffsetX;
							}
						}
						else
						{
							// Log X: the UJ/VJ bounds that XLE seeded are turned into pixels,
							// shifted by deltaX, and converted back.
							float coordOldMin = axis.ValueToCoord(axis.UJ, true);
							float coordOldMax = axis.ValueToCoord(axis.VJ, true);

							min = 0;
							max = 0;

							axis.CoordToValue((int)coordOldMin + deltaX, out min, false, true);
							axis.CoordToValue((int)coordOldMax + deltaX, out max, false, true);

							// On overflow the last delta that worked (ZJ) is retried; if that also
							// overflows, the previous proposal in GG/HG is kept.
							if(Double.IsInfinity(max) || Double.IsInfinity(min))
							{
								axis.CoordToValue((int)coordOldMin + axis.ZJ, out min, false, true);
								axis.CoordToValue((int)coordOldMax + axis.ZJ, out max, false, true);
								if(Double.IsInfinity(min) || Double.IsInfinity(max))
								{
									min = axis.GG;
									max = axis.HG;
								}
							}
							else
							{
								axis.ZJ = deltaX;
							}

							// Clamping pins the minimum and sets the maximum one plot width to its
							// right; KG marks an axis whose current minimum already sits at or
							// below the clamp.
							if(min < axis.m_dZeroLogClamp)
							{
								min = axis.m_dZeroLogClamp;
								float minCoord = axis.ValueToCoord(min, true);
								int graphWidth = this.H.KS - m_iMarginRight - m_iMarginLeft;
								axis.CoordToValue((int)(minCoord + graphWidth), out max, false, true);
								if(axis.m_dMinimum <= axis.m_dZeroLogClamp)
								{
									axis.KG = true;
								}
							}
						}
						// On X axes the proposal is stored even when KG is set.
						axis.GG = min;
						axis.HG = max;
					}
				}
			}
			else if(deltaX == 0)
			{
				// With no horizontal movement the proposal resets to the current range.
				foreach(AxisX axis in xAxes)
				{
					axis.GG = axis.m_dMinimum;
					axis.HG = axis.m_dMaximum;
				}
			}
			if(isVertPan && deltaY != 0)
			{
				foreach(AxisY axis in (IList<AxisY>)yAxes ?? global::A.VB<AxisY>.A)
				{
					if(axis.m_bPanningEnabled)
					{
						axis.DG = 0.0f;
						axis.KG = false;
					
						if(axis.m_scaleType == ScaleType.Linear)
						{
							// Linear Y: RME's offset is added to UJ and the current width is kept,
							// so UJ 10, offset 2 and width 5 give 12..17.
							double min = RME(axis, 0, deltaY);
							double oldMin = axis.UJ;
							double diff = axis.m_dMaximum - axis.m_dMinimum;

							axis.GG = oldMin+min;
							axis.HG = oldMin+min+diff;
						}
						else //log
						{
							// Log Y: conversions use the axis's own segment top and height, and
							// subtracting deltaY moves the bounds against the pixel direction.
							float graphTop, graphHeight;
							axis.GetGraphSegmentTopAndHeight(out graphTop, out graphHeight);

							float minCoord = axis.MNC(axis.UJ, graphTop, graphHeight);
							float maxCoord = axis.MNC(axis.VJ, graphTop, graphHeight);
							double newMin = axis.NNC(minCoord - deltaY, graphTop, graphHeight);
							double newMax = axis.NNC(maxCoord - deltaY, graphTop, graphHeight);

							//backup option, in case of overflow
							if(double.IsInfinity(newMax) || double.IsInfinity(newMin))
							{
								// On overflow the last delta that worked (ZJ) is retried.
								newMin = axis.NNC((int)minCoord - (float)axis.ZJ, graphTop, graphHeight);
								newMax = axis.NNC((int)maxCoord - (float)axis.ZJ, graphTop, graphHeight);
							}
							else
							{
								axis.ZJ = deltaY;
							}

							// Clamping pins the minimum and puts the maximum one plot height away,
							// upward or downward depending on whether the axis is reversed.
							if(newMin < axis.m_dZeroLogClamp)
							{
								newMin = axis.m_dZeroLogClamp;
								float yNewCoord = axis.IPC(newMin);

								int graphHeight2 = this.H.JS - m_iMarginBottom - m_iMarginTop;
								if(axis.m_bReversed)
								{
									newMax = axis.NNC(yNewCoord + graphHeight2, graphTop, graphHeight);
								}
								else
								{
									newMax = axis.NNC(yNewCoord - graphHeight2, graphTop, graphHeight);
								}
								if(axis.m_dMinimum <= axis.m_dZeroLogClamp)
								{
									axis.KG = true;
								}
							}
							// A Y axis marked KG keeps its previous GG/HG.
							if(!axis.KG)
							{
								axis.GG = newMin;
								axis.HG = newMax;
							}
						}
						
					}
				}
			}
			else if(deltaY == 0)
			{
				foreach(AxisY axis in (IList<AxisY>)yAxes ?? global::A.VB<AxisY>.A)
				{
					axis.GG = axis.m_dMinimum;
					axis.HG = axis.m_dMaximum;
				}
			}

			ZGC(false);

			// PIE runs with form-based title locations turned off, and the flag is restored
			// afterward.
			if(m_autoLabelLocator != null)
			{
				bool useFormLocs = m_autoLabelLocator.m_bUseSeriesTitleLocationsFromForm;
				m_autoLabelLocator.m_bUseSeriesTitleLocationsFromForm = false;
				m_autoLabelLocator.PIE();
				m_autoLabelLocator.m_bUseSeriesTitleLocationsFromForm = useFormLocs;
			}

			lock(this.H.NU)
			{
				--this.H.VV;
			}
		}

		/// <summary>
		/// Used internally
		/// </summary>
		private void ZLE()
		{
			// The event lists come from m_listXAxes/m_listYAxes filtered by m_bPanningEnabled, not
			// from the lists that YLE processed.
			int xAxesCount = m_listXAxes != null ? m_listXAxes.Count : 0;
			int yAxesCount = m_listYAxes != null ? m_listYAxes.Count : 0;

			List<RangeChangeInfo> xRanges = new List<RangeChangeInfo>(xAxesCount);
			List<RangeChangeInfo> yRanges = new List<RangeChangeInfo>(yAxesCount);

			for(int i = 0; i < xAxesCount; i++)
			{
				AxisX axis = m_listXAxes[i];
				if(axis.m_bPanningEnabled)
				{
					RangeChangeInfo rangeInfo = new RangeChangeInfo();
					rangeInfo.Axis = axis;
					rangeInfo.OldMin = axis.m_dMinimum;
					rangeInfo.OldMax = axis.m_dMaximum;
					rangeInfo.NewMin = axis.GG;
					rangeInfo.NewMax = axis.HG;
					xRanges.Add(rangeInfo);
				}
			}

			for(int i = 0; i < yAxesCount; i++)
			{
				AxisY axis = m_listYAxes[i];
				if(axis.m_bPanningEnabled)
				{
					RangeChangeInfo rangeInfo = new RangeChangeInfo();
					rangeInfo.Axis = axis;
					rangeInfo.OldMin = axis.m_dMinimum;
					rangeInfo.OldMax = axis.m_dMaximum;
					rangeInfo.NewMin = axis.GG;
					rangeInfo.NewMax = axis.HG;
					yRanges.Add(rangeInfo);
				}
			}

			// SCC is reset before each raise, so without a handler the pan is never cancelled.
			SCC = false;
			if(IBC != null)
			{
				BeforePanningXYEventArgs e = new BeforePanningXYEventArgs();
				e.Cancel = this.SCC;
				e.XRanges = xRanges;
				e.YRanges = yRanges;

				IBC(this, e);

				SCC = e.Cancel;
			}
		}

		private void AME()
		{
			// The lists are built only when a JBC handler exists, and they read the ranges as they
			// stand after FME.
			if(JBC != null)
			{
				int xAxesCount = m_listXAxes != null ? m_listXAxes.Count : 0;
				int yAxesCount = m_listYAxes != null ? m_listYAxes.Count : 0;

				List<RangeInfo> xRanges = new List<RangeInfo>(xAxesCount);
				List<RangeInfo> yRanges = new List<RangeInfo>(yAxesCount);

				for(int i = 0; i < xAxesCount; i++)
				{
					AxisX axis = m_listXAxes[i];
					if(axis.m_bPanningEnabled)
					{
						RangeInfo axisRange = new RangeInfo();
						axisRange.Axis = axis;
						axisRange.CurrentMin = axis.m_dMinimum;
						axisRange.CurrentMax = axis.m_dMaximum;
						xRanges.Add(axisRange);
					}
				}

				for(int i = 0; i < yAxesCount; i++)
				{
					AxisY axis = m_listYAxes[i];
					if(axis.m_bPanningEnabled)
					{
						RangeInfo axisRange = new RangeInfo();
						axisRange.Axis = axis;
						axisRange.CurrentMin = axis.m_dMinimum;
						axisRange.CurrentMax = axis.m_dMaximum;
						yRanges.Add(axisRange);
					}
				}

				PannedXYEventArgs args = new PannedXYEventArgs();
				args.XRanges = xRanges;
				args.YRanges = yRanges;
				JBC(this, args);
			}
		}

		#endregion

		#region Zoom story

		/// <summary>
		/// Control interactive zooming with mouse.
		/// </summary>
		internal void FHE(int rectStartX, int rectStartY, int rectStopX, int rectStopY, bool zoomIn, bool isUnClickable, bool isMouseOver, bool allAxices)
		{
			// The counter on H.VV wraps the zoom, as in YLE.
			lock(this.H.NU)
			{
				++this.H.VV;
			}

			BME(rectStartX, rectStartY, rectStopX, rectStopY, zoomIn, isUnClickable, isMouseOver, allAxices);

			lock(this.H.NU)
			{
				--this.H.VV;
			}
		}

		/// <summary>
		/// Zoom the chart in or out.
		/// The input parameters in screen coordinates (pixels).
		/// </summary>
		[Description("Zoom the chart in or out. The input parameters in screen coordinates (pixels).")]
		public void Zoom(int startX, int startY, int stopX, int stopY)
		{
			// Passes false for all four flags and, unlike FHE, leaves the H.VV counter alone.
			BME(startX, startY, stopX, stopY, false, false, false, false);
		}

		/// <summary>
		/// Clear zoom stack.
		/// </summary>
		[Description("Clear zoom stack.")]
		public void ClearZoomStack()
		{
			// A null UCC makes this a no-op.
			if(this.UCC != null)
			{
				this.UCC.Clear();
			}
		}

		#endregion
	}
}
