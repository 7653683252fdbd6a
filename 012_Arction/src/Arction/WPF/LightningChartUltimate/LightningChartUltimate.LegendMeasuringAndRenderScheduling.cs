/*
 * Builds and measures the legend boxes that show a surface or intensity palette, then places and
 * draws those boxes; the same partial class also holds several chart-level helpers for views,
 * events and render scheduling. MXC and NXC turn a palette step into grid line segments, one with
 * vertical lines drawn up from a bottom edge and one with horizontal lines drawn across from a top
 * edge. OXC and PXC pick contour and title colors by testing the series type. QXC measures titles,
 * units and value labels into running maxima that the caller passes by ref, then sets the box
 * height and calls RXC, which uses SXC and TXC, to grow the box width. UXC then turns a
 * LegendBoxPosition into a top-left point, and VXC draws the shadow, fill and border at that
 * point. The remaining methods forward calls to whichever views exist, invoke or queue event
 * handlers, and queue BAD on the dispatcher.
 */
namespace Arction.WPF.LightningChartUltimate {
    public sealed partial class LightningChartUltimate : System.Windows.Controls.ContentControl, IChartNode {
        /// <summary>
        /// Returns one m_rd.ZG result per line segment. Vertical lines sit at each stepX from left
        /// while x &lt; left + width, and horizontal lines sit at each stepY going up from the
        /// decremented bottom while y &gt; bottom - height. When gradient is on, each vertical line
        /// is cut into stepY pieces and every piece and every horizontal row gets its own color
        /// from CalcGradient. That color moves between the previous palette step and the step at
        /// stepIndex.
        /// </summary>
        private System.Collections.Generic.List<Arction.WPF.LightningChartUltimate.A.XI> MXC(float left, float bottom, float width, float height, float stepX, float stepY, Arction.WPF.LightningChartUltimate.SurfaceWireframeType wireframeType, System.Collections.Generic.List<Arction.WPF.LightningChartUltimate.PaletteStep> steps, int stepIndex, Arction.WPF.LightningChartUltimate.LineStyle lineStyle, bool gradient, bool reverseGradient) {
            System.Collections.Generic.List<Arction.WPF.LightningChartUltimate.A.XI> lines = new System.Collections.Generic.List<Arction.WPF.LightningChartUltimate.A.XI>();
            // If stepIndex is past the end of steps, the line color falls back to Red rather than
            // reading outside the list.
            System.Drawing.Color color1 = steps.Count <= stepIndex ? System.Drawing.Color.Red : steps[stepIndex].m_color;
            // The second gradient end is the previous step's color. For stepIndex 0 both ends are
            // color1, so the gradient comes out flat.
            System.Drawing.Color color2 = 1 <= stepIndex ? steps[stepIndex - 1].m_color : color1;
            double index = 0;
            // Number of stepY bands in the height, used as the divisor for the gradient
            // percentage. For height 50 and stepY 10, count is 5, so t runs 0, 20, 40, 60, 80.
            double count = height / stepY;
            // A plain wireframe ignores the gradient request and the palette and uses the caller's
            // line style color for every line.
            if (wireframeType == Arction.WPF.LightningChartUltimate.SurfaceWireframeType.Wireframe) {
                gradient = false;
                color1 = lineStyle.m_color;
            }
            else if (wireframeType == Arction.WPF.LightningChartUltimate.SurfaceWireframeType.WireframePaletted) {
                // In the paletted mode the style's color becomes the step color, so the
                // non-gradient lines, which draw with lineStyle or copy its color, follow the
                // palette.
                lineStyle.m_color = color1;
                // Swaps the two gradient ends. FromArgb(ToArgb()) holds color1 as a plain ARGB
                // color before color1 is overwritten.
                if (reverseGradient) {
                    System.Drawing.Color color3 = System.Drawing.Color.FromArgb(color1.ToArgb());
                    color1 = color2;
                    color2 = color3;
                }
            }
            Arction.WPF.LightningChartUltimate.PointFloat[] vertices = new Arction.WPF.LightningChartUltimate.PointFloat[2];
            // The decremented bottom is the start point for both loops below, so every line begins
            // one unit above the bottom that was passed in.
            bottom--;
            // The gradient branch may clamp stepY to height, so the original step is kept here and
            // restored before the horizontal lines are built.
            float savedStepY = stepY;
            for (float x = left; x < left + width; x += stepX) {
                if (gradient) {
                    index = 0;
                    // A single band can't be taller than the whole area, so stepY is cut down to
                    // height.
                    if (height < stepY) {
                        stepY = height;
                    }
                    bool continueSegments = true;
                    // Walks up from bottom one stepY at a time. continueSegments ends the walk
                    // right after a piece that had to be pulled back to fit the top edge.
                    for (float y = bottom; bottom - height < y && continueSegments != false; y -= stepY)
                    {
                        // If the next piece would pass bottom - height, y is moved so the piece
                        // ends exactly at that edge, and the loop stops after it. Example: bottom
                        // 99 after the decrement, height 25, stepY 10: pieces 99..89 and 89..79
                        // are made, then 79 - 10 = 69 is below 74, so y becomes 84 and the last
                        // piece is 84..74.
                        if (y - stepY < bottom - height)
                        {
                            y = bottom - height + stepY;
                            continueSegments = false;
                        }
                        // Gradient position as a percentage of the bands walked so far. index
                        // starts again at 0 for every column, so each column gets the same color
                        // sequence.
                        double t = 100 * index / count;
                        vertices[0] = new Arction.WPF.LightningChartUltimate.PointFloat(x, y);
                        vertices[1] = new Arction.WPF.LightningChartUltimate.PointFloat(x, y - stepY);
                        // A fresh style for each piece copies width, pattern, mitering,
                        // anti-aliasing and pattern scale from the caller. Only the color differs,
                        // and the caller's style isn't touched.
                        Arction.WPF.LightningChartUltimate.LineStyle line = new Arction.WPF.LightningChartUltimate.LineStyle(null);
                        line.m_color = Arction.WPF.LightningChartUltimate.ChartTools.CalcGradient(color2, color1, t);
                        line.m_enumAntiAliasing = lineStyle.m_enumAntiAliasing;
                        line.m_enumJointMitering = lineStyle.m_enumJointMitering;
                        line.m_enumPattern = lineStyle.m_enumPattern;
                        line.m_fWidth = lineStyle.m_fWidth;
                        line.m_iPatternScale = lineStyle.m_iPatternScale;
                        lines.Add(this.m_rd.ZG(vertices, true, line, true, false));
                        index++;
                    }
                }
                else {
                    // Without a gradient each column is one full-height line in the caller's
                    // style.
                    vertices[0] = new Arction.WPF.LightningChartUltimate.PointFloat(x, bottom);
                    vertices[1] = new Arction.WPF.LightningChartUltimate.PointFloat(x, bottom - height);
                    lines.Add(this.m_rd.ZG(vertices, true, lineStyle, true, false));
                }
            }
            // The horizontal pass keeps its own color count, starting again from the first band.
            index = 0;
            stepY = savedStepY;
            // Horizontal rows from the decremented bottom upward at the restored stepY. There is
            // no clamping here, so the top row is the last y still above bottom - height.
            for (float y = bottom; bottom - height < y; y -= stepY) {
                Arction.WPF.LightningChartUltimate.LineStyle line = new Arction.WPF.LightningChartUltimate.LineStyle(null);
                line.m_enumAntiAliasing = lineStyle.m_enumAntiAliasing;
                line.m_enumJointMitering = lineStyle.m_enumJointMitering;
                line.m_enumPattern = lineStyle.m_enumPattern;
                line.m_fWidth = lineStyle.m_fWidth;
                line.m_iPatternScale = lineStyle.m_iPatternScale;
                vertices[0] = new Arction.WPF.LightningChartUltimate.PointFloat(left, y);
                vertices[1] = new Arction.WPF.LightningChartUltimate.PointFloat(left + width, y);
                // In gradient mode row n gets the color at 100 * n / count percent. Otherwise
                // every row copies the caller's style color.
                if (gradient) {
                    double t = 100 * index / count;
                    line.m_color = Arction.WPF.LightningChartUltimate.ChartTools.CalcGradient(color2, color1, t);
                    lines.Add(this.m_rd.ZG(vertices, true, line, true, false));
                    index++;
                }
                else {
                    line.m_color = lineStyle.m_color;
                    lines.Add(this.m_rd.ZG(vertices, true, line, true, false));
                }
            }
            return lines;
        }

