/*
 * Draws three kinds of XY-view overlays for one X axis and one rendering layer: bands, annotations
 * and constant lines. ZJD walks the band list and skips bands outside the visible axis range. For
 * each remaining band it picks a clip, converts the begin and end values to pixels, and hands one
 * rectangle and fill to XJD, optionally after setting up gradient data from IKD, then draws the
 * title through CKD. AKD binds an annotation to its view and axes, places it and sets clip
 * rectangles, renders shadow, shape and fill, and then calls BKD, which lays out the measured text
 * rows. YJD builds each constant line as a horizontal two-point line. Bands and constant lines
 * carry an edge from one call to the next through COB, which is read as the start edge whenever
 * BOB is false.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting
{
	/// <summary>
	/// LightningChartUltimate, chart control
	/// </summary>
	public sealed partial class LightningChart : ContentControl, IWeakEventListener, IChartNode, IDisposable
	{
		#region private void ZJD(AxisX axisX, BC layer, double rangeMin, double rangeMax, int sideIndex, Rectangle graphArea, int segmentIndex)
		/// <summary>
		/// Draws every visible band that applies to axisX on the given layer. rangeMin and rangeMax
		/// are the X range being drawn, and sideIndex selects which of the paired axis data to use
		/// (WK.A or WK.C, RK or SK, WK.F or WK.H). A negative segmentIndex means no segment.
		/// </summary>
		private void ZJD(Arction.Wpf.Charting.Axes.AxisX axisX, global::A.BC layer, double rangeMin, double rangeMax, int sideIndex, System.Drawing.Rectangle graphArea, int segmentIndex = -1)
		{
			float segmentTop, segmentHeight, bandBottom, bandTop, bandRight, bandLeft;
			// The rectangle returned by QAB.XB is passed back to QAB.YB after the loop, so what
			// each band sets through YB is undone once all bands are done.
			System.Drawing.RectangleF savedClip = QAB.XB();
			global::A.VH segment = null;
			// Any negative index, including the default -1, leaves segment null, which selects the
			// whole-plot paths below instead of the per-segment edges.
			if (0 <= segmentIndex)
			{
				if (sideIndex == 0)
				{
					segment = axisX.WK.A[segmentIndex];
				}
				else
				{
					segment = axisX.WK.C[segmentIndex];
				}
			}
			// Layered is the fallback when no axis layout object exists; only Stacked and
			// Segmented later restrict a band to its Y axis segment.
			YAxesLayout yAxesLayout = YAxesLayout.Layered;
			if (m_viewXY.m_axisLayout != null)
			{
				yAxesLayout = m_viewXY.m_axisLayout.m_YAxesLayout;
			}
			// A null list is replaced by an empty array, so the loop runs zero times.
			IList<Arction.Wpf.Charting.SeriesXY.Band> bands = m_viewXY.m_listBands;
			if (bands == null)
			{
				bands = new Arction.Wpf.Charting.SeriesXY.Band[0];
			}
			foreach (Arction.Wpf.Charting.SeriesXY.Band band in bands)
			{
				if (band.m_bVisible)
				{
					// When the axis reference for the band's binding is still null, TDC is called
					// before the band is used.
					if ((band.MB == null && band.m_enumBinding == AxisBinding.XAxis) || (band.NB == null &&
					band.m_enumBinding == AxisBinding.YAxis))
					{
						band.TDC(m_viewXY);
					}
					// An X-bound band that fails the DNE check throws a ChartException with
					// InvalidAxisIndexForSeries instead of being skipped.
					if (band.m_enumBinding == AxisBinding.XAxis && !m_viewXY.DNE(band))
					{
						throw new ChartException(this, MessageType.InvalidAxisIndexForSeries
						, global::A.DM.C(31549), false);
					}
					// valueMin and valueMax hold the band values in ascending order, so begin 8
					// and end 3 give min 3 and max 8. The overlap tests below need that order.
					double valueMin = band.m_dValueBegin;
					double valueMax = band.m_dValueEnd;
					if (band.m_dValueEnd < band.m_dValueBegin)
					{
						valueMin = band.m_dValueEnd;
						valueMax = band.m_dValueBegin;
					}
					// An X-bound band passes only for its own axis and only when
					// valueMin..valueMax overlaps rangeMin..rangeMax. For example, range 0..10
					// with band 12..15 fails because 10 < 12. Bands with any other binding pass
					// this test for every axisX.
					if (band.m_enumBinding != AxisBinding.XAxis
					|| (band.MB == axisX && !(rangeMax < valueMin || valueMax < rangeMin)))
					{
						if (band.m_enumBinding == AxisBinding.YAxis && !m_viewXY.ENE(band))
						{
							throw new ChartException(this, MessageType.InvalidAxisIndexForSeries,
							global::A.DM.C(31610), false);
						}
						Arction.Wpf.Charting.Axes.AxisY axisY = band.NB;
						// Because axisY was just read from band.NB, a Y-bound band passes when its
						// values overlap axisY's m_dMinimum..m_dMaximum; other bindings pass
						// directly.
						if (band.m_enumBinding != AxisBinding.YAxis
						|| (band.NB == axisY && !(axisY.m_dMaximum < valueMin || valueMax < axisY.m_dMinimum)))
						{
							// ITD sets hidden by reference, and a true result skips the whole
							// band, including the colour write-back at the end.
							bool hidden = false;
							band.ITD(ref hidden);
							if (!hidden)
							{
								System.Drawing.Rectangle clipArea;
								// X-bound bands are clipped to the graphArea passed in; all other
								// bands use the view's XCC rectangle.
								if (band.m_enumBinding == AxisBinding.XAxis)
								{
									clipArea = graphArea;
								}
								else
								{
									clipArea = m_viewXY.XCC;
								}
								bool hasYAxis = axisY != null;
								// With m_bLimitYToStackSegment set and a Stacked or Segmented
								// layout, the clip keeps XCC's horizontal extent and takes its
								// vertical span from the Y axis segment, intersected with
								// clipArea.
								if (hasYAxis && band.m_bLimitYToStackSegment)
								{
									float stackTop;
									axisY.GetGraphSegmentTopAndHeight(out stackTop, out segmentHeight);
									if (yAxesLayout == YAxesLayout.Stacked || yAxesLayout == YAxesLayout.Segmented)
									{
										System.Drawing.RectangleF stackClip = new System.Drawing.RectangleF(m_viewXY.XCC.Left, stackTop, m_viewXY.XCC.Width, segmentHeight);
										stackClip.Intersect(clipArea);
										QAB.YB(stackClip);
									}
									else
									{
										QAB.YB(clipArea);
									}
								}
								else
								{
									QAB.YB(clipArea);
								}
								// The fill colours are captured before drawing so they can be
								// written back after a drag and on each early skip below.
								System.Drawing.Color fillColor = band.m_fill.m_color;
								System.Drawing.Color gradientColor = band.m_fill.m_colorGradient;
								System.Drawing.Color tintColor = band.m_fill.m_bitmapFill.m_imageTintColor;
								if (band.m_enumBinding == AxisBinding.YAxis)
								{
									// Bands behind the series are drawn only on layer A and the
									// others only on layer C; on any other layer nothing is drawn
									// for this band in this pass.
									bool onLayer = false;
									if (band.m_bIsBehind && layer == global::A.BC.A)
									{
										onLayer = true;
									}
									else if (!band.m_bIsBehind && layer == global::A.BC.C)
									{
										onLayer = true;
									}
									if (onLayer)
									{
										band.NB.GetGraphSegmentTopAndHeight(out segmentTop, out segmentHeight);
										// Both band values are mapped to pixel Y inside the axis
										// segment. They are ordered so bandTop holds the smaller
										// pixel value, then rounded to whole pixels.
										float yBegin = axisY.MNC(band.m_dValueBegin, segmentTop, segmentHeight);
										float yEnd = axisY.MNC(band.m_dValueEnd, segmentTop, segmentHeight);
										if (yBegin > yEnd)
										{
											bandBottom = yBegin;
											bandTop = yEnd;
										}
										else
										{
											bandTop = yBegin;
											bandBottom = yEnd;
										}
										bandTop = MathRoutines.RoundToInt(bandTop);
										bandBottom = MathRoutines.RoundToInt(bandBottom);
										// These RK or SK edges stay in use only on the segment
										// path with BOB true, for the side that is not taken from
										// COB.
										float areaLeft = sideIndex == 0 ? axisX.RK.Left : axisX.SK.Left;
										float areaRight = sideIndex == 0 ? axisX.RK.Right : axisX.SK.Right;
										bool reversed = axisX.m_bReversed;
										// borderMargin is the border width truncated to an int
										// plus one, so width 2.7 gives 3. It widens the
										// non-segment clip on both sides.
										float borderMargin = (int)band.m_fBorderWidth + 1f;
										// gap stays -1 unless the segment carries a scale-break
										// index, in which case it becomes that break's m_fGap.
										float gap = -1f;
										System.Drawing.RectangleF clipRect;
										if (global::A.VH.O(segment, null))
										{
											if (0 <= segment.I)
											{
												Arction.Wpf.Charting.Axes.ScaleBreak scaleBreak = axisX.IL[segment.I];
												gap = scaleBreak.m_fGap;
											}
											// On a reversed axis the left bound is the segment's
											// left edge minus gap and half a pixel, and it is
											// stored in COB. When BOB is false, the right bound is
											// the COB left by the previous call. The non-reversed
											// branch mirrors this on the right.
											if (reversed)
											{
												if (!band.BOB)
												{
													areaRight = band.COB;
												}
												areaLeft = axisX.AL.J.Left - gap - 0.5f;
												band.COB = (int)areaLeft;
											}
											else
											{
												if (!band.BOB)
												{
													areaLeft = band.COB;
												}
												areaRight = axisX.AL.J.Right + gap;
												band.COB = (int)areaRight;
											}
											clipRect = new System.Drawing.RectangleF(areaLeft, bandTop, areaRight - areaLeft, bandBottom - bandTop + 1f);
										}
										else
										{
											// Without a segment the clip starts at NS minus the
											// margin and is MS - PS - NS plus twice the margin
											// wide.
											areaLeft = NS - borderMargin;
											areaRight = MS - PS - NS + 2f * borderMargin;
											clipRect = new System.Drawing.RectangleF(NS - borderMargin, bandTop, MS - PS - NS + 2f * borderMargin, bandBottom - bandTop + 1f);
										}
										// BOB is cleared after use, so the next call takes its
										// start edge from COB.
										band.BOB = false;
										// m_rectVertical starts one pixel right of NS and is two
										// pixels narrower than MS - PS - NS. Its height counts
										// both edge pixels: top 40 and bottom 60 give 21.
										band.m_rectVertical = new System.Drawing.RectangleF(NS + 1, bandTop, MS - PS - NS - 2, bandBottom - bandTop + 1f);
										if (m_viewXY.m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement
										&& band.m_title.m_bAutoPlacement)
										{
											band.m_rectVertical.Intersect(m_viewXY.XCC);
										}
										// The fill rectangle takes m_rectVertical's horizontal
										// extent and is always trimmed to XCC, whatever the title
										// placement setting.
										System.Drawing.RectangleF fillRect = new System.Drawing.RectangleF();
										fillRect.X = band.m_rectVertical.X;
										fillRect.Y = bandTop;
										fillRect.Width = band.m_rectVertical.Width;
										fillRect.Height = bandBottom - bandTop + 1f;
										fillRect.Intersect(m_viewXY.XCC);
										List<System.Drawing.RectangleF> rects = new List<System.Drawing.RectangleF>();
										rects.Add(fillRect);
										List<Fill> fills = new List<Fill>();
										fills.Add(band.m_fill);
										// clipRect replaces the clip chosen earlier for this band
										// just before the fill is drawn.
										QAB.YB(clipRect);
										// A non-null ZKB selects the gradient path. IKD builds
										// data for the band and segment, and QAB.VB builds a white
										// KS by JS rectangle. Both go through QAB.KB, IB, MB and
										// LB and are then disposed.
										bool hasGradient = band.ZKB != null;
										if (hasGradient)
										{
											global::A.QC gradientData = IKD(band, rangeMin, rangeMax, segmentTop, segmentHeight);
											global::A.QC maskData = QAB.VB(new System.Drawing.RectangleF(0f, 0f, KS, JS), 0d, System.Drawing.Color.White, System.Drawing.Color.White
											, 0d);
											QAB.KB();
											QAB.IB(maskData);
											QAB.MB(gradientData);
											QAB.LB();
											Arction.RenderingEngine.DrawData.Dispose(gradientData);
											Arction.RenderingEngine.DrawData.Dispose(maskData);
										}
										// XJD receives the single rectangle and fill, the border
										// width and colour, and the gradient flag.
										XJD(rects, fills, 0, band.m_fBorderWidth, band.m_colorBorder, hasGradient);
										// A visible title is drawn by CKD against graphArea;
										// otherwise the title is passed to the auto label
										// locator's YJE, as on every path where a band title is
										// not drawn.
										if (band.m_title.m_bVisible)
										{
											CKD(band, graphArea);
										}
										else
										{
											m_viewXY.m_autoLabelLocator.YJE(band.m_title);
										}
										// On the gradient path QAB.KB is called once more after
										// the fill and title.
										if (hasGradient)
										{
											QAB.KB();
										}
										// The clip is set to graphArea after each Y-bound band.
										QAB.YB(graphArea);
									}
								}
								else if (band.m_enumBinding == AxisBinding.XAxis)
								{
									bool onLayer = false;
									if (band.m_bIsBehind && layer == global::A.BC.A)
									{
										onLayer = true;
									}
									else if (!band.m_bIsBehind && layer == global::A.BC.C)
									{
										onLayer = true;
									}
									if (onLayer)
									{
										// X-bound bands take the axis length from the side data
										// chosen by sideIndex.
										global::A.UH sideData;
										if (sideIndex == 0)
										{
											sideData = axisX.WK.F;
										}
										else
										{
											sideData = axisX.WK.H;
										}
										double axisLength = sideData.I;
										// Without a segment the pixel span is QZ..KS - SZ. With a
										// segment it runs from the segment's left edge to its
										// right edge plus half a pixel, capped at KS - SZ and
										// truncated: a right edge of 500.2 under a cap of 800
										// gives 500.
										int width = KS - QZ - SZ;
										float left = QZ;
										float right = KS - SZ;
										if (global::A.VH.O(segment, null))
										{
											left = (int)segment.J.Left;
											right = (int)(right < segment.J.Right ? right : segment.J.Right + 0.5f);
											width = (int)(right - left);
										}
										// JPC maps the begin and end values into left..right using
										// rangeMin and ILC of both range ends. The results are
										// rounded and ordered so bandLeft <= bandRight.
										float xBegin = (float)axisX.JPC(rangeMin, axisX.ILC(rangeMin), axisX.ILC(rangeMax), band.m_dValueBegin, axisLength, width, left, right);
										float xEnd = (float)axisX.JPC(rangeMin, axisX.ILC(rangeMin), axisX.ILC(rangeMax), band.m_dValueEnd, axisLength, width, left, right);
										xBegin = MathRoutines.RoundToInt(xBegin);
										xEnd = MathRoutines.RoundToInt(xEnd);
										if (xEnd > xBegin)
										{
											bandRight = xEnd;
											bandLeft = xBegin;
										}
										else
										{
											bandLeft = xEnd;
											bandRight = xBegin;
										}
										// A band lying wholly left of the left margin or right of
										// KS minus the right margin is skipped. Its title goes to
										// YJE, its fill colours are written back, and continue
										// moves to the next band.
										if (bandRight < m_viewXY.m_iMarginLeft || KS - m_viewXY.m_iMarginRight < bandLeft)
										{
											m_viewXY.m_autoLabelLocator.YJE(band.m_title);
											band.m_fill.m_color = fillColor;
											band.m_fill.m_colorGradient = gradientColor;
											band.m_fill.m_bitmapFill.m_imageTintColor = tintColor;
											continue;
										}
										// The rectangle spans XCC's height plus one border width
										// above and below, and is half a pixel wider than
										// bandRight - bandLeft.
										float borderWidth = band.m_fBorderWidth;
										System.Drawing.RectangleF bandRect = new System.Drawing.RectangleF(bandLeft, m_viewXY.XCC.Top - borderWidth, bandRight - bandLeft + 0.5f, m_viewXY.XCC.Height
										+ borderWidth * 2f);
										// With automatic placement the rectangle is trimmed to
										// graphArea, and an empty result skips the band the same
										// way as an off-screen one.
										if (m_viewXY.m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement
										&& band.m_title.m_bAutoPlacement)
										{
											bandRect.Intersect(graphArea);
										}
										if (bandRect.Width <= 0 || bandRect.Height <= 0)
										{
											m_viewXY.m_autoLabelLocator.YJE(band.m_title);
											band.m_fill.m_color = fillColor;
											band.m_fill.m_colorGradient = gradientColor;
											band.m_fill.m_bitmapFill.m_imageTintColor = tintColor;
											continue;
										}
										// The rectangle is rebuilt untrimmed, so the trim above
										// serves only as the emptiness test and the drawn
										// rectangle is the full one.
										bandRect = new System.Drawing.RectangleF(bandLeft, m_viewXY.XCC.Top - borderWidth, bandRight - bandLeft + 0.5f, m_viewXY.XCC.Height
										+ borderWidth * 2f);
										List<System.Drawing.RectangleF> rects = new List<System.Drawing.RectangleF>();
										rects.Add(bandRect);
										List<Fill> fills = new List<Fill>();
										fills.Add(band.m_fill);
										bool hasGradient = band.ZKB != null;
										if (hasGradient)
										{
											// The gradient setup matches the Y-bound path, except
											// that IKD gets XCC's top and height instead of a Y
											// axis segment.
											global::A.QC gradientData = IKD(band, rangeMin, rangeMax, m_viewXY.XCC.Top, m_viewXY.XCC.Height
											);
											global::A.QC maskData = QAB.VB(new System.Drawing.RectangleF(0f, 0f, KS, JS), 0d, System.Drawing.Color.White
											, System.Drawing.Color.White, 0d);
											QAB.KB();
											QAB.IB(maskData);
											QAB.MB(gradientData);
											QAB.LB();
											Arction.RenderingEngine.DrawData.Dispose(gradientData);
											Arction.RenderingEngine.DrawData.Dispose(maskData);
										}
										// The gradient flag passed to XJD is false on this path.
										XJD(rects, fills, 0, band.m_fBorderWidth, band.m_colorBorder, false);
										// The drawn rectangle, trimmed to graphArea, is appended
										// to WNB for side 0 and to XNB otherwise.
										bandRect.Intersect(graphArea);
										if (sideIndex == 0)
										{
											band.WNB.Add(bandRect);
										}
										else
										{
											band.XNB.Add(bandRect);
										}
										if (band.m_title.m_bVisible)
										{
											CKD(band, graphArea);
										}
										else
										{
											m_viewXY.m_autoLabelLocator.YJE(band.m_title);
										}
										if (hasGradient)
										{
											QAB.KB();
										}
									}
								}
								// While the band is in the Drag mouse state, the fill colours
								// captured before drawing are written back.
								if (band.I == MouseItemBase.ObjectMouseState.Drag)
								{
									band.m_fill.m_color = fillColor;
									band.m_fill.m_colorGradient = gradientColor;
									band.m_fill.m_bitmapFill.m_imageTintColor = tintColor;
								}
							}
						}
					}
				}
			}
			QAB.YB(savedClip);
		}
		#endregion
		#region private void AKD(double xMin, double xMax, int sideIndex, int unused, Rectangle graphArea, AnnotationXY annotation, VH segment)
		/// <summary>
		/// Prepares and draws one annotation for the X range xMin..xMax on side sideIndex,
		/// optionally inside a scale-break segment. The parameter named unused is not read. The
		/// rectangle read from QAB.XB on entry is passed back to QAB.YB before returning.
		/// </summary>
		private void AKD(double xMin, double xMax, int sideIndex, int unused, System.Drawing.Rectangle graphArea,
		Arction.Wpf.Charting.Annotations.AnnotationXY annotation, global::A.VH segment = null)
		{
			// Setup happens on demand: TDC binds the view when MJC fails, the text style is bound
			// when its F is null, and the X and Y axes are looked up from the stored indexes when
			// MB or NB is null.
			if (!annotation.MJC(m_viewXY))
			{
				annotation.TDC(m_viewXY);
			}
			if (annotation.m_textStyle != null && annotation.m_textStyle.F == null)
			{
				annotation.m_textStyle.TDC(annotation);
			}
			if (annotation.MB == null)
			{
				annotation.SKC(annotation.m_iAssignXAxisIndex);
			}
			if (annotation.NB == null)
			{
				annotation.RKC(annotation.m_iAssignYAxisIndex);
			}
			// With a segment and AxisValuesBoundaries sizing, placement goes through DGC for that
			// segment; every other case uses VJC with the X range.
			if (global::A.VH.O(segment, null))
			{
				if (annotation.m_sizing == AnnotationXYSizing.AxisValuesBoundaries)
				{
					annotation.DGC(segment, sideIndex, true);
				}
				else
				{
					annotation.VJC(xMin, xMax, sideIndex);
				}
			}
			else
			{
				annotation.VJC(xMin, xMax, sideIndex);
			}
			annotation.UC[sideIndex] = true;
			// Clipping to a scale-break segment applies only on side 0, only when GPC is true for
			// that side, m_bClipOnScaleBreak is set and the X axis does not scroll.
			bool clipOnScaleBreak = false;
			if (annotation.MB != null)
			{
				clipOnScaleBreak = annotation.MB.GPC(sideIndex) && annotation.m_bClipOnScaleBreak
				&& sideIndex == 0 && annotation.MB.m_enumScrollMode == XAxisScrollMode.None;
			}
			// Both clip rectangles start as the whole MS by LS area and are narrowed only when the
			// annotation renders behind the axes.
			System.Drawing.Rectangle clipRect = new System.Drawing.Rectangle(0, 0, MS, LS);
			System.Drawing.Rectangle shapeClipRect = clipRect;
			if (annotation.m_bRenderBehindAxes)
			{
				if (annotation.m_bLimitInsideGraphMargins)
				{
					clipRect = graphArea;
					shapeClipRect = clipRect;
				}
				// When the X axis sweeps and m_bClipWhenXAxisSweeping is set, both clips shrink to
				// the axis RK or SK rectangle, and the segment branch is not taken.
				if (annotation.m_bClipWhenXAxisSweeping && annotation.MB != null && annotation.MB.m_enumScrollMode == XAxisScrollMode.Sweeping)
				{
					if (sideIndex == 0)
					{
						clipRect.Intersect(annotation.MB.RK);
					}
					else
					{
						clipRect.Intersect(annotation.MB.SK);
					}
					shapeClipRect = clipRect;
				}
				else if (global::A.VH.O(segment, null))
				{
					if (clipOnScaleBreak)
					{
						clipRect.Intersect(new System.Drawing.Rectangle((int)segment.J.X, (int)segment.J.Y, (int)segment.J.Width, (int)segment.J.Height));
						shapeClipRect = clipRect;
					}
					if (!annotation.m_bLimitInsideGraphMargins)
					{
						shapeClipRect = clipRect;
					}
					else
					{
						// Inside the graph margins the shape clip takes the segment's rounded left
						// edge and width, widened by the rounded scale-break gap. On a reversed
						// axis X also moves left by the gap. For example, left 100.4, width 200.6
						// and gap 5 give X 100 and width 206, or X 95 when reversed.
						shapeClipRect.X = MathRoutines.RoundToInt(segment.J.Left);
						shapeClipRect.Width = MathRoutines.RoundToInt(segment.J.Width);
						if (0 <= segment.I)
						{
							int gap = MathRoutines.RoundToInt(annotation.MB.IL[segment.I].m_fGap);
							shapeClipRect.Width += gap;
							if (annotation.MB.m_bReversed)
							{
								shapeClipRect.X -= gap;
							}
						}
					}
				}
			}
			System.Drawing.RectangleF savedClip = QAB.XB();
			// The shadow is drawn when IF is set, the shadow is visible and SC is non-null. Its
			// rectangle is centred on VD with size XD and shifted by the shadow offset. It is
			// filled solid in the shadow colour with no border, and the temporary Fill is disposed
			// afterwards.
			if (annotation.IF && annotation.m_shadow.m_bVisible && annotation.SC != null)
			{
				System.Drawing.RectangleF shadowRect = new System.Drawing.RectangleF(annotation.VD.X - annotation.XD.Width / 2f + annotation.m_shadow.m_offset.m_iX, annotation.VD.Y - annotation.XD.Height / 2f
				+ annotation.m_shadow.m_offset.m_iY, annotation.XD.Width, annotation.XD.Height);
				QAB.YB(clipRect);
				QAB.KB();
				TJD(annotation.SC);
				QAB.LB();
				Fill shadowFill = new Fill(null);
				shadowFill.m_color = annotation.m_shadow.m_color;
				shadowFill.m_enumGradientFillType = GradientFill.Solid;
				SKD(shadowRect, annotation.ZD, shadowFill, false, System.Drawing.RectangleF.Empty, annotation.m_dAngle, BorderType.None, 0f, System.Drawing.Color.Transparent
				, System.Drawing.Color.Transparent);
				QAB.NB();
				shadowFill.Dispose();
			}
			// NC is drawn under the shape clip, followed by OC and PC when present, before the
			// clip switches to clipRect.
			if (annotation.NC != null)
			{
				QAB.YB(shapeClipRect);
				QAB.HB(annotation.NC);
				if (annotation.OC != null)
				{
					QAB.HB(annotation.OC);
				}
				if (annotation.PC != null)
				{
					QAB.HB(annotation.PC);
				}
			}
			QAB.YB(clipRect);
			if (annotation.IF)
			{
				if (annotation.RC != null)
				{
					QAB.KB();
					TJD(annotation.RC);
					QAB.LB();
					// The fill rectangle is the shadow rectangle without the offset: centred on VD
					// with size XD.
					System.Drawing.RectangleF fillRect = new System.Drawing.RectangleF(annotation.VD.X - annotation.XD.Width / 2f, annotation.VD.Y - annotation.XD.Height / 2f, annotation.XD.Width, annotation.XD.Height
					);
					SKD(fillRect, annotation.ZD, annotation.m_fill, false, clipRect, annotation.m_dAngle, BorderType.None, 0f, System.Drawing.Color.Transparent, System.Drawing.Color.Transparent
					);
				}
				if (annotation.QC != null)
				{
					QAB.HB(annotation.QC, true);
				}
				if (annotation.m_textStyle.m_bVisible)
				{
					BKD(annotation, annotation.KD, annotation.MD);
				}
			}
			// m_rectTextMeasured is cleared after each draw; BKD reads it after its NJC call.
			annotation.m_rectTextMeasured = System.Drawing.Rectangle.Empty;
			QAB.YB(savedClip);
		}
		#endregion
		#region private void BKD(AnnotationXY annotation, PointFloat position, PointFloat anchor)
		/// <summary>
		/// Lays out the annotation's text rows around position. anchor says which point of the
		/// measured text block sits there, with 0.5, 0.5 meaning the centre. Each row is queued as
		/// a BatchTextDrawItem in GE when m_bLayerGrouping is on, or drawn at once with QAB.EC. All
		/// shadow rows are emitted before any text row.
		/// </summary>
		private void BKD(Arction.Wpf.Charting.Annotations.AnnotationXY annotation, PointFloat position, PointFloat anchor)
		{
			// position is truncated to whole pixels, and the result is also the pivot for
			// rotation.
			Arction.RenderingDefinitions.PointFloat origin = new Arction.RenderingDefinitions.PointFloat((int)
            position.X, (int)position.Y);
			// The WinForms font is created through PNE when it does not exist yet.
			if (annotation.m_textStyle.m_font.m_fontWinforms == null)
			{
				annotation.m_textStyle.m_font.PNE();
			}
			System.Drawing.Font font = annotation.m_textStyle.m_font.m_fontWinforms;
			annotation.NJC(true);
			Arction.RenderingDefinitions.PointFloat rowPosition;
			Arction.RenderingDefinitions.BatchTextDrawItem drawItem;
			System.Drawing.RectangleF textRect = annotation.m_rectTextMeasured;
			// anchorOffset moves the block centre away from the anchor point. With width 100 and
			// anchor.X 0 the offset is 50, so the centre lies 50 px right of origin and the left
			// edge sits at origin.
			PointFloat anchorOffset = new PointFloat((float)textRect.Width * (0.5f - anchor.X), (float)textRect.Height
			* (.5f - anchor.Y));
			float centerX = origin.X + MathRoutines.RoundToInt(anchorOffset.X);
			float centerY = origin.Y + MathRoutines.RoundToInt(anchorOffset.Y);
			float halfWidth = textRect.Width / 2;
			float left = centerX - halfWidth;
			float right = centerX + halfWidth;
			Arction.RenderingDefinitions.PointFloat textAnchor = new Arction.RenderingDefinitions.PointFloat(0.5f, 0.5f);
			// The annotation angle is converted to radians once for all rows.
			float angleRadians = SharpDX.MathUtil.DegreesToRadians((float)annotation.m_dAngle);
			System.Drawing.RectangleF rowRect;
			rowRect = default(System.Drawing.RectangleF);
			// rowY starts at the block top. Half a row height is added before the first row and a
			// full row height after each row, so each row's Y is its centre. For example, centre
			// 200, block height 60 and row height 20 give rows at 180, 200 and 220.
			float rowY = centerY - textRect.Height / 2;
			if (0 < annotation.m_iRowCount)
			{
				rowRect.Height = annotation.m_fRowHeight;
				if (annotation.m_textStyle.m_shadow.m_style != TextShadowStyle.Off)
				{
					for (int row = 0; row < annotation.m_iRowCount; row++)
					{
						string rowText = annotation.m_sRowStrings[row];
						rowRect.Width = annotation.m_fRowWidths[row];
						if (row == 0)
						{
							rowY += rowRect.Height / 2;
						}
						float rowX;
						// With left alignment the row's left edge sits at the block's left, with
						// right alignment its right edge sits at the block's right, and otherwise
						// the row is centred on centerX.
						if (annotation.m_textStyle.m_textAlignmentMultiLine == AlignmentHorizontal.Left)
						{
							rowX = left + rowRect.Width / 2;
						}
						else if (annotation.m_textStyle.m_textAlignmentMultiLine == AlignmentHorizontal.Right)
						{
							rowX = right - rowRect.Width / 2;
						}
						else
						{
							rowX = centerX;
						}
						rowPosition = new Arction.RenderingDefinitions.PointFloat(rowX, rowY);
						rowY += rowRect.Height;
						// A row is rotated around origin by RMC only when the angle is not a
						// multiple of 360.
						if (annotation.m_dAngle % 360 != 0)
						{
							Arction.Wpf.Charting.Axes.AxisRoundBase.RMC(origin, ref rowPosition, (double)angleRadians);
						}
						if (annotation.m_textStyle.m_shadow.m_style != TextShadowStyle.Off)
						{
							TextShadow shadow = annotation.m_textStyle.m_shadow;
							// DropShadow draws the row once, shifted by the shadow offset, in the
							// shadow colour.
							if (annotation.m_textStyle.m_shadow.m_style == TextShadowStyle.DropShadow)
							{
								Arction.RenderingDefinitions.PointFloat shadowPosition = new Arction.RenderingDefinitions.PointFloat
								(rowPosition.X + shadow.m_offset.m_iX, rowPosition.Y + shadow.m_offset.m_iY);
								System.Drawing.RectangleF shadowRect = new System.Drawing.RectangleF(rowRect.Location, rowRect.Size
								);
								if (annotation.m_bLayerGrouping)
								{
									drawItem = new Arction.RenderingDefinitions.BatchTextDrawItem(annotation, null,
									rowText, shadowPosition, font, annotation.m_textStyle.m_shadow.m_color, Arction.RenderingDefinitions.Alignment
									.Centered, Arction.RenderingDefinitions.Alignment.Centered, annotation.m_dAngle
									, ref shadowRect);
									drawItem.m_pnAnchor = textAnchor;
									annotation.GE.Add(drawItem);
								}
								else
								{
									QAB.EC(rowText, shadowPosition, textAnchor, font, annotation.m_textStyle.m_shadow.m_color, annotation
									.m_dAngle, ref shadowRect);
								}
							}
							else if (annotation.m_textStyle.m_shadow.m_style == TextShadowStyle.HighContrast)
							{
								// HighContrast draws the row eight times in m_contrastColor, each
								// copy shifted one pixel toward one of the eight neighbouring
								// pixels.
								int[] offsetsX = { 1, 1, 1, 0, -1, -1, -1, 0 };
								int[] offsetsY = { -1, 0, 1, 1, 1, 0, -1, -1 };
								for (int k = 0; k < 8; k++)
								{
									System.Drawing.RectangleF contrastRect = new System.Drawing.RectangleF(rowRect.Location, rowRect.Size
									);
									Arction.RenderingDefinitions.PointFloat contrastPosition = new Arction.RenderingDefinitions.PointFloat
									(rowPosition.X + offsetsX[k], rowPosition.Y + offsetsY[k]);
									if (annotation.m_bLayerGrouping)
									{
										drawItem = new Arction.RenderingDefinitions.BatchTextDrawItem(annotation, null,
										rowText, contrastPosition, font, annotation.m_textStyle.m_shadow.m_contrastColor, Arction.RenderingDefinitions.Alignment
										.Centered, Arction.RenderingDefinitions.Alignment.Centered, annotation.m_dAngle
										, ref contrastRect);
										drawItem.m_pnAnchor = textAnchor;
										annotation.GE.Add(drawItem);
									}
									else
									{
										QAB.EC(rowText, contrastPosition, textAnchor, font, annotation.m_textStyle.m_shadow.m_contrastColor
										, annotation.m_dAngle, ref contrastRect);
									}
								}
							}
						}
					}
					// rowY is reset to the block top, so the text pass repeats the same row
					// positions.
					rowY = centerY - textRect.Height / 2;
				}
				for (int row = 0; row < annotation.m_iRowCount; row++)
				{
					string rowText = annotation.m_sRowStrings[row];
					rowRect.Width = annotation.m_fRowWidths[row];
					if (row == 0)
					{
						rowY += rowRect.Height / 2;
					}
					float rowX;
					if (annotation.m_textStyle.m_textAlignmentMultiLine == AlignmentHorizontal.Left)
					{
						rowX = left + rowRect.Width / 2;
					}
					else if (annotation.m_textStyle.m_textAlignmentMultiLine == AlignmentHorizontal.Right)
					{
						rowX = right - rowRect.Width / 2;
					}
					else
					{
						rowX = centerX;
					}
					rowPosition = new Arction.RenderingDefinitions.PointFloat(rowX, rowY);
					rowY += rowRect.Height;
					// The text pass skips blank or whitespace rows but still advances rowY past
					// them; the shadow pass does not skip them.
					if (!string.IsNullOrWhiteSpace(rowText))
					{
						if (annotation.m_dAngle % 360 != 0)
						{
							Arction.Wpf.Charting.Axes.AxisRoundBase.RMC(origin, ref rowPosition, (double)angleRadians);
						}
						if (annotation.m_bLayerGrouping)
						{
							drawItem = new Arction.RenderingDefinitions.BatchTextDrawItem(annotation, null, rowText
							, rowPosition, font, annotation.m_textStyle.m_color, Arction.RenderingDefinitions.Alignment
							.Centered, Arction.RenderingDefinitions.Alignment.Centered, annotation.m_dAngle, ref rowRect);
							drawItem.m_pnAnchor = textAnchor;
							annotation.GE.Add(drawItem);
						}
						else
						{
							QAB.EC(rowText, rowPosition, textAnchor, font, annotation.m_textStyle.m_color, annotation.m_dAngle, ref
							rowRect);
						}
					}
				}
			}
		}
		#endregion
		#region private void YJD(AxisX axisX, BC layer, Rectangle graphArea)
		/// <summary>
		/// Draws each visible constant line bound to axisX on the given layer as a horizontal line
		/// at its Y value, across the plot or the current scale-break segment. It returns at once
		/// when the list is null or empty.
		/// </summary>
		private void YJD(Arction.Wpf.Charting.Axes.AxisX axisX, global::A.BC layer, System.Drawing.Rectangle graphArea)
		{
			if (m_viewXY.m_listConstantLineSeries == null || m_viewXY.m_listConstantLineSeries.Count < 1)
			{
				return;
			}
			float segmentTop = 0, segmentHeight = 0;
			float lineY;
			bool hidden = false;
			YAxesLayout yAxesLayout = YAxesLayout.Layered;
			if (m_viewXY.m_axisLayout != null)
			{
				yAxesLayout = m_viewXY.m_axisLayout.m_YAxesLayout;
			}
			Arction.Wpf.Charting.Axes.AxisY axisY;
			bool onLayer;
			float gap;
			bool reversed;
			Arction.Wpf.Charting.Axes.ScaleBreak scaleBreak;
			float xStart, xEnd;
			global::A.QC lineData;
			System.Drawing.Color highlightColor;
			float extraWidth;
			System.Drawing.RectangleF clipRect;
			System.Drawing.RectangleF stackClip;
			global::A.QC gradientData;
			foreach (Arction.Wpf.Charting.SeriesXY.ConstantLine constantLine in m_viewXY.m_listConstantLineSeries)
			{
				// Lines with a negative axis index or that are not visible are skipped silently; a
				// failing DNE or ENE check throws a ChartException.
				if (constantLine.m_iAssignXAxisIndex >= 0 && constantLine.m_iAssignYAxisIndex >= 0 && constantLine.m_bVisible)
				{
					if (!constantLine.GTD(m_viewXY))
					{
						constantLine.TDC(m_viewXY);
					}
					if (!m_viewXY.DNE(constantLine))
					{
						throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, global::A.DM.C(31303), false);
					}
					if (constantLine.MB == axisX)
					{
						if (!m_viewXY.ENE(constantLine))
						{
							throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, global::A.DM.C(31426), false);
						}
						axisY = constantLine.NB;
						axisY.GetGraphSegmentTopAndHeight(out segmentTop, out segmentHeight);
						// The same layer rule as for bands applies: lines behind the series go on
						// layer A and the others on layer C.
						onLayer = (constantLine.m_bIsBehind && layer == global::A.BC.A) || (!constantLine.m_bIsBehind && layer == global::A.BC.C);
						if (onLayer)
						{
							constantLine.ITD(ref hidden);
							if (!hidden)
							{
								// gap stays -1 unless axisX.AL carries a scale-break index.
								gap = -1f;
								reversed = axisX.m_bReversed;
								if (global::A.VH.O(axisX.AL, null) && 0 <= axisX.AL.I)
								{
									scaleBreak = axisX.IL[axisX.AL.I];
									gap = scaleBreak.m_fGap;
								}
								// Without a segment the line runs from one line width left of 0 to
								// one line width right of KS.
								xStart = -constantLine.m_lineStyle.m_fWidth;
								xEnd = KS + constantLine.m_lineStyle.m_fWidth;
								lineData = null;
								lineY = axisY.MNC(constantLine.m_dValue, segmentTop, segmentHeight);
								// With AL present, edges chain across calls as for bands. On a
								// non-reversed axis the end is the segment's right edge plus gap,
								// truncated into COB, and the start comes from COB when BOB is
								// false. The reversed branch mirrors this on the left.
								if (global::A.VH.O(axisX.AL, null))
								{
									if (reversed)
									{
										if (!constantLine.BOB)
										{
											xEnd = constantLine.COB;
										}
										xStart = (int)(axisX.AL.J.Left - gap);
										constantLine.COB = xStart;
									}
									else
									{
										if (!constantLine.BOB)
										{
											xStart = constantLine.COB;
										}
										xEnd = axisX.AL.J.Right + gap;
										constantLine.COB = (int)xEnd;
									}
								}
								// KOB spans RK horizontally and is centred on lineY, with the line
								// width truncated to int as its height. For example, lineY 100 and
								// width 3 give Y 98 and height 3.
								constantLine.KOB = new System.Drawing.Rectangle(constantLine.MB.RK.X, (int)(lineY - constantLine.m_lineStyle.m_fWidth / 2), constantLine
								.MB.RK.Width, (int)constantLine.m_lineStyle.m_fWidth);
								// When BOB is set, the start edge (or the end edge on a reversed
								// axis) snaps to KOB's edge; otherwise both ends are clamped into
								// KOB's horizontal span.
								if (constantLine.BOB)
								{
									constantLine.BOB = false;
									if (reversed)
									{
										xEnd = constantLine.KOB.Right;
									}
									else
									{
										xStart = constantLine.KOB.X;
									}
								}
								else
								{
									if (xStart < constantLine.KOB.X)
									{
										xStart = constantLine.KOB.X;
									}
									if (constantLine.KOB.Right < xEnd)
									{
										xEnd = constantLine.KOB.Right;
									}
								}
								// A highlighted line is drawn 2 px wider in a 50% blend of its
								// colour with DefaultColors.K, or with UR in Blink mode, where IS
								// is also incremented. HB records whether the highlighted form was
								// used.
								if (constantLine.IsHighlighted())
								{
									highlightColor = DefaultColors.K;
									extraWidth = 0;
									if (constantLine.m_mouseHighlight == MouseOverHighlight.Blink)
									{
										constantLine.HB = true;
										highlightColor = UR;
										IS++;
										extraWidth = 2;
									}
									else
									{
										constantLine.HB = true;
										highlightColor = DefaultColors.K;
										extraWidth = 2;
									}
									lineData = QAB.SB(new Arction.RenderingDefinitions.PointFloat[] { new Arction.RenderingDefinitions.PointFloat
									(xStart, lineY), new Arction.RenderingDefinitions.PointFloat(xEnd, lineY) }, false, constantLine
									.m_lineStyle.m_fWidth + extraWidth, constantLine.m_lineStyle.m_enumPattern, constantLine.m_lineStyle.m_iPatternScale
									, constantLine.m_lineStyle.m_enumAntiAliasing, ExtensionsClass.CalculateGradient(constantLine
									.m_lineStyle.m_color, highlightColor, 50d).ToArgb(), constantLine.m_lineStyle.KBB, true, false
									);
								}
								else
								{
									constantLine.HB = false;
									lineData = QAB.SB(new Arction.RenderingDefinitions.PointFloat[] { new Arction.RenderingDefinitions.PointFloat
									(xStart, lineY), new Arction.RenderingDefinitions.PointFloat(xEnd, lineY) }, false, constantLine
									.m_lineStyle.m_fWidth, constantLine.m_lineStyle.m_enumPattern, constantLine.m_lineStyle.m_iPatternScale
									, constantLine.m_lineStyle.m_enumAntiAliasing, constantLine.m_lineStyle.m_color.ToArgb(), constantLine
									.m_lineStyle.KBB, true, false);
								}
								// The clip keeps graphArea's vertical extent and limits X to
								// xStart..xEnd.
								clipRect = graphArea;
								clipRect.X = xStart;
								clipRect.Width = xEnd - xStart;
								constantLine.BOB = false;
								// Stack limiting works as for bands: the Y segment span replaces
								// the vertical extent, trimmed to graphArea.
								if (constantLine.m_bLimitYToStackSegment
								&& (yAxesLayout == YAxesLayout.Stacked || yAxesLayout == YAxesLayout.Segmented))
								{
									stackClip = new System.Drawing.RectangleF(clipRect.Left, segmentTop, clipRect.Width, segmentHeight);
									stackClip.Intersect(graphArea);
									QAB.YB(stackClip);
								}
								else
								{
									QAB.YB(clipRect);
								}
								// The gradient data covers the whole axisX minimum..maximum range.
								// It goes through QAB.KB, JB with clipRect, MB and LB, and QAB.NB
								// follows once the line is drawn.
								if (constantLine.ZKB != null)
								{
									QAB.KB();
									QAB.JB(clipRect);
									gradientData = IKD(constantLine, axisX.m_dMinimum, axisX.m_dMaximum, segmentTop, segmentHeight);
									QAB.MB(gradientData);
									QAB.LB();
									Arction.RenderingEngine.DrawData.Dispose(gradientData);
								}
								QAB.HB(lineData, true);
								if (constantLine.ZKB != null)
								{
									QAB.NB();
								}
								// The line data is disposed after each draw, and JJB is disposed
								// and set to null.
								lineData.Dispose();
								Arction.RenderingEngine.DrawData.DisposeAndNull(ref constantLine.JJB);
							}
						}
					}
				}
			}
		}
		#endregion
	}
}
