/*
 * Renders the palette scale shown for a series inside a legend box. ExecuteLegendBoxDraw stacks
 * one colored bar per palette step, with optional separator strips, value labels and a frame, onto
 * the chart's 2D rendering surface. For each bar it calls DrawPaletteRange for the fill and
 * DrawContours, which asks the wireframe builders for line content that matches the series'
 * wireframe setting and draws it clipped to that bar. Labels are not drawn here; they are appended
 * to the caller's measured-rectangle and batch-text lists, so overlapping labels can be skipped
 * and the text drawn later. Each draw saves the graphics clip rectangle, narrows it to the target
 * clipped to the legend box, and restores it afterwards, and m_viewXY.m_clipRect2DFinal is set
 * before fills. DrawCheckBox draws a series visibility checkbox and records its bounds on the
 * series.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using Arction.Wpf.SemibindableCharting.Series3D;
using Arction.Wpf.SemibindableCharting.SeriesXY;
using Arction.Wpf.SemibindableCharting.Views;
using Point = System.Drawing.Point;
using Size = System.Drawing.Size;
using DrawingColor = System.Drawing.Color;
using RD = Arction.RenderingDefinitions;

namespace Arction.Wpf.SemibindableCharting
{

	public sealed partial class LightningChartUltimate : ContentControl, IWeakEventListener, IChartNode, IDisposable
	{

		#region Checkbox draw for legendbox

		/// <summary>
		/// isBgBlack selects the stacking direction: when false the first step sits at the bottom
		/// of the scale and later steps go upward; when true the first step sits at the top and
		/// later steps go downward. d2Top1 is the running offset of the next bar's top edge
		/// relative to d2Top, moved by each bar and separator in that direction.
		/// </summary>
		private void ExecuteLegendBoxDraw(
			int d2Left,
			int d2Top,
			int scaleOffset,
			object series,
			bool isBgBlack,
			double lineScale,
			DrawingColor lineColor,
			SurfaceFillStyle enumSurfaceFillingStyle,
			ValueRangePalette palette,
			LegendBoxBase legendBox,
			PointInt pointLegendBoxLocation,
			List<LegendBoxTextItem> listMeasuredRects,
			List<RD.BatchTextDrawItem> listBatchText)
		{
			LegendBoxSurfaces legendBoxSurfaces = GetSurfaces(legendBox);

			DrawingColor textColor = legendBox.m_colorSeriesValue;
			Font valueFont = legendBox.m_fontValueText.m_fontWinforms;

			int scaleBorderWidth = legendBoxSurfaces.m_iScaleBorderWidth;
			Size d2GridSize = legendBoxSurfaces.m_sizeGrid;
			// Vertical origin of the scale: the legend box Y position plus scaleOffset, used below
			// for label and frame positions.
			float dx = pointLegendBoxLocation.Y + scaleOffset;
			float fLineScale = (float)lineScale;
			float halfBorderWidth = scaleBorderWidth;
			float scaleSizeDim2 = legendBoxSurfaces.m_iScaleSizeDim2;
			float scaleSizeDim1 = legendBoxSurfaces.m_iScaleSizeDim1;

			float d2Left1 = pointLegendBoxLocation.X + halfBorderWidth;
			float d2Top1 = dx + halfBorderWidth;
			// For 3D surface, waterfall and intensity series the separator strip between steps is
			// 1 pixel when the series draws contour lines and 0 otherwise, replacing the lineScale
			// argument; other series keep lineScale.
			if (series is WaterfallSeries3D)
			{
				fLineScale = ((WaterfallSeries3D)series).m_contourLineStyle == WaterfallContourLineStyle.None ? 0 : 1;
			}
			else if (series is SurfaceGridSeries3D)
			{
				fLineScale = ((SurfaceGridSeries3D)series).m_contourLineType == SurfaceContourLineType.None ? 0 : 1;
			}
			else if (series is SurfaceMeshSeries3D)
			{
				fLineScale = ((SurfaceMeshSeries3D)series).m_contourLineType == SurfaceContourLineType.None ? 0 : 1;
			}
			else if (series is IntensitySeriesBase)
			{
				fLineScale = ((IntensitySeriesBase)series).m_contourLineType == IntensityContourLineType.None ? 0 : 1;
			}

			// In upward stacking the running top starts at the scale's bottom edge, scaleSizeDim1
			// below the start.
			if (!isBgBlack)
			{
				d2Top1 += legendBoxSurfaces.m_iScaleSizeDim1;
			}

			float d2DrawLeft = d2Left + d2Left1;

			// Refreshes the palette's derived data when the internal step count differs from the
			// public list's count (a null public list counts as zero), so the color-adjusted step
			// list read next matches the steps.
			if (palette.m_listStepsInternal.Count != (palette.m_listSteps != null ? palette.m_listSteps.Count : 0))
			{
				palette.UpdateBatchTextDrawItemListOnly();
			}

			List<PaletteStep> ps = palette.m_listStepsWithColorAdjustments;

			int countPaletteSteps = ps.Count;

			// With no steps nothing is drawn, not even labels or the frame.
			if (countPaletteSteps < 1)
			{
				return;
			}

			// Value span of the whole scale, from the palette minimum to the last step's maximum;
			// each bar's height is its share of this span.
			double maxToMinHeight = ps[countPaletteSteps - 1].m_dMaxValue - palette.m_dMinValue;

			// Pixels left for bars after reserving one separator of fLineScale between each pair
			// of steps; e.g. scaleSizeDim1 100, 5 steps and 1-pixel separators leave 96. If
			// nothing is left the method returns before drawing.
			double paletteListHeight = scaleSizeDim1 - (countPaletteSteps - 1) * fLineScale;

			string textLegendItem = "";

			Rectangle textRect = Rectangle.Empty;

			if (paletteListHeight <= 0)
			{
				return;
			}

			// Bar heights are truncated to whole pixels and the dropped fractions collect in
			// error1d; the loop adds a pixel to a bar whenever the sum reaches 1, so the bars fill
			// paletteListHeight without drift. Example: height 10, minimum 0, step maxima 1, 2, 4:
			// shares 2.5, 2.5, 5 give bars 2, then 2+1=3 when the error reaches 1, then 5,
			// totalling 10.
			double error1d = 0;
			double barHeightDouble = Math.Abs(ps[0].m_dMaxValue - palette.m_dMinValue);
			error1d += paletteListHeight * barHeightDouble / maxToMinHeight;
			int barHeight = (int)(paletteListHeight * barHeightDouble / maxToMinHeight);
			error1d -= barHeight;


			// Upward stacking: the first bar's top lies its height above the bottom edge.
			if (!isBgBlack)
			{
				d2Top1 -= barHeight;
			}
			// Bottom edge of the scale for the frame; in downward stacking it is replaced after
			// the loop by the last bar's bottom.
			float d2ScaleBottom = d2Top + d2Top1 + barHeight;
			float d2DrawTop;
			float d2OriginalTop = dx + d2Top;
			Rectangle r1 = new Rectangle((int)d2DrawLeft, (int)(d2Top + d2Top1), (int)scaleSizeDim2, barHeight);

			// One Fill object serves bars and separators; it is disposed and recreated for each
			// later step and disposed at the end.
			Fill fillPaletteRange = CreatePaletteRange(enumSurfaceFillingStyle, palette, ps, lineColor, 0,false, isBgBlack);

			float width, height;
			width = d2GridSize.Width;
			height = d2GridSize.Height;

			RectangleF rect = r1;
			// The bar is drawn only when part of it survives clipping to the legend box; rect then
			// holds the clipped area.
			if (ClipToInside(legendBox, ref rect,true))
			{
				Rectangle r1Clipped = new Rectangle((int)rect.X, (int)rect.Y, (int)rect.Width, (int)rect.Height);
				m_viewXY.m_clipRect2DFinal = r1Clipped;
				DrawPaletteRange(enumSurfaceFillingStyle, r1, fillPaletteRange, r1Clipped);

				RectangleF rectBefore = m_renderingXY.Get2D_GraphicsClippingRect_SELF();
				m_renderingXY.Set2D_GraphicsClippingRect_SELF(rect);
				// Wireframe lines are drawn over the bar under the bar's clip; DrawContours
				// receives the bar's bottom edge and a height one pixel shorter than the bar.
				DrawContours(series, d2DrawLeft, d2Top + d2Top1 + barHeight, width, height, scaleSizeDim2, barHeight - 1, ps, 0, isBgBlack);
				m_renderingXY.Set2D_GraphicsClippingRect_SELF(rectBefore);
			}
			// Separator strip after the first bar, a solid fill in the series line color for step
			// 0. In upward stacking it goes above the bar; in downward stacking below it, and the
			// running top is moved past it afterwards.
			if (0 < fLineScale)
			{
				if (!isBgBlack)
				{
					d2Top1 -= fLineScale;
				}
				else
				{
					d2Top1 += barHeight;
				}
				r1 = new Rectangle((int)d2DrawLeft, (int)(d2Top + d2Top1), (int)scaleSizeDim2, (int)fLineScale);

				fillPaletteRange.m_color = GetLineColor(series, ps, 0);
				fillPaletteRange.m_enumGradientFillType = GradientFill.Solid;
				fillPaletteRange.m_enumStyle = RectFillStyle.ColorOnly;
				rect = new RectangleF(r1.X, r1.Y, r1.Width, r1.Height);
				if (ClipToInside(legendBox, ref rect,true))
				{
					Rectangle rTmpClip = m_viewXY.m_clipRect2DFinal;
					m_viewXY.m_clipRect2DFinal = new Rectangle((int)rect.X, (int)rect.Y, (int)rect.Width, (int)rect.Height);
					DrawFillRectangle(r1, fillPaletteRange, true);
					m_viewXY.m_clipRect2DFinal = rTmpClip;
				}

				if (isBgBlack)
				{
					d2Top1 += fLineScale;
				}
			}
			else if (isBgBlack)
			{
				// Without separators, downward stacking still moves the running top past the first
				// bar.
				d2Top1 += barHeight;
			}

			// Index -1 asks the label provider for the minimum-value label, placed right of the
			// scale at the bottom edge for upward stacking or the top edge for downward stacking.
			textLegendItem = LegendboxItemLabelProvider.GetLabel(series, palette, -1);
			textRect = m_measureStringWinforms(textLegendItem, valueFont);

			float str_left, str_top;
			// Every label shares this left position: right of the bars by scaleOffset plus the
			// border width.
			str_left = d2DrawLeft + scaleSizeDim2 + scaleOffset + halfBorderWidth;
			str_top = d2Top + dx + scaleSizeDim1 + halfBorderWidth;
			if (isBgBlack) str_top = d2Top + dx + halfBorderWidth;

			textRect.Location = new Point((int)str_left, (int)str_top);
			// An accepted label is recorded in listMeasuredRects for later overlap tests and
			// queued in listBatchText; the batch item receives the recorded entry's m_rectF by
			// reference.
			if (palette.m_bShowMinValueLegendLabel)
			{
				listMeasuredRects.Add(new LegendBoxTextItem(textLegendItem, textRect, false));
				listBatchText.Add(new RD.BatchTextDrawItem(legendBoxSurfaces, null, textLegendItem, new RD.PointFloat(str_left, str_top), valueFont, textColor, RD.Alignment.TopLeft, RD.Alignment.BottomCenter, 0, ref listMeasuredRects[listMeasuredRects.Count - 1].m_rectF));
			}

			// Remaining steps: each pass draws bar contourIndex, an optional separator, and the
			// label for the boundary between this bar and the previous one.
			for (int contourIndex = 1; contourIndex < countPaletteSteps; contourIndex++)
			{
				// Bar height is this step's value span scaled to pixels, with the carried fraction
				// added as described above.
				barHeightDouble = ps[contourIndex].m_dMaxValue - ps[contourIndex - 1].m_dMaxValue;

				double heightdouble = barHeightDouble * paletteListHeight / maxToMinHeight;
				barHeight = (int)heightdouble;
				heightdouble -= barHeight;
				error1d += heightdouble;
				if (1 <= error1d)
				{
					barHeight++;
					error1d--;
				}

				if (!isBgBlack)
				{
					d2Top1 -= barHeight;
				}
				d2DrawTop = d2Top + d2Top1;
				r1 = new Rectangle((int)d2DrawLeft, (int)d2DrawTop, (int)scaleSizeDim2, barHeight);

				// The previous Fill is disposed before creating this step's, since the separator
				// reused it.
				if (fillPaletteRange != null) fillPaletteRange.Dispose();
				fillPaletteRange = CreatePaletteRange(enumSurfaceFillingStyle, palette, ps, lineColor, contourIndex, false, isBgBlack);
				rect = new RectangleF(r1.X, r1.Y, r1.Width, r1.Height);
				if (ClipToInside(legendBox, ref rect,true))
				{
					Rectangle r1Clipped = new Rectangle((int)rect.X, (int)rect.Y, (int)rect.Width, (int)rect.Height);
					m_viewXY.m_clipRect2DFinal = r1Clipped;
					DrawPaletteRange(enumSurfaceFillingStyle, r1, fillPaletteRange, r1Clipped);

					RectangleF rectBefore = m_renderingXY.Get2D_GraphicsClippingRect_SELF();
					m_renderingXY.Set2D_GraphicsClippingRect_SELF(rect);
					DrawContours(series, d2DrawLeft, d2DrawTop + barHeight, width, height, scaleSizeDim2, barHeight - 1, ps, contourIndex, isBgBlack);
					m_renderingXY.Set2D_GraphicsClippingRect_SELF(rectBefore);
				}
				// Downward stacking moves past the bar now and past the separator slot at the end
				// of the pass; upward stacking moves over the separator slot before drawing it.
				if (isBgBlack)
				{
					d2Top1 += barHeight;
				}
				else
				{
					d2Top1 -= fLineScale;
				}
				d2DrawTop = d2Top + d2Top1;
				// No separator follows the last bar.
				if (0 < fLineScale && contourIndex < countPaletteSteps - 1)
				{
					r1 = new Rectangle((int)d2DrawLeft, (int)d2DrawTop, (int)scaleSizeDim2, (int)fLineScale);

					fillPaletteRange.m_color = GetLineColor(series, ps, contourIndex);
					fillPaletteRange.m_enumStyle = RectFillStyle.ColorOnly;
					fillPaletteRange.m_enumGradientFillType = GradientFill.Solid;
					rect = new RectangleF(r1.X, r1.Y, r1.Width, r1.Height);
					if (ClipToInside(legendBox, ref rect,true))
					{
						Rectangle r1_before = m_viewXY.m_clipRect2DFinal;
						m_viewXY.m_clipRect2DFinal = new Rectangle((int)rect.X, (int)rect.Y, (int)rect.Width, (int)rect.Height);
						DrawFillRectangle(r1, fillPaletteRange, true);
						m_viewXY.m_clipRect2DFinal = r1_before;
					}
				}
				d2DrawTop = d2Top + d2Top1;
				// first check if label will fit between current and next
				textLegendItem = LegendboxItemLabelProvider.GetLabel(series, palette, contourIndex - 1);
				textRect = m_measureStringWinforms(textLegendItem, valueFont);

				// The boundary label is placed at the edge shared with the previous bar, shifted
				// by half a separator width.
				if (!isBgBlack)
				{
					d2DrawTop += fLineScale + barHeight + fLineScale / 2;
				}
				else
				{
					d2DrawTop += -barHeight + fLineScale / 2;
				}

				textRect.Location = new Point((int)str_left, (int)d2DrawTop);

				// For each boundary but the last, the label is added only when LegendBoxHasItem
				// returns false for its rectangle against the recorded labels and the previous
				// step has its label enabled.
				if ((contourIndex < countPaletteSteps - 1) && (LegendBoxHasItem(listMeasuredRects, textRect) == false))
				{
					if (ps[contourIndex - 1].m_bShowLegendLabel)
					{
						listMeasuredRects.Add(new LegendBoxTextItem(textLegendItem, textRect, false));
						RD.BatchTextDrawItem item1 = new RD.BatchTextDrawItem(legendBoxSurfaces, null, textLegendItem, new RD.PointFloat(str_left, d2DrawTop), valueFont, textColor, RD.Alignment.TopLeft, RD.Alignment.BottomCenter, 0, ref listMeasuredRects[listMeasuredRects.Count - 1].m_rectF);

						item1.m_rectFTextMeasured = m_measureStringWinforms(textLegendItem, valueFont);

						listBatchText.Add(item1);
					}
				}
				else
				{
					// At the last boundary the label is also tested against where the final
					// maximum label will go, and kept only when neither test finds a hit; the
					// final label itself is added after the loop.
					if (contourIndex == countPaletteSteps - 1)
					{
						string finalLegendItem = LegendboxItemLabelProvider.GetLabel(series, palette, countPaletteSteps - 1);
						Rectangle finalTextRect = m_measureStringWinforms(finalLegendItem, valueFont);
						// Estimated final label position near the scale origin, shifted by half
						// the text height: down for downward stacking, up for upward stacking.
						float str_topTmp = d2Top + dx + scaleOffset;
						
						if (isBgBlack)
						{
							str_topTmp += finalTextRect.Height / 2f;
						}
						else
						{
							str_topTmp -= finalTextRect.Height / 2f;
						}

						finalTextRect.Location = new Point((int)str_left, (int)(str_topTmp));
						
						// label before the final one
						if (ps[contourIndex - 1].m_bShowLegendLabel)
						{
							// do not draw number over number
							if(LegendBoxHasItem(listMeasuredRects, textRect) == false)
							{
							// A one-item list lets LegendBoxHasItem test the boundary label
							// against the final label's rectangle.
							List<LegendBoxTextItem> listTempX2 = new List<LegendBoxTextItem>();
							listTempX2.Add(new LegendBoxTextItem(textLegendItem, textRect, false));

							if (LegendBoxHasItem( listTempX2, finalTextRect) == false)
							{
								listMeasuredRects.Add(new LegendBoxTextItem(textLegendItem, textRect, false));
								RD.BatchTextDrawItem item1 = new RD.BatchTextDrawItem(legendBoxSurfaces, null, textLegendItem, new RD.PointFloat(str_left, d2DrawTop), valueFont, textColor, RD.Alignment.TopLeft, RD.Alignment.BottomCenter, 0, ref listMeasuredRects[listMeasuredRects.Count - 1].m_rectF);

								item1.m_rectFTextMeasured = m_measureStringWinforms(textLegendItem, valueFont);

								listBatchText.Add(item1);
							}
							}
						}
					}
				}
				// Downward stacking skips the separator slot after the bar.
				if (isBgBlack)
				{
					d2Top1 += fLineScale;
				}
			}
			// Upward stacking: the last rectangle built is the top bar, so its Y becomes the frame
			// top and the final label position. Downward stacking: its bottom becomes the frame
			// bottom and the final label position.
			if (!isBgBlack)
			{
				d2OriginalTop = r1.Y;
				d2DrawTop = d2OriginalTop;
			}
			else
			{
				d2OriginalTop += halfBorderWidth;
				d2ScaleBottom = r1.Y + r1.Height;
				d2DrawTop = d2ScaleBottom;
			}

			// The maximum-value label is added without an overlap test, so it wins over the
			// boundary labels tested against it.
			if (ps[countPaletteSteps - 1].m_bShowLegendLabel)
			{
				textLegendItem = LegendboxItemLabelProvider.GetLabel(series, palette, countPaletteSteps - 1);
				textRect = m_measureStringWinforms(textLegendItem, valueFont);
				listMeasuredRects.Add(new LegendBoxTextItem(textLegendItem, Rectangle.Empty, false));
				RD.BatchTextDrawItem item = new RD.BatchTextDrawItem(legendBoxSurfaces, null, textLegendItem, new RD.PointFloat(str_left, d2DrawTop), valueFont, textColor, RD.Alignment.TopLeft,RD.Alignment.BottomCenter, 0, ref listMeasuredRects[listMeasuredRects.Count - 1].m_rectF);

				item.m_rectFTextMeasured = m_measureStringWinforms(textLegendItem, valueFont);

				listBatchText.Add(item);
			}
			// Frame around the bars, pushed out by half the border width on each side.
			float scaleTop = d2OriginalTop - halfBorderWidth / 2;
			float scaleLeft = d2DrawLeft - halfBorderWidth / 2;
			float scaleRight = d2DrawLeft + scaleSizeDim2 + halfBorderWidth / 2;
			float scaleBottom = d2ScaleBottom + halfBorderWidth / 2;

			rect = new RectangleF(scaleLeft, scaleTop, scaleRight - scaleLeft + 1, scaleBottom - scaleTop + 1);
			
			if (ClipToInside(legendBox, ref rect,true))
			{

				// Frame pen: the scale border color and width, solid, with no antialiasing;
				// disposed after drawing.
				LineStyle lineStyleContour = new LineStyle(null);
				lineStyleContour.m_color = legendBoxSurfaces.m_scaleBorderColor;
				lineStyleContour.m_fWidth = halfBorderWidth;
				lineStyleContour.m_enumPattern = LinePattern.Solid;
				lineStyleContour.m_enumAntiAliasing = LineAntialias.None;
				lineStyleContour.m_enumCaps = LineCaps.Default;

				RectangleF rect1 = m_renderingXY.Get2D_GraphicsClippingRect_SELF();
				m_renderingXY.Set2D_GraphicsClippingRect_SELF(rect);
				// The eight points pair into top, right, bottom and left edges; the horizontal
				// edges reach half a border width past the sides so the corners are covered.
				m_renderingXY.DrawLine2D(m_renderingXY.GetDirectXContent(new PointFloat[] { new PointFloat(scaleLeft - halfBorderWidth / 2, scaleTop), new PointFloat(scaleRight + halfBorderWidth / 2, scaleTop), new PointFloat(scaleRight, scaleTop), new PointFloat(scaleRight, scaleBottom), new PointFloat(scaleLeft - halfBorderWidth / 2, scaleBottom), new PointFloat(scaleRight + halfBorderWidth / 2, scaleBottom), new PointFloat(scaleLeft, scaleBottom), new PointFloat(scaleLeft, scaleTop) }, true, lineStyleContour, false), true);
				m_renderingXY.Set2D_GraphicsClippingRect_SELF(rect1);


				lineStyleContour.Dispose();
			}
			// Releases the last Fill whether or not anything was drawn.
			if (fillPaletteRange != null) fillPaletteRange.Dispose();
		}


		/// <summary>
		/// Builds wireframe line content for series types that have a wireframe setting and draws
		/// each piece; other object types and wireframe None draw nothing. d2Top is the bar's
		/// bottom edge, colorRectHeight its height, and d2GridWidth and d2GridHeight the line
		/// spacing.
		/// </summary>
		private void DrawContours(object series, float d2Left, float d2Top, float d2GridWidth, float d2GridHeight, float d2GridsizeWidth0, float colorRectHeight, List<PaletteStep> ps, int colorIndex, bool isBlackBg)
		{
			List<DirectXContent> dxc = null;

			if (series is SurfaceGridSeries3D)
			{
				SurfaceGridSeries3D temp = series as SurfaceGridSeries3D;
				{
					if (temp.m_wireframeType != SurfaceWireframeType3D.None)
					{
						dxc = MakeDirectContentFor3DWireFrame(d2Left, d2Top, d2GridsizeWidth0, colorRectHeight, temp.m_lineStyleWireframe, temp.m_wireframeType, ps, colorIndex, d2GridWidth, d2GridHeight, temp.m_palette.m_type == PaletteType.Gradient, isBlackBg);
					}
				}
			}
			else if (series is SurfaceMeshSeries3D)
			{
				SurfaceMeshSeries3D temp = series as SurfaceMeshSeries3D;
				{
					if (temp.m_wireframeType != SurfaceWireframeType3D.None)
					{
						dxc = MakeDirectContentFor3DWireFrame(d2Left, d2Top, d2GridsizeWidth0, colorRectHeight, temp.m_lineStyleWireframe, temp.m_wireframeType, ps, colorIndex, d2GridWidth, d2GridHeight, temp.m_palette.m_type == PaletteType.Gradient, isBlackBg);
					}
				}
			}
			else if (series is WaterfallSeries3D)
			{
				WaterfallSeries3D temp = series as WaterfallSeries3D;
				{
					if (temp.m_wireframeStyle != WaterfallWireframeType.None)
					{
						// The waterfall overload takes the grid size twice, as spacing and as its
						// dx and dy arguments.
						dxc = MakeDirectContentFor3DWireFrame(d2Left, d2Top, d2GridsizeWidth0, colorRectHeight, d2GridWidth, d2GridHeight, temp.m_lineStyleWireframe, temp.m_wireframeStyle, ps, colorIndex,
																d2GridWidth, d2GridHeight, temp.m_palette.m_type == PaletteType.Gradient, isBlackBg);
					}
				}
			}
			else if (series is IntensitySeriesBase)
			{
				IntensitySeriesBase temp = series as IntensitySeriesBase;
				{
					if (temp.m_wireframeType != IntensityWireframeType.None)
					{
						// Intensity wireframe types are mapped onto the surface wireframe
						// enumeration so they share the surface builder.
						dxc = MakeDirectContentFor3DWireFrame(d2Left, d2Top, d2GridsizeWidth0, colorRectHeight, temp.m_lineStyleWireframe, ExtensionsClass.ToSurfaceWireframeType3D(temp.m_wireframeType), ps, colorIndex, d2GridWidth, d2GridHeight, temp.m_palette.m_type == PaletteType.Gradient, isBlackBg);
					}
				}
			}
			if (dxc != null)
			{
				foreach (DirectXContent cnt in dxc)
				{
					m_renderingXY.DrawLine2D(cnt, true);
				}
			}

		}

		/// <summary>
		/// Does nothing unless the legend box shows checkboxes. The box is checked when the series
		/// is visible; square bounds of side DrawBoxWidth are stored on the legend checkbox of 3D
		/// and XY series, and for any other object the box is drawn unchecked with no bounds
		/// stored.
		/// </summary>
		private void DrawCheckBox(object series, int d2Left, int d2Top, int chx, LegendBoxBase legendBox)
		{
			if (legendBox.m_bShowCheckboxes)
			{
				bool visi = false;
				int newLeft = d2Left;
				int newTop = d2Top;
				if (series is SeriesBase3D)
				{
					visi = (series as SeriesBase3D).m_bVisible;
					(series as SeriesBase3D).m_legendCheckBox.Bounds = new Rectangle(newLeft, newTop, legendBox.DrawBoxWidth, legendBox.DrawBoxWidth);
				}
				else if (series is SeriesBaseXY)
				{
					visi = (series as SeriesBaseXY).m_bVisible;
					(series as SeriesBaseXY).m_legendCheckBox.Bounds = new Rectangle(newLeft, newTop, legendBox.DrawBoxWidth, legendBox.DrawBoxWidth);
				}

				float checkBoxSize = legendBox.DrawBoxWidth;
				RectangleF rect = new RectangleF(newLeft, newTop, checkBoxSize, checkBoxSize);
				
				if (ClipToInside(legendBox, ref rect,true))
				{
					RectangleF surf = m_renderingXY.Get2D_GraphicsClippingRect_SELF();
					m_renderingXY.Set2D_GraphicsClippingRect_SELF(rect);
					m_renderingXY.DrawLegendBoxCheckbox(newLeft, newTop,
						legendBox.DrawBoxWidth, legendBox.DrawBoxHeight, visi,
						legendBox.m_colorCheckBox, legendBox.m_colorCheckMark);
					m_renderingXY.Set2D_GraphicsClippingRect_SELF(surf);
				}
			}
		}

		/// <summary>
		/// Makes a private copy of the wireframe line style (color, pattern, width, default caps),
		/// takes the step color when paletted by Y, and dispatches to the dot or line builders; the
		/// copy is disposed before the list is returned, which is null for None.
		/// </summary>
		private List<DirectXContent> MakeDirectContentFor3DWireFrame(float d2Left, float d2Top, float d2ColorRectWidth, float d2ColorRectHeight, LineStyle ls, SurfaceWireframeType3D wireframeType,
			List<PaletteStep> ps, int colorIndex,
												float d2GridWidth, float d2GridHeight, bool gradientPalette, bool isBlackBg)
		{


			LineStyle wireframe_ls = new LineStyle(null);
			wireframe_ls.m_color = ls.m_color;
			wireframe_ls.m_enumPattern = ls.m_enumPattern;
			wireframe_ls.m_enumCaps = LineCaps.Default;
			wireframe_ls.m_fWidth = ls.m_fWidth;
			// When colorIndex is past the last step the copied line color is kept.
			if (wireframeType == SurfaceWireframeType3D.WireframePalettedByY)
			{
				if (colorIndex < ps.Count)
					wireframe_ls.m_color = ps[colorIndex].m_color;
			}

			List<DirectXContent> dxc = null;
			switch (wireframeType)
			{
				case SurfaceWireframeType3D.Dots:
					// Dot builders receive the bar's top edge (bottom minus height) and a width
					// reduced by half the grid spacing.
					dxc = MakeDirectContentForDots(false, d2Left, d2Top - d2ColorRectHeight, d2GridWidth, d2GridHeight, d2ColorRectWidth - d2GridWidth / 2f, d2ColorRectHeight, wireframeType, wireframe_ls.m_color, ps, colorIndex, false, isBlackBg);
					break;
				case SurfaceWireframeType3D.DotsPalettedByY:
				case SurfaceWireframeType3D.DotsPalettedByValue:
					dxc = MakeDirectContentForDots(false, d2Left, d2Top - d2ColorRectHeight, d2GridWidth, d2GridHeight, d2ColorRectWidth - d2GridWidth / 2f, d2ColorRectHeight, wireframeType, wireframe_ls.m_color, ps, colorIndex, gradientPalette, isBlackBg);
					break;
				case SurfaceWireframeType3D.DotsSourcePointColored:
					dxc = MakeDirectContentForDots_Source(false, d2Left, d2Top - d2ColorRectHeight, d2ColorRectWidth - d2GridWidth / 2f, d2ColorRectHeight, d2GridWidth, d2GridHeight);
					break;
				case SurfaceWireframeType3D.Wireframe:
				case SurfaceWireframeType3D.WireframePalettedByY:
				case SurfaceWireframeType3D.WireframePalettedByValue:
					dxc = MakeDirectContentForWireFrame(d2Left, d2Top, d2ColorRectWidth, d2ColorRectHeight, d2GridWidth, d2GridHeight, wireframeType, ps, colorIndex, wireframe_ls, gradientPalette, isBlackBg);
					break;
				case SurfaceWireframeType3D.WireframeSourcePointColored:
					dxc = MakeDirectContentForWireFrame_Source(d2Left, d2Top, d2ColorRectWidth, d2ColorRectHeight, d2GridWidth, d2GridHeight, wireframeType, wireframe_ls);
					break;
				case SurfaceWireframeType3D.None:
					break;

			}

			wireframe_ls.Dispose();

			return dxc;
		}


		/// <summary>
		/// Waterfall counterpart: only Wireframe, WireframePalettedByY and
		/// WireframeSourcePointColored produce content, translated to the surface values and passed
		/// to the same builders; any other value returns null.
		/// </summary>
		private List<DirectXContent> MakeDirectContentFor3DWireFrame(float d2Left, float d2Top, float d2ColorRectWidth, float d2ColorRectHeight, float d2GridWidth, float d2GridHeight, LineStyle ls, WaterfallWireframeType wireframeType,
	List<PaletteStep> ps, int colorIndex,
	float dx, float dy,
	  bool gradientPalette, bool isBlackBg)
		{


			LineStyle wireframe_ls = new LineStyle(null);
			wireframe_ls.m_color = ls.m_color;
			wireframe_ls.m_enumPattern = ls.m_enumPattern;
			wireframe_ls.m_enumCaps = LineCaps.Default;
			wireframe_ls.m_fWidth = ls.m_fWidth;
			if (wireframeType == WaterfallWireframeType.WireframePalettedByY)
			{
				wireframe_ls.m_color = ps[colorIndex].m_color;
			}

			List<DirectXContent> dxc = null;
			switch (wireframeType)
			{
				case WaterfallWireframeType.Wireframe:
				case WaterfallWireframeType.WireframePalettedByY:
					dxc = MakeDirectContentForWireFrame(d2Left, d2Top, d2ColorRectWidth, d2ColorRectHeight,
						d2GridWidth, d2GridHeight, (wireframeType == WaterfallWireframeType.WireframePalettedByY) ? SurfaceWireframeType3D.WireframePalettedByY : SurfaceWireframeType3D.Wireframe, ps, colorIndex, wireframe_ls, gradientPalette, isBlackBg);
					break;
				case WaterfallWireframeType.WireframeSourcePointColored:
					dxc = MakeDirectContentForWireFrame_Source(d2Left, d2Top, d2ColorRectWidth, d2ColorRectHeight, d2GridWidth, d2GridHeight, SurfaceWireframeType3D.WireframeSourcePointColored, wireframe_ls);
					break;

			}
			wireframe_ls.Dispose();

			return dxc;
		}


		/// <summary>
		/// Builds a grid of 2D line segments over a bar: vertical lines every stepX from the left,
		/// horizontal lines every stepY upward from one pixel above d2Top, the bar's bottom. Plain
		/// Wireframe uses the style color with no gradient; paletted types use the step color, and
		/// with a gradient palette each segment blends from the previous step's color to this
		/// step's.
		/// </summary>
		private List<DirectXContent> MakeDirectContentForWireFrame(float d2Left, float d2Top, float d2Width, float d2Height, float stepX, float stepY,
		SurfaceWireframeType3D wireframeType, List<PaletteStep> ps,
													int colorIndex, LineStyle ls, bool gradientPalette, bool isBlackBg)
		{
			List<DirectXContent> dxc = new List<DirectXContent>();
			Color actualColor = ps[colorIndex].m_color;
			Color previousColor = (1 <= colorIndex) ? ps[colorIndex - 1].m_color : actualColor;
			double endRGBA = 0;
			// Number of stepY rows in the bar, turning a row index into a gradient percentage:
			// height 20 and stepY 5 give 4, so rows get 0, 25, 50 and 75 percent.
			double lineHeightDouble = d2Height / stepY;

			Color temp;
			if (wireframeType == SurfaceWireframeType3D.Wireframe)
			{
				gradientPalette = false;
				actualColor = ls.m_color;
			} else 
			if (wireframeType == SurfaceWireframeType3D.WireframePalettedByY || wireframeType == SurfaceWireframeType3D.WireframePalettedByValue)
				{
					// The step color is written into the passed style, which supplies the color
					// for the non-gradient lines.
					ls.m_color = actualColor;
					// Downward stacking swaps the two ends so the blend runs in the opposite
					// vertical direction.
					if(isBlackBg)
					{
					temp = Color.FromArgb(actualColor.ToArgb());
					actualColor = previousColor;
					previousColor = temp;
				}
			}

			PointFloat[] pointFloat = new PointFloat[2];
			// Lines start one pixel above the given bottom edge.
			d2Top--;
			float stepYOriginal = stepY;

			for (float xPixel = d2Left; xPixel < d2Left + d2Width; xPixel += stepX)
			{
				if (gradientPalette)
				{
					endRGBA = 0;

					// A row taller than the bar is shrunk to the bar height; stepY is restored
					// before the horizontal lines.
					if (d2Height < stepY)
					{
						stepY = d2Height;
					}
					bool first = true;
					for (float yPix = d2Top; d2Top - d2Height < yPix && first != false; yPix -= stepY)
					{
						// The last vertical segment is pulled up so it ends exactly at the bar's
						// top, and setting first to false ends the row loop after it.
						if (yPix - stepY < d2Top - d2Height)
						{
							yPix = d2Top - d2Height + stepY;
							first = false;
						}

						double endRGBARectF = 100 * endRGBA / lineHeightDouble;
						pointFloat[0] = new PointFloat(xPixel, yPix);
						pointFloat[1] = new PointFloat(xPixel, yPix - stepY);

						LineStyle lsTmp = new LineStyle(null);
						lsTmp.m_color = ExtensionsClass.CalculateGradient(previousColor, actualColor, endRGBARectF );
						lsTmp.m_enumAntiAliasing = ls.m_enumAntiAliasing;
						lsTmp.m_enumCaps = ls.m_enumCaps;
						lsTmp.m_enumPattern = ls.m_enumPattern;
						lsTmp.m_fWidth = ls.m_fWidth;
						lsTmp.m_iPatternScale = ls.m_iPatternScale;
						dxc.Add(m_renderingXY.GetDirectXContent(pointFloat, true, lsTmp, false));
						endRGBA += 1;
						lsTmp.Dispose();
					}
				}
				else
				{
					pointFloat[0] = new PointFloat(xPixel, d2Top);
					pointFloat[1] = new PointFloat(xPixel, d2Top - d2Height);

					dxc.Add(m_renderingXY.GetDirectXContent(pointFloat, true, ls, false));
				}
			}

			endRGBA = 0;
			stepY = stepYOriginal;
			// Horizontal lines use the same row index for their gradient percentage, so each
			// matches the vertical segment starting at its height.
			for (float yLine = d2Top; d2Top - d2Height < yLine; yLine -= stepY)
			{
				LineStyle lsTmp = new LineStyle(null);
				lsTmp.m_enumAntiAliasing = ls.m_enumAntiAliasing;
				lsTmp.m_enumCaps = ls.m_enumCaps;
				lsTmp.m_enumPattern = ls.m_enumPattern;
				lsTmp.m_fWidth = ls.m_fWidth;
				lsTmp.m_iPatternScale = ls.m_iPatternScale;
				pointFloat[0] = new PointFloat(d2Left, yLine);
				pointFloat[1] = new PointFloat(d2Left + d2Width, yLine);
				if (gradientPalette)
				{
					double endRGBARectF = 100 * endRGBA / lineHeightDouble;
					lsTmp.m_color = ExtensionsClass.CalculateGradient(previousColor, actualColor, endRGBARectF );
				
					dxc.Add(m_renderingXY.GetDirectXContent(pointFloat, true, lsTmp, false));

					endRGBA++;
				}
				else
				{
					lsTmp.m_color = ls.m_color;
					dxc.Add(m_renderingXY.GetDirectXContent(pointFloat, true, lsTmp, false));
				}

				lsTmp.Dispose();
			}

			return dxc;
		}


		/// <summary>
		/// Source-point-colored variant: colors come from the colorRangeRed table spread evenly
		/// across the bar's width, not from the palette. stepColor is the width of one span between
		/// neighbouring table colors; e.g. width 60 and 4 entries give 20, and a line interpolates
		/// between its span's two colors by its position inside the span.
		/// </summary>
		private List<DirectXContent> MakeDirectContentForWireFrame_Source(float d2Left, float d2Top, float d2Width, float d2Height, float stepX, float stepY,
			SurfaceWireframeType3D wireframeType, LineStyle ls)
		{
			List<DirectXContent> dcx = new List<DirectXContent>();

			Color colorOuter0 = Color.Red;
			Color colorOuter1 = Color.Violet;

			PointFloat[] pointFloat = new PointFloat[2];
			d2Top--;

			int colorCount = colorRangeRed.Length;
			float stepColor = d2Width / (colorCount - 1);
			float colorRangeXphase0 = d2Left;
			int stepIndex = 0;
			for (float xPix = d2Left; xPix < d2Left + d2Width; xPix += stepX)
			{
				// Moves to the next span once x passes the current one's end; this advances at
				// most one span per line.
				if (colorRangeXphase0 + stepColor < xPix)
				{
					colorRangeXphase0 += stepColor;
					stepIndex++;
				}

				double endRGBARectF = (xPix - colorRangeXphase0) / stepColor * 100f;

				colorOuter0 = colorRangeRed[stepIndex];
				colorOuter1 = colorRangeRed[stepIndex + 1];

				pointFloat[0] = new PointFloat(xPix, d2Top);
				pointFloat[1] = new PointFloat(xPix, d2Top - d2Height);

				LineStyle lsTmp = new LineStyle(null);
				lsTmp.m_color = ExtensionsClass.CalculateGradient(colorOuter0, colorOuter1, endRGBARectF);
				lsTmp.m_enumAntiAliasing = ls.m_enumAntiAliasing;
				lsTmp.m_enumCaps = ls.m_enumCaps;
				lsTmp.m_enumPattern = ls.m_enumPattern;
				lsTmp.m_fWidth = ls.m_fWidth;
				lsTmp.m_iPatternScale = ls.m_iPatternScale;
				dcx.Add(m_renderingXY.GetDirectXContent(pointFloat, true, lsTmp, false));
				lsTmp.Dispose();
			}

			// Horizontal lines are split into stepX-long pieces so each takes the color at its
			// start; the last piece is moved back to end at the right edge.
			for (float zLine = d2Top; d2Top - d2Height < zLine; zLine -= stepY)
			{
				colorRangeXphase0 = d2Left;
				stepIndex = 0;
				for (float xPix = d2Left; xPix < d2Left + d2Width; xPix += stepX)
				{
					if (d2Left + d2Width < xPix + stepX)
					{
						xPix = d2Left + d2Width - stepX;
					}
					if (colorRangeXphase0 + stepColor < xPix)
					{
						colorRangeXphase0 += stepColor;
						stepIndex++;
					}

					double endRGBARectF = (xPix - colorRangeXphase0) / stepColor * 100f;
					colorOuter0 = colorRangeRed[stepIndex];
					colorOuter1 = colorRangeRed[stepIndex + 1];

					pointFloat[0] = new PointFloat(xPix, zLine);
					pointFloat[1] = new PointFloat(xPix + stepX, zLine);

					LineStyle lsTmp = new LineStyle(null);
					lsTmp.m_color = ExtensionsClass.CalculateGradient(colorOuter0, colorOuter1, endRGBARectF);
					lsTmp.m_enumAntiAliasing = ls.m_enumAntiAliasing;
					lsTmp.m_enumCaps = ls.m_enumCaps;
					lsTmp.m_enumPattern = ls.m_enumPattern;
					lsTmp.m_fWidth = ls.m_fWidth;
					lsTmp.m_iPatternScale = ls.m_iPatternScale;
					dcx.Add(m_renderingXY.GetDirectXContent(pointFloat, true, lsTmp, false));
					lsTmp.Dispose();
				}
			}

			return dcx;
		}

		/// <summary>
		/// For FromSurfacePoints the bar is split into colorRangeRed.Length - 1 equal columns, each
		/// a gradient between neighbouring table colors, overwriting the fill's colors; other
		/// styles draw the fill once over the whole rectangle.
		/// </summary>
		private void DrawPaletteRange(SurfaceFillStyle fillStyle, Rectangle rect, Fill fill, Rectangle clipRect)
		{
			if (fillStyle == SurfaceFillStyle.FromSurfacePoints)
			{
				float stepWidth = (float)rect.Width / (colorRangeRed.Length - 1);
				float left = rect.X;
				for (int colorIndex = 0; colorIndex < colorRangeRed.Length - 1; colorIndex++)
				{
					RectangleF stepRect = new RectangleF(left, rect.Y, stepWidth, rect.Height);
					fill.m_color = colorRangeRed[colorIndex];
					fill.m_colorGradient = colorRangeRed[colorIndex + 1];
					DrawFillRectangle(stepRect, fill, true);
					left += stepWidth;
				}
				return;
			}
			DrawFillRectangle(rect, fill, true);
		}
		#endregion

	}

}