        /// <summary>
        /// Mirrors MXC along the other axis. Horizontal rows run from top down at each stepY, and
        /// when gradient is on each row is split into stepX pieces colored by their position across
        /// the width. A full vertical line is then added at each stepX. There is no reverse option,
        /// and the line colors come from the same palette step pair and Wireframe rules as MXC.
        /// </summary>
        private System.Collections.Generic.List<Arction.WPF.LightningChartUltimate.A.XI> NXC(float left, float top, float width, float height, float stepX, float stepY, Arction.WPF.LightningChartUltimate.SurfaceWireframeType wireframeType, System.Collections.Generic.List<Arction.WPF.LightningChartUltimate.PaletteStep> steps, int stepIndex, Arction.WPF.LightningChartUltimate.LineStyle lineStyle, bool gradient) {
            System.Collections.Generic.List<Arction.WPF.LightningChartUltimate.A.XI> lines = new System.Collections.Generic.List<Arction.WPF.LightningChartUltimate.A.XI>();
            System.Drawing.Color color1 = steps.Count <= stepIndex ? System.Drawing.Color.Red : steps[stepIndex].m_color;
            System.Drawing.Color color2 = 1 <= stepIndex ? steps[stepIndex - 1].m_color : color1;
            if (wireframeType == Arction.WPF.LightningChartUltimate.SurfaceWireframeType.Wireframe) {
                gradient = false;
                color1 = lineStyle.m_color;
            }
            else if (wireframeType == Arction.WPF.LightningChartUltimate.SurfaceWireframeType.WireframePaletted) {
                // As in MXC, the paletted mode puts the step color into the style used for the
                // non-gradient lines.
                lineStyle.m_color = color1;
            }
            Arction.WPF.LightningChartUltimate.PointFloat[] vertices = new Arction.WPF.LightningChartUltimate.PointFloat[2];
            double index = 0;
            // Number of stepX bands across the width, used as the gradient divisor. For width 40
            // and stepX 10 the percentages are 0, 25, 50, 75.
            double count = width / stepX;
            for (float y = top; y < top + height; y += stepY) {
                if (gradient) {
                    index = 0;
                    // Pieces stop one unit short of the right edge, at left + width - 1.
                    for (float x = left; x < left + width - 1; x += stepX) {
                        // A piece that would pass the limit is pulled back so it ends exactly on
                        // it. With left 0, width 35 and stepX 10 the pieces are 0..10, 10..20,
                        // 20..30 and then 24..34, after which the next x reaches 34 and the loop
                        // ends without a flag.
                        if (left + width - 1 < x + stepX) {
                            x = left + width - stepX - 1;
                        }
                        double t = 100 * index / count;
                        vertices[0] = new Arction.WPF.LightningChartUltimate.PointFloat(x, y);
                        vertices[1] = new Arction.WPF.LightningChartUltimate.PointFloat(x + stepX, y);
                        Arction.WPF.LightningChartUltimate.LineStyle line = new Arction.WPF.LightningChartUltimate.LineStyle(null);
                        line.m_color = Arction.WPF.LightningChartUltimate.ChartTools.CalcGradient(color2, color1, t);
                        line.m_enumAntiAliasing = lineStyle.m_enumAntiAliasing;
                        line.m_enumJointMitering = lineStyle.m_enumJointMitering;
                        line.m_enumPattern = lineStyle.m_enumPattern;
                        line.m_fWidth = lineStyle.m_fWidth;
                        line.m_iPatternScale = lineStyle.m_iPatternScale;
                        lines.Add(this.m_rd.ZG(vertices, true, line, true, false));
                        index++;
                    }
                }
                else {
                    vertices[0] = new Arction.WPF.LightningChartUltimate.PointFloat(left, y);
                    vertices[1] = new Arction.WPF.LightningChartUltimate.PointFloat(left + width, y);
                    lines.Add(this.m_rd.ZG(vertices, true, lineStyle, true, false));
                }
            }
            index = 0;
            // count is recomputed with the same value. The vertical pass uses index per column,
            // starting again from 0.
            count = width / stepX;
            // Vertical lines span the full height from top. In gradient mode column n gets the
            // color at 100 * n / count percent, so the color changes across the width rather than
            // along each line.
            for (float x = left; x < left + width; x += stepX) {
                vertices[0] = new Arction.WPF.LightningChartUltimate.PointFloat(x, top);
                vertices[1] = new Arction.WPF.LightningChartUltimate.PointFloat(x, top + height);
                if (gradient) {
                    Arction.WPF.LightningChartUltimate.LineStyle line = new Arction.WPF.LightningChartUltimate.LineStyle(null);
                    line.m_enumAntiAliasing = lineStyle.m_enumAntiAliasing;
                    line.m_enumJointMitering = lineStyle.m_enumJointMitering;
                    line.m_enumPattern = lineStyle.m_enumPattern;
                    line.m_fWidth = lineStyle.m_fWidth;
                    line.m_iPatternScale = lineStyle.m_iPatternScale;
                    double t = 100 * index / count;
                    line.m_color = Arction.WPF.LightningChartUltimate.ChartTools.CalcGradient(color2, color1, t);
                    lines.Add(this.m_rd.ZG(vertices, true, line, true, false));
                    index++;
                }
                else {
                    lines.Add(this.m_rd.ZG(vertices, true, lineStyle, true, false));
                }
            }
            return lines;
        }

