/*
 * Draws the bar series that belong to one X axis, repeating the whole process for each Y axis of
 * the XY view. For each Y axis it keeps the visible series bound to this exact axis pair and hands
 * them to FJC, EJC and DJC, which build the group list. It then records the first and last group
 * on the X axis and draws in three passes: shadows, then bars with their labels, then the labels
 * of stacked bars that were held back. Highlight colours are written into the per-bar fills just
 * before the bars are drawn and put back right after, so the series' own fill settings come out of
 * the call unchanged. Around each step, the rectangle returned by m_rd.VF is saved and later
 * handed back to m_rd.UF.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;

using Arction.LightningChartUltimate.Axes;
using Arction.LightningChartUltimate.Views.ViewXY;
using Arction.LightningChartUltimate.SeriesXY;


namespace Arction.LightningChartUltimate
{
	public sealed partial class LightningChartUltimate : System.Windows.Forms.UserControl, IChartNode
	{
		/// <summary>
		/// graphRect is used to cull shadows and is the default rectangle passed to m_rd.UF. The
		/// first series that fails either axis check stops the whole call with a ChartException,
		/// even if that series would not have been drawn on this axis pair.
		/// </summary>
		private void CJC(AxisX axisX, Rectangle graphRect)
		{
			// This starting value is never read, because GetGraphSegmentTopAndHeight overwrites
			// segmentTop for each Y axis before it is used.
			float segmentTop = m_viewXY.m_iMarginTop;
			// Layered is used when the view has no axis layout object. Only Stacked and Segmented
			// layouts let m_bLimitYToStackSegment narrow the drawing rectangle to the axis
			// segment.
			YAxesLayout yAxesLayout = YAxesLayout.Layered;
			if (m_viewXY.m_axisLayout != null)
			{
				yAxesLayout = m_viewXY.m_axisLayout.m_YAxesLayout;
			}

			int yAxisCount = m_viewXY.m_listYAxes.Count;
			for (int yAxisIndex = 0; yAxisIndex < yAxisCount; yAxisIndex++)
			{
				AxisY axisY = m_viewXY.m_listYAxes[yAxisIndex];
				List<BarSeries> seriesList = new List<BarSeries>();
				float segmentHeight;
				axisY.GetGraphSegmentTopAndHeight(out segmentTop, out segmentHeight);
				int maxValueCount = 0;
				int groupCount = 0;
				// This is the X-axis screen coordinate of the value 0. It is computed once per Y
				// axis and passed to DJC.
				float zeroCoord = axisX.ValueToCoord(0d);
				// AVC receives this flag by ref, and the value it holds after the call decides
				// whether that series is kept.
				bool excluded = false;

				int barSeriesCount = m_viewXY.m_listBarSeries.Count;
				for (int seriesIndex = 0; seriesIndex < barSeriesCount; seriesIndex++)
				{
					BarSeries series = m_viewXY.m_listBarSeries[seriesIndex];
					// When either series.A or series.B is null, SetSubNodeOwners is called with
					// the view before the two axis checks run.
					if (series.A == null || series.B == null)
					{
						series.SetSubNodeOwners(m_viewXY);
					}
					if (!m_viewXY.BJD(series))
					{
						throw new ChartException(ErrorType.InvalidAxisIndexForSeries, A.TI.B(24260), DateTime.Now);
					}
					if (!m_viewXY.CJD(series))
					{
						throw new ChartException(ErrorType.InvalidAxisIndexForSeries, A.TI.B(24383), DateTime.Now);
					}
					series.AVC(ref excluded);
					// CB and DB are compared by reference, so a series is kept only if it is
					// visible and bound to exactly this X axis and this Y axis. Its AFB list,
					// which the passes below read as bar rectangles, is cleared here and is read
					// again only after FJC, EJC and DJC have run.
					if (series.m_bVisible && series.CB == axisX && series.DB == axisY && !excluded)
					{
						series.AFB.Clear();
						series.BFB.Clear();
						seriesList.Add(series);
						// maxValueCount is the longest m_aValues array among the kept series. For
						// example, arrays of 3, 7 and 5 values give 7. It stays 0 when no series
						// is kept.
						if (series.m_aValues.Length > maxValueCount)
						{
							maxValueCount = series.m_aValues.Length;
						}
					}
				}

				List<A.JH> groups = new List<A.JH>();
				int visibleSeriesCount = seriesList.Count;
				// FJC receives a groupCount of 0, and its return value is discarded two lines
				// later in favour of groups.Count. axisY.EJ holds the same list instance, so any
				// later changes EJC or DJC make to groups are also seen through axisY.EJ.
				groupCount = FJC(seriesList, maxValueCount, groupCount, groups, visibleSeriesCount);
				axisY.EJ = groups;
				groupCount = groups.Count;
				// PM minus the view's bottom margin is passed to EJC as the bottom edge.
				int graphBottom = PM - m_viewXY.m_iMarginBottom;
				int lastGroupIndex = -1;
				// lastGroupIndex starts at -1 and is replaced by EJC's result, which DJC then
				// receives.
				lastGroupIndex = EJC(axisY, groupCount, groups, graphBottom, lastGroupIndex);
				groupCount = DJC(axisX, axisY, groupCount, zeroCoord, groups, lastGroupIndex);
				// PI and QI are cleared before being set to the first and last group. Because this
				// runs once per Y axis, after the loop they hold the groups of the last Y axis, or
				// null if that axis had no groups.
				axisX.PI = null;
				axisX.QI = null;
				if (groups.Count > 0)
				{
					axisX.PI = groups[0];
					axisX.QI = groups[groups.Count - 1];
				}

				// These float bounds are used by the shadow culling test and the label test below.
				float clipLeft = graphRect.Left;
				float clipRight = graphRect.Right;
				float clipTop = graphRect.Top;
				float clipBottom = graphRect.Bottom;

				//Shadows
				for (int seriesIndex = 0; seriesIndex < visibleSeriesCount; seriesIndex++)
				{
					// segmentTop and segmentHeight are read from series.DB, which is axisY for
					// every kept series.
					BarSeries series = seriesList[seriesIndex];
					int barCount = series.AFB.Count;
					series.DB.GetGraphSegmentTopAndHeight(out segmentTop, out segmentHeight);
					A.U clipMask = null;
					// A non-null HCB turns on the mask path in both passes. AFC builds the mask
					// from the X-axis range and the segment, m_rd.XF receives it, and m_rd.YF is
					// called once the series is done.
					bool useClipMask = series.HCB != null;
					if (useClipMask)
					{
						clipMask = AFC(series, axisX.m_dMinimum, axisX.m_dMaximum, segmentTop, segmentHeight);
					}
					if (series.m_shadow.m_bVisible)
					{
						// The rectangle saved here is handed back to m_rd.UF at the end of the
						// shadow branch, so the shadow pass leaves it as it found it.
						RectangleF oldClip = m_rd.VF();
						m_rd.UF(graphRect);
						RectangleF[] shadowRects = new RectangleF[barCount];
						for (int barIndex = 0; barIndex < barCount; barIndex++)
						{
							RectangleF bar = series.AFB[barIndex];
							// A bar is skipped only when both the bar and its shifted copy lie
							// fully on one outside side of the bounds, and Max and Min handle
							// negative offsets. For example, a bar from 100 to 120 with offset X
							// -30 and clipLeft 95 gives Max(90,120) = 120, which is not below 95,
							// so the bar is kept.
							bool outside = Math.Max(bar.Right + series.m_shadow.m_offset.m_iX, bar.Right) < clipLeft
								|| clipRight < Math.Min(bar.Left, bar.Left + series.m_shadow.m_offset.m_iX)
								|| Math.Max(bar.Bottom, bar.Bottom + series.m_shadow.m_offset.m_iY) < clipTop
								|| clipBottom < Math.Min(bar.Top, bar.Top + series.m_shadow.m_offset.m_iY);
							if (!outside)
							{
								shadowRects[barIndex].X = bar.X + series.m_shadow.m_offset.m_iX;
								shadowRects[barIndex].Y = bar.Y + series.m_shadow.m_offset.m_iY;
								shadowRects[barIndex].Width = bar.Width;
								shadowRects[barIndex].Height = bar.Height;
							}
							else
							{
								// A skipped entry keeps X and Y at 0 and gets width 0. The array
								// still has one entry per bar, so its indexes match AFB.
								shadowRects[barIndex].Width = 0f;
							}
						}
						// The shadow colour is passed for every colour argument. The result is
						// stored in ZEB and later passed to m_rd.YH once the rectangle is set.
						series.ZEB = m_rd.BH(shadowRects, series.m_shadow.m_color, series.m_shadow.m_color, Direction.None, 0f, series.m_shadow.m_color);

						// The segment rectangle spans the graph width and the Y-axis segment
						// height, and is intersected with graphRect so it never extends past the
						// graph area.
						if (series.m_bLimitYToStackSegment && (yAxesLayout == YAxesLayout.Stacked || yAxesLayout == YAxesLayout.Segmented))
						{
							RectangleF segmentRect = new RectangleF(graphRect.Left, segmentTop, graphRect.Width, segmentHeight);
							segmentRect.Intersect(graphRect);
							m_rd.UF(segmentRect);
							if (useClipMask)
							{
								// With a mask, a white geometry covering the same rectangle goes
								// to m_rd.WF before m_rd.XF receives the mask. The bar pass
								// follows the same order.
								m_rd.WF(m_rd.BH(new RectangleF[] { segmentRect }, Color.White, Color.White, Direction.None, 0f, Color.White));
								m_rd.XF(clipMask);
							}
						}
						else
						{
							m_rd.UF(graphRect);
							if (useClipMask)
							{
								m_rd.WF(m_rd.BH(new RectangleF[] { graphRect }, Color.White, Color.White, Direction.None, 0f, Color.White));
								m_rd.XF(clipMask);
							}
						}
						m_rd.YH(series.ZEB);
						m_rd.UF(oldClip);
					}
					else
					{
						// ZEB is set to null when the series has no visible shadow.
						series.ZEB = null;
					}
					if (useClipMask)
					{
						m_rd.YF();
					}
				}

				//Bars and labels
				List<List<A.GH>> deferredLabelTexts = new List<List<A.GH>>();
				List<BarSeries> deferredLabelSeries = new List<BarSeries>();
				List<RectangleF> deferredLabelRects = new List<RectangleF>();
				List<RectangleF> deferredLabelSavedClips = new List<RectangleF>();
				List<bool> deferredLabelRestoreClip = new List<bool>();

				for (int seriesIndex = 0; seriesIndex < visibleSeriesCount; seriesIndex++)
				{
					BarSeries series = seriesList[seriesIndex];
					series.DB.GetGraphSegmentTopAndHeight(out segmentTop, out segmentHeight);
					A.U clipMask = null;
					bool useClipMask = series.HCB != null;
					if (useClipMask)
					{
						clipMask = AFC(series, axisX.m_dMinimum, axisX.m_dMaximum, segmentTop, segmentHeight);
					}
					RectangleF oldClip = m_rd.VF();
					// && binds tighter than ||, so ZZ alone makes the series highlighted.
					// Otherwise C must be non-zero and the highlight mode must not be None. WZ
					// stores the result.
					bool highlighted = series.ZZ || series.C != 0 && series.m_mouseHighlight != MouseOverHighlight.None;
					series.WZ = highlighted;
					int barCount = series.AFB.Count;
					if (0 < barCount)
					{
						// m_rd.LG rebuilds YJ when the fill style is Bitmap, an image is set, and
						// YJ is either null or m_rd.SG(YJ) returns true.
						if (series.m_fill.m_enumStyle == RectFillStyle.Bitmap
							&& series.m_fill.m_bitmapFill.m_image != null
							&& (series.m_fill.m_bitmapFill.YJ == null || m_rd.SG(series.m_fill.m_bitmapFill.YJ)))
						{
							series.m_fill.m_bitmapFill.YJ = m_rd.LG(series.m_fill.m_bitmapFill.m_image, series.m_fill.m_bitmapFill.m_btImageAlpha, false);
						}
						// CFB is grown to one Fill per bar, each made by Fill.VXB from the series
						// fill. When CFB is longer than AFB, ZVC receives the start index
						// AFB.Count and the surplus; for example, 5 bars and 8 fills give ZVC(5,
						// 3).
						while (series.CFB.Count < barCount)
						{
							series.CFB.Add(Fill.VXB(series.m_fill, true));
						}
						if (series.CFB.Count > series.AFB.Count)
						{
							for (int fillIndex = series.AFB.Count; fillIndex < series.CFB.Count; fillIndex++)
							{
								series.ZVC(series.AFB.Count, series.CFB.Count - series.AFB.Count);
							}
						}
						int fillCount = series.CFB.Count;
						// The original colours and gradient type are saved here so the highlight
						// written into CFB can be undone once the bars are drawn.
						Color fillColor = series.m_fill.m_color;
						Color fillColorGradient = series.m_fill.m_colorGradient;
						Color imageTintColor = series.m_fill.m_bitmapFill.m_imageTintColor;
						GradientFill gradientFillType = series.m_fill.m_enumGradientFillType;
						if (highlighted)
						{
							// Blink increments OM on every draw and blends the fill, gradient and
							// tint colours with ZL using 50d. Simple blends them with
							// DefaultColors.SimpleHighlightGradient instead. Any other mode leaves
							// CFB as it is.
							if (series.m_mouseHighlight == MouseOverHighlight.Blink)
							{
								OM++;
								for (int fillIndex = 0; fillIndex < fillCount; fillIndex++)
								{
									series.CFB[fillIndex].m_color = ChartTools.CalcGradient(fillColor, ZL, 50d);
									series.CFB[fillIndex].m_colorGradient = ChartTools.CalcGradient(fillColorGradient, ZL, 50d);
									series.CFB[fillIndex].m_bitmapFill.m_imageTintColor = ChartTools.CalcGradient(imageTintColor, ZL, 50d);
									series.CFB[fillIndex].m_enumGradientFillType = gradientFillType;
								}
							}
							else if (series.m_mouseHighlight == MouseOverHighlight.Simple)
							{
								for (int fillIndex = 0; fillIndex < fillCount; fillIndex++)
								{
									series.CFB[fillIndex].m_color = ChartTools.CalcGradient(fillColor, DefaultColors.SimpleHighlightGradient, 50d);
									series.CFB[fillIndex].m_colorGradient = ChartTools.CalcGradient(fillColorGradient, DefaultColors.SimpleHighlightGradient, 50d);
									series.CFB[fillIndex].m_bitmapFill.m_imageTintColor = ChartTools.CalcGradient(imageTintColor, DefaultColors.SimpleHighlightGradient, 50d);
									series.CFB[fillIndex].m_enumGradientFillType = gradientFillType;
								}
							}
						}
						m_rd.UF(graphRect);
						if (series.m_bLimitYToStackSegment && (yAxesLayout == YAxesLayout.Stacked || yAxesLayout == YAxesLayout.Segmented))
						{
							RectangleF segmentRect = new RectangleF(graphRect.Left, segmentTop, graphRect.Width, segmentHeight);
							segmentRect.Intersect(graphRect);
							m_rd.UF(segmentRect);
							if (useClipMask)
							{
								// Only the stencil buffer is cleared, to 0. After that, a white
								// geometry of all bar rectangles, including the border width, goes
								// to m_rd.WF before the mask.
								m_rd.SD.Clear(SharpDX.Direct3D9.ClearFlags.Stencil, YN, 1f, 0);
								m_rd.WF(m_rd.BH(series.AFB.ToArray(), Color.White, Color.White, Direction.None, series.m_fBorderWidth, Color.White));
								m_rd.XF(clipMask);
							}
						}
						else
						{
							m_rd.UF(graphRect);
							if (useClipMask)
							{
								m_rd.SD.Clear(SharpDX.Direct3D9.ClearFlags.Stencil, YN, 1f, 0);
								m_rd.WF(m_rd.BH(series.AFB.ToArray(), Color.White, Color.White, Direction.None, series.m_fBorderWidth, Color.White));
								m_rd.XF(clipMask);
							}
						}
						// TIC receives the bar rectangles, the per-bar fills, the border width and
						// colour, and whether a mask is in use.
						TIC(series.AFB, series.CFB, 0d, series.m_fBorderWidth, series.m_colorBorder, useClipMask);
						if (useClipMask)
						{
							m_rd.YF();
						}
						// The saved colours are written back to m_fill and to every CFB entry. The
						// gradient type is not written back because the highlight code set it to
						// its own original value.
						if (highlighted)
						{
							series.m_fill.m_color = fillColor;
							series.m_fill.m_colorGradient = fillColorGradient;
							for (int fillIndex = 0; fillIndex < fillCount; fillIndex++)
							{
								series.CFB[fillIndex].m_color = fillColor;
								series.CFB[fillIndex].m_colorGradient = fillColorGradient;
								series.CFB[fillIndex].m_bitmapFill.m_imageTintColor = imageTintColor;
							}
						}
					}

					for (int barIndex = 0; barIndex < barCount; barIndex++)
					{
						RectangleF bar = series.AFB[barIndex];
						// A label is built only when the label style is visible and the value at
						// the same index as the bar has non-empty Text.
						if (series.m_labelStyle.m_bVisible && series.m_aValues[barIndex].Text != null && series.m_aValues[barIndex].Text.Length > 0)
						{
							double value = series.m_aValues[barIndex].Value;
							Alignment horizAlign = Alignment.Center;
							Alignment vertAlign = Alignment.Center;
							int labelX = 0;
							float labelY = 0f;
							bool segmentAligned = false;

							// BarTop and BarBottom anchor the label on the bar's edges, while
							// StackSegmentTop and StackSegmentBottom anchor it on the segment's
							// edges. m_bOutside pushes the label away from the bar or segment by
							// m_iDistance, plus the border width when the border is Outer;
							// otherwise the label is pulled inward. For example, with bar.Y at
							// 200, outside, a distance of 4 and an Outer border of width 1, labelY
							// becomes 195 with Near alignment.
							if (series.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.BarTop)
							{
								labelY = MathRoutines.RoundToInt(bar.Y);
								if (series.m_labelStyle.m_bOutside)
								{
									vertAlign = Alignment.Near;
									labelY -= series.m_labelStyle.m_iDistance;
									if (series.m_labelStyle.m_border.m_style == BorderType.Outer)
									{
										labelY -= series.m_labelStyle.m_border.m_fWidth;
									}
								}
								else
								{
									vertAlign = Alignment.Far;
									labelY += series.m_labelStyle.m_iDistance;
									if (series.m_labelStyle.m_border.m_style == BorderType.Outer)
									{
										labelY += series.m_labelStyle.m_border.m_fWidth;
									}
								}
							}
							else if (series.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.BarCenter)
							{
								labelY = MathRoutines.RoundToInt(bar.Y + bar.Height / 2f);
								vertAlign = Alignment.Center;
							}
							else if (series.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.BarBottom)
							{
								labelY = MathRoutines.RoundToInt(bar.Y + bar.Height);
								if (series.m_labelStyle.m_bOutside)
								{
									vertAlign = Alignment.Far;
									labelY += series.m_labelStyle.m_iDistance;
									if (series.m_labelStyle.m_border.m_style == BorderType.Outer)
									{
										labelY += series.m_labelStyle.m_border.m_fWidth;
									}
								}
								else
								{
									vertAlign = Alignment.Near;
									labelY -= series.m_labelStyle.m_iDistance;
									if (series.m_labelStyle.m_border.m_style == BorderType.Outer)
									{
										labelY -= series.m_labelStyle.m_border.m_fWidth;
									}
								}
							}
							else if (series.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.StackSegmentTop)
							{
								// Segment-aligned labels save the rectangle from m_rd.VF and pass
								// RectangleF.Empty to m_rd.UF, then restore the saved rectangle
								// once the label is handled.
								segmentAligned = true;
								labelY = segmentTop;
								if (series.m_labelStyle.m_bOutside)
								{
									vertAlign = Alignment.Near;
									labelY -= series.m_labelStyle.m_iDistance;
									if (series.m_labelStyle.m_border.m_style == BorderType.Outer)
									{
										labelY -= series.m_labelStyle.m_border.m_fWidth;
									}
								}
								else
								{
									vertAlign = Alignment.Far;
									labelY += series.m_labelStyle.m_iDistance;
									if (series.m_labelStyle.m_border.m_style == BorderType.Outer)
									{
										labelY += series.m_labelStyle.m_border.m_fWidth;
									}
								}
							}
							else if (series.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.StackSegmentBottom)
							{
								segmentAligned = true;
								labelY = segmentTop + segmentHeight;
								if (series.m_labelStyle.m_bOutside)
								{
									vertAlign = Alignment.Far;
									labelY += series.m_labelStyle.m_iDistance;
									if (series.m_labelStyle.m_border.m_style == BorderType.Outer)
									{
										labelY += series.m_labelStyle.m_border.m_fWidth;
									}
								}
								else
								{
									vertAlign = Alignment.Near;
									labelY -= series.m_labelStyle.m_iDistance;
									if (series.m_labelStyle.m_border.m_style == BorderType.Outer)
									{
										labelY -= series.m_labelStyle.m_border.m_fWidth;
									}
								}
							}

							bool deferred = false;
							if (series.m_labelStyle.m_enumHorizAlign == BarsTitleHorizontalAlign.BarCenter)
							{
								labelX = MathRoutines.RoundToInt(bar.X + bar.Width / 2f);
								horizAlign = Alignment.Center;
							}
							else
							{
								bool alignToLeft = false;
								bool alignLeft = series.m_labelStyle.m_enumHorizAlign == BarsTitleHorizontalAlign.BarLeft;
								bool alignRight = series.m_labelStyle.m_enumHorizAlign == BarsTitleHorizontalAlign.BarRight;
								bool reversed = series.CB.m_bReversed;
								// Without stacking, BarLeft and BarRight swap sides when the X
								// axis is reversed or the value is negative. For example, BarLeft
								// on a non-reversed axis with value -3 lands on the bar's right
								// edge, because the test is false and the else branch runs. With
								// stacking, only reversal matters and the label is deferred.
								if (m_viewXY.m_barViewOptions.m_enumStacking == BarsStacking.None)
								{
									alignToLeft = (alignLeft && !reversed && 0d <= value)
										|| (alignLeft && reversed && value < 0d)
										|| (alignRight && reversed && 0d <= value)
										|| (alignRight && !reversed && value < 0d);
								}
								else
								{
									alignToLeft = (alignLeft && !reversed) || (alignRight && reversed);
									deferred = true;
								}
								if (alignToLeft)
								{
									labelX = MathRoutines.RoundToInt(bar.X);
									if (series.m_labelStyle.m_bOutside)
									{
										horizAlign = Alignment.Near;
										labelX -= series.m_labelStyle.m_iDistance;
										if (series.m_labelStyle.m_border.m_style == BorderType.Outer)
										{
											// The border width is truncated to int because labelX
											// is an int.
											labelX -= (int)series.m_labelStyle.m_border.m_fWidth;
										}
									}
									else
									{
										horizAlign = Alignment.Far;
										labelX += series.m_labelStyle.m_iDistance;
										if (series.m_labelStyle.m_border.m_style == BorderType.Outer)
										{
											labelX += (int)series.m_labelStyle.m_border.m_fWidth;
										}
									}
								}
								else
								{
									labelX = MathRoutines.RoundToInt(bar.X + bar.Width);
									if (series.m_labelStyle.m_bOutside)
									{
										horizAlign = Alignment.Far;
										labelX += series.m_labelStyle.m_iDistance;
										if (series.m_labelStyle.m_border.m_style == BorderType.Outer)
										{
											labelX += (int)series.m_labelStyle.m_border.m_fWidth;
										}
									}
									else
									{
										horizAlign = Alignment.Near;
										labelX -= series.m_labelStyle.m_iDistance;
										if (series.m_labelStyle.m_border.m_style == BorderType.Outer)
										{
											labelX -= (int)series.m_labelStyle.m_border.m_fWidth;
										}
									}
								}
							}
							// The user offset is added after the anchor and distance have been
							// applied.
							labelX += series.m_labelStyle.m_offset.m_iX;
							labelY += series.m_labelStyle.m_offset.m_iY;

							RectangleF savedClip = RectangleF.Empty;
							if (segmentAligned)
							{
								savedClip = m_rd.VF();
								m_rd.UF(RectangleF.Empty);
							}
							else
							{
								m_rd.UF(graphRect);
							}

							List<A.GH> labelTexts = new List<A.GH>();
							Font font = series.m_labelStyle.m_font;
							// A receives m_rd.HI's result for the text and font, and B receives
							// the font size. Both are recomputed when A is empty or B differs from
							// the current font size.
							if (series.m_aValues[barIndex].A == RectangleF.Empty || series.m_aValues[barIndex].B != font.Size)
							{
								series.m_aValues[barIndex].A = m_rd.HI(series.m_aValues[barIndex].Text, font);
								series.m_aValues[barIndex].B = font.Size;
							}
							RectangleF textRect = series.m_aValues[barIndex].A;
							A.GH labelText = new A.GH(series, null, series.m_aValues[barIndex].Text, new PointFloat(labelX, labelY), font, series.m_labelStyle.m_color, horizAlign, vertAlign, series.m_labelStyle.m_dAngle, ref textRect);
							// textRect is passed by ref into the A.GH constructor, so its size may
							// change there. KCC's result becomes the centre of labelRect; for
							// example, a centre of (100,50) with a size of 40x12 gives
							// (80,44,40,12).
							PointFloat labelCenter = KCC(labelText, new ZE(m_rd.HI));
							RectangleF labelRect = new RectangleF(labelCenter.X - textRect.Width / 2f, labelCenter.Y - textRect.Height / 2f, textRect.Width, textRect.Height);
							// The horizontal test uses 0 and QM, while the vertical test uses the
							// graph's top and bottom.
							bool labelOutside = labelRect.Right < 0f || QM < labelRect.Left || labelRect.Bottom < clipTop || clipBottom < labelRect.Top;
							if (!labelOutside)
							{
								if (deferred)
								{
									deferredLabelSeries.Add(series);
									deferredLabelRects.Add(labelRect);
									deferredLabelSavedClips.Add(savedClip);
									deferredLabelRestoreClip.Add(segmentAligned);
								}
								else
								{
									if (series.m_bLimitYToStackSegment && (yAxesLayout == YAxesLayout.Stacked || yAxesLayout == YAxesLayout.Segmented))
									{
										RectangleF segmentRect = new RectangleF(graphRect.Left, segmentTop, graphRect.Width, segmentHeight);
										segmentRect.Intersect(labelRect);
										m_rd.UF(segmentRect);
									}
									else
									{
										m_rd.UF(labelRect);
									}
									JGC(labelRect, new PointFloat(0.5f, 0.5f), series.m_labelStyle.m_fill, !series.m_labelStyle.m_bOutside, m_viewXY.ZOB, series.m_labelStyle.m_dAngle, series.m_labelStyle.m_border.m_style, series.m_labelStyle.m_border.m_fWidth, series.m_labelStyle.m_border.m_color1, series.m_labelStyle.m_border.m_color2, false);
								}
								if (series.m_labelStyle.m_shadow != null)
								{
									// Texts returned by the shadow's JYC are added before the
									// label text itself.
									labelTexts.AddRange(series.m_labelStyle.m_shadow.JYC(labelText));
								}
								labelTexts.Add(labelText);
								if (deferred)
								{
									deferredLabelTexts.Add(labelTexts);
								}
								else
								{
									if (series.m_bLimitYToStackSegment && (yAxesLayout == YAxesLayout.Stacked || yAxesLayout == YAxesLayout.Segmented))
									{
										RectangleF segmentRect = new RectangleF(graphRect.Left, segmentTop, graphRect.Width, segmentHeight);
										segmentRect.Intersect(graphRect);
										m_rd.UF(segmentRect);
									}
									else
									{
										m_rd.UF(graphRect);
									}
									m_rd.SI(labelTexts);
								}
							}
							if (segmentAligned)
							{
								// The restore here runs whether or not the label was skipped, so
								// the rectangle passed as Empty never outlasts this bar.
								m_rd.UF(savedClip);
							}
						}
					}
					// The rectangle saved before the fills is restored for each series, including
					// series that have no bars.
					m_rd.UF(oldClip);
				}

				//Labels of stacked bars are drawn on top of all bars
				if (0 < deferredLabelSeries.Count)
				{
					// These labels are drawn only after every series for this Y axis, so no later
					// bar is drawn over them. Every kept series has DB equal to axisY, so the
					// segmentTop and segmentHeight left by the last series are the right values
					// here.
					int deferredCount = deferredLabelSeries.Count;
					for (int labelIndex = 0; labelIndex < deferredCount; labelIndex++)
					{
						BarSeries series = deferredLabelSeries[labelIndex];
						RectangleF labelRect = deferredLabelRects[labelIndex];
						List<A.GH> labelTexts = deferredLabelTexts[labelIndex];
						bool restoreClip = deferredLabelRestoreClip[labelIndex];
						RectangleF savedClip = deferredLabelSavedClips[labelIndex];
						if (series.m_bLimitYToStackSegment && (yAxesLayout == YAxesLayout.Stacked || yAxesLayout == YAxesLayout.Segmented))
						{
							RectangleF segmentRect = new RectangleF(graphRect.Left, segmentTop, graphRect.Width, segmentHeight);
							segmentRect.Intersect(labelRect);
							m_rd.UF(segmentRect);
						}
						else
						{
							m_rd.UF(labelRect);
						}
						JGC(labelRect, new PointFloat(0.5f, 0.5f), series.m_labelStyle.m_fill, !series.m_labelStyle.m_bOutside, m_viewXY.ZOB, series.m_labelStyle.m_dAngle, series.m_labelStyle.m_border.m_style, series.m_labelStyle.m_border.m_fWidth, series.m_labelStyle.m_border.m_color1, series.m_labelStyle.m_border.m_color2, false);
						if (series.m_bLimitYToStackSegment && (yAxesLayout == YAxesLayout.Stacked || yAxesLayout == YAxesLayout.Segmented))
						{
							RectangleF segmentRect = new RectangleF(graphRect.Left, segmentTop, graphRect.Width, segmentHeight);
							segmentRect.Intersect(graphRect);
							m_rd.UF(segmentRect);
						}
						else
						{
							m_rd.UF(graphRect);
						}
						m_rd.SI(labelTexts);
						if (restoreClip)
						{
							// A label saved with segment alignment gets back the rectangle that
							// was saved when it was first built.
							m_rd.UF(savedClip);
						}
					}
				}
			}
		}
	}
}
