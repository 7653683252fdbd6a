/*
 * Builds the draw items and fills for XY chart decorations: Y-axis titles, mini scale bars with
 * their labels, rectangle fills with optional rotation, borders and bitmaps, graph border lines,
 * graph and chart backgrounds, and legend boxes. Text is not drawn here. The text methods append
 * BatchTextDrawItem objects to a list the caller supplies, adding the shadow items from RAE before
 * each text item, so shadows come first in that list. Label backgrounds, by contrast, are filled
 * at once through FillAndBorderRectangle. Fill methods that clip read the current clip with
 * QAB.XB, set their own with QAB.YB, and set the saved one back afterwards.
 */
namespace Arction.Wpf.SemibindableCharting
{
	using System.Collections.Generic;
	using Arction.Wpf.SemibindableCharting.Views.ViewXY;
	using Arction.Wpf.SemibindableCharting.Axes;
	using Arction.Wpf.SemibindableCharting.SeriesXY;
	using Arction.Wpf.SemibindableCharting.Titles;
	using Arction.RenderingDefinitions;
	using Rectangle = System.Drawing.Rectangle;
	using RectangleF = System.Drawing.RectangleF;
	/// <summary>
	/// Chart control.
	/// </summary>
	public sealed partial class LightningChartUltimate
	{
		/// <summary>
		/// Picks the anchor point from the title's two alignment enums. The vertical case sets y
		/// and the text alignment together: Top uses graphTop with Far, Center uses the midpoint
		/// with Center, and Bottom uses graphBottom with Near. Any other value uses
		/// axis.DRC(m_dAlignToValue). Horizontally, Left subtracts m_iDistanceFromAxis from
		/// axisPosition and any value other than Left or Center adds it; for example, axisPosition
		/// 60 with distance 10 and Left gives x = 50 with Near. The item is returned and also
		/// appended to drawItems after its shadows.
		/// </summary>
		private BatchTextDrawItem CreateAxisYTitleDrawItem(AxisY axis, AxisYTitle title, int axisPosition, float graphTop, float graphBottom, ref List<BatchTextDrawItem> drawItems)
		{
			float y;
			int x;
			Alignment vertAlign;
			if (title.m_enumVertAlign == YAxisTitleAlignmentVertical.Top)
			{
				y = graphTop;
				vertAlign = Alignment.Far;
			}
			else if (title.m_enumVertAlign == YAxisTitleAlignmentVertical.Center)
			{
				y = (graphTop + graphBottom) / 2f;
				vertAlign = Alignment.Center;
			}
			else if (title.m_enumVertAlign == YAxisTitleAlignmentVertical.Bottom)
			{
				y = graphBottom;
				vertAlign = Alignment.Near;
			}
			else
			{
				y = axis.DRC(title.m_dAlignToValue);
				vertAlign = Alignment.Center;
			}
			Alignment horizAlign;
			if (title.m_enumHorizAlign == YAxisTitleAlignmentHorizontal.Left)
			{
				x = axisPosition - title.m_iDistanceFromAxis;
				horizAlign = Alignment.Near;
			}
			else if (title.m_enumHorizAlign == YAxisTitleAlignmentHorizontal.Center)
			{
				x = axisPosition;
				horizAlign = Alignment.Center;
			}
			else
			{
				x = axisPosition + title.m_iDistanceFromAxis;
				horizAlign = Alignment.Far;
			}
			// Adding 0.5 and then casting to int rounds y to a whole pixel; for example, 120.6
			// becomes 121. Because the cast truncates toward zero, -3.7 becomes -3.
			PointFloat location = new PointFloat((float)x, (float)(int)(y + 0.5f));
			if (title.LB)
			{
				// XDB must hold the measured text rectangle before CalculateTitlePosition runs,
				// because that method uses XDB.Width to offset the x position. That method also
				// overwrites both alignments.
				title.XDB = (RectangleF)TV.Invoke(title.m_strTitleText, title.m_font.m_fontWinforms);
				location = CalculateTitlePosition(title, ref vertAlign, ref horizAlign);
			}
			BatchTextDrawItem item = new BatchTextDrawItem(axis, title, title.m_strTitleText, location, title.m_font.m_fontWinforms, title.m_color, horizAlign, vertAlign, title.m_dAngle, ref title.XDB);
			// The measured rectangle is stored on the item whether or not LB is set.
			item.m_rectFTextMeasured = (RectangleF)TV.Invoke(title.m_strTitleText, title.m_font.m_fontWinforms);
			drawItems.AddRange(title.m_shadow.RAE(item));
			drawItems.Add(item);
			return item;
		}

