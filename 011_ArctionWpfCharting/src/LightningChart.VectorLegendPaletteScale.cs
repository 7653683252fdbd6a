/*
 * Draws a horizontal palette scale inside a legend box for surface grid, surface mesh, waterfall
 * and intensity series. It lays out one colored block per palette step, separator bars between
 * steps when contour lines are on, value labels under the scale and a border around it. dmxcw is
 * the entry point. For an intensity series filled PalettedByY with a gradient palette, it hands
 * the fill, labels and separators to dmxcx. Otherwise it fills each step itself with whole-pixel
 * widths. Both paths call dmxcy to overlay wireframe lines per step, which routes waterfall series
 * to dmxcz and the others to dmxda. Separator rectangles and fills are collected in lists during
 * layout and drawn afterwards, so they lie above the fills. Placed labels go into the shared
 * labels list, which later labels are checked against with dmwkg.
 */
using Arction.RenderingDefinitions;
namespace Arction.Wpf.Charting
{
	/// <summary>
	/// Chart control.
	/// </summary>
	public sealed partial class LightningChart : System.Windows.Controls.ContentControl, System.Windows.IWeakEventListener, IChartNode, IChartNodeInt, System.IDisposable
	{
		/// <summary>
		/// The scale's top-left corner is (x + offset.X, y + offset.Y). Labels sit labelOffset
		/// pixels lower than the default label row. Nothing is returned; the method appends label
		/// records to labels and text draw items to textItems, in step order. The current clip is
		/// read and restored around each clipped draw, so the clip after the call matches the one
		/// before it.
		/// </summary>
		private void dmxcw(int x, int y, int labelOffset, object series, double contourLineWidth, Arction.RenderingDefinitions.ColorRD color, SurfaceFillStyle fillStyle, string format, ValueRangePalette palette, Views.LegendBoxBase legendBox, PointInt offset, System.Collections.Generic.List<fxplb> labels, System.Collections.Generic.List<Arction.RenderingDefinitions.BatchTextDrawItem> textItems)
		{
			Views.LegendBoxSurfaces scaleBox = this.dmwkb(legendBox);
			// The separator width starts as contourLineWidth. It drops to zero for the four series
			// types below when their contour line type is None; any other series keeps the passed
			// width.
			float separatorWidth = (float)contourLineWidth;
			float borderWidth = scaleBox.m_iScaleBorderWidth;
			float scaleWidth = scaleBox.m_iScaleSizeDim1;
			float scaleHeight = scaleBox.m_iScaleSizeDim2;
			float offsetX = offset.X;
			float offsetY = offset.Y;
			Arction.RenderingDefinitions.ColorRD textColor = legendBox.cjknl;
			Arction.RenderingDefinitions.SharedFont font = legendBox.cjkoh;
			SizeDoubleXY gridSize = scaleBox.m_sizeGrid;
			float left = x + offsetX;
			float top = y + offsetY;
			if (series is Series3D.WaterfallSeries3D)
			{
				separatorWidth = (series as Series3D.WaterfallSeries3D).m_contourLineStyle == ContourLineType3D.None ? 0.0f : (float)contourLineWidth;
			}
			else if (series is Series3D.SurfaceGridSeries3D)
			{
				separatorWidth = (series as Series3D.SurfaceGridSeries3D).m_contourLineType == ContourLineType3D.None ? 0.0f : (float)contourLineWidth;
			}
			else if (series is Series3D.SurfaceMeshSeries3D)
			{
				separatorWidth = (series as Series3D.SurfaceMeshSeries3D).m_contourLineType == ContourLineType3D.None ? 0.0f : (float)contourLineWidth;
			}
			else if (series is SeriesXY.IntensitySeriesBase)
			{
				separatorWidth = (series as SeriesXY.IntensitySeriesBase).m_contourLineType == ContourLineTypeXY.None ? 0.0f : (float)contourLineWidth;
			}
			// When the count in cjknd differs from the count of m_listSteps (a null list counts as
			// zero), vrfsk is called before the step list is read from cjkne.
			if (palette.cjknd.Count != (palette.m_listSteps?.Count ?? 0))
			{
				palette.vrfsk();
			}
			System.Collections.Generic.List<PaletteStep> steps = palette.cjkne;
			int stepCount = steps.Count;
			// With no steps nothing is drawn and no labels are added.
			if (stepCount < 1)
			{
				return;
			}
			// The value span runs from the palette minimum to the last step's maximum. Step widths
			// below are their share of this span times the scale length.
			double valueRange = steps[stepCount - 1].m_dMaxValue - palette.m_dMinValue;
			double scaleLength = scaleBox.m_iScaleSizeDim1;
			// A scale with no length exits before any fill, style or list is created.
			if (scaleLength <= 0)
			{
				return;
			}
			System.Collections.Generic.List<Arction.RenderingDefinitions.RectangleRD> separatorRects = new System.Collections.Generic.List<Arction.RenderingDefinitions.RectangleRD>(5);
			System.Collections.Generic.List<Fill> separatorFills = new System.Collections.Generic.List<Fill>(5);
			// The first step is cut to whole pixels, and its dropped fraction is kept in
			// remainder. Later steps add their own fractions to it and gain one pixel whenever it
			// reaches 1, so the rounding error never builds past a pixel.
			double stepRange = System.Math.Abs(steps[0].m_dMaxValue - palette.m_dMinValue);
			double remainder = scaleLength * stepRange / valueRange;
			float stepWidth = (int)remainder;
			remainder -= stepWidth;
			// Rectangle for the first step. The later steps each get their own rectangle in the
			// loop further down.
			Arction.RenderingDefinitions.RectangleRD stepRect = new Arction.RenderingDefinitions.RectangleRD(left, top, stepWidth, scaleHeight);
			LineStyle borderStyle = new LineStyle(null);
			float gridWidth = (float)gridSize.Width;
			float gridHeight = (float)gridSize.Height;
			// Gradient path: only an intensity series that is filled PalettedByY with a Gradient
			// palette type takes it. Every other series or fill style falls through to the stepped
			// fill below.
			if (series is SeriesXY.IntensitySeriesBase && fillStyle == SurfaceFillStyle.PalettedByY && (series as SeriesXY.IntensitySeriesBase).m_palette.m_type == PaletteType.Gradient)
			{
				Arction.RenderingDefinitions.RectangleRD gradientRect = new Arction.RenderingDefinitions.RectangleRD(left, top, scaleWidth, scaleHeight);
				Arction.RenderingDefinitions.RectangleRD gradientClip = gradientRect;
				// dmwzc can shrink the rectangle it is given. When it returns false, this path
				// draws nothing, adds no labels and still returns at the end of the branch.
				if (this.dmwzc(legendBox, ref gradientClip, true))
				{
					Arction.RenderingDefinitions.RectangleRD previousClip = this.wtenx.qpnie();
					this.wtenx.qpnif(gradientClip);
					// dmxcx draws the gradient and the labels. It also fills separatorRects and
					// separatorFills, which are drawn below after the wireframe.
					this.dmxcx(x, y, labelOffset, series, legendBox, contourLineWidth, format, gradientRect, palette, steps, offset, labels, textItems, separatorRects, separatorFills);
					// A plain Wireframe is laid over the whole gradient in one call with step 0.
					// Any other wireframe type is drawn step by step, so each part gets that
					// step's data.
					if ((series as SeriesXY.IntensitySeriesBase).m_wireframeType == SurfaceWireframeType.Wireframe)
					{
						this.dmxcy(series, left, top, gridWidth, gridHeight, scaleWidth, scaleHeight, steps, 0);
					}
					else
					{
						// Step widths here follow the same whole-pixel and carry scheme as the
						// stepped path, but each step also skips separatorWidth, matching dmxcx's
						// layout.
						for (int stepIndex = 0; stepIndex < stepCount; stepIndex++)
						{
							if (stepIndex == 0)
							{
								stepRange = steps[stepIndex].m_dMaxValue - palette.m_dMinValue;
							}
							else
							{
								stepRange = steps[stepIndex].m_dMaxValue - steps[stepIndex - 1].m_dMaxValue;
							}
							double exactWidth = stepRange * scaleLength / valueRange;
							stepWidth = (int)exactWidth;
							exactWidth -= stepWidth;
							remainder += exactWidth;
							if (1 <= remainder)
							{
								stepWidth++;
								remainder--;
							}
							// The last step is clamped so its wireframe ends at the gradient's
							// right edge. When the clamp leaves zero or a negative width, the
							// step's wireframe is skipped.
							if (stepIndex == stepCount - 1 && gradientRect.Right < x + offsetX + stepWidth)
							{
								stepWidth = gradientRect.Right - x - offsetX;
							}
							if (0 < stepWidth)
							{
								this.dmxcy(series, x + offsetX, y + offsetY, gridWidth, gridHeight, stepWidth, scaleHeight, steps, stepIndex);
							}
							offsetX += stepWidth + separatorWidth;
						}
					}
					// Separators are drawn after the fill and wireframe, still under the gradient
					// clip, so they stay on top of both.
					int separatorCount = separatorRects.Count;
					for (int separatorIndex = 0; separatorIndex < separatorCount; separatorIndex++)
					{
						this.dmxch(separatorRects[separatorIndex], separatorFills[separatorIndex], false);
					}
					// The clip is restored before the border, because the border reaches past the
					// gradient rectangle.
					this.wtenx.qpnif(previousClip);
					if (borderStyle != null)
					{
						borderStyle.Dispose();
					}
					// A fresh line style is built for the border: solid, without antialiasing, in
					// the scale box's cjkoj color and border width.
					borderStyle = new LineStyle(null);
					borderStyle.cjkkl = scaleBox.cjkoj;
					borderStyle.m_dWidth = borderWidth;
					borderStyle.m_enumPattern = LinePattern.Solid;
					borderStyle.m_enumAntiAliasing = LineAntialias.None;
					borderStyle.cjkkw = fxpka.vqubl;
					// The clip for the border reaches half a border width past each side of the
					// gradient, plus one pixel on the right and bottom, so the whole stroke stays
					// visible.
					Arction.RenderingDefinitions.RectangleRD borderRect = new Arction.RenderingDefinitions.RectangleRD(gradientRect.Left - borderWidth / 2f, gradientRect.Top - borderWidth / 2f, gradientRect.Right + borderWidth / 2f - (gradientRect.Left - borderWidth / 2f) + 1, gradientRect.Bottom + borderWidth / 2f - (gradientRect.Top - borderWidth / 2f) + 1);
					if (this.dmwzc(legendBox, ref borderRect, true))
					{
						previousClip = this.wtenx.qpnie();
						this.wtenx.qpnif(borderRect);
						// Read as pairs, the eight points are the top, right, bottom and left
						// edges of the border.
						this.wtenx.qpnhr(this.wtenx.qpnhv(new Arction.RenderingDefinitions.PointFloat[] { new Arction.RenderingDefinitions.PointFloat(gradientRect.Left - borderWidth / 2f, gradientRect.Top - borderWidth / 2f), new Arction.RenderingDefinitions.PointFloat(gradientRect.Right + borderWidth / 2f, gradientRect.Top - borderWidth / 2f), new Arction.RenderingDefinitions.PointFloat(gradientRect.Right + borderWidth / 2f, gradientRect.Top - borderWidth / 2f), new Arction.RenderingDefinitions.PointFloat(gradientRect.Right + borderWidth / 2f, gradientRect.Bottom + borderWidth / 2f), new Arction.RenderingDefinitions.PointFloat(gradientRect.Left - borderWidth / 2f, gradientRect.Bottom + borderWidth / 2f), new Arction.RenderingDefinitions.PointFloat(gradientRect.Right + borderWidth / 2f, gradientRect.Bottom + borderWidth / 2f), new Arction.RenderingDefinitions.PointFloat(gradientRect.Left - borderWidth / 2f, gradientRect.Bottom + borderWidth / 2f), new Arction.RenderingDefinitions.PointFloat(gradientRect.Left - borderWidth / 2f, gradientRect.Top - borderWidth / 2f) }, true, borderStyle, false), true);
						this.wtenx.qpnif(previousClip);
					}
					borderStyle.Dispose();
				}
				return;
			}
			// Stepped path: the fill for step 0 comes from dmwrl. Each later step disposes the
			// previous fill before building its own.
			Fill stepFill = this.dmwrl(fillStyle, palette, steps, color, 0, true, false);
			Arction.RenderingDefinitions.RectangleRD clipRect = stepRect;
			if (this.dmwzc(legendBox, ref clipRect, true))
			{
				// While dmxdf fills the step, m_viewXY.cjkrp is swapped for the clip rectangle
				// truncated to integers, then set back.
				Arction.RenderingDefinitions.RectangleRD previousBounds = this.m_viewXY.cjkrp;
				this.m_viewXY.cjkrp = new Arction.RenderingDefinitions.RectangleRD((int)clipRect.X, (int)clipRect.Y, (int)clipRect.Width, (int)clipRect.Height);
				this.dmxdf(fillStyle, stepRect, stepFill, stepRect);
				this.m_viewXY.cjkrp = previousBounds;
				Arction.RenderingDefinitions.RectangleRD previousClip = this.wtenx.qpnie();
				this.wtenx.qpnif(clipRect);
				// The wireframe is laid out over the whole scale length. The clip set just above
				// still limits it to the first step.
				this.dmxcy(series, left, top, gridWidth, gridHeight, (float)scaleLength, scaleHeight, steps, 0);
				this.wtenx.qpnif(previousClip);
			}
			// Labels start twice the border width below the scale's bottom edge.
			int labelGap = scaleBox.m_iScaleBorderWidth * 2;
			// Index -1 selects the label for the palette minimum, centered under the scale's left
			// edge.
			string label = fxpmp.tltgy(series, palette, -1);
			Arction.RenderingDefinitions.RectangleRD labelRect = this.wtejf.Invoke(label, font);
			float labelY = top + labelOffset + scaleHeight + labelGap;
			float labelX = left - labelRect.Width / 2f;
			// The recorded rectangle is moved to whole pixels for overlap checks. The text itself
			// is still drawn at the unrounded position.
			labelRect.Location = new Arction.RenderingDefinitions.PointFloat((int)labelX, (int)labelY);
			// The minimum label is added without an overlap check, because it is placed first.
			if (palette.m_bShowMinValueLegendLabel)
			{
				labels.Add(new fxplb(label, labelRect, false));
				Arction.RenderingDefinitions.BatchTextDrawItem textItem = new Arction.RenderingDefinitions.BatchTextDrawItem(scaleBox, null, label, new Arction.RenderingDefinitions.PointFloat(labelX, labelY), font, textColor, Arction.RenderingDefinitions.Alignment.BottomLeft, Arction.RenderingDefinitions.Alignment.BottomLeft, 0, ref labels[labels.Count - 1].pfvga);
				textItem.m_rectFTextMeasured = this.wtejf.Invoke(label, font);
				textItems.Add(textItem);
			}
			// No separator width is added here. Each separator is drawn inside the last
			// separatorWidth pixels of its step, so it takes no extra room.
			offsetX += stepWidth;
			float stepLeft = x + offsetX;
			if (0 < separatorWidth)
			{
				Arction.RenderingDefinitions.RectangleRD separatorRect = new Arction.RenderingDefinitions.RectangleRD(stepLeft - separatorWidth, top, separatorWidth, scaleHeight);
				separatorRects.Add(separatorRect);
				Fill separatorFill = new Fill(null);
				separatorFill.cjkkl = this.dmwku(series, steps, 0);
				separatorFill.m_enumStyle = RectFillStyle.ColorOnly;
				separatorFill.m_enumGradientFillType = GradientFill.Solid;
				separatorFills.Add(separatorFill);
			}
			// Worked example: with a scale length of 10, a minimum of 0 and step maxima 2.5, 5,
			// 7.5 and 10, each step is worth 2.5 pixels. The widths come out 2, 3, 2 and 3, as the
			// remainder goes 0.5, 1.0 (a pixel is taken, back to 0), 0.5, 1.0. The total is
			// exactly 10.
			for (int stepIndex = 1; stepIndex < stepCount; stepIndex++)
			{
				stepRange = steps[stepIndex].m_dMaxValue - steps[stepIndex - 1].m_dMaxValue;
				double exactWidth = stepRange * scaleLength / valueRange;
				stepWidth = (int)exactWidth;
				exactWidth -= stepWidth;
				remainder += exactWidth;
				if (1 <= remainder)
				{
					stepWidth++;
					remainder--;
				}
				stepLeft = x + offsetX;
				stepRect = new Arction.RenderingDefinitions.RectangleRD(stepLeft, top, stepWidth, scaleHeight);
				if (stepFill != null)
				{
					stepFill.Dispose();
				}
				stepFill = this.dmwrl(fillStyle, palette, steps, color, stepIndex, true, false);
				clipRect = stepRect;
				if (this.dmwzc(legendBox, ref clipRect, true))
				{
					Arction.RenderingDefinitions.RectangleRD previousBounds = this.m_viewXY.cjkrp;
					this.m_viewXY.cjkrp = new Arction.RenderingDefinitions.RectangleRD((int)clipRect.X, (int)clipRect.Y, (int)clipRect.Width, (int)clipRect.Height);
					this.dmxdf(fillStyle, stepRect, stepFill, stepRect);
					this.m_viewXY.cjkrp = previousBounds;
					Arction.RenderingDefinitions.RectangleRD previousClip = this.wtenx.qpnie();
					this.wtenx.qpnif(clipRect);
					// This step's wireframe, clipped to the step's own rectangle.
					this.dmxcy(series, stepLeft, top, gridWidth, gridHeight, stepWidth, scaleHeight, steps, stepIndex);
					this.wtenx.qpnif(previousClip);
				}
				// The last step gets no separator, since the border closes the scale on that side.
				if (0 < separatorWidth && stepIndex < stepCount - 1)
				{
					Arction.RenderingDefinitions.RectangleRD separatorRect = new Arction.RenderingDefinitions.RectangleRD(stepLeft + stepWidth - separatorWidth, top, separatorWidth, scaleHeight);
					separatorRects.Add(separatorRect);
					Fill separatorFill = new Fill(null);
					separatorFill.cjkkl = this.dmwku(series, steps, stepIndex);
					separatorFill.m_enumStyle = RectFillStyle.ColorOnly;
					separatorFill.m_enumGradientFillType = GradientFill.Solid;
					separatorFills.Add(separatorFill);
				}
				// The label at this step's left edge uses index stepIndex - 1, the edge it shares
				// with the previous step. Whether it shows depends on the previous step's
				// m_bShowLegendLabel.
				label = fxpmp.tltgy(series, palette, stepIndex - 1);
				labelRect = this.wtejf.Invoke(label, font);
				labelX = stepLeft - labelRect.Width / 2f;
				labelRect.Location = new Arction.RenderingDefinitions.PointFloat((int)labelX, (int)labelY);
				// A middle edge label is added only when dmwkg returns false for it against the
				// labels already placed.
				if (stepIndex < stepCount - 1 && !this.dmwkg(labels, labelRect))
				{
					if (steps[stepIndex - 1].m_bShowLegendLabel)
					{
						labels.Add(new fxplb(label, labelRect, false));
						Arction.RenderingDefinitions.BatchTextDrawItem textItem = new Arction.RenderingDefinitions.BatchTextDrawItem(scaleBox, null, label, new Arction.RenderingDefinitions.PointFloat(labelX, labelY), font, textColor, Arction.RenderingDefinitions.Alignment.BottomLeft, Arction.RenderingDefinitions.Alignment.BottomLeft, 0, ref labels[labels.Count - 1].pfvga);
						textItem.m_rectFTextMeasured = this.wtejf.Invoke(label, font);
						textItems.Add(textItem);
					}
				}
				else if (stepIndex == stepCount - 1)
				{
					string lastLabel = fxpmp.tltgy(series, palette, stepCount - 1);
					Arction.RenderingDefinitions.RectangleRD lastLabelRect = this.wtejf.Invoke(lastLabel, font);
					lastLabelRect.Location = new Arction.RenderingDefinitions.PointFloat((int)(labelX + stepWidth), (int)labelY);
					if (steps[stepIndex - 1].m_bShowLegendLabel && !this.dmwkg(labels, labelRect))
					{
						if (!this.dmwkg(new System.Collections.Generic.List<fxplb> { new fxplb(label, labelRect, false) }, lastLabelRect))
						{
							labels.Add(new fxplb(label, labelRect, false));
							Arction.RenderingDefinitions.BatchTextDrawItem textItem = new Arction.RenderingDefinitions.BatchTextDrawItem(scaleBox, null, label, new Arction.RenderingDefinitions.PointFloat(labelX, labelY), font, textColor, Arction.RenderingDefinitions.Alignment.BottomLeft, Arction.RenderingDefinitions.Alignment.BottomLeft, 0, ref labels[labels.Count - 1].pfvga);
							textItem.m_rectFTextMeasured = this.wtejf.Invoke(label, font);
							textItems.Add(textItem);
						}
					}
				}
				offsetX += stepWidth;
			}
			// stepLeft is now the scale's right end, as summed from the whole-pixel step widths.
			stepLeft = x + offsetX;
			// The final label is centered on the right end and is placed without any overlap
			// check. It goes into labels with RectangleRD.Empty rather than its measured bounds.
			if (steps[stepCount - 1].m_bShowLegendLabel)
			{
				label = fxpmp.tltgy(series, palette, stepCount - 1);
				labelRect = this.wtejf.Invoke(label, font);
				labels.Add(new fxplb(label, Arction.RenderingDefinitions.RectangleRD.Empty, false));
				Arction.RenderingDefinitions.BatchTextDrawItem textItem = new Arction.RenderingDefinitions.BatchTextDrawItem(scaleBox, null, label, new Arction.RenderingDefinitions.PointFloat(stepLeft - labelRect.Width / 2f, y + offset.Y + labelOffset + scaleHeight + labelGap), font, textColor, Arction.RenderingDefinitions.Alignment.BottomLeft, Arction.RenderingDefinitions.Alignment.BottomLeft, 0, ref labels[labels.Count - 1].pfvga);
				textItem.m_rectFTextMeasured = this.wtejf.Invoke(label, font);
				textItems.Add(textItem);
			}
			// Separators are drawn after every step and its wireframe, clipped to the scale, and
			// their fills are disposed once drawn.
			Arction.RenderingDefinitions.RectangleRD scaleRect = new Arction.RenderingDefinitions.RectangleRD(left, top, scaleWidth, scaleHeight);
			if (this.dmwzc(legendBox, ref scaleRect, true))
			{
				Arction.RenderingDefinitions.RectangleRD previousClip = this.wtenx.qpnie();
				this.wtenx.qpnif(scaleRect);
				int separatorCount = separatorRects.Count;
				for (int separatorIndex = 0; separatorIndex < separatorCount; separatorIndex++)
				{
					this.dmxch(separatorRects[separatorIndex], separatorFills[separatorIndex], false);
					separatorFills[separatorIndex].Dispose();
				}
				this.wtenx.qpnif(previousClip);
			}
			// The border is centered on the scale's edges. Its right side comes from the summed
			// step widths rather than scaleWidth.
			float borderLeft = left - borderWidth / 2f;
			float borderTop = top - borderWidth / 2f;
			float borderRight = stepLeft + borderWidth / 2f;
			float borderBottom = top + scaleHeight + borderWidth / 2f;
			// The clip is widened by a full border width on each side, so the stroke, centered on
			// the edges, is not cut.
			clipRect = new Arction.RenderingDefinitions.RectangleRD(left - borderWidth, top - borderWidth, scaleWidth + borderWidth * 2f, scaleHeight + borderWidth * 2f);
			if (this.dmwzc(legendBox, ref clipRect, true))
			{
				borderStyle.cjkkl = scaleBox.cjkoj;
				borderStyle.m_dWidth = borderWidth;
				borderStyle.m_enumPattern = LinePattern.Solid;
				borderStyle.m_enumAntiAliasing = LineAntialias.None;
				borderStyle.cjkkw = fxpka.vqubl;
				Arction.RenderingDefinitions.RectangleRD previousClip = this.wtenx.qpnie();
				this.wtenx.qpnif(clipRect);
				// The top and bottom edges reach half a border width past the left and right
				// sides. This fills the corners left open by the side strokes, which are centered
				// on borderLeft and borderRight.
				this.wtenx.qpnhr(this.wtenx.qpnhv(new Arction.RenderingDefinitions.PointFloat[] { new Arction.RenderingDefinitions.PointFloat(borderLeft - borderWidth / 2f, borderTop), new Arction.RenderingDefinitions.PointFloat(borderRight + borderWidth / 2f, borderTop), new Arction.RenderingDefinitions.PointFloat(borderRight, borderTop), new Arction.RenderingDefinitions.PointFloat(borderRight, borderBottom), new Arction.RenderingDefinitions.PointFloat(borderLeft - borderWidth / 2f, borderBottom), new Arction.RenderingDefinitions.PointFloat(borderRight + borderWidth / 2f, borderBottom), new Arction.RenderingDefinitions.PointFloat(borderLeft, borderBottom), new Arction.RenderingDefinitions.PointFloat(borderLeft, borderTop) }, true, borderStyle, false), true);
				this.wtenx.qpnif(previousClip);
			}
			if (stepFill != null)
			{
				stepFill.Dispose();
			}
			borderStyle.Dispose();
		}

