/*
 * Draws horizontal palette-scale legends for surface, waterfall and intensity series inside a
 * legend box, along with the wireframe samples, visibility checkboxes and text labels these
 * legends use. WMC splits the scale length into one coloured band per palette step, places
 * separators between the bands, queues value labels as batched text items and frames the scale
 * with a border. After each band is filled, XMC draws a sample of the series' wireframe or dot
 * style over it: it picks a DNC overload by series type, and that overload picks a dot, wireframe
 * or source-coloured builder. ZMC and CNC do the same dispatch with different geometry and an
 * extra flag. All drawing goes through m_rd, each element is first clipped to the legend box by
 * EZC, and the previous clip rect is restored after each clipped draw. Labels are collected in a
 * shared List<JD>, and YMC checks a new label's rectangle against their C rectangles for overlap.
 */
using A;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.WinForms.Charting.Series3D;
using Arction.WinForms.Charting.SeriesPolar;
using Arction.WinForms.Charting.SeriesXY;
using Arction.WinForms.Charting.Views;
using Arction.WinForms.Charting.Views.ViewXY;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Arction.WinForms.Charting
{
	public sealed partial class LightningChartUltimate : UserControl, IChartNode, JE, IDisposable
	{
		/// <summary>
		/// Draws one horizontal palette scale at position, shifted by offsetX/offsetY, and appends
		/// its value labels to labels and textItems for later batched drawing. Band widths are
		/// proportional to each step's value span, not equal, so the scale reads like a value axis.
		/// </summary>
		private void WMC(int offsetX, int offsetY, int labelOffset, object series, double contourLineWidth, Color baseColor, SurfaceFillStyle fillStyle, ValueRangePalette palette, LegendBoxBase legendBox, PointInt position, List<JD> labels, List<BatchTextDrawItem> textItems)
		{
			LegendBoxSurfaces legendBoxSurfaces = TMC(legendBox);
			// The separator width starts as contourLineWidth. For the four series types below it
			// becomes 0 when the series has no contour lines, so no gaps are reserved.
			float separatorWidth = (float)contourLineWidth;
			float borderWidth = legendBoxSurfaces.m_iScaleBorderWidth;
			float scaleLength = legendBoxSurfaces.m_iScaleSizeDim1;
			float scaleThickness = legendBoxSurfaces.m_iScaleSizeDim2;
			float x = position.X + borderWidth;
			float y = position.Y + borderWidth;
			Color valueColor = legendBox.m_colorSeriesValue;
			Font valueFont = legendBox.m_fontValueText;
			Size gridSize = legendBoxSurfaces.m_sizeGrid;
			float left = offsetX + x;
			float top = offsetY + y;
			if (series is WaterfallSeries3D)
			{
				separatorWidth = (float)((((WaterfallSeries3D)series).m_contourLineStyle == WaterfallContourLineType.None) ? 0.0 : contourLineWidth);
			}
			else if (series is SurfaceGridSeries3D)
			{
				separatorWidth = (float)((((SurfaceGridSeries3D)series).m_contourLineType == Arction.RenderingDefinitions.ContourLineType3D.None) ? 0.0 : contourLineWidth);
			}
			else if (series is SurfaceMeshSeries3D)
			{
				separatorWidth = (float)((((SurfaceMeshSeries3D)series).m_contourLineType == ContourLineType3D.None) ? 0.0 : contourLineWidth);
			}
			else if (series is IntensitySeriesBase)
			{
				separatorWidth = (float)((((IntensitySeriesBase)series).m_contourLineType == ContourLineTypeXY.None) ? 0.0 : contourLineWidth);
			}
			// Rounds to whole pixels, so 1.4 becomes 1 and 1.5 becomes 2. The float then holds an
			// integer, which keeps the pixel sums below exact.
			separatorWidth = (int)(separatorWidth + 0.5f);
			int stepCount = (palette.m_listSteps != null) ? palette.m_listSteps.Count : 0;
			// RFD rebuilds the cached lists NQ and OQ when either is missing or its count differs
			// from m_listSteps, so a palette changed since the last draw is not read stale. The
			// steps used below come from OQ.
			if (palette.NQ == null || palette.NQ.Count != stepCount || palette.OQ == null || palette.OQ.Count != stepCount)
			{
				palette.RFD();
			}
			List<PaletteStep> steps = palette.OQ;
			int count = steps.Count;
			// With no steps nothing is drawn, not even the border.
			if (count < 1)
			{
				return;
			}
			// These defaults of 1 stay in effect when m_listSteps is null or empty, and then no
			// separator space is deducted.
			double valueRange = 1.0;
			double pixelRange = legendBoxSurfaces.m_iScaleSizeDim1;
			double stepValue = 1.0;
			if (palette.m_listSteps != null && palette.m_listSteps.Count > 0)
			{
				// The value range runs from the palette minimum to the last step's maximum. Each
				// step reserves one separator, so a length of 200 with 4 steps and 2-pixel
				// separators leaves 192 pixels for the bands.
				valueRange = steps[count - 1].m_dMaxValue - palette.m_dMinValue;
				pixelRange -= (double)(count * separatorWidth);
				stepValue = Math.Abs(steps[0].m_dMaxValue - palette.m_dMinValue);
			}
			string text = "";
			Rectangle textRect = Rectangle.Empty;
			// If the separators fill or exceed the scale length, there is no room for bands and
			// nothing is drawn.
			if (pixelRange <= 0.0)
			{
				return;
			}
			// The first band width is pixelRange*stepValue/valueRange, truncated to whole pixels,
			// and the fraction is kept in remainder. Example: 192 pixels, minimum 0, first maximum
			// 25, last maximum 100 gives 48.0, so the width is 48 and remainder is 0.
			double remainder = pixelRange * stepValue / valueRange;
			int stepWidth = (int)remainder;
			remainder -= stepWidth;
			RectangleF rect = new RectangleF(left, top, stepWidth, scaleThickness);
			// One Fill is created per step and reused for that step's separator. It is disposed
			// before the next step's fill is created, and once more at the end.
			Fill fill = DSC(fillStyle, palette, steps, baseColor, 0, true, false);
			float gridWidth = gridSize.Width;
			float gridHeight = gridSize.Height;
			RectangleF clippedRect = rect;
			// EZC clips the band to the legend box and returns false if none of it is visible.
			// Otherwise VMC paints the fill, the wireframe sample is drawn under a clip limited to
			// the visible band, and the earlier clip is restored.
			if (EZC(legendBox, ref clippedRect, false))
			{
				VMC(fillStyle, rect, fill, clippedRect);
				RectangleF clipRect = m_rd.GetClipRect();
				m_rd.SetClipRect(clippedRect);
				XMC(series, left, top, gridWidth, gridHeight, stepWidth, scaleThickness, steps, 0);
				m_rd.SetClipRect(clipRect);
			}
			// The separator after the first band gets KNC's colour for step 0 as a plain solid
			// fill. It is drawn only if part of it survives clipping.
			if (separatorWidth > 0f)
			{
				rect = new RectangleF((int)(left + stepWidth), (int)top, separatorWidth, scaleThickness);
				fill.m_color = KNC(series, steps, 0);
				fill.m_enumGradientFillType = GradientFill.Solid;
				fill.m_enumStyle = RectFillStyle.ColorOnly;
				RectangleF separatorRect = new RectangleF(rect.X, rect.Y, rect.Width, rect.Height);
				if (EZC(legendBox, ref separatorRect, false))
				{
					EWC(rect, fill, true, separatorRect);
				}
			}
			// Labels sit below the scale, pushed down by labelOffset plus twice the border width.
			int labelPadding = legendBoxSurfaces.m_iScaleBorderWidth * 2;
			// Index -1 gives the minimum-value label, centred on the scale's left edge. If the
			// text is empty, textRect stays Empty and nothing is queued.
			text = global::A.WE.ZB(series, palette, -1);
			float labelX = 0f;
			float labelY = 0f;
			if (!string.IsNullOrEmpty(text))
			{
				textRect = BG(text, valueFont);
				labelX = left - textRect.Width / 2;
				labelY = offsetY + position.Y + labelOffset + scaleThickness + labelPadding;
				textRect.Location = new Point((int)labelX, (int)labelY);
				if (palette.m_bShowMinValueLegendLabel)
				{
					labels.Add(new JD(text, textRect, false));
					// The label's C field is passed by reference to the text item; YMC later tests
					// overlap against C.
					textItems.Add(new BatchTextDrawItem(legendBoxSurfaces, null, text, new PointFloat(labelX, labelY), valueFont, valueColor, Alignment.Far, Alignment.Far, 0.0, ref labels[labels.Count - 1].C));
				}
			}
			// x now holds the left edge of the next band relative to position, separator included.
			x += stepWidth + separatorWidth;
			for (int i = 1; i < count; i++)
			{
				// Each band's width comes from the span between consecutive step maxima.
				// Fractional pixels build up in remainder, and whenever it reaches 1 the band gets
				// one extra pixel. Example: three spans of 33.4 pixels give widths 33, 33 and 34
				// (remainder 0.4, 0.8, then 1.2 reduced to 0.2), so the total stays close to
				// pixelRange instead of drifting short.
				stepValue = steps[i].m_dMaxValue - steps[i - 1].m_dMaxValue;
				double exactWidth = stepValue * pixelRange / valueRange;
				stepWidth = (int)exactWidth;
				exactWidth -= stepWidth;
				remainder += exactWidth;
				if (1.0 <= remainder)
				{
					stepWidth++;
					remainder -= 1.0;
				}
				rect = new RectangleF(offsetX + x, top, stepWidth, scaleThickness);
				if (fill != null)
				{
					fill.Dispose();
				}
				fill = DSC(fillStyle, palette, steps, baseColor, i, true, false);
				clippedRect = rect;
				if (EZC(legendBox, ref clippedRect, false))
				{
					VMC(fillStyle, rect, fill, clippedRect);
					RectangleF stepClipRect = m_rd.GetClipRect();
					m_rd.SetClipRect(clippedRect);
					XMC(series, offsetX + x, top, gridWidth, gridHeight, stepWidth, scaleThickness, steps, i);
					m_rd.SetClipRect(stepClipRect);
				}
				// The label at the start of band i shows step i-1's boundary value and is centred
				// on that boundary.
				text = global::A.WE.ZB(series, palette, i - 1);
				textRect = BG(text, valueFont);
				labelX = offsetX + x - textRect.Width / 2;
				labelY = offsetY + position.Y + labelOffset + scaleThickness + labelPadding;
				textRect.Location = new Point((int)labelX, (int)labelY);
				// A label at an inner boundary is queued only when it overlaps no label already in
				// the list and step i-1 allows its label. An overlapping label is simply dropped.
				if (i < count - 1 && !YMC(labels, textRect))
				{
					if (steps[i - 1].m_bShowLegendLabel)
					{
						labels.Add(new JD(text, textRect, false));
						textItems.Add(new BatchTextDrawItem(legendBoxSurfaces, null, text, new PointFloat(labelX, labelY), valueFont, valueColor, Alignment.Far, Alignment.Far, 0.0, ref labels[labels.Count - 1].C));
					}
				}
				else if (i == count - 1)
				{
					string lastText = global::A.WE.ZB(series, palette, count - 1);
					Rectangle lastRect = BG(lastText, valueFont);
					lastRect.Location = new Point((int)(labelX + stepWidth + separatorWidth), (int)labelY);
					if (steps[i - 1].m_bShowLegendLabel && !YMC(labels, textRect))
					{
						if (!YMC(new List<JD>
						{
							new JD(text, textRect, false)
						}, lastRect))
						{
							labels.Add(new JD(text, textRect, false));
							textItems.Add(new BatchTextDrawItem(legendBoxSurfaces, null, text, new PointFloat(labelX, labelY), valueFont, valueColor, Alignment.Far, Alignment.Far, 0.0, ref labels[labels.Count - 1].C));
						}
					}
				}
				// Separators between bands are drawn here. The separator after the last band is
				// drawn after the loop.
				if (separatorWidth > 0f && i < count - 1)
				{
					rect = new RectangleF((int)(offsetX + x + stepWidth), (int)top, separatorWidth, scaleThickness);
					fill.m_color = KNC(series, steps, i);
					fill.m_enumStyle = RectFillStyle.ColorOnly;
					fill.m_enumGradientFillType = GradientFill.Solid;
					RectangleF separatorRect = new RectangleF(rect.X, rect.Y, rect.Width, rect.Height);
					if (EZC(legendBox, ref separatorRect, false))
					{
						EWC(rect, fill, true, separatorRect);
					}
				}
				x += stepWidth + separatorWidth;
			}
			if (separatorWidth > 0f && 0 < count)
			{
				// x is now past the last band and its separator, so x - separatorWidth is the last
				// band's right edge. This closing separator takes the last step's colour.
				rect = new RectangleF((int)(offsetX + x - separatorWidth), (int)top, separatorWidth, scaleThickness);
				fill.m_color = KNC(series, steps, count - 1);
				fill.m_enumStyle = RectFillStyle.ColorOnly;
				fill.m_enumGradientFillType = GradientFill.Solid;
				RectangleF separatorRect = new RectangleF(rect.X, rect.Y, rect.Width, rect.Height);
				if (EZC(legendBox, ref separatorRect, false))
				{
					EWC(rect, fill, true, separatorRect);
				}
			}
			// The final maximum label is centred on the scale's end and added before any overlap
			// check, with Rectangle.Empty as its starting C.
			if (steps[count - 1].m_bShowLegendLabel)
			{
				text = global::A.WE.ZB(series, palette, count - 1);
				textRect = BG(text, valueFont);
				labels.Add(new JD(text, Rectangle.Empty, false));
				int lastLabelX = (int)(offsetX + x - textRect.Width / 2);
				int lastLabelY = (int)(offsetY + position.Y + labelOffset + scaleThickness + labelPadding);
				textItems.Add(new BatchTextDrawItem(legendBoxSurfaces, null, text, new PointFloat(lastLabelX, lastLabelY), valueFont, valueColor, Alignment.Far, Alignment.Far, 0.0, ref labels[labels.Count - 1].C));
				RectangleF lastLabelRect = textRect;
				lastLabelRect.X += lastLabelX;
				lastLabelRect.Y += lastLabelY;
				// Walks the earlier text items backwards and removes each one whose measured rect
				// meets the final label, stopping at the first that does not. If index 0 also
				// overlaps, the final label (index 1 by then) is removed instead, so the first
				// item survives. Example: [min, a, b, max] with all four overlapping ends as
				// [min]. labels is trimmed at the same indices so the two lists stay paired.
				for (int j = textItems.Count - 2; j >= 0; j--)
				{
					RectangleF measuredRect = textItems[j].m_rectFTextMeasured;
					if (!lastLabelRect.IntersectsWith(measuredRect))
					{
						break;
					}
					if (j == 0)
					{
						textItems.RemoveAt(j + 1);
						labels.RemoveAt(j + 1);
						break;
					}
					textItems.RemoveAt(j);
					labels.RemoveAt(j);
				}
			}
			// The border lines run half a border width outside the scale. The top and bottom edges
			// reach a further half width past the side edges, so the corners are filled.
			float borderLeft = left - borderWidth / 2f;
			float borderTop = top - borderWidth / 2f;
			float borderRight = offsetX + x + borderWidth / 2f;
			float borderBottom = top + scaleThickness + borderWidth / 2f;
			// The clip covers the scale plus one full border width on every side, and it uses
			// scaleLength rather than the accumulated x.
			rect = new RectangleF(left - borderWidth, top - borderWidth, scaleLength + borderWidth * 2f, scaleThickness + borderWidth * 2f);
			if (EZC(legendBox, ref rect, false))
			{
				RectangleF borderClipRect = m_rd.GetClipRect();
				object lineData = m_rd.MakeLineDrawData(new PointFloat[]
				{
					new PointFloat(borderLeft - borderWidth / 2f, borderTop),
					new PointFloat(borderRight + borderWidth / 2f, borderTop),
					new PointFloat(borderRight, borderTop),
					new PointFloat(borderRight, borderBottom),
					new PointFloat(borderLeft - borderWidth / 2f, borderBottom),
					new PointFloat(borderRight + borderWidth / 2f, borderBottom),
					new PointFloat(borderLeft, borderBottom),
					new PointFloat(borderLeft, borderTop)
				}, true, borderWidth, ~LinePattern.None, 1, LineAntialias.None, legendBoxSurfaces.m_scaleBorderColor.ToArgb(), LineJointMitering.Sharp, true, false);
				m_rd.SetClipRect(rect);
				m_rd.DrawWithDrawData(lineData);
				DrawData.Dispose(lineData);
				m_rd.SetClipRect(borderClipRect);
			}
			// Disposes the fill left over from the last step.
			if (fill != null)
			{
				fill.Dispose();
			}
		}

		/// <summary>
		/// Draws a sample of the series' wireframe or dot style over one band of a horizontal
		/// scale, inside the clip set by the caller. Draw data is produced only for the four listed
		/// series types, and only when their wireframe setting is not None. The pieces are merged
		/// into one draw call, and the merged data is disposed afterwards.
		/// </summary>
		private void XMC(object series, float left, float top, float gridWidth, float gridHeight, float width, float height, List<PaletteStep> steps, int stepIndex)
		{
			List<object> drawDataList = null;
			if (series is SurfaceGridSeries3D)
			{
				SurfaceGridSeries3D surfaceGridSeries3D = series as SurfaceGridSeries3D;
				if (surfaceGridSeries3D.m_wireframeType != SurfaceWireframeType3D.None)
				{
					drawDataList = DNC(left, top, width, height, gridWidth, gridHeight, surfaceGridSeries3D.m_lineStyleWireframe, surfaceGridSeries3D.m_wireframeType, steps, stepIndex, surfaceGridSeries3D.m_palette.m_type == PaletteType.Gradient);
				}
			}
			else if (series is SurfaceMeshSeries3D)
			{
				SurfaceMeshSeries3D surfaceMeshSeries3D = series as SurfaceMeshSeries3D;
				if (surfaceMeshSeries3D.m_wireframeType != SurfaceWireframeType3D.None)
				{
					drawDataList = DNC(left, top, width, height, gridWidth, gridHeight, surfaceMeshSeries3D.m_lineStyleWireframe, surfaceMeshSeries3D.m_wireframeType, steps, stepIndex, surfaceMeshSeries3D.m_palette.m_type == PaletteType.Gradient);
				}
			}
			else if (series is WaterfallSeries3D)
			{
				WaterfallSeries3D waterfallSeries3D = series as WaterfallSeries3D;
				if (waterfallSeries3D.m_wireframeStyle != WaterfallWireframeType.None)
				{
					drawDataList = DNC(left, top, width, height, gridWidth, gridHeight, waterfallSeries3D.m_lineStyleWireframe, waterfallSeries3D.m_wireframeStyle, steps, stepIndex, waterfallSeries3D.m_palette.m_type == PaletteType.Gradient);
				}
			}
			else if (series is IntensitySeriesBase)
			{
				IntensitySeriesBase intensitySeriesBase = series as IntensitySeriesBase;
				if (intensitySeriesBase.m_wireframeType != SurfaceWireframeType.None)
				{
					drawDataList = DNC(left, top, width, height, gridWidth, gridHeight, intensitySeriesBase.m_lineStyleWireframe, ExtensionsClass.DC(intensitySeriesBase.m_wireframeType), steps, stepIndex, intensitySeriesBase.m_palette.m_type == PaletteType.Gradient);
				}
			}
			if (drawDataList != null)
			{
				object combined = m_rd.CombineDrawData(drawDataList, false, true);
				m_rd.DrawWithDrawData(combined);
				DrawData.Dispose(combined);
			}
		}

		/// <summary>
		/// Returns true as soon as rect intersects any label's C rectangle, and false for an empty
		/// list.
		/// </summary>
		private bool YMC(List<JD> labels, Rectangle rect)
		{
			foreach (JD label in labels)
			{
				if (label.C.IntersectsWith(rect))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Same dispatch as XMC, but it builds the draw data through CNC and forwards option. For
		/// waterfall series the CNC overload receives the grid size twice, once as
		/// gridWidth/gridHeight and once in the spare positions.
		/// </summary>
		private void ZMC(object series, float left, float top, float gridWidth, float gridHeight, float width, float height, List<PaletteStep> steps, int stepIndex, bool option)
		{
			List<object> drawDataList = null;
			if (series is SurfaceGridSeries3D)
			{
				SurfaceGridSeries3D surfaceGridSeries3D = series as SurfaceGridSeries3D;
				if (surfaceGridSeries3D.m_wireframeType != SurfaceWireframeType3D.None)
				{
					drawDataList = CNC(left, top, width, height, surfaceGridSeries3D.m_lineStyleWireframe, surfaceGridSeries3D.m_wireframeType, steps, stepIndex, gridWidth, gridHeight, surfaceGridSeries3D.m_palette.m_type == PaletteType.Gradient, option);
				}
			}
			else if (series is SurfaceMeshSeries3D)
			{
				SurfaceMeshSeries3D surfaceMeshSeries3D = series as SurfaceMeshSeries3D;
				if (surfaceMeshSeries3D.m_wireframeType != SurfaceWireframeType3D.None)
				{
					drawDataList = CNC(left, top, width, height, surfaceMeshSeries3D.m_lineStyleWireframe, surfaceMeshSeries3D.m_wireframeType, steps, stepIndex, gridWidth, gridHeight, surfaceMeshSeries3D.m_palette.m_type == PaletteType.Gradient, option);
				}
			}
			else if (series is WaterfallSeries3D)
			{
				WaterfallSeries3D waterfallSeries3D = series as WaterfallSeries3D;
				if (waterfallSeries3D.m_wireframeStyle != WaterfallWireframeType.None)
				{
					drawDataList = CNC(left, top, width, height, gridWidth, gridHeight, waterfallSeries3D.m_lineStyleWireframe, waterfallSeries3D.m_wireframeStyle, steps, stepIndex, gridWidth, gridHeight, waterfallSeries3D.m_palette.m_type == PaletteType.Gradient, option);
				}
			}
			else if (series is IntensitySeriesBase)
			{
				IntensitySeriesBase intensitySeriesBase = series as IntensitySeriesBase;
				if (intensitySeriesBase.m_wireframeType != SurfaceWireframeType.None)
				{
					drawDataList = CNC(left, top, width, height, intensitySeriesBase.m_lineStyleWireframe, ExtensionsClass.DC(intensitySeriesBase.m_wireframeType), steps, stepIndex, gridWidth, gridHeight, intensitySeriesBase.m_palette.m_type == PaletteType.Gradient, option);
				}
			}
			if (drawDataList != null)
			{
				object combined = m_rd.CombineDrawData(drawDataList, false, true);
				m_rd.DrawWithDrawData(combined);
				DrawData.Dispose(combined);
			}
		}

		/// <summary>
		/// Draws a square visibility checkbox of size RQ at left,top, but only when the legend
		/// shows checkboxes. If part of the box survives clipping, the tick comes from m_bVisible,
		/// and the clipped rect is stored in XV.A for 3D, XY and polar point-line series. Intensity
		/// layers are always drawn ticked and store no rect. When the box is clipped away entirely,
		/// XV.A is reset to Rectangle.Empty so an old area is not reused.
		/// </summary>
		private void ANC(object series, int left, int top, int itemHeight, LegendBoxBase legendBox)
		{
			if (legendBox.m_bShowCheckboxes)
			{
				bool isChecked = false;
				int boxX = left;
				int boxY = top;
				RectangleF checkBoxRect = new RectangleF(boxX, boxY, legendBox.RQ, legendBox.RQ);
				if (EZC(legendBox, ref checkBoxRect, false))
				{
					if (series is SeriesBase3D)
					{
						isChecked = (series as SeriesBase3D).m_bVisible;
						(series as SeriesBase3D).XV.A = new Rectangle((int)checkBoxRect.X, (int)checkBoxRect.Y, (int)checkBoxRect.Width, (int)checkBoxRect.Height);
					}
					else if (series is SeriesBaseXY)
					{
						isChecked = (series as SeriesBaseXY).m_bVisible;
						(series as SeriesBaseXY).XV.A = new Rectangle((int)checkBoxRect.X, (int)checkBoxRect.Y, (int)checkBoxRect.Width, (int)checkBoxRect.Height);
					}
					else if (series is PointLineSeriesPolar)
					{
						isChecked = (series as PointLineSeriesPolar).m_bVisible;
						(series as PointLineSeriesPolar).XV.A = new Rectangle((int)checkBoxRect.X, (int)checkBoxRect.Y, (int)checkBoxRect.Width, (int)checkBoxRect.Height);
					}
					else if (series is PersistentSeriesRenderingIntensityLayer)
					{
						isChecked = true;
					}
					RectangleF clipRect = m_rd.GetClipRect();
					m_rd.SetClipRect(checkBoxRect);
					m_rd.DrawCheckBox(boxX, boxY, legendBox.RQ, legendBox.QQ, isChecked, legendBox.m_colorCheckBox, legendBox.m_colorCheckMark);
					m_rd.SetClipRect(clipRect);
					return;
				}
				if (series is SeriesBase3D)
				{
					(series as SeriesBase3D).XV.A = Rectangle.Empty;
					return;
				}
				if (series is SeriesBaseXY)
				{
					(series as SeriesBaseXY).XV.A = Rectangle.Empty;
					return;
				}
				if (series is PointLineSeriesPolar)
				{
					(series as PointLineSeriesPolar).XV.A = Rectangle.Empty;
				}
			}
		}

		/// <summary>
		/// Queues the text labels[index].A at grid cell column,row, shifted by margin and scroll
		/// offset. handled is always false on return, and null or empty text queues nothing. If
		/// clipping makes the text area narrower than the measured text, CZC shortens the text to
		/// fit visibleRect, using BG to measure.
		/// </summary>
		private void BNC(LegendBoxBase legendBox, int originX, int originY, int column, int row, int columnWidth, int rowHeight, int scrollX, int scrollY, int margin, Font font, Color color, List<JD> labels, int index, out bool handled, List<BatchTextDrawItem> textItems)
		{
			handled = false;
			if (labels[index].A == null)
			{
				return;
			}
			string text = labels[index].A ?? "";
			if (string.IsNullOrEmpty(text))
			{
				return;
			}
			int textX = originX + margin + column * columnWidth - scrollX;
			int textY = originY + margin + row * rowHeight - scrollY;
			Rectangle textRect = BG(text, font);
			RectangleF visibleRect = new RectangleF(textX, textY, textRect.Width, textRect.Height);
			if (EZC(legendBox, ref visibleRect, false))
			{
				if (visibleRect.Width < textRect.Width)
				{
					CZC(ref text, font, BG, ref visibleRect, textX);
				}
				textItems.Add(new BatchTextDrawItem(legendBox, null, text, new PointFloat(textX, textY), font, color, Alignment.Far, Alignment.Far, 0.0, ref labels[index].C));
			}
		}

		/// <summary>
		/// Builds wireframe sample data for the surface wireframe types. It works on a copy of the
		/// line style, with KO set to JB.C, so the series' own style is not changed. For
		/// WireframePalettedByY it uses the step's colour, but only when stepIndex is in range. Dot
		/// types pass top - height and a width reduced by half a grid width to GNC; plain Dots
		/// always passes gradient as false. Any type without a case, such as None, returns null.
		/// The copy is disposed before returning.
		/// </summary>
		private List<object> CNC(float left, float top, float width, float height, LineStyle lineStyleSource, SurfaceWireframeType3D wireframeType, List<PaletteStep> steps, int stepIndex, float gridWidth, float gridHeight, bool gradient, bool option)
		{
			LineStyle lineStyle = new LineStyle(null)
			{
				m_color = lineStyleSource.m_color,
				m_enumPattern = lineStyleSource.m_enumPattern,
				KO = global::A.JB.C,
				m_fWidth = lineStyleSource.m_fWidth
			};
			if (wireframeType == SurfaceWireframeType3D.WireframePalettedByY && stepIndex < steps.Count)
			{
				lineStyle.m_color = steps[stepIndex].m_color;
			}
			List<object> result = null;
			switch (wireframeType)
			{
			case SurfaceWireframeType3D.Dots:
				result = GNC(false, left, top - height, gridWidth, gridHeight, width - gridWidth / 2f, height, wireframeType, lineStyle.m_color, steps, stepIndex, false, option);
				break;
			case SurfaceWireframeType3D.DotsPalettedByY:
			case SurfaceWireframeType3D.DotsPalettedByValue:
				result = GNC(false, left, top - height, gridWidth, gridHeight, width - gridWidth / 2f, height, wireframeType, lineStyle.m_color, steps, stepIndex, gradient, option);
				break;
			case SurfaceWireframeType3D.DotsSourcePointColored:
				result = HNC(false, left, top - height, width - gridWidth / 2f, height, gridWidth, gridHeight);
				break;
			case SurfaceWireframeType3D.Wireframe:
			case SurfaceWireframeType3D.WireframePalettedByY:
			case SurfaceWireframeType3D.WireframePalettedByValue:
				result = INC(left, top, width, height, gridWidth, gridHeight, wireframeType, steps, stepIndex, lineStyle, gradient, option);
				break;
			case SurfaceWireframeType3D.WireframeSourcePointColored:
				result = ENC(left, top, width, height, gridWidth, gridHeight, wireframeType, lineStyle);
				break;
			}
			lineStyle.Dispose();
			return result;
		}

		/// <summary>
		/// Waterfall version of CNC. It maps the three waterfall wireframe types to their surface
		/// equivalents for INC or ENC; any other type returns null.
		/// </summary>
		private List<object> CNC(float left, float top, float width, float height, float gridWidth, float gridHeight, LineStyle lineStyleSource, WaterfallWireframeType wireframeType, List<PaletteStep> steps, int stepIndex, float spareWidth, float spareHeight, bool gradient, bool option)
		{
			LineStyle lineStyle = new LineStyle(null)
			{
				m_color = lineStyleSource.m_color,
				m_enumPattern = lineStyleSource.m_enumPattern,
				KO = global::A.JB.C,
				m_fWidth = lineStyleSource.m_fWidth
			};
			if (wireframeType == WaterfallWireframeType.WireframePalettedByY && stepIndex < steps.Count)
			{
				lineStyle.m_color = steps[stepIndex].m_color;
			}
			List<object> result = null;
			switch (wireframeType)
			{
			case WaterfallWireframeType.Wireframe:
				result = INC(left, top, width, height, gridWidth, gridHeight, SurfaceWireframeType3D.Wireframe, steps, stepIndex, lineStyle, gradient, option);
				break;
			case WaterfallWireframeType.WireframePalettedByY:
				result = INC(left, top, width, height, gridWidth, gridHeight, SurfaceWireframeType3D.WireframePalettedByY, steps, stepIndex, lineStyle, gradient, option);
				break;
			case WaterfallWireframeType.WireframeSourcePointColored:
				result = ENC(left, top, width, height, gridWidth, gridHeight, SurfaceWireframeType3D.WireframeSourcePointColored, lineStyle);
				break;
			}
			lineStyle.Dispose();
			return result;
		}

		/// <summary>
		/// Wireframe sample builder used by XMC for horizontal scales. Dots go to GNC with its
		/// first argument true, the full width and the height reduced by half a grid height.
		/// Wireframes go to JNC, and source-point colouring goes to FNC. Unlike CNC, it applies no
		/// step colour for WireframePalettedByY.
		/// </summary>
		private List<object> DNC(float left, float top, float width, float height, float gridWidth, float gridHeight, LineStyle lineStyleSource, SurfaceWireframeType3D wireframeType, List<PaletteStep> steps, int stepIndex, bool gradient)
		{
			LineStyle lineStyle = new LineStyle(null)
			{
				m_color = lineStyleSource.m_color,
				m_enumPattern = lineStyleSource.m_enumPattern,
				KO = global::A.JB.C,
				m_fWidth = lineStyleSource.m_fWidth
			};
			List<object> result = null;
			switch (wireframeType)
			{
			case SurfaceWireframeType3D.Dots:
				result = GNC(true, left, top, gridWidth, gridHeight, width, height - gridHeight / 2f, wireframeType, lineStyle.m_color, steps, stepIndex, false, false);
				break;
			case SurfaceWireframeType3D.DotsPalettedByY:
			case SurfaceWireframeType3D.DotsPalettedByValue:
				result = GNC(true, left, top, gridWidth, gridHeight, width, height - gridHeight / 2f, wireframeType, lineStyle.m_color, steps, stepIndex, gradient, false);
				break;
			case SurfaceWireframeType3D.DotsSourcePointColored:
				result = HNC(true, left, top, width, height, gridWidth, gridHeight);
				break;
			case SurfaceWireframeType3D.Wireframe:
			case SurfaceWireframeType3D.WireframePalettedByY:
			case SurfaceWireframeType3D.WireframePalettedByValue:
				result = JNC(left, top, width, height, gridWidth, gridHeight, wireframeType, steps, stepIndex, lineStyle, gradient);
				break;
			case SurfaceWireframeType3D.WireframeSourcePointColored:
				result = FNC(left, top, width, height, gridWidth, gridHeight, wireframeType, lineStyle);
				break;
			}
			lineStyle.Dispose();
			return result;
		}

		/// <summary>
		/// Waterfall version of DNC. Its line style copy leaves KO unset, and WireframePalettedByY
		/// reads steps[stepIndex] directly, so stepIndex must be a valid index into steps.
		/// </summary>
		private List<object> DNC(float left, float top, float width, float height, float gridWidth, float gridHeight, LineStyle lineStyleSource, WaterfallWireframeType wireframeType, List<PaletteStep> steps, int stepIndex, bool gradient)
		{
			LineStyle lineStyle = new LineStyle(null)
			{
				m_color = lineStyleSource.m_color,
				m_enumPattern = lineStyleSource.m_enumPattern,
				m_fWidth = lineStyleSource.m_fWidth
			};
			if (wireframeType == WaterfallWireframeType.WireframePalettedByY)
			{
				lineStyle.m_color = steps[stepIndex].m_color;
			}
			List<object> result = null;
			switch (wireframeType)
			{
			case WaterfallWireframeType.Wireframe:
				result = JNC(left, top, width, height, gridWidth, gridHeight, SurfaceWireframeType3D.Wireframe, steps, stepIndex, lineStyle, gradient);
				break;
			case WaterfallWireframeType.WireframePalettedByY:
				result = JNC(left, top, width, height, gridWidth, gridHeight, SurfaceWireframeType3D.WireframePalettedByY, steps, stepIndex, lineStyle, gradient);
				break;
			case WaterfallWireframeType.WireframeSourcePointColored:
				result = FNC(left, top, width, height, gridWidth, gridHeight, SurfaceWireframeType3D.WireframeSourcePointColored, lineStyle);
				break;
			}
			lineStyle.Dispose();
			return result;
		}

		/// <summary>
		/// Builds a wireframe sample coloured by position rather than by value. Vertical lines are
		/// placed every gridWidth, and rows every gridHeight going upward across height. The width
		/// is split into QB.Length - 1 equal intervals, and each line's colour is blended between
		/// the two QB entries that bound its interval.
		/// </summary>
		private List<object> ENC(float left, float top, float width, float height, float gridWidth, float gridHeight, SurfaceWireframeType3D wireframeType, LineStyle lineStyle)
		{
			List<object> drawDataList = new List<object>();
			Color startColor = Color.Red;
			Color endColor = Color.Violet;
			PointFloat[] points = new PointFloat[2];
			// Moves the whole sample up by one pixel.
			top -= 1f;
			int colorIntervals = QB.Length - 1;
			float intervalWidth = width / colorIntervals;
			float intervalStart = left;
			int colorIndex = 0;
			// Example: left 0, width 100 and five QB colours give 25-pixel intervals. At lineX 30
			// the interval start has moved to 25 and colorIndex to 1, so percent is 20 and the
			// colour is 20% of the way from QB[1] to QB[2]. The index advances by at most one
			// interval per line.
			for (float lineX = left; lineX < left + width; lineX += gridWidth)
			{
				if (intervalStart + intervalWidth < lineX)
				{
					intervalStart += intervalWidth;
					colorIndex++;
				}
				double percent = (double)((lineX - intervalStart) / intervalWidth * 100f);
				startColor = QB[colorIndex];
				endColor = QB[colorIndex + 1];
				points[0] = new PointFloat(lineX, top);
				points[1] = new PointFloat(lineX, top - height);
				drawDataList.Add(m_rd.MakeLineDrawData(points, true, lineStyle.m_fWidth, lineStyle.m_enumPattern, lineStyle.m_iPatternScale, lineStyle.m_enumAntiAliasing, ExtensionsClass.CalculateGradient(startColor, endColor, percent).ToArgb(), (LineJointMitering)lineStyle.KO, true, false));
			}
			// Rows start at the shifted top and move up by gridHeight while they stay above top -
			// height.
			float lineY = top;
			while (top - height < lineY)
			{
				intervalStart = left;
				colorIndex = 0;
				for (float segmentX = left; segmentX < left + width; segmentX += gridWidth)
				{
					// The last segment in a row is pulled back so it ends exactly at the right
					// edge, which can overlap the segment before it.
					if (left + width < segmentX + gridWidth)
					{
						segmentX = left + width - gridWidth;
					}
					if (intervalStart + intervalWidth < segmentX)
					{
						intervalStart += intervalWidth;
						colorIndex++;
					}
					double percent = (double)((segmentX - intervalStart) / intervalWidth * 100f);
					startColor = QB[colorIndex];
					endColor = QB[colorIndex + 1];
					points[0] = new PointFloat(segmentX, lineY);
					points[1] = new PointFloat(segmentX + gridWidth, lineY);
					drawDataList.Add(m_rd.MakeLineDrawData(points, true, lineStyle.m_fWidth, lineStyle.m_enumPattern, lineStyle.m_iPatternScale, lineStyle.m_enumAntiAliasing, ExtensionsClass.CalculateGradient(startColor, endColor, percent).ToArgb(), (LineJointMitering)lineStyle.KO, true, false));
				}
				lineY -= gridHeight;
			}
			return drawDataList;
		}
	}
}
