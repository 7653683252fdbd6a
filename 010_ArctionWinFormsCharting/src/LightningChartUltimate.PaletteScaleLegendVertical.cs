/*
 * Lays out and draws a vertical palette scale legend for intensity, 3D surface and polar series.
 * RMC places the series title, either as stacked horizontal lines or as lines turned 90 degrees,
 * and stores the title bounds on the series. If the scale part is visible, RMC then calls WMC and
 * draws the units text. SMC paints the palette bar one step at a time, with optional contour
 * separators, value labels that skip overlapping positions, and a border frame. Every text goes
 * into textItems and batchItems as a pair, and each batch item holds a ref to the C field of the
 * textItems entry added just before it, so the order of the two Add calls matters.
 */
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.WinForms.Charting;
using Arction.WinForms.Charting.Series3D;
using Arction.WinForms.Charting.SeriesPolar;
using Arction.WinForms.Charting.SeriesXY;
using Arction.WinForms.Charting.Titles;
using Arction.WinForms.Charting.Views;
using Arction.WinForms.Charting.Views.ViewXY;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Arction.WinForms.Charting
{
	public sealed partial class LightningChartUltimate : UserControl, IChartNode, A.JE, IDisposable
	{
		private void RMC(int left, int top, int columnWidth, int rowHeight, object series, Font titleFont, bool reserved, bool visible, double contourLineWidth, Color fillColor, SurfaceFillStyle fillStyle, BorderedFilledTitle title, ValueRangePalette palette, string unitsText, int spacing, int maxTitleLines, ref PointInt titleOffset, ref PointInt scaleOffset, ref PointInt unitsOffset, List<A.JD> textItems, List<BatchTextDrawItem> batchItems, LegendBoxBase legendBox)
		{
			if (!visible)
			{
				return;
			}
			// Scale settings depend on the legend box type; see TMC.
			LegendBoxSurfaces scaleLegend = TMC(legendBox);
			// Split always returns at least one element, so titleLines[0] is valid even when the
			// title text is empty.
			string[] titleLines = title.m_strTitleText.Split(new char[]
			{
				'\n'
			});
			Font unitsFont = legendBox.m_fontUnitsText;
			// Every title line is positioned using the height of the first line's measured
			// rectangle, not its own height.
			int lineHeight = BG(titleLines[0], titleFont).Height;
			// Titles with fewer lines than maxTitleLines are pushed down, or right when rotated,
			// so titles line up at the same end. For example, with maxTitleLines 3 and a one-line
			// title, lineOffset is 2 and the title starts two line heights further in.
			int lineOffset = maxTitleLines - titleLines.Length;
			// LNC is consulted only when series title colors are enabled; otherwise the fixed
			// legend color is used.
			Color colorSeriesTitle = legendBox.m_bUseSeriesTitlesColors ? LNC(series, legendBox.m_colorSeriesTitle) : legendBox.m_colorSeriesTitle;
			// The highlight color replaces the title color when the series is in IdleMouseOver and
			// mouse-over highlighting is enabled, or when IsHighlighted is true whatever that flag
			// says. Only these three series types are checked.
			if (series is IntensitySeriesBase)
			{
				IntensitySeriesBase intensitySeriesBase = series as IntensitySeriesBase;
				if ((intensitySeriesBase.LO == MouseItemBase.ObjectMouseState.IdleMouseOver && legendBox.m_bHighlightSeriesWhenMouseOverTitle) || intensitySeriesBase.IsHighlighted())
				{
					colorSeriesTitle = legendBox.m_colorHighlightSeriesTitle;
				}
			}
			else if (series is global::Arction.WinForms.Charting.Series3D.SurfaceSeries3DBase)
			{
				global::Arction.WinForms.Charting.Series3D.SurfaceSeries3DBase surfaceSeries3DBase = series as global::Arction.WinForms.Charting.Series3D.SurfaceSeries3DBase;
				if ((surfaceSeries3DBase.LO == MouseItemBase.ObjectMouseState.IdleMouseOver && legendBox.m_bHighlightSeriesWhenMouseOverTitle) || surfaceSeries3DBase.IsHighlighted())
				{
					colorSeriesTitle = legendBox.m_colorHighlightSeriesTitle;
				}
			}
			else if (series is PointLineSeriesPolar)
			{
				PointLineSeriesPolar pointLineSeriesPolar = series as PointLineSeriesPolar;
				if ((pointLineSeriesPolar.LO == MouseItemBase.ObjectMouseState.IdleMouseOver && legendBox.m_bHighlightSeriesWhenMouseOverTitle) || pointLineSeriesPolar.IsHighlighted())
				{
					colorSeriesTitle = legendBox.m_colorHighlightSeriesTitle;
				}
			}
			int titleX = 0;
			int titleY = 0;
			int titleWidth = 0;
			int titleHeight = 0;
			// Because the second test repeats m_bVisible, the horizontal layout is used when the
			// scale is hidden or its title position is Top; any other position gives the rotated
			// layout.
			if (!scaleLegend.m_bVisible || (scaleLegend.m_bVisible && scaleLegend.m_surfaceScaleTitlePosition == SurfaceLegendBoxTitlePosition.Top))
			{
				titleX = left + titleOffset.X;
				titleY = top + lineOffset * lineHeight + titleOffset.Y;
				for (int i = 0; i < titleLines.Length; i++)
				{
					string line = titleLines[i];
					Rectangle lineBounds = BG(line, titleFont);
					RectangleF lineRect = new RectangleF(titleX, titleY, lineBounds.Width, lineBounds.Height);
					// EZC may shrink lineRect through the ref. When it returns false the line is
					// skipped and adds nothing to titleHeight or titleWidth. When the rectangle
					// comes back narrower than the measured text, CZC gets the line by ref before
					// it is queued.
					if (EZC(legendBox, ref lineRect, false))
					{
						if (lineRect.Width < lineBounds.Width)
						{
							CZC(ref line, titleFont, BG, ref lineRect, titleX);
						}
						// The entry must be added before the batch item, because the batch item
						// takes a ref to this entry's C field through index Count - 1.
						textItems.Add(new A.JD(line, Rectangle.Empty, false));
						// The anchor Y, top + (i + lineOffset) * lineHeight + titleOffset.Y,
						// equals titleY + i * lineHeight.
						batchItems.Add(new BatchTextDrawItem(scaleLegend, null, line, new PointFloat(left + titleOffset.X, top + (i + lineOffset) * lineHeight + titleOffset.Y), titleFont, colorSeriesTitle, Alignment.Center, Alignment.Center, 0.0, ref textItems[textItems.Count - 1].C));
						// Title width is the widest clipped line, and height counts only the lines
						// that were kept.
						int clippedWidth = (int)lineRect.Width;
						titleHeight += lineHeight;
						if (titleWidth < clippedWidth)
						{
							titleWidth = clippedWidth;
						}
					}
				}
			}
			else
			{
				// In the rotated layout each line advances along X by one line height, and each is
				// drawn at 90 degrees.
				titleX = left + lineOffset * lineHeight + titleOffset.X;
				titleY = top + titleOffset.Y;
				for (int j = 0; j < titleLines.Length; j++)
				{
					string line = titleLines[j];
					textItems.Add(new A.JD(line, Rectangle.Empty, false));
					batchItems.Add(new BatchTextDrawItem(scaleLegend, null, line, new PointFloat(left + (j + lineOffset) * lineHeight + titleOffset.X, top + titleOffset.Y), titleFont, colorSeriesTitle, Alignment.Center, Alignment.Left, 90.0, ref textItems[textItems.Count - 1].C));
					Rectangle lineBounds = BG(line, titleFont);
					// Once rotated, a line's measured height adds to the title width, while its
					// measured width sets the title height, keeping the largest.
					titleWidth += lineBounds.Height;
					int lineWidth = lineBounds.Width;
					if (titleHeight < lineWidth)
					{
						titleHeight = lineWidth;
					}
				}
				titleY -= titleHeight;
			}
			// The title bounds go into XV.C on whichever of the three series bases matches; other
			// series types get no bounds.
			if (series is SeriesBaseXY)
			{
				(series as SeriesBaseXY).XV.C = new Rectangle(titleX, titleY, titleWidth, titleHeight);
			}
			else if (series is SeriesBase3D)
			{
				(series as SeriesBase3D).XV.C = new Rectangle(titleX, titleY, titleWidth, titleHeight);
			}
			else if (series is SeriesBasePolar)
			{
				(series as SeriesBasePolar).XV.C = new Rectangle(titleX, titleY, titleWidth, titleHeight);
			}
			// The scale bar and units text are drawn only when the scale settings exist and are
			// visible.
			if (scaleLegend != null && scaleLegend.m_bVisible)
			{
				WMC(left, top, spacing, series, contourLineWidth, fillColor, fillStyle, palette, legendBox, scaleOffset, textItems, batchItems);
				if (!string.IsNullOrEmpty(unitsText))
				{
					string[] unitLines = unitsText.Split(new char[]
					{
						'\n'
					});
					// unitsOffset is taken relative to left and top, independently of the title
					// offset.
					int unitsX = unitsOffset.X;
					int unitsLineHeight = BG(unitLines[0], unitsFont).Height;
					int unitsY = unitsOffset.Y;
					for (int k = 0; k < unitLines.Length; k++)
					{
						// Lines are taken last to first while unitsY decreases, so the last line
						// sits at unitsOffset.Y and earlier lines stack above it. For "a\nb" with
						// a line height of 12, b is at Y and a at Y - 12.
						string unitLine = unitLines[unitLines.Length - k - 1];
						textItems.Add(new A.JD(unitLine, Rectangle.Empty, false));
						batchItems.Add(new BatchTextDrawItem(scaleLegend, null, unitLine, new PointFloat(left + unitsX, top + unitsY), unitsFont, legendBox.m_colorUnits, Alignment.Center, Alignment.Center, 0.0, ref textItems[textItems.Count - 1].C));
						unitsY -= unitsLineHeight;
					}
				}
			}
			// ANC runs after every visible call, whether or not the scale was drawn.
			ANC(series, columnWidth, rowHeight, spacing, legendBox);
		}
		/// <summary>
		/// Draws the palette bar. When topDown is true the first step is at the top and later steps
		/// go down; otherwise the first step is at the bottom and later steps go up.
		/// m_iScaleSizeDim1 is the length along the bar and m_iScaleSizeDim2 its thickness.
		/// </summary>
		private void SMC(int left, int top, int spacing, object series, bool topDown, double contourLineWidth, Color fillColor, SurfaceFillStyle fillStyle, ValueRangePalette palette, LegendBoxBase legendBox, PointInt offset, List<A.JD> textItems, List<BatchTextDrawItem> batchItems)
		{
			LegendBoxSurfaces scaleLegend = TMC(legendBox);
			Color colorSeriesValue = legendBox.m_colorSeriesValue;
			Font fontValueText = legendBox.m_fontValueText;
			Size sizeGrid = scaleLegend.m_sizeGrid;
			// baseY and posY are offsets from top; posY starts one border width inside the frame.
			float baseY = offset.Y + spacing;
			float contourWidth = 0f;
			float borderWidth = scaleLegend.m_iScaleBorderWidth;
			float scaleWidth = scaleLegend.m_iScaleSizeDim2;
			float scaleLength = scaleLegend.m_iScaleSizeDim1;
			float scaleX = offset.X + borderWidth;
			float posY = baseY + borderWidth;
			// Separator thickness is zero when the series' contour line type or style is 0, for
			// polar series, and for any other series type.
			if (series is WaterfallSeries3D)
			{
				contourWidth = (float)((series as WaterfallSeries3D).m_contourLineStyle == 0 ? 0.0 : contourLineWidth);
			}
			else if (series is SurfaceGridSeries3D)
			{
				contourWidth = (float)((series as SurfaceGridSeries3D).m_contourLineType == 0 ? 0.0 : contourLineWidth);
			}
			else if (series is SurfaceMeshSeries3D)
			{
				contourWidth = (float)((series as SurfaceMeshSeries3D).m_contourLineType == 0 ? 0.0 : contourLineWidth);
			}
			else if (series is IntensitySeriesBase)
			{
				contourWidth = (float)((series as IntensitySeriesBase).m_contourLineType == 0 ? 0.0 : contourLineWidth);
			}
			else if (series is PointLineSeriesPolar)
			{
				contourWidth = 0f;
			}
			// Rounds to whole pixels, for example 1.4 to 1 and 1.5 to 2.
			contourWidth = (int)(contourWidth + 0.5f);
			// Bottom-up drawing starts posY at the far end; each step then subtracts its length
			// before it is drawn.
			if (!topDown)
			{
				posY += scaleLegend.m_iScaleSizeDim1;
			}
			float barX = (float)(left + scaleX);
			int stepCount = (palette.m_listSteps != null) ? palette.m_listSteps.Count : 0;
			// When NQ or OQ is null or its count differs from m_listSteps, RFD is called before OQ
			// is read as the step list.
			if (palette.NQ == null || palette.NQ.Count != stepCount || palette.OQ == null || palette.OQ.Count != stepCount)
			{
				palette.RFD();
			}
			List<PaletteStep> steps = palette.OQ;
			int count = steps.Count;
			// With no steps, nothing is drawn, not even the frame.
			if (count < 1)
			{
				return;
			}
			// The space left for steps is the bar length minus one separator between each pair of
			// steps. For example, length 200, 5 steps and contour 2 give 192.
			double availableLength = scaleLegend.m_iScaleSizeDim1;
			if (0 < count)
			{
				availableLength -= (double)((count - 1) * contourWidth);
			}
			string label = "";
			Rectangle labelBounds = Rectangle.Empty;
			if (availableLength <= 0.0)
			{
				return;
			}
			double remainder = 0.0;
			double valueRange = 1.0;
			double stepRange = 1.0;
			if (0 < count)
			{
				// Step lengths are proportional to value ranges. valueRange runs from the palette
				// minimum to the last step's maximum, and the first step covers minimum to its own
				// maximum. For example, min 0, maxima 10, 20, 40 and 192 pixels give a first step
				// of 48.
				valueRange = steps[count - 1].m_dMaxValue - palette.m_dMinValue;
				stepRange = Math.Abs(steps[0].m_dMaxValue - palette.m_dMinValue);
			}
			// remainder carries the fractional pixels that truncation drops; each later step adds
			// its own fraction and gains a pixel once the total reaches 1. For example, 10 pixels
			// over 4 equal steps gives 2, 3, 2, 3, totalling 10.
			remainder = availableLength * stepRange / valueRange;
			float stepLength = (int)(availableLength * stepRange / valueRange);
			remainder -= (double)stepLength;
			// Bottom-up, posY moves to the top edge of the first step; bottomY is the first step's
			// lower edge and topY the upper edge of the bar area.
			if (!topDown)
			{
				posY -= (int)stepLength;
			}
			float bottomY = (float)(top + posY + (int)stepLength);
			float topY = (float)(top + baseY);
			var bar = new RectangleF(barX, (float)(top + posY), scaleWidth, (int)stepLength);
			m_viewXY.AU = new Rectangle((int)bar.X, (int)bar.Y, (int)bar.Width, (int)bar.Height);
			// The Fill from DSC is reused for separators, disposed before each new step's fill,
			// and disposed at the end.
			Fill fill = DSC(fillStyle, palette, steps, fillColor, 0, false, topDown);
			float gridWidth = sizeGrid.Width;
			float gridHeight = sizeGrid.Height;
			RectangleF clipRect = bar;
			// EZC may shrink clipRect; when it returns false the step is not painted, but
			// positions still advance. The renderer clip is saved and restored around ZMC so later
			// drawing is not limited to this step.
			if (EZC(legendBox, ref clipRect, false))
			{
				UMC(fillStyle, bar, fill, clipRect);
				RectangleF oldClip = m_rd.GetClipRect();
				m_rd.SetClipRect(clipRect);
				ZMC(series, barX, top + posY + stepLength, gridWidth, gridHeight, scaleWidth, (int)stepLength - 1f, steps, 0, topDown);
				m_rd.SetClipRect(oldClip);
			}
			// The separator after the first step sits directly above it when bottom-up, or
			// directly below it when top-down, and uses a solid fill in the first step's KNC
			// color.
			if (0f < contourWidth)
			{
				posY = !topDown ? (posY - contourWidth) : (posY + (int)stepLength);
				bar = new RectangleF((int)barX, (int)(top + posY), scaleWidth, contourWidth);
				fill.m_color = KNC(series, steps, 0);
				fill.m_enumGradientFillType = GradientFill.Solid;
				fill.m_enumStyle = RectFillStyle.ColorOnly;
				RectangleF contourClip = new RectangleF(bar.X, bar.Y, bar.Width, bar.Height);
				if (EZC(legendBox, ref contourClip, false))
				{
					EWC(bar, fill, true, contourClip);
				}
				if (topDown)
				{
					posY += contourWidth;
				}
			}
			else if (topDown)
			{
				posY += (int)stepLength;
			}
			// Index -1 gives the minimum label, placed beside the end where the first step begins,
			// to the right of the bar by spacing plus border. It is queued only when
			// m_bShowMinValueLegendLabel is set.
			label = global::A.WE.ZB(series, palette, -1);
			float labelX = barX + scaleWidth + spacing + borderWidth;
			float labelY = 0f;
			if (!string.IsNullOrEmpty(label))
			{
				labelBounds = BG(label, fontValueText);
				labelY = top + baseY + scaleLength + borderWidth;
				if (topDown)
				{
					labelY = top + baseY + borderWidth;
				}
				labelBounds.Location = new Point((int)labelX, (int)labelY);
				if (palette.m_bShowMinValueLegendLabel)
				{
					textItems.Add(new A.JD(label, labelBounds, false));
					batchItems.Add(new BatchTextDrawItem(scaleLegend, null, label, new PointFloat(labelX, labelY), fontValueText, colorSeriesValue, Alignment.Center, Alignment.Far, 0.0, ref textItems[textItems.Count - 1].C));
				}
			}
			for (int i = 1; i < count; i++)
			{
				// Each later step spans the difference between its maximum and the previous step's
				// maximum.
				stepRange = steps[i].m_dMaxValue - steps[i - 1].m_dMaxValue;
				double exactLength = stepRange * availableLength / valueRange;
				stepLength = (int)exactLength;
				exactLength -= (double)stepLength;
				remainder += exactLength;
				if (1.0 <= remainder)
				{
					stepLength += 1f;
					remainder -= 1.0;
				}
				if (!topDown)
				{
					posY -= (int)stepLength;
				}
				labelY = top + posY;
				bar = new RectangleF(barX, labelY, scaleWidth, stepLength);
				if (fill != null)
				{
					fill.Dispose();
				}
				fill = DSC(fillStyle, palette, steps, fillColor, i, false, topDown);
				m_viewXY.AU = new Rectangle((int)bar.X, (int)bar.Y, (int)bar.Width, (int)bar.Height);
				clipRect = bar;
				if (EZC(legendBox, ref clipRect, false))
				{
					UMC(fillStyle, bar, fill, clipRect);
					RectangleF oldClip = m_rd.GetClipRect();
					m_rd.SetClipRect(clipRect);
					ZMC(series, barX, labelY + stepLength, gridWidth, gridHeight, scaleWidth, stepLength, steps, i, topDown);
					m_rd.SetClipRect(oldClip);
				}
				// Bottom-up, posY moves above the separator that follows step i. Top-down, posY
				// moves to step i's lower edge, and the separator width is added at the end of the
				// iteration.
				if (!topDown)
				{
					posY -= contourWidth;
				}
				else
				{
					posY += (int)stepLength;
				}
				labelY = (float)(top + posY);
				// Separators are drawn only between steps; the one at the far end is drawn after
				// the loop.
				if (0f < contourWidth && i < count - 1)
				{
					bar = new RectangleF((int)barX, (int)labelY, scaleWidth, contourWidth);
					fill.m_color = KNC(series, steps, i);
					fill.m_enumStyle = RectFillStyle.ColorOnly;
					fill.m_enumGradientFillType = GradientFill.Solid;
					RectangleF contourClip = new RectangleF(bar.X, bar.Y, bar.Width, bar.Height);
					if (EZC(legendBox, ref contourClip, false))
					{
						EWC(bar, fill, true, contourClip);
					}
				}
				labelY = (float)(top + posY);
				// Label i - 1 marks the boundary between steps i - 1 and i. Bottom-up, the offset
				// brings labelY back to the middle of the separator below step i.
				label = global::A.WE.ZB(series, palette, i - 1);
				labelBounds = BG(label, fontValueText);
				if (!topDown)
				{
					labelY += contourWidth + (int)stepLength + contourWidth / 2f;
				}
				else
				{
					labelY += -(float)((int)stepLength) + contourWidth / 2f;
				}
				labelBounds.Location = new Point((int)labelX, (int)labelY);
				// A boundary label is queued only when YMC returns false for its bounds against
				// the text already placed, and the lower step allows legend labels.
				if (i < count - 1 && !YMC(textItems, labelBounds))
				{
					if (steps[i - 1].m_bShowLegendLabel)
					{
						textItems.Add(new A.JD(label, labelBounds, false));
						batchItems.Add(new BatchTextDrawItem(scaleLegend, null, label, new PointFloat(labelX, labelY), fontValueText, colorSeriesValue, Alignment.Center, Alignment.Far, 0.0, ref textItems[textItems.Count - 1].C));
					}
				}
				else if (i == count - 1)
				{
					string lastLabel = global::A.WE.ZB(series, palette, count - 1);
					Rectangle lastBounds = BG(lastLabel, fontValueText);
					float lastY = top + baseY + spacing;
					if (topDown)
					{
						lastY += lastBounds.Height / 2f;
					}
					else
					{
						lastY -= lastBounds.Height / 2f;
					}
					lastBounds.Location = new Point((int)labelX, (int)lastY);
					if (steps[i - 1].m_bShowLegendLabel && !YMC(textItems, labelBounds))
					{
						if (!YMC(new List<A.JD>
						{
							new A.JD(label, labelBounds, false)
						}, lastBounds))
						{
							textItems.Add(new A.JD(label, labelBounds, false));
							batchItems.Add(new BatchTextDrawItem(scaleLegend, null, label, new PointFloat(labelX, labelY), fontValueText, colorSeriesValue, Alignment.Center, Alignment.Far, 0.0, ref textItems[textItems.Count - 1].C));
						}
					}
				}
				if (topDown)
				{
					posY += contourWidth;
				}
			}
			// Closing separator at the far end: at the top of the bar area when bottom-up, or
			// after the full length when top-down, in the last step's color.
			if (0f < contourWidth && 0 < count)
			{
				if (!topDown)
				{
					bar = new RectangleF((int)barX, (float)(top + baseY), scaleWidth, contourWidth);
				}
				else
				{
					bar = new RectangleF((int)barX, (float)(top + baseY + scaleLength), scaleWidth, contourWidth);
				}
				fill.m_color = KNC(series, steps, count - 1);
				fill.m_enumStyle = RectFillStyle.ColorOnly;
				fill.m_enumGradientFillType = GradientFill.Solid;
				RectangleF contourClip = new RectangleF(bar.X, bar.Y, bar.Width, bar.Height);
				if (EZC(legendBox, ref contourClip, false))
				{
					EWC(bar, fill, true, contourClip);
				}
			}
			if (fill != null)
			{
				fill.Dispose();
				fill = null;
			}
			// Bottom-up, the frame's top and the maximum label follow the last bar drawn, while
			// bottomY is still the first step's lower edge. Top-down, the frame's bottom and the
			// label follow the last bar's lower edge.
			if (!topDown)
			{
				topY = bar.Y;
				labelY = topY;
			}
			else
			{
				topY += borderWidth;
				bottomY = bar.Y + bar.Height;
				labelY = bottomY;
			}
			if (steps[count - 1].m_bShowLegendLabel)
			{
				label = global::A.WE.ZB(series, palette, count - 1);
				labelBounds = BG(label, fontValueText);
				// The maximum label is added with empty bounds, unlike the boundary labels.
				textItems.Add(new A.JD(label, Rectangle.Empty, false));
				batchItems.Add(new BatchTextDrawItem(scaleLegend, null, label, new PointFloat(labelX, labelY), fontValueText, colorSeriesValue, Alignment.Center, Alignment.Far, 0.0, ref textItems[textItems.Count - 1].C));
			}
			// Frame edges are offset by half the border width so a line centred on them covers the
			// border area; the clip rectangle is widened by one pixel each way.
			float frameTop = topY - borderWidth / 2f;
			float frameLeft = scaleX - borderWidth / 2f;
			float frameRight = scaleX + scaleWidth + borderWidth / 2f;
			float frameBottom = bottomY + borderWidth / 2f;
			clipRect = new RectangleF(frameLeft, frameTop, frameRight - frameLeft + 1f, frameBottom - frameTop + 1f);
			if (EZC(legendBox, ref clipRect, false))
			{
				RectangleF oldClip = m_rd.GetClipRect();
				m_rd.SetClipRect(clipRect);
				// The points are listed as top, right, bottom and left edges, two points each. The
				// horizontal edges extend half a border width past each side so the corners are
				// covered.
				object lineData = m_rd.MakeLineDrawData(new PointFloat[]
				{
					new PointFloat(frameLeft - borderWidth / 2f, frameTop),
					new PointFloat(frameRight + borderWidth / 2f, frameTop),
					new PointFloat(frameRight, frameTop),
					new PointFloat(frameRight, frameBottom),
					new PointFloat(frameLeft - borderWidth / 2f, frameBottom),
					new PointFloat(frameRight + borderWidth / 2f, frameBottom),
					new PointFloat(frameLeft, frameBottom),
					new PointFloat(frameLeft, frameTop)
				}, true, borderWidth, LinePattern.Solid, 1, LineAntialias.None, scaleLegend.m_scaleBorderColor.ToArgb(), LineJointMitering.Miter, true, false);
				m_rd.DrawWithDrawData(lineData);
				// The line draw data is disposed right after drawing, and the previous clip is
				// restored.
				DrawData.Dispose(lineData);
				m_rd.SetClipRect(oldClip);
			}
		}
		/// <summary>
		/// Returns the scale settings held by 3D, XY or polar legend boxes, and null for any other
		/// legend box type.
		/// </summary>
		private LegendBoxSurfaces TMC(LegendBoxBase legendBox)
		{
			LegendBoxSurfaces result = null;
			if (legendBox is Views.View3D.LegendBox3D)
			{
				result = (legendBox as Views.View3D.LegendBox3D).m_legendBoxSurfaceScale;
			}
			else if (legendBox is LegendBoxXY)
			{
				result = (legendBox as LegendBoxXY).m_legendBoxIntensityScale;
			}
			else if (legendBox is Views.ViewPolar.LegendBoxPolar)
			{
				result = (legendBox as Views.ViewPolar.LegendBoxPolar).m_scale;
			}
			return result;
		}
		/// <summary>
		/// For FromSurfacePoints, the rectangle is split across its width into QB.Length - 1 equal
		/// segments, each with a gradient from QB[i] to QB[i + 1]. For example, a width of 90 with
		/// 4 entries gives three segments 30 wide. Any other style fills the rectangle once.
		/// </summary>
		private void UMC(SurfaceFillStyle fillStyle, RectangleF rectangle, Fill fill, RectangleF clip)
		{
			if (fillStyle == SurfaceFillStyle.FromSurfacePoints)
			{
				float segmentWidth = rectangle.Width / (QB.Length - 1);
				float segmentX = rectangle.X;
				for (int i = 0; i < QB.Length - 1; i++)
				{
					RectangleF rect = new RectangleF(segmentX, rectangle.Y, segmentWidth, rectangle.Height);
					fill.m_color = QB[i];
					fill.m_colorGradient = QB[i + 1];
					EWC(rect, fill, true, clip);
					segmentX += segmentWidth;
				}
				return;
			}
			EWC(rectangle, fill, true, clip);
		}
		/// <summary>
		/// Same split as UMC but across the height, with the two colors of each segment in reverse
		/// order, QB[i + 1] then QB[i].
		/// </summary>
		private void VMC(SurfaceFillStyle fillStyle, RectangleF rectangle, Fill fill, RectangleF clip)
		{
			if (fillStyle == SurfaceFillStyle.FromSurfacePoints)
			{
				float segmentHeight = rectangle.Height / (QB.Length - 1);
				float segmentY = rectangle.Y;
				for (int i = 0; i < QB.Length - 1; i++)
				{
					RectangleF rect = new RectangleF(rectangle.X, segmentY, rectangle.Width, segmentHeight);
					fill.m_color = QB[i + 1];
					fill.m_colorGradient = QB[i];
					EWC(rect, fill, true, clip);
					segmentY += segmentHeight;
				}
				return;
			}
			EWC(rectangle, fill, true, clip);
		}
	}
}
