/*
 * Draws the legend boxes of the XY view and the palette colour scales shown inside them. dmxck
 * takes one legend box, draws its background, then builds two lists: texts holds every entry text,
 * and items holds only the series or layers that own a text. It walks the box's grid row by row or
 * column by column, lays out each cell, and queues every text into one batch, which is drawn once
 * under the box clip. dmxcl draws a framed, optionally shadowed rectangle, and dmxcm paints a
 * palette as stacked bands with value labels. These methods work through two pieces of shared clip
 * state: m_viewXY.cjkrp, and the renderer clip read and set through wtenx.qpnie and wtenx.qpnif.
 */
using System;
using System.Collections.Generic;
using Arction.RenderingDefinitions;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.SeriesXY;
using Arction.Wpf.Charting.Views;

namespace Arction.Wpf.Charting
{
    public sealed partial class LightningChart
    {
        /// <summary>
        /// Draws the legend box at legendBoxIndex in m_viewXY.m_listLegendBoxes. The index is used
        /// directly, with no range check.
        /// </summary>
        private void dmxck(int legendBoxIndex)
        {
            Arction.Wpf.Charting.Views.ViewXY.LegendBoxXY legendBoxXY = m_viewXY.m_listLegendBoxes[legendBoxIndex];
            // An invisible box draws nothing, and dmwjt is not called for it.
            if (!legendBoxXY.m_bVisible)
            {
                return;
            }
            // dmwjt runs before any cjkpo value is read, and everything below uses cjkpo as it
            // stands after this call.
            dmwjt(legendBoxXY);
            int left = legendBoxXY.cjkpo.esaow;
            int top = legendBoxXY.cjkpo.esaox;
            // The user offset is added only when cjklq is false and m_offset exists. For example,
            // esaow 100 with an offset X of 10 gives left 110.
            if (!legendBoxXY.cjklq && legendBoxXY.m_offset != null)
            {
                left += legendBoxXY.m_offset.X;
                top += legendBoxXY.m_offset.Y;
            }
            // The inset applied to every cell is the border width plus esapa. For example, a
            // border of 2 and an esapa of 4 give a margin of 6.
            int margin = legendBoxXY.m_iBorderWidth + legendBoxXY.cjkpo.esapa;
            // The background is drawn before the emptiness test, so a box with no entries still
            // appears as an empty frame.
            dmwkw(legendBoxXY, left, top, legendBoxXY.cjkpo.esaoy, legendBoxXY.cjkpo.esaoz, margin, true);
            // Drawing stops here when both esaqa and esaqb are null or empty.
            if ((legendBoxXY.cjkpo.esaqa == null || legendBoxXY.cjkpo.esaqa.Count <= 0) && (legendBoxXY.cjkpo.esaqb == null || legendBoxXY.cjkpo.esaqb.Count <= 0))
            {
                return;
            }
            // This flag stays true unless esaqa holds a non-intensity series that is shown in the
            // legend and assigned to this box. It also stays true when esaqa is null. Only the
            // column-major layout uses it, through dmwjx.
            bool onlyIntensitySeries = true;
            if (legendBoxXY.cjkpo.esaqa != null)
            {
                foreach (Arction.Wpf.Charting.SeriesXY.SeriesBaseXY seriesBaseXY in legendBoxXY.cjkpo.esaqa)
                {
                    if (seriesBaseXY is Arction.Wpf.Charting.SeriesXY.IntensitySeriesBase || !seriesBaseXY.m_bShowInLegendBox || seriesBaseXY.m_iLegendBoxIndex != legendBoxIndex)
                    {
                        continue;
                    }
                    onlyIntensitySeries = false;
                    break;
                }
            }
            // texts and items do not pair one to one. Header texts (pfvgb true) have no item, so
            // textIndex and itemIndex below advance separately.
            List<fxplb> texts = new List<fxplb>();
            List<object> items = new List<object>();
            string title = "";
            // For SeriesType categorization, dmwzb fills both lists, with cjkpo passed by
            // reference.
            if (legendBoxXY.m_enumCategorization == LegendBoxCategorization.SeriesType)
            {
                dmwzb(ref legendBoxXY.cjkpo, texts, items, legendBoxIndex);
            }
            else if (legendBoxXY.m_enumCategorization != LegendBoxCategorization.YAxes)
            {
                // For any categorization other than SeriesType and YAxes, every series in esaqa
                // whose yvwgm returns true adds its title and itself as one entry.
                foreach (Arction.Wpf.Charting.SeriesXY.SeriesBaseXY series in legendBoxXY.cjkpo.esaqa)
                {
                    if (!series.yvwgm(out title))
                    {
                        continue;
                    }
                    texts.Add(new fxplb(title, RectangleRD.Empty, false));
                    items.Add(series);
                }
                // Intensity layers flagged with m_bShowTextInLegendBox are added after all series,
                // each keyed by its title text.
                foreach (Arction.Wpf.Charting.Views.ViewXY.PersistentSeriesRenderingLayerBase layer in m_viewXY.cjkrr)
                {
                    if (!(layer is Arction.Wpf.Charting.Views.ViewXY.PersistentSeriesRenderingIntensityLayer))
                    {
                        continue;
                    }
                    Arction.Wpf.Charting.Views.ViewXY.PersistentSeriesRenderingIntensityLayer intensityLayer = layer as Arction.Wpf.Charting.Views.ViewXY.PersistentSeriesRenderingIntensityLayer;
                    if (!intensityLayer.m_bShowTextInLegendBox)
                    {
                        continue;
                    }
                    texts.Add(new fxplb(intensityLayer.m_titleItem.m_strTitleText, RectangleRD.Empty, false));
                    items.Add(layer);
                }
            }
            else
            {
                // axisIndex tracks the current axis's position in m_listYAxes and is compared with
                // each series' m_iAssignYAxisIndex.
                int axisIndex = 0;
                if (m_viewXY.m_listYAxes != null)
                {
                    IList<AxisY> yAxes = m_viewXY.m_listYAxes;
                    foreach (AxisY axisY in yAxes ?? fxpjw<AxisY>.fiqbw)
                    {
                        // Adds at most one header per axis, and only if some series in esaqa is
                        // assigned to that axis, shown in the legend, and in this box. The header
                        // carries true as its third argument and has no item. The break stops a
                        // second header.
                        foreach (Arction.Wpf.Charting.SeriesXY.SeriesBaseXY series in legendBoxXY.cjkpo.esaqa)
                        {
                            if (axisIndex != series.m_iAssignYAxisIndex || !series.m_bShowInLegendBox || series.m_iLegendBoxIndex != legendBoxIndex)
                            {
                                continue;
                            }
                            texts.Add(new fxplb(axisY.m_title.m_strTitleText, RectangleRD.Empty, true));
                            break;
                        }
                        // The entries under a header come from GetSeriesOfAxisY. They are filtered
                        // by yvwgm, this box index, and the axis index, so a series lands only
                        // under its own axis.
                        foreach (Arction.Wpf.Charting.SeriesXY.SeriesBaseXY seriesOfAxisY in m_viewXY.GetSeriesOfAxisY(axisY))
                        {
                            if (!seriesOfAxisY.yvwgm(out title) || seriesOfAxisY.m_iLegendBoxIndex != legendBoxIndex || seriesOfAxisY.m_iAssignYAxisIndex != axisIndex)
                            {
                                continue;
                            }
                            texts.Add(new fxplb(title, RectangleRD.Empty, false));
                            items.Add(seriesOfAxisY);
                        }
                        // axisIndex advances after both loops, so it stays equal to the position
                        // of axisY in the list.
                        axisIndex++;
                    }
                }
                // In YAxes mode, intensity layers come after all axis groups.
                foreach (Arction.Wpf.Charting.Views.ViewXY.PersistentSeriesRenderingLayerBase layer in m_viewXY.cjkrr)
                {
                    if (!(layer is Arction.Wpf.Charting.Views.ViewXY.PersistentSeriesRenderingIntensityLayer))
                    {
                        continue;
                    }
                    Arction.Wpf.Charting.Views.ViewXY.PersistentSeriesRenderingIntensityLayer intensityLayer = layer as Arction.Wpf.Charting.Views.ViewXY.PersistentSeriesRenderingIntensityLayer;
                    if (!intensityLayer.m_bShowTextInLegendBox)
                    {
                        continue;
                    }
                    texts.Add(new fxplb(intensityLayer.m_titleItem.m_strTitleText, RectangleRD.Empty, false));
                    items.Add(layer);
                }
            }
            int textIndex = 0;
            int itemIndex = 0;
            // hasIntensityScales needs at least one element in esaqb. showIntensityScale
            // additionally needs the intensity scale to be visible.
            bool hasIntensityScales = (legendBoxXY.cjkpo.esaqb == null ? false : legendBoxXY.cjkpo.esaqb.Count > 0);
            bool showIntensityScale = (hasIntensityScales ? legendBoxXY.m_legendBoxIntensityScale.m_bVisible : false);
            bool advanceItem;
            // Automatic and HorizontalRowSpan fill cells row by row, and every other layout fills
            // column by column. For example, 5 entries in a grid of 2 rows (esapb) by 3 columns
            // (esapd) fill (0,0),(0,1),(0,2),(1,0),(1,1) here. The other branch fills
            // (0,0),(1,0),(0,1),(1,1),(0,2).
            if (legendBoxXY.m_layout == LegendBoxLayout.Automatic || legendBoxXY.m_layout == LegendBoxLayout.HorizontalRowSpan)
            {
                // Scroll bar values are truncated to int and subtracted from cell positions.
                // Without a scroll bar, the value is 0.
                int scrollX = (legendBoxXY.m_horizontalScrollBar != null ? (int)legendBoxXY.m_horizontalScrollBar.Value : 0);
                int scrollY = (legendBoxXY.m_verticalScrollBar != null ? (int)legendBoxXY.m_verticalScrollBar.Value : 0);
                // Every text of every cell is queued here and drawn in a single call after the
                // grid loops.
                List<BatchTextDrawItem> batchTextDrawItems = new List<BatchTextDrawItem>();
                for (int row = 0; row < legendBoxXY.cjkpo.esapb; row++)
                {
                    for (int column = 0; column < legendBoxXY.cjkpo.esapd; column++)
                    {
                        // The break only leaves the column loop, but every later row breaks at
                        // once too. Because items must also remain, a trailing header with no item
                        // after it is not drawn.
                        if (textIndex >= texts.Count || itemIndex >= items.Count)
                        {
                            break;
                        }
                        // A header occupies a cell of its own. dmwkj draws it and decides through
                        // advanceItem whether an item is consumed.
                        if (texts[textIndex].pfvgb)
                        {
                            dmwkj(legendBoxXY, left, top, column, row, legendBoxXY.cjkpo.esape, legendBoxXY.cjkpo.esapc, scrollX, scrollY, margin, legendBoxXY.cjkpo.esapr, legendBoxXY.cjkpn, texts, textIndex, out advanceItem, batchTextDrawItems);
                        }
                        else
                        {
                            // A non-header cell always consumes the next item.
                            advanceItem = true;
                            object item = items[itemIndex];
                            // The box text colour cjknk is the default. With
                            // m_bUseSeriesTitlesColors set, a series uses yvwgn and an intensity
                            // layer uses its title colour cjkkl.
                            ColorRD textColor = legendBoxXY.cjknk;
                            if (legendBoxXY.m_bUseSeriesTitlesColors)
                            {
                                if (item is Arction.Wpf.Charting.SeriesXY.SeriesBaseXY)
                                {
                                    textColor = (item as Arction.Wpf.Charting.SeriesXY.SeriesBaseXY).yvwgn();
                                }
                                else if (item is Arction.Wpf.Charting.Views.ViewXY.PersistentSeriesRenderingIntensityLayer)
                                {
                                    textColor = (item as Arction.Wpf.Charting.Views.ViewXY.PersistentSeriesRenderingIntensityLayer).m_titleItem.cjkkl;
                                }
                            }
                            int checkBoxX = 0;
                            int checkBoxY = 0;
                            int symbolX = 0;
                            int symbolY = 0;
                            int textX = 0;
                            int textY = 0;
                            int scaleX = 0;
                            int scaleY = 0;
                            // dmwjw computes the check box, symbol, text and scale positions of
                            // this cell. It gets hasIntensityScales, where the column-major branch
                            // passes onlyIntensitySeries to dmwjx.
                            dmwjw(legendBoxXY, left, top, margin, scrollX, scrollY, row, column, legendBoxXY.cjkpo.esapc, legendBoxXY.cjkpo.esape, legendBoxXY.cjkpo.esapf, showIntensityScale, hasIntensityScales, out checkBoxX, out checkBoxY, out symbolX, out symbolY, out textX, out textY, out scaleX, out scaleY, ref legendBoxXY.cjkpo.esapv);
                            // Intensity grid and mesh series get a palette scale from dmxcv.
                            // Layers also go to dmxcv, with fixed arguments: visible, zero contour
                            // width, white, and PalettedByY. Every other series goes to dmxdg with
                            // symbol, text and check box.
                            if (item is Arction.Wpf.Charting.SeriesXY.IntensityGridSeries || item is Arction.Wpf.Charting.SeriesXY.IntensityMeshSeries)
                            {
                                Arction.Wpf.Charting.SeriesXY.IntensitySeriesBase intensitySeries = item as Arction.Wpf.Charting.SeriesXY.IntensitySeriesBase;
                                dmxcv(scaleX, scaleY, symbolX, symbolY, intensitySeries, legendBoxXY.cjkpo.esaps, intensitySeries.m_bVisible, intensitySeries.m_bShowInLegendBox, intensitySeries.m_contourLineStyle.m_dWidth, intensitySeries.cjlfj, IntensityMeshSeries.ltcfc(intensitySeries), intensitySeries.m_title, intensitySeries.m_palette, intensitySeries.m_strLegendBoxValuesFormat, intensitySeries.m_strUnitsText, 4, legendBoxXY.cjkpo.esapg, ref legendBoxXY.cjkpo.esapv, ref legendBoxXY.cjkpo.esapw, ref legendBoxXY.cjkpo.esapx, texts, batchTextDrawItems, legendBoxXY);
                            }
                            else if (!(item is Arction.Wpf.Charting.Views.ViewXY.PersistentSeriesRenderingIntensityLayer))
                            {
                                dmxdg(legendBoxXY, item as Arction.Wpf.Charting.SeriesXY.SeriesBaseXY, texts[textIndex].pfvfz, textColor, legendBoxXY.cjkpo.esaps, symbolX, symbolY, legendBoxXY.cjkoe, textX, textY, legendBoxXY.cjknp, legendBoxXY.cjknq, checkBoxX, checkBoxY, legendBoxXY.m_bShowCheckboxes, ref batchTextDrawItems);
                            }
                            else
                            {
                                Arction.Wpf.Charting.Views.ViewXY.PersistentSeriesRenderingIntensityLayer intensityLayer = item as Arction.Wpf.Charting.Views.ViewXY.PersistentSeriesRenderingIntensityLayer;
                                dmxcv(scaleX, scaleY, symbolX, symbolY, intensityLayer, legendBoxXY.cjkpo.esaps, true, intensityLayer.m_bShowTextInLegendBox, 0, ColorRD.White, SurfaceFillStyle.PalettedByY, intensityLayer.m_titleItem.cjkzl, intensityLayer.m_palette, intensityLayer.m_strLegendBoxValuesFormat, intensityLayer.m_strUnitsText, 4, legendBoxXY.cjkpo.esapg, ref legendBoxXY.cjkpo.esapv, ref legendBoxXY.cjkpo.esapw, ref legendBoxXY.cjkpo.esapx, texts, batchTextDrawItems, legendBoxXY);
                            }
                        }
                        // textIndex always moves on. itemIndex moves only when the cell consumed
                        // an item, which keeps the two lists aligned across headers.
                        if (advanceItem)
                        {
                            itemIndex++;
                        }
                        textIndex++;
                    }
                }
                // When the box clip has no area, the queued texts are not drawn but are still
                // passed to qiqug.
                RectangleRD clipRect = dmwzd(legendBoxXY, true);
                if (clipRect.Height > 0f && clipRect.Width > 0f)
                {
                    // The renderer clip is saved, narrowed to the box for the batch draw, and then
                    // restored for later drawing.
                    RectangleRD savedClip = wtenx.qpnie();
                    wtenx.qpnif(clipRect);
                    wtenx.qpnid(batchTextDrawItems);
                    wtenx.qpnif(savedClip);
                }
                // qiqug receives the batch whether it was drawn or not.
                ExtensionsClass.qiqug(batchTextDrawItems);
            }
            else
            {
                int scrollX = (legendBoxXY.m_horizontalScrollBar != null ? (int)legendBoxXY.m_horizontalScrollBar.Value : 0);
                int scrollY = (legendBoxXY.m_verticalScrollBar != null ? (int)legendBoxXY.m_verticalScrollBar.Value : 0);
                List<BatchTextDrawItem> batchTextDrawItems = new List<BatchTextDrawItem>();
                for (int column = 0; column < legendBoxXY.cjkpo.esapd; column++)
                {
                    for (int row = 0; row < legendBoxXY.cjkpo.esapb; row++)
                    {
                        if (textIndex >= texts.Count || itemIndex >= items.Count)
                        {
                            break;
                        }
                        // The column-major layout draws headers inline rather than through dmwkj,
                        // and only when the text is non-empty. A header with empty or null text
                        // goes to the entry branch and takes the next item.
                        if (texts[textIndex].pfvfz != null && texts[textIndex].pfvfz.Length > 0 && texts[textIndex].pfvgb)
                        {
                            // An inline header never consumes an item.
                            advanceItem = false;
                            string text = "";
                            if (texts[textIndex].pfvfz != null)
                            {
                                text = texts[textIndex].pfvfz ?? "";
                            }
                            // Each cell sits at left + margin + column × esape − scrollX. For
                            // example, left 110, margin 6, column 2, esape 80 and scrollX 30 give
                            // 246. Rows use esapc in the same way.
                            int textX = left + margin + column * legendBoxXY.cjkpo.esape - scrollX;
                            int textY = top + margin + row * legendBoxXY.cjkpo.esapc - scrollY;
                            RectangleRD measuredRect = this.wtejf(text, legendBoxXY.cjkpo.esapr);
                            RectangleRD textRect = new RectangleRD(textX, textY, measuredRect.Width, measuredRect.Height);
                            // dmwzc clips textRect to the box and returns false when nothing
                            // remains, in which case the text is skipped. When the clipped width
                            // is smaller than the measured width, dmwza shortens text to fit
                            // through the measuring delegate.
                            if (dmwzc(legendBoxXY, ref textRect, false))
                            {
                                if (textRect.Width < measuredRect.Width)
                                {
                                    dmwza(ref text, legendBoxXY.cjkpo.esapr, this.wtejf, ref textRect, textX);
                                }
                                // Passing pfvga by ref reaches the field of the fxplb object
                                // stored in texts, which ties this draw item to that entry.
                                BatchTextDrawItem batchTextDrawItem = new BatchTextDrawItem(legendBoxXY, null, text, new PointFloat(textX, textY), legendBoxXY.cjkpo.esapr, legendBoxXY.cjkpn, Alignment.Far, Alignment.Far, 0, ref texts[textIndex].pfvga)
                                {
                                    m_rectFTextMeasured = measuredRect
                                };
                                batchTextDrawItems.Add(batchTextDrawItem);
                            }
                        }
                        else
                        {
                            object item = items[itemIndex];
                            advanceItem = true;
                            ColorRD textColor = legendBoxXY.cjknk;
                            // Here only series take their title colour, and layers keep cjknk.
                            // textColor is used only on the dmxdg path.
                            if (legendBoxXY.m_bUseSeriesTitlesColors && item is Arction.Wpf.Charting.SeriesXY.SeriesBaseXY)
                            {
                                textColor = (item as Arction.Wpf.Charting.SeriesXY.SeriesBaseXY).yvwgn();
                            }
                            int checkBoxX = 0;
                            int checkBoxY = 0;
                            int symbolX = 0;
                            int symbolY = 0;
                            int textX = 0;
                            int textY = 0;
                            int scaleX = 0;
                            int scaleY = 0;
                            // The column-major placement comes from dmwjx, with
                            // onlyIntensitySeries in the slot where the row-major branch passes
                            // hasIntensityScales.
                            dmwjx(legendBoxXY, left, top, margin, scrollX, scrollY, row, column, legendBoxXY.cjkpo.esapc, legendBoxXY.cjkpo.esape, legendBoxXY.cjkpo.esapf, showIntensityScale, onlyIntensitySeries, out checkBoxX, out checkBoxY, out symbolX, out symbolY, out textX, out textY, out scaleX, out scaleY, ref legendBoxXY.cjkpo.esapv);
                            if (item is Arction.Wpf.Charting.SeriesXY.IntensityGridSeries || item is Arction.Wpf.Charting.SeriesXY.IntensityMeshSeries)
                            {
                                Arction.Wpf.Charting.SeriesXY.IntensitySeriesBase intensitySeries = item as Arction.Wpf.Charting.SeriesXY.IntensitySeriesBase;
                                // Intensity series here use dmxcu, which takes esapi and false but
                                // no values format string, unlike dmxcv in the row-major branch.
                                dmxcu(scaleX, scaleY, intensitySeries, legendBoxXY.cjkpo.esaps, legendBoxXY.cjkpo.esapi, false, symbolX, symbolY, intensitySeries.m_bVisible, intensitySeries.m_bShowInLegendBox, intensitySeries.m_contourLineStyle.m_dWidth, intensitySeries.cjlfj, IntensityMeshSeries.ltcfc(intensitySeries), intensitySeries.m_title, intensitySeries.m_palette, intensitySeries.m_strUnitsText, 4, legendBoxXY.cjkpo.esapg, ref legendBoxXY.cjkpo.esapv, ref legendBoxXY.cjkpo.esapw, ref legendBoxXY.cjkpo.esapx, texts, batchTextDrawItems, legendBoxXY);
                            }
                            else if (!(item is Arction.Wpf.Charting.Views.ViewXY.PersistentSeriesRenderingIntensityLayer))
                            {
                                dmxdg(legendBoxXY, item as Arction.Wpf.Charting.SeriesXY.SeriesBaseXY, texts[textIndex].pfvfz, textColor, legendBoxXY.cjkpo.esaps, symbolX, symbolY, legendBoxXY.cjkoe, textX, textY, legendBoxXY.cjknp, legendBoxXY.cjknq, checkBoxX, checkBoxY, legendBoxXY.m_bShowCheckboxes, ref batchTextDrawItems);
                            }
                            else
                            {
                                Arction.Wpf.Charting.Views.ViewXY.PersistentSeriesRenderingIntensityLayer intensityLayer = item as Arction.Wpf.Charting.Views.ViewXY.PersistentSeriesRenderingIntensityLayer;
                                dmxcu(scaleX, scaleY, intensityLayer, legendBoxXY.cjkpo.esaps, legendBoxXY.cjkpo.esapi, false, symbolX, symbolY, true, intensityLayer.m_bShowTextInLegendBox, 0, ColorRD.White, SurfaceFillStyle.PalettedByY, intensityLayer.m_titleItem.cjkzl, intensityLayer.m_palette, intensityLayer.m_strUnitsText, 4, legendBoxXY.cjkpo.esapg, ref legendBoxXY.cjkpo.esapv, ref legendBoxXY.cjkpo.esapw, ref legendBoxXY.cjkpo.esapx, texts, batchTextDrawItems, legendBoxXY);
                            }
                        }
                        if (advanceItem)
                        {
                            itemIndex++;
                        }
                        textIndex++;
                    }
                }
                // The batch is drawn, clipped, and passed to qiqug the same way as in the
                // row-major branch.
                RectangleRD clipRect = dmwzd(legendBoxXY, true);
                if (clipRect.Height > 0f && clipRect.Width > 0f)
                {
                    RectangleRD savedClip = wtenx.qpnie();
                    wtenx.qpnif(clipRect);
                    wtenx.qpnid(batchTextDrawItems);
                    wtenx.qpnif(savedClip);
                }
                ExtensionsClass.qiqug(batchTextDrawItems);
            }
        }