		/// <summary>
		/// Always sets vertAlign to Center. The position starts as (Q + U, T + V) and is recomputed
		/// only when ChartTools.JB(title.KB.X) returns false. The x choice goes in priority order:
		/// lockAutoPosition, then BB, then CB, then the X axis at KB.X. Each of these subtracts
		/// half of XDB.Width. The method returns default(PointFloat) early, leaving horizAlign
		/// unchanged, when a series-owned title has no X axis or its series has no NB.
		/// </summary>
		private PointFloat CalculateTitlePosition(BorderedFilledTitle title, ref Alignment vertAlign, ref Alignment horizAlign)
		{
			vertAlign = Alignment.Center;
			PointFloat position = new PointFloat((float)(title.Q + title.U), (float)(title.T + title.V));
			if (!ChartTools.JB(title.KB.X))
			{
				// This y value, (JS - bottom margin) * EB, is replaced for series-owned titles by
				// NB.DRC(KB.Y).
				float y = (JS - m_viewXY.m_iMarginBottom) * title.EB;
				AxisX axisX = null;
				if (m_viewXY.m_listXAxes != null && m_viewXY.m_listXAxes.Count > 0)
				{
					axisX = m_viewXY.m_listXAxes[0];
				}
				bool lockAutoPosition = false;
				// For series-owned titles, the series' own MB axis, when set, takes the place of
				// the view's first X axis.
				if (title.F is SeriesBaseXY)
				{
					SeriesBaseXY series = title.F as SeriesBaseXY;
					if (series.MB != null)
					{
						axisX = series.MB;
					}
					if (axisX == null)
					{
						return default(PointFloat);
					}
					if (series.NB != null)
					{
						y = series.NB.DRC(title.KB.Y);
					}
					else
					{
						return default(PointFloat);
					}
					if (title is SeriesTitle)
					{
						lockAutoPosition = ((SeriesTitle)title).m_bLockAutoPosition;
					}
					else if (title is PolygonSeriesTitle)
					{
						lockAutoPosition = ((PolygonSeriesTitle)title).m_bLockAutoPosition;
					}
				}
				if (lockAutoPosition)
				{
					position = new PointFloat(axisX.DRC(title.KB.X, false) - title.XDB.Width / 2f, y);
				}
				else if (title.BB)
				{
					position = new PointFloat(title.AB * m_viewXY.m_iMarginLeft - title.XDB.Width / 2f, y);
				}
				else if (title.CB)
				{
					position = new PointFloat(KS - m_viewXY.m_iMarginRight + title.AB * m_viewXY.m_iMarginRight - title.XDB.Width / 2f, y);
				}
				else
				{
					// In this fallback branch, the view's first Y axis, when present, overrides
					// the y value that was taken from the series.
					if (m_viewXY.m_listYAxes != null && m_viewXY.m_listYAxes.Count > 0)
					{
						y = m_viewXY.m_listYAxes[0].DRC(title.KB.Y);
					}
					position = new PointFloat(axisX.DRC(title.KB.X, false) - title.XDB.Width / 2f, y);
				}
			}
			// Only an angle that is a whole multiple of 360 keeps Far alignment; for example, 720
			// % 360 = 0 gives Far. An angle of 90 adds back half the width and switches to Center.
			if (title.m_dAngle % 360d != 0d)
			{
				position.X += title.XDB.Width / 2f;
				horizAlign = Alignment.Center;
			}
			else
			{
				horizAlign = Alignment.Far;
			}
			if (title.I == MouseItemBase.ObjectMouseState.Drag)
			{
				IS++;
			}
			return position;
		}

