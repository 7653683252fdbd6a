/*
 * Draws the XY view's constant lines, bands and annotations for one X axis or axis area through
 * the GN calls. RenderConstantLines and RenderBands walk the view's lists and skip items that are
 * hidden, bound to another axis or out of range. Each item is drawn only in the layer pass that
 * matches its behind flag, and values are turned into pixel positions. When an X axis assignment
 * exists, the far edge of a line or band is kept in BDB and used as the near edge on the next call
 * unless ADB is set. RenderAnnotation prepares an annotation's geometry and draws its shadow,
 * arrow parts, fill and border, then passes its text to RenderAnnotationText. RenderBands and
 * RenderAnnotation read GN.XB on entry and give that rectangle back to GN.YB before they return.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Arction.WinForms.Charting.Annotations;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.SeriesXY;
using Arction.RenderingDefinitions;
using A;

namespace Arction.WinForms.Charting
{
	/// <summary>
	/// Chart control.
	/// </summary>
	public sealed partial class LightningChartUltimate : System.Windows.Forms.UserControl, IChartNode
	{
		#region INTERNAL METHODS

		#region RENDERING ENGINE RELATED STUFF

		/// <summary>
		/// Draws each visible constant line that has both axis indices set and whose DP is xAxis,
		/// as a two-point horizontal line at the pixel Y of m_dValue. A line whose axes fail RND or
		/// SND makes the method throw ChartException, which stops the rest of the list.
		/// </summary>
		private void RenderConstantLines(AxisX xAxis, global::A.LB layer, Rectangle graphBounds)
		{
			// A null or empty list returns at once, before any GN call.
			if (m_viewXY.m_listConstantLineSeries == null || m_viewXY.m_listConstantLineSeries.Count < 1)
			{
				return;
			}

			float segmentTop = 0f;
			float segmentHeight = 0f;
			float lineY;
			bool under = false;
			// Layered is used when there is no axis layout; only Stacked and Segmented later
			// narrow the drawing rectangle to the Y axis segment.
			YAxesLayout yAxesLayout = YAxesLayout.Layered;

			if (m_viewXY.m_axisLayout != null)
			{
				yAxesLayout = m_viewXY.m_axisLayout.m_YAxesLayout;
			}

			foreach (ConstantLine cl in m_viewXY.m_listConstantLineSeries)
			{
				// Negative axis indices or a hidden line skip the line without any check or throw.
				if (cl.m_iAssignXAxisIndex >= 0 && cl.m_iAssignYAxisIndex >= 0 && cl.m_bVisible)
				{
					// YEC runs only when PAE reports false, and it runs before the RND and SND
					// checks below.
					if (!cl.PAE(m_viewXY))
					{
						cl.YEC(m_viewXY);
					}

					if (!m_viewXY.RND(cl))
					{
						throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, global::A.HM.C(27088), false);
					}

					if (cl.DP == xAxis)
					{
						if (!m_viewXY.SND(cl))
						{
							throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, global::A.HM.C(27211), false);
						}

						AxisY yAxis = cl.EP;
						yAxis.GetGraphSegmentTopAndHeight(out segmentTop, out segmentHeight);

						bool renderOnThisLayer;

						// A line with m_bIsBehind set is drawn only in the pass where layer equals
						// default(LB), and any other line only in the LB.C pass, so each line is
						// drawn in one pass at most.
						if (cl.m_bIsBehind && layer == default(global::A.LB))
						{
							renderOnThisLayer = true;
						}
						else
						{
							renderOnThisLayer = !cl.m_bIsBehind && layer == global::A.LB.C;
						}

						if (renderOnThisLayer)
						{
							// TAE may set under to true, and then the line is skipped for this
							// pass.
							cl.TAE(ref under);

							if (!under)
							{
								float gap = -1f;
								bool reversed = xAxis.m_bReversed;

								if (global::A.FE.O(xAxis.VYB, null) && 0 <= xAxis.VYB.I)
								{
									gap = xAxis.DZB[xAxis.VYB.I].m_fGap;
								}

								// These default ends lie one line width outside 0 and au, but the
								// clamp to NDB further down pulls them inside whenever ADB is
								// false. Example: width 2 and au 800 give -2..802 before the
								// clamp.
								float lineStartX = -cl.m_lineStyle.m_fWidth;
								float lineEndX = au + cl.m_lineStyle.m_fWidth;
								global::A.CL lineData = null;

								//Compute the Line Y position in pixels.
								lineY = yAxis.PJE(cl.m_dValue, segmentTop, segmentHeight);

								// With an assignment, the far edge comes from VYB.J plus or minus
								// gap and is saved in BDB. The near edge reuses the BDB saved by
								// the previous call unless ADB is set. Example, not reversed:
								// J.Right 400 and gap 5 give lineEndX 405 and BDB 405, so a later
								// call with ADB false starts at 405.
								if (global::A.FE.O(xAxis.VYB, null))
								{
									if (reversed)
									{
										if (!cl.ADB)
										{
											lineEndX = cl.BDB;
										}

										lineStartX = (int)(xAxis.VYB.J.Left - gap);
										cl.BDB = lineStartX;
									}
									else
									{
										if (!cl.ADB)
										{
											lineStartX = cl.BDB;
										}

										lineEndX = xAxis.VYB.J.Right + gap;
										cl.BDB = (int)lineEndX;
									}
								}

								// NDB spans DP.MYB horizontally and one line width vertically,
								// centred on lineY. Example: lineY 100 and width 3 give Y
								// (int)98.5 = 98 and height 3.
								cl.NDB = new Rectangle(cl.DP.MYB.X, (int)(lineY - cl.m_lineStyle.m_fWidth / 2f), cl.DP.MYB.Width, (int)cl.m_lineStyle.m_fWidth);

								// When ADB is set, the near end snaps to the NDB edge and the far
								// end is left unclamped. Otherwise both ends are clamped into NDB.
								if (cl.ADB)
								{
									cl.ADB = false;

									if (reversed)
									{
										lineEndX = cl.NDB.Right;
									}
									else
									{
										lineStartX = cl.NDB.X;
									}
								}
								else
								{
									if (lineStartX < cl.NDB.X)
									{
										lineStartX = cl.NDB.X;
									}

									if (cl.NDB.Right < lineEndX)
									{
										lineEndX = cl.NDB.Right;
									}
								}

								//Test the highlight.
								if (cl.IsHighlighted())
								{
									Color highlightColor = DefaultColors.SimpleHighlightGradient;
									float borderWidthHighlight = 0f;

									// Both highlight styles set AB and widen the line by 2. Blink
									// takes its colour from ad and increments ar, and the other
									// style uses SimpleHighlightGradient. That colour is then
									// blended with the line colour through CalculateGradient.
									if (cl.m_mouseHighlight == MouseOverHighlight.Blink)
									{
										cl.AB = true;
										highlightColor = ad;
										ar++;

										borderWidthHighlight = 2f;
									}
									else
									{
										cl.AB = true;
										highlightColor = DefaultColors.SimpleHighlightGradient;

										borderWidthHighlight = 2f;
									}

									Arction.RenderingDefinitions.PointFloat[] points = new Arction.RenderingDefinitions.PointFloat[2];
									points[0] = new Arction.RenderingDefinitions.PointFloat(lineStartX, lineY);
									points[1] = new Arction.RenderingDefinitions.PointFloat(lineEndX, lineY);

									lineData = GN.SB(points, false, cl.m_lineStyle.m_fWidth + borderWidthHighlight, cl.m_lineStyle.m_enumPattern, cl.m_lineStyle.m_iPatternScale, cl.m_lineStyle.m_enumAntiAliasing,
										ExtensionsClass.CalculateGradient(cl.m_lineStyle.m_color, highlightColor, 50d).ToArgb(), (LineJointMitering)cl.m_lineStyle.KO, true, false);
								}
								else
								{
									cl.AB = false;

									Arction.RenderingDefinitions.PointFloat[] points = new Arction.RenderingDefinitions.PointFloat[2];
									points[0] = new Arction.RenderingDefinitions.PointFloat(lineStartX, lineY);
									points[1] = new Arction.RenderingDefinitions.PointFloat(lineEndX, lineY);

									lineData = GN.SB(points, false, cl.m_lineStyle.m_fWidth, cl.m_lineStyle.m_enumPattern, cl.m_lineStyle.m_iPatternScale, cl.m_lineStyle.m_enumAntiAliasing,
										cl.m_lineStyle.m_color.ToArgb(), (LineJointMitering)cl.m_lineStyle.KO, true, false);
								}

								//Create a clipping rect for the line.
								RectangleF graphRect = graphBounds;
								// The rectangle keeps the vertical extent of graphBounds but takes
								// the line's clamped horizontal extent.
								graphRect.X = lineStartX;
								graphRect.Width = lineEndX - lineStartX;
								cl.ADB = false;

								// The rectangle is cut to the Y axis segment only when
								// m_bLimitYToStackSegment is set and the layout is Stacked or
								// Segmented. In every other case the whole graphRect goes to
								// GN.YB.
								if (cl.m_bLimitYToStackSegment)
								{
									if (yAxesLayout == YAxesLayout.Stacked || yAxesLayout == YAxesLayout.Segmented)
									{
										RectangleF recL = new RectangleF(graphRect.Left, segmentTop, graphRect.Width, segmentHeight);
										recL.Intersect(graphBounds);
										GN.YB(recL);
									}
									else
									{
										GN.YB(graphRect);
									}
								}
								else
								{
									GN.YB(graphRect);
								}

								// With XJB set, the image data from MBD is drawn between KB and LB
								// after JB(graphRect), and NB follows the line draw. The image
								// data is disposed right after MB.
								if (cl.XJB != null)
								{
									GN.KB();
									GN.JB(graphRect);
									global::A.CL imageData = MBD(cl, xAxis.m_dMinimum, xAxis.m_dMaximum, segmentTop, segmentHeight);
									GN.MB(imageData);
									GN.LB();
									Arction.RenderingEngine.DrawData.Dispose(imageData);
								}

								GN.HB(lineData, true);

								if (cl.XJB != null)
								{
									GN.NB();
								}

								// The line data is made anew for each line, so it is disposed
								// here, and LDB is disposed and set to null.
								lineData.Dispose();
								Arction.RenderingEngine.DrawData.DisposeAndNull(ref cl.LDB);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Draws each visible band that passes the axis and range tests: YAxis binding gives a
		/// horizontal rectangle and XAxis binding a vertical one, in the layer chosen by
		/// m_bIsBehind. minimum and maximum are the X range being drawn. areaIndex 0 selects RYB.A,
		/// RYB.F and MYB; any other value selects RYB.C, RYB.H and NYB. An assignmentIndex below
		/// zero means no assignment is used.
		/// </summary>
		private void RenderBands(AxisX xAxis, global::A.LB layer, double minimum, double maximum, int areaIndex, Rectangle graphBounds, int assignmentIndex = -1)
		{
			float segmentTop;
			float segmentHeight;
			float startValue;
			float endValue;
			// The rectangle read here is passed back to GN.YB at the very end, and every continue
			// below still reaches that point.
			RectangleF previousClipRect = GN.XB();
			global::A.FE assignment = null;

			// The assignment comes from RYB.A for area 0 and from RYB.C otherwise; with the
			// default -1 it stays null.
			if (0 <= assignmentIndex)
			{
				if (areaIndex == 0)
				{
					assignment = xAxis.RYB.A[assignmentIndex];
				}
				else
				{
					assignment = xAxis.RYB.C[assignmentIndex];
				}
			}

			YAxesLayout yAxesLayout = YAxesLayout.Layered;

			if (m_viewXY.m_axisLayout != null)
			{
				yAxesLayout = m_viewXY.m_axisLayout.m_YAxesLayout;
			}

			if (m_viewXY.m_listBands != null)
			{
				//Iterate registered Bands.
				foreach (Band band in m_viewXY.m_listBands)
				{
					if (band.m_bVisible)
					{
						// YEC runs only when the axis that the binding needs is still null.
						if ((band.DP == null && band.m_enumBinding == AxisBinding.XAxis) ||
							 (band.EP == null && band.m_enumBinding == AxisBinding.YAxis))
						{
							band.YEC(m_viewXY);
						}

						// An X-bound band that fails RND throws ChartException, which ends the
						// whole band loop.
						if (band.m_enumBinding == AxisBinding.XAxis && !m_viewXY.RND(band))
						{
							throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, global::A.HM.C(27334), false);
						}

						// Begin and end are swapped when given in reverse, so the range tests
						// below always see begin <= end. Example: begin 10 and end 2 are tested as
						// 2..10. Pixel positions are still computed from the stored values and
						// sorted afterwards.
						double valueBegin = band.m_dValueBegin;
						double valueEnd = band.m_dValueEnd;

						//Lets support wrong way drawing also (valueEnd smaller than valueBegin),
						if (band.m_dValueEnd < band.m_dValueBegin)
						{
							valueBegin = band.m_dValueEnd;
							valueEnd = band.m_dValueBegin;
						}

						// An X-bound band goes on only when it belongs to xAxis and its range
						// overlaps minimum..maximum. Example: range 0..100 and band 120..150 give
						// maximum < valueBegin, so the band is skipped. Bands with any other
						// binding pass this test.
						if (band.m_enumBinding != AxisBinding.XAxis ||
							(band.DP == xAxis && !(maximum < valueBegin) && !(valueEnd < minimum)))
						{
							if (band.m_enumBinding == AxisBinding.YAxis && !m_viewXY.SND(band))
							{
								throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, global::A.HM.C(27395), false);
							}

							AxisY yAxis = band.EP;

							// A Y-bound band must overlap its Y axis range in the same way; any
							// other binding passes.
							if (band.m_enumBinding != AxisBinding.YAxis ||
								(band.EP == yAxis && !(yAxis.m_dMaximum < valueBegin) && !(valueEnd < yAxis.m_dMinimum)))
							{
								// TAE may set under, and then nothing is drawn or restored for the
								// band in this pass.
								bool under = false;
								band.TAE(ref under);

								if (!under)
								{
									Rectangle limitRect;

									// X-bound bands are limited to graphBounds, while other bands
									// use the view's AU rectangle.
									if (band.m_enumBinding == AxisBinding.XAxis)
									{
										limitRect = graphBounds;
									}
									else
									{
										limitRect = m_viewXY.AU;
									}

									// The segment is used only when a Y axis exists,
									// m_bLimitYToStackSegment is set and the layout is Stacked or
									// Segmented. Otherwise the whole limit rectangle is passed.
									if (yAxis != null && band.m_bLimitYToStackSegment)
									{
										float stackTop;
										yAxis.GetGraphSegmentTopAndHeight(out stackTop, out segmentHeight);

										if (yAxesLayout == YAxesLayout.Stacked || yAxesLayout == YAxesLayout.Segmented)
										{
											RectangleF segmentRect = new RectangleF(m_viewXY.AU.Left, stackTop, m_viewXY.AU.Width, segmentHeight);
											segmentRect.Intersect(limitRect);
											GN.YB(segmentRect);
										}
										else
										{
											GN.YB((RectangleF)limitRect);
										}
									}
									else
									{
										GN.YB((RectangleF)limitRect);
									}

									// These three colours are written back to the fill on both
									// X-band skip paths and when LO is Drag.
									Color fillColor = band.m_fill.m_color;
									Color fillGradientColor = band.m_fill.m_colorGradient;
									Color imageTintColor = band.m_fill.m_bitmapFill.m_imageTintColor;

									//Y axis.
									//Render range bands as horizontal rectangles, when enum AxisBinding is set to YAxis.
									if (band.m_enumBinding == AxisBinding.YAxis)
									{
										bool render = false;

										// The layer test is the same as for constant lines: bands
										// behind the series are drawn with default(LB) and the
										// others with LB.C.
										if (band.m_bIsBehind && layer == default(global::A.LB))
										{
											render = true;
										}
										else if (!band.m_bIsBehind && layer == global::A.LB.C)
										{
											render = true;
										}

										if (render)
										{
											band.EP.GetGraphSegmentTopAndHeight(out segmentTop, out segmentHeight);

											float positionBeginInPixels = yAxis.PJE(band.m_dValueBegin, segmentTop, segmentHeight);
											float positionEndInPixels = yAxis.PJE(band.m_dValueEnd, segmentTop, segmentHeight);

											// The two pixel ends are sorted so startValue is the
											// smaller one, then rounded to whole pixels.
											if (positionBeginInPixels > positionEndInPixels)
											{
												endValue = positionBeginInPixels;
												startValue = positionEndInPixels;
											}
											else
											{
												startValue = positionBeginInPixels;
												endValue = positionEndInPixels;
											}

											startValue = MathRoutines.RoundToInt(startValue);
											endValue = MathRoutines.RoundToInt(endValue);

											// Without an assignment these margins are unused,
											// because the rectangle below is built from az, aw and
											// ba.
											float graphMarginLeft = areaIndex == 0 ? xAxis.MYB.Left : xAxis.NYB.Left;
											float graphMarginRight = areaIndex == 0 ? xAxis.MYB.Right : xAxis.NYB.Right;

											bool reversed = xAxis.m_bReversed;
											// The border width is truncated and then 1 is added.
											// Example: 2.7 becomes 3.
											float borderWidth = (int)band.m_fBorderWidth + 1f;

											RectangleF bandRect;
											float gap = -1f;

											// Same BDB and ADB chaining as for constant lines,
											// except that the reversed left edge is moved a
											// further 0.5 pixel left.
											if (global::A.FE.O(assignment, null))
											{
												if (0 <= assignment.I)
												{
													gap = xAxis.DZB[assignment.I].m_fGap;
												}

												if (reversed)
												{
													if (!band.ADB)
													{
														graphMarginRight = band.BDB;
													}

													graphMarginLeft = xAxis.VYB.J.Left - gap - 0.5f;
													band.BDB = (int)graphMarginLeft;
												}
												else
												{
													if (!band.ADB)
													{
														graphMarginLeft = band.BDB;
													}

													graphMarginRight = xAxis.VYB.J.Right + gap;
													band.BDB = (int)graphMarginRight;
												}

												// One pixel is added to the height, so a band whose
												// ends round to the same pixel is still one pixel
												// tall. Example: start 100 and end 100 give height
												// 1.
												bandRect = new RectangleF(graphMarginLeft, startValue, graphMarginRight - graphMarginLeft, endValue - startValue + 1f);
											}
											else
											{
												// Without an assignment, the rectangle reaches
												// borderWidth past az on the left and has width aw -
												// ba - az plus two border widths.
												bandRect = new RectangleF(az - borderWidth, startValue, aw - ba - az + 2f * borderWidth, endValue - startValue + 1f);
											}

											band.ADB = false;

											// UCB is inset by one pixel on each side of the
											// az..aw-ba span, and it is cut to AU only when both
											// the locator and the title allow automatic placement.
											band.UCB = new RectangleF(az + 1, startValue, aw - ba - az - 2, endValue - startValue + 1f);

											if (m_viewXY.m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement && band.m_title.m_bAutoPlacement)
											{
												band.UCB.Intersect(m_viewXY.AU);
											}

											// The rectangle handed to BBD is built from UCB's
											// horizontal span and the band's pixel rows and cut to
											// AU. bandRect is only the rectangle passed to GN.YB.
											RectangleF bandTitleRect;
											bandTitleRect = new RectangleF();
											bandTitleRect.X = band.UCB.X;
											bandTitleRect.Y = startValue;
											bandTitleRect.Width = band.UCB.Width;
											bandTitleRect.Height = endValue - startValue + 1f;

											bandTitleRect.Intersect(m_viewXY.AU);

											List<RectangleF> rectList = new List<RectangleF>();
											rectList.Add(bandTitleRect);
											List<Fill> fillList = new List<Fill>();
											fillList.Add(band.m_fill);

											//Set drawing area.
											GN.YB(bandRect);

											// With XJB set, the image from MBD is drawn onto a
											// white canvas of size au by at between KB and LB.
											// Both are disposed at once, and GN.KB is called again
											// after the title.
											bool foreignImage = band.XJB != null;

											if (foreignImage)
											{
												global::A.CL imageData = MBD(band, minimum, maximum, segmentTop, segmentHeight);
												global::A.CL canvas = GN.VB(new RectangleF(0f, 0f, au, at), 0d, Color.White, Color.White, 0d);

												GN.KB();
												GN.IB(canvas);
												GN.MB(imageData);
												GN.LB();
												Arction.RenderingEngine.DrawData.Dispose(imageData);
												Arction.RenderingEngine.DrawData.Dispose(canvas);
											}

											BBD(rectList, fillList, 0, band.m_fBorderWidth, band.m_colorBorder, foreignImage);

											// A hidden title is still passed to MJD, as it is on
											// every other path where the band is drawn without its
											// title.
											if (band.m_title.m_bVisible)
											{
												GBD(band, graphBounds);
											}
											else
											{
												m_viewXY.m_autoLabelLocator.MJD(band.m_title);
											}

											if (foreignImage)
											{
												GN.KB();
											}

											//Restore clipping rect.
											GN.YB((RectangleF)graphBounds);
										}
									}
									else if (band.m_enumBinding == AxisBinding.XAxis)
									{
										bool render = false;

										if (band.m_bIsBehind && layer == default(global::A.LB))
										{
											render = true;
										}
										else if (!band.m_bIsBehind && layer == global::A.LB.C)
										{
											render = true;
										}

										if (render)
										{
											// The axis info for the area supplies the axis
											// minimum. By default the pixel span runs from GM to
											// au - IM, with length au - GM - IM.
											global::A.EE axisInfo;

											if (areaIndex == 0)
											{
												axisInfo = xAxis.RYB.F;
											}
											else
											{
												axisInfo = xAxis.RYB.H;
											}

											double axisMinimum = axisInfo.I;
											int length = au - GM - IM;
											float pixelStart = GM;
											float pixelEnd = au - IM;

											// An assignment narrows the span to start at J.Left.
											// Example: pixelEnd 780 and J.Right 400 give
											// (int)400.5 = 400 as the end, and length then becomes
											// 400 - (int)J.Left.
											if (global::A.FE.O(assignment, null))
											{
												pixelStart = (int)assignment.J.Left;
												pixelEnd = (int)(pixelEnd < assignment.J.Right ? pixelEnd : assignment.J.Right + 0.5f);
												length = (int)(pixelEnd - pixelStart);
											}

											// Both band ends go through LLE with the same range
											// arguments; the results are rounded and sorted so
											// startValue <= endValue.
											float positionBeginInPixelsX = (float)xAxis.LLE(minimum, xAxis.SIE(minimum), xAxis.SIE(maximum), band.m_dValueBegin, axisMinimum, length, pixelStart, pixelEnd);
											float positionEndInPixelsX = (float)xAxis.LLE(minimum, xAxis.SIE(minimum), xAxis.SIE(maximum), band.m_dValueEnd, axisMinimum, length, pixelStart, pixelEnd);

											positionBeginInPixelsX = MathRoutines.RoundToInt(positionBeginInPixelsX);
											positionEndInPixelsX = MathRoutines.RoundToInt(positionEndInPixelsX);

											if (positionEndInPixelsX > positionBeginInPixelsX)
											{
												endValue = positionEndInPixelsX;
												startValue = positionBeginInPixelsX;
											}
											else
											{
												startValue = positionEndInPixelsX;
												endValue = positionBeginInPixelsX;
											}

											// A band lying wholly left of m_iMarginLeft or right
											// of au - m_iMarginRight is dropped: its title goes to
											// MJD, its colours are written back, and it adds
											// nothing to SCB or TCB.
											if (endValue < m_viewXY.m_iMarginLeft || au - m_viewXY.m_iMarginRight < startValue)
											{
												//Custom axis band not fitting into current graph while clipping.
												m_viewXY.m_autoLabelLocator.MJD(band.m_title);

												band.m_fill.m_color = fillColor;
												band.m_fill.m_colorGradient = fillGradientColor;
												band.m_fill.m_bitmapFill.m_imageTintColor = imageTintColor;

												continue;
											}

											float borderWidth = band.m_fBorderWidth;

											// The rectangle covers the band's pixel columns with
											// 0.5 added to the width, and the AU height extended
											// by the border width at top and bottom.
											RectangleF bandRect = new RectangleF(startValue, m_viewXY.AU.Top - borderWidth, endValue - startValue + 0.5f, m_viewXY.AU.Height + borderWidth * 2f);

											// This intersection serves only the emptiness test
											// below. Example: a band at 810..850 with graphBounds
											// ending at 800 gets a width of zero or less and is
											// dropped.
											if (m_viewXY.m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement && band.m_title.m_bAutoPlacement)
											{
												bandRect.Intersect(graphBounds);
											}

											if (bandRect.Width <= 0f || bandRect.Height <= 0f)
											{
												//Band not fitting into current xy graph while clipping.
												m_viewXY.m_autoLabelLocator.MJD(band.m_title);

												band.m_fill.m_color = fillColor;
												band.m_fill.m_colorGradient = fillGradientColor;
												band.m_fill.m_bitmapFill.m_imageTintColor = imageTintColor;

												continue;
											}

											// The rectangle is rebuilt without the intersection,
											// so the drawn band keeps its border overhang.
											bandRect = new RectangleF(startValue, m_viewXY.AU.Top - borderWidth, endValue - startValue + 0.5f, m_viewXY.AU.Height + borderWidth * 2f);

											List<RectangleF> rectList = new List<RectangleF>();
											rectList.Add(bandRect);
											List<Fill> fillList = new List<Fill>();
											fillList.Add(band.m_fill);

											bool foreignImage = band.XJB != null;

											if (foreignImage)
											{
												global::A.CL imageData = MBD(band, minimum, maximum, m_viewXY.AU.Top, m_viewXY.AU.Height);
												global::A.CL canvas = GN.VB(new RectangleF(0f, 0f, au, at), 0d, Color.White, Color.White, 0d);

												GN.KB();
												GN.IB(canvas);
												GN.MB(imageData);
												GN.LB();
												Arction.RenderingEngine.DrawData.Dispose(imageData);
												Arction.RenderingEngine.DrawData.Dispose(canvas);
											}

											//Draw the vertical range band rectangle.
											BBD(rectList, fillList, 0, band.m_fBorderWidth, band.m_colorBorder, false);

											// The stored bounds are cut to graphBounds after
											// drawing and appended to SCB for area 0, or to TCB
											// otherwise; this method does not clear either list.
											bandRect.Intersect(graphBounds);

											//Store the band bounds of the X axis area.
											if (areaIndex == 0)
											{
												band.SCB.Add(bandRect);
											}
											else
											{
												band.TCB.Add(bandRect);
											}

											if (band.m_title.m_bVisible)
											{
												GBD(band, graphBounds);
											}
											else
											{
												m_viewXY.m_autoLabelLocator.MJD(band.m_title);
											}

											if (foreignImage)
											{
												GN.KB();
											}
										}
									}

									// While the band is in the Drag mouse state, the colours saved
									// before drawing are written back to its fill.
									if (band.LO == MouseItemBase.ObjectMouseState.Drag)
									{
										band.m_fill.m_color = fillColor;
										band.m_fill.m_colorGradient = fillGradientColor;
										band.m_fill.m_bitmapFill.m_imageTintColor = imageTintColor;
									}
								}
							}
						}
					}
				}
			}

			//Restore clipping rect.
			GN.YB(previousClipRect);
		}

		/// <summary>
		/// Brings the annotation's axes and geometry up to date for this area, narrows the drawing
		/// rectangles by its clip settings, then draws the shadow, arrow, fill, border and text in
		/// that order.
		/// </summary>
		private void RenderAnnotation(double minimum, double maximum, int areaIndex, int renderIndex, Rectangle graphBounds, AnnotationXY annotation, global::A.FE assignment = null)
		{
			// YEC runs when NOE reports false; the text style is then given the annotation, and
			// any missing axis is looked up by its assigned index.
			if (!annotation.NOE(m_viewXY))
			{
				annotation.YEC(m_viewXY);
			}

			if (annotation.m_textStyle != null)
			{
				annotation.m_textStyle.YEC(annotation);
			}

			if (annotation.DP == null)
			{
				annotation.RAE(annotation.m_iAssignXAxisIndex);
			}

			if (annotation.EP == null)
			{
				annotation.QAE(annotation.m_iAssignYAxisIndex);
			}

			// GHC is used only when there is an assignment and the sizing is AxisValuesBoundaries;
			// every other case uses RZD with the X range and area.
			if (global::A.FE.O(assignment, null))
			{
				if (annotation.m_sizing == AnnotationXYSizing.AxisValuesBoundaries)
				{
					annotation.GHC(assignment, areaIndex, true);
				}
				else
				{
					annotation.RZD(minimum, maximum, areaIndex);
				}
			}
			else
			{
				annotation.RZD(minimum, maximum, areaIndex);
			}

			// The page is marked for its engine render data to be made again (HCC, as CreateVectorShapes does).
			annotation.HCC[areaIndex] = true;

			// Clipping to the assignment applies only on area 0 with scroll mode None, when
			// m_bClipOnScaleBreak is set and DP.JLE(areaIndex) is true.
			bool clipToAssignment = false;

			if (annotation.DP != null)
			{
				clipToAssignment = annotation.DP.JLE(areaIndex) && annotation.m_bClipOnScaleBreak && areaIndex == 0 && annotation.DP.m_enumScrollMode == XAxisScrollMode.None;
			}

			// Rectangle is a struct, so arrowClipRect is a separate copy that can be narrowed on
			// its own; both stay at 0,0,aw,av unless m_bRenderBehindAxes is set.
			Rectangle clipRect = new Rectangle(0, 0, aw, av);
			Rectangle arrowClipRect = clipRect;
			RectangleF previousClipRect;

			if (annotation.m_bRenderBehindAxes)
			{
				if (annotation.m_bLimitInsideGraphMargins)
				{
					clipRect = graphBounds;
					arrowClipRect = clipRect;
				}

				// Sweeping mode takes priority over the assignment: the rectangle is cut to MYB or
				// NYB by area, and the arrow uses the same rectangle.
				if (annotation.m_bClipWhenXAxisSweeping && annotation.DP != null && annotation.DP.m_enumScrollMode == XAxisScrollMode.Sweeping)
				{
					if (areaIndex == 0)
					{
						clipRect.Intersect(annotation.DP.MYB);
					}
					else
					{
						clipRect.Intersect(annotation.DP.NYB);
					}

					arrowClipRect = clipRect;
				}
				else if (global::A.FE.O(assignment, null))
				{
					if (clipToAssignment)
					{
						clipRect.Intersect(new Rectangle((int)assignment.J.X, (int)assignment.J.Y, (int)assignment.J.Width, (int)assignment.J.Height));
						arrowClipRect = clipRect;
					}

					// When m_bLimitInsideGraphMargins is set, the arrow rectangle keeps its
					// vertical span but takes the assignment's rounded X and width, widened by gap
					// and moved left by gap when reversed. Example: J.Left 200.4, width 150.6 and
					// gap 5 give X 200 and width 156, or X 195 when reversed.
					if (!annotation.m_bLimitInsideGraphMargins)
					{
						arrowClipRect = clipRect;
					}
					else
					{
						arrowClipRect.X = MathRoutines.RoundToInt(assignment.J.Left);
						arrowClipRect.Width = MathRoutines.RoundToInt(assignment.J.Width);

						if (0 <= assignment.I)
						{
							int gap = MathRoutines.RoundToInt(annotation.DP.DZB[assignment.I].m_fGap);
							arrowClipRect.Width += gap;

							if (annotation.DP.m_bReversed)
							{
								arrowClipRect.X -= gap;
							}
						}
					}
				}
			}

			// The rectangle is read before this method's first GN.YB call, so the value restored
			// at the end is the one the caller had set.
			previousClipRect = GN.XB();

			// The shadow has the size of KDC, is centred on IDC and is moved by the shadow offset.
			// Example: IDC (100,50), KDC 40x20 and offset (3,3) give X 83 and Y 43. The FCC draw
			// happens between KB and LB, and NB follows the fill.
			if (annotation.JEC && annotation.m_shadow.m_bVisible && annotation.FCC != null)
			{
				RectangleF shadowRect = new RectangleF(annotation.IDC.X - annotation.KDC.Width / 2f + annotation.m_shadow.m_offset.m_iX,
					annotation.IDC.Y - annotation.KDC.Height / 2f + annotation.m_shadow.m_offset.m_iY, annotation.KDC.Width, annotation.KDC.Height);

				GN.YB((RectangleF)clipRect);
				GN.KB();
				XAD(annotation.FCC);
				GN.LB();

				Fill shadowFill = new Fill(null);
				shadowFill.m_color = annotation.m_shadow.m_color;
				shadowFill.m_enumGradientFillType = GradientFill.Solid;

				WBD(shadowRect, annotation.MDC, shadowFill, false, RectangleF.Empty, annotation.m_dAngle, BorderType.None, 0f, Color.Transparent, Color.Transparent);
				GN.NB();
				shadowFill.Dispose();
			}

			// BCC and CCC are drawn only when ACC exists, and all three use the arrow rectangle.
			if (annotation.ACC != null)
			{
				GN.YB((RectangleF)arrowClipRect);
				GN.HB(annotation.ACC);

				if (annotation.BCC != null)
				{
					GN.HB(annotation.BCC);
				}

				if (annotation.CCC != null)
				{
					GN.HB(annotation.CCC);
				}
			}

			// The fill, border and text that follow use clipRect and not the arrow rectangle.
			GN.YB((RectangleF)clipRect);

			// JEC gates the fill, the DCC border and the text; the arrow drawn above does not
			// depend on it.
			if (annotation.JEC)
			{
				if (annotation.ECC != null)
				{
					GN.KB();
					XAD(annotation.ECC);
					GN.LB();

					RectangleF fillRect = new RectangleF(annotation.IDC.X - annotation.KDC.Width / 2f, annotation.IDC.Y - annotation.KDC.Height / 2f, annotation.KDC.Width, annotation.KDC.Height);
					WBD(fillRect, annotation.MDC, annotation.m_fill, false, (RectangleF)clipRect, annotation.m_dAngle, BorderType.None, 0f, Color.Transparent, Color.Transparent);
				}

				if (annotation.DCC != null)
				{
					GN.HB(annotation.DCC, true);
				}

				if (annotation.m_textStyle.m_bVisible)
				{
					RenderAnnotationText(annotation, annotation.XCC, annotation.ZCC);
				}
			}

			// The measured text rectangle is cleared after each draw, and RenderAnnotationText
			// reads it only after its own OOE(true) call.
			annotation.m_rectTextMeasured = RectangleF.Empty;

			//Restore clipping rect.
			GN.YB(previousClipRect);
		}

		/// <summary>
		/// Lays out the annotation's rows around a centre taken from location, alignment and the
		/// measured text size. It draws every shadow row first and then the text rows, either at
		/// once through GN.EC or as batch items added to TDC when m_bLayerGrouping is set.
		/// </summary>
		private void RenderAnnotationText(AnnotationXY annotation, PointFloat location, PointFloat alignment)
		{
			Arction.RenderingDefinitions.PointFloat anchorPoint = new Arction.RenderingDefinitions.PointFloat((int)location.X, (int)location.Y);
			Font font = annotation.m_textStyle.m_font;
			// OOE(true) must run before m_rectTextMeasured is read on the next line, since
			// RenderAnnotation leaves that rectangle empty.
			annotation.OOE(true);

			Arction.RenderingDefinitions.PointFloat textPoint;
			Arction.RenderingDefinitions.BatchTextDrawItem batchItem;
			RectangleF measuredRect = annotation.m_rectTextMeasured;
			// The centre is moved from the anchor by the measured size times 0.5 minus the
			// alignment. Example: a measured size of 80x20 with alignment (0,0) moves it by
			// (40,10), while (0.5,0.5) keeps it on the anchor.
			PointFloat offset = new PointFloat(measuredRect.Width * (0.5f - alignment.X), measuredRect.Height * (0.5f - alignment.Y));

			float centerX = anchorPoint.X + MathRoutines.RoundToInt(offset.X);
			float centerY = anchorPoint.Y + MathRoutines.RoundToInt(offset.Y);
			float halfWidth = measuredRect.Width / 2f;
			float left = centerX - halfWidth;
			float right = centerX + halfWidth;

			Arction.RenderingDefinitions.PointFloat textAnchor = new Arction.RenderingDefinitions.PointFloat(0.5f, 0.5f);
			float angleRadians = SharpDX.MathUtil.DegreesToRadians((float)annotation.m_dAngle);

			RectangleF rowRect = new RectangleF();
			// Rows start at the top of the measured block, and the first row adds half a row
			// height so each textPoint is a row centre. Example: centre Y 100, height 40 and row
			// height 20 give rows at 90 and 110.
			float rowY = centerY - measuredRect.Height / 2f;

			// A row count of zero or less draws nothing.
			if (0 < annotation.m_iRowCount)
			{
				rowRect.Height = annotation.m_fRowHeight;

				//Shadows first, under the text.
				if (annotation.m_textStyle.m_shadow.m_style != TextShadowStyle.Off)
				{
					for (int row = 0; row < annotation.m_iRowCount; row++)
					{
						string rowText = annotation.m_sRowStrings[row];
						rowRect.Width = annotation.m_fRowWidths[row];

						if (row == 0)
						{
							rowY += rowRect.Height / 2f;
						}

						float rowX;

						// Left alignment lines each row's left edge up with the block's left edge,
						// Right lines up right edges, and any other value centres the row.
						if (annotation.m_textStyle.m_textAlignmentMultiLine == AlignmentHorizontal.Left)
						{
							rowX = left + rowRect.Width / 2f;
						}
						else if (annotation.m_textStyle.m_textAlignmentMultiLine == AlignmentHorizontal.Right)
						{
							rowX = right - rowRect.Width / 2f;
						}
						else
						{
							rowX = centerX;
						}

						textPoint = new Arction.RenderingDefinitions.PointFloat(rowX, rowY);
						rowY += rowRect.Height;

						// The call is made only when the angle is not a whole multiple of 360; for
						// example 360 or -720 skip it.
						if (annotation.m_dAngle % 360d != 0d)
						{
							AxisRoundBase.RJE(anchorPoint, ref textPoint, (double)angleRadians);
						}

						TextShadow shadow = annotation.m_textStyle.m_shadow;

						// The shadow rectangle is a copy, because it is passed by ref and must not
						// change rowRect for later rows.
						if (shadow.m_style == TextShadowStyle.DropShadow)
						{
							Arction.RenderingDefinitions.PointFloat shadowPoint = new Arction.RenderingDefinitions.PointFloat(textPoint.X + shadow.m_offset.m_iX, textPoint.Y + shadow.m_offset.m_iY);
							RectangleF shadowRect = new RectangleF(rowRect.Location, rowRect.Size);

							if (annotation.m_bLayerGrouping)
							{
								batchItem = new Arction.RenderingDefinitions.BatchTextDrawItem(annotation, null, rowText, shadowPoint, font, shadow.m_color,
									Arction.RenderingDefinitions.Alignment.Center, Arction.RenderingDefinitions.Alignment.Center, annotation.m_dAngle, ref shadowRect);
								batchItem.m_pnAnchor = textAnchor;
								annotation.TDC.Add(batchItem);
							}
							else
							{
								GN.EC(rowText, shadowPoint, textAnchor, font, shadow.m_color, annotation.m_dAngle, ref shadowRect);
							}
						}
						else if (shadow.m_style == TextShadowStyle.HighContrast)
						{
							// These pairs give every one-pixel step around the point except (0,0),
							// so the contrast colour is drawn eight times around each row.
							int[] offsetsX = new int[] { 1, 1, 1, 0, -1, -1, -1, 0 };
							int[] offsetsY = new int[] { -1, 0, 1, 1, 1, 0, -1, -1 };

							for (int direction = 0; direction < 8; direction++)
							{
								RectangleF contrastRect = new RectangleF(rowRect.Location, rowRect.Size);
								Arction.RenderingDefinitions.PointFloat contrastPoint = new Arction.RenderingDefinitions.PointFloat(textPoint.X + offsetsX[direction], textPoint.Y + offsetsY[direction]);

								if (annotation.m_bLayerGrouping)
								{
									batchItem = new Arction.RenderingDefinitions.BatchTextDrawItem(annotation, null, rowText, contrastPoint, font, shadow.m_contrastColor,
										Arction.RenderingDefinitions.Alignment.Center, Arction.RenderingDefinitions.Alignment.Center, annotation.m_dAngle, ref contrastRect);
									batchItem.m_pnAnchor = textAnchor;
									annotation.TDC.Add(batchItem);
								}
								else
								{
									GN.EC(rowText, contrastPoint, textAnchor, font, shadow.m_contrastColor, annotation.m_dAngle, ref contrastRect);
								}
							}
						}
					}

					// The Y position is reset so the text pass lays out rows from the same top as
					// the shadow pass.
					rowY = centerY - measuredRect.Height / 2f;
				}

				for (int row = 0; row < annotation.m_iRowCount; row++)
				{
					string rowText = annotation.m_sRowStrings[row];
					rowRect.Width = annotation.m_fRowWidths[row];

					if (row == 0)
					{
						rowY += rowRect.Height / 2f;
					}

					float rowX;

					if (annotation.m_textStyle.m_textAlignmentMultiLine == AlignmentHorizontal.Left)
					{
						rowX = left + rowRect.Width / 2f;
					}
					else if (annotation.m_textStyle.m_textAlignmentMultiLine == AlignmentHorizontal.Right)
					{
						rowX = right - rowRect.Width / 2f;
					}
					else
					{
						rowX = centerX;
					}

					textPoint = new Arction.RenderingDefinitions.PointFloat(rowX, rowY);
					rowY += rowRect.Height;

					// Blank or whitespace rows are not drawn but still take up their row height,
					// because rowY was already moved on above.
					if (!string.IsNullOrWhiteSpace(rowText))
					{
						if (annotation.m_dAngle % 360d != 0d)
						{
							AxisRoundBase.RJE(anchorPoint, ref textPoint, (double)angleRadians);
						}

						if (annotation.m_bLayerGrouping)
						{
							batchItem = new Arction.RenderingDefinitions.BatchTextDrawItem(annotation, null, rowText, textPoint, font, annotation.m_textStyle.m_color,
								Arction.RenderingDefinitions.Alignment.Center, Arction.RenderingDefinitions.Alignment.Center, annotation.m_dAngle, ref rowRect);
							batchItem.m_pnAnchor = textAnchor;
							annotation.TDC.Add(batchItem);
						}
						else
						{
							GN.EC(rowText, textPoint, textAnchor, font, annotation.m_textStyle.m_color, annotation.m_dAngle, ref rowRect);
						}
					}
				}
			}
		}

		#endregion

		#endregion
	}
}
