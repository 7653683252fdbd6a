/*
 * Lays out the surface and intensity palette entries of a legend box. SSC (vertical scale) and TSC
 * (horizontal scale, via USC) queue the entry's title rows and unit rows as label objects in the
 * shared labelAreas and labels lists, then call NSC for the visibility checkbox. LSC draws the
 * vertical scale itself: each palette step gets a pixel height in proportion to its value span,
 * with rounding remainders carried between steps, separator bands painted, boundary value labels
 * queued and the border stroked at the end. For each step it calls RSC for the fill and MSC, which
 * picks an OSC overload and then QSC or PSC from the series' wireframe setting and draws the
 * returned line primitives. Each label receives a reference to a field of an entry in labelAreas,
 * and DXC tests new value labels against the entries already there, so what LSC adds depends on
 * what was appended before it. The UY color array drives both the FromSurfacePoints fill in RSC
 * and the source-point colored grid in PSC.
 */
namespace Arction.WPF.LightningChartUltimate {
	using A;
	using B;
	using C;
	using Arction.WPF.LightningChartUltimate;
	using Arction.WPF.LightningChartUltimate.SeriesXY;
	using Arction.WPF.LightningChartUltimate.Series3D;
	using Arction.WPF.LightningChartUltimate.Annotations;
	using Arction.WPF.LightningChartUltimate.Titles;
	using Arction.WPF.LightningChartUltimate.Axes;
	using Arction.WPF.LightningChartUltimate.Views.ViewXY;
	using Arction.WPF.LightningChartUltimate.Views.View3D;

	using System;

	using System.Collections.Generic;


	using System.Drawing;
	using Point = Arction.WPF.LightningChartUltimate.PointInt;

	using System.IO.Packaging;


	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Markup;
	using System.Windows.Media;
	using DXGID = GD.DXGI;
	using Media3DID = GD.Media3D;
	using Media1 = System.Windows.Media;
	using Arction.WPF.LightningChartUltimate.Views;	

	// LightningChart Ultimate control.
	public sealed partial class LightningChartUltimate : ContentControl, IChartNode {
		