		/// <summary>
		/// Consumes the input pairwise and turns each pair into a segment that spans the plot area
		/// between the margins. When vertical, the X values are kept and Y becomes the top margin
		/// and JS minus the bottom margin. Otherwise the Y values are kept and X spans from the
		/// left margin to KS minus the right margin. For example, with top margin 10, JS 300 and
		/// bottom margin 20, the pair X=40, X=40 gives (40,10) and (40,280). An odd trailing point
		/// is ignored, so 5 points give 4. Fewer than 2 points give null.
		/// </summary>
		private PointFloat[] StretchPairsToGraphEdges(PointFloat[] points, bool vertical)
		{
			if (points == null)
			{
				return null;
			}
			int count = points.Length;
			float start = 0f;
			float end = 0f;
			if (vertical)
			{
				start = m_viewXY.m_iMarginTop;
				end = JS - m_viewXY.m_iMarginBottom;
			}
			else
			{
				start = m_viewXY.m_iMarginLeft;
				end = KS - m_viewXY.m_iMarginRight;
			}
			int pairCount = count / 2;
			PointFloat[] lines = null;
			if (pairCount != 0)
			{
				lines = new PointFloat[pairCount * 2];
				int index = 0;
				for (int i = 0; i + 1 < count; i += 2)
				{
					if (vertical)
					{
						lines[index].X = points[i].X;
						lines[index++].Y = start;
						lines[index].X = points[i + 1].X;
						lines[index++].Y = end;
					}
					else
					{
						lines[index].X = start;
						lines[index++].Y = points[i].Y;
						lines[index].X = end;
						lines[index++].Y = points[i + 1].Y;
					}
				}
			}
			return lines;
		}