		/// <summary>
		/// Fills scaleRect with one linear gradient, in which each step's color is pinned at its
		/// maximum's share of the value span. It also lays out the labels and separator rectangles
		/// for that gradient. Step widths here stay as floats, and each separator adds
		/// separatorWidth after its step, so the layout matches the per-step wireframe loop in
		/// dmxcw. Drawing the separators is left to the caller through separatorRects and
		/// separatorFills.
		/// </summary>
		private void dmxcx(int x, int y, int labelOffset, object series, Views.LegendBoxBase legendBox, double contourLineWidth, string format, Arction.RenderingDefinitions.RectangleRD scaleRect, ValueRangePalette palette, System.Collections.Generic.List<PaletteStep> steps, PointInt offset, System.Collections.Generic.List<fxplb> labels, System.Collections.Generic.List<Arction.RenderingDefinitions.BatchTextDrawItem> textItems, System.Collections.Generic.List<Arction.RenderingDefinitions.RectangleRD> separatorRects, System.Collections.Generic.List<Fill> separatorFills)
		{
			Views.LegendBoxSurfaces scaleBox = this.dmwkb(legendBox);
			float separatorWidth = (float)contourLineWidth;
			float scaleHeight = scaleBox.m_iScaleSizeDim2;
			Arction.RenderingDefinitions.ColorRD textColor = legendBox.cjknl;
			Arction.RenderingDefinitions.SharedFont font = legendBox.cjkoh;
			int labelGap = scaleBox.m_iScaleBorderWidth * 2;
			if (series is Series3D.WaterfallSeries3D)
			{
				separatorWidth = (series as Series3D.WaterfallSeries3D).m_contourLineStyle == ContourLineType3D.None ? 0.0f : (float)contourLineWidth;
			}
			else if (series is Series3D.SurfaceGridSeries3D)
			{
				separatorWidth = (series as Series3D.SurfaceGridSeries3D).m_contourLineType == ContourLineType3D.None ? 0.0f : (float)contourLineWidth;
			}
			else if (series is Series3D.SurfaceMeshSeries3D)
			{
				separatorWidth = (series as Series3D.SurfaceMeshSeries3D).m_contourLineType == ContourLineType3D.None ? 0.0f : (float)contourLineWidth;
			}
			else if (series is SeriesXY.IntensitySeriesBase)
			{
				SeriesXY.IntensitySeriesBase intensitySeries = series as SeriesXY.IntensitySeriesBase;
				if (intensitySeries.m_wireframeType == SurfaceWireframeType.Wireframe && intensitySeries.m_contourLineType != ContourLineTypeXY.None)
				{
					separatorWidth = 2;
				}
				else
				{
					separatorWidth = intensitySeries.m_contourLineType == ContourLineTypeXY.None ? 0 : 1;
				}

				SeriesXY.IntensityMeshSeries.ltcfc(intensitySeries);
			}
			// The path is given two points, the top-left and bottom-right corners of scaleRect.
			fxpqn gradientPath = new fxpqn(fxpqn.pfljl.spcts);
			PointFloat[] corners = new PointFloat[] { new PointFloat(scaleRect.Location.X, scaleRect.Location.Y), new PointFloat(scaleRect.Right, scaleRect.Bottom) };
			gradientPath.blooe(corners);
			int stepCount = steps.Count;
			// At angle 0 the gradient runs left to right across scaleRect, from the first step's
			// color to the last step's color. These end colors are then replaced by the blend
			// below.
			System.Drawing.Drawing2D.LinearGradientBrush brush = new System.Drawing.Drawing2D.LinearGradientBrush(ExtensionsClass.qiqsa(scaleRect), ExtensionsClass.ToWinFormsColor(steps[0].cjkkl), ExtensionsClass.ToWinFormsColor(steps[stepCount - 1].cjkkl), 0f);
			brush.WrapMode = System.Drawing.Drawing2D.WrapMode.TileFlipX;
			// GDI+ needs interpolation positions that start at 0 and end at 1. The last position
			// is the last maximum minus the minimum, divided by that same span, so it is always 1;
			// the first is forced to 0 below. Example: with a minimum of 0 and maxima 10, 20 and
			// 40, the positions are 0 (forced, from 0.25), 0.5 and 1.
			System.Drawing.Drawing2D.ColorBlend blend = new System.Drawing.Drawing2D.ColorBlend(stepCount);
			float offsetX = offset.X;
			float offsetY = offset.Y;
			float left = x + offsetX;
			float top = y + offsetY;
			double valueRange = steps[stepCount - 1].m_dMaxValue - palette.m_dMinValue;
			double scaleLength = scaleRect.Width;
			double stepRange = System.Math.Abs(steps[0].m_dMaxValue - palette.m_dMinValue);
			// The first step's width, kept as a float without rounding.
			float stepWidth = (float)(scaleLength * stepRange / valueRange);
			if (0 < separatorWidth)
			{
				Arction.RenderingDefinitions.RectangleRD separatorRect = new Arction.RenderingDefinitions.RectangleRD(left + stepWidth, top, separatorWidth, scaleHeight);
				Fill separatorFill = new Fill(null);
				separatorFill.cjkkl = this.dmwku(series, steps, 0);
				separatorFill.m_enumGradientFillType = GradientFill.Solid;
				separatorFill.m_enumStyle = RectFillStyle.ColorOnly;
				separatorRects.Add(separatorRect);
				separatorFills.Add(separatorFill);
			}
			double positionRange = steps[stepCount - 1].m_dMaxValue - palette.m_dMinValue;
			double minValue = palette.m_dMinValue;
			for (int stepIndex = 0; stepIndex < stepCount; stepIndex++)
			{
				blend.Colors[stepIndex] = ExtensionsClass.ToWinFormsColor(steps[stepIndex].cjkkl);
				blend.Positions[stepIndex] = (float)((steps[stepIndex].m_dMaxValue - minValue) / positionRange);
				// Step 0 labels the palette minimum formatted with format. Later steps use label
				// index stepIndex - 1 at their left edge.
				string label = palette.m_dMinValue.ToString(format);
				if (0 < stepIndex)
				{
					label = fxpmp.tltgy(series, palette, stepIndex - 1);
					stepRange = steps[stepIndex].m_dMaxValue - steps[stepIndex - 1].m_dMaxValue;
					stepWidth = (float)(stepRange * scaleLength / valueRange);
				}
				else
				{
					blend.Positions[0] = 0;
				}
				if (0 < separatorWidth && stepIndex < stepCount - 1)
				{
					// Each separator starts right after its step. It is skipped after the last
					// step.
					Arction.RenderingDefinitions.RectangleRD separatorRect = new Arction.RenderingDefinitions.RectangleRD(x + offsetX + stepWidth, top, separatorWidth, scaleHeight);
					Fill separatorFill = new Fill(null);
					separatorFill.cjkkl = this.dmwku(series, steps, stepIndex);
					separatorFill.m_enumGradientFillType = GradientFill.Solid;
					separatorFill.m_enumStyle = RectFillStyle.ColorOnly;
					separatorRects.Add(separatorRect);
					separatorFills.Add(separatorFill);
				}
				Arction.RenderingDefinitions.RectangleRD labelRect = this.wtejf.Invoke(label, font);
				float labelX = x + offsetX - labelRect.Width / 2;
				float labelY = y + offset.Y + labelOffset + scaleHeight + labelGap;
				labelRect.Location = new Arction.RenderingDefinitions.PointFloat((int)labelX, (int)labelY);
				if (stepIndex < stepCount - 1 && !this.dmwkg(labels, labelRect))
				{
					// Step 0 follows the palette's minimum label flag, and later steps follow
					// their own m_bShowLegendLabel.
					if (stepIndex == 0 ? palette.m_bShowMinValueLegendLabel : steps[stepIndex].m_bShowLegendLabel)
					{
						labels.Add(new fxplb(label, labelRect, false));
						Arction.RenderingDefinitions.BatchTextDrawItem textItem = new Arction.RenderingDefinitions.BatchTextDrawItem(scaleBox, null, label, new Arction.RenderingDefinitions.PointFloat(labelX, labelY), font, textColor, Arction.RenderingDefinitions.Alignment.BottomLeft, Arction.RenderingDefinitions.Alignment.BottomLeft, 0, ref labels[labels.Count - 1].pfvga);
						textItem.m_rectFTextMeasured = this.wtejf.Invoke(label, font);
						textItems.Add(textItem);
					}
				}
				else if (stepIndex == stepCount - 1)
				{
					string lastLabel = fxpmp.tltgy(series, palette, stepCount - 1);
					Arction.RenderingDefinitions.RectangleRD lastLabelRect = this.wtejf.Invoke(lastLabel, font);
					// The final label's rectangle is placed one step width plus one separator
					// width to the right of this edge label, and the edge label is only added when
					// the two don't overlap.
					lastLabelRect.Location = new Arction.RenderingDefinitions.PointFloat((int)(labelX + stepWidth + separatorWidth), (int)labelY);
					if (steps[stepCount - 1].m_bShowLegendLabel && !this.dmwkg(labels, labelRect))
					{
						if (!this.dmwkg(new System.Collections.Generic.List<fxplb> { new fxplb(label, labelRect, false) }, lastLabelRect))
						{
							labels.Add(new fxplb(label, labelRect, false));
							Arction.RenderingDefinitions.BatchTextDrawItem textItem = new Arction.RenderingDefinitions.BatchTextDrawItem(scaleBox, null, label, new Arction.RenderingDefinitions.PointFloat(labelX, labelY), font, textColor, Arction.RenderingDefinitions.Alignment.BottomLeft, Arction.RenderingDefinitions.Alignment.BottomLeft, 0, ref labels[labels.Count - 1].pfvga);
							textItem.m_rectFTextMeasured = this.wtejf.Invoke(label, font);
							textItems.Add(textItem);
						}
					}
				}
				// Steps advance by their width plus the separator width, so labels stay aligned
				// with the separator positions.
				offsetX += stepWidth + separatorWidth;
			}
			// The final label is centered at the end of the summed widths, which includes the
			// separator width added after the last step.
			if (steps[stepCount - 1].m_bShowLegendLabel)
			{
				string label = fxpmp.tltgy(series, palette, stepCount - 1);
				Arction.RenderingDefinitions.RectangleRD labelRect = this.wtejf.Invoke(label, font);
				labels.Add(new fxplb(label, Arction.RenderingDefinitions.RectangleRD.Empty, false));
				Arction.RenderingDefinitions.BatchTextDrawItem textItem = new Arction.RenderingDefinitions.BatchTextDrawItem(scaleBox, null, label, new Arction.RenderingDefinitions.PointFloat(x + offsetX - labelRect.Width / 2, y + offset.Y + labelOffset + scaleHeight + labelGap), font, textColor, Arction.RenderingDefinitions.Alignment.BottomLeft, Arction.RenderingDefinitions.Alignment.BottomLeft, 0, ref labels[labels.Count - 1].pfvga);
				textItem.m_rectFTextMeasured = this.wtejf.Invoke(label, font);
				textItems.Add(textItem);
			}
			// The blend replaces the brush's two end colors. The path is then drawn with the
			// brush.
			brush.InterpolationColors = blend;
			gradientPath.tjphx = brush;
			this.wtenx.qpnhr(gradientPath, true);
		}