		/// <summary>
		/// Draws a vertical palette scale for one series at position, offset by left and top. Each
		/// palette step is filled with a height proportional to its share of the value range, steps
		/// are optionally separated by solid bands, value labels are queued to the right of the
		/// scale, and a border is drawn through HY last. With fromTop false the cursor starts at
		/// the bottom and climbs, so the lowest values sit at the bottom; with fromTop true the
		/// first step is drawn at the top and the cursor moves down.
		/// </summary>
		private void LSC(int left, int top, int margin, object series, bool fromTop, double separatorHeight, System.Drawing.Color surfaceColor, SurfaceFillStyle fillStyle, ValueRangePalette palette, LegendBoxBase legendBox, Point position, System.Collections.Generic.List<A.FH> labelAreas, System.Collections.Generic.List<A.HH> labels) {
            LegendBoxSurfaces surfaceLegend = YWC(legendBox);
            System.Drawing.Color valueColor = legendBox.m_colorSeriesValue;
            System.Drawing.Font valueFont = legendBox.m_fontValueText.m_fontWinforms;
            int borderWidth = surfaceLegend.m_iScaleBorderWidth;
            System.Drawing.Size gridSize = surfaceLegend.m_sizeGrid;
            float scaleTop = position.Y + margin;
            float stepGap = (float)separatorHeight;
            float border = borderWidth;
            float scaleWidth = surfaceLegend.m_iScaleSizeDim2;
            float scaleHeight = surfaceLegend.m_iScaleSizeDim1;
            float scaleLeft = position.X + border;
            // The scale's vertical origin is the legend position plus margin, and the drawing
            // cursor starts just inside the border.
            float cursor = scaleTop + border;
            // If the series has a contour line setting, it replaces separatorHeight: a one-pixel
            // band between steps when contour lines are on, none when they are off. Other series
            // types keep the separatorHeight argument.
            if (series is WaterfallSeries3D) stepGap = (series as WaterfallSeries3D).m_contourLineStyle == WaterfallContourLineStyle.None ? 0f : 1f;
            else if (series is SurfaceGridSeries3D) stepGap = (series as SurfaceGridSeries3D).m_contourLineType == SurfaceContourLineType.None ? 0f : 1f;
            else if (series is SurfaceMeshSeries3D) stepGap = (series as SurfaceMeshSeries3D).m_contourLineType == SurfaceContourLineType.None ? 0f : 1f;
            else if (series is IntensitySeriesBase) stepGap = (series as IntensitySeriesBase).m_contourLineType == SurfaceContourLineType.None ? 0f : 1f;

            // When drawing bottom-up, the cursor moves to the scale's lower edge, and each step
            // subtracts its own height before it is drawn.
            if (!fromTop) cursor += scaleHeight;
            float scaleX = left + scaleLeft;
            // When BJB and m_listSteps differ in count, SHD is called before CJB is read as the
            // step list.
            if (palette.BJB.Count != palette.m_listSteps.Count) palette.SHD();
            List<PaletteStep> steps = palette.CJB;
            int stepCount = steps.Count;
            // An empty palette draws nothing: no fill, labels or border.
            if (stepCount < 1) return;
            // Span from the palette minimum to the top of the last step; each step's pixel height
            // is its share of this span.
            double valueRange = steps[stepCount - 1].m_dMaxValue - palette.m_dMinValue;
            // Pixels left for the step bodies once the separators between steps are taken out. For
            // example, scaleHeight 100 with 5 steps and stepGap 1 leaves 96. If the separators use
            // up all the height, the method returns before drawing anything.
            double fillHeight = scaleHeight - (stepCount - 1) * stepGap;
            string text = "";
            System.Drawing.Rectangle textRect = System.Drawing.Rectangle.Empty;
            if (fillHeight <= 0) return;
            double remainder = 0;
            // First step
            double stepRange = System.Math.Abs(steps[0].m_dMaxValue - palette.m_dMinValue);
            // Step heights are truncated to whole pixels, and the dropped fraction is carried in
            // remainder so that later steps can take back the lost pixels.
            remainder = fillHeight * stepRange / valueRange;
            float stepPixels = (int)(fillHeight * stepRange / valueRange);
            remainder -= stepPixels;
            if (!fromTop) cursor -= stepPixels;
            // For bottom-up drawing this is the scale's bottom edge, used for the border; for
            // top-down it is replaced after the loop by the last step's bottom.
            float scaleBottomEdge = top + cursor + stepPixels;
            // In bottom-up mode this is replaced after the loop by the top of the last rectangle
            // drawn; in top-down mode it is moved down by the border width.
            float scaleTopEdge = top + scaleTop;
            System.Drawing.Rectangle stepRect = new System.Drawing.Rectangle((int)scaleX, (int)(top + cursor), (int)scaleWidth, (int)stepPixels);
            // for graphics update
            m_viewXY.DFB = new System.Drawing.Rectangle(stepRect.X, stepRect.Y, stepRect.Width, stepRect.Height);
            // GUC builds the fill for step 0. RSC paints it, splitting it across the UY colors
            // when fillStyle is FromSurfacePoints.
            Fill fill = GUC(fillStyle, palette, steps, surfaceColor, 0, false, fromTop);
            RSC(fillStyle, stepRect, fill, stepRect);
            float gridWidth = gridSize.Width;
            float gridHeight = gridSize.Height;
            // The wireframe or dots for the step are laid over the fill, anchored at the step's
            // bottom edge and one pixel shorter than the step.
            MSC(series, scaleX, top + cursor + stepPixels, gridWidth, gridHeight, scaleWidth, stepPixels - 1, steps, 0, fromTop);
            // Steps
            if (0 < stepGap) {
                if (!fromTop) cursor -= stepGap;
                else cursor += stepPixels;
                stepRect = new System.Drawing.Rectangle((int)scaleX, (int)(top + cursor), (int)scaleWidth, (int)stepGap);
                // The band reuses the step's Fill object as a solid fill in the color OXC returns
                // for this step.
                fill.m_color = OXC(series, steps, 0);
                fill.m_enumGradientFillType = GradientFill.Solid;
                fill.m_enumStyle = RectFillStyle.ColorOnly;
                HSC(stepRect, fill, true);
                if (fromTop) cursor += stepGap;
            } else if(fromTop) cursor +=  stepPixels;
            // Title
            text = XWC(series, palette.m_dMinValue);
            textRect = HY.WB(text, valueFont);
            float labelX = scaleX + scaleWidth + margin + border;
            float labelY = top + scaleTop + scaleHeight + border;
            if(fromTop) labelY = top + scaleTop + border;
            textRect.Location = new System.Drawing.Point((int)labelX, (int)labelY);
            if (palette.m_bShowMinValueLegendLabel) {
                // HH receives a reference to the B field of the area entry just added, so it can
                // read or set that stored rectangle.
                labelAreas.Add(new A.FH(text, (System.Drawing.RectangleF)textRect));
                labels.Add(new A.HH(surfaceLegend, null, text, new PointFloat(labelX, labelY), valueFont, valueColor, Alignment.Far, Alignment.Center, 0, ref labelAreas[labelAreas.Count - 1].B));
            }
            // Steps 1 to n-1: each iteration draws the step body and its trailing separator, then
            // handles the label for the boundary this step shares with the previous one.
            for (int index = 1; index < stepCount; index++) {
                // Body
                stepRange = steps[index].m_dMaxValue - steps[index - 1].m_dMaxValue;
                // Worked rounding, with fillHeight 10, valueRange 4 and four steps of span 1 (2.5
                // px each): step 0 gets 2 (remainder 0.5), step 1 gets 2, the remainder reaches
                // 1.0, so it becomes 3 (remainder 0). Then 2 and 3 again, giving a total of
                // exactly 10.
                double exactPixels = stepRange * fillHeight / valueRange;
                stepPixels = (int)exactPixels;
                exactPixels -= stepPixels;
                remainder += exactPixels;
                // Compensation of rounding errors
                if (1 <= remainder) {
                    stepPixels += 1;
                    remainder -= 1;
                }
                // In bottom-up mode the cursor moves up to the step's top edge before drawing; in
                // top-down mode it already points there.
                if (!fromTop) cursor -= stepPixels;
                labelY = top + cursor;
                stepRect = new System.Drawing.Rectangle((int)scaleX, (int)labelY, (int)scaleWidth, (int)stepPixels);
                fill = GUC(fillStyle, palette, steps, surfaceColor, index, false, fromTop);
                // for graphics update
                m_viewXY.DFB = new System.Drawing.Rectangle(stepRect.X, stepRect.Y, stepRect.Width, stepRect.Height);
                RSC(fillStyle, stepRect, fill, stepRect);
                MSC(series, scaleX, labelY + stepPixels, gridWidth, gridHeight, scaleWidth, stepPixels - 1, steps, index, fromTop);
                // Step
                if (!fromTop) cursor -= stepGap;
                else cursor += stepPixels;
                // The cursor has now passed the separator slot (bottom-up) or the body (top-down),
                // so labelY is the separator's top edge.
                labelY = top + cursor;
                // Separators are painted only between steps, never after the last one.
                if (0 < stepGap && index < stepCount - 1) {
                    stepRect = new System.Drawing.Rectangle((int)scaleX, (int)labelY, (int)scaleWidth, (int)stepGap);
                    fill.m_color = OXC(series, steps, index);
                    fill.m_enumStyle = RectFillStyle.ColorOnly;
                    fill.m_enumGradientFillType = GradientFill.Solid;
                    HSC(stepRect, fill, false);
                }
                // Title				
                labelY = top + cursor;
                // The label text is the boundary value, which is the previous step's maximum.
                text = XWC(series, steps[index - 1].m_dMaxValue);
                textRect = HY.WB(text, valueFont);
                // This centers the label on the boundary. Bottom-up, that is the current body's
                // bottom plus half a gap; top-down, it is the body's top plus half a gap.
                if (!fromTop) labelY += stepGap + stepPixels + stepGap / 2;
                else labelY += -stepPixels + stepGap / 2;
                textRect.Location = new System.Drawing.Point((int)labelX, (int)labelY);
                // An intermediate boundary is labeled only if DXC returns false for its rectangle
                // against the areas recorded so far, and the previous step's m_bShowLegendLabel is
                // set.
                if (index < stepCount - 1 && !DXC(labelAreas, textRect)) {
                    // Legend box label for the intermediate palette step.
                    if (steps[index - 1].m_bShowLegendLabel) {
                        labelAreas.Add(new A.FH(text, (System.Drawing.RectangleF)textRect));
                        A.HH label = new A.HH(surfaceLegend, null, text, new PointFloat(labelX, labelY), valueFont, valueColor, Alignment.Far, Alignment.Center, 0, ref labelAreas[labelAreas.Count - 1].B);
                        // J receives the same HY.WB measurement of the text that textRect came
                        // from.
                        label.J = HY.WB(text, valueFont);
                        labels.Add(label);
                    }
                } else if (index == stepCount - 1) {
                    // On the last step, the boundary label is also tested against where the
                    // maximum label is expected: half its height away from the scale top plus
                    // margin.
                    double maxValue = steps[stepCount - 1].m_dMaxValue;
                    string maxText = XWC(series, maxValue);
                    System.Drawing.Rectangle maxRect = HY.WB(maxText, valueFont);
                    float maxY = top + scaleTop + margin;
                    if (fromTop) maxY += maxRect.Height / 2f;
                    else maxY -= maxRect.Height / 2f;
                    maxRect.Location = new System.Drawing.Point((int)labelX, (int)maxY);
                    if (steps[stepCount - 1].m_bShowLegendLabel && !DXC(labelAreas, textRect)) {
                        // A one-item list holding the boundary label's area lets DXC test the
                        // maximum-label rectangle against that label alone.
                        List<A.FH> lastAreas = new List<A.FH>();
                        lastAreas.Add(new A.FH(text, (System.Drawing.RectangleF)textRect));
                        if (!DXC(lastAreas, maxRect)) {
                            // Legend box label for the last palette step.
                            labelAreas.Add(new A.FH(text, (System.Drawing.RectangleF)textRect));
                            A.HH label = new A.HH(surfaceLegend, null, text, new PointFloat(labelX, labelY), valueFont, valueColor, Alignment.Far, Alignment.Center, 0, ref labelAreas[labelAreas.Count - 1].B);
                            label.J = HY.WB(text, valueFont);
                            labels.Add(label);
                        }
                    }
                }
                // In top-down mode the cursor finally skips the separator slot, whether or not a
                // band was painted there.
                if (fromTop) cursor += stepGap;
            }
            // Final scale edges: bottom-up, the top edge is the last rectangle drawn; top-down,
            // the bottom edge is. The maximum-value label goes at that end.
            if (!fromTop) {
                scaleTopEdge = stepRect.Y;
                labelY = scaleTopEdge;
            } else {
                scaleTopEdge += border;
                scaleBottomEdge = stepRect.Y + stepRect.Height;
                labelY = scaleBottomEdge;
            }
            // Title
            if (steps[stepCount - 1].m_bShowLegendLabel) {
                text = XWC(series, steps[stepCount - 1].m_dMaxValue);
                textRect = HY.WB(text, valueFont);
                labelAreas.Add(new A.FH(text, (System.Drawing.RectangleF)System.Drawing.Rectangle.Empty));
                A.HH label = new A.HH(surfaceLegend, null, text, new PointFloat(labelX, labelY), valueFont, valueColor, Alignment.Far, Alignment.Center, 0, ref labelAreas[labelAreas.Count - 1].B);
                label.J = HY.WB(text, valueFont);
                labels.Add(label);
            }
            // Scale border
            LineStyle borderStyle = new LineStyle((IChartNode)null);
            // The border runs half a border width outside the filled scale on every side.
            float lineTop = scaleTopEdge - border / 2;
            float lineLeft = scaleX - border / 2;
            float lineRight = scaleX + scaleWidth + border / 2;
            float lineBottom = scaleBottomEdge + border / 2;
            borderStyle.m_color = surfaceLegend.m_scaleBorderColor;
            borderStyle.m_fWidth = border;
            borderStyle.m_enumPattern = LinePattern.Solid;
            borderStyle.m_enumAntiAliasing = LineAntialias.None;
            borderStyle.m_enumJointMitering = LineJointMitering.Mitered;
            // The points come in pairs for the top, right, bottom and left edges. The top and
            // bottom runs extend a further half border past the side lines so that they overlap
            // the corners.
            HY.V(HY.IB(new PointFloat[] {
				new PointFloat(lineLeft - border / 2, lineTop),
				new PointFloat(lineRight + border / 2, lineTop),
				new PointFloat(lineRight, lineTop),
				new PointFloat(lineRight, lineBottom),
				new PointFloat(lineLeft - border / 2, lineBottom),
				new PointFloat(lineRight + border / 2, lineBottom),
				new PointFloat(lineLeft, lineBottom),
				new PointFloat(lineLeft, lineTop)
				}, true, borderStyle, false));
        }