		/// <summary>
		/// Draws an L-shaped scale: a vertical bar for the Y step and a horizontal bar for the X
		/// step, each with end ticks and an optional label. The step values are recomputed only
		/// when either format string is empty, so otherwise the cached ACC to FCC values are
		/// reused. Pixel lengths come from the DRC difference between the step and 0, taken as
		/// absolute values.
		/// </summary>
		private void DrawMiniScale(AxisY axisY, float graphTop, float graphBottom, int offsetX, int offsetY, ref List<BatchTextDrawItem> drawItems)
		{
			AxisX axisX = m_viewXY.m_listXAxes != null ? m_viewXY.m_listXAxes[0] : null;
			var miniScale = axisY.m_miniScale;
			if (string.IsNullOrEmpty(miniScale.ECC) || string.IsNullOrEmpty(miniScale.FCC))
			{
				// Each value passed to NRE is half of the preferred size in pixels; the results
				// are rounded below to a nearby 1 or 2 multiple, which also sets the format
				// strings.
				miniScale.ACC = m_viewXY.NRE(axisX, miniScale.m_preferredSize.Width / 2, 0, -1, -1d);
				miniScale.BCC = m_viewXY.NRE(axisY, 0, miniScale.m_preferredSize.Height / 2, -1, -1d);
				// The Y result can come out negative, so its sign is flipped before rounding.
				if (miniScale.BCC < 0d)
				{
					miniScale.BCC = -miniScale.BCC;
				}
				miniScale.CCC = AxisBase.CalculateUserFriendlyScaleRange(miniScale.ACC, out miniScale.ECC, UserFriendlyScaleCalcCondition.Nearest, ScaleMultipleFlags.Multiple1 | ScaleMultipleFlags.Multiple2);
				miniScale.DCC = AxisBase.CalculateUserFriendlyScaleRange(miniScale.BCC, out miniScale.FCC, UserFriendlyScaleCalcCondition.Nearest, ScaleMultipleFlags.Multiple1 | ScaleMultipleFlags.Multiple2);
			}
			int scaleWidth = (int)(axisX.DRC(miniScale.CCC, false) - axisX.DRC(0d, false));
			int scaleHeight = (int)(axisY.DRC(miniScale.DCC) - axisY.DRC(0d));
			if (scaleWidth < 0)
			{
				scaleWidth = -scaleWidth;
			}
			if (scaleHeight < 0)
			{
				scaleHeight = -scaleHeight;
			}
			int x = 0;
			float y = 0f;
			// When ChartTools.JB(GCC) is true, x follows the alignment plus m_offset and offsetX.
			// Otherwise x is DRC(GCC), and offsetX is not added. For example, with Center
			// alignment, left margin 50, KS 650, right margin 30 and scaleWidth 100: (50 + 620) /
			// 2 - 50 = 285.
			if (ChartTools.JB(miniScale.GCC))
			{
				if (miniScale.m_enumHorizAlign == AlignmentHorizontal.Left)
				{
					x = m_viewXY.m_iMarginLeft + miniScale.m_offset.X;
				}
				else if (miniScale.m_enumHorizAlign == AlignmentHorizontal.Center)
				{
					x = (m_viewXY.m_iMarginLeft + KS - m_viewXY.m_iMarginRight) / 2 + miniScale.m_offset.X - scaleWidth / 2;
				}
				else if (miniScale.m_enumHorizAlign == AlignmentHorizontal.Right)
				{
					x = KS - m_viewXY.m_iMarginRight + miniScale.m_offset.X - scaleWidth;
				}
				x += offsetX;
			}
			else
			{
				x = (int)axisX.DRC(miniScale.GCC, false);
			}
			if (ChartTools.JB(miniScale.HCC))
			{
				if (miniScale.m_enumVertAlign == AlignmentVertical.Top)
				{
					y = graphTop + miniScale.m_offset.Y;
				}
				else if (miniScale.m_enumVertAlign == AlignmentVertical.Center)
				{
					y = (graphTop + graphBottom) / 2f + miniScale.m_offset.Y - scaleHeight / 2;
				}
				else if (miniScale.m_enumVertAlign == AlignmentVertical.Bottom)
				{
					y = graphBottom + miniScale.m_offset.Y - scaleHeight;
				}
				y += offsetY;
			}
			else
			{
				y = axisY.DRC(miniScale.HCC);
			}
			// tickSpan is the bar thickness plus a 2-pixel tick on each side; for example, a
			// thickness of 6 gives 10.
			int lineWidth = 1;
			int tickLength = 2;
			int tickSpan = miniScale.m_iThickness + 2 * tickLength;
			if (miniScale.m_bShowY)
			{
				// A logarithmic Y axis only posts an information message and skips the Y bar; the
				// X part below still runs.
				if (axisY.m_scaleType == ScaleType.Logarithmic)
				{
					IIC(MessageSeverity.Information, MessageType.InvalidLogAxisOperation, this, A.FN.C(35185), "", false, null);
				}
				else
				{
					// One line width is taken off for the top tick, and one more for Center
					// direction, where the X bar passes through the middle.
					int barHeight = scaleHeight - lineWidth;
					if (miniScale.m_enumDirection == VerticalDirection.Center)
					{
						barHeight -= lineWidth;
					}
					QAB.ZB(new RectangleF(x, y + lineWidth, miniScale.m_iThickness, barHeight), miniScale.m_color);
					QAB.ZB(new RectangleF(x - tickSpan / 2 + miniScale.m_iThickness / 2, y, tickSpan, lineWidth), miniScale.m_color);
					int bottomTickLength = tickLength;
					// The bottom tick is full width only when no X bar shares that corner, that
					// is, when X is hidden or the direction is Center. Otherwise it is 2 pixels
					// long.
					if (!miniScale.m_bShowX || miniScale.Direction == VerticalDirection.Center)
					{
						bottomTickLength = tickSpan;
					}
					QAB.ZB(new RectangleF(x - tickSpan / 2 + miniScale.m_iThickness / 2, y + scaleHeight - lineWidth, bottomTickLength, lineWidth), miniScale.m_color);
					var labelY = miniScale.m_labelY;
					if (labelY.m_bVisible)
					{
						string text = string.Concat(miniScale.DCC.ToString(miniScale.FCC), A.FN.C(26303), axisY.m_units.m_strTitleText);
						Alignment vertAlign = Alignment.Center;
						Alignment horizAlign = Alignment.Near;
						int labelX = x - labelY.m_iDistance;
						float labelPosY = 0f;
						if (labelY.m_enumAlign == Alignment.Near)
						{
							vertAlign = Alignment.Far;
							labelPosY = y;
						}
						else if (labelY.m_enumAlign == Alignment.Center)
						{
							vertAlign = Alignment.Center;
							labelPosY = y + scaleHeight / 2;
						}
						else if (labelY.m_enumAlign == Alignment.Far)
						{
							vertAlign = Alignment.Near;
							labelPosY = y + scaleHeight;
						}
						if (labelY.m_font.m_fontWinforms == null)
						{
							labelY.m_font.LSE();
						}
						System.Drawing.Font font = labelY.m_font.m_fontWinforms;
						BatchTextDrawItem item = new BatchTextDrawItem(labelY, null, text, new PointFloat(labelX, labelPosY), font, labelY.m_color, horizAlign, vertAlign, labelY.m_dAngle, ref labelY.XDB);
						drawItems.AddRange(labelY.m_shadow.RAE(item));
						drawItems.Add(item);
						// After the item is created, XDB is re-measured with QAB.IC. Together with
						// the QBD centre, it sizes the label's fill and border rectangle, which is
						// drawn immediately.
						labelY.XDB = (RectangleF)QAB.IC(text, labelY.m_font.m_fontWinforms);
						PointFloat center = QBD(item, TV);
						RectangleF labelRect = new RectangleF(center.X - labelY.XDB.Width / 2f, center.Y - labelY.XDB.Height / 2f, labelY.XDB.Width, labelY.XDB.Height);
						FillAndBorderRectangle(labelRect, new PointFloat(0.5f, 0.5f), labelY.m_fill, false, RectangleF.Empty, labelY.m_dAngle, labelY.m_border.m_style, labelY.m_border.m_fWidth, labelY.m_border.m_color1, labelY.m_border.m_color2);
					}
				}
			}
			if (miniScale.m_bShowX)
			{
				// A logarithmic X axis posts a message and returns, so no X bar or X label is
				// drawn.
				if (axisX.m_scaleType == ScaleType.Logarithmic)
				{
					IIC(MessageSeverity.Information, MessageType.InvalidLogAxisOperation, this, A.FN.C(35312), "", false, null);
					return;
				}
				// The bar's vertical position depends on the direction: with Center and the Y bar
				// shown, it sits mid-height and drops its start tick, because the Y bar already
				// marks that point. With Up, it sits at the bottom. Otherwise it stays at y.
				float barY = y;
				bool drawStartTick = true;
				if (miniScale.m_enumDirection == VerticalDirection.Center && miniScale.m_bShowY)
				{
					barY = y + scaleHeight / 2 - miniScale.m_iThickness / 2;
					drawStartTick = false;
				}
				else if (miniScale.m_enumDirection == VerticalDirection.Up)
				{
					barY = y + scaleHeight - miniScale.m_iThickness;
				}
				// With the Y bar shown, the X bar starts after the Y bar's thickness. Without it,
				// the bar fits between two full-span end ticks, and the start tick is centred on
				// the bar.
				int barWidth = scaleWidth - miniScale.m_iThickness - lineWidth;
				int barX = x + miniScale.m_iThickness;
				float startTickY = y + scaleHeight;
				int startTickLength = tickLength;
				if (!miniScale.m_bShowY)
				{
					barX = x + lineWidth;
					barWidth = scaleWidth - 2 * lineWidth;
					startTickY = barY - tickSpan / 2 + miniScale.m_iThickness / 2;
					startTickLength = tickSpan;
				}
				QAB.ZB(new RectangleF(barX, barY, barWidth, miniScale.m_iThickness), miniScale.m_color);
				if (drawStartTick)
				{
					QAB.ZB(new RectangleF(x, startTickY, lineWidth, startTickLength), miniScale.m_color);
				}
				QAB.ZB(new RectangleF(x + scaleWidth - lineWidth, barY - tickSpan / 2 + miniScale.m_iThickness / 2, lineWidth, tickSpan), miniScale.m_color);
				var labelX = miniScale.m_labelX;
				if (labelX.m_bVisible)
				{
					string text = string.Concat(miniScale.CCC.ToString(miniScale.ECC), A.FN.C(26303), axisX.m_units.m_strTitleText);
					Alignment vertAlign = labelX.m_enumAlign;
					Alignment horizAlign = Alignment.Center;
					int labelPosX = x + scaleWidth / 2;
					float labelPosY = 0f;
					if (labelX.m_enumAlign == Alignment.Near)
					{
						labelPosY = barY - labelX.m_iDistance;
					}
					else if (labelX.m_enumAlign == Alignment.Center)
					{
						labelPosY = barY + miniScale.m_iThickness / 2;
					}
					else if (labelX.m_enumAlign == Alignment.Far)
					{
						labelPosY = barY + miniScale.m_iThickness + labelX.m_iDistance;
					}
					if (labelX.m_font.m_fontWinforms == null)
					{
						labelX.m_font.LSE();
					}
					System.Drawing.Font font = labelX.m_font.m_fontWinforms;
					BatchTextDrawItem item = new BatchTextDrawItem(labelX, null, text, new PointFloat(labelPosX, labelPosY), font, labelX.m_color, horizAlign, vertAlign, labelX.m_dAngle, ref labelX.XDB);
					drawItems.AddRange(labelX.m_shadow.RAE(item));
					drawItems.Add(item);
					labelX.XDB = (RectangleF)QAB.IC(text, labelX.m_font.m_fontWinforms);
					PointFloat center = QBD(item, TV);
					RectangleF labelRect = new RectangleF(center.X - labelX.XDB.Width / 2f, center.Y - labelX.XDB.Height / 2f, labelX.XDB.Width, labelX.XDB.Height);
					FillAndBorderRectangle(labelRect, new PointFloat(0.5f, 0.5f), labelX.m_fill, false, RectangleF.Empty, labelX.m_dAngle, labelX.m_border.m_style, labelX.m_border.m_fWidth, labelX.m_border.m_color1, labelX.m_border.m_color2);
				}
			}
		}

