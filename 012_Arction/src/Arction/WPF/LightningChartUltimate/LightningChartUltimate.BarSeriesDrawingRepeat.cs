/*
 * Draws every XY bar series for one X axis, working through the Y axes one at a time. For each Y
 * axis it picks the visible bar series bound to both axes and clears their XIB and YIB lists. It
 * then runs KPC, JPC and IPC over them and reads XIB back as the bar rectangles. Each series is
 * then drawn in three passes: shadows, then bars with any mouse-over colors, then value titles.
 * Titles of series that are not Overlapped and not centred are stored in parallel lists and drawn
 * after all bars of that axis. The clip from m_rd.TG is saved first and passed back to m_rd.SG
 * afterwards.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using Arction.WPF.LightningChartUltimate.Views.ViewXY;
using D3D = SharpDX.Direct3D9;
using Arction.WPF.LightningChartUltimate.ViewUtilities;
using Arction.WPF.LightningChartUltimate.SeriesXY;
using Arction.WPF.LightningChartUltimate.Axes;

namespace Arction.WPF.LightningChartUltimate
{
	public sealed partial class LightningChartUltimate : System.Windows.Controls.ContentControl, IChartNode
	{
		// Bars.

		private void HPC(Arction.WPF.LightningChartUltimate.Axes.AxisX xAxis, Rectangle plotRect)
		{
			float segmentTop = this.m_viewXY.m_iMarginTop;

			// Layered is the fallback when the view has no axis layout object, so stack-segment
			// limiting below then never narrows the clip.
			YAxesLayout yAxesLayout = YAxesLayout.Layered;
			if (this.m_viewXY.m_axisLayout != null)
			{
				yAxesLayout = this.m_viewXY.m_axisLayout.m_YAxesLayout;
			}

			int yAxisCount = this.m_viewXY.m_listYAxes.Count;
			for (int yAxisIndex = 0; yAxisIndex < yAxisCount; yAxisIndex++)
			{
				Arction.WPF.LightningChartUltimate.Axes.AxisY yAxis =
					this.m_viewXY.m_listYAxes[yAxisIndex];
				List<Arction.WPF.LightningChartUltimate.SeriesXY.BarSeries> barSeriesList = new List<Arction.WPF.LightningChartUltimate.SeriesXY.BarSeries>();
				float segmentHeight;
				// Replaces the margin value set above with this axis's own segment; the shadow and
				// bar loops fetch it again per series from bs.JB.
				yAxis.GetGraphSegmentTopAndHeight(out segmentTop, out segmentHeight);

				int maxValueCount = 0;
				int index = 0;
				// X coordinate of the value 0 on this X axis, handed to IPC.
				float zeroCoord = xAxis.ValueToCoord(0.0);
				bool excluded = false;
				int seriesCount = this.m_viewXY.m_listBarSeries.Count;
				for (int seriesIndex = 0; seriesIndex < seriesCount; seriesIndex++)
				{
					Arction.WPF.LightningChartUltimate.SeriesXY.BarSeries series = this.m_viewXY.m_listBarSeries[seriesIndex];
					// Owners are set only when A or B is still null, so series that already have
					// both are left as they are.
					if (series.A == null || series.B == null)
					{
						series.SetSubNodeOwners(this.m_viewXY);
					}

					// Check reference.
					if (!this.m_viewXY.RED(series))
					{
						throw new ChartException(ErrorType.InvalidAxisIndexForSeries, global::A.DK.B(23230), DateTime.Now);
					}

					if (!this.m_viewXY.SED(series))
					{
						throw new ChartException(ErrorType.InvalidAxisIndexForSeries, global::A.DK.B(23353), DateTime.Now);
					}

					series.SVB(ref excluded);
					// IB and JB are compared by reference, so a series is drawn only under the
					// exact X and Y axis objects it holds.
					if (series.m_bVisible && series.IB == xAxis && series.JB == yAxis && !excluded)
					{
						series.XIB.Clear();
						series.YIB.Clear();
						barSeriesList.Add(series);
						// Tracks the longest value array among the selected series; with 4, 7 and
						// 5 values maxValueCount ends as 7.
						if (series.m_aValues.Length > maxValueCount)
						{
							maxValueCount = series.m_aValues.Length;
						}
					}
				}

				List<A.KH> barItems = new List<A.KH>();

				int visibleSeriesCount = barSeriesList.Count;
				// KPC's return value is discarded right away, because index is reset to the item
				// count on the next lines.
				index = this.KPC(barSeriesList, maxValueCount, index, barItems, visibleSeriesCount);
				// The same list object is kept on the axis and then passed to JPC and IPC, so
				// items added later are visible through PCB too.
				yAxis.PCB = barItems;
				index = barItems.Count;
				// Bottom edge passed to JPC: RZ minus the bottom margin.
				int plotBottom = RZ - this.m_viewXY.m_iMarginBottom;
				int barIndex = -1;

				barIndex = this.JPC(yAxis, index, barItems, plotBottom, barIndex);
				index = this.IPC(xAxis, yAxis, index, zeroCoord, barItems, barIndex);

				// AS and BS are reset for every Y axis, so after the loop they hold the first and
				// last items of the last Y axis only, or null if it had none.
				xAxis.AS = null;
				xAxis.BS = null;
				if (barItems.Count > 0)
				{
					xAxis.AS = barItems[0];
					xAxis.BS = barItems[barItems.Count - 1];
				}

				// Float plot edges used by the shadow culling and title visibility tests.
				float leftEdge = plotRect.Left;
				float rightEdge = plotRect.Right;
				float topEdge = plotRect.Top;
				float bottomEdge = plotRect.Bottom;

				// Draw bar shadows.
				for (int seriesIdx = 0; seriesIdx < visibleSeriesCount; seriesIdx++)
				{
					Arction.WPF.LightningChartUltimate.SeriesXY.BarSeries bs = barSeriesList[seriesIdx];
					// Number of rectangles to draw.
					int rectCount = bs.XIB.Count;

					// Segment of this series' own Y axis, used for stack-segment clipping and for
					// the HLC stencil shape.
					bs.JB.GetGraphSegmentTopAndHeight(out segmentTop, out segmentHeight);

					A.XI stencilShape = null;
					// A series with UE set gets a shape from HLC over the full X range, which is
					// later passed to VG after UG.
					bool useStencil = (bs.UE != null);
					if (useStencil)
					{
						stencilShape = this.HLC(bs, xAxis.m_dMinimum, xAxis.m_dMaximum, segmentTop, segmentHeight);
					}


					if (bs.m_shadow.m_bVisible)
					{
						// Draw shadow.
						System.Drawing.RectangleF clipRectangle = this.m_rd.TG();

						// Whole axis area clip.
						this.m_rd.SG(plotRect);

						// One slot per bar keeps indexes aligned with XIB; bars fully off the plot
						// get zero width instead of being removed.
						System.Drawing.RectangleF[] shadowRects = new System.Drawing.RectangleF[rectCount];
						for (int rectIndex = 0; rectIndex < rectCount; rectIndex++)
						{
							System.Drawing.RectangleF barRect = bs.XIB[rectIndex];
							// The test spans both the bar and its shifted copy; e.g. Right 10,
							// offset X -4, left edge 20 gives max(6, 10) = 10 < 20, so it is
							// culled.
							bool outside = (System.Math.Max(barRect.Right + bs.m_shadow.m_offset.m_iX, barRect.Right)
								< leftEdge) ||
								(rightEdge < System.Math.Min(barRect.Left,
								barRect.Left + bs.m_shadow.m_offset.m_iX)) ||
								(System.Math.Max(barRect.Bottom, barRect.Bottom + bs.m_shadow.m_offset.m_iY)
								< topEdge) ||
								(bottomEdge < System.Math.Min(barRect.Top,
								barRect.Top + bs.m_shadow.m_offset.m_iY));
							if (!outside)
							{
								shadowRects[rectIndex].X = barRect.X + bs.m_shadow.m_offset.m_iX;
								shadowRects[rectIndex].Y = barRect.Y + bs.m_shadow.m_offset.m_iY;
								shadowRects[rectIndex].Width = barRect.Width;
								shadowRects[rectIndex].Height = barRect.Height;
							}
							else
							{
								// Only Width is set, since the other fields of a fresh array
								// element are already 0.
								shadowRects[rectIndex].Width = 0;
							}
						}
						// The ZH result is kept on the series in WIB and passed to WI below; it is
						// set to null when the shadow is hidden.
						bs.WIB = this.m_rd.ZH(shadowRects, bs.m_shadow.m_color,
							bs.m_shadow.m_color, Direction.None, 0, bs.m_shadow.m_color);

						// Clip choice: with limiting on and a Stacked or Segmented layout, the
						// segment strip cut to the plot area; e.g. plot (50,20,400,300) and
						// segment top 120, height 100 give (50,120,400,100). Otherwise the whole
						// plot area.
						if (bs.m_bLimitYToStackSegment)
						{
							if (yAxesLayout == YAxesLayout.Stacked ||
								yAxesLayout == YAxesLayout.Segmented)
							{
								// Stacked/Segmented layout : Limit visible y to stack segment area.
								System.Drawing.RectangleF segmentRect = new System.Drawing.RectangleF(
									(float)plotRect.Left, segmentTop, (float)plotRect.Width, segmentHeight);
								// Intersect stack segment with left-top-right-bottom plot area.
								segmentRect.Intersect(plotRect);
								this.m_rd.SG(segmentRect);
								if (useStencil)
								{
									// UG receives a white ZH result built from the clip rectangle,
									// and then VG receives the stencil shape.
									m_rd.UG(this.m_rd.ZH(new RectangleF[] { segmentRect }, Color.White, Color.White, Direction.None, 0f, Color.White));
									this.m_rd.VG(stencilShape);
								}
							}
							else
							{
								// Layered : No limit.
								this.m_rd.SG(plotRect);
								if (useStencil)
								{
									m_rd.UG(this.m_rd.ZH(new RectangleF[] { plotRect }, Color.White, Color.White, Direction.None, 0f, Color.White));
									this.m_rd.VG(stencilShape);
								}
							}
						}
						else
						{
							// No limit.
							this.m_rd.SG(plotRect);
							if (useStencil)
							{
								m_rd.UG(this.m_rd.ZH(new RectangleF[] { plotRect }, Color.White, Color.White, Direction.None, 0f, Color.White));
								this.m_rd.VG(stencilShape);
							}
						}

						this.m_rd.WI(bs.WIB);

						// Puts back the clip saved before the shadow was drawn.
						this.m_rd.SG(clipRectangle);
					}
					else
					{
						bs.WIB = null;
					}
					
					// WG is called for every series with UE set, whether or not the shadow branch
					// ran.
					if (useStencil)
					{
						m_rd.WG();
					}
				}

				// Draw the bars and their titles.
				List<List<A.HH>> titles = 
					new List<List<A.HH>>();
				List<Arction.WPF.LightningChartUltimate.SeriesXY.BarSeries> topBars = 
					new List<Arction.WPF.LightningChartUltimate.SeriesXY.BarSeries>();
				List<RectangleF> topTextRects = new List<RectangleF>();
				List<RectangleF> topClipRects = new List<RectangleF>();
				// These four lists and titles grow together, only for visible drawOnTop titles, so
				// one index selects the same title in each.
				List<bool> topIsStackSegmentAligned = new List<bool>();
				for (int seriesIdx = 0; seriesIdx < visibleSeriesCount; seriesIdx++)
				{
					Arction.WPF.LightningChartUltimate.SeriesXY.BarSeries bs = barSeriesList[seriesIdx];

					bs.JB.GetGraphSegmentTopAndHeight(out segmentTop, out segmentHeight);

					A.XI stencilShape = null;
					bool useStencil = (bs.UE != null);
					if (useStencil)
					{
						stencilShape = this.HLC(bs, xAxis.m_dMinimum, xAxis.m_dMaximum, segmentTop, segmentHeight);
					}

					// Restored after this series' titles at the end of the loop body.
					RectangleF savedClip = m_rd.TG();
					
					// && binds tighter than ||, so this is SE, or K nonzero together with a
					// highlight mode other than None.
					bool highlighted = bs.SE || ((int)bs.K != 0) && (bs.m_mouseHighlight != MouseOverHighlight.None);
					Color borderColor = bs.m_colorBorder;
					if (highlighted)
					{
						// Highlighted borders use CalcGradient of the border color with
						// Color.Black at 50.
						borderColor = ChartTools.CalcGradient(bs.m_colorBorder, Color.Black, 50);
					}

					bs.RE = highlighted;
					// Number of rectangles to draw.
					int rectCount = bs.XIB.Count;
					if (0 < rectCount)
					{
						// A texture is made from the bitmap only when the style is Bitmap, an
						// image exists, and TT is null or QH(TT) is true.
						if (bs.m_fill.m_enumStyle == RectFillStyle.Bitmap && bs.m_fill.m_bitmapFill.m_image != null 
							&& (bs.m_fill.m_bitmapFill.TT == null || m_rd.QH(bs.m_fill.m_bitmapFill.TT)))
						{
							bs.m_fill.m_bitmapFill.TT = m_rd.JH(bs.m_fill.m_bitmapFill.m_image, 
							bs.m_fill.m_bitmapFill.m_btImageAlpha, false);
						}
						// ZIB holds one fill per bar, padded with copies made by Fill.CCD from the
						// series fill.
						while (bs.ZIB.Count < rectCount)
						{
							bs.ZIB.Add(Fill.CCD(bs.m_fill, true));
						}

						if (bs.ZIB.Count > bs.XIB.Count)
						{
							for (int extra = bs.XIB.Count; extra < bs.ZIB.Count; extra++)
							{
								bs.JHD(bs.XIB.Count, bs.ZIB.Count - bs.XIB.Count);
							}
						}

						// Mouse-over highlighting.
						int fillCount = bs.ZIB.Count;

						// The fill colors are saved before highlighting so they can be written
						// back after the bars are drawn.
						Color colorFillColor = bs.m_fill.m_color;
						Color colorFillGradientColor = bs.m_fill.m_colorGradient;

						Color colorFillBitmapImageTintColor = bs.m_fill.m_bitmapFill.m_imageTintColor;
						GradientFill enumFillGradientType = bs.m_fill.m_enumGradientFillType;

						if (highlighted)
						{
							if (bs.m_mouseHighlight == MouseOverHighlight.Blink)
							{
								// QZ goes up once for each series drawn with Blink highlighting.
								QZ++;
								for (int fillIndex = 0; fillIndex < fillCount; fillIndex++)
								{
									// Blink colors come from CalcGradient with BZ at 50 and Simple
									// colors with DefaultColors.I, applied to every entry of ZIB.
									bs.ZIB[fillIndex].m_color = ChartTools.CalcGradient(colorFillColor, this.BZ, 50);
									bs.ZIB[fillIndex].m_colorGradient = ChartTools.CalcGradient(colorFillGradientColor, this.BZ, 50);
									bs.ZIB[fillIndex].m_bitmapFill.m_imageTintColor = ChartTools.CalcGradient(colorFillBitmapImageTintColor, this.BZ, 50);
									bs.ZIB[fillIndex].m_enumGradientFillType = enumFillGradientType;
								}
							}
							else if (bs.m_mouseHighlight == MouseOverHighlight.Simple)
							{
								for (int fillIndex = 0; fillIndex < fillCount; fillIndex++)
								{
									bs.ZIB[fillIndex].m_color = ChartTools.CalcGradient(colorFillColor, DefaultColors.I, 50);
									bs.ZIB[fillIndex].m_colorGradient = ChartTools.CalcGradient(colorFillGradientColor, DefaultColors.I, 50);
									bs.ZIB[fillIndex].m_bitmapFill.m_imageTintColor = ChartTools.CalcGradient(colorFillBitmapImageTintColor, DefaultColors.I, 50);
									bs.ZIB[fillIndex].m_enumGradientFillType = enumFillGradientType;
								}
							}
						}

						this.m_rd.SG(plotRect);

						if (bs.m_bLimitYToStackSegment)
						{
							if (yAxesLayout == YAxesLayout.Stacked ||
								yAxesLayout == YAxesLayout.Segmented)
							{
								// Stacked/Segmented layout : Limit visible y to stack segment area.
								RectangleF segmentRect = new RectangleF(
									(float)plotRect.Left, segmentTop, (float)plotRect.Width, segmentHeight);
								// Intersect stack segment with left-top-right-bottom plot area.
								segmentRect.Intersect(plotRect);
								this.m_rd.SG(segmentRect);
								if (useStencil)
								{
									// Unlike the shadow pass, the stencil values are cleared
									// first, to 0, and the rectangles passed to UG are the bars
									// themselves with the border width.
									m_rd.TD.Clear(D3D.ClearFlags.Stencil, DBB, 1f, 0);
									m_rd.UG(m_rd.ZH(bs.XIB.ToArray(), Color.White, 
										Color.White, Direction.None, bs.m_fBorderWidth, Color.White));
									this.m_rd.VG(stencilShape);
								}
							}
							else
							{
								// Layered : No limit.
								this.m_rd.SG(plotRect);
								if (useStencil)
								{
									m_rd.TD.Clear(D3D.ClearFlags.Stencil, DBB, 1f, 0);
									m_rd.UG(m_rd.ZH(bs.XIB.ToArray(), Color.White, 
										Color.White, Direction.None, bs.m_fBorderWidth, Color.White));
									this.m_rd.VG(stencilShape);
								}
							}
						}
						else
						{
							// No limit.
							this.m_rd.SG(plotRect);
							if (useStencil)
							{
								m_rd.TD.Clear(D3D.ClearFlags.Stencil, DBB, 1f, 0);
								m_rd.UG(m_rd.ZH(bs.XIB.ToArray(), Color.White,
									Color.White, Direction.None, bs.m_fBorderWidth, Color.White));
								this.m_rd.VG(stencilShape);
							}
						}

						// YOC receives the bar rectangles, the per-bar fills, the border width and
						// the possibly highlighted border color.
						this.YOC(bs.XIB, bs.ZIB, 0.0, bs.m_fBorderWidth, borderColor, useStencil);

						if (useStencil)
						{
							m_rd.WG();
						}


						// Writes the saved colors back so the next draw starts from the series'
						// own fill and not from the highlight mix.
						if (highlighted)
						{
							bs.m_fill.m_color = colorFillColor;
							bs.m_fill.m_colorGradient = colorFillGradientColor;
							for (int fillIndex = 0; fillIndex < fillCount; fillIndex++)
							{
								bs.ZIB[fillIndex].m_color = colorFillColor;
								bs.ZIB[fillIndex].m_colorGradient = colorFillGradientColor;
								bs.ZIB[fillIndex].m_bitmapFill.m_imageTintColor = colorFillBitmapImageTintColor;
							}
						}
					}

					// Draw the titles.
					for (int valueIndex = 0; valueIndex < rectCount; valueIndex++)
					{
						// The same index selects both the rectangle in XIB and the value in
						// m_aValues.
						RectangleF barRect = bs.XIB[valueIndex];
						// Titles need a visible label style and non-empty text; they are handled
						// even when the bars were not drawn.
						if (bs.m_labelStyle.m_bVisible &&
							bs.m_aValues[valueIndex].Text != null &&
							bs.m_aValues[valueIndex].Text.Length > 0)
						{
							double value = bs.m_aValues[valueIndex].Value;

							// Initial alignment value.
							Alignment horizAlign = Alignment.Center;
							Alignment vertAlign = Alignment.Center;

							// Default coords.
							int textX = 0;
							float textY = 0;

							bool stackSegmentAligned = false;

							// Auto anchors to the bar top; e.g. Y 100, distance 5 and an Outer
							// border of width 2 give textY 93 with Near when outside, or 107 with
							// Far when inside.
							if (bs.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.Auto)
							{
								textY = MathRoutines.RoundToInt(barRect.Y);
								if (bs.m_labelStyle.m_bOutside)
								{
									vertAlign = Alignment.Near;
									textY -= bs.m_labelStyle.m_iDistance;
									if (bs.m_labelStyle.m_border.m_style == BorderType.Outer)
									{
										textY -= bs.m_labelStyle.m_border.m_fWidth;
									}
								}
								else
								{
									vertAlign = Alignment.Far;
									textY += bs.m_labelStyle.m_iDistance;
									if (bs.m_labelStyle.m_border.m_style == BorderType.Outer)
									{
										textY += bs.m_labelStyle.m_border.m_fWidth;
									}
								}
							}
							else if (bs.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.BarCenter)
							{
								// BarCenter ignores distance and border, putting the anchor at
								// mid-height.
								textY = MathRoutines.RoundToInt(barRect.Y + barRect.Height / 2);
								vertAlign = Alignment.Center;
							}
							else if (bs.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.BarBottom)
							{
								// BarBottom mirrors Auto from the bar's lower edge: outside moves
								// down with Far and inside moves up with Near.
								textY = MathRoutines.RoundToInt(barRect.Y + barRect.Height);
								if (bs.m_labelStyle.m_bOutside)
								{
									vertAlign = Alignment.Far;
									textY += bs.m_labelStyle.m_iDistance;
									if (bs.m_labelStyle.m_border.m_style == BorderType.Outer)
									{
										textY += bs.m_labelStyle.m_border.m_fWidth;
									}
								}
								else
								{
									vertAlign = Alignment.Near;
									textY -= bs.m_labelStyle.m_iDistance;
									if (bs.m_labelStyle.m_border.m_style == BorderType.Outer)
									{
										textY -= bs.m_labelStyle.m_border.m_fWidth;
									}
								}
							}
							else if (bs.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.StackSegmentTop)
							{
								// Stack-segment alignment anchors to the Y axis segment rather
								// than the bar, and it changes the clipping used below.
								stackSegmentAligned = true;
								textY = segmentTop;
								if (bs.m_labelStyle.m_bOutside)
								{
									vertAlign = Alignment.Near;
									textY -= bs.m_labelStyle.m_iDistance;
									if (bs.m_labelStyle.m_border.m_style == BorderType.Outer)
									{
										textY -= bs.m_labelStyle.m_border.m_fWidth;
									}
								}
								else
								{
									vertAlign = Alignment.Far;
									textY += bs.m_labelStyle.m_iDistance;
									if (bs.m_labelStyle.m_border.m_style == BorderType.Outer)
									{
										textY += bs.m_labelStyle.m_border.m_fWidth;
									}
								}
							}
							else if (bs.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.StackSegmentBottom)
							{
								stackSegmentAligned = true;
								textY = segmentTop + segmentHeight;
								if (bs.m_labelStyle.m_bOutside)
								{
									vertAlign = Alignment.Far;
									textY += bs.m_labelStyle.m_iDistance;
									if (bs.m_labelStyle.m_border.m_style == BorderType.Outer)
									{
										textY += bs.m_labelStyle.m_border.m_fWidth;
									}
								}
								else
								{
									vertAlign = Alignment.Near;
									textY -= bs.m_labelStyle.m_iDistance;
									if (bs.m_labelStyle.m_border.m_style == BorderType.Outer)
									{
										textY -= bs.m_labelStyle.m_border.m_fWidth;
									}
								}
							}

							// Only titles that are not centred and whose stacking is not
							// Overlapped are marked for the later top pass.
							bool drawOnTop = false;
							if (bs.m_labelStyle.m_enumHorizAlign == BarsTitleHorizontalAlign.BarCenter)
							{
								textX = MathRoutines.RoundToInt(barRect.X + barRect.Width / 2.0f);
								horizAlign = Alignment.Center;
							}
							else
							{
								bool alignLeft;
								if (this.m_viewXY.m_barViewOptions.m_enumStacking == StackingMode.Overlapped)
								{
									// In Overlapped mode the side also flips with the value's
									// sign; e.g. BarLeft, not reversed, value -3 matches no
									// clause, so the title goes to the right edge.
									alignLeft = (bs.m_labelStyle.m_enumHorizAlign == BarsTitleHorizontalAlign.BarLeft &&
										!bs.IB.m_bReversed && 0 <= value) ||
										(bs.m_labelStyle.m_enumHorizAlign == BarsTitleHorizontalAlign.BarLeft &&
										bs.IB.m_bReversed && value < 0) ||
										(bs.m_labelStyle.m_enumHorizAlign == BarsTitleHorizontalAlign.BarRight &&
										bs.IB.m_bReversed && 0 <= value) ||
										(bs.m_labelStyle.m_enumHorizAlign == BarsTitleHorizontalAlign.BarRight &&
										!bs.IB.m_bReversed && value < 0);
								}
								else
								{
									// Other stacking modes pick the side from the alignment and
									// axis reversal only, ignoring the sign.
									alignLeft = (bs.m_labelStyle.m_enumHorizAlign == BarsTitleHorizontalAlign.BarLeft &&
										!bs.IB.m_bReversed) ||
										(bs.m_labelStyle.m_enumHorizAlign == BarsTitleHorizontalAlign.BarRight &&
										bs.IB.m_bReversed);
									drawOnTop = true;
								}

								if (alignLeft)
								{
									textX = MathRoutines.RoundToInt(barRect.X);
									if (bs.m_labelStyle.m_bOutside)
									{
										horizAlign = Alignment.Near;
										textX -= bs.m_labelStyle.m_iDistance;
										if (bs.m_labelStyle.m_border.m_style == BorderType.Outer)
										{
											// X offsets use (int) casts, so a border width of 1.5
											// moves X by 1 but Y by 1.5.
											textX -= (int)bs.m_labelStyle.m_border.m_fWidth;
										}
									}
									else
									{
										horizAlign = Alignment.Far;
										textX += bs.m_labelStyle.m_iDistance;
										if (bs.m_labelStyle.m_border.m_style == BorderType.Outer)
										{
											textX += (int)bs.m_labelStyle.m_border.m_fWidth;
										}
									}
								}
								else
								{
									textX = MathRoutines.RoundToInt(barRect.X + barRect.Width);
									if (bs.m_labelStyle.m_bOutside)
									{
										horizAlign = Alignment.Far;
										textX += bs.m_labelStyle.m_iDistance;
										if (bs.m_labelStyle.m_border.m_style == BorderType.Outer)
										{
											textX += (int)bs.m_labelStyle.m_border.m_fWidth;
										}
									}
									else
									{
										horizAlign = Alignment.Near;
										textX -= bs.m_labelStyle.m_iDistance;
										if (bs.m_labelStyle.m_border.m_style == BorderType.Outer)
										{
											textX -= (int)bs.m_labelStyle.m_border.m_fWidth;
										}
									}
								}
							}

							// The user offset is added after all alignment adjustments.
							textX += bs.m_labelStyle.m_offset.m_iX;
							textY += bs.m_labelStyle.m_offset.m_iY;

							// Holds the clip to restore only for stack-segment aligned titles;
							// otherwise it stays empty.
							System.Drawing.RectangleF clipRect = System.Drawing.Rectangle.Empty;
							if (stackSegmentAligned)
							{
								// Store for top titles redraw.
								clipRect = this.m_rd.TG();
								// Stack-segment aligned titles save the current clip and pass an
								// empty rectangle to SG.
								this.m_rd.SG(System.Drawing.Rectangle.Empty);
							}
							else
							{
								// Clip to MarginLeft, MarginTop, MarginRight, Height-MarginBottom rectangle.
								this.m_rd.SG(plotRect);
							}

							List<A.HH> titleItems = new List<A.HH>();
							if (bs.m_labelStyle.m_font.m_fontWinforms == null)
							{
								// VLD runs only when the font object is missing, before its Size
								// is read.
								bs.m_labelStyle.m_font.VLD();
							}
							System.Drawing.Font font = bs.m_labelStyle.m_font.m_fontWinforms;

							// A caches the result of m_rd.FJ and B the font size it was measured
							// with; it is recomputed when A is empty or the size changed.
							if (bs.m_aValues[valueIndex].A == System.Drawing.RectangleF.Empty ||
								bs.m_aValues[valueIndex].B != font.Size)
							{
								bs.m_aValues[valueIndex].A = m_rd.FJ(bs.m_aValues[valueIndex].Text, font);
								bs.m_aValues[valueIndex].B = font.Size;
							}
							System.Drawing.RectangleF textRect = bs.m_aValues[valueIndex].A;

							A.HH title = new A.HH(bs, null,
								bs.m_aValues[valueIndex].Text,
								new PointFloat(textX, textY), font, bs.m_labelStyle.m_color, 
								horizAlign, vertAlign, bs.m_labelStyle.m_dAngle, ref textRect);

							// The returned point is used as the title centre; e.g. (100, 50) with
							// a 40x12 text gives a rectangle at (80, 44), size 40x12.
							PointFloat coord = HZC(title, new LightningChartUltimate.YC(m_rd.FJ));

							System.Drawing.RectangleF drawingRect = new System.Drawing.RectangleF(
								coord.X - textRect.Width / 2.0f,
								coord.Y - textRect.Height / 2.0f,
								textRect.Width,
								textRect.Height);

							// Check if the title rectangle is in visible area.
							bool visible = !(drawingRect.Right < 0 ||
								this.SZ < drawingRect.Left ||
								drawingRect.Bottom < topEdge ||
								bottomEdge < drawingRect.Top);
							if (visible)
							{
								// Top titles are only stored here; their backplate and text are
								// handled after all series of this axis.
								if (drawOnTop)
								{
									// Store.
									topBars.Add(bs);
									topTextRects.Add(drawingRect);
									topClipRects.Add(clipRect);
									topIsStackSegmentAligned.Add(stackSegmentAligned);
								}
								else
								{
									// Stack segment limiting.
									if (bs.m_bLimitYToStackSegment)
									{
										if (yAxesLayout == YAxesLayout.Stacked ||
											yAxesLayout == YAxesLayout.Segmented)
										{
											// Stacked/Segmented layout : Limit visible y to stack segment area.
											System.Drawing.RectangleF segmentRect = new System.Drawing.RectangleF(
												plotRect.Left, segmentTop, plotRect.Width, segmentHeight);
											// Intersect stack segment with the title rectangle.
											segmentRect.Intersect(drawingRect);
											this.m_rd.SG(segmentRect);
										}
										else
										{
											// Layered : No limit.
											this.m_rd.SG(drawingRect);
										}
									}
									else
									{
										// No limit.
										this.m_rd.SG(drawingRect);
									}

									// Make a backplate rect also for simple title.
									OMC(drawingRect, new PointFloat(0.5f, 0.5f),
										bs.m_labelStyle.m_fill, !bs.m_labelStyle.m_bOutside,
										m_viewXY.DFB,
										bs.m_labelStyle.m_dAngle,
										bs.m_labelStyle.m_border.m_style,
										bs.m_labelStyle.m_border.m_fWidth, bs.m_labelStyle.m_border.m_color1,
										bs.m_labelStyle.m_border.m_color2, false);
								}

								// Check if simple shadow is needed
								if (bs.m_labelStyle.m_shadow != null)
								{
									// Shadow items from VRB come before the title in the list,
									// ahead of the title text.
									titleItems.AddRange(bs.m_labelStyle.m_shadow.VRB(title));
								}

								titleItems.Add(title);

								// Draw the title immediately if not top aligned
								if (drawOnTop)
								{
									// Store for top aligned redraw
									titles.Add(titleItems);
								}
								else
								{
									// Stack segment limiting.
									if (bs.m_bLimitYToStackSegment)
									{
										if (yAxesLayout == YAxesLayout.Stacked ||
											yAxesLayout == YAxesLayout.Segmented)
										{
											// Stacked/Segmented layout : Limit visible y to stack segment area.
											System.Drawing.RectangleF segmentRect = new System.Drawing.RectangleF(
												plotRect.Left, segmentTop, plotRect.Width, segmentHeight);
											// Intersect stack segment with left-top-right-bottom plot area.
											segmentRect.Intersect(plotRect);
											this.m_rd.SG(segmentRect);
										}
										else
										{
											// Layered : No limit.
											this.m_rd.SG(plotRect);
										}
									}
									else
									{
										// No limit.
										this.m_rd.SG(plotRect);
									}

									m_rd.QJ(titleItems);
								}
							}

							// Puts back the clip that was saved before SG received an empty
							// rectangle.
							if (stackSegmentAligned)
							{
								this.m_rd.SG(clipRect);
							}
						}
					}

					// Restores the clip saved before this series' bars and titles.
					this.m_rd.SG(savedClip);
				}
				// Stored titles are handled here, after the bars of every series on this Y axis.
				if (0 < topBars.Count)
				{
					int topCount = topBars.Count;
					for (int topIndex = 0; topIndex < topCount; topIndex++)
					{
						// The same index reads all five parallel lists filled in the title loop
						// above.
						BarSeries series = topBars[topIndex];
						RectangleF drawRect = topTextRects[topIndex];
						List<A.HH> titleItems = titles[topIndex];
						bool stackSegmentAligned = topIsStackSegmentAligned[topIndex];
						RectangleF clipRect = topClipRects[topIndex];

						// Stack segment limiting.
						if (series.m_bLimitYToStackSegment)
						{
							// segmentTop and segmentHeight here still hold the values from the
							// last series handled in the loops above.
							if (yAxesLayout == YAxesLayout.Stacked ||
								yAxesLayout == YAxesLayout.Segmented)
							{
								// Stacked/Segmented layout : Limit visible y to stack segment area.
								System.Drawing.RectangleF rectF = new System.Drawing.RectangleF(
									(float)plotRect.Left, segmentTop, (float)plotRect.Width, segmentHeight);
								// Intersect stack segment with the title rectangle.
								rectF.Intersect(drawRect);
								this.m_rd.SG(rectF);
							}
							else
							{
								// Layered : No limit.
								this.m_rd.SG(drawRect);
							}
						}
						else
						{
							// No limit.
							this.m_rd.SG(drawRect);
						}

						// Make a backplate rect also for simple title.
						OMC(drawRect, new PointFloat(0.5f, 0.5f),
							series.m_labelStyle.m_fill, !series.m_labelStyle.m_bOutside,
							m_viewXY.DFB,
							series.m_labelStyle.m_dAngle,
							series.m_labelStyle.m_border.m_style,
							series.m_labelStyle.m_border.m_fWidth,
							series.m_labelStyle.m_border.m_color1,
							series.m_labelStyle.m_border.m_color2, false);

						// Stack segment limiting.
						if (series.m_bLimitYToStackSegment)
						{
							if (yAxesLayout == YAxesLayout.Stacked ||
								yAxesLayout == YAxesLayout.Segmented)
							{
								// Stacked/Segmented layout : Limit visible y to stack segment area.
								System.Drawing.RectangleF rectF = new System.Drawing.RectangleF(
									(float)plotRect.Left, segmentTop, (float)plotRect.Width, segmentHeight);
								// Intersect stack segment with left-top-right-bottom plot area.
								rectF.Intersect(plotRect);
								this.m_rd.SG(rectF);
							}
							else
							{
								// Layered : No limit.
								this.m_rd.SG(plotRect);
							}
						}
						else
						{
							// No limit.
							this.m_rd.SG(plotRect);
						}

						// The stored list already holds any shadow items ahead of the title.
						this.m_rd.QJ(titleItems);
						// Restore clipping after top redraw
						if (stackSegmentAligned)
						{
							// Restores the clip that was saved when the title was stored.
							this.m_rd.SG(clipRect);
						}
					}
				}
			}
		}
	}
}