		/// <summary>
		/// Overlays wireframe lines on a region of the scale of width by height, starting at (left,
		/// top), for the step at stepIndex. Line layout comes from dmxda, or from dmxcz for
		/// waterfall series. Nothing is drawn when the series' wireframe type is None or the series
		/// is none of the four handled types.
		/// </summary>
		private void dmxcy(object series, float left, float top, float gridWidth, float gridHeight, float width, float height, System.Collections.Generic.List<PaletteStep> steps, int stepIndex)
		{
			System.Collections.Generic.List<fxpqn> paths = null;
			if (series is Series3D.SurfaceGridSeries3D)
			{
				Series3D.SurfaceGridSeries3D surfaceGridSeries3D = series as Series3D.SurfaceGridSeries3D;
				if (surfaceGridSeries3D.m_wireframeType != SurfaceWireframeType3D.None)
				{
					// The last argument says whether the series' palette is a Gradient.
					paths = this.dmxda(left, top, width, height, gridWidth, gridHeight, (LineStyle)surfaceGridSeries3D.m_lineStyleWireframe, surfaceGridSeries3D.m_wireframeType, steps, stepIndex, surfaceGridSeries3D.m_palette.m_type == PaletteType.Gradient);
				}
			}
			else if (series is Series3D.SurfaceMeshSeries3D)
			{
				Series3D.SurfaceMeshSeries3D surfaceMeshSeries3D = series as Series3D.SurfaceMeshSeries3D;
				if (surfaceMeshSeries3D.m_wireframeType != SurfaceWireframeType3D.None)
				{
					paths = this.dmxda(left, top, width, height, gridWidth, gridHeight, (LineStyle)surfaceMeshSeries3D.m_lineStyleWireframe, surfaceMeshSeries3D.m_wireframeType, steps, stepIndex, surfaceMeshSeries3D.m_palette.m_type == PaletteType.Gradient);
				}
			}
			else if (series is Series3D.WaterfallSeries3D)
			{
				Series3D.WaterfallSeries3D waterfallSeries3D = series as Series3D.WaterfallSeries3D;
				if (waterfallSeries3D.m_wireframeStyle != WaterfallWireframeType.None)
				{
					paths = this.dmxcz(left, top, width, height, gridWidth, gridHeight, (LineStyle)waterfallSeries3D.m_lineStyleWireframe, waterfallSeries3D.m_wireframeStyle, steps, stepIndex, waterfallSeries3D.m_palette.m_type == PaletteType.Gradient);
				}
			}
			else if (series is SeriesXY.IntensitySeriesBase)
			{
				SeriesXY.IntensitySeriesBase intensitySeriesBase = series as SeriesXY.IntensitySeriesBase;
				if (intensitySeriesBase.m_wireframeType != SurfaceWireframeType.None)
				{
					// The intensity series' wireframe type is converted through
					// ExtensionsClass.qiqvi before dmxda is called.
					paths = this.dmxda(left, top, width, height, gridWidth, gridHeight, intensitySeriesBase.m_lineStyleWireframe, ExtensionsClass.qiqvi(intensitySeriesBase.m_wireframeType), steps, stepIndex, intensitySeriesBase.m_palette.m_type == PaletteType.Gradient);
				}
			}
			if (paths != null)
			{
				foreach (fxpqn item in paths)
				{
					this.wtenx.qpnhr(item, true);
				}
			}
		}

