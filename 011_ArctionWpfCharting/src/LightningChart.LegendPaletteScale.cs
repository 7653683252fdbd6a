/*
 * Draws a horizontal palette colour scale inside a legend box, plus legend check boxes and legend
 * item text. RenderPaletteScale lays out one band per palette step, each as wide as its share of
 * the palette's value span. It also draws optional solid contour strips between bands, labels
 * under the band boundaries and an outer frame. Each band is filled through FillScaleRect and then
 * overlaid with a wireframe pattern by RenderScaleWireframeHorizontal, which picks a
 * Create…Wireframe helper for the series type. Labels and batch text items go into two
 * caller-owned lists in pairs, and IntersectsAnyLabel is used to drop labels that would overlap.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;

namespace Arction.Wpf.Charting
{
    public sealed partial class LightningChart : ContentControl, IWeakEventListener, IChartNode, IChartNodeInt, IDisposable
    {
        /// <summary>
        /// With FromSurfacePoints the rect is split top to bottom into ColorSpectrumArray.Length -
        /// 1 equal-height bands, each passed separately to dmwvw; any other style makes one dmwvw
        /// call for the whole rect. The fill object is changed in place, so after return its cjkkl
        /// and cjkkp still hold the last band's spectrum entries.
        /// </summary>
        void FillScaleRect(SurfaceFillStyle fillStyle, RectangleRD rect, Fill fill, RectangleRD clipRect)
        {
            // Fill
            if (fillStyle == SurfaceFillStyle.FromSurfacePoints) {
                // Example: 5 spectrum entries and a 40 px tall rect give 4 bands of 10 px at Y,
                // Y+10, Y+20 and Y+30.
                float bandHeight = rect.Height / (ColorSpectrumArray.Length - 1);
                float bandY = rect.Y;
                for (int index = 0; index < ColorSpectrumArray.Length - 1; index++) {
                    var bandRect = new RectangleRD(rect.X, bandY, rect.Width, bandHeight);
                    // For each band, the next spectrum entry goes to cjkkl and the current one to
                    // cjkkp, so adjacent bands share one entry at their common edge.
                    fill.cjkkl = ColorSpectrumArray[index + 1];
                    fill.cjkkp = ColorSpectrumArray[index];
                    this.dmwvw(bandRect, fill, true, clipRect);
                    bandY += bandHeight;
                }
            } else {
                this.dmwvw(rect, fill, true, clipRect);
            }
        }

        /// <summary>
        /// Lays out the scale left to right starting at origin plus border width plus (scaleX,
        /// scaleY). Band widths are whole pixels, and their fractional parts carry over so the
        /// bands add up to the available space. Labels are appended to labels and textItems in
        /// matching pairs, which both belong to the caller and may already hold entries. Nothing is
        /// drawn when the palette has no steps, or when the contour strips take up all of the scale
        /// length.
        /// </summary>
        void RenderPaletteScale(int scaleX, int scaleY, int labelOffsetY, object series, double contourWidth, ColorRD color, SurfaceFillStyle fillStyle, ValueRangePalette palette, Arction.Wpf.Charting.Views.LegendBoxBase legendBox, PointInt origin, List<fxplb> labels, List<Arction.RenderingDefinitions.BatchTextDrawItem> textItems)
        {
            // The legend surfaces object supplies the border width, the scale length (Dim1, along
            // X), the scale height (Dim2) and the grid cell size used for the wireframe overlay.
            Arction.Wpf.Charting.Views.LegendBoxSurfaces legendSurfaces = this.dmwkb(legendBox);
            // Get values
            float contourSize = (float)contourWidth;
            float borderWidth = legendSurfaces.m_iScaleBorderWidth;
            float scaleLength = legendSurfaces.m_iScaleSizeDim1;
            float scaleHeight = legendSurfaces.m_iScaleSizeDim2;
            // Calculate pivot
            float offsetX = origin.X + borderWidth;
            float offsetY = origin.Y + borderWidth;
            // Legend
            ColorRD textColor = legendBox.cjknl;
            SharedFont font = legendBox.cjkoh;
            SizeDoubleXY gridSize = legendSurfaces.m_sizeGrid;
            // Calculate pivot
            float pivotX = scaleX + offsetX;
            float pivotY = scaleY + offsetY;
            // Color cube size
            if (series is Arction.Wpf.Charting.Series3D.WaterfallSeries3D) {
                var waterfall = series as Arction.Wpf.Charting.Series3D.WaterfallSeries3D;
                contourSize = (float)((waterfall.m_contourLineStyle == ContourLineType3D.None) ? 0.0 : contourWidth);
            } else if (series is Arction.Wpf.Charting.Series3D.SurfaceGridSeries3D) {
                var surfaceGrid = series as Arction.Wpf.Charting.Series3D.SurfaceGridSeries3D;
                contourSize = (float)((surfaceGrid.m_contourLineType == ContourLineType3D.None) ? 0.0 : contourWidth);
            } else if (series is Arction.Wpf.Charting.Series3D.SurfaceMeshSeries3D) {
                var surfaceMesh = series as Arction.Wpf.Charting.Series3D.SurfaceMeshSeries3D;
                contourSize = (float)((surfaceMesh.m_contourLineType == ContourLineType3D.None) ? 0.0 : contourWidth);
            } else if (series is Arction.Wpf.Charting.SeriesXY.IntensitySeriesBase) {
                var intensity = series as Arction.Wpf.Charting.SeriesXY.IntensitySeriesBase;
                contourSize = (float)((intensity.m_contourLineType == ContourLineTypeXY.None) ? 0.0 : contourWidth);
            }
            // Rounds to the nearest whole pixel for non-negative widths, for example 2.4 becomes 2
            // and 2.6 becomes 3.
            contourSize = (int)(contourSize + 0.5f);
            // Paint values
            int stepCount = ((palette.m_listSteps != null) ? palette.m_listSteps.Count : 0);
            // The cached lists cjknd and cjkne are rebuilt by vrfsk whenever either is null or its
            // count differs from m_listSteps (0 when m_listSteps is null). This must happen before
            // cjkne is read as the step list below.
            if (palette.cjknd == null || palette.cjknd.Count != stepCount ||
                palette.cjkne == null || palette.cjkne.Count != stepCount) {
                palette.vrfsk();
            }
            var steps = palette.cjkne;
            int count = steps.Count;
            // With no steps, the method returns before drawing anything, including the frame.
            if (count < 1)
                return;
            // These defaults give the first band a share of 1/1 when m_listSteps is empty, so that
            // band fills the whole scale length.
            double valueRange = 1.0;
            double bandSpace = legendSurfaces.m_iScaleSizeDim1;
            // Paint from minimum value
            double bandValue = 1.0;
            if (palette.m_listSteps != null && palette.m_listSteps.Count > 0) {
                // Gradient style
                valueRange = steps[count - 1].m_dMaxValue - palette.m_dMinValue;
                bandSpace -= count * contourSize;
                bandValue = Math.Abs(steps[0].m_dMaxValue - palette.m_dMinValue);
            }
            // Default values
            string text = "";
            RectangleRD textRect = RectangleRD.Empty;
            // When the contour strips use up the whole scale length there is no room for bands, so
            // nothing is drawn.
            if (bandSpace <= 0)
                return;
            // Left side color
            double remainder = bandSpace * bandValue / valueRange;
            float bandWidth = (int)remainder;
            remainder -= bandWidth;
            var bandRect = new RectangleRD(pivotX, pivotY, bandWidth, scaleHeight);
            // The fill for step 0 is created here; it is reused and changed for the contour strip
            // and is disposed before the next step's fill is created.
            Fill fill = this.dmwrl(fillStyle, palette, steps, color, 0, true, false);
            float gridWidth = (float)gridSize.Width;
            float gridHeight = (float)gridSize.Height;
            // clipRect is passed by ref, so the band is drawn only when dmwzc returns true, and
            // with whatever clip rect dmwzc leaves.
            RectangleRD clipRect = bandRect;
            if (this.dmwzc(legendBox, ref clipRect, false)) {
                this.FillScaleRect(fillStyle, bandRect, fill, clipRect);
                // The renderer clip is saved, narrowed to the band for the wireframe overlay and
                // then restored, so the pattern cannot spill into neighbouring bands and later
                // drawing keeps the previous clip.
                RectangleRD savedClip = this.m_rd.GetClipRect();
                this.m_rd.SetClipRect(clipRect);
                this.RenderScaleWireframeHorizontal(series, pivotX, pivotY, gridWidth, gridHeight, bandWidth, scaleHeight, steps, 0);
                this.m_rd.SetClipRect(savedClip);
            }
            // Add contour lines inside range
            if (contourSize > 0) {
                // The contour strip sits directly right of the first band on whole-pixel
                // coordinates. The fill is switched to a solid ColorOnly fill with the colour from
                // dmwku for step 0.
                bandRect = new RectangleRD((int)(pivotX + bandWidth), (int)pivotY, contourSize, scaleHeight);
                fill.cjkkl = this.dmwku(series, steps, 0);
                fill.m_enumGradientFillType = GradientFill.Solid;
                fill.m_enumStyle = RectFillStyle.ColorOnly;
                var contourClip = new RectangleRD(bandRect.X, bandRect.Y, bandRect.Width, bandRect.Height);
                if (this.dmwzc(legendBox, ref contourClip, false)) {
                    this.dmwvw(bandRect, fill, true, contourClip);
                }
            }
            // Text width
            int textMargin = legendSurfaces.m_iScaleBorderWidth * 2;
            // The minimum-value label uses index -1. At this point offsetX has not moved yet, so
            // the text is centred on the left edge of the scale.
            text = fxpmp.tltgy(series, palette, -1);
            float textX = 0;
            float textY = 0;
            if (!string.IsNullOrEmpty(text)) {
                textRect = this.wtejf.Invoke(text, font);
                textX = scaleX + offsetX - textRect.Width / 2.0f;
                textY = scaleY + origin.Y + labelOffsetY + scaleHeight + textMargin;
                // The collision rect uses truncated integer coordinates, while the draw item below
                // keeps the float position.
                textRect.Location = new PointFloat((int)textX, (int)textY);
                // The label entry is added first because the batch item takes a ref to that
                // entry's pfvga field; this keeps labels and textItems in step.
                if (palette.m_bShowMinValueLegendLabel) {
                    labels.Add(new fxplb(text, textRect, false));
                    textItems.Add(new Arction.RenderingDefinitions.BatchTextDrawItem(legendSurfaces, null, text, new PointFloat(textX, textY), font, textColor, RenderingDefinitions.Alignment.Left, RenderingDefinitions.Alignment.Left, 0, ref labels[labels.Count - 1].pfvga));
                }
            }
            // Add standard color bands
            offsetX += bandWidth + contourSize;
            for (int stepIndex = 1; stepIndex < count; stepIndex++) {
                // Color cube size
                bandValue = (steps[stepIndex].m_dMaxValue - steps[stepIndex - 1].m_dMaxValue);
                double bandExact = bandValue * bandSpace / valueRange;
                bandWidth = (int)bandExact;
                bandExact -= bandWidth;
                remainder += bandExact;
                if (1.0 <= remainder) {
                    bandWidth += 1;
                    remainder -= 1;
                }
                // Area of color cube
                bandRect = new RectangleRD(scaleX + offsetX, scaleY + offsetY, bandWidth, scaleHeight);
                // The previous step's fill, including the one changed for its contour strip, is
                // disposed before the next step's fill is created.
                if (fill != null)
                    fill.Dispose();
                fill = this.dmwrl(fillStyle, palette, steps, color, stepIndex, true, false);
                clipRect = bandRect;
                if (this.dmwzc(legendBox, ref clipRect, false)) {
                    this.FillScaleRect(fillStyle, bandRect, fill, clipRect);
                    // Limit rendering area
                    RectangleRD savedBandClip = this.m_rd.GetClipRect();
                    this.m_rd.SetClipRect(clipRect);
                    this.RenderScaleWireframeHorizontal(series, scaleX + offsetX, scaleY + offsetY, gridWidth, gridHeight, bandWidth, scaleHeight, steps, stepIndex);
                    this.m_rd.SetClipRect(savedBandClip);
                }
                // Text width
                text = fxpmp.tltgy(series, palette, stepIndex - 1);
                textRect = this.wtejf.Invoke(text, font);
                textX = scaleX + offsetX - textRect.Width / 2.0f;
                textY = scaleY + origin.Y + labelOffsetY + scaleHeight + textMargin;
                textRect.Location = new PointFloat((int)textX, (int)textY);
                // For every step except the last, the label is added only if it overlaps no label
                // already in the list and the previous step has m_bShowLegendLabel set. An
                // overlapping label is simply skipped.
                if (stepIndex < count - 1 && !this.IntersectsAnyLabel(labels, textRect)) {
                    if (steps[stepIndex - 1].m_bShowLegendLabel) {
                        labels.Add(new fxplb(text, textRect, false));
                        textItems.Add(new Arction.RenderingDefinitions.BatchTextDrawItem(legendSurfaces, null, text, new PointFloat(textX, textY), font, textColor, RenderingDefinitions.Alignment.Left, RenderingDefinitions.Alignment.Left, 0, ref labels[labels.Count - 1].pfvga));
                    }
                } else if (stepIndex == count - 1) {
                    string lastText = fxpmp.tltgy(series, palette, count - 1);
                    var lastTextRect = this.wtejf.Invoke(lastText, font);
                    lastTextRect.Location = new PointFloat((int)(textX + bandWidth + contourSize), (int)textY);
                    if (steps[stepIndex - 1].m_bShowLegendLabel && !this.IntersectsAnyLabel(labels, textRect)) {
                        if (!this.IntersectsAnyLabel(new List<fxplb>() { new fxplb(text, textRect, false) }, lastTextRect)) {
                            labels.Add(new fxplb(text, textRect, false));
                            textItems.Add(new Arction.RenderingDefinitions.BatchTextDrawItem(legendSurfaces, null, text, new PointFloat(textX, textY), font, textColor, RenderingDefinitions.Alignment.Left, RenderingDefinitions.Alignment.Left, 0, ref labels[labels.Count - 1].pfvga));
                        }
                    }
                }
                // Add contour lines inside range
                if (contourSize > 0 && stepIndex < count - 1) {
                    bandRect = new RectangleRD((int)(scaleX + offsetX + bandWidth), (int)(scaleY + offsetY), contourSize, scaleHeight);
                    fill.cjkkl = this.dmwku(series, steps, stepIndex);
                    fill.m_enumStyle = RectFillStyle.ColorOnly;
                    fill.m_enumGradientFillType = GradientFill.Solid;
                    var stepContourClip = new RectangleRD(bandRect.X, bandRect.Y, bandRect.Width, bandRect.Height);
                    if (this.dmwzc(legendBox, ref stepContourClip, false)) {
                        this.dmwvw(bandRect, fill, true, stepContourClip);
                    }
                }
                // Moves the layout position past this band and its strip; after the last step,
                // offsetX marks the right end of the drawn scale.
                offsetX += bandWidth + contourSize;
            }
            // Add contour lines inside range
            if (contourSize > 0 && 0 < count) {
                // This strip covers the final contourSize pixels before the current offset, which
                // is the slot reserved after the last band, and uses the colour from dmwku for the
                // last step.
                bandRect = new RectangleRD((int)(scaleX + offsetX - contourSize), (int)(scaleY + offsetY), contourSize, scaleHeight);
                fill.cjkkl = this.dmwku(series, steps, count - 1);
                fill.m_enumStyle = RectFillStyle.ColorOnly;
                fill.m_enumGradientFillType = GradientFill.Solid;
                var lastContourClip = new RectangleRD(bandRect.X, bandRect.Y, bandRect.Width, bandRect.Height);
                if (this.dmwzc(legendBox, ref lastContourClip, false)) {
                    this.dmwvw(bandRect, fill, true, lastContourClip);
                }
            }
            // Text width
            if (steps[count - 1].m_bShowLegendLabel) {
                text = fxpmp.tltgy(series, palette, count - 1);
                textRect = this.wtejf.Invoke(text, font);
                labels.Add(new fxplb(text, RectangleRD.Empty, false));
                int labelX = (int)(scaleX + offsetX - textRect.Width / 2.0f);
                int labelY = (int)(scaleY + origin.Y + labelOffsetY + scaleHeight + textMargin);
                textItems.Add(new Arction.RenderingDefinitions.BatchTextDrawItem(legendSurfaces, null, text, new PointFloat(labelX, labelY), font, textColor, RenderingDefinitions.Alignment.Left, RenderingDefinitions.Alignment.Left, 0, ref labels[labels.Count - 1].pfvga));
                // The rect from measuring the text is shifted by the label position to get its
                // on-screen area for the overlap walk below.
                RectangleRD labelRect = textRect;
                labelRect.X += labelX;
                labelRect.Y += labelY;
                // Walks backwards from the item just before the final label and stops at the first
                // item it does not overlap. Each overlapping item is removed from both lists at
                // the same index, so labels and textItems must stay index-aligned. If the walk
                // reaches index 0, everything between has already been removed, so index + 1 is
                // the final label: that label is dropped and the first item is kept.
                for (int index = textItems.Count - 2; 0 <= index; index--) {
                    RectangleRD otherRect = textItems[index].m_rectFTextMeasured;
                    if (!labelRect.IntersectsWith(otherRect))
                        break;
                    if (index == 0) {
                        textItems.RemoveAt(index + 1);
                        labels.RemoveAt(index + 1);
                    } else {
                        textItems.RemoveAt(index);
                        labels.RemoveAt(index);
                    }
                }
            }
            // The frame edges lie half a border width outside the bands, so a line borderWidth
            // wide centred on them fills the border strip. The right edge follows the final
            // offsetX rather than the configured scale length.
            float frameLeft = pivotX - borderWidth / 2.0f;
            float frameTop = pivotY - borderWidth / 2.0f;
            float frameRight = scaleX + offsetX + borderWidth / 2.0f;
            float frameBottom = pivotY + scaleHeight + borderWidth / 2.0f;
            // Outer frame
            clipRect = new RectangleRD(pivotX - borderWidth,
                pivotY - borderWidth,
                scaleLength + borderWidth * 2,
                scaleHeight + borderWidth * 2);
            if (this.dmwzc(legendBox, ref clipRect, false)) {
                var savedFrameClip = this.m_rd.GetClipRect();
                // The points pair up into top, right, bottom and left edges. The top and bottom
                // edges extend half a border width past each end so that the corners are filled.
                // The line colour comes from legendSurfaces.cjkoj.
                DrawData frameDrawData = this.m_rd.MakeLineDrawData(new Arction.RenderingDefinitions.PointFloat[] {
                        new PointFloat(frameLeft - borderWidth / 2, frameTop), new PointFloat(frameRight + borderWidth / 2, frameTop), new PointFloat(frameRight, frameTop),
                        new PointFloat(frameRight, frameBottom), new PointFloat(frameLeft - borderWidth / 2, frameBottom), new PointFloat(frameRight + borderWidth / 2, frameBottom),
                        new PointFloat(frameLeft, frameBottom), new PointFloat(frameLeft, frameTop)},
                    true, borderWidth, RenderingDefinitions.LinePattern.Solid, 1, RenderingDefinitions.LineAntialias.None, legendSurfaces.cjkoj.ToArgb(), RenderingDefinitions.LineJointMitering.Miter, true, false);
                // Limit rendering area
                this.m_rd.SetClipRect(clipRect);
                // Render
                this.m_rd.DrawWithDrawData(frameDrawData);
                // Dispose
                DrawData.Dispose(frameDrawData);
                // Restore rendering area
                this.m_rd.SetClipRect(savedFrameClip);
            }
            // Disposes the fill left from the last step, which was also used for the final contour
            // strip.
            if (fill != null)
                fill.Dispose();
        }

        /// <summary>
        /// Chooses the wireframe builder from the series type and draws nothing when that series'
        /// wireframe type is None or the series is of another type. Intensity series types are
        /// converted with ExtensionsClass.qiqvi. The gradient flag is true when the series palette
        /// type is Gradient. The caller sets the clip rect, and the combined draw data is disposed
        /// right after drawing.
        /// </summary>
        void RenderScaleWireframeHorizontal(object series, float x, float y, float gridWidth, float gridHeight, float width, float height, List<PaletteStep> steps, int stepIndex)
        {
            List<DrawData> drawDataList = null;
            if (series is Arction.Wpf.Charting.Series3D.SurfaceGridSeries3D) {
                var surfaceGrid = series as Arction.Wpf.Charting.Series3D.SurfaceGridSeries3D;
                if (surfaceGrid.m_wireframeType != SurfaceWireframeType3D.None) {
                    drawDataList = this.CreateSurfaceWireframeHorizontal(x, y, width, height, gridWidth, gridHeight, surfaceGrid.m_lineStyleWireframe, surfaceGrid.m_wireframeType, steps, stepIndex,
                        surfaceGrid.m_palette.m_type == PaletteType.Gradient);
                }
            } else if (series is Arction.Wpf.Charting.Series3D.SurfaceMeshSeries3D) {
                var surfaceMesh = series as Arction.Wpf.Charting.Series3D.SurfaceMeshSeries3D;
                if (surfaceMesh.m_wireframeType != SurfaceWireframeType3D.None) {
                    drawDataList = this.CreateSurfaceWireframeHorizontal(x, y, width, height, gridWidth, gridHeight, surfaceMesh.m_lineStyleWireframe, surfaceMesh.m_wireframeType, steps, stepIndex,
                        surfaceMesh.m_palette.m_type == PaletteType.Gradient);
                }
            } else if (series is Arction.Wpf.Charting.Series3D.WaterfallSeries3D) {
                var waterfall = series as Arction.Wpf.Charting.Series3D.WaterfallSeries3D;
                if (waterfall.m_wireframeStyle != WaterfallWireframeType.None) {
                    drawDataList = this.CreateWaterfallWireframeHorizontal(x, y, width, height, gridWidth, gridHeight, waterfall.m_lineStyleWireframe, waterfall.m_wireframeStyle, steps, stepIndex,
                        waterfall.m_palette.m_type == PaletteType.Gradient);
                }
            } else if (series is Arction.Wpf.Charting.SeriesXY.IntensitySeriesBase) {
                var intensity = series as Arction.Wpf.Charting.SeriesXY.IntensitySeriesBase;
                if (intensity.m_wireframeType != SurfaceWireframeType.None) {
                    drawDataList = this.CreateSurfaceWireframeHorizontal(x, y, width, height, gridWidth, gridHeight, intensity.m_lineStyleWireframe, ExtensionsClass.qiqvi(intensity.m_wireframeType), steps, stepIndex,
                        intensity.m_palette.m_type == PaletteType.Gradient);
                }
            }
            // Render
            if (drawDataList != null) {
                // All wireframe pieces are merged into one draw data object so they are drawn with
                // a single call.
                var combined = this.m_rd.CombineDrawData(drawDataList, false, true);
                this.m_rd.DrawWithDrawData(combined);
                DrawData.Dispose(combined);
            }
        }

        /// <summary>
        /// A linear scan over the pfvga rect of each label; an empty list returns false.
        /// </summary>
        bool IntersectsAnyLabel(List<fxplb> labels, RectangleRD rect)
        {
            foreach (var label in labels) {
                if (label.pfvga.IntersectsWith(rect))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Follows the same dispatch as the horizontal variant, but passes the inverted flag and
        /// uses the vertical builders. For waterfall series, gridWidth and gridHeight are passed
        /// both as the grid size and as the cell size.
        /// </summary>
        void RenderScaleWireframeVertical(object series, float x, float y, float gridWidth, float gridHeight, float width, float height, List<PaletteStep> steps, int stepIndex, bool inverted)
        {
            List<DrawData> drawDataList = null;
            if (series is Arction.Wpf.Charting.Series3D.SurfaceGridSeries3D) {
                var surfaceGrid = series as Arction.Wpf.Charting.Series3D.SurfaceGridSeries3D;
                if (surfaceGrid.m_wireframeType != SurfaceWireframeType3D.None) {
                    drawDataList = this.CreateSurfaceWireframeVertical(x, y, width, height, surfaceGrid.m_lineStyleWireframe, surfaceGrid.m_wireframeType, steps, stepIndex, gridWidth, gridHeight, surfaceGrid.m_palette.m_type == PaletteType.Gradient, inverted);
                }
            } else if (series is Arction.Wpf.Charting.Series3D.SurfaceMeshSeries3D) {
                var surfaceMesh = series as Arction.Wpf.Charting.Series3D.SurfaceMeshSeries3D;
                if (surfaceMesh.m_wireframeType != SurfaceWireframeType3D.None) {
                    drawDataList = this.CreateSurfaceWireframeVertical(x, y, width, height, surfaceMesh.m_lineStyleWireframe, surfaceMesh.m_wireframeType, steps, stepIndex, gridWidth, gridHeight, surfaceMesh.m_palette.m_type == PaletteType.Gradient, inverted);
                }
            } else if (series is Arction.Wpf.Charting.Series3D.WaterfallSeries3D) {
                var waterfall = series as Arction.Wpf.Charting.Series3D.WaterfallSeries3D;
                if (waterfall.m_wireframeStyle != WaterfallWireframeType.None) {
                    drawDataList = this.CreateWaterfallWireframeVertical(x, y, width, height, gridWidth, gridHeight, waterfall.m_lineStyleWireframe, waterfall.m_wireframeStyle, steps, stepIndex, gridWidth, gridHeight, waterfall.m_palette.m_type == PaletteType.Gradient, inverted);
                }
            } else if (series is Arction.Wpf.Charting.SeriesXY.IntensitySeriesBase) {
                var intensity = series as Arction.Wpf.Charting.SeriesXY.IntensitySeriesBase;
                if (intensity.m_wireframeType != SurfaceWireframeType.None) {
                    drawDataList = this.CreateSurfaceWireframeVertical(x, y, width, height, intensity.m_lineStyleWireframe, ExtensionsClass.qiqvi(intensity.m_wireframeType), steps, stepIndex, gridWidth, gridHeight, intensity.m_palette.m_type == PaletteType.Gradient, inverted);
                }
            }
            // Render
            if (drawDataList != null) {
                var combined = this.m_rd.CombineDrawData(drawDataList, false, true);
                this.m_rd.DrawWithDrawData(combined);
                DrawData.Dispose(combined);
            }
        }

        /// <summary>
        /// Draws nothing unless m_bShowCheckboxes is set. The box is a square whose side is cjkoe,
        /// and its ticked state comes from the series' m_bVisible. For the three series base types,
        /// the whole-pixel box rect is stored in cjktm.vufjs when the box is drawn and cleared to
        /// Empty when dmwzc rejects it.
        /// </summary>
        void RenderLegendCheckBox(object series, int x, int y, int height, Arction.Wpf.Charting.Views.LegendBoxBase legendBox)
        {
            if (legendBox.m_bShowCheckboxes) {
                bool isChecked = false;
                int boxX = x;
                int boxY = y;
                var boxRect = new RectangleRD(boxX, boxY, legendBox.cjkoe,
                    legendBox.cjkoe);
                if (this.dmwzc(legendBox, ref boxRect, false)) {
                    if (series is Arction.Wpf.Charting.Series3D.SeriesBase3D) {
                        isChecked = (series as Arction.Wpf.Charting.Series3D.SeriesBase3D).m_bVisible;
                        (series as Arction.Wpf.Charting.Series3D.SeriesBase3D).cjktm.vufjs = new RectangleRD(
                            (int)boxRect.X, (int)boxRect.Y, (int)boxRect.Width, (int)boxRect.Height);
                    } else if (series is Arction.Wpf.Charting.SeriesXY.SeriesBaseXY) {
                        isChecked = (series as Arction.Wpf.Charting.SeriesXY.SeriesBaseXY).m_bVisible;
                        (series as Arction.Wpf.Charting.SeriesXY.SeriesBaseXY).cjktm.vufjs = new RectangleRD(
                            (int)boxRect.X, (int)boxRect.Y, (int)boxRect.Width, (int)boxRect.Height);
                    } else if (series is Arction.Wpf.Charting.SeriesPolar.PointLineSeriesPolar) {
                        isChecked = (series as Arction.Wpf.Charting.SeriesPolar.PointLineSeriesPolar).m_bVisible;
                        (series as Arction.Wpf.Charting.SeriesPolar.PointLineSeriesPolar).cjktm.vufjs = new RectangleRD(
                            (int)boxRect.X, (int)boxRect.Y, (int)boxRect.Width, (int)boxRect.Height);
                    } else if (series is Arction.Wpf.Charting.Views.ViewXY.PersistentSeriesRenderingIntensityLayer) {
                        // An intensity layer is always drawn ticked, and no box rect is stored for
                        // it.
                        isChecked = true;
                    }
                    var savedClip = this.m_rd.GetClipRect();
                    // The clip is narrowed to the box while it is drawn and then restored.
                    this.m_rd.SetClipRect(boxRect);
                    this.m_rd.DrawCheckBox(boxX, boxY, legendBox.cjkoe,
                        legendBox.cjkno, isChecked, legendBox.cjkni, legendBox.cjknj);
                    this.m_rd.SetClipRect(savedClip);
                } else {
                    if (series is Arction.Wpf.Charting.Series3D.SeriesBase3D) {
                        (series as Arction.Wpf.Charting.Series3D.SeriesBase3D).cjktm.vufjs =
                            RectangleRD.Empty;
                    } else if (series is Arction.Wpf.Charting.SeriesXY.SeriesBaseXY) {
                        (series as Arction.Wpf.Charting.SeriesXY.SeriesBaseXY).cjktm.vufjs =
                            RectangleRD.Empty;
                    } else if (series is Arction.Wpf.Charting.SeriesPolar.PointLineSeriesPolar) {
                        (series as Arction.Wpf.Charting.SeriesPolar.PointLineSeriesPolar).cjktm.vufjs =
                            RectangleRD.Empty;
                    }
                }
            }
        }

        /// <summary>
        /// Places a label in a grid cell: column * columnWidth and row * rowHeight are added to the
        /// origin and margin, and the scroll offsets are subtracted. Example: x 10, margin 4,
        /// column 2, width 100 and offsetX 0 give textX 214. A null or empty label adds no item.
        /// </summary>
        void AddLegendItemText(Arction.Wpf.Charting.Views.LegendBoxBase legendBox, int x, int y, int column, int row, int columnWidth, int rowHeight, int offsetX, int offsetY, int margin, SharedFont font, ColorRD color, List<fxplb> labels, int labelIndex, out bool clipped, List<Arction.RenderingDefinitions.BatchTextDrawItem> textItems)
        {
            clipped = false;
            if (labels[labelIndex].pfvfz == null)
                return;
            string text = labels[labelIndex].pfvfz ?? "";
            if (string.IsNullOrEmpty(text)) {
                return;
            }
            int textX = x + margin + column * columnWidth - offsetX;
            int textY = y + margin + row * rowHeight - offsetY;
            var measured = this.wtejf.Invoke(text, font);
            RectangleRD textRect = new RectangleRD(textX, textY, measured.Width, measured.Height);
            // When dmwzc leaves a rect narrower than the measured text, dmwza rewrites the text
            // and rect passed by ref before the item is queued.
            if (this.dmwzc(legendBox, ref textRect, false)) {
                if (textRect.Width < measured.Width) {
                    this.dmwza(ref text, font, this.wtejf, ref textRect, textX);
                }
                // The batch item takes a ref to this label's pfvga field, so the label entry at
                // labelIndex must exist and must not be replaced afterwards.
                textItems.Add(new Arction.RenderingDefinitions.BatchTextDrawItem(legendBox, null, text, new PointFloat(textX, textY), font, color, RenderingDefinitions.Alignment.Left, RenderingDefinitions.Alignment.Left, 0, ref labels[labelIndex].pfvga));
            }
        }

        /// <summary>
        /// Copies the caller's line colour, pattern and width into a temporary style with cjkkw set
        /// to fxpka.vqubl. For WireframePalettedByY with a valid stepIndex, the colour is replaced
        /// by that step's colour. Dots use dmwkq, source-point-coloured dots use dmwkr, wireframes
        /// use dmwks and source-point-coloured wireframes use dmwko. The result is null for None.
        /// The temporary style is disposed before return.
        /// </summary>
        List<DrawData> CreateSurfaceWireframeVertical(float x, float y, float width, float height, LineStyle lineStyle, SurfaceWireframeType3D wireframeType, List<PaletteStep> steps, int stepIndex, float gridWidth, float gridHeight, bool gradient, bool inverted)
        {
            var style = new LineStyle(null);
            style.cjkkl = lineStyle.cjkkl;
            style.m_enumPattern = lineStyle.m_enumPattern;
            style.cjkkw = fxpka.vqubl;
            style.m_dWidth = lineStyle.m_dWidth;
            if (wireframeType == SurfaceWireframeType3D.WireframePalettedByY && stepIndex < steps.Count) {
                style.cjkkl = steps[stepIndex].cjkkl;
            }
            List<DrawData> drawDataList = null;
            switch (wireframeType) {
                case SurfaceWireframeType3D.Dots:
                    // Dots start at y - height and span the width less half a grid cell. Plain
                    // Dots always pass false for the gradient flag, while the paletted kinds pass
                    // the caller's flag.
                    drawDataList = this.dmwkq(false, x, y - height, gridWidth, gridHeight, width - gridWidth / 2, height,
                        wireframeType, style.cjkkl, steps, stepIndex, false, inverted);
                    break;
                case SurfaceWireframeType3D.DotsPalettedByY:
                case SurfaceWireframeType3D.DotsPalettedByValue:
                    drawDataList = this.dmwkq(false, x, y - height, gridWidth, gridHeight, width - gridWidth / 2, height,
                        wireframeType, style.cjkkl, steps, stepIndex, gradient, inverted);
                    break;
                case SurfaceWireframeType3D.DotsSourcePointColored:
                    drawDataList = this.dmwkr(false, x, y - height, width - gridWidth / 2, height, gridWidth, gridHeight);
                    break;
                case SurfaceWireframeType3D.Wireframe:
                case SurfaceWireframeType3D.WireframePalettedByY:
                case SurfaceWireframeType3D.WireframePalettedByValue:
                    drawDataList = this.dmwks(x, y, width, height, gridWidth, gridHeight,
                        wireframeType, steps, stepIndex, style, gradient, inverted);
                    break;
                case SurfaceWireframeType3D.WireframeSourcePointColored:
                    drawDataList = this.dmwko(x, y, width, height, gridWidth, gridHeight, wireframeType, style);
                    break;
                case SurfaceWireframeType3D.None:
                    break;
            }
            style.Dispose();
            return drawDataList;
        }

        /// <summary>
        /// Maps each waterfall wireframe type to the matching surface wireframe type and builds it
        /// with the same helpers as the surface variant. Types with no case, including None, return
        /// null. The colour override for WireframePalettedByY applies only when stepIndex is within
        /// the step list.
        /// </summary>
        List<DrawData> CreateWaterfallWireframeVertical(float x, float y, float width, float height, float gridWidth, float gridHeight, LineStyle lineStyle, WaterfallWireframeType wireframeType, List<PaletteStep> steps, int stepIndex, float cellWidth, float cellHeight, bool gradient, bool inverted)
        {
            var style = new LineStyle(null);
            style.cjkkl = lineStyle.cjkkl;
            style.m_enumPattern = lineStyle.m_enumPattern;
            style.cjkkw = fxpka.vqubl;
            style.m_dWidth = lineStyle.m_dWidth;
            if (wireframeType == WaterfallWireframeType.WireframePalettedByY && stepIndex < steps.Count) {
                style.cjkkl = steps[stepIndex].cjkkl;
            }
            List<DrawData> drawDataList = null;
            switch (wireframeType) {
                case WaterfallWireframeType.Wireframe:
                    drawDataList = this.dmwks(x, y, width, height, gridWidth, gridHeight,
                        SurfaceWireframeType3D.Wireframe, steps, stepIndex, style, gradient, inverted);
                    break;
                case WaterfallWireframeType.WireframePalettedByY:
                    drawDataList = this.dmwks(x, y, width, height, gridWidth, gridHeight,
                        SurfaceWireframeType3D.WireframePalettedByY, steps, stepIndex, style, gradient, inverted);
                    break;
                case WaterfallWireframeType.WireframeSourcePointColored:
                    drawDataList = this.dmwko(x, y, width, height, gridWidth, gridHeight,
                        SurfaceWireframeType3D.WireframeSourcePointColored, style);
                    break;
            }
            style.Dispose();
            return drawDataList;
        }

        /// <summary>
        /// Builds the horizontal overlay in the same way as the vertical variant, but passes true
        /// as dmwkq's first flag and shrinks the height rather than the width by half a grid cell.
        /// It has no per-step colour override, and wireframes are built with dmwkt and dmwkp.
        /// </summary>
        List<DrawData> CreateSurfaceWireframeHorizontal(float x, float y, float width, float height, float gridWidth, float gridHeight, LineStyle lineStyle, SurfaceWireframeType3D wireframeType, List<PaletteStep> steps, int stepIndex, bool gradient)
        {
            var style = new LineStyle(null);
            style.cjkkl = lineStyle.cjkkl;
            style.m_enumPattern = lineStyle.m_enumPattern;
            style.cjkkw = fxpka.vqubl;
            style.m_dWidth = lineStyle.m_dWidth;
            List<DrawData> drawDataList = null;
            switch (wireframeType) {
                case SurfaceWireframeType3D.Dots:
                    drawDataList = this.dmwkq(true, x, y, gridWidth, gridHeight, width, height - gridHeight / 2,
                        wireframeType, style.cjkkl, steps, stepIndex, false, false);
                    break;
                case SurfaceWireframeType3D.DotsPalettedByY:
                case SurfaceWireframeType3D.DotsPalettedByValue:
                    drawDataList = this.dmwkq(true, x, y, gridWidth, gridHeight, width, height - gridHeight / 2,
                        wireframeType, style.cjkkl, steps, stepIndex, gradient, false);
                    break;
                case SurfaceWireframeType3D.DotsSourcePointColored:
                    drawDataList = this.dmwkr(true, x, y, width, height, gridWidth, gridHeight);
                    break;
                case SurfaceWireframeType3D.Wireframe:
                case SurfaceWireframeType3D.WireframePalettedByY:
                case SurfaceWireframeType3D.WireframePalettedByValue:
                    drawDataList = this.dmwkt(x, y, width, height, gridWidth, gridHeight,
                        wireframeType, steps, stepIndex, style, gradient);
                    break;
                case SurfaceWireframeType3D.WireframeSourcePointColored:
                    drawDataList = this.dmwkp(x, y, width, height, gridWidth, gridHeight, wireframeType, style);
                    break;
                case SurfaceWireframeType3D.None:
                    break;
            }
            style.Dispose();
            return drawDataList;
        }

        /// <summary>
        /// Maps waterfall types to surface wireframe types for the horizontal builders. For
        /// WireframePalettedByY, stepIndex must be a valid index into steps, since the step colour
        /// is read without a range check. The copied style keeps its default cjkkw.
        /// </summary>
        List<DrawData> CreateWaterfallWireframeHorizontal(float x, float y, float width, float height, float gridWidth, float gridHeight, LineStyle lineStyle, WaterfallWireframeType wireframeType, List<PaletteStep> steps, int stepIndex, bool gradient)
        {
            var style = new LineStyle(null);
            style.cjkkl = lineStyle.cjkkl;
            style.m_enumPattern = lineStyle.m_enumPattern;
            style.m_dWidth = lineStyle.m_dWidth;
            if (wireframeType == WaterfallWireframeType.WireframePalettedByY) {
                style.cjkkl = steps[stepIndex].cjkkl;
            }
            List<DrawData> drawDataList = null;
            switch (wireframeType) {
                case WaterfallWireframeType.Wireframe:
                    drawDataList = this.dmwkt(x, y, width, height, gridWidth, gridHeight,
                        SurfaceWireframeType3D.Wireframe, steps, stepIndex, style, gradient);
                    break;
                case WaterfallWireframeType.WireframePalettedByY:
                    drawDataList = this.dmwkt(x, y, width, height, gridWidth, gridHeight,
                        SurfaceWireframeType3D.WireframePalettedByY, steps, stepIndex, style, gradient);
                    break;
                case WaterfallWireframeType.WireframeSourcePointColored:
                    drawDataList = this.dmwkp(x, y, width, height, gridWidth, gridHeight,
                        SurfaceWireframeType3D.WireframeSourcePointColored, style);
                    break;
                case WaterfallWireframeType.None:
                    break;
            }
            style.Dispose();
            return drawDataList;
        }
    }
}