		/// <summary>
		/// Draws nothing when QAB is null, or when there is neither a fill nor a border of positive
		/// width. The fill and the border are drawn inside the optional clip. The clip is restored
		/// before the bitmap step.
		/// </summary>
		internal void FillAndBorderRectangle(RectangleF rect, PointFloat rotationCenter, Fill fill, bool clip, RectangleF clipRect, double angle, BorderType borderType, float borderWidth, System.Drawing.Color borderColor1, System.Drawing.Color borderColor2)
		{
			if (QAB == null)
			{
				return;
			}
			if (fill.m_enumStyle == RectFillStyle.None)
			{
				if (borderType == BorderType.None || borderWidth <= 0f)
				{
					return;
				}
			}
			RectangleF previousClip = GDIRectFEmpty;
			if (clip)
			{
				previousClip = QAB.XB();
				QAB.YB(clipRect);
			}
			if (fill.m_enumStyle != RectFillStyle.None)
			{
				FillRotatedRectangle(rect, rotationCenter, (int)angle, fill, true);
			}
			SizeFloat size = new SizeFloat(rect.Width, rect.Height);
			if (borderType != BorderType.None && 0f < borderWidth)
			{
				QAB.AC(rect, rotationCenter, angle, borderType, borderWidth, borderColor1, borderColor2);
				if (borderType == BorderType.Inner)
				{
					// With an Inner border, a side shorter than 1 pixel is raised to 1 in the size
					// used for the bitmap.
					if (rect.Width < 1f && rect.Height < 1f)
					{
						size = new SizeFloat(1f, 1f);
					}
					else if (rect.Width < 1f)
					{
						size = new SizeFloat(1f, rect.Height);
					}
					else if (rect.Height < 1f)
					{
						size = new SizeFloat(rect.Width, 1f);
					}
				}
			}
			if (clip)
			{
				QAB.YB(previousClip);
			}
			if (fill.m_enumStyle == RectFillStyle.Bitmap)
			{
				RectangleF currentClip = RectangleF.Empty;
				if (clip)
				{
					currentClip = QAB.XB();
					QAB.YB(previousClip);
				}
				float inset = 0f;
				// With an Inner border, the bitmap is inset by the border width.
				if (borderType == BorderType.Inner)
				{
					inset = borderWidth;
				}
				if (fill.m_bitmapFill.m_enumLayout == BitmapFillLayout.Center)
				{
					PointFloat center = new PointFloat(rect.X + rect.Width / 2f, rect.Y + rect.Height / 2f);
					// Moves the centre by the rotated offset between the rectangle's middle and
					// the rotation point, truncated to whole pixels. With the rotation point at
					// (0.5, 0.5), the offset is zero and the centre is unchanged.
					PointFloat offset = new PointFloat((0.5f - rotationCenter.X) * rect.Width, (rotationCenter.Y - 0.5f) * rect.Height);
					PointFloat rotated = MathRoutines.Rotate(offset, MathRoutines.DegreesAsRadians(angle));
					center.X += (int)rotated.X;
					center.Y -= (int)rotated.Y;
					QAB.MC(new PointFloat(0.5f, 0.5f), center, size, fill.m_bitmapFill, angle, inset);
				}
				else
				{
					PointFloat center = new PointFloat(rect.X + rect.Width / 2f, rect.Y + rect.Height / 2f);
					QAB.MC(rotationCenter, center, size, fill.m_bitmapFill, angle, inset);
				}
				if (clip)
				{
					QAB.YB(currentClip);
				}
			}
		}

