/*
 * Draws one XY chart legend box and provides a helper that draws a framed, optionally shadowed
 * rectangle. RenderLegendBox refreshes the box layout, draws its frame, and builds two lists:
 * display texts, and the series or intensity layers those texts belong to. It then walks the
 * layout grid, row by row or column by column, drawing each entry. All texts are collected into
 * one batch and drawn together inside the legend box clip rectangle. Both methods change shared
 * state: the view's DrawingArea, the QAB clip rectangle, and the width fields of
 * legendBox.RenderLayout, which are passed by ref.
 */
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.SeriesXY;
using Arction.Wpf.Charting.Views.ViewXY;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Arction.Wpf.Charting
{
    public sealed partial class LightningChart
    {
        /// <summary>
        /// Draws the legend box at legendBoxIndex and returns early when it is hidden. The steps
        /// run in a fixed order: layout update, frame, entry collection, grid walk, then one
        /// batched text draw.
        /// </summary>
        private void RenderLegendBox(int legendBoxIndex)
        {
            // legendBoxIndex must be a valid index into m_listLegendBoxes; nothing here checks the
            // range.
            LegendBoxXY legendBox = m_viewXY.m_listLegendBoxes[legendBoxIndex];
            if (!legendBox.m_bVisible)
            {
                return;
            }

            // This must run before any RenderLayout field is read, because position, size, fonts,
            // row and column counts and column widths below all come from it.
            UpdateLegendBoxLayout(legendBox);

            int boxX = legendBox.RenderLayout.X;
            int boxY = legendBox.RenderLayout.Y;
            // The user offset is added only when it is not ignored and not null; for example,
            // layout X 100 with offset X 10 draws the box at 110.
            if (!legendBox.IsOffsetIgnored && legendBox.m_offset != null)
            {
                boxX += legendBox.m_offset.X;
                boxY += legendBox.m_offset.Y;
            }
            // The margin is the inset from the box edge to the content, for example border 2 plus
            // padding 4 gives 6 pixels.
            int margin = legendBox.m_iBorderWidth + legendBox.RenderLayout.Padding;
            // The frame is drawn before the empty check, so a visible box with no entries still
            // shows its frame.
            RenderLegendBoxFrame(legendBox, boxX, boxY, legendBox.RenderLayout.Width, legendBox.RenderLayout.Height, margin, true);

            bool hasSeries = legendBox.RenderLayout.Series != null && legendBox.RenderLayout.Series.Count > 0;
            bool hasIntensitySeries = legendBox.RenderLayout.IntensitySeries != null && legendBox.RenderLayout.IntensitySeries.Count > 0;
            if (!hasSeries && !hasIntensitySeries)
            {
                return;
            }

            // This stays true when Series is null, or when no non-intensity series is shown in
            // this box. Only the vertical layout reads it.
            bool onlyIntensitySeries = true;
            if (legendBox.RenderLayout.Series != null)
            {
                foreach (SeriesBaseXY series in legendBox.RenderLayout.Series)
                {
                    if (!(series is IntensitySeriesBase) && series.m_bShowInLegendBox && series.m_iLegendBoxIndex == legendBoxIndex)
                    {
                        onlyIntensitySeries = false;
                        break;
                    }
                }
            }

            // The two lists are walked in step, but a category header in texts has no matching
            // item, so texts can be longer than items and each list keeps its own index.
            List<LegendTextItem> texts = new List<LegendTextItem>();
            List<object> items = new List<object>();
            string title = "";

            // Each branch fills texts and items in display order; that order decides where each
            // entry falls in the grid.
            if (legendBox.m_enumCategorization == LegendBoxCategorization.SeriesType)
            {
                CollectItemsBySeriesType(ref legendBox.RenderLayout, texts, items, legendBoxIndex);
            }
            else if (legendBox.m_enumCategorization == LegendBoxCategorization.YAxes)
            {
                // axisIndex mirrors the position of the axis in m_listYAxes, so it can be compared
                // with each series' m_iAssignYAxisIndex.
                int axisIndex = 0;
                IList<AxisY> yAxes = m_viewXY.m_listYAxes;
                if (yAxes == null)
                {
                    // A null axis list is treated as empty, so no axis headers or axis series are
                    // added.
                    yAxes = EmptyList<AxisY>.Instance;
                }
                foreach (AxisY axis in yAxes)
                {
                    // Adds the axis title as a header at most once per axis, and only when some
                    // series assigned to that axis is shown in this box.
                    foreach (SeriesBaseXY series in legendBox.RenderLayout.Series)
                    {
                        if (axisIndex == series.m_iAssignYAxisIndex && series.m_bShowInLegendBox && series.m_iLegendBoxIndex == legendBoxIndex)
                        {
                            texts.Add(new LegendTextItem(axis.m_title.m_strTitleText, RectangleF.Empty, true));
                            break;
                        }
                    }

                    // A series is listed under its axis only if it yields a legend title and is
                    // assigned to both this box and this axis index.
                    IList<SeriesBaseXY> axisSeries = m_viewXY.GetSeriesOfAxisY(axis);
                    foreach (SeriesBaseXY series in axisSeries)
                    {
                        if (series.TryGetLegendBoxTitle(out title) && series.m_iLegendBoxIndex == legendBoxIndex && series.m_iAssignYAxisIndex == axisIndex)
                        {
                            texts.Add(new LegendTextItem(title, RectangleF.Empty, false));
                            items.Add(series);
                        }
                    }
                    axisIndex++;
                }

                // Intensity layers are added after all axis groups, with no header, when their
                // text is enabled for the legend box.
                foreach (PersistentSeriesRenderingLayerBase layer in m_viewXY.PersistentLayers)
                {
                    PersistentSeriesRenderingIntensityLayer intensityLayer = layer as PersistentSeriesRenderingIntensityLayer;
                    if (intensityLayer != null && intensityLayer.m_bShowTextInLegendBox)
                    {
                        texts.Add(new LegendTextItem(intensityLayer.m_titleItem.m_strTitleText, RectangleF.Empty, false));
                        items.Add(layer);
                    }
                }
            }
            else
            {
                // Without categorization, every layout series that yields a title gets one entry,
                // with no header rows.
                foreach (SeriesBaseXY series in legendBox.RenderLayout.Series)
                {
                    if (series.TryGetLegendBoxTitle(out title))
                    {
                        texts.Add(new LegendTextItem(title, RectangleF.Empty, false));
                        items.Add(series);
                    }
                }

                foreach (PersistentSeriesRenderingLayerBase layer in m_viewXY.PersistentLayers)
                {
                    PersistentSeriesRenderingIntensityLayer intensityLayer = layer as PersistentSeriesRenderingIntensityLayer;
                    if (intensityLayer != null && intensityLayer.m_bShowTextInLegendBox)
                    {
                        texts.Add(new LegendTextItem(intensityLayer.m_titleItem.m_strTitleText, RectangleF.Empty, false));
                        items.Add(layer);
                    }
                }
            }

            int textIndex = 0;
            int itemIndex = 0;
            // The intensity scale is laid out only when the box has intensity series and its
            // intensity-scale setting is visible.
            bool showIntensityScale = hasIntensitySeries && legendBox.m_legendBoxIntensityScale.m_bVisible;
            // Scroll positions are cast to int and subtracted from item positions. A missing
            // scroll bar means no offset.
            int scrollX = legendBox.m_horizontalScrollBar != null ? (int)legendBox.m_horizontalScrollBar.Value : 0;
            int scrollY = legendBox.m_verticalScrollBar != null ? (int)legendBox.m_verticalScrollBar.Value : 0;
            // Text draws are collected here and drawn all at once at the end under the legend box
            // clip.
            List<Arction.RenderingDefinitions.BatchTextDrawItem> textDrawItems = new List<Arction.RenderingDefinitions.BatchTextDrawItem>();

            // Horizontal layouts fill row by row; with 2 columns, entries 0 and 1 go in row 0 and
            // entries 2 and 3 go in row 1.
            if (legendBox.m_layout == LegendBoxLayout.Horizontal || legendBox.m_layout == LegendBoxLayout.HorizontalRowSpan)
            {
                for (int row = 0; row < legendBox.RenderLayout.RowCount; row++)
                {
                    for (int column = 0; column < legendBox.RenderLayout.ColumnCount; column++)
                    {
                        // The walk stops when either list runs out. The break leaves only the
                        // column loop, but every later row breaks at once.
                        if (textIndex >= texts.Count || itemIndex >= items.Count)
                        {
                            break;
                        }

                        bool advanceItem;
                        if (texts[textIndex].IsCategory)
                        {
                            // The category helper sets advanceItem itself; a header must not
                            // consume an item.
                            RenderLegendBoxCategoryText(legendBox, boxX, boxY, column, row, legendBox.RenderLayout.ColumnWidth, legendBox.RenderLayout.RowHeight,
                                scrollX, scrollY, margin, legendBox.RenderLayout.CategoryFont, legendBox.m_colorCategory, texts, textIndex, out advanceItem, textDrawItems);
                        }
                        else
                        {
                            advanceItem = true;
                            object item = items[itemIndex];
                            Color titleColor = legendBox.m_colorSeriesTitle;
                            // When series title colors are enabled, both series and intensity
                            // layers supply their own color instead of m_colorSeriesTitle.
                            if (legendBox.m_bUseSeriesTitlesColors)
                            {
                                if (item is SeriesBaseXY)
                                {
                                    titleColor = (item as SeriesBaseXY).GetTitleColor();
                                }
                                else if (item is PersistentSeriesRenderingIntensityLayer)
                                {
                                    titleColor = (item as PersistentSeriesRenderingIntensityLayer).m_titleItem.m_color;
                                }
                            }

                            int checkBoxX, checkBoxY, symbolX, symbolY, textX, textY, scaleX, scaleY;
                            // Works out the checkbox, symbol, text and scale positions for this
                            // cell, and may widen MaxTitleWidth. Horizontal layout passes
                            // hasIntensitySeries here, while vertical layout passes
                            // onlyIntensitySeries.
                            GetHorizontalItemLayout(legendBox, boxX, boxY, margin, scrollX, scrollY, row, column,
                                legendBox.RenderLayout.RowHeight, legendBox.RenderLayout.ColumnWidth, legendBox.RenderLayout.SymbolAreaSize,
                                showIntensityScale, hasIntensitySeries,
                                out checkBoxX, out checkBoxY, out symbolX, out symbolY, out textX, out textY, out scaleX, out scaleY,
                                ref legendBox.RenderLayout.MaxTitleWidth);

                            // Grid and mesh intensity series draw their palette scale from their
                            // own visibility, contour width, tone color and fill style.
                            if (item is IntensityGridSeries || item is IntensityMeshSeries)
                            {
                                IntensitySeriesBase intensitySeries = item as IntensitySeriesBase;
                                RenderIntensityLegendItemHorizontal(scaleX, scaleY, symbolX, symbolY, intensitySeries, legendBox.RenderLayout.SeriesTitleFont,
                                    intensitySeries.m_bVisible, intensitySeries.m_bShowInLegendBox, intensitySeries.m_contourLineStyle.m_fWidth,
                                    intensitySeries.m_toneColor, IntensityMeshSeries.GetSurfaceMeshFillStyle(intensitySeries), intensitySeries.m_title,
                                    intensitySeries.m_palette, intensitySeries.m_strLegendBoxValuesFormat, intensitySeries.m_strUnitsText, 4,
                                    legendBox.RenderLayout.ScaleLength, ref legendBox.RenderLayout.MaxTitleWidth, ref legendBox.RenderLayout.MaxValueTextWidth,
                                    ref legendBox.RenderLayout.MaxUnitsTextWidth, texts, textDrawItems, legendBox);
                            }
                            else if (item is PersistentSeriesRenderingIntensityLayer)
                            {
                                PersistentSeriesRenderingIntensityLayer intensityLayer = item as PersistentSeriesRenderingIntensityLayer;
                                // A persistent intensity layer is always drawn as visible, with
                                // zero contour width, white tone and PalettedByY fill.
                                RenderIntensityLegendItemHorizontal(scaleX, scaleY, symbolX, symbolY, intensityLayer, legendBox.RenderLayout.SeriesTitleFont,
                                    true, intensityLayer.m_bShowTextInLegendBox, 0d, Color.White, SurfaceFillStyle.PalettedByY, intensityLayer.m_titleItem.Title,
                                    intensityLayer.m_palette, intensityLayer.m_strLegendBoxValuesFormat, intensityLayer.m_strUnitsText, 4,
                                    legendBox.RenderLayout.ScaleLength, ref legendBox.RenderLayout.MaxTitleWidth, ref legendBox.RenderLayout.MaxValueTextWidth,
                                    ref legendBox.RenderLayout.MaxUnitsTextWidth, texts, textDrawItems, legendBox);
                            }
                            else
                            {
                                // Any other item is drawn as an ordinary series with its symbol,
                                // title text and optional checkbox.
                                RenderSeriesLegendItem(legendBox, item as SeriesBaseXY, texts[textIndex].Text, titleColor, legendBox.RenderLayout.SeriesTitleFont,
                                    symbolX, symbolY, legendBox.SymbolSize, textX, textY, legendBox.CheckBoxSize, legendBox.CheckMarkColor,
                                    checkBoxX, checkBoxY, legendBox.m_bShowCheckboxes, ref textDrawItems);
                            }
                        }

                        // Only non-header entries move itemIndex, which keeps texts and items
                        // aligned past each header.
                        if (advanceItem)
                        {
                            itemIndex++;
                        }
                        textIndex++;
                    }
                }
            }
            else
            {
                // Vertical layouts fill column by column; with 3 rows, entries 0 to 2 go in column
                // 0 and entry 3 starts column 1.
                for (int column = 0; column < legendBox.RenderLayout.ColumnCount; column++)
                {
                    for (int row = 0; row < legendBox.RenderLayout.RowCount; row++)
                    {
                        if (textIndex >= texts.Count || itemIndex >= items.Count)
                        {
                            break;
                        }

                        bool advanceItem;
                        LegendTextItem text = texts[textIndex];
                        // A category text is a header here, and only a non-empty one is drawn. It
                        // consumes no item, so advanceItem stays false.
                        if (text.IsCategory)
                        {
                            advanceItem = false;
                            string categoryText = text.Text ?? "";
                            // Cell origin example: boxX 100, margin 6, column 1, ColumnWidth 80
                            // and scrollX 0 give x = 186.
                            int categoryX = boxX + margin + column * legendBox.RenderLayout.ColumnWidth - scrollX;
                            int categoryY = boxY + margin + row * legendBox.RenderLayout.RowHeight - scrollY;
                            // The result's width and height are taken as the header's measured
                            // size.
                            Rectangle textSize = TV.Invoke(categoryText, legendBox.RenderLayout.CategoryFont);
                            RectangleF textRect = new RectangleF(categoryX, categoryY, textSize.Width, textSize.Height);
                            // ClipToLegendBox can shrink textRect. When the shrunken rectangle is
                            // narrower than the measured text, the header is truncated to fit
                            // before it is queued.
                            if (categoryText.Length > 0 && ClipToLegendBox(legendBox, ref textRect, false))
                            {
                                if (textRect.Width < textSize.Width)
                                {
                                    TruncateTextToFit(ref categoryText, legendBox.RenderLayout.CategoryFont, new TextMeasureHandler(TV.Invoke), ref textRect);
                                }
                                Arction.RenderingDefinitions.BatchTextDrawItem drawItem = new Arction.RenderingDefinitions.BatchTextDrawItem(legendBox, null, categoryText,
                                    new Arction.RenderingDefinitions.PointFloat(categoryX, categoryY), legendBox.RenderLayout.CategoryFont, legendBox.m_colorCategory,
                                    Arction.RenderingDefinitions.Alignment.Near, Arction.RenderingDefinitions.Alignment.Near, 0d, ref text.TextRect);
                                // The measured size is stored on the draw item so the batch draw
                                // has the untruncated measurement.
                                drawItem.m_rectFTextMeasured = textSize;
                                textDrawItems.Add(drawItem);
                            }
                        }
                        else
                        {
                            object item = items[itemIndex];
                            advanceItem = true;
                            Color titleColor = legendBox.m_colorSeriesTitle;
                            // Unlike the horizontal path, only SeriesBaseXY items take their own
                            // title color here; intensity layers keep m_colorSeriesTitle.
                            if (legendBox.m_bUseSeriesTitlesColors && item is SeriesBaseXY)
                            {
                                titleColor = (item as SeriesBaseXY).GetTitleColor();
                            }

                            int checkBoxX, checkBoxY, symbolX, symbolY, textX, textY, scaleX, scaleY;
                            GetVerticalItemLayout(legendBox, boxX, boxY, margin, scrollX, scrollY, row, column,
                                legendBox.RenderLayout.RowHeight, legendBox.RenderLayout.ColumnWidth, legendBox.RenderLayout.SymbolAreaSize,
                                showIntensityScale, onlyIntensitySeries,
                                out checkBoxX, out checkBoxY, out symbolX, out symbolY, out textX, out textY, out scaleX, out scaleY,
                                ref legendBox.RenderLayout.MaxTitleWidth);

                            if (item is IntensityGridSeries || item is IntensityMeshSeries)
                            {
                                IntensitySeriesBase intensitySeries = item as IntensitySeriesBase;
                                // The vertical scale also uses ScaleThickness from the layout, and
                                // it takes no values-format string.
                                RenderIntensityLegendItemVertical(scaleX, scaleY, intensitySeries, legendBox.RenderLayout.SeriesTitleFont,
                                    legendBox.RenderLayout.ScaleThickness, false, symbolX, symbolY, intensitySeries.m_bVisible,
                                    intensitySeries.m_bShowInLegendBox, intensitySeries.m_contourLineStyle.m_fWidth, intensitySeries.m_toneColor,
                                    IntensityMeshSeries.GetSurfaceMeshFillStyle(intensitySeries), intensitySeries.m_title, intensitySeries.m_palette,
                                    intensitySeries.m_strUnitsText, 4, legendBox.RenderLayout.ScaleLength, ref legendBox.RenderLayout.MaxTitleWidth,
                                    ref legendBox.RenderLayout.MaxValueTextWidth, ref legendBox.RenderLayout.MaxUnitsTextWidth, texts, textDrawItems, legendBox);
                            }
                            else if (item is PersistentSeriesRenderingIntensityLayer)
                            {
                                PersistentSeriesRenderingIntensityLayer intensityLayer = item as PersistentSeriesRenderingIntensityLayer;
                                RenderIntensityLegendItemVertical(scaleX, scaleY, intensityLayer, legendBox.RenderLayout.SeriesTitleFont,
                                    legendBox.RenderLayout.ScaleThickness, false, symbolX, symbolY, true, intensityLayer.m_bShowTextInLegendBox,
                                    0d, Color.White, SurfaceFillStyle.PalettedByY, intensityLayer.m_titleItem.Title, intensityLayer.m_palette,
                                    intensityLayer.m_strUnitsText, 4, legendBox.RenderLayout.ScaleLength, ref legendBox.RenderLayout.MaxTitleWidth,
                                    ref legendBox.RenderLayout.MaxValueTextWidth, ref legendBox.RenderLayout.MaxUnitsTextWidth, texts, textDrawItems, legendBox);
                            }
                            else
                            {
                                RenderSeriesLegendItem(legendBox, item as SeriesBaseXY, text.Text, titleColor, legendBox.RenderLayout.SeriesTitleFont,
                                    symbolX, symbolY, legendBox.SymbolSize, textX, textY, legendBox.CheckBoxSize, legendBox.CheckMarkColor,
                                    checkBoxX, checkBoxY, legendBox.m_bShowCheckboxes, ref textDrawItems);
                            }
                        }

                        if (advanceItem)
                        {
                            itemIndex++;
                        }
                        textIndex++;
                    }
                }
            }

            // A clip rectangle with zero width or height skips text drawing entirely. Otherwise
            // the previous clip is restored afterwards, so later drawing is not confined to the
            // legend box.
            RectangleF clipRect = GetLegendBoxClipRectangle(legendBox, true);
            if (clipRect.Height > 0f && clipRect.Width > 0f)
            {
                RectangleF previousClip = QAB.GetClipRectangle();
                QAB.SetClipRectangle(clipRect);
                QAB.DrawTexts(textDrawItems);
                QAB.SetClipRectangle(previousClip);
            }
            // The collected draw items are disposed whether or not they were drawn.
            ExtensionsClass.DisposeItems<Arction.RenderingDefinitions.BatchTextDrawItem>(textDrawItems);
        }

        /// <summary>
        /// Draws a framed rectangle of width by height at x, y. It widens the view drawing area to
        /// take in the margin and shadow, draws the shadow first and the frame over it, then
        /// restores the area. On return, bounds holds the frame rectangle and the clip is left set
        /// to it for the caller.
        /// </summary>
        internal void RenderFramedBox(int x, int y, int width, int height, int margin, ref Rectangle bounds, Shadow shadow, int borderWidth, Color borderColor, Fill fill)
        {
            // A copy of the current drawing area is kept so it can be restored after drawing.
            Rectangle previousArea = new Rectangle(m_viewXY.DrawingArea.X, m_viewXY.DrawingArea.Y, m_viewXY.DrawingArea.Width, m_viewXY.DrawingArea.Height);
            // The margin is added on both sides; for example width 100 with margin 6 gives an area
            // width of 112.
            int areaWidth = width + margin * 2;
            int areaHeight = height + margin * 2;
            int areaLeft = x;
            int areaTop = y;
            // The shadow offset grows the area by its absolute size. A negative offset also moves
            // the area start; X offset -5 adds 5 to the width and moves the left edge 5 pixels
            // left.
            if (shadow.m_bVisible)
            {
                areaWidth += Math.Abs(shadow.m_offset.m_iX);
                areaHeight += Math.Abs(shadow.m_offset.m_iY);
                if (shadow.m_offset.m_iX < 0)
                {
                    areaLeft += shadow.m_offset.m_iX;
                }
                if (shadow.m_offset.m_iY < 0)
                {
                    areaTop += shadow.m_offset.m_iY;
                }
            }
            // The area origin is moved back by the margin to match the enlarged size.
            m_viewXY.DrawingArea = new Rectangle(areaLeft - margin, areaTop - margin, areaWidth, areaHeight);

            if (shadow.m_bVisible)
            {
                // A temporary solid fill in the shadow color is used for the shadow rectangle and
                // disposed right after.
                Fill shadowFill = new Fill((IChartNode)null);
                shadowFill.m_color = shadow.m_color;
                shadowFill.m_enumStyle = RectFillStyle.ColorOnly;
                shadowFill.m_enumGradientFillType = GradientFill.Solid;
                // The shadow is the frame rectangle moved by the shadow offset, and it is drawn
                // before the frame so the frame covers it.
                FillRectangle(new Rectangle(x + shadow.m_offset.m_iX, y + shadow.m_offset.m_iY, width, height), shadowFill, true);
                shadowFill.Dispose();
            }

            // The half-pixel offset is passed along with the frame rectangle to RenderRectangle.
            PointFloat pixelOffset = new PointFloat(0.5f, 0.5f);
            RectangleF rect = new RectangleF(x, y, width, height);
            RenderRectangle(rect, pixelOffset, fill, true, RectangleF.Empty, 0d, BorderType.Inner, borderWidth, borderColor, borderColor);

            m_viewXY.DrawingArea = previousArea;
            // bounds covers only the frame rectangle, without the margin or the shadow.
            bounds = new Rectangle(x, y, width, height);
            QAB.SetClipRectangle(bounds);
        }
    }
}