        /// <summary>
        /// Overlays the series' wireframe pattern on one palette step of the legend scale, using
        /// the series' own wireframe style and type. (x, y) is the step's bottom-left corner and
        /// height is its pixel height. gradient is true when the series palette is of Gradient
        /// type. Series with no wireframe, or of other types, draw nothing.
        /// </summary>
        private void MSC(object series, float x, float y, float gridWidth, float gridHeight, float width, float height, List<PaletteStep> steps, int stepIndex, bool fromTop) {
            List<A.XG> lines = null;
            if (series is SurfaceGridSeries3D) {
                SurfaceGridSeries3D gridSeries = series as SurfaceGridSeries3D;
                if (gridSeries.m_wireframeType != SurfaceWireframeType.None) lines = OSC(x, y, width, height, gridSeries.m_lineStyleWireframe, gridSeries.m_wireframeType, steps, stepIndex, gridWidth, gridHeight, (gridSeries.m_palette.m_type == PaletteType.Gradient), fromTop);
            }
            else if (series is SurfaceMeshSeries3D) {
                SurfaceMeshSeries3D meshSeries = series as SurfaceMeshSeries3D;
                if (meshSeries.m_wireframeType != SurfaceWireframeType.None) lines = OSC(x, y, width, height, meshSeries.m_lineStyleWireframe, meshSeries.m_wireframeType, steps, stepIndex, gridWidth, gridHeight, (meshSeries.m_palette.m_type == PaletteType.Gradient), fromTop);
            }
            else if (series is WaterfallSeries3D) {
                WaterfallSeries3D waterfallSeries = series as WaterfallSeries3D;
                // The waterfall overload takes the grid size twice: once as the drawing step and
                // once as the cell size.
                if (waterfallSeries.m_wireframeStyle != WaterfallWireframeType.None) lines = OSC(x, y, width, height, gridWidth, gridHeight, waterfallSeries.m_lineStyleWireframe, waterfallSeries.m_wireframeStyle, steps, stepIndex, gridWidth, gridHeight, (waterfallSeries.m_palette.m_type == PaletteType.Gradient), fromTop);
            }
            else if (series is IntensitySeriesBase) {
                IntensitySeriesBase intensitySeries = series as IntensitySeriesBase;
                if (intensitySeries.m_wireframeType != SurfaceWireframeType.None) lines = OSC(x, y, width, height, intensitySeries.m_lineStyleWireframe, intensitySeries.m_wireframeType, steps, stepIndex, gridWidth, gridHeight, (intensitySeries.m_palette.m_type == PaletteType.Gradient), fromTop);
            }
            // Each returned line primitive is drawn right away through HY.V.
            if (lines != null) foreach (A.XG line in lines) HY.V(line);
        }

