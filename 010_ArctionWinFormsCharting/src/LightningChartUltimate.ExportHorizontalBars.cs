/*
 * Draws horizontal bar series into an XY view, one Y axis at a time. For each Y axis it gathers
 * the visible, non-excluded bar series tied to the given X axis and that Y axis, and hands them to
 * QQC, PQC and OQC together with the largest value count, the bottom coordinate and the X
 * coordinate of zero. It then draws in three passes: shadows for all gathered series, then each
 * series' bars and labels, then labels queued while stacking is on. Values read through GN.XB are
 * passed back to GN.YB after each pass that changes them, and highlight tints on the fills are
 * reverted after the bars are drawn.
 */
using Arction.RenderingDefinitions;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;


namespace Arction.WinForms.Charting
{
	/// <summary>
	/// Chart control.
	/// </summary>
	public sealed partial class LightningChartUltimate : UserControl, IChartNode, global::A.JE, IDisposable
	{
		private void ZAD(Axes.AxisX axisX, Rectangle graphArea, global::A.FE viewport = null)
		{
			float left = graphArea.Left;
			Arction.WinForms.Charting.YAxesLayout yAxesLayout = Arction.WinForms.Charting.YAxesLayout.Layered;
			if (this.m_viewXY.m_axisLayout != null)
			{
				yAxesLayout = this.m_viewXY.m_axisLayout.m_YAxesLayout;
			}
			// au and at are also used below: at minus the bottom margin gives the bottom
			// coordinate, and au is the default right limit for labels.
			this.GN.VB(new RectangleF(0f, 0f, au, at), 0.0, Color.White, Color.White, 0.0);
			// When m_listYAxes is null the count is 0, so no Y axis is processed and no bars are
			// drawn.
			for (int axisCount = (this.m_viewXY.m_listYAxes != null) ? (this.m_viewXY.m_listYAxes.Count) : 0, axisIndex = 0; axisIndex < axisCount; axisIndex++)
			{
				Axes.AxisY axisY = this.m_viewXY.m_listYAxes[axisIndex];
				List<SeriesXY.BarSeries> axisBarSeries = new List<SeriesXY.BarSeries>();
				// left receives the Y axis' segment top here, not a horizontal position. From this
				// point on it is the vertical start used for segment clips and for StackSegment
				// label placement.
				axisY.GetGraphSegmentTopAndHeight(out left, out float segmentHeight);
				int maxValueCount = 0;
				// The X pixel of value 0.0 is computed once per Y axis and passed to OQC.
				float zeroCoord = axisX.ValueToCoord(0.0, true);
				bool excluded = false;
				// A null m_listBarSeries counts as zero series, so QQC then gets an empty list and
				// a maxValueCount of 0.
				int barSeriesCount = (this.m_viewXY.m_listBarSeries != null) ? (this.m_viewXY.m_listBarSeries.Count) : 0;
				for (int j = 0; j < barSeriesCount; j++)
				{
					SeriesXY.BarSeries barSeries = this.m_viewXY.m_listBarSeries[j];
					if (barSeries.m_bVisible)
					{
						// YEC runs before the RND check. Any visible series that fails RND or SND
						// throws a ChartException with InvalidAxisIndexForSeries, which stops the
						// whole render instead of skipping that series.
						barSeries?.YEC(this.m_viewXY);
						if (!this.m_viewXY.RND(barSeries))
						{
							throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, global::A.HM.C(27727), false);
						}
						// SND is checked only for series whose DP is this X axis. Only those whose
						// EP is also the current Y axis are collected.
						if (barSeries.DP == axisX)
						{
							if (!this.m_viewXY.SND(barSeries))
							{
								throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, global::A.HM.C(27850), false);
							}
							if (barSeries.EP == axisY)
							{
								barSeries.TAE(ref excluded);
								if (!excluded)
								{
									// IDB.C is emptied for each collected series. The bar
									// rectangles read later in this method are whatever gets added
									// to it after this point.
									barSeries.IDB.C.Clear();
									axisBarSeries.Add(barSeries);
									// maxValueCount ends as the longest m_aValues among collected
									// series. For example, with series holding 5 and 8 values it
									// becomes 8.
									int valueCount = barSeries.m_aValues.Length;
									if (valueCount > maxValueCount)
									{
										maxValueCount = valueCount;
									}
								}
							}
						}
					}
				}
				List<global::A.OD> groups = new List<global::A.OD>();
				// QQC gets the collected series and the largest value count. Its return value
				// becomes groupCount, and the groups list, passed by ref, is stored on axisY.CAC.
				int groupCount = this.QQC(axisBarSeries, maxValueCount, ref groups);
				axisY.CAC = groups;
				// Worked example: with at = 600 and a bottom margin of 40, bottomCoord is 560.
				int bottomCoord = this.at - this.m_viewXY.m_iMarginBottom;
				int groupWidth = this.PQC(axisY, groupCount, groups, bottomCoord);
				this.OQC(axisX, axisY, groupCount, zeroCoord, groups, groupWidth, viewport);
				// KYB and LYB are reset for every Y axis. They end up holding the first and last
				// group of the last Y axis processed, or null if it had no groups.
				axisX.KYB = null;
				axisX.LYB = null;
				if (groups.Count > 0)
				{
					axisX.KYB = groups[0];
					axisX.LYB = groups[groups.Count - 1];
				}
				float graphLeft = graphArea.Left;
				float graphRight = graphArea.Right;
				float top = graphArea.Top;
				float bottom = graphArea.Bottom;
				int seriesCount = axisBarSeries.Count;
				// Shadows for all series on this Y axis are drawn before any bar fill, so a shadow
				// can never be painted over a neighbouring bar.
				for (int seriesIndex = 0; seriesIndex < seriesCount; seriesIndex++)
				{
					SeriesXY.BarSeries shadowSeries = axisBarSeries[seriesIndex];
					int rectCount = shadowSeries.IDB.C.Count;
					// Segment top and height are re-read from the series' own EP, which is the
					// current axisY because of the collection filter.
					shadowSeries.EP.GetGraphSegmentTopAndHeight(out left, out segmentHeight);
					global::A.CL clip = null;
					if (shadowSeries.XJB != null)
					{
						clip = this.MBD(shadowSeries, axisX.m_dMinimum, axisX.m_dMaximum, left, segmentHeight);
					}
					if (shadowSeries.m_shadow.m_bVisible)
					{
						RectangleF savedClip = this.GN.XB();
						this.GN.YB(graphArea);
						RectangleF[] shadowRects = new RectangleF[rectCount];
						for (int k = 0; k < rectCount; k++)
						{
							RectangleF barRect = shadowSeries.IDB.C[k];
							// A shadow is dropped when the area spanned by the bar and its offset
							// copy lies fully outside the graph area. Example: bar Right = 50,
							// offset X = 5, graphLeft = 60 gives max(55, 50) = 55 < 60, so that
							// shadow gets Width 0.
							if (Math.Max(barRect.Right + shadowSeries.m_shadow.m_offset.m_iX, barRect.Right) < graphLeft || graphRight < Math.Min(barRect.Left, (float)((double)barRect.Left + shadowSeries.m_shadow.m_offset.m_iX)) || Math.Max(barRect.Bottom, (float)((double)barRect.Bottom + shadowSeries.m_shadow.m_offset.m_iY)) < (float)top || (float)bottom < Math.Min(barRect.Top, (float)((double)barRect.Top + shadowSeries.m_shadow.m_offset.m_iY)))
							{
								// Skipped entries stay in the array with zero width, so
								// shadowRects keeps the same length and index order as IDB.C.
								shadowRects[k].Width = 0f;
							}
							else
							{
								shadowRects[k].X = (float)((double)barRect.X + shadowSeries.m_shadow.m_offset.m_iX);
								shadowRects[k].Y = (float)((double)barRect.Y + shadowSeries.m_shadow.m_offset.m_iY);
								shadowRects[k].Width = barRect.Width;
								shadowRects[k].Height = barRect.Height;
							}
						}
						global::A.CL shadowBatch = this.GN.DC(shadowRects, shadowSeries.m_shadow.m_color, shadowSeries.m_shadow.m_color, Direction.None, 0f, shadowSeries.m_shadow.m_color);
						// For shadows the segment-limited clip applies only in Stacked layout. The
						// bar and label paths below also apply it in Segmented layout.
						if (shadowSeries.m_bLimitYToStackSegment && yAxesLayout == Arction.WinForms.Charting.YAxesLayout.Stacked)
						{
							// The segment band spans the full graph width from the segment top.
							// Intersecting it with graphArea keeps it inside the plot, and it
							// becomes an empty rectangle when the two do not overlap.
							RectangleF segmentClip = new RectangleF(graphArea.Left, left, graphArea.Width, segmentHeight);
							segmentClip.Intersect(graphArea);
							this.GN.YB(segmentClip);
						}
						else
						{
							this.GN.YB(graphArea);
						}
						if (clip != null)
						{
							this.GN.MB(clip);
							this.GN.LB();
						}
						this.GN.HB(shadowBatch, true);
						this.GN.YB(savedClip);
					}
					else
					{
						// GDB is set to null for series whose shadow is hidden.
						shadowSeries.GDB = null;
					}
				}
				// These five lists are parallel. A queued label adds one entry to each at the same
				// index, and the deferred pass reads them back by that shared index.
				List<List<BatchTextDrawItem>> deferredTexts = new List<List<BatchTextDrawItem>>();
				List<SeriesXY.BarSeries> deferredSeries = new List<SeriesXY.BarSeries>();
				List<RectangleF> deferredLabelRects = new List<RectangleF>();
				List<RectangleF> deferredClips = new List<RectangleF>();
				List<bool> deferredRestoreClip = new List<bool>();
				for (int l = 0; l < seriesCount; l++)
				{
					SeriesXY.BarSeries series = axisBarSeries[l];
					series.EP.GetGraphSegmentTopAndHeight(out left, out segmentHeight);
					global::A.CL barClip = null;
					if (series.XJB != null)
					{
						barClip = this.MBD(series, axisX.m_dMinimum, axisX.m_dMaximum, left, segmentHeight);
					}
					// The value read here is passed back to GN.YB once this series' bars and
					// labels are done.
					RectangleF savedClip = this.GN.XB();
					bool highlighted = series.IsHighlighted();
					series.AB = highlighted;
					int barRectCount = series.IDB.C.Count;
					if (0 < barRectCount)
					{
						// IDB.H is padded with fills made by Fill.FJC from the series fill until
						// it has one entry per bar rectangle.
						while (series.IDB.H.Count < barRectCount)
						{
							series.IDB.H.Add(Fill.FJC(series.m_fill, true));
						}
						// When IDB.H holds more entries than IDB.C, KXD is given the first surplus
						// index and the number of surplus entries.
						if (series.IDB.H.Count > series.IDB.C.Count)
						{
							for (int m = series.IDB.C.Count; m < series.IDB.H.Count; m++)
							{
								series.KXD(series.IDB.C.Count, series.IDB.H.Count - series.IDB.C.Count);
							}
						}
						// The base fill colours are captured before any highlight tint so they can
						// be written back after drawing.
						int fillCount = series.IDB.H.Count;
						Color color = series.m_fill.m_color;
						Color colorGradient = series.m_fill.m_colorGradient;
						Color imageTintColor = series.m_fill.m_bitmapFill.m_imageTintColor;
						GradientFill enumGradientFillType = series.m_fill.m_enumGradientFillType;
						if (highlighted)
						{
							if (series.m_mouseHighlight == MouseOverHighlight.Blink)
							{
								// Blink mixes each fill 50.0 toward ad and increments ar once for
								// each blinking series drawn.
								this.ar++;
								for (int n = 0; n < fillCount; n++)
								{
									series.IDB.H[n].m_color = ExtensionsClass.CalculateGradient(color, this.ad, 50.0);
									series.IDB.H[n].m_colorGradient = ExtensionsClass.CalculateGradient(colorGradient, this.ad, 50.0);
									series.IDB.H[n].m_bitmapFill.m_imageTintColor = ExtensionsClass.CalculateGradient(imageTintColor, this.ad, 50.0);
									series.IDB.H[n].m_enumGradientFillType = enumGradientFillType;
								}
							}
							else if (series.m_mouseHighlight == MouseOverHighlight.Simple)
							{
								// Simple highlight mixes each fill 50.0 toward
								// DefaultColors.SimpleHighlightGradient. Any other highlight mode
								// leaves the fills unchanged.
								for (int n = 0; n < fillCount; n++)
								{
									series.IDB.H[n].m_color = ExtensionsClass.CalculateGradient(color, DefaultColors.SimpleHighlightGradient, 50.0);
									series.IDB.H[n].m_colorGradient = ExtensionsClass.CalculateGradient(colorGradient, DefaultColors.SimpleHighlightGradient, 50.0);
									series.IDB.H[n].m_bitmapFill.m_imageTintColor = ExtensionsClass.CalculateGradient(imageTintColor, DefaultColors.SimpleHighlightGradient, 50.0);
									series.IDB.H[n].m_enumGradientFillType = enumGradientFillType;
								}
							}
						}
						this.GN.YB(graphArea);
						// Bars are limited to their Y segment only when m_bLimitYToStackSegment is
						// set and the layout is Stacked or Segmented.
						if (series.m_bLimitYToStackSegment && (yAxesLayout == Arction.WinForms.Charting.YAxesLayout.Stacked || yAxesLayout == YAxesLayout.Segmented))
						{
							RectangleF segmentClip = new RectangleF(graphArea.Left, left, graphArea.Width, segmentHeight);
							segmentClip.Intersect(graphArea);
							this.GN.YB(segmentClip);
						}
						else
						{
							this.GN.YB(graphArea);
						}
						if (barClip != null)
						{
							this.GN.MB(barClip);
							this.GN.LB();
						}
						// BBD receives the rectangles in IDB.C and the matching fills in IDB.H,
						// along with the series border width and colour.
						this.BBD(series.IDB.C, series.IDB.H, 0, series.m_fBorderWidth, series.m_colorBorder, false);
						// The captured colours are written back to m_fill and to every per-bar
						// fill, so highlight tints last only for this draw.
						if (highlighted)
						{
							series.m_fill.m_color = color;
							series.m_fill.m_colorGradient = colorGradient;
							for (int n = 0; n < fillCount; n++)
							{
								series.IDB.H[n].m_color = color;
								series.IDB.H[n].m_colorGradient = colorGradient;
								series.IDB.H[n].m_bitmapFill.m_imageTintColor = imageTintColor;
							}
						}
					}
					// This loop runs even when there are no rectangles, in which case it does
					// nothing. Bars narrower than one pixel get no label.
					for (int rectIndex = 0; rectIndex < barRectCount; rectIndex++)
					{
						RectangleF barRect = series.IDB.C[rectIndex];
						if (!(barRect.Width < 1f))
						{
							// IDB.I maps a rectangle to its value. A negative entry falls back to
							// the rectangle's own index, so I[3] = -1 reads m_aValues[3].
							int valueIndex = series.IDB.I[rectIndex];
							if (valueIndex < 0)
							{
								valueIndex = rectIndex;
							}
							// A label is produced only when the label style is visible and the
							// value has non-empty text.
							if (series.m_labelStyle.m_bVisible && series.m_aValues[valueIndex].Text != null && series.m_aValues[valueIndex].Text.Length > 0)
							{
								double value = series.m_aValues[valueIndex].Value;
								Alignment horizontalAlignment = Alignment.Center;
								Alignment verticalAlignment = Alignment.Center;
								int labelX = 0;
								float labelY = 0f;
								bool segmentAligned = false;
								switch (series.m_labelStyle.m_enumVertAlign)
								{
								case BarsTitleVerticalAlign.BarTop:
									// Worked example for BarTop, outside: with barRect.Y = 100.4
									// the anchor rounds to 100. A distance of 4 and an outer
									// border of 2 move it to 94, with Near vertical alignment.
									labelY = MathRoutines.RoundToInt(barRect.Y);
									if (series.m_labelStyle.m_bOutside)
									{
										verticalAlignment = Alignment.Near;
										labelY -= series.m_labelStyle.m_iDistance;
										if (series.m_labelStyle.m_border.m_style == BorderType.Outer)
										{
											labelY -= series.m_labelStyle.m_border.m_fWidth;
										}
									}
									else
									{
										verticalAlignment = Alignment.Far;
										labelY += series.m_labelStyle.m_iDistance;
										if (series.m_labelStyle.m_border.m_style == BorderType.Outer)
										{
											labelY += series.m_labelStyle.m_border.m_fWidth;
										}
									}
									break;
								case BarsTitleVerticalAlign.BarCenter:
									labelY = MathRoutines.RoundToInt(barRect.Y + barRect.Height / 2f);
									verticalAlignment = Alignment.Center;
									break;
								case BarsTitleVerticalAlign.BarBottom:
									labelY = MathRoutines.RoundToInt(barRect.Y + barRect.Height);
									if (series.m_labelStyle.m_bOutside)
									{
										verticalAlignment = Alignment.Far;
										labelY += series.m_labelStyle.m_iDistance;
										if (series.m_labelStyle.m_border.m_style == BorderType.Outer)
										{
											labelY += series.m_labelStyle.m_border.m_fWidth;
										}
									}
									else
									{
										verticalAlignment = Alignment.Near;
										labelY -= series.m_labelStyle.m_iDistance;
										if (series.m_labelStyle.m_border.m_style == BorderType.Outer)
										{
											labelY -= series.m_labelStyle.m_border.m_fWidth;
										}
									}
									break;
								// StackSegment alignments anchor to the Y segment edges rather
								// than to the bar. They also set segmentAligned, which changes the
								// clipping used around the label.
								case BarsTitleVerticalAlign.StackSegmentTop:
									segmentAligned = true;
									labelY = left;
									if (series.m_labelStyle.m_bOutside)
									{
										verticalAlignment = Alignment.Near;
										labelY -= series.m_labelStyle.m_iDistance;
										if (series.m_labelStyle.m_border.m_style == BorderType.Outer)
										{
											labelY -= series.m_labelStyle.m_border.m_fWidth;
										}
									}
									else
									{
										verticalAlignment = Alignment.Far;
										labelY += series.m_labelStyle.m_iDistance;
										if (series.m_labelStyle.m_border.m_style == BorderType.Outer)
										{
											labelY += series.m_labelStyle.m_border.m_fWidth;
										}
									}
									break;
								case BarsTitleVerticalAlign.StackSegmentBottom:
									segmentAligned = true;
									labelY = left + segmentHeight;
									if (series.m_labelStyle.m_bOutside)
									{
										verticalAlignment = Alignment.Far;
										labelY += series.m_labelStyle.m_iDistance;
										if (series.m_labelStyle.m_border.m_style == BorderType.Outer)
										{
											labelY += series.m_labelStyle.m_border.m_fWidth;
										}
									}
									else
									{
										verticalAlignment = Alignment.Near;
										labelY -= series.m_labelStyle.m_iDistance;
										if (series.m_labelStyle.m_border.m_style == BorderType.Outer)
										{
											labelY -= series.m_labelStyle.m_border.m_fWidth;
										}
									}
									break;
								}
								bool deferLabel = false;
								// BarCenter uses the bar's horizontal midpoint. The other
								// alignments choose the left or right edge below.
								if (series.m_labelStyle.m_enumHorizAlign == BarsTitleHorizontalAlign.BarCenter)
								{
									labelX = MathRoutines.RoundToInt(barRect.X + barRect.Width / 2f);
									horizontalAlignment = Alignment.Center;
								}
								else
								{
									bool anchorAtLeft;
									// With no stacking, BarRight anchors to the edge at the bar's
									// value end and BarLeft to the edge at its zero end, after
									// taking the sign and axis reversal into account. Example:
									// BarRight, axis not reversed, value -3 gives anchorAtLeft
									// true, because the bar extends left from zero.
									if (this.m_viewXY.m_barViewOptions.m_enumStacking == BarsStacking.None)
									{
										anchorAtLeft = (series.m_labelStyle.m_enumHorizAlign == BarsTitleHorizontalAlign.BarLeft && !series.DP.m_bReversed && 0.0 <= value)
											|| (series.m_labelStyle.m_enumHorizAlign == BarsTitleHorizontalAlign.BarLeft && series.DP.m_bReversed && value < 0.0)
											|| (series.m_labelStyle.m_enumHorizAlign == BarsTitleHorizontalAlign.BarRight && series.DP.m_bReversed && 0.0 <= value)
											|| (series.m_labelStyle.m_enumHorizAlign == BarsTitleHorizontalAlign.BarRight && !series.DP.m_bReversed && value < 0.0);
									}
									else
									{
										// With stacking, only axis reversal decides the edge, and
										// the label is queued so it is drawn after every series on
										// this axis.
										anchorAtLeft = (series.m_labelStyle.m_enumHorizAlign == BarsTitleHorizontalAlign.BarLeft && !series.DP.m_bReversed) || (series.m_labelStyle.m_enumHorizAlign == BarsTitleHorizontalAlign.BarRight && series.DP.m_bReversed);
										deferLabel = true;
									}
									if (anchorAtLeft)
									{
										labelX = MathRoutines.RoundToInt(barRect.X);
										if (series.m_labelStyle.m_bOutside)
										{
											horizontalAlignment = Alignment.Near;
											labelX -= series.m_labelStyle.m_iDistance;
											if (series.m_labelStyle.m_border.m_style == BorderType.Outer)
											{
												// The horizontal border offset is truncated to int,
												// so a border width of 1.5 shifts the label by 1.
												// Vertical offsets use the float width unchanged.
												labelX -= (int)series.m_labelStyle.m_border.m_fWidth;
											}
										}
										else
										{
											horizontalAlignment = Alignment.Far;
											labelX += series.m_labelStyle.m_iDistance;
											if (series.m_labelStyle.m_border.m_style == BorderType.Outer)
											{
												labelX += (int)series.m_labelStyle.m_border.m_fWidth;
											}
										}
									}
									else
									{
										labelX = MathRoutines.RoundToInt(barRect.X + barRect.Width);
										if (series.m_labelStyle.m_bOutside)
										{
											horizontalAlignment = Alignment.Far;
											labelX += series.m_labelStyle.m_iDistance;
											if (series.m_labelStyle.m_border.m_style == BorderType.Outer)
											{
												labelX += (int)series.m_labelStyle.m_border.m_fWidth;
											}
										}
										else
										{
											horizontalAlignment = Alignment.Near;
											labelX -= series.m_labelStyle.m_iDistance;
											if (series.m_labelStyle.m_border.m_style == BorderType.Outer)
											{
												labelX -= (int)series.m_labelStyle.m_border.m_fWidth;
											}
										}
									}
								}
								// The user offset is added last, after edge, distance and border
								// shifts.
								labelX += series.m_labelStyle.m_offset.m_iX;
								labelY += series.m_labelStyle.m_offset.m_iY;
								RectangleF savedLabelClip = this.GDIRectFEmpty;
								// For segment-aligned labels, the value read from GN.XB is kept
								// and GDIRectFEmpty is passed to GN.YB. Other labels pass
								// graphArea.
								if (segmentAligned)
								{
									savedLabelClip = this.GN.XB();
									this.GN.YB(this.GDIRectFEmpty);
								}
								else
								{
									this.GN.YB(graphArea);
								}
								List<BatchTextDrawItem> labelItems = new List<BatchTextDrawItem>();
								// A new label font is created for each label at 90% of the style
								// size, so 10 pt text is drawn at 9 pt.
								Font labelFont = new Font(series.m_labelStyle.m_font.FontFamily, series.m_labelStyle.m_font.Size * 0.9f, series.m_labelStyle.m_font.Style);
								// ICB is temporarily replaced with the measured size of this text
								// and passed by ref into the draw item. The earlier value is put
								// back once a visible label has been drawn or queued.
								RectangleF previousTextBounds = series.m_labelStyle.ICB;
								series.m_labelStyle.ICB = (RectangleF)this.BG(series.m_aValues[valueIndex].Text, labelFont);
								BatchTextDrawItem batchTextDrawItem = new BatchTextDrawItem(series, null, series.m_aValues[valueIndex].Text, new Arction.RenderingDefinitions.PointFloat(labelX, labelY), labelFont, series.m_labelStyle.m_color, horizontalAlignment, verticalAlignment, series.m_labelStyle.m_dAngle, ref series.m_labelStyle.ICB);
								batchTextDrawItem.m_rectFTextMeasured = (RectangleF)this.BG(series.m_aValues[valueIndex].Text, labelFont);
								PointFloat labelCenter = this.LQC(batchTextDrawItem, this.BG);
								// The label box is centred on the point from LQC and sized to ICB.
								// Example: centre (200, 50) and size 40×12 give (180, 44, 40, 12).
								RectangleF labelRect = new RectangleF(labelCenter.X - series.m_labelStyle.ICB.Width / 2f, labelCenter.Y - series.m_labelStyle.ICB.Height / 2f, series.m_labelStyle.ICB.Width, series.m_labelStyle.ICB.Height);
								float rightLimit = au;
								float leftLimit = m_viewXY.m_iMarginLeft;
								// By default labels are limited by au on the right and the left
								// margin on the left. When FE.O(viewport, null) holds, the
								// viewport's J rectangle supplies both limits.
								if (global::A.FE.O(viewport, null))
								{
									leftLimit = (float)viewport.J.Left;
									rightLimit = (float)viewport.J.Right;
								}
								// A label is dropped if its left edge falls left of leftLimit,
								// even when it is partly visible. On the right it is dropped only
								// when it starts past rightLimit, and vertically only when it lies
								// entirely above top or below bottom.
								if (!(labelRect.Right < 0f || rightLimit < labelRect.Left || labelRect.Left < leftLimit || labelRect.Bottom < (float)top || (float)bottom < labelRect.Top))
								{
									if (deferLabel)
									{
										// For a queued label, the series, box, kept clip value and
										// segmentAligned flag are stored. No background is drawn
										// yet.
										deferredSeries.Add(series);
										deferredLabelRects.Add(labelRect);
										deferredClips.Add(savedLabelClip);
										deferredRestoreClip.Add(segmentAligned);
									}
									else
									{
										// For a label drawn now, the clip is the label box, cut to
										// the Y segment when segment limiting applies. WBD then
										// draws the label's fill and border inside it.
										if (series.m_bLimitYToStackSegment && (yAxesLayout == Arction.WinForms.Charting.YAxesLayout.Stacked || yAxesLayout == YAxesLayout.Segmented))
										{
											RectangleF segmentClip = new RectangleF(graphArea.Left, left, graphArea.Width, segmentHeight);
											segmentClip.Intersect(labelRect);
											this.GN.YB(segmentClip);
										}
										else
										{
											this.GN.YB(labelRect);
										}
										PointFloat alignPt = new PointFloat(0.5f, 0.5f);
										Fill fill = series.m_labelStyle.m_fill;
										bool include = !series.m_labelStyle.m_bOutside;
										RectangleF luBoundsF = (RectangleF)this.m_viewXY.AU;
										this.WBD(labelRect, alignPt, fill, include, luBoundsF, series.m_labelStyle.m_dAngle, series.m_labelStyle.m_border.m_style, series.m_labelStyle.m_border.m_fWidth, series.m_labelStyle.m_border.m_color1, series.m_labelStyle.m_border.m_color2);
									}
									// Shadow text items are added before the main text item, so
									// the main text is drawn on top of them.
									if (series.m_labelStyle.m_shadow != null)
									{
										labelItems.AddRange(series.m_labelStyle.m_shadow.HFD(batchTextDrawItem));
									}
									labelItems.Add(batchTextDrawItem);
									if (deferLabel)
									{
										deferredTexts.Add(labelItems);
									}
									else
									{
										// The text is drawn with the graph area or segment clip,
										// not the label-box clip used for its background.
										if (series.m_bLimitYToStackSegment && (yAxesLayout == Arction.WinForms.Charting.YAxesLayout.Stacked || yAxesLayout == YAxesLayout.Segmented))
										{
											RectangleF segmentClip = new RectangleF(graphArea.Left, left, graphArea.Width, segmentHeight);
											segmentClip.Intersect(graphArea);
											this.GN.YB(segmentClip);
										}
										else
										{
											this.GN.YB(graphArea);
										}
										this.GN.WB(labelItems);
									}
									series.m_labelStyle.ICB = previousTextBounds;
								}
								if (segmentAligned)
								{
									this.GN.YB(savedLabelClip);
								}
							}
						}
					}
					// Passing back the value read before the bars restores the state for the next
					// series.
					this.GN.YB(savedClip);
					series.QEC(false);
				}
				// Queued stacked-bar labels are drawn only after every series on this Y axis has
				// been drawn, so bars of later series in the stack cannot cover them.
				if (0 < deferredSeries.Count)
				{
					int deferredCount = deferredSeries.Count;
					for (int deferredIndex = 0; deferredIndex < deferredCount; deferredIndex++)
					{
						SeriesXY.BarSeries deferredBarSeries = deferredSeries[deferredIndex];
						// left and segmentHeight still hold the last series' segment at this
						// point. They are recomputed from each queued series' EP, and YEC is
						// called first if EP is null.
						if (deferredBarSeries.EP == null)
						{
							deferredBarSeries.YEC(this.m_viewXY);
						}
						if (deferredBarSeries.EP != null)
						{
							deferredBarSeries.EP.GetGraphSegmentTopAndHeight(out left, out segmentHeight);
						}
						RectangleF labelRect = deferredLabelRects[deferredIndex];
						List<BatchTextDrawItem> labelItems = deferredTexts[deferredIndex];
						bool restoreClip = deferredRestoreClip[deferredIndex];
						RectangleF rectFClipping = deferredClips[deferredIndex];
						// As with labels drawn immediately, the background uses the label-box clip
						// and the text uses the graph or segment clip.
						if (deferredBarSeries.m_bLimitYToStackSegment && (yAxesLayout == Arction.WinForms.Charting.YAxesLayout.Stacked || yAxesLayout == YAxesLayout.Segmented))
						{
							RectangleF segmentClip = new RectangleF(graphArea.Left, left, graphArea.Width, segmentHeight);
							segmentClip.Intersect(labelRect);
							this.GN.YB(segmentClip);
						}
						else
						{
							this.GN.YB(labelRect);
						}
						PointFloat alignPt = new PointFloat(0.5f, 0.5f);
						Fill fill = deferredBarSeries.m_labelStyle.m_fill;
						bool include = !deferredBarSeries.m_labelStyle.m_bOutside;
						RectangleF luBoundsF = (RectangleF)this.m_viewXY.AU;
						this.WBD(labelRect, alignPt, fill, include, luBoundsF, deferredBarSeries.m_labelStyle.m_dAngle, deferredBarSeries.m_labelStyle.m_border.m_style, deferredBarSeries.m_labelStyle.m_border.m_fWidth, deferredBarSeries.m_labelStyle.m_border.m_color1, deferredBarSeries.m_labelStyle.m_border.m_color2);
						if (deferredBarSeries.m_bLimitYToStackSegment && (yAxesLayout == Arction.WinForms.Charting.YAxesLayout.Stacked || yAxesLayout == YAxesLayout.Segmented))
						{
							RectangleF segmentClip = new RectangleF(graphArea.Left, left, graphArea.Width, segmentHeight);
							segmentClip.Intersect(graphArea);
							this.GN.YB(segmentClip);
						}
						else
						{
							this.GN.YB(graphArea);
						}
						this.GN.WB(labelItems);
						// For segment-aligned labels, the value read from GN.XB when the label was
						// queued is passed back to GN.YB.
						if (restoreClip)
						{
							this.GN.YB(rectFClipping);
						}
					}
				}
			}
		}

	}
}
