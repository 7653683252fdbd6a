/*
 * Draws the bar series bound to one X axis, one Y axis at a time, together with their shadows,
 * fills and value labels. For each Y axis it first gathers the visible series assigned to this X
 * axis and that Y axis, clearing each one's IOB.C rectangle list. It then runs the OZC, NZC and
 * MZC layout calls in that order, sharing the yAsixSegment_eh list between them, before any
 * drawing reads IOB.C. Shadows are drawn for every gathered series before any fills or labels.
 * Labels that need an extra rotated box are kept in parallel lists and drawn in a final pass for
 * that Y axis. Each rectangle read from QAB.XB() is handed back to QAB.YB once the step that
 * changed it is done, so later steps start from the same state.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Controls;
using Arction.RenderingDefinitions;
using Arction.Wpf.Charting.SeriesXY;
using Arction.Wpf.Charting.Views;
using Arction.Wpf.Charting.Views.ViewXY;

namespace Arction.Wpf.Charting
{
#region ---------- Chart ----------

	/// <summary>
	/// Chart control.
	/// </summary>
	public sealed partial class LightningChart : ContentControl, System.Windows.IWeakEventListener, IChartNode, A.A, IDisposable
	{
		/// <summary>
		/// Draws bar series, their shadows and labels.
		/// </summary>
		private void VJD(Axes.AxisX xAxis, Rectangle graphSegment, A.VH gridDrawZone = null)
		{
			// This starting value is never read: GetGraphSegmentTopAndHeight overwrites yStart for
			// each Y axis before it is used, and with no Y axes the loop never runs.
			float yStart = graphSegment.Left;
			float yEnd;

			// Layered is the default when the view has no axis layout object. The value only
			// affects which rectangle is chosen for the m_bLimitYToStackSegment cases below.
			YAxesLayout ylayout = YAxesLayout.Layered;

			if (m_viewXY.m_axisLayout != null)
				ylayout = m_viewXY.m_axisLayout.m_YAxesLayout;

			QAB.VB(new RectangleF(0, 0, KS, JS), 0.0, Color.White, Color.White, 0.0);

			//for each Y axis draw visible bar series recarding to segmenting
			int iYAxisCount = m_viewXY.m_listYAxes != null ? m_viewXY.m_listYAxes.Count : 0;
			// Each Y axis is handled completely, from gathering through the deferred labels,
			// before the next one starts.
			for (int iYAxisIx = 0; iYAxisIx < iYAxisCount; iYAxisIx++)
			{
				Axes.AxisY yAxis = m_viewXY.m_listYAxes[iYAxisIx];
				List<Arction.Wpf.Charting.SeriesXY.BarSeries> visibleBarSeries = new List<Arction.Wpf.Charting.SeriesXY.BarSeries>();

				// The second out value acts as a height: later code uses it as a rectangle height
				// and adds it to yStart for the StackSegmentBottom position.
				yAxis.GetGraphSegmentTopAndHeight(out yStart, out yEnd);

				// Find the most data points in bar series.
				int iMaxDataLen = 0;

				// zero value position
				float zp = xAxis.ValueToCoord(0.0, true);

				bool refreshRequested = false;


				int numberOfSeries;

				// A null series list counts as zero series, so nothing is gathered and the layout
				// calls get an empty list.
				numberOfSeries = m_viewXY.m_listBarSeries != null ? m_viewXY.m_listBarSeries.Count : 0;
				for (int iSeriesIx = 0; iSeriesIx < numberOfSeries; iSeriesIx++)
				{
					Arction.Wpf.Charting.SeriesXY.BarSeries barSeries = m_viewXY.m_listBarSeries[iSeriesIx];
					if (barSeries.m_bVisible)
					{
						// TDC runs only when F or H is missing, and it runs before the axis index
						// checks.
						if(barSeries.F == null || barSeries.H == null)
						barSeries.TDC(m_viewXY);
						// A failed check throws and ends the whole call, including for series on
						// other Y axes. This check is repeated on every pass of the Y axis loop.
						if (m_viewXY.DNE(barSeries) == false)
						{
							throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, string.Format("Specified x axis with index {0} for bar series does not exist!", barSeries.m_iAssignXAxisIndex), false);
						}
						// Only series whose MB is this xAxis go further, so a bad Y index on a
						// series tied to another X axis does not throw here.
						if (barSeries.MB == xAxis)
						{
							if (m_viewXY.ENE(barSeries) == false)
							{
								throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, string.Format("Specified y axis with index {0} for bar series does not exist!", barSeries.m_iAssignYAxisIndex), false);
							}
							if (barSeries.NB == yAxis)
							{
								// refreshRequested is shared by every series on this Y axis; ITD
								// sets it afresh for each series, and a series it is set for is
								// left out of visibleBarSeries.
								barSeries.ITD(ref refreshRequested);
								// iMaxDataLen becomes the longest m_aValues among the accepted
								// series; lengths 3, 7 and 5 give 7.
								if (!refreshRequested)
								{
									barSeries.IOB.C.Clear();
									visibleBarSeries.Add(barSeries);
									int num = barSeries.m_aValues.Length;
									if (num > iMaxDataLen)
									{
										iMaxDataLen = num;
									}
								}
							}
						}
					}
				}

				// OZC fills this list through ref and returns a count. The same list is then
				// stored on yAxis.NL and passed to NZC and MZC.
				List<A.EH> yAsixSegment_eh = new List<A.EH>();

				// Prepare bar segments
				int numberOfBarSeries = OZC(visibleBarSeries, iMaxDataLen, ref yAsixSegment_eh);

				yAxis.NL = yAsixSegment_eh;
				// This is the pixel row JS less the bottom margin, for example 600 - 40 = 560.
				int yAxisSegmentBottom = JS - m_viewXY.m_iMarginBottom;
				int minIndexInYAxisElseWhere = NZC(yAxis, numberOfBarSeries, yAsixSegment_eh, yAxisSegmentBottom);
				MZC(xAxis, yAxis, numberOfBarSeries, zp, yAsixSegment_eh, minIndexInYAxisElseWhere, gridDrawZone);

				// PK and QK are reset on every Y axis and then take the first and last entries
				// only when the list is non-empty, so after the loop they reflect the last Y axis
				// processed.
				xAxis.PK = null;
				xAxis.QK = null;
				if (yAsixSegment_eh.Count > 0)
				{
					xAxis.PK = yAsixSegment_eh[0];
					xAxis.QK = yAsixSegment_eh[yAsixSegment_eh.Count - 1];
				}
				
				// Draw each BarSeries drop shadow
				float graphLeft = graphSegment.Left;
				float graphRight = graphSegment.Right;
				float graphTop = graphSegment.Top;
				float graphBottom = graphSegment.Bottom;
				int barSeriesIx;
				// This counts the gathered series and can differ from the numberOfBarSeries value
				// that OZC returned.
				int numberOfBarSeries2 = visibleBarSeries.Count;
				for (barSeriesIx = 0; barSeriesIx < numberOfBarSeries2; barSeriesIx++)
				{
					Arction.Wpf.Charting.SeriesXY.BarSeries barSeries = visibleBarSeries[barSeriesIx];
					int number = barSeries.IOB.C.Count;

					// Because of the NB == yAxis filter, this yields the same values as the call
					// at the top of the Y axis loop.
					barSeries.NB.GetGraphSegmentTopAndHeight(out yStart, out yEnd);

					A.QC colorBandAreaFill = null;
					// The band fill is built only when ZKB is set. It is disposed at the end of
					// this iteration whether or not a shadow was drawn, and the label loop builds
					// its own.
					bool bColorBandAreaFill = (barSeries.ZKB != null);
					if (bColorBandAreaFill)
						colorBandAreaFill = IKD(barSeries, xAxis.m_dMinimum, xAxis.m_dMaximum, yStart, yEnd);

					// With no visible shadow, HOB is set to null instead.
					if (barSeries.m_shadow.m_bVisible)
					{
						RectangleF fPreviousClipRect = QAB.XB();

						QAB.YB(new RectangleF(graphSegment.Left, graphSegment.Top, graphSegment.Width, graphSegment.Height));
						// There is one entry per bar rectangle, so shadow indices stay aligned
						// with IOB.C.
						RectangleF[] shadowFrameF = new RectangleF[number];
						
						// prepare shadow rectangles
						for (int iValueIx = 0; iValueIx < number; iValueIx++)
						{
							RectangleF fBarRect = barSeries.IOB.C[iValueIx];

							// if bar is outside our visible graph segment
							bool bOutSide = ((System.Math.Max(fBarRect.Right + barSeries.m_shadow.m_offset.m_iX, fBarRect.Right) < graphLeft) ||
							(graphRight < System.Math.Min(fBarRect.Left, fBarRect.Left + barSeries.m_shadow.m_offset.m_iX)) ||
							(System.Math.Max(fBarRect.Bottom, fBarRect.Bottom + barSeries.m_shadow.m_offset.m_iY)<graphTop) ||
							(graphBottom<System.Math.Min(fBarRect.Top, fBarRect.Top+barSeries.m_shadow.m_offset.m_iY)));
	
							if (!bOutSide)
							{
								shadowFrameF[iValueIx].X = fBarRect.X + barSeries.m_shadow.m_offset.m_iX;
								shadowFrameF[iValueIx].Y = fBarRect.Y + barSeries.m_shadow.m_offset.m_iY;
								shadowFrameF[iValueIx].Width = fBarRect.Width;
								shadowFrameF[iValueIx].Height = fBarRect.Height;

							}
							else
								shadowFrameF[iValueIx].Width = 0; //zero size

						}//for m_iValueIx

						// The shadow color is passed for all three color arguments together with
						// Direction.None.
						A.QC fillShadow = QAB.DC(shadowFrameF, barSeries.m_shadow.m_color, barSeries.m_shadow.m_color, Direction.None, 0.0f, barSeries.m_shadow.m_color);

						// If bars are limited in stack segment and we use stacked layout, then limit also bar drawing
						if (barSeries.m_bLimitYToStackSegment && ylayout == YAxesLayout.Stacked)
						{
							// The strip starts at yStart and is yEnd tall, and it is intersected
							// with graphSegment so it never extends past the graph.
							System.Drawing.RectangleF grRect = new System.Drawing.RectangleF(graphSegment.X, yStart, graphSegment.Width, yEnd);
							grRect.Intersect(graphSegment);
							QAB.YB(grRect);
						}
						else
							QAB.YB(graphSegment);

                        // MB and LB are called only when a band fill exists, and always before HB.
                        if (colorBandAreaFill != null)
                        {
                            QAB.MB(colorBandAreaFill);
                            QAB.LB();
                        }
						
						QAB.HB(fillShadow, true);

						// This hands back the rectangle read before the shadow step.
						QAB.YB(fPreviousClipRect);
					}
					else
						barSeries.HOB = null;
					Arction.RenderingEngine.DrawData.Dispose(colorBandAreaFill);
				}
				
				// These five lists are parallel: index i in each refers to the same deferred
				// label, and entries are only ever added together under the same conditions.
				List<List<BatchTextDrawItem>> renderBarLabel = new List<List<BatchTextDrawItem>>();
				List<Arction.Wpf.Charting.SeriesXY.BarSeries> limitingLabelDrawingList = new List<Arction.Wpf.Charting.SeriesXY.BarSeries>();
				List<System.Drawing.RectangleF> limitingLabelFrameList = new List<System.Drawing.RectangleF>();
				List<System.Drawing.RectangleF> limitingLabelPreviousClipList = new List<System.Drawing.RectangleF>();
				List<bool> limitingLabelEnabledList = new List<bool>();


				for (int iLabelSetIx = 0; iLabelSetIx < numberOfBarSeries2; iLabelSetIx++)
				{
					Arction.Wpf.Charting.SeriesXY.BarSeries barSeries = visibleBarSeries[iLabelSetIx];

					float segmentTop;
					barSeries.NB.GetGraphSegmentTopAndHeight(out segmentTop, out yEnd);

					// Color bands.
					A.QC colorBandAreaFill = null;
					bool bColorBandAreaFill = (barSeries.ZKB != null);
					if (bColorBandAreaFill)
						colorBandAreaFill = IKD(barSeries, xAxis.m_dMinimum, xAxis.m_dMaximum, segmentTop, yEnd);

					// Read once per series and handed back after all of that series' fills and
					// labels are done.
					RectangleF prevClip = QAB.XB();

					// The highlight state is recomputed and stored in HB on every call.
					bool bPreviousOk = barSeries.IsHighlighted();

					barSeries.HB = bPreviousOk;

					int fillCount = barSeries.IOB.C.Count;

					if (0 < fillCount)
					{
						// IOB.H is padded with Fill.DRC copies of m_fill until there is one fill
						// per rectangle; 3 fills for 5 rectangles adds 2.
						while (barSeries.IOB.H.Count < fillCount)
						{
							barSeries.IOB.H.Add(Fill.DRC(barSeries.m_fill, true));
						}

						// Surplus fills go to PUD with the first surplus index and the surplus
						// count; 6 fills for 4 rectangles gives PUD(4, 2).
						if (barSeries.IOB.H.Count > barSeries.IOB.C.Count)
						{
							for (int i = barSeries.IOB.C.Count; i < barSeries.IOB.H.Count; i++)
							{
								barSeries.PUD(barSeries.IOB.C.Count, barSeries.IOB.H.Count - barSeries.IOB.C.Count);
							}
						}

						int fillFramesCount = barSeries.IOB.H.Count;

						// The original colors are saved because the highlight writes into every
						// IOB.H entry, and they are written back after XJD.
						Color original_color = barSeries.m_fill.m_color;
						Color original_colorGradient = barSeries.m_fill.m_colorGradient;
						Color original_colorTint = barSeries.m_fill.m_bitmapFill.m_imageTintColor;
						GradientFill original_gradientType = barSeries.m_fill.m_enumGradientFillType;

						if (bPreviousOk)
						{
							//Change fill colors if any. No need to call some methods to sync settings!
							if (barSeries.m_mouseHighlight == MouseOverHighlight.Blink)
							{
								// Blink increments IS and blends each fill's colors 50 toward UR.
								// Simple blends them 50 toward DefaultColors.K instead. Any other
								// mode leaves the fills unchanged.
								++IS;
								//All colors should be set to highlight.
								for (int i = 0; i < fillFramesCount; i++)
								{
									barSeries.IOB.H[i].m_color = ExtensionsClass.CalculateGradient(original_color, UR, 50);
									barSeries.IOB.H[i].m_colorGradient = ExtensionsClass.CalculateGradient(original_colorGradient, UR, 50);
									barSeries.IOB.H[i].m_bitmapFill.m_imageTintColor = ExtensionsClass.CalculateGradient(original_colorTint, UR, 50);
									barSeries.IOB.H[i].m_enumGradientFillType = original_gradientType;
								}
							}
							else if (barSeries.m_mouseHighlight == MouseOverHighlight.Simple)
							{
								for (int i = 0; i < fillFramesCount; i++)
								{
									barSeries.IOB.H[i].m_color = ExtensionsClass.CalculateGradient(original_color, DefaultColors.K, 50);
									barSeries.IOB.H[i].m_colorGradient = ExtensionsClass.CalculateGradient(original_colorGradient, DefaultColors.K, 50);
									barSeries.IOB.H[i].m_bitmapFill.m_imageTintColor = ExtensionsClass.CalculateGradient(original_colorTint, DefaultColors.K, 50);
									barSeries.IOB.H[i].m_enumGradientFillType = original_gradientType;
								}
							}
						}

						QAB.YB(graphSegment);

						// If bars are limited in stack segment and we use stacked layout, then limit also bar drawing and labeling
						if (barSeries.m_bLimitYToStackSegment)
						{
							// Unlike the shadow step, Segmented also narrows the rectangle to the
							// series strip here.
							if (ylayout == YAxesLayout.Stacked || ylayout == YAxesLayout.Segmented)
							{
								System.Drawing.RectangleF grRect = new System.Drawing.RectangleF(graphSegment.X, yStart, graphSegment.Width, yEnd);
								grRect.Intersect(graphSegment);
								QAB.YB(grRect);
							}
							else
								QAB.YB(graphSegment);
						}
						else
							QAB.YB(graphSegment);

						if (colorBandAreaFill != null)
						{
							QAB.MB(colorBandAreaFill);
							QAB.LB();
						}

						// XJD receives the rectangles and fills in matching order, which is why
						// IOB.H was sized to IOB.C above.
						XJD(barSeries.IOB.C, barSeries.IOB.H, 0, barSeries.m_fBorderWidth, barSeries.m_colorBorder, false);

						//Restore color after highlight if any.
						if (bPreviousOk)
						{
							// The saved colors are written back to m_fill and to every fill entry,
							// so the highlight does not carry over into the next frame.
							barSeries.m_fill.m_color = original_color;
							barSeries.m_fill.m_colorGradient = original_colorGradient;

							//Change fill colors if any. No need to call some methods to sync settings!
							for (int i = 0; i < fillFramesCount; i++)
							{
								barSeries.IOB.H[i].m_color = original_color;
								barSeries.IOB.H[i].m_colorGradient = original_colorGradient;
								barSeries.IOB.H[i].m_bitmapFill.m_imageTintColor = original_colorTint;
							}
						}

					}//if fillCount > 0

					// When there are no rectangles, this loop is skipped and no labels are
					// produced for the series.
					for (int valueIx = 0; valueIx < fillCount; valueIx++)
					{
						RectangleF fBarRect = barSeries.IOB.C[valueIx];

						// If bar width is valid for label drawing
						if (!(fBarRect.Width < 1))
						{
							// The IOB.I entry chooses which m_aValues item labels this rectangle;
							// a negative entry falls back to the rectangle's own index.
							int ixReversed = barSeries.IOB.I[valueIx];

							if (ixReversed < 0)
								ixReversed = valueIx;

							if (barSeries.m_labelStyle.m_bVisible)
							{
								// A null or empty text means no label for this bar.
								if (barSeries.m_aValues[ixReversed].Text != null && barSeries.m_aValues[ixReversed].Text.Length > 0)
								{

									double dValue = barSeries.m_aValues[ixReversed].Value;
									Alignment strAlignment = Alignment.Center;
									Alignment strLineAlignment = Alignment.Center;
									int iPosX = 0;
									float fPosY = 0;

									bool bLimiting = false;

									// For BarTop outside, Y 100.4 rounds to 100, and distance 5
									// plus an outer border of 2 gives 93 with Near alignment.
									// Inside, the label moves down by the same amounts with Far
									// alignment.
									if (barSeries.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.BarTop)
									{
										fPosY = MathRoutines.RoundToInt(fBarRect.Y);
										if (barSeries.m_labelStyle.m_bOutside)
										{
											strLineAlignment = Alignment.Near;
											fPosY -= barSeries.m_labelStyle.m_iDistance;
											if (barSeries.m_labelStyle.m_border.m_style == BorderType.Outer)
												fPosY -= barSeries.m_labelStyle.m_border.m_fWidth;
										}
										else
										{
											strLineAlignment = Alignment.Far;
											fPosY += barSeries.m_labelStyle.m_iDistance;
											if (barSeries.m_labelStyle.m_border.m_style == BorderType.Outer)
												fPosY += barSeries.m_labelStyle.m_border.m_fWidth;
										}
									}
									else if (barSeries.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.BarCenter)
									{
										// For BarCenter, Y 100 with Height 30 gives 115.
										fPosY = MathRoutines.RoundToInt(fBarRect.Y + fBarRect.Height / 2);
										strLineAlignment = Alignment.Center;

									}
									else if (barSeries.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.BarBottom)
									{
										// BarBottom mirrors BarTop from the bar's lower edge:
										// outside moves the label down, inside moves it up.
										fPosY = MathRoutines.RoundToInt(fBarRect.Y + fBarRect.Height);
										if (barSeries.m_labelStyle.m_bOutside)
										{
											strLineAlignment = Alignment.Far;
											fPosY += barSeries.m_labelStyle.m_iDistance;
											if (barSeries.m_labelStyle.m_border.m_style == BorderType.Outer)
												fPosY += barSeries.m_labelStyle.m_border.m_fWidth;
										}
										else
										{
											strLineAlignment = Alignment.Near;
											fPosY -= barSeries.m_labelStyle.m_iDistance;
											if (barSeries.m_labelStyle.m_border.m_style == BorderType.Outer)
												fPosY -= barSeries.m_labelStyle.m_border.m_fWidth;
										}
									}
									else if (barSeries.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.StackSegmentTop)
									{
										// Stack segment positions use the strip edges instead of
										// the bar, and they set bLimiting. Any alignment not
										// matched here leaves fPosY at 0 with Center alignment.
										bLimiting = true;
										fPosY = yStart;
										if (barSeries.m_labelStyle.m_bOutside)
										{
											strLineAlignment = Alignment.Near;
											fPosY -= barSeries.m_labelStyle.m_iDistance;
											if (barSeries.m_labelStyle.m_border.m_style == BorderType.Outer)
												fPosY -= barSeries.m_labelStyle.m_border.m_fWidth;
										}
										else
										{
											strLineAlignment = Alignment.Far;
											fPosY += barSeries.m_labelStyle.m_iDistance;
											if (barSeries.m_labelStyle.m_border.m_style == BorderType.Outer)
												fPosY += barSeries.m_labelStyle.m_border.m_fWidth;
										}
									}
									else if (barSeries.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.StackSegmentBottom)
									{
										bLimiting = true;
										// yStart plus the strip height gives the strip's lower
										// edge.
										fPosY = yStart + yEnd;
										if (barSeries.m_labelStyle.m_bOutside)
										{
											strLineAlignment = Alignment.Far;
											fPosY += barSeries.m_labelStyle.m_iDistance;
											if (barSeries.m_labelStyle.m_border.m_style == BorderType.Outer)
												fPosY += barSeries.m_labelStyle.m_border.m_fWidth;
										}
										else
										{
											strLineAlignment = Alignment.Near;
											fPosY -= barSeries.m_labelStyle.m_iDistance;
											if (barSeries.m_labelStyle.m_border.m_style == BorderType.Outer)
												fPosY -= barSeries.m_labelStyle.m_border.m_fWidth;
										}
									}

									bool bExtraRotatedBoxRequired = false;

									if (barSeries.m_labelStyle.m_enumHorizAlign == BarsTitleHorizontalAlign.BarCenter)
									{
										iPosX = MathRoutines.RoundToInt(fBarRect.X + fBarRect.Width / 2);
										strAlignment = Alignment.Center;
									}
									else
									{
										bool bNearBarStart = false;
										// Without stacking, the chosen end depends on the value's
										// sign and on axis reversal. BarLeft on a non-reversed
										// axis with value -3 gives false, so the label sits at X +
										// Width. With stacking, the sign is ignored and the label
										// is deferred.
										if(m_viewXY.m_barViewOptions.m_enumStacking == BarsStacking.None)
										{
											bNearBarStart = (barSeries.m_labelStyle.m_enumHorizAlign == BarsTitleHorizontalAlign.BarLeft && !barSeries.MB.m_bReversed && 0 <= dValue) ||
															(barSeries.m_labelStyle.m_enumHorizAlign == BarsTitleHorizontalAlign.BarLeft && barSeries.MB.m_bReversed && dValue < 0) ||
															(barSeries.m_labelStyle.m_enumHorizAlign == BarsTitleHorizontalAlign.BarRight && barSeries.MB.m_bReversed && 0 <= dValue) ||
															(barSeries.m_labelStyle.m_enumHorizAlign == BarsTitleHorizontalAlign.BarRight && !barSeries.MB.m_bReversed && dValue < 0);
										}
										else
										{
											bNearBarStart = (barSeries.m_labelStyle.m_enumHorizAlign == BarsTitleHorizontalAlign.BarLeft && !barSeries.MB.m_bReversed) ||
															(barSeries.m_labelStyle.m_enumHorizAlign == BarsTitleHorizontalAlign.BarRight && barSeries.MB.m_bReversed);
											bExtraRotatedBoxRequired = true;
										}

										if (bNearBarStart)
										{
											// X 50.6 rounds to 51. Outside, distance 4 and an
											// outer border of 2.7 (cast to 2) give 45 with Near
											// alignment.
											iPosX = MathRoutines.RoundToInt(fBarRect.X);
											if (barSeries.m_labelStyle.m_bOutside)
											{
												strAlignment = Alignment.Near;
												iPosX -= barSeries.m_labelStyle.m_iDistance;
												if (barSeries.m_labelStyle.m_border.m_style == BorderType.Outer)
													iPosX -= (int)barSeries.m_labelStyle.m_border.m_fWidth;
											}
											else
											{
												strAlignment = Alignment.Far;
												iPosX += barSeries.m_labelStyle.m_iDistance;
												if (barSeries.m_labelStyle.m_border.m_style == BorderType.Outer)
													iPosX += (int)barSeries.m_labelStyle.m_border.m_fWidth;
											}
										} //bNearBarStart
										else
										{
											iPosX = MathRoutines.RoundToInt(fBarRect.X + fBarRect.Width);
											if (barSeries.m_labelStyle.m_bOutside)
											{
												strAlignment = Alignment.Far;
												iPosX += barSeries.m_labelStyle.m_iDistance;
												if (barSeries.m_labelStyle.m_border.m_style == BorderType.Outer)
													iPosX += (int)barSeries.m_labelStyle.m_border.m_fWidth;
											}
											else
											{
												strAlignment = Alignment.Near;
												iPosX -= barSeries.m_labelStyle.m_iDistance;
												if (barSeries.m_labelStyle.m_border.m_style == BorderType.Outer)
													iPosX -= (int)barSeries.m_labelStyle.m_border.m_fWidth;
											}
										} //!bNearBarStart
									}

									// The style offset is applied after all alignment adjustments.
									iPosX += barSeries.m_labelStyle.m_offset.m_iX;
									fPosY += barSeries.m_labelStyle.m_offset.m_iY;

									// This stays empty unless bLimiting is set. In that case it
									// holds the rectangle read from QAB.XB() before QAB.YB gets
									// GDIRectFEmpty, and it is handed back once the label is done.
									System.Drawing.RectangleF rectPreviousEx = GDIRectFEmpty;

									if (bLimiting)
									{
										rectPreviousEx = QAB.XB();
										QAB.YB(GDIRectFEmpty);
									}
									else
										QAB.YB(graphSegment);

									// Use newer batch API for label drawing. 
									List<Arction.RenderingDefinitions.BatchTextDrawItem> drawItems = new List<Arction.RenderingDefinitions.BatchTextDrawItem>();
									
									// PNE is called when no WinForms font exists yet, before the
									// font is read.
									if (barSeries.m_labelStyle.m_font.m_fontWinforms == null)
										barSeries.m_labelStyle.m_font.PNE();

									// The label font is 0.9 times the style size, so 10 pt becomes
									// 9 pt. A new font is made for each label.
									System.Drawing.Font m_font2 = new System.Drawing.Font(barSeries.m_labelStyle.m_font.m_fontWinforms.FontFamily, barSeries.m_labelStyle.m_font.m_fontWinforms.Size * 0.9f, barSeries.m_labelStyle.m_font.m_fontWinforms.Style);
									// XDB temporarily holds this text's measured size and is
									// passed by ref into the draw item. It is put back only when
									// the label is not culled.
									RectangleF rectStored = barSeries.m_labelStyle.XDB;
									barSeries.m_labelStyle.XDB = (System.Drawing.RectangleF)TV(barSeries.m_aValues[ixReversed].Text, m_font2);

									BatchTextDrawItem drawItem = new BatchTextDrawItem(barSeries, null, barSeries.m_aValues[ixReversed].Text, new PointFloat(iPosX, fPosY), m_font2, barSeries.m_labelStyle.m_color, strAlignment, strLineAlignment, barSeries.m_labelStyle.m_dAngle, ref barSeries.m_labelStyle.XDB);
									drawItem.m_rectFTextMeasured = (System.Drawing.RectangleF)TV(barSeries.m_aValues[ixReversed].Text, m_font2);

									// The point from JZC becomes the centre of rectLabelF: centre
									// (200, 80) with size 40 x 12 gives the rectangle (180, 74,
									// 40, 12).
									PointFloat rotatedPositionMiddle = JZC(drawItem, TV);

									RectangleF rectLabelF = new RectangleF(rotatedPositionMiddle.X - barSeries.m_labelStyle.XDB.Width / 2f, rotatedPositionMiddle.Y - barSeries.m_labelStyle.XDB.Height / 2f, barSeries.m_labelStyle.XDB.Width, barSeries.m_labelStyle.XDB.Height);

									// Testing visibility.
									float chartLeftBoundary = m_viewXY.m_iMarginLeft;
									// The horizontal bounds run from the left margin to KS, or
									// follow gridDrawZone.J when a zone is given.
									float chartRightBoundary = KS;

									if (gridDrawZone != null)
									{
										chartLeftBoundary = gridDrawZone.J.Left;
										chartRightBoundary = gridDrawZone.J.Right;
									}

									// A label is culled if any one test holds, so a label whose
									// Left is 95 against a boundary of 100 is skipped even when it
									// is partly visible.
									bool bZero = (rectLabelF.Right < 0 || chartRightBoundary < rectLabelF.Left || rectLabelF.Left < chartLeftBoundary ||
										rectLabelF.Bottom < graphTop || graphBottom < rectLabelF.Top);

									if (!bZero)
									{
										// Deferred labels get only their bookkeeping here. All
										// others get SKD at once, with the rectangle narrowed to
										// the label area.
										if (bExtraRotatedBoxRequired)
										{
											limitingLabelDrawingList.Add(barSeries);
											limitingLabelFrameList.Add(rectLabelF);
											limitingLabelPreviousClipList.Add(rectPreviousEx);
											limitingLabelEnabledList.Add(bLimiting);
										}
										else
										{
											if (barSeries.m_bLimitYToStackSegment)
											{
												if (ylayout == YAxesLayout.Stacked || ylayout == YAxesLayout.Segmented)
												{
													System.Drawing.RectangleF grRect = new System.Drawing.RectangleF(graphSegment.X, yStart, graphSegment.Width, yEnd);
													grRect.Intersect(rectLabelF);
													QAB.YB(grRect);
												}
												else
													QAB.YB(rectLabelF);
											}
											else
												QAB.YB(rectLabelF);

											SKD(rectLabelF, new PointFloat(0.5f, 0.5f), barSeries.m_labelStyle.m_fill, !barSeries.m_labelStyle.m_bOutside, m_viewXY.XCC, barSeries.m_labelStyle.m_dAngle, barSeries.m_labelStyle.m_border.m_style, barSeries.m_labelStyle.m_border.m_fWidth, barSeries.m_labelStyle.m_border.m_color1, barSeries.m_labelStyle.m_border.m_color2);
										}

										// Shadow items from FXD are placed before the label item
										// in the batch.
										if (barSeries.m_labelStyle.m_shadow != null)
											drawItems.AddRange(barSeries.m_labelStyle.m_shadow.FXD(drawItem));

										drawItems.Add(drawItem);

										// Deferred items go to renderBarLabel at the same index as
										// the four lists filled above.
										if (bExtraRotatedBoxRequired)
										{
											renderBarLabel.Add(drawItems);
										}
										else
										{
											if (barSeries.m_bLimitYToStackSegment)
											{
												if (ylayout == YAxesLayout.Stacked || ylayout == YAxesLayout.Segmented)
												{
													System.Drawing.RectangleF grRect = new System.Drawing.RectangleF(graphSegment.X, yStart, graphSegment.Width, yEnd);
													grRect.Intersect(graphSegment);
													QAB.YB(grRect);
												}
												else
													QAB.YB(graphSegment);
											}
											else
												QAB.YB(graphSegment);

											QAB.WB(drawItems);
										}

										barSeries.m_labelStyle.XDB = rectStored;
									}

									if (bLimiting)
									{
										QAB.YB(rectPreviousEx);
									}
								} //if text length > 0
							} //if label style visible
						} //if bar width is at least 1

					} // valueIx, bar loop

					// This hands back the rectangle read at the start of this series.
					QAB.YB(prevClip);
					Arction.RenderingEngine.DrawData.Dispose(colorBandAreaFill);

					// GEC(false) runs for every gathered series, after its labels.
					barSeries.GEC(false);

				}//for iLabelSetIx

				// Labels that need an extra rotated box are drawn last.
				if (0 < limitingLabelDrawingList.Count)
				{
					// This pass runs after every series on this Y axis has its fills and labels.
					int count = limitingLabelDrawingList.Count;
					for (int i = 0; i < count; i++)
					{
						Arction.Wpf.Charting.SeriesXY.BarSeries barSeries = limitingLabelDrawingList[i];
						// TDC runs only when NB is null. If NB is still null afterwards, yStart
						// and yEnd keep their previous values.
						if(barSeries.NB == null)
							barSeries.TDC(m_viewXY);
						if(barSeries.NB != null)
							barSeries.NB.GetGraphSegmentTopAndHeight(out yStart, out yEnd);

						System.Drawing.RectangleF rectLabelF = limitingLabelFrameList[i];
						List<Arction.RenderingDefinitions.BatchTextDrawItem> drawItems = renderBarLabel[i];
						bool bLimiting = limitingLabelEnabledList[i];
						System.Drawing.RectangleF rectPreviousEx = limitingLabelPreviousClipList[i];


						// The same choice as the first pass: the label rectangle is used,
						// intersected with the series strip for limited Stacked or Segmented
						// layouts, before SKD.
						if (barSeries.m_bLimitYToStackSegment)
						{
							if (ylayout == YAxesLayout.Stacked || ylayout == YAxesLayout.Segmented)
							{
								System.Drawing.RectangleF grRect = new System.Drawing.RectangleF(graphSegment.X, yStart, graphSegment.Width, yEnd);
								grRect.Intersect(rectLabelF);
								QAB.YB(grRect);
							}
							else
								QAB.YB(rectLabelF);
						}
						else
							QAB.YB(rectLabelF);

						SKD(rectLabelF, new PointFloat(0.5f, 0.5f), barSeries.m_labelStyle.m_fill, !barSeries.m_labelStyle.m_bOutside, m_viewXY.XCC, barSeries.m_labelStyle.m_dAngle, barSeries.m_labelStyle.m_border.m_style, barSeries.m_labelStyle.m_border.m_fWidth, barSeries.m_labelStyle.m_border.m_color1, barSeries.m_labelStyle.m_border.m_color2);
						// Before WB, the rectangle switches back to the graph, or to the series
						// strip within it.
						if (barSeries.m_bLimitYToStackSegment)
						{
							if (ylayout == YAxesLayout.Stacked || ylayout == YAxesLayout.Segmented)
							{
								System.Drawing.RectangleF grRect = new System.Drawing.RectangleF(graphSegment.X, yStart, graphSegment.Width, yEnd);
								grRect.Intersect(graphSegment);
								QAB.YB(grRect);
							}
							else
								QAB.YB(graphSegment);
						}
						else
							QAB.YB(graphSegment);

						QAB.WB(drawItems);

						// rectPreviousEx was read during the first pass, when the label was
						// measured.
						if (bLimiting)
						{
							QAB.YB(rectPreviousEx);
						}
					}
				}
			}
		}
	}
	#endregion ---------- Chart ----------
}
