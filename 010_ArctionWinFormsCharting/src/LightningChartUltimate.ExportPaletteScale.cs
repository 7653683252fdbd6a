/*
 * Draws the horizontal value-range palette scale in a surface legend box for 3D surface, waterfall
 * and XY intensity series. The scale can be coloured step rectangles or one gradient bar, and it
 * also gets contour separators, an optional wireframe overlay, a border and value labels under the
 * bar. DrawPaletteScale is the entry point: it sizes each step in proportion to its share of the
 * value range, then either hands the bar to DrawGradientPaletteScale or fills the steps one by
 * one. Labels are not drawn here; each one becomes a JD entry in the caller's labels list plus a
 * BatchTextDrawItem queued in batchItems. Wireframe overlays go through DrawScaleWireframe, which
 * picks a CreateScaleWireframeLines overload by series type.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;

namespace Arction.WinForms.Charting
{
    public sealed partial class LightningChartUltimate : System.Windows.Forms.UserControl, IChartNode
    {
        /// <summary>
        /// Draws one palette scale whose top-left corner is (left + offset.X, top + offset.Y);
        /// labelOffsetY moves only the labels. labels and batchItems are output lists owned by the
        /// caller and only grow here, so the YMC checks also see labels added before this call.
        /// Nothing is drawn when the palette has no steps or the scale length is zero or negative.
        /// </summary>
        private void DrawPaletteScale(int left, int top, int labelOffsetY, object series, double contourLineWidth, Color borderColor, SurfaceFillStyle fillStyle, string numberFormat, ValueRangePalette palette, Views.LegendBoxBase legendBoxBase, PointInt offset, List<global::A.JD> labels, List<BatchTextDrawItem> batchItems)
        {
            // TMC returns the LegendBoxSurfaces for legendBoxBase. Its scale sizes, border width,
            // grid size and border color shape the layout, while the value font and value color
            // come from legendBoxBase itself.
            Views.LegendBoxSurfaces legendBox = this.TMC(legendBoxBase);
            float contourWidth = (float)contourLineWidth;
            float borderWidth = legendBox.m_iScaleBorderWidth;
            float scaleWidth = legendBox.m_iScaleSizeDim1;
            float scaleHeight = legendBox.m_iScaleSizeDim2;
            float stepX = offset.X;
            float offsetY = offset.Y;
            Color valueColor = legendBoxBase.m_colorSeriesValue;
            Font valueFont = legendBoxBase.m_fontValueText;
            Size gridSize = legendBox.m_sizeGrid;
            float scaleLeft = left + stepX;
            float scaleTop = top + offsetY;

            // Separators take space only when the series shows contour lines. Each series type
            // keeps its own contour setting, and any other series keeps the passed
            // contourLineWidth unchanged.
            if (series is Series3D.WaterfallSeries3D)
            {
                contourWidth = (float)(((series as Series3D.WaterfallSeries3D).m_contourLineStyle == WaterfallContourLineType.None) ? 0.0 : contourLineWidth);
            }
            else if (series is Series3D.SurfaceGridSeries3D)
            {
                contourWidth = (float)(((series as Series3D.SurfaceGridSeries3D).m_contourLineType == Arction.RenderingDefinitions.ContourLineType3D.None) ? 0.0 : contourLineWidth);
            }
            else if (series is Series3D.SurfaceMeshSeries3D)
            {
                contourWidth = (float)(((series as Series3D.SurfaceMeshSeries3D).m_contourLineType == ContourLineType3D.None) ? 0.0 : contourLineWidth);
            }
            else if (series is SeriesXY.IntensitySeriesBase)
            {
                contourWidth = (float)(((series as SeriesXY.IntensitySeriesBase).m_contourLineType == ContourLineTypeXY.None) ? 0.0 : contourLineWidth);
            }
            // RFD runs first when NQ and m_listSteps differ in count, and OQ is read only after
            // that. A null m_listSteps counts as zero steps.
            if (palette.NQ.Count != ((palette.m_listSteps == null) ? 0 : palette.m_listSteps.Count))
            {
                palette.RFD();
            }
            List<PaletteStep> steps = palette.OQ;
            int stepCount = steps.Count;
            if (stepCount < 1)
            {
                return;
            }
            // valueRange spans from the palette minimum to the last step's maximum, and each
            // step's width is its part of this span times scaleLength. Example: with min 0 and a
            // last max of 40, a step from 10 to 20 takes a quarter of the scale.
            double valueRange = steps[stepCount - 1].m_dMaxValue - palette.m_dMinValue;
            double scaleLength = legendBox.m_iScaleSizeDim1;
            string text = "";
            Rectangle textRect = Rectangle.Empty;
            if (scaleLength <= 0.0)
            {
                return;
            }
            // contourRects and contourFills are parallel lists: entry j of one belongs to entry j
            // of the other, and they are painted only after the step fills.
            List<RectangleF> contourRects = new List<RectangleF>(5);
            List<Fill> contourFills = new List<Fill>(5);
            int count = 0;
            double stepRange = Math.Abs(steps[0].m_dMaxValue - palette.m_dMinValue);
            // Widths are whole pixels; the fraction cut off is carried in remainder, and once the
            // carry reaches 1 a later step gets one extra pixel. Example: length 10, min 0 and
            // maxes 0.25, 0.5, 1.0 give exact widths 2.5, 2.5 and 5. The first step gets 2 (carry
            // 0.5), the second 2 + 1 = 3 (carry 0), the third 5, for a total of 10.
            double remainder = scaleLength * stepRange / valueRange;
            float stepWidth = (int)remainder;
            remainder -= (double)stepWidth;
            RectangleF stepRect = new RectangleF(scaleLeft, scaleTop, stepWidth, scaleHeight);
            LineStyle lineStyle = new LineStyle(null);
            Fill fill = null;
            float gridWidth = gridSize.Width;
            float gridHeight = gridSize.Height;
            RectangleF clipRect;
            int labelGap;
            float labelY;
            float labelX;
            float stepLeft;
            RectangleF scaleClipRect;
            float borderLeft;
            float borderTop;
            float borderRight;
            float borderBottom;
            // Only an intensity series painted by Y whose own m_palette is a gradient gets the
            // continuous bar; the test reads the series' palette, not the palette argument. Every
            // other case falls through to the stepped drawing below.
            if (series is SeriesXY.IntensitySeriesBase && fillStyle == SurfaceFillStyle.PalettedByY && (series as SeriesXY.IntensitySeriesBase).m_palette.m_type == PaletteType.Gradient)
            {
                RectangleF scaleRect = new RectangleF(scaleLeft, scaleTop, scaleWidth, scaleHeight);
                RectangleF gradientClipRect = scaleRect;
                // EZC adjusts gradientClipRect by reference. When it returns false, nothing of the
                // gradient scale is drawn, its border included.
                if (this.EZC(legendBoxBase, ref gradientClipRect, true))
                {
                    // Each clipped section here saves the value returned by GN.XB, passes its own
                    // rectangle to GN.YB, and passes the saved value back to GN.YB afterwards.
                    RectangleF oldClip = this.GN.XB();
                    this.GN.YB(gradientClipRect);
                    this.DrawGradientPaletteScale(left, top, labelOffsetY, series, legendBoxBase, contourLineWidth, numberFormat, scaleRect, palette, steps, offset, labels, batchItems, contourRects, contourFills);
                    // A plain wireframe is laid once over the whole bar with step index 0; other
                    // wireframe types are drawn step by step, each with its own index and pixel
                    // width.
                    if ((series as SeriesXY.IntensitySeriesBase).m_wireframeType == SurfaceWireframeType.Wireframe)
                    {
                        this.DrawScaleWireframe(series, scaleLeft, scaleTop, gridWidth, gridHeight, scaleWidth, scaleHeight, steps, 0);
                    }
                    else
                    {
                        // This loop recomputes widths starting again from step 0, and it keeps
                        // adding to the carry left from the first-step calculation above. stepX
                        // also advances by contourWidth after each step, as in
                        // DrawGradientPaletteScale.
                        for (int i = 0; i < stepCount; i++)
                        {
                            if (i == 0)
                            {
                                stepRange = steps[i].m_dMaxValue - palette.m_dMinValue;
                            }
                            else
                            {
                                stepRange = steps[i].m_dMaxValue - steps[i - 1].m_dMaxValue;
                            }
                            double exactWidth = stepRange * scaleLength / valueRange;
                            stepWidth = (int)exactWidth;
                            exactWidth -= (double)stepWidth;
                            remainder += exactWidth;
                            if (1.0 <= remainder)
                            {
                                stepWidth++;
                                remainder--;
                            }
                            // The last step is cut to end at scaleRect.Right. A result of zero or
                            // less is skipped by the check below.
                            if (i == stepCount - 1 && scaleRect.Right < left + stepX + stepWidth)
                            {
                                stepWidth = scaleRect.Right - left - stepX;
                            }
                            if (0f < stepWidth)
                            {
                                this.DrawScaleWireframe(series, left + stepX, top + offsetY, gridWidth, gridHeight, stepWidth, scaleHeight, steps, i);
                            }
                            stepX += stepWidth + contourWidth;
                        }
                    }
                    // The contour rectangles collected by DrawGradientPaletteScale are painted
                    // with CCD after the gradient and wireframe, still inside the gradient clip.
                    count = contourRects.Count;
                    for (int j = 0; j < count; j++)
                    {
                        this.CCD(contourRects[j], contourFills[j], false);
                    }
                    this.GN.YB(oldClip);
                    if (lineStyle != null)
                    {
                        lineStyle.Dispose();
                    }
                    // The border gets a fresh LineStyle in the legend's scale border color and
                    // width, solid and without antialiasing, and this style is disposed once the
                    // border has been drawn.
                    lineStyle = new LineStyle(null);
                    lineStyle.m_color = legendBox.m_scaleBorderColor;
                    lineStyle.m_fWidth = borderWidth;
                    lineStyle.m_enumPattern = LinePattern.Solid;
                    lineStyle.m_enumAntiAliasing = LineAntialias.None;
                    lineStyle.KO = global::A.JB.C;
                    // The border clip starts half a border width left of and above scaleRect, and
                    // it reaches half a border width plus one pixel past the right and bottom
                    // edges.
                    RectangleF borderClipRect = new RectangleF(scaleRect.Left - borderWidth / 2f, scaleRect.Top - borderWidth / 2f, scaleRect.Right + borderWidth / 2f - (scaleRect.Left - borderWidth / 2f) + 1f, scaleRect.Bottom + borderWidth / 2f - (scaleRect.Top - borderWidth / 2f) + 1f);
                    if (this.EZC(legendBoxBase, ref borderClipRect, true))
                    {
                        oldClip = this.GN.XB();
                        this.GN.YB(borderClipRect);
                        // The eight points pair up as the top, right, bottom and left edges, each
                        // set half a border width outside scaleRect.
                        this.GN.HB(this.GN.SB(new PointFloat[]
                        {
                            new PointFloat(scaleRect.Left - borderWidth / 2f, scaleRect.Top - borderWidth / 2f),
                            new PointFloat(scaleRect.Right + borderWidth / 2f, scaleRect.Top - borderWidth / 2f),
                            new PointFloat(scaleRect.Right + borderWidth / 2f, scaleRect.Top - borderWidth / 2f),
                            new PointFloat(scaleRect.Right + borderWidth / 2f, scaleRect.Bottom + borderWidth / 2f),
                            new PointFloat(scaleRect.Left - borderWidth / 2f, scaleRect.Bottom + borderWidth / 2f),
                            new PointFloat(scaleRect.Right + borderWidth / 2f, scaleRect.Bottom + borderWidth / 2f),
                            new PointFloat(scaleRect.Left - borderWidth / 2f, scaleRect.Bottom + borderWidth / 2f),
                            new PointFloat(scaleRect.Left - borderWidth / 2f, scaleRect.Top - borderWidth / 2f)
                        }, true, lineStyle, false), true);
                        this.GN.YB(oldClip);
                    }
                    lineStyle.Dispose();
                }
                // The gradient case ends here; none of the stepped drawing below runs for it.
                return;
            }
            if (fill != null)
            {
                fill.Dispose();
            }
            // DSC builds the fill for step index 0. Each later step replaces this fill with its
            // own and disposes the previous one first.
            fill = this.DSC(fillStyle, palette, steps, borderColor, 0, true, false);
            clipRect = stepRect;
            // While YCD fills the first step, m_viewXY.AU holds the clipped rectangle truncated to
            // integers; the old AU value is restored right after.
            if (this.EZC(legendBoxBase, ref clipRect, true))
            {
                Rectangle oldArea = this.m_viewXY.AU;
                this.m_viewXY.AU = new Rectangle((int)clipRect.X, (int)clipRect.Y, (int)clipRect.Width, (int)clipRect.Height);
                this.YCD(fillStyle, stepRect, fill, stepRect);
                this.m_viewXY.AU = oldArea;
                RectangleF oldClip = this.GN.XB();
                this.GN.YB(clipRect);
                // The wireframe is laid out over the full scale length from scaleLeft but clipped
                // to the first step; each later step draws its own part inside its own clip.
                this.DrawScaleWireframe(series, scaleLeft, scaleTop, gridWidth, gridHeight, (float)scaleLength, scaleHeight, steps, 0);
                this.GN.YB(oldClip);
            }
            // Labels sit twice the border width below the scale, plus labelOffsetY. labelY is
            // computed once and shared by every label of the stepped scale.
            labelGap = legendBox.m_iScaleBorderWidth * 2;
            text = global::A.WE.ZB(series, palette, -1);
            textRect = this.BG(text, valueFont);
            labelY = scaleTop + labelOffsetY + scaleHeight + labelGap;
            // A label is centred on its boundary: labelX is the boundary's x minus half the width
            // of the rectangle from BG. Example: a boundary at 100 and a 30-pixel-wide rectangle
            // give labelX 85.
            labelX = scaleLeft - textRect.Width / 2f;
            textRect.Location = new Point((int)labelX, (int)labelY);
            if (palette.m_bShowMinValueLegendLabel)
            {
                // The JD entry is added before its BatchTextDrawItem because the item takes, by
                // reference, the C field of the last entry in labels.
                labels.Add(new global::A.JD(text, textRect, false));
                BatchTextDrawItem batchTextDrawItem = new BatchTextDrawItem(legendBox, null, text, new PointFloat(labelX, labelY), valueFont, valueColor, Alignment.TopLeft, Alignment.TopLeft, 0.0, ref labels[labels.Count - 1].C);
                batchTextDrawItem.m_rectFTextMeasured = this.BG(text, valueFont);
                batchItems.Add(batchTextDrawItem);
            }
            // stepX now marks the end of the first step. Its contour separator fills the last
            // contourWidth pixels inside that step instead of being added after it.
            stepX += stepWidth;
            stepLeft = left + stepX;
            // Each separator is filled solidly with the color KNC gives for its step index.
            if (0f < contourWidth)
            {
                RectangleF contourRect = new RectangleF(stepLeft - contourWidth, scaleTop, contourWidth, scaleHeight);
                contourRects.Add(contourRect);
                Fill contourFill = new Fill(null);
                contourFill.m_color = this.KNC(series, steps, 0);
                contourFill.m_enumStyle = RectFillStyle.ColorOnly;
                contourFill.m_enumGradientFillType = GradientFill.Solid;
                contourFills.Add(contourFill);
            }
            // For every later step, the width is the gap between consecutive step maxima scaled to
            // pixels, with the same carry. stepLeft is the running left edge.
            for (int k = 1; k < stepCount; k++)
            {
                stepRange = steps[k].m_dMaxValue - steps[k - 1].m_dMaxValue;
                double exactWidth = stepRange * scaleLength / valueRange;
                stepWidth = (int)exactWidth;
                exactWidth -= (double)stepWidth;
                remainder += exactWidth;
                if (1.0 <= remainder)
                {
                    stepWidth++;
                    remainder--;
                }
                stepLeft = left + stepX;
                stepRect = new RectangleF(stepLeft, scaleTop, stepWidth, scaleHeight);
                if (fill != null)
                {
                    fill.Dispose();
                }
                fill = this.DSC(fillStyle, palette, steps, borderColor, k, true, false);
                clipRect = stepRect;
                // Each step repeats the first step's pattern: the clipped fill goes through YCD
                // with AU swapped, then a wireframe limited to this step's rectangle.
                if (this.EZC(legendBoxBase, ref clipRect, true))
                {
                    Rectangle oldArea = this.m_viewXY.AU;
                    this.m_viewXY.AU = new Rectangle((int)clipRect.X, (int)clipRect.Y, (int)clipRect.Width, (int)clipRect.Height);
                    this.YCD(fillStyle, stepRect, fill, stepRect);
                    this.m_viewXY.AU = oldArea;
                    RectangleF oldClip = this.GN.XB();
                    this.GN.YB(clipRect);
                    this.DrawScaleWireframe(series, stepLeft, scaleTop, gridWidth, gridHeight, stepWidth, scaleHeight, steps, k);
                    this.GN.YB(oldClip);
                }
                // Separators go at the right edge of every step but the last; the last step's
                // right edge is where the border's right side is drawn.
                if (0f < contourWidth && k < stepCount - 1)
                {
                    RectangleF contourRect = new RectangleF(stepLeft + stepWidth - contourWidth, scaleTop, contourWidth, scaleHeight);
                    contourRects.Add(contourRect);
                    Fill contourFill = new Fill(null);
                    contourFill.m_color = this.KNC(series, steps, k);
                    contourFill.m_enumStyle = RectFillStyle.ColorOnly;
                    contourFill.m_enumGradientFillType = GradientFill.Solid;
                    contourFills.Add(contourFill);
                }
                // The label at a step's left edge shows WE.ZB's text for index k - 1, the boundary
                // shared with the previous step. It is queued only when that previous step's
                // m_bShowLegendLabel is set.
                text = global::A.WE.ZB(series, palette, k - 1);
                textRect = this.BG(text, valueFont);
                labelX = stepLeft - textRect.Width / 2f;
                textRect.Location = new Point((int)labelX, (int)labelY);
                // For steps before the last, a boundary label is queued only when YMC returns
                // false for it against the labels collected so far.
                if (k < stepCount - 1 && !this.YMC(labels, textRect))
                {
                    if (steps[k - 1].m_bShowLegendLabel)
                    {
                        labels.Add(new global::A.JD(text, textRect, false));
                        BatchTextDrawItem batchTextDrawItem2 = new BatchTextDrawItem(legendBox, null, text, new PointFloat(labelX, labelY), valueFont, valueColor, Alignment.TopLeft, Alignment.TopLeft, 0.0, ref labels[labels.Count - 1].C);
                        batchTextDrawItem2.m_rectFTextMeasured = this.BG(text, valueFont);
                        batchItems.Add(batchTextDrawItem2);
                    }
                }
                else if (k == stepCount - 1)
                {
                    string lastText = global::A.WE.ZB(series, palette, stepCount - 1);
                    Rectangle lastRect = this.BG(lastText, valueFont);
                    lastRect.Location = new Point((int)(labelX + stepWidth), (int)labelY);
                    if (steps[k - 1].m_bShowLegendLabel && !this.YMC(labels, textRect))
                    {
                        if (!this.YMC(new List<global::A.JD>
                        {
                            new global::A.JD(text, textRect, false)
                        }, lastRect))
                        {
                            labels.Add(new global::A.JD(text, textRect, false));
                            BatchTextDrawItem batchTextDrawItem3 = new BatchTextDrawItem(legendBox, null, text, new PointFloat(labelX, labelY), valueFont, valueColor, Alignment.TopLeft, Alignment.TopLeft, 0.0, ref labels[labels.Count - 1].C);
                            batchTextDrawItem3.m_rectFTextMeasured = this.BG(text, valueFont);
                            batchItems.Add(batchTextDrawItem3);
                        }
                    }
                }
                stepX += stepWidth;
            }
            // The end label sits at the right end of the last step. It is queued whenever the last
            // step's m_bShowLegendLabel is set, without any YMC test, and its JD entry holds
            // Rectangle.Empty.
            stepLeft = left + stepX;
            if (steps[stepCount - 1].m_bShowLegendLabel)
            {
                text = global::A.WE.ZB(series, palette, stepCount - 1);
                textRect = this.BG(text, valueFont);
                labels.Add(new global::A.JD(text, Rectangle.Empty, false));
                BatchTextDrawItem batchTextDrawItem4 = new BatchTextDrawItem(legendBox, null, text, new PointFloat(stepLeft - textRect.Width / 2, top + offset.Y + labelOffsetY + scaleHeight + labelGap), valueFont, valueColor, Alignment.TopLeft, Alignment.TopLeft, 0.0, ref labels[labels.Count - 1].C);
                batchTextDrawItem4.m_rectFTextMeasured = this.BG(text, valueFont);
                batchItems.Add(batchTextDrawItem4);
            }
            // Contours are painted now, clipped to the scale rectangle, and each contour Fill is
            // disposed right after CCD uses it.
            scaleClipRect = new RectangleF(scaleLeft, scaleTop, scaleWidth, scaleHeight);
            if (this.EZC(legendBoxBase, ref scaleClipRect, true))
            {
                RectangleF oldClip = this.GN.XB();
                this.GN.YB(scaleClipRect);
                count = contourRects.Count;
                for (int l = 0; l < count; l++)
                {
                    this.CCD(contourRects[l], contourFills[l], false);
                    contourFills[l].Dispose();
                }
                this.GN.YB(oldClip);
            }
            // The border's right side follows stepLeft, the actual end of the drawn steps, which
            // can fall short of scaleWidth when the carry leaves pixels out. The clip uses
            // scaleWidth plus a full border width on each side.
            borderLeft = scaleLeft - borderWidth / 2f;
            borderTop = scaleTop - borderWidth / 2f;
            borderRight = stepLeft + borderWidth / 2f;
            borderBottom = scaleTop + scaleHeight + borderWidth / 2f;
            clipRect = new RectangleF(scaleLeft - borderWidth, scaleTop - borderWidth, scaleWidth + borderWidth * 2f, scaleHeight + borderWidth * 2f);
            if (this.EZC(legendBoxBase, ref clipRect, true))
            {
                lineStyle.m_color = legendBox.m_scaleBorderColor;
                lineStyle.m_fWidth = borderWidth;
                lineStyle.m_enumPattern = LinePattern.Solid;
                lineStyle.m_enumAntiAliasing = LineAntialias.None;
                lineStyle.KO = global::A.JB.C;
                RectangleF oldClip = this.GN.XB();
                this.GN.YB(clipRect);
                // The top and bottom pairs extend half a border width past the side lines,
                // covering the corners where the side lines end.
                this.GN.HB(this.GN.SB(new PointFloat[]
                {
                    new PointFloat(borderLeft - borderWidth / 2f, borderTop),
                    new PointFloat(borderRight + borderWidth / 2f, borderTop),
                    new PointFloat(borderRight, borderTop),
                    new PointFloat(borderRight, borderBottom),
                    new PointFloat(borderLeft - borderWidth / 2f, borderBottom),
                    new PointFloat(borderRight + borderWidth / 2f, borderBottom),
                    new PointFloat(borderLeft, borderBottom),
                    new PointFloat(borderLeft, borderTop)
                }, true, lineStyle, false), true);
                this.GN.YB(oldClip);
            }
            // The last step's fill and the shared lineStyle are released only after all drawing
            // that uses them.
            if (fill != null)
            {
                fill.Dispose();
            }
            lineStyle.Dispose();
        }
        /// <summary>
        /// Paints the palette as one continuous horizontal gradient over rectangle and appends
        /// boundary labels and contour separators to the caller's lists; the caller paints the
        /// contours. steps must be non-empty, since the first and last entries are read directly.
        /// </summary>
        private void DrawGradientPaletteScale(int left, int top, int labelOffsetY, object series, Views.LegendBoxBase legendBoxBase, double contourLineWidth, string numberFormat, RectangleF rectangle, ValueRangePalette palette, List<PaletteStep> steps, PointInt offset, List<global::A.JD> labels, List<BatchTextDrawItem> batchItems, List<RectangleF> contourRects, List<Fill> contourFills)
        {
            Views.LegendBoxSurfaces legendBox = this.TMC(legendBoxBase);
            float contourWidth = (float)contourLineWidth;
            float height = legendBox.m_iScaleSizeDim2;
            Color valueColor = legendBoxBase.m_colorSeriesValue;
            Font valueFont = legendBoxBase.m_fontValueText;
            int labelGap = legendBox.m_iScaleBorderWidth * 2;

            // Contour width follows the same per-series rules as in DrawPaletteScale, except for
            // intensity series.
            if (series is Series3D.WaterfallSeries3D)
            {
                contourWidth = (float)(((series as Series3D.WaterfallSeries3D).m_contourLineStyle == WaterfallContourLineType.None) ? 0.0 : contourLineWidth);
            }
            else if (series is Series3D.SurfaceGridSeries3D)
            {
                contourWidth = (float)(((series as Series3D.SurfaceGridSeries3D).m_contourLineType == Arction.RenderingDefinitions.ContourLineType3D.None) ? 0.0 : contourLineWidth);
            }
            else if (series is Series3D.SurfaceMeshSeries3D)
            {
                contourWidth = (float)(((series as Series3D.SurfaceMeshSeries3D).m_contourLineType == ContourLineType3D.None) ? 0.0 : contourLineWidth);
            }
            else if (series is SeriesXY.IntensitySeriesBase)
            {
                // For intensity series the contourLineWidth argument is ignored: the width is 2
                // with a plain wireframe and contours, 1 with contours alone, and 0 without
                // contours.
                SeriesXY.IntensitySeriesBase intensitySeries = series as SeriesXY.IntensitySeriesBase;
                if (intensitySeries.m_wireframeType == SurfaceWireframeType.Wireframe && intensitySeries.m_contourLineType != ContourLineTypeXY.None)
                {
                    contourWidth = 2f;
                }
                else
                {
                    contourWidth = (intensitySeries.m_contourLineType == ContourLineTypeXY.None) ? 0f : 1f;
                }
                SeriesXY.IntensityMeshSeries.QYD(intensitySeries);
            }
            // gradientShape gets the rectangle's top-left and bottom-right corners as its two
            // points and is painted with the gradient brush at the end.
            global::A.CL gradientShape = new global::A.CL(global::A.CL.BL.K);
            PointFloat[] array = new PointFloat[2];
            array[0] = new PointFloat(rectangle.Location.X, rectangle.Location.Y);
            array[1] = new PointFloat(rectangle.Right, rectangle.Bottom);
            gradientShape.Q(array);
            int count = steps.Count;
            // The brush runs left to right (angle 0) across rectangle. Its two end colors are
            // replaced by the ColorBlend assigned at the end, and TileFlipX mirrors the gradient
            // beyond the rectangle's sides.
            LinearGradientBrush linearGradientBrush = new LinearGradientBrush(rectangle, steps[0].m_color, steps[count - 1].m_color, 0f);
            linearGradientBrush.WrapMode = System.Drawing.Drawing2D.WrapMode.TileFlipX;
            ColorBlend colorBlend = new ColorBlend(count);
            float stepX = offset.X;
            float offsetY = offset.Y;
            float scaleLeft = left + stepX;
            float scaleTop = top + offsetY;
            double valueRange = steps[count - 1].m_dMaxValue - palette.m_dMinValue;
            double width = rectangle.Width;
            double stepRange = Math.Abs(steps[0].m_dMaxValue - palette.m_dMinValue);
            // Unlike in the stepped scale, widths here stay as floats, with no rounding and no
            // carry.
            float stepWidth = (float)(width * stepRange / valueRange);
            if (0f < contourWidth)
            {
                RectangleF contourRect = new RectangleF(scaleLeft + stepWidth, scaleTop, contourWidth, height);
                Fill fill = new Fill(null);
                fill.m_color = this.KNC(series, steps, 0);
                fill.m_enumGradientFillType = GradientFill.Solid;
                fill.m_enumStyle = RectFillStyle.ColorOnly;
                contourRects.Add(contourRect);
                contourFills.Add(fill);
            }
            // Each step's color is placed at its maximum's relative position in the range;
            // position 0 is forced to 0, as ColorBlend requires, and the last position works out
            // to 1. Example: min 0 and maxes 10, 20, 40 give positions 0 (instead of 0.25), 0.5
            // and 1.
            double blendRange = steps[count - 1].m_dMaxValue - palette.m_dMinValue;
            double minValue = palette.m_dMinValue;
            for (int i = 0; i < count; i++)
            {
                colorBlend.Colors[i] = steps[i].m_color;
                colorBlend.Positions[i] = (float)((steps[i].m_dMaxValue - minValue) / blendRange);
                // The label for i = 0 is the palette minimum formatted with numberFormat; every
                // other label comes from WE.ZB with index i - 1.
                string text = palette.m_dMinValue.ToString(numberFormat);
                if (0 < i)
                {
                    text = global::A.WE.ZB(series, palette, i - 1);
                    // For i > 0 stepWidth becomes step i's share; for i = 0 it keeps the value
                    // computed before the loop.
                    stepRange = steps[i].m_dMaxValue - steps[i - 1].m_dMaxValue;
                    stepWidth = (float)(stepRange * width / valueRange);
                }
                else
                {
                    colorBlend.Positions[0] = 0f;
                }
                // A separator is added right after every step but the last, in KNC's color for
                // that step.
                if (0f < contourWidth && i < count - 1)
                {
                    RectangleF contourRect2 = new RectangleF(left + stepX + stepWidth, scaleTop, contourWidth, height);
                    Fill fill2 = new Fill(null);
                    fill2.m_color = this.KNC(series, steps, i);
                    fill2.m_enumGradientFillType = GradientFill.Solid;
                    fill2.m_enumStyle = RectFillStyle.ColorOnly;
                    contourRects.Add(contourRect2);
                    contourFills.Add(fill2);
                }
                Rectangle textRect = this.BG(text, valueFont);
                // Labels are centred at left + stepX, the left edge of step i, a position that
                // already includes the contour widths passed so far.
                float labelX = left + stepX - textRect.Width / 2f;
                float labelY = top + offset.Y + labelOffsetY + height + labelGap;
                textRect.Location = new Point((int)labelX, (int)labelY);
                if (i < count - 1 && !this.YMC(labels, textRect))
                {
                    // The minimum label obeys the palette's m_bShowMinValueLegendLabel; each later
                    // boundary label obeys the previous step's m_bShowLegendLabel.
                    if ((i == 0) ? palette.m_bShowMinValueLegendLabel : steps[i - 1].m_bShowLegendLabel)
                    {
                        labels.Add(new global::A.JD(text, textRect, false));
                        BatchTextDrawItem batchTextDrawItem = new BatchTextDrawItem(legendBox, null, text, new PointFloat(labelX, labelY), valueFont, valueColor, Alignment.TopLeft, Alignment.TopLeft, 0.0, ref labels[labels.Count - 1].C);
                        batchTextDrawItem.m_rectFTextMeasured = this.BG(text, valueFont);
                        batchItems.Add(batchTextDrawItem);
                    }
                }
                else if (i == count - 1)
                {
                    // For the last step, the boundary label is tested against the end label's
                    // rectangle, placed stepWidth + contourWidth to the right. Here the last
                    // step's own m_bShowLegendLabel decides whether it is shown.
                    string lastText = global::A.WE.ZB(series, palette, count - 1);
                    Rectangle lastRect = this.BG(lastText, valueFont);
                    lastRect.Location = new Point((int)(labelX + stepWidth + contourWidth), (int)labelY);
                    if (steps[count - 1].m_bShowLegendLabel && !this.YMC(labels, textRect))
                    {
                        if (!this.YMC(new List<global::A.JD>
                        {
                            new global::A.JD(text, textRect, false)
                        }, lastRect))
                        {
                            labels.Add(new global::A.JD(text, textRect, false));
                            BatchTextDrawItem batchTextDrawItem2 = new BatchTextDrawItem(legendBox, null, text, new PointFloat(labelX, labelY), valueFont, valueColor, Alignment.TopLeft, Alignment.TopLeft, 0.0, ref labels[labels.Count - 1].C);
                            batchTextDrawItem2.m_rectFTextMeasured = this.BG(text, valueFont);
                            batchItems.Add(batchTextDrawItem2);
                        }
                    }
                }
                // stepX moves past both the step and its separator width.
                stepX += stepWidth + contourWidth;
            }
            // After the loop stepX has also gained one contourWidth past the last step, so the end
            // label is centred that far right of the bar's end.
            if (steps[count - 1].m_bShowLegendLabel)
            {
                string value = global::A.WE.ZB(series, palette, count - 1);
                Rectangle valueRect = this.BG(value, valueFont);
                labels.Add(new global::A.JD(value, Rectangle.Empty, false));
                BatchTextDrawItem batchTextDrawItem3 = new BatchTextDrawItem(legendBox, null, value, new PointFloat(left + stepX - valueRect.Width / 2, top + offset.Y + labelOffsetY + height + labelGap), valueFont, valueColor, Alignment.TopLeft, Alignment.TopLeft, 0.0, ref labels[labels.Count - 1].C);
                batchTextDrawItem3.m_rectFTextMeasured = this.BG(value, valueFont);
                batchItems.Add(batchTextDrawItem3);
            }
            // The ColorBlend is assigned only after the loop has filled every color and position;
            // then the shape is handed to GN.HB.
            linearGradientBrush.InterpolationColors = colorBlend;
            gradientShape.J = linearGradientBrush;
            this.GN.HB(gradientShape, true);
        }
        /// <summary>
        /// Builds wireframe lines only when the series type is one of the four handled here and its
        /// wireframe type is not None. The series' wireframe LineStyle and a flag for whether its
        /// palette is a gradient go to the builder. An intensity series' wireframe type goes
        /// through ExtensionsClass.DC first, which selects the overload.
        /// </summary>
        private void DrawScaleWireframe(object series, float x, float y, float gridWidth, float gridHeight, float width, float height, List<PaletteStep> steps, int stepIndex)
        {
            List<global::A.CL> list = null;
            if (series is Series3D.SurfaceGridSeries3D)
            {
                Series3D.SurfaceGridSeries3D surfaceGridSeries3D = series as Series3D.SurfaceGridSeries3D;
                if (surfaceGridSeries3D.m_wireframeType != SurfaceWireframeType3D.None)
                {
                    list = this.CreateScaleWireframeLines(x, y, width, height, gridWidth, gridHeight, surfaceGridSeries3D.m_lineStyleWireframe, surfaceGridSeries3D.m_wireframeType, steps, stepIndex, surfaceGridSeries3D.m_palette.m_type == PaletteType.Gradient);
                }
            }
            else if (series is Series3D.SurfaceMeshSeries3D)
            {
                Series3D.SurfaceMeshSeries3D surfaceMeshSeries3D = series as Series3D.SurfaceMeshSeries3D;
                if (surfaceMeshSeries3D.m_wireframeType != SurfaceWireframeType3D.None)
                {
                    list = this.CreateScaleWireframeLines(x, y, width, height, gridWidth, gridHeight, surfaceMeshSeries3D.m_lineStyleWireframe, surfaceMeshSeries3D.m_wireframeType, steps, stepIndex, surfaceMeshSeries3D.m_palette.m_type == PaletteType.Gradient);
                }
            }
            else if (series is Series3D.WaterfallSeries3D)
            {
                Series3D.WaterfallSeries3D waterfallSeries3D = series as Series3D.WaterfallSeries3D;
                if (waterfallSeries3D.m_wireframeStyle != WaterfallWireframeType.None)
                {
                    list = this.CreateScaleWireframeLines(x, y, width, height, gridWidth, gridHeight, waterfallSeries3D.m_lineStyleWireframe, waterfallSeries3D.m_wireframeStyle, steps, stepIndex, waterfallSeries3D.m_palette.m_type == PaletteType.Gradient);
                }
            }
            else if (series is SeriesXY.IntensitySeriesBase)
            {
                SeriesXY.IntensitySeriesBase intensitySeriesBase = series as SeriesXY.IntensitySeriesBase;
                if (intensitySeriesBase.m_wireframeType != SurfaceWireframeType.None)
                {
                    list = this.CreateScaleWireframeLines(x, y, width, height, gridWidth, gridHeight, intensitySeriesBase.m_lineStyleWireframe, ExtensionsClass.DC(intensitySeriesBase.m_wireframeType), steps, stepIndex, intensitySeriesBase.m_palette.m_type == PaletteType.Gradient);
                }
            }
            // Each returned shape is passed to GN.HB; a null list draws nothing.
            if (list != null)
            {
                foreach (global::A.CL current in list)
                {
                    this.GN.HB(current, true);
                }
            }
        }
        /// <summary>
        /// Works on a new LineStyle holding lineStyle's color, pattern and width, disposed before
        /// returning. For WireframePalettedByY the copy takes steps[stepIndex]'s color. Plain and
        /// paletted types go to VCD under their SurfaceWireframeType3D equivalents, and None
        /// returns null.
        /// </summary>
        private List<global::A.CL> CreateScaleWireframeLines(float x, float y, float width, float height, float gridWidth, float gridHeight, LineStyle lineStyle, WaterfallWireframeType wireframeType, List<PaletteStep> steps, int stepIndex, bool isGradient)
        {
            LineStyle lineStyle2 = new LineStyle(null);
            lineStyle2.m_color = lineStyle.m_color;
            lineStyle2.m_enumPattern = lineStyle.m_enumPattern;
            lineStyle2.m_fWidth = lineStyle.m_fWidth;
            if (wireframeType == WaterfallWireframeType.WireframePalettedByY)
            {
                lineStyle2.m_color = steps[stepIndex].m_color;
            }
            List<global::A.CL> result = null;
            switch (wireframeType)
            {
                case WaterfallWireframeType.Wireframe:
                    result = this.VCD(x, y, width, height, gridWidth, gridHeight, SurfaceWireframeType3D.Wireframe, steps, stepIndex, lineStyle2, isGradient);
                    break;
                case WaterfallWireframeType.WireframePalettedByY:
                    result = this.VCD(x, y, width, height, gridWidth, gridHeight, SurfaceWireframeType3D.WireframePalettedByY, steps, stepIndex, lineStyle2, isGradient);
                    break;
                case WaterfallWireframeType.WireframeSourcePointColored:
                    result = this.CreateSourcePointColoredWireframe(x, y, width, height, gridWidth, gridHeight, SurfaceWireframeType3D.WireframeSourcePointColored, lineStyle2);
                    break;
                case WaterfallWireframeType.None:
                    break;
            }
            lineStyle2.Dispose();
            return result;
        }
        /// <summary>
        /// The copied LineStyle also gets KO set to JB.C. Dot types use XCD with the height reduced
        /// by half a grid cell, and plain Dots always passes false instead of isGradient. WCD takes
        /// width and height before the grid sizes. Values with no case return null, like None.
        /// </summary>
        private List<global::A.CL> CreateScaleWireframeLines(float x, float y, float width, float height, float gridWidth, float gridHeight, LineStyle lineStyle, SurfaceWireframeType3D wireframeType, List<PaletteStep> steps, int stepIndex, bool isGradient)
        {
            LineStyle lineStyle2 = new LineStyle(null);
            lineStyle2.m_color = lineStyle.m_color;
            lineStyle2.m_enumPattern = lineStyle.m_enumPattern;
            lineStyle2.KO = global::A.JB.C;
            lineStyle2.m_fWidth = lineStyle.m_fWidth;
            List<global::A.CL> result = null;
            switch (wireframeType)
            {
                case SurfaceWireframeType3D.Dots:
                    result = this.XCD(true, x, y, gridWidth, gridHeight, width, height - gridHeight / 2f, wireframeType, lineStyle2.m_color, steps, stepIndex, false, false);
                    break;
                case SurfaceWireframeType3D.DotsPalettedByY:
                case SurfaceWireframeType3D.DotsPalettedByValue:
                    result = this.XCD(true, x, y, gridWidth, gridHeight, width, height - gridHeight / 2f, wireframeType, lineStyle2.m_color, steps, stepIndex, isGradient, false);
                    break;
                case SurfaceWireframeType3D.DotsSourcePointColored:
                    result = this.WCD(true, x, y, width, height, gridWidth, gridHeight);
                    break;
                case SurfaceWireframeType3D.Wireframe:
                case SurfaceWireframeType3D.WireframePalettedByY:
                case SurfaceWireframeType3D.WireframePalettedByValue:
                    result = this.VCD(x, y, width, height, gridWidth, gridHeight, wireframeType, steps, stepIndex, lineStyle2, isGradient);
                    break;
                case SurfaceWireframeType3D.WireframeSourcePointColored:
                    result = this.CreateSourcePointColoredWireframe(x, y, width, height, gridWidth, gridHeight, wireframeType, lineStyle2);
                    break;
                case SurfaceWireframeType3D.None:
                    break;
            }
            lineStyle2.Dispose();
            return result;
        }
        /// <summary>
        /// Builds a grid colored by vertical position: QB's colors are spread evenly down the
        /// height, and each line blends the two colors that bound its band. lineStyle supplies
        /// everything but the color. Each line gets its own LineStyle, disposed after GN.SB uses
        /// it, and the returned list is never null.
        /// </summary>
        private List<global::A.CL> CreateSourcePointColoredWireframe(float x, float y, float width, float height, float gridWidth, float gridHeight, SurfaceWireframeType3D wireframeType, LineStyle lineStyle)
        {
            List<global::A.CL> list = new List<global::A.CL>();
            Color color = Color.Red;
            Color color2 = Color.Violet;
            PointFloat[] array = new PointFloat[2];
            int colorCount = QB.Length;
            // With n colors in QB there are n - 1 bands. Example: 5 colors over a height of 80
            // give bands 20 tall.
            float colorBandHeight = height / (colorCount - 1);
            float colorBandStart = y;
            int colorIndex = 0;
            // Horizontal lines start at y and step by gridHeight while below y + height, each
            // spanning the full width, and the band index moves on at most once per row. Example:
            // a row at y + 30 lies in band 1 (which starts at y + 20) and sits 50 percent of the
            // way from QB[1] to QB[2].
            for (float rowY = y; rowY < y + height; rowY += gridHeight)
            {
                if (colorBandStart + colorBandHeight < rowY)
                {
                    colorBandStart += colorBandHeight;
                    colorIndex++;
                }
                // CalculateGradient receives the position inside the band as a percentage from 0
                // to 100.
                double percentToColor = (double)((rowY - colorBandStart) / colorBandHeight * 100f);
                color = QB[colorIndex];
                color2 = QB[colorIndex + 1];
                array[0] = new PointFloat(x, rowY);
                array[1] = new PointFloat(x + width, rowY);
                LineStyle lineStyle2 = new LineStyle(null);
                lineStyle2.m_color = ExtensionsClass.CalculateGradient(color, color2, percentToColor);
                lineStyle2.m_enumAntiAliasing = lineStyle.m_enumAntiAliasing;
                lineStyle2.KO = lineStyle.KO;
                lineStyle2.m_enumPattern = lineStyle.m_enumPattern;
                lineStyle2.m_fWidth = lineStyle.m_fWidth;
                lineStyle2.m_iPatternScale = lineStyle.m_iPatternScale;
                list.Add(this.GN.SB(array, true, lineStyle2, false));
                lineStyle2.Dispose();
            }
            // Vertical lines are cut into segments one grid cell tall, so each segment takes the
            // color at its own top; band tracking restarts at the top of every column.
            for (float columnX = x; columnX < x + width; columnX += gridWidth)
            {
                colorBandStart = y;
                colorIndex = 0;
                for (float rowY = y; rowY < y + height; rowY += gridHeight)
                {
                    // A column's last segment is pulled up to end exactly at y + height, after
                    // which the loop variable reaches y + height and the column stops. Example:
                    // height 80 and gridHeight 30 give segments 0–30, 30–60 and 50–80.
                    if (y + height < rowY + gridHeight)
                    {
                        rowY = y + height - gridHeight;
                    }
                    if (colorBandStart + colorBandHeight < rowY)
                    {
                        colorBandStart += colorBandHeight;
                        colorIndex++;
                    }
                    double percentToColor2 = (double)((rowY - colorBandStart) / colorBandHeight * 100f);
                    color = QB[colorIndex];
                    color2 = QB[colorIndex + 1];
                    array[0] = new PointFloat(columnX, rowY);
                    array[1] = new PointFloat(columnX, rowY + gridHeight);
                    LineStyle lineStyle3 = new LineStyle(null);
                    lineStyle3.m_color = ExtensionsClass.CalculateGradient(color, color2, percentToColor2);
                    lineStyle3.m_enumAntiAliasing = lineStyle.m_enumAntiAliasing;
                    lineStyle3.KO = lineStyle.KO;
                    lineStyle3.m_enumPattern = lineStyle.m_enumPattern;
                    lineStyle3.m_fWidth = lineStyle.m_fWidth;
                    lineStyle3.m_iPatternScale = lineStyle.m_iPatternScale;
                    list.Add(this.GN.SB(array, true, lineStyle3, false));
                    lineStyle3.Dispose();
                }
            }
            return list;
        }
    }
}
