/*
 * Builds the palette previews drawn in a legend box for surface, waterfall and intensity series.
 * UND lays out a horizontal colour scale as one gradient-filled item, with separator rectangles
 * between palette steps and value labels below it. VND picks the wireframe preview for one palette
 * step from the series type and its wireframe setting; the two WND overloads then route it to YND
 * (straight grid lines), XND (grid lines blended through consecutive LR entries) or AOD and ZND
 * (dot grids). These builders return lists of UC items, which VND passes one by one to QAB.HB. BOD
 * fills a rectangle either once or as stacked bands. UND only appends to the lists it is given,
 * and it reads steps[0], so steps must not be empty.
 */
using A;
using Arction.Wpf.SemibindableCharting.Views;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Arction.Wpf.SemibindableCharting
{
	public sealed partial class LightningChartUltimate
	{
		/// <summary>
		/// Lays out the scale left to right, giving each palette step a width in proportion to its
		/// share of the value span. The width of step i is scaleRect.Width × (max of step i − max
		/// of step i−1) / (last max − palette min), and step 0 starts from the palette minimum.
		/// Example: min 0, step maxima 10, 30, 100 and width 200 give segments 20, 40 and 140 wide.
		/// Each step's label is centred on the step's left edge. A label is dropped when LYC
		/// reports it against labels already placed, or when its show flag is off.
		/// </summary>
		private void UND(int left, int top, int labelOffset, object series, LegendBoxBase legendBox, double contourLineWidth, string valueFormat, RectangleF scaleRect, ValueRangePalette palette, List<PaletteStep> steps, PointInt offset, List<JH> labels, List<Arction.RenderingDefinitions.BatchTextDrawItem> textItems, List<RectangleF> separatorRects, List<Fill> separatorFills)
		{
			LegendBoxSurfaces lbs = this.GYC(legendBox);
			// This default width holds for any series type that none of the checks below matches.
			float separatorWidth = (float)contourLineWidth;
			float scaleHeight = lbs.m_iScaleSizeDim2;
			Color textColor = legendBox.m_colorSeriesValue;
			Font font = legendBox.m_fontValueText.m_fontWinforms;
			int labelGap = lbs.m_iScaleBorderWidth * 2;
			bool isWaterfall = series is Arction.Wpf.SemibindableCharting.Series3D.WaterfallSeries3D;
			// For these three series types the separator width is zero when contours are Off, so
			// no separator rectangles are produced; otherwise it is contourLineWidth.
			if (isWaterfall)
			{
				Arction.Wpf.SemibindableCharting.Series3D.WaterfallSeries3D waterfallSeries3D = series as Arction.Wpf.SemibindableCharting.Series3D.WaterfallSeries3D;
				separatorWidth = (float)((waterfallSeries3D.m_contourLineStyle == TriangleContourStyle.Off) ? 0.0 : contourLineWidth);
			}
			else
			{
				bool isSurfaceGrid = series is Arction.Wpf.SemibindableCharting.Series3D.SurfaceGridSeries3D;
				if (isSurfaceGrid)
				{
					Arction.Wpf.SemibindableCharting.Series3D.SurfaceGridSeries3D surfaceGridSeries3D = series as Arction.Wpf.SemibindableCharting.Series3D.SurfaceGridSeries3D;
					separatorWidth = (float)((surfaceGridSeries3D.m_contourLineType == TriangleContourStyle.Off) ? 0.0 : contourLineWidth);
				}
				else
				{
					bool isSurfaceMesh = series is Arction.Wpf.SemibindableCharting.Series3D.SurfaceMeshSeries3D;
					if (isSurfaceMesh)
					{
						Arction.Wpf.SemibindableCharting.Series3D.SurfaceMeshSeries3D surfaceMeshSeries3D = series as Arction.Wpf.SemibindableCharting.Series3D.SurfaceMeshSeries3D;
						separatorWidth = (float)((surfaceMeshSeries3D.m_contourLineType == TriangleContourStyle.Off) ? 0.0 : contourLineWidth);
					}
					else
					{
						bool isIntensity = series is Arction.Wpf.SemibindableCharting.SeriesXY.IntensitySeriesBase;
						if (isIntensity)
						{
							Arction.Wpf.SemibindableCharting.SeriesXY.IntensitySeriesBase intensitySeriesBase = series as Arction.Wpf.SemibindableCharting.SeriesXY.IntensitySeriesBase;
							// Intensity series ignore contourLineWidth: the width is 2 with a
							// wireframe plus contours, 1 with contours alone, and 0 with contours
							// off.
							bool wireframeWithContours = intensitySeriesBase.m_wireframeType == SurfaceWireframeType.Wireframe && intensitySeriesBase.m_contourLineType != TriangleContourStyle.Off;
							if (wireframeWithContours)
							{
								separatorWidth = 2f;
							}
							else
							{
								separatorWidth = ((intensitySeriesBase.m_contourLineType == TriangleContourStyle.Off) ? 0f : 1f);
							}
							Arction.Wpf.SemibindableCharting.SeriesXY.IntensityMeshSeries.GetSurfaceMeshFillStyle(intensitySeriesBase);
						}
					}
				}
			}
			// This single item gets the scale's corner points here and the gradient brush after
			// the loop. It is handed to QAB.HB only at the very end.
			UC uc = new UC(UC.TC.K);
			uc.Q(new PointFloat[]
			{
				new PointFloat(scaleRect.Location.X, scaleRect.Location.Y),
				new PointFloat(scaleRect.Right, scaleRect.Bottom)
			});
			int count = steps.Count;
			// The brush is horizontal (angle 0). Its two end colours are replaced by the
			// multi-colour blend assigned after the loop. TileFlipX mirrors the gradient if it is
			// painted beyond scaleRect.
			LinearGradientBrush linearGradientBrush = new LinearGradientBrush(scaleRect, steps[0].m_color, steps[count - 1].m_color, 0f);
			linearGradientBrush.WrapMode = WrapMode.TileFlipX;
			// Holds one colour and one position per palette step.
			ColorBlend colorBlend = new ColorBlend(count);
			// x is a running horizontal offset. It starts at offset.X and grows by each segment
			// width plus separator width at the end of every pass, so separators and labels move
			// right step by step.
			float x = (float)offset.X;
			float y = (float)offset.Y;
			float scaleLeft = (float)left + x;
			float scaleTop = (float)top + y;
			// This is the value span of the whole scale. If it is zero, the width divisions below
			// give infinity or NaN in double arithmetic.
			double totalRange = steps[count - 1].m_dMaxValue - palette.m_dMinValue;
			double width = scaleRect.Width;
			// Width of the first segment, from the palette minimum up to the first step's maximum.
			double stepRange = Math.Abs(steps[0].m_dMaxValue - palette.m_dMinValue);
			double stepWidth = width * stepRange / totalRange;
			float segmentWidth = (float)stepWidth;
			bool hasSeparators = 0f < separatorWidth;
			if (hasSeparators)
			{
				// Places a separator at the right edge of the first segment, coloured by XYC for
				// step 0.
				RectangleF separatorRect = new RectangleF(scaleLeft + segmentWidth, scaleTop, separatorWidth, scaleHeight);
				Fill separatorFill = new Fill((IChartNode)null)
				{
					m_color = this.XYC(series, steps, 0),
					m_enumGradientFillType = GradientFill.Solid,
					m_enumStyle = RectFillStyle.ColorOnly
				};
				separatorRects.Add(separatorRect);
				separatorFills.Add(separatorFill);
			}
			double range = (double)steps[count - 1].m_dMaxValue - (double)palette.m_dMinValue;
			double minValue = (double)palette.m_dMinValue;
			for (int i = 0; i < count; i++)
			{
				colorBlend.Colors[i] = steps[i].m_color;
				// Each position is the fraction of the span at which that step's maximum lies;
				// with min 0 and maxima 10, 30, 100 the positions are 0.1, 0.3 and 1.0. The last
				// one is always 1.0. Position 0 is then forced to 0 in the else branch, because
				// ColorBlend requires the positions to start at 0 and end at 1.
				colorBlend.Positions[i] = (float)(((double)steps[i].m_dMaxValue - minValue) / range);
				// Step 0 is labelled with the palette minimum in valueFormat. Later steps take
				// their text from TK.ZB for the previous index, which matches the fact that each
				// label sits on the left boundary of its step.
				string text = palette.m_dMinValue.ToString(valueFormat);
				bool isAfterFirst = 0 < i;
				if (isAfterFirst)
				{
					text = TK.ZB(series, palette, i - 1);
					// Recomputes the segment width for this step from its own value span, using
					// the same proportion as the first segment.
					stepRange = steps[i].m_dMaxValue - steps[i - 1].m_dMaxValue;
					stepWidth = stepRange * width / totalRange;
					segmentWidth = (float)stepWidth;
				}
				else
				{
					colorBlend.Positions[0] = 0f;
				}
				// Separators go only between steps, never after the last one.
				bool addSeparator = 0f < separatorWidth && i < count - 1;
				if (addSeparator)
				{
					RectangleF separatorRect = new RectangleF((float)left + x + segmentWidth, scaleTop, separatorWidth, scaleHeight);
					Fill separatorFill = new Fill((IChartNode)null)
					{
						m_color = this.XYC(series, steps, i),
						m_enumGradientFillType = GradientFill.Solid,
						m_enumStyle = RectFillStyle.ColorOnly
					};
					separatorRects.Add(separatorRect);
					separatorFills.Add(separatorFill);
				}
				Rectangle rectangle = this.TV(text, font);
				// The label is centred horizontally on the step's left edge. Vertically it sits
				// below the scale: offset.Y plus labelOffset plus the scale height, plus a gap of
				// twice the scale border width.
				float labelX = (float)left + x - (float)rectangle.Width / 2f;
				float labelY = (float)top + (float)offset.Y + (float)labelOffset + scaleHeight + (float)labelGap;
				rectangle.Location = new Point((int)labelX, (int)labelY);
				// Labels for every step but the last follow this branch. The first step uses the
				// palette's minimum-label flag, and the others use their own step flag.
				bool fitsBeforeLast = i < count - 1 && !this.LYC(labels, rectangle);
				if (fitsBeforeLast)
				{
					bool showLabel = (i == 0) ? palette.m_bShowMinValueLegendLabel : steps[i].m_bShowLegendLabel;
					if (showLabel)
					{
						labels.Add(new JH(text, rectangle, false));
						// A reference to field C of the JH just added is passed to the text item,
						// so that entry stays linked to the drawn text.
						Arction.RenderingDefinitions.BatchTextDrawItem item2 = new Arction.RenderingDefinitions.BatchTextDrawItem(lbs, null, text, new Arction.RenderingDefinitions.PointFloat(labelX, labelY), font, textColor, (Arction.RenderingDefinitions.Alignment)3, (Arction.RenderingDefinitions.Alignment)3, 0.0, ref labels[labels.Count - 1].C);
						item2.m_rectFTextMeasured = (RectangleF)this.TV(text, font);
						textItems.Add(item2);
					}
				}
				else
				{
					// The last step's left-edge label is placed with extra care. It is kept only
					// if its show flag is set, LYC does not report it against the placed labels,
					// and it would not meet the closing label. The closing label is measured at
					// labelX + segmentWidth + separatorWidth, which is the right end of the scale.
					bool isLast = i == count - 1;
					if (isLast)
					{
						string text2 = TK.ZB(series, palette, count - 1);
						Rectangle rectangle2 = this.TV(text2, font);
						rectangle2.Location = new Point((int)(labelX + segmentWidth + separatorWidth), (int)labelY);
						bool showLastLabel = steps[count - 1].m_bShowLegendLabel && !this.LYC(labels, rectangle);
						if (showLastLabel)
						{
							List<JH> currentLabel = new List<JH>
							{
								new JH(text, rectangle, false)
							};
							bool fitsBesideEnd = !this.LYC(currentLabel, rectangle2);
							if (fitsBesideEnd)
							{
								labels.Add(new JH(text, rectangle, false));
								Arction.RenderingDefinitions.BatchTextDrawItem item3 = new Arction.RenderingDefinitions.BatchTextDrawItem(lbs, null, text, new Arction.RenderingDefinitions.PointFloat(labelX, labelY), font, textColor, (Arction.RenderingDefinitions.Alignment)3, (Arction.RenderingDefinitions.Alignment)3, 0.0, ref labels[labels.Count - 1].C);
								item3.m_rectFTextMeasured = (RectangleF)this.TV(text, font);
								textItems.Add(item3);
							}
						}
					}
				}
				// Moves the offset past this segment and its separator, so that the next label and
				// separator start at the next step's left edge.
				x += segmentWidth + separatorWidth;
			}
			// The closing label for the scale's maximum is centred at left + x, which after the
			// loop is the scale's right end. It is stored with Rectangle.Empty and added without
			// any overlap check. rectangle.Width / 2 here is integer division.
			bool m_bShowLegendLabel = steps[count - 1].m_bShowLegendLabel;
			if (m_bShowLegendLabel)
			{
				string text3 = TK.ZB(series, palette, count - 1);
				Rectangle rectangle = this.TV(text3, font);
				labels.Add(new JH(text3, Rectangle.Empty, false));
				Arction.RenderingDefinitions.BatchTextDrawItem item4 = new Arction.RenderingDefinitions.BatchTextDrawItem(lbs, null, text3, new Arction.RenderingDefinitions.PointFloat((float)left + x - rectangle.Width / 2, (float)top + (float)offset.Y + (float)labelOffset + scaleHeight + (float)labelGap), font, textColor, (Arction.RenderingDefinitions.Alignment)3, (Arction.RenderingDefinitions.Alignment)3, 0.0, ref labels[labels.Count - 1].C);
				item4.m_rectFTextMeasured = (RectangleF)this.TV(text3, font);
				textItems.Add(item4);
			}
			// The blend is assigned only now, because the loop has just filled its colours and
			// positions.
			linearGradientBrush.InterpolationColors = colorBlend;
			uc.J = linearGradientBrush;
			this.QAB.HB(uc, true);
		}

		/// <summary>
		/// Draws the wireframe preview for one palette step. It checks the series type in this
		/// order: surface grid, surface mesh, waterfall, intensity. A preview is built only when
		/// that series' wireframe type is above None, and the gradient flag is true when its
		/// palette type is Gradient. The intensity wireframe type is converted with EC() before the
		/// call. When nothing matches, source stays null and nothing is drawn.
		/// </summary>
		private void VND(object series, float x, float y, float stepX, float stepY, float width, float height, List<PaletteStep> steps, int stepIndex)
		{
			List<UC> source = null;
			bool isSurfaceGrid = series is Arction.Wpf.SemibindableCharting.Series3D.SurfaceGridSeries3D;
			if (isSurfaceGrid)
			{
				Arction.Wpf.SemibindableCharting.Series3D.SurfaceGridSeries3D surfaceGridSeries3D = series as Arction.Wpf.SemibindableCharting.Series3D.SurfaceGridSeries3D;
				bool hasWireframe = surfaceGridSeries3D.m_wireframeType > SurfaceWireframeType3D.None;
				if (hasWireframe)
				{
					source = this.WND(x, y, width, height, stepX, stepY, (LineStyle)surfaceGridSeries3D.m_lineStyleWireframe, surfaceGridSeries3D.m_wireframeType, steps, stepIndex, surfaceGridSeries3D.m_palette.m_type == PaletteType.Gradient);
				}
			}
			else
			{
				bool isSurfaceMesh = series is Arction.Wpf.SemibindableCharting.Series3D.SurfaceMeshSeries3D;
				if (isSurfaceMesh)
				{
					Arction.Wpf.SemibindableCharting.Series3D.SurfaceMeshSeries3D surfaceMeshSeries3D = series as Arction.Wpf.SemibindableCharting.Series3D.SurfaceMeshSeries3D;
					bool hasWireframe = surfaceMeshSeries3D.m_wireframeType > SurfaceWireframeType3D.None;
					if (hasWireframe)
					{
						source = this.WND(x, y, width, height, stepX, stepY, (LineStyle)surfaceMeshSeries3D.m_lineStyleWireframe, surfaceMeshSeries3D.m_wireframeType, steps, stepIndex, surfaceMeshSeries3D.m_palette.m_type == PaletteType.Gradient);
					}
				}
				else
				{
					bool isWaterfall = series is Arction.Wpf.SemibindableCharting.Series3D.WaterfallSeries3D;
					if (isWaterfall)
					{
						Arction.Wpf.SemibindableCharting.Series3D.WaterfallSeries3D waterfallSeries3D = series as Arction.Wpf.SemibindableCharting.Series3D.WaterfallSeries3D;
						bool hasWireframe = waterfallSeries3D.m_wireframeStyle > WaterfallWireframeType.None;
						if (hasWireframe)
						{
							source = this.WND(x, y, width, height, stepX, stepY, (LineStyle)waterfallSeries3D.m_lineStyleWireframe, waterfallSeries3D.m_wireframeStyle, steps, stepIndex, waterfallSeries3D.m_palette.m_type == PaletteType.Gradient);
						}
					}
					else
					{
						bool isIntensity = series is Arction.Wpf.SemibindableCharting.SeriesXY.IntensitySeriesBase;
						if (isIntensity)
						{
							Arction.Wpf.SemibindableCharting.SeriesXY.IntensitySeriesBase intensitySeriesBase = series as Arction.Wpf.SemibindableCharting.SeriesXY.IntensitySeriesBase;
							bool hasWireframe = intensitySeriesBase.m_wireframeType > SurfaceWireframeType.None;
							if (hasWireframe)
							{
								source = this.WND(x, y, width, height, stepX, stepY, intensitySeriesBase.m_lineStyleWireframe, intensitySeriesBase.m_wireframeType.EC(), steps, stepIndex, intensitySeriesBase.m_palette.m_type == PaletteType.Gradient);
							}
						}
					}
				}
			}
			bool hasItems = source != null;
			if (hasItems)
			{
				foreach (UC uc in source)
				{
					this.QAB.HB(uc, true);
				}
			}
		}

		private List<UC> WND(float x, float y, float width, float height, float stepX, float stepY, LineStyle baseStyle, WaterfallWireframeType wireframeType, List<PaletteStep> steps, int stepIndex, bool gradient)
		{
			// The series' wireframe style is copied into a temporary style, so later colour
			// changes, such as YND's, never touch the series' own style. The copy is disposed
			// after the builders return.
			Arction.Wpf.SemibindableCharting.LineStyle lineStyle = new Arction.Wpf.SemibindableCharting.LineStyle((IChartNode)null);
			lineStyle.m_color = baseStyle.m_color;
			lineStyle.m_enumPattern = baseStyle.m_enumPattern;
			lineStyle.m_fWidth = baseStyle.m_fWidth;
			// Colouring by Y takes the current palette step's colour in place of the wireframe
			// colour.
			bool palettedByY = wireframeType == WaterfallWireframeType.WireframePalettedByY;
			if (palettedByY)
			{
				lineStyle.m_color = steps[stepIndex].m_color;
			}
			List<UC> result = null;
			// Waterfall types are mapped onto the matching surface types. A value not listed here
			// leaves the result null, and VND then draws nothing.
			switch (wireframeType)
			{
			case WaterfallWireframeType.Wireframe:
				result = this.YND(x, y, width, height, stepX, stepY, SurfaceWireframeType3D.Wireframe, steps, stepIndex, lineStyle, gradient);
				break;
			case WaterfallWireframeType.WireframePalettedByY:
				result = this.YND(x, y, width, height, stepX, stepY, SurfaceWireframeType3D.WireframePalettedByY, steps, stepIndex, lineStyle, gradient);
				break;
			case WaterfallWireframeType.WireframeSourcePointColored:
				result = this.XND(x, y, width, height, stepX, stepY, SurfaceWireframeType3D.WireframeSourcePointColored, lineStyle);
				break;
			}
			lineStyle.Dispose();
			return result;
		}

		private List<UC> WND(float x, float y, float width, float height, float stepX, float stepY, LineStyle baseStyle, SurfaceWireframeType3D wireframeType, List<PaletteStep> steps, int stepIndex, bool gradient)
		{
			Arction.Wpf.SemibindableCharting.LineStyle lineStyle = new Arction.Wpf.SemibindableCharting.LineStyle((IChartNode)null);
			lineStyle.m_color = baseStyle.m_color;
			lineStyle.m_enumPattern = baseStyle.m_enumPattern;
			// Unlike the waterfall overload, the copy also gets KBB set to DC.C, which the
			// builders pass on to each line style they create.
			lineStyle.KBB = DC.C;
			lineStyle.m_fWidth = baseStyle.m_fWidth;
			List<UC> result = null;
			switch (wireframeType)
			{
			case SurfaceWireframeType3D.Dots:
				// Dot previews use a height cut by half a row step and are built column by column.
				// Plain dots always pass gradient false, so they take the line colour throughout.
				result = this.AOD(true, x, y, stepX, stepY, width, height - stepY / 2f, wireframeType, lineStyle.m_color, steps, stepIndex, false, false);
				break;
			case SurfaceWireframeType3D.DotsPalettedByY:
			case SurfaceWireframeType3D.DotsPalettedByValue:
				result = this.AOD(true, x, y, stepX, stepY, width, height - stepY / 2f, wireframeType, lineStyle.m_color, steps, stepIndex, gradient, false);
				break;
			case SurfaceWireframeType3D.DotsSourcePointColored:
				result = this.ZND(true, x, y, width, height, stepX, stepY);
				break;
			case SurfaceWireframeType3D.Wireframe:
			case SurfaceWireframeType3D.WireframePalettedByY:
			case SurfaceWireframeType3D.WireframePalettedByValue:
				result = this.YND(x, y, width, height, stepX, stepY, wireframeType, steps, stepIndex, lineStyle, gradient);
				break;
			case SurfaceWireframeType3D.WireframeSourcePointColored:
				result = this.XND(x, y, width, height, stepX, stepY, wireframeType, lineStyle);
				break;
			}
			lineStyle.Dispose();
			return result;
		}

		/// <summary>
		/// Draws full-width horizontal lines every stepY, then vertical pieces one row step long in
		/// each column. Each line's colour comes from splitting the height into LR.Length − 1 equal
		/// bands and blending from one band's LR entry toward the next by how far the row lies into
		/// the band. Example: height 100 with 5 entries gives bands 25 high. With stepY 10 and y 0,
		/// the row at 60 is in band 2 and 40% of the way through it.
		/// </summary>
		private List<UC> XND(float x, float y, float width, float height, float stepX, float stepY, SurfaceWireframeType3D wireframeType, LineStyle baseStyle)
		{
			List<UC> list = new List<UC>();
			Color red = Color.Red;
			Color violet = Color.Violet;
			PointFloat[] points = new PointFloat[2];
			int colorCount = LightningChartUltimate.LR.Length;
			float segmentHeight = height / (float)(colorCount - 1);
			float segmentStart = y;
			int colorIndex = 0;
			for (float rowY = y; rowY < y + height; rowY += stepY)
			{
				// The band advances at most once per row, so the band index follows the row
				// position in one-band increments.
				bool nextSegment = segmentStart + segmentHeight < rowY;
				if (nextSegment)
				{
					segmentStart += segmentHeight;
					colorIndex++;
				}
				double percent = (double)((rowY - segmentStart) / segmentHeight * 100f);
				red = LightningChartUltimate.LR[colorIndex];
				violet = LightningChartUltimate.LR[colorIndex + 1];
				points[0] = new PointFloat(x, rowY);
				points[1] = new PointFloat(x + width, rowY);
				// Each line gets its own temporary style carrying the base style's pattern, width
				// and anti-aliasing, and it is disposed once SB has used it.
				Arction.Wpf.SemibindableCharting.LineStyle lineStyle = new Arction.Wpf.SemibindableCharting.LineStyle((IChartNode)null);
				lineStyle.m_color = red.CalculateGradient(violet, percent);
				lineStyle.m_enumAntiAliasing = baseStyle.m_enumAntiAliasing;
				lineStyle.KBB = baseStyle.KBB;
				lineStyle.m_enumPattern = baseStyle.m_enumPattern;
				lineStyle.m_fWidth = baseStyle.m_fWidth;
				lineStyle.m_iPatternScale = baseStyle.m_iPatternScale;
				list.Add(this.QAB.SB(points, true, lineStyle, false));
				lineStyle.Dispose();
			}
			for (float columnX = x; columnX < x + width; columnX += stepX)
			{
				segmentStart = y;
				colorIndex = 0;
				for (float rowY = y; rowY < y + height; rowY += stepY)
				{
					// The last vertical piece is pulled back so that it ends exactly at y +
					// height. After that, the next increment reaches y + height and the loop
					// stops.
					bool pastEnd = y + height < rowY + stepY;
					if (pastEnd)
					{
						rowY = y + height - stepY;
					}
					bool nextSegment = segmentStart + segmentHeight < rowY;
					if (nextSegment)
					{
						segmentStart += segmentHeight;
						colorIndex++;
					}
					double percent = (double)((rowY - segmentStart) / segmentHeight * 100f);
					red = LightningChartUltimate.LR[colorIndex];
					violet = LightningChartUltimate.LR[colorIndex + 1];
					points[0] = new PointFloat(columnX, rowY);
					points[1] = new PointFloat(columnX, rowY + stepY);
					LineStyle lineStyle2 = new Arction.Wpf.SemibindableCharting.LineStyle((IChartNode)null);
					lineStyle2.m_color = red.CalculateGradient(violet, percent);
					lineStyle2.m_enumAntiAliasing = baseStyle.m_enumAntiAliasing;
					lineStyle2.KBB = baseStyle.KBB;
					lineStyle2.m_enumPattern = baseStyle.m_enumPattern;
					lineStyle2.m_fWidth = baseStyle.m_fWidth;
					lineStyle2.m_iPatternScale = baseStyle.m_iPatternScale;
					list.Add(this.QAB.SB(points, true, lineStyle2, false));
					lineStyle2.Dispose();
				}
			}
			return list;
		}

		/// <summary>
		/// color is this step's colour, and color2 is the previous step's colour, or the same
		/// colour for step 0. Gradient lines run from color2 toward color.
		/// </summary>
		private List<UC> YND(float x, float y, float width, float height, float stepX, float stepY, SurfaceWireframeType3D wireframeType, List<PaletteStep> steps, int stepIndex, Arction.Wpf.SemibindableCharting.LineStyle baseStyle, bool gradient)
		{
			List<UC> list = new List<UC>();
			Color color = steps[stepIndex].m_color;
			Color color2 = (1 <= stepIndex) ? steps[stepIndex - 1].m_color : color;
			bool isPlainWireframe = wireframeType == SurfaceWireframeType3D.Wireframe;
			// A plain wireframe always uses the base line colour, without a gradient. Paletted
			// types instead write the step colour into baseStyle, which is the temporary copy made
			// by WND.
			if (isPlainWireframe)
			{
				gradient = false;
				color = baseStyle.m_color;
			}
			else
			{
				bool isPaletted = wireframeType == SurfaceWireframeType3D.WireframePalettedByY || wireframeType == SurfaceWireframeType3D.WireframePalettedByValue;
				if (isPaletted)
				{
					baseStyle.m_color = color;
				}
			}
			PointFloat[] points = new PointFloat[2];
			double segmentIndex = 0.0;
			// This is the number of stepX segments across the width. Each segment's blend percent
			// is 100 × index / count; for width 100 and stepX 20 that gives 0, 20, 40, 60 and 80.
			double segmentCount = (double)(width / stepX);
			for (float rowY = y; rowY < y + height; rowY += stepY)
			{
				if (gradient)
				{
					segmentIndex = 0.0;
					// The gradient rows stop 1 unit short of the right edge. The last segment is
					// pulled back to end at x + width − 1, after which the loop ends.
					for (float columnX = x; columnX < x + width - 1f; columnX += stepX)
					{
						bool pastEnd = x + width - 1f < columnX + stepX;
						if (pastEnd)
						{
							columnX = x + width - stepX - 1f;
						}
						double percent = 100.0 * segmentIndex / segmentCount;
						points[0] = new PointFloat(columnX, rowY);
						points[1] = new PointFloat(columnX + stepX, rowY);
						Arction.Wpf.SemibindableCharting.LineStyle lineStyle = new Arction.Wpf.SemibindableCharting.LineStyle((IChartNode)null);
						lineStyle.m_color = color2.CalculateGradient(color, percent);
						lineStyle.m_enumAntiAliasing = baseStyle.m_enumAntiAliasing;
						lineStyle.KBB = baseStyle.KBB;
						lineStyle.m_enumPattern = baseStyle.m_enumPattern;
						lineStyle.m_fWidth = baseStyle.m_fWidth;
						lineStyle.m_iPatternScale = baseStyle.m_iPatternScale;
						list.Add(this.QAB.SB(points, true, lineStyle, false));
						lineStyle.Dispose();
						segmentIndex += 1.0;
					}
				}
				else
				{
					// Without a gradient, each row is one full-width line in the base style.
					points[0] = new PointFloat(x, rowY);
					points[1] = new PointFloat(x + width, rowY);
					list.Add(this.QAB.SB(points, true, baseStyle, false));
				}
			}
			segmentIndex = 0.0;
			segmentCount = (double)(width / stepX);
			// Vertical lines span the full height. With a gradient, each column's colour steps by
			// the same percent sequence as the row segments.
			for (float columnX = x; columnX < x + width; columnX += stepX)
			{
				points[0] = new PointFloat(columnX, y);
				points[1] = new PointFloat(columnX, y + height);
				if (gradient)
				{
					LineStyle lineStyle2 = new Arction.Wpf.SemibindableCharting.LineStyle((IChartNode)null);
					lineStyle2.m_enumAntiAliasing = baseStyle.m_enumAntiAliasing;
					lineStyle2.KBB = baseStyle.KBB;
					lineStyle2.m_enumPattern = baseStyle.m_enumPattern;
					lineStyle2.m_fWidth = baseStyle.m_fWidth;
					lineStyle2.m_iPatternScale = baseStyle.m_iPatternScale;
					double percent = 100.0 * segmentIndex / segmentCount;
					lineStyle2.m_color = color2.CalculateGradient(color, percent);
					list.Add(this.QAB.SB(points, true, lineStyle2, false));
					lineStyle2.Dispose();
					segmentIndex += 1.0;
				}
				else
				{
					list.Add(this.QAB.SB(points, true, baseStyle, false));
				}
			}
			return list;
		}

		/// <summary>
		/// Builds one dot item with one point and one colour per grid cell, placed at cell centres.
		/// The arrays are sized from floor(extent / step + 1) in each direction, with both counts
		/// at least 1. In the column branch the colour follows LR bands down the height, the same
		/// way XND colours its lines. The row branch walks rows from the bottom up and takes the
		/// colour from LR bands across the width.
		/// </summary>
		private List<UC> ZND(bool byColumns, float x, float y, float width, float height, float stepX, float stepY)
		{
			List<UC> list = new List<UC>();
			Color red = Color.Red;
			Color violet = Color.Violet;
			float columnCount = (float)((int)(width / stepX + 1f));
			float rowCount = (float)((int)(height / stepY + 1f));
			int pointCount = (int)(Math.Max(1f, columnCount) * Math.Max(1f, rowCount));
			PointFloat[] array = new PointFloat[pointCount];
			Color[] array2 = new Color[pointCount];
			int pointIndex = 0;
			int colorCount = LightningChartUltimate.LR.Length;
			if (byColumns)
			{
				float segmentHeight = height / (float)(colorCount - 1);
				for (float columnX = 0f; columnX < width; columnX += stepX)
				{
					float segmentStart = 0f;
					int colorIndex = 0;
					// Rows stop before height − stepY / 2, so a last row less than half a step
					// high gets no dots.
					for (float rowY = 0f; rowY < height - stepY / 2f; rowY += stepY)
					{
						bool nextSegment = segmentStart + segmentHeight < rowY;
						if (nextSegment)
						{
							segmentStart += segmentHeight;
							colorIndex++;
						}
						double percent = (double)((rowY - segmentStart) / segmentHeight * 100f);
						red = LightningChartUltimate.LR[colorIndex];
						violet = LightningChartUltimate.LR[colorIndex + 1];
						array2[pointIndex] = red.CalculateGradient(violet, percent);
						array[pointIndex++] = new PointFloat(x + columnX + stepX / 2f, y + rowY + stepY / 2f);
					}
				}
			}
			else
			{
				float segmentWidth = width / (float)(colorCount - 1);
				// Row centres are measured upward from the bottom: y + rowY − stepY / 2.
				for (float rowY = height; 0f < rowY - stepY / 2f; rowY -= stepY)
				{
					float segmentStart = 0f;
					int colorIndex = 0;
					for (float columnX = 0f; columnX < width; columnX += stepX)
					{
						bool nextSegment = segmentStart + segmentWidth < columnX;
						if (nextSegment)
						{
							segmentStart += segmentWidth;
							colorIndex++;
						}
						double percent = (double)((columnX - segmentStart) / segmentWidth * 100f);
						red = LightningChartUltimate.LR[colorIndex];
						violet = LightningChartUltimate.LR[colorIndex + 1];
						array2[pointIndex] = red.CalculateGradient(violet, percent);
						array[pointIndex++] = new PointFloat(x + columnX + stepX / 2f, y + rowY - stepY / 2f);
					}
				}
			}
			list.Add(this.QAB.OC(array, array2));
			return list;
		}

		/// <summary>
		/// Builds one dot item coloured either flatly or in steps. Only DotsPalettedByY keeps the
		/// gradient flag. Plain dots use dotColor, and the other types use the step colour. With a
		/// gradient, every column or row gets one colour, stepped from the previous step's colour
		/// toward this one by 100 × index / count.
		/// </summary>
		private List<UC> AOD(bool byColumns, float x, float y, float stepX, float stepY, float width, float height, SurfaceWireframeType3D wireframeType, Color dotColor, List<PaletteStep> steps, int stepIndex, bool gradient, bool ascending)
		{
			Color color = steps[stepIndex].m_color;
			Color color2 = (1 <= stepIndex) ? steps[stepIndex - 1].m_color : color;
			float columnCount = (float)((int)(width / stepX + 1f));
			float rowCount = (float)((int)(height / stepY + 1f));
			int pointCount = (int)(Math.Max(1f, columnCount) * Math.Max(1f, rowCount));
			bool notPalettedByY = wireframeType != SurfaceWireframeType3D.DotsPalettedByY;
			if (notPalettedByY)
			{
				gradient = false;
			}
			PointFloat[] array = new PointFloat[pointCount];
			Color[] array2 = new Color[pointCount];
			Color color3 = color;
			bool isPlainDots = wireframeType == SurfaceWireframeType3D.Dots;
			if (isPlainDots)
			{
				color3 = dotColor;
			}
			double lineIndex = 0.0;
			int pointIndex = 0;
			if (byColumns)
			{
				// Columns run from the right edge (width) down to 0. For width 40 and stepX 10,
				// the columns at 40, 30, 20, 10 and 0 get percents 0, 20, 40, 60 and 80.
				for (float columnX = width; 0f <= columnX; columnX -= stepX)
				{
					if (gradient)
					{
						double percent = 100.0 * lineIndex / (double)columnCount;
						color3 = color2.CalculateGradient(color, percent);
						lineIndex += 1.0;
					}
					for (float rowY = 0f; rowY < height; rowY += stepY)
					{
						array2[pointIndex] = color3;
						array[pointIndex++] = new PointFloat(x + columnX + stepX / 2f, y + rowY + stepY / 2f);
					}
				}
			}
			else
			{
				// Both row orders place dots at y + rowY − stepY / 2. The ascending order starts
				// at the top, and the descending order starts at height and stops once less than
				// half a step remains.
				if (ascending)
				{
					for (float rowY = 0f; rowY < height; rowY += stepY)
					{
						if (gradient)
						{
							double percent = 100.0 * lineIndex / (double)rowCount;
							color3 = color2.CalculateGradient(color, percent);
							lineIndex += 1.0;
						}
						for (float columnX = 0f; columnX < width; columnX += stepX)
						{
							array2[pointIndex] = color3;
							array[pointIndex++] = new PointFloat(x + columnX + stepX / 2f, y + rowY - stepY / 2f);
						}
					}
				}
				else
				{
					for (float rowY = height; 0f < rowY - stepY / 2f; rowY -= stepY)
					{
						if (gradient)
						{
							double percent = 100.0 * lineIndex / (double)rowCount;
							color3 = color2.CalculateGradient(color, percent);
							lineIndex += 1.0;
						}
						for (float columnX = 0f; columnX < width; columnX += stepX)
						{
							array2[pointIndex] = color3;
							array[pointIndex++] = new PointFloat(x + columnX + stepX / 2f, y + rowY - stepY / 2f);
						}
					}
				}
			}
			return new List<UC>(1)
			{
				this.QAB.OC(array, array2)
			};
		}

		/// <summary>
		/// For FromSurfacePoints, the rectangle is split into LR.Length − 1 equal bands stacked
		/// from the top. Each band is filled through FND with a gradient between two consecutive LR
		/// entries, the lower-index entry as the gradient colour. Example: height 100 with 5
		/// entries gives four bands 25 high. The band colours are written into the caller's fill,
		/// so the fill keeps the last band's colours afterwards. Any other fill style makes a
		/// single FND call over the whole rectangle.
		/// </summary>
		private void BOD(SurfaceFillStyle fillStyle, RectangleF rect, Fill fill, RectangleF clipRect)
		{
			bool fromSurfacePoints = fillStyle == SurfaceFillStyle.FromSurfacePoints;
			if (fromSurfacePoints)
			{
				float bandHeight = rect.Height / (float)(LightningChartUltimate.LR.Length - 1);
				float bandY = rect.Y;
				int i = 0;
				while (i < LightningChartUltimate.LR.Length - 1)
				{
					RectangleF bandRect = new RectangleF(rect.X, bandY, rect.Width, bandHeight);
					fill.m_color = LightningChartUltimate.LR[i + 1];
					fill.m_colorGradient = LightningChartUltimate.LR[i];
					this.FND(bandRect, fill, true);
					bandY += bandHeight;
					i++;
				}
			}
			else
			{
				this.FND(rect, fill, true);
			}
		}
	}
}