        /// <summary>
        /// Draws a YV-sized square checkbox YV plus margin to the left of x and 7 pixels below y,
        /// checked when the series is visible. The rectangle is stored in the series' VE.A. Series
        /// that are neither SeriesBase3D nor SeriesBaseXY get an unchecked box and no stored
        /// rectangle.
        /// </summary>
        private void NSC(object series, int x, int y, int margin, LegendBoxBase legendBox) {
            if (legendBox.m_bShowCheckboxes) {
                bool isVisible = false;
                int checkX = x - YV - margin;
                int checkY = y + 7;
                if (series is SeriesBase3D) {
                    isVisible = (series as SeriesBase3D).m_bVisible;
                    (series as SeriesBase3D).VE.A = new System.Drawing.Rectangle(checkX, checkY, YV, YV);
                } else if (series is SeriesBaseXY) {
                    isVisible = (series as SeriesBaseXY).m_bVisible;
                    (series as SeriesBaseXY).VE.A = new System.Drawing.Rectangle(checkX, checkY, YV, YV);
                }
                HY.VB(checkX, checkY, YV, 2, isVisible, legendBox.m_colorCheckBox, legendBox.m_colorCheckMark);
            }
        }

        /// <summary>
        /// Builds wireframe primitives for a surface-type setting. It copies color, pattern and
        /// width into a fresh mitered style, so later color changes in QSC do not touch the series'
        /// style, then dispatches by type. Dot variants get the top edge (y - height) and a width
        /// shortened by half a grid cell. Dots passes false for gradient, while DotsPaletted passes
        /// it through.
        /// </summary>
        private List<A.XG> OSC(float x, float y, float width, float height, LineStyle source, SurfaceWireframeType type, List<PaletteStep> steps, int stepIndex, float gridWidth, float gridHeight, bool gradient, bool fromTop) {
            LineStyle lineStyle = new LineStyle((IChartNode)null);
            lineStyle.m_color = source.m_color;
            lineStyle.m_enumPattern = source.m_enumPattern;
            lineStyle.m_enumJointMitering = LineJointMitering.Mitered;
            lineStyle.m_fWidth = source.m_fWidth;
            // Paletted wireframes take the color of the step they overlay.
            if (type == SurfaceWireframeType.WireframePaletted) lineStyle.m_color = steps[stepIndex].m_color;
            switch (type) {
                case SurfaceWireframeType.None: return null;
                case SurfaceWireframeType.Dots: return BTC(false, x, y - height, gridWidth, gridHeight, width - gridWidth / 2, height, type, lineStyle.m_color, steps, stepIndex, false, fromTop);
                case SurfaceWireframeType.DotsPaletted: return BTC(false, x, y - height, gridWidth, gridHeight, width - gridWidth / 2, height, type, lineStyle.m_color, steps, stepIndex, gradient, fromTop);
                case SurfaceWireframeType.DotsSourcePointColored: return ATC(false, x, y - height, width - gridWidth / 2, height, gridWidth, gridHeight);
                case SurfaceWireframeType.Wireframe: case SurfaceWireframeType.WireframePaletted: return QSC(x, y, width, height, gridWidth, gridHeight, type, steps, stepIndex, lineStyle, gradient, fromTop);
                case SurfaceWireframeType.WireframeSourcePointColored: return PSC(x, y, width, height, gridWidth, gridHeight, type, lineStyle);
                default: return null;
            }
        }

