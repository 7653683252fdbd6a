/*
 * Draws scale-break gaps on X axes, builds batched text items for X and Y axis titles in the XY
 * view, and loads value-range palettes into the current rendering effect. DrawScaleBreakGap works
 * out a gap span, then fills it or hatches it with diagonal lines inside temporary clip
 * rectangles, and restores the caller's clip when done. Both title builders choose an anchor point
 * and alignments, hand off to GetFreeTitlePosition when free positioning is on, and store the
 * anchor back as axis values. They add shadow items ahead of the title item in the shared list.
 * The palette helpers write one bound/colour pair per sorted step, then the count, then commit.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Linq;
using System.Windows.Forms;

using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.RenderingEngine9;
using Arction.RenderingEngine11;
using Arction.WinForms.Charting.Annotations;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.SeriesXY;
using Arction.WinForms.Charting.Titles;
using Arction.WinForms.Charting.Views.ViewXY;
using Arction.WinForms.Charting.Views;
using A;


namespace Arction.WinForms.Charting
{
	public sealed partial class LightningChartUltimate : UserControl, IChartNode, DX9WinformControl.IRenderWindow
	{
		/// <summary>
		/// The gap span is found in one of three ways. With no virtual chart, it runs from the
		/// graph-area edge to the coordinate of the break's end value. With a virtual chart, it
		/// lies beside the inner view and its width is the break's m_fGap. In every branch right
		/// minus x equals gapWidth, so the hatch lines below slope at 45 degrees.
		/// </summary>
		void DrawScaleBreakGap(AxisX axis, VirtualChartBase virtualChart, ScaleBreak scaleBreak)
		{
			float top = m_viewXY.GraphArea.Y;
			float bottom = m_viewXY.GraphArea.Bottom;
			float x = 0;
			float right = 0;
			float gapWidth = scaleBreak.m_fGap;
			// The caller's clip is saved here and put back as the last step, so every drawing step
			// in between runs under rect.
			RectangleF clipRect = m_rd.GetClipRect();
			Rectangle rect = new Rectangle(az, 0, aw - az - ba - 2, av);
			m_rd.SetClipRect(rect);
			if (virtualChart == null)
			{
				if (axis.m_bReversed)
				{
					right = m_viewXY.GraphArea.Right - 1;
					// Example: GraphArea.Right 500 gives right 499. An end coordinate of 420 then
					// gives gapWidth 79 and x 420.
					gapWidth = right - axis.ValueToCoord(scaleBreak.m_dEnd, false);
					x = right - gapWidth;
				}
				else
				{
					x = m_viewXY.GraphArea.X;
					// Example: GraphArea.X 60 and an end coordinate of 140 give gapWidth 80 and
					// right 140.
					gapWidth = axis.ValueToCoord(scaleBreak.m_dEnd, false) - x;
					right = x + gapWidth;
				}
			}
			else if (axis.m_bReversed)
			{
				x = virtualChart.m_innerViewSize.Left - gapWidth;
				right = virtualChart.m_innerViewSize.Left;
			}
			else
			{
				x = virtualChart.m_innerViewSize.Right;
				gapWidth -= 1;
				right = x + gapWidth;
			}

			if (scaleBreak.m_style == AxisRangeGapStyle.Fill)
			{
				RectangleF fillRect = new RectangleF
				{
					X = x,
					Width = gapWidth,
					Y = m_viewXY.GraphArea.Y,
					Height = m_viewXY.GraphArea.Height - 1f
				};
				// If the end value sits at or before the graph edge, the width is zero or negative
				// and nothing is filled.
				if (0f < fillRect.Width)
				{
					DrawFillRect(fillRect, scaleBreak.m_fill, true, rect);
				}
			}
			else if ((scaleBreak.m_style == AxisRangeGapStyle.DiagonalLineDown) || (scaleBreak.m_style == AxisRangeGapStyle.DiagonalLineUp))
			{
				float lineSpacing = scaleBreak.m_fDiagonalLineSpacing;
				// The lines start above the top edge so that the first slanted segment already
				// crosses the top of the graph area.
				float lineY = top - scaleBreak.m_fGap;
				// Each line takes two points. Example: top 20, m_fGap 10, bottom 420, spacing 20
				// gives lineY 10 and (410/20)+1 = 21.5. That truncates to 21 lines, or 42 points.
				int pointCount = ((int)(((bottom - lineY) / lineSpacing) + 1f)) * 2;
				PointFloat[] points = new PointFloat[pointCount];
				if (scaleBreak.m_style == AxisRangeGapStyle.DiagonalLineUp)
				{
					lineY += gapWidth;
				}
				// Each pair joins x to right with a vertical change of gapWidth. The line goes
				// down for DiagonalLineDown. For DiagonalLineUp it starts one gapWidth lower and
				// rises.
				for (int i = 0; i < (points.Length / 2); i++)
				{
					points[i * 2].X = x;
					points[i * 2].Y = lineY;
					points[(i * 2) + 1].X = right;
					if (scaleBreak.m_style == AxisRangeGapStyle.DiagonalLineDown)
					{
						points[(i * 2) + 1].Y = lineY + gapWidth;
					}
					else
					{
						points[(i * 2) + 1].Y = lineY - gapWidth;
					}
					lineY += lineSpacing;
				}
				// The line data is built before x and right are clamped, so clamping only narrows
				// the clip and does not change the slope.
				object drawData = m_rd.MakeLineDrawData(points, true, scaleBreak.m_lineStyle.m_fWidth, scaleBreak.m_lineStyle.m_enumPattern, scaleBreak.m_lineStyle.m_iPatternScale, scaleBreak.m_lineStyle.m_enumAntiAliasing, scaleBreak.m_lineStyle.DrawColor, scaleBreak.m_lineStyle.DrawColorSecondary, false, false);
				if (m_viewXY.GraphArea.Right < right)
				{
					right = m_viewXY.GraphArea.Right;
				}
				if (x < m_viewXY.GraphArea.Left)
				{
					x = m_viewXY.GraphArea.Left;
				}
				// If clamping leaves no width, drawing is skipped, but the draw data is still
				// disposed below.
				if (x < right)
				{
					RectangleF previousClip = m_rd.GetClipRect();
					// Clipping to the gap trims the line ends that stick out above, below or
					// sideways. The one-pixel height reduction matches the fill rectangle.
					m_rd.SetClipRect(new RectangleF(x, top, right - x, (bottom - top) - 1f));
					m_rd.DrawWithDrawData(drawData);
					m_rd.SetClipRect(previousClip);
				}
				RenderingEngine.DrawData.DisposeAndNull(ref drawData);
			}
			else if (scaleBreak.m_style != AxisRangeGapStyle.None)
			{
				// A style other than Fill, the two diagonal styles or None is reported as an
				// invalid property setting, and nothing is drawn.
				ReportMessage(MessageSeverity.Information, MessageType.InvalidPropertySetting, this, string.Format("{0}", scaleBreak.m_style), "", false, null);
			}
			m_rd.SetClipRect(clipRect);
		}

		/// <summary>
		/// Measures the start, end and first valueCount tick labels along the horizontal direction
		/// at the label angle, rounding each up. The widest result and the longest text go back
		/// through the ref parameters. If no label is non-empty, the step stays 1 and the refs keep
		/// their incoming values.
		/// </summary>
		int CalculateXAxisLabelStep(AxisX axis, double endValue, double startValue, string secondaryFormat, string format, double[] values, int valueCount, System.Drawing.Font font, MeasureTextHandler measureText, ref int maxTextLength, ref int maxTextExtent)
		{
			int step = 1;
			double value;
			string text = axis.FormatAxisValue(startValue, format, secondaryFormat);
			bool hasLabels = false;
			bool adjustStep = true;
			SharpDX.Vector2 direction = new SharpDX.Vector2(1f, 0f);
			if (!string.IsNullOrEmpty(text))
			{
				// A non-empty start label overwrites the incoming ref values instead of comparing
				// with them.
				maxTextLength = text.Length;
				maxTextExtent = (int)Math.Ceiling(TextLayout.GetExtentAlongDirection(measureText(text, font), axis.m_dLabelsAngle, direction));
				hasLabels = true;
			}
			text = axis.FormatAxisValue(endValue, format, secondaryFormat);
			if (!string.IsNullOrEmpty(text))
			{
				int extent = Math.Max(maxTextExtent, (int)Math.Ceiling(TextLayout.GetExtentAlongDirection(measureText(text, font), axis.m_dLabelsAngle, direction)));
				if (maxTextExtent < extent)
				{
					maxTextExtent = extent;
				}
				int length = text.Length;
				if (maxTextLength < length)
				{
					maxTextLength = length;
				}
				hasLabels = true;
			}
			for (int i = 0; i < valueCount; i++)
			{
				value = values[i];
				text = axis.FormatAxisValue(value, format, secondaryFormat);
				if (!string.IsNullOrEmpty(text))
				{
					if (maxTextLength < text.Length)
					{
						maxTextLength = text.Length;
					}
					int extent = (int)Math.Ceiling(TextLayout.GetExtentAlongDirection(measureText(text, font), axis.m_dLabelsAngle, direction));
					if (maxTextExtent < extent)
					{
						maxTextExtent = extent;
					}
					hasLabels = true;
				}
			}
			if (adjustStep & hasLabels)
			{
				// Example: available width 600 and maxTextExtent 50 give 12 labels that fit. With
				// 30 values the step is 30/12+1 = 3. If all values fit, the step stays 1.
				int labelsThatFit = (au - GM - IM + 2) / maxTextExtent;
				if (labelsThatFit < 1)
				{
					labelsThatFit = 1;
				}
				if (labelsThatFit < valueCount)
				{
					step = valueCount / labelsThatFit + 1;
				}
			}
			return step;
		}

		/// <summary>
		/// The vertical setting picks y: Bottom puts the title below axisPosition by the distance
		/// plus one, Center on it, and anything else above it. It also picks the alignment passed
		/// as horizAlign (Far, Center, Near). Outer border width pushes the title further out only
		/// when includeBorder is set.
		/// </summary>
		BatchTextDrawItem CreateXAxisTitleItem(AxisX axis, AxisXTitle title, float axisPosition, ref List<BatchTextDrawItem> items, bool includeBorder = false)
		{
			float y;
			int x;
			Alignment horizAlign;
			if (title.m_enumVertAlign == XAxisTitleAlignmentVertical.Bottom)
			{
				y = axisPosition + title.m_iDistanceFromAxis + 1f;
				horizAlign = Alignment.Far;
				if ((includeBorder && (title.m_border != null)) && (title.m_border.m_style == BorderType.Outer))
				{
					y += title.m_border.m_fWidth;
				}
			}
			else if (title.m_enumVertAlign == XAxisTitleAlignmentVertical.Center)
			{
				y = axisPosition;
				horizAlign = Alignment.Center;
			}
			else
			{
				y = (axisPosition - title.m_iDistanceFromAxis) - 1f;
				horizAlign = Alignment.Near;
				if ((includeBorder && (title.m_border != null)) && (title.m_border.m_style == BorderType.Outer))
				{
					y -= title.m_border.m_fWidth;
				}
			}
			Alignment vertAlign;
			if (title.m_enumHorizAlign == XAxisTitleAlignmentHorizontal.Left)
			{
				x = m_viewXY.m_iMarginLeft + 1;
				vertAlign = Alignment.Far;
				if ((includeBorder && (title.m_border != null)) && (title.m_border.m_style == BorderType.Outer))
				{
					x += (int)title.m_border.m_fWidth;
				}
			}
			else if (title.m_enumHorizAlign == XAxisTitleAlignmentHorizontal.Center)
			{
				// Midpoint between the margins. Example: left margin 50, au 800, right margin 30
				// gives (50+800-30)/2 = 410.
				x = ((m_viewXY.m_iMarginLeft + au) - m_viewXY.m_iMarginRight) / 2;
				vertAlign = Alignment.Center;
			}
			else if (title.m_enumHorizAlign == XAxisTitleAlignmentHorizontal.Right)
			{
				x = (au - m_viewXY.m_iMarginRight) - 1;
				vertAlign = Alignment.Near;
				if ((includeBorder && (title.m_border != null)) && (title.m_border.m_style == BorderType.Outer))
				{
					x -= (int)title.m_border.m_fWidth;
				}
			}
			else
			{
				// Any other horizontal setting centres the title on the axis coordinate of
				// m_dAlignToValue.
				x = (int)axis.ValueToCoord(title.m_dAlignToValue, false);
				vertAlign = Alignment.Center;
			}
			PointFloat location = new PointFloat(x, MathRoutines.RoundToInt(y));
			if (title.FreePositioning)
			{
				PointFloat freePosition = GetFreeTitlePosition(title, ref horizAlign, ref vertAlign);
				location.X = freePosition.X;
				location.Y = freePosition.Y;
			}
			double xValue;
			double yValue;
			AxisX xAxis = title.AssignedAxisX;
			AxisY yAxis = title.AssignedAxisY;
			// Axes that are not assigned fall back to the first axis in each view list.
			if (xAxis == null)
			{
				xAxis = (m_viewXY.m_listXAxes != null) ? m_viewXY.m_listXAxes[0] : null;
			}
			if (yAxis == null)
			{
				yAxis = (m_viewXY.m_listYAxes != null) ? m_viewXY.m_listYAxes[0] : null;
			}
			// X is sampled at the title's horizontal centre. The resulting AxisValuePosition is
			// what GetFreeTitlePosition later turns back into screen coordinates.
			xAxis.CoordToValue((int)(location.X + (title.m_rectDraw.Width / 2)), out xValue, false);
			yAxis.CoordToValue(location.Y, out yValue);
			title.AxisValuePosition = new PointDouble2D(xValue, yValue);
			BatchTextDrawItem item = new BatchTextDrawItem(title, title, title.m_strTitleText, location, title.m_font, title.m_color, vertAlign, horizAlign, title.m_dAngle, ref title.m_textBounds);
			if ((title == m_viewXY.HighlightedObject.Item) && (title.m_mouseHighlight != MouseOverHighlight.None))
			{
				item.m_color = GetTitleHighlightColor(title);
			}
			// Shadow items go into the list before the title item itself.
			items.AddRange(title.m_shadow.CreateShadowItems(item));
			items.Add(item);
			return item;
		}

		/// <summary>
		/// Top, Center and Bottom use the given top and bottom bounds; any other setting uses the
		/// coordinate of m_dAlignToValue. The horizontal setting places x at, before or after
		/// axisPosition by the title distance. The item is also collected in titleItems. Unlike the
		/// X title, X is sampled at location.X without a half-width offset.
		/// </summary>
		BatchTextDrawItem CreateYAxisTitleItem(AxisY axis, AxisYTitle title, int axisPosition, float top, float bottom, ref List<BatchTextDrawItem> items, ref List<BatchTextDrawItem> titleItems)
		{
			float y;
			int x;
			Alignment horizontalAlign;

			if (title.m_enumVertAlign == YAxisTitleAlignmentVertical.Top)
			{
				y = top;
				horizontalAlign = Alignment.Far;
			}
			else if (title.m_enumVertAlign == YAxisTitleAlignmentVertical.Center)
			{
				y = (top + bottom) / 2f;
				horizontalAlign = Alignment.Center;
			}
			else if (title.m_enumVertAlign == YAxisTitleAlignmentVertical.Bottom)
			{
				y = bottom;
				horizontalAlign = Alignment.Near;
			}
			else
			{
				y = axis.ValueToCoord(title.m_dAlignToValue);
				horizontalAlign = Alignment.Center;
			}
			Alignment verticalAlign;
			if (title.m_enumHorizAlign == YAxisTitleAlignmentHorizontal.Left)
			{
				x = axisPosition - title.m_iDistanceFromAxis;
				verticalAlign = Alignment.Near;
			}
			else if (title.m_enumHorizAlign == YAxisTitleAlignmentHorizontal.Center)
			{
				x = axisPosition;
				verticalAlign = Alignment.Center;
			}
			else
			{
				x = axisPosition + title.m_iDistanceFromAxis;
				verticalAlign = Alignment.Far;
			}
			PointFloat location = new PointFloat(x, MathRoutines.RoundToInt(y));
			if (title.FreePositioning)
			{
				PointFloat freePosition = GetFreeTitlePosition(title, ref horizontalAlign, ref verticalAlign);
				location.X = freePosition.X;
				location.Y = freePosition.Y;
			}
			double xValue;
			double yValue;
			AxisX xAxis = title.AssignedAxisX;
			AxisY yAxis = axis;
			if (xAxis == null)
			{
				xAxis = (m_viewXY.m_listXAxes != null) ? m_viewXY.m_listXAxes[0] : null;
			}
			if (yAxis == null)
			{
				yAxis = (m_viewXY.m_listYAxes != null) ? m_viewXY.m_listYAxes[0] : null;
			}
			xAxis.CoordToValue((int)location.X, out xValue, false);
			yAxis.CoordToValue(location.Y, out yValue);
			title.AxisValuePosition = new PointDouble2D(xValue, yValue);
			BatchTextDrawItem item = new BatchTextDrawItem(axis, title, title.m_strTitleText, location, title.m_font, title.m_color, verticalAlign, horizontalAlign, title.m_dAngle, ref title.m_textBounds);
			titleItems.Add(item);
			items.AddRange(title.m_shadow.CreateShadowItems(item));
			items.Add(item);
			return item;
		}

		/// <summary>
		/// Starts from BaseX+ShiftX and BaseY+ShiftY. When AxisValuePosition.X is defined, y comes
		/// from the Y axis value. If the title belongs to a series, that series' axes replace the
		/// title's assigned axes.
		/// </summary>
		PointFloat GetFreeTitlePosition(BorderedFilledTitle title, ref Alignment horizAlign, ref Alignment vertAlign)
		{
			horizAlign = Alignment.Center;
			PointFloat position = new PointFloat(title.BaseX + title.ShiftX, title.BaseY + title.ShiftY);
			if (!ChartTools.IsUndefined(title.AxisValuePosition.X))
			{
				AxisX xAxis = title.AssignedAxisX;
				AxisY yAxis = title.AssignedAxisY;
				bool ownedBySeries = false;
				float x = title.BaseX + title.ShiftX;
				float y = title.BaseY + title.ShiftY;
				if (title.Owner is SeriesBaseXY)
				{
					SeriesBaseXY series = (object)title.Owner as SeriesBaseXY;
					xAxis = series.AssignedAxisX;
					yAxis = series.AssignedAxisY;
					ownedBySeries = true;
				}
				if (yAxis != null)
				{
					y = yAxis.ValueToCoord(title.AxisValuePosition.Y);
				}
				// RelativeY is y as a fraction of at minus the bottom margin.
				title.RelativeY = y / (at - m_viewXY.m_iMarginBottom);
				if ((xAxis == null) && ((m_viewXY.m_listXAxes != null) && (m_viewXY.m_listXAxes.Count > 0)))
				{
					xAxis = m_viewXY.m_listXAxes[0];
				}
				title.InLeftMargin = false;
				title.InRightMargin = false;
				// A title in a margin is stored as a fraction of that margin and centred on x.
				// Example: left margin 80 and x 40 give RelativeX 0.5, so X is 40 minus half the
				// text width.
				if (x < m_viewXY.m_iMarginLeft)
				{
					title.RelativeX = x / m_viewXY.m_iMarginLeft;
					title.InLeftMargin = true;
					position = new PointFloat((title.RelativeX * m_viewXY.m_iMarginLeft) - (title.m_textBounds.Width / 2f), y);
				}
				else if ((au - m_viewXY.m_iMarginRight) < x)
				{
					// Example: au 800, right margin 100, x 750 give 50 into the margin and
					// RelativeX 0.5. X is then 700+50 minus half the width.
					float distanceIntoMargin = (x - au) + m_viewXY.m_iMarginRight;
					title.RelativeX = distanceIntoMargin / m_viewXY.m_iMarginRight;
					title.InRightMargin = true;
					position = new PointFloat(((au - m_viewXY.m_iMarginRight) + (title.RelativeX * m_viewXY.m_iMarginRight)) - (title.m_textBounds.Width / 2f), y);
				}
				else if (ownedBySeries)
				{
					position = new PointFloat(xAxis.ValueToCoord(title.AxisValuePosition.X, false) - (title.m_textBounds.Width / 2f), y);
				}
				else
				{
					position = new PointFloat(x - (title.m_textBounds.Width / 2f), y);
				}
			}
			// Multiples of 360 count as unrotated, so 720 gives Far alignment. -90 % 360 is -90,
			// so it counts as rotated: the half-width shift is undone and the text is centred.
			if ((title.m_dAngle % 360.0) != 0.0)
			{
				position.X += title.m_textBounds.Width / 2f;
				vertAlign = Alignment.Center;
			}
			else
			{
				vertAlign = Alignment.Far;
			}
			position.X += title.OffsetX;
			position.Y += title.OffsetY;
			return position;
		}

		/// <summary>
		/// Sorted steps are rebuilt when their count differs from the step list's count, with a
		/// null list counting as 0. Half transparency halves alpha using integer division, so 255
		/// becomes 127. The step count is written after the loop and then committed.
		/// </summary>
		void SetPaletteEffectValues(ValueRangePalette palette, bool halfTransparent)
		{
			int stepCount = 0;
			if (palette.SortedSteps.Count != ((palette.m_listSteps != null) ? palette.m_listSteps.Count : 0))
			{
				palette.UpdateSortedSteps();
			}
			int count = palette.SortedSteps.Count;
			for (int i = 0; i < count; i++)
			{
				m_rd.CurrentEffectSetValue("data_high" + i.ToString() + ")", (float)palette.SortedSteps[i].m_dMaxValue);
				System.Drawing.Color color = palette.SortedSteps[i].m_color;
				if (halfTransparent)
				{
					color = System.Drawing.Color.FromArgb(color.A / 2, color.R, color.G, color.B);
				}
				m_rd.CurrentEffectSetValue("data_color" + i.ToString() + ")", ExtensionsClass.ToColor4(color));
				stepCount++;
			}
			m_rd.CurrentEffectSetValue("data_count", stepCount);
			m_rd.CurrentEffectCommitChanges();
		}

		/// <summary>
		/// Sets values only for WireframePalettedByValue; other wireframe types leave the effect
		/// untouched and do not commit. Unlike SetPaletteEffectValues, it does not rebuild sorted
		/// steps or alter alpha.
		/// </summary>
		void SetWireframePaletteEffectValues(IntensitySeriesBase series)
		{

			bool palettedByValue = false;
			int stepCount = 0;
			if (series.m_wireframeType == SurfaceWireframeType.WireframePalettedByValue)
			{
				palettedByValue = true;
			}
			if (palettedByValue)
			{
				int count = series.m_palette.SortedSteps.Count;
				for (int i = 0; i < count; i++)
				{
					m_rd.CurrentEffectSetValue("data_high" + i.ToString() + ")", (float)series.m_palette.SortedSteps[i].m_dMaxValue);
					m_rd.CurrentEffectSetValue("data_color" + i.ToString() + ")", ExtensionsClass.ToColor4(series.m_palette.SortedSteps[i].m_color));
					stepCount++;
				}
				m_rd.CurrentEffectSetValue("data_count", stepCount);
				m_rd.CurrentEffectCommitChanges();
			}
		}
	}
}