		private void BeforeDrawAxisX(AxisX axis)
		{
		}

		private void AfterDrawAxisX(AxisX axis)
		{
		}

		private void DrawGraphBorderLines()
		{
			// Each consecutive pair of points is one segment: top, bottom, left and right edges.
			// The right and bottom edges use -1 so the lines stay inside the ADC rectangle. The
			// style is disposed once drawing is done.
			LineStyle lineStyle = new LineStyle((IChartNode)null);
			lineStyle.m_color = NR.m_tbMarginBorder.m_Color;
			lineStyle.m_fWidth = 1f;
			lineStyle.m_enumPattern = LinePattern.Solid;
			lineStyle.m_enumAntiAliasing = LineAntialias.None;
			lineStyle.KBB = A.DC.C;
			PointFloat[] points = new PointFloat[]
			{
				new PointFloat((float)m_viewXY.ADC.Left, (float)m_viewXY.ADC.Top),
				new PointFloat((float)(m_viewXY.ADC.Right - 1), (float)m_viewXY.ADC.Top),
				new PointFloat((float)m_viewXY.ADC.Left, (float)(m_viewXY.ADC.Bottom - 1)),
				new PointFloat((float)(m_viewXY.ADC.Right - 1), (float)(m_viewXY.ADC.Bottom - 1)),
				new PointFloat((float)m_viewXY.ADC.Left, (float)m_viewXY.ADC.Top),
				new PointFloat((float)m_viewXY.ADC.Left, (float)(m_viewXY.ADC.Bottom - 1)),
				new PointFloat((float)(m_viewXY.ADC.Right - 1), (float)m_viewXY.ADC.Top),
				new PointFloat((float)(m_viewXY.ADC.Right - 1), (float)(m_viewXY.ADC.Bottom - 1))
			};
			QAB.HB(QAB.SB(points, true, lineStyle, false), true);
			lineStyle.Dispose();
		}

