/*
 * Draws three kinds of XY view decorations, constant lines, bands and annotations, through the
 * renderer in wtenx for one X axis (axisIndex 0 or the other) and, for lines and bands, one layer
 * pass. Each routine skips invisible or unassigned items and maps values to pixels with the Y axis
 * tgprl or the X axis cuikf. It sets a clip rectangle with qpnif, can build a mask region between
 * a qpnhl or qpnjd call and qpnhm, draws, and then disposes the draw data it created. Lines and
 * bands are drawn only in the pass that matches their m_bIsBehind flag: cajox when behind, cajoe
 * otherwise. RenderBands and RenderAnnotation read the renderer's clip with qpnie at entry and put
 * it back before returning.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Arction.Wpf.Charting.Annotations;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.Views.ViewXY;
using Arction.Wpf.Charting.SeriesXY;
using RectD = Arction.RenderingDefinitions.RectangleRD;
using PointD = Arction.RenderingDefinitions.PointFloat;
using SizeD = Arction.RenderingDefinitions.SizeFloat;
using ColorD = Arction.RenderingDefinitions.ColorRD;
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting
{
	public sealed partial class LightningChart : ContentControl, IWeakEventListener, IChartNode, IChartNodeInt, IDisposable
	{
		/// <summary>
		/// Draws each visible ConstantLine bound to axisX as a horizontal stroke at the pixel row
		/// of m_dValue. It throws ChartException when tfaei or tfaej reject the line's axis
		/// assignment. The stroke runs across the whole plot width, and the clip rectangle built
		/// below limits it to left..right.
		/// </summary>
		private void RenderConstantLines(AxisX axisX, fxpkc layer, Int32 axisIndex, RenderingDefinitions.RectangleRD graphRect)
		{
			// A null or empty list returns before any renderer state is touched.
			if (this.m_viewXY.m_listConstantLineSeries == null || this.m_viewXY.m_listConstantLineSeries.Count < 1)
				return;

			float segmentTop = 0.0f;
			float segmentHeight = 0.0f;
			float lineY;
			// skipRendering is declared once and passed by ref to ompas for every line, and ompas
			// decides whether that line is drawn.
			bool skipRendering = false;

			// Layered is the default when the view has no axis layout. Only Stacked and Segmented
			// later narrow the clip to a Y segment.
			YAxesLayout yAxesLayout = YAxesLayout.Layered;
			if (this.m_viewXY.m_axisLayout != null)
				yAxesLayout = this.m_viewXY.m_axisLayout.m_YAxesLayout;

			foreach (ConstantLine line in this.m_viewXY.m_listConstantLineSeries)
			{
				// Lines with a negative X or Y assignment index are skipped without an exception.
				if (line.m_iAssignXAxisIndex >= 0 && line.m_iAssignYAxisIndex >= 0) // Assigned correctly
				{
					if (line.m_bVisible == false)
						continue; // Not visible

					// yvwgk is called with the view only when ompaj returns false, and this
					// happens before the axis checks that can throw.
					if (line.ompaj(this.m_viewXY) == false)
						line.yvwgk(this.m_viewXY);
					if (this.m_viewXY.tfaei(line) == false)
						throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, fxpqt.yfrbm(25159), false);

					if (line.cjklr == axisX)
					{
						if (this.m_viewXY.tfaej(line) == false)
							throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, fxpqt.yfrbm(25145), false);

						bool renderNow;
						// Because layer is fixed for the whole call, each line qualifies in only
						// one of the two layer passes.
						if (line.m_bIsBehind == true && layer == fxpkc.cajox)
							renderNow = true;
						else
							renderNow = line.m_bIsBehind == false && layer == fxpkc.cajoe;

						if (renderNow)
						{
							AxisY yAxis = line.cjkls;
							// segmentTop and segmentHeight feed both the value-to-pixel mapping in
							// tgprl and the stacked-segment clip further down.
							yAxis.GetGraphSegmentTopAndHeight(out segmentTop, out segmentHeight);

							line.ompas(ref skipRendering);
							if (skipRendering == false)
							{
								// The gap stays -1 unless cjlzv has a non-negative jrduk, in which
								// case m_dGap of that cjmad entry is used.
								float gap = -1.0f; // No gap defined for an axis.
								bool reversed = axisX.m_bReversed;
								if (axisX.cjlzv != null && 0 <= axisX.cjlzv.jrduk)
									gap = (float)axisX.cjmad[axisX.cjlzv.jrduk].m_dGap;

								// The default horizontal extent comes from cjlzm for axisIndex 0
								// and from cjlzn otherwise.
								float left = axisIndex == 0 ? line.cjklr.cjlzm.Left : line.cjklr.cjlzn.Left;
								float right = axisIndex == 0 ? line.cjklr.cjlzm.Right : line.cjklr.cjlzn.Right;
								bool hasSegments = axisX.cuikb(axisIndex);
								fxpqn lineData = null;

								lineY = yAxis.tgprl(line.m_dValue, segmentTop, segmentHeight);

								// With segments, pieces are stitched: cjlac is cleared after every
								// draw below, so on a later call one edge is taken from cjlad and
								// the other from this segment's jrdul plus gap. Example: right
								// edge 300 and gap 5 give right 305, and cjlad becomes 305; the
								// next call with cjlac false then starts at left 305.
								if (axisX.cjlzv != null && hasSegments)
								{
									if (reversed)
									{
										if (line.cjlac == false)
											right = line.cjlad;

										left = (Int32)(axisX.cjlzv.jrdul.Left - gap);
										line.cjlad = left;
									}
									else
									{
										if (line.cjlac == false)
											left = line.cjlad;

										right = axisX.cjlzv.jrdul.Right + gap;
										line.cjlad = (Int32)right;
									}
								}

								// cjkzq records the line's rectangle. Example: lineY 120 and width
								// 3 give top (Int32)118.5 = 118 and height 3, starting at wtefu
								// with width wteft - wtefu - wtefv.
								if (axisIndex == 0)
									line.cjkzq = new RectD(wtefu, (Int32)(lineY - line.m_lineStyle.m_dWidth / 2.0), this.wteft - this.wtefu - this.wtefv, (Int32)line.m_lineStyle.m_dWidth);
								else
									line.cjkzq = new RectD(wtefu, (Int32)(lineY - line.m_lineStyle.m_dWidth / 2.0), this.wteft - this.wtefu - this.wtefv, (Int32)line.m_lineStyle.m_dWidth);

								RectD lineClip, clipRect;
								// A highlighted line is drawn 2 pixels wider, in cjkkl blended 50
								// toward the highlight color. Blink takes that color from wteew
								// and increments wtefo. Both modes set cjkks, and the plain branch
								// clears it.
								if (line.IsHighlighted())
								{
									ColorD highlightColor = ExtensionsClass.qiqsc(DefaultColors.gwssh);
									float extraWidth = 0;

									if (line.m_mouseHighlight == MouseOverHighlight.Blink)
									{
										line.cjkks = true;
										highlightColor = this.wteew;
										this.wtefo++;
										extraWidth = 2;
									}
									else
									{
										line.cjkks = true;
										highlightColor = ExtensionsClass.qiqsc(DefaultColors.gwssh);
										extraWidth = 2;
									}

									fxpqq renderer = this.wtenx;
									// The endpoints span wtemx to wtefr - wtemz at lineY.
									// Horizontal trimming to a segment happens only through the
									// clip rectangle.
									PointD[] points = new PointD[2] { new PointD(wtemx, lineY), new PointD((float)this.wtefr - this.wtemz, lineY) };
									bool closed = false;
									float width = (float)(line.m_lineStyle.m_dWidth + extraWidth);
									LinePattern pattern = line.m_lineStyle.m_enumPattern;
									Int32 patternScale = line.m_lineStyle.m_iPatternScale;
									LineAntialias antiAliasing = line.m_lineStyle.m_enumAntiAliasing;
									ColorD lineColor = line.m_lineStyle.cjkkl.CalculateGradient(highlightColor, 50);
									lineData = renderer.qpnhw(points, closed, width, pattern, patternScale, antiAliasing, lineColor.ToArgb(), line.m_lineStyle.cjkkw, true, false);
								}
								else
								{
									line.cjkks = false;
									fxpqq renderer = this.wtenx;
									PointD[] points = new PointD[2] { new PointD(wtemx, lineY), new PointD((float)this.wtefr - this.wtemz, lineY) };
									lineData = renderer.qpnhw(points, false, (float)line.m_lineStyle.m_dWidth, line.m_lineStyle.m_enumPattern, line.m_lineStyle.m_iPatternScale, line.m_lineStyle.m_enumAntiAliasing, line.m_lineStyle.cjkkl.ToArgb(), line.m_lineStyle.cjkkw, true, false);
								}

								// lineClip keeps graphRect's vertical extent and replaces the
								// horizontal one, so left 60 and right 305 give X 60 and width
								// 245.
								lineClip = graphRect;
								lineClip.X = left;
								lineClip.Width = right - left;

								line.cjlac = false;

								// Only with m_bLimitYToStackSegment and a Stacked or Segmented
								// layout is the clip cut to segmentTop..segmentTop+segmentHeight,
								// intersected with graphRect.
								if (line.m_bLimitYToStackSegment)
								{
									if (yAxesLayout == YAxesLayout.Stacked || yAxesLayout == YAxesLayout.Segmented)
									{
										RectD stackRect = new RectD(lineClip.Left, segmentTop, lineClip.Width, segmentHeight);
										stackRect.Intersect(graphRect);
										clipRect = stackRect;
									}
									else
										clipRect = lineClip;
								}
								else
									clipRect = lineClip;

								// When cjljn is set, a mask from dmxbr over the axis minimum and
								// maximum is defined inside lineClip between qpnhl and qpnhm. Its
								// data is disposed once defined, and qpnho after the draw ends it.
								if (line.cjljn != null)
								{
									this.wtenx.qpnhl();
									this.wtenx.qpnhj(lineClip);
									fxpqn maskData = this.dmxbr(line, axisX.m_dMinimum, axisX.m_dMaximum, segmentTop, segmentHeight);
									this.wtenx.qpnhn(maskData);
									this.wtenx.qpnhm();
									RenderingEngine.DrawData.Dispose(maskData);
								}

								this.wtenx.qpnif(clipRect);
								this.wtenx.qpnhr(lineData, true);

								if (line.cjljn != null)
									this.wtenx.qpnho();

								// lineData is built fresh for every line and disposed after
								// drawing. cjlcq is disposed and nulled on each draw.
								lineData.Dispose();

								RenderingEngine.DrawData.DisposeAndNull(ref line.cjlcq);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Draws every visible band that overlaps the visible range: Y-bound bands as horizontal
		/// strips, X-bound bands as vertical strips over cjkrp. minimum and maximum are the visible
		/// X range. A segmentIndex of 0 or more selects a segment from nwegk (axisIndex 0) or
		/// nwegl.
		/// </summary>
		private void RenderBands(AxisX axisX, fxpkc layer, Double minimum, Double maximum, Int32 axisIndex, RectD graphRect, Int32 segmentIndex = -1)
		{
			float segmentTop, segmentHeight, pixelMax, pixelMin, pixelRight, pixelLeft;
			// oldClip is restored at the very end, which the continue statements inside the loop
			// also reach.
			RectD oldClip = this.wtenx.qpnie();

			fxplx segment = null;

			if (0 <= segmentIndex)
			{
				if (axisIndex == 0)
					segment = axisX.cjlzr.nwegk[segmentIndex];
				else
					segment = axisX.cjlzr.nwegl[segmentIndex];
			}

			YAxesLayout yAxesLayout = YAxesLayout.Layered;
			if (this.m_viewXY.m_axisLayout != null)
				yAxesLayout = this.m_viewXY.m_axisLayout.m_YAxesLayout;

			if (this.m_viewXY.m_listBands != null)
			{
				foreach (Band band in this.m_viewXY.m_listBands)
				{
					if (band.m_bVisible)
					{
						// A band that lacks the axis its binding needs is rebound through yvwgk
						// before validation.
						if ((band.cjklr == null && band.m_enumBinding == AxisBinding.XAxis) || (band.cjkls == null && band.m_enumBinding == AxisBinding.YAxis))
							band.yvwgk(this.m_viewXY);

						if (band.m_enumBinding == AxisBinding.XAxis && this.m_viewXY.tfaei(band) == false)
							throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, fxpqt.yfrbm(25339), false);

						Double valueBegin = band.m_dValueBegin;
						Double valueEnd = band.m_dValueEnd;
						// The values are ordered only for the overlap tests. Example: begin 10 and
						// end 2 become 2..10, which overlaps a range of 5..20.
						if (band.m_dValueEnd < band.m_dValueBegin)
						{
							valueBegin = band.m_dValueEnd;
							valueEnd = band.m_dValueBegin;
						}

						// Y-bound bands pass this test regardless of X. X-bound bands must belong
						// to axisX and overlap [minimum, maximum]. The next test applies the same
						// overlap rule to Y-bound bands against their Y axis.
						if (band.m_enumBinding != AxisBinding.XAxis || (band.cjklr == axisX && maximum >= valueBegin && valueEnd >= minimum))
						{
							if (band.m_enumBinding == AxisBinding.YAxis && this.m_viewXY.tfaej(band) == false)
								throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, fxpqt.yfrbm(25308), false);

							AxisY yAxis = band.cjkls;
							if (band.m_enumBinding != AxisBinding.YAxis || (yAxis != null && yAxis.m_dMaximum >= valueBegin && valueEnd >= yAxis.m_dMinimum))
							{
								bool skipRendering = false;
								band.ompas(ref skipRendering);
								if (skipRendering == false)
								{
									// bindingRect is graphRect for X bands and cjkrp for Y bands,
									// and it becomes the clip unless the stacked-segment rule
									// narrows it.
									RectD bindingRect;
									if (band.m_enumBinding == AxisBinding.XAxis)
										bindingRect = graphRect;
									else
										bindingRect = this.m_viewXY.cjkrp;

									RectD clipRect;
									if (yAxis != null && band.m_bLimitYToStackSegment)
									{
										float stackTop;
										yAxis.GetGraphSegmentTopAndHeight(out stackTop, out segmentHeight);
										if (yAxesLayout == YAxesLayout.Stacked || yAxesLayout == YAxesLayout.Segmented)
										{
											RectD stackRect = new RectD(this.m_viewXY.cjkrp.Left, stackTop, this.m_viewXY.cjkrp.Width, segmentHeight);
											stackRect.Intersect(bindingRect);
											clipRect = stackRect;
										}
										else
											clipRect = bindingRect;
									}
									else
										clipRect = bindingRect;

									// These fill colors are written back to m_fill when an X band
									// is skipped as off-screen or empty, and after drawing while
									// the band is in Drag state.
									ColorD fillColor = band.m_fill.cjkkl;
									ColorD fillGradientColor = band.m_fill.cjkkp;
									ColorD bitmapFillColor = band.m_fill.m_bitmapFill.cjkjz;
									// clipFirst decides whether clipRect is applied before or
									// after the mask is defined, depending on whether wtenw.yphqk
									// differs from wayrw.
									bool clipFirst = this.wtenw.yphqk != fxpkg.wayrw;

									// The clip is emptied before either branch, so a band drawn in
									// neither pass leaves the empty clip until the restore at the
									// end.
									this.wtenx.qpnif(RectD.Empty);
									if (band.m_enumBinding == AxisBinding.YAxis)
									{
										bool renderNow = false;
										if (band.m_bIsBehind == true && layer == fxpkc.cajox)
											renderNow = true;
										else if (band.m_bIsBehind == false && layer == fxpkc.cajoe)
											renderNow = true;

										if (renderNow)
										{
											// Y-Axis band. All bands start and stop to the band rectangle edges.
											band.cjkls.GetGraphSegmentTopAndHeight(out segmentTop, out segmentHeight);
											// The begin and end pixels are ordered and rounded.
											// Example: 140.6 and 80.2 give pixelMin 80 and
											// pixelMax 141, a strip 62 pixels tall including both
											// rows.
											float coordBegin = yAxis.tgprl(band.m_dValueBegin, segmentTop, segmentHeight);
											float coordEnd = yAxis.tgprl(band.m_dValueEnd, segmentTop, segmentHeight);
											if (coordBegin > coordEnd)
											{
												pixelMax = coordBegin;
												pixelMin = coordEnd;
											}
											else
											{
												pixelMin = coordBegin;
												pixelMax = coordEnd;
											}
											pixelMin = MathRoutines.RoundToInt(pixelMin);
											pixelMax = MathRoutines.RoundToInt(pixelMax);

											float left = axisIndex == 0 ? axisX.cjlzm.Left : axisX.cjlzn.Left;
											float right = axisIndex == 0 ? axisX.cjlzm.Right : axisX.cjlzn.Right;
											bool reversed = axisX.m_bReversed;
											// borderWidth is the whole part of m_dBorderWidth plus
											// one, so 2.7 gives 3.
											float borderWidth = (Int32)(band.m_dBorderWidth) + 1.0f;
											float gap = -1.0f; // No gap defined for an axis.
											// Segment bookkeeping in cjlad and cjlac follows the
											// same stitching rule as RenderConstantLines.
											if (segment != null)
											{
												if (0 <= segment.jrduk)
													gap = (float)axisX.cjmad[segment.jrduk].m_dGap;

												if (reversed)
												{
													if (band.cjlac == false)
														right = band.cjlad;
													left = axisX.cjlzv.jrdul.Left - gap - 0.5f; // 0.5f - Gap arranges to the axis marker border line, which is one pixel over the border of the clipping rectangle.
													band.cjlad = (Int32)(left);
												}
												else
												{
													if (band.cjlac == false)
														left = band.cjlad;
													right = axisX.cjlzv.jrdul.Right + gap;
													band.cjlad = (Int32)(right);
												}
											}
											else
											{
												left = this.wtefu - borderWidth;
												right = this.wteft - this.wtefv - this.wtefu + 2.0f * borderWidth;
											}

											band.cjlac = false;

											// cjkzw spans from wtefu + 1 across the plot width
											// minus 2, covering pixelMin..pixelMax inclusive. It
											// is trimmed to cjkrp only when title auto-placement
											// is enabled both in the view and on the band.
											band.cjkzw = new RectD(this.wtefu + 1.0f, pixelMin, this.wteft - this.wtefv - this.wtefu - 2.0f, pixelMax - pixelMin + 1.0f);

											if (this.m_viewXY.m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement && band.m_title.m_bAutoPlacement)
												band.cjkzw.Intersect(this.m_viewXY.cjkrp);

											RectD bandRect = new RectD();
											bandRect.X = band.cjkzw.X;
											bandRect.Y = pixelMin;
											bandRect.Width = band.cjkzw.Width;
											bandRect.Height = pixelMax - pixelMin + 1.0f;
											bandRect.Intersect(this.m_viewXY.cjkrp);

											// dmxbd takes parallel lists, so the one rectangle
											// pairs with the band's one fill.
											List<RectD> rects = new List<RenderingDefinitions.RectangleRD>();
											rects.Add(bandRect);
											List<Fill> fills = new List<Fill>();
											fills.Add(band.m_fill);

											if (clipFirst)
												this.wtenx.qpnif(clipRect);

											// The mask combines a white surface covering the full
											// wtefr by wtefq area with the dmxbr mask. Both data
											// objects are disposed once the region is defined.
											bool hasMask = (band.cjljn != null);
											if (hasMask)
											{
												fxpqn maskData = this.dmxbr(band, minimum, maximum, segmentTop, segmentHeight);
												fxpqn surfaceData = this.wtenx.qpnib(new RectD(0, 0, this.wtefr, this.wtefq), 0, ColorD.White, ColorD.White, 0);
												this.wtenx.qpnhl();
												this.wtenx.qpnhk(surfaceData);
												this.wtenx.qpnhn(maskData);
												this.wtenx.qpnhm();
												RenderingEngine.DrawData.Dispose(maskData);
												RenderingEngine.DrawData.Dispose(surfaceData);
											}

											if (clipFirst == false)
												this.wtenx.qpnif(clipRect);

											this.dmxbd(rects, fills, 0.0f, (float)band.m_dBorderWidth, band.cjklw, false);

											// A hidden title is passed to obqle on the auto label
											// locator instead of being drawn.
											if (band.m_title.m_bVisible)
											{
												this.dmxbl(band, graphRect);
											}
											else
											{
												this.m_viewXY.m_autoLabelLocator.obqle(band.m_title);
											}

											if (hasMask)
												this.wtenx.qpnhl();

											this.wtenx.qpnif(graphRect);
										}
									}
									else if (band.m_enumBinding == AxisBinding.XAxis)
									{
										bool renderNow = false;
										if (band.m_bIsBehind == true && layer == fxpkc.cajox)
											renderNow = true;
										else if (band.m_bIsBehind == false && layer == fxpkc.cajoe)
											renderNow = true;

										if (renderNow)
										{
											// X-Axis band. All bands start and stop to top of plotting area (this.m_viewXY.cjkrp) and go over all rectangle heights (m_viewXY.cjkrp).
											// Get definition of X-axis (0) or X2-axis (other).
											fxplw axisDefinition;
											// The X axis definition is nwegm for axisIndex 0 and
											// nwegn otherwise, and its mkfmq value goes into the
											// pixel mapping.
											if (axisIndex == 0)
												axisDefinition = axisX.cjlzr.nwegm;
											else
												axisDefinition = axisX.cjlzr.nwegn;

											// Convert axis to pixel position.
											Double axisValue = axisDefinition.mkfmq;
											// By default the span runs from wtemx to wtefr -
											// wtemz. With a segment it becomes the segment's
											// jrdul, truncated to whole pixels. Example: pixelEnd
											// 900 and segment right 450 give an end of
											// (Int32)450.5 = 450.
											Int32 pixelWidth = (this.wtefr - this.wtemx - this.wtemz);
											float pixelStart = this.wtemx;
											float pixelEnd = this.wtefr - this.wtemz;
											if (segment != null)
											{
												pixelStart = (Int32)segment.jrdul.Left;
												pixelEnd = (Int32)(pixelEnd < segment.jrdul.Right ? pixelEnd : segment.jrdul.Right + 0.5f);
												pixelWidth = (Int32)(pixelEnd - pixelStart);
											}

											// cuikf maps the unsorted begin and end values into
											// pixelStart..pixelEnd, and the results are rounded
											// and ordered into pixelLeft and pixelRight.
											float coordBegin = (float)axisX.cuikf(minimum, axisX.qtdur(minimum), axisX.qtdur(maximum), band.m_dValueBegin, axisValue, pixelWidth, pixelStart, pixelEnd);
											float coordEnd = (float)axisX.cuikf(minimum, axisX.qtdur(minimum), axisX.qtdur(maximum), band.m_dValueEnd, axisValue, pixelWidth, pixelStart, pixelEnd);
											coordBegin = MathRoutines.RoundToInt(coordBegin);
											coordEnd = MathRoutines.RoundToInt(coordEnd);

											if (coordEnd > coordBegin)
											{
												pixelRight = coordEnd;
												pixelLeft = coordBegin;
											}
											else
											{
												pixelLeft = coordEnd;
												pixelRight = coordBegin;
											}

											// A band wholly left of m_iMarginLeft or right of
											// wtefr - m_iMarginRight is skipped. Example: with
											// wtefr 1000 and a right margin of 40, a pixelLeft of
											// 970 exceeds 960, so the band is skipped.
											if (pixelRight < this.m_viewXY.m_iMarginLeft || this.wtefr - this.m_viewXY.m_iMarginRight < pixelLeft)
											{
												// Max coord does not get over graph area.
												// Min coord is out of graph area yet.
												this.m_viewXY.m_autoLabelLocator.obqle(band.m_title);

												band.m_fill.cjkkl = fillColor;
												band.m_fill.cjkkp = fillGradientColor;
												band.m_fill.m_bitmapFill.cjkjz = bitmapFillColor;

												continue;
											}

											float bandBorderWidth = (float)band.m_dBorderWidth;
											// The rectangle extends past cjkrp by the border width
											// at the top and bottom. Intersecting it with
											// graphRect here serves only the empty check, and the
											// unclipped rectangle is rebuilt for drawing.
											RectD bandRect = new RectD(pixelLeft, this.m_viewXY.cjkrp.Top - bandBorderWidth, pixelRight - pixelLeft + 0.5f, this.m_viewXY.cjkrp.Height + bandBorderWidth * 2.0f); // 0.5f - Rect arranges to axis marker top or left border line but it is one pixel over the border of clipping rectangle.
											if (this.m_viewXY.m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement && band.m_title.m_bAutoPlacement)
												bandRect.Intersect(graphRect);
											if (bandRect.Width <= 0f || bandRect.Height <= 0f)
											{
												this.m_viewXY.m_autoLabelLocator.obqle(band.m_title);

												band.m_fill.cjkkl = fillColor;
												band.m_fill.cjkkp = fillGradientColor;
												band.m_fill.m_bitmapFill.cjkjz = bitmapFillColor;
												continue;
											}

											// Convert back from clipping.
											bandRect = new RectD(pixelLeft, this.m_viewXY.cjkrp.Top - bandBorderWidth, pixelRight - pixelLeft + 0.5f, this.m_viewXY.cjkrp.Height + bandBorderWidth * 2.0f); // 0.5f - Rect arranges to axis marker top or left border line but it is one pixel over the border of clipping rectangle.

											List<RectD> rects = new List<RectD>();
											rects.Add(bandRect);
											List<Fill> fills = new List<Fill>();
											fills.Add(band.m_fill);

											if (clipFirst)
												this.wtenx.qpnif(clipRect);

											bool hasMask = (band.cjljn != null);
											if (hasMask)
											{
												fxpqn maskData = this.dmxbr(band, minimum, maximum, this.m_viewXY.cjkrp.Top, this.m_viewXY.cjkrp.Height);
												fxpqn surfaceData = this.wtenx.qpnib(new RectD(0, 0, this.wtefr, this.wtefq), 0, ColorD.White, ColorD.White, 0);
												this.wtenx.qpnhl();
												this.wtenx.qpnhk(surfaceData);
												this.wtenx.qpnhn(maskData);
												this.wtenx.qpnhm();
												RenderingEngine.DrawData.Dispose(maskData);
												RenderingEngine.DrawData.Dispose(surfaceData);
											}

											if (clipFirst == false)
												this.wtenx.qpnif(clipRect);

											this.dmxbd(rects, fills, 0.0f, (float)band.m_dBorderWidth, band.cjklw, false);

											// The graph-limited rectangle is appended to cjkzu for
											// axisIndex 0 or to cjkzv otherwise, one entry per
											// draw.
											bandRect.Intersect(graphRect);

											if (axisIndex == 0)
												band.cjkzu.Add(bandRect);
											else
												band.cjkzv.Add(bandRect);

											if (band.m_title.m_bVisible)
											{
												this.dmxbl(band, graphRect);
											}
											else
											{
												this.m_viewXY.m_autoLabelLocator.obqle(band.m_title);
											}

											if (hasMask)
												this.wtenx.qpnhl();
										}
									}

									// Restoring the captured colors while dragging keeps m_fill at
									// the values read before drawing.
									if (band.cjkkx == UserInteractiveObject.InteractionState.Drag)
									{
										band.m_fill.cjkkl = fillColor;
										band.m_fill.cjkkp = fillGradientColor;
										band.m_fill.m_bitmapFill.cjkjz = bitmapFillColor;
									}
								}
							}
						}
					}
				}
			}

			this.wtenx.qpnif(oldClip);
		}

		/// <summary>
		/// Binds the annotation and its text style, then returns Empty if xcxvn rejects this axis
		/// and segment. Otherwise it computes geometry and draws, in order, the shadow, the
		/// callout, the background fill, the border and the text. The rect argument is returned
		/// unchanged.
		/// </summary>
		private RectD RenderAnnotation(Double minimum, Double maximum, Int32 axisIndex, Int32 segmentIndex, RectD rect, AnnotationXY annotation, fxplx segment = null)
		{
			if (annotation.hxnrk(this.m_viewXY) == false)
				annotation.yvwgk(this.m_viewXY);

			if (annotation.m_textStyle != null)
				annotation.m_textStyle.yvwgk(annotation);

			// Missing X or Y axes are resolved from the assignment indexes through xcxvi and
			// xcxvh.
			if (annotation.cjklr == null)
				annotation.xcxvi(annotation.m_iAssignXAxisIndex);

			if (annotation.cjkls == null)
				annotation.xcxvh(annotation.m_iAssignYAxisIndex);

			if (annotation.xcxvn(axisIndex, segmentIndex, segment) == false)
				return RenderingDefinitions.RectangleRD.Empty;

			// With a segment, AxisValuesBoundaries sizing uses xcxvo, and other sizings give hxnry
			// the segment's jrdug..jrduh instead of minimum..maximum.
			if (segment != null)
			{
				if (annotation.m_sizing == AnnotationXYSizing.AxisValuesBoundaries)
					annotation.xcxvo(segment, axisIndex, true);
				else
					annotation.hxnry(segment.jrdug, segment.jrduh, axisIndex);
			}
			else
				annotation.hxnry(minimum, maximum, axisIndex);

			// cjmdf marks this axis index as processed for the annotation.
			annotation.cjmdf[axisIndex] = true;

			// Calculate position.
			AxisX xAxis = null;
			bool clipOnScaleBreak = false;
			XAxisScrollMode scrollMode = XAxisScrollMode.None;
			if (annotation.cjklr != null)
			{
				xAxis = annotation.cjklr;
				scrollMode = xAxis.m_enumScrollMode;
				// clipOnScaleBreak holds only for axis index 0 on a segmented axis with
				// m_bClipOnScaleBreak set and scroll mode None.
				clipOnScaleBreak = xAxis.cuikb(axisIndex) && annotation.m_bClipOnScaleBreak && axisIndex == 0 && annotation.cjklr.m_enumScrollMode == XAxisScrollMode.None;
			}

			// Without an X axis, drawRect defaults to the area from 0,0 of size wteft by wtefs.
			RectD drawRect = new RenderingDefinitions.RectangleRD(0, 0, this.wteft, this.wtefs);
			RectD calloutRect = drawRect;
			RenderingEngine.DrawData clipData = null;

			// In the simple case drawRect is the axis cjlzm and clipData stays null. Otherwise
			// dmwyl builds clip data and can adjust drawRect and calloutRect by ref.
			if (xAxis != null && (scrollMode == XAxisScrollMode.None || scrollMode == XAxisScrollMode.Scrolling) && clipOnScaleBreak == false && annotation.m_bLimitInsideGraphMargins)
			{
				drawRect = xAxis.cjlzm;
				calloutRect = drawRect;
			}
			else
				clipData = dmwyl(axisIndex, segmentIndex, annotation, segment, clipOnScaleBreak, ref drawRect, ref calloutRect, false);

			PointD center, textPosition, textSize;
			SizeD size;

			RectD oldClip = this.wtenx.qpnie();

			// The annotation keeps separate center, size and text geometry for axis index 0 and
			// for the other axis.
			if (axisIndex == 0)
			{
				center = annotation.cjmeg;
				size = annotation.cjmei;

				textPosition = annotation.cjmdv;
				textSize = annotation.cjmdx;
			}
			else
			{
				center = annotation.cjmeh;
				size = annotation.cjmej;

				textPosition = annotation.cjmdw;
				textSize = annotation.cjmdy;
			}

			//=== 1. Shadow. Visible if assigned enum is set and geometry defined.===
			if (annotation.m_style != AnnotationStyle.Arrow && annotation.m_shadow.m_bVisible && annotation.cjmdd != null)
			{
				// The shadow copies the annotation's box, moved by the shadow offset. Example:
				// center 100,50 with size 40x20 and offset 3,3 gives a top-left corner of 83,43.
				RenderingDefinitions.RectangleRD shadowRect = new RenderingDefinitions.RectangleRD(center.X - size.Width / 2.0f + annotation.m_shadow.m_offset.m_iX, center.Y - size.Height / 2.0f + annotation.m_shadow.m_offset.m_iY, size.Width, size.Height);

				this.wtenx.qpnif(drawRect);

				// The shadow is clipped to the cjmdd shape combined with clipData. qpnho ends that
				// clip, and the temporary fill is disposed.
				this.wtenx.qpnhl();
				this.dmxaz(annotation.cjmdd);
				this.wtenx.qpnje(clipData); // To crop shadow to graph margins.
				this.wtenx.qpnhm();

				// Shadow.
				Fill shadowFill = new Fill(null);
				shadowFill.cjkkl = annotation.m_shadow.cjkkl;
				shadowFill.m_enumGradientFillType = GradientFill.Solid;
				this.dmxcb(shadowRect, annotation.cjmek, shadowFill, false, RenderingDefinitions.RectangleRD.Empty, annotation.m_dAngle, BorderType.None, 0.0f, ColorD.Transparent, ColorD.Transparent);

				this.wtenx.qpnho();
				shadowFill.Dispose();
			}

			//=== 2. Callout line. Visible if callout is enabled and geometry defined. ===
			if (annotation.cjmcy != null)
			{
				this.wtenx.qpnif(calloutRect);
				// The first branch always defines a clip, so calloutClipped stays true.
				// BeginAnnotationClip returns false when there is no clipData.
				bool calloutClipped = true;

				// A clip pushed by either branch is closed by EndAnnotationClip, which calls qpnho
				// when cjmdc or clipData is present.
				if (annotation.hxnrs() && annotation.cjmdc != null)
				{
					this.wtenx.qpnjd(this.wteif); // To prevent callout (Line) to go to inside callout annotation.
					// First crop to graph margins.
					if (annotation.m_bLimitInsideGraphMargins == true)
						this.wtenx.qpnhi(this.wtenz);
					else
						this.wtenx.qpnhi(this.wteoa);
					this.wtenx.qpnje(annotation.cjmdc);
					// Secondly, annotation definition area is applied to crop.
					this.wtenx.qpnje(clipData);
					this.wtenx.qpnhm();
				}
				else
					calloutClipped = this.BeginAnnotationClip(annotation, clipData);

				// cjmcy is always drawn, and cjmcz and cjmda only when present.
				this.wtenx.qpnhf(annotation.cjmcy);

				if (annotation.cjmcz != null)
					this.wtenx.qpnhf(annotation.cjmcz);

				if (annotation.cjmda != null)
					this.wtenx.qpnhf(annotation.cjmda);

				if (calloutClipped)
					this.EndAnnotationClip(annotation.cjmdc, clipData);
			}

			//=== 3. Indicator. Visible if indicator is enabled and geometry defined. ===
			this.wtenx.qpnif(drawRect);
			// With scale-break clipping on, the indicator is drawn only when cjmfi is set.
			if (clipOnScaleBreak == false || annotation.cjmfi)
			{
				// Fill/gradient for background. Background is defined (visible or not). Yet it must be visible and enabled to draw.
				if (annotation.cjmdc != null && annotation.m_fill.m_enumStyle != RectFillStyle.None && annotation.hxnrs())
				{
					this.wtenx.qpnhl();
					this.dmxaz(annotation.cjmdc);
					this.wtenx.qpnje(clipData);
					this.wtenx.qpnhm();

					RenderingDefinitions.RectangleRD fillRect;
					fillRect = new RenderingDefinitions.RectangleRD(center.X - size.Width / 2.0f, center.Y - size.Height / 2.0f, size.Width, size.Height);
					this.dmxcb(fillRect, annotation.cjmek, annotation.m_fill, false, drawRect, annotation.m_dAngle, BorderType.None, 0.0f, ColorD.Transparent, ColorD.Transparent);

					this.wtenx.qpnho();
				}

				// 3b. Draw border.
				if (annotation.m_bBorderVisible && annotation.m_style != AnnotationStyle.Arrow && annotation.cjmdb != null)
					this.RenderAnnotationBorder(axisIndex, annotation, annotation.cjmdb, clipData);

				// 3c. Text. Visible if text is enabled to draw and geometry defined.
				if (annotation.m_textStyle.m_bVisible)
				{
					// Text is clipped only when clipData exists, and qpnho is called only in that
					// case.
					Boolean clipped = this.BeginAnnotationClip(annotation, clipData);
					this.dmxbk(annotation, textPosition, textSize);
					if (clipped == true)
						this.wtenx.qpnho();
				}
			}

			// clipData is owned by this call and is disposed here. The renderer clip then returns
			// to the value read at entry.
			annotation.cjkzk = RenderingDefinitions.RectangleRD.Empty;

			if (clipData != null)
				clipData.Dispose();

			this.wtenx.qpnif(oldClip);
			return rect;
		}

		/// <summary>
		/// With a fully opaque border color (alpha 0xFF), borderData is drawn directly and is
		/// clipped only when clipData exists. Otherwise borderData becomes the clip region, and the
		/// cjmeb or cjmec rectangle is filled with m_fillBorder, recolored to the border line
		/// color, so the fill shows only through the border shape.
		/// </summary>
		private void RenderAnnotationBorder(Int32 axisIndex, AnnotationXY annotation, fxpqn borderData, RenderingEngine.DrawData clipData)
		{
			if (annotation.m_lineStyleBorder.cjkkl.A == 0xFF)
			{
				if (clipData != null)
				{
					this.wtenx.qpnjd(this.wteif);
					this.wtenx.qpnhi(borderData);
					this.wtenx.qpnje(clipData);
					this.wtenx.qpnhm();
				}
				this.wtenx.qpnhr(borderData, true);
				if (clipData != null)
					this.wtenx.qpnho();
			}
			else
			{
				this.wtenx.qpnjd(this.wteif);
				this.wtenx.qpnhi(borderData);
				if (clipData != null)
					this.wtenx.qpnje(clipData);
				this.wtenx.qpnhm();

				RectD borderRect;
				if (axisIndex == 0)
					borderRect = annotation.cjmeb;
				else
					borderRect = annotation.cjmec;

				annotation.m_fillBorder.cjkkl = annotation.m_lineStyleBorder.cjkkl;

				dmxcb(borderRect, new PointD(0.5f, 0.5f), annotation.m_fillBorder, false, RenderingDefinitions.RectangleRD.Empty, 0, BorderType.None, 0.0f, ColorD.Transparent, ColorD.Transparent);

				this.wtenx.qpnho();
			}
		}

		/// <summary>
		/// Calls qpnho exactly once when either draw data is present, which matches the callout
		/// branches in RenderAnnotation.
		/// </summary>
		private void EndAnnotationClip(RenderingEngine.DrawData backgroundData, RenderingEngine.DrawData clipData)
		{
			if (backgroundData != null || clipData != null)
				this.wtenx.qpnho();
		}

		/// <summary>
		/// Returns true only when it defined a clip, and the caller must then end it with qpnho.
		/// The region starts from wtenz when the annotation is limited inside the graph margins and
		/// from wteoa otherwise, and it is then combined with clipData.
		/// </summary>
		private Boolean BeginAnnotationClip(AnnotationXY annotation, RenderingEngine.DrawData clipData)
		{
			if (clipData != null)
			{
				this.wtenx.qpnjd(this.wteif);
				if (annotation.m_bLimitInsideGraphMargins)
					this.wtenx.qpnhi(this.wtenz);
				else
					this.wtenx.qpnhi(this.wteoa);
				this.wtenx.qpnje(clipData);
				this.wtenx.qpnhm();
				return true;
			}

			return false;
		}
	}
}