        /// <summary>
        /// Chooses the contour line color for a series by testing its type in order, starting from
        /// White for unknown types. Mesh, grid and intensity series use the palette step color when
        /// their contour type is FastPalettedZones or PalettedLine, and waterfall series only for
        /// FastPalettedZones. In the other cases the series' own contour color is used. In the
        /// paletted cases steps[stepIndex] must be a valid index.
        /// </summary>
        private static System.Drawing.Color OXC(object series, System.Collections.Generic.List<Arction.WPF.LightningChartUltimate.PaletteStep> steps, int stepIndex) {
            System.Drawing.Color color = System.Drawing.Color.White;
            if (series is Arction.WPF.LightningChartUltimate.Series3D.SurfaceMeshSeries3D) {
                Arction.WPF.LightningChartUltimate.Series3D.SurfaceMeshSeries3D s = series as Arction.WPF.LightningChartUltimate.Series3D.SurfaceMeshSeries3D;
                color = s.m_colorContourLine;
                if (s.m_contourLineType == Arction.WPF.LightningChartUltimate.ContourLineType.FastPalettedZones || s.m_contourLineType == Arction.WPF.LightningChartUltimate.ContourLineType.PalettedLine) {
                    color = steps[stepIndex].m_color;
                }
            }
            else if (series is Arction.WPF.LightningChartUltimate.Series3D.SurfaceGridSeries3D) {
                Arction.WPF.LightningChartUltimate.Series3D.SurfaceGridSeries3D s = series as Arction.WPF.LightningChartUltimate.Series3D.SurfaceGridSeries3D;
                color = s.m_colorContourLine;
                if (s.m_contourLineType == Arction.WPF.LightningChartUltimate.ContourLineType.FastPalettedZones || s.m_contourLineType == Arction.WPF.LightningChartUltimate.ContourLineType.PalettedLine) {
                    color = steps[stepIndex].m_color;
                }
            }
            else if (series is Arction.WPF.LightningChartUltimate.Series3D.WaterfallSeries3D) {
                Arction.WPF.LightningChartUltimate.Series3D.WaterfallSeries3D s = series as Arction.WPF.LightningChartUltimate.Series3D.WaterfallSeries3D;
                color = s.m_colorContourLine;
                if (s.m_contourLineStyle == Arction.WPF.LightningChartUltimate.WaterfallContourLineType.FastPalettedZones) {
                    color = steps[stepIndex].m_color;
                }
            }
            else if (series is Arction.WPF.LightningChartUltimate.Series3D.SurfaceSeries3DBase) {
                Arction.WPF.LightningChartUltimate.Series3D.SurfaceSeries3DBase s = series as Arction.WPF.LightningChartUltimate.Series3D.SurfaceSeries3DBase;
                color = s.m_colorContourLine;
            }
            else if (series is Arction.WPF.LightningChartUltimate.SeriesXY.IntensitySeriesBase) {
                // Intensity series keep their contour color inside a line style, unlike the 3D
                // types, which have a separate color field.
                Arction.WPF.LightningChartUltimate.SeriesXY.IntensitySeriesBase s = series as Arction.WPF.LightningChartUltimate.SeriesXY.IntensitySeriesBase;
                color = s.m_contourLineStyle.m_color;
                if (s.m_contourLineType == Arction.WPF.LightningChartUltimate.ContourLineType.FastPalettedZones || s.m_contourLineType == Arction.WPF.LightningChartUltimate.ContourLineType.PalettedLine) {
                    color = steps[stepIndex].m_color;
                }
            }
            return color;
        }

        /// <summary>
        /// Returns the series title color for the recognised series types, with SeriesBaseXY going
        /// through WOB(). Any other object, including null, gets defaultColor.
        /// </summary>
        private System.Drawing.Color PXC(object series, System.Drawing.Color defaultColor) {
            if (series is Arction.WPF.LightningChartUltimate.SeriesXY.SeriesBaseXY) {
                return (series as Arction.WPF.LightningChartUltimate.SeriesXY.SeriesBaseXY).WOB();
            }
            else if (series is Arction.WPF.LightningChartUltimate.Series3D.BarSeries3D) {
                return (series as Arction.WPF.LightningChartUltimate.Series3D.BarSeries3D).m_title.m_color;
            }
            else if (series is Arction.WPF.LightningChartUltimate.Series3D.PointLineSeries3D) {
                return (series as Arction.WPF.LightningChartUltimate.Series3D.PointLineSeries3D).m_title.m_color;
            }
            else if (series is Arction.WPF.LightningChartUltimate.Series3D.SurfaceSeries3DBase) {
                return (series as Arction.WPF.LightningChartUltimate.Series3D.SurfaceSeries3DBase).m_title.m_color;
            }
            else if (series is Arction.WPF.LightningChartUltimate.Views.ViewXY.PersistentSeriesRenderingIntensityLayer) {
                return (series as Arction.WPF.LightningChartUltimate.Views.ViewXY.PersistentSeriesRenderingIntensityLayer).m_titleItem.m_color;
            }
            return defaultColor;
        }