        /// <summary>
        /// Waterfall counterpart: maps each waterfall wireframe type to the matching surface type
        /// and reuses QSC or PSC. It has no dot variants, so None and any other value return null.
        /// </summary>
        private List<A.XG> OSC(float x, float y, float width, float height, float gridWidth, float gridHeight, LineStyle source, WaterfallWireframeType type, List<PaletteStep> steps, int stepIndex, float cellWidth, float cellHeight, bool gradient, bool fromTop) {
            LineStyle lineStyle = new LineStyle((IChartNode)null);
            lineStyle.m_color = source.m_color;
            lineStyle.m_enumPattern = source.m_enumPattern;
            lineStyle.m_enumJointMitering = LineJointMitering.Mitered;
            lineStyle.m_fWidth = source.m_fWidth;
            if (type == WaterfallWireframeType.WireframePaletted) lineStyle.m_color = steps[stepIndex].m_color;
            switch (type) {
                case WaterfallWireframeType.Wireframe: return QSC(x, y, width, height, gridWidth, gridHeight, SurfaceWireframeType.Wireframe, steps, stepIndex, lineStyle, gradient, fromTop);
                case WaterfallWireframeType.WireframePaletted: return QSC(x, y, width, height, gridWidth, gridHeight, SurfaceWireframeType.WireframePaletted, steps, stepIndex, lineStyle, gradient, fromTop);
                case WaterfallWireframeType.WireframeSourcePointColored: return PSC(x, y, width, height, gridWidth, gridHeight, SurfaceWireframeType.WireframeSourcePointColored, lineStyle);
                default:
                    break;
            }
            return null;
        }


        /// <summary>
        /// Draws a grid colored by horizontal position across the UY colors. The width is split
        /// into UY.Length - 1 equal segments, and each line's color is interpolated between the two
        /// colors that bound its segment. For example, width 100 with five colors gives 25-pixel
        /// segments, so at x offset 60 (with a grid step of at most 25) the line is 40 percent of
        /// the way from UY[2] to UY[3]. It reads UY[segment + 1], so it needs at least two colors.
        /// </summary>
        private List<A.XG> PSC(float x, float y, float width, float height, float stepX, float stepY, SurfaceWireframeType type, LineStyle source) {
            List<A.XG> lines = new List<A.XG>();
            System.Drawing.Color startColor = System.Drawing.Color.Red;
            System.Drawing.Color endColor = System.Drawing.Color.Violet;
            PointFloat[] points = new PointFloat[2];
            // The grid starts one pixel above the given bottom edge.
            y-=1;
            int colorCount = UY.Length;
            float segmentWidth = width / (colorCount - 1);
            float segmentStart = x;
            int segment = 0;
            // Vertical lines are drawn every stepX from the left edge, each spanning the full
            // height.
            for (float lineX = x; lineX < x + width; lineX += stepX) {
                if (segmentStart + segmentWidth < lineX) {
                    segmentStart += segmentWidth;
                    segment++;
                }
                double percent = (lineX - segmentStart) / segmentWidth * 100;
                startColor = UY[segment];
                endColor = UY[segment + 1];
                points[0] = new PointFloat(lineX, y);
                points[1] = new PointFloat(lineX, y - height);
                LineStyle style = new LineStyle((IChartNode)null);
                style.m_color = ChartTools.CalcGradient(startColor, endColor, percent);
                style.m_enumAntiAliasing = source.m_enumAntiAliasing;
                style.m_enumJointMitering = source.m_enumJointMitering;
                style.m_enumPattern = source.m_enumPattern;
                style.m_fWidth = source.m_fWidth;
                style.m_iPatternScale = source.m_iPatternScale;
                lines.Add(HY.IB(points, true, style, false));
            }
            // Horizontal lines are drawn row by row from the bottom up, as stepX-wide pieces so
            // each piece can take its own color. Segment tracking restarts for every row.
            for (float lineY = y; y - height < lineY; lineY -= stepY) {
                segmentStart = x;
                segment = 0;
                for (float lineX = x; lineX < x + width; lineX += stepX) {
                    // The last piece is pulled back so that it ends exactly at the right edge,
                    // after which the loop exits.
                    if (x + width < (lineX + stepX)) lineX = x + width - stepX;
                    if (segmentStart + segmentWidth < lineX) {
                        segmentStart += segmentWidth;
                        segment++;
                    }
                    double percent = (lineX - segmentStart) / segmentWidth * 100;
                    startColor = UY[segment];
                    endColor = UY[segment + 1];
                    points[0] = new PointFloat(lineX, lineY);
                    points[1] = new PointFloat(lineX + stepX, lineY);
                    LineStyle style = new LineStyle((IChartNode)null);
                    style.m_color = ChartTools.CalcGradient(startColor, endColor, percent);
                    style.m_enumAntiAliasing = source.m_enumAntiAliasing;
                    style.m_enumJointMitering = source.m_enumJointMitering;
                    style.m_enumPattern = source.m_enumPattern;
                    style.m_fWidth = source.m_fWidth;
                    style.m_iPatternScale = source.m_iPatternScale;
                    lines.Add(HY.IB(points, true, style, false));
                }
            }
            return lines;
        }

