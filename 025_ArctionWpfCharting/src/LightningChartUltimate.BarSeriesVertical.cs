/*
 * Renders the bar series of the XY view that use one X axis, handling each Y axis in turn. For
 * each Y axis it collects the visible, unclipped bar series whose X and Y axes match and counts
 * the largest number of values among them. It passes that set to PZC, LZC and KZC and stores the
 * resulting segment list on the axis. Drawing then runs in three passes: shadows for each
 * collected series, then fills and labels, and then the labels held back when bars are stacked.
 * Clip rectangles and the stencil are set per series and restored to the saved graph clip
 * rectangle afterwards.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.SeriesXY;

namespace Arction.Wpf.Charting
	{
		public sealed partial class LightningChart
		{
			#region private void RenderSeriesBar(AxisX xAxis, Rectangle refreshRect, bool refreshData)
			/// <summary>
			/// When refreshData is true, each collected series gets OUD with refreshRect and has
			/// its IOB.C and IOB.I lists cleared before segments are built. When
			/// xCoordsToCalculateRange is given, it replaces the X axis range used for segments and
			/// stencil shapes.
			/// </summary>
			private void RenderSeriesBar(Axes.AxisX xAxis, Rectangle refreshRect, bool refreshData, global::A.VH xCoordsToCalculateRange = null)
			{
				#region "Calculate & Sort bar charts"

				// These are overwritten for each Y axis by GetGraphSegmentTopAndHeight, and that
				// axis's stencil, clip and label code reuses them.
				float newSegmentYStart = 0;
				float newSegmentYHeight = 0;

				// Bar charts are drawn from their data points.
				double range_Start = xAxis.m_dMinimum;
				double range_End = xAxis.m_dMaximum;

				// When the VH.O check against null passes, the A and C members of the supplied
				// object replace the axis minimum and maximum as the range handed to PZC and VDD.
				if (global::A.VH.O(xCoordsToCalculateRange, null))
				{
					range_Start = xCoordsToCalculateRange.A;
					range_End = xCoordsToCalculateRange.C;
				}

				// Saved once before the loops; after each series both drawing passes reset the
				// clip to this rectangle.
				RectangleF graphRect = m_rd.GetClipRect();

				// Loop through all the Y axes
				int leftCount = m_viewXY.m_listYAxes != null ? m_viewXY.m_listYAxes.Count : 0;
				// Each Y axis is processed on its own. A null axis list gives zero iterations, so
				// nothing is drawn.
				for (int i = 0; i < leftCount; i++)
				{
					AxisY clippedYAxis = m_viewXY.m_listYAxes[i];

					// Series are added in the order of the view's bar series list, and all three
					// drawing passes keep that order.
					List<BarSeries> listYAxesCharts = new List<BarSeries>();

					// Largest m_aValues length among the collected series. For example, series
					// with 5 and 8 values give 8.
					int newMaxPointCountValue = 0;

					clippedYAxis.GetGraphSegmentTopAndHeight(out newSegmentYStart, out newSegmentYHeight);

					// Built by MNC from 0 and the segment bounds. Below, it is only passed to KZC.
					float newMaxValueYAxisTop = clippedYAxis.MNC(0, newSegmentYStart, newSegmentYHeight);

					// Passed by reference into ITD for each series. A series is collected only
					// when this flag is false after that call.
					bool seriesClipped = false;

					// Loop through all the bar series
					int mainCount = m_viewXY.m_listBarSeries != null ? m_viewXY.m_listBarSeries.Count : 0;
					for (int j = 0; j < mainCount; j++)
					{
						BarSeries barChartSeries = m_viewXY.m_listBarSeries[j];

						if (barChartSeries.m_bVisible)
						{

							// When GTD returns false for the view, TDC runs first, so the checks
							// below see the series after that call.
							if (!barChartSeries.GTD(m_viewXY))
							{
								barChartSeries.TDC(m_viewXY);
							}


							// A series that fails the DNE check aborts the whole render with a
							// ChartException, even if it uses another X axis.
							if (!m_viewXY.DNE(barChartSeries))
								throw new ChartException(this, MessageType.InvalidAxisIndexForSeries,
									"Serie's AxisXIndex is invalid", false);


							// Reference comparison: series bound to a different X axis are
							// skipped, and their Y axis index is not checked.
							bool xAxisUsed = barChartSeries.MB == xAxis;
							if (xAxisUsed)
							{
								if (!this.m_viewXY.ENE(barChartSeries))
									throw new ChartException(this, MessageType.InvalidAxisIndexForSeries,
										"Serie's AxisYIndex is invalid", false);

								//check if current Y axis is used
								if (barChartSeries.NB == clippedYAxis)
								{
									// Series without a value array are neither collected nor
									// counted toward newMaxPointCountValue.
									if (barChartSeries.m_aValues != null)
									{
										barChartSeries.ITD(ref seriesClipped);
										if (!seriesClipped)
										{
											listYAxesCharts.Add(barChartSeries);


											// Clearing the bar rectangle list and the label index
											// list makes the following segment calculation start
											// from empty lists.
											if (refreshData)
											{
												barChartSeries.OUD((RectangleF)refreshRect);

												barChartSeries.IOB.C.Clear();
												barChartSeries.IOB.I.Clear();
											}

											// Only collected series take part, so the maximum
											// comes from series that are drawn on this Y axis.
											int seriesMaxDataCount = barChartSeries.m_aValues.Length;

											if (seriesMaxDataCount > newMaxPointCountValue)
												newMaxPointCountValue = seriesMaxDataCount;
										}
									}
								}

							}
						}
					}

					List<global::A.EH> listAxisSegmentRect = new List<global::A.EH>();
					// PZC receives the collected series, the largest value count and the range. It
					// fills listAxisSegmentRect by reference and returns the number of segments.
					int iTotalSegmentsToBeCreated = this.PZC(listYAxesCharts, newMaxPointCountValue, ref listAxisSegmentRect, range_Start, range_End);

					// The axis keeps this same list instance, not a copy.
					clippedYAxis.NL = listAxisSegmentRect;

					// LZC takes the segment count and list plus the optional range. Its result and
					// the segment geometry are then handed to KZC.
					int iStartSegment = this.LZC(xAxis, iTotalSegmentsToBeCreated, listAxisSegmentRect, xCoordsToCalculateRange);

					this.KZC(xAxis, newSegmentYStart, newSegmentYHeight, clippedYAxis, iStartSegment, iTotalSegmentsToBeCreated, newMaxValueYAxisTop, listAxisSegmentRect);


					// PK and QK are cleared first, so they stay null when no segments exist.
					// Otherwise they take the first and last list entries, which relies on PZC
					// having filled the list.
					clippedYAxis.PK = null;
					clippedYAxis.QK = null;
					if (iTotalSegmentsToBeCreated > 0)
					{
						clippedYAxis.PK = listAxisSegmentRect[0];
						clippedYAxis.QK = listAxisSegmentRect[listAxisSegmentRect.Count - 1];
					}


					#endregion


					#region Rendering starts
					//***************************************************
					float XAxisRectLeft = refreshRect.Left;
					// Edges of refreshRect, used by the shadow visibility test and the horizontal
					// label visibility test.
					float XAxisRectRight = refreshRect.Right;
					float XAxisRectTop = refreshRect.Top;
					float XAxisRectBottom = refreshRect.Bottom;

					// Layered is the default when the view has no axis layout. Only Stacked and
					// Segmented turn on the per-segment clipping used below.
					YAxesLayout yLayout = YAxesLayout.Layered;

					if (m_viewXY.m_axisLayout != null)
						yLayout = m_viewXY.m_axisLayout.m_YAxesLayout;

					// Shadow pass. It runs for every collected series before any fill, so no
					// shadow is drawn over another series' bars.
					for (int barCounter = 0; barCounter < listYAxesCharts.Count; barCounter++)
					{
						var barChart = listYAxesCharts[barCounter];
						// OUD is called here on every render, independent of refreshData.
						barChart.OUD((RectangleF)refreshRect);
						DrawData stencilShapeData = null;

						// A non-null ZKB turns on stencil use. VDD builds a shape from the range
						// and the segment bounds, then the stencil is cleared with SU and FZ is
						// drawn into it.
						bool needUseBarStencil = barChart.ZKB != null;
						if (needUseBarStencil)
						{
							stencilShapeData = VDD(barChart, range_Start, range_End, newSegmentYStart, newSegmentYHeight);

							m_rd.ClearStencil(SU, 0);
							m_rd.DrawDataAsStencil(FZ);
						}

						//Draw bar shadow

						if (barChart.m_shadow.m_bVisible)
						{
							m_rd.SetClipRect((RectangleF)refreshRect);

							// One shadow rectangle per bar rectangle, at the same index.
							RectangleF[] shadowRects = new RectangleF[barChart.IOB.C.Count];

							for (int r = 0; r < barChart.IOB.C.Count; r++)
							{
								RectangleF drawRect = barChart.IOB.C[r];

								// Tests the box that covers both the bar and its offset copy
								// against refreshRect. For example, with Right=50, offset X=-10
								// and Left=60: Max(40,50)=50 < 60, so the shadow is skipped.
								var cannotBeVisible =
										   Math.Max(drawRect.Right + barChart.m_shadow.m_offset.m_iX, drawRect.Right) < XAxisRectLeft ||
										   XAxisRectRight < Math.Min(drawRect.Left, drawRect.Left + barChart.m_shadow.m_offset.m_iX) ||
										   Math.Max(drawRect.Bottom, drawRect.Bottom + barChart.m_shadow.m_offset.m_iY) < XAxisRectTop ||
										   XAxisRectBottom < Math.Min(drawRect.Top, drawRect.Top + barChart.m_shadow.m_offset.m_iY);

								if (!cannotBeVisible)
								{
									// A visible shadow is the bar rectangle moved by the shadow
									// offset, with its size kept.
									shadowRects[r].X = drawRect.X + barChart.m_shadow.m_offset.m_iX;
									shadowRects[r].Y = drawRect.Y + barChart.m_shadow.m_offset.m_iY;
									shadowRects[r].Width = drawRect.Width;
									shadowRects[r].Height = drawRect.Height;
								}
								else
								{
									//Width == 0 when not drawn
									shadowRects[r].Width = 0;
								}
							}

							// The previous shadow DrawData is disposed before it is replaced, so
							// one series holds only one.
							DrawData.Dispose(barChart.HOB);
							// The shadow colour is used for the fill, the gradient and the border,
							// with a border width of 0.
							barChart.HOB = m_rd.MakeRectListDrawData(shadowRects.ToRectangleRD(),
								barChart.m_shadow.m_color, barChart.m_shadow.m_color, Arction.RenderingDefinitions.Direction.Down, 0, barChart.m_shadow.m_color);


							// The clip becomes the segment's horizontal band intersected with
							// refreshRect. For example, refreshRect Y 0..400 with segment start
							// 100 and height 150 gives a clip of 100..250.
							if (barChart.m_bLimitYToStackSegment && (yLayout == YAxesLayout.Stacked || yLayout == YAxesLayout.Segmented))
							{
								RectangleF barChartRefreshRect = new RectangleF(refreshRect.Left, newSegmentYStart, refreshRect.Width, newSegmentYHeight);

								barChartRefreshRect.Intersect((RectangleF)refreshRect);
								m_rd.SetClipRect(barChartRefreshRect);

								// The clip area is drawn into the stencil in white, then
								// stencilShapeData is removed from it, before the shadow DrawData
								// is drawn.
								if (needUseBarStencil)
								{
									var unionDomainStencil = m_rd.MakeRectListDrawData(new[] { barChartRefreshRect }.ToRectangleRD(), Color.White, Color.White, Arction.RenderingDefinitions.Direction.Down, 0, Color.White);
									m_rd.DrawDataAsStencil(unionDomainStencil);
									m_rd.ClearDataFromStencil(stencilShapeData);
									// This temporary stencil rectangle is disposed straight after
									// use.
									DrawData.Dispose(unionDomainStencil);
								}
							}
							else
							{
								m_rd.SetClipRect((RectangleF)refreshRect);
								if (needUseBarStencil)
								{
									var drData = m_rd.MakeRectListDrawData(new[] { (RectangleF)refreshRect }.ToRectangleRD(),
										Color.White, Color.White, Arction.RenderingDefinitions.Direction.Down, 0, Color.White);
									m_rd.DrawDataAsStencil(drData);
									m_rd.ClearDataFromStencil(stencilShapeData);
									DrawData.Dispose(drData);
								}
							}

							// The shadow is drawn under the clip and stencil state set above, then
							// the graph clip is restored.
							m_rd.DrawWithDrawData(barChart.HOB);
							m_rd.SetClipRect(graphRect);
						}
						else
						{
							// When shadows are hidden, the cached shadow DrawData is dropped, so
							// an older shadow is not kept for the series.
							DrawData.Dispose(barChart.HOB);
							barChart.HOB = null;
						}



						if (needUseBarStencil)
						{
							// The stencil is disabled after each series, so the next series starts
							// without it.
							m_rd.DisableStencil();
						}


						// Disposed at the end of each series. When the stencil was not used, it is
						// null here.
						DrawData.Dispose(stencilShapeData);
					}

					// These five lists run in parallel: index i in each describes the same
					// deferred label. They are filled only when stacking is not None.
					List<List<BatchTextDrawItem>> batchLabelDrawStrings = new List<List<BatchTextDrawItem>>();
					List<BarSeries> batchBarCharts = new List<BarSeries>();
					List<RectangleF> batchalculatedLabelRects = new List<RectangleF>();
					List<RectangleF> batchLabelClippingRects = new List<RectangleF>();
					List<bool> batchStackSegmentRectFlags = new List<bool>();
					//Compute fill rectangles
					for (int barCounter = 0; barCounter < listYAxesCharts.Count; barCounter++)
					{
						var barChart = listYAxesCharts[barCounter];

						DrawData stencilShapeData = null;
						// The stencil shape is rebuilt for this pass from the same range and
						// segment bounds.
						bool needUseBarStencil = barChart.ZKB != null;
						if (needUseBarStencil)
						{
							stencilShapeData = VDD(barChart, range_Start, range_End, newSegmentYStart, newSegmentYHeight);
						}



						int count = barChart.IOB.C.Count;
						// Fills are drawn only when bar rectangles exist. count also limits the
						// label loop below, so zero rectangles means no labels.
						if (count > 0)
						{
							//Setup border color
							bool highlight = barChart.IsHighlighted();
							// A highlighted border is the border colour blended toward black with
							// CalculateGradient at 50.
							Color borderColor = barChart.m_colorBorder;

							if (highlight)
							{
								borderColor = ExtensionsClass.CalculateGradient(barChart.m_colorBorder, Color.Black, 50);
							}

							// HB records whether the series was highlighted during this render.
							barChart.HB = highlight;

							{
								//Ensure BitmapFill texture availability from Bitmap ImageData
								if ((barChart.m_fill.m_enumStyle == RectFillStyle.Bitmap) &&
									(barChart.m_fill.m_bitmapFill.m_image != null) &&
									(barChart.m_fill.m_bitmapFill.OM < 0 || m_rd.IsTextureDisposed(barChart.m_fill.m_bitmapFill.OM)))
								{
									barChart.m_fill.m_bitmapFill.OM = m_rd.CreateTexture(barChart.m_fill.m_bitmapFill.m_image, barChart.m_fill.m_bitmapFill.m_btImageAlpha, false);
								}
							}

							// The fill list grows to at least one Fill per bar, each made by
							// Fill.DRC from the series fill. This loop never shrinks it.
							while (barChart.IOB.H.Count < count)
							{
								barChart.IOB.H.Add(Fill.DRC(barChart.m_fill, true));
							}

							// Vertex data of every fill's KN and LN is marked dirty. The
							// null-conditional calls skip absent ones.
							foreach (Fill fill1 in barChart.IOB.H)
							{
								fill1.KN?.MarkVertexDataDirty();
								fill1.LN?.MarkVertexDataDirty();
							}

							// When there are more fills than bar rectangles, PUD gets the index of
							// the first extra entry and the number of extra entries.
							if (barChart.IOB.H.Count > barChart.IOB.C.Count)
							{
								for (int i2 = barChart.IOB.C.Count; i2 < barChart.IOB.H.Count; i2++)
								{
									barChart.PUD(barChart.IOB.C.Count, barChart.IOB.H.Count - barChart.IOB.C.Count);
								}
							}


							int fillCount = barChart.IOB.H.Count;

							// The original colours, gradient direction and fill type are saved, so
							// the highlight tint and the gradient flip can be undone after
							// drawing.
							Color origColor = barChart.m_fill.m_color;
							Color origColorGradient = barChart.m_fill.m_colorGradient;
							Color origBitmapColor = barChart.m_fill.m_bitmapFill.m_imageTintColor;
							double origGradientDirection = barChart.m_fill.m_dGradientDirection;
							GradientFill origFillType = barChart.m_fill.m_enumGradientFillType;

							// Blink tints toward UR and increments IS. Simple tints toward
							// DefaultColors.K. Both blend by 50 and reset each fill's gradient
							// type to the series fill type.
							if (highlight)
							{
								if (barChart.m_mouseHighlight == MouseOverHighlight.Blink)
								{
									// Incremented once per blinking highlighted series on each
									// render.
									IS++;

									for (int i2 = 0; i2 < fillCount; i2++)
									{
										barChart.IOB.H[i2].m_color = ExtensionsClass.CalculateGradient(origColor, UR, 50);
										barChart.IOB.H[i2].m_colorGradient = ExtensionsClass.CalculateGradient(origColorGradient, UR, 50);
										barChart.IOB.H[i2].m_bitmapFill.m_imageTintColor = ExtensionsClass.CalculateGradient(origBitmapColor, UR, 50);
										barChart.IOB.H[i2].m_enumGradientFillType = origFillType;
									}

								}
								else if (barChart.m_mouseHighlight == MouseOverHighlight.Simple)
								{
									for (int i2 = 0; i2 < fillCount; i2++)
									{
										barChart.IOB.H[i2].m_color = ExtensionsClass.CalculateGradient(origColor, DefaultColors.K, 50);
										barChart.IOB.H[i2].m_colorGradient = ExtensionsClass.CalculateGradient(origColorGradient, DefaultColors.K, 50);
										barChart.IOB.H[i2].m_bitmapFill.m_imageTintColor = ExtensionsClass.CalculateGradient(origBitmapColor, DefaultColors.K, 50);
										barChart.IOB.H[i2].m_enumGradientFillType = origFillType;
									}
								}
							}


							// Equals fillCount, because the fill list is not changed between these
							// lines.
							int highlightingFillCount = barChart.IOB.H.Count;

							List<double> originalHighlightingGradientDirections = null;
							if (0 < highlightingFillCount)
							{

								// Each fill's own gradient direction is saved, so the per-bar flip
								// below can be undone after LHD.
								originalHighlightingGradientDirections = new List<double>(highlightingFillCount);
								for (int i2 = 0; i2 < highlightingFillCount; i2++)
								{
									originalHighlightingGradientDirections.Add(barChart.IOB.H[i2].m_dGradientDirection);
								}

								for (int i2 = 0; i2 < highlightingFillCount; i2++)
								{
									// When the F entry is negative, the direction becomes 360
									// minus the series direction modulo 360. For example, 90 or
									// 450 both give 270. F needs at least highlightingFillCount
									// entries.
									if (barChart.IOB.F[i2] < 0)
									{
										barChart.IOB.H[i2].m_dGradientDirection = (360 - origGradientDirection % 360);
									}
								}
							}



							//draw bars clipped at the stack segment

							if (barChart.m_bLimitYToStackSegment && (yLayout == YAxesLayout.Stacked || yLayout == YAxesLayout.Segmented))
							{
								// Same band clip as the shadow pass: the segment band intersected
								// with refreshRect.
								RectangleF barChartRefreshRect = new RectangleF(refreshRect.Left, newSegmentYStart, refreshRect.Width, newSegmentYHeight);

								barChartRefreshRect.Intersect((RectangleF)refreshRect);
								m_rd.SetClipRect(barChartRefreshRect);

								if (needUseBarStencil)
								{
									// The stencil is rebuilt from the bar rectangles, including
									// border width, and then stencilShapeData is removed from it.
									m_rd.ClearStencil(SU, 0);
									var batchFillDrData = m_rd.MakeRectListDrawData(barChart.IOB.C.ToArray().ToRectangleRD(), Color.White, Color.White, Arction.RenderingDefinitions.Direction.Down,
										barChart.m_fBorderWidth, Color.White);
									m_rd.DrawDataAsStencil(batchFillDrData);
									m_rd.ClearDataFromStencil(stencilShapeData);
									DrawData.Dispose(batchFillDrData);
								}
							}
							else
							{
								m_rd.SetClipRect((RectangleF)refreshRect);
								if (needUseBarStencil)
								{
									m_rd.ClearStencil(SU, 0);
									var batchFillDrData = m_rd.MakeRectListDrawData(barChart.IOB.C.ToArray().ToRectangleRD(), Color.White, Color.White, Arction.RenderingDefinitions.Direction.Down,
										barChart.m_fBorderWidth, Color.White);
									m_rd.DrawDataAsStencil(batchFillDrData);
									m_rd.ClearDataFromStencil(stencilShapeData);
									DrawData.Dispose(batchFillDrData);
								}
							}

							// LHD receives the bar rectangles, the per-bar fills, the border width
							// and colour, and the stencil flag. The fill at index i pairs with the
							// rectangle at index i.
							this.LHD(barChart.IOB.C, barChart.IOB.H, 0, barChart.m_fBorderWidth,
								borderColor, needUseBarStencil);

							if (needUseBarStencil)
							{
								m_rd.DisableStencil();
							}


							// restore original stuff...//

							if (originalHighlightingGradientDirections != null)
							{
								// The saved per-fill gradient directions are put back, so the flip
								// does not build up across renders.
								for (int i2 = 0; i2 < highlightingFillCount; i2++)
								{
									barChart.IOB.H[i2].m_dGradientDirection = originalHighlightingGradientDirections[i2];
								}
							}

							// The saved colours are written back to the series fill and to every
							// per-bar fill, undoing the highlight tint.
							if (highlight)
							{
								barChart.m_fill.m_color = origColor;
								barChart.m_fill.m_colorGradient = origColorGradient;

								for (int i2 = 0; i2 < fillCount; i2++)
								{
									barChart.IOB.H[i2].m_color = origColor;
									barChart.IOB.H[i2].m_colorGradient = origColorGradient;
									barChart.IOB.H[i2].m_bitmapFill.m_imageTintColor = origBitmapColor;
								}
							}
						}

						// Disposed after the fills. The stacked-label pass later builds its own
						// shape.
						DrawData.Dispose(stencilShapeData);

						// The clip is reset to an empty rectangle. Each label branch below sets
						// its own clip before drawing.
						m_rd.SetClipRect((RectangleF)Rectangle.Empty);

						//Prepare label strings
						for (int p = 0; p < count; p++)
						{
							// One label slot per bar rectangle, in the same order as the fills.
							RectangleF barRect = barChart.IOB.C[p];

							// IOB.I maps a bar to its value index, and a negative entry falls back
							// to the bar index. For example, I[3] = -1 reads m_aValues[3].
							int labelIndex = barChart.IOB.I[p];
							if (labelIndex < 0)
							{
								labelIndex = p;
							}

							//Setup labels
							if (barChart.m_labelStyle.m_bVisible &&
								barChart.m_aValues[labelIndex].Text != null &&
								barChart.m_aValues[labelIndex].Text.Length > 0)
							{
								// PNE runs when no WinForms font exists yet, so fontForText is
								// read after it.
								if (barChart.m_labelStyle.m_font.m_fontWinforms == null)
								{
									barChart.m_labelStyle.m_font.PNE();
								}

								System.Drawing.Font fontForText = barChart.m_labelStyle.m_font.m_fontWinforms;

								// The cached text size A is measured again with TV when it is
								// empty or when the font size no longer matches C. For example, a
								// font change from 10 to 12 forces a new measurement.
								if (barChart.m_aValues[labelIndex].A == RectangleF.Empty || barChart.m_aValues[labelIndex].C != fontForText.Size)
								{
									barChart.m_aValues[labelIndex].A = (RectangleF)TV.Invoke(barChart.m_aValues[labelIndex].Text, fontForText);
									barChart.m_aValues[labelIndex].C = fontForText.Size;
								}

								RectangleF textSize = barChart.m_aValues[labelIndex].A;

								//Check label rotation
								if (barChart.m_labelStyle.m_dAngle % 360 != 0)
								{
									float angleRad = SharpDX.MathUtil.DegreesToRadians((float)barChart.m_labelStyle.m_dAngle);

									float maxX, minX, maxY, minY;

									RenderingEngineBase.RotateRect(
										textSize.Width,
										textSize.Height,
										angleRad,
										out maxX, out minX,
										out maxY,
										out minY
										);

									textSize.Width = (maxX - minX);
									textSize.Height = (maxY - minY);
								}





								double barValue = barChart.m_aValues[labelIndex].Value;
								Alignment horizontalAlignment = Alignment.Center;
								Alignment verticalAlignment = Alignment.Center;
								int xPos = 0;
								float yPos = 0;
								bool useStackSegmentRect = false;
								bool needStackBackgroundFilling = false;

								// The vertical anchor is the bar centre, a bar edge, or an edge of
								// the stack segment.
								if (barChart.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.BarCenter)
								{
									yPos = MathRoutines.RoundToInt(barRect.Y + barRect.Height / 2f);
									verticalAlignment = Alignment.Center;
								}
								else if (barChart.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.BarTop || barChart.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.BarBottom)
								{
									// When true, the label anchors at the rectangle's Y (its top
									// in screen space). When false, it anchors at Y plus Height.
									bool bBarValueIsNegative = false;

									int iLabelDistanceFromBar = barChart.m_labelStyle.m_iDistance;

									float borderWidth = barChart.m_labelStyle.m_border.m_fWidth;


									// With None or Stack, the edge depends on the value sign. For
									// example, BarTop on a non-reversed axis is true for value 5
									// and false for value -5, putting the label on the opposite
									// edge.
									if (m_viewXY.m_barViewOptions.m_enumStacking == BarsStacking.None ||
										m_viewXY.m_barViewOptions.m_enumStacking == BarsStacking.Stack)
									{
										#region Calc stack text placement
										if ((barChart.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.BarTop && barChart.NB.m_bReversed == false && barValue >= 0.0) ||
										(barChart.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.BarTop && barChart.NB.m_bReversed == true && barValue < 0.0) ||
										(barChart.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.BarBottom && barChart.NB.m_bReversed == true && barValue >= 0.0) ||
										(barChart.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.BarBottom && barChart.NB.m_bReversed == false && barValue < 0.0))
										{
											bBarValueIsNegative = true;
										}
										else
											bBarValueIsNegative = false;

										#endregion
									}
									else
									{
										#region Calc simple text placement
										// Other stacking modes ignore the value sign and choose
										// the edge only from the alignment and the axis direction.
										if ((barChart.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.BarTop && barChart.NB.m_bReversed == false) ||
										(barChart.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.BarBottom && barChart.NB.m_bReversed == true))
										{
											bBarValueIsNegative = true;
										}
										else
										{
											bBarValueIsNegative = false;
										}
										#endregion
									}

									// With any stacking, the label and its background are deferred
									// until every series of this axis is filled.
									needStackBackgroundFilling = m_viewXY.m_barViewOptions.m_enumStacking != BarsStacking.None;

									if (bBarValueIsNegative)
									{
										yPos = MathRoutines.RoundToInt(barRect.Y);
									}
									else
									{
										// At the bottom edge, an inside label moves up by the text
										// height and an outside label moves down. The distance and
										// border are negated, so the shared code below pushes in
										// the opposite direction.
										yPos = MathRoutines.RoundToInt(barRect.Y + barRect.Height);
										if (!barChart.m_labelStyle.m_bOutside)
										{
											yPos -= textSize.Height;
										}
										else
										{
											yPos += textSize.Height;
										}
										iLabelDistanceFromBar = -iLabelDistanceFromBar;
										borderWidth = -borderWidth;
									}

									// Outside labels are Near aligned and pushed away by the
									// distance, while inside labels are Far aligned. For example,
									// top edge Y=100 with distance 5 gives 95 outside and 105
									// inside.
									if (barChart.m_labelStyle.m_bOutside)
									{
										verticalAlignment = Alignment.Near;

										//move label one more away
										yPos -= iLabelDistanceFromBar;
										if (barChart.m_labelStyle.m_border.m_style == BorderType.Outer)
										{
											yPos -= borderWidth;
										}
									}
									else
									{
										verticalAlignment = Alignment.Far;

										//move label one more away
										yPos += iLabelDistanceFromBar;
										if (barChart.m_labelStyle.m_border.m_style == BorderType.Outer)
										{
											yPos += borderWidth;
										}
									}
								}
								else if (barChart.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.StackSegmentTop)
								{
									// The label anchors at the top of the stack segment rather
									// than the bar, and the clip is handled specially below.
									useStackSegmentRect = true;
									yPos = newSegmentYStart;

									if (barChart.m_labelStyle.m_bOutside)
									{
										verticalAlignment = Alignment.Near;

										//move label one more away
										yPos -= barChart.m_labelStyle.m_iDistance;
										if (barChart.m_labelStyle.m_border.m_style == BorderType.Outer)
										{
											yPos -= barChart.m_labelStyle.m_border.m_fWidth;
										}
									}
									else
									{
										verticalAlignment = Alignment.Far;

										//move label one more away
										yPos += barChart.m_labelStyle.m_iDistance;
										if (barChart.m_labelStyle.m_border.m_style == BorderType.Outer)
										{
											yPos += barChart.m_labelStyle.m_border.m_fWidth;
										}
									}
								}
								else if (barChart.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.StackSegmentBottom)
								{
									// The label anchors at the bottom of the stack segment, and
									// the Near/Far choice is the mirror of the top case.
									useStackSegmentRect = true;
									yPos = newSegmentYStart + newSegmentYHeight;

									if (barChart.m_labelStyle.m_bOutside)
									{
										verticalAlignment = Alignment.Far;

										//move label one more away
										yPos += barChart.m_labelStyle.m_iDistance;
										if (barChart.m_labelStyle.m_border.m_style == BorderType.Outer)
										{
											yPos += barChart.m_labelStyle.m_border.m_fWidth;
										}
									}
									else
									{
										verticalAlignment = Alignment.Near;

										//move label one more away
										yPos -= barChart.m_labelStyle.m_iDistance;
										if (barChart.m_labelStyle.m_border.m_style == BorderType.Outer)
										{
											yPos -= barChart.m_labelStyle.m_border.m_fWidth;
										}
									}
								}

								// Horizontal placement. The border width is truncated to int. For
								// example, X=40, distance 3 and an outer border of 2.5 give 35 for
								// an outside BarLeft label.
								if (barChart.m_labelStyle.m_enumHorizAlign == BarsTitleHorizontalAlign.BarLeft)
								{
									xPos = MathRoutines.RoundToInt(barRect.X);

									//switch between LEFT and RIGHT alignment (when label is outside of bar)
									if (barChart.m_labelStyle.m_bOutside)
									{
										horizontalAlignment = Alignment.Near;

										//move label one more away
										xPos -= barChart.m_labelStyle.m_iDistance;
										if (barChart.m_labelStyle.m_border.m_style == BorderType.Outer)
										{
											xPos -= (int)barChart.m_labelStyle.m_border.m_fWidth;
										}
									}
									else
									{
										horizontalAlignment = Alignment.Far;

										//move label one more away
										xPos += barChart.m_labelStyle.m_iDistance;
										if (barChart.m_labelStyle.m_border.m_style == BorderType.Outer)
										{
											xPos += (int)barChart.m_labelStyle.m_border.m_fWidth;
										}
									}
								}
								else if (barChart.m_labelStyle.m_enumHorizAlign == BarsTitleHorizontalAlign.BarCenter)
								{
									xPos = MathRoutines.RoundToInt(barRect.X + barRect.Width / 2f);
									horizontalAlignment = Alignment.Center;
								}
								else if (barChart.m_labelStyle.m_enumHorizAlign == BarsTitleHorizontalAlign.BarRight)
								{
									xPos = MathRoutines.RoundToInt(barRect.X + barRect.Width);

									//switch between LEFT and RIGHT alignment (when label is outside of bar)
									if (barChart.m_labelStyle.m_bOutside)
									{
										horizontalAlignment = Alignment.Far;

										//move label one more away
										xPos += barChart.m_labelStyle.m_iDistance;
										if (barChart.m_labelStyle.m_border.m_style == BorderType.Outer)
										{
											xPos += (int)barChart.m_labelStyle.m_border.m_fWidth;
										}
									}
									else
									{
										horizontalAlignment = Alignment.Near;

										//move label one more away
										xPos -= barChart.m_labelStyle.m_iDistance;
										if (barChart.m_labelStyle.m_border.m_style == BorderType.Outer)
										{
											xPos -= (int)barChart.m_labelStyle.m_border.m_fWidth;
										}
									}
								}

								//Take into account offset
								xPos += barChart.m_labelStyle.m_offset.m_iX;
								yPos += barChart.m_labelStyle.m_offset.m_iY;

								RectangleF saveRefreshRect = (RectangleF)Rectangle.Empty;

								// For stack segment labels, the current clip is saved and cleared,
								// then restored after drawing.
								if (useStackSegmentRect)
								{
									saveRefreshRect = m_rd.GetClipRect();

									m_rd.SetClipRect((RectangleF)Rectangle.Empty);
								}
								else
									m_rd.SetClipRect((RectangleF)refreshRect);


								// Holds the label's shadow items followed by the label, so shadows
								// are drawn first.
								List<BatchTextDrawItem> barLabelStrings = new List<BatchTextDrawItem>();


								// Starts as the cached text size. It is passed by reference into
								// the constructor.
								RectangleF maxBounds = barChart.m_aValues[labelIndex].A;

								BatchTextDrawItem labelString = new BatchTextDrawItem(barChart, null,
									barChart.m_aValues[labelIndex].Text, new Arction.RenderingDefinitions.PointFloat(xPos, yPos), fontForText,
									barChart.m_labelStyle.m_color, horizontalAlignment, verticalAlignment, barChart.m_labelStyle.m_dAngle, ref maxBounds);


								// JZC returns an origin, and the label rectangle is centred on it
								// using the maxBounds size.
								PointFloat origin = JZC(labelString, TV);

								RectangleF labelRectBeforeAssigningRotatedText =
										new RectangleF(origin.X - maxBounds.Width / 2f,
									   origin.Y - maxBounds.Height / 2f,
									   maxBounds.Width, maxBounds.Height);


								// Horizontally the rectangle is tested against refreshRect;
								// vertically it is tested against 0 and JS.
								var labelDrawingPointIsOffScreen = labelRectBeforeAssigningRotatedText.Right < XAxisRectLeft
								   ||
								   XAxisRectRight < labelRectBeforeAssigningRotatedText.Left
								   ||
								   labelRectBeforeAssigningRotatedText.Bottom < 0
								   ||
								   JS < labelRectBeforeAssigningRotatedText.Top;

								if (!labelDrawingPointIsOffScreen)
								{
									// The label is moved to the rectangle centre with Center
									// alignment, so the text and its background share one centre.
									labelString.m_pnLocation.X = labelRectBeforeAssigningRotatedText.X + labelRectBeforeAssigningRotatedText.Width / 2.0f;
									labelString.m_pnLocation.Y = labelRectBeforeAssigningRotatedText.Y + labelRectBeforeAssigningRotatedText.Height / 2.0f;

									labelString.m_enumHorizontalAlign = Arction.RenderingDefinitions.Alignment.Center;

									labelString.m_enumVerticalAlign = Arction.RenderingDefinitions.Alignment.Center;

									// The chart, rectangle, saved clip and flag are added together
									// here and the strings at the later matching branch, which
									// keeps all parallel lists the same length.
									if (needStackBackgroundFilling)
									{
										batchBarCharts.Add(barChart);
										batchalculatedLabelRects.Add(labelRectBeforeAssigningRotatedText);
										batchLabelClippingRects.Add(saveRefreshRect);
										batchStackSegmentRectFlags.Add(useStackSegmentRect);
									}
									else
									{
										// Before the immediate background, the clip is the segment
										// band, not intersected with refreshRect.
										if (barChart.m_bLimitYToStackSegment)
										{
											if (yLayout == YAxesLayout.Stacked || yLayout == YAxesLayout.Segmented)
											{
												RectangleF barChartClippingRect = new RectangleF(refreshRect.Left, newSegmentYStart, refreshRect.Width, newSegmentYHeight);
												m_rd.SetClipRect(barChartClippingRect);
											}
										}

										// BFD gets the label rectangle with a centre pivot, the
										// fill, an inside flag, XCC, the angle and the border.
										// Stencil use is false on this path.
										this.BFD(labelRectBeforeAssigningRotatedText, new PointFloat(0.5f, 0.5f),
											barChart.m_labelStyle.m_fill, !barChart.m_labelStyle.m_bOutside,
											(RectangleF)m_viewXY.XCC, barChart.m_labelStyle.m_dAngle,
											barChart.m_labelStyle.m_border.m_style, barChart.m_labelStyle.m_border.m_fWidth,
											barChart.m_labelStyle.m_border.m_color1, barChart.m_labelStyle.m_border.m_color2, false);
									}

									// Shadow items from FXD are added before the label so they are
									// drawn beneath it.
									if (barChart.m_labelStyle.m_shadow != null)
									{
										barLabelStrings.AddRange(barChart.m_labelStyle.m_shadow.FXD(labelString));
									}

									barLabelStrings.Add(labelString);


									if (needStackBackgroundFilling)
									{
										batchLabelDrawStrings.Add(barLabelStrings);
									}
									else
									{
										// After the background, limited series clip to the band
										// intersected with refreshRect. Outside labels that are
										// not band-limited get an empty clip.
										if (barChart.m_bLimitYToStackSegment)
										{
											if (yLayout == YAxesLayout.Stacked || yLayout == YAxesLayout.Segmented)
											{
												//Restore main chart clipping rect
												var barChartClippingRect = new RectangleF(refreshRect.Left, newSegmentYStart, refreshRect.Width, newSegmentYHeight);
												barChartClippingRect.Intersect((RectangleF)refreshRect);
												m_rd.SetClipRect(barChartClippingRect);
											}
											else
											{
												if (barChart.m_labelStyle.m_bOutside)
												{
													m_rd.SetClipRect((RectangleF)Rectangle.Empty);
												}
											}
										}
										else
										{
											if (barChart.m_labelStyle.m_bOutside)
											{
												m_rd.SetClipRect((RectangleF)Rectangle.Empty);
											}
										}


										// Immediate labels are drawn right after their own series'
										// fills, so later series can draw over them.
										m_rd.DrawRotatedStringBatch(barLabelStrings, false);
									}
								}

								if (useStackSegmentRect)
									m_rd.SetClipRect(saveRefreshRect);
							}
						}

						// The graph clip is restored after each series' labels.
						m_rd.SetClipRect(graphRect);
					}
					#endregion

					//****************************************************
					if (batchBarCharts.Count > 0)
					{
						for (int i2 = 0; i2 < batchBarCharts.Count; i2++)
						{
							BarSeries barChart = batchBarCharts[i2];
							RectangleF labelRectBeforeAssigningRotatedText = batchalculatedLabelRects[i2];
							List<BatchTextDrawItem> barLabelStrings = batchLabelDrawStrings[i2];
							bool useStackSegmentRect = batchStackSegmentRectFlags[i2];
							RectangleF saveRefreshRect = batchLabelClippingRects[i2];


							DrawData stencilShapeData = null;
							bool needUseBarStencil = barChart.ZKB != null;
							if (needUseBarStencil)
							{
								// For each deferred label the stencil is cleared, FZ is drawn into
								// it and the series shape is removed from it.
								stencilShapeData = VDD(barChart, range_Start, range_End, newSegmentYStart, newSegmentYHeight);
								m_rd.ClearStencil(SU, 0);
								m_rd.DrawDataAsStencil(FZ);
								m_rd.ClearDataFromStencil(stencilShapeData);
							}

							// Band-limited series in Stacked or Segmented layouts clip to the raw
							// band. All others use the clip saved when the label was prepared.
							if (barChart.m_bLimitYToStackSegment)
							{
								if (yLayout == YAxesLayout.Stacked || yLayout == YAxesLayout.Segmented)
								{
									RectangleF barChartClippingRect = new RectangleF(refreshRect.Left, newSegmentYStart, refreshRect.Width, newSegmentYHeight);
									m_rd.SetClipRect(barChartClippingRect);
								}
								else
								{
									m_rd.SetClipRect(saveRefreshRect);
								}
							}
							else
							{
								m_rd.SetClipRect(saveRefreshRect);
							}

							// The shape is disposed before BFD, but the stencil stays enabled
							// until the end of this iteration.
							DrawData.Dispose(stencilShapeData);

							this.BFD(labelRectBeforeAssigningRotatedText, new PointFloat(0.5f, 0.5f),
								barChart.m_labelStyle.m_fill,
								!barChart.m_labelStyle.m_bOutside,
								(RectangleF)m_viewXY.XCC,
								barChart.m_labelStyle.m_dAngle,
								barChart.m_labelStyle.m_border.m_style,
								barChart.m_labelStyle.m_border.m_fWidth,
								barChart.m_labelStyle.m_border.m_color1,
								barChart.m_labelStyle.m_border.m_color2,
								needUseBarStencil);
							{
								// Before the strings are drawn, band-limited series in these
								// layouts clip to the band intersected with refreshRect.
								if (barChart.m_bLimitYToStackSegment)
								{
									if (yLayout == YAxesLayout.Stacked || yLayout == YAxesLayout.Segmented)
									{
										//Restore main chart clipping rect
										var barChartClippingRect = new RectangleF(refreshRect.Left, newSegmentYStart, refreshRect.Width, newSegmentYHeight);
										barChartClippingRect.Intersect((RectangleF)refreshRect);
										m_rd.SetClipRect(barChartClippingRect);
									}
								}
							}
							m_rd.DrawRotatedStringBatch(barLabelStrings, false);


							// Stack segment labels restore the clip that was saved when they were
							// prepared.
							if (useStackSegmentRect)
								m_rd.SetClipRect(saveRefreshRect);

							if (needUseBarStencil)
							{
								m_rd.DisableStencil();
							}
						}
					}
				}
			}
			#endregion
		}
	}