        /// <summary>
        /// Measures one series' legend entry. Title, units and label sizes are folded into the ref
        /// values, which mostly only grow, so a caller can collect the maxima over several series.
        /// minLabelWidth, minLabelHeight, lastLabelWidth and boxHeight are overwritten instead of
        /// compared, and boxWidth is grown by RXC. The title, units and label refs must be filled
        /// before the box height is worked out, because that step reads them.
        /// </summary>
        private void QXC(Arction.WPF.LightningChartUltimate.Views.LegendBoxBase legendBox, Arction.WPF.LightningChartUltimate.Views.LegendBoxSurfaces surfacesBox, Arction.WPF.LightningChartUltimate.LegendBoxLayout layout, int margin, System.Drawing.Font titleFont, System.Drawing.Font unitsFont, System.Drawing.Font valueFont, int scaleMargin, object series, Arction.WPF.LightningChartUltimate.ValueRangePalette palette, Arction.WPF.LightningChartUltimate.Titles.BorderedFilledTitle title, string units, LightningChartUltimate.YC textMeasurer, ref int titleWidth, ref int titleHeight, ref int unitsWidth, ref int unitsHeight, ref int labelWidth, ref int labelHeight, ref int minLabelWidth, ref int maxLabelWidth, ref int minLabelHeight, ref int lastLabelWidth, ref int boxWidth, ref int boxHeight, ref int titleLineCount) {
            int height = 0;
            string titleMax = title.m_strTitleText;
            string titleMaxOriginal = titleMax;
            string[] titles;
            // Titles are split only on '\n'. An empty title still gives one empty line, so
            // titles[0] always exists.
            titles = titleMaxOriginal.Split(new char[] { '\n' });
            if (titleLineCount < titles.Length) {
                titleLineCount = titles.Length;
            }
            if (surfacesBox.m_surfaceScaleTitlePosition == Arction.WPF.LightningChartUltimate.SurfaceLegendBoxTitlePosition.Top) {
                height = textMeasurer.Invoke(titles[0], titleFont).Height;
                if (titleHeight < height * titles.Length) {
                    titleHeight = height * titles.Length;
                }
                {
                    foreach (string t in titles)
                    {
                        int width = textMeasurer.Invoke(t, titleFont).Width;
                        if (titleWidth < width) {
                            titleWidth = width;
                        }
                    }
                }
            }
            else {
                // With the title at the side, height and width swap roles. The stacked line height
                // adds to the width and each line's measured width adds to the height. Two 14-high
                // lines, the longer 80 wide, give titleWidth 28 and titleHeight 80.
                int width = textMeasurer.Invoke(titles[0], titleFont).Height;
                if (titleWidth < width * titles.Length) {
                    titleWidth = width * titles.Length;
                }
                {
                    foreach (string t in titles)
                    {
                        height = textMeasurer.Invoke(t, titleFont).Width;
                        if (titleHeight < height) {
                            titleHeight = height;
                        }
                    }
                }
            }
            #region Unit text.
            // Units are only measured when given, using the same stacking rule as a top title:
            // first-line height times lines, and the widest line.
            if (!string.IsNullOrEmpty(units)) {
                string[] unitLines = units.Split(new char[] { '\n' });
                height = textMeasurer.Invoke(unitLines[0], unitsFont).Height;
                if (unitsHeight < height * unitLines.Length) {
                    unitsHeight = height * unitLines.Length;
                }
                {
                    foreach (string t in unitLines)
                    {
                        int width = textMeasurer.Invoke(t, unitsFont).Width;
                        if (unitsWidth < width) {
                            unitsWidth = width;
                        }
                    }
                }
            }
            #endregion
            #region Max Value, Min Value and Custom Labels.
            // The label loops below read CJB and compare against m_listSteps, so SHD is called
            // first whenever BJB or CJB is missing or their counts differ from m_listSteps.
            if (palette.BJB == null || palette.BJB.Count != palette.m_listSteps.Count || palette.CJB == null || palette.CJB.Count != palette.m_listSteps.Count) {
                palette.SHD();
            }
            // Label sizes are only gathered when TXC finds at least one label that will be shown,
            // which also ensures CJB has entries.
            if (TXC(palette)) {
                string labelText = "";
                labelText = XWC(series, palette.m_dMinValue);
                System.Drawing.Rectangle rectangle = textMeasurer.Invoke(labelText, valueFont);
                {
                    // The min-value label sets minLabelWidth and minLabelHeight to its own size
                    // whatever they held before, while labelWidth and labelHeight only grow.
                    if (palette.m_bShowMinValueLegendLabel) {
                        if (minLabelWidth < rectangle.Width) {
                            minLabelWidth = rectangle.Width;
                        }
                        minLabelWidth = rectangle.Width;
                        if (labelWidth < rectangle.Width) {
                            labelWidth = rectangle.Width;
                        }
                        if (labelHeight < rectangle.Height) {
                            labelHeight = rectangle.Height;
                        }
                        minLabelHeight = rectangle.Height;
                    }
                    // Each step shown in the legend is labelled by its m_dMaxValue formatted
                    // through XWC. Only the last step also sets maxLabelWidth (growing) and
                    // lastLabelWidth (overwritten).
                    for (int i = 0; i < palette.CJB.Count; i++) {
                        if (palette.CJB[i].m_bShowLegendLabel) {
                            labelText = XWC(series, palette.CJB[i].m_dMaxValue);
                            rectangle = textMeasurer.Invoke(labelText, valueFont);
                            {
                                if (labelWidth < rectangle.Width) {
                                    labelWidth = rectangle.Width;
                                }
                                if (labelHeight < rectangle.Height) {
                                    labelHeight = rectangle.Height;
                                }
                                if (i == palette.CJB.Count - 1) {
                                    if (maxLabelWidth < rectangle.Width) {
                                        maxLabelWidth = rectangle.Width;
                                    }
                                    lastLabelWidth = rectangle.Width;
                                }
                            }
                        }
                    }
                }
            }
            #endregion
            #region Calculate size of legend box, label.
            // The series' own title and palette are used here, not the palette argument. A series
            // of none of the three types keeps an empty label and a null palette, so no value
            // labels are counted for it.
            string label = "";
            {
                bool showValueLabels = true;
                Arction.WPF.LightningChartUltimate.ValueRangePalette seriesPalette = null;
                if (series is Arction.WPF.LightningChartUltimate.SeriesXY.IntensitySeriesBase) {
                    Arction.WPF.LightningChartUltimate.SeriesXY.IntensitySeriesBase source = (series as Arction.WPF.LightningChartUltimate.SeriesXY.IntensitySeriesBase);
                    label = source.m_title.m_strTitleText;
                    seriesPalette = source.m_palette;
                }
                else if (series is Arction.WPF.LightningChartUltimate.Series3D.SurfaceSeries3DBase) {
                    Arction.WPF.LightningChartUltimate.Series3D.SurfaceSeries3DBase source = (series as Arction.WPF.LightningChartUltimate.Series3D.SurfaceSeries3DBase);
                    label = source.m_title.m_strTitleText;
                    seriesPalette = source.m_palette;
                }
                else if (series is Arction.WPF.LightningChartUltimate.Views.ViewXY.PersistentSeriesRenderingIntensityLayer) {
                    Arction.WPF.LightningChartUltimate.Views.ViewXY.PersistentSeriesRenderingIntensityLayer source = (series as Arction.WPF.LightningChartUltimate.Views.ViewXY.PersistentSeriesRenderingIntensityLayer);
                    label = source.m_titleItem.m_strTitleText;
                    seriesPalette = source.m_palette;
                }
                // Whether labels add height depends on the series' palette. The sizes above came
                // from the palette argument.
                bool hasValueLabels = TXC(seriesPalette);
                if ((object)seriesPalette == null || !hasValueLabels) {
                    showValueLabels = false;
                }
                // The series title is measured with the title font and handed to RXC as the title
                // bounds when the width is grown.
                System.Drawing.Rectangle rectangle = textMeasurer.Invoke(label, titleFont);
                this.RXC(legendBox, surfacesBox, margin, textMeasurer, ref boxWidth, series, palette, units, ref rectangle);
                {
                    // For Vertical and HorizontalRowSpan layouts the scale's Dim2 adds to the
                    // height. For other layouts the height is built from Dim1 and the label
                    // extents.
                    if (legendBox.m_layout == Arction.WPF.LightningChartUltimate.LegendBoxLayout.Vertical || legendBox.m_layout == Arction.WPF.LightningChartUltimate.LegendBoxLayout.HorizontalRowSpan) {
                        if (surfacesBox.m_surfaceScaleTitlePosition == Arction.WPF.LightningChartUltimate.SurfaceLegendBoxTitlePosition.Top) {
                            // Top title: two margins, then the title or the checkbox size,
                            // whichever is larger, then the scale with labels or units, then a
                            // final margin. Example: margin 4, titleHeight 16, no checkboxes,
                            // labels shown, Dim2 20, scaleMargin 2, labelHeight 12, unitsHeight 10
                            // gives 8 + 16 + 22 + 12 + 4 = 62.
                            boxHeight = margin * 2;
                            if (legendBox.m_bShowCheckboxes) {
                                if (titleHeight < YV) {
                                    boxHeight = boxHeight + YV;
                                }
                                else {
                                    boxHeight = boxHeight + titleHeight;
                                }
                            }
                            else {
                                boxHeight = boxHeight + titleHeight;
                            }
                            if (showValueLabels) {
                                boxHeight = boxHeight + (surfacesBox.m_iScaleSizeDim2 + scaleMargin);
                                if (labelHeight < unitsHeight) {
                                    boxHeight = boxHeight + unitsHeight;
                                }
                                else {
                                    boxHeight = boxHeight + labelHeight;
                                }
                            }
                            else if (surfacesBox.m_iScaleSizeDim2 + scaleMargin < unitsHeight) {
                                boxHeight = boxHeight + unitsHeight;
                            }
                            else {
                                boxHeight = boxHeight + (surfacesBox.m_iScaleSizeDim2 + scaleMargin);
                            }
                            boxHeight = boxHeight + margin;
                        }
                        else {
                            // Side title: margin, then the larger of the title and the scale
                            // column, then a margin. With labels shown this comes to
                            // max(titleHeight, Dim2 + scaleMargin + max(labelHeight,
                            // unitsHeight)).
                            boxHeight = margin;
                            int scaleSize = surfacesBox.m_iScaleSizeDim2 + scaleMargin;
                            if (showValueLabels) {
                                if (labelHeight < unitsHeight) {
                                    if (titleHeight < scaleSize + unitsHeight) {
                                        boxHeight = boxHeight + (scaleSize + unitsHeight);
                                    }
                                    else {
                                        boxHeight = boxHeight + titleHeight;
                                    }
                                }
                                else if (titleHeight < scaleSize + labelHeight) {
                                    boxHeight = boxHeight + (scaleSize + labelHeight);
                                }
                                else {
                                    boxHeight = boxHeight + titleHeight;
                                }
                            }
                            else {
                                // Without shown labels, a margin and labelHeight are still added
                                // to the scale size, and the result is the largest of the title,
                                // that sum and the units. Example: title 30, scale 22, margin 4,
                                // labelHeight 12 and units 10 give 38.
                                int scaleWithLabels = scaleSize + margin + labelHeight;
                                if (titleHeight < scaleWithLabels) {
                                    if (scaleWithLabels < unitsHeight) {
                                        boxHeight = boxHeight + unitsHeight;
                                    }
                                    else {
                                        boxHeight = boxHeight + scaleWithLabels;
                                    }
                                }
                                else if (titleHeight < unitsHeight) {
                                    boxHeight = boxHeight + unitsHeight;
                                }
                                else {
                                    boxHeight = boxHeight + titleHeight;
                                }
                            }
                            boxHeight = boxHeight + margin;
                        }
                    }
                    else {
                        if (surfacesBox.m_surfaceScaleTitlePosition == Arction.WPF.LightningChartUltimate.SurfaceLegendBoxTitlePosition.Top) {
                            // For the other layouts the parts are summed along the height: title,
                            // Dim1 scale, units, half the min label height, half the last label's
                            // width, and four margins.
                            boxHeight = titleHeight + surfacesBox.m_iScaleSizeDim1 + scaleMargin + unitsHeight + minLabelHeight / 2 + lastLabelWidth / 2 + margin * 4;
                        }
                        else {
                            // Same sum for a side title, taking the larger of two totals that
                            // differ only in using Dim1 + scaleMargin or titleHeight.
                            boxHeight = margin + surfacesBox.m_iScaleSizeDim1 + scaleMargin + margin + minLabelHeight / 2 + lastLabelWidth / 2 + margin + unitsHeight + margin;
                            if (boxHeight < margin + titleHeight + margin + minLabelHeight / 2 + lastLabelWidth / 2 + margin + unitsHeight + margin) {
                                boxHeight = margin + titleHeight + margin + minLabelHeight / 2 + lastLabelWidth / 2 + margin + unitsHeight + margin;
                            }
                        }
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// Works out the width one legend entry needs and raises boxWidth to it, never lowering it.
        /// isHorizontal is true for Vertical and HorizontalRowSpan layouts, which measure the scale
        /// with Dim1, while other layouts use Dim2. Label sizes come from SXC, unit width is
        /// measured here, and the title height or width is added depending on whether the title is
        /// at the Left or not.
        /// </summary>
        private void RXC(Arction.WPF.LightningChartUltimate.Views.LegendBoxBase legendBox, Arction.WPF.LightningChartUltimate.Views.LegendBoxSurfaces surfacesBox, int margin, LightningChartUltimate.YC textMeasurer, ref int boxWidth, object series, Arction.WPF.LightningChartUltimate.ValueRangePalette palette, string units, ref System.Drawing.Rectangle titleBounds) {
            int width = margin;
            System.Drawing.Font minValueLabelFont = legendBox.m_fontValueText.m_fontWinforms;
            System.Drawing.Font unitFont = legendBox.m_fontUnitsText.m_fontWinforms;
            int scaleSize = 0;
            bool isHorizontal = false;
            if (legendBox.m_layout == Arction.WPF.LightningChartUltimate.LegendBoxLayout.Vertical || legendBox.m_layout == Arction.WPF.LightningChartUltimate.LegendBoxLayout.HorizontalRowSpan) {
                scaleSize = surfacesBox.m_iScaleSizeDim1;
                isHorizontal = true;
            }
            else {
                scaleSize = surfacesBox.m_iScaleSizeDim2;
            }
            int scaleLimitHorizontal = 0, scaleLimitVertical = 0, maxValueTextWidth = 0;
            // SXC reports whether any value label is shown. It fills the min-label width,
            // last-label width and widest-label width, which stay 0 here for labels that aren't
            // shown.
            bool customMark = SXC(textMeasurer, series, palette, minValueLabelFont, ref scaleLimitHorizontal, ref scaleLimitVertical, ref maxValueTextWidth);
            string unitText = units;
            int unitWidth = 0;
            if (!string.IsNullOrEmpty(unitText)) {
                System.Drawing.Rectangle bounds = textMeasurer.Invoke(unitText, unitFont);
                unitWidth = bounds.Width;
            }
            // Left title: the title lies on its side, so its height, not its width, counts toward
            // the box width.
            if (surfacesBox != null && surfacesBox.m_surfaceScaleTitlePosition == Arction.WPF.LightningChartUltimate.SurfaceLegendBoxTitlePosition.Left) {
                if (isHorizontal) {
                    if (legendBox.m_bShowCheckboxes) {
                        // With a horizontal scale the checkbox and title are placed side by side
                        // and both are added. Half of each end label is added so end labels
                        // centred on the scale ends fit. Example: margin 4, no checkbox, title
                        // height 16, scale 100, end labels 30 and 40, units 20 gives 4 + 16 + 108
                        // + 39 + 20 + 4 = 191.
                        width = width + YV;
                    }
                    width = width + titleBounds.Height;
                    width = width + margin + scaleSize + margin;
                    if (customMark) {
                        width = width + scaleLimitHorizontal / 2 + scaleLimitVertical / 2 + margin;
                    }
                    width = width + unitWidth;
                }
                else {
                    // With checkboxes the larger of the checkbox size and the title height is
                    // used. Without them only the title height is used.
                    if (legendBox.m_bShowCheckboxes && titleBounds.Height < YV) {
                        width = width + YV;
                    }
                    else {
                        width = width + titleBounds.Height;
                    }
                    width = width + margin + scaleSize + margin;
                    // With a vertical scale, labels and units share the column beside the scale
                    // and the wider one counts. Without labels the unit width isn't added in this
                    // branch.
                    if (customMark) {
                        if (unitWidth < maxValueTextWidth) {
                            width = width + maxValueTextWidth;
                        }
                        else {
                            width = width + unitWidth;
                        }
                    }
                }
                width = width + margin;
            }
            else {
                if (isHorizontal) {
                    // Top title, horizontal scale: the left edge room is the larger of the
                    // checkbox size and half the min label, or half the min label alone when there
                    // are no checkboxes.
                    if (legendBox.m_bShowCheckboxes) {
                        if (scaleLimitHorizontal / 2 < YV) {
                            width = width + YV + margin;
                        }
                        else {
                            width = width + scaleLimitHorizontal / 2 + margin;
                        }
                    }
                    else {
                        width = width + scaleLimitHorizontal / 2 + margin;
                    }
                }
                else if (legendBox.m_bShowCheckboxes) {
                    width = width + YV + margin;
                }
                // When the scale is wider than the title, the scale row sets the width. Otherwise
                // the wider of the title and the scale row wins.
                if (titleBounds.Width < scaleSize) {
                    if (customMark) {
                        width = width + scaleSize;
                        if (isHorizontal) {
                            width = width + scaleLimitVertical / 2 + margin + unitWidth;
                        }
                        else if (unitWidth < maxValueTextWidth) {
                            width = width + maxValueTextWidth;
                        }
                        else {
                            width = width + unitWidth;
                        }
                    }
                    else if (isHorizontal) {
                        width = width + scaleSize + margin + unitWidth;
                    }
                    else if (scaleSize < unitWidth) {
                        width = width + unitWidth;
                    }
                    else {
                        width = width + scaleSize;
                    }
                }
                else if (customMark) {
                    // The scale row width here is scale, margin and units, plus half the last
                    // label for a horizontal scale or the widest label for a vertical one, and it
                    // is compared against the title width.
                    int calculatedWidth = scaleSize + margin + unitWidth;
                    if (isHorizontal) {
                        calculatedWidth = calculatedWidth + scaleLimitVertical / 2;
                    }
                    else {
                        calculatedWidth = calculatedWidth + maxValueTextWidth;
                    }
                    if (calculatedWidth < titleBounds.Width) {
                        width = width + titleBounds.Width;
                    }
                    else {
                        width = width + calculatedWidth;
                    }
                }
                else {
                    width = width + titleBounds.Width;
                }
                width = width + margin;
            }
            // Only grows boxWidth, so calling this once per series leaves the widest entry.
            if (boxWidth < width) {
                boxWidth = width;
            }
        }
        /// <summary>
        /// Fills the label widths that RXC needs and returns TXC's answer. When the result is true,
        /// TXC has ensured CJB has at least one entry, so CJB[count - 1] can be read. The min and
        /// last label widths are only written when those labels are shown, and widestLabelWidth is
        /// raised over them and every other shown step label.
        /// </summary>
        private static bool SXC(LightningChartUltimate.YC textMeasurer, object series, Arction.WPF.LightningChartUltimate.ValueRangePalette palette, System.Drawing.Font font, ref int minLabelWidth, ref int maxLabelWidth, ref int widestLabelWidth) {
            bool flag = TXC(palette);
            if (flag && palette != null) {
                int count = palette.CJB.Count;
                if (palette.m_bShowMinValueLegendLabel) {
                    minLabelWidth = textMeasurer.Invoke(XWC(series, palette.m_dMinValue), font).Width;
                }
                if (palette.CJB[count - 1].m_bShowLegendLabel) {
                    maxLabelWidth = textMeasurer.Invoke(XWC(series, palette.CJB[count - 1].m_dMaxValue), font).Width;
                }
                {
                    if (widestLabelWidth < minLabelWidth) {
                        widestLabelWidth = minLabelWidth;
                    }
                    if (widestLabelWidth < maxLabelWidth) {
                        widestLabelWidth = maxLabelWidth;
                    }
                    int num;
                    // The last step was already measured above, so this loop stops one short of
                    // it.
                    for (num = 0; num < count - 1; num++)
                    {
                        if (palette.CJB[num].m_bShowLegendLabel)
                        {
                            int num2 = textMeasurer.Invoke(XWC(series, palette.CJB[num].m_dMaxValue), font).Width;
                            if (widestLabelWidth < num2)
                            {
                                widestLabelWidth = num2;
                            }
                        }
                    }
                }
            }
            return flag;
        }

        /// <summary>
        /// True when the palette shows its min-value label and has at least one CJB entry, or when
        /// any CJB entry shows its label. A null palette gives false. The loop doesn't stop early,
        /// but finding more shown labels doesn't change the result.
        /// </summary>
        private static bool TXC(Arction.WPF.LightningChartUltimate.ValueRangePalette palette) {
            bool result = false;
            if (palette != null) {
                int count = palette.CJB.Count;
                result = (palette.m_bShowMinValueLegendLabel && 0 < count);
                for (int num = 0; num < count; num++) {
                    if (palette.CJB[num].m_bShowLegendLabel) {
                        result = true;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the top-left point for a legend box of the given size. Corner and edge positions
        /// sit margin away from 0 or from SZ and RZ, and centred positions use integer halves. If
        /// the shadow offset points toward the nearer edge, the box is moved inward by that amount.
        /// The caller's offsets are added last. A position that isn't matched gives (0, 0) plus the
        /// offsets.
        /// </summary>
        internal Arction.WPF.LightningChartUltimate.PointInt UXC(Arction.WPF.LightningChartUltimate.LegendBoxPosition position, int offsetX, int offsetY, int margin, Arction.WPF.LightningChartUltimate.Shadow shadowStyle, int width, int height) {
            bool shadow = shadowStyle.m_bVisible;
            int X = 0;
            int Y = 0;
            if (position == Arction.WPF.LightningChartUltimate.LegendBoxPosition.TopLeft) {
                X = margin;
                Y = margin;
                if (shadow) {
                    // Example: margin 5 with a shadow offset of (-3, 4) gives X 8 and Y 5. The
                    // negative X offset pushes the box right, and the positive Y offset doesn't
                    // move a top box.
                    if (shadowStyle.m_offset.m_iX < 0) {
                        X = X - shadowStyle.m_offset.m_iX;
                    }
                    if (shadowStyle.m_offset.m_iY < 0) {
                        Y = Y - shadowStyle.m_offset.m_iY;
                    }
                }
            }
            else if (position == Arction.WPF.LightningChartUltimate.LegendBoxPosition.TopCenter) {
                // Centred horizontally with integer halves, so SZ 401 and width 100 give 200 - 50
                // = 150. A positive X shadow offset moves a centred box left.
                X = SZ / 2 - width / 2;
                Y = margin;
                if (shadow) {
                    if (0 < shadowStyle.m_offset.m_iX) {
                        X = X - shadowStyle.m_offset.m_iX;
                    }
                    if (shadowStyle.m_offset.m_iY < 0) {
                        Y = Y - shadowStyle.m_offset.m_iY;
                    }
                }
            }
            else if (position == Arction.WPF.LightningChartUltimate.LegendBoxPosition.TopRight) {
                // X is chosen so that X + width + margin equals SZ.
                X = SZ - width - margin;
                Y = margin;
                if (shadow) {
                    if (0 < shadowStyle.m_offset.m_iX) {
                        X = X - shadowStyle.m_offset.m_iX;
                    }
                    if (shadowStyle.m_offset.m_iY < 0) {
                        Y = Y - shadowStyle.m_offset.m_iY;
                    }
                }
            }
            else if (position == Arction.WPF.LightningChartUltimate.LegendBoxPosition.BottomLeft) {
                X = margin;
                // Y is chosen so that Y + height + margin equals RZ. A positive Y shadow offset
                // lifts a bottom box by that amount.
                Y = RZ - height - margin;
                if (shadow) {
                    if (shadowStyle.m_offset.m_iX < 0) {
                        X = X - shadowStyle.m_offset.m_iX;
                    }
                    if (0 < shadowStyle.m_offset.m_iY) {
                        Y = Y - shadowStyle.m_offset.m_iY;
                    }
                }
            }
            else if (position == Arction.WPF.LightningChartUltimate.LegendBoxPosition.BottomCenter) {
                X = SZ / 2 - width / 2;
                Y = RZ - height - margin;
                if (shadow) {
                    if (0 < shadowStyle.m_offset.m_iX) {
                        X = X - shadowStyle.m_offset.m_iX;
                    }
                    if (0 < shadowStyle.m_offset.m_iY) {
                        Y = Y - shadowStyle.m_offset.m_iY;
                    }
                }
            }
            else if (position == Arction.WPF.LightningChartUltimate.LegendBoxPosition.BottomRight) {
                X = SZ - width - margin;
                Y = RZ - height - margin;
                if (shadow) {
                    if (0 < shadowStyle.m_offset.m_iX) {
                        X = X - shadowStyle.m_offset.m_iX;
                    }
                    if (0 < shadowStyle.m_offset.m_iY) {
                        Y = Y - shadowStyle.m_offset.m_iY;
                    }
                }
            }
            else if (position == Arction.WPF.LightningChartUltimate.LegendBoxPosition.LeftCenter) {
                X = margin;
                // Edge-centred positions only move X for the shadow, and Y stays centred.
                Y = RZ / 2 - height / 2;
                if (shadow && shadowStyle.m_offset.m_iX < 0) {
                    X = X - shadowStyle.m_offset.m_iX;
                }
            }
            else if (position == Arction.WPF.LightningChartUltimate.LegendBoxPosition.RightCenter) {
                X = SZ - width - margin;
                Y = RZ / 2 - height / 2;
                if (shadow && 0 < shadowStyle.m_offset.m_iX) {
                    X = X - shadowStyle.m_offset.m_iX;
                }
            }
            X = X + offsetX;
            Y = Y + offsetY;
            return new Arction.WPF.LightningChartUltimate.PointInt(X, Y);
        }

        /// <summary>
        /// Draws a legend box at (x, y). The optional shadow rectangle, widened by borderWidth on
        /// each side and moved by the shadow offset, is drawn first. m_rd.SG is then given a
        /// container rectangle, the fill and border are drawn through OMC, bounds is set to the
        /// plain box, and m_rd.SG is given that box. The container is the box grown by margin on
        /// every side plus the absolute shadow offset.
        /// </summary>
        internal void VXC(int x, int y, int width, int height, int margin, ref System.Drawing.Rectangle bounds, Arction.WPF.LightningChartUltimate.Shadow shadow, int borderWidth, System.Drawing.Color borderColor, Arction.WPF.LightningChartUltimate.Fill fill) {
            int borderContainerW = width + margin * 2;
            int borderContainerH = height + margin * 2;
            int shadowX = x;
            int shadowY = y;
            if (shadow.m_bVisible) {
                borderContainerW = borderContainerW + System.Math.Abs(shadow.m_offset.m_iX);
                borderContainerH = borderContainerH + System.Math.Abs(shadow.m_offset.m_iY);
                // A negative offset moves the container's origin back so the container covers the
                // shadow. Example: x 10, y 20, width 100, height 50, margin 4, offset (3, -2)
                // gives a container at (6, 14) sized 111 by 60.
                if (shadow.m_offset.m_iX < 0) {
                    shadowX = shadowX + shadow.m_offset.m_iX;
                }
                if (shadow.m_offset.m_iY < 0) {
                    shadowY = shadowY + shadow.m_offset.m_iY;
                }
            }
            System.Drawing.RectangleF containerBorderBounds = new System.Drawing.RectangleF((float)(shadowX - margin), (float)(shadowY - margin), (float)borderContainerW, (float)borderContainerH);
            if (shadow.m_bVisible) {
                Arction.WPF.LightningChartUltimate.Fill shadowFill = new Arction.WPF.LightningChartUltimate.Fill(null);
                shadowFill.m_color = shadow.m_color;
                shadowFill.m_enumStyle = Arction.WPF.LightningChartUltimate.RectFillStyle.ColorOnly;
                shadowFill.m_enumGradientFillType = Arction.WPF.LightningChartUltimate.GradientFill.Solid;
                this.NMC(new System.Drawing.RectangleF((float)(x + shadow.m_offset.m_iX - borderWidth), (float)(y + shadow.m_offset.m_iY - borderWidth), (float)(width + borderWidth * 2), (float)(height + borderWidth * 2)), shadowFill, true, containerBorderBounds);
            }
            this.m_rd.SG(containerBorderBounds);
            Arction.WPF.LightningChartUltimate.PointFloat point = new Arction.WPF.LightningChartUltimate.PointFloat(0.5f, 0.5f);
            System.Drawing.RectangleF rect = new System.Drawing.RectangleF(x, y, width, height);
            this.OMC(rect, point, fill, true, System.Drawing.RectangleF.Empty, 0, Arction.WPF.LightningChartUltimate.BorderType.Outer, borderWidth, borderColor, borderColor, false);
            // bounds excludes margin, border and shadow and matches the rectangle passed to OMC.
            bounds = new System.Drawing.Rectangle(x, y, width, height);
            this.m_rd.SG(bounds);
        }

        /// <summary>
        /// Returns the WB member of the view that matches m_chartType. It returns null when that
        /// view doesn't exist or m_chartType is none of the four views tested.
        /// </summary>
        public object GetActiveMouseOverObject() {
            if (m_chartType == Arction.WPF.LightningChartUltimate.ActiveView.ViewXY) {
                if (m_viewXY != null) {
                    return m_viewXY.WB;
                }
            }
            else if (m_chartType == Arction.WPF.LightningChartUltimate.ActiveView.ViewPolar) {
                if (m_viewPolar != null) {
                    return m_viewPolar.WB;
                }
            }
            else if (m_chartType == Arction.WPF.LightningChartUltimate.ActiveView.View3D) {
                if (m_view3D != null) {
                    return m_view3D.WB;
                }
            }
            else if (m_chartType == Arction.WPF.LightningChartUltimate.ActiveView.ViewPie3D) {
                if (m_viewPie3D != null) {
                    return m_viewPie3D.WB;
                }
            }
            return null;
        }

        /// <summary>
        /// Calls IAC on each existing XY, 3D and polar view, in that order. The Pie3D view isn't
        /// included.
        /// </summary>
        private void IAC() {
            if (m_viewXY != null) {
                m_viewXY.IAC();
            }
            if (m_view3D != null) {
                m_view3D.IAC();
            }
            if (m_viewPolar != null) {
                m_viewPolar.IAC();
            }
        }

        /// <summary>
        /// The 3D view gets UZB followed by XZB, while the XY and polar views only get UZB. Views
        /// that don't exist are skipped.
        /// </summary>
        internal void UZB() {
            if (this.m_view3D != null) {
                this.m_view3D.UZB();
                this.m_view3D.XZB();
            }
            if (m_viewXY != null) {
                this.m_viewXY.UZB();
            }
            if (m_viewPolar != null) {
                this.m_viewPolar.UZB();
            }
        }

        /// <summary>
        /// Disposes each mesh model of the 3D view. The list itself is left unchanged and still
        /// holds the disposed models.
        /// </summary>
        private void WXC() {
            if (m_view3D != null && 0 < m_view3D.m_listMeshModels.Count) {
                foreach (Arction.WPF.LightningChartUltimate.Views.View3D.MeshModel model in m_view3D.m_listMeshModels) {
                    model.Dispose();
                }
            }
        }

        /// <summary>
        /// When BBB is already WC.I, only QAB is stopped, if it exists. Otherwise BBB becomes WC.G,
        /// ABB moves from VC.F to VC.A under the CBB lock, and BAD is queued on the dispatcher. The
        /// ABB check and change happen inside the lock, so they aren't split by another thread
        /// using the same lock.
        /// </summary>
        internal void XXC() {
            if (BBB == LightningChartUltimate.WC.I) {
                if (QAB != null) {
                    QAB.Stop();
                    return;
                }
                return;
            }
            BBB = LightningChartUltimate.WC.G;
            bool flag = false;
            object obj;
            // Monitor.Enter sets flag only once the lock is actually taken, so the finally block
            // releases it only in that case.
            System.Threading.Monitor.Enter(obj = CBB, ref flag);
            try {
                if (ABB == LightningChartUltimate.VC.F) {
                    ABB = LightningChartUltimate.VC.A;
                }
            }
            finally {
                if (flag) {
                    System.Threading.Monitor.Exit(obj);
                }
            }
            // BeginInvoke returns at once. BAD runs later on the control's dispatcher thread,
            // after the state changes above have been made.
            this.Dispatcher.BeginInvoke(new System.Windows.Forms.MethodInvoker(this.BAD), new object[0]);
        }

        /// <summary>
        /// Runs an event handler now or stores it for later. A null handler returns false.
        /// Otherwise the handler and its arguments are either added to BAB as an EH or invoked
        /// straight away, and true is returned in both cases.
        /// </summary>
        internal bool YXC(System.Delegate handler, object[] args) {
            if (handler == null) {
                return false;
            }
            bool flag = false;
            // Every chart type tested reads the same m_bRaiseEventsAfterDraw. For any other
            // m_chartType the flag stays false and handlers run at once.
            if (m_chartType == Arction.WPF.LightningChartUltimate.ActiveView.ViewXY) {
                flag = m_renderOptions.m_bRaiseEventsAfterDraw;
            }
            else if (m_chartType == Arction.WPF.LightningChartUltimate.ActiveView.ViewPolar) {
                flag = m_renderOptions.m_bRaiseEventsAfterDraw;
            }
            else if (m_chartType == Arction.WPF.LightningChartUltimate.ActiveView.View3D) {
                flag = m_renderOptions.m_bRaiseEventsAfterDraw;
            }
            else if (m_chartType == Arction.WPF.LightningChartUltimate.ActiveView.ViewPie3D) {
                flag = m_renderOptions.m_bRaiseEventsAfterDraw;
            }
            if (flag) {
                BAB.Add(new Arction.WPF.LightningChartUltimate.A.EH(handler, args));
            }
            else {
                // Each subscriber of a multicast delegate is invoked in list order through
                // reflection with the same args array. An exception thrown by a subscriber reaches
                // the caller wrapped in TargetInvocationException and stops the remaining
                // subscribers.
                System.Delegate[] array = handler.GetInvocationList();
                int num = 0;
                if (array != null) {
                    num = array.Length;
                }
                for (int i = 0; i < num; i++) {
                    array[i].Method.Invoke(array[i].Target, args);
                }
            }
            return true;
        }

        /// <summary>
        /// Returns true when m_rd is null. Otherwise the fill OZ.P is updated with the alpha and
        /// two colors that OZ.Q gives for time and drawn over the rectangle from (0, 0) to (SZ,
        /// RZ). The result is the negation of what OZ.Q returned.
        /// </summary>
        private bool ZXC(long time) {
            if (m_rd == null) {
                return true;
            }
            bool flag = false;
            System.Drawing.Color foreColor;
            System.Drawing.Color backColor;
            byte imageAlpha;
            // OZ.Q must run before the fill is drawn, because its outputs are written into OZ.P.
            flag = OZ.Q(time, out imageAlpha, out foreColor, out backColor);
            this.OZ.P.m_color = foreColor;
            this.OZ.P.m_colorGradient = backColor;
            this.OZ.P.m_bitmapFill.ImageAlpha = imageAlpha;
            this.NMC(new System.Drawing.RectangleF(0, 0, SZ, RZ), this.OZ.P, false, System.Drawing.RectangleF.Empty);
            return !flag;
        }

        /// <summary>
        /// Draws a black, 1-wide, solid polyline with rounded joins through three points: (200,
        /// 200), (202, 200) and (202, 202). Nothing is drawn when m_rd is null.
        /// </summary>
        private void AYC() {
            if (m_rd == null) {
                return;
            }
            Arction.WPF.LightningChartUltimate.PointFloat[] pointArray = new Arction.WPF.LightningChartUltimate.PointFloat[3];
            pointArray[0].X = 200;
            pointArray[0].Y = 200;
            pointArray[1].X = 200 + 2;
            pointArray[1].Y = 200;
            pointArray[2].X = 200 + 2;
            pointArray[2].Y = 200 + 2;
            Arction.WPF.LightningChartUltimate.LineStyle lineStyleInfo = new Arction.WPF.LightningChartUltimate.LineStyle(null);
            lineStyleInfo.m_color = System.Drawing.Color.Black;
            lineStyleInfo.m_fWidth = 1;
            lineStyleInfo.m_enumJointMitering = Arction.WPF.LightningChartUltimate.LineJointMitering.Rounded;
            lineStyleInfo.m_enumPattern = Arction.WPF.LightningChartUltimate.LinePattern.Solid;
            this.m_rd.HK(pointArray, lineStyleInfo);
        }

        /// <summary>
        /// Puts the location of UAB.H at half of SZ and half of RZ using float division, so odd
        /// sizes keep the .5, before passing it to UMC.
        /// </summary>
        private void BYC() {
            UAB.H.m_pnLocation.m_fX = SZ / 2f;
            UAB.H.m_pnLocation.m_fY = RZ / 2f;
            this.UMC(UAB.H);
        }
    }
}
