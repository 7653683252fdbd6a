/*
 * Draws the palette color scale that a legend box shows for surface, waterfall and intensity
 * series, and also provides helpers for legend check boxes and legend text. CWC lays one colored
 * segment per palette step along the scale and sizes each by its value span. It fills each
 * segment, overlays a wireframe sample through DWC and JWC, paints separator strips, queues value
 * labels and finally strokes a border. Labels go into the caller's labels and textItems lists,
 * which carry state between calls; text is queued as batch items, not drawn here. Every clipped
 * draw saves the clip rectangle of the renderer m_rd and restores it afterwards.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting
{
    /// <summary>
    /// Chart control.
    /// </summary>
    #region Класс LightningChart
    public sealed partial class LightningChart : System.Windows.Controls.ContentControl, System.Windows.IWeakEventListener, IChartNode, global::A.A, IDisposable
    {
        /// <summary>
        /// Draws a horizontal palette scale that starts at position plus the scale border width,
        /// shifted by offsetX and offsetY, with labels placed labelOffsetY below it. Segment widths
        /// come from palette.ITB. Nothing is drawn when there are no steps or when separators use
        /// up the whole scale length. The Fill made for each step is also reused to paint the
        /// separators. It is therefore disposed only when the next step's fill replaces it, and
        /// once more at the end.
        /// </summary>
        private void CWC(int offsetX, int offsetY, int labelOffsetY, object series, double contourLineWidth, Color baseColor, SurfaceFillStyle fillStyle, ValueRangePalette palette, Arction.Wpf.Charting.Views.LegendBoxBase legendBox, PointInt position, List<global::A.ZG> labels, List<Arction.RenderingDefinitions.BatchTextDrawItem> textItems)
        {
            Arction.Wpf.Charting.Views.LegendBoxSurfaces surfaces;
            float separatorWidth;
            float borderWidth;
            float scaleLength;
            float scaleHeight;
            float posX;
            float posY;
            Color valueColor;
            Font font;
            Size gridSize;
            float scaleLeft;
            float scaleTop;
            int stepCount;
            // Scale sizes, border width and grid cell size all come from the LegendBoxSurfaces
            // object that ZVC returns for this legend box.
            surfaces = this.ZVC(legendBox);
            separatorWidth = (float) contourLineWidth;
            borderWidth = surfaces.m_iScaleBorderWidth;
            scaleLength = surfaces.m_iScaleSizeDim1;
            scaleHeight = surfaces.m_iScaleSizeDim2;
            // posX and posY start inside the border; posX then advances along the scale as each
            // segment and separator is placed.
            posX = (float) (position.X + borderWidth);
            posY = (float) (position.Y + borderWidth);
            valueColor = legendBox.m_colorSeriesValue;
            font = legendBox.m_fontValueText.m_fontWinforms;
            // When the font object is null, PNE is called on the font holder and the field is read
            // again before any measuring uses it.
            if (font == null)
            {
                legendBox.m_fontValueText.PNE();
                font = legendBox.m_fontValueText.m_fontWinforms;
            }
            gridSize = surfaces.m_sizeGrid;
            scaleLeft = (float) (offsetX + posX);
            scaleTop = (float) (offsetY + posY);
            // The separator width is the contour line width, but it drops to zero when the series
            // has its contour line type set to None; other series types keep the width they were
            // given.
            if (series is Arction.Wpf.Charting.Series3D.WaterfallSeries3D)
            {
                separatorWidth = (float) ((series as Series3D.WaterfallSeries3D).m_contourLineStyle == (int) ContourLineType3D.None ? (double) ((float) 0.0) : contourLineWidth );
            }
            else if (series is Arction.Wpf.Charting.Series3D.SurfaceGridSeries3D)
            {
                separatorWidth = (float) ((series as Series3D.SurfaceGridSeries3D).m_contourLineType == (int) ContourLineType3D.None ? (double) ((float) 0.0) : contourLineWidth );
            }
            else if (series is Arction.Wpf.Charting.Series3D.SurfaceMeshSeries3D)
            {
                separatorWidth = (float) ((series as Series3D.SurfaceMeshSeries3D).m_contourLineType == (int) ContourLineType3D.None ? (double) ((float) 0.0) : contourLineWidth );
            }
            else if (series is Arction.Wpf.Charting.SeriesXY.IntensitySeriesBase)
            {
                separatorWidth = (float) ((series as SeriesXY.IntensitySeriesBase).m_contourLineType == (int) ContourLineTypeXY.None ? (double) ((float) 0.0) : contourLineWidth );
            }
            // Rounded to the nearest whole pixel by adding 0.5 before truncating, e.g. 1.6 becomes
            // 2 and 1.4 becomes 1.
            separatorWidth = (int) ( separatorWidth + 0.5f);
            // HTB and ITB must each hold one entry per palette step. If either is null or its
            // count differs from m_listSteps, TXD is called before ITB is read. With no
            // m_listSteps the expected count is zero.
            stepCount = palette.m_listSteps != null ? palette.m_listSteps.Count : 0;
            if (palette.HTB == null || palette.HTB.Count != stepCount || palette.ITB == null || palette.ITB.Count != stepCount)
            {
                palette.TXD();
            }
            List<PaletteStep> steps = palette.ITB;
            int count = steps.Count;
            // An empty step list leaves nothing to draw, so no border or labels are produced
            // either.
            if (count < 1)
            {
                return;
            }
            // These defaults of 1 are kept when m_listSteps is null or empty, which makes the
            // first segment span the whole available length.
            double valueRange = 1.0d;
            double availableLength = surfaces.m_iScaleSizeDim1;
            double valueSpan = 1.0d;
            if (palette.m_listSteps != null && palette.m_listSteps.Count > 0)
            {
                // valueRange runs from the palette minimum to the last step's maximum, and every
                // step costs one separator width of scale length. Example: scale length 100, 3
                // steps and separators of 2 leave 94 pixels for the colored segments.
                valueRange = steps[count - 1].m_dMaxValue - palette.m_dMinValue;
                availableLength -= count * separatorWidth;
                valueSpan = System.Math.Abs(steps[0].m_dMaxValue - palette.m_dMinValue);
            }
            string labelText = "";
            Rectangle labelRect = Rectangle.Empty;
            // Separators that take the whole scale length leave no room for segments, so the
            // method returns before drawing anything.
            if (availableLength <= 0.0d)
            {
                return;
            }
            // The first segment covers the palette minimum up to the first step's maximum. Its
            // width is truncated to whole pixels, and the dropped fraction is kept in
            // widthRemainder for the loop below. Example: 9 pixels over values 0 to 2 with the
            // first step ending at 1 gives 4.5, so the width is 4 and 0.5 is carried.
            double widthRemainder = availableLength * valueSpan / valueRange;
            float segmentWidth = (int) widthRemainder;
            widthRemainder -= segmentWidth;
            RectangleF segmentRect = new RectangleF(scaleLeft, scaleTop, segmentWidth, scaleHeight);
            // DBD builds the Fill for step 0 from the fill style, palette, step list and base
            // color.
            Fill fill = DBD(fillStyle, palette, steps, baseColor, 0, true, false);
            float gridWidth = gridSize.Width;
            float gridHeight = gridSize.Height;
            RectangleF clipRect = segmentRect;
            RectangleF oldClip;
            // AID gets the segment rectangle by ref and may change it. The fill and wireframe are
            // drawn only when it returns true, and the wireframe is clipped to the rectangle AID
            // leaves.
            if (AID(legendBox, ref clipRect, false))
            {
                this.BWC(fillStyle, segmentRect, fill, clipRect);
                oldClip = this.m_rd.GetClipRect();
                this.m_rd.SetClipRect(clipRect);
                // The renderer's clip rectangle is narrowed around the wireframe sample and
                // restored right after, so later legend drawing is not clipped to this segment.
                DWC(series, scaleLeft, scaleTop, gridWidth, gridHeight, segmentWidth, scaleHeight, steps, 0);
                this.m_rd.SetClipRect(oldClip);
            }
            // With contour lines on, a solid strip colored by QWC for step 0 follows the first
            // segment. It is painted through the same Fill object, switched to a plain color.
            if (separatorWidth > 0f)
            {
                segmentRect = new RectangleF((int)(scaleLeft + segmentWidth), (int)scaleTop, separatorWidth, scaleHeight);
                fill.m_color = this.QWC(series, steps, 0);
                fill.m_enumGradientFillType = GradientFill.Solid;
                fill.m_enumStyle = RectFillStyle.ColorOnly;
                // The separator's clip rectangle is its drawing rectangle truncated to whole
                // pixels before AID checks it.
                RectangleF separatorClip = new RectangleF((int)segmentRect.X, (int)segmentRect.Y, (int) segmentRect.Width, (int) segmentRect.Height);
                if (AID(legendBox, ref separatorClip, false))
                {
                    this.AFD(segmentRect, fill, true, separatorClip);
                }
            }
            // Labels sit below the scale: both border widths, scaleHeight and labelOffsetY are
            // added to position.Y.
            int doubleBorder = surfaces.m_iScaleBorderWidth * 2;
            // The text HK.ZB gives for index -1 is centered on the scale's left edge. It is queued
            // only when the palette's m_bShowMinValueLegendLabel is set.
            labelText = global::A.HK.ZB(series, palette, -1);
            float labelX = 0;
            float labelY = 0;
            if (!string.IsNullOrEmpty(labelText))
            {
                labelRect = TV.Invoke(labelText, font);
                labelX = (float) (offsetX + posX - labelRect.Width / 2);
                labelY = (float) (offsetY + position.Y + labelOffsetY + scaleHeight + doubleBorder);
                labelRect.Location = new Point((int) labelX, (int) labelY);
                if (palette.m_bShowMinValueLegendLabel)
                {
                    // Each label entry's C field is passed by ref to its text item, and EWC later
                    // tests overlaps against that same C field.
                    labels.Add(new global::A.ZG(labelText, labelRect, false));
                    textItems.Add(new Arction.RenderingDefinitions.BatchTextDrawItem(surfaces, null, labelText, new Arction.RenderingDefinitions.PointFloat(labelX, labelY), font, valueColor, Arction.RenderingDefinitions.Alignment.MiddleCenter, Arction.RenderingDefinitions.Alignment.MiddleCenter, 0.0d, ref labels[labels.Count - 1].C));
                }
            }
            // Advance past the first segment and its separator; posX now marks the boundary where
            // step 1 starts.
            posX += segmentWidth + separatorWidth;

            int stepIndex;
            double exactWidth;
            RectangleF previousClip;
            string lastText;
            Rectangle lastRect;
            List<global::A.ZG> testLabels;
            RectangleF stepSeparatorClip;

            for (stepIndex = 1; stepIndex < count; stepIndex++)
            {
                valueSpan = steps[stepIndex].m_dMaxValue - steps[stepIndex - 1].m_dMaxValue;
                // Each later step covers the values between the previous step's maximum and its
                // own, and its width is proportional to that span over valueRange.
                exactWidth = valueSpan * availableLength / valueRange;
                segmentWidth = (int)exactWidth;
                exactWidth -= segmentWidth;
                widthRemainder += exactWidth;
                // Fractions dropped by truncation accumulate, and once they reach a full pixel one
                // pixel is added to this segment. Continuing the 9-pixel example, the second step
                // also gives 4.5: width 4, remainder 0.5 + 0.5 = 1, so the width becomes 5 and the
                // two segments fill all 9 pixels.
                if (1.0d <= widthRemainder)
                {
                    segmentWidth++;
                    widthRemainder--;
                }
                segmentRect = new RectangleF((float) (offsetX + posX), (float) (offsetY + posY), segmentWidth, scaleHeight);
                // The previous step's Fill is disposed before DBD builds the one for this step.
                if (fill != null)
                {
                    fill.Dispose();
                }
                fill = DBD(fillStyle, palette, steps, baseColor, stepIndex, true, false);
                clipRect = segmentRect;
                if (AID(legendBox, ref clipRect, false))
                {
                    this.BWC(fillStyle, segmentRect, fill, clipRect);
                    previousClip = this.m_rd.GetClipRect();
                    this.m_rd.SetClipRect(clipRect);
                    DWC(series, (float) (offsetX + posX), (float) (offsetY + posY), gridWidth, gridHeight, segmentWidth, scaleHeight, steps, stepIndex);
                    this.m_rd.SetClipRect(previousClip);
                }
                // The label for the boundary at posX is the text HK.ZB gives for the previous
                // step. It is centered on that boundary, on the same row as the first label.
                labelText = global::A.HK.ZB(series, palette, stepIndex - 1);
                labelRect = TV.Invoke(labelText, font);
                labelX = (float) (offsetX + posX - labelRect.Width / 2);
                labelY = (float) (offsetY + position.Y + labelOffsetY + scaleHeight + doubleBorder);
                labelRect.Location = new Point((int) labelX, (int) labelY);
                // Boundaries before the last one get a label only when it overlaps no label
                // already placed and the previous step has m_bShowLegendLabel set; an overlapping
                // label is dropped.
                if (stepIndex < count - 1 && !this.EWC(labels, labelRect))
                {
                    if (steps[stepIndex - 1].m_bShowLegendLabel)
                    {
                        labels.Add(new global::A.ZG(labelText, labelRect, false));
                        textItems.Add(new Arction.RenderingDefinitions.BatchTextDrawItem(surfaces, null, labelText, new Arction.RenderingDefinitions.PointFloat(labelX, labelY), font, valueColor, Arction.RenderingDefinitions.Alignment.MiddleCenter, Arction.RenderingDefinitions.Alignment.MiddleCenter, 0.0d, ref labels[labels.Count - 1].C));
                    }
                }
                else if (stepIndex == count - 1)
                {
                    // At the last boundary the label is also tested against where the end label
                    // will start, one segment and separator further right. It is dropped if the
                    // two would overlap, so the end label keeps its room.
                    lastText = global::A.HK.ZB(series, palette, count - 1);
                    lastRect = TV.Invoke(lastText, font);
                    lastRect.Location = new Point((int) (labelX + segmentWidth + separatorWidth), (int) labelY);
                    if (steps[stepIndex - 1].m_bShowLegendLabel && !this.EWC(labels, labelRect))
                    {
                        // EWC takes a list, so the boundary label is wrapped in a temporary
                        // one-item list to test it against the end label's rectangle.
                        testLabels = new List<global::A.ZG>();
                        testLabels.Add(new global::A.ZG(labelText, labelRect, false));
                        if (!this.EWC(testLabels, lastRect))
                        {
                            labels.Add(new global::A.ZG(labelText, labelRect, false));
                            textItems.Add(new Arction.RenderingDefinitions.BatchTextDrawItem(surfaces, null, labelText, new Arction.RenderingDefinitions.PointFloat(labelX, labelY), font, valueColor, Arction.RenderingDefinitions.Alignment.MiddleCenter, Arction.RenderingDefinitions.Alignment.MiddleCenter, 0.0d, ref labels[labels.Count - 1].C));
                        }
                    }
                }
                // Separators after interior steps are drawn here; the separator after the last
                // step is drawn once after the loop.
                if (separatorWidth > 0f && stepIndex < count - 1)
                {
                    segmentRect = new RectangleF((int)(offsetX + posX + segmentWidth), (int)(offsetY + posY), separatorWidth, scaleHeight);
                    fill.m_color = this.QWC(series, steps, stepIndex);
                    fill.m_enumStyle = RectFillStyle.ColorOnly;
                    fill.m_enumGradientFillType = GradientFill.Solid;
                    stepSeparatorClip = new RectangleF((int)segmentRect.X, (int)segmentRect.Y, (int) segmentRect.Width, (int) segmentRect.Height);
                    if (AID(legendBox, ref stepSeparatorClip, false))
                    {
                        this.AFD(segmentRect, fill, true, stepSeparatorClip);
                    }
                }
                // After the final iteration posX lies one separator width past the end of the last
                // segment.
                posX += segmentWidth + separatorWidth;
            }

            RectangleF lastSeparatorClip;
            int lastLabelX;
            int lastLabelY;
            RectangleF lastLabelRect;
            int itemIndex;
            Arction.RenderingDefinitions.BatchTextDrawItem item;
            RectangleF itemRect;
            // The closing separator sits right after the last segment, at posX minus one separator
            // width, and is colored by QWC for the last step.
            if (separatorWidth > 0f && 0 < count)
            {
                segmentRect = new RectangleF((int)(offsetX + posX - separatorWidth), (int)(offsetY + posY), separatorWidth, scaleHeight);
                fill.m_color = this.QWC(series, steps, count - 1);
                fill.m_enumStyle = RectFillStyle.ColorOnly;
                fill.m_enumGradientFillType = GradientFill.Solid;
                lastSeparatorClip = new RectangleF((int)segmentRect.X, (int)segmentRect.Y, (int) segmentRect.Width, (int) segmentRect.Height);
                if (AID(legendBox, ref lastSeparatorClip, false))
                {
                    this.AFD(segmentRect, fill, true, lastSeparatorClip);
                }
            }
            // The end label, from HK.ZB at index count - 1, is centered on posX at the right end
            // and is added without an overlap test; its labels entry gets Rectangle.Empty.
            if (steps[count - 1].m_bShowLegendLabel)
            {
                labelText = global::A.HK.ZB(series, palette, count - 1);
                labelRect = TV.Invoke(labelText, font);
                labels.Add(new global::A.ZG(labelText, Rectangle.Empty, false));
                lastLabelX = (int) (offsetX + posX - labelRect.Width / 2);
                lastLabelY = (int) (offsetY + position.Y + labelOffsetY + scaleHeight + doubleBorder);
                textItems.Add(new Arction.RenderingDefinitions.BatchTextDrawItem(surfaces, null, labelText, new Arction.RenderingDefinitions.PointFloat(lastLabelX, lastLabelY), font, valueColor, Arction.RenderingDefinitions.Alignment.MiddleCenter, Arction.RenderingDefinitions.Alignment.MiddleCenter, 0.0d, ref labels[labels.Count - 1].C));
                // lastLabelRect is the measured rectangle moved to the end label's position.
                // Earlier text items are then removed, walking backwards, while their
                // m_rectFTextMeasured rectangles intersect it.
                lastLabelRect = labelRect;
                lastLabelRect.X += lastLabelX;
                lastLabelRect.Y += lastLabelY;
                // The walk stops at the first non-overlapping item, so only a run of overlapping
                // items directly before the end label is removed. Each removal takes the same
                // index from both textItems and labels.
                for (itemIndex = textItems.Count - 2; 0 <= itemIndex; itemIndex--)
                {
                    item = textItems[itemIndex];
                    itemRect = item.m_rectFTextMeasured;
                    if (!lastLabelRect.IntersectsWith(itemRect))
                    {
                        break;
                    }
                    // When the overlap reaches index 0, every item between it and the end label is
                    // already gone, so index 1 is the end label itself. That label is removed and
                    // the item at index 0 is kept. Example: items A, B, End, where both overlap
                    // End: B is removed, then End, leaving A.
                    if (itemIndex == 0)
                    {
                        textItems.RemoveAt(itemIndex + 1);
                        labels.RemoveAt(itemIndex + 1);
                    }
                    else
                    {
                        textItems.RemoveAt(itemIndex);
                        labels.RemoveAt(itemIndex);
                    }
                }
            }
            // Border edges run along line centers half a border width outside the scale, so a
            // stroke of borderWidth covers the band just outside the segments. The right edge
            // follows the final posX, not scaleLength.
            float borderLeft = (float) (scaleLeft - (float) borderWidth / 2f);
            float borderTop = (float) (scaleTop - (float) borderWidth / 2f);
            float borderRight = (float) (offsetX + posX + (float) borderWidth / 2f);
            float borderBottom = (float) (scaleTop + scaleHeight + (float) borderWidth / 2f);
            // The clip rectangle spans the full scale length plus one border width on every side.
            clipRect = new RectangleF((float) (scaleLeft - borderWidth), (float) (scaleTop - borderWidth), (float) (scaleLength + borderWidth * 2f), (float) (scaleHeight + borderWidth * 2f));
            if (AID(legendBox, ref clipRect, false))
            {
                RectangleF savedClip = this.m_rd.GetClipRect();
                Arction.RenderingEngine.IRenderingEngine engine = this.m_rd;

                Arction.RenderingEngine.DrawData drawData;
                Arction.RenderingDefinitions.PointFloat[] points = new Arction.RenderingDefinitions.PointFloat[8];

                // The eight points form four pairs, one per edge: top, right, bottom and left. The
                // top and bottom edges are stretched by another half border width at each end so
                // the corners are filled.
                points[0] = new Arction.RenderingDefinitions.PointFloat((float)(borderLeft - (float) borderWidth / 2f), (float)borderTop);
                points[1] = new Arction.RenderingDefinitions.PointFloat((float)(float) (borderRight + (float) borderWidth / 2f), (float)borderTop);
                points[2] = new Arction.RenderingDefinitions.PointFloat((float)borderRight, (float)borderTop);
                points[3] = new Arction.RenderingDefinitions.PointFloat((float)borderRight, (float)borderBottom);
                points[4] = new Arction.RenderingDefinitions.PointFloat((float)(borderLeft - (float) borderWidth / 2f), (float)borderBottom);
                points[5] = new Arction.RenderingDefinitions.PointFloat((float)(float) (borderRight + (float) borderWidth / 2f), (float)borderBottom);
                points[6] = new Arction.RenderingDefinitions.PointFloat((float)borderLeft, (float)borderBottom);
                points[7] = new Arction.RenderingDefinitions.PointFloat((float)borderLeft, (float)borderTop);
                // The line draw data is drawn under the border clip rectangle and disposed before
                // the previous clip is restored.
                drawData = engine.MakeLineDrawData(points, true, (float) borderWidth, (Arction.RenderingDefinitions.LinePattern)(-1), 1, 0, surfaces.m_scaleBorderColor.ToArgb(), (Arction.RenderingDefinitions.LineJointMitering)1, true, false);
                this.m_rd.SetClipRect(clipRect);
                this.m_rd.DrawWithDrawData(drawData);
                Arction.RenderingEngine.DrawData.Dispose(drawData);
                this.m_rd.SetClipRect(savedClip);
            }
            // Final disposal of the Fill that the last step and the separators used.
            if (fill != null)
            {
                fill.Dispose();
            }
            return;
        }

        /// <summary>
        /// Draws the wireframe sample for one step of a horizontal scale segment. The supported
        /// series types are checked in turn. When the series' wireframe type is not None, JWC
        /// builds draw data from its wireframe line style, with gradient set when its palette type
        /// is Gradient. ExtensionsClass.EC converts the intensity series' wireframe type to the 3D
        /// enum. Other series types, or a None wireframe, draw nothing.
        /// </summary>
        private void DWC(object series, float left, float top, float gridWidth, float gridHeight, float width, float height, List<PaletteStep> steps, int stepIndex)
        {
            List<object> drawDataList = null;
            if (series is Arction.Wpf.Charting.Series3D.SurfaceGridSeries3D)
            {
                Arction.Wpf.Charting.Series3D.SurfaceGridSeries3D grid = series as Arction.Wpf.Charting.Series3D.SurfaceGridSeries3D;
                if (grid.m_wireframeType != SurfaceWireframeType3D.None)
                {
                    drawDataList = this.JWC(left, top, width, height, gridWidth, gridHeight, (LineStyle) grid.m_lineStyleWireframe, grid.m_wireframeType, steps, stepIndex, grid.m_palette.m_type == PaletteType.Gradient);
                }
            }
            else if (series is Arction.Wpf.Charting.Series3D.SurfaceMeshSeries3D)
            {
                Arction.Wpf.Charting.Series3D.SurfaceMeshSeries3D mesh = series as Arction.Wpf.Charting.Series3D.SurfaceMeshSeries3D;
                if (mesh.m_wireframeType != SurfaceWireframeType3D.None)
                {
                    drawDataList = this.JWC(left, top, width, height, gridWidth, gridHeight, (LineStyle) mesh.m_lineStyleWireframe, mesh.m_wireframeType, steps, stepIndex, mesh.m_palette.m_type == PaletteType.Gradient);
                }
            }
            else if (series is Arction.Wpf.Charting.Series3D.WaterfallSeries3D)
            {
                Arction.Wpf.Charting.Series3D.WaterfallSeries3D waterfall = series as Arction.Wpf.Charting.Series3D.WaterfallSeries3D;
                if (waterfall.m_wireframeStyle != WaterfallWireframeType.None)
                {
                    drawDataList = this.JWC(left, top, width, height, gridWidth, gridHeight, (LineStyle) waterfall.m_lineStyleWireframe, waterfall.m_wireframeStyle, steps, stepIndex, waterfall.m_palette.m_type == PaletteType.Gradient);
                }
            }
            else if (series is Arction.Wpf.Charting.SeriesXY.IntensitySeriesBase)
            {
                Arction.Wpf.Charting.SeriesXY.IntensitySeriesBase intensity = series as Arction.Wpf.Charting.SeriesXY.IntensitySeriesBase;
                if (intensity.m_wireframeType != SurfaceWireframeType.None)
                {
                    drawDataList = this.JWC(left, top, width, height, gridWidth, gridHeight, intensity.m_lineStyleWireframe, ExtensionsClass.EC(intensity.m_wireframeType), steps, stepIndex, intensity.m_palette.m_type == PaletteType.Gradient);
                }
            }
            if (drawDataList != null)
            {
                // OfType keeps only the DrawData entries of the object list; they are combined
                // into one DrawData, drawn once and disposed.
                Arction.RenderingEngine.DrawData combined = this.m_rd.CombineDrawData(System.Linq.Enumerable.ToList(System.Linq.Enumerable.OfType<Arction.RenderingEngine.DrawData>(drawDataList)), false, true);
                this.m_rd.DrawWithDrawData(combined);
                Arction.RenderingEngine.DrawData.Dispose(combined);
            }
        }

        /// <summary>
        /// Returns true when rect intersects the C rectangle of any entry in labels, stopping at
        /// the first hit, and false for an empty list. Rectangles that only share an edge do not
        /// count, because RectangleF.IntersectsWith requires a real overlap.
        /// </summary>
        private bool EWC(List<global::A.ZG> labels, Rectangle rect)
        {
            IEnumerator<global::A.ZG> enumerator;
            enumerator = labels.GetEnumerator();
            global::A.ZG label;
            RectangleF labelRect;

            while (enumerator.MoveNext())
            {
                label = enumerator.Current;
                labelRect = label.C;
                if (labelRect.IntersectsWith(rect))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Uses the same series dispatch as DWC, but builds the wireframe through IWC and forwards
        /// option to it. IWC gives its dot builders top - height, so top acts as the segment's
        /// lower edge here. The waterfall overload of IWC takes the grid size in two parameter
        /// pairs and receives gridWidth and gridHeight for both.
        /// </summary>
        private void FWC(object series, float left, float top, float gridWidth, float gridHeight, float width, float height, List<PaletteStep> steps, int stepIndex, bool option)
        {
            List<object> drawDataList = null;
            if (series is Arction.Wpf.Charting.Series3D.SurfaceGridSeries3D)
            {
                Arction.Wpf.Charting.Series3D.SurfaceGridSeries3D grid = series as Arction.Wpf.Charting.Series3D.SurfaceGridSeries3D;
                if (grid.m_wireframeType != SurfaceWireframeType3D.None)
                {
                    drawDataList = IWC(left, top, width, height, (LineStyle) grid.m_lineStyleWireframe, grid.m_wireframeType, steps, stepIndex, gridWidth, gridHeight, grid.m_palette.m_type == PaletteType.Gradient, option);
                }
            }
            else if (series is Arction.Wpf.Charting.Series3D.SurfaceMeshSeries3D)
            {
                Arction.Wpf.Charting.Series3D.SurfaceMeshSeries3D mesh = series as Arction.Wpf.Charting.Series3D.SurfaceMeshSeries3D;
                if (mesh.m_wireframeType != SurfaceWireframeType3D.None)
                {
                    drawDataList = IWC(left, top, width, height, (LineStyle) mesh.m_lineStyleWireframe, mesh.m_wireframeType, steps, stepIndex, gridWidth, gridHeight, mesh.m_palette.m_type == PaletteType.Gradient, option);
                }
            }
            else if (series is Arction.Wpf.Charting.Series3D.WaterfallSeries3D)
            {
                Arction.Wpf.Charting.Series3D.WaterfallSeries3D waterfall = series as Arction.Wpf.Charting.Series3D.WaterfallSeries3D;
                if (waterfall.m_wireframeStyle != WaterfallWireframeType.None)
                {
                    drawDataList = IWC(left, top, width, height, gridWidth, gridHeight, (LineStyle) waterfall.m_lineStyleWireframe, waterfall.m_wireframeStyle, steps, stepIndex, gridWidth, gridHeight, waterfall.m_palette.m_type == PaletteType.Gradient, option);
                }
            }
            else if (series is Arction.Wpf.Charting.SeriesXY.IntensitySeriesBase)
            {
                Arction.Wpf.Charting.SeriesXY.IntensitySeriesBase intensity = series as Arction.Wpf.Charting.SeriesXY.IntensitySeriesBase;
                if (intensity.m_wireframeType != SurfaceWireframeType.None)
                {
                    drawDataList = IWC(left, top, width, height, intensity.m_lineStyleWireframe, ExtensionsClass.EC(intensity.m_wireframeType), steps, stepIndex, gridWidth, gridHeight, intensity.m_palette.m_type == PaletteType.Gradient, option);
                }
            }
            if (drawDataList != null)
            {
                Arction.RenderingEngine.DrawData combined = this.m_rd.CombineDrawData(System.Linq.Enumerable.ToList(System.Linq.Enumerable.OfType<Arction.RenderingEngine.DrawData>(drawDataList)), false, true);
                this.m_rd.DrawWithDrawData(combined);
                Arction.RenderingEngine.DrawData.Dispose(combined);
            }
        }

        /// <summary>
        /// Draws a legend check box of side MTB at (x, y) when the legend shows check boxes. The
        /// box is checked when the series is visible, and a PersistentSeriesRenderingIntensityLayer
        /// is always shown checked. For 3D, XY and polar point-line series, the rectangle left by
        /// AID is stored in GIB.A. When AID rejects the box, GIB.A is reset to Rectangle.Empty so
        /// no earlier rectangle remains.
        /// </summary>
        private void GWC(object series, int x, int y, int itemHeight, Arction.Wpf.Charting.Views.LegendBoxBase legendBox)
        {
            if (!legendBox.m_bShowCheckboxes)
            {
                return;
            }
            bool visible;
            int boxX;
            int boxY;
            RectangleF boxRect;
            RectangleF oldClip;
            visible = false;
            boxX = x;
            boxY = y;
            boxRect = new RectangleF(boxX, boxY, legendBox.MTB, legendBox.MTB);
            if (AID(legendBox, ref boxRect, false))
            {
                if (series is Arction.Wpf.Charting.Series3D.SeriesBase3D)
                {
                    visible = (series as Arction.Wpf.Charting.Series3D.SeriesBase3D).m_bVisible;
                    (series as Arction.Wpf.Charting.Series3D.SeriesBase3D).GIB.A = new Rectangle((int) boxRect.X, (int) boxRect.Y, (int) boxRect.Width, (int) boxRect.Height);
                }
                else if (series is Arction.Wpf.Charting.SeriesXY.SeriesBaseXY)
                {
                    visible = (series as Arction.Wpf.Charting.SeriesXY.SeriesBaseXY).m_bVisible;
                    (series as Arction.Wpf.Charting.SeriesXY.SeriesBaseXY).GIB.A = new Rectangle((int) boxRect.X, (int) boxRect.Y, (int) boxRect.Width, (int) boxRect.Height);
                }
                else if (series is Arction.Wpf.Charting.SeriesPolar.PointLineSeriesPolar)
                {
                    visible = (series as Arction.Wpf.Charting.SeriesPolar.PointLineSeriesPolar).m_bVisible;
                    (series as Arction.Wpf.Charting.SeriesPolar.PointLineSeriesPolar).GIB.A = new Rectangle((int) boxRect.X, (int) boxRect.Y, (int) boxRect.Width, (int) boxRect.Height);
                }
                else if (series is Arction.Wpf.Charting.Views.ViewXY.PersistentSeriesRenderingIntensityLayer)
                {
                    visible = true;
                }
                // The clip is set to the box while drawing and restored right after.
                oldClip = this.m_rd.GetClipRect();
                this.m_rd.SetClipRect(boxRect);
                this.m_rd.DrawCheckBox(boxX, boxY, legendBox.MTB, legendBox.LTB, visible, legendBox.m_colorCheckBox, legendBox.m_colorCheckMark);
                this.m_rd.SetClipRect(oldClip);
                return;
            }
            if (series is Arction.Wpf.Charting.Series3D.SeriesBase3D)
            {
                (series as Arction.Wpf.Charting.Series3D.SeriesBase3D).GIB.A = Rectangle.Empty;
                return;
            }
            if (series is Arction.Wpf.Charting.SeriesXY.SeriesBaseXY)
            {
                (series as Arction.Wpf.Charting.SeriesXY.SeriesBaseXY).GIB.A = Rectangle.Empty;
                return;
            }
            if (series is Arction.Wpf.Charting.SeriesPolar.PointLineSeriesPolar)
            {
                (series as Arction.Wpf.Charting.SeriesPolar.PointLineSeriesPolar).GIB.A = Rectangle.Empty;
                return;
            }
            return;
        }

        /// <summary>
        /// Queues one legend text from labels[index] at a column and row of a cell grid, shifted
        /// back by offsetX and offsetY. Example: left 10, margin 4, column 2, columnWidth 80 and
        /// offsetX 5 put the text at x = 10 + 4 + 160 - 5 = 169. Empty or null text queues nothing.
        /// </summary>
        private void HWC(Arction.Wpf.Charting.Views.LegendBoxBase legendBox, int left, int top, int column, int row, int columnWidth, int rowHeight, int offsetX, int offsetY, int margin, Font font, Color color, List<global::A.ZG> labels, int index, out bool clipped, List<Arction.RenderingDefinitions.BatchTextDrawItem> textItems)
        {
            clipped = false;
            string text;
            int textX;
            int textY;
            Rectangle textSize;
            RectangleF textRect;
            text = labels[index].A;
            if (string.IsNullOrEmpty(text))
            {
                return;
            }
            textX = left + margin + column * columnWidth - offsetX;
            textY = top + margin + row * rowHeight - offsetY;
            textSize = this.TV.Invoke(text, font);
            textRect = new RectangleF(textX, textY, textSize.Width, textSize.Height);
            // If AID returns false, the text is skipped. If AID narrowed the rectangle below the
            // measured text width, YHD gets the text and rectangle by ref before the item is
            // queued, still at the unclipped textX and textY.
            if (AID(legendBox, ref textRect, false))
            {
                if (textRect.Width < textSize.Width)
                {
                    YHD(ref text, font, TV, ref textRect);
                }
                // The queued item gets labels[index].C by ref, the same field EWC tests for
                // overlaps.
                textItems.Add(new Arction.RenderingDefinitions.BatchTextDrawItem(legendBox, null, text, new Arction.RenderingDefinitions.PointFloat(textX, textY), font, color, Arction.RenderingDefinitions.Alignment.MiddleCenter, Arction.RenderingDefinitions.Alignment.MiddleCenter, 0.0d, ref labels[index].C));
            }
        }

        /// <summary>
        /// Builds wireframe or dot draw data for one step of the scale drawn through FWC. A private
        /// copy of the line style is made with KBB set to A.ZB.C. For WireframePalettedByY, the
        /// copy takes the step's color when stepIndex is in range. Dot builders get top - height as
        /// their top and the width shortened by half a grid cell. The copy is disposed after the
        /// builder returns; None gives null.
        /// </summary>
        private List<object> IWC(float left, float top, float width, float height, LineStyle lineStyle, SurfaceWireframeType3D wireframeType, List<PaletteStep> steps, int stepIndex, float gridWidth, float gridHeight, bool gradient, bool option)
        {
            LineStyle style;
            List<object> result;
            style = new LineStyle(null);
            style.m_color = lineStyle.m_color;
            style.m_enumPattern = lineStyle.m_enumPattern;
            style.KBB = global::A.ZB.C;
            style.m_fWidth = lineStyle.m_fWidth;
            if (wireframeType == SurfaceWireframeType3D.WireframePalettedByY)
            {
                if (stepIndex < steps.Count)
                {
                    style.m_color = steps[stepIndex].m_color;
                }
            }
            result = null;
            switch (wireframeType)
            {
                // Plain dots always pass gradient false; the paletted dot types pass the series'
                // gradient flag.
                case SurfaceWireframeType3D.Dots:
                    result = MWC(false, left, top - height, gridWidth, gridHeight, width - gridWidth / 2f, height, wireframeType, style.m_color, steps, stepIndex, false, option);
                    break;
                case SurfaceWireframeType3D.DotsPalettedByY:
                case SurfaceWireframeType3D.DotsPalettedByValue:
                    result = MWC(false, left, top - height, gridWidth, gridHeight, width - gridWidth / 2f, height, wireframeType, style.m_color, steps, stepIndex, gradient, option);
                    break;
                case SurfaceWireframeType3D.DotsSourcePointColored:
                    result = NWC(false, left, top - height, width - gridWidth / 2f, height, gridWidth, gridHeight);
                    break;
                case SurfaceWireframeType3D.Wireframe:
                case SurfaceWireframeType3D.WireframePalettedByY:
                case SurfaceWireframeType3D.WireframePalettedByValue:
                    result = OWC(left, top, width, height, gridWidth, gridHeight, wireframeType, steps, stepIndex, style, gradient, option);
                    break;
                case SurfaceWireframeType3D.WireframeSourcePointColored:
                    result = KWC(left, top, width, height, gridWidth, gridHeight, wireframeType, style);
                    break;
                case SurfaceWireframeType3D.None:
                    break;
            }
            style.Dispose();
            return result;
        }

        /// <summary>
        /// Waterfall counterpart of IWC. It maps each waterfall wireframe type to the 3D type of
        /// the same name and calls OWC or KWC. There are no dot types, and None leaves the result
        /// null.
        /// </summary>
        private List<object> IWC(float left, float top, float width, float height, float gridWidth, float gridHeight, LineStyle lineStyle, WaterfallWireframeType wireframeType, List<PaletteStep> steps, int stepIndex, float extraGridWidth, float extraGridHeight, bool gradient, bool option)
        {
            LineStyle style;
            List<object> result;
            style = new LineStyle(null);
            style.m_color = lineStyle.m_color;
            style.m_enumPattern = lineStyle.m_enumPattern;
            style.KBB = global::A.ZB.C;
            style.m_fWidth = lineStyle.m_fWidth;
            if (wireframeType == WaterfallWireframeType.WireframePalettedByY)
            {
                if (stepIndex < steps.Count)
                {
                    style.m_color = steps[stepIndex].m_color;
                }
            }
            result = null;
            switch (wireframeType)
            {
                case WaterfallWireframeType.Wireframe:
                    result = this.OWC(left, top, width, height, gridWidth, gridHeight, SurfaceWireframeType3D.Wireframe, steps, stepIndex, style, gradient, option);
                    break;
                case WaterfallWireframeType.WireframePalettedByY:
                    result = this.OWC(left, top, width, height, gridWidth, gridHeight, SurfaceWireframeType3D.WireframePalettedByY, steps, stepIndex, style, gradient, option);
                    break;
                case WaterfallWireframeType.WireframeSourcePointColored:
                    result = this.KWC(left, top, width, height, gridWidth, gridHeight, SurfaceWireframeType3D.WireframeSourcePointColored, style);
                    break;
            }
            style.Dispose();
            return result;
        }

        /// <summary>
        /// Builds wireframe or dot draw data for one horizontal scale segment, as called from DWC.
        /// The line style is copied with KBB set to A.ZB.C, and its color stays the series' line
        /// color; PWC receives the step list and index. Dot builders get the first argument true
        /// and the height shortened by half a grid cell. IWC instead passes false and shortens the
        /// width.
        /// </summary>
        private List<object> JWC(float left, float top, float width, float height, float gridWidth, float gridHeight, LineStyle lineStyle, SurfaceWireframeType3D wireframeType, List<PaletteStep> steps, int stepIndex, bool gradient)
        {
            LineStyle style;
            List<object> result;
            style = new LineStyle(null);
            style.m_color = lineStyle.m_color;
            style.m_enumPattern = lineStyle.m_enumPattern;
            style.KBB = global::A.ZB.C;
            style.m_fWidth = lineStyle.m_fWidth;

            result = null;
            switch (wireframeType)
            {
            case SurfaceWireframeType3D.Dots:
                // option is always false on this path, and plain dots never use the gradient flag.
                result = MWC(true, left, top, gridWidth, gridHeight, width, height - gridHeight / 2f, wireframeType, style.m_color, steps, stepIndex, false, false);
                break;
            case SurfaceWireframeType3D.DotsPalettedByY:
            case SurfaceWireframeType3D.DotsPalettedByValue:
                result = MWC(true, left, top, gridWidth, gridHeight, width, height - gridHeight / 2f, wireframeType, style.m_color, steps, stepIndex, gradient, false);
                break;
            case SurfaceWireframeType3D.DotsSourcePointColored:
                result = NWC(true, left, top, width, height, gridWidth, gridHeight);
                break;
            case SurfaceWireframeType3D.Wireframe:
            case SurfaceWireframeType3D.WireframePalettedByY:
            case SurfaceWireframeType3D.WireframePalettedByValue:
                result = PWC(left, top, width, height, gridWidth, gridHeight, wireframeType, steps, stepIndex, style, gradient);
                break;
            case SurfaceWireframeType3D.WireframeSourcePointColored:
                result = LWC(left, top, width, height, gridWidth, gridHeight, wireframeType, style);
                break;
            case SurfaceWireframeType3D.None:
                break;
            }
            style.Dispose();
            return result;
        }

        /// <summary>
        /// Waterfall counterpart of JWC. For WireframePalettedByY the copied style takes
        /// steps[stepIndex].m_color with no range check, so stepIndex must be a valid index.
        /// Wireframe types map to the 3D type of the same name and go to PWC or LWC; None gives
        /// null.
        /// </summary>
        private List<object> JWC(float left, float top, float width, float height, float gridWidth, float gridHeight, LineStyle lineStyle, WaterfallWireframeType wireframeType, List<PaletteStep> steps, int stepIndex, bool gradient)
        {
            LineStyle style;
            List<object> result;
            style = new LineStyle(null);
            style.m_color = lineStyle.m_color;
            style.m_enumPattern = lineStyle.m_enumPattern;
            style.m_fWidth = lineStyle.m_fWidth;

            if (wireframeType == WaterfallWireframeType.WireframePalettedByY)
            {
                style.m_color = steps[stepIndex].m_color;
            }
            result = null;
            switch (wireframeType)
            {
                case WaterfallWireframeType.Wireframe:
                    result = this.PWC(left, top, width, height, gridWidth, gridHeight, SurfaceWireframeType3D.Wireframe, steps, stepIndex, style, gradient);
                    break;
                case WaterfallWireframeType.WireframePalettedByY:
                    result = this.PWC(left, top, width, height, gridWidth, gridHeight, SurfaceWireframeType3D.WireframePalettedByY, steps, stepIndex, style, gradient);
                    break;
                case WaterfallWireframeType.WireframeSourcePointColored:
                    result = this.LWC(left, top, width, height, gridWidth, gridHeight, SurfaceWireframeType3D.WireframeSourcePointColored, style);
                    break;
                case WaterfallWireframeType.None:
                    break;
            }
            style.Dispose();
            return result;
        }

        /// <summary>
        /// Builds source-point-colored wireframe lines for a segment whose lower edge is top and
        /// which extends upward by height. The width is split into LR.Length - 1 equal color bands.
        /// Each line is colored between the two LR entries of its band by how far into the band it
        /// lies, and each line becomes its own draw data item.
        /// </summary>
        private List<object> KWC(float left, float top, float width, float height, float gridWidth, float gridHeight, SurfaceWireframeType3D wireframeType, LineStyle lineStyle)
        {
            List<object> result;
            Color startColor;
            Color endColor;
            Arction.RenderingDefinitions.PointFloat[] points;
            int colorCount;
            float segmentLength;
            float segmentStart;
            int colorIndex;
            float lineX;
            double percent;

            float lineY;
            float segmentX;
            double segmentPercent;

            result = new List<object>();
            startColor = Color.Red;
            endColor = Color.Violet;
            points = new Arction.RenderingDefinitions.PointFloat[2];
            // The line start moves up by one pixel before any line is placed.
            top = (float) (top - 1f);
            colorCount = LR.Length;
            // Example: 5 colors over a width of 100 give bands of 25 pixels.
            segmentLength = width / (colorCount - 1);
            segmentStart = left;
            colorIndex = 0;
            lineX = left;


            // Vertical lines are placed every gridWidth from left. Example: with bands of 25 and
            // lineX = left + 30, the band index is 1 and percent is (30 - 25) / 25 * 100 = 20, so
            // the color is 20 percent of the way from LR[1] to LR[2].
            for (; lineX < left + width; lineX += gridWidth)
            {
                // The band index moves up at most one band per line.
                if (segmentStart + segmentLength < lineX)
                {
                    segmentStart += segmentLength;
                    colorIndex++;
                }

                percent = (lineX - segmentStart) / segmentLength * 100f;
                startColor = LR[colorIndex];
                endColor = LR[colorIndex + 1];
                points[0] = new Arction.RenderingDefinitions.PointFloat(lineX, top);
                points[1] = new Arction.RenderingDefinitions.PointFloat(lineX, top - height);

                result.Add(this.m_rd.MakeLineDrawData(points, true, lineStyle.m_fWidth, lineStyle.m_enumPattern, lineStyle.m_iPatternScale, lineStyle.m_enumAntiAliasing, ExtensionsClass.CalculateGradient(startColor, endColor, percent).ToArgb(), lineStyle.KBB, true, false));
            }
            // Horizontal rows run from top upward by gridHeight while above top - height. Each row
            // is made of gridWidth-long pieces, each colored for its own start x, and band
            // tracking restarts at left for every row.
            lineY = top;
            for (; top - height < lineY; lineY -= gridHeight)
            {
                segmentStart = left;
                colorIndex = 0;
                segmentX = left;
                for (; segmentX < left + width; segmentX += gridWidth)
                {
                    // A piece that would run past the right end is pulled back to end exactly at
                    // left + width, so it may overlap the previous piece. Example: width 100 and
                    // gridWidth 30 give pieces starting at 0, 30, 60 and then 70 instead of 90.
                    if (left + width < segmentX + gridWidth)
                    {
                        segmentX = left + width - gridWidth;
                    }
                    if (segmentStart + segmentLength < segmentX)
                    {
                        segmentStart += segmentLength;
                        colorIndex++;
                    }
                    segmentPercent = (segmentX - segmentStart) / segmentLength * 100f;
                    startColor = LR[colorIndex];
                    endColor = LR[colorIndex + 1];
                    points[0] = new Arction.RenderingDefinitions.PointFloat(segmentX, lineY);
                    points[1] = new Arction.RenderingDefinitions.PointFloat(segmentX + gridWidth, lineY);
                    result.Add(this.m_rd.MakeLineDrawData(points, true, lineStyle.m_fWidth, lineStyle.m_enumPattern, lineStyle.m_iPatternScale, lineStyle.m_enumAntiAliasing, ExtensionsClass.CalculateGradient(startColor, endColor, segmentPercent).ToArgb(), lineStyle.KBB, true, false));
                }
            }
            return result;
        }

    }
    #endregion
}