		/// <summary>
		/// Builds the wireframe paths for a waterfall series. It works on a copy of the series line
		/// style's color, pattern and width, so the series' own style is left unchanged. For
		/// WireframePalettedByY the copy takes the color of step stepIndex.
		/// </summary>
		private System.Collections.Generic.List<fxpqn> dmxcz(float left, float top, float width, float height, float gridWidth, float gridHeight, LineStyle lineStyle, WaterfallWireframeType wireframeType, System.Collections.Generic.List<PaletteStep> steps, int stepIndex, bool isGradient)
		{
			LineStyle wireLineStyle = new LineStyle(null);
			wireLineStyle.cjkkl = lineStyle.cjkkl;
			wireLineStyle.m_enumPattern = lineStyle.m_enumPattern;
			wireLineStyle.m_dWidth = lineStyle.m_dWidth;
			if (wireframeType == WaterfallWireframeType.WireframePalettedByY)
			{
				wireLineStyle.cjkkl = steps[stepIndex].cjkkl;
			}
			System.Collections.Generic.List<fxpqn> result = null;
			// Each waterfall wireframe type is mapped to the matching surface type. Wireframe and
			// WireframePalettedByY go to dmxdc. WireframeSourcePointColored goes to dmxdb, which
			// gets no steps. None returns null, and dmxcy then draws nothing.
			switch (wireframeType)
			{
				case WaterfallWireframeType.Wireframe:
					result = this.dmxdc(left, top, width, height, gridWidth, gridHeight, SurfaceWireframeType3D.Wireframe, steps, stepIndex, wireLineStyle, isGradient);
					break;
				case WaterfallWireframeType.WireframePalettedByY:
					result = this.dmxdc(left, top, width, height, gridWidth, gridHeight, SurfaceWireframeType3D.WireframePalettedByY, steps, stepIndex, wireLineStyle, isGradient);
					break;
				case WaterfallWireframeType.WireframeSourcePointColored:
					result = this.dmxdb(left, top, width, height, gridWidth, gridHeight, SurfaceWireframeType3D.WireframeSourcePointColored, wireLineStyle);
					break;
				case WaterfallWireframeType.None:
					break;
			}
			// The copied style is disposed once the paths are built.
			wireLineStyle.Dispose();
			return result;
		}
	}
}