        /// <summary>
        /// Fills and borders a Width×Height box at X,Y, with an optional shadow. It returns the box
        /// through rectF and leaves the renderer clip set to that box for the caller.
        /// </summary>
        internal void dmxcl(int X, int Y, int Width, int Height, int Padding, ref RectangleRD rectF, Shadow shadow, int borderWidth, ColorRD borderColor, Fill fill)
        {
            // The current cjkrp is copied with its coordinates truncated to int, and this copy is
            // what gets restored at the end.
            RectangleRD savedClip = new RectangleRD((int)m_viewXY.cjkrp.X, (int)m_viewXY.cjkrp.Y, (int)m_viewXY.cjkrp.Width, (int)m_viewXY.cjkrp.Height);
            // The temporary area covers padding on both sides plus the size of the shadow offset.
            // For example, Width 100, Padding 5 and a shadow X of −3 give a width of 113, starting
            // at X − 3 − 5.
            int width = Width + Padding * 2;
            int height = Height + Padding * 2;
            int left = X;
            int top = Y;
            if (shadow.m_bVisible)
            {
                width = width + Math.Abs(shadow.m_offset.m_iX);
                height = height + Math.Abs(shadow.m_offset.m_iY);
                if (shadow.m_offset.m_iX < 0)
                {
                    left = left + shadow.m_offset.m_iX;
                }
                if (shadow.m_offset.m_iY < 0)
                {
                    top = top + shadow.m_offset.m_iY;
                }
            }
            // cjkrp spans the box, padding and shadow while the shadow and box are drawn.
            m_viewXY.cjkrp = new RectangleRD(left - Padding, top - Padding, width, height);
            if (shadow.m_bVisible)
            {
                // This Fill exists only for the shadow and is disposed right after use.
                Fill shadowFill = new Fill(null)
                {
                    cjkkl = shadow.cjkkl,
                    m_enumStyle = RectFillStyle.ColorOnly,
                    m_enumGradientFillType = GradientFill.Solid
                };
                // The shadow is painted before the box, at the box size shifted by the offset, so
                // the box covers the overlapping part.
                dmxch(new RectangleRD(X + shadow.m_offset.m_iX, Y + shadow.m_offset.m_iY, Width, Height), shadowFill, true);
                shadowFill.Dispose();
            }
            PointFloat pixelOffset = new PointFloat(0.5f, 0.5f);
            RectangleRD boxRect = new RectangleRD(X, Y, Width, Height);
            // The box is drawn with a half-pixel offset and an inner border, using borderColor for
            // both colour arguments.
            dmxcb(boxRect, pixelOffset, fill, true, RectangleRD.Empty, 0, BorderType.Inner, borderWidth, borderColor, borderColor);
            m_viewXY.cjkrp = savedClip;
            // rectF excludes padding and shadow, and the renderer clip is then set to it without
            // being restored here.
            rectF = new RectangleRD(X, Y, Width, Height);
            wtenx.qpnif(rectF);
        }