        /// <summary>
        /// Draws a regular wireframe over a step: vertical lines every stepX and horizontal rows
        /// every stepY, both starting at the bottom. With gradient, colors blend from the previous
        /// step's color to this step's color by row index over lineCount = height / stepY. For
        /// example, height 40 and stepY 10 give rows at 0, 25, 50 and 75 percent.
        /// </summary>
        private List<A.XG> QSC(float x, float y, float width, float height, float stepX, float stepY, SurfaceWireframeType type, List<PaletteStep> steps, int stepIndex, LineStyle lineStyle, bool gradient, bool fromTop) {
            List<A.XG> lines = new List<A.XG>();
            System.Drawing.Color color = steps[stepIndex].m_color;
            System.Drawing.Color previousColor = 1 <= stepIndex ? steps[stepIndex - 1].m_color : color;
            double lineIndex = 0;
            double lineCount = height / stepY;
            // Plain wireframes ignore gradient and use the series line color.
            if (type == SurfaceWireframeType.Wireframe) {
                gradient = false;
                color = lineStyle.m_color;
            } else if (type == SurfaceWireframeType.WireframePaletted) {
                lineStyle.m_color = color;
                // The blend at each edge matches the neighboring step. When drawing bottom-up, the
                // previous step lies below, so its color is used at the bottom; top-down, it lies
                // above, so the two colors are swapped.
                if (fromTop) {
                    System.Drawing.Color swap = System.Drawing.Color.FromArgb(color.ToArgb());
                    color = previousColor;
                    previousColor = swap;
                }
            }
            PointFloat[] points = new PointFloat[2];
            y -= 1;
            // For each vertical front line...
            float savedStepY = stepY;
            for (float lineX = x; lineX < x + width; lineX += stepX) {
                // Gradient vertical lines are cut into stepY-long segments so that each segment
                // can carry the blend color of its row.
                if (gradient) {
                    lineIndex = 0;
                    // A step shorter than one grid cell gets a single vertical segment as tall as
                    // the step.
                    if (height < stepY) stepY = height;
                    bool more = true;
                    for (float lineY = y; y - height < lineY && more != false; lineY -= stepY) {
                        // The last segment is pulled so that it ends exactly at the top edge, and
                        // then the loop stops.
                        if ((lineY - stepY) < (y - height)) {
                            lineY = y - height + stepY;
                            more = false;
                        }
                        double percent = 100.0d * lineIndex / lineCount;
                        points[0] = new PointFloat(lineX, lineY);
                        points[1] = new PointFloat(lineX, lineY - stepY);
                        LineStyle style = new LineStyle((IChartNode)null);
                        style.m_color = ChartTools.CalcGradient(previousColor, color, percent);
                        style.m_enumAntiAliasing = lineStyle.m_enumAntiAliasing;
                        style.m_enumJointMitering = lineStyle.m_enumJointMitering;
                        style.m_enumPattern = lineStyle.m_enumPattern;
                        style.m_fWidth = lineStyle.m_fWidth;
                        style.m_iPatternScale = lineStyle.m_iPatternScale;
                        lines.Add(HY.IB(points, true, style, false));
                        lineIndex++;
                    }
                } else {
                    points[0] = new PointFloat(lineX, y);
                    points[1] = new PointFloat(lineX, y - height);
                    lines.Add(HY.IB(points, true, lineStyle, false));
                }
            }
            // For each horizontal line...
            lineIndex = 0;
            stepY = savedStepY;
            // Horizontal rows go from the bottom edge upward, stopping before the top edge.
            for (float lineY = y; y - height < lineY; lineY -= stepY) {
                LineStyle style = new LineStyle((IChartNode)null);
                style.m_enumAntiAliasing = lineStyle.m_enumAntiAliasing;
                style.m_enumJointMitering = lineStyle.m_enumJointMitering;
                style.m_enumPattern = lineStyle.m_enumPattern;
                style.m_fWidth = lineStyle.m_fWidth;
                style.m_iPatternScale = lineStyle.m_iPatternScale;
                points[0] = new PointFloat(x, lineY);
                points[1] = new PointFloat(x + width, lineY);
                if (gradient) {
                    double percent = 100.0d * lineIndex / lineCount;
                    style.m_color = ChartTools.CalcGradient(previousColor, color, percent);
                    lines.Add(HY.IB(points, true, style, false));
                    lineIndex++;
                } else {
                    style.m_color = lineStyle.m_color;
                    lines.Add(HY.IB(points, true, style, false));
                }
            }
            return lines;
        }

        /// <summary>
        /// Paints one step rectangle. For FromSurfacePoints the rectangle is split into UY.Length -
        /// 1 side-by-side segments, each a gradient from one UY color to the next. The segment
        /// width is an integer quotient, e.g. width 30 with four colors gives 10. The fill's colors
        /// are overwritten along the way, so the caller's Fill object keeps the last segment's
        /// colors. Other styles paint the rectangle with the fill unchanged.
        /// </summary>
        private void RSC(SurfaceFillStyle fillStyle, System.Drawing.Rectangle rect, Fill fill, System.Drawing.Rectangle clipRect) {
            if (fillStyle == SurfaceFillStyle.FromSurfacePoints) {
                float segmentWidth = rect.Width / (UY.Length - 1);
                float segmentX = rect.X;
                for (int index = 0; index < UY.Length - 1; index++) {
                    System.Drawing.RectangleF segmentRect = new System.Drawing.RectangleF(segmentX, rect.Y, segmentWidth, rect.Height);
                    fill.m_color = UY[index];
                    fill.m_colorGradient = UY[index + 1];
                    HSC(segmentRect, fill, true);
                    segmentX += segmentWidth;
                }
            } else {
                HSC(rect, fill, true);
            }
        }