		private void FillGraphArea()
		{
			FillRectangle(new Rectangle(m_viewXY.ADC.X, m_viewXY.ADC.Y, m_viewXY.ADC.Width, m_viewXY.ADC.Height), m_viewXY.m_fillGraph, true);
		}

		private void FillChartBackground()
		{
			if (m_fillBackground != null)
			{
				// The fill rectangle starts at (-1, -1) and is one pixel larger than the chart, so
				// the edges are covered.
				RectangleF chartRect = new RectangleF(0f, 0f, KS, JS);
				Rectangle fillRect = new Rectangle(-1, -1, (int)(chartRect.Width + 1f), (int)(chartRect.Height + 1f));
				Rectangle savedBounds = new Rectangle(m_viewXY.BDC.X, m_viewXY.BDC.Y, m_viewXY.BDC.Width, m_viewXY.BDC.Height);
				// In this mode, GT is filled with the graphics transform reset, and the saved
				// transform is put back afterwards.
				if (BS == A.RC.C)
				{
					System.Drawing.Drawing2D.Matrix transform = QAB.C.Transform;
					QAB.C.ResetTransform();
					FillRectangle(GT, m_fillBackground, false);
					QAB.C.Transform = transform;
				}
				else
				{
					FillRectangle(fillRect, m_fillBackground, false);
				}
				// Writes the BDC value saved before filling back to the view.
				m_viewXY.BDC = savedBounds;
			}
		}

		/// <summary>
		/// Returns without drawing on a null QAB, a null fill or a None style. When clipToGraph is
		/// set, the clip is limited to BDC for the duration of the fill.
		/// </summary>
		private void FillRectangle(Rectangle rect, Fill fill, bool clipToGraph)
		{
			if (QAB == null || fill == null || fill.m_enumStyle == RectFillStyle.None)
			{
				return;
			}
			RectangleF previousClip = GDIRectFEmpty;
			if (clipToGraph)
			{
				previousClip = QAB.XB();
				QAB.YB(m_viewXY.BDC);
			}
			PointFloat rotationCenter = new PointFloat(0.5f, 0.5f);
			FillRotatedRectangle(rect, rotationCenter, 0d, fill, true);
			if (clipToGraph)
			{
				QAB.YB(previousClip);
			}
		}

