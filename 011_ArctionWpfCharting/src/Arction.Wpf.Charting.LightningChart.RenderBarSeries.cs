/*
 * Renders every bar series bound to the given X axis, one Y axis at a time. For each Y axis it
 * collects the visible series attached to both axes and hands them to dmwpm, dmwpl and dmwpk,
 * which build the bar groups and refill each series' cjlaj.wfikf bar rectangles. It then makes
 * three passes over those rectangles. First it issues shadows for every series, then each series'
 * bar fills and labels, and last the labels that were deferred because stacking is on. Before each
 * pass changes the clip it reads the current one from wtenx.qpnie, and it passes that rectangle
 * back to wtenx.qpnif afterwards. Per-series fill lists are tinted for highlight only while they
 * are drawn and then reset.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Arction.RenderingDefinitions;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.SeriesXY;

namespace Arction.Wpf.Charting;

public sealed partial class LightningChart : ContentControl, IWeakEventListener, IChartNode, IChartNodeInt, IDisposable
{
	/// <summary>
	/// Draws all bar series attached to axisX. When plotArea is given, its jrdul left and right
	/// edges replace the chart width and left margin as the horizontal bounds for label culling.
	/// </summary>
	private void RenderBarSeries(AxisX axisX, RectangleRD graphArea, fxplx plotArea = null)
	{
		// A null Y-axis list counts as zero axes, so only the qpnib call below runs.
		int yAxisCount = m_viewXY.m_listYAxes?.Count ?? 0;
		float segmentTop = graphArea.Left;
		// Layered is used when there is no axis layout object. The layout decides where
		// m_bLimitYToStackSegment clips: shadows only in Stacked, bars and labels in Stacked or
		// Segmented.
		YAxesLayout yAxesLayout = YAxesLayout.Layered;
		if (m_viewXY.m_axisLayout != null)
		{
			yAxesLayout = m_viewXY.m_axisLayout.m_YAxesLayout;
		}
		// Runs once per call, before any axis, with a rectangle from the origin sized wtefr by
		// wtefq.
		wtenx.qpnib(new RectangleRD(0f, 0f, wtefr, wtefq), 0.0, ColorRD.White, ColorRD.White, 0.0);
		// Decides whether qpnif is called before or after the gradient calls (qpnhn, qpnhm). Both
		// the shadow pass and the bar pass use this same order.
		bool clipBeforeGradient = wtenw.yphqk != fxpkg.wayrw;
		for (int i = 0; i < yAxisCount; i++)
		{
			AxisY axisY = m_viewXY.m_listYAxes[i];
			// Rebuilt for each Y axis, so a series only appears under the Y axis it is bound to.
			List<BarSeries> seriesList = new List<BarSeries>();
			axisY.GetGraphSegmentTopAndHeight(out segmentTop, out var segmentHeight);
			// Largest m_aValues length among the collected series. For example, series of 4 and 7
			// values give 7, which is passed to dmwpm.
			int maxValueCount = 0;
			float zeroCoord = axisX.ValueToCoord(0.0, true);
			bool skipSeries = false;
			int barSeriesCount = ((m_viewXY.m_listBarSeries != null) ? m_viewXY.m_listBarSeries.Count : 0);
			for (int j = 0; j < barSeriesCount; j++)
			{
				BarSeries series = m_viewXY.m_listBarSeries[j];
				// Hidden series are skipped before the axis checks, so a hidden series on an
				// unregistered axis never throws.
				if (!series.m_bVisible)
				{
					continue;
				}
				if (series != null)
				{
					// yvwgk runs with the view before cjklr and cjkls are read below.
					series.yvwgk(m_viewXY);
				}
				// This check comes before the cjklr filter, so any visible series with an
				// unregistered X axis throws, even while a different X axis is being rendered.
				if (!m_viewXY.tfaei(series))
				{
					throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, "The AxisX that is connected to this Series is not registered any View's XAxes collection.", false);
				}
				if (series.cjklr != axisX)
				{
					continue;
				}
				if (!m_viewXY.tfaej(series))
				{
					throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, "The AxisY that is connected to this Series is not registered any View's YAxes collection.", false);
				}
				// ompas gets skipSeries by reference. Only when it leaves it false is the series
				// collected.
				if (series.cjkls == axisY)
				{
					series.ompas(ref skipSeries);
					if (!skipSeries)
					{
						// The old bar rectangles are cleared here. Everything below reads wfikf
						// after the three layout calls, so those calls are what refill it.
						series.cjlaj.wfikf.Clear();
						seriesList.Add(series);
						int valueCount = series.m_aValues.Length;
						if (valueCount > maxValueCount)
						{
							maxValueCount = valueCount;
						}
					}
				}
			}
			List<fxplg> barGroups = new List<fxplg>();
			// dmwpm fills barGroups and returns the group count. dmwpl takes that count and the
			// graph bottom (wtefq minus the bottom margin), and its result goes to dmwpk together
			// with zeroCoord and plotArea.
			int groupCount = dmwpm(seriesList, maxValueCount, ref barGroups);
			axisY.cjmbb = barGroups;
			int graphBottom = wtefq - m_viewXY.m_iMarginBottom;
			int groupLayout = dmwpl(axisY, groupCount, barGroups, graphBottom);
			dmwpk(axisX, axisY, groupCount, zeroCoord, barGroups, groupLayout, plotArea);
			// Both fields are reset for every Y axis. After the loop they therefore hold the first
			// and last group of the last Y axis, or null if that axis produced no groups.
			axisX.cjlzk = null;
			axisX.cjlzl = null;
			if (barGroups.Count > 0)
			{
				axisX.cjlzk = barGroups[0];
				axisX.cjlzl = barGroups[barGroups.Count - 1];
			}
			float left = graphArea.Left;
			float right = graphArea.Right;
			float top = graphArea.Top;
			float bottom = graphArea.Bottom;
			int seriesCount = seriesList.Count;
			for (int k = 0; k < seriesCount; k++)
			{
				BarSeries shadowSeries = seriesList[k];
				int barCount = shadowSeries.cjlaj.wfikf.Count;
				shadowSeries.cjkls.GetGraphSegmentTopAndHeight(out segmentTop, out segmentHeight);
				fxpqn gradient = null;
				// A gradient is built only when cjljn is set, using the X range and this series'
				// own Y segment.
				if (shadowSeries.cjljn != null)
				{
					gradient = dmxbr(shadowSeries, axisX.m_dMinimum, axisX.m_dMaximum, segmentTop, segmentHeight);
				}
				// When the shadow is not visible, cjlai is cleared and the series gets no shadow
				// geometry.
				if (!shadowSeries.m_shadow.m_bVisible)
				{
					shadowSeries.cjlai = null;
					continue;
				}
				RectangleRD previousClip = wtenx.qpnie();
				RectangleRD[] shadowRects = new RectangleRD[barCount];
				for (int l = 0; l < barCount; l++)
				{
					RectangleRD bar = shadowSeries.cjlaj.wfikf[l];
					// Keeps a bar when the union of the bar and its offset copy overlaps the graph
					// area. Example: Right 90 with X offset 15 reaches 105, so it is kept when
					// left is 100. Culled bars get width 0 but stay in the array, so indexes still
					// match wfikf.
					if (Math.Max(bar.Right + shadowSeries.m_shadow.m_offset.m_iX, bar.Right) < left || right < Math.Min(bar.Left, bar.Left + shadowSeries.m_shadow.m_offset.m_iX) || Math.Max(bar.Bottom, bar.Bottom + shadowSeries.m_shadow.m_offset.m_iY) < top || bottom < Math.Min(bar.Top, bar.Top + shadowSeries.m_shadow.m_offset.m_iY))
					{
						shadowRects[l].Width = 0f;
					}
					else
					{
						shadowRects[l].X = bar.X + shadowSeries.m_shadow.m_offset.m_iX;
						shadowRects[l].Y = bar.Y + shadowSeries.m_shadow.m_offset.m_iY;
						shadowRects[l].Width = bar.Width;
						shadowRects[l].Height = bar.Height;
					}
				}
				// Every entry, including zero-width ones, goes to qpnik, with the shadow's cjkkl
				// colour in all three colour arguments.
				fxpqn shadowGeometry = wtenx.qpnik(shadowRects, shadowSeries.m_shadow.cjkkl, shadowSeries.m_shadow.cjkkl, default(Arction.RenderingDefinitions.Direction), 0f, shadowSeries.m_shadow.cjkkl);
				RectangleRD shadowClip;
				// Unlike bars and labels, shadows are limited to the segment only in Stacked
				// layout.
				if (shadowSeries.m_bLimitYToStackSegment && yAxesLayout == YAxesLayout.Stacked)
				{
					// A strip spanning the full graph width at the segment's top and height.
					// Intersecting it with graphArea keeps it from reaching past the graph.
					RectangleRD segmentClip = new RectangleRD(graphArea.Left, segmentTop, graphArea.Width, segmentHeight);
					segmentClip.Intersect(graphArea);
					shadowClip = segmentClip;
				}
				else
				{
					shadowClip = graphArea;
				}
				if (clipBeforeGradient)
				{
					wtenx.qpnif(shadowClip);
				}
				if (gradient != null)
				{
					wtenx.qpnhn(gradient);
					wtenx.qpnhm();
				}
				if (!clipBeforeGradient)
				{
					wtenx.qpnif(shadowClip);
				}
				wtenx.qpnhr(shadowGeometry, true);
				// The clip read at the start of this series is passed back, so the next series
				// starts from the same state.
				wtenx.qpnif(previousClip);
			}
			// Parallel lists indexed together. One entry is added to each only when deferLabel is
			// true, and no continue lies between those adds, so the indexes stay aligned.
			List<List<BatchTextDrawItem>> deferredTextItemLists = new List<List<BatchTextDrawItem>>();
			List<BarSeries> deferredSeries = new List<BarSeries>();
			List<RectangleRD> deferredLabelRects = new List<RectangleRD>();
			List<RectangleRD> deferredDirtyRects = new List<RectangleRD>();
			List<bool> deferredRestoreClips = new List<bool>();
			for (int m = 0; m < seriesCount; m++)
			{
				BarSeries drawSeries = seriesList[m];
				drawSeries.cjkls.GetGraphSegmentTopAndHeight(out var graphSegmentTop, out segmentHeight);
				fxpqn gradient = null;
				if (drawSeries.cjljn != null)
				{
					gradient = dmxbr(drawSeries, axisX.m_dMinimum, axisX.m_dMaximum, graphSegmentTop, segmentHeight);
				}
				RectangleRD previousClip = wtenx.qpnie();
				// Stores the highlight state on the series in cjkks for this frame.
				bool isHighlighted = drawSeries.IsHighlighted();
				if (isHighlighted)
				{
					drawSeries.cjklw.CalculateGradient(ColorRD.Black, 50.0);
				}
				drawSeries.cjkks = isHighlighted;
				int barCount = drawSeries.cjlaj.wfikf.Count;
				if (0 < barCount)
				{
					// Keeps one fill per bar. Missing fills are copies of m_fill made by
					// Fill.ctbrg. Surplus fills go to rigrf: with 5 bars and 8 fills it is called
					// as rigrf(5, 3).
					while (drawSeries.cjlaj.wfikh.Count < barCount)
					{
						drawSeries.cjlaj.wfikh.Add(Fill.ctbrg(drawSeries.m_fill, true));
					}
					if (drawSeries.cjlaj.wfikh.Count > drawSeries.cjlaj.wfikf.Count)
					{
						for (int n = drawSeries.cjlaj.wfikf.Count; n < drawSeries.cjlaj.wfikh.Count; n++)
						{
							drawSeries.rigrf(drawSeries.cjlaj.wfikf.Count, drawSeries.cjlaj.wfikh.Count - drawSeries.cjlaj.wfikf.Count);
						}
					}
					int fillCount = drawSeries.cjlaj.wfikh.Count;
					// The series' own colours are kept so the highlight tint applied below can be
					// reset after the bars are drawn.
					ColorRD backColor = drawSeries.m_fill.cjkkl;
					ColorRD gradientColor = drawSeries.m_fill.cjkkp;
					ColorRD bitmapTint = drawSeries.m_fill.m_bitmapFill.cjkjz;
					GradientFill fillType = drawSeries.m_fill.m_enumGradientFillType;
					if (isHighlighted)
					{
						// Blink bumps the wtefo counter and blends every fill colour 50 with
						// wteew. Simple blends them with DefaultColors.gwssh instead. Other modes
						// leave the fills unchanged.
						if (drawSeries.m_mouseHighlight == MouseOverHighlight.Blink)
						{
							wtefo++;
							for (int fillIndex = 0; fillIndex < fillCount; fillIndex++)
							{
								drawSeries.cjlaj.wfikh[fillIndex].cjkkl = backColor.CalculateGradient(wteew, 50.0);
								drawSeries.cjlaj.wfikh[fillIndex].cjkkp = gradientColor.CalculateGradient(wteew, 50.0);
								drawSeries.cjlaj.wfikh[fillIndex].m_bitmapFill.cjkjz = bitmapTint.CalculateGradient(wteew, 50.0);
								drawSeries.cjlaj.wfikh[fillIndex].m_enumGradientFillType = fillType;
							}
						}
						else if (drawSeries.m_mouseHighlight == MouseOverHighlight.Simple)
						{
							for (int fillIndex = 0; fillIndex < fillCount; fillIndex++)
							{
								drawSeries.cjlaj.wfikh[fillIndex].cjkkl = backColor.CalculateGradient(ExtensionsClass.qiqsc(DefaultColors.gwssh), 50.0);
								drawSeries.cjlaj.wfikh[fillIndex].cjkkp = gradientColor.CalculateGradient(ExtensionsClass.qiqsc(DefaultColors.gwssh), 50.0);
								drawSeries.cjlaj.wfikh[fillIndex].m_bitmapFill.cjkjz = bitmapTint.CalculateGradient(ExtensionsClass.qiqsc(DefaultColors.gwssh), 50.0);
								drawSeries.cjlaj.wfikh[fillIndex].m_enumGradientFillType = fillType;
							}
						}
					}
					RectangleRD barClip;
					// Bars are limited to the segment in Stacked or Segmented layout, otherwise to
					// the whole graph area.
					if (drawSeries.m_bLimitYToStackSegment && (yAxesLayout == YAxesLayout.Stacked || yAxesLayout == YAxesLayout.Segmented))
					{
						RectangleRD segmentClip = new RectangleRD(graphArea.Left, segmentTop, graphArea.Width, segmentHeight);
						segmentClip.Intersect(graphArea);
						barClip = segmentClip;
					}
					else
					{
						barClip = graphArea;
					}
					if (clipBeforeGradient)
					{
						wtenx.qpnif(barClip);
					}
					if (gradient != null)
					{
						wtenx.qpnhn(gradient);
						wtenx.qpnhm();
					}
					if (!clipBeforeGradient)
					{
						wtenx.qpnif(barClip);
					}
					// Draws all bars from index 0 with their per-bar fills, the series border
					// width and cjklw.
					dmxbd(drawSeries.cjlaj.wfikf, drawSeries.cjlaj.wfikh, 0, (float)drawSeries.m_dBorderWidth, drawSeries.cjklw, false);
					if (isHighlighted)
					{
						// Resets both m_fill and the per-bar fills to the saved colours. The
						// bitmap tint is reset only on the per-bar fills.
						drawSeries.m_fill.cjkkl = backColor;
						drawSeries.m_fill.cjkkp = gradientColor;
						for (int fillIndex = 0; fillIndex < fillCount; fillIndex++)
						{
							drawSeries.cjlaj.wfikh[fillIndex].cjkkl = backColor;
							drawSeries.cjlaj.wfikh[fillIndex].cjkkp = gradientColor;
							drawSeries.cjlaj.wfikh[fillIndex].m_bitmapFill.cjkjz = bitmapTint;
						}
					}
				}
				// Label pass. Bars under 1 pixel wide get no label, and a negative wfiki entry
				// falls back to the bar index as the data point.
				for (int barIndex = 0; barIndex < barCount; barIndex++)
				{
					RectangleRD barRect = drawSeries.cjlaj.wfikf[barIndex];
					if (barRect.Width < 1f)
					{
						continue;
					}
					int pointIndex = drawSeries.cjlaj.wfiki[barIndex];
					if (pointIndex < 0)
					{
						pointIndex = barIndex;
					}
					// A label needs a visible label style and non-empty text.
					if (!drawSeries.m_labelStyle.m_bVisible || drawSeries.m_aValues[pointIndex].Text == null || drawSeries.m_aValues[pointIndex].Text.Length <= 0)
					{
						continue;
					}
					double pointValue = drawSeries.m_aValues[pointIndex].Value;
					Alignment hAlign = Alignment.Center;
					Alignment vAlign = Alignment.Center;
					int hAlignCoord = 0;
					float vAlignCoord = 0f;
					bool segmentAligned = false;
					// The vertical anchor starts at the chosen edge. Outside moves it away from
					// the bar by the distance plus any outer border width, and inside moves it
					// inward. Example: BarTop with Y 120.4, distance 5, outer border 2 and outside
					// gives 120 - 5 - 2 = 113 with Near alignment.
					if (drawSeries.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.BarTop)
					{
						vAlignCoord = MathRoutines.RoundToInt(barRect.Y);
						if (drawSeries.m_labelStyle.m_bOutside)
						{
							vAlign = Alignment.Near;
							vAlignCoord -= drawSeries.m_labelStyle.m_iDistance;
							if (drawSeries.m_labelStyle.m_border.m_style == BorderType.Outer)
							{
								vAlignCoord -= (float)drawSeries.m_labelStyle.m_border.m_dWidth;
							}
						}
						else
						{
							vAlign = Alignment.Far;
							vAlignCoord += drawSeries.m_labelStyle.m_iDistance;
							if (drawSeries.m_labelStyle.m_border.m_style == BorderType.Outer)
							{
								vAlignCoord += (float)drawSeries.m_labelStyle.m_border.m_dWidth;
							}
						}
					}
					else if (drawSeries.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.BarCenter)
					{
						vAlignCoord = MathRoutines.RoundToInt(barRect.Y + barRect.Height / 2f);
						vAlign = Alignment.Center;
					}
					else if (drawSeries.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.BarBottom)
					{
						vAlignCoord = MathRoutines.RoundToInt(barRect.Y + barRect.Height);
						if (drawSeries.m_labelStyle.m_bOutside)
						{
							vAlign = Alignment.Far;
							vAlignCoord += drawSeries.m_labelStyle.m_iDistance;
							if (drawSeries.m_labelStyle.m_border.m_style == BorderType.Outer)
							{
								vAlignCoord += (float)drawSeries.m_labelStyle.m_border.m_dWidth;
							}
						}
						else
						{
							vAlign = Alignment.Near;
							vAlignCoord -= drawSeries.m_labelStyle.m_iDistance;
							if (drawSeries.m_labelStyle.m_border.m_style == BorderType.Outer)
							{
								vAlignCoord -= (float)drawSeries.m_labelStyle.m_border.m_dWidth;
							}
						}
					}
					else if (drawSeries.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.StackSegmentTop)
					{
						// Segment-anchored labels use the Y axis segment instead of the bar. They
						// also save the current clip in dirtyRect, which is passed back to qpnif
						// when the label is finished or culled.
						segmentAligned = true;
						vAlignCoord = segmentTop;
						if (drawSeries.m_labelStyle.m_bOutside)
						{
							vAlign = Alignment.Near;
							vAlignCoord -= drawSeries.m_labelStyle.m_iDistance;
							if (drawSeries.m_labelStyle.m_border.m_style == BorderType.Outer)
							{
								vAlignCoord -= (float)drawSeries.m_labelStyle.m_border.m_dWidth;
							}
						}
						else
						{
							vAlign = Alignment.Far;
							vAlignCoord += drawSeries.m_labelStyle.m_iDistance;
							if (drawSeries.m_labelStyle.m_border.m_style == BorderType.Outer)
							{
								vAlignCoord += (float)drawSeries.m_labelStyle.m_border.m_dWidth;
							}
						}
					}
					else if (drawSeries.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.StackSegmentBottom)
					{
						segmentAligned = true;
						vAlignCoord = segmentTop + segmentHeight;
						if (drawSeries.m_labelStyle.m_bOutside)
						{
							vAlign = Alignment.Far;
							vAlignCoord += drawSeries.m_labelStyle.m_iDistance;
							if (drawSeries.m_labelStyle.m_border.m_style == BorderType.Outer)
							{
								vAlignCoord += (float)drawSeries.m_labelStyle.m_border.m_dWidth;
							}
						}
						else
						{
							vAlign = Alignment.Near;
							vAlignCoord -= drawSeries.m_labelStyle.m_iDistance;
							if (drawSeries.m_labelStyle.m_border.m_style == BorderType.Outer)
							{
								vAlignCoord -= (float)drawSeries.m_labelStyle.m_border.m_dWidth;
							}
						}
					}
					bool deferLabel = false;
					if (drawSeries.m_labelStyle.m_enumHorizAlign != BarsTitleHorizontalAlign.BarCenter)
					{
						bool alignToLeftEdge;
						// Without stacking, the edge depends on axis reversal and the sign of the
						// value. For example, BarLeft on a non-reversed axis with value -3 picks
						// the right edge. With stacking, only reversal matters, and the label is
						// deferred until every series on this Y axis has drawn its bars.
						if (m_viewXY.m_barViewOptions.m_enumStacking == default)
						{
							alignToLeftEdge = (drawSeries.m_labelStyle.m_enumHorizAlign == BarsTitleHorizontalAlign.BarLeft && !drawSeries.cjklr.m_bReversed && 0.0 <= pointValue) || (drawSeries.m_labelStyle.m_enumHorizAlign == BarsTitleHorizontalAlign.BarLeft && drawSeries.cjklr.m_bReversed && pointValue < 0.0) || (drawSeries.m_labelStyle.m_enumHorizAlign == BarsTitleHorizontalAlign.BarRight && drawSeries.cjklr.m_bReversed && 0.0 <= pointValue) || (drawSeries.m_labelStyle.m_enumHorizAlign == BarsTitleHorizontalAlign.BarRight && !drawSeries.cjklr.m_bReversed && pointValue < 0.0);
						}
						else
						{
							alignToLeftEdge = (drawSeries.m_labelStyle.m_enumHorizAlign == BarsTitleHorizontalAlign.BarLeft && !drawSeries.cjklr.m_bReversed) || (drawSeries.m_labelStyle.m_enumHorizAlign == BarsTitleHorizontalAlign.BarRight && drawSeries.cjklr.m_bReversed);
							deferLabel = true;
						}
						if (alignToLeftEdge)
						{
							hAlignCoord = MathRoutines.RoundToInt(barRect.X);
							if (drawSeries.m_labelStyle.m_bOutside)
							{
								hAlign = Alignment.Near;
								hAlignCoord -= drawSeries.m_labelStyle.m_iDistance;
								if (drawSeries.m_labelStyle.m_border.m_style == BorderType.Outer)
								{
									hAlignCoord -= (int)drawSeries.m_labelStyle.m_border.m_dWidth;
								}
							}
							else
							{
								hAlign = Alignment.Far;
								hAlignCoord += drawSeries.m_labelStyle.m_iDistance;
								if (drawSeries.m_labelStyle.m_border.m_style == BorderType.Outer)
								{
									hAlignCoord += (int)drawSeries.m_labelStyle.m_border.m_dWidth;
								}
							}
						}
						else
						{
							hAlignCoord = MathRoutines.RoundToInt(barRect.X + barRect.Width);
							if (drawSeries.m_labelStyle.m_bOutside)
							{
								hAlign = Alignment.Far;
								hAlignCoord += drawSeries.m_labelStyle.m_iDistance;
								if (drawSeries.m_labelStyle.m_border.m_style == BorderType.Outer)
								{
									hAlignCoord += (int)drawSeries.m_labelStyle.m_border.m_dWidth;
								}
							}
							else
							{
								hAlign = Alignment.Near;
								hAlignCoord -= drawSeries.m_labelStyle.m_iDistance;
								if (drawSeries.m_labelStyle.m_border.m_style == BorderType.Outer)
								{
									hAlignCoord -= (int)drawSeries.m_labelStyle.m_border.m_dWidth;
								}
							}
						}
					}
					else
					{
						hAlignCoord = MathRoutines.RoundToInt(barRect.X + barRect.Width / 2f);
						hAlign = Alignment.Center;
					}
					// User offsets are applied after alignment, so they shift the final anchor.
					hAlignCoord += drawSeries.m_labelStyle.m_offset.m_iX;
					vAlignCoord += drawSeries.m_labelStyle.m_offset.m_iY;
					// dirtyRect defaults to wteob unless the label is segment-anchored.
					RectangleRD dirtyRect = wteob;
					if (segmentAligned)
					{
						dirtyRect = wtenx.qpnie();
					}
					List<BatchTextDrawItem> textItems = new List<BatchTextDrawItem>();
					// Labels use the style font at 90% of its size.
					SharedFont sharedFont = new SharedFont(drawSeries.m_labelStyle.cjkkm, drawSeries.m_labelStyle.cjkkm.Size * 0.9f);
					// cjkzk is replaced by the measured text size for the draw item and the label
					// rectangle, then put back after the label is issued.
					RectangleRD textLayoutRect = drawSeries.m_labelStyle.cjkzk;
					drawSeries.m_labelStyle.cjkzk = wtejf(drawSeries.m_aValues[pointIndex].Text, sharedFont);
					BatchTextDrawItem batchTextDrawItem = new BatchTextDrawItem(drawSeries, null, drawSeries.m_aValues[pointIndex].Text, new PointFloat(hAlignCoord, vAlignCoord), sharedFont, drawSeries.m_labelStyle.cjkkl, hAlign, vAlign, drawSeries.m_labelStyle.m_dAngle, ref drawSeries.m_labelStyle.cjkzk);
					batchTextDrawItem.m_rectFTextMeasured = wtejf(drawSeries.m_aValues[pointIndex].Text, sharedFont);
					PointFloat labelCenter = dmwph(batchTextDrawItem, wtejf);
					// Label box of the measured size, centred on the point dmwph returns.
					RectangleRD labelRect = new RectangleRD(labelCenter.X - drawSeries.m_labelStyle.cjkzk.Width / 2f, labelCenter.Y - drawSeries.m_labelStyle.cjkzk.Height / 2f, drawSeries.m_labelStyle.cjkzk.Width, drawSeries.m_labelStyle.cjkzk.Height);
					float maxX = wtefr;
					float minX = m_viewXY.m_iMarginLeft;
					if (plotArea != null)
					{
						minX = plotArea.jrdul.Left;
						maxX = plotArea.jrdul.Right;
					}
					// Labels outside the horizontal bounds or the graph's vertical range are
					// dropped whole, not clipped.
					if (labelRect.Right < 0f || maxX < labelRect.Left || labelRect.Left < minX || labelRect.Bottom < top || bottom < labelRect.Top)
					{
						if (segmentAligned)
						{
							wtenx.qpnif(dirtyRect);
						}
						continue;
					}
					if (deferLabel)
					{
						deferredSeries.Add(drawSeries);
						deferredLabelRects.Add(labelRect);
						deferredDirtyRects.Add(dirtyRect);
						deferredRestoreClips.Add(segmentAligned);
					}
					else
					{
						// The background is clipped to the label box, and also to the segment
						// strip when the series is limited to it. dmxcb then draws the fill and
						// border, centred at (0.5, 0.5).
						RectangleRD labelClip;
						if (drawSeries.m_bLimitYToStackSegment && (yAxesLayout == YAxesLayout.Stacked || yAxesLayout == YAxesLayout.Segmented))
						{
							RectangleRD segmentClip = new RectangleRD(graphArea.Left, segmentTop, graphArea.Width, segmentHeight);
							segmentClip.Intersect(labelRect);
							labelClip = segmentClip;
						}
						else
						{
							labelClip = labelRect;
						}
						wtenx.qpnif(labelClip);
						dmxcb(labelRect, new PointFloat(0.5f, 0.5f), drawSeries.m_labelStyle.m_fill, !drawSeries.m_labelStyle.m_bOutside, m_viewXY.cjkrp, drawSeries.m_labelStyle.m_dAngle, drawSeries.m_labelStyle.m_border.m_style, (float)drawSeries.m_labelStyle.m_border.m_dWidth, drawSeries.m_labelStyle.m_border.cjkkf, drawSeries.m_labelStyle.m_border.cjkkg);
					}
					// Shadow text items are added ahead of the text itself.
					if (drawSeries.m_labelStyle.m_shadow != null)
					{
						textItems.AddRange(drawSeries.m_labelStyle.m_shadow.gwxpa(batchTextDrawItem));
					}
					textItems.Add(batchTextDrawItem);
					if (deferLabel)
					{
						deferredTextItemLists.Add(textItems);
					}
					else
					{
						// Text uses a wider clip than its background: the graph area, or the
						// segment strip within it.
						RectangleRD textClip;
						if (drawSeries.m_bLimitYToStackSegment && (yAxesLayout == YAxesLayout.Stacked || yAxesLayout == YAxesLayout.Segmented))
						{
							RectangleRD segmentClip = new RectangleRD(graphArea.Left, segmentTop, graphArea.Width, segmentHeight);
							segmentClip.Intersect(graphArea);
							textClip = segmentClip;
						}
						else
						{
							textClip = graphArea;
						}
						wtenx.qpnif(textClip);
						wtenx.qpnid(textItems);
					}
					drawSeries.m_labelStyle.cjkzk = textLayoutRect;
					if (segmentAligned)
					{
						wtenx.qpnif(dirtyRect);
					}
				}
				// Restores the clip read before this series' bars, then FreeDrawData(false) runs
				// once its labels are done.
				wtenx.qpnif(previousClip);
				drawSeries.FreeDrawData(false);
			}
			// With no deferred labels, moves straight on to the next Y axis.
			if (0 >= deferredSeries.Count)
			{
				continue;
			}
			int deferredCount = deferredSeries.Count;
			for (int deferredIndex = 0; deferredIndex < deferredCount; deferredIndex++)
			{
				BarSeries pendingSeries = deferredSeries[deferredIndex];
				// yvwgk runs again if cjkls is unset. Only a non-null cjkls refreshes segmentTop
				// and segmentHeight; otherwise the values from the last series are used.
				if (pendingSeries.cjkls == null)
				{
					pendingSeries.yvwgk(m_viewXY);
				}
				if (pendingSeries.cjkls != null)
				{
					pendingSeries.cjkls.GetGraphSegmentTopAndHeight(out segmentTop, out segmentHeight);
				}
				RectangleRD labelRect = deferredLabelRects[deferredIndex];
				List<BatchTextDrawItem> textItems = deferredTextItemLists[deferredIndex];
				bool restoreClip = deferredRestoreClips[deferredIndex];
				RectangleRD dirtyRect = deferredDirtyRects[deferredIndex];
				RectangleRD clip;
				// Deferred labels repeat the two-step clip: the background is limited to its label
				// box (and segment strip), then the text to the graph area (or segment strip).
				if (pendingSeries.m_bLimitYToStackSegment && (yAxesLayout == YAxesLayout.Stacked || yAxesLayout == YAxesLayout.Segmented))
				{
					RectangleRD segmentClip = new RectangleRD(graphArea.Left, segmentTop, graphArea.Width, segmentHeight);
					segmentClip.Intersect(labelRect);
					clip = segmentClip;
				}
				else
				{
					clip = labelRect;
				}
				wtenx.qpnif(clip);
				dmxcb(labelRect, new PointFloat(0.5f, 0.5f), pendingSeries.m_labelStyle.m_fill, !pendingSeries.m_labelStyle.m_bOutside, m_viewXY.cjkrp, pendingSeries.m_labelStyle.m_dAngle, pendingSeries.m_labelStyle.m_border.m_style, (float)pendingSeries.m_labelStyle.m_border.m_dWidth, pendingSeries.m_labelStyle.m_border.cjkkf, pendingSeries.m_labelStyle.m_border.cjkkg);
				if (pendingSeries.m_bLimitYToStackSegment && (yAxesLayout == YAxesLayout.Stacked || yAxesLayout == YAxesLayout.Segmented))
				{
					RectangleRD segmentClip = new RectangleRD(graphArea.Left, segmentTop, graphArea.Width, segmentHeight);
					segmentClip.Intersect(graphArea);
					clip = segmentClip;
				}
				else
				{
					clip = graphArea;
				}
				wtenx.qpnif(clip);
				wtenx.qpnid(textItems);
				// Segment-anchored labels pass back the clip they saved when they were queued.
				if (restoreClip)
				{
					wtenx.qpnif(dirtyRect);
				}
			}
		}
	}
}