        /// <summary>
        /// Lays out one surface legend entry with a vertical scale. It queues the title rows
        /// (horizontal above the scale, or rotated 90 degrees beside it), draws the palette scale
        /// through LSC, queues the unit rows and finally the checkbox. A hidden entry returns at
        /// once. Text is queued into labelAreas and labels rather than drawn here.
        /// </summary>
        private void SSC(int left, int top, object series, System.Drawing.Font titleFont, int scaleLength, bool fromTop, int checkBoxX, int checkBoxY, bool reserved, bool visible, double separatorHeight, System.Drawing.Color surfaceColor, SurfaceFillStyle fillStyle, BorderedFilledTitle title, ValueRangePalette palette, string units, int margin, int lineCount, ref PointInt titlePosition, ref PointInt scalePosition, ref PointInt unitsPosition, List<A.FH> labelAreas, List<A.HH> labels, LegendBoxBase legendBox) {
            if (!visible) return;
            LegendBoxSurfaces surfaceLegend = YWC(legendBox);
            string titleText = title.m_strTitleText;
            string[] titleRows = titleText.Split('\n');
            System.Drawing.Font headerFont = title.m_font.m_fontWinforms;
            System.Drawing.Font unitsFont = legendBox.m_fontUnitsText.m_fontWinforms;
            // The height of the A.DK.B text in the value font is used only to center the checkbox
            // on a value row.
            System.Drawing.Rectangle valueRect = HY.WB(A.DK.B(1651), legendBox.m_fontValueText.m_fontWinforms);
            int valueHeight = valueRect.Height;
            System.Drawing.Rectangle rowRect = HY.WB(titleRows[0], headerFont);
            int rowHeight = rowRect.Height;
            // A title with fewer rows than lineCount is shifted by the missing rows, so its rows
            // end where a lineCount-row title would end. For example, lineCount 3 with a one-row
            // title moves it by two row heights.
            int lineOffset = lineCount - titleRows.Length;
            // (Back)Title
            System.Drawing.Color titleColor = legendBox.m_bUseSeriesTitlesColors ? PXC(series, legendBox.m_colorSeriesTitle) : legendBox.m_colorSeriesTitle;
            int areaX = 0;
            int areaY = 0;
            int areaWidth = 0;
            int areaHeight = 0;
            checkBoxY += valueHeight / 2;
            // Top titles stack their rows downward while tracking the block's widest row and total
            // height.
            if (surfaceLegend.m_surfaceScaleTitlePosition == SurfaceLegendBoxTitlePosition.Top) {
                areaX = left + titlePosition.X;
                areaY = top + lineOffset * rowHeight + titlePosition.Y;
                for (int row = 0; row < titleRows.Length; row++) {
                    string rowText = titleRows[row];
                    labelAreas.Add(new A.FH(rowText, (System.Drawing.RectangleF)System.Drawing.Rectangle.Empty));
                    A.HH label = new A.HH(surfaceLegend, null, rowText, new PointFloat(left + titlePosition.X, top + (row + lineOffset) * rowHeight + titlePosition.Y), titleFont, titleColor, Alignment.Far, Alignment.Far, 0, ref labelAreas[row].B);
                    labels.Add(label);
                    areaHeight += rowHeight;
                    System.Drawing.Rectangle rowSize = HY.WB(rowText, titleFont);
                    int rowWidth = rowSize.Width;
                    if (areaWidth < rowWidth) areaWidth = rowWidth;
                }
            } else {
                // For side titles, when scaleLength exceeds the scale's configured length, the
                // checkbox moves down by the difference.
                if(surfaceLegend.m_iScaleSizeDim1 < scaleLength)
                    checkBoxY += scaleLength - surfaceLegend.m_iScaleSizeDim1;
                // Rotated rows are spaced along x by rowHeight, starting half a row to the left of
                // titlePosition.X.
                areaX = left + lineOffset * rowHeight + titlePosition.X - rowHeight / 2;
                areaY = top + titlePosition.Y;
                for (int row = 0; row < titleRows.Length; row++) {
                    string rowText = titleRows[row];
                    labelAreas.Add(new A.FH(rowText, (System.Drawing.RectangleF)System.Drawing.Rectangle.Empty));
                    A.HH label = new A.HH(surfaceLegend, null, rowText, new PointFloat(left + (row + lineOffset) * rowHeight + titlePosition.X - rowHeight / 2, top + titlePosition.Y), titleFont, titleColor, Alignment.Far, Alignment.Near, 90, ref labelAreas[row].B);
                    labels.Add(label);
                    areaHeight += (int)labelAreas[row].B.Height;
                    int rowWidth = HY.WB(rowText, titleFont).Width;
                    if (areaWidth < rowWidth) areaWidth = rowWidth;
                }
            }
            // The title block's bounds are stored in the series' VE.B.
            if (series is SeriesBaseXY) {
                (series as SeriesBaseXY).VE.B = new System.Drawing.Rectangle(areaX, areaY, areaWidth, areaHeight);
            } else if (series is SeriesBase3D) {
                (series as SeriesBase3D).VE.B = new System.Drawing.Rectangle(areaX, areaY, areaWidth, areaHeight);
            }
            // LSC appends its scale value labels to the same lists after the title rows.
            LSC(left, top, margin, series, fromTop, separatorHeight, surfaceColor, fillStyle, palette, legendBox, scalePosition, labelAreas, labels);
            // Scale Title
            {
                // Unit rows are placed downward, starting half a row below unitsPosition.Y.
                string[] unitRows = units.Split('\n');
                System.Drawing.Rectangle unitRect = HY.WB(unitRows[0], unitsFont);
                int unitHeight = unitRect.Height;
                int unitX = unitsPosition.X;
                int unitY = unitsPosition.Y + unitHeight / 2;
                for (int row = 0; row < unitRows.Length; row++) {
                    string rowText = unitRows[row];
                    labelAreas.Add(new A.FH(rowText, (System.Drawing.RectangleF)System.Drawing.Rectangle.Empty));
                    A.HH label = new A.HH(surfaceLegend, null, rowText, new PointFloat(left + unitX, top + unitY), unitsFont, legendBox.m_colorUnits, Alignment.Far, Alignment.Far, 0, ref labelAreas[labelAreas.Count - 1].B);
                    label.J = HY.WB(rowText, unitsFont);
                    labels.Add(label);
                    unitY += unitHeight;
                }
            }
            // Checkboxes
            if (legendBox.m_bShowCheckboxes) NSC(series, checkBoxX, checkBoxY, margin, legendBox);
        }