		/// <summary>
		/// Same as the Rectangle overload, but with no null check on fill.
		/// </summary>
		private void FillRectangle(RectangleF rect, Fill fill, bool clipToGraph)
		{
			if (QAB == null)
			{
				return;
			}
			if (fill.m_enumStyle == RectFillStyle.None)
			{
				return;
			}
			RectangleF previousClip = GDIRectFEmpty;
			if (clipToGraph)
			{
				previousClip = QAB.XB();
				QAB.YB(m_viewXY.BDC);
			}
			PointFloat rotationCenter = new PointFloat(0.5f, 0.5f);
			FillRotatedRectangle(rect, rotationCenter, 0d, fill, true);
			if (clipToGraph)
			{
				QAB.YB(previousClip);
			}
		}

		/// <summary>
		/// Builds a brush and draws it with QAB.HB. When rotate is set, an angle that is a multiple
		/// of 90 with a centred rotation point uses the rectangle form of QAB.VB; any other case
		/// uses the centre-and-size form. The gradient direction combines the angle and the fill's
		/// own direction; for example, angle 450 with gradient 30 gives (90 + 30) % 360 = 120. A
		/// Solid gradient type passes m_color as both colours.
		/// </summary>
		private void FillRotatedRectangle(RectangleF rect, PointFloat rotationCenter, double angle, Fill fill, bool rotate)
		{
			PointFloat center = new PointFloat(rect.X + rect.Width / 2f, rect.Y + rect.Height / 2f);
			float width = rect.Width;
			float height = rect.Height;
			PointFloat offset = new PointFloat((0.5f - rotationCenter.X) * width, (rotationCenter.Y - 0.5f) * height);
			PointFloat rotated = MathRoutines.Rotate(offset, -MathRoutines.DegreesAsRadians(-angle));
			// The centre moves by the rotated offset of the rotation point, truncated to whole
			// pixels.
			center.X += (int)rotated.X;
			center.Y -= (int)rotated.Y;
			PointFloat middle = new PointFloat(0.5f, 0.5f);
			A.UC brush = null;
			double gradientDirection = fill.m_dGradientDirection % 360d;
			double direction = (angle % 360d + gradientDirection) % 360d;
			if (rotate)
			{
				if (angle % 90d == 0d && rotationCenter.X == 0.5f && rotationCenter.Y == 0.5f)
				{
					brush = QAB.VB(rect, angle, fill.m_color, fill.m_enumGradientFillType == GradientFill.Solid ? fill.m_color : fill.m_colorGradient, direction);
				}
				else
				{
					brush = QAB.VB(middle, center, width, height, (float)angle, fill.m_color, fill.m_enumGradientFillType == GradientFill.Solid ? fill.m_color : fill.m_colorGradient);
				}
			}
			else
			{
				brush = QAB.VB(rect, 0d, fill.m_color, fill.m_enumGradientFillType == GradientFill.Solid ? fill.m_color : fill.m_colorGradient, direction);
			}
			QAB.HB(brush, true);
		}

		/// <summary>
		/// Returns early when the list is null or empty, QAB is null, or no box is visible.
		/// Otherwise it calls XXC and then IND for every index, including hidden boxes, then
		/// restores BDC and sets the clip to GDIRectFEmpty.
		/// </summary>
		private void DrawLegendBoxes()
		{
			if (m_viewXY.m_listLegendBoxes == null || m_viewXY.m_listLegendBoxes.Count < 1 || QAB == null)
			{
				return;
			}
			bool anyVisible = false;
			foreach (LegendBoxXY legendBox in m_viewXY.m_listLegendBoxes)
			{
				if (legendBox.m_bVisible)
				{
					anyVisible = true;
					break;
				}
			}
			if (!anyVisible)
			{
				return;
			}
			Rectangle savedBounds = new Rectangle(m_viewXY.BDC.X, m_viewXY.BDC.Y, m_viewXY.BDC.Width, m_viewXY.BDC.Height);
			XXC();
			for (int i = 0; i < m_viewXY.m_listLegendBoxes.Count; i++)
			{
				IND(i);
			}
			m_viewXY.BDC = savedBounds;
			QAB.YB(GDIRectFEmpty);
		}
	}
}