        /// <summary>
        /// Paints a palette as a vertical scale of bands at left/top plus offset. topDown puts the
        /// first step at the top; otherwise the scale grows upward from the bottom. Every label it
        /// queues is also appended to texts, so later labels can be tested for overlap against
        /// earlier ones.
        /// </summary>
        private void dmxcm(int left, int top, int padding, object series, bool topDown, double contourLineWidth, ColorRD color, SurfaceFillStyle fillStyle, ValueRangePalette palette, LegendBoxBase legendBox, PointInt offset, List<fxplb> texts, List<BatchTextDrawItem> textItems)
        {
            Arction.Wpf.Charting.Views.LegendBoxSurfaces surfaces = dmwkb(legendBox);
            ColorRD textColor = legendBox.cjknl;
            SharedFont font = legendBox.cjkoh;
            int scaleBorderWidth = surfaces.m_iScaleBorderWidth;
            SizeDoubleXY gridSize = surfaces.m_sizeGrid;
            float scaleTop = (offset.Y + padding) * 1f;
            // The contour line width gives the band separator height. For 3D waterfall, surface
            // grid, surface mesh and intensity series, it is replaced by 1 or 0 depending on
            // whether a contour line type is set.
            float separator = (float)contourLineWidth;
            float borderWidth = scaleBorderWidth;
            float scaleWidth = surfaces.m_iScaleSizeDim2;
            float scaleHeight = surfaces.m_iScaleSizeDim1;
            // innerX and stepY start inside the scale border.
            float innerX = offset.X + borderWidth * 1f;
            float stepY = scaleTop + borderWidth * 1f;
            if (series is Arction.Wpf.Charting.Series3D.WaterfallSeries3D)
            {
                separator = (series as Arction.Wpf.Charting.Series3D.WaterfallSeries3D).m_contourLineStyle == ContourLineType3D.None ? 0 : 1;
            }
            else if (series is Arction.Wpf.Charting.Series3D.SurfaceGridSeries3D)
            {
                separator = (series as Arction.Wpf.Charting.Series3D.SurfaceGridSeries3D).m_contourLineType != ContourLineType3D.None ? 1 : 0;
            }
            else if (series is Arction.Wpf.Charting.Series3D.SurfaceMeshSeries3D)
            {
                separator = (series as Arction.Wpf.Charting.Series3D.SurfaceMeshSeries3D).m_contourLineType != ContourLineType3D.None ? 1 : 0;
            }
            else if (series is Arction.Wpf.Charting.SeriesXY.IntensitySeriesBase)
            {
                separator = (series as Arction.Wpf.Charting.SeriesXY.IntensitySeriesBase).m_contourLineType != ContourLineTypeXY.None ? 1 : 0;
            }
            // A bottom-up scale starts its cursor at the bottom edge and moves it up before each
            // band.
            if (!topDown)
            {
                stepY = stepY + scaleHeight;
            }
            float scaleLeft = left + innerX;
            // When the cjknd count differs from the m_listSteps count, vrfsk runs before the step
            // list is read.
            if (palette.cjknd.Count != (palette.m_listSteps == null ? 0 : palette.m_listSteps.Count))
            {
                palette.vrfsk();
            }
            List<PaletteStep> steps = palette.cjkne;
            int count = steps.Count;
            // With no steps, nothing is drawn, not even the frame.
            if (count < 1)
            {
                return;
            }
            // Band heights are proportional to each step's share of the range from the palette
            // minimum to the last step maximum.
            double valueRange = steps[count - 1].m_dMaxValue - palette.m_dMinValue;
            // The separators between steps are subtracted first. For example, a height of 200 with
            // 5 steps and a separator of 1 leaves 196. With no space left, nothing is drawn.
            double availableHeight = scaleHeight - (count - 1) * separator;
            RectangleRD labelRect = RectangleRD.Empty;
            if (availableHeight <= 0)
            {
                return;
            }
            double remainder = 0;
            // Each band height is truncated, and the lost fraction is carried in remainder. For
            // example, 196 × 33 / 100 = 64.68 gives 64 and carries 0.68. An equal next step gives
            // 64.68 + 0.68 = 1.36, so it gets 65 and keeps 0.36.
            double stepValue = Math.Abs(steps[0].m_dMaxValue - palette.m_dMinValue);
            remainder = availableHeight * stepValue / valueRange;
            float stepHeight = (int)(availableHeight * stepValue / valueRange);
            remainder = remainder - stepHeight;
            if (!topDown)
            {
                stepY = stepY - stepHeight;
            }
            float frameBottom = (float)(top + stepY) + stepHeight;
            float frameTop = top + scaleTop;
            RectangleRD rectF = new RectangleRD((int)scaleLeft, (int)(top + stepY), (int)scaleWidth, (int)stepHeight);
            // The fill for step 0 comes from dmwrl and is reused for the separator after it.
            Fill fill = dmwrl(fillStyle, palette, steps, color, 0, false, topDown);
            float gridWidth = (float)gridSize.Width;
            float gridHeight = (float)gridSize.Height;

            RectangleRD clipRect = rectF;
            // A band is drawn only if part of it lies inside the box. cjkrp is set to the clipped
            // band for dmxct, then dmxcn draws under the renderer clip.
            if (dmwzc(legendBox, ref clipRect, true))
            {
                RectangleRD pixelClip = new RectangleRD((int)clipRect.X, (int)clipRect.Y, (int)clipRect.Width, (int)clipRect.Height);
                m_viewXY.cjkrp = pixelClip;
                dmxct(fillStyle, rectF, fill, pixelClip);
                RectangleRD savedClip = wtenx.qpnie();
                wtenx.qpnif(clipRect);
                dmxcn(series, scaleLeft, top + stepY + stepHeight, gridWidth, gridHeight, scaleWidth, stepHeight - 1, steps, 0, topDown);
                wtenx.qpnif(savedClip);
            }
            // The separator after the first band lies below it in a top-down scale and above it in
            // a bottom-up one. Its solid colour comes from dmwku.
            if (0 < separator)
            {
                if (!topDown)
                {
                    stepY = stepY - separator;
                }
                else
                {
                    stepY = stepY + stepHeight;
                }
                rectF = new RectangleRD((int)scaleLeft, (int)(top + stepY), (int)scaleWidth, (int)separator);
                fill.cjkkl = dmwku(series, steps, 0);
                fill.m_enumGradientFillType = GradientFill.Solid;
                fill.m_enumStyle = RectFillStyle.ColorOnly;
                clipRect = new RectangleRD(rectF.X, rectF.Y, rectF.Width, rectF.Height);
                if (dmwzc(legendBox, ref clipRect, true))
                {
                    // cjkrp is saved and restored around the separator draw.
                    RectangleRD savedViewClip = m_viewXY.cjkrp;
                    m_viewXY.cjkrp = new RectangleRD((int)clipRect.X, (int)clipRect.Y, (int)clipRect.Width, (int)clipRect.Height);
                    dmxch(rectF, fill, true);
                    m_viewXY.cjkrp = savedViewClip;
                }
                if (topDown)
                {
                    stepY = stepY + separator;
                }
            }
            else if (topDown)
            {
                stepY = stepY + stepHeight;
            }
            // Label index −1 gives the minimum value label, placed at the bottom of a bottom-up
            // scale or the top of a top-down one. It is queued only when
            // m_bShowMinValueLegendLabel is set.
            string label = fxpmp.tltgy(series, palette, -1);
            labelRect = this.wtejf(label, font);
            // Labels sit to the right of the scale, past padding and border.
            float labelX = scaleLeft + scaleWidth + padding + borderWidth;
            float labelY = top + scaleTop + scaleHeight + borderWidth;
            if (topDown)
            {
                labelY = top + scaleTop + borderWidth;
            }
            labelRect.Location = new PointFloat((int)labelX, (int)labelY);
            if (palette.m_bShowMinValueLegendLabel)
            {
                // The text is added before the draw item is built, so texts[texts.Count − 1] is
                // the new entry whose pfvga is passed by ref.
                texts.Add(new fxplb(label, labelRect, false));
                textItems.Add(new BatchTextDrawItem(surfaces, null, label, new PointFloat(labelX, labelY), font, textColor, Alignment.Far, Alignment.Near, 0, ref texts[texts.Count - 1].pfvga));
            }
            for (int i = 1; i < count; i++)
            {
                stepValue = steps[i].m_dMaxValue - steps[i - 1].m_dMaxValue;
                double exactHeight = stepValue * availableHeight / valueRange;
                stepHeight = (int)exactHeight;
                exactHeight = exactHeight - (double)stepHeight;
                remainder = remainder + exactHeight;
                // When the carried fractions reach a whole pixel, this band gets one extra row.
                // This keeps the total close to availableHeight.
                if (1 <= remainder)
                {
                    stepHeight++;
                    remainder = remainder - 1;
                }
                if (!topDown)
                {
                    stepY = stepY - stepHeight;
                }
                labelY = (float)(top + stepY);
                rectF = new RectangleRD((int)scaleLeft, (int)labelY, (int)scaleWidth, (int)stepHeight);
                // The previous fill is disposed before the next step's fill replaces it.
                if (fill != null)
                {
                    fill.Dispose();
                }
                fill = dmwrl(fillStyle, palette, steps, color, i, false, topDown);

                clipRect = rectF;
                if (dmwzc(legendBox, ref clipRect, true))
                {
                    RectangleRD pixelClip = new RectangleRD((int)clipRect.X, (int)clipRect.Y, (int)clipRect.Width, (int)clipRect.Height);
                    m_viewXY.cjkrp = pixelClip;
                    dmxct(fillStyle, rectF, fill, pixelClip);
                    RectangleRD savedClip = wtenx.qpnie();
                    wtenx.qpnif(clipRect);
                    dmxcn(series, scaleLeft, labelY + stepHeight, gridWidth, gridHeight, scaleWidth, stepHeight - 1, steps, i, topDown);
                    wtenx.qpnif(savedClip);
                }
                if (!topDown)
                {
                    stepY = stepY - separator;
                }
                else
                {
                    stepY = stepY + stepHeight;
                }
                labelY = (float)(top + stepY);
                // Separators go only between bands, never after the last one.
                if (0 < separator && i < count - 1)
                {
                    rectF = new RectangleRD((int)scaleLeft, (int)labelY, (int)scaleWidth, (int)separator);
                    fill.cjkkl = dmwku(series, steps, i);
                    fill.m_enumStyle = RectFillStyle.ColorOnly;
                    fill.m_enumGradientFillType = GradientFill.Solid;
                    clipRect = new RectangleRD(rectF.X, rectF.Y, rectF.Width, rectF.Height);
                    if (dmwzc(legendBox, ref clipRect, true))
                    {
                        RectangleRD savedViewClip = m_viewXY.cjkrp;
                        m_viewXY.cjkrp = new RectangleRD((int)clipRect.X, (int)clipRect.Y, (int)clipRect.Width, (int)clipRect.Height);
                        dmxch(rectF, fill, true);
                        m_viewXY.cjkrp = savedViewClip;
                    }
                }
                labelY = (float)(top + stepY);
                // The label with index i − 1 is placed near the boundary between bands i − 1 and
                // i, shifted by half a separator.
                label = fxpmp.tltgy(series, palette, i - 1);
                labelRect = this.wtejf(label, font);
                if (!topDown)
                {
                    labelY = labelY + separator + stepHeight + separator / 2f;
                }
                else
                {
                    labelY = (labelY - stepHeight) + separator / 2f;
                }
                labelRect.Location = new PointFloat((int)labelX, (int)labelY);
                // For inner steps, the label is queued only when step i − 1 shows labels and its
                // rectangle does not collide with any earlier text tested by dmwkg.
                if (i < count - 1 && !dmwkg(texts, labelRect))
                {
                    if (steps[i - 1].m_bShowLegendLabel)
                    {
                        texts.Add(new fxplb(label, labelRect, false));
                        BatchTextDrawItem batchTextDrawItem = new BatchTextDrawItem(surfaces, null, label, new PointFloat(labelX, labelY), font, textColor, Alignment.Far, Alignment.Near, 0, ref texts[texts.Count - 1].pfvga)
                        {
                            m_rectFTextMeasured = this.wtejf(label, font)
                        };
                        textItems.Add(batchTextDrawItem);
                    }
                }
                else if (i == count - 1)
                {
                    string lastLabel = fxpmp.tltgy(series, palette, count - 1);
                    RectangleRD lastLabelRect = this.wtejf(lastLabel, font);
                    float lastLabelY = top + scaleTop + padding;
                    if (topDown)
                    {
                        lastLabelY += lastLabelRect.Height / 2;
                    }
                    else
                    {
                        lastLabelY -= lastLabelRect.Height / 2;
                    }
                    lastLabelRect.Location = new PointFloat((int)labelX, (int)lastLabelY);
                    if (steps[i - 1].m_bShowLegendLabel && !dmwkg(texts, labelRect))
                    {
                        if (!dmwkg(new List<fxplb>()
                        {
                            new fxplb(label, labelRect, false)
                        }, lastLabelRect))
                        {
                            texts.Add(new fxplb(label, labelRect, false));
                            BatchTextDrawItem batchTextDrawItem = new BatchTextDrawItem(surfaces, null, label, new PointFloat(labelX, labelY), font, textColor, Alignment.Far, Alignment.Near, 0, ref texts[texts.Count - 1].pfvga)
                            {
                                m_rectFTextMeasured = this.wtejf(label, font)
                            };
                            textItems.Add(batchTextDrawItem);
                        }
                    }
                }
                if (topDown)
                {
                    stepY = stepY + separator;
                }
            }
            // The frame's far edge is the last band drawn: its top in a bottom-up scale, or its
            // bottom in a top-down one. The final label is placed there.
            if (!topDown)
            {
                frameTop = rectF.Y;
                labelY = frameTop;
            }
            else
            {
                frameTop = frameTop + borderWidth;
                frameBottom = rectF.Y + rectF.Height;
                labelY = frameBottom;
            }
            // The count − 1 label is stored in texts with an empty rectangle, unlike the others.
            if (steps[count - 1].m_bShowLegendLabel)
            {
                label = fxpmp.tltgy(series, palette, count - 1);
                labelRect = this.wtejf(label, font);
                texts.Add(new fxplb(label, RectangleRD.Empty, false));
                BatchTextDrawItem batchTextDrawItem = new BatchTextDrawItem(surfaces, null, label, new PointFloat(labelX, labelY), font, textColor, Alignment.Far, Alignment.Near, 0, ref texts[texts.Count - 1].pfvga)
                {
                    m_rectFTextMeasured = this.wtejf(label, font)
                };
                textItems.Add(batchTextDrawItem);
            }
            // The frame lines lie half a border width outside the bands, and the clip adds one
            // pixel so the lines are not cut.
            float lineTop = frameTop - borderWidth / 2;
            float lineLeft = scaleLeft - borderWidth / 2;
            float lineRight = scaleLeft + scaleWidth + borderWidth / 2;
            float lineBottom = frameBottom + borderWidth / 2;

            RectangleRD frameClip = new RectangleRD(lineLeft, lineTop, lineRight - lineLeft + 1, lineBottom - lineTop + 1);
            if (dmwzc(legendBox, ref frameClip, true))
            {
                LineStyle lineStyle = new LineStyle(null)
                {
                    cjkkl = surfaces.cjkoj,
                    m_dWidth = borderWidth,
                    m_enumPattern = LinePattern.Solid,
                    m_enumAntiAliasing = LineAntialias.None,
                    cjkkw = fxpka.vqubl
                };
                RectangleRD savedClip = wtenx.qpnie();
                wtenx.qpnif(frameClip);
                // The eight points form the top, right, bottom and left segments as pairs. The top
                // and bottom pairs reach half a border width past each end to close the corners.
                wtenx.qpnhr(wtenx.qpnhv(new Arction.RenderingDefinitions.PointFloat[]
                    {
                        new PointFloat(lineLeft - borderWidth / 2, lineTop),
                        new PointFloat(lineRight + borderWidth / 2, lineTop),
                        new PointFloat(lineRight, lineTop),
                        new PointFloat(lineRight, lineBottom),
                        new PointFloat(lineLeft - borderWidth / 2, lineBottom),
                        new PointFloat(lineRight + borderWidth / 2, lineBottom),
                        new PointFloat(lineLeft, lineBottom),
                        new PointFloat(lineLeft, lineTop)
                    }, true, lineStyle, false), true);
                wtenx.qpnif(savedClip);
                // The frame's LineStyle and the last band's fill are both disposed before
                // returning.
                lineStyle.Dispose();
            }
            if (fill != null)
            {
                fill.Dispose();
            }
        }
    }
}
