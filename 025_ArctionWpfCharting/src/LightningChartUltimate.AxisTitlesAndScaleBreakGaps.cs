/*
 * Draws the gap of an X-axis scale break as a fill or as diagonal lines, estimates how many X-axis
 * tick labels to skip so the widest label fits, builds batch text items for X and Y axis titles
 * with their shadows, resolves title positions tied to a value, and loads value-range palette
 * steps into the current rendering effect. Gap drawing and the title builders share the render
 * device m_rd and the margins and WCC rectangle of m_viewXY. Gap drawing changes the clip
 * rectangle of m_rd and restores it before returning. Both title builders store a back-converted
 * point in title.KB, which GetTitlePositionByValue reads later. The palette methods set every
 * per-step value and the step count before committing the effect.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.Titles;
using Arction.Wpf.Charting.SeriesXY;
using Arction.Wpf.Charting.Views.ViewXY;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using SharpDX;
using A;
using Rectangle = System.Drawing.Rectangle;
using RectangleF = System.Drawing.RectangleF;
using Font = System.Drawing.Font;

namespace Arction.Wpf.Charting
{
	public sealed partial class LightningChart : ContentControl, IWeakEventListener, IChartNode, IDisposable
	{
		/// <summary>
		/// Sets a clip from NS, MS, PS and LS, works out where the gap starts and ends on X from
		/// VH.M and the axis direction, draws it in the break's style, then restores the clip saved
		/// at entry.
		/// </summary>
		private void DrawXAxisScaleBreakGap(Arction.Wpf.Charting.Axes.AxisX axis, VH segment, Arction.Wpf.Charting.Axes.ScaleBreak scaleBreak)
		{
			// The vertical extent of WCC, used to lay out the diagonal lines and to clip them.
			float top = m_viewXY.WCC.Y;
			float bottom = m_viewXY.WCC.Bottom;

			float gapStart = 0;
			float gapEnd = 0;
			// Starts as the configured gap width; the first branch below replaces it with a
			// measured width.
			float sbGap = scaleBreak.m_fGap;

			// Store clip rectangle.
			RectangleF clip = m_rd.GetClipRect();
			// Spans x from NS to MS - PS - 2 and y from 0 to LS; the fill call also receives this
			// rectangle.
			Rectangle clipIncompleteScaleBreak = new Rectangle(NS, 0,
				MS - NS - PS - 2, LS);
			m_rd.SetClipRect(clipIncompleteScaleBreak);

			// When VH.M is true, the gap runs from a WCC edge to the break's end value; otherwise
			// it sits beside the segment's J rectangle.
			if (VH.M(segment, null) == true)
			{
				// Values ending scale break.

				if (axis.m_bReversed == true)
				{
					// Reversed axis.
					gapEnd = m_viewXY.WCC.Right - 1;
					// Example: WCC.Right 500 and IPC 460 for m_dEnd give gapEnd 499, sbGap 39 and
					// gapStart 460.
					sbGap = (float)(gapEnd - axis.IPC(scaleBreak.m_dEnd, false));
					gapStart = gapEnd - sbGap;
				}
				else
				{
					// Non-reversed axis.
					gapStart = m_viewXY.WCC.X;
					// Example: WCC.X 50 and IPC 90 for m_dEnd give sbGap 40 and gapEnd 90.
					sbGap = (float)(axis.IPC(scaleBreak.m_dEnd, false) - gapStart);
					gapEnd = gapStart + sbGap;
				}
			}
			else
			{
				// Value not ending scale break.

				if (axis.m_bReversed == true)
				{
					// Reversed axis.
					gapStart = segment.J.Left - sbGap;
					// On a reversed axis the gap lies left of the segment and ends at its left
					// edge.
					gapEnd = segment.J.Left;
				}
				else
				{
					// Non-reversed axis.
					gapStart = segment.J.Right;
					// The width shrinks by one pixel here; for example, J.Right 300 with gap 10
					// gives gapStart 300 and gapEnd 309.
					sbGap--;
					gapEnd = gapStart + sbGap;
				}
			}

			// In every branch above gapEnd - gapStart equals sbGap, so the fill width and the line
			// slope below both rest on sbGap.
			if (scaleBreak.m_style == AxisRangeGapStyle.Fill)
			{
				// Filled gap.

				RectangleF rcGap = new RectangleF();
				rcGap.X = gapStart;
				rcGap.Width = sbGap;
				rcGap.Y = m_viewXY.WCC.Y;
				// One pixel shorter than WCC, matching the bottom - top - 1 clip used for the
				// lines.
				rcGap.Height = m_viewXY.WCC.Height - 1;

				// Check if any area remains to be drawn - if not, no need for this operation.
				if (0 < rcGap.Width)
				{
					this.AFD(rcGap, scaleBreak.m_fill, true, clipIncompleteScaleBreak);
				}
			}
			else if ((scaleBreak.m_style == AxisRangeGapStyle.DiagonalLineDown)
				|| (scaleBreak.m_style == AxisRangeGapStyle.DiagonalLineUp))
			{
				// Diagonal lines.

				float sbDLSpacing = scaleBreak.m_fDiagonalLineSpacing;
				// Despite its name this holds a Y coordinate; starting one gap above the top lets
				// slanted lines cover the top corner.
				float xStart = top - scaleBreak.m_fGap;


				// Two points per line. Example: top 10, gap 20, bottom 210 and spacing 10 give
				// xStart -10, then (220 / 10 + 1) = 23 lines, so 46 points.
				Arction.RenderingDefinitions.PointFloat[] points =
					new Arction.RenderingDefinitions.PointFloat[(int)((bottom - xStart) / sbDLSpacing + 1) * 2];
				// For upward lines each end point lies sbGap above its start, so the starts move
				// down by sbGap to cover the same band.
				if (scaleBreak.m_style == AxisRangeGapStyle.DiagonalLineUp)
				{
					xStart += sbGap;
				}

				for (int i = 0; i < points.Length / 2; i++)
				{
					points[i * 2].X = gapStart;
					points[i * 2].Y = xStart;

					points[(i * 2) + 1].X = gapEnd;
					// Horizontal run and vertical drop are both sbGap, so the lines slope at 45
					// degrees.
					if (scaleBreak.m_style == AxisRangeGapStyle.DiagonalLineDown)
					{
						points[(i * 2) + 1].Y = xStart + sbGap;
					}
					else
					{
						points[(i * 2) + 1].Y = xStart - sbGap;
					}
					xStart += sbDLSpacing;
				}
				// The draw data is built once for all lines and disposed after drawing.
				DrawData scaleBreakDD = m_rd.MakeLineDrawData(points, true, scaleBreak.m_lineStyle.m_fWidth,
					scaleBreak.m_lineStyle.m_enumPattern, scaleBreak.m_lineStyle.m_iPatternScale, scaleBreak.m_lineStyle.m_enumAntiAliasing
					, scaleBreak.m_lineStyle.JBB, scaleBreak.m_lineStyle.KBB, false, false);

				// Clamp the gap to the horizontal bounds of WCC so lines never draw outside it.
				if (m_viewXY.WCC.Right < gapEnd)
				{
					gapEnd = m_viewXY.WCC.Right;
				}

				if (gapStart < m_viewXY.WCC.Left)
				{
					gapStart = m_viewXY.WCC.Left;
				}

				// Draws only if clamping leaves a positive width; the inner clip is a narrow
				// column whose previous value is restored right after.
				if (gapStart < gapEnd)
				{
					RectangleF clip1 = m_rd.GetClipRect();
					m_rd.SetClipRect(new RectangleF(gapStart, top,
						gapEnd - gapStart, bottom - top - 1));
					m_rd.DrawWithDrawData(scaleBreakDD);
					m_rd.SetClipRect(clip1);
				}

				RenderingEngine.DrawData.DisposeAndNull(ref scaleBreakDD);
			}
			else if (scaleBreak.m_style != AxisRangeGapStyle.None)
			{
				// Any other style except None is reported as an information message, and nothing
				// is drawn.
				CIC(MessageSeverity.Information, MessageType.InvalidPropertySetting, this,
					string.Format(DM.C(29262), scaleBreak.m_style), "", false, null);
			}

			// Restore clip rectangle.
			m_rd.SetClipRect(clip);
		}

		/// <summary>
		/// Measures the formatted labels for maximum, minimum and the first tickCount tick values,
		/// raises the ref maximum length and width, and returns the step between labels that are
		/// drawn. A non-empty maximum label overwrites both ref values rather than raising them.
		/// </summary>
		private int GetXAxisLabelInterval(Arction.Wpf.Charting.Axes.AxisX axis, double minimum, 
			double maximum, string secondaryFormat, string primaryFormat, double[] tickValues, int tickCount, Font font, BD measureText, ref int maxLabelLength, ref int maxLabelWidth)
		{
			int labelInterval = 1;
			double d;

			string text = axis.FormatAxisValue(maximum, primaryFormat, secondaryFormat);
			bool hasLabels = false;
			bool checkFit = true;
			Vector2 vector = new Vector2(1, 0);
			// Null or empty labels are skipped and don't count as labels.
			if (!string.IsNullOrEmpty(text))
			{
				maxLabelLength = text.Length;
				// Width is the rounded-up result of EK.H on the measured size, the label angle and
				// the unit X vector.
				maxLabelWidth = (int)System.Math.Ceiling(EK
					.H(measureText.Invoke(text, font), axis.m_dLabelsAngle, vector));
				hasLabels = true;
			}

			text = axis.FormatAxisValue(minimum, primaryFormat, secondaryFormat);
			if (!string.IsNullOrEmpty(text))
			{
				int iTemp = System.Math.Max(maxLabelWidth,
					(int)System.Math.Ceiling(EK
					.H(measureText.Invoke(text, font), axis.m_dLabelsAngle, vector)));
				if (maxLabelWidth < iTemp)
				{
					maxLabelWidth = iTemp;
				}
				int iTemp2 = text.Length;
				if (maxLabelLength < iTemp2)
				{
					maxLabelLength = iTemp2;
				}
				hasLabels = true;
			}

			// Only the first tickCount entries are read, so tickValues must hold at least that
			// many.
			for (int i = 0; i < tickCount; i++)
			{
				d = tickValues[i];

				text = axis.FormatAxisValue(d, primaryFormat, secondaryFormat);
				if (!string.IsNullOrEmpty(text))
				{
					if (maxLabelLength < text.Length)
					{
						maxLabelLength = text.Length;
					}


					int iTemp = (int)System.Math.Ceiling(
						EK.H(measureText.Invoke(text, font), axis.m_dLabelsAngle,
						vector));
					if (maxLabelWidth < iTemp)
					{
						maxLabelWidth = iTemp;
					}

					hasLabels = true;
				}
			}

			if (checkFit == true)
			{
				if (hasLabels == true)
				{
					// Example: available width 598 and maxLabelWidth 60 give labelsFit (600 / 60)
					// = 10; with 25 ticks the interval is 25 / 10 + 1 = 3.
					int chartWidth = this.KS - this.QZ - this.SZ;
					int labelsFit = (chartWidth + 2) / maxLabelWidth;
					// At least one label is treated as fitting.
					if (labelsFit < 1)
					{
						labelsFit = 1;
					}

					// When every tick fits the interval stays 1; otherwise the + 1 applies even on
					// exact division, so 20 ticks and 10 fits give 3.
					if (labelsFit < tickCount)
					{
						labelInterval = (tickCount / labelsFit) + 1;
					}
				}
			}

			return labelInterval;
		}

		/// <summary>
		/// Chooses an anchor and alignments from the title's vertical and horizontal settings, lets
		/// a value-based position replace them when LB is set, stores the back-converted anchor in
		/// title.KB, and appends the shadow items followed by the text item to drawItems.
		/// </summary>
		private BatchTextDrawItem CreateXAxisTitleDrawItem(Arction.Wpf.Charting.Axes.AxisX axis, 
			Arction.Wpf.Charting.Titles.AxisXTitle title, float position, ref List<BatchTextDrawItem> drawItems, bool considerBorder = false)
		{
			float positionY;
			int positionX;
			Alignment enumVerticalAlignment;
			Alignment enumHorizontalAlignment;

			if (title.m_enumVertAlign == XAxisTitleAlignmentVertical.Bottom)
			{
				// Bottom places the title below the axis by the distance plus one pixel; with
				// considerBorder set, an outer border pushes it further by the border width.
				positionY = position + title.m_iDistanceFromAxis + 1;
				enumVerticalAlignment = Alignment.Far;
				if ((considerBorder == true) && (title.m_border != null)
					&& (title.m_border.m_style == BorderType.Outer))
				{
					positionY += title.m_border.m_fWidth;
				}
			}
			else if (title.m_enumVertAlign == XAxisTitleAlignmentVertical.Center)
			{
				positionY = position;
				enumVerticalAlignment = Alignment.Center;
			}
			else
			{
				// The remaining vertical case places the title above the axis and mirrors the
				// border adjustment.
				positionY = position - title.m_iDistanceFromAxis - 1;
				enumVerticalAlignment = Alignment.Near;
				if ((considerBorder == true) && (title.m_border != null)
					&& (title.m_border.m_style == BorderType.Outer))
				{
					positionY -= title.m_border.m_fWidth;
				}
			}

			if (title.m_enumHorizAlign == XAxisTitleAlignmentHorizontal.Left)
			{
				positionX = m_viewXY.m_iMarginLeft + 1;
				enumHorizontalAlignment = Alignment.Far;
				if ((considerBorder == true) && (title.m_border != null)
					&& (title.m_border.m_style == BorderType.Outer))
				{
					positionX += (int)title.m_border.m_fWidth;
				}
			}
			else if (title.m_enumHorizAlign == XAxisTitleAlignmentHorizontal.Center)
			{
				// Midpoint between the margins; for example, left 50, right 30 and KS 800 give (50
				// + 800 - 30) / 2 = 410.
				positionX = (this.m_viewXY.m_iMarginLeft + KS -
					m_viewXY.m_iMarginRight) / 2;
				enumHorizontalAlignment = Alignment.Center;
			}
			else if (title.m_enumHorizAlign == XAxisTitleAlignmentHorizontal.Right)
			{
				positionX = KS - m_viewXY.m_iMarginRight - 1;
				enumHorizontalAlignment = Alignment.Near;
				if ((considerBorder == true) && (title.m_border != null)
					&& (title.m_border.m_style == BorderType.Outer))
				{
					positionX -= (int)title.m_border.m_fWidth;
				}
			}
			else
			{
				// The last horizontal case centres the title on the IPC result for m_dAlignToValue
				// on this axis.
				positionX = (int)axis.IPC(title.m_dAlignToValue, false);
				enumHorizontalAlignment = Alignment.Center;
			}

			// Only Y is rounded; X is already an integer.
			PointFloat titlePosition = new PointFloat(positionX, MathRoutines.RoundToInt(positionY));

			if (title.LB == true)
			{
				// This call may also overwrite both alignment values through ref.
				PointFloat valuePosition = GetTitlePositionByValue(title, ref enumVerticalAlignment, ref enumHorizontalAlignment);

				titlePosition.X = valuePosition.X;
				titlePosition.Y = valuePosition.Y;
			}

			double X2, Y2;

			// Axes assigned to the title take precedence; otherwise the first X and Y axes of the
			// view are used.
			Arction.Wpf.Charting.Axes.AxisX xAxis = title.MB;
			Arction.Wpf.Charting.Axes.AxisY yAxis = title.NB;
			if (xAxis == null)
			{
				xAxis = m_viewXY.m_listXAxes != null ? m_viewXY.m_listXAxes[0] : null;
			}
			if (yAxis == null)
			{
				yAxis = m_viewXY.m_listYAxes != null ? m_viewXY.m_listYAxes[0] : null;
			}

			// The X passed to KPC is the title's centre, its anchor plus half of m_rectDraw's
			// width.
			xAxis.KPC((int)(titlePosition.X + title.m_rectDraw.Width / 2), out X2, false);
			yAxis.KPC(titlePosition.Y, out Y2);

			title.KB = new PointDouble2D(X2, Y2);

			// The font is created on demand before being handed to the draw item.
			if (title.m_font.m_fontWinforms == null)
			{
				title.m_font.PNE();
			}

			BatchTextDrawItem drawItemText = new BatchTextDrawItem(title, title,
				title.m_strTitleText, titlePosition, title.m_font.m_fontWinforms,
				title.m_color, enumHorizontalAlignment, enumVerticalAlignment
				, title.m_dAngle, ref title.XDB);

			// When the title is RUB.Item and highlighting is enabled, FFD supplies the text
			// colour.
			if (title == m_viewXY.RUB.Item 
				&& title.m_mouseHighlight != MouseOverHighlight.None)
			{
				drawItemText.m_color = FFD(title);
			}

			// Shadow items are added ahead of the text item.
			drawItems.AddRange(title.m_shadow.FXD(drawItemText));
			drawItems.Add(drawItemText);

			return drawItemText;
		}

		/// <summary>
		/// Works like the X title builder, but anchors on an X position with a top-to-bottom range,
		/// uses the axis itself as the owner, and also adds the text item, without shadows, to
		/// titleItems.
		/// </summary>
		private BatchTextDrawItem CreateYAxisTitleDrawItem(Arction.Wpf.Charting.Axes.AxisY axis, 
			Arction.Wpf.Charting.Titles.AxisYTitle title, int position, 
			float top, float bottom, ref List<BatchTextDrawItem> drawItems, ref List<BatchTextDrawItem> titleItems)
		{
			float positionY;
			int positionX;
			Alignment enumAlignment;
			Alignment enumHorizontalAlignment;

			// Top uses Far, Bottom uses Near, and the last case centres on the IPC result for
			// m_dAlignToValue.
			if (title.m_enumVertAlign == YAxisTitleAlignmentVertical.Top)
			{
				positionY = top;
				enumAlignment = Alignment.Far;
			}
			else if (title.m_enumVertAlign == YAxisTitleAlignmentVertical.Center)
			{
				positionY = (top + bottom) / 2;
				enumAlignment = Alignment.Center;
			}
			else if (title.m_enumVertAlign == YAxisTitleAlignmentVertical.Bottom)
			{
				positionY = bottom;
				enumAlignment = Alignment.Near;
			}
			else
			{
				positionY = axis.IPC(title.m_dAlignToValue);
				enumAlignment = Alignment.Center;
			}

			if (title.m_enumHorizAlign == YAxisTitleAlignmentHorizontal.Left)
			{
				// Left subtracts the distance from the axis position and Right adds it.
				positionX = position - title.m_iDistanceFromAxis;
				enumHorizontalAlignment = Alignment.Near;
			}
			else if (title.m_enumHorizAlign == YAxisTitleAlignmentHorizontal.Center)
			{
				positionX = position;
				enumHorizontalAlignment = Alignment.Center;
			}
			else
			{
				positionX = position + title.m_iDistanceFromAxis;
				enumHorizontalAlignment = Alignment.Far;
			}

			PointFloat titlePosition = new PointFloat(positionX, MathRoutines.RoundToInt(positionY));

			if (title.LB == true)
			{
				PointFloat valuePosition = GetTitlePositionByValue(title, ref enumAlignment, ref enumHorizontalAlignment);

				titlePosition.X = valuePosition.X;
				titlePosition.Y = valuePosition.Y;
			}

			double X2, Y2;

			Arction.Wpf.Charting.Axes.AxisX xAxis = title.MB;
			// The given axis is used first; the first Y axis of the view only applies when it is
			// null.
			Arction.Wpf.Charting.Axes.AxisY yAxis = axis;
			if (xAxis == null)
			{
				xAxis = m_viewXY.m_listXAxes != null 
					? m_viewXY.m_listXAxes[0] : null;
			}
			if (yAxis == null)
			{
				yAxis = m_viewXY.m_listYAxes != null 
					? m_viewXY.m_listYAxes[0] : null;
			}
			// Unlike the X title, the X passed to KPC has no half-width offset.
			xAxis.KPC((int)titlePosition.X, out X2, false);
			yAxis.KPC(titlePosition.Y, out Y2);

			title.KB = new PointDouble2D(X2, Y2);

			if (title.m_font.m_fontWinforms == null)
			{
				title.m_font.PNE();
			}

			BatchTextDrawItem drawItemText = new BatchTextDrawItem(axis, title, 
				title.m_strTitleText, titlePosition, title.m_font.m_fontWinforms,
				title.m_color, enumHorizontalAlignment, enumAlignment
				, title.m_dAngle, ref title.XDB);

			titleItems.Add(drawItemText);

			drawItems.AddRange(title.m_shadow.FXD(drawItemText));
			drawItems.Add(drawItemText);

			return drawItemText;
		}

		/// <summary>
		/// Always forces vertical alignment to Center. It starts from Q + U and T + V and, when
		/// title.KB holds a value, recomputes the position from the axes, recording in AB, BB and
		/// CB whether the title falls in a side margin and how far into it.
		/// </summary>
		private PointFloat GetTitlePositionByValue(Arction.Wpf.Charting.Titles.BorderedFilledTitle title,
			ref Alignment enumAlignmentVertical, ref Alignment enumAlignmentHorizontal)
		{
			enumAlignmentVertical = Alignment.Center;

			PointFloat position = new PointFloat(title.Q + title.U, title.T + title.V);

			// Position by value only when a value has been assigned.
			if (!ChartTools.JB(title.KB.X))
			{
				Arction.Wpf.Charting.Axes.AxisX xAxis = title.MB;
				Arction.Wpf.Charting.Axes.AxisY yAxis = title.NB;

				bool seriesTitle = false;

				float fClreatedPositionX = title.Q + title.U;
				float fClreatedPositionY = title.T + title.V;

				// A series title takes its axes from the series and places X from IPC of KB.X in
				// the in-plot case.
				if (title.F is Arction.Wpf.Charting.SeriesXY.SeriesBaseXY)
				{
					Arction.Wpf.Charting.SeriesXY.SeriesBaseXY series = title.F as Arction.Wpf.Charting.SeriesXY.SeriesBaseXY;
					xAxis = series.MB;
					yAxis = series.NB;
					seriesTitle = true;
				}

				if (yAxis != null)
				{
					// Without a Y axis, Y stays at T + V.
					fClreatedPositionY = yAxis.IPC(title.KB.Y);
				}
				// EB is Y as a fraction of JS minus the bottom margin.
				title.EB = fClreatedPositionY / (JS - m_viewXY.m_iMarginBottom);

				if (xAxis == null)
				{
					if ((m_viewXY.m_listXAxes != null)
						&& (0 < m_viewXY.m_listXAxes.Count))
					{
						xAxis = m_viewXY.m_listXAxes[0];
					}
				}

				// Reset on every call; at most one of BB and CB is set below.
				title.BB = false;
				title.CB = false;

				// left margin
				if (fClreatedPositionX < m_viewXY.m_iMarginLeft)
				{
					// Example: X 20 with left margin 40 gives AB 0.5 and a left edge of 20 minus
					// half the title width.
					title.AB = fClreatedPositionX / m_viewXY.m_iMarginLeft;
					title.BB = true;
					position = new PointFloat(title.AB * m_viewXY.m_iMarginLeft - title.XDB.Width / 2, fClreatedPositionY);
				} // right margin
				else if (KS - m_viewXY.m_iMarginRight < fClreatedPositionX)
				{
					// The fraction is measured from the start of the right margin, KS -
					// m_iMarginRight.
					float fTemp = fClreatedPositionX - KS + m_viewXY.m_iMarginRight;
					title.AB = fTemp / m_viewXY.m_iMarginRight;
					title.CB = true;
					position = new PointFloat(KS - m_viewXY.m_iMarginRight + title.AB * m_viewXY.m_iMarginRight - title.XDB.Width / 2, fClreatedPositionY);
				}
				else if (seriesTitle)
				{
					position = new PointFloat(xAxis.IPC(title.KB.X, false) - title.XDB.Width / 2, fClreatedPositionY);
				}
				else
				{
					position = new PointFloat(fClreatedPositionX - title.XDB.Width / 2, fClreatedPositionY);
				}
			}

			// A rotated title moves right by half its width and is centred; an unrotated one keeps
			// Far alignment.
			if ((title.m_dAngle % 360) != 0)
			{
				position.X = position.X + (title.XDB.Width / 2);
				enumAlignmentHorizontal = Alignment.Center;
			}
			else
			{
				enumAlignmentHorizontal = Alignment.Far;
			}

			// TM and UM offsets are added last on every path.
			position.X = position.X + title.TM;
			position.Y = position.Y + title.UM;

			return position;
		}

		/// <summary>
		/// Rebuilds HTB with TXD when its count differs from the step list's count (a null list
		/// counts as zero), then writes each step's maximum value and colour into indexed effect
		/// values, then the step count, then commits.
		/// </summary>
		private void SetPaletteEffectValues(ValueRangePalette palette, bool halfTransparent)
		{
			int stepCount = 0;
			if (palette.HTB.Count != (palette.m_listSteps != null ? palette.m_listSteps.Count : 0))
			{
				palette.TXD();
			}

			int count = palette.HTB.Count;
			for (int i = 0; i < count; i++)
			{
				m_rd.CurrentEffectSetValue(DM.C(26669) + i.ToString() + DM.C(4187)
					, (float)palette.HTB[i].m_dMaxValue);

				System.Drawing.Color colItem = palette.HTB[i].m_color;
				if (halfTransparent == true)
				{
					// Integer halving of alpha; for example, 255 becomes 127.
					colItem = System.Drawing.Color.FromArgb(colItem.A / 2,
                        colItem.R, colItem.G, colItem.B);
				}
				m_rd.CurrentEffectSetValue(DM.C(26726) + i.ToString() + DM.C(4187)
					, ExtensionsClass.ColorToVector(colItem));
				stepCount++;
			}
			// stepCount equals the number of HTB entries written above.
			m_rd.CurrentEffectSetValue(DM.C(26777), stepCount);

			m_rd.CurrentEffectCommitChanges();
		}

		/// <summary>
		/// Writes palette steps only for WireframePalettedByValue; any other wireframe type sets
		/// and commits nothing. Unlike SetPaletteEffectValues, it uses HTB without the TXD count
		/// check and never halves alpha.
		/// </summary>
		private void SetWireframePaletteEffectValues(IntensitySeriesBase series)
		{
			int stepCount = 0;

			bool palettedByValue = false;
			if (series.m_wireframeType == SurfaceWireframeType.WireframePalettedByValue)
			{
				palettedByValue = true;
			}

			if (palettedByValue == true)
			{
				for (int k = series.m_palette.HTB.Count, i = 0; i < k; i++)
				{
					m_rd.CurrentEffectSetValue(DM.C(26669) + i.ToString() + DM.C(4187)
																   , (float)series.m_palette.HTB[i].m_dMaxValue);

					m_rd.CurrentEffectSetValue(DM.C(26726) + i.ToString() + DM.C(4187)
						, ExtensionsClass.ColorToVector(series.m_palette.HTB[i].m_color));

					stepCount++;
				}

				m_rd.CurrentEffectSetValue(DM.C(26777), stepCount);

				m_rd.CurrentEffectCommitChanges();
			}
		}
	}
}
