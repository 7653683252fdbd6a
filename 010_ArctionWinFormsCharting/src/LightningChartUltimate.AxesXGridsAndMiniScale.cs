/*
 * Lays out and draws the X-axis side of the chart. Helpers work out tick line end points, filter
 * points by a coordinate range, and find a label step so formatted labels fit the space. Other
 * methods draw a Y axis's mini scale and an X axis's major grid, build and cache the static grids
 * of a triggering X axis, and draw every X axis, including two-part sweeping and scale-break
 * segments. All drawing goes through `m_rd` and uses the margins and graph area of `m_viewXY`.
 * Methods that change the clip rectangle reset it afterwards. Text is gathered into lists, drawn
 * in batches, and partly kept in `m_viewXY.RT`.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using Arction.WinForms.Charting.Axes;
using Arction.RenderingDefinitions;

namespace Arction.WinForms.Charting
{
	#region LightningChartUltimate -class

	public sealed partial class LightningChartUltimate : System.Windows.Forms.UserControl, IChartNode, global::A.JE
	{
		#region Tick and point helpers

		/// <summary>
		/// Sets the end points of a Y axis tick line for the given value.
		/// </summary>
		private static void CalculateYTickPoints(int left, int right, double[] tickLengths, AxisY axis, float coordStart, float coordEnd,
			Arction.RenderingDefinitions.PointFloat[] points, int pointIndex, double value, int tickIndex)
		{
			// Both end points share this Y: `axis.PJE` maps the value into the
			// coordStart..coordEnd range, and the result is rounded to a whole pixel.
			points[pointIndex].Y = MathRoutines.RoundToInt(axis.PJE(value, coordStart, coordEnd));
			// With custom ticks, the tick is only `tickLengths[tickIndex]` long and is placed by
			// the major tick alignment. Otherwise it spans the full left..right width. Example for
			// Center with left=10, right=30 and length 8: center is 20, so X runs from 16 to 24.
			if (axis.m_bCustomTicksEnabled)
			{
				if (axis.m_majorTickStyle.m_enumAlignment == Alignment.Near)
				{
					// Near anchors the tick to the right edge: with right=30 and length 8 it runs
					// from 22 to 30.
					points[pointIndex].X = right - (float)tickLengths[tickIndex];
					points[pointIndex + 1].X = right;
				}
				else if (axis.m_majorTickStyle.m_enumAlignment == Alignment.Center)
				{
					float center = (right + left) / 2f;
					points[pointIndex].X = center - (float)tickLengths[tickIndex] / 2f;
					points[pointIndex + 1].X = center + (float)tickLengths[tickIndex] / 2f;
				}
				else
				{
					// Any alignment other than Near or Center anchors the tick to the left edge.
					points[pointIndex].X = left;
					points[pointIndex + 1].X = left + (float)tickLengths[tickIndex];
				}
			}
			else
			{
				points[pointIndex].X = left;
				points[pointIndex + 1].X = right;
			}
			// The tick is horizontal, so the second point takes the first point's Y. The caller
			// must leave room in `points` for two entries starting at `pointIndex`.
			points[pointIndex + 1].Y = points[pointIndex].Y;
		}

		/// <summary>
		/// Returns the points whose Y coordinate is within the given range.
		/// </summary>
		private Arction.RenderingDefinitions.PointFloat[] FilterPointsByY(Arction.RenderingDefinitions.PointFloat[] points, float min, float max)
		{
			// Swapping the bounds lets callers pass them in either order: min=100 and max=20
			// become the range 20..100.
			if (min > max)
			{
				float swap = max;
				max = min;
				min = swap;
			}
			// The buffer is sized for the worst case, filled in one pass and trimmed to the hit
			// count. Bounds are inclusive, input order is kept, and an empty input gives an empty
			// array.
			Arction.RenderingDefinitions.PointFloat[] result = new Arction.RenderingDefinitions.PointFloat[points.Length];
			int count = points.Length;
			int resultCount = 0;
			for (int index = 0; index < count; index++)
			{
				if (min <= points[index].Y && points[index].Y <= max)
				{
					result[resultCount++] = points[index];
				}
			}
			Array.Resize(ref result, resultCount);
			return result;
		}

		/// <summary>
		/// Returns the points whose X coordinate is within the given range.
		/// </summary>
		private Arction.RenderingDefinitions.PointFloat[] FilterPointsByX(Arction.RenderingDefinitions.PointFloat[] points, float min, float max)
		{
			// Same approach as FilterPointsByY, tested on the X coordinate instead.
			if (min > max)
			{
				float swap = max;
				max = min;
				min = swap;
			}
			Arction.RenderingDefinitions.PointFloat[] result = new Arction.RenderingDefinitions.PointFloat[points.Length];
			int count = points.Length;
			int resultCount = 0;
			for (int index = 0; index < count; index++)
			{
				if (min <= points[index].X && points[index].X <= max)
				{
					result[resultCount++] = points[index];
				}
			}
			Array.Resize(ref result, resultCount);
			return result;
		}

		/// <summary>
		/// Measures the axis labels and calculates how many labels are stepped over to make them fit.
		/// </summary>
		private int CalculateLabelInterval(AxisBase axis, double firstValue, double lastValue, string customFormat, string format,
			double[] values, int valueCount, Font font, LightningChartUltimate.CC measureText, float availableSize,
			ref int maxTextLength, ref int maxTextSize)
		{
			// An interval of 1 means every label is shown; n means only every n-th label fits.
			int interval = 1;
			double value;
			// The last and first range values are measured before the tick values, so the range
			// ends count towards the maximum even when they are not in `values`. Sizes are the
			// ceiling of what `LE.H` returns for the measured text, the label angle and the
			// direction (0,1).
			string text = axis.FormatAxisValue(lastValue, format, customFormat);
			bool limitToAvailableSize = true;
			SharpDX.Vector2 direction = new SharpDX.Vector2(0f, 1f);
			if (!string.IsNullOrEmpty(text))
			{
				// A non-empty last-value label overwrites both ref values, so whatever the caller
				// passed in is discarded. If that text is empty, the incoming values are the
				// starting maximum.
				maxTextLength = text.Length;
				maxTextSize = (int)Math.Ceiling(global::A.LE.H(BG(text, font), axis.m_dLabelsAngle, direction));
			}
			// The first-value label, like the last, is measured with `BG`. The tick labels in the
			// loop below use the `measureText` delegate.
			text = axis.FormatAxisValue(firstValue, format, customFormat);
			if (!string.IsNullOrEmpty(text))
			{
				int size = Math.Max(maxTextSize, (int)Math.Ceiling(global::A.LE.H(BG(text, font), axis.m_dLabelsAngle, direction)));
				if (maxTextSize < size)
				{
					maxTextSize = size;
				}
				int length = text.Length;
				if (maxTextLength < length)
				{
					maxTextLength = length;
				}
			}
			// Only the first `valueCount` entries are read. Empty formatted texts are skipped and
			// do not affect either maximum.
			for (int index = 0; index < valueCount; index++)
			{
				value = values[index];
				text = axis.FormatAxisValue(value, format, customFormat);
				if (!string.IsNullOrEmpty(text))
				{
					if (maxTextLength < text.Length)
					{
						maxTextLength = text.Length;
					}
					int size = (int)Math.Ceiling(global::A.LE.H(measureText(text, font), axis.m_dLabelsAngle, direction));
					if (maxTextSize < size)
					{
						maxTextSize = size;
					}
				}
			}
			if (limitToAvailableSize)
			{
				// This counts how many labels of the widest size fit in the space plus 2 pixels.
				// Example: availableSize 298 and maxTextSize 50 give 300/50 = 6. With 20 values
				// the interval is 20/6+1 = 4.
				int fitCount = ((int)availableSize + 2) / maxTextSize;
				// At least one label is assumed to fit, which keeps the interval no larger than
				// valueCount+1.
				if (fitCount < 1)
				{
					fitCount = 1;
				}
				// When every value fits, the interval stays 1.
				if (fitCount < valueCount)
				{
					interval = valueCount / fitCount + 1;
				}
			}
			return interval;
		}

		#endregion
		#region Mini scale

		/// <summary>
		/// Draws the mini scale of a Y axis and collects its label texts.
		/// </summary>
		private void DrawMiniScale(AxisY axisY, float top, float bottom, int offsetX, int offsetY, ref List<Arction.RenderingDefinitions.BatchTextDrawItem> textItems)
		{
			// The horizontal part of the scale is measured on the first X axis, so the method
			// returns without drawing if there are no X axes.
			if (m_viewXY.m_listXAxes == null || m_viewXY.m_listXAxes.Count == 0)
			{
				return;
			}
			AxisX axisX = m_viewXY.m_listXAxes != null ? m_viewXY.m_listXAxes[0] : null;
			// `XS` and `YS` are what `m_viewXY.CND` returns for the preferred width on the X axis
			// and the preferred height on the Y axis. `YS` is then made positive.
			axisY.m_miniScale.XS = m_viewXY.CND(axisX, axisY.m_miniScale.m_preferredSize.Width, 0, -1, -1d);
			axisY.m_miniScale.YS = m_viewXY.CND(axisY, 0, axisY.m_miniScale.m_preferredSize.Height, -1, -1d);
			if (axisY.m_miniScale.YS < 0d)
			{
				axisY.m_miniScale.YS = -axisY.m_miniScale.YS;
			}
			// Both spans are rounded to friendly values of multiple 1 or 2 (nearest). `BT` and
			// `CT` receive the format strings later used to print them.
			axisY.m_miniScale.ZS = AxisBase.CalculateUserFriendlyScaleRange(axisY.m_miniScale.XS, out axisY.m_miniScale.BT, UserFriendlyScaleCalcCondition.Nearest, ScaleMultipleFlags.Multiple1 | ScaleMultipleFlags.Multiple2);
			axisY.m_miniScale.AT = AxisBase.CalculateUserFriendlyScaleRange(axisY.m_miniScale.YS, out axisY.m_miniScale.CT, UserFriendlyScaleCalcCondition.Nearest, ScaleMultipleFlags.Multiple1 | ScaleMultipleFlags.Multiple2);
			// Pixel sizes shrink or grow by the ratio of rounded to raw span. Example: XS=7.3
			// rounded to ZS=5 with a preferred width of 100 gives round(5/7.3*100) = 68 pixels.
			// Negative results are flipped.
			int scaleWidth = (int)Math.Round(axisY.m_miniScale.ZS / axisY.m_miniScale.XS * axisY.m_miniScale.m_preferredSize.Width);
			int scaleHeight = (int)Math.Round(axisY.m_miniScale.AT / axisY.m_miniScale.YS * axisY.m_miniScale.m_preferredSize.Height);
			if (scaleWidth < 0)
			{
				scaleWidth = -scaleWidth;
			}
			if (scaleHeight < 0)
			{
				scaleHeight = -scaleHeight;
			}
			int scaleX = 0;
			float scaleY = 0f;
			// Horizontal placement is measured from the left margin, from `au` minus the right
			// margin, or centred between them, plus the configured offset. An alignment other than
			// these three leaves the position at 0.
			if (axisY.m_miniScale.m_enumHorizAlign == AlignmentHorizontal.Left)
			{
				scaleX = m_viewXY.m_iMarginLeft + axisY.m_miniScale.m_offset.m_iX;
			}
			else if (axisY.m_miniScale.m_enumHorizAlign == AlignmentHorizontal.Center)
			{
				scaleX = (m_viewXY.m_iMarginLeft + au - m_viewXY.m_iMarginRight) / 2 + axisY.m_miniScale.m_offset.m_iX - scaleWidth / 2;
			}
			else if (axisY.m_miniScale.m_enumHorizAlign == AlignmentHorizontal.Right)
			{
				scaleX = au - m_viewXY.m_iMarginRight + axisY.m_miniScale.m_offset.m_iX - scaleWidth;
			}
			// Vertical placement uses the top and bottom passed by the caller, again plus the
			// offset.
			if (axisY.m_miniScale.m_enumVertAlign == AlignmentVertical.Top)
			{
				scaleY = top + axisY.m_miniScale.m_offset.m_iY;
			}
			else if (axisY.m_miniScale.m_enumVertAlign == AlignmentVertical.Center)
			{
				scaleY = (top + bottom) / 2f + axisY.m_miniScale.m_offset.m_iY - scaleHeight / 2;
			}
			else if (axisY.m_miniScale.m_enumVertAlign == AlignmentVertical.Bottom)
			{
				scaleY = bottom + axisY.m_miniScale.m_offset.m_iY - scaleHeight;
			}
			// The caller's offsets are added after alignment, so they shift the whole scale.
			scaleX += offsetX;
			scaleY += offsetY;
			// The final pixel position is passed to each axis's `MLE`, and the results are kept in
			// `DT` and `ET` on the mini scale.
			axisX.MLE(scaleX, out axisY.m_miniScale.DT, false);
			axisY.MLE(scaleY, out axisY.m_miniScale.ET);
			// Caps are 1 pixel lines. capWidth is the bar thickness plus 2 pixels on each side:
			// thickness 4 gives 8.
			int lineWidth = 1;
			int capLength = 2;
			int capWidth = axisY.m_miniScale.m_iThickness + 2 * capLength;
			if (axisY.m_miniScale.m_bShowY)
			{
				// A logarithmic Y axis only reports a message here and skips the vertical bar. The
				// horizontal part below is still drawn.
				if (axisY.m_scaleType == ScaleType.Logarithmic)
				{
					GJC(MessageSeverity.Information, MessageType.InvalidLogAxisOperation, this, global::A.HM.C(24793), "", false, null);
				}
				else
				{
					// The vertical bar starts one line below the top cap and stops above the
					// bottom cap. In the Center direction it loses one more pixel.
					int barLength = scaleHeight - lineWidth;
					if (axisY.m_miniScale.m_enumDirection == VerticalDirection.Center)
					{
						barLength -= lineWidth;
					}
					m_rd.DrawRect(new RectangleF(scaleX, scaleY + lineWidth, axisY.m_miniScale.m_iThickness, barLength), axisY.m_miniScale.m_color);
					// The top cap is centred on the bar.
					m_rd.DrawRect(new RectangleF(scaleX - capWidth / 2 + axisY.m_miniScale.m_iThickness / 2, scaleY, capWidth, lineWidth), axisY.m_miniScale.m_color);
					// The bottom cap is only capLength wide when the horizontal bar is shown and
					// the direction is not Center. Otherwise it is full width.
					int bottomCapWidth = capLength;
					if (!axisY.m_miniScale.m_bShowX || axisY.m_miniScale.Direction == VerticalDirection.Center)
					{
						bottomCapWidth = capWidth;
					}
					m_rd.DrawRect(new RectangleF(scaleX - capWidth / 2 + axisY.m_miniScale.m_iThickness / 2, scaleY + scaleHeight - lineWidth, bottomCapWidth, lineWidth), axisY.m_miniScale.m_color);
					if (axisY.m_miniScale.m_labelY.m_bVisible)
					{
						// The label reads the rounded span formatted with `CT`, a separator string
						// and the Y axis units title.
						string text = string.Concat(axisY.m_miniScale.AT.ToString(axisY.m_miniScale.CT), global::A.HM.C(15723), axisY.m_units.m_strTitleText);
						Alignment alignVertical = Alignment.Center;
						Alignment alignHorizontal = Alignment.Near;
						// The label sits `m_iDistance` left of the bar. Its vertical text
						// alignment is the opposite of its anchor point: Near anchors at the top
						// edge with Far alignment, and Far anchors at the bottom edge with Near
						// alignment.
						int labelX = scaleX - axisY.m_miniScale.m_labelY.m_iDistance;
						float labelY = 0f;
						if (axisY.m_miniScale.m_labelY.m_enumAlign == Alignment.Near)
						{
							alignVertical = Alignment.Far;
							labelY = scaleY;
						}
						else if (axisY.m_miniScale.m_labelY.m_enumAlign == Alignment.Center)
						{
							alignVertical = Alignment.Center;
							labelY = scaleY + scaleHeight / 2;
						}
						else if (axisY.m_miniScale.m_labelY.m_enumAlign == Alignment.Far)
						{
							alignVertical = Alignment.Near;
							labelY = scaleY + scaleHeight;
						}
						Font font = axisY.m_miniScale.m_labelY.m_font;
						Arction.RenderingDefinitions.BatchTextDrawItem textItem = new Arction.RenderingDefinitions.BatchTextDrawItem(axisY.m_miniScale.m_labelY, null, text,
							new Arction.RenderingDefinitions.PointFloat(labelX, labelY), font, axisY.m_miniScale.m_labelY.m_color, alignHorizontal, alignVertical,
							axisY.m_miniScale.m_labelY.m_dAngle, ref axisY.m_miniScale.m_labelY.ICB);
						// Shadow items from `HFD` are added to the list ahead of the text item
						// itself.
						textItems.AddRange(axisY.m_miniScale.m_labelY.m_shadow.HFD(textItem));
						textItems.Add(textItem);
						// `ICB` is refreshed with the measured size after the item is queued. The
						// fill and border rectangle is then centred on the text centre returned by
						// `LQC`.
						axisY.m_miniScale.m_labelY.ICB = BG(text, font);
						Arction.RenderingDefinitions.PointFloat textCenter = LQC(textItem, BG);
						RectangleF labelRect = new RectangleF(textCenter.X - axisY.m_miniScale.m_labelY.ICB.Width / 2f, textCenter.Y - axisY.m_miniScale.m_labelY.ICB.Height / 2f,
							axisY.m_miniScale.m_labelY.ICB.Width, axisY.m_miniScale.m_labelY.ICB.Height);
						FWC(labelRect, new Arction.RenderingDefinitions.PointFloat(0.5f, 0.5f), axisY.m_miniScale.m_labelY.m_fill, false, RectangleF.Empty,
							axisY.m_miniScale.m_labelY.m_dAngle, axisY.m_miniScale.m_labelY.m_border.m_style, axisY.m_miniScale.m_labelY.m_border.m_fWidth,
							axisY.m_miniScale.m_labelY.m_border.m_color1, axisY.m_miniScale.m_labelY.m_border.m_color2, false);
					}
				}
			}
			if (axisY.m_miniScale.m_bShowX)
			{
				// A logarithmic X axis reports a message and ends the method, so no horizontal bar
				// or label is drawn.
				if (axisX.m_scaleType == ScaleType.Logarithmic)
				{
					GJC(MessageSeverity.Information, MessageType.InvalidLogAxisOperation, this, global::A.HM.C(24920), "", false, null);
					return;
				}
				float barY = scaleY;
				bool drawLeftCap = true;
				// With Center direction and the Y bar shown, the horizontal bar is centred
				// vertically in the scale, and its left cap is dropped where the two bars meet. Up
				// puts the bar at the bottom; other directions keep it at the top.
				if (axisY.m_miniScale.m_enumDirection == VerticalDirection.Center && axisY.m_miniScale.m_bShowY)
				{
					barY = scaleY + scaleHeight / 2 - axisY.m_miniScale.m_iThickness / 2;
					drawLeftCap = false;
				}
				else if (axisY.m_miniScale.m_enumDirection == VerticalDirection.Up)
				{
					barY = scaleY + scaleHeight - axisY.m_miniScale.m_iThickness;
				}
				// By default the bar starts after the Y bar's thickness. Without a Y bar it spans
				// between two 1 pixel caps, and the left cap becomes a full-width cap centred on
				// the bar.
				int barLength = scaleWidth - axisY.m_miniScale.m_iThickness - lineWidth;
				int barX = scaleX + axisY.m_miniScale.m_iThickness;
				float capY = scaleY + scaleHeight;
				int capHeight = capLength;
				if (!axisY.m_miniScale.m_bShowY)
				{
					barX = scaleX + lineWidth;
					barLength = scaleWidth - 2 * lineWidth;
					capY = barY - capWidth / 2 + axisY.m_miniScale.m_iThickness / 2;
					capHeight = capWidth;
				}
				m_rd.DrawRect(new RectangleF(barX, barY, barLength, axisY.m_miniScale.m_iThickness), axisY.m_miniScale.m_color);
				if (drawLeftCap)
				{
					m_rd.DrawRect(new RectangleF(scaleX, capY, lineWidth, capHeight), axisY.m_miniScale.m_color);
				}
				// The right cap is always full width and centred on the bar.
				m_rd.DrawRect(new RectangleF(scaleX + scaleWidth - lineWidth, barY - capWidth / 2 + axisY.m_miniScale.m_iThickness / 2, lineWidth, capWidth), axisY.m_miniScale.m_color);
				if (axisY.m_miniScale.m_labelX.m_bVisible)
				{
					string text = string.Concat(axisY.m_miniScale.ZS.ToString(axisY.m_miniScale.BT), global::A.HM.C(15723), axisX.m_units.m_strTitleText);
					// The label's own alignment is used as the text alignment. Near puts it
					// `m_iDistance` above the bar, Center on the bar's middle, and Far
					// `m_iDistance` below it.
					Alignment alignVertical = axisY.m_miniScale.m_labelX.m_enumAlign;
					Alignment alignHorizontal = Alignment.Center;
					int labelX = scaleX + scaleWidth / 2;
					float labelY = 0f;
					if (axisY.m_miniScale.m_labelX.m_enumAlign == Alignment.Near)
					{
						labelY = barY - axisY.m_miniScale.m_labelX.m_iDistance;
					}
					else if (axisY.m_miniScale.m_labelX.m_enumAlign == Alignment.Center)
					{
						labelY = barY + axisY.m_miniScale.m_iThickness / 2;
					}
					else if (axisY.m_miniScale.m_labelX.m_enumAlign == Alignment.Far)
					{
						labelY = barY + axisY.m_miniScale.m_iThickness + axisY.m_miniScale.m_labelX.m_iDistance;
					}
					Font font = axisY.m_miniScale.m_labelX.m_font;
					Arction.RenderingDefinitions.BatchTextDrawItem textItem = new Arction.RenderingDefinitions.BatchTextDrawItem(axisY.m_miniScale.m_labelX, null, text,
						new Arction.RenderingDefinitions.PointFloat(labelX, labelY), font, axisY.m_miniScale.m_labelX.m_color, alignHorizontal, alignVertical,
						axisY.m_miniScale.m_labelX.m_dAngle, ref axisY.m_miniScale.m_labelX.ICB);
					textItems.AddRange(axisY.m_miniScale.m_labelX.m_shadow.HFD(textItem));
					textItems.Add(textItem);
					axisY.m_miniScale.m_labelX.ICB = BG(text, font);
					Arction.RenderingDefinitions.PointFloat textCenter = LQC(textItem, BG);
					RectangleF labelRect = new RectangleF(textCenter.X - axisY.m_miniScale.m_labelX.ICB.Width / 2f, textCenter.Y - axisY.m_miniScale.m_labelX.ICB.Height / 2f,
						axisY.m_miniScale.m_labelX.ICB.Width, axisY.m_miniScale.m_labelX.ICB.Height);
					FWC(labelRect, new Arction.RenderingDefinitions.PointFloat(0.5f, 0.5f), axisY.m_miniScale.m_labelX.m_fill, false, RectangleF.Empty,
						axisY.m_miniScale.m_labelX.m_dAngle, axisY.m_miniScale.m_labelX.m_border.m_style, axisY.m_miniScale.m_labelX.m_border.m_fWidth,
						axisY.m_miniScale.m_labelX.m_border.m_color1, axisY.m_miniScale.m_labelX.m_border.m_color2, false);
				}
			}
		}

		#endregion
		#region X axis grids

		/// <summary>
		/// Draws the major grid of an X axis.
		/// </summary>
		private void DrawXAxisGrid(AxisX axis, int partIndex, int partCount, double minimum, double maximum, int offset, global::A.FE segment)
		{
			// Nothing is drawn when the major grid is missing or hidden.
			if (axis.m_majorGrid == null || !axis.m_majorGrid.m_bVisible)
			{
				return;
			}
			bool drawAxisParts = false;
			bool drawGrid = true;
			List<Arction.RenderingDefinitions.BatchTextDrawItem> labelTexts = null;
			List<Arction.RenderingDefinitions.BatchTextDrawItem> unclippedTexts = null;
			List<Arction.RenderingDefinitions.BatchTextDrawItem> storedTexts = null;
			// This leaves anti-aliasing disabled for the grid lines.
			m_rd.EnableAntiAlias(true);
			m_rd.EnableAntiAlias(false);
			// `YWC` draws the grid only: labels and axis parts are off and the text lists stay
			// null. The grid spans from the top margin over the graph area height.
			YWC(axis, partIndex, partCount, m_viewXY.m_iMarginTop, m_viewXY.ZT.Height, offset, minimum, maximum, false, false, drawAxisParts, drawGrid, false,
				ref labelTexts, ref unclippedTexts, ref storedTexts, segment);
			// When a segment is given and its `I` is not negative, `HYB` and `JYB` are disposed
			// and cleared after drawing.
			if (global::A.FE.O(segment, null) && 0 <= segment.I)
			{
				if (axis.HYB != null)
				{
					Arction.RenderingEngine.DrawData.DisposeAndNull(ref axis.HYB);
				}
				if (axis.JYB != null)
				{
					Arction.RenderingEngine.DrawData.DisposeAndNull(ref axis.JYB);
				}
			}
		}

		/// <summary>
		/// Draws the static minor grid of a triggering X axis.
		/// </summary>
		private void DrawStaticXMinorGrid(AxisX axis)
		{
			// The line draw data is built once into `JQ` and reused while `JQ` stays non-null.
			// Line count is major divisions times minor divisions plus one: 10×5+1 gives 51 lines.
			if (axis.m_triggering.JQ == null)
			{
				int lineCount = (int)(axis.m_triggering.m_staticXGridMajorOptions.m_uiDivCount * axis.m_triggering.m_staticXGridMinorOptions.m_uiDivCount) + 1;
				// With fewer than 2 lines there is no spacing to compute, so nothing is drawn.
				if (lineCount < 2)
				{
					return;
				}
				// Each vertical line uses two points with the same X. Their Y values are left to
				// `JZC` with the minor options.
				int pointCount = lineCount * 2;
				Arction.RenderingDefinitions.PointFloat[] points = new Arction.RenderingDefinitions.PointFloat[pointCount];
				float left = m_viewXY.m_iMarginLeft;
				float x;
				float step = (float)(au - m_viewXY.m_iMarginRight - m_viewXY.m_iMarginLeft) / (lineCount - 1);
				for (int index = 0; index < pointCount; index += 2)
				{
					// `index` counts points, so index/2 is the line number. Example: left margin
					// 50, width 500 and 11 lines give a step of 50, so points 0–1 sit at 50 and
					// points 2–3 at 100.
					x = left + index * step / 2f;
					points[index].X = x;
					points[index + 1].X = x;
				}
				axis.m_triggering.JQ = m_rd.MakeLineDrawData(JZC(points, true, axis.m_triggering.m_staticXGridMinorOptions), true, 1f,
					Arction.RenderingDefinitions.LinePattern.Solid, 1, Arction.RenderingDefinitions.LineAntialias.None,
					axis.m_triggering.m_staticXGridMinorOptions.m_color.ToArgb(), Arction.RenderingDefinitions.LineJointMitering.None, true, false);
			}
			bool useStencil = false;
			// With scale-break segments, each segment rectangle `J` is drawn as a stencil and its
			// draw data disposed straight away. The stencil is disabled again once the grid is
			// drawn.
			if (axis.RYB.A != null && 0 < axis.RYB.A.Count)
			{
				useStencil = true;
				foreach (global::A.FE segment in axis.RYB.A)
				{
					object stencil = m_rd.MakeRectangleRotatedDrawData(segment.J, 0d, Color.White);
					m_rd.DrawDataAsStencil(stencil);
					Arction.RenderingEngine.DrawData.DisposeAndNull(ref stencil);
				}
			}
			m_rd.DrawWithDrawData(axis.m_triggering.JQ);
			if (useStencil)
			{
				m_rd.DisableStencil();
			}
		}

		/// <summary>
		/// Draws the static major grid of a triggering X axis.
		/// </summary>
		private void DrawStaticXMajorGrid(AxisX axis)
		{
			if (axis.m_triggering.KQ == null)
			{
				// Major divisions plus one gives the line count, e.g. 10 divisions give 11 lines.
				// The result is cached in `KQ` and, unlike the minor grid, drawn without stencils.
				int lineCount = (int)axis.m_triggering.m_staticXGridMajorOptions.m_uiDivCount + 1;
				if (lineCount < 2)
				{
					return;
				}
				int pointCount = lineCount * 2;
				Arction.RenderingDefinitions.PointFloat[] points = new Arction.RenderingDefinitions.PointFloat[pointCount];
				float left = m_viewXY.m_iMarginLeft;
				float x;
				float step = (float)(au - m_viewXY.m_iMarginRight - m_viewXY.m_iMarginLeft) / (lineCount - 1);
				for (int index = 0; index < pointCount; index += 2)
				{
					x = left + index * step / 2f;
					points[index].X = x;
					points[index + 1].X = x;
				}
				axis.m_triggering.KQ = m_rd.MakeLineDrawData(JZC(points, true, axis.m_triggering.m_staticXGridMajorOptions), true, 1f,
					Arction.RenderingDefinitions.LinePattern.Solid, 1, Arction.RenderingDefinitions.LineAntialias.None,
					axis.m_triggering.m_staticXGridMajorOptions.m_color.ToArgb(), Arction.RenderingDefinitions.LineJointMitering.None, true, false);
			}
			m_rd.DrawWithDrawData(axis.m_triggering.KQ);
		}

		#endregion
		#region X axes

		/// <summary>
		/// Draws the X axes with their labels, also in sweeping mode and with scale breaks.
		/// </summary>
		private void DrawXAxes()
		{
			// Anti-aliasing ends up disabled for axis drawing.
			m_rd.EnableAntiAlias(true);
			m_rd.EnableAntiAlias(false);
			bool drawAxisParts = true;
			bool drawGrid = false;
			bool drawLabels = true;
			// `RT` is cleared on each pass and refilled with the stored texts of every axis.
			m_viewXY.RT.Clear();
			// `unclippedTexts` are drawn once after all axes, with no clip. `sweepStoredTexts`
			// collects stored texts from the first sweeping part, and `storedTexts` collects them
			// from all other drawing.
			List<Arction.RenderingDefinitions.BatchTextDrawItem> unclippedTexts = new List<Arction.RenderingDefinitions.BatchTextDrawItem>();
			List<Arction.RenderingDefinitions.BatchTextDrawItem> sweepStoredTexts = new List<Arction.RenderingDefinitions.BatchTextDrawItem>();
			List<Arction.RenderingDefinitions.BatchTextDrawItem> storedTexts = new List<Arction.RenderingDefinitions.BatchTextDrawItem>();
			// These indices advance only for axes that have the matching object. `MM` and `PM` are
			// indexed by the axis position instead.
			int titleIndex = 0;
			int unitsIndex = 0;
			int majorTickIndex = 0;
			int minorTickIndex = 0;
			for (int axisIndex = 0; axisIndex < TM; axisIndex++)
			{
				AxisX axis = KM[axisIndex];
				float position = UM[axisIndex];
				if (axis != null)
				{
					axis.YEC(m_viewXY);
				}
				bool axisActive = axis.QME(m_viewXY);
				// A sweeping axis splits into two parts once the scroll position passes the
				// maximum minus the gap. Example: range 0..10 with a 10% gap gives a gap of 1, so
				// scroll position 9.5 > 9 means two parts.
				if (axis.m_enumScrollMode == XAxisScrollMode.Sweeping)
				{
					int partCount = 1;
					double range = axis.m_dMaximum - axis.m_dMinimum;
					double gap = axis.m_dSweepingGapPercents * range / 100d;
					if (axis.m_dScrollPos > axis.m_dMaximum - gap)
					{
						partCount = 2;
					}
					if (partCount == 1)
					{
						// With one part, the whole axis is drawn with no clip.
						m_rd.SetClipRect(RectangleF.Empty);
						List<Arction.RenderingDefinitions.BatchTextDrawItem> labelTexts = new List<Arction.RenderingDefinitions.BatchTextDrawItem>();
						YWC(axis, 0, partCount, position, m_viewXY.ZT.Height, 0, axis.m_dMinimum, axis.m_dMaximum, drawLabels, axisActive, drawAxisParts, drawGrid, true,
							ref labelTexts, ref unclippedTexts, ref sweepStoredTexts, null);
						if (labelTexts.Count > 0)
						{
							m_rd.DrawRotatedStringBatch(labelTexts, false);
						}
						if (0 < sweepStoredTexts.Count)
						{
							m_viewXY.RT.AddRange(sweepStoredTexts);
						}
						ExtensionsClass.FB(labelTexts);
					}
					else
					{
						// In the first part, only values from sweepStart onwards are visible, and
						// `MYB` clips to that area. Example: scroll 9.5, range 10 and gap 1 give
						// sweepStart 0.5.
						double sweepStart = axis.m_dScrollPos - range + gap;
						int gapWidth = MathRoutines.RoundToInt((au - m_viewXY.m_iMarginLeft - m_viewXY.m_iMarginRight) * axis.m_dSweepingGapPercents / 100d);
						Rectangle graphArea = m_viewXY.ZT;
						if (axis.m_bReversed)
						{
							axis.MYB.X = graphArea.X - 1;
							axis.MYB.Width = MathRoutines.RoundToInt(axis.XMD(sweepStart, false) - m_viewXY.m_iMarginLeft);
						}
						else
						{
							axis.MYB.X = MathRoutines.RoundToInt(axis.XMD(sweepStart, false));
							axis.MYB.Width = au - m_viewXY.m_iMarginRight - axis.MYB.X + 1;
						}
						if (axis.MYB.Width > 0)
						{
							axis.MYB.Y = 0;
							axis.MYB.Height = at;
							List<Arction.RenderingDefinitions.BatchTextDrawItem> labelTexts = new List<Arction.RenderingDefinitions.BatchTextDrawItem>();
							m_rd.SetClipRect(axis.MYB);
							YWC(axis, 0, partCount, position, m_viewXY.ZT.Height, 0, axis.m_dMinimum, axis.m_dMaximum, drawLabels, axisActive, drawAxisParts, drawGrid, true,
								ref labelTexts, ref unclippedTexts, ref sweepStoredTexts, null);
							// For labels, the clip is widened to the control edge (from 0 when
							// reversed), so labels at the plot border are not cut. `MYB` is then
							// restored.
							if (labelTexts.Count > 0)
							{
								int savedWidth = axis.MYB.Width;
								int savedX = axis.MYB.X;
								if (axis.m_bReversed)
								{
									axis.MYB.Width = m_viewXY.m_iMarginLeft + savedWidth;
									axis.MYB.X = 0;
								}
								else
								{
									axis.MYB.Width = au - savedX;
								}
								m_rd.SetClipRect(axis.MYB);
								m_rd.DrawRotatedStringBatch(labelTexts, false);
								axis.MYB.X = savedX;
								axis.MYB.Width = savedWidth;
							}
							if (0 < sweepStoredTexts.Count)
							{
								m_viewXY.RT.AddRange(sweepStoredTexts);
							}
							m_rd.SetClipRect(RectangleF.Empty);
							ExtensionsClass.FB(labelTexts);
						}
						// The second part is drawn with values shifted by one range and clipped by
						// `NYB` up to the scroll position. When the gap would run past the plot,
						// the width is capped and widthLimited stops the label clip from being
						// widened.
						bool widthLimited = false;
						if (axis.m_bReversed)
						{
							int scrollPixel = MathRoutines.RoundToInt(axis.XMD(axis.m_dScrollPos - range, false));
							axis.NYB.X = scrollPixel;
							if (scrollPixel - gapWidth < graphArea.Left)
							{
								axis.NYB.Width = graphArea.Right - graphArea.Left - gapWidth;
								widthLimited = true;
							}
							else
							{
								axis.NYB.Width = graphArea.Right - scrollPixel;
							}
						}
						else
						{
							int scrollPixel = MathRoutines.RoundToInt(axis.XMD(axis.m_dScrollPos - range, false));
							if (scrollPixel + gapWidth > au - m_viewXY.m_iMarginRight)
							{
								axis.NYB.Width = au - gapWidth - m_viewXY.m_iMarginLeft - m_viewXY.m_iMarginRight;
								widthLimited = true;
							}
							else
							{
								axis.NYB.X = graphArea.X - 1;
								axis.NYB.Width = scrollPixel - axis.NYB.X;
							}
						}
						if (axis.NYB.Width > 0)
						{
							List<Arction.RenderingDefinitions.BatchTextDrawItem> labelTexts = new List<Arction.RenderingDefinitions.BatchTextDrawItem>();
							axis.NYB.Y = 0;
							axis.NYB.Height = at;
							// `PYB` is reset to 0 before the second part is drawn.
							axis.PYB = 0;
							m_rd.SetClipRect(axis.NYB);
							YWC(axis, 1, partCount, position, m_viewXY.ZT.Height, 0, axis.m_dMinimum + range, axis.m_dMaximum + range, drawLabels, axisActive, drawAxisParts, drawGrid, true,
								ref labelTexts, ref unclippedTexts, ref storedTexts, null);
							if (labelTexts.Count > 0)
							{
								int savedWidth = axis.NYB.Width;
								int savedX = axis.NYB.X;
								if (axis.m_bReversed)
								{
									if (!widthLimited)
									{
										axis.NYB.Width = au - savedX;
									}
								}
								else if (!widthLimited)
								{
									axis.NYB.X = 0;
									axis.NYB.Width = m_viewXY.m_iMarginLeft + savedWidth;
								}
								m_rd.SetClipRect(axis.NYB);
								m_rd.DrawRotatedStringBatch(labelTexts, false);
								axis.NYB.X = savedX;
								axis.NYB.Width = savedWidth;
							}
							if (0 < storedTexts.Count)
							{
								m_viewXY.RT.AddRange(storedTexts);
							}
							m_rd.SetClipRect(RectangleF.Empty);
							ExtensionsClass.FB(labelTexts);
						}
					}
				}
				else
				{
					// A non-sweeping axis with scale-break segments is drawn once per segment over
					// that segment's range, with `OYB` holding the segment index. The gap mark for
					// the first break found by `CME` is drawn unless its style is None.
					axis.MYB = m_viewXY.AU;
					List<Arction.RenderingDefinitions.BatchTextDrawItem> labelTexts = new List<Arction.RenderingDefinitions.BatchTextDrawItem>();
					m_rd.SetClipRect(RectangleF.Empty);
					if (axis.RYB.A != null && 0 < axis.RYB.A.Count)
					{
						for (int segmentIndex = 0; segmentIndex < axis.RYB.A.Count; segmentIndex++)
						{
							global::A.FE segment = axis.RYB.A[segmentIndex];
							axis.OYB = segmentIndex;
							YWC(axis, 0, 1, position, m_viewXY.ZT.Height, 0, segment.A, segment.C, drawLabels, axisActive, drawAxisParts, drawGrid, true,
								ref labelTexts, ref unclippedTexts, ref storedTexts, segment);
						}
						float firstBreakPos = 0f;
						float lastBreakPos = 0f;
						ScaleBreak firstBreak = null;
						ScaleBreak lastBreak = null;
						axis.CME(ref firstBreak, ref lastBreak, ref firstBreakPos, ref lastBreakPos);
						if (firstBreak != null && firstBreak.m_style != AxisRangeGapStyle.None)
						{
							ZWC(axis, null, firstBreak);
						}
					}
					else
					{
						YWC(axis, 0, 1, position, m_viewXY.ZT.Height, 0, axis.m_dMinimum, axis.m_dMaximum, drawLabels, axisActive, drawAxisParts, drawGrid, true,
							ref labelTexts, ref unclippedTexts, ref storedTexts, null);
					}
					if (labelTexts.Count > 0)
					{
						m_rd.DrawRotatedStringBatch(labelTexts, false);
					}
					if (0 < storedTexts.Count)
					{
						m_viewXY.RT.AddRange(storedTexts);
					}
					ExtensionsClass.FB(labelTexts);
				}
				// When `VM` is set, title, units, label position and tick alignments are assigned
				// from the lists `NM`, `OM`, `MM`, `PM`, `QM` and `RM`.
				if (VM)
				{
					if (axis.m_title != null && NM.Count != 0)
					{
						axis.m_title.m_enumVertAlign = NM[titleIndex++];
					}
					if (axis.m_units != null && OM.Count != 0)
					{
						axis.m_units.m_enumVertAlign = OM[unitsIndex++];
					}
					axis.m_enumLabelsPos = MM[axisIndex];
					axis.m_enumAlignment = PM[axisIndex];
					if (axis.m_majorTickStyle != null && QM.Count != 0)
					{
						axis.m_majorTickStyle.m_enumAlignment = QM[majorTickIndex++];
					}
					if (axis.m_minorTickStyle != null && RM.Count != 0)
					{
						axis.m_minorTickStyle.m_enumAlignment = RM[minorTickIndex++];
					}
				}
			}
			// Unclipped texts are drawn with the clip cleared, then both the unclipped and the
			// sweep-stored items are disposed. The earlier clip is restored at the end.
			RectangleF previousClip = m_rd.GetClipRect();
			m_rd.SetClipRect(RectangleF.Empty);
			if (unclippedTexts.Count > 0)
			{
				m_rd.DrawRotatedStringBatch(unclippedTexts, false);
			}
			foreach (Arction.RenderingDefinitions.BatchTextDrawItem item in unclippedTexts)
			{
				item.Dispose();
			}
			foreach (Arction.RenderingDefinitions.BatchTextDrawItem item in sweepStoredTexts)
			{
				item.Dispose();
			}
			m_rd.SetClipRect(previousClip);
		}

		#endregion
	}

	#endregion
}