        /// <summary>
        /// Horizontal-scale counterpart of SSC: it queues title rows the same way, hands the scale
        /// to USC together with scaleText, then queues unit rows. Unlike SSC, it stores no title
        /// block bounds on the series and passes the checkbox position unchanged to NSC, which
        /// checks m_bShowCheckboxes itself.
        /// </summary>
        private void TSC(int left, int top, int width, int height, object series, System.Drawing.Font titleFont, int checkBoxX, int checkBoxY, bool reserved, bool visible, double separatorHeight, System.Drawing.Color surfaceColor, SurfaceFillStyle fillStyle, BorderedFilledTitle title, ValueRangePalette palette, string scaleText, string units, int margin, int lineCount, ref PointInt titlePosition, ref PointInt scalePosition, ref PointInt unitsPosition, List<A.FH> labelAreas, List<A.HH> labels, LegendBoxBase legendBox) {
            if (!visible) return;
            LegendBoxSurfaces surfaceLegend = YWC(legendBox);
            string titleText = title.m_strTitleText;
            string[] titleRows = titleText.Split('\n');
            System.Drawing.Font unitsFont = legendBox.m_fontUnitsText.m_fontWinforms;
            System.Drawing.Rectangle rowRect = HY.WB(titleRows[0], title.m_font.m_fontWinforms);
            int rowHeight = rowRect.Height;
            int lineOffset = lineCount - titleRows.Length;
            // (Back)Title
            System.Drawing.Color titleColor = legendBox.m_bUseSeriesTitlesColors ? PXC(series, legendBox.m_colorSeriesTitle) : legendBox.m_colorSeriesTitle;
            if (surfaceLegend.m_surfaceScaleTitlePosition == SurfaceLegendBoxTitlePosition.Top) {
                for (int row = 0; row < titleRows.Length; row++) {
                    string rowText = titleRows[row];
                    labelAreas.Add(new A.FH(rowText, (System.Drawing.RectangleF)System.Drawing.Rectangle.Empty));
                    A.HH label = new A.HH(surfaceLegend, null, rowText, new PointFloat(left + titlePosition.X, top + (row + lineOffset) * rowHeight + titlePosition.Y), titleFont, titleColor, Alignment.Far, Alignment.Far, 0, ref labelAreas[row].B);
                    label.J = HY.WB(rowText, titleFont);
                    labels.Add(label);
                }
            } else {
                for (int row = 0; row < titleRows.Length; row++) {
                    string rowText = titleRows[row];
                    labelAreas.Add(new A.FH(rowText, (System.Drawing.RectangleF)System.Drawing.Rectangle.Empty));
                    A.HH label = new A.HH(surfaceLegend, null, rowText, new PointFloat(left + (row + lineOffset) * rowHeight + titlePosition.X, top + titlePosition.Y), titleFont, titleColor, Alignment.Far, Alignment.Near, 90, ref labelAreas[row].B);
                    label.J = HY.WB(rowText, titleFont);
                    labels.Add(label);
                }
            }
            USC(left, top, margin, series, separatorHeight, surfaceColor, fillStyle, scaleText, palette, legendBox, scalePosition, labelAreas, labels);
            // Scale Title
            {
                string[] unitRows = units.Split('\n');
                int unitX = unitsPosition.X;
                int unitY = unitsPosition.Y;
                int unitHeight = HY.WB(unitRows[0], unitsFont).Height;
                for (int row = 0; row < unitRows.Length; row++) {
                    // Unit rows are taken last first while unitY moves up one row each time. The
                    // final row lands at unitsPosition.Y and the earlier rows stack above it in
                    // reading order.
                    string rowText = unitRows[unitRows.Length - row - 1];
                    labelAreas.Add(new A.FH(rowText, (System.Drawing.RectangleF)System.Drawing.Rectangle.Empty));
                    A.HH label = new A.HH(surfaceLegend, null, rowText, new PointFloat(left + unitX, top + unitY), unitsFont, legendBox.m_colorUnits, Alignment.Far, Alignment.Far, 0, ref labelAreas[labelAreas.Count - 1].B);
                    label.J = HY.WB(rowText, unitsFont);
                    labels.Add(label);
                    unitY -= unitHeight;
                }
            }
            // Checkboxes
            NSC(series, checkBoxX, checkBoxY, margin, legendBox);
        }
    }
}
